/*
 * Handles keyboard input for drawing objects on the active worksheet, including shapes, charts,
 * pictures, comments, form controls, slicers and annotations. HandleKeyCommand runs on key down,
 * TryHandlePreviewKey on preview, and HandleKeyUp on release. Each first lets the target object's
 * ShapeInteraction (from GetControlKind and GetTargetDrawingObject) consume the key, then acts on
 * the controller's editMode. That mode is shared with the mouse handlers, along with the flags
 * ctrlActive, isMoving, adjustEditingType and _rightButtonDrag. When a modifier changes, several
 * paths feed a synthetic mouse move into the mouse handlers so an ongoing drag or freeform stroke
 * updates without waiting for the mouse to move.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;

internal sealed partial class SheetDrawingController
{
    /// <summary>
    /// Handles a key press and returns true when the key was consumed. The order matters: the
    /// object's own interaction sees the key first, then the connector-adjust mode, then specific
    /// shortcuts, then modifier tracking for the current editMode. Paths that break out of the
    /// first switch still reach the modifier section. The final result is true only while
    /// annotating (Reserved7).
    /// </summary>
    public bool HandleKeyCommand(Keys keyData)
    {
        FarPoint.Win.Spread.RalraNo spread = this.spreadControl;

        var wsp = spreadControl.Workbook.ActiveSheet;

        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = wsp.Drawing;
        GrapeCity.Spreadsheet.Drawing.DrawingObject dro = editingObject2;
        ShapeInteraction gripFocus;

        GrapeCity.Spreadsheet.Drawing.DrawingObject selectedDrawingObject = null;

        var tmpAm = this.editingObject2;
        selectedDrawingObject = tmpAm;

        // The object's interaction gets first pick when nothing is being edited, or when the
        // edited object is a chart in Mode4.
        if (tmpAm == null || selectedDrawingObject is GrapeCity.Spreadsheet.Charts.ChartObject && editMode == TrackingMode.Mode4)
        {
            if (selectedDrawingObject == null)
            {
                // Falls back to the selected shape, or the single selected child of a composite,
                // when no object is being edited.
                selectedDrawingObject = GetTargetDrawingObject();
            }
            if (selectedDrawingObject != null)
            {
                gripFocus = GetControlKind(selectedDrawingObject);
                if (gripFocus != null)
                {
                    // keyData is passed by ref, so the Escape test below sees the key as the
                    // interaction left it.
                    if (gripFocus.xat(spreadControl.GetRootWorkbook()
                        , selectedDrawingObject, ref keyData))
                    {
                        // After the interaction handles Escape on a chart in Mode4, the chart edit
                        // itself is also ended.
                        if (keyData == Keys.Escape && editMode == TrackingMode.Mode4)
                            FinishEditing(true);
                        return true;
                    }
                }
            }
        }

        // In Reserved6, every key is consumed. Escape ends the edit, and other keys only update
        // the modifier flags of an X/Y adjustment.
        if (editMode == TrackingMode.Reserved6)
        {
            if (keyData == Keys.Escape)
                FinishEditing(true);
            else if ((adjustEditingType & AdjustEditingShapeTypes.X) != 0 || (adjustEditingType & AdjustEditingShapeTypes.Y) != 0)
            {
                SpreadView view = spreadControl.ActiveView;
                // Invalidating before and after the flag change repaints both the old and new
                // appearance of the edited shape.
                InvalidateObject(view, spreadControl.Workbook.ActiveSheet, drawing.ShapeEditingData.Shape);
                if ((keyData & Keys.Shift) == Keys.Shift)
                    adjustEditingType |= AdjustEditingShapeTypes.Shift;
                if ((keyData & Keys.Control) == Keys.Control)
                    adjustEditingType |= AdjustEditingShapeTypes.Control;
                if ((keyData & Keys.Alt) == Keys.Alt)
                    adjustEditingType |= AdjustEditingShapeTypes.Alt;

                InvalidateObject(view, spreadControl.Workbook.ActiveSheet, drawing.ShapeEditingData.Shape);
            }

            return true;
        }

        // Cases are matched on the full key value including modifiers. For example, Keys.LButton |
        // Keys.Back equals Keys.Tab, so the second label is Shift+Tab.
        switch (keyData)
        {
            case Keys.Tab:
            case Keys.LButton | Keys.Back | Keys.Shift:

                // Tab only cycles drawing objects while some are selected. Otherwise the key is
                // left to the caller.
                if (drawing.ContainsSelectedDrawingObjects)
                {
                    if (drawing.ShapeEditingData != null)
                    {
                        // Any shape edit or crop in progress is stopped before selection moves, so
                        // it is not left open on a deselected object.
                        drawing.StopEditingShape();
                        StopCropping(true);
                    }

                    // While text is being typed into a shape (IsDirty), Tab is swallowed without
                    // changing selection.
                    if (this.IsDirty == false)
                    {
                        // Cycling happens when there is more than one shape, when the first slot
                        // is null, or when the single shape is composite, so its children can be
                        // cycled.
                        if (((IShapes)drawing).Count > 1 || drawing.SelectedDrawingObjects[0] == null || drawing.SelectedDrawingObjects[0] is ICompositeShape)
                        {
                            // The previous isLayoutPending value is saved and restored, not reset
                            // to false, so an outer suspension stays in force.
                            bool isSuspendPostDraw = spread.isLayoutPending;

                            spread.isLayoutPending = true;

                            // The first argument is true for plain Tab and false for Shift+Tab.
                            drawing.SelectNextDrawingObject((keyData & Keys.Shift) == 0, true, true);

                            spread.isLayoutPending = isSuspendPostDraw;

                            // The formula text box is refreshed to reflect the newly selected
                            // object.
                            spread.ActiveView.RefreshFormulaTextBox(false);
                        }
                    }

                    return true;
                }
                break;
            // Ctrl+A selects all drawing objects only when a drawing object is already selected.
            // Otherwise cell handling keeps the key.
            case Keys.A | Keys.Control:
                
                if (drawing.ContainsSelectedDrawingObjects)
                {
                    GrapeCity.Spreadsheet.Drawing.ShapeEditingData data = drawing.ShapeEditingData;
                    if (data != null)
                    {
                        // During a ForFormater edit, Ctrl+A is swallowed so the edit is not
                        // interrupted.
                        if (data.EditingType == ShapeEditingData.ShapeEditingType.ForFormater)
                        {
                            return true;
                        }
                        drawing.StopEditingShape();
                    }
                    // Execution breaks out afterwards instead of returning, so the modifier
                    // section below still runs for Ctrl.
                    drawing.SelectAll(true, true);
                }
                break;
            case Keys.Escape:
                {
                    // Cleared only in the default branch. When true, Escape may go on to end
                    // rectangle selection, text or formula edits, or clear the selection.
                    bool handleSelection = true;
                    switch (editMode)
                    {
                        case TrackingMode.Mode1:
                            // Without hit-testing, Mode1 behaves like Mode2. It ends editing only
                            // if something is selected, and it always consumes the key.
                            if (!this.CanHitTest)
                            {
                                goto case TrackingMode.Mode2;
                            }
                            FinishEditing(true);

                            // When the rectangle action uses the default shape, Escape continues
                            // to the selection handling below instead of stopping here.
                            if (!this.rectangleSelectAction.useDefaultShape)
                                return true;

                            break;
                        case TrackingMode.Mode2:
                        case TrackingMode.Mode3:
                        case TrackingMode.Mode5:
                        case TrackingMode.Reserved6:
                            if (drawing.ContainsSelectedDrawingObjects)
                            {
                                FinishEditing(true);
                            }
                            return true;
                        case TrackingMode.Reserved7:
                            // Escape during annotation commits the stroke instead of discarding
                            // it. Enter and its modifier variants do the same below.
                            CommitAnnotation(this._rightButtonDrag);
                            return true;

                        case TrackingMode.Mode0:
                            if (drawing.ShapeEditingData != null)
                            {
                                ShapeEditingData.ShapeEditingType editType = drawing.ShapeEditingData.EditingType;

                                // Only a ForFormater edit is stopped here via StopCropping. Other
                                // shape edits fall through to the selection handling.
                                if (editType == ShapeEditingData.ShapeEditingType.ForFormater)
                                {
                                    StopCropping(true);

                                    return true;
                                }
                            }
                            break;
                        case TrackingMode.Reserved8:
                            FinishEditing(true);
                            return true;
                        default:
                            handleSelection = false;
                            break;
                    }

                    if (handleSelection)
                    {
                        #region On Grab mode
                        // In grab mode, Escape ends the rectangle selection. It then resends a
                        // mouse move so hover state matches the cursor again.
                        if (this.CanHitTest)
                        {
                            FinishRectangleSelection(true);
                            this.spreadControl.ActiveView.ResendMouseMove();
                            return true;
                        }
                        #endregion On Grab mode

                        if (drawing.ContainsSelectedDrawingObjects)
                        {
                            // Each Escape backs out one level, in this order: unsaved text edit,
                            // formula edit, shape edit, chart edit, and finally the selection
                            // itself.
                            if (IsDirty)
                                EndTextEdit(spread.ActiveView, true);
                            else if (IsFormulaEditing)
                            {
                                EndFormulaEdit(spread.ActiveView, true);
                            }
                            else if (drawing.ShapeEditingData != null)
                            {
                                drawing.StopEditingShape();
                            }
                            else if (this.CanStartChartEdit)
                                ClearEditingShape();
                            else
                            {
                                bool condition = true;
                                // The selection is cleared only after the chart had no element
                                // selected. If DeselectChartElement reports it removed one, that
                                // Escape only clears the element.
                                Shape[] shapes = GetSelectedShapes(drawing.SelectedDrawingObjects, true);
                                if (shapes.Length == 1 && shapes[0].Type == ShapeType.GraphicFrame
                                    && spread.Features.EnhancedChartEngine)
                                {
                                    // The chart frame is invalidated before deselecting so the
                                    // element highlight is repainted away.
                                    InvalidateObject(spread.ActiveView2, drawing.Worksheet, shapes[0]);
                                    ChartObject chartObject = ((GraphicFrame)shapes[0]).GraphicObject as ChartObject;
                                    if (chartObject != null)
                                    {
                                        condition = !chartObject.DeselectChartElement();
                                    }
                                }
                                if (condition)
                                {
                                    ClearDrawingSelection(spread, drawing);
                                }
                                
                            }
                            return true;
                        }
                    }

                    break;
                }
            case Keys.Return:
            // These labels are Enter with every combination of Shift, Ctrl and Alt. Label 222 adds
            // bits that equal Keys.Escape, making it Shift+Escape. In Reserved7 they commit the
            // annotation.
            case Keys.LButton | Keys.MButton | Keys.Back | Keys.Shift:
            case Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Shift:
            case Keys.LButton | Keys.MButton | Keys.Back | Keys.Control:
            case Keys.LButton | Keys.MButton | Keys.Back | Keys.Shift | Keys.Control:
            case Keys.LButton | Keys.MButton | Keys.Back | Keys.Alt:
            case Keys.LButton | Keys.MButton | Keys.Back | Keys.Shift | Keys.Alt:
            case Keys.LButton | Keys.MButton | Keys.Back | Keys.Control | Keys.Alt:
            case Keys.LButton | Keys.MButton | Keys.Back | Keys.Shift | Keys.Control | Keys.Alt:
                if (editMode == TrackingMode.Reserved7)
                {
                    CommitAnnotation(this._rightButtonDrag);
                    return true;
                }
                break;
            // The combined bits equal Keys.D1, so this case is Ctrl+1. It opens a format dialog
            // only for exactly one selected comment or form control.
            case Keys.LButton | Keys.ShiftKey | Keys.Space | Keys.Control:

                Shape[] selectedDrawingObjects = spreadControl.Workbook.ActiveSheet.Drawing.SelectedDrawingObjects;
                if (selectedDrawingObjects != null && selectedDrawingObjects.Length == 1)
                {
                    Shape shape = selectedDrawingObjects[0];

                    switch (shape.Type)
                    {
                        case ShapeType.Comment:
                            // The last-used dialog tab is passed in and written back afterwards,
                            // so the next Ctrl+1 reopens on the same tab.
                            FarPoint.Win.Spread.FormatCells formatCells = new FarPoint.Win.Spread.FormatCells((GrapeCity.Spreadsheet.IWorksheet)spreadControl.Workbook.ActiveSheet, (GrapeCity.Spreadsheet.Drawing.CellNote)shape, false, spreadControl.LastFormatCellsTab);
                            formatCells.ShowDialog();
                            spreadControl.LastFormatCellsTab = formatCells.SelectedTab;
                            return true;
                        case ShapeType.FormControl:
                            FarPoint.Win.Spread.Dialogs.BuiltInDialogs.FormatControl(spreadControl, (GrapeCity.Spreadsheet.Drawing.IShape)(shape));
                            return true;
                        default:
                            break;
                    }
                }

                break;
            case Keys.C | Keys.Alt:
            case Keys.S | Keys.Alt:
                {
                    // Alt + C clears the slicer's filters, Alt + S toggles its multi-select

                    if (drawing.SelectedDrawingObjectCount == 1)
                    {
                        // Only a single selected GraphicFrame whose graphic object is a Slicer
                        // reacts. Any other selection lets the key pass.
                        Shape currentShape = drawing.SelectedDrawingObjects[0];

                        GraphicFrame slicerFrame = currentShape as GraphicFrame;
                        if (slicerFrame != null)
                        {
                            GrapeCity.Spreadsheet.Slicers.Slicer slicer = slicerFrame.GraphicObject as GrapeCity.Spreadsheet.Slicers.Slicer;
                            if (slicer != null)
                            {
                                if (keyData == (Keys.S | Keys.Alt))
                                {
                                    slicer.MultiSelect = !(slicer.MultiSelect);

                                    // Toggling multi-select changes only the slicer's drawn state,
                                    // so it is repainted here.
                                    InvalidateObject(spreadControl.ActiveView, drawing.Worksheet, currentShape);
                                }
                                else
                                    slicer.SlicerCache.ClearAllFilters();
                            }
                        }
                    }
                }
                break;
        }

        // Modifier flags are read from the combined key value, so holding Ctrl while pressing
        // another key also counts as Ctrl.
        bool bShiftPressed = (keyData & Keys.Shift) == Keys.Shift;
        bool bCtrlPressed = (keyData & Keys.Control) == Keys.Control;
        bool bAltPressed = (keyData & Keys.Alt) == Keys.Alt;

        switch (this.editMode)
        {
            case TrackingMode.Reserved7:
                // Pressing Shift while no mouse button is down re-runs the freeform move at the
                // cursor, so the stroke preview reflects Shift at once.
                if (bShiftPressed && this.annotationMode == AnnotationMode.Freeform && Control.MouseButtons == 0)
                {
                    ReplayMouseMoveAtCursor();
                }

                break;
            case TrackingMode.Mode1:
                bool bShiftOrAltPressed = bShiftPressed || bAltPressed;
                if (bCtrlPressed || bShiftOrAltPressed)
                {
                    if (bCtrlPressed)
                    {
                        // ctrlActive persists until Ctrl is released in HandleKeyUp, and the
                        // resize preview reads it.
                        this.ctrlActive = true;

                        if ((drawing.ShapeEditingData != null) && (drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.ForFormater))
                        {
                            var view = spread.GetRootWorkbook();
                            // For a ForFormater edit, the picture preview is recomputed with Ctrl
                            // active, using the anchor cell's visible size.
                            ApplyResizePreview(this.ctrlActive, GetDisplayWidth(wsp, view, GetVisibleColumnWidth(view, AnchorColumn), GetVisibleRowHeight(view, AnchorRow)));
                        }

                        // With the primary shape as anchor and Ctrl alone, both stored sizes are
                        // restored before the resize continues.
                        if (pendingResizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.PrimaryShape && !bShiftOrAltPressed)
                        {
                            RestoreSize(true);
                            RestoreSize(false);
                        }
                    }

                    if (bShiftOrAltPressed)
                    {
                        SpreadView view = spread.ActiveView;
                        Point mp = spread.PointToClient(Control.MousePosition);
                        // A synthetic mouse move with the current buttons and cursor position
                        // makes the drag re-evaluate under the new Shift/Alt state.
                        this.HandleMouseMove(view, view.GetActiveRowPane(), view.GetActiveColumnPane(), wsp, new MouseEventArgs(Control.MouseButtons, 1, mp.X, mp.Y, 0));
                    }
                    return true;
                }
                break;
            case TrackingMode.Mode5:
                if (bCtrlPressed)
                {
                    if (pendingResizeAnchor == GrapeCity.Spreadsheet.Drawing.ResizeAnchor.PrimaryShape)
                    {
                        RestoreSize(true);
                        RestoreSize(false);
                    }
                    // In Mode5 (moving), Ctrl sets isMoving and consumes the key. HandleKeyUp
                    // clears the flag on release.
                    this.isMoving = true;
                    return true;
                }
                
                break;
            case TrackingMode.Mode0:
                if (bCtrlPressed)
                {
                    // The view is refreshed only when no mouse button is down. This shows the Ctrl
                    // state before a drag starts.
                    if (Control.MouseButtons == 0)
                    {
                        FarPoint.Win.Spread.SpreadWinUIManager uiManager = (FarPoint.Win.Spread.SpreadWinUIManager)spreadControl.Workbook.WorkbookSet.UIManager;
                        if (uiManager != null)
                            uiManager.RefreshSpreadView(spreadControl);
                    }

                    this.isMoving = true;
                }
                break;
            default:
                if (bCtrlPressed)
                    this.isMoving = true;
                break;
        }

        return this.editMode == TrackingMode.Reserved7;
    }

    /// <summary>
    /// Picks the object that keys should act on. The order is: the object being edited; then the
    /// GraphicObject of the single selected shape, which is cast to GraphicFrame; then the one
    /// selected child of a single selected composite frame. Otherwise it returns null.
    /// </summary>
    private GrapeCity.Spreadsheet.Drawing.DrawingObject GetTargetDrawingObject()
    {
        if (this.editingObject2 != null)
        {
            return this.editingObject2;
        }

        Shape singleShape = FarPoint.Win.Spread.SpreadWinUIManager.GetSingleSelectedShape(this.spreadControl.ActiveSheet.Worksheet, true);
        if (singleShape != null)
        {
            return ((GraphicFrame)singleShape).GraphicObject;
        }

        Shape[] selectedShapes = ((GrapeCity.Spreadsheet.Worksheet)this.spreadControl.ActiveSheet.Worksheet).Drawing.SelectedDrawingObjects;
        if (selectedShapes != null && selectedShapes.Length == 1)
        {
            GraphicFrame frame = selectedShapes[0] as GraphicFrame;
            if (frame != null)
            {
                ICompositeShape composite = frame.GraphicObject as ICompositeShape;
                if (composite != null)
                {
                    Shape[] childs = composite.GetSelectedChilds();
                    if (childs != null && childs.Length == 1)
                    {
                        return childs[0];
                    }
                }
            }
        }

        return null;
    }
    
    /// <summary>
    /// Gives the target object's interaction a chance to consume a preview key. It only does this
    /// while no object is being edited. Changes made to the ref copy of the key are discarded.
    /// </summary>
    public bool TryHandlePreviewKey(System.Windows.Forms.KeyEventArgs e)
    {
        if (this.editingObject2 == null)
        {
            GrapeCity.Spreadsheet.Drawing.DrawingObject dro = GetTargetDrawingObject();
            if (dro != null)
            {
                ShapeInteraction gripFocus = GetControlKind(dro);
                Keys keyData = e.KeyData;

                if (gripFocus != null)
                {
                    if (gripFocus.rmu(spreadControl.GetRootWorkbook(), dro, ref keyData))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Handles key release. After the object's interaction declines the key, it undoes Ctrl
    /// effects, replays Shift changes into the mouse handlers, and clears connector-adjust flags.
    /// It returns true in every mode except Mode0.
    /// </summary>
    public bool HandleKeyUp(System.Windows.Forms.KeyEventArgs m)
    {
        Keys keyData = m.KeyData;

        if (this.editingObject2 == null)
        {
            GrapeCity.Spreadsheet.Drawing.DrawingObject dro = GetTargetDrawingObject();
            if (dro != null)
            {
                ShapeInteraction gripFocus = GetControlKind(dro);

                if (gripFocus != null)
                {
                    // Unlike the preview path, keyData here is reused below, so a change made by
                    // the interaction affects the tests that follow.
                    if (gripFocus.lnv(spreadControl.GetRootWorkbook(), dro, ref keyData))
                    {
                        return true;
                    }
                }
            }
        }

        #region Ctrl
        // Bits are tested against ControlKey because a key-up reports the released key itself, not
        // the Control modifier flag.
        if ((keyData & Keys.ControlKey) == Keys.ControlKey)
        {
            this.isMoving = false;
            switch (editMode)
            {
                case TrackingMode.Mode1:
                    // Releasing Ctrl in Mode1 restores one stored size and clears ctrlActive. It
                    // then recomputes any ForFormater preview with Ctrl off, mirroring the
                    // key-down path.
                    RestoreSize(false);
                    this.ctrlActive = false;
                    var wsp = spreadControl.Workbook.ActiveSheet;
                    WorksheetDrawing drawing = wsp.Drawing;
                    if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.ForFormater)
                    {
                        var view = spreadControl.GetRootWorkbook();
                        ApplyResizePreview(this.ctrlActive, GetDisplayWidth(wsp, view, GetVisibleColumnWidth(view, AnchorColumn), GetVisibleRowHeight(view, AnchorRow)));
                    }

                    if (this.isMoving)
                    {
                        RestoreSize(true);
                        RestoreSize(false);
                        return true;
                    }

                    break;
                case TrackingMode.Mode5:
                    // In Mode5, releasing Ctrl restores both stored sizes and ends the Ctrl move.
                    RestoreSize(true);
                    this.isMoving = false;
                    RestoreSize(false);
                    return true;
                case TrackingMode.Mode0:

                    // The right-drag flag is cleared only once the right button is no longer held.
                    if (_rightButtonDrag && (Control.MouseButtons & MouseButtons.Right) == 0)
                    {
                        this._rightButtonDrag = false;
                    }
                    break;
            }
        }

        #endregion ctrl

        #region Shift
        if ((keyData & Keys.ShiftKey) == Keys.ShiftKey)
        {
            switch (editMode)
            {
                case TrackingMode.Mode1:
                    FarPoint.Win.Spread.RalraNo spread = this.spreadControl;
                    FarPoint.Win.Spread.SpreadView view = spread.ActiveView;
                    System.Drawing.Point mp = spread.PointToClient(Control.MousePosition);
                    // Releasing Shift replays a mouse move at the cursor so the Mode1 drag drops
                    // its Shift constraint immediately.
                    this.HandleMouseMove(view, view.GetActiveRowPane(), view.GetActiveColumnPane(), spread.ActiveSheet.Worksheet, new MouseEventArgs(Control.MouseButtons, 1, mp.X, mp.Y, 0));
                    break;
                case TrackingMode.Reserved7:
                    if (this.annotationMode == AnnotationMode.Freeform && Control.MouseButtons == 0)
                    {
                        ReplayMouseMoveAtCursor();
                    }
                    break;
            }

        }
        #endregion shift

        #region connecter key adjuster
        // Reverses the modifier bits added on key down. Keys.Menu is the Alt key's code, and the
        // shape is repainted before and after.
        if (editMode == TrackingMode.Reserved6)
        {
            if ((adjustEditingType & AdjustEditingShapeTypes.X) != 0 || (adjustEditingType & AdjustEditingShapeTypes.Y) != 0)
            {
                FarPoint.Win.Spread.SpreadView view = spreadControl.ActiveView;
                var wsp = spreadControl.Workbook.ActiveSheet;
                WorksheetDrawing drawing = wsp.Drawing;
                InvalidateObject(view, wsp, drawing.ShapeEditingData.Shape);
                if ((keyData & Keys.ShiftKey) == Keys.ShiftKey)
                    adjustEditingType &= ~AdjustEditingShapeTypes.Shift;
                if ((keyData & Keys.ControlKey) == Keys.ControlKey)
                    adjustEditingType &= ~AdjustEditingShapeTypes.Control;
                if ((keyData & Keys.Menu) == Keys.Menu)
                    adjustEditingType &= ~AdjustEditingShapeTypes.Alt;

                InvalidateObject(view, wsp, drawing.ShapeEditingData.Shape);
            }
        }
        #endregion connecter key adjuster
        return this.editMode != TrackingMode.Mode0;
    }

    /// <summary>
    /// Recomputes the cropped picture's source rectangle for the live preview. Mode1 resizes either
    /// the editing bounds or the source bounds, chosen by isComposite. Mode5 offsets the source
    /// bounds by a drag delta adjusted for right-to-left layout, rotation and flips. The result is
    /// stored relative to the editing bounds' origin, and cached painting is cleared so it redraws.
    /// </summary>
    private void ApplyResizePreview(bool b, double angle)
    {
        var wsp = spreadControl.Workbook.ActiveSheet;
        WorksheetDrawing drawing = wsp.Drawing;
        Picture pic = (GrapeCity.Spreadsheet.Drawing.Picture)(drawing.ShapeEditingData.Shape);

        // ProcessingState 2 selects the composite case. There the editing bounds are resized, and
        // in Mode5 the source moves opposite to the delta.
        bool isComposite = drawing.ShapeEditingData.ProcessingState == 2;

        GrapeCity.Drawing.Rectangle rect1 = _editingBounds;
        GrapeCity.Drawing.Rectangle rect2 = _pictureSourceBounds;

        bool rightToLeftLayout = this.spreadControl.GetRootWorkbook().IsRightToLeft() && ((ISheet)wsp).Type != WorksheetType.Chart;

        if (this.editMode == TrackingMode.Mode1)
        {
            // Flipped pictures are first reflected into unflipped coordinates, so the resize math
            // works as if the picture were not flipped. The second call maps the result back.
            ReflectRectangleAroundCenter(pic.HorizontalFlip, pic.VerticalFlip, ref rect1, ref rect2, false);
            GrapeCity.Drawing.Size currRatio = baseSize;
            GrapeCity.Drawing.Rectangle rc = isComposite ? rect1 : rect2;

            GrapeCity.Spreadsheet.Drawing.DrawingObject dro = isComposite ? (GrapeCity.Spreadsheet.Drawing.DrawingObject)(drawing.ShapeEditingData.Shape) : drawing.ShapeEditingData.SourceImage;
            currRatio = drawing.GetReSizeRatio(dro, resizeAnchor, ref currRatio, !isComposite && ((GrapeCity.Spreadsheet.Drawing.Shape)dro).LockAspectRatio);
            rc = drawing.GetPreviewResizeRectangle(dro, dro,
                rc, resizeAnchor, currRatio, b, false);

            if (isComposite)
                rect1 = rc;
            else
                rect2 = rc;

            ReflectRectangleAroundCenter(pic.HorizontalFlip, pic.VerticalFlip, ref rect1, ref rect2, false);
        }
        else if (this.editMode == TrackingMode.Mode5)
        {
            GrapeCity.Drawing.Size delta = ConvertToCellSize(drawing, pic, shapeSize, angle, false);

            double dx = delta.Width;
            double dy = delta.Height;

            double rotate = pic.Rotation;

            // In right-to-left layout the horizontal delta is negated so the drag follows the
            // mirrored screen direction.
            if (rightToLeftLayout)
                dx = -dx;

            if (rotate != 0)
            {
                GrapeCity.Drawing.Point offset = new GrapeCity.Drawing.Point();
                GrapeCity.Drawing.Point pt = new GrapeCity.Drawing.Point(dx, dy);

                // process counter clock wise
                RotatePointInPlace(-rotate, ref pt, ref offset);

                dx = pt.X;
                dy = pt.Y;
            }

            // Each flip reverses movement along its axis.
            if (pic.HorizontalFlip)
                dx = -dx;
            if (pic.VerticalFlip)
                dy = -dy;

            if (isComposite)
                rect2.Offset(-dx, -dy);
            else
                rect2.Offset(dx, dy);
        }

        // Makes rect2 relative to the editing bounds. For example, editing bounds at (100,50) and
        // a source at (90,40) give (-10,-10).
        rect2.Offset(-rect1.X, -rect1.Y);

        drawing.ShapeEditingData.SourceImageRect = rect2;
        drawing.ClearCachePaintingLayout(pic, true, false, false);
    }

    /// <summary>
    /// Mirrors rect2's position across rect1's center on each flagged axis and keeps rect2's size.
    /// For example, rect1 X=0, Width=100 gives center 50. rect2 spanning 10..30 maps left 10→90 and
    /// right 30→70, and the smaller value 70 becomes the new X, so it spans 70..90.
    /// </summary>
    private void ReflectRectangleAroundCenter(bool h, bool v, ref GrapeCity.Drawing.Rectangle rect1, ref GrapeCity.Drawing.Rectangle rect2, bool check = false)
    {
        if (h)
        {
            double centerX1 = rect1.X + rect1.Width / 2d;
            rect2.X = Math.Min(rect2.X + (centerX1 - rect2.X) * 2, rect2.Right + (centerX1 - rect2.Right) * 2);
        }

        if (v)
        {
            double centerY1 = rect1.Y + rect1.Height / 2d;
            rect2.Y = Math.Min(rect2.Y + (centerY1 - rect2.Y) * 2, rect2.Bottom + (centerY1 - rect2.Bottom) * 2);
        }
    }

    #region Annotation


    /// <summary>
    /// Feeds the freeform handler a move at the current cursor with no buttons and zero clicks,
    /// anchored at AnchorRow/AnchorColumn. Modifier changes then update the stroke without any real
    /// mouse movement.
    /// </summary>
    private void ReplayMouseMoveAtCursor()
    {
        Point p = spreadControl.PointToClient(Control.MousePosition);

        HandleFreeFormMove(spreadControl.ActiveView, AnchorRow, AnchorColumn, spreadControl.Workbook.ActiveSheet,
            new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
    }
    #endregion Annotation

}
