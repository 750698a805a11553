/*
 * Swaps one material slot per entry in each renderer's shared materials.
 */
using UnityEngine;

namespace GunAssembly
{
    public static class WeaponBlendHelper
    {
        public static void SetMaterial(WeaponMatBlend[] blendsMat)
        {
            foreach (var blend in blendsMat)
            {
                // sharedMaterials returns a copy of the array, so the edited array must be
                // assigned back.
                var mats = blend.renderer.sharedMaterials;
                mats[blend.blendMatIndex] = blend.blendMat;
                blend.renderer.sharedMaterials = mats;
            }
        }
    }
}
