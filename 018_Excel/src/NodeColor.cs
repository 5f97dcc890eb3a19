/// <summary>
/// The color of a directory entry in the compound file's red-black tree.
/// </summary>
internal enum NodeColor : byte
{
    Red = 0,
    Black = 1,
}
