using System.Collections.Generic;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Common;
using Zenmevio.Client.Utils.AdrBook.ImportExportUtil;
using Zenmevio.Client.Utils.AdrBook;
using Zenmevio.Common.Expt;

namespace Zenmevio.Client.Pc
{
  public interface IImportExportManager
  {
    void Export();
    void Import();
    /// <summary>
    /// Each contact is paired with a string value taken in by this bulk import.
    /// </summary>
    void Import(Dictionary<Contact, string> ImportList);
    void ImportAdrBook();
  }
}
