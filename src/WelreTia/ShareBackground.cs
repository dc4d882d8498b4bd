/*
 * Holds one shared conversation background: its share key, its image resource path, whether it was
 * received, and the related contact, all fixed at construction.
 */
using System;

namespace WelreTia
{
    public class ShareBackground
    {
        private string _backgroundPath;
        private string _shareKey;
        private bool _received;
        private Contact contact;

        public ShareBackground(string shareKey, string backgroundPath, bool received, Contact contact)
        {
            _shareKey = shareKey;
            this.contact = contact;
            this._backgroundPath = backgroundPath;
            this._received = received;
        }

        public Contact Contact
        {
            get { return this.contact; }
        }


        public string BackgroundPath
        {
            get { return _backgroundPath; }
        }

        public string ShareKey
        {
            get { return _shareKey; }
        }

        public string BackgroundName
        {
            // Strips the resource namespace prefix so only the image's own name remains; a path
            // without that prefix comes back unchanged.
            get { return _backgroundPath.Replace("Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.", ""); }
        }

        public bool Received
        {
            get { return _received; }
        }



    }
}
