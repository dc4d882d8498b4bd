namespace Zenmevio.Utils
{
    /// <summary>
    /// Image transform interface, all the transforms should implement this interface.
    /// </summary>
    public interface IImageTransform
    {
        /// <summary>
        /// Transforms may return a new image or the one passed in; callers deciding disposal must
        /// check which.
        /// </summary>
        IImage Transform(IImage image);
    }
}
