/*
 * Standard battle window. It renders the map camera into a raw image sized to that image, uses the
 * same image as the touch rect for the base class's drag events, and slides a ball-running panel
 * holding a recover button in and out. Map status events drive the panel: BallRunning shows it,
 * the round start, recover, round end and finish statuses hide it, and BattleStart sets up the
 * target list. The recover button sends MAP_BALL_RECOVER, which this window also hears and answers
 * by hiding the panel.
 */
using UniFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.SceneManagement;

namespace BrickGame.Battle
{
    [Window(UILayer.UI, "Assets/Res/Module/Battle/Prefab/BattleViewNormal.prefab")]
    class BattleViewNormal : BattleViewBase
    {
        //Script Generate Begin
        private Image       m_ImageBackground;
        private RawImage    m_RawImageMapView;
        private GameObject  m_GameObjectBattleComboUI;
        private TextMeshProUGUI     m_TMPComboCount;
        private GameObject  m_GameObjectBattleTargetUI;
        private Transform   m_TransformTargetBg;
        private TextMeshProUGUI     m_TMPLevelIndex;
        private Button      m_ButtonMenu;
        private RectTransform m_RectTransformBallRunPanel;
        private Button      m_ButtonRecover;
        //Script Generate End

        private BattleViewNormalParam m_Param;
        
        protected override void ScriptGenerator()
        {
            //Script Generate Begin
            m_ImageBackground = this.FindChildComponent<Image>($"BG/Image_Background");
            m_RawImageMapView = this.FindChildComponent<RawImage>($"SafeArea/RawImage_MapView");
            m_GameObjectBattleComboUI = this.FindChild($"SafeArea/TopUI/GameObject_BattleComboUI").gameObject;
            m_TMPComboCount = this.FindChildComponent<TextMeshProUGUI>($"SafeArea/TopUI/GameObject_BattleComboUI/Bg/Fg/Layout/Text (TMP)_ComboCount");
            m_GameObjectBattleTargetUI = this.FindChild($"SafeArea/TopUI/GameObject_BattleTargetUI").gameObject;
            m_TransformTargetBg = this.FindChild($"SafeArea/TopUI/GameObject_BattleTargetUI/Transform_TargetBg");
            m_TMPLevelIndex = this.FindChildComponent<TextMeshProUGUI>($"SafeArea/TopUI/LevelInfo/Text (TMP)_LevelIndex");
            m_ButtonMenu = this.FindChildComponent<Button>($"SafeArea/BottomUI/Button_Menu");
            m_RectTransformBallRunPanel = this.FindChildComponent<RectTransform>($"SafeArea/BottomUI/RectTransform_BallRunPanel");
            m_ButtonRecover = this.FindChildComponent<Button>($"SafeArea/BottomUI/RectTransform_BallRunPanel/Button_Recover");
            //Script Generate End

            m_ButtonMenu.onClick.AddListener(OnClickMenuBtn);
            // This event also reaches OnBallRecover in this window, which hides the panel.
            m_ButtonRecover.onClick.AddListener(OnClickRecoverBtn);
        }

        private void OnClickRecoverBtn()
        {
            GameEvent.Send(NoticeConst.MAP_BALL_RECOVER);
        }

        private void OnClickMenuBtn()
        {
            
        }

        /// <summary>
        /// Reads m_Scene, which the base OnCreate sets, so it can be used only after that.
        /// </summary>
        private MapCamera mapCamera => m_Scene.MapCamera;
        protected RectTransform m_RawImageMapViewRect;

        protected override void OnCreate()
        {
            // Must run first, because Init uses the scene and battle that the base copies from
            // UserData.
            base.OnCreate();
            Init();
        }

