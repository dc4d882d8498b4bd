/*
 * Exports contacts given as an XML string to a file path under an owner window, and exposes a
 * Filter string alongside.
 */
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    public interface IExportContacts
    {
        void ExportContacts(IWin32Window owner, string filePath, string xmlContacts);

        string Filter { get; }
    }
}
