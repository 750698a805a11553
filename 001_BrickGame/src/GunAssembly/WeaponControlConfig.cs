/*
 * Asset holding the weapon's state transition table and per-state settings blocks, with the
 * concrete subclass of each block chosen in the inspector.
 */
using UnityEngine;

namespace GunAssembly
{
    [CreateAssetMenu(fileName = "Weapon Control Config", menuName = "Weapon/Weapon Control Config", order = 0)]
    public class WeaponControlConfig : ScriptableObject
    {
        public WeaponStateTransitions[] weaponStateTransitions;
        [SerializeReference, SubclassPicker]
        public WeaponGlobalConfig[] globalConfigs;
    }
}
