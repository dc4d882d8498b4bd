/*
 * Shows recent blog activity in one page of a contact tip. When the owner has a contact, the page
 * fetches that contact's FriendBlog; when it has none, it fetches the current user's UserBlog. The
 * fetch is asynchronous: Update registers a result handler and starts it, and the handler stores
 * the result, unregisters itself and invalidates the owner. The owner then repaints, and paint
 * draws one of several placeholders, an error or "fetching" line, or the article lines and photo
 * thumbnails. While drawing, paint records hit rectangles, and OnMouseMove and OnMouseUp read them
 * to set hover flags, show tooltips and open URLs. CalPageLines must run before size is read,
 * because it sets the line limits, visibility and expanded state that size depends on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using WelreTia.Blog;
using Zenmevio.Client.Pc.BizControls;
using System.Windows.Forms;
using Zenmevio.Client.Pc.ContactTreeManager;

namespace Zenmevio.Client.Pc.ContactTreeManager
{
    /// <summary>
    /// A tip page with two modes, chosen wherever owner.contact is tested for null. In contact mode
    /// it shows a FriendBlog article title, its summary split over two rows, and photo thumbnails.
    /// In current-user mode it shows up to three commentaries from a UserBlog, one per row.
    /// </summary>
    class contact_tip_feike_page : contact_tip_page
    {
        /// <summary>
        /// A single tooltip serves every hover target on the page. Its text is attached to the
        /// owner control, and ShowTip both replaces it and switches it on or off.
        /// </summary>
        private ToolTip m_FK_tooltip;

        /// <summary>
        /// Placeholder text drawn by paintNoBlogRec. Paint sets its plane_text to one of three
        /// messages, depending on which empty state applies.
        /// </summary>
        protected rich_string m_noblogtext = new rich_string();
        /// <summary>
        /// Width is the left and right inset of the page window and of the divider line. Height is
        /// added twice, for top and bottom, into every height the size getter computes.
        /// </summary>
        protected Size m_inner_space = new Size(9, 4);
        /// <summary>
        /// Colors used by paint. m_link_color and m_text_color are the two colors paintNoBlogRec
        /// picks between, depending on whether the placeholder is hovered.
        /// </summary>
        protected Color m_background_color = Color.FromArgb(250, 250, 250);
        protected Color m_text_color = Color.FromArgb(64, 64, 64);
        protected Color m_link_color = Color.FromArgb(35, 107, 166);
        protected Color m_feike_name_text_color = Color.FromArgb(35, 107, 166);
        protected Color m_feike_info_text_color = Color.FromArgb(177, 177, 177);
        protected Color m_article_title_text_color = Color.FromArgb(37, 107, 167);
        protected Color m_line_color = Color.FromArgb(224, 224, 224);

        /// <summary>
        /// Side in pixels of each square thumbnail, and the extra height size adds when the contact
        /// has photos. Thumbnails are placed i_picHeight + 10 apart, so the third one starts 2 * 58
        /// = 116 pixels right of the first.
        /// </summary>
        protected int i_picHeight = 48;
        /// <summary>
        /// Hit rectangles written by paint and reset to empty at the start of each paint.
        /// OnMouseMove and OnMouseUp skip any that are empty, so only targets drawn in the last
        /// paint respond to the mouse.
        /// </summary>
        private RectangleF m_rcExpandedButton = Rectangle.Empty;
        private RectangleF m_rcFeiKenameRect = Rectangle.Empty;
        private RectangleF m_rcArticleTitleRect = Rectangle.Empty;
        private RectangleF m_rcArticle1Rect = Rectangle.Empty;
        private RectangleF m_rcArticle2Rect = Rectangle.Empty;
        private RectangleF m_rcArticleReRect = Rectangle.Empty;
        private RectangleF m_rcRetry = Rectangle.Empty;
        private RectangleF m_rcNoBlogRect = Rectangle.Empty;
        /// <summary>
        /// One rectangle per contact photo, where index i matches Photos[i] in the mouse handlers.
        /// It is cleared and refilled only when photos are drawn; ResetData and the reset at the
        /// top of paint leave it as is.
        /// </summary>
        private List<RectangleF> m_rcPics = new List<RectangleF>();

        /// <summary>
        /// Hover flags. SetActiveLine sets them, and paint reads them to choose which font draws
        /// each line. m_bMouseHoverNoBlog instead selects the underlined link style in
        /// paintNoBlogRec.
        /// </summary>
        private bool m_bMouseHoverArticleTitle = false;
        private bool m_bMouseHoverArticle1 = false;
        private bool m_bMouseHoverArticle2 = false;
        private bool m_bMouseHoverArticleRe = false;
        private bool m_bMouseHoverRetry = false;
        private bool m_bMouseHoverPic = false;
        private bool m_bMouseHoverNoBlog = false;

        /// <summary>
        /// Results delivered by the async handlers: m_contact_FeiKe in contact mode, m_user_FeiKe
        /// in current-user mode. ResetData sets both to null, so null means reset or not yet
        /// delivered.
        /// </summary>
        protected FriendBlog m_contact_FeiKe = null;
        protected UserBlog m_user_FeiKe = null;
        /// <summary>
        /// URLs opened by clicks on the title row, the first line and the second line. Paint writes
        /// them, and ResetData leaves them untouched, so a click uses whatever the most recent
        /// paint stored.
        /// </summary>
        private string m_strLineUrl1 = String.Empty;
        private string m_strLineUrl2 = String.Empty;
        private string m_strLineUrl3 = String.Empty;
        /// <summary>
        /// The plain names hold the HTML-decoded text drawn on screen. The *Show names hold the
        /// text that OnMouseMove passes to ShowTip when the matching row is hovered.
        /// </summary>
        private string m_strTitle = String.Empty;
        private string m_strLine1 = String.Empty;
        private string m_strLine2 = String.Empty;
        private string m_strTitleShow = String.Empty;
        private string m_strLine1Show = String.Empty;
        private string m_strLine2Show = String.Empty;
        /// <summary>
        /// Either the fetch result's message or a fallback set by a handler. When it is non-empty
        /// and the page is expanded, paint draws it in the first row instead of the article lines.
        /// </summary>
        private string m_strGotErrormsg = String.Empty;
        /// <summary>
        /// The untruncated, unwrapped text last given to the tooltip. ShowTip compares against it
        /// so that an unchanged string is not assigned again on every mouse move.
        /// </summary>
        private string m_fkTip = String.Empty;

        /// <summary>
        /// True while a result handler is registered. Update and on_disposed read these flags to
        /// decide whether a handler must be unregistered.
        /// </summary>
        private bool m_bIsUpdateingContact = false;
        private bool m_bIsUpdateingUser = false;
        private bool m_bHasEmotion = false;
        private bool m_bIsUpdateFailed = false;

        /// <summary>
        /// The owner is stored before InitPage runs. Both blog fields start null, so size and paint
        /// show the empty or fetching states until Update delivers data.
        /// </summary>
        public contact_tip_feike_page(contact_tip_widget _owner)
        {
            owner = _owner;
            InitPage();
            m_contact_FeiKe = null;
            m_user_FeiKe = null;
        }

        /// <summary>
        /// Turns on link support in the placeholder text and creates the tooltip with ShowAlways
        /// set.
        /// </summary>
        private void InitPage()
        {
            m_noblogtext.support_link = true;
            m_FK_tooltip = new ToolTip();
            m_FK_tooltip.ShowAlways = true;
        }

        #region contact_tip_page 成员

        /// <summary>
        /// The getter recomputes m_size on every read from the owner's width, the line limits set
        /// by CalPageLines, and the data fetched so far. For example, with a line height of 18,
        /// m_maxlines 4 and a contact that has photos, the height is 18*4 + 4*2 + 48 = 128. Some
        /// branches also set FeiKeGuide on the owner's rule values as a side effect.
        /// </summary>
        public override System.Drawing.Size size
        {
            get
            {
                // Without an owner there is no width or mode to size against, so the base class
                // size is returned.
                if (owner == null)
                {
                    return base.size;
                }
                // m_size is zeroed first, but any branch below that matches still replaces it.
                if (!visible)
                {
                    m_size = new Size(0, 0);
                }
                // This branch covers the cases that can show content: current-user mode with blog
                // opened and data received, or contact mode with blog opened, where data may still
                // be pending.
                if ((owner.contact == null && owner.CurrentUser.PersonalInfo.BlogOpened && null != m_user_FeiKe)
                    || (owner.contact != null && owner.contact.PersonalInfo.BlogOpened))
                {
                    if (expanded)
                    {
                        if (m_contact_FeiKe != null)
                        {
                            // A contact with photos adds one thumbnail row of i_picHeight under
                            // the text lines.
                            if (m_contact_FeiKe.Photos.Count > 0)
                            {
                                m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * m_maxlines + m_inner_space.Height * 2 + i_picHeight);
                            }
                            else if (!m_contact_FeiKe.State)
                            {
                                // A contact whose State is false only shows the two-line
                                // placeholder, so the height is two lines, and the owner is
                                // flagged through FeiKeGuide.
                                m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * 2 + m_inner_space.Height * 2);
                                owner.tip_show_rule_revals.FeiKeGuide = true;
                            }
                            else
                            {
                                m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * m_maxlines + m_inner_space.Height * 2);
                            }
                        }

                        else if (m_user_FeiKe != null)
                        {
                            // The same two-line placeholder height and FeiKeGuide flag apply to
                            // current-user data whose State is false.
                            if (!m_user_FeiKe.State)
                            {
                                m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * 2 + m_inner_space.Height * 2);
                                owner.tip_show_rule_revals.FeiKeGuide = true;
                            }

                            else
                            {
                                m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * m_maxlines + m_inner_space.Height * 2);
                            }
                        }
                        else
                        {
                            // In contact mode, before any data arrives, the full expanded height
                            // is reserved so the fetching line has room.
                            m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * m_maxlines + m_inner_space.Height * 2);
                        }
                    }
                    else
                    {
                        // A collapsed page uses m_minlines. For example, with a line height of 18
                        // and one line, the height is 18 + 4*2 = 26.
                        m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * m_minlines + m_inner_space.Height * 2);
                    }
                }
                else if (owner.contact == null && owner.CurrentUser.PersonalInfo.BlogOpened && null == m_user_FeiKe)
                {
                    // Current-user mode with blog opened but no data yet gets the collapsed height
                    // and sets FeiKeGuide, whatever the expanded state is.
                    m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * m_minlines + m_inner_space.Height * 2);
                    owner.tip_show_rule_revals.FeiKeGuide = true;
                }
                return m_size;
            }
            set
            {
                m_size = value;
            }
        }

        /// <summary>
        /// The page is valid only in contact mode; with no contact this returns false.
        /// </summary>
        public override bool IsValid()
        {
            return !(null == owner.contact);
        }

        /// <summary>
        /// Clears hover flags, hit rectangles, display texts, the error message and the fetched
        /// data, then always returns true. The click URLs, m_rcPics and the updating flags are left
        /// as they were, so a pending handler registration is still tracked.
        /// </summary>
        public override bool ResetData()
        {
            m_bMouseHoverArticleTitle = false;
            m_bMouseHoverArticle1 = false;
            m_bMouseHoverArticle2 = false;
            m_bMouseHoverArticleRe = false;
            m_bMouseHoverRetry = false;
            m_bMouseHoverPic = false;
            m_bMouseHoverNoBlog = false;

            m_rcExpandedButton = Rectangle.Empty;
            m_rcFeiKenameRect = Rectangle.Empty;
            m_rcArticleTitleRect = Rectangle.Empty;
            m_rcArticle1Rect = Rectangle.Empty;
            m_rcArticle2Rect = Rectangle.Empty;
            m_rcArticleReRect = Rectangle.Empty;
            m_rcRetry = Rectangle.Empty;
            m_rcNoBlogRect = RectangleF.Empty;
            m_strTitle = String.Empty;
            m_strLine1 = String.Empty;
            m_strLine2 = String.Empty;
            m_strTitleShow = String.Empty;
            m_strLine1Show = String.Empty;
            m_strLine2Show = String.Empty;
            m_strGotErrormsg = "";

            m_contact_FeiKe = null;
            m_user_FeiKe = null;

            return true;
        }

        private static string BuildUriWithCridential(string url)
        {
            return url;
        }

        /// <summary>
        /// Always resets first. When bPersonInfoChange is true it stops there and starts no fetch.
        /// Otherwise at most one fetch starts: current-user mode when no contact is set and the
        /// user's blog is opened, or contact mode when the contact's blog is opened. Each handler
        /// is registered before AsyncGetBlog, so it is in place whenever the result is raised.
        /// </summary>
        public override void Update(bool bPersonInfoChange)
        {
            this.ResetData();

            // After a personal-info change the page stays empty until a later Update call with
            // false.
            if (bPersonInfoChange)
            {
                return;
            }
            try
            {
                m_strGotErrormsg = string.Empty;
                m_bIsUpdateFailed = false;
                // An earlier current-user fetch may still have its handler registered. It is
                // removed here so a repeated Update does not leave two registrations of the same
                // handler.
                if (m_bIsUpdateingUser)
                {
                    m_bIsUpdateingUser = false;
                    CurrentUser.PersonalInfo.UnregisterGettingBlogEventHandler(on_contact_user_feikegot);
                }
                if (owner.contact == null && CurrentUser.PersonalInfo.BlogOpened)
                {
                    m_bIsUpdateingUser = true;
                    m_bIsUpdateFailed = false;
                    CurrentUser.PersonalInfo.RegisterGettingBlogEventHandler(on_contact_user_feikegot);
                    CurrentUser.FeikeManager.AsyncGetBlog(CurrentUser.PersonalInfo);
                }
                else if (contact != null && contact.PersonalInfo.BlogOpened)
                {
                    m_bIsUpdateingContact = true;
                    m_bIsUpdateFailed = false;
                    contact.PersonalInfo.RegisterGettingBlogEventHandler(on_contact_friend_feikegot);
                    CurrentUser.FeikeManager.AsyncGetBlog(contact.PersonalInfo);
                }
            }
            catch (System.Exception e)
            {
                // Failures while registering or starting the fetch are logged and swallowed, and
                // the page stays in its reset state.
                ClientLogger.WriteGeneral("ContactTip_feike", e.ToString(), (int)_client_logger_source.source_contact_tip_feike);
            }
        }

        /// <summary>
        /// Hiding cancels the fetch in flight and drops all data, so the next time the page is
        /// shown it starts empty. Becoming visible does nothing here.
        /// </summary>
        public override void on_visibleChange(bool bIsVisible)
        {
            if (!bIsVisible)
            {
                CancelUpdate();
                ResetData();
            }
        }

        /// <summary>
        /// Stores the FriendBlog when one arrives, then unregisters itself so it runs once per
        /// Update, and invalidates the owner to trigger paint.
        /// </summary>
        private void on_contact_friend_feikegot(object sender, FriendBlogGotEventArgs e)
        {
            try
            {
                m_strGotErrormsg = e.Message;
                if (e.FriendBlog != null)
                {
                    m_contact_FeiKe = e.FriendBlog;
                }
                // When no blog arrives, or the result has no message and State is false, a
                // fallback message is set. In the State-false case paint tests State before the
                // message and draws the placeholder instead, so the message only shows when no
                // blog arrived.
                if (e.FriendBlog == null || (String.IsNullOrEmpty(m_strGotErrormsg) && !e.FriendBlog.State))
                {
                    m_strGotErrormsg = "暂时无法获取好友飞客";
                }
                // Unregistering through contact.PersonalInfo matches the registration made in
                // Update.
                contact.PersonalInfo.UnregisterGettingBlogEventHandler(on_contact_friend_feikegot);
                m_bIsUpdateingContact = false;
                m_bIsUpdateFailed = false;
                owner.Invalidate();
            }
            catch (System.Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), (int)_client_logger_source.source_contact_tip_signature);
            }
        }

        /// <summary>
        /// Stores the UserBlog, unregisters itself and invalidates the owner. A message set here
        /// shows in the first row when the page is expanded.
        /// </summary>
        private void on_contact_user_feikegot(object sender, UserBlogGotEventArgs e)
        {
            try
            {
                m_strGotErrormsg = e.Message;
                if (e.UserBlog != null)
                {
                    m_user_FeiKe = e.UserBlog;
                    // An empty commentary list becomes a message. This makes paint take its error
                    // branch rather than the fetching branch for this case.
                    if (e.UserBlog.Commentaries.Count == 0)
                    {
                        m_strGotErrormsg = "暂无新评论";
                    }
                }
                else if (e.UserBlog == null || (String.IsNullOrEmpty(m_strGotErrormsg) && !e.UserBlog.State))
                {
                    // This line is reached only when UserBlog is null, where the first operand is
                    // already true. The fallback therefore replaces any message that came with the
                    // result.
                    m_strGotErrormsg = "暂时无法获取飞客的好友回复";
                }

                // Update registered the handler on CurrentUser.PersonalInfo, so it is removed from
                // the same object.
                CurrentUser.PersonalInfo.UnregisterGettingBlogEventHandler(on_contact_user_feikegot);
                m_bIsUpdateingUser = false;
                m_bIsUpdateFailed = false;
                owner.Invalidate();
            }
            catch (System.Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), (int)_client_logger_source.source_contact_tip_signature);
            }
        }

        /// <summary>
        /// Invalidates only the area of one rectangle. It truncates the float rectangle to
        /// integers, then shrinks it by one pixel on each side. For example, (10.7, 20.2, 30.9,
        /// 18.6) becomes (10, 20, 30, 18) and then (11, 21, 28, 16).
        /// </summary>
        private void RedrawRect(RectangleF rc1)
        {
            Rectangle invRect = Rectangle.Empty;
            invRect = new Rectangle((int)rc1.Left, (int)rc1.Top, (int)rc1.Width, (int)rc1.Height);
            // Shrinking keeps the invalidation inside the rectangle's border pixels.
            invRect.Inflate(-1, -1);
            if (invRect != Rectangle.Empty)
            {
                owner.Invalidate(invRect);
            }
        }

        /// <summary>
        /// Writes the new hover state into the flag passed by reference. Redrawing is left to the
        /// caller, which calls RedrawAllLines after each batch of changes.
        /// </summary>
        private void ChangeLineMouseHover(ref bool bLineHoverd, bool bNewHoverd, RectangleF ArticleTitleRect)
        {
            if (bLineHoverd != bNewHoverd)
            {
                bLineHoverd = bNewHoverd;
            }
        }

        /// <summary>
        /// Invalidates one block and, separately, the retry rectangle when one was drawn. The block
        /// spans the title row horizontally and runs from the header's top down to the second text
        /// line's bottom.
        /// </summary>
        private void RedrawAllLines()
        {
            // Left and Right come from the title hit rectangle, which paint may have narrowed to
            // the title's text width.
            RectangleF rcRedraw = RectangleF.FromLTRB(m_rcArticleTitleRect.Left, m_rcFeiKenameRect.Top, m_rcArticleTitleRect.Right, m_rcArticle2Rect.Bottom);
            RedrawRect(rcRedraw);
            if (m_rcRetry != Rectangle.Empty)
            {
                RedrawRect(m_rcRetry);
            }
        }

        /// <summary>
        /// Hover codes: 0 title, 1 first line, 2 second line, 3 reply area, 4 retry, 7 placeholder,
        /// 60 to 63 photos 0 to 3, and default for anything else. In contact mode, codes 1 and 2
        /// mark both lines together, because they are one summary split across two rows. In
        /// current-user mode they are separate commentaries, so only one is marked.
        /// </summary>
        private void SetActiveLine(int nLineNum)
        {
            switch (nLineNum)
            {
                case 0:
                    ChangeLineMouseHover(ref m_bMouseHoverArticleTitle, true, m_rcArticleTitleRect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticle1, false, m_rcArticle1Rect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticle2, false, m_rcArticle2Rect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticleRe, false, m_rcArticleReRect);

                    RedrawAllLines();
                    break;

                // For example, hovering row 1 in contact mode sets both m_bMouseHoverArticle1 and
                // m_bMouseHoverArticle2 to true, so paint draws both summary halves with the hover
                // font.
                case 1:
                    ChangeLineMouseHover(ref m_bMouseHoverArticleTitle, false, m_rcArticleTitleRect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticle1, true, m_rcArticle1Rect);
                    if (owner.contact == null)
                    {
                        ChangeLineMouseHover(ref m_bMouseHoverArticle2, false, m_rcArticle2Rect);
                    }
                    else
                    {
                        ChangeLineMouseHover(ref m_bMouseHoverArticle2, true, m_rcArticle2Rect);
                    }
                    ChangeLineMouseHover(ref m_bMouseHoverArticleRe, false, m_rcArticleReRect);

                    RedrawAllLines();
                    break;

                case 2:
                    ChangeLineMouseHover(ref m_bMouseHoverArticleTitle, false, m_rcArticleTitleRect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticle2, true, m_rcArticle2Rect);
                    if (owner.contact == null)
                    {
                        ChangeLineMouseHover(ref m_bMouseHoverArticle1, false, m_rcArticle1Rect);
                    }
                    else
                    {
                        ChangeLineMouseHover(ref m_bMouseHoverArticle1, true, m_rcArticle1Rect);
                    }
                    ChangeLineMouseHover(ref m_bMouseHoverArticleRe, false, m_rcArticleReRect);

                    RedrawAllLines();
                    break;

                case 3:
                    ChangeLineMouseHover(ref m_bMouseHoverArticleTitle, false, m_rcArticleTitleRect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticle1, false, m_rcArticle1Rect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticle2, false, m_rcArticle2Rect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticleRe, true, m_rcArticleReRect);

                    RedrawAllLines();
                    break;

                case 4:
                    ChangeLineMouseHover(ref m_bMouseHoverArticleTitle, false, m_rcArticleTitleRect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticle1, false, m_rcArticle1Rect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticle2, false, m_rcArticle2Rect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticleRe, false, m_rcArticleReRect);
                    ChangeLineMouseHover(ref m_bMouseHoverRetry, true, m_rcRetry);

                    RedrawAllLines();
                    break;

                // OnMouseMove sends 60 + i for photo i. Only four photo cases exist, so a fifth or
                // later photo falls into default.
                case 60:
                    ChangeLineMouseHover(ref m_bMouseHoverPic, true, m_rcPics[0]);
                    RedrawAllLines();
                    break;
                case 61:
                    ChangeLineMouseHover(ref m_bMouseHoverPic, true, m_rcPics[1]);
                    RedrawAllLines();
                    break;
                case 62:
                    ChangeLineMouseHover(ref m_bMouseHoverPic, true, m_rcPics[2]);
                    RedrawAllLines();
                    break;
                case 63:
                    ChangeLineMouseHover(ref m_bMouseHoverPic, true, m_rcPics[3]);
                    RedrawAllLines();
                    break;
                case 7:
                    ChangeLineMouseHover(ref m_bMouseHoverArticleTitle, false, m_rcArticleTitleRect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticle1, false, m_rcArticle1Rect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticle2, false, m_rcArticle2Rect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticleRe, false, m_rcArticleReRect);
                    ChangeLineMouseHover(ref m_bMouseHoverRetry, false, m_rcRetry);
                    ChangeLineMouseHover(ref m_bMouseHoverNoBlog, true, m_rcNoBlogRect);

                    RedrawAllLines();
                    break;
                default:
                    ChangeLineMouseHover(ref m_bMouseHoverArticleTitle, false, m_rcArticleTitleRect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticle1, false, m_rcArticle1Rect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticle2, false, m_rcArticle2Rect);
                    ChangeLineMouseHover(ref m_bMouseHoverArticleRe, false, m_rcArticleReRect);
                    ChangeLineMouseHover(ref m_bMouseHoverRetry, true, m_rcRetry);
                    ChangeLineMouseHover(ref m_bMouseHoverNoBlog, false, m_rcNoBlogRect);
                    RedrawAllLines();
                    break;
            }
            return;
        }
        /// <summary>
        /// Active only when expanded. Targets are tested in a fixed order (retry, title, first
        /// line, second line, reply area, placeholder, photos), and the first match wins. Text rows
        /// count only when their URL is non-empty. The return value asks the caller to redraw, and
        /// the tooltip is refreshed on every move, with an empty string hiding it.
        /// </summary>
        public override bool OnMouseMove(MouseEventArgs e)
        {
            string tipStr;
            bool bRedraw;
            int i;

            try
            {
                tipStr = String.Empty;
                bRedraw = false;
                if (expanded)
                {
                    // The retry rectangle is tested first, so where targets overlap it takes
                    // priority over the text rows.
                    if (m_rcRetry != RectangleF.Empty && m_rcRetry.Contains(e.Location))
                    {
                        SetActiveLine(4);
                        bRedraw = true;
                    }
                    else if (m_rcArticleTitleRect != RectangleF.Empty && !String.IsNullOrEmpty(m_strLineUrl1) && m_rcArticleTitleRect.Contains(e.Location))
                    {
                        SetActiveLine(0);
                        tipStr = m_strTitleShow;
                        bRedraw = true;
                    }
                    else if (m_rcArticle1Rect != RectangleF.Empty && !String.IsNullOrEmpty(m_strLineUrl2) && m_rcArticle1Rect.Contains(e.Location))
                    {
                        SetActiveLine(1);
                        tipStr = m_strLine1Show;
                        bRedraw = true;
                    }
                    else if (m_rcArticle2Rect != RectangleF.Empty && !String.IsNullOrEmpty(m_strLineUrl3) && m_rcArticle2Rect.Contains(e.Location))
                    {
                        SetActiveLine(2);
                        tipStr = m_strLine2Show;
                        bRedraw = true;
                    }
                    else if (m_rcArticleReRect != RectangleF.Empty && !String.IsNullOrEmpty(m_strLineUrl2) && m_rcArticleReRect.Contains(e.Location) && owner.contact != null)
                    {
                        SetActiveLine(3);
                        bRedraw = true;
                    }
                    else if (m_rcNoBlogRect != RectangleF.Empty && m_rcNoBlogRect.Contains(e.Location))
                    {
                        SetActiveLine(7);
                        bRedraw = true;
                    }
                    else
                    {
                        // A photo hit returns at once with a tooltip made of a fixed label and the
                        // photo title. m_contact_FeiKe must be non-null, and its Photos list must
                        // line up with m_rcPics.
                        tipStr = string.Empty;
                        for (i = 0; i < m_rcPics.Count; i++)
                        {
                            if (m_rcPics[i].Contains(e.Location) && m_rcPics[i] != RectangleF.Empty && m_contact_FeiKe != null)
                            {
                                SetActiveLine(60 + i);
                                tipStr = "相册:" + m_contact_FeiKe.Photos[i].Title;
                                ShowTip(tipStr);
                                return true;
                            }
                        }
                    }
                }
                ShowTip(tipStr);
                return bRedraw;
            }
            catch (System.Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), (int)_client_logger_source.source_contact_tip_signature);
            }
            return false;
        }
        /// <summary>
        /// Caps the text at 128 characters plus an ellipsis, so 200 characters become 131. Empty
        /// text deactivates the tooltip, and text equal to the previous one is ignored. Otherwise
        /// the tooltip is activated and shows the text after wrapping by stringFormt. str must be
        /// non-null, because Length is read before the null check.
        /// </summary>
        public void ShowTip(string str)
        {
            // Truncation happens before the comparison with m_fkTip, so two long strings that
            // share their first 128 characters count as the same tip.
            if (str.Length > 128)
            {
                str = str.Substring(0, 128) + "...";
            }
            bool a;
            // Storing the empty string lets the next non-empty text count as new and switch the
            // tooltip back on.
            if (String.IsNullOrEmpty(str))
            {
                m_FK_tooltip.Active = false;
                m_fkTip = str;
                return;
            }
            else if (str == m_fkTip)
            {
                return;
            }
            else
            {
                a = false;
            }

            // m_fkTip keeps the unwrapped text, so later comparisons are not affected by the
            // newlines stringFormt inserts.
            if (str != m_fkTip)
            {
                m_fkTip = str;
                m_FK_tooltip.SetToolTip(owner, str);
                a = true;
            }
            m_FK_tooltip.Active = a ? a : m_FK_tooltip.Active;
            // The text is assigned once more after wrapping, so the tooltip shows the wrapped
            // form.
            str = stringFormt(str);
            m_FK_tooltip.SetToolTip(owner, str);
        }
        /// <summary>
        /// Breaks text into lines of about 40 bytes as measured by Encoding.Default. Text under 80
        /// bytes is returned unchanged. Otherwise a window starting at 20 characters grows or
        /// shrinks until it measures exactly 40 or 41 bytes, then that slice and a newline are
        /// emitted. With 100 single-byte characters, this gives lines of 40, 40 and then the last
        /// 20.
        /// </summary>
        private string stringFormt(string str)
        {
            int temp = 0;
            string rtnStr = string.Empty;
            // Integer division means i > 1 only from 80 bytes up. For example, 79 bytes gives 1
            // and no wrapping.
            int i = System.Text.Encoding.Default.GetBytes(str).Length / 40;
            if (i > 1)
            {
                int s = 0;
                int drawc = 20;
                // temp is assigned inside the condition, so after the loop exits it holds the
                // number of characters not yet emitted. In the 100-character example the loop
                // stops with temp = 20, once a 21-character window no longer fits.
                while (drawc <= (temp = str.Length - s))
                {
                    if (System.Text.Encoding.Default.GetBytes(str.Substring(s, drawc)).Length == 40 || System.Text.Encoding.Default.GetBytes(str.Substring(s, drawc)).Length == 41)
                    {
                        rtnStr += str.Substring(s, drawc);
                        rtnStr += "\n";
                        s += drawc;
                        drawc = 20;
                    }
                    else if (System.Text.Encoding.Default.GetBytes(str.Substring(s, drawc)).Length < 40)
                    {
                        drawc++;
                    }
                    else if (System.Text.Encoding.Default.GetBytes(str.Substring(s, drawc)).Length > 40)
                    {
                        drawc--;
                    }
                }
                // The remaining tail is appended without a trailing newline.
                if (temp > 0)
                {
                    rtnStr += str.Substring(str.Length - temp, temp);
                }
            }
            else
            {
                rtnStr = str;
            }
            return rtnStr;

        }
        /// <summary>
        /// Presses are ignored; every click action happens in OnMouseUp.
        /// </summary>
        public override bool OnMouseDown(MouseEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Clicking the expand button selects this page and asks for a redraw, then the tests
        /// continue. Clicking the placeholder, a photo or a text row hides the owner, opens a
        /// function or URL, and returns true. Photo hits are tested whether or not the page is
        /// expanded, while text rows are tested only when it is expanded.
        /// </summary>
        public override bool OnMouseUp(MouseEventArgs e)
        {
            bool bNeedRedraw = false;
            try
            {
                // Paint sets m_rcExpandedButton only when collapsed, so this test can only succeed
                // on a collapsed page.
                if (m_rcExpandedButton != Rectangle.Empty && m_rcExpandedButton.Contains(e.Location))
                {
                    owner.SetSelectPage(this);
                    bNeedRedraw = true;
                }

                // The SID parameter names the current user by default and is replaced with the
                // contact's id in contact mode.
                if (m_rcNoBlogRect != RectangleF.Empty && m_rcNoBlogRect.Contains(e.Location))
                {
                    string _params = String.Format("SID={0}", CurrentUser.Uri.Id);
                    if (contact != null)
                    {
                        _params = String.Format("SID={0}", contact.Uri.Id);
                    }
                    owner.Hide();
                    FunctionHelper.StartFunc(WebFunction.my_more, _params);
                    return true;
                }

                string strValue;
                // A photo click uses Photos[i] and contact, so it depends on m_rcPics having been
                // built from this contact's data.
                for (int i = 0; i < m_rcPics.Count; i++)
                {
                    if (m_rcPics[i] != RectangleF.Empty)
                    {
                        if (m_rcPics[i].Contains(e.Location))
                        {
                            strValue = m_contact_FeiKe.Photos[i].Url;
                            contact.PersonalInfo.AsyncBlogVersion();
                            owner.iframe.ContactManager.HideBuddyFlag(contact);
                            owner.Hide();
                            ShellHelper.StartUrl(strValue, CurrentUser.Credentials);
                            return true;
                        }
                    }
                }
                // In contact mode each link first calls AsyncBlogVersion and clears the buddy flag
                // through the contact manager, then hides the tip. Every URL is opened with the
                // current user's credentials.
                if (expanded)
                {
                    if (m_rcArticleTitleRect != RectangleF.Empty && !String.IsNullOrEmpty(m_strLineUrl1) && m_rcArticleTitleRect.Contains(e.Location))
                    {
                        if (contact != null)
                        {
                            contact.PersonalInfo.AsyncBlogVersion();
                            owner.iframe.ContactManager.HideBuddyFlag(contact);
                        }
                        owner.Hide();
                        ShellHelper.StartUrl(m_strLineUrl1, CurrentUser.Credentials);
                        return true;
                    }
                    else if (m_rcArticle1Rect != RectangleF.Empty && !String.IsNullOrEmpty(m_strLineUrl2) && m_rcArticle1Rect.Contains(e.Location))
                    {
                        if (contact != null)
                        {
                            contact.PersonalInfo.AsyncBlogVersion();
                            owner.iframe.ContactManager.HideBuddyFlag(contact);
                        }
                        owner.Hide();
                        ShellHelper.StartUrl(m_strLineUrl2, CurrentUser.Credentials);
                        return true;
                    }
                    else if (m_rcArticle2Rect != RectangleF.Empty && !String.IsNullOrEmpty(m_strLineUrl3) && m_rcArticle2Rect.Contains(e.Location))
                    {
                        if (contact != null)
                        {
                            contact.PersonalInfo.AsyncBlogVersion();
                            owner.iframe.ContactManager.HideBuddyFlag(contact);
                        }
                        owner.Hide();
                        ShellHelper.StartUrl(m_strLineUrl3, CurrentUser.Credentials);
                        return true;
                    }
                    else if (m_rcArticleReRect != RectangleF.Empty && !String.IsNullOrEmpty(m_strLineUrl1) && m_rcArticleReRect.Contains(e.Location) && owner.contact != null)
                    {
                        if (contact != null)
                        {
                            contact.PersonalInfo.AsyncBlogVersion();
                            owner.iframe.ContactManager.HideBuddyFlag(contact);
                        }
                        owner.Hide();
                        ShellHelper.StartUrl(m_strLineUrl1, CurrentUser.Credentials);
                        return true;
                    }

                }
            }
            catch (System.Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), (int)_client_logger_source.source_contact_tip_signature);
            }
            return bNeedRedraw;
        }
        /// <summary>
        /// Removes handlers that are still registered from a pending fetch, so the result is not
        /// delivered to a disposed page. The contact handler is removed only while the contact's
        /// blog is still opened.
        /// </summary>
        public override void on_disposed()
        {
            if (m_bIsUpdateingContact && contact.PersonalInfo.BlogOpened)
            {
                contact.PersonalInfo.UnregisterGettingBlogEventHandler(on_contact_friend_feikegot);
            }
            if (m_bIsUpdateingUser)
            {
                CurrentUser.PersonalInfo.UnregisterGettingBlogEventHandler(on_contact_user_feikegot);
            }
        }
        /// <summary>
        /// Cancels the fetch on the PersonalInfo that matches the current mode. Handler
        /// registrations and the updating flags are left as they are.
        /// </summary>
        public override void CancelUpdate()
        {
            if (owner.contact == null && CurrentUser != null)
            {
                CurrentUser.PersonalInfo.CancelGettingBlog();
            }
            else if (owner.contact != null)
            {
                owner.contact.PersonalInfo.CancelGettingBlog();
            }
        }

        /// <summary>
        /// Copies the line limits, visibility and expanded state from the rule values, then reads
        /// size, which depends on all of them. The result is stored in m_size and also returned to
        /// the layout caller.
        /// </summary>
        public override Size CalPageLines(Graphics g, contact_tip_show_rule_params _params, ref contact_tip_show_rule_revals _ruleVals)
        {
            m_minlines = _ruleVals.MinFeiKeLines;
            m_maxlines = _ruleVals.MaxFeiKeLines;
            visible = _ruleVals.FeiKeVisible;
            expanded = _ruleVals.FeiKeExpanded;
            m_bHasEmotion = _ruleVals.MoodPhraseVisible;
            if ((owner.contact == null && owner.CurrentUser.PersonalInfo.BlogOpened && null != m_user_FeiKe)
                || (owner.contact != null && owner.contact.PersonalInfo.BlogOpened))
            {
                m_size = size;
            }
            else if (owner.contact == null && m_user_FeiKe == null)
            {
                // Current-user mode without data forces a two-line minimum so the placeholder text
                // has room.
                m_minlines = 2;
                m_size = size;
            }
            else
            {
                // The remaining cases, a contact whose blog is not opened or current-user data
                // while the user's blog is not opened, take no space.
                m_size = Size.Empty;
            }
            return m_size;
        }

        /// <summary>
        /// HTML-decodes a nickname and shortens it to at most 10 units, as counted by
        /// ControlHelper.GetByteCount, adding "..." when it had to be cut.
        /// </summary>
        private string GetFriendNameString(string strFriendName)
        {
            string _nickname = Zenmevio.Utils.HttpUtility.HtmlDecode(strFriendName);

            int _br_len = ControlHelper.GetByteCount(_nickname);
            string addstr = "";

            // The suffix is decided from the original length, so a name already within 10 units is
            // returned without it.
            if (_br_len > 10)
            {
                addstr = "...";
            }
            int i = 1;
            // Each pass removes one more character than the last. If the count is one per
            // character, a 14-character name loses 1, then 2, then 3 characters, leaving 8
            // characters plus the suffix.
            while (_br_len > 10)
            {
                _nickname = _nickname.Substring(0, _nickname.Length - i);

                _br_len = ControlHelper.GetByteCount(_nickname);
                i++;
            }
            return _nickname + addstr;
        }

        /// <summary>
        /// Draws the placeholder text over at most two lines. When hovered it uses an underlined
        /// copy of the owner font in the link color. The color parameters hide the fields of the
        /// same name, and paint passes those fields in.
        /// </summary>
        public void paintNoBlogRec(Graphics g, Color m_link_color, Color m_text_color, RectangleF rc)
        {
            // The rectangle is extended down by one emotion-icon height so the second line fits.
            // The extended area also becomes the hit rectangle.
            RectangleF txtRc = RectangleF.FromLTRB(rc.Left, rc.Top, rc.Right, rc.Bottom + m_emotion_size.Height);

            if (m_bMouseHoverNoBlog)
            {
                using (Font font = new Font(owner.Font.Name, owner.Font.Size, FontStyle.Underline))
                {
                    m_noblogtext.DrawMultiLineMode(g, font, m_link_color, txtRc, 2);
                }
            }
            else
            {
                m_noblogtext.DrawMultiLineMode(g, owner.Font, m_text_color, txtRc, 2);
            }

            m_rcNoBlogRect = txtRc;
        }

        /// <summary>
        /// Draws the background, plus a divider line unless this is the owner's first page. It then
        /// picks exactly one of these: a placeholder, or a header followed by an error line, a
        /// fetching line, or the full content. Every hit rectangle is reset first and set again
        /// only for what is actually drawn.
        /// </summary>
        public override void paint(Graphics g, Rectangle canvas)
        {
            if (!visible) return;

            // Clearing these first means a target not drawn in this pass stops responding to the
            // mouse.
            m_rcExpandedButton = RectangleF.Empty;
            m_rcFeiKenameRect = RectangleF.Empty;
            m_rcArticleTitleRect = Rectangle.Empty;
            m_rcArticle1Rect = Rectangle.Empty;
            m_rcArticle2Rect = Rectangle.Empty;
            m_rcArticleReRect = Rectangle.Empty;
            m_rcRetry = Rectangle.Empty;
            m_rcNoBlogRect = RectangleF.Empty;

            try
            {

                // background          
                using (Brush backBrush = new SolidBrush(m_background_color))
                {
                    g.FillRectangle(backBrush, canvas);
                }

                // The divider separates this page from the page above it, so the first page has
                // none.
                if (owner.GetFirstPage() != this)
                {
                    using (Pen pen = new Pen(m_line_color))
                    {
                        g.DrawLine(pen, canvas.Left + m_inner_space.Width, canvas.Top,
                            canvas.Right - m_inner_space.Width, canvas.Top);
                    }
                }
                using (StringFormat sf = new StringFormat())
                {
                    using (Brush brush = new SolidBrush(m_text_color))
                    {
                        using (Font font = new Font(owner.Font.Name, owner.Font.Size))
                        {
                            sf.Alignment = StringAlignment.Near;
                            sf.LineAlignment = StringAlignment.Center;
                            sf.FormatFlags = StringFormatFlags.NoWrap;
                            sf.Trimming = StringTrimming.EllipsisCharacter;

                            // page window
                            RectangleF rcPage = RectangleF.FromLTRB(canvas.Left + m_inner_space.Width, canvas.Top + m_inner_space.Height,
                                canvas.Right - m_inner_space.Width, canvas.Bottom - m_inner_space.Width);

                            // In current-user mode with no data, the invitation placeholder is
                            // drawn. In contact mode with the blog not opened, this branch draws
                            // nothing beyond the background.
                            if ((owner.contact == null && null == m_user_FeiKe)
                                || (owner.contact != null && !owner.contact.PersonalInfo.BlogOpened))
                            {
                                if (owner.contact == null && null == m_user_FeiKe)
                                {
                                    m_noblogtext.plane_text = "使用飞信空间，与好友享用飞信众多服务。";
                                    paintNoBlogRec(g, m_link_color, m_text_color, rcPage);
                                }
                            }
                            else if (null != m_user_FeiKe && !m_user_FeiKe.State)
                            {
                                // Current-user data whose State is false shows a prompt in the
                                // placeholder style instead of commentaries.
                                m_noblogtext.plane_text = "你真懒哦，空间还没有更新过，都快发霉了，马上去打理一下。";
                                paintNoBlogRec(g, m_link_color, m_text_color, rcPage);

                            }

                            else if (null != m_contact_FeiKe && !m_contact_FeiKe.State)
                            {
                                // A contact whose State is false shows the placeholder. Clicking
                                // it opens the web function with the contact's SID.
                                m_noblogtext.plane_text = "空间的主人很懒还没有任何更新，去Ta的空间看看。";
                                paintNoBlogRec(g, m_link_color, m_text_color, rcPage);

                            }
                            else
                            {
                                // draw icon+feike-name & expand button
                                RectangleF rcFeiKename = RectangleF.FromLTRB(rcPage.Left, rcPage.Top, rcPage.Right, rcPage.Top + m_emotion_size.Height);

                                // The icon is drawn at natural size when it fits the emotion-sized
                                // square and scaled into the square otherwise. The name row then
                                // starts 2 pixels past the icon.
                                Image FeikeImg = ZenmevioResources.GetImage("Images.tip_feike.png");

                                if (FeikeImg != null)
                                {
                                    RectangleF ImgRect = rcFeiKename; ;
                                    ImgRect.Width = m_emotion_size.Width;
                                    ImgRect.Location = new PointF(ImgRect.Location.X, ImgRect.Location.Y + 1);
                                    if (FeikeImg.Width <= ImgRect.Width && FeikeImg.Height <= ImgRect.Height)
                                    {
                                        g.DrawImage(FeikeImg, ImgRect.Left, ImgRect.Top);
                                    }
                                    else
                                    {
                                        g.DrawImage(FeikeImg, ImgRect);
                                    }
                                    rcFeiKename.Location = new PointF(rcFeiKename.Location.X + ImgRect.Width + 2, rcFeiKename.Location.Y);
                                    rcFeiKename.Width -= m_emotion_size.Width;
                                }
                                // Only when collapsed, the expand button takes the right end of
                                // the header, and its width is removed from the name row.
                                if (!expanded)
                                {
                                    Image expandImage = ZenmevioResources.GetImage("Images.tip_expand.png");
                                    m_rcExpandedButton = RectangleF.FromLTRB(rcFeiKename.Right - m_emotion_size.Width, rcFeiKename.Top,
                                        rcFeiKename.Right, rcFeiKename.Bottom);
                                    if (expandImage.Width <= m_rcExpandedButton.Width && expandImage.Height <= m_rcExpandedButton.Height)
                                    {
                                        g.DrawImage(expandImage, m_rcExpandedButton.Left, m_rcExpandedButton.Top);
                                    }
                                    else
                                    {
                                        g.DrawImage(expandImage, m_rcExpandedButton);
                                    }
                                    expandImage.Dispose();

                                    // re-location feike-name
                                    rcFeiKename.Width -= m_rcExpandedButton.Width;
                                }

                                // The bold label is drawn in the text brush. m_rcFeiKenameRect is
                                // set to the area after it, and RedrawAllLines uses its top as the
                                // top of the area it redraws.
                                using (Font nameFont = new Font(owner.Font.Name, owner.Font.Size, FontStyle.Bold))
                                {
                                    using (Brush nameBrush = new SolidBrush(m_feike_name_text_color))
                                    {
                                        // Every offset in this block comes from the owner font's
                                        // measured size for an empty string.
                                        SizeF nameSz = g.MeasureString(String.Empty, owner.Font);
                                        RectangleF rcNickname = rcFeiKename;

                                        RectangleF RCRight = rcFeiKename;
                                        RCRight.Location = new PointF(rcFeiKename.Left, rcFeiKename.Top + 3);
                                        RCRight.Width -= nameSz.Width + 3;

                                        rcNickname.Location = new PointF(RCRight.Right, RCRight.Top);
                                        rcNickname.Width = nameSz.Width + 1;

                                        g.DrawString("空间", nameFont, brush, RCRight, sf);

                                        RectangleF rctitle = rcFeiKename;
                                        rctitle.Location = new PointF(rctitle.Location.X + (nameSz.Width + 2), rctitle.Location.Y);
                                        rctitle.Size = new SizeF(rcFeiKename.Width - rcNickname.Width - nameSz.Width - 1, rctitle.Size.Height);
                                        m_rcFeiKenameRect = rctitle;
                                    }
                                }

                                // draw error message
                                if (!String.IsNullOrEmpty(m_strGotErrormsg) && expanded)
                                {
                                    // The message fills the row below the header. The title hit
                                    // rectangle and URL point to the same web function with the
                                    // current user's SID, so clicking the message opens it in
                                    // either mode.
                                    RectangleF rcArticle = RectangleF.FromLTRB(rcFeiKename.Left, rcFeiKename.Bottom, rcFeiKename.Right,
                                       rcFeiKename.Bottom + m_emotion_size.Height + 2);
                                    RectangleF RCMore = RectangleF.FromLTRB(rcArticle.Left, rcArticle.Bottom, rcArticle.Right,
                                        rcArticle.Bottom + m_emotion_size.Height + 2);

                                    using (Brush brushFeiKename = new SolidBrush(m_feike_name_text_color))
                                    {
                                        using (Brush brushArticle = new SolidBrush(m_text_color))
                                        {
                                            g.DrawString(m_strGotErrormsg, owner.Font, brushArticle, rcArticle, sf);
                                            m_strLineUrl1 = String.Format("SID={0}", CurrentUser.Uri.Id);
                                            m_strLineUrl1 = FunctionHelper.RedirectUrl(WebFunction.my_more, m_strLineUrl1);
                                            m_rcArticleTitleRect = rcArticle;
                                        }
                                    }
                                }
                                else if ((owner.contact == null && (m_user_FeiKe == null || m_user_FeiKe.Commentaries.Count == 0))
                                       || (owner.contact != null && (m_contact_FeiKe == null || string.IsNullOrEmpty(m_contact_FeiKe.Text.Url))))
                                {
                                    // The fetching line shows while expanded, in current-user mode
                                    // with no data or no commentaries, and in contact mode with no
                                    // data or no article URL. An empty commentary list normally
                                    // reaches the error branch above first, because its handler
                                    // sets a message.
                                    if (expanded)
                                    {
                                        RectangleF rcArticle = RectangleF.FromLTRB(rcFeiKename.Left, rcFeiKename.Bottom, rcFeiKename.Right,
                                       rcFeiKename.Bottom + m_emotion_size.Height + 2);
                                        using (Brush brushArticle = new SolidBrush(m_article_title_text_color))
                                        {
                                            g.DrawString("正在获取空间文章...", owner.Font, brushArticle, rcArticle, sf);
                                        }
                                    }
                                }
                                else
                                {
                                    // In contact mode the decoded article title is drawn, and its
                                    // title plus summary become the tooltip. In current-user mode
                                    // the first commentary is drawn as shortened nickname, colon,
                                    // summary, with the summary as the tooltip.
                                    if (expanded)
                                    {
                                        RectangleF rcArticle = RectangleF.FromLTRB(rcFeiKename.Left, rcFeiKename.Bottom, rcFeiKename.Right,
                                            rcFeiKename.Bottom + m_emotion_size.Height + 2);

                                        using (Brush brushFeiKename = new SolidBrush(m_article_title_text_color))
                                        {
                                            using (Brush brushArticle = new SolidBrush(m_text_color))
                                            {
                                                if (owner.contact != null)
                                                {
                                                    m_strTitleShow = String.Format("{0}\n{1}", m_contact_FeiKe.Text.Title, m_contact_FeiKe.Text.Summary);

                                                    m_strTitle = m_contact_FeiKe.Text.Title;
                                                    m_strTitle = HttpUtility.HtmlDecode(m_strTitle);
                                                    if (m_bMouseHoverArticleTitle)
                                                    {
                                                        g.DrawString(m_strTitle, font, brushFeiKename, rcArticle, sf);
                                                    }
                                                    else
                                                    {
                                                        g.DrawString(m_strTitle, owner.Font, brushFeiKename, rcArticle, sf);
                                                    }
                                                    m_strLineUrl1 = BuildUriWithCridential(m_contact_FeiKe.Text.Url);
                                                }
                                                else if (m_user_FeiKe.Commentaries.Count > 0)
                                                {
                                                    m_strTitleShow = m_user_FeiKe.Commentaries[0].Summary;
                                                    m_strTitle = String.Format("{0}:{1}", GetFriendNameString(m_user_FeiKe.Commentaries[0].UserNickName),
                                                        m_strTitleShow);
                                                    m_strTitle = HttpUtility.HtmlDecode(m_strTitle);
                                                    m_strLineUrl1 = BuildUriWithCridential(m_user_FeiKe.Commentaries[0].Url);
                                                    if (m_bMouseHoverArticleTitle)
                                                    {
                                                        g.DrawString(m_strTitle, font, brushArticle, rcArticle, sf);
                                                    }
                                                    else
                                                    {
                                                        g.DrawString(m_strTitle, owner.Font, brushArticle, rcArticle, sf);
                                                    }
                                                }
                                                // The title's hit rectangle is narrowed to the
                                                // measured text width. For example, on a 200-pixel
                                                // row a title measuring 120 responds only over its
                                                // first 120 pixels.
                                                SizeF szTmp = g.MeasureString(m_strTitle, owner.Font);
                                                m_rcArticleTitleRect = rcArticle;
                                                if (szTmp.Width < rcArticle.Width)
                                                {
                                                    m_rcArticleTitleRect.Width = szTmp.Width;
                                                }
                                            }
                                        }

                                        // draw article title2
                                        string strLice2 = String.Empty;
                                        // In contact mode both summary rows show the same tooltip
                                        // as the title. In current-user mode they start empty and
                                        // are filled from later commentaries below.
                                        m_strLine1Show = m_strLine2Show = String.Empty;
                                        if (owner.contact != null)
                                        {
                                            m_strLine1Show = m_strLine2Show = m_strTitleShow;
                                            strLice2 = HttpUtility.HtmlDecode(m_contact_FeiKe.Text.Summary);
                                        }
                                        m_strLine1 = String.Empty;
                                        m_strLine2 = String.Empty;
                                        // Measured with the row size and a no-wrap format,
                                        // tempchar is the number of characters that fit on one
                                        // row, and the rest goes to the second row. For example, a
                                        // 50-character summary with 30 fitting splits into 30 and
                                        // 20 characters. In current-user mode the summary is
                                        // empty, so both rows start empty.
                                        SizeF szTmp1 = g.MeasureString(strLice2, owner.Font, rcArticle.Size, sf, out int tempchar, out int temp);
                                        if (tempchar < strLice2.Length)
                                        {
                                            m_strLine1 = strLice2.Substring(0, tempchar);
                                            m_strLine2 = strLice2.Substring(tempchar);
                                        }
                                        else
                                        {
                                            m_strLine1 = strLice2;
                                        }
                                        // CRLF pairs are removed only after splitting, so the
                                        // measured split point is based on the text that still
                                        // contains them.
                                        m_strLine1 = m_strLine1.Replace("\r\n", "");
                                        m_strLine2 = m_strLine2.Replace("\r\n", "");

                                        if (m_strLine1.Length > 0)
                                        {
                                            m_strLineUrl2 = BuildUriWithCridential(m_contact_FeiKe.Text.Url);
                                        }
                                        if (m_strLine2.Length > 0)
                                        {
                                            m_strLineUrl3 = BuildUriWithCridential(m_contact_FeiKe.Text.Url);
                                        }
                                        // In current-user mode the two rows are replaced by the
                                        // second and third commentaries, each with its own URL. A
                                        // missing commentary leaves both its text and its URL
                                        // empty, so the mouse tests skip that row.
                                        if (owner.contact == null)
                                        {
                                            m_strLineUrl2 = m_strLineUrl3 = m_strLine1 = m_strLine2 = m_strLine1Show = m_strLine2Show = "";
                                            if (m_user_FeiKe.Commentaries.Count > 1)
                                            {
                                                m_strLine1Show = m_user_FeiKe.Commentaries[1].Summary;
                                                m_strLine1 = String.Format("{0}:{1}", GetFriendNameString(m_user_FeiKe.Commentaries[1].UserNickName),
                                                    m_strLine1Show);
                                                m_strLineUrl2 = BuildUriWithCridential(m_user_FeiKe.Commentaries[1].Url);
                                            }
                                            if (m_user_FeiKe.Commentaries.Count > 2)
                                            {
                                                m_strLine2Show = m_user_FeiKe.Commentaries[2].Summary;
                                                m_strLine2 = String.Format("{0}:{1}", GetFriendNameString(m_user_FeiKe.Commentaries[2].UserNickName),
                                                    m_strLine2Show);
                                                m_strLineUrl3 = BuildUriWithCridential(m_user_FeiKe.Commentaries[2].Url);
                                            }

                                            m_strLine1 = HttpUtility.HtmlDecode(m_strLine1);
                                            m_strLine2 = HttpUtility.HtmlDecode(m_strLine2);
                                        }

                                        // Each text row is one emotion-icon height plus 2 pixels
                                        // tall, stacked directly under the row above.
                                        SizeF szCharsFitted = new SizeF(0, 0);
                                        RectangleF rcArticle1 = RectangleF.FromLTRB(rcArticle.Left, rcArticle.Bottom, rcArticle.Right,
                                            rcArticle.Bottom + m_emotion_size.Height + 2);
                                        RectangleF rcArticle2 = RectangleF.FromLTRB(rcArticle1.Left, rcArticle1.Bottom, rcArticle1.Right,
                                            rcArticle1.Bottom + m_emotion_size.Height + 2);
                                        RectangleF rcArticle3 = rcArticle2;
                                        rcArticle3.Width = szCharsFitted.Width;

                                        using (Brush brushArticle = new SolidBrush(m_text_color))
                                        {
                                            using (Brush brushFeiKename = new SolidBrush(m_feike_name_text_color))
                                            {
                                                // With no second row, the first row's rectangle may
                                                // be narrowed to the first line's measured width
                                                // plus one.
                                                if (m_strLine2.Length == 0)
                                                {
                                                    if (szTmp1.Width + 2 + szCharsFitted.Width < rcArticle1.Width)
                                                    {
                                                        SizeF szLine1Fit = g.MeasureString(m_strLine1, owner.Font);
                                                        rcArticle3 = rcArticle1;
                                                        rcArticle1.Width = szLine1Fit.Width + 1;
                                                        rcArticle3.Location = new PointF(rcArticle1.Right + 2, rcArticle3.Top);
                                                        rcArticle3.Width = szCharsFitted.Width + 1;
                                                    }
                                                    else
                                                    {
                                                        rcArticle3 = rcArticle2;
                                                        rcArticle3.Width = szCharsFitted.Width + 1;
                                                    }
                                                }

                                                if (m_bMouseHoverArticle1)
                                                {
                                                    g.DrawString(m_strLine1, font, brushArticle, rcArticle1, sf);
                                                }
                                                else
                                                {
                                                    g.DrawString(m_strLine1, owner.Font, brushArticle, rcArticle1, sf);
                                                }
                                                SizeF szLine1 = g.MeasureString(m_strLine1, owner.Font);
                                                // Like the title, the first row's hit rectangle is
                                                // narrowed to the width of its measured text.
                                                m_rcArticle1Rect = rcArticle1;
                                                if (szLine1.Width < rcArticle1.Width)
                                                {
                                                    m_rcArticle1Rect.Width = szLine1.Width;
                                                }

                                                if (m_strLine2.Length > 0)
                                                {
                                                    SizeF szLine2 = g.MeasureString(m_strLine2, owner.Font);
                                                    if (szCharsFitted.Width + szLine2.Width + 2 > rcArticle2.Width)
                                                    {
                                                        rcArticle3 = rcArticle2;
                                                        rcArticle2.Width -= szCharsFitted.Width + 2;
                                                    }
                                                    else
                                                    {
                                                        rcArticle2.Width = szLine2.Width + 1;
                                                    }
                                                    rcArticle3.Location = new PointF(rcArticle2.Right, rcArticle3.Top);
                                                }

                                                if (m_strLine2.Length > 0)
                                                {
                                                    if (m_bMouseHoverArticle2)
                                                    {
                                                        g.DrawString(m_strLine2, font, brushArticle, rcArticle2, sf);
                                                    }
                                                    else
                                                    {
                                                        g.DrawString(m_strLine2, owner.Font, brushArticle, rcArticle2, sf);
                                                    }
                                                }
                                                // With no second line, its hit rectangle gets zero
                                                // width, so Contains never matches it.
                                                m_rcArticle2Rect = rcArticle2;
                                                if (m_strLine2.Length == 0)
                                                {
                                                    m_rcArticle2Rect.Width = 0;
                                                }
                                                rcArticle3.Width = 0;
                                                rcArticle3.Height = 0;
                                                m_rcArticleReRect = rcArticle3;
                                            }
                                        }

                                        // Thumbnails run in one row below the second text row,
                                        // starting at its left edge. A rectangle is added for
                                        // every photo, even one without an image stream, so
                                        // indexes stay aligned with Photos.
                                        if (m_contact_FeiKe != null)
                                        {
                                            if (m_contact_FeiKe.Photos.Count > 0)
                                            {
                                                // The list is rebuilt on each paint that has photos,
                                                // so its indexes match the current Photos list.
                                                m_rcPics.Clear();
                                                RectangleF PicRc = RectangleF.FromLTRB(rcArticle2.Left, rcArticle2.Bottom,
                                                    rcArticle2.Left + i_picHeight, rcArticle2.Bottom + i_picHeight);
                                                RectangleF RC = RectangleF.Empty;
                                                for (int i = 0; i < m_contact_FeiKe.Photos.Count; i++)
                                                {
                                                    RC = RectangleF.FromLTRB(PicRc.Left + (i_picHeight + 10) * i, PicRc.Top,
                                                        PicRc.Right + (i_picHeight + 10) * i, PicRc.Bottom);
                                                    m_rcPics.Add(RC);
                                                    if (m_contact_FeiKe.Photos[i].ImgStream != null)
                                                    {
                                                        Image image = Image.FromStream(m_contact_FeiKe.Photos[i].ImgStream);
                                                        g.DrawImage(image, m_rcPics[i]);
                                                        image.Dispose();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any drawing failure is logged. Hit rectangles set before the failure keep their
                // values, and the rest stay empty from the reset at the top.
                Zenmevio.Client.Utils.ClientLogger.WriteGeneral("ContactTip:contact_tip_userinfo_page-paint", e.ToString(), (int)_client_logger_source.source_contact_tip_feike);
            }
        }
        #endregion
    }
}
