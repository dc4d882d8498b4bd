/*
 * Extends the personal-group event with a member identity change, holding the identity before and
 * after the change.
 */
namespace WelreTia
{
    public class GroupMemberIdentifyEventArgs : PersonalGroupEventArgs
    {
        private UserIdentity _originalIdentity;
        private UserIdentity _newIdentity;

        /// <summary>
        /// The group goes to PersonalGroupEventArgs, which exposes it as PersonalGroup; both
        /// identities are read-only afterwards.
        /// </summary>
        public GroupMemberIdentifyEventArgs(PersonalGroup group, UserIdentity original, UserIdentity newIdentity):base(group)
        {
            _originalIdentity = original;
            _newIdentity = newIdentity;
        }

        public UserIdentity OriginalIdentity
        {
            get { return _originalIdentity; }
        }

        public UserIdentity NewIdentity
        {
            get { return _newIdentity; }
        }
    }
}
