/*
 * Turns callbacks on the AvatarLib _DAvatarXEvents interface into events on an AxAvatarX wrapper.
 * Each callback wraps its single argument in an event object and hands it to a matching RaiseOn
 * method on the parent, with the parent as sender. The parent passed to the constructor is the
 * only shared state.
 */
using System;
using System.Runtime.InteropServices;

namespace AxAvatarLib
{
    /// <summary>
    /// Holds the message text of one GetSendMessage callback in a public field set once by the
    /// constructor.
    /// </summary>
    public class _DAvatarXEvents_GetSendMessageEvent
    {
        public System.String message;

        public _DAvatarXEvents_GetSendMessageEvent(System.String message)
        {
            this.message = message;
        }
    }




    /// <summary>
    /// With ClassInterfaceType.None, COM sees only the implemented _DAvatarXEvents interface and no
    /// generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxAvatarXEventMulticaster : AvatarLib._DAvatarXEvents
    {

        /// <summary>
        /// Receives every callback; a null parent makes the first callback throw
        /// NullReferenceException.
        /// </summary>
        private AxAvatarX parent;

        public AxAvatarXEventMulticaster(AxAvatarX parent)
        {
            this.parent = parent;
        }

        public virtual void GetSendMessage(string message)
        {
            _DAvatarXEvents_GetSendMessageEvent e = new _DAvatarXEvents_GetSendMessageEvent(message);
            parent.RaiseOnGetSendMessage(parent, e);
        }
        public virtual void GetSendCommand(string command)
        {
            _DAvatarXEvents_GetSendCommandEvent e = new _DAvatarXEvents_GetSendCommandEvent(command);
            parent.RaiseOnGetSendCommand(parent, e);
        }
        public virtual void GetUserImage(string path)
        {
            _DAvatarXEvents_GetUserImageEvent e = new _DAvatarXEvents_GetUserImageEvent(path);
            parent.RaiseOnGetUserImage(parent, e);
        }
        /// <summary>
        /// The emotion id is forwarded as the raw int, with no range check.
        /// </summary>
        public virtual void GetUserEmotion(int eId)
        {
            _DAvatarXEvents_GetUserEmotionEvent e = new _DAvatarXEvents_GetUserEmotionEvent(eId);
            parent.RaiseOnGetUserEmotion(parent, e);
        }
        public virtual void GetLastAvaError(string err)
        {
            _DAvatarXEvents_GetLastAvaErrorEvent e = new _DAvatarXEvents_GetLastAvaErrorEvent(err);
            parent.RaiseOnGetLastAvaError(parent, e);
        }

    }
}
