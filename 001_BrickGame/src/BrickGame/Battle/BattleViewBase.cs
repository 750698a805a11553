/*
 * Base for battle windows. OnCreate takes the battle and scene from a BattleViewData in UserData,
 * and InitClickMask adds an InputUI to the subclass's input rect. Press, drag and release each
 * send a MAP_UI_DRAG event that carries the touch and the map world point under it, which
 * GetWorldPosition finds.
 */
using UniFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace BrickGame.Battle
{
    public class BattleViewData
    {
        public BattleBase battle;
        public MapSceneBase battleScene;
    }

    public abstract class BattleViewBase : UIWindow
    {
        protected override void OnCreate()
        {
            m_BattleViewData = UserData as BattleViewData;
            m_Battle = m_BattleViewData.battle;
            m_Scene = m_BattleViewData.battleScene;
        }

        private BattleViewData m_BattleViewData;
        private InputUI m_InputUI;
        protected BattleBase m_Battle;
        protected MapSceneBase m_Scene;
        
        /// <summary>
        /// Called both when the input component is attached and for every touch conversion.
        /// </summary>
        protected abstract RectTransform GetInputUI();

        protected void InitClickMask()
        {
            // The touch handlers read m_Battle, which OnCreate sets.
            m_InputUI = GetInputUI().gameObject.AddComponent<InputUI>();
            m_InputUI.onClickDown.AddListener(OnDragStart);
            m_InputUI.onDrag.AddListener(OnDrag);
            m_InputUI.onClickUp.AddListener(OnDragEnd);
        }
        
        private void OnDragStart(UserTouchData eventData)
        {
            var worldPosition = GetWorldPosition(eventData);
            GameEvent.Send(BattleInputEvent.MAP_UI_DRAG,
                new UserInputData() { DragType = DragType.OnBeginDrag, DragEventData = eventData, worldPosition = worldPosition });
        }
        
        private void OnDrag(UserTouchData eventData)
        {
            var worldPosition = GetWorldPosition(eventData);
            GameEvent.Send(BattleInputEvent.MAP_UI_DRAG,
                new UserInputData() { DragType = DragType.OnDrag, DragEventData = eventData, worldPosition = worldPosition });
        }
        private void OnDragEnd(UserTouchData eventData)
        {
            var worldPosition = GetWorldPosition(eventData);
            GameEvent.Send(BattleInputEvent.MAP_UI_DRAG,
                new UserInputData() { DragType = DragType.OnEndDrag, DragEventData = eventData, worldPosition = worldPosition });
        }

        private Vector3 GetWorldPosition(UserTouchData eventData)
        {
            var rectTrans = GetInputUI();
            var mapCam = m_Battle.BattleScene.GetMapCamera();
            // Converts the touch to a rect-local point through the UI camera; when that fails, the
            // local point is returned without the map projection.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTrans, eventData.position,
                    GameModule.UI.UICamera, out var hitPoint))
            {
                return hitPoint;
            }
            float uiWidth = rectTrans.rect.size.x;
            float uiHeight = rectTrans.rect.size.y;
            // Converts the local point to viewport coordinates, which assumes the rect's pivot is
            // centered: with a 400-wide rect, x = 200 gives 1 and x = -200 gives 0.
            float viewX = hitPoint.x / uiWidth + 0.5f;
            float viewY = hitPoint.y / uiHeight + 0.5f;
            var rayDownToWorld = mapCam.MapCamera.ViewportPointToRay(new Vector3(viewX, viewY, 0));
            var viewAngle = Vector3.Angle(rayDownToWorld.direction, Vector3.forward);
            // The returned point lies CamViewHeight along world forward from the camera and is
            // reached along the tilted ray: with a height of 10 and a 60° tilt, the ray distance
            // is 10 / cos 60° = 20.
            float distance = mapCam.CamViewHeight / Mathf.Cos(viewAngle * Mathf.Deg2Rad);
            return rayDownToWorld.GetPoint(distance);

        }
    }
}
