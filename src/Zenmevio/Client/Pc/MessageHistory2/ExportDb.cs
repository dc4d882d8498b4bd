/*
 * Exports message history as a database file. The user's local history database is copied to the
 * chosen path. Unless the whole history is wanted, the copy is then opened with DbManager, and
 * DeleteMessage is called on it first with the chosen players and then with the chosen message
 * types. Execute creates the pause event, clears the cancel flag and queues DoExecute on the
 * thread pool, so Execute must run before Suspend or Resume use that event. The worker blocks on
 * the event between steps and checks IsCanceled after each wait; a cancel ends with OnCompleted,
 * and errors end with OnFailed.
 */
using System;
using WelreTia;
using System.Threading;
using System.IO;
using Zenmevio.Utils;
using Zenmevio.Client.Resource;
using System.Windows.Forms;
using Zenmevio.Client.Utils;
using WelreTia.DataBase;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// 把历史消息导出到数据库文件
    /// </summary>
    class ExportDb : Export
    {
        /// <summary>
        /// Pause gate for the worker: when signaled the worker runs, and when reset the worker
        /// blocks at its next WaitOne.
        /// </summary>
        private ManualResetEvent _manualResetEvent;

        #region 构造函数
        public ExportDb(User owner)
            : base(owner)
        {
        }
        #endregion

        /// <summary>
        /// 将指定范围的消息导出到数据库文件
        /// </summary>
        /// <param name="exportParam">导出参数</param>
        public override void Execute(ExportParameter exportParam)
        {
            // A new event is created signaled for each run, so a pause left over from an earlier
            // export does not hold up the new one.
            _manualResetEvent = new ManualResetEvent(true);
            IsCanceled = false;
            // DoExecute runs on a pool thread, so Execute returns at once and results arrive only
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
            // This only raises the flag. The worker reads it after a WaitOne, so a suspended
            // export sees the cancel only after Resume.
            IsCanceled = true;
        }

        #region 导出实现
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
            // With Context All the whole database is copied, so empty lists are fine; otherwise
            // one non-empty list is enough to go on.
            if (param.Context != ExportContext.All && param.Players.Count <= 0 && param.MessageTypes.Count <= 0)
            {
                OnFailed(new MessageIEErrorEventArgs(null, "没有可导出的内容。"));
                return;
            }

            #region 验证导出路径
            try
            {
                FilePathHelper.MakeSureFilePathExists(param.ExportPath);
            }
            catch (Exception exception)
            {
                ClientLogger.WriteGeneral("历史消息导出", exception.StackTrace);
                OnFailed(new MessageIEErrorEventArgs(exception, "选择的路径无效。"));
                return;
            }
            #endregion

            if (string.IsNullOrEmpty(CurrentUser.HistoryManager.DataSourceString)
                || !File.Exists(CurrentUser.HistoryManager.DataSourceString))
            {
                OnFailed(new MessageIEErrorEventArgs(null, "本地不存在数据库文件。"));
                return;

            }

            #region 开始导出
            DbManager dbManager = null;
            try
            {
                // First pause point; a cancel here completes before any file is written.
                _manualResetEvent.WaitOne();
                if (IsCanceled)
                {
                    OnCompleted(new EventArgs());
                    return;
                }

                // Overwrite is on, so an existing file at the export path is replaced.
                File.Copy(CurrentUser.HistoryManager.DataSourceString, param.ExportPath, true);
                if (param.Context == ExportContext.All)
                {
                    OnCompleted(new EventArgs());
                    return;
                }

                // The copy is opened with the source database's password, as File.Copy leaves its
                // bytes unchanged.
                dbManager = new DbManager(CurrentUser);
                // The selected players and message types are deleted from the copy. If the copy
                // fails to open, the copy is removed and failure is reported.
                if (dbManager.Open(param.ExportPath, CurrentUser.HistoryManager.Password))
                {
                    dbManager.DeleteMessage(param.Players);
                    // A cancel here returns with the player step already applied to the copy that
                    // stays at the export path.
                    _manualResetEvent.WaitOne();
                    if (IsCanceled)
                    {
                        OnCompleted(new EventArgs());
                        return;
                    }

                    dbManager.DeleteMessage(param.MessageTypes);
                }
                else
                {
                    dbManager.Close();
                    File.Delete(param.ExportPath);
                    OnFailed(new MessageIEErrorEventArgs(null, "导出过程失败。"));
                    return;
                }

                if (dbManager != null)
                    dbManager.Close();
                // A pause set during the last step holds back the completed event until Resume.
                _manualResetEvent.WaitOne();

                OnCompleted(new EventArgs());
            }
            catch (Exception exception)
            {
                // dbManager is still null when the failure came from File.Copy or an earlier step.
                if (dbManager != null)
                    dbManager.Close();
                ClientLogger.WriteException("历史消息导出", exception);
                OnFailed(new MessageIEErrorEventArgs(exception, "导出过程失败。"));
            }
            #endregion
        }
        #endregion
    }
}
