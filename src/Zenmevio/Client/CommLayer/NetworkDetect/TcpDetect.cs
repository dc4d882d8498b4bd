/*
 * Declares an empty public class with no members or behaviour.
 */
using Zenmevio.Client.CommLayer.SocksSipConnection;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    public  class TcpDetect
    {
    }
}
