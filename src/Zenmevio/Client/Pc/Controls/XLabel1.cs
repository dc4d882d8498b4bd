namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// The same framed label as XLabel, under the name some designer code gives it.
    /// </summary>
    public class XLabel1 : XLabel
    {
    }
}
