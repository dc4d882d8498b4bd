/*
 * Serves as the base user control for pages of a provisioning wizard: the wizard reads each page's
 * virtual properties to decide navigation, and pages override them. The base defaults allow
 * cancel, next and previous, but report the page as never valid. Pages signal the wizard through
 * FireMoveNextEvent and the TipMessage setter, each of which raises an event to subscribers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using WelreTia;

namespace Zenmevio.Client.Pc.Provsion2
{
    public class ProvsionControlBase : UserControl
    {
        /// <summary>
        /// Default stage reported by NextStage unless a subclass assigns another one.
        /// </summary>
        protected ProvsionStage _nextStage = ProvsionStage.SelectNext;
        /// <summary>
        /// Default confirmation text returned by CancelConfirmMsg until it is set.
        /// </summary>
        protected string _cancelMessage = "您确定要退出向导吗？";
        protected string _tipMessage = string.Empty;

        /// <summary>
        /// Explicit backing delegate, so this class can invoke the handlers attached through
        /// OnMoveNext.
        /// </summary>
        private EventHandler<HttpAppEventArgs> OnMoveNextEvent;
        public event EventHandler<HttpAppEventArgs> OnMoveNext
        {
            add { OnMoveNextEvent += value; }
            remove { OnMoveNextEvent -= value; }
        }

        private EventHandler<TipMessageEventArgs> OnTipMessageChangedEvent;
        public event EventHandler<TipMessageEventArgs> OnTipMessageChanged
        {
            add { OnTipMessageChangedEvent += value; }
            remove { OnTipMessageChangedEvent -= value; }
        }

        protected ProvisionWizard _host;
        /// <summary>
        /// The host wizard, under the name the pages use.
        /// </summary>
        protected ProvisionWizard Wizard
        {
            get { return _host; }
        }
        private IContainer components = null;

        public ProvsionControlBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so designer setup runs first; without a host,
        /// Wizard returns null.
        /// </summary>
        public ProvsionControlBase(ProvisionWizard host)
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

        public virtual bool CanShowNext
        {
            get { return true; }
        }

        public string TipMessage
        {
            get { return _tipMessage; }
            protected set
            {
                if (OnTipMessageChangedEvent != null)
                {
                    // Subscribers are notified before the field is updated, so reading TipMessage
                    // inside a handler still gives the old text; the new one is in the event args.
                    OnTipMessageChangedEvent(this, new TipMessageEventArgs(value));
                }
                _tipMessage = value;
            }
        }

        public virtual string ErrorMsg
        {
            get { return string.Empty; }
        }

        public virtual ProvsionStage NextStage
        {
            get { return _nextStage; }
        }

        public virtual string NextStepText
        {
            get { return "下一步(&N)"; }
        }

        public virtual bool IsValid
        {
            // With IsValid and GetValidData both false by default, a page only counts as valid if
            // it overrides them.
            get { return false; }
        }

        public virtual void MoveToNextStage()
        {
        }

        public virtual void DetachEventHandler()
        {
        }

        public virtual bool GetValidData()
        {
            return false;
        }

        protected void FireMoveNextEvent(object sender, HttpAppEventArgs e)
        {
            OnMoveNextEvent(sender, e);
        }

        #region 禁用和启用该控件UI控件组的导航部分
        /// <summary>
        /// Empty hooks that subclasses override to lock and restore their navigation controls.
        /// </summary>
        protected virtual void DisableAllControls() { }

        protected virtual void RestoreAllControlsStatus() { }
        #endregion

        #region 关闭和退出向导
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only on explicit disposal, not from a finalizer.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion

    }
}
