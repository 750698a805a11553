/*
 * Pairs a part id with a gun id.
 */
namespace BrickGame.Battle
{
    public struct GunPartInfo
    {
        public int partId;
        public int gunId;
    }
}
