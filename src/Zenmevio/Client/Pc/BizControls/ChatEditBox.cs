/*
 * Splits chat input into text and image parts, measures their combined size, and caches emoticon
 * images for reuse. An MMSObject holds either a string or a ChatEditImageObject. For images, the
 * constructor and GetImageLength check the same sources in the same order: system emotion, then
 * custom emotion, then direct-send image. GetTotalLength adds character counts for text to encoded
 * byte sizes for images. EmoticonRepository builds its cache on first lookup, loads custom
 * emoticons through an optional manager and otherwise uses system emoticons, and disposes every
 * cached image on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using WelreTia;
using WelreTia.CustomEmotion;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    public class MMSObject
    {
        public int Index
        {
            get { return this._Index; }
            set { this._Index = value; }
        }
        public string ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }
        public MMSObjectType Type
        {
            get { return this._Type; }
        }
        public string Text
        {
            get { return this._Text; }
        }
        public ChatEditImageObject ImageObject
        {
            get { return this._ImageObject; }
        }

        private int _Index;
        private string _ID;
        private MMSObjectType _Type;
        private string _Text;
        private ChatEditImageObject _ImageObject;

        /// <summary>
        /// Text parts get no ID, and Index stays 0 unless it is set.
        /// </summary>
        public MMSObject(string txt)
        {
            this._Type = MMSObjectType.Text;
            this._Text = txt;
        }
        /// <summary>
        /// The first matching source sets the ID; for example, system emotion index 3 gives
        /// "SystemEmotion_3.jpg". If no source matches, ID stays null.
        /// </summary>
        public MMSObject(ChatEditImageObject io)
        {
            this._Type = MMSObjectType.Image;
            this._ImageObject = io;

            if (io.ImageType == ChatEditEventType.SystemEmotion)
            {
                this._ID = string.Format("SystemEmotion_{0}.jpg", io.Index);
            }
            else if (io.CustomEmotion != null)
            {
                this._ID = string.Format("CustomEmotion_{0}.jpg", io.CustomEmotion.Id);
            }
            else if (io.DirectSendImage != null)
            {
                this._ID = io.DirectSendImage.Id;
            }
        }

        /// <summary>
        /// Returns 0 for a null or empty list. If any part throws, the exception is logged and the
        /// method returns 0, so any partial sum is lost. Units are mixed: "hi" plus an image that
        /// encodes to 1,200 bytes gives 1,202.
        /// </summary>
        public static long GetTotalLength(User user, List<MMSObject> objs)
        {
            if (objs == null || objs.Count == 0) return 0;

            try
            {
                long result = 0;
                foreach (MMSObject obj in objs)
                {
                    switch (obj._Type)
                    {
                        case MMSObjectType.Text:
                            result += GetTxtLength(obj);
                            break;
                        case MMSObjectType.Image:
                            result += GetImageLength(user, obj);
                            break;
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }

            return 0;
        }

        /// <summary>
        /// Counts UTF-16 characters, not encoded bytes.
        /// </summary>
        private static long GetTxtLength(MMSObject obj)
        {
            return obj._Text.Length;
        }

        /// <summary>
        /// The result depends on the encoding. GIF and PNG images are re-saved in their own format
        /// and all others as JPEG, so the value can differ from the source file size. Returns 0
        /// when no source yields an image. Exceptions reach GetTotalLength, and the memory stream
        /// is disposed in every case.
        /// </summary>
        private static long GetImageLength(User user, MMSObject obj)
        {
            System.Drawing.Image img = null;
            MemoryStream ms = null;

            try
            {
                if (obj._ImageObject.ImageType == ChatEditEventType.SystemEmotion)
                {
                    img = obj._ImageObject.CurrentImage;
                }
                else if (obj._ImageObject.CustomEmotion != null)
                {
                    img = user.CustomEmotionManager.GetEmotionImageById(obj._ImageObject.CustomEmotion.Id);
                }
                else if (obj._ImageObject.DirectSendImage != null)
                {
                    img = obj._ImageObject.DirectSendImage.Image;
                }

                if (img != null)
                {
                    ms = new MemoryStream();
                    ImageCodecInfo _ImageCodecInfo = Zenmevio.Utils.ImageHelper.GetImageCodecInfo(img.RawFormat);
                    // When no codec is found for the raw format, the image falls through to JPEG.
                    if (null != _ImageCodecInfo && (_ImageCodecInfo.FormatID == ImageFormat.Gif.Guid || _ImageCodecInfo.FormatID == ImageFormat.Png.Guid))
                    {
                        img.Save(ms, img.RawFormat);
                    }
                    else
                    {
                        img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    // The length is read before the finally block disposes the stream.
                    return ms.Length;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (ms != null) ms.Dispose();
            }

            return 0;
        }
    }

    /// <summary>
    /// 输入表情资源库
    /// </summary>
    public class EmoticonRepository : IDisposable
    {
        /// <summary>
        /// Without a manager, requests for custom emoticons fall through to the system emoticon
        /// lookup.
        /// </summary>
        public EmoticonRepository()
            : this(null)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mgr">用于获取自定义表情的资源管理器</param>
        public EmoticonRepository(ICustomEmotionManager mgr)
        {
            this._mgrCustomEmotion = mgr;
        }

        /// <summary>
        /// 根据编号获取其图片
        /// </summary>
        /// <param name="id">编号</param>
        /// <param name="customEmoticon">是否为自定义表情</param>
        /// <returns></returns>
        public AmigoImage GetEmotionImage(string id, bool customEmoticon)
        {
            // The cache is created on the first lookup.
            if (this._cachedImages == null)
            {
                this._cachedImages = new Dictionary<string, AmigoImage>();
            }

            // The cache key is only the id, not the customEmoticon flag. A custom and a system
            // emoticon that share an id get whichever was cached first.
            if (this._cachedImages.ContainsKey(id))
            {
                return this._cachedImages[id];
            }

            AmigoImage img = null;
            // Both conditions must hold; otherwise the id is looked up as a system emoticon.
            if (customEmoticon && this._mgrCustomEmotion != null)
            {
                System.Drawing.Image image = this._mgrCustomEmotion.GetEmotionImageById(id);
                if (image != null)
                {
                    img = new AmigoImage(image);
                }
            }
            else
            {
                img = SystemEmoticons.GetOriginalImage(id);
            }

            // Null results are not cached, so a missing id is looked up again on every call.
            if (img != null)
            {
                this._cachedImages.Add(id, img);
            }

            return img;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes every image the cache handed out, so callers must stop using returned images.
        /// After Clear the repository still works and reloads images on demand.
        /// </summary>
        public void Dispose()
        {
            if (this._cachedImages != null)
            {
                foreach (AmigoImage img in this._cachedImages.Values)
                {
                    img.Dispose();
                }
                this._cachedImages.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Holds the images this repository owns and disposes.
        /// </summary>
        private Dictionary<string, AmigoImage> _cachedImages;
        private ICustomEmotionManager _mgrCustomEmotion;
    }
}
