/*
 * Wraps one main-window reference and exposes shortcuts to its current user, that user's main
 * window settings, and the contact and conversation managers. Every getter reads through the
 * stored window on each access, so nothing is cached and a window must be set first.
 */
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls.Common
{
    /// <summary>
    /// 窗口代理类
    /// </summary>
    public class IFrameworkWindowAgency
    {
        /// <summary>
        /// Null until the setter or the one-argument constructor assigns it; any shortcut read
        /// while null throws NullReferenceException.
        /// </summary>
        IFrameworkWindow m_ifwnd;
        /// <summary>
        /// 主窗口
        /// </summary>
        public IFrameworkWindow iframework_wnd
        {
            get { return m_ifwnd; }
            set { m_ifwnd = value; }
        }

        /// <summary>
        /// 当前登录用户
        /// </summary>
        public User current_user
        {
            get { return m_ifwnd.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// 主窗口配置信息
        /// </summary>
        public MainWindowSetting mainwnd_setting
        {
            // Walks four levels down from the current user, so a null link anywhere in the chain
            // throws.
            get { return m_ifwnd.AccountManager.CurrentUser.Configuration.UserSetting.MainWindowSetting; }
        }

        /// <summary>
        /// 联系人管理器
        /// </summary>
        public IContactManager contact_manager
        {
            get { return m_ifwnd.ContactManager; }
        }      

        /// <summary>
        /// 会话管理器
        /// </summary>
        public IConversationManager conversation_manager
        {
            get { return m_ifwnd.ConversationManager; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public IFrameworkWindowAgency()
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ifwnd">主窗口</param>
        public IFrameworkWindowAgency(IFrameworkWindow ifwnd)
        {
            iframework_wnd = ifwnd;
        }
    }
}
