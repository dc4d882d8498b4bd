/*
 * Static WinForms helpers that attach event handlers to control what a control accepts: digits, a
 * chosen character set, or printable-ASCII passwords. They also keep a control's IME mode forced
 * and measure or cap text with a count of two bytes per non-ASCII character. Other helpers animate
 * windows: they flash a form or fade in an image on GlobalTimer ticks, and shake a form on its own
 * WinForms timer. The remaining methods place dialogs and forms by computing a RECT against the
 * parent or the primary monitor's work area, and pump messages selectively. Most behaviours work
 * by subscribing handlers, so each call adds subscriptions, and most handlers swallow their
 * exceptions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Utils.Win32;
using System.Runtime.InteropServices;
using System.Reflection;
using System.ComponentModel;
using Zenmevio.Utils;

namespace Zenmevio.Client.Utils
{
    public static class ControlHelper
    {
        #region digit only control
        /// <summary>
        /// Goes through SetControlAcceptSpecialChars with the shared _mobileNoChars array. The
        /// first call sorts that array in place, so '+' (43) moves ahead of '0' (48), and later
        /// calls sort an already sorted array.
        /// </summary>
        public static void SetAcceptMobileNoOnly(Control ctrl)
        {
            SetAcceptSpecialCharsOnly(ctrl, _mobileNoChars);
        }

        /// <summary>
        /// Shared by every control set up with SetAcceptMobileNoOnly. Its written order does not
        /// matter once the constructor has sorted it for binary search.
        /// </summary>
        private static char[] _mobileNoChars = new char[] {
            '0','1','2','3','4','5','6','7','8','9','+'
        };

        /// <summary>
        /// Holds the allowed set for one control. The instance is reachable only through the
        /// handlers it subscribes on that control, so it lives as long as those subscriptions.
        /// </summary>
        class SetControlAcceptSpecialChars
        {
            Control _host;
            char[] _specialchars;

            internal SetControlAcceptSpecialChars(Control ctrl, char[] specialchars)
            {
                // Both arguments are required; the exception carries no parameter name.
                if (ctrl == null || specialchars == null)
                {
                    throw new ArgumentNullException();
                }

                _host = ctrl;
                _specialchars = specialchars;

                // BinarySearch in both handlers needs ascending order. The sort works on the
                // caller's array itself, not on a copy.
                Array.Sort(_specialchars);

                // The IME stays disabled: ctrl_ImeModeChanged sets Disable back whenever the mode
                // changes.
                ctrl.ImeMode = ImeMode.Disable;
                ctrl.ImeModeChanged += ctrl_ImeModeChanged;
                ctrl.KeyPress += ctrlAcceptSpecialCharsOnly_KeyPress;
                ctrl.TextChanged += ctrlAcceptSpecialCharsOnly_TextChanged;
            }

            void ctrlAcceptSpecialCharsOnly_KeyPress(object sender, KeyPressEventArgs e)
            {
                try
                {
                    // Characters up to 31 are control codes such as Backspace (8) or Ctrl+V (22)
                    // and always pass. Any other character not found in the sorted set is
                    // swallowed.
                    if (e.KeyChar > 31 && System.Array.BinarySearch<char>(_specialchars, e.KeyChar) < 0)
                    {
                        e.Handled = true;
                    }
                }
                catch { }
            }

            void ctrlAcceptSpecialCharsOnly_KeyDown(object sender, KeyEventArgs e)
            {
                try {
                    if (e.KeyValue <= 105 && e.KeyValue >= 96)
                    { // num lock
                        return;
                    }

                    if (e.KeyValue >= 48 && e.KeyValue <= 57 && !e.Shift)
                    { // 0-9
                        return;
                    }

                    if (e.KeyValue < 48)
                    { // special control chars
                        return;
                    }
                    
                    if (e.Control || e.Alt)
                    {
                        return;
                    }
                    
                    e.SuppressKeyPress = true;
                } catch {}
            }

            void ctrlAcceptSpecialCharsOnly_TextChanged(object sender, EventArgs e)
            {
                try
                {
                    // Catches text that KeyPress never sees, such as a paste. With digits and '+'
                    // allowed, "+86 138-1" becomes "+861381".
                    System.Text.StringBuilder newtext = new System.Text.StringBuilder();
                    String oldtext = ((Control)sender).Text;

                    for (int i = 0; i < oldtext.Length; ++i)
                    {
                        if (System.Array.BinarySearch<char>(_specialchars, oldtext[i]) >= 0)
                        {
                            newtext.Append(oldtext[i]);
                        }
                    }

                    // Writing Text raises TextChanged again. The second pass finds nothing to
                    // strip, so this length check ends the recursion.
                    if (newtext.Length < oldtext.Length)
                    {
                        ((Control)sender).Text = newtext.ToString();
                    }
                }
                catch { }
            }

            
        }

        /// <summary>
        /// The length of text in bytes as the servers count it: two for a non-ASCII (Chinese)
        /// character, one for any other, so a limit of 10 allows 5 Chinese characters.
        /// </summary>
        public static int GetByteCount(string text)
        {
            int count = 0;
            if (text != null)
            {
                foreach (char c in text)
                {
                    // Each UTF-16 unit at or above 0x80 counts 2. So "ab中" gives 1 + 1 + 2 = 4, a
                    // surrogate pair counts 4, and null or empty text gives 0.
                    count += c < 0x80 ? 1 : 2;
                }
            }
            return count;
        }

        /// <summary>
        /// Whether typing keyChar over the box's selection keeps its text within maxBytes.
        /// </summary>
        public static bool CheckKeyPressValid(TextBoxBase box, char keyChar, int maxBytes)
        {
            // The typed key replaces the selection, so the selection is removed before counting.
            // For text "abc" with "b" selected and a Chinese character typed, the rest "ac" is 2
            // bytes, and the total of 4 must not exceed maxBytes.
            string rest = box.Text.Remove(box.SelectionStart, box.SelectionLength);
            return GetByteCount(rest) + GetByteCount(keyChar.ToString()) <= maxBytes;
        }

        /// <summary>
        /// Pastes (Ctrl+V or Shift+Insert) into a focused box only as much of the clipboard
        /// text as keeps the box within maxBytes; true when the paste was handled here.
        /// </summary>
        public static bool ProcessCmdKey(TextBoxBase box, int maxBytes, Keys keyData)
        {
            // Only a focused box and exactly these two key chords are handled. Any other key
            // returns false so the caller's normal processing runs.
            if (!box.Focused || (keyData != (Keys.Control | Keys.V) && keyData != (Keys.Shift | Keys.Insert)))
            {
                return false;
            }
            // With no text on the clipboard the paste is empty. That still replaces the selection
            // with nothing and returns true.
            string paste = Clipboard.ContainsText() ? Clipboard.GetText() : string.Empty;
            // room is what maxBytes leaves once the selection is removed. When it is zero or
            // negative, nothing is pasted.
            int room = maxBytes - GetByteCount(box.Text.Remove(box.SelectionStart, box.SelectionLength));
            int length = 0;
            // Grows the prefix one character at a time while it fits. With room 3 and clipboard
            // "a中b", "a" is 1, "a中" is 3 and "a中b" is 4, so length stops at 2 and "a中" is pasted.
            while (length < paste.Length && GetByteCount(paste.Substring(0, length + 1)) <= room)
            {
                length++;
            }
            box.SelectedText = paste.Substring(0, length);
            return true;
        }

        /// <summary>
        /// Lets the parent show through the window (WS_EX_TRANSPARENT), or stops it.
        /// </summary>
        public static void MakeTransparent(bool transparent, IntPtr handle)
        {
            const int WS_EX_TRANSPARENT = 0x20;
            try
            {
                // Reads the extended style and sets or clears only the 0x20 bit. It then writes
                // the full value back, so the other extended styles are kept.
                int style = (int)NativeMethods.GetWindowLong(handle, WindowLongIndex.GWL_EXSTYLE);
                style = transparent ? style | WS_EX_TRANSPARENT : style & ~WS_EX_TRANSPARENT;
                NativeMethods.SetWindowLong(handle, WindowLongIndex.GWL_EXSTYLE, new IntPtr(style));
            }
            catch (Exception)
            {
                // No native window styles here (no user32): the box stays as it is.
            }
        }

        /// <summary>
        /// The new object's reference is dropped; the handlers it subscribes on ctrl keep it alive.
        /// A second call on the same control adds a second set of handlers.
        /// </summary>
        public static void SetAcceptSpecialCharsOnly(Control ctrl, char[] szSpecial)
        {
            new SetControlAcceptSpecialChars(ctrl, szSpecial);
        }

        public static void SetAcceptDigitOnly(Control ctrl)
        {
            SetAcceptDigitOnly(ctrl, true);
        }

        public static void SetAcceptDigitOnly(Control ctrl, bool value)
        {
            if (value)
            {
                // Each true call subscribes the three handlers again, so repeated calls stack
                // duplicates. The false branch removes one KeyPress and one TextChanged
                // subscription, but leaves ImeMode at Disable with ctrl_ImeModeChanged still
                // attached.
                ctrl.ImeMode = ImeMode.Disable;
                ctrl.ImeModeChanged += ctrl_ImeModeChanged;
                ctrl.KeyPress += ctrlAcceptDigitOnly_KeyPress;
                ctrl.TextChanged += ctrlAcceptDigitOnly_TextChanged;
            }
            else
            {
                ctrl.KeyPress -= ctrlAcceptDigitOnly_KeyPress;
                ctrl.TextChanged -= ctrlAcceptDigitOnly_TextChanged;
            }
        }

        /// <summary>
        /// Shared by the digit-only and special-character setups. Any change of ImeMode is
        /// immediately turned back to Disable.
        /// </summary>
        static void ctrl_ImeModeChanged(object sender, EventArgs e)
        {
            ((Control)sender).ImeMode = ImeMode.Disable;
        }

        static void ctrlAcceptDigitOnly_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                int key = e.KeyChar;
                // Characters above '9' (57), and anything typed while Shift is held (high bit
                // 0x8000 of GetKeyState), go to the check below. Characters up to 57 without Shift
                // pass here, including control codes, space and '+', and are left to the
                // TextChanged filter.
                if (key > 57 || (NativeMethods.GetKeyState((int)Keys.ShiftKey) & 0x8000) != 0)
                {
                    // 65296 to 65305 are the fullwidth digits, and subtracting 65248 maps them to
                    // ASCII. For example, 65296 - 65248 = 48, which is '0'.
                    if (key >= 65296 && key <= 65305)
                    {
                        e.KeyChar = (char)(key - 65248);
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Subscribed by the sign-in id box, which filters keys before KeyPress.
        /// </summary>
        public static void ctrlAcceptDigitOnly_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Keys.NumPad0 to Keys.NumPad9 have the values 96 to 105.
                if (e.KeyValue <= 105 && e.KeyValue >= 96)
                { // num lock
                    return;
                }

                if (e.KeyValue >= 48 && e.KeyValue <= 57 && !e.Shift)
                { // 0-9
                    return;
                }

                // Covers keys such as Back (8), Tab (9), Enter (13), the arrows (37 to 40) and
                // Delete (46), which keep working.
                if (e.KeyValue < 48)
                { // special control chars
                    return;
                }

                // Ctrl and Alt chords pass, so shortcuts such as Ctrl+C and Ctrl+V stay available.
                if (e.Control || e.Alt)
                {
                    return;
                }

                // Setting SuppressKeyPress also sets Handled, so the key never reaches KeyPress or
                // the control.
                e.SuppressKeyPress = true;
            }
            catch { }
        }

        static void ctrlAcceptDigitOnly_TextChanged(object sender, EventArgs e)
        {
            try
            {
                System.Text.StringBuilder newtext = new System.Text.StringBuilder();
                String oldtext = ((Control)sender).Text;

                for (int i = 0; i < oldtext.Length; ++i)
                {
                    // Char.IsDigit accepts any Unicode decimal digit. So pasted fullwidth digits
                    // survive here, even though KeyPress converts typed ones.
                    if (Char.IsDigit(oldtext[i]))
                    {
                        newtext.Append(oldtext[i]);
                    }
                }

                // The same recursion guard: the assignment raises TextChanged once more, and that
                // pass changes nothing.
                if (newtext.Length < oldtext.Length)
                {
                    ((Control)sender).Text = newtext.ToString();
                }
            }
            catch { }
        }

        #endregion

        #region password control
        public static void SetAcceptPasswordChar(Control ctrl)
        {
            SetAcceptPasswordChar(ctrl, true);
        }

        public static void SetAcceptPasswordChar(Control ctrl, bool value)
        {
            if (value)
            {
                // The IME is forced off through ForceControlImeDisable, which also unhooks its
                // handler on dispose. Only KeyPress filtering is attached here, so pasted text is
                // not filtered.
                ForceControlImeDisable(ctrl, true);
                ctrl.KeyPress += ctrlAcceptPasswordChar_KeyPress;
            }
            else
            {
                ForceControlImeDisable(ctrl, false);
                ctrl.KeyPress -= ctrlAcceptPasswordChar_KeyPress;
            }
        }

        public static bool IsPasswordChar(char ch)
        {
            int n = ch;
            // Accepts printable ASCII from '!' (33) to '~' (126). Space (32) and DEL (127) are
            // rejected.
            return n >= 33 && n < 127;
        }

        public static bool IsValidPassword(string pass)
        {
            // Length must be 6 to 16 inclusive and is checked before the characters. pass must not
            // be null.
            if (pass.Length < 6 || pass.Length > 16)
            {
                return false;
            }

            foreach (char ch in pass)
            {
                if (!IsPasswordChar(ch))
                {
                    return false;
                }
            }

            return true;
        }

        static void ctrlAcceptPasswordChar_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Control codes up to 27 pass, such as Ctrl+C (3), Backspace (8), Ctrl+V (22) and
                // Escape (27). Codes 28 to 31, space and every non-ASCII character are swallowed.
                if (!IsPasswordChar(e.KeyChar) && e.KeyChar > 27)
                {
                    e.Handled = true;
                }
            }
            catch { }
        }

        static void ctrlAcceptPasswordChar_TextChanged(object sender, EventArgs e)
        {
            try
            {
                System.Text.StringBuilder newtext = new System.Text.StringBuilder();
                String oldtext = ((Control)sender).Text;

                for (int i = 0; i < oldtext.Length; ++i)
                {
                    if (IsPasswordChar(oldtext[i]))
                    {
                        newtext.Append(oldtext[i]);
                    }
                }

                if (newtext.Length < oldtext.Length)
                {
                    ((Control)sender).Text = newtext.ToString();
                }
            }
            catch { }
        }
        #endregion

        #region ime hangul control
        public static void ForceControlImeHangul(Control ctrl)
        {
            ForceControlImeHangul(ctrl, true);
        }

        public static void ForceControlImeHangul(Control ctrl, bool value)
        {
            if (value)
            {
                // Each true call adds one more GotFocus handler. Control_Disposed removes the
                // handler when the control is disposed.
                ctrl.GotFocus += ForceControlImeHangul_GotFocus;
                ctrl.Disposed += Control_Disposed;
            }
            else
            {
                ctrl.GotFocus -= ForceControlImeHangul_GotFocus;
            }
        }

        static void ForceControlImeHangul_GotFocus(object sender, EventArgs e)
        {
            TryForceControlImeHangul((Control)sender);
        }

        static void Control_Disposed(object sender, EventArgs e)
        {
            ((Control)sender).GotFocus -= ForceControlImeHangul_GotFocus;
        }

        public static void TryForceControlImeHangul(Control ctrl)
        {
            try
            {
                // Goes through Off before Hangul on every focus. A failure of either assignment is
                // swallowed, so focus handling is unaffected.
                ctrl.ImeMode = ImeMode.Off;
                ctrl.ImeMode = ImeMode.Hangul;
            }
            catch { }
        }

        public static void ForceControlImeDisable(Control ctrl)
        {
            ForceControlImeDisable(ctrl, true);
        }

        public static void ForceControlImeDisable(Control ctrl, bool disabled)
        {
            if (disabled)
            {
                // Disable is set at once and then kept by the ImeModeChanged handler. The Disposed
                // subscription detaches that handler when the control goes away.
                ctrl.ImeMode = ImeMode.Disable;
                ctrl.ImeModeChanged += ForceControlImeDisable_ImeModeChanged;
                ctrl.Disposed += ForceControlImeDisable_Disposed;    
            }
            else
            {
                // Turning off hands the mode back to NoControl and removes one ImeModeChanged
                // subscription. The Disposed handler stays attached.
                ctrl.ImeMode = ImeMode.NoControl;
                ctrl.ImeModeChanged -= ForceControlImeDisable_ImeModeChanged;
            }
        }

        static void ForceControlImeDisable_Disposed(object sender, EventArgs e)
        {
            ((Control)sender).ImeModeChanged -= ForceControlImeDisable_ImeModeChanged;
        }

        static void ForceControlImeDisable_ImeModeChanged(object sender, EventArgs e)
        {
            ((Control)sender).ImeMode = ImeMode.Disable;
        }

        #endregion

        #region flashing window
        /// <summary>
        /// A non-positive interval becomes 15 in FlashWindowHelper. A non-positive totalSeconds
        /// keeps the flashing going until the form is activated or a flash call throws.
        /// </summary>
        public static void FlashWindow(Form flashForm, int interval, int totalSeconds)
        {
            new FlashWindowHelper(flashForm, interval, totalSeconds).Start();
        }

        public static void FlashWindow(Form flashForm, int totalSeconds)
        {
            new FlashWindowHelper(flashForm, 15, totalSeconds).Start();
        }

        public static void FlashWindow(Form flashForm)
        {
            // Defaults: interval 15 and ten seconds.
            new FlashWindowHelper(flashForm, 15, 10).Start();
        }

        /// <summary>
        /// Start records the time, flashes once and registers Flash with GlobalTimer. Each tick
        /// flashes again until the time runs out, a call throws or the form is activated;
        /// FinishFlash then unregisters it.
        /// </summary>
        class FlashWindowHelper
        {
            System.DateTime _start;
            int _interval;
            int _totalSeconds;
            Form _flashForm;

            public FlashWindowHelper(Form flashForm, int interval, int totalSeconds)
            {
                _flashForm = flashForm;
                _interval = interval <= 0 ? 15 : interval;
                _totalSeconds = totalSeconds;
            }

            private void Flash(object sender, EventArgs e)
            {
                try
                {
                    NativeMethods.FlashWindow(_flashForm.Handle.ToInt32(), 1);
                    if (_totalSeconds > 0)
                    {
                        // With totalSeconds 10, flashing stops on the first tick that comes more
                        // than ten seconds after Start. The flash for that tick has already been
                        // sent.
                        if (System.DateTime.Now.Subtract(_start).TotalSeconds > _totalSeconds)
                        {
                            FinishFlash();
                        }
                    }
                }
                catch
                {
                    // Any exception ends the flashing, so a failing call is not repeated on each
                    // tick.
                    FinishFlash();
                }
            }

            private void FinishFlash()
            {
                try
                {
                    // The guard lets FinishFlash run from both the Activated handler and a Flash
                    // tick.
                    if (GlobalTimer.IsHandlerRegistered(Flash))
                    {
                        GlobalTimer.Unregister(Flash);
                    }
                }
                catch { }
            }

            public void Start()
            {
                // The start time is set before the timer is registered, so every tick measures
                // elapsed time from this call.
                _start = System.DateTime.Now;
                NativeMethods.FlashWindow(_flashForm.Handle.ToInt32(), 1);
                GlobalTimer.Register(Flash, _flashForm, _interval);
                _flashForm.Activated += new EventHandler(_flashForm_Activated);
            }

            void _flashForm_Activated(object sender, EventArgs e)
            {
                FinishFlash();
            }
        }
        #endregion

        /// <summary>
        /// Fades pic into the host's public Image property, which it finds by reflection. The
        /// instance is reachable only through the handlers it registers.
        /// </summary>
        class FadeinImageHelper
        {
            object _host;
            Image _pic;
            PropertyInfo _piImage;
            float _percent;

            public FadeinImageHelper(object host, Image pic)
            {
                _host = host;
                _pic = pic;
                _percent = 0;
                _piImage = host.GetType().GetProperty("Image");

                // A host with no Image property, or one already showing pic, gets no fade, and
                // nothing is registered.
                if (_piImage == null) { return; }

                Image oldImage = _piImage.GetValue(_host, null) as Image;
                if (Object.Equals(oldImage, pic)) { return; }

                // When the host is a component, disposing it unregisters the tick so the fade
                // stops touching that host.
                if (host is IComponent)
                {
                    ((IComponent)host).Disposed += FadeinImageHelper_Disposed;
                }
                GlobalTimer.Register(FadeinImage_Tick);
            }

            void FadeinImageHelper_Disposed(object sender, EventArgs e)
            {
                GlobalTimer.Unregister(FadeinImage_Tick);
            }

            public void FadeinImage_Tick(object sender, EventArgs e)
            {
                try
                {
                    // Opacity rises by 0.2 per tick, so the full image is reached after about five
                    // ticks.
                    _percent += 0.2f;
                    _piImage.SetValue(_host, ImageHelper.TryGetTransparentImage(_pic, _percent), null);
                }
                catch
                {
                    // A failed step jumps straight to the end, so the tick is unregistered below.
                    _percent = 1;
                }

                if (_percent >= 1)
                {
                    GlobalTimer.Unregister(FadeinImage_Tick);
                }
            }
        }

        public static void FadeinImage(object host, Image pic)
        {
            // The helper is not kept. A second call on the same host starts another fade alongside
            // the first.
            new FadeinImageHelper(host, pic);
        }

        public static void SetDoubleBuffered(Control ctrl)
        {
            if (ctrl == null) { return; }

            // DoubleBuffered is protected on Control, so it is reached through reflection with
            // NonPublic and Instance. A null ctrl or a property that is not found leaves the
            // control unchanged.
            PropertyInfo pi = typeof(Control).GetProperty("DoubleBuffered",
                BindingFlags.SetProperty
                | BindingFlags.NonPublic
                | BindingFlags.Instance);
            if (pi != null)
            {
                pi.SetValue(ctrl, true, null);
            }
        }

        public static Form LookupOwnedForm(Control ctrl)
        {
            Form form = null;
            // Walks up Parent starting from ctrl itself and returns the first Form, or null when
            // ctrl is null or no ancestor is a Form. A top-level form returns itself.
            while (ctrl != null)
            {
                if (ctrl is Form)
                {
                    form = (Form)ctrl;
                    break;
                }
                ctrl = ctrl.Parent;
            }
            return form;
        }

        /// <summary>
        /// Pumps pending messages and dispatches paint messages, plus any message for direct
        /// children of hwnd or for windows whose root owner differs from hwnd's. Other messages
        /// in hwnd's owner tree are dequeued and dropped.
        /// </summary>
        public static void DoEventsExceptWnd(IntPtr hwnd)
        {
            // The root owner of hwnd decides which queued messages belong to its window tree.
            IntPtr hwndowner = NativeMethods.GetAncestor(hwnd, NativeMethods.GA_ROOTOWNER);
            MSG msg = new MSG();
            // Peeking with flags 0 only tests whether any message is waiting; the loop ends once
            // the queue is empty.
            while (NativeMethods.PeekMessage(ref msg, IntPtr.Zero, 0, 0, 0))
            {
                // WM_PAINT (0x000F) is removed with PM_REMOVE (1) and dispatched so the invalid
                // region is validated instead of regenerating the message.
                if (NativeMethods.PeekMessage(ref msg, IntPtr.Zero, DrawHelper.WM_PAINT, DrawHelper.WM_PAINT, 1))
                {
                    NativeMethods.DispatchMessage(ref msg);
                    continue;
                }
                // GetMessage removes the next message. For WM_QUIT it returns false, so that
                // message is removed without being dispatched.
                if (NativeMethods.GetMessage(ref msg, IntPtr.Zero, 0, 0))
                {
                    IntPtr hwndMsg = NativeMethods.GetAncestor(msg.hwnd, NativeMethods.GA_PARENT);
                    IntPtr hwndMsgOwner = NativeMethods.GetAncestor(msg.hwnd, NativeMethods.GA_ROOTOWNER);
                    // hwnd == hwndMsg lets through messages for hwnd's direct children. Messages
                    // for hwnd itself, or for other windows in the same owner tree, are dropped.
                    if (hwnd == hwndMsg || hwndowner != hwndMsgOwner)
                    {
                        NativeMethods.TranslateMessage(ref msg);
                        NativeMethods.DispatchMessage(ref msg);
                    }
                }
            }
        }
        
        /// <summary>
        /// As ShowDialogCenterOnParent with doDispose: the form is disposed once closed.
        /// </summary>
        public static DialogResult ShowDialogCenterOnParent(this Form form, IWin32Window parent)
        {
            return ShowDialogCenterOnParent(form, parent, true);
        }

        public static DialogResult ShowDialogCenterOnParent(Form form, IWin32Window parent, bool doDispose)
        {
            try
            {
                // A parent that is not a Control gives a null ownerForm. The dialog is then
                // centred on screen and shown with a null owner.
                Control parentControl = parent as Control;
                Form ownerForm = ControlHelper.LookupOwnedForm(parentControl);
                // The dialog is centred on the owner only when the owner's window exists, is
                // visible and is not minimized.
                if (ownerForm != null
                    && ownerForm.IsHandleCreated
                    && ownerForm.Visible
                    && ownerForm.WindowState != FormWindowState.Minimized
                    )
                {
                    form.StartPosition = FormStartPosition.CenterParent;
                }
                else
                {
                    form.StartPosition = FormStartPosition.CenterScreen;
                }

                // TopMost is copied only from a topmost owner, so a TopMost already set on form is
                // never cleared here.
                if (ownerForm != null && ownerForm.TopMost)
                {
                    form.TopMost = ownerForm.TopMost;
                }

                return form.ShowDialog(ownerForm);
            }
            finally
            {
                // Disposal sits in finally, so the form is disposed even when ShowDialog throws.
                // With doDispose false, the caller keeps ownership of the form.
                if (doDispose)
                {
                    form.Dispose();
                }
            }
        }

        public static void ShowFormCenterOnParent(Form form, IWin32Window parent)
        {
            // An already visible form is only brought forward and activated, not moved.
            if (form.Visible)
            {
                form.BringToFront();
                form.Activate();
                return;
            }

            // Starts from a rectangle at the origin with the form's size; only the size matters to
            // the centring calls.
            RECT rtWnd = new RECT();

            rtWnd.Right = rtWnd.Left + form.Width;
            rtWnd.Bottom = rtWnd.Top + form.Height;

            RECT rtParent;
            Form ownerForm = ControlHelper.LookupOwnedForm(parent as Control);
            // Centring uses parent's own window rectangle, which may be a child control inside
            // ownerForm. If GetWindowRect fails, the form is centred on the work area instead.
            if (ownerForm != null
                && ownerForm.IsHandleCreated
                && ownerForm.Visible
                && ownerForm.WindowState != FormWindowState.Minimized
                && NativeMethods.GetWindowRect(parent.Handle, out rtParent))
            {
                ControlHelper.MakeWindowRectCenterOnParent(ref rtWnd, rtParent);
            }
            else
            {
                ControlHelper.MakeWindowRectCenterOnScreen(ref rtWnd);
            }

            // A Manual start position keeps Show from replacing the computed location. SetBounds
            // with Location changes only Left and Top.
            form.StartPosition = FormStartPosition.Manual;
            form.SetBounds(rtWnd.Left, rtWnd.Top, 0, 0, BoundsSpecified.Location);

            if (ownerForm != null && ownerForm.TopMost)
            {
                form.TopMost = ownerForm.TopMost;
            }

            // A form hidden from the taskbar is shown owned by parent; a form on the taskbar is
            // shown unowned.
            if (!form.ShowInTaskbar)
            {
                form.Show(parent);
            }
            else
            {
                form.Show();
            }
        }
        
        public static bool RepositionFormOnScreenSizeChanged(Form form)
        {
            try
            {
                // Reading Handle creates the window if it does not exist yet. Any exception along
                // the way returns false.
                IntPtr handle = form.Handle;
                RECT rtf;

                if (!NativeMethods.GetWindowRect(handle, out rtf))
                    return false;

                // Bounds are written back only when the rectangle was adjusted, and the return
                // value says whether it was.
                bool ret = ControlHelper.MakeWindowRectValid(ref rtf);
                if (ret)
                {
                    form.SetBounds(rtf.Left, rtf.Top, rtf.Width, rtf.Height, BoundsSpecified.All);
                }

                return ret;
            }
            catch
            {
                return false;
            }
        }
        
        public static bool MakeWindowRectValid(ref RECT rtWnd)
        {
            bool changed = false;
            try
            {
                // The work area is read into an unmanaged buffer and copied out. SPI_GETWORKAREA
                // describes the primary monitor's work area, without the taskbar.
                IntPtr hwa = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RECT)));
                if (!NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETWORKAREA, 0, hwa, 0))
                {
                    Marshal.FreeHGlobal(hwa);
                    return false;
                }

                RECT rtWorkArea = (RECT)Marshal.PtrToStructure(hwa, typeof(RECT));
                Marshal.FreeHGlobal(hwa);

                int wndWidth = rtWnd.Width;
                int wndHeight = rtWnd.Height;

                // Each axis has three exclusive cases: a window too large is cut to the work area,
                // one past the right edge slides left keeping its width, and one past the left
                // edge slides right. Example: a work area from 0 to 1920 and a window from 1800 to
                // 2100 give 1620 to 1920.
                if (rtWnd.Width > rtWorkArea.Width)
                {
                    rtWnd.Left = rtWorkArea.Left;
                    rtWnd.Right = rtWorkArea.Right;
                    changed = true;
                }
                else if (rtWnd.Right > rtWorkArea.Right)
                {
                    rtWnd.Right = rtWorkArea.Right;
                    rtWnd.Left = rtWnd.Right - wndWidth;
                    changed = true;
                }
                else if (rtWnd.Left < rtWorkArea.Left)
                {
                    rtWnd.Left = rtWorkArea.Left;
                    rtWnd.Right = rtWnd.Left + wndWidth;
                    changed = true;
                }

                // The same rules apply vertically. With a work area from 0 to 1040, a window from
                // -50 to 250 moves to 0 to 300.
                if (rtWnd.Height > rtWorkArea.Height)
                {
                    rtWnd.Top = rtWorkArea.Top;
                    rtWnd.Bottom = rtWorkArea.Bottom;
                    changed = true;
                }
                else if (rtWnd.Bottom > rtWorkArea.Bottom)
                {
                    rtWnd.Bottom = rtWorkArea.Bottom;
                    rtWnd.Top = rtWnd.Bottom - wndHeight;
                    changed = true;
                }
                else if (rtWnd.Top < rtWorkArea.Top)
                {
                    rtWnd.Top = rtWorkArea.Top;
                    rtWnd.Bottom = rtWnd.Top + wndHeight;
                    changed = true;
                }
            }
            catch { }
            // false means nothing moved, or the work area could not be read.
            return changed;
        }

        /// <summary>
        /// Gives the same rectangle as MakeWindowRectValid. The shifted edge here is computed from
        /// the work-area edge, which is the value the other method has just assigned.
        /// </summary>
        public static bool MakeWindowRectAllVisible(ref RECT rtWnd)
        {
            bool changed = false;
            try
            {
                IntPtr hwa = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RECT)));
                if (!NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETWORKAREA, 0, hwa, 0))
                {
                    Marshal.FreeHGlobal(hwa);
                    return false;
                }

                RECT rtWorkArea = (RECT)Marshal.PtrToStructure(hwa, typeof(RECT));
                Marshal.FreeHGlobal(hwa);

                int wndWidth = rtWnd.Width;
                int wndHeight = rtWnd.Height;

                if (rtWnd.Width > rtWorkArea.Width)
                {
                    rtWnd.Left = rtWorkArea.Left;
                    rtWnd.Right = rtWorkArea.Right;
                    changed = true;
                }
                else if (rtWnd.Right > rtWorkArea.Right)
                {
                    rtWnd.Right = rtWorkArea.Right;
                    rtWnd.Left = rtWorkArea.Right - wndWidth;
                    changed = true;
                }
                else if (rtWnd.Left < rtWorkArea.Left)
                {
                    rtWnd.Left = rtWorkArea.Left;
                    rtWnd.Right = rtWorkArea.Left + wndWidth;
                    changed = true;
                }

                if (rtWnd.Height > rtWorkArea.Height)
                {
                    rtWnd.Top = rtWorkArea.Top;
                    rtWnd.Bottom = rtWorkArea.Bottom;
                    changed = true;
                }
                else if (rtWnd.Bottom > rtWorkArea.Bottom)
                {
                    rtWnd.Bottom = rtWorkArea.Bottom;
                    rtWnd.Top = rtWorkArea.Bottom - wndHeight;
                    changed = true;
                }
                else if (rtWnd.Top < rtWorkArea.Top)
                {
                    rtWnd.Top = rtWorkArea.Top;
                    rtWnd.Bottom = rtWorkArea.Top + wndHeight;
                    changed = true;
                }
            }
            catch { }
            return changed;
        }

        public static bool MakeWindowRectCenterOnScreen(ref RECT rtWnd)
        {
            // Passes RECT.Empty as the parent. MakeWindowRectCenterOnParent centres on the work
            // area when that rectangle has zero width and height.
            return MakeWindowRectCenterOnParent(ref rtWnd, RECT.Empty);
        }

        public static bool MakeWindowRectCenterOnParent(ref RECT rtWnd, RECT rtParent)
        {
            bool changed = false;
            try
            {
                IntPtr hwa = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RECT)));
                if (!NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETWORKAREA, 0, hwa, 0))
                {
                    Marshal.FreeHGlobal(hwa);
                    return false;
                }

                RECT rtWorkArea = (RECT)Marshal.PtrToStructure(hwa, typeof(RECT));
                Marshal.FreeHGlobal(hwa);

                int wndWidth = rtWnd.Width;
                int wndHeight = rtWnd.Height;

                int dx = 0, dy = 0;
                // With a parent, the window is centred on it and then clamped between 0 and the
                // work area's width and height, measured from the origin rather than from the work
                // area's left and top. Example: a parent at left 100 and 800 wide, with a window
                // 400 wide, gives dx = 100 + (800 - 400) / 2 = 300.
                if (rtParent.Width != 0 || rtParent.Height != 0)
                {
                    dx = rtParent.Left + (rtParent.Width - wndWidth) / 2;
                    dy = rtParent.Top + (rtParent.Height - wndHeight) / 2;
                    if (dx < 0)
                    {
                        dx = 0;
                    }
                    else if (dx + wndWidth > rtWorkArea.Width)
                    {
                        // Example: with a work area 1920 wide, a 400-wide window at dx 1700 is
                        // pulled back to 1520.
                        dx = rtWorkArea.Width - wndWidth;
                    }

                    if (dy < 0)
                    {
                        dy = 0;
                    }
                    else if (dy + wndHeight > rtWorkArea.Height)
                    {
                        dy = rtWorkArea.Height - wndHeight;
                    }
                }
                else
                {
                    // Example: a work area of 1920 by 1040 and a window of 400 by 300 give (760,
                    // 370). A window larger than the work area gets negative coordinates.
                    dx = (rtWorkArea.Width - wndWidth) / 2;
                    dy = (rtWorkArea.Height - wndHeight) / 2;
                }

                // Only Left and Top are compared and the size is kept, so changed is false when
                // the window already sits there.
                changed = (dx != rtWnd.Left || dy != rtWnd.Top);

                if (changed)
                {
                    rtWnd.Left = dx;
                    rtWnd.Right = dx + wndWidth;
                    rtWnd.Top = dy;
                    rtWnd.Bottom = dy + wndHeight;
                }
            }
            catch { }
            return changed;
        }

        #region nudge window
        /// <summary>
        /// Shakes a form: each tick alternates between a random offset and putting the form back.
        /// When the total time has passed, it restores the window and disposes the timer.
        /// </summary>
        class NudgeWindowHelper
        {
            System.Windows.Forms.Timer _timer;
            Form _form;
            bool _moved;
            Point _initLocation;
            int _initTickCount;
            /// <summary>
            /// Defaults: a tick every 30 ms for 2000 ms, with offsets below _range pixels.
            /// </summary>
            int _interval = 30;
            int _totalmillisecond = 2000;
            int _range = 10;

            public NudgeWindowHelper(Form form)
            {
                _form = form;
                // The rest position is captured when the helper is built, not when the shaking
                // starts.
                _initLocation = form.Location;
            }

            public NudgeWindowHelper(Form form, int interval, int totalmillisecond)
                : this(form)
            {
                _interval = interval;
                _totalmillisecond = totalmillisecond;
            }

            void timer_Tick(object sender, EventArgs e)
            {
                try
                {
                    // The difference of two TickCount values still gives the elapsed milliseconds
                    // across a TickCount wrap, because int arithmetic is unchecked by default.
                    if (System.Environment.TickCount - _initTickCount >= _totalmillisecond)
                    {
                        _timer.Stop();
                        _timer.Dispose();

                        RestoreWindow();
                        return;
                    }
                    else
                    {
                        if (_moved)
                        {
                            RestoreWindow();
                            _moved = false;
                        }
                        else
                        {
                            // Each axis moves by rand.Next(_range), which is 0 to 9 with the
                            // default range, in a random direction. So offsets run from -9 to 9
                            // pixels from the current location.
                            Random rand = new Random();
                            int left = _form.Location.X;
                            int top = _form.Location.Y;

                            if (rand.Next(2) == 1)
                            {
                                left += rand.Next(_range);
                            }
                            else
                            {
                                left -= rand.Next(_range);
                            }

                            if (rand.Next(2) == 1)
                            {
                                top += rand.Next(_range);
                            }
                            else
                            {
                                top -= rand.Next(_range);
                            }

                            NativeMethods.MoveWindow(_form.Handle,
                                left,
                                top,
                                _form.Width,
                                _form.Height,
                                true);
                            // Marks the next tick to restore, so the form alternates between a
                            // displaced position and its rest position.
                            _moved = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failing tick is logged and stops the shaking without restoring the form.
                    ClientLogger.WriteException(ex);
                    _timer.Stop();
                    _timer.Dispose();
                }
            }

            private void RestoreWindow()
            {
                // A maximized form is moved to a fixed position. Other forms return to the
                // location captured in the constructor.
                if (_form.WindowState == FormWindowState.Maximized)
                {
                    NativeMethods.MoveWindow(_form.Handle,
                                        -4,
                                        -4,
                                        _form.Width,
                                        _form.Height,
                                        true);
                }
                else
                {
                    _form.Location = _initLocation;
                }
            }

            public void NudgeWindow()
            {
                // The timer is created lazily. Each NudgeWindow call on the same helper adds
                // another Tick subscription and restarts the time window; the static entry points
                // build a new helper every time.
                if (_timer == null)
                {
                    _timer = new System.Windows.Forms.Timer();
                }

                _timer.Interval = _interval;
                _timer.Tick += timer_Tick;
                _initTickCount = System.Environment.TickCount;
                _timer.Start();
            }
        }

        public static void NudgeWindow(Form form)
        {
            new NudgeWindowHelper(form).NudgeWindow();
        }

        public static void NudgeWindow(Form form, int interval, int totalmillisecond)
        {
            new NudgeWindowHelper(form, interval, totalmillisecond).NudgeWindow();
        }
        #endregion
    }
}
