/*
 * Stores and reloads blog text as strings under a cache key.
 */
namespace WelreTia.Blog
{
    interface IBlogCacheManager
    {
        string LoadBlog(string cacheKey);
        void CacheBlog(string cacheKey, string blogString);
    }
}
