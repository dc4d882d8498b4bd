using Zenmevio.Common;

namespace Zenmevio.Client
{
    public enum SelectContactsType
    { 
        /// <summary>
        /// None is 0, which is the default for an unset value.
        /// </summary>
        None,
        MultiConversation,
        GroupSms,
        Ivr,
        InviteJoinGroup,
        AddressBook,
        /// <summary>
        /// Other names the callers use for the same selections; the two remark selections are
        /// their own.
        /// </summary>
        MultiSelect = MultiConversation,
        SelectContactsSms = GroupSms,
        SelectIVRContact = Ivr,
        SelectInviteContact = InviteJoinGroup,
        Friend = InviteJoinGroup,
        SelectMobileBookContact = AddressBook,
        SelectRemarkable,
        SelectAddImContremarkable
    }
}
