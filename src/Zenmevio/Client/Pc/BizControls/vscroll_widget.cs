using System;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Vertical scroll bar that turns the base class's button and line-scroll callbacks into
    /// public events; the counterpart of hscroll_widget.
    /// </summary>
    public class vscroll_widget : scroll_widget
    {
        public event EventHandler scroll_line_up;
        public event EventHandler scroll_line_down;
        public event EventHandler click_up_button;
        public event EventHandler click_down_button;
        public event EventHandler click_end_button;

        protected override void on_click_prev_button()
        {
            raise(click_up_button);
        }

        protected override void on_click_back_button()
        {
            raise(click_down_button);
        }

        protected override void on_click_scroll2end_button()
        {
            raise(click_end_button);
        }

        protected override void on_scroll_line_prev()
        {
            raise(scroll_line_up);
        }

        protected override void on_scroll_line_back()
        {
            raise(scroll_line_down);
        }

        private void raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fixed at true, so the base class lays the bar out vertically.
        /// </summary>
        public override bool vertical
        {
            get { return true; }
        }
    }
}
