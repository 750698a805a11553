/*
 * The home screen window. ScriptGenerator finds the title text and the settings and shop buttons
 * by child path and attaches their handlers. Each handler asks the UI module to show one window,
 * either the settings popup or the shop.
 */
using BrickGame.Common;
using Cysharp.Threading.Tasks;
using HotFix;
using TMPro;
using UniFramework;
using UniFramework.UI;
using UnityEngine;
using UnityEngine.UI;
using WindowAttribute = UniFramework.WindowAttribute;

namespace BrickGame.Common
{
    [Window(UILayer.UI, prefab: "Assets/Res/Module/Home/Prefab/HomeView.prefab")]
    internal class HomeView : UIWindow
    {
        private TextMeshProUGUI  m_TMPTitle;
        private Button  m_ButtonSetting;
        private Button  m_ButtonShop;

        protected override void ScriptGenerator()
        {
            m_TMPTitle = this.FindChildComponent<TextMeshProUGUI>("SafeArea/Text (TMP)_Title");
            m_ButtonSetting = this.FindChildComponent<Button>("SafeArea/Button_Setting");
            m_ButtonShop = this.FindChildComponent<Button>("SafeArea/Button_Shop");
            // UniTask.UnityAction turns the UniTaskVoid method into a UnityAction, which is the
            // type Button.onClick accepts.
            m_ButtonSetting.onClick.AddListener(UniTask.UnityAction(OnClickm_ButtonSettingBtn));
            m_ButtonShop.onClick.AddListener(UniTask.UnityAction(OnClickm_ButtonShopBtn));
        }
        private async UniTaskVoid OnClickm_ButtonSettingBtn()
        {
            GameModule.UI.ShowUIAsyncAwait<SettingPopView>();
        }
        private async UniTaskVoid OnClickm_ButtonShopBtn()
        {
            // Opens the ShopView declared in this namespace, which closes itself through its own
            // close button.
            GameModule.UI.ShowUIAsyncAwait<ShopView>();
        }
    }
}
