namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Represents the method that handles undo/redo actions.
    /// </summary>
    public delegate void UndoRedoEventHandler(object sender, UndoRedoEventArgs e);
}
