using System;
using System.Collections.Generic;
using System.Xml;
using Zenmevio.Utils;
using Zenmevio.Common;
using Zenmevio.Base.Sipc;
using System.Xml.XPath;
using Zenmevio.Client;
using Zenmevio.Client.Base;
using System.IO;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using WelreTia.Blog;
using WelreTia.Caps;
using WelreTia.CustomEmotion;
using WelreTia.History;

namespace WelreTia
{
    /// <summary>
    /// 当前登录用户对象
    /// </summary>
    public partial class User : AsyncBizOperation
    {
        /// <summary>
        /// Domain of the SIPC service; it names the request line until the sign-in reply gives the
        /// user's URI.
        /// </summary>
        public const string DefaultDomain = "im.example";

        /// <summary>
        /// Seconds to wait for a synchronous SIPC reply, the same as the connection's own timeout.
        /// </summary>
        private const int SyncRequestTimeout = 90 * 1000;

        public static User CurrentUser;

        /// <summary>
        /// Difference between the server clock (HTTP Date of the navigator reply) and this machine.
        /// </summary>
        private static TimeSpan _serverTimeOffset = TimeSpan.Zero;

        IicUri _iicUri;
        long _sid;
        string _internalId;
        readonly IPersistentManager _persistentManager;
        ISipConnection _sipConnection;
        UserAccountStatus _status = UserAccountStatus.Inited;
        string _loginStep = string.Empty;
        Thread _loginThread;

        DateTime _loginTime;

        private List<ShareContent.OtherSideOption> _shareContentOptions = new List<ShareContent.OtherSideOption>();
        public event EventHandler<SipRequestReceivedEventArgs> SipRequestReceived;
        public event EventHandler<SipRequestReceivedEventArgs> SipNotifyReceived;

        private readonly SoldetiaManager soldetiaManager;

        /// <summary>
        /// Falls back to local time when no user is logged in or the time client throws, so callers
        /// always get a value.
        /// </summary>
        public static DateTime ServerTime
        {
            get
            {
                try
                {
                    if (CurrentUser == null)
                    {
                        return DateTime.Now;
                    }
                    return DateTime.Now + _serverTimeOffset;
                }
                catch
                {
                    return DateTime.Now;
                }
            }
            set { _serverTimeOffset = value - DateTime.Now; }
        }

