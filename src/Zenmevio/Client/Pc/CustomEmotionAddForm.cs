using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using WelreTia;
using WelreTia.CustomEmotion;
using Zenmevio.Client.Utils;
using CustomEmotionAdd = Zenmevio.Client.Resource.StringTable.CustomEmotions.CustomEmotionAdd;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Adds one picture as a custom emotion (Add), changes the shortcut and name of one
    /// (Edit, EditCustomEmotion), or adds several pictures at once with the file names as names
    /// and shortcuts the manager gives (Import). AddCE is raised for each emotion added,
    /// RefreshList for an emotion changed.
    /// </summary>
    public class CustomEmotionAddForm : XIMDialog
    {
        public enum OperateTypeEnum
        {
            Add,
            Edit,
            Import
        }

        private const int MaxShortCutLength = 8;

        private readonly OperateTypeEnum _operateType;
        private readonly IFrameworkWindow _frameworkWnd;
        private CustomEmotion _editCustomEmotion;
        private string[] _filePaths = new string[0];

        private readonly Label lblSteps = new Label();
        private readonly PictureBox pbImage = new PictureBox();
        private readonly XButton btnBrowse = new XButton();
        private readonly XTextBox txtShortCut = new XTextBox();
        private readonly XTextBox txtName = new XTextBox();
        private readonly XButton btnOK = new XButton();
        private readonly XButton btnCancel = new XButton();

        public event EventHandler<CustomEmotionEventArgs> AddCE;
        public event EventHandler<CustomEmotionEventArgs> RefreshList;

        public CustomEmotionAddForm(OperateTypeEnum operateType, IFrameworkWindow frameworkWnd)
        {
            _operateType = operateType;
            _frameworkWnd = frameworkWnd;
            this.Text = CustomEmotionAdd.Title;
            this.ClientSize = new Size(360, 250);

            lblSteps.SetBounds(12, 40, 240, 150);
            lblSteps.Text = CustomEmotionAdd.Item1 + "\r\n\r\n" + CustomEmotionAdd.Item2 + "\r\n\r\n" + CustomEmotionAdd.Item3;
            pbImage.SetBounds(262, 40, 84, 84);
            pbImage.SizeMode = PictureBoxSizeMode.Zoom;
            pbImage.BorderStyle = BorderStyle.FixedSingle;
            btnBrowse.SetBounds(262, 130, 84, 24);
            btnBrowse.Text = CustomEmotionAdd.Browse;
            btnBrowse.Click += new EventHandler(btnBrowse_Click);
            txtShortCut.SetBounds(12, 196, 150, 21);
            txtShortCut.MaxLength = MaxShortCutLength;
            txtName.SetBounds(180, 196, 166, 21);
            txtName.MaxLength = MaxShortCutLength;
            btnOK.SetBounds(186, 222, 76, 24);
            btnOK.Text = CustomEmotionAdd.OK;
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.SetBounds(270, 222, 76, 24);
            btnCancel.Text = CustomEmotionAdd.Cancel;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Click += delegate { this.Close(); };
            this.Controls.AddRange(new Control[] { lblSteps, pbImage, btnBrowse, txtShortCut, txtName, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;

            btnBrowse.Visible = operateType != OperateTypeEnum.Edit;
            txtShortCut.Enabled = txtName.Enabled = operateType != OperateTypeEnum.Import;
        }

        public OperateTypeEnum OperateType
        {
            get { return _operateType; }
        }

        /// <summary>The emotion that Edit changes; its picture, shortcut and name are shown.</summary>
        public CustomEmotion EditCustomEmotion
        {
            get { return _editCustomEmotion; }
            set
            {
                _editCustomEmotion = value;
                if (value == null)
                {
                    return;
                }
                txtShortCut.Text = value.ShortCut;
                txtName.Text = value.Name;
                pbImage.Image = EmotionManager.GetEmotionImageById(value.Id);
            }
        }

        private CustomEmotionManager EmotionManager
        {
            get { return _frameworkWnd.AccountManager.CurrentUser.CustomEmotionManager; }
        }

        /// <summary>Fills the dialog with a picture taken from a chat, for Add.</summary>
        public void SetEmotion(string shortCut, string name, string filePath)
        {
            txtShortCut.Text = shortCut ?? string.Empty;
            txtName.Text = name ?? string.Empty;
            SetFiles(string.IsNullOrEmpty(filePath) ? new string[0] : new string[] { filePath });
        }

        private void SetFiles(string[] filePaths)
        {
            _filePaths = filePaths;
            pbImage.Image = null;
            if (filePaths.Length == 1 && File.Exists(filePaths[0]))
            {
                using (Image image = Image.FromFile(filePaths[0]))
                {
                    pbImage.Image = new Bitmap(image);
                }
            }
            else if (filePaths.Length > 1)
            {
                lblSteps.Text = string.Format(CustomEmotionAdd.Item4, filePaths.Length);
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    dlg.Filter = "(*.jpg;*.jpeg;*.gif;*.png;*.bmp)|*.jpg;*.jpeg;*.gif;*.png;*.bmp";
                    dlg.Multiselect = _operateType == OperateTypeEnum.Import;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        SetFiles(dlg.FileNames);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Edit changes the emotion; Add and Import add each chosen picture. The dialog stays open
        /// on the first refusal and says why.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                CustomEmotionStatus status;
                if (_operateType == OperateTypeEnum.Edit)
                {
                    if (_editCustomEmotion == null)
                    {
                        return;
                    }
                    status = EmotionManager.UpdateOwnerEmotion(_editCustomEmotion, txtShortCut.Text.Trim(), txtName.Text.Trim());
                    if (status != CustomEmotionStatus.OK)
                    {
                        _frameworkWnd.UnifiedMessageBox.ShowError(this, CustomEmotionUtils.GetCustomEmotionStatusDesc(status, _frameworkWnd.AccountManager.CurrentUser));
                        return;
                    }
                    if (RefreshList != null)
                    {
                        RefreshList(this, new CustomEmotionEventArgs(_editCustomEmotion));
                    }
                    Close();
                    return;
                }
                if (_filePaths.Length == 0)
                {
                    btnBrowse.Focus();
                    return;
                }
                foreach (string filePath in _filePaths)
                {
                    bool single = _filePaths.Length == 1;
                    string name = single ? txtName.Text.Trim() : Path.GetFileNameWithoutExtension(filePath);
                    string shortCut = single ? txtShortCut.Text.Trim() : string.Empty;
                    CustomEmotion emotion = EmotionManager.AddOwnerEmotion(shortCut, name, filePath, out status);
                    if (emotion == null || status != CustomEmotionStatus.OK)
                    {
                        _frameworkWnd.UnifiedMessageBox.ShowError(this, Path.GetFileName(filePath) + ": "
                            + CustomEmotionUtils.GetCustomEmotionStatusDesc(status, _frameworkWnd.AccountManager.CurrentUser));
                        return;
                    }
                    if (AddCE != null)
                    {
                        AddCE(this, new CustomEmotionEventArgs(emotion));
                    }
                }
                Close();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
    }
}
