/*
 * Base for the pages of an import wizard: each page is a user control that a host ImportWizard
 * queries through virtual properties (whether Next, Back and Cancel are allowed, button text, next
 * stage) and drives through virtual methods (validate, move on, suspend, resume, cancel).
 * Subclasses override only what their step needs; the defaults allow every move but report no
 * valid data. Pages talk back through OnMoveNext, raised by FireMoveNextEvent, and
 * OnTipMessageChanged, raised whenever a subclass assigns TipMessage.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    public class ImportControlBase : UserControl
    {
        private EventHandler<WelreTia.HttpAppEventArgs> moveNextHandler;

        private EventHandler<TipMessageEventArgs> tipMessageChangedHandler;

        private IContainer components;

        public event EventHandler<WelreTia.HttpAppEventArgs> OnMoveNext
        {
            // Synchronized accessors lock on this instance, so concurrent subscribe and
            // unsubscribe calls cannot lose a handler while the delegate is combined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                moveNextHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                moveNextHandler -= value;
            }
        }

        public event EventHandler<TipMessageEventArgs> OnTipMessageChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                tipMessageChangedHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                tipMessageChangedHandler -= value;
            }
        }
        protected ImportWizard _host;
        /// <summary>
        /// Both stages start at ExportSelectType; the subclasses shown override the NextStage
        /// getter rather than writing these fields.
        /// </summary>
        protected IEStage _lastStage = IEStage.ExportSelectType;
        protected IEStage _nextStage = IEStage.ExportSelectType;
        /// <summary>
        /// Default cancel confirmation text; subclasses may replace it through CancelConfirmMsg,
        /// and ImportSelect empties it once its import has ended.
        /// </summary>
        protected string _cancelMessage = "正在导入历史记录，您确定要取消吗？\r\n\r\n点击“确定”退出导入历史记录向导。";

        protected string _tipMessage = string.Empty;
        public ImportControlBase()
        {
            InitializeComponent();
        }

        public ImportControlBase(ImportWizard host)
            : this()
        {
            _host = host;
        }

        public virtual bool CanCancel
        {
            get { return true; }
        }

        public virtual string CancelConfirmMsg
        {
            get { return _cancelMessage; }
            set { _cancelMessage = value; }
        }

        public virtual bool CanMoveNext
        {
            get { return true; }
        }

        public virtual bool CanMovePrivious
        {
            get { return true; }
        }

        public string TipMessage
        {
            get { return _tipMessage; }
            protected set
            {
                // The event is raised before the field is stored, so a handler that reads
                // TipMessage during the event still sees the old text; the new text comes in the
                // event args.
                if (tipMessageChangedHandler != null)
                {
                    tipMessageChangedHandler(this, new TipMessageEventArgs(value));
                }

                _tipMessage = value;
            }
        }


        public virtual string ErrorMsg
        {
            get { return string.Empty; }
        }

        public virtual IEStage LastStage
        {
            get { return _lastStage; }
        }

        public virtual IEStage NextStage
        {
            get { return _nextStage; }
        }

        public virtual string NextStepText
        {
            get { return "下一步(&N)"; }
        }

        public virtual bool IsValid
        {
            get { return false; }
        }

        public virtual Button AcceptButton { get { return null; } }

        public virtual void MoveToNextStage()
        {

        }

        public virtual void DetachEventHandler()
        {

        }

        /// <summary>
        /// The default reports no valid data; an override checks its inputs and copies them into
        /// the host's shared state before returning true.
        /// </summary>
        public virtual bool GetValidData()
        {
            return false;
        }

        public virtual void Suspend()
        {

        }

        public virtual void Resume()
        {

        }

        public virtual void Cancel()
        {

        }

        protected void FireMoveNextEvent(object sender, WelreTia.HttpAppEventArgs e)
        {
            // Sender and args are passed through unchanged to every OnMoveNext subscriber.
            this.moveNextHandler(sender, e);
        }

        protected virtual void DisableAllControls()
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
