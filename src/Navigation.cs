using UnityEngine;

	/// <summary>
	/// 导航器。
	/// </summary>
	public interface Navigation
	{
		/// <summary>
		/// 动物移动目标位置。
		/// </summary>
		Vector3 TargetPosition
		{
			// The position the animal is heading toward.
			get;
		}

		/// <summary>
		/// 动物移动“到达”的位置坐标。
		/// </summary>
		Vector3 ArrivalPosition
		{
			// The position counted as "arrived".
			get;
		}

		/// <summary>
		/// 节点。
		/// </summary>
		Node TargetNode
		{
			get;
		}

		/// <summary>
		/// 计算节点方向。
		/// </summary>
		VectorXZ CalculateDirection( Animal animal );
	}
