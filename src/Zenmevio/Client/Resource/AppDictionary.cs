namespace Zenmevio.Client.Resource
{
    /// <summary>
    /// The names the program shows itself by, and the folder and portal that carry its name.
    /// </summary>
    public static class AppDictionary
    {
        /// <summary>Short English name; also the name of the program's data folders.</summary>
        public const string ShortEnglishName = "Zenmevio";

        /// <summary>Short name in the interface language (menus, "Exit {0}").</summary>
        public const string ShortLocalName = "Zenmevio";

        /// <summary>Full name in the interface language.</summary>
        public const string FullLocalName = "Zenmevio";

        /// <summary>Caption of the program's own message boxes and dialogs.</summary>
        public const string CurrentClientName = "Zenmevio";

        /// <summary>The folder under My Documents that received files go to.</summary>
        public const string ShareContentFolderName = "Zenmevio Files";

        /// <summary>The carrier's web portal, opened from About and the main window.</summary>
        public const string CarrierPortal = "http://www.zenmevio.example/";
    }
}
