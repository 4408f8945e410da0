using UnityEngine;

	// 渐变类型
	/// <summary>
	/// 材质、颜色、透明度渐变类型。
	/// </summary>
	public enum InterpolateType
	{
		/// <summary>
		/// 类型：线性渐变。
		/// </summary>
		LINEAR,
		
		/// <summary>
		/// 类型：渐显。
		/// </summary>
		EASE_TO,
		
		/// <summary>
		/// 类型：渐隐。
		/// </summary>
		EASE_FROM,
		
		/// <summary>
		/// 类型：在两个值之间渐变。
		/// </summary>
		EASE_BETWEEN			
	};
