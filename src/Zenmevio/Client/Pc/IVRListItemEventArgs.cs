using System;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The row of the voice-chat list whose portrait, name or cancel link was clicked.
    /// </summary>
    public class IVRListItemEventArgs : EventArgs
    {
        private readonly IVRListItem _item;

        public IVRListItemEventArgs(IVRListItem item)
        {
            _item = item;
        }

        public IVRListItem Item
        {
            get { return _item; }
        }
    }
}
