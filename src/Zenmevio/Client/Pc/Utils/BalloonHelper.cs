using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Utils
{
    /// <summary>
    /// Shows a balloon tip (ToolTip in balloon style) pointing at a control, e.g. at an input box whose
    /// value was refused. A balloon closes by itself after its duration; RemoveAll closes the open ones.
    /// </summary>
    public static class BalloonHelper
    {
        private const int DefaultDuration = 3000;
        private static readonly List<ToolTip> _openTips = new List<ToolTip>();

        public static void ShowBallon(Control ctrl, string text)
        {
            ShowBallon(ctrl, text, string.Empty, ToolTipIcon.None, DefaultDuration);
        }

        public static void ShowBallon(Control ctrl, string text, int duration)
        {
            ShowBallon(ctrl, text, string.Empty, ToolTipIcon.None, duration);
        }

        public static void ShowBallon(Control ctrl, string text, string title, int duration)
        {
            ShowBallon(ctrl, text, title, ToolTipIcon.Info, duration);
        }

        public static void ShowBallon(Control ctrl, string text, string title, ToolTipIcon icon, int duration)
        {
            ShowBallon(ctrl, text, title, icon, new Point(ctrl == null ? 0 : ctrl.Width / 2, ctrl == null ? 0 : ctrl.Height / 2), duration);
        }

        public static void ShowBallon(Control ctrl, string text, string title, ToolTipIcon icon, Point offset, int duration)
        {
            // A control that is not on screen has nothing for a balloon to point at.
            if (ctrl == null || ctrl.IsDisposed || !ctrl.IsHandleCreated || !ctrl.Visible)
            {
                return;
            }
            RemoveAll();
            ToolTip tip = new ToolTip();
            tip.IsBalloon = true;
            tip.ToolTipTitle = title ?? string.Empty;
            tip.ToolTipIcon = string.IsNullOrEmpty(title) ? ToolTipIcon.None : icon;
            _openTips.Add(tip);
            ctrl.Disposed += delegate { Remove(tip); };
            if (duration <= 0)
            {
                duration = DefaultDuration;
            }
            // Show once to position the balloon, then again at the offset: the first balloon of a
            // ToolTip otherwise points at the mouse instead of the control.
            tip.Show(string.Empty, ctrl, 0);
            tip.Show(text ?? string.Empty, ctrl, offset.X, offset.Y, duration);
        }

        public static void ShowInputErrorBallon(Control ctrl, string text)
        {
            ShowInputErrorBallon(ctrl, text, Zenmevio.Client.Resource.StringTable.Options.TitleInvalidInput, DefaultDuration);
        }

        public static void ShowInputErrorBallon(Control ctrl, string text, string title)
        {
            ShowInputErrorBallon(ctrl, text, title, DefaultDuration);
        }

        /// <summary>
        /// An input error: the balloon has the error icon and the control gets the focus back.
        /// </summary>
        public static void ShowInputErrorBallon(Control ctrl, string text, string title, int duration)
        {
            if (ctrl == null || ctrl.IsDisposed)
            {
                return;
            }
            if (ctrl.CanFocus)
            {
                ctrl.Focus();
            }
            ShowBallon(ctrl, text, title, ToolTipIcon.Error, duration);
        }

        public static void RemoveAll()
        {
            foreach (ToolTip tip in _openTips.ToArray())
            {
                Remove(tip);
            }
        }

        private static void Remove(ToolTip tip)
        {
            _openTips.Remove(tip);
            tip.RemoveAll();
            tip.Dispose();
        }
    }
}
