/*
 * Defines the drawer contract for listbox_widget and the state every drawer shares: the owner-draw
 * mode pushed onto hosts, a font, a border colour, and the set of registered hosts. One drawer can
 * serve several lists. register adds a list and applies the draw mode, and the drawmode, font and
 * border_color setters reach every registered list. Subclasses supply painting, measuring, the
 * background, and per-item text and tooltips.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
namespace Zenmevio.Client.Pc.BizControls
{
    public abstract class listbox_drawer_base
    {
        protected DrawMode m_drawmode = DrawMode.OwnerDrawVariable;
        protected Font m_font = SystemFonts.DefaultFont;
        protected Color m_border_color = Color.Gray;
        /// <summary>
        /// Used as a set of registered lists. The value is always true, and a list registered twice
        /// is stored once.
        /// </summary>
        protected Dictionary<listbox_widget, bool> m_hosts =
            new Dictionary<listbox_widget, bool>();
        public listbox_drawer_base()
        {
        }
        public bool register(listbox_widget listbox)
        {
            if (null == listbox)
            {
                return false;
            }
            m_hosts[listbox] = true;
            // Registration is what switches the list into owner-draw mode, so its items reach
            // draw_host_item.
            listbox.DrawMode = m_drawmode;
            invalidate_host(listbox);
            return true;
        }
        public void unregister(listbox_widget listbox)
        {
            m_hosts.Remove(listbox);
        }
        public void invalidate_host(listbox_widget host)
        {
            if (null != host)
            {
                // Reading Handle creates the list's window handle, if it does not exist yet,
                // before invalidating.
                IntPtr l = host.Handle;
                host.Invalidate();
            }
        }
        public DrawMode drawmode
        {
            get
            {
                return m_drawmode;
            }
            set
            {
                // Only a real change is pushed to the hosts.
                if (m_drawmode != value)
                {
                    m_drawmode = value;
                    foreach (listbox_widget host in m_hosts.Keys)
                    {
                        host.DrawMode = m_drawmode;
                    }
                }
            }
        }
        public Font font
        {
            get
            {
                return m_font;
            }
            set
            {
                // A null font is ignored and the current font is kept.
                if (null != value)
                {
                    m_font = value;
                    invalidate_hosts();
                }
            }
        }
        public Color border_color
        {
            get
            {
                return m_border_color;
            }
            set
            {
                m_border_color = value;
                invalidate_hosts();
            }
        }

        public abstract void draw_host_item(listbox_widget host, DrawItemEventArgs e);
        public abstract void measure_host_item(listbox_widget host, MeasureItemEventArgs e);

        protected void invalidate_hosts()
        {
            if (null == m_hosts)
            {
                return;
            }
            foreach (KeyValuePair<listbox_widget, bool> kv in m_hosts)
            {
                IntPtr l = kv.Key.Handle;
                kv.Key.Invalidate();
            }
        }

        public abstract void draw_background(listbox_widget host, Graphics g);

        public abstract bool get_item_text(listbox_widget host, int index, out string text);
        public abstract bool get_item_tooltip(listbox_widget host, int index, out string tooltip);
    }
}
