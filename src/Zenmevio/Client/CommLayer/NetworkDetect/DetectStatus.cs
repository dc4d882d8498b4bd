/*
 * Outcome of one network detection check: passed, failed or suspect.
 */
namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    public enum DetectStatus
    {
        Passed,
        Failed,
        Suspect
    }
}
