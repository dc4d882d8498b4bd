/*
 * Internal channel-selection states, numbered with gaps: 0, 1, 3, 9.
 */
namespace WelreTia.ShareContentV2
{
    enum SelectionStatus
    {
        None = 0,
        Selecting = 1,
        Transferring = 3,
        Disposing = 9,
    }
}
