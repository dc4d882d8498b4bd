/*
 * Base property bag shared by a group member's data and the user's own per-group data. It stores
 * the group nickname and identity under fixed string keys through PropertyDictionary's
 * InnerGetPropertyValue and InnerSetPropertyValue. Role checks, the identity icon and the
 * rich-text nickname are all derived from those stored values.
 */
using System;
using System.Drawing;
using Zenmevio.Client.Resource;

namespace WelreTia
{
    /// <summary>
    /// PersonalGroupMember与PersonalGroup共有属性
    /// </summary>
    public class PersonalGroupMemberInfoBase : PropertyDictionary, IDisposable
    {
        public ProposedData<string> GroupNickName
        {
            get
            {
                return InnerGetPropertyValue<ProposedData<string>>("GroupNickName");
            }
            internal set
            {
                InnerSetPropertyValue("GroupNickName", value);

                // A null nickname is stored but leaves the rich text and the owner's name
                // unchanged. A non-null one is copied into the rich string. On a
                // PersonalGroupMemberInfo, it is also written to that member's PersonalInfo.Name.
                if (value != null)
                {
                    _richGroupNickName.plane_text = value.Value;

                    if (this is PersonalGroupMemberInfo)
                    {
                        (this as PersonalGroupMemberInfo).Owner.PersonalInfo.Name = new ContactInfoItem<string>((string)value);
                    }
                }
            }
        }
        rich_string _richGroupNickName = new rich_string();
        public rich_string RichGroupNickName
        {
            get
            {
                return _richGroupNickName;
            }
        }

        public ProposedData<UserIdentity> GroupUserIdentity
        {
            get
            {
                return InnerGetPropertyValue<ProposedData<UserIdentity>>("GroupUserIdentity");
            }
            internal set
            {
                InnerSetPropertyValue("GroupUserIdentity", value);
            }
        }

        public bool IsManagerOrSuperManager
        {
            get
            {
                // Both role checks below read GroupUserIdentity.Value, so they reflect whatever
                // identity was last stored.
                return this.GroupUserIdentity.Value == UserIdentity.Manager || this.GroupUserIdentity.Value == UserIdentity.SuperManager;
            }
        }
        /// <summary>
        /// 是否是申请中或拒绝状态
        /// </summary>
        internal bool IsRejctOrWaitingApprove
        {
            get
            {
                return this.GroupUserIdentity.Value == UserIdentity.Rejct || this.GroupUserIdentity.Value == UserIdentity.WaitingApprove;
            }
        }


        #region 用户身份 图片
        public Image GroupIdentityImage
        {
            get
            {
                // Only SuperManager and Manager have an icon. Member and every other identity,
                // WaitingApprove and Rejct included, return null.
                switch (this.GroupUserIdentity.Value)
                {
                    case UserIdentity.SuperManager:
                        return ZenmevioIcons.PGroupSuperManager;
                    case UserIdentity.Manager:
                        return ZenmevioIcons.PGroupManager;
                    case UserIdentity.Member:
                    default:
                        return null;
                }
            }
        }
        #endregion

        private int _groupStatus;
        public int GroupStatus
        {
            get { return _groupStatus; }
            internal set { _groupStatus = value; }
        }

        public virtual void Dispose()
        {
            // Only the rich-text copy is cleared; stored properties are untouched, and subclasses
            // can override this to release more.
            _richGroupNickName.plane_text = string.Empty;
        }
    }
}
