/*
 * A dialog for choosing a group portrait. It lists built-in pictures and custom pictures saved as
 * .dat files, lets the user add a picture from disk or remove a custom one, and hands back a copy
 * of the chosen picture through ResultImg. The constructor builds the list, its scrollbar and the
 * open-file dialog. The Shown handler fills the list as two separator-headed sections and tracks
 * the custom separator's index in m_index_of_customicon. Add and Delete only record changes in
 * _addPortrait and _delPortrait; OK writes or deletes the files, sets ResultImg and closes, while
 * Cancel closes without touching the disk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using WelreTia;
using Zenmevio.Utils;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    public class GroupPortraitForm : Zenmevio.Client.Pc.BizControls.XIMDialog
    {
        /// <summary>
        /// GetInitPortraits uses this search pattern in the default images directory.
        /// </summary>
        private const string _portraitFileEx = "*.jpg";

        private WelreTia.User _user;
        private IFrameworkWindow _iFrameworkWnd;
        private string _initDir;
        protected OpenFileDialog OpenFileDialogPic;
        /// <summary>
        /// Pictures added in this session, kept in memory until OK. An item can also be in
        /// _delPortrait, and OK then neither writes nor deletes a file for it.
        /// </summary>
        private List<Zenmevio.Client.Pc.BizControls.headicon> _addPortrait;
        /// <summary>
        /// Items removed from the list in this session. OK deletes their .dat files, except for
        /// items that were added in the same session.
        /// </summary>
        private List<Zenmevio.Client.Pc.BizControls.headicon> _delPortrait;
        private Zenmevio.Client.Pc.BizControls.listbox_widget_t<Zenmevio.Client.Pc.BizControls.headicon> lbPortrait;
        private int m_index_of_sysicon;
        /// <summary>
        /// Delete and the selection after a removal are judged against this index. Shown sets it
        /// and buttonDel_Click keeps it in step as items are removed.
        /// </summary>
        private int m_index_of_customicon;

        private string _defaultImagesDir;
        private string _customImagesDir;
        /// <summary>
        /// The scrollbar's host is set to lbPortrait in the constructor, and the scrollbar is added
        /// to the same pane.
        /// </summary>
        private Zenmevio.Client.Pc.BizControls.vscroll_widget m_headiconlist_vscroll = Zenmevio.Client.Pc.BizControls.scroll_maker.instance.vscroll();
        /// <summary>
        /// The constructor gives this drawer a row height of 36 and installs it on the list.
        /// OnClosing detaches it.
        /// </summary>
        private Zenmevio.Client.Pc.BizControls.headiconlist_drawer m_headiconlist_drawer = new Zenmevio.Client.Pc.BizControls.headiconlist_drawer();

        private System.ComponentModel.IContainer components = null;
        private Zenmevio.Client.Pc.Controls.XButton buttonAdd;
        private Zenmevio.Client.Pc.Controls.XButton buttonDel;
        private Zenmevio.Client.Pc.Controls.XButton buttonOK;
        private Zenmevio.Client.Pc.Controls.XButton buttonCancel;
        private Zenmevio.Client.Pc.Controls.XLabel label1;
        private System.Windows.Forms.Panel m_pane;
        private Zenmevio.Client.Pc.BizControls.DisplayPortrait pbMyPortrait;

        /// <summary>
        /// Stays null until OK succeeds with a picture selected.
        /// </summary>
        private System.Drawing.Image _resultImg;
        /// <summary>
        /// GroupPortraitForm产生的群头像的Image
        /// </summary>
        public System.Drawing.Image ResultImg
        {
            get { return _resultImg; }
            set { _resultImg = value; }
        }

        /// <summary>
        /// When a group is given, the preview starts with its current portrait. When it is null,
        /// the preview starts with the default 96x96 group portrait.
        /// </summary>
        private PersonalGroup _personalGroup = null;

        /// <summary>
        /// This returns true only when both items are headicons and the first one's text sorts
        /// before the second's.
        /// </summary>
        private bool compare_func(object headicon1, object headicon2)
        {
            // Any item that is not a headicon makes the result false, whichever argument it is.
            if (!(headicon1 is Zenmevio.Client.Pc.BizControls.headicon) || !(headicon2 is Zenmevio.Client.Pc.BizControls.headicon))
                return false;
            Zenmevio.Client.Pc.BizControls.headicon icon1 = (Zenmevio.Client.Pc.BizControls.headicon)headicon1;
            Zenmevio.Client.Pc.BizControls.headicon icon2 = (Zenmevio.Client.Pc.BizControls.headicon)headicon2;
            // string.CompareTo is culture-sensitive, so the order follows the current culture's
            // rules for the text.
            if (icon1.text.CompareTo(icon2.text) < 0)
                return true;
            return false;
        }
        public GroupPortraitForm(IFrameworkWindow wnd, string DefaultImagesDir, string CustomImagesDir, PersonalGroup group) 
        {   
            _personalGroup = group;
            _defaultImagesDir = DefaultImagesDir;
            _customImagesDir = CustomImagesDir;
            m_headiconlist_drawer.item_height = 36;
            lbPortrait = new BizControls.listbox_widget_t<BizControls.headicon>();
            // The list is created before InitializeComponent but placed after it, because its
            // bounds come from the designer controls.
            InitializeComponent();    
            
            this.lbPortrait.FormattingEnabled = true;
            this.lbPortrait.Name = "lbPortrait";
            this.lbPortrait.Location = new System.Drawing.Point(this.m_pane.Left + 5, this.buttonAdd.Location.Y);
            // The list fills the space left of the preview. With the designer values the width is
            // 212 - 6 - 10 = 196 and the height is 349 - 2 * 9 = 331.
            this.lbPortrait.Size = new System.Drawing.Size(this.pbMyPortrait.Left - this.m_pane.Left - 10, this.m_pane.Height - this.buttonAdd.Location.Y * 2);
            this.lbPortrait.TabIndex = 1;
            this.lbPortrait.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // The list gets this form's compare_func as its ordering rule.
            this.lbPortrait.compare_func = new BizControls.listbox_widget.compare_func_type(compare_func);          

            _iFrameworkWnd = wnd;
            // The current user is kept because OK reads the SaveMyInfo setting from it.
            _user = wnd.AccountManager.CurrentUser;
            _addPortrait = new List<BizControls.headicon>();
            _delPortrait = new List<BizControls.headicon>();

            _initDir = ZenmevioPathInfo.StartupPath;
            // The open dialog starts in My Pictures, then Documents, and falls back to the startup
            // folder.
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)))
            {
                _initDir = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }
            else if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal)))
            {
                _initDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            this.lbPortrait.SelectedIndexChanged += new EventHandler(lbPortrait_SelectedIndexChanged);
            this.lbPortrait.drawer = m_headiconlist_drawer;

            OpenFileDialogPic = new OpenFileDialog();
            this.OpenFileDialogPic.Multiselect = false;
            // Only BMP, JPG, GIF and PNG files are offered. Each chosen file is still checked when
            // its thumbnail is built.
            this.OpenFileDialogPic.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.PNG";
            this.OpenFileDialogPic.InitialDirectory = _initDir;

            // The list is added to the pane, so its Location is in m_pane's coordinates.
            this.m_pane.Controls.Add(this.lbPortrait);
            this.m_headiconlist_vscroll.host = this.lbPortrait;
            this.m_pane.Controls.Add(m_headiconlist_vscroll);

            
            // PerformLayout runs a layout pass that includes the list and scrollbar added after
            // InitializeComponent.
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private void lbPortrait_SelectedIndexChanged(object sender, EventArgs e)
        {     
            // 获取当前选择的项
            BizControls.headicon item = lbPortrait.get_selected_item();
            // With nothing selected, both Delete and OK are disabled, so buttonOK_Click is not
            // reached without a selection.
            if (item == null)
            {
                this.buttonDel.Enabled = false;
                this.buttonOK.Enabled = false;
                return;
            }
            // For example, with three built-in pictures the list holds the system separator at 0,
            // the pictures at 1 to 3 and the custom separator at 4. Selecting index 4 or lower
            // disables Delete, and index 5 enables it.
            int current = lbPortrait.get_selected_index();
            // Everything at or before the custom separator is a built-in picture or a separator,
            // so only items after it can be deleted.
            if (current <= m_index_of_customicon)
            {
                this.buttonDel.Enabled = false;
            }
            else
            {
                this.buttonDel.Enabled = true;
            }
            // The preview shows the item's own image instance, not a copy.
            this.pbMyPortrait.Image = item.icon;
            this.label1.Visible = true;
            this.buttonOK.Enabled = true;
        }

        /// <summary>
        /// Returns null when the default directory is missing, otherwise the *.jpg files found in
        /// it.
        /// </summary>
        public FileInfo[] GetInitPortraits()
        {
            FileInfo[] fileArray = null;
            // Check and find the default portrait.
            if (Directory.Exists(_defaultImagesDir))
            {
                DirectoryInfo dir = new DirectoryInfo(_defaultImagesDir);
                // A three-letter extension in a GetFiles pattern also matches longer extensions,
                // so ".jpeg" files are returned as well.
                fileArray = dir.GetFiles(_portraitFileEx);
            }
            return fileArray;
        }

        private void GetDefaultPortraits() 
        {
            // A null array adds no built-in pictures.
            Portrait[] pts = ZenmevioPortrait.GetDefaultGroupPortraits();
            if (pts != null)
            {
                for (int i = 0; i < pts.Length; ++i)
                {
                    BizControls.headicon icon = new BizControls.headicon(pts[i].Image, pts[i].Description);
                    // For built-in pictures iconpath holds the description, not a file path. The
                    // duplicate check in Add compares the chosen path against these values as
                    // well.
                    icon.iconpath = pts[i].Description;
                    this.lbPortrait.add(icon);
                }
            }
        }

        private void GetCustomPortraits()
        {
            // 读取自定义的头像
            if (Directory.Exists(_customImagesDir))
            {
                DirectoryInfo dirinfo = new DirectoryInfo(_customImagesDir);
                // Custom pictures are read from the *.dat files that OK writes into this
                // directory.
                FileInfo[] files = dirinfo.GetFiles("*.dat");
                if (files.Length > 0)
                {
                    foreach (FileInfo file in files)
                    {
                        // Empty files are skipped and files that fail to load are left out.
                        if (file.Length > 0)
                        {
                            System.Drawing.Image image = ZenmevioResources.LoadImage(file.FullName);
                            if (image != null)
                            {
                                // The thumbnail is 120 pixels square, the same size OK saves.
                                System.Drawing.Image thumb = ImageHelper.TryGetSquareThumbnailImage(image, 120);
                                int dot = file.Name.LastIndexOf('.');
                                // The display name is the file name without its extension, or the
                                // whole name if it has no dot.
                                BizControls.headicon icon = new BizControls.headicon(thumb, file.Name.Substring(0, -1 == dot ? file.Name.Length : dot));
                                // The stored path is lowercased, and Add lowercases both sides
                                // when it compares.
                                icon.iconpath = file.FullName.ToLower();
                                this.lbPortrait.add(icon);
                            }
                        }
                    }
                }
            }
        }

        private void PortraitForm_Shown(object sender, System.EventArgs e)
        {
            try
            {
                // The separator goes in first so the built-in pictures come after it.
                this.m_index_of_sysicon = this.lbPortrait.add_separator("系统默认群形象");
                // GetDefaultPortraits adds its pictures directly after the system separator.
                this.GetDefaultPortraits();
                this.lbPortrait.SelectedIndex = 0;

                this.m_index_of_customicon = this.lbPortrait.Items.Count; // 默认的群形象总数
                // From here on, m_index_of_customicon is the custom separator's position. Every
                // later item is a picture the user added.
                this.m_index_of_customicon = this.lbPortrait.add_separator("自定义群形象");
                this.GetCustomPortraits();

                this.label1.Visible = true;
                // Sorting is switched on only after both sections are filled.
                this.lbPortrait.Sorted = true;
                if (_personalGroup != null)
                {
                    // The preview starts with the group's current portrait, not with a list item.
                    this.pbMyPortrait.Image = _personalGroup.GroupInfo.Portrait;
                }
                else
                {
                    pbMyPortrait.Image = ZenmevioPortrait.GetDefaultGroupPortrait(96, 96);
                }
            }
            catch (Exception ex)
            {
                // A failure while filling is logged, and the dialog stays open with whatever had
                // been added.
                ClientLogger.WriteException(ex);
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // The file dialog is modal to this form. Any result other than OK leaves the list
                // unchanged.
                if (this.OpenFileDialogPic.ShowDialog(this) == DialogResult.OK)
                {
                    string path = this.OpenFileDialogPic.FileName;

                    // 从文件名获取一个群形象的名称
                    // (after the last folder separator: a backslash, or this system's own, as the
                    // dialog gives it on Mono)
                    int separator = path.LastIndexOfAny(new char[] { '\\', Path.DirectorySeparatorChar });
                    // For example, for "C:\pics\cat.jpg" the separator is at 7 and the dot at 11,
                    // so Substring(8, 11 - 7 - 1) gives "cat".
                    string portraitname = path.Substring(separator + 1, path.LastIndexOf(".") - separator - 1);

                    // 这里要重新判断文件是否满足条件，并且缩放图片至小尺寸
                    // 如果失败了则提示用户选择其他文件
                    System.Drawing.Image image = ImageHelper.TryGetSquareThumbnailImage(path, 120);
                    if (image == null)
                    {
                        _iFrameworkWnd.UnifiedMessageBox.ShowInfo("未能成功添加群形象：形象文件格式错误");
                        return;
                    }

                    // 判断是否有重复的路径，如果有,退出
                    int index = 0;
                    // The scan covers every item, both sections and separators included.
                    foreach (object o in this.lbPortrait.Items)
                    {
                        if (o is Zenmevio.Client.Pc.BizControls.headicon)
                        {
                            Zenmevio.Client.Pc.BizControls.headicon icon = (Zenmevio.Client.Pc.BizControls.headicon)o;
                            // Paths are compared ignoring case. Saved pictures hold the path of
                            // their .dat copy, so choosing the original file again is not caught.
                            if (icon.iconpath.ToLower().CompareTo(path.ToLower()) == 0)
                            {
                                this.lbPortrait.SelectedIndex = index;
                                _iFrameworkWnd.UnifiedMessageBox.ShowInfo("已经存在和当前路径相同的文件");
                                return;
                            }
                        }
                        // index counts every item, separators included, so it matches the position
                        // used for SelectedIndex.
                        index++;
                    }

                    // 创建一个新的图标并且加入到列表,然后选中
                    headicon custom_headicon = new headicon(image, portraitname);
                    // The stored path is lowercased so later comparisons match this path in any
                    // case.
                    custom_headicon.iconpath = path.ToLower();

                    // Sorting is turned off before the add so the index add returns is where the
                    // new item ends up, and that item is the one selected.
                    lbPortrait.Sorted = false;
                    int item_index = this.lbPortrait.add(custom_headicon);
                    lbPortrait.SelectedIndex = item_index;
                    // Added pictures stay in memory until OK, and cancelling leaves nothing on
                    // disk.
                    this._addPortrait.Add(custom_headicon);
                }
            }
            catch (ArgumentException)
            {
                _iFrameworkWnd.UnifiedMessageBox.ShowError("无效的图片文件或者文件已损坏，请重新选择！");
                return;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void buttonDel_Click(object sender, EventArgs e)
        {
            try
            {
                // A SelectedIndex of -1 means nothing is selected.
                if(lbPortrait.SelectedIndex == -1) { return; }

                // 获取当前选择的项
                BizControls.headicon item = lbPortrait.get_selected_item();
                if (item == null) { return; }

                // 记录删除的项
                this._delPortrait.Add(item);

                int current = lbPortrait.get_selected_index();
                // An item removed above the separator moves the separator up one place, so the
                // stored index follows it.
                if (current < m_index_of_customicon)
                {
                    --m_index_of_customicon;
                }

                // 从列表中删除
                this.lbPortrait.Items.Remove(item);
                // Another item now sits at the old index, so it is selected. Otherwise the
                // selection moves back, stepping over the separator when needed.
                if (current < this.lbPortrait.Items.Count)
                {
                    this.lbPortrait.SelectedIndex = current;
                }
                else if (current == m_index_of_customicon + 1) // 到了分隔线的部分
                {
                    this.lbPortrait.SelectedIndex = m_index_of_customicon - 1;
                }
                else if (0 < current)
                {
                    this.lbPortrait.SelectedIndex = current - 1;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // 保存结果并且关闭窗口
                // 写入新增的到文件
                if (this._user.Configuration.UserSetting.SaveMyInfo && this._addPortrait.Count > 0)
                {
                    if (!Directory.Exists(_customImagesDir))
                    {
                        // The directory is created only when there is something to write.
                        Directory.CreateDirectory(_customImagesDir);
                    }

                    foreach (BizControls.headicon icon in this._addPortrait)
                    {
                        // Pictures deleted again in the same session are not written.
                        if (this._delPortrait.Contains(icon)) { continue; }
                        // 检查路径长度，将其截短到最大长度附近
                        string icon_path = this._customImagesDir + icon.text + ".dat";
                        // The directory is joined to the name with no separator added, so
                        // _customImagesDir must end with one. The name is cut so the path is at
                        // most 258 characters; with a 200-character directory the name keeps 54.
                        // The shortened text stays on the icon and is later used to name the file.
                        if (icon_path.Length > 259)
                        {
                            icon.text = icon.text.Substring(0, 259 - this._customImagesDir.Length - 5);
                            icon_path = this._customImagesDir + icon.text + ".dat";
                        }

                        // 如果已经存在,则在文件名后面添加一个序号
                        if (System.IO.File.Exists(icon_path))
                        {
                            // The first free numbered name is used: if "cat.dat" exists, try
                            // "cat1.dat", then "cat2.dat" and so on. Only the path changes;
                            // icon.text keeps the bare name.
                            int count = 1;
                            while (true)
                            {
                                icon_path = this._customImagesDir + icon.text; icon_path += count.ToString(); icon_path += ".dat";
                                if (System.IO.File.Exists(icon_path))
                                {
                                    ++count;
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }

                        // 加载合适的portrait文件并保存
                        int icon_s = 120;
                        // The canvas is 120 pixels square, and the picture is drawn from its
                        // top-left corner.
                        using (Bitmap dst = new Bitmap(icon_s, icon_s))
                        using (Graphics g = Graphics.FromImage(dst))
                        {
                            // The canvas is filled with white first because JPEG has no alpha, so
                            // transparent parts of the picture come out white. The file is JPEG
                            // even though it ends in ".dat", and GetCustomPortraits reads it back
                            // through that extension.
                            g.FillRectangle(new SolidBrush(Color.White), 0, 0, icon_s, icon_s);
                            g.DrawImage(icon.icon, 0, 0);
                            dst.Save(icon_path,
                                     ImageHelper.GetImageCodecInfo(System.Drawing.Imaging.ImageFormat.Jpeg),
                                     ImageHelper.JpegParms()
                            );
                        }

                        // 将icon替换成绝对路径
                        icon.iconpath = icon_path;
                    }
                }

                // 删除删除的
                if (this._delPortrait.Count > 0)
                {
                    foreach (BizControls.headicon icon in this._delPortrait)
                    {
                        // Pictures added in this session have no file yet, so nothing is deleted
                        // for them.
                        if (this._addPortrait.Contains(icon)) { continue; }
                        // The path is rebuilt from the item's text plus ".dat". Items loaded by
                        // GetCustomPortraits got the file name without its extension as text, so
                        // this gives back their file.
                        string icon_path = this._customImagesDir + icon.text + ".dat";
                        if (System.IO.File.Exists(icon_path))
                        {
                            // The image is disposed before the file is deleted. The item is
                            // already out of the list.
                            icon.icon.Dispose();
                            System.IO.File.Delete(icon_path);
                        }
                    }
                }

                // 将结果写入到ResultImg
                BizControls.headicon selected_icon = lbPortrait.get_selected_item();
                {
                    // The result is an independent copy, so the list's image can be disposed and
                    // the caller keeps a live bitmap. OK is only enabled while something is
                    // selected.
                    Image selected_icon_tmp = new Bitmap(selected_icon.icon);
                    selected_icon.icon.Dispose();
                    ResultImg = selected_icon_tmp;
                    // buttonOK carries DialogResult.OK, so a caller using ShowDialog gets OK back.
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                // The dialog closes even after a failure, and ResultImg then keeps whatever value
                // it had before.
                this.Close();
            }
        }

        private void uploadPortrait_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                // sender must be an AsyncBizOperation whose ContextForUi is an array holding the
                // window and then the form. Any other shape throws and is logged.
                AsyncBizOperation op = (AsyncBizOperation)sender;
                // ContextForUi must be an object array holding the window at index 0 and the form
                // at index 1.
                object[] context = (object[])op.ContextForUi;
                IFrameworkWindow window = (IFrameworkWindow)context[0];
                Form form = (Form)context[1];
                UiErrorHelper.ShowZenmevioError(window, form, e);
            }
            catch (Exception ex)
            {
                // A failure while showing the error is logged under this label.
                ClientLogger.WriteException("上传群形象", ex);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // For a modal dialog, the button's DialogResult.Cancel also ends it.
                this.Close();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// OnCreateControl runs after the constructor, so its position is the one that takes
        /// effect. The list keeps the size set in the constructor.
        /// </summary>
        protected override void OnCreateControl()
        {
            // This replaces the X position set in the constructor with a fixed 8.
            lbPortrait.Location = new System.Drawing.Point(8, this.buttonAdd.Location.Y);
            base.OnCreateControl();
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            // The form's drawer is detached from the list once closing begins.
            lbPortrait.drawer = null;
            base.OnClosing(e);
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
        /// This builds the pane with Add, Delete, the preview and its label, with OK and Cancel
        /// below. The constructor sizes the list from buttonAdd's Y of 9, the preview's X of 212
        /// and the pane height of 349, so changing these moves or resizes the list.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupPortraitForm));
            this.buttonAdd = new Zenmevio.Client.Pc.Controls.XButton();
            this.buttonDel = new Zenmevio.Client.Pc.Controls.XButton();
            this.buttonOK = new Zenmevio.Client.Pc.Controls.XButton();
            this.buttonCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.label1 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.m_pane = new System.Windows.Forms.Panel();
            this.pbMyPortrait = new Zenmevio.Client.Pc.BizControls.DisplayPortrait();
            this.m_pane.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonAdd
            // 
            this.buttonAdd.AutoArrangementX = true;
            this.buttonAdd.AutoSizeToImage = false;
            this.buttonAdd.BackColor = System.Drawing.Color.Transparent;
            this.buttonAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAdd.BackgroundImage")));
            this.buttonAdd.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("buttonAdd.BackgroundImageDisable")));
            this.buttonAdd.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("buttonAdd.BackgroundImageDown")));
            this.buttonAdd.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("buttonAdd.BackgroundImageHover")));
            this.buttonAdd.ChangeSkin = false;
            this.buttonAdd.Location = new System.Drawing.Point(232, 9);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(75, 21);
            this.buttonAdd.TabIndex = 2;
            this.buttonAdd.Text = "添加...";
            this.buttonAdd.UseVisualStyleBackColor = false;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonDel
            // 
            this.buttonDel.AutoArrangementX = true;
            this.buttonDel.AutoSizeToImage = false;
            this.buttonDel.BackColor = System.Drawing.Color.Transparent;
            this.buttonDel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonDel.BackgroundImage")));
            this.buttonDel.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("buttonDel.BackgroundImageDisable")));
            this.buttonDel.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("buttonDel.BackgroundImageDown")));
            this.buttonDel.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("buttonDel.BackgroundImageHover")));
            this.buttonDel.ChangeSkin = false;
            this.buttonDel.Enabled = false;
            this.buttonDel.Location = new System.Drawing.Point(232, 38);
            this.buttonDel.Name = "buttonDel";
            this.buttonDel.Size = new System.Drawing.Size(75, 21);
            this.buttonDel.TabIndex = 3;
            this.buttonDel.Text = "删除";
            this.buttonDel.UseVisualStyleBackColor = false;
            this.buttonDel.Click += new System.EventHandler(this.buttonDel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.AutoArrangementX = true;
            this.buttonOK.AutoSizeToImage = false;
            this.buttonOK.BackColor = System.Drawing.Color.Transparent;
            this.buttonOK.BackgroundImageDisable = null;
            this.buttonOK.BackgroundImageDown = null;
            this.buttonOK.BackgroundImageHover = null;
            this.buttonOK.CausesValidation = false;
            this.buttonOK.ChangeSkin = true;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Enabled = false;
            this.buttonOK.Location = new System.Drawing.Point(180, 475);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "确定";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.AutoArrangementX = true;
            this.buttonCancel.AutoSizeToImage = false;
            this.buttonCancel.BackColor = System.Drawing.Color.Transparent;
            this.buttonCancel.BackgroundImageDisable = null;
            this.buttonCancel.BackgroundImageDown = null;
            this.buttonCancel.BackgroundImageHover = null;
            this.buttonCancel.ChangeSkin = true;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(263, 475);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BorderColor = System.Drawing.Color.Empty;
            this.label1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.label1.Location = new System.Drawing.Point(209, 85);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "预览";
            // 
            // m_pane
            // 
            this.m_pane.BackColor = System.Drawing.Color.Transparent;
            this.m_pane.Controls.Add(this.pbMyPortrait);
            this.m_pane.Controls.Add(this.buttonAdd);
            this.m_pane.Controls.Add(this.label1);
            this.m_pane.Controls.Add(this.buttonDel);
            this.m_pane.Location = new System.Drawing.Point(6, 24);
            this.m_pane.Name = "m_pane";
            this.m_pane.Size = new System.Drawing.Size(324, 349);
            this.m_pane.TabIndex = 7;
            // 
            // pbMyPortrait
            // 
            this.pbMyPortrait.BackColor = System.Drawing.Color.White;
            this.pbMyPortrait.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(170)))), ((int)(((byte)(220)))));
            this.pbMyPortrait.Image = Zenmevio.Client.Pc.Properties.Resources.PGDefault;
            this.pbMyPortrait.Location = new System.Drawing.Point(212, 104);
            this.pbMyPortrait.Name = "pbMyPortrait";
            this.pbMyPortrait.ShowSecondBorder = false;
            this.pbMyPortrait.Size = new System.Drawing.Size(102, 102);
            this.pbMyPortrait.TabIndex = 7;
            this.pbMyPortrait.ToolTipText = "";
            this.pbMyPortrait.UseHandCursor = false;
            // 
            // GroupPortraitForm
            // 
            this.AcceptButton = this.buttonCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 541;
            this.BaseWidth = 369;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(369, 541);
            this.Controls.Add(this.m_pane);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.DisplayLocation = new System.Drawing.Point(18, -136);
            this.DisplaySize = new System.Drawing.Size(369, 541);
            this.MinimizeBox = false;
            this.Name = "GroupPortraitForm";
            this.Padding = new System.Windows.Forms.Padding(6, 24, 19, 8);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "设置群形象";
            this.Shown += new System.EventHandler(this.PortraitForm_Shown);
            this.m_pane.ResumeLayout(false);
            this.m_pane.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
