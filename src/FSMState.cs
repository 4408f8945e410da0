using UnityEngine;

/// <summary>
/// Base state with per-type lazy singleton plus owner and state machine references; concrete states
/// are created per animal through their constructors.
/// </summary>
public class FSMState<T> {

	private static FSMState<T> mInstance;

	private StateMachine<T> stateMachine;

	private T owner;

	/// <summary>
	/// Creates a plain FSMState on first access; ClearInstance forces the next access to create a
	/// new one.
	/// </summary>
	public static FSMState<T> FSMState_0 {
		get {
			if(FSMState<T>.mInstance == null) {
				FSMState<T>.mInstance = new FSMState<T>();
			}

			return FSMState<T>.mInstance;
		}
	}

	public static bool Boolean_0 {
		get {
			return FSMState<T>.mInstance != null;
		}
	}

	public static void ClearInstance() {
		FSMState<T>.mInstance = null;
	}

	public StateMachine<T> StateMachine_0 {
		get {
			return this.stateMachine;
		}
		set {
			this.stateMachine = value;
		}
	}

	public T Prop_0 {
		get {
			return this.owner;
		}
		set {
			this.owner = value;
		}
	}

	public virtual void Enter(int int_0) {
	}

	public virtual void Enter(int int_0, params object[] object_0) {
	}

	public virtual void Exit(int int_0) {
	}

	public virtual void Update() {
	}

	public virtual void Notify(int int_0, params object[] object_0) {
	}

	/// <summary>
	/// Requires StateMachine_0 to be assigned before any state change.
	/// </summary>
	public void SetState(int int_0, params object[] object_0) {
		this.StateMachine_0.SetState(int_0, object_0);
	}

	public void SetState(int int_0) {
		this.StateMachine_0.SetState(int_0);
	}

}
