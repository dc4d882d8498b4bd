/*
 * Declares the conversation contract: starting normal, stranger, MMS and direct SMS conversations,
 * sending files, scheduling SMS, managing custom emotions, and changing the backgrounds of
 * conversation windows. Every method takes an owner window for any window it opens, except those
 * that change sounds or backgrounds.
 */
using System.Collections.Generic;
using WelreTia;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 会话管理器接口
    /// </summary>
    public interface IConversationManager
    {
        /// <summary>
        /// contactUris is a params array, so the overload below has to place its bool before the
        /// URIs.
        /// </summary>
        void StartConversation(IWin32Window owner, ConversationOperation operation, params string[] contactUris);
        void StartConversation(IWin32Window owner, ConversationOperation operation,bool showSelectContactsForm, params string[] contactUris);

        void StartStrangerConversation(IWin32Window owner,string uri);
        void StartStrangerConversation(IWin32Window owner, string uri, string source, string nickname);

        void StartMms(IWin32Window owner, bool fromTab, string urlParameters, params string[] contactUris);

        void SendFile(IWin32Window owner, string contactUri, params string[] filePaths);
        void SendFileToSelf(IWin32Window owner);
        void ShowScheduleSmsForm(IWin32Window owner);
        void ShowScheduleSmsWizard(IWin32Window owner);
        void ShowScheduleSmsWizard(IWin32Window owner, params string[] contactUris);
        void ShowCustomEmotionManageForm(IWin32Window owner);
        void AddToOwnerEmotion(IWin32Window owner, string shortCut, string name, string filePath); 
        void PlayMessageReceiveSource();
        /// <summary>
        /// The extra flag chooses whether the background change goes beyond the windows that are
        /// open now; the next method has no such flag.
        /// </summary>
        void ChangeAllConversationWindowBackground(string background, bool updateBackgroundForAll);
        void ChangeAllOpenConversationWindowBackground(string background );
        /// <summary>
        /// Three overloads: one contact with a mobile number, a map from contact to number for
        /// several recipients, or no preset recipients.
        /// </summary>
        void StartDirectSms(IWin32Window owner, Contact contact, string mobileNo);
        void StartDirectSms(IWin32Window owner, Dictionary<Contact, string> sendees);
        void StartDirectSms(IWin32Window owner);
    }
}
