/*
 * Four single bits (1, 2, 4, 8) plus named unions of them: Flag3=1|2, Flag12=4|8, Mask5=1|4,
 * Mask10=2|8, All=15.
 */
using System;

[Flags]
internal enum CellFlags
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag3 = 3,
    Flag4 = 4,
    Flag8 = 8,
    Flag12 = 12,
    Mask5 = 5,
    Mask10 = 10,
    All = 15
}
