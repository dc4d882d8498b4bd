namespace WelreTia
{
    /// <summary>
    /// Format templates for provisioning requests; the caller supplies the values in the order of
    /// the placeholders.
    /// </summary>
    public class ProvisionCode
    {
        /// <summary>
        /// 获取SMS验证码,为格式化参数
        /// </summary>
        public const string GetSmsValiCode = "PicCertSessionId={0}&PicCertCode={1}&MobileNo={2}"; 
        /// <summary>
        /// 订购服务
        /// </summary>
        public const string Subscribe = "MobileNo={0}&Password={1}&ValidateCode={2}&RequestSource={3}&ExternalOrderFlag={4}&SendSuccessNotifySms={5}&OemTag={6}";
        /// <summary>
        /// SSI登录,格式化参数包含 _ProvsionUrl.UriSsiLogin, MobileNo, Password
        /// </summary>
        public const string LoginToSsi = "{0}?mobileno={1}&pwd={2}";
        /// <summary>
        /// 获取账户一般数据
        /// </summary>
        public const string GetGeneralInfo = "{0}?T={1}&p1={2}&p2={3}&p3={4}";
    }
}
