namespace AnimationOrTween
{
	/// <summary>
	/// 方向枚举。
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// The signs are chosen so that a value can multiply a play direction, with 0 meaning flip
		/// the current direction.
		/// </summary>
		Reverse = -1,
		
		Toggle = 0,
		
		Forward = 1,
	}
}
