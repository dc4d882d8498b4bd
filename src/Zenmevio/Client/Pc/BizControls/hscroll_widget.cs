/*
 * A horizontal variant of scroll_widget that turns the base class's button and line-scroll hooks
 * into public events. The prev and back hooks map to the left and right events, and the
 * scroll-to-end hook maps to click_end_button. The constructor gives each event an empty private
 * handler, so raising it never finds a null delegate even when no outside code subscribes.
 * scroll_maker is a single shared factory that hands out new horizontal or vertical widgets.
 */
using System;
using System.Windows.Forms;


namespace Zenmevio.Client.Pc.BizControls
{
    public class hscroll_widget : scroll_widget
    {
        public event EventHandler scroll_line_left;
        public event EventHandler scroll_line_right;
        public event EventHandler click_left_button;
        public event EventHandler click_right_button;
        public event EventHandler click_end_button;

        protected override void
        on_click_prev_button()
        {
            click_left_button(this, null);
        }

        protected override void
        on_click_back_button()
        {
            click_right_button(this, null);
        }

        protected override void
        on_click_scroll2end_button()
        {
            click_end_button(this, null);
        }

        protected override void
        on_scroll_line_prev()
        {
            scroll_line_left(this, null);
        }

        protected override void
        on_scroll_line_back()
        {
            scroll_line_right(this, null);
        }

        private void
        on_scroll_line_left(object sender, EventArgs args)
        {
        }

        private void
        on_scroll_line_right(object sender, EventArgs args)
        {
        }

        private void
        on_click_left_button(object sender, EventArgs args)
        {
        }

        private void
        on_click_right_button(object sender, EventArgs args)
        {
        }

        private void
        on_click_end_button(object sender, EventArgs args)
        {
        }

        public override bool
        vertical
        {
            get
            {
                return false;
            }
        }

        public
        hscroll_widget() : base()
        {
            // These subscriptions must stay, because the on_ hooks above invoke the events without
            // a null check, and an event with no handler at all would throw
            // NullReferenceException.
            scroll_line_left += on_scroll_line_left;
            scroll_line_right += on_scroll_line_right;
            click_left_button += on_click_left_button;
            click_right_button += on_click_right_button;
            click_end_button += on_click_end_button;
        }
    }

    /// <summary>
    /// Only one instance can exist because the constructor is private; callers go through
    /// scroll_maker.instance, and each hscroll or vscroll call returns a fresh control.
    /// </summary>
    public sealed class scroll_maker
    {
        private
        scroll_maker()
        { }

        public hscroll_widget hscroll()
        { return new hscroll_widget(); }

        public vscroll_widget vscroll()
        { return new vscroll_widget(); }

        public static readonly scroll_maker instance = new scroll_maker();
    }
}
