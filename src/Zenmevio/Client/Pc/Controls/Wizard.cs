/*
 * Runs a multi-step dialog in which step controls sit in a panel beside a picture, and one index
 * records which step is showing. Steps are registered through AddNewWizardStep or SetWizardSteps,
 * and ShowStepControl activates, shows and docks the chosen one. NextClick moves forward, passing
 * the current step's GetValues result to the next step's SetValues. Going back only hides and
 * reshows, passing no values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// Exposes the buttons, the form itself and the framework window through the IWizard
    /// properties, alongside click methods that run the same handlers as the buttons.
    /// </summary>
    public class Wizard : XIMDialog, IWizard
    {
        /// <summary>
        /// The current step
        /// </summary>
        private int m_CurrentStep;

        /// <summary>
        /// The wizard steps
        /// </summary>
        private List<IWizardControl> m_Steps;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private XButton btnPrev;
        private XButton btnNext;
        private XButton btnClose;
        /// <summary>
        /// Hosts every step control and fills the part of panel1 not taken by the left-docked
        /// picture.
        /// </summary>
        private System.Windows.Forms.Panel panelStel;

        /// <summary>
        /// Class constructor
        /// </summary>
        public Wizard()
        {
            m_Steps = new List<IWizardControl>();
            InitializeComponent();
            this.CancelButton =this.BtnClose;
            //设置关闭按钮快捷键为ESC
        }
        protected IFrameworkWindow _framework;


        /// <summary>
        /// The framework window is stored only here; after the parameterless constructor FrameWork
        /// returns null.
        /// </summary>
        public Wizard(IFrameworkWindow frameWork)
        {
            _framework = frameWork;
            m_Steps = new List<IWizardControl>();
            InitializeComponent();
        }



        /// <summary>
        /// Adds a wizard step
        /// </summary>
        /// <param name="control"></param>
        protected void AddNewWizardStep(IWizardControl control)
        {
            // The control joins the panel without being shown or docked; it appears only when
            // ShowStepControl picks its index.
            m_Steps.Add(control);
            this.panelStel.Controls.Add(control.thisStepControl);
        }


        /// <summary>
        /// Set the wizard steps
        /// </summary>
        /// <param name="controls"></param>
        protected void SetWizardSteps(List<IWizardControl> controls)
        {           
            foreach (IWizardControl control in controls)
            {
                m_Steps.Add(control);
                this.panelStel.Controls.Add(control.thisStepControl);
            }
            // The list must not end up empty, because ShowStepControl(0) indexes it directly.
            ShowStepControl(0);
        }


        /// <summary>
        /// Handles the Click event of the btnClose control
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the btnNext control
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            // Only the current step is told to update; the index stays unchanged, so moving on
            // depends on NextClick being called.
            m_Steps[m_CurrentStep].UpdateData();
        }

        /// <summary>
        /// Handles the Click event of the btnPrev control
        /// </summary>
        private void btnPrev_Click(object sender, EventArgs e)
        {
            // On the first step nothing changes and the page stays visible.
            if (m_CurrentStep <= 0)
            {
                return;
            }
            // The current page is hidden first because ShowStepControl only makes the target
            // visible and never hides other steps.
            m_Steps[m_CurrentStep].thisStepControl.Visible = false;
            ShowStepControl(m_CurrentStep - 1);
        }

        /// <summary>
        /// Shows the step control.
        /// </summary>
        /// <param name="step">The step.</param>
        protected void ShowStepControl(int step)
        {
            m_CurrentStep = step;
            // ActiveStep runs before the control is shown, and in NextClick before SetValues
            // delivers the previous page's values.
            m_Steps[step].ActiveStep();
            m_Steps[step].thisStepControl.Visible = true;
            m_Steps[step].thisStepControl.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Gets the User control for the back button.
        /// </summary>
        /// <value>The back button.</value>
        public Button BtnPrev
        {
            get { return btnPrev; }
        }

        public void PrevClick()
        {
            // The handlers ignore sender and event arguments, so null is passed for both.
            btnPrev_Click(null, null);
        }

        /// <summary>
        /// Gets the User control for the next button.
        /// </summary>
        /// <value>The next button.</value>
        public Button BtnNext
        {
            get { return btnNext; }
        }

        /// <summary>
        /// Next设置值
        /// </summary>
        public void NextClick()
        {
            //判断当前步骤操作是否为结束,防止引发index越界异常
            if(m_Steps.Count <= m_CurrentStep+1)
            {
                // With three steps the last index is 2, and 3 <= 2 + 1 returns here, leaving the
                // final page visible and unchanged.
                return;
            }

            // Values are read from the old step after hiding it and before the index moves, then
            // handed to the new step once it is active.
            m_Steps[m_CurrentStep].thisStepControl.Visible = false;

            //将本页用户控件中的值转存到listObject中
            List<object> objValue = m_Steps[m_CurrentStep].GetValues();

            m_CurrentStep += 1;
            ShowStepControl(m_CurrentStep);

            //将objValue中的值赋给本页用户控件
            m_Steps[m_CurrentStep].SetValues(objValue);           
        }

        /// <summary>
        /// Gets the User control for the close button.
        /// </summary>
        /// <value>The close button.</value>
        public Button BtnClose
        {
            get { return btnClose; }
        }

        /// <summary>
        /// Gets the framework window.
        /// </summary>
        /// <value>The framework window.</value>
        public IFrameworkWindow FrameWork
        {
            get { return this._framework; }
        }

        /// <summary>
        /// Gets the wizard form.
        /// </summary>
        /// <value>The wizard form.</value>
        public Form WizardForm
        {
            get { return this; }
        }

        public void CloseClick()
        {
            btnClose_Click(null, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel1 holds the left-docked picture and the step panel, the three buttons sit below it
        /// at y=365, and the Close button is the form's CancelButton, so Escape triggers it.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelStel = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnPrev = new XButton();
            this.btnNext = new XButton();
            this.btnClose = new XButton();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panelStel);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Location = new System.Drawing.Point(7, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(530, 316);
            this.panel1.TabIndex = 0;
            // 
            // panelStel
            // 
            this.panelStel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelStel.Location = new System.Drawing.Point(151, 0);
            this.panelStel.Name = "panelStel";
            this.panelStel.Size = new System.Drawing.Size(379, 316);
            this.panelStel.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox1.Image = Zenmevio.Client.Pc.Properties.Resources.pbImportExport_Image;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(151, 316);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // btnPrev
            // 
            this.btnPrev.AutoArrangementX = true;
            this.btnPrev.AutoSizeToImage = false;
            this.btnPrev.BackColor = System.Drawing.Color.Transparent;
            this.btnPrev.BackgroundImageDisable = null;
            this.btnPrev.BackgroundImageDown = null;
            this.btnPrev.BackgroundImageHover = null;
            this.btnPrev.ChangeSkin = true;
            this.btnPrev.Location = new System.Drawing.Point(270, 365);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(75, 23);
            this.btnPrev.TabIndex = 1;
            this.btnPrev.Text = "xButton1";
            this.btnPrev.UseVisualStyleBackColor = false;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnNext
            // 
            this.btnNext.AutoArrangementX = true;
            this.btnNext.AutoSizeToImage = false;
            this.btnNext.BackColor = System.Drawing.Color.Transparent;
            this.btnNext.BackgroundImageDisable = null;
            this.btnNext.BackgroundImageDown = null;
            this.btnNext.BackgroundImageHover = null;
            this.btnNext.ChangeSkin = true;
            this.btnNext.Location = new System.Drawing.Point(351, 365);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "xButton2";
            this.btnNext.UseVisualStyleBackColor = false;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnClose
            // 
            this.btnClose.AutoArrangementX = true;
            this.btnClose.AutoSizeToImage = false;
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.BackgroundImageDisable = null;
            this.btnClose.BackgroundImageDown = null;
            this.btnClose.BackgroundImageHover = null;
            this.btnClose.ChangeSkin = true;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(432, 365);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "xButton3";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // Wizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 574;
            this.BaseWidth = 563;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(563, 574);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPrev);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(563, 574);
            this.Name = "Wizard";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = "Wizard";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
