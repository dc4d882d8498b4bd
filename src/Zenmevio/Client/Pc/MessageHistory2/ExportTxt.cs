/*
 * Exports message history as UTF-8 text files in a new subfolder, named by the current time, under
 * the chosen path. There is one file set per conversation player and one per selected message
 * type. DoExecute copies the history database to a temporary file, opens it with DbManager, and
 * loads and writes the messages for each player and then for each type. It splits long histories
 * into files of at most MAXCOUNTINSINGLEFILE messages and raises progress after each item. A
 * finally block closes the manager and deletes the temporary copy. Execute, Suspend, Resume and
 * Cancel share the pause event and cancel flag as in ExportDb, so Execute must run first.
 * GetExportFileName builds the names, and ValidateFilePath adds "(n)" so an existing file is never
 * overwritten.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelreTia;
using System.Threading;
using Zenmevio.Utils;
using System.IO;
using Zenmevio.Client.Resource;
using System.Windows.Forms;
using Zenmevio.Client.Utils;
using WelreTia.DataBase;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// 把历史消息导出到文本文件
    /// </summary>
    class ExportTxt : Export
    {
        #region 构造函数
        public ExportTxt(User owner)
            : base(owner)
        {
        }
        #endregion

        /// <summary>
        /// 每个文件所含有的消息条数
        /// </summary>
        private const int MAXCOUNTINSINGLEFILE = 10000;

        /// <summary>
        /// 短信类消息类型的掩码
        /// </summary>
        private const int SHORTMESSAGE_MASK = 0x0F000000;

        /// <summary>
        /// Pause gate: when signaled the worker runs, and when reset the worker blocks at its next
        /// WaitOne, which comes before each player, each type and each message.
        /// </summary>
        private ManualResetEvent _manualResetEvent;

        /// <summary>
        /// 将指定范围的消息导出到文本文件
        /// </summary>
        /// <param name="exportParam">导出参数</param>
        public override void Execute(ExportParameter exportParam)
        {
            // A new signaled event per run keeps a pause from an earlier export from holding this
            // one.
            _manualResetEvent = new ManualResetEvent(true);
            IsCanceled = false;
            // DoExecute runs on a pool thread; Execute returns at once and outcomes arrive only
            // through the inherited events.
            ThreadPool.QueueUserWorkItem(new WaitCallback(DoExecute), exportParam);
        }

        public override void Suspend()
        {
            _manualResetEvent.Reset();
        }

        public override void Resume()
        {
            _manualResetEvent.Set();
        }

        public override void Cancel()
        {
            // Only sets the flag; the worker reads it after a WaitOne, so a suspended export
            // notices it only after Resume.
            IsCanceled = true;
        }

        /// <summary>
        /// 得到要导出的字符串
        /// </summary>
        /// <param name="IsFrom"></param>
        /// <param name="msgType"></param>
        /// <param name="strReceiveName"></param>
        /// <param name="strPhone"></param>
        /// <param name="strDateTime"></param>
        /// <param name="strSendName"></param>
        /// <param name="strBody"></param>
        /// <returns></returns>
        private string GetOutPutString(bool IsFrom, MessageType msgType, string strReceiveName, string strPhone, string strDateTime, string strSendName, string strBody)
        {
            // IsFrom true means the user sent the message: the line names the receiver, with the
            // phone number in angle brackets only when strPhone is exactly "". Otherwise the line
            // names the sender, and the wording depends on msgType. Each result ends with "\r\n",
            // and WriteLine adds another line break, so SMS entries are separated by a blank line.
            string strOutPut = string.Empty;
            if (IsFrom)
            {
                if (strPhone == "")
                {
                    strOutPut = string.Format("发送给 {0}({1})" + "\r\n" + " {2} " + "\r\n", strReceiveName, strDateTime, strBody);
                }
                else
                {
                    strOutPut = string.Format("发送给 {0}<{1}> ({2})" + "\r\n" + " {3} " + "\r\n", strReceiveName, strPhone, strDateTime, strBody);
                }
            }
            else
            {
                if (MessageType.DIRECTNOTE == msgType)
                {
                    // The slot inside the angle brackets is always filled with "", so received
                    // messages show empty brackets after the sender name.
                    strOutPut = string.Format("来自 {0}<{1}> 的直接短信 ({2})" + "\r\n" + " {3}" + "\r\n",
                        strSendName, "", strDateTime, strBody);
                }
                else//ShortMessage
                {
                    // Any type other than DIRECTNOTE takes this wording, which covers every masked
                    // SHORTMESSAGE value sent here.
                    strOutPut = string.Format("来自 {0}<{1}> 的飞转短信 ({2})" + "\r\n" + " {3}" + "\r\n",
                        strSendName, "", strDateTime, strBody);
                }
            }
            return strOutPut;
        }

        #region 导出实现
        /// <summary>
        /// 执行导出操作
        /// </summary>
        /// <param name="obj">导出参数</param>
        private void DoExecute(object obj)
        {
            ExportParameter param = obj as ExportParameter;
            if (param == null)
            {
                OnFailed(new MessageIEErrorEventArgs(null, "参数有误。"));
                return;
            }
            if (string.IsNullOrEmpty(param.ExportPath))
            {
                OnFailed(new MessageIEErrorEventArgs(null, "导出路径为空。"));
                return;
            }

            #region 处理选择全部的情况
            // For an export of everything, the player list is rebuilt from four sources: the
            // history's players, each personal group as an IMGroup player, each contact as a
            // Buddy, and the direct-note players. Contains, which uses Player's equality, keeps a
            // player from being added twice. The message types are replaced with the four fixed
            // types.
            if (param.Context == ExportContext.All)
            {
                // This replaces the caller's list in the parameter object itself; ExportPath on
                // the same object is rewritten below as well.
                param.Players = CurrentUser.HistoryManager.LoadPlayer();
                foreach (PersonalGroup personGroup in CurrentUser.PersonalGroups)
                {
                    Player p = new Player(personGroup.Uri.Raw, personGroup.GroupInfo.Name, PlayerType.IMGroup);
                    if (!param.Players.Contains(p))
                        param.Players.Add(p);
                }
                foreach (Contact c in CurrentUser.ContactList.Contacts)
                {
                    Player p = new Player(c.InternalId, c.DisplayName, PlayerType.Buddy);
                    if (!param.Players.Contains(p))
                        param.Players.Add(p);
                }
                var players = CurrentUser.HistoryManager.LoadDirectNotePlayer();
                foreach (var p in players)
                {
                    if (!param.Players.Contains(p))
                        param.Players.Add(p);
                }
                param.MessageTypes.Clear();
                param.MessageTypes.Add(MessageType.SYSTEM_MSG);
                param.MessageTypes.Add(MessageType.ADDBUDDY);
                param.MessageTypes.Add(MessageType.FILETRANSFER);
                param.MessageTypes.Add(MessageType.INVITESMS);
            }

            // The check comes after the expansion, so an All export passes whenever one of the
            // fixed types was added.
            if (param.Players.Count <= 0 && param.MessageTypes.Count <= 0)
            {
                OnFailed(new MessageIEErrorEventArgs(null, "没有可导出的内容。"));
                return;
            }
            #endregion

            #region 验证导出路径
            try
            {
                // Each run gets its own subfolder named by local time in yyyyMMddHHmmss form. Two
                // runs within the same second share a folder, and ValidateFilePath then keeps
                // their files apart.
                param.ExportPath = Path.Combine(param.ExportPath, DateTime.Now.ToString("yyyyMMddHHmmss"));
                FilePathHelper.MakeSureDirExists(param.ExportPath);
            }
            catch (Exception exception)
            {
                ClientLogger.WriteGeneral("历史消息导出", exception.StackTrace);
                OnFailed(new MessageIEErrorEventArgs(exception, "选择的路径无效。"));
                return;
            }
            #endregion

            #region 开始导出
            try
            {
                DbManager dbManager = null;
                try
                {
                    // Every player and type counts once toward progress, skipped players included.
                    // Example: 3 players and 4 types give totalNum 7. Progress is computed before
                    // count is increased, so the last item reports 100*6/7, which is 85 after the
                    // int cast.
                    var totalNum = param.Players.Count + param.MessageTypes.Count;
                    var count = 0;
                    // Messages are read from a copy at a fixed path under the application data
                    // folder, not from the live database. Any leftover copy is deleted first.
                    var filePath = Path.Combine(Zenmevio.Client.Resource.ZenmevioPathInfo.ApplicationDataDir, string.Format(@"temp\historydb.tmp"));
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);//删除临时文件
                    }
                    FilePathHelper.MakeSureFilePathExists(filePath);
                    File.Copy(CurrentUser.HistoryManager.DataSourceString, filePath, true);

                    dbManager = new DbManager(CurrentUser);
                    // Returning here still runs the finally block below, which closes the manager
                    // and removes the temporary copy.
                    if (!dbManager.Open(filePath, CurrentUser.HistoryManager.Password))
                    {
                        OnFailed(new MessageIEErrorEventArgs(new Exception("导出过程失败"), "读取数据过程失败。"));
                        return;
                    }

                    #region 导出个人消息
                    foreach (Player player in param.Players)
                    {
                        // The wait comes before the skip checks, so a pause holds even when the
                        // next player is skipped.
                        _manualResetEvent.WaitOne();
                        // System players, and Self players that are not the current user, get no
                        // file but still advance the progress count.
                        if (player.Type == PlayerType.System)
                        {
                            count++;
                            continue;
                        }
                        else if (player.InternalID != CurrentUser.InternalId && player.Type == PlayerType.Self)
                        {
                            count++;
                            continue;
                        }

                        if (IsCanceled)
                        {
                            OnCompleted(new EventArgs());
                            return;
                        }

                        var fileIndex = 0;
                        // The percentage reflects the items finished before this player.
                        var percent = 100.00 * count / totalNum;
                        // Every kind of message with the player (the INVALID mask, 0, matched none).
                        var messages = dbManager.LoadMessages<MessageView>(player, MessageType.All);
                        // A player with no messages still gets an empty file under the single-file
                        // name, and progress is reported with that empty or null list.
                        if (messages == null || messages.Count <= 0)
                        {
                            CreateFile(GetExportFileName(param.ExportPath, player, 0));
                            OnProgressChanged(new System.ComponentModel.ProgressChangedEventArgs((int)percent, messages));
                            count++;
                            continue;
                        }
                        // From here fileIndex holds the message count, not a file number.
                        fileIndex = messages.Count;

                        // Example: 10000 messages need one file, and 10001 need two.
                        var exportTimes = (int)Math.Ceiling(fileIndex / (double)MAXCOUNTINSINGLEFILE);
                        for (var i = 0; i < exportTimes; i++)
                        {
                            var exportIndex = i + 1;
                            // Example for 25000 messages and i = 2: startIndex is 20000, and
                            // endIndex is 30000, which is cut to 25000.
                            var startIndex = i * MAXCOUNTINSINGLEFILE;
                            var endIndex = exportIndex * MAXCOUNTINSINGLEFILE;
                            endIndex = endIndex > fileIndex ? fileIndex : endIndex;
                            string fileName;

                            // A player whose messages fit one file gets a name with no number;
                            // with several files, the numbers start at 1.
                            if (exportTimes == 1)
                            {
                                fileName = GetExportFileName(param.ExportPath, player, 0);
                            }
                            else
                            {
                                fileName = GetExportFileName(param.ExportPath, player, exportIndex);
                            }

                            // The append argument is false, so the writer creates or truncates the
                            // file. ValidateFilePath has already picked a name that did not exist.
                            using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
                            {
                                for (int j = startIndex; j < endIndex; j++)
                                {
                                    _manualResetEvent.WaitOne();
                                    var message = messages[j];

                                    // A cancel inside a file leaves that file partly written,
                                    // because the using block disposes the writer on return; the
                                    // export still reports completion.
                                    if (IsCanceled)
                                    {
                                        OnCompleted(new EventArgs());
                                        return;
                                    }

                                    // The type is masked, and when the result equals DIRECTNOTE or
                                    // SHORTMESSAGE the message is written in the SMS format. A
                                    // Self sender marks it as sent by the user.
                                    if (((int)message.Type & SHORTMESSAGE_MASK) == (int)MessageType.DIRECTNOTE || ((int)message.Type & SHORTMESSAGE_MASK) == (int)MessageType.SHORTMESSAGE)
                                    {
                                        #region
                                        bool IsFrom = false;
                                        if (message.Sender.Type == PlayerType.Self)
                                        {
                                            IsFrom = true;
                                        }
                                        // SMS lines use Time.ToString(), so their date text
                                        // follows the current culture, while the other branches
                                        // use DateString.
                                        var strOutPutString = GetOutPutString(IsFrom, message.Type, message.Receiver, message.MobileNo,
                                            message.Time.ToString(), message.Sender.Name, message.Body);

                                        writer.WriteLine(strOutPutString);

                                        #endregion
                                        continue;
                                    }

                                    // The file-transfer rows (ImFile): the file's path is in
                                    // Extend, but for a failed receipt, which has the body alone.
                                    if ((MessageType.IM_FILE & message.Type) == MessageType.IM_FILE)
                                    {
                                        #region 文件
                                        // Sent and received rows are told apart only by whether
                                        // MessageBody contains "发送", and failures by "失败". Line
                                        // breaks in the written text become two spaces, so each
                                        // entry stays on one line.
                                        if (message.MessageBody.Contains("发送"))
                                        {
                                            if (message.MessageBody.Contains("失败"))
                                                writer.WriteLine(string.Format("{0}\t({1}) 说： {2}发送失败！",
                                                    message.Sender.Name, message.DateString, message.Extend.Replace(Environment.NewLine, "  ")));
                                            else
                                                writer.WriteLine(string.Format("{0}\t({1}) 说： 您发送了{2}",
                                                    message.Sender.Name, message.DateString, message.Extend.Replace(Environment.NewLine, "  ")));
                                        }
                                        else
                                        {
                                            if (message.MessageBody.Contains("失败"))
                                                writer.WriteLine(string.Format("{0}\t({1}) 说： {2}",
                       message.Sender.Name, message.DateString, message.Body.Replace(Environment.NewLine, "  ")));
                                            else
                                                writer.WriteLine(string.Format("{0}\t({1}) 说： 您接收了{2}",
                                                    message.Sender.Name, message.DateString, message.Extend.Replace(Environment.NewLine, "  ")));
                                        }
                                        #endregion

                                        continue;
                                    }

                                    //其他消息
                                    writer.WriteLine(string.Format("{0}\t({1}) 说： {2}",
                                        message.Sender.Name, message.DateString, message.MessageBody.Replace(Environment.NewLine, "  ")));
                                }
                                writer.Close();
                            }
                        }
                        // Progress for this player is raised after all of the player's files are
                        // written, and the loaded messages go along as the user state.
                        OnProgressChanged(new System.ComponentModel.ProgressChangedEventArgs((int)percent, messages));
                        count++;
                    }
                    #endregion

                    #region 导出系统消息、添加好友记录形信息四种
                    // Each selected type is loaded across all players and written to its own file
                    // set, using the same splitting and naming scheme as the players.
                    foreach (var mType in param.MessageTypes)
                    {
                        _manualResetEvent.WaitOne();

                        if (IsCanceled)
                        {
                            OnCompleted(new EventArgs());
                            return;
                        }

                        var fileIndex = 0;
                        string fileName;
                        var percent = 100.00 * count / totalNum;
                        var messages = dbManager.LoadMessages<MessageView>(mType);
                        // A type with no messages still gets an empty file named after the type.
                        if (messages == null || messages.Count == 0)
                        {
                            CreateFile(GetExportFileName(param.ExportPath, mType));
                            OnProgressChanged(new System.ComponentModel.ProgressChangedEventArgs((int)percent, messages));
                            count++;
                            continue;
                        }
                        fileIndex = messages.Count;

                        var exportTimes = (int)Math.Ceiling(fileIndex / (double)MAXCOUNTINSINGLEFILE);
                        for (var i = 0; i < exportTimes; i++)
                        {
                            var exportIndex = i + 1;
                            var startIndex = i * MAXCOUNTINSINGLEFILE;
                            var endIndex = exportIndex * MAXCOUNTINSINGLEFILE;
                            endIndex = endIndex > fileIndex ? fileIndex : endIndex;
                            if (exportTimes == 1)
                            {
                                fileName = GetExportFileName(param.ExportPath, mType);
                            }
                            else
                            {
                                fileName = GetExportFileName(param.ExportPath, mType, exportIndex);
                            }

                            using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
                            {
                                for (int j = startIndex; j < endIndex; j++)
                                {
                                    _manualResetEvent.WaitOne();
                                    if (IsCanceled)
                                    {
                                        OnCompleted(new EventArgs());
                                        return;
                                    }

                                    var message = messages[j];

                                    // File-transfer rows with no Extend write the raw MessageBody
                                    // in a "name(date):" form. Otherwise Extend is written with
                                    // its line breaks flattened.
                                    if (mType == MessageType.FILETRANSFER)
                                    {
                                        if (message.Extend == null)
                                        {
                                            writer.WriteLine(string.Format("{0}({1}):\t{2}", message.Sender.Name, message.DateString, message.MessageBody));
                                        }
                                        else
                                        {
                                            writer.WriteLine(string.Format("{0}\t({1})： {2}", message.Sender.Name, message.DateString, message.Extend.Replace(Environment.NewLine, "  ")));
                                        }
                                    }
                                    else if (mType == MessageType.INVITESMS)
                                    {
                                        writer.WriteLine(string.Format("{0}({1}):\t{2}", message.Sender.Name, message.DateString, message.MessageBody));
                                    }
                                    else if (mType == MessageType.ADDBUDDY)
                                    {
                                        var strOutPut = "";
                                        // The Self branches read Receivers[0], so only rows with
                                        // at least one receiver are formatted; rows without one
                                        // write the date and an empty text.
                                        if (message.Receivers.Count > 0)
                                        {
                                            switch (message.Type)
                                            {
                                                case MessageType.ADD_BUDDY_REQ:
                                                    if (message.Sender.Type == PlayerType.Self)
                                                    {
                                                        // A Self sender means the user made the request.
                                                        // Body is shown in full-width parentheses after the
                                                        // other party's name.
                                                        strOutPut = string.Format("请求添加“{0}（{1}）”为好友，等待对方确认", message.Receivers[0].Name, message.Body);
                                                    }
                                                    else
                                                    {
                                                        strOutPut = string.Format("“{0}（{1}）”请求添加我为好友", message.Sender.Name, message.Body);
                                                    }
                                                    break;
                                                case MessageType.ADD_BUDDY_REQ_RESULT:
                                                    if (message.Sender.Type == PlayerType.Self)
                                                    {
                                                        // The placeholders are out of argument order: {1} is
                                                        // AddBuddyResult and {2} is Body, so the result word
                                                        // follows the name in the text.
                                                        strOutPut = string.Format("“{0}（{2}）”{1}了我添加为好友的请求", message.Receivers[0].Name, message.AddBuddyResult, message.Body);
                                                    }
                                                    else
                                                    {
                                                        strOutPut = string.Format("我{1}了“{0}（{2}）”添加好友的请求", message.Sender.Name, message.AddBuddyResult, message.Body);
                                                    }
                                                    break;
                                                default:
                                                    // Any other subtype stored under ADDBUDDY falls back
                                                    // to its MessageBody.
                                                    strOutPut = message.MessageBody;
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            strOutPut = string.Empty;
                                        }
                                        writer.WriteLine(string.Format("{0}\t{1}", message.DateString, strOutPut));
                                    }
                                    else
                                    {
                                        // SYSTEM_MSG and any other type are written as the date, a
                                        // tab and the body, with line breaks left as they are.
                                        writer.WriteLine(string.Format("{0}\t{1}", message.DateString, message.MessageBody));
                                    }
                                }

                                writer.Close();
                            }
                        }
                        OnProgressChanged(new System.ComponentModel.ProgressChangedEventArgs((int)percent, messages));
                        count++;
                    }
                    #endregion

                    // The flag is cleared before the completed event on a full run; a cancelled
                    // run returns earlier with the flag still set.
                    IsCanceled = false;
                    OnCompleted(new EventArgs());
                }
                catch (Exception ex)
                {
                    // Any exception ends the whole export. Files already written stay in the
                    // export folder.
                    ClientLogger.WriteException("历史消息导出", ex);
                    OnFailed(new MessageIEErrorEventArgs(ex, "导出过程失败"));   //导出过程失败
                    return;
                }
                finally
                {
                    // This runs on every exit from the inner try, including a cancel and a failed
                    // open. Errors here are swallowed so they do not replace the outcome already
                    // reported.
                    try
                    {
                        if (dbManager != null)
                            dbManager.Close();

                        // This rebuilds the same temporary path used at the start of the export.
                        if (File.Exists(Path.Combine(Zenmevio.Client.Resource.ZenmevioPathInfo.ApplicationDataDir, string.Format(@"temp\historydb.tmp"))))
                        {
                            File.Delete(Path.Combine(Zenmevio.Client.Resource.ZenmevioPathInfo.ApplicationDataDir, "temp\\historydb.tmp"));
                        }
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
            }
            #endregion
        }

        /// <summary>
        /// 创建文件
        /// </summary>
        /// <param name="path"></param>
        private void CreateFile(string path)
        {
            // Creates or truncates an empty file. Any error is ignored, so an item that could not
            // be created does not stop the export.
            try
            {
                FileStream stream = File.Create(path);
                stream.Close();
                stream.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        /// <param name="dirPath"></param>
        /// <param name="messageType"></param>
        /// <returns></returns>
        private string GetExportFileName(string dirPath, MessageType messageType)
        {
            // Example: FILETRANSFER gives "文件传输记录.txt" in dirPath, or "文件传输记录(1).txt" when that
            // file already exists.
            var fileName = string.Format("{0}.txt", GetMessageTypeName(messageType));
            var filePath = Path.Combine(dirPath, fileName);
            return ValidateFilePath(filePath, 0);
        }

        /// <summary>
        /// 获取多条消息文件名
        /// </summary>
        /// <param name="dirPath"></param>
        /// <param name="messageType"></param>
        /// <param name="fileIndex"></param>
        /// <returns></returns>
        private string GetExportFileName(string dirPath, MessageType messageType, int fileIndex)
        {
            // The format "###000" pads to at least three digits: 1 gives "001", 12 gives "012" and
            // 1234 gives "1234".
            var fileName = string.Format("{0}_{1}.txt", GetMessageTypeName(messageType), fileIndex.ToString("###000"));
            var filePath = Path.Combine(dirPath, fileName);
            return ValidateFilePath(filePath, 0);
        }

        /// <summary>
        /// 获取单条消息文件名
        /// </summary>
        /// <param name="dirPath"></param>
        /// <param name="player"></param>
        /// <param name="fileIndex"></param>
        /// <returns></returns>
        private string GetExportFileName(string dirPath, Player player, int fileIndex)
        {
            // The name starts as player.Name and is replaced by the contact's DisplayName when the
            // player is a known contact. Invalid file-name characters are then stripped and the
            // result is cut to ten characters. account only decides whether the InternalID
            // fallback is used. A name containing ':' is reduced to the text between its first and
            // second colons, so "a:b:c" becomes "b". The current user's own history uses a fixed
            // file name.
            var account = "";
            var name = "";
            string fileName;
            //获取用户名
            IicUri uri = new IicUri(player.InternalID);
            // account is set from the URI only for USER URIs, and contacts override it.
            if (uri.Belongs(IicUriType.USER))
            {
                account = uri.Id;
            }
            name = player.Name ?? string.Empty;
            var contact = CurrentUser.ContactList.FindContactByInternalID(player.InternalID);
            if (null != contact)
            {
                account = contact.Uri.Sid.ToString();
                name = contact.DisplayName;
            }

            // Invalid characters are removed one at a time until none are left, so "a/b?c" becomes
            // "abc".
            while (0 <= name.IndexOfAny(Path.GetInvalidFileNameChars()))
            {
                var index = name.IndexOfAny(Path.GetInvalidFileNameChars());
                name = name.Remove(index, 1);
            }
            // Names that share their first ten characters produce the same file name;
            // ValidateFilePath then adds "(1)", "(2)" and so on.
            if (name.Length > 10)
                name = name.Substring(0, 10);

            // The fallback uses the raw InternalID, and only the colon split below applies to it.
            if (string.IsNullOrEmpty(account) && string.IsNullOrEmpty(name))
            {
                name = player.InternalID;
            }

            if (name.Contains(":"))
            {
                name = name.Split(':')[1];
            }
            // fileIndex 0 means the single-file case, which has no number suffix.
            if (0 == fileIndex)
            {
                if (player.InternalID == CurrentUser.InternalId)
                    fileName = "给自己发短信记录.txt";
                else
                    fileName = string.Format("{0}.txt", name);
            }
            else
            {
                if (player.InternalID == CurrentUser.InternalId)
                    fileName = string.Format("给自己发短信记录_{0}.txt", fileIndex.ToString("###000"));
                else
                    fileName = string.Format("{0}_{1}.txt", name, fileIndex.ToString("###000"));
            }

            var filePath = Path.Combine(dirPath, fileName);
            return ValidateFilePath(filePath, 0);
        }

        /// <summary>
        /// 检验路径是否合法
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="reIndex"></param>
        /// <returns></returns>
        private string ValidateFilePath(string filePath, int reIndex)
        {
            // Works by recursion, always from the original filePath. It tries the name itself,
            // then name(1).ext, name(2).ext and so on, and returns the first one with no existing
            // file. Example: if "张三.txt" and "张三(1).txt" exist, the result is "张三(2).txt". Only
            // files are checked, not folders of the same name.
            string realPath;
            if (0 == reIndex)
                realPath = filePath;
            else
                realPath = Path.Combine(Path.GetDirectoryName(filePath),
                    string.Format("{0}({1}){2}", Path.GetFileNameWithoutExtension(filePath), reIndex, Path.GetExtension(filePath)));

            if (File.Exists(realPath))
                realPath = ValidateFilePath(filePath, ++reIndex);

            return realPath;

        }

        /// <summary>
        /// 获取消息类型名字
        /// </summary>
        /// <param name="messageType"></param>
        /// <returns></returns>
        private string GetMessageTypeName(MessageType messageType)
        {
            // The four fixed export types get readable names; any other type uses its enum
            // ToString text.
            switch (messageType)
            {
                case MessageType.FILETRANSFER:
                    return "文件传输记录";

                case MessageType.ADDBUDDY:
                    return "添加好友记录";

                case MessageType.INVITESMS:
                    return "邀请加入群记录";

                case MessageType.SYSTEM_MSG:
                    return "系统消息";
                default:
                    return messageType.ToString();
            }
        }
        #endregion
    }
}
