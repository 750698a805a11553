using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniFramework
{
	/// <summary>
	/// 事件数据
	/// The handlers of one event id. A Callback calls only the handlers whose delegate type takes
	/// the sent arguments: Callback&lt;T1&gt; calls Action&lt;T1&gt; handlers, and through
	/// contravariance also Action&lt;TBase&gt; handlers for a reference type T1. A handler with
	/// another argument list is skipped.
	/// Handlers may be added or removed while a callback runs: a handler removed during a dispatch
	/// is not called for the rest of it, and a handler added during a dispatch is first called by
	/// the next one.
	/// </summary>
	public class EventDelegateData
	{
		private readonly int m_EventType;

		/// <summary>
		/// Removed entries are set to null while a dispatch runs and compacted after it, so the
		/// indices a running dispatch walks stay valid.
		/// </summary>
		private readonly List<Delegate> m_Handlers = new List<Delegate>();

		private int m_Depth;
		private bool m_Dirty;

		public EventDelegateData(int eventType)
		{
			m_EventType = eventType;
		}

		/// <summary>
		/// 添加注册委托
		/// A null or already added handler is refused with false.
		/// </summary>
		public bool AddHandler(Delegate handler)
		{
			if (handler == null)
			{
				return false;
			}

			if (m_Handlers.Contains(handler))
			{
				Debug.LogWarning($"Repeated Add Event Handler, eventType: {m_EventType}, handler: {handler.Method.Name}");
				return false;
			}

			m_Handlers.Add(handler);
			return true;
		}

		/// <summary>
		/// 删除注册委托
		/// </summary>
		public void RmvHandler(Delegate handler)
		{
			if (handler == null)
			{
				return;
			}

			int index = m_Handlers.IndexOf(handler);
			if (index < 0)
			{
				return;
			}

			if (m_Depth > 0)
			{
				m_Handlers[index] = null;
				m_Dirty = true;
			}
			else
			{
				m_Handlers.RemoveAt(index);
			}
		}

		/// <summary>
		/// 回调调用
		/// </summary>
		public void Callback() => Dispatch<Action>(h => h());

		public void Callback<TArg1>(TArg1 arg1) => Dispatch<Action<TArg1>>(h => h(arg1));

		public void Callback<TArg1, TArg2>(TArg1 arg1, TArg2 arg2) => Dispatch<Action<TArg1, TArg2>>(h => h(arg1, arg2));

		public void Callback<TArg1, TArg2, TArg3>(TArg1 arg1, TArg2 arg2, TArg3 arg3)
			=> Dispatch<Action<TArg1, TArg2, TArg3>>(h => h(arg1, arg2, arg3));

		public void Callback<TArg1, TArg2, TArg3, TArg4>(TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4)
			=> Dispatch<Action<TArg1, TArg2, TArg3, TArg4>>(h => h(arg1, arg2, arg3, arg4));

		public void Callback<TArg1, TArg2, TArg3, TArg4, TArg5>(TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5)
			=> Dispatch<Action<TArg1, TArg2, TArg3, TArg4, TArg5>>(h => h(arg1, arg2, arg3, arg4, arg5));

		public void Callback<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6>(TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6)
			=> Dispatch<Action<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6>>(h => h(arg1, arg2, arg3, arg4, arg5, arg6));

		/// <summary>
		/// Calls each handler of the delegate type TDelegate that was there when the dispatch began
		/// (handlers added from here on lie past the count taken first). A throwing handler is
		/// logged and the dispatch goes on to the next one.
		/// </summary>
		private void Dispatch<TDelegate>(Action<TDelegate> call) where TDelegate : Delegate
		{
			int count = m_Handlers.Count;
			m_Depth++;
			try
			{
				for (int i = 0; i < count; i++)
				{
					if (m_Handlers[i] is TDelegate handler)
					{
						try { call(handler); }
						catch (Exception e) { Debug.LogException(e); }
					}
				}
			}
			finally
			{
				m_Depth--;
				if (m_Depth == 0 && m_Dirty)
				{
					m_Handlers.RemoveAll(handler => handler == null);
					m_Dirty = false;
				}
			}
		}
	}
}
