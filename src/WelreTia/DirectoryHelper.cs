/*
 * Copies directory trees and picks a file name that does not collide with an existing file. It
 * also declares an interop signature for querying free disk space. Copy copies the files of one
 * level first, then recurses into each subdirectory with the matching destination path.
 * GetUniqueFileName probes the file system with numbered variants until one is free, and falls
 * back to the name it was given if anything throws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using Zenmevio.Client.Utils;

namespace WelreTia {
    public class DirectoryHelper {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName,
   out UInt64 lpFreeBytesAvailable,
   out UInt64 lpTotalNumberOfBytes,
   out UInt64 lpTotalNumberOfFreeBytes);

        /// <summary>
        /// Returns silently on a null or empty path or a missing source, and creates the
        /// destination folder if needed. CopyTo is called without overwrite, so a file that already
        /// exists at the destination throws and stops the rest of the copy.
        /// </summary>
        public static void Copy(string srcPath, string destPath) {
            if (string.IsNullOrEmpty(srcPath) || string.IsNullOrEmpty(destPath)) {
                return;
            }
            DirectoryInfo srcInfo = new DirectoryInfo(srcPath);
            DirectoryInfo destInfo = new DirectoryInfo(destPath);
            if (!srcInfo.Exists) {
                return;
            }

            if (!destInfo.Exists) {
                destInfo.Create();
            }

            foreach (var item in srcInfo.GetFiles()) {
                string destFileName = System.IO.Path.Combine(destPath, item.Name);
                item.CopyTo(destFileName);                          //复制文件
            }

            foreach (DirectoryInfo item in srcInfo.GetDirectories())  //复制子目录
            {
                string destDirName = System.IO.Path.Combine(destPath, item.Name);
                // Each subdirectory is copied by a recursive call, so the whole tree is reproduced
                // level by level.
                DirectoryHelper.Copy(item.FullName, destDirName);
            }
        }

        /// <summary>
        /// 如果文件存在,则创造一个新文件名
        /// </summary>
        public static string GetUniqueFileName(string fileName) {
            if (!File.Exists(fileName)) {
                return fileName;
            }

            try {
                string ext = Path.GetExtension(fileName);
                string fname = Path.GetFileNameWithoutExtension(fileName);
                string dir = Path.GetDirectoryName(fileName);
                int i = 1;
                // Numbering starts at 1 and stops at the first free name: if "a.txt" and
                // "a(1).txt" exist, the result is "a(2).txt" in the same directory.
                while (true) {
                    string newFileName = fname + "(" + i + ")" + ext;
                    string newFile = System.IO.Path.Combine(dir, newFileName);
                    if (!File.Exists(newFile))
                        return newFile;
                    i++;
                }
            } catch (Exception e) {
                // Any exception is logged and the original name is returned, even though that file
                // exists.
                ClientLogger.WriteException(e);
                return fileName;
            }
        }
    }
}
