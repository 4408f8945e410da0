/*
 * Plays a death animation for an Animal, chosen from the state it died in, then clears its death
 * shadow once the animation is done. Head and neck shots and the camera's side of the animal
 * select left, right or front variants, falling back to RunDeath or DeathFront when the animal
 * lacks one. Deaths from Attack also recycle the animal.
 */
using UnityEngine;

public class Die : FSMState<Animal> {

	private bool recycleAfterDeath = false;

	public Die(Animal animal) {
		base.Owner = animal;
	}

	private int GetHitType() {
		// Returns 0 for a last shot on the Head or Neck body part and 1 for any other part.
		Animal.ShotInfo lastShotInfo = base.Owner.GetLastShotInfo(false);
		if(lastShotInfo.bodyData.BodyName.CompareTo("Head") == 0 || lastShotInfo.bodyData.BodyName.CompareTo("Neck") == 0) {
			return 0;
		}

		return 1;
	}

	public override void Enter(int previousState) {
		this.recycleAfterDeath = false;
		base.Owner.IsStopped = true;

		// Previous states not listed below play no death animation here.
		int hitType = 0;
		switch((Animal.AnimalState)previousState) {
			case Animal.AnimalState.Alert:
				if(base.Owner.HasAnim(AnimationType.VigilanceToDeath)) {
					base.Owner.PlayAnim(AnimationType.VigilanceToDeath, 0.2f);
				} else {
					base.Owner.PlayAnim(AnimationType.RunDeath, 0.2f);
				}

				break;

			case Animal.AnimalState.Flee:
			case Animal.AnimalState.AttackRun:
				hitType = GetHitType();
				if(hitType == 0) {
					if(this.isFront()) {
						if(base.Owner.HasAnim(AnimationType.RunDeathHeadLeft)) {
							base.Owner.PlayAnim(AnimationType.RunDeathHeadLeft, 0.2f);
						} else {
							base.Owner.PlayAnim(AnimationType.RunDeath, 0.2f);
						}
					} else if(base.Owner.HasAnim(AnimationType.RunDeathHeadRight)) {
						base.Owner.PlayAnim(AnimationType.RunDeathHeadRight, 0.2f);
					} else {
						base.Owner.PlayAnim(AnimationType.RunDeath, 0.2f);
					}
				} else {
					base.Owner.PlayAnim(AnimationType.RunDeath, 0.2f);
				}

				break;

			case Animal.AnimalState.Attack:
				// Only a death from Attack schedules RecyleNearKillAnimal in Update.
				this.recycleAfterDeath = true;
				base.Owner.PlayAnim(AnimationType.AttackDie, 0.2f);
				break;

			case Animal.AnimalState.Idle:
			case Animal.AnimalState.Walk:
			case Animal.AnimalState.Hit:
			case Animal.AnimalState.Stun:
				hitType = GetHitType();
				if(hitType == 0) {
					if(this.isFront()) {
						if(base.Owner.HasAnim(AnimationType.DeathLeft)) {
							base.Owner.PlayAnim(AnimationType.DeathLeft, 0.2f);
						} else {
							base.Owner.PlayAnim(AnimationType.DeathFront, 0.2f);
						}
					} else if(base.Owner.HasAnim(AnimationType.DeathRight)) {
						base.Owner.PlayAnim(AnimationType.DeathRight, 0.2f);
					} else {
						base.Owner.PlayAnim(AnimationType.DeathFront, 0.2f);
					}
				} else if(this.isMiddle()) {
					base.Owner.PlayAnim(AnimationType.DeathFront, 0.2f);
				} else if(this.isFront()) {
					if(base.Owner.HasAnim(AnimationType.DeathLeft)) {
						base.Owner.PlayAnim(AnimationType.DeathLeft, 0.2f);
					} else {
						base.Owner.PlayAnim(AnimationType.DeathFront, 0.2f);
					}
				} else if(base.Owner.HasAnim(AnimationType.DeathRight)) {
					base.Owner.PlayAnim(AnimationType.DeathRight, 0.2f);
				} else {
					base.Owner.PlayAnim(AnimationType.DeathFront, 0.2f);
				}

				break;

		}
	}

	public override void Update() {
		// Runs every frame once the animation is done; the flag is cleared first so the recycle
		// call happens only once.
		if(base.Owner.IsAnimDone()) {
			ViewManager.Instance.RemoveDieShadow(base.Owner);
			if(recycleAfterDeath) {
				recycleAfterDeath = false;
				base.Owner.RecyleNearKillAnimal(1.5f);
			}
		}
	}

	private bool isFront() {
		Vector3 cameraPosition = PlayerCamera.Instance.transform.position;
		Vector3 toAnimal = base.Owner.Position - cameraPosition;

		Vector3 right = base.Owner.transform.right;
		// Negative when the camera lies on the animal's right side, since toAnimal points from the
		// camera to the animal.
		float dot = Vector3.Dot(toAnimal, right);
		if(dot < 0f) {
			return true;
		}

		return false;
	}

	private bool isMiddle() {
		Vector3 cameraPosition = PlayerCamera.Instance.transform.position;
		Vector3 normalized = (cameraPosition - base.Owner.Position);
		normalized.Normalize();

		Vector3 forward = base.Owner.transform.forward;
		float dot = Vector3.Dot(normalized, forward);
		// 0.7 is about cos 45.6 degrees, so the camera must be within roughly 46 degrees of the
		// animal's facing.
		if(dot > 0.7f) {
			return true;
		}

		return false;
	}

}
