/// <summary>
/// Uint-backed enum with one member, Reserved, equal to zero.
/// </summary>
internal enum ReservedKind : uint
{
    Reserved = 0
}
