/*
 * Button that opens GMView using only the inherited OpenViewButton behaviour.
 */
namespace BrickGame
{
    public class GmBtn : OpenViewButton<GMView>
    {
    }
}
