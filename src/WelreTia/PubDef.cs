namespace WelreTia
{
    /// <summary>
    /// Shared values of the user's data.
    /// </summary>
    public static class PubDef
    {
        /// <summary>
        /// MobileMailInfo.Binding_Status: the "email-binding-status" attribute, 0 unbound, 1 bound.
        /// </summary>
        public enum MobileMailBindingStatus
        {
            Unbinding = 0,
            Binding = 1,
            Joined = Binding
        }
    }
}
