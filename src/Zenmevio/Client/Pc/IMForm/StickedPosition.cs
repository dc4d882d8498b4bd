namespace Zenmevio.Client.Pc.IMForm
{
    /// <summary>
    /// The edge a window sticks to while it is moved: none, a screen edge, or another form.
    /// None is the lowest, so "greater than None" means stuck somewhere.
    /// </summary>
    public enum StickedPosition
    {
        Sticked_None = 0,
        Sticked_Left,
        Sticked_Right,
        Sticked_Top,
        Sticked_Bottom,
        Sticked_Form
    }
}
