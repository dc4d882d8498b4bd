/*
 * Small toolbar control whose two buttons turn user clicks into its own events. The clear button
 * raises Clear directly. The add button opens a drop-down menu whose two items raise AddFile or
 * AddFolder. All three events pass null EventArgs, so handlers can rely only on the sender, and
 * the host supplies the button images through write-only properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    public class MusicItemsOption : UserControl
    {
        public event EventHandler AddFile;
        public event EventHandler AddFolder;
        public event EventHandler Clear;

        private IContainer components;
        private ToolBarButton btnAdd;
        private ToolBarButton btnClear;
        private ContextMenuStrip menuAdd;
        private ToolStripMenuItem localFileMenuItem;
        private ToolStripMenuItem localFolderMenuItem;

        /// <summary>
        /// Write-only and hidden from the designer and code editors, so these images are set in
        /// code and not serialized into the form.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image AddButtonImage
        {
            set { btnAdd.Image = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image AddButtonDropImage
        {
            set { btnAdd.DropImage = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image ClearButtomImage
        {
            set { btnClear.Image = value; }
        }

        public MusicItemsOption()
        {
            // InitializeComponent has to run first because the texts and handler wiring below use
            // the controls it creates.
            InitializeComponent();

            this.DoubleBuffered = true;
            this.BackColor = Color.Transparent;

            btnAdd.Text = "添加歌曲";
            btnClear.Text = "清空列表";
            btnAdd.Click += new EventHandler(btnAdd_Click);
            btnClear.Click += new EventHandler(btnClear_Click);
            localFileMenuItem.Click += new EventHandler(localFileMenuItem_Click);
            localFolderMenuItem.Click += new EventHandler(localFolderMenuItem_Click);
        }



        protected override void Dispose(bool disposing)
        {
            // Detaching with new delegates works because delegates to the same method and instance
            // compare equal.
            btnAdd.Click -= new EventHandler(btnAdd_Click);
            btnClear.Click -= new EventHandler(btnClear_Click);
            localFileMenuItem.Click -= new EventHandler(localFileMenuItem_Click);
            localFolderMenuItem.Click -= new EventHandler(localFolderMenuItem_Click);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Event Handlers

        private void btnClear_Click(object sender, EventArgs e)
        {
            if (Clear != null)
            {
                Clear(this,null);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Drops the menu at the button's lower-left corner: with btnAdd at (101, 8) and a
            // height of 16, the point is (102, 23) in this control, converted to screen
            // coordinates for Show.
            menuAdd.Show(PointToScreen(new Point(btnAdd.Location.X + 1, btnAdd.Location.Y + btnAdd.Height - 1)));
        }

        private void localFolderMenuItem_Click(object sender, EventArgs e)
        {
            if (AddFolder != null)
            {
                AddFolder(this, null);
            }
        }

        // 菜单
        private void localFileMenuItem_Click(object sender, EventArgs e)
        {
            if (AddFile != null)
            {
                AddFile(this, null);
            }
        }

        

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Both buttons are anchored right and measure 78 by 16, with add at x 101 and clear at x
        /// 183, inside a 264 by 32 control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuAdd = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.localFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.localFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnClear = new Zenmevio.Client.Pc.MusicPlayer.ToolBarButton();
            this.btnAdd = new Zenmevio.Client.Pc.MusicPlayer.ToolBarButton();
            this.menuAdd.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuAdd
            // 
            this.menuAdd.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.localFileMenuItem,
            this.localFolderMenuItem});
            this.menuAdd.Name = "menuAdd";
            this.menuAdd.ShowImageMargin = false;
            this.menuAdd.Size = new System.Drawing.Size(128, 70);
            // 
            // localFileMenuItem
            // 
            this.localFileMenuItem.Name = "localFileMenuItem";
            this.localFileMenuItem.Size = new System.Drawing.Size(127, 22);
            this.localFileMenuItem.Text = "本地歌曲";
            // 
            // localFolderMenuItem
            // 
            this.localFolderMenuItem.Name = "localFolderMenuItem";
            this.localFolderMenuItem.Size = new System.Drawing.Size(127, 22);
            this.localFolderMenuItem.Text = "本地文件夹";
            // 
            // btnClear
            // 
            this.btnClear.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnClear.Location = new System.Drawing.Point(183, 8);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(78, 16);
            this.btnClear.TabIndex = 0;
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnAdd.Location = new System.Drawing.Point(101, 8);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(78, 16);
            this.btnAdd.TabIndex = 0;
            // 
            // MusicItemsOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnAdd);
            this.Name = "MusicItemsOption";
            this.Size = new System.Drawing.Size(264, 32);
            this.menuAdd.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
