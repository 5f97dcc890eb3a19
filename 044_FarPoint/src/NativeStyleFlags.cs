/*
 * Ushort-backed flags in which each member is a single bit, up to 0x8000. The members are declared
 * out of numeric order.
 */
using FarPoint.Win;
using System;

[Flags]
internal enum NativeStyleFlags : ushort
{
    Flag4 = 4,
    Flag1024 = 0x400,
    Flag16384 = 0x4000,
    Flag128 = 0x80,
    Flag2 = 2,
    Flag64 = 0x40,
    Flag512 = 0x200,
    Flag256 = 0x100,
    Flag1 = 1,
    Flag32 = 0x20,
    Flag8192 = 0x2000,
    Flag16 = 0x10,
    Flag32768 = 0x8000
}
