/*
 * Two unrelated pieces share this file. A MainForm key handler turns a printable character typed
 * on the contact or address book tab into the start of a search. FetionGame is a lazily created
 * singleton that gathers the current user's credential, nickname, gender and proxy settings into
 * fields, escapes and joins them into one argument, and launches an executable found through the
 * registry or under the startup folder. Its fields persist on the instance between launches.
 */
using System;
using System.Windows.Forms;
using Zenmevio.Client.Base;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.UIContactList;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Microsoft.Win32;
using Zenmevio.Utils;
using ContactListControl = Zenmevio.Client.Pc.UIContactList.ContactListControl;

namespace Zenmevio.Client.Pc
{
    public partial class MainForm : EForm, IFrameworkWindow
    {
        #region member args

        private static readonly int[] UserError = new int[] { 
            0,
            1401,
            1404,
            1410,
            1431,
            1432,
            9998
        };

        #endregion
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Only printable characters go on to the search redirect.
            if (Char.IsControl(e.KeyChar)) return;
            if (_contact_push_button.Down)
            {
                bool buddy_tree_item_editing = ((ContactListControl)_main_form.ContactManager.ContactListControl).BuddyTreeItemEditFocused;
                // Redirects only when no other text input already has focus (tree item rename,
                // mood phrase, the search box itself), the search box accepts input and the log
                // panel is hidden. The search box then gets focus, its text is replaced by the
                // typed character and the caret is put after it, so further typing appends.
                if (!buddy_tree_item_editing && !ctlMoodPhrase.PersonalMessageTextBox.Focused 
                    && !((BListControlToolbar)_main_form.ContactManager.ToolbarControl).SearchTextBox.Focused
                    && ((BListControlToolbar)_main_form.ContactManager.ToolbarControl).SearchTextBox.Enabled
                    && !_log_panel.Visible)
                {
                    if (e.KeyChar == (char)Keys.Escape || e.KeyChar == (char)Keys.Back || e.KeyChar == '\r')
                    {
                        e.Handled = true;
                        return;
                    }
                    ((BListControlToolbar)_main_form.ContactManager.ToolbarControl).SearchTextBox.Focus();
                    ((BListControlToolbar)_main_form.ContactManager.ToolbarControl).SearchTextBox.Text = e.KeyChar.ToString();
                    ((BListControlToolbar)_main_form.ContactManager.ToolbarControl).SearchTextBox.SelectionStart=1;
                }
            }
            // In the address book the redirect happens only while its tool bar is in edit mode;
            // SetSearchBoxFocus receives the typed character.
            if (_addressBook_push_button.Down
                && _main_form.AddressBookManager.IsToolBarInEdit
                && !_log_panel.Visible
                && !ctlMoodPhrase.PersonalMessageTextBox.Focused)
            {
                if (e.KeyChar == (char)Keys.Escape || e.KeyChar == (char)Keys.Back || e.KeyChar == '\r')
                {
                    e.Handled = true;
                    return;
                }
                _main_form.AddressBookManager.SetSearchBoxFocus(e.KeyChar.ToString());
            }
        }
    }

    class MessageFilter 
    {
        public MessageFilter()
        {
        }
    }

    class FetionGame
    {
        #region 属性和方法

        /// <summary>
        /// Created on first use of Instance and never replaced, so values set for one launch remain
        /// for the next unless overwritten.
        /// </summary>
        private static FetionGame m_FetionGame;

        private string m_Credentials;
        private string m_Nickname;
        private string m_Sex;
        private string m_Proxyip;
        private string m_Proxyport;
        private string m_Username;
        private string m_Password;

        /// <summary>
        /// 私有构造
        /// </summary>
        private FetionGame()
        {
            m_Credentials = string.Empty;
            m_Nickname = string.Empty;
            m_Sex = string.Empty;
            m_Proxyip = string.Empty;
            m_Proxyport = string.Empty;
            m_Username = string.Empty;
            m_Password = string.Empty;
        }

        /// <summary>
        /// 实例的public接口
        /// </summary>
        public static FetionGame Instance
        {
            get
            {
                if (m_FetionGame == null)
                {
                    m_FetionGame = new FetionGame();
                }
                return m_FetionGame;
            }
        }

        /// <summary>
        /// 根据当前用户设置参数并启动游戏
        /// </summary>
        /// <param name="currentUser"></param>
        public void StartGame(WelreTia.User currentUser)
        {
            // Each field is overwritten only where this method assigns it: a gender outside the
            // three cases keeps the previous Sex, and with no web proxy the proxy and proxy user
            // fields keep earlier values.
            Credentials = currentUser.Credentials["games.fetion.com.cn"];

            //取昵称
            NickName = (string)currentUser.PersonalInfo.Nickname; 

            //设置性别
            switch (currentUser.PersonalInfo.Gender.Value)
            {
                case Gender.Male: Sex = "男"; break;//男
                case Gender.Female: Sex = "女"; break;//女
                case Gender.Confidential: Sex = "保密"; break;//保密
            }

            //设置代理参数
            if (ConnectionFactory.WebProxy != null)
            {
                ProxyIp = GetProxyHost(ConnectionFactory.WebProxy);
                ProxyPort = GetProxyPort(ConnectionFactory.WebProxy).ToString();
                System.Net.NetworkCredential nc = ConnectionFactory.WebProxy.Credentials as System.Net.NetworkCredential;
                if (nc != null)
                {
                    UserName = nc.UserName;
                    Password = nc.Password;
                }
            }

            StartGame();
        }

        /// <summary>
        /// Takes the host from the proxy's Address when it is a System.Net.WebProxy, otherwise from
        /// IeConfig.ReadIeHttpProxySetting, and returns an empty string when neither gives one.
        /// </summary>
        private string GetProxyHost(System.Net.IWebProxy webProxy)
        {
            if (webProxy == null)
            {
                return string.Empty;
            }
            if (webProxy is System.Net.WebProxy)
            {
                return ((System.Net.WebProxy)webProxy).Address.Host;
            }
            string ip;
            int? port;
            if (IeConfig.ReadIeHttpProxySetting(out ip, out port))
            {
                return ip;
            }
            return string.Empty;
        }

        /// <summary>
        /// Follows the same order as GetProxyHost and falls back to 80 when there is no proxy or no
        /// setting could be read.
        /// </summary>
        private int GetProxyPort(System.Net.IWebProxy webProxy)
        {
            if (webProxy == null)
            {
                return 80;
            }
            if (webProxy is System.Net.WebProxy)
            {
                return ((System.Net.WebProxy)webProxy).Address.Port;
            }
            string ip;
            int? port;
            if (IeConfig.ReadIeHttpProxySetting(out ip, out port))
            {
                return port.Value;
            }
            return 80;
        }

        private void StartGame()
        {
            try
            {
                // Surrounding quotes are trimmed from the path before it is quoted again, so a
                // registry value that is already quoted is not quoted twice. Launch errors are
                // logged, not thrown.
                ShellHelper.WinExec(string.Format("\"{0}\" {1}", GameExePath.Trim('"'), GameParam), 1);
                ClientLogger.WriteGeneral(string.Format("Start FetionGame Cmd:{0}", GameExePath));
            }
            catch (System.Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 供外部调用时设置参数使用
        /// </summary>
        public void StartGame(string credentials, string nickname, string sex, string proxyip, string proxyport, string username, string password)
        {
            // The parameters are stored first because GameParam reads the fields when the command
            // line is built.
            SetParam(credentials, nickname, sex, proxyip, proxyport, username, password);
            StartGame();
        }

        /// <summary>
        /// 设置启动游戏所需要的参数
        /// </summary>
        private void SetParam(string credentials, string nickname, string sex, string proxyip, string proxyport, string username, string password)
        {
            m_Credentials = credentials;
            m_Nickname = nickname;
            m_Sex = sex;
            m_Proxyip = proxyip;
            m_Proxyport = proxyport;
            m_Username = username;
            m_Password = password;
        }

        /// <summary>
        /// 返回游戏执行文件的路径
        /// </summary>
        private string GameExePath
        {
            get
            {
                // The default under the startup folder is used unless a LocalMachine registry
                // value names a non-empty path; any registry error is logged and the default kept.
                string path = ZenmevioPathInfo.StartupPath + "\\FetionGame\\FetionGame.exe";
                try
                {
                    const string key = "FetionGamePath";
                    RegistryKey fetionKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\MeltaTo\\Fetion\\");
                    if (fetionKey != null)
                    {
                        object value = fetionKey.GetValue(key);
                        if (value != null && !string.IsNullOrEmpty(value.ToString()))
                        {
                            path = value.ToString();
                        }
                        fetionKey.Close();
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
                return path;
            }
        }

        /// <summary>
        /// 参数只要按照顺序去处理就不会出现大的问题
        /// </summary>
        private string GameParam
        {
            get
            {
                // Seven escaped fields in a fixed order joined by '|'. With no proxy data the last
                // four are empty, e.g. c|nick|男||||.
                return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}",
                    TranslateParam(m_Credentials),
                    TranslateParam(m_Nickname),
                    TranslateParam(m_Sex),
                    TranslateParam(m_Proxyip),
                    TranslateParam(m_Proxyport),
                    TranslateParam(m_Username),
                    TranslateParam(m_Password));
            }
        }

        /// <summary>
        /// 替换特定的字符
        /// </summary>
        private string TranslateParam(string input)
        {
            // Backslashes are doubled before pipes are escaped; in the other order the backslash
            // added before each pipe would itself be doubled. Example: a|b\c becomes a\|b\\c.
            string output = input.Replace(@"\", @"\\");
            output = output.Replace(@"|", @"\|");

            return output;
        }

        #endregion

        #region 属性

        /// <summary>
        /// Write-only setters used by StartGame(User); the other StartGame overload fills the
        /// fields through SetParam.
        /// </summary>
        private string Credentials
        {
            set { m_Credentials = value; }
        }

        private string NickName
        {
            set { m_Nickname = value; }
        }

        private string Sex
        {
            set { m_Sex = value; }
        }

        private string ProxyIp
        {
            set { m_Proxyip = value; }
        }

        private string ProxyPort
        {
            set { m_Proxyport = value; }
        }

        private string UserName
        {
            set { m_Username = value; }
        }

        private string Password
        {
            set { m_Password = value; }
        }

        #endregion
    }
}
