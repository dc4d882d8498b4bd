/*
 * Declares the address-book contract: the list and toolbar controls it hosts, search-box focus,
 * windows for editing contacts and for the tree, and contact changes in batches or one at a time.
 * Every change method returns void and takes an AsyncBizOperation.
 */
using System.Collections.Generic;
using WelreTia;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 通讯录接口
    /// </summary>
    public interface IAddressBookManager
    {      
        Control AddressBookListControl { get; }
        Control ToolbarControl { get; }
        bool IsToolBarInEdit { get; }
        /// <summary>
        /// 激活搜索框，并给与初始字符
        /// </summary>
        void SetSearchBoxFocus(string startKey);
        void ShowEditAddressBookContact(Contact contact);
        /// <summary>
        /// Same as the one-argument overload, but with an explicit owner window for the edit
        /// window.
        /// </summary>
        void ShowEditAddressBookContact(Contact contact, IWin32Window form);
        void ShowAddressBookTree(IFrameworkWindow  wnd);
        void AddAddressContacts(AsyncBizOperation op, List<AddressBookContact> list);
        void AddAddressContact(AsyncBizOperation op, AddressBookContact a);
        void UpdateAddresasContact(AsyncBizOperation op, AddressBookContact a);
        void DelAddressContact(AsyncBizOperation op, AddressBookContact a);
        void DelAddressContacts(AsyncBizOperation op, List<AddressBookContact> list);
        /// <summary>
        /// The batch copy takes a ListIsMobile flag that the single-contact overload below lacks.
        /// </summary>
        void CopyToAddressBooks(AsyncBizOperation op, List<AddressBookContact> list,bool ListIsMobile);
        void CopyToAddressBook(AsyncBizOperation op, AddressBookContact a);
        void UpdateAddresasContacts(AsyncBizOperation op, List<AddressBookContact> list);
        void ImportAddresasContacts(AsyncBizOperation op, List<AddressBookContact> list);
        void ImportAdrBook();
        void DelayShowTree();
    }
}
