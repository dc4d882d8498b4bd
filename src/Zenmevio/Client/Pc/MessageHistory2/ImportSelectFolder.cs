/*
 * First import step: the user picks a .fdb history file, and Next is enabled only once a file name
 * ending in .fdb is chosen. On Next, GetValidData copies the trimmed path into the host's
 * importParam, which the import page later passes to Execute.
 */
using System;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    public partial class ImportSelectFolder : ImportControlBase
    {
        bool _camMoveNext = false;

        public ImportSelectFolder(ImportWizard host)
            : base(host)
        {
            InitializeComponent();
            // Lets the dialog return a file name that does not exist on disk.
            openFileDialog.CheckFileExists = false;
        }

        public override Button AcceptButton
        {
            get
            {
                return btSelect;
            }
        }

        public override bool CanMovePrivious
        {
            get { return false; }
        }

        public override bool CanMoveNext
        {
            get { return _camMoveNext; }
        }

        #region 父类方法覆盖
        public override IEStage NextStage
        {
            get { return IEStage.ImportForm; }
        }

        public override void MoveToNextStage()
        {
            FireMoveNextEvent(this, new HttpAppEventArgs());
        }

        public override bool GetValidData()
        {
            string text = txtForder.Text.Trim();
            if (string.IsNullOrEmpty(text))
            {
                TipMessage = "请选择要导入的数据文件。";
                return false;
            }

            _host.importParam.ImportPath = text;
            return true;
        }
        #endregion

        private void btSelect_Click(object sender, EventArgs e)
        {
            openFileDialog.FileName = txtForder.Text;
            openFileDialog.ShowDialog(_host);
            string filePath = openFileDialog.FileName;
            if (string.IsNullOrEmpty(filePath)) return;

            // Only the last four characters are tested, case-sensitively: "D:\h\chat.fdb" passes,
            // "chat.FDB" does not.
            if (filePath.Substring(filePath.Length - 4).Contains(".fdb"))
            {
                txtForder.Text = filePath;
                _camMoveNext = true;
                _host.SetButtonStatus(this);
            }
            else
            {
                txtForder.Text = "请选择正确的数据库文件";
            }
        }
    }
}
