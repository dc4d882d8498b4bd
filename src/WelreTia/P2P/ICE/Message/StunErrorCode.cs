namespace WelreTia.P2P.ICE.Message
{
	/// <summary>
	/// Represents a value of the ERROR-CODE Stun attribute.
	/// </summary>
	public class StunErrorCode
	{
		private int            m_Code       = 0;
		private string      m_ReasonText = "";

		/// <summary>
		/// Code and text are stored as given. The code is not range-checked, and the reason text is
		/// not checked for null.
		/// </summary>
		public StunErrorCode(int code,string reasonText)
		{
			m_Code       = code;
			m_ReasonText = reasonText;
		}
		/// <summary>
		/// Gets or sets error code.
		/// </summary>
		public int Code
		{
			get{ return m_Code; }
			set{ m_Code = value; }
		}

		/// <summary>
		/// Gets or sets reason text.
		/// </summary>
		public string ReasonText
		{
			get{ return m_ReasonText; }
			set{ m_ReasonText = value; }
		}
	}
}
