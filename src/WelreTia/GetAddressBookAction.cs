/*
 * Loads the address book from local cache and then requests it from the server, reporting progress
 * messages to the listener. Neither step can stop the login: both always return true, and failures
 * are only reported and, for the request, recorded to SoldetiaManager as an RAA element.
 */
using System;



namespace WelreTia
{
    /// <summary>
    /// 获取飞信通讯录
    /// </summary>
	public sealed class GetAddressBookAction : LoginAction
	{
		public GetAddressBookAction(User user, ILoginListner listener)
			: base(user, listener)
		{
		}


		public override LoginStage LoginStage
		{
			get { return LoginStage.GetAddressBook; }
		}

		public override bool LocalCacheHit
		{
			get
			{
				try
				{
                    this.NotifyMessage("开始加载飞信通讯录本地缓存");

					this.User.AddressBookList.LoadAddressBookToLocal();
                    this.NotifyMessage("加载飞信通讯录本地缓存结束");
					return true;
				}
				catch (Exception ex)
				{
					// The cache load counts as a hit even when it fails, so a broken cache never
					// blocks the login sequence.
					NotifyException("加载飞信通讯录本地缓存过程中出现错误", ex);
					return true;
				}
			}
		}


		public override bool Execute()
		{
			try
			{
                NotifyMessage("开始获取飞信通讯录");
				this.User.AddressBookList.AsyncGetAddressBookList(new AsyncBizOperation());
                NotifyMessage("获取飞信通讯录结束");
			}
			catch (Exception ex)
			{
				// Attributes a, b, c and d carry the server time, an empty code, the error type
				// "sipc" and a summary.
				NotifyException("获取飞信通讯录过程中发生错误", ex);

                string ts =User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss");
                string xml = String.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", ts, "", "sipc", "获取飞信通讯录过程中发生错误");
                this.User.SoldetiaManager.Record(xml);
			}
			return true;
		}
	}
}
