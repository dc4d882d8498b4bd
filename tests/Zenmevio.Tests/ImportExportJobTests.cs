/*
 * Checks the contact import/export plugins, the import window, the address-book wizard and the
 * emoticon pack against real files in per-call temporary folders. Forms are either built without
 * running their constructors, with only the fields a check reads put in by reflection, or created
 * for real with stubbed connection, account and framework interfaces. Plugins are taken by their
 * position in the manager's export and import lists. The address-book import shares static lists
 * with the wizard's steps, so that test clears them before and after it runs.
 */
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
    /// The import and export jobs through the plugins the import/export manager lists, the
    /// import window's reading of them, the address-book wizard's first step and the emoticon pack.
    /// </summary>
    public class ImportExportJobTests
    {
        private const string TwoBuddies = "<Contacts>\r\n"
            + "<Contact><MobileNo>13900000002</MobileNo><Name>Bobby</Name><Nickname>Bob</Nickname></Contact>\r\n"
            + "<Contact><MobileNo>13900000003</MobileNo><Name>Carol Wu</Name><Nickname>Carol</Nickname></Contact>\r\n"
            + "</Contacts>";

        /// <summary>
        /// Each call makes a new folder named by a fresh GUID, so tests never share files; nothing
        /// is deleted afterwards.
        /// </summary>
        private static string Temp(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "zenmevio-h-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        // a private field or method of a window the test builds without its framework
        private static object Call(object target, string method)
        {
            // Reflection on a non-public instance method; a wrong name makes GetMethod return
            // null, and the test then fails with a NullReferenceException rather than an
            // assertion.
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, null);
        }

        private static void Set(object target, string field, object value)
        {
            // Same lookup for fields: only non-public instance fields of the object's runtime type
            // are reachable.
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        [Fact]
        public void The_listed_exporters_write_every_buddy_and_the_export_takes_this_systems_path()
        {
            // Export plugin 0 writes CSV and plugin 1 writes the XML-based .fcl file, as the
            // assertions below read them.
            List<ImportExportManager.ImportExportPlugin> plugins = new ImportExportManager(null).GetExportPlugins();
            // The .fcl goes into the same fresh folder as the CSV.
            string csv = Temp("buddies.csv"), fcl = Path.Combine(Path.GetDirectoryName(csv), "buddies.fcl");
            ((IExportContacts)plugins[0].ImportExportObject).ExportContacts(null, csv, TwoBuddies);
            ((IExportContacts)plugins[1].ImportExportObject).ExportContacts(null, fcl, TwoBuddies);

            // The CSV is read back as gb2312, and each buddy must appear as a quoted mobile, name
            // and nickname triple in the order of the XML.
            string text = File.ReadAllText(csv, Encoding.GetEncoding("gb2312"));
            Assert.Contains("\"13900000002\",\"Bobby\",\"Bob\"", text);
            Assert.Contains("\"13900000003\",\"Carol Wu\",\"Carol\"", text);
            XmlDocument doc = new XmlDocument();
            doc.Load(fcl);
            // Both Contact elements of the source XML must survive the round trip.
            Assert.Equal(2, doc.SelectNodes("Contacts/Contact").Count);

            // the save dialog hands back a path of this system (no backslash on Mono)
            ExportForm form = (ExportForm)FormatterServices.GetUninitializedObject(typeof(ExportForm));
            // Only the text box that CanExport reads is set on the unconstructed form; a full path
            // from the temp folder passes.
            Set(form, "txtFilePath", new TextBox { Text = csv });
            Assert.True((bool)Call(form, "CanExport"));
            Set(form, "txtFilePath", new TextBox { Text = "buddies.csv" });
            // A bare file name with no directory is refused.
            Assert.False((bool)Call(form, "CanExport"));
        }

        [Fact]
        public void The_import_window_lists_the_people_of_a_csv_and_a_vcard_that_have_a_number_or_an_id()
        {
            List<ImportExportManager.ImportExportPlugin> plugins = new ImportExportManager(null).GetImportPlugins();
            string csv = Temp("buddies.csv");
            // The middle row has no number, and the first writes it with dashes.
            File.WriteAllText(csv, "Name,MobileNo\r\nCarol Wu,139-0000-0003\r\nNo number,\r\nBobby,13900000002\r\n");
            // ReadContacts turns the plugin's XML into rows of name, mobile and a third column;
            // the numberless row is dropped, leaving 2 rows.
            List<string[]> rows = ImportForm.ReadContacts(((IImportContacts)plugins[0].ImportExportObject).GetContactsXML(null, csv));
            Assert.Equal(2, rows.Count);
            // The dashes are stripped: 139-0000-0003 becomes 13900000003, and the third column is
            // empty for a CSV row.
            Assert.Equal(new string[] { "Carol Wu", "13900000003", "" }, rows[0]);
            Assert.Equal("Bobby", rows[1][0]);

            string vcf = Temp("buddy.vcf");
            File.WriteAllText(vcf, "BEGIN:VCARD\r\nN:Wu;Carol;;;\r\nTEL;CELL;VOICE:13900000003\r\nEND:VCARD\r\n");
            // Import plugin 2 reads the vCard.
            rows = ImportForm.ReadContacts(((IImportContacts)plugins[2].ImportExportObject).GetContactsXML(null, vcf));
            // The N field's family and given parts are joined with no space, so Wu;Carol gives
            // WuCarol.
            Assert.Equal(new string[] { "WuCarol", "13900000003", "" }, rows[0]);
        }

        [Fact]
        public void The_address_book_wizard_takes_a_file_chosen_on_this_system()
        {
            string csv = Temp("adrbook.csv");
            // The header row's column names become element names in the plugin's XML, as the check
            // at the end reads.
            File.WriteAllText(csv, "姓名,手机1\r\n张三,13800138000\r\n");
            AdrBookStep0 step = (AdrBookStep0)FormatterServices.GetUninitializedObject(typeof(AdrBookStep0));
            Set(step, "rbOutlook", new RadioButton());
            Set(step, "rbCSV", new RadioButton { Checked = true });
            Set(step, "txtPath", new TextBox { Text = csv });
            // With the CSV option checked and an absolute path, the step allows the import.
            Assert.True((bool)Call(step, "CanImport"));
            Set(step, "txtPath", new TextBox { Text = "adrbook.csv" });
            // A bare file name is refused, as on the export form.
            Assert.False((bool)Call(step, "CanImport"));

            // the wizard reads a .csv with the manager's first plugin: the columns keep their names
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(((IImportContacts)new ImportExportManager(null).GetImportPlugins()[0].ImportExportObject).GetContactsXML(null, csv));
            // The second header column names the element that holds the number.
            Assert.Equal("13800138000", doc.SelectSingleNode("Contacts/Contact/手机1").InnerText);
        }

        [Fact]
        public void An_import_whose_batch_the_server_refuses_ends_on_the_result_page_with_the_entries_not_added()
        {
            // the server adds the first batch of twenty and refuses the second (its address book is full)
            WelreTia.User alice = new WelreTia.User(new MemoryPersistentManager());
            // Counts the contact-adding requests; the first is answered 200 and every later one
            // 520.
            int batches = 0;
            alice.SipConnection = HistoryJobTests.Stub<Zenmevio.Client.Base.ISipConnection>((name, args) =>
            {
                // Only Send calls carry a request; every other stubbed call gets null apart from
                // NextCallId below.
                Zenmevio.Client.Base.SipRequest req = name == "Send" ? args[0] as Zenmevio.Client.Base.SipRequest : null;
                if (req != null && req.Message.Body.Contains("<contacts action=\"1\">"))
                {
                    Zenmevio.Client.Base.SipResponse resp = new Zenmevio.Client.Base.SipResponse(++batches == 1 ? 200 : 520, "OK", req);
                    resp.Message.Body = "<results><contacts version=\"2\">";
                    // Twenty per-contact results with status 200 are listed even on the refused
                    // batch; the 520 status decides the outcome.
                    for (int i = 1; i <= 20; i++) resp.Message.Body += "<contact id=\"" + i + "\" status-code=\"200\"/>";
                    resp.Message.Body += "</contacts></results>";
                    // answered at once, before the send returns: the page hears answers that come before Doimport is done
                    Zenmevio.Client.Base.Comm.SipMessageHelper.RaiseFinalResponseReceived(req, resp);
                }
                // NextCallId must return a long, since a null could not be unboxed.
                return name == "NextCallId" ? (object)1L : null;
            });
            // The user is marked online, and the stubbed framework hands out the address-book
            // manager built just below.
            alice.Status = Zenmevio.Client.UserAccountStatus.Online;
            IUserAccountManager accounts = HistoryJobTests.Stub<IUserAccountManager>((name, args) => name == "get_CurrentUser" ? alice : null);
            IAddressBookManager book = null;
            IFrameworkWindow framework = HistoryJobTests.Stub<IFrameworkWindow>((name, args) => name == "get_AccountManager" ? accounts : name == "get_AddressBookManager" ? (object)book : null);
            // The stub's lambda captures the variable, so setting it after the stub is made still
            // reaches the framework's callers.
            book = new AddressBookControlManager(framework);
            ImportAdrBookStepBase.imports.Clear();
            ImportAdrBookStepBase.ImportErrorList.Clear();
            // 45 items with numbers 138555500 plus two digits: i = 5 gives 13855550005 and i = 45
            // gives 13855550045.
            for (int i = 1; i <= 45; i++) ImportAdrBookStepBase.imports.Add(new ImportItem { name = "Imp" + i, mob2 = "138555500" + i.ToString("00") });

            using (AdrBookStep2 step = new AdrBookStep2(framework))
            {
                // CreateControl forces the handle so the step can marshal answers onto this
                // thread.
                step.CreateControl();
                int shown = 0;
                step.FireStep += (s, e) => shown = e.StepNo;
                step.GetData(true);
                // Polls up to 100 times at 100 ms (10 s), pumping messages so the step's events
                // run, until a step number is raised.
                for (int i = 0; i < 100 && shown == 0; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                // Step 5 is the result page.
                Assert.Equal(5, shown);
            }
            // 45 items in batches of twenty: the first 20 are added, the second batch is refused,
            // and no third batch is sent.
            Assert.Equal(2, batches);
            Assert.Equal(20, ImportAdrBookStepBase.AddCount);
            // Items 21 to 45 (25 in all) land in the error list in order, the last with the number
            // ending in 45 and the refusal's reason text.
            Assert.Equal(25, ImportAdrBookStepBase.ImportErrorList.Count);
            Assert.Equal("Imp21", ImportAdrBookStepBase.ImportErrorList[0]._name);
            Assert.Equal("13855550045", ImportAdrBookStepBase.ImportErrorList[24]._mob);
            Assert.Equal("通讯录联系人超过上限", ImportAdrBookStepBase.ImportErrorList[24]._reason);
            // The static lists are cleared again so later tests start empty.
            ImportAdrBookStepBase.imports.Clear();
            ImportAdrBookStepBase.ImportErrorList.Clear();
        }

        [Fact]
        public void An_emoticon_pack_as_the_manager_exports_it_unpacks_as_the_pack_import_reads_it()
        {
            string image = Temp("smile.png");
            // A blank 20 by 20 PNG gives the pack a real image file.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(20, 20))
            {
                bitmap.Save(image, System.Drawing.Imaging.ImageFormat.Png);
            }
            XmlDocument list = new XmlDocument();
            list.LoadXml("<CustomEmotions><ce Name=\"smile\" ShortCut=\"/sm\" FileName=\"smile.png\"/></CustomEmotions>");
            string pack = Path.Combine(Path.GetDirectoryName(image), "my.ffl");
            // The pack is built from the image and the list XML the list names.
            GZipCompressXml.Compress(new List<string> { image }, pack, list);

            string dir = Path.Combine(Path.GetDirectoryName(image), "out");
            // Unpacking writes list.xml and each image under its own file name into the output
            // folder.
            GZipCompressXml.DeCompress(pack, dir);
            XmlDocument read = new XmlDocument();
            read.Load(Path.Combine(dir, "list.xml"));
            Assert.Equal("/sm", ((XmlElement)read.SelectSingleNode("CustomEmotions/ce")).GetAttribute("ShortCut"));
            // The unpacked image must match the original byte for byte.
            Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(Path.Combine(dir, "smile.png")));
        }
    }
}
