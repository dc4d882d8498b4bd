/*
 * GetInstance keeps a single dialog and reloads it for each pack. LoadPack unpacks the pack into a
 * new temp folder and fills _emotions and the list box together. The OK handler passes each entry
 * to the current user's CustomEmotionManager, with the picture path taken from that folder.
 * Closing the form deletes the folder, so the pictures stay on disk while the dialog is open, and
 * OK acts only on what the latest LoadPack read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using WelreTia;
using WelreTia.CustomEmotion;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.CustomEmotionUI;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Imports an emoticon pack (the .ffl file that the custom emotion manager exports): its
    /// list.xml names each emotion (ce: Name, ShortCut, FileName) and the pictures travel beside
    /// it. OK adds every emotion to the user's own; the ones refused (taken shortcut, limit, bad
    /// picture) are named afterwards. One window at a time, for the last pack asked for.
    /// </summary>
    public class CustomEmotionImportForm : XIMDialog
    {
        private const string ListFileName = "list.xml";

        /// <summary>
        /// The shared dialog. A new one is built only after the previous one has been disposed, so
        /// a closed window is rebuilt on the next request.
        /// </summary>
        private static CustomEmotionImportForm _instance;

        private readonly IFrameworkWindow _framework;
        private string _packPath;
        /// <summary>
        /// Each entry always holds three items in this order: shortcut, name, file name.
        /// btnOK_Click and the list text depend on indexes 0, 1 and 2.
        /// </summary>
        private readonly List<string[]> _emotions = new List<string[]>();
        /// <summary>
        /// Temp folder of the last unpacked pack, named with a new GUID on every load so two loads
        /// never share a folder. OnFormClosed removes it.
        /// </summary>
        private string _unpackDir;

        private XLabel lblPrompt;
        private ListBox lstEmotions;
        private XButton btnOK;
        private XButton btnCancel;

        public static CustomEmotionImportForm GetInstance(string packPath, IFrameworkWindow framework)
        {
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new CustomEmotionImportForm(framework);
            }
            // The pack is reloaded even when the window already exists, so asking again while it
            // is open replaces its contents with the new pack.
            _instance.LoadPack(packPath);
            return _instance;
        }

        private CustomEmotionImportForm(IFrameworkWindow framework)
        {
            _framework = framework;
            InitializeComponent();
        }

        public void ShowFormCenterOnParent(IWin32Window owner)
        {
            if (!this.Visible)
            {
                ControlHelper.ShowFormCenterOnParent(this, owner);
            }
        }

        /// <summary>
        /// Unpacks the pack into a folder of its own and lists the emotions it holds.
        /// </summary>
        private void LoadPack(string packPath)
        {
            _packPath = packPath;
            // Both lists are emptied before unpacking, so a failed read leaves nothing from an
            // earlier pack behind.
            _emotions.Clear();
            lstEmotions.Items.Clear();
            try
            {
                _unpackDir = Path.Combine(Path.GetTempPath(), "EmoticonPack_" + Guid.NewGuid().ToString("N"));
                GZipCompressXml.DeCompress(packPath, _unpackDir);
                XmlDocument list = new XmlDocument();
                list.Load(Path.Combine(_unpackDir, ListFileName));
                // Only ce elements directly under a CustomEmotions root are read. A missing
                // attribute comes back as an empty string and does not throw.
                foreach (XmlElement ce in list.SelectNodes("CustomEmotions/ce"))
                {
                    string[] emotion = new string[] { ce.GetAttribute("ShortCut"), ce.GetAttribute("Name"), ce.GetAttribute("FileName") };
                    _emotions.Add(emotion);
                    lstEmotions.Items.Add(string.Format("{0}  {1}", emotion[0], emotion[1]));
                }
            }
            catch (Exception ex)
            {
                // Any failure (bad archive, missing list.xml, bad XML) is logged and swallowed.
                // Emotions read before the failure stay listed and can still be imported.
                ClientLogger.WriteException("导入表情包 " + packPath, ex);
            }
            lblPrompt.Text = _emotions.Count > 0
                ? string.Format("表情包“{0}”中有{1}个表情，是否导入到我的表情？", Path.GetFileName(packPath), _emotions.Count)
                : string.Format("无法读取表情包“{0}”。", Path.GetFileName(packPath));
            // With nothing read, OK stays disabled, so the manager is never called for an empty or
            // unreadable pack.
            btnOK.Enabled = _emotions.Count > 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            CustomEmotionManager manager = _framework.AccountManager.CurrentUser.CustomEmotionManager;
            List<string> refused = new List<string>();
            foreach (string[] emotion in _emotions)
            {
                CustomEmotionStatus status;
                // Only the file-name part of the listed path is kept. A FileName of "a/b.gif"
                // resolves to "b.gif" directly inside the unpack folder.
                string filePath = Path.Combine(_unpackDir, Path.GetFileName(emotion[2]));
                CustomEmotion added = manager.AddOwnerEmotion(emotion[0], emotion[1], filePath, out status);
                // An emotion counts as imported only when the manager both returns it and reports
                // OK. Each refusal is listed as its shortcut followed by the status description.
                if (added == null || status != CustomEmotionStatus.OK)
                {
                    refused.Add(string.Format("{0}（{1}）", emotion[0],
                        CustomEmotionUtils.GetCustomEmotionStatusDesc(status, _framework.AccountManager.CurrentUser)));
                }
            }
            if (refused.Count > 0)
            {
                _framework.UnifiedMessageBox.ShowWarning(this, string.Format("有{0}个表情没有导入：", refused.Count), string.Join("\r\n", refused.ToArray()));
            }
            else
            {
                // Reached only when nothing was refused, so the count shown equals the number of
                // entries in the pack.
                _framework.UnifiedMessageBox.ShowInfo(this, string.Format("已导入{0}个表情。", _emotions.Count));
            }
            this.Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                // The folder may not exist if unpacking failed early. Delete errors are only
                // logged so that closing always completes.
                if (!string.IsNullOrEmpty(_unpackDir) && Directory.Exists(_unpackDir))
                {
                    Directory.Delete(_unpackDir, true);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new XLabel();
            this.lstEmotions = new ListBox();
            this.btnOK = new XButton();
            this.btnCancel = new XButton();
            this.SuspendLayout();
            this.lblPrompt.Location = new Point(12, 40);
            this.lblPrompt.Size = new Size(320, 34);
            this.lstEmotions.Location = new Point(12, 78);
            this.lstEmotions.Size = new Size(320, 150);
            this.btnOK.Location = new Point(176, 238);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "导入";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Click += delegate { this.Close(); };
            this.btnCancel.Location = new Point(257, 238);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(344, 272);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.lstEmotions);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.ShowInTaskbar = true;
            this.Text = "导入表情包";
            this.ResumeLayout(false);
        }
    }
}
