/*
 * Event argument types carry a colour as hue, saturation and luminance floats, or an opacity
 * double, each set once by its constructor into public readonly fields.
 */
using System;

namespace Zenmevio.Client.Pc.Theme
{
    public class ColorChangeEventArgs : EventArgs
    {
        public readonly float m_Hue;
        public readonly float m_Sat;
        public readonly float m_Lum;

        /// <summary>
        /// The values are stored as passed, with no range check or clamping.
        /// </summary>
        public ColorChangeEventArgs(float Hue,float Sat,float Lum)
        {
            m_Hue = Hue;
            m_Sat = Sat;
            m_Lum = Lum;
        }
    }

    public class OpacityChangeEventArgs : EventArgs
    {
        public readonly double m_Opacity;
        /// <summary>
        /// The opacity is kept as given, with no range check.
        /// </summary>
        public OpacityChangeEventArgs(double Opacity)
        {
            m_Opacity = Opacity;
        }
    }
}
