/*
 * Enters a battle in three steps: it loads the Battle scene, waits ten frames, and then awaits
 * BattleFactory to create the battle from the level config and mode in BattleEnterData.
 */
using BrickGame.Battle;
using Cysharp.Threading.Tasks;

namespace BrickGame {
    public class BattleEnterLogic {


        public async UniTask DoEnterBattle(BattleEnterData data) {
            // 加载 Battle 场景
            await UniSceneUtil.LoadSceneAsync("Battle");

            await UniTask.DelayFrame(10);
            // 等待 Battle 场景的战斗创建完成
            await BattleFactory.CreateBattle(data.levelConfig, data.mode);
        }

    }
}
