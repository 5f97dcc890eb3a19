/*
 * Declares a workbook style's editable formatting (protection, number format, alignment, wrapping,
 * indent), with font, fill and borders reached as their own objects; only Name and BuiltIn lack
 * setters.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>A named style of a workbook as programs change it.</summary>
    public interface IStyle
    {
        string Name { get; }

        bool BuiltIn { get; }

        bool Locked { get; set; }

        bool FormulaHidden { get; set; }

        string NumberFormat { get; set; }

        HorizontalAlignment HorizontalAlignment { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }

        bool WrapText { get; set; }

        int IndentLevel { get; set; }

        IFont Font { get; }

        IInterior Interior { get; }

        IBorders Borders { get; }
    }
}
