using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// A menu item that carries the id of the extra service it stands for. Items finds the item
    /// made last for an id: the service menu makes the subscribe/unsubscribe entry after the
    /// others, so that is the one whose text follows the service's status.
    /// </summary>
    public class TagedToolStripMenuItem : ToolStripMenuItem
    {
        private static readonly Dictionary<string, TagedToolStripMenuItem> _items = new Dictionary<string, TagedToolStripMenuItem>();
        private readonly string _tag;

        public TagedToolStripMenuItem(string tag, string text, Image image, EventHandler onClick)
            : base(text, image, onClick)
        {
            _tag = tag;
            base.Tag = tag;
            lock (_items)
            {
                _items[tag] = this;
            }
        }

        public static Dictionary<string, TagedToolStripMenuItem> Items
        {
            get { return _items; }
        }

        public new string Tag
        {
            get { return _tag; }
        }
    }
}
