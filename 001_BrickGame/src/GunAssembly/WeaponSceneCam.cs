/*
 * Two scene camera setups, with Init as the default zero value.
 */
namespace GunAssembly
{
    [System.Serializable]
    public enum WeaponSceneCam
    {
        Init,
        Working
    }
}
