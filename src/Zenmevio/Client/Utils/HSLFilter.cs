/*
 * Adjusts the hue, saturation and lightness of bitmaps by two separate routes. Apply locks a
 * bitmap as 24-bit RGB, copies its bytes into a new bitmap and lets ProcessFilter convert each
 * pixel to HSL, remap luminance and saturation between the in/out ranges, rotate hue by
 * adjustHueValue and write it back, skipping pixels that match BackgroundColor. ExecuteFilter
 * instead sends 24-bit and 32-bit images to ExecuteRgb8, which does its own HSL round trip on a
 * 0–255 scale from the raw Hue, Saturation and Lightness values and never looks at the background
 * color. The Hue, Saturation and Lightness setters must run first, since they derive the ranges
 * and shifts used per pixel; ChangeImageColor does that and then calls Apply.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Zenmevio.Client.Utils
{
    public class HSLFilter : BasicFilter
    {
        /// <summary>
        /// Luminance ranges on the 0–1 scale: values inside inLuminance are stretched linearly onto
        /// outLuminance, and values outside it clamp to outLuminance's ends. Starting at 0–1 for
        /// both maps every value to itself.
        /// </summary>
        private DoubleRange inLuminance = new DoubleRange(0, 1.0);
        private DoubleRange inSaturation = new DoubleRange(0, 1.0);
        private DoubleRange outLuminance = new DoubleRange(0, 1.0);
        private DoubleRange outSaturation = new DoubleRange(0, 1.0);
        /// <summary>
        /// Clamped fractions in -1..1 that the private setters turn into the range pairs; the
        /// constructor stores 0.1 here without rebuilding the ranges, so the ranges stay 0–1 until
        /// Saturation or Lightness is set.
        /// </summary>
        private double adjustSaturationValue;
        private double adjustLuminanceValue;
        /// <summary>
        /// Hue shift in whole degrees, kept in 0..359 by AdjustHueValue and read only by
        /// ProcessFilter.
        /// </summary>
        private int adjustHueValue;
        /// <summary>
        /// Raw values as last given to the public properties; ExecuteRgb8 reads these directly
        /// instead of the derived ranges.
        /// </summary>
        private double _hue;
        private double _saturation;
        private double _lightness;
        public double Hue
        {
            get { return _hue; }
            set
            {
                _hue = value;
                // The int cast drops the fraction, so a hue of 12.7 shifts ProcessFilter by 12
                // degrees while ExecuteRgb8 still adds 12.7.
                AdjustHueValue = (int)value;
            }
        }
        public HSLFilter()
        {
            // No range is rebuilt here, so a fresh filter passed to Apply leaves luminance and
            // saturation as they are and only rotates hue by one degree.
            adjustSaturationValue = 0.1;
            adjustLuminanceValue = 0.1;
            adjustHueValue = 1;
        }

        #region Properties

        public double Saturation
        {
            get { return this._saturation; }
            set
            {
                // Values outside -100..100 are ignored and the previous setting stays; 50 becomes
                // 0.5, giving inSaturation 0..0.5 and outSaturation 0.5..1.
                if (value >= -100 && value <= 100)
                {
                    this._saturation = value;
                    this.AdjustSaturationValue = value / 100.0;
                }
            }
        }

        public double Lightness
        {
            get { return this._lightness; }
            set
            {
                if (value >= -100 && value <= 100)
                {
                    this._lightness = value;
                    // A Lightness of 30 becomes 0.3 / 1.5 = 0.2, so the luminance ranges shift by
                    // a fifth; ExecuteRgb8 uses the unscaled Lightness instead.
                    this.AdjustLuminanceValue = value / 100.0 / 1.5;/*这个这样处理时为了让亮度效果更好。*/
                }
            }
        }

        private int AdjustHueValue
        {
            set
            {
                this.adjustHueValue = value;
                // Wraps by whole turns into 0..359: -30 becomes 330 and 725 becomes 5.
                while (this.adjustHueValue < 0)
                {
                    this.adjustHueValue += 360;
                }

                while (this.adjustHueValue >= 360)
                {
                    this.adjustHueValue -= 360;
                }
            }
        }
        private double AdjustSaturationValue
        {
            set
            {
                adjustSaturationValue = Math.Max(-1.0, Math.Min(1.0, value));
                // A positive amount a maps 0..1-a onto a..1, and a negative one maps -a..1 onto
                // 0..1+a. Both ranges in a pair have equal width, so ProcessFilter's slope is 1
                // and the effect is an offset with clamping: for 0.5, n2 = 0.5, 0.2 becomes 0.7
                // and anything from 0.5 up becomes 1. At ±1 the input range collapses to one point
                // and every value clamps to a single end.
                if (adjustSaturationValue > 0)
                {
                    inSaturation = new DoubleRange(0, 1.0 - adjustSaturationValue);
                    outSaturation = new DoubleRange(adjustSaturationValue, 1.0);
                }
                else
                {
                    inSaturation = new DoubleRange(-adjustSaturationValue, 1.0);
                    outSaturation = new DoubleRange(0, 1.0 + adjustSaturationValue);
                }
            }
        }
        private double AdjustLuminanceValue
        {
            set
            {
                adjustLuminanceValue = Math.Max(-1.0, Math.Min(1.0, value));
                // Same mapping as AdjustSaturationValue, applied to luminance.
                if (adjustLuminanceValue > 0)
                {
                    inLuminance = new DoubleRange(0, 1.0 - adjustLuminanceValue);
                    outLuminance = new DoubleRange(adjustLuminanceValue, 1.0);
                }
                else
                {
                    inLuminance = new DoubleRange(-adjustLuminanceValue, 1.0);
                    outLuminance = new DoubleRange(0, 1.0 + adjustLuminanceValue);
                }
            }
        }
        #endregion

        #region Public methods
        /*同样是用与去背景色,并实现跟Hue的变化有关的变化滤镜*/
        public virtual Bitmap Apply(Bitmap image)
        {
            //locking the whole bitmap
            BitmapData imageData = image.LockBits(
                new Rectangle(0, 0, image.Width, image.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

            //execute filter
            Bitmap filterImage = this.Apply(imageData);

            //unlocking bit,继续记住这个操作.
            image.UnlockBits(imageData);

            // The caller's bitmap is only read; the returned bitmap is a new one that the caller
            // owns.
            return filterImage;
        }

        /// <summary>
        /// To apply hsl filter
        /// </summary>
        /// <param name="imageData"></param>
        /// <returns></returns>
        public virtual Bitmap Apply(BitmapData imageData)
        {
            // Only 24-bit RGB data is accepted because ProcessFilter steps three bytes per pixel;
            // Apply(Bitmap) always locks in this format.
            if (imageData.PixelFormat != PixelFormat.Format24bppRgb)
            {
                throw new ArgumentException();
            }

            int width = imageData.Width;
            int height = imageData.Height;
            //locking bit
            Bitmap resultImage = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            // The result has the same width and 24-bit format, so the byte-for-byte copy below
            // relies on its stride matching the source's row for row.
            BitmapData resultImageData = resultImage.LockBits(
                new Rectangle(0, 0, width, height),
                ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            //copy memory
            Win32.NativeMethods.memcpy(resultImageData.Scan0, imageData.Scan0, imageData.Stride * height);

            //execute filter
            ProcessFilter(resultImageData);

            //unlocking bit
            resultImage.UnlockBits(resultImageData);

            // All pixel work happened on the copy, so the source data is never written.
            return resultImage;
        }

        /// <summary>
        /// To process filter
        /// </summary>
        /// <param name="imageData"></param>
        protected unsafe void ProcessFilter(BitmapData imageData)
        {
            int width = imageData.Width;
            int height = imageData.Height;
            // Padding bytes at the end of each row; they are added after the x loop so pPixel
            // lands on the first pixel of the next row.
            int offset = imageData.Stride - width * 3;
            RGB rgb = new RGB();
            HSL hsl = new HSL();
            // to apply effect on Lumination
            double m1 = 0;
            double n1 = 0;

            // Slope and intercept of the linear stretch from inLuminance onto outLuminance; if the
            // input range is a single point both stay 0 and only the clamping branches below can
            // apply.
            if (inLuminance.Max != inLuminance.Min)
            {
                m1 = (outLuminance.Max - outLuminance.Min) / (inLuminance.Max - inLuminance.Min);
                n1 = outLuminance.Min - m1 * inLuminance.Min;
            }

            //to apply effect on Saturation
            double m2 = 0;
            double n2 = 0;
            // Same slope and intercept, for saturation.
            if (inSaturation.Max != inSaturation.Min)
            {
                m2 = (outSaturation.Max - outSaturation.Min) / (inSaturation.Max - inSaturation.Min);
                n2 = outSaturation.Min - m2 * inSaturation.Min;
            }
            //-------------------------------
            byte* pPixel = (byte*)imageData.Scan0;
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    // Pixels are stored blue, green, red in memory, hence the reversed indices.
                    rgb.Red = pPixel[2];
                    rgb.Green = pPixel[1];
                    rgb.Blue = pPixel[0];
                    // Pixels exactly equal to BackgroundColor are left as they are, so a
                    // background keeps its color through any adjustment.
                    if (this.BackgroundColor.R == rgb.Red && this.BackgroundColor.G == rgb.Green && BackgroundColor.B == rgb.Blue)
                    {
                        pPixel += 3;//这样不进行处理.
                        continue;
                    }

                    //To Work in HSL Color Space
                    ColorConverter.RGB2HSL(rgb, hsl);

                    //apply on Luminance
                    if (hsl.Luminance >= inLuminance.Max)
                    {
                        hsl.Luminance = outLuminance.Max;
                    }
                    else if (hsl.Luminance <= inLuminance.Min)
                    {
                        hsl.Luminance = outLuminance.Min;
                    }
                    else
                    {
                        // With the default 0..1 ranges m1 = 1 and n1 = 0, leaving luminance
                        // unchanged.
                        hsl.Luminance = m1 * hsl.Luminance + n1;
                    }

                    //apply on Saturation
                    if (hsl.Saturation >= inSaturation.Max)
                    {
                        hsl.Saturation = outSaturation.Max;
                    }
                    else if (hsl.Saturation <= inSaturation.Min)
                    {
                        hsl.Saturation = outSaturation.Min;
                    }
                    else
                    {
                        hsl.Saturation = m2 * hsl.Saturation + n2;
                    }

                    //ti apply on Hue
                    //there is not special condition for Hue
                    hsl.Hue += adjustHueValue;
                    // adjustHueValue is at most 359, so a single subtraction brings the sum back
                    // into range.
                    if (hsl.Hue > 360)
                    {
                        hsl.Hue -= 360;
                    }

                    ColorConverter.HSL2RGB(hsl, rgb);

                    pPixel[2] = rgb.Red;
                    pPixel[1] = rgb.Green;
                    pPixel[0] = rgb.Blue;

                    pPixel += 3;
                }// end of x
                pPixel += offset;
            }// end of y
        }
        #endregion

        #region process RGB8 image
        public override Image ExecuteFilter(Image img)
        {
            // Only 24-bit and 32-bit RGB formats are processed; grayscale, 48-bit and every other
            // format come back as the same object, unchanged.
            switch (img.PixelFormat)
            {
                case PixelFormat.Format16bppGrayScale:
                    return img;
                case PixelFormat.Format24bppRgb:
                case PixelFormat.Format32bppRgb:
                    break;

                case PixelFormat.Format32bppArgb:
                    return ExecuteRgb8(img);

                case PixelFormat.Format48bppRgb:
                    return img;
                default:
                    return img;
            }
            return ExecuteRgb8(img);
        }

        private Image ExecuteRgb8(Image img)
        {
            // Works on a copy carrying the input's resolution, so the input Image is not modified.
            Bitmap bmImg = new Bitmap(img);
            bmImg.SetResolution(img.HorizontalResolution, img.VerticalResolution);
            BitmapData dataImg = bmImg.LockBits(new Rectangle(0, 0, bmImg.Width, bmImg.Height), ImageLockMode.ReadWrite, img.PixelFormat);
            // Bytes per pixel, 3 or 4 here; only the first three bytes of each pixel are read and
            // written, so a fourth byte keeps its value.
            int bpp = Image.GetPixelFormatSize(img.PixelFormat) / 8;
            IntPtr ptrImg = dataImg.Scan0;
            int length = dataImg.Stride * bmImg.Height;
            byte[] rgbValues = new byte[length];
            int index;
            double R, B, G;
            double Max, Min, Chroma, Diff, H, S, L, Temp;
            System.Runtime.InteropServices.Marshal.Copy(ptrImg, rgbValues, 0, length);
            //饱和度
            double SAT = 127.0 * Saturation / 100.0;
            //亮度
            double LUM = 127.0 * Lightness / 100.0;
            // SAT and LUM are offsets on the 0–255 scale: Saturation 50 adds 63.5 to S, Lightness
            // -100 subtracts 127 from L.
            for (int j = 0; j < bmImg.Height; j++)
            {
                for (int k = 0; k < bmImg.Width; k++)
                {
                    index = j * dataImg.Stride + k * bpp;
                    R = rgbValues[index + 2];
                    G = rgbValues[index + 1];
                    B = rgbValues[index];
                    Min = R;
                    if (G < Min)
                        Min = G;
                    if (B < Min)
                        Min = B;
                    // Max starts at red, Temp is the 0, 120 or 240 degree base of the largest
                    // channel and Diff the difference of the other two; ties keep the earlier
                    // channel because the tests are strict.
                    Max = R;
                    Temp = 0;
                    Diff = G - B;
                    if (G > Max)
                    {
                        Max = G;
                        Temp = 120;
                        Diff = B - R;
                    }
                    if (B > Max)
                    {
                        Max = B;
                        Temp = 240;
                        Diff = R - G;
                    }
                    Chroma = Max - Min;
                    L = (0.5 * (Max + Min));
                    if (Chroma == 0)
                    {
                        H = 0;
                        S = 0;
                    }
                    else
                    {
                        // For pure red (255, 0, 0): Chroma 255 and L 127.5, so the second formula
                        // gives S = 255*255/255 = 255, and H = 0 + 60*0/255 = 0.
                        if (L < 127.5)
                            S = (255.0 * Chroma) / (Max + Min);
                        else
                            S = (255.0 * Chroma) / (510 - (Max + Min));
                        // Diff over Chroma lies in -1..1, so H spans Temp ± 60 before being
                        // wrapped.
                        H = Temp + (60.0 * Diff) / Chroma;
                        if (H < 0)
                            H += 360;
                        if (H >= 360)
                            H = H - 360;
                    }
                    // The raw Hue is added here, not the wrapped whole-degree adjustHueValue used
                    // by ProcessFilter.
                    H += this._hue;
                    if (H >= 360)
                        H -= 360;
                    // Saturation and lightness are shifted by SAT and LUM and clamped to 0..255
                    // rather than remapped through ranges as in ProcessFilter.
                    S += SAT;
                    if (S < 0)
                        S = 0;
                    if (S > 255)
                        S = 255;
                    L += LUM;
                    if (L < 0)
                        L = 0;
                    if (L > 255)
                        L = 255;
                    if (S == 0)
                    {
                        R = L;
                        G = L;
                        B = L;
                    }
                    else
                    {
                        double F2;
                        // Inverse conversion: F2 and F1 are the upper and lower channel levels,
                        // and each channel reads the same piecewise hue ramp at H+120, H and H-120
                        // for red, green and blue.
                        if (L < 127.5)
                            F2 = 0.00392156862745098 * L * (255.0 + S);
                        else
                            F2 = L + S - 0.00392156862745098 * S * L;
                        double F1 = 2 * L - F2;
                        double H2 = F2 - F1;
                        double H3;
                        H3 = H + 120;
                        if (H3 >= 360)
                            H3 -= 360;
                        if (H3 < 60)
                            R = F1 + H2 * H3 * 0.016666666666666666;
                        else if (H3 < 180)
                            R = F2;
                        else if (H3 < 240)
                            R = F1 + H2 * (4.0 - H3 * 0.016666666666666666);
                        else
                            R = F1;
                        H3 = H;
                        if (H3 < 60)
                            G = F1 + H2 * H3 * 0.016666666666666666;
                        else if (H3 < 180)
                            G = F2;
                        else if (H3 < 240)
                            G = F1 + H2 * (4.0 - H3 * 0.016666666666666666);
                        else
                            G = F1;
                        H3 = H - 120;
                        if (H3 < 0)
                            H3 += 360;

                        if (H3 < 60)
                            B = F1 + H2 * H3 * 0.016666666666666666;
                        else if (H3 < 180)
                            B = F2;
                        else if (H3 < 240)
                            B = F1 + H2 * (4.0 - H3 * 0.016666666666666666);
                        else
                            B = F1;
                    }
                    // The casts drop the fractional part of each channel.
                    rgbValues[index + 2] = (byte)R;
                    rgbValues[index + 1] = (byte)G;
                    rgbValues[index] = (byte)B;
                }
            }
            // The edits live in the managed array, so they must be copied back through Scan0
            // before unlocking for the bitmap to see them.
            System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, ptrImg, length);
            bmImg.UnlockBits(dataImg);
            return bmImg;

        }
        #endregion

        /// <summary>
        /// Returns with bm untouched if it or transColor is null; otherwise sets up a fresh filter
        /// and replaces bm with the new bitmap from Apply. Sat and lum outside -100..100 are
        /// ignored by the setters.
        /// </summary>
        public static void ChangeImageColor(ref Bitmap bm, int hue, double sat, double lum, RGB transColor)
        {
            if (bm == null)
                return;
            if (transColor == null)//需要进行背景色去底.
                return;
            var filter = new HSLFilter();
            filter.Hue = hue;
            filter.Saturation = sat;
            filter.Lightness = lum;
            filter.BackgroundColor = transColor.Color;/*去掉背景色;*/
            bm = filter.Apply(bm);
        }
    }
}
