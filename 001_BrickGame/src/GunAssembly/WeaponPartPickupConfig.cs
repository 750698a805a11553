using System;

namespace GunAssembly
{
    /// <summary>
    /// Where a part is held once picked up, looked up by the part's name.
    /// </summary>
    [Serializable]
    public class WeaponPartPickupConfig
    {
        public string key;
        public TransformData pickUpTransform;
    }
}
