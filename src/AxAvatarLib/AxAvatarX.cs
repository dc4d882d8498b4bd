/*
 * Wraps a COM ActiveX control, identified by the CLSID below, as a Windows Forms control so a .NET
 * host can drive it and hear back from it. AxHost calls AttachInterfaces to fetch the control's
 * interface into ocx, and every Set method forwards its arguments through that interface
 * unchanged. CreateSink subscribes an event multicaster to the control's _DAvatarXEvents
 * connection point, and DetachSink cancels that subscription through the saved cookie. The
 * internal Raise methods turn incoming control events into the public .NET events declared here.
 * Setup failures in these three overrides are caught and ignored, so a failed attach shows up
 * later as an exception from a Set call.
 */
namespace AxAvatarLib {
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    
    
    /// <summary>
    ///Avatar ActiveX控件
    ///</summary>
    [DesignTimeVisibleAttribute(true)]
    [ClsidAttribute("{1c2281fb-5dc5-4d8c-8883-72ea0571a512}")]
    public class AxAvatarX : AxHost {
        
        /// <summary>
        /// Set only by AttachInterfaces; it stays null before that runs or when the cast there
        /// throws, which is why each Set method checks it first.
        /// </summary>
        private AvatarLib._DAvatarX ocx;

        /// <summary>
        /// Sink object given to the control's connection point; it is built with a reference to
        /// this wrapper so it can reach the Raise methods.
        /// </summary>
        private AxAvatarXEventMulticaster eventMulticaster;

        /// <summary>
        /// Holds the subscription made in CreateSink so DetachSink can disconnect that same
        /// subscription.
        /// </summary>
        private ConnectionPointCookie cookie;

        /// <summary>
        /// Summary:
        ///     SDK需要发送消息的回调函数
        /// </summary>
        public event _DAvatarXEvents_GetSendMessageEventHandler GetSendMessage;
        
        /// <summary>
        /// Summary:
        ///     SDK有指令需要发送的回调函数
        /// </summary>
        public event _DAvatarXEvents_GetSendCommandEventHandler GetSendCommand;

        /// <summary>
        /// Summary:
        ///     SDK需要个人图片URL的回调函数
        /// </summary>
        public event _DAvatarXEvents_GetUserImageEventHandler GetUserImage;

        /// <summary>
        /// Summary:
        ///     SDK需要个人形象URL的回调函数
        /// </summary>
        public event _DAvatarXEvents_GetUserEmotionEventHandler GetUserEmotion;
        
        
        /// <summary>
        /// Summary:
        ///     SDK的错误信息返回/ SDK return err 
        /// </summary>
        public event _DAvatarXEvents_GetLastAvaErrorEventHandler GetLastAvaError;

        /// <summary>
        /// Passes the same CLSID as the ClsidAttribute; AxHost uses it to create the underlying COM
        /// object.
        /// </summary>
        public AxAvatarX() : 
                base("1c2281fb-5dc5-4d8c-8883-72ea0571a512") {
        }
        
        /// <summary>
        /// Every Set method follows this pattern: with no attached control it throws
        /// InvalidActiveXStateException carrying the method name and MethodInvoke, otherwise it
        /// makes one call on the control with the arguments as given.
        /// </summary>
        public virtual void SetUserInfo(string fid, string mobile, string name, string birthday, int sex) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetUserInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetUserInfo(fid, mobile, name, birthday, sex);
        }
        
