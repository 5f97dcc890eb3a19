/*
 * Byte-backed kinds valued 1 to 3; zero, the default, names no member.
 */
using FarPoint.Win;

internal enum NativeKind : byte
{
    Primary = 1,
    Secondary = 2,
    Tertiary = 3
}
