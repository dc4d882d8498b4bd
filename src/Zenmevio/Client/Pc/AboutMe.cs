using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Utils;
using static Zenmevio.Client.Resource.StringTable;
using Zenmevio.Client.Resource;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using AboutMeStringTable = Zenmevio.Client.Resource.StringTable.AboutMe;

namespace Zenmevio.Client.Pc
{
    public class AboutMe : XIMDialog
    {
        /// <summary>
        /// The fade-in ceiling, set once in the constructor from the designer's Opacity; the tick
        /// handler never raises Opacity above it.
        /// </summary>
        private double _MaxOpacity;
        private System.ComponentModel.IContainer components;
        private PictureBox pbAboutMe;
        private XLabel lbProductName;
        private PictureBox pbCarrierLogo;
        private Timer fadeTimer;
        private LinkLabel lnkCopyright;
        private Panel pnlContainer;
        private XButton btnOk;
        private XLabel lbVersion;
        /// <summary>
        /// True fades toward _MaxOpacity; false fades toward zero.
        /// </summary>
        private bool m_showing = true;
        public AboutMe(IFrameworkWindow host)
        {
            InitializeComponent();
            // Runs after InitializeComponent, so it overrides the designer's ShowIcon = false.
            this.ShowIcon = true;

            // Keep the designer's Opacity as the fade-in target, then start fully transparent;
            // Load starts the timer that raises it.
            _MaxOpacity = Opacity;
            Opacity = 0.0;

        }

        /// <summary>
        /// The timer starts before the resources load. This is harmless because a WinForms Timer
        /// ticks on the UI thread, so the first tick comes only after this handler returns.
        /// </summary>
        private void AboutMe_Load(object sender, EventArgs e)
        {
            fadeTimer.Start();
            LoadResource();
        }

        private void LoadResource()
        {
            // Only fcs.Version is read from these settings, for the version label.
            FixedClientSetting fcs = FixedClientSetting.Instance;

            this.pbAboutMe.Image = ZenmevioResources.GetImage("Images.AboutMe.png");
            this.pbCarrierLogo.Image = ZenmevioResources.GetImage("Images.carrier_32X32.png");
            string ProductionName = "Fetion 2010 Beta 1.1";
            // Each string-table entry is used as a format with one argument, so the same product
            // name fills both the title and the label.
            this.Text = string.Format(AboutMeStringTable.formTitle, ProductionName);
            this.lbProductName.Text = string.Format(AboutMeStringTable.lbProductionName, ProductionName);
            this.lbVersion.Text = string.Format(AboutMeStringTable.lbVersion, fcs.Version);
            lnkCopyright.Text = AboutMeStringTable.lnkCopyright;

            btnOk.Text = StringTable.Common.TitleConfirm;
            

        }

        private void fadeTimer_Tick(object sender, EventArgs e)
        {
            if (m_showing)
            {
                // The step scales inversely with Interval: at 50 ms, 1000 / 50 / 100 = 0.2 per
                // tick, so going from 0 to 1.0 takes five ticks.
                double increase = 1000.0 / fadeTimer.Interval / 100.0;
                // Snap to the target on the last step and stop, so Opacity never overshoots
                // _MaxOpacity.
                if (this.Opacity + increase >= _MaxOpacity)
                {
                    Opacity = _MaxOpacity;
                    fadeTimer.Stop();
                }
                else
                    this.Opacity += increase;
            }

            else
            {
                // This mirrors the fade-in step. At 50 ms, starting from 0.5, it goes 0.5 → 0.3 →
                // about 0.1, then snaps to 0 and stops.
                double decrease = 1000.0 / fadeTimer.Interval / 100.0;
                if (this.Opacity - decrease <= 0)
                {
                    Opacity = 0.0;
                    fadeTimer.Stop();
                }
                else
                    this.Opacity -= decrease;
            }
        }

        private void lnkCopyright_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The Uri constructor throws if CarrierPortal is not a valid absolute URI.
            ShellHelper.StartUrl(new Uri(AppDictionary.CarrierPortal).AbsoluteUri, null);
        }

