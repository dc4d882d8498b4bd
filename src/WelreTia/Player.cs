using System;
using System.Collections.Generic;

namespace WelreTia
{
	/// <summary>
	/// 参与者列表
	/// </summary>
	public class PlayerCollection : List<Player>
	{
		/// <summary>
		/// Player uses InternalID for equality and hashing, so any Player key here must have a
		/// non-null InternalID.
		/// </summary>
		private Dictionary<Player, MessageStatus> _collection = new Dictionary<Player, MessageStatus>();

		/// <summary>
		/// 构造函数
		/// </summary>
		public PlayerCollection()
		{
		}

		/// <summary>
		/// 返回字符描述
		/// </summary>
		public override string ToString()
		{
			// Names are joined with ";", e.g. two players "A" and "B" give "A;B"; an empty list
			// gives an empty string.
			if (this.Count > 0)
			{
				string[] names = new string[this.Count];
				for (int i = 0; i < this.Count; i++)
				{
					names[i] = this[i].Name;
				}
				return String.Join(";", names);

			}
			return String.Empty;
		}
	}

	/// <summary>
	/// 表示参与者。
	/// </summary>
	public class Player
	{
		private string _internalID;
		private static Player _systemPlayer;

		private PlayerType _type;
		private string _name;
		private MessageStatus _status;

		/// <summary>
		/// 系统级的联系人
		/// </summary>
		public static Player SYSTEM
		{
			get
			{
				// Created lazily without a lock; concurrent first calls may build two instances,
				// but they compare equal by InternalID "0".
				if (_systemPlayer == null)
				{
					_systemPlayer = new Player("0", "系统", PlayerType.System);
				}
				return _systemPlayer;
			}
		}

		/// <summary>
		/// 获取内部Id
		/// </summary>
		public string InternalID
		{
			get { return _internalID; }
		}

		/// <summary>
		/// 获取或设置参与者名称。
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// 获取或设置状态消息。
		/// </summary>
		public MessageStatus Status
		{
			get
			{
				return _status;
			}
			set
			{
				_status = value;
			}
		}

		/// <summary>
		/// 获取参与者类型。
		/// </summary>
		public PlayerType Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		private Player()
		{
		}

		/// <summary>
		/// 初始化信息对象。
		/// </summary>
		/// <param name="internalID">联系人的内部Id</param>
		/// <param name="friendlyName">名称。</param>
		/// <param name="type">参与者类型。</param>
		public Player(string internalID, string friendlyName, PlayerType type)
			: this(internalID, friendlyName, type, MessageStatus.Unknow)
		{
		}

		/// <summary>
		/// 初始化信息对象。
		/// </summary>
		/// <param name="internalID">联系人的内部Id</param>
		/// <param name="friendlyName">名称。</param>
		/// <param name="type">参与者类型。</param>
		/// <param name="status">状态消息。</param>
		public Player(string internalID, string friendlyName, PlayerType type, MessageStatus status)
		{
			_internalID = internalID;
			_type = type;
			_name = friendlyName;
			_status = status;
		}

		/// <summary>
		/// 重写Equals方法
		/// </summary>
		/// <param name="obj">对象</param>
		/// <returns>相等比较结果</returns>
		public override bool Equals(object obj)
		{
			Player other = obj as Player;

			// Identity is the internal id only; name, type and status are ignored, so two copies
			// of one contact in different states compare equal.
			return other != null && other.InternalID == InternalID;
		}

		/// <summary>
		/// HashCode
		/// </summary>
		public override int GetHashCode()
		{
			// Throws when the internal id is null, so such a Player cannot go into a dictionary or
			// hash set.
			return _internalID.GetHashCode();
		}

		/// <summary>
		/// 重写ToString方法以实现方便于用显示。
		/// </summary>
		/// <returns>一个字符串。</returns>
		public override string ToString()
		{
			return _name;
		}
	}


}
