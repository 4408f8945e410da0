/*
 * Keeps an Animal idling: it loops Idle1, occasionally plays one of three idle variants, and may
 * start walking. Each Update first starts a walk if the animal overlaps another one. Notify events
 * 0, 1 and 2 switch to Alert, Hit and Stun.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Idle : FSMState<Animal> {

	private float enterTime;

	private bool isPlayingVariant = false;

	public Idle(Animal animal) {
		base.Owner = animal;
	}

	public override void Enter(int previousState, params object[] args) {
		// args[0] is an int holding the AnimationType to play first.
		AnimationState animation = base.Owner.PlayAnim((AnimationType)(int)args[0], WrapMode.ClampForever);
		animation.speed = UnityEngine.Random.Range(0.9f, 1.1f);
		this.enterTime = Time.time;
		base.Owner.IsBraking = false;
		this.isPlayingVariant = false;
	}

	public override void Enter(int previousState) {
		AnimationState animation = base.Owner.PlayAnim(AnimationType.Idle1, WrapMode.ClampForever);
		animation.speed = UnityEngine.Random.Range(0.9f, 1.1f);
		this.enterTime = Time.time;
		base.Owner.IsBraking = false;
		this.isPlayingVariant = false;
        // Reseeds Unity's global random generator from the current UTC ticks, which affects every
        // later UnityEngine.Random call.
        UnityEngine.Random.seed = (int)System.DateTime.UtcNow.Ticks;
	}

	private void PlayAnim(AnimationType animationType) {
		AnimationState animation = base.Owner.PlayAnim(animationType, WrapMode.ClampForever);
		animation.speed = UnityEngine.Random.Range(0.9f, 1.1f);
		this.enterTime = Time.time;
		base.Owner.IsBraking = false;
	}

	public override void Update() {
		if(this.isNearWithOther()) {
			this.SetState((int)Animal.AnimalState.Walk, new WalkNavigation(base.Owner));
			return;
		}

		int range = 3;
		// The walk choice, case 3, is only in the draw for animals that have not walked yet and
		// are not showcase animals.
		if(!base.Owner.HasWalked && !base.Owner.isShowCaseAnimal) {
			range = 4;
		}

		if(this.isPlayingVariant) {
			if(base.Owner.IsAnimDone()) {
				this.PlayAnim(AnimationType.Idle1);
				this.isPlayingVariant = false;
			}

			return;
		}

		// A new number is drawn every frame, but it only acts once the current animation is done,
		// so the draw on that first done frame decides the next action.
		switch(UnityEngine.Random.Range(0, range)) {
			case 0:
				if(base.Owner.IsAnimDone()) {
					this.PlayAnim(AnimationType.Idle2);
					this.isPlayingVariant = true;
				}

				break;

			case 1:
				if(base.Owner.IsAnimDone()) {
					this.PlayAnim(AnimationType.Idle3);
					this.isPlayingVariant = true;
				}

				break;

			case 2:
				if(base.Owner.IsAnimDone()) {
					this.PlayAnim(AnimationType.Idle4);
					this.isPlayingVariant = true;
				}

				break;
            case 3:
				if(base.Owner.IsAnimDone()) {
					this.SetState((int)Animal.AnimalState.Walk, new WalkNavigation(base.Owner));
				}

				break;
		}
	}

	public override void Notify(int eventId, params object[] args) {
		switch(eventId) {
			case 0:
				SetState((int)Animal.AnimalState.Alert);
				return;
			case 1:
				SetState((int)Animal.AnimalState.Hit);
				return;
			case 2:
				SetState((int)Animal.AnimalState.Stun);
				return;
			default:
				return;
		}
	}

	public override void Exit(int nextState) {
	}

	private bool isNearWithOther() {
		int i = 0;
		List<Animal> animals;
		if(base.Owner.CurrentNode != null) {
			animals = base.Owner.CurrentNode.Animals;
		} else {
			animals = ListedUnity<Animal>.List;
		}

		for(i = 0; i < animals.Count; i++) {
			if(animals[i] != base.Owner) {
				float sqrDistance = (animals[i].Position - base.Owner.Position).sqrMagnitude;
				// Two animals overlap when closer than 0.75 of their summed radii, e.g. radii 1
				// and 1 give 1.5, compared as a squared distance of 2.25.
				float minDistance = (animals[i].Radius + base.Owner.Radius) * 0.75f;
				if(sqrDistance < minDistance * minDistance) {
					return true;
				}
			}
		}

		return false;
	}
}
