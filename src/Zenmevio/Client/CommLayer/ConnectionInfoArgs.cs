using System;

using Zenmevio.Client.Resource;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using WelreTia;

namespace Zenmevio.Client.CommLayer
{
    /// <summary>
    /// Event argument that carries a ConnectionInfo, which may be null when built with the
    /// parameterless constructor.
    /// </summary>
    internal class ConnectionInfoArgs : EventArgs
    {
        private ConnectionInfo _info;

        public ConnectionInfoArgs():this(null)
        {}

        public ConnectionInfoArgs(ConnectionInfo info)
        {
            _info = info;
        }

        public ConnectionInfo Info
        {
            get { return _info; }
            set { _info = value;}
        }
    }
}
