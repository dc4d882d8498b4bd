namespace WelreTia
{
    /// <summary>
    /// Load progress of a personal group; Failed ends the load.
    /// </summary>
    public enum PersonalGroupLoadStatus
    {
        None = 0,
        Loading = 1,
        Loaded = 2,
        Failed = 3,
        /// <summary>
        /// Names the message dialog and the group views use for None and Loaded.
        /// </summary>
        Undefined = None,
        Done = Loaded,
    }    
}