        public virtual void SetCode(int code) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetCode", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetCode(code);
        }
        
        public virtual void SetSendMessage(string msg) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetSendMessage", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetSendMessage(msg);
        }
        
        public virtual void SetReceiveMessage(string msg) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetReceiveMessage", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetReceiveMessage(msg);
        }
        
        public virtual void SetReceiveCommand(string cmd) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetReceiveCommand", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetReceiveCommand(cmd);
        }
        
        /// <summary>
        /// The four values go to the control without any range or sign check here, so for example a
        /// zero or negative w or h reaches the control as is.
        /// </summary>
        public virtual void SetAvatarRect(int x, int y, int w, int h) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetAvatarRect", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetAvatarRect(x, y, w, h);
        }
        
        /// <summary>
        /// isSelf is an int, not a bool; whatever integer the caller gives is passed through
        /// without being mapped to 0 or 1.
        /// </summary>
        public virtual void SetRectType(int isSelf) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetRectType", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetRectType(isSelf);
        }
        
        public virtual void SetFriendInfo(string uid, string mobile, string nickname) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetFriendInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetFriendInfo(uid, mobile, nickname);
        }
        
        public virtual void SetVersionInfo(string version) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetVersionInfo", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetVersionInfo(version);
        }
        
        /// <summary>
        /// state is passed by ref, so any value the control writes back lands in the caller's
        /// variable once this returns.
        /// </summary>
        public virtual void SetFriendList(string fidlist, ref int state, int count) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetFriendList", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetFriendList(fidlist, ref state, count);
        }
        
        public virtual void SetToken(string token) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetToken", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetToken(token);
        }
        
        public virtual void SetUserPresence(int status) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetUserPresence", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetUserPresence(status);
        }

        /// <summary>
        /// length travels separately from userInfoBuf and is not compared with the string's actual
        /// length here.
        /// </summary>
        public virtual void SetUserInfoEx(int infoID, string userInfoBuf, int length) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetUserInfoEx", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetUserInfoEx(infoID, userInfoBuf, length);
        }
        
        public virtual void SetUserDataPath(string path) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetUserDataPath", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetUserDataPath(path);
        }
        
        /// <summary>
        /// exitGlobal is forwarded unchanged; no check limits it to particular values.
        /// </summary>
        public virtual void SetExitDialog(int exitGlobal) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetExitDialog", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetExitDialog(exitGlobal);
        }
        
        public virtual void SetSSOAddress(string address) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetSSOAddress", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetSSOAddress(address);
        }
        
        public virtual void SetHomePageKey(string key) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetHomePageKey", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetHomePageKey(key);
        }
        
        public virtual void SetAvatarPageKey(string key) {
            if ((this.ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetAvatarPageKey", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetAvatarPageKey(key);
        }
    
        /// <summary>
        /// Same guard-and-forward pattern as the other Set methods; only the brace layout differs.
        /// </summary>
        public virtual void SetAvaWindowStatus(int s)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SetAvaWindowStatus", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetAvaWindowStatus(s);
        }
            
        /// <summary>
        /// AxHost calls this after AttachInterfaces, so it depends on ocx already being set.
        /// </summary>
        protected override void CreateSink() {
            try {
                // The multicaster must exist before the cookie, because the cookie registers this
                // object as the receiver of the control's events.
                this.eventMulticaster = new AxAvatarXEventMulticaster(this);
                // Naming typeof(_DAvatarXEvents) selects which connection point of the control to
                // advise; if ocx is null or the control lacks that interface the constructor
                // throws, the catch hides it, and no events arrive.
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, 
                        typeof(AvatarLib._DAvatarXEvents));
            }
            catch (System.Exception ) {
            }
        }
        
        /// <summary>
        /// Called by AxHost when the control is being torn down, undoing the subscription made in
        /// CreateSink.
        /// </summary>
        protected override void DetachSink() {
            try {
                // If CreateSink failed, cookie is still null and this line throws; the catch below
                // absorbs that as well.
                this.cookie.Disconnect();
            }
            catch (System.Exception ) {
            }
        }
        
        /// <summary>
        /// Any failure of GetOcx or of the cast is swallowed, leaving ocx null so the Set methods
        /// throw InvalidActiveXStateException instead of failing here.
        /// </summary>
        protected override void AttachInterfaces() {
            try {
                this.ocx = ((AvatarLib._DAvatarX)(this.GetOcx ()));
            }
            catch (System.Exception){
            }
        }
        
        // Summary:
        //     Raises the event AvatarLib._DAvatarXEvents_GetSendMessageEventHandler::GetSendMessage().
        internal void RaiseOnGetSendMessage(object sender,
            _DAvatarXEvents_GetSendMessageEvent e) {
            // With no subscribers the event is simply dropped; handlers receive the sender given
            // by the caller, which need not be this control.
            if ((this.GetSendMessage != null)) {
                this.GetSendMessage(sender, e);
            }
        }
        
        // Summary:
        //     Raises the event AvatarLib._DAvatarXEvents_GetSendCommandEventHandler::GetSendCommand().
        internal void RaiseOnGetSendCommand(object sender,
            _DAvatarXEvents_GetSendCommandEvent e) {
            // Same null guard as the other Raise methods: a command nobody listens to is ignored.
            if ((this.GetSendCommand != null)) {
                this.GetSendCommand(sender, e);
            }
        }
        
        // Summary:
        //     Raises the event AvatarLib._DAvatarXEvents_GetUserImageEventHandler::GetUserImage().
        internal void RaiseOnGetUserImage(object sender,
            _DAvatarXEvents_GetUserImageEvent e) {
            // The event argument object is passed by reference, so handlers see the same instance
            // the caller built.
            if ((this.GetUserImage != null)) {
                this.GetUserImage(sender, e);
            }
        }

        // Summary:
        //     Raises the event AvatarLib._DAvatarXEvents_GetUserEmotionEventHandler::GetUserEmotion().
        internal void RaiseOnGetUserEmotion(object sender,
            _DAvatarXEvents_GetUserEmotionEvent e) {
            // Subscribers receive the integer eId exactly as the caller passed it inside the event
            // object.
            if ((this.GetUserEmotion != null)) {
                this.GetUserEmotion(sender, e);
            }
        }
         
        // Summary:
        //     Raises the event AvatarLib._DAvatarXEvents_GetLastAvaErrorEventHandler::GetLastAvaError().
        internal void RaiseOnGetLastAvaError(object sender,
            _DAvatarXEvents_GetLastAvaErrorEvent e) {
            // Same check as the other Raise methods with the operands in the opposite order; an
            // error with no subscriber is silently ignored.
            if (null != this.GetLastAvaError) {
                this.GetLastAvaError(sender, e);
            }
        }
    }
}
