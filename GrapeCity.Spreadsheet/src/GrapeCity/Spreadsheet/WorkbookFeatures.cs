namespace GrapeCity.Spreadsheet
{
    /// <summary>Choices of how a workbook behaves when the user edits and pastes.</summary>
    public class WorkbookFeatures
    {
        /// <summary>Typed values give the cell a number format matching how they were typed (10% a percent format...).</summary>
        public bool AutoFormatting { get; set; } = true;

        /// <summary>Pasting a block with hidden rows or columns pastes only the shown ones.</summary>
        public bool PasteSkipInvisibleRange { get; set; }

        /// <summary>What a paste running past the end of the sheet does: nothing (cancel) or paste what fits.</summary>
        public PastingExceededValues PastingExceededValues { get; set; }
    }
}
