/*
 * Transfer modes, implicitly numbered from Block 0 up to P2PV3 5.
 */
using WelreTia.P2P;

namespace WelreTia
{
	public enum TransportMode
	{
		Block = 0,
		Relay,
		RelayV2,
		P2P,
		P2PV2,
		P2PV3
	}
}
