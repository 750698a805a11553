/*
 * Two flags telling whether the battle and the shot flow have ended.
 */
namespace BrickGame.Battle
{
    public struct BattleShotFrameInfo
    {
        public bool isBattleEnd;
        public bool isShotFlowEnd;
    }
}
