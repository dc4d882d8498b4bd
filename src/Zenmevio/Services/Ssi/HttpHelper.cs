/*
 * Static readers for values of the current ASP.NET request, such as client address, cookie, query
 * parameters and headers, all reached through HttpContext.Current, so they work only while a
 * request is being handled. Some readers return null when their parameter is missing. Those that
 * call ToString on QueryString.Get throw NullReferenceException instead, so callers must know the
 * parameter is present. Uri2Sid and GetLocalIP need no request.
 */
using System;
using System.Web;

namespace Zenmevio.Services.Ssi
{
    public class HttpHelper
    {
        public HttpHelper()
        {
        }

        #region WebSignIn

        /// <summary>
        /// 获取HTTP请求IP
        /// </summary>
        /// <returns></returns>
        public static string GetHttpReqestIP()
        {
            return HttpContext.Current.Request.UserHostAddress;
        }
        /// <summary>
        /// 获取用户凭据在HttpCookie
        /// </summary>
        /// <returns></returns>
        public static string GetUserCredentialFromCookie()
        {
            // Reads the credential from the ssic cookie, or returns null when the request carries
            // no such cookie.
            if (HttpContext.Current.Request.Cookies.Get("ssic") == null)
                return null;
            return HttpContext.Current.Request.Cookies.Get("ssic").Value;
        }
        /// <summary>
        /// 获取返回URL
        /// </summary>
        /// <returns></returns>
        public static string GetReturnURL()
        {
            if (HttpContext.Current.Request.QueryString.Get("ru") == null)
                return null;
            return HttpContext.Current.Request.QueryString.Get("ru").ToString();
        }
        /// <summary>
        /// 获取web用户凭据从URL中
        /// </summary>
        /// <returns></returns>
        public static string GetCredentialfromURL()
        {
            // Reads the same c query parameter as GetKey, but returns null when it is absent,
            // where GetKey throws.
            if (HttpContext.Current.Request.QueryString.Get("c") == null)
                return null;
            return HttpContext.Current.Request.QueryString.Get("c").ToString();
        }
        /// <summary>
        /// 获取URL中传递过来的用户IP
        /// </summary>
        /// <returns></returns>
        public static string GetUserIP()
        {
            return HttpContext.Current.Request.QueryString.Get("ip").ToString();
        }

        /// <summary>
        /// 提取URL中所有的变量
        /// </summary>
        /// <returns></returns>
        public static string GetQueryString()
        {
            return HttpContext.Current.Request.QueryString.ToString();
        }

        #endregion

        /// <summary>
        /// App登录的手机号码, 这里用户应该指定正确的手机接入号，而不是用户手机号码CallingLineID
        /// </summary>
        /// <returns></returns>
        public static string GetAppSignInMobileNo()
        {
            return HttpContext.Current.Request.QueryString.Get("mobileno").ToString();
        }

        /// <summary>
        /// APP客户端上传的设备标识符
        /// </summary>
        /// <returns></returns>
        public static string GetAppSignInSID()
        {
            return HttpContext.Current.Request.QueryString.Get("sid").ToString();
        }

        /// <summary>
        /// App登录的密码
        /// </summary>
        /// <returns></returns>
        public static string GetAppSignInPassWord()
        {
            return HttpContext.Current.Request.QueryString.Get("pwd").ToString();
        }
       
        /// <summary>
        /// WAP登录的手机号码
        /// </summary>
        /// <returns></returns>
        public static string GetWapSignInMobileNo()
        {
            // Returns null when the request has no X-UP-CALLING-LINE-ID header.
            return HttpContext.Current.Request.Headers["X-UP-CALLING-LINE-ID"];
        }

        /// <summary>
        /// WAP上传的UA信息
        /// </summary>
        /// <returns></returns>
        public static string GetWapSignInUA()
        {
            return HttpContext.Current.Request.UserAgent;
        }

        /// <summary>
        /// WAP登录的请求IP
        /// </summary>
        /// <returns></returns>
        public static string GetWapSignInIP()
        {
            // Reads REMOTE_ADDR from the server variables rather than the UserHostAddress used by
            // GetHttpReqestIP.
            return HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
        }

        /// <summary>
        /// 获取域名
        /// </summary>
        /// <returns></returns>
        public static string GetDomain()
        {
            return HttpContext.Current.Request.UserHostName;
        }

        /// <summary>
        /// Takes the text between the first ':' and the first '@' and parses it as an int, so
        /// "x:42@y" gives 42. With no ':' it returns -1. With no '@', or '@' before ':', Substring
        /// throws, and non-numeric text makes Convert.ToInt32 throw FormatException.
        /// </summary>
        public static int Uri2Sid(string uri)
        {
            int index = uri.IndexOf(":");
            if (index<0) return -1;
            String strSid = uri.Substring(index+1, uri.IndexOf("@")-index-1);
            return Convert.ToInt32(strSid);
        }
        #region ForAppSignIn

        public static string GetFlag()
        {
            return HttpContext.Current.Request.QueryString.Get("f").ToString();
        }
        public static string GetKey()
        {
            return HttpContext.Current.Request.QueryString.Get("c").ToString();
        }

        #endregion
        /// <summary>
        /// 获取本机IP
        /// </summary>
        /// <returns></returns>
        public static string GetLocalIP()
        {
            string ip = string.Empty;
            System.Net.IPHostEntry dns;
            string host = System.Net.Dns.GetHostName();
            dns = System.Net.Dns.GetHostEntry(host);
            // Takes the first address the DNS lookup lists for this host, which may be IPv4 or
            // IPv6 depending on list order; an empty list throws.
            ip = dns.AddressList[0].ToString();
            return ip;
        }
    }
}
