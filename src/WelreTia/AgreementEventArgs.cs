/*
 * Carries an agreement string on top of the shared HTTP result fields; the constructor starts it
 * as empty rather than null, and it stays that way until a value is assigned.
 */
namespace WelreTia
{
    public class AgreementEventArgs : HttpAppEventArgs
    {
        public AgreementEventArgs()
        {
            _agreement = string.Empty;
        }
        /// <summary>
        /// 协议名
        /// </summary>
        private string _agreement;
        public string Agreement
        {
            get
            {
                return _agreement;
            }
            set
            {
                _agreement = value;
            }
        }
    }
}
