/*
 * Lays out a row of PersonalToolPanelButton items in two groups. Scroll items are shown starting
 * at index _head, with left and right arrow buttons when they do not all fit. Static items are
 * packed to the right of the scroll area. SetBtns is the single layout pass; it runs on resize, on
 * each scroll step, and whenever an added button raises VisibleChanged or TextExChanged. It hides
 * everything through VisibleEx, re-measures each button with Reset, then places static items
 * before scroll items, because the scroll area is whatever width the static group leaves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.EFormControl;

namespace Zenmevio.Client.Pc
{
    public class PersonalToolPanel : ElementContainerPanel
    {
        #region == protected field

        /// <summary>
        /// Arrow buttons. Either may be null, and layout then proceeds without it.
        /// </summary>
        ElementButton _scrollLeft = null;

        ElementButton _scrollRight = null;

        /// <summary>
        /// _scrollViewWidth is InnerWidth minus _staticViewWidth. _head is the index in
        /// _scrollItems of the first item layout tries, counting hidden items too.
        /// </summary>
        private int _scrollViewWidth;
        private int _staticViewWidth;
        private int _head;

        #endregion

        #region == public property

        public PersonalToolPanelStyle Style
        {
            get { return (PersonalToolPanelStyle)_style; }
        }

        #region == container

        /// <summary>
        /// 容器
        /// </summary>
        private ElementControls ElementControls
        {
            get { return ElementMgr.Controls; }
        }

        /// <summary>
        /// 向左滚动按钮
        /// </summary>
        public ElementButton ScrollLeftButton
        {
            get { return _scrollLeft; }
            set
            {
                // The previous arrow is removed from the element collection before the new one is
                // registered.
                if (_scrollLeft != null)
                {
                    ElementControls.Remove(_scrollLeft);
                }
                _scrollLeft = value;
                ElementMgr.AddElement(value);
            }
        }

        /// <summary>
        /// 向右滚动按钮
        /// </summary>
        public ElementButton ScrollRightButton
        {
            get { return _scrollRight; }
            set
            {
                if (_scrollRight != null)
                {
                    ElementControls.Remove(_scrollRight);
                }
                _scrollRight = value;
                ElementMgr.AddElement(value);
            }
        }

        #endregion

        #endregion

        #region == public field

        /// <summary>
        /// Filled only through AddScrollBtns and AddStaticBtns, which also wire up the relayout
        /// events.
        /// </summary>
        List<PersonalToolPanelButton> _scrollItems = new List<PersonalToolPanelButton>();
        List<PersonalToolPanelButton> _staticItems = new List<PersonalToolPanelButton>();
        #endregion

        #region == constructors

        public PersonalToolPanel(EForm form) : base(form)
        {
            _style = new PersonalToolPanelStyle();

        }
        #endregion

        #region == paint

        public override void OnPaint(PaintEventArgs e)
        {
            if (!Visible) return;
            base.OnPaint(e);
        }

        public override void OnSizeChanged(int w, int h)
        {
            // A size change reruns the whole layout after the base has applied the new size.
            base.OnSizeChanged(w, h);
            SetBtns();
        }
        #endregion

        #region == set btns & scroll

        private void SetBtns()
        {
            // Buttons are hidden through VisibleEx rather than Visible. This way no VisibleChanged
            // fires, and btn_VisibleChanged does not re-enter SetBtns during layout.
            ReSetBtnsUnVisibleEx();
            // A button's size changes with its text, so sizes are refreshed before any widths are
            // summed.
            using (Graphics g = _host.CreateGraphics()) AdjustElementSize(g);

            _staticViewWidth = 0;
            if (_staticItems.Count != 0)
            {
                foreach (ElementButton btn in _staticItems) _staticViewWidth += btn._size.Width;
            }
            else
            {
                _staticViewWidth = 0;
            }

            //是否有足够的空间展开所有的Scroll按钮
            int scrollViewMaxWidth = 0;
            for (int i = 0; i < _scrollItems.Count; i++) scrollViewMaxWidth += _scrollItems[i]._size.Width;
            // When everything fits, scrolling resets so the row starts at the first item.
            // Otherwise the current _head is kept.
            if (scrollViewMaxWidth + _staticViewWidth <= InnerWidth) _head = 0;

            // Example: InnerWidth 300 and static widths 40 and 30 give a scroll area of 230.
            _scrollViewWidth = InnerWidth - _staticViewWidth;

            SetStaticBtns(_scrollViewWidth);
            SetScorllBtns(_head, _scrollViewWidth);
        }

        /// <summary>
        /// 重置所有按钮为不可见
        /// </summary>
        private void ReSetBtnsUnVisibleEx()
        {
            for (int i = 0; i < _scrollItems.Count; i++) _scrollItems[i].VisibleEx = false;
            for (int i = 0; i < _staticItems.Count; i++) _staticItems[i].VisibleEx = false;
            if (_scrollLeft != null) _scrollLeft.Visible = false;
            if (_scrollRight != null) _scrollRight.Visible = false;
        }
        /// <summary>
        /// 重新调整所有按钮的大小
        /// </summary>
        /// <param name="g"></param>
        private void AdjustElementSize(Graphics g)
        {
            PersonalToolPanelButton btn;
            foreach (ElementButton ele in _scrollItems)
            {
                btn = ele as PersonalToolPanelButton;
                btn.Reset(g);
            }
            foreach (ElementButton ele in _staticItems)
            {
                btn = ele as PersonalToolPanelButton;
                btn.Reset(g);
            }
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
                // Only VisibleEx is set, so the button's own Visible is left alone and no
                // VisibleChanged is raised here.
                _staticItems[i].VisibleEx = true;
                _staticItems[i]._location.Y = InnerY;
                // The static group starts just past the scroll area. With InnerX 0 and offset 230,
                // widths 40 and 30 land at x 231 and 271.
                _staticItems[i]._location.X = InnerX + offset + index + 1;
                index += _staticItems[i]._size.Width;
            }
        }
        private void SetScorllBtns(int headIndex, int viewWidth)
        {
            if (_scrollItems.Count == 0) return;
            // Arrow sizes come from the style's normal image when it exists; otherwise they keep
            // their current size.
            if (_scrollLeft != null && _scrollLeft.Style._normal_image != null)
            {
                _scrollLeft._size.Width = _scrollLeft.Style._normal_image.Width;
                _scrollLeft._size.Height = _scrollLeft.Style._normal_image.Height;
            }
            if (_scrollRight != null && _scrollRight.Style._normal_image != null)
            {
                _scrollRight._size.Width = _scrollRight.Style._normal_image.Width;
                _scrollRight._size.Height = _scrollRight.Style._normal_image.Height;
            }
            int scrollButtonWidth1 = 0;
            int scrollButtonWidth2 = 0;
            if (_scrollLeft != null) scrollButtonWidth1 = _scrollLeft._size.Width;
            if (_scrollRight != null) scrollButtonWidth2 = _scrollRight._size.Width;
            int posIndex = 0;
            //左向scroll按钮是否能出现
            if (headIndex == 0)
            {
                if(_scrollLeft!=null)
                _scrollLeft.Visible = false;
            }
            else
            {
                if (_scrollLeft != null)
                {
                    _scrollLeft.Visible = true;
                    _scrollLeft._location.Y = InnerY;
                    _scrollLeft._location.X = InnerX;
                }
                // A shown left arrow takes the start of the scroll area, so items shift right by
                // its width.
                viewWidth -= scrollButtonWidth1; posIndex = scrollButtonWidth1;
            }

            // Each visible item except the last is placed only if it still leaves room for the
            // right arrow. The last visible item needs only its own width. Otherwise the right
            // arrow is placed at the current position and layout stops. If none of these hold, the
            // loop moves on to the next item. Example: a 200-wide area, a 16-wide arrow and four
            // 60-wide items place three items at 0, 60 and 120, leaving 20, and the arrow goes at
            // 180.
            for (int i = headIndex; i < _scrollItems.Count; i++)
            {
                // Items whose own Visible is false are skipped. If no visible item remains, the
                // method returns.
                if (!_scrollItems[i].Visible)
                {
                    int n = GetNextVisibleBtnIndex(i);
                    if (n == -1) return;
                    i = n;
                }
                //该btn是否是最后一个可视btn
                if (i != GetLastVisibleBtnIndex() && viewWidth > _scrollItems[i]._size.Width && viewWidth - _scrollItems[i]._size.Width >= scrollButtonWidth2)
                {
                    _scrollItems[i].VisibleEx = true;
                    _scrollItems[i]._location.Y = InnerY;
                    _scrollItems[i]._location.X = InnerX + posIndex;
                    viewWidth -= _scrollItems[i]._size.Width;
                    posIndex += _scrollItems[i]._size.Width;
                }
                else if (i == GetLastVisibleBtnIndex() && viewWidth >= _scrollItems[i]._size.Width)
                {
                    _scrollItems[i].VisibleEx = true;
                    _scrollItems[i]._location.Y = InnerY;
                    _scrollItems[i]._location.X = InnerX + posIndex;
                    viewWidth -= _scrollItems[i]._size.Width;
                    posIndex += _scrollItems[i]._size.Width;
                }
                else if (viewWidth >= scrollButtonWidth2)
                {
                    if (_scrollRight != null)
                    {
                        _scrollRight.Visible = true;
                        _scrollRight._location.Y = InnerY;
                        _scrollRight._location.X = InnerX + posIndex;
                    }
                     viewWidth -= scrollButtonWidth2;
                    // Returning here leaves every later item hidden, as set by the reset at the
                    // start of SetBtns.
                    return;
                }
            }
        }
        
        /// <summary>
        /// 获取index的下一个可视btn的index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int GetNextVisibleBtnIndex(int index)
        {
            // The search begins after index. -1 means no visible item follows.
            index++;
            for (; index < _scrollItems.Count; index++)
            {
                if (_scrollItems[index].Visible) { return index; }
            }
            return -1;
        }
        
        /// <summary>
        /// 获取最后一个可视btn的index
        /// </summary>
        /// <returns></returns>
        private int GetLastVisibleBtnIndex()
        {
            // Scans from the end. -1 means no scroll item is visible.
            for (int i = 0; i < _scrollItems.Count; i++)
            {
                if (_scrollItems[_scrollItems.Count - 1 - i].Visible) { return _scrollItems.Count - 1 - i; }
            }
            return -1;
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
            // _head never goes below 0, and SetBtns may also reset it to 0 when everything fits.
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
            // _head is capped at _scrollItems.Count.
            if (_head < _scrollItems.Count) _head++;
            SetBtns();
            RaiseInvalidate(true);
        }
        
        /// <summary>
        /// 增加scroll可滚动按钮
        /// </summary>
        /// <param name="btn"></param>
        public void AddScrollBtns(PersonalToolPanelButton btn)
        {
            // Null is ignored. Both events go to the same relayout handler, so a text change
            // resizes the row just as a visibility change does.
            if (btn == null) { return; }
            //订阅onvisibleChanged事件
            btn.VisibleChanged += new EventHandler(btn_VisibleChanged);
            btn.TextExChanged += new EventHandler(btn_VisibleChanged);
            // The panel's down and hover images are copied by reference at this moment,
            // overwriting the button style's own. The panel style must therefore be loaded before
            // buttons are added for them to get its backgrounds.
            btn.Style._backImageDown = Style._down_image;
            btn.Style._backImageHover = Style._hover_image;
            _scrollItems.Add(btn);
            ElementMgr.AddElement(btn);
        }
        /// <summary>
        /// 增加static按钮
        /// </summary>
        /// <param name="btn"></param>
        public void AddStaticBtns(PersonalToolPanelButton btn)
        {
            if (btn == null) { return; }
            btn.VisibleChanged += new EventHandler(btn_VisibleChanged);
            btn.TextExChanged += new EventHandler(btn_VisibleChanged);
            // Same image copy as for scroll items, so static buttons share the panel's hover and
            // down backgrounds.
            btn.Style._backImageDown = Style._down_image;
            btn.Style._backImageHover = Style._hover_image;
            _staticItems.Add(btn);
            ElementMgr.AddElement(btn);
        }


        /// <summary>
        /// Handles both visibility and text changes by laying out again and requesting a repaint.
        /// </summary>
        private void btn_VisibleChanged(object sender, EventArgs e)
        {
            SetBtns();
            RaiseInvalidate(true);
        }
        #endregion


    }
}
