/*
 * Tracks the current user's received system messages in memory, and a per-user file of message IDs
 * already stored. The file holds one GZip-compressed ID per line. LoadLocalSysMsg reads it into
 * _localCacheSysMsg for IsExistLocalSysMsg, and SaveSysMsgToLocal appends to it. AddSystemMessage
 * queues a message, plays the notify sound and raises NewSysMsgNotify. When the user goes hidden,
 * logging or offline, the notify window is closed and both lists are emptied.
 */
using System;
using System.Collections.Generic;
using WelreTia;
using WelreTia.History;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using System.IO;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    public class SystemMessageManager
    {
        IFrameworkWindow _owner;
        SystemInfoNotify _notifyWnd;
        private List<string> _localCacheSysMsg;
        private List<SystemMessage> _sysMessageList;

        /// <summary>
        /// Rebuilt from the current user on every access. The base directory is concatenated
        /// directly with the ID, so it must end in a separator. For example, base C:\data\ and ID
        /// 42 give C:\data\42\Message\MessageData.dat.
        /// </summary>
        private string localStorePath
        {
            get
            {
                return _owner.AccountManager.CurrentUser.PersistentManager.BaseDirForWindows + _owner.AccountManager.CurrentUser.InternalId + @"\Message\" + "MessageData.dat";
            }
        }

        /// <summary>
        /// Counts messages whose Readok is false; an empty list gives 0.
        /// </summary>
        public int UnreadSysMsgCount
        {
            get
            {
                if (_sysMessageList == null)
                {
                    return 0;
                }
                int unReadCount = 0;

                foreach (SystemMessage sysMsg in SysMessageList)
                {
                    if (!sysMsg.Readok)
                    {
                        unReadCount++;
                    }
                }
                return unReadCount;
            }
        }

        public List<SystemMessage> SysMessageList
        {
            get
            {
                return _sysMessageList;
            }
        }

        /// <summary>
        /// True only while a notify window exists, is not disposed and has a window handle.
        /// </summary>
        public bool Popuped
        {
            get
            {
                if (_notifyWnd == null)
                {
                    return false;
                }
                return !_notifyWnd.IsDisposed && _notifyWnd.IsHandleCreated;
            }
        }

        public delegate void NewSystemMessageNotify(object sender, EventArgs e);
        /// <summary>
        /// Raised from AddSystemMessage with null EventArgs, so handlers must not read e.
        /// </summary>
        public event NewSystemMessageNotify NewSysMsgNotify;

        public SystemMessageManager(IFrameworkWindow frame)
        {
            _owner = frame;
            _localCacheSysMsg = new List<string>();
            _sysMessageList = new List<SystemMessage>();

            // Subscribes to the user object present at construction, which lets logout and offline
            // clear this manager's state.
            _owner.AccountManager.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }


        public void ActivateNotify()
        {
            if (_notifyWnd != null)
            {
                _notifyWnd.Activate();
            }
        }

        /// <summary>
        /// Loads the file only while the cache is empty. An empty file therefore leaves the cache
        /// empty, and every later call rereads it.
        /// </summary>
        public void LoadLocalSysMsg()
        {
            if (_localCacheSysMsg.Count > 0)
            {
                return;
            }

            // CreateMessageFile returns false only on an exception; the retry deletes the Message
            // directory and tries once more.
            bool hasMessageFile = this.CreateMessageFile();
            if (!hasMessageFile)
            {
                this.RemoveMessageFile();
                this.CreateMessageFile();
            }

            try
            {
                using (StreamReader reader = new StreamReader(localStorePath))
                {
                    string line = reader.ReadLine();
                    // Reading stops at the first empty line or at end of file, so IDs after a
                    // blank line are not loaded.
                    while (!String.IsNullOrEmpty(line))
                    {
                        string content = Zenmevio.Utils.GZipHelper.DecompressString(line);
                        _localCacheSysMsg.Add(content);
                        line = reader.ReadLine();
                    }
                    reader.Close();
                }
            }
            catch (Exception exc)
            {
                ClientLogger.WriteException(exc);
            }
        }


        /// <summary>
        /// Appends to the file but not to _localCacheSysMsg. IsExistLocalSysMsg sees the new ID
        /// only after the cache is cleared on a status change and loaded again.
        /// </summary>
        public void SaveSysMsgToLocal(string msgId)
        {
            bool hasMessageFile = this.CreateMessageFile();
            if (!hasMessageFile)
            {
                this.RemoveMessageFile();
                this.CreateMessageFile();
            }
            string saveData = Zenmevio.Utils.GZipHelper.CompressString(msgId);
            try
            {
                // The true argument opens in append mode, keeping earlier IDs.
                using (StreamWriter sw = new StreamWriter(localStorePath, true))
                {
                    sw.WriteLine(saveData);
                    sw.Close();
                }
            }
            catch (Exception exc)
            {
                ClientLogger.WriteException(exc);
            }
        }


        public bool IsExistLocalSysMsg(string msgId)
        {
            if (_localCacheSysMsg.Contains(msgId))
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// The message sound plays before subscribers are notified.
        /// </summary>
        public void AddSystemMessage(SystemMessage msg)
        {
            _sysMessageList.Add(msg);
            this.PlaySystemMessageReceiveSound();

            if (NewSysMsgNotify != null)
            {
                NewSysMsgNotify(this, null);
            }
        }

        /// <summary>
        /// Messages not in the list are skipped; matching uses the list's own equality.
        /// </summary>
        public void ClearReadedMessage(List<SystemMessage> readedMsgList)
        {
            foreach (SystemMessage readedMsg in readedMsgList)
            {
                if (_sysMessageList.Contains(readedMsg))
                {
                    _sysMessageList.Remove(readedMsg);
                }
            }
        }

        /// <summary>
        /// History is written only when the user's SaveMessages setting is on.
        /// </summary>
        public void SaveSystemMessage(SystemMessage msg)
        {
            bool isSave = _owner.AccountManager.CurrentUser.Configuration.UserSetting.ConversationSetting.SaveMessages;
            if (isSave)
            {
                this.SaveSystemMessageHistroy(msg);
            }
        }

        private void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // These three statuses mean the session is no longer visibly online. Emptying
            // _localCacheSysMsg lets the next LoadLocalSysMsg read the file again.
            if (e.NewStatus == UserAccountStatus.Hidden || e.NewStatus == UserAccountStatus.Logging || e.NewStatus == UserAccountStatus.Offline)
            {
                if (this.Popuped)
                {
                    _notifyWnd.Close();
                }
                _localCacheSysMsg.Clear();
                _sysMessageList.Clear();
            }
        }


        /// <summary>
        /// Returns true when the file already exists or was created, including its directory. It
        /// returns false after logging any exception.
        /// </summary>
        private bool CreateMessageFile()
        {
            try
            {
                if (!File.Exists(localStorePath))
                {
                    FileInfo localStoreInfo = new FileInfo(localStorePath);
                    string localStoreDir = localStoreInfo.DirectoryName;
                    if (!Directory.Exists(localStoreDir))
                    {
                        Directory.CreateDirectory(localStoreDir);
                    }
                    FileStream fs = File.Create(localStorePath);
                    fs.Close();
                }
                return true;
            }
            catch (Exception exc)
            {
                ClientLogger.WriteException(exc);
                return false;
            }
        }

        /// <summary>
        /// Removes the whole Message directory, not just the file. Directory.Delete without
        /// recursion throws when the directory still holds files, and that exception is only
        /// logged.
        /// </summary>
        private void RemoveMessageFile()
        {
            try
            {
                FileInfo localStoreInfo = new FileInfo(localStorePath);
                string localStoreDir = localStoreInfo.DirectoryName;
                if (Directory.Exists(localStoreDir))
                {
                    Directory.Delete(localStoreDir);
                }
            }
            catch (Exception exc)
            {
                ClientLogger.WriteException(exc);
            }
        }


        private void PlaySystemMessageReceiveSound()
        {
            try
            {
                // Sound plays only when system sounds are enabled, the user's presence is not busy
                // and the configured sound file exists.
                if (_owner.AccountManager.CurrentUser.Configuration.UserSetting.SoundSetting.SysEnabled && !_owner.AccountManager.CurrentUser.Presence.IsBusy)
                {
                    if (File.Exists(_owner.AccountManager.CurrentUser.Configuration.UserSetting.SoundSetting.SysNotify))
                    {
                        using (System.Media.SoundPlayer player = new System.Media.SoundPlayer(_owner.AccountManager.CurrentUser.Configuration.UserSetting.SoundSetting.SysNotify))
                        {
                            player.Play();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ClientLogger.WriteGeneral("播放声音文件失败！", exc.ToString());
            }
        }

        /// <summary>
        /// Attaches the current user before the existence check. The message is skipped when there
        /// is no history manager or it is already stored, so saving twice adds no duplicate.
        /// </summary>
        private void SaveSystemMessageHistroy(SystemMessage msg)
        {
            msg.CurrentUser = _owner.AccountManager.CurrentUser;
            IHistoryManager imh = _owner.AccountManager.CurrentUser.HistoryManager;
            if (imh != null && !imh.ExistMessage(msg))
            {
                imh.SaveMessage(msg);
            }
        }


        # region - 消息提示窗口处理 -
        /// <summary>
        /// Dropping the reference makes Popuped return false and ActivateNotify do nothing until a
        /// new window is assigned.
        /// </summary>
        void _notifyWnd_Closed(object sender, EventArgs e)
        {
            _notifyWnd = null;
        }

        # endregion
    }
}
