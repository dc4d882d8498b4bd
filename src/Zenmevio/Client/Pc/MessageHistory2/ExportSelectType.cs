/*
 * The first wizard page, where the user chooses between database and text export. On load it
 * restores the radio buttons from the stored type. On Next, the host calls GetValidData to save
 * the type, then MoveToNextStage, whose event makes the host read NextStage to pick the following
 * page from that choice.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using WelreTia;
namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// Mod:导出类型选择界面
    /// </summary>
    public class ExportSelectType : ExportControlBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private Label label2;
        private RadioButton rbExportDB;
        private RadioButton rbExportTxt;
        /// <summary>
        /// Constructor
        /// </summary>
        public ExportSelectType(ExportWizard host)
            : base(host)
        {
            InitializeComponent();
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only Text selects the text option; any other stored type selects the database
            // option.
            if (this._host.exportParam.Type == ExportType.Text)
            {
                this.rbExportTxt.Checked = true;
            }
            else
            {
                this.rbExportDB.Checked = true;
            }
        }

        #region 属性
        /// <summary>
        /// Mod:重写属性 是否能够移动到上一步
        /// </summary>
        public override bool CanMovePrivious
        {
            get
            {
                // This is the first page, so the wizard disables Previous here.
                return false;
            }
        }

        /// <summary>
        /// Mod:重写属性 获取下阶段
        /// </summary>
        public override IEStage NextStage
        {
            get
            {
                // Text export goes on to the context page, where the user picks what to export.
                if (this.rbExportTxt.Checked)//如果是txt导出，则设置导出范围下一阶段是导出选择界面
                {
                    return IEStage.ExportSelectContext;
                }
                // Reading this property has a side effect: database export always covers all
                // history, so the context is forced to All and the context-selection page is
                // skipped.
                this._host.exportParam.Context = ExportContext.All;//否则设置导出范围是全部，下一阶段跳转至目录选择界面
                return IEStage.ExportSelectFolder;
            }
        }
        #endregion

        /// <summary>
        /// Mod:重写方法 移动到下一阶段
        /// </summary>
        public override void MoveToNextStage()
        {
            ///移到下一阶段
            base.FireMoveNextEvent(this, new HttpAppEventArgs());
        }

        /// <summary>
        /// Mod:重写方法 获取数据
        /// </summary>
        public override bool GetValidData()
        {
            // The choice is written into the shared export parameters before NextStage is read, so
            // later pages see it.
            if (this.rbExportDB.Checked)///选择类型为数据库
            {
                this._host.exportParam.Type = ExportType.Database;
            }
            else
            {
                this._host.exportParam.Type = ExportType.Text;//选择类型为文本
            }
            // Always succeeds, because after OnLoad one of the two grouped radio buttons stays
            // checked.
            return true;
        }
        /// <summary>
        /// Mod:重写方法 释放资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Desinger Code
        /// <summary>
        /// Mod:初始化界面
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.rbExportDB = new System.Windows.Forms.RadioButton();
            this.rbExportTxt = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(7, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(173, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "Fetion2010历史记录导出";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 69);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(173, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "请选择您要导出历史记录的格式";
            // 
            // rbExportDB
            // 
            this.rbExportDB.AutoSize = true;
            this.rbExportDB.Location = new System.Drawing.Point(40, 100);
            this.rbExportDB.Name = "rbExportDB";
            this.rbExportDB.Size = new System.Drawing.Size(179, 16);
            this.rbExportDB.TabIndex = 0;
            this.rbExportDB.Text = "将消息历史导出为数据库文件";
            this.rbExportDB.UseVisualStyleBackColor = true;
            // 
            // rbExportTxt
            // 
            this.rbExportTxt.AutoSize = true;
            this.rbExportTxt.Location = new System.Drawing.Point(40, 122);
            this.rbExportTxt.Name = "rbExportTxt";
            this.rbExportTxt.Size = new System.Drawing.Size(167, 16);
            this.rbExportTxt.TabIndex = 1;
            this.rbExportTxt.Text = "将消息历史导出为文本文件（文本文件不支持消息历史导入）";
            this.rbExportTxt.UseVisualStyleBackColor = true;
            // 
            // ExportSelectType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.rbExportTxt);
            this.Controls.Add(this.rbExportDB);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "ExportSelectType";
            this.Size = new System.Drawing.Size(393, 316);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
