/*
 * Form-body templates for string.Format. InnerGetSmsCertCode fills GetSmsValiCode and InnerSubmit
 * fills Submit, with placeholders taken in order.
 */
namespace WelreTia.Password
{
    public class ModifyPasswordCode
    {
        /// <summary>获取短信验证码</summary>
        public const string GetSmsValiCode = "PicCertSessionId={0}&PicCertCode={1}&MobileNo={2}";
        /// <summary>提交修改密码</summary>
        public const string Submit = "MobileNo={0}&Password={1}&SmsCode={2}";
        public const string GetGeneralInfo = "{0}?T={1}&p1={2}&p2={3}";
    }
}
