/// <summary>
/// The kind of a compound file directory entry.
/// </summary>
internal enum EntryType : byte
{
    Deleted = 0,
    _b = 1,
    _c = 2,
    _d = 5,
}
