/*
 * Settings popup. ScriptGenerator finds child components by hierarchy path and wires each button
 * to its handler. The sound and music buttons toggle the stored setting and then push the saved
 * value to the audio module, so the saved flag and the live state stay in step. Other handlers
 * open the terms and privacy pages, restore purchases through SDKManager, or close the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UniFramework;
using UniFramework.Event;
using TMPro;

namespace BrickGame
{
	[Window(UILayer.UI, "Assets/Res/Module/Setting/Prefab/SettingPopView.prefab", false)]
	public class SettingPopView : UIWindow
	{
		#region 脚本工具生成的代码
		private Button m_ButtonLanguageBtn;
		private TextMeshProUGUI m_TMPLanguageText;
		private GameObject m_GameObjectOnLabel;
		private GameObject m_GameObjectOffLabel;
		private Button m_ButtonTermsOfService;
		private Button m_ButtonPrivacyPolicy;
		private Button m_ButtonRestore;
		private TextMeshProUGUI m_TMPVersionText;
		private Button m_ButtonCloseBtn;
		private Button m_ButtonSound;
		private Button m_ButtonMusic;
		/// <summary>
		/// Each path must match the prefab hierarchy exactly.
		/// </summary>
		protected override void ScriptGenerator()
		{
			m_ButtonLanguageBtn = FindChildComponent<Button>(this, "UISafeArea/Bg/ButtonList/Language/Button_LanguageBtn");
			m_TMPLanguageText = FindChildComponent<TextMeshProUGUI>(this, "UISafeArea/Bg/ButtonList/Language/Button_LanguageBtn/Text (TMP)_LanguageText");
			m_GameObjectOnLabel = FindChild(this, "UISafeArea/Bg/ButtonList/Haptic/Toggle_Haptic/GameObject_OnLabel").gameObject;
			m_GameObjectOffLabel = FindChild(this, "UISafeArea/Bg/ButtonList/Haptic/Toggle_Haptic/GameObject_OffLabel").gameObject;
			m_ButtonTermsOfService = FindChildComponent<Button>(this, "UISafeArea/Bg/Button_TermsOfService");
			m_ButtonPrivacyPolicy = FindChildComponent<Button>(this, "UISafeArea/Bg/Button_PrivacyPolicy");
			m_ButtonRestore = FindChildComponent<Button>(this, "UISafeArea/Bg/ButtonList/Button_Restore");
			m_TMPVersionText = FindChildComponent<TextMeshProUGUI>(this, "UISafeArea/Bg/Text (TMP)_VersionText");
			m_ButtonCloseBtn = FindChildComponent<Button>(this, "UISafeArea/Bg/Button_CloseBtn");
			m_ButtonSound = FindChildComponent<Button>(this, "UISafeArea/Bg/Button_Sound");
			m_ButtonMusic = FindChildComponent<Button>(this, "UISafeArea/Bg/Button_Music");
			m_ButtonLanguageBtn.onClick.AddListener(OnClickm_ButtonLanguageBtnBtn);
			m_ButtonTermsOfService.onClick.AddListener(OnClickm_ButtonTermsOfServiceBtn);
			m_ButtonPrivacyPolicy.onClick.AddListener(OnClickm_ButtonPrivacyPolicyBtn);
			m_ButtonRestore.onClick.AddListener(OnClickm_ButtonRestoreBtn);
			m_ButtonCloseBtn.onClick.AddListener(OnClickm_ButtonCloseBtnBtn);
			m_ButtonSound.onClick.AddListener(OnClickm_ButtonSoundBtn);
			m_ButtonMusic.onClick.AddListener(OnClickm_ButtonMusicBtn);
		}
		#endregion


		private void OnClickm_ButtonLanguageBtnBtn()
		{
		}

		private void OnClickm_ButtonTermsOfServiceBtn()
		{
			// Opens the terms page in the system browser without sending a click sound, unlike
			// TermsOfServiceButton.
			Application.OpenURL("https://legal.example/gunsmith-termsofuse");
		}

		private void OnClickm_ButtonPrivacyPolicyBtn()
		{
			Application.OpenURL("https://legal.example/gunsmith-privacy");
		}

		private void OnClickm_ButtonRestoreBtn()
		{
			// Restoring purchases is delegated to the SDKManager singleton.
			UniFramework.Utils.SingleMonoInstance<SDKManager>.Instance.RestorePurchases();
		}

		private void OnClickm_ButtonCloseBtnBtn()
		{
			GameModule.UI.CloseUI<SettingPopView>();
		}

		private void OnClickm_ButtonSoundBtn()
		{
			// Reads the current flag, stores its inverse, then reads the flag back, so the audio
			// module receives the saved value. Example: sound on (1) becomes 0, and SoundEnable is
			// set to false.
			DataManager.SettingDataTable.SetSoundState(!DataManager.SettingDataTable.SoundOn);
			GameModule.Audio.SoundEnable = DataManager.SettingDataTable.SoundOn;
		}

		private void OnClickm_ButtonMusicBtn()
		{
			DataManager.SettingDataTable.SetBgmState(!DataManager.SettingDataTable.BgmOn);
			// Same order as the sound toggle: save first, then apply the saved value.
			GameModule.Audio.MusicEnable = DataManager.SettingDataTable.BgmOn;
		}
	}
}
