/*
 * Handles the moment an Animal is hit. An animal set to attack the player turns toward the camera,
 * settles, and charges once no listed animal is charging or attacking. Any other animal plays a
 * hit reaction and then flees. Notify event 2 sends either kind to Stun.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hit : FSMState<Animal> {
	private Quaternion startRotation = Quaternion.identity;

	private Quaternion targetRotation = Quaternion.identity;

	private bool isTurning = false;

	private float turnTimer;

	private float turnDuration;

	private int turnPhase = 0;

	private float waitTimer;

	public Hit(Animal animal) {
		base.Owner = animal;
	}

	public override void Enter(int previousState) {
		this.turnPhase = 0;
		if(base.Owner.AttackPlayer) {
			this.isTurning = true;
			this.startRotation = base.Owner.transform.rotation;
			Vector3 toPlayer = PlayerCamera.Instance.transform.position - base.Owner.Position;
			this.targetRotation = Quaternion.LookRotation(toPlayer, Vector3.up);

			float angle = Quaternion.Angle(this.startRotation, this.targetRotation);
			// Turn time is one second per 180 degrees with a 0.5 second floor, e.g. 90 degrees
			// gives 0.5 and 180 gives 1; the animation speed is scaled so one play of HitTurn
			// spans it.
			float turnTime = Mathf.Max(angle / 180f, 0.5f);
			if(Vector3.Cross(base.Owner.transform.forward, toPlayer).y < 0f) {
				base.Owner.PlayAnim(AnimationType.HitTurn, WrapMode.ClampForever, 0.2f);
			} else {
				base.Owner.PlayAnim(AnimationType.HitTurn, WrapMode.ClampForever, 0.2f);
			}

			float animLength = base.Owner.GetAnimLength();
			float animSpeed = animLength / turnTime;
			base.Owner.SetPlayAnimSpeed(animSpeed);
			this.turnTimer = 0;
			this.turnDuration = turnTime;
		} else {
			if(base.Owner.IsLegHit) {
				base.Owner.PlayAnim(AnimationType.HitToWound);
			} else {
				base.Owner.PlayAnim(AnimationType.HitToRun, WrapMode.Once);
			}

			this.isTurning = false;
		}
	}

	public bool IsStartAttacking() {
		List<Animal> list = ListedUnity<Animal>.List;
		for(int i = 0; i < list.Count; i++) {
			if(list[i].IsChargingOrAttacking) {
				return false;
			}
		}

		return true;
	}

	public override void Notify(int eventId, params object[] args) {
		if(eventId == 2) {
			this.SetState((int)Animal.AnimalState.Stun);
		}
	}

	public override void Update() {
		if(this.isTurning) {
			if(this.turnPhase == 0) {
				this.turnTimer += Time.deltaTime;
				if(this.turnTimer >= this.turnDuration) {
					base.Owner.PlayAnim(AnimationType.TurnToIdle, WrapMode.Loop);
					// Waits 80 percent of the TurnToIdle length before the first charge check; a
					// busy check retries after 0.5 to 1 seconds.
					this.waitTimer = base.Owner.GetAnimLength() * 0.8f;
					this.turnPhase = 1;
				}
			} else if(this.turnPhase == 1) {
				this.waitTimer -= Time.deltaTime;
				if(this.waitTimer <= 0f) {
					if(this.IsStartAttacking()) {
						this.SetState((int)Animal.AnimalState.AttackRun);
					} else {
						this.waitTimer = UnityEngine.Random.Range(0.5f, 1f);
					}
				}
			}

			// turnTimer stops growing after phase 0, so the clamped fraction stays at 1 and the
			// animal holds the target rotation.
			base.Owner.transform.rotation = Quaternion.Slerp(this.startRotation, this.targetRotation, MathUtil.SmoothLerp(0, 1, Mathf.Clamp01(this.turnTimer / this.turnDuration)));
			base.Owner.UpdateGround();
			return;
		}

		if(base.Owner.CurrentAnimState.normalizedTime > 0.8f) {
			SetState((int)Animal.AnimalState.Flee);
		}
	}

}
