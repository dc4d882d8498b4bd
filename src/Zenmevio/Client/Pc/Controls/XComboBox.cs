/*
 * A ComboBox that paints a themed border and drop-down button over the native drawing after each
 * WM_PAINT, and shows a gray hint in place of empty text while it is unfocused. The hint is stored
 * as real text in the base control and flagged by _isEmpty. The Text override hides the hint from
 * callers, and focus, item selection and assigning Text all clear it. The drop-down button width
 * is measured from native combo box info and kept in a static field shared by every instance. All
 * instances also share one static style whose StyleChanged event triggers a repaint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Pc.Win32;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// Provides Vista styles drawing for the group combo-box.
    /// </summary>
    public class XComboBox : ComboBox
    {

        /// <summary>
        /// An empty hint disables the feature, because SetEmptyTip checks for it.
        /// </summary>
        private string _emptyTip = string.Empty;
        private Color _emptyTipColor = Color.DarkGray;
        /// <summary>
        /// Fore color that was in effect before the hint was applied; it is restored when the hint
        /// is cleared.
        /// </summary>
        private Color _savedColor = Color.Black;

        /// <summary>
        /// True while base.Text holds the hint rather than user text.
        /// </summary>
        private bool _isEmpty = false;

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

        /// <summary>
        /// Shared by all instances; 0 means not measured yet.
        /// </summary>
        private static int _dropDownWidth = 0;
        /// <summary>
        /// One style object for every XComboBox, with no setter, so changes to it reach all
        /// instances through StyleChanged.
        /// </summary>
        private static Zenmevio.Client.Pc.XControlStyle.XComboBoxStyle _Style = new XControlStyle.XComboBoxStyle();
        public static XControlStyle.XComboBoxStyle Style
        {
            get { return _Style; }
        }
       

        /// <summary>
        /// Cnostructor
        /// </summary>
        public XComboBox()
        {
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Measures the button width through this control's handle, which is created on access,
            // if no earlier instance has measured it.
            MakesureComboDropDownWidth(this);

            this.BackColor = this.Enabled ? Color.White : Color.FromKnownColor(KnownColor.ControlLight); 

            // The static event keeps a reference to each instance, which is why Dispose
            // unsubscribes.
            Style.StyleChanged += Style_StyleChanged;
            SystemColorsChanged += XComboBox_SystemColorsChanged;
        }

        protected override void  Dispose(bool disposing)
        {
 	        base.Dispose(disposing);

            Style.StyleChanged -= Style_StyleChanged;
            SystemColorsChanged -= XComboBox_SystemColorsChanged;

        }

        /// <summary>
        /// Re-measures with a temporary combo box and stores the result in the shared field, so
        /// every instance uses the new width on its next paint.
        /// </summary>
        private void XComboBox_SystemColorsChanged(object sender, EventArgs e)
        {
            ComboBox cb = new ComboBox();
            cb.Visible = true;
            _dropDownWidth = CalcDropDownWidth(cb);
            cb.Dispose();
        }

        private void SetEmptyTip()
        {
            // The _isEmpty check means a second call does nothing, so _savedColor is never
            // overwritten with the hint color.
            if (!_isEmpty && !String.IsNullOrEmpty(this.EmptyTextTip))
            {
                this.SuspendLayout(); //防止闪动
                _isEmpty = true;
                base.Text = this.EmptyTextTip;
                _savedColor = this.ForeColor;
                base.ForeColor = this.EmptyTextTipColor;
                this.ResumeLayout();
            }
        }

        private void ClearEmptyTip()
        {
            if (_isEmpty)
            {
                this.SuspendLayout(); //防止闪动
                _isEmpty = false;
                base.Text = string.Empty;
                base.ForeColor = _savedColor;
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Gets or sets the current text in the combo box.
        /// </summary>
        public override string Text
        {
            get
            {
                // Returns an empty string while the hint is shown, so callers and OnLostFocus see
                // no text.
                if (!_isEmpty)
                    return base.Text;
                else
                    return string.Empty;
            }
            set
            {
                // Clearing first restores the saved color and drops the flag, so the assigned
                // value is treated as user text. Assigning an empty string does not bring the hint
                // back until focus is lost again.
                ClearEmptyTip();
                base.Text = value;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // A selected item replaces the hint, so the hint state and color are dropped here.
            if (_isEmpty && this.SelectedIndex >= 0)
            {
                _isEmpty = false;
                base.ForeColor = _savedColor;
            }
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            
            ClearEmptyTip();
        }
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            
            // This reads the Text override, which is empty while the hint shows; together with the
            // check in SetEmptyTip this keeps the hint from being applied twice.
            if (this.Text.Length == 0)
                SetEmptyTip();
        }

        private void Style_StyleChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Raises eh Enabled property changes event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            this.BackColor = this.Enabled ? Color.White : Color.FromKnownColor(KnownColor.ControlLight); 
        }

        /// <summary>
        /// Overrides the Windows procedure and draws the background under the button for Vista-style appearance.
        /// </summary>
        /// <param name="m">The Windows <see cref="System.Windows.Forms.Message"/> to process.</param>
        protected override void WndProc(ref Message m)
        {
            // The native control paints first, then the themed parts are drawn on top through a
            // Graphics taken from the window handle, only when Style.UseTheme is set.
            base.WndProc(ref m);

            switch (m.Msg)
            {
                case DrawHelper.WM_PAINT:

                    using (Graphics g = Graphics.FromHwnd(this.Handle))
                    {

                        if (Style.UseTheme)
                        {
                            MakesureComboDropDownWidth(this);

                            // A 2-pixel frame in the back color, inset by 2 pixels, drawn inside
                            // the 1-pixel border that DrawBorder adds next.
                            using (Pen p = new Pen(this.BackColor, 2))
                                g.DrawRectangle(p, new Rectangle(2, 2, this.Width - 4, this.Height - 4));

                            DrawBorder(g);
                            DrawDropDown(g);
                        }
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Overrides the OnStyleChanged and causes the control to redraw itself.
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/> e</param>
        protected override void OnStyleChanged(EventArgs e)
        {
            base.OnStyleChanged(e);
            MakesureComboDropDownWidth(this);
        }

        private void DrawBorder(Graphics g)
        {
            ControlPaint.DrawBorder(g, new Rectangle(0, 0, this.Width, this.Height), Style.BorderColor, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// Uses image index 1 normally and 2 while the list is dropped down; the button area is
        /// filled with the back color first, so only the centered image shows over it.
        /// </summary>
        private void DrawDropDown(Graphics g)
        {
            //Button
            Image img = Style.DrawDownImages.Images[1];
            if (this.DroppedDown)
                img = Style.DrawDownImages.Images[2];

            using (Brush b = new SolidBrush(this.BackColor))
            g.FillRectangle(b, this.DropDownButtonRectangle); 
            
            DrawHelper.DrawImage(g, this.DropDownButtonRectangle, img, ImageLayout.Center);
        }

        /// <summary>
        /// When the dropped down list is closed. remove the hover style.
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/> e</param>
        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            Invalidate();
        }

        private Rectangle DropDownButtonRectangle
        {
            get
            {
                // Right-aligned, one pixel narrower than the measured width and inset one pixel
                // top and bottom. Example: Width 120, Height 22 and a width of 19 give (101, 1,
                // 18, 20).
                return new Rectangle(this.Width - _dropDownWidth, 1, _dropDownWidth - 1, this.Height - 2);
            }
        }

        /// <summary>
        /// 获取系统实际占据的下拉菜单小方块的宽度
        /// </summary>
        /// <param name="cb">一个任意的有效的ComboBox对象</param>
        /// <returns>实际的宽度</returns>
        private static int CalcDropDownWidth(ComboBox cb)
        {
            // GetComboBoxInfo requires cbSize to be set to the structure size before the call.
            InnerWin32.ComboBoxInfo lcbi = new InnerWin32.ComboBoxInfo();
            lcbi.cbSize = Marshal.SizeOf(lcbi);
            InnerWin32.GetComboBoxInfo(cb.Handle, ref lcbi);
            // Button width plus 2. Example: rcButton from 100 to 117 gives 19.
            return lcbi.rcButton.Right - lcbi.rcButton.Left + 2;
        }

        private static void MakesureComboDropDownWidth(ComboBox cb)
        {
            if (_dropDownWidth <= 0)
                _dropDownWidth = CalcDropDownWidth(cb);
        }

        /// <summary>
        /// //获取系统实际渲染时滚动条里的按钮和背景的缝隙的矩形
        /// </summary>
        /// <param name="cb">一个任意的有效的ComboBox对象</param>
        /// <returns>实际缝隙矩形</returns>
        private Rectangle CalcGapRectangle(ComboBox cb)
        {
            // Covers the strip between the edit area's right edge and the button's left edge minus
            // one, over the full height. Example: rcItem.Right 95 and rcButton.Left 100 give (95,
            // 0, 4, Height).
            InnerWin32.ComboBoxInfo lcbi = new InnerWin32.ComboBoxInfo();
            lcbi.cbSize = Marshal.SizeOf(lcbi);
            InnerWin32.GetComboBoxInfo(cb.Handle, ref lcbi);
            return new Rectangle(lcbi.rcItem.Right, 0, lcbi.rcButton.Left - lcbi.rcItem.Right - 1, this.Height);
        }

       

    }
}
