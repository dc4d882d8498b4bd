using System;
using System.Collections.Generic;
using System.Text;

namespace WelreTia
{
	/// <summary>
	/// 表示异步处理并获得结果的一次业务请求
	/// </summary>
    public class AsyncBizOperation
    {
		/// <summary>
		/// 触发错误事件
		/// </summary>
		/// <param name="e"></param>
        internal void FireZenmevioErrorInUiThread(ZenmevioErrorEventArgs e)
        {
            // 生成日志
            LogHelper.LogZenmevioError(e);

            // 触发错误事件
			FuncDispatcher.InvokeEventHandlerInUiThread(this, this.ZenmevioError, e);
        }

		/// <summary>
		/// 触发成功完成事件
		/// </summary>
		/// <param name="e"></param>
        internal void FireSuccessedInUiThread(EventArgs e)
        {
			// Raised on the UI thread, so handlers may touch controls directly.
			FuncDispatcher.InvokeEventHandlerInUiThread(this, this.Successed, e);
        }

		/// <summary>
		/// 触发邀请错误的列表
		/// </summary>
		/// <param name="e"></param>
        internal void FireZenmevioErrorListInUiThread(List<ZenmevioErrorEventArgs> e)
        {
            // 生成日志
            for (int i = 0; i < e.Count; i++)
            {
                // Entries with an empty summary are not logged, but they are still delivered in
                // the list to InviteErrorList.
                if (!string.IsNullOrEmpty(e[i].Summary))
                {
                    LogHelper.LogZenmevioError(e[i]);
                }
            }

			// 触发错误事件
            FuncDispatcher.InvokeZenmevioErrorListInUiThread(this, this.InviteErrorList, e);
        }

		// 每一次请求都可以提供两个用户环境上下文，一个给UI，一个给业务

		/// <summary>
		/// 提供给UI的客户环境上下文
		/// </summary>
		private object _contextUi; // UI自用的信息

		/// <summary>
		/// 提供给业务使用的客户环境上下文
		/// </summary>
		private object _contextBiz; // 业务上下文

		/// <summary>
		/// 初始化 WelreTia.AsyncBizOperation 类的新实例
		/// </summary>
        public AsyncBizOperation()
        {
        }

		/// <summary>
		/// 初始化 WelreTia.AsyncBizOperation 类的新实例
		/// </summary>
		/// <param name="contextForUi"></param>
        public AsyncBizOperation(object contextForUi)
            : this()
        {
			// Only the UI context is set here. The business context is assigned internally through
			// ContextForBiz.
			_contextUi = contextForUi;
        }

		/// <summary>
		/// 获得用户环境上下文
		/// </summary>
        public object ContextForUi
        {
            get { return _contextUi; }
        }

		/// <summary>
		/// 获得或设置业务环境上下文
		/// </summary>
        public object ContextForBiz
        {
            get { return _contextBiz; }
            internal set { _contextBiz = value; }
        }

        bool _stopSubmitToServer;

        public bool StopSubmitToServer
        {
            get { return _stopSubmitToServer; }
			set { _stopSubmitToServer = value; }
        }

		/// <summary>
		/// 获得或设置光量级多记录收集器。
		/// </summary>
        public LightMultiMessageReceiver MultiMessageReceiver
        {
			get { return _lmmr; }
			set { _lmmr = value; }
        }

        // 光量级多记录收集器
        LightMultiMessageReceiver _lmmr;

        // 表示是否已经处理了错误
        bool? _handled;
		/// <summary>
		/// Null means no explicit value was set, so the getter falls back to whether a handler is
		/// attached.
		/// </summary>
		bool? _handledList;


        public bool IsZenmevioErrorHandled
        {
            // Unless set explicitly, the error counts as handled whenever an ZenmevioError subscriber
            // exists. Setting the value, true or false, overrides that.
            get { return _handled ?? ZenmevioError != null; }
            set { _handled = value; }
        }

        public bool IsZenmevioErrorListHandled
        {
            // Same fallback as IsZenmevioErrorHandled, based on InviteErrorList subscribers.
            get { return _handledList ?? InviteErrorList != null; }
            set { _handledList = value; }
        }

		/// <summary>
		/// 异常触发的事件
		/// </summary>
        public event EventHandler<ZenmevioErrorEventArgs> ZenmevioError;

		/// <summary>
		/// 集合方式触发的异常事件
		/// </summary>
        public event DelegateInviteErrorListEventHandler InviteErrorList;

		/// <summary>
		/// 当完成请求时触发的事件
		/// </summary>
        public event System.EventHandler Successed;
    }

