/*
 * Exposes a shape together with its range, cell data adapter and hyperlink, all read-only.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

internal interface IShapeHost
{
    IRange ShapeRange { get; }

    Shape Shape { get; }

    SpreadWorksheetAdapter ShapeCellData { get; }

    Hyperlink ShapeHyperlink { get; }
}
