/*
 * Tree row for one group member, 22 px high. From left to right it draws the ability image, the
 * display name, grey presence text and, at the far right, the identity image. The name is shown in
 * red for a VIP and in blue and bold for the current user. For in-place editing, on_before_edit
 * works out the same left offset that draw uses so the editor covers the name, and it loads the
 * group nickname. It also marks the edit context true, and on_after_edit requires a bool context.
 * A new nickname is committed only when the member is the owner.
 */
using System;
using WelreTia;
using System.Drawing;

namespace Zenmevio.Client.Pc.BizControls
{
    public class grouptree_member : Zenmevio.Client.Pc.BizControls.tree_widget.item_type
    {
        private PersonalGroupMember m_member;
        public PersonalGroupMember member { get { return m_member; } }
        /// <summary>
        /// ForeColor checks this before IsCurrentUser, so a VIP who is also the current user is
        /// drawn red.
        /// </summary>
        public bool IsVIP { get { return VipHelper.IsUIVip(member); } }

        public grouptree_member(PersonalGroupMember member)
        {
            if (member == null)
                throw new ArgumentNullException("member");
            m_member = member;
        }

        private int m_inner_space = 2;
        public override int height { get { return 22; } }
        internal override void draw(Graphics g, Rectangle rcItem, tree_widget.item_state state)
        {
            if (m_member == null) return;
            int nLeft = rcItem.Left;
            // Inside a grouptree_widget with groups, the host indent is added; otherwise the left
            // edge is clamped to at least 8 px.
            if (host is grouptree_widget && (host as grouptree_widget).hasGroup)//绘制组员时减少对齐距离
                nLeft += host.indent;
            else if (nLeft < 8)
                nLeft = 8;
            //draw ability
            if (m_member.GroupMemeberInfo.GroupAbilityImage != null)
            {
                int nTop = rcItem.Top + (rcItem.Height - m_member.GroupMemeberInfo.GroupAbilityImage.Height) / 2;
                g.DrawImage(m_member.GroupMemeberInfo.GroupAbilityImage,
                    Rectangle.FromLTRB(nLeft, nTop, nLeft + m_member.GroupMemeberInfo.GroupAbilityImage.Width,
                    nTop + m_member.GroupMemeberInfo.GroupAbilityImage.Height));
                // The name starts after the ability image plus 4 px of spacing.
                nLeft += m_member.GroupMemeberInfo.GroupAbilityImage.Width;
                nLeft += m_inner_space * 2;
            }
            int nRight = rcItem.Right - m_inner_space;
            if (m_member.GroupMemeberInfo.GroupIdentityImage != null)
            {
                // Reserves room for the identity image plus 4 px, on top of the 2 px right margin.
                nRight -= m_member.GroupMemeberInfo.GroupIdentityImage.Width + m_inner_space * 2;
            }
            //draw nickname and presence
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Center;
                sf.FormatFlags |= StringFormatFlags.NoWrap;
                sf.Trimming = StringTrimming.EllipsisCharacter;
                Rectangle rcNickName = Rectangle.FromLTRB(nLeft, rcItem.Top + m_inner_space, nRight,
                    rcItem.Bottom - m_inner_space);
                Font font = host.Font;
                // This replaces the host font fetched just above; the using block disposes only
                // this font, and the bold copy made for the current user is disposed after drawing.
                using (font = new Font("宋体", 9*1.0F, FontStyle.Regular))
                {
                    if (IsCurrentUser)
                        font = new Font(font.FontFamily, font.Size, FontStyle.Bold);
                    // nLeft is passed by reference, and its updated value becomes the start of the
                    // presence text, 8 px further on.
                    this.member.RichDisplayName.Draw(g, font, ForeColor, rcNickName, sf, ref nLeft);
                    if (IsCurrentUser)
                        font.Dispose();
                }
                nLeft += m_inner_space*4;
                // Presence text is drawn only if room is left after the name.
                if (nLeft < nRight)
                {
                    using (Brush brush = new SolidBrush(Color.Gray))
                    {
                        Rectangle rcPresence = Rectangle.FromLTRB(nLeft, rcItem.Top + m_inner_space, nRight,
                            rcItem.Bottom - m_inner_space);
                        // Presence uses the host font, not the local font used for the name.
                        g.DrawString(m_member.GroupMemeberInfo.PresenseDescription, host.Font,
                            brush, rcPresence, sf);
                    }
                }
            }

