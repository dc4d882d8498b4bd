/*
 * Extends SipRequest, built from a method and uri or from a SipcRequest, so that it also carries
 * the given AsyncBizOperation, readable as AsyncBizOp.
 */
using Zenmevio.Client.Base;

namespace WelreTia
{
	public class SipRequestEx : SipRequest
	{
		private AsyncBizOperation _op;

		public SipRequestEx(string method, string uri, AsyncBizOperation op)
			: base(method, uri)
		{
			this._op = op;
		}

		public SipRequestEx(Zenmevio.Base.Sipc.SipcRequest sipcRequest, AsyncBizOperation op)
			: base(sipcRequest)
		{
			this._op = op;
		}

		public AsyncBizOperation AsyncBizOp
		{
			get { return this._op; }
		}
	}
}
