/*
 * Holds one numeric code per password-change step and joins a step code with
 * ExceptionHandler.HandleWebException's result, for example 1103 followed by that text.
 */
using System.Net;

namespace WelreTia.Password
{
    public class ModifyPasswordBizCode
    {
        public const int InitSysCfg = 1100;
        public const int GetCertPic = 1101;
        public const int SendSmsCertCode = 1103;
        public const int SubmitModifyPassword = 1105;

        public static string GetErrorCode(int bizCode, WebException wEx)
        {
            return string.Format("{0}{1}", bizCode, ExceptionHandler.HandleWebException(wEx));
        }
    }
}
