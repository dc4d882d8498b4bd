/*
 * Lets the user pick, save and share a chat background for a conversation window, and draws that
 * background behind the history and input boxes. A toolbar click builds a
 * ConversationBackgroundForm once, places it above the button and routes its buttons to handlers.
 * Those handlers apply and save the image for the current contact, apply it to every open window,
 * or send a share request over the dialog. Drawing goes through AlphaBackgroundImage, which
 * rebuilds pnlBottom's background when the path, window size or splitter position changes; the
 * resize hooks pause the splitter handler during a resize. Share requests made while the dialog is
 * still opening wait in _shareBackgrounds until a status handler sends them, and incoming share
 * actions add or remove link buttons tracked in _mapLinkButton2ShareBackground.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Zenmevio.Client.Resource;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.WndlessControls;

namespace Zenmevio.Client.Pc
{
    public partial class ConversationWindow : BaseConversationWindow
    {
        #region 变量

        private const string SaveHistoryAgree = "SaveHistoryAgree";
        private const string SaveHistoryRefuse = "SaveHistoryRefuse";
        private const int idleCount = 10;
        /// <summary>
        /// Whether the history view was scrolled to the end when a resize began. OnResizeEnd
        /// scrolls back to the end only when this is true, so a user reading older lines keeps
        /// their place.
        /// </summary>
        private bool isScroll2End;
        /// <summary>
        /// Set by SetBackgroundImage when the background path changes while the window is
        /// minimized.
        /// </summary>
        private bool changeBkgndImageOnMinimized;
        private bool isScroll2EndBeforeWindowStateChanged;
        private bool isShowedVScrollBarBeforeWindowStateChanged;
        private bool isScroll2EndBeforeSplitterMoving;
        protected bool _forceToCloseWindow;
        private bool formClosing;
        private Icon _icon;
        private WelreTia.Conversation _curConversation;
        private string _uri;
        private string _moibleNo;
        private AsyncBizOperation _op;
        private Dictionary<OleKey, ShareContent> _dicShareContent;
        private Dictionary<OleKey, ShareContent> _dicLinkButtonShareContent;
        private Dictionary<OleKey, OleKey> _dicLinkButtonSaveHistory;
        private bool _activated;
        private string _myUri;
        private List<Contact> _hasEventContacts;
        private WndlessPortrait picOwner;
        private WndlessFolder _folderNavigator;
        private UrlOperateFrm _urloperatefrm;
        private listbox_widget_t<buddylistbox_item<string>> _lstContacts;
        private buddylist_drawer<string> _buddy_list_drawer;
        private bool _firstActivate;
        private UrlReportfrm _frmUrlReprot;
        private object _syncObjTempImageFile;
        protected bool _showFileType;
        private string _DisplayName;
        private string _DisplaySources;
        private string tipInfo;
        private WndlessScorePictureBox _scoreBox;
        private ImageButton _btnSwitchShow;
        private Panel pnlOwnerPortraitToolBar;
        private bool isScroll2EndBeforeNavSetup;
        private bool isShowedVScrollBarBeforeNavSetup;
        private bool _duringCapture = false;
        private int idleIndex = 0;
        private DateTime? _lastSendNudgeTime = null;

        private IAdBar _adBar;

        private ReportFrm frm;
        private UrlReportfrm frmReportUrl;
        private DirectSmsVerification _verificationForm;

        private bool _isXenoConversationWindow;

        private DataObject _SMSDataObject;
        private DataObject _MMSDataObject;
        private ContextMenuStrip menutsSendMMS;
        private List<Contact> _mmsReceivers;
        private string _mmsHTML;
        private ToolStripMenuItem miSendMMS;
        private ToolStripMenuItem miMMSEditor;

        private IContainer components;
        private Panel pnlBottom;
        private Panel pnlTop;
        private Panel pnlRight;
        private ContactInfoControl picContact;
        private Zenmevio.Client.Pc.BizControls.Conversation.IMSplitContainer scMain;
        private Zenmevio.Client.Pc.BizControls.Conversation.SendMessageButton btnSend;
        private IMToolstrip tsSendMessage;
        private menu_widget menuSetFont;
        private ToolStripMenuItem tsSetUnifiedFont;
        private ToolStripButton tsbEmoticons;
        private menu_widget menuSendType;
        private ToolStripMenuItem tsSendEnter;
        private ToolStripMenuItem tsSendCtrlEnter;
        private ChatRichTextBox rtfInput;
        private menu_widget menuHistoryChat;
        private ToolStripMenuItem tsHistoryChatSelectAll;
        private ToolStripMenuItem tsHistoryChatCopy;
        private menu_widget menuInputChat;
        private ToolStripMenuItem tsInputChatUndo;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem tsInputChatCopy;
        private ToolStripMenuItem tsInputChatPaste;
        private ToolStripMenuItem tsInputChatCut;
        private ToolStripMenuItem tsInputChatDelete;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem tsInputChatSelectALl;
        private SaveFileDialog saveFileDialog;
        private OpenFileDialog openImageFileDialog;
        private FontDialog fontDialog;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem menuSendFileDirect;
        private ToolStripMenuItem menuSendFileToMobile;
        private menu_widget menuBlockUsers;
        private menu_widget menuSendFile;
        private menu_widget menuReportBadUrl;
        private menu_widget mainMenuOperate;
        private ToolStripMenuItem tsOperationInvite;
        private ToolStripSeparator toolStripSeparator4;
        private menu_radioitem tsOperationSendMessage;
        private menu_radioitem tsOperationSendSMS;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem tsOperationIVR;
        private ToolStripMenuItem tsOperationSendFile;
        private ToolStripMenuItem tsOperationMessageHistory;
        private ToolStripMenuItem tsOperationContactInfo;
        private ToolStripMenuItem tsOperationBlock;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem tsOperationClose;
        private menu_widget mainMenuTools;
        private ToolStripMenuItem tsToolsFront;
        private ToolStripMenuItem tsToolsOptions;
        private ToolStripMenuItem tsInputChangeFont;
        private menu_widget mainMenuHelp;
        private ToolStripMenuItem tsMainHelpTopic;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem tsMainHelpAbout;
        private XConversationTip lblTooltip;
        private Panel panel1;
        private ChatRichTextBox rtfHistory;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripSeparator toolStripSeparator9;
        private HtmlLabel lblSMSSendInfo;
        private Panel pnlForWhiteBackground;
        private Panel pnlContainer;
        private ToolStripMenuItem miOperate;
        private ToolStripMenuItem miEdit;
        private ToolStripMenuItem miTools;
        private ToolStripMenuItem miHelp;
        private Panel pnlCenter;
        private Panel pnlNav;
        private IMToolstrip tsMain;
        private ToolStripButton tsInvite;
        private ToolStripButton tsIVR;
        private ToolStripSplitButton tsSendFile;
        private ToolStripDropDownButton tsBlock;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripDropDownButton tsHistory;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripButton tsSendSMS;
        private ToolStripButton tsGameHall;
        private Panel pnlSendTypeImage;
        private PictureBox picSendTypeImage;
        private Panel pnlImageOwner;
        private menu_widget menuContctOperate;
        private ToolStripMenuItem tsSaveContactPortrait;
        private ToolStripMenuItem tsUserContactPortrait;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem tsOpenMobileToContact;
        private ToolStripMenuItem tsBlockContact;
        private ToolStripMenuItem tsViewContactDetail;
        private ToolStripSeparator tsInviteOperater;
        private ToolStripMenuItem tsInviteContactOpenFetion;
        private ToolStripMenuItem tsStartTwoConversation;
        private ToolStripMenuItem tsAddToFriend;
        private menu_widget menuCaptureScreen;
        private ToolStripSeparator tsHistorySeparator;
        private ToolStripSeparator tsHistorySeparator2;
        private ToolStripMenuItem tsHistoryChatSendToMe;
        private ToolStripMenuItem tsHistoryAddToCustomEmotion;
        private ToolStripMenuItem tsHistorySaveAsImage;
        private ToolStripButton tsSendNudge;
        private ToolStripSplitButton tsFont;
        private vscroll_widget2 historyVScrollBar;
        private vscroll_widget2 inputVScrollBar;
        private ToolStripButton tsChangBackground;
        private ToolStripButton tsSdPicture;
        private ToolStripSplitButton tsCaptureScreenITB;
        private menu_widget menuCaptureScreenITB;
        private ToolStripMenuItem tsCaptureScreenMinFormITB;
        private ToolStripMenuItem tsCaptureScreenDirectITB;
        private ToolStripButton tsAddFriend;
        private ToolStripSplitButton tsbBlock;
        private menu_widget menuAddBlock;
        private ToolStripMenuItem tsMenuAddBlock;
        private ToolStripMenuItem tsMenuRefuseBlock;
        private ToolStripMenuItem tsMenuRefuseGroupBlock;
        private Panel plShowToolStrip;
        private PictureBox pictShowToolStrip;
        private Panel pnlShowRight;
        private PictureBox pictShowRight;
        private ToolStripMenuItem tsChangePortrait;
        private ToolStripSplitButton tsReport;
        private ToolStripMenuItem MenuReportContact;
        private ToolStripMenuItem ReportBadUrl;
        private ToolStripButton tsSendMMS;
        private Panel pnlUserFetionShow;
        private Panel pnlContactFetionShow;
        private DisplayEmoticons _displayEmotions;
        private UserInfoShowControl _userFetionShow;
        private ContactInfoShowControl _contactFetionShow;
        /// <summary>
        /// Gate for AlphaBackgroundImage: while this is false, background drawing returns at once
        /// and leaves pnlBottom untouched.
        /// </summary>
        private bool _loadFetionShowStart;

        #endregion

        #region 更换会话背景

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool DestroyWindow(IntPtr hWnd);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern uint GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern bool EnumThreadWindows(int threadId, EnumThreadProc pfnEnum, IntPtr lParam);

        /// <summary>
        /// 更换背景界面
        /// </summary>
        private ConversationBackgroundForm bkForm;
        /// <summary>
        /// 绘制工作区域
        /// </summary>
        private System.Drawing.Rectangle _workAreaRectangle;

        private void tsChangBackground_Click(object sender, EventArgs e)
        {
            try
            {
                // The form is created and wired only once and then reused. bkForm_FormClosed sets
                // the field back to null, so the next click builds a fresh instance instead of
                // touching a disposed one.
                if (bkForm == null)
                {
                    bkForm = new ConversationBackgroundForm();
                    bkForm.Size = new System.Drawing.Size(338, 170);
                    bkForm.AddShareBackgroundBtnClick(bkForm_OnBtnShareCurrentBackgroundClick);
                    bkForm.AddBackgroundForAllBtnClick(bkForm_OnBtnShareBackgroundForAllClick);
                    bkForm.AddBackgroundImageSelectedChanged(bkForm_OnSetBackgroundImage);
                    bkForm.AddSetupBtnClick(bkForm_OnBtnSetupClick);
                    bkForm.FormClosed += new FormClosedEventHandler(bkForm_FormClosed);
                    bkForm.Activated += new EventHandler(bkForm_Activated);
                }

                // The picker opens on the image this window actually uses: the shared path for a
                // group dialog, otherwise the path saved for the current contact.
                string bkImgPath = string.Empty;
                if (CurrentConversation != null && CurrentConversation.CurrentDialog != null
                    && CurrentConversation.CurrentDialog.IsMultiConversation)
                {
                    bkImgPath = _currBkgndImgFullPath;//群聊共享背景以_currBkgndImgFullPath 为准
                }
                else
                {
                    bkImgPath = LookupBackgroundImagePath(GetCurrentContact());//查找当前联系人的背景
                }
                bkForm.SetSelectedResource(bkImgPath, true);
                //在指定位置显示，使用父窗口的坐标
                System.Drawing.Point screenPt = tsSendMessage.PointToScreen(tsChangBackground.Bounds.Location);
                // Moves the point to the bottom edge of the button, so the working area is taken
                // from the screen directly below it.
                screenPt.Y = screenPt.Y + tsChangBackground.Bounds.Height;
                // Picks the working area of the screen the button lies on.
                _workAreaRectangle = Screen.GetWorkingArea(screenPt);
                // Keeps the popup's right edge inside the working area of that screen.
                if (screenPt.X + bkForm.Width > _workAreaRectangle.Right)
                {
                    screenPt.X = (_workAreaRectangle.Right) - bkForm.Width;
                }
                // Lifts the popup by the button height plus the form height, so the form's bottom
                // edge sits on the button's top edge. Example: a button top at Y 600 with height
                // 24 and a form height of 170 gives 624 - 194 = 430, so the form spans 430 to 600.
                // With X 900, a width of 338 and a working area ending at 1024, the clamp above
                // moves X to 686.
                screenPt.Y -= (tsChangBackground.Bounds.Height + bkForm.Height);
                
                bkForm.Location = screenPt;

                bkForm.ShowWithActive();
            }
            catch (Exception ex)
            {
                // A failure while building or placing the picker is only logged, and the click
                // then has no visible effect.
                ClientLogger.WriteException(ex);
            }
        }
        /// <summary>
        /// Runs each time the picker gains focus, so its buttons follow the window's current state.
        /// The state may have changed since the picker was built, for example if the conversation
        /// became a group or the background changed.
        /// </summary>
        private void bkForm_Activated(object sender, EventArgs e)
        {
            // A window counts as single-session only when it is neither a group conversation nor
            // the Xeno variant.
            bool isSingleSession = (!IsMultiConversation && !IsXenoConversationWindow);
            bkForm.EnableBackgroundFloatButton(isSingleSession);
            //默认背景不支持共享，其余仅单人会话支持共享
            bkForm.EnableShareFunctionLink((string.IsNullOrEmpty(_currBkgndImgFullPath) || _currBkgndImgFullPath == " ") ? false : isSingleSession);
        }

        private void bkForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Drops the reference so that the next toolbar click creates a new form.
            bkForm = null;
        }

        private void bkForm_OnSetBackgroundImage(object sender, EventArgs e)
        {
            // Applies the picked image to this window and saves it for the contact. The picker is
            // then hidden, not closed, so the same instance can be shown again.
            SetBackgroundAndSaveConfig(bkForm.GetShareImagePath());
            bkForm.Hide();
        }

        /// <summary>
        /// Prepares the window for a background image. It hooks drawing to activation and splitter
        /// moves and sets the transparency of both rich text boxes. It also makes pnlBottom and
        /// every nested Panel double-buffered and transparent, so the image drawn on pnlBottom
        /// shows through. Each call adds another subscription of the two handlers.
        /// </summary>
        private void SetBackgroundTransparent(bool transparent)
        {
            this.Activated += ConversationWindowBackground_Activated;
            this.scMain.SplitterMoved += scMain_SplitterMoved2;
            rtfHistory.Transparent = transparent;
            rtfInput.Transparent = transparent;

            ControlHelper.SetDoubleBuffered(pnlBottom);
            SetSubPanelTransparent(pnlBottom.Controls);
            // Stretch makes the bitmap, which is already built at pnlBottom's size, fill the panel
            // exactly.
            pnlBottom.BackgroundImageLayout = ImageLayout.Stretch;
        }

        void ConversationWindowBackground_Activated(object sender, EventArgs e)
        {
            // Draws the background lazily, only while pnlBottom has no image. Earlier attempts may
            // have returned early at the _loadFetionShowStart gate, and once an image exists,
            // later activations skip the redraw.
            if (this.pnlBottom.BackgroundImage == null)
            {
                AlphaBackgroundImage();
            }
        }
        protected override void OnResizeBegin(EventArgs e)
        {
            // Records the starting size and scroll state. OnResizeEnd uses them to decide whether
            // to redraw and whether to scroll back to the end.
            sizeBeforeReSize = this.Size;
            isScroll2End = this.historyVScrollBar.AlreadyScroll2End;

            // Unhooks the splitter handler so splitter moves caused by the resize do not rebuild
            // the background bitmap at every step; OnResizeEnd draws once instead.
            this.scMain.SplitterMoved -= scMain_SplitterMoved2;
        }

        protected override void OnResizeEnd(EventArgs e)
        {
            // Redraws only when the size really changed, so a drag that only moves the window
            // costs no bitmap work.
            if (sizeBeforeReSize != this.Size)
            {
                AlphaBackgroundImage();
            }
            // Subscribes again after the draw. OnResizeBegin removed this handler, so each resize
            // cycle leaves exactly one subscription.
            this.scMain.SplitterMoved += scMain_SplitterMoved2;

            // Repaints the history box over the freshly built background.
            this.rtfHistory.Invalidate();

            if (isScroll2End)
            {
                this.historyVScrollBar.Scroll2End();
            }
        }

        void scMain_SplitterMoved2(object sender, EventArgs e)
        {
            // Redraws because the two alpha regions follow the split panels, whose bounds change
            // with the splitter.
            AlphaBackgroundImage();
        }

        /// <summary>
        /// Builds pnlBottom's background. It loads the image named by _currBkgndImgFullPath and
        /// stretches it to the panel size. It then passes the rectangles of both split panels to
        /// DrawHelper.AlphaRegionOfImage with an alpha of 120. An empty path or an image that fails
        /// to load clears the background; a panel with zero width or height leaves the current
        /// image as it is.
        /// </summary>
        private void AlphaBackgroundImage()
        {           
            //增加首次加载富媒体后再使用的判断
            if(!_loadFetionShowStart ){ return; }

            if (!string.IsNullOrEmpty(_currBkgndImgFullPath))
            {
                if (this.pnlBottom.Width > 0 && this.pnlBottom.Height > 0)
                {
                    Image rawBkImage = GetBackgroundImage(_currBkgndImgFullPath);
                    if (rawBkImage != null)
                    {
                        // The raw image is stretched into a bitmap of the panel's size, so the
                        // result always matches pnlBottom pixel for pixel.
                        Bitmap bkRaw = new Bitmap(this.pnlBottom.Width, this.pnlBottom.Height);
                        using (Graphics g = Graphics.FromImage(bkRaw))
                        {
                            g.DrawImage(rawBkImage, new Rectangle(0, 0, bkRaw.Width, bkRaw.Height));
                        }
                        // GetBackgroundImage returned a new Bitmap owned here, so it is disposed
                        // once it has been drawn into bkRaw.
                        rawBkImage.Dispose();
                        // Each panel origin is mapped to screen coordinates and then into
                        // pnlBottom's client space. The size shrinks by one pixel in each
                        // direction, so a 400x300 panel gives a 399x299 rectangle.
                        Rectangle leftRectInScreen = new Rectangle(this.pnlBottom.PointToClient(scMain.Panel1.PointToScreen(new Point(0, 0))), Size.Subtract(scMain.Panel1.Size, new Size(1, 1)));
                        Rectangle rightRectInScreen = new Rectangle(this.pnlBottom.PointToClient(scMain.Panel2.PointToScreen(new Point(0, 0))), Size.Subtract(scMain.Panel2.Size, new Size(1, 1)));
                        // The expression evaluates to 30600 / 255.0 + 0.5 = 120.5, and the byte
                        // cast truncates it to 120.
                        bkRaw = DrawHelper.AlphaRegionOfImage(bkRaw, new Rectangle[] { leftRectInScreen, rightRectInScreen }, (byte)(255 * 120 / 255.0+0.5)); //原alpha值WPF:0.47采取120：0-255转0-1再转0-255

                        // The old image is disposed only after the new one is assigned, so the
                        // panel never paints with a disposed image.
                        Image bk = this.pnlBottom.BackgroundImage;

                        this.pnlBottom.BackgroundImage = bkRaw;

                        if (bk != null)
                            bk.Dispose();
                    }
                    else
                    {
                        // The image could not be loaded, so the background is removed instead of
                        // leaving a stale one.
                        this.pnlBottom.BackgroundImage = null;
                    }
                }
            }
            else
            {
                this.pnlBottom.BackgroundImage = null;
            }
        }

        private void SetSubPanelTransparent(Control.ControlCollection cc)
        {
            // Walks the whole control tree below the collection. Only Panels are changed, but
            // every control is searched, so panels nested inside non-panel controls are reached
            // too.
            foreach (Control c in cc)
            {
                Panel p = c as Panel;
                if (p != null)
                {
                    ControlHelper.SetDoubleBuffered(p);
                    p.BackColor = System.Drawing.Color.Transparent;
                }
                SetSubPanelTransparent(c.Controls);
            }
        }

        /// <summary>
        /// 设置背景
        /// </summary>
        public void SetBackgroundImage(string bkgrdImgPath)
        {
            // Does nothing when the path is unchanged, which avoids a full redraw on repeated
            // calls, including the one from SetBackgroundAndSaveConfig.
            if (_currBkgndImgFullPath != bkgrdImgPath)
            {
                if (this.WindowState == FormWindowState.Minimized) changeBkgndImageOnMinimized = true;
                _currBkgndImgFullPath = bkgrdImgPath;
                // An empty string and a single space both mean no background, so the text boxes
                // become opaque; any other path makes them transparent.
                rtfInput.Transparent = !(string.IsNullOrEmpty(bkgrdImgPath) || bkgrdImgPath == " ");
                rtfHistory.Transparent = !(string.IsNullOrEmpty(bkgrdImgPath) || bkgrdImgPath == " ");
                this.AlphaBackgroundImage();
            }
        }

        /// <summary>
        /// Applies a background and saves it for the current contact in one step. An unchanged path
        /// skips both, so no config write happens.
        /// </summary>
        public void SetBackgroundAndSaveConfig(string background)
        {
            if (_currBkgndImgFullPath != background)
            {
                SetBackgroundImage(background);

                Contact c = this.GetCurrentContact();
                if (c != null)
                {
                    // An empty path is saved as a single space, which SetBackgroundImage and
                    // bkForm_Activated also treat as the default background.
                    c.SharedBackgroundImagePath = string.IsNullOrEmpty(_currBkgndImgFullPath) ? " " : _currBkgndImgFullPath;

                    // The config write happens after the contact field is updated. Without a
                    // current contact, the change stays in this window only.
                    CurrentUser.ContactList.UpdateContactBackgroundConfig();
                }
            }
        }

        /// <summary>
        /// The argument is used as a manifest resource name in the executing assembly, so only
        /// embedded images load. A missing resource, a metafile or any load error returns null.
        /// </summary>
        private System.Drawing.Image GetBackgroundImage(string imageName)
        {
            try
            {
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                Stream s = asm.GetManifestResourceStream(imageName);
                Image image = null;
                if (s != null)
                {
                    // Both the stream and the decoded image are disposed when the block ends. new
                    // Bitmap copies the pixels first, so the returned bitmap does not depend on
                    // the closed stream.
                    using (s)
                    using (image = Image.FromStream(s))
                    {
                        // WMF and EMF metafiles are rejected and fall through to return null.
                        if (image.RawFormat != System.Drawing.Imaging.ImageFormat.Wmf &&
                        image.RawFormat != System.Drawing.Imaging.ImageFormat.Emf)
                        {
                            return new Bitmap(image);
                        }
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        private void bkForm_OnBtnShareCurrentBackgroundClick(object sender, EventArgs e)
        {
            // Applies the selected image to this window without saving it to the contact's config,
            // hides the picker, then starts a share request for the same path.
            string shareBkgndPath = this.bkForm.GetShareImagePath();
            SetBackgroundImage(shareBkgndPath);
            this.bkForm.Hide();
            //分享背景
            StartShareBackground(shareBkgndPath);

        }

        private void bkForm_OnBtnShareBackgroundForAllClick(object sender, EventArgs e)
        {
            try
            {
                string shareBkgndPath = _currBkgndImgFullPath;
                //如果是群聊的话，以当前背景图片为准；否则用设置的背景图片
                if (!IsMultiConversation)
                {
                    shareBkgndPath = this.bkForm.GetShareImagePath();
                }
                // Every open conversation window receives the path. Errors go to HandleException,
                // and the finally block hides the picker either way.
                ConversationManager.ChangeAllOpenConversationWindowBackground(shareBkgndPath);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                bkForm.Hide();
            }
        }

        private void bkForm_OnBtnSetupClick(object sender, EventArgs e)
        {
            try
            {
                // Opens the options dialog at the page key shown, with this window as owner.
                this._frameworkWnd.ShowOptions(this, "SsApearance");
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Makes sure a dialog exists and refuses to share when the dialog is closed. Otherwise it
        /// sends the share now, or queues it until the dialog finishes opening. Errors are only
        /// logged and are not shown to the user.
        /// </summary>
        private void StartShareBackground(string bkgndPath)
        {
            try
            {
                //确保对话已经创建
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                {
                    //无会话则创建临时组会话
                    initConversation();
                }

                CheckConversaiton();
                // A closed dialog cannot carry the request, so a notice is added to the history
                // and nothing is sent or queued.
                if (CurrentConversation.CurrentDialog.Status == DialogStatus.Closed)
                {
                    AppendCommonMessage(StringTable.Conversation.MsgShareBackgroundCanNotShare);
                    return;
                }

                // Each share gets a new GUID as its key. RemoveShareBackgroundLinkButton later
                // finds this share's link buttons by that key.
                ShareBackground shareBk = new ShareBackground(Guid.NewGuid().ToString(), bkgndPath, false, CurrentContact);

                //如果会话正在建立中，则等待此会话建立
                if (CurrentConversation.CurrentDialog.Status == DialogStatus.Opening)
                {
                    // The share is queued, and CurrentDialog_StatusChange_ShareBackground sends it
                    // once the dialog leaves the Opening state.
                    this.CurrentConversation.CurrentDialog.StatusChange += new EventHandler<DialogStatusChangeEventArgs>(CurrentDialog_StatusChange_ShareBackground);
                    _shareBackgrounds.Add(shareBk);
                    return;
                }

                //发送共享请求
                SendShareBackgroundRequest(shareBk);
            }
            catch (Exception exception)
            {
                ClientLogger.WriteGeneral("共享背景失败", exception.ToString());
            }
        }

        /// <summary>
        /// Handles share notifications from the dialog by action string. For accept, deny and
        /// cancel it adds a notice naming the contact and background, then removes every link
        /// button of that share. For share it shows a preview, a notice and Accept and Deny link
        /// buttons with the hotkeys A and D. Any other action string is ignored.
        /// </summary>
        private void dialog_ShareBackgroundAction(object sender, ShareBackgroundEventArgs e)
        {
            try
            {
                // Every append in this switch happens inside one Scroll2End scope tied to the
                // history manager and its scroll bar.
                using ( Scroll2End autoScroll=new Scroll2End(_historyChatManager, historyVScrollBar))
                {
                    switch (e.Action)
                    {
                        case "accept":
                            AppendMessage(
                                new EnableSystemEmotionMessage(null, string.Format(StringTable.Conversation.MsgShareBackgroundAccept, BaseConversationWindow.EncodeString(e.Contact.DisplayName), e.ShareBackground.BackgroundName)));
                            RemoveShareBackgroundLinkButton(e.ShareBackground);
                            break;
                        case "deny":
                            AppendMessage(
                                new EnableSystemEmotionMessage(null, string.Format(StringTable.Conversation.MsgShareBackgroundDeny, BaseConversationWindow.EncodeString(e.Contact.DisplayName), e.ShareBackground.BackgroundName)));
                            RemoveShareBackgroundLinkButton(e.ShareBackground);
                            break;
                        case "share":
                            ShowBackgroundPreviewImage(e.ShareBackground);
                            AppendMessage(
                            new EnableSystemEmotionMessage(null, string.Format(StringTable.Conversation.MsgShareBackgroundShare, BaseConversationWindow.EncodeString(e.Contact.DisplayName))));
                            InsertShareBackgroundLinkButton(ShareBackgroundAction.AcceptShareBackground.ToString(), StringTable.Conversation.ShareBackgroundAccept, Keys.A, e.ShareBackground);
                            InsertShareBackgroundLinkButton(ShareBackgroundAction.DenyShareBackground.ToString(), StringTable.Conversation.ShareBackgroundDeny, Keys.D, e.ShareBackground);
                            _historyChatManager.AppendCRLF();
                            break;
                        case "cancel":
                            AppendMessage(
                                new EnableSystemEmotionMessage(null, string.Format(StringTable.Conversation.MsgShareBackgroundCancel, BaseConversationWindow.EncodeString(e.Contact.DisplayName), e.ShareBackground.BackgroundName)));
                            RemoveShareBackgroundLinkButton(e.ShareBackground);
                            break;
                    }
                }                     
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Fires on each status change of the dialog and waits while the status is still Opening.
        /// On the first other status it unsubscribes, sends every queued share in order and empties
        /// the queue. A new delegate for the same target and method compares equal, so the -=
        /// removes the earlier subscription.
        /// </summary>
        private void CurrentDialog_StatusChange_ShareBackground(object sender, DialogStatusChangeEventArgs e)
        {
            try
            {
                if ((sender as Dialog).Status != DialogStatus.Opening)
                {
                    CurrentConversation.CurrentDialog.StatusChange -= new EventHandler<DialogStatusChangeEventArgs>(CurrentDialog_StatusChange_ShareBackground);
                    foreach (ShareBackground shareBk in _shareBackgrounds)
                    {
                        SendShareBackgroundRequest(shareBk);
                    }
                    _shareBackgrounds.Clear();
                }
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        /// <summary>
        /// Shows the sender's side of a share, then sends it asynchronously. The sender sees a
        /// preview, a notice naming the current contact and a Cancel link button with the hotkey C.
        /// Support is checked on FirstDialog; when sharing is not supported, only a notice is added
        /// and nothing is sent.
        /// </summary>
        private void SendShareBackgroundRequest(ShareBackground shareBackground)
        {
            try
            {
                if (!CurrentConversation.FirstDialog.SupportShareBackground)
                {
                    AppendCommonMessage(StringTable.Conversation.MsgShareBackgroundNotSupport);
                    return;
                }
                Contact c = GetCurrentContact();
               using( Scroll2End autoScroll=new Scroll2End(_historyChatManager, historyVScrollBar))
                {
                    ShowBackgroundPreviewImage(shareBackground);
                    _historyChatManager.AppendCRLF();
                    AppendMessage(
                        new EnableSystemEmotionMessage(null, string.Format(StringTable.Conversation.MsgShareBackgroundShare1, BaseConversationWindow.EncodeString(c.DisplayName))));
                    InsertShareBackgroundLinkButton(ShareBackgroundAction.CancelShareBackground.ToString(), StringTable.Conversation.ShareBackgroundCancel, Keys.C, shareBackground);
                    _historyChatManager.AppendCRLF();
                }                
                // The send happens after the history entries are in place, so the Cancel button
                // already exists when a reply arrives.
                CurrentConversation.FirstDialog.AsyncSendShareBackground(shareBackground);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        private void InsertShareBackgroundLinkButton(string command, string text, Keys hotkey, ShareBackground sharebk)
        {
            // The OleKey returned by InsertLinkButton maps the button to its share. Dictionary.Add
            // throws if the same key is returned twice.
            _mapLinkButton2ShareBackground.Add(InsertLinkButton(command, text, hotkey), sharebk);
        }

        private void RemoveShareBackgroundLinkButton(ShareBackground sharebk)
        {
            // Buttons are matched by ShareKey rather than by object identity, so a share object
            // that arrives in an event still finds the buttons inserted for the same share. Keys
            // are collected first and removed afterwards, because changing a Dictionary while
            // enumerating its Keys throws InvalidOperationException.
            List<OleKey> removelist = new List<OleKey>();
            foreach (OleKey key in _mapLinkButton2ShareBackground.Keys)
            {
                if (_mapLinkButton2ShareBackground[key].ShareKey == sharebk.ShareKey)
                {
                    // Removes the matching button from the history view as well, so it can no
                    // longer be clicked.
                    _historyChatManager.RemoveLink(key);
                    removelist.Add(key);
                }
            }
            foreach (OleKey key in removelist)
            {
                _mapLinkButton2ShareBackground.Remove(key);
            }
        }

        #endregion      
    }
}
