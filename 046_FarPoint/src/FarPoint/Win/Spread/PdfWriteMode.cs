/*
 * PDF write mode: New (0, the default) or Append (1).
 */
namespace FarPoint.Win.Spread
{
    public enum PdfWriteMode
    {
        New,
        Append
    }
}
