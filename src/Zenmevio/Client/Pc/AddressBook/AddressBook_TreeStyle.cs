using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc.AddressBook
{
    /// <summary>
    /// How the address-book tree draws an entry in each display mode. SetItemStyle makes a mode
    /// the current one and gives its Style; in DoubleLine mode an entry shows its icon (a square
    /// as tall as the row) with the name over the number, in the other modes one line with a
    /// small icon. The icons drawn in the last paint are kept so that a mouse point can be tested
    /// against them (InSpecialLocation).
    /// </summary>
    public class AddressBook_TreeStyle
    {
        private static readonly AddressBook_TreeStyle _instance = new AddressBook_TreeStyle();

        private readonly Dictionary<BuddyTreeDisplayMode, Style> _styles = new Dictionary<BuddyTreeDisplayMode, Style>();
        private BuddyTreeDisplayMode _current = BuddyTreeDisplayMode.DoubleLine;

        public static AddressBook_TreeStyle Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The mode set last.
        /// </summary>
        public BuddyTreeDisplayMode GetItemStyle
        {
            get { return _current; }
        }

        public Style SetItemStyle(BuddyTreeDisplayMode mode)
        {
            _current = mode;
            Style style;
            if (!_styles.TryGetValue(mode, out style))
            {
                style = new Style(mode == BuddyTreeDisplayMode.DoubleLine);
                _styles[mode] = style;
            }
            return style;
        }

        public class Style
        {
            /// <summary>
            /// The part of an entry under a point.
            /// </summary>
            public enum ClickPart
            {
                None = 0,
                Icon = 1
            }

            private const int Inner = 2;
            private static readonly Color SelectedBack = Color.FromArgb(193, 222, 250);
            private static readonly Color FocusedBorder = Color.FromArgb(125, 170, 220);
            private static readonly Color NumberColor = Color.FromArgb(128, 128, 128);

            private readonly bool _doubleLine;
            private readonly List<Rectangle> _iconRects = new List<Rectangle>();
            private int _lastTop = int.MinValue;

            public Style(bool doubleLine)
            {
                _doubleLine = doubleLine;
            }

            public void Draw(Graphics g, Rectangle rcItem, tree_widget.item_state state, AddressBookContact info)
            {
                // A row drawn above the last one starts a new paint; the icons kept are renewed.
                if (rcItem.Top <= _lastTop)
                    _iconRects.Clear();
                _lastTop = rcItem.Top;

                if ((state & tree_widget.item_state.selected) == tree_widget.item_state.selected)
                {
                    using (SolidBrush b = new SolidBrush(SelectedBack))
                        g.FillRectangle(b, rcItem);
                }
                if ((state & tree_widget.item_state.focused) == tree_widget.item_state.focused)
                {
                    ControlPaint.DrawBorder(g, rcItem, FocusedBorder, ButtonBorderStyle.Solid);
                }
                if (info == null)
                    return;

                Font font = Control.DefaultFont;
                int side = _doubleLine ? rcItem.Height - 2 * Inner : Math.Min(16, rcItem.Height - 2 * Inner);
                Rectangle rcIcon = new Rectangle(rcItem.Left + Inner, rcItem.Top + (rcItem.Height - side) / 2, side, side);
                Image icon = _doubleLine ? info.PortraitSmall : info.PortraitSmaller;
                if (icon != null)
                    g.DrawImage(icon, rcIcon);
                if (_doubleLine)
                    _iconRects.Add(rcIcon);

                int left = rcIcon.Right + Inner * 2;
                Rectangle rcText = new Rectangle(left, rcItem.Top, Math.Max(0, rcItem.Right - left - Inner), rcItem.Height);
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
                if (_doubleLine)
                {
                    Rectangle top = new Rectangle(rcText.Left, rcText.Top + Inner, rcText.Width, rcText.Height / 2 - Inner);
                    Rectangle bottom = new Rectangle(rcText.Left, rcText.Top + rcText.Height / 2, rcText.Width, rcText.Height / 2 - Inner);
                    TextRenderer.DrawText(g, info.DisplayName, font, top, SystemColors.ControlText, flags | TextFormatFlags.Bottom);
                    TextRenderer.DrawText(g, info.DisplayNo, font, bottom, NumberColor, flags | TextFormatFlags.Top);
                }
                else
                {
                    string text = string.IsNullOrEmpty(info.DisplayNo) ? info.DisplayName
                        : string.Format("{0} ({1})", info.DisplayName, info.DisplayNo);
                    TextRenderer.DrawText(g, text, font, rcText, SystemColors.ControlText, flags | TextFormatFlags.VerticalCenter);
                }
            }

            /// <summary>
            /// Whether a point of the tree falls on an icon drawn in the last paint.
            /// </summary>
            public ClickPart InSpecialLocation(Point location)
            {
                foreach (Rectangle rc in _iconRects)
                {
                    if (rc.Contains(location))
                        return ClickPart.Icon;
                }
                return ClickPart.None;
            }
        }
    }
}
