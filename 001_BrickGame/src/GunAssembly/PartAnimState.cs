/*
 * A serializable node in a tree of part animation states. Each node holds a part, two cameras, a
 * sound component and camera configs.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.Timeline;

namespace GunAssembly
{
    [Serializable]
    public class PartAnimState
    {
        public string name;
        public bool active;
        [SerializeField] public WeaponPart obj;
        [SerializeField] public CinemachineVirtualCameraBase cam;
        [SerializeField] public CinemachineVirtualCameraBase animCam;
        [SerializeField] public GunAssembleSFX sfx;

        [SerializeField] public PartCamConfig[] camConfigs;
        /// <summary>
        /// This field is not serialized, so it is null after loading until code assigns it.
        /// subStates keep their children by reference.
        /// </summary>
        [NonSerialized] public PartAnimState parent;
        [SerializeReference] public List<PartAnimState> subStates = new();
    }
}
