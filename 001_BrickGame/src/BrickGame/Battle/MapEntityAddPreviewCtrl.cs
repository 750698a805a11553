/*
 * Preview add type: uses the base add steps unchanged, as registered in the factory.
 */
namespace BrickGame.Battle
{
    public class MapEntityAddPreviewCtrl : MapEntityAddBaseCtrl
    {
    }
}
