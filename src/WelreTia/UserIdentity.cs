namespace WelreTia
{
	/// <summary>
	/// Values start at 1; a lower number means higher rights, down to Rejct at 5.
	/// </summary>
	public enum UserIdentity
	{
		/// <summary>
		/// 超级管理员
		/// </summary>
		SuperManager = 1,
		/// <summary>
		/// 管理员
		/// </summary>
		Manager = 2,
		/// <summary>
		/// 成员
		/// </summary>
		Member = 3,
		/// <summary>
		/// 等待审核
		/// </summary>
		WaitingApprove = 4,
		/// <summary>
		/// 被踢
		/// </summary>
		Rejct = 5,
		// Names the group pages use; NotJoined and Quited are the user outside the group.
		Founder = SuperManager,
		Owner = SuperManager,
		Admin = Manager,
		Administraior = Manager,
		Rejected = Rejct,
		NotJoined = 0,
		Quited = 6
	}
}
