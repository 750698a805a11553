/*
 * Per-map battle settings: a DPS value, aim-line reflection count and length, resource ids for the
 * aim line, ball and backgrounds, audio and effect ids, a function id, and HP change timing and
 * amount.
 */
namespace BrickGame
{
    public class BattleMapConfig
    {
        public int id;
        
        public string map_name;
        
        public float average_DPS;
        
        public int reflect_num;
        
        public int reflect_length;
        
        public int aimline_ResID;
        
        public int ball_ResID;
        
        public int back_bg;
        
        public int frontBG_res;
        
        public int wall_hit_audio_ID;
        
        public int block_hp_ui_effect;
        
        public int ball_hit_effect;
        
        public int function_id;
        
        public int change_hp_cd;
        
        public int add_hp;
    }
}
