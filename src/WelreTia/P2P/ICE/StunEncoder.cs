/*
 * Serialises an outgoing StunMessage into a packet; any other object type throws an
 * InvalidCastException.
 */
using NCindy;
using NCindy.Packet;
using WelreTia.P2P.ICE.Message;
namespace WelreTia.P2P.ICE
{
	public class StunEncoder : IPacketEncoder
	{
		#region IPacketEncoder Members

		public IPacket Encode(ISession session, object obj)
		{
			StunMessage msg=(StunMessage)obj;
			
			return new DefaultPacket(msg.ToByteData());
		}

		#endregion
	}
}
