using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Flee : FSMState<Animal> {

	private bool isHitReacting;

	private bool hasExited;

	public Flee(Animal animal_0) {
		base.Owner = animal_0;
	}

	/// <summary>
	/// object_0[0] is the flee mode as int; any mode other than 1 also needs a VectorXZ at
	/// object_0[1].
	/// </summary>
	public override void Enter(int int_0, params object[] object_0) {
		int fleeMode = (int)object_0[0];
		if(fleeMode == 1) {
			if(base.Owner.Boolean_0) {
				base.Owner.SettingMovePar(2);
			} else {
				base.Owner.SettingMovePar(0);
			}

			base.Owner.PlayAnim(base.Owner.Boolean_0 ? AnimationType.WoundWalk : AnimationType.Walk, WrapMode.Loop, 0.3f);
		} else {
			this.isHitReacting = false;
			VectorXZ fleeFrom = (VectorXZ)object_0[1];
			Node[] levelNodes = NodeManager.Instance.GetLevelNodes(base.Owner.Int32_0);
			// Random.Range with ints excludes the length, so any node can be picked; an empty node
			// array throws.
			Node node = levelNodes[UnityEngine.Random.Range(0, levelNodes.Length)];

			base.Owner.AnimGo(base.Owner.Int32_0, 0, node, fleeFrom);
			Adjustor[] adjustors = new Adjustor[] {
				null,
				new ObjectAdjustor(base.Owner.Single_6 * 2f, ListedUnity<Animal>.List),
				null
			};

			((ObjectAdjustor)adjustors[1]).SetOnCollision(new Action<Animal, Animal, VectorXZ>(CollisionEvent));
			base.Owner.SetAdjustor(adjustors);
			base.Owner.Boolean_1 = true;
			base.Owner.PlayAnim(base.Owner.Boolean_0 ? AnimationType.WoundWalk : AnimationType.Walk, WrapMode.Loop, 0.3f);
			this.hasExited = false;
		}
	}

	public override void Enter(int int_0) {
		this.isHitReacting = false;
		Node[] levelNodes = NodeManager.Instance.GetLevelNodes(base.Owner.Int32_0);
		Node node = levelNodes[UnityEngine.Random.Range(0, levelNodes.Length)];
		if(base.Owner.Boolean_0) {
			// Falls back to moving without a target node if the path to the chosen node fails.
			if(!base.Owner.AnimGo(base.Owner.Int32_0, 2, node)) {
				base.Owner.AnimGo(base.Owner.Int32_0, 2);
			}
		} else if(!base.Owner.AnimGo(base.Owner.Int32_0, 0, node)) {
			base.Owner.AnimGo(base.Owner.Int32_0, 0);
		}

		Adjustor[] adjustors = new Adjustor[] {
			null,
			new ObjectAdjustor(base.Owner.Single_6 * 2f, ListedUnity<Animal>.List),
			null
		};

		((ObjectAdjustor)adjustors[1]).SetOnCollision(new Action<Animal, Animal, VectorXZ>(CollisionEvent));
		base.Owner.SetAdjustor(adjustors);
		base.Owner.Boolean_1 = true;
		if(int_0 == 5) {
			base.Owner.PlayAnim(base.Owner.Boolean_0 ? AnimationType.WoundWalk : AnimationType.Walk, WrapMode.Loop, 0.2f);
			// Entering from state 5 sets Single_9 directly to Single_13.
			base.Owner.Single_9 = base.Owner.Single_13;
		} else {
			base.Owner.PlayAnim(base.Owner.Boolean_0 ? AnimationType.WoundWalk : AnimationType.Walk, WrapMode.Loop, 0.3f);
		}

		this.hasExited = false;
	}

	public override void Update() {
		// No return follows, so the rest of this Update still runs after the state change.
		if((base.Owner.Boolean_10 && base.Owner.Single_9 == 0f) || base.Owner.Boolean_7) {
			SetState(0);
		}

		// Hit reactions are cut back to looping movement at 80 percent of the clip.
		if(this.isHitReacting && base.Owner.AnimationState_0.normalizedTime > 0.8f) {
			if(base.Owner.Boolean_0) {
				base.Owner.PlayAnim(AnimationType.WoundWalk, WrapMode.Loop, 0.2f);
			} else {
				base.Owner.PlayAnim(AnimationType.Run, WrapMode.Loop, 0.2f);
			}

			this.isHitReacting = false;
		}

		// hasExited guards against reporting and destroying the same animal twice.
		if(base.Owner.Node_0 != null && base.Owner.Node_0.ContainInside((VectorXZ)base.Owner.Vector3_1, 0.6f) && !this.hasExited) {
			this.hasExited = true;
			base.Owner.SetNode(null);
			Messager.onAnimalExited(base.Owner);
			// Node is cleared and the exit reported before destroying the animal.
			AnimalFactroy.Instance.DestroyAnimal(base.Owner);
		}
	}

	private IEnumerator NotifyOtherIdleFlee() {
		yield return new WaitForSeconds(3.5f);
		if(base.Owner.Boolean_6 && !base.Owner.Boolean_4) {
			base.Owner.Flee(1, VectorXZ.zero);
		}
	}

	public override void Exit(int int_0) {
		base.Owner.Boolean_7 = true;
	}

	public override void Notify(int int_0, params object[] object_0) {
		if(int_0 == 1) {
			this.isHitReacting = true;
			// Animals not running play the walking hit reaction; running wounded animals switch to
			// wounded movement.
			if(base.Owner.AnimationType_0 != AnimationType.Run) {
				base.Owner.PlayAnim(AnimationType.WoundedWalkHitReact);
			} else if(base.Owner.Boolean_0) {
				base.Owner.PlayAnim(AnimationType.RunHitToWounded);
				base.Owner.SettingMovePar(2);
            } else {
                base.Owner.PlayAnim(AnimationType.RunToHitReactToRun);
            }
		} else if(int_0 == 2) {
			SetState(10);
		}
	}

	private bool isFront() {
		Vector3 cameraPosition = PlayerCamera.Instance.transform.position;
		Vector3 normalized = (base.Owner.Vector3_1 - cameraPosition);

		Vector3 forward = base.Owner.transform.forward;
		float dot = Vector3.Dot(normalized, forward);
		return dot > 0f;
	}

	private void CollisionEvent(Animal self, Animal other, VectorXZ contactPoint) {
	}
}
