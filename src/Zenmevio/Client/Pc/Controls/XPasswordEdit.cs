using System;
using System.Text;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// The password box of the sign-in screen. What the user types never leaves it in plain
    /// text: Text gives DoEncrypt(UserID, UTF-8 bytes of the typed password), TempText the same
    /// without the user id. A value set from code (a saved password digest) is shown as a row of
    /// password characters and given back unchanged while AutoInputed is true; the first key the
    /// user presses clears it, showing ModifyPasswordTip.
    /// </summary>
    public class XPasswordEdit : XTextBox
    {
        private const int AutoInputedLength = 10;

        private string _stored = string.Empty;
        private bool _autoInputed;
        private bool _settingText;
        private ToolTip _modifyTip;

        public XPasswordEdit()
        {
            UseSystemPasswordChar = true;
        }

        /// <summary>
        /// Digest of the typed password: (user id, UTF-8 bytes) to text, as User.HashPasswordV4.
        /// </summary>
        public Func<string, byte[], string> DoEncrypt { get; set; }

        /// <summary>
        /// Internal id of the account the password is for; empty when not known.
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// Set by the caller after it fills in a saved V3 password; any new Text clears it.
        /// </summary>
        public bool IsPasswordV3 { get; set; }

        /// <summary>
        /// Shown when the user starts typing over a filled-in password.
        /// </summary>
        public string ModifyPasswordTip { get; set; }

        /// <summary>
        /// True while the box holds a value set from code rather than typed.
        /// </summary>
        public bool AutoInputed
        {
            get { return _autoInputed; }
        }

        public override string Text
        {
            get
            {
                if (_autoInputed)
                    return _stored;
                return Encrypt(UserID);
            }
            set
            {
                _stored = value ?? string.Empty;
                _autoInputed = _stored.Length > 0;
                IsPasswordV3 = false;
                _settingText = true;
                try
                {
                    base.Text = _autoInputed ? new string('*', AutoInputedLength) : string.Empty;
                }
                finally
                {
                    _settingText = false;
                }
            }
        }

        /// <summary>
        /// The typed password's digest without the user id (the temporary password), or the
        /// filled-in value.
        /// </summary>
        public string TempText
        {
            get
            {
                if (_autoInputed)
                    return _stored;
                return Encrypt(string.Empty);
            }
        }

        private string Encrypt(string userId)
        {
            string plain = base.Text;
            if (plain.Length == 0 || DoEncrypt == null)
                return plain;
            return DoEncrypt(userId, Encoding.UTF8.GetBytes(plain));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (_autoInputed && (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete))
                DropAutoInputed();
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (_autoInputed && !char.IsControl(e.KeyChar))
                DropAutoInputed();
            base.OnKeyPress(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // A paste or any other change the user makes to the filled-in value starts over.
            if (_autoInputed && !_settingText && base.Text.Length != AutoInputedLength)
            {
                _autoInputed = false;
                _stored = string.Empty;
                IsPasswordV3 = false;
            }
            base.OnTextChanged(e);
        }

        private void DropAutoInputed()
        {
            Text = string.Empty;
            if (!string.IsNullOrEmpty(ModifyPasswordTip) && IsHandleCreated)
            {
                if (_modifyTip == null)
                    _modifyTip = new ToolTip();
                _modifyTip.Show(ModifyPasswordTip, this, 0, Height, 3000);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _modifyTip != null)
                _modifyTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
