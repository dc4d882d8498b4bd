/*
 * Base data holder with one settable Url, which Post and Comment inherit.
 */
namespace WelreTia.Blog
{
    /// <summary>
    /// 有文章，有url的
    /// </summary>
    public class ArticleUrl
    {
        private string _url;

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
    }
}
