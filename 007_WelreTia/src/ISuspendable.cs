namespace WelreTia
{
    /// <summary>
    /// An object whose change notifications can be held back and then raised as one: every
    /// SuspendUpdate is paired with a ResumeUpdate, and ForceUpdate ends all suspensions at once.
    /// </summary>
    public interface ISuspendable
    {
        void SuspendUpdate();

        void ResumeUpdate();

        void ForceUpdate();
    }
}
