/*
 * Shows the current user's blacklist as an options page and lets the user remove the selected
 * entry or open a form to add one. ControlLoad subscribes to the blacklist's Changed event,
 * UpdateData(false) builds the list, and each Changed event rebuilds it through displayBlackList.
 * While listed, each contact's PersonalInfo.PropertiesChanged is subscribed so name edits update
 * its row in place. ClearContacts drops those subscriptions, and ControlUnload drops the Changed
 * one. The window must be supplied before any of this runs, because _user reads the current user
 * through it.
 */
using System;
using System.Collections.Generic;
using WelreTia;
using System.Windows.Forms;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Utils;
using Zenmevio.Common;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Options
{
    public class PsBlackList : OptionsControlBase
    {
        private listbox_widget_t<headicon> lsBlackList;
        private IFrameworkWindow _iFrameworkWindow = null;
        private BlackListAddForm blackListAddForm = null;

        /// <summary>
        /// Looked up on every access, so it follows whichever user the window's account manager
        /// reports now.
        /// </summary>
        User _user { get { return _iFrameworkWindow.AccountManager.CurrentUser; } }

        /// <summary>
        /// Holds the contacts in the same order as the list rows, so a row index is also an index
        /// here; null when nothing is listed.
        /// </summary>
        List<Contact> _contacts = null;

        //保存删除之前的selIndex
        int selIndex;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Passes a null window, so any later call that reads _user will throw until the control is
        /// built with a real window.
        /// </summary>
        public PsBlackList()
            : this(null)
        {
        }

        public PsBlackList(IFrameworkWindow frmWnd)
        {
            _iFrameworkWindow = frmWnd;

            this.InitializeComponent();
            this.InitializeCustomComponent();

            // This drawer replaces the one set in InitializeCustomComponent, so its 20-pixel rows
            // and near-aligned text are the settings in effect.
            headiconlist_drawer headiconlistDrawer = new headiconlist_drawer();
            headiconlistDrawer.stretch_textarea = true;
            headiconlistDrawer.noicon_string_alignment = System.Drawing.StringAlignment.Near;
            headiconlistDrawer.item_height = 20;
            lsBlackList.drawer = headiconlistDrawer;

            LoadResource();
            lsBlackList.Items.Clear();
        }

        /// <summary>
        /// Must run after InitializeComponent, because it adds the list to groupBox1, which
        /// InitializeComponent creates.
        /// </summary>
        private void InitializeCustomComponent()
        {
            this.lsBlackList = new listbox_widget_t<headicon>();

            headiconlist_drawer headiconlistDrawer = new headiconlist_drawer();
            headiconlistDrawer.border_color = System.Drawing.Color.Gray;
            headiconlistDrawer.drawmode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            headiconlistDrawer.font = new System.Drawing.Font(
                "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            headiconlistDrawer.item_height = 26;
            headiconlistDrawer.noicon_string_alignment = System.Drawing.StringAlignment.Center;
            headiconlistDrawer.show_focus = true;
            headiconlistDrawer.stretch_textarea = false;
            this.lsBlackList.drawer = headiconlistDrawer;
            this.lsBlackList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lsBlackList.FormattingEnabled = true;
            this.lsBlackList.Location = new System.Drawing.Point(10, 40);
            this.lsBlackList.Name = "lsBlackList";
            this.lsBlackList.Size = new System.Drawing.Size(380, 365);
            this.lsBlackList.TabIndex = 0;
            this.lsBlackList.BorderStyle = BorderStyle.FixedSingle;
            this.groupBox1.Controls.Add(this.lsBlackList);
        }

        void BlackList_Changed(object sender, EventArgs e)
        {
            displayBlackList(false);
        }

        private void LoadResource()
        {
        }

        /// <summary>
        /// Only starts an asynchronous removal; the list is rebuilt in BlackList_Changed, not here.
        /// Any exception is caught and ignored.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                int index = lsBlackList.SelectedIndex;
                if (index > -1 && _contacts != null)
                {
                    // Remembered so the rebuild can select a nearby row after the entry goes away.
                    selIndex = index;
                    Contact sel = _contacts[lsBlackList.SelectedIndex];
                    // Falls back to the contact's internal id unless a blacklist entry with a
                    // matching URI supplies its own user id.
                    string userId = sel.InternalId;//USER LIST的key，默认等于sid
                    foreach (BlackListContact bc in _user.BlackList)
                    {
                        if (bc.Uri.EqualsSmartly(sel.Uri))
                        {
                            userId = bc.UserId;
                            break;
                        }
                    }
                    AsyncBizOperation op = new AsyncBizOperation();
                    _user.ContactList.AsyncRemoveFromBlackListV4(userId, op);
                }
            }
            catch
            {
                //ok
            }
        }

        /// <summary>
        /// Rebuilds the rows from scratch and resubscribes to each contact, then picks the
        /// selection from selIndex.
        /// </summary>
        private void displayBlackList(bool getContactsName)
        {
            lsBlackList.Items.Clear();
            // Unsubscribes the previous contacts before the new list replaces them, so handlers
            // don't pile up across rebuilds.
            ClearContacts();
            _contacts = new List<Contact>();
            ContactCollection cc = new ContactCollection();
            Contact contact;

            // The blacklist is walked under its SyncRoot lock, so it is read as one consistent
            // snapshot.
            lock (_user.BlackList.SyncRoot)
            {
                foreach (BlackListContact c in _user.BlackList)
                {
                    contact = _user.ContactList.FindOrCreateContact(c.Uri.Raw, new AsyncBizOperation());
                    contact.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
                    _contacts.Add(contact);
                    cc.Add(contact);
                }
            }

            lsBlackList.BeginUpdate();
            if (_contacts != null)
            {
                foreach (Contact blocked in _contacts)
                {
                    String memberInfo = getDisplayString(blocked);
                    lsBlackList.add(new headicon((System.Drawing.Image)null, memberInfo, memberInfo));

                    if (blackListAddForm != null && blackListAddForm.LastContact != null)
                    {
                        if (blocked.InternalId == blackListAddForm.LastContact.InternalId)
                        {
                            // Count is read after the add, so it is the row index plus one. If the
                            // added contact lands in row 2, selIndex becomes 3 and the step below
                            // selects row 2.
                            selIndex = lsBlackList.Items.Count;
                        }
                    }
                }
            }
            lsBlackList.EndUpdate();



            // 定位列表到删除之后当前应该选中的位置
            // 删除修改黑名单后，滚动条位置发生改变时，应将其设置到黑名单修改之前的位置
            if (selIndex > 0)
            {
                // Stores the decremented value back. After removing row 2, selIndex is 2, so row
                // 1, the row above the removed one, gets selected.
                lsBlackList.SelectedIndex = (selIndex = selIndex - 1);
            }
            else if (lsBlackList.Items.Count > 0)
            {
                // With selIndex at 0, the first row is selected whenever the list has any.
                lsBlackList.SelectedIndex = 0;
            }
            btnRemove.Enabled = lsBlackList.Items.Count > 0;
        }

        private void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            ContactInfo info = sender as ContactInfo;
            // Returns early once ClearContacts has set the list to null, so late events don't
            // touch the rows.
            if (info == null || null == _contacts) return;
            if (e.ContainsAnyOfProperties(new string[] { "name", "nickname" }))
            {
                Contact contact = info.Owner;
                // The position in _contacts is also the row index, because both were filled in the
                // same loop.
                int index = _contacts.IndexOf(contact);
                if (index == -1)
                {
                    return;
                }
                ((headicon)lsBlackList.Items[index]).text = getDisplayString(contact);
            }
        }

        private static string getDisplayString(Contact contact)
        {
            // The name is first passed through getStr with a limit of 40, and a suffix chosen by
            // contact type is then appended.
            string displayname = StringHelper.getStr(contact.DisplayName, 40);
            // Unspecified contacts are told apart by URI kind. If none of the kinds match, they
            // fall through to the generic ContactTitle suffix at the end.
            if (ContactType.Unspecified == contact.Type)
            {
                if (contact.Uri.IsZenmevioContactUri)
                {
                    if (contact.Uri.Belongs(IicUriType.IIC))
                    {
                        return displayname + String.Format(StringTable.BlackList.ZenmevioContactTitle, contact.Uri.Sid);
                    }
                    else//MOBILE USER
                    {
                        return displayname + String.Format(StringTable.BlackList.MobileTitle, contact.Uri.MobileNo);
                    }
                }
                else if (contact.Uri.IsVodafoneUri)
                {
                    return displayname + String.Format(StringTable.BlackList.VodafoneTitle, contact.Uri.Id);
                }
                else if (contact.Uri.IsRobotUri)
                {
                    return displayname + String.Format(StringTable.BlackList.ZenmevioContactTitle, contact.Uri.Sid);
                }
            }
            else if (ContactType.Normal == contact.Type)
            {
                return displayname + String.Format(StringTable.BlackList.BuddyTitle, contact.Uri.Sid);
            }
            else if (ContactType.Phone == contact.Type)
            {
                return displayname + String.Format(StringTable.BlackList.MobileBuddyTitle, contact.PersonalInfo.MobileNo);
            }
            else if (ContactType.Vodafone == contact.Type)
            {
                return displayname + String.Format(StringTable.BlackList.VodafoneTitle, contact.Uri.Id);
            }
            return displayname + String.Format(StringTable.BlackList.ContactTitle, contact.Uri.Id);
        }

        private void ClearContacts()
        {
            if (_contacts == null) return;
            foreach (Contact c in _contacts)
            {
                // Delegates compare equal by target and method, so this new delegate removes the
                // one added in displayBlackList.
                c.PersonalInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
            }
            _contacts = null;
        }

        public override bool ControlLoad()
        {
            // Pairs with the removal in ControlUnload; loading twice without unloading would
            // subscribe twice.
            _user.BlackList.Changed += new EventHandler(BlackList_Changed);
            return true;
        }

        public override bool ControlUnload()
        {
            _user.BlackList.Changed -= new EventHandler(BlackList_Changed);
            ClearContacts();
            return base.ControlUnload();
        }

        /// <summary>
        /// The list is rebuilt only when update is false. In both cases Modified is reset, because
        /// this page has nothing to save.
        /// </summary>
        public override bool UpdateData(bool update)
        {
            if (!update)
            {
                displayBlackList(true);
                btnRemove.Enabled = lsBlackList.Items.Count > 0;
            }
            Modified = false;
            return true;
        }

        private void xbAdd_Click(object sender, EventArgs e)
        {
            // The add form is reused across clicks and is created again only after it has been
            // disposed.
            if (blackListAddForm == null || blackListAddForm.IsDisposed)
            {
                blackListAddForm = new BlackListAddForm(_iFrameworkWindow);
            }
            ControlHelper.ShowDialogCenterOnParent(blackListAddForm, this, false);
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The add form is disposed whether or not disposing is true.
            if (blackListAddForm != null)
            {
                blackListAddForm.Dispose();
                blackListAddForm = null;
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PsBlackList));
            this.lbBlackListTips = new Zenmevio.Client.Pc.Controls.XLabel();
            this.btnRemove = new Zenmevio.Client.Pc.Controls.XButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.xbAdd = new Zenmevio.Client.Pc.Controls.XButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbBlackListTips
            // 
            this.lbBlackListTips.BorderColor = System.Drawing.Color.Empty;
            this.lbBlackListTips.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbBlackListTips.Location = new System.Drawing.Point(6, 17);
            this.lbBlackListTips.Name = "lbBlackListTips";
            this.lbBlackListTips.Size = new System.Drawing.Size(388, 18);
            this.lbBlackListTips.TabIndex = 1;
            this.lbBlackListTips.Text = "下列黑名单中的人不能看到您的在线状态，且不能向您发送消息。";
            this.lbBlackListTips.UseMnemonic = false;
            // 
            // btnRemove
            // 
            this.btnRemove.AutoArrangementX = true;
            this.btnRemove.AutoSizeToImage = false;
            this.btnRemove.BackColor = System.Drawing.Color.Transparent;
            this.btnRemove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRemove.BackgroundImage")));
            this.btnRemove.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnRemove.BackgroundImageDisable")));
            this.btnRemove.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnRemove.BackgroundImageDown")));
            this.btnRemove.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnRemove.BackgroundImageHover")));
            this.btnRemove.ChangeSkin = false;
            this.btnRemove.Location = new System.Drawing.Point(10, 412);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 21);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "移出黑名单";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.xbAdd);
            this.groupBox1.Controls.Add(this.lbBlackListTips);
            this.groupBox1.Controls.Add(this.btnRemove);
            this.groupBox1.Location = new System.Drawing.Point(10, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(400, 439);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "黑名单";
            // 
            // xbAdd
            // 
            this.xbAdd.AutoArrangementX = true;
            this.xbAdd.AutoSizeToImage = false;
            this.xbAdd.BackColor = System.Drawing.Color.Transparent;
            this.xbAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("xbAdd.BackgroundImage")));
            this.xbAdd.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("xbAdd.BackgroundImageDisable")));
            this.xbAdd.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("xbAdd.BackgroundImageDown")));
            this.xbAdd.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("xbAdd.BackgroundImageHover")));
            this.xbAdd.ChangeSkin = false;
            this.xbAdd.Location = new System.Drawing.Point(91, 412);
            this.xbAdd.Name = "xbAdd";
            this.xbAdd.Size = new System.Drawing.Size(82, 21);
            this.xbAdd.TabIndex = 4;
            this.xbAdd.Text = "加入黑名单...";
            this.xbAdd.UseVisualStyleBackColor = false;
            this.xbAdd.Click += new System.EventHandler(this.xbAdd_Click);
            // 
            // PsBlackList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "PsBlackList";
            this.Size = new System.Drawing.Size(420, 480);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Zenmevio.Client.Pc.Controls.XLabel lbBlackListTips;
        private Zenmevio.Client.Pc.Controls.XButton btnRemove;
        private System.Windows.Forms.GroupBox groupBox1;
        private Zenmevio.Client.Pc.Controls.XButton xbAdd;
    }
}
