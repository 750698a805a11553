/*
 * Empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace GunAssembly
{
    public class EnableDeveloperMode : MonoBehaviour
    {
    }
}
