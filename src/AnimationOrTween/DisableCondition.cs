namespace AnimationOrTween
{
	/// <summary>
	/// 播放完成后禁用条件枚举。
	/// </summary>
	public enum DisableCondition
	{				
		/// <summary>
		/// 条件：不禁用。
		/// </summary>
		DoNotDisable = 0,
		
		/// <summary>
		/// 正向播放完成后禁用。
		/// </summary>
		DisableAfterForward = 1,

		/// <summary>
		/// 反向播放完成后禁用。
		/// </summary>
		DisableAfterReverse = -1,
	}
}
