/*
 * A list entry holding an image, its file path, display text, a prompt and an arbitrary context
 * object. Constructors that take a path try to load the image from it; when that load throws
 * ArgumentException, the path is set to empty and the image stays null. Changing the image, text,
 * context or path asks the owning list to repaint the rows holding this item, while changing the
 * prompt repaints nothing. Text and prompt are never null: a null value becomes an empty string.
 */
using System;
using System.Drawing;

namespace Zenmevio.Client.Pc.BizControls
{
    public class headicon: listbox_widget.item_type
    {
        public string iconpath
        {
            get { return m_iconpath; }
            // Only the stored path changes here; no image is loaded and icon keeps its value. If
            // the repaint throws ArgumentException, the path falls back to empty.
            set 
            {
                if (value != m_iconpath)
                {
                    try
                    {
                        m_iconpath = value;
                        on_property_changed();
                    }
                    catch (ArgumentException)
                    {
                        m_iconpath = String.Empty;
                    }
                }
            }
        }
        public System.Drawing.Image icon
        {
            get { return m_icon; }
            set { m_icon = value; on_property_changed(); }
        }
        public string text
        {
            get { return m_text; }
            set { m_text = value == null ? String.Empty : value; on_property_changed(); }
        }
        public string prompt
        {
            get { return m_prompt; }
            set { m_prompt = value == null ? String.Empty : value; }
        }
        public object context
        {
            get { return m_context; }
            set { m_context = value; on_property_changed(); }
        }
        string m_text = String.Empty;
        string m_prompt = String.Empty;
        string m_iconpath = String.Empty;
        Image m_icon = null;
        object m_context = null;

        /// <summary>
        /// Does nothing until the item has an owner. Otherwise walks every entry of the owner's
        /// Items with a running index and invalidates the rectangle of each one that Equals this
        /// item, so an item listed twice gets both rows repainted.
        /// </summary>
        void on_property_changed()
        {
            if (null == owner || null == owner.Handle)
                return;
            int i = 0;
            foreach (object item in owner.Items)
            {
                if (item.Equals(this))
                    owner.Invalidate(owner.GetItemRectangle(i));
                ++ i;
            }
        }

        /// <summary>
        /// If the path can't be loaded, the item keeps a null icon and an empty iconpath, and is
        /// still built with its text.
        /// </summary>
        public headicon(string iconpath, string text)
        {
            m_iconpath = iconpath;
            try
            {
                m_icon = new Bitmap(iconpath);
                m_iconpath = iconpath;
            }
            catch (ArgumentException)
            {
                m_iconpath = String.Empty;
            }
            m_text = (text == null) ? String.Empty : text;
        }
        public headicon(string iconpath, string text, string prompt)
        {
            try
            {
            	 m_icon = new Bitmap(iconpath);
                m_iconpath = iconpath;
            }
            catch (ArgumentException)
            {
               m_iconpath = String.Empty;
            }
            m_text = (text == null) ? String.Empty : text;
            m_prompt = (prompt == null) ? String.Empty : prompt;
        }
        /// <summary>
        /// Image constructors take the image as given and leave iconpath empty.
        /// </summary>
        public headicon(System.Drawing.Image icon, string text)
        {
            m_icon = icon;
            m_text = (text == null) ? String.Empty : text;
        }
        public headicon(System.Drawing.Image icon, string text, string prompt)
        {
            m_icon = icon;
            m_text = (text == null) ? String.Empty : text;
            m_prompt = (prompt == null) ? String.Empty : prompt;
        }
        public headicon(string iconpath, string text, object context)
        {
            m_iconpath = iconpath;
            try
            {
                m_icon = new Bitmap(iconpath);
                m_iconpath = iconpath;
            }
            catch (ArgumentException)
            {
                m_iconpath = String.Empty;
            }
            m_text = (text == null) ? String.Empty : text;
            m_context = context;
        }
        public headicon(string iconpath, string text, string prompt, object context)
        {
            try
            {
                m_icon = new Bitmap(iconpath);
                m_iconpath = iconpath;
            }
            catch (ArgumentException)
            {
                m_iconpath = String.Empty;
            }
            m_text = (text == null) ? String.Empty : text;
            m_prompt = (prompt == null) ? String.Empty : prompt;
            m_context = context;
        }
        public headicon(System.Drawing.Image icon, string text, object context)
        {
            m_icon = icon;
            m_text = (text == null) ? String.Empty : text;
            m_context = context;
        }
        /// <summary>
        /// Unlike the other constructors, this one assigns context through the property, so it also
        /// runs on_property_changed, which returns at once unless owner is already set.
        /// </summary>
        public headicon(System.Drawing.Image icon, string text, string prompt, object context)
        {
            m_icon = icon;
            m_text = (text == null) ? String.Empty : text;
            m_prompt = (prompt == null) ? String.Empty : prompt;
            this.context = context;
        }
    }
}
