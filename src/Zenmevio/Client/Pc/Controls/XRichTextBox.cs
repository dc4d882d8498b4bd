/*
 * A RichTextBox that, after each native WM_PAINT, draws a gray hint over empty unfocused text and
 * a themed single-pixel border. It sets its back color from Enabled and ReadOnly and can show a
 * tooltip while hovered. The hint is only painted and never stored as text, so Text and TextLength
 * stay empty while it shows. The tooltip comes from outside through a write-only property. The
 * theme style is a static object shared by all instances that can be replaced.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Pc.Win32;
using Zenmevio.Client.Pc.XControlStyle;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using System;

namespace Zenmevio.Client.Pc.Controls
{
    public class XRichTextBox : RichTextBox
    {
        private string mTipText;
        private ToolTip mToolTip;
        public string TipText
        {
            get { return mTipText; }
            set { mTipText = value; }
        }
        public ToolTip ToolTip
        {
            set { mToolTip = value; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Both a tooltip and a non-empty tip are needed. Active is turned on here and off in
            // OnMouseLeave, so the tooltip only pops up while the pointer is over this box.
            if (mToolTip != null && !String.IsNullOrEmpty(mTipText))
            {
                mToolTip.Active = true;
                mToolTip.SetToolTip(this, mTipText);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (mToolTip != null)
            {
                mToolTip.Hide(this);
                mToolTip.Active = false;
            }
        }

        #region 显示系统提示
        string _emptyTip = string.Empty;
        Color _emptyTipColor = Color.DarkGray;

        /// <summary>
        /// the text empty foreColor
        /// </summary>
        public Color EmptyTextTipColor
        {
            get { return _emptyTipColor; }
            set { _emptyTipColor = value; }
        }

        /// <summary>
        /// Text of the tip when textbox is empty
        /// </summary>
        public string EmptyTextTip
        {
            get { return _emptyTip; }
            set { _emptyTip = value; }
        }
        #endregion

        /// <summary>
        /// Shared and replaceable; a new style affects every instance at its next paint.
        /// </summary>
        private static Zenmevio.Client.Pc.XControlStyle.XTextBoxStyle _Style = new XTextBoxStyle();
      
        public static XControlStyle.XTextBoxStyle Style
        {
            get { return _Style; }
            set { _Style = value; }
        }
        /// <summary>
        /// Cnostructor
        /// </summary>
        public XRichTextBox()
        {
            BorderStyle = BorderStyle.FixedSingle;
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            //改变了是否为只读控件时背景也改变
            if (!Enabled)
                BackColor = Color.FromKnownColor(KnownColor.ControlLight);
            else if(ReadOnly)
                BackColor = Color.FromArgb(255,240,240,240); 
            else
                BackColor = Color.White;
        }

        /// <summary>
        /// 获得焦点
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(EventArgs e)
        {
            // Only attempted when the box is editable and enabled and its IME is not disabled.
            if (!this.ReadOnly && this.Enabled && this.ImeMode != ImeMode.Disable)
            {
                ControlHelper.TryForceControlImeHangul(this);
            }
            base.OnGotFocus(e);
            OperatingSystem osInfo = System.Environment.OSVersion;
            // Major version below 5, or exactly 5.0, means Windows 2000 or earlier. The
            // unconditional Invalidate after it repaints on every focus change, which is needed
            // because the hint is drawn only while unfocused.
            if (osInfo.Version.Major < 5 || (osInfo.Version.Major == 5 && osInfo.Version.Minor == 0))    //for windows 2000 and systems before
            {
                Invalidate();
            }
            this.Invalidate();
        }

        /// <summary>
        /// 失去焦点
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(EventArgs e)
        {
            // Losing focus must trigger a repaint so the hint can reappear over empty text.
            base.OnLostFocus(e);

            OperatingSystem osInfo = System.Environment.OSVersion;
            if (osInfo.Version.Major < 5 || (osInfo.Version.Major == 5 && osInfo.Version.Minor == 0))    //for windows 2000 and systems before
            {
                Invalidate();
            }
            this.Invalidate();
        }

        /// <summary>
        /// Enabled属性改变时的处理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            if (!Enabled)
                BackColor = Color.FromKnownColor(KnownColor.ControlLight);
            else if (ReadOnly)
                BackColor = Color.FromArgb(255, 240, 240, 240); 
            else
                BackColor = Color.White;
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// ReadOnly属性改变时的处理 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnReadOnlyChanged(EventArgs e)
        {
            if (!Enabled)
                BackColor = Color.FromKnownColor(KnownColor.ControlLight);
            else if (ReadOnly)
                BackColor = Color.FromArgb(255, 240, 240, 240); 
            else
                BackColor = Color.White;
            base.OnReadOnlyChanged(e);
        }

        /// <summary>
        /// Overrides the Windows procedure and draws the background under the button for Vista-style appearance.
        /// </summary>
        /// <param name="m">The Windows <see cref="System.Windows.Forms.Message"/> to process.</param>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            switch (m.Msg)
            {
                case DrawHelper.WM_PAINT:
                    using (Graphics g = Graphics.FromHwnd(this.Handle))
                    {
                        #region 显示TEXT为EMPTY的东西
                        // The hint is drawn only when there is no text, a hint is set and the box
                        // is unfocused. It is vertically centered in the client area and cut with
                        // an ellipsis if too long.
                        if (TextLength == 0
                            && !string.IsNullOrEmpty(EmptyTextTip)
                            && !Focused)
                        {
                            TextRenderer.DrawText(g, EmptyTextTip, Font, ClientRectangle,
                                EmptyTextTipColor,
                                TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);

                        }
                        #endregion

                        #region 专用边框绘制
                        // Only with the theme on and a FixedSingle border. A single-line box gets
                        // a full rectangle. A multiline box gets one only with vertical scroll
                        // bars alone, ending before the scroll bar; other multiline settings get
                        // no custom border.
                        if (Style.UseTheme && this.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle)
                        {
                            using (Pen p = new Pen(Style.BorderColor))
                            {
                                if (!Multiline)
                                {
                                    g.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
                                }
                                else
                                {
                                    if (ScrollBars == RichTextBoxScrollBars.Vertical)
                                    {
                                        int vsbwidth = InnerWin32.GetSystemMetrics(Win32.NativeMethod.SM_CXVSCROLL);

                                        if (vsbwidth > 0)
                                        {
                                            // Example: Width 200 with a 17-pixel scroll bar gives
                                            // a border rectangle 182 pixels wide.
                                            Rectangle rec = new Rectangle(0, 0, this.Width - vsbwidth - 1, this.Height - 1);
                                            g.DrawRectangle(p, rec);
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    break;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
        }
    }
}
