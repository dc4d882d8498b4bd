using System;
using System.Diagnostics;

namespace Zenmevio.Utils
{
    public static class DebugHelper
    {
        /// <summary>
        /// The call stack of the caller, without the skipFrames frames nearest to it.
        /// </summary>
        public static string GetCallStackString(int skipFrames)
        {
            return new StackTrace(skipFrames + 1, true).ToString();
        }
    }
}