        /// <summary>
        /// fadeTimer was created with components as its container, so disposing components here
        /// also disposes the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnOk is both AcceptButton and CancelButton, with DialogResult.OK, so Enter and Esc both
        /// close the dialog with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pbAboutMe = new PictureBox();
            this.lbProductName = new XLabel();
            this.pbCarrierLogo = new PictureBox();
            this.fadeTimer = new Timer(this.components);
            this.lnkCopyright = new LinkLabel();
            this.btnOk = new XButton();
            this.pnlContainer = new Panel();
            this.lbVersion = new XLabel();
            ((System.ComponentModel.ISupportInitialize)this.pbAboutMe).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.pbCarrierLogo).BeginInit();
            this.pnlContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbAboutMe
            // 
            this.pbAboutMe.Dock = DockStyle.Top;
            this.pbAboutMe.ErrorImage = null;
            this.pbAboutMe.InitialImage = null;
            this.pbAboutMe.Location = new Point(0, 0);
            this.pbAboutMe.Name = "pbAboutMe";
            this.pbAboutMe.Size = new Size(386, 65);
            this.pbAboutMe.TabIndex = 17;
            this.pbAboutMe.TabStop = false;
            // 
            // lbProductName
            // 
            this.lbProductName.BackColor = Color.Transparent;
            this.lbProductName.BorderColor = Color.Empty;
            this.lbProductName.ButtonBorderStyle = ButtonBorderStyle.None;
            this.lbProductName.Font = new Font("SimSun", 10.5f);
            this.lbProductName.Location = new Point(63, 86);
            this.lbProductName.Name = "lbProductName";
            this.lbProductName.Size = new Size(320, 24);
            this.lbProductName.TabIndex = 19;
            this.lbProductName.Text = "lbProductName";
            this.lbProductName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pbCarrierLogo
            // 
            this.pbCarrierLogo.BackColor = Color.Transparent;
            this.pbCarrierLogo.ErrorImage = null;
            this.pbCarrierLogo.InitialImage = null;
            this.pbCarrierLogo.Location = new Point(19, 136);
            this.pbCarrierLogo.Name = "pbCarrierLogo";
            this.pbCarrierLogo.Size = new Size(32, 35);
            this.pbCarrierLogo.TabIndex = 20;
            this.pbCarrierLogo.TabStop = false;
            // 
            // fadeTimer
            // 
            this.fadeTimer.Interval = 50;
            this.fadeTimer.Tick += new EventHandler(this.fadeTimer_Tick);
            // 
            // lnkCopyright
            // 
            this.lnkCopyright.AutoSize = true;
            this.lnkCopyright.Location = new Point(68, 149);
            this.lnkCopyright.Name = "lnkCopyright";
            this.lnkCopyright.Size = new Size(65, 13);
            this.lnkCopyright.TabIndex = 1;
            this.lnkCopyright.TabStop = true;
            this.lnkCopyright.Text = "lnkCopyright";
            this.lnkCopyright.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkCopyright_LinkClicked);
            // 
            // btnOk
            // 
            this.btnOk.AutoArrangementX = true;
            this.btnOk.AutoSizeToImage = false;
            this.btnOk.BackColor = Color.Transparent;
            this.btnOk.BackgroundImageDisable = null;
            this.btnOk.BackgroundImageDown = null;
            this.btnOk.BackgroundImageHover = null;
            this.btnOk.ChangeSkin = true;
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(405, 205);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 25);
            this.btnOk.TabIndex = 0;
            this.btnOk.UseVisualStyleBackColor = false;
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = Color.Transparent;
            this.pnlContainer.Controls.Add(this.lbVersion);
            this.pnlContainer.Controls.Add(this.pbAboutMe);
            this.pnlContainer.Controls.Add(this.lbProductName);
            this.pnlContainer.Controls.Add(this.lnkCopyright);
            this.pnlContainer.Controls.Add(this.pbCarrierLogo);
            this.pnlContainer.Location = new Point(111, 13);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new Size(386, 186);
            this.pnlContainer.TabIndex = 21;
            // 
            // lbVersion
            // 
            this.lbVersion.BackColor = Color.Transparent;
            this.lbVersion.BorderColor = Color.Empty;
            this.lbVersion.ButtonBorderStyle = ButtonBorderStyle.None;
            this.lbVersion.Font = new Font("SimSun", 10.5f);
            this.lbVersion.Location = new Point(63, 110);
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.Size = new Size(320, 19);
            this.lbVersion.TabIndex = 21;
            this.lbVersion.Text = "lbVersion";
            this.lbVersion.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // AboutMe
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 384;
            this.BaseWidth = 606;
            this.CancelButton = this.btnOk;
            this.ClientSize = new Size(606, 384);
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.btnOk);
            this.DisplayLocation = new Point(18, 38);
            this.DisplaySize = new Size(606, 384);
            this.MinimizeBox = false;
            this.Name = "AboutMe";
            this.Padding = new Padding(5, 26, 19, 28);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Tag = "ABOUT_TAG";
            this.Load += new EventHandler(this.AboutMe_Load);
            ((System.ComponentModel.ISupportInitialize)this.pbAboutMe).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.pbCarrierLogo).EndInit();
            this.pnlContainer.ResumeLayout(false);
            this.pnlContainer.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
