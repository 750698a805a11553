/*
 * Serializable per-state settings for a weapon. Each config names a WeaponState and that state's
 * material blends. Subclasses add part-pickup settings for rinsing and texture painting, plus a
 * burnish percentage for painting.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace GunAssembly
{
    [Serializable]
    public abstract class WeaponStateConfig
    {
        public WeaponState state;
        public WeaponMatBlend[] BlendMats;
    }

    [Serializable]
    public class WeaponRinseConfig : WeaponStateConfig
    {
        public WeaponPartPickupConfig[] PickupConfigs;
    }
    [Serializable]
    public class WeaponAssemblyConfig : WeaponStateConfig
    {
        
    }
    [Serializable]
    public class WeaponFireConfig : WeaponStateConfig
    {
        
    }
    [Serializable]
    public class WeaponTexturePaintConfig : WeaponStateConfig
    {
        public WeaponPartPickupConfig[] pickupConfigs;
        public float finishBurnishPercent = 75;
    }
}
