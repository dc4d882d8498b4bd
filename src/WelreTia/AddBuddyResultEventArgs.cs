/*
 * Reports the outcome of an add-buddy request as the contact, whether it went by mobile number,
 * and an optional reason. Every property has a public setter, so one handler can change what later
 * handlers see.
 */
using System;

namespace WelreTia
{
    public class AddBuddyResultEventArgs : EventArgs
    {
        private Contact _contact;

        private bool _isByMobileNo;

        private string _reason;

        public string Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        /// <summary>
        /// Chains to the two-argument constructor and then sets the reason; the two-argument form
        /// leaves Reason null.
        /// </summary>
        public AddBuddyResultEventArgs(Contact contact, bool isByMobileNo, string reason)
            : this(contact, isByMobileNo)
        {
            _reason = reason;
        }

        public AddBuddyResultEventArgs(Contact contact, bool isByMobileNo)
        {
            _contact = contact;
            _isByMobileNo = isByMobileNo;
        }

        public Contact Contact
        {
            get { return _contact; }
            set { _contact = value; }
        }

        public bool IsByMobileNo
        {
            get { return _isByMobileNo; }
            set { _isByMobileNo = value; }
        }
    }
}
