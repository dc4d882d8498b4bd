/*
 * Runs the client's update cycle: a timer and a startup call start a background thread that asks a
 * navigator server for the update server URL and fetches an UpdateInfo. When its target version
 * differs from the running one, the thread takes a named mutex, downloads the package, and later
 * launches it as an installer and exits the application. Manual checks go through a wizard and a
 * dedicated thread that replaces any automatic one, and their result is raised on the UI thread.
 * Checks serialize on the static locker and share the cached server URL, the last check time,
 * updateInfo and the _isNotifiedUser flag. Files on disk (the server info file, its ".target" copy
 * and the package) decide whether an existing package is kept or deleted.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Threading;
using System.Text;

using Zenmevio.Utils;
using WelreTia;
using Zenmevio.Client.Base;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;


namespace Zenmevio.Client.Pc
{
	internal class LiveUpdate
	{
		// 是否可以登录
		private bool _canLogin = true;

		// 工作路径信息
		private WorkPathInfo _workPath = new WorkPathInfo();

		public LiveUpdate()
		{

		}

		/// <summary>
		/// Wires the singleton's own handlers to its events on first use of the type, so
		/// onCheckComplete is never null afterwards; Check relies on that as a gate before it
		/// downloads.
		/// </summary>
		static LiveUpdate()
		{
			Instance.OnCheckComplete += new EventHandler<UpdateInfo>(Instance.Update_OnCheckComplete);
			Instance.OnManualCheckUpdateComplete += new EventHandler<UpdateInfo>(Instance.Update_OnManualCheckComplete);
		}

		private Thread liveUpdateThread;
		private Mutex downloadMutex;
		/// <summary>
		/// Backing delegates for the events below; Check and ManulCheck read them directly to test
		/// for subscribers and to raise them.
		/// </summary>
		private EventHandler<UpdateInfo> onCheckComplete;
		private EventHandler<UpdateInfo> onManualCheckComplete;
		private EventHandler<UpdateInfo> onManualCheckUpdateComplete;
		public event EventHandler<UpdateInfo> OnCheckComplete
		{
			add
			{
				this.onCheckComplete = (EventHandler<UpdateInfo>)Delegate.Combine(this.onCheckComplete, value);
			}
			remove
			{
				this.onCheckComplete = (EventHandler<UpdateInfo>)Delegate.Remove(this.onCheckComplete, value);
			}
		}
		public event EventHandler<UpdateInfo> OnManualCheckComplete
		{
			add
			{
				this.onManualCheckComplete = (EventHandler<UpdateInfo>)Delegate.Combine(this.onManualCheckComplete, value);
			}
			remove
			{
				this.onManualCheckComplete = (EventHandler<UpdateInfo>)Delegate.Remove(this.onManualCheckComplete, value);
			}
		}
		public event EventHandler<UpdateInfo> OnManualCheckUpdateComplete
		{
			add
			{
				this.onManualCheckUpdateComplete = (EventHandler<UpdateInfo>)Delegate.Combine(this.onManualCheckUpdateComplete, value);
			}
			remove
			{
				this.onManualCheckUpdateComplete = (EventHandler<UpdateInfo>)Delegate.Remove(this.onManualCheckUpdateComplete, value);
			}
		}
		public WorkPathInfo WorkPath
		{
			get
			{
				return _workPath;
			}
		}
		public UpdateInfo UpdateInfo
		{
			get
			{
				return updateInfo;
			}
		}

		/// <summary>
		/// Interval between automatic checks in milliseconds, drawn once in Create: r.Next(10, 20)
		/// yields 10 to 19, so 12 gives 12*60*60*1000 = 43,200,000 ms, or 12 hours.
		/// </summary>
		private double _checkSpan;
		private IFrameworkWindow _mainWnd;

		/// <summary>
		/// Starts at DateTime.MinValue, so the first automatic or forced check is never throttled;
		/// Check sets it only after a successful fetch, and ManulCheck sets it on start.
		/// </summary>
		private static DateTime _checkTime;
		private static LiveUpdate _instance;
		private static string _liveupdateUrl;

		private UpdateInfo updateInfo;
		/// <summary>
		/// Set while an update prompt is open, so a second check arriving meanwhile does not open
		/// another prompt; it is always reset in a finally block.
		/// </summary>
		private static bool _isNotifiedUser = false;
		private static object locker = new object();
		private static object signal = new object();


		/// <summary>
		/// Created lazily on first access; the static constructor itself goes through this
		/// property, so the instance exists before any caller sees it.
		/// </summary>
		public static LiveUpdate Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new LiveUpdate();
				}
				return _instance;
			}
		}


		/// <summary>
		/// The timer fires AsyncCheck_Tick repeatedly, but each spawned thread returns at once
		/// unless _checkSpan has passed since _checkTime, so checks actually happen only a few
		/// times a day.
		/// </summary>
		public static void Create(IFrameworkWindow mainWnd, string liveupdateUrl)
		{
			Instance._mainWnd = mainWnd;
			_liveupdateUrl = liveupdateUrl;

			Random r = new Random(Environment.TickCount);
			Instance._checkSpan = (r.Next(10, 20) * 60 * 60 * 1000);

			GlobalTimer.Register(new EventHandler(AsyncCheck_Tick), 6000, TimerHandlerPriority.BelowNormal);

			Instance.AsyncCheck(false);
		}

		// 开始一个异步线程去检查系统是否有可更新软件
		private static void AsyncCheck_Tick(object sender, EventArgs e)
		{
			Instance.AsyncCheck(false);
		}

		// 打开Wizard框进行手动检查升级
		public static void ManulCreate(IFrameworkWindow mainWnd)
		{
			// Keeps the window set by Create, if there is one, so a manual check does not replace
			// it.
			if (Instance._mainWnd == null)
			{
				Instance._mainWnd = mainWnd;
			}


			using (LiveUpdateWizard lw = new LiveUpdateWizard(mainWnd))
			{
				DialogResult result = lw.ShowDialog();
				// Only a Yes result from the wizard raises the completion event below; it carries
				// whatever updateInfo the last check left, which may be null.
				if (result != DialogResult.Yes)
				{
					return;
				}
			}

			if (Instance.onManualCheckUpdateComplete != null)
			{
				FuncDispatcher.InvokeEventHandlerInUiThread<UpdateInfo>(Instance, Instance.onManualCheckUpdateComplete, Instance.UpdateInfo);
			}
		}

		private static bool IsDisabledLiveUpdate()
		{
			// A case-insensitive "Off" in the debug switch disables update checks.
			return string.Equals(FixedClientSetting.Instance.Debug_LiveUpdateSwitch, "Off", StringComparison.OrdinalIgnoreCase);
		}


		// 开始一个异步线程去检查系统是否有可更新软件
		private void AsyncCheck(bool forceCheck)
		{
			// The thread name is used as a marker: while the stored thread is the manual one,
			// automatic and forced checks are skipped. The field keeps the last thread even after
			// it ends, so once a manual check has started, every later call returns here.
			lock (locker)
			{
				try
				{
					if (this.liveUpdateThread != null && "Zenmevio.Client.Pc CheckUpdate.ManulCheck" == this.liveUpdateThread.Name)
					{
						return;
					}
					if (forceCheck)
					{
						this.liveUpdateThread = new Thread(new ThreadStart(this.ForceCheck));
						this.liveUpdateThread.Name = "Zenmevio.Client.Pc CheckUpdate.Force";
						this.liveUpdateThread.IsBackground = true;
						this.liveUpdateThread.Priority = ThreadPriority.Highest;
					}
					else
					{
						this.liveUpdateThread = new Thread(new ThreadStart(this.AutoCheck));
						this.liveUpdateThread.Name = "Zenmevio.Client.Pc CheckUpdate.Auto";
						this.liveUpdateThread.IsBackground = true;
						this.liveUpdateThread.Priority = ThreadPriority.Lowest;
					}
					this.liveUpdateThread.Start();
				}
				catch
				{
					// If the thread cannot be created, login stays allowed.
					this._canLogin = true;
				}
			}
		}

		internal void AsyncManulCheck()
		{
			lock (LiveUpdate.locker)
			{
				// A running automatic or forced thread is aborted so the manual check can take
				// over. ReleaseMutex throws when the calling thread does not own the mutex, which
				// leads to the catch that closes the handle instead.
				if (this.liveUpdateThread != null && this.liveUpdateThread.Name != "Zenmevio.Client.Pc CheckUpdate.ManulCheck")
				{
					try
					{
						this.liveUpdateThread.Abort();
						if (this.downloadMutex != null)
						{
							this.downloadMutex.ReleaseMutex();
						}
					}
					catch
					{
						try
						{
							if (this.downloadMutex != null)
							{
								this.downloadMutex.Close();
							}
						}
						catch
						{
						}
						StaticTools.LogMessage(this.WorkPath.LogFile, "结束后台更新检查线程");
					}
				}
				// The name given here is the marker that AsyncCheck tests.
				this.liveUpdateThread = new Thread(new ThreadStart(this.ManulCheck));
				this.liveUpdateThread.Name = "Zenmevio.Client.Pc CheckUpdate.ManulCheck";
				this.liveUpdateThread.IsBackground = true;
				this.liveUpdateThread.Priority = ThreadPriority.Highest;
				this.liveUpdateThread.Start();
			}
		}

		private void ForceCheck()
		{
			Check(true);
		}

		// 开始一个异步线程去检查系统是否有可更新软件
		private void AutoCheck()
		{
			Check(false);
		}

		/// <summary>
		/// Throttles, fetches and decides. updateInfo is cleared first, so a throttled call leaves
		/// it null. A forced check needs at least one hour since _checkTime, and an automatic one
		/// needs _checkSpan: with a span of 43,200,000 ms and a last check 5 hours ago (18,000,000
		/// ms), it returns.
		/// </summary>
		private void Check(bool forceCheck)
		{
			if (IsDisabledLiveUpdate())
			{
				_canLogin = true;
			}

			lock (locker)
			{
				this.updateInfo = null;
				DateTime checkTime = LiveUpdate._checkTime;
				TimeSpan ts = DateTime.Now - checkTime;
				if ((forceCheck && ts.TotalHours < 1) ||
					(!forceCheck && ts.TotalMilliseconds < this._checkSpan))
				{
					return;
				}

				try
				{
					ClientLogger.WriteGeneral("检查系统更新……");
					// Returns the cached URL when there is one; otherwise asks the navigator
					// server.
					_liveupdateUrl = GetLiveupdateServerUrl();

					if (IsDisabledLiveUpdate() || string.IsNullOrEmpty(_liveupdateUrl))
					{
						return;
					}

					this.updateInfo = GetUpdateInfo();

					// The time is recorded only after a successful fetch, so a failed check is
					// retried on the next timer tick.
					LiveUpdate._checkTime = DateTime.Now;

					//强制更新
					if (this.updateInfo != null && this.updateInfo.Type == UpdateType.force)
					{
						this._canLogin = false;
					}
					else
					{
						_canLogin = true;
					}
				}
				catch (Exception e)
				{
					ClientLogger.WriteGeneral("检查更新失败", e.ToString(), ZenmevioTraceLevel.Error);
					try
					{
						StaticTools.LogError(this.WorkPath.LogFile, e);
					}
					catch { }

					// Clearing the cached URL makes the next check ask the navigator server again.
					_liveupdateUrl = string.Empty;
					this.updateInfo = null;

					try
					{
						File.Delete(StaticTools.GetFullPath(WorkPath.SvrInfoFile)); //吧原有文件删除，以防止下一次更新误用原文件。
						File.Delete(StaticTools.GetFullPath(WorkPath.SvrInfoFile + ".downloading"));
					}
					catch { }

					_canLogin = true;
					RecordErrorToSoldetia("", "检查系统更新发生错误");
					return;
				}
			}

			// Runs outside the lock. The server's target version is compared with the URL-encoded
			// running version, the same encoding GetUpdateInfo sends; CheckInstall then decides
			// whether the download should go ahead.
			if (this.updateInfo != null
				&& this.updateInfo.TargetVersion != HttpWebRequestHelper.UrlEncode(FixedClientSetting.Instance.Version)
				&& onCheckComplete != null)
			{
				if (CheckInstall())
				{
					try
					{
						Update_OnCheckComplete(this, this.updateInfo);
					}
					catch (Exception exce)
					{
						StaticTools.LogMessage(WorkPath.LogFile, exce.StackTrace);
					}
				}
			}
			else
			{
				//若既无更新也不强制更新则将ClientUpdate.exe、ServerVersion.xml删除
				StaticTools.LogMessage(WorkPath.LogFile, "不需要进行更新");
				try
				{
					File.Delete(StaticTools.GetFullPath(WorkPath.SvrInfoFile));
					File.Delete(StaticTools.GetFullPath(WorkPath.SvrInfoFile + ".target"));
					File.Delete(StaticTools.GetFullPath(WorkPath.SvrInfoFile + ".Downloading"));
					File.Delete(StaticTools.GetFullPath(WorkPath.ClientUpdateFile));
					File.Delete(StaticTools.GetFullPath(WorkPath.ClientUpdateFile + ".Downloading"));

				}
				catch { }
			}
		}

		/// <summary>
		/// Sets _checkTime at once, so automatic checks are throttled after a manual one, and
		/// stores "next" in the user's LiveUpdateTime setting. The window must be a MainForm for
		/// the cast to succeed.
		/// </summary>
		private void ManulCheck()
		{
			lock (locker)
			{
				this.updateInfo = null;
				LiveUpdate._checkTime = DateTime.Now;

				try
				{
					MainWindowSetting mwSetting = ((MainForm)this._mainWnd).CurrentUser.Configuration.UserSetting.MainWindowSetting;
					mwSetting.LiveUpdateTime = "next";
					StaticTools.LogMessage(WorkPath.LogFile, "在线检查系统更新……");
					_liveupdateUrl = GetLiveupdateServerUrl();
					this.updateInfo = GetUpdateInfo();
				}
				catch (Exception e)
				{
					ClientLogger.WriteGeneral("在线检查更新失败", e.ToString(), ZenmevioTraceLevel.Error);
					StaticTools.LogError(WorkPath.LogFile, e);

					try
					{
						StaticTools.LogError(this.WorkPath.LogFile, e);
					}
					catch { }

					_liveupdateUrl = string.Empty;
					this.updateInfo = null;

					try
					{
						File.Delete(StaticTools.GetFullPath(WorkPath.SvrInfoFile)); //吧原有文件删除，以防止下一次更新误用原文件。
						File.Delete(StaticTools.GetFullPath(WorkPath.SvrInfoFile + ".downloading"));
					}
					catch { }
				}
			}

			// Subscribers always get a call: the info when an update exists, otherwise null, which
			// Update_OnManualCheckComplete treats as nothing to do.
			if (this.updateInfo != null
				&& this.updateInfo.TargetVersion != HttpWebRequestHelper.UrlEncode(FixedClientSetting.Instance.Version)
				&& onManualCheckComplete != null)
			{
				FuncDispatcher.InvokeEventHandlerInUiThread<UpdateInfo>(this, onManualCheckComplete, this.updateInfo);
				return;
			}

			FuncDispatcher.InvokeEventHandlerInUiThread<UpdateInfo>(this, onManualCheckComplete, null);
		}


		// 判断该用户是否可以登录
		private bool CanLogin()
		{
			Check(true);
			return _canLogin;
		}

		/// <summary>
		/// Returns true to let the download continue and false to stop it. A package whose
		/// ".target" file matches the new info (same version, hash and URL) is offered for install;
		/// on a mismatch both files are deleted so a fresh package is fetched. Declining a forced
		/// update exits the application unless the user status is InGCS.
		/// </summary>
		private bool CheckInstall()
		{
			MainWindowSetting mwSetting
				= ((MainForm)this._mainWnd).CurrentUser.Configuration.UserSetting.MainWindowSetting;
			if (mwSetting.LiveUpdateTime == "nerver" && this.updateInfo.Type != UpdateType.force)
			{
				// With this setting and a non-forced update, no prompt is shown and the download
				// continues.
				return true;
			}

			if (_isNotifiedUser)
			{
				return true;
			}

			try
			{
				string updateFile = StaticTools.GetFullPath(WorkPath.ClientUpdateFile);
				_isNotifiedUser = true;

				//是否需要更新。
				string updateConfigName = StaticTools.GetFullPath(WorkPath.SvrInfoFile + ".target");
				bool configNameExists = File.Exists(updateConfigName);
				bool updateFileExists = File.Exists(updateFile);
				if (updateFileExists)
				{
					if (configNameExists)
					{
						UpdateInfo lastVersionUpdateInfo = new UpdateInfo(updateConfigName);
						if (lastVersionUpdateInfo.TargetVersion != updateInfo.TargetVersion
							|| lastVersionUpdateInfo.HashCode != updateInfo.HashCode
							|| lastVersionUpdateInfo.DownloadURL != updateInfo.DownloadURL)
						{
							File.Delete(updateFile);
							File.Delete(updateConfigName);
							return true;
						}
						using (PromptLiveUpdate promptLiveUpdate = new PromptLiveUpdate(updateInfo, this._mainWnd))
						{
							if (promptLiveUpdate.ShowUpdate() != DialogResult.Yes)
							{
								if (updateInfo.Type == UpdateType.force
									&& _mainWnd.AccountManager.CurrentUser.Status != UserAccountStatus.InGCS)
								{
									ShellHelper.ApplicationExit();
								}

								return false;
							}

							// Install always ends by exiting the application.
							Install(updateFile);
						}

					}
				}
			}
			catch (Exception e)
			{
				StaticTools.LogError(WorkPath.LogFile, e);
				ClientLogger.WriteGeneral("更新失败", e.ToString(), ZenmevioTraceLevel.Error);
				RecordErrorToSoldetia("", "更新失败");
			}
			finally
			{
				_isNotifiedUser = false;
			}
			return true;
		}

		private void RecordErrorToSoldetia(string code, string summary)
		{
			// Builds one RAA element holding server time, code, the fixed kind "exception" and the
			// summary, and hands it to the current user's SoldetiaManager.
			string record = string.Format(@"<RAA a=""{0}"" b=""{1}"" c=""{2}"" d=""{3}""/>",
				WelreTia.User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), code, "exception", summary);
			_mainWnd.AccountManager.CurrentUser.SoldetiaManager.Record(record);
		}

		// 检查更新完成(手动检查更新)
		private void Update_OnManualCheckComplete(object sender, UpdateInfo e)
		{
			// Manual path: after the user confirms, the window and any form tagged ABOUT_TAG are
			// hidden, the user is logged out, the package is downloaded with UI and then
			// installed. A ".target" file means an earlier download exists, so ContinueUpdate is
			// shown instead of PromptLiveUpdate.
			if (string.IsNullOrEmpty(_liveupdateUrl) || e == null ||
				string.IsNullOrEmpty(e.DownloadURL))
			{
				return;
			}

			bool createdNewMutex = false;
			Mutex thisMutex = null;
			// A named mutex is shared by all processes, so only one download runs system-wide; the
			// automatic path uses the same name.
			thisMutex = new Mutex(true, "Zenmevio.pc.client.liveupdate", out createdNewMutex);
			if (!createdNewMutex)
			{
				StaticTools.LogMessage(WorkPath.LogFile, "有正在下载更新，退出。");
				return;
			}
			this.downloadMutex = thisMutex;

			if (updateInfo != null)
			{
				// The saved file is later moved to ".target" by Download, where it describes the
				// package being fetched.
				updateInfo.Save(StaticTools.GetFullPath(WorkPath.SvrInfoFile));
			}

			try
			{
				string updateConfigName = StaticTools.GetFullPath(WorkPath.SvrInfoFile + ".target");
				bool configNameExists = File.Exists(updateConfigName);

				// Returning inside the try still runs the finally that releases the mutex.
				if (_isNotifiedUser)
				{
					return;
				}

				try
				{
					_isNotifiedUser = true;
					if (configNameExists)
					{
						using (ContinueUpdate continueUpdate = new ContinueUpdate(e, this._mainWnd))
						{
							if (continueUpdate.ShowUpdate() != DialogResult.Yes)
							{
								return;
							}
						}
					}
					else
					{
						using (PromptLiveUpdate promptLiveUpdate = new PromptLiveUpdate(e, this._mainWnd))
						{
							if (promptLiveUpdate.ShowUpdate() != DialogResult.Yes)
							{
								return;
							}
						}

					}
				}
				finally
				{
					_isNotifiedUser = false;
				}

				// The URL can be cleared by a failed check while the dialog was open.
				if (string.IsNullOrEmpty(_liveupdateUrl))
				{
					return;
				}
				this._mainWnd.HideMainWindow();
				foreach (Form openForm in Application.OpenForms)
				{
					if (((string)openForm.Tag) == "ABOUT_TAG")
					{
						try
						{
							if ((openForm != null)
								&& (!openForm.IsDisposed))
							{
								openForm.Hide();
							}
							break;
						}
						catch { }
					}
				}

				this._mainWnd.AccountManager.LogoutForcibly();
				// 先下载
				Download(updateInfo, true);
				string updateFile = StaticTools.GetFullPath(WorkPath.ClientUpdateFile);
				Install(updateFile);
			}
			catch (Exception ee)
			{
				StaticTools.LogError(WorkPath.LogFile, ee);
				ClientLogger.WriteGeneral("更新失败", ee.ToString(), ZenmevioTraceLevel.Error);
			}
			finally
			{
				downloadMutex.ReleaseMutex();
				downloadMutex.Close();
			}
		}


		// 检查更新完成
		private void Update_OnCheckComplete(object sender, UpdateInfo e)
		{
			// Automatic path: holds the same mutex and downloads without UI. Install is not done
			// here; a later check finds the finished package in CheckInstall.
			if (string.IsNullOrEmpty(_liveupdateUrl) || e == null ||
				string.IsNullOrEmpty(e.DownloadURL))
			{
				return;
			}


			bool createdNewMutex = false;
			Mutex thisMutex = null;
			thisMutex = new Mutex(true, "Zenmevio.pc.client.liveupdate", out createdNewMutex);
			if (!createdNewMutex)
			{
				StaticTools.LogMessage(WorkPath.LogFile, "有正在下载更新，退出。");
				return;
			}
			this.downloadMutex = thisMutex;

			if (updateInfo != null)
			{
				updateInfo.Save(StaticTools.GetFullPath(WorkPath.SvrInfoFile));
			}

			try
			{
				Download(updateInfo, false);
			}
			finally
			{
				downloadMutex.ReleaseMutex();
				downloadMutex.Close();
			}
		}
		/// <summary>
		/// 下载文件
		/// </summary>
		/// <param name="displayUI">是否需要显示下载界面。</param>
		private void Download(UpdateInfo updateInfo, bool displayUI)
		{
			//是否需要更新。
			string updateConfigName = StaticTools.GetFullPath(WorkPath.SvrInfoFile + ".target");
			// Read before the ".target" file is replaced below, so it reflects the earlier
			// download.
			bool configNameExists = File.Exists(updateConfigName);
			//下载重定向URL
			if (string.IsNullOrEmpty(_liveupdateUrl))
			{
				return;
			}

			string updateFile = StaticTools.GetFullPath(WorkPath.ClientUpdateFile);

			string downloadUri = string.Empty;
			// A relative DownloadURL is resolved against the server URL: "pkg/a.exe" against a
			// base ending in "/lu/" gives ".../lu/pkg/a.exe". An empty or malformed value falls
			// back to the fixed default address.
			if (string.IsNullOrEmpty(updateInfo.DownloadURL))
			{
				downloadUri = "http://www.imclient.example";
			}
			else
			{
				try
				{
					Uri baseUri = new Uri(_liveupdateUrl);
					Uri targetUri = new Uri(baseUri, updateInfo.DownloadURL);
					downloadUri = targetUri.AbsoluteUri;
				}
				catch
				{
					downloadUri = "http://www.imclient.example";
				}
			}


			if (configNameExists)
			{
				UpdateInfo lastVerUpdateInfo = new UpdateInfo(updateConfigName);
				if (lastVerUpdateInfo.TargetVersion != updateInfo.TargetVersion
					|| lastVerUpdateInfo.HashCode != updateInfo.HashCode
					|| lastVerUpdateInfo.DownloadURL != updateInfo.DownloadURL)
				{
					//不符合续传条件，删除旧的升级文件和配置文件
					File.Delete(updateFile);
					File.Delete(updateFile + ".Downloading");
				}

				// The old ".target" is always removed, and the fresh server info is moved into its
				// place, so ".target" describes the package now being fetched.
				File.Delete(updateConfigName);
			}

			if (File.Exists(StaticTools.GetFullPath(WorkPath.SvrInfoFile)))
			{
				try
				{
					File.Move(StaticTools.GetFullPath(WorkPath.SvrInfoFile), updateConfigName);
				}
				catch { }
			}

			// With UI, this loops until a package exists and passes the hash check, and cancelling
			// the dialog exits the application. Without UI, AutoUpdate takes over and the method
			// returns after the first pass.
			do
			{
				if (!File.Exists(updateFile))
				{
					using (Downloading download = new Downloading(updateInfo, downloadUri))
					{
						StaticTools.LogMessage(WorkPath.LogFile, "开始下载更新包");
						if (displayUI)
						{
							if (download.ShowDialog(this._mainWnd as Form) != DialogResult.Yes)
							{
								ShellHelper.ApplicationExit();
								return;
							}
							StaticTools.LogMessage(WorkPath.LogFile, "成功下载更新包");
						}
						else
						{
							AutoUpdate au = new AutoUpdate(updateInfo);
							au.StartAutoDownload(downloadUri, updateFile);
							return;
						}
					}
				}

				if (File.Exists(updateFile))
				{
					// A corrupt package is deleted; answering Yes repeats the loop and downloads
					// it again.
					if (!CheckHashValid())
					{
						File.Delete(updateFile);
						if (MessageBox.Show("下载的文件已经损坏，是否重新下载？\r\n选择“是”重新下载；选择“否”退出应用程序", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.No)
						{
							ShellHelper.ApplicationExit();
							return;
						}
					}
				}
			}
			while (!File.Exists(updateFile));
		}

		/// <summary>
		/// Stores the build time (yyyyMMddHHmmss) and the startup path under the current user's
		/// registry key, starts the package as a process, and always exits the application in
		/// finally, whether the process started or not.
		/// </summary>
		private void Install(string updateFile)
		{
			// 记录注册表信息
			RegistryKey runkey = Registry.CurrentUser.CreateSubKey(@"Software\Fetion");
			runkey.SetValue("TargetBuildTime",
				FixedClientSetting.Instance.BuildDate.ToString("yyyyMMddHHmmss"));
			runkey.SetValue("UpdateString",
				ZenmevioPathInfo.StartupPath);
			try
			{
				StaticTools.LogMessage(WorkPath.LogFile, "开始安装更新");
				Process proc = new Process();
				proc.StartInfo = new ProcessStartInfo(updateFile, string.Empty);
				proc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
				proc.Start();
			}
			catch (System.ComponentModel.Win32Exception   ex) //启动ClientUpdate.exe失败。
			{
				MessageBox.Show("安装更新失败，安装程序没有获得足够的权限！应用程序将退出。", "错误",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				StaticTools.LogError(this.WorkPath.LogFile, ex);
			}
			catch (Exception e)
			{
				MessageBox.Show("安装更新失败，请检查更新文件是否已经损坏！应用程序将退出。", "错误",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				StaticTools.LogError(this.WorkPath.LogFile, e);
			}
			finally
			{
				ShellHelper.ApplicationExit();
			}
		}

		// 检查下载升级程序是否正确
		private bool CheckHashValid()
		{
			// An empty HashCode skips verification. Otherwise the package's MD5 is written as
			// lowercase hex, so bytes 0x0A 0xFF give "0aff", and compared case-sensitively with
			// the field updateInfo, not with Download's parameter.
			if (this.updateInfo.HashCode != string.Empty)
			{
				byte[] vs = null;
				using (FileStream fs =
						  new FileStream(StaticTools.GetFullPath(this._workPath.ClientUpdateFile), System.IO.FileMode.Open))
				{
					MD5 md5 = new MD5CryptoServiceProvider();
					vs = md5.ComputeHash(fs);
				}

				if (vs != null)
				{
					StringBuilder ss = new StringBuilder();
					for (int i = 0; i < vs.Length; ++i)
					{
						ss.Append(vs[i].ToString("x2"));
					}
					if (ss.ToString() != this.updateInfo.HashCode)
					{
						return false;
					}
				}
			}
			return true;
		}

		private void CheckConfigFile(string svrConfigName)
		{
			// Creates the folder of the server info file so later saves into it succeed.
			string confPath = Path.GetDirectoryName(svrConfigName);
			if (!Directory.Exists(confPath))
			{
				Directory.CreateDirectory(confPath);
			}
		}

		/// <summary>
		/// Returns the cached URL when set. Otherwise it takes the debug override, still posts the
		/// config request to the navigator server, and reads pc-live-update only when the override
		/// is empty; the same reply also sets MobileNoDist.
		/// </summary>
		private string GetLiveupdateServerUrl()
		{
			if (!string.IsNullOrEmpty(_liveupdateUrl))
			{
				return _liveupdateUrl;
			}

			_liveupdateUrl = (FixedClientSetting.Instance.Debug_LiveupdateUrl ?? string.Empty).Trim();

			HttpWebRequest req = ConnectionFactory.CreateHttpWebRequest(
				FixedClientSetting.Instance.NavigatorServerUri,
				_mainWnd.AccountManager.CurrentUser,
				true, false);
			using (Stream reqStrm = req.GetRequestStream())
			{
				XmlTextWriter xtw = new XmlTextWriter(reqStrm, Encoding.ASCII);
				xtw.WriteStartElement("config");

				xtw.WriteStartElement("client");
				xtw.WriteAttributeString("type", "PC");
				xtw.WriteAttributeString("version", WelreTia.Configuration.FixedClientSetting.Version);
				xtw.WriteAttributeString("platform", Zenmevio.Client.Utils.EnvHelper.GetOsString());
				xtw.WriteEndElement();

				xtw.WriteStartElement("client-config");
				xtw.WriteAttributeString("version", "0");
				xtw.WriteEndElement();

				xtw.WriteEndElement();
				xtw.Flush();
			}


			using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
			{
				using (Stream respStrm = resp.GetResponseStream())
				{
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(respStrm);

					if (string.IsNullOrEmpty(_liveupdateUrl))
					{
						XmlNode liveupdateNode = doc.SelectSingleNode("config/client/pc-live-update");
						if (liveupdateNode != null)
						{
							// A node without a value attribute throws here, and the caller's catch
							// handles it.
							_liveupdateUrl = liveupdateNode.Attributes["value"].Value;
						}
					}

					XmlNode mobileNoDist = doc.SelectSingleNode("config/client-config/item[@key='mobile-no-dist']");
					if (mobileNoDist != null)
					{
						try
						{
							ZenmevioHelper.MobileNoDist = mobileNoDist.Attributes["value"].Value;
						}
						catch { }
					}
				}
			}

			// Append TrailingSlash
			if (!_liveupdateUrl.EndsWith("/"))
			{
				// The trailing slash lets GetUpdateInfo append the handler name and lets Uri
				// resolution in Download keep the last path segment.
				_liveupdateUrl += "/";
			}

			return _liveupdateUrl;
		}

		/// <summary>
		/// Builds the query from the URL-encoded version, switch and branch. LatestId is
		/// right-padded with '0' to 11 characters, so "12" becomes "12000000000". The result is
		/// stored in the field as well as returned.
		/// </summary>
		private UpdateInfo GetUpdateInfo()
		{
			string url = _liveupdateUrl + "UpdateInfo.ashx" + "?Version=" + HttpWebRequestHelper.UrlEncode(FixedClientSetting.Instance.Version) +
				"&Switch=" + HttpWebRequestHelper.UrlEncode(FixedClientSetting.Instance.Debug_LiveUpdateSwitch) +
				"&Branch=" + HttpWebRequestHelper.UrlEncode(FixedClientSetting.Instance.Branch);
			if (!string.IsNullOrEmpty(WelreTia.UserAccounts.LatestId))
			{
				url += "&MobileNum=" + WelreTia.UserAccounts.LatestId.PadRight(11, '0');
			}
			else
			{
				url += "&MobileNum=";
			}
			string svrConfigName = StaticTools.GetFullPath(WorkPath.SvrInfoFile);

			CheckConfigFile(svrConfigName);

			StaticTools.LogMessage(WorkPath.LogFile, "开始下载ServerVersion.xml");
			HttpWebRequest myRequest
				= ConnectionFactory.CreateHttpWebRequest(url, this._mainWnd.AccountManager.CurrentUser, false, false);
			StaticTools.LogMessage(WorkPath.LogFile, "下载地址：" + url);
			using (HttpWebResponse resp = (HttpWebResponse)myRequest.GetResponse())
			{
				// On a non-OK status the field keeps its earlier value, which the callers cleared
				// to null before calling.
				if (resp.StatusCode == HttpStatusCode.OK)
				{
					using (Stream stream = resp.GetResponseStream())
					{
						updateInfo = new UpdateInfo(stream);
					}
				}

				StaticTools.LogMessage(WorkPath.LogFile, "下载http应答：" + resp.StatusCode.ToString());
			}
			StaticTools.LogMessage(WorkPath.LogFile, "成功下载ServerVersion.xml");

			return updateInfo;
		}
	}

	/// <summary>
	/// Serializable exception with the standard constructors, including the protected one used when
	/// deserializing.
	/// </summary>
	[Serializable]
	public class LiveUpdateException : ApplicationException
	{
		public LiveUpdateException()
		{
		}
		public LiveUpdateException(string message)
			: base(message)
		{
		}
		public LiveUpdateException(string message, Exception inner)
			: base(message, inner)
		{
		}
		protected LiveUpdateException(
		  System.Runtime.Serialization.SerializationInfo info,
		  System.Runtime.Serialization.StreamingContext context)
			: base(info, context) { }
	}
}
