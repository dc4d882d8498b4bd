/*
 * A dialog that lets the current user pick, add or remove a portrait image and then upload the
 * chosen one. When the form is shown, a list widget is filled with a separator, the default
 * portraits (a VIP one first when there is only one VIP stage), a second separator and the custom
 * portraits read from `.dat` files in the user's portrait folder, and the saved choice is
 * preselected. Add and Delete change only the list and two pending lists. OK writes those changes
 * to disk, then either shows a VIP hint or uploads the selected image asynchronously and records
 * its path in settings. Upload errors reach a static handler through a context array built in OK.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Client.Resource;
using WelreTia;

namespace Zenmevio.Client.Pc.Options
{
	public class PortraitForm : XIMDialog
	{
		/// <summary>
		/// Set in the constructor from the window's account manager; it supplies the portrait
		/// folder, the settings, the VIP level and the uploader used by the other methods.
		/// </summary>
		private User _user = null;
		private IFrameworkWindow _iFrameworkWnd = null;
		/// <summary>
		/// Starting folder for the file dialog: My Pictures if it exists, else Personal, else the
		/// startup path.
		/// </summary>
		private string _initDir = null;

        private BizControls.listbox_widget_t<headicon> lbPortrait;
        protected OpenFileDialog OpenFileDialogPic;
        /// <summary>
        /// Icons added this session but not yet written; OK saves each as a `.dat` file, and Delete
        /// just drops them from here since nothing is on disk yet.
        /// </summary>
        private List<headicon> _addPortrait;
        /// <summary>
        /// Icons removed this session that were not added in it; OK deletes their `.dat` files.
        /// </summary>
        private List<headicon> _delPortrait;
        /// <summary>
        /// Index that add_separator returned for the first separator.
        /// </summary>
        private int m_index_of_sysicon;
        /// <summary>
        /// Index of the custom-portrait separator; only items after it count as custom and can be
        /// deleted.
        /// </summary>
        private int m_index_of_customicon;
        private BizControls.vscroll_widget m_headiconlist_vscroll = scroll_maker.instance.vscroll();
        private BizControls.headiconlist_drawer m_headiconlist_drawer = new headiconlist_drawer();

        /// <summary>
        /// Ordering passed to the list as compare_func: true only when both are headicons and the
        /// first text sorts before the second, so "a","b" gives true, while "b","a", equal texts or
        /// a non-headicon give false.
        /// </summary>
        private bool compare_func(object headicon1, object headicon2)
        {
            if ((headicon1 is headicon == false) || (headicon2 is headicon == false))
            {
                return false;
            }

            headicon lhs = (headicon)headicon1;
            headicon rhs = (headicon)headicon2;
            if (0 > lhs.text.CompareTo(rhs.text))
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// Builds the list widget by hand after InitializeComponent, because its bounds are taken
		/// from buttonAdd, label1 and m_pane, which must already exist.
		/// </summary>
		public PortraitForm(IFrameworkWindow wnd)
		{
            // Row height for the drawer that is attached to the list below.
            m_headiconlist_drawer.item_height = 36;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            this.lbPortrait = new Zenmevio.Client.Pc.BizControls.listbox_widget_t<Zenmevio.Client.Pc.BizControls.headicon>();
            this.lbPortrait.FormattingEnabled = true;
            // With the designer values the list sits at (10, 9), level with buttonAdd, and is 209
            // - 20 = 189 wide and 320 - 18 = 302 high.
            this.lbPortrait.Location = new System.Drawing.Point(10, this.buttonAdd.Top);
            this.lbPortrait.Name = "lbPortrait";
            this.lbPortrait.Size = new System.Drawing.Size(label1.Left - 20, m_pane.Height - 18);
            this.lbPortrait.TabIndex = 0;
            this.lbPortrait.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

            m_pane.Controls.Add(lbPortrait);

			this._iFrameworkWnd = wnd;
			this._user = wnd.AccountManager.CurrentUser;

			_addPortrait = new List<headicon>();
			_delPortrait = new List<headicon>();

			_initDir = ZenmevioPathInfo.StartupPath;
			// Picture folder first, then Documents; the startup path stays only if neither exists.
			if(Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)))
			{
				_initDir = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
			}
			else if(Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal)))
			{
				_initDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}
            this.lbPortrait.SelectedIndexChanged += new EventHandler(lbPortrait_SelectedIndexChanged);
            this.lbPortrait.SelectedIndexChanging += new BizControls.listbox_widget.cancel_select_event_handler(lbPortrait_SelectedIndexChanging);

            // Sorting and painting are delegated to this form's compare_func and its drawer, and
            // the scrollbar is bound to the list before it is added to the pane.
            this.lbPortrait.compare_func = compare_func;
            this.lbPortrait.drawer = m_headiconlist_drawer;
            this.m_headiconlist_vscroll.host = lbPortrait;
			OpenFileDialogPic = new OpenFileDialog();
			OpenFileDialogPic.Multiselect = false;
			OpenFileDialogPic.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.PNG";
			OpenFileDialogPic.InitialDirectory = _initDir;

            m_pane.Controls.Add(m_headiconlist_vscroll);
            this.ResumeLayout(false);
            this.PerformLayout();
		}

        /// <summary>
        /// Vetoes the selection change whenever get_selected_item returns null.
        /// </summary>
        void lbPortrait_SelectedIndexChanging(object sender, BizControls.listbox_widget.cancel_select_event_args args)
        {
            if (lbPortrait.get_selected_item() == null)
            {
                args.Cancel = true;
            }
        }

        /// <summary>
        /// Keeps the preview and buttons in step with the selection: a null item clears the preview
        /// and disables Delete and OK.
        /// </summary>
        void lbPortrait_SelectedIndexChanged(object sender, EventArgs e)
        {
            headicon item = lbPortrait.get_selected_item();

            if (null == item)
            {
                this.pbMyPortrait.Image = null;
                this.buttonDel.Enabled = false;
                this.buttonOK.Enabled = false;
                return;
            }

            int index = lbPortrait.get_selected_index();

            // Indexes up to and including the custom separator hold default portraits and
            // separators, so Delete stays off for them.
            if (index <= m_index_of_customicon)
            {
                this.buttonDel.Enabled = false;
            }
            else
            {
                this.buttonDel.Enabled = true;
            }

            this.pbMyPortrait.Image = item.icon;

            // The VIP badge follows the user's VIP state, not the chosen picture.
            if(VipHelper.IsUIVip(_iFrameworkWnd.AccountManager.CurrentUser))
            {
                pbMyPortrait.VIPIcon = ZenmevioIcons.VipIcon;
            }
            else
            {
                pbMyPortrait.VIPIcon = null;
            }

            this.label1.Visible = true;
            this.buttonOK.Enabled = true;
        }
		/// <summary>
		/// Adds the default portraits to the list, the single VIP default first when
		/// OnlyOneVipStage holds. Each iconpath is the description, which SetSelectedPortrait
		/// matches and OK saves.
		/// </summary>
		private void GetDefaultPortraits()
		{
			Portrait[] ports = ZenmevioPortrait.GetDefaultPortraits();
            // Holds at most one entry here, since only the single-stage case adds to it.
            List<Portrait> vipPorts = new List<Portrait>(3);

            if (VipServiceHelper.OnlyOneVipStage())
            {
                vipPorts.Add(new Portrait(ZenmevioPortrait.GetVip1DefaultPortrait(0, 0), VipServiceHelper.GetVipDefaultDisplayName()));
            }

            headicon icon;
            foreach (Portrait vipPort in vipPorts.ToArray())
            {
                icon = new headicon(vipPort.Image, vipPort.Description);
                icon.iconpath = vipPort.Description;
                this.lbPortrait.add(icon);
            }

			if(ports != null)
			{
                for (int i = 0; i < ports.Length; i++)
                {
                    headicon _icon = new headicon(ports[i].Image, ports[i].Description);
                    _icon.iconpath = ports[i].Description;
                    this.lbPortrait.add(_icon);
				}
			}
		}
		/// <summary>
		/// Adds one item per readable `*.dat` file in the user's portrait folder; files that
		/// LoadImage returns null for are skipped, and a missing folder adds nothing.
		/// </summary>
		private void GetCustomPortraits()
		{
			string tmpPath = _user.PersistentManager.BaseDirForMyUsedPortrait;
			if(!Directory.Exists(tmpPath))
			{
				return;
			}
			DirectoryInfo dirInfo = new DirectoryInfo(tmpPath);
			FileInfo[] files =dirInfo.GetFiles("*.dat");
			if(files.Length > 0)
			{
				foreach(FileInfo file in files)
				{
					Image image = ZenmevioResources.LoadImage(file.FullName);
					if(image != null)
					{
                        Image thumbnail = ImageHelper.TryGetSquareThumbnailImage(image,120);
						int dotindex = file.Name.LastIndexOf('.');
						// The item text is the file name without its last extension, so "cat1.dat"
						// gives "cat1"; OK rebuilds the path to delete from this text plus ".dat".
						headicon _icon = new headicon(thumbnail,file.Name.Substring(0,(-1==dotindex)?file.Name.Length:dotindex));
						// Stored lowercased, which is how buttonAdd and SetSelectedPortrait
						// compare paths.
						_icon.iconpath = file.FullName.ToLower();
                        this.lbPortrait.add(_icon);
					}
				}
			}
		}

        /// <summary>
        /// Reselects the portrait recorded by OK as "1,&lt;path&gt;". Split(',')[1] takes the path,
        /// and the index counts separators too, because it rises for every item.
        /// </summary>
        private void SetSelectedPortrait()
        {
            if (_user.Configuration.UserSetting.SaveMyInfo)
            {
                string portrait = _user.Configuration.UserSetting.ConversationSetting.CurrentPortraitFileInfo.Split(',')[1];

                int index = 0;
                foreach (object item in this.lbPortrait.Items)
                {
                    if (item is headicon)
                    {
                        headicon head = (headicon)item;
                        if (head.iconpath.CompareTo(portrait.ToLower()) == 0)
                        {
                            // Setting SelectedIndex fires SelectedIndexChanged, which turns OK on,
                            // so OK is switched off again after the loop until the user makes a
                            // change.
                            lbPortrait.SelectedIndex = index;
                            this.lbPortrait.Invalidate();
                            break;
                        }
                    }
                    ++index;
                }
            }
            //还原状态
            buttonOK.Enabled = false;
        }

        /// <summary>
        /// Fill order matters: the custom separator must be added after the defaults, so its index
        /// marks where deletable items begin.
        /// </summary>
        private void PortraitForm_Shown(object sender, EventArgs e)
        {
            m_index_of_sysicon = this.lbPortrait.add_separator("系统默认头像");

            GetDefaultPortraits();
            this.lbPortrait.SelectedIndex = 0;

            m_index_of_customicon = this.lbPortrait.Items.Count;

            m_index_of_customicon = this.lbPortrait.add_separator("自定义头像");

            GetCustomPortraits();

            this.label1.Visible = true;
            // The preview starts with the user's current portrait rather than the selected list
            // item.
            this.pbMyPortrait.Image = _user.PersonalInfo.Portrait;

            if (VipHelper.IsUIVip(_iFrameworkWnd.AccountManager.CurrentUser))
            {
                pbMyPortrait.VIPIcon = ZenmevioIcons.VipIcon;
            }
            else
            {
                pbMyPortrait.VIPIcon = null;
            }
            SetSelectedPortrait();
        }
        /// <summary>
        /// Asks for an image file, makes a 120-pixel square thumbnail and appends it as a pending
        /// addition, named after the file.
        /// </summary>
        private void buttonAdd_Click(object sender, System.EventArgs e)
        {
            try
            {

                string fileName;
                if (DialogResult.OK == this.OpenFileDialogPic.ShowDialog(this))
                {
                    fileName = this.OpenFileDialogPic.FileName;
                    if (String.Empty == fileName)
                    {
                        return;
                    }
                    string filePath = fileName;
                    // Takes the text between the last folder separator (a backslash, or this
                    // system's own, as the dialog gives it on Mono) and the last dot.
                    // "C:\pics\cat.png" gives "cat".
                    int separator = filePath.LastIndexOfAny(new char[] { '\\', Path.DirectorySeparatorChar });
                    // A name with no dot gives a negative length here; the
                    // ArgumentOutOfRangeException is an ArgumentException, so the invalid-file
                    // message below is shown.
                    string itemName = filePath.Substring(separator + 1, filePath.LastIndexOf(".") - separator - 1);
                    
                    Image img = ImageHelper.TryGetSquareThumbnailImage(filePath,120);
                    // A null thumbnail means the file could not be read as an image, so nothing is
                    // added.
                    if (img == null)
                    {
                        _iFrameworkWnd.UnifiedMessageBox.ShowInfo("未能成功添加头像：头像文件格式错误！");
                        return;
                    }
                    int index = 0;
                    foreach (object item in this.lbPortrait.Items)
                    {
                        if (item is headicon)
                        {
                            headicon head = (headicon)item;
                            // Picking the same path twice only reselects the existing item and
                            // shows a notice.
                            if (head.iconpath.ToLower().CompareTo(filePath.ToLower()) == 0)
                            {
                                lbPortrait.SelectedIndex = index;
                                _iFrameworkWnd.UnifiedMessageBox.ShowInfo("已经存在和当前路径相同的文件！");
                                return;
                            }
                        }
                        ++index;
                    }
                    headicon _icon = new headicon(img, itemName);
                    _icon.iconpath = filePath.ToLower();
                    lbPortrait.Sorted = false;
                    // The index returned by add is used to select the new item.
                    int i = lbPortrait.add(_icon);
                    lbPortrait.SelectedIndex = i;
                    _addPortrait.Add(_icon);
                }
            }
            catch (ArgumentException)
            {
                _iFrameworkWnd.UnifiedMessageBox.ShowError("无效的图片文件或者文件已损坏，请重新选择！");
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

		/// <summary>
		/// Removes the selected item from the list and records the removal for OK; nothing is
		/// deleted from disk until then.
		/// </summary>
		private void buttonDel_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(lbPortrait.SelectedIndex == -1)
				{
					return;
				}
                headicon item = lbPortrait.get_selected_item();

                if (null == item)
                {
                    return;
                }

                // An item added this session is only dropped from the pending adds, and any other
                // item is queued for file deletion.
                if (!_addPortrait.Remove(item))
                {
                    _delPortrait.Add(item);
                }

                int index = lbPortrait.get_selected_index();

                // Keeps the separator index correct when an item before it is removed.
                if (index < m_index_of_customicon)
                {
                    --m_index_of_customicon;
                }

                int next_index = index;

                // Walks back to the nearest headicon so the selection lands on a real portrait,
                // skipping separators; deleting index 5 with a separator at 4 and a portrait at 3
                // selects 3.
                while (next_index >= 0)
			    {
                    next_index--;

                    // NOTE：目前此listbox的item数量非常少，所以用最简单的方法循环遍历
                    //                  操作listbox是一个非常少见的操作，以后如果item数量增加，那么再考虑其他方法
                    if (lbPortrait.Items[next_index] is headicon)
                    {
                        break;
                    }

                }
                // The new selection is set before the removal, so the list never points at the
                // removed item.
                lbPortrait.SelectedIndex = next_index;
                lbPortrait.Items.Remove(item);
                
			}
			catch(Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}	

		/// <summary>
		/// Commits pending deletions and additions, then uses or uploads the selected portrait. OK
		/// is enabled only while a headicon is selected.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                //处理删除记录和文件
                if (_delPortrait.Count > 0)
                {
                    foreach (headicon del in _delPortrait)
                    {
                        // The path is folder plus text plus ".dat", so BaseDirForMyUsedPortrait
                        // must already end with a separator.
                        string portraitfilepath = _user.PersistentManager.BaseDirForMyUsedPortrait + del.text + ".dat";
                        if (File.Exists(portraitfilepath))
                        {
                            del.icon.Dispose();
                            File.Delete(portraitfilepath);
                        }
                    }
                }
                // Added portraits are written only when the user has chosen to save their info.
                if (_user.Configuration.UserSetting.SaveMyInfo && _addPortrait.Count > 0)
                {
                    if (!Directory.Exists(_user.PersistentManager.BaseDirForMyUsedPortrait))
                    {
                        Directory.CreateDirectory(_user.PersistentManager.BaseDirForMyUsedPortrait);
                    }
                    foreach (headicon add in _addPortrait)
                    {
                        string path = _user.PersistentManager.BaseDirForMyUsedPortrait + add.text + ".dat";
                        // Finds a free name by appending a counter: if "cat.dat" exists it tries
                        // "cat1.dat", "cat2.dat", and so on.
                        if (File.Exists(path))
                        {
                            int i = 1;
                            for (; ; )
                            {
                                path = _user.PersistentManager.BaseDirForMyUsedPortrait + add.text;
                                path += i.ToString();
                                path += ".dat";
                                if (!File.Exists(path))
                                {
                                    break;
                                }
                                ++i;
                            }
                        }
                        // Each saved file is a 120x120 JPEG with the icon drawn at the top left on
                        // a white background.
                        int width = 120;
                        using (Bitmap bitmap = new Bitmap(width, width))
                        {
                            using (Graphics graphics = Graphics.FromImage(bitmap))
                            {
                                graphics.FillRectangle(new SolidBrush(Color.White), 0, 0, width, width);
                                graphics.DrawImage(add.icon, 0, 0);
                                bitmap.Save(path, ImageHelper.GetImageCodecInfo(ImageFormat.Jpeg), ImageHelper.JpegParms());
                            }
                        }
                        // Points the item at the saved file, so the path written to settings below
                        // is the saved copy.
                        add.iconpath = path;
                    }
                }
                headicon sel = lbPortrait.get_selected_item();

                XIMDialog vipDlg = null;
                bool isShowVipDlg = false;

                // Choosing the VIP default portrait without a VIP level shows a hint dialog
                // instead of uploading, and the form closes either way.
                if (VipServiceHelper.OnlyOneVipStage() && sel.text == VipServiceHelper.GetVipDefaultDisplayName() && _user.ValueAddedService.VipLevel == 0)
                {
                    vipDlg = new VipHintDialog(_user);
                    ((VipHintDialog)vipDlg).SetHintText(string.Format(StringTable.VipNotify.UseVipPortraitNotify, VipServiceHelper.GetVipDefaultDisplayName()));
                    isShowVipDlg = true;
                }
                if (isShowVipDlg)
                {
                    ((VipHintDialog)vipDlg).XbtnOK.Text = StringTable.VipNotify.SubVipServer;

                    DialogResult vipDlgResult = vipDlg.ShowDialogCenterOnParent(_iFrameworkWnd.MainWindow);
                    if (vipDlgResult == DialogResult.OK)
                    {
                        _iFrameworkWnd.AccountManager.VipManager();
                    }

                    this.Close();
                    return;
                }

                // Copies the image before disposing the list's icon, so the upload gets its own
                // bitmap.
                Image pic = new Bitmap(sel.icon);
                sel.icon.Dispose();

                // The context order, window then owner form, must match what
                // uploadPortrait_ZenmevioError unpacks.
                AsyncBizOperation abo = new AsyncBizOperation(new object[] { this._iFrameworkWnd, this.Owner });
                abo.ZenmevioError += uploadPortrait_ZenmevioError;

                _user.PortraitDownloader.AsyncUploadPortrait(pic, abo);
                if (!string.IsNullOrEmpty(sel.iconpath))//保存上次使用的头像
                {
                    // Saved as "1,<path>", the format that SetSelectedPortrait splits on the
                    // comma.
                    _user.Configuration.UserSetting.ConversationSetting.CurrentPortraitFileInfo = string.Format("{0},{1}", 1, sel.iconpath);
                }
                this.Close();
            }
            catch(Exception ex)
            {
                ClientLogger.WriteException(ex);

                this.Close();

                // Builds a one-element record stamped with the server time and hands it to
                // SoldetiaManager after any failure in OK.
                string fbInfo = "<RAA a=\"" + User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss") + "\" b=\"" +
                   "" + "\" c=\"" +
                   "http" + "\" d=\"" +
                   "上传图像发生错误" + "\"/>";
                _user.SoldetiaManager.Record(fbInfo);
            }
        }

        /// <summary>
        /// Runs when the async upload reports an error; it rebuilds the window and owner form from
        /// the operation's context and shows the error against them.
        /// </summary>
        static private void uploadPortrait_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                AsyncBizOperation abo = (AsyncBizOperation)sender;
                object[] context = (object[])abo.ContextForUi;

                IFrameworkWindow IfWnd = (IFrameworkWindow)context[0];
                Form form = (Form)context[1];

                UiErrorHelper.ShowZenmevioError(IfWnd, form, e);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("上传头像", ex);
            }
        }
        /// <summary>
        /// Escape closes the dialog; if Close throws, the exception is logged and the key goes to
        /// the base handler.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                try
                {
                    this.Close();
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                    base.OnKeyDown(e);
                }
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Close();
			}
			catch(Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }
        /// <summary>
        /// Detaches the drawer from the list before the base closing logic runs.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            this.lbPortrait.drawer = null;
            base.OnClosing(e);
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// The only container Dispose releases besides the base class.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Zenmevio.Client.Pc.Controls.XButton buttonAdd;
		private Zenmevio.Client.Pc.Controls.XButton buttonDel;
		private Zenmevio.Client.Pc.Controls.XButton buttonOK;
		private Zenmevio.Client.Pc.Controls.XButton buttonCancel;
		private Zenmevio.Client.Pc.Controls.XLabel label1;
		private System.Windows.Forms.Panel m_pane;
		private Zenmevio.Client.Pc.BizControls.DisplayPortrait pbMyPortrait;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer layout: Delete and OK start disabled, and both AcceptButton and CancelButton
		/// are buttonCancel, so Enter and Escape both act as Cancel.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PortraitForm));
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
            this.buttonOK.AutoArrangementX = true;
            this.buttonOK.AutoSizeToImage = false;
            this.buttonOK.BackColor = System.Drawing.Color.Transparent;
            this.buttonOK.BackgroundImageDisable = null;
            this.buttonOK.BackgroundImageDown = null;
            this.buttonOK.BackgroundImageHover = null;
            this.buttonOK.CausesValidation = false;
            this.buttonOK.ChangeSkin = true;
            this.buttonOK.Enabled = false;
            this.buttonOK.Location = new System.Drawing.Point(158, 322);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "确定";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoArrangementX = true;
            this.buttonCancel.AutoSizeToImage = false;
            this.buttonCancel.BackColor = System.Drawing.Color.Transparent;
            this.buttonCancel.BackgroundImageDisable = null;
            this.buttonCancel.BackgroundImageDown = null;
            this.buttonCancel.BackgroundImageHover = null;
            this.buttonCancel.ChangeSkin = true;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(239, 322);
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
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_pane
            // 
            this.m_pane.BackColor = System.Drawing.Color.Transparent;
            this.m_pane.Controls.Add(this.pbMyPortrait);
            this.m_pane.Controls.Add(this.buttonAdd);
            this.m_pane.Controls.Add(this.label1);
            this.m_pane.Controls.Add(this.buttonDel);
            this.m_pane.Location = new System.Drawing.Point(0, 0);
            this.m_pane.Name = "m_pane";
            this.m_pane.Size = new System.Drawing.Size(324, 320);
            this.m_pane.TabIndex = 7;
            // 
            // pbMyPortrait
            // 
            this.pbMyPortrait.BackColor = System.Drawing.Color.White;
            this.pbMyPortrait.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(170)))), ((int)(((byte)(220)))));
            this.pbMyPortrait.Image = ((System.Drawing.Image)(resources.GetObject("pbMyPortrait.Image")));
            this.pbMyPortrait.Location = new System.Drawing.Point(212, 104);
            this.pbMyPortrait.Name = "pbMyPortrait";
            this.pbMyPortrait.ShowSecondBorder = false;
            this.pbMyPortrait.Size = new System.Drawing.Size(102, 102);
            this.pbMyPortrait.TabIndex = 7;
            this.pbMyPortrait.TabStop = false;
            this.pbMyPortrait.ToolTipText = "";
            this.pbMyPortrait.UseHandCursor = false;
            // 
            // PortraitForm
            // 
            this.AcceptButton = this.buttonCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 460;
            this.BaseWidth = 341;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(341, 460);
            this.Controls.Add(this.m_pane);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.DisplayLocation = new System.Drawing.Point(18, 38);
            this.DisplaySize = new System.Drawing.Size(341, 460);
            this.MinimizeBox = false;
            this.Name = "PortraitForm";
            this.Padding = new System.Windows.Forms.Padding(1, 22, 13, 4);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "我的头像";
            this.Shown += new System.EventHandler(this.PortraitForm_Shown);
            this.m_pane.ResumeLayout(false);
            this.m_pane.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
