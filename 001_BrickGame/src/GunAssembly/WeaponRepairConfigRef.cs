/*
 * Component that holds a weapon's repair configs and state configs; with SerializeReference, each
 * state slot can hold any WeaponStateConfig subclass.
 */
using Obfuz;
using UniFramework.Pooling;
using UnityEngine;

namespace GunAssembly
{
    /// <summary>
    /// Member-less marker attribute, used here on stateConfigs.
    /// </summary>
    public class SubclassPicker : PropertyAttribute { }
    [ObfuzIgnore(ObfuzScope.All)]
    public class WeaponRepairConfigRef : MonoBehaviour
    {
        [SerializeField] public WeaponRepairConfig[] repairConfigs;
        [SerializeReference, SubclassPicker] public WeaponStateConfig[] stateConfigs = new WeaponStateConfig[1];
    }
}
