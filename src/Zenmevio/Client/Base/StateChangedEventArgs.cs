/*
 * Immutable pair of the connection state before and after a change. ConnectionState aliases share
 * values (Opened == Connected == LoggedIn), so these properties cannot tell which alias the sender
 * meant.
 */
using System;

namespace Zenmevio.Client.Base
{
    /// <summary>
    /// 链接状态发生变情时将产生此事件参数
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
        ConnectionState _oldState;
        ConnectionState _newState;


        /// <summary>
        /// 改变后的连接状态
        /// </summary>
        public ConnectionState NewState
        {
            get { return _newState; }
        }
        /// <summary>
        /// 改变前的连接状态
        /// </summary>
        public ConnectionState OldState
        {
            get { return _oldState; }
        }

        /// <summary>
        /// Stores both states as given; nothing checks that they differ.
        /// </summary>
        public StateChangedEventArgs(ConnectionState oldState, ConnectionState newState)
        {
            _oldState = oldState;
            _newState = newState;
        }
    }
}
