namespace Zenmevio.Utils {
    /// <summary>
    ///  Transparency type
    /// </summary>
    public enum TransparencyMode {
        /// <summary>
        /// The values 1 and 2 are stated explicitly, so 0 stands for no defined mode.
        /// </summary>
        ColorKeyTransparent = 1, // Transparent
        ColorKeyOpaque      = 2, // Opaque
        /// <summary>
        /// The name the forms use: pixels of the key colour are transparent.
        /// </summary>
        TransparentPixel    = ColorKeyTransparent
    }
}
