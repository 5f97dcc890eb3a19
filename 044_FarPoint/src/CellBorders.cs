/*
 * Flags enum of fifteen single-bit members from 1 to 0x4000, with None as 0, so members combine
 * with bitwise OR; for example Top|Left is 5.
 */
using System;

[Flags]
internal enum CellBorders
{
    None = 0,
    Top = 1,
    Bottom = 2,
    Left = 4,
    Right = 8,
    Horizontal = 0x10,
    Vertical = 0x20,
    Diagonal = 0x40,
    AntiDiagonal = 0x80,
    Inner = 0x100,
    Outer = 0x200,
    Thick = 0x400,
    Thin = 0x800,
    Dashed = 0x1000,
    Dotted = 0x2000,
    Double = 0x4000
}
