/*
 * Keeps one process-wide hidden flag. Setting it raises HiddenEvent, and HandleBossKeyEvent shows
 * a form when the flag is false and hides it when true.
 */
using System;
using System.Windows.Forms;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    public static class BossKey
    {
        private static EventHandler _hiddenEvent;
        public static event EventHandler HiddenEvent
        {
            add
            {
                // Locking the type serializes subscribing and unsubscribing.
                lock (typeof(BossKey))
                {
                    _hiddenEvent += value;
                }
            }
            remove
            {
                lock (typeof(BossKey))
                {
                    _hiddenEvent -= value;
                }
            }
        }

        private static bool _hidden;
        public static bool Hidden
        {
            get { return _hidden; }
            set
            {
                _hidden = value;
                // Raised on every set, even if the value is unchanged, with a null sender.
                if(_hiddenEvent != null)
                    _hiddenEvent.Invoke(null, EventArgs.Empty);
            }
        }
        public static void HandleBossKeyEvent(Form form)
        {
            form.Visible = !Hidden;
        }
    }
}
