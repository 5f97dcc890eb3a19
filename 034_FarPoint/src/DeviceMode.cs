/// <summary>
/// Graphics mode of a device context, with the values of the GDI modes: a is the compatible
/// mode (1), b the advanced mode (2) that allows world transforms.
/// </summary>
internal enum DeviceMode
{
    a = 1,
    b = 2
}
