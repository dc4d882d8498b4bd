/*
 * Read-only holder for a link found in parsed text; its security level stays Unknown unless the
 * two-argument constructor supplies one.
 */
namespace WelreTia {
    /// <summary>
    /// 冻结超链接解析服务添加接口
    /// </summary>
    public class URLObject {
        private string _urlString = string.Empty;
        private URLSecurityLevel _securityLevel = URLSecurityLevel.Unknown;

        public URLObject(string urlString) {
            _urlString = urlString;
        }

        public URLObject(string urlString, URLSecurityLevel securityLevel) {
            _urlString = urlString;
            _securityLevel = securityLevel;
        }

        public string UrlString {
            get { return _urlString; }
        }

        public URLSecurityLevel SecurityLevel {
            get { return _securityLevel; }
        }
    }
}
