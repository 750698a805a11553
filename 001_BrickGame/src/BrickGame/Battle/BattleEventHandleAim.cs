/*
 * Passes battle-status and drag-input events to MapAimLogic, which owns the aiming state.
 * MAP_BALL_OUT sets the aim position from the Vector3 it carries. Ball recover and ball-out finish
 * both trigger the smoothed aim update. Init must have run before any of these events fire,
 * because every handler uses the cached logic.
 */
using cfg;
using cfg.Enums;
using Cysharp.Threading.Tasks;
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleEventHandleAim : BattleEventHandle<BattleEventHandleAim>
    {
        MapAimLogic m_MapAimLogic;

        protected override void OnInit()
        {
            m_MapAimLogic = m_Battle.GetLogic<MapAimLogic>();
        }

        void OnBattlePrepare()
        {
        }

        void OnBattleStatusChange(MapConst.MapStatus status)
        {
            // Prepare runs the local hook first, and the status is then passed on for every value,
            // Prepare included.
            if (status == MapConst.MapStatus.Prepare)
            {
                OnBattlePrepare();
            }

            m_MapAimLogic.OnBattleStatusChange(status);
        }

        void OnBattleStatusExit(MapConst.MapStatus status)
        {
            m_MapAimLogic.OnBattleStatusExit(status);
        }

        void OnDragStart(UserInputData touchData)
        {
            m_MapAimLogic.OnDragStart(touchData);
        }

        void OnDrag(UserInputData touchData)
        {
            m_MapAimLogic.OnDrag(touchData);
        }

        void OnDragEnd(UserInputData touchData)
        {
            m_MapAimLogic.OnDragEnd(touchData);
        }


        /// <summary>
        /// Takes the position sent with MAP_BALL_OUT and hands it unchanged to the aim logic.
        /// </summary>
        void SetAimPos(Vector3 pos)
        {
            m_MapAimLogic.SetAimPos(pos);
        }

        void SetAimSmoothPos()
        {
            m_MapAimLogic.SetAimSmoothPos();
        }

        void OnBallOutFinished()
        {
            SetAimSmoothPos();
        }

        void OnBallRecover()
        {
            SetAimSmoothPos();
        }
        protected override void AddEvent()
        {
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_CHANGED, OnBattleStatusChange);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_EXITED, OnBattleStatusExit);
            AddEventListener<UserInputData>(BattleInputEvent.ON_DRAG_START, OnDragStart);
            AddEventListener<UserInputData>(BattleInputEvent.ON_DRAG, OnDrag);
            AddEventListener<UserInputData>(BattleInputEvent.ON_DRAG_END, OnDragEnd);
            AddEventListener<Vector3>(BattleEventMapScene.MAP_BALL_OUT, SetAimPos);
            AddEventListener(NoticeConst.MAP_BALL_RECOVER, OnBallRecover);
            AddEventListener(BattleEventMapScene.MAP_BALL_OUT_FINISH, OnBallOutFinished);
    
        }
    }
}
