/*
 * Static helpers that load pictures from files, streams or Base64 text, run them through
 * IImageTransform objects for scaling, square cropping, alpha blending, slicing and overlaying,
 * and encode results as Base64 text or JPEG streams. Most operations come in pairs: the throwing
 * form checks its arguments up front, and the Try form turns those checks into a null result. Try
 * forms that take an Image mostly hand back the untouched input when the transform throws, while
 * forms that load from a path return null on any load or transform failure. Image-based operations
 * end in Transform, which copies the picture into a Bitmap, wraps it as BaseImage, lets the
 * transform object do the work and returns the Image of its result. The encoding helpers at the
 * end sit on top of the square and ratio-keeping thumbnails, JpegParms and GetImageCodecInfo.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Zenmevio.Client.Utils;

namespace Zenmevio.Utils
{
    /// <summary>
    /// Has no fields; every member is static and works only on its arguments and on the images it
    /// loads.
    /// </summary>
    public class ImageHelper
    {
        #region 图片缩略图

        /// <summary>
        /// 获取图片缩略图
        /// 固定宽度和高度，图像可能会平铺以保持该区域
        /// </summary>
        /// <param name="path">原始图片路径</param>
        /// <param name="width">缩略图宽度</param>
        /// <param name="height">缩略图高度</param>
        /// <returns></returns>
        public static Image GetThumbnailImage(string path, int width, int height)
        {
            // The existence check sits outside the try, so a missing file reaches the caller as
            // FileNotFoundException, while a file that exists but cannot be decoded, or a failing
            // scale, comes back as null.
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            try
            {
                // Image.FromFile keeps the file locked for as long as the loaded Image lives;
                // GetImage reads through a memory stream when a lock is unwanted.
                Image image = Image.FromFile(path);
                // Goes through the Image overload, which passes keepRatio false, so the result is
                // scaled to exactly width by height.
                return GetThumbnailImage(image, width, height);
            }
            catch
            {
                return null;
            }
            
        }
        /// <summary>
        /// Same path as GetThumbnailImage, but a missing file also gives null, so every failure
        /// looks the same to the caller.
        /// </summary>
        public static Image TryGetThumbnailImage(string path, int width, int height)
        {
            if (!File.Exists(path)) return null;
            try
            {
                Image image = Image.FromFile(path);
                return GetThumbnailImage(image, width, height);
            }
            catch
            {
                return null;
            }            
        }

        /// <summary>
        /// 获取图片缩略图
        /// 固定宽度和高度，图像可能会平铺以保持该区域
        /// </summary>
        /// <param name="image">原始图片</param>
        /// <param name="width">缩略图宽度</param>
        /// <param name="height">缩略图高度</param>
        /// <returns></returns>
        public static Image GetThumbnailImage(Image image, int width, int height)
        {
            if (image == null) throw new ArgumentNullException("image");
            // Fixed-size scaling: keepRatio false lets the output be stretched to fill width by
            // height.
            return GetThumbnailImage(image,width,height,false);
        }
        /// <summary>
        /// A null input gives null, but a failing scale gives back the caller's own image object,
        /// so the result alone does not show whether scaling happened.
        /// </summary>
        public static Image TryGetThumbnailImage(Image image, int width, int height)
        {
            if (image == null) return null;
            try
            {
                return GetThumbnailImage(image, width, height, false);
            }
            catch
            {
                // This is the input instance, not a copy; disposing the result also disposes the
                // caller's original.
                return image;
            }  
        }

        /// <summary>
        /// 获取图片缩略图
        /// 根据KeepRatio指定的参数，会保持原始图片大小的宽高比例
        /// </summary>
        /// <param name="image">原始图片</param>
        /// <param name="width">缩略图宽度</param>
        /// <param name="height">缩略图高度</param>
        /// <param name="keepRatio">指示是否按照原始图片大小的宽高比例</param>
        /// <returns></returns>
        public static Image GetThumbnailImage(Image image,int width,int height,bool keepRatio)
        {
            if (image == null) throw new ArgumentNullException("image");
            // ImpScaleTransform decides the output size from width, height and keepRatio;
            // Transform works on a Bitmap copy, so the caller's image is not altered.
            return Transform(image, new ImpScaleTransform(width, height, keepRatio));
        }
        public static Image TryGetThumbnailImage(Image image, int width, int height, bool keepRatio)
        {
            if (image == null) return null;
            try
            {
                // Exceptions from the scale transform are swallowed here, and the catch below
                // returns the original instead.
                return Transform(image, new ImpScaleTransform(width, height, keepRatio));
            }
            catch
            {
                return image;
            }
        }

        /// <summary>
        /// 获取图片方形缩略图
        /// </summary>
        /// <param name="path">原始图片路径</param>
        /// <param name="size">缩略图大小</param>
        /// <returns></returns>
        public static Image GetSquareThumbnailImage(string path, int size)
        {
            // Square thumbnails follow the same pattern as the fixed-size ones: a missing file
            // throws, and a decode or transform failure gives null.
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            try
            {
                Image image = Image.FromFile(path);
                return GetSquareThumbnailImage(image, size);
            }
            catch
            {
                return null;
            }
            
        }
        public static Image TryGetSquareThumbnailImage(string path, int size)
        {
            // Missing file, undecodable file and failing transform all give null.
            if (!File.Exists(path)) return null;
            try
            {
                Image image = Image.FromFile(path);
                return GetSquareThumbnailImage(image, size);
            }
            catch
            {
                return null;
            }            
        }

        /// <summary>
        /// 获取图片方形缩略图
        /// </summary>
        /// <param name="image">原始图片</param>
        /// <param name="size">缩略图大小</param>
        /// <returns></returns>
        public static Image GetSquareThumbnailImage(Image image, int size)
        {
            if (image == null) throw new ArgumentNullException("image");            
            // ImpSquareScaleTransform takes a single edge length; Image2Jpg and
            // GetHighQualifiedJpegStream build on this path.
            return Transform(image, new ImpSquareScaleTransform(size));
        }
        public static Image TryGetSquareThumbnailImage(Image image, int size)
        {
            if (image == null) return null;
            try
            {
                return Transform(image, new ImpSquareScaleTransform(size));
            }
            catch
            {
                // Returns the unsquared input instance on failure.
                return image;
            }            
        }
        #endregion

        #region 生成带水印的图片

        /// <summary>
        /// 获取动态GIF图片
        /// </summary>
        /// <param name="path">原始图片路径</param>
        /// <param name="width">缩略图宽度</param>
        /// <param name="height">缩略图高度</param>
        /// <param name="keepRatio">指示是否按照原始图片大小的宽高比例</param>
        /// <returns></returns>
        public static Image GetScaleGifImage(string path, int width, int height, bool keepRatio)
        {
            if (!File.Exists(path)) throw new ArgumentNullException(path);
            try
            {
                Image image = Image.FromFile(path);
                return GetScaleGifImage(image, width, height, keepRatio);
            }
            catch
            {
                return null;
            }
            
        }
        public static Image TryGetScaleGifImage(string path, int width, int height, bool keepRatio)
        {
            // Every failure, including a missing file, is reported as null.
            if (!File.Exists(path)) return null;
            try
            {
                Image image = Image.FromFile(path);
                return GetScaleGifImage(image, width, height, keepRatio);
            }
            catch
            {
                return null;
            }            
        }

        /// <summary>
        /// 获取动态GIF图片
        /// </summary>
        /// <param name="image">原始图片</param>
        /// <param name="width">缩略图宽度</param>
        /// <param name="height">缩略图高度</param>
        /// <param name="keepRatio">指示是否按照原始图片大小的宽高比例</param>
        /// <returns></returns>
        public static Image GetScaleGifImage(Image image, int width, int height, bool keepRatio)
        {
            if (image == null) throw new ArgumentNullException("image");
            
            return null;            
        }
        public static Image TryGetScaleGifImage(Image image, int width, int height, bool keepRatio)
        {
            if (image == null) return null;
            
            return null;               
        }

        /// <summary>
        /// 获取透明度图片
        /// </summary>
        /// <param name="path">原始图片路径</param>
        /// <param name="percentage">透明度 范围:0~1</param>
        /// <returns></returns>
        public static Image GetTransparentImage(string path, float percentage)
        {
            // percentage is handed on unchanged; the 0 to 1 range named in the doc comment is not
            // checked in this method.
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            try
            {
                Image image = Image.FromFile(path);
                return GetTransparentImage(image, percentage);
            }
            catch
            {
                return null;
            }
            
        }
        public static Image TryGetTransparentImage(string path, float percentage)
        {
            // Any failure, including a missing file, gives null.
            if (!File.Exists(path)) return null;
            try
            {
                Image image = Image.FromFile(path);
                return GetTransparentImage(image, percentage);
            }
            catch
            {
                return null;
            }            
        }

        /// <summary>
        /// 获取透明度图片
        /// </summary>
        /// <param name="image">原始图片</param>
        /// <param name="percentage">透明度 范围:0~1</param>
        /// <returns></returns>
        public static Image GetTransparentImage(Image image, float percentage)
        {
            if (image == null) throw new ArgumentNullException("image");
            // ImpAlphaBlendingTransform receives the factor; the blended result is a new image and
            // the input stays as it was.
            return Transform(image, new ImpAlphaBlendingTransform (percentage));
        }
        public static Image TryGetTransparentImage(Image image, float percentage)
        {
            if (image == null) return null;
            try
            {
                return Transform(image, new ImpAlphaBlendingTransform(percentage));
            }
            catch
            {
                // On failure the caller gets its own, unblended image back.
                return image;
            }            
        }
        #endregion

        #region 图片旋转

        /// <summary>
        /// 图片旋转
        /// 顺时针旋转
        /// </summary>
        /// <param name="path">原始图片路径</param>
        /// <param name="angle">选择角度(正数:顺时针 负数:逆时针)</param>
        /// <returns></returns>
        public static Image RotateImage(string path,float angle)
        {
            if (!File.Exists(path)) throw new FileNotFoundException(path);

            try
            {
                Image image = Image.FromFile(path);
                // Because angle is a float, this binds to the float-angle overload, not to the
                // RotateFlipType one.
                return RotateImage(image, angle);
            }
            catch
            {
                return null;
            }
            
        }
        public static Image TryRotateImage(string path, float angle)
        {
            if (!File.Exists(path)) return null;

            try
            {
                Image image = Image.FromFile(path);
                return RotateImage(image, angle);
            }
            catch
            {
                return null;
            }            
        }

        /// <summary>
        /// 图片旋转
        /// 顺时针旋转
        /// </summary>
        /// <param name="image">原始图片</param>
        /// <param name="angle">选择角度(角度值:0.0到360.0)</param>
        /// <returns></returns>
        public static Image RotateImage(Image image, float angle)
        {
            if (image == null) throw new ArgumentNullException("image");

            return null;
        }
        public static Image TryRotateImage(Image image, float angle)
        {
            if (image == null) return null ;
            return null; 
        }

        /// <summary>
        /// 图片旋转
        /// </summary>
        /// <param name="image">原始图片</param>
        /// <param name="rotateFlipType">旋转方式</param>
        /// <returns></returns>
        public static Image RotateImage(Image image,RotateFlipType rotateFlipType)
        {
            // Rotation here works in place: RotateFlip changes the passed image and the same
            // instance is returned, so the caller's original is altered and no copy exists.
            if (image == null) throw new ArgumentNullException("image");

            try
            {
                // Quarter turns swap the sides, e.g. Rotate90FlipNone on a 100×50 image leaves it
                // 50×100, while Rotate180FlipNone keeps 100×50.
                image.RotateFlip(rotateFlipType);
                return image;
            }
            catch
            {
                // Even this non-Try form reports a failing RotateFlip as null rather than
                // throwing.
                return null;
            }            
        }
        /// <summary>
        /// Unlike most Try forms taking an Image, a failure here yields null, not the input.
        /// </summary>
        public static Image TryRotateImage(Image image, RotateFlipType rotateFlipType)
        {
            if (image == null) return null;

            try
            {
                image.RotateFlip(rotateFlipType);
                return image;
            }
            catch
            {
                return null;
            }            
        }
        #endregion

        #region 图片切片
        /// <summary>
        /// 图片切片
        /// </summary>
        /// <param name="path">原始图片路径</param>
        /// <param name="x">X起始位置</param>
        /// <param name="y">Y起始位置</param>
        /// <param name="height">高</param>
        /// <param name="width">宽</param>
        /// <returns></returns>
        public static Image GetSlicedImage(string path, int x, int y, int width, int height)
        {
            // Slicing by path: a missing file throws, and a decode or slice failure gives null.
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            try
            {
                Image image = Image.FromFile(path);
                return GetSlicedImage(image, x, y, width, height);
            }
            catch
            {
                return null;
            }            
        }
        public static Image TryGetSlicedImage(string path, int x, int y, int width, int height)
        {
            if (!File.Exists(path)) return null;
            try
            {
                Image image = Image.FromFile(path);
                return GetSlicedImage(image, x, y, width, height);
            }
            catch
            {
                return null;
            }
            
        }

        /// <summary>
        /// 图片切片
        /// </summary>
        /// <param name="image">原始图片</param>
        /// <param name="x">X起始位置</param>
        /// <param name="y">Y起始位置</param>
        /// <param name="height">高</param>
        /// <param name="width">宽</param>
        /// <returns></returns>
        public static Image GetSlicedImage(Image image, int x, int y, int width, int height)
        {
            if (image == null) throw new ArgumentNullException ("image");
            
            // ImpSliceTransform receives the start point and the size in the order x, y, width,
            // height, the same order as this method's parameters.
            return Transform(image, new ImpSliceTransform(x, y, width, height));
        }
        public static Image TryGetSlicedImage(Image image, int x, int y, int width, int height)
        {
            if (image == null) return null;
            try
            {
                return Transform(image, new ImpSliceTransform(x, y, width, height));
            }
            catch
            {
                // A failing slice returns the whole, unsliced input instance.
                return image;
            }            
        }

        #endregion

        #region 图片叠加

        /// <summary>
        /// 图片叠加
        /// 会覆盖原始图片
        /// </summary>
        /// <param name="path">原始图片路径</param>
        /// <param name="overlapImage">叠加图片</param>
        /// <param name="x">X起始位置</param>
        /// <param name="y">Y起始位置</param>
        /// <returns></returns>
        public static Image SetOverlapImage(string path, Image overlapImage, int x, int y)
        {
            // Both checks run before the try, so a missing base file or a null overlay throws
            // instead of returning null.
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            if (overlapImage == null) throw new ArgumentNullException("overlapImage");
            try
            {
                Image orignalImage = Image.FromFile(path);
                // The overlay's own Width and Height are used as the target size, so it is
                // requested at its natural size at (x, y).
                return SetOverlapImage(orignalImage, overlapImage, x, y, overlapImage.Width, overlapImage.Height);
            }
            catch
            {
                return null;
            }
        }
        public static Image TrySetOverlapImage(string path, Image overlapImage, int x, int y)
        {
            if (!File.Exists(path)) return null;
            if (overlapImage == null) return null;
            try
            {
                // The loaded base file becomes the image Transform copies; the overlay object is
                // passed through as given.
                Image orignalImage = Image.FromFile(path);
                return SetOverlapImage(orignalImage, overlapImage, x, y, overlapImage.Width, overlapImage.Height);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 图片叠加
        /// </summary>
        /// <param name="orignalImage">原始图片</param>
        /// <param name="overlapPath">叠加图片路径</param>
        /// <param name="x">X起始位置</param>
        /// <param name="y">Y起始位置</param>
        /// <returns></returns>
        public static Image SetOverlapImage(Image orignalImage, string overlapPath, int x, int y)
        {
            if (orignalImage == null) throw new ArgumentNullException("orignalImage");
            // The overlay file is checked before the try, so a missing overlay throws while an
            // undecodable one gives null.
            if (!File.Exists(overlapPath)) throw new FileNotFoundException(overlapPath);
            try
            {
                Image overlapImage = Image.FromFile(overlapPath);
                return SetOverlapImage(orignalImage, overlapImage, x, y, overlapImage.Width, overlapImage.Height);
            }
            catch
            {
                return null;
            }
        }
        public static Image TrySetOverlapImage(Image orignalImage, string overlapPath, int x, int y)
        {
            if (orignalImage == null) return null;
            if (!File.Exists(overlapPath)) return null;
            try
            {
                Image overlapImage = Image.FromFile(overlapPath);
                return SetOverlapImage(orignalImage, overlapImage, x, y, overlapImage.Width, overlapImage.Height);
            }
            catch
            {
                // A failing load or overlay returns the base image untouched.
                return orignalImage;
            }
        }

        /// <summary>
        /// 图片叠加
        /// 会覆盖原始图片
        /// </summary>
        /// <param name="path">原始图片路径</param>
        /// <param name="overlapPath">叠加图片路径</param>
        /// <param name="x">X起始位置</param>
        /// <param name="y">Y起始位置</param>
        /// <returns></returns>
        public static Image SetOverlapImage(string path, string overlapPath, int x, int y)
        {
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            if (!File.Exists(overlapPath)) throw new FileNotFoundException(overlapPath);
            try
            {
                // The overlay file is loaded before the base file, so when the overlay cannot be
                // decoded the base file is never opened.
                Image overlapImage = Image.FromFile(overlapPath);
                Image orignalImage = Image.FromFile(path);
                return SetOverlapImage(orignalImage, overlapImage, x, y, overlapImage.Width, overlapImage.Height);
            }
            catch
            {
                return null;
            }            
        }
        public static Image TrySetOverlapImage(string path, string overlapPath, int x, int y)
        {
            if (!File.Exists(path)) return null;
            if (!File.Exists(overlapPath)) return null;
            try
            {
                Image overlapImage = Image.FromFile(overlapPath);
                Image orignalImage = Image.FromFile(path);
                return SetOverlapImage(orignalImage, overlapImage, x, y, overlapImage.Width, overlapImage.Height);
            }
            catch
            {
                return null;
            }           
        }

        /// <summary>
        /// 图片叠加
        /// 会覆盖原始图片
        /// </summary>
        /// <param name="path">原始图片路径</param>
        /// <param name="overlapPath">叠加图片路径</param>
        /// <param name="x">X起始位置</param>
        /// <param name="y">Y起始位置</param>
        /// <param name="height">高</param>
        /// <param name="width">宽</param>
        /// <returns></returns>
        public static Image SetOverlapImage(string path, string overlapPath, int x, int y, int width, int height)
        {
            // Takes an explicit target size for the overlay instead of its natural Width and
            // Height.
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            if (!File.Exists(overlapPath)) throw new FileNotFoundException(overlapPath);
            try
            {
                Image overlapImage = Image.FromFile(overlapPath);
                Image orignalImage = Image.FromFile(path);
                return SetOverlapImage(orignalImage, overlapImage, x, y, width, height);
            }
            catch
            {
                return null;
            }            
        }
        /// <summary>
        /// All failures, including either file missing, give null.
        /// </summary>
        public static Image TrySetOverlapImage(string path, string overlapPath, int x, int y, int width, int height)
        {
            if (!File.Exists(path)) return null;
            if (!File.Exists(overlapPath)) return null;
            try
            {
                Image overlapImage = Image.FromFile(overlapPath);
                Image orignalImage = Image.FromFile(path);
                return SetOverlapImage(orignalImage, overlapImage, x, y, width, height);
            }
            catch
            {
                return null;
            }
       }

        /// <summary>
        /// Image base with overlay from a file and explicit size; a null base or missing overlay
        /// file throws, and later failures give null.
        /// </summary>
        public static Image SetOverlapImage(Image orignalImage, string overlapPath, int x, int y, int width, int height)
        {
            if (orignalImage == null) throw new ArgumentNullException("orignalImage");
            if (!File.Exists(overlapPath)) throw new FileNotFoundException(overlapPath);
            try
            {
                Image overlapImage = Image.FromFile(overlapPath);
                return SetOverlapImage(orignalImage, overlapImage, x, y, width, height);
            }
            catch
            {
                return null;
            }           
        }
        /// <summary>
        /// Missing inputs give null, but once both exist a failing load or overlay returns the base
        /// image.
        /// </summary>
        public static Image TrySetOverlapImage(Image orignalImage, string overlapPath, int x, int y, int width, int height)
        {
            if (orignalImage == null) return null;
            if (!File.Exists(overlapPath)) return null;
            try
            {
                Image overlapImage = Image.FromFile(overlapPath);
                return SetOverlapImage(orignalImage, overlapImage, x, y, width, height);
            }
            catch
            {
                return orignalImage;
            }           
        }

        /// <summary>
        /// Base from a file, overlay object supplied, explicit size; load or overlay failures give
        /// null.
        /// </summary>
        public static Image SetOverlapImage(string path, Image overlapImage, int x, int y, int width, int height)
        {
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            if (overlapImage == null) throw new ArgumentNullException("overlapImage");
            try
            {
                Image orignalImage = Image.FromFile(path);
                return SetOverlapImage(orignalImage, overlapImage, x, y, width, height);
            }
            catch
            {
                return null;
            }           
        }
        /// <summary>
        /// Every failure here gives null, including a null overlay.
        /// </summary>
        public static Image TrySetOverlapImage(string path, Image overlapImage, int x, int y, int width, int height)
        {
            if (!File.Exists(path)) return null ;
            if (overlapImage == null) return null;
            try
            {
                Image orignalImage = Image.FromFile(path);
                return SetOverlapImage(orignalImage, overlapImage, x, y, width, height);
            }
            catch
            {
                return null;
            }          
        }
        /// <summary>
        /// 图片叠加
        /// 覆盖原始图片
        /// </summary>
        /// <param name="image">原始图片</param>
        /// <param name="overlapImage">叠加图片</param>
        /// <param name="x">X起始位置</param>
        /// <param name="y">Y起始位置</param>
        /// <param name="height">高</param>
        /// <param name="width">宽</param>
        /// <returns></returns>
        public static Image SetOverlapImage(Image image, Image overlapImage, int x, int y, int width, int height)
        {
            if (image == null) throw new ArgumentNullException("image");
            if (overlapImage == null) throw new ArgumentNullException("overlapImage");
            // Only the base image is copied by Transform; the overlay object is used as passed, so
            // it must stay undisposed until this returns.
            return Transform(image, new ImpOverlayTranform(overlapImage, x, y, width, height));
        }
        public static Image TrySetOverlapImage(Image image, Image overlapImage, int x, int y, int width, int height)
        {
            if (image == null) return null;
            if (overlapImage == null) return null;

            try
            {
                return Transform(image, new ImpOverlayTranform(overlapImage, x, y, width, height));
            }
            catch
            {
                // A failing overlay returns the base image instance unchanged.
                return image;
            }
            
        }

        /// <summary>
        /// The Ex overloads mirror SetOverlapImage but finish in ImpOverlayTranformEx, with the
        /// overlay's natural size when none is given.
        /// </summary>
        public static Image SetOverlapImageEx(Image originalImage, string overlapPath, int x, int y)
        {
            if (originalImage == null) throw new ArgumentNullException("originalImage");
            if (!File.Exists(overlapPath)) throw new FileNotFoundException(overlapPath);
            try
            {
                // Image.FromFile runs inside the try, so an undecodable overlay file gives null.
                return SetOverlapImageEx(originalImage, Image.FromFile(overlapPath), x, y);
            }
            catch
            {
                return null;
            }
            
        }

        public static Image TrySetOverlapImageEx(Image originalImage, string overlapPath, int x, int y)
        {
            if (originalImage == null) return null;
            if (!File.Exists(overlapPath)) return null;
            try
            {
                return SetOverlapImageEx(originalImage, Image.FromFile(overlapPath), x, y);
            }
            catch
            {
                // Failure after the checks returns the base image untouched.
                return originalImage;
            }            
        }

        public static Image SetOverlapImageEx(string path, Image overlapImage, int x, int y)
        {
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            if (overlapImage == null) throw new ArgumentNullException("overlapImage");
            try
            {
                // The base file is decoded inside the try, so a broken base file gives null rather
                // than an exception.
                return SetOverlapImageEx(Image.FromFile(path), overlapImage, x, y);
            }
            catch
            {
                return null;
            }
            
        }

        public static Image TrySetOverlapImageEx(string path, Image overlapImage, int x, int y)
        {
            if (!File.Exists(path)) return null;
            if (overlapImage == null) return null;
            try
            {
                return SetOverlapImageEx(Image.FromFile(path), overlapImage, x, y);
            }
            catch
            {
                return null;
            }            
        }

        /// <summary>
        /// The null checks throw, but any exception from the overlay itself is caught below and
        /// reported as null.
        /// </summary>
        public static Image SetOverlapImageEx(Image originalImage, Image overlapImage, int x, int y)
        {
            if (originalImage == null) throw new ArgumentNullException("originalImage");
            if (overlapImage == null) throw new ArgumentNullException("overlapImage");
            try
            {
                // Natural overlay size, e.g. a 64×32 overlay is requested with width 64 and height
                // 32.
                return SetOverlapImageEx(originalImage, overlapImage, x, y, overlapImage.Width, overlapImage.Height);
            }
            catch
            {
                return null;
            }
            
        }

        /// <summary>
        /// Unlike most Try forms taking an Image, a failure here returns null rather than
        /// originalImage.
        /// </summary>
        public static Image TrySetOverlapImageEx(Image originalImage, Image overlapImage, int x, int y)
        {
            if (originalImage == null) return null;
            if (overlapImage == null) return null;
            try
            {
                return SetOverlapImageEx(originalImage, overlapImage, x, y, overlapImage.Width, overlapImage.Height);
            }
            catch
            {
                return null;
            }            
        }

        public static Image SetOverlapImageEx(string path, Image overlapImage, int x, int y, int width, int height)
        {
            if (!File.Exists(path)) throw new FileNotFoundException(path);
            if (overlapImage == null) throw new ArgumentNullException("overlapImage");
            try
            {
                // Decoding the base file and running the overlay share one try, so either failure
                // gives null.
                return SetOverlapImageEx(Image.FromFile(path), overlapImage, x, y, width, height);
            }
            catch
            {
                return null;
            }            
        }
        public static Image TrySetOverlapImageEx(string path, Image overlapImage, int x, int y, int width, int height)
        {
            if (!File.Exists(path)) return null;
            if (overlapImage == null) return null;
            try
            {
                return SetOverlapImageEx(Image.FromFile(path), overlapImage, x, y, width, height);
            }
            catch
            {
                return null;
            }            
        }

        public static Image SetOverlapImageEx(Image image, Image overlapImage, int x, int y, int width, int height)
        {
            if (image == null) throw new ArgumentNullException("image");
            if (overlapImage == null) throw new ArgumentNullException("overlapImage");
            // ImpOverlayTranformEx receives the overlay object unchanged together with the target
            // rectangle.
            return Transform(image, new ImpOverlayTranformEx(overlapImage, x, y, width, height));
        }
        public static Image TrySetOverlapImageEx(Image image, Image overlapImage, int x, int y, int width, int height)
        {
            if (image == null) return null;
            if (overlapImage == null) return null;
            try
            {
                return Transform(image, new ImpOverlayTranformEx(overlapImage, x, y, width, height));
            }
            catch
            {
                // A failing Ex overlay gives back the base image instance.
                return image;
            }            
        }
        #endregion

        #region 变换器

        /// <summary>
        /// 批量执行图像处理
        /// </summary>
        /// <param name="tasks">指定一个转换任务集合</param>
        public static void BatchTransform(TransformTaskCollection tasks)
        {
            // Tasks run one after another in the collection's order; an exception from one task
            // ends the loop, so later tasks are not run.
            foreach (TransformTask task in tasks)
            {
                Transform(task.Image, task.tf);
            }
        }

        /// <summary>
        /// 图像变换
        /// </summary>
        /// <param name="filePath">图片存储路径</param>
        /// <param name="tf">变幻器</param>
        /// <returns></returns>
        public static Image Transform(string filePath, IImageTransform tf)
        {
            // No existence check here: a missing path raises FileNotFoundException from
            // Image.FromFile.
            Image img = Image.FromFile(filePath);
            return Transform(img, tf);
        }

        /// <summary>
        /// 图像变换
        /// </summary>
        /// <param name="stream">流</param>
        /// <param name="tf">变幻器</param>
        /// <returns></returns>
        public static Image Transform(Stream stream, IImageTransform tf)
        {
            // The stream is neither rewound nor closed; it belongs to the caller.
            Image img = Image.FromStream(stream);
            return Transform(img, tf);
        }

        /// <summary>
        /// 图像变换
        /// </summary>
        /// <param name="image">原始图片</param>
        /// <param name="tf">变幻器</param>
        /// <returns></returns>
        public static Image Transform(Image image, IImageTransform tf)
        {
            // The Bitmap copy takes only the currently active frame, so an animated GIF loses its
            // other frames here; the using disposes the copy on return, so the result of tf must
            // not be that copy or depend on it.
            using (Bitmap bitmap = new Bitmap(image))
            {
                return Transform(bitmap, tf);
            }
        }

        /// <summary>
        /// 图像变换
        /// </summary>
        /// <param name="bitmap">位图</param>
        /// <param name="tf">变幻器</param>
        /// <returns></returns>
        public static Image Transform(Bitmap bitmap, IImageTransform tf)
        {
            // BaseImage wraps the bitmap so the IImage overload below can hand it to the transform
            // object.
            BaseImage baseImage = new BaseImage(bitmap);
            return Transform(baseImage, tf);
        }

        /// <summary>
        /// 图像变换
        /// </summary>
        /// <param name="image">图片</param>
        /// <param name="tf">变幻器</param>
        /// <returns></returns>
        public static Image Transform(IImage image, IImageTransform tf)
        {
            // Only the Image part of the transform's result is returned.
            return tf.Transform(image).Image;
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// 检测是否是有效的图片文件
        /// </summary>
        /// <param name="path">物理路径</param>
        /// <returns></returns>
        public static bool IsImageFile(string path)
        {
            try
            {
                // The file counts when it decodes as a picture; false for a missing or
                // unreadable one.
                using (Image image = Image.FromFile(path))
                {
                    // Returning inside the using still disposes the decoded image, so the check
                    // leaves no file lock behind.
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Loads the picture of a file without keeping the file open or locked; an animated GIF
        /// keeps its frames. Null when the file is missing or no picture.
        /// </summary>
        public static Image GetImage(string path)
        {
            try
            {
                // The stream must live as long as the image, which reads frames from it.
                return Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Decodes the Base64 text, then scales it to a fixed width by height.
        /// </summary>
        public static Image Base64ToImage(string strInput, int width, int height)
        {
            Image image = Base64ToImage(strInput);
            // Uses the throwing, ratio-ignoring thumbnail, so a bad size can throw here, while a
            // failed decode skips scaling and returns null.
            if (image != null) return GetThumbnailImage(image, width, height);
            return image;
        }

        public static Image Base64ToImage(string strInput)
        {
            try
            {
                // Invalid Base64 raises FormatException and null text raises
                // ArgumentNullException; both are logged through ClientLogger and become null.
                byte[] imgBytes = Convert.FromBase64String(strInput);
                // The stream must live as long as the image, which reads from it.
                return Image.FromStream(new MemoryStream(imgBytes));
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            return null;
        }

        public static string Image2Base64(Image image, int size)
        {
            // Square output: the same value is used for width and height.
            return Image2Base64(image, size, size);
        }

        public static string Image2Base64(Image image, int width, int height)
        {
            string imgBase64 = string.Empty;
            try
            {
                // keepRatio true keeps the shape, so the scaled picture may be smaller than width
                // by height on one side.
                using (Image img = GetThumbnailImage(image, width, height, true))
                {
                    // A fixed width by height canvas, so the Base64 output always has exactly the
                    // requested size.
                    using (Bitmap bitmap = new Bitmap(width, height))
                    {
                        using (Graphics graph = Graphics.FromImage(bitmap))
                        {
                            //如果缩略图不是正规的正方形，用白色填充
                            graph.FillRectangle(new SolidBrush(Color.White), 0, 0, width, height);
                            // Drawn at the top-left corner, so spare area stays white on the right
                            // or at the bottom, e.g. if a 200×100 picture scales to 64×32 on a
                            // 64×64 canvas, the lower 32 rows stay white.
                            graph.DrawImage(img, 0, 0); 
                            // A bitmap created in memory has a raw format with no matching
                            // encoder, so this takes the JPEG branch of the one-argument
                            // Image2Base64.
                            return Image2Base64(bitmap);
                        }                        
                    }  
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            // Reached only after an exception has been logged; the caller gets an empty string,
            // never null.
            return imgBase64;
        }

        public static string Image2Base64(Image image)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Keeps the source format when an encoder exists for it, e.g. a picture loaded
                    // from a PNG file stays PNG; any other format is written as JPEG at quality
                    // 95.
                    if (GetImageCodecInfo (image.RawFormat) != null)
                    {
                        image.Save(ms, image.RawFormat);
                    }
                    else
                    {
                        image.Save(ms, GetImageCodecInfo(ImageFormat.Jpeg), JpegParms());
                    }
                    // ToArray copies the whole written buffer, so the stream position does not
                    // need resetting first.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                // A null image or a failing save is logged and reported as an empty string.
                return string.Empty;
            }
        }

        public static Image Image2Jpg(Image input)
        {
            // The edge length is the input's width, e.g. a 300×200 input asks for a 300 square.
            return Image2Jpg(input, input.Width);
        }

        public static Image TryImage2Jpg(Image input)
        {
            return TryImage2Jpg(input, input.Width);
        }

        public static Image Image2Jpg(Image input, int size)
        {
            // Returns the square thumbnail as an Image; JPEG encoding only happens in the stream
            // variants.
            return GetSquareThumbnailImage(input, size);
        }

        public static Image TryImage2Jpg(Image input, int size)
        {
            return TryGetSquareThumbnailImage(input, size);
        }

        public static MemoryStream Image2JpgStream(Image input)
        {
            // Same edge rule as Image2Jpg: the square's side is input.Width.
            return Image2JpgStream(input, input.Width);
        }

        public static MemoryStream TryImage2JpgStream(Image input)
        {
            return TryImage2JpgStream(input, input.Width);
        }

        public static MemoryStream Image2JpgStream(Image input, int size)
        {
            MemoryStream output = null;
            output = new MemoryStream();
            // Saved with the default JPEG encoder settings, not the quality 95 of JpegParms.
            Image2Jpg(input, size).Save(output, ImageFormat.Jpeg);
            // The stream's position is at its end after Save; callers must set Position to 0
            // before reading it.
            return output;
        }

        public static MemoryStream TryImage2JpgStream(Image input, int size)
        {
            MemoryStream output = null;
            try
            {
                output = new MemoryStream();
                Image2Jpg(input, size).Save(output, ImageFormat.Jpeg);
            }
            catch
            {
            }
            // A stream is returned even when encoding failed, so callers must check Length rather
            // than null to spot failure.
            return output;
        }

        // MemoryStream 由主逻辑创建，此处需要Dispose但不能Close
        // 主逻辑需要Using(MemoryStream){}
        public static void GetHighQualifiedJpegStream(MemoryStream ms, string path, int size)
        {
            // White is the default background for the parts of the square the picture does not
            // cover.
            GetHighQualifiedJpegStream(ms, path, size, Color.White);
        }

        public static void GetHighQualifiedJpegStream(MemoryStream ms, string path, int size, Color bgColor)
        {
            // The path is decoded with Image.FromFile, so a missing file throws
            // FileNotFoundException.
            GetHighQualifiedJpegStream(ms, Image.FromFile(path), size, bgColor);
        }

        // MemoryStream 由主逻辑创建，此处需要Dispose但不能Close
        // 主逻辑需要Using(MemoryStream){}
        public static void TryGetHighQualifiedJpegStream(MemoryStream ms, string path, int size)
        {
            TryGetHighQualifiedJpegStream(ms, path, size, Color.White);
        }

        public static void TryGetHighQualifiedJpegStream(MemoryStream ms, string path, int size, Color bgColor)
        {
            try
            {
                // Every exception, from loading or encoding, is swallowed; ms may be left empty or
                // only partly written.
                GetHighQualifiedJpegStream(ms, Image.FromFile(path), size, bgColor);
            }
            catch
            {
            }
        }

        // MemoryStream 由主逻辑创建，此处需要Dispose但不能Close
        // 主逻辑需要Using(MemoryStream){}
        public static void GetHighQualifiedJpegStream(MemoryStream ms, Image input, int size)
        {
            GetHighQualifiedJpegStream(ms, input, size, Color.White);
        }

        public static void GetHighQualifiedJpegStream(MemoryStream ms, Image input, int size, Color bgColor)
        {
            // Both null checks run before any work, so nothing is written to ms when either
            // argument is missing.
            if (ms == null)
            {
                throw new ArgumentNullException("ms");
            }

            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // The square thumbnail is disposed when the using ends, after its pixels have been
            // drawn onto the canvas.
            using (Image temp = GetSquareThumbnailImage(input, size))
            {
                using (Bitmap image = new Bitmap(size, size))
                {
                    using (Graphics g = Graphics.FromImage(image))
                    {
                        // The background fills the whole size×size canvas first, so any area the
                        // thumbnail leaves uncovered shows bgColor in the JPEG.
                        g.FillRectangle(new SolidBrush(bgColor), 0, 0, size, size);
                        g.DrawImage(temp, 0, 0);
                        // Writes JPEG at quality 95 into the caller's stream and leaves its
                        // position at the end; ms is not disposed here.
                        image.Save(ms, GetImageCodecInfo(ImageFormat.Jpeg), JpegParms());
                    }
                }                
            }
        }

        public static void TryGetHighQualifiedJpegStream(MemoryStream ms, Image input, int size)
        {
            TryGetHighQualifiedJpegStream(ms, input, size, Color.White);
        }

        public static void TryGetHighQualifiedJpegStream(MemoryStream ms, Image input, int size, Color bgColor)
        {
            try
            {
                // Exceptions, including the null checks above, are swallowed, so ms may be
                // untouched.
                GetHighQualifiedJpegStream(ms, input, size, bgColor);
            }
            catch
            {
            }
        }

        public static EncoderParameters JpegParms()
        {
            GetImageCodecInfo(ImageFormat.Jpeg);
            // A single encoder parameter: JPEG quality on the 0 to 100 scale.
            EncoderParameters p = new EncoderParameters(1);
            // The L suffix selects the long constructor, which the JPEG quality parameter
            // requires.
            EncoderParameter qp = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 95L);
            p.Param[0] = qp;
            return p;
        }

        public static ImageCodecInfo GetImageCodecInfo(ImageFormat format)
        {
            // Only encoders are searched, so a format that GDI+ can read but not write yields
            // null.
            ImageCodecInfo[] codecInfos = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo codecInfo in codecInfos)
            {
                // Codecs are matched by format GUID, the first match wins, and null comes back
                // when no encoder has that GUID.
                if (codecInfo.FormatID == format.Guid)
                {
                    return codecInfo;
                }
            }
            return null;
        }

        public static int GetImageFrameCount(Image image)
        {
            try
            {
                // Counts frames along the first listed dimension, which for an animated GIF is its
                // time dimension.
                FrameDimension dimension = new FrameDimension(image.FrameDimensionsList[0]);
                return image.GetFrameCount(dimension);
            }
            catch
            {
                // Any failure, including a null image or an empty dimension list, is reported as a
                // single frame.
                return 1;
            }
        }
        #endregion

        #region 弃用的图片生成函数

        /// <summary>
        /// 生成带有Alpha通道的图片
        /// </summary>
        /// <param name="img"></param>
        /// <param name="percent"></param>
        [Obsolete ("请使用TryGetTransparentImage替代", true)]
        public static void SetAlphaImage(Image img, float percent)
        {
            // Marked obsolete with error set to true, so any call to this method fails to compile.
            Bitmap bitmap = new Bitmap(img);
            for (int i = 0; i < bitmap.Width; i++)
                {
                    for (int j = 0; j < bitmap.Height; j++)
                    {
                        Color color = bitmap.GetPixel(i, j);
                        // Fully transparent pixels are skipped, so scaling never touches them.
                        if (color.A > 0)
                        {
                            // Convert.ToInt32 rounds halves to even, e.g. A 255 at 0.5 gives 127.5
                            // and becomes 128, while A 200 at 0.5 gives 100; a value above 255
                            // makes Color.FromArgb throw.
                            int alpha = Convert.ToInt32(color.A * percent);
                            bitmap.SetPixel(i, j, Color.FromArgb(alpha, color.R, color.G, color.B));
                        }
                    }
                }
        }

        /// <summary>
        /// 生成Alpha半透明图
        /// </summary>
        /// <param name="img"></param>
        /// <param name="percent"></param>
        /// <returns></returns>
        [Obsolete("请使用TryGetTransparentImage替代", false)]
        public static Bitmap GetAlphaImage(Image img, float percent)
        {
            // The result of TryGetTransparentImage is copied into a new Bitmap; a null result
            // makes the Bitmap constructor fail.
            return new Bitmap(TryGetTransparentImage(img, percent));
        }

        /// <summary>
        /// 将彩色图片转为灰度图片
        /// </summary>
        /// <param name="source">彩色图片</param>
        /// <returns>灰度图片Bitmap</returns>
        public static Bitmap ConvertToGrayscale(Image source)
        {
            try
            {
                // The filter runs on a copy, so source itself is never handed to it.
                Bitmap copy = new Bitmap(source);
                // The three weights add up to exactly 1.0; any failure, from the copy or the
                // filter, gives null.
                return new Grayscale(0.2125f, 0.7154f, 0.0721f).Apply(copy);
            }
            catch
            {
                return null;
            }
        }

        #endregion
    }
}
