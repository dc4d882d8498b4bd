/*
 * A modal two-page profile dialog where the list on the left picks which of two option pages fills
 * pnlProfile. The constructor builds the designer controls, then Init creates the list and both
 * pages and shows page 0 before it wires the selection events. A page switch is vetoed through
 * SelectedIndexChanging when the current page fails its input check, and SelectedIndexChanged then
 * swaps the chosen page in through LoadControl. Confirm saves each modified page and raises
 * _pdata.IsModified, while Cancel reloads both pages from stored data; each path unloads both
 * pages and closes.
 */
using System;

using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Options;
using Zenmevio.Client.Pc.Utils;

namespace Zenmevio.Client.Pc.Provsion2
{
    public class InitProfile : XIMDialog
    {        
        /// <summary>
        /// Created in Init rather than InitializeComponent, so it stays null until Init runs.
        /// </summary>
        private listbox_widget_t<headicon> lbOptionItems;
        
        private headiconlist_drawer m_headicon_list_drawer = new headiconlist_drawer();

        private ProvsionData _pdata;
        private IFrameworkWindow _framework;

        /// <summary>
        /// The page now shown in pnlProfile. Every LoadControl call sets it, and the changing
        /// handler and Confirm read it without a null check, which works because Init always loads
        /// page 0 first.
        /// </summary>
        private OptionsControlBase _curControl;
        private OptionsControlBase[] controls;

        private System.ComponentModel.IContainer components;
        private XButton btnConfirm;
        private XButton btnCancel;
        private System.Windows.Forms.Panel pnlProfile;
        private System.Windows.Forms.Panel pnlContainer;
        
        public InitProfile(ProvsionData pdata, IFrameworkWindow framework)
        {
            _framework = framework;
            _pdata = pdata;

            InitializeComponent();

            LoadResource();

            // Must run after InitializeComponent, since it adds the list to pnlContainer.
            Init();
        }

        private void Init()
        {
            this.lbOptionItems = new listbox_widget_t<headicon>();
            this.lbOptionItems.drawer = this.m_headicon_list_drawer;
            this.m_headicon_list_drawer.stretch_textarea = true;
            this.m_headicon_list_drawer.show_focus = false;
            
            this.lbOptionItems.FormattingEnabled = true;
            this.lbOptionItems.Location = new System.Drawing.Point(7, 8);
            this.lbOptionItems.Name = "lbOptionItems";
            this.lbOptionItems.Size = new System.Drawing.Size(117, 478);
            this.lbOptionItems.TabIndex = 5;
            // The list spans x from 7 to 124 (7 + 117), and pnlProfile starts at x = 124, so the
            // list sits just left of the page area inside pnlContainer.
            this.pnlContainer.Controls.Add(this.lbOptionItems);

            lbOptionItems.add(new headicon((System.Drawing.Image)null, "基本资料"));
            lbOptionItems.add(new headicon((System.Drawing.Image)null, "扩展资料"));


            // Array order must match the list items added above, because the selected index picks
            // the page.
            controls = new OptionsControlBase[2];            
            controls[0] = new PsGeneralControl(_framework, false);            
            controls[1] = new PsPrivacyControl(_framework, false);

            // Both pages are loaded up front and kept in the array, so a hidden page keeps its
            // state and its Modified flag, and Confirm can save either page.
            controls[0].ControlLoad();
            controls[1].ControlLoad();

            LoadControl(controls[0]);


            this.lbOptionItems.SelectedIndex = 0;

            Text = "详细资料";
            
            // Handlers are attached only after the initial selection, so selecting page 0 does not
            // load it a second time or run input checks.
            this.lbOptionItems.SelectedIndexChanged += new EventHandler(lbOptionItems_SelectedIndexChanged);
            this.lbOptionItems.SelectedIndexChanging += new listbox_widget.cancel_select_event_handler(lbOptionItems_SelectedIndexChanging);
        }

        /// <summary>
        /// Leaving a page whose input fails its checks is cancelled, so every page the user left
        /// has passed its checks.
        /// </summary>
        private void lbOptionItems_SelectedIndexChanging(object sender, listbox_widget.cancel_select_event_args args)
        {
            if (!_curControl.CheckUserInput())
            {
                // The user stays on the current page until its input passes the check.
                args.Cancel = true;
            }
        }

        private void LoadResource()
        {
            
        }
        
