/*
 * menu_widget, a ContextMenuStrip, hands its painting to a pluggable menu_drawer_base.
 * menu_drawer, the stock drawer, paints into an offscreen bitmap in this order: the background,
 * then a frame that opens toward the owner item, then each visible menu item or separator. It then
 * copies the bitmap onto the paint surface. Two shared menu_drawer objects exist: instance and the
 * lazily built historyInstance. A widget built with isHistory uses historyInstance whenever its
 * OwnerObject text contains History. Because drawers are shared, the widget copies its own
 * drop_to_down onto the drawer right before each paint, and its Padding decides where text, images
 * and marks land.
 */
using System;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Menu's draw base.
    /// <para>
    /// An anstract class that derived from <see cref="object"/>.
    /// </para>
    /// </summary>
    public abstract class menu_drawer_base
    {
        /// <summary>
        /// Derived classes should implement this method.
        /// </summary>
        /// <param name="menu">A <see cref="menu_widget"/>.</param>
        /// <param name="args">A <see cref="PaintEventArgs"/>.</param>
        public abstract void
        draw_background(menu_widget menu, PaintEventArgs args);

        /// <summary>
        /// Derived classes should implement this method.
        /// </summary>
        /// <param name="menu">A <see cref="menu_widget"/>.</param>
        /// <param name="args">A <see cref="PaintEventArgs"/>.</param>
        public abstract void
        draw(menu_widget menu, PaintEventArgs args);
    }

    /// <summary>
    /// Menu's draw.
    /// <para>
    /// Callers use the class for drawing menu.
    /// If callers need drawing menu their way,
    /// Callers should derive a new class form
    /// <see cref="menu_drawer_base"/>. 
    /// A derived new drawer could be "plugin" into <see cref="menu_widget"/>.
    /// </para>
    /// <para>
    /// A class that derived from <see cref="menu_drawer_base"/>.
    /// </para>
    /// </summary>
    public class menu_drawer : menu_drawer_base
    {
        /// <summary>
        /// Backing field for historyInstance; stays null until that getter is first read.
        /// </summary>
        private static menu_drawer _historyInstance = null;

        protected menu_drawer()
        { }

        /// <summary>
        /// Created on first access with a light highlight fill and black selected text; every later
        /// read returns the same object, so changes made through it affect every history menu.
        /// </summary>
        public static menu_drawer historyInstance
        {
            get
            {
                if (_historyInstance == null)
                {
                    _historyInstance = new menu_drawer();
                    _historyInstance.highlight_color = Color.FromArgb(214, 245, 255);
                    _historyInstance.selectedtext_color = Color.Black;
                }
                return _historyInstance;
            }
        }
        /// <summary>
        /// Get/Set whether or not user could select/click disabled(unactive) item.
        /// </summary>
        public bool can_select_disableditem
        {
            get { return m_can_select_disableditem; }
            set { m_can_select_disableditem = value; }
        }
        /// <summary>
        /// With false, a selected disabled item keeps the disabled-selected text color but gets no
        /// highlight fill.
        /// </summary>
        private bool m_can_select_disableditem = false;

        /// <summary>
        /// Get/Set color to draw menu background.
        /// </summary>
        public Color background_color
        {
            get { return m_clr_background; }
            set { m_clr_background = value; }
        }
        private Color m_clr_background = Color.Snow;

        /// <summary>
        /// Get/Set color to draw menu frame.
        /// </summary>
        public Color frame_color
        {
            get { return m_clr_frame; }
            set { m_clr_frame = value; }
        }
        private Color m_clr_frame = Color.Gray;

        /// <summary>
        /// Get/Set color to draw the hightlight(selected) menu item background.
        /// </summary>
        public Color highlight_color
        {
            get { return m_clr_selected; }
            set { m_clr_selected = value; }
        }
        private Color m_clr_selected = Color.DarkBlue;

        /// <summary>
        /// Get/Set color to use when draw menu item text.
        /// </summary>
        public Color text_color
        {
            get { return m_clr_text; }
            set { m_clr_text = value; }
        }
        private Color m_clr_text = SystemColors.MenuText;

        /// <summary>
        /// Get/Set color to use when draw hightlight(selected) menu item text.
        /// </summary>
        public Color selectedtext_color
        {
            get { return m_clr_selected_text; }
            set { m_clr_selected_text = value; }
        }
        private Color m_clr_selected_text = Color.Snow;

        /// <summary>
        /// Get/Set color to use when draw disabled(unactive) menu item text.
        /// </summary>
        public Color disabledtext_color
        {
            get { return m_clr_disabled_text; }
            set { m_clr_disabled_text = value; }
        }
        private Color m_clr_disabled_text = Color.Gray;

        /// <summary>
        /// Get/Set color to use when draw hightlight(selected) and
        /// disabled(unactive) menu item text.
        /// </summary>
        public Color disabled_selectedtext_color
        {
            get { return m_clr_disabled_selected_text; }
            set { m_clr_disabled_selected_text = value; }
        }
        private Color m_clr_disabled_selected_text = Color.Gray;

        /// <summary>
        /// Get/Set color to use when draw menu's separator.
        /// </summary>
        public Color separator_color
        {
            get { return m_clr_separator; }
            set { m_clr_separator = value; }
        }
        private Color m_clr_separator = Color.Gray;

        /// <summary>
        /// Chooses the frame shape for sub-menus: true leaves a gap in the top edge where the owner
        /// item sits, false draws the top edge whole and only the right-hand part of the bottom
        /// edge; menu_widget overwrites it before each paint.
        /// </summary>
        public bool drop_to_down
        {
            get { return m_drop_down; }
            set { m_drop_down = value; }
        }
        private bool m_drop_down = true;

        /// <summary>
        /// Delegates to draw, so the background pass already renders the complete menu, items
        /// included.
        /// </summary>
        public override void
        draw_background(menu_widget menu, PaintEventArgs args)
        {
            draw(menu, args);
        }

        public override void
        draw(menu_widget menu, PaintEventArgs args)
        {
            if (null == menu || null == args)
            {
                // Invalid args.
                return;
            }

            Rectangle rc = menu.ClientRectangle;
            // A zero or negative client size would make the Bitmap constructor throw, so such
            // menus draw nothing.
            if (0 >= rc.Width || 0 >= rc.Height)
                return;

            // All drawing goes into an offscreen bitmap of the client size and is copied to the
            // screen once at the end, so the surface never shows a half-drawn menu.
            using (Bitmap bitmap = new Bitmap(rc.Width, rc.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    using (Brush backer = new SolidBrush(m_clr_background))
                    {
                        using (Pen pen = new Pen(m_clr_frame))
                        {
                            g.FillRectangle(backer,
                                            0, 0, bitmap.Width, bitmap.Height);

                            // Draw the rect. An owner item that stands in no strip (the chat
                            // window's Edit item, whose menu is the input's context menu) frames
                            // the menu as one of its own.
                            if (menu.OwnerItem != null && menu.OwnerItem.Owner != null)
                            {
                                // This MenuStrip is sub-menu of other menu.
                                if (this.drop_to_down)
                                {
                                    // The X difference between the menu's location and the owner
                                    // item's screen position is where the owner sits along the
                                    // menu's edge; a menu at X 100 under an owner item at X 130
                                    // gives width_offset 30.
                                    Point pt_screen = menu.Bounds.Location;
                                    Point pt = menu.OwnerItem.Owner.PointToScreen(menu.OwnerItem.Bounds.Location);

                                    int width_offset = pt.X - pt_screen.X;
                                    g.DrawLines(pen, new Point[] {
                                    new Point(0,                 0),
                                    new Point(0,                 bitmap.Height - 1),
                                    new Point(bitmap.Width - 1,  bitmap.Height - 1),
                                    new Point(bitmap.Width - 1,  0),
                                });
                                    // The top edge is drawn in two pieces, skipping the span under
                                    // the owner item: with width_offset 30 and an owner 60 wide,
                                    // pixels 0 to 30 and 89 to the right end are drawn.
                                    g.DrawLine(pen,
                                               0, 0,
                                               width_offset, 0);

                                    g.DrawLine(pen,
                                               width_offset + menu.OwnerItem.Size.Width - 1, 0,
                                               bitmap.Width - 1, 0);
                                }
                                else
                                {
                                    Point pt_screen = menu.Bounds.Location;
                                    Point pt = menu.OwnerItem.Owner.PointToScreen(menu.OwnerItem.Bounds.Location);

                                    int width_offset = pt.X - pt_screen.X;
                                    // Here the left, top and right edges form one polyline; the
                                    // bottom edge is drawn only from the owner item's right end to
                                    // the menu's right end.
                                    g.DrawLines(pen, new Point[] {
                                    new Point(0,                bitmap.Height - 1),
                                    new Point(0,                0),
                                    new Point(bitmap.Width - 1, 0),
                                    new Point(bitmap.Width - 1, bitmap.Height - 1),
                                });
                                    g.DrawLine(pen,
                                               0, 0,
                                               width_offset, 0);
                                    g.DrawLine(pen,
                                               width_offset + menu.OwnerItem.Size.Width - 1, bitmap.Height - 1,
                                               bitmap.Width - 1, bitmap.Height - 1);
                                }
                            }
                            else
                            {
                                // A menu with no owning strip gets a plain closed rectangle, inset
                                // by one pixel so the right and bottom lines stay inside the
                                // bitmap.
                                g.DrawRectangle(pen,
                                                0, 0,
                                                bitmap.Width - 1, bitmap.Height - 1);
                            }
                        }
                    }

                    // Draw menu items.
                    foreach (ToolStripItem item in menu.Items)
                    {
                        // Items are drawn after the frame, onto the same bitmap, in collection
                        // order, so they cover the frame where they overlap it.
                        draw_item(menu, g, item);
                    }
                }
                // The bitmap is placed at the client rectangle, matching the origin draw_item uses
                // for item bounds.
                args.Graphics.DrawImage(bitmap, rc);
            }
        }

        protected virtual void
        draw_item(menu_widget menu, Graphics g, ToolStripItem item)
        {
            // Hidden items leave no trace, and item types other than menu items and separators
            // fall through both checks below and are not drawn.
            if (!item.Visible)
                return;

            Rectangle rcMenu = menu.ClientRectangle;
            Rectangle rcRaw = item.Bounds;
            // Item bounds are moved into bitmap coordinates, whose origin is the client
            // rectangle's top-left corner.
            rcRaw.Offset(-rcMenu.Left, -rcMenu.Top);

            if (item is ToolStripMenuItem)
            {
                draw_menuitem(menu, g, item as ToolStripMenuItem, rcRaw);
                return;
            }
            if (item is ToolStripSeparator)
            {
                draw_separator(menu, g, item as ToolStripSeparator, rcRaw);
                return;
            }
        }

        protected virtual void
        draw_menuitem(menu_widget menu, Graphics g,
                      ToolStripMenuItem item, Rectangle rcRawItem)
        {
            // rc drops the item's leftmost pixel and is the highlight area, while rcText is
            // further inset by the menu's Padding; with bounds 2 to 150 and the widget's default
            // Padding of 33 and 10, rc spans 3 to 150 and rcText 36 to 140.
            Rectangle rc = Rectangle.FromLTRB(
                rcRawItem.Left + 1,
                rcRawItem.Top,
                rcRawItem.Right,
                rcRawItem.Bottom);
            if (rc.Left >= rc.Right || rc.Top >= rc.Bottom)
                return;
            Rectangle rcText = Rectangle.FromLTRB(
                rc.Left + menu.Padding.Left,
                rc.Top,
                rc.Right - menu.Padding.Right,
                rc.Bottom);
            // If the padding leaves no room for text, nothing of the item is drawn, not even its
            // highlight, image or marks.
            if (rcText.Left >= rcText.Right || rcText.Top >= rcText.Bottom)
                return;

            Color clrText;
            // A selected disabled item still switches to the disabled-selected text color even
            // when its highlight fill is withheld.
            if (item.Selected)
            {
                clrText = item.Enabled ? m_clr_selected_text : m_clr_disabled_selected_text;
                if (m_can_select_disableditem || item.Enabled)
                {
                    g.FillRectangle(new SolidBrush(m_clr_selected), rc);
                }
            }
            else
            {
                clrText = item.Enabled ? m_clr_text : m_clr_disabled_text;
            }

            // Text always uses a fixed 9-point font family; only the item's own font style, such
            // as bold or italic, carries over.
            FontStyle fontstyle = item.Font.Style;
            using (Font font = new Font("宋体", 9, fontstyle))
            {
                using (Brush brush = new SolidBrush(clrText))
                {
                    using (StringFormat format = new StringFormat())
                    {
                        format.Alignment = StringAlignment.Near;
                        format.LineAlignment = StringAlignment.Center;
                        format.Trimming = StringTrimming.EllipsisCharacter;
                        format.FormatFlags = StringFormatFlags.NoWrap;
                        // Ampersands become underlined access keys only when the menu's
                        // UseMnemonic is true; otherwise they are drawn as typed.
                        format.HotkeyPrefix = menu.UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
                        g.DrawString(item.Text, font, brush, rcText, format);
                    }
                }

                // Draw image, dropdown arrow, radio bullet, check-box flag,
                // shortcut key's string.
                int top_image = rc.Top + (rc.Height - 16) / 2;

                // Draw image.
                if (null != item.Image)
                {
                    // top_image centers a 16-pixel square vertically, so a 22-pixel-high rc gives
                    // an offset of 3; the image sits 17 pixels left of the text, so with rcText
                    // starting at 36 it covers 19 to 34, inside the left padding.
                    Rectangle rcImage = new Rectangle(rcText.Left - 17,
                                                  top_image,
                                                  16, 16);
                    g.DrawImage(item.Image, rcImage);
                }

                // Draw dropdown arrow.
                if ((null != item.DropDown && 0 < item.DropDown.Items.Count)
                    || (null != item.DropDownItems && 0 < item.DropDownItems.Count))
                {
                    // Items that own sub-items get an arrow near the right edge, centered for a
                    // 6-pixel height, and skip check marks and shortcut text entirely.
                    draw_tools.draw_simple_arrow(g,
                                                 rc.Right - item.Padding.Right - 8,
                                                 rc.Top + (rc.Height - 6) / 2,
                                                 7,
                                                 clrText,
                                                 draw_tools.arrow_type.right);
                }
                else
                {
                    // Draw radio bullet and check-box flag.
                    Rectangle rcImg = new Rectangle(rc.Left,
                                                    top_image,
                                                    16, 16);
                    // Radio items show only their own Radioed flag and ignore Checked; other items
                    // need both Checked and a CheckState other than Unchecked for a check mark.
                    if (item is menu_radioitem)
                    {
                        if ((item as menu_radioitem).Radioed)
                        {
                            draw_tools.draw_radio_flag(g, rcImg, clrText);
                        }
                    }
                    else if (item.Checked)
                    {
                        if (CheckState.Unchecked != item.CheckState)
                        {
                            draw_tools.draw_check_flag(g, rcImg, clrText);
                        }
                    }

                    // Draw short key.
                    if (Keys.None != item.ShortcutKeys)
                    {
                        // A non-empty ShortcutKeyDisplayString wins over the key value and is
                        // drawn right-aligned in the same rectangle as the item text.
                        if (null != item.ShortcutKeyDisplayString
                            && 0 < item.ShortcutKeyDisplayString.Length)
                        {
                            using (StringFormat format = new StringFormat())
                            {
                                format.Alignment = StringAlignment.Far;
                                format.LineAlignment = StringAlignment.Center;
                                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                                g.DrawString(item.ShortcutKeyDisplayString,
                                             font, new SolidBrush(clrText),
                                             rcText, format);
                            }
                        }
                        else
                        {
                            // Only the first of Ctrl, Alt and Shift found, in that order, is
                            // spelled out as a prefix, and the remaining bits are printed through
                            // the Keys enum's ToString; for example Ctrl+S becomes "Ctrl+S".
                            string strKeysString = string.Empty;
                            if (Keys.Control == (item.ShortcutKeys & Keys.Control))
                            {
                                strKeysString += "Ctrl+";
                                strKeysString = strKeysString + (item.ShortcutKeys & ~Keys.Control);
                            }
                            else if (Keys.Alt == (item.ShortcutKeys & Keys.Alt))
                            {
                                strKeysString += "Alt+";
                                strKeysString = strKeysString + (item.ShortcutKeys & ~Keys.Alt);
                            }
                            else if (Keys.Shift == (item.ShortcutKeys & Keys.Shift))
                            {
                                strKeysString += "Shift+";
                                strKeysString = strKeysString + (item.ShortcutKeys & ~Keys.Shift);
                            }
                            else
                            {
                                strKeysString += item.ShortcutKeys.ToString();
                            }
                            using (StringFormat format = new StringFormat())
                            {
                                format.Alignment = StringAlignment.Far;
                                format.LineAlignment = StringAlignment.Center;
                                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                                g.DrawString(strKeysString,
                                             font, new SolidBrush(clrText),
                                             rcText, format);
                            }
                        }
                    }
                }
            }
        }

        protected virtual void
        draw_separator(menu_widget menu, Graphics g,
                       ToolStripSeparator item, Rectangle rcRawItem)
        {
            // The separator is a one-pixel line across the item's vertical middle, inset 2 pixels
            // on the left and 3 on the right; an item at top 10 with height 7 puts it at y 13.
            int left = rcRawItem.Left + 2;
            int mid = rcRawItem.Top + rcRawItem.Height / 2;
            int right = rcRawItem.Right - 3;

            Rectangle rcLine = Rectangle.FromLTRB(left, mid, right, mid + 1);
            // The gradient runs from separator_color on the left to background_color on the right,
            // so the line fades into the menu at its right end.
            System.Drawing.Drawing2D.LinearGradientBrush splitterBrush =
                new System.Drawing.Drawing2D.LinearGradientBrush(rcLine,
                                                                 m_clr_separator,
                                                                 m_clr_background,
                                                                 System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
            g.FillRectangle(splitterBrush, rcLine);
        }

        /// <summary>
        /// The shared default drawer every menu_widget starts with; property changes on it reach
        /// all menus that still use it.
        /// </summary>
        public static menu_drawer instance = new menu_drawer();
    }

    public class menu_radioitem : ToolStripMenuItem
    {
        /// <summary>
        /// Drawn as a radio bullet by menu_drawer when true; setting it changes no other item, so
        /// keeping one choice per group is up to the caller.
        /// </summary>
        public bool Radioed
        {
            get { return m_radioed; }
            set { m_radioed = value; }
        }
        private bool m_radioed = false;

        public menu_radioitem() : base()
        { }

        public menu_radioitem(string text) : base(text)
        { }
    }

    /// <summary>
    /// Painting is routed through drawer objects, and a null drawer falls back to the base
    /// ContextMenuStrip painting.
    /// </summary>
    public class menu_widget : ContextMenuStrip
    {
        private menu_drawer_base m_drawer;
        /// <summary>
        /// Set only by the constructor when isHistory is true, and read only for menus whose
        /// OwnerObject text contains History.
        /// </summary>
        private menu_drawer_base m_HistoryDrawer;
        /// <summary>
        /// Get/Set menu drawer.
        /// </summary>
        public menu_drawer_base drawer
        {
            get { return m_drawer; }
            set
            {
                // Assigning the same drawer does nothing, while a new one is followed by a repaint
                // request.
                if (value == m_drawer)
                    return;

                m_drawer = value;
                // Reading Handle forces the window handle to be created, so the Invalidate call
                // that follows has a window to act on.
                IntPtr handle__ = this.Handle;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Copied onto the active menu_drawer at every paint, because drawer objects are shared
        /// between widgets.
        /// </summary>
        private bool m_drop_down = true;
        public bool drop_to_down
        {
            get { return m_drop_down; }
            set { m_drop_down = value; }
        }
        /// <summary>
        /// Read by menu_drawer to decide whether ampersands in item text are drawn as access-key
        /// underlines.
        /// </summary>
        private bool _useMnemonic = true;
        /// <summary>
        /// Gets or sets a value indicating whether an ampersand (&amp;) included in the text of the control is
        /// interpreted as a prefix character.
        /// </summary>
        [Browsable(true)]
        public bool UseMnemonic
        {
            get
            {
                return _useMnemonic;
            }
            set
            {
                _useMnemonic = value;
            }
        }
        public menu_widget(System.ComponentModel.IContainer container, bool isHistory)
            : base(container)
        {
            if (isHistory)
            { m_HistoryDrawer = menu_drawer.historyInstance; }
            m_drawer = menu_drawer.instance;
            // The 33-pixel left padding is the column where menu_drawer puts item images and check
            // or radio marks, and the 10-pixel right side keeps text clear of the edge.
            this.Padding = new Padding(33, 2, 10, 2);
        }

        public menu_widget(System.ComponentModel.IContainer container)
            : this(container, false)
        { }

        /// <summary>
        /// Matched by its ToString text in the paint methods; any object whose text contains
        /// History switches the widget to the history route.
        /// </summary>
        private object _ownerObject;
        public object OwnerObject
        {
            get { return _ownerObject; }
            set { _ownerObject = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (DesignMode)
            {
                base.OnPaint(e);
                return;
            }
            // The history drawer needs both a History OwnerObject and a widget built with
            // isHistory; with only the first, base painting is used rather than the default
            // drawer.
            if (OwnerObject != null && OwnerObject.ToString().Contains("History"))
            {
                if (null != m_HistoryDrawer)
                {
                    (m_HistoryDrawer as menu_drawer).drop_to_down = this.drop_to_down;
                    m_HistoryDrawer.draw(this, e);
                    return;
                }
                else
                {
                    base.OnPaint(e);
                    return;
                }
            }
            if (null != m_drawer)
            {
                // Only a menu_drawer has drop_to_down; any other drawer set through the drawer
                // property is used as it is.
                if (m_drawer is menu_drawer)
                    (m_drawer as menu_drawer).drop_to_down = this.drop_to_down;
                m_drawer.draw(this, e);
                return;
            }
            else
            {
                base.OnPaint(e);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (DesignMode)
            {
                base.OnPaintBackground(e);
                return;
            }
            // Uses the same routing as OnPaint, so background and foreground always come from the
            // same drawer or both from the base class.
            if (OwnerObject != null && OwnerObject.ToString().Contains("History"))
            {
                if (null != m_HistoryDrawer)
                {
                    m_HistoryDrawer.draw_background(this, e);
                    return;
                }
                else
                {
                    base.OnPaintBackground(e);
                }
                return;
            }
            if (null != m_drawer)
            {
                m_drawer.draw_background(this, e);
            }
            else
            {
                base.OnPaintBackground(e);
            }
        }

        protected override void OnPaintGrip(PaintEventArgs e)
        {
            base.OnPaintGrip(e);
        }
    }
}
