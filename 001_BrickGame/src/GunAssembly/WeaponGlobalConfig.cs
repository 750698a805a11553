/*
 * Serializable per-state settings blocks. The state field ties each block to a WeaponState, and
 * each subclass adds the values, audio clips and event channels that one step uses, here a rinse
 * step and a texture-paint step.
 */
using System;
using UnityEngine;

namespace GunAssembly
{
    /// <summary>
    /// Being abstract, only its subclasses can be instances; with SerializeReference, a field of
    /// this type keeps which subclass was stored.
    /// </summary>
    [Serializable]
    public abstract class WeaponGlobalConfig
    {
        public WeaponState state;
    }
    
    [Serializable]
    public class WeaponRinseGlobalConfig : WeaponGlobalConfig
    {
        public int BlendAnimDuration;
        public string PickUpTargetName;
        public string GroundName;
        public AudioClip[] WaterPartSFX;
        public AudioClip DissolveSFX;
        public VoidDataEventChannelSO PartCompleted;
        public PartRinseQueueEventChannelSO BlendWaterSO;
        public VoidDataEventChannelSO BlendWaterCompleteSO;
        public VoidDataEventChannelSO MovePartFromBowl;
        public BoolDataEventChannelSO ToggleBowlOutlineSO;
        public VoidDataEventChannelSO CancelAnim;
    }
    
    [Serializable]
    public class WeaponTexturePaintGlobalConfig : WeaponGlobalConfig
    {
        public float rayDistance;
        public WeaponStateDataEventChannelSO readyWeaponBrush;
        public RayDataEventChannelSO rotateTool;
        public RaycastHitDataEventChannelSO placeTool;
        public BoolDataEventChannelSO triggerToolSO;
        public VoidDataEventChannelSO placePartSO;
    }
}
