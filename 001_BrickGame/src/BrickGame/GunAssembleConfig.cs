/*
 * Config row for a gun part: gun and part names, assembly stars, the gun id that BattleState sends
 * to GunState, and an icon name.
 */
namespace BrickGame
{
    public class GunAssembleConfig
    {
        public int id;
        public string gun_name;
        public string part_name;
        public int assembly_star;
        public int gun_id;
        public string icon_name;
    }
}
