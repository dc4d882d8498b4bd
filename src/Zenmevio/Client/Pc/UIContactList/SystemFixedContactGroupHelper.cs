/*
 * Sorts the owner's contact list into fixed system groups in one of three modes: by terminal type,
 * by presence, or by how often each contact is used. Every builder follows the same steps. It
 * creates groups, each with a predicate, and offers every contact to every group through
 * UpdateBelong while holding the contact collection's SyncRoot lock. It then subscribes the
 * returned collection's InnerGroupInfoChanged to each group's InfoChanged event, adds the groups
 * and sets Sorted. The frequency mode first derives a threshold from the contacts'
 * ContactFrequency values, and its predicates capture that threshold. Group display names come
 * from the StringTable lookup methods at the end.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Pc.BizControls;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc.UIContactList
{
    public class SystemFixedContactGroupHelper
    {
        /// <summary>
        /// Serves two purposes: a contact list shorter than this gets a frequency threshold of 0,
        /// and on a longer list the threshold is the value ranked this many places from the top.
        /// </summary>
        private const int oftenContactsNo = 20; //最近联系人的显示个数
        /// <summary>
        /// Supplies the contact list that every builder reads, and is passed to every group it
        /// creates.
        /// </summary>
        private User _owner;

        public SystemFixedContactGroupHelper(User owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Builds a new collection on every call, so repeated calls do not share groups. Any type
        /// not listed below returns null, so callers must handle a null result.
        /// </summary>
        public SystemFixedContactGroupCollection GetContactGroup(SystemFixContactGroupType type)
        {
            switch (type)
            {
                case SystemFixContactGroupType.Terminal:
                    return getTerminalContactGroup();
                case SystemFixContactGroupType.Presence:
                    return getPresenceContactGroup();
                case SystemFixContactGroupType.Frequency:
                    return getFrequencyContactGroup();
                default:
                    return null;
            }
        }

        /// <summary>
        /// The predicates are checked independently, and nothing here stops one contact from
        /// matching more than one of the seven groups.
        /// </summary>
        private SystemFixedContactGroupCollection getTerminalContactGroup()
        {
            SystemFixedContactGroupCollection sfGroups = new SystemFixedContactGroupCollection();
            SystemFixedContactGroup pcOnlineGroup = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedConactGroup_Terminal.PC,
                GetTerminalContactGroupName(SystemFixedConactGroup_Terminal.PC),
                1,
                delegate(Contact contact)
                {
                    // A contact matches only if its relation is agreed, it is neither offline nor
                    // SMS-online, it is not a Robot, and its client type maps to the PC category.
                    if (contact.RelationStatusIsAgree)
                    {
                        if (contact.Presence.IsOffline || contact.Presence.IsSmsOnline)
                        {
                            return false;
                        }
                        if (contact is Robot)
                        {
                            return false; //robot 算手机终端
                        }
                        // The conversion returns a nullable category. A null result never equals
                        // PC, so an unrecognised client type falls through to false.
                        ClientTypeCategory? cltCategory = ClientTypeHelper.String2ClientTypeCategory(contact.Presence.ClientType);
                        if (cltCategory == ClientTypeCategory.PC)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                );

            SystemFixedContactGroup smartOnlineGroup = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedConactGroup_Terminal.Smart,
                GetTerminalContactGroupName(SystemFixedConactGroup_Terminal.Smart),
                2,
                delegate(Contact contact)
                {
                    if (contact.RelationStatusIsAgree)
                    {
                        if (contact.Presence.IsOffline)
                        {
                            return false;
                        }
                        if (contact.Presence.IsSmsOnline)
                        {
                            return false;
                        }
                        ClientTypeCategory? cltCategory = ClientTypeHelper.String2ClientTypeCategory(contact.Presence.ClientType);
                        // The SMS and SMS_2 categories count as the smart group, but contacts of
                        // type MOBILE_BUDDY are kept out even when their category matches.
                        if (cltCategory == ClientTypeCategory.SMS || cltCategory == ClientTypeCategory.SMS_2)
                        {
                            return contact.Type != ContactType.MOBILE_BUDDY;
                        }
                    }
                    return false;
                }
                );

            SystemFixedContactGroup smsOnlineGroup = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedConactGroup_Terminal.SMS,
                GetTerminalContactGroupName(SystemFixedConactGroup_Terminal.SMS),
                (int)SystemFixedConactGroup_Terminal.SMS,
                delegate(Contact contact)
                {
                    // Unlike the smart group, this one tests the SMS-online flag itself rather
                    // than the client category, and it excludes buddies by runtime type
                    // (MobileBuddy) instead of by ContactType.
                    return contact.RelationStatusIsAgree && !contact.Presence.IsOffline && !(contact is MobileBuddy) && contact.Presence.IsSmsOnline;
                }
                );

            SystemFixedContactGroup mbOnlineGroup = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedConactGroup_Terminal.MobileBuddy,
                GetTerminalContactGroupName(SystemFixedConactGroup_Terminal.MobileBuddy),
                (int)SystemFixedConactGroup_Terminal.MobileBuddy,
                delegate(Contact contact)
                {
                    // Ignores presence entirely, so an agreed MobileBuddy lands here whether it is
                    // online or offline.
                    return contact.RelationStatusIsAgree && contact is MobileBuddy;
                }
                );

            SystemFixedContactGroup robotOnlinGroup = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedConactGroup_Terminal.Robot,
                GetTerminalContactGroupName(SystemFixedConactGroup_Terminal.Robot),
                (int)SystemFixedConactGroup_Terminal.Robot,
                delegate(Contact contact)
                {
                    // Checks neither relation status nor presence: every Robot instance matches.
                    return contact is Robot;
                }
                );

            SystemFixedContactGroup offlineGroup = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedConactGroup_Terminal.Offline,
                GetTerminalContactGroupName(SystemFixedConactGroup_Terminal.Offline),
                (int)SystemFixedConactGroup_Terminal.Offline,
                delegate(Contact contact)
                {
                    // MobileBuddy and Robot contacts are excluded so that offline ones do not also
                    // appear here, since those types already have groups of their own.
                    return contact.RelationStatusIsAgree && !(contact is MobileBuddy || contact is Robot) && contact.Presence.IsOffline;
                }
                );

            SystemFixedContactGroup unagreeGroup = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedConactGroup_Terminal.Unagree,
                GetTerminalContactGroupName(SystemFixedConactGroup_Terminal.Unagree),
                (int)SystemFixedConactGroup_Terminal.Unagree,
                delegate(Contact contact)
                {
                    // Catches every contact whose relation is not agreed, except contacts of type
                    // MOBILE_BUDDY.
                    return !contact.RelationStatusIsAgree && contact.Type != ContactType.MOBILE_BUDDY;
                }
                );

            // Holding SyncRoot during enumeration keeps other code that takes the same lock from
            // changing the collection mid-loop, which would make the foreach throw.
            lock (_owner.ContactList.Contacts.SyncRoot)
            {
                foreach (Contact con in _owner.ContactList.Contacts)
                {
                    pcOnlineGroup.UpdateBelong(con);
                    smartOnlineGroup.UpdateBelong(con);
                    smsOnlineGroup.UpdateBelong(con);
                    offlineGroup.UpdateBelong(con);
                    robotOnlinGroup.UpdateBelong(con);
                    mbOnlineGroup.UpdateBelong(con);
                    unagreeGroup.UpdateBelong(con);
                }
            }
            // Handlers are attached only after the initial pass, so any InfoChanged raised while
            // the groups were being filled never reaches sfGroups.
            pcOnlineGroup.InfoChanged += sfGroups.InnerGroupInfoChanged;
            smartOnlineGroup.InfoChanged += sfGroups.InnerGroupInfoChanged;
            smsOnlineGroup.InfoChanged += sfGroups.InnerGroupInfoChanged;
            offlineGroup.InfoChanged += sfGroups.InnerGroupInfoChanged;
            robotOnlinGroup.InfoChanged += sfGroups.InnerGroupInfoChanged;
            mbOnlineGroup.InfoChanged += sfGroups.InnerGroupInfoChanged;
            unagreeGroup.InfoChanged += sfGroups.InnerGroupInfoChanged;
            sfGroups.Add(pcOnlineGroup);
            sfGroups.Add(smartOnlineGroup);
            sfGroups.Add(smsOnlineGroup);
            sfGroups.Add(offlineGroup);
            sfGroups.Add(robotOnlinGroup);
            sfGroups.Add(mbOnlineGroup);
            sfGroups.Add(unagreeGroup);
            // Set only after all seven groups are added. The Add order above is the order before
            // sorting.
            sfGroups.Sorted = true;
            return sfGroups;
        }

        /// <summary>
        /// Uses the presence flags directly and does not look at client type or contact subtype.
        /// </summary>
        private SystemFixedContactGroupCollection getPresenceContactGroup()
        {
            SystemFixedContactGroupCollection sfGroups = new SystemFixedContactGroupCollection();
            SystemFixedContactGroup onlineGroup = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedContactGroup_Presence.Online,
                GetPresenceContactGroupName(SystemFixedContactGroup_Presence.Online),
                (int)SystemFixedContactGroup_Presence.Online,
                delegate(Contact contact)
                {
                    // IsOnline and IsSmsOnline are separate properties. Whether a contact can
                    // satisfy both depends on the presence object, which this code does not check.
                    return contact.RelationStatusIsAgree && contact.Presence.IsOnline;
                }
                );

            SystemFixedContactGroup offlineGroup = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedContactGroup_Presence.Offline,
                GetPresenceContactGroupName(SystemFixedContactGroup_Presence.Offline),
                (int)SystemFixedContactGroup_Presence.Offline,
                delegate(Contact contact)
                {
                    return contact.RelationStatusIsAgree && contact.Presence.IsOffline;
                }
                );

            SystemFixedContactGroup smsOnlineGroup = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedContactGroup_Presence.SmsOnline,
                GetPresenceContactGroupName(SystemFixedContactGroup_Presence.SmsOnline),
                (int)SystemFixedContactGroup_Presence.SmsOnline,
                delegate(Contact contact)
                {
                    return contact.RelationStatusIsAgree && contact.Presence.IsSmsOnline;
                }
                );

            SystemFixedContactGroup unagreeGroup = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedContactGroup_Presence.Unagree,
                GetPresenceContactGroupName(SystemFixedContactGroup_Presence.Unagree),
                (int)SystemFixedContactGroup_Presence.Unagree,
                delegate(Contact contact)
                {
                    // Unlike the terminal mode, this takes every non-agreed contact, mobile
                    // buddies included.
                    return !contact.RelationStatusIsAgree;
                }
                );

            lock (_owner.ContactList.Contacts.SyncRoot)
            {
                foreach (Contact con in _owner.ContactList.Contacts)
                {
                    onlineGroup.UpdateBelong(con);
                    offlineGroup.UpdateBelong(con);
                    smsOnlineGroup.UpdateBelong(con);
                    unagreeGroup.UpdateBelong(con);
                }
            }
            onlineGroup.InfoChanged += sfGroups.InnerGroupInfoChanged;
            offlineGroup.InfoChanged += sfGroups.InnerGroupInfoChanged;
            smsOnlineGroup.InfoChanged += sfGroups.InnerGroupInfoChanged;
            unagreeGroup.InfoChanged += sfGroups.InnerGroupInfoChanged;
            // The groups are added in the order online, SMS, offline, unagree, which differs from
            // the order used in the UpdateBelong loop.
            sfGroups.Add(onlineGroup);
            sfGroups.Add(smsOnlineGroup);
            sfGroups.Add(offlineGroup);
            sfGroups.Add(unagreeGroup);
            sfGroups.Sorted = true;
            return sfGroups;
        }

        /// <summary>
        /// The threshold is computed once here. The Often and NotOften predicates capture the local
        /// dividFreq, so they keep comparing against this snapshot even if frequencies change
        /// later.
        /// </summary>
        private SystemFixedContactGroupCollection getFrequencyContactGroup()
        {
            double? dividFreq = 0;
            SystemFixedContactGroupCollection sfGroups = new SystemFixedContactGroupCollection();
            #region get divid valve
            if (_owner.ContactList.Contacts.Count >= oftenContactsNo)
            {
                // Null frequencies are copied as well. Comparer<double?> sorts them ahead of every
                // number, so they occupy the lowest ranks.
                List<double?> containsList = new List<double?>();
                lock (_owner.ContactList.Contacts.SyncRoot)
                {
                    foreach (Contact con in _owner.ContactList.Contacts)
                    {
                        containsList.Add(con.ContactFrequency);
                    }
                }
                containsList.Sort();
                if (containsList.Count >= oftenContactsNo)
                {
                    // The list is sorted ascending, so this picks the value ranked
                    // oftenContactsNo-th from the top. For example, with 25 frequencies the index
                    // is 25 - 20 = 5, the sixth-lowest or twentieth-highest. Ties at that value
                    // can push more than 20 contacts above the threshold.
                    dividFreq = containsList[containsList.Count - oftenContactsNo];
                }
                // The chosen element is null when fewer than oftenContactsNo contacts have a
                // frequency at all. In that case the threshold drops to 0.
                if (dividFreq == null)
                {
                    dividFreq = 0;
                }
            }
            else
            {
                dividFreq = 0;
            }
            // The threshold is logged whichever path produced it, including the 0 used for short
            // lists.
            Client.Utils.ClientLogger.WriteGeneral(string.Format("最近联系人组频率值：{0}", dividFreq.ToString()));
            #endregion

            #region 

            // Once the excluded types are filtered out, Often matches exactly when NotOften does
            // not. Because of this, every contact that is neither a mobile nor a global contact
            // falls into exactly one of the two.
            SystemFixedContactGroup often = new SystemFixedContactGroup(_owner,
                (int)SystemFixedContactGroup_Frequency.Often,
                GetFrequencyContactGroupName(SystemFixedContactGroup_Frequency.Often),
                (int)SystemFixedContactGroup_Frequency.Often,
            delegate(Contact contact)
            {
                // Mobile and global contacts are never ranked by frequency.
                if (contact.Type == ContactType.MOBILE_CONTACT || contact.Type == ContactType.GLOBAL_CONTACT)
                {
                    return false;
                }

                // A chat earlier today puts the contact in Often regardless of its frequency, even
                // a null frequency.
                if (contact.LastChatTime != null && contact.LastChatTime.Value.Date.Equals(DateTime.Today))
                {
                    return true;
                }

                if (contact.ContactFrequency == null)
                {
                    return false;
                }
                // dividFreq is never null at this point, so this is a plain numeric comparison.
                // With a threshold of 0, any non-negative frequency counts as often.
                if (contact.ContactFrequency.Value < dividFreq)
                {
                    return false;
                }
                return true;
            }
            );

            SystemFixedContactGroup notOften = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedContactGroup_Frequency.NotOften,
                GetFrequencyContactGroupName(SystemFixedContactGroup_Frequency.NotOften),
                (int)SystemFixedContactGroup_Frequency.NotOften,
            delegate(Contact contact)
            {
                if (contact.Type == ContactType.MOBILE_CONTACT || contact.Type == ContactType.GLOBAL_CONTACT)
                {
                    return false;
                }
                // This mirrors the Often test: a non-null frequency at or above the threshold
                // means the contact is often, so it is excluded here.
                if (contact.ContactFrequency != null && contact.ContactFrequency.Value >= dividFreq)
                {
                    return false;
                }
                // Mirrors the Often rule that a chat today always counts as often.
                if (contact.LastChatTime != null && contact.LastChatTime.Value.Date.Equals(DateTime.Today))
                {
                    return false;
                }
                return true;
            }
            );

            SystemFixedContactGroup unGroup = new SystemFixedContactGroup(
                _owner,
                (int)SystemFixedContactGroup_Frequency.UnGroup,
                GetFrequencyContactGroupName(SystemFixedContactGroup_Frequency.UnGroup),
                (int)SystemFixedContactGroup_Frequency.UnGroup,
            delegate(Contact contact)
            {
                // Only MOBILE_CONTACT contacts land here. GLOBAL_CONTACT contacts are rejected by
                // all three frequency predicates and appear in no group.
                if (contact.Type == ContactType.MOBILE_CONTACT)
                {
                    return true;
                }
                return false;
            }
            );

            lock (_owner.ContactList.Contacts.SyncRoot)
            {
                foreach (Contact con in _owner.ContactList.Contacts)
                {
                    often.UpdateBelong(con);
                    notOften.UpdateBelong(con);
                    unGroup.UpdateBelong(con);
                }
            }
            often.InfoChanged += sfGroups.InnerGroupInfoChanged;
            notOften.InfoChanged += sfGroups.InnerGroupInfoChanged;
            unGroup.InfoChanged += sfGroups.InnerGroupInfoChanged;
            sfGroups.Add(often);
            sfGroups.Add(notOften);
            sfGroups.Add(unGroup);

            // Set after the three groups are added, matching the other two builders.
            sfGroups.Sorted = true;
            return sfGroups;
            #endregion
        }

        /// <summary>
        /// Has a name for WAP even though the terminal builder creates no WAP group. Any value not
        /// listed returns string.Empty rather than throwing.
        /// </summary>
        public string GetTerminalContactGroupName(SystemFixedConactGroup_Terminal terminal)
        {
            switch (terminal)
            {
                case SystemFixedConactGroup_Terminal.PC:
                    return StringTable.FixContactGroup.Terminal_Pc;
                case SystemFixedConactGroup_Terminal.Smart:
                    return StringTable.FixContactGroup.Terminal_Smart;
                case SystemFixedConactGroup_Terminal.SMS:
                    return StringTable.FixContactGroup.Terminal_Sms;
                case SystemFixedConactGroup_Terminal.WAP:
                    return StringTable.FixContactGroup.Terminal_Wap;
                case SystemFixedConactGroup_Terminal.Offline:
                    return StringTable.FixContactGroup.Terminal_Offline;
                case SystemFixedConactGroup_Terminal.MobileBuddy:
                    return StringTable.FixContactGroup.Terminal_MobileBuddy;
                case SystemFixedConactGroup_Terminal.Unagree:
                    return StringTable.FixContactGroup.Terminal_Unagree;
                case SystemFixedConactGroup_Terminal.Robot:
                    return StringTable.FixContactGroup.Terminal_Robot;
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// An unlisted presence value returns string.Empty.
        /// </summary>
        public string GetPresenceContactGroupName(SystemFixedContactGroup_Presence presence)
        {
            switch (presence)
            {
                case SystemFixedContactGroup_Presence.Offline:
                    return StringTable.FixContactGroup.Presence_Offline;
                case SystemFixedContactGroup_Presence.Online:
                    return StringTable.FixContactGroup.Presence_Online;
                case SystemFixedContactGroup_Presence.SmsOnline:
                    return StringTable.FixContactGroup.Presence_Sms;
                case SystemFixedContactGroup_Presence.Unagree:
                    return StringTable.FixContactGroup.Presence_Unagree;
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// An unlisted frequency value returns string.Empty.
        /// </summary>
        public string GetFrequencyContactGroupName(SystemFixedContactGroup_Frequency frequency)
        {
            switch (frequency)
            {
                case SystemFixedContactGroup_Frequency.Often:
                    return StringTable.FixContactGroup.Frequency_Often;
                case SystemFixedContactGroup_Frequency.NotOften:
                    return StringTable.FixContactGroup.Frequency_NotOften;
                case SystemFixedContactGroup_Frequency.UnGroup:
                    return StringTable.FixContactGroup.Frequency_UnGroup;
                default:
                    break;
            }
            return string.Empty;
        }

    }
}
