using Zenmevio.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Base seperator item for list box item
    /// </summary>
    public class IVRSeperatorItem
    {
        public IVRSeperatorItem()
        { }
    }
}
