/*
 * Declares the group actions the UI can invoke: creating, searching, configuring, leaving and
 * deleting groups, changing member roles and membership, and opening conversations, history,
 * invitations and web pages. It also exposes the list and toolbar controls that the host embeds.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc
{
  public interface IPersonalGroupManager
  {
    /// <summary>
    /// The same ConversationOperation value is passed here for a whole group and in the next method
    /// for one member.
    /// </summary>
    void StartGroupConversation(IWin32Window owner, PersonalGroup group, ConversationOperation operation);
    void StartMemeberConversation(IWin32Window owner, PersonalGroupMember member, ConversationOperation operation);

    Control PersonalGroupEntryListControl { get; }
    Control ToolbarControl { get; }
    void CreatePersonalGroup(IWin32Window owner);
    void SearchGroup(IWin32Window owner);
    void ShowGroupSetting(IWin32Window owner, PersonalGroup group, GroupOption option);
    void ShowGroupMessageHistory(PersonalGroup group);
    void DeleteGroup(PersonalGroup group);
    void ExitGroup(PersonalGroup member);
    void AddGroupMemberToFriend(IWin32Window owner, PersonalGroupMember member);
    void ShowMemberInfo(IWin32Window owner, PersonalGroupMember member);
    void ShowMemberMessageHistory(IWin32Window owner, PersonalGroupMember member);
    /// <summary>
    /// Role changes and removal act on a single PersonalGroupMember and take an owner window for
    /// any dialog they show.
    /// </summary>
    void SetGroupManager(IWin32Window owner, PersonalGroupMember member);
    void CancelGroupManager(IWin32Window owner, PersonalGroupMember member);
    void SetGroupSuperManager(IWin32Window owner, PersonalGroupMember member);
    void DeleteGroupMember(IWin32Window owner, PersonalGroupMember member);
    void VisitGroupWebSite(PersonalGroup group);
    void ShowInviteForm(IWin32Window owner, List<Contact> inviteContacts, PersonalGroup group);
    void ShowApplyGroupForm(IWin32Window owner, PersonalGroup group);
    void VisitGroupFeike(PersonalGroup group);
    
  }
}
