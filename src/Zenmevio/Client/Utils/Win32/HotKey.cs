using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Zenmevio.Client.Utils.Win32
{
    /// <summary>
    /// A system-wide hotkey as the settings store it, in the form of a WM_HOTKEY lParam: the
    /// modifier flags (Alt 1, Ctrl 2, Shift 4, Win 8) in the low word, the key code in the high
    /// word.
    /// </summary>
    public class HotKey
    {
        private const uint MOD_ALT = 0x1;
        private const uint MOD_CONTROL = 0x2;
        private const uint MOD_SHIFT = 0x4;
        private const uint MOD_WIN = 0x8;

        private readonly uint _value;

        public HotKey(uint value)
        {
            _value = value;
        }

        public uint LParam
        {
            get { return _value; }
        }

        public uint Modifiers
        {
            get { return _value & 0xFFFF; }
        }

        public Keys KeyCode
        {
            get { return (Keys)(_value >> 16); }
        }

        /// <summary>
        /// Whether the value names a key.
        /// </summary>
        public bool IsValid
        {
            get { return KeyCode != Keys.None; }
        }

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// Makes the key send WM_HOTKEY with id to the window; false when another program holds
        /// it or the system has no hotkeys.
        /// </summary>
        public bool Register(IntPtr hWnd, int id)
        {
            try
            {
                return RegisterHotKey(hWnd, id, Modifiers, (uint)KeyCode);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool Unregister(IntPtr hWnd, int id)
        {
            try
            {
                return UnregisterHotKey(hWnd, id);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The key as the user reads it, e.g. "Ctrl+Alt+Z".
        /// </summary>
        public override string ToString()
        {
            List<string> parts = new List<string>();
            if ((Modifiers & MOD_CONTROL) != 0)
            {
                parts.Add("Ctrl");
            }
            if ((Modifiers & MOD_SHIFT) != 0)
            {
                parts.Add("Shift");
            }
            if ((Modifiers & MOD_ALT) != 0)
            {
                parts.Add("Alt");
            }
            if ((Modifiers & MOD_WIN) != 0)
            {
                parts.Add("Win");
            }
            parts.Add(KeyCode.ToString());
            return string.Join("+", parts.ToArray());
        }
    }
}
