/*
 * Loading overlay that stays up for at least m_MinWaitTime seconds. OnCreate records when the
 * window was created. A CLOSE_LOADING_WINDOW_INNER event sets the close flag, waits until more
 * than the minimum time has passed, and then refreshes. OnRefresh closes the window only when the
 * flag is set and the time has passed. PublicUIEventManager opens this window and forwards outside
 * close requests to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UniFramework;
using UniFramework.Event;
using DG.Tweening;
using TMPro;
using Cysharp.Threading.Tasks;

namespace BrickGame
{
	[Window(UILayer.UI, "Assets/Res/Module/Public/Prefab/LoadingWindow.prefab", true)]
	public class LoadingWindow : UIWindow
	{
		#region 脚本工具生成的代码
		private Image m_ImageProgressBar;
		private Image m_ImageProgressFill;
		private TextMeshProUGUI m_TMPProgress;
		protected override void ScriptGenerator()
		{
			m_ImageProgressBar = FindChildComponent<Image>(this, "SafeArea/Image_ProgressBar");
			m_ImageProgressFill = FindChildComponent<Image>(this, "SafeArea/Image_ProgressBar/Image_ProgressFill");
			m_TMPProgress = FindChildComponent<TextMeshProUGUI>(this, "SafeArea/Image_ProgressBar/Text (TMP)_Progress");
		}
		#endregion

		/// <summary>
		/// Compared against Time.time, which is scaled time, so a slowed timeScale stretches the
		/// wait and a zero timeScale keeps the window open.
		/// </summary>
		private float m_MinWaitTime = 0.5f;
		private float m_LoadingTime;
		private bool m_IsClose;

		protected override void OnCreate()
		{
			m_LoadingTime = Time.time;
			m_IsClose = false;
		}

		protected override void RegisterEvent()
		{
			GameEvent.AddEventListener(NoticeConst.CLOSE_LOADING_WINDOW_INNER, TryClose);
		}

		protected override void UnregisterEvent()
		{
			GameEvent.RemoveEventListener(NoticeConst.CLOSE_LOADING_WINDOW_INNER, TryClose);
		}

		/// <summary>
		/// Records the close request; if the minimum time has not yet passed, the window closes
		/// once it has.
		/// </summary>
		private async void TryClose()
		{
			m_IsClose = true;
			await UniTask.WaitUntil(() => Time.time - m_LoadingTime > m_MinWaitTime);
			// The IsLoaded check keeps a window that is not loaded from being refreshed when the
			// wait ends.
			if (IsLoaded) OnRefresh();
		}

		protected override void OnRefresh()
		{
			if (m_IsClose)
			{
				if (Time.time - m_LoadingTime > m_MinWaitTime)
				{
					GameModule.UI.CloseUI<LoadingWindow>();
				}
			}
		}

	}
}
