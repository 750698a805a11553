/*
 * Holds the callbacks for a scene unload: a required success callback and an optional failure
 * callback. Both are set once in the constructor and exposed through read-only properties.
 */
namespace UniFramework
{
	/// <summary>
	/// 卸载场景回调函数集。
	/// </summary>
	public sealed class UnloadSceneCallbacks
	{
		private readonly UnloadSceneSuccessCallback m_UnloadSceneSuccessCallback;
		private readonly UnloadSceneFailureCallback m_UnloadSceneFailureCallback;


		/// <summary>
		/// 初始化卸载场景回调函数集的新实例。
		/// </summary>
		/// <param name="unloadSceneSuccessCallback">卸载场景成功回调函数。</param>
		public UnloadSceneCallbacks(UnloadSceneSuccessCallback unloadSceneSuccessCallback)
			: this(unloadSceneSuccessCallback, null)
		{
		}


		/// <summary>
		/// 初始化卸载场景回调函数集的新实例。
		/// </summary>
		/// <param name="unloadSceneSuccessCallback">卸载场景成功回调函数。</param>
		/// <param name="unloadSceneFailureCallback">卸载场景失败回调函数。</param>
		public UnloadSceneCallbacks(UnloadSceneSuccessCallback unloadSceneSuccessCallback, UnloadSceneFailureCallback unloadSceneFailureCallback)
		{
			// Rejecting null here with GameFrameworkException means the success property is never
			// null. The failure callback may be null, and the one-argument constructor passes
			// exactly that.
			if (unloadSceneSuccessCallback == null)
			{
				throw new GameFrameworkException("Unload scene success callback is invalid.");
			}

			m_UnloadSceneSuccessCallback = unloadSceneSuccessCallback;
			m_UnloadSceneFailureCallback = unloadSceneFailureCallback;
		}


		/// <summary>
		/// 获取卸载场景成功回调函数。
		/// </summary>
		public UnloadSceneSuccessCallback UnloadSceneSuccessCallback
		{
			get
			{
				return m_UnloadSceneSuccessCallback;
			}
		}


		/// <summary>
		/// 获取卸载场景失败回调函数。
		/// </summary>
		public UnloadSceneFailureCallback UnloadSceneFailureCallback
		{
			get
			{
				// This returns null when no failure callback was supplied, so callers need to
				// check before invoking it.
				return m_UnloadSceneFailureCallback;
			}
		}
	}
}
