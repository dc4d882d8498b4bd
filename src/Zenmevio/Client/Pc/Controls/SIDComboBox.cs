namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// The account box of the sign-in screen: an XComboBox (empty-text hint, theme border) that
    /// the screen limits to digits.
    /// </summary>
    public class SIDComboBox : XComboBox
    {
    }
}
