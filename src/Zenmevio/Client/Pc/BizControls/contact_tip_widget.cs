/*
 * Shows a contact's details as a stack of pages (user info, mood phrase, feike and crbt) inside a
 * tip window, and keeps them current while the contact's data changes. Update or update_contact
 * attaches a contact, moves event handlers from the old contact to the new one and refreshes every
 * page. Calc_bounds_size picks which pages apply and sums their heights. Painting draws the
 * visible pages top to bottom into an off-screen bitmap and grows the control and its parent to
 * fit. Mouse events go to the first visible page that reports a hit, and crbt playback state is
 * passed on through IsPlaying.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Common;
using Core = WelreTia;
using Zenmevio.Client.Pc.ContactTreeManager;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    public class contact_tip_widget : UserControl
    {
        /// <summary>
        /// Context object for browse_pages during mouse moves; m_hitted tells OnMouseMove whether
        /// any page took the cursor.
        /// </summary>
        protected class on_page_mousemove_args
        {
            public bool m_hitted;
            public MouseEventArgs m_cursor_position;
        }
        /// <summary>
        /// Context for mouse-down dispatch; m_hitted is set by on_page_mousedown_proc when a page
        /// accepts the press.
        /// </summary>
        protected class on_page_mousedown_args
        {
            public bool m_hitted;
            public contact_tip_page m_hitted_page;
            public MouseEventArgs m_cursor_position;
        }
        protected class on_page_mouseup_args
        {
            public bool m_hitted;
            public contact_tip_page m_hitted_page;
            public MouseEventArgs m_cursor_position;
        }
        /// <summary>
        /// Holds a canvas and page rectangle pair for page-bounds lookups.
        /// </summary>
        protected class get_selected_page_bounds_args
        {
            public Rectangle m_canvas;
            public Rectangle m_page_bounds;
        }

        public delegate void IsCrbtplaying(bool isplaying);

        /// <summary>
        /// Backing delegate for the IsPlaying event; m_page_crbt_IsPlaying raises it when the crbt
        /// page reports a change.
        /// </summary>
        private IsCrbtplaying IsCrbtPlayingEvent;

        /// <summary>
        /// 是否正在播放
        /// </summary>
        public event IsCrbtplaying IsPlaying
        {
            add { IsCrbtPlayingEvent += value; }
            remove { IsCrbtPlayingEvent -= value; }
        }

        [Category("Layout")]
        public imagebutton_widget close_button
        {
            get
            {
                return m_close_button;
            }
        }
        public tree_widget_buddy contactNode
        {
            get
            {
                return m_contactNode;
            }
        }
        public contact_tip_show_rule_revals tip_show_rule_revals
        {
            get
            {
                return m_tip_show_rule_revals;
            }
        }
        /// <summary>
        /// Callback for browse_pages; setting cancel to true stops the walk after the current page.
        /// </summary>
        protected delegate void browse_pages_proc(contact_tip_page page, int page_top, object context, ref bool cancel);

        /// <summary>
        /// Calls proc for each visible page in m_pages order (user info, mood phrase, feike, crbt),
        /// skips hidden pages, and stops as soon as proc sets cancel. The mouse handlers use this
        /// so only the first page that accepts an event gets it.
        /// </summary>
        private void browse_pages(browse_pages_proc proc, object context)
        {
            int page_top = 0;
            {
                foreach (contact_tip_page page in m_pages)
                {
                    if (false == page.visible)
                    {
                        continue;
                    }

                    bool cancel = false;
                    proc(page, page_top, context, ref cancel);
                    if (true == cancel)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The setter ignores assigning the page that is already selected, so
        /// on_selected_page_changed runs only on a real change.
        /// </summary>
        protected contact_tip_page selected_page
        {
            set
            {
                if (value == m_selected_page)
                {
                    return;
                }
                m_selected_page = value;
                on_selected_page_changed();
            }
            get
            {
                return m_selected_page;
            }
        }

        public Core.Contact contact
        {
            get
            {
                return m_contact;
            }
        }
        /// <summary>
        /// Always read from the framework window's account manager, so it reflects whichever
        /// account is signed in at the time of the call.
        /// </summary>
        public User CurrentUser
        {
            get
            {
                return iframe.AccountManager.CurrentUser;
            }
        }
        [Category("Layout")]
        public Size inner_space
        {
            get
            {
                return m_inner_space;
            }
            // A repaint is skipped when the value is unchanged, and also when the window handle is
            // missing or disposed, because do_paint needs a live handle for Graphics.FromHwnd.
            set
            {
                // 无变化时 不刷新
                if (value == m_inner_space)
                {
                    return;
                }
                m_inner_space = value;
                // 句柄未创建 或 已释放 推出刷新时 抛异常
                if (false == IsHandleCreated || true == IsDisposed)
                {
                    return;
                }
                do_paint();
            }
        }
        public IFrameworkWindow iframe
        {
            get
            {
                return _iframe;
            }
        }
        public Object owner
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

        /// <summary>
        /// 播放属性
        /// </summary>
        public bool is_playing
        {
            // Reports false when the crbt page is missing or hidden, even if that page would
            // report playing.
            get
            {
                if (m_page_crbt == null)
                {
                    return false ;
                }
                if(false==m_page_crbt.visible)
                {
                    return false ;
                }
                return m_page_crbt.is_playing;
            }
        }

        /// <summary>
        /// Default padding inside the tip, 9 wide by 4 high, changed through inner_space.
        /// </summary>
        protected Size m_inner_space = new Size(9, 4);
        /// <summary>
        /// Ordered list of pages; the order set in PostInitializeComponent decides both the
        /// stacking order on screen and which page is hit-tested first.
        /// </summary>
        private List<contact_tip_page> m_pages = new List<contact_tip_page>();
        /// <summary>
        /// Reused on every Calc_bounds_size call; its flags are overwritten each time, so they
        /// always describe the most recent size calculation.
        /// </summary>
        private contact_tip_show_rule_params m_tip_show_rule_params = new contact_tip_show_rule_params();

        /// <summary>
        /// 成员
        /// </summary>
        protected System.Drawing.Color m_border_color = System.Drawing.Color.FromArgb(173, 180, 188);     //173,180,188
        protected System.Drawing.Color m_headicon_border_color = System.Drawing.Color.FromArgb(228, 228, 228);   //228,228,228
        /// <summary>
        /// Location of the last left-button press, recorded in OnMouseDown.
        /// </summary>
        protected System.Drawing.Point m_last_leftdown = Point.Empty;

        protected IFrameworkWindow _iframe;
        protected Object m_owner;
        protected Core.Contact m_contact;

        private contact_tip_crbt_page m_page_crbt;
        private contact_tip_feike_page m_page_feike;
        private contact_tip_moodphrase_page m_page_moodphrase;
        private contact_tip_userinfo_page m_page_userinfo;
        private contact_tip_page m_selected_page;
        private ToolTip m_tooltip;
        private contact_tip_show_rule_revals m_tip_show_rule_revals;

        /// <summary>
        /// Cleared when the widget becomes hidden, so the contactNode property returns null until
        /// something sets it again.
        /// </summary>
        protected tree_widget_buddy m_contactNode;
        private EventHandler m_clicked_handler;
        /// <summary>
        /// Last text passed to ShowTip, used to skip repeated calls with the same text.
        /// </summary>
        private string m_StrTip = string.Empty;


        /// <summary>
        /// InitializeComponent must run before PostInitializeComponent, because the latter sets the
        /// close button's image and builds the pages that the event handlers iterate over.
        /// </summary>
        public contact_tip_widget(IFrameworkWindow iframe)
        {
            DoubleBuffered = true;
            _iframe = iframe;

            InitializeComponent();

            VisibleChanged += new EventHandler(contact_tip_widget_VisibleChanged);

            Disposed += new EventHandler(on_disposed);
            PostInitializeComponent();
            // Subscribes to the MiscStyle singleton; Dispose removes these handlers so the shared
            // instance stops referencing this widget.
            MiscStyle.Instance.StyleChanged += new EventHandler(Instance_StyleChanged);
            MiscStyle.Instance.ColorChanged += new EventHandler(Instance_ColorChanged);
        }
        /// <summary>
        /// Passes the new visibility to every page, hidden ones included, then drops the contact
        /// node when the tip is hidden.
        /// </summary>
        void contact_tip_widget_VisibleChanged(object sender, EventArgs e)
        {
            foreach (contact_tip_page page in m_pages)
            {
                page.on_visibleChange(Visible);
            }
            if (false == Visible)
            {
                //修正tip正选中高亮显示的BUG
                m_contactNode = null;
            }
        }

        void Instance_ColorChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Style and color changes only affect how the border and background are drawn, so a plain
        /// invalidate is enough.
        /// </summary>
        void Instance_StyleChanged(object sender, EventArgs e)
        {
            // 在默认 Default 空心 Trans 都是边框变化
            this.Invalidate();
        }

        /// <summary>
        /// Builds the four pages, each holding a back reference to this widget, and adds them in
        /// display order: user info on top, then mood phrase, feike and crbt. The crbt page's
        /// IsPlaying is forwarded through this widget's own event.
        /// </summary>
        private void PostInitializeComponent()
        {
            m_close_button.state_image = ZenmevioResources.GetImage("Images.card_close.png");

            m_page_crbt = new contact_tip_crbt_page(this);

            m_page_crbt.IsPlaying += new contact_tip_crbt_page.IsCrbtplaying(m_page_crbt_IsPlaying);

            m_page_feike = new contact_tip_feike_page(this);

            m_page_moodphrase = new contact_tip_moodphrase_page(this);
            m_page_userinfo = new contact_tip_userinfo_page(this);

            // 添加
            m_pages.Add(m_page_userinfo);
            m_pages.Add(m_page_moodphrase);
            m_pages.Add(m_page_feike);
            m_pages.Add(m_page_crbt);

            m_tooltip = new ToolTip();
            m_tooltip.ShowAlways = true;
        }

        /// <summary>
        /// Relays the crbt page's playing state to outside subscribers; nothing is raised when no
        /// one has subscribed.
        /// </summary>
        void m_page_crbt_IsPlaying(bool isplaying)
        {
            if (IsCrbtPlayingEvent != null)
            {
                this.IsCrbtPlayingEvent(isplaying);
            }
        }

        private void on_selected_page_changed()
        {
            try
            {
                do
                {
                    if (null == m_selected_page)
                    {
                        break;
                    }
                    if (false == m_selected_page.visible)
                    {
                        break;
                    }

                    if (m_selected_page == m_page_crbt)
                    {
                        break;
                    }
                }
                while (false);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 10);
            }
        }

        /// <summary>
        /// Draws a one-pixel frame in m_border_color around the given rectangle.
        /// </summary>
        protected void paint_border(Graphics g, System.Drawing.Rectangle canvas)
        {

            using (Pen pen = new Pen(m_border_color))
            {
                g.DrawRectangle(pen, canvas);
            }
        }
        /// <summary>
        /// Resizes and then paints. It first sums the heights of the visible pages; if the total
        /// differs from the current client height, the client height is set to it and the parent is
        /// resized to match. It then renders into a bitmap: a white fill, each visible page in its
        /// own band, and the border, before copying the result to the target graphics in one call.
        /// Errors are logged and are not rethrown.
        /// </summary>
        protected void do_paint(PaintEventArgs e)
        {
            try
            {
                {
                    // 计算需要的最小尺寸 比较 变化时重新刷新空间尺寸
                    int minimum_height = 0;
                    for (int i = 0; i < m_pages.Count; i++)
                    {
                        contact_tip_page page = m_pages[i];
                        if (false == page.visible)
                        {
                            continue;
                        }
                        minimum_height += page.size.Height;
                    }
                    // Example: visible pages 60 and 40 high give a minimum height of 100; with a
                    // client height of 120, ClientSize becomes width by 100 and the parent takes
                    // the new overall Size.
                    if (minimum_height != ClientRectangle.Height)
                    {
                        ClientSize = new Size(ClientSize.Width, minimum_height);
                        Parent.Size = this.Size;
                    }
                }

                Rectangle rect = ClientRectangle;
                // A zero-width or zero-height control (for example, when no page is visible) would
                // make the Bitmap constructor throw, so painting stops here.
                if (0 >= rect.Width || 0 >= rect.Height)
                {
                    return;
                }

                using (Bitmap bitmap = new Bitmap(rect.Width, rect.Height))
                {
                    if (null == bitmap)
                    {
                        return;
                    }

                    // The canvas ends one pixel short of the bitmap's size so that DrawRectangle
                    // keeps the right and bottom border edges inside the image.
                    Rectangle canvas = Rectangle.FromLTRB(0, 0, (bitmap.Width - 1), (bitmap.Height - 1));
                    int page_top = 0;
                    Rectangle canvas_page = Rectangle.Empty;
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        using (Brush normalBrush = new SolidBrush(Color.White))
                        {
                            g.FillRectangle(normalBrush, canvas);
                        }

                        for (int i = 0; i < m_pages.Count; i++)
                        {
                            contact_tip_page page = m_pages[i];
                            if (false == page.visible)
                            {
                                continue;
                            }
                            // Each page gets a band that starts at the running page_top and is as
                            // tall as the page's own size; for heights 60 and 40 the bands start
                            // at y 0 and y 60.
                            canvas_page = Rectangle.FromLTRB(0, page_top, (bitmap.Width - 1), (page_top + page.size.Height));
                            page.paint(g, canvas_page);
                            page_top += page.size.Height;
                            // Stops once the bands reach the bottom of the bitmap, because later
                            // pages would fall outside it.
                            if (page_top >= bitmap.Height)
                            {
                                break;
                            }
                        }

                        using (Pen pen = new Pen(m_border_color))
                        {
                            g.DrawRectangle(pen, canvas);
                        }

                    }

                    // Copying the finished bitmap in one draw call, with DoubleBuffered set and
                    // OnPaintBackground skipped, keeps the tip from flickering.
                    e.Graphics.DrawImage(bitmap, ClientRectangle.Location);

                }
                // Raises the Paint event for any external handlers after the custom drawing is
                // done.
                base.OnPaint(e);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 20);
            }
        }
        /// <summary>
        /// Repaints right away outside the WM_PAINT cycle by wrapping the window's own Graphics in
        /// a PaintEventArgs; nothing happens without a live handle.
        /// </summary>
        public void do_paint()
        {
            if (false == IsHandleCreated || true == IsDisposed)
            {
                return;
            }
            using (Graphics g = Graphics.FromHwnd(this.Handle))
            {
                using (PaintEventArgs e = new System.Windows.Forms.PaintEventArgs(g, ClientRectangle))
                {
                    do_paint(e);
                }
            }
        }

        /// <summary>
        /// Raised by Hide, which is called from Escape and from the close button.
        /// </summary>
        public event EventHandler eventClicked
        {
            add { m_clicked_handler += value; }
            remove { m_clicked_handler -= value; }
        }

        #region override
        /// <summary>
        /// Does not change visibility itself; it raises eventClicked so the subscriber can dismiss
        /// the tip.
        /// </summary>
        public void Hide()
        {
            if (m_clicked_handler != null)
            {
                m_clicked_handler(this, new EventArgs());
            }
        }
        /// <summary>
        /// The designer gets default painting; at run time all drawing goes through do_paint and
        /// its exceptions are logged.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (DesignMode)
            {
                base.OnPaint(e);
                return;
            }
            try
            {
                do_paint(e);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        /// <summary>
        /// Outside design mode the background is not erased, because do_paint covers the whole
        /// client area with its own white fill.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (DesignMode)
            {
                base.OnPaintBackground(e);
                return;
            }
        }
        /// <summary>
        /// The base call comes first so the handle exists before each page gets its
        /// on_handlecreated notice.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            foreach (contact_tip_page page in m_pages)
            {
                page.on_handlecreated(e);
            }
        }
        /// <summary>
        /// Detaches from the current contact through update_contact(null), which removes the
        /// handlers on the contact's objects, then tells every page that the handle is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            try
            {
                update_contact(null);
                foreach (contact_tip_page page in m_pages)
                {
                    page.on_handledestroyed(e);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 20);
            }
        }
        /// <summary>
        /// Drops the contact reference after disposal without removing its handlers; that removal
        /// happens earlier in OnHandleDestroyed.
        /// </summary>
        void on_disposed(object sender, EventArgs e)
        {
            m_contact = null;
        }
        /// <summary>
        /// Escape still goes through base processing, and its result is returned unchanged; the
        /// widget also calls Hide to ask for dismissal.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            bool processed = base.ProcessCmdKey(ref msg, keyData);
            if (Keys.Escape == keyData)
            {
                Hide();
            }
            return processed;
        }

        /// <summary>
        /// Hands the press to one page; when that page's OnMouseDown returns true, the hit is
        /// recorded and the walk ends so no later page sees the same press.
        /// </summary>
        protected void on_page_mousedown_proc(contact_tip_page page, int page_top, object context, ref bool cancel)
        {
            on_page_mousedown_args args = context as on_page_mousedown_args;
            if (false == page.OnMouseDown(args.m_cursor_position))
            {
                return;
            }
            args.m_hitted = true;
            cancel = true;
        }
        /// <summary>
        /// Only left-button presses are recorded and sent to the pages; other buttons reach only
        /// the base handler.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            do
            {
                if (MouseButtons.Left != e.Button)
                {
                    break;
                }

                m_last_leftdown = e.Location;

                on_page_mousedown_args args = new on_page_mousedown_args();
                args.m_cursor_position = e;
                browse_pages(on_page_mousedown_proc, args);
            }
            while (false);

        }
        protected void on_page_mouseup_proc(contact_tip_page page, int page_top, object context, ref bool cancel)
        {
            on_page_mouseup_args args = context as on_page_mouseup_args;
            if (false == page.OnMouseUp(args.m_cursor_position))
            {
                return;
            }
            args.m_hitted = true;
            cancel = true;
        }
        /// <summary>
        /// Like OnMouseDown, only the left button is sent to the pages, and the first page that
        /// accepts the release ends the walk.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            do
            {
                if (MouseButtons.Left != e.Button)
                {
                    break;
                }

                on_page_mouseup_args args = new on_page_mouseup_args();
                args.m_cursor_position = e;
                browse_pages(on_page_mouseup_proc, args);
            }
            while (false);
        }

        protected void on_page_mousemove_proc(contact_tip_page page, int page_top, object context, ref bool cancel)
        {
            on_page_mousemove_args args = context as on_page_mousemove_args;
            if (false == page.OnMouseMove(args.m_cursor_position))
            {
                return;
            }
            args.m_hitted = true;
            cancel = true;
        }
        /// <summary>
        /// Every move is hit-tested against the visible pages; a hand cursor is shown over any page
        /// that takes the move, the default cursor elsewhere. The cursor is assigned only when it
        /// would change.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            {
                on_page_mousemove_args args = new on_page_mousemove_args();
                args.m_hitted = false;
                args.m_cursor_position = e;
                browse_pages(on_page_mousemove_proc, args);
                if (Cursor != (args.m_hitted ? Cursors.Hand : Cursors.Default))
                {
                    Cursor = (args.m_hitted ? Cursors.Hand : Cursors.Default);
                }
            }
        }
        /// <summary>
        /// Every child control is made invisible as it is added, so the designer's close button and
        /// link stay hidden and only the painted pages show.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            e.Control.Visible = false;
            base.OnControlAdded(e);
        }
        #endregion
        #region 公有方法
        /// <summary>
        /// Returns the first visible page other than the user info page, or null when no such page
        /// is visible.
        /// </summary>
        public contact_tip_page GetFirstPage()
        {
            for (int i = 0; i < m_pages.Count; i++)
            {
                if (m_pages[i] != m_page_userinfo && m_pages[i].visible)
                {
                    return m_pages[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Playback starts only while the crbt page is visible; in every other case, including a
        /// hidden page asked to play, the page is stopped.
        /// </summary>
        public void Crbt_Play(bool isPlay)
        {
            if (m_page_crbt.visible)
            {
                if (isPlay)
                {
                    m_page_crbt.Play();
                }
                else
                {
                    m_page_crbt.Stop();
                }
            }
            else
            {
                m_page_crbt.Stop();
            }
        }
        /// <summary>
        /// 更新Contact
        /// </summary>
        /// <param name="contact"></param>
        public void update_contact(Core.Contact contact)
        {
            do
            {
                if (contact != m_contact)
                {
                    foreach (contact_tip_page page in m_pages)
                    {
                        page.CancelUpdate();
                    }

                    // 从contact注销事件
                    if (null != m_contact)
                    {
                        m_contact.PersonalInfo.PropertiesChanged -= on_contact_personalinfo_changed;
                        m_contact.Presence.PropertiesChanged -= on_contact_presence_changed;
                        m_contact.IsBlockChanged -= on_contact_blockchanged;
                    }
                    m_contact = contact;

                    if (null != m_contact)
                    {
                        m_contact.PersonalInfo.PropertiesChanged += on_contact_personalinfo_changed;
                        m_contact.Presence.PropertiesChanged += on_contact_presence_changed;
                        m_contact.IsBlockChanged += on_contact_blockchanged;
                    }
                }
            }
            while (false);

            foreach (contact_tip_page page in m_pages)
            {
                page.Update(false);
            }
        }

        private void SetMySize()
        {
            Size = Calc_bounds_size;
        }
        #endregion
        #region 事件处理
        /// <summary>
        /// A mood phrase change can change the tip's height, so the parent Tip_Form is repositioned
        /// before the repaint; a change to value or desc only needs a repaint. Other properties are
        /// ignored.
        /// </summary>
        private void on_contact_presence_changed(Object sender, PropertiesChangedEventArgs e)
        {
            try
            {
                bool call_do_paint = false;
                if (e.ContainsProperty("MoodPhrase"))
                {
                    ((Tip_Form)Parent).SetLocation();
                    call_do_paint = true;
                }
                else if (e.ContainsAnyOfProperties(
                    "value",
                    "desc"))
                {
                    call_do_paint = true;
                }
                if (call_do_paint)
                {
                    do_paint();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 10);
            }

        }
        /// <summary>
        /// 联系人基本信息改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void on_contact_personalinfo_changed(Object sender, PropertiesChangedEventArgs e)
        {
            try
            {
                foreach (contact_tip_page page in m_pages)
                {
                    if (page.visible)
                    {
                        page.Update(true);
                    }
                }
                Invalidate();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 10);
            }

        }
        /// <summary>
        /// A change in block state is shown through an immediate repaint.
        /// </summary>
        private void on_contact_blockchanged(Object sender, BlockEventArgs e)
        {
            try
            {
                do_paint();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 10);
            }

        }
        /// <summary>
        /// Stops crbt playback only when is_playing is true (crbt page present, visible and
        /// playing), and then asks for dismissal through Hide. A failure while stopping is logged,
        /// and Hide still runs.
        /// </summary>
        private void on_click_close(object sender, EventArgs e)
        {
            if (false == IsHandleCreated || true == IsDisposed)
            {
                return;
            }
            try
            {
                // 如果播放关闭
                if (true == is_playing)
                {
                    if (m_page_crbt != null)
                    {
                        m_page_crbt.Stop();
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 10);
            }
            Hide();
        }
        private void on_link_buy_clicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

        /// <summary>
        /// An empty or null text deactivates the tooltip and stores the empty value, so the next
        /// non-empty text is applied again. Text equal to the last one returns early. Otherwise the
        /// text is attached to this control and the tooltip is turned on.
        /// </summary>
        public void ShowTip(string strTip)
        {
            try
            {
                if (string.IsNullOrEmpty(strTip))
                {
                    m_tooltip.Active = false;
                    m_StrTip = strTip;
                    return;
                }

                if (m_StrTip == strTip)
                {
                    return;
                }

                m_StrTip = strTip;

                bool bNewTip = false;
                if (strTip != m_tooltip.GetToolTip(this))
                {
                    m_tooltip.SetToolTip(this, strTip);
                    bNewTip = true;

                }

                if (!m_tooltip.Active || bNewTip)
                {
                    m_tooltip.Active = true;
                }
                m_tooltip.SetToolTip(this, strTip);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 10);
            }
        }

        /// <summary>
        /// Expands the given page and collapses every other visible page; hidden pages keep their
        /// expanded state. Passing null or a page not in the list collapses all visible pages.
        /// </summary>
        public void SetSelectPage(contact_tip_page _page)
        {
            try
            {
                foreach (contact_tip_page page in m_pages)
                {
                    if (page.visible)
                    {
                        if (_page == page)
                        {
                            page.expanded = true;
                        }
                        else
                        {
                            page.expanded = false;
                        }
                    }
                }
                this.Invalidate();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 10);
            }
        }
        #endregion

        /// <summary>
        /// An argument that is not a Contact becomes null, which update_contact treats as detaching
        /// and Calc_bounds_size treats as showing the signed-in user. The widget is then resized
        /// and repainted, and any exception is silently discarded.
        /// </summary>
        public void Update(object obj)
        {
            Core.Contact contact = obj as Core.Contact;

            Rectangle canvas = Rectangle.Empty;
            try
            {
                // 先释放在加载
                update_contact(contact);

                SetMySize();

                Invalidate();
            }
            catch
            {
            }
        }

        #region 计算大小
        /// <summary>
        /// Works out the page layout and returns the required size. Width stays at the current
        /// client width. The rule flags are filled in for either the signed-in user (no contact) or
        /// another contact, the rule table is computed from them, and each page sizes itself from
        /// the flags. Height is the sum of every page's returned height, whether or not the page is
        /// visible.
        /// </summary>
        public Size Calc_bounds_size
        {
            get
            {
                Size s = Size.Empty;
                Rectangle canvas = Rectangle.FromLTRB(0, 0, ClientRectangle.Width, ClientRectangle.Height);

                s.Width = ClientRectangle.Width;

                #region 判断该控件显示那些page
                do
                {
                    // With no contact attached, the tip describes the signed-in user: feike is
                    // always offered, and the mood phrase flag follows whether the user's own
                    // phrase is non-empty.
                    if (null == m_contact)
                    {
                        // 自己
                        m_tip_show_rule_params.UserType = ContactTipUserType.owner_active_feike;
                        if (false == string.IsNullOrEmpty((string)CurrentUser.Presence.MoodPhrase))
                        {
                            m_tip_show_rule_params.HasMoodPhrase = true;
                        }
                        else
                        {
                            m_tip_show_rule_params.HasMoodPhrase = false;
                        }
                        m_tip_show_rule_params.HasFeiKe = true;
                        break;
                    }

                    // 别人
                    m_tip_show_rule_params.UserType = ContactTipUserType.friend;

                    // The crbt page applies only when the contact has a crbt entry for the current
                    // user and that entry reports itself valid.
                    if ((m_contact.Presence.CrbtToMe != null) &&
                        (m_contact.Presence.CrbtToMe.IsValid()))
                    {
                        m_tip_show_rule_params.HasCrbt = true;
                    }
                    else
                    {
                        m_tip_show_rule_params.HasCrbt = false;
                    }
                    // 当心情签名属于空间提供者 或是自己时
                    if (false == string.IsNullOrEmpty(m_contact.Presence.MoodPhrase) &&
                        (
                        0 != m_contact.PersonalInfo.Provision ||
                        ContactType.Self == contact.Type
                        ))
                    {
                        m_tip_show_rule_params.HasMoodPhrase = true;
                    }
                    else
                    {
                        m_tip_show_rule_params.HasMoodPhrase = false;
                    }
                    // 当自己是空间提供者 或自己时 并且是好友时
                    m_tip_show_rule_params.HasFeiKe = (true == m_contact.PersonalInfo.BlogOpened &&
                        ContactType.PCAudio != m_contact.Type &&
                        (
                        0 != m_contact.PersonalInfo.Provision ||
                        ContactType.Self == contact.Type
                        ));

                } while (false);
                // The user info page applies in every case.
                m_tip_show_rule_params.HasUserInfo = true;
                // This check on the current user's account status overrides any feike result
                // worked out above.
                if (CurrentUser.Status == (UserAccountStatus)9)
                {
                    m_tip_show_rule_params.HasFeiKe=false;
                }

                #endregion

                // 规则解析
                m_tip_show_rule_revals = contact_tip_show_rule.CalPageLineMax(m_tip_show_rule_params);

                #region 分页处理
                Size pagesize = Size.Empty;

                s.Height = 0;
                // Pages are sized in list order, so the shared rule values a page sees depend on
                // the pages sized before it.
                foreach (contact_tip_page page in m_pages)
                {
                    pagesize = page.CalPageLines(null, m_tip_show_rule_params, ref m_tip_show_rule_revals);
                    s.Height += pagesize.Height;
                }
                #endregion

                return s;
            }
        }



        #endregion

        public Control TipControl
        {
            get { return this as Control; }
        }

        /// <summary>
        /// The MiscStyle handlers are removed before the base dispose; otherwise the shared
        /// singleton would keep holding this widget.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            MiscStyle.Instance.StyleChanged -= Instance_StyleChanged;
            MiscStyle.Instance.ColorChanged -= Instance_ColorChanged;

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private imagebutton_widget m_close_button;
        private System.Windows.Forms.LinkLabel m_link_buy;

        /// <summary>
        /// Creates the buy link and the close button; both start hidden, and OnControlAdded hides
        /// them again as they are added to Controls.
        /// </summary>
        private void InitializeComponent()
        {
            m_link_buy = new System.Windows.Forms.LinkLabel();
            m_close_button = new Zenmevio.Client.Pc.BizControls.imagebutton_widget();
            SuspendLayout();
            // 
            // m_link_buy
            // 
            m_link_buy.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 102, 167);
            m_link_buy.AutoSize = true;
            m_link_buy.BackColor = System.Drawing.Color.Transparent;
            m_link_buy.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            m_link_buy.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            m_link_buy.LinkColor = System.Drawing.Color.FromArgb(0, 102, 167);
            m_link_buy.Location = new System.Drawing.Point(126, 185);
            m_link_buy.Name = "m_link_buy";
            m_link_buy.Size = new System.Drawing.Size(29, 12);
            m_link_buy.TabIndex = 7;
            m_link_buy.TabStop = true;
            m_link_buy.Text = "定购";
            m_link_buy.Visible = false;
            m_link_buy.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 102, 167);
            m_link_buy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(on_link_buy_clicked);
            // 
            // m_close_button
            // 
            m_close_button.Location = new System.Drawing.Point(218, 8);
            m_close_button.Name = "m_close_button";
            m_close_button.prompt = "关闭";
            m_close_button.Size = new System.Drawing.Size(13, 13);
            m_close_button.state_image = null;
            m_close_button.TabIndex = 6;
            m_close_button.Visible = false;
            m_close_button.Click += new System.EventHandler(on_click_close);
            // 
            // contact_tip_widget
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(247, 250, 248);
            Controls.Add(m_link_buy);
            Controls.Add(m_close_button);
            Margin = new System.Windows.Forms.Padding(0);
            Name = "contact_tip_widget";
            Size = new System.Drawing.Size(280, 236);
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion

    }
}
