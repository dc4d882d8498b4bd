/*
 * Tip page that shows details of a ring-back tone record for a contact. Setting crbt copies the
 * tone name into the page title, and the page is visible only while the record exists and reports
 * itself valid. Its height is two text lines sized from the owner control's emotion size and inner
 * spacing. Painting draws nothing until show_detail is turned on; after that it draws one row for
 * the singer and one row for the price.
 */
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Resource;
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    public class contact_tip_crbt_page : contact_tip_page
    {
        private Crbt m_crbt = null;

        /// <summary>
        /// These image lists are static, so every page shares them and they are loaded once, when
        /// the class is first used.
        /// </summary>
        private static ImageList ms_crbt_to_me_imgl =
            ThemeManager.GetImageList( ZenmevioIcons.CrbtToMeIl, 4, 1, false );

        private static ImageList ms_crbt_to_contact_imgl =
            ThemeManager.GetImageList( ZenmevioIcons.CrbtToBuddyIl, 4, 1, false );

        public Crbt crbt
        {
            set
            {
                // The record is stored even when it is null or invalid, but the title is replaced
                // only for a valid record; otherwise the previous title remains.
                m_crbt = value;
                if( m_crbt == null )
                    return;
                if( !m_crbt.IsValid() )
                    return;
                m_title = m_crbt.ToneName;
            }
            get
            {
                return m_crbt;
            }
        }
        private bool m_to_buddy = true;
        public bool is_to_buddy
        {
            set
            {
                m_to_buddy = value;
            }
            get
            {
                return m_to_buddy;
            }
        }

        public override Image icon
        {
            set
            {
                base.icon = value;
            }
            // An icon set explicitly always wins; otherwise the icon depends on direction, using
            // the first image of the to-me list when m_to_buddy is false and of the to-buddy list
            // when it is true.
            get
            {
                if( base.icon != null )
                    return base.icon;
                if( !m_to_buddy )
                    return ms_crbt_to_me_imgl.Images[0];
                return ms_crbt_to_contact_imgl.Images[0];
            }
        }

        public override Size size
        {
            get
            {
                if( owner == null )
                    return base.size;
                // Width is left at 0, and height is line_height times two lines; for example, an
                // emotion height of 16 plus an inner-space height of 4 gives 20 per line and a
                // height of 40.
                Size ret_size = new Size( 0, line_height * line_count );
                return ret_size;
            }
        }

        public override bool visible
        {
            get
            {
                if( m_crbt == null )
                    return false;
                return m_crbt.IsValid();
            }
        }

        private bool m_show_detail = false;
        public bool show_detail
        {
            set
            {
                m_show_detail = value;
            }
            get
            {
                return m_show_detail;
            }
        }

        public int line_count
        {
            get
            {
                return 2;
            }
        }

        public int line_height
        {
            get
            {
                if( owner != null )
                {
                    var emsz = owner.emotion_size;
                    return emsz.Height + owner.inner_space.Height;
                }
                // Without an owner there are no metrics to read, so a fixed 20-pixel line is used.
                return 20;
            }
        }

        private int m_linespace = 4;
        public contact_tip_crbt_page()
        {
        }

        /// <summary>
        /// Fills a light gray band behind the row, starting at x = 2, and then draws the label and
        /// the value into their own rectangles in the owner's font.
        /// </summary>
        private void paint_line( Graphics g, StringFormat fmt, Brush brText,
         Rectangle canvas, Image img, string name, string value, Rectangle rcName, Rectangle rcValue )
        {
            using( Brush brBg = new SolidBrush( Color.FromArgb( 235, 235, 235 ) ) )
            {
                Rectangle rcBg = Rectangle.FromLTRB( 2, canvas.Top + 1, canvas.Right + canvas.Left, canvas.Bottom );
                g.FillRectangle( brBg, rcBg );
            }
            g.DrawString( name, owner.Font, brText, rcName, fmt );
            g.DrawString( value, owner.Font, brText, rcValue, fmt );
        }

        public override void paint( Graphics g, Rectangle canvas )
        {
            if( owner == null )
                return;
            if( m_crbt == null )
                return;
            if( !m_crbt.IsValid() )
                return;

            // The early returns mean this method draws nothing unless there is an owner, a valid
            // record and show_detail is true.
            if( !m_show_detail )
            {
                return;
            }

            using( StringFormat fmt = new StringFormat() )
            {
                fmt.Alignment = StringAlignment.Near;
                fmt.LineAlignment = StringAlignment.Center;
                fmt.FormatFlags |= StringFormatFlags.NoWrap;
                fmt.Trimming = StringTrimming.EllipsisCharacter;
                Image img = ZenmevioResources.GetImage( "Images.crbt_song.png" );
                int text_height = img.Height;
                if( text_height < owner.Font.Height )
                    text_height = owner.Font.Height;

                // The first row is half of size.Height minus 2; with a height of 40 it is 18
                // pixels tall. The second row is shifted down by 18, so it starts at top + 18.
                Rectangle rc = Rectangle.FromLTRB( canvas.Left, canvas.Top, canvas.Right, canvas.Top + size.Height / 2 - 2 );
                using( Brush brText = new SolidBrush( owner.personal_msg_color ) )
                {
                    // The label column is as wide as the first label's measured width plus 2
                    // pixels, and the second row reuses that column.
                    int name_width = ( int )( g.MeasureString( "歌手：", owner.Font ).Width + 2 );
                    Rectangle rcName = Rectangle.FromLTRB( rc.Left + owner.horizontal_inner_space, rc.Top, rc.Left + owner.horizontal_inner_space + name_width, rc.Bottom );
                    Rectangle rcValue = Rectangle.FromLTRB( rcName.Right, rcName.Top, rc.Right, rc.Bottom );
                    this.paint_line( g, fmt, brText, rc, ZenmevioResources.GetImage( "Images.crbt_singer.png" ),
                        "歌手：", m_crbt.Singer, rcName, rcValue );
                    rc.Offset( 0, rc.Height );
                    rcName.Offset( 0, rc.Height );
                    rcValue.Offset( 0, rc.Height );
                    // A price appears only when the record is a CrbtToBuddy. The format string
                    // shows 2 as "2.00 元" and -2 in parentheses, and its empty third section makes
                    // a price of 0 print as an empty string.
                    this.paint_line( g, fmt, brText, rc, ZenmevioResources.GetImage( "Images.crbt_price.png" ),
                        "价格：", ( m_crbt is CrbtToBuddy )? (m_crbt as CrbtToBuddy).Price.ToString("#,##0.00 元;(#,##0.00 元);"):string.Empty, rcName, rcValue );
                }
            }
        }
        /// <summary>
        /// Uses the same test as visible: the record must be non-null and must report itself valid.
        /// </summary>
        public bool IsValid()
        {
            return ( crbt != null && crbt.IsValid() );
        }
    }
}
