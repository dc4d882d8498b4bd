using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// Builds the colour matrix that recolours the theme: a brightness shift, a saturation
    /// change and a hue rotation, combined in the order they are applied. A colour is a row
    /// (r, g, b, a, 1) multiplied by the matrix, as GDI+ applies it; Append puts an operation
    /// after those already in the matrix, Prepend before them.
    /// </summary>
    public class QColorMatrix
    {
        // Luminance weights of red, green and blue for linear colour.
        private const float LumR = 0.3086f;
        private const float LumG = 0.6094f;
        private const float LumB = 0.0820f;

        private float[,] _values = Identity();

        /// <summary>
        /// The matrix to hand to ImageAttributes.SetColorMatrix.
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
                    {
                        rows[i][j] = _values[i, j];
                    }
                }
                return new ColorMatrix(rows);
            }
        }

        private static float[,] Identity()
        {
            float[,] identity = new float[5, 5];
            for (int i = 0; i < 5; i++)
            {
                identity[i, i] = 1;
            }
            return identity;
        }

        private void Multiply(float[,] operation, MatrixOrder order)
        {
            float[,] left = order == MatrixOrder.Append ? _values : operation;
            float[,] right = order == MatrixOrder.Append ? operation : _values;
            float[,] result = new float[5, 5];
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    float sum = 0;
                    for (int k = 0; k < 5; k++)
                    {
                        sum += left[i, k] * right[k, j];
                    }
                    result[i, j] = sum;
                }
            }
            _values = result;
        }

        /// <summary>
        /// Adds offset (on the 0..1 scale) to red, green and blue: above 0 lightens, below
        /// darkens.
        /// </summary>
        public void TranslateColors(float offset, MatrixOrder order)
        {
            float[,] operation = Identity();
            operation[4, 0] = offset;
            operation[4, 1] = offset;
            operation[4, 2] = offset;
            Multiply(operation, order);
        }

        /// <summary>
        /// Scales the saturation: 0 makes grey, 1 leaves the colours, above 1 makes them more
        /// vivid. Grey stays grey.
        /// </summary>
        public void SetSaturation(float saturation, MatrixOrder order)
        {
            float grey = 1 - saturation;
            float[,] operation = Identity();
            for (int j = 0; j < 3; j++)
            {
                operation[0, j] = grey * LumR;
                operation[1, j] = grey * LumG;
                operation[2, j] = grey * LumB;
            }
            operation[0, 0] += saturation;
            operation[1, 1] += saturation;
            operation[2, 2] += saturation;
            Multiply(operation, order);
        }

        /// <summary>
        /// Turns the hues by degrees around the grey axis, after what the matrix holds; grey
        /// stays grey.
        /// </summary>
        public void RotateHue(float degrees)
        {
            double angle = degrees * Math.PI / 180;
            float cos = (float)Math.Cos(angle);
            float sin = (float)Math.Sin(angle);
            float third = (1 - cos) / 3;
            float root = (float)Math.Sqrt(1.0 / 3) * sin;
            // The rotation about the unit vector (1, 1, 1)/sqrt(3), for row vectors.
            float a = cos + third;
            float b = third + root;
            float c = third - root;
            float[,] operation = Identity();
            operation[0, 0] = a; operation[0, 1] = b; operation[0, 2] = c;
            operation[1, 0] = c; operation[1, 1] = a; operation[1, 2] = b;
            operation[2, 0] = b; operation[2, 1] = c; operation[2, 2] = a;
            Multiply(operation, MatrixOrder.Append);
        }
    }
}
