namespace WelreTia
{
	/// <summary>
	/// 好友添加类型
	/// </summary>
	public enum FetionInviteType
	{
		/// <summary>
		/// 通过手机添加
		/// </summary>
		MobileNumber = 1,

		/// <summary>
		/// 通过邮箱添加
		/// </summary>
		RegisterEmail = 2,

		MobileNo = MobileNumber,
		Email = RegisterEmail
	}
}
