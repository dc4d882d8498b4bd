/*
 * Hands callme arguments to a running client window. Each argument is validated with
 * CallMe.ParseCallMeParams; the first one that returns 0 is copied into a named shared memory
 * region, and a window message carrying the given window handle is broadcast.
 */
using System;
using System.Text;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    public static class CallMeHelper
    {
        /// <summary>
        /// Register the WM_FETION_CALLME message flag
        /// </summary>
        public static Int32 WM_FETION_CALLME;

        public const  string CallMeMessage = "FetionCallMeMessage";

        /// <summary>
        /// register the shared memory entry name
        /// </summary>
        public const string CallMeShareMemory = "CallMeShareMemory";

        /// <summary>
        /// share memory size
        /// </summary>
        public const int CallMeShareMemorySize = 1024;

        /// <summary>
        /// message flag
        /// </summary>
        public const int FetionProcessFlag = 101;

        /// <summary>
        /// Writes the callme parameters to shared memory and broadcasts the WM_FETION_CALLME message.
        /// </summary>
        /// <param name="args">Avalialbe parameter.</param>
        /// <param name="mainFormHandle">Target window handle.</param>
        /// <returns></returns>
        public static bool TrySendCallMeMessage(string[] args, IntPtr mainFormHandle)
        {
            // An empty array sends nothing and returns false.
            if (args.Length >=1)
            {
                foreach (string arg in args)
                {
                    // Parsing here also records the request in CallMe's static buffer of this
                    // process. Arguments that are throttled or invalid are skipped.
                    if (CallMe.ParseCallMeParams(arg) == 0)
                    {
                        try
                        {
                            //Open share memory
                            using (ShareMemory sm = ShareMemory.Create(CallMeShareMemory, CallMeShareMemorySize, false))
                            {
                                if (sm != null)
                                {
                                    // The argument is written as Encoding.Default bytes starting
                                    // at offset 0, with no length prefix or terminator, and then a
                                    // message is broadcast to every top-level window (0xFFFF) with
                                    // FetionProcessFlag and the handle.
                                    byte[] chars = Encoding.Default.GetBytes(arg);
                                    sm.Write(chars, 0, chars.Length);
                                    //Send message to handle
                                    InnerWin32.SendMessage(new IntPtr(0xFFFF), WM_FETION_CALLME, FetionProcessFlag, mainFormHandle.ToInt32());
                                }
                            }
                            // Returns true after the first argument that parsed, even when Create
                            // returned null and nothing was sent.
                            return true;
                        }
                        catch (Exception ex)
                        {
                            // A failure opening or writing the region is logged, and the next
                            // argument is tried.
                            ClientLogger.WriteException(ex);
                            continue;
                        }
                    }
                }
            }
            return false;
        }
    }
}
