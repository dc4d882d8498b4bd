/*
 * Static gateway that forwards every connection request to one registered IConnectionManager.
 * RegisterConnectionManager must run first: until then, every other forwarding member throws
 * ApplicationException through the ConnectionManager getter. HasRegisteredConnectionManager lets
 * callers check without triggering that exception. Registering again replaces the manager, and
 * registering null returns the factory to the unregistered state.
 */
using System;
using System.Net;

namespace Zenmevio.Client.Base
{
    public static class ConnectionFactory
    {
        /// <summary>
        /// The single manager shared by all callers. It is not synchronized, so registration is
        /// expected before connections are created.
        /// </summary>
        static IConnectionManager _manager;

        static IConnectionManager ConnectionManager
        {
            get
            {
                if (null == _manager)
                {
                    throw new ApplicationException("请先注册ConnectionManager！");
                }

                return _manager;
            }
        }

        /// <summary>
        /// 判断是否已经注册了这个类
        /// </summary>
        /// <returns></returns>
        public static bool HasRegisteredConnectionManager()
        {
            return !(null == _manager);
        }
        public static void RegisterConnectionManager(IConnectionManager manager)
        {
            // No null check here; a null manager makes later calls throw ApplicationException.
            _manager = manager;
        }

        public static IWebProxy WebProxy { get { return ConnectionManager.WebProxy; } }

        public static void Reset ()
        {
            ConnectionManager.Reset();
        }

        // HttpWebRequest目前只用于获取Ggis配置信息
        public static HttpWebRequest CreateHttpWebRequest(string url, object context, bool doPost, bool withCookie)
        {
            return ConnectionManager.CreateHttpWebRequest(url, context, doPost, withCookie);
        }

        public static ISipConnection CreateSipConnection(object context)
        {
            return ConnectionManager.CreateSipConnection(context);
        }
        public static ISipConnection CreateTcpSipConnection(object context)
        {
            return ConnectionManager.CreateTcpSipConnection(context);
        }
        /// <summary>
        /// Forwards to the manager's CreateHTSSipConnection.
        /// </summary>
        public static ISipConnection CreateHTSpSipConnection(object context)
        {
            return ConnectionManager.CreateHTSSipConnection(context);
        }

        // 目前只用于测试Ggis配置信息
        public static void TestConnection(TestConnectionCallBack callback, IConnectionConfigation configation, ConnectionType connectionType)
        {
            ConnectionManager.TestConnection(callback, configation, connectionType);
        }
    }
}
