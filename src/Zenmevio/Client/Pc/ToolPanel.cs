/*
 * Toolbar panel with the same two-group layout as PersonalToolPanel. Its items are held in
 * ElementControls that callers fill directly through ScrollItems and StaticItems. It hides and
 * shows buttons through Visible and paints the items itself in OnPaint. Layout runs only on resize
 * and on each scroll step, so adding items does not relayout until one of those happens.
 */
using System;
using System.Windows.Forms;
using Zenmevio.Client.Pc.EFormControl;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 工具栏面板
    /// </summary>
    public class ToolPanel : ElementPanel
    {
        #region == protected field

        /// <summary>
        /// Both arrows must be set for scroll items to be laid out at all. Otherwise SetScorllBtns
        /// returns early and every scroll item stays hidden.
        /// </summary>
        ElementButton _scrollLeft = null;

        ElementButton _scrollRight = null;

        private int _scrollViewWidth;
        private int _staticViewWidth;
        /// <summary>
        /// Index in ScrollItems of the first item laid out.
        /// </summary>
        private int _head;

        #endregion

        #region == public property

        /// <summary>
        /// 可滚动ElementControl
        /// </summary>
        public ElementControls ScrollItems
        {
            get { return _scrollItems; }
        }
        /// <summary>
        /// 不可滚动ElementControl
        /// </summary>
        public ElementControls StaticItems
        {
            get { return _staticItems; }
        }
        /// <summary>
        /// 向左滚动按钮
        /// </summary>
        public ElementButton ScrollLeftButton
        {
            get { return _scrollLeft; }
            // The setter only stores the button and adds it to no collection. OnPaint draws the
            // arrows itself.
            set { _scrollLeft = value; }
        }
        /// <summary>
        /// 向右滚动按钮
        /// </summary>
        public ElementButton ScrollRightButton
        {
            get { return _scrollRight; }
            set { _scrollRight = value; }
        }
        /// <summary>
        /// 隐藏显示
        /// </summary>
        public new bool Visible
        {
            // Forwards to the base unchanged; because it is redeclared with new, the value is the
            // same whichever static type is used.
            get { return base.Visible; }
            set { base.Visible = value; }
        }
        #endregion

        #region == public field

        ElementControls _scrollItems = new ElementControls();
        ElementControls _staticItems = new ElementControls();

        #endregion

        #region == constructors

        public ToolPanel()
        {
            HandleMouse = false;
        }
        #endregion

        #region == paint

        public override void OnPaint(PaintEventArgs e)
        {
            if (!Visible) return;
            base.OnPaint(e);
            // Scroll items, then static items, then the arrows are painted in that order, so later
            // ones draw over earlier ones where they overlap. The arrows are painted only when
            // both are set.
            foreach (ElementButton btn in _scrollItems)
                btn.OnPaint(e);
            foreach (ElementButton btn in _staticItems)
                btn.OnPaint(e);
            if (_scrollLeft != null && _scrollRight != null)
            {
                _scrollLeft.OnPaint(e);
                _scrollRight.OnPaint(e);
            }
        }

        public override void OnSizeChanged(int w, int h)
        {
            base.OnSizeChanged(w, h);
            SetBtns();
        }
        #endregion

        #region == set btns & scroll

        private void SetBtns()
        {
            SetBtnsUnVisible();

            _staticViewWidth = 0;
            if (_staticItems.Count != 0)
            {
                // Every static item is cast to PersonalToolPanelButton here, so any other element
                // type in StaticItems throws InvalidCastException during layout.
                foreach (PersonalToolPanelButton btn in _staticItems) _staticViewWidth += btn._size.Width;
            }
            else
            {
                _staticViewWidth = 0;
            }
            if (InnerWidth >= _staticViewWidth)
            {
                foreach (ElementButton btn in _staticItems) btn.Visible = false;
            }

            //是否有足够的空间展开所有的Scroll按钮
            int scrollViewMaxWidth = 0;
            for (int i = 0; i < _scrollItems.Count; i++) scrollViewMaxWidth += _scrollItems[i]._size.Width;
            // As in PersonalToolPanel, if all items fit, scrolling returns to the first item.
            if (scrollViewMaxWidth + _staticViewWidth <= InnerWidth) _head = 0;

            _scrollViewWidth = InnerWidth - _staticViewWidth;

            SetStaticBtns(_scrollViewWidth);
            SetScorllBtns(_head, _scrollViewWidth);
        }
        /// <summary>
        /// 重置所有按钮为不可见
        /// </summary>
        private void SetBtnsUnVisible()
        {
            for (int i = 0; i < _scrollItems.Count; i++) _scrollItems[i].Visible = false;
            for (int i = 0; i < _staticItems.Count; i++) _staticItems[i].Visible = false;
            if (_scrollLeft != null) _scrollLeft.Visible = false;
            if (_scrollRight != null) _scrollRight.Visible = false;
        }

        /// <summary>
        /// 设置不可滚动控件显示的位置
        /// </summary>
        /// <param name="offset">偏移量</param>
        private void SetStaticBtns(int offset)
        {
            if (_staticItems.Count == 0) return;
            int index = 0;
            for (int i = 0; i < _staticItems.Count; i++)
            {
                // Static items take the panel's own Visible, so they stay hidden while the panel
                // is hidden.
                _staticItems[i].Visible = Visible;
                _staticItems[i]._location.Y = InnerY;
                _staticItems[i]._location.X = InnerX + offset + index + 1;
                index += _staticItems[i]._size.Width;
            }
        }
        private void SetScorllBtns(int headIndex, int viewWidth)
        {
            if (_scrollItems.Count == 0 || _scrollLeft == null || _scrollRight == null) return;
            int posIndex = 0;
            //左向scroll按钮是否能出现
            if (headIndex == 0) { _scrollLeft.Visible = false; }
            else
            {
                _scrollLeft.Visible = true;
                _scrollLeft._location.Y = InnerY;
                _scrollLeft._location.X = InnerX;
                viewWidth -= _scrollLeft._size.Width; posIndex = _scrollLeft._size.Width;
            }

            for (int i = headIndex; i < _scrollItems.Count; i++)
            {
                // Here the last item is the final list index, not the last visible one. Every
                // earlier item must leave room for the right arrow; the final one only needs its
                // own width.
                if (i != _scrollItems.Count - 1 && viewWidth > _scrollItems[i]._size.Width && viewWidth - _scrollItems[i]._size.Width >= _scrollRight._size.Width)
                {
                    _scrollItems[i].Visible = true;
                    _scrollItems[i]._location.Y = InnerY;
                    _scrollItems[i]._location.X = InnerX + posIndex;
                    viewWidth -= _scrollItems[i]._size.Width;
                    posIndex += _scrollItems[i]._size.Width;
                }
                else if (i == _scrollItems.Count - 1 && viewWidth >= _scrollItems[i]._size.Width)
                {
                    _scrollItems[i].Visible = true;
                    _scrollItems[i]._location.Y = InnerY;
                    _scrollItems[i]._location.X = InnerX + posIndex;
                    viewWidth -= _scrollItems[i]._size.Width;
                }
                else if (viewWidth >= _scrollRight._size.Width)
                {
                    // The right arrow goes right after the last placed item and ends the layout.
                    _scrollRight.Visible = true;
                    _scrollRight._location.Y = InnerY;
                    _scrollRight._location.X = InnerX + posIndex;
                    viewWidth -= _scrollRight._size.Width;
                    break;
                }
            }
        }
        #endregion

        #region == scroll event
        /// <summary>
        /// 向左滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ScrollLeft(object sender, EventArgs e)
        {
            if (_head > 0) _head--;
            SetBtns();
            RaiseInvalidate(true);
        }
        /// <summary>
        /// 向右滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ScrollRight(object sender, EventArgs e)
        {
            // _head is capped at the item count, and SetBtns can reset it to 0.
            if (_head < _scrollItems.Count) _head++;
            SetBtns();
            RaiseInvalidate(true);
        }
        #endregion
    }
}
