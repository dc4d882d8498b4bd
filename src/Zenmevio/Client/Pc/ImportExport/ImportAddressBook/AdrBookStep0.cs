/*
 * Wizard page that lets the user choose Outlook or a contacts file, reads that source into contact
 * XML through an import plugin, and turns the XML into cleaned ImportItem rows. GetData starts
 * each attempt. The Outlook branch runs on a thread pool thread and comes back through Invoke,
 * while the file branch runs on the calling thread; both end in DoNext. DoNext parses the XML, and
 * BindDatas limits each field and marks duplicates through CheckInAdrBookCollection. Results leave
 * through the inherited detail, info and imports fields and ChangeStep: 1 on failure, 2 on
 * success.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Xml;

using Zenmevio.Client.Utils;
using WelreTia;
using Zenmevio.Client;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.ImportExport;

namespace Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    /// <summary>
    /// 第一步，选择导入联系人步骤
    /// </summary>
    public class AdrBookStep0:ImportAdrBookStepBase
    {
        /// <summary>
        /// 导入插件列表
        /// </summary>
        private List<ImportExportManager.ImportExportPlugin> _list;

        /// <summary>
        /// 实现导入接口的对象
        /// </summary>
        IImportContacts _importObject;
        /// <summary>
        /// The file branch of GetData reads the plugin through this property after the extension
        /// switch has set _importObject directly; the Outlook branch passes the field to its worker
        /// instead.
        /// </summary>
        private IImportContacts ImportObject
        {
            get { return _importObject; }
            set { _importObject = value; }
        }

        /// <summary>
        /// 导入的联系人XML
        /// </summary>
        string _importXMLContent;

        private IContainer components = null;
        private XLabel xLabel1;
        private RadioButton rbOutlook;
        private RadioButton rbCSV;
        private TextBox txtPath;
        private Button btnBrowser;
        private XLabel xLabel2;
        private XLabel xLabel3;
        private LinkLabel linkLabel1;
        private XLabel xLabel4;
        /// <summary>
        /// Its Filter is set on every browse click and offers only .csv and .vcf, yet GetData also
        /// accepts an .fcl path typed into the box.
        /// </summary>
        private OpenFileDialog openFileDialog1;
        /// <summary>
        /// The progress panel is hidden at construction and by UpdateControl; GetData docks it over
        /// the whole page and brings it to the front while a source is read.
        /// </summary>
        private Panel panelProgress;
        private XLabel xLabel5;
        private ProgressBar progressBar1;

        /// <summary>
        /// 校验手机号码只包含数字
        /// </summary>
        private Regex reg = new Regex("^[0-9]*$");

        public AdrBookStep0(IFrameworkWindow iframewin,ImportExportManager manager)
        {
            // Step index of this page; GetData moves to 1 on any failure and to 2 once contacts
            // have been read.
            this.StepNum = 0;

            this._framework = iframewin;
            InitializeComponent();

            InitStringResource();

            // The designer leaves the panel visible, so it is hidden here until GetData starts
            // reading.
            this.panelProgress.Visible = false;


            // rbOutlook starts checked in InitializeComponent, so the path controls start disabled
            // to match.
            this.btnBrowser.Enabled = false;
            this.txtPath.Enabled = false;

            // GetData picks plugins from this list by fixed position: 0 for .csv, 1 for .fcl, 2
            // for .vcf and 3 for Outlook.
            _list = manager.GetImportPlugins();

            // This is true at construction, because Outlook is the default choice.
            this.EnableNext = CanImport();
        }

        /// <summary>
        /// 资源字符串化
        /// </summary>
        private void InitStringResource()
        {
            this.xLabel1.Name = StringTable.AdrsBook.ChooseImportType;
            this.rbOutlook.Name = StringTable.AdrsBook.ImportFromOutlook;
            this.rbCSV.Name = StringTable.AdrsBook.ImportFromCsv;
            this.btnBrowser.Name = StringTable.AdrsBook.OpenFolderView;
            this.xLabel2.Name = StringTable.AdrsBook.ImportTipPart1;
            this.xLabel3.Name = StringTable.AdrsBook.ImportTipPart2;
            this.linkLabel1.Name = StringTable.AdrsBook.ClickHereView;
            this.xLabel5.Name = StringTable.AdrsBook.ReadingContactsInfo;
        }

        /// <summary>
        /// Moving the selection raises CheckedChanged on both radio buttons, so either handler
        /// refreshes EnableNext. Choosing Outlook clears the path, so switching back to the file
        /// option leaves Next disabled until a file is picked.
        /// </summary>
        private void rbOutlook_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableNext = this.CanImport();
            if (rbOutlook.Checked == true)
            {
                this.btnBrowser.Enabled = false;
                this.txtPath.Enabled = false;
                this.txtPath.Text = string.Empty;
            }
            else
            {
                this.btnBrowser.Enabled = true;
                this.txtPath.Enabled = true;
            }
        }

        private void rbCSV_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableNext = this.CanImport();
        }

        /// <summary>
        /// 打开文件按钮，弹出打开文件的窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBrowser_Click(object sender, EventArgs e)
        {
            // Checking the file option first runs the CheckedChanged handlers, which enable the
            // path controls before the dialog opens.
            this.rbCSV.Checked = true;
            openFileDialog1.Filter = "csv files （*.csv）|*.csv|vcf files （*.vcf）|*.vcf";
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                this.txtPath.Text = openFileDialog1.FileName;
                // This runs only after a file is chosen; cancelling the dialog keeps the earlier
                // state.
                this.EnableNext = this.CanImport();
            }
        }

        /// <summary>
        /// 是否能导入
        /// </summary>
        /// <returns>
        /// true:可以导入
        /// false:不能导入
        /// </returns>
        private bool CanImport()
        {
            // Outlook needs no input. For a file, an existing "C:\data\contacts.csv" gives true,
            // while an empty box or a missing file gives false.
            if (rbOutlook.Checked)
                return true;
            else
            {
                string path = this.txtPath.Text;
                if (path == "")
                    return false;
                // A path with no folder separator (a backslash, or this system's own), such as a
                // bare file name, is refused even if that file exists in the current directory.
                if (path.IndexOfAny(new char[] { '\\', Path.DirectorySeparatorChar }) == -1)
                    return false;
                if (File.Exists(path))
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// 点击链接查看帮助文档
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void linkLabel1_Click(object sender, EventArgs e)
        {
            //打开联系人创建帮助地址
            Zenmevio.Client.Utils.ShellHelper.StartUrl(CurrentUser.Configuration.SystemSetting.SysClientSetting.AddressListHelpUrl);
        }

        /// <summary>
        /// 替换掉手机号码中的区号
        /// </summary>
        /// <param name="mobileNo">手机号码</param>
        private string HandelMobileNo(string mobileNo)
        {
            // Only a leading 86 or 086 is removed, so "8613912345678" becomes "13912345678". A
            // string starting with 086 does not start with 86, so the second branch handles it.
            if (mobileNo.StartsWith("86"))
                mobileNo = mobileNo.Substring(2).Trim();
            else if (mobileNo.StartsWith("086"))
                mobileNo = mobileNo.Substring(3).Trim();
            return mobileNo;
        }

        /// <summary>
        /// 将XML转成list
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private List<ImportItem> BindDatas(XmlDocument doc)
        {
            // Each child element of the root is one contact, and each field is a child element
            // found by its resource-string name.
            List<ImportItem> list = new List<ImportItem>();
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                // A row that throws is logged and dropped, and the loop goes on, so one bad
                // contact does not lose the others.
                try
                {
                    ImportItem item = new ImportItem();

                    // GetNodeValue trims each value before DecodString; a missing element comes
                    // back as an empty string.
                    string name = Zenmevio.Utils.StringHelper.DecodString(GetNodeValue(node, StringTable.AdrsBook.Name));
                    string mb1 = Zenmevio.Utils.StringHelper.DecodString(GetNodeValue(node, StringTable.AdrsBook.MobileNo1));
                    string mb2 = Zenmevio.Utils.StringHelper.DecodString(GetNodeValue(node, StringTable.AdrsBook.MobileNo2));
                    string mb3 = Zenmevio.Utils.StringHelper.DecodString(GetNodeValue(node, StringTable.AdrsBook.MobileNo3));
                    string title = Zenmevio.Utils.StringHelper.DecodString(GetNodeValue(node, StringTable.AdrsBook.JobTitle));
                    string company = Zenmevio.Utils.StringHelper.DecodString(GetNodeValue(node, StringTable.AdrsBook.Company));
                    string companyadr = Zenmevio.Utils.StringHelper.DecodString(GetNodeValue(node, StringTable.AdrsBook.CompanyAddress));
                    string homeadr = Zenmevio.Utils.StringHelper.DecodString(GetNodeValue(node, StringTable.AdrsBook.HomeAddress));
                    string phonehome = Zenmevio.Utils.StringHelper.DecodString(GetNodeValue(node, StringTable.AdrsBook.HomePhone));
                    string phonework = Zenmevio.Utils.StringHelper.DecodString(GetNodeValue(node, StringTable.AdrsBook.WorkPhone));
                    string email = Zenmevio.Utils.StringHelper.DecodString(GetNodeValue(node, StringTable.AdrsBook.Email));

                    // A row is skipped when every field except the job title is empty, so a
                    // contact with only a title is not imported.
                    if (string.IsNullOrEmpty(name) &&
                        string.IsNullOrEmpty(mb1) && string.IsNullOrEmpty(mb2) && string.IsNullOrEmpty(mb3) &&
                        string.IsNullOrEmpty(company) && string.IsNullOrEmpty(companyadr) && string.IsNullOrEmpty(homeadr) &&
                        string.IsNullOrEmpty(phonehome) && string.IsNullOrEmpty(phonework) && string.IsNullOrEmpty(email))
                        continue;

                    //名字
                    if (string.IsNullOrEmpty(name))
                        name = StringTable.AdrsBook.NoName;
                    // Unnamed contacts get the NoName text, and every name is cut to 14
                    // characters.
                    if (name.Length > 14)
                        name = name.Substring(0, 14);

                    //三个手机号
                    if (!string.IsNullOrEmpty(mb1))
                    {
                        // A number with any non-digit, such as "139-1234-5678", is dropped rather
                        // than cleaned. The regex also matches the empty string, which is why
                        // emptiness is checked first.
                        if (!reg.IsMatch(mb1))
                            mb1 = string.Empty;
                        else
                        {
                            // Only the first mobile has its 86 or 086 prefix stripped before the
                            // cut to 11 digits, so "8613912345678" keeps all 11 national digits.
                            mb1 = HandelMobileNo(mb1);
                            if (mb1.Length > 11)
                                mb1 = mb1.Substring(0, 11);
                        }
                    }

                    if (!string.IsNullOrEmpty(mb2))
                    {
                        if (!reg.IsMatch(mb2))
                            mb2 = string.Empty;
                        else
                        {
                            // The second and third mobiles are only cut to 11 digits, so
                            // "8613912345678" becomes "86139123456".
                            if (mb2.Length > 11)
                                mb2 = mb2.Substring(0, 11);
                        }
                    }

                    if (!string.IsNullOrEmpty(mb3))
                    {
                        if (!reg.IsMatch(mb3))
                            mb3 = string.Empty;
                        else
                        {
                            if (mb3.Length > 11)
                                mb3 = mb3.Substring(0, 11);
                        }
                    }

                    //职位
                    if (!string.IsNullOrEmpty(title))
                    {
                        // Length limits are 30 for the title, 100 for the company, both addresses
                        // and the email, and 50 for each phone.
                        if (title.Length > 30)
                            title = title.Substring(0, 30);
                    }

                    //公司
                    if (!string.IsNullOrEmpty(company))
                    {
                        if (company.Length > 100)
                            company = company.Substring(0, 100);
                    }

                    //公司地址
                    if (!string.IsNullOrEmpty(companyadr))
                    {
                        if (companyadr.Length > 100)
                            companyadr = companyadr.Substring(0, 100);
                    }

                    //家庭地址
                    if (!string.IsNullOrEmpty(homeadr))
                    {
                        if (homeadr.Length > 100)
                            homeadr = homeadr.Substring(0, 100);
                    }

                    //家庭电话
                    if (!string.IsNullOrEmpty(phonehome))
                    {
                        // Landline numbers may hold any ASCII characters, unlike mobiles. A number
                        // with a non-ASCII character is cleared, and the empty result passes the
                        // length check unchanged.
                        if (!Zenmevio.Utils.StringHelper.IsAscii(phonehome))
                            phonehome = string.Empty;
                        if (phonehome.Length > 50)
                            phonehome = phonehome.Substring(0, 50);
                    }

                    //公司电话
                    if (!string.IsNullOrEmpty(phonework))
                    {
                        if (!Zenmevio.Utils.StringHelper.IsAscii(phonework))
                            phonework = string.Empty;
                        if (phonework.Length > 50)
                            phonework = phonework.Substring(0, 50);
                    }

                    //Email
                    if (!string.IsNullOrEmpty(email))
                    {
                        if (email.Length > 100)
                            email = email.Substring(0, 100);
                        // The email is cut to 100 characters before it is checked, so a longer
                        // address is validated in its truncated form.
                        if (!Zenmevio.Utils.StringHelper.IsAscii(email) || !Zenmevio.Utils.StringHelper.IsEmail(email))
                            email = string.Empty;
                    }

                    item.name = name;
                    item.mob1 = mb1;
                    item.mob2 = mb2;
                    item.mob3 = mb3;
                    item.title = title;
                    item.company = company;
                    item.companyadr = companyadr;
                    item.homeadr = homeadr;
                    item.phonehome = phonehome;
                    item.phonework = phonework;
                    item.email = email;

                    // tag is 1 when the contact matches an existing address book entry, otherwise
                    // 0.
                    item.tag = CheckInAdrBookCollection(name, mb1, mb2, mb3);

                    list.Add(item);
                }
                catch (Exception ex)
                {
                    Zenmevio.Client.Utils.ClientLogger.WriteGeneral("导入绑定单行数据时错误", ex.ToString(), 20);
                }
            }

            return list;
        }

        /// <summary>
        /// 是否存在于联系人列表
        /// </summary>
        /// <param name="name"></param>
        /// <param name="mob1"></param>
        /// <param name="mob2"></param>
        /// <param name="mob3"></param>
        /// <returns></returns>
        private int CheckInAdrBookCollection(string name,string mob1,string mob2,string mob3)
        {
            //排除掉移动通讯录中的联系人
            foreach (AddressBookContact contact in CurrentUser.AddressBookList.Contacts)
            {
                // Contacts from the mobile address book are ignored. A match needs the same
                // non-empty name plus either a shared mobile or an existing contact with no
                // mobiles. For example, imported "A" with 13912345678 matches an existing "A"
                // whose Mobile2 is 13912345678.
                if (contact.IsMobileAddressBook)
                    continue;

                if (!string.IsNullOrEmpty(contact.Name.Value) && contact.Name.Value == name)
                {
                    if (!string.IsNullOrEmpty(contact.Mobile1.Value))
                    {
                        // An empty imported number never matches here, because the existing value
                        // was checked to be non-empty.
                        if (contact.Mobile1.Value == mob1 || contact.Mobile1.Value == mob2 || contact.Mobile1.Value == mob3)
                            return 1;
                    }
                    if (!string.IsNullOrEmpty(contact.Mobile2.Value))
                    {
                        if (contact.Mobile2.Value == mob1 || contact.Mobile2.Value == mob2 || contact.Mobile2.Value == mob3)
                            return 1;
                    }
                    if (!string.IsNullOrEmpty(contact.Mobile3.Value))
                    {
                        if (contact.Mobile3.Value == mob1 || contact.Mobile3.Value == mob2 || contact.Mobile3.Value == mob3)
                            return 1;
                    }
                    // A same-named contact with no mobile numbers counts as a duplicate, whatever
                    // numbers are imported.
                    if (string.IsNullOrEmpty(contact.Mobile1.Value) && string.IsNullOrEmpty(contact.Mobile2.Value) && string.IsNullOrEmpty(contact.Mobile3.Value))
                        return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// 获取node中子node的值
        /// </summary>
        /// <param name="node"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string GetNodeValue(XmlNode node, string name)
        {
            // name is used as an XPath relative to node, so it selects the first matching child
            // element; an absent element yields an empty string.
            XmlNode nameNode = node.SelectSingleNode(name);
            if (nameNode != null && nameNode.InnerText != null)
                return nameNode.InnerText.Trim();
            return string.Empty;
        }

        /// <summary>
        /// These delegates are used with Invoke to run ChangeStep, DisableProcessBar and DoNext on
        /// the control's UI thread.
        /// </summary>
        delegate void EChangeStep(int stepNum);

        delegate void ImportOutlookSuccess();
        /// <summary>
        /// 导入Outlook的线程方法
        /// </summary>
        void importOutlook(object importObject)
        {
            try
            {
                // This runs on a thread pool thread, so the plugin call blocks only that thread.
                // UI work goes through Invoke, and the IsDisposed checks skip Invoke on a page
                // that has already been disposed.
                _importXMLContent = (importObject as IImportContacts).GetContactsXML(this, null);
                if (!this.IsDisposed)
                {
                    //隐藏进度条
                    this.Invoke(new ImportOutlookSuccess(DisableProcessBar));
                    this.Invoke(new ImportOutlookSuccess(DoNext));
                }
            }
            catch (Exception e)
            {
                // Any failure is reported as Outlook not being installed. This includes one thrown
                // by DoNext, because Invoke passes that exception back to this thread.
                Zenmevio.Client.Utils.ClientLogger.WriteException(e);
                _importXMLContent = null;
                detail = "请确认是否安装Outlook !";
                if (!this.IsDisposed)
                    this.Invoke(new EChangeStep(ChangeStep), new object[] {1});
            }
        }

        /// <summary>
        /// 隐藏进度条
        /// </summary>
        void DisableProcessBar()
        {
            panelProgress.Visible = false;
        }

        /// <summary>
        /// 处理成功后的下一步操作
        /// </summary>
        void DoNext()
        {
            // DoNext runs on the UI thread: the file branch of GetData calls it directly and the
            // Outlook worker calls it through Invoke. The Invoke calls inside it therefore run
            // ChangeStep at once.
            if (_importXMLContent != null)
            {
                // An empty string means the source held no contacts, while a null result is
                // reported as Outlook not being installed.
                if (_importXMLContent.Length == 0)
                {
                    detail = StringTable.AdrsBook.ImportContactsNull;
                    if (!this.IsDisposed)
                        this.Invoke(new EChangeStep(ChangeStep), new object[] {1});
                    return;
                }

                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities named in the
                // imported XML.
                doc.XmlResolver = null;
                try
                {
                    doc.LoadXml(_importXMLContent);
                }
                catch
                {
                    detail = StringTable.AdrsBook.FileTypeError;
                    if (!this.IsDisposed)
                        this.Invoke(new EChangeStep(ChangeStep), new object[] {1});
                    return;
                }

                // imports and info are inherited fields that carry the result on to step 2.
                imports = BindDatas(doc);

                if (imports.Count == 0)
                {
                    detail = StringTable.AdrsBook.ImportContactsNull;
                    if (!this.IsDisposed)
                        this.Invoke(new EChangeStep(ChangeStep), new object[] {1});
                    return;
                }

                // For example, 25 kept rows format ReadContactsCount with 25.
                info = string.Format(StringTable.AdrsBook.ReadContactsCount, imports.Count);
                if (!this.IsDisposed)
                    this.Invoke(new EChangeStep(ChangeStep), new object[] {2});
            }
            else
            {
                detail = "请确认是否安装Outlook !";
                if (!this.IsDisposed)
                    this.Invoke(new EChangeStep(ChangeStep), new object[] {1});
            }
        }


        protected override void OnStepChanged(StepEventArgs e)
        {
            base.OnStepChanged(e);
        }

        /// <summary>
        /// Raises the step-change event. This page passes 1 for the failure page and 2 after a
        /// successful read.
        /// </summary>
        public void ChangeStep(int stepNo)
        {
            this.OnStepChanged(new StepEventArgs(stepNo));
        }

        /// <summary>
        /// 处理导入文件
        /// </summary>
        /// <param name="Import"></param>
        public override void GetData(bool Import)
        {
            try
            {
                // Resets the XML and both messages, so nothing from an earlier attempt carries
                // into this one.
                _importXMLContent = string.Empty;
                this.panelProgress.Dock = DockStyle.Fill;
                this.panelProgress.BringToFront();
                this.panelProgress.Visible = true;
                detail = null;
                info = null;

                // An offline account stops here, before any source is read.
                if (CurrentUser.Status == UserAccountStatus.Offline)
                {
                    detail = "您正处于脱机登录状态，请登录后重试";
                    ChangeStep(1);
                    return;
                }
                if (rbOutlook.Checked)
                {
                    // The Outlook read is queued and GetData returns at once with the progress
                    // panel still showing; the worker later hides it and calls DoNext.
                    _importObject = _list[3].ImportExportObject as ImportContactsFromOutlook;
                    System.Threading.ThreadPool.QueueUserWorkItem(importOutlook, _importObject);
                }
                else if (rbCSV.Checked)
                {
                    string path = txtPath.Text;
                    FileInfo file = new FileInfo(path);
                    // The plugin follows the extension, compared without case through ToUpper, so
                    // "C:\a\List.Csv" uses plugin 0.
                    if (file.Extension.ToUpper() == ".CSV") // csv
                    {
                        _importObject = _list[0].ImportExportObject as ImportContactsFromCSV;
                    }
                    else if (file.Extension.ToUpper() == ".VCF") // vcf
                    {
                        _importObject = _list[2].ImportExportObject as ImportContactsFromVcard;
                    }
                    else if (file.Extension.ToUpper() == ".FCL") // fcl
                    {
                        _importObject = _list[1].ImportExportObject as ImportContactsFromXML;
                    }
                    else // 其他
                    {
                        detail = StringTable.AdrsBook.FileTypeError;
                        ChangeStep(1);
                        return;
                    }
                    try
                    {
                        // The file is read on the calling thread, and any exception from the
                        // plugin is reported as a wrong file type.
                        _importXMLContent = ImportObject.GetContactsXML(this,path);
                    }
                    catch
                    {
                        detail = StringTable.AdrsBook.FileTypeError;
                        ChangeStep(1);
                        return;
                    }
                    if (!this.IsDisposed)
                    {
                        DisableProcessBar();
                        DoNext();
                    }
                }
            }
            catch (Exception ex)
            {
                // Unexpected failures, including ones raised by DoNext on the file path, are
                // logged and shown as an unknown error.
                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
                detail = "未知错误";
                ChangeStep(1);
            }
        }

        public override void UpdateControl()
        {
            // Hides the reading indicator, so the source choices are visible again.
            this.panelProgress.Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: rbOutlook starts checked, the progress bar uses marquee style, which
        /// animates without a value, and panelProgress is added first to Controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.xLabel1 = new XLabel();
            this.rbOutlook = new RadioButton();
            this.rbCSV = new RadioButton();
            this.txtPath = new TextBox();
            this.btnBrowser = new Button();
            this.xLabel2 = new XLabel();
            this.xLabel3 = new XLabel();
            this.linkLabel1 = new LinkLabel();
            this.xLabel4 = new XLabel();
            this.openFileDialog1 = new OpenFileDialog();
            this.panelProgress = new Panel();
            this.xLabel5 = new XLabel();
            this.progressBar1 = new ProgressBar();
            this.panelProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // xLabel1
            // 
            this.xLabel1.AutoSize = true;
            this.xLabel1.BorderColor = Color.Empty;
            this.xLabel1.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xLabel1.Location = new Point(15, 25);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new Size(103, 13);
            this.xLabel1.TabIndex = 0;
            this.xLabel1.Text = "请选择导入方式：";
            this.xLabel1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // rbOutlook
            // 
            this.rbOutlook.AutoSize = true;
            this.rbOutlook.Checked = true;
            this.rbOutlook.Location = new Point(45, 80);
            this.rbOutlook.Name = "rbOutlook";
            this.rbOutlook.Size = new Size(158, 17);
            this.rbOutlook.TabIndex = 1;
            this.rbOutlook.TabStop = true;
            this.rbOutlook.Text = "从Outlook联系人信息导入";
            this.rbOutlook.UseVisualStyleBackColor = true;
            this.rbOutlook.CheckedChanged += new EventHandler(this.rbOutlook_CheckedChanged);
            // 
            // rbCSV
            // 
            this.rbCSV.AutoSize = true;
            this.rbCSV.Location = new Point(45, 133);
            this.rbCSV.Name = "rbCSV";
            this.rbCSV.Size = new Size(297, 17);
            this.rbCSV.TabIndex = 2;
            this.rbCSV.Text = "从包含联系人信息的文件导入（支持csv，vcf文件）";
            this.rbCSV.UseVisualStyleBackColor = true;
            this.rbCSV.CheckedChanged += new EventHandler(this.rbCSV_CheckedChanged);
            // 
            // txtPath
            // 
            this.txtPath.Location = new Point(65, 167);
            this.txtPath.Name = "txtPath";
            this.txtPath.ReadOnly = false;
            this.txtPath.Size = new Size(249, 20);
            this.txtPath.TabIndex = 3;
            // 
            // btnBrowser
            // 
            this.btnBrowser.Location = new Point(320, 166);
            this.btnBrowser.Name = "btnBrowser";
            this.btnBrowser.Size = new Size(75, 23);
            this.btnBrowser.TabIndex = 4;
            this.btnBrowser.Text = "浏览(&B)";
            this.btnBrowser.UseVisualStyleBackColor = true;
            this.btnBrowser.Click += new EventHandler(this.btnBrowser_Click);
            // 
            // xLabel2
            // 
            this.xLabel2.AutoSize = true;
            this.xLabel2.BorderColor = Color.Empty;
            this.xLabel2.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xLabel2.Location = new Point(42, 200);
            this.xLabel2.Name = "xLabel2";
            this.xLabel2.Size = new Size(369, 13);
            this.xLabel2.TabIndex = 5;
            this.xLabel2.Text = "温馨提示：您可以创建Excel表格整理联系人资料，再将该表格导入到";
            this.xLabel2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // xLabel3
            // 
            this.xLabel3.AutoSize = true;
            this.xLabel3.BorderColor = Color.Empty;
            this.xLabel3.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xLabel3.Location = new Point(106, 224);
            this.xLabel3.Name = "xLabel3";
            this.xLabel3.Size = new Size(151, 13);
            this.xLabel3.TabIndex = 6;
            this.xLabel3.Text = "通讯录中，详细创建方式请";
            this.xLabel3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new Point(255, 224);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(79, 13);
            this.linkLabel1.TabIndex = 7;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "点击此处查看";
            this.linkLabel1.Click += new EventHandler(this.linkLabel1_Click);
            // 
            // xLabel4
            // 
            this.xLabel4.AutoSize = true;
            this.xLabel4.BorderColor = Color.Empty;
            this.xLabel4.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xLabel4.Location = new Point(330, 224);
            this.xLabel4.Name = "xLabel4";
            this.xLabel4.Size = new Size(19, 13);
            this.xLabel4.TabIndex = 8;
            this.xLabel4.Text = "。";
            this.xLabel4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // panelProgress
            // 
            this.panelProgress.Controls.Add(this.xLabel5);
            this.panelProgress.Controls.Add(this.progressBar1);
            this.panelProgress.Location = new Point(72, 117);
            this.panelProgress.Name = "panelProgress";
            this.panelProgress.Size = new Size(356, 168);
            this.panelProgress.TabIndex = 9;
            // 
            // xLabel5
            // 
            this.xLabel5.AutoSize = true;
            this.xLabel5.BorderColor = Color.Empty;
            this.xLabel5.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xLabel5.Location = new Point(104, 59);
            this.xLabel5.Name = "xLabel5";
            this.xLabel5.Size = new Size(124, 13);
            this.xLabel5.TabIndex = 1;
            this.xLabel5.Text = "正在读取联系人信息...";
            this.xLabel5.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(70, 93);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.progressBar1.Size = new Size(215, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // AdrBookStep0
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelProgress);
            this.Controls.Add(this.xLabel4);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.xLabel3);
            this.Controls.Add(this.xLabel2);
            this.Controls.Add(this.btnBrowser);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.rbCSV);
            this.Controls.Add(this.rbOutlook);
            this.Controls.Add(this.xLabel1);
            this.Name = "AdrBookStep0";
            this.Size = new Size(452, 317);
            this.panelProgress.ResumeLayout(false);
            this.panelProgress.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
