/*
 * Flies a bird away from where it entered, as one state of an Animal state machine. Enter rolls
 * per-flight climb, acceleration and cruise values and a leave time. Each Update re-picks a
 * heading every 2 to 4 seconds through UpdateDirection; UpdateBird then moves and turns the bird,
 * switches between flapping and gliding, may play a call, and destroys the bird once it is past
 * its leave time and far from its start. Notify event 1 hands over to Bird_Die.
 */
using UnityEngine;

public class BirdFly : FSMState<Animal> {

	private float targetDistance = 30f;

	private Vector3 flyDirection = Vector3.one;

	private float circleRadius = 20f;

	private float circleSpeed = 0.1f;

	private float climbTime;

	private float accelTime;

	private float startClimbSpeed;

	private float startForwardSpeed;

	private float cruiseClimbSpeed;

	private float cruiseForwardSpeed;

	private float flyTime;

	private Vector3 velocity;

	/// <summary>
	/// flyTime at which Update next calls UpdateDirection; Enter sets it to 0 so the first frame
	/// picks a heading.
	/// </summary>
	private float nextDirectionTime;

	private float headingVelocity;

	private float soundTimer;

	private bool isGliding;

	private float minFlapTime = 2f;

	private float maxFlapTime = 8f;

	/// <summary>
	/// Counts down the current flap or glide phase; flapping draws 2 to 8 seconds, gliding 2 to 4.
	/// </summary>
	private float animTimer;

	private float minGlideTime = 2f;

	private float maxGlideTime = 4f;

	private float leaveTime;

	private Vector3 startPosition = Vector3.zero;

	public float float_20 = 5f;

	public float float_21 = 2f;

	public BirdFly(Animal animal) {
		base.Owner = animal;
	}

	public override void Enter(int previousState) {
		this.flyTime = 0f;
		this.startPosition = base.Owner.Position;
		base.Owner.transform.Rotate(Vector3.up * UnityEngine.Random.Range(-180, 180));
		this.climbTime = 3f * UnityEngine.Random.Range(0.5f, 1.5f);
		this.accelTime = 8f * UnityEngine.Random.Range(0.75f, 1.25f);
		this.startClimbSpeed = 3f * UnityEngine.Random.Range(0.85f, 1.25f);
		this.startForwardSpeed = 0.35f * UnityEngine.Random.Range(0.8f, 1.2f);
		this.cruiseClimbSpeed = 0.35f * UnityEngine.Random.Range(0.5f, 1.5f);
		this.cruiseForwardSpeed = 7.5f * UnityEngine.Random.Range(0.5f, 1.5f);
		this.animTimer = UnityEngine.Random.Range(this.minFlapTime, this.maxFlapTime);
		this.PlayFlyAnim();
		// Leave time falls 12 to 18 seconds after entering.
		this.leaveTime = Time.time + UnityEngine.Random.Range(12f, 18f);
		this.nextDirectionTime = 0f;
		this.headingVelocity = 0;
	}

	private void PlayFlyAnim() {
		base.Owner.PlayAnim(AnimationType.fly, WrapMode.Loop, 0.33f);
		float minSpeed = 3.25f;
		float maxSpeed = 11.25f;
		// Passes the rolled cruise speed, which spans 3.75 to 11.25, to MathUtil.ClampScale with
		// input bounds 3.25 and 11.25 and output bounds 0.65 and 1.4, and uses the result as the
		// flap playback speed.
		base.Owner.SetPlayAnimSpeed(MathUtil.ClampScale(this.cruiseForwardSpeed, minSpeed, maxSpeed, 0.65f, 1.4f));
	}

	private void StartGliding() {
		if(this.isGliding) {
			return;
		}

		this.isGliding = true;
		base.Owner.PlayAnim(AnimationType.Glide, WrapMode.Loop, 0.33f);
	}

	private void StopGliding() {
		if(!this.isGliding) {
			return;
		}

		this.isGliding = false;
		this.PlayFlyAnim();
		this.animTimer = UnityEngine.Random.Range(this.minFlapTime, this.maxFlapTime);
	}

	private void UpdateBirdAnim() {
		if(this.isGliding) {
			if((this.animTimer -= Time.deltaTime) <= 0.0) {
				this.StopGliding();
			}
		} else {
			// No gliding during the climb: the flap timer only runs once flyTime passes climbTime.
			if(!(this.flyTime > this.climbTime)) {
				return;
			}

			if((this.animTimer -= Time.deltaTime) <= 0.0) {
				this.StartGliding();
				this.animTimer = UnityEngine.Random.Range(this.minGlideTime, this.maxGlideTime);
			}
		}
	}

	public override void Update() {
		if(this.flyTime >= this.nextDirectionTime) {
			this.UpdateDirection(this.leaveTime, this.leaveTime + 30f);
			this.nextDirectionTime = this.flyTime + UnityEngine.Random.Range(2f, 4f);
		}

		this.UpdateBird();
	}

