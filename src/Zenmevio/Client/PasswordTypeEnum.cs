namespace Zenmevio.Client
{
    /// <summary>
    /// Solution的Server节点加密类型
    /// </summary>
    public enum PasswordTypeEnum
    {
        /// <summary>
        /// The numbers are explicit: V3 is 0, V4Temp is 1 and V4 is 2. The declared order differs
        /// from the numeric order.
        /// </summary>
        V4 = 2,
        V4Temp = 1,
        V3 = 0,
        /// <summary>
        /// PasswordV3, V2Pm5 (the temporary password) and V4Md5 are other names for V3, V4Temp
        /// and V4. Plain is a typed password hashed with the user's internal id, Clrtxt one hashed
        /// without it, and Encryption the hash the server handed back for a cached password.
        /// PlainNotPreserved (no internal id kept for the account yet) is hashed without it like
        /// the temporary password and is V4Temp: once the sign-in gives the id, SSIAuthAction
        /// rehashes it to V4 and keeps it when the password is saved.
        /// </summary>
        PasswordV3 = V3,
        V2Pm5 = V4Temp,
        V4Md5 = V4,
        Plain = 3,
        PlainNotPreserved = V4Temp,
        Clrtxt = 5,
        Encryption = 6
    }
}