        /// <summary>
        /// The user is made once by the account manager and signs in and out many times; every
        /// part that belongs to it is made here and cleared on each login.
        /// </summary>
        public User(IPersistentManager persistentManager)
            : base(null)
        {
            _persistentManager = persistentManager;
            CurrentUser = this;
            // The saved accounts (ids, remembered passwords, auto-login) are read once, before the
            // sign-in screen lists them.
            if (persistentManager != null)
            {
                UserAccounts.SetPersistentManager(persistentManager);
                try
                {
                    UserAccounts.LoadFromLocal();
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
            }
            _personalInfo = new UserInfo(this);
            _presence = new UserPresence(this);
            _configuration = new Configuration(this);
            soldetiaManager = new SoldetiaManager(this);
            _blackList = new BlackList(this);
            _permissionManager = new PermissionManager(this);
            _contactList = new ContactListV4(this);
            _personalGroups = new PersonalGroupCollection(this);
            _personalGroupManager = new PersonalGroupManagerV3(this);
            _verificationManager = new VerificationManager(this);
            _verificationManagerV4 = new VerificationManagerV4(this);
            _valueAddedService = new UserValueAddedService(this);
            _mobileMailInfo = new MobileMailInfo(this);
            _addressBookList = new AddressBookList(this);
            _portraitDownloader = new PortraitHelper(this);
            _mobilePhoneBook = new MobilePhoneBook(this);
            _weatherReportManager = new WeatherReportManager(this);
            _ivrManager = new IVRManager(this);
            _adManager = new AdManager(this);
            _conversationManager = new ConversationManagerV3(this);
            _feikeManager = new BlogManager(this);
            _scoreInfo = new ScoreInfo(this);
            _scheduleSmsMgr = new ScheduleSmsManager(this);
            _filterManager = new WelreTia.ConversationFilter.FilterManager(this);
        }

        #region Info

        public IicUri Uri
        {
            get { return _iicUri; }
            set { _iicUri = value; }
        }
        public UserPresence Presence
        {
            get { return _presence; }
        }

        /// <summary>
        /// The number from the URI once it is known; before that the number the user signed in with.
        /// </summary>
        public long Sid
        {
            get
            {
                if (_iicUri != null && _iicUri.Sid > 0)
                {
                    return _iicUri.Sid;
                }
                return _sid;
            }
            set { _sid = value; }
        }

        public string Domain
        {
            get
            {
                if (_iicUri != null && !string.IsNullOrEmpty(_iicUri.Domain))
                {
                    return _iicUri.Domain;
                }
                return DefaultDomain;
            }
        }

        /// <summary>
        /// A new internal id (the sign-in's personal info) moves the account's folders to it, so
        /// its files (history, contacts, settings) are kept from the first sign-in on.
        /// </summary>
        public string InternalId
        {
            get { return _internalId ?? string.Empty; }
            set
            {
                if (_internalId != value && _persistentManager != null)
                {
                    _persistentManager.TransferToInternalID(Sid, value);
                }
                _internalId = value;
            }
        }

        /// <summary>
        /// The stored internal id, null while the sign-in has not given one.
        /// </summary>
        public string InnerInternalId
        {
            get { return _internalId; }
        }

        public string MobileNo
        {
            get { return _personalInfo.MobileNo; }
        }

        public string Nickname
        {
            get { return (string)_personalInfo.Nickname; }
        }

        #endregion

        public UserInfo PersonalInfo
        {
            get { return _personalInfo; }
        }

        public AsyncBizOperation BizOperation
        {
            get
            {
                return this;
            }
        }

        public DateTime LoginTime
        {
            get { return _loginTime; }
        }

        #region Parts of the user

        readonly UserInfo _personalInfo;
        readonly UserPresence _presence;
        readonly Configuration _configuration;
        readonly BlackList _blackList;
        readonly PermissionManager _permissionManager;
        readonly ContactListV4 _contactList;
        readonly PersonalGroupCollection _personalGroups;
        readonly PersonalGroupManagerV3 _personalGroupManager;
        readonly VerificationManager _verificationManager;
        readonly VerificationManagerV4 _verificationManagerV4;
        readonly UserValueAddedService _valueAddedService;
        readonly MobileMailInfo _mobileMailInfo;
        readonly AddressBookList _addressBookList;
        readonly PortraitHelper _portraitDownloader;
        readonly MobilePhoneBook _mobilePhoneBook;
        readonly WeatherReportManager _weatherReportManager;
        readonly IVRManager _ivrManager;
        readonly AdManager _adManager;
        readonly ConversationManagerV3 _conversationManager;
        CustomEmotionManager _customEmotionManager;
        readonly BlogManager _feikeManager;
        readonly ClientInfo _clientInfo = new ClientInfo();
        readonly ScoreInfo _scoreInfo;
        readonly ScheduleSmsManager _scheduleSmsMgr;
        readonly WelreTia.ConversationFilter.FilterManager _filterManager;
        readonly CapabilityList _capability = new CapabilityList();
        readonly Reg1ResultV4 _reg1ResultV4 = new Reg1ResultV4();
        readonly Reg2ResultV4 _reg2ResultV4 = new Reg2ResultV4();
        readonly Reg2Result _reg2Result = new Reg2Result();
        readonly Dictionary<string, string> _credentials = new Dictionary<string, string>();
        readonly Dictionary<string, ZenmevioService> _subscribedServices = new Dictionary<string, ZenmevioService>();

        public Configuration Configuration { get { return _configuration; } }
        public IPersistentManager PersistentManager { get { return _persistentManager; } }
        public ContactListV4 ContactList { get { return _contactList; } }
        public BlackList BlackList { get { return _blackList; } }
        public PermissionManager PermissionManager { get { return _permissionManager; } }
        public PermissionDict GlobalPermission { get { return _permissionManager.UserGlobalPermission; } }
        public PersonalGroupCollection PersonalGroups { get { return _personalGroups; } }
        public PersonalGroupManager PersonalGroupManager { get { return _personalGroupManager; } }
        public VerificationManager VerificationManager { get { return _verificationManager; } }
        public VerificationManagerV4 VerificationManagerV4 { get { return _verificationManagerV4; } }
        public UserValueAddedService ValueAddedService { get { return _valueAddedService; } }
        public MobileMailInfo MobileMailInfo { get { return _mobileMailInfo; } }
        public AddressBookList AddressBookList { get { return _addressBookList; } }
        public PortraitHelper PortraitDownloader { get { return _portraitDownloader; } }
        public MobilePhoneBook MobilePhoneBook { get { return _mobilePhoneBook; } }
        public WeatherReportManager WeatherReportManager { get { return _weatherReportManager; } }
        public IVRManager IVRManager { get { return _ivrManager; } }
        public AdManager AdManager { get { return _adManager; } }
        public ConversationManagerV3 ConversationManager { get { return _conversationManager; } }
        /// <summary>
        /// Made on first use: its files live under the signed-in account's folder.
        /// </summary>
        public CustomEmotionManager CustomEmotionManager
        {
            get
            {
                if (_customEmotionManager == null)
                {
                    _customEmotionManager = new CustomEmotionManager(this);
                }
                return _customEmotionManager;
            }
        }
        public BlogManager FeikeManager { get { return _feikeManager; } }
        public ClientInfo ClientInfo { get { return _clientInfo; } }
        public ScoreInfo ScoreInfo { get { return _scoreInfo; } }
        public ScheduleSmsManager ScheduleSmsMgr { get { return _scheduleSmsMgr; } }
        public WelreTia.ConversationFilter.FilterManager FilterManager { get { return _filterManager; } }
        public CapabilityList Capability { get { return _capability; } }
        public Reg1ResultV4 Reg1ResultV4 { get { return _reg1ResultV4; } }
        public Reg2ResultV4 Reg2ResultV4 { get { return _reg2ResultV4; } }
        public Reg2Result Reg2Result { get { return _reg2Result; } }

        private const string HistoryFileName = "History.db";
        private const string TransportFileName = "Transport.db";
        HistoryManager _historyManager;
        string _historyFile;
        WelreTia.P2P.TransportManager _transportManager;
        string _transportFile;

        /// <summary>
        /// The message history of the signed-in account, a database in its history folder keyed
        /// with the account's internal id (as the history import opens it); none before the
        /// account's folders are known. Another account gets its own database.
        /// </summary>
        public IHistoryManager HistoryManager
        {
            get
            {
                string dir = _persistentManager == null ? null : _persistentManager.BaseDirForHistory;
                if (string.IsNullOrEmpty(dir))
                {
                    return _historyManager;
                }
                string file = Path.Combine(dir, HistoryFileName);
                if (_historyManager == null || _historyFile != file || _historyManager.Password != InternalId)
                {
                    Directory.CreateDirectory(dir);
                    if (_historyManager != null)
                    {
                        _historyManager.Dispose();
                    }
                    _historyManager = new HistoryManager(this, file, InternalId);
                    _historyFile = file;
                }
                return _historyManager;
            }
        }

        /// <summary>
        /// The state of resumable file receipts of the signed-in account, kept in its folder.
        /// </summary>
        public WelreTia.P2P.TransportManager TransportManager
        {
            get
            {
                string dir = _persistentManager == null ? null : _persistentManager.BaseDirForZenmevio;
                if (string.IsNullOrEmpty(dir))
                {
                    return _transportManager;
                }
                string file = Path.Combine(dir, TransportFileName);
                if (_transportManager == null || _transportFile != file)
                {
                    Directory.CreateDirectory(dir);
                    if (_transportManager != null)
                    {
                        _transportManager.Dispose();
                    }
                    _transportManager = new WelreTia.P2P.TransportManager(file);
                    _transportFile = file;
                }
                return _transportManager;
            }
        }

        /// <summary>
        /// Sign-in credentials by domain, as the SSI reply listed them.
        /// </summary>
        public Dictionary<string, string> Credentials { get { return _credentials; } }

        /// <summary>
        /// Services of the account by id, from the services node of the sign-in reply or its cache.
        /// </summary>
        public Dictionary<string, ZenmevioService> SubscribedServices { get { return _subscribedServices; } }

        #endregion

        #region Account state

        internal UserLastPresence _lastPresence;

        public UserAccounts.AccountData CurrentAccount { get; set; }
        public string Password { get; set; }
        public string TempPassword { get; set; }
        public PasswordTypeEnum PasswordType { get; set; }
        public bool AutoLogin { get; set; }
        public MainPresence InitPresence { get; set; }
        string _carrier = string.Empty;
        public string Carrier
        {
            get { return _carrier; }
            set { _carrier = value ?? string.Empty; }
        }
        public string RegisterEmail { get; set; }
        public string ServiceVersion { get; set; }
        /// <summary>
        /// A user without a mobile carrier (signed up without a phone number), as for contacts.
        /// </summary>
        public bool IsLiteUser
        {
            get { return string.IsNullOrEmpty(Carrier); }
        }
        public DateTime LastestLoginTime { get; set; }
        public string LastSsiCredential { get; set; }
        public string SsiCredential { get; set; }
        public string AesKey { get; set; }
        public bool ForceGetIgnoreLocalVersion { get; set; }
        public bool LoginCancelled { get; set; }
        public bool IsRetryPreLoggin { get; set; }
        public bool SubscribePresenceOK { get; set; }
        public bool BeenSubscribedPresence { get; set; }
        public int ExpiredSeconds { get; set; }
        public long RegCallId { get; set; }
        public int RegCSeq { get; set; }
        public ILoginListner LoginListner { get; set; }

        CarrierStatus _carrierStatus = CarrierStatus.Normal;
        public CarrierStatus CarrierStatus
        {
            get { return _carrierStatus; }
            set
            {
                if (_carrierStatus == value) return;
                _carrierStatus = value;
                FuncDispatcher.InvokeEventHandlerInUiThread(this, CarrierChanged, EventArgs.Empty);
            }
        }

        public bool IsVip
        {
            get { return _valueAddedService.IsVip; }
        }

        /// <summary>
        /// Language of the client, sent to the server on registration.
        /// </summary>
        public string AcceptLanguage
        {
            get { return System.Globalization.CultureInfo.CurrentUICulture.Name; }
        }

        /// <summary>
        /// A stable id of this machine and Windows account: the hash of the machine and user names.
        /// </summary>
        public string MachineCode
        {
            get
            {
                using (MD5 md5 = MD5.Create())
                {
                    byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName));
                    return BitConverter.ToString(hash).Replace("-", string.Empty);
                }
            }
        }

