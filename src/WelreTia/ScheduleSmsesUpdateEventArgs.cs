/*
 * Keeps the string id array passed to the constructor, by reference, as the update event's only
 * data.
 */
using System;

namespace WelreTia
{
    public class ScheduleSmsesUpdateEventArgs:EventArgs
    {
        private String[] _ids;

        public ScheduleSmsesUpdateEventArgs(String[] ids)
        {
            this._ids = ids;
        }
    }
}
