/*
 * A serializable pair of a sensitivity value and a clamp value.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace GunAssembly
{
    [System.Serializable]
    public class ObjPickUpSettings
    {
        public float sensitivity;

        public float clamp;
    }
}
