/*
 * Serves as a base options page for a personal group, tracking three separate modified flags whose
 * logical OR forms Modified. Each flag setter ignores writes that keep the current value and
 * otherwise passes ModifiedChanged to WelreTia.FuncDispatcher.OnEventHandler, so listeners hear
 * only real transitions. Subclasses override the virtual load, check, update and unload steps,
 * which succeed by default.
 */
using System;
using System.Windows.Forms;


using Uri = System.String;

#pragma warning disable 108

namespace Zenmevio.Client.Pc
{
    public class GroupOptionsControlBase : UserControl, IOptionsControl
    {
        public WelreTia.PersonalGroup _personalGroup;
        bool _groupInfoModified;
        bool _userInfoModified;
        bool _portraitModified;
        public Control Control
        {
            get { return this; }
        }

        public bool Modified
        {
            // True if any of the three flags is set; for example, a portrait-only change still
            // reports Modified.
            get { return GroupInfoModified || UserInfoModified || PortraitModified; }
        }

        public bool PortraitModified 
        {
            get { return _portraitModified; }
            // Unlike the other two flags, this setter is public, so code outside subclasses can
            // mark or clear the portrait change.
            set
            {
                if(_portraitModified == value)
                    return;

                _portraitModified = value;
                WelreTia.FuncDispatcher.OnEventHandler(this, ModifiedChanged, EventArgs.Empty);
            }
        }

        public bool GroupInfoModified
        {
            get { return _groupInfoModified; }
            protected set
            {
                if (_groupInfoModified == value) return;
                _groupInfoModified = value;
                WelreTia.FuncDispatcher.OnEventHandler(this, ModifiedChanged, EventArgs.Empty);
            }
        }

        public bool UserInfoModified
        {
            get { return _userInfoModified; }
            protected set
            {
                if (_userInfoModified == value) return;
                _userInfoModified = value;
                WelreTia.FuncDispatcher.OnEventHandler(this, ModifiedChanged, EventArgs.Empty);
            }
        }

        public event EventHandler ModifiedChanged;

        #region IOptionsControl 成员

        public virtual bool UpdateData(bool update)
        {
            return true;
        }

        public virtual bool CheckUserInput()
        {
            return true;
        }

        public virtual bool ControlLoad()
        {
            return true;
        }

        public virtual bool ControlUnload()
        {
            // Dropping every subscriber here means later flag changes notify nobody until handlers
            // are attached again.
            ModifiedChanged = null;
            return true;
        }
        #endregion
    }

}
