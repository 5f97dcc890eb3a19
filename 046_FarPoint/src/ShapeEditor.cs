internal sealed partial class ShapeEditor
{
    private const int DefaultTolerance = 3;
    private const int HandleSize = 10;
    /// <summary>
    /// Interval in milliseconds given to the shared timer when the SharedTimer property first
    /// creates it.
    /// </summary>
    private const int TimerIntervalMs = 150;

    /// <summary>
    /// Static, so one timer is shared by every ShapeEditor instance; it stays null until
    /// SharedTimer is first read.
    /// </summary>
    private static System.Windows.Forms.Timer sharedTimer;
    /// <summary>
    /// Created once in the static constructor and shared by every instance.
    /// </summary>
    private static ControlInteraction<GrapeCity.Spreadsheet.FormControls.Control> controlCache;

    /// <summary>
    /// Shape being drawn in annotation mode; BeginAnnotation clears it, and FinishShapeEdit deletes
    /// it if the Annotating interaction is abandoned.
    /// </summary>
    private GrapeCity.Spreadsheet.Drawing.Shape selectedShape;
    private FarPoint.Win.Spread.Controls.RichTextBoxEx textEditor;
    private System.Windows.Forms.ContextMenuStrip contextMenu;
    private FarPoint.Win.Spread.Controls.ContextMenuStripEx shapeContextMenu;
    private FarPoint.Win.Spread.Controls.ContextMenuStripEx chartMenu;
    private FarPoint.Win.Spread.Controls.ContextMenuStripEx chartContextMenu;

    private int DragStartX;
    private int DragStartY;
    private double AnchorX;
    private double AnchorY;
    private bool hasMoved;
    private bool isDragging;
    private bool isResizing;
    /// <summary>
    /// Passed by reference to GetResizeRectangle when a rectangle selection ends; FinishShapeEdit
    /// commits a resize only while this is not None, then sets it back to None.
    /// </summary>
    private GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor2;
    private GrapeCity.Spreadsheet.Drawing.ConnectorDirection connectorDirection;
    /// <summary>
    /// Width and height of the pending drag; when both are zero at the end of a rectangle
    /// selection, the shape's default size is used instead.
    /// </summary>
    private GrapeCity.Drawing.Size PendingOffset;
    /// <summary>
    /// Size handed to ResizeSelectedShapes when a resize is committed in FinishShapeEdit, then set
    /// back to Empty.
    /// </summary>
    private GrapeCity.Drawing.Size ResizeRatio;
    internal GrapeCity.Spreadsheet.Drawing.DrawingObject ActiveDrawingObject;
    private FarPoint.Win.Spread.RalraNo spread;
    private ShapeResolver anchorManager;
    private GrapeCity.Spreadsheet.Drawing.ShapeAdjustHandle adjustHandle;
    private int activeHandleIndex;
    /// <summary>
    /// Together with adjustSecondValue, written back to the adjust handle when FinishShapeEdit ends
    /// an Adjusting interaction.
    /// </summary>
    private double adjustFirstValue;
    private double adjustSecondValue;
    private double dragDistance;
    private double originalHandleY;
    private GrapeCity.Drawing.Point dragStartPoint;
    private GrapeCity.Drawing.Point dragCurrentPoint;
    private System.Windows.Forms.Timer autoScrollTimer;
    /// <summary>
    /// Checked together with autoScrollTimer in ResetEditState: a running auto-scroll is stopped
    /// through EndResize only while this is not None.
    /// </summary>
    private GrapeCity.Spreadsheet.Drawing.ResizeAnchor resizeAnchor;
    /// <summary>
    /// Selects the branch FinishShapeEdit takes; ResetEditState returns it to None.
    /// </summary>
    internal ShapeInteraction CurrentInteraction;
    private GrapeCity.Spreadsheet.Drawing.DrawingObject dragTarget;
    private GrapeCity.Spreadsheet.Drawing.DrawingObject hoverObject;
    private double GrabOffsetX;
    private double GrabOffsetY;
    private bool hasPendingDrag;
    private bool isFullEdit;
    private bool PreserveAspect;
    private GrapeCity.Drawing.Size pendingSize;
    /// <summary>
    /// Cleared together with ConnectionSite, which is set to -1 at the same time to mean no site.
    /// </summary>
    private GrapeCity.Spreadsheet.Drawing.Shape ConnectionTarget;
    internal int ActiveRow;
    internal int ActiveColumn;
    internal double RotationAngle;
    /// <summary>
    /// Rotation of the dragged shape when rotating began; FinishShapeEdit subtracts the difference
    /// from it across the selection.
    /// </summary>
    internal double initialRotation;
    internal int ConnectionSite;
    private GrapeCity.Drawing.Point StartPoint;
    private GrapeCity.Drawing.Point EndPoint;
    private bool isAdjusting;
    private GrapeCity.Spreadsheet.Commands.ShapeActionsCommand ActiveCommand;
    private GrapeCity.Spreadsheet.Drawing.AnchorPoint startAnchor;
    private GrapeCity.Spreadsheet.Drawing.AnchorPoint endAnchor;
    private GrapeCity.Drawing.Point anchorPoint;
    private bool isDirty;
    private CloseState dragHandler;
    /// <summary>
    /// Auto means no annotation is running: BeginAnnotation switches mode only from Auto, and
    /// ResetEditState puts it back to Auto.
    /// </summary>
    internal FarPoint.Win.Spread.AnnotationMode annotationMode;
    /// <summary>
    /// When set, CommitEdit hands the edit to CommitShape instead of FinishShapeEdit.
    /// </summary>
    private GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder freeFormBuilder;
    private GrapeCity.Drawing.Point[] freeFormPoints;
    private int freeFormIndex;
    internal int NodeRowIndex;
    internal int NodeColumnIndex;
    internal int freeFormPrevIndex;
    internal int bendIndex;
    internal System.Nullable<GrapeCity.Spreadsheet.API.Drawing.FreeFormNode> SelectedNode;
    internal GrapeCity.Spreadsheet.Commands.AdjustEditingShapeTypes AdjustModifiers;
    /// <summary>
    /// Set with beginSiteIndex and endSiteIndex while a connector end is dragged; a non-null target
    /// makes FinishShapeEdit connect that end to the given site.
    /// </summary>
    private GrapeCity.Spreadsheet.Drawing.IShape beginConnectTarget;
    private GrapeCity.Spreadsheet.Drawing.IShape endConnectTarget;
    private int beginSiteIndex;
    private int endSiteIndex;
    private GrapeCity.Drawing.Rectangle CropStart;
    private GrapeCity.Drawing.Rectangle CropEnd;
    /// <summary>
    /// Non-null only between BeginRectangleSelection and EndRectangleSelection; AllowsTextEdit is
    /// true exactly while it is set.
    /// </summary>
    internal FarPoint.Win.Spread.Actions.SelectDrawingObjectRectangleAction SelectionRectangleAction;
    private bool suppressClick;
    private bool hasPendingChange;
    private bool formulaEditing;
    private System.Action<object, System.Action> invokeHandler;
    private object pendingState;
    private System.Action cancelCallback;

    /// <summary>
    /// Reports whether a rectangle selection is running; StopAllEditing and FinishShapeEdit use it
    /// to decide whether the selection shape also needs handling.
    /// </summary>
    internal bool AllowsTextEdit
    {
        get
        {
            return this.SelectionRectangleAction != (FarPoint.Win.Spread.Actions.SelectDrawingObjectRectangleAction)null;
        }
    }

    /// <summary>
    /// True only for the Freeform and Curve annotation modes.
    /// </summary>
    private bool CanEditShape
    {
        get
        {
            return this.annotationMode == FarPoint.Win.Spread.AnnotationMode.Freeform || this.annotationMode == FarPoint.Win.Spread.AnnotationMode.Curve;
        }
    }

    /// <summary>
    /// True only while annotating and only after the pointer has moved, so a plain click does not
    /// count as a resize.
    /// </summary>
    internal bool AllowsResize
    {
        get
        {
            return this.CurrentInteraction == ShapeInteraction.Annotating && this.hasMoved;
        }
    }

    /// <summary>
    /// Runs once per process, before any instance is used.
    /// </summary>
    static ShapeEditor()
    {
        ShapeEditor.controlCache = new ControlInteraction<GrapeCity.Spreadsheet.FormControls.Control>();
    }

    /// <summary>
    /// Keeps the owning control, which every method uses to reach the active view, workbook and
    /// sheet.
    /// </summary>
    internal ShapeEditor(FarPoint.Win.Spread.RalraNo owner)
    {
        this.spread = owner;
        this.anchorManager = new ShapeResolver();
    }

    /// <summary>
    /// Switches mode and cursor only when no annotation is running (mode Auto); a second call
    /// during an annotation keeps the earlier mode but still clears suppressClick and the selected
    /// shape.
    /// </summary>
    internal void BeginAnnotation(FarPoint.Win.Spread.AnnotationMode mode)
    {
        if (this.annotationMode == FarPoint.Win.Spread.AnnotationMode.Auto)
        {
            this.annotationMode = mode;
            this.CurrentInteraction = ShapeInteraction.Annotating;
            this.spread.Cursor = this.GetEditCursor();
        }

        this.suppressClick = false;
        this.selectedShape = (GrapeCity.Spreadsheet.Drawing.Shape)null;
    }

    private System.Windows.Forms.Cursor GetEditCursor()
    {
        // The color picker mode gets its own cursor; every other mode uses the drawing cursor.
        return this.annotationMode == FarPoint.Win.Spread.AnnotationMode.ColorPicker ? CursorProvider.Instance.GetColorPickerCursor(this.spread) : CursorProvider.Instance.GetDrawingCursor(this.spread);
    }

    /// <summary>
    /// Does nothing unless RaiseAnnotationModeEnding returns true; hasMoved is reset either way.
    /// </summary>
    internal void CommitEdit(bool cancel = false)
    {
        if (this.spread.RaiseAnnotationModeEnding(null, this.annotationMode))
        {
            // The cancel flag reaches only CommitShape; the other path calls FinishShapeEdit with
            // true, so UndoLastCommand runs and an unfinished annotation shape is deleted.
            if (this.freeFormBuilder != null)
                this.CommitShape(this.spread.ActiveView, this.spread.ActiveSheet.Worksheet, cancel);
            else
                this.FinishShapeEdit(true);
        }

        this.hasMoved = false;
    }

    /// <summary>
    /// Null unless the Annotating interaction is current, even when selectedShape is still set.
    /// </summary>
    internal GrapeCity.Spreadsheet.Drawing.Shape ActiveShape
    {
        get
        {
            if (this.CurrentInteraction != ShapeInteraction.Annotating)
                return (GrapeCity.Spreadsheet.Drawing.Shape)null;
            else
                return this.selectedShape;
        }
    }

    /// <summary>
    /// True when a drag target exists, or while annotating or cropping.
    /// </summary>
    internal bool AllowsRotate
    {
        get
        {
            return (GrapeCity.Spreadsheet.Drawing.DrawingObject)this.dragTarget != null || this.CurrentInteraction == ShapeInteraction.Annotating || this.CurrentInteraction == ShapeInteraction.Cropping;
        }
    }

    internal bool HasHoverObject
    {
        get
        {
            return (GrapeCity.Spreadsheet.Drawing.DrawingObject)this.hoverObject != null;
        }
    }

    /// <summary>
    /// Returns the ShapeResolver created in the constructor; it is never replaced in the code
    /// shown.
    /// </summary>
    public ShapeResolver History
    {
        get
        {
            return this.anchorManager;
        }
    }

    /// <summary>
    /// Lazy creation with a double check: the field is read once without the lock, then checked
    /// again under a lock on SpreadView.SelectedDrawingObject before a timer is created.
    /// </summary>
    private static System.Windows.Forms.Timer SharedTimer
    {
        get
        {
            System.Windows.Forms.Timer timer = ShapeEditor.sharedTimer;
            if (timer == null)
            {
                lock (FarPoint.Win.Spread.SpreadView.SelectedDrawingObject)
                {
                    if (ShapeEditor.sharedTimer == null)
                    {
                        System.Windows.Forms.Timer newTimer = new System.Windows.Forms.Timer();
                        newTimer.Interval = ShapeEditor.TimerIntervalMs;
                        ShapeEditor.sharedTimer = newTimer;
                        return newTimer;
                    }
                }
            }
            return timer;
        }
    }

    /// <summary>
    /// Only code in this class can change the flag; outside callers can only read it.
    /// </summary>
    public bool IsPendingUpdate
    {
        get
        {
            return this.hasPendingChange;
        }

        private set
        {
            this.hasPendingChange = value;
        }
    }

    /// <summary>
    /// True only when the selected shape is a CellNote whose hidden comment is displayed; null or
    /// any other kind of shape gives false.
    /// </summary>
    public bool HasPendingUpdate
    {
        get
        {
            if ((GrapeCity.Spreadsheet.Drawing.DrawingObject)this.selectedShape != null)
            {
                GrapeCity.Spreadsheet.Drawing.CellNote note = (object)this.selectedShape as GrapeCity.Spreadsheet.Drawing.CellNote;
                if (note != null)
                    return note.IsHiddenCommentDisplayed;
            }
            return false;
        }
    }

    /// <summary>
    /// StopAllEditing runs before the new action is stored, so its call to EndRectangleSelection
    /// ends any earlier selection and never touches the new one.
    /// </summary>
    internal void BeginRectangleSelection(FarPoint.Win.Spread.Actions.SelectDrawingObjectRectangleAction action)
    {
        action.originSheetView = this.spread.ActiveSheet;
        this.StopAllEditing();
        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.StartSelectDrawingObjectRectangle(action.shape, ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).Theme, action.isAutoShapeDefault);
        this.SelectionRectangleAction = action;
    }

    /// <summary>
    /// Stops in order: shape editing, text editing, cropping (cancelled), then any rectangle
    /// selection (cancelled), and finally the annotation if one is running.
    /// </summary>
    internal void StopAllEditing()
    {
        ((GrapeCity.Spreadsheet.Worksheet)this.spread.ActiveSheet.Worksheet).Drawing.StopEditingShape();
        this.EndTextEdit(this.spread.GetRootWorkbook(), false);
        this.StopCropping(true);
        if (this.AllowsTextEdit)
            this.EndRectangleSelection(true);
        // Auto means no annotation is running, so there is nothing left to commit.
        if (this.annotationMode == FarPoint.Win.Spread.AnnotationMode.Auto)
            return;
        this.CommitEdit(true);
    }

    /// <summary>
    /// Applies the final geometry of the rectangle-selection shape unless cancel is set, then
    /// resets state, raises Completed with the shape and the cancel flag, and clears the stored
    /// action.
    /// </summary>
    internal void EndRectangleSelection(bool cancel = false)
    {
        FarPoint.Win.Spread.RalraNo ralraNo = this.spread;
        GrapeCity.Spreadsheet.Worksheet worksheet = ((GrapeCity.Spreadsheet.Workbook)ralraNo.Workbook).ActiveSheet;
        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = worksheet.Drawing;
        // Returns at once when no rectangle selection is running.
        if (!this.AllowsTextEdit)
            return;
        FarPoint.Win.Spread.SpreadView view = ralraNo.ActiveView;
        GrapeCity.Spreadsheet.Drawing.Shape shape = this.SelectionRectangleAction.shape;
        drawing.StopSelectDrawingObjectRectangle(shape);
        if (!cancel)
        {
            GrapeCity.Spreadsheet.IWorksheet sheet = worksheet;
            bool displayFormulas = drawing.Worksheet.View.DisplayFormulas;
            // Non-connector shapes get their rectangle recomputed and written back as anchor
            // points; connectors are only mirrored, and only in a right-to-left chart case.
            if (!shape.Connector)
            {
                int viewportWidth = view.GetViewportWidth(this.ActiveColumn, true);
                int viewportHeight = view.GetViewportHeight(this.ActiveRow, true);
                double zoomFactor = this.GetZoomScale(worksheet, view, viewportWidth, viewportHeight);
                GrapeCity.Drawing.Rectangle bounds;
                double width = this.PendingOffset.Width;
                double height = this.PendingOffset.Height;
                // For sheet type 4 the bounds come from the first shape's CalculateRect inside a
                // rectangle the size of the chart sheet; other sheets use the shape's anchor
                // points.
                if (((GrapeCity.Spreadsheet.ISheet)sheet).Type == (GrapeCity.Spreadsheet.WorksheetType)4)
                {
                    GrapeCity.Spreadsheet.Drawing.Shape container = drawing.GetShape(0);
                    double sheetWidth;
                    double sheetHeight;
                    ((DrawingLayoutEngine)(object)drawing).GetChartSheetBounds(1.0F, out sheetWidth, out sheetHeight);
                    GrapeCity.Drawing.Rectangle sheetBounds = new GrapeCity.Drawing.Rectangle(0.0, 0.0, sheetWidth, sheetHeight);
                    bounds = ((GrapeCity.Spreadsheet.Drawing.DrawingObject)container).CalculateRect((GrapeCity.Drawing.IDrawingContext)null, (GrapeCity.Spreadsheet.Drawing.DrawingObject)shape, sheetBounds, 1.0);
                }
                else
                {
                    bounds = drawing.GetRectangleFromAnchorPoints((GrapeCity.Drawing.IDrawingContext)null, (GrapeCity.Spreadsheet.Drawing.DrawingObject)shape, displayFormulas, true, 1.0);
                }

                // A click with no drag leaves both sizes at zero; the default size for the shape's
                // AutoShapeType is used instead.
                if (width == 0.0 && height == 0.0)
                {
                    GrapeCity.Drawing.Size defaultSize = GrapeCity.Spreadsheet.UI.UIHelper.GetDefaultSize(shape.AutoShapeType);
                    width = defaultSize.Width;
                    height = defaultSize.Height;
                }

                // Width, height and resizeAnchor2 go in by reference, so this call may change
                // them; the sign of width is tested again below.
                GrapeCity.Drawing.Rectangle resized = drawing.GetResizeRectangle((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape, bounds, ref this.resizeAnchor2, ref width, ref height, this.PreserveAspect, true, true, false, false, 1.0, displayFormulas);
                // With formulas displayed, the rectangle is scaled by 0.5 horizontally and 1.0
                // vertically.
                if (displayFormulas)
                    resized.Scale(0.5, 1.0);
                // In right-to-left layouts (not sheet type 4) the rectangle is shifted by its
                // width, right for negative widths and left otherwise; for example X=200,
                // Width=50, positive width gives X=150.
                if (view.IsRightToLeftLayout() && ((GrapeCity.Spreadsheet.ISheet)sheet).Type != (GrapeCity.Spreadsheet.WorksheetType)4)
                {
                    if (width < 0.0)
                        resized.X = resized.X + resized.Width;
                    else
                        resized.X = resized.X - resized.Width;
                    // Mirrors the shape horizontally inside the chart container: with chart X=100,
                    // Right=500 and shape Right=450, the new X is 100+(500-450)=150.
                    if (this.SelectionRectangleAction.addToChart && this.SelectionRectangleAction.canAddIntoChart)
                    {
                        GrapeCity.Spreadsheet.Drawing.Shape chartContainer = drawing.GetChartContainer();
                        GrapeCity.Drawing.Rectangle chartBounds = drawing.GetRectangleFromAnchorPoints((GrapeCity.Drawing.IDrawingContext)null, (GrapeCity.Spreadsheet.Drawing.DrawingObject)chartContainer.Root, displayFormulas, true, 1.0);
                        resized.X = chartBounds.X + (chartBounds.Right - resized.Right);
                    }
                }

                // On sheet type 4 the rectangle is kept inside the chart-sheet bounds, one axis at
                // a time.
                if (((GrapeCity.Spreadsheet.ISheet)sheet).Type == (GrapeCity.Spreadsheet.WorksheetType)4)
                {
                    GrapeCity.Spreadsheet.Drawing.Shape firstShape = drawing.GetShape(0);
                    double limitWidth;
                    double limitHeight;
                    ((DrawingLayoutEngine)(object)drawing).GetChartSheetBounds(1.0F, out limitWidth, out limitHeight);
                    GrapeCity.Drawing.Rectangle limits = new GrapeCity.Drawing.Rectangle(0.0, 0.0, limitWidth, limitHeight);
                    // A shape wider than the sheet is stretched from 0 to the limit; one that
                    // sticks out on the right is moved left, for example limit 600, X=550,
                    // Width=100 gives X=500; one starting below 0 is moved to 0.
                    if (resized.Width > limits.Width)
                    {
                        resized.X = 0.0;
                        resized.Right = limits.Width;
                    }
                    else if (resized.Right > limits.Width)
                        resized.X = resized.X - (resized.Right - limits.Width);
                    else if (resized.X < 0.0)
                        resized.X = 0.0;
                    // Same rule as the horizontal case, applied to the height against the sheet
                    // height.
                    if (resized.Height > limits.Height)
                    {
                        resized.Y = 0.0;
                        resized.Bottom = limits.Height;
                    }
                    else if (resized.Bottom > limits.Height)
                        resized.Y = resized.Y - (resized.Bottom - limits.Height);
                    else if (resized.Y < 0.0)
                        resized.Y = 0.0;
                }

                // Stores the final rectangle as the shape's anchor points; the rectangle is passed
                // by reference.
                drawing.UpdateDrawingObjectAnchorPoints((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape, ref resized);
            }
            else if (view.IsRightToLeftLayout() && ((GrapeCity.Spreadsheet.ISheet)sheet).Type != (GrapeCity.Spreadsheet.WorksheetType)4 && (this.SelectionRectangleAction.addToChart && this.SelectionRectangleAction.canAddIntoChart))
            {
                GrapeCity.Spreadsheet.Drawing.Shape chartContainer = drawing.GetChartContainer();
                GrapeCity.Drawing.Rectangle chartBounds = drawing.GetRectangleFromAnchorPoints((GrapeCity.Drawing.IDrawingContext)null, (GrapeCity.Spreadsheet.Drawing.DrawingObject)chartContainer.Root, displayFormulas, true, 1.0);
                GrapeCity.Drawing.Rectangle shapeBounds = drawing.GetRectangleFromAnchorPoints((GrapeCity.Drawing.IDrawingContext)null, (GrapeCity.Spreadsheet.Drawing.DrawingObject)shape, displayFormulas, true, 1.0);
                shapeBounds.X = chartBounds.X + (chartBounds.Right - shapeBounds.Right);
                drawing.UpdateDrawingObjectAnchorPoints((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape, ref shapeBounds);
            }
        }
        else if ((GrapeCity.Spreadsheet.Drawing.DrawingObject)this.ConnectionTarget != null)
        {
            this.InvalidateShape(view, this.ActiveRow, this.ActiveColumn, worksheet, this.ConnectionTarget.Root, false, false);
            this.ConnectionTarget = (GrapeCity.Spreadsheet.Drawing.Shape)null;
            this.ConnectionSite = -1;
        }

        // Completed is raised before SelectionRectangleAction is cleared, so AllowsTextEdit is
        // still true while its handlers run.
        this.ResetEditState(view, worksheet);
        this.RefreshOverlay(view, worksheet, false);
        this.SelectionRectangleAction.RaiseCompleted(ralraNo.ActiveSheet, shape, cancel);
        this.SelectionRectangleAction = (FarPoint.Win.Spread.Actions.SelectDrawingObjectRectangleAction)null;
    }

    /// <summary>
    /// Starts cropping on the active sheet's drawing and always returns true.
    /// </summary>
    internal bool StartCropping(GrapeCity.Spreadsheet.Drawing.IPicture picture, bool immediate)
    {
        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).ActiveSheet.Drawing;
        drawing.StartCropping(picture, immediate);
        return true;
    }

    /// <summary>
    /// Any interaction other than Annotating drops back to None; state type 1 is refreshed only
    /// when cropping was committed, nothing is selected and a UI manager exists.
    /// </summary>
    internal void StopCropping(bool cancel = false)
    {
        FarPoint.Win.Spread.RalraNo ralraNo = this.spread;
        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = ((GrapeCity.Spreadsheet.Workbook)ralraNo.Workbook).ActiveSheet.Drawing;
        drawing.StopCropping(cancel);
        if (this.CurrentInteraction != ShapeInteraction.Annotating)
            this.CurrentInteraction = ShapeInteraction.None;
        if (cancel || drawing.ContainsSelectedDrawingObjects || !ralraNo.HasUIManager())
            return;
        ralraNo.RefreshState((GrapeCity.Spreadsheet.UI.StateType)1);
    }

    /// <summary>
    /// Releases mouse capture and the cursor, optionally undoes the last command, finalizes the
    /// current interaction, then resets shared state and ends the drawing layer's mouse action.
    /// </summary>
    internal void FinishShapeEdit(bool cancel = true)
    {
        FarPoint.Win.Spread.RalraNo ralraNo = this.spread;
        ralraNo.Capture = false;
        ralraNo.Cursor = (System.Windows.Forms.Cursor)null;
        FarPoint.Win.Spread.SpreadView view = ralraNo.ActiveView;
        int rowPane = view.GetActiveRowPaneIndex();
        int columnPane = view.GetActiveColumnPaneIndex();
        GrapeCity.Spreadsheet.Worksheet worksheet = ((GrapeCity.Spreadsheet.Workbook)ralraNo.Workbook).ActiveSheet;
        if (cancel)
            this.UndoLastCommand();
        switch (this.CurrentInteraction)
        {
        case ShapeInteraction.Resizing:
            // A resize with no anchor recorded has nothing to commit and skips straight to the
            // reset.
            if (this.resizeAnchor2 != GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None)
            {
                // Connector ends dragged during the resize are connected to the recorded targets
                // or disconnected before the shape is resized.
                GrapeCity.Spreadsheet.Drawing.IShape connector = (object)this.dragTarget as GrapeCity.Spreadsheet.Drawing.IShape;
                if ((GrapeCity.Spreadsheet.Drawing.IShape)connector != null && ((GrapeCity.Spreadsheet.Drawing.IShapeBase)connector).Connector)
                {
                    this.InvalidateAllViewports(this.dragTarget, view, worksheet, this.PendingOffset);
                    GrapeCity.Drawing.Point beginPoint = this.connectorDirection == GrapeCity.Spreadsheet.Drawing.ConnectorDirection.Begin ? this.StartPoint : this.EndPoint;
                    GrapeCity.Drawing.Point endPoint = this.connectorDirection == GrapeCity.Spreadsheet.Drawing.ConnectorDirection.End ? this.StartPoint : this.EndPoint;
                    // A begin end with no new target is disconnected only if that was the end
                    // being dragged, so the untouched end keeps its connection; the end side below
                    // follows the same rule.
                    if ((GrapeCity.Spreadsheet.Drawing.IShape)this.beginConnectTarget != null)
                        ((GrapeCity.Spreadsheet.Drawing.IShapeBase)connector).ConnectorFormat.BeginConnect(this.beginConnectTarget, this.beginSiteIndex);
                    else if (((GrapeCity.Spreadsheet.Drawing.IShapeBase)connector).ConnectorFormat.BeginConnected && this.connectorDirection == GrapeCity.Spreadsheet.Drawing.ConnectorDirection.Begin)
                        ((GrapeCity.Spreadsheet.Drawing.IShapeBase)connector).ConnectorFormat.BeginDisconnect();
                    if ((GrapeCity.Spreadsheet.Drawing.IShape)this.endConnectTarget != null)
                        ((GrapeCity.Spreadsheet.Drawing.IShapeBase)connector).ConnectorFormat.EndConnect(this.endConnectTarget, this.endSiteIndex);
                    else if (((GrapeCity.Spreadsheet.Drawing.IShapeBase)connector).ConnectorFormat.EndConnected && this.connectorDirection == GrapeCity.Spreadsheet.Drawing.ConnectorDirection.End)
                        ((GrapeCity.Spreadsheet.Drawing.IShapeBase)connector).ConnectorFormat.EndDisconnect();
                    if ((GrapeCity.Spreadsheet.Drawing.DrawingObject)this.ConnectionTarget != null)
                    {
                        this.InvalidateShape(view, rowPane, columnPane, worksheet, this.ConnectionTarget.Root, false, false);
                        this.ConnectionTarget = (GrapeCity.Spreadsheet.Drawing.Shape)null;
                        this.ConnectionSite = -1;
                    }

                    // During a rectangle selection the selection shape's anchor points are also
                    // updated, here with an empty rectangle.
                    if (this.AllowsTextEdit)
                    {
                        GrapeCity.Drawing.Rectangle emptyBounds = GrapeCity.Drawing.Rectangle.Empty;
                        worksheet.Drawing.UpdateDrawingObjectAnchorPoints((GrapeCity.Spreadsheet.Drawing.DrawingObject)this.SelectionRectangleAction.shape, ref emptyBounds);
                    }
                }

                // The cached painting layout is cleared before resizing so the new size is laid
                // out again; the resize fields are cleared afterwards so a later call cannot apply
                // them twice.
                worksheet.Drawing.ClearCachePaintingLayout(this.dragTarget, false, true, false);
                this.ResizeSelectedShapes(view, worksheet, this.ResizeRatio, true);
                this.ResizeRatio = GrapeCity.Drawing.Size.Empty;
                this.PendingOffset = GrapeCity.Drawing.Size.Empty;
                this.resizeAnchor2 = GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None;
            }
            break;
        case ShapeInteraction.Cropping:
            break;
        // The change is the dragged shape's rotation minus initialRotation; each rotatable
        // selected shape gets its rotation minus that change, for example initial 30 and current
        // 75 give 45, so a selected shape at 60 is set to 15.
        case ShapeInteraction.Rotating:
            GrapeCity.Spreadsheet.Drawing.Shape rotated = (GrapeCity.Spreadsheet.Drawing.Shape)(object)this.dragTarget;
            double rotationDelta = rotated.Rotation - this.initialRotation;
            // Only rotatable shapes are changed; any others in the selection are skipped.
            GrapeCity.Spreadsheet.Drawing.DrawingObject[] selectedObjects = GetSelectedShapes(worksheet.Drawing.SelectedDrawingObjects, true);
            int count = selectedObjects.Length;
            for (int index = 0; index < count; ++index)
            {
                rotated = (GrapeCity.Spreadsheet.Drawing.Shape)(object)selectedObjects[index];
                if (rotated.CanRotate)
                    rotated.SetRotation(rotated.Rotation - rotationDelta, true, worksheet.View.DisplayFormulas, view.IsRightToLeftLayout(), false);
            }

            this.RotationAngle = 0.0;
            break;
        // Ends the connector move without cancelling, deselects the connector and clears the
        // pending size.
        case ShapeInteraction.MovingConnector:
            this.EndConnectorMove(view, worksheet, false, true);
            worksheet.Drawing.DeselectConnector();
            this.pendingSize = GrapeCity.Drawing.Size.Empty;
            break;
        // The shape is invalidated first, then both saved adjust values are written back to the
        // handle before it is dropped.
        case ShapeInteraction.Adjusting:
            this.InvalidateShape(view, rowPane, columnPane, worksheet, this.adjustHandle.Shape, false, false);
            this.adjustHandle.SetFirstValue(this.adjustFirstValue);
            this.adjustHandle.SetSecondValue(this.adjustSecondValue);
            this.adjustHandle = (GrapeCity.Spreadsheet.Drawing.ShapeAdjustHandle)null;
            break;
        // Redraws the shape being edited, sets NodeColumnIndex to -1 and clears the pending size.
        case ShapeInteraction.EditingPoints:
            this.InvalidateObject(view, worksheet, worksheet.Drawing.ShapeEditingData.Shape);
            this.NodeColumnIndex = -1;
            this.pendingSize = new GrapeCity.Drawing.Size();
            break;
        // An annotation shape that was never committed is deleted from the sheet.
        case ShapeInteraction.Annotating:
            if ((GrapeCity.Spreadsheet.Drawing.DrawingObject)this.selectedShape != null)
            {
                ((GrapeCity.Spreadsheet.Drawing.IShapeBase)this.selectedShape).Delete();
                this.selectedShape = (GrapeCity.Spreadsheet.Drawing.Shape)null;
            }
            break;
        // Any other interaction, None included, returns here and skips ResetEditState and the
        // editing-data step below.
        default:
            return;
        }

        this.ResetEditState(view, worksheet);
        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = worksheet.Drawing;
        GrapeCity.Spreadsheet.Drawing.ShapeEditingData editingData = drawing.ShapeEditingData;
        // A TrackFormula edit only has its ProcessingState reset to 0; any other editing type has
        // its mouse action stopped.
        if (editingData != null)
        {
            if (editingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.TrackFormula)
                editingData.ProcessingState = 0;
            else
                drawing.StopMouseAction();
        }
    }

    /// <summary>
    /// Clears every field of the current interaction and returns annotationMode to Auto, so
    /// BeginAnnotation can start a new annotation; the overlay is refreshed last.
    /// </summary>
    private void ResetEditState(FarPoint.Win.Spread.SpreadView view, GrapeCity.Spreadsheet.Worksheet worksheet)
    {
        // Reads autoScrollTimer only when resizeAnchor is not None, so the timer must exist
        // whenever a resize anchor is set.
        if (this.resizeAnchor != GrapeCity.Spreadsheet.Drawing.ResizeAnchor.None && this.autoScrollTimer.Enabled)
            this.EndResize();
        this.CurrentInteraction = ShapeInteraction.None;
        this.hasMoved = false;
        this.dragTarget = (GrapeCity.Spreadsheet.Drawing.DrawingObject)null;
        this.beginConnectTarget = (GrapeCity.Spreadsheet.Drawing.IShape)null;
        this.endConnectTarget = (GrapeCity.Spreadsheet.Drawing.IShape)null;
        this.freeFormBuilder = (GrapeCity.Spreadsheet.API.Drawing.FreeFormBuilder)null;
        this.freeFormIndex = 0;
        this.freeFormPoints = (GrapeCity.Drawing.Point[])null;
        this.isDirty = false;
        this.annotationMode = FarPoint.Win.Spread.AnnotationMode.Auto;
        this.RefreshOverlay(view, worksheet, true, true);
    }

    /// <summary>
    /// Ends a connector move or a resize for the active sheet, keeping the pending change or
    /// discarding it depending on cancel.
    /// </summary>
    private void RestoreSizeOnCancel(bool cancel = false)
    {
        FarPoint.Win.Spread.RalraNo ralraNo = this.spread;
        FarPoint.Win.Spread.SpreadView view = ralraNo.ActiveView;
        GrapeCity.Spreadsheet.Worksheet worksheet = ((GrapeCity.Spreadsheet.Workbook)ralraNo.Workbook).ActiveSheet;
        // The cancel flag is passed to EndConnectorMove as its third argument.
        if (this.CurrentInteraction == ShapeInteraction.MovingConnector)
        {
            if (!cancel)
                this.EndConnectorMove(view, worksheet, false, true);
            else
                this.EndConnectorMove(view, worksheet, true, true);
        }

        // A connector move and a resize are separate states, so at most one of the two
        // EndConnectorMove or ResizeSelectedShapes paths runs. On cancel, the resize gets an empty size,
        // which restores the original size.
        if (this.CurrentInteraction != ShapeInteraction.Resizing)
            return;
        if (!cancel)
            this.ResizeSelectedShapes(view, worksheet, this.PendingOffset, true);
        else
            this.ResizeSelectedShapes(view, worksheet, GrapeCity.Drawing.Size.Empty, true);
    }

    /// <summary>
    /// With no hovered object, the key first goes to the interaction for the object found under the
    /// cursor; if that handles it, true is returned at once.
    /// </summary>
    public bool ProcessKeyCommand(System.Windows.Forms.Keys keyData)
    {
        GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = ((GrapeCity.Spreadsheet.Workbook)this.spread.Workbook).ActiveSheet.Drawing;
        GrapeCity.Spreadsheet.Drawing.DrawingObject hovered = this.hoverObject;
        if (this.hoverObject == (GrapeCity.Spreadsheet.Drawing.DrawingObject)null)
        {
            GrapeCity.Spreadsheet.Drawing.DrawingObject target = this.FindTargetObject();
            if (target != (GrapeCity.Spreadsheet.Drawing.DrawingObject)null)
            {
                ViewInteractionBase interaction = this.ResolveTargetKind(target);
                // ProcessDialogKey takes keyData by reference, so it may change the key before the
                // shape-command lookup below.
                if (interaction != (ViewInteractionBase)null && interaction.ProcessDialogKey(this.spread.GetRootWorkbook(), target, ref keyData))
                    return true;
            }
        }

        // Otherwise the key counts as handled only when drawing objects are selected and a shape
        // command exists for it.
        return drawing.ContainsSelectedDrawingObjects && this.GetShapeCommand(keyData) != null;
    }
}
