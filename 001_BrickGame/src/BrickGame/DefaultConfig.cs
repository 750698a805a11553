/*
 * Generic config row holding a value per id as an int, float, string, string list or number list.
 */
using System.Collections.Generic;

namespace BrickGame
{
    public class DefaultConfig
    {
        public int id;
        public int value_int;
        public float value_float;
        public string value_string;
        public List<string> value_stringArray;
        public List<float> value_numArray;
    }
}
