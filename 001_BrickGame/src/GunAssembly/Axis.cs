/*
 * Names the three spatial axes, with X as the default zero value.
 */
namespace GunAssembly
{
    public enum Axis
    {
        X, Y, Z
    }
}
