namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The kind of device an appearance is painted for, as the device reports its technology
    /// (GetDeviceCaps TECHNOLOGY): Level1 is a raster display, where the painters use the
    /// full-colour effects; a printer or metafile gets the plain ones.
    /// </summary>
    internal enum LevelKind
    {
        /// <summary>
        /// Not asked yet.
        /// </summary>
        Unspecified = -1,
        /// <summary>
        /// A raster display.
        /// </summary>
        Level1 = 1
    }
}
