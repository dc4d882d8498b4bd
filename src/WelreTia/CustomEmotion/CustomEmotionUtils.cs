/*
 * Static helpers for custom emoticons. GetCustomEmotionStatusDesc turns a status value into a user
 * message, and fills in size limits from the user's conversation settings. GetMaxEmotionPicSize
 * converts the configured byte limit to KB. ClearImage steps through every frame of an animated
 * image and returns the source image. Non-animated images come back untouched.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace WelreTia.CustomEmotion
{
    public class CustomEmotionUtils
    {
        #region 系统表情相关方法
        #region 取得自定义表情状态的描述文字

        /// <summary>
        /// 取得自定义表情状态的描述文字
        /// </summary>
        public static string GetCustomEmotionStatusDesc(CustomEmotionStatus ceStatus, User currentUser)
        {
            string strRet;

            switch (ceStatus)
            {
                case CustomEmotionStatus.OK:
                    strRet = "操作成功";
                    break;
                case CustomEmotionStatus.ExistSameStartShortInSystemEmotions:
                    strRet = "快捷键和系统表情快捷键存在局部重复";
                    break;
                case CustomEmotionStatus.ExistSameStartShort:
                    strRet = "由于表情快捷方式存在局部重复";
                    break;
                case CustomEmotionStatus.FileExist:
                    strRet = "此表情已存在";
                    break;
                case CustomEmotionStatus.LimitExceeded:
                    strRet = "自定义表情的个数超过了限制";
                    break;
                case CustomEmotionStatus.ShortCutExist:
                    strRet = "快捷键已经存在（自定义表情）";
                    break;
                case CustomEmotionStatus.ShortCutExistSystemEmotion:
                    strRet = "快捷键已经存在（系统表情包括此快捷键）";
                    break;
                case CustomEmotionStatus.FileNotFound:
                    strRet = "图片文件不存在";
                    break;
                case CustomEmotionStatus.FileFormatError:
                    strRet = "文件格式不符合";
                    break;
                case CustomEmotionStatus.FileLengthError:
                    // The limit is shown in KB through GetMaxEmotionPicSize. For example, a
                    // setting of 204800 bytes shows as 200.
                    strRet = string.Format("文件大小超过指定的大小（默认{0}K）", GetMaxEmotionPicSize(currentUser));
                    break;
                case CustomEmotionStatus.FileSizeError:
                    // MaxEmotionPicRect is read as "width*height", so "120*120" gives 120 and 120.
                    // A value with no '*' makes the [1] index throw, and this method does not
                    // catch it.
                    int picMaxWidth = Convert.ToInt32(currentUser.Configuration.SystemSetting.SysConversationSetting.MaxEmotionPicRect.Split('*')[0]);
                    int picMaxHeight = Convert.ToInt32(currentUser.Configuration.SystemSetting.SysConversationSetting.MaxEmotionPicRect.Split('*')[1]);
                    strRet = string.Format("文件尺寸超过指定的大小（默认 {0}x{1} px）", picMaxWidth, picMaxHeight);
                    break;
                case CustomEmotionStatus.SaveError:
                    strRet = "保存失败，IO错误";
                    break;
                case CustomEmotionStatus.UnKonwError:
                    strRet = "未知错误";
                    break;
                // Any status not listed above, including values outside the enum, gets the generic
                // message.
                default:
                    strRet = "返回错误";
                    break;
            }

            return strRet;
        }

        #endregion
        #region 获取最大表情文件大小

        public static int GetMaxEmotionPicSize(User currentUser)
        {
            // Integer division truncates, so 150000 bytes gives 146.
            return currentUser.Configuration.SystemSetting.SysConversationSetting.MaxEmotionPicSize / 1024;
        }
        #endregion
        #region 释放图片
        public static Image ClearImage(Image srcImage)
        {
            if (srcImage == null)
            {
                return null;
            }
            // A non-animated image is returned as the same instance, with no copy made.
            if (!ImageAnimator.CanAnimate(srcImage))
            {
                return srcImage;
            }
            // Only the first frame dimension is used, which for a GIF is the time dimension.
            FrameDimension dimension = new FrameDimension(srcImage.FrameDimensionsList[0]);
            int frameCount = srcImage.GetFrameCount(dimension);
            Bitmap image = null;
            try
            {
                // Frame 0 is made active before the copy, so the Bitmap holds the first frame.
                srcImage.SelectActiveFrame(dimension, 0);
                image = new Bitmap(srcImage);
                // Selecting each remaining frame in turn leaves the source's active frame on the
                // last frame when it is returned.
                for (int i = 1; i < frameCount; i++)
                {
                    srcImage.SelectActiveFrame(dimension, i);
                }
            }
            catch
            {
                // If a frame selection throws, the copy made from frame 0 is returned instead of
                // the source, or null if the copy itself failed. The caller then holds a different
                // Image than it passed in.
                return image;
            }
            if (image != null)
            {
                // On the normal path the copy is disposed here, and only the source image leaves
                // the method.
                image.Dispose();
            }
            return srcImage;
        }
        #endregion
        #endregion
    }
}
