using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    /// <summary>
    /// Status that waits for the player's shot. On entry it subscribes to UI drag input and aim
    /// results, resets the aim with SET_AIM_DEFAULT false and resets the round timer. Each drag
    /// message is re-sent as ON_DRAG_START, ON_DRAG or ON_DRAG_END according to its DragType. Only
    /// an aim result of false, meaning a release at a valid point, asks to advance to BallRunning.
    /// A cancelled aim keeps the status waiting. Both listeners are removed on exit, so drags after
    /// the shot are not forwarded.
    /// </summary>
    public class MapWaitForShotStatus : MapBaseStatus
    {
        public override MapConst.MapStatus Status => MapConst.MapStatus.WaitForShot;

        public override MapConst.MapStatus GetNextStatus()
        {
            return MapConst.MapStatus.BallRunning;
        }

        private MapSceneBase BattleScene => m_StatusSystem.Battle.BattleScene;

        public override void OnEnter()
        {
            GameEvent.AddEventListener<UserInputData>(BattleInputEvent.MAP_UI_DRAG, OnDragMsg);
            GameEvent.AddEventListener<bool>(BattleEvent.ON_AIM_RESULT, OnAimResult);
            GameEvent.Send(BattleEvent.SET_AIM_DEFAULT, false);
            GameEvent.Send(NoticeConst.RESET_ROUND_TIMER);
        }

        private void OnAimResult(bool isOverTouch)
        {
            // With true, the status stays active and the player can drag again.
            if (!isOverTouch)
            {
                GameEvent.Send(BattleEventStatus.REQUIRE_ENTER_NEXT_STATUS);
            }
        }

        private void OnDragMsg(UserInputData inputData)
        {
            // DragType values other than these three are ignored.
            switch (inputData.DragType)
            {
                case DragType.OnBeginDrag:
                    OnBeginDrag(inputData);
                    break;
                case DragType.OnDrag:
                    OnDrag(inputData);
                    break;
                case DragType.OnEndDrag:
                    OnEndDrag(inputData);
                    break;
            }
        }

        public override void OnUpdate()
        {
        }

        private void OnBeginDrag(UserInputData eventData)
        {
            GameEvent.Send(BattleInputEvent.ON_DRAG_START, eventData);
        }

        private void OnDrag(UserInputData eventData)
        {
            GameEvent.Send(BattleInputEvent.ON_DRAG, eventData);
        }

        private void OnEndDrag(UserInputData eventData)
        {
            GameEvent.Send(BattleInputEvent.ON_DRAG_END, eventData);
        }

        public override void OnExit()
        {
            GameEvent.RemoveEventListener<UserInputData>(BattleInputEvent.MAP_UI_DRAG, OnDragMsg);
            GameEvent.RemoveEventListener<bool>(BattleEvent.ON_AIM_RESULT, OnAimResult);
        }
    }
}
