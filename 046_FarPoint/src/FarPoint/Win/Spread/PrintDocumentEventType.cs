/*
 * Print stages, numbered 0 to 3 from BeginPrintDocument to EndPrintDocument.
 */
namespace FarPoint.Win.Spread
{
    public enum PrintDocumentEventType
    {
        BeginPrintDocument,
        BeginPrintPage,
        EndPrintPage,
        EndPrintDocument
    }
}
