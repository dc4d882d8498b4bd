/*
 * Event kinds as bit flags; each member is a distinct power of two, so several combine with
 * bitwise OR.
 */
using System;

namespace WelreTia.Caps
{
    /// <summary>
    /// 事件类型
    /// </summary>
    [Flags]
    public enum AcceptedEventEnum : int
    {
        contact = 0x0001,
        permission = 0x0002,
        system_message = 0x0004,
        personal_group = 0x0008,
        feeds = 0x0010,
        compact = 0x0020,
        system_notify = 0x0040,
    }
}
