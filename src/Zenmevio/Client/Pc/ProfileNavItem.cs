/*
 * Describes a profile navigation page and creates its control on first use. The constructor
 * insists that the type both implements IProfileControl and derives from Control.
 * ProfileNavControl asks the manager once and caches the result. Unlike OptionsItem, there is no
 * reset, so a control that has been built stays for the item's lifetime. ProfileNavCategory groups
 * a name with an array of items.
 */
using System;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    public class ProfileNavItem
    {
        private static Type _typeProfileNavControl = typeof(IProfileControl);
        private static Type _typeControl = typeof(Control);

        private readonly IProfileManager _manager;
        private readonly string _name;
        private readonly string _text;
        private readonly Type _type;
        private IProfileControl _oc;

        public ProfileNavItem(IProfileManager manager, string name, string text, Type type)
        {
            // Both conditions must hold. A Control subclass that lacks IProfileControl, or an
            // IProfileControl that is not a Control, throws ArgumentException.
            if (!_typeProfileNavControl.IsAssignableFrom(type) || !_typeControl.IsAssignableFrom(type))
            {
                throw new ArgumentException("The item type must inherit from Control and implement interface IProfileNavControl!", "type");
            }
            _manager = manager;
            _name = name;
            _text = text;
            _type = type;
        }

        public string Name
        {
            get { return _name; }
        }

        public string Text
        {
            get { return _text; }
        }

        public Type ControlType
        {
            get { return _type; }
        }

        /// <summary>
        /// The first read that gets a non-null control from the manager fixes it, because nothing
        /// here clears _oc.
        /// </summary>
        public IProfileControl ProfileNavControl
        {
            get
            {
                if (_oc == null)
                {
                    _oc = _manager.CreateProfileControl(this);
                }
                return _oc;
            }
        }

        public bool ControlAvailable
        {
            get { return _oc != null; }
        }
    }

    public class ProfileNavCategory
    {
        private readonly string _name;
        private readonly ProfileNavItem[] _items;

        /// <summary>
        /// Keeps the caller's array itself, so changes made to it later are visible through Items.
        /// </summary>
        public ProfileNavCategory(string name, ProfileNavItem[] items)
        {
            _name = name;
            _items = items;
        }

        public string Name
        {
            get { return _name; }
        }

        public ProfileNavItem[] Items
        {
            get { return _items; }
        }
    }
}
