namespace WelreTia
{
	/// <remarks>
	///  异常类型
	/// </remarks>
	public enum ExceptionType
	{
		/// <summary>
		/// Web操作出现问题
		/// </summary>
		WebException = 100,

		/// <summary>
		/// Xml解析出现问题
		/// </summary>
		XmlException = 805,

		/// <summary>
		/// Xml解析出现Xpath异常
		/// </summary>
		XPathException = 810,

		/// <summary>
		/// SSIAuth操作中出现问题
		/// </summary>
		SSIAuthException = 815,

		/// <summary>
		/// Sipc出现问题
		/// </summary>
		SipCException = 820,

		/// <summary>
		/// 功能异常  -  VIP服务中订购等功能时出现异常
		/// </summary>
		FunctionException = 821,

		/// <summary>
		/// 其他出现的异常
		/// </summary>
		CommonException = 999,

		/// <summary>
		/// 离线登录出现问题
		/// </summary>
		OfflineLoginException = 998,

	}
}
