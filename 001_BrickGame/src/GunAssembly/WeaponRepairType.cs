/*
 * Serializable weapon repair kinds, with None as the default zero value.
 */
using System;

namespace GunAssembly
{
    [Serializable]
    public enum WeaponRepairType
    {
        None,
        Metallic,
        Wood,
        Assembly
    }
}
