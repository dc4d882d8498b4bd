/*
 * Holds a friend notice: a Count, the Url it links to and a Title. All are plain settable values
 * with no checks, and Count starts at zero.
 */
namespace WelreTia.Blog
{
    public class TipsFriend
    {
        public TipsFriend()
        { }

        private int _count;
        

        public int Count
        {
            get { return _count; }
            set { _count = value; }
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


    }
}
