/*
 * GetTagService pairs a service tag with the user's subscribed entry for it, which is null when
 * the user has none. Subscribe and UnSubscribe branch on the tag: the Vodafone tag goes through
 * its dialog and then SendServiceRequest, while any other tag opens the service page. The reply
 * handler runs when the final response arrives. It updates the user's services on success and
 * otherwise posts an error message to the main window.
 */
using System;
using System.Security;
using System.Windows.Forms;
using System.Xml;
using WelreTia;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Pc.IPI.UI;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The "My services" menu's open/close actions. The inter-carrier service (VodafoneFederation)
    /// is opened after RegisterIPIDialog's agreement and closed after UnRegisterIPIDialog's
    /// password, by SubscribeService / UnsubscribeService; any other service opens the server's
    /// service web page (web-cm-service-url) with the user's credentials.
    /// </summary>
    public static class ExServiceMananger
    {
        public static TagService GetTagService(User user, string tag)
        {
            ZenmevioService service;
            // TryGetValue leaves service null for a tag the user has no entry for; the display
            // name then falls back to the tag itself.
            user.SubscribedServices.TryGetValue(tag, out service);
            return new TagService(user, tag, service);
        }

        public class TagService
        {
            private readonly User _user;
            private readonly string _id;
            private readonly ZenmevioService _service;

            internal TagService(User user, string id, ZenmevioService service)
            {
                _user = user;
                _id = id;
                _service = service;
            }

            public void Subscribe(IFrameworkWindow frameworkWnd)
            {
                if (_id != WelreTia.ConstTable.Services.Vodafone)
                {
                    OpenServicePage(frameworkWnd, "subscribe");
                }
                else if (new RegisterIPIDialog(frameworkWnd).ShowDialogCenterOnParent(frameworkWnd.MainWindow) == DialogResult.OK)
                {
                    SendServiceRequest(frameworkWnd, true);
                }
            }

            public void UnSubscribe(IFrameworkWindow frameworkWnd)
            {
                if (_id != WelreTia.ConstTable.Services.Vodafone)
                {
                    OpenServicePage(frameworkWnd, "unsubscribe");
                }
                else if (new UnRegisterIPIDialog(frameworkWnd).ShowDialogCenterOnParent(frameworkWnd.MainWindow) == DialogResult.OK)
                {
                    SendServiceRequest(frameworkWnd, false);
                }
            }

            /// <summary>
            /// Sends the subscribe or unsubscribe request for this service. The reply's service
            /// entries carry a status: 200 changes the user's services (UpdateUserService) and the
            /// menu's flag; another status means the service was already (or not yet) subscribed.
            /// </summary>
            public void SendServiceRequest(IFrameworkWindow frameworkWnd, bool subscribe)
            {
                SipRequest req = _user.CreateSipRequest("S");
                req.Message.AddHeader(new SipcEventHeader(subscribe ? WelreTia.ConstTable.SipCommand.SubscribeService : WelreTia.ConstTable.SipCommand.UnsubscribeService));
                // The id is XML-escaped, so a tag containing quotes or angle brackets cannot break
                // the request body.
                req.Message.Body = string.Format("<args><services><service id=\"{0}\"/></services></args>", SecurityElement.Escape(_id));
                req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
                {
                    string name = _service == null ? _id : _service.Name;
                    string error = subscribe ? StringTable.MsgSubscribeServiceError_Failed : StringTable.MsgUnsubscribeServiceError_Failed;
                    if (e.Response.IsOK)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(e.Response.Message.Body);
                        XmlNodeList nodes = doc.SelectNodes("results/services/service");
                        XmlElement mine = null;
                        foreach (XmlElement node in nodes)
                        {
                            // Keeps the last entry whose id matches this tag. All entries,
                            // matching or not, are still passed to UpdateUserService on success.
                            mine = node.GetAttribute("id") == _id ? node : mine;
                        }
                        // Success needs both an OK response and a "200" status on this service's
                        // entry. On success the handler returns before any message is built.
                        if (mine != null && mine.GetAttribute("status") == "200")
                        {
                            _user.ValueAddedService.UpdateUserService(nodes, subscribe);
                            if (_service != null)
                            {
                                _service.Subscribed = subscribe;
                            }
                            return;
                        }
                        // An OK reply without a 200 entry for this service switches to the
                        // already-subscribed or not-subscribed message. A non-OK response keeps
                        // the generic failure message.
                        error = subscribe ? StringTable.MsgSubscribeServiceError_HasSubscribed : StringTable.MsgUnsubscribeServiceError_NotSubscribe;
                    }
                    // The message box is posted to the main window's thread with BeginInvoke
                    // instead of being shown directly from the response handler.
                    frameworkWnd.MainWindow.BeginInvoke(new MethodInvoker(() => frameworkWnd.UnifiedMessageBox.ShowError(string.Format(error, name))));
                };
                _user.SendSipMessage(req);
            }

            private void OpenServicePage(IFrameworkWindow frameworkWnd, string action)
            {
                string url = _user.Configuration.SystemSetting.ServerUriSetting.UrlWebCMService;
                // With no service URL configured, the user gets a try-later notice naming the
                // action and the service. The service name is empty when the user has no entry for
                // it.
                if (string.IsNullOrEmpty(url))
                {
                    frameworkWnd.UnifiedMessageBox.ShowInfo(frameworkWnd.MainWindow,
                        string.Format("暂时无法{0}{1}，请稍后再试。", action == "subscribe" ? "开通" : "关闭", _service == null ? string.Empty : _service.Name));
                    return;
                }
                // The page is opened with the user's credentials; the action is used only in the
                // notice above.
                ShellHelper.StartUrl(url, _user.Credentials);
            }
        }
    }
}
