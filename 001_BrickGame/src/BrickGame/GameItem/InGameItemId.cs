namespace BrickGame.GameItem
{
    /// <summary>
    /// Ids start at 1, so zero is not a valid item.
    /// </summary>
    public enum InGameItemId
    {
        ExtendLine = 1, //延长线
        Hammer = 2,  //锤子
        Horizontal = 3, //横向
        Vertical = 4, //竖向
    }
}
