/*
 * Adds one IsValid flag, starting false, to the shared HTTP result fields; nothing in this class
 * sets it.
 */
namespace WelreTia
{
    public class SysCfgEventArgs : HttpAppEventArgs
    {
        public SysCfgEventArgs()
        {
        }
        private bool _IsValid;

        public bool IsValid
        {
            get
            {
                return _IsValid;
            }
            set
            {
                _IsValid = value;
            }
        }
    }
}
