/*
 * Declares saving and loading message history per contact, deleting it by contact URI or by
 * MessageType, and a HistoryDeleted event.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;


using WelreTia;

namespace Zenmevio.Client.Pc
{
  public interface IMessageHistoryManager
  {
    event EventHandler HistoryDeleted;
    void ShowMessageHistory(IWin32Window owner, string contactInternalId, bool blnShowOrHide);
    /// <summary>
    /// The caller picks the concrete message type, which must implement IMessage, and count caps
    /// how many recent messages are asked for.
    /// </summary>
    IList<TMessage> LoadRecentMessages<TMessage>(Contact contact, int count) where TMessage : IMessage;
    IList<TMessage> LoadRecentDirectMessages<TMessage>(Contact contact, int count) where TMessage : IMessage;
    bool SaveMessage(IMessage msg);
    void AsyncDeleteMessageHistory(params string[] contactUris);
    void DeleteMessageHistory(params string[] contactUris);
    void DeleteMessageHistory(MessageType type);
    bool ClearMessageHistory(IWin32Window owner);
  }
}
