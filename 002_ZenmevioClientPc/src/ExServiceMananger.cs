using System;
using WelreTia;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The "My services" menu's open/close actions. The client has no request that subscribes a
    /// service, so both open the server's service web page (web-cm-service-url) with the user's
    /// credentials, where the subscription is changed.
    /// </summary>
    public static class ExServiceMananger
    {
        public static TagService GetTagService(User user, string tag)
        {
            ZenmevioService service;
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
                OpenServicePage(frameworkWnd, "subscribe");
            }

            public void UnSubscribe(IFrameworkWindow frameworkWnd)
            {
                OpenServicePage(frameworkWnd, "unsubscribe");
            }

            private void OpenServicePage(IFrameworkWindow frameworkWnd, string action)
            {
                string url = _user.Configuration.SystemSetting.ServerUriSetting.UrlWebCMService;
                if (string.IsNullOrEmpty(url))
                {
                    frameworkWnd.UnifiedMessageBox.ShowInfo(frameworkWnd.MainWindow,
                        string.Format("暂时无法{0}{1}，请稍后再试。", action == "subscribe" ? "开通" : "关闭", _service == null ? string.Empty : _service.Name));
                    return;
                }
                ShellHelper.StartUrl(url, _user.Credentials);
            }
        }
    }
}
