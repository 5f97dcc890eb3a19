using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>What a hyperlink page edits: the sheet the link is placed on, the range or shape that holds it, the link.</summary>
    internal interface IShapeSource
    {
        SpreadWorksheet2 ShapeAnchor { get; }

        IRange TargetRange { get; }

        Shape Shape { get; }

        Hyperlink Hyperlink { get; }
    }
}
