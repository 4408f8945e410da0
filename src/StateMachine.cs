/// <summary>
/// Plain state machine owned by an Animal, Weapon or NearWeapon. States are registered by id, and
/// each change passes the other state's id to Exit and Enter.
/// </summary>
public class StateMachine<T> {

	private FSMState<T>[] states;

	private FSMState<T> currentState;

	/// <summary>
	/// -1 until the first SetState.
	/// </summary>
	public int mCurrentId = -1;

	public StateMachine(T owner, int capacity) {
		this.states = new FSMState<T>[capacity];
	}

	public int CurrentId {
		get {
			return this.mCurrentId;
		}
	}

	public FSMState<T> CurrentState {
		get {
			return this.currentState;
		}
	}

	public void AddState(FSMState<T> state, int id) {
		state.StateMachine = this;
		this.states[id] = state;
	}

	public void SetState(int id) {
		this.SetState(id, null);
	}

	/// <summary>
	/// The id is recorded before Enter, since states change state again from Enter. An empty or
	/// missing argument list enters through Enter(int).
	/// </summary>
	public void SetState(int id, params object[] args) {
		int previousId = this.mCurrentId;
		if(this.currentState != null) {
			this.currentState.Exit(id);
		}
		this.mCurrentId = id;
		this.currentState = this.states[id];
		if(args == null || args.Length == 0) {
			this.currentState.Enter(previousId);
		} else {
			this.currentState.Enter(previousId, args);
		}
	}

	public void Notify(int evt, params object[] args) {
		if(this.currentState != null) {
			this.currentState.Notify(evt, args);
		}
	}

	public void Update() {
		if(this.currentState != null) {
			this.currentState.Update();
		}
	}
}
