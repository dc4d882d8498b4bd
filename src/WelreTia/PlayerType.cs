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
		SystemMessage = System,
		// Names the history pages use: the user, contacts of the buddy list, the kinds of people
		// the history keeps apart from them, and UnDefine for none.
		SELF = User,
		Self = User,
		MySelf = User,
		CurUser = User,
		Buddy = Contact,
		PC = Contact,
		ChatFriend = Contact,
		DirectSMS = DirectNote,
		DirectSms = DirectNote,
		SMS = DirectNote,
		IMGroup = Group,
		Linkman = 3,
		SchoolFriend = 4,
		ListGroup = 5,
		OPS = 6,
		DeletedContact = 10,
		UnDefine = -1

	}
}
