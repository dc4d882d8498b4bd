/*
 * Builds history records of contact-relationship events (add-buddy requests and replies,
 * deletions) as IMessage objects. Each static Record method creates an instance through the
 * parameterless constructor, which already holds an empty receiver list, a fresh id and the
 * current server time. The method then sets the message type, a sender Player, exactly one
 * receiver Player and a body identifying the contact, falling back to another identifier when the
 * preferred one is empty. Reply records also keep the ContactRelationStatus as its integer text in
 * Extend. The properties afterwards expose the fields for reading and writing.
 */
using System;

namespace WelreTia
{
	/// <summary>
	/// 聊天历史消息
	/// </summary>
	public class ContactHistoryMessage : IMessage
	{
		/// <summary>
		/// Holds a Guid in "N" format: 32 hex digits with no hyphens.
		/// </summary>
		private string _id;
		private Player _sender;
		private PlayerCollection _receiver;
		private string _body;
		private MessageType _type;
		private DateTime _receiveTime;
		private string _extend;

		/// <summary>
		/// 构造函数
		/// </summary>
		public ContactHistoryMessage()
		{
			// The receiver list is created here so every factory can Add to it without a null
			// check.
			this._receiver = new PlayerCollection();
			// The record is stamped with the server time of the moment it is built, not the time
			// the event happened elsewhere.
			this._receiveTime = User.ServerTime;
			this._id = Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// 记录 发送添加联系人申请
		/// </summary>
		internal static ContactHistoryMessage RecordSendAddBuddyApplication(User user, Contact contact, bool isByMobileNo)
		{
			ContactHistoryMessage rs = new ContactHistoryMessage();
			rs._type = MessageType.AddBuddyRequest;
			rs._sender = new Player(user.InternalId, user.PersonalInfo.Nickname, PlayerType.User);
			rs._receiver.Add(new Player(contact.InternalId, contact.PersonalInfo.DisplayName, PlayerType.Contact));

			// With isByMobileNo the Uri's mobile number is preferred, then the user-set one; if
			// that leaves the body null or empty, or isByMobileNo is false, the Sid text is used,
			// so the body is never left unset here.
			if (isByMobileNo)
			{
				// Requires contact.Uri.MobileNo to be non-null, since Length is read directly.
				if (contact.Uri.MobileNo.Length != 0)
				{
					rs._body = contact.Uri.MobileNo;
				}
				else
				{
					rs._body = contact.PersonalInfo.MobileNoUserSet;
				}
			}

			if (string.IsNullOrEmpty(rs._body))
			{
				rs._body = contact.Uri.Sid.ToString();
			}
			return rs;
		}

		/// <summary>
		/// 记录 接收到添加联系人申请
		/// </summary>
		public static ContactHistoryMessage RecordReceiveAddBuddyApplication(User user, Contact contact, bool IsByMobileNo)
		{
			ContactHistoryMessage rs = new ContactHistoryMessage();
			rs._type = MessageType.AddBuddyRequest;
			rs._sender = new Player(contact.InternalId, contact.PersonalInfo.DisplayName, PlayerType.Contact);
			rs._receiver.Add(new Player(user.InternalId, user.PersonalInfo.Nickname, PlayerType.User));

			// The mobile number is tried only for mobile-number requests, and Uri.Id is the
			// fallback; when Uri.Id itself is empty the body ends up empty.
			string contactId;
			if (IsByMobileNo)
			{
				contactId = contact.PersonalInfo.MobileNo;
			}
			else
			{
				contactId = contact.Uri.Id;
			}

			if (string.IsNullOrEmpty(contactId))
			{
				contactId = contact.Uri.Id;
			}
			rs._body = contactId;
			return rs;
		}

		/// <summary>
		/// 记录 发送添加联系人回复
		/// </summary>
		internal static ContactHistoryMessage RecordSendAddBuddyResponse(User user, Contact contact, ContactRelationStatus result)
		{
			ContactHistoryMessage rs = new ContactHistoryMessage();
			rs._type = MessageType.AddBuddyResponse;
			rs._sender = new Player(user.InternalId, user.PersonalInfo.DisplayName, PlayerType.User);
			rs._receiver.Add(new Player(contact.InternalId, contact.PersonalInfo.DisplayName, PlayerType.Contact));
			// Prefers the contact's mobile number and uses Uri.Id only when it is null or empty.
			rs._body = string.IsNullOrEmpty(contact.PersonalInfo.MobileNo) ? contact.Uri.Id : contact.PersonalInfo.MobileNo;
			// The enum is stored as its numeric value in decimal text, for example a status whose
			// value is 2 becomes "2", so readers must parse it back.
			rs._extend = ((int)result).ToString();
			return rs;
		}

		/// <summary>
		/// 记录 发送添加联系人回复
		/// </summary>
		internal static ContactHistoryMessage RecordSendAddBuddyResponse(User user, string uri, string displayName, string body, ContactRelationStatus result)
		{
			// Overload for callers without a Contact object: the caller supplies the body, and the
			// sender id is the user's Uri text instead of InternalId.
			ContactHistoryMessage rs = new ContactHistoryMessage();
			rs._type = MessageType.AddBuddyResponse;
			rs._body = body;
			rs._sender = new Player(user.Uri.ToString(), user.PersonalInfo.Nickname, PlayerType.User);
			rs._receiver.Add(new Player(uri, displayName, PlayerType.Contact));
			rs._extend = ((int)result).ToString();
			return rs;
		}

		/// <summary>
		/// 记录 接收到添加联系人申请回复
		/// </summary>
		internal static ContactHistoryMessage RecordReceiveAddBuddyResponse(User user, Contact contact, ContactRelationStatus result)
		{
			ContactHistoryMessage rs = new ContactHistoryMessage();
			rs._type = MessageType.AddBuddyResponse;
			rs._sender = new Player(contact.InternalId, contact.PersonalInfo.DisplayName, PlayerType.Contact);
			rs._receiver.Add(new Player(user.InternalId, user.PersonalInfo.DisplayName, PlayerType.User));
			rs._extend = ((int)result).ToString();
			// Display name first; an empty or null name falls back to the Sid text.
			rs._body = contact.DisplayName;
			if (string.IsNullOrEmpty(rs._body))
			{
				rs._body = contact.Uri.Sid.ToString();
			}
			return rs;
		}

		/// <summary>
		/// 记录 删除联系人
		/// </summary>
		internal static ContactHistoryMessage RecordDeleteContact(User user, Contact contact)
		{
			// Deletion records leave both body and Extend null.
			ContactHistoryMessage rs = new ContactHistoryMessage();
			rs._type = MessageType.DeleteBuddy;
			rs._sender = new Player(user.InternalId, user.PersonalInfo.Nickname, PlayerType.User);
			rs._receiver.Add(new Player(contact.InternalId, contact.PersonalInfo.DisplayName, PlayerType.Contact));
			return rs;
		}
		#region IMessage Members

		public string Body
		{
			get
			{
				return this._body;
			}
			set
			{
				this._body = value;
			}
		}

		public string ID
		{
			get
			{
				return this._id;
			}
			set
			{
				this._id = value;
			}
		}

		public PlayerCollection Receivers
		{
			get { return this._receiver; }
		}

		public DateTime Time
		{
			get
			{
				return this._receiveTime;
			}
			set
			{
				this._receiveTime = value;
			}
		}

		public Player Sender
		{
			get
			{
				return this._sender;
			}
			set
			{
				this._sender = value;
			}
		}

		public MessageType Type
		{
			get
			{
				return this._type;
			}
			set
			{
				this._type = value;
			}
		}
		public string Extend
		{
			get
			{
				return this._extend;
			}
			// Only code in this assembly can set Extend through the class type.
			internal set
			{
				this._extend = value;
			}
		}
		/// <summary>
		/// Explicit implementation gives full read and write access to the same field to anyone
		/// holding the object as IMessage.
		/// </summary>
		string IMessage.Extend
		{
			get
			{
				return this._extend;
			}
			set
			{
				this._extend = value;
			}
		}
		#endregion
	}
}
