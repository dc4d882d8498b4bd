namespace WelreTia.P2P.ICE.Message
{
	/// Represents a value of the CHANGE-REQUEST Stun attribute.
	public class StunChangeRequestParams
	{
		/// <summary>
		/// Both flags default to true, so the parameterless constructor asks for a change of both
		/// IP and port.
		/// </summary>
		private bool m_ChangeIP = true;
		private bool m_ChangePort = true;

        /// <summary>
        /// return CHANGE-REQUEST both for IP and Port
        /// </summary>
		public StunChangeRequestParams()
		{
		}
       /// <summary>
       /// return CHANGE-REQUEST according paramenters
       /// </summary>
		public StunChangeRequestParams(bool changeIP,bool changePort)
		{
			m_ChangeIP = changeIP;
			m_ChangePort = changePort;
		}
		/// <summary>
		/// Gets or sets value of the ChangeIP flag.
		/// </summary>
		public bool ChangeIP
		{
			get{ return m_ChangeIP; }
			set{ m_ChangeIP = value; }
		}

		/// <summary>
		/// Gets or sets value of the ChangePort flag.
		/// </summary>
		public bool ChangePort
		{
			get{ return m_ChangePort; }
			set{ m_ChangePort = value; }
		}
	}
}
