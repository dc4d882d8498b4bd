/*
 * Delivers a fetched UserBlog and a message; the constructor fills the message field inherited
 * from BlogEventArgs, so Message returns it.
 */
using System;

namespace WelreTia
{
    public class UserBlogGotEventArgs : BlogEventArgs
    {
        protected Blog.UserBlog _userBlog;

        public Blog.UserBlog UserBlog
        {
            get { return _userBlog; }
        }

        public UserBlogGotEventArgs(Blog.UserBlog userBlog, String message)
        {
            _userBlog = userBlog;
            _message = message;
        }
    }
}
