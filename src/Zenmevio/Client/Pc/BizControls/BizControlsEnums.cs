namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Size of the portrait a DisplayPortrait shows: a fixed square, or the control's size.
    /// </summary>
    public enum PortraitSizeMode
    {
        Size_48,
        Size_64,
        Size_96,
        Stretch
    }

    /// <summary>
    /// Whose hover card is shown: a buddy's, or the user's own with the space-update page.
    /// </summary>
    public enum ContactTipUserType
    {
        friend,
        owner_active_feike
    }

    /// <summary>
    /// Win32 MF_* flags of a window-menu item.
    /// </summary>
    [System.Flags]
    public enum ItemFlags
    {
        mfUnchecked = 0x0000,
        mfString = 0x0000,
        mfGrayed = 0x0001,
        mfDisabled = 0x0002,
        mfChecked = 0x0008,
        mfPopup = 0x0010,
        mfOwnerDraw = 0x0100,
        mfByPosition = 0x0400,
        mfSeparator = 0x0800
    }
}

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Turns the text of a chat editor into the form its owner stores (for example an escaped
    /// string).
    /// </summary>
    public delegate string DelegateConvert(string text);
}

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>Kind of a tip shown in a chat window, which decides its icon.</summary>
    public enum ConversationTipType
    {
        Information,
        Warning,
        Error
    }
}
