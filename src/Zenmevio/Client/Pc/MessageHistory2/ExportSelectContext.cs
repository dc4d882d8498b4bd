/*
 * Wizard page where the user picks whether to export all history or only part of it. OnLoad shows
 * the saved exportParam.Context in the radio buttons and GetValidData writes the choice back.
 * NextStage skips contact selection when everything is exported.
 */
using System;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    public partial class ExportSelectContext : ExportControlBase
    {
        #region 构造
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="host"></param>
        public ExportSelectContext(ExportWizard host)
            :
            base(host)
        {
            InitializeComponent();
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //做显示用
            if (_host.exportParam.Context == ExportContext.All)
            {
                rbExportAll.Checked = true;
            }
            else
            {
                rbExportPart.Checked = true;
            }
        }
        #endregion

        #region 继承方法
        public override IEStage LastStage
        {
            get
            {
                return IEStage.ExportSelectType;
            }
        }

        public override IEStage NextStage
        {
            get
            {
                // Exporting all history goes straight to folder selection; a partial export first
                // goes to ExportSelectContact.
                if (rbExportAll.Checked)
                {
                    return IEStage.ExportSelectFolder;
                }
                return IEStage.ExportSelectContact;
            }
        }

        public override void MoveToNextStage()
        {
            FireMoveNextEvent(this, new HttpAppEventArgs());
        }
        public override bool GetValidData()
        {
            if (rbExportAll.Checked)
            {
                _host.exportParam.Context = ExportContext.All;
            }
            else
            {
                _host.exportParam.Context = ExportContext.Part;
            }
            // Either choice is valid, so this page never blocks moving on.
            return true;
        }
        #endregion
    }
}
