/*
 * Periodically retries a set of login actions on a shared global timer until each one is finished
 * or exhausted. The constructor wraps every LoginAction in a RetryActivity. Run registers OnTimer
 * with GlobalTimer every 3000 ms. Each tick walks the list from the end, drops activities whose
 * Execute returns false, and calls Stop once the list is empty. Stop unregisters the handler,
 * clears and nulls the list and drops the listener. Progress and errors are reported to the
 * ILoginListner.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Utils;

namespace WelreTia.Login
{
    public sealed class RetryAction
    {
        /// <summary>
        /// Timer period in milliseconds passed to GlobalTimer.Register.
        /// </summary>
        private const int RetryInterval = 3000;

        private List<RetryActivity> _retryActivities;
        private readonly object syncRoot = new object();
        private ILoginListner _listner;
        /// <summary>
        /// Set while a tick is running, so an overlapping timer callback returns instead of
        /// retrying the same activities at the same time.
        /// </summary>
        private bool _executing;
        /// <summary>
        /// Keeps Run from registering the timer twice; Stop does not reset it.
        /// </summary>
        private bool _isStarted;


        public RetryAction(ILoginListner listner, List<LoginAction> actions)
        {
            _listner = listner;
            _retryActivities = new List<RetryActivity>();
            // If wrapping an action throws, the listener gets the exception and the list keeps
            // only the activities added before it.
            InitRetryActivities(actions);
        }

        public void Run()
        {
            try
            {
                if (_isStarted)
                {
                    return;
                }

                GlobalTimer.Register(new EventHandler(OnTimer), RetryInterval);
                _isStarted = true;

                _listner.NotifyMessage(LoginStage.Retry, "Register global timer successful.");
            }
            catch (Exception ex)
            {
                _listner.NotifyException(LoginStage.Retry, "Register global timer failed.", ex);
            }
        }

        private void InitRetryActivities(List<LoginAction> actions)
        {
            try
            {
                foreach (LoginAction act in actions)
                {
                    _retryActivities.Add(new RetryActivity(act));
                }
            }
            catch (Exception ex)
            {
                _listner.NotifyException(LoginStage.Retry, "InitRetryActivities failed.", ex);
            }
        }

        private void OnTimer(object sender, EventArgs e)
        {
            // Unlocked fast check; the second check inside the lock makes claiming the flag
            // atomic, so only one tick runs the loop.
            if (_executing)
            {
                return;
            }
            lock (syncRoot)
            {
                if (_executing)
                {
                    return;
                }
                else
                {
                    _executing = true;
                }
            }

            try
            {
                // Iterates backwards so RemoveAt(index) does not shift the items still to be
                // visited: with three activities, indices 2, 1, 0 are tried, and removing 2 leaves
                // 0 and 1 where they were.
                for (int index = _retryActivities.Count - 1; index >= 0; index--)
                {
                    RetryActivity activity = _retryActivities[index];
                    string message = string.Format("开始对{0}进行第{1}次重试。", activity._action.LoginStage, activity.FailedTimes + 1);
                    _listner.NotifyMessage(LoginStage.Retry, message);

                    // False from Execute means the activity is finished (completed or out of
                    // attempts) and is removed; true keeps it for the next tick.
                    if (!activity.Execute())
                    {
                        _retryActivities.RemoveAt(index);
                        message = string.Format("对{0}进行的第{1}次重试执行成功。", activity._action.LoginStage, activity.FailedTimes + 1);
                        _listner.NotifyMessage(LoginStage.Retry, message);
                    }
                    else
                    {
                        message = string.Format("对{0}进行的第{1}次重试执行失败。", activity._action.LoginStage, activity.FailedTimes + 1);
                        _listner.NotifyMessage(LoginStage.Retry, message);
                    }
                }

                if (_retryActivities.Count == 0)
                {
                    Stop();
                }
            }
            catch (Exception ex)
            {
                // Captured first because Stop sets _listner to null, and the exception still has
                // to be reported afterwards.
                ILoginListner listner = _listner;
                Stop();
                if (listner != null)
                {
                    listner.NotifyException(LoginStage.Retry, "OnTimer method failed.", ex);
                }
            }
            finally
            {
                // Cleared even after an exception, so later ticks are not skipped for good.
                _executing = false;
            }
        }

        public void Stop()
        {
            // A new delegate to the same method on the same instance compares equal to the one
            // registered in Run, so this removes that registration.
            GlobalTimer.Unregister(new EventHandler(OnTimer));

            if (_retryActivities != null)
            {
                _retryActivities.Clear();
                _retryActivities = null;
            }
            _listner = null;
        }
    }
}
