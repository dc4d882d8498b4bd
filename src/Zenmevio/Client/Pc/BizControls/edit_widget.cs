/*
 * A TextBox whose is_number switch lives in the native ES_NUMBER style bit, read and written
 * through win32api_wrapper's GetWindowLong and SetWindowLong on GWL_STYLE. The wanted value is
 * cached in m_fIsNumber and reapplied in OnHandleCreated, so it survives a recreated window
 * handle. is_valid_char and is_valid_text check characters against the same setting.
 */
using System;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    public class edit_widget : TextBox
    {
        const int GWL_STYLE = -16;
        const int ES_NUMBER = 0x2000;

        /// <summary>
        /// Carriage return and line feed pass in a multiline box even when is_number is on;
        /// otherwise number mode accepts only '0' to '9'.
        /// </summary>
        protected bool is_valid_char(char c)
        {
            if (Multiline)
            {
                if ('\n' == c || '\r' == c)
                    return true;            
            }
            if (is_number)
            {
                if ('0' > c || '9' < c)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// An empty string is valid.
        /// </summary>
        protected bool is_valid_text(string text)
        {
            foreach (char c in text)
            {
                if (!is_valid_char(c))
                    return false;
            }
            return true;
        }

        bool m_fIsNumber = false;
        public bool is_number
        {
            // Reading Handle creates the window if it doesn't exist yet. The getter then trusts
            // the live style bit over the cache and refreshes the cache from it.
            get 
            {
                var h = Handle;
                int value = (int)win32api_wrapper.GetWindowLong(Handle, GWL_STYLE);
                m_fIsNumber = (ES_NUMBER == (ES_NUMBER & value));
                return m_fIsNumber;
            }
            // The cache is set first, so OnHandleCreated reapplies the same value on any later
            // handle.
            set
            {
                m_fIsNumber = value;
                var h = Handle;
                int exstyle = (int)win32api_wrapper.GetWindowLong(Handle, GWL_STYLE);
                if (m_fIsNumber)
                    exstyle |= ES_NUMBER;
                else
                    exstyle &= ~ES_NUMBER;
                win32api_wrapper.SetWindowLong(Handle, GWL_STYLE, new IntPtr(exstyle));
            }
        }
        /// <summary>
        /// Reapplies the cached flag on every new handle, since the style bit lives on the window
        /// and not in the control.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            int exstyle = (int)win32api_wrapper.GetWindowLong(Handle, GWL_STYLE);
            if (m_fIsNumber)
                exstyle |= ES_NUMBER;
            else
                exstyle &= ~ES_NUMBER;
            win32api_wrapper.SetWindowLong(Handle, GWL_STYLE, new IntPtr(exstyle));
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);
        }
    }
}
