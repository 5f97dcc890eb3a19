using System;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using System.Windows.Forms;
using Control = GrapeCity.Spreadsheet.FormControls.Control;

#region ViewInteractionBase

/// <summary>
/// Abstract base for handlers that receive mouse, hover, pressed-state and key input aimed at a
/// drawing object in a SpreadView. Each method returns true when the handler consumed the input.
/// The key methods and AcceptsTextEdit default to false, so a subclass overrides only the input it
/// deals with.
/// </summary>
internal abstract class ViewInteractionBase
{
    /// <summary>
    /// Walks the row and column panes of the view's viewport, maps hitRect into each pane's
    /// coordinates and repaints only the panes the rectangle overlaps. The pane geometry for
    /// indices i and j comes from the owner's AnnotationHandler.
    /// </summary>
    internal static void InvalidateObjectPanes(SpreadView view, Rectangle hitRect, bool hitResultUsesViewScale = true, bool isEditing = false)
    {
        SheetView sheetView = view.GetSheetView();
        Worksheet worksheet = sheetView.Worksheet;
        WorksheetDrawing drawing = worksheet.Drawing;
        SpreadViewportInfo vport = view.GetViewportInfo(sheetView);
        bool isLayoutRTL = view.IsRightToLeftLayout();
        // Only the horizontal scale factor is read, and it is applied to both axes of the
        // rectangle below.
        float scale = sheetView.ScaleDimensionX;
        int frozenRowCount = sheetView.FrozenRowCount;
        int frozenColCount = sheetView.FrozenColumnCount;
        // When rows or columns are frozen, the loops start at -1 so that the frozen pane is also
        // visited. Both upper bounds are inclusive, so with two row panes and frozen rows, i takes
        // the values -1, 0, 1 and 2.
        for (int i = frozenRowCount > 0 ? -1 : 0, rowPaneCnt = vport.RowPaneCount; i <= rowPaneCnt; i++)
        {
            for (int j = frozenColCount > 0 ? -1 : 0, colPaneCount = vport.ColumnPaneCount; j <= colPaneCount; j++)
            {
                ShapeEditor pane = view.Owner.AnnotationHandler;
                double left = pane.GetViewportLeft(view, j);
                double top = pane.GetViewportTop(view, i);
                double paneWidth = pane.GetViewportWidth(view, j);
                double paneHeight = pane.GetViewportHeight(view, i);

                double viewportLeft, viewportTop;
                view.GetViewportVirtualOffsets(i, j, out viewportLeft, out viewportTop);
                var checkRect = hitRect;
                // When hitResultUsesViewScale is set, hitRect is in unscaled units and every field
                // is multiplied by the scale. For example, X 100 at scale 1.5 becomes 150.
                if (hitResultUsesViewScale)
                {
                    checkRect.X *= scale;
                    checkRect.Y *= scale;
                    checkRect.Width *= scale;
                    checkRect.Height *= scale;
                }
                // Subtracting the pane's virtual scroll offsets makes the rectangle relative to
                // the pane's own top-left corner. With an offset of 40, an X of 150 becomes 110.
                checkRect.Offset(-viewportLeft, -viewportTop);
                // In a right-to-left layout, X is mirrored inside the pane. With a pane width of
                // 500 and a right edge of 130, X becomes 370.
                if (isLayoutRTL)
                    checkRect.X = paneWidth - checkRect.Right;

                // While a shape is being edited, the anchor coordinates of the edited shape are
                // refreshed for this pane before the overlap test.
                if (isEditing)
                {
                    ShapeEditingData data = drawing.ShapeEditingData;
                    view.Owner.AnnotationHandler.UpdateVisibleAnchorCoordinates(view, i, j, worksheet, data.Shape);
                }
                // The test rectangle spans the pane from its origin. On overlap, the rectangle is
                // moved by the pane's left and top so that InvalidateRectangle and
                // InvalidateSelectionBorder receive owner-relative coordinates.
                var rect = new Rectangle(0, 0, paneWidth, paneHeight);
                if (rect.IntersectsWith(checkRect))
                {
                    checkRect.Offset(left, top);
                    view.Owner.InvalidateRectangle(checkRect, false);
                    view.InvalidateSelectionBorder(checkRect);
                }
            }
        }
    }

