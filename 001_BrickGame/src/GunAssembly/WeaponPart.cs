using UnityEngine;

namespace GunAssembly
{
    /// <summary>
    /// One selectable part of a weapon. Its GameObject carries the part's collider, Rigidbody and
    /// Outline.
    /// </summary>
    public class WeaponPart : MonoBehaviour
    {
        /// <summary>
        /// Matched by name against the pickup config keys and the repair step's parts.
        /// </summary>
        public string partName;

        /// <summary>
        /// 1-based index into the gun's part configs for the UI; 0 means the body.
        /// </summary>
        public int uiIndex;
    }
}
