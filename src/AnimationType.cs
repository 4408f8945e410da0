	/// <summary>
	/// 动物动画类型枚举。
	/// </summary>
	public enum AnimationType
	{
		/// <summary>
		/// Every member has an explicit number, so changing one changes which animation any int
		/// cast to this enum selects.
		/// </summary>
		Breathe_Heartbeat = 0,

		DeathFront = 1,

		DeathLeft = 2,

		DeathRight = 3,

		HitToRun = 4,

		HitToWound = 5,

		Idle1 = 6,

		Idle2 = 7,

		Idle3 = 8,

		Idle4 = 9,

		IdleToWalk = 10,

		Run = 11,

		RunDeath = 12,

		RunDeathHeadLeft = 13,

		RunDeathHeadRight = 14,

		RunHitToWounded = 15,

		RunToHitReactToRun = 16,

		Vigilance = 17,

		VigilanceToDeath = 18,

		Walk = 19,

		WalkToIdle = 20,

		WoundedWalkHitReact = 21,

		WoundWalk = 22,

		fly = 23,

		Glide = 24,

		HitToDrop = 25,
			
		Impact = 26,

		Drop = 27,

		AttackIng = 28,

		AttackDie = 29,

		HitTurn = 30,

		TurnToIdle = 31,

		TurnLeft = 32,

		TurnRight = 33,

		/// <summary>
		/// Stun, at 34, is the highest value, so the enum holds 35 members.
		/// </summary>
		Stun = 34,



	};
