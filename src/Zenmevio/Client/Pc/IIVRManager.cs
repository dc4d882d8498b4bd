/*
 * Starts IVR for any number of contact URIs, with an overload that says whether to show a contact
 * selection form first.
 */
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
  public interface IIVRManager
  {
    void StartIVR(IWin32Window owner, params string[] contactUris);
    void StartIVR(IWin32Window owner, bool showSelectContactsForm, params string[] contactUris);
  }
}
