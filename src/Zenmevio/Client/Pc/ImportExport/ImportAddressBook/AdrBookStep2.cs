/*
 * Second wizard step of an address book import. It lists the imports tagged 1 (reported as already
 * in the address book) and lets the user overwrite them, duplicate them or skip them. GetData
 * sorts the imports into list_add and, when overwriting, list_update: existing address-book
 * contacts carrying the imported non-empty fields as proposed values. It then sets the progress
 * maximum to their total and queues Doimport, which hands each list to its own operation through
 * the framework's address book manager. The answer handlers drop answered batches from the front
 * of their list, count successes, record failures in the shared ImportErrorList and advance the
 * bar on the UI thread. When the bar reaches its maximum, or when there is nothing to send, the
 * wizard moves to step 5.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using WelreTia;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    public partial class AdrBookStep2 : ImportAdrBookStepBase
    {
        /// <summary>
        /// Batch size the answer handlers assume: each InviteErrorList answer is taken to cover the
        /// next _SubStepMaxNum entries at the front of its list.
        /// </summary>
        private int _SubStepMaxNum;
        private AddressBookContact _errorItem;
        /// <summary>
        /// 需要新增的联系人列表
        /// </summary>
        private List<AddressBookContact> list_add = new List<AddressBookContact>();
        /// <summary>
        /// Under overwrite, the contacts built from imports tagged 1; only an input to
        /// SetUpdateContact.
        /// </summary>
        private List<AddressBookContact> list_updateBefore = new List<AddressBookContact>();
        /// <summary>
        /// Existing address-book contacts holding imported values as proposed values, each at most
        /// once; sent by _opUpdate and emptied from the front as answers arrive.
        /// </summary>
        private List<AddressBookContact> list_update = new List<AddressBookContact>();
        /// <summary>
        /// One operation per list, so each list's answers and refusals come through their own
        /// handlers, and StopSubmintToServer sets both.
        /// </summary>
        private AsyncBizOperation _opUpdate = new AsyncBizOperation();
        private AsyncBizOperation _opAdd = new AsyncBizOperation();

        /// <summary>
        /// 通讯录导入操作的第二步：正式提交通讯录导入信息
        /// </summary>
        /// <param name="iframewin"></param>
        public AdrBookStep2(IFrameworkWindow iframewin)
        {
            // These counters are static on the base class, so each new step instance resets them
            // before any answer is counted.
            ImportAdrBookStepBase.AddCount = 0;
            ImportAdrBookStepBase.UpdateCount = 0;

            this._framework = iframewin;
            this.StepNum = 2;
            InitializeComponent();

            this.panelProgress.Visible = false;
            this.EnablePrev = true;
            this.EnableNext = false;

            _SubStepMaxNum = this.CurrentUser.AddressBookList.Max_Sub_Count;

            dataGridView1.ColumnHeadersVisible = false;
            dataGridView1.BackgroundColor = System.Drawing.Color.White;
            dataGridView1.BorderStyle = BorderStyle.FixedSingle;
            dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridView1.RowHeadersVisible = false;

            //用户不能编辑网格当中的数据 
            dataGridView1.ReadOnly = true;
            //只允许一次选择中的一行 
            dataGridView1.MultiSelect = false;
            //隐藏行表头 
            dataGridView1.RowHeadersVisible = false;
            //指示单击单元格时将选择整个行 
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            //用户不能在网格中添加行 
            dataGridView1.AllowUserToAddRows = false;
            //用户不能在网格中删除行 
            dataGridView1.AllowUserToDeleteRows = false;
            //用户可以手动调整列的宽度 
            dataGridView1.AllowUserToResizeColumns = true;
            //用户不能手动调整行的高度 
            dataGridView1.AllowUserToResizeRows = false;
            //关闭列标题的高亮效果，设置列标题的高度不能调整
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView1.EnableHeadersVisualStyles = false;
            dataGridView1.GridColor = System.Drawing.Color.FromArgb(219, 232, 240);

            // Four columns, one for each of the name, company, first mobile and email values
            // FillDataGridView puts in a row; the loop only adds, so a grid that already has four
            // or more keeps them.
            while (this.dataGridView1.Columns.Count < 4)
            {
                this.dataGridView1.Columns.Add(new DataGridViewTextBoxColumn());
            }
            dataGridView1.Columns[0].Width = 60;
        }

        #region update
        /// <summary>
        /// If the shared detail is empty, the grid is refilled with the imports tagged 1, and the
        /// duplicate choices appear only when at least one row exists, with the info text rewritten
        /// (e.g. 100 read, 50 existing). A non-empty detail replaces the info text and keeps every
        /// choice hidden. Next is enabled either way.
        /// </summary>
        public override void UpdateControl()
        {
            this.panelProgress.Visible = false;
            //列出导入的联系人中在通讯录里已经存在的联系人信息。
            if (string.IsNullOrEmpty(ImportAdrBookStepBase.detail))
            {
                xLabInfo.Text = ImportAdrBookStepBase.info;
                this.dataGridView1.Rows.Clear();
                FillDataGridView();
                if (this.dataGridView1.Rows.Count == 0)
                {
                    xLabel2.Visible = false;
                    dataGridView1.Visible = false;
                    rbReplace.Visible = false;
                    rbDuplicate.Visible = false;
                    rbiIgnore.Visible = false;
                }
                else
                {
                    xLabel2.Visible = true;
                    dataGridView1.Visible = true;
                    rbReplace.Visible = true;
                    rbDuplicate.Visible = true;
                    rbiIgnore.Visible = true;
                    xLabInfo.Text = string.Format("已读取{0}位联系人的联系信息，其中{1}位联系人在通讯录中已存在。", imports.Count, dataGridView1.Rows.Count);
                }
            }
            else
            {
                xLabInfo.Text = ImportAdrBookStepBase.detail;
                xLabel2.Visible = false;
                dataGridView1.Visible = false;
                rbReplace.Visible = false;
                rbDuplicate.Visible = false;
                rbiIgnore.Visible = false;
            }
            this.EnableNext = true;
        }

        #endregion

        /// <summary>
        /// One row per import tagged 1, in import order; the row count is what UpdateControl
        /// reports as already existing.
        /// </summary>
        private void FillDataGridView()
        {
            string[] info;
            foreach (ImportItem importitem in imports)
            {
                if (importitem.tag == 1)
                {
                    info = new string[] { importitem.name, importitem.company, importitem.mob1, importitem.email };
                    dataGridView1.Rows.Add(info);
                }
            }
        }

        /// <summary>
        /// 封装需要提交服务器的通讯录，并启动多线程上传。
        /// </summary>
        /// <param name="Import"></param>
        public override void GetData(bool Import)
        {
            // The panel covers the step while submitting. It is shown even when Import is false,
            // and then the lists are only cleared and nothing is queued.
            panelProgress.Dock = DockStyle.Fill;
            this.panelProgress.Visible = true;
            this.panelProgress.BringToFront();

            // Cleared so a repeated call does not resend entries from an earlier one.
            list_add.Clear();
            list_updateBefore.Clear();
            list_update.Clear();
            if (Import)
            {
                AddressBookContact item;

                //根据用户选择是哪种导入方式来计算哪些项目需要增加或更新
                foreach (ImportItem importitem in imports)
                {
                    // A contact per import holding its fields as proposed values; whether it is
                    // kept depends on the checked option.
                    item = new AddressBookContact(this.CurrentUser, null);
                    item.Name.UserSetDataProposedValue = importitem.name;
                    item.Mobile1.UserSetDataProposedValue = importitem.mob1;
                    item.Mobile2.UserSetDataProposedValue = importitem.mob2;
                    item.Mobile3.UserSetDataProposedValue = importitem.mob3;
                    item.Email.UserSetDataProposedValue = importitem.email;
                    item.WorkPhone.UserSetDataProposedValue = importitem.phonework;
                    item.HomePhone.UserSetDataProposedValue = importitem.phonehome;
                    item.JobTitle.UserSetDataProposedValue = importitem.title;
                    item.Company.UserSetDataProposedValue = importitem.company;
                    item.CompanyAddress.UserSetDataProposedValue = importitem.companyadr;
                    item.HomeAddress.UserSetDataProposedValue = importitem.homeadr;

                    // Overwrite sends imports tagged 1 to updating and all others to adding.
                    // Duplicate adds every import. Ignore adds only imports tagged 0, so those
                    // tagged 1 are dropped.
                    if (rbReplace.Checked)
                    {
                        if (importitem.tag == 1)
                            list_updateBefore.Add(item);
                        else
                            list_add.Add(item);
                    }
                    else if (rbDuplicate.Checked)
                    {
                        list_add.Add(item);
                    }
                    else if (rbiIgnore.Checked && importitem.tag == 0)
                    {
                        list_add.Add(item);
                    }
                }//遍历整个导入列表

                //添加更新的设计思路：遍历已导入的联系列表，如果是已经存在的联系人那么，
                //就把已有的通讯录添加到更新列表中。同时，更新通讯录中的数据。
                if (rbReplace.Checked)
                {
                    // Reversed so SetUpdateContact sees later imports first. Because it skips an
                    // existing contact already in list_update, the last matching import in file
                    // order supplies the values. E.g. imports A1 then A2 both match contact C: A2
                    // sets C's values, and A1 is then skipped.
                    List<AddressBookContact> temp_updateBefore = new List<AddressBookContact>();
                    if (list_updateBefore.Count > 0)
                    {
                        for (int i = list_updateBefore.Count - 1; i >= 0; i--)
                        {
                            temp_updateBefore.Add(list_updateBefore[i]);
                        }
                    }
                    List<AddressBookContact> list_Find = CurrentUser.AddressBookList.ListAddressBook;
                    SetUpdateContact(temp_updateBefore, list_update, list_Find);
                }

                //需要更新的个数初始化+需要添加的个数初始化
                progressBar1.Maximum = list_update.Count + list_add.Count;
                // Submission runs on a pool thread; Doimport marshals its step change back with
                // Invoke. Prev and Next stay disabled until the step changes.
                ThreadPool.QueueUserWorkItem(new WaitCallback(Doimport));
                StepNum = 2;
                this.EnableNext = false;
                this.EnablePrev = false;
            }
        }//GetData

        /// <summary>
        /// 查找就地址本中是否已经存在
        /// </summary>
        /// <param name="list_updateBefore"></param>
        /// <param name="list_update"></param>
        /// <param name="list_Find"></param>
        private void SetUpdateContact(List<AddressBookContact> list_updateBefore, List<AddressBookContact> list_update, List<AddressBookContact> list_Find)
        {
            AddressBookContact contactInAddressList;
            foreach (AddressBookContact contactInTemp in list_updateBefore)
            {
                // An import with no match in the address book is neither updated nor added. The
                // second search skips a contact when it, or one with the same name and a shared
                // mobile, is already in list_update.
                contactInAddressList = FindAddressByNameAndMobile(contactInTemp, list_Find);
                if (contactInAddressList != null && FindAddressByNameAndMobile(contactInAddressList, list_update) == null)
                {
                    SetProposeValue(contactInAddressList, contactInTemp);
                    list_update.Add(contactInAddressList);
                }
            }//遍历导入列表
        }//Method:SetUpdateContact

        /// <summary>
        /// 把contactInTempList中的属性复制到contactInAddressList中，仅复制不为空的属性。
        /// </summary>
        /// <param name="contactInAddressList"></param>
        /// <param name="contactInTempList"></param>
        private void SetProposeValue(AddressBookContact contactInAddressList, AddressBookContact contactInTempList)
        {
            // Only non-empty imported fields overwrite. E.g. an import with a name and email but
            // no company leaves the contact's company as it was.
            if (!string.IsNullOrEmpty(contactInTempList.Name.Value))
            {
                contactInAddressList.Name.UserSetDataProposedValue = contactInTempList.Name.Value;
            }
            if (!string.IsNullOrEmpty(contactInTempList.Mobile1.Value))
            {
                contactInAddressList.Mobile1.UserSetDataProposedValue = contactInTempList.Mobile1.Value;
            }
            if (!string.IsNullOrEmpty(contactInTempList.Mobile2.Value))
            {
                contactInAddressList.Mobile2.UserSetDataProposedValue = contactInTempList.Mobile2.Value;
            }
            if (!string.IsNullOrEmpty(contactInTempList.Mobile3.Value))
            {
                contactInAddressList.Mobile3.UserSetDataProposedValue = contactInTempList.Mobile3.Value;
            }
            if (!string.IsNullOrEmpty(contactInTempList.WorkPhone.Value))
            {
                contactInAddressList.WorkPhone.UserSetDataProposedValue = contactInTempList.WorkPhone.Value;
            }
            if (!string.IsNullOrEmpty(contactInTempList.HomePhone.Value))
            {
                contactInAddressList.HomePhone.UserSetDataProposedValue = contactInTempList.HomePhone.Value;
            }
            if (!string.IsNullOrEmpty(contactInTempList.Email.Value))
            {
                contactInAddressList.Email.UserSetDataProposedValue = contactInTempList.Email.Value;
            }
            if (!string.IsNullOrEmpty(contactInTempList.JobTitle.Value))
            {
                contactInAddressList.JobTitle.UserSetDataProposedValue = contactInTempList.JobTitle.Value;
            }
            if (!string.IsNullOrEmpty(contactInTempList.Company.Value))
            {
                contactInAddressList.Company.UserSetDataProposedValue = contactInTempList.Company.Value;
            }
            if (!string.IsNullOrEmpty(contactInTempList.CompanyAddress.Value))
            {
                contactInAddressList.CompanyAddress.UserSetDataProposedValue = contactInTempList.CompanyAddress.Value;
            }
            if (!string.IsNullOrEmpty(contactInTempList.HomeAddress.Value))
            {
                contactInAddressList.HomeAddress.UserSetDataProposedValue = contactInTempList.HomeAddress.Value;
            }
        }

        /// <summary>
        /// 通过姓名跟手机号码在地址本中查找相应的记录
        /// </summary>
        /// <param name="temp"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private AddressBookContact FindAddressByNameAndMobile(AddressBookContact temp, List<AddressBookContact> list)
        {
            foreach (AddressBookContact item in list)
            {
                // Needs a non-empty name exactly equal to the contact's, and a contact not from
                // the mobile address book. After that, any non-empty import mobile may equal any
                // of the contact's three; e.g. import mob2 123 matches a contact whose mob3 is
                // 123. The first such contact in list order is returned.
                if (!string.IsNullOrEmpty(temp.Name.Value) && item.Name.Value == temp.Name.Value && !item.IsMobileAddressBook)
                {
                    if (!string.IsNullOrEmpty(temp.Mobile1.Value))
                    {
                        if (temp.Mobile1.Value == item.Mobile1.Value ||
                            temp.Mobile1.Value == item.Mobile2.Value ||
                            temp.Mobile1.Value == item.Mobile3.Value)
                        {
                            return item;
                        }
                    }
                    if (!string.IsNullOrEmpty(temp.Mobile2.Value))
                    {
                        if (temp.Mobile2.Value == item.Mobile1.Value ||
                            temp.Mobile2.Value == item.Mobile2.Value ||
                            temp.Mobile2.Value == item.Mobile3.Value)
                        {
                            return item;
                        }
                    }
                    if (!string.IsNullOrEmpty(temp.Mobile3.Value))
                    {
                        if (temp.Mobile3.Value == item.Mobile1.Value ||
                            temp.Mobile3.Value == item.Mobile2.Value ||
                            temp.Mobile3.Value == item.Mobile3.Value)
                        {
                            return item;
                        }
                    }
                    // With no mobiles on either side, the name alone decides; an import without
                    // mobiles never matches a contact that has one, nor the reverse.
                    if (string.IsNullOrEmpty(temp.Mobile1.Value)
                        && string.IsNullOrEmpty(temp.Mobile2.Value)
                        && string.IsNullOrEmpty(temp.Mobile3.Value)
                        && string.IsNullOrEmpty(item.Mobile1.Value)
                        && string.IsNullOrEmpty(item.Mobile2.Value)
                        && string.IsNullOrEmpty(item.Mobile3.Value))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 在线程池中运行，提交需要添加和更改的联系人。
        /// </summary>
        /// <param name="o"></param>
        private void Doimport(object o)
        {
            // With nothing to send, no answer will ever advance the bar, so the step changes at
            // once.
            if (list_update.Count == 0 && list_add.Count == 0)
            {
                if (!this.IsDisposed)
                {
                    this.Invoke(new EChangeStep(ChangeStep), 5);
                }
            }
            else
            {
                if (!this.IsDisposed)
                {
                    // The handlers are attached before either submission starts, so every answer
                    // or refusal for both lists reaches them.
                    _opUpdate.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(_opUpdate_ZenmevioError);
                    _opUpdate.InviteErrorList += new DelegateInviteErrorListEventHandler(_opUpdate_InviteErrorList);
                    _opAdd.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(_opAdd_ZenmevioError);
                    _opAdd.InviteErrorList += new DelegateInviteErrorListEventHandler(_opAdd_InviteErrorList);
                    _framework.AddressBookManager.UpdateAddresasContacts(_opUpdate, list_update);
                    _framework.AddressBookManager.ImportAddresasContacts(_opAdd, list_add);
                }
                else
                {
                    if (!this.IsDisposed)
                    {
                        this.Invoke(new EChangeStep(ChangeStep), 5);
                    }
                }
            }
        }

        /// <summary>
        /// Sets one flag on both operations; RecordRefused reads it from _opAdd and records nothing
        /// once it is set.
        /// </summary>
        public void StopSubmintToServer(bool StopSubmit)
        {
            _opUpdate.StopSubmitToServer = StopSubmit;
            _opAdd.StopSubmitToServer = StopSubmit;
        }

        void _opAdd_InviteErrorList(object sender, List<ZenmevioErrorEventArgs> args)
        {
            if (!this.IsDisposed)
            {
                // Each answer is to the next batch of _SubStepMaxNum entries, so list_add keeps
                // those not yet answered.
                list_add.RemoveRange(0, Math.Min(_SubStepMaxNum, list_add.Count));
                // An empty Summary counts as a success; any other summary is recorded under the
                // contact carried as the error's Context.
                foreach (ZenmevioErrorEventArgs error in args)
                {
                    if (error.Summary == string.Empty)
                    {
                        ImportAdrBookStepBase.AddCount++;
                    }
                    else
                    {
                        _errorItem = error.Context as AddressBookContact;
                        ImportAdrBookStepBase.ImportErrorList.Add(new ErrorItem(_errorItem.Name, _errorItem.DisplayNo, error.Summary));
                    }
                }
                // Advances the bar by this batch's answer count, on the UI thread.
                this.Invoke(new ChangeProcessValue(ChangeProcess), args);
            }
        }

        void _opUpdate_InviteErrorList(object sender, List<ZenmevioErrorEventArgs> args)
        {
            if (!this.IsDisposed)
            {
                list_update.RemoveRange(0, Math.Min(_SubStepMaxNum, list_update.Count));
                foreach (ZenmevioErrorEventArgs error in args)
                {
                    if (error.Summary == string.Empty)
                    {
                        ImportAdrBookStepBase.UpdateCount++;
                    }
                    else
                    {
                        _errorItem = error.Context as AddressBookContact;
                        ImportAdrBookStepBase.ImportErrorList.Add(new ErrorItem(_errorItem.Name, _errorItem.DisplayNo, error.Summary));
                    }
                }
                this.Invoke(new ChangeProcessValue(ChangeProcess), args);
            }
        }

        /// <summary>
        /// The server refused a whole batch (or did not answer it), and the batches after it are
        /// not sent: every entry not yet answered is recorded with the error. The refused batch's
        /// new entries have lost their proposed values, so each is named and numbered (the first
        /// number given, as DisplayNo) from the import it was made of (GetData adds every import
        /// when duplicating, else those of tag 0, in order).
        /// </summary>
        void _opAdd_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            // Items for every import GetData put in list_add, in the same order, numbered by mob1,
            // else mob2, else mob3, else empty. RecordRefused keeps the last list_add.Count of
            // them; e.g. 120 adds in batches of 50 with two batches answered leaves 20, and the
            // last 20 items are recorded.
            RecordRefused(list_add, imports.FindAll(i => rbDuplicate.Checked || i.tag == 0).ConvertAll(i => new ErrorItem(i.name,
                !string.IsNullOrEmpty(i.mob1) ? i.mob1 : !string.IsNullOrEmpty(i.mob2) ? i.mob2 : i.mob3 ?? string.Empty, e.Summary)));
        }

        void _opUpdate_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            // list_update holds the existing contacts themselves, so their own name and number are
            // used, one item per entry.
            RecordRefused(list_update, list_update.ConvertAll(c => new ErrorItem(c.Name, c.DisplayNo, e.Summary)));
        }

        /// <summary>
        /// The last entries of errors stand for those of list. A closed wizard (which stopped the
        /// submission and cleared the imports) records nothing.
        /// </summary>
        private void RecordRefused(List<AddressBookContact> list, List<ErrorItem> errors)
        {
            if (!this.IsDisposed && !_opAdd.StopSubmitToServer)
            {
                // E.g. 120 items and 20 entries left: GetRange(100, 20) takes the last 20.
                ImportAdrBookStepBase.ImportErrorList.AddRange(errors.GetRange(errors.Count - list.Count, list.Count));
                // They advance the bar as answered entries do, so the result page follows once
                // both lists are done.
                this.Invoke(new ChangeProcessValue(ChangeProcess), new List<ZenmevioErrorEventArgs>(new ZenmevioErrorEventArgs[list.Count]));
                // Emptied so a later answer or refusal for this list finds nothing left to record.
                // The null-filled list passed above only gives ChangeProcess its Count.
                list.Clear();
            }
        }

        protected override void OnStepChanged(StepEventArgs e)
        {
            base.OnStepChanged(e);
        }

        /// <summary>
        /// Doimport and ChangeProcess pass 5, the step that follows submission.
        /// </summary>
        public void ChangeStep(int stepNo)
        {
            OnStepChanged(new StepEventArgs(stepNo));
        }

        private delegate void EChangeStep(int stepNum);

        void op_Successed(object sender, EventArgs e)
        {

        }
        void op_InviteErrorList(object sender, List<ZenmevioErrorEventArgs> args)
        {

        }

        private delegate void ChangeProcessValue(List<ZenmevioErrorEventArgs> args);

        /// <summary>
        /// Runs on the UI thread through Invoke. Only exact equality with Maximum moves on, and
        /// ProgressBar's Value setter throws if the sum passes Maximum. E.g. 20 updates and 50 adds
        /// give Maximum 70, and answers of 20 and 50 reach it.
        /// </summary>
        private void ChangeProcess(List<ZenmevioErrorEventArgs> args)
        {
            progressBar1.Value += args.Count;
            if (progressBar1.Value == progressBar1.Maximum)
            {
                ChangeStep(5);
            }
        }

        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {

        }

        private delegate void Successed();

        private void DoSuccess()
        {

        }
    }
}
