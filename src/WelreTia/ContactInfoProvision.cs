namespace WelreTia
{
    /// <summary>
    /// Values of ContactInfo.Provision, the contact's "provisioning" attribute: whether the
    /// contact has opened the service. -1 means the attribute has not been received yet.
    /// </summary>
    public static class ContactInfoProvision
    {
        /// <summary>
        /// Has not opened the service; reachable by SMS only.
        /// </summary>
        public const int Closed = 0;

        public const int Opened = 1;

        /// <summary>
        /// Known only through the business-card information.
        /// </summary>
        public const int PersionalInfo = 2;

        /// <summary>
        /// Known only by the phone number, shown with the generic mobile portrait.
        /// </summary>
        public const int TelOnly = 3;
    }
}
