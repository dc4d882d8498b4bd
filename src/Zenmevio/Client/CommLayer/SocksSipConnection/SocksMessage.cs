/*
 * Abstract base for SOCKS messages. It carries the protocol version, shows it in ToString and
 * requires each subclass to produce its wire bytes through ToBinary.
 */
using Zenmevio.Utils;

namespace Zenmevio.Client.CommLayer.SocksSipConnection
{
    /// <summary>
    /// socks消息基类
    /// </summary>
    abstract class SocksMessage
    {
        #region constructors
        public SocksMessage()
        { }
        public SocksMessage(SocksVer ver)
        {
            Ver = ver;
        }

        #endregion constructors

        #region properties
        /// <summary>
        /// Messages built with the parameterless constructor keep Socks4 as their version, because
        /// only the other constructor assigns it.
        /// </summary>
        private SocksVer _ver = SocksVer.Socks4;
        /// <summary>
        /// Socks协议版本
        /// </summary>
        public SocksVer Ver
        {
            get
            {
                return _ver;
            }
            private set
            {
                _ver = value;
            }
        }

        #endregion properties

        #region Function
        public override string ToString()
        {
            return "Ver:" + Ver.ToString();
        }
        public abstract byte[] ToBinary();


        #endregion Function
    }

}
