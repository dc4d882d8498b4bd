/*
 * Conversation for V3 dialogs: Close waits while message responses are pending, and Dispose
 * releases the dialogs and leaves the manager.
 */
namespace WelreTia
{
	public class ConversationV3 : Conversation
	{
        internal ConversationV3(User owner) : base(owner) { }
        internal ConversationV3(User owner, long? callId) : base(owner, callId) { }

        #region public override void Close()
        public override void Close()
        {
            // With responses still pending, Close only sets WaitingClose. Otherwise it clears
            // stranger identity fields and shared contents, disposing only when DisposeWhenClose
            // is set; a current dialog that is not a DialogV3 goes straight to Dispose.
            DialogV3 dlg = this.CurrentDialog as DialogV3;

            if (dlg == null)
            {
                this.Dispose();
                return;
            }

            dlg.MsgManager.SetNextNewLine();
            if (dlg.WaitingMessageResponseCount > 0)
            {
                dlg.WaitingClose = true;
            }
            else
            {
                if (dlg is DialogXeno)
                {
                    (dlg as DialogXeno).Source = string.Empty;
                    (dlg as DialogXeno).SourceNickname = string.Empty;
                    (dlg as DialogXeno).MyNickname = string.Empty;
                }
                dlg.ShareContents.Clear();

                if (dlg.DisposeWhenClose)
                {
                    Dispose();
                }
            }
        }
        #endregion

        #region 去除关闭时放数据到池子
        public override void Dispose()
        {
            // The _isDisposed flag turns repeat calls into no-ops, so the removal and the Closed
            // event happen once.
            if (_isDisposed) return;
            _isDisposed = true;

            for (int i = Dialogs.Count - 1; i >= 0; i--)
            {
                Dialogs[i].Dispose();
            }

            Dialogs.Clear();

            this.Owner.ConversationManager.RemoveConversation(this);

            RaiseClosed();

            
        }
        #endregion
    }
}
