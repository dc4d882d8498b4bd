namespace WelreTia
{
    /// <summary>
    /// What a friend updated last in his space (FriendBlog.LastType, the "lasttype" attribute of
    /// the friend tips; it starts at 1).
    /// </summary>
    public static class FeikeUpdateType
    {
        /// <summary>A text post: its summary is shown.</summary>
        public const int TEXT = 1;

        /// <summary>Pictures in the album: the photos are shown.</summary>
        public const int PICTURE = 2;
    }
}
