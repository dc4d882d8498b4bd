namespace Zenmevio.Utils
{
    /// <summary>
    /// To realize the rotate of the image.
    /// </summary>
    public class ImpRotateTransform : IImageTransform
    {
        private float _angle;

        public ImpRotateTransform(float angle)
        {
            this._angle = angle;
        }

        public float Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }


        /// <summary>
        /// Returns null for every input, and Angle is not applied.
        /// </summary>
        public IImage Transform(IImage image)
        {
            return null;
        }
    }//end class ImpRotateTransform
}
