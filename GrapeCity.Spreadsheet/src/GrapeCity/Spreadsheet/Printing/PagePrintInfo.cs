namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>What the codes of a printed header or footer resolve to: page numbers, the sheet's name and the section pictures.</summary>
    public class PagePrintInfo
    {
        public int Page { get; set; } = 1;

        public int Pages { get; set; } = 1;

        public string WorksheetName { get; set; }

        public string WorkbookName { get; set; }

        public string WorkbookPath { get; set; }

        public IGraphic LeftPicture { get; set; }

        public IGraphic CenterPicture { get; set; }

        public IGraphic RightPicture { get; set; }

        public static PagePrintInfo FromHeader(PageSetup setup) => new PagePrintInfo { LeftPicture = setup.LeftHeaderPicture, CenterPicture = setup.CenterHeaderPicture, RightPicture = setup.RightHeaderPicture };

        public static PagePrintInfo FromFooter(PageSetup setup) => new PagePrintInfo { LeftPicture = setup.LeftFooterPicture, CenterPicture = setup.CenterFooterPicture, RightPicture = setup.RightFooterPicture };
    }
}
