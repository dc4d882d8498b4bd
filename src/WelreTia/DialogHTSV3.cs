/*
 * Connects a dialog to the chat server through the proxy tunnel instead of direct TCP. It reuses
 * every step of DialogTcpV3 and replaces only how the connection is created and which endpoint it
 * dials.
 */
using System;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    /// <summary>
    /// 通过代理client 创建的隧道连接到cs server
    /// </summary>
    public class DialogHTSV3 : DialogTcpV3
    {
        public DialogHTSV3(Conversation conv)
            : base(conv)
        {
        }

        protected override void ConnectToCsServer()
        {
            _sipConnection = ConnectionFactory.CreateHTSpSipConnection(Owner);
            CheckSipconnection();

            // Takes the port-443 endpoint from the authorization reply if there is one, else the
            // first; with none it throws, and the caller's catch handles the failure.
            System.Net.IPEndPoint endPoint = GetHTSEndPoint();
            if (endPoint == null)
            {
                throw new ArgumentNullException("has no hts ipendpoint, can not connect cs use proxy");
            }
            ClientLogger.WriteGeneral("尝试使用htts tunnel方式登录CS Server");
            _sipConnection.Connect(endPoint.Address.ToString(), endPoint.Port);
        }
    }
}
