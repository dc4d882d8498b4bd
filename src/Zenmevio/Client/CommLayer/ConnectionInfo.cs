/*
 * Pairs a System.Type with a SipConnectionOption; both are fixed at construction and exposed only
 * through read-only properties.
 */
using Zenmevio.Client.CommLayer.Common;

namespace Zenmevio.Client.CommLayer
{
    class ConnectionInfo
    {
        private System.Type _type;
        private SipConnectionOption _option;

        /// <summary>
        /// Neither argument is checked, so null values are stored and returned as given.
        /// </summary>
        public ConnectionInfo(System.Type type, SipConnectionOption option)
        {
            _type   = type;
            _option = option;
        }

        public System.Type Type
        {
            get { return _type; }
        }

        public SipConnectionOption Option
        {
            get { return _option; }
        }
    }
}