	private void UpdateBird() {
		this.flyTime += Time.deltaTime;
		this.velocity = Vector3.zero;
		// Worked example: with climbTime 3, startClimbSpeed 3 and cruiseClimbSpeed 0.35, at
		// flyTime 1.5 the vertical speed is 1.675, and from 3 seconds on it stays 0.35.
		this.velocity.y = Mathf.Lerp(this.startClimbSpeed, this.cruiseClimbSpeed, Mathf.Clamp01(this.flyTime / this.climbTime));
		Vector3 forward = base.Owner.transform.forward;
		forward.y = 0f;
		forward *= Mathf.Lerp(this.startForwardSpeed, this.cruiseForwardSpeed, Mathf.Clamp01(this.flyTime / this.accelTime));
		this.velocity += forward;
		base.Owner.transform.position += this.velocity * Time.deltaTime;
		float heading = MathUtil.Heading(this.flyDirection);
		float currentHeading = base.Owner.transform.rotation.eulerAngles.y;
		heading = Mathf.SmoothDampAngle(currentHeading, heading, ref this.headingVelocity, 2f);
		float turnDir = MathUtil.RotationDir(currentHeading, heading);
		float roll;
		if(turnDir > 0f) {
			roll = turnDir * 10f;
		} else {
			roll = -turnDir * 10f;
		}

		Quaternion quaternion = Quaternion.AngleAxis(heading, Vector3.up);
		quaternion *= Quaternion.AngleAxis(roll, Vector3.forward);
		if(quaternion != base.Owner.transform.rotation) {
			base.Owner.transform.rotation = quaternion;
		}

		this.UpdateBirdAnim();
		PlayBirdSound();
		if(Time.time > this.leaveTime) {
			Vector3 offset = this.startPosition - base.Owner.Position;
			// 2500 is 50 squared, so the bird is removed only when it is over 50 units from where
			// it entered.
			if(offset.sqrMagnitude > 2500f) {
				AnimalFactroy.Instance.DestroyAnimal(base.Owner);
			}
		}
	}

	public void PlayBirdSound() {
		this.soundTimer -= Time.deltaTime;
		if(this.soundTimer <= 0f) {
			this.soundTimer = UnityEngine.Random.Range(5f, 9f);
			// A call is considered every 5 to 9 seconds and played on 20 of the 100 possible
			// rolls.
			int chance = UnityEngine.Random.Range(0, 100);
			if(chance < 20) {
				AudioManager.Instance.PlaySound(base.Owner.AnimalAudioData.animalRunAudio);
			}
		}
	}

	private void UpdateDirection(float leaveAt, float returnAt) {
		// Starts from zero, so the heading comes from the added unit vectors alone.
		this.flyDirection = Vector3.zero;
		// Before leaveAt, the heading sums a unit vector toward the camera and one toward a point
		// circling the camera at radius 20 and 0.1 radians per second, pulling the bird around the
		// player.
		if(leaveAt > Time.time) {
			Vector3 normalized = (PlayerCamera.Instance.transform.position - base.Owner.transform.position);
			normalized.y = 0;
			this.targetDistance = normalized.magnitude;
			if(this.targetDistance > 0.5f) {
				this.flyDirection += normalized.normalized;
			}
		}
		
		if(leaveAt > Time.time) {
			Vector3 circlePoint = PlayerCamera.Instance.transform.position + new Vector3(Mathf.Cos(Time.time * circleSpeed) * circleRadius, 0f, Mathf.Sin(Time.time * circleSpeed) * circleRadius);
			Vector3 normalized = (circlePoint - base.Owner.transform.position);
			normalized.y = 0;
			this.targetDistance = normalized.magnitude;
			if(this.targetDistance > 0.5f) {
				this.flyDirection += normalized.normalized;
			}
		}
		
		// A random point 1000 units from the camera is always added; after leaveAt it is the only
		// term, so the bird heads off in a random direction. Targets within 0.5 units add nothing.
		float angle = UnityEngine.Random.value * 2f * Mathf.PI;
		Vector3 farPoint = PlayerCamera.Instance.transform.position + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * 1000f;
		Vector3 returnVector = (farPoint - base.Owner.transform.position);
		returnVector.y = 0;
		this.targetDistance = returnVector.magnitude;
		if(this.targetDistance > 0.5f) {
			this.flyDirection += returnVector.normalized;
		}
	}

	public override void Notify(int eventId, params object[] args) {
		
		if(eventId == 1) {
			AudioManager.Instance.PlaySound(base.Owner.AnimalAudioData.animalDieAudio);
			base.Owner.StateMachine.SetState((int)Animal.AnimalState.Bird_Die, this.velocity);
		}
		
	}
}
