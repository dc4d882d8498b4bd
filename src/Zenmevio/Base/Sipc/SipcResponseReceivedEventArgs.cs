/*
 * Wraps a received SipcResponse as event data so it can be handed to event handlers.
 */
using System;

namespace Zenmevio.Base.Sipc
{
    public class SipcResponseReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// A public, writable field that stays null after the parameterless constructor until
        /// something assigns it.
        /// </summary>
        public SipcResponse Response;
        /// <summary>
        /// 构造
        /// </summary>
        public SipcResponseReceivedEventArgs()
        {

        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="response">响应事件</param>
        public SipcResponseReceivedEventArgs(SipcResponse response)
        {
            Response = response;
        }
    }
}
