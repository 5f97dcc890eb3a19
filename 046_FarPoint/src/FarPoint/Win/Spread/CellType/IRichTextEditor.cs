using System;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// An editor of rich text in a cell or a note: the font of the selection or of a span, the selected
    /// text, the data-validation and pick-up lists it can drop down, and its format and selection events.
    /// </summary>
    public interface IRichTextEditor
    {
        /// <summary>The font of the selection; setting it applies the font to the selection.</summary>
        GrapeCity.Spreadsheet.Font SelectionFont { get; set; }

        string SelectedText { get; set; }

        bool IsDataValidationDroppedDown { get; }

        bool IsPickupDroppedDown { get; }

        /// <summary>Applies the font to the characters from start to end.</summary>
        void ApplyFont(GrapeCity.Spreadsheet.Font value, int start, int end);

        void ShowDataValidationList(string value);

        void HideDataValidationList();

        void ShowPickupList();

        void HidePickupList();

        event EventHandler FormatChanged;

        event EventHandler SelectionChanged;
    }
}
