/*
 * Hosts the music player panel in a dialog tied to the application's framework window. The
 * constructor builds the layout, hands the panel the main window and the base directory from the
 * persistence manager, and loads the panel's images, icons and cursor from resources embedded in
 * this assembly. The form shows without taking activation, keeps the panel at a fixed 308 by 419
 * size, mirrors the boss-key state onto the panel's notify icon, and brings the main window
 * forward when the panel raises ShowMainForm.
 */
using System;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using System.ComponentModel;
using System.Drawing;
using Zenmevio.Client.Utils;
using System.Reflection;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    public class MusicPlayerForm : XIMDialog
    {
        #region Private Fields

        /// <summary>
        /// Fixed size of the player panel. The form's base size adds its padding to it: 308 + 4 + 4
        /// = 316 wide and 419 + 43 = 462 high.
        /// </summary>
        private const int _DisplayWidth = 308;
        private const int _DisplayHeight = 419;
        private const int _DisplayMinHeigth = 288;
        private IContainer components;
        private Panel panel1;
        private MusicPlayerPanel _MusicPlayerPanel;

        /// <summary>
        /// Framework window supplied by the caller. The constructor reads its MainWindow and
        /// PersistentManager, and the ShowMainForm handler reads MainWindow again.
        /// </summary>
        private readonly IFrameworkWindow _FrameworkWnd;

        #endregion

        #region C'tor

        public MusicPlayerForm(IFrameworkWindow framework)
        {
            _FrameworkWnd = framework;

            // Must run before any line that touches panel1 or _MusicPlayerPanel, since it creates
            // them.
            InitializeComponent();
            panel1.BackColor = Color.Transparent;

            this.HemlineStyle = HemlineStyle.None;

            // The as-cast yields null when the framework object is not a Form.
            _stickyWindow.FormToStick = framework as Form;
            // Replaces the null that InitializeComponent assigned to the panel's FrameworkWnd.
            _MusicPlayerPanel.FrameworkWnd = _FrameworkWnd.MainWindow;
            _MusicPlayerPanel.ShowMainForm += new EventHandler(_MusicPlayerPanel_ShowMainForm);

            // The lookups below use full manifest resource names inside this assembly, so renaming
            // a resource file or its folder means changing the matching string.
            Assembly asm = Assembly.GetAssembly(typeof(MusicPlayerForm));
            this._MusicPlayerPanel.PlayingImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.playing.png");
            this._MusicPlayerPanel.RemoveImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.remove.png");
            this._MusicPlayerPanel.NotifyIcon = ResourceHelper.GetResIcon(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.fetionmusic.ico");
            this._MusicPlayerPanel.FetionMusicImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.fetionmusic.png");
            this._MusicPlayerPanel.PlayButtonImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.play.png");
            this._MusicPlayerPanel.PauseButtonImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.pause.png");
            this._MusicPlayerPanel.AudioOnImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.audioon.png");
            this._MusicPlayerPanel.AudioOffImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.audiooff.png");
            this._MusicPlayerPanel.PrevButtonImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.prev.png");
            this._MusicPlayerPanel.NextButtonImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.next.png");
            this._MusicPlayerPanel.OrderButtonImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.order.png");
            this._MusicPlayerPanel.CycButtonImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.cyc.png");
            this._MusicPlayerPanel.RandomButtonImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.random.png");
            this._MusicPlayerPanel.SingleRepeatButtonImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.singlerepeat.png");
            this._MusicPlayerPanel.ProgressImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.progress.png");
            this._MusicPlayerPanel.VolumeImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.volume.png");
            this._MusicPlayerPanel.InfoDisplayImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.display.png");
            this._MusicPlayerPanel.PlayerBackImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.playerback.png");
            this._MusicPlayerPanel.SelectedBackImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.selectedbackimage.png");
            this._MusicPlayerPanel.ToolBarBackImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.toolbarbackimage.png");
            this._MusicPlayerPanel.AddMusicButtonImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.addmusic.png");
            this._MusicPlayerPanel.AddButtonImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.addbuttonimage.png");
            this._MusicPlayerPanel.AddButtonDropImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.addbuttondropimage.png");
            this._MusicPlayerPanel.ClearButtonImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.clearbuttonimage.png");
            this._MusicPlayerPanel.LVICursor = ResourceHelper.GetResCursor(asm, "Zenmevio.Client.Pc.Resource.MusicPlayer.lvi.cur");

            _MusicPlayerPanel.BackColor = Color.Transparent;
            _MusicPlayerPanel.Mute = false;
            _MusicPlayerPanel.BaseDirForZenmevio = this._FrameworkWnd.PersistentManager.BaseDirForZenmevio;
            _ShowResizer = false;
        }

        #endregion

        protected override void initComponentRegion()
        {
            // Region setup needs a window handle, so calls made before the handle exists return
            // without changing anything.
            if (!IsHandleCreated)
            {
                return;
            }
            base.initComponentRegion();
            this.Text = "飞信音乐";
            // The window icon reuses the icon loaded into the panel in the constructor.
            this.Icon = _MusicPlayerPanel.NotifyIcon;
        }

        protected override bool ShowWithoutActivation
        {
            get
            {
                // Returning true lets the form appear without taking focus from the active window.
                return true;
            }
        }

        protected override void HandleBossKey()
        {
            base.HandleBossKey();
            // The notify icon is visible only while the boss key is not hiding the application.
            _MusicPlayerPanel.NotifyIconVisible = !BossKey.Hidden;
        }

        private void SetWindowSize()
        {
            // The outer size is the fixed display size plus the window chrome: the width adds the
            // left and right borders to 308, and the height adds the top border, hemline and title
            // heights to 419.
            this.Width = MusicPlayerForm._DisplayWidth + ((this._leftBorderWidth + this._rightBorderWidth));
            this.Height = MusicPlayerForm._DisplayHeight + ((this._topBorderHeight + base.HemlineHeight) + base.TitleHeight);
        }

        private void _MusicPlayerPanel_ShowMainForm(object sender, EventArgs e)
        {
            // A hidden main window is shown first and focus is returned to this form; in every
            // case the main window is then raised to the front.
            if (!_FrameworkWnd.MainWindow.Visible)
            {
                _FrameworkWnd.MainWindow.Show();
                this.Focus();
            }
            _FrameworkWnd.MainWindow.BringToFront();
        }

        protected override void Dispose(bool disposing)
        {
            // Exceptions during disposal are logged through ClientLogger and swallowed, so they do
            // not propagate to the caller.
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Equal minimum and maximum sizes pin both the panel and its container at 308 by 419, so
        /// the form layout cannot resize the player.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this._MusicPlayerPanel = new Zenmevio.Client.Pc.MusicPlayer.MusicPlayerPanel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(_MusicPlayerPanel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(4, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.MaximumSize = new System.Drawing.Size(_DisplayWidth, _DisplayHeight);
            this.panel1.MinimumSize = new System.Drawing.Size(_DisplayWidth, _DisplayHeight);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(_DisplayWidth, _DisplayHeight);
            this.panel1.TabIndex = 0;
            // 
            // _MusicPlayerPanel
            // 
            this._MusicPlayerPanel.AllowDrop = true;
            this._MusicPlayerPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._MusicPlayerPanel.FrameworkWnd = null;
            this._MusicPlayerPanel.Location = new System.Drawing.Point(0, 0);
            this._MusicPlayerPanel.MaximumSize = new System.Drawing.Size(_DisplayWidth, _DisplayHeight);
            this._MusicPlayerPanel.MinimumSize = new System.Drawing.Size(_DisplayWidth, _DisplayHeight);
            this._MusicPlayerPanel.Name = "_MusicPlayerPanel";
            this._MusicPlayerPanel.NotifyIconVisible = true;
            this._MusicPlayerPanel.Size = new System.Drawing.Size(_DisplayWidth, _DisplayHeight);
            this._MusicPlayerPanel.TabIndex = 0;

            // 
            // MusicPlayerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 462;
            this.BaseWidth = 316;
            this.Controls.Add(this.panel1);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(316, 462);
            this.Name = "MusicPlayerForm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = "MusicPlayerForm";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        #endregion
    }


}
