using System.Linq;
using UnityEngine;

	/// <summary>
	/// Burst and continuous fire state: phase is 0 while firing and 1 while playing the end animation,
	/// shotCount counts shots fired in this burst.
	/// </summary>
	public class WeaponMoreShot : FSMState<Weapon>
	{
		private int sightFlag;
		
		private int phase;
		
		private int shotCount;
		
		public WeaponMoreShot(Weapon weapon)
		{
			this.Owner = weapon;
		}
		
		/// <summary>
		/// sightFlag records whether the sight was up on entry and is passed on to the next state so it
		/// can restore the sight.
		/// </summary>
		public override void Enter(int previousState)
		{
			if (!this.Owner.IsAiming)
			{
				this.Owner.PlayAnim(Weapon.WeaponAnimType.DartlenStart, 0f);
				this.sightFlag = 0;
			}
			else
			{
				this.Owner.PlayAnim(Weapon.WeaponAnimType.DartlenStart, 0f);
				this.sightFlag = 1;
			}
			if (this.Owner.WeaponType == WeaponData.WeaponType.Rocket)
			{
				this.Owner.SpecialShoot();
			}
			else
			{
				this.Owner.Shoot();
			}
			// The first shot was fired above, so the count starts at 1 and a burst allows two
			// more.
			this.phase = 0;
			this.shotCount = 1;
		}
		
		/// <summary>
		/// A reload or a holster request ends the sequence at once. Burst weapons stop after 3
		/// shots or on a stop request, and other weapons keep firing while the shoot event holds.
		/// </summary>
		public bool isContinue()
		{
			if (!this.Owner.IsMagazineEmpty && !this.Owner.IsNoAuto)
			{
				if (this.Owner.WeaponData.weaponAction == WeaponData.WeaponAction.Burst)
				{
					// The pre-increment counts the shot about to be fired, so a call that returns
					// false still advances shotCount.
					if (++this.shotCount <= 3 && !this.Owner.isNeedStopShot)
					{
						return true;
					}
					return false;
				}
				else
				{
					if (this.Owner.CurrentEventState == Weapon.EventState.Shoot)
					{
						return true;
					}
					return false;
				}
			}
			return false;
		}
		
		public override void Update()
		{
			bool isAnimDone = this.Owner.IsAnimDone();
			switch (this.phase)
			{
			case 1:
				// The end animation must finish before leaving, so the weapon never switches state
				// mid-animation.
				if (isAnimDone)
				{
					if (this.Owner.IsMagazineEmpty)
					{
						if (this.Owner.IsAiming)
						{
							SingletonDontDestoryUnity<GameManger>.Instance.Player.ChangeSightTurnState();
						}
						// This branch comes before the IsNoAuto check, so when both are set,
						// state 2 wins.
						this.SetState((int)WeaponState.LOAD, new object[]
						{
							this.sightFlag
						});
						return;
					}
					if (this.Owner.IsNoAuto)
					{
						if (this.Owner.IsAiming)
						{
							SingletonDontDestoryUnity<GameManger>.Instance.Player.ChangeSightTurnState();
						}
						this.SetState((int)WeaponState.RECHAMBER, new object[]
						{
							this.sightFlag
						});
					}
					else
					{
						// The clamped Dartle loop has to be stopped explicitly before returning to
						// state 1.
						this.Owner.RealStopAnim();
						this.SetState((int)WeaponState.IDLE, new object[0]);
					}
				}
				break;
			case 0:
				if (isAnimDone)
				{
					if (this.isContinue())
					{
						// ClampForever holds the last frame, so IsAnimDone is what paces each
						// following shot.
						this.Owner.PlayAnim(Weapon.WeaponAnimType.Dartle, WrapMode.ClampForever);
						if (this.Owner.WeaponType == WeaponData.WeaponType.Rocket)
						{
							this.Owner.SpecialShoot();
						}
						else
						{
							this.Owner.Shoot();
						}
					}
					else
					{
						this.phase = 1;
						this.Owner.PlayAnim(Weapon.WeaponAnimType.DartleEnd);
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Holds the weapon frozen on the first frame of TakeOut until the draw event arrives.
	/// </summary>
	public class WeaponNone : FSMState<Weapon>
	{
		public WeaponNone(Weapon weapon)
		{
			this.Owner = weapon;
		}
		
		public override void Enter(int previousState)
		{
			this.Owner.PlayAnim(Weapon.WeaponAnimType.TakeOut);
			// A speed of zero leaves TakeOut posed without playing it.
			this.Owner.SetPlayAnimSpeed(0f);
		}
		
		public override void Update()
		{
			if (this.Owner.CurrentEventState == Weapon.EventState.WeaponIn)
			{
				this.SetState((int)WeaponState.IN, new object[0]);
			}
		}
	}
	
	public class WeaponOneShot : FSMState<Weapon>
	{
		private float startTime;
		
		private int sightFlag;
		
		public WeaponOneShot(Weapon weapon)
		{
			this.Owner = weapon;
		}
		
		/// <summary>
		/// Fires exactly one shot on entry and picks the next state once the Shoot animation has
		/// finished.
		/// </summary>
		public override void Enter(int previousState)
		{
			this.startTime = Time.time;
			if (!this.Owner.IsAiming)
			{
				this.Owner.PlayAnim(Weapon.WeaponAnimType.Shoot);
				this.sightFlag = 0;
			}
			else
			{
				this.Owner.PlayAnim(Weapon.WeaponAnimType.Shoot);
				this.sightFlag = 1;
			}
			if (this.Owner.WeaponType == WeaponData.WeaponType.Rocket)
			{
				this.Owner.SpecialShoot();
			}
			else
			{
				this.Owner.Shoot();
			}
		}
		
		public override void Update()
		{
			if (this.Owner.IsAnimDone())
			{
				if (this.Owner.IsMagazineEmpty)
				{
					if (this.Owner.IsAiming)
					{
						SingletonDontDestoryUnity<GameManger>.Instance.Player.ChangeSightTurnState();
					}
					this.SetState((int)WeaponState.LOAD, new object[]
					{
						this.sightFlag
					});
					return;
				}
				if (this.Owner.IsNoAuto)
				{
					if (this.Owner.IsAiming)
					{
						SingletonDontDestoryUnity<GameManger>.Instance.Player.ChangeSightTurnState();
					}
					this.SetState((int)WeaponState.RECHAMBER, new object[]
					{
						this.sightFlag
					});
				}
				else
				{
					this.SetState((int)WeaponState.IDLE, new object[0]);
				}
			}
		}
		
		public override void Exit(int nextState)
		{
		}
	}
	
	/// <summary>
	/// Plays TakeOut backwards to holster, then moves to state 0, 9 or 10 depending on mode.
	/// </summary>
	public class WeaponOut : FSMState<Weapon>
	{
		private float duration;
		
		private int mode;
		
		private int sightFlag;
		
		private float delay;
		
		private float telescopeTime;
		
		public WeaponOut(Weapon weapon)
		{
			this.Owner = weapon;
		}
		
		public override void Enter(int previousState)
		{
			this.Owner.RewindAnim(Weapon.WeaponAnimType.TakeOut);
		}
		
		/// <summary>
		/// args[0] must be a float duration. When more than one argument is passed, [1] and [2]
		/// must both be ints.
		/// </summary>
		public override void Enter(int previousState, params object[] args)
		{
			this.duration = (float)args[0];
			this.mode = 0;
			if (args.Length > 1)
			{
				this.mode = (int)args[1];
				this.sightFlag = (int)args[2];
			}
			this.delay = 0f;
			if (this.mode == 2)
			{
				float putOnTime = this.Owner.VisionWeaponData.PutOnTime;
				float takeOutLength = this.Owner.GetAnimLength(Weapon.WeaponAnimType.TakeOut);
				float telescopeLength = this.Owner.GetAnimLength(Weapon.WeaponAnimType.Telescope);
				// For mode 2, PutOnTime is split between two TakeOut passes and one Telescope pass
				// by their lengths. With TakeOut 1, Telescope 2 and PutOnTime 8, duration is 1/4*8
				// = 2 and telescopeTime is 8 - 4 = 4.
				this.duration = takeOutLength / (2f * takeOutLength + telescopeLength);
				this.duration *= putOnTime;
				this.telescopeTime = putOnTime - 2f * this.duration;
			}
			if ((this.mode == 1 || this.mode == 2) && this.sightFlag == 1)
			{
				// With the sight up, the rewind is delayed by half the action's animTime, and
				// never by less than 0.1 s.
				this.delay = Mathf.Max(this.Owner.WeaponData.animTime * 0.5f, 0.1f);
				return;
			}
			this.Owner.RewindAnim(Weapon.WeaponAnimType.TakeOut);
			float rewindLength = this.Owner.GetAnimLength();
			float speed = -1f;
			if (this.duration > 0f && rewindLength > 0f)
			{
				// A negative speed plays the clip in reverse within duration seconds. If either
				// value is zero, it falls back to -1, which is normal reverse speed.
				speed = -rewindLength / this.duration;
			}
			// The factor 1.1 shortens the holster slightly, but the delayed path in Update leaves
			// it out.
			this.Owner.SetPlayAnimSpeed(speed * 1.1f);
		}
		
		public override void Update()
		{
			if (this.delay > 0f)
			{
				this.delay -= Time.deltaTime;
				if (this.delay < 0f)
				{
					this.Owner.RewindAnim(Weapon.WeaponAnimType.TakeOut);
					float animLength = this.Owner.GetAnimLength();
					float speed = -1f;
					if (this.duration > 0f && animLength > 0f)
					{
						speed = -animLength / this.duration;
					}
					this.Owner.SetPlayAnimSpeed(speed);
				}
				return;
			}
			if (this.Owner.IsReWindAnimDone())
			{
				switch (this.mode)
				{
				case 0:
					this.SetState((int)WeaponState.NONE, new object[0]);
					break;
				case 1:
					this.SetState((int)WeaponState.SPECIAL, new object[]
					{
						this.sightFlag
					});
					break;
				case 2:
					this.SetState((int)WeaponState.NIGHT_VISION, new object[]
					{
						this.sightFlag,
						this.telescopeTime,
						this.duration
					});
					break;
				}
			}
		}
	}
	
	public class WeaponRechamber : FSMState<Weapon>
	{
		private int sightFlag;
		
		public WeaponRechamber(Weapon weapon)
		{
			this.Owner = weapon;
		}
		
		public override void Enter(int previousState)
		{
			float speed = this.Owner.GetRechamberSpeed();
			if (speed <= 0f)
			{
				speed = 1f;
			}
			// Bolt pull time scaled by the rechamber speed. A speed of zero or less becomes 1 so
			// the division stays defined.
			float rechamberTime = this.Owner.RechamberTime / speed;
			AnimationState animationState = this.Owner.PlayAnim(Weapon.WeaponAnimType.PullBolt, 0.1f);
			this.Owner.SetAnimSpeed(speed);
			if (animationState != null)
			{
				// The sound is only played if the animation actually started.
				SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(this.Owner.AudioData.rechamber, rechamberTime / 3f);
			}
			this.sightFlag = 0;
		}
		
		public override void Enter(int previousState, params object[] args)
		{
			float speed = this.Owner.GetRechamberSpeed();
			if (speed <= 0f)
			{
				speed = 1f;
			}
			float rechamberTime = this.Owner.RechamberTime / speed;
			AnimationState animationState = this.Owner.PlayAnim(Weapon.WeaponAnimType.PullBolt, 0.1f);
			this.Owner.SetAnimSpeed(speed);
			// args[0] must be an int. A value of 1 returns to the sight once the animation
			// finishes.
			this.sightFlag = (int)args[0];
			if (animationState != null)
			{
				SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(this.Owner.AudioData.rechamber, rechamberTime / 3f);
			}
		}
		
		public override void Update()
		{
			if (this.Owner.IsAnimDone())
			{
				if (this.sightFlag == 1)
				{
					SingletonDontDestoryUnity<GameManger>.Instance.Player.ReturnToSight();
				}
				this.SetState((int)WeaponState.IDLE, new object[0]);
			}
		}
	}

	
	public class WeaponWalk : FSMState<Weapon>
	{
		private float startTime;
		
		private int phase = -1;
		
		public WeaponWalk(Weapon weapon)
		{
			this.Owner = weapon;
		}
		
		public override void Enter(int previousState, params object[] args)
		{
			// Coming from states 2 or 3 skips MoveStart, and the walk waits for the current
			// animation first.
			if (previousState != (int)WeaponState.LOAD && previousState != (int)WeaponState.RECHAMBER)
			{
				this.phase = 1;
				this.Owner.PlayAnim(Weapon.WeaponAnimType.MoveStart);
			}
			else
			{
				this.phase = 0;
			}
			this.startTime = Time.time;
			this.PlayWalkSound();
		}
		
		private void PlayWalkSound()
		{
		}
		
		public override void Update()
		{
			bool isWalking = this.Owner.CurrentEventState == Weapon.EventState.WalkOne || this.Owner.CurrentEventState == Weapon.EventState.WalkTwo;
			bool isAnimDone = this.Owner.IsAnimDone();
			switch (this.phase)
			{
			case 0:
				if (!isWalking)
				{
					this.SetState((int)WeaponState.IDLE, new object[0]);
					// phase is set to 3 after SetState, and no case handles 3, so Update does
					// nothing further unless the state is re-entered.
					this.phase = 3;
				}
				else if (isAnimDone)
				{
					this.phase = 1;
					this.Owner.PlayAnim(Weapon.WeaponAnimType.MoveStart, WrapMode.ClampForever);
				}
				break;
			case 1:
				if (!isWalking)
				{
					this.Owner.PlayAnim(Weapon.WeaponAnimType.MoveEnd);
					this.SetState((int)WeaponState.IDLE, new object[0]);
					this.phase = 3;
				}
				else if (isAnimDone)
				{
					this.Owner.PlayAnim(Weapon.WeaponAnimType.Move);
				}
				break;
			case 2:
				break;
			}
			this.PlayWalkSound();
		}
	}
