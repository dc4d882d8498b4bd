/*
 * Decides whether the VIP look is shown for a contact or for the signed-in user. Rules are checked
 * in order and the first decisive one wins.
 */
using System;
using Zenmevio.Client;
using Zenmevio.Common;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace WelreTia {
    public static class VipHelper {
        /// <summary>
        /// Blacklisted contacts, VIP tip entries and system-match entries never qualify. TaoBao
        /// types depend only on IsVip. Other contacts also need a VIP icon in their presence.
        /// </summary>
        public static bool IsUIVip(Contact _contact) {
            if (_contact.IsInBlackList) {
                return false;
            }

            if (_contact.Type == ContactType.AddBuddyVipTip) {
                return false;
            }

            if (_contact.Type == ContactType.TaoBao || _contact.Type == ContactType.TaoBaoDoing) {
                if (_contact.IsVip) {
                    return true;
                }
                return false;
            }

            if (_contact.Type == ContactType.SystemMatch) {
                return false;
            }


            // Relation statuses 0 and 2 hide the badge; a null status passes on to the later
            // checks.
            if (_contact.RelationStatus == 0 && _contact.RelationStatus != null) {
                return false;
            }

            if (_contact.RelationStatus == 2 && _contact.RelationStatus != null) {
                return false;
            }

            if (_contact.Type == ContactType.DColleague) {
                return false;
            }

            if (_contact.IsVip && _contact.Presence.VIPIcon != null) {
                return true;
            }

            return false;
        }

        public static bool IsUIVip(User _user) {
            // Only an online user qualifies. It then needs IsVip together with either a VIP icon
            // or the SUPER main presence.
            if (_user.Status != UserAccountStatus.Online) {
                return false;
            }

            if (_user.IsVip && _user.Presence.VIPIcon != null) {
                return true;
            }

            if (_user.IsVip && _user.Presence.MainPresence == UserPresence.SUPER) {
                return true;
            }

            return false;
        }
    }
}
