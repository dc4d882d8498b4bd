/*
 * Numbers the provisioning steps with the constants 1100 to 1109. It builds an error code by
 * putting a step's number in front of the text that ExceptionHandler.HandleWebException returns
 * for a WebException.
 */
using System;
using System.Net;

namespace WelreTia
{
    public class ProvisionBizCode
    {
        public const int InitSysCfg = 1100;
        public const int GetCertPic = 1101;
        public const int GetAgreement = 1102;
        public const int SendSmsCertCode = 1103;
        public const int GetFeeInfo = 1104;
        public const int Subscribe = 1105;
        public const int RefreshSysCfg = 1106;
        public const int LoginToSSI = 1107;
        public const int RetriveOldProfile = 1108;
        public const int SetNewProfile = 1109;

        /// <summary>
        /// Joins the two parts with no separator; for example, step 1101 and a handler result of X
        /// give the string 1101X.
        /// </summary>
        public static string GetErrorCode(int bizCode, WebException wEx)
        {
            return String.Format("{0}{1}", bizCode, ExceptionHandler.HandleWebException(wEx));
        }
    }
}
