/*
 * Subscribes to contacts' presence by starting an asynchronous operation and blocking the calling
 * thread until its success or error handler signals the event, or TimeOut passes. The handlers set
 * the shared result flag that Execute returns.
 */
using System;
using System.Threading;
using Zenmevio.Utils;

namespace WelreTia
{
	/// <summary>
	/// 订阅联系人状态
	/// </summary>
	public sealed class SubscribePresenceAction : LoginAction
	{
		private const string errorMessage = "订阅联系人状态出现错误";
		private bool result;
		/// <summary>
		/// Created on first use and reused. Being auto-reset, one Set releases one wait.
		/// </summary>
		private AutoResetEvent waitSubscribe;

		public SubscribePresenceAction(User user, ILoginListner listner)
			: base(user, listner)
		{
		}

		#region Properties

		public override LoginStage LoginStage
		{
			get { return LoginStage.SubscribePresence; }
		}

		public override bool LocalCacheHit
		{
			get
			{
				return true;
			}
		}

		public override int TimeOut
		{
			get
			{
				return SubscribeTimeOut;
			}
		}

		public override bool Execute()
		{
			try
			{
				this.result = false;

				NotifyMessage("开始订阅联系人状态");

				AsyncBizOperation op = new AsyncBizOperation(User);
				op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
				op.Successed += new EventHandler(op_Successed);

				if (waitSubscribe == null)
				{
					waitSubscribe = new AutoResetEvent(false);
				}

				User.ContactList.AsyncSubscribeContactsV4(op);

				if (!waitSubscribe.WaitOne(TimeOut, false))
				{
					// After a timeout the operation's handlers are removed, so a late callback
					// cannot change result. Execute then returns false.
					ReflectionHelper.ClearAllEvents(op);
					NotifyLoginFailed(errorMessage, ExceptionType.CommonException, null);
				}

				NotifyMessage("订阅联系人状态结束");
			}
			catch (Exception ex)
			{
				NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
			}
			return this.result;
		}

		void op_Successed(object sender, EventArgs e)
		{
			// result is written before Set, so the waiting thread reads true once it wakes.
			this.result = true;
			waitSubscribe.Set();
		}

		void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
		{
			NotifyLoginFailed(errorMessage, ExceptionType.CommonException, null);
			this.result = false;
			waitSubscribe.Set();
		}

		public override void Cancel()
		{
		}

		public override void Dispose()
		{
		}

		public override void Clear()
		{
			this.result = false;
			// Resets the User's subscription flags along with the result.
			this.User.SubscribePresenceOK = false;
			this.User.BeenSubscribedPresence = false;
		}
		#endregion
	}
}
