/*
 * Lists three drag phases and a click, numbered from one, so zero matches no member.
 */
namespace BrickGame.Battle
{
    public enum DragType
    {
        OnBeginDrag = 1,
        OnDrag = 2,
        OnEndDrag = 3,
        Click = 4
    }
}
