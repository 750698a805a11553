/*
 * Config row pairing an id with a formula stored as text.
 */
namespace BrickGame
{
    public class FormulaConfig
    {
        public int id;
        public string formula;
    }
}
