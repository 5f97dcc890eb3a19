namespace FarPoint.PDF
{
    /// <summary>
    /// Represents the method that handles the printing of a PDF page.
    /// </summary>
    internal delegate void PdfPrintPageEventHandler(object sender, PdfPrintPageEventArgs e);

    /// <summary>
    /// Represents the method that handles querying the page settings of a PDF page.
    /// </summary>
    internal delegate void PdfQueryPageSettingsEventHandler(object sender, PdfQueryPageSettingsEventArgs e);
}
