/*
 * Plain message carrier implementing IMessage. Every overload funnels into the full constructor
 * taking id, sender, body, sipcUri, type and receivers, which first runs the parameterless
 * constructor to create the receiver list. Overloads without a type use MessageType.IM and those
 * without sipcUri pass an empty string. No constructor sets the time, so Time stays
 * default(DateTime) until a caller assigns it.
 */
using System;

namespace WelreTia
{
	/// <summary>
	/// 消息
	/// </summary>
	public class InstantMessage : IMessage
	{
		private string _id;
		private Player _sender;
		private PlayerCollection _receiver;
		/// <summary>
		/// Stays null after the parameterless constructor; the shorter overloads set it to an empty
		/// string instead.
		/// </summary>
		private string _sipcUri = null;
		private string _body;
		private MessageType _type;
		/// <summary>
		/// Not set by any constructor.
		/// </summary>
		private DateTime _receiveTime;
		private string _extend;

		/// <summary>
		/// 构造函数
		/// </summary>
		public InstantMessage()
		{
			_receiver = new PlayerCollection();
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="id">消息编号</param>
		/// <param name="sender">发送者</param>
		/// <param name="body">消息体</param>
		/// <param name="type">消息类型</param>
		/// <param name="receiver">接受者</param>
		public InstantMessage(string id, Player sender, string body, string sipcUri, MessageType type, params Player[] receiver)
			: this()
		{
			// A null or empty id is replaced with a new 32-digit hex Guid; any other value is kept
			// as given.
			_id = String.IsNullOrEmpty(id) ? Guid.NewGuid().ToString("N") : id;
			_sender = sender;
			_body = body;
			_type = type;
			_sipcUri = sipcUri;
			// Callers may pass a null array; receivers are added in order, and duplicates are not
			// filtered.
			if (receiver != null)
			{
				foreach (Player temp in receiver)
				{
					_receiver.Add(temp);
				}
			}
		}

		/// <summary>
		/// 构造函数(普通消息)
		/// </summary>
		public InstantMessage(string id, Player sender, string body, string sipcUri, params Player[] receiver)
			: this(id, sender, body, sipcUri, MessageType.IM, receiver)
		{
		}

		/// <summary>
		/// The (Player[])null cast selects the overload taking a receiver array, and the full
		/// constructor then skips adding receivers because the array is null.
		/// </summary>
		public InstantMessage(string id, Player sender, string body, string sipcUri)
			: this(id, sender, body, sipcUri, (Player[])null)
		{
		}

		/// <summary>
		/// 构造函数(普通消息)
		/// </summary>
		public InstantMessage(string id, Player sender, string body, params Player[] receiver)
			: this(id, sender, body, string.Empty, receiver)
		{
		}

		/// <summary>
		/// 构造函数(普通消息)
		/// </summary>
		public InstantMessage(string id, Player sender, string body)
			: this(id, sender, body, string.Empty, (Player[])null)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public InstantMessage(string id, Player sender, string body, MessageType type, params Player[] receiver)
			: this(id, sender, body, string.Empty, type, receiver)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public InstantMessage(string id, Player sender, string body, MessageType type)
			: this(id, sender, body, type, (Player[])null)
		{
		}

		#region 属性

		/// <summary>
		/// 消息ID
		/// </summary>
		public string ID
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// 发送者
		/// </summary>
		public Player Sender
		{
			get { return _sender; }
			set { _sender = value; }
		}

		/// <summary>
		/// 接收者
		/// </summary>
		public PlayerCollection Receivers
		{
			get { return _receiver; }
		}

		/// <summary>
		/// 消息类型
		/// </summary>
		public MessageType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		/// <summary>
		/// 消息接受时间
		/// </summary>
		public DateTime Time
		{
			get { return _receiveTime; }
			set { _receiveTime = value; }
		}

		/// <summary>
		/// 消息体
		/// </summary>
		public string Body
		{
			get { return _body; }
			set { _body = value; }
		}

		public string Extend
		{
			get { return _extend; }
			set { _extend = value; }
		}
		#endregion
	}
}
