/*
 * Static front end that starts the collection module for one user when the server allows it, picks
 * randomized upload and record intervals, and ties its timers to the user's online status. Going
 * online registers both timer callbacks and triggers an immediate upload, while going offline
 * unregisters them. Log entries and status changes are forwarded as keyed records, filtered by the
 * user's stored setting.
 */
using System;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace WelreTia.SOLDETIA
{
	public class SoldetiaManager
	{
		private static int _uploadSpan;
		private static int _recordSpan;
		private static User _currentUser;
		private static InternalSoldetiaManager _internalSoldetiaManager;

		private SoldetiaManager() { }

		/// <summary>
		///  Feip是否开启
		/// </summary>
		public static bool SoldetiaEnabled
		{
			get
			{
				return !FuncLimitedSetting.Server0630Limited;
			}
		}

		/// <summary>
		/// 初始化Feip,在用户注册成功后调用
		/// </summary>
		/// <param name="currentUser"></param>
		public static void Create(User currentUser)
		{
			// When disabled, nothing is created and _internalSoldetiaManager stays null, so every
			// other entry point repeats this check.
			if(!SoldetiaEnabled)           //服务器不支持Feip
				return;

		    ClientLogger.WriteGeneral("启动Feip...");
			Random rd = new Random(Environment.TickCount);
			// rd.Next(-60, 60) yields -60..59, so the span is 240..359 times 600, that is
			// 144000..215400, with the tick-count seed varying it on each start.
			_uploadSpan = (rd.Next(-60, 60) + 300) * 60 * 10;
			// Next(14, 16) returns only 14 or 15, giving 8400 or 9000.
			_recordSpan = rd.Next(14, 16) * 60 * 10;
			_currentUser = currentUser;
			_internalSoldetiaManager =InternalSoldetiaManager.CreateInstance(currentUser);
			// Timers are started only from this handler, so nothing is collected or uploaded until
			// the status changes to Online.
			_currentUser.RealtimeStatusChanged += currentUser_StatusChanged;
		}

		/// <summary>
		/// Feip的释放方法
		/// </summary>
		public static void Dispose()
		{
			if (!SoldetiaEnabled)   //服务器不支持Feip
				return;

			ClientLogger.WriteGeneral("Soldetia", "Dispose Soldetia!");
			_internalSoldetiaManager.Dispose();

		}


		/// <summary>
		/// 记录日志
		/// </summary>
		/// <param name="category"></param>
		/// <param name="infoLevel"></param>
		/// <param name="summary"></param>
		/// <param name="detail"></param>
		public static void RecordLog(string category, int infoLevel, string summary, string detail)
		{
			if (!SoldetiaEnabled)   //服务器不支持Feip
				return;

			// Guards against calls made before Create has stored the user and the instance.
			if (_currentUser == null||_internalSoldetiaManager==null)
			{
				return;
			}
		    // With Enable only exceptions are recorded; with Unknow, LogIn and exceptions are
		    // recorded only while the user is not online; any other setting records nothing.
		    switch (UserSOLDETIASetting)
		    {
                case SOLDETIASetting.Enable:
                    {
                        if (category == "Exception")
                        {
                            _internalSoldetiaManager.Record(category, string.Format("Summary:{0};Detail:{1}", summary, detail));
                        }
                    }
                    break;
                case SOLDETIASetting.Unknow:
                    {
                        if (_currentUser.Status != UserAccountStatus.Online)
                        {
                            switch (category)
                            {
                                case "LogIn":
                                    {
                                        _internalSoldetiaManager.Record(category, string.Empty);
                                    }
                                    break;
                                case "Exception":
                                    {
                                        _internalSoldetiaManager.Record(category, string.Format("Summary:{0};Detail:{1}", summary, detail));
                                    }
                                    break;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
		}

		public static event EventHandler UserSoldetiaSettingChanged;

		public static SOLDETIASetting UserSOLDETIASetting
		{
			get
			{
				return _currentUser.Configuration.UserSetting.SoldetiaSetting;
			}
			set
			{
				// The event fires only on the first change away from Unknow and before the new
				// value is stored, so handlers reading this property still see Unknow; it passes a
				// null sender and null args.
				if (_currentUser.Configuration.UserSetting.SoldetiaSetting==SOLDETIASetting.Unknow&&value!=SOLDETIASetting.Unknow)
				{
                    if (UserSoldetiaSettingChanged != null)
                        UserSoldetiaSettingChanged(null, null);

				}
				_currentUser.Configuration.UserSetting.SoldetiaSetting = value;
			}
		}

		/// <summary>
		/// 定时上传定时处理函数
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void UploadTick(object sender, EventArgs e)
		{
		    ClientLogger.WriteGeneral("Feip定时上传启动...");
			_internalSoldetiaManager.TimingUpload();
		}

		/// <summary>
		/// 定时收集处理函数
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void RecordTick(object sender, EventArgs e)
		{
			ClientLogger.WriteGeneral("Feip定时收集启动...");
			_internalSoldetiaManager.TimimgRecords();
		}

		private static void currentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
		{
			if (e.NewStatus == UserAccountStatus.Online)
			{
				GlobalTimer.Register(UploadTick, _uploadSpan);
				GlobalTimer.Register(RecordTick, _recordSpan);
				// The new status name is used as the record key, with an empty value.
				_internalSoldetiaManager.Record(e.NewStatus.ToString(), string.Empty);

				// ClearRecords runs before the immediate upload below, but only once the user has
				// chosen a setting other than Unknow.
				if (UserSOLDETIASetting != SOLDETIASetting.Unknow)
				{
					_internalSoldetiaManager.ClearRecords();
				}
				_internalSoldetiaManager.TimingUpload();
			}
			else
			{
				// Unregistering stops both ticks while the user is not online, though the new
				// status is still recorded.
				GlobalTimer.Unregister(UploadTick);
				GlobalTimer.Unregister(RecordTick);
				_internalSoldetiaManager.Record(e.NewStatus.ToString(), string.Empty);
			}
		}
	}
}
