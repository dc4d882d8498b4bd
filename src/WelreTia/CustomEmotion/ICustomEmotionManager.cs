using System;
using System.Collections.Generic;
using System.Drawing;
using WelreTia;
using Zenmevio.Client.Resource;

namespace WelreTia.CustomEmotion
{
    /// <summary>
    /// Manages the user's own and received custom emoticons. Disposing releases what the manager
    /// holds, so do not use it afterwards.
    /// </summary>
    public interface ICustomEmotionManager : IDisposable
    {

        /// <summary>
        /// 获取自己的表情图片路径
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        string GetOwnerEmotionImagePath(string id);

        /// <summary>
        /// 获取接收到的表情路径
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        string GetReceivedCustomEmotionImagePath(string id);

        /// <summary>
        /// 自定的表情集合
        /// </summary>
        CustomEmotionDictionary OwnerEmotions { get; }

        /// <summary>
        /// 判断是否存在id对应的表情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool ExistEmotionImage(string id);

        /// <summary>
        /// 判断是否存在相同的快捷键
        /// </summary>
        /// <param name="shortCut"></param>
        /// <param name="ceID"></param>
        /// <returns></returns>
        bool ExistSameStartShortCut(string shortCut, string ceID);

        /// <summary>
        /// 判断系统原有的表情是否具有相同的快捷键
        /// </summary>
        /// <param name="shortCut"></param>
        /// <returns></returns>
        bool ExistSameStartShortCutInSystemEmotions(string shortCut);

        /// <summary>
        /// 根据Id获取表情图片
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Image GetEmotionImageById(string id);

        /// <summary>
        /// 获取某个表情的缩略图
        /// </summary>
        /// <param name="emotion"></param>
        /// <returns></returns>
        Image GetThumbnailEmotionImage(CustomEmotion emotion);


        /// <summary>
        /// 添加自己的图片表情
        /// </summary>
        /// <param name="shortcut"></param>
        /// <param name="name"></param>
        /// <param name="filepath"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        CustomEmotion AddOwnerEmotion(string shortcut, string name, string filepath,out CustomEmotionStatus status);

        /// <summary>
        /// 更新自定义表情
        /// </summary>
        /// <param name="emotion"></param>
        /// <param name="shortCut"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        CustomEmotionStatus UpdateOwnerEmotion(CustomEmotion emotion, string shortCut, string name);

        /// <summary>
        /// 清除自己的自定义表情
        /// </summary>
        void DeleteOwnerEmotion(CustomEmotion emotion);

        /// <summary>
        /// 异步下载表情图片
        /// </summary>
        /// <param name="emotion"></param>
        /// <param name="op"></param>
        void AsyncDownLoadEmotionImage(CustomEmotion emotion, AsyncBizOperation op);

        /// <summary>
        /// 异步上传emotions
        /// </summary>
        /// <param name="emotions"></param>
        void AsyncUploadEmotionImages(List<CustomEmotion> emotions);

        /// <summary>
        /// Usage count behind the recently-used ordering; the overloads take an emoticon or its id.
        /// </summary>
        void AddClicks(CustomEmotion  emotion);
        /// <summary>
        /// Takes an id where no CustomEmotion object is at hand.
        /// </summary>
        void AddClicks(string id);

        /// <summary>
        /// 初始化系统原有的表情
        /// </summary>
        void InitSystemCustomEmoticons();


        /// <summary>
        /// Total recently used emoticons; bounds the range for GetRecentlyUsedEmoticons.
        /// </summary>
        int RecentlyUsedCount { get; }

        /// <summary>
        /// Returns the recently used emoticons from start to end; keep the range within
        /// RecentlyUsedCount.
        /// </summary>
        List<Emoticon> GetRecentlyUsedEmoticons(int start, int end);

        /// <summary>
        /// Updates last-use time, which orders the recently used list.
        /// </summary>
        void UpdateClickDatetime(Emoticon emoticon);
    }
}
