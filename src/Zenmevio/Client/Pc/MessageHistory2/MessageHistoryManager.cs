/*
 * Wraps the current user's history store for the rest of the client. Every call looks the store up
 * again through the account manager and does nothing, returns false or returns an empty list while
 * it is null. Deletions raise HistoryDeleted only when the store reports success.
 * ShowMessageHistory keeps at most one history form open by closing the previous one before
 * opening another.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using WelreTia;
using WelreTia.History;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// The framework window's message history over the signed-in user's store
    /// (User.HistoryManager): it saves and loads messages through it, deletes history and shows
    /// the history manager form (one at a time).
    /// </summary>
    public class MessageHistoryManager : IMessageHistoryManager
    {
        private readonly IFrameworkWindow _framework;
        /// <summary>
        /// The open history form, or null once it has closed; replaced each time ShowMessageHistory
        /// runs.
        /// </summary>
        private HistoryManageForm _form;

        public event EventHandler HistoryDeleted;

        public MessageHistoryManager(IFrameworkWindow framework)
        {
            _framework = framework;
        }

        private User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// The signed-in user's history store; null before the user's folders are known.
        /// </summary>
        private IHistoryManager History
        {
            get
            {
                User user = CurrentUser;
                return user == null ? null : user.HistoryManager;
            }
        }

        public void ShowMessageHistory(IWin32Window owner, string contactInternalId, bool blnShowOrHide)
        {
            if (History == null)
            {
                return;
            }
            // Any open form is closed first, so a second request replaces the window instead of
            // adding one.
            if (_form != null && !_form.IsDisposed)
            {
                _form.Close();
            }
            _form = new HistoryManageForm(_framework, contactInternalId, blnShowOrHide);
            _form.FormClosed += delegate(object sender, FormClosedEventArgs e)
            {
                // Compares with the current field, so a form that closes after being replaced
                // cannot clear the reference to its successor.
                if (sender == _form)
                {
                    _form = null;
                }
            };
            _form.Show(owner);
            // Activate brings the new form to the front even when the owner had focus.
            _form.Activate();
        }

        public IList<TMessage> LoadRecentMessages<TMessage>(Contact contact, int count) where TMessage : IMessage
        {
            return LoadRecent<TMessage>(contact, PlayerType.Contact, count);
        }

        public IList<TMessage> LoadRecentDirectMessages<TMessage>(Contact contact, int count) where TMessage : IMessage
        {
            return LoadRecent<TMessage>(contact, PlayerType.DirectNote, count);
        }

        private IList<TMessage> LoadRecent<TMessage>(Contact contact, PlayerType type, int count) where TMessage : IMessage
        {
            IHistoryManager history = History;
            // A null contact, or a count of zero or less, yields an empty list without calling the
            // store.
            if (history == null || contact == null || count <= 0)
            {
                return new List<TMessage>();
            }
            // PlayerType picks which history is read: Contact from LoadRecentMessages, DirectNote
            // from LoadRecentDirectMessages.
            Player player = new Player(contact.InternalId, contact.PersonalInfo.DisplayName, type);
            return history.LoadRecentMessages<TMessage>(player, count);
        }

        /// <summary>
        /// Keeps the message unless the user has turned off saving the history on this computer.
        /// </summary>
        public bool SaveMessage(IMessage msg)
        {
            IHistoryManager history = History;
            // Any of the three guards returns false without reaching the store; after that, the
            // result comes from the store.
            if (history == null || msg == null || !CurrentUser.Configuration.UserSetting.ConversationSetting.SaveMessages)
            {
                return false;
            }
            return history.SaveMessage(msg);
        }

        public void AsyncDeleteMessageHistory(params string[] contactUris)
        {
            // The deletion runs on a thread-pool thread and exceptions are logged there, since an
            // unhandled exception on a pool thread ends the process; OnHistoryDeleted is also
            // reached on that thread.
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    DeleteMessageHistory(contactUris);
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
            });
        }

        /// <summary>
        /// Deletes every message exchanged with the given players (their internal ids).
        /// </summary>
        public void DeleteMessageHistory(params string[] contactUris)
        {
            IHistoryManager history = History;
            if (history == null || contactUris == null || contactUris.Length == 0)
            {
                return;
            }
            // MessageType.All removes every kind of message for the listed ids.
            if (history.DeleteMessage(MessageType.All, contactUris))
            {
                OnHistoryDeleted();
            }
        }

        public void DeleteMessageHistory(MessageType type)
        {
            IHistoryManager history = History;
            if (history != null && history.ClearMessage(type))
            {
                OnHistoryDeleted();
            }
        }

        public bool ClearMessageHistory(IWin32Window owner)
        {
            IHistoryManager history = History;
            if (history == null)
            {
                return false;
            }
            // Nothing is cleared unless the user answers Yes; true means confirmed and cleared.
            if (_framework.UnifiedMessageBox.ShowConfirmation(owner, "确定要删除本机保存的全部聊天记录吗？") != DialogResult.Yes)
            {
                return false;
            }
            if (!history.ClearMessage(MessageType.All))
            {
                return false;
            }
            OnHistoryDeleted();
            return true;
        }

        private void OnHistoryDeleted()
        {
            FuncDispatcher.OnEventHandler(this, HistoryDeleted, EventArgs.Empty);
        }
    }
}
