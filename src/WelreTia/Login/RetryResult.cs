/*
 * Holds two mutable flags for a retry outcome, whether it completed and whether it succeeded. The
 * parameterless constructor starts as not completed but succeeded.
 */
namespace WelreTia.Login
{
    public class RetryResult
    {
        private bool _isSucceed;
        private bool _isCompleted;

        public RetryResult(bool isCompleted, bool isSucceed)
        {
            _isCompleted = isCompleted;
            _isSucceed = isSucceed;
        }

        public RetryResult()
            : this(false, true)
        {
        }

        public bool IsCompleted
        {
            get { return _isCompleted; }
            set { _isCompleted = value; }
        }
        public bool IsSucceed
        {
            get { return _isSucceed; }
            set { _isSucceed = value; }
        }
    }
}
