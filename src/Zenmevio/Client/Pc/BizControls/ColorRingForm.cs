/*
 * Shows a web page in a dialog whose client area is sized for a fixed 375 by 500 display, titled
 * from a contact name. The constructor builds the panel, puts a filling WebBrowserContainer inside
 * it, removes the hemline and sets the title. initComponentRegion resizes the window to the
 * display area plus its borders and title bar, and Escape closes the dialog.
 */
using System.Windows.Forms;
using System.Drawing;
using Zenmevio.Client.Utils;
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// 彩铃内容显示窗口
    /// </summary>
    public class ColorRingForm : XIMDialog
    {
        /// <summary>
        /// Width of the page area alone; initComponentRegion adds the left and right border widths.
        /// </summary>
        private const int displayWidth = 375;
        private const int displayHeight = 500;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;

        private WebBrowserContainer webContainter;
        public WebBrowserContainer WebContainer
        {
            get
            {
                return webContainter;
            }
        }

        /// <summary>
        /// 设置返回页面的联系人的名称
        /// </summary>
        public string SetFormTitle
        {
            set 
            {
                // A null or empty name gives the TitleBack text alone; otherwise the name is put
                // before the Title text.
                if (string.IsNullOrEmpty(value))
                {
                    Text = Zenmevio.Client.Resource.StringTable.ColorRing.TitleBack;
                }
                else
                    Text = value + Zenmevio.Client.Resource.StringTable.ColorRing.Title;
            }
            // Reading always yields an empty string, not the current Text.
            get
            {
                return string.Empty;
            }
        }

        public ColorRingForm(string name)
        {
            // Must run before InitWebContainer, because panel1 is created here and would be null
            // otherwise.
            InitializeComponent();
            this.InitWebContainer();
            this.HemlineStyle = HemlineStyle.None;
            this.SetFormTitle = name;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        void InitWebContainer()
        {
            webContainter = new WebBrowserContainer();
            webContainter.Dock = DockStyle.Fill;
            webContainter.WebBrowser.ScrollBarsEnabled = false;
            // Clearing first leaves the browser as the only control in the panel.
            panel1.Controls.Clear();
            panel1.Controls.Add(webContainter);
        }

        protected override void initComponentRegion()
        {
            // Before the window handle exists the method does nothing, so no sizing happens.
            if (!this.IsHandleCreated)
                return;
            base.initComponentRegion();

            // For example, with 4-pixel left and right borders the width is 375 + 4 + 4 = 383.
            this.Width = displayWidth + _leftBorderWidth + _rightBorderWidth;
            this.Height = displayHeight + _topBorderHeight + this.HemlineHeight + this.TitleHeight;

            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        /// <summary>
        /// Processes keys at the top of the handling chain.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                this.Close();
                // Returning true marks Escape as handled, so base processing is skipped for it.
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(4, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(373, 489);
            this.panel1.TabIndex = 0;
            // 
            // ColorRingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 532;
            this.BaseWidth = 381;
            this.ClientSize = new System.Drawing.Size(381, 532);
            this.Controls.Add(this.panel1);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(381, 532);
            this.Name = "ColorRingForm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ColorRingForm";
            this.ResumeLayout(false);
        }

    }
}
