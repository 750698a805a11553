/*
 * Config row for one item in a group: group and item ids, amount, fly animation count, time, rate
 * and two display switches.
 */
namespace BrickGame
{
    public class ItemGroupConfig
    {
        public int id;
        public int group_id;
        public int item_id;
        public int item_amount;
        public int fly_anim_amount;
        public int item_time;
        public float item_rate;
        public bool stack_anim;
        public bool hide_target_panel;
    }
}
