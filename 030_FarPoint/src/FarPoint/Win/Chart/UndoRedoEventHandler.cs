/*
 * Handler shape taking a sender and an UndoRedoEventArgs argument.
 */
namespace FarPoint.Win.Chart
{
    public delegate void UndoRedoEventHandler(object sender, UndoRedoEventArgs e);
}
