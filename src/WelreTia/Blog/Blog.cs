/*
 * Abstract base for the blog types, holding only a settable integer Version.
 */
using System;

namespace WelreTia.Blog
{
    public abstract class Blog
    {
        private int _version;

        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }
    }
}
