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

    /// <summary>Gets whether the view is scrolled toward a dragged edge (the auto-scroll timer runs) while no object is dragged.</summary>
    internal bool IsPanning
    {
        get { return this.resizeAnchor != GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None && !this.IsTracking; }
    }

    /// <summary>Stops the scrolling toward a dragged edge without applying anything.</summary>
    internal void EndPanning()
    {
        if (this.autoScrollTimer != null)
        {
            this.autoScrollTimer.Dispose();
            this.autoScrollTimer = null;
        }
        this.resizeAnchor = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None;
    }

    /// <summary>Gets whether an interaction with the drawing objects is in progress.</summary>
    internal bool IsActive
    {
        get { return this.CurrentInteraction != ShapeInteraction.None && this.CurrentInteraction != ShapeInteraction.Disabled; }
    }

    /// <summary>
    /// Brings the editor to the active sheet: a drag in progress is ended, any other interaction
    /// but annotating is dropped, and with <paramref name="refresh"/> the selection is repainted.
    /// </summary>
    internal void Update(bool refresh)
    {
        SpreadView view = this.spread.ActiveView;
        SheetView sheetView = view == null ? null : view.GetSheetView();
        GrapeCity.Spreadsheet.Worksheet worksheet = sheetView == null ? null : sheetView.Worksheet;
        if (this.IsTracking)
        {
            this.EndResize();
        }
        if (!this.IsAnnotating)
        {
            this.ResetEditState(view, worksheet);
        }
        if (refresh && view != null && worksheet != null)
        {
            this.RefreshOverlay(view, worksheet, false);
        }
    }

    /// <summary>
    /// Lays the free-form builder of the shape whose points are edited out again for the pane
    /// (row, column), so the shape is drawn there at its current anchors.
    /// </summary>
    internal void UpdateVisibleAnchorCoordinates(SpreadView view, int row, int column, GrapeCity.Spreadsheet.Worksheet worksheet, GrapeCity.Spreadsheet.Drawing.Shape shape)
    {
        GrapeCity.Spreadsheet.Drawing.ShapeEditingData data = worksheet == null ? null : worksheet.Drawing.ShapeEditingData;
        if (data == null || data.Builder == null || shape == null)
        {
            return;
        }
        float scale = this.GetZoomScale(worksheet, view, view.GetViewportWidth(column, true), view.GetViewportHeight(row, true));
        data.Builder = this.CreateFreeFormBuilder(worksheet, shape, view, row, column, scale);
    }
}
