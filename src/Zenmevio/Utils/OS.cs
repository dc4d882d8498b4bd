using System;

namespace Zenmevio.Utils
{
    /// <summary>
    /// Versions of Windows, to compare with Environment.OSVersion.Version.
    /// </summary>
    public static class OS
    {
        public static readonly Version Windows2000 = new Version(5, 0);
    }
}