    /// <summary>
    /// Imps服务器错误时使用的事件参数
    /// </summary>
    public class ZenmevioErrorEventArgs : System.EventArgs
    {
        string _desc;
        string _summary;
        bool _handled;
        System.Exception _ex;
        /// <summary>
        /// Constructors without an explicit type use 10. The exception constructor uses -1.
        /// </summary>
        int _type;

        object _context;

        int _bizCode;
        int _errorCode;

		/// <summary>
		/// 初始化 ZenmevioErrorEventArgs 类的新实例
		/// </summary>
		/// <param name="summary"></param>
        public ZenmevioErrorEventArgs(string summary)
            : this(summary, string.Empty, null, 10)
        {
        }

		/// <summary>
		/// 初始化 ZenmevioErrorEventArgs 类的新实例
		/// </summary>
		/// <param name="summary"></param>
		/// <param name="desc"></param>
        public ZenmevioErrorEventArgs(string summary, string desc)
            : this(summary, desc, null, 10)
        {
        }

		/// <summary>
		/// 初始化 ZenmevioErrorEventArgs 类的新实例
		/// </summary>
		/// <param name="summary"></param>
		/// <param name="type"></param>
        public ZenmevioErrorEventArgs(string summary, int type)
            : this(summary, string.Empty, null, type)
        {
        }

		/// <summary>
		/// 初始化 ZenmevioErrorEventArgs 类的新实例
		/// </summary>
		/// <param name="summary"></param>
		/// <param name="desc"></param>
		/// <param name="type"></param>
        public ZenmevioErrorEventArgs(string summary, string desc, int type)
            : this(summary, desc, null, type)
        {
        }

        /// <summary>
        /// 初始化 ZenmevioErrorEventArgs 类的新实例
        /// </summary>
        /// <param name="summary"></param>
        /// <param name="desc"></param>
        /// <param name="ex"></param>
        public ZenmevioErrorEventArgs(string summary, string desc, Exception ex)
            : this(summary, desc, ex, -1)
        {
           
        }

        /// <summary>
        /// 初始化 ZenmevioErrorEventArgs 类的新实例
        /// </summary>
        /// <param name="summary"></param>
        /// <param name="desc"></param>
        /// <param name="ex"></param>
        /// <param name="type"></param>
        /// <param name="context"></param>
        public ZenmevioErrorEventArgs(string summary, string desc, Exception ex, int type, object context)
            : this(summary, desc, ex, type)
        {
            this._context = context;
        }

        /// <summary>
        /// All public constructors chain here, so Handled always starts false.
        /// </summary>
        private ZenmevioErrorEventArgs(string summary, string desc, Exception ex, int type)
        {
            this._summary = summary;
            this._desc = desc;
            this._ex = ex;
            this._type = type;
            this._handled = false;
        }

		/// <summary>
		/// 获得或设置用户完成了SIP请求时的错误报告编码
		/// </summary>
		public int ErrorCode
		{
			get { return _errorCode; }
			set { _errorCode = value; }
		}

		/// <summary>
		/// 获得或设置用户提交了业务类型协议后的错误的业务编码
		/// </summary>
		public int BizCode
		{
			get { return _bizCode; }
			set { _bizCode = value; }
		}
	
		/// <summary>
		/// 指示该错误是否已经被报告给用户。
		/// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }

		/// <summary>
		/// 获得该错误的值。
		/// </summary>
        public int ErrorType
        {
            get
            {
                // When both codes are positive, the type is their decimal concatenation; for
                // example BizCode 12 and ErrorCode 404 give 12404. If the result exceeds the int
                // range, TryParse fails and 0 is returned.
                if (BizCode > 0 && ErrorCode > 0)
                {
                    int errorCode = 0;
                    int.TryParse(string.Format("{0}{1}", BizCode, ErrorCode), out errorCode);
                    return errorCode;
                }
                else
                {
                    return _type;
                }
            }
        }

		/// <summary>
		/// 指示该错误是否是一个异常。
		/// </summary>
        public bool IsException
        {
            get { return null != _ex; }
        }

		/// <summary>
		/// 获得异常对象
		/// </summary>
        public Exception ErrorException
        {
            get { return _ex; }
        }

        /// <summary>
        /// 获得错误的数据
        /// </summary>
        public string Summary
        {
            get { return _summary; }
        }

		/// <summary>
		/// 获得错误的描述
		/// </summary>
        public string Description
        {
            get { return _desc; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            LogHelper.BuildLogTextForZenmevioError(sb, this);
            return sb.ToString();
        }

		/// <summary>
		/// 获得业务上下文
		/// </summary>
        public object Context
        {
            get { return _context; }
            // Null is ignored, so once a context has been set it cannot be cleared through this
            // setter.
            set { if (value != null) _context = value; }
        }
    }
}
