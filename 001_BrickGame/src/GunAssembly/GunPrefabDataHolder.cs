/*
 * Component that exposes a GunPrefabListSO asset through its public Sup field.
 */
using UnityEngine;

namespace GunAssembly
{
    public class GunPrefabDataHolder : MonoBehaviour
    {
        public GunPrefabListSO Sup;
    }
}
