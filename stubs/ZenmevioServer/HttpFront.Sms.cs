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

        /// <summary>
        /// The servers' version (ServerUriSetting.ServerVersion): from 2.6.0.0530 on the schedule
        /// wizard asks for the scheduled-SMS quota (FuncLimitedSetting.QueryScheduleSmsQuotaLimited,
        /// WizardForm.CheckSMSLimit, S SSQueryScheduleSmsQuota); without it the check is skipped.
        /// </summary>
        private static string SmsServerVersion()
        {
            return "<server-version>2.6.0.0530</server-version>";
        }

        /// <summary>
        /// The navigator's value-added services (SystemSetting.InitServicesConfig,
        /// ExServicesSetting.ProcessValueAddedService): service 5 is direct SMS, whose fee the
        /// direct SMS window's charge line names (DirectSmsForm.OnLoad reads Services["5"].Fee).
        /// </summary>
        private static string SmsServices()
        {
            return "<services version=\"1\"><service id=\"5\" name=\"direct-sms\" fullname=\"Direct SMS\" fee=\"资费0.1元/条\" desc=\"SMS to any mobile number\"/></services>";
        }
    }
}
