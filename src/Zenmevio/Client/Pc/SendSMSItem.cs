/*
 * Pairs a WelreTia.Contact with a content string in settable properties, so one contact and its
 * text travel together.
 */
using Zenmevio.Client;

namespace Zenmevio.Client.Pc
{
	internal class SendSMSItem
	{
		public WelreTia.Contact Contact
		{
			get { return _contact; }
			set { _contact = value; }
		}

		public string Content
		{
			get { return _content; }
			set { _content = value; }
		}

		/// <summary>
		/// Stores both arguments as given, null included, without checking them.
		/// </summary>
		public SendSMSItem(WelreTia.Contact contact ,string content)
		{
			_contact = contact;
			_content = content;
		}

		private WelreTia.Contact _contact;
		private string _content;
	}
}
