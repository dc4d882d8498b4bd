namespace WelreTia
{
	/// <summary>
	/// Player的类型（用来替代操蛋的长度类型判断）
	/// </summary>
	public enum PlayerType
	{
		/// <summary>
		/// 系统
		/// </summary>
		System = 9,
		/// <summary>
		/// 联系人
		/// </summary>
		Contact = 0,
		/// <summary>
		/// 用户
		/// </summary>
		User,
		/// <summary>
		/// 直通短信
		/// </summary>
		DirectNote,
		/// <summary>
		/// 群
		/// </summary>
		Group = 8,
		// The name the history pages use for the system sender.
		SystemMessage = System

	}
}
