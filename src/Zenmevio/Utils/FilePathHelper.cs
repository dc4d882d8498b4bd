using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Zenmevio.Utils
{
    /// <summary>
    /// Paths of the client's files.
    /// </summary>
    public static class FilePathHelper
    {
        private static readonly Regex _envVar = new Regex("%([^%]+)%", RegexOptions.Compiled);

        /// <summary>
        /// The folder of the program, ending with a directory separator.
        /// </summary>
        public static string AppBaseDir
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                return dir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? dir : dir + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Expands the %NAME% environment variables of path, e.g. "%AppData%\Zenmevio\Log". A
        /// folder variable the system does not set (AppData, LocalAppData, Temp, UserProfile)
        /// is taken from the matching special folder, and "\" becomes this system's directory
        /// separator.
        /// </summary>
        public static string GetPathWithEnvVar(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            string expanded = _envVar.Replace(path, delegate(Match m)
            {
                string name = m.Groups[1].Value;
                string value = Environment.GetEnvironmentVariable(name);
                if (string.IsNullOrEmpty(value))
                {
                    value = GetSpecialFolder(name);
                }
                return value ?? m.Value;
            });
            if (Path.DirectorySeparatorChar != '\\')
            {
                expanded = expanded.Replace('\\', Path.DirectorySeparatorChar);
            }
            return expanded;
        }

        private static string GetSpecialFolder(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "APPDATA":
                    return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                case "LOCALAPPDATA":
                    return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                case "USERPROFILE":
                    return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                case "TEMP":
                case "TMP":
                    return Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar);
            }
            return null;
        }

        /// <summary>
        /// Creates the folder that is to hold the file, when it is missing.
        /// </summary>
        public static void MakeSureFilePathExists(string filePath)
        {
            string dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir))
            {
                MakeSureDirExists(dir);
            }
        }

        public static void MakeSureDirExists(string dirPath)
        {
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
        }
    }
}
