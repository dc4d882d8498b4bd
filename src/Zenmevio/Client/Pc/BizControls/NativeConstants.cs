namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// 这个文件表达一些在编码中使用到的win32编号
    /// </summary>
    internal sealed class NativeConstants
    {
        /// <summary>
        /// 鼠标点击未激活窗口时发送的消息
        /// </summary>
        internal const uint WM_MOUSEACTIVATE = 0x0021;

        /// <summary>
        /// 激活窗口，不丢弃鼠标消息
        /// </summary>
        internal const uint MA_ACTIVATE = 0x0001;

        /// <summary>
        /// 激活窗口，丢弃鼠标消息
        /// </summary>
        internal const uint MA_ACTIVATEANDEAT = 0x0002;

        /// <summary>
        /// 不激活窗口，不丢弃鼠标消息
        /// </summary>
        internal const uint MA_NOACTIVATE = 0x0003;

        /// <summary>
        /// 不激活窗口，丢弃鼠标消息
        /// </summary>
        internal const uint MA_NOACTIVATEANDEAT = 0x0004;

        /// <summary>
        /// Private constructor so the class is only a holder of constants.
        /// </summary>
        private NativeConstants()
        {
        }
    }
}
