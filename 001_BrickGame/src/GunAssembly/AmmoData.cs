/*
 * Holds current ammo, magazine size and ammo in the magazine.
 */
namespace GunAssembly
{
    public struct AmmoData
    {
        public int currentAmmo;
        public int magazineSize;
        public int ammoInMag;
    }
}
