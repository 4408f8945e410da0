using UnityEngine;

	/// <summary>
	/// 动物速度调节器。
	/// </summary>
	public interface Adjustor
	{
		/// <summary>
		/// 计算调整后的方向。
		/// </summary>
		VectorXZ CalculateDirection( Animal animal );
	}
