/*
 * Represents a system notice that implements IMessage with its own storage format. The
 * IMessage.Body getter writes id, content and link into a small XML document, and the setter
 * parses that form back, keeping the raw text as content when parsing fails. IMessage.ID adds and
 * strips a fixed prefix, Sender is always Player.SYSTEM, Type is always System, and their setters
 * are ignored. The read state is kept on the first receiver (CurrentPlayer) when one exists,
 * otherwise in a private field that is copied onto a player assigned later.
 */
using System;
using System.Xml;
using Zenmevio.Utils;

namespace WelreTia
{
	/// <summary>
	/// 系统消息
	/// </summary>
	public class SystemMessage : IMessage
	{
		private string _id;
		private string _content;
		private string _link;
		private string _msgType;
		private DateTime _time;
		private string _sso;
		private bool _isAutoPop;
		private bool _isMiniShow;
		public int Width;
		public int Height;
		/// <summary>
		/// Holds the read state while there is no receiver to carry it.
		/// </summary>
		private MessageStatus _readok;
		private PlayerCollection _receivers = new PlayerCollection();

		/// <summary>
		/// 系统消息编号
		/// </summary>
		public string ID
		{
			get { return this._id; }
			set { _id = value; }
		}
		/// <summary>
		/// 系统消息内容
		/// </summary>
		public string Content
		{
			get { return this._content; }
			set { this._content = value; }
		}
		/// <summary>
		/// 系统消息相关链接
		/// </summary>
		public string Link
		{
			get { return this._link; }
			set { this._link = value; }
		}
		/// <summary>
		/// 系统消息类型
		/// </summary>
		public string MsgType
		{
			get { return this._msgType; }
			set { this._msgType = value; }
		}
		/// <summary>
		/// 系统消息失效时间
		/// </summary>
		public DateTime Time
		{
			get { return this._time; }
			set { this._time = value; }
		}
		/// <summary>
		/// 系统消息SSOKey
		/// </summary>
		public string SSO
		{
			get { return this._sso; }
			set { this._sso = value; }
		}
		/// <summary>
		///系统消息是否仅自动弹出一次
		/// </summary>
		public bool IsAutoPop
		{
			get { return this._isAutoPop; }
			set { this._isAutoPop = value; }
		}
		/// <summary>
		///系统消息是否仅弹出窗口
		/// </summary>
		public bool IsMiniShow
		{
			get { return this._isMiniShow; }
			set { this._isMiniShow = value; }
		}

		/// <summary>
		/// state
		/// </summary>
		public bool Readok
		{
			get
			{
				if (this.CurrentPlayer != null)
				{
					// Only Successed reads as true; every other status reads as false.
					return this.CurrentPlayer.Status == MessageStatus.Successed;
				}
				return _readok == MessageStatus.Successed;
			}
			set
			{
				if (this.CurrentPlayer != null)
				{
					if (value)
					{
						this.CurrentPlayer.Status = MessageStatus.Successed;
					}
					else
					{
						this.CurrentPlayer.Status = MessageStatus.Failed;
					}
				}
				else
				{
					if (value)
					{
						_readok = MessageStatus.Successed;
					}
					else
					{
						_readok = MessageStatus.Failed;
					}
				}
			}
		}

		/// <summary>
		/// 当前用户
		/// </summary>
		public Player CurrentPlayer
		{
			get
			{
				if (_receivers.Count > 0)
				{
					return _receivers[0];
				}
				return null;
			}
			set
			{
				// Replaces all receivers with the single player, then carries over a read state
				// recorded earlier, so setting Readok before CurrentPlayer is not lost.
				_receivers.Clear();
				_receivers.Add(value);
				if (this._readok != MessageStatus.Unknow)
				{
					this.CurrentPlayer.Status = this._readok;
				}
			}
		}

