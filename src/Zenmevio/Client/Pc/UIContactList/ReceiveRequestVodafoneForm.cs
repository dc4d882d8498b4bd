using WelreTia;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// The add-buddy request form for a user of the partner carrier, whose request carries no
    /// words of its own.
    /// </summary>
    public class ReceiveRequestVodafoneForm : ReceiveRequestBySIDForm
    {
        public ReceiveRequestVodafoneForm(IFrameworkWindow framework, Contact contact)
            : base(framework, contact, null, null, false)
        {
        }
    }
}
