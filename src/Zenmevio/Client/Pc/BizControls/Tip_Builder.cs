/*
 * Holds a single builder that drives the shared Tip_Form popup for contacts. The contact tip
 * widget is created and added to the form at once. The address book tip and a two-page tab control
 * are created on first use and added behind the other controls. ShowTipForm picks what to show
 * from the contact's type and address book membership: one widget alone, or the tab control
 * holding both. Crbt playback state links the widget and form: no new tip is shown while it plays,
 * and hiding the form stops it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Zenmevio.Client.Utils;
using WelreTia;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// 联系人tip
    /// </summary>
    public class Tip_Builder
    {
        /// <summary>
        /// The last contact passed to ShowTipForm, exposed through Contact.
        /// </summary>
        private object _Contact;
        private TabControlEx _TabControl;
        private contact_tip_widget _Contact_tip;
        private addressBook_tip_widget _AddressBook_tip;
        private IFrameworkWindow _ifwnd;
        private Tip_Form _form;

        /// <summary>
        /// Set once by Instance and returned on every later call.
        /// </summary>
        private static Tip_Builder _Builder;
        private Tip_Builder(IFrameworkWindow ifwnd)
        {
            _ifwnd = ifwnd;
            // Every builder uses the one shared Tip_Form instance.
            _form = Tip_Form.Instance;
            _form.FrameWork = ifwnd;
            _form.VisibleChanged += new EventHandler(_form_VisibleChanged);
            _Contact_tip = new contact_tip_widget(ifwnd);
            // The widget's playing state is copied to the form; ShowTipForm checks it to refuse
            // new tips during playback.
            _Contact_tip.IsPlaying += new contact_tip_widget.IsCrbtplaying(_Contact_tip_IsPlaying);
            _Contact_tip.eventClicked += new EventHandler(_Contact_tip_eventClicked);
            _Contact_tip.SizeChanged += new EventHandler(_Contact_tip_SizeChanged);
            TipForm.Controls.Add(_Contact_tip);
        }

        private void _Contact_tip_eventClicked(object sender, EventArgs e)
        {
            _form.Hide();
        }


        
  

        private addressBook_tip_widget AddressBook_tip
        {
            get
            {
                // Created once, added to the form and sent to the back so earlier controls stay on
                // top until it is brought forward.
                if (_AddressBook_tip == null)
                {
                    _AddressBook_tip = new addressBook_tip_widget(_ifwnd);
                    TipForm.Controls.Add(_AddressBook_tip);
                    _AddressBook_tip.SendToBack();
                }
                return _AddressBook_tip;
            }
        }

        private TabControlEx TabControl
        {
            get
            {
                // Created once. Page 0 gets the tips icon and holds the contact tip, and page 1
                // gets the address book icon and holds the address book tip. Other code selects
                // and fills pages by these indexes, so their order matters.
                if (_TabControl == null)
                {
                    //彩铃图标
                    System.Reflection.Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(Tip_Builder));
                    Image img = ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.tips_icon.png");

                    //通讯件图标
                    Image acticon = ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.addressBookDefaultIcon1.png");

                    _TabControl = new TabControlEx();
                    _TabControl.TabStartPos = 5;
                    _TabControl.TabHeight = 29;
                    _TabControl.SpaceFix = 3;
                    _TabControl.ShowCloseButton = true;
                    _TabControl.IsUseThemeStyle = true;
                    _TabControl.EventClickCloseButton += new EventHandler(_TabControl_EventClickCloseButton);
                    _TabControl.SelectedTabChange += new EventHandler(_TabControl_SelectedTabChange);
                    // The tab control reports a new size and the form is resized to match it.
                    _TabControl.eventRenewSize += _TabControl_eventRenewSize;
                    _TabControl.Dock = DockStyle.Fill;

                    TabPageEx p = new TabPageEx(new TabStyle3D(img));
                    TabPageEx p2 = new TabPageEx(new TabStyle3D(acticon));

                    _TabControl.TabPageExList.Add(p);
                    _TabControl.TabPageExList.Add(p2);

                    TipForm.Controls.Add(_TabControl);
                    _TabControl.SendToBack();
                }
                return _TabControl;
            }
        }

        private void _TabControl_eventRenewSize(Size size)
        {
            TipForm.Size = size;
        }

        void _Contact_tip_SizeChanged(object sender, System.EventArgs e)
        {
            // Until the tab control exists, size changes of the contact tip leave the form height
            // alone.
            if (_TabControl == null)
            {
                return;
            }

            // Form height is the active page's widget height plus the tab strip; for example 200 +
            // 29 gives 229.
            if (TabControl.SelectedTagePageEx == TabControl.TabPageExList[0])
            {
                _form.Height = _Contact_tip.Height + TabControl.TabHeight;
            }
            else
            {
                _form.Height = AddressBook_tip.Height + TabControl.TabHeight;
            }
        }

        void _form_VisibleChanged(object sender, EventArgs e)
        {
            if (!_form.Visible)
            {
                _Contact_tip.Crbt_Play(false);
            }
        }

        void _Contact_tip_IsPlaying(bool isplaying)
        {
            _form.IsPlaying = isplaying;
        }

        void _TabControl_SelectedTabChange(object sender, System.EventArgs e)
        {
            if (_TabControl == null)
            {
                return;
            }

            if (TabControl.SelectedTagePageEx == TabControl.TabPageExList[0])
            {
                _form.Height = _Contact_tip.Height + TabControl.TabHeight;
            }
            else
            {
                _form.Height = AddressBook_tip.Height + TabControl.TabHeight;
            }

            // Redraws the newly selected page.
            TabControl.SelectedTagePageEx.Invalidate();
        }

        void _TabControl_EventClickCloseButton(object sender, EventArgs e)
        {
            _form.Hide();
        }

        /// <summary>
        /// Only the first call's ifwnd is used; later calls return the existing builder and ignore
        /// their argument.
        /// </summary>
        public static Tip_Builder Instance(IFrameworkWindow ifwnd)
        {
            if (_Builder == null)
            {
                _Builder = new Tip_Builder(ifwnd);
            }
            return _Builder;
        }

        /// <summary>
        /// 获取tip窗口
        /// </summary>
        public Tip_Form TipForm
        {
            get
            {
                return _form;
            }
        }

        /// <summary>
        /// 显示tip
        /// </summary>
        /// <param name="owner">tip的拥有者,目前为buddytree构件和buddylist构件</param>
        /// <param name="showItem">生成tip的矩形区域,目前基本上为所有者的选中项, 
        /// 其中,所有者是buddytree时,该参数为tag为联系人的treeview节点
        /// 所有者是buddylist时,该参数为listbox的选中项
        /// </param>
        /// <param name="contact">联系人</param>
        /// <param name="isPlayCrbt">是否播放Crbt</param>
        public void ShowTipForm(Control owner, Rectangle showItem, object contact, bool isPlayCrbt)
        {
            try
            {
                // While playback is on, the call returns early and the current tip stays as it is.
                if (_form.IsPlaying)
                {
                    return;
                }

                Control ctrl = null;
                // Stays null unless the tab control is used; it then holds the page to select.
                int? _tabindex;
                _tabindex = null;
                //添加打开通信录的弹出框
                if (contact is AddressBookContact)
                {
                    AddressBookContact abcontact = contact as AddressBookContact;
                    // An address book entry with no linked contact is shown in the address book
                    // tip alone.
                    if (abcontact.Contact == null)
                    {
                        ctrl = AddressBook_tip;
                        AddressBook_tip.BringToFront();
                        AddressBook_tip.Update(abcontact);
                        AddressBook_tip.Invalidate();
                    }
                    else
                    {
                        //在线联系人
                        ctrl = TabControl;
                        // The Contains checks keep repeated shows from adding the same widget to a
                        // page twice.
                        if (!TabControl.TabPageExList[0].TabControls.Contains(_Contact_tip))
                        {
                            TabControl.TabPageExList[0].TabControls.Add(_Contact_tip);
                        }
                        if (!TabControl.TabPageExList[1].TabControls.Contains(AddressBook_tip))
                        {
                            TabControl.TabPageExList[1].TabControls.Add(AddressBook_tip);
                        }
                        TabControl.BringToFront();
                        AddressBook_tip.Update(abcontact);
                        _Contact_tip.Visible = true;
                        _Contact_tip.Update(abcontact.Contact);

                        // Sized from the address book tip's computed bounds plus the tab strip
                        // height.
                        Size tabSize = AddressBook_tip.Calc_bounds_size;
                        tabSize.Height += TabControl.TabHeight;
                        TabControl.Size = tabSize;

                        // Opens on the address book page.
                        _tabindex = 1;
                    }
                }
                // A Contact shown from a buddytree is looked up in the current user's address book
                // to decide between the single tip and the tabs.
                if (owner is buddytree_widget && contact is Contact)
                {
                    //buddytree_widget
                    AddressBookContact member = _ifwnd.AccountManager.CurrentUser.AddressBookList.FindContact(contact as Contact);
                    // Not in the address book: the contact tip is shown alone.
                    if (member == null)
                    {
                        _Contact_tip.Visible = true;
                        ctrl = _Contact_tip;
                        _Contact_tip.BringToFront();
                        _Contact_tip.Update(contact);
                        _Contact_tip.Invalidate();
                      
                    }
                    else
                    {
                        ctrl = TabControl;
                        if (!TabControl.TabPageExList[0].TabControls.Contains(_Contact_tip))
                        {
                            TabControl.TabPageExList[0].TabControls.Add(_Contact_tip);
                        }
                        if (!TabControl.TabPageExList[1].TabControls.Contains(AddressBook_tip))
                        {
                            TabControl.TabPageExList[1].TabControls.Add(AddressBook_tip);
                        }
                        TabControl.BringToFront();
                        _Contact_tip.Visible = true;
                        _Contact_tip.Update(member.Contact);
                        AddressBook_tip.Update(member);

                        // Sized from the contact tip plus the tab strip, and the contact page is
                        // opened.
                        Size tabSize = _Contact_tip.Size;
                        tabSize.Height += TabControl.TabHeight;
                        TabControl.Size = tabSize;
                        _tabindex = 0;
                    }
                }
                // A null contact shows the contact tip emptied.
                if (contact == null)
                {
                    _Contact_tip.Visible = true;
                    ctrl = _Contact_tip;
                    _Contact_tip.BringToFront();
                    _Contact_tip.Update(null);

                }
                // Tab selection waits until the branches have filled both pages.
                if (_tabindex != null)
                {
                    TabControl.SelectTab(_tabindex.Value);
                }
                this.Contact = contact;
                // If no branch matched, ctrl is still null when passed to show.
                _form.show(owner, showItem, ctrl);

                if (isPlayCrbt)
                {
                    // The form is raised to the top before playback starts.
                    _form.SetTopMost();
                    _Contact_tip.Crbt_Play(true);
                }

                
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown.
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 显示tip
        /// </summary>
        /// <param name="owner">tip的拥有者,目前为buddytree构件和buddylist构件</param>
        /// <param name="showItem">生成tip的矩形区域,目前基本上为所有者的选中项, 
        /// 其中,所有者是buddytree时,该参数为tag为联系人的treeview节点
        /// 所有者是buddylist时,该参数为listbox的选中项
        /// </param>
        /// <param name="contact">联系人</param>
        public void ShowTipForm(Control owner, Rectangle showItem, object contact)
        {
            // Shows the tip without starting playback.
            ShowTipForm(owner, showItem, contact, false);
        }

        /// <summary>
        /// 获取或设置Tip窗体的联系人
        /// </summary>
        public object Contact
        {
            get
            {
                return _Contact;
            }
            // Only ShowTipForm sets it.
            private set
            {
                _Contact = value;
            }
        }

    }
}
