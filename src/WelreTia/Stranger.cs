/*
 * Represents a contact outside the owner's list. Such a contact is never shown in the contact
 * list, writes nothing into contact set XML, and reports false for portrait saving and VIP. One
 * constructor builds it from a bare mobile number turned into a tel URI, without fetching info.
 * DisplayName treats the owner's own URI as a special case. StrangerManager keeps the owning User
 * and reads the stranger collection through that user's contact list.
 */
using System;

namespace WelreTia
{ 
    /// <summary>
    /// 陌生人
    /// </summary>
    public class Stranger : Contact
    {
        private Zenmevio.Common.IicUri _nextUri;

        /// <summary>
        /// Starts as true and is exposed through CanDispose so that outside code can change it.
        /// </summary>
        private bool _canDispose = true;

        public Stranger(User owner, string uri,bool getInfo)
            : base(owner, uri, getInfo)
        {
        }

        /// <summary>
        /// The number is wrapped by IicUri.CreateTelUri, and its Raw form goes to the base with
        /// getInfo false.
        /// </summary>
        public Stranger(User owner, string mobileNo)
            : base(owner, Zenmevio.Common.IicUri.CreateTelUri(mobileNo).Raw,false)
        {
        }
        

        public override Zenmevio.Common.ContactType Type
        {
            get { return Zenmevio.Common.ContactType.Stranger; }
        }

        /// <summary>
        /// 是否可以保存我的形象，并作为默认形象呈现给我的受邀人
        /// </summary>
        public override bool CanSaveAndUseMyPortrait
        {
            get { return false; }
        }

        public override string DisplayName
        {
            get 
            {
                // When this stranger's URI equals the owner's, the owner's nickname is shown,
                // falling back to the owner's URI Id if the nickname is null or empty. Any other
                // stranger uses PersonalInfo.
                if (Uri.Raw == Owner.Uri.Raw)
                {
                    if (!string.IsNullOrEmpty(Owner.Nickname))
                    {
                        return Owner.Nickname;
                    }
                    else
                    {
                        return Owner.Uri.Id;
                    }
                }
                else
                {
                    return PersonalInfo.DisplayName;
                }
            }
            internal set
            {
                PersonalInfo.Name = PersonalInfo.Name.CloneWithUserSetValue(
                    value, string.Empty);
                PersonalInfo.UpdateDisplayName();
            }
        }

        /// <summary>
        /// 是否可以显示在联系人列表之中
        /// </summary>
        public override bool IsShowInContactList
        {
            get { return false; }
        }

        /// <summary>
        /// Empty override, so a stranger adds no element to contact set XML.
        /// </summary>
        internal override void WriteContactSetInfoXml(System.Xml.XmlTextWriter writer)
        {
        }

        /// <summary>
        /// 群组conference的下一个临时uri，仅仅用于加入群组的时候在服务器并不能判断
        /// conference线程的情形下
        /// </summary>
        internal Zenmevio.Common.IicUri NextUri
        {
            get { return _nextUri; }
            set { _nextUri = value; }
        }

        public bool IsFederationContact
        {
            get { return Uri.IsVodafoneUri; }
        }

        public bool CanDispose
        {
            get { return _canDispose; }
            set { _canDispose = value; }
        }

        public override bool IsVip
        {
            get { return false; }
        }
    }

    public class StrangerManager
    {
        private const int MaxStrangerCount = 32;

        private readonly User _user;

        public StrangerManager(User user)
        {
            _user = user; 
        }

        private ContactCollection Strangers
        {
            // Reads through the user's ContactList on every access, so it always reflects that
            // list's current Strangers collection.
            get { return _user.ContactList.Strangers; }
        }

        public void AddStranger(Stranger s)
        {

        }

    }


}
