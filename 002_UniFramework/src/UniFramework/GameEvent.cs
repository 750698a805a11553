/*
 * Gives the whole game one place to register listeners and broadcast events by int id, by passing
 * every call on to a single static EventDispatcher. Listeners are Action delegates taking zero to
 * six parameters, and each Send overload takes the matching number of arguments. The dispatcher is
 * created with the class and never replaced; Shutdown only empties its listener table.
 */
using System;

namespace UniFramework
{
	/// <summary>
	/// 全局事件
	/// Static front of one shared EventDispatcher. Event ids come from RuntimeId.ToRuntimeId.
	/// A Send reaches only the listeners whose delegate takes its arguments (see
	/// EventDelegateData); sending an id nobody listens to does nothing.
	/// </summary>
	public static class GameEvent
	{
		/// <summary>
		/// Static readonly, so every GameEvent call and every reader of the EventDispatcher
		/// property share this one instance for the whole run.
		/// </summary>
		private static readonly EventDispatcher s_Dispatcher = new EventDispatcher();

		/// <summary>
		/// Lets code use the dispatcher directly; listeners it adds are the same ones the methods
		/// here add, remove, send to and clear.
		/// </summary>
		public static EventDispatcher EventDispatcher => s_Dispatcher;

		#region AddEventListener

		/// <summary>
		/// 添加事件监听; false when the same handler is already listening to this id.
		/// </summary>
		public static bool AddEventListener(int eventType, Action handler)
		{
			return s_Dispatcher.AddEventListener(eventType, handler);
		}

		/// <summary>
		/// TArg1 is inferred from the handler, so a lambda needs a typed parameter, as in (int hp)
		/// =&gt; ..., for the compiler to pick this overload.
		/// </summary>
		public static bool AddEventListener<TArg1>(int eventType, Action<TArg1> handler)
		{
			return s_Dispatcher.AddEventListener(eventType, handler);
		}

		public static bool AddEventListener<TArg1, TArg2>(int eventType, Action<TArg1, TArg2> handler)
		{
			return s_Dispatcher.AddEventListener(eventType, handler);
		}

		public static bool AddEventListener<TArg1, TArg2, TArg3>(int eventType, Action<TArg1, TArg2, TArg3> handler)
		{
			return s_Dispatcher.AddEventListener(eventType, handler);
		}

		public static bool AddEventListener<TArg1, TArg2, TArg3, TArg4>(int eventType, Action<TArg1, TArg2, TArg3, TArg4> handler)
		{
			return s_Dispatcher.AddEventListener(eventType, handler);
		}

		public static bool AddEventListener<TArg1, TArg2, TArg3, TArg4, TArg5>(int eventType, Action<TArg1, TArg2, TArg3, TArg4, TArg5> handler)
		{
			return s_Dispatcher.AddEventListener(eventType, handler);
		}

		public static bool AddEventListener<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6>(int eventType, Action<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6> handler)
		{
			return s_Dispatcher.AddEventListener(eventType, handler);
		}

		#endregion

		#region RemoveEventListener

		/// <summary>
		/// 移除事件监听; removing a handler that is not listening does nothing.
		/// </summary>
		public static void RemoveEventListener(int eventType, Action handler)
		{
			// Pass a delegate equal to the one added, such as the same method group on the same
			// object; a second lambda written with the same body is a different delegate.
			s_Dispatcher.RemoveEventListener(eventType, handler);
		}

		public static void RemoveEventListener<TArg1>(int eventType, Action<TArg1> handler)
		{
			s_Dispatcher.RemoveEventListener(eventType, handler);
		}

		public static void RemoveEventListener<TArg1, TArg2>(int eventType, Action<TArg1, TArg2> handler)
		{
			s_Dispatcher.RemoveEventListener(eventType, handler);
		}

		public static void RemoveEventListener<TArg1, TArg2, TArg3>(int eventType, Action<TArg1, TArg2, TArg3> handler)
		{
			s_Dispatcher.RemoveEventListener(eventType, handler);
		}

		public static void RemoveEventListener<TArg1, TArg2, TArg3, TArg4>(int eventType, Action<TArg1, TArg2, TArg3, TArg4> handler)
		{
			s_Dispatcher.RemoveEventListener(eventType, handler);
		}

		public static void RemoveEventListener<TArg1, TArg2, TArg3, TArg4, TArg5>(int eventType, Action<TArg1, TArg2, TArg3, TArg4, TArg5> handler)
		{
			s_Dispatcher.RemoveEventListener(eventType, handler);
		}

		public static void RemoveEventListener<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6>(int eventType, Action<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6> handler)
		{
			s_Dispatcher.RemoveEventListener(eventType, handler);
		}

		#endregion

		#region Send

		/// <summary>
		/// 发送事件
		/// </summary>
		public static void Send(int eventType)
		{
			s_Dispatcher.Send(eventType);
		}

		/// <summary>
		/// TArg1 comes from the static type of arg1 unless given: Send(id, 5) calls
		/// Send&lt;int&gt;, and Send(id, null) needs an explicit type such as
		/// Send&lt;string&gt;(id, null).
		/// </summary>
		public static void Send<TArg1>(int eventType, TArg1 arg1)
		{
			s_Dispatcher.Send(eventType, arg1);
		}

		public static void Send<TArg1, TArg2>(int eventType, TArg1 arg1, TArg2 arg2)
		{
			s_Dispatcher.Send(eventType, arg1, arg2);
		}

		public static void Send<TArg1, TArg2, TArg3>(int eventType, TArg1 arg1, TArg2 arg2, TArg3 arg3)
		{
			s_Dispatcher.Send(eventType, arg1, arg2, arg3);
		}

		public static void Send<TArg1, TArg2, TArg3, TArg4>(int eventType, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4)
		{
			s_Dispatcher.Send(eventType, arg1, arg2, arg3, arg4);
		}

		public static void Send<TArg1, TArg2, TArg3, TArg4, TArg5>(int eventType, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5)
		{
			s_Dispatcher.Send(eventType, arg1, arg2, arg3, arg4, arg5);
		}

		public static void Send<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6>(int eventType, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6)
		{
			s_Dispatcher.Send(eventType, arg1, arg2, arg3, arg4, arg5, arg6);
		}

		#endregion

		/// <summary>
		/// 清除所有事件监听
		/// </summary>
		public static void Shutdown()
		{
			// Only listeners are dropped; s_Dispatcher stays, so later AddEventListener and Send
			// calls keep working on the emptied table.
			s_Dispatcher.ClearEventTable();
		}
	}
}
