/*
 * Runs message history operations against a real User whose persistent manager is a proxy stub:
 * every call is logged in _calls, any PersistentDelegate argument is handed an empty section
 * element, and get_BaseDirForHistory returns a fresh temp folder, so History.db lands there. Stub
 * builds a proxy for any interface from one answer function, and the constructor chains a
 * framework window to an account manager to this user with it. Chat fills the history with 25
 * alternating lines with _bob and one with _carol. The tests then page, search, delete, export to
 * text or a database file and import back, and check the navigation tree. Dispose closes the
 * history before removing the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using WelreTia;
using WelreTia.History;
using Xunit;
using Zenmevio.Client;
using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.MessageHistory2;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The message history jobs on a User's own history database, the file its
    /// persistent manager's history folder names, through the program's history classes.
    /// </summary>
    public class HistoryJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder and its own
        /// database.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "history-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Each entry reads "Name(arg,arg)", so a test can assert that an exact call with exact
        /// arguments was made.
        /// </summary>
        readonly List<string> _calls = new List<string>();
        readonly User _user;
        readonly IFrameworkWindow _framework;
        readonly Player _me = new Player("700001", "Alice", PlayerType.User);
        readonly Player _bob = new Player("700002", "Bob", PlayerType.Contact);
        readonly Player _carol = new Player("700003", "Carol", PlayerType.Contact);
        /// <summary>
        /// Every message time is this base plus a minute offset, so ordering by time follows the
        /// minute numbers.
        /// </summary>
        static readonly DateTime Start = new DateTime(2026, 12, 13, 9, 0, 0);

        public HistoryJobTests()
        {
            Directory.CreateDirectory(_dir);
            _user = new User(Stub<IPersistentManager>(delegate(string name, object[] args)
            {
                // Convert.ToString turns a null argument into an empty string, so logging never
                // throws on one.
                _calls.Add(name + "(" + string.Join(",", args.Select(a => Convert.ToString(a)).ToArray()) + ")");
                // a load or save gets an empty section, as from a new installation
                PersistentDelegate section = args.OfType<PersistentDelegate>().FirstOrDefault();
                if (section != null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml("<section/>");
                    section(doc.DocumentElement);
                }
                // Only the history folder gets a value; every other member, void ones included,
                // gets null.
                return name == "get_BaseDirForHistory" ? _dir : null;
            }));
            IUserAccountManager accounts = Stub<IUserAccountManager>((name, args) => name == "get_CurrentUser" ? _user : null);
            _framework = Stub<IFrameworkWindow>((name, args) => name == "get_AccountManager" ? accounts : null);
        }

        public void Dispose()
        {
            ((IDisposable)_user.HistoryManager).Dispose();
            // The history manager is disposed first so that its open database no longer holds
            // History.db when the folder is deleted recursively.
            Directory.Delete(_dir, true);
        }

        /// <summary>An interface whose calls go to answer (member name, arguments).</summary>
        internal static T Stub<T>(Func<string, object[], object> answer)
        {
            // Every call on the returned T, property getters included as get_Name, arrives at
            // StubProxy.Invoke.
            return (T)new StubProxy(typeof(T), answer).GetTransparentProxy();
        }

        class StubProxy : RealProxy
        {
            readonly Func<string, object[], object> _answer;
            public StubProxy(Type type, Func<string, object[], object> answer) : base(type) { _answer = answer; }
            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                // The answer's result becomes the return value, with no out arguments (null, 0)
                // and the caller's call context passed back.
                return new ReturnMessage(_answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>A chat line as Message.SaveMessage keeps it: sender, body, the receiver.</summary>
        static InstantMessage Im(string id, Player from, Player to, int minute, string body)
        {
            // The receiver is copied into a new Player with status Successed, leaving the given
            // player unchanged.
            InstantMessage m = new InstantMessage(id, from, body, MessageType.IM, new Player(to.InternalID, to.Name, to.Type, MessageStatus.Successed));
            m.Time = Start.AddMinutes(minute);
            return m;
        }

        void Chat()
        {
            // Even i is sent by _me and odd i by _bob, with ids b0 to b24 at minute i; only b8's
            // body also holds "50% off", for the search test.
            for (int i = 0; i < 25; i++)
            {
                _user.HistoryManager.SaveMessage(i % 2 == 0 ? Im("b" + i, _me, _bob, i, "to bob " + i + (i == 8 ? " 50% off" : "")) : Im("b" + i, _bob, _me, i, "from bob " + i));
            }
            // At minute 30, after every line to _bob.
            _user.HistoryManager.SaveMessage(Im("c1", _me, _carol, 30, "hi carol"));
        }

        [Fact]
        public void First_sign_in_moves_the_folders_and_the_manager_lists_pages_and_searches()
        {
            // Setting InternalId moves the user's folders through TransferToInternalID, from 0 to
            // the new id, which the call log proves.
            _user.InternalId = "700001";
            Assert.Contains("TransferToInternalID(0,700001)", _calls);
            Chat();
            Assert.True(File.Exists(Path.Combine(_dir, "History.db")));

            // LoadPlayer lists _me as well, so its id is filtered out, leaving the two contacts in
            // that order.
            Assert.Equal(new[] { "700002", "700003" }, _user.HistoryManager.LoadPlayer().Select(p => p.InternalID).Where(id => id != "700001").ToArray());
            int count;
            // Page 0 holds 20 of the 25 lines while count reports all 25; page 1 holds the other 5
            // and begins with the oldest line, "to bob 0", so page 0 is the newest 20.
            Assert.Equal(20, _user.HistoryManager.LoadMessages<MessageView>(_bob, MessageType.All, 0, out count).Count);
            Assert.Equal(25, count);
            Assert.Equal("to bob 0", _user.HistoryManager.LoadMessages<MessageView>(_bob, MessageType.All, 1, out count)[0].Body);
            // Only b8's body contains "50%", so Single holds.
            Assert.Equal("b8", _user.HistoryManager.SearchMessages<MessageView>(MessageType.All, "50%", 0, out count).Single().ID);

            // the navigation tree takes its four start nodes, System last, with no direct-SMS node
            UserNavigateTreeControl tree = new UserNavigateTreeControl();
            tree.MeIFrameworkWindow = _framework;
            Dictionary<string, TreeNode> nodes = new Dictionary<string, TreeNode>();
            foreach (string key in new[] { "Me", "ContactNode", "GroupNode", "DirectNoteNode", "System" })
            {
                nodes[key] = new TreeNode(key);
            }
            tree.AddTreeNode(nodes);
            // The TreeView is searched among the control's children and their children, two levels
            // deep.
            TreeView view = tree.Controls.OfType<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.OfType<Control>())).OfType<TreeView>().First();
            Assert.Equal(new[] { "Me", "ContactNode", "GroupNode", "System" }, view.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
        }

        [Fact]
        public void The_player_tree_loads_when_a_direct_note_is_kept_without_the_direct_sms_service()
        {
            _user.InternalId = "700001";
            // A tel: player of type DirectNote, so the history now holds a direct-note player.
            _user.HistoryManager.SaveMessage(Im("d1", _me, new Player("tel:13900000009", "", PlayerType.DirectNote), 31, "a note"));
            Dictionary<string, TreeNode> loaded = null;
            PlayerTreeNode players = new PlayerTreeNode(_framework, null);
            players.LoadFinish += nodes => loaded = (Dictionary<string, TreeNode>)nodes;
            players.InitializePlayerList(null);
            // loaded is set by LoadFinish, so this proves the event is raised before
            // InitializePlayerList returns.
            Assert.NotNull(loaded);
            Assert.Equal(new[] { "Me", "ContactNode", "GroupNode", "System" }, loaded.Keys.ToArray());
        }

        [Fact]
        public void A_chat_opens_with_the_newest_lines_first_as_the_chat_window_prints_them_back()
        {
            Chat();
            // The three newest lines, minutes 24, 23 and 22, come newest first.
            IList<InstantMessage> recent = _user.HistoryManager.LoadRecentMessages<InstantMessage>(_bob, 3);
            Assert.Equal(new[] { "to bob 24", "from bob 23", "to bob 22" }, recent.Select(m => m.Body).ToArray());
        }

        [Fact]
        public void Deleting_a_buddys_history_keeps_the_others_and_system_messages_are_hidden()
        {
            Chat();
            // This system-sender line keeps the IM type from Im, so the type-based delete below
            // does not count it.
            _user.HistoryManager.SaveMessage(Im("s1", new Player("sys", "系统", PlayerType.System), _me, 40, "notice"));
            MessageHistoryManager manager = new MessageHistoryManager(_framework);
            // Deleting by the second contact's id empties his history while the third contact's
            // one line stays.
            manager.DeleteMessageHistory("700002");
            int count;
            Assert.Empty(_user.HistoryManager.LoadMessages<MessageView>(_bob, MessageType.All, 0, out count));
            Assert.Single(_user.HistoryManager.LoadMessages<MessageView>(_carol, MessageType.All, 0, out count));

            InstantMessage system = Im("s2", new Player("sys", "系统", PlayerType.System), _me, 41, "notice 2");
            system.Type = MessageType.System;
            _user.HistoryManager.SaveMessage(system);
            // Deleting by type leaves no System message, with s2 saved as that type just before.
            manager.DeleteMessageHistory(MessageType.System);
            Assert.Equal(0, _user.HistoryManager.LoadMessagesCount(MessageType.System));
        }

        /// <summary>The export or import class the wizard runs, on this user, until its file shows.</summary>
        object Run(string className, object param, Func<bool> done)
        {
            // The job class is found by name in the assembly that holds MessageHistoryManager and
            // built with the user as its only constructor argument.
            Type type = typeof(MessageHistoryManager).Assembly.GetType("Zenmevio.Client.Pc.MessageHistory2." + className);
            object job = Activator.CreateInstance(type, _user);
            // the job runs on a pool thread: it ends (Completed) before the test closes the history
            ManualResetEvent completed = new ManualResetEvent(false);
            type.GetEvent("Completed").AddEventHandler(job, new EventHandler((s, e) => completed.Set()));
            type.GetMethod("Execute").Invoke(job, new[] { param });
            // The result of the ten-second wait is ignored, so a job that never completes falls
            // through to the polling below.
            completed.WaitOne(10000);
            // Polls done up to 100 times at 100 ms, about ten seconds, and returns even if it
            // never holds, leaving the asserts to fail.
            for (int i = 0; i < 100 && !done(); i++)
            {
                Thread.Sleep(100);
            }
            return job;
        }

        [Fact]
        public void A_buddy_picked_for_the_text_export_gets_a_file_of_his_lines()
        {
            Chat();
            // an SMS as SMSManager keeps it (no Extend), and a file received and one sent as the
            // share contents keep them: the wording in the body, the file's path in Extend
            InstantMessage sms = Im("m1", _me, _bob, 26, "an sms to bob");
            sms.Type = MessageType.ForceSMS;
            InstantMessage received = Im("m2", _bob, _me, 27, "您接收了{0}");
            received.Type = MessageType.ImFile;
            received.Extend = "/tmp/in.txt";
            InstantMessage sent = Im("m3", _me, _bob, 28, "您发送了{0}");
            sent.Type = MessageType.ImFile;
            sent.Extend = "/tmp/out.txt";
            foreach (InstantMessage m in new[] { sms, received, sent })
            {
                _user.HistoryManager.SaveMessage(m);
            }
            string folder = Path.Combine(_dir, "export");
            ExportParameter param = new ExportParameter();
            param.Type = ExportType.Text;
            param.Context = ExportContext.Part;
            param.ExportPath = folder;
            // as the export wizard's contact tree makes it
            param.Players.Add(new Player("700002", "Bob", PlayerType.Contact));
            // Bob.txt is searched in all subfolders of the export folder.
            Func<string> bobFile = () => Directory.Exists(folder) ? Directory.GetFiles(folder, "Bob.txt", SearchOption.AllDirectories).FirstOrDefault() : null;
            Run("ExportTxt", param, () => bobFile() != null && new FileInfo(bobFile()).Length > 0);

            string[] lines = File.ReadAllLines(bobFile());
            // 25 chat lines plus the three added, oldest first: index 25 is the SMS, and in the
            // file lines the body's {0} is filled with the Extend path.
            Assert.Equal(28, lines.Length);
            Assert.Contains("to bob 0", lines[0]);
            Assert.Contains("from bob 1", lines[1]);
            Assert.EndsWith("说： an sms to bob", lines[25]);
            Assert.EndsWith("说： 您接收了/tmp/in.txt", lines[26]);
            Assert.EndsWith("说： 您发送了/tmp/out.txt", lines[27]);
        }

        [Fact]
        public void An_exported_database_is_imported_back_after_deleting()
        {
            Chat();
            string file = Path.Combine(_dir, "export.fdb");
            ExportParameter export = new ExportParameter();
            export.Type = ExportType.Database;
            export.Context = ExportContext.All;
            export.ExportPath = file;
            // Run returns as soon as the file exists; the half-second pause gives the export more
            // time before rows are deleted.
            Run("ExportDb", export, () => File.Exists(file));
            Thread.Sleep(500);

            // Both contacts' histories are removed, so the import must bring both back.
            new MessageHistoryManager(_framework).DeleteMessageHistory("700002", "700003");
            Assert.Equal(0, _user.HistoryManager.LoadMessagesCount(_bob));

            ImportParameter import = new ImportParameter();
            import.ImportPath = file;
            // Waits until the third contact's single line is back, then checks all 25 lines of the
            // second.
            Run("ImportDb", import, () => _user.HistoryManager.LoadMessagesCount(_carol) == 1);
            Assert.Equal(25, _user.HistoryManager.LoadMessagesCount(_bob));
            Assert.Equal(1, _user.HistoryManager.LoadMessagesCount(_carol));
        }

        [Fact]
        public void Another_accounts_database_is_refused_and_the_history_kept()
        {
            _user.InternalId = "700001";
            Chat();
            byte[] header = new byte[16];
            using (FileStream history = new FileStream(Path.Combine(_dir, "History.db"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                history.Read(header, 0, 16);
            }
            // The first 16 bytes are not the standard SQLite header, so History.db is not stored
            // as a plain SQLite file.
            Assert.NotEqual("SQLite format 3\0", System.Text.Encoding.ASCII.GetString(header));

            // bob's export: his history, keyed with his internal id
            string file = Path.Combine(_dir, "bob.fdb");
            // A separate database written under the second contact's id; the using block closes it
            // before the import opens it.
            using (HistoryManager bobs = new HistoryManager(null, file, "700002"))
            {
                bobs.SaveMessage(Im("x1", _bob, _carol, 50, "bob to carol"));
            }
            ImportParameter import = new ImportParameter();
            import.ImportPath = file;
            Type type = typeof(MessageHistoryManager).Assembly.GetType("Zenmevio.Client.Pc.MessageHistory2.ImportDb");
            object job = Activator.CreateInstance(type, _user);
            string failure = null;
            ManualResetEvent failed = new ManualResetEvent(false);
            type.GetEvent("Failed").AddEventHandler(job, new EventHandler<MessageIEErrorEventArgs>((s, e) => { failure = e.Message; failed.Set(); }));
            type.GetMethod("Execute").Invoke(job, new object[] { import });
            // Failed must be raised within ten seconds, with its message captured for the next
            // assert.
            Assert.True(failed.WaitOne(10000));
            Assert.Equal("数据库文件读取失败。", failure);
            // The refused import leaves both existing histories as they were.
            Assert.Equal(1, _user.HistoryManager.LoadMessagesCount(_carol));
            Assert.Equal(25, _user.HistoryManager.LoadMessagesCount(_bob));
        }

        [Fact]
        public void With_saving_turned_off_a_new_line_is_not_kept_and_on_again_it_is()
        {
            MessageHistoryManager manager = new MessageHistoryManager(_framework);
            // This setting comes from the user's configuration, read from the empty section the
            // stub hands out.
            ConversationSetting setting = _user.Configuration.UserSetting.ConversationSetting;
            setting.SaveMessages = false;
            // With saving off, SaveMessage returns false and stores nothing, so only "kept" is
            // found afterwards.
            Assert.False(manager.SaveMessage(Im("x1", _me, _bob, 1, "not kept")));
            setting.SaveMessages = true;
            Assert.True(manager.SaveMessage(Im("x2", _me, _bob, 2, "kept")));
            Assert.Equal(new[] { "kept" }, _user.HistoryManager.LoadRecentMessages<InstantMessage>(_bob, 5).Select(m => m.Body).ToArray());
        }
    }
}
