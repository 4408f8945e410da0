using System.Linq;
using UnityEngine;

	/// <summary>
	/// Burst and continuous fire state: int_1 is the phase (0 firing, 1 playing the end animation),
	/// int_2 counts shots fired in this burst.
	/// </summary>
	public class WeaponMoreShot : FSMState<Weapon>
	{
		private int int_0;
		
		private int int_1;
		
		private int int_2;
		
		public WeaponMoreShot(Weapon weapon_0)
		{
			this.Owner = weapon_0;
		}
		
		/// <summary>
		/// int_0 records whether the sight was up on entry and is passed on to the next state so it
		/// can restore the sight.
		/// </summary>
		public override void Enter(int int_3)
		{
			if (!this.Owner.Boolean_0)
			{
				this.Owner.PlayAnim(Weapon.WeaponAnimType.DartlenStart, 0f);
				this.int_0 = 0;
			}
			else
			{
				this.Owner.PlayAnim(Weapon.WeaponAnimType.DartlenStart, 0f);
				this.int_0 = 1;
			}
			if (this.Owner.WeaponType_0 == WeaponData.WeaponType.Rocket)
			{
				this.Owner.SpecialShoot();
			}
			else
			{
				this.Owner.Shoot();
			}
			// The first shot was fired above, so the count starts at 1 and a burst allows two
			// more.
			this.int_1 = 0;
			this.int_2 = 1;
		}
		
		/// <summary>
		/// A reload or a holster request ends the sequence at once. Burst weapons stop after 3
		/// shots or on a stop request, and other weapons keep firing while the shoot event holds.
		/// </summary>
		public bool isContinue()
		{
			if (!this.Owner.Boolean_3 && !this.Owner.Boolean_2)
			{
				if (this.Owner.WeaponData_0.weaponAction == WeaponData.WeaponAction.Burst)
				{
					// The pre-increment counts the shot about to be fired, so a call that returns
					// false still advances int_2.
					if (++this.int_2 <= 3 && !this.Owner.isNeedStopShot)
					{
						return true;
					}
					return false;
				}
				else
				{
					if (this.Owner.EventState_0 == Weapon.EventState.Shoot)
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
			bool flag = this.Owner.IsAnimDone();
			switch (this.int_1)
			{
			case 1:
				// The end animation must finish before leaving, so the weapon never switches state
				// mid-animation.
				if (flag)
				{
					if (this.Owner.Boolean_3)
					{
						if (this.Owner.Boolean_0)
						{
							SingletonDontDestoryUnity<GameManger>.Instance.Player.ChangeSightTurnState();
						}
						// This branch comes before the Boolean_2 check, so when both are set,
						// state 2 wins.
						this.SetState(2, new object[]
						{
							this.int_0
						});
						return;
					}
					if (this.Owner.Boolean_2)
					{
						if (this.Owner.Boolean_0)
						{
							SingletonDontDestoryUnity<GameManger>.Instance.Player.ChangeSightTurnState();
						}
						this.SetState(3, new object[]
						{
							this.int_0
						});
					}
					else
					{
						// The clamped Dartle loop has to be stopped explicitly before returning to
						// state 1.
						this.Owner.RealStopAnim();
						this.SetState(1, new object[0]);
					}
				}
				break;
			case 0:
				if (flag)
				{
					if (this.isContinue())
					{
						// ClampForever holds the last frame, so IsAnimDone is what paces each
						// following shot.
						this.Owner.PlayAnim(Weapon.WeaponAnimType.Dartle, WrapMode.ClampForever);
						if (this.Owner.WeaponType_0 == WeaponData.WeaponType.Rocket)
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
						this.int_1 = 1;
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
		public WeaponNone(Weapon weapon_0)
		{
			this.Owner = weapon_0;
		}
		
		public override void Enter(int int_0)
		{
			this.Owner.PlayAnim(Weapon.WeaponAnimType.TakeOut);
			// A speed of zero leaves TakeOut posed without playing it.
			this.Owner.SetPlayAnimSpeed(0f);
		}
		
		public override void Update()
		{
			if (this.Owner.EventState_0 == Weapon.EventState.WeaponIn)
			{
				this.SetState(6, new object[0]);
			}
		}
	}
	
	public class WeaponOneShot : FSMState<Weapon>
	{
		private float float_0;
		
		private int int_0;
		
		public WeaponOneShot(Weapon weapon_0)
		{
			this.Owner = weapon_0;
		}
		
		/// <summary>
		/// Fires exactly one shot on entry and picks the next state once the Shoot animation has
		/// finished.
		/// </summary>
		public override void Enter(int int_1)
		{
			this.float_0 = Time.time;
			if (!this.Owner.Boolean_0)
			{
				this.Owner.PlayAnim(Weapon.WeaponAnimType.Shoot);
				this.int_0 = 0;
			}
			else
			{
				this.Owner.PlayAnim(Weapon.WeaponAnimType.Shoot);
				this.int_0 = 1;
			}
			if (this.Owner.WeaponType_0 == WeaponData.WeaponType.Rocket)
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
				if (this.Owner.Boolean_3)
				{
					if (this.Owner.Boolean_0)
					{
						SingletonDontDestoryUnity<GameManger>.Instance.Player.ChangeSightTurnState();
					}
					this.SetState(2, new object[]
					{
						this.int_0
					});
					return;
				}
				if (this.Owner.Boolean_2)
				{
					if (this.Owner.Boolean_0)
					{
						SingletonDontDestoryUnity<GameManger>.Instance.Player.ChangeSightTurnState();
					}
					this.SetState(3, new object[]
					{
						this.int_0
					});
				}
				else
				{
					this.SetState(1, new object[0]);
				}
			}
		}
		
		public override void Exit(int int_1)
		{
		}
	}
	
	/// <summary>
	/// Plays TakeOut backwards to holster, then moves to state 0, 9 or 10 depending on int_0.
	/// </summary>
	public class WeaponOut : FSMState<Weapon>
	{
		private float float_0;
		
		private int int_0;
		
		private int int_1;
		
		private float float_1;
		
		private float float_2;
		
		public WeaponOut(Weapon weapon_0)
		{
			this.Owner = weapon_0;
		}
		
		public override void Enter(int int_2)
		{
			this.Owner.RewindAnim(Weapon.WeaponAnimType.TakeOut);
		}
		
		/// <summary>
		/// object_0[0] must be a float duration. When more than one argument is passed, [1] and [2]
		/// must both be ints.
		/// </summary>
		public override void Enter(int int_2, params object[] object_0)
		{
			this.float_0 = (float)object_0[0];
			this.int_0 = 0;
			if (object_0.Length > 1)
			{
				this.int_0 = (int)object_0[1];
				this.int_1 = (int)object_0[2];
			}
			this.float_1 = 0f;
			if (this.int_0 == 2)
			{
				float num = this.Owner.WeaponData_1.PutOnTime;
				float animLength = this.Owner.GetAnimLength(Weapon.WeaponAnimType.TakeOut);
				float animLength2 = this.Owner.GetAnimLength(Weapon.WeaponAnimType.Telescope);
				// For mode 2, PutOnTime is split between two TakeOut passes and one Telescope pass
				// by their lengths. With TakeOut 1, Telescope 2 and PutOnTime 8, float_0 is 1/4*8
				// = 2 and float_2 is 8 - 4 = 4.
				this.float_0 = animLength / (2f * animLength + animLength2);
				this.float_0 *= num;
				this.float_2 = num - 2f * this.float_0;
			}
			if ((this.int_0 == 1 || this.int_0 == 2) && this.int_1 == 1)
			{
				// With the sight up, the rewind is delayed by half the action's animTime, and
				// never by less than 0.1 s.
				this.float_1 = Mathf.Max(this.Owner.WeaponData_0.animTime * 0.5f, 0.1f);
				return;
			}
			this.Owner.RewindAnim(Weapon.WeaponAnimType.TakeOut);
			float animLength3 = this.Owner.GetAnimLength();
			float num2 = -1f;
			if (this.float_0 > 0f && animLength3 > 0f)
			{
				// A negative speed plays the clip in reverse within float_0 seconds. If either
				// value is zero, it falls back to -1, which is normal reverse speed.
				num2 = -animLength3 / this.float_0;
			}
			// The factor 1.1 shortens the holster slightly, but the delayed path in Update leaves
			// it out.
			this.Owner.SetPlayAnimSpeed(num2 * 1.1f);
		}
		
		public override void Update()
		{
			if (this.float_1 > 0f)
			{
				this.float_1 -= Time.deltaTime;
				if (this.float_1 < 0f)
				{
					this.Owner.RewindAnim(Weapon.WeaponAnimType.TakeOut);
					float animLength = this.Owner.GetAnimLength();
					float num = -1f;
					if (this.float_0 > 0f && animLength > 0f)
					{
						num = -animLength / this.float_0;
					}
					this.Owner.SetPlayAnimSpeed(num);
				}
				return;
			}
			if (this.Owner.IsReWindAnimDone())
			{
				switch (this.int_0)
				{
				case 0:
					this.SetState(0, new object[0]);
					break;
				case 1:
					this.SetState(9, new object[]
					{
						this.int_1
					});
					break;
				case 2:
					this.SetState(10, new object[]
					{
						this.int_1,
						this.float_2,
						this.float_0
					});
					break;
				}
			}
		}
	}
	
	public class WeaponRechamber : FSMState<Weapon>
	{
		private int int_0;
		
		public WeaponRechamber(Weapon weapon_0)
		{
			this.Owner = weapon_0;
		}
		
		public override void Enter(int int_1)
		{
			float num = this.Owner.GetRechamberSpeed();
			if (num <= 0f)
			{
				num = 1f;
			}
			// Bolt pull time scaled by the rechamber speed. A speed of zero or less becomes 1 so
			// the division stays defined.
			float num2 = this.Owner.Single_0 / num;
			AnimationState animationState = this.Owner.PlayAnim(Weapon.WeaponAnimType.PullBolt, 0.1f);
			this.Owner.SetAnimSpeed(num);
			if (animationState != null)
			{
				// The sound is only played if the animation actually started.
				SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(this.Owner.WeaponAudioData_0.rechamber, num2 / 3f);
			}
			this.int_0 = 0;
		}
		
		public override void Enter(int int_1, params object[] object_0)
		{
			float num = this.Owner.GetRechamberSpeed();
			if (num <= 0f)
			{
				num = 1f;
			}
			float num2 = this.Owner.Single_0 / num;
			AnimationState animationState = this.Owner.PlayAnim(Weapon.WeaponAnimType.PullBolt, 0.1f);
			this.Owner.SetAnimSpeed(num);
			// object_0[0] must be an int. A value of 1 returns to the sight once the animation
			// finishes.
			this.int_0 = (int)object_0[0];
			if (animationState != null)
			{
				SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(this.Owner.WeaponAudioData_0.rechamber, num2 / 3f);
			}
		}
		
		public override void Update()
		{
			if (this.Owner.IsAnimDone())
			{
				if (this.int_0 == 1)
				{
					SingletonDontDestoryUnity<GameManger>.Instance.Player.ReturnToSight();
				}
				this.SetState(1, new object[0]);
			}
		}
	}

	
	public class WeaponWalk : FSMState<Weapon>
	{
		private float float_0;
		
		private int int_0 = -1;
		
		public WeaponWalk(Weapon weapon_0)
		{
			this.Owner = weapon_0;
		}
		
		public override void Enter(int int_1, params object[] object_0)
		{
			// Coming from states 2 or 3 skips MoveStart, and the walk waits for the current
			// animation first.
			if (int_1 != 2 && int_1 != 3)
			{
				this.int_0 = 1;
				this.Owner.PlayAnim(Weapon.WeaponAnimType.MoveStart);
			}
			else
			{
				this.int_0 = 0;
			}
			this.float_0 = Time.time;
			this.PlayWalkSound();
		}
		
		private void PlayWalkSound()
		{
		}
		
		public override void Update()
		{
			bool flag = this.Owner.EventState_0 == Weapon.EventState.WalkOne || this.Owner.EventState_0 == Weapon.EventState.WalkTwo;
			bool flag2 = this.Owner.IsAnimDone();
			switch (this.int_0)
			{
			case 0:
				if (!flag)
				{
					this.SetState(1, new object[0]);
					// int_0 is set to 3 after SetState, and no case handles 3, so Update does
					// nothing further unless the state is re-entered.
					this.int_0 = 3;
				}
				else if (flag2)
				{
					this.int_0 = 1;
					this.Owner.PlayAnim(Weapon.WeaponAnimType.MoveStart, WrapMode.ClampForever);
				}
				break;
			case 1:
				if (!flag)
				{
					this.Owner.PlayAnim(Weapon.WeaponAnimType.MoveEnd);
					this.SetState(1, new object[0]);
					this.int_0 = 3;
				}
				else if (flag2)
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
