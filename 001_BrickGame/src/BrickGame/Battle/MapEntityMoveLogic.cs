/*
 * Moves the map's entity layer for the battle flow by delegating to the map entity controller,
 * which OnBattleInitSuccess fetches. Multi-line moves are chained one line at a time through
 * completion callbacks. Only FirstEntitySpeedDown awaits its controller task; the other moves
 * start their tasks without awaiting them.
 */
using Cysharp.Threading.Tasks;
using UniFramework;
using System;

namespace BrickGame.Battle
{
    public class MapEntityMoveLogic : IBattleLogic
    {
        private BattleBase m_Battle;
        private MapEntityCtrl m_MapEntityCtrl;

        private MapSceneBase m_Scene => m_Battle.BattleScene;

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleInitSuccess()
        {
            m_MapEntityCtrl = m_Scene.GetController<MapEntityCtrl>();
        }

        public async UniTask FirstEntitySpeedDown()
        {
            await m_MapEntityCtrl.EntitySpeedDown();
            // The first-init event is sent only after the controller's speed-down task completes.
            GameEvent.Send(BattleEventEntity.s_OnEntityFirstInit);
        }


        /// <summary>
        /// 向下一行
        /// </summary>
        /// <param name="callback"></param>
        public void RunMoveDownOneLine(System.Action callback = null, bool skipCreateAni = false)
        {
            m_MapEntityCtrl.RunMoveDownOneLine(callback, skipCreateAni).Forget();
        }

        /// <summary>
        /// 移动N行
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="callbackStep">每步回调</param>
        /// <param name="moveDownCount"></param>
        public void RunMoveDownSpeedUp(Action callback, Action callbackStep, int moveDownCount = 1)
        {
            // Counts the lines started; the local function captures it, so each completion
            // callback sees the latest value.
            int currentCount = 0;

            void MoveNextLine()
            {
                // The step callback fires after each finished line, but not before the first one.
                if (currentCount > 0)
                {
                    callbackStep?.Invoke();
                }

                currentCount++;
                // With a moveDownCount of 2, two lines run, the step callback fires twice, then
                // the final callback runs. A count of zero or below moves nothing and calls the
                // final callback at once.
                if (currentCount > moveDownCount)
                {
                    callback?.Invoke();
                }
                else
                {
                    RunMoveDownOneLine(() => { MoveNextLine(); });
                }
            }

            MoveNextLine();
        }

        /// <summary>
        /// 实体层上移
        /// </summary>
        /// <param name="count"></param>
        /// <param name="callback"></param>
        public void EntityMoveUp(int count, System.Action callback)
        {
            m_MapEntityCtrl.EntityMoveUp(count, callback).Forget();
        }


        public void Dispose()
        {
        }
    }
}
