namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>
    /// The block of a sheet printed on a page, with the sizes of its rows and columns in the document's units (sheet pixels
    /// at 96 per inch, scaled to the document's resolution and the print zoom).
    /// </summary>
    public class DocumentParagraph
    {
        public DocumentParagraph(PagedDocument document, Worksheet worksheet, Reference range, double zoom)
        {
            Document = document;
            Worksheet = worksheet;
            Range = range;
            Scale = (document != null ? document.Resolution / 96.0 : 1.0) * zoom;
        }

        public PagedDocument Document { get; }

        public Worksheet Worksheet { get; }

        /// <summary>The rows and columns of the sheet on the page.</summary>
        public Reference Range { get; }

        /// <summary>Document units per sheet pixel.</summary>
        public double Scale { get; }

        public double GetColumnWidth(int column) => Worksheet.LayoutManager.GetColumnWidth(column) * Scale;

        /// <summary>The width of the columns <paramref name="column"/> to <paramref name="column2"/> (0 when the second is before the first).</summary>
        public double GetColumnWidth(int column, int column2)
        {
            double w = 0;
            for (int c = column; c <= column2; c++) w += GetColumnWidth(c);
            return w;
        }

        public double GetRowHeight(int row) => Worksheet.LayoutManager.GetRowHeight(row) * Scale;

        /// <summary>The height of the rows <paramref name="row"/> to <paramref name="row2"/> (0 when the second is before the first).</summary>
        public double GetRowHeight(int row, int row2)
        {
            double h = 0;
            for (int r = row; r <= row2; r++) h += GetRowHeight(r);
            return h;
        }
    }
}
