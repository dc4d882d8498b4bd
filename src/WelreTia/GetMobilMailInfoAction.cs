/*
 * Runs one login step that loads mobile mailbox data for the user. It first loads the bind info,
 * then the mail aliases for every contact in the user's contact list, then the unread mail count,
 * and reports progress through NotifyMessage around each call. The step is skipped when the
 * feature-limit flag is set, and any exception from the helpers is passed to NotifyException
 * instead of propagating.
 */
using Zenmevio.Client;
using System;
namespace WelreTia
{
    public sealed class GetMobilMailInfoAction : LoginAction
    {
        private const string errorMessage = "获取139邮箱信息发生错误";
        public GetMobilMailInfoAction(User user, ILoginListner listener) : base(user, listener)
        {
        }
        public override LoginStage LoginStage
        {
            get
            {
                return LoginStage.GetMobilEmailInfo;
            }
        }
        /// <summary>
        /// Always reports a local cache hit for this step.
        /// </summary>
        public override bool LocalCacheHit
        {
            get
            {
                return true;
            }
        }
        public override bool Execute()
        {
            try
            {
                if (FuncLimitedSetting.MobileEmailFuncLimited)
                {
                    return true;
                }
                this.NotifyMessage("开始获取139邮箱信息");
                MobileMailCommandHelper.GetMobileMailBoxBindInfo(this.User);
                this.NotifyMessage("获取139邮箱信息结束");
                this.NotifyMessage("获取联系人139邮箱别名");
                MobileMailCommandHelper.GetAliasList(this.User.ContactList.Contacts, this.User);
                this.NotifyMessage("获取联系人139邮箱别名结束");
                this.NotifyMessage("获取未读邮件数");
                MobileMailCommandHelper.GetUnReadMailNum(this.User);
                this.NotifyMessage("获取未读邮件数成功");
            }
            catch (Exception e)
            {
                this.NotifyException("获取139邮箱信息发生错误", e);
            }
            // Reached after success and after a caught exception, so every path, including the
            // feature-limited skip, returns true to the caller.
            return true;
        }
    }
}
