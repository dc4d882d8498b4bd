/*
 * Wraps a ChatRichTextBox so that chat input and history can hold styled text, links, emoticon and
 * image objects and progress bars, and converts that content to and from a tagged, HTML-like
 * markup. Content goes in through InsertString, which parses the markup into nodes, and through
 * InsertRichTextString, which splits plain text into emoticons, URLs and text. Each object that is
 * inserted is registered in two dictionaries: one keyed by OleKey and one keyed by the running
 * _oleIndex, which the control stores in the object's dwUser. Content comes out through GetText,
 * InnerGetHtml and GetMMSObjects, which walk the box one character at a time and look objects up
 * by dwUser. Internal edits set _firedByFunction so that the TextChanged handler skips its
 * emoticon pass. Links are tracked by character position in _linkObjectDict, which RemoveLink
 * shifts and RefreshLink re-marks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Collections;
using System.Xml;
using Zenmevio.Client.Utils.ZenmevioDragDropHelper;
using Zenmevio.Client.Utils;
using System.Text.RegularExpressions;
using System.IO;
using Zenmevio.Utils.TagParser;
using Zenmevio.Utils;
using Zenmevio.Client.Resource;
using WelreTia;
using WelreTia.Blog;
using WelreTia.CustomEmotion;

namespace Zenmevio.Client.Pc.BizControls
{
    public class ChatEditCtrlManager : IDisposable
    {
        /// <summary>
        /// Clipboard format name for this client's own markup. DoCopy and GetInputDataObject write
        /// it, and PeekClipboardConten, ParseBackupDataObject and GetDataObject look for it first,
        /// so content pasted back into a box keeps its fonts and objects.
        /// </summary>
        private const string _fetion_unicode_html_format = "Fetion_Unicode_Html_Format";

        /// <summary>
        /// The one control that every method works on. Only the constructor assigns it, so every
        /// handler and dictionary entry here refers to this box.
        /// </summary>
        private ChatRichTextBox _richTextBox;

        [DllImport("user32.dll", EntryPoint = "LockWindowUpdate")]
        public static extern int LockWindowUpdate(IntPtr hwndLock);

        /// <summary>
        /// Used by the LinkClicked handler to read the screen cursor position, which is then
        /// converted to a character index in the box.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetCursorPos")]
        public static extern bool GetCursorPos(ref Point pt);

        /// <summary>
        /// Running number given to each new OLE object. It is stored in the object's dwUser, it
        /// keys _oleObjIndexDict, and it is incremented only after the control accepts an insert,
        /// so a failed insert leaves the number free for the next one.
        /// </summary>
        private int _oleIndex;

        /// <summary>
        /// A list of links in insertion order. GetLink searches it from the end, while hover, click
        /// and GetLinkFromPos search it from the start. Each entry's Pos must match the link's
        /// current character offset in the box.
        /// </summary>
        private List<ChatEditLinkObject> _linkObjectDict = new List<ChatEditLinkObject>();

        /// <summary>
        /// Objects by OleKey, for callers that hold a key: progress updates, download completion,
        /// GetOleObject and GetDirectSendImage.
        /// </summary>
        private Dictionary<OleKey, ChatEditOleObject> _oleObjDict;

        /// <summary>
        /// The same objects by OLE index, for code that starts from an REOBJECT and its dwUser.
        /// Entries leave both dictionaries together in UpdateImage's periodic cleanup.
        /// </summary>
        private Dictionary<int, ChatEditOleObject> _oleObjIndexDict;

        /// <summary>
        /// Milliseconds handed to NextFrame on each UpdateImage call, so animation advances by this
        /// step per tick.
        /// </summary>
        private int _interval = 100;

        /// <summary>
        /// Defaults behind the lazily created DefaultTextFont, LinkButtonFont and
        /// LinkButtonHotKeyFont. The two sizes are in points, so links default to 10.5 and text to
        /// 12.
        /// </summary>
        private string _defaultFontFamily = "宋体";

        private int _defaultFontSize = 12;

        private float _defaultLinkFontSize = 10.5f;

        /// <summary>
        /// Colour for text that carries no font markup. The ForeColor setter replaces it, and
        /// TextChanged applies it again once the box becomes empty.
        /// </summary>
        private Color _defaultFontColor = Color.FromArgb(0, 0, 0);

        /// <summary>
        /// Upper bound for FormatRichTextBox's scan to the right of the caret. Together with the
        /// leftward scan, it limits each keystroke's re-parse to nearby text.
        /// </summary>
        private int _maxSympol = 10;

        private BDisplayPersonalMessage _bDisplayPersonalMessage = null;
        /// <summary>
        /// Point.Empty means no drag-and-drop may start. MouseDown sets a real point only when the
        /// press lands while text is already selected.
        /// </summary>
        private Point _mouseDownLocation = Point.Empty;

        /// <summary>
        /// Emoticon image caches. The outer one is supplied by the owner and, when set, is used
        /// instead of the inner one. The inner one is created on first use and is the only one
        /// Dispose releases.
        /// </summary>
        private EmoticonRepository _innerCachedEmoticons;
        private EmoticonRepository _outerCachedEmoticons;

        private bool m_fIsProcessKey;
        /// <summary>
        /// True only while UpdateImage advances animation frames, so that the TextChanged raised by
        /// redrawing does not copy text or reformat.
        /// </summary>
        private bool _firedByAnimation;
        /// <summary>
        /// True while this class edits the box itself. TextChanged then neither copies the text to
        /// TextEx nor runs FormatRichTextBox, which keeps inserted objects from being parsed again.
        /// </summary>
        private bool _firedByFunction;
        /// <summary>
        /// Number of UpdateImage ticks since the last dictionary cleanup. It resets to 0 after the
        /// cleanup runs.
        /// </summary>
        public int _firedCount;
        /// <summary>
        /// Gate for direct-send images. When false, pasted images, backup images and direct-send
        /// XML in markup are not inserted.
        /// </summary>
        private bool _canInsertImage;
        private bool _processURL;
        /// <summary>
        /// When true, text dropped on the box is reduced to its element text by FilterFontInfos
        /// before it is inserted.
        /// </summary>
        private bool _FilterFontInfo;

        /// <summary>
        /// Backing fields for the public events in the Events region. The handlers in this class
        /// call them directly after a null check.
        /// </summary>
        private ChatEditClickEventHandler _linkButtonClick;
        private ChatEditClickEventHandler _linkClick;
        private BeforeContextMenuShowHandler _beforeContextMenuShow;
        private ChatEditDropHandler _dragDrop;
        private ChatEditClickEventHandler _doubleClick;
        private KeyEventHandler _keyDown;
        private EventHandler<InsertImageFailedEventArgs> _insertImageFailed;

        private Color _forecolor;
        private Font _textFont;
        public bool UseDefaultFont;
        private Font _linkButtonFont;
        private Font _linkButtonHotKeyFont;
        private Color _linkButtonColor;
        private Color _linkButtonHotKeyColor;
        /// <summary>
        /// Optional converter that is applied to text read out of the box, to plain clipboard text
        /// and to dropped plain text. Text in this client's own clipboard format bypasses it.
        /// </summary>
        private DelegateConvert _convertString;
        private bool _IsDirectSMS;
        /// <summary>
        /// Reentrancy guard for FormatRichTextBox. The edits that method makes raise TextChanged,
        /// which would otherwise start another pass.
        /// </summary>
        private bool _fireByFormatRichTextBox;
        /// <summary>
        /// Supplies credentials, the URL filter, the temp folder and the custom emoticon parse
        /// context. The two shorter constructors leave it null, and the code paths that dereference
        /// it need a manager built with a user.
        /// </summary>
        private User _user;
        /// <summary>
        /// What the context menu was opened on, as recorded by ContextMenuStrip_Opening and read
        /// back through SelectedObject.
        /// </summary>
        private object _selectedObject;
        private bool _autoParseCustomEmotion;
        private bool _simpleConversationMode;
        private ICustomEmotionManager _mgrCustomEmotion;

        /// <summary>
        /// The full tag set passed to GetHtml for SelectedHTML, HTML and the image-collecting
        /// calls, so font, bold, italic, underline and strikeout are all written.
        /// </summary>
        private readonly string[] allHtmlTag = new string[] { "font", "b", "i", "u", "s" };

        /// <summary>
        /// Size of the blank bitmap InsertImage2 uses when it is given no image.
        /// </summary>
        private Size _customEmotionPlaceholderSize = new Size(25, 25);

        private ToolTip linkToolTip = new ToolTip();

        /// <summary>
        /// Size.Empty means images keep their own size. Otherwise it is the size used for emoticon
        /// images when no explicit size is given.
        /// </summary>
        private Size _sympolSize = Size.Empty;


        /// <summary>
        /// The selection recorded by DragEnter, which DragDrop uses to delete the source of an
        /// internal move. -1 in both fields means no drag is in progress.
        /// </summary>
        private int _dragStart = -1;

        private int _dragLength = -1;

        /// <summary>
        /// True only during the DoDragDrop call started by MouseMove, so that DragDrop can tell a
        /// drop of this box's own selection from outside data.
        /// </summary>
        private bool _dragFromSelf;

        /// <summary>
        /// Backing value for ConvertSymbol, which also requires the environment check before
        /// conversion happens.
        /// </summary>
        bool _convertSymbol = true;


        #region 初始化
        /// <summary>
        /// Both shorter constructors chain to the full one and leave _user null.
        /// </summary>
        public ChatEditCtrlManager(ChatRichTextBox richTextBox) : this(richTextBox, false) { }
        public ChatEditCtrlManager(ChatRichTextBox richTextBox, bool bReadOnly) : this(richTextBox, bReadOnly, null) { }

        public ChatEditCtrlManager(ChatRichTextBox richTextBox, bool bReadOnly, User user)
        {
            _user = user;
            _richTextBox = richTextBox;
            // Numbering starts at 0 for each manager, so OLE indexes are unique only within one
            // box.
            _oleIndex = 0;
            _oleObjDict = new Dictionary<OleKey, ChatEditOleObject>();
            _oleObjIndexDict = new Dictionary<int, ChatEditOleObject>();
            _linkButtonColor = Color.Blue;
            _linkButtonHotKeyColor = Color.Gray;


            // Every handler attached here is detached again in Dispose. A handler added here needs
            // a matching removal there.
            this._richTextBox.LinkClicked += new LinkClickedEventHandler(_richTextBox_LinkClicked);
            _richTextBox.AllowDrop = true;
            this._richTextBox.DragEnter += new DragEventHandler(_richTextBox_DragEnter);
            this._richTextBox.DragDrop += new DragEventHandler(_richTextBox_DragDrop);
            this._richTextBox.DoubleClick += new EventHandler(_richTextBox_DoubleClick);
            this._richTextBox.KeyPress += new KeyPressEventHandler(_richTextBox_KeyPress);
            this._richTextBox.KeyDown += new KeyEventHandler(_richTextBox_KeyDown);
            this._richTextBox.KeyUp += new KeyEventHandler(_richTextBox_KeyUp);
            this._richTextBox.TextChanged += new System.EventHandler(_richTextBox_TextChanged);
            _richTextBox.MouseDown +=new MouseEventHandler(_richTextBox_MouseDown);
            _richTextBox.MouseMove +=new MouseEventHandler(_richTextBox_MouseMove);

            // Tag holds the Pos of the link whose tooltip is showing; -1 means none.
            linkToolTip.Tag = -1;
            linkToolTip.ShowAlways = true;

            _richTextBox.ForeColor = SystemColors.ControlText;
            // The control's own URL detection is off. URLs are found by the emoticon parser in
            // InsertRichTextString and turned into tracked links only when ProcessURL is set.
            _richTextBox.DetectUrls = false;
            // Replaces the thread culture with one that keeps its name but uses invariant number
            // formatting, so sizes such as 10.5 are always written with '.'. This affects the
            // whole UI thread, not just this control.
            string country = Thread.CurrentThread.CurrentCulture.Name;
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(country);
            ci.NumberFormat = System.Globalization.NumberFormatInfo.InvariantInfo;
            Thread.CurrentThread.CurrentCulture = ci;
        }

        /// <summary>
        /// Optional display that FormatRichTextBox copies the current converted text into on each
        /// pass.
        /// </summary>
        public BDisplayPersonalMessage BDisplayPersonalMessage
        {
            set
            {
                _bDisplayPersonalMessage = value;
            }
        }

        /// <summary>
        /// Text mirror kept on the control. TextChanged, FormatRichTextBox and InsertRichTextString
        /// refresh it with the converted Text.
        /// </summary>
        public string TextEx
        {
            get
            {
                if (_richTextBox != null)
                {
                    return _richTextBox.TextEx;
                }
                return null;
            }
            set
            {
                if (_richTextBox != null)
                {
                    _richTextBox.TextEx = value;
                }
            }
        }

        /// <summary>
        /// When set, every emoticon image lookup uses this shared cache and the internal one is
        /// never created.
        /// </summary>
        public EmoticonRepository OuterCachedEmoticons
        {
            get
            {
                return _outerCachedEmoticons;
            }
            set
            {
                _outerCachedEmoticons = value;
            }
        }

        /// <summary>
        /// The external cache, when given, takes priority; the internal one is created only on
        /// first use.
        /// </summary>
        private AmigoImage InnerGetEmoticonImage(string id, bool customEmoticon)
        {
            AmigoImage image = null;
            if (_outerCachedEmoticons != null)
            {
                image = _outerCachedEmoticons.GetEmotionImage(id, customEmoticon);
            }
            else
            {
                // Created on first use only when no outer cache was given. Dispose releases it.
                if (_innerCachedEmoticons == null)
                {
                    _innerCachedEmoticons = new EmoticonRepository();
                }
                image = _innerCachedEmoticons.GetEmotionImage(id, customEmoticon);
            }
            return image;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers see the entries that UpdateImage's
        /// cleanup removes.
        /// </summary>
        public Dictionary<int, ChatEditOleObject> OleObjIndexDict
        {
            get
            {
                return _oleObjIndexDict;
            }
        }

        /// <summary>
        /// When true, InsertRichTextString inserts each URL the parser finds with a security icon
        /// and link formatting. When false, URLs go in as plain text.
        /// </summary>
        public bool ProcessURL
        {
            get
            {
                return _processURL;
            }
            set
            {
                _processURL = value;
            }
        }

        /// <summary>
        /// Read by the DragDrop handler. When on, dropped text is stripped of markup and then
        /// passed through StringHelper.EncodString.
        /// </summary>
        public bool FilterFontInfo
        {
            get
            {
                return _FilterFontInfo;
            }
            set
            {
                _FilterFontInfo = value;
            }
        }
        #endregion

        #region 飞客
        /// <summary>
        /// Renders a friend's blog or photo update as a block: name, icon, a link to the title, a
        /// summary trimmed to the box width, and photo thumbnails. Calls made from other threads
        /// are passed to the UI thread.
        /// </summary>
        public void FeikeInfo(ConversationManager.FeiKeData feike)
        {
            try
            {
                // The blog part decides whether anything is drawn. With no blog the method does
                // nothing. The contact is optional and only adds the name header.
                FriendBlog blog = feike.Contact_FeiKe;
                Contact contact = feike.Contact;

                // The width is read before the thread check and is read again on the UI thread by
                // the invoked call.
                int width = _richTextBox.Width;
                if (blog != null)
                {
                    // A call from another thread runs this same method again through Invoke with
                    // the same data, and the original call returns without drawing.
                    if (_richTextBox.InvokeRequired)
                    {
                        InsertFeiKeCallback fn = new InsertFeiKeCallback(FeikeInfo);
                        _richTextBox.Invoke(fn, feike);
                        return;
                    }

                    // Reading Handle makes the control create its window handle before text is
                    // measured or objects are inserted.
                    IntPtr handle = _richTextBox.Handle;
                    if (width <= 0)
                    {
                        // Falls back to a fixed width when the box has not been laid out yet.
                        width = 413;
                    }
                    AppendCRLF();
                    // One 9-point font is used for the header, the links and the padding spaces,
                    // and each insert call is given this font.
                    Font font = new Font("宋体", 9f, FontStyle.Regular);
                    if (contact != null)
                    {
                        // Display names are cut to 8 characters followed by "..." so the header
                        // stays on one line.
                        string blogName = (contact.DisplayName.Length > 8) ? (contact.DisplayName.Substring(0, 8) + "...") : contact.DisplayName;
                        // Example: a display name of 10 characters is shown as its first 8
                        // followed by "..." and the gray suffix.
                        InsertRichTextPlainString(_richTextBox.TextLength, blogName + " 最近", font, Color.Gray);
                    }
                    
                    this.AppendCRLF();
                    // The blog icon goes in as a one-character OLE image under a fresh key, so it
                    // is registered like any other image object.
                    InsertImage(_richTextBox.TextLength, ZenmevioIcons.FetionBlogSign, string.Empty, OleKeyManager.NewKey(), ZenmevioIcons.FetionBlogSign.Size, false, ChatEditEventType.IMAGE);
                    // Photo updates are labelled with the album word, and other updates with the
                    // type text the blog supplies.
                    string updateKind = (blog.LastType == FeikeUpdateType.PICTURE) ? "相册" : blog.Text.Type;
                    InsertRichTextPlainString(_richTextBox.TextLength, " 更新了" + updateKind + "：", font, Color.Gray);
                    
                    string textSummary;
                    // Only non-photo updates get the title link and the summary line. Photo
                    // updates go straight to the thumbnails.
                    if (blog.LastType != FeikeUpdateType.PICTURE)
                    {
                        textSummary = string.Empty;
                        if (!string.IsNullOrEmpty(blog.Text.Summary))
                        {
                            // Line breaks are removed so the summary measures and shows as one
                            // line.
                            textSummary = blog.Text.Summary.Replace("\r\n", "");
                            ClientLogger.WriteGeneral(string.Format("_pix:{0}", width));
                            // A window DC from the box is used for measuring so widths match what
                            // the control draws. It is released explicitly after the Graphics
                            // object is disposed.
                            IntPtr windowDC = InnerWin32.GetWindowDC(_richTextBox.Handle);
                            using (Graphics g = Graphics.FromHdc(windowDC))
                            {
                                int i = 0;
                                // Drops characters from the end until the summary fits the box
                                // width in pixels; i counts how many were dropped.
                                while (true)
                                {
                                    if ((textSummary.Length - i) < 1)
                                    {
                                        ClientLogger.WriteGeneral(string.Format("textSummary.Length - i :{0}", textSummary.Length - i));
                                    }
                                    // Each pass measures the summary minus i characters from its
                                    // end. The first prefix narrower than the box stops the loop.
                                    string shortened = textSummary.Substring(0, textSummary.Length - i);
                                    if (g.MeasureString(shortened, font).Width < width)
                                    {
                                        break;
                                    }
                                    i++;
                                }
                                // When the full summary is too wide, a further 4 characters are
                                // removed to make room for the "...".
                                if (width < (g.MeasureString(textSummary, font).Width + 4f))
                                {
                                    ClientLogger.WriteGeneral(string.Format("textSummary.Length - 4 - i :{0}", textSummary.Length - 4 - i));
                                    // Example: a 50-character summary of which 30 characters fit
                                    // gives i = 20, so 50 - 4 - 20 = 26 characters are kept and
                                    // "..." is added after them.
                                    textSummary = textSummary.Substring(0, (textSummary.Length - 4) - i) + "...";
                                }
                            }
                            InnerWin32.ReleaseDC(_richTextBox.Handle, windowDC);
                        }
                        // The link target is built by ShellHelper from the blog URL and the user's
                        // credentials, which requires a manager constructed with a user.
                        string url = ShellHelper.ParseUrl(blog.Text.Url, _user.Credentials);
                        string toolTip = blog.Text.Title + "\n" + blog.Text.Summary;
                        // Tooltips are capped at 128 characters plus "...".
                        if (toolTip.Length > 128)
                        {
                            toolTip = toolTip.Substring(0, 128) + "...";
                        }
                        // The title is cut to 20 characters plus "..." on the blog object itself,
                        // so the shortened title remains on that object afterwards.
                        blog.Text.Title = (blog.Text.Title.Length > 20) ? (blog.Text.Title.Substring(0, 20) + "...") : blog.Text.Title;
                        // The title link and the summary link share one URL and one tooltip, so
                        // hovering either shows the full title and summary.
                        InsertTextURLLink(_richTextBox.TextLength, OleKeyManager.NewKey(), blog.Text.Title, url, toolTip, URLSecurityLevel.Safe, font);
                        AppendCRLF();
                        // Setting the indent moves the caret to the end first, so the indent
                        // applies to the summary line being appended.
                        SelectionIdent = 12;
                        // A white space pads the indented summary line before its link.
                        InsertRichTextPlainString(_richTextBox.TextLength, " ", font, Color.White);
                        InsertTextURLLink(_richTextBox.TextLength, OleKeyManager.NewKey(), textSummary, url, toolTip, URLSecurityLevel.Safe, font);
                    }
                    AppendCRLF();
                    // Each photo whose stream is loaded becomes a 48 by 48 image link to its album
                    // URL. Photos without a stream are skipped.
                    for (int j = 0; j < blog.Photos.Count; j++)
                    {
                        if (blog.Photos[j].ImgStream != null)
                        {
                            InsertRichTextPlainString(_richTextBox.TextLength, " ", font, Color.White);
                            string photoUrl = ShellHelper.ParseUrl(blog.Photos[j].Url, _user.Credentials);
                            // The tooltip text is the album word followed by the photo title, and
                            // the image is read from the photo's stream.
                            InsertImageURLLink(_richTextBox.TextLength, OleKeyManager.NewKey(), photoUrl, "相册:" + blog.Photos[j].Title, URLSecurityLevel.Safe, Image.FromStream(blog.Photos[j].ImgStream), new Size(48, 48), font);
                        }
                    }
                    AppendCRLF();
                    AppendCRLF();
                }
            }
            catch (System.Exception exception)
            {
                // Any failure still adds a line break, so the next message starts on its own line,
                // and the exception is logged rather than thrown.
                AppendCRLF();
                ClientLogger.WriteException(exception);
            }
        }

        /// <summary>
        /// string stringFormt 文本框自动换行时如果数字或字母的长度是换行符的n倍
        /// 时只能显示n-1行的bug
        /// </summary>
        private string stringFormt(string str)
        {
            // Breaks a tooltip into lines of about 40 bytes in the system default encoding, so
            // double-byte text gets about half as many characters per line. lineCount counts whole
            // 40-byte blocks.
            int remaining = 0;
            string s = string.Empty;
            // Strings of under 80 bytes give lineCount 0 or 1 and are returned unchanged.
            int lineCount = System.Text.Encoding.Default.GetBytes(str).Length / 40;
            if (lineCount > 1)
            {
                int start = 0;
                int length = 20;
                // The window starts at 20 characters and grows or shrinks until its byte count
                // hits 40, or 41 when a double-byte character would cross the boundary.
                while (length <= (remaining = str.Length - start))
                {
                    if ((System.Text.Encoding.Default.GetBytes(str.Substring(start, length)).Length == 40) || (System.Text.Encoding.Default.GetBytes(str.Substring(start, length)).Length == 0x29))
                    {
                        // Example: 100 single-byte characters give lines of 40 and 40. At start
                        // 80, remaining is 20, the window grows to 21 and no longer fits, so the
                        // loop ends and the last 20 characters follow unbroken.
                        s += str.Substring(start, length);
                        s += "\n";
                        start += length;
                        length = 20;
                    }
                    else if (System.Text.Encoding.Default.GetBytes(str.Substring(start, length)).Length < 40)
                    {
                        length++;
                    }
                    else if (System.Text.Encoding.Default.GetBytes(str.Substring(start, length)).Length > 40)
                    {
                        length--;
                    }
                }
                // Whatever is left after the last full line is appended unbroken.
                if (remaining > 0)
                {
                    s += str.Substring(str.Length - remaining, remaining);
                }
            }
            else
            {
                // Short strings pass through as they are.
                s = str;
            }
            return s;
        }

        /// <summary>
        /// Shows a link's tooltip while the mouse is over it. The tooltip is set again only when
        /// the mouse moves to a different link, so it does not flicker on every tick.
        /// </summary>
        public void OnTrackMouse(object sender, EventArgs e)
        {
            int charIndex;
            // Without a window handle the position conversions below cannot be used, so this tick
            // is ignored.
            if (!_richTextBox.IsHandleCreated)
            {
                return;
            }
            // With the mouse outside the box, the tooltip is hidden and its tag reset to -1, so
            // returning to the same link shows the tooltip again.
            if (!_richTextBox.RectangleToScreen(_richTextBox.ClientRectangle).Contains(System.Windows.Forms.Control.MousePosition))
            {
                this.linkToolTip.Tag = -1;
                this.linkToolTip.Hide(this._richTextBox);
                this.linkToolTip.RemoveAll();
            }
            else
            {
                bool fired = false;
                foreach (ChatEditLinkObject link in this._linkObjectDict)
                {
                    // The character under the mouse is the same on every pass of this loop, and
                    // each link's range is tested against it.
                    charIndex = this._richTextBox.GetCharIndexFromPosition(this._richTextBox.PointToClient(System.Windows.Forms.Control.MousePosition));
                    // The end check is inclusive, so the character just after a link also counts
                    // as part of it.
                    if ((charIndex >= link.Pos) && (charIndex <= (link.Pos + link.Text.Length)))
                    {
                        // Tag holds a boxed int. Comparing it with the link's Pos is what keeps
                        // the tooltip from being set again while the mouse stays on one link.
                        if ((int)this.linkToolTip.Tag != link.Pos)
                        {
                            this.linkToolTip.Tag = link.Pos;
                            // A link without tooltip text still becomes the current link, so
                            // nothing is shown for it and no other tooltip appears.
                            if (!string.IsNullOrEmpty(link.ToolTip))
                            {
                                string tipString = this.stringFormt(link.ToolTip);
                                this.linkToolTip.SetToolTip(this._richTextBox, tipString);
                            }
                        }
                        fired = true;
                        break;
                    }
                }
                // No link under the mouse: same reset as leaving the box.
                if (!fired)
                {
                    this.linkToolTip.Tag = -1;
                    this.linkToolTip.Hide(this._richTextBox);
                    this.linkToolTip.RemoveAll();
                }
            }
        }

        /// <summary>
        /// Releases fonts, detaches every handler added in the constructor, and deletes each OLE
        /// image from the control. Failures are logged, not thrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // These fonts are owned by this manager. DefaultTextFont and SelectionFont store
                // clones, so disposing _textFont does not affect a font the caller still holds.
                if (this._textFont != null)
                {
                    this._textFont.Dispose();
                }
                if (this._linkButtonFont != null)
                {
                    this._linkButtonFont.Dispose();
                }
                if (this._linkButtonHotKeyFont != null)
                {
                    this._linkButtonHotKeyFont.Dispose();
                }
                // Handlers are detached only while the control still exists. A control that is
                // already disposed is left as it is.
                if ((this._richTextBox != null) && !this._richTextBox.IsDisposed)
                {
                    // The control's own scrollbar object is disposed here as well.
                    if (this._richTextBox.VscrollBar != null)
                    {
                        this._richTextBox.VscrollBar.Dispose();
                    }
                    // Each removal creates a new delegate for the same method, which removes the
                    // handler added in the constructor because delegate equality compares target
                    // and method.
                    this._richTextBox.LinkClicked -= new LinkClickedEventHandler(this._richTextBox_LinkClicked);
                    this._richTextBox.DragEnter -= new DragEventHandler(this._richTextBox_DragEnter);
                    this._richTextBox.DragDrop -= new DragEventHandler(this._richTextBox_DragDrop);
                    this._richTextBox.DoubleClick -= new EventHandler(this._richTextBox_DoubleClick);
                    this._richTextBox.KeyPress -= new KeyPressEventHandler(this._richTextBox_KeyPress);
                    this._richTextBox.KeyDown -= new KeyEventHandler(this._richTextBox_KeyDown);
                    this._richTextBox.KeyUp -= new KeyEventHandler(this._richTextBox_KeyUp);
                    this._richTextBox.TextChanged -= new EventHandler(this._richTextBox_TextChanged);
                    this._richTextBox.MouseDown -= new MouseEventHandler(this._richTextBox_MouseDown);
                    this._richTextBox.MouseMove -= new MouseEventHandler(this._richTextBox_MouseMove);
                    // The Opening handler exists only if ContextMenuStrip was set through this
                    // class, which attaches it once.
                    if (this._richTextBox.ContextMenuStrip != null)
                    {
                        this._richTextBox.ContextMenuStrip.Opening -= new System.ComponentModel.CancelEventHandler(this.ContextMenuStrip_Opening);
                    }
                }
                // The tooltip is disposed unconditionally, because this manager created it.
                this.linkToolTip.Dispose();
                // Only the internal cache is disposed. An outer cache belongs to whoever supplied
                // it.
                if (this._innerCachedEmoticons  != null)
                {
                    this._innerCachedEmoticons.Dispose();
                }
                // After this, both dictionaries are null, so the manager must not be used for
                // object work again.
                if (this._oleObjDict != null)
                {
                    this._oleObjDict.Clear();
                    this._oleObjDict = null;
                }
                if (this._oleObjIndexDict != null)
                {
                    // Each image is removed from the control by the OLE index it was inserted
                    // with.
                    foreach (ChatEditOleObject oleObject in this._oleObjIndexDict.Values)
                    {
                        if (oleObject != null)
                        {
                            this._richTextBox.DeleteImage(oleObject.Index);
                        }
                    }
                    this._oleObjIndexDict.Clear();
                    this._oleObjIndexDict = null;
                }
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }
        #endregion

        #region 事件处理

        /// <summary>
        /// Starts a drag once a left-button move from a selected range is within the drag threshold
        /// but not zero. Temp files are written first so the HTML can refer to the images.
        /// </summary>
        private void _richTextBox_MouseMove( object sender , MouseEventArgs e )
        {
            // A drag is considered only for the left button after a press that began on an
            // existing selection.
            if(e.Button == MouseButtons.Left && _mouseDownLocation != Point.Empty)
            {
                // Direct-send images in the selection are written to temp files first, so the
                // markup that travels with the drag can refer to them by id.
                this.SaveDirectSendImageToTempFile(this._richTextBox.SelectionStart, this._richTextBox.SelectionLength);
                // An empty markup result means nothing draggable is selected, and no drag starts.
                string selectedHtml = this.SelectedHTML;
                if(selectedHtml == string.Empty)
                {
                    return;
                }
                // Example with a drag size of 4 by 4: a move of (2, 10) passes the width test and
                // starts a drag, while a move of (0, 0) is rejected just below.
                Size dragSize = SystemInformation.DragSize;
                if(((dragSize.Width > Math.Abs(this._mouseDownLocation.X - e.X)) || (dragSize.Height > Math.Abs(this._mouseDownLocation.Y - e.Y))))
                {
                    // A mouse-move event with no actual movement does not start a drag.
                    if(Math.Abs(this._mouseDownLocation.X - e.X) == 0 && Math.Abs(this._mouseDownLocation.Y - e.Y) == 0)
                    {
                        return;
                    }
                    // The flag is set before the drag and cleared in finally, so a drop that lands
                    // on this box while the drag runs is treated as a move within the box.
                    _dragFromSelf = true;
                    try
                    {
                        // The drag carries both the plain selected text and the selected markup.
                        DragDropHelper.DoDragDrop(this._richTextBox , this.SelectedText , selectedHtml , DragDropEffects.All);
                    }
                    finally
                    {
                        _dragFromSelf = false;
                    }
                }
            }
        }

        /// <summary>
        /// Remembers where the press happened only when there was already a selection, so a fresh
        /// selection drag does not start a drag-and-drop.
        /// </summary>
        private void _richTextBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button changes the drag origin. Other buttons leave it as it was.
            if(e.Button == MouseButtons.Left)
            {
                if(this._richTextBox.SelectionLength > 0)
                {
                    _mouseDownLocation = new Point(e.X, e.Y);
                }
                else
                {
                    _mouseDownLocation = Point.Empty;
                }
            }
        }

        /// <summary>
        /// Before the context menu opens, records what is under the selection in SelectedObject: an
        /// emoticon, an image, a progress bar or the selected text.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // Focus is taken first so the menu acts on this box's selection.
            this.Focus();
            // An object selection is one OLE object. Anything else is treated as a text selection.
            if (_richTextBox.SelectionType == RichTextBoxSelectionTypes.Object)
            {
                if (_beforeContextMenuShow != null)
                {
                    // The object at the selection start is looked up through its dwUser, which
                    // holds the OLE index it was registered under.
                    REOBJECT reObject = _richTextBox.GetOleObject(this._richTextBox.SelectionStart);
                    // An object not registered by this manager raises no event and leaves
                    // SelectedObject as it was.
                    if (!_oleObjIndexDict.ContainsKey((int)reObject.dwUser)) return;
                    ChatEditOleObject editObject = _oleObjIndexDict[(int)reObject.dwUser];
                    if (editObject is ChatEditImageObject)
                    {
                        ChatEditImageObject imageObject = editObject as ChatEditImageObject;
                        ChatEditEventArgs args = null;
                        // A custom emoticon is detected by its CustomEmotion field before the type
                        // checks, so it is reported as CustomEmotion whatever its ImageType.
                        if (imageObject.CustomEmotion != null)
                        {
                            args = new ChatEditEventArgs(imageObject.Key, string.Empty, imageObject.Text, ChatEditEventType.CustomEmotion);
                            _selectedObject = imageObject.CustomEmotion;
                        }
                        else if (imageObject.ImageType == ChatEditEventType.DirectSendImage)
                        {
                            args = new ChatEditEventArgs(imageObject.Key, string.Empty, imageObject.Text, ChatEditEventType.DirectSendImage);
                            _selectedObject = imageObject.DirectSendImage;
                        }
                        else if (imageObject.ImageType == ChatEditEventType.SystemEmotion)
                        {
                            args = new ChatEditEventArgs(imageObject.Key, string.Empty, imageObject.Text, ChatEditEventType.SystemEmotion);
                            _selectedObject = imageObject.CurrentImage;
                        }
                        else
                        {
                            args = new ChatEditEventArgs(imageObject.Key, string.Empty, imageObject.Text, imageObject.ImageType);
                            _selectedObject = imageObject.CurrentImage;
                        }
                        _beforeContextMenuShow(this, args);
                    }
                    else if (editObject is ChatEditProgressBarObject)
                    {
                        // For a progress bar the selected object becomes null and the selection is
                        // collapsed before subscribers are told.
                        ChatEditProgressBarObject progresObj = editObject as ChatEditProgressBarObject;
                        var args = new ChatEditEventArgs(progresObj.Key, string.Empty, string.Empty, ChatEditEventType.PROGRESSBAR);
                        _selectedObject = null;
                        this._richTextBox.SelectionLength = 0;
                        _beforeContextMenuShow(this, args);
                    }
                }
            }
            else
            {
                // A text selection, including an empty one, reports TEXT with no key, and
                // SelectedObject holds the selected string.
                if (_beforeContextMenuShow != null)
                {
                    ChatEditEventArgs args = new ChatEditEventArgs(null, string.Empty, string.Empty, ChatEditEventType.TEXT);
                    _selectedObject = this._richTextBox.SelectedText;
                    _beforeContextMenuShow(this, args);
                }
            }
        }

        /// <summary>
        /// Ignores changes made while an IME composition is in progress, and changes made by this
        /// class itself (_firedByFunction) or by animation, so inserting objects never triggers
        /// another formatting pass.
        /// </summary>
        public void _richTextBox_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                // The IME flag is consumed here, so only the one change it marks is skipped.
                if (_richTextBox.TextChangeFromIMECOMPOSITION)
                {
                    _richTextBox.TextChangeFromIMECOMPOSITION = false;
                    return;
                }
                // TextEx receives the converted text from GetText, so images appear as their text
                // in it.
                if (!_firedByAnimation && !this.ReadOnly && !this._firedByFunction)
                {
                    _richTextBox.TextEx = Text;
                }
                // With conversion off or in simple mode, the handler stops after updating TextEx.
                if (!ConvertSymbol || this.SimpleConversationMode)
                {
                    return;
                }

                // Formatting runs only for user edits in an editable box. It is skipped while
                // animation or code changes the text, so images do not recurse.
                if (!_firedByAnimation && !this.ReadOnly && !_firedByFunction)
                {
                    // Passing true for eventHandled tells FormatRichTextBox that the typed text is
                    // already in the box and need not be appended to the scanned segment.
                    FormatRichTextBox(string.Empty, true, true);
                    // Once the box is empty, typing starts again in the default colour instead of
                    // the colour of the last deleted character.
                    if (this._richTextBox.Text == string.Empty)
                    {
                        this._richTextBox.SelectionColor = this._defaultFontColor;
                    }
                }
            }
            catch { }
        }

        private void _richTextBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
           
           
        }

        /// <summary>
        /// Takes over paste, copy and cut so the rich content goes through this class. Alt plus a
        /// link's hotkey triggers the link. All other keys go to subscribers.
        /// </summary>
        private void _richTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // ProcessKey comes from an IME; it is only noted and not handled as a shortcut.
            if (Keys.ProcessKey == e.KeyCode)
            {
                m_fIsProcessKey = true;
                return;
            }

            // Paste keys are always marked handled, so the control's own paste never runs. A
            // read-only box therefore pastes nothing. No return follows, so KeyDown subscribers
            // still receive these keys.
            if ((e.Control && (e.KeyCode == Keys.V)) || (e.Shift && (e.KeyCode == Keys.Insert)))
            {
                if (!this.ReadOnly)
                {
                    this.DoPaste();
                }
                // Handled is set even when ReadOnly skipped DoPaste.
                e.Handled = true;
            }

            // Copy runs whether or not the box is read-only, and returns before subscribers see
            // the key.
            if (e.Control && (e.KeyCode == Keys.C))
            {
                this.DoCopy();
                e.Handled = true;
                return;
            }

            // Cut keys are swallowed like paste, but they return early, so subscribers never see
            // them.
            if ((e.Control && (e.KeyCode == Keys.X)) || (e.Shift && (e.KeyCode == Keys.Delete)))
            {
                if (!this.ReadOnly)
                {
                    this.DoCut();
                }
                e.Handled = true;
                return;
            }

            // Alt plus a key is matched against recorded link hotkeys only while someone listens
            // to LinkButtonClick.
            if (e.Alt && this._linkButtonClick != null)
            {
                // e.KeyValue is the key code, compared with each link's stored HotKey. The most
                // recently added matching link is taken.
                ChatEditLinkObject link = this.GetLink(e.KeyValue);
                if (link != null)
                {
                    ChatEditClickEventArgs args = new ChatEditClickEventArgs(link.key, link.Command, link.Text, link.OnClick, ChatEditEventType.LinkButton);
                    this._linkButtonClick(this, args);
                    e.Handled = true;
                    return;
                }
            }

            // Keys not consumed above are forwarded with the control as the sender.
            if (this._keyDown != null)
            {
                this._keyDown(sender, e);
            }
        }

        private void _richTextBox_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
           

            // Every drag that enters, including drags from other applications, is offered as a
            // move, and the current selection is recorded as a possible source.
            e.Effect = DragDropEffects.Move;
            // The drop handler uses these values to delete the source text when the drag started
            // in this box.
            this._dragStart = this._richTextBox.SelectionStart;
            this._dragLength = this._richTextBox.SelectionLength;
            string str = this._richTextBox.SelectedText;
        }

        /// <summary>
        /// Counts text drops accepted by DragDrop. It is only incremented here.
        /// </summary>
        private int _count;

        /// <summary>
        /// Dropped text from inside this box is moved: the original selection is deleted and the
        /// text is inserted where the caret now is. Dropped contacts and files go to DragDrop
        /// subscribers.
        /// </summary>
        private void _richTextBox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // A string payload is handled as text or markup. The contact and file formats below
            // are checked independently afterwards.
            if (e.Data.GetDataPresent(typeof(string)))
            {
                string dropped = (string)e.Data.GetData(typeof(string));
                string text = string.Empty;
                
                // The helper returns whether the payload is markup and gives back its text.
                bool isMarkup = DragDropHelper.GetDragDropText(dropped, out text);
                
                // A text drop is accepted only after DragEnter has recorded a source selection.
                if ((this._dragStart != -1) || (this._dragLength != -1))
                {
                    // The drop position is the caret as it stands during the drop, read before any
                    // deletion.
                    int iPos = this._richTextBox.SelectionStart;
                    // The source is deleted only when the drag began in this box and the box is
                    // editable.
                    if (!this.ReadOnly && this._dragFromSelf)
                    {
                        this._richTextBox.SelectionStart = this._dragStart;
                        this._richTextBox.SelectionLength = this._dragLength;
                        this._richTextBox.SelectedText = string.Empty;
                    }
                    // A formatting pass runs over the caret area after the deletion.
                    if (!this._richTextBox.ReadOnly)
                    {
                        this.FormatRichTextBox(string.Empty, true, true);
                    }
                    // The recorded source is cleared so the next drop does not delete it again.
                    this._dragStart = -1;
                    this._dragLength = -1;
                    this._richTextBox.SelectionStart = iPos;
                    // The converter is applied only to plain dropped text. Markup keeps its
                    // content as it is.
                    if (this._convertString != null && !isMarkup)
                    {
                        text = this._convertString(text);
                    }
                    if (!this.ReadOnly)
                    {
                        // Stripping markup leaves only element text. It is then passed through
                        // StringHelper.EncodString before InsertString parses it.
                        if (this._FilterFontInfo)
                        {
                            text = FilterFontInfos(text);
                            text = StringHelper.EncodString(text);
                        }
                        // Dropped content goes through InsertString, so markup is parsed into
                        // styled text, links and objects.
                        this.InsertString(this._richTextBox.SelectionStart, text, this._sympolSize);
                        this.Focus();
                    }
                    // The counter is raised even when a read-only box skipped the insert.
                    this._count++;
                }
                else
                {
                    // Without a recorded source the text drop is refused.
                    e.Effect = DragDropEffects.None;
                }
            }

           
            // Data under this format id comes from the contact tree. Only buddy items are passed
            // on, as a contact.
            if (e.Data.GetDataPresent("{66FFF7D8-C9A4-4a5d-9707-82D22DF3633F}"))//从联系人树型控件中拖过来的数据
            {
                tree_widget.dragging_data draggingData = e.Data.GetData("{66FFF7D8-C9A4-4a5d-9707-82D22DF3633F}") as tree_widget.dragging_data;
                // The tree item's data decides whether this is a buddy. Other item kinds raise
                // nothing.
                if (draggingData.dragging_item.data is tree_widget_buddy)
                {
                    Contact buddy = (draggingData.dragging_item.data as tree_widget_buddy).contact;
                    if (_dragDrop != null)
                    {
                        ChatEditDropEventArgs args = new ChatEditDropEventArgs(buddy);
                        _dragDrop(this, args);
                    }
                }
            }
            // A contact object dropped under this format is passed to DragDrop subscribers. A
            // format present with no contact object returns at once.
            if (e.Data.GetDataPresent("Zenmevio.ZenmevioContact"))
            {
                Contact contact = e.Data.GetData("Zenmevio.ZenmevioContact") as Contact;
                // This early return also skips the file check and the form activation below.
                if (contact == null)
                {
                    return;
                }

                if (_dragDrop != null)
                {
                    ChatEditDropEventArgs args = new ChatEditDropEventArgs(contact);
                    _dragDrop(this, args);
                }
            }
            // File drops are reported as their path list. The box itself inserts nothing for them.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] sFileNames = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (_dragDrop != null)
                {
                    ChatEditDropEventArgs args = new ChatEditDropEventArgs(sFileNames);
                    _dragDrop(this, args);
                }
                // The effect is set to None here and again just below.
                e.Effect = DragDropEffects.None;
            }
            // The effect is None in every case, so the drag source is told that nothing was moved.
            e.Effect = DragDropEffects.None;
            try
            {
                // The window holding the box is brought to the front after a drop. A missing form
                // or any other failure is ignored.
                this._richTextBox.FindForm().Activate();
            }
            catch { }
        }

        /// <summary>
        /// When Enter is pressed, the font and colour of the previous character are carried onto
        /// the new line.
        /// </summary>
        private void _richTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Only Enter is handled. Every other key passes through untouched.
            if ((e.KeyChar == '\n') || (e.KeyChar == '\r'))
            {
                int selectionStart = _richTextBox.SelectionStart;
                // The selection is hidden while the style is probed, because probing moves the
                // selection.
                _richTextBox.HideFocusSelection(true, false);
                Font font = null;
                Color color = _richTextBox.SelectionColor;
                try
                {
                    // With the caret at the end, the style of the previous character is used.
                    if (_richTextBox.SelectionStart == _richTextBox.TextLength)
                    {
                        _richTextBox.Select(selectionStart - 1, 0);
                        font = _richTextBox.SelectionFont;
                        color = _richTextBox.SelectionColor;
                    }
                    else
                    {
                        // One character after the caret is selected to decide where the style
                        // comes from.
                        _richTextBox.Select(selectionStart, 1);
                        // When the next character is a line break, the previous character's font
                        // is also applied to that break, so the new line starts in the same font.
                        if (_richTextBox.SelectedText == "\n")
                        {
                            _richTextBox.Select(selectionStart - 1, 0);
                            font = _richTextBox.SelectionFont;
                            color = _richTextBox.SelectionColor;
                            _richTextBox.Select(selectionStart, 1);
                            _richTextBox.SelectionFont = font;
                        }
                        else if (!String.IsNullOrEmpty(_richTextBox.SelectedText))
                        {
                            // With other text after the caret, the style still comes from the
                            // character before the caret.
                            _richTextBox.Select(selectionStart - 1, 0);
                            font = _richTextBox.SelectionFont;
                            color = _richTextBox.SelectionColor;
                        }
                    }
                    // The caret is put back, and the chosen font and colour become the typing
                    // style.
                    _richTextBox.SelectionStart = selectionStart;
                    _richTextBox.SelectionLength = 0;
                    _richTextBox.SelectionFont = font;
                    _richTextBox.SelectionColor = color;
                }
                catch
                {
                }
                finally
                {
                    // Selection drawing is restored even when probing fails.
                    _richTextBox.HideFocusSelection(false, false);
                }
            }

        }

        /// <summary>
        /// Finds the link under the mouse. A command link goes to LinkButtonClick, and a shell link
        /// goes to LinkClick with its security level.
        /// </summary>
        private void _richTextBox_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
        {

            string text = e.LinkText;
            // The caret position is overwritten below by the position under the cursor.
            int charIndex = this._richTextBox.SelectionStart;

            Point p = new Point();
            // The link is found by where the cursor is, not by e.LinkText, so links with equal
            // text stay distinct.
            GetCursorPos(ref p);
            p = _richTextBox.PointToClient(p);

            charIndex = this._richTextBox.GetCharIndexFromPosition(p);

            // The first link whose range contains the index is handled. The end of the range is
            // inclusive, as in hover.
            foreach (ChatEditLinkObject link in this._linkObjectDict)
            {
                if ((charIndex >= link.Pos) && (charIndex <= (link.Pos + link.Text.Length)))
                {
                    string command = link.Command;
                    // Links without a shell command go to LinkButtonClick with their key and
                    // OnClick value. Shell links go to LinkClick with their security level and no
                    // key.
                    if (!link.IsShellCommand)
                    {
                        if (this._linkButtonClick != null)
                        {
                            ChatEditClickEventArgs args = new ChatEditClickEventArgs(
                                link.key, link.Command, link.Text, 
                                link.OnClick, ChatEditEventType.LinkButton);
                            this._linkButtonClick(this, args);
                            // Only a handled command link stops the search. After a shell link the
                            // loop goes on, so a later link whose range also holds the index is
                            // handled too.
                            return;
                        }
                    }
                    else
                    {
                        // When nobody listens to LinkClick, a click on a shell link does nothing.
                        if (this._linkClick != null)
                        {
                            ChatEditClickEventArgs args = new ChatEditClickEventArgs(null,
                                link.Command, link.Text, string.Empty, 
                                ChatEditEventType.Link);
                            // The security level recorded when the link was inserted travels with
                            // the event.
                            args.SecurityLevel = link.SecurityLevel;
                            this._linkClick(this, args);
                        }
                    }
                }

            }
        }

        private void _richTextBox_DoubleClick(object sender, System.EventArgs e)
        {

            // The double click is classified like the context menu: an OLE object under the
            // selection, or text.
            if (this._richTextBox.SelectionType == RichTextBoxSelectionTypes.Object)
            {
                if (this._doubleClick != null)
                {
                    REOBJECT reObject = this._richTextBox.GetOleObject(this._richTextBox.SelectionStart);
                    // The object is found through dwUser in the index dictionary.
                    ChatEditOleObject editObject = _oleObjIndexDict[(int)reObject.dwUser];
                    if (editObject is ChatEditImageObject)
                    {
                        ChatEditImageObject imageObject = editObject as ChatEditImageObject;
                        ChatEditClickEventArgs args = new ChatEditClickEventArgs(imageObject.Key, string.Empty, imageObject.Text, string.Empty, imageObject.ImageType);
                        this._doubleClick(this, args);
                    }
                    else if (editObject is ChatEditProgressBarObject)
                    {
                        ChatEditProgressBarObject progressBarObject = editObject as ChatEditProgressBarObject;
                        ChatEditClickEventArgs args = new ChatEditClickEventArgs(progressBarObject.Key, string.Empty, string.Empty, string.Empty, ChatEditEventType.PROGRESSBAR);
                        this._doubleClick(this, args);
                    }
                }
            }
            else
            {
                // A double click on text reports TEXT with no key.
                if (this._doubleClick != null)
                {
                    ChatEditClickEventArgs args = new ChatEditClickEventArgs(null, string.Empty, string.Empty , string.Empty , ChatEditEventType.TEXT ) ;
                    this._doubleClick(this, args);
                }
            }
        }
        #endregion
        #region public field
        public ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return this._richTextBox.ContextMenuStrip;
            }
            // The menu can be set only once; later assignments are ignored, so the Opening handler
            // is never attached twice.
            set
            {
                if (this._richTextBox.ContextMenuStrip == null)
                {
                    this._richTextBox.ContextMenuStrip = value;
                    this._richTextBox.ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(ContextMenuStrip_Opening);
                }
            }
        }

        public bool ConvertSymbol
        {
            get
            {
                // Conversion happens only when EnvHelper.DynamicGifCtlRegistered is also true.
                // Otherwise the stored value has no effect.
                return EnvHelper.DynamicGifCtlRegistered && _convertSymbol;
            }
            set
            {
                _convertSymbol = value;
            }
        }

        public Color ForeColor
        {
            get
            {
                return _richTextBox.SelectionColor;
            }
            set
            {
                // In an empty box the control's base colour changes too, so the first typed
                // character uses the new colour.
                if (_richTextBox.Text == string.Empty)
                {
                    if (_richTextBox.ForeColor != value)
                    {
                        _richTextBox.ForeColor = value;
                    }
                }
                // The colour also becomes the default for text without markup and for the reset
                // after the box is emptied.
                _richTextBox.SelectionColor = value;
                _defaultFontColor = value;
                _forecolor = value;
            }
        }

        public System.Drawing.Font DefaultTextFont
        {
            get
            {
                // The font is created lazily from the default family and size 12. Dispose releases
                // it.
                if (_textFont == null)
                {
                    _textFont = new Font(_defaultFontFamily, _defaultFontSize, FontStyle.Regular);
                }
                return _textFont;
            }
            // a copy, as Dispose disposes it: the windows hand in the user's one chat font
            set
            {
                _textFont = value == null ? null : (Font)value.Clone();
            }
        }

        public Font LinkButtonFont
        {
            get
            {
                if (_linkButtonFont == null)
                {
                    // The link font defaults to 10.5 points in the default family.
                    _linkButtonFont = new Font(_defaultFontFamily, _defaultLinkFontSize, FontStyle.Regular);
                }
                return _linkButtonFont;
            }
            set
            {
                _linkButtonFont = value;
            }
        }


        public Color LinkButtonColor
        {
            get
            {
                return _linkButtonColor;
            }
            set
            {
                _linkButtonColor = value;
            }
        }

        public Font LinkButtonHotKeyFont
        {
            get
            {
                if (_linkButtonHotKeyFont == null)
                {
                    // The hotkey label font defaults to the same size as plain text, 12 points.
                    _linkButtonHotKeyFont = new Font(_defaultFontFamily, _defaultFontSize, FontStyle.Regular);
                }
                return _linkButtonHotKeyFont;
            }
            set
            {
                _linkButtonHotKeyFont = value;
            }
        }

        public Color LinkButtonHotKeyColor
        {
            get
            {
                return _linkButtonHotKeyColor;
            }
            set
            {
                _linkButtonHotKeyColor = value;
            }
        }
        public bool AllowDrop
        {
            get
            {
                return this._richTextBox.AllowDrop;
            }
            set
            {
                // The setter changes EnableAutoDragDrop while the getter reads AllowDrop.
                this._richTextBox.EnableAutoDragDrop = value;
            }
        }


        /// <summary>
        /// The text goes through GetText, so images appear as their text and line breaks as "\r\n".
        /// </summary>
        public string SelectedText
        {
            get
            {
                return this.GetText(this.SelectionStart, this.SelectionLength);
            }
        }

        public void LockUpdate2(bool lockWindow) {
        }

        public void LockUpdate(bool lockWindow)
        {
        }

        /// <summary>
        /// 获取指定位置的文本。
        /// </summary>
        /// <param name="offset">获取文本开始的位置</param>
        /// <param name="length">获取文本的长度</param>
        /// <returns>文本内容</returns>
        public string GetText(int offset, int length)
        {
            // A negative offset is rejected. A negative length means up to the end of the box.
            if (offset < 0)
            {
                throw new System.ArgumentOutOfRangeException("offset");
            }

            // Example: offset 3 with length -1 in a 10-character box reads 7 characters.
            if (length < 0)
            {
                length = _richTextBox.TextLength - offset;
            }
            // A zero length returns an empty string without touching the control.
            if (length == 0)
            {
                return System.String.Empty;
            }

            StringBuilder sb = new StringBuilder();
            string text = _richTextBox.Text;
            if (string.IsNullOrEmpty(text))
            {
                text = this._richTextBox.Text;
            }
            try
            {
                // The OLE objects are read once. Each character position is then checked against
                // their cp values.
                List<REOBJECT> objs = _richTextBox.GetOleObjects();
                // Text positions and OLE object positions share one index. An image object adds
                // its text instead of its placeholder character, and is then removed from the list
                // so later lookups get shorter.
                for (int i = offset; i < offset + length; i++)
                {
                    // The search is linear over the remaining objects. Removing each image once it
                    // is found keeps later searches shorter.
                    REOBJECT obj = GetTextFromObject(objs, i);
                    if (obj == null)
                    {
                        char c = text[i];
                        // The rich edit control stores line breaks as a single '\n'; they are
                        // written out as "\r\n" for callers.
                        if (c == '\n')
                        {
                            sb.Append("\r\n");
                        }
                        else
                        {
                            sb.Append(c);
                        }
                    }
                    else
                    {
                        // dwUser must be a key of _oleObjIndexDict. A missing key throws and ends
                        // the walk in the catch below.
                        ChatEditImageObject imgObj = this._oleObjIndexDict[(int)obj.dwUser] as ChatEditImageObject;
                        if (imgObj != null)
                        {
                            sb.Append(imgObj.Text);
                            objs.Remove(obj);
                        }
                        else
                        {
                            // Objects that are not images, such as progress bars, keep the
                            // control's own placeholder character.
                            sb.Append(text[i]);
                        }
                    }
                }
            }
            catch
            { }
            // Any failure, such as a range past the end or an unknown object, returns what was
            // built up to that point.
            return sb.ToString();
        }

        /// <summary>
        /// Callers that do not need the image objects get them discarded.
        /// </summary>
        private string GetHtml(int offset, int length, params string[] tagFilters)
        {
            List<ChatEditImageObject> _imageObjects;
            return InnerGetHtml(offset, length, out _imageObjects, tagFilters);            
        }

        private string InnerGetHtml(int offset, int length, out List<ChatEditImageObject>imageObjects, params string[] tagFilters)
        {
            
            // Filled in text order with every image met, including duplicates. Callers use it to
            // find direct-send images.
            imageObjects = new List<ChatEditImageObject>();
            if (offset < 0)
            {
                throw new System.ArgumentOutOfRangeException("offset");
            }

            // A negative length reaches to the end of the box, as in GetText.
            if (length < 0)
            {
                length = _richTextBox.TextLength - offset;
            }

            if (length == 0)
            {
                return System.String.Empty;
            }
            // With no tag filters the plain text of the whole box is returned, even when offset
            // and length name only part of it.
            if (tagFilters.Length == 0)
            {
                return Text;
            }
            StringBuilder sb = new StringBuilder();
            try
            {
                // curData is the current character or object. tmpData is the run being built.
                SelectedData curData = null;
                SelectedData tmpData = null;
                int selStart = this._richTextBox.SelectionStart;
                int selLength = this._richTextBox.SelectionLength;
                // Selection drawing is hidden because GetSelectionData selects each character in
                // turn.
                _richTextBox.HideFocusSelection(true, false);
                this.LockUpdate(true);
                bool lastTextAtObject = false;
                // Reads one character at a time and merges neighbouring characters that share font
                // and colour into one run, so each run becomes one tagged HTML fragment.
                for (int i = offset; i < offset + length; i++)
                {
                    REOBJECT obj = null;
                    curData = null;
                    if (!lastTextAtObject)
                    {
                        // One OLE lookup per position. lastTextAtObject stays false here, so every
                        // position is checked.
                        obj = _richTextBox.GetOleObjectFromPosition(i);
                    }
                    if (obj == null)
                    {
                        // Each character is selected on its own to read its font and colour.
                        curData = GetSelectionData(i, i + 1);
                        // The converter is applied to each character separately, not to whole
                        // runs.
                        if (this._convertString != null)
                        {
                            curData.Text = this._convertString(curData.Text);
                        }
                    }
                    else
                    {
                        // The lookup uses dwUser, which holds the _oleIndex given at insertion
                        // time, so _oleObjIndexDict must stay keyed by that same index.
                        ChatEditImageObject imgObj = _oleObjIndexDict[(int)obj.dwUser] as ChatEditImageObject;
                        if (imgObj != null)
                        {
                            switch (imgObj.ImageType)
                            {
                                case ChatEditEventType.CustomEmotion:
                                    // Custom emoticons and direct-send images are written as their
                                    // XML so the receiving side can rebuild the object, not just a
                                    // shortcut.
                                    curData = new SelectedData(imgObj.CustomEmotion.ToMessageXML(), DefaultTextFont, ForeColor);
                                    break;
                                case ChatEditEventType.DirectSendImage:
                                    curData = new SelectedData(imgObj.DirectSendImage.ToXmlString(), DefaultTextFont, ForeColor);
                                    break;
                                default:
                                    curData = new SelectedData(this._convertString != null ? this._convertString(imgObj.Text) : imgObj.Text, DefaultTextFont, ForeColor);
                                    break;
                            }
                            // Images are collected even when the tag filters leave them without
                            // markup.
                            imageObjects.Add(imgObj);
                        }
                    }

                    // A position holding an unregistered object, or an object that is not an
                    // image, adds nothing.
                    if (curData == null)
                    {
                        continue;
                    }

                    // Objects carry DefaultTextFont and ForeColor, so an object between text in
                    // that style joins the text's run. Example: bold "ab" then regular "c" gives
                    // two runs, "<Font ...><B>ab</B></Font>" and "<Font ...>c</Font>".
                    if (tmpData != null)
                    {
                        if (!tmpData.TextFont.Equals(curData.TextFont) || !tmpData.TextColor.Equals(curData.TextColor))
                        {
                            sb.Append(GetHTMLFromData(tmpData, false, tagFilters));
                            tmpData = curData;
                        }
                        else
                        {
                            // The same font and colour extend the current run.
                            tmpData.Text += curData.Text;
                        }
                    }
                    else if (tmpData == null)
                    {
                        tmpData = curData;
                    }
                    else
                    {
                        tmpData.Text += curData.Text;
                    }
                }
                // The last open run is written after the loop.
                if (tmpData != null)
                {
                    sb.Append(GetHTMLFromData(tmpData, false, tagFilters));
                }
                // The per-character Select calls move the selection, so the user's selection is
                // put back afterwards.
                this._richTextBox.SelectionStart = selStart;
                this._richTextBox.SelectionLength = selLength;
                _richTextBox.HideFocusSelection(false, false);
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
            finally
            {
                this.LockUpdate(false);
            }
            return sb.ToString();
        }

        public string Text
        {
            get
            {
                // Reads through GetText, so images come back as their text and line breaks as
                // "\r\n".
                return GetText(0, -1);
            }
            set
            {
                // The raw text is set without markup parsing. Unlike the HTML setter, it leaves
                // _linkObjectDict and the OLE dictionaries as they are.
                _richTextBox.Text = value;
                // When the box is cleared, the typing style returns to the current ForeColor and
                // DefaultTextFont.
                if (_richTextBox.Text == string.Empty )
                {
                    try
                    {
                        _richTextBox.SelectionColor = ForeColor;
                        _richTextBox.SelectionFont = DefaultTextFont;
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }
        public string SelectedHTML
        {
            get
            {
                // Markup for the current selection only, with every supported tag.
                return this.GetHtml(_richTextBox.SelectionStart, _richTextBox.SelectionLength, allHtmlTag);

            }
        }

        public string HTML
        {
            get
            {
                // Markup for the whole box, with every supported tag.
                return this.GetHtml(0, -1, allHtmlTag);
            }
            set
            {
                // The text and recorded links are cleared before the new markup is parsed. OLE
                // entries stay until UpdateImage's cleanup finds their objects gone.
                this._richTextBox.Text = string.Empty;
                this._linkObjectDict.Clear();
                // The markup is appended at the end of the now empty box, at the configured symbol
                // size.
                this.AppentString(value);
            }
        }

        /// <summary>
        /// Returns null when no OLE object is selected.
        /// </summary>
        public OleKey SelectedKey
        {
            get
            {
                // -1 from the control means no single object is selected.
                int selIndex = this._richTextBox.GetSelectedObjectIndex();
                if (selIndex == -1)
                {
                    return null;
                }
                // The index from the control is used directly as the dictionary key.
                ChatEditOleObject oleObj = this._oleObjIndexDict[selIndex];
                return oleObj.Key;
            }
        }

        public int Length
        {
            get
            {
                // The control's own length, where each embedded object counts as one character.
                return this._richTextBox.TextLength;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return this._richTextBox.ReadOnly;
            }
            set
            {
                this._richTextBox.ReadOnly = value;
            }
        }

        /// <summary>
        /// Write-only. Setting null turns conversion off for reading, pasting and dropping.
        /// </summary>
        public DelegateConvert ConvertString
        {
            set
            {
                this._convertString = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return this._richTextBox.Enabled;
            }
            set
            {
                this._richTextBox.Enabled = value;
            }
        }

        public int SelectionStart
        {
            get
            {
                return this._richTextBox.SelectionStart;
            }
            set
            {
                this._richTextBox.SelectionStart = value;
            }
        }

        public int SelectionLength
        {
            get
            {
                return this._richTextBox.SelectionLength;
            }
            set
            {
                this._richTextBox.SelectionLength = value;
            }
        }

        /// <summary>
        /// The setter moves the caret to the end first, so the indent applies from the end of the
        /// text.
        /// </summary>
        public int SelectionIdent
        {
            get
            {
                return this._richTextBox.SelectionIndent;
            }
            set
            {
                this.SelectionStart = this.Length;
                this._richTextBox.SelectionIndent = value;
            }
        }

        /// <summary>
        /// Reads and writes the selection's character offset.
        /// </summary>
        public int SelectionCharset
        {
            get
            {
                return this._richTextBox.SelectionCharOffset;
            }
            set
            {
                this._richTextBox.SelectionCharOffset = value;
            }
        }
        public Font SelectionFont
        {
            // a copy, as Windows' rich edit hands out: Mono's is the box's own font (the default
            // font of every control while none is set), and the windows keep what they read here
            // after this manager disposes the font it was set to
            get
            {
                Font font = this._richTextBox.SelectionFont;
                return font == null ? null : (Font)font.Clone();
            }
            // The font change is marked as coming from code so TextChanged does not reformat the
            // text.
            set
            {
                _firedByFunction = true;

                // In an empty box the control's base font is set too, so the first typed character
                // uses it.
                if (_richTextBox.Text == string.Empty )
                {
                    try
                    {
                        this._richTextBox.Font = value;
                    }
                    catch (System.Exception e)
                    {
                        ClientLogger.WriteException(e);
                    }
                }

                try
                {
                    this._richTextBox.SelectionFont = value;
                }
                catch (System.Exception e)
                {
                    ClientLogger.WriteException(e);
                }
                // The flag is cleared before the copy is taken, since cloning does not touch the
                // box.
                _firedByFunction = false;
                // A clone becomes the default font, so Dispose releases this copy and not the
                // caller's font.
                _textFont = value == null ? null : (Font)value.Clone();
            }
        }

        /// <summary>
        /// Size.Empty means images use their natural size. Otherwise it is the size for emoticon
        /// images inserted without an explicit size.
        /// </summary>
        public Size SympolSize
        {
            get
            {
                return this._sympolSize;
            }
            set
            {
                this._sympolSize = value;
            }
        }

        /// <summary>
        /// When false, pasting or dropping images and direct-send XML in markup insert nothing.
        /// </summary>
        public bool CanInsertImage
        {
            get
            {
                return this._canInsertImage;
            }
            set
            {
                _canInsertImage = value;
            }
        }

        #endregion

        #region 剪贴板
        public bool CanCopy
        {
            get
            {
                if (_richTextBox.SelectionLength > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public bool CanPaste
        {
            get
            {
                // The same lookup that paste uses, so the answer matches what DoPaste would get.
                object data = PeekClipboardConten();
                // An empty string counts as nothing to paste. Any other object, such as an image,
                // counts as pasteable.
                if (data is string && string.IsNullOrEmpty((string)data))
                {
                    return false;
                }
                else
                {
                    return data != null;
                }
            }
        }
        public bool CanCut
        {
            get
            {
                // Cut is offered whenever copy is, whether or not the box is read-only.
                return this.CanCopy;
            }
        }
        public bool CanUndo
        {
            get
            {
                return _richTextBox.CanUndo;
            }
        }

        /// <summary>
        /// After inserting the text, the caret takes the font and colour of the character before
        /// it, so typing carries on in the same style.
        /// </summary>
        public bool DoPaste()
        {
            bool pasted = false;

            // The clipboard is read with this client's format first, then image, then text.
            object data = PeekClipboardConten();
            if (
                !string.IsNullOrEmpty(data as string))
            {
                // Any string, including plain text from other programs, is treated as markup by
                // InsertString.
                string text = data as string;

                // The current selection is deleted first, so the paste replaces it.
                _richTextBox.SelectedText = string.Empty;
                // The paste goes in at the caret at the configured symbol size.
                this.InsertString(this._richTextBox.SelectionStart, text, this._sympolSize);
                // TextChanged is called directly. _firedByFunction has been cleared by
                // InsertString's finally, so a formatting pass runs on the caret area.
                this._richTextBox_TextChanged(null, null);
                // InsertString leaves the caret after the pasted content, and the style probe
                // starts from there.
                int iPos = this._richTextBox.SelectionStart;
                _richTextBox.HideFocusSelection(true, false);
                Font font = null;
                Color color = _richTextBox.SelectionColor;
                try
                {
                    // The same style probe as the Enter key: the font and colour of the character
                    // before the caret become the typing style.
                    if (_richTextBox.SelectionStart == _richTextBox.TextLength)
                    {
                        _richTextBox.Select(iPos - 1, 0);
                        font = _richTextBox.SelectionFont;
                        color = _richTextBox.SelectionColor;
                    }
                    else
                    {
                        _richTextBox.Select(iPos, 1);
                        if (_richTextBox.SelectedText == "\n")
                        {
                            _richTextBox.Select(iPos - 1, 0);
                            font = _richTextBox.SelectionFont;
                            color = _richTextBox.SelectionColor;
                            _richTextBox.Select(iPos, 1);
                            _richTextBox.SelectionFont = font;
                        }
                        else if (!String.IsNullOrEmpty(_richTextBox.SelectedText))
                        {
                            _richTextBox.Select(iPos - 1, 0);
                            font = _richTextBox.SelectionFont;
                            color = _richTextBox.SelectionColor;
                        }
                    }
                    _richTextBox.SelectionStart = iPos;
                    _richTextBox.SelectionLength = 0;
                    _richTextBox.SelectionFont = font;
                    _richTextBox.SelectionColor = color;
                    pasted = true;
                }
                catch
                {
                }
                finally
                {
                    _richTextBox.HideFocusSelection(false, false);
                }

            }
            else if (data is Image)
            {
                // A pasted image is a direct-send image, subject to CanInsertImage and the size
                // check.
                if (this.InsertDirectSendImage(data as Image))
                {
                    pasted = true;
                }
            }
            // False when nothing usable was on the clipboard, the style probe failed, or the image
            // was refused.
            return pasted;
        }

        /// <summary>
        /// IM的Copy功能要求粘贴时不要带IM本身所用的文字的字体、颜色等信息。
        /// </summary>
        /// <returns></returns>
        public bool DoPasteWithNoFonts()
        {
            bool pasted = false;

            object data = PeekClipboardConten();
            if (!string.IsNullOrEmpty(data as string))
            {
                string text = data as string;
                // Markup is reduced to element text, so pasted text loses fonts and colours. It
                // then goes through the same insert and style probe as DoPaste.
                text = FilterFontInfos(text);
                text = StringHelper.EncodString(text);
                _richTextBox.SelectedText = string.Empty;
                this.InsertString(this._richTextBox.SelectionStart, text, this._sympolSize);
                this._richTextBox_TextChanged(null, null);
                int iPos = this._richTextBox.SelectionStart;
                _richTextBox.HideFocusSelection(true, false);
                Font font = null;
                Color color = _richTextBox.SelectionColor;
                try
                {
                    if (_richTextBox.SelectionStart == _richTextBox.TextLength)
                    {
                        _richTextBox.Select(iPos - 1, 0);
                        font = _richTextBox.SelectionFont;
                        color = _richTextBox.SelectionColor;
                    }
                    else
                    {
                        _richTextBox.Select(iPos, 1);
                        if (_richTextBox.SelectedText == "\n")
                        {
                            _richTextBox.Select(iPos - 1, 0);
                            font = _richTextBox.SelectionFont;
                            color = _richTextBox.SelectionColor;
                            _richTextBox.Select(iPos, 1);
                            _richTextBox.SelectionFont = font;
                        }
                        else if (!String.IsNullOrEmpty(_richTextBox.SelectedText))
                        {
                            _richTextBox.Select(iPos - 1, 0);
                            font = _richTextBox.SelectionFont;
                            color = _richTextBox.SelectionColor;
                        }
                    }
                    _richTextBox.SelectionStart = iPos;
                    _richTextBox.SelectionLength = 0;
                    _richTextBox.SelectionFont = font;
                    _richTextBox.SelectionColor = color;
                    pasted = true;
                }
                catch
                {
                }
                finally
                {
                    _richTextBox.HideFocusSelection(false, false);
                }

            }
            else if (data is Image)
            {
                // Images are handled exactly as in DoPaste.
                if (this.InsertDirectSendImage(data as Image))
                {
                    pasted = true;
                }
            }
            return pasted;
        }

        /// <summary>
        /// Removes markup from pasted HTML and keeps only element text. Input that is not
        /// well-formed XML is returned unchanged.
        /// </summary>
        private static string FilterFontInfos(string input)
        {
            // Empty input returns null, not an empty string.
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                // A null resolver stops external entities from being loaded while parsing.
                doc.XmlResolver = null;
                // Wrapping in one root element lets fragments with several top-level nodes parse.
                // Example: "a<Font>b</Font>c" gives "abc".
                doc.LoadXml(string.Format("<Root>{0}</Root>", input));
                StringBuilder sb = new StringBuilder();

                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {

                    // Text nodes give their value with entities decoded, so "a &amp; b" becomes "a
                    // & b".
                    if (node.NodeType == XmlNodeType.Text)
                    {
                        sb.Append(node.Value);
                    }
                    else if (node.NodeType == XmlNodeType.Element)
                    {
                        // An element contributes all its nested text, whatever its tags.
                        sb.Append(node.InnerText);
                    }
                    else
                    {
                        // Other nodes, such as CDATA sections or comments, are kept as their XML,
                        // markers included.
                        sb.Append(node.OuterXml);
                    }
                }
                return sb.ToString();
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
            // Input that cannot be parsed is returned exactly as given.
            return input;
        }

        /// <summary>
        /// Prefers this client's own HTML format, which is taken without conversion, then an image,
        /// then Unicode or ANSI text, which is passed through _convertString.
        /// </summary>
        private object PeekClipboardConten()
        {
            // A clipboard object that is not a DataObject is read through the static Clipboard
            // text calls further down.
            DataObject dataObject = System.Windows.Forms.Clipboard.GetDataObject() as DataObject;
            bool processConvertString = true;
            object data = null;
            // An empty clipboard gives null.
            if (dataObject != null && dataObject.GetFormats().Length == 0)
            {
                return null;
            }
            if (dataObject != null)
            {
                // This client's own format wins and is used without conversion.
                object customData = dataObject.GetData(_fetion_unicode_html_format);
                if (customData != null)
                {
                    data = customData as string;
                    processConvertString = false;
                }
                else if (dataObject.ContainsImage())
                {
                    // An image is returned as an Image object, with no text conversion.
                    data = dataObject.GetImage();
                    processConvertString = false;
                }
                else if (dataObject.ContainsText(TextDataFormat.Html))
                {
                    // An HTML clipboard is read as Unicode text, not as HTML markup.
                    processConvertString = true;
                    data = dataObject.GetText(TextDataFormat.UnicodeText);
                }
                // For every text case the best text format is read: Unicode first, then ANSI text,
                // then the default text.
                if (processConvertString)
                {
                    if (dataObject.ContainsText(TextDataFormat.UnicodeText))
                    {
                        data = dataObject.GetText(TextDataFormat.UnicodeText);
                    }
                    else if (dataObject.ContainsText(TextDataFormat.Text))
                    {
                        data = dataObject.GetText(TextDataFormat.Text);
                    }
                    else
                    {
                        data = dataObject.GetText();
                    }
                }
            }
            else if (Clipboard.ContainsText(TextDataFormat.UnicodeText))
            {
                // The same order is used when the clipboard object is not a DataObject.
                data = Clipboard.GetText(TextDataFormat.UnicodeText);
            }
            else if (Clipboard.ContainsText(TextDataFormat.Text))
            {
                data = Clipboard.GetText(TextDataFormat.Text);
            }
            else
            {
                data = Clipboard.GetText();
            }
            // The converter is applied only to non-empty text that did not come from this client's
            // format.
            if (!string.IsNullOrEmpty(data as string))
            {
                if ((_convertString != null))
                {
                    if ( processConvertString)
                    {
                        data = _convertString(data as string);
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Puts three formats on the clipboard: this client's HTML for lossless pasting within the
        /// client, an image when one object is selected, and Unicode text for other applications.
        /// </summary>
        public void DoCopy()
        {
            bool copied = false;
            DataObject dataObject = new DataObject();
            // Temp files are written first, so the markup can refer to direct-send images by id
            // when it is pasted elsewhere.
            this.SaveDirectSendImageToTempFile(this._richTextBox.SelectionStart, this._richTextBox.SelectionLength);
            string text = this.SelectedHTML;
            if (!string.IsNullOrEmpty(text))
            {
                // autoConvert false keeps the markup under this format name only, so other
                // programs do not receive it as text.
                dataObject.SetData(_fetion_unicode_html_format, false, text);
                copied = true;
            }
            // A whole-object selection also provides an image for other programs.
            if (this._richTextBox.SelectionType == RichTextBoxSelectionTypes.Object)
            {
                Image image = this.GetImageFromSelectedObject();
                if (image != null)
                {
                    dataObject.SetImage(image);
                    copied = true;
                }
            }
            // Plain text comes from GetText, so images appear as their text.
            text = this.SelectedText;
            if (!string.IsNullOrEmpty(text))
            {
                dataObject.SetText(text, TextDataFormat.UnicodeText);
                copied = true;
            }
            // The clipboard is touched only when at least one format was added. An empty selection
            // leaves it unchanged.
            if (copied)
            {
                try
                {
                    Clipboard.SetDataObject(dataObject);
                }
                catch (System.Exception e)
                {
                    ClientLogger.WriteException(".NET内部剪贴板处理异常，下次遇到时抓个Dump分析一下。注意保留现场以及粘贴的内容！", e);
                }
            }
        }

        private Image GetImageFromSelectedObject()
        {
            try
            {
                // The object at the selection start is the selected one.
                REOBJECT _reObject = this._richTextBox.GetOleObject(this._richTextBox.SelectionStart);
                // Objects this manager did not register give no image.
                if (!_oleObjIndexDict.ContainsKey((int)_reObject.dwUser))
                {
                    return null;
                }
                ChatEditOleObject _editObject = this._oleObjIndexDict[(int)_reObject.dwUser];
                if (_editObject is ChatEditImageObject)
                {
                    ChatEditImageObject imageObject = _editObject as ChatEditImageObject;
                    AmigoImage image = null;
                    // Custom emoticons are checked first, through the custom cache by id.
                    if (imageObject.CustomEmotion != null)
                    {
                        image = InnerGetEmoticonImage(imageObject.CustomEmotion.Id, true);
                        return image.Image;
                    }
                    else if (imageObject.ImageType == ChatEditEventType.SystemEmotion)
                    {
                        image = InnerGetEmoticonImage(imageObject.Text, false);
                        return image.Image;
                    }
                    else if (imageObject.ImageType == ChatEditEventType.DirectSendImage)
                    {
                        // A direct-send image returns its own image, not a cached one.
                        return imageObject.DirectSendImage.Image;
                    }
                    else 
                    {
                        // Other image types, such as icons and photo thumbnails, are not copied as
                        // images.
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
                return null;
            }

        }

        public void DoCut()
        {
            // The selection is copied before it is deleted, so the clipboard holds what was cut.
            this.DoCopy();
            this._richTextBox.SelectedText = string.Empty;
        }

        public void DoUndo()
        {
            _richTextBox.Undo();
        }

        public bool Focus()
        {
            return this._richTextBox.Focus();
        }


        #endregion
        #region 编辑方法
        /// <summary>
        /// Inserts a line break by rewriting all text from iPos to the end, then moves the caret
        /// one past where it was.
        /// </summary>
        public void InsertCRLF(int iPos)
        {
            // Example: in "abcdef" with iPos 2 and the caret at 4, the tail "cdef" becomes
            // "\ncdef" and the caret ends at 5.
            int selectionStart = this._richTextBox.SelectionStart;
            this._richTextBox.SelectionStart = iPos;
            this._richTextBox.SelectionLength = this._richTextBox.Text.Length - iPos;
            string text = this._richTextBox.SelectedText;
            // The whole tail from iPos is selected and replaced by a line break followed by the
            // same text.
            this._richTextBox.SelectedText = "\n" + text;
            this._richTextBox.SelectionLength = 0;
            this._richTextBox.SelectedText = string.Empty;
            // The caret moves one character further, whether it was before or after iPos.
            this._richTextBox.SelectionStart = selectionStart + "\n".Length;
        }

        public void AppendCRLF()
        {
            _firedByFunction = true ;
            // The caret goes to the end with the new line, as AppendText leaves it on Windows;
            // Mono's RichTextBox keeps a selection made before (a link's) and then fails in
            // SelectionFont.
            this._richTextBox.SelectionLength = 0;
            this._richTextBox.AppendText("\n");
            _firedByFunction = false;
        }

        /// <summary>
        /// Turns a link back into plain black text in the default font and forgets it, leaving the
        /// text where it is.
        /// </summary>
        public void CancelLink(OleKey key)
        {
            // The colour is looked up by name, and the default text font is used.
            this.CancelLinkWithPara(key, this.DefaultTextFont, Color.FromName("Black"));
        }
        public void CancelLinkWithPara(OleKey key, Font font, Color color)
        {
            // The flag keeps the restyling from starting a formatting pass.
            _firedByFunction = true;
            int selectionStart = this._richTextBox.SelectionStart;

            ChatEditLinkObject linkRemove = null;
            if (font == null)
            {
                font = this.DefaultTextFont;
            }
            // Only the first link with this key is changed and removed. Its text stays where it
            // is, so no Pos values change.
            foreach (ChatEditLinkObject link in this._linkObjectDict)
            {
                if (link.key == key)
                {
                    linkRemove = link;
                    this._richTextBox.SelectionStart = link.Pos;
                    this._richTextBox.SelectionLength = link.Text.Length;
                    // The link formatting is removed from the link text before font and colour are
                    // reset.
                    this._richTextBox.SetSelectionLink(false);
                    try
                    {
                        this._richTextBox.SelectionFont = font;
                    }
                    catch (System.Exception e)
                    {
                        ClientLogger.WriteException(e);
                    }
                    this._richTextBox.SelectionColor = color;
                    this._richTextBox.SelectionLength = 0;
                    break;
                }
            }
            // The record is removed after the loop, since the list cannot change while it is
            // enumerated.
            if (linkRemove != null)
            {
                this._linkObjectDict.Remove(linkRemove);
            }
            // The caret goes back to where it was. Any selection length is dropped.
            this._richTextBox.SelectionStart = selectionStart;
            _firedByFunction = false;
        }

        /// <summary>
        /// Deletes a link's text and hotkey label, then moves every later link left by that length
        /// so their Pos values still match the box.
        /// </summary>
        public void RemoveLink(OleKey key)
        {
            _firedByFunction = true;
            int selectionStart = this._richTextBox.SelectionStart;
            // Set once the link is found. Each link after it in the list is then moved left.
            bool removed = false;
            int removedLength = 0;
            ChatEditLinkObject removeItem = null;
            // Only links after the removed one in the list are moved. That matches the text only
            // when links were inserted in text order, as the append methods do.
            foreach (ChatEditLinkObject link in this._linkObjectDict)
            {
                if (link.key == key)
                {
                    // The box is made writable for the delete and set to read-only again
                    // afterwards, so it ends read-only even if it started writable.
                    this.ReadOnly = false;
                    this._richTextBox.SelectionStart = link.Pos;
                    // Example: the link "Open" with a hotkey label " (Alt+D) " removes 4 + 9 = 13
                    // characters, so a later link at 30 moves to 17.
                    removedLength = link.Text.Length + ((link.HotKey == (int)Keys.None) ? 0 : link.HotKeyText.Length);
                    this._richTextBox.SelectionLength = link.Text.Length;
                    this._richTextBox.SetSelectionLink(false);
                    this._richTextBox.SelectionStart = link.Pos;
                    this._richTextBox.SelectionLength = removedLength;

                    // This position is computed from offsets before the delete. The lookup below
                    // also uses unshifted Pos values, since the shift happens later in the loop.
                    int secStart = this._richTextBox.SelectionStart + this._richTextBox.SelectionLength + 1;
                    int defaultStart = this._richTextBox.SelectionStart;
                    this._richTextBox.SelectedText = string.Empty;

                    // Deleting text can clear the link formatting on the link that follows, so
                    // that link is marked again at the position the deleted one started.
                    ChatEditLinkObject linkObjtmp = this.GetLinkFromPos(secStart);
                    if (linkObjtmp != null)
                    {
                        this._richTextBox.Select(defaultStart, linkObjtmp.Text.Length);
                        this._richTextBox.SetSelectionLink(true);
                    }
                    removeItem = link;
                    removed = true;
                    this.ReadOnly = true;
                }
                else if (removed)
                {
                    // Links further along are shifted by the full removed length, hotkey label
                    // included.
                    link.Pos -= removedLength;
                }
            }
            // The record is removed once the enumeration has finished.
            if (removeItem != null)
            {
                this._linkObjectDict.Remove(removeItem);
            }
            this._richTextBox.SelectionStart = selectionStart;
            _firedByFunction = false;
        }

        private void InsertHtmlLink(int iPos, OleKey key, string LinkText, string commandName, string OnCommand, Color color, Font forcedHistoryFont)
        {
            // The command dictionary has one entry, mapping the command name to its handler text.
            // The link text also serves as the link command.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add(commandName, OnCommand);
            this.InsertLink(iPos, key, LinkText, LinkText, dic, Keys.None, forcedHistoryFont);
        }

        public void InsertLink(int iPos, OleKey key, string LinkText, string LinkCommand)
        {
            // A link with no command table, no hotkey and the default link font.
            this.InsertLink(iPos, key, LinkText, LinkCommand, null, Keys.None, null);
        }
        /// <summary>
        /// Inserts link text and records it in _linkObjectDict. Pos is the character offset of the
        /// text and is what click and hotkey lookup rely on.
        /// </summary>
        public void InsertLink(int iPos, OleKey key, string LinkText, string LinkCommand, Dictionary<string, string> command, Keys hotKey, Font forcedHistoryFont)
        {
            _firedByFunction = true;
            // The text is inserted in the link colour and font, and is then marked as a link
            // below.
            this.InsertRichTextPlainString(iPos, LinkText, forcedHistoryFont == null ? this.LinkButtonFont : forcedHistoryFont, this.LinkButtonColor);
            // startPos is where the hotkey label goes, straight after the link text.
            int startPos = iPos + LinkText.Length;

            // With no hotkey, the hotkey label is built but never inserted into the box; it is
            // only stored on the link object.
            if (hotKey == Keys.None)
            {
                string hotKeyText = " (" + Keys.Alt.ToString() + "+" + (hotKey & ~Keys.Alt).ToString() + ") ";
                // The link text is selected to set its font and link formatting.
                this._richTextBox.SelectionStart = iPos;
                this._richTextBox.SelectionLength = LinkText.Length;
                try
                {
                    this._richTextBox.SelectionFont = forcedHistoryFont == null ? this.LinkButtonFont : forcedHistoryFont;
                }
                catch (System.Exception e)
                {
                    ClientLogger.WriteException(e);
                }
                // The record keeps the hotkey and label so RemoveLink can compute the length to
                // delete.
                this._richTextBox.SetSelectionLink(true);
                ChatEditLinkObject linkObj = new ChatEditLinkObject(iPos, key, LinkText, LinkCommand, hotKey, command, hotKeyText);
                this._linkObjectDict.Add(linkObj);
            }
            else
            {
                // With a hotkey, a label such as " (Alt+D) " is inserted straight after the link
                // text in the hotkey font and colour.
                string hotKeyText = " (" + Keys.Alt.ToString() + "+" + (hotKey & ~Keys.Alt).ToString() + ") ";
                // The label is inserted without emoticon parsing, in the hotkey colour.
                InsertRichTextString(startPos, hotKeyText, forcedHistoryFont == null ? this.LinkButtonHotKeyFont : forcedHistoryFont, this.LinkButtonHotKeyColor, this._sympolSize, false, false);
                this._richTextBox.SelectionStart = iPos;
                this._richTextBox.SelectionLength = LinkText.Length;
                this._richTextBox.SetSelectionLink(true);
                try
                {
                    this._richTextBox.SelectionFont = forcedHistoryFont == null ? this.LinkButtonFont : forcedHistoryFont;
                }
                catch (System.Exception e)
                {
                    ClientLogger.WriteException(e);
                }

                // In this branch the label is in the box, so RemoveLink deletes link text and
                // label together.
                ChatEditLinkObject linkObj = new ChatEditLinkObject(iPos, key, LinkText, LinkCommand, hotKey, command, hotKeyText);
                this._linkObjectDict.Add(linkObj);
            }

            _firedByFunction = false;
        }

        /// <summary>
        /// Puts a security icon in front of the URL. The link starts at iPos + 1 because the icon
        /// takes one character; the return value is the URL length plus 1.
        /// </summary>
        public int InsertTextURLLinkWithSecurityIcon(int iPos, OleKey key, string LinkText, string LinkCommand, string toolTip, URLSecurityLevel securityLevel, Font font)
        {
            _firedByFunction = true;
            // Any level other than URLSecurityLevel.Safe or Suspected gets the unsafe icon.
            if (securityLevel == URLSecurityLevel.Safe)
            {
                Image smallSafeUrlImage = ZenmevioResources.GetImage("Images.safeurlSmallV4.png");
                InsertImage(iPos, smallSafeUrlImage, string.Empty, OleKeyManager.NewKey(), smallSafeUrlImage.Size, false, ChatEditEventType.IMAGE);
            }
            else if (securityLevel == URLSecurityLevel.Suspected)
            {
                Image smallPhishingWebsiteImage = ZenmevioResources.GetImage("Images.PhishingWebsiteSmall.png");
                InsertImage(iPos, smallPhishingWebsiteImage, string.Empty, OleKeyManager.NewKey(), smallPhishingWebsiteImage.Size, false, ChatEditEventType.IMAGE);
            }
            else
            {
                Image smallUnsafeUrlImage = ZenmevioResources.GetImage("Images.unsafeurlSamllV4.png");
                InsertImage(iPos, smallUnsafeUrlImage, string.Empty, OleKeyManager.NewKey(), smallUnsafeUrlImage.Size, false, ChatEditEventType.IMAGE);
            }

            // The link record starts after the icon, so its Pos points at the URL text.
            this.InsertTextURLLinkEx(iPos + 1, key, LinkText, LinkCommand, toolTip, securityLevel, font);
            _firedByFunction = false;
            // Example: a 10-character URL returns 11, which InsertRichTextString adds to its
            // position and count.
            return LinkText.Length + 1;
        }
        public void InsertTextURLLink(int iPos, OleKey key, string LinkText, string LinkCommand, string toolTip, URLSecurityLevel securityLevel, Font font)
        {
            _firedByFunction = true;
            bool DeScription = true;
            // The text takes the link colour but the font given by the caller.
            this.InsertRichTextPlainString(iPos, LinkText, font, this.LinkButtonColor);
            int startPos = iPos + LinkText.Length;

            // The new text is selected so it can be marked as a link straight away.
            this._richTextBox.SelectionStart = iPos;
            this._richTextBox.SelectionLength = LinkText.Length;
            this._richTextBox.SetSelectionLink(true);
            // The record carries the tooltip and security level that hover and LinkClicked use.
            ChatEditLinkObject linkObj = new ChatEditLinkObject(iPos, key, LinkText, LinkCommand, toolTip, securityLevel, DeScription);
            this._linkObjectDict.Add(linkObj);
            _firedByFunction = false;
        }

        /// <summary>
        /// Does not set link formatting itself; RefreshLink or a later pass applies it.
        /// </summary>
        public void InsertTextURLLinkEx(int iPos, OleKey key, string LinkText, string LinkCommand, string toolTip, URLSecurityLevel securityLevel, Font font)
        {
            _firedByFunction = true;
            bool DeScription = true;
            this.InsertRichTextPlainString(iPos, LinkText, font, this.LinkButtonColor);
            int startPos = iPos + LinkText.Length;

            ChatEditLinkObject linkObj = new ChatEditLinkObject(iPos, key, LinkText, LinkCommand, toolTip, securityLevel, DeScription);
            this._linkObjectDict.Add(linkObj);
            _firedByFunction = false;
        }

        /// <summary>
        /// A single image character serves as a clickable link. Its recorded text is one space so
        /// its length matches the one-character object.
        /// </summary>
        public void InsertImageURLLink(int iPos, OleKey linkKey, string LinkCommand, string toolTip, URLSecurityLevel securityLevel, Image linkImage, Size imageSize, Font font)
        {
            _firedByFunction = true;
            // The image gets its own fresh key. linkKey names only the link record, which
            // CancelLink and RemoveLink look up.
            this.InsertImage(iPos, linkImage, string.Empty, OleKeyManager.NewKey(), imageSize, false, ChatEditEventType.IMAGE);
            this._richTextBox.SelectionStart = iPos;
            this._richTextBox.SelectionLength = 1;
            this._richTextBox.SetSelectionLink(true);
            // A single space as text gives the record length 1, so hover and click ranges cover
            // the image character plus the one after it.
            ChatEditLinkObject linkObj = new ChatEditLinkObject(iPos, linkKey, " ", LinkCommand, toolTip, securityLevel, true);
            this._linkObjectDict.Add(linkObj);
            _firedByFunction = false;
        }

        public void AppendLink(OleKey key, string LinkText, string LinkCommand, Keys hotKey)
        {
            _firedByFunction = true;
            // The link goes in at the current end of the text.
            this.InsertLink(this._richTextBox.TextLength, key, LinkText, LinkCommand, null, hotKey, null);
            _firedByFunction = false;
        }

        public void AppendLink(OleKey key, string LinkText, string LinkCommand)
        {
            _firedByFunction = true;
            InsertLink(this._richTextBox.TextLength, key, LinkText, LinkCommand, null, Keys.None, null);
            _firedByFunction = false;
        }

        /// <summary>
        /// Inserts text with a given font and colour, without parsing emoticons, and puts the
        /// caller's selection back afterwards.
        /// </summary>
        public void InsertRichTextPlainString(int iPos, string sText, Font font, Color color)
        {
            _firedByFunction = true;
            // The caret is saved before it moves to iPos. The remaining selection state is read at
            // iPos.
            int selectionStart = this._richTextBox.SelectionStart;
            this._richTextBox.SelectionStart = iPos;
            int selectionLength = this._richTextBox.SelectionLength;
            Color selectionColor = this._richTextBox.SelectionColor;
            Font selectionFont = this._richTextBox.SelectionFont;
            // Colour and font are set at the insertion point, so the inserted text takes them.
            this._richTextBox.SelectionColor = color;
            try
            {
                // a copy, as Windows' rich edit takes it: Mono's box keeps the font itself, and the
                // callers dispose theirs once the text is in (the direct SMS history then threw on paint)
                this._richTextBox.SelectionFont = UseDefaultFont ? DefaultTextFont : (Font)font.Clone();
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
            // The control inserts at the caret, which is now at iPos.
            this._richTextBox.InsertString(sText);
            iPos += sText.Length;
            // The caret returns to its saved offset. It does not move with the text, so an insert
            // before it leaves it earlier in the original text.
            this._richTextBox.SelectionStart = selectionStart;
            this._richTextBox.SelectionColor = selectionColor;
            this._richTextBox.SelectionLength = selectionLength;
            try
            {
                this._richTextBox.SelectionFont = selectionFont;
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
            _firedByFunction = false;
        }

        public void AppendRichTextPlainString(string sText, Font font, Color color)
        {
            this.InsertRichTextPlainString(this._richTextBox.TextLength, sText, font, color);
        }

        public void AppendRichTextPlainString(string sText)
        {
            // The text takes the style of the current selection.
            this.InsertRichTextPlainString(this._richTextBox.TextLength, sText, this._richTextBox.SelectionFont, this._richTextBox.SelectionColor);
        }

        public int InsertRichTextString(int iPos, string sText, Font font, Color color)
        {
            return this.InsertRichTextString(iPos, sText, font, color, this._sympolSize);
        }
        public int InsertRichTextString(int iPos, string sText, Font font, Color color, Size size)
        {
            // Both emoticon kinds are parsed.
            return this.InsertRichTextString(iPos, sText, font, color, size, true, true);
        }

        public bool IsDirectSMS
        {
            set
            {
                _IsDirectSMS = true;
            }
        }

        /// <summary>
        /// Inserts plain text at iPos, turning system emoticons, custom emoticons and URLs into
        /// objects when symbol conversion is on. Returns the number of characters the box grew by,
        /// where each image counts as 1.
        /// </summary>
        public int InsertRichTextString(int iPos, string sText, Font font, Color color, Size size, bool forceParseCustomEmotion, bool forceParseSystemEmotion)
        {
            // Line breaks are reduced to "\n", so each counts as one character, as the control
            // stores them.
            if (_IsDirectSMS)
            {
                sText = sText.Replace("\r\n", "\n");
            }

            // Cuts the text down so the total stays within MaxLength. Example: MaxLength 100,
            // existing 95, incoming 10, so only 5 characters are kept.
            if (this.Text.Length + sText.Length > this._richTextBox.MaxLength)
                sText = sText.Substring(0, this._richTextBox.MaxLength - this.Text.Length);

            // count is what the box grew by: 1 per image, the length of each text piece.
            int count = 0;

            _firedByFunction = true;
            // The selection and style are saved so they can be restored after the inserts.
            int selectionStart = this._richTextBox.SelectionStart;
            int selectionLength = this._richTextBox.SelectionLength;
            Color selectionColor = this._richTextBox.SelectionColor;
            Font selectionFont = this._richTextBox.SelectionFont;
            // Passing forceParseCustomEmotion=false gives the parser no user, so only system
            // emoticons and URLs are recognised.
            if (ConvertSymbol && !this.SimpleConversationMode && forceParseSystemEmotion != false)
            {
                // The parser returns pieces of four kinds. Each piece is placed at iPos in list
                // order, and iPos moves past it.
                List<object> infos = WelreTia.EmoticonParser.ParseString(forceParseCustomEmotion?this._user : null, sText);
                // this.Text above goes through GetText, where images count as their text and line
                // breaks as two characters, so the MaxLength check uses that measure.
                foreach (object obj in infos)
                {
                    if (obj is SystemEmoticon)
                    {
                        SystemEmoticon emoticon = (SystemEmoticon)obj;
                        // The InsertImage overload used below inserts at the caret, so the caret
                        // is moved to iPos first.
                        this._richTextBox.Select(iPos, 0);
                        AmigoImage bigImage;
                        // When the requested size is no wider than the preview, the preview image
                        // is used instead of loading the full emoticon.
                        if (size.Width <= emoticon.PreviewImage.Width)
                        {
                            bigImage = new AmigoImage(emoticon.PreviewImage);
                        }
                        else
                        {
                            bigImage = this.InnerGetEmoticonImage(emoticon.Id, false);
                        }

                        // This shortcut always shows at its natural size, whatever symbol size is
                        // configured.
                        if (size.Equals(Size.Empty) || emoticon.Shortcut=="FetionPcTeam")
                        {
                            // size is overwritten, so later emoticons in the same string reuse
                            // this size.
                            size = bigImage.Size;
                        }

                        // Each emoticon image is registered under a fresh key, with the shortcut
                        // as its text.
                        this.InsertImage(bigImage, emoticon.Shortcut, OleKeyManager.NewKey(), size);
                        this._richTextBox.SelectionLength = 0;
                        iPos += 1;
                        count++;
                    }
                    else if (obj is CustomEmotion)
                    {
                        CustomEmotion bsEmotion = (CustomEmotion)obj;

                        // When auto-parsing is on, custom emoticons become images from the custom
                        // cache. Otherwise their shortcut is inserted as text.
                        if (this.AutoParseCustomEmotion)
                        {
                            InsertImage2(iPos, bsEmotion, InnerGetEmoticonImage(bsEmotion.Id, true), OleKeyManager.NewKey(), false);
                            this._richTextBox.SelectionLength = 0;
                            iPos += 1;
                            count++;
                        }
                        else
                        {
                            // The shortcut keeps the caller's font and colour.
                            this._richTextBox.SelectionStart = iPos;
                            this._richTextBox.SelectionColor = color;
                            try
                            {
                                if (font != null)
                                {
                                    this._richTextBox.SelectionFont = UseDefaultFont ? DefaultTextFont : font;
                                }
                            }
                            catch (System.Exception e)
                            {
                                ClientLogger.WriteException(e);
                            }
                            this._richTextBox.InsertString(bsEmotion.ShortCut);
                            this._richTextBox.SelectionLength = 0;
                            // The shortcut counts at its full length when it stays as text.
                            iPos += bsEmotion.ShortCut.Length;
                            count += bsEmotion.ShortCut.Length;
                        }
                    }
                    else if (obj is URLObject)
                    {
                        // URLs become links only when ProcessURL is set. Otherwise they are plain
                        // text in the caller's style.
                        string s = ((URLObject)obj).UrlString;
                        this._richTextBox.SelectionStart = iPos;
                        if (_processURL)
                        {
                            OleKey strLink = OleKeyManager.NewKey();
                            // The security-icon variant adds one image before the link text, so
                            // the return value already includes that extra character.
                            int iAddPos = this.InsertTextURLLinkWithSecurityIcon(iPos, strLink, s, s, string.Empty, _user.FilterManager.GetURLSecurityLevel(s), font);
                            iPos += iAddPos;
                            count += iAddPos;
                        }
                        else
                        {
                            this._richTextBox.SelectionColor = color;
                            try
                            {
                                if (font != null)
                                {
                                    this._richTextBox.SelectionFont = UseDefaultFont ? DefaultTextFont : font;
                                }
                            }
                            catch (System.Exception e)
                            {
                                ClientLogger.WriteException(e);
                            }
                            // The control returns how many characters it inserted, and that moves
                            // both iPos and count.
                            int iAddPos = this._richTextBox.InsertString(s);
                            iPos += iAddPos;
                            count += iAddPos;
                        }
                    }
                    else if (obj is String)
                    {
                        // Plain text pieces take the caller's font and colour, or DefaultTextFont
                        // when UseDefaultFont is set.
                        string s = ((String)obj);
                        this._richTextBox.SelectionStart = iPos;
                        this._richTextBox.SelectionColor = color;
                        try
                        {
                            if (font != null)
                            {
                                this._richTextBox.SelectionFont = UseDefaultFont ? DefaultTextFont : font;
                            }
                        }
                        catch (System.Exception e)
                        {
                            ClientLogger.WriteException(e);
                        }
                        int iAddPos = this._richTextBox.InsertString(s);
                        iPos += iAddPos;
                        count += iAddPos;
                    }
                }
            }
            else
            {
                // With conversion off, the text goes in unparsed, and every character counts.
                this._richTextBox.SelectionStart = iPos;
                this._richTextBox.SelectionColor = color;
                try
                {
                    if (font != null)
                    {
                        this._richTextBox.SelectionFont = UseDefaultFont ? DefaultTextFont : font;
                    }
                }
                catch (System.Exception e)
                {
                    ClientLogger.WriteException(e);
                }
                this._richTextBox.InsertString(sText);
                iPos += sText.Length;
                count += sText.Length;
            }
            // Puts back the caller's selection, colour and font so that inserting text does not
            // change what the user is typing with.
            this._richTextBox.SelectionStart = selectionStart;
            this._richTextBox.SelectionColor = selectionColor;
            this._richTextBox.SelectionLength = selectionLength;
            try
            {
                if (selectionFont != null)
                {
                    this._richTextBox.SelectionFont = selectionFont;
                }
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
            _firedByFunction = false;
            // Keeps TextEx in step because _firedByFunction kept TextChanged from doing it.
            _richTextBox.TextEx = Text;
            // Example: text parsed into "hi" and one system emoticon returns 2 + 1 = 3.
            return count;
        }

        public void AddRichTextString(string sText, Font font, Color color)
        {
            // Appends at the end, with the configured symbol size and both emoticon kinds parsed.
            this.InsertRichTextString(this._richTextBox.TextLength, sText, font, color);
        }

        public void AddRichTextString(string sText, Font font)
        {
            this.InsertRichTextString(this._richTextBox.TextLength, sText, font, this._richTextBox.SelectionColor);
        }

        public void AddRichTextString(string sText)
        {
            this.AddRichTextString(sText, true, true);
        }

        public void AddRichTextString(string sText, bool forceParseCustomEmotion, bool forceParseSystemEmotion)
        {
            try
            {
                // Uses the current selection style. Failures are logged, not thrown.
                this.InsertRichTextString(this._richTextBox.TextLength, sText, _richTextBox.SelectionFont, _richTextBox.SelectionColor, this._sympolSize, forceParseCustomEmotion, forceParseSystemEmotion);
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        public void InsertEmoticon(int nPos, string sEmoticon)
        {
            // The emoticon goes in at the caret. nPos is not used for placement.
            this.InsertRichTextString(this.SelectionStart, sEmoticon, this.SelectionFont, this._richTextBox.SelectionColor);
            // InsertRichTextString puts the caret back where it was, so it is moved here past one
            // image, or past the shortcut when conversion is off.
            if (ConvertSymbol && !this.SimpleConversationMode)
            {
                this.SelectionStart += 1;
            }
            else
            {
                this.SelectionStart += sEmoticon.Length;
            }
        }
        public void InsertEmoticon(string sEmoticon)
        {
            _richTextBox.SelectedText = string.Empty;
            this.InsertEmoticon(this.SelectionStart, sEmoticon);
        }

        public void InsertString(int iPos, string sHTMLText, Size size)
        {
            // No forced font: node fonts come from the markup or the defaults.
            this.InsertString(iPos, sHTMLText, size, null);
        }

        public void InsertString(int iPos, string sHTMLText, Size size, Font forcedHistoryFont)
        {
            InsertString(iPos, sHTMLText, size, forcedHistoryFont, true, true);
        }

        /// <summary>
        /// Parses HTML-like markup and inserts each node with its font and colour. iPos is moved
        /// forward node by node, and the caret is left after the inserted content.
        /// </summary>
        public void InsertString(int iPos, string sHTMLText, Size size, Font forcedHistoryFont, bool forceParseCustomEmotion, bool forceParseSystemEmotion)
        {
            try
            {
                // Set for the whole parse. It is cleared in finally, even though nested inserts
                // clear it earlier.
                _firedByFunction = true;
                LockUpdate(true);
                // The markup is parsed into top-level nodes, which are inserted in order.
                TagParser tagParser = TagParser.Create(sHTMLText, true);
                this._richTextBox.SelectionStart = iPos;
                // Nodes without font markup start from the style at iPos, or from the forced
                // history font.
                Font font = forcedHistoryFont == null ? this._richTextBox.SelectionFont : forcedHistoryFont;
                Color color = this._richTextBox.SelectionColor;
                // iPos, font and colour are passed by reference, so each node starts where the
                // previous one ended.
                for (int i = 0; i < tagParser.Nodes.Count; i++)
                {
                    InsertStringNode(tagParser.Nodes[i], size, ref iPos, ref font, ref color, forcedHistoryFont, forceParseCustomEmotion, forceParseSystemEmotion);
                }
                // Inserting text can drop the link formatting on existing links, so all recorded
                // links are marked as links again.
                RefreshLink();
                this._richTextBox.SelectionLength = 0;
                this._richTextBox.SelectionStart = iPos;
                // The caret's font becomes the last node's font, so typing continues in it, unless
                // a history font forces its own.
                if (forcedHistoryFont == null)
                {
                    if (font != null)
                    {
                        this._richTextBox.SelectionFont = font;
                    }
                }
                else
                {
                    this._richTextBox.SelectionFont = forcedHistoryFont;
                }
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
            finally
            {
                LockUpdate(false);
                _firedByFunction = false;
            }
        }

        /// <summary>
        /// Marks every recorded link range as a link again, keeping the current selection.
        /// </summary>
        internal void RefreshLink()
        {
            // Every link's Pos must match the box for this to mark the right ranges.
            int selectionStart = this._richTextBox.SelectionStart;
            int selectionLength = this._richTextBox.SelectionLength;
            foreach (ChatEditLinkObject linkObj in this._linkObjectDict)
            {
                this._richTextBox.SelectionStart = linkObj.Pos;
                this._richTextBox.SelectionLength = linkObj.Text.Length;
                this._richTextBox.SetSelectionLink(true);
            }
            this._richTextBox.SelectionStart = selectionStart;
            this._richTextBox.SelectionLength = selectionLength;
        }

        public void ScrollToEnd()
        {
            try
            {
                // SB_BOTTOM scrolls to the end.
                win32api_wrapper.SendMessage(_richTextBox.Handle, win32api_wrapper.WM_VSCROLL, new IntPtr(win32api_wrapper.SB_BOTTOM), IntPtr.Zero);
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        public void AppentString(string sHTMLText)
        {
            AppentString(sHTMLText, _sympolSize, null);
        }

        public void AppentString(string sHTMLText, Size size)
        {
            AppentString(sHTMLText, size, null);
        }

        public void AppentString(string sHTMLText, Size size, Font forcedHistoryFont)
        {
            // Appends at the end, so the content follows what is already in the box.
            int iPos = this._richTextBox.TextLength;
            this.InsertString(iPos, sHTMLText, size, forcedHistoryFont);
        }

        public void AppentString(string sHTMLText, bool forceParseCustomEmotion, bool forceParseSystemEmotion)
        {
            int iPos = this._richTextBox.TextLength;
            this.InsertString(iPos, sHTMLText, _sympolSize, null, forceParseCustomEmotion, forceParseSystemEmotion);
        }
        #endregion

        #region 进度条
        public bool AppendProgressbar(OleKey key, string text, Bitmap image, string barText)
        {
            // Appends the bar at the end of the text.
            return this.InserProgressbar(this._richTextBox.TextLength, key, text, image, barText);
        }

        /// <summary>
        /// Inserts a file-transfer progress bar. Its height stacks the image, the taller of the two
        /// text lines and the bar, with the Vertical spacing between each part.
        /// </summary>
        public bool InserProgressbar( int iPos , OleKey key , string text , Bitmap image , string barText )
        {
            _firedByFunction = true;
            // The control's insert places the bar at the caret.
            this._richTextBox.SelectionStart = iPos;
            using(Graphics graphics = this._richTextBox.CreateGraphics())
            {
                ChatEditProgressBarObject chatEditProgressBarObject = new ChatEditProgressBarObject( key , this._oleIndex , text );
                int fontSize = chatEditProgressBarObject.FontSize;
                // The font is sized in pixels, so text height matches the pixel layout of the bar.
                using(Font font = new Font(chatEditProgressBarObject.FontFamilyName , (float)fontSize , FontStyle.Regular , GraphicsUnit.Pixel ))
                {
                    // Both texts are measured wrapped to the bar width, so long text grows taller
                    // instead of wider.
                    SizeF size = graphics.MeasureString(text , font , chatEditProgressBarObject.BarSize.Width );
                    SizeF barTextSize = graphics.MeasureString(barText , font , chatEditProgressBarObject.BarSize.Width );
                    // The text area is as tall as the taller of the two texts.
                    int height = (int)size.Height;
                    if(barTextSize.Height > size.Height)
                    {
                        height = (int)barTextSize.Height;
                    }
                    // Example: image height 32, spacing 4, text 14, bar 8 gives 32 + 4 + 14 + 4 +
                    // 8 + 4 = 66 pixels. The width is the object width plus one spacing.
                    Size objectSize = new Size(chatEditProgressBarObject.Width + chatEditProgressBarObject.Vertical , image.Height + chatEditProgressBarObject.Vertical + height + chatEditProgressBarObject.Vertical + chatEditProgressBarObject.BarSize.Height + chatEditProgressBarObject.Vertical );
                    chatEditProgressBarObject.Height = objectSize.Height;
                    chatEditProgressBarObject.BarImageText = barText;
                    // The bar is created under the current _oleIndex, which the control stores in
                    // its dwUser.
                    if(this._richTextBox.InsertProgressBar(text , objectSize , chatEditProgressBarObject.ProgressBarColor , chatEditProgressBarObject.ProgressBarTextColor , this._oleIndex , image , barText , chatEditProgressBarObject.FontFamilyName , chatEditProgressBarObject.FontSize , chatEditProgressBarObject.BarSize.Width , chatEditProgressBarObject.BarSize.Height ))
                    {
                        // An object is registered under both its key and its OLE index only after
                        // the control accepts it, so a failed insert leaves no stale entry. This
                        // is the same for every insert.
                        this._oleObjDict.Add(key , chatEditProgressBarObject);
                        this._oleObjIndexDict.Add(this._oleIndex , chatEditProgressBarObject);
                        this._oleIndex++;
                        _firedByFunction = false;
                        return true;
                    }
                    // A rejected insert registers nothing and leaves _oleIndex unchanged.
                    _firedByFunction = false;
                    return false;
                }
            }
        }

        public bool SetProgressbarEnd(OleKey key, string sText)
        {
            _firedByFunction = true;
            if (key == null)
            {
                return false;
            }
            using (Graphics graphics = this._richTextBox.CreateGraphics())
            {
                // The bar is found by its key. An unknown key throws from the dictionary.
                ChatEditProgressBarObject progressBarObject = this._oleObjDict[key] as ChatEditProgressBarObject;
                int fontSize = progressBarObject.FontSize;
                using (Font font = new Font(progressBarObject.FontFamilyName, (float)fontSize))
                {
                    // The final text and the bar text are measured without wrapping, and the wider
                    // one sets the width.
                    SizeF textSize = graphics.MeasureString(sText, font);
                    SizeF barTextSize = graphics.MeasureString(progressBarObject.BarImageText, font);
                    float width = textSize.Width;
                    if (width < barTextSize.Width)
                    {
                        width = barTextSize.Width;
                    }
                    // The bar is kept 10 pixels narrower than the box so it never causes
                    // horizontal scrolling.
                    if (width >= this._richTextBox.Width)
                    {
                        width = this._richTextBox.Width - 10f;
                    }
                    // Only the width changes. The height stays as computed at insertion.
                    this._richTextBox.UpdateOleSize(progressBarObject.Index, new Size((int)width, progressBarObject.Height));
                    progressBarObject.Text = sText;
                    // The final text is drawn at the bar's current progress.
                    this._richTextBox.UpadteProgressBar(progressBarObject.Index, progressBarObject.CurrentProgress, sText, false);
                }
            }
            _firedByFunction = false;
            return true;
        }

        public bool UpdateProgressbar(OleKey key, int iPos, string text)
        {
            _firedByFunction = true;
            // The progress and text are stored even when the bar is not redrawn, so a later redraw
            // shows current values.
            ChatEditProgressBarObject progressObj = this._oleObjDict[key] as ChatEditProgressBarObject;
            progressObj.CurrentProgress = iPos;
            progressObj.Text = text;
            // The object is found by OLE index to get its current character position.
            REOBJECT reObject = this._richTextBox.GetOleObjectByDwUser(progressObj.Index);
            // The progress bar is redrawn only when it can be seen, which saves repaints while it
            // is scrolled away.
            if (reObject != null && this.AllowUpdateOleObject(reObject.cp, new Size(progressObj.Width, progressObj.Height)))
            {
                this._richTextBox.UpadteProgressBar(progressObj.Index, iPos, text, true);
            }
            _firedByFunction = false;
            return true;
        }
        #endregion

        #region 图像
        public bool InsertImage(AmigoImage image, string sText, OleKey key, Size size)
        {
            // Inserts at the caret without replacing the selection.
            return this.InsertImage(this.SelectionStart, image, sText, key, size, false);
        }
        public bool InsertImage(int iPos, AmigoImage amigoImage, string sText, OleKey key, Size size, bool bReplace)
        {

            try
            {
                LockUpdate(true);
                int selectionStart = this._richTextBox.SelectionStart;
                int selectionLength = this._richTextBox.SelectionLength;
                // With bReplace the current selection is left in place and the image replaces it.
                // Otherwise the image goes in at iPos.
                if (!bReplace)
                {
                    this._richTextBox.SelectionLength = 0;
                    this._richTextBox.SelectionStart = iPos;
                }
                _firedByFunction = true;

                // The object is created with the current _oleIndex and records the given text as
                // its textual form.
                ChatEditImageObject imageObj = new ChatEditImageObject(key, this._oleIndex, sText, amigoImage);
                Size imageSize = size;
                // The size is used as given. The symbol-size rules apply only in the Image
                // overloads.
                if (this._richTextBox.InsertImage(imageObj.CurrentImage, imageSize, this._oleIndex))
                {
                    imageObj.Index = this._oleIndex;
                    this._oleObjDict.Add(key, imageObj);
                    this._oleObjIndexDict.Add(this._oleIndex, imageObj);
                    this._oleIndex++;
                    _firedByFunction = false;
                    return true;
                }
                else
                {
                    _firedByFunction = false;
                    return false;
                }
            }
            catch
            { }
            finally
            {
                LockUpdate(false);
            }
            // An exception still returns true.
            return true;
        }
        public bool InsertImage(int iPos, Image image, string sText, OleKey key, Size size, bool bReplace)
        {
            // Images inserted without a type are recorded as system emoticons.
            return this.InsertImage(iPos, image, sText, key, size, bReplace, ChatEditEventType.SystemEmotion);
        }
        public bool InsertImage(int iPos, Image image, string sText, OleKey key, Size size, bool bReplace, ChatEditEventType imgType)
        {
            return InsertImage(iPos, image, sText, key, size, bReplace, imgType, null);
        }
        /// <summary>
        /// Image size is chosen in this order: the image's own size when no symbol size is set,
        /// then the symbol size when no size is given, then the given size.
        /// </summary>
        public bool InsertImage(int iPos, Image image, string sText, OleKey key, Size size, bool bReplace, ChatEditEventType imgType, DirectSendImage directSendImage)
        {
            try
            {
                LockUpdate(true);
                int selectionStart = this._richTextBox.SelectionStart;
                int selectionLength = this._richTextBox.SelectionLength;
                if (!bReplace)
                {
                    this._richTextBox.SelectionLength = 0;
                    this._richTextBox.SelectionStart = iPos;
                }
                _firedByFunction = true;

                ChatEditImageObject imageObj = null;

                // The plain image is wrapped so that the object can animate and measure it.
                AmigoImage amigoImage = new AmigoImage(image);
                // A direct-send image is kept on the object, so copy, markup and MMS output can
                // reach it.
                if (directSendImage != null)
                {
                    imageObj = new ChatEditImageObject(key, this._oleIndex, sText, directSendImage, amigoImage);
                }
                else
                {
                    imageObj = new ChatEditImageObject(key, this._oleIndex, sText, amigoImage, imgType);
                }
                Size imageSize;
                // Example: with a symbol size of 20 by 20, a call with Size.Empty gets 20 by 20
                // and a call with 30 by 30 gets 30 by 30. With no symbol size set, both get the
                // image's own size.
                if (_sympolSize.Equals(Size.Empty))
                {
                    imageSize = amigoImage.Size;
                }
                else if (size.Equals(Size.Empty))
                {
                    imageSize = _sympolSize;
                }
                else
                {
                    imageSize = size;
                }
                if (this._richTextBox.InsertImage(imageObj.CurrentImage, imageSize, this._oleIndex))
                {
                    imageObj.Index = this._oleIndex;
                    this._oleObjDict.Add(key, imageObj);
                    this._oleObjIndexDict.Add(this._oleIndex, imageObj);
                    this._oleIndex++;
                    _firedByFunction = false;
                    return true;
                }
                else
                {
                    _firedByFunction = false;
                    return false;
                }
            }
            catch
            {
            }
            finally
            {
                LockUpdate(false);

            }
            return true;
        }

        public bool AppendImage(Image image, string sText, OleKey key, Size size)
        {
            // Appends at the end with the default system emoticon type.
            return this.InsertImage(this._richTextBox.TextLength, image, sText, key, size, false);
        }

        public bool AppendImage(Image image, string sText, OleKey key, Size size, ChatEditEventType imgType)
        {
            return this.InsertImage(this._richTextBox.TextLength, image, sText, key, size, false, imgType);
        }

        /// <summary>
        /// Treats an object as visible when it lies wholly within the view, or runs past the bottom
        /// edge while its top is below the view's top.
        /// </summary>
        private bool AllowUpdateOleObject(int charIndex, Size oleSize)
        {
            // The object's rectangle starts at its character's client position and has the
            // object's size.
            Rectangle rect = new Rectangle(this._richTextBox.GetPositionFromCharIndex(charIndex), oleSize);
            Rectangle displayRect = this._richTextBox.DisplayRectangle;
            // Example with a view from 0 to 300: an object from 280 to 320 is redrawn, since its
            // top is inside and it runs past the bottom. An object from -10 to 30 is not.
            if (displayRect.Contains(rect))
            {
                return true;
            }
            if (displayRect.IntersectsWith(rect))
            {
                if ((rect.Bottom > displayRect.Bottom) && (rect.Top > displayRect.Top))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Timer tick that moves every animated image forward one frame. A read-only box redraws
        /// only visible images through a view change; an editable box invalidates each one.
        /// </summary>
        public bool UpdateImage()
        {
            _firedByAnimation = true;
            // Objects are enumerated through the control's OLE interface, in the control's order.
            IRichEditOle io = this._richTextBox.GetRichEditOleInterface();
            int iObjCount = io.GetObjectCount();
            for (int i = 0; i < iObjCount; i++)
            {
                REOBJECT obj = new REOBJECT();
                io.GetObject(i, obj, GETOBJECTOPTIONS.REO_GETOBJ_ALL_INTERFACES);
                // Every object in the box must be registered under its dwUser. An unknown one
                // throws from the dictionary.
                ChatEditImageObject imgObj = this._oleObjIndexDict[(int)obj.dwUser] as ChatEditImageObject;
                if (imgObj != null && imgObj.CanPlay)
                {
                    // Objects that cannot play are skipped. The others advance by the fixed
                    // interval.
                    Bitmap bitmap = imgObj.NextFrame(this._interval);
                    if (this._richTextBox.ReadOnly)
                    {
                        if (this.AllowUpdateOleObject(obj.cp, imgObj.ImageSize))
                        {
                            // The control is told that this change comes from animation before it
                            // redraws.
                            _richTextBox.EmGetmodifyFromUpdateImage = true;
                            this._richTextBox.UpdateImage(imgObj.Index, bitmap, DrawImageMethod.DrawByFireViewChange);
                        }
                    }
                    else
                    {
                        // An editable box invalidates each object's area whether or not it is
                        // visible.
                        this._richTextBox.UpdateImage(imgObj.Index, bitmap, DrawImageMethod.DrawByInvalidateRect);
                    }
                }
            }
            // Cleanup runs on the tick after the counter passes 100, then the counter starts
            // again.
            _firedCount++;

            // About every 100 ticks, objects that are no longer in the control (for example
            // because the text was deleted) are removed from both dictionaries.
            if (_firedCount > 100)
            {
                List<int> removeList = new List<int>();
                foreach (ChatEditOleObject obj in _oleObjIndexDict.Values)
                {
                    ChatEditImageObject imgObj = obj as ChatEditImageObject;
                    if (imgObj == null)
                    {
                        // Stops at the first object that is not an image, so entries after a
                        // progress bar are not checked on this pass.
                        break;
                    }

                    int index = imgObj.Index;

                    if (_richTextBox.GetOleObjectByDwUser(index) == null )
                    {
                        removeList.Add(index);
                    }
                }

                // Removal happens after the enumeration, since a dictionary cannot change while it
                // is enumerated.
                foreach (int idx in removeList)
                {
                    ChatEditImageObject imgObj = _oleObjIndexDict[idx] as ChatEditImageObject;
                    OleKey key = imgObj.Key;
                    this._oleObjDict.Remove(key);
                    this._oleObjIndexDict.Remove(idx);
                    // Each entry leaves both dictionaries and the control under the same index.
                    this._richTextBox.DeleteImage(idx);
                }
                _firedCount = 0;
            }
            _firedByAnimation = false;
            return true;
        }



        public bool SendKeys(Keys key, Keys Modifier)
        {
            // Only Alt combinations are matched against link hotkeys. Any other key returns false.
            if ((Modifier & Keys.Alt) == Keys.Alt)
            {
                ChatEditLinkObject link = this.GetLink((int)key);
                if (link != null)
                {
                    ChatEditClickEventArgs args = new ChatEditClickEventArgs(link.key, link.Command, link.Text, string.Empty, ChatEditEventType.LinkButton);
                    this._linkButtonClick(this, args);
                    return true;
                }
            }
            return false;
        }

        public ChatEditOleObject GetOleObject(OleKey key)
        {
            if (key == null)
            {
                return null;
            }
            // Only null gives null. An unknown key throws from the dictionary.
            return this._oleObjDict[key];
        }

        private SelectedData GetSelectionData(int nStart, int nEnd)
        {
            // The range is selected to read its font and colour, so this moves the selection.
            this._richTextBox.Select(nStart, nEnd - nStart);
            string text = this._richTextBox.SelectedText;
            // A line break is written as "\r\n", as GetText does.
            if (text == "\n")
            {
                text = "\r\n";
            }
            return new SelectedData(text, this._richTextBox.SelectionFont, this._richTextBox.SelectionColor);
        }

        #endregion

        #region Events
        /// <summary>
        /// Each event stores its handlers in the matching private field. Synchronized makes add and
        /// remove lock on this instance, while the handlers in this class read the fields without
        /// that lock.
        /// </summary>
        public event ChatEditClickEventHandler LinkButtonClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._linkButtonClick = (ChatEditClickEventHandler)Delegate.Combine(this._linkButtonClick, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._linkButtonClick = (ChatEditClickEventHandler)Delegate.Remove(this._linkButtonClick, value);
            }
        }

        public event ChatEditClickEventHandler LinkClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._linkClick = (ChatEditClickEventHandler)Delegate.Combine(this._linkClick, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._linkClick = (ChatEditClickEventHandler)Delegate.Remove(this._linkClick, value);
            }
        }

        public event BeforeContextMenuShowHandler BeforeContextMenuShow
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._beforeContextMenuShow = (BeforeContextMenuShowHandler)Delegate.Combine(this._beforeContextMenuShow, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._beforeContextMenuShow = (BeforeContextMenuShowHandler)Delegate.Remove(this._beforeContextMenuShow, value);
            }
        }

        public event ChatEditDropHandler DragDrop
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._dragDrop = (ChatEditDropHandler)Delegate.Combine(this._dragDrop, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._dragDrop = (ChatEditDropHandler)Delegate.Remove(this._dragDrop, value);
            }
        }

        public event ChatEditClickEventHandler DoubleClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._doubleClick = (ChatEditClickEventHandler)Delegate.Combine(this._doubleClick, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._doubleClick = (ChatEditClickEventHandler)Delegate.Remove(this._doubleClick, value);
            }
        }

        public event KeyEventHandler KeyDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._keyDown = (KeyEventHandler)Delegate.Combine(this._keyDown, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._keyDown = (KeyEventHandler)Delegate.Remove(this._keyDown, value);
            }
        }

        /// <summary>
        /// Raised by checkBeforeInserImage when an image fails the size check, with "OverSize" as
        /// the reason.
        /// </summary>
        public event EventHandler<InsertImageFailedEventArgs> InsertImageFailed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._insertImageFailed = (EventHandler<InsertImageFailedEventArgs>)Delegate.Combine(this._insertImageFailed, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._insertImageFailed = (EventHandler<InsertImageFailedEventArgs>)Delegate.Remove(this._insertImageFailed, value);
            }
        }
        #endregion

        #region 内部函数
        private bool ContainTag(string tag, params string[] tags)
        {
            // Comparison ignores case, so "B" and "b" both select bold.
            foreach (string _tag in tags)
            {
                if (_tag.ToLower() == tag.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches newest first, so when links share a hotkey the most recently added one wins.
        /// </summary>
        private ChatEditLinkObject GetLink(int hotKey)
        {
            for (int i = this._linkObjectDict.Count - 1; i >= 0; i--)
            {
                ChatEditLinkObject linkObj = this._linkObjectDict[i];
                if (linkObj.HotKey == hotKey)
                {
                    return linkObj;
                }
            }
            return null;
        }

        /// <summary>
        /// The end is inclusive, as in the hover check.
        /// </summary>
        private ChatEditLinkObject GetLinkFromPos(int iPos)
        {
            foreach (ChatEditLinkObject linkObj in this._linkObjectDict)
            {
                if ((iPos >= linkObj.Pos) && (iPos <= (linkObj.Pos + linkObj.Text.Length)))
                {
                    return linkObj;
                }
            }
            return null;
        }

        /// <summary>
        /// Re-parses only the run of plain text around the caret, turning emoticon shortcuts into
        /// images in place; the reentrancy flag stops the edits it makes from starting another
        /// pass.
        /// </summary>
        private bool FormatRichTextBox(string sChangedText, bool eventHandled, bool calcTextLength)
        {
            if (!this.ConvertSymbol || this.SimpleConversationMode)
            {
                return false;
            }
            // A pass that is already running ignores the TextChanged raised by its own edits.
            if (_fireByFormatRichTextBox)
            {
                return false;
            }
            _fireByFormatRichTextBox = true;

            bool result = false;
            try
            {
                // Text is read through GetText, so TextEx and the personal message get images as
                // their text.
                string text = this.Text;
                this._richTextBox.TextEx = text;
                // The personal message display, when set, gets the same text on each pass.
                if (_bDisplayPersonalMessage != null)
                {
                    _bDisplayPersonalMessage.Text = text;
                }
                // caretPos is adjusted when shortcuts collapse. selStart stays the original caret
                // for the scan.
                int caretPos = this._richTextBox.SelectionStart;
                int selStart = this._richTextBox.SelectionStart;
                int selLength = this._richTextBox.SelectionLength;
                // Walks left from the caret while the characters are text, so the scan stops at
                // the nearest embedded object.
                int scanPos = selStart;
                int scanCount = 0;
                for (; scanPos > 0; scanPos--)
                {
                    if (!this._richTextBox.IsText(scanPos - 1))
                    {
                        break;
                    }
                    scanCount++;
                }
                // Example: in "ab", image, "cdefgh" with the caret at 6, the left scan passes e, d
                // and c and stops at the image, so the segment starts at 3.
                int segmentStart = scanPos;
                scanCount = 0;
                // Walks right at most _maxSympol + 1 characters (11 with the default of 10), which
                // bounds the work done on each keystroke.
                for (scanPos = selStart; scanPos < this._richTextBox.TextLength; scanPos++)
                {
                    if (!this._richTextBox.IsText(scanPos))
                    {
                        break;
                    }
                    scanCount++;
                    if (scanCount > _maxSympol)
                    {
                        break;
                    }
                }
                int segmentEnd = scanPos;
                // The segment is read raw from the control, left and right of the caret.
                string textBefore = this._richTextBox.GetSelectedText(segmentStart, selStart - segmentStart);
                string textAfter = this._richTextBox.GetSelectedText(selStart, segmentEnd - selStart);
                // When the caller has not yet put the changed text into the box, it is appended to
                // the left part so the parser sees the full segment.
                if (!eventHandled)
                {
                    textBefore += sChangedText;
                }
                // The segment holds only text, since both scans stop at objects.
                string segment = textBefore + textAfter;
                // The parser gets the user, so custom emoticons owned by the user are recognised
                // too.
                List<object> infos = WelreTia.EmoticonParser.ParseString(this._user, segment);
                // textPos tracks offsets in the parsed string; insertPos tracks offsets in the
                // box, which grows by 1 for each image instead of by the shortcut length.
                int textPos = segmentStart;
                int insertPos = segmentStart;
                int lastTextPos = segmentStart;
                int lastInsertPos = segmentStart;
                int lastLength = 0;
                // Pieces are walked in order, and textPos advances by each piece's text length.
                foreach (object obj in infos)
                {
                    string part = null;
                    if (obj is CustomEmotion)
                    {
                        CustomEmotion emotion = (CustomEmotion)obj;
                        part = emotion.ShortCut;
                        if (this.AutoParseCustomEmotion)
                        {
                            lastTextPos = textPos;
                            lastLength = part.Length;
                            lastInsertPos = insertPos;
                            // The shortcut text is deleted first and the image goes in at the same
                            // position, so every later offset moves left by the shortcut length
                            // minus 1.
                            this._richTextBox.Select(insertPos, lastLength);
                            this._richTextBox.SelectedText = string.Empty;
                            InsertImage2(insertPos, emotion, InnerGetEmoticonImage(emotion.Id, true), OleKeyManager.NewKey(), true);
                            this._richTextBox.SelectionLength = 0;
                            insertPos++;
                        }
                        else
                        {
                            // When custom emoticons are not auto-parsed, the shortcut stays as
                            // text and keeps its full length in the box.
                            insertPos += part.Length;
                        }
                    }
                    else if (obj is SystemEmoticon)
                    {
                        SystemEmoticon emoticon = (SystemEmoticon)obj;
                        part = emoticon.Shortcut;
                        lastTextPos = textPos;
                        lastLength = part.Length;
                        lastInsertPos = insertPos;
                        this._richTextBox.Select(insertPos, lastLength);
                        this._richTextBox.SelectedText = string.Empty;
                        // The shortcut is already deleted, so the image goes in at insertPos with
                        // bReplace true, at the symbol size.
                        this.InsertImage(insertPos, InnerGetEmoticonImage(emoticon.Id, false), emoticon.Shortcut, OleKeyManager.NewKey(), this._sympolSize, true);
                        this._richTextBox.SelectionLength = 0;
                        insertPos++;
                    }
                    else if (obj is URLObject)
                    {
                        // URLs stay as text here and take their full length in the box.
                        part = ((URLObject)obj).UrlString;
                        insertPos += part.Length;
                    }
                    else
                    {
                        part = (string)obj;
                        insertPos += part.Length;
                    }
                    textPos += part.Length;
                }
                // textPos greater than insertPos means at least one shortcut collapsed into an
                // image. The caret is then placed after the last image, plus however far it was
                // beyond that shortcut. Example: shortcut ":)" at 5, caret at 9: offset = 9-5-2 =
                // 2, caret = 5+2+1 = 8.
                if (textPos > insertPos)
                {
                    int offset = caretPos - lastTextPos - lastLength;
                    if (offset <= 0)
                    {
                        caretPos = lastInsertPos + 1;
                    }
                    else
                    {
                        caretPos = lastInsertPos + offset + 1;
                    }
                }
                // The caret moves to its adjusted place, and the original selection length is
                // kept.
                this._richTextBox.SelectionStart = caretPos;
                this._richTextBox.SelectionLength = selLength;
                this._richTextBox.HideFocusSelection(false, false);
            }
            finally
            {
                // Cleared in finally so an exception cannot leave formatting switched off for
                // good.
                _fireByFormatRichTextBox = false;
            }
            return result;
        }

        private REOBJECT GetTextFromObject(List<REOBJECT> reObjs, int pos)
        {
            // Returns the first object at exactly this character position, or null.
            foreach (REOBJECT obj in reObjs)
            {
                if (obj.cp == pos)
                {
                    return obj;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes one run as nested tags. Closing tags are emitted in the reverse order of the
        /// opening tags so the nesting stays valid; font size is written with the invariant number
        /// format set in the constructor.
        /// </summary>
        private string GetHTMLFromData(SelectedData data, bool inner, params string[] tagFilters)
        {
            float fSize = data.TextFont.Size;
            StringBuilder sb = new StringBuilder();
            // Add the tag for font, size, color and style attributes, if needed

            bool hasFont = false;
            bool hasBold = false;
            bool hasItalic = false;
            bool hasUnderline = false;
            bool hasStrike = false;
            // The font tag carries the face, the colour and the size, so a run rebuilds its font
            // without the style tags.
            if (this.ContainTag("font", tagFilters))
            {
                hasFont = true;
                sb.Append("<Font Face='");
                sb.Append(data.TextFont.Name);
                sb.Append("' Color='");
                // Colour is written as a signed ARGB integer. Example: red is -65536.
                sb.Append(data.TextColor.ToArgb().ToString());
                sb.Append("' Size='");
                sb.Append(fSize.ToString());
                sb.Append("'>");
            }
            // A style tag is written only when the filter allows it and the font has that style.
            if (ContainTag("b", tagFilters) && data.TextFont.Bold)
            {
                hasBold = true;
                sb.Append("<B>");
            }
            if (ContainTag("i", tagFilters) && data.TextFont.Italic)
            {
                hasItalic = true;
                sb.Append("<I>");
            }
            if (ContainTag("u", tagFilters) && data.TextFont.Underline)
            {
                hasUnderline = true;
                sb.Append("<U>");
            }
            if (ContainTag("s", tagFilters) && data.TextFont.Strikeout)
            {
                hasStrike = true;
                sb.Append("<S>");
            }

            // The run text is written unescaped.
            sb.Append(data.Text);

            // Each closing tag needs both the font style and its open flag, so a filtered tag is
            // never closed.
            if (data.TextFont.Strikeout)
            {
                if (hasStrike)
                    sb.Append("</S>");
            }
            if (data.TextFont.Underline)
            {
                if (hasUnderline)
                    sb.Append("</U>");
            }
            if (data.TextFont.Italic)
            {
                if (hasItalic)
                    sb.Append("</I>");
            }
            if (data.TextFont.Bold)
            {
                if (hasBold)
                    sb.Append("</B>");
            }
            if (hasFont)
            {
                sb.Append("</Font>");
            }
            return sb.ToString();
        }

        private void InsertStringNode(TagNode node, Size size, ref int iPos, ref Font font, ref Color color, Font forcedHistoryFont)
        {
            // Both emoticon kinds are parsed.
            InsertStringNode(node, size, ref iPos, ref font, ref color, forcedHistoryFont, true, true);
        }

        /// <summary>
        /// Works out font and colour for a node from the node itself and its font/b/i/u/s
        /// ancestors, then inserts leaf text, links or objects. Font and colour are put back after
        /// each leaf so sibling nodes do not inherit them.
        /// </summary>
        private void InsertStringNode(TagNode node, Size size, ref int iPos, ref Font font, ref Color color, Font forcedHistoryFont, bool forceParseCustomEmotion, bool forceParseSystemEmotion)
        {
            // The incoming font and colour are kept, so the leaf branch can restore them for the
            // next sibling.
            Font curFont = font;
            Color curColor = color;
            FontElement fontElement = node as FontElement;
            Font tmpFont = null;
            FontStyle fontStyle = FontStyle.Regular;
            // A forced history font replaces every markup font and style; only the colour is still
            // taken from markup.
            if (forcedHistoryFont == null)
            {
                // A style applies when the node itself or any ancestor carries it.
                if (node is BoldElement || node.GetAncestor("b") is BoldElement)
                {
                    fontStyle |= FontStyle.Bold;
                }
                if (node is ItalicElement || node.GetAncestor("i") is ItalicElement)
                {
                    fontStyle |= FontStyle.Italic;
                }
                if (node is UnderlineElement || node.GetAncestor("u") is UnderlineElement)
                {
                    fontStyle |= FontStyle.Underline;
                }
                if (node is StrikeElement || node.GetAncestor("s") is StrikeElement)
                {
                    fontStyle |= FontStyle.Strikeout;
                }
                // The node's own font tag sets the font and colour. Otherwise the nearest font
                // ancestor does, and otherwise the defaults do.
                if (fontElement != null)
                {
                    try
                    {
                        // A size of 0 or less, or a font that cannot be created, falls back to
                        // DefaultTextFont.
                        if (fontElement.Size > 0)
                        {
                            tmpFont = new Font(fontElement.Face, fontElement.Size, fontStyle);
                        }
                    }
                    catch (System.Exception e)
                    {
                        ClientLogger.WriteException(e);
                    }

                    // A missing or unusable face or size falls back to DefaultTextFont, which has
                    // no styles.
                    if (tmpFont == null)
                    {
                        tmpFont = this.DefaultTextFont;
                    }
                    font = tmpFont;
                    color = fontElement.Color;
                }
                else
                {
                    // The nearest font ancestor gives face, size and colour, with the styles
                    // collected above.
                    FontElement curFontElement = node.GetAncestor("font") as FontElement;
                    if (curFontElement != null)
                    {
                        try
                        {
                            if (curFontElement.Size > 0)
                            {
                                tmpFont = new Font(curFontElement.Face, curFontElement.Size, fontStyle);
                            }
                        }
                        catch (System.Exception e)
                        {
                            ClientLogger.WriteException(e);
                        }

                        if (tmpFont == null)
                        {
                            tmpFont = this.DefaultTextFont;
                        }
                        font = tmpFont;
                        color = curFontElement.Color;
                    }
                    else
                    {
                        // Without any font markup, text uses the defaults, and styles are added
                        // just below.
                        font = this.DefaultTextFont;
                        color = this._defaultFontColor;
                    }
                }
                // The styles are added again on top of the chosen font, which gives
                // DefaultTextFont the styles it lacks.
                if (node is BoldElement || node.GetAncestor("b") is BoldElement)
                {
                    SetSelectionFont(node, ref font, FontStyle.Bold);//set font style
                }
                if (node is ItalicElement || node.GetAncestor("i") is ItalicElement)
                {
                    SetSelectionFont(node, ref font, FontStyle.Italic);
                }
                if (node is UnderlineElement || node.GetAncestor("u") is UnderlineElement)
                {
                    SetSelectionFont(node, ref font, FontStyle.Underline);
                }
                if (node is StrikeElement || node.GetAncestor("s") is StrikeElement)
                {
                    SetSelectionFont(node, ref font, FontStyle.Strikeout);
                }
            }
            else
            {
                // With a forced history font only the colour comes from markup, following the same
                // node and ancestor order.
                if (fontElement != null)
                {
                    color = fontElement.Color;
                }
                else
                {
                    FontElement curFontElement = node.GetAncestor("font") as FontElement;
                    if (curFontElement != null)
                    {
                        color = curFontElement.Color;
                    }
                    else
                    {
                        color = this._defaultFontColor;
                    }
                }
            }
            // Children are inserted in order. Each leaf restores the font and colour it started
            // with, so siblings begin from the same style.
            if (node.HasChild)
            {
                for (TagNode childNode = node.FirstChild; childNode != null; childNode = childNode.Next)
                {
                    InsertStringNode(childNode, size, ref iPos, ref font, ref color, forcedHistoryFont, forceParseCustomEmotion, forceParseSystemEmotion);
                }
            }
            else
            {
                int count = 0;
                // A hyperlink becomes a tracked link whose command is the node's OnClick attribute
                // value.
                if (node is HyperlinkElement)
                {
                    HyperlinkElement linkElement = node as HyperlinkElement;
                    // A link record with no hotkey is created through InsertHtmlLink at the
                    // current iPos.
                    this.InsertHtmlLink(iPos, OleKeyManager.NewKey(), node.Text, StringTable.ChatEditManager.OnClick, linkElement.Attributes[StringTable.ChatEditManager.OnClick].Value, ColorTranslator.FromHtml("Blue"), forcedHistoryFont);
                    count = node.Text.Length;
                }
                else if (node is ObjectElement)
                {
                    if (((ObjectElement)node).Type == ObjectType.CustomEmotion)
                    {
                        if (ConvertSymbol && this.SimpleConversationMode == false)
                        {
                            // Custom emoticon XML becomes an image only when symbols are
                            // converted; otherwise its text is inserted.
                            InsertCustomEmotionXml(node.XHTML, ref iPos);
                        }
                        else
                        {
                            count = this.InsertRichTextString(iPos, node.Text, forcedHistoryFont == null ? font : forcedHistoryFont, color, size, forceParseCustomEmotion, forceParseSystemEmotion);
                        }
                    }
                    else if (((ObjectElement)node).Type == ObjectType.DirectSendImage)
                    {
                        // Direct-send image XML is dropped entirely when image insertion is off.
                        if (CanInsertImage)
                        {
                            InsertDirectSendImageXml(node.XHTML, ref iPos);
                        }
                    }
                    else
                    {
                        count = this.InsertRichTextString(iPos, node.Text, forcedHistoryFont == null ? font : forcedHistoryFont, color, size, forceParseCustomEmotion, forceParseSystemEmotion);
                    }
                }
                else
                {
                    count = this.InsertRichTextString(iPos, node.Text, forcedHistoryFont == null ? font : forcedHistoryFont, color, size, forceParseCustomEmotion, forceParseSystemEmotion);
                }
                // The font and colour go back to what the node started with.
                font = curFont;
                color = curColor;
                // Object inserts move iPos through ref and leave count at 0, so this adds only
                // text lengths.
                iPos = iPos + count;
            }
        }

        /// <summary>
        /// Adds the given style on top of the styles the font already has.
        /// </summary>
        private void SetSelectionFont(TagNode node, ref Font tempFont, FontStyle style)
        {
            tempFont = new Font(tempFont.FontFamily, tempFont.Size, style | tempFont.Style);
        }

        #endregion DirectSendImage ....

        private bool checkBeforeInserImage(Image image)
        {
            // A null image throws before the size check.
            if (image == null)
                throw new ArgumentNullException("image can't be null");

            // An image that fails the size check raises InsertImageFailed and is not inserted.
            if (!DirectSendImage.CheckImageFileSize(image))
            {
                if (_insertImageFailed != null)
                {
                    _insertImageFailed(this, new InsertImageFailedEventArgs(image, "OverSize"));
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts at the caret an image that passes the size check. Oversized images raise
        /// InsertImageFailed and return false.
        /// </summary>
        public bool InsertDirectSendImage(Image image)
        {
            // Returns false before any other check when image inserts are off.
            if (!CanInsertImage)
                return false;

            if (image == null)
                throw new ArgumentNullException("image can't be null");

            if (!checkBeforeInserImage(image))
                return false;

            // A new direct-send image for the user, inserted at the caret.
            DirectSendImage directSendImage = new DirectSendImage(_user, image);

            if (InsertImage(directSendImage))
                return true;
            return false;
        }

        public bool InsertDirectSendImage(ref int iPos, Image image)
        {
            if (!CanInsertImage)
                return false;

            if (image == null)
                throw new ArgumentNullException("image can't be null");

            if (!checkBeforeInserImage(image))
                return false;

            DirectSendImage directSendImage = new DirectSendImage(_user, image);

            // On success iPos moves one past the inserted image.
            if (InsertImage(ref iPos, directSendImage))
                return true;
            return false;
        }

        public bool InsertImage(DirectSendImage directSendImage )
        {
            if (!CanInsertImage)
                return false;

            if (directSendImage == null || directSendImage.Image == null)
                throw new ArgumentNullException("directSendImage and directSendImage.Image can't be null");

            // Inserts at the caret.
            int iPos = SelectionStart;
            if (InsertImage(ref iPos, directSendImage))
                return true;
            return false;
        }

        public bool InsertImage(ref int iPos, DirectSendImage directSendImage)
        {
            if (!CanInsertImage)
                return false;

            if (directSendImage == null || directSendImage.Image == null)
                throw new ArgumentNullException("directSendImage and directSendImage.Image can't be null");


            // The image's own size is passed, so the size rules in InsertImage give its natural
            // size whether or not a symbol size is set.
            if (InsertImage(iPos, directSendImage.Image, string.Empty, OleKeyManager.NewKey(), 
                directSendImage.Image.Size, false, ChatEditEventType.DirectSendImage, directSendImage))
            {
                // iPos moves one character, the size of one object.
                iPos += 1;
                return true;
            }
            return false;

        }

        /// <summary>
        /// Finds an image by the id in the XML. It tries images already in the box, then files in
        /// the temp folder, and shows a loading placeholder when none is found.
        /// </summary>
        private void InsertDirectSendImageXml(string xml, ref int iPos)
        {
            string id = string.Empty;

            using (StringReader strReader = new StringReader(xml))
            {
                using (XmlReader xmlReader = new XmlTextReader(strReader) { XmlResolver = null })
                {

                    // Every attribute in the XML is read. The last one named ID wins and is
                    // upper-cased.
                    while (xmlReader.Read())
                    {
                        if (xmlReader.HasAttributes)
                        {
                            while (xmlReader.MoveToNextAttribute())
                            {
                                switch (xmlReader.Name.ToUpper())
                                {
                                    case "ID":
                                        id = xmlReader.Value.ToUpper();
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            DirectSendImage directSendImage = null;
            List<ChatEditImageObject> imageObjects;
            // The whole box is walked only to collect its image objects. The markup result is
            // discarded.
            InnerGetHtml(0, -1, out imageObjects, allHtmlTag);
            List<DirectSendImage> directSendImgeObjs = GetDirectSendImages(imageObjects);
            foreach (DirectSendImage im in directSendImgeObjs)
            {
                // An image already in the box with the same id is reused if it has a real image
                // and is not a placeholder.
                if (im.Id == id && im.Image != null && !im.IsPlaceHolder)
                {
                    directSendImage = im;
                    break;
                }
            }

            // The temp path is built from the id and checked to lie inside the temp folder before
            // any file is read.
            string path = Path.Combine(_user.PersistentManager.TempDir, id);
            // Only paths that resolve inside the temp folder are read, so an id containing ".."
            // cannot reach outside it.
            if (directSendImage == null && IsPathUnderFolder(_user.PersistentManager.TempDir, path))
            {
                DirectSendImage imHistory = new DirectSendImage(_user, id);
                // The direct-send image's own file path is tried first, then the file named by id
                // in the temp folder.
                if (File.Exists(imHistory.FilePath))
                {
                    imHistory.Image = ImageHelper.GetImage(imHistory.FilePath);
                    directSendImage = imHistory;
                }
                else if (File.Exists(path))
                {
                    imHistory.Image = ImageHelper.GetImage(path);
                    directSendImage = imHistory;
                }
            }



            // A found image goes in directly. Otherwise a loading placeholder with this id waits
            // for UpdateDirectSendImage.
            if (directSendImage != null && directSendImage.Image != null)
            {
                //DirectSendImage has already been downloaded, insert directly
                InsertImage(ref iPos, directSendImage);
            }
            else
            {
                //show placeholder
                InsertPlaceHolder(ref iPos, id);
            }
        }

        public List<DirectSendImage> GetDirectSendImages()
        {
            List<ChatEditImageObject> imageObjects;
            // The images in box order. The same image appears once for each object that holds it.
            InnerGetHtml(0, -1, out imageObjects, allHtmlTag);
            return GetDirectSendImages(imageObjects);
        }

        /// <summary>
        /// Writes the direct-send images in a range to temp files so copy, drag and backup data can
        /// refer to them by id. Files that already exist are left alone.
        /// </summary>
        private void SaveDirectSendImageToTempFile(int offset, int length)
        {
            // A negative offset or an empty range does nothing. A length of -1 reaches the end of
            // the box.
            if (offset < 0 || length == 0)
            {
                return;
            }
            try
            {
                List<ChatEditImageObject> imageObjects;
                InnerGetHtml(offset, length, out imageObjects, allHtmlTag);
                List<DirectSendImage> directSendImages = GetDirectSendImages(imageObjects);
                // Duplicates are removed first, so each id is written once.
                RemoveDuplicate(directSendImages);
                foreach (DirectSendImage directSendImage in directSendImages)
                {
                    var path = Path.Combine(_user.PersistentManager.TempDir, directSendImage.Id);
                    if (!IsPathUnderFolder(_user.PersistentManager.TempDir, path))
                    {
                        continue;
                    }
                    // Existing files are left alone, and images without data are skipped.
                    if (!File.Exists(path) && directSendImage.Image != null)
                    {
                        directSendImage.Save(path);
                    }
                }
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// The folder path is given a trailing separator, so a sibling folder whose name starts
        /// with the same text does not match.
        /// </summary>
        private static bool IsPathUnderFolder(string folder, string path)
        {
            try
            {
                // An empty folder stands for the current directory.
                string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseFull += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(path);
                // The comparison ignores case, and paths that cannot be resolved give false.
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Keeps the first of each id: scanning from the end removes any item that has an earlier
        /// duplicate.
        /// </summary>
        public void RemoveDuplicate(IList<DirectSendImage> directSendImges)
        {
            if (directSendImges.Count <= 1)
            {
                return;
            }
            // Example: ids A, B, A, C. i = 3 keeps C, i = 2 removes the second A, and i = 1 keeps
            // B, leaving A, B, C.
            for (int i = directSendImges.Count - 1; i > 0; i--)
            {
                bool remove = false;
                for (int j = i - 1; j >= 0; j--)
                {
                    if (directSendImges[i].Id == directSendImges[j].Id)
                    {
                        remove = true;
                    }
                }
                if (remove)
                {
                    directSendImges.RemoveAt(i);
                }
            }
        }

        private static List<DirectSendImage> GetDirectSendImages(IEnumerable<ChatEditImageObject> imageObjects)
        {
            List<DirectSendImage> directSendImages = new List<DirectSendImage>();
            foreach (var imgObj in imageObjects)
            {
                // Image objects without a direct-send image are skipped.
                if (imgObj != null && imgObj.DirectSendImage != null)
                {
                    directSendImages.Add(imgObj.DirectSendImage);
                }
            }
            return directSendImages;
        }

        public DirectSendImage GetDirectSendImage(OleKey key)
        {
            DirectSendImage directSendImage = null;
            // An unknown key throws from the dictionary. A non-image object gives null.
            ChatEditImageObject imgObj = this._oleObjDict[key] as ChatEditImageObject;
            if (imgObj != null)
            {
                directSendImage = imgObj.DirectSendImage;
            }
            return directSendImage;
        }

        private bool InsertPlaceHolder(ref int iPos, string id)
        {
            try
            {
                LockUpdate(true);
                _firedByFunction = true;
                _richTextBox.SelectionLength = 0;
                _richTextBox.SelectionStart = iPos;
                // The placeholder shows the loading image at its own size.
                AmigoImage amigoImage = ZenmevioIcons.LoadingImage;

                OleKey key = OleKeyManager.NewKey();
                DirectSendImage directSendImage = new DirectSendImage(_user, id);
                // The IsPlaceHolder flag is what UpdateDirectSendImage looks for when the image
                // arrives.
                directSendImage.IsPlaceHolder = true;
                ChatEditImageObject imageObj = new ChatEditImageObject(key, this._oleIndex, string.Empty, directSendImage, amigoImage);
                // The placeholder is registered like any image, so later updates find it by key.
                if (this._richTextBox.InsertImage(imageObj.CurrentImage, imageObj.ImageSize, this._oleIndex))
                {
                    imageObj.Index = this._oleIndex;
                    this._oleObjDict.Add(key, imageObj);
                    this._oleObjIndexDict.Add(this._oleIndex, imageObj);
                    this._oleIndex++;
                    _firedByFunction = false;
                    iPos += 1;
                    return true;
                }
                else
                {
                    _firedByFunction = false;
                    return false;
                }
            }
            catch(System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
            finally
            {
                LockUpdate(false);
            }
            return true;
        }

        /// <summary>
        /// Swaps the placeholder for the downloaded image in every object with this id that is
        /// still a placeholder and has not failed. The view keeps following the end if it was
        /// already there.
        /// </summary>
        public void UpdateDirectSendImage(string fileName, Image image, bool isPlaceHolder, bool isFailed)
        {
            try
            {
                // The scroll state is read before images are resized, so content that was at the
                // end stays at the end.
                bool scrollToEnd = false;
                if (_richTextBox.VscrollBar != null)
                    scrollToEnd = _richTextBox.VscrollBar.AlreadyScroll2End;

                foreach (KeyValuePair<OleKey, ChatEditOleObject> keyValPair in _oleObjDict)
                {
                    ChatEditImageObject ImgObject = keyValPair.Value as ChatEditImageObject;
                    if (ImgObject != null && ImgObject.DirectSendImage != null)
                    {
                        // Ids are compared without regard to case.
                        if (ImgObject.DirectSendImage.Id.ToUpper() == fileName.ToUpper())
                        {
                            OleKey key = keyValPair.Key;
                            ChatEditImageObject imgObj = this._oleObjDict[key] as ChatEditImageObject;
                            // Only placeholders that have not failed are updated. A real image or
                            // a failed one is left alone.
                            if (imgObj != null && !imgObj.DirectSendImage.IsFailed && imgObj.DirectSendImage.IsPlaceHolder)
                            {
                                imgObj.UpdateImage(new AmigoImage(image));
                                imgObj.DirectSendImage.Image = image;
                                int iTmpIndex = this._oleObjDict[key].Index;
                                // The object is resized to the new image before it is redrawn.
                                this._richTextBox.UpdateOleSize(iTmpIndex, imgObj.ImageSize);
                                this._richTextBox.UpdateImage(iTmpIndex, imgObj.CurrentImage, DrawImageMethod.DrawByFireViewChange);
                                // The caller's flags are stored, so a call with isPlaceHolder true
                                // leaves the object open to a later update.
                                imgObj.DirectSendImage.IsPlaceHolder = isPlaceHolder;
                                imgObj.DirectSendImage.IsFailed = isFailed;
                            }
                        }
                    }
                }
                if (scrollToEnd)
                {
                    ScrollToEnd();
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// Marks every pending placeholder as failed and shows the failure image, so later updates
        /// skip these objects.
        /// </summary>
        public void UpdateAllImageToFailed()
        {
            try
            {
                // One failure image is shared by every updated object.
                AmigoImage amigoImage = ZenmevioIcons.LoadingImageFailed;
                Image image = amigoImage.Image;
                bool scrollToEnd = false;
                if (_richTextBox.VscrollBar != null)
                    scrollToEnd = _richTextBox.VscrollBar.AlreadyScroll2End;

                foreach (KeyValuePair<OleKey, ChatEditOleObject> item in _oleObjDict)
                {
                    ChatEditImageObject imgObj = item.Value as ChatEditImageObject;
                    if (imgObj != null && imgObj.DirectSendImage != null)
                    {
                        OleKey key = item.Key;
                        ChatEditImageObject _tmpOleFormObject = this._oleObjDict[key] as ChatEditImageObject;
                        // The same filter as UpdateDirectSendImage: only pending placeholders
                        // change.
                        if (_tmpOleFormObject != null && !_tmpOleFormObject.DirectSendImage.IsFailed && _tmpOleFormObject.DirectSendImage.IsPlaceHolder)
                        {
                            _tmpOleFormObject.UpdateImage(new AmigoImage(image));
                            _tmpOleFormObject.DirectSendImage.Image = image;
                            int iTmpIndex = this._oleObjDict[key].Index;
                            this._richTextBox.UpdateOleSize(iTmpIndex, _tmpOleFormObject.ImageSize);
                            this._richTextBox.UpdateImage(iTmpIndex, _tmpOleFormObject.CurrentImage, DrawImageMethod.DrawByFireViewChange);
                            // IsPlaceHolder stays true, but IsFailed now keeps both update methods
                            // from touching these objects again.
                            _tmpOleFormObject.DirectSendImage.IsPlaceHolder = true;
                            _tmpOleFormObject.DirectSendImage.IsFailed = true;
                        }
                    }
                }
                if (scrollToEnd)
                {
                    ScrollToEnd();
                }
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        #region CustomEmotion ......

        /// <summary>
        /// Holds a CustomEmotion, a DirectSendImage, an image, the selected string, or null,
        /// depending on what ContextMenuStrip_Opening last saw.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                return _selectedObject;
            }
        }

        public int GetTotalEmotion(out List<CustomEmotion> customEmotions)
        {

            int result = 0;
            customEmotions = new List<CustomEmotion>();
            REOBJECT obj = null;
            // One OLE lookup per character. Each custom emoticon adds one entry, so the result
            // equals the list count.
            for (int i = 0; i < this._richTextBox.TextLength; i++)
            {
                obj = this._richTextBox.GetOleObjectFromPosition(i);
                if (obj != null)
                {
                    // dwUser must be registered. An unknown object throws from the dictionary.
                    ChatEditImageObject imgObject = this._oleObjIndexDict[(int)obj.dwUser] as ChatEditImageObject;
                    if (imgObject != null)
                    {

                        if (imgObject.CustomEmotion != null)
                        {
                            customEmotions.Add(imgObject.CustomEmotion);
                            result++;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// When true, custom emoticon shortcuts become images while typing, inserting and parsing.
        /// When false, they stay text.
        /// </summary>
        public bool AutoParseCustomEmotion
        {
            get
            {
                return _autoParseCustomEmotion;
            }
            set
            {
                _autoParseCustomEmotion = value;
            }
        }

        public int InsertCustomEmotion(CustomEmotion emotion)
        {
            // The selection is deleted first, and the emoticon goes in at the caret.
            _richTextBox.SelectedText = string.Empty;
            return InsertCustomEmotion(SelectionStart, emotion);
        }

        int InsertCustomEmotion(int nPos, CustomEmotion emotion)
        {
            // Uses the current selection font and colour for the text form.
            return this.InsertCustomEmotionImage(nPos, emotion, this.SelectionFont, _richTextBox.SelectionColor);
        }

        /// <summary>
        /// When the custom emoticon image is not cached, a loading image goes in and a download
        /// starts. The completion handlers find the object again by its OleKey.
        /// </summary>
        public int InsertCustomEmotionImage(int iPos, CustomEmotion emotion, Font font, Color color)
        {
            int count = 0;
            _firedByFunction = true;
            int selectedStart=this._richTextBox.SelectionStart;
            int selectionLength = this._richTextBox.SelectionLength;
            Color selectionColor = this._richTextBox.SelectionColor;
            Font selectionFont = this._richTextBox.SelectionFont;

            // The insert point is set with an empty selection.
            this._richTextBox.Select(iPos, 0);

            // An image is inserted only with conversion on, simple mode off and auto-parsing on.
            // Otherwise the shortcut is inserted as text.
            if (ConvertSymbol && this.SimpleConversationMode == false && this.AutoParseCustomEmotion)
            {
                OleKey key = OleKeyManager.NewKey();
                // A cache miss inserts the loading image now and starts a download.
                AmigoImage image = InnerGetEmoticonImage(emotion.Id, true);
                if (image == null)
                {
                    image = ZenmevioIcons.Loading2;
                    // The object's key travels with the operation as its UI context, so the
                    // handlers can find the object later.
                    AsyncBizOperation bo = new AsyncBizOperation(key);
                    bo.Successed += opEmotionDown_Successed;
                    bo.ZenmevioError += opEmotionDown_ZenmevioError;
                    // The custom emoticon manager must have been set through
                    // SetCustomEmotionManager before a download can start.
                    _mgrCustomEmotion.AsyncDownLoadEmotionImage(emotion, bo);
                }
                InsertImage2(emotion, image, key);
                this._richTextBox.SelectionLength = 0;
                iPos += 1;
                count++;
            }
            else
            {
                this._richTextBox.SelectionStart = iPos;

                this._richTextBox.SelectionColor = color;
                try
                {
                    if (font != null)
                    {
                        this._richTextBox.SelectionFont = UseDefaultFont ? DefaultTextFont : font;
                    }
                }
                catch (System.Exception e)
                {
                    ClientLogger.WriteException(e);
                }
                // The shortcut goes in as text in the given style, and count is its length.
                this._richTextBox.InsertString(emotion.ShortCut);
                iPos += emotion.ShortCut.Length;
                count += emotion.ShortCut.Length;

            }
            // Colour, selection length and font are restored. The caret is not moved back.
            this._richTextBox.SelectionColor = selectionColor;
            this._richTextBox.SelectionLength = selectionLength;
            try
            {
                if (selectionFont != null)
                {
                    this._richTextBox.SelectionFont = selectionFont;
                }
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
            _firedByFunction = false;

            return count;
        }

        public bool InsertImage2(CustomEmotion emotion, AmigoImage image, OleKey key)
        {
            // Inserts at the caret without replacing the selection.
            return InsertImage2(this.SelectionStart, emotion, image, key, false);
        }

        public bool InsertImage2(int iPos, CustomEmotion emotion, AmigoImage image, OleKey key, bool bReplace)
        {

            try
            {
                LockUpdate(true);
                int selectionStart = this._richTextBox.SelectionStart;
                int selectionLength = this._richTextBox.SelectionLength;
                if (!bReplace)
                {
                    this._richTextBox.SelectionLength = 0;
                    this._richTextBox.SelectionStart = iPos;
                }
                _firedByFunction = true;
                if (image == null)
                {
                    // A null image is replaced by a blank 25x25 placeholder so the object keeps
                    // its space.
                    Bitmap bm = new Bitmap(this._customEmotionPlaceholderSize.Width, this._customEmotionPlaceholderSize.Height);
                    image = new AmigoImage(bm);
                }
                // The shortcut is the object's text, so GetText gives back the shortcut for the
                // image.
                ChatEditImageObject imageObj = new ChatEditImageObject(key, this._oleIndex, emotion.ShortCut, image, emotion);

                // The object's own image size is used, not the symbol size.
                if (this._richTextBox.InsertImage(imageObj.CurrentImage, imageObj.ImageSize, this._oleIndex))
                {
                    imageObj.Index = this._oleIndex;
                    this._oleObjDict.Add(key, imageObj);
                    this._oleObjIndexDict.Add(this._oleIndex, imageObj);
                    this._oleIndex++;
                    _firedByFunction = false;
                    return true;
                }
                else
                {
                    _firedByFunction = false;
                    return false;
                }
            }
            catch
            {
            }
            finally
            {
                LockUpdate(false);

            }
            return true;
        }

        /// <summary>
        /// Handlers are detached after the callback so the operation does not keep this manager
        /// alive.
        /// </summary>
        void opEmotionDown_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                // The key set as UI context when the download started finds the object.
                AsyncBizOperation bo = sender as AsyncBizOperation;
                OleKey key = bo.ContextForUi as OleKey;
                // A failed download shows the failure image in place of the loading image.
                UpdateCustomEmotion(key, ZenmevioIcons.LoadingFailed);
                bo.Successed -= opEmotionDown_Successed;
                bo.ZenmevioError -= opEmotionDown_ZenmevioError;

            }
            catch (System.Exception)             
            {
                
            }
        }

        void opEmotionDown_Successed(object sender, EventArgs e)
        {
            try
            {
                AsyncBizOperation bo = sender as AsyncBizOperation;
                OleKey key = bo.ContextForUi as OleKey;
                CustomEmotion emotion = bo.ContextForBiz as CustomEmotion;
                // The image is read back from the cache. If it is still missing, the loading image
                // stays.
                AmigoImage image = InnerGetEmoticonImage(emotion.Id, true);
                if (image != null)
                {
                    UpdateCustomEmotion(key, image);
                }
                bo.Successed -= opEmotionDown_Successed;
                bo.ZenmevioError -= opEmotionDown_ZenmevioError;
            }
            catch (System.Exception)
            {
                
            }
        }

        public void UpdateCustomEmotion(OleKey key, AmigoImage image)
        {
            // An unknown key throws from the dictionary.
            ChatEditImageObject imgObj = this._oleObjDict[key] as ChatEditImageObject;

            if (imgObj != null)
            {
                // The scroll state is read before resizing, as in the direct-send updates.
                bool scrollToEnd = false;
                if (_richTextBox.VscrollBar != null)
                    scrollToEnd = _richTextBox.VscrollBar.AlreadyScroll2End;
                imgObj.UpdateImage(image);
                int iTmpIndex = this._oleObjDict[key].Index;
                this._richTextBox.UpdateOleSize(iTmpIndex, imgObj.ImageSize);
                this._richTextBox.UpdateImage(iTmpIndex, imgObj.CurrentImage, DrawImageMethod.DrawByFireViewChange);
                if (scrollToEnd)
                {
                    ScrollToEnd();
                }
            }
        }
        #endregion
        public string GetHtmlWithTags(params string[] tagFilters)
        {
            if (tagFilters.Length == 0)
            {
                return Text;
            }
            return GetHtml(0, this._richTextBox.TextLength, tagFilters);
        }

        /// <summary>
        /// When true, emoticon conversion is skipped in TextChanged, FormatRichTextBox,
        /// InsertRichTextString and the custom emoticon inserts.
        /// </summary>
        public bool SimpleConversationMode 
        {
            get
            {
                return _simpleConversationMode;
            }
            set
            {
                _simpleConversationMode = value;
            }
        }

        /// <summary>
        /// Needed for custom emoticon downloads and for InsertCustomEmotionXml, which inserts
        /// nothing without it.
        /// </summary>
        public void SetCustomEmotionManager(ICustomEmotionManager mgr)
        {
            _mgrCustomEmotion = mgr;
        }

        /// <summary>
        /// Uses the locally owned custom emoticon only when both name and shortcut match the XML;
        /// otherwise it is rebuilt from the XML itself.
        /// </summary>
        void InsertCustomEmotionXml(string xml, ref int iPos)
        {
            // Without a manager the XML is skipped, and iPos does not move.
            if (_mgrCustomEmotion == null )
                return ;
            // Matches an id attribute with optional spaces and optional double quotes. Example:
            // id="AB12" and ID = AB12 both match.
            string pattern = @"id\s{0,}=\s{0,}\""{0,1}(?<id>\w*)\""{0,1}";

            Match m = Regex.Match(xml, pattern, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // A missing id is an error here, before the XML is parsed.
            if (!m.Success || m.Groups["id"] == null)
            {
                throw new ArgumentException("xml不符合规则");
            }


            string id = string.Empty;
            string name =  string.Empty;
            string shortcut = string.Empty;

            using (StringReader strReader = new StringReader(xml))
            {
                using (XmlReader xmlReader = new XmlTextReader(strReader) { XmlResolver = null })
                {

                    while (xmlReader.Read())
                    {
                        if (xmlReader.HasAttributes)
                        {
                            while (xmlReader.MoveToNextAttribute())
                            {
                                // Attribute names are compared without case. The id is upper-cased
                                // to match the owner dictionary keys.
                                switch (xmlReader.Name.ToLower())
                                {
                                    case "id":
                                        id = xmlReader.Value.ToUpper();
                                        break;
                                    case "name":
                                        name = xmlReader.Value;
                                        break;
                                    case "shortcut":
                                        shortcut = xmlReader.Value;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        else
                        {
                            if (xmlReader.HasValue)
                            {
                                // A text value outside any attribute is taken as the shortcut. The
                                // last one read wins.
                                shortcut = xmlReader.Value;
                            }
                        }
                    }
                }
            }
            CustomEmotion emoticon = null;
            // The owner's emoticon is used only when both name and shortcut match the XML.
            if (_mgrCustomEmotion.OwnerEmotions.ContainsKey(id))
            {
                emoticon = _mgrCustomEmotion.OwnerEmotions[id];
                if (emoticon.Name != name || emoticon.ShortCut != shortcut)
                {
                    emoticon = null; 
                }
            }
            if (emoticon == null )
            {
                emoticon = CustomEmotion.FromXml(xml);
            }
            // iPos moves by what was inserted: 1 for an image, or the shortcut length as text.
            iPos += InsertCustomEmotion(iPos, emoticon);
        }
        /// <summary>
        /// Splits the content into text runs and emoticon or image objects for MMS. As in
        /// InnerGetHtml, a change of font or colour ends a run and starts a new one.
        /// </summary>
        public List<MMSObject> GetMMSObjects()
        {

            List<MMSObject> result = new List<MMSObject>();
            try
            {
                SelectedData curData = null;
                SelectedData tmpData = null;                
                int selStart = this._richTextBox.SelectionStart;
                int selLength = this._richTextBox.SelectionLength;
                // The selection is hidden because each character is selected to read its style.
                _richTextBox.HideFocusSelection(true, false);
                this.LockUpdate(true);
                for (int i = 0; i < this._richTextBox.TextLength; i++)
                {
                    REOBJECT obj = this._richTextBox.GetOleObjectFromPosition(i);
                    // Text characters are merged into runs by font and colour, as in InnerGetHtml.
                    if (obj == null)
                    {
                        curData = GetSelectionData(i, i + 1);
                        if (this._convertString != null)
                        {
                            curData.Text = this._convertString(curData.Text);
                        }
                        if (tmpData != null)
                        {
                            if (!tmpData.TextFont.Equals(curData.TextFont) || !tmpData.TextColor.Equals(curData.TextColor))
                            {
                                result.Add(new MMSObject(tmpData.Text));
                                tmpData = curData;
                            }
                            else
                            {
                                tmpData.Text += curData.Text;
                            }
                        }
                        else
                        {
                            tmpData = curData;
                        }
                    }
                    else                        
                    {
                        // An object ends the current text run, so text on either side of it stays
                        // separate.
                        if (tmpData != null)
                        {
                            result.Add(new MMSObject(tmpData.Text));
                            tmpData = null;
                        }                            
                        ChatEditImageObject imgObj = this._oleObjIndexDict[(int)obj.dwUser] as ChatEditImageObject;
                        if (imgObj != null)
                        {
                            // Only emoticons and direct-send images are passed on. Other images,
                            // such as icons and thumbnails, are dropped.
                            if (imgObj.ImageType == ChatEditEventType.SystemEmotion || 
                                imgObj.ImageType == ChatEditEventType.DirectSendImage || 
                                imgObj.ImageType == ChatEditEventType.CustomEmotion)
                            {
                                result.Add(new MMSObject(imgObj));
                            }
                        }
                    }
                }
                if (tmpData != null)
                {
                    result.Add(new MMSObject(tmpData.Text));
                }
                // Image and text entries are numbered separately in list order.
                SetObjectsIndex(result);

                this._richTextBox.SelectionStart = selStart;
                this._richTextBox.SelectionLength = selLength;
                _richTextBox.HideFocusSelection(false, false);
                return result;
            }
            catch (System.Exception e)
            {
                ClientLogger.WriteException(e);
            }
            finally
            {
                this.LockUpdate(false);
            }
            // On failure null is returned, not a partial list.
            return null;
        }

        /// <summary>
        /// Captures the whole input as a DataObject in the same formats as copy. It selects all
        /// text as a side effect.
        /// </summary>
        public DataObject GetInputDataObject()
        {
            try
            {
                DataObject _backupDataObject = new DataObject();
                // The whole input is selected, so the selection-based markup, image and text calls
                // cover everything.
                _richTextBox.SelectAll();
                SaveDirectSendImageToTempFile(this._richTextBox.SelectionStart, this._richTextBox.SelectionLength);
                string text = this.SelectedHTML;
                if (!string.IsNullOrEmpty(text))
                {
                    // The same three formats as DoCopy, in the same order.
                    _backupDataObject.SetData(_fetion_unicode_html_format, false, text);
                }
                if (this._richTextBox.SelectionType == RichTextBoxSelectionTypes.Object)
                {
                    Image image = this.GetImageFromSelectedObject();
                    if (image != null)
                    {
                        _backupDataObject.SetImage(image);
                    }
                }
                text = this.SelectedText;
                if (!string.IsNullOrEmpty(text))
                {
                    _backupDataObject.SetText(text, TextDataFormat.UnicodeText);
                }
                return _backupDataObject;
            }
            catch (System.Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
            return null;
        }

        /// <summary>
        /// Puts back input saved by GetInputDataObject. Text takes the style of the character
        /// before the caret, as in paste.
        /// </summary>
        public void SetInputDataObject(DataObject cd)
        {
            try
            {
                // The saved object is read with the same priority as the clipboard: own format,
                // then image, then text.
                object data = ParseBackupDataObject(cd);
                if (!string.IsNullOrEmpty(data as string))
                {
                    string text = data as string;
                    _richTextBox.SelectedText = string.Empty;
                    this.InsertString(this._richTextBox.SelectionStart, text, this._sympolSize);
                    this._richTextBox_TextChanged(null, null);
                    int iPos = this._richTextBox.SelectionStart;
                    _richTextBox.HideFocusSelection(true, false);
                    Font font = null;
                    Color color = _richTextBox.SelectionColor;
                    try
                    {
                        if (_richTextBox.SelectionStart == _richTextBox.TextLength)
                        {
                            _richTextBox.Select(iPos - 1, 0);
                            font = _richTextBox.SelectionFont;
                            color = _richTextBox.SelectionColor;
                        }
                        else
                        {
                            _richTextBox.Select(iPos, 1);
                            if (_richTextBox.SelectedText == "\n")
                            {
                                _richTextBox.Select(iPos - 1, 0);
                                font = _richTextBox.SelectionFont;
                                color = _richTextBox.SelectionColor;
                                _richTextBox.Select(iPos, 1);
                                _richTextBox.SelectionFont = font;
                            }
                            else if (!String.IsNullOrEmpty(_richTextBox.SelectedText))
                            {
                                _richTextBox.Select(iPos - 1, 0);
                                font = _richTextBox.SelectionFont;
                                color = _richTextBox.SelectionColor;
                            }
                        }
                        _richTextBox.SelectionStart = iPos;
                        _richTextBox.SelectionLength = 0;
                        _richTextBox.SelectionFont = font;
                        _richTextBox.SelectionColor = color;
                    }
                    catch
                    {
                    }
                    finally
                    {
                        _richTextBox.HideFocusSelection(false, false);
                    }

                }
                else if (data is Image)
                {
                    // A saved image is inserted as a direct-send image at the caret.
                    InsertDirectSendImage(data as Image);
                }
            }
            catch (System.Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }

        private object ParseBackupDataObject(DataObject cd)
        {
            // A null object gives null.
            if (cd == null)
            {
                return null;
            }


            bool processConvertString = true;
            object data = null;
            if (cd.GetFormats().Length == 0)
            {
                return null;
            }
            if (cd != null)
            {
                // This client's format wins and bypasses the converter, as on paste.
                object customData = cd.GetData(_fetion_unicode_html_format);
                if (customData != null)
                {
                    data = customData as string;
                    processConvertString = false;
                }
                else if (cd.ContainsImage())
                {
                    data = cd.GetImage();
                    processConvertString = false;
                }
                else if (cd.ContainsText(TextDataFormat.Html))
                {
                    processConvertString = true;
                    data = cd.GetText(TextDataFormat.UnicodeText);
                }
                if (processConvertString)
                {
                    if (cd.ContainsText(TextDataFormat.UnicodeText))
                    {
                        data = cd.GetText(TextDataFormat.UnicodeText);
                    }
                    else if (cd.ContainsText(TextDataFormat.Text))
                    {
                        data = cd.GetText(TextDataFormat.Text);
                    }
                    else
                    {
                        data = cd.GetText();
                    }
                }
            }
            else if (Clipboard.ContainsText(TextDataFormat.UnicodeText))
            {
                data = Clipboard.GetText(TextDataFormat.UnicodeText);
            }
            else if (Clipboard.ContainsText(TextDataFormat.Text))
            {
                data = Clipboard.GetText(TextDataFormat.Text);
            }
            else
            {
                data = Clipboard.GetText();
            }
            // Only text from other formats goes through the converter.
            if (!string.IsNullOrEmpty(data as string))
            {
                if ((_convertString != null))
                {
                    if (processConvertString)
                    {
                        data = _convertString(data as string);
                    }
                }
            }
            return data;
        }

        private object GetDataObject(DataObject cd)
        {
            // The same priority as ParseBackupDataObject, but the text is returned without the
            // converter.
            if (cd == null || cd.GetFormats().Length == 0)
            {
                return null;
            }
            try
            {
                bool processConvertString = true;
                object data = null;
                object customData = cd.GetData(_fetion_unicode_html_format);
                if (customData != null)
                {
                    data = customData as string;
                    processConvertString = false;
                }
                else if (cd.ContainsImage())
                {
                    data = cd.GetImage();
                    processConvertString = false;
                }
                else if (cd.ContainsText(TextDataFormat.Html))
                {
                    processConvertString = true;
                    data = cd.GetText(TextDataFormat.UnicodeText);
                }
                if (processConvertString)
                {
                    if (cd.ContainsText(TextDataFormat.UnicodeText))
                    {
                        data = cd.GetText(TextDataFormat.UnicodeText);
                    }
                    else if (cd.ContainsText(TextDataFormat.Text))
                    {
                        data = cd.GetText(TextDataFormat.Text);

                    }
                    else
                    {
                        data = cd.GetText();
                    }
                }
                return data;
            }
            catch (System.Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
            return null;
        }

        /// <summary>
        /// Images and texts are numbered separately from 0. Example: text, image, text gives 0, 0,
        /// 1.
        /// </summary>
        void SetObjectsIndex(List<MMSObject> objs)
        {
            // Both counters start at -1, so the first image and the first text each get 0.
            int imgCount = -1;
            int textCount = -1;
            for (int i = 0; i < objs.Count; i++)
            {
                MMSObject obj = objs[i];
                switch (obj.Type)
                {
                    case MMSObjectType.Image:
                        imgCount++;
                        obj.Index = imgCount;
                        break;
                    case MMSObjectType.Text:
                    default:
                        textCount++;
                        obj.Index = textCount;
                        break;
                }
            }

        }

        /// <summary>
        /// Matches FeikeInfo, so it can be re-run through Invoke on the UI thread.
        /// </summary>
        private delegate void InsertFeiKeCallback(ConversationManager.FeiKeData feike);
    }
}
