/*
 * Builds a received notice that a participant joined or left, choosing the join or leave template
 * from the string table and filling it with the name after StringHelper.EncodString; the sender
 * URI is kept, but no sender name is set.
 */
using Zenmevio.Utils;
using Zenmevio.Client.Resource;

namespace WelreTia
{
    public class ParticipantJoinAndLeftMessage : Message
    {
        private bool _isLeave;
        public bool IsLeave
        {
            get { return _isLeave; }
        }

        public ParticipantJoinAndLeftMessage(Dialog dialog, string name, string fromUri, bool isLeave)
            : base(dialog, null, true)
        {
            _isLeave = isLeave;
            name = StringHelper.EncodString(name);
            FromUri = fromUri;
            if (isLeave)
            {
                Content = string.Format(StringTable.Conversation.MsgParticipantLeft, name);
            }
            else
            {
                Content = string.Format(StringTable.Conversation.MsgParticipantJoin, name);
            }
        }
    }
}
