using System.Drawing;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// A fill read from the styles part: its pattern and its two colors. A fill without a pattern
    /// keeps the defaults (no pattern, empty colors).
    /// </summary>
    internal class PatternFillInfo
    {
        public PatternFillInfo()
        {
            PatternType = ST_PatternType.none;
        }

        public ST_PatternType PatternType { get; set; }

        public Color BackgroundColor { get; set; }

        public Color ForegroundColor { get; set; }
    }
}
