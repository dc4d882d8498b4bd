/*
 * Reads contacts from the local Outlook profile through COM interop and turns them into a Contacts
 * XML string. GetContactsXML opens the default contacts folder and passes it, then each of its
 * direct subfolders, to GetContactByMAPIFolder. That method appends one Contact element per
 * contact item to the shared XmlTextWriter. Each Contact carries one number picked from several
 * phone fields, a display name, a nickname and a set of Chinese-named detail elements.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.IO;


namespace Zenmevio.Client.Pc
{
    class ImportContactsFromOutlook:IImportContacts
    {
        #region IImportContacts Members

        public string GetContactsXML(IWin32Window owner, string filePath)
        {
            // The writer targets an in-memory StringWriter, so the finished XML is read back from
            // it as text once the root element is ended.
            StringWriter strWriter = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(strWriter);
            writer.Formatting = Formatting.None;
            writer.WriteStartElement("Contacts");
            { 
                Microsoft.Office.Interop.Outlook.Application outlook = new
                  Microsoft.Office.Interop.Outlook.ApplicationClass();
                Microsoft.Office.Interop.Outlook.NameSpace outlookNs = outlook.Session;
                Microsoft.Office.Interop.Outlook.MAPIFolder contactFolder = outlookNs.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderContacts);
                // When the default contacts folder has no items, the method returns an empty
                // string at once, so no root element is produced and subfolders are not read.
                if (contactFolder.Items.Count == 0)
                {
                    return "";
                }
                GetContactByMAPIFolder(writer, contactFolder);
                // Only the immediate subfolders are visited; GetContactByMAPIFolder does not
                // recurse, so deeper folders are not read.
                foreach (Microsoft.Office.Interop.Outlook.MAPIFolder subContactFolder in contactFolder.Folders)
                {
                    GetContactByMAPIFolder(writer, subContactFolder);
                }

                // Ends the Contacts root element before the text is taken from strWriter.
                writer.WriteEndElement();
                
            }
            return strWriter.ToString();
            
        }

        private static void GetContactByMAPIFolder(XmlTextWriter writer, Microsoft.Office.Interop.Outlook.MAPIFolder folder)
        {
            // Items that are not ContactItem are skipped.
            foreach (Object item in folder.Items)
            {
                if (item is Microsoft.Office.Interop.Outlook.ContactItem)
                {
                    Microsoft.Office.Interop.Outlook.ContactItem contact = item as Microsoft.Office.Interop.Outlook.ContactItem;
                    long mobileno = 0;
                    // Tries the phone fields in a fixed order (mobile, business, home, business
                    // fax, assistant, second business, second home) and stops at the first that
                    // TryParseMobileNoExtend accepts; that parsed value becomes MobileNo.
                    if (!Zenmevio.Utils.ZenmevioHelper.TryParseMobileNoExtend(contact.MobileTelephoneNumber, out mobileno))
                        if (!Zenmevio.Utils.ZenmevioHelper.TryParseMobileNoExtend(contact.BusinessTelephoneNumber, out mobileno))
                            if (!Zenmevio.Utils.ZenmevioHelper.TryParseMobileNoExtend(contact.HomeTelephoneNumber, out mobileno))
                                if (!Zenmevio.Utils.ZenmevioHelper.TryParseMobileNoExtend(contact.BusinessFaxNumber, out mobileno))
                                    if (!Zenmevio.Utils.ZenmevioHelper.TryParseMobileNoExtend(contact.AssistantTelephoneNumber, out mobileno))
                                        if (!Zenmevio.Utils.ZenmevioHelper.TryParseMobileNoExtend(contact.Business2TelephoneNumber, out mobileno))
                                            Zenmevio.Utils.ZenmevioHelper.TryParseMobileNoExtend(contact.Home2TelephoneNumber, out mobileno);
                    
                    writer.WriteStartElement("Contact");
                    // A number of 0 is written as an empty MobileNo element rather than the digit
                    // 0.
                    writer.WriteElementString("MobileNo", mobileno.ToString().Equals("0") ? string.Empty : mobileno.ToString());
                    // Joins LastName and FirstName with no separator, treating null parts as
                    // empty, so last name Smith and first name Ann give SmithAnn; if both are
                    // empty, NickName is used instead.
                    string name=(contact.LastName??"")+(contact.FirstName??"");
                    if (name == "")
                    {
                        name = contact.NickName;
                    }
                    writer.WriteElementString("Name", name);
                    writer.WriteElementString("Nickname", contact.NickName ?? "");
                    
                    // The Chinese-named elements hold the name again beside raw Outlook fields;
                    // the raw mobile field is written here even when MobileNo holds a number
                    // parsed from another phone field.
                    writer.WriteElementString("姓名", name);
                    writer.WriteElementString("手机1", contact.MobileTelephoneNumber);
                    writer.WriteElementString("职位", contact.JobTitle);
                    writer.WriteElementString("公司", contact.CompanyName);
                    // Address parts are concatenated in country, state, city, street, postal code
                    // order with no separators, the same order the vCard importer builds.
                    writer.WriteElementString("公司地址", string.Format("{0}{1}{2}{3}{4}", contact.BusinessAddressCountry, contact.BusinessAddressState, contact.BusinessAddressCity, contact.BusinessAddressStreet, contact.BusinessAddressPostalCode));
                    writer.WriteElementString("居住地址", string.Format("{0}{1}{2}{3}{4}", contact.HomeAddressCountry, contact.HomeAddressState, contact.HomeAddressCity, contact.HomeAddressStreet, contact.HomeAddressPostalCode));
                    writer.WriteElementString("家庭电话号码", contact.HomeTelephoneNumber);
                    writer.WriteElementString("办公电话号码", contact.BusinessTelephoneNumber);
                    writer.WriteElementString("电子邮件地址", contact.Email1Address);
                    writer.WriteEndElement();
                }
            }
        }

        public string Filter
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public Zenmevio.Common.ImportContactType Type
        {
            // Identifies this importer as the Outlook source.
            get { return Zenmevio.Common.ImportContactType.OutLook; }
        }

        #endregion
    }
}
