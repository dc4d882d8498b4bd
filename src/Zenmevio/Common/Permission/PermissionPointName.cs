namespace Zenmevio.Common.Permission
{
    /// <summary>
    /// A permission point of a contact. The lower-case names and the two LetMeAddYou_Because_ points
    /// are the ones that have a wire string (PermissionPointNameHelper); the capitalized names are the same points as the contact's
    /// permission dictionary and the option pages name them. Values are kept in wire order, since
    /// PermissionDict sorts and searches by them.
    /// </summary>
    public enum PermissionPointName
    {
        unknown = 0,
        identity,
        phone,
        email,
        birthday,
        business,
        contact,
        buddy,
        ivr,
        location,
        presence,
        Stranger,
        LetMeAddYou_Because_Buddy,
        LetMeAddYou_Because_Stranger,
        GLOBAL_BLOCK_STRANGER,
        CHAT_ROOM_ANONYMOUSE_ALLOWED,

        Identity = identity,
        MobileNo = identity,
        Phone = phone,
        LandLine = phone,
        Email = email,
        Birthday = birthday,
        Business = business,
        Contact = contact,
        Buddy = buddy,
        Ivr = ivr,
        CanBeInvitedBySingleVoiceChat = ivr,
        Location = location,
        Presence = presence,
    }
}
