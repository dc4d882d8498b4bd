/*
 * Pairs the new and old Contact instances when a contact's type changes, plus an AutoResetEvent
 * that callers can set.
 */
using System;
using System.Threading;

namespace WelreTia
{
    public class ContactTypeChangedEventArgs:EventArgs
    {
        private Contact _newContactInstance;
        private Contact _oldContactInstance;
        /// <summary>
        /// The constructor never sets this, so it stays null until something assigns the
        /// AutoResetEvent property.
        /// </summary>
        private AutoResetEvent _auto;

        public AutoResetEvent AutoResetEvent
        {
            get { return _auto; }
            set { _auto = value; }
        }

        public ContactTypeChangedEventArgs(Contact newContactInstance, Contact oldContactInstance)
        {
            this._newContactInstance = newContactInstance;
            this._oldContactInstance = oldContactInstance;
        }

        public Contact NewContactInstance
        {
            get { return _newContactInstance; }
        }

        public Contact OldContactInstance
        {
            get { return _oldContactInstance; }
        }
    }
}
