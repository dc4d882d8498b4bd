/*
 * Base options control that returns itself as its Control, raises ModifiedChanged through
 * FuncDispatcher when Modified changes, and gives lifecycle methods that succeed by default.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc
{
    public class OptionsControlBase : UserControl, IOptionsControl
    {
        private bool _modified = false;
        public Control Control { get { return this; } }
        public bool Modified
        {
            get { return _modified; }
            protected set
            {
                // Setting the value it already holds raises no event.
                if (_modified == value) return;
                _modified = value;
                FuncDispatcher.OnEventHandler(this, ModifiedChanged, EventArgs.Empty);
            }
        }

        public event EventHandler ModifiedChanged;

        public virtual bool UpdateData(bool update) { return true; }
        public virtual bool CheckUserInput() { return true; }
        public virtual bool ControlLoad() { return true; }
        public virtual bool ControlUnload()
        {
            // Detaches all subscribers, so later Modified changes notify no one.
            ModifiedChanged = null;
            return true;
        }

        /// <summary>
        /// List items must expose Name for display and Value as the selected value.
        /// </summary>
        protected static void InnerSetListControlDataSource(ListControl ctrl, IList list)
        {
            ctrl.DataSource = list;
            ctrl.DisplayMember = "Name";
            ctrl.ValueMember = "Value";
        }
    }
}
