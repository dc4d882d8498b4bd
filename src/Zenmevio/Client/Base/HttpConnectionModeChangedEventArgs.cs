/*
 * Event argument for IConnectionManager.ConnectionModeChanged; it carries the new
 * HttpConnectionMode, fixed at construction.
 */
using System;

namespace Zenmevio.Client.Base
{
    public class HttpConnectionModeChangedEventArgs : EventArgs
    {
        HttpConnectionMode _ConnectionMode;

        /// <summary>
        /// The mode is stored as given and cannot change afterwards.
        /// </summary>
        public HttpConnectionModeChangedEventArgs(HttpConnectionMode connectionMode)
        {
            this._ConnectionMode = connectionMode;
        }

        public HttpConnectionMode ConnectionMode
        {
            get { return _ConnectionMode; }
        }
    }
}
