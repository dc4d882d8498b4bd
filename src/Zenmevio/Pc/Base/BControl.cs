using System.Windows.Forms;

namespace Zenmevio.Pc.Base
{
    /// <summary>
    /// The base of the program's own painted controls (DisplayPortrait).
    /// </summary>
    public class BControl : Control
    {
    }
}
