/*
 * Config row naming an avatar resource and whether that avatar is shown.
 */
namespace BrickGame
{
    public class AvatarResConfig
    {
        public int id;
        
        public string res_avatar;

        public bool avatar_show_switch;
    }
}
