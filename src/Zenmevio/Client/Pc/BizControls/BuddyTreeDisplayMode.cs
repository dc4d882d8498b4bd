namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Layout of the buddy rows; the values are the positions on the display-mode trackbar.
    /// Normal is the default two-line layout.
    /// </summary>
    public enum BuddyTreeDisplayMode
    {
        SingleLine = 0,
        DoubleLine = 1,
        Icon = 2,
        LargeIcon = 3,
        Normal = DoubleLine
    }
}
