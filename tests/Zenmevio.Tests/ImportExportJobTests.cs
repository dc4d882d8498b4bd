using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.CustomEmotionUI;
using Zenmevio.Client.Pc.ImportExport.ImportAddressBook;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The import and export jobs (H1-H4) through the plugins the import/export manager lists, the
    /// import window's reading of them, the address-book wizard's first step and the emoticon pack.
    /// </summary>
    public class ImportExportJobTests
    {
        private const string TwoBuddies = "<Contacts>\r\n"
            + "<Contact><MobileNo>13900000002</MobileNo><Name>Bobby</Name><Nickname>Bob</Nickname></Contact>\r\n"
            + "<Contact><MobileNo>13900000003</MobileNo><Name>Carol Wu</Name><Nickname>Carol</Nickname></Contact>\r\n"
            + "</Contacts>";

        private static string Temp(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "zenmevio-h-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        // a private field or method of a window the test builds without its framework
        private static object Call(object target, string method)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, null);
        }

        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        [Fact]
        public void H1_the_listed_exporters_write_every_buddy_and_the_export_takes_this_systems_path()
        {
            List<ImportExportManager.ImportExportPlugin> plugins = new ImportExportManager(null).GetExportPlugins();
            string csv = Temp("buddies.csv"), fcl = Path.Combine(Path.GetDirectoryName(csv), "buddies.fcl");
            ((IExportContacts)plugins[0].ImportExportObject).ExportContacts(null, csv, TwoBuddies);
            ((IExportContacts)plugins[1].ImportExportObject).ExportContacts(null, fcl, TwoBuddies);

            string text = File.ReadAllText(csv, Encoding.GetEncoding("gb2312"));
            Assert.Contains("\"13900000002\",\"Bobby\",\"Bob\"", text);
            Assert.Contains("\"13900000003\",\"Carol Wu\",\"Carol\"", text);
            XmlDocument doc = new XmlDocument();
            doc.Load(fcl);
            Assert.Equal(2, doc.SelectNodes("Contacts/Contact").Count);

            // the save dialog hands back a path of this system (no backslash on Mono)
            ExportForm form = (ExportForm)FormatterServices.GetUninitializedObject(typeof(ExportForm));
            Set(form, "txtFilePath", new TextBox { Text = csv });
            Assert.True((bool)Call(form, "CanExport"));
            Set(form, "txtFilePath", new TextBox { Text = "buddies.csv" });
            Assert.False((bool)Call(form, "CanExport"));
        }

        [Fact]
        public void H2_the_import_window_lists_the_people_of_a_csv_and_a_vcard_that_have_a_number_or_an_id()
        {
            List<ImportExportManager.ImportExportPlugin> plugins = new ImportExportManager(null).GetImportPlugins();
            string csv = Temp("buddies.csv");
            File.WriteAllText(csv, "Name,MobileNo\r\nCarol Wu,139-0000-0003\r\nNo number,\r\nBobby,13900000002\r\n");
            List<string[]> rows = ImportForm.ReadContacts(((IImportContacts)plugins[0].ImportExportObject).GetContactsXML(null, csv));
            Assert.Equal(2, rows.Count);
            Assert.Equal(new string[] { "Carol Wu", "13900000003", "" }, rows[0]);
            Assert.Equal("Bobby", rows[1][0]);

            string vcf = Temp("buddy.vcf");
            File.WriteAllText(vcf, "BEGIN:VCARD\r\nN:Wu;Carol;;;\r\nTEL;CELL;VOICE:13900000003\r\nEND:VCARD\r\n");
            rows = ImportForm.ReadContacts(((IImportContacts)plugins[2].ImportExportObject).GetContactsXML(null, vcf));
            Assert.Equal(new string[] { "WuCarol", "13900000003", "" }, rows[0]);
        }

        [Fact]
        public void H3_the_address_book_wizard_takes_a_file_chosen_on_this_system()
        {
            string csv = Temp("adrbook.csv");
            File.WriteAllText(csv, "姓名,手机1\r\n张三,13800138000\r\n");
            AdrBookStep0 step = (AdrBookStep0)FormatterServices.GetUninitializedObject(typeof(AdrBookStep0));
            Set(step, "rbOutlook", new RadioButton());
            Set(step, "rbCSV", new RadioButton { Checked = true });
            Set(step, "txtPath", new TextBox { Text = csv });
            Assert.True((bool)Call(step, "CanImport"));
            Set(step, "txtPath", new TextBox { Text = "adrbook.csv" });
            Assert.False((bool)Call(step, "CanImport"));

            // the wizard reads a .csv with the manager's first plugin: the columns keep their names
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(((IImportContacts)new ImportExportManager(null).GetImportPlugins()[0].ImportExportObject).GetContactsXML(null, csv));
            Assert.Equal("13800138000", doc.SelectSingleNode("Contacts/Contact/手机1").InnerText);
        }

        [Fact]
        public void H4_an_emoticon_pack_as_the_manager_exports_it_unpacks_as_the_pack_import_reads_it()
        {
            string image = Temp("smile.png");
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(20, 20))
            {
                bitmap.Save(image, System.Drawing.Imaging.ImageFormat.Png);
            }
            XmlDocument list = new XmlDocument();
            list.LoadXml("<CustomEmotions><ce Name=\"smile\" ShortCut=\"/sm\" FileName=\"smile.png\"/></CustomEmotions>");
            string pack = Path.Combine(Path.GetDirectoryName(image), "my.ffl");
            GZipCompressXml.Compress(new List<string> { image }, pack, list);

            string dir = Path.Combine(Path.GetDirectoryName(image), "out");
            GZipCompressXml.DeCompress(pack, dir);
            XmlDocument read = new XmlDocument();
            read.Load(Path.Combine(dir, "list.xml"));
            Assert.Equal("/sm", ((XmlElement)read.SelectSingleNode("CustomEmotions/ce")).GetAttribute("ShortCut"));
            Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(Path.Combine(dir, "smile.png")));
        }
    }
}
