namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// How a skin element lies along one axis of its box, as the skin files name it ("left",
    /// "top", "right", "bottom", "center", "stretch"). Begin is the left or top edge, Middle
    /// the centre.
    /// </summary>
    public enum EAlignment
    {
        left,
        top,
        right,
        bottom,
        center,
        stretch,
        EAlignment_Begin = left,
        EAlignment_Middle = center,
        Center = center
    }

    /// <summary>
    /// How a skin picture fills its box: not at all, along one axis, wholly, or scaled keeping
    /// its proportions.
    /// </summary>
    public enum EStretch
    {
        none,
        horizontal,
        vertical,
        fill,
        scale
    }
}
