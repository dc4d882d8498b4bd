using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// What an object or click of the chat editor is.
    /// </summary>
    public enum ChatEditEventType
    {
        NONE,
        TEXT,
        IMAGE,
        Picture,
        ShowImage,
        SystemEmotion,
        CustomEmotion,
        DirectSendImage,
        PROGRESSBAR,
        OBJECT_SELECTED,
        Link,
        LinkButton,
        LinkText,
        OleLinkClicked,
        hyperlink,
        Unsafe,
        Enum
    }

    /// <summary>What was dropped on a chat editor.</summary>
    public enum ChatEditDropType
    {
        SendContact,
        SendFile
    }

    /// <summary>
    /// How a changed image object is brought to screen: by telling the rich edit its view
    /// changed (read-only history), or by invalidating the object's rectangle (input box).
    /// </summary>
    public enum DrawImageMethod
    {
        DrawByFireViewChange,
        DrawByInvalidateRect
    }

    /// <summary>Kind of a part of a multimedia message.</summary>
    public enum MMSObjectType
    {
        Text,
        Image
    }

    /// <summary>
    /// Key of an object in a chat editor (image, link, progress bar). Keys are equal when their
    /// numbers are.
    /// </summary>
    public class OleKey : OleKeyBase<int>
    {
        public OleKey(int value)
            : base(value)
        {
        }

        public override bool Equals(object obj)
        {
            OleKey other = obj as OleKey;
            return other != null && other._index == _index;
        }

        public override int GetHashCode()
        {
            return _index.GetHashCode();
        }

        public override string ToString()
        {
            return _index.ToString();
        }
    }

    /// <summary>Hands out object keys, unique in the process.</summary>
    public static class OleKeyManager
    {
        private static int _last;

        public static OleKey NewKey()
        {
            return new OleKey(Interlocked.Increment(ref _last));
        }
    }

    /// <summary>
    /// An object embedded in a chat editor: its key, its index (the dwUser of its OLE object)
    /// and the text it stands for.
    /// </summary>
    public class ChatEditOleObject
    {
        private readonly OleKey _key;
        private int _index;
        private string _text;

        public ChatEditOleObject(OleKey key, int index, string text)
        {
            _key = key;
            _index = index;
            _text = text ?? string.Empty;
        }

        public OleKey Key
        {
            get { return _key; }
        }

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }
    }

    /// <summary>
    /// A file-transfer progress bar in a chat editor: an icon, the file text and a bar, drawn in
    /// one object of Width by Height.
    /// </summary>
    public class ChatEditProgressBarObject : ChatEditOleObject
    {
        private int _height;
        private int _currentProgress;
        private string _barImageText = string.Empty;

        public ChatEditProgressBarObject(OleKey key, int index, string text)
            : base(key, index, text)
        {
        }

        public string FontFamilyName
        {
            get { return "宋体"; }
        }

        public int FontSize
        {
            get { return 12; }
        }

        /// <summary>Size of the bar itself.</summary>
        public Size BarSize
        {
            get { return new Size(180, 8); }
        }

        /// <summary>Gap between the parts, in pixels.</summary>
        public int Vertical
        {
            get { return 3; }
        }

        public int Width
        {
            get { return BarSize.Width; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public Color ProgressBarColor
        {
            get { return Color.FromArgb(74, 149, 204); }
        }

        public Color ProgressBarTextColor
        {
            get { return Color.Black; }
        }

        /// <summary>Progress in percent.</summary>
        public int CurrentProgress
        {
            get { return _currentProgress; }
            set { _currentProgress = Math.Max(0, Math.Min(100, value)); }
        }

        public string BarImageText
        {
            get { return _barImageText; }
            set { _barImageText = value ?? string.Empty; }
        }
    }

    /// <summary>
    /// A link in a chat editor: a command link (with an optional Alt hotkey shown after it), or
    /// a URL with its security level and tool tip.
    /// </summary>
    public class ChatEditLinkObject
    {
        public OleKey key;
        private int _pos;
        private readonly string _text;
        private readonly string _command;
        private readonly int _hotKey;
        private readonly string _hotKeyText = string.Empty;
        private readonly string _onClick = string.Empty;
        private readonly string _toolTip = string.Empty;
        private readonly URLSecurityLevel _securityLevel;
        private readonly bool _isShellCommand;
        private readonly bool _isImage;

        /// <summary>A command link; the OnClick entry of commands goes with its clicks.</summary>
        public ChatEditLinkObject(int pos, OleKey key, string text, string command, Keys hotKey, Dictionary<string, string> commands, string hotKeyText)
        {
            this.key = key;
            _pos = pos;
            _text = text ?? string.Empty;
            _command = command ?? string.Empty;
            _hotKey = (int)(hotKey & Keys.KeyCode);
            _hotKeyText = hotKeyText ?? string.Empty;
            string onClick;
            if (commands != null && commands.TryGetValue("OnClick", out onClick))
                _onClick = onClick ?? string.Empty;
        }

        /// <summary>A URL link, opened by the shell when clicked.</summary>
        public ChatEditLinkObject(int pos, OleKey key, string text, string command, string toolTip, URLSecurityLevel securityLevel, bool isShellCommand)
        {
            this.key = key;
            _pos = pos;
            _text = text ?? string.Empty;
            _command = command ?? string.Empty;
            _toolTip = toolTip ?? string.Empty;
            _securityLevel = securityLevel;
            _isShellCommand = isShellCommand;
            _isImage = _text == " ";
        }

        /// <summary>Character position of the link text; moves as text before it changes.</summary>
        public int Pos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public string Text
        {
            get { return _text; }
        }

        public string Command
        {
            get { return _command; }
        }

        /// <summary>Key code of the Alt hotkey, 0 without one.</summary>
        public int HotKey
        {
            get { return _hotKey; }
        }

        public string HotKeyText
        {
            get { return _hotKeyText; }
        }

        public string OnClick
        {
            get { return _onClick; }
        }

        public string ToolTip
        {
            get { return _toolTip; }
        }

        public URLSecurityLevel SecurityLevel
        {
            get { return _securityLevel; }
        }

        public bool IsShellCommand
        {
            get { return _isShellCommand; }
        }

        public bool IsImage
        {
            get { return _isImage; }
        }
    }

    /// <summary>A run of editor text with one font and colour.</summary>
    public class SelectedData
    {
        public string Text;
        public Font TextFont;
        public Color TextColor;

        public SelectedData(string text, Font font, Color color)
        {
            Text = text;
            TextFont = font;
            TextColor = color;
        }
    }

    /// <summary>Data of an editor event: the object (if any), its command and text.</summary>
    public class ChatEditEventArgs : EventArgs
    {
        private readonly OleKey _key;
        private readonly string _command;
        private readonly string _text;
        private readonly ChatEditEventType _eventType;

        public ChatEditEventArgs(OleKey key, string command, string text, ChatEditEventType eventType)
        {
            _key = key;
            _command = command;
            _text = text;
            _eventType = eventType;
        }

        public OleKey Key
        {
            get { return _key; }
        }

        public string Command
        {
            get { return _command; }
        }

        public string Text
        {
            get { return _text; }
        }

        public ChatEditEventType EventType
        {
            get { return _eventType; }
        }
    }

    /// <summary>A click on a link or object of the editor.</summary>
    public class ChatEditClickEventArgs : ChatEditEventArgs
    {
        private readonly string _onClick;
        private URLSecurityLevel _securityLevel;

        public ChatEditClickEventArgs(OleKey key, string command, string text, string onClick, ChatEditEventType eventType)
            : base(key, command, text, eventType)
        {
            _onClick = onClick;
        }

        public string OnClick
        {
            get { return _onClick; }
        }

        public URLSecurityLevel SecurityLevel
        {
            get { return _securityLevel; }
            set { _securityLevel = value; }
        }
    }

    /// <summary>A buddy or files dropped on the editor.</summary>
    public class ChatEditDropEventArgs : EventArgs
    {
        private readonly ChatEditDropType _eventType;
        private readonly Contact _contact;
        private readonly string[] _fileNames;

        public ChatEditDropEventArgs(Contact contact)
        {
            _eventType = ChatEditDropType.SendContact;
            _contact = contact;
        }

        public ChatEditDropEventArgs(string[] fileNames)
        {
            _eventType = ChatEditDropType.SendFile;
            _fileNames = fileNames;
        }

        public ChatEditDropType EventType
        {
            get { return _eventType; }
        }

        public Contact Contact
        {
            get { return _contact; }
        }

        public string[] FileNames
        {
            get { return _fileNames; }
        }
    }

    /// <summary>An image could not be inserted; Reason says why (for example "OverSize").</summary>
    public class InsertImageFailedEventArgs : EventArgs
    {
        private readonly Image _image;
        private readonly string _reason;

        public InsertImageFailedEventArgs(Image image, string reason)
        {
            _image = image;
            _reason = reason;
        }

        public Image Image
        {
            get { return _image; }
        }

        public string Reason
        {
            get { return _reason; }
        }
    }

    public delegate int ChatEditClickEventHandler(object sender, ChatEditClickEventArgs e);
    public delegate int BeforeContextMenuShowHandler(object sender, ChatEditEventArgs e);
    public delegate int ChatEditDropHandler(object sender, ChatEditDropEventArgs e);
}
