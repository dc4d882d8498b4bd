/*
 * Describes one blog source: its address, cache file name and version, turning fetched text into a
 * Blog and back into cache text, and callbacks for finished or failed fetches.
 */
namespace WelreTia.Blog
{
    public interface IBlogProvider
    {
        bool BlogOpened { get;  }
        bool LockGettingBlog();
        void ReleaseGettingBlog();
        bool BlogChanged { get;  }
        bool BlogActived { get; set; }
        string BlogCacheFileName { get; }
        string UriBlog { get; }
        WelreTia.Blog.Blog ParseBlog(string blogString);
        bool GetBlogFinished(WelreTia.Blog.Blog blog);
        void GetBlogFailed();
        int BlogVersion { get; }
        bool NeedGetFromCache { get; }
        string GetCacheBlogString(WelreTia.Blog.Blog blog);
    }
}
