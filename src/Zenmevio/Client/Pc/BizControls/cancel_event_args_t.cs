/*
 * A CancelEventArgs that also carries one caller-chosen value of type t_context, so a cancelable
 * event can hand its handler extra data.
 */
using System.ComponentModel;

namespace Zenmevio.Client.Pc.BizControls
{
    public class cancel_event_args_t<t_context> : CancelEventArgs
    {
        public cancel_event_args_t() : base()
        {
        }
        public cancel_event_args_t(bool fCancel) : base(fCancel)
        {
        }
        public cancel_event_args_t(bool fCancel, t_context context) : base(fCancel)
        {
            this.context = context;
        }

        public t_context context;
    }
}
