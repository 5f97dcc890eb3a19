namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Handles the UndoRedoChanging and UndoRedoChanged events.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">A UndoRedoEventArgs that contains the event data.</param>
    public delegate void UndoRedoEventHandler(object sender, UndoRedoEventArgs e);
}
