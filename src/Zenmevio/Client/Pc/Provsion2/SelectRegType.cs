/*
 * Shows a wizard page with two picture-box panels for choosing how to sign up. Each panel swaps
 * between up, hover and pressed images as the mouse moves and clicks, and draws its title and
 * description over the image on every paint. _selectFlag records which panel was last entered, so
 * entering one panel resets the other. A left or middle click on the first panel calls the host's
 * GetPreStage. A click on the second opens the pre-login registration URL and logs it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using static Zenmevio.Client.Resource.StringTable;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Provsion2
{
    public class SelectRegType : ProvsionControlBase
    {
        #region 内部变量

        /// <summary>
        /// Hides the base field. Only this one is assigned, and SelectRegType() chains to the
        /// parameterless base constructor, so the base _host stays null for this page.
        /// </summary>
        private new ProvisionWizard _host;

        /// <summary>
        /// 标识滑过的时候是哪个按钮,false-CM手机用户按钮，true-非CM手机用户按钮(用于滑过时，选中滑过的按钮事件代码的复用)
        /// </summary>
        private bool _selectFlag = false;

        private IContainer components = null;
        private PictureBox pbUseCMRegType;
        private PictureBox PBUseWebRegType;
        private Label labTitle;
        #endregion

        #region 构造函数

        /// <summary>
        /// InitializeComponent must run first because it creates the two picture boxes that the
        /// next lines give their starting up image.
        /// </summary>
        public SelectRegType()
        {
            InitializeComponent();
            pbUseCMRegType.Image = ZenmevioResources.GetImage("Images.RegSelectButton_up.png");
            PBUseWebRegType.Image = ZenmevioResources.GetImage("Images.RegSelectButton_up.png");

            // Starts with the mobile-operator panel highlighted. The handler never reads its
            // EventArgs, so null is passed.
            pbUseCMRegType_MouseEnter(pbUseCMRegType, null);
        }

        /// <summary>
        /// Only this constructor sets _host, and both click handlers dereference it, so the page
        /// must be built through this constructor before any click.
        /// </summary>
        public SelectRegType(ProvisionWizard host)
            : this()
        {
            _host = host;
        }

        public override bool CanMovePrivious
        {
            get
            {
                // The page offers no Back step, just as CanShowNext hides Next.
                return false;
            }
        }

        /// <summary>
        /// The choice is made by clicking a panel, so the Next button is hidden.
        /// </summary>
        public override bool CanShowNext
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region 方法定义

        private void pbUseCMRegType_MouseClick(object sender, MouseEventArgs e)
        {
            // Right clicks do nothing; any other button selects this sign-up type.
            if (e.Button == MouseButtons.Right) return;
            // The page stores no choice of its own; the host's GetPreStage decides what follows.
            this._host.GetPreStage();
        }

        /// <summary>
        /// Opens the current user's pre-login registration URL without moving the wizard, so the
        /// page stays on screen.
        /// </summary>
        private void PBUseWebRegType_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) return;
            //转换到web方式进行注册
            ShellHelper.StartUrl(_host.frmWnd.AccountManager.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlLiterUserRegisterBeforLogin, null);
            // Logs the same URL that was handed to the browser.
            ClientLogger.WriteGeneral("使用的注册非CM用户的URL:" + _host.frmWnd.AccountManager.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlLiterUserRegisterBeforLogin);
        }

        private void pbUseCMRegType_MouseUp(object sender, MouseEventArgs e)
        {
            // The pointer is still over the panel on release, so it goes back to the hover image
            // rather than the up image.
            pbUseCMRegType.Image = ZenmevioResources.GetImage("Images.RegSelectButton_over.png");
        }

        private void pbUseCMRegType_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressed image, shown until MouseUp swaps in the hover image.
            pbUseCMRegType.Image = ZenmevioResources.GetImage("Images.RegSelectButton_down.png");

        }

        private void PBUseWebRegType_MouseDown(object sender, MouseEventArgs e)
        {
            PBUseWebRegType.Image = ZenmevioResources.GetImage("Images.RegSelectButton_down.png");
        }

        private void PBUseWebRegType_MouseUp(object sender, MouseEventArgs e)
        {
            PBUseWebRegType.Image = ZenmevioResources.GetImage("Images.RegSelectButton_over.png");
        }


        private void pbUseCMRegType_MouseEnter(object sender, EventArgs e)
        {
             // Entering one panel resets the other to the up image, so only the panel under the
             // pointer shows as highlighted.
             if (_selectFlag)
             {
                 this.PBUseWebRegType_MouseLeave(pbUseCMRegType, null);
             }
             pbUseCMRegType.Image = ZenmevioResources.GetImage("Images.RegSelectButton_over.png");
             // false marks the operator panel as last highlighted; the web panel's MouseEnter
             // reads this.
             _selectFlag = false;
        }

        private void pbUseCMRegType_MouseLeave(object sender, EventArgs e)
        {
            pbUseCMRegType.Image = ZenmevioResources.GetImage("Images.RegSelectButton_up.png");
        }

        private void PBUseWebRegType_MouseEnter(object sender, EventArgs e)
        {
            // Moving from the operator panel to the web panel: MouseLeave sets the operator panel
            // to up, then the flag is still false here, so it is reset to up again, the web panel
            // turns to hover, and the flag becomes true.
            if (!_selectFlag)
            {
                this.pbUseCMRegType_MouseLeave(pbUseCMRegType, null);
            }
            PBUseWebRegType.Image = ZenmevioResources.GetImage("Images.RegSelectButton_over.png");
            _selectFlag = true; ;
        }

        private void PBUseWebRegType_MouseLeave(object sender, EventArgs e)
        {
            PBUseWebRegType.Image = ZenmevioResources.GetImage("Images.RegSelectButton_up.png");
        }

        #region 添加文本到图片上
        private void pbUseCMRegType_Paint(object sender, PaintEventArgs e)
        {
            // Bold 9-point generic serif for the title; the description reuses this family and
            // size.
            Font font = new Font(FontFamily.GenericSerif, 9, FontStyle.Bold);
            // Text is drawn on top of the panel image on every paint: a bold title at (12,12),
            // then the regular description 22 pixels lower at (12,34).
            DrawStringOnPictrue(Framework.MI_UseCMRegTypeTitle, font, new PointF(12, 12), e.Graphics, Color.Black);

            // Same family and size; only the style changes.
            font = new Font(font, FontStyle.Regular);
            DrawStringOnPictrue(Framework.MI_UseCMRegType, font, new PointF(12, 34), e.Graphics, Color.Gray);
        }

        private void PBUseWebRegType_Paint(object sender, PaintEventArgs e)
        {
            Font font = new Font(FontFamily.GenericSerif, 9, FontStyle.Bold);
            DrawStringOnPictrue(Framework.MI_UseWebRegTypeTitle, font, new PointF(12, 12), e.Graphics, Color.Black);
            font = new Font(font, FontStyle.Regular);
            DrawStringOnPictrue(Framework.MI_UseWebRegType, font, new PointF(12, 34), e.Graphics, Color.Gray);
        }

        /// <summary>
        /// Draws str with the top-left of its text at location, using a solid brush of the given
        /// color.
        /// </summary>
        private void DrawStringOnPictrue(string str, Font font, PointF location, Graphics graphics, Color color)
        {
            Brush foreColor = new SolidBrush(color);
            graphics.DrawString(str, font, foreColor, location);
        }


        #endregion

        /// <summary>
        /// Disposes this class's own container, then base.Dispose disposes the base class's
        /// container and the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 组件设计器生成的代码

        /// <summary>
        /// Both panels are 371 by 71 pixels at x=3; the first ends at y=117 and the second starts
        /// at y=132, leaving a 15-pixel gap. All hover, press, click and paint handlers are
        /// attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.pbUseCMRegType = new System.Windows.Forms.PictureBox();
            this.PBUseWebRegType = new System.Windows.Forms.PictureBox();
            this.labTitle = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbUseCMRegType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBUseWebRegType)).BeginInit();
            this.SuspendLayout();
            // 
            // pbUseCMRegType
            // 
            this.pbUseCMRegType.Location = new System.Drawing.Point(3, 46);
            this.pbUseCMRegType.Name = "pbUseCMRegType";
            this.pbUseCMRegType.Size = new System.Drawing.Size(371, 71);
            this.pbUseCMRegType.TabIndex = 0;
            this.pbUseCMRegType.TabStop = false;
            this.pbUseCMRegType.MouseLeave += new System.EventHandler(this.pbUseCMRegType_MouseLeave);
            this.pbUseCMRegType.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pbUseCMRegType_MouseClick);
            this.pbUseCMRegType.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbUseCMRegType_MouseDown);
            this.pbUseCMRegType.Paint += new System.Windows.Forms.PaintEventHandler(this.pbUseCMRegType_Paint);
            this.pbUseCMRegType.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbUseCMRegType_MouseUp);
            this.pbUseCMRegType.MouseEnter += new System.EventHandler(this.pbUseCMRegType_MouseEnter);
            // 
            // PBUseWebRegType
            // 
            this.PBUseWebRegType.Location = new System.Drawing.Point(3, 132);
            this.PBUseWebRegType.Name = "PBUseWebRegType";
            this.PBUseWebRegType.Size = new System.Drawing.Size(371, 71);
            this.PBUseWebRegType.TabIndex = 1;
            this.PBUseWebRegType.TabStop = false;
            this.PBUseWebRegType.MouseLeave += new System.EventHandler(this.PBUseWebRegType_MouseLeave);
            this.PBUseWebRegType.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PBUseWebRegType_MouseClick);
            this.PBUseWebRegType.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PBUseWebRegType_MouseDown);
            this.PBUseWebRegType.Paint += new System.Windows.Forms.PaintEventHandler(this.PBUseWebRegType_Paint);
            this.PBUseWebRegType.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PBUseWebRegType_MouseUp);
            this.PBUseWebRegType.MouseEnter += new System.EventHandler(this.PBUseWebRegType_MouseEnter);
            // 
            // labTitle
            // 
            this.labTitle.AutoSize = true;
            this.labTitle.Font = new System.Drawing.Font("SimSun", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labTitle.ForeColor = System.Drawing.Color.Gray;
            this.labTitle.Location = new System.Drawing.Point(3, 13);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(127, 16);
            this.labTitle.TabIndex = 2;
            this.labTitle.Text = "请选择注册方式";
            // 
            // SelectRegType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labTitle);
            this.Controls.Add(this.PBUseWebRegType);
            this.Controls.Add(this.pbUseCMRegType);
            this.Name = "SelectRegType";
            this.Size = new System.Drawing.Size(429, 375);
            ((System.ComponentModel.ISupportInitialize)(this.pbUseCMRegType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBUseWebRegType)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
