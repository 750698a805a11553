using System;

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
}
