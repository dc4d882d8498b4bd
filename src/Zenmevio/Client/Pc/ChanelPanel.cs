using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Collections.Generic;
using Zenmevio.Client.Pc;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// channel panel. a panel display channel list,and a serial  arrow button to scroll
    /// the chanel list up and chanel list down
    /// it contain list of chanels,when it recieve messge dispatched from out side,it will
    /// dispatch it to appropriate channels
    /// </summary>
    public class ChanelPanel : ElementContainerPanel
    {
        /// <summary>
        /// Index 0 is the fixed header, so _head starts at 1 and never drops below it. Visible
        /// scrolled items are Items[_head] up to Items[_head + _count_to_display - 1].
        /// </summary>
        private int _head = 1;//list first item
        private int _count_to_display;

        private ContextMenuStrip _ContextMenuStrip = null;

        [Browsable(false)]
        public ContextMenuStrip ContextMenuStrip
        {
            get { return _ContextMenuStrip; }
            set { _ContextMenuStrip = value; }
        }

        /// <summary>
        /// hide or show this chanelpanel
        /// </summary>
        public new bool Visible
        {
            get { 
                return base.Visible;
            }
            set { 
                base.Visible = value;
                // The element manager is kept in step so that hidden children stop painting and
                // hit testing as well.
                ElementMgr.Visible = value;
                ChangeItemsVisible();
            }
        }

        /// <summary>
        /// line list contained in this chanel list
        /// it contain the actual elements to show
        /// </summary>
        private ElementControls _items;
        public ElementControls Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>
        /// the scroll down arrow button to scroll the chanel list down
        /// </summary>
        private ElementButton _scrolldown;
        public ElementButton ScrollDownButton
        {
            get
            {
                return _scrolldown;
            }
            set
            {
                // The old button is removed before the new one is added, so swapping buttons does
                // not leave a stale element in the manager.
                if (_scrolldown != null && ElementMgr.Controls.Contains(_scrolldown))
                {
                    ElementMgr.Controls.Remove(_scrolldown);
                }
                _scrolldown = value;
                ElementMgr.AddElement(value);
            }
        }

        /// <summary>
        /// scroll up arrow button to scroll the channel list up.
        /// </summary>
        private ElementButton _scrollup;
        public ElementButton ScrollUpButton
        {
            get
            {
                return _scrollup;
            }
            set
            {
                if (_scrollup != null && ElementMgr.Controls.Contains(_scrollup))
                {
                    ElementMgr.Controls.Remove(_scrollup);
                }
                _scrollup = value;
                ElementMgr.AddElement(value);
            }
        }

        /// <summary>
        /// constructor of chanel panel, set head to 1 
        /// </summary>
        public ChanelPanel()
        {
            _items = new ElementControls();
        }

        /// <summary>
        /// constructor. set form of chanel panel
        /// </summary>
        /// <param name="form">form the line panel in</param>
        public ChanelPanel(EForm form) : base(form)
        {
            _items = new ElementControls();
        }

        #region Mgr



        /// <summary>
        /// add chanels
        /// </summary>
        /// <param name="element"></param>
        public void AddChanel(ElementPushButton element)
        {
            Items.Add(element);
            if (ElementMgr != null)
                ElementMgr.AddElement(element);
        }

        public void ClearChanels()
        {
            Items.Clear();
            // This empties the whole manager, scroll buttons included, so the buttons are added back.
            ElementMgr.Controls.Clear();
            if (_scrollup != null)
            {
                ElementMgr.AddElement(_scrollup);
            }
            if (_scrolldown != null)
            {
                ElementMgr.AddElement(_scrolldown);
            }
            RaiseInvalidate(false);
        }
        #endregion
        #region event handle 

        /// <summary>
        /// when paint came,paint backgorund and inner vertical lines.
        /// that is done in base.
        /// on parent,it should display children elements managed by it's mgr, also done in base.
        /// It should be invisible if visible = false.
        /// </summary>
        /// <param name="e"></param>
        public override void OnPaint(PaintEventArgs e)
        {
            if (!Visible)
            {
                return;
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// when size changed, it should caculate the visible lines count
        /// after that,it should calculate the scroll buttons' location.
        /// scroll down button under the visible chanel list.
        /// the scrolled up button under the scrolled down button .
        /// </summary>
        /// <param name="w">form width</param>
        /// <param name="h">form height</param>
        public override void OnSizeChanged(int w, int h)
        {
            base.OnSizeChanged(w, h);

            if (Items.Count == 0)
            {
                return;
            }

            // Placement depends on the button images, so nothing is laid out until both buttons
            // and their normal images exist.
            if (_scrollup == null || _scrollup.Style._normal_image == null
                || _scrolldown == null || _scrolldown.Style._normal_image == null)
            {
                return;
            }

            // A zero height would make the division below throw, so it is forced to 1.
            if (Items[0]._size.Height == 0)
            {
                Items[0]._size.Height = 1;
            }
            // Item 0 is a fixed header drawn above the scrolled range, and the item heights set
            // the row count. For example, an inner height of 200 with 20-pixel rows gives 10 rows,
            // less 1 for the header and 1 for the gap left for the scroll buttons, so 8 rows
            // scroll.
            _count_to_display = InnerHeight / Items[0]._size.Height - 1 - 1;
            if (_count_to_display < 0)
            {
                _count_to_display = 0;
            }

            // When the list is shorter than the space, _head is pulled back so the last item sits
            // at the bottom, but never above 1. The display count is then cut to what is left
            // after _head.
            if (_head + _count_to_display > Items.Count)
            {

                _head = Items.Count - _count_to_display;
                if (_head < 1)
                {
                    _head = 1;
                }

                _count_to_display = Items.Count - _head;

            }
            ChangeItmesLocation();
            ChangeItemsVisible();

            _scrolldown._location.X = _location.X + (_size.Width - _scrolldown.Style._normal_image.Width) /2;            
            _scrolldown._location.Y = InnerY + InnerHeight - _scrolldown.Style._normal_image.Height - 5;
            _scrolldown._size.Width = _scrolldown.Style._normal_image.Width;
            _scrolldown._size.Height = _scrolldown.Style._normal_image.Height;

            _scrollup._location.X = _scrolldown._location.X;
            _scrollup._location.Y = _scrolldown._location.Y - _scrollup.Style._normal_image.Height - 5;
            _scrollup._size.Width = _scrollup.Style._normal_image.Width;
            _scrollup._size.Height = _scrollup.Style._normal_image.Height;

            // The buttons show only when some scrollable item, meaning any item past the header,
            // does not fit.
            if (_count_to_display < Items.Count - 1)
            {
                _scrollup.Visible = true;
                _scrolldown.Visible = true;
            }
            else
            {
                _scrollup.Visible = false; 
                _scrolldown.Visible = false;
            }

            ChangeScrollState();
        }
        private void ChangeScrollState()
        {
            // Down is enabled while items remain below the window. Up is enabled while _head is
            // past the first scrolled item.
            if (_head + _count_to_display < Items.Count)
            {
                _scrolldown.State = ElementButton.ButtonState.STATE_NORMAL;
            }
            else
            {
                _scrolldown.State = ElementButton.ButtonState.STATE_DISABLE;
            }

            if (_head > 1)
            {
                _scrollup.State = ElementButton.ButtonState.STATE_NORMAL;
            }
            else
            {
                _scrollup.State = ElementButton.ButtonState.STATE_DISABLE;
            }

        }

        /// <summary>
        /// change items location caculated from _head and _count_to_display
        /// </summary>
        private void ChangeItmesLocation()
        {
            if (Items.Count == 0)
            {
                return;
            }

            // If the window overruns the list, the layout is left as it was, which avoids indexing
            // past the end.
            if (_head + _count_to_display > Items.Count)
            {
                return;
            }

            Items[0]._location.X = InnerX;
            Items[0]._location.Y = InnerY + 1;

            // Scrolled rows stack under the header with a 1-pixel gap after each row.
            int cur_y = Items[0]._location.Y + Items[0]._size.Height + 1;

            for (int i = 0; i < _count_to_display; i++)
            {
                Items[_head + i]._location.X = InnerX;
                Items[_head + i]._location.Y = cur_y;
                cur_y += Items[_head + i]._size.Height + 1;
            }
        }

        /// <summary>
        /// change items visible,so that we only display visible items.
        /// </summary>
        private void ChangeItemsVisible()
        {
            if (Items.Count == 0)
            {
                return;
            }

            if (_head + _count_to_display > Items.Count)
            {
                return;
            }

            // The header follows the panel's visibility. Scrolled items outside the window are
            // always hidden so they do not draw or take the mouse.
            Items[0].Visible = Visible;

            for (int i = 1; i < Items.Count; i++ )
            {
                if (i >= _head && i < _head + _count_to_display)
                {
                    Items[i].Visible = Visible;

                }
                else
                {
                    Items[i].Visible = false;
                }
            }

        }

        /// <summary>
        /// scroll chanels up ,then refresh the chanel panel
        /// </summary>
        /// <param name="sender">event send</param>
        /// <param name="e">event</param>
        public void ScrollUp(object sender, EventArgs e)
        {
            if (_head > 1)
            {
                _head--;
            }

            ChangeItmesLocation();
            ChangeItemsVisible();
            ChangeScrollState();

            RaiseInvalidate(false);
        }
        /// <summary>
        /// scroll chanels down,then refresh the chanel panel
        /// </summary>
        /// <param name="sender">event send</param>
        /// <param name="e">event</param>
        public void ScrollDown(object sender, EventArgs e)
        {
            // This bound matches the check in OnSizeChanged, so _head + _count_to_display never
            // goes past Items.Count.
            if (_head + _count_to_display < Items.Count)
            {
                _head++;
            }

            ChangeItmesLocation();
            ChangeItemsVisible();
            ChangeScrollState();

            RaiseInvalidate(false);
        }

        /// <summary>
        /// mouse down outside of the elements shows the context menu at the cursor.
        /// </summary>
        /// <param name="e">arguments that contain mouse message</param>
        public override void  OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A press on a channel or a button goes to that element. Only a press on empty space
            // opens the menu.
            if (ElementMgr.MouseOnElement(e.Location))
            {
                return;
            }

            if (_ContextMenuStrip != null)
            {
                _ContextMenuStrip.Show(new Point(System.Windows.Forms.Cursor.Position.X,
                    System.Windows.Forms.Cursor.Position.Y));
            }
        }
        #endregion
    }
}
