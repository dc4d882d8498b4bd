/*
 * Draws one contact entry of a contact tree and turns mouse input on it into contact actions. The
 * host tree's display mode picks the row size, the paint routine and the hit-test layout, from a
 * 20-pixel single line up to a 128-pixel large tile. update_contact_info copies the contact's
 * name, mood phrase, presence and relation status into cached fields and dirty flags. The draw
 * routines read those caches and re-measure text only when a flag is set. Mouse handlers call
 * test_area to classify the pointer, remember the area under a left press, and on release or
 * double click open details, start a chat or show a tip. Click results go through a shared timer
 * that counts clicks on the portrait.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Zenmevio.Common;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// 聊天联系人节点
    /// </summary>
    public class tree_widget_buddy : tree_widget.item_type
    {
        #region Member Variables
        #region Cells
        /// <summary>
        /// Rich text holding the display name; set through the name property, drawn by every mode,
        /// and its PreferedWidth sizes both the hit-test name box and nothing else.
        /// </summary>
        private rich_string m_rich_name = new rich_string();
        /// <summary>
        /// Rich text holding the mood phrase with line breaks removed; cleared by dispose.
        /// </summary>
        private rich_string m_rich_personal_message = new rich_string();
        /// <summary>
        /// The contact this entry shows; assigned only by update_contact_info and dereferenced by
        /// nearly every member, so it must be set before anything else runs (the constructor does
        /// this).
        /// </summary>
        private WelreTia.Contact m_contact;
        /// <summary>
        /// Presence icon taken from the contact each time status is set; drawn in all modes, and
        /// nothing is drawn when it is null.
        /// </summary>
        private Image m_status_img = null;
        /// <summary>
        /// Sign image drawn beside the name when m_bShowFeike is set; its width also shifts the
        /// name and the edit box in the icon modes.
        /// </summary>
        private Image imgFetionBlogSign = ZenmevioIcons.FetionBlogSign;
        /// <summary>
        /// Dirty flag for m_status_size: the status setter raises it, and the single- and
        /// double-line painters re-measure m_status and clear it, so the string is measured once
        /// per change rather than once per paint.
        /// </summary>
        private bool m_status_changed = true;
        private String m_status = String.Empty;
        private Size m_status_size = Size.Empty;
		/// <summary>
		/// Dirty flag for m_crbt_to_me_size, raised by Presence and Full updates and cleared after
		/// the double-line painter measures the tone name; until that first paint the size is
		/// empty, so test_area gives the tone a zero-width text zone.
		/// </summary>
		private bool m_crbt_to_me_changed = true;
        private Size m_crbt_to_me_size = Size.Empty;
        private Size m_crbt_to_contact_size = Size.Empty;
        
        #endregion

        #region Format variables
        /// <summary>
        /// Padding in pixels shared by layout, hit-testing and the edit box; draw and test_area
        /// both offset by it, so changing it shifts both together.
        /// </summary>
        private int m_inner_space = 2;
        /// <summary>
        /// Top offset of the name box in single-line mode only.
        /// </summary>
        private int m_Singleinner_space = 4;
        #endregion

        #region UI Mode Pics
        /// <summary>
        /// Screen rectangle of the sign image from the last paint; draw resets it to empty first,
        /// so a sign that is no longer drawn leaves no clickable zone.
        /// </summary>
        private Rectangle m_rcFeike = Rectangle.Empty;
        /// <summary>
        /// Focus and hover flags decoded from the item state at the start of each draw; m_hover
        /// also gates the crbt repaint logic and the hover look of the tone text.
        /// </summary>
        private bool m_focused = false;
        private bool m_hover = false;
        private bool m_online = false;
        private bool m_bShowFeike = false;
        /// <summary>
        /// Set while the pointer is over the portrait in double-line mode; makes the double-line
        /// painter overlay the portrait tip image.
        /// </summary>
        private bool _isMouseInPortrait = false;
        private Color _maskColor = Color.Gray;
        private int _maskAlpha = 180;

        #endregion

        #region Mouse Used

        /// <summary>
        /// Result of test_area for a point: which part of the entry it falls on, or outside when it
        /// misses the entry or hit-testing throws.
        /// </summary>
        public enum area_type
        {
            outside = -1,
            normal = 0,
            icon = 1,
            name = 2,
            crbt_to_me = 3,
            crbt_to_buddy = 4,
            feike_icon = 5,
        }

        /// <summary>
        /// Area under the last left press; on_mouseup fires a click only if the release lands in
        /// the same area, and can_drag reads it.
        /// </summary>
        private area_type m_last_leftdown_area = area_type.outside;
        private area_type m_mouse_location_area = area_type.outside;
        /// <summary>
        /// Area seen by the previous mouse move, used so the sign tooltip is set only on entry into
        /// the sign zone rather than on every move.
        /// </summary>
        private area_type m_mouse_last_area = area_type.outside;

        #endregion
        #endregion
        #region properties

        /// <summary>
        /// Repaints the entry only when the flag really changes, and only when the entry is
        /// attached to a host.
        /// </summary>
        public bool ShowFeikeFlag
        {
            get
            {
                return m_bShowFeike;
            }
            set
            {
                if (m_bShowFeike != value)
                {
                    m_bShowFeike = value;
                    if (host != null)
                    {
                        host.Invalidate(bounds);
                    }
                }
            }
        }

        /// <summary>
        /// False when there is no host; otherwise true only if the host tree is in double-line
        /// display mode.
        /// </summary>
        public bool doulle_lines_mode
        {
            get
            {
                if (null == host)
                {
                    return false;
                }
                return (host as buddytree_widget).DisplayMode ==
                       BuddyTreeDisplayMode.DoubleLine;
            }
        }

        public WelreTia.Contact contact
        {
            get
            {
                return m_contact;
            }
        }

        public bool IsVIP 
        {
            get
            {
                return VipHelper.IsUIVip(this.contact);
            }
        }

        /// <summary>
        /// Row height in pixels by display mode: 20 for single line or no host, 40 for double line,
        /// 74 for icon, 128 for large icon.
        /// </summary>
        public override int height
        {
            get
            {
                int height = 20;
                if (null != host)
                {
                    switch (((buddytree_widget)host).DisplayMode)
                    {
                        case BuddyTreeDisplayMode.DoubleLine:
                            height = 40;
                            break;
                        case BuddyTreeDisplayMode.Icon:
                            height = 74;
                            break;
                        case BuddyTreeDisplayMode.LargeIcon:
                            height = 128;
                            break;
                    }
                }
                return height;
            }
        }

        /// <summary>
        /// Tile width in pixels: 59 for icon and 115 for large icon; list modes and a missing host
        /// give 0.
        /// </summary>
        public override int width
        {
            get 
            {
                int width = 0;
                if (null != host)
                {
                    switch (((buddytree_widget)host).DisplayMode)
                    {
                        case BuddyTreeDisplayMode.Icon:
                            width = 59;
                            break;
                        case BuddyTreeDisplayMode.LargeIcon:
                            width = 115;
                            break;
                    }
                }
                return width;
            }
        }
       
        /// <summary>
        /// Writes both the base item text and the rich name, keeping the two in step; the getter
        /// reads the base text.
        /// </summary>
        public string name
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value ;
                m_rich_name.plane_text = value;
            }
        }

        /// <summary>
        /// Null becomes an empty string, and CR and LF characters are stripped so the phrase stays
        /// on one line; for example "a\r\nb" is stored as "ab".
        /// </summary>
        public string personal_message
        {
            get
            {
                return m_rich_personal_message.plane_text;
            }
            set
            {
                if (null == value)
                {
                    m_rich_personal_message.plane_text = String.Empty;
                    return;
                }
                m_rich_personal_message.plane_text = value.Replace("\n",
                    String.Empty).Replace("\r", String.Empty);
            }
        }
        public Image ImgFetionBlogSign
        {
            get
            {
                return this.imgFetionBlogSign;
            }
            set
            {
                imgFetionBlogSign = value;
            }
        }
        /// <summary>
        /// Setting the status also marks its cached size stale and reloads the presence icon from
        /// the contact; a failure reading the icon is logged and the old icon is kept.
        /// </summary>
        public string status
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
                m_status_changed = true;
                try
                {
                    this.m_status_img = m_contact.PresenceIcon;
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
            }
        }

        public int inner_space
        {
            get
            {
                return m_inner_space;
            }
            set
            {
                m_inner_space = value;
            }
        }

        public bool online
        {
            get
            {
                return m_online;
            }
            set
            {
                m_online = value;
            }
        }

        /// <summary>
        /// Read straight from the contact's presence on each access; no null check is made here.
        /// </summary>
        protected Crbt crbt_to_me
        {
            get
            {
                return contact.Presence.CrbtToMe;
            }
        }

        protected CrbtToBuddy crbt_to_contact
        {
            get
            {
                return contact.Presence.CrbtToBuddy;
            }
        }

        protected area_type last_leftdown_area
        {
            get
            {
                return m_last_leftdown_area;
            }
            set
            {
                if (value == m_last_leftdown_area)
                {
                    return;
                }
                m_last_leftdown_area = value;
            }
        }

        /// <summary>
        /// The cursor is set before the equality check, so it is reset on every mouse move: a hand
        /// over the portrait, tone, buddy-tone or sign areas, and the host's normal cursor
        /// elsewhere.
        /// </summary>
        protected area_type mouse_location_area
        {
            get
            {
                return m_mouse_location_area;
            }
            set
            {
                if ((area_type.icon == value)
                     || (area_type.crbt_to_me == value)
                     || (area_type.crbt_to_buddy == value)
                     || (area_type.feike_icon == value))
                {
                    host.Cursor = Cursors.Hand;
                }
                else
                {
                    host.Cursor = host.NormalCursor;
                }
                // Nothing else to do when the area has not changed.
                if (value == m_mouse_location_area)
                {
                    return;
                }
                bool toRepaint = false;
                // While hovered, repaint only when the pointer enters or leaves one of the two
                // tone areas, because the double-line painter swaps the tone icon and underlines
                // its text on hover. For example, moving from name to crbt_to_me gives toRepaint
                // true, while moving from name to icon gives false.
                if (m_hover)
                {
                    if (value == area_type.crbt_to_buddy)
                    {
                        toRepaint = (area_type.crbt_to_buddy !=
                                     m_mouse_location_area);
                    }
                    else if (value != area_type.crbt_to_buddy
                             && area_type.crbt_to_buddy ==
                             m_mouse_location_area)
                    {
                        toRepaint = true;
                    }
                    else if (value == area_type.crbt_to_me)
                    {
                        toRepaint = (area_type.crbt_to_me !=
                                     m_mouse_location_area);
                    }
                    else if (value != area_type.crbt_to_me &&
                        area_type.crbt_to_me == m_mouse_location_area)
                    {
                        toRepaint = true;
                    }
                }
                
                m_mouse_location_area = value;
                if (toRepaint)
                {
                    host.Invalidate(bounds);
                }
            }
        }

        /// <summary>
        /// Relation code of the contact, copied on Membership and Full updates; null when none is
        /// known. The single-line painter maps 2 and 0 to postfix texts.
        /// </summary>
        private Nullable<int> m_relation_status = null;
        /// <summary>
        /// Dirty flag for m_relation_status_size; the painters re-measure and clear it, and only a
        /// changed relation_status raises it again.
        /// </summary>
        private bool m_relation_status_changed = true;
        private Size m_relation_status_size = Size.Empty;

        /// <summary>
        /// Ignores writes of the same value, so the cached postfix size is re-measured only after a
        /// real change.
        /// </summary>
        public Nullable<int> relation_status
        {
            get
            {
                return m_relation_status;
            }
            set
            {
                if (value == m_relation_status)
                {
                    return;
                }
                m_relation_status = value;
                m_relation_status_changed = true;
            }
        }

        #region drag drop properties

        /// <summary>
        /// Dragging is allowed only when the left press began on plain row space, on the name, or
        /// missed the entry, never on an action area such as the icon or a tone.
        /// </summary>
        internal bool can_drag
        {
            get
            {
                return area_type.normal == last_leftdown_area
                       || area_type.outside == last_leftdown_area
                       || area_type.name == last_leftdown_area;
            }
        }

        #endregion

        #endregion
        #region constructors
        /// <summary>
        /// A null contact is rejected; otherwise a Full update fills every cache without asking for
        /// a repaint, since no host is attached yet.
        /// </summary>
        public tree_widget_buddy(WelreTia.Contact contact)
        {
            if (contact == null)
            {
                throw new ArgumentNullException("contact");
            }
            this.update_contact_info(contact, ContactEventType.Full, false);
        }
        #endregion
        #region internal function
        /// <summary>
        /// Classifies a point against the item rectangle after shifting the rectangle right by the
        /// host indent; rcItem is a struct copy, so the caller's rectangle is unchanged. The sign
        /// zone is checked first, then icon, name and tone in the list modes, then the whole row;
        /// any exception is logged and yields outside.
        /// </summary>
        private area_type test_area(Point location, Rectangle rcItem)
        {
            try
            {
                rcItem.X += host.indent;
                rcItem.Width -= host.indent;
                // The sign rectangle comes from the last paint, so it takes priority over every
                // other area.
                if (m_rcFeike != Rectangle.Empty && m_rcFeike.Contains(location))
                {
                    return area_type.feike_icon;
                }
                BuddyTreeDisplayMode display_mode = 
                    ((buddytree_widget)host).DisplayMode;
                if (BuddyTreeDisplayMode.SingleLine == display_mode
                    || BuddyTreeDisplayMode.DoubleLine == display_mode)
                {
                    Rectangle rcTest = Rectangle.Empty;
                    // Only double-line mode has a portrait square; in single-line mode rcTest
                    // stays empty, and an empty rectangle contains no point, so no icon area is
                    // reported there.
                    if (BuddyTreeDisplayMode.DoubleLine == display_mode)
                    {
                        rcTest = Rectangle.FromLTRB(
                            rcItem.Left + m_inner_space,
                            rcItem.Top + m_inner_space,
                            rcItem.Left + rcItem.Height - m_inner_space,
                            rcItem.Bottom - m_inner_space);
                    }
                    if (rcTest.Contains(location))
                    {
                        return area_type.icon;
                    }
                    rcTest = Rectangle.Empty;
                    // The name box is as wide as the name's preferred width, not the space left in
                    // the row.
                    int nWidth = m_rich_name.PreferedWidth;
                    int nLeft = 0;
                    switch (display_mode)
                    {
                        case BuddyTreeDisplayMode.DoubleLine:
                            // With rcItem.Left 20, Height 40 and padding 2, the name box starts at
                            // 20 + 40 + 16 + 2 = 78, past the portrait and the 16-pixel status
                            // icon, and covers the top half of the row.
                            nLeft = rcItem.Left + rcItem.Height + 16 + m_inner_space;
                            rcTest = Rectangle.FromLTRB(nLeft,
                                rcItem.Top + m_inner_space,
                                nLeft + nWidth,
                                rcItem.Top + rcItem.Height / 2);
                            break;
                        case BuddyTreeDisplayMode.SingleLine:
                            // In single-line mode the name starts after the 16-pixel status icon;
                            // with Left 20 that is 38, and the box spans the full row height.
                            nLeft = rcItem.Left + 16 + m_inner_space;
                            rcTest = Rectangle.FromLTRB(nLeft,
                                rcItem.Top + m_inner_space,
                                nLeft + nWidth,
                                rcItem.Top + rcItem.Height);
                            break;
                    }
                    if (rcTest.Contains(location))
                    {
                        return area_type.name;
                    }


                    // The tone zone exists only in the lower half of a double-line row and only
                    // when the contact has a valid tone.
                    if (BuddyTreeDisplayMode.DoubleLine == display_mode
                        && location.Y >= rcItem.Top + rcItem.Height / 2 + m_inner_space)
                    {
                        nLeft = rcItem.Left + rcItem.Height + 16 + m_inner_space;

                        if (crbt_to_me.IsValid())
                        {
                            int nAvailableWidth = 0;
                            // The text width is the smaller of the room left after a 16-pixel icon
                            // and the last measured tone width, floored at 0; for example Right
                            // 300 and nLeft 78 give 300 - 78 - 18 = 204, and a measured width of
                            // 90 cuts it to 90.
                            nAvailableWidth = rcItem.Right - nLeft
                                              - 16 - m_inner_space;
                            if (nAvailableWidth > m_crbt_to_me_size.Width)
                            {
                                nAvailableWidth = m_crbt_to_me_size.Width;
                            }
                            if (0 > nAvailableWidth)
                            {
                                nAvailableWidth = 0;
                            }

                            // The hot zone is the 16-pixel icon plus the text width, bounded
                            // vertically by the lower half of the row minus padding.
                            if (location.X <= nLeft + 16 + nAvailableWidth
                                && location.X >= nLeft
                                && (location.Y >= rcItem.Top + rcItem.Height / 2 + m_inner_space
                                && location.Y <= rcItem.Bottom - m_inner_space))
                            {
                                return area_type.crbt_to_me;
                            }
                            nLeft += nAvailableWidth + 16 + m_inner_space;
                        }
                    }
                }
                // Any other point inside the shifted row counts as plain row space.
                if (rcItem.Contains(location))
                {
                    return area_type.normal;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return area_type.outside;
            }
           
            return area_type.outside;
        }

        /// <summary>
        /// Counts left clicks on the portrait before the delayed timer tick resolves them; 1 means
        /// a single click, 2 a double click, and the tick always resets it to 0.
        /// </summary>
        private int doubleClickIcon = 0;
        /// <summary>
        /// Runs once per portrait click burst: it unregisters itself first so it does not fire
        /// again, then acts on the click count.
        /// </summary>
        private void OnLeftDoubleClickIconTimerTick(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    Zenmevio.Utils.GlobalTimer.Unregister(OnLeftDoubleClickIconTimerTick);
                    Pc.BizControls.Common.IFrameworkWindowAgency agency =
                        (host as Pc.BizControls.buddytree_widget).iframework_wnd_agency;
                    IFrameworkWindow page = agency.iframework_wnd;

                    // A single click opens the contact detail window and hides the tip form unless
                    // it is still animating.
                    if (this.doubleClickIcon == 1)
                    {
                        agency.contact_manager.ShowContactDetail(
                             page.MainWindow, contact.Uri.Raw);
                        Tip_Form f = Pc.BizControls.Tip_Builder.Instance(
                            (host as Pc.BizControls.buddytree_widget).iframework_wnd).TipForm;
                        if (f != null && !f.IsPlaying)
                        {
                            f.TryHideObject(host);
                        }
                    }
                    else if (this.doubleClickIcon == 2)
                    {
                        if (agency.current_user.Status == UserAccountStatus.It)
                        {
                            agency.contact_manager.ShowContactDetail(page.MainWindow, contact.Uri.Raw);     
                        }
                        else if(contact.PersonalInfo.Provision == 0
                            && contact.Type != ContactType.Sinamsn)
                        {
                            agency.iframework_wnd.UnifiedMessageBox.ShowWarning(StringTable.ClosedUserMessage.CanNotTalk);
                        }else
                        {
                            agency.conversation_manager.StartConversation(
                                page.MainWindow, ConversationOperation.InitiateChat, 
                                new string[] { contact.Uri.Raw });
                        }
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
            }
            finally
            {
                // Reset in finally so a failed action still lets the next click start a fresh
                // count.
                this.doubleClickIcon = 0;
            }
        }
        /// <summary>
        /// Handles a completed left click; on_mouseup calls it only when press and release hit the
        /// same area, and any exception is logged rather than passed on.
        /// </summary>
        private void on_left_click(MouseEventArgs args,
                    Rectangle rcItem, area_type area)
        {
            try
            {
                Pc.BizControls.Common.IFrameworkWindowAgency agency =
                    (host as Pc.BizControls.buddytree_widget).iframework_wnd_agency;
                IFrameworkWindow page = agency.iframework_wnd;
                switch (area)
                {
                    case area_type.icon:
                        // The timer is registered with a period based on the system double-click
                        // time, and the counter is raised; a second click before the tick brings
                        // it to 2, which the tick treats as a double click.
                        Zenmevio.Utils.GlobalTimer.Register(OnLeftDoubleClickIconTimerTick,
                            SystemInformation.DoubleClickTime / 100);
                        this.doubleClickIcon++;
                        break;
                    case area_type.crbt_to_buddy:
                        // A tip is shown only when the contact has a valid buddy tone; this case
                        // anchors the tip to the whole item bounds.
                        if (crbt_to_contact.IsValid())
                        {
                            
                            Rectangle rc = host.RectangleToScreen(rcItem);
                            rc.X -= rcItem.Left - host.ClientRectangle.Left;
                            rc.Width += rcItem.Left - host.ClientRectangle.Left;
                            Pc.BizControls.Tip_Builder.Instance(
                                (host as Pc.BizControls.buddytree_widget).iframework_wnd).ShowTipForm(
                                host, this.bounds, this.contact, true);
                        }
                        break;
                    case area_type.crbt_to_me:
                        // Same as above for the contact's own tone, but the tip is anchored to the
                        // row rectangle passed in.
                        if (crbt_to_me.IsValid())
                        {
                            Rectangle rc = host.RectangleToScreen(rcItem);
                            rc.X -= rcItem.Left - host.ClientRectangle.Left;
                            rc.Width += rcItem.Left - host.ClientRectangle.Left;
                            Tip_Builder.Instance(
                                (host as Pc.BizControls.buddytree_widget).iframework_wnd).ShowTipForm(
                                host, rcItem, this.contact, true);
                        }
                        break;
                    case area_type.feike_icon:
                        // Opens the contact's space view, then clears the sign flag directly and
                        // hides the flag in the contact manager; unlike ShowFeikeFlag this does
                        // not invalidate here.
                        page.ContactManager.ViewContactFeike(contact);
                        m_bShowFeike = false;
                        page.ContactManager.HideBuddyFlag(contact);
                        break;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Double clicks on the row, the name or outside any zone follow the same three-way choice
        /// as a portrait double click: details for It status, a warning for an unprovisioned
        /// contact that is not Sinamsn, otherwise a chat.
        /// </summary>
        private void on_left_dbclick(MouseEventArgs args,
                    Rectangle rcItem, area_type area)
        {
            try
            {
                Pc.BizControls.Common.IFrameworkWindowAgency agency =
                    (host as Pc.BizControls.buddytree_widget).iframework_wnd_agency;
                IFrameworkWindow page = agency.iframework_wnd;
                switch (area)
                {
                    case area_type.outside:
                    case area_type.normal:
                    case area_type.name:
                        if (agency.current_user.Status == UserAccountStatus.It)
                        {
                            agency.contact_manager.ShowContactDetail(page.MainWindow, contact.Uri.Raw);   
                        }
                        else if (contact.PersonalInfo.Provision == 0
                            && contact.Type != ContactType.Sinamsn)
                        {
                            agency.iframework_wnd.UnifiedMessageBox.ShowWarning(StringTable.ClosedUserMessage.CanNotTalk);
                        }
                        else
                        {
                            agency.conversation_manager.StartConversation(
                                page.MainWindow, ConversationOperation.InitiateChat, 
                                new string[] { contact.Uri.Raw });
                        }
                        break;

                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        #endregion
        #region overrides
        /// <summary>
        /// Drops references to the contact and images and clears the message text; members that use
        /// m_contact must not run after this.
        /// </summary>
        internal override void dispose()
        {
            m_contact = null;
            m_status_img = null;
            imgFetionBlogSign = null;
            m_rich_personal_message.clear();
        }

        /// <summary>
        /// 更新Contact信息
        /// 外部必须保证执行该函数再调用contact函数
        /// </summary>
        /// <param name="contact"></param>
        /// <param name="event_type"></param>
        /// <param name="fRepaint"></param>
        public void update_contact_info(WelreTia.Contact contact, 
            ContactEventType event_type,
            bool fRepaint)
        {
            // Rejects null before replacing the contact, so a failed call leaves the previous
            // contact in place.
            if (null == contact)
            {
                throw new ArgumentNullException("contact");
            }
            m_contact = contact;
            this.update_contact_info(event_type, fRepaint);
        }

        public void update_contact_info(ContactEventType event_type,
            bool fRepaint)
        {
            // The sign flag is refreshed from the contact's blog-changed state on every update,
            // whatever the event type, and before the Groups and default cases return.
            m_bShowFeike = m_contact.PersonalInfo.BlogChanged;
            // A contact that is not offline always forces a repaint, even when the caller passed
            // false.
            if (!m_contact.Presence.IsOffline && !fRepaint)
            {
                //在线联系人需要刷新的
                fRepaint = true; 
            }
            // Each event type refreshes only its own fields; Full refreshes all of them, as the
            // constructor needs.
            switch (event_type)
            {
                case ContactEventType.Presence:
                    this.personal_message = m_contact.Presence.MoodPhrase;
                    this.status = m_contact.PresenceDesc;
                    this.online = contact.Presence.IsDisplayOnline(contact.Presence.MainPresence);
                    this.m_crbt_to_me_changed = true;
                    break;
                case ContactEventType.Membership:
                    this.name = m_contact.PersonalInfo.DisplayName;
                    relation_status = m_contact.RelationStatus;
                    break;
                case ContactEventType.PersonalInfo:
                    this.status = m_contact.PresenceDesc;
                    break;
                case ContactEventType.Full:
                    this.name = m_contact.PersonalInfo.DisplayName;
                    this.personal_message = m_contact.Presence.MoodPhrase;
                    this.status = m_contact.PresenceDesc;
                    this.online = contact.Presence.IsDisplayOnline(contact.Presence.MainPresence);
                    this.m_crbt_to_me_changed = true;
             
                    relation_status = m_contact.RelationStatus;
                    break;
                // Group and unknown events return here, skipping both the public-account status
                // override and the repaint.
                case ContactEventType.Groups:
                    return;
                default:
                    return;

            }
            // Public accounts show a fixed online or offline text in place of the presence
            // description, chosen by the online flag set above.
            if (m_contact.Type == ContactType.Public)
            {
                if (online)
                {
                    status = StringTable.ContactTree.StatusText_Online;
                }
                else {
                    status = StringTable.ContactTree.StatusText_Offline;
                }
            }
            if (!fRepaint)
            {
                return;
            }
            // Invalidation needs a live window handle; without one the next paint picks up the new
            // values anyway.
            if (null != host)
            {
                if (host.IsHandleCreated && !host.IsDisposed)
                {
                    host.Invalidate(bounds);
                }
            }
        }
        #endregion
        #region draw self

        /// <summary>
        /// Paints the tile for icon and large-icon modes; iconSize 96 selects the large layout and
        /// anything else the small one. For the 115×128 large tile the frame is 105×119 and the
        /// portrait is 96×96 at frame offset 5; for the 59×74 small tile the frame is 55×70 and the
        /// portrait 48×48 at offset 4.
        /// </summary>
        private void draw_icon_mode(Graphics g, Rectangle rc, tree_widget.item_state state, int iconSize)
        {
            Color edge = Color.FromArgb(209, 216, 224);
            int space;
            int radius;
            Rectangle rcFrame;
            if (96 == iconSize)
            {
                rcFrame = Rectangle.FromLTRB(
                    rc.Left + 5, rc.Top + 1,
                    rc.Right - 5, rc.Bottom - 8);
                radius = 3;
                space = 5;
            }
            else
            {
                rcFrame = Rectangle.FromLTRB(
                                          rc.Left + 2, rc.Top,
                                          rc.Right - 2, rc.Bottom  - 4);
                radius = 2;
                space = 4;
            }
            // A do/while(false) block used only for scoping; it runs exactly once.
            do
            {
                // The selected band is drawn first and the hover band over it, so a hovered
                // selected tile shows the hover colours.
                if ((state & tree_widget.item_state.selected) == tree_widget.item_state.selected)
                {
                    crystal_band_tools.draw_crystal_band(g, rcFrame,
                        host.select_band_colors, false);
                }
                if (m_hover && host != null)
                {
                    crystal_band_tools.draw_crystal_band(g, rcFrame,
                        host.hover_band_colors, false);
                }
                // Border colour precedence: a dashed grey line for focus, then the selected
                // colour, then the plain edge colour, followed by a shadow in every case.
                if ((state & tree_widget.item_state.focused) == tree_widget.item_state.focused)
                {                   
                    using (Pen pen = new Pen(Color.FromArgb(160, 160, 160)))
                    {
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        g.DrawRectangle(pen, rcFrame);
                    }                
                }
                else if ((state & tree_widget.item_state.selected) == tree_widget.item_state.selected)
                {
                    using (Pen pen = new Pen(Color.FromArgb(152, 210, 222)))
                    {
                        g.DrawRectangle(pen, rcFrame);
                    }
                }
                else
                {                  
                    using (Pen pen = new Pen(edge))
                    {
                        g.DrawRectangle(pen, rcFrame);
                    }
                }
                DrawHelper.DrawRectangleShadow(g, rcFrame, radius, edge);
            } while (false);

            do
            {

                Rectangle rcIcon = new Rectangle(rcFrame.Left + space, rcFrame.Top + space, iconSize, iconSize);
                // The portrait image is disposed when this block ends; it is drawn in colour only
                // for a contact that is online or SMS-online, not blacklisted, has relation 1 or
                // is a ChatFriend, and only while the current user's status is not It, otherwise
                // in grey.
                using (Image img = m_contact.PersonalInfo.Portrait)
                {
                    Pc.BizControls.Common.IFrameworkWindowAgency agency =
                        (host as Pc.BizControls.buddytree_widget).iframework_wnd_agency;
                    if ((this.m_contact.Presence.IsOnline || this.m_contact.Presence.IsSmsOnline) && !this.m_contact.IsInBlackList && 
                        ((this.m_contact.RelationStatus.HasValue && this.m_contact.RelationStatus.Value == 1) || this.m_contact is ChatFriend)
                        && agency.current_user.Status != UserAccountStatus.It)
                    {
                        g.DrawImage(img, rcIcon);
                    }
                    else
                    {
                        g.DrawImage(GetGrayImage(img), rcIcon);
                    }
                    // The VIP badge sits in the portrait's bottom-right corner, only in the large
                    // layout and never for MobileSearch contacts.
                    if (this.IsVIP && 96 == iconSize
                        && this.contact.Type != ContactType.MobileSearch)
                    {
                        Rectangle rcVipIcon = new Rectangle(
                            rcIcon.Right - ZenmevioIcons.VipIcon.Width,
                            rcIcon.Bottom - ZenmevioIcons.VipIcon.Height,
                            ZenmevioIcons.VipIcon.Width,
                            ZenmevioIcons.VipIcon.Height);
                        g.DrawImage(ZenmevioIcons.VipIcon, rcVipIcon);
                    }
                }

                using (Pen pen = new Pen(edge))
                {
                    // The portrait border is grown by one pixel up and left so it frames the image
                    // instead of covering its edge.
                    rcIcon = new Rectangle(rcIcon.Left - 1,
                                           rcIcon.Top - 1,
                                           rcIcon.Width + 1,
                                           rcIcon.Height + 1);
                    g.DrawRectangle(pen, rcIcon);
                }
                // Right edge for the name; it starts at the portrait's right edge and, in the
                // large layout, is pulled left of the status icon.
                int nWidthName = rcIcon.Right;
                do
                {
                    Image img = m_status_img;
                    
                    if (null != img)
                    {
                        // In the large layout the status icon goes to the frame's bottom-right and
                        // limits the name; in the small layout it overlays the portrait's
                        // bottom-right corner and the name limit is unchanged.
                        if (96 == iconSize)
                        {
                            int nTop = rcFrame.Bottom - 16;
                            Rectangle rcDraw = new Rectangle(rcFrame.Right - space - 16,
                                    nTop,
                                    16,
                                    16);
                            nWidthName = rcDraw.Left - m_inner_space;
                            g.DrawImage(img, rcDraw);
                        }
                        else
                        {
                            int nTop = rcIcon.Bottom - 16;
                            Rectangle rcDraw = new Rectangle(rcIcon.Right - 16,
                                                             nTop,
                                                             16,
                                                             16);
                            g.DrawImage(img, rcDraw);
                        }
                    }

                    

                    // The name line runs along the frame's bottom 16 pixels, starting at the
                    // portrait's left inset.
                    int nLeftName = rcFrame.Left + space;

                    int nTopName = rcFrame.Bottom - 16;
                    int nRight = nWidthName;


                    {
                        do
                        {
                            //feike空间
                            if (m_bShowFeike && imgFetionBlogSign != null && !m_contact.IsBlocked
                                 && this.m_contact.Presence.IsOnline)
                            {
                                Rectangle rcFeike = Rectangle.FromLTRB(nLeftName, nTopName + 2,
                                    nLeftName + imgFetionBlogSign.Width, nTopName + imgFetionBlogSign.Height + 2);
                                g.DrawImage(imgFetionBlogSign, rcFeike);
                                m_rcFeike = rcFeike;
                                nLeftName += imgFetionBlogSign.Width;
                            }
                            // draw name
                            using (StringFormat vcenter = new StringFormat())
                            {
                                vcenter.Alignment = StringAlignment.Near;
                                vcenter.LineAlignment = StringAlignment.Center;
                                vcenter.FormatFlags |= StringFormatFlags.NoWrap;
                                vcenter.Trimming = StringTrimming.EllipsisCharacter;
                                Rectangle newRect = Rectangle.FromLTRB(nLeftName, nTopName,
                                                                        nRight, rcFrame.Bottom);
                                // VIP contacts get a red name and others a black one; both sizes
                                // make the same Draw call.
                                Color drawColor = Color.Black;
                                if (IsVIP)
                                {
                                    drawColor = Color.Red;
                                }
                                if (iconSize < 96)
                                {
                                    m_rich_name.Draw(g, host.Font, drawColor, newRect,
                                                vcenter, ref nLeftName);
                                }
                                else
                                {
                                    m_rich_name.Draw(g, host.Font, drawColor, newRect, vcenter, ref nLeftName);
                                }
                            }
                        } while (false);
                    }
                } while (false);
            } while (false);
        }

        /// <summary>
        /// Paints a 40-pixel row: portrait square, status icon, then name, message or relation
        /// postfix on the top half, and tone or message on the bottom half. With padding 2 the
        /// portrait spans Left+2 to Left+38, the status icon Left+40 to Left+56, and the name
        /// starts at Left+58.
        /// </summary>
        private void draw_double_lines_mode(Graphics g, Rectangle rc, tree_widget.item_state state)
        {
            // When the row is flush with the left edge, the indent is applied here so content
            // clears the tree's expand area.
            if ((rc.Left - host.indent) <= 0)
            {
                rc.Width -= host.indent;
                rc.X += host.indent;
            }
            if (m_bShowFeike && imgFetionBlogSign != null && !m_contact.IsBlocked
                 && this.m_contact.Presence.IsOnline)
            {
                // The sign sits 12 pixels left of the row, vertically centred, and only for an
                // online contact that is not blocked; its rectangle is saved for hit-testing.
                int nLeft = rc.Left - 12;
                int nTop = rc.Top + (rc.Bottom - rc.Top) / 2 - imgFetionBlogSign.Height / 2;
                Rectangle rcFeike = Rectangle.FromLTRB(nLeft, nTop,
                     nLeft + imgFetionBlogSign.Width, nTop + imgFetionBlogSign.Height);
                g.DrawImage(imgFetionBlogSign, rcFeike);
                m_rcFeike = rcFeike;
            }


            Pc.BizControls.Common.IFrameworkWindowAgency agency =
                (host as Pc.BizControls.buddytree_widget).iframework_wnd_agency;
             do
             {

                 // The portrait is a square as tall as the row minus padding on every side.
                 Rectangle rcIcon = Rectangle.FromLTRB(rc.Left + m_inner_space,
                                      rc.Top + m_inner_space,
                                      rc.Left + rc.Height - m_inner_space,
                                      rc.Bottom - m_inner_space);
                 // A row too narrow or short for a positive square skips the portrait.
                 if (rcIcon.Left < rcIcon.Right && rcIcon.Top < rcIcon.Bottom)
                 {
                     using (Pen pen = new Pen(Color.FromArgb(255, 180, 198, 214)))
                     {
                         using (Image img = m_contact.PersonalInfo.Portrait)
                         {
                             // Same colour-or-grey rule as the tile modes: online or SMS-online,
                             // not blacklisted, relation 1 or a ChatFriend, and current user not
                             // in It status.
                             if ((this.m_contact.Presence.IsOnline || this.m_contact.Presence.IsSmsOnline) && !this.m_contact.IsInBlackList && 
                                 ((this.m_contact.RelationStatus.HasValue && this.m_contact.RelationStatus.Value == 1) || this.m_contact is ChatFriend)
                                 && agency.current_user.Status != UserAccountStatus.It)
                             {
                                g.DrawImage(img, rcIcon);
                             }
                             else
                             {
                                 g.DrawImage(GetGrayImage(img), rcIcon);
                             }
                         }
                         g.DrawRectangle(pen, rcIcon);
                     }
                 }
                 Rectangle rcStatus = Rectangle.FromLTRB(rcIcon.Right + m_inner_space,
                     rc.Top + m_inner_space,
                     rcIcon.Right + m_inner_space + 16,
                     rc.Top + m_inner_space + 16);
                 // If the status icon would start past the row's right edge there is no room for
                 // anything else, so painting stops.
                 if (rcStatus.Left > rc.Right)
                 {
                     break;
                 }

                 Image imgState = m_status_img;
                 if (null != imgState)
                 {
                     g.DrawImage(imgState, rcStatus);
                 }


                 //draw name;
                 using (StringFormat vcenter = new StringFormat())
                 {
                     vcenter.Alignment = StringAlignment.Near;
                     vcenter.LineAlignment = StringAlignment.Center;
                     vcenter.FormatFlags |= StringFormatFlags.NoWrap;
                     vcenter.Trimming = StringTrimming.EllipsisCharacter;

                     // Draw advances nLeft by ref to where the name ended, so the items that
                     // follow sit just after the name.
                     int nLeft = rcStatus.Right + m_inner_space;

                     int nNameLeft = nLeft;
                     int nNameRight = rc.Right - m_inner_space;
                     Rectangle n1Rect = Rectangle.FromLTRB(rcStatus.Right + m_inner_space,
                         rc.Top + m_inner_space,
                         nNameRight,
                         rc.Bottom - (rc.Height) / 2);
                     if (IsVIP)
                     {
                         m_rich_name.Draw(g, host.Font, Color.Red, n1Rect,
                             vcenter, ref nLeft);
                     }
                     else
                     {
                         m_rich_name.Draw(g, host.Font, Color.Black, n1Rect,
                             vcenter, ref nLeft);
                     }
                     // The name is complete only when its measured width is below the top-half box
                     // width; a truncated name suppresses the status text.
                     SizeF sizeName = m_rich_name.MeasureText(g, host.Font);
                     bool isnamecomplete = true;
                     if (sizeName.Width >= n1Rect.Width)
                     {
                         isnamecomplete = false;
                     }
                     // A valid tone moves the mood phrase up next to the name and gives the bottom
                     // half to the tone.
                     bool crbt_available = crbt_to_me.IsValid();
					 // Contacts whose relation is agreed show message and status; others show a
					 // parenthesised postfix instead.
					 if (m_contact.RelationStatusIsAgree)
					 {
                         {
                            
                            // With a tone, the message follows the name on the top line and
                            // advances nLeft; without one it fills the bottom half starting under
                            // the name and advances nNameLeft.
                            if (crbt_available)
                            {
                                Rectangle n2Rect = Rectangle.FromLTRB(
                                    nLeft + m_inner_space,
                                    n1Rect.Top,
                                    nNameRight,
                                    n1Rect.Bottom);
                                {
                                    m_rich_personal_message.Draw(g, host.Font, Color.Gray, n2Rect, vcenter, ref nLeft);
                                }
                            }
                            else
                            {
                                Rectangle n2Rect = Rectangle.FromLTRB(
                                    nNameLeft,
                                    n1Rect.Bottom + m_inner_space,
                                    nNameRight,
                                    rc.Bottom - m_inner_space);
                                {
                                    m_rich_personal_message.Draw(g, host.Font, Color.Gray, n2Rect,
                                        vcenter, ref nNameLeft);
                                }
                            }
                            // The status text begins one padding after whatever was drawn last on
                            // the top line.
                            nLeft += m_inner_space;
                            //draw status
                            if (nLeft < rc.Right - m_inner_space)
                            {
                                if (isnamecomplete)
                                {
                                    using (Brush textBrush = new SolidBrush(Color.Silver))
                                    {
                                        // Measured size plus 2 pixels of slack, cached until the
                                        // next status change.
                                        if (m_status_changed)
                                        {
                                            SizeF sf = g.MeasureString(m_status, host.Font);
                                            m_status_size = new Size((int)sf.Width + 2, (int)sf.Height + 2);
                                            m_status_changed = false;
                                        }
                                        // The right edge is clamped to the row's right padding, so
                                        // a long status is cut off with an ellipsis rather than
                                        // overflowing.
                                        Rectangle n3Rect = Rectangle.FromLTRB(nLeft,
                                            rc.Top + m_inner_space,
                                            (nLeft + m_status_size.Width > (rc.Right - m_inner_space)) ?
                                            (rc.Right - m_inner_space) : nLeft + m_status_size.Width,
                                            rc.Bottom - (rc.Height) / 2);
                                        g.DrawString(m_status, host.Font, textBrush, n3Rect, vcenter);
                                    }
                                }
                            }
                        }
					 }
					 else
					 {
						 using (Brush textBrush = new SolidBrush(Color.Silver))
						 {
                             if (nLeft < nNameRight)
                             {
                                string value = String.Empty;
                                // An empty postfix draws nothing; a postfix such as "x" is shown
                                // as "(x)".
                                if (0 < m_contact.Postfix.Length)
                                {
                                    value = String.Format("({0})", m_contact.Postfix);
                                }
							    // Size of the postfix, measured only when relation_status has
							    // changed since the last measure.
							    if (m_relation_status_changed)
							    {
								    SizeF sf = g.MeasureString(value, host.Font);
								    m_relation_status_size = new Size((int)sf.Width + 2, (int)sf.Height + 2);
								    m_relation_status_changed = false;
							    }
                                if (nLeft < nNameRight)
                                {
                                    Rectangle n3Rect = Rectangle.FromLTRB(nLeft,
                                        n1Rect.Top,
                                        (nLeft + m_relation_status_size.Width > nNameRight) ?
                                        (nNameRight) : nLeft + m_relation_status_size.Width,
                                        n1Rect.Bottom);
                                    // A second clamp keeps the postfix box inside the name limit.
                                    if (n3Rect.Right > nNameRight)
                                    {
                                        n3Rect.Width = nNameRight - n3Rect.Left;
                                    }
                                    g.DrawString(value, host.Font, textBrush, n3Rect, vcenter);
                                }
                                //更正右侧开始
                                nLeft += m_relation_status_size.Width;
                                //更正右侧结束
							}
							}
					 }
					 //添加qq图片
                     if (_isMouseInPortrait)
                     {
                         // The portrait tip image is overlaid while the pointer is over the
                         // portrait.
                         DrawPortraitIcon(g, rc);
                     }
                     do
                     {
                         // No room left on the bottom line.
                         if (nNameLeft >= rc.Right - m_inner_space)
                         {
                             break;
                         }
                        
                        
                         if (crbt_available)
                         {
                             int nAvailableWidth = 0;
                             // The tone text width is what remains after a 16-pixel icon and
                             // padding; for example Right 300 and nNameLeft 58 give 300 - 58 - 18
                             // = 224.
                             nAvailableWidth = rc.Right - nNameLeft
                                               - 16 - m_inner_space;
                             // The tone text starts 16 pixels further right, and the icon is drawn
                             // in that gap at Left - 16.
                             nNameLeft += 16;
                             if (0 < nAvailableWidth)
                             {
                                 using (Brush textBrush = new SolidBrush(Color.Blue))
                                 {
                                     if (m_crbt_to_me_changed)
                                     {
                                    
                                         SizeF sf = g.MeasureString(crbt_to_me.ToneName, host.Font);
                                         m_crbt_to_me_size = new Size((int)sf.Width + 2, (int)sf.Height + 2);
                                         m_crbt_to_me_changed = false;
                                     }
                                     Rectangle rcCrbtToMe = Rectangle.FromLTRB(nNameLeft,
                                         rc.Top + rc.Height / 2 + m_inner_space,
                                         nNameLeft + nAvailableWidth,
                                          rc.Bottom - m_inner_space);

                                     // Hovering the tone swaps to the second image in the list and
                                     // underlines the text; test_area and mouse_location_area
                                     // trigger the repaint that shows this.
                                     if (area_type.crbt_to_me == mouse_location_area && m_hover)
                                     {
                                         //draw icon
                                         g.DrawImage(ms_crbt_to_me_imgl.Images[1],
                                             rcCrbtToMe.Left - 16,
                                             rcCrbtToMe.Top,
                                             16, 16);
                                         // draw
                                         using (Font font = new Font(host.Font, FontStyle.Underline))
                                         {
                                             g.DrawString(crbt_to_me.ToneName,
                                                 font, textBrush, rcCrbtToMe, vcenter);
                                         }
                                     }
                                     else
                                     {
                                         //draw icon
                                         g.DrawImage(ms_crbt_to_me_imgl.Images[0],
                                             rcCrbtToMe.Left - 16,
                                             rcCrbtToMe.Top,
                                             16, 16);
                                         //draw
                                         g.DrawString(crbt_to_me.ToneName,
                                             host.Font, textBrush, rcCrbtToMe, vcenter);
                                     }
                                     // Advances past the tone by its measured width, capped at the
                                     // width actually available.
                                     nNameLeft += m_crbt_to_me_size.Width < nAvailableWidth ?
                                     m_crbt_to_me_size.Width : nAvailableWidth;
                                 }
                             }
                         }
                         else
                         {
                             // Without a tone the cursor moves roughly halfway through the
                             // remaining width; nothing later on the bottom line reads it.
                             nNameLeft += (rc.Right - m_inner_space * 2 - nNameLeft) / 2 + m_inner_space;
                         }
                    
                     } while (false);

                 }
             } while (false);

        }

        /// <summary>
        /// Paints a 20-pixel row: status icon, name, then message and status for agreed contacts or
        /// a relation postfix for others. With padding 2 the status icon spans Left+2 to Left+18
        /// and the name starts at Left+20.
        /// </summary>
        private void draw_single_line_mode(Graphics g, Rectangle rc, tree_widget.item_state state)
        {
            if ((rc.Left - host.indent) <= 0)
            {
                rc.Width -= host.indent;
                rc.X += host.indent;
            }
            // Unlike double-line mode, the sign here is drawn whenever the flag is set and the
            // image exists, with no blocked or online check.
            if (m_bShowFeike && imgFetionBlogSign != null)
            {
                int nLeft = rc.Left - 12;
                int nTop = rc.Top + (rc.Bottom - rc.Top) / 2 - imgFetionBlogSign.Height / 2;
                Rectangle rcFeike = Rectangle.FromLTRB(nLeft, nTop,
                     nLeft + imgFetionBlogSign.Width, nTop + imgFetionBlogSign.Height);
                g.DrawImage(imgFetionBlogSign, rcFeike);
                m_rcFeike = rcFeike;
            }
            Rectangle rcStatus = Rectangle.FromLTRB(rc.Left + m_inner_space,
                rc.Top + m_inner_space,
                rc.Left + m_inner_space + 16,
                rc.Top + m_inner_space + 16);
            Image imgState = m_status_img;
            if (null != imgState)
            {
                g.DrawImage(imgState, rcStatus);
            }
            using (StringFormat vcenter = new StringFormat())
            {
            
                vcenter.Alignment = StringAlignment.Near;
                vcenter.LineAlignment = StringAlignment.Center;
        
                vcenter.FormatFlags |= StringFormatFlags.NoWrap;
                vcenter.Trimming = StringTrimming.EllipsisCharacter;
                int nLeft = rcStatus.Right + m_inner_space;
                int nNameRight = rc.Right - m_inner_space;
                // The name box begins m_Singleinner_space below the top rather than one padding.
                Rectangle nNameRect = Rectangle.FromLTRB(rcStatus.Right + m_inner_space,
                    rc.Top + m_Singleinner_space,
                    nNameRight, rc.Bottom);
                if (IsVIP)
                {
                    m_rich_name.Draw(g, host.Font, Color.Red, nNameRect, 
                        vcenter, ref nLeft);
                }
                else
                {
                    m_rich_name.Draw(g, host.Font, Color.Black, nNameRect, 
                        vcenter, ref nLeft);
                }
                SizeF sizeName = m_rich_name.MeasureText(g, host.Font);
                // A name that fills or overflows its box leaves no room for the rest, so painting
                // stops after the name.
                if (sizeName.Width >= nNameRect.Width)
                {
                    return;
                }
                if (m_contact.RelationStatusIsAgree)
                {
                    {
                        //draw personal messages
                        Rectangle nMessageRect = Rectangle.FromLTRB(nLeft + m_inner_space,
                            nNameRect.Top,
                            nNameRight,
                            nNameRect.Bottom);
                        // The mood phrase follows the name on the same line; if it overflows its
                        // box, painting stops before the status.
                        m_rich_personal_message.Draw(g, host.Font, Color.Gray, nMessageRect, vcenter, ref nLeft);
                        if (m_rich_personal_message.MeasureText(g, host.Font).Width >= nMessageRect.Width)
                        {
                            return;
                        }
                        nLeft += m_inner_space;
                        //draw status
                        if (nLeft < nNameRight && nNameRight - nLeft > 16)
                        {
                            using (Brush textBrush = new SolidBrush(Color.Silver))
                            {
                                if (m_status_changed)
                                {
                                    SizeF sf = g.MeasureString(m_status, host.Font);
                                    m_status_size = new Size((int)sf.Width + 2, (int)sf.Height + 2);
                                    m_status_changed = false;
                                }
                                Rectangle n3Rect = Rectangle.FromLTRB(nLeft,
                                    nNameRect.Top,
                                    (nLeft + m_status_size.Width > nNameRight) ?
                                    (nNameRight) : nLeft + m_status_size.Width,
                                    nNameRect.Bottom);
                                g.DrawString(m_status, host.Font, textBrush, n3Rect, vcenter);
                            }
                        }
                    }
                }
                else
                {
                    using (Brush textBrush = new SolidBrush(Color.Silver))
                    {
                        if (nLeft < nNameRight)
                        {
							string value = String.Empty;
							// Relation 2 shows the reject postfix and 0 the waiting postfix; any
							// other value, including null, measures and draws an empty string.
							switch (relation_status)
							{
								case 2:
									value = StringTable.Buddy.PostfixReject;
									break;
								case 0:
									value = StringTable.Buddy.PostfixWaiting;
									break;
					
							}
							if (m_relation_status_changed)
							{
								SizeF sf = g.MeasureString(value, host.Font);
								m_relation_status_size = new Size((int)sf.Width + 2, (int)sf.Height + 2);
								m_relation_status_changed = false;
							}
							Rectangle rcQQValue = Rectangle.FromLTRB(nLeft,
								nNameRect.Top,
								(nLeft + m_relation_status_size.Width > nNameRight) ?
                                (nNameRight) : nLeft + m_relation_status_size.Width,
								nNameRect.Bottom);
							g.DrawString(value, host.Font, textBrush, rcQQValue, vcenter);
							//更正右侧开始
							nLeft += m_relation_status_size.Width;
							//更正右侧结束
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for painting; without a host nothing is drawn. Bit 8 of the state sets focus
        /// and bit 1 sets hover, the sign hot zone is cleared so only a sign drawn in this pass is
        /// clickable, and the display mode selects the painter, with Icon and unknown modes using
        /// the 48-pixel tile.
        /// </summary>
        internal override void draw(Graphics g, Rectangle rc, tree_widget.item_state state)
        {
            if (null == host)
            {
                return;
            }
            m_focused = (8 & (int)state) == 8 ? true : false;
            m_hover = (1 & (int)state) == 1 ? true : false;
            m_rcFeike = Rectangle.Empty;
            switch (((buddytree_widget)host).DisplayMode)
            {
                case BuddyTreeDisplayMode.SingleLine:
                    draw_single_line_mode(g, rc, state);
                    break;
                case BuddyTreeDisplayMode.DoubleLine:
                    draw_double_lines_mode(g, rc, state);
                    break;
                case BuddyTreeDisplayMode.LargeIcon:
                    draw_icon_mode(g, rc, state, 96);
                    break;
                default:
                    draw_icon_mode(g, rc, state, 48);
                    break;
            }
        }
        #endregion
        #region mouse event

        /// <summary>
        /// Portrait rectangle recorded at the last hover or paint; the leave poll and mouse-leave
        /// repaint use it.
        /// </summary>
        private Rectangle prePortraitBounds;
        private Rectangle currPortraitBounds;

        /// <summary>
        /// Timer callback that polls the cursor: once it is outside the recorded portrait
        /// rectangle, it clears the hover flag, unregisters itself and repaints that rectangle so
        /// the tip overlay disappears.
        /// </summary>
        private void OnEnterPortrait(object sender, EventArgs e)
        {
            if (!prePortraitBounds.Contains(this.host.PointToClient(Cursor.Position)))
            {
                _isMouseInPortrait = false;
                Zenmevio.Utils.GlobalTimer.Unregister(OnEnterPortrait);
                this.host.Invalidate(prePortraitBounds);
            }
        }
        /// <summary>
        /// Draws the tip image in the portrait's bottom-right corner only in double-line mode with
        /// the pointer over the icon, and registers the poll timer each time so the overlay is
        /// removed after the pointer leaves.
        /// </summary>
        private void DrawPortraitIcon(Graphics g, Rectangle rc)
        {
            if (doulle_lines_mode && area_type.icon == mouse_location_area)
            {
                rc.Width -= host.indent;
                currPortraitBounds = Rectangle.FromLTRB(rc.Left + m_inner_space,
                     rc.Top + m_inner_space,
                     rc.Left + rc.Height - m_inner_space,
                     rc.Bottom - m_inner_space);
                Zenmevio.Utils.GlobalTimer.Register(OnEnterPortrait, 1);
                g.DrawImage(ZenmevioIcons.PortraitTip,
                    currPortraitBounds.Right - ZenmevioIcons.PortraitTip.Width,
                    currPortraitBounds.Bottom - ZenmevioIcons.PortraitTip.Height);
                prePortraitBounds = currPortraitBounds;
            }
        }
        /// <summary>
        /// Clears the portrait hover state and repaints its last rectangle, so the tip overlay does
        /// not linger.
        /// </summary>
        internal override void on_mouseleave()
        {
            base.on_mouseleave();
            _isMouseInPortrait = false;
            this.host.Invalidate(prePortraitBounds);
        }
        /// <summary>
        /// Hit-tests each move, which updates the cursor and the tone hover repaint, then tracks
        /// the portrait hover and the sign tooltip; exceptions after the hit-test are logged.
        /// </summary>
        internal override  void on_mousemove(MouseEventArgs args, Rectangle rc)
        {
            base.on_mousemove(args, rc);
            this.mouse_location_area = test_area(args.Location, rc);

            try
            {
#region 绘制qq头像
                if (doulle_lines_mode)
                {
                    if (area_type.icon == mouse_location_area)
                    {
                        _isMouseInPortrait = true;
                        currPortraitBounds = Rectangle.FromLTRB(rc.Left + m_inner_space,
                             rc.Top + m_inner_space,
                             rc.Left + rc.Height - m_inner_space,
                             rc.Bottom - m_inner_space);
                        prePortraitBounds = currPortraitBounds;
                    }
                    else 
                    { 
                        _isMouseInPortrait = false;
                    }
                    // In double-line mode the whole host is invalidated on every move, so the
                    // portrait overlay follows the pointer.
                    this.host.Invalidate();
                }
#endregion
#region feike icon
                // The tooltip is set only on the move that enters the sign zone, using
                // m_mouse_last_area; any move outside the zone hides it.
                if (area_type.feike_icon == mouse_location_area
                    && this.host is buddytree_widget 
                    && m_mouse_last_area != area_type.feike_icon)
                {
                    string text = "好友空间有更新";
                    (this.host as buddytree_widget).MyToolTip.SetToolTip(this.host, text);
                }
                else if ((this.host is buddytree_widget)
                    && mouse_location_area != area_type.feike_icon)
                {
                    (this.host as buddytree_widget).MyToolTip.Hide(this.host);
                }
                m_mouse_last_area = mouse_location_area;
#endregion

            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Edits started by a click on the item are always cancelled.
        /// </summary>
        internal override void on_before_edit(Rectangle rcItem, Point ptClick, ref Rectangle rcEdit, ref string strInitText, ref object context, ref bool fCancel)
        {
            base.on_before_edit(rcItem, ptClick, ref rcEdit, ref strInitText, ref context, ref fCancel);
            
            fCancel = true;
        }


        /// <summary>
        /// Prepares an in-place edit of the display name: cancelled when there is no host or the
        /// contact forbids editing, otherwise the edit box is placed over the name for the current
        /// mode, seeded with the name, and context is set to true for on_after_edit.
        /// </summary>
        internal override void on_before_edit(object initParam, ref Rectangle rcEdit, ref  string strInitText, ref object context, ref bool fCancel)
        {
            if (null == host)
            {
                return;
            }
            base.on_before_edit(initParam, ref rcEdit, ref strInitText, ref context, ref fCancel);
            if (!m_contact.EnableEditUserSetProfile)
            {
                fCancel = true;
                return;
            }
            int nW_Name = m_rich_name.PreferedWidth;
            Rectangle rcEditTextBox;
            switch (((buddytree_widget)host).DisplayMode)
            {
                case BuddyTreeDisplayMode.SingleLine:
                    // An edit rectangle within 12 pixels of the left edge is pushed right by a
                    // further 17 pixels, in line with the indent shift the painters apply.
                    if (rcEdit.Left - 12 < 0)
                    {
                        rcEditTextBox = Rectangle.FromLTRB(17 + rcEdit.Left + 16 + m_inner_space,
                        rcEdit.Top,
                        this.bounds.Right - m_inner_space,
                        rcEdit.Bottom + 1);
                    }
                    else
                    {
                        rcEditTextBox = Rectangle.FromLTRB(rcEdit.Left + 16 + m_inner_space,
                        rcEdit.Top,
                        this.bounds.Right - m_inner_space,
                        rcEdit.Bottom + 1);
                    }
                    break;
                case BuddyTreeDisplayMode.DoubleLine:
                    if (rcEdit.Left - 12 < 0)
                    {
                        // In double-line mode the box also skips the portrait square (its width
                        // equals the row height) and covers only the top half.
                        rcEditTextBox = Rectangle.FromLTRB(17 + rcEdit.Left + rcEdit.Height + 16 + m_inner_space,
                            rcEdit.Top + m_inner_space, this.bounds.Right - m_inner_space,
                            rcEdit.Top + (rcEdit.Height) / 2);
                    }
                    else
                    {
                        rcEditTextBox = Rectangle.FromLTRB(rcEdit.Left + rcEdit.Height + 16 + m_inner_space,
                            rcEdit.Top + m_inner_space, this.bounds.Right - m_inner_space,
                            rcEdit.Top + (rcEdit.Height) / 2);
                    }
                    break;
                case BuddyTreeDisplayMode.LargeIcon:
                    // In the tile modes the box sits along the frame bottom and starts after the
                    // sign image when the sign is shown.
                    if (m_bShowFeike && imgFetionBlogSign != null)
                    {
                        rcEditTextBox = Rectangle.FromLTRB(rcEdit.Left + 9 + imgFetionBlogSign.Width, rcEdit.Bottom - 26,
                        rcEdit.Right - 16 - 11, rcEdit.Bottom - 7);
                    }
                    else
                    {
                        rcEditTextBox = Rectangle.FromLTRB(rcEdit.Left + 9, rcEdit.Bottom - 26,
                    rcEdit.Right - 16 - 11, rcEdit.Bottom - 7);
                    }
                    break;
                default:
                    if (m_bShowFeike && imgFetionBlogSign != null)
                    {
                        rcEditTextBox = Rectangle.FromLTRB(rcEdit.Left + 5 + imgFetionBlogSign.Width, rcEdit.Bottom - 21,
                        rcEdit.Right - 5, rcEdit.Bottom - 3);
                    }
                    else
                    {
                        rcEditTextBox = Rectangle.FromLTRB(rcEdit.Left + 5, rcEdit.Bottom - 21,
                        rcEdit.Right - 5, rcEdit.Bottom - 3);
                    }
                    break;
            }
            strInitText = name;
            context = true;
            // The box's right edge never goes past the item's right padding.
            if (rcEditTextBox.Right > this.bounds.Right - m_inner_space)
            {
                rcEditTextBox.Width = this.bounds.Right - m_inner_space - rcEditTextBox.Left;
            }
            rcEdit = rcEditTextBox;
            return;
        }



        /// <summary>
        /// Only a bool context is accepted; true stores the trimmed text as the proposed user-set
        /// name and commits it through an asynchronous operation.
        /// </summary>
        internal override void on_after_edit(string strNewText, object context)
        {
            if (!(context is bool))
            {
                throw new ArgumentException("context is not bool type");
            }
            if ((bool)context)
            {
                m_contact.PersonalInfo.Name.UserSetDataProposedValue = strNewText.Trim();
                AsyncBizOperation asyncOperation = new AsyncBizOperation();
                m_contact.PersonalInfo.CommitChanges(asyncOperation);
            }
        }

        /// <summary>
        /// A left press records its area for click matching and dragging; any other button resets
        /// it to outside.
        /// </summary>
        internal override void on_mousedown(MouseEventArgs args, Rectangle rcItem)
        {
            base.on_mousedown(args, rcItem);
            if (MouseButtons.Left == args.Button)
            {
                last_leftdown_area = test_area(args.Location, rcItem);
                return;
            }
            last_leftdown_area = area_type.outside;
        }

        /// <summary>
        /// Fires a click only when a left release lands in the same area as the press, and returns
        /// true when that area is the portrait, a tone or the sign.
        /// </summary>
        internal override bool on_mouseup(MouseEventArgs args, Rectangle rcItem)
        {
            base.on_mouseup(args, rcItem);

            if (MouseButtons.Left == args.Button)
            {
                if (test_area(args.Location, rcItem) == last_leftdown_area)
                {
                   
                    on_left_click(args, rcItem, m_last_leftdown_area);
                    return (m_last_leftdown_area == area_type.crbt_to_buddy
                        || m_last_leftdown_area == area_type.crbt_to_me
                        || m_last_leftdown_area == area_type.icon
                        || m_last_leftdown_area == area_type.feike_icon);
                }
            }
            return false;
        }

        /// <summary>
        /// Left double clicks are hit-tested afresh and handed to on_left_dbclick.
        /// </summary>
        internal override void on_mousedoubleclick(MouseEventArgs args, Rectangle rcItem)
        {
            base.on_mousedoubleclick(args, rcItem);
            if (MouseButtons.Left == args.Button)
            {
                on_left_dbclick(args, rcItem, test_area(args.Location, rcItem));
            }
        }
        #endregion
        /// <summary>
        /// Turns the given image grey in place and returns the same object: it draws the image onto
        /// itself through a colour matrix that sets red, green and blue to 0.299 R + 0.587 G +
        /// 0.114 B. For example (200, 100, 50) becomes about 124 in all three channels, and alpha
        /// is kept.
        /// </summary>
        private Image GetGrayImage(Image currentBitmap)
        {
            using (Graphics g = Graphics.FromImage(currentBitmap))
            {
                System.Drawing.Imaging.ImageAttributes imgAttributes =
          new System.Drawing.Imaging.ImageAttributes();
                //define the color matrix 

                //灰度处理(rIndex=gIndex=bIndex)
                float[][] colorMatrixElements =
                   {
               new float[]{0.299f,0.299f,0.299f,0,0},
               new float[]{0.587f,0.587f,0.587f,0,0},
               new float[]{0.114f,0.114f,0.114f,0,0},
               new float[]{0,        0,        0,       1,  0},
               new float[]{0,        0,        0,       0,  1}
               };
                System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(colorMatrixElements);

                imgAttributes.SetColorMatrix(
                    colorMatrix,
                    System.Drawing.Imaging.ColorMatrixFlag.Default,
                    System.Drawing.Imaging.ColorAdjustType.Bitmap);
                g.DrawImage(
                    currentBitmap,
                    new Rectangle(0, 0, currentBitmap.Width, currentBitmap.Height),
                    0,
                    0,
                    currentBitmap.Width,
                    currentBitmap.Height,
                    GraphicsUnit.Pixel,
                    imgAttributes);
            }
            return currentBitmap;
        }

        /// <summary>
        /// Tone icons shared by every entry; the double-line painter uses image 0 normally and
        /// image 1 while the tone is hovered.
        /// </summary>
        internal static ImageList ms_crbt_to_me_imgl =
            Client.Pc.Theme.ThemeManager.GetImageList(ZenmevioIcons.CrbtToMeIl, 4, 1, false);
    }
}
