/*
 * Target group row: an id with its icon resource name.
 */
namespace BrickGame
{
    public class BattleTargetGroupConfig
    {
        public int id;

        public string res_icon;
    }
}
