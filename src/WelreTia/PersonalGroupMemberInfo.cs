/*
 * Holds a group member's per-group display state on top of PersonalGroupMemberInfoBase: online
 * ability, a blocked flag kept in the base property store, and the nicknames used to pick a group
 * nickname. GroupAbilityImage combines ability and blocked state into one of four icons.
 * GroupNickName is only set here by ComputeGroupNickName, so it reflects the nickname fields only
 * after that method runs.
 */
using System;
using Zenmevio.Common;
using Zenmevio.Utils;
using Zenmevio.Client.Resource;
using System.Drawing;


namespace WelreTia
{
    public class PersonalGroupMemberInfo : PersonalGroupMemberInfoBase
    {
        public PersonalGroupMemberInfo(PersonalGroupMember owner)
        {
            _owner = owner;
        }
        public PersonalGroupMember Owner
        {
            get { return _owner; }
            internal set { _owner = value; }
        }
        public Boolean HasGroupAbility
        {
            // Only the exact Online value counts; any other RealValue gives false.
            get { return (Owner.Presence.RealValue == (int)MainPresence.Online); }                      
        }
        public Image GroupAbilityImage 
        {
            get
            {
                // HasGroupAbility picks the online or offline pair first, then IsBlocked picks the
                // blocked or normal icon within it.
                if (HasGroupAbility)
                {
                    if (IsBlocked.Value)
                    {
                        return ZenmevioIcons.PG_OnBlocked;
                    }
                    else
                    {
                        return ZenmevioIcons.PGroupHasGroupAbility;
                    }
                }
                else
                {
                    if (IsBlocked.Value)
                    {
                        return ZenmevioIcons.PG_OffBlocked;
                    }
                    else
                    {
                        return ZenmevioIcons.PGroupHasNoGroupAbility;
                    }
                }            
            }
        }

        public String PresenseDescription
        {
            // The member's presence text, as a buddy row shows his (Contact.PresenceDesc).
            get
            {
                return Owner.PresenceDesc;
            }
        }

        public ProposedData<Boolean> IsBlocked
        {
            // A ProposedData holding false is passed as the fallback value for the "IsBlocked"
            // key.
            get { return InnerGetPropertyValue<ProposedData<Boolean>>("IsBlocked", new ProposedData<Boolean>(false)); }
            set
            {
                // The store is written only when the Boolean changes, so assigning an equal value
                // leaves it alone; a null value throws NullReferenceException at value.Value.
                if (IsBlocked.Value != value.Value)
                {
                    InnerSetPropertyValue<ProposedData<Boolean>>("IsBlocked", value);
                }
            }
        }

        internal String IicNickName
        {
            get { return _iicNickName; }
            set { _iicNickName = value; }
        }

        internal String GroupInnerNickName
        {
            get { return _groupInnerNickName; }
            set { _groupInnerNickName = value; }
        }

        private String IICDisplayName
        {
            get
            {
                // With no OwnerContact the display name is empty, which makes ComputeGroupNickName
                // move on to the next source.
                return Owner.OwnerContact != null ? Owner.OwnerContact.PersonalInfo.DisplayName : String.Empty;
            }

        }
        /// <summary>
        /// 计算群昵称
        /// </summary>
        internal void ComputeGroupNickName()
        {
            // Priority is the group's own nickname, then the contact's display name, then
            // IicNickName, and finally the member's Uri.Id, so GroupNickName is empty only when
            // every source, Uri.Id included, is empty.
            if (!String.IsNullOrEmpty(this.GroupInnerNickName))
            {
                this.GroupNickName = new ProposedData<string>(this.GroupInnerNickName);
            }
            else if (!String.IsNullOrEmpty(this.IICDisplayName))
            {
                this.GroupNickName = new ProposedData<string>(this.IICDisplayName);
            }
            else if (!String.IsNullOrEmpty(this.IicNickName))
            {
                this.GroupNickName = new ProposedData<string>(this.IicNickName);
            }
            else
            {
                this.GroupNickName = new ProposedData<string>(this.Owner.Uri.Id);
            }
        }

        private String _groupInnerNickName = String.Empty;
        private String _iicNickName = String.Empty;
        private PersonalGroupMember _owner;
        private ProposedData<bool> _isBlocked;
    }
}
