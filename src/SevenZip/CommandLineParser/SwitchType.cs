namespace SevenZip.CommandLineParser
{
	/// <summary>
	/// 开关类型枚举。
	/// </summary>
	public enum SwitchType
	{
		/// <summary>
		/// 类型：无符号。
		/// </summary>
		Simple,
		
		/// <summary>
		/// 类型：开关后跟符号。
		/// </summary>
		PostMinus,
		
		/// <summary>
		/// 类型：开关后跟有限的字符串。
		/// </summary>
		LimitedPostString,
		
		/// <summary>
		/// 类型：开关后跟不限字符的字符串。
		/// </summary>
		UnLimitedPostString,
		
		/// <summary>
		/// 类型：开关后续接字符。
		/// </summary>
		PostChar
	}

}
