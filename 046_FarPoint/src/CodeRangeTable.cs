using System.Collections.Generic;

internal static partial class CodeRangeTable
{
    /// <summary>
    /// Keys are codes in RangeStart..RangeEnd, values their mapped characters.
    /// </summary>
    private static readonly Dictionary<int, int> mappings;

    private const int RangeStart = 917760;

    /// <summary>
    /// Inclusive upper limit of the mapped block.
    /// </summary>
    private const int RangeEnd = 917999;
}
