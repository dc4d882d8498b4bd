/*
 * Extends RichTextBox for chat windows by embedding pictures through the rich edit control's own
 * OLE interface. Every insert goes through InsertPicture, which renders the image at the wanted
 * size and wraps it in a static OLE object via BitmapDataObject. It inserts that object at the
 * selection with dwUser set to the caller's index. _images keeps the image, size and, for
 * file-transfer bars, the bar's look per index, so the update methods can find an object by dwUser
 * and replace it through EditKeepingSelection. Objects are always found by scanning every object
 * the control reports.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>Which interfaces IRichEditOle.GetObject fills in.</summary>
    [Flags]
    public enum GETOBJECTOPTIONS
    {
        /// <summary>
        /// The values are bit flags, with REO_GETOBJ_ALL_INTERFACES being 1 | 2 | 4. GetOleObjects
        /// asks for no interfaces, so GetObject hands back no pointers that would need releasing.
        /// </summary>
        REO_GETOBJ_NO_INTERFACES = 0,
        REO_GETOBJ_POLEOBJ = 1,
        REO_GETOBJ_PSTG = 2,
        REO_GETOBJ_POLESITE = 4,
        REO_GETOBJ_ALL_INTERFACES = 7
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SIZEL
    {
        /// <summary>
        /// Width and height in HIMETRIC, as filled by ToHimetric.
        /// </summary>
        public int cx;
        public int cy;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CHARRANGE
    {
        /// <summary>
        /// A character range; here it is only part of the GetClipboardData signature.
        /// </summary>
        public int cpMin;
        public int cpMax;
    }

    /// <summary>
    /// An object of a rich edit control (the Win32 REOBJECT): its character position cp, its
    /// size in HIMETRIC and dwUser, which the chat editor sets to the object's index.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class REOBJECT
    {
        /// <summary>
        /// The control checks the structure by this size, so it is taken from the marshaled layout.
        /// REOBJECT is a class so GetObject can fill the same instance through [In, Out].
        /// </summary>
        public int cbStruct = Marshal.SizeOf(typeof(REOBJECT));
        public int cp;
        public Guid clsid;
        public IntPtr poleobj;
        public IntPtr pstg;
        public IntPtr polesite;
        public SIZEL sizel;
        public uint dvaspect;
        public uint dwFlags;
        /// <summary>
        /// InsertPicture stores the caller's index here, and GetOleObjectByDwUser matches on it.
        /// </summary>
        public uint dwUser;
    }

    /// <summary>The rich edit control's OLE interface (EM_GETOLEINTERFACE).</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00020D00-0000-0000-c000-000000000046")]
    public interface IRichEditOle
    {
        /// <summary>
        /// The methods are called by vtable slot, so their order must follow the native interface.
        /// With PreserveSig each returns the HRESULT, 0 meaning success, instead of throwing.
        /// </summary>
        [PreserveSig] int GetClientSite(out IntPtr lplpolesite);
        [PreserveSig] int GetObjectCount();
        [PreserveSig] int GetLinkCount();
        [PreserveSig] int GetObject(int iob, [In, Out] REOBJECT lpreobject, [MarshalAs(UnmanagedType.U4)] GETOBJECTOPTIONS flags);
        [PreserveSig] int InsertObject([In] REOBJECT lpreobject);
        [PreserveSig] int ConvertObject(int iob, ref Guid rclsidNew, [MarshalAs(UnmanagedType.LPStr)] string lpstrUserTypeNew);
        [PreserveSig] int ActivateAs(ref Guid rclsid, ref Guid rclsidAs);
        [PreserveSig] int SetHostNames([MarshalAs(UnmanagedType.LPStr)] string lpstrContainerApp, [MarshalAs(UnmanagedType.LPStr)] string lpstrContainerObj);
        [PreserveSig] int SetLinkAvailable(int iob, int fAvailable);
        [PreserveSig] int SetDvaspect(int iob, uint dvaspect);
        [PreserveSig] int HandsOffStorage(int iob);
        [PreserveSig] int SaveCompleted(int iob, IntPtr lpstg);
        [PreserveSig] int InPlaceDeactivate();
        [PreserveSig] int ContextSensitiveHelp(int fEnterMode);
        [PreserveSig] int GetClipboardData(ref CHARRANGE lpchrg, uint reco, out IntPtr lplpdataobj);
        [PreserveSig] int ImportDataObject(IntPtr lpdataobj, int cf, IntPtr hMetaPict);
    }

    /// <summary>
    /// The rich text box of the chat windows. Images (emoticons, pictures, file-transfer bars)
    /// are embedded as static OLE pictures whose dwUser is the caller's index, so the caller can
    /// find, redraw, resize and delete them by index. It can also mark text as links, keep the
    /// selection shown without focus, draw a border in BorderColor, and it remembers whether the
    /// last text change came from an input method.
    /// </summary>
    public class ChatRichTextBox : RichTextBox
    {
        #region Win32

        private const int WM_USER = 0x0400;
        private const int WM_PAINT = 0x000F;
        private const int WM_NCPAINT = 0x0085;
        private const int WM_IME_COMPOSITION = 0x010F;
        private const int GCS_RESULTSTR = 0x0800;
        private const int EM_GETMODIFY = 0x00B8;
        /// <summary>
        /// The EM_ messages are offsets from WM_USER.
        /// </summary>
        private const int EM_HIDESELECTION = WM_USER + 63;
        private const int EM_SETCHARFORMAT = WM_USER + 68;
        private const int EM_GETOLEINTERFACE = WM_USER + 60;
        private const int EM_SETLANGOPTIONS = WM_USER + 120;
        private const int EM_GETLANGOPTIONS = WM_USER + 121;
        private const int IMF_DUALFONT = 0x0080;
        private const int SCF_SELECTION = 0x0001;
        private const uint CFM_LINK = 0x00000020;
        private const uint CFE_LINK = 0x00000020;
        private const int WS_EX_TRANSPARENT = 0x00000020;

        /// <summary>
        /// A cp of -1 in InsertObject means the current selection.
        /// </summary>
        private const int REO_CP_SELECTION = -1;
        private const uint REO_BELOWBASELINE = 0x00000002;
        private const uint DVASPECT_CONTENT = 1;
        private const int OLERENDER_FORMAT = 2;
        private const short CF_BITMAP = 2;
        private const uint STGM_SHARE_EXCLUSIVE = 0x00000010;
        private const uint STGM_CREATE = 0x00001000;
        private const uint STGM_READWRITE = 0x00000002;
        private static Guid IID_IOleObject = new Guid("00000112-0000-0000-C000-000000000046");

        /// <summary>
        /// The field layout and sizes must match the native Unicode CHARFORMAT2, since the
        /// structure is passed by reference to EM_SETCHARFORMAT.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct CHARFORMAT2
        {
            public int cbSize;
            public uint dwMask;
            public uint dwEffects;
            public int yHeight;
            public int yOffset;
            public int crTextColor;
            public byte bCharSet;
            public byte bPitchAndFamily;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szFaceName;
            public short wWeight;
            public short sSpacing;
            public int crBackColor;
            public int lcid;
            public int dwReserved;
            public short sStyle;
            public short wKerning;
            public byte bUnderlineType;
            public byte bAnimation;
            public byte bRevAuthor;
            public byte bReserved1;
        }

        /// <summary>
        /// Three SendMessage overloads marshal lParam as a plain value, as a CHARFORMAT2 reference
        /// and as an out pointer.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref CHARFORMAT2 lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, out IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// With a zero handle and true, the lock bytes allocate their own memory and free it when
        /// released.
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern int CreateILockBytesOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease, out IntPtr ppLkbyt);

        [DllImport("ole32.dll")]
        private static extern int StgCreateDocfileOnILockBytes(IntPtr plkbyt, uint grfMode, uint reserved, out IntPtr ppstgOpen);

        [DllImport("ole32.dll")]
        private static extern int OleCreateStaticFromData(ComTypes.IDataObject pSrcDataObj, ref Guid riid, int renderopt,
            ref ComTypes.FORMATETC pFormatEtc, IntPtr pClientSite, IntPtr pStg, out IntPtr ppvObj);

        [DllImport("ole32.dll")]
        private static extern int OleSetContainedObject(IntPtr pUnknown, bool fContained);

        #endregion

        /// <summary>
        /// The bitmap of a new picture object, handed to OleCreateStaticFromData as CF_BITMAP.
        /// </summary>
        private class BitmapDataObject : ComTypes.IDataObject
        {
            private const int S_OK = 0;
            private const int DV_E_FORMATETC = unchecked((int)0x80040064);
            private const int E_NOTIMPL = unchecked((int)0x80004001);
            private const int OLE_E_ADVISENOTSUPPORTED = unchecked((int)0x80040003);
            /// <summary>
            /// Held, not owned; InsertPicture disposes the bitmap after the object is created.
            /// </summary>
            private readonly Bitmap _bitmap;

            public BitmapDataObject(Bitmap bitmap)
            {
                _bitmap = bitmap;
            }

            public void GetData(ref ComTypes.FORMATETC format, out ComTypes.STGMEDIUM medium)
            {
                // Only a GDI bitmap in CF_BITMAP is served; any other request is refused with
                // DV_E_FORMATETC.
                if (format.cfFormat != CF_BITMAP || (format.tymed & ComTypes.TYMED.TYMED_GDI) == 0)
                    throw new COMException("format", DV_E_FORMATETC);
                medium = new ComTypes.STGMEDIUM();
                medium.tymed = ComTypes.TYMED.TYMED_GDI;
                // Each call makes a new HBITMAP with transparent parts on white. With no
                // pUnkForRelease, the receiver of the medium is the one to free it.
                medium.unionmember = _bitmap.GetHbitmap(Color.White);
                medium.pUnkForRelease = null;
            }

            public void GetDataHere(ref ComTypes.FORMATETC format, ref ComTypes.STGMEDIUM medium)
            {
                throw new COMException("GetDataHere", E_NOTIMPL);
            }

            public int QueryGetData(ref ComTypes.FORMATETC format)
            {
                // Answers by the same rule as GetData, so a query never promises a format GetData
                // refuses.
                return format.cfFormat == CF_BITMAP && (format.tymed & ComTypes.TYMED.TYMED_GDI) != 0 ? S_OK : DV_E_FORMATETC;
            }

            public int GetCanonicalFormatEtc(ref ComTypes.FORMATETC formatIn, out ComTypes.FORMATETC formatOut)
            {
                formatOut = formatIn;
                return E_NOTIMPL;
            }

            public void SetData(ref ComTypes.FORMATETC formatIn, ref ComTypes.STGMEDIUM medium, bool release)
            {
                throw new COMException("SetData", E_NOTIMPL);
            }

            public ComTypes.IEnumFORMATETC EnumFormatEtc(ComTypes.DATADIR direction)
            {
                throw new COMException("EnumFormatEtc", E_NOTIMPL);
            }

            /// <summary>
            /// Advise connections are not supported; nothing here changes the bitmap after
            /// creation.
            /// </summary>
            public int DAdvise(ref ComTypes.FORMATETC pFormatetc, ComTypes.ADVF advf, ComTypes.IAdviseSink adviseSink, out int connection)
            {
                connection = 0;
                return OLE_E_ADVISENOTSUPPORTED;
            }

            public void DUnadvise(int connection)
            {
                throw new COMException("DUnadvise", OLE_E_ADVISENOTSUPPORTED);
            }

            public int EnumDAdvise(out ComTypes.IEnumSTATDATA enumAdvise)
            {
                enumAdvise = null;
                return OLE_E_ADVISENOTSUPPORTED;
            }
        }

        /// <summary>
        /// The OLE interface of a rich edit that has none (Mono's RichTextBox): it holds no objects
        /// and takes none (E_NOTIMPL), so pictures are not embedded there.
        /// </summary>
        private class NoOleObjects : IRichEditOle
        {
            /// <summary>
            /// GetObjectCount of 0 leaves GetOleObjects empty, and the failing GetClientSite makes
            /// InsertPicture return false. Inserts therefore report failure instead of throwing.
            /// </summary>
            private const int E_NOTIMPL = unchecked((int)0x80004001);
            public int GetClientSite(out IntPtr site) { site = IntPtr.Zero; return E_NOTIMPL; }
            public int GetObjectCount() { return 0; }
            public int GetLinkCount() { return 0; }
            public int GetObject(int iob, REOBJECT obj, GETOBJECTOPTIONS flags) { return E_NOTIMPL; }
            public int InsertObject(REOBJECT obj) { return E_NOTIMPL; }
            public int ConvertObject(int iob, ref Guid clsid, string userType) { return E_NOTIMPL; }
            public int ActivateAs(ref Guid clsid, ref Guid clsidAs) { return E_NOTIMPL; }
            public int SetHostNames(string app, string obj) { return E_NOTIMPL; }
            public int SetLinkAvailable(int iob, int available) { return E_NOTIMPL; }
            public int SetDvaspect(int iob, uint dvaspect) { return E_NOTIMPL; }
            public int HandsOffStorage(int iob) { return E_NOTIMPL; }
            public int SaveCompleted(int iob, IntPtr stg) { return E_NOTIMPL; }
            public int InPlaceDeactivate() { return E_NOTIMPL; }
            public int ContextSensitiveHelp(int enterMode) { return E_NOTIMPL; }
            public int GetClipboardData(ref CHARRANGE chrg, uint reco, out IntPtr dataObject) { dataObject = IntPtr.Zero; return E_NOTIMPL; }
            public int ImportDataObject(IntPtr dataObject, int cf, IntPtr metaPict) { return E_NOTIMPL; }
        }

        /// <summary>What is needed to draw an embedded object again.</summary>
        private class EmbeddedImage
        {
            /// <summary>
            /// Image is what was last inserted or drawn. Bar is set only for file-transfer bars, so
            /// a resize renders the bar again instead of scaling it.
            /// </summary>
            public Image Image;
            public Size Size;
            public ProgressBarLook Bar;
        }

        private class ProgressBarLook
        {
            /// <summary>
            /// BarSize is the bar's frame, Progress a percentage from 0 to 100, FontSize in pixels.
            /// </summary>
            public string Text;
            public string BarText;
            public Color BarColor;
            public Color TextColor;
            public Image Icon;
            public string FontFamily;
            public int FontSize;
            public Size BarSize;
            public int Progress;
        }

        /// <summary>
        /// Keyed by the index stored as dwUser. Entries are added only after a successful insert
        /// and cleared by TextEx, while the objects themselves live in the control.
        /// </summary>
        private readonly Dictionary<int, EmbeddedImage> _images = new Dictionary<int, EmbeddedImage>();
        /// <summary>
        /// Cached per window handle; OnHandleCreated clears it so a recreated window gets its own
        /// interface.
        /// </summary>
        private IRichEditOle _richEditOle;
        private vscroll_widget2 _vscrollBar;
        private Color _borderColor = Color.Empty;
        private bool _transparent;
        private bool _supportDualFont = true;
        private bool _isDirectSMS;
        private bool _textChangeFromIMECOMPOSITION;
        private bool _emGetmodifyFromUpdateImage;

        #region Properties

        /// <summary>The custom scroll bar drawn over this box, if any.</summary>
        public vscroll_widget2 VscrollBar
        {
            get { return _vscrollBar; }
            set { _vscrollBar = value; }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        /// <summary>The parent shows through the box (WS_EX_TRANSPARENT).</summary>
        public bool Transparent
        {
            get { return _transparent; }
            set
            {
                // Extended styles are read only when the window is created, so a change takes
                // effect through RecreateHandle. Before the handle exists, CreateParams picks it
                // up.
                if (_transparent == value)
                    return;
                _transparent = value;
                if (IsHandleCreated)
                    RecreateHandle();
            }
        }

        /// <summary>The rich edit may switch fonts for Asian text (IMF_DUALFONT).</summary>
        public bool SupportDualFont
        {
            get { return _supportDualFont; }
            set
            {
                _supportDualFont = value;
                // Before the handle exists nothing is sent; OnHandleCreated applies the value
                // then.
                if (IsHandleCreated)
                    ApplyLangOptions();
            }
        }

        public bool IsDirectSMS
        {
            get { return _isDirectSMS; }
            set { _isDirectSMS = value; }
        }

        /// <summary>Set when an input method delivered text; the reader clears it.</summary>
        public bool TextChangeFromIMECOMPOSITION
        {
            get { return _textChangeFromIMECOMPOSITION; }
            set { _textChangeFromIMECOMPOSITION = value; }
        }

        /// <summary>
        /// Set before an image redraw, so that the next EM_GETMODIFY does not report the redraw as
        /// a change of the text.
        /// </summary>
        public bool EmGetmodifyFromUpdateImage
        {
            get { return _emGetmodifyFromUpdateImage; }
            set { _emGetmodifyFromUpdateImage = value; }
        }

        /// <summary>The text; setting it removes every embedded object.</summary>
        public string TextEx
        {
            get { return Text; }
            set
            {
                _images.Clear();
                // The chat manager hands the text back with "\r\n" line breaks where the box holds
                // "\n"; setting it again would raise TextChanged, whose handler sets it again, without end.
                string text = value ?? string.Empty;
                // Example: "a\r\nb" becomes "a\nb", which equals a box holding "a\nb", so Text is
                // left alone and no TextChanged is raised.
                if (text.Replace("\r\n", "\n") != Text)
                    Text = text;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // OR-ing WS_EX_TRANSPARENT in keeps the base's other extended styles.
                if (_transparent)
                    cp.ExStyle |= WS_EX_TRANSPARENT;
                return cp;
            }
        }

        #endregion

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // A new handle means a new native control, so the cached OLE interface of the old one
            // is dropped and the language options are set again.
            _richEditOle = null;
            ApplyLangOptions();
        }

        private void ApplyLangOptions()
        {
            // Read-modify-write, so only IMF_DUALFONT changes and the other language flags stay as
            // they are.
            int options = SendMessage(Handle, EM_GETLANGOPTIONS, IntPtr.Zero, IntPtr.Zero).ToInt32();
            options = _supportDualFont ? options | IMF_DUALFONT : options & ~IMF_DUALFONT;
            SendMessage(Handle, EM_SETLANGOPTIONS, IntPtr.Zero, new IntPtr(options));
        }

        public IRichEditOle GetRichEditOleInterface()
        {
            // Fetched on first use after each handle creation.
            if (_richEditOle == null)
            {
                IntPtr pointer;
                // The pointer comes back with a reference held for the caller. The runtime wrapper
                // takes its own, so the one from the message is released at once.
                SendMessage(Handle, EM_GETOLEINTERFACE, IntPtr.Zero, out pointer);
                if (pointer != IntPtr.Zero)
                {
                    _richEditOle = (IRichEditOle)Marshal.GetTypedObjectForIUnknown(pointer, typeof(IRichEditOle));
                    Marshal.Release(pointer);
                }
                else
                {
                    // A control that returns no interface gets NoOleObjects, so callers always
                    // receive a non-null object.
                    _richEditOle = new NoOleObjects();
                }
            }
            return _richEditOle;
        }

        #region Objects

        /// <summary>Every embedded object, in text order.</summary>
        public List<REOBJECT> GetOleObjects()
        {
            List<REOBJECT> result = new List<REOBJECT>();
            IRichEditOle ole = GetRichEditOleInterface();
            if (ole == null)
                return result;
            // Objects are indexed 0 to count - 1 in text order.
            int count = ole.GetObjectCount();
            for (int i = 0; i < count; i++)
            {
                // A fresh REOBJECT per call, because GetObject fills the instance in place and
                // each one is kept in the list. A failed GetObject leaves that index out.
                REOBJECT obj = new REOBJECT();
                if (ole.GetObject(i, obj, GETOBJECTOPTIONS.REO_GETOBJ_NO_INTERFACES) == 0)
                    result.Add(obj);
            }
            return result;
        }

        /// <summary>The object at character position cp, or null.</summary>
        public REOBJECT GetOleObject(int cp)
        {
            // A linear scan over a fresh list of all objects on every call, so IsText and
            // GetSelectedObjectIndex each cost one full pass.
            foreach (REOBJECT obj in GetOleObjects())
            {
                if (obj.cp == cp)
                    return obj;
            }
            return null;
        }

        public REOBJECT GetOleObjectFromPosition(int cp)
        {
            return GetOleObject(cp);
        }

        /// <summary>The object inserted with the index dwUser, or null.</summary>
        public REOBJECT GetOleObjectByDwUser(int dwUser)
        {
            foreach (REOBJECT obj in GetOleObjects())
            {
                // dwUser is unsigned in the structure; the cast makes it comparable with the int
                // index. With duplicate indexes the first in text order wins.
                if ((int)obj.dwUser == dwUser)
                    return obj;
            }
            return null;
        }

        /// <summary>The index of the selected object, or -1.</summary>
        public int GetSelectedObjectIndex()
        {
            // Only a selection that includes an object is looked at, and only an object starting
            // at SelectionStart counts. A selection that begins with text gives -1.
            if ((SelectionType & RichTextBoxSelectionTypes.Object) != RichTextBoxSelectionTypes.Object)
                return -1;
            REOBJECT obj = GetOleObject(SelectionStart);
            return obj == null ? -1 : (int)obj.dwUser;
        }

        /// <summary>The character at position pos is text, not an object.</summary>
        public bool IsText(int pos)
        {
            return GetOleObject(pos) == null;
        }

        /// <summary>
        /// Inserts an image object of the given size at the selection; index becomes its dwUser.
        /// </summary>
        public bool InsertImage(Image image, Size size, int index)
        {
            if (image == null)
                return false;
            // An empty size means the image's own size.
            if (size.IsEmpty)
                size = image.Size;
            if (!InsertPicture(image, size, index))
                return false;
            // Recorded only after a successful insert, replacing any earlier record of the same
            // index.
            _images[index] = new EmbeddedImage { Image = image, Size = size };
            return true;
        }

        /// <summary>
        /// Draws the object of the index with another image (the next frame of an animation). The
        /// object is replaced in place, with the selection kept.
        /// </summary>
        public void UpdateImage(int index, Image image, DrawImageMethod method)
        {
            if (image == null)
                return;
            EmbeddedImage embedded;
            // The recorded size wins, so a new frame keeps the object's size; with no record, the
            // image's own size is used.
            Size size = _images.TryGetValue(index, out embedded) ? embedded.Size : image.Size;
            // The record changes only when the object was found and replaced. An index with no
            // object in the text leaves _images untouched.
            if (ReplaceObject(index, image, size))
            {
                if (embedded == null)
                    _images[index] = embedded = new EmbeddedImage();
                embedded.Image = image;
                embedded.Size = size;
            }
            // The object is replaced either way; DrawByInvalidateRect also repaints the whole
            // control.
            if (method == DrawImageMethod.DrawByInvalidateRect)
                Invalidate();
        }

        /// <summary>Gives the object of the index another size.</summary>
        public void UpdateOleSize(int index, Size size)
        {
            EmbeddedImage embedded;
            // Nothing happens for an index with no record or no image.
            if (!_images.TryGetValue(index, out embedded) || embedded.Image == null)
                return;
            // A bar is drawn again at the new size instead of stretching the old bitmap; an
            // ordinary image is scaled by InsertPicture.
            if (embedded.Bar != null)
                embedded.Image = RenderProgressBar(embedded.Bar, size);
            if (ReplaceObject(index, embedded.Image, size))
                embedded.Size = size;
        }

        /// <summary>Removes the object of the index from the text.</summary>
        public void DeleteImage(int index)
        {
            REOBJECT obj = GetOleObjectByDwUser(index);
            // The record is dropped even when no object carries the index.
            _images.Remove(index);
            if (obj == null)
                return;
            // Shift -1 because the object's one character is removed. Example: with the caret at
            // 10 and the object at 4, the caret comes back at 9.
            EditKeepingSelection(obj.cp, delegate { SelectedText = string.Empty; }, -1);
        }

        /// <summary>
        /// Inserts a file-transfer bar: the icon, the text, the bar and the bar text, drawn in
        /// one object of the given size.
        /// </summary>
        public bool InsertProgressBar(string text, Size size, Color barColor, Color textColor, int index, Image icon,
            string barText, string fontFamily, int fontSize, int barWidth, int barHeight)
        {
            ProgressBarLook bar = new ProgressBarLook();
            bar.Text = text;
            bar.BarText = barText;
            bar.BarColor = barColor;
            bar.TextColor = textColor;
            bar.Icon = icon;
            bar.FontFamily = fontFamily;
            bar.FontSize = fontSize;
            bar.BarSize = new Size(barWidth, barHeight);
            // The bar is rendered once at insert time, empty, because Progress starts at 0.
            Image image = RenderProgressBar(bar, size);
            if (!InsertPicture(image, size, index))
                return false;
            _images[index] = new EmbeddedImage { Image = image, Size = size, Bar = bar };
            return true;
        }

        /// <summary>
        /// Shows new progress (percent) and bar text on the bar of the index; a final update
        /// fills the bar.
        /// </summary>
        public void UpadteProgressBar(int index, int progress, string barText, bool final)
        {
            EmbeddedImage embedded;
            // Only indexes inserted as bars are updated; others are ignored.
            if (!_images.TryGetValue(index, out embedded) || embedded.Bar == null)
                return;
            // Example: 150 becomes 100, -5 becomes 0, and final gives 100 whatever progress says.
            embedded.Bar.Progress = final ? 100 : Math.Max(0, Math.Min(100, progress));
            // A null barText keeps the old bar text; an empty one clears it.
            if (barText != null)
                embedded.Bar.BarText = barText;
            embedded.Image = RenderProgressBar(embedded.Bar, embedded.Size);
            ReplaceObject(index, embedded.Image, embedded.Size);
        }

        private static Image RenderProgressBar(ProgressBarLook bar, Size size)
        {
            // At least 1 by 1 pixel, so an empty size still gives a valid bitmap.
            Bitmap bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(bar.FontFamily ?? "宋体", Math.Max(1, bar.FontSize), FontStyle.Regular, GraphicsUnit.Pixel))
            using (Brush textBrush = new SolidBrush(bar.TextColor))
            {
                g.Clear(Color.White);
                // Layout runs top to bottom: icon, 3 pixels, the text wrapped to the width, 3
                // pixels, the bar, 3 pixels, the bar text.
                int y = 0;
                if (bar.Icon != null)
                {
                    g.DrawImage(bar.Icon, 0, 0, bar.Icon.Width, bar.Icon.Height);
                    y = bar.Icon.Height + 3;
                }
                SizeF textSize = g.MeasureString(bar.Text ?? string.Empty, font, size.Width);
                g.DrawString(bar.Text ?? string.Empty, font, textBrush, new RectangleF(0, y, size.Width, textSize.Height));
                y += (int)Math.Ceiling(textSize.Height) + 3;
                // The bar is capped at size.Width - 1 because DrawRectangle draws one pixel more
                // than the width.
                Rectangle rcBar = new Rectangle(0, y, Math.Min(bar.BarSize.Width, size.Width - 1), bar.BarSize.Height);
                using (Pen frame = new Pen(bar.BarColor))
                    g.DrawRectangle(frame, rcBar);
                // Fill width inside the frame: with a bar 101 wide and Progress 50, 100 * 50 / 100
                // = 50 pixels, starting one pixel right of the frame.
                int filled = (rcBar.Width - 1) * bar.Progress / 100;
                if (filled > 0)
                {
                    using (Brush fill = new SolidBrush(bar.BarColor))
                        g.FillRectangle(fill, rcBar.Left + 1, rcBar.Top + 1, filled, rcBar.Height - 1);
                }
                // The bar text takes whatever height is left below the bar.
                if (!string.IsNullOrEmpty(bar.BarText))
                    g.DrawString(bar.BarText, font, textBrush, new RectangleF(0, rcBar.Bottom + 3, size.Width, size.Height - rcBar.Bottom - 3));
            }
            return bitmap;
        }

        /// <summary>Puts a new picture of the index in place of the old object.</summary>
        private bool ReplaceObject(int index, Image image, Size size)
        {
            // Fails when no object carries the index, for example after it was deleted from the
            // text.
            REOBJECT obj = GetOleObjectByDwUser(index);
            if (obj == null)
                return false;
            bool done = false;
            // With the object selected, InsertPicture puts the new object in its place. One
            // character replaces one, so the selection needs no shift.
            EditKeepingSelection(obj.cp, delegate { done = InsertPicture(image, size, index); }, 0);
            return done;
        }

        /// <summary>
        /// Selects the object at cp, runs edit, and puts the selection back (moved by shift when
        /// it lay after the object). A read-only box is opened for the edit.
        /// </summary>
        private void EditKeepingSelection(int cp, MethodInvoker edit, int shift)
        {
            // Saved before anything moves the selection; the finally block puts it back even if
            // edit throws.
            int start = SelectionStart, length = SelectionLength;
            bool readOnly = ReadOnly;
            try
            {
                if (readOnly)
                    ReadOnly = false;
                // Selecting the one character at cp selects the object, so inserting or setting
                // SelectedText replaces it.
                Select(cp, 1);
                edit();
            }
            finally
            {
                // Only a selection starting after the object moves; Math.Max keeps it from going
                // negative.
                if (start > cp)
                    start += shift;
                Select(Math.Max(0, start), length);
                if (readOnly)
                    ReadOnly = true;
            }
        }

        /// <summary>
        /// Creates a static OLE picture of the image at the given size and inserts it at the
        /// selection with dwUser = index.
        /// </summary>
        private bool InsertPicture(Image image, Size size, int index)
        {
            IRichEditOle ole = GetRichEditOleInterface();
            if (ole == null)
                return false;
            IntPtr site = IntPtr.Zero, lockBytes = IntPtr.Zero, storage = IntPtr.Zero, oleObject = IntPtr.Zero;
            // The image is drawn into a new bitmap of the target size, at least 1 by 1, on
            // BackColor so transparent parts match the box.
            using (Bitmap bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height)))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(BackColor);
                    // High-quality bicubic smooths the scaling when the size differs from the
                    // image's.
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(image, 0, 0, bitmap.Width, bitmap.Height);
                }
                try
                {
                    // Each step checks its HRESULT. Any failure returns false, and the finally
                    // block releases what was already created.
                    if (ole.GetClientSite(out site) != 0)
                        return false;
                    // The object's storage is a compound file on memory lock bytes, freed with
                    // them.
                    if (CreateILockBytesOnHGlobal(IntPtr.Zero, true, out lockBytes) != 0)
                        return false;
                    if (StgCreateDocfileOnILockBytes(lockBytes, STGM_SHARE_EXCLUSIVE | STGM_CREATE | STGM_READWRITE, 0, out storage) != 0)
                        return false;
                    ComTypes.FORMATETC format = new ComTypes.FORMATETC();
                    format.cfFormat = CF_BITMAP;
                    format.dwAspect = ComTypes.DVASPECT.DVASPECT_CONTENT;
                    format.lindex = -1;
                    format.tymed = ComTypes.TYMED.TYMED_GDI;
                    Guid iid = IID_IOleObject;
                    // OLERENDER_FORMAT with this FORMATETC makes OLE take the bitmap through
                    // BitmapDataObject.GetData. The result is a static picture, not an editable
                    // object.
                    if (OleCreateStaticFromData(new BitmapDataObject(bitmap), ref iid, OLERENDER_FORMAT, ref format, site, storage, out oleObject) != 0)
                        return false;
                    OleSetContainedObject(oleObject, true);

                    REOBJECT obj = new REOBJECT();
                    obj.cp = REO_CP_SELECTION;
                    obj.poleobj = oleObject;
                    obj.pstg = storage;
                    obj.polesite = site;
                    obj.sizel = ToHimetric(bitmap.Size);
                    obj.dvaspect = DVASPECT_CONTENT;
                    obj.dwFlags = REO_BELOWBASELINE;
                    obj.dwUser = (uint)index;
                    // Success means InsertObject returned S_OK.
                    return ole.InsertObject(obj) == 0;
                }
                finally
                {
                    // Every pointer taken here is released on every path, whether or not the
                    // insert succeeded. The bitmap is disposed afterwards, because the object was
                    // made from its HBITMAP copy.
                    if (oleObject != IntPtr.Zero) Marshal.Release(oleObject);
                    if (storage != IntPtr.Zero) Marshal.Release(storage);
                    if (lockBytes != IntPtr.Zero) Marshal.Release(lockBytes);
                    if (site != IntPtr.Zero) Marshal.Release(site);
                }
            }
        }

        /// <summary>Pixels to HIMETRIC (0.01 mm) at the screen's resolution.</summary>
        private SIZEL ToHimetric(Size size)
        {
            SIZEL sizel = new SIZEL();
            using (Graphics g = CreateGraphics())
            {
                // There are 2540 HIMETRIC units per inch: at 96 DPI, 20 pixels become 20 * 2540 /
                // 96 = 529.17, rounded to 529.
                sizel.cx = (int)Math.Round(size.Width * 2540.0 / g.DpiX);
                sizel.cy = (int)Math.Round(size.Height * 2540.0 / g.DpiY);
            }
            return sizel;
        }

        #endregion

        #region Text

        /// <summary>Inserts s at the selection and returns where it starts.</summary>
        public int InsertString(string s)
        {
            // The start is read before the insert, which moves the caret to after s. A null s
            // inserts an empty string, which removes any selected text.
            int pos = SelectionStart;
            SelectedText = s ?? string.Empty;
            return pos;
        }

        /// <summary>The text from start, length characters long (cut at the end of the text).</summary>
        public string GetSelectedText(int start, int length)
        {
            string text = Text;
            if (start < 0)
            {
                // A negative start shortens length by the part before the text: start -2 and
                // length 5 become start 0 and length 3. For "hello", start 3 and length 10 give
                // "lo".
                length += start;
                start = 0;
            }
            if (start >= text.Length || length <= 0)
                return string.Empty;
            return text.Substring(start, Math.Min(length, text.Length - start));
        }

        /// <summary>Marks the selected text as a link, or takes the mark off.</summary>
        public void SetSelectionLink(bool link)
        {
            CHARFORMAT2 format = new CHARFORMAT2();
            format.cbSize = Marshal.SizeOf(typeof(CHARFORMAT2));
            // Only CFM_LINK is in the mask, so the rest of the selection's formatting stays as it
            // is.
            format.dwMask = CFM_LINK;
            format.dwEffects = link ? CFE_LINK : 0;
            SendMessage(Handle, EM_SETCHARFORMAT, new IntPtr(SCF_SELECTION), ref format);
        }

        /// <summary>Hides or shows the selection while the box has no focus.</summary>
        public void HideFocusSelection(bool hide)
        {
            HideFocusSelection(hide, false);
        }

        public void HideFocusSelection(bool hide, bool changeStyle)
        {
            // wParam carries the hide flag and lParam the changeStyle flag, each 1 or 0.
            SendMessage(Handle, EM_HIDESELECTION, new IntPtr(hide ? 1 : 0), new IntPtr(changeStyle ? 1 : 0));
        }

        #endregion

        protected override void WndProc(ref Message m)
        {
            // Answers one modify query with 0, meaning not modified, without passing it on, and
            // clears the flag. Only the query right after an image redraw is affected.
            if (m.Msg == EM_GETMODIFY && _emGetmodifyFromUpdateImage)
            {
                _emGetmodifyFromUpdateImage = false;
                m.Result = IntPtr.Zero;
                return;
            }
            // Only a composition that delivers a result string sets the flag; partial composition
            // messages do not.
            if (m.Msg == WM_IME_COMPOSITION && (m.LParam.ToInt64() & GCS_RESULTSTR) != 0)
                _textChangeFromIMECOMPOSITION = true;
            base.WndProc(ref m);
            // The border is drawn after the base has painted, on both client and non-client
            // paints, since either can paint over it. It needs a BorderColor and a border style
            // other than None.
            if ((m.Msg == WM_PAINT || m.Msg == WM_NCPAINT) && !_borderColor.IsEmpty && BorderStyle != BorderStyle.None)
                DrawBorder();
        }

        private void DrawBorder()
        {
            // The window DC covers the non-client area, so the rectangle lies over the control's
            // own border.
            IntPtr dc = GetWindowDC(Handle);
            if (dc == IntPtr.Zero)
                return;
            try
            {
                using (Graphics g = Graphics.FromHdc(dc))
                using (Pen pen = new Pen(_borderColor))
                {
                    g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }
            finally
            {
                // The DC is released in finally, even when drawing throws.
                ReleaseDC(Handle, dc);
            }
        }
    }
}
