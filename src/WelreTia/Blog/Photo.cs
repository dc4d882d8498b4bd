/*
 * Plain holder for one picture: its page Url, its image source address, its title, and the fetched
 * image as a WebResponse and a MemoryStream. The class only stores these references and never
 * downloads, opens or disposes them, so whoever assigns the response and stream must release them.
 */
using System.Net;
using System.IO;

namespace WelreTia.Blog
{
    public class Photo
    {
        private string _url;
        private string _imgsrc;
        private string _title;
        private MemoryStream _imgStream;
        private WebResponse _response;

        public Photo()
        {
        }

        public WebResponse ImgResponse
        {
            get { return _response; }
            set { _response = value; }
        }

        public MemoryStream ImgStream
        {
            get { return _imgStream; }
            set { _imgStream = value; }
        }

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        public string ImgSrc
        {
            get { return _imgsrc; }
            set { _imgsrc = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
    }
}
