/*
 * Generic event data for a change of a value of any type T. Both the old and the new value are
 * fixed at construction and exposed read-only, so handlers cannot alter what other handlers see.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// A value changed from OldValue to NewValue.
    /// </summary>
    public class ZenmevioValueChangedEventArgs<T> : EventArgs
    {
        private readonly T _oldValue;
        private readonly T _newValue;

        public ZenmevioValueChangedEventArgs(T oldValue, T newValue)
        {
            _oldValue = oldValue;
            _newValue = newValue;
        }

        public T OldValue
        {
            get { return _oldValue; }
        }

        public T NewValue
        {
            get { return _newValue; }
        }
    }
}
