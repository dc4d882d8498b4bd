/*
 * Stores the string id array passed to the constructor, by reference, as the event's only data.
 */
using System;

namespace WelreTia
{
    public class ScheduleSmsesDeletedEventArgs : EventArgs
    {
        private string[] _ids;

        public ScheduleSmsesDeletedEventArgs(string[] ids)
        {
            _ids = ids;
        }
    }
}
