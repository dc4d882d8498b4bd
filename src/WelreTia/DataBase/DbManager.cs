/*
 * Wraps one user's SQLite message store. DbHelper opens the store, and the methods here check that
 * the Player, MessageBody, Message and vMessage objects exist, then read and delete players and
 * messages. Queries on vMessage return one row per message and receiver pair; ParseMessage folds
 * those rows into one message object per ID, each with a list of receivers. Deletions run inside a
 * DbHelper transaction and then remove MessageBody rows that no Message row references. Some
 * deletions also drop Player rows whose reference count is zero. Every query goes through the
 * helper that Open creates, so Open must succeed first; Close and Dispose release it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;
using System.Text.RegularExpressions;

using Zenmevio.Client.Utils;
using Zenmevio.Client.Data;

namespace WelreTia.DataBase
{
    public class DbManager : IDisposable
    {
        User _currentUser;
        Player _currentPlayer;
        /// <summary>
        /// Set only by Open and cleared by Close. Until Open succeeds it is null, so methods that
        /// use it throw, or return their failure value where they catch.
        /// </summary>
        protected DbHelper _dbHelper;

        #region 属性
        /// <summary>
        /// Setting this does not rebuild CurrentPlayer, which keeps the player the constructor
        /// built.
        /// </summary>
        public User CurrentUser
        {
            get { return _currentUser; }
            set { _currentUser = value; }
        }

        /// <summary>
        /// DeleteMessage and LoadMessages compare player IDs with this player's InternalID to pick
        /// the self-conversation queries.
        /// </summary>
        public Player CurrentPlayer
        {
            get { return _currentPlayer; }
        }

        #endregion

        #region 构造和释放
        /// <summary>
        /// Builds the current player from the user's InternalId and Nickname as a User-type player.
        /// It does not open any database. If this throws, for example on a null user, the exception
        /// is logged and swallowed, and _currentPlayer stays null.
        /// </summary>
        public DbManager(User currentUser)
        {
            try
            {
                _currentUser = currentUser;
                _currentPlayer = new Player(currentUser.InternalId, currentUser.Nickname, PlayerType.User);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Returns true only when all four names appear in the helper's object list. List.Contains
        /// compares names exactly, including case.
        /// </summary>
        public bool CheckDB()
        {
            List<string> objects = _dbHelper.Objects;

            if (!objects.Contains("Player")) return false;
            if (!objects.Contains("MessageBody")) return false;
            if (!objects.Contains("Message")) return false;
            if (!objects.Contains("vMessage")) return false;

            return true;
        }

        /// <summary>
        /// Returns whether CreateInstance produced a helper; a null result leaves _dbHelper null.
        /// </summary>
        public bool Open(string file, string password)
        {
            _dbHelper = DbHelper.CreateInstance(file, password);
            return _dbHelper != null;
        }

        /// <summary>
        /// Nulling the field after disposing makes repeated calls, including the one from Dispose,
        /// do nothing.
        /// </summary>
        public void Close()
        {
            if (_dbHelper != null)
            {
                _dbHelper.Dispose();
                _dbHelper = null;
            }
        }

        /// <summary>
        /// Groups rows by message ID. The first row for an ID creates the message and fills its
        /// sender, body, type, time and extend fields. Every row, the first included, adds one
        /// receiver with its status. For example, rows (A,r1), (A,r2), (B,r1) give two messages: A
        /// with two receivers and B with one. Rows with a null ID are skipped. Exceptions are not
        /// caught here, so callers handle them. The reader is disposed in every case.
        /// </summary>
        protected IList<TMessage> ParseMessage<TMessage>(SQLiteDataReader reader)
            where TMessage : IMessage
        {
            try
            {
                using (reader)
                {
                    Dictionary<string, int> index = new Dictionary<string, int>();
                    IList<TMessage> messages = new List<TMessage>();
                    int insertIndex = 0;

                    while (reader.Read())
                    {
                        // Time is cast before the ID check, so a row whose Time is not a DateTime
                        // throws even when its ID is null.
                        DateTime time = (DateTime)reader["Time"];
                        string id = reader["ID"] as string;

                        if (id != null)
                        {
                            TMessage message;

                            if (!index.ContainsKey(id))
                            {
                                message = Activator.CreateInstance<TMessage>();
                                message.ID = reader["ID"] as string;
                                // Sender fields use ToString, so a DBNull column becomes an empty
                                // string, while receiver fields use "as string" and become null.
                                // Enum.Parse takes either the stored name or its numeric text.
                                Player sender = new Player(reader["SenderUri"].ToString(),
                                    reader["SenderName"].ToString(),
                                    (PlayerType)Enum.Parse(typeof(PlayerType), reader["SenderType"].ToString()));
                                message.Sender = sender;
                                message.Body = reader["Body"] as string;
                                message.Type = (MessageType)Enum.Parse(typeof(MessageType), reader["MessageType"].ToString());
                                message.Time = time;
                                message.Extend = reader["Extend"] as string;
                                // insertIndex always equals messages.Count here, so Insert
                                // appends. Messages therefore keep the order in which their first
                                // rows arrive, and index records each ID's position.
                                messages.Insert(insertIndex, message);

                                index.Add(id, insertIndex);
                                insertIndex++;
                            }
                            else
                            {
                                message = messages[index[id]];
                            }

                            // Receivers are not checked for duplicates, so two rows with the same
                            // ID and receiver add that receiver twice.
                            Player receiver = new Player(reader["ReceiverUri"] as string,
                                reader["ReceiverName"] as string,
                                (PlayerType)Enum.Parse(typeof(PlayerType), reader["ReceiverType"].ToString()),
                                (MessageStatus)Enum.Parse(typeof(MessageStatus), reader["Status"].ToString()));

                            message.Receivers.Add(receiver);
                        }
                    }

                    reader.Close();

                    return messages;
                }
            }
            finally
            {
                if (reader != null && (!reader.IsClosed)) reader.Close();
            }
        }

        /// <summary>
        /// Removes only the Player row matched by Uri; the player's messages are left in place.
        /// </summary>
        protected void DeletePlayer(Player player)
        {
            _dbHelper.ExecuteNonQuery("DELETE FROM [Player] WHERE [Uri] = @Uri", player.InternalID);
        }

        public bool ExistPlayer(Player player)
        {
            return ExistPlayer(player.InternalID);
        }

        public bool ExistPlayer(string internalID)
        {
            // ExistPlayer counts matching Player rows; any count above zero means the player
            // exists.
            return (_dbHelper.ExecuteScalar("SELECT COUNT(*) FROM [Player] WHERE Uri = @Uri", internalID) > 0);
        }

        /// <summary>
        /// Collects every URI with a zero RefCount in vPlayerRef, then deletes those Player rows
        /// one statement per URI. The reader is fully read and closed before any DELETE runs.
        /// Callers invoke this inside their own open transaction.
        /// </summary>
        protected void ClearPlayer()
        {
            List<string> list = new List<string>();
            const string sqlSelect = "SELECT DISTINCT [Uri] FROM [vPlayerRef] WHERE [RefCount] = 0";
            using (SQLiteDataReader reader = _dbHelper.ExecuteReader(sqlSelect, null))
            {
                while (reader.Read())
                {
                    list.Add(reader["Uri"].ToString());
                }

                reader.Close();
            }

            const string sqlDelete = "DELETE FROM [Player] WHERE [Uri] = @Uri";
            foreach (string uri in list)
            {
                _dbHelper.ExecuteNonQuery(sqlDelete, uri);
            }
        }

        /// <summary>
        /// Returns players that sent at least one message whose receiver type is not 8, or that
        /// received any message, sorted by name. On any error it logs the error and returns an
        /// empty list rather than null.
        /// </summary>
        public IList<Player> LoadPlayer()
        {
            const string sql = "SELECT * FROM [Player] WHERE (Uri IN "
                             + "(SELECT DISTINCT SenderUri FROM vMessage WHERE (ReceiverType <> 8))) OR (Uri IN "
                             + "(SELECT DISTINCT ReceiverUri FROM vMessage vMessage_1)) ORDER BY [Name]";
            try
            {
                using (SQLiteDataReader reader = _dbHelper.ExecuteReader(sql, null))
                {
                    List<Player> players = new List<Player>();

                    while (reader.Read())
                    {
                        string uri = reader["Uri"].ToString();
                        string name = reader["Name"].ToString();
                        PlayerType type = (PlayerType)Enum.Parse(typeof(PlayerType), reader["Type"].ToString());
                        Player player = new Player(uri, name, type);
                        players.Add(player);
                    }

                    reader.Close();

                    return players;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return new List<Player>();
            }
        }

        /// <summary>
        /// Returns players whose stored Type equals the given enum's integer value, sorted by name.
        /// Errors are logged and give an empty list.
        /// </summary>
        public IList<Player> LoadPlayer(PlayerType playType)
        {
            const string sql = "SELECT * FROM [Player] WHERE Type = @Type ORDER BY [Name]";
            try
            {
                using (SQLiteDataReader reader = _dbHelper.ExecuteReader(sql, (int)playType))
                {
                    List<Player> players = new List<Player>();

                    while (reader.Read())
                    {
                        string uri = reader["Uri"].ToString();
                        string name = reader["Name"].ToString();
                        PlayerType type = (PlayerType)Enum.Parse(typeof(PlayerType), reader["Type"].ToString());
                        Player player = new Player(uri, name, type);
                        players.Add(player);
                    }

                    reader.Close();

                    return players;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return new List<Player>();
            }
        }

        public bool DeleteMessage(MessageType type, params string[] playerInternalIds)
        {
            try
            {
                _dbHelper.JoinTransaction();

                foreach (string playerInternalId in playerInternalIds)
                {
                    if (playerInternalId != _currentPlayer.InternalID)
                    {
                        const string sql = "DELETE FROM [Message] WHERE [MessageID] IN "
                                         + "(SELECT [ID] FROM [vMessage] WHERE [MessageType] = [MessageType] & @Type AND "
                                         + "([SenderUri] = @Uri OR [ReceiverUri] = @Uri))";
                        _dbHelper.ExecuteNonQuery(sql, (int)type, playerInternalId);
                    }
                    else
                    {
                        const string sql = "DELETE FROM [Message] WHERE [MessageID] IN "
                                         + "(SELECT [ID] FROM [vMessage] WHERE [MessageType] = [MessageType] & @Type AND "
                                         + "([SenderUri] = @Uri AND [ReceiverUri] = @Uri))";
                        _dbHelper.ExecuteNonQuery(sql, (int)type, playerInternalId);
                    }
                }

                // Message rows are per receiver and MessageBody rows per message, so bodies left
                // with no Message row are removed after the receiver rows go.
                _dbHelper.ExecuteNonQuery("DELETE FROM [MessageBody] WHERE [ID] NOT IN "
                    + "(SELECT [MessageID] FROM [Message])", null);

                _dbHelper.CommitTransaction();

                return true;
            }
            catch
            {
                _dbHelper.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Deletes every receiver row of the message, then its body, within one transaction. It
        /// returns false after a rollback if either statement throws.
        /// </summary>
        public bool DeleteMessage(string messageID)
        {
            try
            {
                _dbHelper.JoinTransaction();

                _dbHelper.ExecuteNonQuery("DELETE FROM [Message] WHERE [MessageID] = @ID", messageID);
                _dbHelper.ExecuteNonQuery("DELETE FROM [MessageBody] WHERE [ID] = @ID", messageID);

                _dbHelper.CommitTransaction();

                return true;
            }
            catch
            {
                _dbHelper.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// For non-System types, it deletes the matching receiver rows and bodies. For System, it
        /// keeps the rows and sets their Status to 3, which the group branch of LoadMessages,
        /// LoadMessages(MessageType) and LoadMessages() exclude.
        /// </summary>
        public bool ClearMessage(MessageType type)
        {
            try
            {
                _dbHelper.JoinTransaction();

                if (MessageType.System != type)
                {
                    // Message rows are deleted first because their subquery reads MessageBody;
                    // deleting the bodies first would leave the subquery empty and the receiver
                    // rows in place.
                    _dbHelper.ExecuteNonQuery("DELETE FROM [Message] WHERE [MessageID] IN "
                        + "(SELECT [ID] FROM [MessageBody] WHERE [MessageType] = [MessageType] & @Type)",
                        (int)type);
                    _dbHelper.ExecuteNonQuery("DELETE FROM [MessageBody] WHERE [MessageType] = [MessageType] & @Type",
                        (int)type);
                }
                else
                {
                    _dbHelper.ExecuteNonQuery("UPDATE [Message] SET [Status] = 3 WHERE [MessageID] IN "
                        + "(SELECT [ID] FROM [MessageBody] WHERE [MessageType] = [MessageType] & @Type)",
                        (int)type);
                }

                _dbHelper.CommitTransaction();

                return true;
            }
            catch
            {
                _dbHelper.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Deletes messages whose type bits lie within 1, meaning type 0 or 1, where neither sender
        /// nor receiver is in the list. Messages involving listed players are kept. IDs are inlined
        /// as quoted literals: players A and B give "'A','B'". An empty list makes players[-1]
        /// throw, which rolls back and returns false. It then removes orphan bodies and
        /// unreferenced players in the same transaction.
        /// </summary>
        public bool DeleteMessage(IList<Player> players)
        {
            try
            {
                _dbHelper.JoinTransaction();

                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < players.Count - 1; i++)
                {
                    Player p = players[i];

                    sb.Append(QuoteSqlString(p.InternalID));
                    sb.Append(",");
                }

                Player current = players[players.Count - 1];
                sb.Append(QuoteSqlString(current.InternalID));

                string sql = "DELETE FROM [Message] WHERE [MessageID] IN "
                    + "(SELECT [ID] FROM [vMessage] WHERE [MessageType] = [MessageType] & " + 1
                    + " AND [SenderUri] Not IN (" + sb.ToString() + ") And [ReceiverUri] Not IN (" + sb.ToString() + "))";
                _dbHelper.ExecuteNonQuery(sql, null);

                _dbHelper.ExecuteNonQuery("DELETE FROM [MessageBody] WHERE [ID] NOT IN "
                    + "(SELECT [MessageID] FROM [Message])", null);

                ClearPlayer();

                _dbHelper.CommitTransaction();

                return true;
            }
            catch
            {
                _dbHelper.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Builds a WHERE clause that is true when a message's type bits are not within 1 and not
        /// within any listed type. For example, with types {4}, type 2 passes both tests
        /// (2&amp;1=0, 2&amp;4=0) and is deleted, while type 4 gives 4&amp;4=4 and is kept. Type 0
        /// always gives 0 and is never deleted. With an empty list, only the first test applies.
        /// </summary>
        public bool DeleteMessage(IList<MessageType> types)
        {
            try
            {
                _dbHelper.JoinTransaction();

                StringBuilder sb = new StringBuilder();
                sb.Append(string.Format(" [MessageType] != [MessageType] & {0} ", 1));

                for (int i = 0; i < types.Count; i++)
                {
                    MessageType type = types[i];

                    sb.Append("And");
                    sb.Append(string.Format(" [MessageType] != [MessageType] & {0} ", (int)type));
                }

                _dbHelper.ExecuteNonQuery("DELETE FROM [Message] WHERE [MessageID] IN "
                    + "(SELECT [ID] FROM [MessageBody] WHERE " + sb.ToString() + " )", null);

                _dbHelper.ExecuteNonQuery("DELETE FROM [MessageBody] WHERE [ID] NOT IN "
                    + "(SELECT [MessageID] FROM [Message])", null);

                ClearPlayer();

                _dbHelper.CommitTransaction();

                return true;
            }
            catch
            {
                _dbHelper.RollbackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Chooses one of three queries. For a group, it selects messages received under the
        /// group's URI and type, excluding Status 3. For another player, it selects messages sent
        /// or received by that player with receiver type not 8, with no status filter. For the
        /// current player, it selects messages sent to itself. Rows come in ascending time, and
        /// ParseMessage keeps first-row order, so messages run oldest first. Any exception returns
        /// null, not an empty list.
        /// </summary>
        public IList<TMessage> LoadMessages<TMessage>(Player player, MessageType type)
            where TMessage : IMessage
        {
            try
            {
                IList<TMessage> messages;
                SQLiteDataReader reader;

                if (player.InternalID != CurrentPlayer.InternalID)
                {
                    if (player.Type == PlayerType.Group)
                    {
                        const string sql = "SELECT * FROM [vMessage] WHERE [ReceiverUri] = @Uri"
                                         + " AND [ReceiverType] = @PlayerType"
                                         + " AND [MessageType] = [MessageType] & @Type"
                                         + " AND [Status] <> 3 ORDER BY [Time] ASC";
                        reader = _dbHelper.ExecuteReader(sql, player.InternalID, (int)player.Type, (int)type);
                    }
                    else
                    {
                        const string sql = "SELECT * FROM [vMessage] WHERE "
                                         + "([SenderUri] = @Uri OR [ReceiverUri] = @Uri)"
                                         + " AND [ReceiverType] <> @PlayerType"
                                         + " AND [MessageType] = [MessageType] & @Type"
                                         + " ORDER BY [Time] ASC";
                        reader = _dbHelper.ExecuteReader(sql, player.InternalID, 8, (int)type);
                    }
                }
                else
                {
                    const string sql = "SELECT * FROM [vMessage] WHERE "
                                     + "([SenderUri] = @Uri AND [ReceiverUri] = @Uri)"
                                     + " AND [MessageType] = [MessageType] & @Type"
                                     + " ORDER BY [Time] ASC";
                    reader = _dbHelper.ExecuteReader(sql, player.InternalID, (int)type);
                }

                messages = ParseMessage<TMessage>(reader);

                return messages;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns messages whose type bits lie within type, excluding Status 3, oldest first. It
        /// returns null on any error.
        /// </summary>
        public IList<TMessage> LoadMessages<TMessage>(MessageType type)
            where TMessage : IMessage
        {
            const string sql = "SELECT * FROM [vMessage] WHERE [MessageType] = [MessageType] & @Type "
                             + "AND [Status] <> 3 ORDER BY [Time] ASC";
            try
            {
                SQLiteDataReader reader = _dbHelper.ExecuteReader(sql, (int) type);
                return ParseMessage<TMessage>(reader);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns every message except those with Status 3, oldest first. It returns null on any
        /// error.
        /// </summary>
        public IList<TMessage> LoadMessages<TMessage>()
            where TMessage : IMessage
        {
            const string sql = "SELECT * FROM [vMessage] WHERE [Status] <> 3 ORDER BY [Time] ASC";
            try
            {
                SQLiteDataReader reader = _dbHelper.ExecuteReader(sql, null);
                return ParseMessage<TMessage>(reader);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Checks the MessageBody table by ID. A database error is logged and also returns false,
        /// so false does not prove the message is absent.
        /// </summary>
        public bool ExistMessage(IMessage msg)
        {
            try
            {
                const string sql = "SELECT COUNT(*) FROM [MessageBody] WHERE [ID] = @ID";
                return (_dbHelper.ExecuteScalar(sql, msg.ID) > 0);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return false;
            }
        }

        #endregion

        #region 辅助操作
        /// <summary>
        /// Escapes with '/' and wraps the text in '%' for a contains-style LIKE pattern. '/' is
        /// doubled first, so the escapes added for '%' and '_' are not doubled again. For example,
        /// "a_b" becomes "%a/_b%".
        /// </summary>
        private string ParseSearchString(string searchString)
        {
            string ret = searchString;

            ret = ret.Replace(@"/", @"//");
            ret = ret.Replace(@"%", @"/%");
            ret = ret.Replace(@"_", @"/_");

            return String.Format("%{0}%", ret);
        }

        /// <summary>
        /// Doubles single quotes and wraps the value in quotes; null is treated as empty and gives
        /// ''. For example, a'b becomes 'a''b'.
        /// </summary>
        private static string QuoteSqlString(string value)
        {
            return string.Format("'{0}'", (value ?? string.Empty).Replace("'", "''"));
        }

        #endregion

        #region IDispose 成员

        /// <summary>
        /// Closes the helper only when called with true. The finalizer passes false, so it never
        /// touches _dbHelper.
        /// </summary>
        protected void Dispose(bool disposed)
        {
            if (disposed) Close();
        }

        public void Dispose()
        {
            Dispose(true);
            // The helper is already released, so the finalizer has nothing left to do and is
            // suppressed.
            GC.SuppressFinalize(this);
        }

        ~DbManager()
        {
            Dispose(false);
        }

        #endregion
    }
}
