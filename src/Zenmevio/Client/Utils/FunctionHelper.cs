/*
 * Builds redirect URLs for numbered web functions and opens them in the shell. RedirectUrl starts
 * from CurrentUser's configured redirect base, or a built-in base when no user is set. It then
 * appends the function's integer code, the user's SsicUrlEncoded after "&c=" when it is non-empty,
 * and any extra arguments. If building or opening the URL throws, StartFunc logs the exception,
 * opens a fixed portal page instead, and records the failure for the current user when there is
 * one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelreTia;

namespace Zenmevio.Client.Utils
{
    public class FunctionHelper
    {
        /// <summary>
        /// One static user shared by every caller. Until it is set, URLs use the built-in base and
        /// leave out "&amp;c=".
        /// </summary>
        private static User _user;

        public static User CurrentUser
        {
            get { return _user; }
            set { _user = value; }
        }

        public static void StartFunc(WebFunction function, string args)
        {
            try
            {
                string url = RedirectUrl(function, args);
                ShellHelper.StartUrl(url, null);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                ShellHelper.StartUrl("http://www.portal.example", null);
                string message = "打开网址发生错误。";
                string record = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                    User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "exception", message);
                // The user may still be unset, so recording is skipped in that case. The fallback
                // page has already been opened by this point.
                if (CurrentUser != null)
                {
                    CurrentUser.SoldetiaManager.Record(record);
                }
            }
        }

        public static string RedirectUrl(WebFunction function, string args)
        {
            StringBuilder sb = new StringBuilder();
            if (_user != null)
            {
                sb.Append(_user.Configuration.SystemSetting.SysClientSetting.NN_InfoRedirectUrl);
            }
            else
            {
                sb.Append("https://uid.portal.example/SSIPortal/Redirect.aspx?key=");
            }
            // Appends the enum's numeric code directly after the base, so the base must end ready
            // to take it.
            sb.Append((int)function);
            if (_user != null && !string.IsNullOrEmpty(_user.SsicUrlEncoded))
            {
                sb.Append("&c=");
                sb.Append(_user.SsicUrlEncoded);
            }
            // An "&" is added only when args lacks one. For example, with no user, a function
            // coded 12 and args "k=5", the URL ends "12&k=5", and the same holds for args "&k=5".
            if (!string.IsNullOrEmpty(args))
            {
                if (!args.StartsWith("&"))
                {
                    sb.Append("&");
                }
                sb.Append(args);
            }
            return sb.ToString();
        }
    }
}
