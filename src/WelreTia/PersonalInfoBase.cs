using System;
using System.Drawing;
using System.Threading;
using Zenmevio.Common;

namespace WelreTia
{
    /// <summary>
    /// What the profile of the signed-in user (UserInfo) and of a contact (ContactInfo) share: the
    /// mobile number, profile version, the portrait and its CRC, and the blog (feike) state.
    /// </summary>
    public abstract class PersonalInfoBase : PropertyDictionary, ICommittable
    {
        /// <summary>
        /// Stands for "no birth date"; a birth date at or before it is not shown.
        /// </summary>
        public static readonly DateTime NullBirthDate = new DateTime(1900, 1, 1);

        protected bool _blogActived;

        private int _gettingBlog;
        private Image _portrait;
        private string _localPortraitCrc = string.Empty;

        protected abstract IicUri OwnerUri { get; }

        protected abstract User OwnerUser { get; }

        public abstract Gender InnerGender { get; }

        /// <summary>
        /// Version of the blog (the "space" attribute); 0 while the blog is not opened.
        /// </summary>
        protected abstract ProposedData<int> FeikeVersion { get; }

        public string MobileNo
        {
            get { return InnerGetPropertyValue<string>("mobile-no", string.Empty); }
            internal set { InnerSetPropertyValue("mobile-no", value ?? string.Empty); }
        }

        /// <summary>
        /// Version of the profile that was loaded last; the server sends the profile again only
        /// when its version differs.
        /// </summary>
        public string Version
        {
            get { return InnerGetPropertyValue<string>("version", string.Empty); }
            internal set { InnerSetPropertyValue("version", value ?? string.Empty); }
        }

        /// <summary>
        /// CRC of the portrait on the server; empty or "0" when there is none.
        /// </summary>
        public string PortraitCrc
        {
            get { return InnerGetPropertyValue<string>("portrait-crc", string.Empty); }
            internal set { InnerSetPropertyValue("portrait-crc", value ?? string.Empty); }
        }

        /// <summary>
        /// CRC of the portrait held here; it differs from PortraitCrc until the new one is loaded.
        /// </summary>
        public string LocalPortraitCrc
        {
            get { return _localPortraitCrc; }
        }

        /// <summary>
        /// The portrait: a copy of the one held here, else the cached or default one of the
        /// portrait helper. Each caller gets an image of its own (the buddy tree, the history
        /// pages and the notices dispose it once drawn).
        /// </summary>
        public Image Portrait
        {
            get
            {
                Image img = _portrait;
                if (img != null)
                {
                    return (Image)img.Clone();
                }
                User user = OwnerUser;
                if (user == null)
                {
                    return null;
                }
                return user.PortraitDownloader.GetPortrait(this);
            }
        }

        public Image PortraitMedium
        {
            get { return Scale(Portrait, 96); }
        }

        public Image PortraitSmallMedium
        {
            get { return Scale(Portrait, 48); }
        }

        public Image PortraitSamllMedium
        {
            get { return PortraitSmallMedium; }
        }

        public Image PortraitSmaller
        {
            get { return Scale(Portrait, 32); }
        }

        /// <summary>
        /// Keeps a loaded portrait with the CRC it was loaded for, and tells the listeners.
        /// </summary>
        internal void SetPortrait(Image portrait, string crc)
        {
            _portrait = portrait;
            _localPortraitCrc = crc ?? string.Empty;
            InnerSetPropertyValue("Portrait", portrait, false, true);
        }

        public bool BlogOpened
        {
            get { return BlogVersion > 0; }
        }

        public int BlogVersion
        {
            get
            {
                ProposedData<int> v = FeikeVersion;
                return v == null ? 0 : (int)v;
            }
        }

        public virtual bool BlogActived
        {
            get { return _blogActived; }
            set { _blogActived = value; }
        }

        /// <summary>
        /// Only one blog download at a time: true if this caller may start one.
        /// </summary>
        public bool LockGettingBlog()
        {
            return Interlocked.CompareExchange(ref _gettingBlog, 1, 0) == 0;
        }

        public void ReleaseGettingBlog()
        {
            Interlocked.Exchange(ref _gettingBlog, 0);
        }

        /// <summary>
        /// Sends the proposed changes to the server; the reply comes back through op.
        /// </summary>
        public bool CommitChanges(AsyncBizOperation op)
        {
            CommitProposedProperties(op);
            return true;
        }

        /// <summary>
        /// Stops waiting for a blog download: the blog is no longer shown and the next download may
        /// start.
        /// </summary>
        public void CancelGettingBlog()
        {
            _blogActived = false;
            ReleaseGettingBlog();
        }

        internal void InnerFirePropertiesChanged()
        {
            InnerFirePropertyChanged();
        }

        private static Image Scale(Image source, int size)
        {
            if (source == null)
            {
                return null;
            }
            if (source.Width == size && source.Height == size)
            {
                return source;
            }
            Bitmap scaled = new Bitmap(source, new Size(size, size));
            // the source is the copy Portrait handed out
            source.Dispose();
            return scaled;
        }
    }
}
