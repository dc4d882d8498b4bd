/*
 * Mutable record of one parsed callme request: protocol, command, source, nickname, sender and
 * target ids and URIs, request time and a processed flag. Clear resets it to the empty state that
 * IsValid reports as incomplete. The constructor calls Clear, so a new record starts empty with
 * its time set to now. CallMe reuses instances in place, filling fields one by one and calling
 * Clear once a request is done.
 */
using System;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Contain all context info of the callme,using it you can do all callme job.
    /// </summary>
    class CallMeInfo
    {
        #region attributes

        private string _protocol = string.Empty;
        /// <summary>
        /// indicate protocol of callme request
        /// </summary>
        public string Protocol
        {
            get { return _protocol; }
            set { _protocol = value; }
        }

        private string _cmd = string.Empty;
        /// <summary>
        ///  指令
        /// </summary>
        public string Cmd
        {
            get { return _cmd; }
            set { _cmd = value; }
        }

        private string _Source = string.Empty;
        /// <summary>
        /// 来源
        /// </summary>
        public string Source
        {
            get { return _Source; }
            set { _Source = value; }
        }
        private string _Nickname = string.Empty;
        /// <summary>
        /// 对方昵称
        /// </summary>
        public string Nickname
        {
            get { return _Nickname; }
            set { _Nickname = value; }
        }
        private string _Toid = string.Empty;
        /// <summary>
        ///对方libraID
        /// </summary>
        public string Toid
        {
            get { return _Toid; }
            set { _Toid = value; }
        }
        /// <summary>
        /// 本地自己libraID
        /// </summary>
        private string _FromId = string.Empty;
        public string FromId
        {
            get { return _FromId; }
            set { _FromId = value; }
        }

        /// <summary>
        /// Holds the time Clear last ran until a request time is assigned, so an unfilled record
        /// carries its creation or reset time.
        /// </summary>
        private DateTime _callMeTime;
        /// <summary>
        /// CallMe请求时间
        /// </summary>
        public DateTime CallMeTime
        {
            get { return _callMeTime; }
            set { _callMeTime = value; }
        }

        private string _touriid =string.Empty;
        /// <summary>
        /// sipurl
        /// </summary>
        public string Tourid
        {
            get { return _touriid; }
            set { _touriid = value; }
        }

        private string _fromuriid = string.Empty;
        /// <summary>
        /// sipurl
        /// </summary>
        public string Fromurid
        {
            get { return _fromuriid; }
            set { _fromuriid = value; }
        }

        /// <summary>
        /// Clear does not reset this field, Fill does not set it and IsValid does not check it, so
        /// it keeps its last assigned value across reuse.
        /// </summary>
        private string _fromFTid = string.Empty;
        public string FromFTid
        {
            get { return _fromFTid; }
            set { _fromFTid = value; }
        }

        private bool _processed=false;
        /// <summary>
        /// 是否已经被处理过
        /// </summary>
        public bool Processed
        {
            get { return _processed; }
            set { _processed = value; }
        }


        #endregion attributes

        #region constructors

        /// <summary>
        /// 默认构建，要求之后fill
        /// </summary>
        public CallMeInfo()
        {
            Clear();
        }

        #endregion constructors
        #region operations

        /// <summary>
        /// 填充数据
        /// </summary>
        /// <param name="protocol"></param>
        /// <param name="cmd"></param>
        /// <param name="source"></param>
        /// <param name="nickname"></param>
        /// <param name="toid"></param>
        /// <param name="fromId"></param>
        /// <param name="fromuri"></param>
        /// <param name="touri"></param>
        /// <param name="callMeTime"></param>
        /// <param name="processed"></param>
        public void Fill(string protocol, string cmd, string source, string nickname,
            string toid, string fromId, string fromuri, string touri,DateTime callMeTime,bool processed)
        {
            // fromuri comes before touri in the argument order, and FromFTid is left unchanged.
            _protocol = protocol;
            _cmd = cmd;
            _Source = source;
            _Nickname = nickname;
            _Toid = toid;
            _FromId = fromId;
            _fromuriid = fromuri;
            _touriid = touri;
            _callMeTime = callMeTime;
            _processed = processed;
        }


        /// <summary>
        /// is this callme info valid
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // Each of the eight string fields must be non-empty. Because == on strings compares
            // contents, any empty value fails, while a null field is not equal to string.Empty and
            // counts as present. Time, Processed and FromFTid are not checked.
            if (string.Empty == _protocol || string.Empty == _cmd || string.Empty == _Source
                || string.Empty == _Nickname || string.Empty == _Toid || string.Empty == _FromId
                || string.Empty == _touriid || string.Empty == _fromuriid)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 清除无效的CallMe记录
        /// </summary>
        public void Clear()
        {
            _protocol = string.Empty;
            _cmd = string.Empty;
            _Source = string.Empty;
            _Nickname = string.Empty;
            _Toid = string.Empty;
            _FromId = string.Empty;
            _fromuriid = string.Empty;
            _touriid = string.Empty;
            // Clear stamps the current time, so a cleared record never looks older than the moment
            // it was reset.
            _callMeTime = DateTime.Now;
            _processed=false;
        }
        #endregion operations
    }
}
