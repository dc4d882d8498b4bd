/*
 * Reports a change in personal-group load status: the new status and whether the group list
 * changed. Both properties have public setters, so handlers can change what later handlers see.
 */
using System;

namespace WelreTia
{
    public class GroupLoadStatusChangedEventArgs : EventArgs
    {
        private PersonalGroupLoadStatus _newStatus;

        private bool _listChanged;

        public GroupLoadStatusChangedEventArgs(PersonalGroupLoadStatus newStatus, bool listChanged)
        {
            _newStatus = newStatus;
            _listChanged = listChanged;
        }

        public PersonalGroupLoadStatus NewStatus
        {
            get { return _newStatus; }
            set { _newStatus = value; }
        }

        public bool ListChanged
        {
            get { return _listChanged; }
            set { _listChanged = value; }
        }
    }
}
