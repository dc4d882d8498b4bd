/*
 * Keeps a user's chat history in an SQLite database through the _dbHelper inherited from
 * DbManager. Saving writes the players, the message body and one row per receiver inside one
 * transaction, under a lock. Every read builds a WHERE clause over the vMessage view together with
 * a matching array of parameter values. Paging counts distinct message IDs and then loads a window
 * of IDs ordered by time.
 */
using System;
using System.Collections.Generic;
using WelreTia.DataBase;
using Zenmevio.Client.Utils;

namespace WelreTia.History
{
    /// <summary>
    /// The message history of one user in an SQLite file: a Player table (Uri, Name, Type), one
    /// MessageBody row per message and one Message row per receiver, joined by the vMessage view
    /// that DbManager reads. Deleting, clearing and the plain loads come from DbManager; saving,
    /// paging and searching are here. Page index 0 is the newest page.
    /// </summary>
    public class HistoryManager : DbManager, IHistoryManager
    {
        /// <summary>
        /// Each page holds 20 messages, not 20 rows: a message sent to several receivers counts
        /// once.
        /// </summary>
        private const int PageSize = 20;

        /// <summary>
        /// Four tables and views built on first use. Message has its primary key on (MessageID,
        /// ReceiverUri), so one body has at most one row per receiver. vPlayerRef counts how often
        /// each player is a sender or a receiver.
        /// </summary>
        private static readonly string[] Schema = new string[]
        {
            "CREATE TABLE IF NOT EXISTS [Player] ([Uri] TEXT PRIMARY KEY, [Name] TEXT, [Type] INTEGER NOT NULL)",
            "CREATE TABLE IF NOT EXISTS [MessageBody] ([ID] TEXT PRIMARY KEY, [SenderUri] TEXT NOT NULL, [Body] TEXT, "
                + "[MessageType] INTEGER NOT NULL, [Time] DATETIME NOT NULL, [Extend] TEXT)",
            "CREATE TABLE IF NOT EXISTS [Message] ([MessageID] TEXT NOT NULL, [ReceiverUri] TEXT NOT NULL, "
                + "[Status] INTEGER NOT NULL, PRIMARY KEY ([MessageID], [ReceiverUri]))",
            "CREATE VIEW IF NOT EXISTS [vMessage] AS SELECT b.[ID] AS [ID], b.[Time] AS [Time], b.[SenderUri] AS [SenderUri], "
                + "s.[Name] AS [SenderName], s.[Type] AS [SenderType], b.[Body] AS [Body], b.[MessageType] AS [MessageType], "
                + "b.[Extend] AS [Extend], m.[ReceiverUri] AS [ReceiverUri], r.[Name] AS [ReceiverName], "
                + "r.[Type] AS [ReceiverType], m.[Status] AS [Status] FROM [MessageBody] b "
                + "JOIN [Message] m ON m.[MessageID] = b.[ID] JOIN [Player] s ON s.[Uri] = b.[SenderUri] "
                + "JOIN [Player] r ON r.[Uri] = m.[ReceiverUri]",
            "CREATE VIEW IF NOT EXISTS [vPlayerRef] AS SELECT p.[Uri] AS [Uri], "
                + "(SELECT COUNT(*) FROM [MessageBody] b WHERE b.[SenderUri] = p.[Uri]) "
                + "+ (SELECT COUNT(*) FROM [Message] m WHERE m.[ReceiverUri] = p.[Uri]) AS [RefCount] FROM [Player] p"
        };

        /// <summary>
        /// Kept only to be returned by DataSourceString and Password.
        /// </summary>
        private readonly string _dataSourceString;
        private readonly string _password;
        // messages are saved from the network threads; writes go one at a time
        private readonly object _writeLock = new object();

