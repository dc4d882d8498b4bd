/*
 * Represents one contact row in the contact tree as an eleven-column painted node, keeping each
 * displayed value both in a field and in its column. The constructor calls the virtual
 * ConstructClass to build the columns, so a subclass can replace the whole layout. Every property
 * that writes a fixed column index assumes the layout built here. Setters push text, fonts,
 * colours, images and visibility into the columns. The Enable and Show flags are plain stored
 * values that this class does not draw from.
 */
#region Using directives

using System.Drawing;
using System.Windows.Forms;

using WelreTia;
#endregion

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// 好友列表子好友项
    /// </summary>
    public class ContactBuddyNode : PaintTreeNode
    {
        private string _name;//名字
        private Font _nickNameFont;//名字字体
        private Color _nickNameColor;//名字颜色
        private string _moodPhrase;//签名
        private Font _moodPhraseFont;//签名字体
        private Color _moodPhraseColor;//签名颜色
        private string _crbtToMeText;//私人彩铃文本信息
        private bool _showCrbtToMe;//是否显示为别人播放私人彩铃
        private string _crbtToBuddyText;//正在听我的彩铃
        private bool _showCrbtToBuddy;//是否显示正在听我的彩铃
        private Image _statusImage;//状态图片
        private string _statusText;//状态文字
        private bool _needReCalculate;//状态需要数据，需要重新计算

        /// <summary>
        /// Set to true in ConstructClass, so they start true only when this class's own layout is
        /// built; otherwise they keep the bool default of false.
        /// </summary>
        private bool _enableConversation;
        private bool _enableIVR;
        private bool _enableSms;
        private bool _enableFileShare;

        /// <summary>
        /// Never assigned in this class, so they start false.
        /// </summary>
        private bool _showConversation;
        private bool _showIVR;
        private bool _showSms;
        private bool _showFileShare;

        /// <summary>
        /// Created here and again in ConstructClass, which runs later; the instances made in
        /// ConstructClass are the ones that remain.
        /// </summary>
        internal ColumnCollection NickNameCols = new ColumnCollection();
        internal ColumnCollection MoodPhraseCols = new ColumnCollection();
        public ContactBuddyNode()
            : base()
        {
            // This virtual call from the constructor runs an override before the derived class's
            // own constructor body, so the override may rely only on static fields such as
            // _staticNickNameFont and on field initializers.
            ConstructClass();
        }
        protected virtual void ConstructClass()
        {
            // Resulting layout: 0 status image, 1 and 2 images, 3 nickname, 4 mood phrase, 5
            // image, 6 blue text for CrbtToMeText, 7 image, 8 blue text for CrbtToBuddyText, 9
            // image, 10 status text in a fixed colour. The property setters below index into this
            // order, so inserting a column shifts all of them.
            PaintTreeColumn col = new PaintTreeColumn();
            col.ColumnType = PaintTreeColumnType.IMAGE;
            col.bDrawRectangle = true;
            col.bHoverRectangle = true;
            this.Columns.Add(col);//0

            PaintTreeColumn col2 = new PaintTreeColumn();
            col2.ColumnType = PaintTreeColumnType.IMAGE;
            col2.bDrawRectangle = false;
            col2.bHoverRectangle = false;
            this.Columns.Add(col2);//1

            PaintTreeColumn col3 = new PaintTreeColumn();
            col3.ColumnType = PaintTreeColumnType.IMAGE;
            col3.bDrawRectangle = false;
            col3.bHoverRectangle = false;
            this.Columns.Add(col3);//2

            PaintTreeColumn col4 = new PaintTreeColumn();
            col4.ColumnType = PaintTreeColumnType.TEXT;
            col4.bDrawRectangle = false;
            col4.bHoverRectangle = false;
            col4.ColumnFont = _staticNickNameFont;
            col4.ColumnText = string.Empty;
            this.Columns.Add(col4);//3

            PaintTreeColumn col5 = new PaintTreeColumn();
            col5.ColumnType = PaintTreeColumnType.TEXT;
            col5.bDrawRectangle = false;
            col5.bHoverRectangle = false;
            col5.ColumnFont = _staticNickNameFont;
            col5.ColumnText = string.Empty;
            this.Columns.Add(col5);//4

            PaintTreeColumn col6 = new PaintTreeColumn();
            col6.ColumnType = PaintTreeColumnType.IMAGE;
            col6.bHoverRectangle = false;
            col6.bDrawRectangle = true;
            this.Columns.Add(col6);//5

            PaintTreeColumn col7 = new PaintTreeColumn();
            col7.ColumnType = PaintTreeColumnType.TEXT;
            col7.ColumnFont = _staticNickNameFont;
            col7.ColumnColor = Color.FromArgb(0, 0, 255);
            col7.bHoverRectangle = false;
            col7.bDrawRectangle = true;
            col7.ColumnText = string.Empty;
            this.Columns.Add(col7);//6

            PaintTreeColumn col8 = new PaintTreeColumn();
            col8.ColumnType = PaintTreeColumnType.IMAGE;
            col8.bHoverRectangle = false;
            col8.bDrawRectangle = true;
            this.Columns.Add(col8);//7

            PaintTreeColumn col9 = new PaintTreeColumn();
            col9.ColumnType = PaintTreeColumnType.TEXT;
            col9.ColumnFont = _staticNickNameFont;
            col9.ColumnColor = Color.FromArgb(0, 0, 255);
            col9.bHoverRectangle = false;
            col9.bDrawRectangle = true;
            col9.ColumnText = string.Empty;
            this.Columns.Add(col9);//8

            PaintTreeColumn col10 = new PaintTreeColumn();
            col10.ColumnType = PaintTreeColumnType.IMAGE;
            col10.bHoverRectangle = false;
            col10.bDrawRectangle = true;
            this.Columns.Add(col10);//9

            PaintTreeColumn col11 = new PaintTreeColumn();
            col11.ColumnType = PaintTreeColumnType.TEXT;
            col11.bDrawRectangle = false;
            col11.bHoverRectangle = false;
            col11.ColumnFont = _staticNickNameFont;
            col11.ColumnColor = Color.FromArgb(214,215,213);
            col11.ColumnText = string.Empty;
            this.Columns.Add(col11);//10

            NickNameCols = new ColumnCollection();
            MoodPhraseCols = new ColumnCollection();

            _enableConversation = true;
            _enableIVR = true;
            _enableSms = true;
            _enableFileShare = true;
        }

        public string NickName
        {
            get { return _name; }
            set
            {
                // The column text is what gets painted, and the field only backs the getter, so
                // both must change together; the font and colour setters below likewise target
                // columns 3 and 4.
                this.Columns[3].ColumnText = value;
                this._name = value;
            }
        }
        public Font NickNameFont
        {
            get { return _nickNameFont; }
            set
            {
                _nickNameFont = value;
                Columns[3].ColumnFont = value;
            }
        }
        public Color NickNameColor
        {
            get { return _nickNameColor; }
            set
            {
                _nickNameColor = value;
                Columns[3].ColumnColor = value;
            }
        }

        public string MoodPhrase
        {
            get { return _moodPhrase; }
            set
            {
                this.Columns[4].ColumnText = value;
                this._moodPhrase = value;
            }
        }
        public Font MoodPhraseFont
        {
            get { return _moodPhraseFont; }
            set
            {
                this.Columns[4].ColumnFont = value;
                this._moodPhraseFont = value;
            }
        }
        public Color MoodPhraseColor
        {
            get { return _moodPhraseColor; }
            set
            {
                _moodPhraseColor = value;
                Columns[4].ColumnColor = value;
            }
        }
        public string CrbtToMeText
        {
            // Reads the column rather than _crbtToMeText, so text put into Columns[6] by other
            // code is returned as well.
            get { return Columns[6].ColumnText; }
            set
            {
                _crbtToMeText = value;
                this.Columns[6].ColumnText = value;
            }
        }

        public bool ShowCrbtToMe
        {
            get { return _showCrbtToMe; }
            set
            {
                _showCrbtToMe = value;
                // Only the column's visibility changes; its text is left as it was.
                this.Columns[6].Visible = value;
            }
        }
        public string CrbtToBuddyText
        {
            // Like CrbtToMeText, returns the column's text, not _crbtToBuddyText.
            get { return Columns[8].ColumnText; }
            set
            {
                _crbtToBuddyText = value;
                this.Columns[8].ColumnText = value;
            }
        }
        public bool ShowCrbtToBuddy
        {
            get { return _showCrbtToBuddy; }
            set
            {
                _showCrbtToBuddy = value;
                this.Columns[8].Visible = value;
            }
        }
        public Image StatusImage
        {
            get { return _statusImage; }
            set
            {
                _statusImage = value;
                // The same Image reference is held in both the field and column 0.
                this.Columns[0].image = value;
            }
        }
        public string StatusText
        {
            get { return _statusText; }
            set
            {
                _statusText = value;
                // Status text goes to the last column, index 10.
                this.Columns[10].ColumnText = value;
            }
        }
        /// <summary>
        /// Only stores the flag; nothing in this class reads or sets it.
        /// </summary>
        internal bool NeedCaculate
        {
            get { return _needReCalculate; }
            set { _needReCalculate = value; }
        }


        internal bool EnableConversation
        {
            get { return _enableConversation; }
            set { _enableConversation = value; }
        }
        internal bool EnableIVR
        {
            get { return _enableIVR; }
            set { _enableIVR = value; }
        }
        internal bool EnableSms
        {
            get { return _enableSms; }
            set { _enableSms = value; }
        }
        internal bool EnableFileShare
        {
            get { return _enableFileShare; }
            set { _enableFileShare = value; }
        }

        internal bool ShowConversation
        {
            get { return _showConversation; }
            set { _showConversation = value; }
        }
        internal bool ShowIVR
        {
            get { return _showIVR; }
            set { _showIVR = value; }
        }
        internal bool ShowSms
        {
            get { return _showSms; }
            set { _showSms = value; }
        }
        internal bool ShowFileShare
        {
            get { return _showFileShare; }
            set { _showFileShare = value; }
        }

        /// <summary>
        /// Static and protected, so every node and subclass shares one 9-point 宋体 font. It exists
        /// before any constructor runs ConstructClass.
        /// </summary>
        protected static Font _staticNickNameFont = new Font("宋体", 9f);

    }
}
