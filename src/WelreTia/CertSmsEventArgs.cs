/*
 * Adds no members and carries only the fields it inherits from HttpAppEventArgs.
 */
namespace WelreTia
{
    public class CertSmsEventArgs : HttpAppEventArgs
    {
     
    }
}
