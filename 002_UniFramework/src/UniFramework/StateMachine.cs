using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniFramework
{
	public enum StateEvent
	{
		STATE_CHANGED,
	}

	/// <summary>
	/// T must be an enum, and Name holds the enum value for this state.
	/// </summary>
	public interface IState<T> where T : Enum
	{
		T Name { get; set; }

		void Regiseter(StateMachine<T> stateMachine);

		StateMachine<T> GetStateMachine();

		void Enter(IState<T> lastState);

		void Exit(IState<T> nextState);
	}

	/// <summary>
	/// 状态机
	/// States are registered once by name; ChangeState exits the current state with the next one,
	/// then enters the next one with the state it left (null on the first change).
	/// </summary>
	public class StateMachine<T> where T : Enum
	{
		private readonly Dictionary<T, IState<T>> m_States = new Dictionary<T, IState<T>>();

		/// <summary>
		/// 当前状态 (null before the first ChangeState)
		/// </summary>
		public IState<T> CurrentState { get; private set; }

		/// <summary>
		/// 上一个状态
		/// </summary>
		public IState<T> LastState { get; private set; }

		public T CurrentStateName => CurrentState != null ? CurrentState.Name : default;

		/// <summary>
		/// 注册状态: sets the state's Name, keeps it, then calls its Regiseter with this machine.
		/// A name registered twice throws.
		/// </summary>
		public void RegisterState(T name, IState<T> state)
		{
			if (state == null)
			{
				throw new GameFrameworkException($"State {name} is invalid.");
			}

			if (m_States.ContainsKey(name))
			{
				throw new GameFrameworkException($"State {name} is already registered.");
			}

			state.Name = name;
			m_States.Add(name, state);
			state.Regiseter(this);
		}

		public bool HasState(T name)
		{
			return m_States.ContainsKey(name);
		}

		public IState<T> GetState(T name)
		{
			return m_States.TryGetValue(name, out var state) ? state : null;
		}

		/// <summary>
		/// 切换状态: current.Exit(next), then next.Enter(last). CurrentState already points at the
		/// next state while its Enter runs, so Enter may change state again. An unregistered name
		/// is logged and changes nothing.
		/// </summary>
		public bool ChangeState(T name)
		{
			if (!m_States.TryGetValue(name, out var nextState))
			{
				Debug.LogError($"State {name} is not registered.");
				return false;
			}

			IState<T> lastState = CurrentState;
			lastState?.Exit(nextState);

			LastState = lastState;
			CurrentState = nextState;
			nextState.Enter(lastState);
			return true;
		}
	}
}
