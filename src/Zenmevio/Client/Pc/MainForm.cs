/*
 * Runs the main window's startup, load, close and pre-login configuration. The constructor
 * registers window messages and hands an emoticon-pack path or chat-link arguments to an already
 * running instance, which it detects through a named event, before exiting. Otherwise it installs
 * exception handlers, sets up the logger, applies command-line switches and builds the UI, skin
 * and saved window settings. OnLoad makes the window and tray icon visible, then DoAfterLoaded
 * registers the connection manager, queues a thread-pool request for server-supplied URLs and
 * hooks timers and system sensors. OnClosed saves the window settings and unhooks those
 * subscriptions.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Security.Cryptography;
using Microsoft.Win32;
using Zenmevio.Client.Pc.BizControls;

using Zenmevio.Client.Base;
using Zenmevio.Client.Logger;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.CommLayer;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Pc.EFormControl;
using Zenmevio.Client.Utils.Win32;
using WelreTia;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.IMForm;
using Zenmevio.Utils;
using WelreTia.ConversationFilter;
using Zenmevio.Client.Pc.AddressBook;
using Zenmevio.Client.Pc.SOLDETIA;
namespace Zenmevio.Client.Pc
{
	public partial class MainForm : EForm, IFrameworkWindow
	{
        #region Manager Names
        /// <summary>
        /// Plain string literals naming each manager. The text, not the constant's name, is the
        /// key, and several values differ from their constant names (CN_AccountManager is
        /// "UserAccountManager").
        /// </summary>
        public const string CN_ConnectionManager = "ConnectionManager";
		public const string CN_AccountManager = "UserAccountManager";
		public const string CN_ContactManager = "ContactManager";
		public const string CN_ConversationManager = "ConversationManager";
		public const string CN_HistoryManager = "HistoryManager";
		public const string CN_UnifiedMessageBox = "UnifiedMessageBox";
		public const string CN_OptionsManager = "OptionsManager";
		public const string CN_ChannelManager = "ChannelManager";
        public const string CN_MessageHistoryManager = "MessageHistoryManager";
        public const string CN_IVRManager = "IVRManager";
		#region Add IFrameworkWindow's new manager
		public const string CN_AdBar = "AdBar";
		public const string CN_Logger = "Logger";
		public const string CN_ImportExportManager = "ImportExportManager";
		public const string CN_PersonalGroupManager = "PersonalGroupManager";
		#endregion

		#endregion

        #region Hot Key
	    /// <summary>
	    /// Identifiers for the three hot keys. They must stay distinct so each registration can be
	    /// told apart.
	    /// </summary>
	    public const int HotKeyId = 0x0000;
		public const int HotKeyBossId = 0x0001;
		public const int HotKeyCapture = 0x0002;
		/// <summary>
		/// Parsed by TryParseLoggerArgs as ';'-separated Key=Value pairs. Category is a digit
		/// string with one position per log category: "11001" turns on connection, login and
		/// live-update logging and turns off SIP and business logging.
		/// </summary>
		private const string DefaultLoggerArgs = "Folder=%AppData%\\Fetion\\Log;Type=1;HisLen=9;Threshold=10;Category=11001";
		#endregion
     
		#region Private Fields
        bool ChangeOnScreenSaverFlag = false;
		public bool isExit = false;
		private OptionsForm _frmOptions = null;
		private bool setAvataMain = false;
		
		private const int ShowAdHeight = 400;
		private const int ShowUserInfoHeight = 300;
		private IAdBar _adBar = null;
		public bool _disableHotKey = false;
      
		/// <summary>
		/// Hot key values start at zero (uint.MinValue) until a hot key is loaded.
		/// </summary>
		private uint _hotKey = uint.MinValue;
		private uint _hotKeyBoss = uint.MinValue;
		private uint _hotKeyCapture = uint.MinValue;

		/// <summary>
		/// Named event owned by this process. Keeping it open keeps the name alive, so later
		/// processes find it already created. ExistFetionInstance closes and replaces it on each
		/// call.
		/// </summary>
		private System.Threading.EventWaitHandle _evSingleton = null; 
		private BListControlToolbar _ListControlToolBar;
        private SystemInfoWnd sysInfoWnd = null;
		#region [====MessageBox====]
		private ZenmevioMessageBox _msgWaringWhenExit;
		private ZenmevioMessageBox _msgWaringWhenLogout;

		#endregion
        // added for hook all windows message
        private bool _hadLogined = false;
		/// <summary>
		/// Registered window message id, zero until the constructor registers it.
		/// ExistFetionInstance broadcasts it when another instance already holds the named event.
		/// </summary>
		private int WM_FETIONSTARTED = 0;
		private ZenmevioMessageBox _msgBox;
		/// <summary>
		/// Set when an emoticon pack arrives and no instance is running. OnLoad then asks the user
		/// to sign in, and DoAfterLoaded raises the extra login event.
		/// </summary>
		private bool _loginCheck = false;
        /// <summary>
        /// Set by the "-t" switch when the latest account auto-logs in. OnShown reads it to keep
        /// the window minimized.
        /// </summary>
        private bool minimizeMainForm = false;
		/// <summary>
		/// Written on a thread-pool thread by GetUrlBeforeLoginInThread.
		/// </summary>
		private string _liveupdateUrl = null;
		/// <summary>
		/// Captured on the first login and used by both the session-notification register and
		/// unregister calls. It stays default until then.
		/// </summary>
		HandleRef CurHandleRef;
		private bool _duringCapture = false;
        private FilterManager _filter;
		#region Managers

		private IUserAccountManager _mgrAccount = null;        
		private IContactManager _mgrContact = null;
		private IConversationManager _mgrConversation = null;
		private IMessageHistoryManager _mgrMessageHistory = null;
		private IUnifiedMessageBox _unifiedMessageBox = null;
        private IPersistentManager _mgrPersistent = null;
		private IOptionsManager _mgrOptions = null;
		private GroupOptionsManager _mgrGroupOptions = null;
		private IChannelManager _mgrChannel = null;
        private IIVRManager _mgrIVRManager = null;		
		private IImportExportManager _mgrImportExportManager = null;
		private AddressBookControlManager _mgrAddressBookManager = null;
        private SystemMessageManager _mgrSysMsg = null;
		private  IPersonalGroupManager _mgrPersonalGroup = null;
		//new managers or components
        private MiniPageManager _miniPageManager;
        private ColorRingManager _colorRingManager;
        private ValidateManager _validateManager;
	
		#region Add IFrameworkWindow's new manager
		private string _mainAppPath;
		#endregion
		#endregion	

		private volatile bool ChannelEventAttached;
		private bool isActiving;
		private AxAvatarLib.AxAvatarX avatarMain;
		private System.ComponentModel.IContainer components;
		private NotifyIcon trayIcon;
		private System.Windows.Forms.Timer timerMain;
		private System.Windows.Forms.Panel panel1;
		private BDisplayNameAndOnlineStatus ctlNickname;
		private BDisplayPersonalMessage ctlMoodPhrase;
		private System.Windows.Forms.Panel panel2;
		private menu_widget cmStatus;
		private menu_widget cmMoodPhrases;
		private menu_widget menuMain;
		private menu_widget _helpMenu;
		private menu_widget _portraitDropDownMenu;
		private menu_widget _changeColorMenu;
		private menu_widget _ChannelPanelMenu;
		private ToolStripMenuItem miOperation;
		private ToolStripMenuItem miToolsOptions;
		private ToolStripMenuItem _miMobilemail;
		private menu_radioitem _miMessageBySms;
		private menu_radioitem _miMessageNotBySms;
		private ToolStripMenuItem miSignOut;
		private volatile bool _suspended;
		private int WM_TASKBARCREATED;
		private AutoResetEvent SuspendAre;
		/// <summary>
		/// Screen-lock sensor callback. OnClosed unsubscribes it and nulls it under a lock.
		/// </summary>
		private Zenmevio.Client.Utils.sensmon.sensmon.sens_simple_notify_proc_type m_sens_lock_proc;
		private ChannelItem _webBusinessChannel;
		private MainForm _main_form;
		private ElementButton _close_button;
		private ElementButton _minimize_button;
		private ElementButton _help_button;
		private ElementButton _title_menu_button;
		private ElementButton _UI_mgr_button;
		private ElementButton _portrait_button;
		private ElementButton _menu_button;
		private ElementButton _add_button;
		private ElementButton _direct_sms_button;
		private ElementButton _option_button;
		private ElementButton _message_button;
		private ElementButton mScheduleSmsWizardButton;
		private ElementButton _chat_button;
		private ElementButton _sms_button;
		private ElementButton _mms_button;
		private ElementButton _phone_chat_button;
		private ElementButton _vipMember_button;
		private ElementButton _scrollup_button;
		private ElementButton _scrolldown_button;
		private ElementPushButton _group_push_button;
		private ElementPushButton _contact_push_button;
		private ElementPushButton _addressBook_push_button;
		private ElementPushButton _chanel_tab_name;
		private ElementSwitchButton _portrait_dropdown_buttons;
		private AdvPanel _adv_panel;
		private GroupPanel _group_panel;
		private ChanelPanel _chanel_panel;
		private ElementPanel _back_panel;
		private ElementPushButton _friend_button;
		private ElementButton _weather_button;
		private ElementStatic _title_caption;
		private ElementButton _status_link;
		private ElementButton _chg_color_button;
		private ElementPanel _log_panel;
		private ElementButton _scrollLeftBtn;
		private ElementButton _scrollRightBtn;
		private PersonalToolPanel _personalToolPanel;
		private PersonalToolPanelButton _regist_mail_button;
		private PersonalToolPanelButton _mail_button;
		private PersonalToolPanelButton _feikeBtn;
		private PersonalToolPanelButton _minipageBtn;
		private PersonalToolPanelButton _vip_button;
		private PersonalToolPanelButton _chg_sip_no;
		private PersonalToolPanelButton _game_button;
		private SOLDETIAControl _soldetiaPanel;
		private bool bWeatherEnter;
		private bool _oldVisible;
		private ChangeColorForm _changeColorDialog;
		private WeatherReportForm _weatherReportDialog;
		#endregion

		#region Properties
		public bool EnableShow
		{
			get
			{
				return enableShow;
			}
		}

		/// <summary>
		/// Built on first access and docked to the bottom. Later reads return the same instance.
		/// </summary>
		public IAdBar AdBar
		{
			get
			{
				if (_adBar == null)
				{
					_adBar = new AdBarImp(this);
					_adBar.Bar.Dock = DockStyle.Bottom;
				}
				return _adBar;
			}
		}

		/// <summary>
		/// Null while the account manager has not been created, so callers must check it before
		/// dereferencing.
		/// </summary>
		internal WelreTia.User CurrentUser
		{
			get
			{
				if (_mgrAccount == null)
				{
					return null;
				}
				return _mgrAccount.CurrentUser;
			}
		}

		/// <summary>
		/// Rebuilt whenever the field is null or the form was disposed. The FormClosed handler
		/// nulls the field so a closed form is never reused.
		/// </summary>
		private OptionsForm InnerOptionsForm
		{
			get
			{
				if (_frmOptions == null || _frmOptions.IsDisposed)
				{
					_frmOptions = new OptionsForm(this);
					_frmOptions.FormClosed += new FormClosedEventHandler(_frmOptions_FormClosed);
				}
				return _frmOptions;
			}
		}

		/// <summary>
		/// Lazily built and rebuilt after disposal, so each warning box can be shown again after
		/// being closed.
		/// </summary>
		internal ZenmevioMessageBox MsgWarningWhenExit
		{
			get
			{
				if (_msgWaringWhenExit == null || _msgWaringWhenExit.IsDisposed)
				{
					_msgWaringWhenExit = new ZenmevioMessageBox(this, StringTable.Conversation.MsgWarnWhenExit, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				}
				return _msgWaringWhenExit;
			}
		}

		internal ZenmevioMessageBox MsgWarningWhenLogout
		{
			get
			{
				if (_msgWaringWhenLogout == null || _msgWaringWhenLogout.IsDisposed)
				{
					_msgWaringWhenLogout = new ZenmevioMessageBox(this, StringTable.Conversation.MsgWarnWhenLogOut, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				}
				return _msgWaringWhenLogout;
			}
		}

		private void _frmOptions_FormClosed(object sender, FormClosedEventArgs e)
		{
			_frmOptions = null;
		}

		private bool _loaded;

		/// <summary>
		/// The setter is one-way. Only the first transition to true runs the setup, and setting
		/// false never undoes it. ShowInTaskbar is changed before Handle is read because that
		/// change can recreate the window handle, so CurHandleRef refers to the current handle.
		/// UseStikerEffect is recomputed on every set and is true only when a current user exists,
		/// window anchoring is enabled, and a login has happened.
		/// </summary>
		public bool HadLogined
		{
			get
			{
				return _hadLogined;
			}
			set
			{
				if (!_hadLogined && value)
				{
					_hadLogined = true;
					this.ShowInTaskbar = false;
					CurHandleRef = new HandleRef(this, this.Handle);
					RegWndMsg();
					TryLoadHotKey();
				}
				this.UseStikerEffect = StickyWindowHelper.CurrentUser != null
					&& StickyWindowHelper.CurrentUser.Configuration.UserSetting.MainWindowSetting.WindowsAnchor
					&& _hadLogined;
			}
		}

		public void UpdateMainFormUseStikerEffect(bool useStikerEffect)
		{
			this.UseStikerEffect = useStikerEffect;
		}
		#endregion

        #region construct

		/// <summary>
		/// Delegates with an empty argument array, so no pack import, chat link or tray switch
		/// applies.
		/// </summary>
		public MainForm():this(new string[0])
		{			
		}
        private bool enableShow = true;

        private string avataInvalid = "AVAERR_INVALID";

        private object _syncObjSensor = new object();

        private string WebBusinessHallKeyWord = "网上营业厅";

        public MainForm(string[] args)
		{
			#region Win32 Message
			// Register wnd messages after enviroment is properly setup
			ImportPackHelper.WM_Fetion_ImportEmoticonPack = (int)NativeMethods.RegisterWindowMessage(
				"IMPORTEMOTICONPACKMESSAGE");
			#endregion Win32 Message

			#region   DealWithImportPack

			// Null or empty when the arguments carry no emoticon pack.
			string packPath = ImportPackHelper.TryParseImportEmoticonPackPath(args);
			if (!string.IsNullOrEmpty(packPath))
			{
				// Called with false, so it creates the named event without broadcasting. If this
				// is the first process, it now owns the name.
				bool existFetionInstance = this.ExistFetionInstance(false);

				// Delay to invoke login UI
				if (!existFetionInstance)
				{
					// No running instance exists, so the import waits for a login. The window
					// stays hidden and the flag drives the prompt in OnLoad.
					this._loginCheck = true;
					this.Visible = false;
				}
				// Only a process that found an existing instance exits after a successful send.
				// The first instance continues and keeps the path for its own import.
				if (ImportPackHelper.TrySendImportEmoticonPackMessage(packPath, this.Handle))
				{
					// Exit instance which is sending import message
					if (existFetionInstance)
					{
						Environment.Exit(0);
					}
				}

				ImportPackHelper.PackPath = packPath;
			}

			#endregion
			#region start tags
			WM_FETIONSTARTED = (int)NativeMethods.RegisterWindowMessage("FetionStarted");
			#endregion
            CallMeHelper.WM_FETION_CALLME = (int)NativeMethods.RegisterWindowMessage("FetionCallMeMessage");
            #region APPSTART parameter dealwith
            bool appstarted = IsStartParameter(args);
            #endregion
            #region this instance is the second instance?
            // TryCheckSingleton recreates the named event. A second instance started with
            // "-Appstart" exits without forwarding anything, and any other second instance
            // forwards its arguments as a call-me message first.
            if (TryCheckSingleton())
            {
                #region CallMe
                if (!appstarted)
                {
                    CallMeHelper.TrySendCallMeMessage(args, this.Handle);
                }
                #endregion
                Environment.Exit(0);
                return;
            }
            #endregion
            #region CallMe
            else if (ExistFetionInstance(false) && (!appstarted) && IsCallMe(args))
            {
                CallMeHelper.TrySendCallMeMessage(args, this.Handle);
                Environment.Exit(0);
                return;
            }
            #endregion
            // Exception handlers are attached first so the later steps report through them.
            // InitLogger must run before ParseArgs because logger switches are applied to the
            // ClientLogger.Logger it installs. Any failure shows the message and exits the
            // application.
            try
			{
				HandleExceptions();
				InitLogger();
				ParseArgs(args);
				InitializeComponent();
                CreateFetionShowMain();
				this.Text = AppDictionary.CurrentClientName;
				this.trayIcon.Visible = false;
				this.trayIcon.Icon = ZenmevioTrayIcons.OffLine;
				this.trayIcon.Visible = false;
				this.Icon = ZenmevioIcons.Logo;
				FuncDispatcher.SetMainWindow(this);
				#region Build MainMenu
				BuildMainMenu();
				#endregion
				InitUiComponents();
                CallMe.InitCallMe(this);


                // Arguments are offered one by one, and the loop stops at the first one for which
                // ParseCallMeParams returns 0.
                if (args.Length >= 1 && !appstarted)
                {
                    foreach (string arg in args)
                        if (CallMe.ParseCallMeParams(arg) == 0)
                            break;
                }

				InitMainUIForm(this);
				DoLocalization();
				RearrangeUiElements();
				// The skin is applied before the saved window settings, so those settings are
				// applied on top of it.
				TryLoadDefaultSkin();
				
				TryLoadWindowsSetting(this);
                if (!CurrentUser.Configuration.UserSetting.MainWindowSetting.AutoPopup)
                    this.WindowState = FormWindowState.Minimized;
			  
				ZenmevioHelp.HelpPage = FixedClientSetting.Instance.HelpPage;

				this.minimizeMainForm = false;
				// "-t" is honoured only when the latest account auto-logs in. Without that, the
				// window keeps the AutoPopup-based state.
				foreach (string para in args)
					#region deal with TrayState
					if (para == "-t" && UserAccounts.LatestAccountAutoLogin)
					{  // tray state		
						this.WindowState = FormWindowState.Minimized;
						this.minimizeMainForm = true;
						break;
					}
				#endregion
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
				ShellHelper.ApplicationExit();
			}
		}

        /// <summary>
        /// True only for exactly one argument equal to "-Appstart", compared case-sensitively.
        /// "/Appstart", "-appstart" or "-Appstart x" all give false.
        /// </summary>
        private bool IsStartParameter(string[] args)
        {
            if (args.Length == 1)
            {
                string param = args[0];
                if (param.Length > 1)
                {
                    if (param[0] == '-' || param[0] == '/')
                    {
                        if (param == "-Appstart")
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Case-sensitive substring test over every argument. An empty array gives false.
        /// </summary>
        private bool IsCallMe(string[] args)
        {
            if (args.Length > 0)
            {
                bool call = false;
                for (int i = 0; i < args.Length; i++)
                {
                    if (args[i].IndexOf("fetion:chat") != -1)
                    {
                        call = true;
                    }
                }
                return call;
            }
            return false;
        }
        /// <summary>
        /// Runs after the first show. A tray start or disabled AutoPopup minimizes the window and
        /// removes its caption, and the taskbar entry appears only when the latest account
        /// auto-logs in.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (this.minimizeMainForm || !CurrentUser.Configuration.UserSetting.MainWindowSetting.AutoPopup)
            {
                this.WindowState = FormWindowState.Minimized;
                this.RemoveCaption();
                this.ShowInTaskbar = UserAccounts.LatestAccountAutoLogin;
            }
        }

		/// <summary>
		/// Hides the tray icon together with the window.
		/// </summary>
		public void HideMainWindow()
        {
            this.trayIcon.Visible = false;
            this.MainWindow.Hide();
        }

        public void ShowMiniPage()
        {
            _miniPageManager.Show();
        }

        public void ShowColorRing(string friendName, string sid)
        {
            _colorRingManager.Show(friendName, sid);
        }

        /// <summary>
        /// 检查是否需要展现现有的实例
        /// </summary>
        /// <returns>true: 需要</returns>
        private bool TryCheckSingleton()
        {
            try
            {
                // With single-instance mode off, the named event is not touched and every process
                // runs on its own. Any exception is treated as "no instance".
                if (!WelreTia.Configuration.FixedClientSetting.SingleInstance)
                {
                    return false;
                }
                else
                {
                    return this.ExistFetionInstance(true);
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

		/// <summary>
		/// Broadcasting form of the check.
		/// </summary>
		private bool ExistFetionInstance()
		{
			return ExistFetionInstance(true);
		}

		/// <summary>
		/// The event lives in the per-session Local\ namespace. isMyEvCreated is false when another
		/// process already holds the name. Any exception returns false, so failure counts as "first
		/// instance".
		/// </summary>
		private bool ExistFetionInstance(bool sendMsg)
		{
			try
			{
				// The previous handle is closed first, so when this process was the only holder
				// the event disappears, and the new create correctly reports that this process
				// created it.
				if (this._evSingleton != null)
				{
					this._evSingleton.Close();
					this._evSingleton = null;
				}

				bool isMyEvCreated = false;
				this._evSingleton = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset, @"Local\FetionInstance", out isMyEvCreated);

				if (!isMyEvCreated)
				{
					if (sendMsg)
					{
						InnerWin32.PostMessage(InnerWin32.HWND_BROADCAST, WM_FETIONSTARTED, 0, 0);
					}
				}

				return !isMyEvCreated;
			}
			catch (System.Exception)
			{				
				return false;
			}
		}

		private void TryWaitSingletonSingal()
		{
			try
			{
				System.Threading.EventWaitHandle myEvent = this._evSingleton;
			}
			catch 
			{
			}
		}
        #endregion
        #region Loader

        /// <summary>
        /// Trys to load ThemeManager and apply the theme.
        /// </summary>
		private void TryLoadDefaultSkin()
		{
			// EFormWindow must be set before ApplyTheme so the theme targets this form. Padding is
			// given in left, top, right, bottom order.
			ThemeManagerTemp.EFormWindow = this;
			ThemeManagerTemp.ApplyTheme(Zenmevio.Client.Pc.Theme.ThemeManager.DefaultThemeName);
			this.Clear();
			this.Padding = new Padding(4, 27, 4, 43);
		}

		/// <summary>
		/// The inner catch swallows load failures, and the finally still makes the tray icon and
		/// window visible. DoAfterLoaded is then called directly and always runs after a load.
		/// </summary>
		protected override void OnLoad(System.EventArgs e)
		{			
			// Mono raises Load again when a property change (ShowInTaskbar at the first sign-in)
			// recreates the handle; the window loads once, as on Windows
			if (_loaded)
			{
				return;
			}
			_loaded = true;
			try
			{
				try
				{
					base.OnLoad(e);
					this.SizeChanged += new EventHandler(MainForm_SizeChanged);
					this.Activated += new EventHandler(MainForm_Activated);
					this.SwitchMainWindow(false);
					TryLoadWindowsSetting(this);
					#region Loca Import Data
					//during import pack
					if (_loginCheck)
					{
						// Declining ends the process with the pack not imported. Accepting starts
						// the import, which is meant to run after a sign-in.
						_msgBox = new ZenmevioMessageBox(this, "登录飞信后，才能使用此功能。\r\n是否立即登录并继续添加自定义表情？", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
						_msgBox.Text = "添加自定义表情";
						_msgBox.StartPosition = FormStartPosition.CenterScreen;
						DialogResult res = _msgBox.ShowDialog();
						_msgBox.Close();
						_msgBox = null;
						if (res != DialogResult.Yes)
						{
							Environment.Exit(0);
						}
						else
						{
							ImportPack.GetInstance(this).Import();
						}
					}
					#endregion
				}
				catch
				{
				}
			}
			finally
			{
				this.trayIcon.Visible = true;
				this.Visible = true;
			}            
			DoAfterLoaded(this, e);
		}

        /// <summary>
        /// Assumes the account manager exists and its entry point is an EntryPointControl. It
        /// repaints the progress bar on activation while it is shown.
        /// </summary>
        private void MainForm_Activated(object sender, EventArgs e)
        {
            EntryPointControl entryPointControl= (EntryPointControl)_mgrAccount.EntryPointControl;
            if (_mgrAccount.EntryPointControl.Visible && entryPointControl.ProcessBarBox.Visible)
            {
                entryPointControl.ProcessBarBox.Invalidate();
            }
        }
		/// <summary>
		/// Settings are saved before the sensors and notifications are torn down. Every error is
		/// swallowed so base.OnClosed always runs.
		/// </summary>
		protected override void OnClosed(System.EventArgs e)
		{
			try
			{
				#region Windows系统设置保存
                SaveMainFormSetting(this);  // 保存窗口设置                
				#endregion
				CurrentUser.Presence.DisposeSensors();
				this.UnRegWndMsg();
				#region 注销Sensor事件
				if (this.m_sens_lock_proc != null)
				{
					// Rechecks for null after taking the lock so a second caller does not
					// unsubscribe twice.
					lock (this.m_sens_lock_proc)
					{
						if (this.m_sens_lock_proc != null)
						{
							Zenmevio.Client.Utils.sensmon.sensmon.simple_unsubscribe(Zenmevio.Client.Utils.sensmon.sensmon.event_id.SENS_EVENT_LOCK, this.m_sens_lock_proc);
							this.m_sens_lock_proc = null;
						}
					}
				}
				#endregion
				if (this.avatarMain != null)
				{
					this.avatarMain.GetLastAvaError -= new AxAvatarLib._DAvatarXEvents_GetLastAvaErrorEventHandler(this.avatarMain_GetLastAvaError);
					this.avatarMain.SetExitDialog(0);
				}
			}
			catch
			{
			}

			base.OnClosed(e);
		}

        /// <summary>
        /// Removes itself from GlobalTimer first so that, if it was registered there, it runs only
        /// once. The connection manager is registered only when none exists yet. Failures are
        /// handled and the form is closed.
        /// </summary>
        private void DoAfterLoaded(object sender, EventArgs e)
		{
			try
			{
				GlobalTimer.Unregister(new EventHandler(DoAfterLoaded));
                if (!ConnectionFactory.HasRegisteredConnectionManager())
                {
                    IConnectionManager connection = new ConnectionManagerImp(CurrentUser);
                    ConnectionFactory.RegisterConnectionManager(connection);
                }
                #region LiveUpdate
				// Returns at once; the request runs on the thread pool.
				this.GetUrlBeforeLogin();
                #endregion

                // Starts the periodic tray-icon tick with an interval argument of 5.
                GlobalTimer.Register(new EventHandler(TrayIcon_TimerTick), 5);

                this.RegisterTaskbarCreatedMessage();

                // Failure to register the sensor monitor only warns, and loading continues.
                if (!Zenmevio.Client.Utils.sensmon.sensmon.try_register())
                {
                    this.UnifiedMessageBox.ShowWarning(this, StringTable.Framework.MsgFailedRegSensMon);
                }

                if (!Zenmevio.Client.Utils.EnvHelper.DynamicGifCtlRegistered)
                {
                    this.UnifiedMessageBox.ShowWarning(this, StringTable.Framework.MsgFailedRegDynamicGifCtl);
                }
				if (!EnvHelper.AvatarxCtlRegistered)
				{
					ClientLogger.WriteGeneral("注册AVATAR控件失败");
				}
				
				// The login-request event is raised only for a pending emoticon pack, after the im
				// event.
				FuncDispatcher.OnEventHandler(this, this.im, EventArgs.Empty);
				// An emoticon pack that waits for the login asks the sign-in screen to log in.
				if (this._loginCheck)
				{
					FuncDispatcher.OnEventHandler(this, this.io, EventArgs.Empty);
				}
            }
			catch (Exception exc)
			{
				UiErrorHelper.HandExceptionSafely(this, exc);
				this.Close();
			}
		}
        #endregion

		#region Liveupdate
		/// <summary>
		/// Sends a request to navigateserver and retrives the URL used by liveupdate
		/// </summary>
		/// <param name="state"></param>
		private void GetUrlBeforeLoginInThread(object state)
		{
			// Runs on a thread-pool thread. A non-empty debug URL wins and the server's
			// pc-live-update value is then ignored. Any exception is logged and LiveUpdate is not
			// created.
			try
			{
				_liveupdateUrl = (FixedClientSetting.Instance.Debug_LiveupdateUrl ?? string.Empty).Trim();

				HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(
					FixedClientSetting.Instance.NavigatorServerUri, this._mgrAccount.CurrentUser, true, false);
                
				#region build request xml file
				using (Stream reqStream = request.GetRequestStream())
				{
					// The request body is a config element holding client (type, version,
					// platform) and client-config (version 0) elements, encoded as ASCII. Flush
					// pushes the buffered XML into the stream before the using block disposes it.
					XmlTextWriter writer = new XmlTextWriter(reqStream, Encoding.ASCII);
					writer.WriteStartElement("config");
					
                    writer.WriteStartElement("client");
					writer.WriteAttributeString("type", "PC");
					writer.WriteAttributeString("version", WelreTia.Configuration.FixedClientSetting.Version);
					writer.WriteAttributeString("platform", EnvHelper.GetOsString());
					writer.WriteEndElement();

					writer.WriteStartElement("client-config");
					writer.WriteAttributeString("version", "0");
					writer.WriteEndElement();
					
					writer.WriteEndElement();
					writer.Flush();
				}
				#endregion
              
				#region get response and set liveupdateUrl
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					using (Stream stream = response.GetResponseStream())
					{
						XmlDocument dom = new XmlDocument();
						// A null resolver stops the parser from fetching external resources named
						// in the response.
						dom.XmlResolver = null;
						dom.Load(stream);

						if (string.IsNullOrEmpty(_liveupdateUrl))
						{
							XmlNode node = dom.SelectSingleNode("config/client/pc-live-update");
							if (node != null)
							{
								// A pc-live-update node without a value attribute throws here, and
								// the outer catch then skips LiveUpdate.Create. The mobile-no-dist
								// lookup below has its own try, so a malformed item there is
								// ignored instead.
								_liveupdateUrl = node.Attributes["value"].Value;
							}
						}
                        //获取手机号分配归属地
                        XmlNode nodemobileNoDist = dom.SelectSingleNode("config/client-config/item[@key='mobile-no-dist']");
                        if (nodemobileNoDist != null)
                        {
                            try
                            {
                                ZenmevioHelper.MobileNoDist = nodemobileNoDist.Attributes["value"].Value;//查看手机号码归属
                            }
                            catch { }
                        }
						//获取登录前找回密码的URL
						XmlNode nodeGet_Pwd_Url = dom.SelectSingleNode("config/client-config/item[@key='get-pwd-url']");

						if (nodeGet_Pwd_Url != null)
						{
							ClientLogger.WriteGeneral("开始获取登录前的找回密码URL:" + this._mgrAccount.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlGetPwdBeforLogin);
							// Only the account manager's current user is updated. The values are
							// logged before and after the change.
							this._mgrAccount.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlGetPwdBeforLogin = nodeGet_Pwd_Url.Attributes["value"].Value;
							ClientLogger.WriteGeneral("获取成功，找回密码的URL:" + this._mgrAccount.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlGetPwdBeforLogin);
						}

						//获得非CM注册的URL
						XmlNode nodeRegister_Url = dom.SelectSingleNode("config/client-config/item[@key='lite-user-register-url']");

						if (nodeRegister_Url != null)
						{
							ClientLogger.WriteGeneral("开始获取注册非CM的URL:" + this._mgrAccount.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlLiterUserRegisterBeforLogin);
							this._mgrAccount.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlLiterUserRegisterBeforLogin = nodeRegister_Url.Attributes["value"].Value;
							ClientLogger.WriteGeneral("获取成功，注册非CM的URL:" + this._mgrAccount.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlLiterUserRegisterBeforLogin);
						}
					}
				}
				#endregion

				if (!_liveupdateUrl.EndsWith("/"))
				{
					_liveupdateUrl += "/";
				}

				LiveUpdate.Create(this, _liveupdateUrl);
			}
			catch (System.Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}

		private void GetUrlBeforeLogin()
		{
			System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(GetUrlBeforeLoginInThread));
		}
		#endregion

		#region Hook Message for Session Change
		/// <summary>
		/// Subscribes this window to session-change notifications for the current session only.
		/// Called once from HadLogined, after CurHandleRef is captured. Errors are ignored.
		/// </summary>
		private void RegWndMsg()
		{
			try
			{
				JNativeMethods.WTSRegisterSessionNotification(this.CurHandleRef, JNativeMethods.NOTIFY_FOR_THIS_SESSION);
			}
			catch (System.Exception) { }
		}

		/// <summary>
		/// Also called on close when no login happened and CurHandleRef is still default. Errors
		/// are ignored.
		/// </summary>
		private void UnRegWndMsg()
		{
			try
			{
				JNativeMethods.WTSUnRegisterSessionNotification(this.CurHandleRef);
			}
			catch (System.Exception) { }
		}

		#endregion 

		#region Init Manager

		#region Init Logger
        /// <summary>
        /// 解析参数，如果登入相关参数.
        /// </summary>
        /// <param name="args"></param>
		private void ParseArgs(string[] args)
		{
            // Only arguments longer than one character that start with '-' or '/' are considered,
            // with the prefix removed. For example, "/LA:Type=2" becomes "LA:Type=2". Logger
            // switches are tried before the debug switch, and anything else is ignored.
            foreach (string arg in args)
            {
                if (arg.Length > 1)
                {
                    if (arg[0] == '-' || arg[0] == '/')
                    {
                        string param = arg.Substring(1);

                        if (this.ParseLogFolderArg(param))
                        {
                        }
                        else if (this.ParseDuringDebug(param))
                        {
                        }
                    }
                }
            }
		}

        /// <summary>
        /// 日志创建响应
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
		private bool ParseLogFolderArg(string param)
		{
			// The prefix test is case-insensitive, but the value is cut from the original text, so
			// "-la:Folder=X" keeps "Folder=X" as written. A prefix with nothing after it returns
			// false and changes nothing.
			string pUpper = param.ToUpper();
			string loggerArgsStr = string.Empty;
			if (pUpper.IndexOf("LoggerArgs:".ToUpper()) == 0)
			{
				loggerArgsStr = param.Substring("LoggerArgs:".Length);
			}
			else if (pUpper.IndexOf("LA:") == 0)
			{
				loggerArgsStr = param.Substring("LA:".Length);
			}

			if (loggerArgsStr.Length > 0)
			{
                TryParseLoggerArgs(ClientLogger.Logger, loggerArgsStr);
			}


			return loggerArgsStr.Length > 0;
		}

		private bool ParseDuringDebug(string param)
		{
			string pUpper = param.ToUpper();
			// Accepts "d" or "debug" in any case.
			bool isDebugMode = (pUpper == "D" || pUpper == "DEBUG");
			if (isDebugMode)
			{
				WelreTia.Configuration.FixedClientSetting.DuringDebug = true;
			}

			return isDebugMode;
		}

		private void InitLogger()
		{
            // Configured logger arguments are applied first. Command-line logger switches parsed
            // later override them key by key.
            string argsStr = FixedClientSetting.Instance.LoggerArgs;
			ZenmevioLogger logger = new ZenmevioLogger(this);
            logger.LogHeader.AppEnv.AppName = WelreTia.Configuration.FixedClientSetting.AppName;
            logger.LogHeader.AppEnv.Version = string.Format("{0}(Build {1}) - {2}", WelreTia.Configuration.FixedClientSetting.Version, WelreTia.Configuration.FixedClientSetting.BuildDate, WelreTia.Configuration.FixedClientSetting.Branch);
            logger.IsLogException = true;
            logger.IsLogInstall = true;
            // The logger is installed before parsing so both this call and later ParseLogFolderArg
            // calls configure the same instance.
            ClientLogger.Logger = logger;
            TryParseLoggerArgs(logger, argsStr);
        }

		/// <summary>
        /// 设置LogType，以及日志类型
		/// </summary>
		/// <param name="logger"></param>
		/// <param name="argsStr"></param>
		private static void TryParseLoggerArgs(IZenmevioLogger logger, string argsStr)
		{
            try
            {
                if (string.IsNullOrEmpty(argsStr))
                {
                    // Because argsStr is replaced here, a failure while applying the defaults does
                    // not retry in the catch.
                    argsStr = DefaultLoggerArgs;
                }

                Trace.WriteLine("[jdoe] LoggerArgs: " + argsStr);

                string[] argPair = argsStr.Split(new char[] { ';' });
                foreach (string pair in argPair)
                {
                    int indexEqualMark = pair.IndexOf('=');
                    if (indexEqualMark > 0)
                    {
                        string argKey = pair.Substring(0, indexEqualMark).Trim().ToUpper();
                        string argValue = pair.Substring(indexEqualMark += 1).Trim();

                        int argNumberValue = 0;
                        switch (argKey)
                        {
                            case "FOLDER":
                                if (argValue.Length > 0)
                                {
                                    logger.LogFolder = FilePathHelper.GetPathWithEnvVar(argValue);
                                }
                                break;
                            case "TYPE":
                                if (int.TryParse(argValue, out argNumberValue))
								// 日志输出类型 0：不输出日志，1：输出日志到文件，2：输出到DebugView。缺省为1。
									logger.LogType = EnumHelper.Int32ToEnum(argNumberValue, LogType.None);
                                break;
                            case "HISLEN":
                                if (int.TryParse(argValue, out argNumberValue))
                                    logger.MaxLogNo = argNumberValue;
                                break;
                            case "THRESHOLD":
                                if (int.TryParse(argValue, out argNumberValue))
                                logger.ThresholdLevel = argNumberValue;
                                break;
                            case "CATEGORY":
                                // Positions beyond the fifth are ignored, and a shorter string
                                // leaves the remaining categories as they were. Any character
                                // other than '1' turns its category off.
                                for (int i = 0; i < argValue.Length; i++)
                                {
                                    char chr = argValue[i];
                                    switch (i)
                                    {
                                        case 0:
                                            logger.IsLogConnection = (chr == '1');
                                            break;
                                        case 1:
                                            logger.IsLogLogin = (chr == '1');
                                            break;
                                        case 2:
                                            logger.IsLogSipc = (chr == '1');
                                            break;
                                        case 3:
                                            logger.IsLogBiz = (chr == '1');
                                            break;
                                        case 4:
                                            logger.IsLogLiveUpdate = (chr == '1');
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                }

            }
            catch
            {
                // If a custom setting throws, the whole default set is applied again, so a
                // half-applied custom setting does not remain.
                if (argsStr != DefaultLoggerArgs)
                    TryParseLoggerArgs(logger, DefaultLoggerArgs);
            }
        }
        #endregion
        #region Exception Handle
		/// <summary>
		/// Attached at the start of the constructor so failures in the remaining initialization
		/// reach these handlers.
		/// </summary>
		private void HandleExceptions()
		{
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);//主线程异常处理
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);//子线程异常处理
		}
        #endregion
		#endregion
		#region Localization

		private void DoLocalization()
		{
			// Resets the title to the client name, the same value the constructor set earlier.
			this.Text = AppDictionary.CurrentClientName;
		}

		#endregion
	}
}