            //draw identity
            if (m_member.GroupMemeberInfo.GroupIdentityImage != null)
            {
                // Right-aligned inside the 2 px margin and centred vertically.
                int nLeftIent = rcItem.Right - m_inner_space - m_member.GroupMemeberInfo.GroupIdentityImage.Width;
                int nTopIdent = rcItem.Top + (rcItem.Height - m_member.GroupMemeberInfo.GroupIdentityImage.Height) / 2;
                g.DrawImage(m_member.GroupMemeberInfo.GroupIdentityImage,
                    Rectangle.FromLTRB(nLeftIent, nTopIdent, nLeftIent + m_member.GroupMemeberInfo.GroupIdentityImage.Width,
                    nTopIdent + m_member.GroupMemeberInfo.GroupIdentityImage.Height));
            }
        }

        private bool IsCurrentUser
        {
            // The current user is the member whose raw URI matches the owner's raw URI.
            get { return member.Owner.Uri.Raw == member.Uri.Raw; }
        }

        public override Color ForeColor
        {
            get
            {
                if (IsVIP) return Color.Red;
                if (IsCurrentUser) return Color.Blue;
                return base.ForeColor;
            }
            internal set
            {
                base.ForeColor = value;
            }
        }

        internal override void dispose()
        {
            base.dispose();//called by item_type's dispose()
            // The member reference is dropped after base cleanup; draw returns early when it is
            // null.
            m_member = null;
        }
        internal override void on_mousemove(System.Windows.Forms.MouseEventArgs args, System.Drawing.Rectangle rcItem)
        {
            base.on_mousemove(args, rcItem);
            // Resets the host cursor to its normal cursor after the base handling.
            this.host.Cursor = this.host.NormalCursor;
        }

        internal void update()
        {
        }

        private static int ms_small_image_width = 16;
        private static int ms_small_image_height = 16;

        internal override void on_before_edit(object initParam, ref Rectangle rcEdit, ref string strInitText, ref object context, ref bool fCancel)
        {
            if (host == null)
                return;
            base.on_before_edit(initParam, ref rcEdit, ref strInitText, ref context, ref fCancel);


            // Editing is cancelled when the member's profile is not editable.
            if (member.EnableEditUserSetProfile == false)
            {
                fCancel = true;
                return;
            }
            //draw ability
            int nLeft = rcEdit.Left;
            if (host is grouptree_widget && (host as grouptree_widget).hasGroup)//绘制组员时减少对齐距离
                nLeft += host.indent;
            else if (nLeft < 8)
                nLeft = 8;
            if (m_member.GroupMemeberInfo.GroupAbilityImage != null)
            {
                nLeft += m_member.GroupMemeberInfo.GroupAbilityImage.Width;
                nLeft += m_inner_space * 2;
            }
            rcEdit.X = nLeft;
            // Width shrinks by the absolute left offset, then by the identity image width and 2 px
            // when that image is present.
            rcEdit.Width -= nLeft;
            if (m_member.GroupMemeberInfo.GroupIdentityImage != null)
            {
                rcEdit.Width -= m_member.GroupMemeberInfo.GroupIdentityImage.Width + m_inner_space;
            }
            strInitText = member.GroupMemeberInfo.GroupNickName.Value;
            // True marks an edit started here; on_after_edit throws unless the context is a bool.
            context = true;
        }

        internal override void on_after_edit( string strNewText, object context)
        {
            if (false == (context is bool))
                throw new ArgumentException("context is not bool type");

             if ((bool)context == true)
             {
                 // Only the current user's own nickname is saved: the trimmed text is proposed on
                 // the group's user info and committed asynchronously.
                 if (member.Uri.Raw == member.Owner.Uri.Raw)
                 {
                     ((PersonalGroupMemberInfoBase)member.OwnerGroup.UserInfo).GroupNickName.ProposedValue = strNewText.Trim();
                     member.OwnerGroup.UserInfo.CommitChanges(new AsyncBizOperation());
                 }
             }
        }
    }
}
