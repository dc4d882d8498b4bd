/*
 * Generic callback that takes only the event arguments, with no sender.
 */
using System;

namespace WelreTia
{
    public delegate void EventHandlerDelegate<TEventArgs>(TEventArgs e) where TEventArgs : EventArgs;

}
