namespace Zenmevio.Client.Pc.IMForm
{
    /// <summary>
    /// The WM_NCHITTEST answers a skinned window gives to say which part of its frame the mouse
    /// is on, so that Windows moves or sizes it from there.
    /// </summary>
    public enum HitTest
    {
        Caption = 2,
        Left = 10,
        Right = 11,
        Top = 12,
        Bottom = 15,
        BottomRight = 17
    }
}
