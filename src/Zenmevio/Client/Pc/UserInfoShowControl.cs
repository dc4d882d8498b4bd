/*
 * A panel that shows the current user's avatar through an ActiveX avatar control, with a
 * windowless score picture drawn beneath it. Setting CurrentUser copies the user's score level
 * into the score box. When the avatar control sends the detail command, the general options page
 * opens, but only if Framwork has been assigned. Every failure while building or updating the
 * score box, or while opening options, is logged and not rethrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using System.Security.Cryptography;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.WndlessControls;

namespace Zenmevio.Client.Pc
{
    public class UserInfoShowControl : UserControl
    {
        private WndlessControlCollection _wndlessControls = null;
        private WndlessScorePictureBox _scoreBox;
        /// <summary>
        /// Command string that the avatar control raises through GetSendCommand to ask for the
        /// user's details.
        /// </summary>
        private string comUserDetail = "AVACMD_INFO_DETAIL";
        private User _currentUser = null;
        private IFrameworkWindow _framework;
      
      
        public UserInfoShowControl()
        {
            InitializeComponent();

            this.BackgroundImage = ZenmevioResources.GetImage("Images.UserShowBackground.png") as Bitmap;
            
            this.avatarUser.GetSendCommand += new AxAvatarLib._DAvatarXEvents_GetSendCommandEventHandler(avatarUser_GetSendCommand);
            this.InitImageControl();
        }

        public AxAvatarLib.AxAvatarX AvatarUser
        {
            get { return this.avatarUser; }
        }

        public IFrameworkWindow Framwork
        {
            get { return _framework; }
            set { this._framework = value; }
        }

        /// <summary>
        /// 初始化图片控件
        /// </summary>
        private void InitImageControl()
        {
            try
            {
                // The collection is bound to this control. The score box at (10,188) sits just
                // below the avatar, which spans y 5 to 185.
                _wndlessControls = new WndlessControlCollection(this);
                _scoreBox = new WndlessScorePictureBox();
                _scoreBox.Location = new Point(10,188);
                _scoreBox.ToolTipText = string.Empty;
                this._wndlessControls.Add(_scoreBox);
            }
            catch (Exception ex)
            {
                // If this fails, _scoreBox may stay null. InitOwnerScore's own catch then logs the
                // resulting exception.
                ClientLogger.WriteException(ex);
            }
        }
        
        public User CurrentUser
        {
            get { return this._currentUser; }
            set
            {
                this._currentUser = value;
                this.InitOwnerScore();
            }
        } 
        
        private void avatarUser_GetSendCommand(object sender, AxAvatarLib._DAvatarXEvents_GetSendCommandEvent e)
        {
            if (e.command == comUserDetail)
            {
                try
                {
                    if (_framework != null)
                    {
                        // FindForm supplies the owner window for the options dialog. The call is
                        // skipped while no framework is set.
                        this._framework.ShowOptions(this.FindForm(), "PsGeneral");
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
            }
        }

     
      
        private void InitOwnerScore()
        {
            try
            {
                // A level of 0 is skipped, so the box keeps whatever it last showed. For example,
                // a user with level 3 followed by a user with level 0 still shows 3.
                if (this.CurrentUser != null && this.CurrentUser.ScoreInfo.ScoreLevel != 0)
                {
                    this._scoreBox.ScoreLevel = this.CurrentUser.ScoreInfo.ScoreLevel;
                    this._scoreBox.ToolTipText = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        protected override void SetVisibleCore(bool value)
        {
            // Enabled is toggled around the base call, so the control always ends up enabled after
            // any visibility change, whatever its state before.
            this.Enabled = false;
            base.SetVisibleCore(value);
            this.Enabled = true;
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 控件初始化
        private System.ComponentModel.IContainer components = null;
        private AxAvatarLib.AxAvatarX avatarUser;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserInfoShowControl));
            this.avatarUser = new AxAvatarLib.AxAvatarX();
            ((System.ComponentModel.ISupportInitialize)(this.avatarUser)).BeginInit();
            this.SuspendLayout();
            // 
            // avatarUser
            // 
            this.avatarUser.Enabled = true;
            this.avatarUser.Location = new System.Drawing.Point(7, 5);
            this.avatarUser.Name = "avatarUser";
            this.avatarUser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("avatarUser.OcxState")));
            this.avatarUser.Size = new System.Drawing.Size(120, 180);
            this.avatarUser.TabIndex = 0;
            // 
            // UserInfoShowControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.avatarUser);
            this.Name = "UserInfoShowControl";
            this.Size = new System.Drawing.Size(135, 215);
            ((System.ComponentModel.ISupportInitialize)(this.avatarUser)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
  }
}
