/*
 * Payload for the gun-repair event: the weapon id to enter with.
 */
namespace BrickGame.Gun
{
    public class GunEnterData
    {
        public int weaponId;
    }
}
