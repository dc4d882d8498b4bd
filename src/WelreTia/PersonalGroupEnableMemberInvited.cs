namespace WelreTia
{
    /// <summary>
    /// Uses 1 and 2, not 0 and 1; zero is no valid value.
    /// </summary>
    public enum PersonalGroupEnableMemberInvited
    {
        Enable = 1,
        Disable = 2,
        // The name the group conversation bar uses.
        Yes = Enable
    }    
}
