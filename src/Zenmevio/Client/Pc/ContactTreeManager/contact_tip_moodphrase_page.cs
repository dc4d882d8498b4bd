/*
 * Draws the mood phrase section of a contact tip: a mood icon followed by link-aware rich text.
 * Update loads the phrase of the contact, or of the current user when there is no contact.
 * CalPageLines then copies this page's line limits and flags from the shared show-rule result and
 * computes the page height. The size getter sets m_onlyDrawMoodPahres and paint reads it, so the
 * size must be computed before painting. paint records where the expand button was drawn, and the
 * mouse handlers use that rectangle to either expand the page or open a clicked link.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


using Zenmevio.Client.Pc;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc.ContactTreeManager
{
    class contact_tip_moodphrase_page : contact_tip_page
    {    
        /// <summary>
        /// Padding: 9 pixels horizontally and 4 pixels vertically. The text width subtracts it
        /// twice along with the icon width.
        /// </summary>
        protected Size m_inner_space = new System.Drawing.Size(9, 4);
        protected Color m_background_color = Color.FromArgb(250, 250, 250);
        protected Color m_text_color = Color.FromArgb(64, 64, 64);
        protected Color m_line_color = Color.FromArgb(224, 224, 224);
        /// <summary>
        /// Set by the size getter when the text-only layout fits. paint then draws up to the
        /// maximum lines without an expand button.
        /// </summary>
        private bool m_onlyDrawMoodPahres = false;

        protected rich_string m_moodpahres = new rich_string();
        protected Rectangle m_moodpahresRect = Rectangle.Empty;
        /// <summary>
        /// Last phrase given to the rich text. Update uses it to skip reassigning unchanged text,
        /// and CalPageLines uses it to hide the page when the phrase is empty.
        /// </summary>
        string m_lastmoodpahres = string.Empty;

        /// <summary>
        /// Reset to empty at the start of each paint and set again only when the expand button is
        /// drawn. Hit tests therefore match only a button that is on screen.
        /// </summary>
        RectangleF m_rcExpandedButton = Rectangle.Empty;

        public contact_tip_moodphrase_page(contact_tip_widget _owner)
        {
            owner = _owner;

            InitPage();
        }

        private void InitPage()
        {
            // Lets the rich text detect links, which the mouse handlers test for and open.
            m_moodpahres.support_link = true;
        }

        #region 必须要重载的方法

        public override bool visible
        {
            get { return m_visible; }
            set { m_visible = value; }
        }

        public override bool expanded
        {
            get { return m_expanded; }
            set { m_expanded = value; }
        }

        /// <summary>
        /// The getter computes the height as a side effect. If crbt and fei ke are hidden while
        /// user info is shown, or FeiKeGuide is set, it measures the text at width owner.Width - 18
        /// - icon width, capped at MaxMoodPhraseLines; the height is the measured height plus 8.
        /// Otherwise the height is lineheight times the max or min line count, plus 6. Example:
        /// lineheight 16 with min 2 and collapsed gives 16*2 + 4 + 2 = 38.
        /// </summary>
        public override Size size
        {
            get
            {
                if (null == owner) return base.size;
                if (!visible) { m_size = new Size(0, 0); return m_size; }
                if ( ( !owner.tip_show_rule_revals.CrbtVisible && !owner.tip_show_rule_revals.FeiKeVisible && owner.tip_show_rule_revals.UserInfoVisible ) || owner.tip_show_rule_revals.FeiKeGuide )
                {
                    using (Graphics g = Graphics.FromHwnd(owner.Handle))
                    {
                        int linesCount = 0;
                        SizeF sizeDraw = m_moodpahres.MeasureMultiLineMode( g, owner.Font, owner.Width - m_inner_space.Width * 2 - m_emotion_size.Width , 
                            owner.tip_show_rule_revals.MaxMoodPhraseLines , out linesCount );
                        m_size = new Size( (int)Math.Ceiling((double)owner.Width), (int)( sizeDraw.Height + m_inner_space.Height * 2) );                        
                        // Switches to the text-only layout once the measured text reaches the
                        // minimum line count, so no expand button is drawn.
                        if (linesCount >= owner.tip_show_rule_revals.MinMoodPhraseLines)
                        {
                            m_onlyDrawMoodPahres = true;
                        }

                        if (owner.tip_show_rule_revals.FeiKeGuide)
                        {
                            m_onlyDrawMoodPahres = true;
                        }
                    }                    
                }
                else
                {
                    if (expanded)
                        m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * m_maxlines + m_inner_space.Height + 2);
                    else
                        m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * m_minlines + m_inner_space.Height + 2);
                }                
                return m_size;
            }
            set { m_size = value; }
        }

        public override bool IsValid()
        {
            return (null != owner.contact);
        }

        public override bool ResetData()
        {
            return true;
        }

        /// <summary>
        /// Only reassigns the rich text when the phrase has changed, so link parsing does not
        /// repeat for identical text.
        /// </summary>
        public override void Update(bool bPersonInfoChange)
        {
            try
            {
                string szMoodPahres = string.Empty;
                if (null == contact)
                {
                    szMoodPahres = CurrentUser.Presence.MoodPhrase;
                }
                else
                {
                    szMoodPahres = contact.Presence.MoodPhrase;
                }

                if (szMoodPahres != m_lastmoodpahres)
                {
                    m_lastmoodpahres = szMoodPahres;
                    m_moodpahres.plane_text = m_lastmoodpahres;
                }
                return;
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("ContactTip", e.ToString());
            }            
        }

        /// <summary>
        /// The Graphics argument is ignored because the size getter creates its own from the
        /// owner's window handle. Visible must be assigned before size is read, since the getter
        /// returns zero for a hidden page. An empty phrase clears MoodPhraseVisible in the shared
        /// result, so pages processed later see the section as hidden. The result reflects the
        /// current phrase only if Update ran first.
        /// </summary>
        public override Size CalPageLines(Graphics g, contact_tip_show_rule_params _params, ref contact_tip_show_rule_revals _ruleVals)
        {
            size = Size.Empty;
            // Cleared so the size getter decides the layout again from the new limits.
            m_onlyDrawMoodPahres = false;
            if (m_lastmoodpahres == string.Empty) _ruleVals.MoodPhraseVisible = false;
            m_minlines = _ruleVals.MinMoodPhraseLines;
            m_maxlines = _ruleVals.MaxMoodPhraseLines;
            this.visible = _ruleVals.MoodPhraseVisible;
            this.expanded = _ruleVals.MoodPhraseExpanded;
            if (  null != owner && _ruleVals.MoodPhraseVisible )
            {
                m_size = size;
                
            }
            else
            {
                m_size = Size.Empty;
            }
            ResetData();
            return m_size;
        }

        public override void paint(Graphics g, Rectangle canvas)
        {
            if (!visible) return;
            // Cleared before drawing so a button from an earlier layout cannot be clicked.
            m_rcExpandedButton = Rectangle.Empty;
            try
            {                
                using (Brush background_brush = new SolidBrush(m_background_color))
                {
                    g.FillRectangle(background_brush, canvas);
                }
                // A separator line is drawn above every page except the first.
                if (owner.GetFirstPage() != this)
                {
                    using (Pen p = new Pen(m_line_color))
                    {
                        g.DrawLine(p, canvas.Left + m_inner_space.Width, canvas.Top,
                            canvas.Right - m_inner_space.Width, canvas.Top);
                    }
                }
                {
                    Image imgMoodPhraes = ZenmevioResources.GetImage("Images.tip_moodpahres.png");
                    if (null != imgMoodPhraes)
                    {
                        RectangleF rcMood = canvas;
                        rcMood.Width = m_emotion_size.Width;
                        rcMood.Height = m_emotion_size.Height;
                        rcMood.Location = new PointF(canvas.Left + m_inner_space.Width, canvas.Top + m_inner_space.Height);
                        // The icon is drawn at its natural size when it fits the icon box, and
                        // scaled into the box otherwise. The same rule applies to the expand image
                        // below.
                        if (imgMoodPhraes.Width <= rcMood.Width && imgMoodPhraes.Height <= rcMood.Height)
                        {
                            g.DrawImage(imgMoodPhraes, rcMood.Left, rcMood.Top);
                        }
                        else
                        {
                            g.DrawImage(imgMoodPhraes, rcMood);
                        }
                    }

                    if (null != imgMoodPhraes) imgMoodPhraes.Dispose();

                    // Text starts 2 pixels past the icon. Example: canvas left 0 and padding 9 put
                    // the text at 11 plus the icon width.
                    RectangleF rcDraw = RectangleF.FromLTRB(canvas.Left + m_inner_space.Width + m_emotion_size.Width + 2,
                        canvas.Top + m_inner_space.Height + 2, canvas.Right - m_inner_space.Width, canvas.Bottom - m_inner_space.Width);

                    if (m_onlyDrawMoodPahres)
                    {
                        m_moodpahres.DrawMultiLineMode(g, owner.Font, m_text_color, rcDraw, m_maxlines);
                    }
                    else if (expanded)
                    {
                        m_moodpahres.DrawMultiLineMode(g, owner.Font, m_text_color, rcDraw, m_maxlines);
                    }
                    else
                    {
                        Image imgExpanded = ZenmevioResources.GetImage("Images.tip_expand.png");

                        if (null != imgExpanded)
                            rcDraw = RectangleF.FromLTRB(canvas.Left + m_inner_space.Width + m_emotion_size.Width + 2,
                            canvas.Top + m_inner_space.Height + 2, canvas.Right - m_inner_space.Width - imgExpanded.Width, canvas.Bottom - m_inner_space.Width);

                        m_moodpahres.DrawMultiLineMode(g, owner.Font, m_text_color, rcDraw, m_minlines);

                        if (null != imgExpanded)
                        {
                            // The button box sits just right of the text and has the icon's size.
                            // OnMouseMove and OnMouseUp test against it.
                            m_rcExpandedButton = RectangleF.FromLTRB(rcDraw.Right, rcDraw.Top + 1, rcDraw.Right + m_emotion_size.Width, rcDraw.Top + m_emotion_size.Height + 1);
                            if (imgExpanded.Width <= m_rcExpandedButton.Width && imgExpanded.Height <= m_rcExpandedButton.Height)
                            {
                                g.DrawImage(imgExpanded, m_rcExpandedButton.Left, m_rcExpandedButton.Top);
                            }
                            else
                            {
                                g.DrawImage(imgExpanded, m_rcExpandedButton);
                            }
                        }
                        imgExpanded.Dispose();
                    }
                }
            }
            catch (System.Exception ex_)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteGeneral("ContactTip:contact_tip_userinfo_page-paint", ex_.ToString());
            }            
        }

        /// <summary>
        /// Returns true only when the pointer is over a link that resolves to a non-empty URL. Over
        /// a visible expand button it returns false first.
        /// </summary>
        public override bool OnMouseMove(MouseEventArgs e)
        {
            try
            {
                if (!expanded && m_rcExpandedButton != Rectangle.Empty && m_rcExpandedButton.Contains(e.Location))
                {
                    return false;
                }                
                if (m_moodpahres.UrlMouseTest(e.Location))
                {
                    string szUrl = m_moodpahres.UrlMouseHitTest(e.Location);
                    if (!string.IsNullOrEmpty(szUrl))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (System.Exception ex_)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteGeneral("ContactTip", ex_.ToString());
                return false;
            }            
        }

        public override bool OnMouseDown(MouseEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Handles the left button only and returns whether the click was used. The expand button
        /// is checked first, and a link under it is then ignored.
        /// </summary>
        public override bool OnMouseUp(MouseEventArgs e)
        {
            bool bFeedBack = false;
            try
            {
                if (MouseButtons.Left == e.Button)
                {
                    if (!expanded && m_rcExpandedButton != Rectangle.Empty && m_rcExpandedButton.Contains(e.Location))
                    {
                        // The owner is told to select this page when the collapsed page's expand
                        // button is clicked.
                        owner.SetSelectPage(this);
                        bFeedBack = true;
                    }                    
                    if (m_moodpahres.UrlMouseTest( e.Location ) && !bFeedBack )
                    {
                        string szUrl = m_moodpahres.UrlMouseHitTest(e.Location);
                        if (!string.IsNullOrEmpty(szUrl))
                        {
                            // The tip is hidden before the link opens through
                            // ShellHelper.StartUrl.
                            owner.Hide();
                            Zenmevio.Client.Utils.ShellHelper.StartUrl(szUrl, null);
                            bFeedBack = true;
                        }
                    }
                }
            }
            catch (System.Exception ex_)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteGeneral("ContactTip", ex_.ToString());
            }
            return bFeedBack;
        }

        #endregion

        public override void on_disposed()
        {
        }
    }
}
