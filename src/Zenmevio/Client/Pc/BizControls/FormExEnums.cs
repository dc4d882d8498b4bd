namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// What a point of a FormEx window stands for. The values are the Win32 hit-test codes, so a
    /// code can be handed back from WM_NCHITTEST as it is; NoDragMove is a client point that must
    /// not start a window move.
    /// </summary>
    public enum FormDirection
    {
        None = 0,
        Normal = 1,
        TitleBar = 2,
        Left = 10,
        Right = 11,
        Top = 12,
        TopLeft = 13,
        TopRight = 14,
        Bottom = 15,
        BottomLeft = 16,
        BottomRight = 17,
        NoDragMove = 0x100
    }

    /// <summary>
    /// State of a drawn-in box button; the value is the frame index in the button's strip image.
    /// </summary>
    public enum BoxButtonState
    {
        Normal = 0,
        Hover = 1,
        Pressed = 2
    }

    /// <summary>
    /// The band under the client area of a FormEx window.
    /// </summary>
    public enum HemlineStyle
    {
        Normal,
        None,
        Blue,
        Left
    }

    /// <summary>
    /// Which skin section a FormEx window draws its frame from.
    /// </summary>
    public enum XFormStyle
    {
        Mainform,
        Conversation,
        ChatHistroy,
        Dialog
    }
}
