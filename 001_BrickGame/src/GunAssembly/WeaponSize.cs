/*
 * Weapon sizes from small to large, with Any as the default zero value.
 */
namespace GunAssembly
{
    [System.Serializable]
    public enum WeaponSize
    {
        Any,
        Small,
        Medium,
        Large
    }
}
