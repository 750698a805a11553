/*
 * Empty MonoBehaviour with no fields or methods of its own.
 */
using Obfuz;
using UnityEngine;

namespace GunAssembly
{
    [ObfuzIgnore]
    public class ClickManager : MonoBehaviour
    {
    }
}
