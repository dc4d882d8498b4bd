/*
 * Declares an internal class that has only an empty public constructor.
 */
namespace WelreTia.MobileMailBox
{
    internal class MobileMailBoxBindInfo
    {
        public MobileMailBoxBindInfo()
        {
        }
    }
}
