/*
 * Config row for one audio clip: resource name, type, volume and play speed.
 */
namespace BrickGame
{
    public class AudioConfig
    {
        public int id;
        public string res_name;
        public int type;
        public int volume;
        public float play_speed;
    }
}
