/*
 * Builds rich-text left, center and right sections for one printed page from header or footer code
 * text. Each code is resolved from the page's print info, with the workbook as a fallback.
 * OnStartSection makes a fresh RichText the current target and publishes it as that section. Text
 * appended later lands in the section most recently started, in CurrentFont. Output before any
 * section start is dropped.
 */
using System;
using System.Globalization;

namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>Turns the code text of a header or footer into rich text per section, the codes resolved for one printed page.</summary>
    public class RichTextHeaderFooterParser : HeaderFooterParser
    {
        private readonly PagePrintInfo info;
        private RichText current;

        public RichTextHeaderFooterParser(Workbook workbook, string text, PagePrintInfo info)
            : base(workbook, text)
        {
            // A null info is replaced by a new PagePrintInfo, so the lookups in Append never
            // dereference null.
            this.info = info ?? new PagePrintInfo();
        }

        public RichText LeftText { get; private set; } = new RichText();

        public RichText CenterText { get; private set; } = new RichText();

        public RichText RightText { get; private set; } = new RichText();

        protected override void OnStartSection(Section section)
        {
            // A fresh RichText per start means a section started twice keeps only its last
            // content.
            current = new RichText();
            if (section == Section.Left) LeftText = current;
            else if (section == Section.Center) CenterText = current;
            else RightText = current;
        }

        protected override void Append(Codes code)
        {
            switch (code)
            {
                case Codes.Ampersand: AppendText("&"); break;
                case Codes.PageNumber: AppendPageNumber(info.Page, false); break;
                // The page count goes through the same number formatting as the page number, since
                // AppendPageNumber ignores isTotalPageCount.
                case Codes.Pages: AppendPageNumber(info.Pages, true); break;
                case Codes.CurrentDate: AppendDate(DateTime.Today); break;
                case Codes.CurrentTime: AppendTimeOfDay(DateTime.Now.TimeOfDay); break;
                // Prefers the page's workbook name, then the name of a concrete Workbook, else
                // nothing visible.
                case Codes.FileName: AppendText(info.WorkbookName ?? (Workbook as Workbook)?.Name ?? string.Empty); break;
                case Codes.FilePath: AppendText(info.WorkbookPath ?? (Workbook as Workbook)?.Path ?? string.Empty); break;
                // The sheet name comes only from the print info; other codes, such as formatting
                // or picture codes, add no text here.
                case Codes.SheetName: AppendText(info.WorksheetName ?? string.Empty); break;
            }
        }

        /// <summary>
        /// With no section started, current is null and the text is discarded.
        /// </summary>
        protected override void AppendText(string value) => current?.Append(value, CurrentFont);

        protected override void AppendPageNumber(int pageNumber, bool isTotalPageCount) => AppendText(pageNumber.ToString(CultureInfo.CurrentCulture));
    }
}
