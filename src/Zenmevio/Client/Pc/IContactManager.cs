/*
 * Declares the contact-management contract. It covers the menu items and controls that the contact
 * list contributes, and adding contact groups with the new id returned through an out parameter.
 * It also covers windows for adding, deleting, showing, matching and inviting contacts, contact
 * groups, and batch import and export. Changes that complete later, such as importing contacts and
 * adding to or removing from the black list, take an AsyncBizOperation instead of returning a
 * result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 联系人管理模块接口
    /// </summary>
    public interface IContactManager
    {
        /// <summary>
        /// 联系人操作
        /// </summary>
        ToolStripMenuItem MenuItem { get; }
        /// <summary>
        /// 联系人操作中的菜单菜单
        /// </summary>
        ToolStripItem[] OperationMenuItems { get; }
        /// <summary>
        /// 隐藏联系人好友标记并刷新
        /// </summary>
        void HideBuddyFlag(Contact contact);
        bool GetShowFeikeFlag(Contact contact);

        void OnOperationMenuItemsOpening(ToolStripMenuItem operationMenuItem);

        /// <summary>
        /// 联系人列表控件
        /// </summary>
        Control ContactListControl { get; }
        /// <summary>
        /// 联系人列表上方工具按钮区域控件
        /// </summary>
        Control ToolbarControl { get; }

        /// <summary>
        /// 尝试添加联系人分组
        /// </summary>
        bool TryAddContactGroup(string name,out int? groupId);        

        /// <summary>
        /// 删除联系人操作窗口
        /// </summary>
        void ShowContactDeleteWindow(IicUri iicUri);
        /// <summary>
        /// The overload below takes the same parameters without displayname. In both, sid and
        /// targetGroupId are nullable, so either can be left unset.
        /// </summary>
        void ShowAddBuddyWindow(IWin32Window owner, string mobileNo, Nullable<long> sid, string desc,string displayname, Nullable<int> targetGroupId, ContactType contactType);
        void ShowAddBuddyWindow(IWin32Window owner, string mobileNo, Nullable<long> sid, string desc, Nullable<int> targetGroupId, ContactType contactType);
        void ShowContactDetail(string contactUri);
        void ShowContactDetail(IWin32Window owner, string contactUri);
        void ShowContactAddressBookInfo(IWin32Window owner, IicUri uri);
        void ShowContactPermission(IWin32Window owner, IicUri uri);
        void ExportContacts();
        /// <summary>
        /// Imports the given buddies as one operation, with picID and picValue passed alongside;
        /// completion goes through op.
        /// </summary>
        void ImportContacts(string picID, string picValue, ICollection<AddBuddyInfo> buddies, AsyncBizOperation op);

        void ViewContactFeike(Contact contact);
        void ClearContactFrequency(Contact contact);
        void SendContactMail(Contact contact);

        /// <summary>
        /// Three separate entry points for matching windows: general, random and conditional.
        /// </summary>
        void ShowMatchWindow();
        void ShowRadomMatchWindow();
        void ShowConditionalMatchWindow();

        void ShowGroupEditWindow(Nullable<int> groupId);
        void ShowGroupCreateWindow(IWin32Window owner);
        void ShowGroupDeleteWindow(Nullable<int> groupId);

        void ShowInviteIICWindow(string mobileNo);
        void ShowInviteIICWindow(string mobileNo, IWin32Window parent);

        void ShowSendSmsToMeWindow();

        /// <summary>
        /// Adds to the black list by IicUri, while RemoveFromBlackList takes a user ID string, so
        /// callers need different identifiers for the two directions.
        /// </summary>
        void AddToBlackList(IicUri uri, AsyncBizOperation op);

        /// <summary>
        /// 将联系人从黑名单中移除
        /// </summary>
        void RemoveFromBlackList(string userID, AsyncBizOperation op);         
    }  
}
