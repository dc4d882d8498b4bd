// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// The navigator's SMS parameters.
namespace ZenmevioServer
{
    public partial class Server
    {
        /// <summary>
        /// The navigator's parameters of the SMS windows (Configuration.LoadSysSetting hands them
        /// to SystemSetting.InitParameters): max-sms-length, the most characters one SMS takes
        /// (SysSmsSetting.MaxMsgLenSmsOnline: the chat's SMS mode, the batch and direct SMS
        /// windows, the schedule wizard and "send to my phone" measure the text by it).
        /// </summary>
        private static string SmsParameters()
        {
            return "<parameters version=\"1\"><max-sms-length>180</max-sms-length></parameters>";
        }
    }
}
