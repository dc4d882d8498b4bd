using System;

namespace AxAvatarLib {
    //============================================================================

    // Summary:
    //     New event type created for the event AvatarLib._DAvatarXEvents_GetSendCommandEventHandler::GetSendCommand()
    public class _DAvatarXEvents_GetSendCommandEvent {
        // The parameter command of the event AvatarLib._DAvatarXEvents_GetSendCommandEventHandler::GetSendCommand()
        public string command;
        /// <summary>
        /// Sent when the control has a command for the host to pass on; it carries only that
        /// string.
        /// </summary>
        public _DAvatarXEvents_GetSendCommandEvent(string command) {
            this.command = command;
        }
    }

    //============================================================================

    // Summary:
    //     New event type created for the event AvatarLib._DAvatarXEvents_GetUserImageEventHandler::GetUserImage()
    public class _DAvatarXEvents_GetUserImageEvent {
        // The parameter path of the event AvatarLib._DAvatarXEvents_GetUserImageEventHandler::GetUserImage()
        public string path;
        /// <summary>
        /// Raised when the control needs a user's image; path is given by the control and is a
        /// plain public field, so any handler can change it.
        /// </summary>
        public _DAvatarXEvents_GetUserImageEvent(string path) {
            this.path = path;
        }
    }

    //============================================================================

    // Summary:
    //     New event type created for the event AvatarLib._DAvatarXEvents_GetUserEmotionEventHandler::GetUserEmotion()
    public class _DAvatarXEvents_GetUserEmotionEvent {
        // The parameter eId of the event AvatarLib._DAvatarXEvents_GetUserEmotionEventHandler::GetUserEmotion()
        public int eId;
        /// <summary>
        /// eId is the only value passed in; a handler has to resolve the matching emotion from its
        /// own data.
        /// </summary>
        public _DAvatarXEvents_GetUserEmotionEvent(int eId) {
            this.eId = eId;
        }
    }
    
    //============================================================================

    // Summary:
    //     New event type created for the event AvatarLib._DAvatarXEvents_GetLastAvaErrorEventHandler::GetLastAvaError()
    public class _DAvatarXEvents_GetLastAvaErrorEvent {
        // The parameter err of the event AvatarLib._DAvatarXEvents_GetLastAvaErrorEventHandler::GetLastAvaError()
        public string err;
        /// <summary>
        /// err is the control's error text, passed through to subscribers as it is.
        /// </summary>
        public _DAvatarXEvents_GetLastAvaErrorEvent(string err) {
            this.err = err;
        }
    }
    
    //============================================================================

    // Summary:
    //     Delegate to handle events from the ActiveX.
    public delegate void _DAvatarXEvents_GetSendMessageEventHandler(object sender,
        _DAvatarXEvents_GetSendMessageEvent e);

    //============================================================================

    // Summary:
    //     Delegate to handle events from the ActiveX.
    public delegate void _DAvatarXEvents_GetSendCommandEventHandler(object sender,
        _DAvatarXEvents_GetSendCommandEvent e);

    //============================================================================

    // Summary:
    //     Delegate to handle events from the ActiveX.
    public delegate void _DAvatarXEvents_GetUserImageEventHandler(object sender,
        _DAvatarXEvents_GetUserImageEvent e);

    //============================================================================

    // Summary:
    //     Delegate to handle events from the ActiveX.
    public delegate void _DAvatarXEvents_GetUserEmotionEventHandler(object sender,
        _DAvatarXEvents_GetUserEmotionEvent e);
    
    //============================================================================

    // Summary:
    //     Delegate to handle events from the ActiveX.
    public delegate void _DAvatarXEvents_GetLastAvaErrorEventHandler(object sender,
        _DAvatarXEvents_GetLastAvaErrorEvent e);
}
