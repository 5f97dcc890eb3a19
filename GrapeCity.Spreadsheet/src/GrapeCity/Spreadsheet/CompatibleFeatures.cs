/*
 * Holds switches for behaviours kept from the earlier grid. All of them start false except
 * CellOverflow and AutoCreateHyperlink, which start true.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>Which behaviours of the earlier grid a workbook keeps.</summary>
    public class CompatibleFeatures
    {
        public bool AutoRowHeight { get; set; }

        public bool CellOverflow { get; set; } = true;

        public bool LegacyProtect { get; set; }

        public bool RichTextEdit { get; set; }

        public bool RichText { get; set; }

        public bool Clipboard { get; set; }

        public bool ChartEngine { get; set; }

        public bool ShapeEngine { get; set; }

        public bool AutoCreateHyperlink { get; set; } = true;

        public void CopyFrom(CompatibleFeatures other)
        {
            // A null source leaves every switch as it is; it does not reset them to their starting
            // values.
            if (other == null) return;
            // Each of the nine switches is copied by value, so later changes to the source do not
            // reach this object.
            AutoRowHeight = other.AutoRowHeight;
            CellOverflow = other.CellOverflow;
            LegacyProtect = other.LegacyProtect;
            RichTextEdit = other.RichTextEdit;
            RichText = other.RichText;
            Clipboard = other.Clipboard;
            ChartEngine = other.ChartEngine;
            ShapeEngine = other.ShapeEngine;
            AutoCreateHyperlink = other.AutoCreateHyperlink;
        }
    }
}
