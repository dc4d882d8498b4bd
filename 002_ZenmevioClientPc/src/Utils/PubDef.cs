namespace Zenmevio.Client.Pc.Utils
{
    /// <summary>
    /// Values of the account that the pages compare with what the server sends.
    /// </summary>
    public static class PubDef
    {
        /// <summary>
        /// MobileMailInfo.Binding_Status: 0 the mobile mailbox is bound to the account (its alias
        /// is the address shown), 1 it is not (the bind dialog is offered).
        /// </summary>
        public enum MobileMailBindingStatus
        {
            Binding = 0,
            Unbinding = 1
        }
    }
}
