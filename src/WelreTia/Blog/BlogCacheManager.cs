/*
 * Stores and reads one text blob per cache key as a Base64-encoded UTF-8 file named "<key>.dat",
 * inside a "Feike" folder under an account folder in the application data directory. The account
 * folder is the user's InternalId, or the Sid when Server0630Limited is set. Writing a file or
 * creating the folder happens only while the user's SaveMyInfo setting is on; reading ignores that
 * setting. Errors on either side are logged and swallowed, and a failed load returns an empty
 * string.
 */
using System;
using System.IO;
using System.Text;
using Zenmevio.Client.Resource;


namespace WelreTia.Blog
{
    internal class BlogCacheManager : IBlogCacheManager
    {
        private string _cacheFilePath;
        private User _currentUser;

        internal BlogCacheManager(User user)
        {
            _currentUser = user;

            string accountId;
            if (!FuncLimitedSetting.Server0630Limited)
            {
                accountId = _currentUser.InternalId;
            }
            else
            {
                accountId = _currentUser.Sid.ToString();
            }

            // The account id and the folder name are joined with a literal backslash, so an
            // account "123" gives "<ApplicationDataDir>\123\Feike".
            _cacheFilePath = Path.Combine(ZenmevioPathInfo.ApplicationDataDir, accountId + "\\" + CacheDirectory);

            // This creates the folder early, but only when SaveMyInfo is on at construction time.
            CreateCacheDirectory();
        }

        public string LoadBlog(string cacheKey)
        {
            try
            {
                string cacheFilePath = GetCacheFilePath(cacheKey);
                if (!File.Exists(cacheFilePath))
                {
                    // A missing file and a failed read both return an empty string, so a caller
                    // cannot tell them apart.
                    return string.Empty;
                }

                // This reverses CacheBlog: the file holds Base64 text of UTF-8 bytes. Malformed
                // Base64 throws a FormatException, which the catch below handles.
                return Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(cacheFilePath)));
            }
            catch (Exception e)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException(e);
                return string.Empty;
            }
        }

        public void CacheBlog(string cacheKey, string blogString)
        {
            try
            {
                // Turning SaveMyInfo off stops new writes but leaves existing files, which
                // LoadBlog still reads.
                if (!_currentUser.Configuration.UserSetting.SaveMyInfo)
                {
                    return;
                }
                // The folder is checked again here because SaveMyInfo may have been off when the
                // constructor ran.
                CreateCacheDirectory();
                // An existing file for the same key is overwritten.
                File.WriteAllText(GetCacheFilePath(cacheKey),
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(blogString)));
            }
            catch (Exception e)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException(e);
            }
        }

        private string GetCacheFilePath(string cacheFileName)
        {
            // The key is used exactly as given, so key "abc" maps to "abc.dat" in the cache
            // folder.
            return Path.Combine(_cacheFilePath, string.Format("{0}.{1}", cacheFileName, CacheFileExtension));
        }

        private void CreateCacheDirectory()
        {
            if (!_currentUser.Configuration.UserSetting.SaveMyInfo)
            {
                return;
            }

            if (!Directory.Exists(_cacheFilePath))
            {
                Directory.CreateDirectory(_cacheFilePath);
            }
        }

        private static string CacheFileExtension = "dat";
        private static string CacheDirectory = "Feike";
    }
}
