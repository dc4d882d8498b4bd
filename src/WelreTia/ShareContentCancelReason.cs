/*
 * Why a content share ended: cancelled, failed, or the image already exists.
 */
namespace WelreTia
{
    public enum ShareContentCancelReason
    {
        Cancel = 0,
        Failed = 1,
        ImageExist = 2
    }
}
