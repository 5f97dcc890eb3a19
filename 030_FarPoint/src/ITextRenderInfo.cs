using System.Drawing;
using FarPoint.Win.Chart;

/// <summary>
/// All four members are settable, and nothing here ties LineCount to OutlinePoints or TextExtent.
/// </summary>
internal interface ITextRenderInfo
{
    /// <summary>
    /// Gets and sets a member of the enumerator of TextDirection.
    /// </summary>
    /// <value>A value indicating one of the enumerator of TextDirection.</value>
    TextDirection TextDirectionValue { get; set; }

    int LineCount { get; set; }

    PointF[] OutlinePoints { get; set; }

    SizeF TextExtent { get; set; }
}
