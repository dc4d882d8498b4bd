/*
 * Checks the HTTP proxy setting as a final stage of the network check. On a thread-pool thread it
 * takes the proxy address and port either from Zenmevio.Utils.IeConfig.ReadIeHttpProxySetting,
 * when UseIeProxy is set, or from the stored HttpProxy settings, and assigns them to http. When an
 * address exists, it sends one test request through that proxy. A disabled proxy or an empty
 * address counts as passing. The stage passes only when every collected entry is Passed.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Utils;
using System.Net;
using System.Threading;
using System.Net.Sockets;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Client.CommLayer.SocksSipConnection;
using Core = WelreTia;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    /// <summary>
    /// 代理服务器检查模块
    /// </summary>
    public class ProxyDetectAction : DetectAction
    {
        #region constructor
        /// <summary>
        /// 创建代理服务器检查模块
        /// </summary>
        public ProxyDetectAction()
        {
            Description = "代理服务器";
            NextStage = NetworkDetectStage.Finished;
        }
        #endregion constructor

        #region override props
        public override NetworkDetectStage CurrentStage
        {
            get { return NetworkDetectStage.Proxy; }
        }
        #endregion override props

        #region override methods
        /// <summary>
        /// 开始代理服务器检查
        /// </summary>
        public override void BeginDetectAction()
        {
            ThreadPool.QueueUserWorkItem(StartDetect,this);
        }
        /// <summary>
        /// 开始检查代理设置
        /// </summary>
        private void StartDetect(object state)
        {
            List<DetectResult> details = new List<DetectResult>();

            Core.NetworkProxy http = DetectData.NetworkSetting.HttpProxy;

            if (DetectData.NetworkSetting.UseHttpProxy)
            {
                int? port = null;
                string serverUri = string.Empty;
                if (DetectData.NetworkSetting.UseIeProxy)
                {
                    Zenmevio.Utils.IeConfig.ReadIeHttpProxySetting(out serverUri, out port);
                }
                else
                {
                    serverUri = DetectData.NetworkSetting.HttpProxy.ServerUri;
                    port = DetectData.NetworkSetting.HttpProxy.ServerPort;
                }
                // A missing port falls back to 8080 and a null address to an empty string, so an
                // unset address skips the test and adds a Passed NoHttpProxy entry.
                http.ServerPort = port ?? 8080;
                http.ServerUri = serverUri != null ? serverUri : string.Empty;

                if (http.ServerUri.Length > 0)
                {
                    TryConnectHttpProxy(http.ServerUri, http.ServerPort, http.UserName, http.Password, details);
                }
                else
                {
                    details.Add(new DetectResult(DetectStatus.Passed, StringTable.NetworkDetect.NoHttpProxy));
                }
            }
            else
            {
                details.Add(new DetectResult(DetectStatus.Passed, StringTable.NetworkDetect.HttpProxyNotEnabled));
            }
            
            bool ret = true;
            // One entry that is not Passed is enough to make the whole stage fail.
            foreach(DetectResult item in details)
            {
                if (item.Status != DetectStatus.Passed)
                {
                    ret = false;
                    break;
                }
            }
            FireDetecFinsihedEvent(this, new DetectEventArgs(ret, details));
        }

        private static void TryConnectHttpProxy(string ServerUri, int port, string UserName, string Password, List<DetectResult> details)
        {
            try
            {
                // The proxy address is "host:port", so a host with port 8080 gives "host:8080".
                // The second argument is WebProxy's bypass-on-local flag, which is true whenever a
                // user name is given.
                WebProxy tmpProxy = new WebProxy(String.Format("{0}:{1}", ServerUri, port), UserName.Length > 0);
                string Domain;
                if (UserName.IndexOf(@"\") > -1)
                {
                    Domain = UserName.Substring(0, UserName.IndexOf(@"\"));
                    UserName = UserName.Substring(UserName.IndexOf(@"\") + 1);
                    tmpProxy.Credentials = new NetworkCredential(UserName, Password, Domain);
                }
                else
                {
                    tmpProxy.Credentials = new NetworkCredential(UserName, Password);
                }

                // The request goes to the fixed test URL through the temporary proxy, with
                // keep-alive off, so the connection is closed after this single request.
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(Core.FixedClientSetting.Instance.TestConnectionUrl);
                httpReq.Proxy = tmpProxy;
                httpReq.KeepAlive = false;

                // Any response from GetResponse counts as passing. Error statuses, timeouts and
                // connection failures throw, and the catch below turns them into a Failed entry.
                using (HttpWebResponse httpRes = (HttpWebResponse)httpReq.GetResponse())
                {
                    details.Add(new DetectResult(DetectStatus.Passed, StringTable.NetworkDetect.HttpProxyPassed));
                }
            }
            catch (Exception ex)
            {
                details.Add(new DetectResult(DetectStatus.Failed, StringTable.NetworkDetect.HttpProxyNotPassed));
                ClientLogger.WriteGeneral(ex.ToString());
            }
        }

        /// <summary>
        /// 取消检查代理设置
        /// </summary>
        public override void CancelDetectAction()
        {
        }
        /// <summary>
        /// 释放资源 
        /// </summary>
        public override void Dispose()
        {
        }

        #endregion override methods
    }
}
