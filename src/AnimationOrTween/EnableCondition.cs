namespace AnimationOrTween
{
	/// <summary>
	/// 启用事件枚举。
	/// </summary>
	public enum EnableCondition
	{
		/// <summary>
		/// 事件：不进行任何操作。
		/// </summary>
		DoNothing = 0,
		
		/// <summary>
		/// 事件：启用并播放。
		/// </summary>
		EnableThenPlay,
	}
}
