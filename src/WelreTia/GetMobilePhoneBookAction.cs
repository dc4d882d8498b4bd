/*
 * Loads the user's mobile phone book from local cache as a login stage, and fetches it again only
 * when its version differs from the personal info version. Both steps report progress through
 * notifications and turn any exception into an error notice, so each returns true whatever
 * happens.
 */
namespace WelreTia
{
    public sealed class GetMobilePhoneBookAction : LoginAction
    {
        public GetMobilePhoneBookAction(User user, ILoginListner listener)
            : base(user, listener)
        {
        }

        public override LoginStage LoginStage
        {
            get { return LoginStage.GetMobilePhoneBook; }
        }

        public override bool LocalCacheHit
        {
            get
            {
                try
                {
                    NotifyMessage("开始加载手机通讯录本地缓存");
                    User.MobilePhoneBook.LoadPhoneBookToLocal();
                    NotifyMessage("加载手机通讯录本地缓存结束");
                    return true;
                }
                catch (System.Exception e)
                {
                    NotifyException("加载手机通讯录本地缓存过程中出现错误", e);
                    // Returns true even after a failed load, so a cache error is never reported as
                    // a cache miss.
                    return true;
                }
            }
        }

        public override bool Execute()
        {
            try
            {
                // Equal versions mean the cached book is current, so the fetch is skipped.
                if (User.MobilePhoneBook.Version == User.PersonalInfo.Version)
                {
                    return true;
                }
                NotifyMessage("开始获取手机通讯录");
                MobilePhoneBookHelper.GetAddressBook(User, 1);
                NotifyMessage("获取手机通讯录结束");
            }
            catch (System.Exception e)
            {
                NotifyException("获取手机通讯录过程中发生错误", e);
            }
            // A fetch error has already been reported above; the stage still returns true.
            return true;
        }
    }
}
