namespace WelreTia
{
    /// <summary>
    /// Receive policy values start at 1, and AcceptButNotShow keeps messages but hides them.
    /// </summary>
    public enum PersonalGroupReceiveMessagePolicy
    {
        Accept = 1,
        AcceptButNotShow = 2,
        Reject = 3,
        /// <summary>
        /// Messages are received and answered but neither shown nor counted.
        /// </summary>
        ReceiveOnly = 4,
    }    
}
