/*
 * Where PDF output goes: File (0, the default) or Stream (1).
 */
namespace FarPoint.Win.Spread
{
    public enum PdfWriteTo
    {
        File,
        Stream
    }
}
