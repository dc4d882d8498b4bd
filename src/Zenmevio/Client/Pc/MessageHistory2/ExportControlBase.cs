/*
 * Defines the shared contract for every page of the export wizard. The host reads the page's
 * virtual properties to enable its buttons and to pick the next or previous stage. When Next is
 * clicked, the host calls GetValidData and then MoveToNextStage. Pages report back through two
 * events: OnMoveNext asks the host to advance, and OnTipMessageChanged carries text set through
 * TipMessage. The defaults describe a blank page that can be cancelled and whose Next click does
 * nothing, because GetValidData returns false.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using WelreTia;
namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// Mod:所有Export界面的基类
    /// </summary>
    public class ExportControlBase : UserControl
    {
        private EventHandler<HttpAppEventArgs> mOnMoveNext;
        private EventHandler<TipMessageEventArgs> mOnTipMessageChanged;
        /// <summary>
        /// The wizard that owns this page; it is set only by the host constructor, so it stays null
        /// when the parameterless constructor is used on its own.
        /// </summary>
        protected ExportWizard _host;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Mod:移到下一个阶段触发事件
        /// </summary>
        public event EventHandler<HttpAppEventArgs> OnMoveNext
        {
            // The wizard subscribes after placing the page on its panel and unsubscribes before
            // replacing it or closing. Each page therefore carries one wizard handler while it is
            // shown.
            add
            {
                lock (this)
                {
                    mOnMoveNext += value;
                }
            }
            remove
            {
                lock (this)
                {
                    mOnMoveNext -= value;
                }
            }
        }

        /// <summary>
        /// Mod:提示信息改变触发事件
        /// </summary>
        public event EventHandler<TipMessageEventArgs> OnTipMessageChanged
        {
            add
            {
                lock (this)
                {
                    mOnTipMessageChanged += value;
                }
            }
            remove
            {
                lock (this)
                {
                    mOnTipMessageChanged -= value;
                }
            }
        }

        /// <summary>
        /// Both default to the type-selection stage, so a page that overrides neither LastStage nor
        /// NextStage sends Previous back to the first page.
        /// </summary>
        protected IEStage _lastStage = IEStage.ExportSelectType;
        protected IEStage _nextStage = IEStage.ExportSelectType;
        /// <summary>
        /// Non-empty by default, which makes the wizard ask for confirmation when it closes. A page
        /// that sets this to an empty string lets the wizard close without the prompt.
        /// </summary>
        protected String _cancelMessage = "正在导出历史记录，您确定要取消吗？\r\n\r\n点击“确定”退出导出历史记录向导。";

        protected String _tipMessage = string.Empty;

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public ExportControlBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ExportControlBase(ExportWizard host)
            : this()
        {
            _host = host;
        }
        #endregion
        #region Activities
        /// <summary>
        /// Mod:是否能被取消
        /// </summary>
        public virtual bool CanCancel
        {
            get
            {
                // The wizard's Cancel button closes the dialog only while this is true. When it is
                // false, the host also maps the Escape key to Next instead.
                return true;
            }
        }
        /// <summary>
        /// Mod:取消提示信息
        /// </summary>
        public virtual String CancelConfirmMsg
        {
            get { return this._cancelMessage; }
            set { this._cancelMessage = value; }
        }
        /// <summary>
        /// 是否能被移到下一步
        /// </summary>
        public virtual bool CanMoveNext
        {
            get
            {
                return true;
            }
        }

        public virtual bool CanMovePrivious
        {
            get
            {
                return true;
            }
        }

        public string TipMessage
        {
            get { return this._tipMessage; }
            protected set
            {
                // The event is raised before the field is written, so a handler that reads
                // TipMessage during the call still sees the previous text.
                if (mOnTipMessageChanged != null)
                {
                    this.mOnTipMessageChanged.Invoke(this, new TipMessageEventArgs(value));///抛出提示信息
                }
                this._tipMessage = value;
            }
        }

        /// <summary>
        /// Mod:错误消息内容
        /// </summary>
        public virtual String ErrorMsg
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Mod:获取上阶段
        /// </summary>
        public virtual IEStage LastStage
        {
            get { return this._lastStage; }
        }

        /// <summary>
        /// Mod:获取下个阶段
        /// </summary>
        public virtual IEStage NextStage
        {
            get { return this._nextStage; }
        }
        /// <summary>
        /// Mod:获取下一步按钮文字
        /// </summary>
        public virtual string NextStepText
        {
            get
            {
                return "下一步(&N)";
            }
        }
        /// <summary>
        /// Mod:是否有效
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                // The base page never reports itself valid; pages that need validation override
                // this.
                return false;
            }
        }

        /// <summary>
        /// Mod:移到下个阶段
        /// </summary>
        public virtual void MoveToNextStage()
        {

        }
        /// <summary>
        /// Mod:取消事件句柄
        /// </summary>
        public virtual void DetachEventHandler()
        {
        }

        /// <summary>
        /// Mod:有效性验证，收集页面数据
        /// </summary>
        public virtual bool GetValidData()
        {
            // Returning false makes the wizard ignore a Next click on a page that does not
            // override this, because MoveToNextStage is called only after a true result.
            return false;
        }

        /// <summary>
        /// Mod:暂停
        /// </summary>
        public virtual void Suspend()
        {

        }

        /// <summary>
        /// Mod:恢复
        /// </summary>
        public virtual void Resume()
        {

        }

        /// <summary>
        /// Mod:取消
        /// </summary>
        public virtual void Cancel()
        {

        }

        /// <summary>
        /// Mod:执行移到下个阶段事件
        /// </summary>
        protected void FireMoveNextEvent(Object sender, HttpAppEventArgs e)
        {
            // Calls the host's handler directly. The wizard then checks the event's ErrorMessage
            // and either loads the next stage or shows the error.
            mOnMoveNext(sender, e);
        }
        #endregion

        #region Virtual methods

        /// <summary>
        /// Mod:Disable所有控件
        /// </summary>
        protected virtual void DisableAllControls()
        {
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Mod:重写方法 释放资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region IS Code
        /// <summary>
        /// Mod:控件初始化
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
