/*
 * First status of a battle. It waits for the event saying the map entities were first initialized,
 * then asks to advance to BattleStart.
 */
using UniFramework;

namespace BrickGame.Battle
{
    public class MapBattlePrepareStatus : MapBaseStatus
    {
        public override MapConst.MapStatus Status => MapConst.MapStatus.Prepare;
        public override MapConst.MapStatus GetNextStatus()
        {
            return MapConst.MapStatus.BattleStart;
        }

        public override void OnEnter()
        {
            GameEvent.AddEventListener(BattleEventEntity.s_OnEntityFirstInit, OnEntityFirstInit);
        }

        private void OnEntityFirstInit()
        {
            GameEvent.Send(BattleEventStatus.REQUIRE_ENTER_NEXT_STATUS);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
            // Removing the listener keeps a later entity-init event from advancing the machine
            // from another status.
            GameEvent.RemoveEventListener(BattleEventEntity.s_OnEntityFirstInit, OnEntityFirstInit);
        }
    }
}
