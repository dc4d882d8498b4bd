namespace WelreTia
{
	/// <summary>
	/// 离线/在线短信状态
	/// </summary>
	public enum ServerSmsStatusValue
	{
		/// <summary>
		/// 离线短信
		/// </summary>
		SMS_Offline = 0,

		/// <summary>
		/// 在线短信
		/// </summary>
		SMS_Online = 1
	}
}
