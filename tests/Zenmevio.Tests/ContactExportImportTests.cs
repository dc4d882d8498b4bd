/*
 * Drives the contact exporters and importers the way the import/export manager does: each one is
 * created from its full type name in the assembly that holds IExportContacts, then given a file
 * path. Export tests pass a fixed Contacts XML and read the written file back as gb2312 text.
 * Import tests write a file in a chosen encoding and load the returned Contacts XML to check each
 * contact's child elements. Round-trip tests pass the exporter's file to the matching importer,
 * and every test uses its own temporary file.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;
using Zenmevio.Client.Pc;

namespace Zenmevio.Tests
{
    /// <summary>
    /// Export of buddies to CSV and .fcl and import parsing of CSV, .fcl and vCard,
    /// through the exporters and importers the import/export manager creates by type name.
    /// </summary>
    public class ContactExportImportTests
    {
        /// <summary>
        /// Two contacts cover the export edge cases: a non-ASCII name, a nickname whose double
        /// quote CSV must double, and a second contact whose empty FetionId and Nickname are still
        /// present as elements, so both rows keep four columns.
        /// </summary>
        private const string TwoContacts =
            "<Contacts>\r\n" +
            "<Contact><FetionId>123456</FetionId><MobileNo>13800000001</MobileNo><Name>张三</Name><Nickname>a\"b</Nickname></Contact>\r\n" +
            "<Contact><FetionId></FetionId><MobileNo>13800000002</MobileNo><Name>Li</Name><Nickname></Nickname></Contact>\r\n" +
            "</Contacts>";

        // ImportExportManager's plugins name their worker by type name and create it by reflection.
        private static T Plugin<T>(string typeName)
        {
            // GetType needs the namespace-qualified name. An unknown name gives null, and
            // CreateInstance then throws, so a renamed plugin fails here rather than in an
            // assertion.
            return (T)Activator.CreateInstance(typeof(IExportContacts).Assembly.GetType(typeName));
        }

        private static string TempFile(string extension)
        {
            // A GUID in N format makes each name unique, so no two tests share a file.
            return Path.Combine(Path.GetTempPath(), "zenmevio-ie-" + Guid.NewGuid().ToString("N") + extension);
        }

        private static string WriteFile(string extension, string text, Encoding encoding)
        {
            string path = TempFile(extension);
            // WriteAllText writes the encoding's byte-order mark, so new UTF8Encoding(true) files
            // start with one and ASCII files do not; the import tests use both.
            File.WriteAllText(path, text, encoding);
            return path;
        }

        [Fact]
        public void Export_to_csv_writes_the_first_contacts_element_names_as_header_and_a_quoted_row_per_contact()
        {
            string path = TempFile(".csv");
            Plugin<IExportContacts>("Zenmevio.Client.Pc.ExportContactsToCVS").ExportContacts(null, path, TwoContacts);

            // Splitting with StringSplitOptions.None keeps empty pieces, so a trailing CRLF shows
            // up as a final empty string.
            string[] lines = File.ReadAllText(path, Encoding.GetEncoding("gb2312")).Split(new[] { "\r\n" }, StringSplitOptions.None);
            Assert.Equal("\"FetionId\",\"MobileNo\",\"Name\",\"Nickname\"", lines[0]);
            // a"b becomes "a""b": the field is quoted and its inner quote is doubled.
            Assert.Equal("\"123456\",\"13800000001\",\"张三\",\"a\"\"b\"", lines[1]);
            // Empty elements still give quoted empty fields, which keeps the columns lined up with
            // the header.
            Assert.Equal("\"\",\"13800000002\",\"Li\",\"\"", lines[2]);
            Assert.Equal("", lines[3]);
        }

        [Fact]
        public void Exporting_no_contacts_to_csv_leaves_an_existing_file_alone()
        {
            string path = WriteFile(".csv", "old", Encoding.ASCII);
            // A Contacts root with no children gives nothing to write, and the file must keep its
            // "old" text rather than be truncated.
            Plugin<IExportContacts>("Zenmevio.Client.Pc.ExportContactsToCVS").ExportContacts(null, path, "<Contacts></Contacts>");
            Assert.Equal("old", File.ReadAllText(path));
        }

        [Fact]
        public void An_exported_csv_file_imports_back_with_the_same_contacts()
        {
            string path = TempFile(".csv");
            Plugin<IExportContacts>("Zenmevio.Client.Pc.ExportContactsToCVS").ExportContacts(null, path, TwoContacts);

            IImportContacts importer = Plugin<IImportContacts>("Zenmevio.Client.Pc.ImportContactsFromCSV");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(importer.GetContactsXML(null, path));
            Assert.Equal(2, doc.DocumentElement.ChildNodes.Count);
            Assert.Equal("13800000002", doc.DocumentElement.ChildNodes[1]["MobileNo"].InnerText);
            // the importer writes a quote as the text "&quot;"
            Assert.Equal("a&quot;b", doc.DocumentElement.ChildNodes[0]["Nickname"].InnerText);
        }

        [Fact]
        public void Export_to_fcl_writes_a_declaration_of_its_encoding_and_imports_back_as_the_same_xml()
        {
            string path = TempFile(".fcl");
            Plugin<IExportContacts>("Zenmevio.Client.Pc.ExportContactsToXML").ExportContacts(null, path, TwoContacts);
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"" + Encoding.GetEncoding("gb2312").BodyName + "\" ?>",
                File.ReadAllText(path, Encoding.GetEncoding("gb2312")));

            string xml = Plugin<IImportContacts>("Zenmevio.Client.Pc.ImportContactsFromXML").GetContactsXML(null, path);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            Assert.Equal("张三", doc.DocumentElement.ChildNodes[0]["Name"].InnerText);
            Assert.Equal("123456", doc.DocumentElement.ChildNodes[0]["FetionId"].InnerText);
            Assert.Equal(2, doc.DocumentElement.ChildNodes.Count);
        }

        [Fact]
        public void Csv_import_fits_each_row_to_the_header_and_keeps_a_quoted_field_across_lines()
        {
            // The header has three columns. Row one has two fields. Row two has four: a quoted
            // name containing a comma, the mobile, a quoted note spanning a CRLF, and a fourth
            // field that has no header.
            string path = WriteFile(".csv",
                "Name,MobileNo,Note\r\nWang,13800000003\r\n\"Zhao, Jr\",13800000004,\"two\r\nlines\",extra\r\n",
                new UTF8Encoding(true));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Plugin<IImportContacts>("Zenmevio.Client.Pc.ImportContactsFromCSV").GetContactsXML(null, path));

            XmlNodeList contacts = doc.DocumentElement.ChildNodes;
            Assert.Equal(2, contacts.Count);
            Assert.Equal("", contacts[0]["Note"].InnerText);
            Assert.Equal("Zhao, Jr", contacts[1]["Name"].InnerText);
            // The line break inside the quoted note is normalised before the compare, so CRLF and
            // LF both pass.
            Assert.Equal("two\nlines", contacts[1]["Note"].InnerText.Replace("\r\n", "\n"));
            // The header-less fourth field is dropped, which leaves Name, MobileNo and Note.
            Assert.Equal(3, contacts[1].ChildNodes.Count);
        }

        [Fact]
        public void Csv_import_of_an_empty_file_fails()
        {
            string path = WriteFile(".csv", "", Encoding.ASCII);
            Assert.ThrowsAny<Exception>(() => Plugin<IImportContacts>("Zenmevio.Client.Pc.ImportContactsFromCSV").GetContactsXML(null, path));
        }

        [Fact]
        public void Vcard_import_reads_name_mobile_company_a_seven_part_work_address_and_a_one_part_home_address()
        {
            string path = WriteFile(".vcf",
                "BEGIN:VCARD\r\nVERSION:2.1\r\nN:Smith;John;;;\r\nTEL;CELL;VOICE:13800000005\r\n" +
                "ORG:Acme;Sales\r\nTITLE:Engineer\r\nADR;WORK:;;Street 1;City;Region;100000;Country\r\nADR;HOME:Block A\\; Room 2\r\n" +
                "EMAIL;PREF;INTERNET:john@example.com\r\nEND:VCARD\r\n",
                new UTF8Encoding(true));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Plugin<IImportContacts>("Zenmevio.Client.Pc.ImportContactsFromVcard").GetContactsXML(null, path));

            XmlNode c = doc.DocumentElement.ChildNodes[0];
            // The N parts Smith and John are joined with no separator, and the empty trailing
            // parts add nothing.
            Assert.Equal("SmithJohn", c["Name"].InnerText);
            Assert.Equal("13800000005", c["MobileNo"].InnerText);
            // Only the first ORG part is kept; Sales is dropped.
            Assert.Equal("Acme", c["公司"].InnerText);
            Assert.Equal("Engineer", c["职位"].InnerText);
            // The two empty leading ADR parts are skipped, and the rest are joined as country,
            // region, city, street, postal code: Country + Region + City + Street 1 + 100000.
            Assert.Equal("CountryRegionCityStreet 1100000", c["公司地址"].InnerText);
            // The backslash-escaped semicolon comes out as a plain semicolon and does not split
            // the value.
            Assert.Equal("Block A; Room 2", c["居住地址"].InnerText);
            Assert.Equal("john@example.com", c["电子邮件地址"].InnerText);
        }

        [Fact]
        public void Vcard_import_keeps_an_ampersand_in_a_name_a_company_or_an_address()
        {
            string path = WriteFile(".vcf",
                "BEGIN:VCARD\r\nN:Tom & Jerry\r\nORG:AT&T\r\nADR;HOME:Lane 3 & 4\r\nEND:VCARD\r\n", Encoding.ASCII);
            XmlDocument doc = new XmlDocument();
            // LoadXml succeeds only if the importer escaped each bare ampersand; InnerText then
            // returns the plain character.
            doc.LoadXml(Plugin<IImportContacts>("Zenmevio.Client.Pc.ImportContactsFromVcard").GetContactsXML(null, path));

            XmlNode c = doc.DocumentElement.ChildNodes[0];
            Assert.Equal("Tom & Jerry", c["Name"].InnerText);
            Assert.Equal("AT&T", c["公司"].InnerText);
            Assert.Equal("Lane 3 & 4", c["居住地址"].InnerText);
        }

        [Fact]
        public void Vcard_import_refuses_a_file_that_does_not_begin_with_a_card_and_skips_a_card_without_a_name()
        {
            IImportContacts importer = Plugin<IImportContacts>("Zenmevio.Client.Pc.ImportContactsFromVcard");
            // A first line other than BEGIN:VCARD is refused before any card is read.
            Assert.Throws<NotSupportedException>(() => importer.GetContactsXML(null, WriteFile(".vcf", "hello\r\n", Encoding.ASCII)));
            // A card with a phone but no N line adds no contact, so the result is exactly the
            // empty root.
            Assert.Equal("<Contacts></Contacts>",
                importer.GetContactsXML(null, WriteFile(".vcf", "BEGIN:VCARD\r\nTEL;CELL;VOICE:1\r\nEND:VCARD\r\n", Encoding.ASCII)));
        }
    }
}