        /// <summary>
        /// Opens the history file (it is made with its tables when new). When the file cannot be
        /// opened the failure is logged and every later call fails.
        /// </summary>
        public HistoryManager(User currentUser, string dataSourceString, string password)
            : base(currentUser)
        {
            _dataSourceString = dataSourceString;
            _password = password;
            // The schema runs only when Open succeeds and CheckDB reports false. Every statement
            // uses IF NOT EXISTS, so running it again changes nothing.
            try
            {
                if (Open(dataSourceString, password) && !CheckDB())
                {
                    foreach (string sql in Schema)
                    {
                        _dbHelper.ExecuteNonQuery(sql, null);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the object is built even when no
                // database is open.
                ClientLogger.WriteException(ex);
            }
        }

        public int MessagesPerPage
        {
            get { return PageSize; }
        }

        public string DataSourceString
        {
            get { return _dataSourceString; }
        }

        public string Password
        {
            get { return _password; }
        }

        #region 保存

        /// <summary>
        /// Stores the message with its sender and receivers (their names are brought up to date).
        /// A message whose ID is already stored is not stored again.
        /// </summary>
        public bool SaveMessage(IMessage msg)
        {
            // A null list makes SavePlayer use INSERT OR REPLACE, so the stored names and types
            // are overwritten with the message's.
            List<Player> players = null;
            return Save(msg, ref players);
        }

        /// <summary>
        /// As SaveMessage, for an import: players already in the list are taken as stored, players
        /// not stored yet are added (a stored name is kept), and the list grows with them.
        /// </summary>
        public bool SaveHistoryMessage(IMessage msg, ref List<Player> players)
        {
            if (players == null)
            {
                // A non-null list switches SavePlayer to the import rule. The caller keeps the
                // list between calls, so each player is written at most once per import.
                players = new List<Player>();
            }
            return Save(msg, ref players);
        }

        private bool Save(IMessage msg, ref List<Player> known)
        {
            // Every write runs under _writeLock, so two threads never interleave their
            // transactions on the shared helper.
            lock (_writeLock)
            {
                return DoSave(msg, known);
            }
        }

        private bool DoSave(IMessage msg, List<Player> known)
        {
            try
            {
                // A message with no ID gets a new GUID, which is written back into msg and skips
                // the duplicate check. A given ID that ExistMessage finds stored returns false
                // before any transaction starts.
                if (string.IsNullOrEmpty(msg.ID))
                {
                    msg.ID = Guid.NewGuid().ToString();
                }
                else if (ExistMessage(msg))
                {
                    return false;
                }

                // All of the inserts below commit together; any exception rolls them all back.
                _dbHelper.JoinTransaction();
                SavePlayer(msg.Sender, known);
                foreach (Player receiver in msg.Receivers)
                {
                    SavePlayer(receiver, known);
                }
                // The sender is stored by its InternalID, which is the Uri that the Player table
                // and the view join on.
                _dbHelper.ExecuteNonQuery("INSERT INTO [MessageBody] ([ID], [SenderUri], [Body], [MessageType], [Time], [Extend]) "
                    + "VALUES (@ID, @SenderUri, @Body, @MessageType, @Time, @Extend)",
                    msg.ID, msg.Sender.InternalID, msg.Body, (int)msg.Type, msg.Time, msg.Extend);
                foreach (Player receiver in msg.Receivers)
                {
                    // Because of INSERT OR REPLACE, a receiver that appears twice in the list
                    // leaves one row, which holds the last status.
                    _dbHelper.ExecuteNonQuery("INSERT OR REPLACE INTO [Message] ([MessageID], [ReceiverUri], [Status]) "
                        + "VALUES (@MessageID, @ReceiverUri, @Status)", msg.ID, receiver.InternalID, (int)receiver.Status);
                }
                _dbHelper.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                if (_dbHelper != null)
                {
                    // On failure the result is false, the same as for a duplicate, so the return
                    // value cannot tell the two apart.
                    _dbHelper.RollbackTransaction();
                }
                return false;
            }
        }

        private void SavePlayer(Player player, List<Player> known)
        {
            // Without a list, the row is replaced and its name and type are updated.
            if (known == null)
            {
                _dbHelper.ExecuteNonQuery("INSERT OR REPLACE INTO [Player] ([Uri], [Name], [Type]) VALUES (@Uri, @Name, @Type)",
                    player.InternalID, player.Name, (int)player.Type);
            }
            else if (!known.Contains(player))
            {
                _dbHelper.ExecuteNonQuery("INSERT OR IGNORE INTO [Player] ([Uri], [Name], [Type]) VALUES (@Uri, @Name, @Type)",
                    player.InternalID, player.Name, (int)player.Type);
                known.Add(player);
            }
        }

        /// <summary>
        /// Renames a player, or moves its messages to another URI (merging into that player when
        /// it is stored already).
        /// </summary>
        public void UpdatePlayer(Player oldPlayer, Player newPlayer)
        {
            lock (_writeLock)
            {
                DoUpdatePlayer(oldPlayer, newPlayer);
            }
        }

        private void DoUpdatePlayer(Player oldPlayer, Player newPlayer)
        {
            try
            {
                _dbHelper.JoinTransaction();
                // When the Uri changes, the new player row is made if missing, and both the sender
                // and the receiver references are moved. UPDATE OR REPLACE deletes an existing row
                // for the new Uri when a message already had both players as receivers, so the
                // (MessageID, ReceiverUri) key stays unique. Then DeletePlayer removes the old
                // player.
                if (oldPlayer.InternalID != newPlayer.InternalID)
                {
                    _dbHelper.ExecuteNonQuery("INSERT OR IGNORE INTO [Player] ([Uri], [Name], [Type]) VALUES (@Uri, @Name, @Type)",
                        newPlayer.InternalID, newPlayer.Name, (int)newPlayer.Type);
                    _dbHelper.ExecuteNonQuery("UPDATE [MessageBody] SET [SenderUri] = @NewUri WHERE [SenderUri] = @OldUri",
                        newPlayer.InternalID, oldPlayer.InternalID);
                    _dbHelper.ExecuteNonQuery("UPDATE OR REPLACE [Message] SET [ReceiverUri] = @NewUri WHERE [ReceiverUri] = @OldUri",
                        newPlayer.InternalID, oldPlayer.InternalID);
                    DeletePlayer(oldPlayer);
                }
                // This runs in both cases, so a merge overwrites the target's stored name and type
                // with those of newPlayer.
                _dbHelper.ExecuteNonQuery("UPDATE [Player] SET [Name] = @Name, [Type] = @Type WHERE [Uri] = @Uri",
                    newPlayer.Name, (int)newPlayer.Type, newPlayer.InternalID);
                _dbHelper.CommitTransaction();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                if (_dbHelper != null)
                {
                    _dbHelper.RollbackTransaction();
                }
            }
        }

        #endregion

        #region 读取

        public IList<Player> LoadDirectNotePlayer()
        {
            return LoadPlayer(PlayerType.DirectNote);
        }

        public IList<TMessage> LoadMessages<TMessage>(Player player, MessageType type, int page, out int msgCount)
            where TMessage : IMessage
        {
            object[] values;
            string where = PlayerCondition(player, type, out values);
            return LoadPage<TMessage>(where, values, page, out msgCount);
        }

        public IList<TMessage> LoadMessages<TMessage>(MessageType type, int page, out int msgCount)
            where TMessage : IMessage
        {
            // "[MessageType] = [MessageType] & @Type" keeps rows whose type bits all lie in the
            // mask. With mask 3, type 2 matches (2 & 3 = 2), but type 4 does not (4 & 3 = 0). Rows
            // with Status 3 are left out.
            return LoadPage<TMessage>("[MessageType] = [MessageType] & @Type AND [Status] <> 3",
                new object[] { (int)type }, page, out msgCount);
        }

        public IList<TMessage> LoadMessages<TMessage>(MessageType type, MessageStatus status)
            where TMessage : IMessage
        {
            // Not paged: every matching row comes back, oldest first.
            return LoadWhere<TMessage>("[MessageType] = [MessageType] & @Type AND [Status] = @Status",
                new object[] { (int)type, (int)status });
        }

        /// <summary>
        /// The newest count messages with the player, newest first (the chat windows print them
        /// from the last item back).
        /// </summary>
        public IList<TMessage> LoadRecentMessages<TMessage>(Player player, int count)
            where TMessage : IMessage
        {
            object[] values;
            string where = PlayerCondition(player, MessageType.All, out values);
            // LoadIds returns the window oldest first, with skip 0 as the newest messages.
            // Reversing it gives newest first.
            List<TMessage> recent = new List<TMessage>(LoadIds<TMessage>(where, values, count, 0));
            recent.Reverse();
            return recent;
        }

        public int LoadMessagesCount(Player player)
        {
            object[] values;
            string where = PlayerCondition(player, MessageType.All, out values);
            return Count(where, values);
        }

        public int LoadMessagesCount(MessageType type)
        {
            // The count is of distinct message IDs, so it matches the paging of LoadMessages(type,
            // page).
            return Count("[MessageType] = [MessageType] & @Type AND [Status] <> 3", new object[] { (int)type });
        }

        /// <summary>
        /// The page (counted from the newest) that holds the message, in the history with the
        /// other party of the message: its receiver when the current user or a group is involved
        /// as receiver, else its sender.
        /// </summary>
        public IList<TMessage> LoadMessages<TMessage>(IMessage message, out Player selectPlayer, out int currentPage, out int msgCount)
            where TMessage : IMessage
        {
            // The sender is the default. The first receiver that is a group is taken instead, and
            // so is the first receiver of any message the current user sent.
            selectPlayer = message.Sender;
            foreach (Player receiver in message.Receivers)
            {
                if (receiver.Type == PlayerType.Group
                    || (CurrentPlayer != null && message.Sender.InternalID == CurrentPlayer.InternalID))
                {
                    selectPlayer = receiver;
                    break;
                }
            }
            object[] values;
            string where = PlayerCondition(selectPlayer, MessageType.All, out values);
            object[] newerValues = new object[values.Length + 1];
            values.CopyTo(newerValues, 0);
            newerValues[values.Length] = message.Time;
            // Messages with the same time do not count as newer. With 45 newer messages, 45 / 20 =
            // 2, so the message is on page 2.
            int newer = Count(where + " AND [Time] > @MessageTime", newerValues);
            currentPage = newer / PageSize;
            return LoadPage<TMessage>(where, values, currentPage, out msgCount);
        }

        #endregion

        #region 搜索

        public IList<TMessage> SearchMessages<TMessage>(PlayerType playerType, string searchString, int page, out int msgCount)
            where TMessage : IMessage
        {
            // Matches messages in which either the sender or the receiver has the given player
            // type, and whose body contains the text.
            return LoadPage<TMessage>("([SenderType] = @PlayerType OR [ReceiverType] = @PlayerType) AND [Status] <> 3 AND "
                + BodyLike, new object[] { (int)playerType, LikePattern(searchString) }, page, out msgCount);
        }

        public IList<TMessage> SearchMessages<TMessage>(MessageType messageType, string searchString, int page, out int msgCount)
            where TMessage : IMessage
        {
            return LoadPage<TMessage>("[MessageType] = [MessageType] & @Type AND [Status] <> 3 AND " + BodyLike,
                new object[] { (int)messageType, LikePattern(searchString) }, page, out msgCount);
        }

        public IList<TMessage> SearchMessages<TMessage>(string uri, PlayerType type, string searchString, int page, out int msgCount)
            where TMessage : IMessage
        {
            object[] values;
            // A Player is built from the Uri and type alone, because PlayerCondition reads only
            // InternalID and Type.
            string where = PlayerCondition(new Player(uri, null, type), MessageType.All, out values);
            object[] searchValues = new object[values.Length + 1];
            values.CopyTo(searchValues, 0);
            // The pattern goes after the condition's values, in the same order as the parameters
            // appear in the combined SQL.
            searchValues[values.Length] = LikePattern(searchString);
            return LoadPage<TMessage>(where + " AND " + BodyLike, searchValues, page, out msgCount);
        }

        private const string BodyLike = "[Body] LIKE @Search ESCAPE '/'";

        /// <summary>'/' escapes the LIKE wildcards, as DbManager.ParseSearchString does.</summary>
        private static string LikePattern(string searchString)
        {
            // "/" is doubled first, so the escapes added after it are not doubled again. "50%_a/b"
            // becomes "50/%/_a//b", which is then wrapped as "%50/%/_a//b%". A null search string
            // gives "%%", which matches every body.
            string ret = (searchString ?? string.Empty).Replace("/", "//").Replace("%", "/%").Replace("_", "/_");
            return "%" + ret + "%";
        }

        #endregion

        #region 辅助

        /// <summary>
        /// The messages with a player, as DbManager.LoadMessages selects them: rows addressed to a
        /// group; either direction with another contact (leaving out group rows); or the current
        /// user's notes to self.
        /// </summary>
        private string PlayerCondition(Player player, MessageType type, out object[] values)
        {
            // Three cases: another player who is a group, another player who is a contact, and the
            // current user, which means notes to self. A null CurrentPlayer always takes one of
            // the first two cases.
            if (CurrentPlayer == null || player.InternalID != CurrentPlayer.InternalID)
            {
                if (player.Type == PlayerType.Group)
                {
                    values = new object[] { player.InternalID, (int)player.Type, (int)type };
                    return "[ReceiverUri] = @Uri AND [ReceiverType] = @PlayerType AND [MessageType] = [MessageType] & @Type AND [Status] <> 3";
                }
                values = new object[] { player.InternalID, (int)PlayerType.Group, (int)type };
                // Messages in either direction, except rows whose receiver is a group, so that a
                // contact's group messages stay out of this history.
                return "([SenderUri] = @Uri OR [ReceiverUri] = @Uri) AND [ReceiverType] <> @PlayerType AND [MessageType] = [MessageType] & @Type";
            }
            values = new object[] { player.InternalID, (int)type };
            // The current user as both sender and receiver.
            return "([SenderUri] = @Uri AND [ReceiverUri] = @Uri) AND [MessageType] = [MessageType] & @Type";
        }

        private int Count(string where, object[] values)
        {
            // DISTINCT is needed because vMessage has one row per receiver, and a message with 3
            // receivers would otherwise count 3 times.
            return _dbHelper.ExecuteScalar("SELECT COUNT(DISTINCT [ID]) FROM [vMessage] WHERE " + where, values);
        }

        private IList<TMessage> LoadPage<TMessage>(string where, object[] values, int page, out int msgCount)
            where TMessage : IMessage
        {
            // Set first, so the out value is 0 if Count throws.
            msgCount = 0;
            try
            {
                msgCount = Count(where, values);
                // A negative page is treated as 0. Page 2 skips 2 * 20 = 40 messages.
                return LoadIds<TMessage>(where, values, PageSize, Math.Max(page, 0) * PageSize);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return new List<TMessage>();
            }
        }

        /// <summary>
        /// count messages, skipping the newest skip ones, oldest first; one message spans as many
        /// vMessage rows as it has receivers.
        /// </summary>
        private IList<TMessage> LoadIds<TMessage>(string where, object[] values, int count, int skip)
            where TMessage : IMessage
        {
            object[] pageValues = new object[values.Length + 2];
            values.CopyTo(pageValues, 0);
            // Count and skip go after the condition's values, following the order in which @Count
            // and @Skip appear after the condition in the SQL.
            pageValues[values.Length] = count;
            pageValues[values.Length + 1] = skip;
            // The inner query ranks IDs by their newest time and takes the window. The outer query
            // then loads every receiver row of those IDs, oldest first. With count 20 and skip 20,
            // it returns the 21st to the 40th newest messages.
            string sql = "SELECT * FROM [vMessage] WHERE [ID] IN (SELECT [ID] FROM [vMessage] WHERE " + where
                + " GROUP BY [ID] ORDER BY MAX([Time]) DESC LIMIT @Count OFFSET @Skip) ORDER BY [Time] ASC";
            return ParseMessage<TMessage>(_dbHelper.ExecuteReader(sql, pageValues));
        }

        private IList<TMessage> LoadWhere<TMessage>(string where, object[] values)
            where TMessage : IMessage
        {
            try
            {
                // Errors give an empty list, as in LoadPage.
                return ParseMessage<TMessage>(_dbHelper.ExecuteReader("SELECT * FROM [vMessage] WHERE " + where + " ORDER BY [Time] ASC", values));
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return new List<TMessage>();
            }
        }

        #endregion
    }
}
