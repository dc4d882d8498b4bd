/*
 * Holds one user's mobile mailbox state (unread count, binding status and alias) and raises its
 * events through FuncDispatcher.InvokeEventHandlerInUiThread, so handlers run on the UI thread.
 * MobileMailCommandHelper writes Binding_Status and calls OnValueChange and OnOperateReturn from
 * network or pool threads. MobileEmailOperateEventArgs carries the outcome of a bind or unbind: a
 * Result flag, or the exception that stopped it.
 */
using System;
using System.Runtime.CompilerServices;

namespace WelreTia
{
	/// <summary>
	/// 139邮箱信息
	/// </summary>
	public class MobileMailInfo : UserItemBase
	{
		/// <summary>
		/// Static and writable, so one value is shared by every instance.
		/// </summary>
		public static string Postfix = "@139.com";//139邮箱的后缀名

		private int? _unReadMailCount;

		/// <summary>
		/// 未读取邮件数
		/// </summary>
		public int? UnReadMailCount
		{
			get { return this._unReadMailCount; }
			set
			{
				// Raises UnReadMailChanged on every assignment, even when the value is unchanged.
				this._unReadMailCount = value;
				OnUnReadMailChanged();
			}
		}

		private int? _binding_Status;

		/// <summary>
		/// 邮箱绑定状态
		/// </summary>
		public int? Binding_Status
		{
			get { return this._binding_Status; }
			set
			{
				this._binding_Status = value;
				//绑定的情况下，没有备注
				if (value == 1 && value != null)
				{
					Alias = string.Empty;
				}
				OnValueChange();
			}
		}

		private string _alias = string.Empty;

		/// <summary>
		/// 139邮箱备注
		/// </summary>
		public string Alias
		{
			get { return _alias; }
			set { _alias = value; }
		}


		/// <summary>
		/// 绑定信息发送变化时触发的事件
		/// </summary>
		public event EventHandler BindInfoChanged;

		/// <summary>
		/// 未读取邮件数发送变化时触发的事件
		/// </summary>
		public event EventHandler UnReadMailChanged;

		/// <summary>
		/// 139邮箱昵称改变时触发的事件
		/// </summary>
		public event EventHandler MailAliasChanged;

		/// <summary>
		/// 构造函数
		/// </summary>
		public MobileMailInfo(User owner)
			: base(owner)
		{

		}

		public void OnValueChange()
		{
			// Dispatch is skipped when no handler is subscribed.
			if (BindInfoChanged != null)
			{
				FuncDispatcher.InvokeEventHandlerInUiThread(this, BindInfoChanged, EventArgs.Empty);
			}
		}

		public void OnUnReadMailChanged()
		{
			if (UnReadMailChanged != null)
			{
				FuncDispatcher.InvokeEventHandlerInUiThread(this, UnReadMailChanged, EventArgs.Empty);
			}
		}

		public event EventHandler<MobileEmailOperateEventArgs> OperateReturn;

		public void OnOperateReturn(MobileEmailOperateEventArgs e)
		{
			if (OperateReturn != null)
			{
				FuncDispatcher.InvokeEventHandlerInUiThread(this, OperateReturn, e);
			}
		}

		/// <summary>
		/// 赋值用缺省值的函数
		/// </summary>
		internal void Clear()
		{
			// Writes the fields directly, so no change events fire while resetting.
			this._unReadMailCount = default(int?);
			this._binding_Status = default(int?);
			this._alias = string.Empty;
		}
	}

	/// <summary>
	/// 139邮箱操作返回值
	/// </summary>
	public class MobileEmailOperateEventArgs : EventArgs
	{
		/// <summary>
		/// Stays false when the operation threw; check InnerException to tell a failure from a
		/// false result.
		/// </summary>
		private bool _result;
		private Exception ex = null;

		public MobileEmailOperateEventArgs()
		{

		}

		public bool Result
		{
			get
			{
				return this._result;
			}
			set
			{
				this._result = value;
			}
		}

		public Exception InnerException
		{
			get
			{
				return this.ex;
			}
			set
			{
				this.ex = value;
			}
		}

	}
}
