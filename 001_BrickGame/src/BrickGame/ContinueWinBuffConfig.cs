/*
 * Config row for a continue-win buff: unlock order, effect combination ids, tool icons, and
 * animation and audio ids.
 */
namespace BrickGame
{
    public class ContinueWinBuffConfig
    {
        public int id;
        public string name;
        public int unlock_order;
        public int[] EffectCombine_ID;
        public string[] tool_icon;
        public int ani_id;
        public int audio_id;
    }
}
