namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// The state an ImageButton draws: each one has its own image.
    /// </summary>
    public enum ButtonState2
    {
        Normal,
        Hover,
        Pushed,
        Disable
    }
}
