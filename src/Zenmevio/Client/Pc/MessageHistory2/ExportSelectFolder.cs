/*
 * A wizard page where the user picks where exported history goes: a folder for text exports, or a
 * .fdb file for other export types. OnLoad fills in a default path under the Personal folder and
 * sets the header text to match the export type. OnLoad and the Browse button both call
 * CheckForlder, which sets the flag behind CanMoveNext and then asks the host to refresh its
 * buttons. GetValidData checks the trimmed path and, if it passes, copies it into
 * exportParam.ExportPath.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// Wizard page for choosing the export destination. Next is enabled only after CheckForlder has
    /// judged the path.
    /// </summary>
    public class ExportSelectFolder : ExportControlBase
    {
		/// <summary>
		/// Starts false, so Next stays disabled until CheckForlder finds enough room or sees a
		/// network path.
		/// </summary>
		private bool _camMoveNext = false;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox gbDestFolder;
		private Zenmevio.Client.Pc.Controls.XButton btSelect;
		private Zenmevio.Client.Pc.Controls.XTextBox txtForder;
		private System.Windows.Forms.FolderBrowserDialog folderBrowser;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.Label lbMsg;
		private Label lbHeader;
		/// <summary>
		/// The host is handed to the base class; the default path is filled in and checked later,
		/// in OnLoad.
		/// </summary>
		public ExportSelectFolder(ExportWizard host) : base(host)
		{
			InitializeComponent();
		}

		#region IWizardControl
		public override bool CanMoveNext
		{
			get
			{
				return _camMoveNext;
			}
		}
		public override bool CanMovePrivious
		{
			get 
			{
				// Back is offered only when exportParam.Single is false.
				return !_host.exportParam.Single;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Text exports target a folder, so the default has no extension; other types get a
			// .fdb file name, which matches the save dialog's filter.
			if(_host.exportParam.Type == ExportType.Text)
			{
				lbHeader.Text = "    历史记录即将保存为文本文件，请选择保存文件夹的路径，单击“下一步(N)”导出历史记录。";
				txtForder.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),"fetion history");
			}
			else
			{
				lbHeader.Text = "    历史记录即将导出为数据文件，请选择保存文件的路径，单击“下一步(N)”导出历史记录。";
				txtForder.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),"fetion history.fdb");
			}
			// Runs on load so the default path under the Personal folder is checked before the
			// user touches anything.
			CheckForlder();			
		}

		/// <summary>
		/// Recomputed on every read and cached in _lastStage. Text goes back to ExportSelectType;
		/// for other types, context Part goes to ExportSelectContact and any other context to
		/// ExportSelectContext.
		/// </summary>
		public override IEStage LastStage
		{
			get
			{				
				if(_host.exportParam.Type == ExportType.Text)
					_lastStage = IEStage.ExportSelectType;
				else
				{
					ExportContext context = _host.exportParam.Context;
					if(context == ExportContext.Part)
					{										
						_lastStage = IEStage.ExportSelectContact;
					}
					else
						_lastStage = IEStage.ExportSelectContext;
				}
				return _lastStage;
			}
		}

		public override IEStage NextStage
		{
			get
			{
				return IEStage.ExportForm;
			}
		}	
			
		/// <summary>
		/// Raises the move-next event with a new, empty HttpAppEventArgs.
		/// </summary>
		public override void MoveToNextStage()
		{
			this.FireMoveNextEvent(this,new HttpAppEventArgs());                        
		}

		/// <summary>
		/// Fails with a TipMessage on an empty or over-long path. ExportPath is written only when
		/// both checks pass, so a failed call leaves it unchanged.
		/// </summary>
		public override bool GetValidData()
		{
			string path = txtForder.Text.Trim();
			if( string.IsNullOrEmpty(path))
			{
				this.TipMessage = "请选择文件的存储路径。";
				return false;
			}
		    
			// Any trimmed path longer than 246 characters is rejected here.
			if(path.Length > 246 )
			{
				this.TipMessage = "指定的路径或文件名太长，或者两者都太长。完全\r\n限定文件名必须少于260个字符，并且目录名必须\r\n少于248个字符。";
				return false;
			}
			// The trimmed text is stored, while CheckForlder measured the untrimmed text.
			_host.exportParam.ExportPath = path;
			return true;
		}
		#endregion 

		#region Event handlers

		/// <summary>
		/// The export type decides the dialog: a folder browser for Text, a .fdb save dialog
		/// otherwise.
		/// </summary>
		private void btSelect_Click(object sender, EventArgs e)
		{
			if((_host.exportParam.Type == ExportType.Text))
			{
				// The dialog starts from the current text, so a cancelled dialog writes the same
				// path back.
				folderBrowser.SelectedPath  =  txtForder.Text;
				folderBrowser.ShowDialog(_host);			
				txtForder.Text = folderBrowser.SelectedPath;
			}
			else
			{
				// A cancelled save dialog writes back the same file name.
				saveFileDialog.FileName = txtForder.Text;
				saveFileDialog.ShowDialog(_host);					
				txtForder.Text =  saveFileDialog.FileName;
			}
			// Rechecked after every browse so the Next button reflects the newly chosen path.
			CheckForlder();
		}

		/// <summary>
		/// Each branch that sets _camMoveNext also calls SetButtonStatus so the host updates its
		/// buttons. Any exception is logged and swallowed, leaving the flag as it was.
		/// </summary>
		private void CheckForlder()
		{
			try
			{
				string temPath = txtForder.Text;
				// UNC paths such as \\server\share have no drive root to measure, so the space
				// check is skipped and Next is enabled.
				if(temPath.StartsWith(@"\\"))
				{
					_camMoveNext = true;
					_host.SetButtonStatus(this);
					return;
				}
				else
				{
					// Paths shorter than three characters leave the Next state as it was.
					if(temPath.Length >= 3)
					{
						// "C:\Users\me\history" gives "C:\" ("/" on Unix), the root passed
						// to GetDiskFreeSpaceEx.
						string drive = Path.GetPathRoot(temPath);
						long freeBytesAvailable;
						long totalNumberOfBytes;
						long totalNumberOfFreeBytes;
                        NativeMethods.GetDiskFreeSpaceEx(drive, out freeBytesAvailable,out totalNumberOfBytes,out totalNumberOfFreeBytes); 

                       // The size of the current user's history data source file is what gets
                       // compared against free space. A null anywhere in this chain, or a missing
                       // file, throws and lands in the catch below.
                       FileInfo FileInfo = new FileInfo(_host.frmWnd.AccountManager.CurrentUser.HistoryManager.DataSourceString);
						long l_DBSize = FileInfo.Length;
						// Equal counts as too small. A 500 MB history data file with 500 MB free
						// blocks Next.
						if(l_DBSize >= freeBytesAvailable)
						{
							lbMsg.Text = "目标磁盘空间过小，可能无法正常导出，请更换目标文件夹后重试。";
							_camMoveNext = false;
							_host.SetButtonStatus(this);
						}
						else
						{
							_camMoveNext = true;
							_host.SetButtonStatus(this);
						}
					}
				}
			}
			catch(Exception ace)
			{
				ClientLogger.WriteException(ace);
			}
		}

		#endregion

		#region Disposed

		/// <summary>
		/// Child components are disposed only when disposing is true; the base cleanup always runs.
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
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportSelectFolder));
			this.label1 = new System.Windows.Forms.Label();
			this.gbDestFolder = new System.Windows.Forms.GroupBox();
			this.btSelect = new Zenmevio.Client.Pc.Controls.XButton();
			this.txtForder = new Zenmevio.Client.Pc.Controls.XTextBox();
			this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.lbMsg = new System.Windows.Forms.Label();
			this.lbHeader = new System.Windows.Forms.Label();
			this.gbDestFolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(7, 14);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(173, 19);
			this.label1.TabIndex = 0;
			this.label1.Text = "Fetion2010历史记录导出";
			// 
			// gbDestFolder
			// 
			this.gbDestFolder.Controls.Add(this.btSelect);
			this.gbDestFolder.Controls.Add(this.txtForder);
			this.gbDestFolder.ForeColor = System.Drawing.Color.Blue;
			this.gbDestFolder.Location = new System.Drawing.Point(25, 112);
			this.gbDestFolder.Name = "gbDestFolder";
			this.gbDestFolder.Size = new System.Drawing.Size(323, 83);
			this.gbDestFolder.TabIndex = 0;
			this.gbDestFolder.TabStop = false;
			this.gbDestFolder.Text = "目标文件夹";
			// 
			// btSelect
			// 
			this.btSelect.AutoArrangementX = true;
			this.btSelect.AutoSizeToImage = false;
			this.btSelect.BackColor = System.Drawing.Color.Transparent;
			this.btSelect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btSelect.BackgroundImage")));
			this.btSelect.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btSelect.BackgroundImageDisable")));
			this.btSelect.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btSelect.BackgroundImageDown")));
			this.btSelect.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btSelect.BackgroundImageHover")));
			this.btSelect.ChangeSkin = false;
			this.btSelect.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btSelect.Location = new System.Drawing.Point(235, 32);
			this.btSelect.Name = "btSelect";
			this.btSelect.Size = new System.Drawing.Size(75, 21);
			this.btSelect.TabIndex = 0;
			this.btSelect.Text = "浏览(&B)...";
			this.btSelect.UseVisualStyleBackColor = false;
			this.btSelect.Click += new System.EventHandler(this.btSelect_Click);
			// 
			// txtForder
			// 
			this.txtForder.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
			this.txtForder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtForder.EmptyTextTip = "";
			this.txtForder.EmptyTextTipColor = System.Drawing.Color.DarkGray;
			this.txtForder.Location = new System.Drawing.Point(13, 33);
			this.txtForder.Name = "txtForder";
			this.txtForder.ReadOnly = true;
			this.txtForder.Size = new System.Drawing.Size(211, 21);
			this.txtForder.TabIndex = 2;
			this.txtForder.TabStop = false;
			this.txtForder.TipText = null;
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "fdb";
			this.saveFileDialog.Filter = "飞信历史记录文件|*.fdb";
			// 
			// lbMsg
			// 
			this.lbMsg.ForeColor = System.Drawing.Color.Red;
			this.lbMsg.Location = new System.Drawing.Point(25, 207);
			this.lbMsg.Name = "lbMsg";
			this.lbMsg.Size = new System.Drawing.Size(323, 75);
			this.lbMsg.TabIndex = 2;
			// 
			// lbHeader
			// 
			this.lbHeader.Location = new System.Drawing.Point(25, 69);
			this.lbHeader.Name = "lbHeader";
			this.lbHeader.Size = new System.Drawing.Size(323, 35);
			this.lbHeader.TabIndex = 3;
			this.lbHeader.Text = "    历史记录即将保存为文本文件，请选择保存文件夹的路径，单击“下一步(N)”导出历史记录。";
			// 
			// ExportSelectFolder
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.Controls.Add(this.lbHeader);
			this.Controls.Add(this.lbMsg);
			this.Controls.Add(this.gbDestFolder);
			this.Controls.Add(this.label1);
			this.Name = "ExportSelectFolder";
			this.Size = new System.Drawing.Size(393, 316);
			this.gbDestFolder.ResumeLayout(false);
			this.gbDestFolder.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}
}
