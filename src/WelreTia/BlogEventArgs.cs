/*
 * Base for blog events: derived constructors fill the protected message field, and handlers read
 * it through Message.
 */
using System;

namespace WelreTia
{
    public class BlogEventArgs:EventArgs
    {
        protected string _message;

        public string Message
        {
            get { return _message; }
        }
    }
}
