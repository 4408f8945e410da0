/*
 * Generic base for one state of a StateMachine<T>: subclasses set Owner, override the empty Enter,
 * Exit, Update and Notify hooks, and call SetState to forward transitions to the assigned machine.
 */
using UnityEngine;

public class FSMState<T> {

	private static FSMState<T> mInstance;

	private StateMachine<T> stateMachine;

	private T owner;

	/// <summary>
	/// Lazily creates one shared FSMState&lt;T&gt; per type argument; ClearInstance drops it so the
	/// next read makes a new one.
	/// </summary>
	public static FSMState<T> Instance {
		get {
			if(FSMState<T>.mInstance == null) {
				FSMState<T>.mInstance = new FSMState<T>();
			}

			return FSMState<T>.mInstance;
		}
	}

	public static bool IsExist {
		get {
			return FSMState<T>.mInstance != null;
		}
	}

	public static void ClearInstance() {
		FSMState<T>.mInstance = null;
	}

	public StateMachine<T> StateMachine {
		get {
			return this.stateMachine;
		}
		set {
			this.stateMachine = value;
		}
	}

	public T Owner {
		get {
			return this.owner;
		}
		set {
			this.owner = value;
		}
	}

	public virtual void Enter(int previousState) {
	}

	public virtual void Enter(int previousState, params object[] args) {
	}

	public virtual void Exit(int nextState) {
	}

	public virtual void Update() {
	}

	public virtual void Notify(int evt, params object[] args) {
	}

	/// <summary>
	/// Requires StateMachine to be assigned before any state change.
	/// </summary>
	public void SetState(int state, params object[] args) {
		this.StateMachine.SetState(state, args);
	}

	public void SetState(int state) {
		this.StateMachine.SetState(state);
	}

}
