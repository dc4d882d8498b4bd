/*
 * Imports a custom emoticon package for one user on a thread-pool worker. Import checks the path
 * and queues ImportPro. ImportPro has ParseXml2Files decode each base64 file element of the
 * package into a temporary directory, then reads list.xml from there and adds each listed emoticon
 * through the user's CustomEmotionManager. GetPathInDirectory filters out any entry that would
 * land outside the temporary directory. IsStop can be set from another thread to end both the
 * extraction loop and the add loop early. The result is reported through Completed or Failed, and
 * the temporary directory is removed either way; a stop during adding raises neither event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Xml;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace WelreTia.CustomEmotion
{
    /// <summary>
    /// 自定义表情包管理器
    /// </summary>
    public class CustomEmoticonPackageManager
    {
        /// <summary>
        /// 表情导入过程中 对一个表情发生更改时触发
        /// </summary>
        public event EventHandler<CustomEmotionEventArgs> EmoticonAdding;
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<CustomEmotionPackageCompleteEventArgs> Completed;
        public event EventHandler<CustomEmotionPackageErrorEventArgs> Failed;

        private User _currentUser;
        /// <summary>
        /// Polled, not awaited: setting it only takes effect at the next element read in
        /// ParseXml2Files or at the next list entry in ImportPro.
        /// </summary>
        private bool _isStop;

        #region 事件触发
        //表情导入结束
        private void OnCompleted(CustomEmotionPackageCompleteEventArgs e)
        {
            // Skipped when nobody has subscribed, so a result with no handler goes unreported.
            if (Completed != null)
            {
                WelreTia.FuncDispatcher.InvokeEventHandlerInUiThread(
                     this, Completed, e);
            }
        }
        private void OnFailed(CustomEmotionPackageErrorEventArgs e)
        {
            if (Failed != null)
            {
                WelreTia.FuncDispatcher.InvokeEventHandlerInUiThread(
                   this, Failed, e);
            }
        }
        #endregion

        public bool IsStop
        {
            get { return _isStop; }
            set { _isStop = value;  }
        }


        /// <summary>
        /// Each manager is bound to the User whose CustomEmotionManager receives the imported
        /// emoticons.
        /// </summary>
        internal CustomEmoticonPackageManager(User owner)
        {
            _currentUser = owner;
        }

        /// <summary>
        /// 导入表情包
        /// </summary>
        /// <param name="packagePath">表情包路径</param>
        public void Import(string packagePath)
        {
            // An empty path or a missing file fails at once on the caller's thread, before any
            // worker is queued.
            if (string.IsNullOrEmpty(packagePath) || !File.Exists(packagePath))
            {
                OnFailed(new CustomEmotionPackageErrorEventArgs(packagePath, new Exception("文件路径不存在"), "文件路径不存在"));
                return;
            }

            // The caller returns immediately; results arrive only through the Completed and Failed
            // events.
            ThreadPool.QueueUserWorkItem(ImportPro, packagePath);
        }

        /// <summary>
        /// 将xml文件解析成文件
        /// </summary>
        /// <param name="xmlFile">xmlFile路径</param>
        /// <param name="dirPath">解析出来的文件存放的目录</param>
        private void ParseXml2Files(string xmlFile, string dirPath)
        {
            // A missing package file yields no extracted files; ImportPro then fails on the absent
            // list.xml.
            if (!File.Exists(xmlFile))
            {
                return;
            }

            FilePathHelper.MakeSureDirExists(dirPath);

            XmlReaderSettings xmlSetting = new XmlReaderSettings();
            // Fragment conformance lets the package hold several top-level file elements instead
            // of requiring a single root.
            xmlSetting.ConformanceLevel = ConformanceLevel.Fragment;
            xmlSetting.IgnoreWhitespace = true;
            xmlSetting.IgnoreComments = true;

            // One 4096-byte buffer is reused for every file; a 10000-byte file is written as
            // chunks of 4096, 4096 and 1808 bytes.
            byte[] buffer = new byte[4096];

            using (XmlReader xmlReader = XmlReader.Create(xmlFile, xmlSetting))
            {
                while (xmlReader.Read() && !IsStop)
                {
                    // Only non-empty file elements with a filename attribute produce output;
                    // self-closing ones are skipped.
                    if (xmlReader.IsStartElement("file") && !xmlReader.IsEmptyElement)
                    {
                        string fileName = xmlReader.GetAttribute("filename");
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            // Moves from the start tag onto its content so ReadContentAsBase64
                            // begins at the base64 text.
                            xmlReader.Read();
                            try
                            {
                                // A name that resolves outside dirPath comes back null, and the
                                // element is skipped without writing anything.
                                fileName = GetPathInDirectory(dirPath, fileName);
                                if (fileName != null && !xmlReader.EOF && !xmlReader.IsEmptyElement)
                                {
                                    // FileMode.Create overwrites any file of the same name,
                                    // including one written by an earlier element.
                                    using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                                    {
                                        int length;
                                        while ((length = xmlReader.ReadContentAsBase64(buffer, 0, buffer.Length)) != 0)
                                        {
                                            fileStream.Write(buffer, 0, length);
                                            fileStream.Flush();
                                        }
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves fileName against dirPath and returns the full path only if it stays under that
        /// directory, compared without case. For a base of C:\t\pkg\, "a.gif" gives C:\t\pkg\a.gif,
        /// while "..\x.gif" gives C:\t\x.gif and so returns null. The separator is appended first
        /// so that a sibling such as C:\t\pkg2 cannot pass the prefix test.
        /// </summary>
        private static string GetPathInDirectory(string dirPath, string fileName)
        {
            string baseDir = Path.GetFullPath(dirPath);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        private void ImportPro(object filePath)
        {
            //导入出错的表情
            IList<string[]> lstError = new List<string[]>();
            //导入成功的表情数量
            int successEmotionsCount = 0;

            string packagePath = filePath.ToString();
            // The temporary directory is named after the package file without its extension, so
            // two packages with the same file name share it.
            string dirName = Path.GetFileNameWithoutExtension(packagePath);
            string tempDir = Path.Combine(ZenmevioPathInfo.ApplicationDataDir,
                     string.Format(@"temp\{0}\", dirName));

            string listXml = Path.Combine(tempDir, "list.xml");

            try
            {
                ParseXml2Files(packagePath, tempDir);

                if (!File.Exists(listXml))
                {
                    // list.xml is the package's index; without it nothing is imported and Failed
                    // is raised.
                    throw new Exception("文件格式不对,不存在list.xml文件");
                }

                XmlDocument doc = new XmlDocument();
                // With no resolver, external entities referenced by list.xml are not fetched.
                doc.XmlResolver = null;
                doc.Load(listXml);
                for (int i = 0; i < doc.DocumentElement.ChildNodes.Count; i++)
                {
                    // Returning inside try still runs the finally that deletes the temporary
                    // directory, but neither Completed nor Failed is raised.
                    if (IsStop)
                        return;
                    var node = doc.DocumentElement.ChildNodes[i];

                    // Each child of the root must carry ShortCut, Name and FileName; a missing
                    // attribute throws here and fails the whole import.
                    string shortCut = node.Attributes["ShortCut"].Value;
                    string name = node.Attributes["Name"].Value;
                    // Entries whose FileName escapes the temporary directory are skipped and not
                    // counted as errors.
                    string fileName = GetPathInDirectory(tempDir, node.Attributes["FileName"].Value);
                    if (fileName == null)
                        continue;

                    CustomEmotionStatus status;

                    _currentUser.CustomEmotionManager.AddOwnerEmotion(shortCut, name, fileName, out status);
                    // On any of these shortcut clashes the emoticon is added again with an empty
                    // shortcut, so it is kept without a key; the status from that second call
                    // decides success.
                    if (status == CustomEmotionStatus.ExistSameStartShort ||
                         status == CustomEmotionStatus.ExistSameStartShortInSystemEmotions ||
                         status == CustomEmotionStatus.ShortCutExist ||
                         status == CustomEmotionStatus.ShortCutExistSystemEmotion)
                    {
                        _currentUser.CustomEmotionManager.AddOwnerEmotion(string.Empty,
                            name, fileName, out status);
                    }

                    if (status == CustomEmotionStatus.OK)
                        successEmotionsCount++;
                    else
                    {
                        // Each error records the package path and a readable status description,
                        // not the emoticon's own name.
                        string[] emotionInfos = new string[2];
                        emotionInfos[0] = packagePath;
                        emotionInfos[1] = CustomEmotionUtils.GetCustomEmotionStatusDesc(status,_currentUser);

                        lstError.Add(emotionInfos);
                    }
                }
            }
            catch (Exception ex)
            {
                OnFailed(new CustomEmotionPackageErrorEventArgs(packagePath, ex, "导入表情包文件失败。"));
                return;
            }
            finally
            {
                // Deletion is best effort; a failure here leaves files behind but does not change
                // the reported result.
                try
                {
                    Directory.Delete(tempDir, true);
                }
                catch
                { }
            }
            // Reached only when the loop ran to the end without an exception.
            OnCompleted(new CustomEmotionPackageCompleteEventArgs(packagePath, lstError, successEmotionsCount));
        }
    }
}
