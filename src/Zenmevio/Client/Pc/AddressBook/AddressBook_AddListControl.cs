/*
 * Shows entries in an owner-drawn ListBox, each with a status icon that either marks the entry as
 * already added or invites a click to add it. Each ListItem remembers where its icon was last
 * painted. The list's mouse handlers hit-test the pointer against those rectangles to choose a
 * tooltip and cursor. A click on the icon of an item that is not yet added raises
 * eventAddToAddressBook with the item's DrawObject. UpdateDate finds items by their text, sets
 * their flag and repaints, which switches the icon that is drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using System.Collections.Generic;

namespace Zenmevio.Client.Pc.AddressBook
{
    public class AddressBook_AddListControl : ListBox
    {
        /// <summary>
        /// Entry stored in Items; the ToString of DrawObject is both the text drawn in the row and
        /// the key UpdateDate compares against.
        /// </summary>
        public class ListItem
        {
            private object _DrawObject = null;
            private bool _isBeAdd = false;

            /// <summary>
            /// Set by every Paint call and read by IsInImageBound; before an item's first paint it
            /// is the default zero-size rectangle, so hit tests against it return false.
            /// </summary>
            private Rectangle _imageRect;
            /// <summary>
            /// Captured on the first paint only; later paints at other positions leave it
            /// unchanged.
            /// </summary>
            private Rectangle _MyBounds = Rectangle.Empty;

            public ListItem()
                : this(string.Empty, false)
            { }

            /// <summary>
            /// Text is inset 10 px from the row's left edge, while the icon's X is fixed at 150 px
            /// and is not offset by the row rectangle's X.
            /// </summary>
            private int _leftFix = 10;
            private int _leftImage = 150;

            /// <summary>
            /// 重载构造方法1
            /// </summary>
            /// <param name="drawObject"></param>
            /// <param name="isBeAdd"></param>
            public ListItem(object drawObject, bool isBeAdd)
            {
                _MyBounds = Rectangle.Empty;
                _isBeAdd = isBeAdd;
                _DrawObject = drawObject;
            }

            public object DrawObject
            {
                get { return _DrawObject; }
                set { _DrawObject = value; }
            }

            /// <summary>
            /// 判断是否绘制“添加成功”的标识图片
            /// </summary>
            public bool IsBeAdd
            {
                get { return _isBeAdd; }
                set { _isBeAdd = value; }
            }

            public Rectangle MyBound
            {
                get { return _MyBounds; }
            }

            /// <summary>
            /// 绘制Item
            /// </summary>
            /// <param name="rect"></param>
            /// <param name="g"></param>
            /// <param name="font"></param>
            /// <param name="brush"></param>
            public void Paint(Rectangle rect, Graphics g, Font font, Brush brush, Image img)
            {
                if (_MyBounds == Rectangle.Empty)
                    _MyBounds = rect;
                using (Pen p = new Pen(Color.LightBlue, 1))
                    g.DrawRectangle(p, new Rectangle(rect.Location.X, rect.Location.Y, rect.Width - 2, rect.Height));
                // The icon is centred vertically in the row: for a 20 px row at Y=40 and a 16 px
                // image, the top is 40 + (20-16)/2 = 42.
                _imageRect = new Rectangle(_leftImage, rect.Y + (rect.Height - img.Height) / 2, img.Width, img.Height);

                g.DrawImage(img, _imageRect);
                StringFormat sf = new StringFormat();
                sf.LineAlignment = StringAlignment.Center;
                g.DrawString(DrawObject.ToString(), font, brush, new Rectangle(rect.X + _leftFix, rect.Y, rect.Width, rect.Height), sf);
            }

            /// <summary>
            /// 判断坐标是否在图片区域内
            /// </summary>
            /// <returns></returns>
            public bool IsInImageBound(int x, int y)
            {
                // Coordinates are in the list's client space, the same space Paint received, so
                // the answer reflects where the icon was at the item's most recent paint.
                return _imageRect.Contains(x, y);
            }
        }

        public delegate void AddToAddressBook(object contact);

        private List<ListItem> _listItems = new List<ListItem>();
        private ListItem m_CurTipItem;

        private ToolTip _tip;
        private Image _imageHadBeenAdd;
        private Image _imageNotBeAdd;
        private System.ComponentModel.IContainer components;
        public event AddToAddressBook eventAddToAddressBook;

        public AddressBook_AddListControl()
        {
            _tip = new ToolTip();
            _listItems = new List<ListItem>();
            InitializeComponent();
            // Rows are 20 px high; owner-draw mode routes all item painting through OnDrawItem.
            this.ItemHeight = 20;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.DrawMode = DrawMode.OwnerDrawVariable;

            // Each image is taken from the shared style first, falling back to a resource embedded
            // in the assembly that defines BListControlToolbar.
            Assembly currentAssembly = Assembly.GetAssembly(typeof(BListControlToolbar));

            _imageHadBeenAdd = ListControlToolbarStyle.Instance.AddToSuccessful
                ?? ResourceHelper.GetResImage(currentAssembly, "Zenmevio.Client.Pc.Resource.Successful.png");

            _imageNotBeAdd = ListControlToolbarStyle.Instance.AddToAddressBook
                ?? ResourceHelper.GetResImage(currentAssembly, "Zenmevio.Client.Pc.Resource.addToAddressBook.png");
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="mobileNo">更新ListItem的Data（mobileNo）</param>
        /// <param name="isbeAdd">是否已加入联系人</param>
        public void UpdateDate(string mobileNo, bool isbeAdd)
        {
            // Every matching item is updated, not just the first, and each match invalidates the
            // whole control so its icon is redrawn.
            foreach (object item in this.Items)
            {
                ListItem lt = item as ListItem;
                if (lt.DrawObject.ToString() == mobileNo)
                {
                    lt.IsBeAdd = isbeAdd;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 绘制item
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // The index is range-checked because the ListBox can request a draw with index -1, for
            // example when it is empty; entries that are not ListItem get only the base handling.
            ListItem item = (e.Index >= 0 && e.Index < this.Items.Count) ? Items[e.Index] as ListItem : null;
            if (item != null && e.Index >= 0 && e.Index < this.Items.Count)
            {
                // Alternating row colours: odd indexes get LemonChiffon, even ones Cornsilk.
                if (e.Index % 2 == 1)
                {
                    e.Graphics.FillRectangle(Brushes.LemonChiffon, e.Bounds);
                }
                else
                {
                    e.Graphics.FillRectangle(Brushes.Cornsilk, e.Bounds);
                }

                // The image passed follows IsBeAdd, and this Paint call also records the icon
                // rectangle the mouse handlers hit-test.
                item.Paint(e.Bounds, e.Graphics, this.Font, new SolidBrush(this.ForeColor), item.IsBeAdd ? _imageHadBeenAdd : _imageNotBeAdd);
                Console.WriteLine("item.IsBeAdd:{0}", item.IsBeAdd.ToString());
            }

            base.OnDrawItem(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Items are scanned in order and the first one whose icon contains the pointer decides
            // the tooltip.
            foreach (object item in this.Items)
            {
                ListItem lt = item as ListItem;
                if (lt != null && lt.IsInImageBound(e.X, e.Y))
                {
                    // 当鼠标点中的item，仍然是上次点中的item
                    if (m_CurTipItem != null && m_CurTipItem == lt)
                        return;

                    // 添加提示
                    if (lt.IsBeAdd)
                        this._tip.SetToolTip(this, StringTable.AdrsBook.AddSuccessful);
                    else
                    {
                        this._tip.SetToolTip(this, StringTable.AdrsBook.ClickToAdd);
                        this.Cursor = Cursors.Hand;
                    }
                    // Remembering the item makes further moves inside the same icon return early
                    // instead of setting the tooltip again.
                    m_CurTipItem = lt;
                    return;
                }
            }
            // The pointer is over no icon: forget the remembered item, clear the tooltip and
            // restore the arrow cursor.
            m_CurTipItem = null;
            this._tip.SetToolTip(this, string.Empty);
            this.Cursor = Cursors.Arrow;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // A disabled list ignores clicks on icons.
            if (!this.Enabled)
                return;
            foreach (object item in this.Items)
            {
                ListItem lt = item as ListItem;
                if (lt != null && lt.IsInImageBound(e.X, e.Y))
                {
                    // Clicking the icon of an already-added item ends handling; otherwise
                    // subscribers receive DrawObject, the same object whose text UpdateDate
                    // matches.
                    if (lt.IsBeAdd)
                        return;
                    if (eventAddToAddressBook != null)
                        eventAddToAddressBook(lt.DrawObject);
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            _tip.Dispose();
            _listItems.Clear();
            // Only images loaded by this control are disposed here; images taken from the shared
            // ListControlToolbarStyle instance are left to it.
            if (!ReferenceEquals(_imageHadBeenAdd, ListControlToolbarStyle.Instance.AddToSuccessful))
                _imageHadBeenAdd.Dispose();
            if (!ReferenceEquals(_imageNotBeAdd, ListControlToolbarStyle.Instance.AddToAddressBook))
                _imageNotBeAdd.Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
