/*
 * Exporter for the vCard format whose Filter getter and ExportContacts method both throw a plain
 * Exception when called.
 */
using System;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    internal class ExportContactsToVCard : IExportContacts
    {
        #region IExportContacts 成员

        public string Filter
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public void ExportContacts(IWin32Window owner, string filePath, string xmlContacts)
        {
            // The method throws before any file is opened or created.
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
