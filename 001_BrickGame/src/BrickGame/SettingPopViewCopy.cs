/*
 * Settings popup on the top UI layer, loaded from the Setting prefab. ScriptGenerator looks up
 * each child control by its hierarchy path and wires the click and toggle handlers. OnCreate then
 * fills in the version label, the language label and the haptic toggle from saved settings. Each
 * button plays the click sound through an audio event before it acts. Changing the haptic toggle
 * swaps the on and off labels and saves the choice in SettingDataTable.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniFramework;
using TMPro;

namespace BrickGame
{
    [Window(UILayer.Top, "Assets/Res/UI/Module/Setting/Prefab/SettingPopView.prefab", resident: false)]
    public class SettingPopViewCopy : UIWindow
    {
        #region 脚本工具生成的代码
        private Button m_ButtonLanguageBtn;
        private Button m_ButtonTermsOfService;
        private Button m_ButtonPrivacyPolicy;
        private Button m_ButtonRestore;
        private Button m_ButtonCloseBtn;
        private TextMeshProUGUI m_TMPVersionText;
        private TextMeshProUGUI m_TMPLanguageText;
        private GameObject m_GameObjectOnLabel;
        private GameObject m_GameObjectOffLabel;
        private Toggle m_ToggleHaptic;
        /// <summary>
        /// Each path is relative to the window root and must match the prefab hierarchy exactly;
        /// the listeners below are added to whatever these lookups return.
        /// </summary>
        protected override void ScriptGenerator()
        {
            m_ButtonLanguageBtn = this.FindChildComponent<Button>("UISafeArea/Content/ButtonList/Language/Button_LanguageBtn");
            m_TMPLanguageText = this.FindChildComponent<TextMeshProUGUI>("UISafeArea/Content/ButtonList/Language/Button_LanguageBtn/Text (TMP)_LanguageText");
            m_GameObjectOnLabel = this.FindChild("UISafeArea/Content/ButtonList/Haptic/Toggle_Haptic/GameObject_OnLabel").gameObject;
            m_GameObjectOffLabel = this.FindChild("UISafeArea/Content/ButtonList/Haptic/Toggle_Haptic/GameObject_OffLabel").gameObject;
            m_ButtonTermsOfService = this.FindChildComponent<Button>("UISafeArea/Content/ButtonList/Button_TermsOfService");
            m_ButtonPrivacyPolicy = this.FindChildComponent<Button>("UISafeArea/Content/ButtonList/Button_PrivacyPolicy");
            m_ButtonRestore = this.FindChildComponent<Button>("UISafeArea/Content/ButtonList/Button_Restore");
            m_TMPVersionText = this.FindChildComponent<TextMeshProUGUI>("UISafeArea/Content/Text (TMP)_VersionText");
            m_ButtonCloseBtn = this.FindChildComponent<Button>("UISafeArea/Content/Button_CloseBtn");
            m_ToggleHaptic = this.FindChildComponent<Toggle>("UISafeArea/Content/ButtonList/Haptic/Toggle_Haptic");

            m_ButtonLanguageBtn.onClick.AddListener(OnClickm_ButtonLanguageBtnBtn);
            m_ButtonTermsOfService.onClick.AddListener(OnClickm_ButtonTermsOfServiceBtn);
            m_ButtonPrivacyPolicy.onClick.AddListener(OnClickm_ButtonPrivacyPolicyBtn);
            m_ButtonRestore.onClick.AddListener(OnClickm_ButtonRestoreBtn);
            m_ButtonCloseBtn.onClick.AddListener(OnClickm_ButtonCloseBtnBtn);
            m_ToggleHaptic.onValueChanged.AddListener(OnHapticToggleCheck);
        }
        private void OnClickm_ButtonLanguageBtnBtn()
        {
            GameEvent.Send(AudioEvent.s_AudioEvent, "SFX_UI_BUTTON_CLICK");
            // This only rewrites the language label through SetLanguageText.
            SetLanguageText();
        }
        private void OnClickm_ButtonTermsOfServiceBtn()
        {
            GameEvent.Send(AudioEvent.s_AudioEvent, "SFX_UI_BUTTON_CLICK");
            // Opens the terms page in the system browser.
            Application.OpenURL("https://legal.example/terms");
        }
        private void OnClickm_ButtonPrivacyPolicyBtn()
        {
            GameEvent.Send(AudioEvent.s_AudioEvent, "SFX_UI_BUTTON_CLICK");
            Application.OpenURL("https://legal.example/privacy");
        }
        private void OnClickm_ButtonRestoreBtn()
        {
            GameEvent.Send(AudioEvent.s_AudioEvent, "SFX_UI_BUTTON_CLICK");
            Debug.Log("todo:后续单独按钮实现恢复购买");
        }
        private void OnClickm_ButtonCloseBtnBtn()
        {
            GameEvent.Send(AudioEvent.s_AudioEvent, "SFX_UI_BUTTON_CLICK");
            // Closes through the UI module by window type rather than destroying this object
            // directly.
            GameModule.UI.CloseUI<SettingPopViewCopy>();
        }
        #endregion 脚本工具生成的代码
        /// <summary>
        /// Holds the toggle value read from settings when the window was created; later changes do
        /// not update it.
        /// </summary>
        private bool m_LastHapticState;

        protected override void OnCreate()
        {
            SetGameVersion();
            SetLanguageText();
            SetToggleState();
        }

        private void OnHapticToggleCheck(bool isCheck)
        {
            m_GameObjectOnLabel.SetActive(isCheck);
            m_GameObjectOffLabel.SetActive(!isCheck);
            // Saved as an int flag, 1 for checked and 0 for unchecked. It is written on every
            // change, including the sync call from SetToggleState.
            DataManager.Instance.GetData<SettingDataTable>().SetHapticEnabled(isCheck ? 1 : 0);
        }

        #region 游戏自身方法
        private void SetGameVersion()
        {
            // Shows the framework's game version string with a leading V.
            m_TMPVersionText.text = "V" + UniFramework.Version.GameVersion;
        }
        private void SetLanguageText()
        {
            m_TMPLanguageText.text = "English";
        }
        private void SetToggleState()
        {
            // Setting isOn fires onValueChanged only when the value actually changes, so
            // OnHapticToggleCheck is called explicitly below to sync the labels even when the
            // value stays the same.
            m_ToggleHaptic.isOn = DataManager.Instance.GetData<SettingDataTable>().HapTicEnable;
            m_LastHapticState = m_ToggleHaptic.isOn;
            OnHapticToggleCheck(m_LastHapticState);
        }
        #endregion


    }
}
