/*
 * Base form for conversation windows that keeps the current user, the framework window and two
 * chat edit managers, and derives access to framework services and settings from those fields. The
 * accessors dereference _frameworkWnd and _currentUser directly, so both must be assigned before
 * any accessor is used. History context actions check for null input, then either pass the image
 * to SaveAsImage or hand a file path to the conversation manager. Their exceptions go to
 * HandleException. Scroll2End is meant for a using block: it records whether the view was at the
 * bottom when it was built and acts on that when disposed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Zenmevio.Client; 
using Zenmevio.Client.Pc.BizControls;
using WelreTia;
using Zenmevio.Utils;
using WelreTia.CustomEmotion;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 会话窗口的基类。
    /// </summary>
    public class BaseConversationWindow : XConversationForm
    {
        /// <summary>
        /// Source of custom emotion images for HistorySaveAsImage, looked up by emotion id.
        /// </summary>
        protected EmoticonRepository _emoticonRepository;
        protected IFrameworkWindow _frameworkWnd;
        protected User _currentUser;
        protected ChatEditCtrlManager _inputChatManager;
        /// <summary>
        /// Chat manager of the history pane; AddSetMessageHistoryLink appends its prompt and link
        /// here.
        /// </summary>
        protected ChatEditCtrlManager _historyChatManager;

        /// <summary>
        /// Paired with _windowStateBeforeHide so that HandleBossKey can restore the saved window
        /// state when the window is shown again.
        /// </summary>
        private bool _hiddenWhenReceivingNewMsg;
        private FormWindowState _windowStateBeforeHide;

        protected readonly Image _separateImage = ZenmevioResources.GetImage("Images.line.png");
        protected readonly int _richIdentity = 12;

        public BaseConversationWindow()
        {
        }

        /// <summary>
        /// 收到新消息时是否处于隐藏状态
        /// </summary>
        public bool HiddenWhenReceivingNewMsg
        {
            get { return _hiddenWhenReceivingNewMsg; }
            set { _hiddenWhenReceivingNewMsg = value; }
        }

        /// <summary>
        /// 隐藏前的窗口状态
        /// </summary>
        public FormWindowState WindowStateBeforeHide
        {
            get { return _windowStateBeforeHide; }
            set { _windowStateBeforeHide = value; }
        }

        protected User CurrentUser
        {
            get { return _currentUser; }
        }

        protected IConversationManager ConversationManager
        {
            get { return _frameworkWnd.ConversationManager; }
        }

        protected ICustomEmotionManager UserCustomEmotionManager
        {
            get { return CurrentUser.CustomEmotionManager; }
        }

        protected IUnifiedMessageBox UnifiedMessageBox
        {
            get { return _frameworkWnd.UnifiedMessageBox; }
        }

        protected IMessageHistoryManager MessageHistoryManager
        {
            get { return _frameworkWnd.MessageHistoryManager; }
        }

        protected IContactManager ContactManager
        {
            get { return _frameworkWnd.ContactManager; }
        }

        protected IIVRManager IVRManager
        {
            get { return _frameworkWnd.IVRManager; }
        }

        protected UserSetting UserSetting
        {
            // Reaches through _currentUser.Configuration, so this throws NullReferenceException
            // while _currentUser is unset.
            get { return _currentUser.Configuration.UserSetting; }
        }

        protected ConversationSetting UserConversationSetting
        {
            get { return UserSetting.ConversationSetting; }
        }

        protected SystemSetting SystemSetting
        {
            get { return _currentUser.Configuration.SystemSetting; }
        }

        protected SysConversationSetting SysConversationSetting
        {
            get { return SystemSetting.SysConversationSetting; }
        }

        protected SysSmsSetting SysSmsSetting
        {
            get { return SystemSetting.SysSmsSetting; }
        }

        /// <summary>
        /// Shared sink for the history actions: the exception is logged and not rethrown, so a
        /// failed menu action leaves the window running.
        /// </summary>
        protected void HandleException(Exception ex)
        {
            ClientLogger.WriteException(ex);
        }

        /// <summary>
        /// 将历史记录中的自定义表情另存为图片
        /// </summary>
        protected void HistorySaveAsImage(SaveFileDialog dlgSaveFile, CustomEmotion customEmotion)
        {
            try
            {
                if (customEmotion == null)
                {
                    return;
                }

                AmigoImage emotionImage = _emoticonRepository.GetEmotionImage(customEmotion.Id, true);
                // Both the wrapper and its Image are checked because either may be absent; in both
                // cases nothing is saved.
                if (emotionImage == null || emotionImage.Image == null)
                {
                    return;
                }

                // The emotion shortcut becomes the suggested file name; SaveAsImage strips
                // characters that are not allowed in file names.
                SaveAsImage(customEmotion.ShortCut, emotionImage.Image, dlgSaveFile);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// 将历史记录中的直接发送图片另存为
        /// </summary>
        protected void HistoryImageSaveAs(SaveFileDialog dlgSaveFile, DirectSendImage directSendImage)
        {
            try
            {
                if (directSendImage == null)
                {
                    return;
                }

                // The image id is used as the suggested file name.
                SaveAsImage(directSendImage.Id, directSendImage.Image, dlgSaveFile);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Presets the dialog, shows it modally and writes the image in the chosen format. It
        /// returns without any message on a null image or when the user cancels. Save failures are
        /// logged and shown in an error box, not thrown.
        /// </summary>
        private void SaveAsImage(string fileName, Image image, SaveFileDialog dlgSaveFile)
        {
            if (image == null)
            {
                return;
            }

            dlgSaveFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // The filter order fixes the indexes 1 = JPEG, 2 = PNG and 3 = GIF. Both the
            // preselection below and the save switch rely on these numbers.
            dlgSaveFile.Filter = "JPEG文件 (*.jpg;*.jpeg)|*.JPG|PNG文件 (*.png)|*.png|GIF文件 (*.gif)|*.gif";

            // Preselects the filter that matches the image's own encoding; for example a PNG gets
            // index 2. Any other format, such as BMP, falls back to JPEG.
            ImageFormat rawFormat = image.RawFormat;
            if (rawFormat.Guid == ImageFormat.Png.Guid)
            {
                dlgSaveFile.FilterIndex = 2;
            }
            else if (rawFormat.Guid == ImageFormat.Gif.Guid)
            {
                dlgSaveFile.FilterIndex = 3;
            }
            else
            {
                dlgSaveFile.FilterIndex = 1;
            }

            if (!string.IsNullOrEmpty(fileName))
            {
                // Removes every invalid file name character. A shortcut like "/:)" becomes ")",
                // and a name made only of invalid characters ends up as an empty suggestion.
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                {
                    fileName = fileName.Replace(invalidChar.ToString(), "");
                }
                dlgSaveFile.FileName = fileName;
            }

            if (dlgSaveFile.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // The format comes from the filter the user left selected, not from the typed
            // extension. "a.png" saved under the JPEG filter is written as JPEG data.
            ImageFormat saveFormat = ImageFormat.Jpeg;
            switch (dlgSaveFile.FilterIndex)
            {
                case 1:
                    saveFormat = ImageFormat.Jpeg;
                    break;
                case 2:
                    saveFormat = ImageFormat.Png;
                    break;
                case 3:
                    saveFormat = ImageFormat.Gif;
                    break;
            }

            try
            {
                image.Save(dlgSaveFile.FileName, saveFormat);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                this.UnifiedMessageBox.ShowError(this, Zenmevio.Client.Resource.StringTable.Conversation.MsgSaveImageFailed);
            }
        }

        /// <summary>
        /// 将历史记录中的自定义表情添加到我的表情
        /// </summary>
        protected void HistoryAddToCustomEmotion(CustomEmotion customEmotion)
        {
            try
            {
                if (customEmotion == null)
                {
                    return;
                }

                // The received-emotion path is tried first, then the owner's own emotion path. If
                // neither file exists, an empty path is passed on.
                string imagePath = UserCustomEmotionManager.GetReceivedCustomEmotionImagePath(customEmotion.Id);
                if (!File.Exists(imagePath))
                {
                    imagePath = UserCustomEmotionManager.GetOwnerEmotionImagePath(customEmotion.Id);
                    if (!File.Exists(imagePath))
                    {
                        imagePath = string.Empty;
                    }
                }

                ConversationManager.AddToOwnerEmotion(this, customEmotion.ShortCut, customEmotion.Name, imagePath);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// 将历史记录中的直接发送图片添加到我的表情
        /// </summary>
        protected void HistoryImageAddToCustomEmotion(DirectSendImage directSendImage)
        {
            try
            {
                if (directSendImage == null)
                {
                    return;
                }

                // Writes the image to its FilePath first if that file does not exist yet, so that
                // the added emotion points at a real file.
                string imagePath = directSendImage.FilePath;
                if (!File.Exists(imagePath))
                {
                    directSendImage.Save(imagePath);
                }

                // Direct-send images have no shortcut or name, so both are passed as empty
                // strings.
                ConversationManager.AddToOwnerEmotion(this, string.Empty, string.Empty, imagePath);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// 在历史记录中添加设置保存历史记录的链接
        /// </summary>
        protected void AddSetMessageHistoryLink()
        {
            try
            {
                OleKey key = OleKeyManager.NewKey();
                // The link is inserted at the current Length, right after this prompt. AppendCRLF
                // then ends the line so that later history text starts on its own line.
                _historyChatManager.AddRichTextString("您未设置保存历史记录。",
                    new Font("宋体", 10.5f, FontStyle.Regular), Color.DimGray);
                _historyChatManager.InsertLink(_historyChatManager.Length, key, "点击此处设置保存历史记录… ", "SETHISTORY");
                _historyChatManager.AppendCRLF();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected static string EncodeString(string source)
        {
            return Zenmevio.Utils.StringHelper.EncodString(source);
        }

        protected static string DecodString(string source)
        {
            return Zenmevio.Utils.StringHelper.DecodString(source);
        }

        /// <summary>
        /// Visibility follows BossKey.Hidden. ShowInTaskbar is only ever switched on here, never
        /// off. When the window is unhidden and the flag was set, the saved state is restored. For
        /// example, with Hidden false and the flag set, the window becomes visible and returns to
        /// WindowStateBeforeHide.
        /// </summary>
        protected override void HandleBossKey()
        {
            if (!this.ShowInTaskbar)
            {
                this.ShowInTaskbar = !BossKey.Hidden;
            }

            this.Visible = !BossKey.Hidden;

            if (_hiddenWhenReceivingNewMsg && !BossKey.Hidden)
            {
                this.WindowState = WindowStateBeforeHide;
            }
        }
    }

    /// <summary>
    /// Wrap code that appends chat content in a using block with this helper. If the view was at
    /// the bottom beforehand, it follows the new content; otherwise the scroll position is kept.
    /// </summary>
    internal class Scroll2End : IDisposable
    {
        public Scroll2End(ChatEditCtrlManager manager, vscroll_widget2 vScroll)
        {
            this._manager = manager;
            this._vScroll = vScroll;

            // Captured at construction, before the caller changes the content, so it reflects
            // where the user was before the append.
            this._alreadyScroll2End = vScroll.AlreadyScroll2End;
        }

        public Scroll2End(ChatEditCtrlManager manager, vscroll_widget2 vScroll,
            bool flickerScroll2EndButton)
            : this(manager, vScroll)
        {
            this._flickerScroll2EndButton = flickerScroll2EndButton;
        }

        #region IDisposable 成员

        public void Dispose()
        {
            // At the bottom the view scrolls to the end. Otherwise the user's position is left
            // alone, and the scroll-to-end button only flickers if that is enabled.
            if (this._alreadyScroll2End)
            {
                _manager.ScrollToEnd();
            }
            else if (this._flickerScroll2EndButton)
            {
                _vScroll.FlickerScroll2EndButton();
            }
        }

        #endregion

        private ChatEditCtrlManager _manager;
        private vscroll_widget2 _vScroll;
        private bool _alreadyScroll2End;
        /// <summary>
        /// Defaults to true, so the two-argument constructor flickers the button when the view was
        /// not at the bottom.
        /// </summary>
        private bool _flickerScroll2EndButton = true;
    }
}
