/*
 * Manages the current user's custom emotions in pages of 30 rows, with add, edit, delete, import
 * and export. LoadCustomEmotion reads a page from the emotion manager and sets _ceCount,
 * _curBegin, _curEnd and _curPageCustomEmotionList. BindList then writes that page into the grid's
 * fixed 30 rows, fills the thumbnail cache by id and updates the paging links and page label, so
 * the two are called in that order. Add, edit and import share one CustomEmotionAddForm, which is
 * rebuilt when its mode differs, and its AddCE and RefreshList events call back to update the
 * grid. Export builds XML on a thread-pool thread and reports the result back on the UI thread
 * through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Xml;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.CustomEmotionUI;
using WelreTia;
using WelreTia.CustomEmotion;
using Zenmevio.Client.Resource;
using CustomEmotionManager = Zenmevio.Client.Resource.StringTable.CustomEmotions.CustomEmotionManager;
using System.Threading;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    public partial class CustomEmotionManagerForm : XIMDialog
    {
        /// <summary>
        /// Page size. BindList sets the grid's RowCount to this, so the grid always holds 30 rows,
        /// and the rows past the loaded emotions keep a null Tag.
        /// </summary>
        private const int COUNTPERPAGE = 30; //每一页最大数据量
        /// <summary>
        /// Total count from OwnerEmotions.Count, refreshed by each LoadCustomEmotion and raised by
        /// one in the add handler.
        /// </summary>
        private int _ceCount = 0; //总数据量
        /// <summary>
        /// Zero-based inclusive indexes of the shown page: with 65 emotions, page 2 is 30..59 and
        /// page 3 is 60..64.
        /// </summary>
        private int _curBegin = 0; //当前页所含数据区间
        private int _curEnd = 0;

        //自定义表情列表 (empty until the first page loads: Mono's grid scrolls while the designer
        // code sizes it, before Load)
        private IList<CustomEmotion> _curPageCustomEmotionList = new List<CustomEmotion>();
        //自定义表情管理对象
        private ICustomEmotionManager _iceManager;

        //窗口
        private IFrameworkWindow _frameworkWin;

        /// <summary>
        /// 表情ID对表图片的字典
        /// </summary>
        private Dictionary<string, Image> _dicImageByID;

        /// <summary>
        /// 添加自定义表情窗口
        /// </summary>
        private CustomEmotionAddForm _customEmotionAddForm;

        /// <summary>
        /// False while rows are being rebuilt, so that SelectionChanged returns early. It is set
        /// back to true after a rebuild even when the rebuild throws.
        /// </summary>
        private bool listBinded = false;

        #region 界面加载和关闭事件

        /// <summary>
        /// 主界面构造函数
        /// </summary>
        /// <param name="frameworkWin">外部窗口传入的FrameworkWindow</param>
        public CustomEmotionManagerForm(IFrameworkWindow frameworkWin)
        {
            // Runs first because the grid and buttons used below only exist after it.
            InitializeComponent();
            this.Text = AppDictionary.CurrentClientName;

            _frameworkWin = frameworkWin;
            // The manager is read once here and is used for paging, thumbnails, deletion and
            // preview images.
            _iceManager = frameworkWin.AccountManager.CurrentUser.CustomEmotionManager;
            // Keeps the grid to the three designer columns; BindList fills the cells by hand
            // instead of binding data.
            dgvCustomEmotionList.AutoGenerateColumns = false;
        }

        /// <summary>
        /// Shows the F2 shortcut on the edit button. It is set again on Load, after each edit and
        /// whenever the button becomes enabled.
        /// </summary>
        private ToolTip ttEdit = new ToolTip();

        /// <summary>
        /// 窗口加载
        /// </summary>

        private void CustomEmotionManagerForm_Load(object sender, EventArgs e)
        {
            // Created before the first BindList because BindList and the add handler both index
            // into it. It lives as long as the form and is not cleared when the page changes.
            _dicImageByID = new Dictionary<string, Image>();
            // _curBegin is still 0 here, so the first page is loaded.
            LoadCustomEmotion(_curBegin);
            this.BindList();

            // Hosts a scroll_widget on the grid and adds it to the grid's parent panel, next to
            // the grid.
            scroll_widget vsc_widget = scroll_maker.instance.vscroll();
            vsc_widget.host = dgvCustomEmotionList;
            this.dgvCustomEmotionList.Parent.Controls.Add(vsc_widget);

            ttEdit.SetToolTip(this.btnEdit,"F2");


            this.btnAdd.Focus();
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>

        private void CustomEmotionManagerForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The add/edit/import form is kept in a field across clicks, so it is closed and
            // disposed together with this form.
            if (_customEmotionAddForm != null && !_customEmotionAddForm.IsDisposed)
            {
                _customEmotionAddForm.Close();
                _customEmotionAddForm.Dispose();
            }
        }

        #endregion

        #region 添加、删除、编辑、导入、导出

        /// <summary>
        /// If a form in Add mode is already open it is only shown and focused again. A form in any
        /// other mode is disposed and replaced, and the handlers are wired only on a new instance.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (_customEmotionAddForm != null && !_customEmotionAddForm.IsDisposed)
            {
                if (_customEmotionAddForm.OperateType != CustomEmotionAddForm.OperateTypeEnum.Add)
                {
                    _customEmotionAddForm.Close();
                    _customEmotionAddForm.Dispose();

                    //触发在添加窗口中的添加表情事件
                    _customEmotionAddForm = new CustomEmotionAddForm(CustomEmotionAddForm.OperateTypeEnum.Add, _frameworkWin);
                    _customEmotionAddForm.AddCE += new EventHandler<CustomEmotionEventArgs>(_customEmotionAddForm_AddCustomEmotion);
                    _customEmotionAddForm.RefreshList += new EventHandler<CustomEmotionEventArgs>(_customEmotionAddForm_RefreshList);
                }
            }
            else
            {
                _customEmotionAddForm = new CustomEmotionAddForm(CustomEmotionAddForm.OperateTypeEnum.Add, _frameworkWin);
                _customEmotionAddForm.AddCE += new EventHandler<CustomEmotionEventArgs>(_customEmotionAddForm_AddCustomEmotion);
                _customEmotionAddForm.RefreshList += new EventHandler<CustomEmotionEventArgs>(_customEmotionAddForm_RefreshList);
            }

            ControlHelper.ShowFormCenterOnParent(_customEmotionAddForm, this);
            _customEmotionAddForm.Focus();
        }

        /// <summary>
        /// Puts a newly added emotion at the top of the current page without reloading. It trims
        /// the list back to 30, then drops grid row 29 and inserts a new row 0, so the grid keeps
        /// 30 rows.
        /// </summary>
        private void _customEmotionAddForm_AddCustomEmotion(object sender, CustomEmotionEventArgs e)
        {
            var _form = sender as CustomEmotionAddForm;
            if (_form!=null)
            {
                // The form that raised the event is set to TopMost.
                _form.TopMost = true;
            }

            // Stops SelectionChanged from reacting while rows are removed and inserted.
            listBinded = false;
            try
            {
                CustomEmotion custemo = e.CustomEmotion;

                _curPageCustomEmotionList.Insert(0, custemo);

                _ceCount++;
                // Counts as an absolute index: on the first page with 5 emotions _curEnd goes from
                // 4 to 5, and a full first page stays at 29.
                if (_curEnd < 29)
                {
                    _curEnd++;
                }

                // Example: a full page of 30 becomes 31 after the insert, excessLen is 1, and the
                // loop removes index 30.
                int excessLen = _curPageCustomEmotionList.Count - COUNTPERPAGE;
                if (excessLen > 0)
                {
                    for (int i = _curPageCustomEmotionList.Count - 1; i >= COUNTPERPAGE; i--)
                    {
                        _curPageCustomEmotionList.RemoveAt(i);
                    }
                }

                // Thumbnails are cached by emotion id, the same key BindList uses.
                string smallImagestroePath = custemo.Id;
                if (!_dicImageByID.ContainsKey(smallImagestroePath))
                {
                    _dicImageByID[smallImagestroePath] = _iceManager.GetThumbnailEmotionImage(custemo);
                }

                // Assumes BindList has already created 30 rows. Any exception in this block is
                // caught without logging, and listBinded is still set back to true.
                this.dgvCustomEmotionList.Rows.RemoveAt(29);
                this.dgvCustomEmotionList.Rows.Insert(0, 1);
                DataGridViewRow row = this.dgvCustomEmotionList.Rows[0];
                row.Tag = custemo;
                DataGridViewImageCell imageCell = new DataGridViewImageCell();
                // A 1x1 bitmap as NullValue makes a missing thumbnail draw as blank instead of the
                // grid's default image for null.
                imageCell.Style.NullValue = new Bitmap(1, 1);
                imageCell.Value = _dicImageByID[smallImagestroePath];

                imageCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                DataGridViewTextBoxCell dtbCShotCut = new DataGridViewTextBoxCell();
                dtbCShotCut.Value = custemo.ShortCut;
                DataGridViewTextBoxCell dtbCName = new DataGridViewTextBoxCell();
                dtbCName.Value = custemo.Name;
                row.Cells[0] = imageCell;
                row.Cells[1] = dtbCShotCut;
                row.Cells[2] = dtbCName;

                llNextPage.Enabled = _curEnd + 1 < _ceCount;
                llLastPage.Enabled = _curBegin > 0;
                int curPageIndex = (_curBegin / COUNTPERPAGE) + 1;
                // Ceiling division: 65 gives 2+1 = 3 pages, 60 gives 2, and 0 gives 0, which is
                // then shown as 1.
                int pageCount = _ceCount % COUNTPERPAGE > 0 ? _ceCount / COUNTPERPAGE + 1 : _ceCount / COUNTPERPAGE;
                if (pageCount == 0)
                    pageCount = 1;
                lPages.Text = curPageIndex.ToString() + "/" + pageCount.ToString();

                // Clears the selection, disables the controls that need a selection, empties the
                // preview and scrolls back to the top.
                foreach (DataGridViewRow seldRow in dgvCustomEmotionList.SelectedRows)
                {
                    seldRow.Selected = false;
                }
                this.btnDelete.Enabled = false;
                this.btnEdit.Enabled = false;
                this.btnExport.Enabled = _ceCount > 0;
                this.tsmiExportSelected.Enabled = false;
                this.pbEmotion.Image = null;
                dgvCustomEmotionList.FirstDisplayedScrollingRowIndex = 0;
            }
            catch (Exception) { }
            listBinded = true;
        }

        /// <summary>
        /// Reloads the current page only when the emotion is already on it, then selects and
        /// scrolls to its row. Contains and IndexOf use CustomEmotion's equality, and when the
        /// emotion is not on the page order is -1 and nothing is selected.
        /// </summary>
        private void _customEmotionAddForm_RefreshList(object sender, CustomEmotionEventArgs e)
        {
            CustomEmotion custemo = e.CustomEmotion;
            if (_curPageCustomEmotionList.Contains(custemo))
            {
                LoadCustomEmotion(_curBegin);
                this.BindList();
            }
            int order = _curPageCustomEmotionList.IndexOf(custemo);
            if (order >= 0)
            {
                // CurrentCell is set before Selected, so the current row and the selected row
                // match when SelectionChanged picks the preview.
                dgvCustomEmotionList.CurrentCell = dgvCustomEmotionList.Rows[order].Cells[0];
                dgvCustomEmotionList.FirstDisplayedScrollingRowIndex = order;
                dgvCustomEmotionList.Rows[order].Selected = true;
            }
        }

        /// <summary>
        /// Needs at least one selected row and a Yes on the confirmation. Each tagged emotion is
        /// deleted on its own; a failure is logged and the loop goes on.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (dgvCustomEmotionList.SelectedRows.Count < 1)
            {
                return;
            }

            DialogResult dr = _frameworkWin.UnifiedMessageBox.ShowConfirmation(this, "您确定要删除所选表情吗？");

            if (dr == DialogResult.Yes)
            {
                foreach (DataGridViewRow drow in dgvCustomEmotionList.SelectedRows)
                {
                    CustomEmotion custemo = drow.Tag as CustomEmotion;
                    if (custemo != null)
                    {
                        try
                        {
                            this._iceManager.DeleteOwnerEmotion(custemo);
                        }
                        catch (Exception ex)
                        {
                            ClientLogger.WriteException("自定义表情 -> 删除", ex);
                        }
                    }
                }
                // Reloads the same start index, and LoadCustomEmotion steps back when the page has
                // emptied: with 31 emotions on page 2 (begin 30), one delete leaves 30, so begin
                // becomes 0.
                LoadCustomEmotion(_curBegin);
                BindList();
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // Editing needs exactly one selected row. The keyboard path also calls this, so the
            // check repeats the button's enabled rule.
            if (dgvCustomEmotionList.SelectedRows.Count != 1)
                return;

            if (_customEmotionAddForm != null && !_customEmotionAddForm.IsDisposed)
            {
                if (_customEmotionAddForm.OperateType != CustomEmotionAddForm.OperateTypeEnum.Edit)
                {
                    _customEmotionAddForm.Close();
                    _customEmotionAddForm.Dispose();

                    _customEmotionAddForm = new CustomEmotionAddForm(CustomEmotionAddForm.OperateTypeEnum.Edit, _frameworkWin);
                    _customEmotionAddForm.AddCE += new EventHandler<CustomEmotionEventArgs>(_customEmotionAddForm_AddCustomEmotion);
                    _customEmotionAddForm.RefreshList += new EventHandler<CustomEmotionEventArgs>(_customEmotionAddForm_RefreshList);
                }
            }
            else
            {
                _customEmotionAddForm = new CustomEmotionAddForm(CustomEmotionAddForm.OperateTypeEnum.Edit, _frameworkWin);
                _customEmotionAddForm.AddCE += new EventHandler<CustomEmotionEventArgs>(_customEmotionAddForm_AddCustomEmotion);
                _customEmotionAddForm.RefreshList += new EventHandler<CustomEmotionEventArgs>(_customEmotionAddForm_RefreshList);
            }
            // Set on every call, including when an Edit form is reused, so an open edit form
            // switches to the newly selected emotion.
            this._customEmotionAddForm.EditCustomEmotion = dgvCustomEmotionList.SelectedRows[0].Tag as CustomEmotion;

            ControlHelper.ShowFormCenterOnParent(_customEmotionAddForm, this);
            _customEmotionAddForm.Focus();
            ttEdit.SetToolTip(this.btnEdit, "F2");
        }

        /// <summary>
        /// Same reuse rule as Add and Edit, here for Import mode.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            if (_customEmotionAddForm != null && !_customEmotionAddForm.IsDisposed)
            {
                if (_customEmotionAddForm.OperateType != CustomEmotionAddForm.OperateTypeEnum.Import)
                {
                    _customEmotionAddForm.Close();
                    _customEmotionAddForm.Dispose();

                    _customEmotionAddForm = new CustomEmotionAddForm(CustomEmotionAddForm.OperateTypeEnum.Import, _frameworkWin);
                    _customEmotionAddForm.AddCE += new EventHandler<CustomEmotionEventArgs>(_customEmotionAddForm_AddCustomEmotion);
                    _customEmotionAddForm.RefreshList += new EventHandler<CustomEmotionEventArgs>(_customEmotionAddForm_RefreshList);
                }

            }
            else
            {
                _customEmotionAddForm = new CustomEmotionAddForm(CustomEmotionAddForm.OperateTypeEnum.Import, _frameworkWin);
                _customEmotionAddForm.AddCE += new EventHandler<CustomEmotionEventArgs>(_customEmotionAddForm_AddCustomEmotion);
                _customEmotionAddForm.RefreshList += new EventHandler<CustomEmotionEventArgs>(_customEmotionAddForm_RefreshList);
            }
            ControlHelper.ShowFormCenterOnParent(_customEmotionAddForm, this);
            _customEmotionAddForm.Focus();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Opens the export menu just under the button: x is 0 and y is the button's height.
            this.cmsExport.Show(this.btnExport, 0, this.btnExport.Height);
        }

        private void tsmiExportSelected_Click(object sender, EventArgs e)
        {
            // The grid's selection is read on the UI thread here, so the worker thread only gets a
            // plain list and the path.
            if (dgvCustomEmotionList.SelectedRows.Count < 1)
                return;
            string filePath = GetSaveFilePath();
            // GetSaveFilePath returns string.Empty when the dialog is cancelled.
            if (filePath == string.Empty)
            {
                return;
            }
            List<CustomEmotion> selCustEmos = getSelectedEmotions();
            ThreadPool.QueueUserWorkItem(DoExportEmotions, new object[]{selCustEmos,filePath});
        }

        /// <summary>
        /// Collects the Tag of each selected row in SelectedRows order. A Tag that is not a
        /// CustomEmotion is added as null.
        /// </summary>
        private List<CustomEmotion> getSelectedEmotions()
        {
            List<CustomEmotion> svs = new List<CustomEmotion>();
            foreach (DataGridViewRow drow in dgvCustomEmotionList.SelectedRows)
            {
                CustomEmotion custemo = drow.Tag as CustomEmotion;
                svs.Add(custemo);
            }
            return svs;
        }

        private void tsmiExportAll_Click(object sender, EventArgs e)
        {
            if (_ceCount < 1)
                return;
            string filePath = GetSaveFilePath();
            if (filePath == string.Empty)
            {
                return;
            }
            // Exports the manager's full list, not just the shown page. DoExportEmotions casts it
            // to List<CustomEmotion>, so it must be of that type.
            ThreadPool.QueueUserWorkItem(DoExportEmotions, new object[]{_iceManager.OwnerEmotions.LstEmoitons,filePath});
        }

        /// <summary>
        /// Runs on a thread-pool thread. The state is an object[] of {list, path}, and the result
        /// is sent back to the UI thread with BeginInvoke unless the form has been disposed by
        /// then.
        /// </summary>
        private void DoExportEmotions(object state)
        {
            object[] sArr = (object[])state;
            var cuss = (List<CustomEmotion>)sArr[0];
            var filePath = (string)sArr[1];

            bool succeeded = exportEmotions(cuss, filePath);
            if (this.IsDisposed)
            {
                return;
            }
            if (succeeded)
            {
                this.BeginInvoke(new EventHandler(importSucceed));
            }
            else
            {
                this.BeginInvoke(new EventHandler(importFailed));
            }
        }

        /// <summary>
        /// Builds a CustomEmotions root with one ce element per emotion, carrying Name, ShortCut
        /// and FileName, where FileName is only the name part of the stored image path. The full
        /// image paths and the document then go to GZipCompressXml.Compress, which writes filePath.
        /// Any exception is logged and gives false.
        /// </summary>
        private bool exportEmotions(List<CustomEmotion> customEmotions, string filePath)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode ceElement = xmlDoc.CreateElement("CustomEmotions");
                IList<string> filePathes = new List<string>();

                foreach (CustomEmotion emotion in customEmotions)
                {
                    var imagestorepath = this.GetCustomEmotionStorePath(emotion.Id);

                    XmlNode ce = xmlDoc.CreateElement("ce");
                    XmlAttribute ceName = xmlDoc.CreateAttribute("Name");
                    ceName.Value = emotion.Name;

                    XmlAttribute ceShotCut = xmlDoc.CreateAttribute("ShortCut");
                    ceShotCut.Value = emotion.ShortCut;

                    XmlAttribute ceFileName = xmlDoc.CreateAttribute("FileName");
                    ceFileName.Value = Path.GetFileName(imagestorepath);

                    ce.Attributes.Append(ceName);
                    ce.Attributes.Append(ceShotCut);
                    ce.Attributes.Append(ceFileName);
                    filePathes.Add(imagestorepath);
                    ceElement.AppendChild(ce);
                }

                xmlDoc.AppendChild(ceElement);
                CustomEmotionUI.GZipCompressXml.Compress(filePathes, filePath, xmlDoc);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("自定义表情，导出所有", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 导出成功
        /// </summary>
        private void importSucceed(object sender, EventArgs e)
        {
            // Checked again because the form can be closed between BeginInvoke and this run.
            if (this.IsDisposed)
            {
                return;
            }
            _frameworkWin.UnifiedMessageBox.ShowInfo(this, "表情导出成功！");
        }

        /// <summary>
        /// 导出失败
        /// </summary>
        private void importFailed(object sender, EventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            _frameworkWin.UnifiedMessageBox.ShowInfo(this, "表情导出失败。");
        }
        #endregion

        #region 翻页

        /// <summary>
        /// 下一页
        /// </summary>

        private void llNextPage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // LoadCustomEmotion steps back by whole pages if begin passes the end: with 65
            // emotions, begin 90 becomes 60.
            LoadCustomEmotion(_curBegin + COUNTPERPAGE);
            this.BindList();
        }

        /// <summary>
        /// 上一页
        /// </summary>

        private void llLastPage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A negative start is clamped to 0 in LoadCustomEmotion.
            LoadCustomEmotion(_curBegin - COUNTPERPAGE);
            this.BindList();
        }
        #endregion

        #region 控件事件
        private void dgvCustomEmotionList_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // Skipped while BindList or the add handler is rebuilding rows.
                if (listBinded==false)
                {
                    return;
                }

                // Filler rows past the loaded emotions have no Tag and are deselected, so they
                // never count as a selection.
                foreach (DataGridViewRow row in dgvCustomEmotionList.SelectedRows)
                {
                    if (row.Tag == null)
                    {
                        row.Selected = false;
                    }
                }

                bool sel = dgvCustomEmotionList.SelectedRows.Count > 0;
                // Takes focus so that the Delete and F2 keys reach the grid's KeyDown handler.
                if (sel && !dgvCustomEmotionList.Focused)
                {
                    dgvCustomEmotionList.Focus();
                }
                this.btnDelete.Enabled = sel;
                // Delete and export-selected accept one or more rows, but edit accepts exactly
                // one.
                this.btnEdit.Enabled = dgvCustomEmotionList.SelectedRows.Count == 1;
                this.tsmiExportSelected.Enabled = sel;
                if (sel)
                {
                    CustomEmotion cusemo;
                    // The preview shows the current row when it is selected, and otherwise the
                    // first selected row.
                    if (dgvCustomEmotionList.CurrentRow.Selected)
                    {
                        cusemo = dgvCustomEmotionList.CurrentRow.Tag as CustomEmotion;
                    }
                    else
                    {
                        cusemo = dgvCustomEmotionList.SelectedRows[0].Tag as CustomEmotion;
                    }

                    //在界面的PictureBox控件中显示大表情
                    Image mi = _iceManager.GetEmotionImageById(cusemo.Id);
                    if (mi != null)
                    {
                        // Images larger than the picture box are zoomed down; smaller ones are
                        // centred at their own size.
                        if (mi.Width > pbEmotion.Width || mi.Height > pbEmotion.Height)
                        {
                            pbEmotion.SizeMode = PictureBoxSizeMode.Zoom;
                        }
                        else
                        {
                            pbEmotion.SizeMode = PictureBoxSizeMode.CenterImage;
                        }
                    }
                    // ClearImage is called even when mi is null.
                    pbEmotion.Image = CustomEmotionUtils.ClearImage(mi);
                }
                else
                {
                    this.pbEmotion.Image = null;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("自定义表情 -> 选择", ex);
            }
        }

        private void dgvCustomEmotionList_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            ClientLogger.WriteException("自定义表情 -> 列表绑定", e.Exception);
            // Logs the grid's data error and marks the event as cancelled.
            e.Cancel = true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 设置控件上的文本为相应语言的文本
        /// </summary>
        private void SetControlText()
        {
            // Copies the localized strings from the CustomEmotionManager string table onto the
            // labels, buttons, menu items and column headers.
            this.lTitleMessage.Text = CustomEmotionManager.TitleMessage;
            this.btnAdd.Text = CustomEmotionManager.Add;
            this.btnDelete.Text = CustomEmotionManager.Delete;
            this.btnEdit.Text = CustomEmotionManager.Edit;
            this.btnImport.Text = CustomEmotionManager.Import;
            this.btnExport.Text = CustomEmotionManager.Export;
            this.tsmiExportSelected.Text = CustomEmotionManager.ExportSelected;
            this.tsmiExportAll.Text = CustomEmotionManager.ExportAll;
            this.llLastPage.Text = CustomEmotionManager.LastPage;
            this.llNextPage.Text = CustomEmotionManager.NextPage;
            this.btnOK.Text = CustomEmotionManager.OK;
            this.columnImage.HeaderText = CustomEmotionManager.ImageHeaderText;
            this.columnName.HeaderText = CustomEmotionManager.NameHeaderText;
            this.columnShotCut.HeaderText = CustomEmotionManager.ShotCutHeaderText;
        }

        #endregion

        #region 通用方法

        /// <summary>
        /// 获取导出到文件的路径
        /// </summary>
        private string GetSaveFilePath()
        {
            // Uses a new dialog each time rather than sfdExport. string.Empty means cancelled, and
            // callers compare against it.
            string filePath = string.Empty;
            SaveFileDialog sf = new SaveFileDialog();
            sf.DefaultExt = "ffl";
            sf.Filter = "飞信表情文件*.ffl|*.ffl";
            if (sf.ShowDialog() == DialogResult.OK)
            {
                filePath = sf.FileName;
                sf.Dispose();
            }
            return filePath;
        }

        /// <summary>
        /// 获取某表情图片的存储路径
        /// </summary>
        /// <param name="id">表情id</param>
        /// <returns>绝对路径</returns>
        private string GetCustomEmotionStorePath(string id)
        {
            // Reads the manager through the account chain again rather than through _iceManager.
            return _frameworkWin.AccountManager.CurrentUser.CustomEmotionManager.GetOwnerEmotionImagePath(id);
        }

        /// <summary>
        /// 加载自定义表情
        /// </summary>
        /// <param name="begin">要加载页的开头索引</param>
        private void LoadCustomEmotion(int begin)
        {
            try
            {
                _ceCount = _iceManager.OwnerEmotions.Count;
                // With no emotions the page list is emptied, but _curBegin and _curEnd keep their
                // old values.
                if (_ceCount <= 0)
                {
                    _curPageCustomEmotionList = new List<CustomEmotion>();
                    return;
                }
                // Steps back in whole pages until begin is inside the range: with 65 emotions, 90
                // becomes 60.
                while (begin >= _ceCount)
                {
                    begin = begin - COUNTPERPAGE;
                }
                if (begin < 0)
                {
                    begin = 0;
                }
                _curBegin = begin;
                // With 65 emotions, begin 60 gives 60+30 >= 65, so _curEnd is 64; begin 0 gives
                // 29.
                if ((_curBegin + COUNTPERPAGE) >= _ceCount)
                {
                    _curEnd = _ceCount - 1;
                }
                else
                {
                    _curEnd = _curBegin + COUNTPERPAGE - 1;
                }

                _curPageCustomEmotionList = _iceManager.OwnerEmotions.GetEmotions(_curBegin, _curEnd);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("自定义表情 -> 加载列表", ex);
                // On failure every paging value is reset to 0 and the page list is emptied, so
                // BindList shows an empty page 1/1.
                _ceCount = 0;
                _curBegin = 0;
                _curEnd = 0;
                _curPageCustomEmotionList = new List<CustomEmotion>();
            }
        }

        /// <summary>
        /// 列表绑定
        /// </summary>
        private void BindList()
        {

            // The flag is cleared so that Rows.Clear and the row edits below do not run the
            // selection logic.
            listBinded = false;
            try
            {
                this.btnExport.Enabled = _ceCount > 0;
                dgvCustomEmotionList.Rows.Clear();
                // Creates 30 empty rows. Only the first Count rows get a Tag and new cells; the
                // rest stay blank.
                dgvCustomEmotionList.RowCount = COUNTPERPAGE;
                for (int count = 0; count < _curPageCustomEmotionList.Count; count++)
                {
                    CustomEmotion custemo = _curPageCustomEmotionList[count];
                    string smallImagestroePath = custemo.Id;

                    //自定义表情，小图的键为id
                    if (!_dicImageByID.ContainsKey(smallImagestroePath))
                    {
                        _dicImageByID[smallImagestroePath] = _iceManager.GetThumbnailEmotionImage(custemo);
                    }
                    DataGridViewRow row = dgvCustomEmotionList.Rows[count];
                    row.Tag = custemo;
                    DataGridViewImageCell imageCell = new DataGridViewImageCell();
                    imageCell.Style.NullValue = new Bitmap(1, 1);
                    imageCell.Value = _dicImageByID[smallImagestroePath];

                    imageCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    // Thumbnails are zoomed to fit the cell.
                    imageCell.ImageLayout = DataGridViewImageCellLayout.Zoom;
                    DataGridViewTextBoxCell dtbCShotCut = new DataGridViewTextBoxCell();
                    dtbCShotCut.Value = custemo.ShortCut;
                    DataGridViewTextBoxCell dtbCName = new DataGridViewTextBoxCell();
                    dtbCName.Value = custemo.Name;
                    row.Cells[0] = imageCell;
                    row.Cells[1] = dtbCShotCut;
                    row.Cells[2] = dtbCName;
                }

                // With 65 emotions, _curEnd 29 gives 30 < 65, so Next is enabled; _curEnd 64 gives
                // 65 < 65, so it is disabled.
                llNextPage.Enabled = _curEnd + 1 < _ceCount;
                llLastPage.Enabled = _curBegin > 0;

                // Focus moves away from a link that has just been disabled. When both links are
                // disabled the last branch wins and Add gets focus.
                if (!llNextPage.Enabled)
                {
                    llLastPage.Focus();
                }
                if (!llLastPage.Enabled)
                {
                    llNextPage.Focus();
                }
                if (!llNextPage.Enabled && !llLastPage.Enabled)
                {
                    this.btnAdd.Focus();
                }

                // Example: begin 60 gives page 60/30+1 = 3.
                int curPageIndex = (_curBegin / COUNTPERPAGE) + 1;
                int pageCount = _ceCount % COUNTPERPAGE > 0 ? _ceCount / COUNTPERPAGE + 1 : _ceCount / COUNTPERPAGE;
                if (pageCount == 0)
                    pageCount = 1;
                lPages.Text = curPageIndex.ToString() + "/" + pageCount.ToString();

                foreach (DataGridViewRow seldRow in dgvCustomEmotionList.SelectedRows)
                {
                    seldRow.Selected = false;
                }
                this.btnDelete.Enabled = false;
                this.btnEdit.Enabled = false;
                this.tsmiExportSelected.Enabled = false;
                this.pbEmotion.Image = null;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("自定义表情 -> 绑定列表", ex);
            }
            listBinded = true;

        }


        #endregion

        private void dgvCustomEmotionList_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dgvCustomEmotionList_Scroll(object sender, ScrollEventArgs e)
        {
            // Stops scrolling into the blank filler rows: with 5 emotions, any NewValue above 4
            // pins the first shown row at 4. The Count check keeps an empty page from setting -1.
            if (e.NewValue > _curPageCustomEmotionList.Count - 1 && _curPageCustomEmotionList.Count > 0)
            {
                dgvCustomEmotionList.FirstDisplayedScrollingRowIndex = _curPageCustomEmotionList.Count - 1;
            }
        }

        private void dgvCustomEmotionList_Enter(object sender, EventArgs e)
        {

        }

        private void dgvCustomEmotionList_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void dgvCustomEmotionList_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete and F2 call the button handlers directly with null arguments. Those handlers
            // check the selection again, so the keys work even when the buttons are disabled.
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    {
                        this.btnDelete_Click(null, null);

                        break;
                    }
                case Keys.F2:
                    {
                        this.btnEdit_Click(null, null);
                        break;
                    }
            }
        }

        private void btnEdit_EnabledChanged(object sender, EventArgs e)
        {
            // Sets the F2 tooltip again each time the edit button becomes enabled.
            if (this.btnEdit.Enabled)
            {
                ttEdit.SetToolTip(this.btnEdit, "F2");
            }
        }
    }
}
