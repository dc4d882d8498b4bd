/*
 * Carries a credential string plus a cookie path and domain, each starting empty rather than null;
 * the setters store whatever they are given, null included.
 */
namespace WelreTia
{
	public class SsiLoginEventArgs:HttpAppEventArgs
	{
		private string _SsiCredential = string.Empty;
		public string SsiCredential 
		{
			get{ return _SsiCredential;} 
			set{ _SsiCredential = value;}
		}

		private string _cookiePath = string.Empty;
		public string CookiePath 
		{
			get{ return _cookiePath;} 
			set{ _cookiePath = value;}
		}

		private string _cookieDomain = string.Empty;
		public string CookieDomain 
		{
			get{ return _cookieDomain;} 
			set{ _cookieDomain = value;}
		}
	}
}
