using WelreTia;
namespace WelreTia
{
	/// <remarks>
	/// 飞信服务集（服务优先级应该从低到高，因为代码里面用到了从下标0开始遍历的方式）
	/// </remarks>
	public enum EnumServices
	{
		/// <summary>
		/// 对应UI中xx25信
		/// </summary>
		Zenmevio = 0,
		/// <summary>
		/// 友友匹配
		/// </summary>
		FeiendMatch = 1,
		/// <summary>
		/// 沃友可见
		/// </summary>
		Vodafone = 2,
		/// <summary>
		/// 飞信QQ
		/// </summary>
		FetionQQ = 3,
		/// <summary>
		/// 飞信POPO
		/// </summary>
		FetionPoPo = 4,
		/// <summary>
		/// 直通短信
		/// </summary>
		Directsms = 5,
		/// <summary>
		/// 企业飞信
		/// </summary>
		EnterpriseFetion = 6,
		/// <summary>
		/// 飞信通讯录
		/// </summary>
		PhoneBook = 7,
		mobilephonebook = PhoneBook,
		/// <summary>
		/// VIP大二
		/// </summary>
		VipSophomore = 50,
		/// <summary>
		/// VIP大一
		/// </summary>
		vipJunior = 51,
		/// <summary>
		/// VIP大三
		/// </summary>
		VipSenior = 52,
		/// <summary>
		/// 存在选中的sid
		/// </summary>
		ChosenSid = 100
	}
}
