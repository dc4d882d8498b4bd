/*
 * Converts a CSV file into an XML string whose root is a Contacts element. The first CSV row
 * supplies the element names, and each later row becomes one Contact element with one child
 * element per header column. The class also supplies the file-dialog filter and reports the Csv
 * import type.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc
{
    internal class ImportContactsFromCSV : IImportContacts
    {
        public string GetContactsXML(IWin32Window owner, string filePath)
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw);

            xw.Formatting = Formatting.None;
            xw.WriteStartElement("Contacts");

            // The file is read with the system's default code page, unless a byte order mark is
            // found, because the third argument turns on BOM detection.
            StreamReader sr = new StreamReader(filePath, System.Text.Encoding.Default, true);
            CSVReader csvreader = new CSVReader(sr);
            string[] strs;

            strs = csvreader.readNext();
            // A file with no header row throws here, before any contact is written.
            if (strs == null)
            {
                throw new Exception("csv文件错误");
            }
            List<string> columns = new List<string>(strs);


            strs = csvreader.readNext();
            while (strs != null)
            {
                xw.WriteStartElement("Contact");
                // The loop runs over the header columns, not over the row's fields. A short row
                // gets empty elements for its missing fields, and fields beyond the header are
                // dropped: with header "name,mob" and row "Li", the output is a name element
                // holding Li and an empty mob element.
                for (int i = 0; i < columns.Count; i++)
                {
                    string keyvalue;
                    if (strs.Length > i)
                    {
                        keyvalue = strs[i];
                        // Quotes become the text "&quot;", which the writer escapes again as
                        // "&amp;quot;".
                        keyvalue = keyvalue.Replace("\"", "&quot;");
                    }
                    else
                    {
                        keyvalue = string.Empty;
                    }
                    // The header text is used as the element name as it stands, so each header
                    // cell must be a name the XML writer accepts.
                    xw.WriteElementString(columns[i], keyvalue);
                }

                xw.WriteEndElement();
                strs = csvreader.readNext();
            }
            xw.WriteEndElement();
            // The output has no XML declaration, because WriteStartDocument is never called.
            return sw.ToString();
        }

        public string Filter
        {
            get { return "csv files (*.csv)|*.csv"; }
        }

        public ImportContactType Type
        {
            get { return ImportContactType.Csv; }
        }

        private string _split = ",";
    }
}
