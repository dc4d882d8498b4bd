/*
 * Represents one contact in a buddy-selection tree as a row with a checkbox, a status image and
 * two text columns, replacing the base row layout by overriding ConstructClass. The text and image
 * setters write straight into their columns, so the painted row follows them. CheckState stores
 * the new state and then notifies the owning BuddySelectionTree through CheckNodebox. Owner must
 * be assigned for that notification to happen; until then, check changes are only stored.
 */
#region Using directives

using System.Drawing;
using System.Windows.Forms;
using WelreTia;
#endregion

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// 好友选择列表子好友项
    /// </summary>
    public class BuddySelectionBuddyNode : ContactBuddyNode
    {
        /// <summary>
        /// Set by the code that places the node in a tree; while it is null, CheckState changes are
        /// not reported anywhere.
        /// </summary>
        private BuddySelectionTree _tree;
        public BuddySelectionTree Owner
        {
            get { return _tree; }
            set { _tree = value; }
        }
        private string _name;//名字
        private string _moodPhrase;//签名
        private Image _statusImage;//状态图片
        private CheckState _checkState;

        public bool IsVIP
        {
            get
            {
                // Reads the Contact kept in Tag; a null Tag, or a Tag of another type, gives false
                // rather than throwing.
                var node = this;
                if (node != null && node.Tag != null)
                {
                    var contact = node.Tag as Contact;
                    if (contact != null)
                    {
                        return VipHelper.IsUIVip(contact);
                    }
                }
                return false;
            }
        }

        public BuddySelectionBuddyNode() : base()
        {

        }

        /// <summary>
        /// Runs from the ContactBuddyNode constructor and does not call the base version. This node
        /// therefore has only four columns (checkbox 0, status image 1, nickname 2, mood phrase 3),
        /// and the base class's Enable flags keep their bool default of false.
        /// </summary>
        protected override void ConstructClass()
        {
            PaintTreeColumn col = new PaintTreeColumn();
            col.ColumnType = PaintTreeColumnType.CHECKBOX;
            col.bDrawRectangle = true;
            col.bHoverRectangle = true;
            this.Columns.Add(col);//0

            PaintTreeColumn col3 = new PaintTreeColumn();
            col3.ColumnType = PaintTreeColumnType.IMAGE;
            col3.bDrawRectangle = true;
            col3.bHoverRectangle = true;
            this.Columns.Add(col3);//1

            PaintTreeColumn col4 = new PaintTreeColumn();
            col4.ColumnType = PaintTreeColumnType.TEXT;
            col4.bDrawRectangle = false;
            col4.bHoverRectangle = false;
            col4.ColumnFont = _staticNickNameFont;
            col4.ColumnText = "";
            this.Columns.Add(col4);//2

            PaintTreeColumn col10 = new PaintTreeColumn();
            col10.ColumnType = PaintTreeColumnType.TEXT;
            col10.bDrawRectangle = false;
            col10.bHoverRectangle = false;
            col10.ColumnFont = _staticNickNameFont;
            col10.ColumnText = "";
            this.Columns.Add(col10);//3

            NickNameCols = new ColumnCollection();
            MoodPhraseCols = new ColumnCollection();
        }
        /// <summary>
        /// Declared here so the nickname goes to column 2 of this layout rather than the base
        /// class's column 3; MoodPhrase and StatusImage below do the same for columns 3 and 1.
        /// </summary>
        public string NickName
        {
            get { return _name; }
            set
            {
                this.Columns[2].ColumnText = value;
                this._name = value;
            }
        }
        public string MoodPhrase
        {
            get { return _moodPhrase; }
            set
            {
                this.Columns[3].ColumnText = value;
                this._moodPhrase = value;
            }
        }
        public Image StatusImage
        {
            get { return _statusImage; }
            set
            {
                _statusImage = value;
                this.Columns[1].image = value;
            }
        }

        public CheckState CheckState
        {
            get { return _checkState; }
            set
            {
                // The field is assigned before CheckNodebox is called, so the node already reports
                // the new state during that call.
                _checkState = value;
                if (_tree != null)
                {
                    _tree.CheckNodebox(this);
                }
            }
        }
    }
}
