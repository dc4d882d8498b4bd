using System;
using System.Windows.Forms;

namespace Zenmevio.Client.Utils.ZenmevioDragDropHelper
{
    /// <summary>
    /// Drags chat content between the chat boxes: other programs receive the plain text, the
    /// chat boxes the markup, which GetDragDropText tells from text dragged in from elsewhere.
    /// </summary>
    public static class DragDropHelper
    {
        private const string MarkupPrefix = "\u0001ZenmevioMarkup\u0001";

        public static DragDropEffects DoDragDrop(Control source, string plainText, string markup, DragDropEffects allowedEffects)
        {
            DataObject data = new DataObject();
            data.SetData(DataFormats.UnicodeText, false, plainText ?? string.Empty);
            data.SetData(typeof(string).FullName, false, MarkupPrefix + (markup ?? string.Empty));
            return source.DoDragDrop(data, allowedEffects);
        }

        /// <summary>
        /// The markup of a drag that DoDragDrop started, and true; otherwise the dropped text
        /// itself, and false.
        /// </summary>
        public static bool GetDragDropText(string data, out string text)
        {
            if (data != null && data.StartsWith(MarkupPrefix, StringComparison.Ordinal))
            {
                text = data.Substring(MarkupPrefix.Length);
                return true;
            }
            text = data ?? string.Empty;
            return false;
        }
    }
}
