/*
 * Flags for text lines; All is 13, the OR of Underline 1, Strikeout 4 and Overline 8.
 */
using System;

[Flags]
internal enum Decorations
{
    None = 0,
    Underline = 1,
    Strikeout = 4,
    Overline = 8,
    All = 13
}
