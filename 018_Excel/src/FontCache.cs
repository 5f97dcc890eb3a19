/// <summary>
/// What the root of the record tree of a chart gives the blocks below it: the colour palette of
/// the workbook, against which the colour indexes of the chart records are read.
/// </summary>
internal interface FontCache
{
    /// <summary>The palette of the workbook, one row of red, green and blue a colour index.</summary>
    byte[,] p_c { get; }
}
