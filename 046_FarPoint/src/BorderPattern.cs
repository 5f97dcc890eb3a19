using System;

/// <summary>
/// The Excel border style of a custom-dashed border side, found from its dash pattern (the
/// patterns the grid draws the Excel styles with). The dash families come back as 0x80 with the
/// medium code of the family (136 dashed, 138 dash-dot, 140 dash-dot-dot): the caller picks the thin
/// or the medium code by the line width. -1 when the pattern is none of them.
/// </summary>
internal static class BorderPattern
{
    private static readonly float[][] Patterns =
    {
        new float[] { 1f, 1f },                         // hair
        new float[] { 2f, 2f },                         // dotted
        new float[] { 3f, 1f },                         // dashed
        new float[] { 4f, 1.5f, 4f, 1.5f },             // dashed (long dashes)
        new float[] { 3f, 1f, 1f, 1f },                 // dash-dot
        new float[] { 9f, 3f, 3f, 3f },                 // dash-dot
        new float[] { 3f, 1f, 1f, 1f, 1f, 1f },         // dash-dot-dot
        new float[] { 9f, 3f, 3f, 3f, 3f, 3f },         // dash-dot-dot
        new float[] { 4.5f, 1.5f, 1.5f, 1.5f, 1.5f, 1.5f }, // dash-dot-dot (thick)
        new float[] { 11f, 1f, 5f, 1f },                // slanted dash-dot
    };

    private static readonly int[] Indexes = { 7, 4, 136, 136, 138, 138, 140, 140, 140, 13 };

    /// <summary>
    /// The Excel style index of the pattern: a compound of four or more stripes is a double line
    /// (6); else the style whose dash pattern it is, or -1.
    /// </summary>
    internal static int FindXLIndex(float[] dashPattern, float[] compoundArray)
    {
        if (compoundArray != null && compoundArray.Length >= 4)
        {
            return 6;
        }
        if (dashPattern == null)
        {
            return -1;
        }
        for (int i = 0; i < Patterns.Length; i++)
        {
            float[] pattern = Patterns[i];
            if (pattern.Length != dashPattern.Length)
            {
                continue;
            }
            int j = 0;
            while (j < pattern.Length && Math.Abs(pattern[j] - dashPattern[j]) < 0.001f)
            {
                j++;
            }
            if (j == pattern.Length)
            {
                return Indexes[i];
            }
        }
        return -1;
    }
}
