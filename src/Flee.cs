/*
 * Drives a fleeing Animal toward a random node of its region, with collision handling against all
 * listed animals, and removes it once it reaches its target node. Enter with arguments either
 * handles flee mode 1, which only sets walking parameters, or flees away from a given point. Enter
 * without arguments picks the wounded movement mode when the leg is hit. Update returns to Idle on
 * stop and restores the run cycle after a hit reaction, while Notify handles hits and stuns.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Flee : FSMState<Animal> {

	private bool isHitReacting;

	private bool hasExited;

	public Flee(Animal animal) {
		base.Owner = animal;
	}

	/// <summary>
	/// args[0] is the flee mode as int; any mode other than 1 also needs a VectorXZ at
	/// args[1].
	/// </summary>
	public override void Enter(int previousState, params object[] args) {
		int fleeMode = (int)args[0];
		if(fleeMode == 1) {
			if(base.Owner.IsLegHit) {
				// Movement mode 2 is used for a leg hit and 0 otherwise, matching the WoundWalk or
				// Walk loop played next.
				base.Owner.SettingMovePar(2);
			} else {
				base.Owner.SettingMovePar(0);
			}

			base.Owner.PlayAnim(base.Owner.IsLegHit ? AnimationType.WoundWalk : AnimationType.Walk, WrapMode.Loop, 0.3f);
		} else {
			this.isHitReacting = false;
			VectorXZ fleeFrom = (VectorXZ)args[1];
			Node[] levelNodes = NodeManager.Instance.GetLevelNodes(base.Owner.RegionIndex);
			// Needs at least one level node in the region.
			Node node = levelNodes[UnityEngine.Random.Range(0, levelNodes.Length)];

			base.Owner.AnimGo(base.Owner.RegionIndex, 0, node, fleeFrom);
			// Slot 1 holds an object adjustor sized to the full width of the owner and checked
			// against every listed Animal.
			Adjustor[] adjustors = new Adjustor[] {
				null,
				new ObjectAdjustor(base.Owner.HalfWidth * 2f, ListedUnity<Animal>.List),
				null
			};

			((ObjectAdjustor)adjustors[1]).SetOnCollision(new Action<Animal, Animal, VectorXZ>(CollisionEvent));
			base.Owner.SetAdjustor(adjustors);
			base.Owner.SyncAnimSpeed = true;
			base.Owner.PlayAnim(base.Owner.IsLegHit ? AnimationType.WoundWalk : AnimationType.Walk, WrapMode.Loop, 0.3f);
			this.hasExited = false;
		}
	}

	public override void Enter(int previousState) {
		this.isHitReacting = false;
		Node[] levelNodes = NodeManager.Instance.GetLevelNodes(base.Owner.RegionIndex);
		Node node = levelNodes[UnityEngine.Random.Range(0, levelNodes.Length)];
		if(base.Owner.IsLegHit) {
			if(!base.Owner.AnimGo(base.Owner.RegionIndex, 2, node)) {
				base.Owner.AnimGo(base.Owner.RegionIndex, 2);
			}
		} else if(!base.Owner.AnimGo(base.Owner.RegionIndex, 0, node)) {
			base.Owner.AnimGo(base.Owner.RegionIndex, 0);
		}

		Adjustor[] adjustors = new Adjustor[] {
			null,
			new ObjectAdjustor(base.Owner.HalfWidth * 2f, ListedUnity<Animal>.List),
			null
		};

		((ObjectAdjustor)adjustors[1]).SetOnCollision(new Action<Animal, Animal, VectorXZ>(CollisionEvent));
		base.Owner.SetAdjustor(adjustors);
		base.Owner.SyncAnimSpeed = true;
		if(previousState == (int)Animal.AnimalState.Die) {
			base.Owner.PlayAnim(base.Owner.IsLegHit ? AnimationType.WoundWalk : AnimationType.Walk, WrapMode.Loop, 0.2f);
			// Entering from state 5 sets Speed directly to MaxSpeed.
			base.Owner.Speed = base.Owner.MaxSpeed;
		} else {
			base.Owner.PlayAnim(base.Owner.IsLegHit ? AnimationType.WoundWalk : AnimationType.Walk, WrapMode.Loop, 0.3f);
		}

		this.hasExited = false;
	}

	public override void Update() {
		// Falls back to Idle once braking has brought speed to exactly zero, or whenever the owner
		// is stopped.
		if((base.Owner.IsBraking && base.Owner.Speed == 0f) || base.Owner.IsStopped) {
			SetState((int)Animal.AnimalState.Idle);
		}

		// A hit reaction is treated as finished at 80 percent of its length.
		if(this.isHitReacting && base.Owner.CurrentAnimState.normalizedTime > 0.8f) {
			if(base.Owner.IsLegHit) {
				base.Owner.PlayAnim(AnimationType.WoundWalk, WrapMode.Loop, 0.2f);
			} else {
				base.Owner.PlayAnim(AnimationType.Run, WrapMode.Loop, 0.2f);
			}

			this.isHitReacting = false;
		}

		// hasExited makes the exit message and destroy run only once, even if the owner stays
		// inside the node's 0.6 radius.
		if(base.Owner.TargetNode != null && base.Owner.TargetNode.ContainInside((VectorXZ)base.Owner.Position, 0.6f) && !this.hasExited) {
			this.hasExited = true;
			base.Owner.SetNode(null);
			Messager.onAnimalExited(base.Owner);
			AnimalFactroy.Instance.DestroyAnimal(base.Owner);
		}
	}

	private IEnumerator NotifyOtherIdleFlee() {
		yield return new WaitForSeconds(3.5f);
		// After 3.5 seconds, an owner that is alive and not already fleeing is sent to flee in
		// mode 1.
		if(base.Owner.IsAlive && !base.Owner.IsFleeing) {
			base.Owner.Flee(1, VectorXZ.zero);
		}
	}

	public override void Exit(int nextState) {
		base.Owner.IsStopped = true;
	}

	public override void Notify(int eventId, params object[] args) {
		if(eventId == 1) {
			this.isHitReacting = true;
			// Any hit outside the run cycle plays the wounded walk reaction; while running, a leg
			// hit also switches to movement mode 2.
			if(base.Owner.CurrentAnimType != AnimationType.Run) {
				base.Owner.PlayAnim(AnimationType.WoundedWalkHitReact);
			} else if(base.Owner.IsLegHit) {
				base.Owner.PlayAnim(AnimationType.RunHitToWounded);
				base.Owner.SettingMovePar(2);
            } else {
                base.Owner.PlayAnim(AnimationType.RunToHitReactToRun);
            }
		} else if(eventId == 2) {
			SetState((int)Animal.AnimalState.Stun);
		}
	}

	private bool isFront() {
		Vector3 cameraPosition = PlayerCamera.Instance.transform.position;
		Vector3 normalized = (base.Owner.Position - cameraPosition);

		Vector3 forward = base.Owner.transform.forward;
		float dot = Vector3.Dot(normalized, forward);
		return dot > 0f;
	}

	private void CollisionEvent(Animal self, Animal other, VectorXZ contactPoint) {
	}
}
