/*
 * Models a user's own blog. A UserBlog carries a boolean State and a list of Comment entries. Each
 * Comment holds a commentary type, the commenter's nickname, a summary and, through ArticleUrl, a
 * link. The list is created empty on first read of Commentaries, so callers can add to it
 * directly.
 */
using System.Collections.Generic;

namespace WelreTia.Blog
{
    public class Comment : ArticleUrl
    {
        public Comment()
        { }


        public Comment(string commentaryType, string userNickName, string summary, string url)
        {
            _type = commentaryType;
            _userNickName = userNickName;
            _summary = summary;
            // Url is set through the inherited property because ArticleUrl keeps its field
            // private.
            this.Url = url;
        }
        private string _type;

        public string CommentaryType
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _userNickName;

        public string UserNickName
        {
            get { return _userNickName; }
            set { _userNickName = value; }
        }

        private string _summary;

        public string Summary
        {
            get { return _summary; }
            set { _summary = value; }
        }
    }

    public class UserBlog : Blog
    {
        public UserBlog()
        { }
         private bool _state;

        public bool State
        {
            get { return _state; }
            set { _state = value; }
        }

        private IList<Comment> _commentaries;

        public IList<Comment> Commentaries
        {
            get
            {
                if (_commentaries == null)
                    _commentaries = new List<Comment>();
                return _commentaries; 
            }
            set { _commentaries = value; }
        }

        
    }
}
