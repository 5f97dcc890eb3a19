/*
 * Handler shape taking a sender and an UndoRedoCancelEventArgs argument.
 */
namespace FarPoint.Win.Chart
{
    public delegate void UndoRedoCancelEventHandler(object sender, UndoRedoCancelEventArgs e);
}
