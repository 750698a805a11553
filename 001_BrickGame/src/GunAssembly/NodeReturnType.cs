/*
 * Marks which node to return: self, neighbor, parent or none, with Self as zero.
 */
using UnityEngine;

namespace GunAssembly
{
    [System.Flags]
    public enum NodeReturnType
    {
        Self = 0,
        Neighbor = 1,
        Parent = 2,
        None = 3
    }
}
