using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Zenmevio.Client.Pc.Theme
{
    /// <summary>
    /// Builds the colour matrix of a theme colour change out of steps (luminance shift,
    /// saturation, hue rotation), each appended after or prepended before the steps so far. The
    /// matrix works on row vectors [r g b a 1], as ImageAttributes.SetColorMatrix takes it (m).
    /// </summary>
    public class QColorMatrix
    {
        // Weights of red, green and blue in the luminance that saturation keeps.
        private const float LumR = 0.3086f;
        private const float LumG = 0.6094f;
        private const float LumB = 0.0820f;

        private float[,] _m = Identity();

        /// <summary>
        /// The matrix as built so far.
        /// </summary>
        public ColorMatrix m
        {
            get
            {
                float[][] rows = new float[5][];
                for (int i = 0; i < 5; i++)
                {
                    rows[i] = new float[5];
                    for (int j = 0; j < 5; j++)
                        rows[i][j] = _m[i, j];
                }
                return new ColorMatrix(rows);
            }
        }

        public void Reset()
        {
            _m = Identity();
        }

        /// <summary>
        /// Adds offset (a fraction of full intensity) to red, green and blue.
        /// </summary>
        public void TranslateColors(float offset, MatrixOrder order)
        {
            float[,] op = Identity();
            op[4, 0] = offset;
            op[4, 1] = offset;
            op[4, 2] = offset;
            Multiply(op, order);
        }

        /// <summary>
        /// Scales the saturation: 0 gives grey, 1 leaves the colours, more than 1 strengthens them.
        /// </summary>
        public void SetSaturation(float saturation, MatrixOrder order)
        {
            float sr = (1 - saturation) * LumR;
            float sg = (1 - saturation) * LumG;
            float sb = (1 - saturation) * LumB;
            float[,] op = Identity();
            op[0, 0] = sr + saturation; op[0, 1] = sr; op[0, 2] = sr;
            op[1, 0] = sg; op[1, 1] = sg + saturation; op[1, 2] = sg;
            op[2, 0] = sb; op[2, 1] = sb; op[2, 2] = sb + saturation;
            Multiply(op, order);
        }

        /// <summary>
        /// Turns the hue by degrees (red toward green toward blue) about the grey axis, so greys
        /// stay grey; appended after the steps so far.
        /// </summary>
        public void RotateHue(float degrees)
        {
            RotateHue(degrees, MatrixOrder.Append);
        }

        public void RotateHue(float degrees, MatrixOrder order)
        {
            double a = degrees * Math.PI / 180.0;
            float c = (float)Math.Cos(a);
            float s = (float)Math.Sin(a);
            float t = (1 - c) / 3f;
            float k = s / (float)Math.Sqrt(3.0);
            // Rotation about (1,1,1)/sqrt(3), written for row vectors (the transpose of the
            // column-vector rotation).
            float[,] op = Identity();
            op[0, 0] = c + t; op[0, 1] = t + k; op[0, 2] = t - k;
            op[1, 0] = t - k; op[1, 1] = c + t; op[1, 2] = t + k;
            op[2, 0] = t + k; op[2, 1] = t - k; op[2, 2] = c + t;
            Multiply(op, order);
        }

        private void Multiply(float[,] op, MatrixOrder order)
        {
            _m = order == MatrixOrder.Append ? Product(_m, op) : Product(op, _m);
        }

        private static float[,] Product(float[,] a, float[,] b)
        {
            float[,] r = new float[5, 5];
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 5; j++)
                {
                    float sum = 0;
                    for (int x = 0; x < 5; x++)
                        sum += a[i, x] * b[x, j];
                    r[i, j] = sum;
                }
            return r;
        }

        private static float[,] Identity()
        {
            float[,] r = new float[5, 5];
            for (int i = 0; i < 5; i++)
                r[i, i] = 1;
            return r;
        }
    }
}
