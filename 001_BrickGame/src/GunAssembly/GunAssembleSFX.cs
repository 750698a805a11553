/*
 * Serializable pair of disassemble and assemble clips, so Unity can show it.
 */
using UnityEngine;

namespace GunAssembly
{
    [System.Serializable]
    public struct GunAssembleSFX
    {
        public AudioClip disassembleSFX;
        public AudioClip assembleSFX;
    }
}
