/*
 * Config row naming a profile frame resource and whether it is shown.
 */
namespace BrickGame
{
    public class FrameResConfig
    {
        public int id;
        
        public string res_profile;
        
        public bool profile_show_switch;
    }
}
