/*
 * Out-game item ids numbered from one, so zero matches no member.
 */
namespace BrickGame.GameItem
{
    public enum OutGameItemId
    {
        ExtendLine = 1, //延长线
        AddBallNum = 2, //额外小球
    }
}
