using System;
using System.Drawing;

namespace Zenmevio.Utils
{
    /// <summary>
    /// IImage, all image can be transformed should implements this interface.
    /// </summary>
    public interface IImage : ICloneable, IDisposable
    {
        /// <summary>
        /// Height and Width report the size of the current Image, in pixels.
        /// </summary>
        int Height { get; }
        int Width { get; }
        Image Image { get; set; }
        /// <summary>
        /// Gets a pixel color
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <returns>pixel color</returns>
        Color GetPixel(int x, int y);
        /// <summary>
        /// Sets a pixel color
        /// </summary>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <param name="color">color</param>
        void SetPixel(int x, int y, Color color);
    }
}
