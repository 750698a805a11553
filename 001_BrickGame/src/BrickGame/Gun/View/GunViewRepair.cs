/*
 * Repair screen for a gun. It shows the weapon rendered by a GunCamera into a raw image, forwards
 * touches on that image as gun input events, and updates a current-part panel and a progress bar
 * from gun events. OnCreate takes the weapon config from UserData and then sets up the camera and
 * the touch hooks. RegisterEvent subscribes to part and progress events, and OnDestroy
 * unsubscribes, restores the UI camera's clear flags and detaches three touch listeners.
 */
using BrickGame.Gun.View;
using GunAssembly;
using System.Runtime.CompilerServices;
using TMPro;
using UniFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BrickGame.Gun.View
{
    [Window(UILayer.UI, "Assets/Res/Module/GunGame/View/Prefab/GunViewRepair.prefab", false, 10)]
    public class GunViewRepair : UIWindow
    {
        private TouchField _touchField;

        private RawImage m_RawImageView;
        private RectTransform m_PanelCurrPart;
        private TextMeshProUGUI m_TMPPartName;
        private Image m_ImageProgress;
        private Image m_ImageProgressbar;
        private Button m_ButtonClose;
        private TextMeshProUGUI m_TMPProgressNum;

        protected override void ScriptGenerator()
        {
            // Paths are relative to the window prefab root.
            m_RawImageView = FindChildComponent<RawImage>("SafeArea/RawImage_View");
            m_PanelCurrPart = FindChildComponent<RectTransform>("SafeArea/Panel_CurrPart");
            m_TMPPartName = FindChildComponent<TextMeshProUGUI>("SafeArea/Panel_CurrPart/Text (TMP)_PartName");
            m_ImageProgress = FindChildComponent<Image>("SafeArea/Image_Progress");
            m_ImageProgressbar = FindChildComponent<Image>("SafeArea/Image_Progress/Image_Progressbar");
            m_TMPProgressNum = FindChildComponent<TextMeshProUGUI>("SafeArea/Image_Progress/Text (TMP)_ProgressNum");
            m_ButtonClose = FindChildComponent<Button>("SafeArea/Button_Close");

            m_ButtonClose.onClick.AddListener(OnClickCloseBtn);
            // The part panel stays hidden until an ON_UPDATE_PART event arrives.
            m_PanelCurrPart.gameObject.SetActive(false);
        }

        private void OnClickCloseBtn()
        {
            // The button does not close this window itself; it only sends OPEN_MAP_LEVEL_MAIN.
            GameEvent.Send(NoticeConst.OPEN_MAP_LEVEL_MAIN);
        }

        private WeaponConfigComposite _weaponConfigComposite;

        protected override void OnCreate()
        {
            // The as cast leaves the field null when UserData is not a WeaponConfigComposite.
            _weaponConfigComposite = UserData as WeaponConfigComposite;
            InitCamera();
            InitClickMask();
        }

        private void InitClickMask()
        {
            // Expects a TouchField on the same object as the raw image.
            _touchField = m_RawImageView.GetComponent<TouchField>();
            _touchField.OnTouchStart.AddListener(OnDragStart);
            _touchField.OnTouchMove.AddListener(OnDragMove);
            _touchField.OnTouchEnd.AddListener(OnDragEnd);
            _touchField.OnTouch.AddListener(OnTouch);
            _touchField.OnTouching.AddListener(OnDragging);
        }

        private void InitCamera()
        {
            // The main camera renders into a texture sized from the raw image rect; a 1080.6 by
            // 1920 rect gives a 1080 by 1920 texture because the int casts drop fractions.
            var canvasCam = Camera.main.gameObject.AddComponent<GunCamera>();
            var rect = m_RawImageView.rectTransform.rect;
            var renderTex = canvasCam.Init((int)rect.width, (int)rect.height);
            m_RawImageView.texture = renderTex;
            // Set to Skybox while this window lives and set back to Nothing in OnDestroy.
            UniFramework.Utils.SingleInstance<UIModule>.Instance.UICamera.clearFlags = CameraClearFlags.Skybox;
        }

        protected override void RegisterEvent()
        {
            GameEvent.AddEventListener<PartRepairUIData>(GunEvent.ON_UPDATE_PART, UpdatePart);
            GameEvent.AddEventListener(GunEvent.UPDATE_PART_DONE, UpdatePartDone);
            GameEvent.AddEventListener<PartRepairUIData>(GunEvent.UPDATE_PROGRESS, UpdateProgress);
        }

        private void OnTouch(TouchData touchData)
        {
            // The touch's viewport point becomes a ray from the main camera, and every collider
            // hit within 10 units gets its own ON_WORLD_CLICK. RaycastAll does not sort its hits
            // by distance.
            var ray = Camera.main.ViewportPointToRay(new Vector3(touchData.Viewport.x, touchData.Viewport.y, 0f));
            foreach (RaycastHit hit in Physics.RaycastAll(ray, 10f))
            {
                GameEvent.Send<GameObject>(GunInputEvent.ON_WORLD_CLICK, hit.collider.gameObject);
            }
        }

        private void OnDragStart(TouchData touchData)
        {
            GameEvent.Send<TouchData>(GunInputEvent.ON_DRAG_START, touchData);
        }

        private void OnDragging(TouchData touchData)
        {
            GameEvent.Send<TouchData>(GunInputEvent.ON_DRAGGING, touchData);
        }

        private void OnDragMove(TouchData touchData)
        {
            GameEvent.Send<TouchData>(GunInputEvent.ON_DRAG, touchData);
        }

        private void OnDragEnd(TouchData touchData)
        {
            GameEvent.Send<TouchData>(GunInputEvent.ON_DRAG_END, touchData);
        }

        private void UpdatePart(PartRepairUIData data)
        {
            m_PanelCurrPart.gameObject.SetActive(true);
            // uiIndex is one-based into gun_part_configs, and 0 or less means the body; for
            // example, uiIndex 3 reads gun_part_configs[2].
            var partName = data.part.uiIndex > 0 ? _weaponConfigComposite.gun_part_configs[data.part.uiIndex - 1].part_name : "Body";
            m_TMPPartName.text = partName;
        }
        private void UpdatePartDone()
        {
            m_PanelCurrPart.gameObject.SetActive(false);
        }
        private void UpdateProgress(PartRepairUIData part)
        {
            // Float division, so a progress of 3 out of 12 fills 0.25 of the bar. A total of 0
            // gives NaN or infinity rather than an exception.
            float progress = (float)part.progress / part.total;
            m_ImageProgressbar.fillAmount = progress;
            m_TMPProgressNum.text = string.Format("{0} / {1}", part.progress, part.total);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnregisterEvent();
            // Restores the clear flags that InitCamera changed to Skybox.
            UniFramework.Utils.SingleInstance<UIModule>.Instance.UICamera.clearFlags = CameraClearFlags.Nothing;

            _touchField.OnTouchStart.RemoveListener(OnDragStart);
            _touchField.OnTouchMove.RemoveListener(OnDragMove);
            _touchField.OnTouchEnd.RemoveListener(OnDragEnd);
        }

        protected override void UnregisterEvent()
        {
            // Removes the same handlers RegisterEvent added, one for each event id.
            GameEvent.RemoveEventListener<PartRepairUIData>(GunEvent.ON_UPDATE_PART, UpdatePart);
            GameEvent.RemoveEventListener(GunEvent.UPDATE_PART_DONE, UpdatePartDone);
            GameEvent.RemoveEventListener<PartRepairUIData>(GunEvent.UPDATE_PROGRESS, UpdateProgress);
        }
    }
}
