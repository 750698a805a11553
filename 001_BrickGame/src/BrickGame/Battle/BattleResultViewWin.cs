/*
 * Result window for a won level, opened with a BattleResultWindowData as its UserData. OnCreate
 * looks up the gun config named by the level's gun part id and sets up the part slider. Each
 * refresh then replays DoRewardFlow, which hides the buttons, counts the coin reward up, flies the
 * unlock icon along a curve to the gun part item, refreshes the slider and finally shows the
 * buttons. The three buttons stay inert until that flow finishes; then each one closes the window
 * and sends an event that moves to the assembly scene, the next level or the home map. Waits and
 * tweens are bound to a token that is cancelled when the window's object is destroyed.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UniFramework;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace BrickGame.Battle
{
    [Window(UILayer.UI, "Assets/Res/Module/Battle/Prefab/BattleResultViewWin.prefab")]
    class BattleResultViewWin : UIWindow
    {
        //Script Generate Begin
        private GameObject m_GameObjectSliderItemGunPart;
        private Image      m_ImageFillGunPart;
        private Image      m_ImageIconGunPart;
        private TextMeshProUGUI   m_TMPPercentGunPart;
        private TextMeshProUGUI   m_TMPFullTextGunPart;
        private GameObject m_GameObjectGunPartItem;
        private Image      m_ImageUnlock;
        private TextMeshProUGUI   m_TMPGunPartName;
        private TextMeshProUGUI   m_TMPCoinNum;
        private Button     m_ButtonAssemble;
        private Button     m_ButtonNext;
        private Button     m_ButtonHome;
        //Script Generate End

        private CancellationToken m_CancellationToken;

        private BattleResultWindowData m_ViewData;
        private BattleMapSliderItemBase m_GunPartSliderItem;
        private GunAssembleConfig m_GunConfig;
        private BattleResultViewWinParam m_Param;
        private GunPartFlyAniParam m_GunPartFlyParam;
        private Vector3 m_UnlockStartPos;

        /// <summary>
        /// Set true only at the end of DoRewardFlow, and every button handler returns early while
        /// it is false, so clicks during the animation are dropped.
        /// </summary>
        private bool m_Clickable = false;
        protected override void ScriptGenerator()
        {
            //Script Generate Begin
            m_GameObjectSliderItemGunPart = this.FindChild($"SafeArea/SliderContent/GameObject_SliderItemGunPart").gameObject;
            m_ImageFillGunPart = this.FindChildComponent<Image>($"SafeArea/SliderContent/GameObject_SliderItemGunPart/Image_FillGunPart");
            m_ImageIconGunPart = this.FindChildComponent<Image>($"SafeArea/SliderContent/GameObject_SliderItemGunPart/Image_IconGunPart");
            m_TMPPercentGunPart = this.FindChildComponent<TextMeshProUGUI>($"SafeArea/SliderContent/GameObject_SliderItemGunPart/Text (TMP)_PercentGunPart");
            m_TMPFullTextGunPart = this.FindChildComponent<TextMeshProUGUI>($"SafeArea/SliderContent/GameObject_SliderItemGunPart/Text (TMP)_FullTextGunPart");
            m_GameObjectGunPartItem = this.FindChild($"SafeArea/GameObject_GunPartItem").gameObject;
            m_ImageUnlock = this.FindChildComponent<Image>($"SafeArea/GameObject_GunPartItem/Image_Unlock");
            m_TMPGunPartName = this.FindChildComponent<TextMeshProUGUI>($"SafeArea/GameObject_GunPartItem/Text (TMP)_GunPartName");
            m_TMPCoinNum = this.FindChildComponent<TextMeshProUGUI>($"SafeArea/CoinContent/Text (TMP)_CoinNum");
            m_ButtonAssemble = this.FindChildComponent<Button>($"SafeArea/Button_Assemble");
            m_ButtonNext = this.FindChildComponent<Button>($"SafeArea/Button_Next");
            m_ButtonHome = this.FindChildComponent<Button>($"SafeArea/Button_Home");
            //Script Generate End
            m_ButtonAssemble.onClick.AddListener(OnClickAssembleBtn);
            m_ButtonNext.onClick.AddListener(OnClickNextBtn);
            m_ButtonHome.onClick.AddListener(OnClickHomeBtn);
        }

        private void OnClickAssembleBtn()
        {
            if (!m_Clickable)
            {
                return;
            }

            EnterGunAssembleScene();
        }

        private void OnClickNextBtn()
        {
            if (!m_Clickable)
            {
                return;
            }
            EnterNextLevel();
        }

        private void OnClickHomeBtn()
        {
            if (!m_Clickable)
            {
                return;
            }
            BackHome();
        }

        protected override void OnCreate()
        {
            // Cancelled when this GameObject is destroyed, which ends the pending waits and the
            // flight tween awaited in DoRewardFlow.
            m_CancellationToken = this.gameObject.GetCancellationTokenOnDestroy();
            // UserData must be a BattleResultWindowData; any other object leaves this null and the
            // next line throws.
            m_ViewData = UserData as BattleResultWindowData;
            var levelConfig = m_ViewData.fullLevelConfig;

            m_Param = this.gameObject.GetComponent<BattleResultViewWinParam>();
            m_GunPartFlyParam = this.gameObject.GetComponent<GunPartFlyAniParam>();
            // Recorded once so that each replay of DoRewardFlow can put the icon back at the start
            // of its flight.
            m_UnlockStartPos = m_ImageUnlock.transform.localPosition;
            var gunAssembleAccessor = ConfigMgr.GetConfigAccessor<GunAssembleConfigAccessor>();
            m_GunConfig = gunAssembleAccessor.GetConfig(levelConfig.gun_part_id);
            InitSlider();
        }

        protected override void OnRefresh()
        {
            DoRewardFlow().Forget();
        }

        private void InitSlider()
        {
            m_GunPartSliderItem = m_GameObjectSliderItemGunPart.GetComponent<BattleMapSliderItemBase>();
            // The slider runs from 0 to 1 over sliderAniTime from the param component and calls
            // OnGunPartAniFinished when it is done.
            var item = new BattleMapSliderData
            {
                name = m_GunConfig.gun_name,
                spriteAssetPath = $"Assets/Res/Module/GunGame/GunsIconAtlas/RawAtlas/GunsIcon/{m_GunConfig.icon_name}.png",
                sliderAniTime = m_Param.sliderAniTime,
                startNum = 0,
                endNum = 1,
                aniFinishFn = OnGunPartAniFinished
            };
            m_GunPartSliderItem.InitItem(item);
        }

        void OnGunPartAniFinished()
        {
            DataManager.GunDataTable.GetCollectedPartListCount(m_GunConfig.gun_id);
        }

        private async UniTask DoRewardFlow()
        {
            // Buttons and slider are hidden first so a replayed flow never shows them before the
            // animation reaches them, and the part icon goes back to where its flight starts.
            m_Clickable = false;
            m_ImageUnlock.transform.localPosition = m_UnlockStartPos;
            m_GunPartSliderItem.gameObject.SetActive(false);
            m_GameObjectSliderItemGunPart.gameObject.SetActive(false);
            ChangeButtonGroupState(false);
            // Timeline: wait 0.5 s, start the coin count-up, wait another 0.5 s, show the slider,
            // then await the part flight.
            await UniTask.WaitForSeconds(0.5f, cancellationToken: m_CancellationToken);
            DoShowCoin();
            await UniTask.WaitForSeconds(0.5f, cancellationToken: m_CancellationToken);
            m_GunPartSliderItem.gameObject.SetActive(true);
            m_GameObjectSliderItemGunPart.gameObject.SetActive(true);
            await DoGunPartFly();
            // Runs only after the flight has arrived, so the slider fills once the icon reaches
            // it.
            m_GunPartSliderItem.RefreshSlider();
            ChangeButtonGroupState(true);
            m_Clickable = true;
        }

        private void DoShowCoin()
        {
            // Only the first drop entry is shown, so dropDownList must hold at least one item.
            var itemGroup = m_ViewData.dropDownList[0];

            //金币数前往
            int from = 0;
            var to = itemGroup.item_amount;
            int current = from;
            m_TMPCoinNum.text = $"x{from}";
            // Tweens an int from 0 to item_amount over 0.75 s and rewrites the label at each step,
            // so an amount of 100 shows x0, x1 ... x100. The tween is not awaited; DoRewardFlow
            // goes on after its own 0.5 s wait.
            DG.Tweening.DOTween.To(() => current, x =>
                    {
                        current = x;
                        m_TMPCoinNum.text = $"x{x}";
                    },
                    to, 0.75f);
        }

        private async UniTask DoGunPartFly()
        {
            // Both ends of the path use the UI root's z, which keeps the curve in the UI plane.
            float uiZ = GameModule.UI.Root.transform.position.z;
            var audioIds = m_GunPartFlyParam.audioIds;
            // audioIds needs at least two entries: index 0 plays when the flight starts and index
            // 1 plays on arrival.
            int flyingAudioId = audioIds[0];
            int arriveAudioId = audioIds[1];
            var fromTrans = m_ImageUnlock.transform;
            var fromPos = fromTrans.position;
            var toPos = m_GameObjectGunPartItem.transform.position;
            // The target is lifted 0.15 world units above the gun part item.
            toPos.y += 0.15f;
            // Builds waypoints from the icon's current world position to the lifted target, shaped
            // by biaHeight and percentX from GunPartFlyAniParam.
            var wayPoints = ArrListHelp.Lua_CreateCubicBezierPointList(
                fromPos.x, fromPos.y, uiZ, toPos.x,
                toPos.y,
                uiZ, m_GunPartFlyParam.biaHeight, m_GunPartFlyParam.percentX);
            // The icon rests at its start point for stayTime before it flies.
            await UniTask.WaitForSeconds(m_GunPartFlyParam.stayTime, cancellationToken: m_CancellationToken);
            
            // Stops any earlier tween on the icon so that only the path tween moves it.
            fromTrans.DOKill();
            GameEvent.Send(NoticeConst.SOUND_EFFECT_PLAY, (flyingAudioId, 1));
            // Moves the icon through the waypoints with Catmull-Rom interpolation over flyTime;
            // awaiting this holds DoRewardFlow until the flight ends or the token is cancelled.
            await fromTrans
                .DOPath(wayPoints, m_GunPartFlyParam.flyTime, PathType.CatmullRom, PathMode.Full3D, 10,
                    Color.green).OnComplete(() =>
                {
                    // Unity's == null is also true for a destroyed object, so activation is
                    // skipped if the slider object has been destroyed.
                    if (m_GameObjectSliderItemGunPart != null)
                    {
                        m_GameObjectSliderItemGunPart.SetActive(true);
                    }

                    GameEvent.Send(NoticeConst.SOUND_EFFECT_PLAY, (arriveAudioId, 1));
                })
                .ToUniTask(cancellationToken: m_CancellationToken);
        }

        private void ChangeButtonGroupState(bool state)
        {
            m_ButtonAssemble.gameObject.SetActive(state);
            m_ButtonNext.gameObject.SetActive(state);
            m_ButtonHome.gameObject.SetActive(state);
        }

        private void EnterNextLevel()
        {
            // Each exit closes this window before it sends its event.
            UniFramework.GameModule.UI.CloseUI<BattleResultViewWin>();
            // The next level is the current config id plus one, so level 12 leads to config 13;
            // the looked-up config is sent unchanged with the enter-battle event.
            int nextId = m_ViewData.fullLevelConfig.id + 1;
            var config = ConfigMgr.BattleFullLevelConfigAccessor.GetConfig(nextId);
            GameEvent.Send(LevelEvent.s_EnterBattle, config);
        }

        private void BackHome()
        {
            UniFramework.GameModule.UI.CloseUI<BattleResultViewWin>();
            GameEvent.Send(NoticeConst.OPEN_MAP_LEVEL_MAIN);
        }

        private void EnterGunAssembleScene()
        {
            UniFramework.GameModule.UI.CloseUI<BattleResultViewWin>();
            GameEvent.Send(NoticeConst.LOAD_GUN_ASSEMBLY_SCENE);
        }
    }
}
