/*
 * Turns a received UDP packet into a StunMessage by parsing the packet's inner byte array, then
 * moves the position to the limit so the packet reads as fully consumed.
 */
using NCindy;
using NCindy.Packet;
using WelreTia.P2P.ICE.Message;

namespace WelreTia.P2P.ICE
{
	public class StunDecoder : IPacketDecoder
	{
		#region IPacketDecoder Members

		public object Decode(ISession session, IPacket packet)
		{
            byte[] messageBytes= packet.Content.GetInnerByteArray();
            StunMessage stunMessage = new StunMessage();
            stunMessage.Parse(messageBytes);

            packet.Content.Position = packet.Content.Limit;
			return stunMessage;
		}

		#endregion

	}
}
