namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// The scroll bar of the chat windows: a scroll_widget that can also be told to scroll its
    /// host to the end.
    /// </summary>
    public abstract class scroll_widget2 : scroll_widget
    {
        /// <summary>
        /// Scrolls the host to the end, as a click on the jump-to-end button does.
        /// </summary>
        public void Scroll2End()
        {
            click_scroll2end_button();
        }
    }
}
