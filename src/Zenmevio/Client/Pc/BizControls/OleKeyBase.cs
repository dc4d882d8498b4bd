/*
 * Generic holder that pairs a key of type T with an arbitrary object tag. The key is read-only
 * from outside and is set only by the value constructor or by subclasses through the protected
 * field, while the tag can be changed freely.
 */
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    public class OleKeyBase<T>
    {
        protected T _index;
        private object _tag;

        /// <summary>
        /// With this constructor the key stays at default(T), for example 0 for int or null for a
        /// reference type.
        /// </summary>
        public OleKeyBase()
        {
        }

        public OleKeyBase(T value)
        {
            _index = value;
        }

        public T Key
        {
            get { return _index; }
        }

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }
    }
}
