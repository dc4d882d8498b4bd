/*
 * Holds the current user's own settings in one group and answers what that user may do there.
 * Permissions are derived on each read from three inputs: the stored identity, the owning group's
 * member-invite setting and the account status of the group's user. Because nothing is cached,
 * they change as soon as any of these does. CommitChanges passes the group to the manager's
 * AsyncUpdatePersonalInfo. The nested PersonGroupClientSetting turns two client-side flags into
 * compressed XML and back.
 */
using System.Text;
using System.Xml;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Data;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// 个人信息仅自己可修改的属性。
    /// </summary>
    public class PersonalGroupUserInfo : PersonalGroupMemberInfoBase, ICommittable
    {
        private PersonalGroup _owner;
        public PersonalGroupUserInfo(PersonalGroup owner)
        {
            _owner = owner;
        }
        public PersonalGroup Owner
        {
            get
            {
                return _owner;
            }
        }
        public ProposedData<PersonalGroupReceiveMessagePolicy> GroupReceiveMessagePolicy
        {
            get 
            {
                return InnerGetPropertyValue<ProposedData<PersonalGroupReceiveMessagePolicy>>("GroupReceiveMessagePolicy");
            }
            internal set
            {
                InnerSetPropertyValue("GroupReceiveMessagePolicy", value);
            }
        }

        public ProposedData<bool> GroupReceiveSMSPolicy
        {
            get
            {
                return InnerGetPropertyValue<ProposedData<bool>>("GroupReceiveSMSPolicy");
            }
            internal set
            {
                InnerSetPropertyValue("GroupReceiveSMSPolicy", value);
            }
        }

        public PersonGroupClientSetting GroupClientSetting
        {
            get
            {
                // When no setting is stored, one built from an empty value is returned, which
                // keeps both flags at true.
                return InnerGetPropertyValue<PersonGroupClientSetting>("GroupClientSetting", new PersonGroupClientSetting(string.Empty));
            }
            internal set
            {
                InnerSetPropertyValue("GroupClientSetting", value);
            }
        }

        /// <summary>
        /// 允许用户邀请好友
        /// </summary>
        public bool EnableInviteFriends
        {
            get
            {
                // Managers and super managers may always invite. A plain member may invite only
                // when the group's EnableMemberInvited is Enable. Any other identity, such as
                // WaitingApprove, gets false.
                return (this.GroupUserIdentity.Value == UserIdentity.SuperManager)
                    || (this.GroupUserIdentity.Value == UserIdentity.Manager)
                    || (this.GroupUserIdentity.Value == UserIdentity.Member && this.Owner.GroupInfo.EnableMemberInvited.Value == PersonalGroupEnableMemberInvited.Enable);
            }
        }

        /// <summary>
        /// 允许删除组
        /// </summary>
        public bool EnableDeleteGroup
        {
            get
            {
                return this.GroupUserIdentity.Value == UserIdentity.SuperManager;
            }
        }

        /// <summary>
        /// 允许修改组信息
        /// </summary>
        public bool EnableModifyGroupInfo
        {
            get
            {
                // Owner.Owner is the user holding this group, so a manager whose account status is
                // not Registered still cannot edit group info.
                return this.IsManagerOrSuperManager && this.Owner.Owner.Status == UserAccountStatus.Registered;
            }
        }

        /// <summary>
        /// 允许批准申请
        /// </summary>
        public bool EnableApproveApply
        {
            get
            {
                return this.IsManagerOrSuperManager;
            }
        }

        /// <summary>
        /// 允许删除组成员
        /// </summary>
        public bool EnableDeleteGroupMember
        {
            get
            {
                return this.IsManagerOrSuperManager;
            }
        }

        /// <summary>
        /// 允许设置组成员权限
        /// </summary>
        public bool EnableSetGroupMemberIdentity
        {
            get
            {
                return (this.GroupUserIdentity.Value == UserIdentity.SuperManager);
            }
        }

        /// <summary>
        /// 允许管理
        /// </summary>
        public bool EnableGroupManage
        {
            get
            {
                return this.IsManagerOrSuperManager;
            }
        }
        /// <summary>
        /// 允许修改宣言
        /// </summary>
        public bool EnableModifyGroupAnnounceMent
        {
            get
            {
                return this.IsManagerOrSuperManager;
            }
        }
        /// <summary>
        /// 允许群发
        /// </summary>
        public bool EnableGroupSendSMS
        {
            get
            {
                return this.GroupUserIdentity.Value == UserIdentity.SuperManager;
            }
        }

        /// <summary>
        /// 允许向组发消息
        /// </summary>
        public bool EnableGroupSendMessage
        {
            get
            {
                // Only the pending and rejected states are excluded, so any other identity value
                // may send.
                return !this.IsRejctOrWaitingApprove;
            }
        }

        /// <summary>
        /// 允许浏览组成员信息
        /// </summary>
        public bool EnableViewMembers
        {
            get
            {
                return !this.IsRejctOrWaitingApprove;
            }
        }

        /// <summary>
        /// 允许修改自己的信息
        /// </summary>
        public bool EnableModifyMyInfo
        {
            get
            {
                return !this.IsRejctOrWaitingApprove && this.Owner.Owner.Status == UserAccountStatus.Registered;
            }
        }
        #region 用户入群状态 图片
        public System.Drawing.Image ApproveStateImage
        {
            get
            {
                switch (this.GroupUserIdentity.Value)
                {
                    case UserIdentity.WaitingApprove:
                        return ZenmevioIcons.PGroupWaitReply;
                    case UserIdentity.Rejct:
                        return ZenmevioIcons.PGroupReject;
                    default:
                        return null;
                }
            }
        }
        #endregion

        public bool CommitChanges(AsyncBizOperation op)
        {
            try
            {
                // A true result only means the update was handed to the manager without an
                // exception. A synchronous exception is discarded and gives false.
                this.Owner.Owner.PersonalGroupManager.AsyncUpdatePersonalInfo(this.Owner, op);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Client-only flags for this group. Both default to true, and they are carried as a
        /// compressed XML string.
        /// </summary>
        public class PersonGroupClientSetting
        {

            private bool mEnableXenoConversation = true;
            private bool _showGroupTopicNotify = true;

            public PersonGroupClientSetting(string clientValue)
            {
                this.SetClientValue(clientValue);
            }

            public bool EnableXenoConversation
            {
                get
                {
                    return this.mEnableXenoConversation;
                }
                set
                {
                    this.mEnableXenoConversation = value;
                }
            }

            public bool ShowGroupTopicNotify
            {
                get
                {
                    return _showGroupTopicNotify;
                }
                set
                {
                    _showGroupTopicNotify = value;
                }
            }
            private void SetClientValue(string clientValue)
            {
                // A null or empty value keeps the defaults. Otherwise the string is decompressed
                // and parsed, and a failure in either step throws out of the constructor.
                if(string.IsNullOrEmpty(clientValue))
                    return;
                string innerXml = Zenmevio.Utils.GZipHelper.DecompressString(clientValue);
                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities referenced by
                // the text.
                doc.XmlResolver = null;
                doc.LoadXml(innerXml);
                // Each flag comes from the first element with its tag anywhere in the document.
                // "1" gives true and any other text gives false, while a missing tag keeps the
                // current value. For example, content holding only
                // <EnableXenoConversation>0</EnableXenoConversation> sets that flag false and
                // leaves ShowGroupTopicNotify true.
                if (doc.GetElementsByTagName("EnableXenoConversation").Count > 0)
                    this.mEnableXenoConversation = (doc.GetElementsByTagName("EnableXenoConversation")[0].InnerText == "1") ? true : false;
                if (doc.GetElementsByTagName("ShowGroupTopicNotify").Count > 0)
                    _showGroupTopicNotify = doc.GetElementsByTagName("ShowGroupTopicNotify")[0].InnerText == "1" ? true : false;
            }

            /// <summary>
            /// Produces the inverse of SetClientValue. With both flags true, the XML is
            /// &lt;client-data&gt;&lt;EnableXenoConversation&gt;1&lt;/EnableXenoConversation&gt;&lt;ShowGroupTopicNotify&gt;1&lt;/ShowGroupTopicNotify&gt;&lt;/client-data&gt;.
            /// It is then passed through GZipHelper.CompressString, so the returned string is the
            /// compressed form, not readable XML, and can be fed back to the constructor.
            /// </summary>
            public override string ToString()
            {
                StringBuilder result = new StringBuilder();
                result.Append("<client-data>");
                result.Append(string.Format("<EnableXenoConversation>{0}</EnableXenoConversation>", (mEnableXenoConversation == true) ? "1" : "0"));
                result.Append(string.Format("<ShowGroupTopicNotify>{0}</ShowGroupTopicNotify>", ShowGroupTopicNotify ? "1" : "0"));
                result.Append(string.Format("</client-data>"));
                return Zenmevio.Utils.GZipHelper.CompressString(result.ToString());
            }
        }

    }
}
