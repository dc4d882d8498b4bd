/*
 * A wizard page that runs a history export and shows its outcome. When loaded, it builds a text or
 * database exporter from the host's export parameters, subscribes to its events, and starts it.
 * Progress events move the bar. The completed and failed events swap in the success or failure
 * panel and set the finish-button caption. Both then go through ExportCompleted, which removes a
 * partial text file and unlocks the host's buttons. Suspend, Resume and Cancel forward to the
 * exporter, which exists only after OnLoad has run.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc.MessageHistory2
{
	public class ExportSelect : ExportControlBase
	{
		/// <summary>
		/// Set only in ExportCompleted. It drives both CanMoveNext and, inverted, CanCancel, so
		/// Next and Cancel are never enabled together.
		/// </summary>
		private bool _canMoveNext = false;
		Export _export;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Panel panelExporting;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel panelSuccess;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lbMessage;
		private System.Windows.Forms.Panel panelFail;
		private System.Windows.Forms.Label lbMsg;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;

		/// <summary>
		/// Caption the host reads through NextStepText. It is replaced with the OK caption on
		/// failure or cancellation.
		/// </summary>
		string _nextStepText = "完成(&F)";
		public ExportSelect(ExportWizard host) : base(host)
		{
			InitializeComponent();
			panelExporting.Visible = true;
			panelSuccess.Visible = false;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			PanelControl("");
			if(_host.exportParam.Type == ExportType.Text)
				_export = new ExportTxt(_host.frmWnd.AccountManager.CurrentUser);
			else
				_export = new ExportDb(_host.frmWnd.AccountManager.CurrentUser);

			// Handlers are attached before Execute so that no early event is missed.
			_export.Completed += new EventHandler(export_Completed);
			_export.Failed += new EventHandler<MessageIEErrorEventArgs>(export_Failed);
			_export.ProgressChanged += new EventHandler<ProgressChangedEventArgs>(export_ProgressChanged);
			_export.Execute(_host.exportParam);
		}

		/// <summary>
		/// Values outside the bar's range are dropped, because setting ProgressBar.Value out of
		/// range throws. For example, 150 is ignored while Maximum is 100.
		/// </summary>
		private void export_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			//0-100
			if(e.ProgressPercentage >= this.progressBar1.Minimum && e.ProgressPercentage <= this.progressBar1.Maximum)
			{
				progressBar1.Value = e.ProgressPercentage;
			}
		}

		private void export_Failed(object sender, MessageIEErrorEventArgs e)
		{
			_nextStepText = "确定(&O)";
			panelExporting.Visible = false;
			panelSuccess.Visible = true;
			// The inner exception's message is preferred because it usually names the real cause.
			if(e.InnerException != null)
				lbMsg.Text = "失败原因：" + e.InnerException.Message;
			else
				lbMsg.Text = "失败原因：" + e.Message;
			// PanelControl decides the final panel visibility, overriding the assignments above.
			this.PanelControl("fail");
			ExportCompleted(true);
		}
		private void export_Completed(object sender, EventArgs e)
		{
			panelExporting.Visible = false;
			panelSuccess.Visible = true;
			// A cancelled run still raises Completed, so the page shows the cancelled message in
			// red instead of success.
			if(this._export.IsCanceled == true)
			{
				_nextStepText = "确定(&O)";
				lbMessage.Text = "历史记录导出被取消。";
				lbMessage.ForeColor = Color.Red;
			}
			else
			{
				_nextStepText = "完成(&F)";
				lbMessage.Text = "历史记录导出成功。";
				lbMessage.ForeColor = SystemColors.ControlText;
			}
			this.PanelControl("success");
			ExportCompleted(false);
		}

		private void ExportCompleted(bool fail)
		{
			if(_host.exportParam.Type == ExportType.Text)
			{
				// Only text exports delete their output file on failure or cancellation, and any
				// delete error is swallowed.
				if(fail || _export.IsCanceled)
				{
					try
					{
						System.IO.File.Delete(_host.exportParam.ExportPath);
					}
					catch{}
				}
			}		
			// The flag must be set before SetButtonStatus so that the host reads the new
			// CanMoveNext and CanCancel values.
			_canMoveNext = true;
			CancelConfirmMsg = string.Empty;
			_host.SetButtonStatus(this);
		}

		private void PanelControl(string status)
		{
			if(status == "success")
			{
				panelExporting.Visible = false;
				panelSuccess.Visible = true;
				panelFail.Visible = false;
				// The designer stacks the panels at different heights (40, 179, 318), so the shown
				// panel is moved to the exporting panel's spot.
				panelSuccess.Location = panelExporting.Location;

			}
			else if(status == "fail")
			{
				panelExporting.Visible = false;
				panelSuccess.Visible = false;
				panelFail.Visible = true;
				panelFail.Location = panelExporting.Location;
			}
			else
			{
				// Any other status, including the empty string from OnLoad, shows the progress
				// panel.
				panelExporting.Visible = true;
				panelSuccess.Visible = false;
				panelFail.Visible = false;
			}
		}

		#region IWizardControl
		public override bool CanMovePrivious
		{
			get {return false;}
		}
		public override bool CanMoveNext
		{
			get {return _canMoveNext;}
		}
		public override bool CanCancel
		{
			get { return !_canMoveNext;}
		}
		public override string NextStepText
		{
			get { return _nextStepText;}
		}
		public override void Suspend()
		{
			_export.Suspend();
		}
		public override void Resume()
		{
			_export.Resume();
		}
		public override void Cancel()
		{
			_export.Cancel();
		}

		public override void DetachEventHandler()
		{
			// _export is null until OnLoad runs. Removing a fresh delegate works because delegates
			// compare equal by target and method.
			if(_export != null)
			{
				_export.Completed -= new EventHandler(export_Completed);
				_export.Failed -= new EventHandler<MessageIEErrorEventArgs>(export_Failed);
				_export.ProgressChanged -= new EventHandler<ProgressChangedEventArgs>(export_ProgressChanged);
			}
		}

		public override IEStage NextStage
		{
			get
			{
				return IEStage.ExportForm;
			}
		}	
			
		public override void MoveToNextStage()
		{
			// Closing the host ends the wizard, since this is its last page.
			_host.Close();
		}
		public override bool GetValidData()
		{
			return true;
		}
		#endregion 
	
		#region Disposed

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
			this.label1 = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.panelExporting = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.panelSuccess = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.lbMessage = new System.Windows.Forms.Label();
			this.panelFail = new System.Windows.Forms.Panel();
			this.lbMsg = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.panelExporting.SuspendLayout();
			this.panelSuccess.SuspendLayout();
			this.panelFail.SuspendLayout();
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
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(25, 62);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(326, 23);
			this.progressBar1.TabIndex = 1;
			// 
			// panelExporting
			// 
			this.panelExporting.Controls.Add(this.label2);
			this.panelExporting.Controls.Add(this.progressBar1);
			this.panelExporting.Location = new System.Drawing.Point(0, 40);
			this.panelExporting.Name = "panelExporting";
			this.panelExporting.Size = new System.Drawing.Size(390, 130);
			this.panelExporting.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(25, 29);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(173, 12);
			this.label2.TabIndex = 2;
			this.label2.Text = "正在导出历史记录，请稍候……";
			// 
			// panelSuccess
			// 
			this.panelSuccess.Controls.Add(this.label4);
			this.panelSuccess.Controls.Add(this.lbMessage);
			this.panelSuccess.Location = new System.Drawing.Point(0, 179);
			this.panelSuccess.Name = "panelSuccess";
			this.panelSuccess.Size = new System.Drawing.Size(390, 133);
			this.panelSuccess.TabIndex = 3;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(25, 64);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(227, 12);
			this.label4.TabIndex = 3;
			this.label4.Text = "单击“完成(F)”关闭历史记录导出向导。";
			// 
			// lbMessage
			// 
			this.lbMessage.AutoSize = true;
			this.lbMessage.Location = new System.Drawing.Point(25, 29);
			this.lbMessage.Name = "lbMessage";
			this.lbMessage.Size = new System.Drawing.Size(101, 12);
			this.lbMessage.TabIndex = 2;
			this.lbMessage.Text = "历史记录导出成功";
			// 
			// panelFail
			// 
			this.panelFail.Controls.Add(this.lbMsg);
			this.panelFail.Controls.Add(this.label5);
			this.panelFail.Controls.Add(this.label6);
			this.panelFail.Location = new System.Drawing.Point(0, 318);
			this.panelFail.Name = "panelFail";
			this.panelFail.Size = new System.Drawing.Size(390, 179);
			this.panelFail.TabIndex = 5;
			// 
			// lbMsg
			// 
			this.lbMsg.Location = new System.Drawing.Point(25, 60);
			this.lbMsg.Name = "lbMsg";
			this.lbMsg.Size = new System.Drawing.Size(326, 83);
			this.lbMsg.TabIndex = 4;
			this.lbMsg.Text = "失败原因：  操作过程中失败";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(25, 156);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(227, 12);
			this.label5.TabIndex = 3;
			this.label5.Text = "单击“确定(O)”关闭历史记录导出向导。";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(25, 29);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(101, 12);
			this.label6.TabIndex = 2;
			this.label6.Text = "历史记录导出失败";
			// 
			// ExportSelect
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.Controls.Add(this.panelFail);
			this.Controls.Add(this.panelSuccess);
			this.Controls.Add(this.panelExporting);
			this.Controls.Add(this.label1);
			this.Name = "ExportSelect";
			this.Size = new System.Drawing.Size(393, 527);
			this.panelExporting.ResumeLayout(false);
			this.panelExporting.PerformLayout();
			this.panelSuccess.ResumeLayout(false);
			this.panelSuccess.PerformLayout();
			this.panelFail.ResumeLayout(false);
			this.panelFail.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
