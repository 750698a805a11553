/*
 * Pour layer depths one through three, so zero matches no member.
 */
namespace BrickGame.Battle
{
    public enum MapPlacePosType
    {
        Layer1 = 1,   // 浇筑1层
        Layer2 = 2,   // 浇筑2层
        AllLayer = 3   // 浇筑3层，完整层
    }
}
