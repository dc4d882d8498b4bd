/*
 * Describes an options page and builds its control lazily. The constructor accepts only a type
 * that implements IOptionsControl. The first read of OptionsControl asks the manager to create the
 * control and caches it. Reset unloads and disposes the control, so the next read builds a fresh
 * one. OptionsCategory pairs a name with an array of such items.
 */
using System;

namespace Zenmevio.Client.Pc
{
    public class OptionsItem
    {
        private static Type _typeOptionsControl = typeof(IOptionsControl);

        private readonly IOptionsManager _manager;
        private readonly string _name;
        private readonly string _text;
        private readonly Type _type;
        private IOptionsControl _oc;

        /// <summary>
        /// A type such as typeof(string), or a null type, fails the check and throws
        /// ArgumentException.
        /// </summary>
        public OptionsItem(IOptionsManager manager, string name, string text, Type type)
        {
            if (!_typeOptionsControl.IsAssignableFrom(type))
            {
                throw new ArgumentException("The options item type must implement interface IOptionsControl!", "type");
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
        /// After the first read, later reads return the cached control until Reset. If the manager
        /// returns null, the next read asks it again.
        /// </summary>
        public IOptionsControl OptionsControl
        {
            get
            {
                if (_oc == null)
                {
                    _oc = _manager.CreateOptionsControl(this);
                }
                return _oc;
            }
        }

        public bool ControlAvailable
        {
            get { return _oc != null; }
        }

        /// <summary>
        /// Calls ControlUnload before disposing the Control, then clears the cache. When no control
        /// was built it does nothing, so a second call is harmless.
        /// </summary>
        public void Reset()
        {
            if (_oc != null)
            {
                _oc.ControlUnload();
                _oc.Control.Dispose();
                _oc = null;
            }
        }
    }

    public class OptionsCategory
    {
        private readonly string _name;
        private readonly OptionsItem[] _items;

        /// <summary>
        /// The array is kept by reference, not copied, so later changes to the caller's array show
        /// through Items.
        /// </summary>
        public OptionsCategory(string name, OptionsItem[] items)
        {
            _name = name;
            _items = items;
        }

        public string Name
        {
            get { return _name; }
        }

        public OptionsItem[] Items
        {
            get { return _items; }
        }
    }
}
