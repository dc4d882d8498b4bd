/*
 * String values of the type attribute in personal group event notices. Code that builds or
 * dispatches those notices compares the type against these names instead of repeating the
 * literals.
 */
namespace WelreTia
{
    /// <summary>
    /// The type attribute of personal group notices (BN with N: PGGroup or PGPresence, body
    /// &lt;events&gt;&lt;event type="…"&gt;…&lt;/event&gt;&lt;/events&gt;).
    /// </summary>
    public static class XmppConst
    {
        /// <summary>
        /// Covers presence changes of a group; member-level presence changes use
        /// PGMEMBERINFOCHANGE_PRESENCECHANGED.
        /// </summary>
        public const string PGPRESENCECHANGED_ATTRIBUTE = "PGPresenceChanged";
        public const string PGINVITEJOINGROUP_ATTRIBUTE = "PGInviteJoinGroup";
        /// <summary>
        /// The constant name has no PG prefix, but its value carries one like the others.
        /// </summary>
        public const string INVITEJOINRESULT_ATTRIBUTE = "PGInviteJoinResult";
        public const string PGMEMBERURICHANGED_ATTRIBUTE = "PGMemberUriChanged";
        public const string PGMEMBEREXITEDGROUP_ATTRIBUTE = "PGMemberExitedGroup";
        public const string PGJOINGROUPRESULT_ATTRIBUTE = "PGJoinGroupResult";
        public const string PGGROUPDELETED_ATTRIBUTE = "PGGroupDeleted";
        public const string PGMEMBERDELETED_ATTRIBUTE = "PGMemberDeleted";
        public const string PGAPPLYGROUP_ATTRIBUTE = "PGApplyJoinGroup";
        public const string PGMEMBERJOINGROUP_ATTRIBUTE = "PGMemberJoinGroup";
        public const string PGMEMBERDESTROY_ATTRIBUTE = "PGMemberDestroy";
        public const string PGMEMBERRELIVE_ATTRIBUTE = "PGMemberRelive";
        /// <summary>
        /// The two PGMEMBERINFOCHANGE names are event types of the same kind as the _ATTRIBUTE
        /// constants, despite their different suffix.
        /// </summary>
        public const string PGMEMBERINFOCHANGE_PRESENCECHANGED = "PGMemberPresenceChanged";
        public const string PGMEMBERINFOCHANGE_IDENTITYCHANGED = "PGMemberIdentityChanged";
        public const string PGGETGROUPINFO_ATTRIBUTE = "PGGetGroupInfo";
        public const string PGGETSUBSCRIPTION_ATTRIBUTE = "PGGetSubscription";
        /// <summary>
        /// Differs from "PGForceSubscribe", which renews the subscription of all groups.
        /// </summary>
        public const string PGFORCESUBSCIRBERGROUP_ATTRIBUTE = "PGForceSubscribeGroup";
        /// <summary>
        /// This and the two approval constants below use the PGGROUP_ prefix but are also type
        /// attribute values.
        /// </summary>
        public const string PGGROUP_TOPIC = "PGGroupTopic";
        public const string PGGROUP_APPROVEINVITEJOIN = "PGApproveInviteJoin";
        public const string PGGROUP_APPROVEINVITEJOINRESULT = "PGApproveInviteJoinResult";
    }
}
