namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The optional features of the control (RalraNo.Features): rich clipboard and text, the enhanced
    /// shape and chart engines, automatic hyperlinks and table growth, Excel-compatible shortcuts and
    /// printing; their state can be taken and put back as a whole.
    /// </summary>
    public interface IFeatures
    {
        bool RichClipboard { get; set; }

        bool RichText { get; set; }

        RichTextEditMode RichTextEdit { get; set; }

        bool EnhancedShapeEngine { get; set; }

        bool EnhancedChartEngine { get; set; }

        bool AutoCreateHyperlink { get; set; }

        bool AutoExpandTable { get; set; }

        bool AutoCreateCalculatedTableColumns { get; set; }

        bool ExcelCompatibleKeyboardShortcuts { get; set; }

        bool ExcelCompatiblePrinting { get; set; }

        /// <summary>The state of all features, to be given back to <see cref="RestoreState"/>.</summary>
        object SaveState();

        /// <summary>Puts back a state taken by <see cref="SaveState"/>.</summary>
        void RestoreState(object state);
    }
}
