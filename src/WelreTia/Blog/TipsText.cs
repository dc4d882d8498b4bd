/*
 * Holds the text of one notice: a Type string, a link Url, a Title and a Summary. All four start
 * null and are stored exactly as given. FriendBlog.Text creates an empty instance of this class on
 * first read.
 */
using System;

namespace WelreTia.Blog
{
    /// <summary>
    /// 提示的文字
    /// </summary>
    public class TipsText
    {
        public TipsText()
        {}

        private string _type;
        

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _url;
        

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        private string _title;

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        private string _summary;

        

        public string Summary
        {
            get { return _summary; }
            set { _summary = value; }
        }

    }
}
