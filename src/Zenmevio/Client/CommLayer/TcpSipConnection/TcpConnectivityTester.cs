/*
 * Tests whether a SIP registration succeeds over a given TCP connection, running the attempt on a
 * thread-pool thread. The registration action reports through three handlers. Each handler records
 * the outcome in the connection manager's DoTcpTestSuccessed flag and then releases the waits
 * through SetWaitEvent. Only success invokes the caller's callback, once with a success message
 * and once with an all-success message.
 */
using System;
using System.Threading;

using Zenmevio.Client.Base;
using NetworkSettingOption = Zenmevio.Client.Resource.StringTable.NetworkSettingOption;
using WelreTia;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.CommLayer.TcpSipConnection
{
    class TcpConnectivityTester
    {
        private readonly TcpSipConnection _connection;
        private readonly User _user;
        private readonly ConnectionManagerImp _connectionManager;
        private readonly TestConnectionCallBack _callback;
        private readonly SipCRegAction _reg1;

        public TcpConnectivityTester(User user, TcpSipConnection connection, ConnectionManagerImp connectionManager, TestConnectionCallBack callback)
        {
            this._user = user;
            this._connection = connection;
            this._connectionManager = connectionManager;
            this._callback = callback;

            this._reg1 = new SipCRegAction(this._user, null);
        }

        private void InnerTest(object o)
        {
            this._reg1.Execute(Reg1FinalResponseReceived, Reg1SendMessageFailed, Reg1WaitResponseTimeout,this._connection,true);
        }

        public void DoTest()
        {
            // Returns immediately; the result arrives through the handlers and the manager's
            // TcpTestWaitEvent.
            ThreadPool.QueueUserWorkItem(InnerTest);
        }

        private void Reg1FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            // The flag is written before SetWaitEvent, so a thread woken by TcpTestWaitEvent reads
            // the final result.
            this._connectionManager.DoTcpTestSuccessed = true;
            SetWaitEvent();
            ConnectionManagerImp.DoCallBack(this._callback, TestConnectionStatus.Finished, NetworkSettingOption.TestConnectionSuccessed);
            ConnectionManagerImp.DoCallBack(this._callback, TestConnectionStatus.Finished, NetworkSettingOption.TestConnectionAllSuccessed);
        }

        private void SetWaitEvent()
        {
            // Signals the registration's own wait first, then closes the test connection, and only
            // then wakes whoever waits on the manager's event.
            this._reg1.WaitRegResult.Set();
            this._connection.Close();
            this._connectionManager.TcpTestWaitEvent.Set();
        }

        private void Reg1SendMessageFailed(object sender, FailedEventArgs e)
        {
            this._connectionManager.DoTcpTestSuccessed = false;
            SetWaitEvent();
        }

        private void Reg1WaitResponseTimeout(object sender, EventArgs e)
        {
            // A timeout is handled like a send failure: the flag becomes false and no callback is
            // made.
            this._connectionManager.DoTcpTestSuccessed = false;
            SetWaitEvent();
        }
    }
}