        /// <summary>
        /// True once the user is online and has stayed so since the last sign-in.
        /// </summary>
        public bool IsContinuousOnline
        {
            get { return IsLogonStatus(_status) && _loginTime != DateTime.MinValue && _loginTime <= DateTime.Now; }
        }

        /// <summary>
        /// Signed in, online or from the local cache (OfflineWithLogin): the tray's presence items
        /// then switch the presence, or go online from the cache.
        /// </summary>
        public bool AsLogon
        {
            get { return IsLogonStatus(_status) || _status == UserAccountStatus.OfflineWithLogin; }
        }

        /// <summary>
        /// The states of a signed-in user: the login ends in Login (presence set), the login steps
        /// test Normal and the windows test Online or LoggedIn.
        /// </summary>
        internal static bool IsLogonStatus(UserAccountStatus status)
        {
            return status == UserAccountStatus.Normal || status == UserAccountStatus.Login || status == UserAccountStatus.Online
                || status == UserAccountStatus.LoggedIn;
        }

        public string LoginStep
        {
            get { return _loginStep; }
            set
            {
                _loginStep = value;
                FuncDispatcher.InvokeEventHandlerInUiThread(this, LoginStepChanged, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Every change is raised at once on the changing thread (RealtimeStatusChanged) and then
        /// on the UI thread (StatusChanged).
        /// </summary>
        public UserAccountStatus Status
        {
            get { return _status; }
            set
            {
                UserAccountStatus old = _status;
                if (old == value) return;
                _status = value;
                if (IsLogonStatus(value) && !IsLogonStatus(old))
                {
                    _loginTime = DateTime.Now;
                    ThreadPool.QueueUserWorkItem(NegotiateHeartBeat);
                }
                UserSatusChangedEventArgs e = new UserSatusChangedEventArgs(old, value);
                EventHandler<UserSatusChangedEventArgs> realtime = RealtimeStatusChanged;
                if (realtime != null)
                {
                    realtime(this, e);
                }
                FuncDispatcher.InvokeEventHandlerInUiThread(this, StatusChanged, e);
            }
        }

        public string SsicUrlEncoded
        {
            get { return System.Web.HttpUtility.UrlEncode(SsiCredential ?? string.Empty); }
        }

        public event EventHandler<UserSatusChangedEventArgs> StatusChanged;
        public event EventHandler<UserSatusChangedEventArgs> RealtimeStatusChanged;
        public event EventHandler LoginStepChanged;
        public event EventHandler CarrierChanged;
        public event EventHandler<ZenmevioErrorEventArgs> AutoLoginFailed;
        public event EventHandler<EventArgs> ValidateVerification;
        public event EventHandler<ZenmevioNotifyEventArgs> RegistrationNotifyReceived;
        public event EventHandler<ExServiceEventArgs> ExServicesStatusChanged;

        internal void ValidateVerificationInUiThread(EventArgs e)
        {
            FuncDispatcher.InvokeEventHandlerInUiThread(this, ValidateVerification, e);
        }

        internal void FireExServicesStatusChanged(ExServiceEventArgs e)
        {
            FuncDispatcher.InvokeEventHandlerInUiThread(this, ExServicesStatusChanged, e);
        }

        /// <summary>
        /// An error of a request goes to its own operation when that one has a handler, else to the
        /// user's ZenmevioError.
        /// </summary>
        internal void FireZenmevioErrorInUiThread(ZenmevioErrorEventArgs e, AsyncBizOperation op)
        {
            if (op != null && op != this && op.IsZenmevioErrorHandled)
            {
                op.FireZenmevioErrorInUiThread(e);
            }
            else
            {
                FireZenmevioErrorInUiThread(e);
            }
        }

        /// <summary>
        /// Tells the operation's multi-message receiver, if any, that one more reply has come.
        /// </summary>
        internal void TryCallReceiveMessageOnOp(AsyncBizOperation op)
        {
            if (op != null && op.MultiMessageReceiver != null)
            {
                op.MultiMessageReceiver.ReceiveMessage();
            }
        }

        /// <summary>
        /// Raises the user's own change notice, so views of the user and its settings reload.
        /// </summary>
        internal void SafeRaiseChanged(AsyncBizOperation op)
        {
            try
            {
                _personalInfo.InnerFirePropertiesChanged();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        #endregion

        #region Password

        /// <summary>
        /// The V4 digest of a password: SHA-1 of the password bytes, and, once the internal id is
        /// known, SHA-1 of the id's UTF-8 bytes followed by that first digest. Upper-case hex.
        /// </summary>
        public string HashPasswordV4(string userId, byte[] password)
        {
            using (SHA1 sha = SHA1.Create())
            {
                byte[] first = sha.ComputeHash(password ?? new byte[0]);
                if (string.IsNullOrEmpty(userId))
                {
                    return ToHex(first);
                }
                return ToHex(SaltWithUserId(sha, userId, first));
            }
        }

        /// <summary>
        /// Turns a first-stage digest (HashPasswordV4 with no user id) into the digest for that id,
        /// so a password kept before the id was known needs no plain text.
        /// </summary>
        public string DoHashPasswordV4(string userId, string firstStageDigest)
        {
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(firstStageDigest))
            {
                return firstStageDigest;
            }
            using (SHA1 sha = SHA1.Create())
            {
                return ToHex(SaltWithUserId(sha, userId, FromHex(firstStageDigest)));
            }
        }

        private static byte[] SaltWithUserId(SHA1 sha, string userId, byte[] digest)
        {
            byte[] id = Encoding.UTF8.GetBytes(userId);
            byte[] data = new byte[id.Length + digest.Length];
            Buffer.BlockCopy(id, 0, data, 0, id.Length);
            Buffer.BlockCopy(digest, 0, data, id.Length, digest.Length);
            return sha.ComputeHash(data);
        }

        private static string ToHex(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", string.Empty);
        }

        private static byte[] FromHex(string hex)
        {
            if (hex.Length % 2 != 0)
            {
                throw new FormatException("digest is not hex: " + hex);
            }
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return data;
        }

        #endregion

        #region Credentials

        /// <summary>
        /// The credential of a domain from the sign-in reply, empty if there is none.
        /// </summary>
        public string GetDomainCredential(string domain)
        {
            string c;
            lock (_credentials)
            {
                return _credentials.TryGetValue(domain ?? string.Empty, out c) ? c : string.Empty;
            }
        }

        public string GetCredential(string url)
        {
            return GetCredential(url, false);
        }

        /// <summary>
        /// The credential for a URL or a URI (sip:sid@domain): that of the longest credential domain
        /// its host ends with, else the SSI cookie. With signIn and no credential held, the current
        /// account signs in to SSI first (the sign-up wizard asks so for the account it has made).
        /// </summary>
        public string GetCredential(string url, bool signIn)
        {
            string host = url ?? string.Empty;
            System.Uri parsed;
            if (System.Uri.TryCreate(host, UriKind.Absolute, out parsed) && !string.IsNullOrEmpty(parsed.Host))
            {
                host = parsed.Host;
            }
            else
            {
                int at = host.IndexOf('@');
                if (at >= 0) host = host.Substring(at + 1);
            }
            string best = null;
            int bestLength = -1;
            lock (_credentials)
            {
                foreach (KeyValuePair<string, string> kv in _credentials)
                {
                    if (host.EndsWith(kv.Key, StringComparison.OrdinalIgnoreCase) && kv.Key.Length > bestLength)
                    {
                        best = kv.Value;
                        bestLength = kv.Key.Length;
                    }
                }
            }
            if (best != null) return best;
            if (signIn && string.IsNullOrEmpty(SsiCredential) && new SSIAuthAction(this, null).Execute())
            {
                return GetCredential(url, false);
            }
            return SsiCredential ?? string.Empty;
        }

        internal void ClearSsiCredential()
        {
            SsiCredential = null;
            lock (_credentials)
            {
                _credentials.Clear();
            }
        }

        internal void ClearRegState()
        {
            RegCallId = 0;
            RegCSeq = 0;
        }

        #endregion

        #region Login and logout

        private long _lastLoginId;

        /// <summary>
        /// Sets the account that the next login uses; the number is a mobile number or a sid.
        /// </summary>
        public void Initialize(long id, string password, string tempPassword, PasswordTypeEnum passwordType)
        {
            _iicUri = null;
            _internalId = null;
            _sid = 0;
            _personalInfo.MobileNo = string.Empty;
            if (ZenmevioHelper.IsSelmelinMobileNo(id))
            {
                _personalInfo.MobileNo = id.ToString();
                _sid = UserAccounts.GetMappedSid(id.ToString());
            }
            else
            {
                _sid = id;
            }
            _internalId = UserAccounts.GetMappedInternalID(id.ToString());
            if (string.IsNullOrEmpty(_internalId)) _internalId = null;
            if (id != _lastLoginId)
            {
                // the last SSI credential is the previous account's: another account signs in anew
                LastSsiCredential = string.Empty;
                _lastLoginId = id;
            }
            Password = password;
            TempPassword = tempPassword;
            PasswordType = passwordType;
            LoginCancelled = false;
        }

        /// <summary>
        /// Runs the login steps on a worker thread; the outcome comes back through Status.
        /// </summary>
        public void AsyncLogin(MainPresence presence, bool auto)
        {
            InitPresence = presence;
            AutoLogin = auto;
            LoginCancelled = false;
            // The P2P layer (its LAN listener, session finder and transfer state) works for the
            // user who signs in; it follows his status from here.
            WelreTia.P2P.FileTransportor.P2PManager.Instace.LocalUser = this;
            Status = UserAccountStatus.Preloggin;
            _loginThread = new Thread(DoLoginThread);
            _loginThread.Name = "LoginThread";
            _loginThread.IsBackground = true;
            _loginThread.Start();
        }

        private void DoLoginThread()
        {
            LoginFramework framework = new LoginFramework(this);
            framework.Login();
        }

        /// <summary>
        /// Once signed in, the heartbeat is negotiated with the server.
        /// </summary>
        private void NegotiateHeartBeat(object state)
        {
            try
            {
                AsyncSendHeartBeatNegotiate();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        public void AsyncCancelLogin()
        {
            LoginCancelled = true;
            Thread t = _loginThread;
            if (t != null && t.IsAlive)
            {
                t.Abort();
            }
            CloseConnection();
            Status = UserAccountStatus.Offline;
        }

        /// <summary>
        /// Ends a login that failed: the connection is dropped and the failure reported, to the
        /// auto-login handler first when this login was automatic.
        /// </summary>
        internal void DoLoginFailed(LoginException lEx)
        {
            if (_status == UserAccountStatus.Offline)
            {
                return;
            }
            CloseConnection();
            Status = UserAccountStatus.Offline;
            ZenmevioErrorEventArgs e = new ZenmevioErrorEventArgs(lEx.PlainText ?? lEx.Message, lEx.Message, lEx);
            e.ErrorCode = lEx.ErrorCode;
            if (AutoLogin && AutoLoginFailed != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, AutoLoginFailed, e);
            }
            else
            {
                FireZenmevioErrorInUiThread(e);
            }
        }

        public void AsyncLogout()
        {
            AsyncLogout(SignoutMode.Normal, null);
        }

        /// <summary>
        /// Unregisters (R with expiry 0), closes the connection and goes Offline; done is set
        /// once that has happened.
        /// </summary>
        public void AsyncLogout(SignoutMode mode, EventWaitHandle done)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    ISipConnection conn = _sipConnection;
                    if (conn != null && conn.State == ConnectionState.Connected)
                    {
                        SipRequest req = CreateSipRequest("R");
                        req.Message.AddHeader(new SipcExpiresHeader(0));
                        conn.Send(req);
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
                finally
                {
                    CloseConnection();
                    // the status handlers run on this pool thread once the main window is gone
                    // (the program closing): what they throw is logged, not left to end the process
                    try
                    {
                        Status = mode == SignoutMode.Normal ? UserAccountStatus.Offline : UserAccountStatus.Logout;
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteException(ex);
                    }
                    if (done != null) done.Set();
                }
            });
        }

        private void CloseConnection()
        {
            ISipConnection conn = _sipConnection;
            SipConnection = null;
            if (conn != null)
            {
                try
                {
                    conn.Close();
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
            }
        }

        /// <summary>
        /// Removes the saved account and everything kept for it on this machine.
        /// </summary>
        internal void EraseAccount(string id)
        {
            UserAccounts.EraseAccountElement(id);
            UserAccounts.EraseMappingElement(id);
            if (_persistentManager != null)
            {
                _persistentManager.DelById(id);
            }
        }

        /// <summary>
        /// Loads the configuration cached for this account, for offline login and cached sign-in.
        /// </summary>
        internal void DoLoadZenmevioUserConfiguration()
        {
            _configuration.LoadZenmevioUserCfg();
            _configuration.LoadWndUserCfg();
            _personalInfo.LoadPersonalXmlNode(null);
        }

        #endregion

        #region SIPC

        /// <summary>
        /// The connection of this login. Requests that arrive on it are sent on to the user's
        /// listeners: N and BN to SipNotifyReceived, the others to SipRequestReceived.
        /// </summary>
        public ISipConnection SipConnection
        {
            get { return _sipConnection; }
            set
            {
                if (_sipConnection == value) return;
                if (_sipConnection != null)
                {
                    _sipConnection.RequestReceived -= SipConnection_RequestReceived;
                    _sipConnection.StateChanged -= SipConnection_StateChanged;
                }
                _sipConnection = value;
                if (_sipConnection != null)
                {
                    _sipConnection.RequestReceived += SipConnection_RequestReceived;
                    _sipConnection.StateChanged += SipConnection_StateChanged;
                }
            }
        }

        /// <summary>
        /// The connection of a signed-in user dropped (not closed by a sign-out, which lets go of it
        /// first): WaitForLosting starts the sign-in screen's reconnect countdown.
        /// </summary>
        private void SipConnection_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (sender == _sipConnection && e.NewState == ConnectionState.Disconnected && IsLogonStatus(Status))
            {
                Status = UserAccountStatus.WaitForLosting;
            }
        }

        private void SipConnection_RequestReceived(object sender, SipRequestReceivedEventArgs e)
        {
            try
            {
                string method = e.Request.Message.Method;
                if (method == "N" || method == "BN")
                {
                    DoReceiveRegistrationNotify(e.Request);
                    RaiseSipNotifyReceived(e);
                }
                else
                {
                    RaiseSipRequestReceived(e);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// A registration notify of type deregistered means the account signed in elsewhere: the
        /// user is told and logged out.
        /// </summary>
        private void DoReceiveRegistrationNotify(SipRequest req)
        {
            SipcEventHeader ev = req.Message.Event;
            if (ev == null || ev.Value != ConstTable.SipCommand.Registration || string.IsNullOrEmpty(req.Message.Body))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(req.Message.Body);
            XmlNode node = doc.SelectSingleNode("events/event[@type='" + ConstTable.XmlItems.AV_Deregistered + "']");
            if (node == null)
            {
                return;
            }
            FuncDispatcher.InvokeEventHandlerInUiThread(this, RegistrationNotifyReceived,
                new ZenmevioNotifyEventArgs(StringTable.User.MsgDeregistered));
            AsyncLogout(SignoutMode.Normal, null);
        }

        public SipRequest CreateSipRequest(string method)
        {
            ISipConnection conn = _sipConnection;
            long callId = conn != null ? conn.NextCallId() : 1;
            return CreateSipRequest(method, callId, 1);
        }

        /// <summary>
        /// A request of this user: From is the sid, with the given Call-ID and CSeq.
        /// </summary>
        public SipRequest CreateSipRequest(string method, long callId, int cSeq)
        {
            return new SipRequest(CreateSipcRequest(method, callId, cSeq));
        }

        public SipRequestEx CreateSipRequestEx(string method, AsyncBizOperation op)
        {
            ISipConnection conn = _sipConnection;
            long callId = conn != null ? conn.NextCallId() : 1;
            return CreateSipRequestEx(method, callId, 1, op);
        }

        public SipRequestEx CreateSipRequestEx(string method, long callId, int cSeq, AsyncBizOperation op)
        {
            return new SipRequestEx(CreateSipcRequest(method, callId, cSeq), op);
        }

        private SipcRequest CreateSipcRequest(string method, long callId, int cSeq)
        {
            SipcRequest req = new SipcRequest(method, Domain);
            req.AddHeader(new SipcFromHeader(Sid.ToString()));
            req.AddHeader(new SipcCallIdHeader(callId));
            req.AddHeader(new SipcCSeqHeader(cSeq, method));
            return req;
        }

        private SipRequest InnerCreateSipRequest(string method)
        {
            return CreateSipRequest(method);
        }

        public SipResponse CreateSipResponse(SipRequest req)
        {
            return CreateSipResponse(req, 200, "OK");
        }

        public SipResponse CreateSipResponse(SipRequest req, int statusCode, string reasonPhrase)
        {
            return new SipResponse(statusCode, reasonPhrase, req);
        }

        /// <summary>
        /// Sends on this login's connection; without one the message fails at once through its
        /// SendMessageFailed event, as a broken connection would.
        /// </summary>
        public void SendSipMessage(SipMessageBase msg)
        {
            ISipConnection conn = _sipConnection;
            if (conn == null)
            {
                EventHandler<FailedEventArgs> failed = msg.InnerSendMessageFailed;
                if (failed != null)
                {
                    failed(msg, new FailedEventArgs(new InvalidOperationException("no SIPC connection"), "no SIPC connection"));
                }
                return;
            }
            conn.Send(msg);
        }

        /// <summary>
        /// The URI and name of a user known by internal id: from the contact list, else asked of
        /// the server (GetContactInfoV4), waiting for the reply when wait is true.
        /// </summary>
        internal void GetUri(string internalId, out string uri, out string displayName, bool wait)
        {
            uri = null;
            displayName = null;
            Contact c = _contactList.FindContactByInternalID(internalId);
            if (c != null && c.Uri != null)
            {
                uri = c.Uri.Raw;
                displayName = c.DisplayName;
                return;
            }
            SipRequest req = CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("GetContactInfoV4"));
            StringWriter w = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(w, null, writer =>
            {
                writer.WriteStartElement("contact");
                writer.WriteAttributeString("user-id", internalId);
                writer.WriteEndElement();
            });
            req.Message.Body = w.ToString();
            string foundUri = null, foundName = null;
            ManualResetEvent replied = new ManualResetEvent(false);
            req.FinalResponseReceived += delegate (object sender, SipResponseReceivedEventArgs e)
            {
                try
                {
                    if (e.Response.IsOK && !string.IsNullOrEmpty(e.Response.Message.Body))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(e.Response.Message.Body);
                        XmlNode node = doc.SelectSingleNode("results/contact");
                        if (node != null)
                        {
                            foundUri = XmlHelper.ReadXmlAttributeString(node, "uri");
                            foundName = XmlHelper.ReadXmlAttributeString(node, "nickname");
                        }
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
                finally
                {
                    replied.Set();
                }
            };
            SendSipMessage(req);
            if (wait && replied.WaitOne(SyncRequestTimeout, false))
            {
                uri = foundUri;
                displayName = foundName;
            }
        }

        #endregion

        #region Sign-in reply

        /// <summary>
        /// Applies the parts of the registration reply (Reg2ResultV4) to the user: client info,
        /// profile, settings, contact list, services, quotas, capabilities and credentials.
        /// fromCache is true when the nodes come from the local copy, which is then not saved again.
        /// </summary>
        internal void ParseUserInfoNode(bool fromCache)
        {
            Reg2ResultV4 r = _reg2ResultV4;
            if (r.ClientInfo != null)
            {
                _clientInfo.LoadClientXmlNode(r.ClientInfo);
            }
            if (r.PersonalInfo != null)
            {
                string version = XmlHelper.ReadXmlAttributeString(r.PersonalInfo, "version");
                if (r.PersonalInfo.Attributes.Count > 1 || version != _personalInfo.Version)
                {
                    _personalInfo.LoadPersonalXmlNode(r.PersonalInfo);
                    if (!fromCache && r.PersonalInfo.Attributes.Count > 1)
                    {
                        _persistentManager.SaveUserInfo(_personalInfo.SaveToXmlNode);
                    }
                }
            }
            if (r.Configs != null)
            {
                _configuration.UserSetting.ParseConfigsV4(r.Configs);
            }
            if (r.CustomConfig != null)
            {
                _configuration.UserSetting.ParseCustomConfigV4(r.CustomConfig);
            }
            if (r.ContactList != null)
            {
                _contactList.ParseContactListXmlV4(r.ContactList);
            }
            if (r.Score != null)
            {
                _scoreInfo.LoadXmlNode(r.Score);
            }
            if (r.Services != null)
            {
                string serviceVersion = XmlHelper.ReadXmlAttributeString(r.Services, "version");
                LoadServicesNode(r.Services);
                ServiceVersion = serviceVersion;
                _valueAddedService.LoadUserServiceXmlNode(r.Services.SelectNodes("service"));
                if (!fromCache)
                {
                    _persistentManager.SaveSubscribedServiceInfos(serviceNode =>
                    {
                        XmlHelper.SetNodeAttribute(serviceNode, "version", ServiceVersion);
                        serviceNode.InnerXml = ToServiceNodeXml();
                    });
                }
            }
            if (r.Quotas != null)
            {
                _valueAddedService.LoadQuotaXmlNodeV4(r.Quotas);
            }
            if (r.CapabilityList != null)
            {
                LoadCapabilityNode(r.CapabilityList);
            }
            if (r.Credentials != null)
            {
                lock (_credentials)
                {
                    foreach (XmlNode node in r.Credentials.SelectNodes("credential"))
                    {
                        string domain = XmlHelper.ReadXmlAttributeString(node, "domain");
                        if (!string.IsNullOrEmpty(domain))
                        {
                            _credentials[domain] = XmlHelper.ReadXmlAttributeString(node, "c");
                            // a sign-in from the local cache skips the SSI step (SSIAuthAction's
                            // PostLoginExecute does nothing): the credential given here stands in
                            // for its cookie
                            if (string.IsNullOrEmpty(SsiCredential))
                            {
                                SsiCredential = _credentials[domain];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// capability-list: basic-caps, contact-caps and extended-caps masks in hex, and one
        /// carrier child (name, contact-caps) for each carrier with its own contact mask.
        /// </summary>
        private void LoadCapabilityNode(XmlNode node)
        {
            string basic = XmlHelper.ReadXmlAttributeString(node, "basic-caps");
            string contact = XmlHelper.ReadXmlAttributeString(node, "contact-caps");
            string extended = XmlHelper.ReadXmlAttributeString(node, "extended-caps");
            if (!string.IsNullOrEmpty(basic)) _capability.BasicCapsMask = basic;
            if (!string.IsNullOrEmpty(contact)) _capability.ContactCapsMask = contact;
            if (!string.IsNullOrEmpty(extended)) _capability.ExtendedCapsMask = extended;
            foreach (XmlNode carrier in node.SelectNodes("carrier"))
            {
                _capability.SetCarrierCaps(XmlHelper.ReadXmlAttributeString(carrier, "name"),
                    XmlHelper.ReadXmlAttributeString(carrier, "contact-caps"));
            }
        }

        /// <summary>
        /// Reads the services node (reply or cache): each service child id, name, desc and
        /// subscribed (1/0). The cache passes its root, whose version attribute is kept too.
        /// </summary>
        internal void LoadServicesNode(XmlNode servicesNode)
        {
            if (servicesNode == null)
            {
                return;
            }
            XmlAttribute version = servicesNode.Attributes != null ? servicesNode.Attributes["version"] : null;
            if (version != null && string.IsNullOrEmpty(ServiceVersion))
            {
                ServiceVersion = version.Value;
            }
            lock (_subscribedServices)
            {
                _subscribedServices.Clear();
                foreach (XmlNode node in servicesNode.SelectNodes("service"))
                {
                    string id = XmlHelper.ReadXmlAttributeString(node, "id");
                    if (string.IsNullOrEmpty(id)) continue;
                    _subscribedServices[id] = new ZenmevioService(id,
                        XmlHelper.ReadXmlAttributeString(node, "name"),
                        XmlHelper.ReadXmlAttributeString(node, "desc"),
                        XmlHelper.ReadXmlAttributeString(node, "subscribed") == "1");
                }
            }
        }

        /// <summary>
        /// The services in the form LoadServicesNode reads, for the local cache.
        /// </summary>
        internal string ToServiceNodeXml()
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
            {
                lock (_subscribedServices)
                {
                    foreach (ZenmevioService s in _subscribedServices.Values)
                    {
                        w.WriteStartElement("service");
                        w.WriteAttributeString("id", s.ID);
                        w.WriteAttributeString("name", s.Name ?? string.Empty);
                        w.WriteAttributeString("desc", s.Description ?? string.Empty);
                        w.WriteAttributeString("subscribed", s.Subscribed ? "1" : "0");
                        w.WriteEndElement();
                    }
                }
            }
            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// 心跳协商信令
        /// </summary>
        private void AsyncSendHeartBeatNegotiate()
        {
            SipRequest heartbeatinfo_req = InnerCreateSipRequest("IN");
            heartbeatinfo_req.Message.AddHeader(new SipcContentTypeHeader("application/heartbeatinfo"));
            heartbeatinfo_req.Message.AddHeader(new SipcToHeader(this.Uri.Raw));
            // The three Supported values are the heartbeat options offered to the server during
            // negotiation.
            heartbeatinfo_req.Message.AddHeader(new SipcSupportedHeader("264"));
            heartbeatinfo_req.Message.AddHeader(new SipcSupportedHeader("528"));
            heartbeatinfo_req.Message.AddHeader(new SipcSupportedHeader("1056"));

            StringWriter strWriter = new StringWriter();
            XmlHelper.CreateXmlWriterForSipMessage(strWriter, null, delegate (System.Xml.XmlWriter w, Object context)
            {
                w.WriteStartElement("services");
                w.WriteStartElement("service");
                w.WriteAttributeString("name", "Negotiate");
                w.WriteEndElement();
                w.WriteEndElement();
            }, "service");

            heartbeatinfo_req.Message.Body = strWriter.ToString();
            SendSipMessage(heartbeatinfo_req);
        }

        /// <summary>
        /// 发送心跳重置请求
        /// </summary>
        /// <param name="resetSeconds">心跳时间，单位：秒</param>
        public void AsyncSendHeartBeatReset(int resetSeconds)
        {
            SipRequest heartbeatinfo_req = InnerCreateSipRequest("IN");
            heartbeatinfo_req.Message.AddHeader(new SipcContentTypeHeader("application/heartbeatinfo"));
            heartbeatinfo_req.Message.AddHeader(new SipcToHeader(this.Uri.Raw));

            StringWriter strWriter = new StringWriter();
            XmlHelper.CreateXmlWriterForSipMessage(strWriter, resetSeconds.ToString(), delegate (System.Xml.XmlWriter w, Object context)
            {
                w.WriteStartElement("services");
                w.WriteStartElement("service");
                w.WriteAttributeString("name", "HeartBeat");
                w.WriteAttributeString("reset", resetSeconds.ToString());
                w.WriteEndElement();
                w.WriteEndElement();
            }, "service");

            heartbeatinfo_req.Message.Body = strWriter.ToString();
            SendSipMessage(heartbeatinfo_req);
        }

        #region Event

        /// <summary>
        /// 接收Dialog封装后掉上来的sip请求
        /// </summary>
        /// <param name="e"></param>
        internal void RaiseSipRequestReceived(SipRequestReceivedEventArgs e)
        {
            if (SipRequestReceived != null)
            {
                SipRequestReceived(this, e);
            }
        }
        internal void RaiseSipNotifyReceived(SipRequestReceivedEventArgs e)
        {
            if (SipNotifyReceived != null)
            {
                SipNotifyReceived(this, e);
            }
        }

        #endregion

        #region Soldetia
        public SoldetiaManager SoldetiaManager
        {
            get { return soldetiaManager; }
        }
        #endregion

        #region ShareContentOption
        public List<ShareContent.OtherSideOption> ShareContentOptions
        {
            get { return _shareContentOptions; }
        }

        #endregion

    }
}
