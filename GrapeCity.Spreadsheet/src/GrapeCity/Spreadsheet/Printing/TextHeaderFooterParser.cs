/*
 * Builds plain text for the left, center and right sections of header or footer code text. With
 * KeepCodes, every code is written back as its code text (PageNumber as "&P"). Without it, codes
 * become sample values: 1 for page number and count, today's date, the current time, and the
 * workbook and active-sheet names. The three builders live as long as the parser, and
 * OnStartSection clears the one it selects. Reading LeftCode, CenterCode or RightCode at any time
 * gives each section's text so far.
 */
using System;
using System.Text;

namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// Turns the code text of a header or footer into plain text per section (codes shown as what they stand for,
    /// or kept as codes when <see cref="KeepCodes"/>).
    /// </summary>
    public class TextHeaderFooterParser : HeaderFooterParser
    {
        private StringBuilder current;
        /// <summary>
        /// One builder per section, reused across section starts instead of replaced.
        /// </summary>
        private readonly StringBuilder left = new StringBuilder(), center = new StringBuilder(), right = new StringBuilder();

        public TextHeaderFooterParser(IWorkbook workbook, string text, bool keepCodes)
            : base(workbook, text)
        {
            KeepCodes = keepCodes;
        }

        public bool KeepCodes { get; }

        public string LeftCode => left.ToString();

        public string CenterCode => center.ToString();

        public string RightCode => right.ToString();

        protected override void OnStartSection(Section section)
        {
            // Any section other than Left or Center writes into the right builder.
            current = section == Section.Left ? left : section == Section.Center ? center : right;
            // Clearing makes a section that is started again replace its earlier text rather than
            // extend it.
            current.Clear();
        }

        protected override void Append(Codes code)
        {
            if (KeepCodes)
            {
                // In this mode formatting and picture codes are kept as code text too; in the
                // other mode the switch below has no case for them, so they add nothing.
                current.Append(CodeText(code));
                return;
            }
            switch (code)
            {
                case Codes.Ampersand: AppendText("&"); break;
                // No page info is available here, so 1 stands in for both the page number and the
                // page count.
                case Codes.PageNumber: AppendPageNumber(1); break;
                case Codes.Pages: AppendPageNumber(1, true); break;
                case Codes.CurrentDate: AppendDate(DateTime.Today); break;
                case Codes.CurrentTime: AppendTimeOfDay(DateTime.Now.TimeOfDay); break;
                case Codes.FileName: AppendText((Workbook as Workbook)?.Name ?? string.Empty); break;
                case Codes.FilePath: AppendText((Workbook as Workbook)?.Path ?? string.Empty); break;
                // Uses the workbook's active sheet; with no workbook or no active sheet the code
                // adds nothing.
                case Codes.SheetName: AppendText(Workbook?.ActiveSheet?.Name ?? string.Empty); break;
            }
        }

        /// <summary>The code text of a code ("&amp;P" for the page number).</summary>
        public static string CodeText(Codes code)
        {
            switch (code)
            {
                // A literal ampersand is written doubled, so the text can be parsed again as the
                // same code.
                case Codes.Ampersand: return "&&";
                case Codes.PageNumber: return "&P";
                case Codes.Pages: return "&N";
                case Codes.CurrentDate: return "&D";
                case Codes.CurrentTime: return "&T";
                case Codes.FileName: return "&F";
                case Codes.FilePath: return "&Z";
                case Codes.SheetName: return "&A";
                case Codes.Picture: return "&G";
                case Codes.Bold: return "&B";
                case Codes.Italic: return "&I";
                case Codes.Underline: return "&U";
                case Codes.DoubleUnderline: return "&E";
                case Codes.Strikethrough: return "&S";
                case Codes.Superscript: return "&X";
                case Codes.Subscript: return "&Y";
                // Codes not listed come out as "?".
                default: return "?";
            }
        }

        /// <summary>
        /// Text appended before any section start is discarded because current is still null.
        /// </summary>
        protected override void AppendText(string value) => current?.Append(value);

        protected override void AppendText(char value) => current?.Append(value);
    }
}
