/*
 * Loads an XML contacts file chosen through the .fcl filter and returns its markup as is, without
 * checking or reshaping the elements.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc
{
    class ImportContactsFromXML:IImportContacts
    {
        #region IImportContacts Members

        public string GetContactsXML(IWin32Window owner, string filePath)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver set, external entities and DTD references in the file are not
            // fetched during loading.
            doc.XmlResolver = null;
            doc.Load(filePath);
            return doc.InnerXml;
        }

        public string Filter
        {
            get { return string.Format("{0} files (*.fcl)|*.fcl", AppDictionary.ShortEnglishName); }
        }

        public ImportContactType Type
        {
            get
            {
                return ImportContactType.FetionXml;
            }
        }
        #endregion
    }
}
