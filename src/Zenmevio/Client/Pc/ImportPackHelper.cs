/*
 * Hands an emoticon pack path from one process to a running main window and parses that path from
 * command-line arguments. The sender writes the path bytes into a named shared memory block of
 * 1024 bytes, then broadcasts the message id held in WM_Fetion_ImportEmoticonPack with flag 102
 * and the sender's window handle. PackPath holds the path that is waiting to be imported.
 */
using System;
using System.Text;
using WelreTia;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    public class ImportPackHelper
    {
        public const string IMPORTEMOTICONPACKMESSAGE = "IMPORTEMOTICONPACKMESSAGE";
        public const string IMPORTEMOTICONPACKSHAREMEMORY = "IMPORTEMOTICONPACKSHAREMEMORY";
        public const int IMPORTEMOTICONPACKSHAREMEMORYSIZE = 1024;
        public const int FetionProcessFlag = 102;

        /// <summary>
        /// 当前导入的表情包的路径
        /// </summary>
        public static string PackPath;

        /// <summary>
        /// 向主窗口发送导入表情包消息
        /// </summary>
        /// <param name="packPath">表情包路径</param>
        /// <returns></returns>
        public static bool TrySendImportEmoticonPackMessage(string packPath, IntPtr mainFormHandle)
        {
            if (!string.IsNullOrEmpty(packPath))
            {
                try
                {
                    using (ShareMemory sm = ShareMemory.Create(IMPORTEMOTICONPACKSHAREMEMORY, IMPORTEMOTICONPACKSHAREMEMORYSIZE, false))
                    {
                        if (sm != null)
                        {
                            // Encoding.Default is the system ANSI code page, so the reader of the
                            // shared block must decode the bytes with the same encoding.
                            byte[] data = Encoding.Default.GetBytes(packPath);
                            sm.Write(data, 0, data.Length);

                            // The broadcast carries 102 as wParam and the window handle as lParam;
                            // the path itself travels only through the shared memory.
                            InnerWin32.SendMessage(InnerWin32.HWND_BROADCAST, WM_Fetion_ImportEmoticonPack, FetionProcessFlag, mainFormHandle.ToInt32());
                        }
                    }

                    // True is returned whenever no exception occurs, including when Create
                    // returned null and nothing was sent.
                    return true;
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Starts at 0 and is used as-is as the message id in the broadcast.
        /// </summary>
        public static int WM_Fetion_ImportEmoticonPack = 0;

        /// <summary>
        /// 尝试从传入参数中解析出路径名称
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string TryParseImportEmoticonPackPath(string[] args)
        {
            
            if (args.Length >= 1)
            {
                foreach (string s in args)
                {
                    // The first argument with the prefix wins; for example, "packpath:D:\e.pack"
                    // gives "D:\e.pack", and no match gives an empty string.
                    if (s.StartsWith("packpath:"))
                    {
                        string path = s.Substring("packpath:".Length);

                        return path;
                    }
                }
            }

            return string.Empty;
        }
    }

}
