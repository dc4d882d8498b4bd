/*
 * Wraps one LoginAction and counts its consecutive failed retries. Execute returns true while the
 * action should be tried again, and false once the action reports completion or has failed three
 * times in a row.
 */
namespace WelreTia.Login
{
    public class RetryActivity
    {
        const int MAX_FAIL_TIMES = 3;
        private int _failedTimes;

        internal readonly LoginAction _action;

        public RetryActivity(LoginAction action)
        {
            _action = action;
            _failedTimes = 0;
        }

        internal int FailedTimes
        {
            get { return _failedTimes; }
        }

        public bool Execute()
        {
            try
            {
                RetryResult result = new RetryResult();

                _action.Retry(result);

                if (result.IsCompleted)
                {
                    return false;
                }

                if (!result.IsSucceed)
                {
                    _failedTimes += 1;
                }
                else
                {
                    // A successful but incomplete retry resets the count, so only three failures
                    // in a row exhaust the activity.
                    _failedTimes = 0;
                }
            }
            catch
            {
                _failedTimes += 1;
            }

            if (FailedTimes >= MAX_FAIL_TIMES)
            {
                return false;
            }

            return true;
        }
    }
}
