/*
 * Gates level entry on energy. CheckLevelEnter spends one energy, and on success it sends
 * s_LevelSelect with a normal-mode BattleEnterData for the chosen level.
 */
using BrickGame.Battle;
using UniFramework;

namespace BrickGame
{
    public static class RequireLevelEnterLogic {

        public static LevelEnterRequireResult CheckLevelEnter(BattleFullLevelConfig config) {



            bool energyUse = CheckEnergyUse();
            if (!energyUse) {
                return LevelEnterRequireResult.LackOfEnergy;
            }
            //! 这个地方把关卡配置填入，不再从数据库读取，方便低代码。随便改动
            GameEvent.Send(LevelEvent.s_LevelSelect,new BattleEnterData(){
                mode = BattleMode.NORMAL,levelConfig = config,
                enterType = BattleEnterType.HomeLevelSelected
            });
            return LevelEnterRequireResult.Success;
        }


        /// <summary>
        /// Checks and spends in one step. With 0 energy nothing is spent and false is returned;
        /// with 3 energy, 2 remain and true is returned.
        /// </summary>
        public static bool CheckEnergyUse() {
            if (DataManager.ItemDataTable.GetEnergyCount() > 0) {
                DataManager.ItemDataTable.DecreaseEnergy(1);
                return true;
            }

            return false;
        }
    }
}
