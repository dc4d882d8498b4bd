/*
 * Edits a user's notification and sound options: the online-notice mode, the new-message notice,
 * and four sound slots, each with an on/off check and a wave file path. The constructor reads the
 * current user's UserSetting and its SoundSetting, fills _soundList with four SoundFile entries
 * keyed 0 to 3, and builds one list row per entry in that order, so a row index equals its
 * dictionary key. UpdateData(false) copies stored values into the controls and UpdateData(true)
 * writes them back. Between the two calls, path changes live only in _soundList and the row Tags,
 * and any control edit sets Modified.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Media;
using Zenmevio.Client;
using WelreTia;
using Zenmevio.Client.Utils;
using System.Drawing;

namespace Zenmevio.Client.Pc.Options
{
    public partial class SsSoundControl : OptionsControlBase
    {
        /// <summary>
        /// Resolved on every access through _iFrameworkWnd, so it cannot be read until the
        /// constructor has assigned that field.
        /// </summary>
        private WelreTia.User _user
        {
            get { return _iFrameworkWnd.AccountManager.CurrentUser; }
        }

        private IFrameworkWindow _iFrameworkWnd;
        private WelreTia.SoundSetting ss;
        private WelreTia.UserSetting _ns;
        /// <summary>
        /// Keys 0 to 3 are the online, message, system and nudge sounds; UpdateData and the row
        /// order depend on exactly these four keys.
        /// </summary>
        private Dictionary<int, SoundFile> _soundList;
        private Image _playPic = ZenmevioResources.GetImage("Images.play.png");
        public SsSoundControl(IFrameworkWindow iFrameworkWnd)
        {
            // Must come first, because the next two lines read _user, which goes through this
            // field.
            this._iFrameworkWnd = iFrameworkWnd;
            ss = _user.Configuration.UserSetting.SoundSetting;
            _ns = _user.Configuration.UserSetting;
            // The controls must exist before initSoundUIList adds rows to lvSound.
            InitializeComponent();
            initSoundList();
            initSoundUIList();
            // Hooked last, so building the rows does not raise Modified; the loads done later in
            // UpdateData do raise it, and UpdateData clears it again.
            handleUiEvent();
        }

        private void handleUiEvent()
        {
            rbAllNo.CheckedChanged += uiData_Changed;
            rbAllYes.CheckedChanged += uiData_Changed;
            rbByContact.CheckedChanged += uiData_Changed;
            chkMsgNotify.CheckedChanged += uiData_Changed;
            lvSound.ItemCheck+=new ItemCheckEventHandler(lvSound_ItemCheck);
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so comparing the current and new values
        /// skips events that leave the box as it was.
        /// </summary>
        private void lvSound_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.CurrentValue != e.NewValue)
            {
                this.Modified = true;
            }
        }

        private void uiData_Changed(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_iFrameworkWnd, () => { Modified = true; });
        }

        /// <summary>
        /// With update true, writes the controls into the settings; with false, loads the settings
        /// into the controls. Returns false when the input check fails or any exception is thrown,
        /// and in that case Modified keeps its value.
        /// </summary>
        public override bool UpdateData(bool update)
        {
            try
            {
                if (update)
                {
                    if (!CheckUserInput())
                    {
                        return false;
                    }

                    //更新通知设置
                    using (new Suspender(_ns))
                    {
                        _ns.NewMessageNotify = chkMsgNotify.Checked;

                        // If no radio button is checked, the mode falls back to All, the same
                        // default the load path uses for an unknown stored value.
                        if (rbAllYes.Checked)
                        {
                            _ns.OnlineNotify = (int)OnlineNotifyType.All;
                        }
                        else if (rbAllNo.Checked)
                        {
                            _ns.OnlineNotify = (int)OnlineNotifyType.Nothing;
                        }
                        else if (rbByContact.Checked)
                        {
                            _ns.OnlineNotify = (int)OnlineNotifyType.Special;
                        }
                        else
                        {
                            _ns.OnlineNotify = (int)OnlineNotifyType.All;
                        }
                    }
                    // Row checks map by index: row 0 is online, 1 message, 2 system and 3 nudge.
                    // Fewer than four rows would throw here and end in the catch.
                    using (new Suspender(ss))
                    {
                        //声音提示设置
                        ss.OnlineEnabled.ProposedValue = lvSound.Items[0].Checked;
                        ss.MsgEnabled.ProposedValue = lvSound.Items[1].Checked;
                        ss.SysEnabled.ProposedValue = lvSound.Items[2].Checked;
                        ss.NudgeEnabled.ProposedValue = lvSound.Items[3].Checked;

                        //声音文件设置在点击更改时已经修改 
                        if(_soundList[0].Path != null)
                            ss.OnlineNotify.ProposedValue = _soundList[0].Path;
                        // As for slot 0 above, a null path leaves the stored file unchanged, so a
                        // slot that was never given a file keeps its previous setting.
                        if(_soundList[1].Path != null)
                            ss.MsgNotify.ProposedValue = _soundList[1].Path;
                        if(_soundList[2].Path != null)
                            ss.SysNotify.ProposedValue = _soundList[2].Path;
                        if(_soundList[3].Path != null)
                            ss.NudgeNotify.ProposedValue = _soundList[3].Path;
                    }
                }
                else
                {
                    // Selecting row 0 raises SelectedIndexChanged, which shows that row's Tag; the
                    // path box is then overwritten below with the freshly loaded slot 0 path.
                    if (lvSound.Items.Count > 0)
                    {
                        this.lvSound.Items[0].Selected = true;
                    }
                    // Paths are reloaded into _soundList, which discards any file picked since the
                    // last save.
                    _soundList[0].Path = ss.OnlineNotify.Value;
                    _soundList[1].Path = ss.MsgNotify.Value;
                    _soundList[2].Path = ss.SysNotify.Value;
                    _soundList[3].Path = ss.NudgeNotify.Value;
                    xtbFilePath.Text = _soundList[0].Path;

                    // Setting Checked raises ItemCheck, and the radio and checkbox changes below
                    // raise CheckedChanged, all of which set Modified; the reset after this branch
                    // clears it.
                    lvSound.Items[0].Checked = ss.OnlineEnabled.Value;
                    lvSound.Items[1].Checked = ss.MsgEnabled.Value;
                    lvSound.Items[2].Checked = ss.SysEnabled.Value;
                    lvSound.Items[3].Checked = ss.NudgeEnabled.Value;

                    //通知设置
                    if (_ns.OnlineNotify == (int)OnlineNotifyType.All)
                    {
                        rbAllYes.Checked = true;
                    }
                    else if (_ns.OnlineNotify == (int)OnlineNotifyType.Nothing)
                    {
                        rbAllNo.Checked = true;
                    }
                    else if (_ns.OnlineNotify == (int)OnlineNotifyType.Special)
                    {
                        rbByContact.Checked = true;
                    }
                    else
                    {
                        rbAllYes.Checked = true;
                    }

                    chkMsgNotify.Checked = _ns.NewMessageNotify;
                }
                // Reached on both branches: after a save or a load, the controls match the
                // settings.
                Modified = false;
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Nothing on this page needs checking, so a save always proceeds.
        /// </summary>
        public override bool CheckUserInput()
        {
            return true;
        }

        private void initSoundList()
        {
            _soundList = new Dictionary<int, SoundFile>();
            _soundList.Add(0, new SoundFile(Resource.StringTable.Configuration.Sound_OnlineNotify,_user.Configuration.UserSetting.SoundSetting.OnlineNotify));
            _soundList.Add(1, new SoundFile(Resource.StringTable.Configuration.Sound_MsgNotify, _user.Configuration.UserSetting.SoundSetting.MsgNotify));
            _soundList.Add(2, new SoundFile(Resource.StringTable.Configuration.Sound_SysNotify, _user.Configuration.UserSetting.SoundSetting.SysNotify));
            _soundList.Add(3, new SoundFile(Resource.StringTable.Configuration.Sound_LudgeNotify, _user.Configuration.UserSetting.SoundSetting.NudgeNotify));
        }

        private void initSoundUIList()
        {
            lvSound.SuspendLayout();
            // Keys are added from 0 to 3, so reading _soundList[i] for each i below Count finds an
            // entry, and the rows line up with the keys.
            for (int i = 0; i < _soundList.Count; i++)
            {
                ListViewItem lvi = new ListViewItem(_soundList[i].Text);
                // The Tag holds the path that appears in the path box when this row is selected.
                lvi.Tag = _soundList[i].Path;
                lvSound.Items.Add(lvi);
            }
            // Unregistered users see the list in grey text; only the text colour is set here.
            if (_iFrameworkWnd.AccountManager.CurrentUser.Status == UserAccountStatus.UnRegistered)
            {
                lvSound.ForeColor = SystemColors.GrayText;
            }
            else
            {
                lvSound.ForeColor = SystemColors.WindowText;
            }
            lvSound.ResumeLayout();
        }

        private void playSound(int index)
        {
            //播放声音文件
            String filePath = _soundList[index].Path;

            // Checks run in order: no path, then a missing file, then playback. Each failure shows
            // an error and plays nothing.
            if (String.IsNullOrEmpty(filePath))
            {
                _iFrameworkWnd.UnifiedMessageBox.ShowError(this.FindForm(), "您尚未指定声音文件！");
                return;
            }

            if (!File.Exists(filePath))
            {
                _iFrameworkWnd.UnifiedMessageBox.ShowError(this.FindForm(), "指定的声音文件不存在！");
                return;
            }

            // A file that exists but cannot be played lands in the catch, where it is reported and
            // logged.
            try
            {
                using (SoundPlayer player = new SoundPlayer(filePath))
                {
                    player.Play();
                }
            }
            catch (Exception exp)
            {
                _iFrameworkWnd.UnifiedMessageBox.ShowError(this.FindForm(), "无法播放指定的声音文件！");
                ClientLogger.WriteException(exp);
            }

        }

        private void modifySound(int index)
        {
            //声音文件
            string tempPath = _soundList[index].Path;
            // The dialog opens in the folder of the current file when that file exists, and
            // otherwise in the user's Music folder.
            if (!String.IsNullOrEmpty(tempPath) && File.Exists(tempPath))
            {
                this.openFileDialogSound.InitialDirectory = Path.GetDirectoryName(tempPath);
            }
            else
            {
                this.openFileDialogSound.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            }

            // Cancelling leaves the path, the row and Modified untouched.
            if (this.openFileDialogSound.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            String path = this.openFileDialogSound.FileName;

            if (!File.Exists(path))
            {
                _iFrameworkWnd.UnifiedMessageBox.ShowError(Resource.StringTable.Configuration.FileNotExist_Sound);
                return;
            }

            xtbFilePath.Text = path;
            // The comparison ignores case, so picking C:\Sounds\A.wav when c:\sounds\a.wav is
            // stored does not mark the page modified; a slot with no stored path always does.
            if (_soundList[index].Path == null || xtbFilePath.Text.ToLower() != _soundList[index].Path.ToLower())
            {
                Modified = true;
            }
            // The new path is kept only in memory here and reaches the settings when
            // UpdateData(true) runs.
            _soundList[index].Path = path;
            this.lvSound.Items[index].Tag = path;
        }

        private void lvSound_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Deselecting also raises this event, with no selection; the box then keeps its last
            // path.
            if (this.lvSound.SelectedItems.Count > 0)
            {
                xtbFilePath.Text = this.lvSound.SelectedItems[0].Tag as String;
            }
        }

        private void btnModify_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so the first selected index is the only one.
            if (this.lvSound.SelectedIndices.Count > 0)
            {
                //点击更改
                modifySound(this.lvSound.SelectedIndices[0]);
            }
            else
            {
                _iFrameworkWnd.UnifiedMessageBox.ShowInfo("请选择一个需要修改的声音设置！");
            }
        }

        private void btnPlay_Click(object sender, EventArgs e)
        {
            if (this.lvSound.SelectedIndices.Count > 0)
            {
                //点击播放
                playSound(this.lvSound.SelectedIndices[0]);
            }
            else
            {
                // Without a selection, playing only writes a log entry and shows nothing to the
                // user.
                ClientLogger.WriteGeneral("没有选中声音文件", "没有选中声音文件");
            }
        }

    }

    /// <summary>
    /// Pairs a slot's display text with its sound file path. Path may be null and is replaced when
    /// the user picks a file.
    /// </summary>
    class SoundFile
    {
        private String _path;
        private String _text;
        /// <summary>
        /// 显示在声音设置中的文本
        /// </summary>
        /// <param name="text">显示的文本</param>
        /// <param name="path">声音文件相应的路径</param>
        public SoundFile(String text, String path)
        {
            this._path = path;
            this._text = text;
        }
        public String Text
        {
            get { return _text; }
            set { this._text = value; }
        }
        public String Path
        {
            get { return _path; }
            set { this._path = value; }
        }
    }
}
