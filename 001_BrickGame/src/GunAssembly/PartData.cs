/*
 * Pairs a part animation state with whether the part is enabled.
 */
namespace GunAssembly
{
    public struct PartData
    {
        public PartAnimState part;
        public bool partEnabled;
    }
}
