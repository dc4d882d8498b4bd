/*
 * Provides a base user control for profile panels. It returns itself as the hosted control and
 * tracks a modified flag. When that flag actually changes, it raises ModifiedChanged through
 * FuncDispatcher. Its load, unload, data-update and input-check hooks all return true unless a
 * subclass overrides them. Subclasses mark edits by setting Modified.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc.UIContactList
{
    public class ProfileControlBase : System.Windows.Forms.UserControl, IProfileControl
    {

        private bool _modified;
        public System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }

        public bool Modified
        {
            get
            {
                return this._modified;
            }
            protected set
            {
                // Returning early on an unchanged value means setting the same state twice raises
                // no event.
                if (this._modified == value)
                    return;
                this._modified = value;
                // Raised after the field is stored, so listeners reading Modified see the new
                // value.
                FuncDispatcher.OnEventHandler(this, ModifiedChangedHandler, EventArgs.Empty);
            }
        }

        private EventHandler ModifiedChangedHandler;
        public event EventHandler ModifiedChanged
        {
            add
            {
                ModifiedChangedHandler += value;
            }
            remove
            {
                ModifiedChangedHandler -= value;
            }
        }

        /// <summary>
        /// By default this succeeds for any update argument and does no work.
        /// </summary>
        public virtual bool UpdateData(bool update)
        {
            return true;
        }

        public virtual bool CheckUserInput()
        {
            return true;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ProfileControlBase
            // 
            this.Name = "ProfileControlBase";
            this.Size = new System.Drawing.Size(266, 316);
            this.ResumeLayout(false);
        }

        protected virtual void HandleUiChanged()
        {
        }

        protected virtual void UIData_Changed(object sender, EventArgs e)
        {
        }

        public virtual bool ControlLoad()
        {
            return true;
        }

        public virtual bool ControlUnload()
        {
            return true;
        }
    }
}
