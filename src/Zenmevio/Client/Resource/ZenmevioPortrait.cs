/*
 * Supplies portrait images from three sources. Built-in defaults come from embedded resources
 * named as the Portraits. prefix plus a file name, resizing goes through ImageHelper, and lists of
 * choosable portraits are built on request. The list builder puts built-in defaults first, then
 * adds downloaded images described by a Portraits.xml file in the local portrait or group-portrait
 * folder. Portrait pairs an image with its description text. Most loaders here turn exceptions
 * into a null result, so callers must check for null rather than catch.
 */
using System.Collections.Generic;

using System.Drawing;
using System.IO;
using Zenmevio.Utils;
using System.Xml;

namespace Zenmevio.Client.Resource
{
    /// <summary>
    /// Keeps the image reference it is given without copying it. Only the description can change
    /// after construction.
    /// </summary>
    public class Portrait 
    {
        private string _description;

        private Image _image;

        public Portrait(Image image, string description)
        {
            _image = image;
            _description = description;
        }

        /// <summary>
        /// 图片。
        /// </summary>
        public Image Image
        {
            get { return _image; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }

    /// <summary>
    /// 获取用户头像。
    /// </summary>
    public class ZenmevioPortrait
    {
        /// <summary>
        /// Ends in a dot because resource names are built by plain concatenation, e.g. Portraits.
        /// plus default1.jpg gives Portraits.default1.jpg.
        /// </summary>
        private const string _rootNameSpace = "Portraits.";

        /// <summary>
        /// Has no dot because it is combined as a folder name under ZenmevioResources.ResourcesDir,
        /// not used as a resource prefix.
        /// </summary>
        private const string _groupRootNameSpace = "GroupPortraits";

        private const string _boyPortrait = "default1.jpg";

        private const string _girlPortrait = "default0.jpg";

        private const string _defaultPortrait = "default.jpg";

        private const string _mobilePortrait = "mobilebuddy.jpg";

        private const string _addressBookPortrait = "mobileBook.jpg";

        private const string _vodafonePortrait = "vodafone.jpg";

        private const string _groupPortrait = "defaultGroup.jpg";
        /// <summary>
        /// vip1级默认头像
        /// </summary>
        private const string _vip1DefaultPortrait = "VipLvl1Default.jpg";
        /// <summary>
        /// vip2级默认头像
        /// </summary>
        private const string _vip2DefaultPortrait = "VipLvl2Default.jpg";
        /// <summary>
        /// vip3级默认头像
        /// </summary>
        private const string _vip3DefaultPortrait = "VipLvl3Default.jpg"; 
        

        /// <summary>
        /// Name of the index file looked for in each portrait folder.
        /// </summary>
        private const string _xmlPortraitFileName = "Portraits.xml";

        /// <summary>
        /// Evaluated from the document element, so it matches file elements inside a Portraits
        /// child of the root, whatever the root is called.
        /// </summary>
        private const string _xmlPortraitPath = "Portraits/file";

        private const string _xmlDesPath = "Portraits/file[@name='{0}']";


        private const string _addressBookDefault1 = "abIcon1.png";
        private const string _addressBookDefault2 = "abIcon2.png";
        private const string _addressMobileDefault1 = "abMobileIcon1.png";
        private const string _addressMobileDefault2 = "abMobileIcon2.jpg";


        private static string _portraitDir;

        private static string _groupPortraitDir;

        public static string PortraitDir
        {
            get
            {
                // Computed once on first access. Later changes to ZenmevioResources.ResourcesDir are
                // not picked up.
                if (_portraitDir == null)
                {
                    _portraitDir = Path.Combine(ZenmevioResources.ResourcesDir, "Portraits");
                }
                return _portraitDir;
            }
        }

        public static string GroupPortraitDir
        {
            get
            {
                // Cached on first read in the same way as PortraitDir.
                if (_groupPortraitDir == null)
                {
                    _groupPortraitDir = Path.Combine(ZenmevioResources.ResourcesDir, _groupRootNameSpace);
                }
                return _groupPortraitDir;
            }
        }

        /// <summary>
        /// 从文件获取头像。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static Image GetPortrait(string path)
        {
            try
            {
                return ZenmevioResources.LoadImage(path);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Unlike the sized getters below, this wraps GetImage itself in a try, so a missing
        /// resource gives null instead of an exception. The next three methods follow the same
        /// pattern.
        /// </summary>
        public static Image GetAddressBookDefaultIcon1()
        {
            try
            {
                return ZenmevioResources.GetImage(_rootNameSpace + _addressBookDefault1);
            }
            catch
            {
                return null;
            }
        }
        public static Image GetAddressBookDefaultIcon2()
        {
            try
            {
                return ZenmevioResources.GetImage(_rootNameSpace + _addressBookDefault2);
            }
            catch
            {
                return null;
            }
        }

        public static Image GetAddressMobileDefaultIcon1()
        {
            try
            {
                return ZenmevioResources.GetImage(_rootNameSpace + _addressMobileDefault1);
            }
            catch
            {
                return null;
            }
        }
        public static Image GetAddressMobileDefaultIcon2()
        {
            try
            {
                return ZenmevioResources.GetImage(_rootNameSpace + _addressMobileDefault2);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Chooses by the requested size alone: 48 by 48 calls GetSquareThumbnailImage(path, 48),
        /// while 48 by 32 calls GetThumbnailImage. Any failure, including an unreadable path,
        /// returns null.
        /// </summary>
        public static Image GetPortrait(string path, int width, int height)
        {
            try
            {
                if (width == height)
                {
                    return ImageHelper.GetSquareThumbnailImage(path, width);
                }
                else
                {
                    return ImageHelper.GetThumbnailImage(path, width, height);
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 按宽度高度获取头像。
        /// </summary>
        /// <param name="image"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        internal static Image GetPortrait(Image image, int width, int height)
        {
            // A null input gives null, with no resizing attempted.
            if (image == null) return null;

            try
            {
                // When the source already has the requested size, the same object comes back
                // rather than a copy, so the result may be an image shared with the source.
                // Example: a 96 by 96 image asked for at 96 by 96 is returned as is, at 48 by 48
                // it becomes a square thumbnail, and at 48 by 32 a plain thumbnail.
                if (width == image.Width && height == image.Height)
                {
                    return image;
                }
                else if (width == height)
                {
                    return ImageHelper.GetSquareThumbnailImage(image, width);
                }
                else
                {
                    return ImageHelper.GetThumbnailImage(image, width, height, true);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取男默认头像。
        /// </summary>
        /// <returns></returns>
        public static Image GetBoyPortrait(int width, int height)
        {
            // GetImage is outside any try, so its exceptions reach the caller; only a resizing
            // failure inside GetPortrait becomes null. The other default getters below behave the
            // same way.
            Image image = ZenmevioResources.GetImage(_rootNameSpace + _boyPortrait);
            return GetPortrait(image, width, height);
        }

        /// <summary>
        /// 获取女默认头像。
        /// </summary>
        /// <returns></returns>
        public static Image GetGirlPortrait(int width, int height)
        {
            Image image = ZenmevioResources.GetImage(_rootNameSpace + _girlPortrait);
            return GetPortrait(image, width, height);
        }

        /// <summary>
        /// 获取手机好友头像。
        /// </summary>
        /// <returns></returns>
        public static Image GetMobilePortrait(int width, int height)
        {
            Image image = ZenmevioResources.GetImage(_rootNameSpace + _mobilePortrait);
            return GetPortrait(image, width, height);
        }

        public static Image GetAddressBookPortrait(int width, int height)
        {
            Image image = ZenmevioResources.GetImage(_rootNameSpace + _addressBookPortrait);
            return GetPortrait(image, width, height);
        }

        /// <summary>
        /// 获取沃达丰头像。
        /// </summary>
        /// <returns></returns>
        public static Image GetVodafonePortrait(int width, int height)
        {
            Image image = ZenmevioResources.GetImage(_rootNameSpace + _vodafonePortrait);
            return GetPortrait(image, width, height);
        }

        /// <summary>
        /// 获取默认头像。
        /// </summary>
        /// <returns></returns>
        public static Image GetDefaultPortrait(int width, int height)
        {
            Image image = ZenmevioResources.GetImage(_rootNameSpace + _defaultPortrait);
            return GetPortrait(image, width, height);
        }

        #region vip小钻默认头像
        /// <summary>
        /// 获取vip1级默认头像
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Image GetVip1DefaultPortrait(int width, int height)
        {
            Image image = ZenmevioResources.GetImage(_rootNameSpace + _vip1DefaultPortrait);
            // Only both sizes being zero skips resizing. A request of 0 by 32 still goes through
            // GetPortrait, where the unequal sides select GetThumbnailImage.
            if (width == 0 && height == 0)//检测宽度和高度都是0则不经过gdi调整尺寸，直接返回图片，用于如panel的backgroundimage
            {
                return image;
            }
            return GetPortrait(image, width, height);
        }
        /// <summary>
        /// 获取vip2级默认头像
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Image GetVip2DefaultPortrait(int width, int height)
        {
            Image image = ZenmevioResources.GetImage(_rootNameSpace + _vip2DefaultPortrait);
            if (width == 0 && height == 0)//检测宽度和高度都是0则不经过gdi调整尺寸，直接返回图片，用于如panel的backgroundimage
            {
                return image;
            }
            return GetPortrait(image, width, height);
        }
        /// <summary>
        /// 获取vip3级默认头像
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Image GetVip3DefaultPortrait(int width, int height)
        {
            Image image = ZenmevioResources.GetImage(_rootNameSpace + _vip3DefaultPortrait);
            if (width == 0 && height == 0)//检测宽度和高度都是0则不经过gdi调整尺寸，直接返回图片，用于如panel的backgroundimage
            {
                return image;
            }
            return GetPortrait(image, width, height);
        }
        #endregion
        /// <summary>
        /// 获取默认群头像。
        /// </summary>
        /// <returns></returns>
        public static Image GetDefaultGroupPortrait(int width, int height)
        {
            // Loads resource Portraits.defaultGroup.jpg, the same image GetDefaultGroupPortraits
            // puts first in its list.
            Image image = ZenmevioResources.GetImage(_rootNameSpace + _groupPortrait);
            return GetPortrait(image, width, height);
        }

        public static Portrait[] GetDefaultPortraits()
        {
            // Reads downloaded portraits from PortraitDir after the three built-in defaults.
            return GetDefaultPortraits(PortraitDir, false);
        }

        public static Portrait[] GetDefaultGroupPortraits()
        {
            // Reads downloaded portraits from GroupPortraitDir after the single built-in group
            // image.
            return GetDefaultPortraits(GroupPortraitDir, true);
        }

        private static Portrait[] GetDefaultPortraits(string localDir,bool group)
        {
            try
            {
                // The result lists built-ins first (the group image, or the default, girl and boy
                // images), then downloaded files in document order. The 20 is only the starting
                // capacity.
                List<Portrait> resultList = new List<Portrait>(20);

                if (group)
                {
                    resultList.Add(new Portrait(ZenmevioResources.GetImage(_rootNameSpace + _groupPortrait), "默认群形象"));
                }
                else
                {
                    //默认头像在客户端编译，服务器不会发布。
                    resultList.Add(new Portrait(ZenmevioResources.GetImage(_rootNameSpace + _defaultPortrait), "默认头像"));
                    resultList.Add(new Portrait(ZenmevioResources.GetImage(_rootNameSpace + _girlPortrait), "默认女头像"));
                    resultList.Add(new Portrait(ZenmevioResources.GetImage(_rootNameSpace + _boyPortrait), "默认男头像"));
                }

                //下载头像
                string xmlPath = Path.Combine(localDir, _xmlPortraitFileName);
                // A missing index file is not an error; the result then holds only the built-ins.
                if (File.Exists(xmlPath))
                {
                    // This inner catch keeps whatever was gathered before an XML or file error, so
                    // a bad index yields the built-ins plus any files already loaded.
                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, XmlDocument does not fetch external DTDs or entities
                        // referenced by the downloaded index.
                        doc.XmlResolver = null;
                        doc.Load(xmlPath);
                        XmlNodeList fileList = doc.DocumentElement.SelectNodes(_xmlPortraitPath);
                        foreach (XmlNode file in fileList)
                        {
                            string name =  XmlHelper.ReadXmlAttributeString(file,"name");

                            string description = file.InnerText;
                            // An entry with empty text is dropped even when its file exists. An
                            // entry whose file is missing, or fails to load in GetPortrait, is
                            // dropped too.
                            if (description.Length > 0)
                            {
                                string path = Path.Combine(localDir, name);
                                if (File.Exists(path))
                                {
                                    Image image = GetPortrait(path);
                                    if (image != null)
                                    {
                                        resultList.Add(new Portrait(image, description));
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                return resultList.ToArray();
            }
            catch
            {

            }

            // Reached only when the outer catch fires, for example when loading a built-in
            // resource throws, so callers get null rather than an empty array.
            return null;
        }
    }
}
