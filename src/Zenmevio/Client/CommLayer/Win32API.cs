/*
 * Declares the Netbios entry point of NETAPI32.DLL for P/Invoke, taking an NCB by reference.
 */
using System.Runtime.InteropServices;

namespace Zenmevio.Client.CommLayer
{
    public  class Win32API
    {
        #region netbios原型
        [DllImport("NETAPI32.DLL")]
        public static extern char Netbios(ref NCB ncb);
        #endregion netbios原型
    }

}
