/*
 * Shows the account options dialog: a slider pane with one or two lists of option items on the
 * left, and the selected item's options control on the right. Reset fills the lists from the
 * options manager's categories, and ShowOptions opens or raises the dialog on the item with a
 * given name. Changing selection is blocked while the shown control holds modified input that
 * fails CheckUserInput. Apply and OK validate every modified control, write their data, commit the
 * user's personal info and presence through one AsyncBizOperation, and save accounts locally. If
 * that operation reports an error, the written controls are reloaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;


namespace Zenmevio.Client.Pc
{
    /// <summary> 
    ///     options app
    /// </summary>
    internal partial class OptionsForm : BizControls.XIMDialog
    {
        #region constructor & destructor

        /// <summary>
        /// The host must also be usable as a Form and as a MainForm: Reset and ShowOptions cast it
        /// to both. The status handler subscribed here is removed again in OnFormClosed.
        /// </summary>
        public OptionsForm(IFrameworkWindow host)
        {
            _frameworkWnd = host;
            host.AccountManager.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            InitOptionList(host);

            initComponentRegion();
            // Cancel is the Enter key target until a modified control makes
            // oc_ModifiedStateChanged switch it to Apply.
            AcceptButton = btnCancel;
            btnCancel.TabIndex = 1;
            btnApply.TabIndex = 1;
            btnOk.TabIndex = 0;
        }

        /// <summary>
        /// Closes the dialog when the user's status becomes Online, LoggingOut,
        /// OfflineAuthentication or Offline. Any other status leaves it open, and a failure while
        /// closing is swallowed.
        /// </summary>
        private void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            try
            {
                switch (e.NewStatus)
                {
                    case UserAccountStatus.Online:
                    case UserAccountStatus.LoggingOut:
                    case UserAccountStatus.OfflineAuthentication:
                    case UserAccountStatus.Offline:
                    Close();
                    break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Sets up the slider pane and the three lists before InitializeComponent runs. It then
        /// hosts them in pNavigation, gives all three the one shared drawer, and wires their
        /// selection events.
        /// </summary>
        private void InitOptionList(IFrameworkWindow host)
        {
            m_headicon_list_drawer.show_focus = false;
            
            m_slider_pane.Name = "m_slider_pane";
            m_slider_pane.is_qqstyle = true;
            m_slider_pane.TabIndex = 99;
            m_slider_pane.items_dock_pos = false;
            m_slider_pane.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left);
            m_slider_pane.selected_index_changed += new BizControls.slider_pane.selected_index_changed_handler(OnSliderPaneSelectedIndexChanged);
            m_slider_pane.selected_index_changing += new BizControls.slider_pane.selected_index_changing_handler(m_slider_pane_selected_index_changing);
            
            // The three lists start hidden at 1x1. Nothing in this form sizes them later; Reset
            // only hands them to the slider pane.
            m_system_options.Location = new System.Drawing.Point(0, 0);
            m_system_options.Name = "m_system_options";
            m_system_options.Size = new System.Drawing.Size(1, 1);
            m_system_options.TabIndex = 0;
            m_system_options.BorderStyle = System.Windows.Forms.BorderStyle.None;
            m_system_options.Visible = false;
            m_personal_options.Location = new System.Drawing.Point(0, 0);
            m_personal_options.Name = "m_personal_options";
            m_personal_options.Size = new System.Drawing.Size(1, 1);
            m_personal_options.TabIndex = 0;
            m_personal_options.BorderStyle = System.Windows.Forms.BorderStyle.None;
            m_personal_options.Visible = false;
            m_default_options.Location = new System.Drawing.Point(0, 0);
            m_default_options.Name = "m_default_options";
            m_default_options.Size = new System.Drawing.Size(1, 1);
            m_default_options.TabIndex = 0;
            m_default_options.BorderStyle = System.Windows.Forms.BorderStyle.None;
            m_default_options.Visible = false;

            // pNavigation exists only after this call, so the Controls.Add calls below must follow
            // it.
            InitializeComponent();
            m_slider_pane.Location = new Point(0, 0);
            m_slider_pane.Size = new System.Drawing.Size(117, 478);
            this.pNavigation.Controls.Add(m_system_options);
            this.pNavigation.Controls.Add(m_personal_options);
            this.pNavigation.Controls.Add(m_default_options);
            this.pNavigation.Controls.Add(m_slider_pane);
            // The drawer makes each list's handle: the panel has its own first, so the lists are made in it (Mono
            // leaves a handle made with no parent out of sight, and the personal list never showed).
            IntPtr navigation = this.pNavigation.Handle;
            m_system_options.drawer = m_headicon_list_drawer;
            m_personal_options.drawer = m_headicon_list_drawer;
            m_default_options.drawer = m_headicon_list_drawer;
    
            // Only these two objects are committed by InnerUpdateOptionsControl. They are read
            // from the user current at construction time.
            _commitableItems = new List<ICommittable>();
            _commitableItems.Add(host.AccountManager.CurrentUser.PersonalInfo);
            _commitableItems.Add(host.AccountManager.CurrentUser.Presence);
            m_system_options.SelectedIndexChanged += new EventHandler(lbOptionItems_SelectedIndexChanged);
            m_personal_options.SelectedIndexChanged += new EventHandler(lbOptionItems_SelectedIndexChanged);
            m_default_options.SelectedIndexChanged += new EventHandler(lbOptionItems_SelectedIndexChanged);
            m_system_options.SelectedIndexChanging += OnSelectingOptionItem;
            m_personal_options.SelectedIndexChanging += OnSelectingOptionItem;
            m_default_options.SelectedIndexChanging += OnSelectingOptionItem;
        }

        /// <summary>
        /// Vetoes a slider change in the same way OnSelectingOptionItem vetoes a list change.
        /// </summary>
        private void m_slider_pane_selected_index_changing(object sender, BizControls.slider_pane.cancel_select_event_args e)
        {
            try
            {
                // The check applies only once pnlOptions holds exactly one control. Right after
                // Reset it holds every available control, hidden, so nothing is vetoed until
                // lbOptionItems_SelectedIndexChanged narrows it to one.
                if (1 == pnlOptions.Controls.Count && pnlOptions.Controls[0] is IOptionsControl)
                {
                    IOptionsControl old_oc = (IOptionsControl)pnlOptions.Controls[0];
                    if (old_oc.Modified && !old_oc.CheckUserInput())
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }

        private void OptionsForm_Load(object sender, EventArgs e)
        {
            btnApply.Text = StringTable.Common.btnApply;
            btnOk.Text = StringTable.Common.TitleConfirm;
            btnCancel.Text = StringTable.Common.btnCancel;
            this.Text = StringTable.Options.OptionFormTitle;
        }

        /// <summary>
        /// Rebuilds both lists and _optionItems from the options manager. With one category it uses
        /// the default list under a fixed caption. With two, the first category goes to the
        /// personal list and the second to the system list. Any other count adds no slider.
        /// </summary>
        private void Reset()
        {
            _optionItems = new Dictionary<int, OptionsItem>();
            m_system_options.Items.Clear();
            m_personal_options.Items.Clear();
            m_default_options.Items.Clear();
            m_slider_pane.clear_slider();
            btnApply.Enabled = false;
            AcceptButton = btnCancel;

            OptionsCategory[] cats = ((MainForm)_frameworkWnd).InnerOptionsManager.Categories;
            if (1 == cats.Length)
            {
                m_slider_pane.add_slider("系统设置", "", null, m_default_options);
                foreach (OptionsItem val in cats[0].Items)
                {
                    if (null == val) { continue; }

                    // The row index returned by add becomes the key, so with one category the keys
                    // run 0, 1, 2 in list order; null items are skipped without using a key.
                    int index = m_default_options.add(new headicon((string)null, val.Text));
                    _optionItems.Add(index, val);

                    // Available controls are parked hidden in pnlOptions, which is why it can hold
                    // more than one control after a Reset.
                    if (val.ControlAvailable)
                    {
                        val.OptionsControl.Control.Visible = false;
                        pnlOptions.Controls.Add(val.OptionsControl.Control);
                    }
                }

                m_slider_pane.select_slider(0);
                m_default_options.SelectedIndex = 0;
            }
            else if (2 == cats.Length)
            {
                // Counts the categories seen, so the first category (idx 0) fills the personal
                // list and the second fills the system list.
                int idx = 0;
                foreach (OptionsCategory cat in cats)
                {
                    foreach (OptionsItem ii in cat.Items)
                    {
                        if (null == ii) { continue; }

                        int iii = 0;
                        if (0 == idx)
                        {
                            iii = m_personal_options.add(new headicon((string)null, ii.Text));
                        }
                        else
                        {
                            // System keys start after all personal keys. For example, with 3
                            // personal items, system row 1 gets key 4. This holds because the
                            // personal category is fully added before any system row.
                            iii = m_system_options.add(new headicon((string)null, ii.Text));
                            iii += m_personal_options.Items.Count;
                        }
                        _optionItems.Add(iii, ii);

                        if (ii.ControlAvailable)
                        {
                            ii.OptionsControl.Control.Visible = false;
                            pnlOptions.Controls.Add(ii.OptionsControl.Control);
                        }
                    }

                    if (0 == idx)
                    {
                        // The slider height is rows times row height; for example, 5 items at a 20
                        // pixel height give 100. The personal slider is inserted at position 0 so
                        // that it comes first.
                        m_slider_pane.insert_slider(0, cat.Name, "", null, m_personal_options, 
                            m_personal_options.Items.Count * m_headicon_list_drawer.item_height);
                    }
                    else
                    {
                        m_slider_pane.add_slider(cat.Name, "", null, m_system_options, 
                            m_system_options.Items.Count * m_headicon_list_drawer.item_height);
                    }                    

                    ++idx;
                }
                // Both lists get a selected row, and the pane starts on the personal slider.
                m_personal_options.SelectedIndex = 0;
                m_system_options.SelectedIndex = 0;
                m_slider_pane.select_slider(0);
            }
        }
        #endregion
        
        /// <summary>
        /// Cancels a list selection change while the shown control has modified input that fails
        /// CheckUserInput. A failure in the check is reported through UiErrorHelper and does not
        /// cancel.
        /// </summary>
        private void OnSelectingOptionItem(object sender, BizControls.listbox_widget.cancel_select_event_args args)
        {
            try
            {
                if (1 == pnlOptions.Controls.Count && pnlOptions.Controls[0] is IOptionsControl)
                {
                    IOptionsControl old_oc = (IOptionsControl)pnlOptions.Controls[0];
                    if (old_oc.Modified && !old_oc.CheckUserInput())
                    {
                        args.Cancel = true;
                    }
                }
            }
            catch(Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }

        /// <summary>
        /// Maps the sending list's selected row to its _optionItems key and shows that item's
        /// control alone in pnlOptions. A system row is offset by the personal row count, as in
        /// Reset.
        /// </summary>
        private void lbOptionItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!(sender is listbox_widget_t<headicon>)) { return; }
            try
            {
                OptionsItem ocpii = null;
                if (((object)m_default_options).Equals(sender))
                {
                    if (-1 == m_default_options.get_selected_index()) { return; }
                    ocpii = _optionItems[m_default_options.get_selected_index()];
                }
                else if (((object)m_system_options).Equals(sender))
                {
                    if (-1 == m_system_options.get_selected_index()) { return; }
                    ocpii = _optionItems[m_system_options.get_selected_index() + m_personal_options.Items.Count];
                }
                else if (((object)m_personal_options).Equals(sender))
                {
                    if (-1 == m_personal_options.get_selected_index()) { return; }
                    ocpii = _optionItems[m_personal_options.get_selected_index()];
                }

                // The modified handler is attached only while the item reports no available
                // control, before its Control is read below.
                if (!ocpii.ControlAvailable) { ocpii.OptionsControl.ModifiedChanged += new EventHandler(oc_ModifiedStateChanged); }
                pnlOptions.SuspendLayout();
                // Clearing first leaves exactly one control in pnlOptions, the state that both
                // selection-changing vetoes test for.
                pnlOptions.Controls.Clear();
                pnlOptions.Controls.Add(ocpii.OptionsControl.Control);
                ocpii.OptionsControl.Control.Visible = true;               
                pnlOptions.ResumeLayout();                
            }
            catch(Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }

        /// <summary>
        /// Returns the key of an item whose Name matches, or -1 if none does. If names repeat, the
        /// key returned depends on the dictionary's enumeration.
        /// </summary>
        private int InnerFindOcpByName(string name)
        {
            foreach (KeyValuePair<int, OptionsItem> ii in _optionItems)
            {
                if (ii.Value.Name == name) 
                { 
                    return ii.Key; 
                }
            }
            return -1;
        }

        /// <summary>
        /// Recomputes Apply from every item rather than from the sender alone. If any available
        /// control is modified, Apply is enabled and becomes the Enter target; otherwise Cancel
        /// does.
        /// </summary>
        private void oc_ModifiedStateChanged(object sender, System.EventArgs e)
        {
            try
            {
                foreach (OptionsItem ii in _optionItems.Values)
                {
                    if (ii.ControlAvailable && ii.OptionsControl.Modified)
                    {
                        btnApply.Enabled = true;
                        this.AcceptButton = btnApply;
                        return;
                    }
                }

                btnApply.Enabled = false;
                this.AcceptButton = btnCancel;
            }
            catch (Exception ex)
            {
                _frameworkWnd.UnifiedMessageBox.ShowException(this, ex);
            }
        }

        /// <summary>
        /// Reset runs only when the dialog is hidden, so calling this on an open dialog keeps
        /// unsaved edits and only moves the selection.
        /// </summary>
        public void ShowOptions(IWin32Window owner, string name)
        {
            if (!this.Visible) { Reset(); }

            #region 选中要求的控件类
            int ocp_idx = this.InnerFindOcpByName(name);
            if (1 == m_slider_pane.item_count)
            {
                // With one slider, an unknown name (-1) or an out-of-range key falls back to row
                // 0.
                if (0 <= ocp_idx && ocp_idx < m_default_options.Items.Count) 
                { 
                    m_default_options.SelectedIndex = ocp_idx;
                }
                else { m_default_options.SelectedIndex = 0; }
            }
            else if (2 == m_slider_pane.item_count)
            {
                if (0 <= ocp_idx && ocp_idx < m_personal_options.Items.Count)
                {
                    m_personal_options.SelectedIndex = ocp_idx;
                    m_slider_pane.select_slider(0);
                }
                else if (m_personal_options.Items.Count <= ocp_idx
                    && ocp_idx < m_system_options.Items.Count + m_personal_options.Items.Count)
                {
                    m_system_options.SelectedIndex = ocp_idx - m_personal_options.Items.Count;
                    m_slider_pane.select_slider(1);
                }
            }
            else { throw new System.OverflowException(); }
            #endregion
            
            if (this.Visible)
            {
                this.BringToFront();
                this.Activate();
            }
            else
            {
                // With no owner given, the host window is used, which requires the host to be a
                // Form.
                if (null == owner) { owner = (Form)_frameworkWnd; }
                Zenmevio.Client.Utils.ControlHelper.ShowFormCenterOnParent(this, owner);
            }
        }

        /// <summary>
        /// Saves without closing. A validation failure or a failed commit just returns false here,
        /// leaving the dialog as it is.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                this.InnerUpdateOptionsControl(true);
                this.Focus();
            }
            catch (Exception ex)
            {
                _frameworkWnd.UnifiedMessageBox.ShowError(this, ex.Message);
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            try
            {
                Zenmevio.Client.Utils.ZenmevioHelp.LoadHelp(ZenmevioHelpSrc.optionsForm);
            }
            catch (Exception er)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, er);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Closes only when the save returned true. A thrown error is shown and keeps the dialog
        /// open.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                if (!this.InnerUpdateOptionsControl(true)) { return; }
            }
            catch (Exception ex)
            {
                _frameworkWnd.UnifiedMessageBox.ShowError(this, ex.Message);
                return;
            }
            Close();
        }

        /// <summary>
        /// With update true, every modified control is validated first, so no data is written if
        /// any one fails. Then each modified control's UpdateData runs and it is collected, each
        /// committable commits through one shared operation, and accounts are saved locally.
        /// Returns false at the first failure of any step. With update false, it only calls
        /// UpdateData(false) on every available control.
        /// </summary>
        private bool InnerUpdateOptionsControl(bool update)
        {
            if (update)
            {
                foreach (KeyValuePair<int, OptionsItem> ii in _optionItems)
                {
                    OptionsItem val = ii.Value;
                    if (val.ControlAvailable && val.OptionsControl.Modified)
                    {
                        if (!val.OptionsControl.CheckUserInput())
                        {
                            return false;
                        }
                    }
                }

                // ocs is filled after being passed to the operation. opUpdate_ZenmevioError later
                // reads a control list back from the operation's ContextForUi and reloads each
                // control in it.
                List<IOptionsControl> ocs = new List<IOptionsControl>();
                AsyncBizOperation op = new AsyncBizOperation(ocs);
                op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(opUpdate_ZenmevioError);

                foreach (KeyValuePair<int, OptionsItem> ii in _optionItems)
                {
                    OptionsItem val = ii.Value;
                    if (val.ControlAvailable && val.OptionsControl.Modified)
                    {
                        if (!val.OptionsControl.UpdateData(update))
                        {
                            return false;
                        }

                        ocs.Add(val.OptionsControl);
                    }
                }

                //commitableObject commit changes
                foreach (ICommittable ii in _commitableItems)
                {
                    if (!ii.CommitChanges(op))
                    {
                        return false;
                    }
                }

                //save to local
                UserAccounts.SaveToLocal();                
            }
            else
            {
                foreach (KeyValuePair<int, OptionsItem> ii in _optionItems)
                {
                    OptionsItem val = ii.Value;
                    if (val.ControlAvailable)
                    {
                        val.OptionsControl.UpdateData(update);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Shows the error summary if there is one. Then, if the form still has a handle, it calls
        /// UpdateData(false) on every control the failed operation carried. Any exception here is
        /// swallowed.
        /// </summary>
        private void opUpdate_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(e.Summary))
                {
                    _frameworkWnd.UnifiedMessageBox.ShowError(this, e.Summary);
                }

                if (this.IsHandleCreated)
                {
                    AsyncBizOperation operation = (AsyncBizOperation)sender;

                    //update failed
                    List<IOptionsControl> ocs = (List<IOptionsControl>)operation.ContextForUi;
                    foreach (IOptionsControl ioc in ocs)
                    {
                        ioc.UpdateData(false);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Unsubscribes the status handler with an equal delegate and detaches the hosted controls.
        /// It resets every item, then activates the owner form if there is one.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _frameworkWnd.AccountManager.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            this.pnlOptions.Controls.Clear();
               
            foreach (OptionsItem ii in _optionItems.Values)
            {
                ii.Reset();
            }
           
            base.OnFormClosed(e);
            Form _imForm = Owner;
            if (_imForm != null)
            {
                _imForm.Activate();
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            m_slider_pane.Location = new Point(0, 0);
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            // Applying count minus index minus one twice returns the original index. For example,
            // with two sliders and index 0, the first assignment gives 1 and the second gives 0
            // again, so both assignments go through the setter. With one slider, each step gives
            // 0.
            m_slider_pane.selected_index = m_slider_pane.item_count - m_slider_pane.selected_index - 1;
            m_slider_pane.selected_index = m_slider_pane.item_count - m_slider_pane.selected_index - 1;
        }

        /// <summary>
        /// Redisplays the selected row of the list under the newly selected slider. It acts only
        /// with two sliders, where slider 0 holds the personal list and slider 1 the system list.
        /// </summary>
        private void OnSliderPaneSelectedIndexChanged(object sender, EventArgs args)
        {
            if (!sender.Equals(m_slider_pane)) { return; }
            if (2 != m_slider_pane.item_count) { return; }
            if (m_slider_pane.selected_index == 0) { lbOptionItems_SelectedIndexChanged(m_personal_options, args); }
            else if (1 == m_slider_pane.selected_index) { lbOptionItems_SelectedIndexChanged(m_system_options, args); }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.pNavigation = new System.Windows.Forms.Panel();
            this.pnlOptions = new System.Windows.Forms.Panel();
            this.btnApply = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnOk = new Zenmevio.Client.Pc.Controls.XButton();
            this.pnlContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = System.Drawing.Color.Transparent;
            this.pnlContainer.Controls.Add(this.pNavigation);
            this.pnlContainer.Controls.Add(this.pnlOptions);
            this.pnlContainer.Location = new System.Drawing.Point(0, 0);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(544, 500);
            this.pnlContainer.TabIndex = 4;
            // 
            // pNavigation
            // 
            this.pNavigation.Location = new System.Drawing.Point(7, 8);
            this.pNavigation.Name = "pNavigation";
            this.pNavigation.Size = new System.Drawing.Size(117, 480);
            this.pNavigation.TabIndex = 0;
            // 
            // pnlOptions
            // 
            this.pnlOptions.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlOptions.Location = new System.Drawing.Point(124, 8);
            this.pnlOptions.Name = "pnlOptions";
            this.pnlOptions.Size = new System.Drawing.Size(420, 480);
            this.pnlOptions.TabIndex = 1;
            // 
            // btnApply
            // 
            this.btnApply.AutoArrangementX = true;
            this.btnApply.AutoSizeToImage = false;
            this.btnApply.BackColor = System.Drawing.Color.Transparent;
            this.btnApply.BackgroundImageDisable = null;
            this.btnApply.BackgroundImageDown = null;
            this.btnApply.BackgroundImageHover = null;
            this.btnApply.ChangeSkin = true;
            this.btnApply.Location = new System.Drawing.Point(454, 506);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 27);
            this.btnApply.TabIndex = 2;
            this.btnApply.UseVisualStyleBackColor = false;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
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
            this.btnCancel.Location = new System.Drawing.Point(373, 506);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 27);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.AutoArrangementX = true;
            this.btnOk.AutoSizeToImage = false;
            this.btnOk.BackColor = System.Drawing.Color.Transparent;
            this.btnOk.BackgroundImageDisable = null;
            this.btnOk.BackgroundImageDown = null;
            this.btnOk.BackgroundImageHover = null;
            this.btnOk.ChangeSkin = true;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(292, 506);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 27);
            this.btnOk.TabIndex = 0;
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // OptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 587;
            this.BaseWidth = 569;
            this.ClientSize = new System.Drawing.Size(569, 587);
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.DisplayLocation = new System.Drawing.Point(18, 12);
            this.DisplaySize = new System.Drawing.Size(569, 587);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.Padding = new System.Windows.Forms.Padding(1, 22, 13, 4);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.OptionsForm_Load);
            this.pnlContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region slider pane章节内容切换
        private slider_pane m_slider_pane = new slider_pane();
        #endregion
        #region 内部组件
        private IFrameworkWindow _frameworkWnd;
        /// <summary>
        /// Keyed by the row scheme set in Reset: default rows as is, personal rows as is, and
        /// system rows offset by the personal row count.
        /// </summary>
        private Dictionary<int, OptionsItem> _optionItems;
        private List<ICommittable> _commitableItems;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlContainer;
        private System.Windows.Forms.Panel pnlOptions;
        private Zenmevio.Client.Pc.Controls.XButton btnApply;
        private Zenmevio.Client.Pc.Controls.XButton btnCancel;
        private Zenmevio.Client.Pc.Controls.XButton btnOk;
        private System.Windows.Forms.Panel pNavigation;//导航区
        
        private listbox_widget_t<headicon> m_system_options = new listbox_widget_t<headicon>();
        private listbox_widget_t<headicon> m_personal_options = new listbox_widget_t<headicon>();
        private listbox_widget_t<headicon> m_default_options = new listbox_widget_t<headicon>();
        /// <summary>
        /// The one drawer shared by all three lists. Its item_height also sets each slider's height
        /// in Reset.
        /// </summary>
        private headiconlist_drawer m_headicon_list_drawer = new headiconlist_drawer();
        #endregion
    }
}
