/*
 * Shows an ad bar that holds either an embedded web browser pointed at the current user's ad URL
 * or, when there is no usable URL or navigation fails, a clickable picture that opens the user's
 * portal. The panel subscribes to the current user's AdManager: a new bar URL is routed through
 * TargetUrl into NavigateToUrl, which swaps one child control for the other, and a new notify URL
 * pops up a notification window. Only one of the browser and the picture box is meant to exist at
 * a time, and each create/dispose pair keeps the matching field in step.
 */
using Zenmevio.Client.Pc.BizControls;
using System;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls.NotifyWindows;
using System.Drawing;
using Zenmevio.Client.Utils;
using WelreTia;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
	public class AdBarImp : Panel, IAdBar
	{
		private BWebBrowser innerBrowser;
		private PictureBox innerPicBox;
		private IFrameworkWindow _framework;
		private bool innerNavigate;

		/// <summary>
		/// Resolved through the framework on every access, so it reads whichever user is current
		/// when called.
		/// </summary>
		private AdManager InnerAdManager
		{
			get { return _framework.AccountManager.CurrentUser.AdManager; }
		}

		public AdBarImp(IFrameworkWindow framework)
			: base()
		{
			_framework = framework;
			_framework.AccountManager.CurrentUser.AdManager.AdBarUrlChanged += AdBarUrl_Changed;
			_framework.AccountManager.CurrentUser.AdManager.AdNotifyUrlChanged += AdNotifyUrl_Changed;
			// Turning off ResizeRedraw stops the whole panel being repainted on each resize; the
			// browser is re-fitted in the SizeChanged handler instead.
			SetStyle(ControlStyles.ResizeRedraw, false);
			BackColor = Color.Transparent;
			Padding = new Padding(5);
			Size = new Size(322, 78);
			// The bar starts with the built-in fallback image until the ad manager reports a URL.
			innerPicBox = InnerCreatePictureBox(ZenmevioResources.GetImage("Images.ad.gif"));
			SizeChanged += AdBarImp_SizeChanged;
		}

		protected override void Dispose(bool disposing)
		{
			// Base disposal runs first; the handlers are then detached so the ad manager no longer
			// calls into this panel, and any failure during this cleanup is swallowed.
			base.Dispose(disposing);
			try
			{
				_framework.AccountManager.CurrentUser.AdManager.AdBarUrlChanged -= AdBarUrl_Changed;
				_framework.AccountManager.CurrentUser.AdManager.AdNotifyUrlChanged -= AdNotifyUrl_Changed;
				InnerDisposeBrowser();
				InnerDisposePictureBox();
				_framework = null;
			}
			catch
			{
			}
		}

		/// <summary>
		/// 销毁图片空间
		/// </summary>
		private void InnerDisposePictureBox()
		{
			if (innerPicBox != null)
			{
				// The image is detached before the picture box is disposed so that it can be
				// disposed here as well.
				Image picImg = innerPicBox.Image;
				innerPicBox.Image = null;
				if (picImg != null)
				{
					picImg.Dispose();
				}
				innerPicBox.Dispose();
				innerPicBox = null;
			}
		}

		/// <summary>
		/// 销毁广告栏内嵌网页控件
		/// </summary>
		private void InnerDisposeBrowser()
		{
			if (innerBrowser != null)
			{
				// Handlers are removed before disposal so that a late navigation event cannot
				// reach this panel after the browser is gone.
				innerBrowser.NavigateError -= innerBrowser_NavigateError;
				 innerBrowser.Navigated -= innerBrowser_Navigated;
				innerBrowser.Dispose();
				innerBrowser = null;
			}
		}

		private void AdBarImp_SizeChanged(object sender, EventArgs e)
		{
			// Only the browser needs manual sizing; the picture box fills the panel through
			// DockStyle.Fill.
			if (innerBrowser != null)
			{
				innerBrowser.SetBounds(0, 0, Size.Width, Size.Height);
			}
		}

		private void AdBarUrl_Changed(object sender, EventArgs e)
		{
			try
			{
				// The URL is logged before navigation, and any exception from either step is
				// swallowed.
				ClientLogger.WriteBizOperation("设置TargetUrl", InnerAdManager.AdBarUrl);
				TargetUrl = InnerAdManager.AdBarUrl;
			}
			catch { }
		}

		private void AdNotifyUrl_Changed(object sender, EventArgs e)
		{
			try
			{
				string clientName = AppDictionary.CurrentClientName;
				// Each notify URL change opens a new window that is handed to NotifyWindowManager,
				// which handles showing it.
				SystemInfoNotify notifyWnd = new SystemInfoNotify(clientName, InnerAdManager.AdNotifyUrl);
				notifyWnd.IsDrawEmotion = _framework.AccountManager.CurrentUser.Configuration.UserSetting.ConversationSetting.FetionEmotionEnabled;
				// Clicking the notification simply closes it.
				notifyWnd.Click += notifyWnd_Click;
				NotifyWindowManager.Add(notifyWnd);
			}
			catch { }
		}

		private void notifyWnd_Click(object sender, EventArgs e)
		{
			try
			{
				SystemInfoNotify notifyWnd = (SystemInfoNotify)sender;
				notifyWnd.Close();
			}
			catch { }
		}

		/// <summary>
		/// 创建广告栏WEB浏览器容器
		/// </summary>
		/// <param name="url">导航到的URL</param>
		/// <returns></returns>
		private BWebBrowser InnerCreateBrowser(string url)
		{
			BWebBrowser innerBrowser = new BWebBrowser();
			innerBrowser.AllowWebBrowserDrop = false;
			innerBrowser.IsWebBrowserContextMenuEnabled = false;
			innerBrowser.Location = new Point(32, 5);
			innerBrowser.MinimumSize = new Size(20, 20);
			innerBrowser.Name = "browser";
			innerBrowser.ScriptErrorsSuppressed = true;
			innerBrowser.ScrollBarsEnabled = false;
			innerBrowser.Size = new Size(258, 68);
			innerBrowser.TabIndex = 0;
			innerBrowser.Visible = true;
			innerBrowser.WebBrowserShortcutsEnabled = false;
			innerBrowser.NavigateError += innerBrowser_NavigateError;
			innerBrowser.Navigated += innerBrowser_Navigated;
			Controls.Add(innerBrowser);
			// The whole panel stays disabled while the first page loads; innerBrowser_Navigated
			// re-enables it.
			Enabled = false;
			innerBrowser.Navigate(url);
			// This overrides the fixed location and size set above, so the browser covers the full
			// panel.
			innerBrowser.SetBounds(0, 0, Size.Width, Size.Height);
			return innerBrowser;
		}

		/// <summary>
		/// 创建图片空间
		/// </summary>
		/// <param name="img">图片</param>
		/// <returns></returns>
		private PictureBox InnerCreatePictureBox(Image img)
		{
			PictureBox innerPicBox = new PictureBox();
			innerPicBox.Location = new Point(32, 5);
			innerPicBox.Name = "picbox";
			innerPicBox.Size = new Size(100, 50);
			innerPicBox.TabIndex = 0;
			innerPicBox.TabStop = false;
			innerPicBox.Size = new Size(258, 68);
			innerPicBox.BorderStyle = BorderStyle.None;
			innerPicBox.Dock = DockStyle.Fill;
			innerPicBox.Cursor = Cursors.Hand;
			innerPicBox.Click += innerPicBox_Click;
			innerPicBox.Visible = true;
			Controls.Add(innerPicBox);
			innerPicBox.Image = img;
			// The picture is usable at once, so the panel is re-enabled here in case a browser had
			// disabled it.
			Enabled = true;
			return innerPicBox;
		}

		private void innerBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
		{
			innerNavigate = false;
			Enabled = true;
		}

		private void innerBrowser_NavigateError(object sender, Zenmevio.Client.Pc.BizControls.BWebBrowserNavigatingEventArgs e)
		{
			ClientLogger.WriteBizOperation("adbar", "触发Browser NavigateError事件");
			// An empty string always fails IsValidUrl, so this swaps the browser out for the
			// fallback picture.
			NavigateToUrl(string.Empty);
		}

		/// <summary>
		/// 导航到广告栏URL
		/// </summary>
		/// <param name="url"></param>
		private void NavigateToUrl(string url)
		{
			// Layout is suspended around each swap so the panel lays out once, after the old
			// control is removed and the new one added.
			if (IsValidUrl(url))
			{
				SuspendLayout();
				InnerDisposePictureBox();
				innerBrowser = InnerCreateBrowser(url);
				ResumeLayout(true);
				return;
			}
			SuspendLayout();
			InnerDisposeBrowser();
			innerPicBox = InnerCreatePictureBox(ZenmevioResources.GetImage("Images.ad.gif"));
			ResumeLayout(true);

		}

		
		/// <summary>
		/// 判断URL是否是有效的Http URL
		/// </summary>
		/// <param name="url"></param>
		/// <returns></returns>
		private static bool IsValidUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return false;
			}
			int index = url.IndexOf(System.Uri.SchemeDelimiter);
			if (index <= 0)
			{
				return false;
			}
			// Any well-formed scheme name passes this check, not only http.
			return System.Uri.CheckSchemeName(url.Substring(0, index));
		}

		private void innerPicBox_Click(object sender, EventArgs e)
		{
			try
			{
				string PortalUrl = _framework.AccountManager.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UriPortal;
				// The portal is opened only when its configured address has a scheme; otherwise
				// the click does nothing.
				if (IsValidUrl(PortalUrl))
					ShellHelper.StartUrl(PortalUrl, _framework.AccountManager.CurrentUser.Credentials);
			}
			catch (Exception ex)
			{
				// Errors from opening the portal are passed to the UI error handler rather than
				// thrown from the click event.
				UiErrorHelper.HandExceptionSafely(_framework, ex);
			}


		}

		public Control Bar
		{
			get
			{
				return this;
			}
		}

		public string TargetUrl
		{
			get
			{
				// With only the picture showing there is no target, so an empty string is
				// returned.
				if (innerBrowser != null)
				{
					return innerBrowser.Url.AbsoluteUri;
				}
				return string.Empty;
			}
			set
			{
				innerNavigate = true;
				NavigateToUrl(value);
			}
		}
	}
}
