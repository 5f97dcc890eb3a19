/*
 * Part of a static class that holds one private integer constant.
 */
using System.Collections.Generic;

internal static partial class CodeRangeTable
{
    /// <summary>
    /// Compile-time constant, usable only inside this class.
    /// </summary>
    private const int RangeEnd = 917999;
}
