/*
 * Provides a vertical stacking layout engine and three FormEx subclasses for the chat history,
 * main and conversation windows. The layout engine puts each visible child below the one before
 * it, at the container's left edge. The form classes fill in FormEx hooks. Chat history and
 * conversation override padding only while maximized and otherwise use the base padding. The main
 * form adds a windowless title image through the shared windowless control manager and takes its
 * picture from a static style.
 */
#region xFormLayOut
namespace Zenmevio.Client.Pc.BizControls
{
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Layout;

    public class xFormLayOut : LayoutEngine
    {
        /// <summary>
        /// Casts the container to Control, so a non-Control gives null and the DisplayRectangle
        /// read throws. Always returns true. Example: display rectangle at (0,0), margins of 3 and
        /// height 20 put the first control at (3,3) and start the next at Y 26.
        /// </summary>
        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            Control parent = container as Control;
            Rectangle displayRectangle = parent.DisplayRectangle;
            Point location = displayRectangle.Location;

            foreach (Control control in parent.Controls)
            {
                if (control.Visible)
                {
                    Padding margin = control.Margin;
                    // Offset is applied to the running point, so the top margin adds to the
                    // previous control's bottom margin rather than overlapping it.
                    location.Offset(margin.Left, control.Margin.Top);
                    control.Location = location;
                    if (control.AutoSize)
                    {
                        // Resizing comes before the height is read below, so the next row starts
                        // under the new size.
                        control.Size = control.GetPreferredSize(displayRectangle.Size);
                    }
                    // X resets each time, so only the current control's left margin applies and
                    // rows never drift right.
                    location.X = displayRectangle.X;
                    location.Y += (control.Height + control.Margin.Bottom);
                }
            }
            return true;
        }

        public xFormLayOut()
            : base()
        {

        }

    }
}
#endregion

#region 聊天窗口

#region ChatHistoryForm
namespace Zenmevio.Client.Pc.BizControls
{
    using System.Drawing;
    using System.Windows.Forms;

    public class XIMChatHistory : FormEx
    {
        public XIMChatHistory()
            : base(false, XFormStyle.ChatHistroy)
        {

        }

        /// <summary>
        /// While maximized, the sides and bottom use the system 3D border size, with one extra
        /// pixel at the bottom, and the top uses TitleHeight.
        /// </summary>
        protected override void SetPadding()
        {
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.Padding = new Padding(SystemInformation.Border3DSize.Width,
                    TitleHeight,
                    SystemInformation.Border3DSize.Width,
                    SystemInformation.Border3DSize.Height + 1);
            }
            else
            {
                base.SetPadding();
            }
        }

        /// <summary>
        /// Both extend hooks only recompute padding, so this window adds no title controls in
        /// either state.
        /// </summary>
        protected override void CreateMaximizedExtendControl()
        {
            SetPadding();
        }

        protected override void CreateExtendControl()
        {
            SetPadding();
        }

    }
}
#endregion

#region MainForm
namespace Zenmevio.Client.Pc.BizControls
{
    using System.Drawing;
    using System.Windows.Forms;

    public class XIMForm : FormEx
    {
        /// <summary>
        /// Shared by every XIMForm; an image already created keeps its picture until UpdateStyle
        /// runs.
        /// </summary>
        protected static XIMMainFormStyle style = new XIMMainFormStyle();

        public XIMForm()
            : base(false, XFormStyle.Mainform)
        { }

        public static XIMMainFormStyle Style
        {
            get { return XIMForm.style; }
            set { XIMForm.style = value; }
        }

        protected override void initComponentRegion()
        {
            base.initComponentRegion();
            // Runs after the base setup because it reads the icon's position.
            CreateExtendControl();
        }

        protected override void CreateExtendControl()
        {
            // With no icon, no title image is made here.
            if (this._iconImage != null)
            {
                this._iconImage.HitTestCode = FormDirection.TitleBar;
                this._captionLabel.Visible = false;
                // Puts the title image 2 px right of the icon and 1 px lower, in the client area.
                CreateTitleImageRegion(_iconImage.Right + 2, this._iconImage.Top + 1, false);
            }
        }

        protected override void PaintButtons(Graphics g, Rectangle clipRect)
        {
            this._wndlessCtrlMgr.OnPaint(g, clipRect);
        }

        protected override void CreateMaximizedExtendControl()
        {
            this._iconImage.Visible = false;
            this._captionLabel.Visible = false;
            // While maximized, the title image takes the hidden icon's left edge, 2 px lower, in
            // the non-client area.
            CreateTitleImageRegion(this._iconImage.Left, this._iconImage.Top + 2, true);
        }

        private void CreateTitleImageRegion(int buttonX, int buttonTop, bool nonClient)
        {
            if (this.DesignMode)
                return;
            // Built and added to the manager only once; later calls just move and resize it, so
            // state changes add no duplicates.
            if (this._TitleImage == null)
            {
                this._TitleImage = new WndlessImage();
                this._TitleImage.Location = new Point(buttonX, buttonTop);
                this._TitleImage.Image = style.TitleImage;
                this._TitleImage.ClientSize = style.TitleImage.Size;
                this._TitleImage.HitTestCode = FormDirection.TitleBar;
                this._wndlessCtrlMgr.Controls.Add(this._TitleImage);
            }
            else
            {
                this._TitleImage.Location = new Point(buttonX, buttonTop);
                this._TitleImage.ClientSize = style.TitleImage.Size;
            }
            this._TitleImage.Name = "TitleImage";
            this._TitleImage.NonClientArea = nonClient;
        }

        protected override void UpdateStyle()
        {
            base.UpdateStyle();
            if (this._TitleImage != null)
            {
                this._TitleImage.Image = style.TitleImage;
            }
        }
    }
}
#endregion

#region Conversation
namespace Zenmevio.Client.Pc.BizControls
{
    using System.Windows.Forms;

    public class XConversationForm : FormEx
    {
        public XConversationForm()
            : base(true, XFormStyle.Conversation)
        {

        }

        protected override void SetPadding()
        {
            if (this.WindowState == FormWindowState.Maximized)
            {
                // Uses the form's own border widths and adds 2 px to both the title and hemline
                // heights.
                this.Padding = new Padding(this._leftBorderWidth, TitleHeight + 2, this._rightBorderWidth, HemlineHeight + 2);
            }
            else
            {
                base.SetPadding();
            }
        }

        protected override void CreateMaximizedExtendControl()
        {
            SetPadding();
        }

        protected override void CreateExtendControl()
        {
            SetPadding();
        }

        protected override void HandleBossKey()
        {
            // The window's visibility follows the inverse of BossKey.Hidden. ShowInTaskbar is only
            // ever set to true here, never back to false.
            this.Visible = !BossKey.Hidden;
            if (this.Visible)
            {
                this.ShowInTaskbar = true;
            }
        }
    }
}

#endregion

#endregion
