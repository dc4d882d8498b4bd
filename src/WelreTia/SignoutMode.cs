namespace WelreTia
{
	/// <summary>
	/// Values are implicit, 0 to 2, so inserting a member renumbers the later ones.
	/// </summary>
	public enum SignoutMode
	{
		/// <summary>
		/// 正常登出
		/// </summary>
		Normal,

		/// <summary>
		/// 冬眠登出
		/// </summary>
		Standby,

		/// <summary>
		/// off，相当于注销登录
		/// </summary>
		Unsubsribed,
		// The name the main window uses when the system suspends.
		SystemSuspend = Standby
	}
}
