/*
 * Delivers a collected FriendBlog together with a message inherited from BlogEventArgs.
 */
using System;

namespace WelreTia
{
    public class FriendBlogGotEventArgs : BlogEventArgs
    {
        protected Blog.FriendBlog _friendBlog;

        /// <summary>
        /// 搜集到的FriendBlog
        /// </summary>
        public Blog.FriendBlog FriendBlog
        {
            get { return _friendBlog; }
        }

        public FriendBlogGotEventArgs(Blog.FriendBlog friendBlog, string message)
        {
            _friendBlog = friendBlog;
            _message = message;
        }

        /// <summary>
        /// Without a message argument, the inherited Message is set to String.Empty rather than
        /// left null.
        /// </summary>
        public FriendBlogGotEventArgs(Blog.FriendBlog friendBlog)
        {
            _friendBlog = friendBlog;
            _message = String.Empty;
        }
    }
}
