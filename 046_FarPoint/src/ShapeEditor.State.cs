using FarPoint.Win.Spread;

/// <summary>
/// What the spread asks the shape editor about its state (annotating, tracking a drag, editing
/// text) and the calls that end those states.
/// </summary>
internal sealed partial class ShapeEditor
{
    /// <summary>Gets whether the user is drawing annotations.</summary>
    internal bool IsAnnotating
    {
        get { return this.CurrentInteraction == ShapeInteraction.Annotating; }
    }

    /// <summary>Gets whether an object is being dragged (moved, sized, rotated or adjusted).</summary>
    internal bool IsTracking
    {
        get { return (GrapeCity.Spreadsheet.Drawing.DrawingObject)this.dragTarget != null; }
    }

    /// <summary>Gets whether a form control took the mouse press (a list dragged past its edge scrolls).</summary>
    internal bool IsControlPressed
    {
        get { return this.CurrentInteraction == ShapeInteraction.Interacting; }
    }

    /// <summary>Gets whether the text of a shape is being edited.</summary>
    internal bool IsEditing
    {
        get { return this.CurrentInteraction == ShapeInteraction.TextEditing; }
    }

    /// <summary>Ends annotation mode: the drawn shape is committed, or dropped with cancel.</summary>
    internal void EndAnnotation(SpreadView view, bool cancel)
    {
        if (this.IsAnnotating)
        {
            this.CommitEdit(cancel);
        }
    }

    /// <summary>Deselects every drawing object of the sheet.</summary>
    internal void ClearShapeSelection(SpreadView view, GrapeCity.Spreadsheet.Worksheet worksheet)
    {
        if (worksheet != null)
        {
            this.DeselectAllDrawings(this.spread, worksheet.Drawing);
        }
    }

    /// <summary>Ends the editing of a shape inside a group and repaints the selection.</summary>
    internal void EndChildEditing(SpreadView view, GrapeCity.Spreadsheet.Worksheet worksheet, bool refresh, bool updateConnector)
    {
        if (this.CurrentInteraction == ShapeInteraction.TextEditing || this.CurrentInteraction == ShapeInteraction.EditingPoints)
        {
            this.CurrentInteraction = ShapeInteraction.None;
        }
        if (refresh && view != null && worksheet != null)
        {
            this.RefreshOverlay(view, worksheet, false, updateConnector);
        }
    }

    /// <summary>Ends the move of a connector end and repaints the selection.</summary>
    internal void EndConnectorMove(SpreadView view, GrapeCity.Spreadsheet.Worksheet worksheet, bool refresh, bool updateConnector)
    {
        if (this.CurrentInteraction == ShapeInteraction.MovingConnector)
        {
            this.CurrentInteraction = ShapeInteraction.None;
        }
        this.ConnectionTarget = null;
        if (refresh && view != null && worksheet != null)
        {
            this.RefreshOverlay(view, worksheet, false, updateConnector);
        }
    }
}
