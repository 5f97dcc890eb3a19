namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>The document pages are printed into: its resolution in dots per inch (page units per inch).</summary>
    public class PagedDocument
    {
        public PagedDocument(double resolution)
        {
            Resolution = resolution;
        }

        public double Resolution { get; }
    }
}
