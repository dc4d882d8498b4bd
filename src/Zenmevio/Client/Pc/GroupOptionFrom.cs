/*
 * Shows a settings dialog for one personal group: a list of option pages on the left, the selected
 * page on the right, and Apply, OK and Cancel buttons. On load, Reset takes the pages from the
 * main form's group options manager, binds each page to the group and fills it from stored data.
 * Choosing a list entry swaps the page shown, and the switch is refused while the current page
 * holds edits that fail its check. Apply and OK validate the modified pages, write their values,
 * upload a changed portrait and commit group and member info through one async operation whose
 * error handler reloads the pages it sent. The dialog closes itself on offline or reconnecting
 * status, or on the deletion or removal events for its group.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zenmevio.Client;
using WelreTia;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    public partial class GroupOptionFrom : Zenmevio.Client.Pc.BizControls.XIMDialog
    {
        #region 定义界面元素
        /// <summary>
        /// Host window and the route to the current user and message boxes; Reset casts it to
        /// MainForm, so another implementation fails there.
        /// </summary>
        private IFrameworkWindow _framework;
        private WelreTia.PersonalGroup _personalGroup;
        /// <summary>
        /// Holds the group's GroupInfo at index 0 and UserInfo at index 1;
        /// InnerUpdateOptionsControl commits by these positions, so the order set in the
        /// constructor must stay.
        /// </summary>
        private List<ICommittable> _commitableItems;
        /// <summary>
        /// Maps each list position returned when a page entry is added to its options item; rebuilt
        /// by Reset.
        /// </summary>
        private Dictionary<int, OptionsItem> _optionItems;
        /// <summary>
        /// Page to open first, read by Reset as a list position.
        /// </summary>
        private GroupOption _option;
        /// <summary>
        /// Read through the framework on every access, so it reflects whichever user the account
        /// manager holds at the moment of the call.
        /// </summary>
        private User CurrentUser
        {
            get
            {
                return _framework.AccountManager.CurrentUser;
            }
        }

        internal WelreTia.PersonalGroup OwnedGroup
        {
            get { return _personalGroup; }
        }

        #endregion
        /// <summary>
        /// A null group closes the dialog and returns before any layout or commit list is built.
        /// The custom list is configured before InitializeComponent and inserted afterwards, since
        /// the designer code does not create it.
        /// </summary>
        public GroupOptionFrom(IFrameworkWindow wnd, PersonalGroup pg)
        {
            _framework = wnd;
            _personalGroup = pg;
            if (null == pg)
            {
                Close();
                return;
            }
            if (CurrentUser.Status == UserAccountStatus.Offline)
            {
                // When the user is offline, the group's info is requested asynchronously with a
                // fresh operation.
                CurrentUser.PersonalGroupManager.AsyncGetPersonalInfo(pg, new AsyncBizOperation());
            }
            
            m_headicon_list_drawer.show_focus = false;
            m_headicon_list_drawer.stretch_textarea = true;
            this.m_group_options.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.m_group_options.Location = new System.Drawing.Point(5, 8);
            this.m_group_options.Name = "m_group_options";
            this.m_group_options.Size = new System.Drawing.Size(112, 306);
            this.m_group_options.TabIndex = 4;
            this.m_group_options.drawer = this.m_headicon_list_drawer;
            this.m_group_options.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_group_options.SelectedIndexChanged += new System.EventHandler(this.lbOptionItems_SelectedIndexChanged);
            // SelectedIndexChanging lets OnSelectingOptionItem veto a switch before
            // SelectedIndexChanged shows the new page.
            this.m_group_options.SelectedIndexChanging += new listbox_widget.cancel_select_event_handler(this.OnSelectingOptionItem);
            InitializeComponent();

            // Moves the background panel to the front of the form's z-order.
            this.Controls.SetChildIndex(pnlBackground, 0);
            this.pnlOptionTabs.Controls.Add(this.m_group_options);
            // Index 0 places the list in front of xBorderControl1 inside the tab panel.
            this.pnlOptionTabs.Controls.SetChildIndex(this.m_group_options, 0);
            // The frame sits one pixel outside the list on every side: the list spans x 5 to 117
            // and y 8 to 314, the frame x 4 to 118 and y 7 to 315.
            xBorderControl1.Location = new System.Drawing.Point(4, 7);
            xBorderControl1.Size = new System.Drawing.Size(114, 308);
            _commitableItems = new List<ICommittable>();
            // Both entries are looked up by the group's Uri in the current user's group
            // collection, not taken from pg directly.
            _commitableItems.Add(_framework.AccountManager.CurrentUser.PersonalGroups[_personalGroup.Uri].GroupInfo);
            _commitableItems.Add(_framework.AccountManager.CurrentUser.PersonalGroups[_personalGroup.Uri].UserInfo);
        }

        /// <summary>
        /// Sets the page to open first; it runs after the two-argument constructor and before
        /// OnLoad, which is where Reset reads it.
        /// </summary>
        public GroupOptionFrom(IFrameworkWindow wnd, PersonalGroup pg, GroupOption option)
            : this(wnd, pg)
        {
            Option = option;
        }

        public GroupOption Option
        {
            get
            {
                return _option;
            }
            set
            {
                _option = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises Load, so GroupOptionFrom_Load sets texts and subscribes to events
            // before Reset builds the pages.
            base.OnLoad(e);
            Reset();
        }

        /// <summary>
        /// Runs before the list selection changes. When the shown page is an options control with
        /// unsaved edits that fail its own check, the switch is cancelled and the user stays on
        /// that page; unmodified pages are not checked. Exceptions go to the UI error helper.
        /// </summary>
        private void OnSelectingOptionItem(object sender, listbox_widget.cancel_select_event_args args)
        {
            try
            {
                if (1 == pnlContent.Controls.Count && pnlContent.Controls[0] is IOptionsControl)
                {
                    IOptionsControl ipc = pnlContent.Controls[0] as IOptionsControl;
                    if (ipc.Modified)
                    {
                        if (!ipc.CheckUserInput())
                        {
                            args.Cancel = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_framework, ex);
            }
        }

        /// <summary>
        /// Shows the page for the new list position: _optionItems is keyed by the same index the
        /// list returns, and -1 (no selection) leaves the current page in place. The page's
        /// ModifiedChanged is wired to oc_ModifiedStateChanged so edits update the Apply button.
        /// </summary>
        private void lbOptionItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!(sender is listbox_widget_t<Zenmevio.Client.Pc.BizControls.headicon>))
            {
                return;
            }
            try
            {
                OptionsItem oi = null;
                if (m_group_options.Equals(sender))
                {
                    if (-1 == this.m_group_options.get_selected_index())
                    {
                        return;
                    }
                    oi = _optionItems[m_group_options.get_selected_index()];
                }

                oi.OptionsControl.ModifiedChanged += new EventHandler(oc_ModifiedStateChanged);
                // Layout is suspended while the old page is removed and the new one added, so the
                // panel lays out once.
                this.pnlContent.SuspendLayout();
                this.pnlContent.Controls.Clear();
                this.pnlContent.Controls.Add(oi.OptionsControl.Control);
                oi.OptionsControl.Control.Visible = true;
                this.pnlContent.ResumeLayout();
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_framework, ex);
            }
        }

        /// <summary>
        /// Recomputes Apply state over all pages, not just the sender: one modified page is enough
        /// to enable Apply and make it the Enter target; if none is modified, Apply is disabled and
        /// Enter falls back to Cancel.
        /// </summary>
        private void oc_ModifiedStateChanged(object sender, EventArgs e)
        {
            try
            {
                foreach (OptionsItem optionsItem in _optionItems.Values)
                {
                    if (optionsItem.ControlAvailable)
                    {
                        if (optionsItem.OptionsControl.Modified)
                        {
                            this.AcceptButton = btnApply;
                            this.btnApply.Enabled = true;
                            return;
                        }
                    }
                }

                this.btnApply.Enabled = false;
                this.AcceptButton = this.btnCancel;
            }
            catch (Exception ex)
            {
                _framework.UnifiedMessageBox.ShowException(this, ex);
            }
        }

        private void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Closes the dialog when the user goes offline or starts reconnecting, but only while
            // it is visible; other statuses are ignored.
            UiErrorHelper.HandEventSafely(_framework, new SimpleEventHandler(delegate()
            {
                if(!Visible){
                    return;
                }
                switch (e.NewStatus)
                {
                    case UserAccountStatus.Offline:
                    case UserAccountStatus.Reconnecting:
                        {
                            this.Close();
                        }
                        break;
                    default:
                        break;
                }
            }));
        }

        /// <summary>
        /// Rebuilds the page list from the main form's options manager. Only a manager with exactly
        /// one category is loaded; any other count leaves the list empty and Apply disabled.
        /// </summary>
        private void Reset()
        {
            _optionItems = new Dictionary<int, OptionsItem>();
            m_group_options.Items.Clear();
            this.btnApply.Enabled = false;
            
            AcceptButton = this.btnCancel;

            OptionsCategory[] optionsCategories = ((MainForm)_framework).InnerGroupOptionsManager.Categories;
            if (1 == optionsCategories.Length)
            {
                //先加载几个基本item
                int indez = 0;
                foreach (OptionsItem oi in optionsCategories[0].Items)
                {
                    if (null != oi)
                    {
                        // Each non-null item gets an entry with no image; the returned position
                        // becomes its key, and the page is bound to this dialog's group and filled
                        // from stored data with UpdateData(false).
                        indez = m_group_options.@add(new Zenmevio.Client.Pc.BizControls.headicon((System.Drawing.Image)null, oi.Text));
                        ((oi.OptionsControl.Control as GroupOptionsControlBase))._personalGroup = _personalGroup;
                        ((oi.OptionsControl.Control as GroupOptionsControlBase)).UpdateData(false);
                        _optionItems.Add(indez, oi);
                        // Available pages are parked hidden in the tab panel until the selected
                        // one is placed in pnlContent.
                        if (oi.ControlAvailable)
                        {
                            oi.OptionsControl.Control.Visible = false;
                            this.pnlOptionTabs.Controls.Add(oi.OptionsControl.Control);
                        }
                    }
                }
                // Page 0 is placed directly so the content area is filled before the selection is
                // applied.
                this.pnlContent.Controls.Clear();
                this.pnlContent.Controls.Add(_optionItems[0].OptionsControl.Control);
                // Option is used as a list position. Values with no page open the first page, so
                // an option of 5 shows page 0.
                int selectedOption = (int)Option;
                if (selectedOption < 0 || selectedOption >= _optionItems.Count)
                {
                    selectedOption = 0;
                }
                m_group_options.SelectedIndex = selectedOption;
            }
        }

        /// <summary>
        /// This button also carries DialogResult.Cancel and is the form's CancelButton, so Esc
        /// takes the same path.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        void GroupOptionFrom_Load(object sender, System.EventArgs e)
        {
            // Replaces the designer's button and title texts with string table entries, then
            // subscribes to user status and group events; OnFormClosed removes the same handlers.
            this.btnApply.Text = StringTable.Common.btnApply;
            this.btnOK.Text = StringTable.Common.TitleConfirm;
            this.btnCancel.Text = StringTable.Common.btnCancel;

            this.Text = StringTable.GroupOptions.OptionFormTitle;

            this.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>
                (CurrentUser_StatusChanged);
            CurrentUser.PersonalGroupManager.GroupDeleted += new EventHandler<PersonalGroupEventArgs>(PersonalGroupManager_GroupDeleted);
            CurrentUser.PersonalGroupManager.GroupRemoved += new EventHandler<PersonalGroupEventArgs>(PersonalGroupManager_GroupRemoved);
            CurrentUser.PersonalGroupManager.MeBeDeleted += new EventHandler<PersonalGroupEventArgs>(PersonalGroupManager_MeBeDeleted);
        }

        /// <summary>
        /// Unhooks the status handler first, then detaches the shown page and resets each options
        /// item. Exceptions while resetting or unsubscribing are swallowed so the base close still
        /// runs; afterwards the owner, if any, is activated to take focus back.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            this._framework.AccountManager.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>
                  (CurrentUser_StatusChanged);
            this.pnlContent.Controls.Clear();
            try
            {
                foreach (OptionsItem oi in _optionItems.Values)
                {
                    oi.Reset();
                }
                this.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>
                   (CurrentUser_StatusChanged);
                CurrentUser.PersonalGroupManager.GroupDeleted -= new EventHandler<PersonalGroupEventArgs>(PersonalGroupManager_GroupDeleted);
                CurrentUser.PersonalGroupManager.GroupRemoved -= new EventHandler<PersonalGroupEventArgs>(PersonalGroupManager_GroupRemoved);
                CurrentUser.PersonalGroupManager.MeBeDeleted -= new EventHandler<PersonalGroupEventArgs>(PersonalGroupManager_MeBeDeleted);
            }
            catch
            {
            }
            base.OnFormClosed(e);
            Form f = Owner;
            if (null != f)
            {
                f.Activate();
            }

        }

        /// <summary>
        /// With update true, saves in stages: every modified page is checked first and the first
        /// failure returns false before any value is written; then each modified page writes its
        /// values and reports whether group info or the user's info changed; then a changed
        /// portrait is uploaded and the affected items committed, all through one operation. A page
        /// whose UpdateData fails returns false, and pages written before it stay written. With
        /// update false, every available page is reloaded, dropping edits.
        /// </summary>
        private bool InnerUpdateOptionsControl(bool update)
        {
            if (update)
            {
                bool groupInfoModified = false;
                bool userInfoModified = false;
                foreach (KeyValuePair<int, OptionsItem> kv in _optionItems)
                {
                    OptionsItem oi = kv.Value;
                    if (oi.ControlAvailable)
                    {
                        if (oi.OptionsControl.Modified)
                        {
                            if (!oi.OptionsControl.CheckUserInput())
                            {
                                return false;
                            }
                        }
                    }
                }

                List<IOptionsControl> operateItems = new List<IOptionsControl>();
                // operateItems is handed over as the UI context before it is filled.
                // opUpdate_ZenmevioError reads the same list back, so it sees every page added below
                // and can reload them.
                AsyncBizOperation opUpdate = new AsyncBizOperation(operateItems);
                opUpdate.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(opUpdate_ZenmevioError);

                //批量更新数据
                foreach (KeyValuePair<int, OptionsItem> kv in _optionItems)
                {
                    OptionsItem oi = kv.Value;
                    if (oi.ControlAvailable)
                    {
                        if (oi.OptionsControl.Modified)
                        {
                            // Example: if the only modified page reports GroupInfoModified but not
                            // UserInfoModified, only _commitableItems[0], the GroupInfo, is
                            // committed below.
                            if ((oi.OptionsControl as GroupOptionsControlBase).GroupInfoModified)
                            {
                                groupInfoModified = true;
                            }
                            if ((oi.OptionsControl as GroupOptionsControlBase).UserInfoModified)
                            {
                                userInfoModified = true;
                            }

                            if (!oi.OptionsControl.UpdateData(update))
                            {
                                return false;
                            }

                            operateItems.Add(oi.OptionsControl);
                        }
                    }
                }

                // The portrait lives on page 0, which is cast to BasicInfoControl; an upload is
                // sent only when that page flags a portrait change and holds a new image.
                if ((_optionItems[0].OptionsControl as GroupOptionsControlBase).PortraitModified && 
                     (_optionItems[0].OptionsControl as BasicInfoControl)._newImage != null)
                {
                    // The finally block clears the portrait flag and image whether or not the
                    // upload call throws, so a later Apply does not send the same image again.
                    try
                    {
                        _personalGroup.GroupInfo.Portrait.ProposedValue = (_optionItems[0].OptionsControl as BasicInfoControl)._newImage;
                        CurrentUser.PersonalGroupManager.AsyncUploadGroupPortrait(_personalGroup, opUpdate);
                    }
                    catch (Exception exPortrait)
                    {
                        ClientLogger.WriteException(exPortrait);
                        return false;
                    }
                    finally
                    {
                        (_optionItems[0].OptionsControl as GroupOptionsControlBase).PortraitModified = false;
                        (_optionItems[0].OptionsControl as BasicInfoControl)._newImage = null ;
                    }

                }

                // Both commits use opUpdate, so an error from the upload or either commit reaches
                // opUpdate_ZenmevioError with the same list of pages.
                if (groupInfoModified)
                {
                    _commitableItems[0].CommitChanges(opUpdate);
                }
                if (userInfoModified)
                {
                    _commitableItems[1].CommitChanges(opUpdate);
                }
            }
            else
            {
                //恢复数据状态
                foreach (KeyValuePair<int, OptionsItem> kv in _optionItems)
                {
                    OptionsItem oi = kv.Value;
                    if (oi.ControlAvailable)
                    {
                        oi.OptionsControl.UpdateData(update);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Every page sent in this operation is reloaded from stored data, so the dialog drops the
        /// rejected values. IsZenmevioErrorHandled limits the owned error box to one per operation.
        /// </summary>
        private void opUpdate_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                // Pages are reloaded only while the form's window exists; the unowned error box
                // below is shown in either case.
                if (this.IsHandleCreated)
                {
                    AsyncBizOperation op = (AsyncBizOperation)sender;
                    List<IOptionsControl> operateItems = (List<IOptionsControl>)op.ContextForUi;

                    foreach (IOptionsControl oc in operateItems)
                    {
                        oc.UpdateData(false);
                    }
                    if (!op.IsZenmevioErrorHandled)
                    {
                        _framework.UnifiedMessageBox.ShowError(this, e.Summary);
                    }
                    op.IsZenmevioErrorHandled = true;
                }
                _framework.UnifiedMessageBox.ShowError(e.Summary);
            }
            catch
            {
            }
        }

        /// <summary>
        /// A true result means values were validated, written and sent; server errors arrive later
        /// through opUpdate_ZenmevioError. On false Apply stays enabled as the Enter target so the
        /// user can correct and retry; on true it is disabled until a page changes again.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                if (!InnerUpdateOptionsControl(true))
                {
                    this.btnApply.Enabled = true;
                    this.AcceptButton = btnApply;
                }
                else
                {
                    this.btnApply.Enabled = false;
                    this.AcceptButton = this.btnCancel;
                }
            }
            catch (Exception ex)
            {
                this._framework.UnifiedMessageBox.ShowError(this, ex.Message);
            }
        }

        /// <summary>
        /// Closes only after a successful save; if a check or write fails the dialog stays open
        /// with the edits in place.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (!InnerUpdateOptionsControl(true))
                {
                    return;
                }
                this.Close();
            }
            catch (Exception ex)
            {
                this._framework.UnifiedMessageBox.ShowError(this, ex.Message);
            }
        }

        /// <summary>
        /// Closes the dialog when the event's group has the same raw Uri as the group being edited;
        /// events for other groups are ignored.
        /// </summary>
        void PersonalGroupManager_GroupDeleted(object sender, PersonalGroupEventArgs e)
        {
            try
            {
                if (e.PersonalGroup.Uri.Raw == this._personalGroup.Uri.Raw)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Same raw Uri test and close as PersonalGroupManager_GroupDeleted, for the GroupRemoved
        /// event.
        /// </summary>
        void PersonalGroupManager_GroupRemoved(object sender, PersonalGroupEventArgs e)
        {
            try
            {
                if (e.PersonalGroup.Uri.Raw == this._personalGroup.Uri.Raw)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Same raw Uri test and close as PersonalGroupManager_GroupDeleted, for the MeBeDeleted
        /// event.
        /// </summary>
        void PersonalGroupManager_MeBeDeleted(object sender, PersonalGroupEventArgs e)
        {
            try
            {
                if (e.PersonalGroup.Uri.Raw == this._personalGroup.Uri.Raw)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Exceptions from the group event handlers are only logged, never shown to the user.
        /// </summary>
        void HandleException(Exception ex)
        {
            ClientLogger.WriteException(ex);
        }

    }

}
