/*
 * Enums naming the ways energy and coins are gained or spent. Only EnergyGetWay has a value beyond
 * None, which is Recovery.
 */
namespace BrickGame
{
    public class ComConst
    {
        public enum EnergyGetWay
        {
            None = 0,
            Recovery,   //恢复
        }

        public enum EnergyUseWay
        {
            None = 0,
        }

        public enum CoinGetWay
        {
            None = 0,

        }

        public enum CoinUseWay
        {
            None = 0,
        }
    }
}
