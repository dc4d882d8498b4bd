/*
 * Event data that pairs a notify window with the element that raised the event; both are given to
 * the constructor and can be reassigned later through the properties.
 */
using System;

namespace Zenmevio.Client.Pc.BizControls.NotifyWindows
{
    public class NotifyWindowEventArgs : EventArgs   
    {
        public NotifyWindowEventArgs(NotifyWindow notifyWindow, INotifyWindowElement element)
        {
            this.notifyWindow = notifyWindow;
            this.element = element;
        }

        private NotifyWindow notifyWindow;

        public NotifyWindow NotifyWindow
        {
            get { return notifyWindow; }
            set { notifyWindow = value; }
        }

        private INotifyWindowElement element;

        public INotifyWindowElement Element
        {
            get { return element; }
            set { element = value; }
        }
    }
}
