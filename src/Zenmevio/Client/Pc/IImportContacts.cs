/*
 * Each contact importer reads the file at the given path into an XML string and reports its Filter
 * and ImportContactType.
 */
using System;
using System.Windows.Forms;
using Zenmevio.Common;
using WelreTia;

namespace Zenmevio.Client.Pc
{
  public interface IImportContacts
  {
    string GetContactsXML(IWin32Window owner,string filePath);
    string Filter
    {
      get;
    }
    ImportContactType Type
    {
      get;
    }
    
  }
}
