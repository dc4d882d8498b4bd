/*
 * Resolves the folders the client uses. These are the application base directory from
 * FilePathHelper, a per-user application-data folder and a Documents share folder named from
 * AppDictionary, and the Windows internet cache, cookies and startup folders. Every getter
 * recomputes its path on each read, and none checks or creates the directory.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Zenmevio.Utils;

namespace Zenmevio.Client.Resource
{
    public class ZenmevioPathInfo
    {

        /// <summary>
        /// 系统路径根目录。
        /// </summary>
        public static string StartupPath
        {
            get
            {
                return FilePathHelper.AppBaseDir;
            }
        }

        /// <summary>
        /// 应用数据目录。
        /// </summary>
        public static string ApplicationDataDir
        {
            get
            {
                // ApplicationData is the roaming per-user folder; Path.Combine appends
                // AppDictionary.ShortEnglishName to it as a subfolder.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),AppDictionary.ShortEnglishName);
            }
        }

        /// <summary>
        /// 分享目录。
        /// </summary>
        public static string DefaultShareContentSavePath
        {
            get
            {
                // SpecialFolder.Personal is the user's Documents folder.
                return Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.Personal), AppDictionary.ShareContentFolderName);
            }
        }

        public static string InternetCacheDir
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
            }
        }

        public static string CookiesDir
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
            }
        }

        public static string StartupDir
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            }
        }
    }
}
