/*
 * Turns an XML contact list into CSV text and writes it to a file. The root element's children are
 * the records. The element names of the first record's children become the quoted header row. Each
 * record's child inner texts become one quoted, comma-separated row ending in CRLF. The whole text
 * is built in a StringBuilder and then written in one call, replacing any existing file.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace Zenmevio.Client.Pc
{
    internal class ExportContactsToCVS : IExportContacts
    {
        #region IExportContacts 成员

        public string Filter
        {
            get { return @"csv files (*.csv)|*.csv"; }
        }

        public void ExportContacts(IWin32Window owner, string filePath, string xmlContacts)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlContacts);
            // If the root element is empty, the method returns before a writer is created, so no
            // file is written.
            if (xmlDoc.DocumentElement.ChildNodes.Count == 0)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            int i;
            //头
            for (i = 0; i < xmlDoc.DocumentElement.ChildNodes[0].ChildNodes.Count; i++)
            {
                //标题
                sb.Append(string.Format("\"{0}\"", xmlDoc.DocumentElement.ChildNodes[0].ChildNodes[i].Name));
                // The last field of a line gets CRLF instead of a comma, so the names Name and
                // Phone give "Name","Phone" followed by a line break.
                if (i != xmlDoc.DocumentElement.ChildNodes[0].ChildNodes.Count - 1)
                {
                    sb.Append(",");
                }
                else
                {
                    sb.Append("\r\n");
                }
            }
            foreach (XmlNode xmlNode in xmlDoc.DocumentElement.ChildNodes)
            {
                for (i = 0; i < xmlNode.ChildNodes.Count; i++)
                {
                    // Embedded quotes are doubled so each quoted field reads back as one value:
                    // Say "Hi" is written as "Say ""Hi""".
                    string temp = xmlNode.ChildNodes[i].InnerText.Replace("\"", "\"\"");
                    sb.Append(string.Format("\"{0}\"", temp));
                    if (xmlNode.ChildNodes.Count - 1 != i)
                    {
                        sb.Append(",");
                    }
                    else
                    {
                        sb.Append("\r\n");
                    }
                }
            }
            StreamWriter sw;
            try
            {
                // Passing false overwrites the file. The writer is first created with gb2312, and
                // only an ArgumentNullException makes it retry with Encoding.Default.
                sw = new StreamWriter(filePath, false, Encoding.GetEncoding("gb2312"));
            }
            catch (ArgumentNullException)
            {
                sw = new StreamWriter(filePath, false, Encoding.Default);
            }
            // Disposing the writer closes the file, whichever of the two paths created it.
            using (sw)
            {
                sw.Write(sb.ToString());
                sw.Flush();
            }
        }

        #endregion
    }
}
