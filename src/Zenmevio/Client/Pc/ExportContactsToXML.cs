/*
 * Writes an already serialized XML contact list to a file with the fcl extension. It puts an XML
 * declaration first, and the encoding named there matches the encoding the writer was created
 * with.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    internal class ExportContactsToXML : IExportContacts
    {
        #region IExportContacts 成员

        public string Filter
        {
            get { return string.Format(@"{0} files (*.fcl)|*.fcl", AppDictionary.ShortEnglishName); }
        }

        public void ExportContacts(IWin32Window owner, string filePath, string xmlContacts)
        {
            StreamWriter sw;
            string encoding = string.Empty;
            try
            {
                sw = new StreamWriter(filePath, false, Encoding.GetEncoding("gb2312"));
                // BodyName is kept so that the declaration written below names the same encoding
                // as the file's bytes.
                encoding = Encoding.GetEncoding("gb2312").BodyName;
            }
            catch (ArgumentNullException)
            {
                sw = new StreamWriter(filePath, false, Encoding.Default);
                encoding = Encoding.Default.BodyName;
            }
            using (sw)
            {
                //加上头
                string fileContent = @"<?xml version=""1.0"" encoding=""" + encoding + @""" ?>" + "\r\n";
                // The contacts string is appended exactly as given, after the declaration and a
                // CRLF.
                fileContent += xmlContacts;
                sw.Write(fileContent);
                sw.Flush();
            }
        }

        #endregion
    }
}
