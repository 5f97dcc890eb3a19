/*
 * Lists the parts of copied cells that a paste can take: everything, or just values, formats,
 * formulas, column widths, notes or validations.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>What a paste takes from the copied cells.</summary>
    public enum PasteType
    {
        /// <summary>
        /// Zero, so a PasteType left at its default takes everything.
        /// </summary>
        All = 0,
        AllExceptBorders = 1,
        AllMergingConditionalFormats = 2,
        AllUsingSourceTheme = 3,
        ColumnWidths = 4,
        CommentsAndNotes = 5,
        Formats = 6,
        Formulas = 7,
        FormulasAndNumberFormats = 8,
        Validations = 9,
        Values = 10,
        ValuesAndNumberFormats = 11,
        ValuesAndSourceFormats = 12,
    }
}