        private void Init()
        {
            // The param must be fetched before ChangeRunningPanelState runs, because that method
            // reads panelAniTime.
            m_Param = this.gameObject.GetComponent<BattleViewNormalParam>();
            m_TargetUI = m_GameObjectBattleTargetUI.GetComponent<BattleTargetUI>();
            // m_RecoverState starts false, so the panel first slides to its hidden place below its
            // anchor.
            ChangeRunningPanelState(m_RecoverState);
            InitView();
            InitClickMask();
        }

        private void InitView()
        {
            var rect = m_RawImageMapView.rectTransform.rect;
            // The render texture matches the raw image's rect truncated to whole pixels, so 1080.6
            // by 1500.2 gives 1080 by 1500.
            var mapTexture = mapCamera.InitRendererTexture((int)rect.width, (int)rect.height);
            m_RawImageMapView.texture = mapTexture;
        }

        /// <summary>
        /// 监听战斗准备开始
        /// </summary>
        private void OnBattleStatusChange(MapConst.MapStatus status)
        {
            // Statuses not listed here leave the panel as it is.
            switch (status)
            {
                case MapConst.MapStatus.BattleStart:
                    InitTargetUI();
                    break;
                case MapConst.MapStatus.RoundStart:
                    SetRecoverState(false);
                    break;
                case MapConst.MapStatus.BallRunning:
                    SetRecoverState(true);
                    break;
                case MapConst.MapStatus.BattleRecover:
                    SetRecoverState(false);
                    break;
                case MapConst.MapStatus.RoundEnd:
                    SetRecoverState(false);
                    break;
                case MapConst.MapStatus.BattleFinish:
                    SetRecoverState(false);
                    break;
            }
        }

        private void InitTargetUI()
        {
            m_TargetUI.Init(m_Battle);
        }

        private void OnBallRecover()
        {
            SetRecoverState(false);
        }

        private bool m_RecoverState = false;

        

        private void SetRecoverState(bool state)
        {
            // Repeated events with the same state return here, so a running slide is not
            // restarted.
            if (m_RecoverState == state)
            {
                return;
            }

            m_RecoverState = state;
            ChangeRunningPanelState(m_RecoverState);
        }

        private Tweener m_RunningPanelTweener;
        private void ChangeRunningPanelState(bool state)
        {
            // Killing the old tween lets the new one start from wherever the panel stopped.
            m_RunningPanelTweener?.Kill();
            
            // Shown means anchored at zero; hidden means moved down by the panel's own height.
            var toAnchoredPos = state ? Vector2.zero : new Vector2(0,-m_RectTransformBallRunPanel.rect.height);
            // The time scales with the distance left: with a height of 200, the panel at y = -50
            // and a panelAniTime of 0.2, showing takes 50 / 200 * 0.2 = 0.05 s.
            var aniTime = Mathf.Abs(toAnchoredPos.y - m_RectTransformBallRunPanel.anchoredPosition.y)/m_RectTransformBallRunPanel.rect.height * m_Param.panelAniTime;
            m_RunningPanelTweener = m_RectTransformBallRunPanel.DOAnchorPos(toAnchoredPos, aniTime);
        }

        /// <summary>
        /// Registered here and removed in UnregisterEvent, using the same handlers.
        /// </summary>
        protected override void RegisterEvent()
        {
            GameEvent.AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_CHANGED, OnBattleStatusChange);
            GameEvent.AddEventListener(NoticeConst.MAP_BALL_RECOVER, OnBallRecover);
        }

        protected override void UnregisterEvent()
        {
            GameEvent.RemoveEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_CHANGED, OnBattleStatusChange);
            GameEvent.RemoveEventListener(NoticeConst.MAP_BALL_RECOVER, OnBallRecover);
        }

        private BattleTargetUI m_TargetUI;

        protected override RectTransform GetInputUI()
        {
            // The rect is looked up once and cached for later touch conversions.
            if (m_RawImageMapViewRect == null)
            {
                m_RawImageMapViewRect = m_RawImageMapView.rectTransform;
            }

            return m_RawImageMapViewRect;
        }
    }
}
