/*
 * Maps the five events of _DAvatarXEvents_Event onto the provider's add_ and remove_ methods, and
 * holds the method that disconnects every sink. The add_ and remove_ methods keep
 * m_aEventSinkHelpers and m_ConnectionPoint; the clean-up reads both and then clears them.
 */
using System;
using System.Runtime.InteropServices;

namespace AvatarLib
{
    /// The interface's events over the add_/remove_ methods, and the clean-up that Dispose runs.
    internal sealed partial class _DAvatarXEvents_EventProvider
    {
        /// <summary>
        /// Explicit implementations, so the events are reached only through the
        /// _DAvatarXEvents_Event interface.
        /// </summary>
        event _DAvatarXEvents_GetSendMessageEventHandler _DAvatarXEvents_Event.GetSendMessage
        { add { add_GetSendMessage(value); } remove { remove_GetSendMessage(value); } }

        event _DAvatarXEvents_GetSendCommandEventHandler _DAvatarXEvents_Event.GetSendCommand
        { add { add_GetSendCommand(value); } remove { remove_GetSendCommand(value); } }

        event _DAvatarXEvents_GetUserImageEventHandler _DAvatarXEvents_Event.GetUserImage
        { add { add_GetUserImage(value); } remove { remove_GetUserImage(value); } }

        event _DAvatarXEvents_GetUserEmotionEventHandler _DAvatarXEvents_Event.GetUserEmotion
        { add { add_GetUserEmotion(value); } remove { remove_GetUserEmotion(value); } }

        event _DAvatarXEvents_GetLastAvaErrorEventHandler _DAvatarXEvents_Event.GetLastAvaError
        { add { add_GetLastAvaError(value); } remove { remove_GetLastAvaError(value); } }

        /// Unadvises every sink still connected and releases the connection point.
        private new void Finalize()
        {
            // Serializes the clean-up with any other code that locks on this provider object.
            lock (this)
            {
                // The fields are set to null at the end, so a second call returns here and the
                // clean-up runs only once.
                if (m_ConnectionPoint == null)
                    return;
                // Each helper's cookie is the one its advise returned, and it is needed to
                // disconnect that sink.
                foreach (_DAvatarXEvents_SinkHelper esh in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                // Releases this runtime wrapper's reference to the COM connection point.
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                // After this, both fields are null and later calls return early.
                m_aEventSinkHelpers = null;
            }
        }
    }
}
