/*
 * Lays out a vertical, scrollable column of equally tall child elements inside the panel's padded
 * area, with up and down buttons stacked near the bottom. OnSizeChanged works out how many items
 * fit and clamps the first shown index. ChangeItmesLocation, ChangeItemsVisible and
 * ChangeScrollState then place the shown items, hide the rest and enable or disable the buttons.
 * ScrollUp and ScrollDown shift the window by one item and repeat those three steps.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    internal class ChanelPanel : ElementPanel
    {
        // columns
        private ElementControls _items;
        /// <summary>
        /// Index of the first shown item, clamped in OnSizeChanged to between 0 and the item count
        /// minus the number displayed.
        /// </summary>
        private int _head;
        /// <summary>
        /// Number of items shown at once; it is recomputed only in OnSizeChanged, from the first
        /// item's height.
        /// </summary>
        private int _count_to_display;

        // normal elements
        public ElementButton _scrollup;
        /// <summary>
        /// Both scroll buttons must be assigned before painting or layout, because OnPaint and
        /// OnSizeChanged use them without a null check.
        /// </summary>
        public ElementButton _scrolldown;

        public bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                foreach (Element el in _items)
                {
                    el.Visible = value;
                }
            }
        }

        public ElementControls Items
        {
            get { return _items; }
        }

        public ChanelPanel()
        {
            _items = new ElementControls();
            HandleMouse = false;
        }

        public override void OnPaint(PaintEventArgs e)
        {
            if (!Visible)
            {
                return;
            }
            
            base.OnPaint(e);

            foreach (Element el in _items)
            {
                el.OnPaint(e);
            }
            // Buttons are painted after the items, so they sit on top of any item they overlap.
            _scrollup.OnPaint(e);
            _scrolldown.OnPaint(e);
        }

        public override void OnSizeChanged(int w, int h)
        {
            base.OnSizeChanged(w, h);

            // 若没有元素,则无需排版, 直接退出
            if (_items.Count == 0)
            {
                return;
            }

            // 如果没有滚动按钮, 则退出
            if (_scrollup.Style._normal_image == null || _scrolldown.Style._normal_image == null)
            {
                return;
            }

            // 防止除0
            if (_items[0]._size.Height == 0)
            {
                // The first item's height serves as the row height for every item. A zero height
                // is raised to 1 on the item itself, so the division below cannot fail.
                _items[0]._size.Height = 1;
            }

            // 计算一共有多少个元素可以显示, 注意分母已经不是0了
            _count_to_display = InnerHeight / _items[0]._size.Height - 1;

            // 判断数量是否有效
            if (_count_to_display < 0)
            {
                _count_to_display = 0;
            }
            // Example: InnerHeight 100 and a row height of 20 give 100/20 - 1 = 4 shown items.
            // With 10 items and _head at 8, 8 + 4 >= 10, so _head moves to 6 and the last four
            // items fill the window.
            if (_head + _count_to_display >= _items.Count)
            {
                _head = _items.Count - _count_to_display;
            }
            if (_head < 0)
            {
                // When more rows fit than there are items, the subtraction above goes negative, so
                // _head is clamped back to 0.
                _head = 0;
            }

            // 设置组件的坐标
            ChangeItmesLocation();

            // 设置 Items 的 Visible 状态
            ChangeItemsVisible();

            // 正式设置位置和状态
            _scrolldown._location.X = _location.X + (_size.Width - _scrolldown.Style._normal_image.Width)/2;
            // The down button is centred on the panel's full width, with its bottom 5 pixels above
            // the inner bottom edge. The up button goes 5 pixels above it, and both take their
            // sizes from their normal images.
            _scrolldown._location.Y = InnerY + InnerHeight - _scrolldown.Style._normal_image.Height - 5;
            _scrolldown._size.Width = _scrolldown.Style._normal_image.Width;
            _scrolldown._size.Height = _scrolldown.Style._normal_image.Height;
            _scrollup._location.X = _scrolldown._location.X;
            _scrollup._location.Y = _scrolldown._location.Y - _scrollup.Style._normal_image.Height - 5;
            _scrollup._size.Width = _scrollup.Style._normal_image.Width;
            _scrollup._size.Height = _scrollup.Style._normal_image.Height;

            // 设置滚动按钮的 Visible
            if (_count_to_display < _items.Count)
            {
                // The buttons appear only when some items do not fit.
                _scrollup.Visible = true;
                _scrolldown.Visible = true;
            }
            else
            {
                _scrollup.Visible = false;
                _scrolldown.Visible = false;
            }

            // 设置滚动条状态
            ChangeScrollState();
        }

        /// <summary>
        /// 设置 Scroll 的状态
        /// </summary>
        private void ChangeScrollState()
        {
            // 如果列表底端
            if (_head + _count_to_display < _items.Count)
            {
                // Down is enabled while items remain below the window; up is enabled while _head
                // is past the first item.
                _scrolldown.State = ElementButton.ButtonState.STATE_NORMAL;
            }
            else
            {
                _scrolldown.State = ElementButton.ButtonState.STATE_DISABLE;
            }
            // 如果列表顶端
            if (_head > 0)
            {
                _scrollup.State = ElementButton.ButtonState.STATE_NORMAL;
            }
            else
            {
                _scrollup.State = ElementButton.ButtonState.STATE_DISABLE;
            }
        }

        /// <summary>
        /// 修改列表坐标
        /// </summary>
        private void ChangeItmesLocation()
        {
            for (int i = 0; i < _items.Count; ++i)
            {
                if (i == _head)
                {
                    // The first shown item sits 1 pixel below the inner top. Each following shown
                    // item goes 1 pixel under the previous one, whose position was already set
                    // earlier in this same loop. Items outside the window keep their old
                    // coordinates.
                    _items[i]._location.X = InnerX;
                    _items[i]._location.Y = InnerY + 1;
                }
                else if (i > _head && i < _head + _count_to_display)
                {
                    _items[i]._location.X = InnerX;
                    _items[i]._location.Y = _items[i - 1]._location.Y + _items[i - 1]._size.Height + 1;
                }
            }
        }

        /// <summary>
        /// 设置列表中每一个Item的Visible
        /// </summary>
        private void ChangeItemsVisible()
        {
            for (int i = 0; i < _items.Count; ++i)
            {
                if (i >= _head && i < _head + _count_to_display)
                {
                    // Shown items take the panel's own visibility, so a hidden panel keeps all
                    // items hidden; items outside the window are always hidden.
                    _items[i].Visible = Visible;
                }
                else
                {
                    _items[i].Visible = false;
                }
            }
        }

        /// <summary>
        /// 向上滚动
        /// </summary>
        public void ScrollUp(object sender, EventArgs e)
        {
            // Scrolling reruns positioning, visibility and button state without recomputing
            // _count_to_display, then asks the host to repaint without forcing an immediate
            // update.
            if (_head > 0)
            {
                --_head;
            }
            ChangeItmesLocation();
            ChangeItemsVisible();
            ChangeScrollState();
            RaiseInvalidate(false);
        }

        /// <summary>
        /// 向下滚动
        /// </summary>
        public void ScrollDown(object sender, EventArgs e)
        {
            if (_head + _count_to_display < _items.Count)
            {
                ++_head;
            }
            ChangeItmesLocation();
            ChangeItemsVisible();
            ChangeScrollState();
            RaiseInvalidate(false);
        }
    }
}
