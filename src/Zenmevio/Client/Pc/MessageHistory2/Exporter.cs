/*
 * Holds the parameters for message-history export and import jobs, and two abstract bases, Export
 * and Import, that hold the owning user, a cancel flag and three events. Subclasses do the work in
 * Execute and report through the protected On methods, which pass each handler to FuncDispatcher
 * to run on the UI thread. The base OnCompleted first reports 100 percent progress and then raises
 * Completed. Suspend, Resume and Cancel do nothing unless a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using WelreTia;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// 导出参数
    /// </summary>
    public class ExportParameter
    {
        /// <summary>
        /// 导出的类型
        /// </summary>
        public ExportType Type;

        public ExportContext Context;

        #region Single
        public String ExportPath;

        /// <summary>
        /// 是否单一导出
        /// </summary>
        public bool Single;

        #endregion

        /// <summary>
        /// 导出的人
        /// 在单一导出的时候，这个就是导出用户
        /// 在批量导出的时候，这个就是导出用户列表
        /// </summary>
        public IList<Player> Players = new List<Player>();

        /// <summary>
        /// 聊天类型
        /// </summary>
        public IList<MessageType> MessageTypes = new List<MessageType>();
    }

    /// <summary>
    /// 导入参数
    /// </summary>
    public class ImportParameter
    {
        public String ImportPath;
    }

    /// <summary>
    /// 导出类来管理导出与备份
    /// </summary>
    abstract class Export
    {
        protected virtual void OnProgressChanged(System.ComponentModel.ProgressChangedEventArgs e)
        {
            // With no subscribers nothing is dispatched, so raising progress before anyone listens
            // is harmless.
            if (ProgressChanged != null)
                FuncDispatcher.InvokeEventHandlerInUiThread(this, ProgressChanged, e);
        }

        protected virtual void OnCompleted(EventArgs e)
        {

            // Progress is forced to 100 with the text 结束 before Completed is raised, so a progress
            // display ends full even if the last reported value was lower.
            OnProgressChanged(new System.ComponentModel.ProgressChangedEventArgs(100, "结束"));
            if (Completed != null)
                FuncDispatcher.InvokeEventHandlerInUiThread(this, Completed, e);
        }

        protected virtual void OnFailed(MessageIEErrorEventArgs e)
        {
            if (Failed != null)
                FuncDispatcher.InvokeEventHandlerInUiThread(this, Failed, e);
        }


        //进度
        public event EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChanged;

        public event EventHandler Completed;

        public event EventHandler<MessageIEErrorEventArgs> Failed;

        /// <summary>
        /// Nothing in the base class reads this flag; setting IsCanceled does not call Cancel, and
        /// the base Cancel does not set it.
        /// </summary>
        private bool _isCanceled;

        private User _currentUser;

        public bool IsCanceled
        {
            get { return _isCanceled; }
            set { _isCanceled = value; }
        }

        public User CurrentUser
        {
            get { return _currentUser; }
        }

        /// <summary>
        /// The owner is stored once and CurrentUser has no setter, so a job keeps the same user for
        /// its whole life.
        /// </summary>
        internal Export(User owner)
        {
            _currentUser = owner;
        }

        /// <summary>
        /// C# lets only the declaring class invoke these events, so an override of Execute must go
        /// through OnProgressChanged, OnCompleted and OnFailed to notify listeners.
        /// </summary>
        public abstract void Execute(ExportParameter exportParam);

        public virtual void Suspend()
        {
        }

        public virtual void Resume()
        {
        }

        public virtual void Cancel()
        {
        }
    }

    /// <summary>
    /// 导入类
    /// </summary>
    abstract class Import
    {
        protected virtual void OnProgressChanged(System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (ProgressChanged != null)
                FuncDispatcher.InvokeEventHandlerInUiThread(this, ProgressChanged, e);
        }

        protected virtual void OnCompleted(EventArgs e)
        {
            // Import raises its final 100 percent progress before Completed, in the same order as
            // Export.
            OnProgressChanged(new System.ComponentModel.ProgressChangedEventArgs(100, "结束"));

            if (Completed != null)
                FuncDispatcher.InvokeEventHandlerInUiThread(this, Completed, e);
        }

        protected virtual void OnFailed(MessageIEErrorEventArgs e)
        {
            if (Failed != null)
                FuncDispatcher.InvokeEventHandlerInUiThread(this, Failed, e);
        }

        //进度
        public event EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChanged;

        public event EventHandler Completed;

        public event EventHandler<MessageIEErrorEventArgs> Failed;

        private bool _isCanceled;

        private User _currentUser;

        public bool IsCanceled
        {
            get { return _isCanceled; }
            set { _isCanceled = value; }
        }

        public User CurrentUser
        {
            get { return _currentUser; }
        }

        internal Import(User owner)
        {
            _currentUser = owner;
        }

        /// <summary>
        /// Import has its own copies of the flag, user and events, so an Import is not an Export
        /// and the two cannot be handled through one base type.
        /// </summary>
        public abstract void Execute(ImportParameter importParam);

        public virtual void Suspend()
        {
        }

        public virtual void Resume()
        {
        }

        public virtual void Cancel()
        {
        }
    }
}
