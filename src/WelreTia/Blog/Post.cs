/*
 * Describes one blog article: subject, summary, post date and comment count, with its link kept in
 * the Url inherited from ArticleUrl.
 */
using System;

namespace WelreTia.Blog
{
    public class Post : ArticleUrl
    {
        /// <summary>
        /// Leaves every field at its default: null strings, a zero count and DateTime.MinValue.
        /// </summary>
        public Post()
        { }

        public Post(string subject, string url, string summary, DateTime postDate, int commentCount)
        {
            this._subject = subject;
            // The link goes through the inherited Url property because ArticleUrl's backing field
            // is private.
            this.Url = url;
            this._summary = summary;
            this._postDate = postDate;
            this._commentCount = commentCount;
        }

        private int _commentCount;

        public int CommentCount
        {
            get { return _commentCount; }
            set { _commentCount = value; }
        }

        private string _subject;

        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        private string _summary;

        public string Summary
        {
            get { return _summary; }
            set { _summary = value; }
        }

        private DateTime _postDate;

        public DateTime PostDate
        {
            get { return _postDate; }
            set { _postDate = value; }
        }
    }
}
