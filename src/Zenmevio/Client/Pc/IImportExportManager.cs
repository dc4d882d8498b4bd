/*
 * Exports and imports contacts; one Import overload takes a ready map from each Contact to a
 * string.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc
{
  public interface IImportExportManager
  {
    void Export();
    void Import();
    void Import(Dictionary<Contact, string> ImportList);
    void ImportAdrBook();
  }
}
