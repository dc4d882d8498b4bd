/*
 * Holds the details of one add-buddy request as plain get/set properties over private fields. No
 * setter validates or converts its input, so empty strings, nulls and any integer are stored
 * exactly as given and read back unchanged.
 */
using System;
using Zenmevio.Common;

namespace WelreTia
{
    /// <summary>
    /// 添加好友的信息
    /// </summary>
    public class AddBuddyInfo
    {
        /// <summary>
        /// The string fields start as null, not empty, until a setter assigns them.
        /// </summary>
        private string mobileNo;
        private string sid;
        private IicUri uri;
        private string displayName;
        private string desc;
        private string buddyLists;
        /// <summary>
        /// The four nullable integers start as null, which lets a caller tell a value that was
        /// never set apart from an explicit 0.
        /// </summary>
        private int? onlineNotify;
        private int? relationStatus;
        private int? phraseID;
        private int? resultCode;
        /// <summary>
        /// Defaults to false; the IsMoblieBuddy property reads and writes it directly, spelled as
        /// it stands.
        /// </summary>
        private bool isMoblieBuddy;

        /// <summary>
        /// 要添加的好友的手机号
        /// </summary>
        public string MobileNo
        {
            get { return mobileNo; }
            set { mobileNo = value; }
        }
        /// <summary>
        /// 要添加的好友的SID
        /// </summary>
        public string Sid
        {
            get { return sid; }
            set { sid = value; }
        }
        /// <summary>
        /// 是否是手机好友
        /// </summary>
        public bool IsMoblieBuddy
        {
            get { return isMoblieBuddy; }
            set { isMoblieBuddy = value; }
        }

        /// <summary>
        /// 要添加的好友的URI
        /// </summary>
        public IicUri Uri
        {
            get { return uri; }
            set { uri = value; }
        }

        /// <summary>
        /// 加好友的显示名
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }
        /// <summary>
        /// 加好有的群分组
        /// </summary>
        public string BuddyLists
        {
            get { return buddyLists; }
            set { buddyLists = value; }
        }
        /// <summary>
        /// 加好友是的友情提示
        /// </summary>
        public string Desc
        {
            get { return desc; }
            set { desc = value; }
        }
        /// <summary>
        /// 是否上线通知
        /// </summary>
        public int? OnlineNotify
        {
            get { return onlineNotify; }
            set { onlineNotify = value; }
        }
        /// <summary>
        /// 预定义信息的ID
        /// </summary>
        public int? PhraseID
        {
            get { return phraseID; }
            set { phraseID = value; }
        }

        /// <summary>
        /// 关系状态
        /// </summary>
        public int? RelationStatus
        {
            get { return relationStatus; }
            set { relationStatus = value; }
        }
        /// <summary>
        /// SIP服务器返回的结果
        /// </summary>
        public int? ResultCode
        {
            // Like the other nullable fields, this stays null until a setter assigns a result, so
            // null here means no result has been recorded on this object.
            get { return resultCode; }
            set { resultCode = value; }
        }
    }
}
