using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>How a sheet prints: margins (inches), headers and footers, print area and titles, paper and scaling.</summary>
    public interface IPageSetup
    {
        double LeftMargin { get; set; }

        double RightMargin { get; set; }

        double TopMargin { get; set; }

        double BottomMargin { get; set; }

        double HeaderMargin { get; set; }

        double FooterMargin { get; set; }

        string LeftHeader { get; set; }

        string CenterHeader { get; set; }

        string RightHeader { get; set; }

        string LeftFooter { get; set; }

        string CenterFooter { get; set; }

        string RightFooter { get; set; }

        IGraphic LeftHeaderPicture { get; }

        IGraphic CenterHeaderPicture { get; }

        IGraphic RightHeaderPicture { get; }

        IGraphic LeftFooterPicture { get; }

        IGraphic CenterFooterPicture { get; }

        IGraphic RightFooterPicture { get; }

        bool DifferentFirstPageHeaderFooter { get; set; }

        bool OddAndEvenPagesHeaderFooter { get; set; }

        bool ScaleWithDocHeaderFooter { get; set; }

        bool AlignMarginsHeaderFooter { get; set; }

        /// <summary>The headers and footers of the first page (when they differ).</summary>
        IPageSetup FirstPage { get; }

        /// <summary>The headers and footers of even pages (when they differ).</summary>
        IPageSetup EvenPage { get; }

        Reference PrintArea { get; set; }

        Reference PrintTitleRows { get; set; }

        Reference PrintTitleColumns { get; set; }

        PageOrientation Orientation { get; set; }

        PaperSize PaperSize { get; set; }

        Order Order { get; set; }

        PrintErrors PrintErrors { get; set; }

        CellComments PrintComments { get; set; }

        /// <summary>The scale in percent; 0 when the page fits to <see cref="FitToPagesWide"/> by <see cref="FitToPagesTall"/>.</summary>
        int Zoom { get; set; }

        int FitToPagesWide { get; set; }

        int FitToPagesTall { get; set; }

        bool CenterHorizontally { get; set; }

        bool CenterVertically { get; set; }

        bool PrintGridlines { get; set; }

        bool PrintHeadings { get; set; }

        bool BlackAndWhite { get; set; }

        bool Draft { get; set; }

        /// <summary>The number of the first page; 0 numbers automatically.</summary>
        int FirstPageNumber { get; set; }
    }
}
