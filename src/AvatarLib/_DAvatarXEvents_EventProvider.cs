/*
 * Connects managed handlers for five event kinds to a COM object's connection point for one event
 * interface. The constructor stores the object as a connection point container. The first add call
 * runs Init, which finds the connection point and creates a list of sink helpers. Each add creates
 * a new sink holding only that handler, advises it and keeps the returned cookie. Each remove
 * unadvises the first matching sink, and removing the only remaining sink releases the connection
 * point so a later add starts over with Init.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace AvatarLib
{
    /// Event provider class for the _DAvatarXEvents event interface
    internal sealed partial class _DAvatarXEvents_EventProvider : _DAvatarXEvents_Event, IDisposable
    {
        /// <summary>
        /// Set only by the constructor and used only by Init; the connection point is looked up
        /// again from it whenever a subscription starts from empty.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One shared list of sink helpers for all five event kinds, in subscription order. It is
        /// null before the first add and after the last sink is removed.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null exactly when no connection is active. Every add method checks it to decide whether
        /// Init must run first.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Runs only from an add method, under the lock, when the connection point is null. It
        /// starts a fresh, empty sink list because any earlier list was dropped along with the old
        /// connection point.
        /// </summary>
        private void Init() 
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;
            Guid IID__DAvatarXEvents = new Guid(new Byte[] { 228,87,124,222,233,224,42,76,170,71,93,218,249,66,254,193 });
            // If the container has no connection point for this interface id, the call fails and
            // m_ConnectionPoint stays null, so the next add tries again.
            m_ConnectionPointContainer.FindConnectionPoint(ref IID__DAvatarXEvents, out pConnectionPoint);
            m_ConnectionPoint = pConnectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Subscribing the same delegate twice creates two sinks and two advises, so it gets each
        /// event twice until it is removed twice.
        /// </summary>
        public void add_GetSendMessage (_DAvatarXEvents_GetSendMessageEventHandler eh)
        {
            // Locks on the provider itself, so add and remove calls on one provider, for any event
            // kind, run one at a time against the shared list and connection point.
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _DAvatarXEvents_SinkHelper esh = new _DAvatarXEvents_SinkHelper();
                Int32 cookie = 0;
                // The sink is advised before its delegate and cookie are set on it. The cookie
                // returned here is the only key that Unadvise accepts later.
                m_ConnectionPoint.Advise(esh, out cookie);
                esh.m_dwCookie = cookie;
                esh.m_GetSendMessageDelegate = eh;
                m_aEventSinkHelpers.Add(esh);
            }
        }

        /// <summary>
        /// Matches by delegate equality and removes only the first matching sink. If no sink holds
        /// an equal delegate, nothing changes.
        /// </summary>
        public void remove_GetSendMessage (_DAvatarXEvents_GetSendMessageEventHandler eh)
        {
            lock(this)
            {
                // Null means nothing is subscribed, so there is nothing to remove.
                if (m_aEventSinkHelpers == null)
                    return;
                // The count is taken before any removal. The loop breaks right after RemoveAt, so
                // the shifted indexes are never read.
                Int32 count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    _DAvatarXEvents_SinkHelper esh = (_DAvatarXEvents_SinkHelper)m_aEventSinkHelpers[index];
                    // Each sink carries a delegate for only one event kind, so sinks added for
                    // other kinds have a null field here and are skipped.
                    if ((esh.m_GetSendMessageDelegate != null) &&
                        (esh.m_GetSendMessageDelegate.Equals(eh)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                        // Compares the count from before removal. With two sinks, count is 2, so
                        // the connection point stays open for the remaining sink. With one sink,
                        // count is 1, so the code falls through and tears everything down.
                        if (count > 1)
                            break;
                        // Releasing the connection point and nulling both fields returns the
                        // provider to its starting state, so the next add runs Init again.
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_GetSendMessage, but the sink stores the handler in its send-command
        /// field.
        /// </summary>
        public void add_GetSendCommand (_DAvatarXEvents_GetSendCommandEventHandler eh)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _DAvatarXEvents_SinkHelper esh = new _DAvatarXEvents_SinkHelper();
                Int32 cookie = 0;
                m_ConnectionPoint.Advise(esh, out cookie);
                esh.m_dwCookie = cookie;
                esh.m_GetSendCommandDelegate = eh;
                m_aEventSinkHelpers.Add(esh);
            }
        }

        /// <summary>
        /// Same removal rules as remove_GetSendMessage, matching on the send-command field.
        /// </summary>
        public void remove_GetSendCommand (_DAvatarXEvents_GetSendCommandEventHandler eh)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                Int32 count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    _DAvatarXEvents_SinkHelper esh = (_DAvatarXEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((esh.m_GetSendCommandDelegate != null) &&
                        (esh.m_GetSendCommandDelegate.Equals(eh)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                        if (count > 1)
                            break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_GetSendMessage, but the handler goes in the user-image field.
        /// </summary>
        public void add_GetUserImage (_DAvatarXEvents_GetUserImageEventHandler eh)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _DAvatarXEvents_SinkHelper esh = new _DAvatarXEvents_SinkHelper();
                Int32 cookie = 0;
                m_ConnectionPoint.Advise(esh, out cookie);
                esh.m_dwCookie = cookie;
                esh.m_GetUserImageDelegate = eh;
                m_aEventSinkHelpers.Add(esh);
            }
        }

        /// <summary>
        /// Same removal rules as remove_GetSendMessage, matching on the user-image field.
        /// </summary>
        public void remove_GetUserImage (_DAvatarXEvents_GetUserImageEventHandler eh)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                Int32 count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    _DAvatarXEvents_SinkHelper esh = (_DAvatarXEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((esh.m_GetUserImageDelegate != null) &&
                        (esh.m_GetUserImageDelegate.Equals(eh)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                        if (count > 1)
                            break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_GetSendMessage, but the handler goes in the user-emotion field.
        /// </summary>
        public void add_GetUserEmotion (_DAvatarXEvents_GetUserEmotionEventHandler eh)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _DAvatarXEvents_SinkHelper esh = new _DAvatarXEvents_SinkHelper();
                Int32 cookie = 0;
                m_ConnectionPoint.Advise(esh, out cookie);
                esh.m_dwCookie = cookie;
                esh.m_GetUserEmotionDelegate = eh;
                m_aEventSinkHelpers.Add(esh);
            }
        }

        /// <summary>
        /// Same removal rules as remove_GetSendMessage, matching on the user-emotion field.
        /// </summary>
        public void remove_GetUserEmotion (_DAvatarXEvents_GetUserEmotionEventHandler eh)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                Int32 count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    _DAvatarXEvents_SinkHelper esh = (_DAvatarXEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((esh.m_GetUserEmotionDelegate != null) &&
                        (esh.m_GetUserEmotionDelegate.Equals(eh)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                        if (count > 1)
                            break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_GetSendMessage, but the handler goes in the last-error field.
        /// </summary>
        public void add_GetLastAvaError (_DAvatarXEvents_GetLastAvaErrorEventHandler eh)
        {
            lock(this)
            {
                if (m_ConnectionPoint == null)
                    Init();

                _DAvatarXEvents_SinkHelper esh = new _DAvatarXEvents_SinkHelper();
                Int32 cookie = 0;
                m_ConnectionPoint.Advise(esh, out cookie);
                esh.m_dwCookie = cookie;
                esh.m_GetLastAvaErrorDelegate = eh;
                m_aEventSinkHelpers.Add(esh);
            }
        }

        /// <summary>
        /// Same removal rules as remove_GetSendMessage, matching on the last-error field.
        /// </summary>
        public void remove_GetLastAvaError (_DAvatarXEvents_GetLastAvaErrorEventHandler eh)
        {
            lock(this)
            {
                if (m_aEventSinkHelpers == null)
                    return;
                Int32 count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    _DAvatarXEvents_SinkHelper esh = (_DAvatarXEvents_SinkHelper)m_aEventSinkHelpers[index];
                    if ((esh.m_GetLastAvaErrorDelegate != null) &&
                        (esh.m_GetLastAvaErrorDelegate.Equals(eh)))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(esh.m_dwCookie);
                        if (count > 1)
                            break;
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
        }

        public _DAvatarXEvents_EventProvider (Object container)
        {
            // An object that does not implement IConnectionPointContainer makes this cast throw
            // InvalidCastException, and no provider is created.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        }

        public void Dispose ()
        {
            // Finalize runs first, and then SuppressFinalize stops the garbage collector from
            // running the finalizer again for this instance.
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
