using System;
using System.Reflection;
using System.Windows.Forms;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Supplies the group settings dialog (GroupOptionFrom) with its one category of pages, in the
    /// order of GroupOption: basic info, then extended info. The dialog hands each page its group
    /// before it fills it.
    /// </summary>
    public class GroupOptionsManager : IOptionsManager
    {
        private readonly IFrameworkWindow _frameworkWnd;

        public GroupOptionsManager(IFrameworkWindow frameworkWnd)
        {
            _frameworkWnd = frameworkWnd;
        }

        /// <summary>
        /// Built anew on every read, so every dialog gets page controls of its own.
        /// </summary>
        public OptionsCategory[] Categories
        {
            get
            {
                OptionsItem[] items = new OptionsItem[] {
                    new OptionsItem(this, "BasicInfo", StringTable.GroupOptions.BasicInfo, typeof(BasicInfoControl)),
                    new OptionsItem(this, "ExtendInfo", StringTable.GroupOptions.ExtendInfo, typeof(ExtendInfoControl))
                };
                return new OptionsCategory[] { new OptionsCategory(StringTable.GroupOptions.OptionFormTitle, items) };
            }
        }

        public IOptionsControl CreateOptionsControl(OptionsItem oi)
        {
            ConstructorInfo constructor = oi.ControlType.GetConstructor(new Type[] { typeof(IFrameworkWindow) });
            IOptionsControl control = constructor == null
                ? (IOptionsControl)Activator.CreateInstance(oi.ControlType)
                : (IOptionsControl)constructor.Invoke(new object[] { _frameworkWnd });
            control.Control.Location = new System.Drawing.Point(0, 0);
            control.Control.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            return control;
        }

        /// <summary>
        /// Connection failures are the settings dialog's business; the group pages have none.
        /// </summary>
        public void HandleConnectionFailed(IFrameworkWindow wnd, int ErrorCode)
        {
            ((MainForm)_frameworkWnd).InnerOptionsManager.HandleConnectionFailed(wnd, ErrorCode);
        }
    }
}
