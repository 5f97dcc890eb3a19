/*
 * Manages mouse and keyboard work on the drawing objects of the spread control's active worksheet.
 * That work covers drawing a shape by rectangle selection, resizing with connector reconnection,
 * adjust-handle drags, rotation, moving, cropping and freeform annotation. The editMode field
 * records which gesture is under way. FinishEditing dispatches on it to apply that gesture's final
 * effect, and then ResetEditState clears the per-gesture fields and repaints the viewports.
 * StopEditing is the general teardown: it ends shape editing, text editing, cropping, any pending
 * rectangle selection and any annotation, in that order. All gesture state lives in instance
 * fields shared by these methods; the hover timer is one static instance.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;

internal sealed partial class SheetDrawingController
{
    private const int DefaultHandleSize = 3;
    private const int MinDragDistance = 10;
    private const int HoverIntervalMs = 150;

    /// <summary>
    /// Created on first use by HoverTimer and then shared by every controller instance.
    /// </summary>
    private static System.Windows.Forms.Timer sharedTimer;
    private static ControlInteraction<GrapeCity.Spreadsheet.FormControls.Control> _controlKindCache = new ControlInteraction<GrapeCity.Spreadsheet.FormControls.Control>();

    Shape _editingShape = null;
    FarPoint.Win.Spread.Controls.RichTextBoxEx textEditor = null;
    System.Windows.Forms.ContextMenuStrip contextMenu = null;
    ContextMenuStripEx cellContextMenu = null;
    ContextMenuStripEx sheetContextMenu = null;
    ContextMenuStripEx cellContextMenu2 = null;
    int _dragStartX = 0;
    int _dragStartY = 0;
    double anchorX = 0;
    double anchorY = 0;
    bool _hasMoved = false;
    bool isCropping = false;
    bool clickPending = false;
    /// <summary>
    /// Passed by reference to GetResizeRectangle, so the drawing layer may change it;
    /// FinishEditing's resize branch runs only while it is not None, and resets it to 0 afterwards.
    /// </summary>
    private ResizeAnchor resizeAnchor = 0;
    /// <summary>
    /// When a connector resize ends with no new target, D lets the begin end disconnect and U lets
    /// the end end disconnect.
    /// </summary>
    private ConnectorDirection connectorDirection = 0;
    /// <summary>
    /// Starting width and height for FinishRectangleSelection; when both are zero, the shape type's
    /// default size is used instead. RestoreSize passes it when committing a resize.
    /// </summary>
    Size originalSize;
    Size baseSize;
    internal DrawingObject activeDrawingObject = null;
    FarPoint.Win.Spread.RalraNo spreadControl = null;
    private ShapePrinter _hitTester = new ShapePrinter();
    private ShapeAdjustHandle adjustHandle = null;
    private int adjustIndex = 0;
    /// <summary>
    /// These two values are written back into adjustHandle when an adjust-handle gesture finishes.
    /// </summary>
    double adjustFirstValue = 0;
    double adjustSecondValue = 0;
    double handleStartX = 0;
    double handleStartY = 0;
    Point dragStartPoint;
    Point dragCurrentPoint;
    /// <summary>
    /// ResetEditState calls EndEditing only when this timer is enabled and pendingResizeAnchor is
    /// not None.
    /// </summary>
    System.Windows.Forms.Timer _resizeTimer = null;
    private ResizeAnchor pendingResizeAnchor = 0;
    internal TrackingMode editMode;
    DrawingObject editingObject;
    DrawingObject editingObject2;
    double _grabOffsetX = 0;
    double _grabOffsetY = 0;
    bool isMoving = false;
    bool copyOnDrag = false;
    bool ctrlActive = false;
    Size shapeSize;
    /// <summary>
    /// Whenever it is repainted and cleared, chartTargetIndex is set to -1 with it.
    /// </summary>
    Shape chartTarget = null;
    internal int AnchorRow = 0;
    internal int AnchorColumn = 0;
    internal double AnchorScale = 0;
    /// <summary>
    /// Baseline used in the rotation branch of FinishEditing to compute how far the shape turned.
    /// </summary>
    internal double initialRotation = 0;
    internal int chartTargetIndex;
    Point beginPoint;
    Point endPoint;
    bool isConnectorDragging = false;
    GrapeCity.Spreadsheet.Commands.ShapeActionsCommand pendingCommand = null;
    AnchorPoint _startAnchor = null;
    AnchorPoint endAnchor = null;
    Point lastPoint;
    bool _rightButtonDrag = false;

    AdjustState _pendingAction;

    /// <summary>
    /// The annotation mode that is currently active.
    /// </summary>
    internal FarPoint.Win.Spread.AnnotationMode annotationMode = FarPoint.Win.Spread.AnnotationMode.Auto;

    GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder freeFormBuilder = null;

    Point[] _freeFormPoints = null;
    int _pendingNodeCount = 0;

    internal int PendingRow = 0, PendingColumn = 0, PendingRowEnd = 0, PendingColumnEnd = 0;
    internal GrapeCity.Spreadsheet.API.Drawing.FreeFormNode? PendingFreeFormNode = null;
    internal GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes adjustEditingType;
    /// <summary>
    /// Targets for reconnecting a connector's begin and end; the node index and site fields below
    /// go with them. ResetEditState clears both shape references.
    /// </summary>
    IShape beginConnectShape = null;
    IShape connectorTargetAlt = null;
    int _lastNodeIndex = 0;
    int endConnectSite = 0;
    private Rectangle _editingBounds;
    private Rectangle _pictureSourceBounds;

    /// <summary>
    /// Gets a value indicating whether this instance is select drawing object.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is select drawing object; otherwise, <c>false</c>.
    /// </value>
    internal bool CanHitTest
    {
        // True exactly while a rectangle-selection action is stored; StartRectangleSelection sets
        // it and FinishRectangleSelection clears it as its last step.
        get { return rectangleSelectAction != null; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is edit shape curve.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is edit shape curve; otherwise, <c>false</c>.
    /// </value>
    private bool ActiveSheet
    {
        // True only when the annotation mode is Freeform or Curve.
        get { return annotationMode == FarPoint.Win.Spread.AnnotationMode.Freeform || annotationMode == FarPoint.Win.Spread.AnnotationMode.Curve; }
    }

    internal bool HasSelection
    {
        // True only while annotation tracking is active and _hasMoved has been set;
        // CommitAnnotation and ResetEditState clear _hasMoved.
        get { return editMode == TrackingMode.Reserved7 && _hasMoved; }
    }

    internal FarPoint.Win.Spread.Actions.SelectDrawingObjectRectangleAction rectangleSelectAction = null;
    bool _isChartObject;
    bool isCommentVisible;
    /// <summary>
    /// Reads and writes the isCommentVisible field.
    /// </summary>
    public bool IsDirty { get { return isCommentVisible; } private set { isCommentVisible = value; } }


    System.Action<object, System.Action> editCallback;
    object cachedState;
    System.Action finishAction;
    bool formulaEditing;
    public bool CanStartChartEdit
    {
        get
        {
            // Only an editing shape that is a CellNote can give true, and then only when its
            // hidden comment is displayed; null or any other shape gives false.
            if (_editingShape is GrapeCity.Spreadsheet.Drawing.CellNote commentShape)
            {
                return commentShape.IsHiddenCommentDisplayed;
            }
            return false;
        }
    }

    internal SheetDrawingController(FarPoint.Win.Spread.RalraNo spread)
    {
        this.spreadControl = spread;
    }

    /// <summary>
    /// Starts an annotation in the given mode.
    /// </summary>
    /// <param name="mode">The annotation mode.</param>
    internal void BeginAnnotation(FarPoint.Win.Spread.AnnotationMode mode)
    {
        // A call made while another annotation is active leaves the mode, tracking state and
        // cursor unchanged, yet the two lines after this block still clear the chart flag and the
        // editing shape.
        if (annotationMode == FarPoint.Win.Spread.AnnotationMode.Auto)
        {
            annotationMode = mode;
            editMode = TrackingMode.Reserved7;
            spreadControl.Cursor = GetEditCursor();
        }
        _isChartObject = false;
        _editingShape = null;
    }

    private System.Windows.Forms.Cursor GetEditCursor()
    {
        // ColorPicker gets its own cursor; every other mode shares one.
        if (annotationMode != FarPoint.Win.Spread.AnnotationMode.ColorPicker)
        {
            return SpreadResources.CursorFactory.m_d(spreadControl);
        }
        return SpreadResources.CursorFactory.m_e(spreadControl);
    }

    /// <summary>
    /// Ends the current annotation.
    /// </summary>
    /// <param name="isCancel">if set to <c>true</c> [is cancel].</param>
    internal void CommitAnnotation(bool isCancel = false)
    {
        // The ending handler's result gates the finish: when it returns false nothing is committed
        // or finished, but _hasMoved is still cleared below.
        if (spreadControl.RaiseAnnotationModeEnding(null, annotationMode))
        {
            // A live freeform builder means points were collected, so they go through CommitEdit
            // with the cancel flag; otherwise FinishEditing runs and undoes the pending command
            // first.
            if (freeFormBuilder != null)
            {
                CommitEdit(spreadControl.ActiveView, spreadControl.ActiveSheet.Worksheet, isCancel);
            }
            else
            {
                FinishEditing(true);
            }
        }
        _hasMoved = false;
    }

    internal Shape CurrentShape
    {
        get
        {
            // Outside annotation tracking this returns null even when _editingShape is still set.
            if (editMode != TrackingMode.Reserved7)
            {
                return null;
            }
            return _editingShape;
        }
    }

    internal bool CanQueryChildren
    {
        get { return editingObject != null || editMode == TrackingMode.Reserved7 || editMode == TrackingMode.Mode4; }
    }

    internal bool HasSecondaryObject
    {
        get { return editingObject2 != null; }
    }

    public ShapePrinter EditHistory
    {
        get { return _hitTester; }
    }

    private static System.Windows.Forms.Timer HoverTimer
    {
        get
        {
            // Double-checked creation under a lock on a shared placeholder object, so concurrent
            // first calls create one timer with a 150 ms interval.
            System.Windows.Forms.Timer timer = sharedTimer;
            if (timer == null)
            {
                lock (FarPoint.Win.Spread.SpreadView.SelectedShapePlaceholder)
                {
                    if (sharedTimer == null)
                    {
                        System.Windows.Forms.Timer created = new System.Windows.Forms.Timer() { Interval = HoverIntervalMs };
                        sharedTimer = created;
                        return created;
                    }
                }
            }
            return timer;
        }
    }

    /// <summary>
    /// Selects the drawing objects.
    /// </summary>
    /// <param name="command">The command.</param>
    internal void StartRectangleSelection(FarPoint.Win.Spread.Actions.SelectDrawingObjectRectangleAction command)
    {
        command.originSheet = spreadControl.ActiveSheet;
        // StopEditing must run before the command is stored: if rectangleSelectAction were
        // assigned first, CanHitTest would be true and StopEditing would cancel the new command
        // through FinishRectangleSelection.
        StopEditing();

        WorksheetDrawing.StartSelectDrawingObjectRectangle(command.drawnShape, ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).Theme, command.useDefaultShape);
        rectangleSelectAction = command;
    }

    /// <summary>
    /// Stops the editing shape.
    /// </summary>
    internal void StopEditing()
    {
        ((GrapeCity.Spreadsheet.Worksheet)spreadControl.ActiveSheet.Worksheet).Drawing.StopEditingShape();
        // Text editing is ended without committing, and the crop, rectangle selection and
        // annotation below are each cancelled rather than applied.
        EndTextEdit(spreadControl.GetRootWorkbook(), false);
        StopCropping(true);
        if (CanHitTest)
        {
            FinishRectangleSelection(true);
        }
        if (annotationMode != FarPoint.Win.Spread.AnnotationMode.Auto)
        {
            CommitAnnotation(true);
        }
    }

    /// <summary>
    /// Stops the select drawing object.
    /// </summary>
    /// <param name="isCancel">if set to <c>true</c> [is cancel].</param>
    internal void FinishRectangleSelection(bool isCancel = false)
    {
        FarPoint.Win.Spread.RalraNo spread = spreadControl;
        GrapeCity.Spreadsheet.Worksheet sheet = ((GrapeCity.Spreadsheet.Workbook)spread.Workbook).ActiveSheet;
        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = sheet.Drawing;
        // Does nothing when no rectangle selection is pending.
        if (CanHitTest)
        {
            FarPoint.Win.Spread.SpreadView view = spread.ActiveView;

            GrapeCity.Spreadsheet.Drawing.Shape shape = rectangleSelectAction.drawnShape;
            drawing.StopSelectDrawingObjectRectangle(shape);
            if (!isCancel)
            {
                GrapeCity.Spreadsheet.IWorksheet sheet2 = sheet;
                bool displayFormulas = drawing.Worksheet.View.DisplayFormulas;
                bool isEncapsulated = ((GrapeCity.Spreadsheet.ISheet)sheet2).Type == GrapeCity.Spreadsheet.WorksheetType.Encapsulated;
                // Connectors skip the size calculation; their rectangle is only mirrored in the
                // right-to-left chart case below.
                if (shape.Connector == false)
                {
                    int viewportWidth = view.GetViewportWidth(AnchorColumn, true);
                    int viewportHeight = view.GetViewportHeight(AnchorRow, true);
                    double colWidthCharCountForLayout = GetDisplayWidth(sheet, view, viewportWidth, viewportHeight);
                    Rectangle rect;
                    Size size = originalSize;
                    double wd = size.Width;
                    double hgt = size.Height;
                    Rectangle result;
                    // On an encapsulated sheet the rectangle is measured against the root shape
                    // inside the layout area at scale 1; elsewhere it comes from the shape's
                    // anchor points.
                    if (isEncapsulated)
                    {
                        Shape rootShape = drawing.GetShape(0);
                        double width;
                        double height;
                        ((DrawingLayoutEngine)(object)drawing).m_e(1f, out width, out height);
                        Rectangle area = new Rectangle(0d, 0d, width, height);
                        rect = ((DrawingObject)rootShape).CalculateRect((IDrawingContext)null, (DrawingObject)shape, area, 1d);
                    }
                    else
                    {
                        rect = drawing.GetRectangleFromAnchorPoints((IDrawingContext)null, (DrawingObject)shape, displayFormulas, true, 1d);
                    }
                    // A click with no drag leaves both sizes at zero, so the shape type's default
                    // size is used instead.
                    if (wd == 0d && hgt == 0d)
                    {
                        Size defaultSize = GrapeCity.Spreadsheet.UI.UIHelper.GetDefaultSize(shape.AutoShapeType);
                        wd = defaultSize.Width;
                        hgt = defaultSize.Height;
                    }
                    // The width and height are passed by reference and may come back negative; the
                    // right-to-left branch below reads the sign of wd.
                    result = drawing.GetResizeRectangle((DrawingObject)shape, rect, ref resizeAnchor, ref wd, ref hgt, ctrlActive, true, true, false, false, 1d, displayFormulas);
                    // When formulas are displayed, Scale is called with a horizontal factor of 0.5
                    // and a vertical factor of 1.
                    if (displayFormulas)
                    {
                        result.Scale(0.5, 1d);
                    }
                    // In right-to-left views the rectangle is shifted by its width: right when wd
                    // is negative, left otherwise.
                    if (view.IsRightToLeft() && !isEncapsulated)
                    {
                        if (wd < 0d)
                        {
                            result.X += result.Width;
                        }
                        else
                        {
                            result.X -= result.Width;
                        }
                        if (rectangleSelectAction.addToChart && rectangleSelectAction.canAddIntoChart)
                        {
                            Shape chartBorder = drawing.GetChartContainer();
                            Rectangle chartRect = drawing.GetRectangleFromAnchorPoints((IDrawingContext)null, (DrawingObject)chartBorder.Root, displayFormulas, true, 1d);
                            // Mirrors the shape inside the chart container. For example, a chart
                            // with X 100 and Right 500 and a shape with Right 450 gives X = 100 +
                            // (500 - 450) = 150.
                            result.X = chartRect.X + (chartRect.Right - result.Right);
                        }
                    }
                    // Keeps the shape inside the encapsulated area, one adjustment per axis. For
                    // example, with area width 400, X 350 and width 100, Right is 450, so X moves
                    // back by 50 to 300. A shape wider than the area is pinned to X 0 with Right
                    // 400.
                    if (isEncapsulated)
                    {
                        double areaWidth;
                        double areaHeight;
                        ((DrawingLayoutEngine)(object)drawing).m_e(1f, out areaWidth, out areaHeight);
                        Rectangle bounds = new Rectangle(0d, 0d, areaWidth, areaHeight);
                        if (result.Width > bounds.Width)
                        {
                            result.X = 0d;
                            result.Right = bounds.Width;
                        }
                        else if (result.Right > bounds.Width)
                        {
                            result.X -= result.Right - bounds.Width;
                        }
                        else if (result.X < 0d)
                        {
                            result.X = 0d;
                        }
                        if (result.Height > bounds.Height)
                        {
                            result.Y = 0d;
                            result.Bottom = bounds.Height;
                        }
                        else if (result.Bottom > bounds.Height)
                        {
                            result.Y -= result.Bottom - bounds.Height;
                        }
                        else if (result.Y < 0d)
                        {
                            result.Y = 0d;
                        }
                    }
                    drawing.UpdateDrawingObjectAnchorPoints((DrawingObject)shape, ref result);
                }
                else if (view.IsRightToLeft() && !isEncapsulated && rectangleSelectAction.addToChart && rectangleSelectAction.canAddIntoChart)
                {
                    Shape chartBorder = drawing.GetChartContainer();
                    Rectangle rect = drawing.GetRectangleFromAnchorPoints((IDrawingContext)null, (DrawingObject)chartBorder.Root, displayFormulas, true, 1d);
                    Rectangle oldRect = drawing.GetRectangleFromAnchorPoints((IDrawingContext)null, (DrawingObject)shape, displayFormulas, true, 1d);

                    oldRect.X = rect.X + (rect.Right - oldRect.Right);
                    drawing.UpdateDrawingObjectAnchorPoints((DrawingObject)shape, ref oldRect);
                }
            }
            else if (chartTarget != null)
            {
                PaintObjectInCells(view, AnchorRow, AnchorColumn, sheet, chartTarget.Root, false, false);
                chartTarget = null;
                chartTargetIndex = -1;
            }

            // The edit state is reset and stale references are cleared before the completion event
            // fires. The action is nulled only after the event, so CanHitTest is still true inside
            // its handlers.
            ResetEditState(view, sheet);
            ClearStaleReferences(view, sheet);
            rectangleSelectAction.RaiseCompleted(spread.ActiveSheet, shape, isCancel);
            rectangleSelectAction = null;
        }
    }

    internal bool StartCropping(GrapeCity.Spreadsheet.Drawing.IPicture shape, bool isCropRectTouchWithPictureBound)
    {
        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).ActiveSheet.Drawing;
        drawing.StartCropping(shape, isCropRectTouchWithPictureBound);
        // Always returns true; any outcome of the drawing call is not reported.
        return true;
    }

    /// <summary>
    /// Stops the cropping.
    /// </summary>
    /// <param name="isCancel">if set to <c>true</c> [is cancel].</param>
    internal void StopCropping(bool isCancel = false)
    {
        FarPoint.Win.Spread.RalraNo spread = spreadControl;
        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = ((GrapeCity.Spreadsheet.Workbook)spread.Workbook).ActiveSheet.Drawing;
        drawing.StopCropping(isCancel);
        // The mode is reset even on cancel, which ends any crop tracking. Annotation tracking is
        // left for its own finish.
        if (editMode != TrackingMode.Reserved7)
        {
            editMode = TrackingMode.Mode0;
        }
        // After a committed crop that leaves nothing selected, the spread is switched to the
        // Select state when m_nt returns true.
        if (!isCancel && !drawing.ContainsSelectedDrawingObjects && spread.m_nt())
        {
            spread.m_nr(GrapeCity.Spreadsheet.UI.StateType.Select);
        }
    }

    /// <summary>
    /// Finishes the current mouse operation on drawing objects.
    /// </summary>
    /// <param name="recordUndo">if set to <c>true</c> the pending command is undone first.</param>
    internal void FinishEditing(bool recordUndo = true)
    {
        FarPoint.Win.Spread.RalraNo spread = this.spreadControl;
        // Mouse capture and the custom cursor are released before any mode-specific work.
        spread.Capture = false;
        spread.Cursor = null;
        FarPoint.Win.Spread.SpreadView view = spread.ActiveView;
        // The active pane indices are what the branches below pass as the row and column to
        // PaintObjectInCells.
        int mo_StartCellClickRow2 = view.GetActiveRowPane();
        int mo_StartCellClickCol2 = view.GetActiveColumnPane();

        GrapeCity.Spreadsheet.Worksheet sheet = ((GrapeCity.Spreadsheet.Workbook)spread.Workbook).ActiveSheet;
        if (recordUndo)
        {
            UndoPendingCommand();
        }
        // Modes without a case, including Mode0, return here and skip ResetEditState and the
        // ShapeEditingData handling at the end; Mode4 only falls through to them.
        switch (editMode)
        {
            default:
                return;
            case TrackingMode.Mode4:
                break;

            case TrackingMode.Mode1:
                if (this.resizeAnchor != ResizeAnchor.None)
                {
                    IShape connectorShape = this.editingObject as IShape;
                    // Connector ends are reconnected to new targets when any were found; otherwise
                    // an end that was connected is disconnected only if connectorDirection matches
                    // that end.
                    if (connectorShape != null && connectorShape.Connector)
                    {
                        InvalidateAllCells(this.editingObject, view, sheet, this.originalSize);
                        if (this.beginConnectShape != null)
                        {
                            connectorShape.ConnectorFormat.BeginConnect(this.beginConnectShape, this._lastNodeIndex);
                        }
                        else if (connectorShape.ConnectorFormat.BeginConnected && this.connectorDirection == ConnectorDirection.D)
                        {
                            connectorShape.ConnectorFormat.BeginDisconnect();
                        }
                        if (this.connectorTargetAlt != null)
                        {
                            connectorShape.ConnectorFormat.EndConnect(this.connectorTargetAlt, this.endConnectSite);
                        }
                        else if (connectorShape.ConnectorFormat.EndConnected && this.connectorDirection == ConnectorDirection.U)
                        {
                            connectorShape.ConnectorFormat.EndDisconnect();
                        }
                        if (chartTarget != null)
                        {
                            PaintObjectInCells(view, mo_StartCellClickRow2, mo_StartCellClickCol2, sheet, chartTarget.Root, false, false);
                            chartTarget = null;
                            chartTargetIndex = -1;
                        }
                        // A pending rectangle selection has its drawn shape's anchor points
                        // updated with an empty rectangle.
                        if (CanHitTest)
                        {
                            Rectangle pstRect = Rectangle.Empty;
                            sheet.Drawing.UpdateDrawingObjectAnchorPoints(rectangleSelectAction.drawnShape, ref pstRect);
                        }
                    }
                    sheet.Drawing.ClearCachePaintingLayout(editingObject, false, true, false);
                    // The resize is applied from baseSize before both stored sizes are reset to
                    // empty.
                    ResizeSelectedShapes(view, sheet, baseSize, true);
                    baseSize = Size.Empty;
                    this.originalSize = Size.Empty;
                    this.resizeAnchor = 0;
                }
                break;
            case TrackingMode.Mode2:
                PaintObjectInCells(view, mo_StartCellClickRow2, mo_StartCellClickCol2, sheet, adjustHandle.Shape, false, false);
                // The stored first and second values are written back into the handle, and the
                // handle reference is then dropped.
                adjustHandle.SetFirstValue(adjustFirstValue);
                adjustHandle.SetSecondValue(adjustSecondValue);
                adjustHandle = null;
                break;
            case TrackingMode.Mode3:
                Shape shape = (Shape)this.editingObject;
                // num is how far the tracked shape turned. For example, with initialRotation 30
                // and Rotation now 75, num is 45, and each selected rotatable shape is set to its
                // Rotation minus 45; shapes that cannot rotate are skipped.
                double num = shape.Rotation - this.initialRotation;
                GrapeCity.Spreadsheet.Drawing.DrawingObject[] drawingObjects = GetSelectedShapes(sheet.Drawing.SelectedDrawingObjects, true);
                foreach (GrapeCity.Spreadsheet.Drawing.DrawingObject obj in drawingObjects)
                {
                    shape = (Shape)obj;
                    if (shape.CanRotate)
                    {
                        shape.SetRotation(shape.Rotation - num, true, sheet.View.DisplayFormulas, view.IsRightToLeft(), false);
                    }
                }
                AnchorScale = 0;
                break;
            case TrackingMode.Mode5:
                // Applies the move, not the cancelled form, then deselects any connector and
                // clears the stored shape size.
                MoveSelectedShapes(view, sheet, false, true);
                sheet.Drawing.DeselectConnector();
                shapeSize = Size.Empty;
                break;
            case TrackingMode.Reserved6:
                InvalidateObject(view, sheet, sheet.Drawing.ShapeEditingData.Shape);
                // PendingColumn is set to -1 after the shape being edited is repainted.
                PendingColumn = -1;
                shapeSize = default(Size);
                break;
            case TrackingMode.Reserved7:
                // An annotation shape that was created during tracking is deleted from the sheet
                // here, and the reference is cleared.
                if (this._editingShape == null)
                {
                    break;
                }

                ((GrapeCity.Spreadsheet.Drawing.IShapeBase)_editingShape).Delete();

                this._editingShape = null;
                break;
        }
        ResetEditState(view, sheet);

        WorksheetDrawing md = sheet.Drawing;
        ShapeEditingData pointShape = md.ShapeEditingData;
        // Curve editing keeps its editing data and only resets the processing state to 0; any
        // other editing type stops the drawing's mouse action.
        if (pointShape != null)
        {
            if (pointShape.EditingType == ShapeEditingData.ShapeEditingType.EditCurve)
            {
                pointShape.ProcessingState = 0;
            }
            else
            {
                md.StopMouseAction();
            }
        }
    }

    /// <summary>
    /// Resets the editing state and repaints the shapes.
    /// </summary>
    private void ResetEditState(FarPoint.Win.Spread.SpreadView view, GrapeCity.Spreadsheet.Worksheet sheet)
    {
        // A resize still waiting on the timer is ended before the state it depends on is cleared.
        if (pendingResizeAnchor != ResizeAnchor.None && this._resizeTimer.Enabled)
        {
            EndEditing();
        }

        this.editMode = TrackingMode.Mode0;
        _hasMoved = false;

        editingObject = null;
        beginConnectShape = null;
        connectorTargetAlt = null;
        freeFormBuilder = null;

        _pendingNodeCount = 0;
        _freeFormPoints = null;
        _rightButtonDrag = false;

        // Leaving annotation mode here is what lets BeginAnnotation accept a new mode afterwards.
        annotationMode = FarPoint.Win.Spread.AnnotationMode.Auto;
        PaintShapesInViewports(view, sheet, true, true);
    }

    /// <summary>
    /// Applies or discards the pending move or resize.
    /// </summary>
    /// <param name="isCancel">if set to <c>true</c> [is cancel].</param>
    private void RestoreSize(bool isCancel = false)
    {
        FarPoint.Win.Spread.RalraNo spread = spreadControl;
        FarPoint.Win.Spread.SpreadView view = spread.ActiveView;
        GrapeCity.Spreadsheet.Worksheet sheet = ((GrapeCity.Spreadsheet.Workbook)spread.Workbook).ActiveSheet;
        // Move and resize are committed or discarded by the flags passed on: a cancelled move
        // passes true as the third argument, and a cancelled resize passes Size.Empty instead of
        // originalSize.
        if (this.editMode == TrackingMode.Mode5)
        {
            if (!isCancel)
            {
                MoveSelectedShapes(view, sheet, false, true);
            }
            else
            {
                MoveSelectedShapes(view, sheet, true, true);
            }
        }
        if (this.editMode == TrackingMode.Mode1)
        {
            if (!isCancel)
            {
                ResizeSelectedShapes(view, sheet, this.originalSize, true);
            }
            else
            {
                ResizeSelectedShapes(view, sheet, Size.Empty, true);
            }
        }
    }

    /// <summary>
    /// Handles a key for the selected drawing objects.
    /// </summary>
    /// <param name="keyData">The key data.</param>
    /// <returns><c>true</c> if the key was handled; otherwise, <c>false</c>.</returns>
    public bool ProcessKeyDown(System.Windows.Forms.Keys keyData)
    {
        WorksheetDrawing md = ((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).ActiveSheet.Drawing;
        // Form-control handling is tried only when no secondary object is set; keyData is passed
        // by reference, so the interaction may change the key before the fallback below.
        if (this.editingObject2 == null)
        {
            ShapeInteraction interaction;
            DrawingObject shape2 = GetTargetDrawingObject();
            if (shape2 != null)
            {
                interaction = GetControlKind(shape2);
                if (interaction != null && interaction.igw(this.spreadControl.GetRootWorkbook(), shape2, ref keyData))
                {
                    return true;
                }
            }
        }
        // Otherwise the key counts as handled only when the sheet has selected drawing objects and
        // a keyboard command can be built for it.
        return md.ContainsSelectedDrawingObjects && CreateKeyboardCommand(keyData) != null;
    }
}
