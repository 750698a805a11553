/*
 * Config row for one block: icon and display switch, space footprint, MapConst block and destroy
 * types, effect combination ids, HP and HP type, drop and deform switches, hit and destroy audio,
 * destroy animation and vibration ids, HP UI position, fly effect, warning and clear flags, and a
 * difficulty weight.
 */
using BrickGame.Battle;

namespace BrickGame
{
    public class BlockConfig
    {
        public int id;
        public int name;
        public string res_icon;
        public int target_group_id;
        public bool res_display;
        public int[] block_space;
        public MapConst.BlockType block_type;
        public MapConst.BlockDestroyType destory_switch;
        public int[] EffectCombine_ID;
        public int block_hp;
        public bool drop_switch;
        public bool block_deform;
        public bool color_deform;
        public bool block_overlay;
        public int block_hit_audio;
        public int destory_audio;
        public int destory_ani_effect;
        public int destory_vibrate;
        public int viration_level;
        public string block_hp_ui_position;
        public int special_item_fly_effect;
        public int hp_type;
        public bool ignore_warning;
        public bool ignore_allcleaer;
        public float weight_difficult;
    }
}
