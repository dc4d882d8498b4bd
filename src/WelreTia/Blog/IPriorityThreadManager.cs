/*
 * Starts handling a context object at a given priority; Stop ends handling.
 */
namespace WelreTia.Blog
{
    public interface IPriorityThreadManager
    {
        void StartHandling(object context, int priority);
        void Stop();
    }
}
