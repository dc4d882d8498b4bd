/*
 * Carries the outcome of a STUN query: the NAT type, the public endpoint (null when UDP is
 * blocked) and the local endpoint, which alone can be changed after construction.
 */
using System.Net;
namespace WelreTia.P2P.ICE
{
    public class StunResult
    {
        private IPEndPoint m_pPublicEndPoint;
        private IPEndPoint m_localEndPoint;
	    public IPEndPoint LocalEndPoint
	    {
		    get{ return m_localEndPoint;}
		    set{ m_localEndPoint = value;}
	    }
        /// <summary>
        /// The only constructor always overwrites this default.
        /// </summary>
        private StunNetType m_NetType = StunNetType.OpenInternet;
        public StunResult(StunNetType netType, IPEndPoint publicEndPoint, IPEndPoint localEndPoint)
        {
            this.m_NetType = netType;
            this.m_pPublicEndPoint = publicEndPoint;
           this. m_localEndPoint = localEndPoint;
        }
        public StunNetType NetType
        {
            get
            {
                return this.m_NetType;
            }
        }

        public IPEndPoint PublicEndPoint
        {
            get
            {
                return this.m_pPublicEndPoint;
            }
        }
    }
}
