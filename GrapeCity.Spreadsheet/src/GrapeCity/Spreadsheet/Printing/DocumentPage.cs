namespace GrapeCity.Spreadsheet.Printing
{
    /// <summary>A printed page: the sheet it shows and the block of it laid on the page.</summary>
    public class DocumentPage
    {
        public DocumentPage(DocumentParagraph paragraph)
        {
            Paragraph = paragraph;
        }

        public DocumentParagraph Paragraph { get; }

        public Worksheet Worksheet => Paragraph.Worksheet;
    }
}
