/*
 * Base class for pages shown inside a contact tip widget. It holds the page's owner widget, size,
 * icon, visibility, expansion state and line counts. contact and CurrentUser resolve through the
 * owner and return null while no owner is set. Painting, sizing, update, validation, mouse and
 * lifecycle hooks are virtual and default to doing nothing, returning the stored size, returning
 * true or returning false, so a subclass overrides only what it needs.
 */
using System;

namespace Zenmevio.Client.Pc.BizControls
{
    using WelreTia;
    using Zenmevio.Client.Utils;
    using Zenmevio.Client.Utils.Win32;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    #region contact_tip_page
    /// <summary>
    /// 联系人提醒插件
    /// </summary>
    public class contact_tip_page
    {
        protected contact_tip_widget m_owner;
        protected string m_title=string.Empty;

        #region property
        /// <summary>
        /// Pages start visible; contact_tip_Tab reports a zero size while this is false.
        /// </summary>
        protected bool m_visible = true;
        public contact_tip_widget owner
        {
            get
            {
                return m_owner;
            }
            set
            {
                m_owner = value;
            }
        }

        protected System.Drawing.Image m_icon;
        protected Size m_size = Size.Empty;
        /// <summary>
        /// With 16x16 emotion images each text line is 18 px high (16 + 2).
        /// </summary>
        protected Size m_emotion_size = new Size(16, 16);
        public int lineheight
        {
            get { return m_emotion_size.Height + 2; }
        }

        public virtual System.Drawing.Size size
        {
            get { return m_size; }
            set { m_size = value; }
        }

        public string title
        {
            get { return m_title; }
        }

        public virtual System.Drawing.Image icon
        {
            get
            {
                return m_icon;
            }
            set
            {
                m_icon = value;
            }
        }

        public virtual bool visible
        {
            get
            {
                return m_visible;
            }
            set
            {
                m_visible = value;
            }
        }

        /// <summary>
        /// Line counts that subclasses use for their expanded and collapsed heights, as
        /// contact_tip_Tab's size does.
        /// </summary>
        protected int m_maxlines;
        protected int m_minlines;
        protected bool m_expanded;
        public virtual bool expanded
        {
            get { return m_expanded; }
            set { m_expanded = value; }
        }

        public Contact contact
        {
            // Resolved on every read from the owner's current contact, so it follows the owner
            // without being cached.
            get { if (owner != null) { return owner.contact; } return null; }
        }

        protected User CurrentUser
        {
            get
            {
                if (owner != null)
                {
                    // The current account is reached through the owner widget's iframe.
                    return owner.iframe.AccountManager.CurrentUser;
                }
                return null;
            }
        }
        #endregion property
        /// <summary>
        /// m_padding.Height pads a page above and below; contact_tip_Tab adds it twice to its height.
        /// </summary>
        protected Size m_padding = new System.Drawing.Size(9, 4);


        #region overrideable methods
        public virtual void paint(System.Drawing.Graphics g, Rectangle canvas)
        {
            return;
        }

        /// <summary>
        /// The base page ignores the rule parameters and leaves _ruleVals untouched, returning its
        /// stored size.
        /// </summary>
        public virtual Size CalPageLines(Graphics g, contact_tip_show_rule_params _params, ref contact_tip_show_rule_revals _ruleVals)
        {
            return m_size;
        }

        public virtual void Update(bool bPersonInfoChange)
        { }

        public virtual void CancelUpdate()
        { }

        /// <summary>
        /// Pages count as valid by default; contact_tip_Tab instead requires its owner to have a
        /// contact.
        /// </summary>
        public virtual bool IsValid()
        {
            return true;
        }

        public virtual bool ResetData()
        {
            return true;
        }
        #endregion

        #region 处理事件
        /// <summary>
        /// The mouse handlers return false by default. contact_tip_Tab's OnMouseUp also returns
        /// this base value after handling a click.
        /// </summary>
        public virtual bool OnMouseMove(MouseEventArgs e)
        {
            return false;
        }
        public virtual bool OnMouseDown(MouseEventArgs e)
        {
            return false;
        }
        public virtual bool OnMouseUp(MouseEventArgs e)
        {
            return false;
        }
        #endregion

        #region event from owner control

        /// <summary>
        /// Lifecycle notifications forwarded from the owner control; all are no-ops here.
        /// </summary>
        public virtual void on_disposed()
        {
        }

        public virtual void on_visibleChange(bool bIsVisible)
        {
        }

        public virtual void on_handlecreated(EventArgs e)
        { 
        }

        public virtual void on_handledestroyed(EventArgs e)
        { 
        }

        #endregion

    }
    #endregion
}
