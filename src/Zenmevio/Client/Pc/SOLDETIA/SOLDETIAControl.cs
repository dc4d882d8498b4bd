/*
 * A strip docked at the top of its host shows an icon, a clickable info link and a close button.
 * All three are windowless controls held in a collection bound to this control. On each resize,
 * the link text is cut back and ended with "..." when the strip is narrower than the full layout,
 * and the close button is moved back to the right edge. Clicking close invokes the CloseFiepLink
 * subscribers. Hosts attach the link's click handler through LinkClickEventHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Zenmevio.Client.Pc.WndlessControls;
using System.Drawing;
using Zenmevio.Client.Resource;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc.SOLDETIA
{
    public class SOLDETIAControl : UserControl
    {
        private WndlessControlCollection _wndlessCtls;
        private WndlessLinkLabel lblSOLDETIALink;
        private WndlessPictureBox picSOLDETIA;
        private WndlessButton btnClose;
        private Padding _padding;
        private string info = StringTable.SOLDETIA.Info;      
        private int localWith, fixWidth;
        private System.ComponentModel.IContainer components;

        public SOLDETIAControl()
        {
            InitializeComponent();
            DoubleBuffered = true;
            _padding.All = 2;
            Padding = _padding;
            Dock = DockStyle.Top;
            InitWndLessCtrl();
        }

        private void InitWndLessCtrl()
        {
            _wndlessCtls = new WndlessControlCollection(this);


            picSOLDETIA = new WndlessPictureBox();
            picSOLDETIA.Image = ZenmevioIcons.Info_16_add;
            picSOLDETIA.SizeMode = PictureBoxSizeMode.StretchImage;
            // Height is already 20 from InitializeComponent, so with a 2-pixel padding the icon is
            // 16 pixels tall.
            picSOLDETIA.SetBounds(4, Padding.Top, picSOLDETIA.Width, Height - Padding.Top * 2, BoundsSpecified.All);



            lblSOLDETIALink = new WndlessLinkLabel();
            lblSOLDETIALink.Text = info;
            lblSOLDETIALink.SetBounds(picSOLDETIA.Right + 1, Padding.Top + 2, 0, 0, BoundsSpecified.Location);



            btnClose = new WndlessButton();
            btnClose.Size = new Size(13, 13);
            btnClose.Image = ZenmevioIcons.CloseSOLDETIA;
            // With the designer width of 354, the button's left edge lands at 354 - 2 - 13 = 339.
            btnClose.SetBounds(Width - Padding.Right - btnClose.Width, Padding.Top, 13, 13, BoundsSpecified.All);
            btnClose.Click += new EventHandler(btnClose_Click);
            
            
            _wndlessCtls.Add(lblSOLDETIALink);
            _wndlessCtls.Add(picSOLDETIA);
            _wndlessCtls.Add(btnClose);

            // Both widths are measured once, with the full text. localWith is the width needed to
            // show everything; fixWidth is that width without the label. The resize handler uses
            // fixWidth to work out the room left for the label.
            localWith = 4 + picSOLDETIA.Width + 5 + lblSOLDETIALink.Width + btnClose.Width;
            fixWidth = 4 + picSOLDETIA.Width + 5 + btnClose.Width;
        }

        private EventHandler closeFiepLink;
        private void btnClose_Click(object Sender, EventArgs e)
        {
            if (closeFiepLink != null)
            {
                closeFiepLink(this, null);
            }
        }

        private void SOLDETIAControl_Resize(object sender, EventArgs e)
        {
            // The constructor sets Dock before InitWndLessCtrl creates the child controls, so this
            // handler must cope with them still being null.
            if (lblSOLDETIALink != null)
            {
                int with = ((SOLDETIAControl)sender).Width;
                if (with < localWith)
                {
                    // For example, if fixWidth is 38, a strip 200 pixels wide leaves 162 pixels
                    // for the label.
                    int w = with - fixWidth;
                    ChangeInfo(w);
                }
                else
                {
                    lblSOLDETIALink.Text = info;
                }
            }
            if (btnClose != null)
            {
                btnClose.SetBounds(Width - Padding.Right - btnClose.Width, Padding.Top, 13, 13, BoundsSpecified.Location);
            }
        }

        private void ChangeInfo(int width)
        {
            // The loop drops one trailing character per pass ("Hello" gives "Hell...", then
            // "Hel...") and stops at the first label that fits. If nothing fits, the text ends as
            // "..." alone.
            for (int i = info.Length - 1; i >= 0; i--)
            {
                string text = info.Remove(i) + "...";
                lblSOLDETIALink.Text = text;
                if (lblSOLDETIALink.Width <= width)
                {
                    return;
                }
            }

        }

        /// <summary>
        /// 设置飞信体验改善计划加入介绍事件处理程序
        /// </summary>
        public EventHandler LinkClickEventHandler
        {
            set
            {
                if (value != null)
                {
                    // Each assignment adds one more handler and never replaces earlier ones, so
                    // assigning twice runs both handlers.
                    lblSOLDETIALink.Click += new EventHandler(value);
                }
                else
                {
                    throw new ArgumentException("invalid linkClickEventHandler!");
                }
            }
        }

        public event EventHandler CloseFiepLink
        {
            // Synchronized makes add and remove lock on the instance, so concurrent subscriptions
            // do not lose updates to the delegate.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                closeFiepLink = (EventHandler)Delegate.Combine(closeFiepLink, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                closeFiepLink = (EventHandler)Delegate.Remove(closeFiepLink, value);
            }
        }

        public void UserSoldetiaSettingChangedEventHandler(object sender, EventArgs e)
        {           
                // Clearing Dock as well as hiding keeps the strip from claiming space at the top
                // of its parent.
                Visible = false;
                Dock = DockStyle.None;                
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(250, 250, 255);
            this.Name = "SOLDETIAControl";
            this.Size = new Size(354, 20);
            this.Resize += new EventHandler(this.SOLDETIAControl_Resize);
            this.ResumeLayout(false);
        }
    }
}