        /// <summary>
        /// An index outside the page array, such as -1 when nothing is selected, is ignored.
        /// </summary>
        private void LoadControl(int index)
        {            
            if (index >= 0 && index < controls.Length)
            {                                
                LoadControl(controls[index]);                 
            }
        }

        private void LoadControl(OptionsControlBase c)
        {
            _curControl = c;
            
            // Suspending layout lets the clear and the add below share a single layout pass when
            // ResumeLayout runs.
            this.SuspendLayout();
            
            // 移除所有控件
            pnlProfile.Controls.Clear();

            // 装入新的控件
            c.Dock = System.Windows.Forms.DockStyle.Fill;

            // A page with unsaved edits is not refreshed from stored data, so switching back and
            // forth keeps the user's changes.
            if(!c.Modified)             
                c.UpdateData(false);
            
            this.pnlProfile.Controls.Add(c);           
            this.ResumeLayout();
        }

        private void lbOptionItems_SelectedIndexChanged(object sender, EventArgs e)
        {                        
            LoadControl(this.lbOptionItems.SelectedIndex);            
        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // Only the visible page needs checking here, since any other page was checked when the
            // user left it.
            if (_curControl.CheckUserInput())
            {
                foreach (OptionsControlBase c in controls)
                {
                    // Pages without edits are skipped. If neither page changed, IsModified is left
                    // as it was and the dialog closes without saving.
                    if (c.Modified)
                    {
                        // The flag is set before saving, so it stays true even if this save fails.
                        _pdata.IsModified = true;

                        if (!c.UpdateData(true))
                        {
                            // Saving stops at the first failing page and shows it; pages earlier
                            // in the array are already saved.
                            LoadControl(c);

                            _framework.UnifiedMessageBox.ShowError(this.FindForm(), "发生未知错误！请检查您的输入。");
                            return ;
                        }

                    }                    
                }

                // Unloading happens only after every modified page has saved, because a failed
                // save returns earlier and leaves the dialog open.
                controls[0].ControlUnload();
                controls[1].ControlUnload();
                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Reloading both pages from stored data discards the user's edits.
            controls[0].UpdateData(false);
            controls[1].UpdateData(false);

            controls[0].ControlUnload();
            controls[1].ControlUnload();
            
            Close();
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
        /// Buttons sit below the 500-pixel-high container. AcceptButton and CancelButton bind Enter
        /// and Escape to these buttons, so Escape runs btnCancel_Click like a click does.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnConfirm = new XButton();
            this.btnCancel = new XButton();
            this.pnlProfile = new System.Windows.Forms.Panel();
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.pnlContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnConfirm
            // 
            this.btnConfirm.AutoArrangementX = true;
            this.btnConfirm.AutoSizeToImage = false;
            this.btnConfirm.BackColor = System.Drawing.Color.Transparent;
            this.btnConfirm.BackgroundImageDisable = null;
            this.btnConfirm.BackgroundImageDown = null;
            this.btnConfirm.BackgroundImageHover = null;
            this.btnConfirm.ChangeSkin = true;
            this.btnConfirm.Location = new System.Drawing.Point(388, 507);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(75, 23);
            this.btnConfirm.TabIndex = 3;
            this.btnConfirm.Text = "确定";
            this.btnConfirm.UseVisualStyleBackColor = false;
            this.btnConfirm.Click += new EventHandler(this.btnConfirm_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(469, 506);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // pnlProfile
            // 
            this.pnlProfile.BackColor = System.Drawing.Color.Transparent;
            this.pnlProfile.Location = new System.Drawing.Point(124, 8);
            this.pnlProfile.Name = "pnlProfile";
            this.pnlProfile.Size = new System.Drawing.Size(420, 480);
            this.pnlProfile.TabIndex = 1;
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = System.Drawing.Color.Transparent;
            this.pnlContainer.Controls.Add(this.pnlProfile);
            this.pnlContainer.Location = new System.Drawing.Point(0, 0);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(544, 500);
            this.pnlContainer.TabIndex = 2;
            // 
            // InitProfile
            // 
            this.AcceptButton = this.btnConfirm;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 602;
            this.BaseWidth = 561;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(561, 602);
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnConfirm);
            this.DisplayLocation = new System.Drawing.Point(18, 38);
            this.DisplaySize = new System.Drawing.Size(561, 602);
            this.MinimizeBox = false;
            this.Name = "InitProfile";
            this.Padding = new System.Windows.Forms.Padding(1, 22, 13, 4);
            this.ShowIcon = true;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.pnlContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
