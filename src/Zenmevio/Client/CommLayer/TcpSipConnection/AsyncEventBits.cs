using System;

namespace Zenmevio.Client.CommLayer.TcpSipConnection
{
    /// <summary>
    /// Each member is one bit, so events combine with | and are tested with &amp;. FdClose (32) is
    /// listed before FdConnect (16), but only the values count. FdAllEvents is 1023, the OR of
    /// every bit from 1 through 512, so a new event bit must also be added to it.
    /// </summary>
    [Flags]
    internal enum AsyncEventBits
    {
        //
        // Summary:
        //     No network events.
        FdNone = 0,
        //
        // Summary:
        //     Notification of readiness for reading.
        FdRead = 1,
        //
        // Summary:
        //     Notification of readiness for writing.
        FdWrite = 2,
        //
        // Summary:
        //     Notification of out-of-band data.
        FdOob = 4,
        //
        // Summary:
        //     Notification of incoming connections.
        FdAccept = 8,
        //
        // Summary:
        //     Notification of socket closure.
        FdClose = 32,
        //
        // Summary:
        //     Notification of completed connection.
        FdConnect = 16,
        //
        // Summary:
        //     Notification of Quality of Service (QOS) changes for a socket.
        FdQos = 64,
        //
        // Summary:
        //     Notification of Quality of Service (QOS) changes for a socket group.
        FdGroupQos = 128,
        //
        // Summary:
        //     Notification of available routing interface changes.
        FdRoutingInterfaceChange = 256,
        //
        // Summary:
        //     Notification of local address list changes.
        FdAddressListChange = 512,
        //
        // Summary:
        //     All events registered.
        FdAllEvents = 1023,
    }
}
