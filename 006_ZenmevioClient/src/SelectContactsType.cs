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
        AddressBook        
    }
}