		/// <summary>
		/// 当前用户
		/// </summary>
		public User CurrentUser
		{
			set
			{
				// Write-only: builds a user Player from InternalId and Nickname and makes it the
				// sole receiver.
				Player p = new Player(value.InternalId, value.Nickname, PlayerType.User);
				this.CurrentPlayer = p;
			}
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public SystemMessage()
		{
		}

		/// <summary>
		/// 构造
		/// </summary>
		public SystemMessage(IMessage msg)
		{
			// Only messages whose type is System are accepted; anything else throws.
			if (msg.Type != MessageType.System)
			{
				throw new Exception("Error, The Message is not a SystemMessage");
			}
			// These members are explicit interface implementations, so the copy goes through
			// IMessage: Body is parsed from XML and the ID prefix is stripped.
			IMessage im = this;
			im.Body = msg.Body;
			im.ID = msg.ID;
			im.Time = msg.Time;

			// Only the first receiver is copied.
			if (msg.Receivers.Count > 0)
			{
				im.Receivers.Add(msg.Receivers[0]);
			}

		}
		/// <summary>
		/// 构造
		/// </summary>
		public SystemMessage(string id, string content, string link, string exprieTime)
		{
			_id = id;
			_content = content;
			try
			{
				// A null or unparseable expiry is swallowed and leaves the time at
				// default(DateTime).
				_time = DateTime.Parse(exprieTime);
			}
			catch
			{ }
			_link = link;
		}

		#region IMessage 成员

		string IMessage.Body
		{
			get
			{
				XmlDocument xmldoc = new XmlDocument();
				XmlDeclaration dec = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
				XmlElement msg = xmldoc.CreateElement("msg");
				// With no root yet, the declaration is simply appended, so it comes before msg; id
				// "5", content "Hi" and link "u" give <?xml version="1.0" encoding="utf-8"?><msg
				// id="5"><content>Hi</content><link>u</link></msg>.
				xmldoc.InsertBefore(dec, xmldoc.DocumentElement);
				msg.SetAttribute("id", this._id);
				xmldoc.AppendChild(msg);

				XmlElement xmlcontent = xmldoc.CreateElement("content");
				xmlcontent.AppendChild(xmldoc.CreateTextNode(this._content));
				msg.AppendChild(xmlcontent);
				XmlElement xmllink = xmldoc.CreateElement("link");
				xmllink.AppendChild(xmldoc.CreateTextNode(this._link));
				msg.AppendChild(xmllink);

				return xmldoc.InnerXml;
			}
			set
			{
				try
				{
					XmlDocument xmldoc = new XmlDocument();
					xmldoc.XmlResolver = null;
					xmldoc.LoadXml(value);
					this._id = XmlHelper.ReadXmlAttributeString(xmldoc.DocumentElement, "id");
					// The foreach casts every child to XmlElement, so a text or comment child
					// throws and sends the value to the plain-text fallback below.
					foreach (XmlElement xe in xmldoc.DocumentElement.ChildNodes)
					{
						if (xe.Name == "content")
						{
							this._content = xe.InnerText;
						}
						else if (xe.Name == "link")
						{
							this._link = xe.InnerText;
						}
					}
				}
				catch
				{
					// For text that is not this XML form, the whole string becomes the content,
					// the link is emptied and the id becomes "0".
					this._content = value;
					this._link = string.Empty;
					this._id = "0";
				}
			}
		}


		string IMessage.ID
		{
			get
			{
				// The prefix keeps system message ids apart from chat ids; it is 14 characters,
				// which the setter strips.
				return "SystemMessage:" + this._id;
			}
			set
			{
				// Expects the "SystemMessage:" prefix; a value shorter than 14 characters throws.
				this._id = value.Substring("SystemMessage:".Length);
			}
		}

		PlayerCollection IMessage.Receivers
		{
			// Returns the live collection, so changes made through it affect CurrentPlayer and
			// Readok.
			get { return this._receivers; }
		}

		Player IMessage.Sender
		{
			get
			{
				return Player.SYSTEM;
			}
			set
			{
			}
		}

		MessageType IMessage.Type
		{
			get
			{
				return MessageType.System;
			}
			set
			{
			}
		}

		/// <summary>
		/// Stored and returned unchanged; no other member reads it.
		/// </summary>
		public string Extend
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
		string _extend;
	}
}