    /// <summary>
    /// A shared instance whose handlers report nothing as handled.
    /// </summary>
    internal static readonly ViewInteractionBase Default = new NullInteraction();

    internal abstract bool HandleMouseDown(SpreadView view, SpreadCellPainter painter, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e);

    internal abstract bool HandleMouseUp(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e);

    internal abstract bool HandleMouseMove(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e);

    internal abstract bool SetHoverState(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult);

    internal abstract bool ClearHoverState(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect);

    internal abstract bool ResetPressedState(SpreadView view, DrawingObject hitDrawingObject);

    internal virtual bool ProcessKeyDown(SpreadView view, DrawingObject hitDrawingObject, ref Keys keyData)
    {
        return false;
    }

    internal virtual bool ProcessKeyUp(SpreadView view, DrawingObject hitDrawingObject, ref Keys keyData)
    {
        return false;
    }

    internal virtual bool ProcessDialogKey(SpreadView view, DrawingObject hitDrawingObject, ref Keys keyData)
    {
        return false;
    }

    internal virtual bool ProcessCharKey(SpreadView view, DrawingObject hitDrawingObject, ref Keys keyData)
    {
        return false;
    }

    internal virtual bool AcceptsTextEdit { get { return false; } }

    /// <summary>
    /// Every member returns false, so no input is consumed. ClearHoverState additionally turns off
    /// a chart tooltip.
    /// </summary>
    private sealed class NullInteraction : ViewInteractionBase
    {
        internal override bool HandleMouseDown(SpreadView view, SpreadCellPainter painter, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
        {
            return false;
        }

        internal override bool SetHoverState(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult)
        {
            return false;
        }

        internal override bool ClearHoverState(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect)
        {
            // When the object holds a chart shape whose chart is tied to a SpreadChart, that
            // chart's tooltip is disabled. The method still returns false.
            var chartShape = hitDrawingObject.FindChartShape(false);
            if (chartShape != null)
            {
                var chart = ((GraphicFrame)chartShape).GraphicObject as ChartObject;
                if (chart.AssociatedObject is FarPoint.Win.Spread.Chart.SpreadChart spreadChart)
                    spreadChart.DisableTooltip();
            }

            return false;
        }

        internal override bool HandleMouseMove(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
        {
            return false;
        }

        internal override bool HandleMouseUp(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
        {
            return false;
        }

        internal override bool ResetPressedState(SpreadView view, DrawingObject hitDrawingObject)
        {
            return false;
        }
    }
}
#endregion ViewInteractionBase

#region ControlInteractionBase

/// <summary>
/// Adapts the untyped DrawingObject entry points to typed protected overloads for T. It also keeps
/// per-object interaction state between a press and its release.
/// </summary>
internal abstract class ControlInteractionBase<T> : ViewInteractionBase
    where T : DrawingObject
{
    protected abstract bool ResetPressedState(SpreadView view, T drawingObject);

    protected abstract bool HandleMouseDown(SpreadView view, T drawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e);

    protected abstract bool HandleMouseUp(SpreadView view, T drawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e);

    protected abstract bool HandleMouseMove(SpreadView view, T drawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e);

    protected abstract bool SetHoverState(SpreadView view, T drawingObject, Rectangle hitRect, ref HitTestInfo hitResult);

    protected abstract bool ClearHoverState(SpreadView view, T drawingObject, Rectangle hitRect);

    // The shape editor hands every object as a drawing object; the handler acts on its own kind only
    // and reports any other object as not handled.
    internal override bool HandleMouseDown(SpreadView view, SpreadCellPainter painter, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        T target = hitDrawingObject as T;
        return target != null && this.HandleMouseDown(view, target, hitRect, ref hitResult, e);
    }

    internal override bool HandleMouseUp(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        T target = hitDrawingObject as T;
        return target != null && this.HandleMouseUp(view, target, hitRect, ref hitResult, e);
    }

    internal override bool HandleMouseMove(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        T target = hitDrawingObject as T;
        return target != null && this.HandleMouseMove(view, target, hitRect, ref hitResult, e);
    }

    internal override bool SetHoverState(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect, ref HitTestInfo hitResult)
    {
        T target = hitDrawingObject as T;
        return target != null && this.SetHoverState(view, target, hitRect, ref hitResult);
    }

    internal override bool ClearHoverState(SpreadView view, DrawingObject hitDrawingObject, Rectangle hitRect)
    {
        T target = hitDrawingObject as T;
        return target != null && this.ClearHoverState(view, target, hitRect);
    }

    internal override bool ResetPressedState(SpreadView view, DrawingObject hitDrawingObject)
    {
        T target = hitDrawingObject as T;
        return target != null && this.ResetPressedState(view, target);
    }

    /// <summary>
    /// Creates the state lazily and stores it in the control's Data property, so a flag set on
    /// mouse down is still there on mouse up. Later calls return the stored instance. Subclasses
    /// can supply a derived state through CreateInteractionState.
    /// </summary>
    protected InteractionState GetInteractionState(Control drawingObject)
    {
        var data = (InteractionState)drawingObject.Data;
        if (data == null)
            drawingObject.Data = data = CreateInteractionState();
        return data;
    }

    protected virtual InteractionState CreateInteractionState()
    {
        return new InteractionState();
    }
}
#endregion ControlInteractionBase

#region DropDownInteraction

/// <summary>
/// Singleton handler, created only through Instance. On a press it opens a popup list of the
/// dropdown's items, and it writes the chosen item back to the dropdown.
/// </summary>
internal sealed class DropDownInteraction : ControlInteraction<DropDown>
{
    /// <summary>
    /// The popup is built once on first use and then reused for every dropdown. Its Tag records
    /// which dropdown it is currently showing.
    /// </summary>
    private AutoCompleteList<string> _dropDownListForm;

    private DropDownInteraction()
    {
    }

    protected override bool HandleMouseDown(SpreadView view, DropDown drawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        // The list is considered only after the base press handling succeeds, which is when the
        // press was not blocked.
        if (base.HandleMouseDown(view, drawingObject, hitRect, ref hitResult, e))
        {
            // In edit mode without an editing control, the press is consumed but no list opens.
            if (view.Owner.EditMode && view.EditingControl == null)
                return true;

            // The base handler sets HitTestArea.None for a disabled control, so a disabled
            // dropdown consumes the press without opening its list.
            if (hitResult.HitTest == HitTestArea.None)
                return true;

            var form = _dropDownListForm;
            if (form == null)
            {
                this._dropDownListForm = form = new AutoCompleteList<string>(null, null, null, null);
                form.AcceptOnEnter = true;
                form.SelectOnMouseUp = true;
                form.SelectOnMove = true;
                form.CloseOnDeactivate = true;
                form.ItemChosen += new EventHandler<IntelliSenseItemEventArgs>(DropDownListForm_ItemChosen);
                form.ShowFocusRectangle = false;
            }
            else if (form.Visible)
            {
                form.HideWindow();
                return true;
            }

            // An active cell editor must stop first. If StopCellEditing refuses, the press is
            // reported as unhandled.
            if (!(view.EditingControl == null) && !view.StopCellEditing())
                return false;

            form.Tag = drawingObject;
            // The number of lines the list shows is a setting of the control's format.
            int dropDownLines = drawingObject.Shape.ControlFormat.DropDownLines;
            form.MaxVisibleItems = dropDownLines;
            form.SetItems(view.Owner, drawingObject.Items, null);
            form.ApplyScale(view.GetSheetView().ZoomFactor);
            // ListIndex counts from one and CurrentIndex counts from zero. So ListIndex 3
            // highlights index 2, and the ItemChosen handler adds the one back.
            form.CurrentIndex = drawingObject.ListIndex - 1;
            form.Width = (int)Math.Round(hitRect.Width);

            // The viewport layout is refreshed before hitRect is converted into the viewport of
            // the annotation handler's active row and column.
            view.GetViewportLayout(true);
            Rectangle convertedRect = view.ToViewportRectangle(view.Owner.AnnotationHandler.ActiveRow, view.Owner.AnnotationHandler.ActiveColumn, hitRect);
            System.Drawing.Rectangle displayRect = Screen.GetWorkingArea(view.Owner);
            System.Drawing.Point anchor = view.Owner.PointToScreen(new System.Drawing.Point((int)Math.Round(convertedRect.Location.X), (int)Math.Round(convertedRect.Location.Y)));
            // availableHeight is the space between the bottom of the control and the bottom of the
            // screen's working area.
            double availableHeight = displayRect.Height - anchor.Y - convertedRect.Height;
            int numberOfLines = Math.Min(dropDownLines, drawingObject.Items.Count);
            // Shown lines are capped by the item count. With 8 drop-down lines, 10 items and an
            // AnchorLocation value of 20, numberOfLines is 8 and listHeight is 180.
            int listHeight = form.AnchorLocation * (numberOfLines + 1);
            // The list opens downward when it fits below the control, or when the space above the
            // control is smaller than the space below it.
            bool openDown = availableHeight >= listHeight || anchor.Y < availableHeight;

            if (openDown)
            {
                // The line count is limited to what fits below. For example, 150 pixels of space
                // divided by 20 gives 7 lines. The popup is then placed at the control's bottom
                // edge.
                form.AnchorControl = Math.Min((int)(availableHeight / form.AnchorLocation), numberOfLines);
                ((AnchoredFloatingForm)form).AnchorLocation = new System.Drawing.Point((int)Math.Round(convertedRect.X), (int)Math.Round(convertedRect.Y + hitRect.Height));
            }
            else
            {
                // Opening upward, the line count is limited by the space above the anchor. The
                // popup is placed so that its bottom meets the control's top.
                form.AnchorControl = Math.Min((anchor.Y / form.AnchorLocation), numberOfLines);
                ((AnchoredFloatingForm)form).AnchorLocation = new System.Drawing.Point((int)Math.Round(convertedRect.X), (int)Math.Round(convertedRect.Y - form.Height));
            }
            form.ShowAnchored(null);
            form.Activate();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Position is zero-based, so one is added before it is stored. The dropdown's action is then
    /// performed.
    /// </summary>
    private void DropDownListForm_ItemChosen(object sender, IntelliSenseItemEventArgs e)
    {
        var cb = (DropDown)_dropDownListForm.Tag;
        cb.SetListIndex(e.Position + 1, true);
        cb.PerformAction();
    }

    internal static DropDownInteraction Instance = new DropDownInteraction();
}
#endregion DropDownInteraction

#region ControlInteraction

/// <summary>
/// Default handling for form controls. A press sets the Pressed flag and records it in the
/// interaction state. A release inside the control can run its action, and hover toggles the Hover
/// flag.
/// </summary>
internal class ControlInteraction<T> : ControlInteractionBase<T>
    where T : Control
{
    protected override bool HandleMouseDown(SpreadView view, T drawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        var hitTestData = GetInteractionState(drawingObject);
        // A blocked press marks the hit as Object and returns false, so the control does not
        // consume it.
        if (IsPressBlocked(view, drawingObject, hitRect, ref hitResult, e))
        {
            hitResult.HitTest = HitTestArea.Object;
            return false;
        }

        // A disabled control still consumes the press, but it gets no pressed state and its hit
        // area is set to None.
        if (drawingObject.Enabled)
        {
            drawingObject.State |= ControlState.Pressed;
            hitTestData.IsPressed = true;
        }
        else
        {
            hitResult.HitTest = HitTestArea.None;
        }
        return true;
    }

    /// <summary>
    /// 선택되거나, 텍스트 편집모드로 진입 할 수 있는지 확인 한다.
    /// </summary>
    protected virtual bool IsPressBlocked(SpreadView view, T drawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        // The press is allowed only when the control is not selected, is already pressed or
        // receives a left click without Ctrl, and has no parent ControlShape lacking an assigned
        // action. Every other case returns true, which blocks the press.
        var hitTestData = GetInteractionState(drawingObject);

        if (!drawingObject.Selected)
        {
            if (hitTestData.IsPressed || ((e.Button == MouseButtons.Left) && (System.Windows.Forms.Control.ModifierKeys & Keys.Control) == 0))
            {
                var shape = drawingObject.Parent as ControlShape;
                return shape != null && !shape.IsAssignedAction();
            }
        }
        return true;
    }

    /// <summary>
    /// Hook that decides whether a release counts as a click. By default it tests the mouse point
    /// against hitRect.
    /// </summary>
    internal virtual bool ContainsPoint(Control action, Rectangle hitRect, MouseEventArgs e)
    {
        return hitRect.Contains(e.X, e.Y);
    }

    protected override bool HandleMouseUp(SpreadView view, T drawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        var hitTestData = GetInteractionState(drawingObject);

        // A double click on a selected control puts its parent shape into text editing when the
        // view allows it.
        if (drawingObject.Selected && e.Clicks > 1)
        {
            var shape = drawingObject.Parent as ControlShape;
            if (shape != null && view.CanEditShapeText(shape))
                ((IShape)shape).IsEditingText = true;
        }
        else if (hitTestData.IsPressed)
        {
            // A release on a shape with no assigned action returns false at once, before the reset
            // below.
            var shape = drawingObject.Parent as ControlShape;
            if ((shape != null) && (!shape.IsAssignedAction()))
                return false;

            // The action runs only when PerformActionOnClick is set and the release is inside the
            // control. Releasing outside cancels the click.
            if ((drawingObject.PerformActionOnClick) && (ContainsPoint(drawingObject, hitRect, e)))
            {
                drawingObject.PerformAction();
            }
        }

        // Pressed is cleared after every handled release. Once the state is back to its defaults,
        // it is dropped from Data, and GetInteractionState recreates it on the next press.
        drawingObject.State &= ~ControlState.Pressed;
        hitTestData.IsPressed = false;

        if (hitTestData.IsDefault())
        {
            drawingObject.Data = null;
        }

        return true;
    }

    protected override bool SetHoverState(SpreadView view, T drawingObject, Rectangle hitRect, ref HitTestInfo hitResult)
    {
        drawingObject.State |= ControlState.Hover;
        return true;
    }

    protected override bool ClearHoverState(SpreadView view, T drawingObject, Rectangle hitRect)
    {
        drawingObject.State &= ~ControlState.Hover;
        return true;
    }

    protected override bool HandleMouseMove(SpreadView view, T drawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        // A control whose parent shape has no assigned action does not handle moves.
        var shape = drawingObject.Parent as ControlShape;
        if (shape != null)
        {
            if (!shape.IsAssignedAction())
                return false;
        }

        var hitTestData = GetInteractionState(drawingObject);
        // While the control is pressed, moving back inside it restores the Hover flag if it is
        // missing.
        if (hitTestData.IsPressed && hitRect.Contains(e.X, e.Y) && (drawingObject.State & ControlState.Hover) != ControlState.Hover)
            SetHoverState(view, drawingObject, hitRect, ref hitResult);

        return true;
    }

    /// <summary>
    /// Clears the pressed state only if it was set, and returns whether anything changed. Default
    /// state is dropped from Data, just as on release.
    /// </summary>
    protected override bool ResetPressedState(SpreadView view, T drawingObject)
    {
        var hitTestData = GetInteractionState(drawingObject);
        if (hitTestData.IsPressed)
        {
            drawingObject.State &= ~ControlState.Pressed;
            hitTestData.IsPressed = false;

            if (hitTestData.IsDefault())
            {
                drawingObject.Data = null;
            }
            return true;
        }
        return false;
    }

}
#endregion ControlInteraction

#region OptionButtonInteraction

/// <summary>
/// Singleton handler for option buttons. Releasing an enabled, pressed button sets Checked to true
/// before the shared release handling runs. Nothing here sets it to false.
/// </summary>
internal class OptionButtonInteraction : ControlInteraction<OptionButton>
{
    private OptionButtonInteraction()
    {
    }

    protected override bool HandleMouseUp(SpreadView view, OptionButton drawingObject, Rectangle hitRect, ref HitTestInfo hitResult, MouseEventArgs e)
    {
        if (drawingObject.Enabled)
        {
            var hitTestData = GetInteractionState(drawingObject);
            if (hitTestData.IsPressed)
                ((IOptionButton)drawingObject).Checked = true;
        }
        return base.HandleMouseUp(view, drawingObject, hitRect, ref hitResult, e);
    }

    internal static OptionButtonInteraction Instance = new OptionButtonInteraction();
}
#endregion OptionButtonInteraction
