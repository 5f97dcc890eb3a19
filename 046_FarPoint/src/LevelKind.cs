/// <summary>
/// The kind of device a painting goes to, as the view reads it from the device (the technology
/// index of GetDeviceCaps) and keeps it in the cell appearance: themed (visual style) drawing is
/// considered only on a raster display.
/// </summary>
internal enum LevelKind
{
    /// <summary>Not read from a device (printing, images of cells).</summary>
    Unspecified = 0,

    /// <summary>A raster display.</summary>
    Level1 = 1
}
