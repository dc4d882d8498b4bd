// ZenmevioServer: the contacts area's requests and notifications (buddy list, blacklist, address book).
using System.Globalization;
using Zenmevio.Base.Sipc;

namespace ZenmevioServer
{
    public partial class Session
    {
        /// <summary>
        /// BN SyncUserInfoV4 to the owner, if signed in: one changed buddy (action add, update or
        /// remove) under the owner's new contact-list version, as ContactListV4.ParseContactListChanged
        /// reads it.
        /// </summary>
        private void SyncBuddy(Account owner, Buddy b, string action)
        {
            Session s = _server.OnlineSession(owner);
            if (s == null)
            {
                return;
            }
            string body = string.Format(
                "<events><event type=\"SyncUserInfo\"><user-info><contact-list version=\"{0}\"><buddies>"
                + "<buddy action=\"{1}\" user-id=\"{2}\" uri=\"{3}\" buddy-lists=\"{4}\" relation-status=\"{5}\"/>"
                + "</buddies></contact-list></user-info></event></events>",
                owner.ContactsVersion.ToString(CultureInfo.InvariantCulture), action, b.Peer.UserId, b.Peer.Uri(Domain), Esc(b.Lists), b.Relation);
            s.Send(new SipcRequestData { Method = "BN", Event = "SyncUserInfoV4", Body = body }.Build(_server, owner));
        }
    }
}
