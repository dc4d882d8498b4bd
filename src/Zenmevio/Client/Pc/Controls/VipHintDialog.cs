/*
 * Shows a hint message with OK and Cancel buttons, titled with the client name or a caller-given
 * title. Callers set the text, resize the text panel, hide Cancel, or reach either button through
 * its property. Both buttons close the form, and so does a sign-out-type status change of the user
 * passed to the constructor.
 */
namespace Zenmevio.Client.Pc.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    using Zenmevio.Client;
    using WelreTia;
    using Zenmevio.Client.Pc.BizControls;
    using Zenmevio.Client.Resource;

    public class VipHintDialog : XIMDialog
    {
        public VipHintDialog(User user)
        {
            this.InitializeComponent();
            this.Text = AppDictionary.CurrentClientName;
            user.StatusChanged += this.user_StatusChanged;
        }

        private void user_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Only a refused login, a kick-off or a sign-out closes the dialog; any other status
            // change leaves it open.
            if (e.NewStatus == UserAccountStatus.Login403 || e.NewStatus == UserAccountStatus.Kickout
                || e.NewStatus == UserAccountStatus.NotLogin)
            {
                this.Close();
            }
        }

        public VipHintDialog(string title, User user)
            : this(user)
        {
            // The chained constructor has already set the client name, so this title replaces it.
            this.Text = title;
        }

        public XButton XbtnOK
        {
            get
            {
                return this.xButtonOK;
            }
        }

        public XButton XbtnCancel
        {
            get
            {
                return this.xButtonCancel;
            }
        }

        public void SetHintText(string txt)
        {
            this.xLabelHint.Text = txt;
        }

        /// <summary>
        /// Height comes first here but Size takes width first, so SetFormSize(200, 300) makes the
        /// panel 300 wide and 200 tall; only the panel changes, not the form or the buttons.
        /// </summary>
        public void SetFormSize(int h, int w)
        {
            this.panel1.Size = new System.Drawing.Size(w, h);
        }

        public void HideCancelButton()
        {
            this.XbtnCancel.Visible = false;
            // With only a Top anchor, the button keeps its horizontal centre when the form is
            // resized.
            this.xButtonOK.Anchor = AnchorStyles.Top;
            // Integer division centres the button on the form's outer width: for a width of 500
            // and the 87-wide button, Left is (500 - 87) / 2 = 206.
            this.XbtnOK.Left = (this.Width - this.XbtnOK.Width) / 2;
        }

        private void xButton1_Click(object sender, System.EventArgs e)
        {
            // A button's DialogResult closes the form only when it is shown modally, so Close is
            // also needed for a modeless dialog.
            this.Close();
        }

        private void xButtonCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The label sits inside panel1 while both buttons sit directly on the form below it.
        /// AcceptButton makes Enter trigger OK, and the title set here is overwritten by the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.xLabelHint = new XLabel();
            this.xButtonOK = new XButton();
            this.xButtonCancel = new XButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();

            // panel1
            this.panel1.Controls.Add(this.xLabelHint);
            this.panel1.Location = new System.Drawing.Point(4, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(376, 154);
            this.panel1.TabIndex = 0;
            this.panel1.BackColor = System.Drawing.Color.Transparent;

            // xLabelHint
            this.xLabelHint.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.xLabelHint.BorderColor = System.Drawing.Color.Empty;
            this.xLabelHint.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabelHint.Location = new System.Drawing.Point(25, 21);
            this.xLabelHint.Name = "xLabelHint";
            this.xLabelHint.Size = new System.Drawing.Size(331, 111);
            this.xLabelHint.TabIndex = 0;
            this.xLabelHint.Text = "xLabelHint";
            this.xLabelHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
           
            // xButtonOK
            this.xButtonOK.AutoSizeToImage = false;
            this.xButtonOK.BackColor = System.Drawing.Color.Transparent;
            this.xButtonOK.BackgroundImageDisable = null;
            this.xButtonOK.BackgroundImageDown = null;
            this.xButtonOK.BackgroundImageHover = null;
            this.xButtonOK.ChangeSkin = true;
            this.xButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.xButtonOK.Location = new System.Drawing.Point(99, 160);
            this.xButtonOK.Name = "xButtonOK";
            this.xButtonOK.Size = new System.Drawing.Size(87, 23);
            this.xButtonOK.TabIndex = 1;
            this.xButtonOK.Text = "确定";
            this.xButtonOK.UseVisualStyleBackColor = false;
            this.xButtonOK.Click += new System.EventHandler(this.xButton1_Click);

            // xButtonCancel
            this.xButtonCancel.AutoSizeToImage = false;
            this.xButtonCancel.BackColor = System.Drawing.Color.Transparent;
            this.xButtonCancel.BackgroundImageDisable = null;
            this.xButtonCancel.BackgroundImageDown = null;
            this.xButtonCancel.BackgroundImageHover = null;
            this.xButtonCancel.ChangeSkin = true;
            this.xButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.xButtonCancel.Location = new System.Drawing.Point(207, 160);
            this.xButtonCancel.Name = "xButtonCancel";
            this.xButtonCancel.Size = new System.Drawing.Size(87, 23);
            this.xButtonCancel.TabIndex = 2;
            this.xButtonCancel.Text = "取消";
            this.xButtonCancel.UseVisualStyleBackColor = false;
            this.xButtonCancel.Click += new System.EventHandler(this.xButtonCancel_Click);

            // VipHintDialog
            this.AcceptButton = this.xButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 511;
            this.BaseWidth = 500;
            this.ClientSize = new System.Drawing.Size(494, 483);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.xButtonCancel);
            this.Controls.Add(this.xButtonOK);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(500, 511);
            this.Name = "VipHintDialog";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = "开通会员";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private IContainer components;

        private Panel panel1;

        private XButton xButtonOK;

        private XButton xButtonCancel;

        private XLabel xLabelHint;
    }
}
