/*
 * Turns the base scroll widget's button and line-scroll hooks into public events, mapping the
 * "prev" direction to left and the "back" direction to right. Each overridden hook raises its
 * event directly. The constructor first attaches an empty handler to each event, so a raise works
 * even when no outside code subscribes. The widget reports itself as not vertical.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// This control represents a horizontal scrollbar widget.
    /// </summary>
    public class hscroll_widget2 : scroll_widget2
    {
        public event EventHandler scroll_line_left;
        public event EventHandler scroll_line_right;
        public event EventHandler click_left_button;
        public event EventHandler click_right_button;
        public event EventHandler click_end_button;
        /////////////////////////////////////////////////////////////
        // Define function
        ////////////////////////////////////////////////////////////
        protected override void on_click_prev_button()
        {
            // Subscribers receive null rather than EventArgs.Empty, so they must not read the
            // args; the same holds for every event raised below.
            click_left_button(this, null);
        }
        protected override void on_click_back_button()
        {
            click_right_button(this, null);
        }
        protected override void on_click_scroll2end_button()
        {
            click_end_button(this, null);
        }
        protected override void on_scroll_line_prev()
        {
            scroll_line_left(this, null);
        }
        protected override void on_scroll_line_back()
        {
            scroll_line_right(this, null);
        }
        /////////////////////////////////////////////////////////////
        // Define Event handler
        ////////////////////////////////////////////////////////////
        public hscroll_widget2()
        {
            // Each event needs at least one handler, or the direct invocations in the overrides
            // would throw NullReferenceException. Unsubscribing these would bring that back.
            this.scroll_line_left += on_scroll_line_left;
            this.scroll_line_right += on_scroll_line_right;
            this.click_left_button += on_click_left_button;
            this.click_right_button += on_click_right_button;
            this.click_end_button += on_click_end_button;
        }
        /// <summary>
        /// These handlers are deliberately empty and only keep each delegate non-null.
        /// </summary>
        private void on_scroll_line_left(object sender, EventArgs args)
        {

        }
        private void on_scroll_line_right(object sender, EventArgs args)
        {

        }
        private void on_click_left_button(object sender, EventArgs args)
        {

        }
        private void on_click_right_button(object sender, EventArgs args)
        {

        }
        private void on_click_end_button(object sender, EventArgs args)
        {

        }
        /// <summary>
        /// Fixed at false for every instance.
        /// </summary>
        public override bool vertical
        {
            get { return false; }
        }
    }
}
