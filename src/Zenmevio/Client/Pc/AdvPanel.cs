/*
 * Keeps a hosted Windows Forms panel in step with this element. The constructor stores the panel,
 * the Visible setter mirrors visibility onto it, and each size change adjusts the inherited
 * location and size before copying them to it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 广告条
    /// </summary>
    public class AdvPanel : ElementPanel
    {
        /// <summary>
        /// 载体
        /// </summary>
        public Panel _panel;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="panel">载体引用地址</param>
        public AdvPanel(Panel panel)
        {
            this.HandleMouse = false;
            this._panel = panel;
        }

        /// <summary>
        /// 是否可见
        /// </summary>
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
                // Visibility changed through this property also shows or hides the hosted panel,
                // so the two stay matched.
                this._panel.Visible = value;
            }
        }

        /// <summary>
        /// 大小改变事务
        /// </summary>
        /// <param name="w">广告宽度</param>
        /// <param name="h">广告高度</param>
        public override void OnSizeChanged(int w, int h)
        {
            base.OnSizeChanged(w, h);

            // Enforces a 4-pixel left margin and caps the width at w - 8; for example, with w =
            // 300 a width of 320 becomes 292.
            if (this._location.X < 4)
            {
                this._location.X = 4;                
            }
            if (this._size.Width > w - 8)
            {
                this._size.Width = w - 8;
            }
            this._panel.Location = this._location;
            this._panel.Size = this._size;
            // An empty size hides the hosted panel whatever Visible says.
            if (this._size.IsEmpty)
            {
                this._panel.Visible = false;
                return;
            }
            this._panel.Visible = this.Visible;
        }
    }
}
