using FarPoint.Win.Spread.CellType.BarCode;

/// <summary>
/// The stacked renderer the bar code settings use for Code 49 (rows of words, optionally split into
/// numbered segments: AllowMultipleSegments and SegmentIndex). The Code 49 word and row parity tables
/// are not part of this library, so a Code 49 symbol is refused with a parameter error instead of
/// drawing a symbol a reader would take for another one.
/// </summary>
internal class Pdf417Symbol : BarCodeRenderer
{
    /// <summary>Whether the data may be split over several symbols (the Grouping setting).</summary>
    public bool AllowMultipleSegments;

    /// <summary>The segment of a split message this symbol draws (the GroupNo setting).</summary>
    public int SegmentIndex;

    protected override void Validate()
    {
        base.Validate();
        throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError);
    }
}
