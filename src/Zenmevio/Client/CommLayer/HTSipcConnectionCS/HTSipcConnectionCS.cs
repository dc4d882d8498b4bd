/*
 * Connects to a CS address through the built-in tunnel mode on port 443, and otherwise falls back
 * to a plain direct connection.
 */
using System.Net.Sockets;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.CommLayer.HTSipcConnectionCS
{
    class HTSipcConnectionCS : HTSipConnection.HTSipConnection
    {
        public HTSipcConnectionCS(object context,TcpSipConnection.TcpSipConnectionOption option) : base(context,option){
            mode = HTSipConnection.HTSipConnection.HttpsTunnelMode.Buildin;
        }

        public override void Connect(string host, int port)
        {
            // Any port other than 443 switches this instance to Off and connects directly to host
            // and port.
            if(port != 443){
                ClientLogger.WriteGeneral("HTSipcConnectionCS","没有443端口的CS地址，使用TCP连接CS");
                mode = HTSipConnection.HTSipConnection.HttpsTunnelMode.Off;
                ConnectWithoutProxy(host,port);
            }else{
                base.Connect(host, port);
            }
        }
    }
}
