using WelreTia;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// The add-buddy request form for a request made with my mobile number: the answer is sent as
    /// a request by mobile.
    /// </summary>
    public class ReceiveRequestByMobileNoForm : ReceiveRequestBySIDForm
    {
        public ReceiveRequestByMobileNoForm(IFrameworkWindow framework, Contact contact, string desc, int? invitePhrase)
            : base(framework, contact, desc, invitePhrase, true)
        {
        }
    }
}
