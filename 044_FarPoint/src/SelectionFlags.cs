/// <summary>
/// Unsigned 32-bit flag enum whose only named value is None, equal to zero.
/// </summary>
internal enum SelectionFlags : uint
{
    None = 0u,
}
