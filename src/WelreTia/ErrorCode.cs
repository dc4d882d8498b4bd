namespace WelreTia
{
    /// <summary>
    /// Error types of the add-buddy request, passed as ZenmevioErrorEventArgs.Type so the UI can
    /// tell the causes apart.
    /// </summary>
    public static class ErrorCode
    {
        public const int Unknown = ZenmevioErrorCode.Unknown;
        public const int AddBuddyUnknow = 1300;
        public const int AddBuddyNotExist = 1301;
        public const int AddBuddyExceedMobileBuddyLimit = 1302;
        public const int AddBuddyExists = 1303;
        public const int AddBuddyInternalServerError = 1304;
    }
}
