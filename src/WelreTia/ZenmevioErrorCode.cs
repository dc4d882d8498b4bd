/*
 * Integer status codes for server and client results, grouped by range: core and IM codes near
 * zero, general results from 101, provision in 2xx, chat in 3xx, contact in 4xx, Crbt and
 * ExService in 5xx, and client login failures from 2001. The constants only name numbers; nothing
 * here maps a number back to a name.
 */
namespace WelreTia
{
    public class ZenmevioErrorCode
    {
        // General info and Core service status codes
        public const int OK = 0;
        /// <summary>
        /// The only negative code; ParameterInvalid below is 900, outside the grouped ranges.
        /// </summary>
        public const int SystemErr = -1;
		public const int ParameterInvalid =900;
        public const int UserNotRegistered = 1;
        public const int StkCmdParseErr = 2;
        public const int AlreadyRegistered = 3;
        public const int Unknown = 4;
        // IM service specific application message error codes
        public const int GeneralErr = 10;
        public const int EmptyMo = 11;
        public const int SmsCmdErr = 12;
        public const int DestUserNotRegistered = 13;
        public const int DestUserNotOnline = 14;
        public const int InDestBlackList = 15;
        public const int DestMobileNoNotFind = 16;
        public const int CannotSendToSelf = 17;
        public const int IsForbiddenUser = 18;
        public const int DestIsForbiddenUser = 19;
		public const int QqEngine_WorkerQueueFull = 20;

        //新状态处理
        public const int General_True = 0;
        /// <summary>
        /// General_True shares 0 with OK, so a result of 0 matches both.
        /// </summary>
        public const int General_False = 101;
        public const int General_Pending = 102;
        public const int General_SmsCertificateCodeWrong = 103;
        public const int General_PasswordWrong = 104;
        public const int General_PasswordFormatError = 105;
        public const int General_NicknameCanNotEmpty = 106;
        public const int General_TooManyCertificateRequest = 107;
        public const int General_ParameterErr = 108;
        public const int General_SidFormatErr = 109;
        public const int General_NameCanNotEmpty = 110;
        public const int General_FileSizeExceedLimit = 111;
        /// <summary>
        /// The 15x codes cover transport and request failures such as timeouts and bad requests.
        /// </summary>
        public const int General_ResponseTimeOut = 150;
        public const int General_RequestSendFailed = 151;
        public const int General_BadRequest = 152;
        public const int General_InternalServerError = 153;
        public const int General_DataDuplicated = 154;
        public const int General_LimitExceeded = 155;
        public const int General_486 = 156;
        public const int General_NotFound = 157;

        // IM Provision application message error codes: 2xx
        public const int Provision_SidAllocError = 200;
        public const int Provision_DomainAllocError = 201;
        public const int Provision_PoolAllocError = 202;
        public const int Provision_AdAccountNotExist = 203;
        public const int Provision_AdAccessError = 204;
        public const int Provision_EnableLcsFail = 205;
        public const int Provision_ZenmevioDbError = 206;
        public const int Provision_RegUserInfoError = 207;
        public const int Provision_AlreadyForbidden = 210;
        public const int Provision_UserNotForbidden = 211;

        // IM service Chat application message error codes: 3xx
        public const int Chat_UnexpectedQQMessage = 300;
        public const int Chat_QQMessageDropped = 301;
        public const int Chat_DiscardSmsInNight = 302;
        
        // IM service Contact application message error codes: 4xx
        public const int Contact_IsNotBuddy = 401;
        public const int Contact_GroupNotEmpty = 402;
        
        // IM service Crbt application message error codes: 5xx
        public const int Crbt_Success = 500;
        /// <summary>
        /// The Crbt codes reuse values: the plain, Download and SetCrbtToBuddy variants share 500
        /// for success, 501 for error, 502 for no Crbt and 503 for overflow, so the code alone
        /// can't tell which operation produced it.
        /// </summary>
        public const int Crbt_Error = 501;
        public const int Crbt_Download_Success = 500;
        public const int Crbt_Download_Error = 501;
        public const int Crbt_SetCrbtToBuddy_Success = 500;
        public const int Crbt_SetCrbtToBuddy_Error = 501;
        public const int Crbt_Download_NoCrbt = 502;
        public const int Crbt_SetCrbtToBuddy_NoCrbt = 502;
        public const int Crbt_Download_CrbtOverflow = 503;
        public const int Crbt_SetCrbtToBuddy_CrbtOverflow = 503;
        public const int Crbt_Download_CrbtExisted = 504;
        public const int Crbt_SetCrbtToBuddy_InvalidGroupId = 505;
        public const int Crbt_SetCrbtToBuddy_NotOwn = 506;
        public const int Crbt_WithoutCrbtService = 507;

        // IM service ExService application message error codes: 5xx
        public const int ExService_Conflict = 500;
        /// <summary>
        /// ExService_Conflict and ExService_NotFound also reuse 500 and 501, so a switch can't list
        /// them beside the matching Crbt constants, because C# rejects duplicate case values.
        /// </summary>
        public const int ExService_NotFound = 501;

        // client defined local error code
        public const int Login_ConnectFailed = 2001;
        /// <summary>
        /// Starting at 2001 keeps these clear of every server range above.
        /// </summary>
        public const int Login_SsiAuthFailed = 2002;
        public const int Login_SidRetriveFailed = 2003;
        public const int Login_SipCProxyConnectFailed = 2004;
    }
}
