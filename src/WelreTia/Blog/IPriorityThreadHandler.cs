/*
 * Named unit of work with a disabled flag, run with a context object.
 */
namespace WelreTia.Blog
{
    public interface IPriorityThreadHandler
    {
        bool Disabled { get; }
        string ThreadName { get; }
        void ThreadHandle(object context);
    }
}
