/*
 * The shop window. ScriptGenerator finds a version text and three buttons under UISafeArea/Content
 * and wraps each async handler with UniTask.UnityAction. The close button sends the UI click sound
 * and asks the UI module to close this window. The two numbered buttons only yield one frame.
 */
using BrickGame.Common;
using Cysharp.Threading.Tasks;
using HotFix;
using HotFix.ConfigAccessor;
using HotFix.Event;
using TMPro;
using UniFramework;
using UniFramework.Event;
using UniFramework.UI;
using UnityEngine;
using UnityEngine.UI;
using WindowAttribute = UniFramework.WindowAttribute;

namespace BrickGame.Common
{
    /// <summary>
    /// The prefab sits under Assets/Res/UI/Module, a different root from the HomeView and
    /// GunCollectionWindow prefabs, which are under Assets/Res/Module.
    /// </summary>
    [Window(UILayer.UI, prefab: "Assets/Res/UI/Module/Home/Prefab/ShopView.prefab")]
    internal class ShopView : UIWindow
    {
        private TextMeshProUGUI  m_TMPVersionText;
        private Button  m_ButtonCloseBtn;
        private Button  m_Button1;
        private Button  m_Button2;

        protected override void ScriptGenerator()
        {
            m_TMPVersionText = this.FindChildComponent<TextMeshProUGUI>("UISafeArea/Content/Text (TMP)_VersionText");
            m_ButtonCloseBtn = this.FindChildComponent<Button>("UISafeArea/Content/Button_CloseBtn");
            m_Button1 = this.FindChildComponent<Button>("UISafeArea/Content/Button_1");
            m_Button2 = this.FindChildComponent<Button>("UISafeArea/Content/Button_2");
            m_ButtonCloseBtn.onClick.AddListener(UniTask.UnityAction(OnClickm_ButtonCloseBtnBtn));
            m_Button1.onClick.AddListener(UniTask.UnityAction(OnClickm_Button1Btn));
            m_Button2.onClick.AddListener(UniTask.UnityAction(OnClickm_Button2Btn));
        }
        private async UniTaskVoid OnClickm_ButtonCloseBtnBtn()
        {
            // The click sound is sent before the close request, while the window is still open.
            GameEvent.Send(AudioEvent.s_AudioEvent, "SFX_UI_BUTTON_CLICK");
            GameModule.UI.CloseUI<ShopView>();
        }
        private async UniTaskVoid OnClickm_Button1Btn()
        {
            // Awaits one frame and then returns with no other effect.
            await UniTask.Yield();
        }
        private async UniTaskVoid OnClickm_Button2Btn()
        {
            await UniTask.Yield();
        }
    }
}
