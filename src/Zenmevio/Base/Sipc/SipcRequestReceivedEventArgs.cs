using System;

namespace Zenmevio.Base.Sipc
{
    /// <summary>
    /// 请求事件
    /// </summary>
    public class SipcRequestReceivedEventArgs:EventArgs
    {
        /// <summary>
        /// Public mutable field; the parameterless constructor leaves it null, so listeners must
        /// check before use.
        /// </summary>
        public SipcRequest Request;
        /// <summary>
        /// 构造
        /// </summary>
        public SipcRequestReceivedEventArgs()
        {
            
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="request">请求事件</param>
        public SipcRequestReceivedEventArgs(SipcRequest request)
        {
            Request = request;
        }
    }
}
