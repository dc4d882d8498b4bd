/*
 * Orders tree items by their group or group-member context, and draws a dropdown control showing a
 * display name followed by an online-status label. The control works through three overridden
 * hooks: MeasureTextWidth stores each part's natural width in fields, AdjustTextSize shrinks those
 * widths to fit preferredSize and builds the two drawing rectangles, and PaintText draws into
 * them. AdjustTextSize relies on the fields MeasureTextWidth sets, so it gives correct results
 * only after a measure pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;


namespace Zenmevio.Client.Pc.BizControls{
	public class grouptree_comparer : System.Collections.Generic.IComparer<tree_widget.item_type>
	{
		/// <summary>
		/// Returns 0 when either item or its context is null, and when the two contexts are not the
		/// same of the two handled types. Such pairs count as equal, so their relative order is
		/// left to the sort.
		/// </summary>
		public int Compare(tree_widget.item_type x, tree_widget.item_type y)
		{
			if (x == null || y == null)
			{
				return 0;
			}
			
			if (x.context == null || y.context == null)
			{
				return 0;
			}

            if (x.context is PersonalGroup && y.context is PersonalGroup)
            {
                return (x.context as PersonalGroup).CompareTo(y.context as PersonalGroup);
            }
            else if (x.context is PersonalGroupMember && y.context is PersonalGroupMember)
            {
                return (x.context as PersonalGroupMember).CompareTo(y.context as PersonalGroupMember);
            }
			return 0;
		}
	};


	/// <summary>
	/// 控件：左侧是用户昵称，右侧是用户在线状态
	/// </summary>
    public class BDisplayNameAndOnlineStatus : BDropdownControl
	{
		#region private variables
        /// <summary>
        /// Holds the name text; it is measured and drawn through its own MeasureText and Draw
        /// rather than through Graphics directly.
        /// </summary>
        rich_string m_display_name = new rich_string(StringTable.PersonalInfo.NicknameGuest);


        private string onlineStatusText = "(在线)";

        private Font onlineStatusTextFont = new Font("宋体", 9, FontStyle.Regular);

        private Font displayNameFont = new Font("宋体", 9, FontStyle.Bold);

        private Color onlineStatusTextForeColor = Color.Black;
        private Color displayNameForeColor = Color.Black;
       
        private Rectangle rectDisplayName;
		private Rectangle rectOnlineStatusText;

        private Size displayNameSize;       
        private Size onlineStatusTextSize;  
        
		private int onlineStatusTextPadding = 1; //padding on the outside
        private int displayNamePadding = 1;//outside too
        
        private int displayNameWidth;
        private int onlineStatusTextWidth;

        #endregion


        #region public member


        public string DisplayName
        {
            get { return m_display_name.plane_text; }
            set
            {
                // Null is stored as an empty string. Refresh repaints at once so the new name
                // shows.
                m_display_name.plane_text = (value == null? string.Empty : value);
                this.Refresh();
            }
        }
        public string OnlineStatusText
        {
            get { return onlineStatusText; }
            set
            {
                // Null, empty or unchanged values are ignored, so the label always keeps some text
                // and no repaint is spent on a no-op.
                if (string.IsNullOrEmpty(value) || onlineStatusText.Equals(value))
                {
                    return;
                }
                onlineStatusText = value;
                this.Refresh();
            }
        }

        public Font DisplayNameFont
        {
            get { return displayNameFont; }
            // Font and colour setters do not repaint; the change appears on the next paint.
            set
            {
                displayNameFont = value;
            }
        }

        public Font OnlineStatusTextFont
        {
            get { return onlineStatusTextFont; }
            set
            {
                onlineStatusTextFont = value;
            }
        }
        public Color OnlineStatusTextForeColor
        {
            get { return onlineStatusTextForeColor; }
            set
            {
                onlineStatusTextForeColor = value;
            }
        }

        public Color DisplayNameForeColor
        {
            get { return displayNameForeColor; }
            set
            {
                displayNameForeColor = value;
            }
        }


        #endregion

        #region override methods
        protected override int MeasureTextWidth(Graphics g)
        {


            SizeF dns = m_display_name.MeasureText(g, displayNameFont);
            // Two pixels of slack are added to the measured width. Height is the control's own, so
            // each rectangle spans the full height and its vertical offset comes to 0.
            displayNameSize = new Size((int)dns.Width + 2, Height);


             SizeF oss = g.MeasureString(onlineStatusText, OnlineStatusTextFont);
             onlineStatusTextSize = new Size((int)oss.Width + 2, Height);

            displayNameWidth = displayNameSize.Width + displayNamePadding;
            // The name has padding on one side only, while the status label is padded on both
            // sides.
            onlineStatusTextWidth = onlineStatusTextSize.Width + 2 * onlineStatusTextPadding;
            return displayNameWidth + onlineStatusTextWidth;
        }
        protected override void AdjustTextSize(Graphics g)
        {
            // totalWidth, preferredSize and dropDownButtonWidth come from the base class. With a
            // preferred width of 100, button 16, name 30 and status 60, the status exceeds half of
            // 100 and the name is under half, so status becomes 100-30-16-4-1=49 and name
            // 100-49-16-4-1=30.
            if (totalWidth > preferredSize.Width)
            {
                totalWidth = preferredSize.Width;
                if (onlineStatusTextWidth > totalWidth / 2)
                {
                    if (displayNameSize.Width < totalWidth / 2)
                    {
                        onlineStatusTextWidth = totalWidth - displayNameSize.Width - dropDownButtonWidth - 4 - displayNamePadding;
                    }
                    else
                    {
                        // A name at least half as wide, say 80, caps the status at 50 and leaves
                        // the name 100-50-16-4-1=29.
                        onlineStatusTextWidth = totalWidth / 2;
                    }
                    onlineStatusTextSize.Width = onlineStatusTextWidth;
                }
                displayNameSize.Width = totalWidth - onlineStatusTextWidth - dropDownButtonWidth - 4 - displayNamePadding;
            }
            // If the name is squeezed below zero it is hidden, and the status takes everything
            // left beside the button, itself floored at 0.
            if (displayNameSize.Width < 0)
            {
                displayNameSize.Width = 0;
                onlineStatusTextSize.Width = preferredSize.Width - dropDownButtonWidth - 4;
                if (onlineStatusTextSize.Width < 0)
                {
                    onlineStatusTextSize.Width = 0;
                }
            }

            rectDisplayName = new Rectangle(displayNamePadding, (Height - displayNameSize.Height) / 2, displayNameSize.Width, displayNameSize.Height);
            rectOnlineStatusText = new Rectangle(rectDisplayName.Right + onlineStatusTextPadding, (Height - onlineStatusTextSize.Height) / 2, onlineStatusTextSize.Width + onlineStatusTextPadding, onlineStatusTextSize.Height);

        }

		protected override void PaintText(Graphics g)
		{
            using (StringFormat stringFormat = new StringFormat())
            {
                stringFormat.Alignment = StringAlignment.Near;
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
                stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                using (Brush brush = new SolidBrush(OnlineStatusTextForeColor))
                {
                    g.DrawString(onlineStatusText, OnlineStatusTextFont, brush, rectOnlineStatusText, stringFormat);
                }
                // A disabled control draws the name in grey; the status colour is not affected.
                Color current_color = Enabled ? displayNameForeColor : Color.FromArgb(0x55, 0x55, 0x55);
                m_display_name.Draw(g, displayNameFont, current_color, rectDisplayName, stringFormat);
            }
		}
		#endregion
	}
}
