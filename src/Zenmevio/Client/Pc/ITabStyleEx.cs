using System.Drawing;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// TabPageEx calls only ClickStyle, DrawString and TabRectangle. It sets Owner in its
    /// constructor.
    /// </summary>
    public interface ITabStyleEx
    {
        /// <summary>
        /// 单击样式
        /// </summary>
        void ClickStyle(Graphics g);
        /// <summary>
        /// 绘制文字
        /// </summary>
        void DrawString(Graphics g, string text);
        /// <summary>
        /// 悬停样式
        /// </summary>
        void HoverStyle(Graphics g);
        /// <summary>
        /// 正常样式
        /// </summary>
        void NormalStyle(Graphics g);
        /// <summary>
        /// tab 区域
        /// </summary>
        Rectangle TabRectangle { get; }
        /// <summary>
        /// 父控件
        /// </summary>
        TabPageEx Owner { get; set; }
    }
}
