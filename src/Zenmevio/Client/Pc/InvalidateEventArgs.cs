using System;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// What an element asks its form to redraw: its area is always invalidated, and with
    /// ForceRedraw the form paints it at once instead of on its next paint.
    /// </summary>
    public class InvalidateEventArgs : EventArgs
    {
        private readonly bool _forceRedraw;

        public InvalidateEventArgs(bool forceRedraw)
        {
            _forceRedraw = forceRedraw;
        }

        public bool ForceRedraw
        {
            get { return _forceRedraw; }
        }
    }
}
