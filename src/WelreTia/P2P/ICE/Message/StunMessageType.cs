/*
 * STUN message types: a response is its request plus 0x0100, an error response its request plus
 * 0x0110.
 */
namespace WelreTia.P2P.ICE.Message
{
    /// <summary>
    /// Stun携带的请求／响应消息类型
    /// </summary>
    public enum StunMessageType
    {
        BindingRequest = 0x0001,
        BindingResponse = 0x0101,
        BindingErrorResponse = 0x0111,
        SharedSecretRequest = 0x0002,
        SharedSecretResponse = 0x0102,
        SharedSecretErrorResponse = 0x0112,
    }
}
