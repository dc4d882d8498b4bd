/*
 * Imports history messages from a database file on a thread-pool worker and reports progress,
 * completion or failure through the base class's events. Execute creates a signaled pause event,
 * clears the cancel flag and queues DoExecute. Suspend and Resume reset and set that event, and
 * the per-message loop waits on it. Cancel raises the flag and sets the event. DoExecute validates
 * the path, opens the file with one key and then another, loads the messages and saves each one
 * through the owner's history manager.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Threading;
using System.Collections.Generic;
using System.IO;

using WelreTia;
using WelreTia.DataBase;
using Zenmevio.Client.Utils;

#endregion

namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// 从数据库导入
    /// </summary>
    class ImportDb : Import
    {
        /// <summary>
        /// 导致线程挂起或继续的请求信号
        /// </summary>
        private ManualResetEvent _manualResetEvent;

        /// <summary>
        /// 导入数据库
        /// </summary>
        /// <param name="owner">当前Owner</param>
        public ImportDb(User owner) : base(owner)
        {
        }

        /// <summary>
        /// 执行导入历史消息
        /// </summary>
        /// <param name="importParam">导入参数</param>
        public override void Execute(ImportParameter importParam)
        {
            // The event starts signaled so the worker runs without pausing, and each Execute gets
            // a new event.
            _manualResetEvent = new ManualResetEvent(true);
            IsCanceled = false;
            ThreadPool.QueueUserWorkItem(new WaitCallback(DoExecute), importParam);
        }

        /// <summary>
        /// 挂起
        /// </summary>
        public override void Suspend()
        {
            _manualResetEvent.Reset();
        }

        /// <summary>
        /// 继续
        /// </summary>
        public override void Resume()
        {
            _manualResetEvent.Set();
        }

        /// <summary>
        /// 取消
        /// </summary>
        public override void Cancel()
        {
            IsCanceled = true;
            // The null check lets Cancel run before any Execute. Setting the event wakes a
            // suspended worker so it reaches the IsCanceled check and ends instead of staying
            // blocked.
            if (_manualResetEvent != null)
            {
                _manualResetEvent.Set();
            }
        }

        #region Inner Method

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="obj">ImportParameter</param>
        private void DoExecute(object obj)
        {
            ImportParameter importParam = obj as ImportParameter;
            if (importParam == null)
            {
                // The work runs on a pool thread, so bad input is reported through OnFailed rather
                // than thrown to the caller.
                OnFailed(new MessageIEErrorEventArgs(null, "参数有误。"));
                return;
            }
            if (string.IsNullOrEmpty(importParam.ImportPath))
            {
                OnFailed(new MessageIEErrorEventArgs(null, "导入路径为空。"));
                return;
            }
            if (!File.Exists(importParam.ImportPath))
            {
                OnFailed(new MessageIEErrorEventArgs(null, "导入文件不存在。"));
                return;
            }
            DbManager db = null;
            List<Player> list = new List<Player>();
            try
            {
                bool checkDb = false;
                db = new DbManager(CurrentUser);
                // Cancellation is checked between stages and is reported as completion, not
                // failure.
                if (IsCanceled)
                {
                    OnCompleted(new EventArgs());
                    return;
                }
                OnProgressChanged(new ProgressChangedEventArgs(40, "Check"));
                try
                {
                    // The first attempt uses the owner's InternalId. Any exception closes the
                    // database and leaves checkDb false, so the Sid attempt below runs.
                    db.Open(importParam.ImportPath, CurrentUser.InternalId);
                    checkDb = db.CheckDB();
                }
                catch
                {
                    db.Close();
                }
                if (IsCanceled)
                {
                    OnCompleted(new EventArgs());
                    return;
                }
                OnProgressChanged(new ProgressChangedEventArgs(60, "Check"));
                if (!checkDb)
                {
                    try
                    {
                        // The second attempt uses the Sid's string form and logs only the stack
                        // trace if it throws.
                        db.Open(importParam.ImportPath, CurrentUser.Sid.ToString());
                        checkDb = db.CheckDB();
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteGeneral("历史消息导入", ex.StackTrace);//开发者用
                    }
                }
                OnProgressChanged(new ProgressChangedEventArgs(100, "Check"));
                if (!checkDb)
                {
                    // This is reached when neither key yields a database that passes CheckDB.
                    OnFailed(new MessageIEErrorEventArgs(new Exception("导入失败"), "数据库文件读取失败。"));
                    return;
                }
                IList<MessageView> messages = db.LoadMessages<MessageView>();
                for (int i = 0; i < messages.Count; i++)
                {
                    // Blocks here while the import is suspended and continues once Resume or
                    // Cancel sets the event.
                    _manualResetEvent.WaitOne();
                    if (IsCanceled)
                    {
                        OnCompleted(new EventArgs());
                        return;
                    }
                    // Integer percentage from the index before saving. With 3 messages it reports
                    // 0, 33 and 66, so 100 is never sent from this loop.
                    OnProgressChanged(new ProgressChangedEventArgs(100 * i / messages.Count, "Import"));
                    // The same list is passed by reference to every save call, so its contents
                    // carry over from one message to the next.
                    CurrentUser.HistoryManager.SaveHistoryMessage(messages[i], ref list);
                }
                IsCanceled = false;
                OnCompleted(new EventArgs());
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("历史消息导入", ex);//开发者用
                OnFailed(new MessageIEErrorEventArgs(ex, "导入过程失败。"));
            }
            finally
            {
                // This runs on every exit path, including early returns for cancellation, so the
                // database is closed each time.
                if (db != null)
                {
                    db.Close();
                }
                list.Clear();
                list = null;
            }
        }

        #endregion
    }
}
