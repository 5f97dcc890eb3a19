using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// What a block operation (clear, copy, move, paste, fill) takes of the cells: the parts of a cell in the low bits
    /// (<see cref="All"/> is every part), and how the operation runs in the high bits.
    /// </summary>
    [Flags]
    public enum ManipulationOptions
    {
        None = 0,
        Values = 1,
        Formulas = 2,
        /// <summary>Values and formulas.</summary>
        Data = Values | Formulas,
        /// <summary>Notes and threaded comments.</summary>
        Comments = 4,
        Hyperlinks = 8,
        /// <summary>The cell styles (fonts, fills, borders, alignment, protection).</summary>
        Styles = 16,
        NumberFormats = 32,
        ConditionalFormats = 64,
        DataValidations = 128,
        /// <summary>Styles, number formats, conditional formats and validations.</summary>
        Formatting = Styles | NumberFormats | ConditionalFormats | DataValidations,
        Sparklines = 256,
        Tables = 512,
        MergedCells = 1024,
        /// <summary>Every part of the cells.</summary>
        All = 2047,
        /// <summary>Cells of an array formula are taken one by one (the rest of the array is left).</summary>
        ArrayMember = 0x800,
        /// <summary>Form controls linked to the cells lose their links.</summary>
        ClearControlCellReferences = 0x1000,
        /// <summary>Rows whose height followed their contents get the default height back.</summary>
        ClearARH = 0x2000,
        /// <summary>Formulas are not computed again after the operation.</summary>
        NoCalculation = 0x4000,
        /// <summary>The UI is not told the operation ran.</summary>
        DontNotifyOperationProcessed = 0x8000,
        /// <summary>Row heights, column widths and hidden rows and columns go with whole rows or columns.</summary>
        RowColumnInfo = 0x2000000,
        /// <summary>Shapes, pictures and charts over the cells go with them.</summary>
        Shapes = 0x10000000,
        /// <summary>The operation is kept for undo.</summary>
        IncludeUndoManager = 0x40000000,
    }
}
