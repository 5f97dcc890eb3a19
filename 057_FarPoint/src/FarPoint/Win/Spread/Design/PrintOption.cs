namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// How the designer's print commands print the active sheet: through the print dialog or to a PDF file.
    /// </summary>
    public enum PrintOption
    {
        Dialog,
        Pdf
    }
}
