/*
 * Weapon states are single-bit flags, so several combine with bitwise OR; a transition pairs a
 * state with its next states.
 */
using System;
using UnityEngine;

namespace GunAssembly
{
    [System.Flags]
    public enum WeaponState
    {
        None = 0,
        Disassemble = 1,
        Assemble = 2,
        Rinse = 4,
        Sand = 8,
        Paint = 16,
        Blue = 32,
        WoodSand = 64,
        WoodOil = 128,
        Inspect = 256,
        Fire = 512,
        FireAuto = 1024
    }

    [System.Serializable]
    public struct WeaponStateTransitions
    {
        public WeaponState name;
        /// <summary>
        /// May hold several states OR-ed together, e.g. Sand | Paint gives 24.
        /// </summary>
        public WeaponState nextStates;
    }
}
