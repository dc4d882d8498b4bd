using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Lets a framework window subscribe to and unsubscribe from this service.
    /// </summary>
    public interface IExService
    {
        /// <summary>
        /// 订阅
        /// </summary>
        void Subscribe(IFrameworkWindow fwnd);
        /// <summary>
        /// 退订
        /// </summary>
        void UnSubscribe(IFrameworkWindow fwnd);
    }
}
