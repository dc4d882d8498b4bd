using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.IMForm
{
    /// <summary>
    /// Hides a window that is docked at a screen edge when the mouse leaves it, leaving a strip
    /// of VisibleStrip pixels, and shows it again when the mouse comes onto that strip. The
    /// StickyWindowHelper says when a move ends whether the window was stretched against the left
    /// or right edge (auto-size) or placed against the top or bottom edge (auto-reposition), and
    /// turns the timer off while the window is dragged.
    /// </summary>
    public class AutoHideShowHelper : IDisposable
    {
        public const int VisibleStrip = 3;
        public const int CheckInterval = 300;

        private readonly Form _form;
        private readonly Timer _timer;
        private AnchorStyles _side = AnchorStyles.None;
        private bool _hidden;
        private Point _shownLocation;

        public AutoHideShowHelper(Form form)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            _form = form;
            _timer = new Timer();
            _timer.Interval = CheckInterval;
            _timer.Tick += new EventHandler(_timer_Tick);
            _form.Disposed += new EventHandler(_form_Disposed);
        }

        /// <summary>
        /// The edge the window is docked at, or None.
        /// </summary>
        public AnchorStyles DockSide
        {
            get { return _side; }
        }

        /// <summary>
        /// True while the window is pushed off the screen.
        /// </summary>
        public bool IsHidden
        {
            get { return _hidden; }
        }

        /// <summary>
        /// Called when a move or size ends, with the StickyWindowHelper's edge flags.
        /// </summary>
        public void StickSideHandler(bool bAutoSize, bool bAutoReposition)
        {
            InitializeAutoHideShowForm(bAutoSize, bAutoReposition);
        }

        /// <summary>
        /// Works out the docked edge again from the window's place: with bAutoSize the left or
        /// right edge, with bAutoReposition the top or bottom edge, else none. A hidden window is
        /// first shown again.
        /// </summary>
        public void InitializeAutoHideShowForm(bool bAutoSize, bool bAutoReposition)
        {
            if (_hidden)
                ShowForm();
            Rectangle wa = Screen.FromControl(_form).WorkingArea;
            Rectangle b = _form.Bounds;
            _side = AnchorStyles.None;
            if (bAutoSize)
            {
                if (b.Left <= wa.Left)
                    _side = AnchorStyles.Left;
                else if (b.Right >= wa.Right)
                    _side = AnchorStyles.Right;
            }
            else if (bAutoReposition)
            {
                if (b.Top <= wa.Top)
                    _side = AnchorStyles.Top;
                else if (b.Bottom >= wa.Bottom)
                    _side = AnchorStyles.Bottom;
            }
            _timer.Enabled = _side != AnchorStyles.None;
        }

        /// <summary>
        /// Turns the check off while the window is being dragged, and on again after.
        /// </summary>
        public void EnableTimer(bool bEnable)
        {
            _timer.Enabled = bEnable && _side != AnchorStyles.None;
        }

        /// <summary>
        /// Sees the window's messages first: a hidden window that gets activated (from the
        /// taskbar, the tray or a hot key) comes back at once.
        /// </summary>
        public void AutoHideShowWndProc(ref Message m)
        {
            const int WM_ACTIVATE = 0x0006;
            const int WA_INACTIVE = 0;
            if (m.Msg == WM_ACTIVATE && ((int)(long)m.WParam & 0xFFFF) != WA_INACTIVE && _hidden)
                ShowForm();
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            if (!_form.Visible || _form.WindowState != FormWindowState.Normal)
                return;
            Point p = Control.MousePosition;
            bool over = _form.Bounds.Contains(p);
            if (_hidden)
            {
                if (over)
                    ShowForm();
            }
            else if (!over && Control.MouseButtons == MouseButtons.None)
            {
                HideForm();
            }
        }

        /// <summary>
        /// Where the hidden window goes: all of it past the docked edge but the strip.
        /// </summary>
        internal static Point HiddenLocation(Rectangle bounds, Rectangle workingArea, AnchorStyles side)
        {
            switch (side)
            {
                case AnchorStyles.Left:
                    return new Point(workingArea.Left - bounds.Width + VisibleStrip, bounds.Top);
                case AnchorStyles.Right:
                    return new Point(workingArea.Right - VisibleStrip, bounds.Top);
                case AnchorStyles.Top:
                    return new Point(bounds.Left, workingArea.Top - bounds.Height + VisibleStrip);
                case AnchorStyles.Bottom:
                    return new Point(bounds.Left, workingArea.Bottom - VisibleStrip);
                default:
                    return bounds.Location;
            }
        }

        private void HideForm()
        {
            _shownLocation = _form.Location;
            _hidden = true;
            _form.Location = HiddenLocation(_form.Bounds, Screen.FromControl(_form).WorkingArea, _side);
        }

        private void ShowForm()
        {
            _hidden = false;
            _form.Location = _shownLocation;
        }

        private void _form_Disposed(object sender, EventArgs e)
        {
            Dispose();
        }

        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
