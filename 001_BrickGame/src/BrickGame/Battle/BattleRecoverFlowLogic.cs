/*
 * On a Failed battle result, opens the recover window asynchronously and passes it the recovery
 * count held in BattleFlitterData. Any other result does nothing.
 */
using UniFramework;
using cfg.Enums;
using Cysharp.Threading.Tasks;

namespace BrickGame.Battle
{
    /// <summary>
    /// 战斗失败复活流程逻辑
    /// </summary>
    public class BattleRecoverFlowLogic : IBattleLogic
    {
        private BattleBase m_Battle;

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleResult(MapConst.BattleResult result)
        {
            if (result == MapConst.BattleResult.Failed)
            {
                BattleFlitterData battleFlitterData = m_Battle.DataSystem.GetData<BattleFlitterData>();
                // Forget leaves the window load running without making the result handler wait for
                // it.
                GameModule.UI.ShowUIAsyncAwait<BattleMapReCoverWindow>(new BattleMapReCoverWindowData()
                {
                    recoverCount = battleFlitterData.ReCoverCount,
                }).Forget();
            }
        }


        public void Dispose()
        {
        }
    }
}
