	/// <summary>
	/// 资源类型枚举。
	/// </summary>
	public enum AssetsType
	{
		/// <summary>
		/// 资源类型：AB包。
		/// </summary>
		AssetBundles = 0,
		
		/// <summary>
		/// 资源类型：本地资源。
		/// </summary>
		LocalAssets,			
		
		/// <summary>
		/// 资源类型：未知。
		/// </summary>
		Unknowns				
	}
