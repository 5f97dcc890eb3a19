using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// A chart placed on a sheet as a drawing shape: it holds a chart model, paints it through the
    /// renderers of the chart library, keeps the chart part the user selected, the drag state of
    /// the chart, the undo history of chart edits, and takes part in the designer as a component.
    /// </summary>
    [Serializable]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public abstract class ChartShape : PSShape, IComponent, ISerializable
    {
        #region Fields

        /// <summary>Paints the model and keeps the view settings; see <see cref="ChartRenderHost"/>.</summary>
        [NonSerialized]
        internal ChartRenderHost rallaTec;
        /// <summary>The chart object of the worksheet model that this shape shows, when the chart lives in a worksheet drawing.</summary>
        [NonSerialized]
        internal GrapeCity.Spreadsheet.Charts.IChartObject _WrappedChart;
        /// <summary>The inner part of the chart that takes the mouse (a bounding shape while the chart is selected), or null.</summary>
        [NonSerialized]
        internal PSObject activeInnerObject;
        /// <summary>Set when the data of the chart may be laid out again (bindings refreshed on model changes).</summary>
        protected internal bool m_canUpdate = true;
        internal bool isUpdateSuspended;
        internal bool readyToUpdate;
        internal bool _isMoving;
        internal bool _isMovingStarted;
        internal bool _isResizingSet;
        internal bool resizingStarted;
        internal bool ignoreRemove;
        internal bool isDetached;
        internal bool useLastSwitchStatus;
        /// <summary>Set while an undo or redo restores the chart, so model changes are not recorded again.</summary>
        internal bool suppressModelEvents;
        internal Point clipboardOffset;
        internal object dataModelAutomation;
        [NonSerialized]
        private SheetView sheetView;
        [NonSerialized]
        private ISite site;
        private object selectedObject;
        private bool chartCaptured;
        private bool inClipboardOperation;
        private bool autoModelRefresh = true;
        private bool exportComplete = true;
        private bool gripsVisible;
        private int updateCount;

        #endregion

        #region Events

        /// <summary>Occurs when the selected part of the chart changes.</summary>
        public event EventHandler SelectedObjectChanged;
        /// <summary>Occurs when the model of the chart changes.</summary>
        public event EventHandler ModelChanged;
        /// <summary>Occurs when the shape is disposed.</summary>
        public event EventHandler Disposed;

        #endregion

        #region Constructors

        protected ChartShape() : this(false)
        {
        }

        protected ChartShape(bool runtimeChartCreated) : base()
        {
            this.rallaTec = new ChartRenderHost();
            this.rallaTec.UndoManager.ActionComplete += new UndoRedoEventHandler(this.OnChartActionComplete);
            this.rallaTec.UndoManager.UndoComplete += new UndoRedoEventHandler(this.OnActionUndone);
            this.rallaTec.UndoManager.RedoComplete += new UndoRedoEventHandler(this.OnActionRedone);
            this.readyToUpdate = runtimeChartCreated;
            this.BackColor = Color.White;
        }

        protected ChartShape(ChartViewType viewType) : this(false)
        {
            this.rallaTec.ViewType = viewType;
        }

        protected ChartShape(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.rallaTec = new ChartRenderHost();
            this.rallaTec.UndoManager.ActionComplete += new UndoRedoEventHandler(this.OnChartActionComplete);
            try
            {
                this.rallaTec.ViewType = (ChartViewType)info.GetValue("ViewType", typeof(ChartViewType));
                ChartModel model = info.GetValue("Model", typeof(ChartModel)) as ChartModel;
                if (model != null)
                {
                    this.rallaTec.Model = model;
                }
            }
            catch (SerializationException)
            {
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ViewType", this.ViewType);
            info.AddValue("Model", this.Model);
        }

        /// <summary>Creates an empty chart shape of the same kind (used by <see cref="ElementWindowless.Clone"/>).</summary>
        protected abstract ChartShape CreateNewInstance();

        #endregion

        #region Model and view

        /// <summary>Gets or sets the model of the chart.</summary>
        public virtual ChartModel Model
        {
            get { return this.rallaTec.Model; }
            set
            {
                if (value != null && this.rallaTec.Model != value)
                {
                    this.rallaTec.Model = value;
                    if (this.autoModelRefresh)
                    {
                        this.OnModelChanged();
                    }
                }
            }
        }

        /// <summary>Gets or sets whether the chart is drawn in two or three dimensions.</summary>
        public ChartViewType ViewType
        {
            get { return this.rallaTec.ViewType; }
            set
            {
                if (this.rallaTec.ViewType != value)
                {
                    this.rallaTec.ViewType = value;
                    this.InvalidateChartView();
                }
            }
        }

        /// <summary>Gets the series of the model that have data.</summary>
        [Browsable(false)]
        public System.Collections.Generic.IEnumerable<FarPoint.Win.Chart.Series> SeriesContainsData
        {
            get { return SpreadChartExtension.Instance.GetAllSeries(this.Model); }
        }

        /// <summary>Gets or sets the part of the chart (series, axis, label...) that is selected.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedObject
        {
            get { return this.selectedObject; }
            set
            {
                if (this.selectedObject != value)
                {
                    this.selectedObject = value;
                    this.rallaTec.SelectedObject = value;
                    this.OnSelectedObjectChanged();
                }
            }
        }

        /// <summary>Raises <see cref="SelectedObjectChanged"/> and repaints the chart.</summary>
        internal void OnSelectedObjectChanged()
        {
            if (this.SelectedObjectChanged != null)
            {
                this.SelectedObjectChanged(this, EventArgs.Empty);
            }
            this.Invalidate();
        }

        /// <summary>Whether a part of the chart other than the chart as a whole is selected.</summary>
        internal bool IsChartObjectSelected()
        {
            return this.selectedObject != null && this.selectedObject != this.Model;
        }

        /// <summary>Raises <see cref="ModelChanged"/> and repaints the chart.</summary>
        internal void OnModelChanged()
        {
            if (this.ModelChanged != null)
            {
                this.ModelChanged(this, EventArgs.Empty);
            }
            this.InvalidateChartView();
        }

        /// <summary>Gets or sets whether a model set from outside is refreshed (bindings and view) at once.</summary>
        internal bool AutoModelRefresh
        {
            get { return this.autoModelRefresh; }
            set { this.autoModelRefresh = value; }
        }

        /// <summary>Gets the undo history of the chart edits.</summary>
        internal UndoRedoManager UndoManager
        {
            get { return this.rallaTec.UndoManager; }
        }

        /// <summary>Gets or sets the sheet the chart is on.</summary>
        protected internal virtual SheetView SheetView
        {
            get { return this.sheetView; }
            set { this.sheetView = value; }
        }

        /// <summary>Gets the spread that shows the chart: the parent control, or the owner of the sheet.</summary>
        internal RalraNo GetOwnerSpread()
        {
            RalraNo spread = this.Parent as RalraNo;
            if (spread == null && this.sheetView != null)
            {
                spread = this.sheetView.GetFirstOwnerSpread();
            }
            return spread;
        }

        /// <summary>Gets the anchor of the chart in the cells.</summary>
        internal virtual CellAnchor Anchor
        {
            get { return this.ShapeLocator; }
            set { this.ShapeLocator = value; }
        }

        /// <summary>Gets or sets the bounds of the chart (setting them is the same as SetBounds).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new virtual Rectangle Rectangle
        {
            get { return base.Rectangle; }
            set { this.SetBounds(value); }
        }

        /// <summary>Gets the chart object of the worksheet drawing as a composite shape, or null.</summary>
        internal object CompositeShape
        {
            get { return this._WrappedChart; }
        }

        #endregion

        #region Update state

        /// <summary>Gets or sets whether the updates of the chart data are suspended.</summary>
        internal bool IsUpdateSuspended
        {
            get { return this.isUpdateSuspended; }
            set { this.isUpdateSuspended = value; }
        }

        /// <summary>Suspends the updates of the chart until <see cref="EndUpdate"/>.</summary>
        internal void BeginUpdate()
        {
            this.updateCount++;
            this.isUpdateSuspended = true;
        }

        /// <summary>Ends a <see cref="BeginUpdate"/>; the last one refreshes the chart.</summary>
        internal void EndUpdate()
        {
            if (this.updateCount > 0)
            {
                this.updateCount--;
            }
            if (this.updateCount == 0)
            {
                this.isUpdateSuspended = false;
                this.RefreshChart();
            }
        }

        /// <summary>Reads the data of the series again and repaints the chart.</summary>
        internal void RefreshChart()
        {
            if (this.isUpdateSuspended)
            {
                return;
            }
            this.UpdateChartData();
            this.InvalidateChartView();
        }

        /// <summary>Drops the cached values of every data field of the chart, so the series read the cells again.</summary>
        internal void UpdateChartData()
        {
            foreach (FarPoint.Win.Chart.Series series in this.SeriesContainsData)
            {
                SeriesDataSource dataSource = SpreadChartExtension.Instance.CreateSeriesDataSource(series, this as SpreadChart);
                if (dataSource != null)
                {
                    dataSource.SetDirty();
                }
            }
            this.Invalidate();
        }

        /// <summary>Binds the data of the series to the sheets again (after a load).</summary>
        internal void InitializeData()
        {
            RalraNo spread = this.GetOwnerSpread();
            if (spread != null)
            {
                SpreadChartExtension.Instance.FindSheetViewForSheetCellRanges(this.Model, spread, false);
            }
            this.UpdateChartData();
        }

        /// <summary>Takes over the properties of the chart object of the worksheet (name and bounds) and repaints.</summary>
        internal void UpdateProperties()
        {
            GrapeCity.Spreadsheet.Drawing.IDrawingObject drawingObject = this._WrappedChart as GrapeCity.Spreadsheet.Drawing.IDrawingObject;
            if (drawingObject != null && !string.IsNullOrEmpty(drawingObject.Name) && drawingObject.Name != this.Name)
            {
                this.Name = drawingObject.Name;
            }
            this.Invalidate();
        }

        /// <summary>Clears the plot, label and legend layout the user changed, so the chart lays out its areas again.</summary>
        internal void ResetChartArea()
        {
            this.rallaTec.ResetLayout();
            this.InvalidateChartView();
        }

        /// <summary>Hooks the chart to the change events of its model and data setting again (after it was moved or loaded).</summary>
        internal void RegisterEvents()
        {
            this.rallaTec.UndoManager.ActionComplete -= new UndoRedoEventHandler(this.OnChartActionComplete);
            this.rallaTec.UndoManager.ActionComplete += new UndoRedoEventHandler(this.OnChartActionComplete);
        }

        /// <summary>Removes the chart from its sheet and parent (after it was deleted from the sheet's chart list).</summary>
        internal void DetachFromSheet()
        {
            this.deleteGripsIfVisible();
            this.SelectedObject = null;
            this.AttachOwner(null, true, false);
            this.isDetached = true;
        }

        /// <summary>Gets whether the last export of the chart has finished.</summary>
        internal bool IsExportComplete
        {
            get { return this.exportComplete; }
            set { this.exportComplete = value; }
        }

        /// <summary>Whether the chart has a source (a data model) that it was generated from.</summary>
        internal virtual bool HasSourceHost()
        {
            return this.dataModelAutomation != null;
        }

        #endregion

        #region Drag state

        /// <summary>Gets or sets whether the chart holds the mouse (a part of it is dragged).</summary>
        internal bool ChartCaptured
        {
            get { return this.chartCaptured; }
            set { this.chartCaptured = value; }
        }

        /// <summary>Gets whether the chart is moved or sized by the mouse; set to false, ends that move or size (as when a menu opens over it).</summary>
        internal bool IsDragging
        {
            get { return this._isMoving || this._isMovingStarted || this._isResizingSet || this.resizingStarted; }
            set
            {
                if (!value)
                {
                    this._isMoving = this._isMovingStarted = this._isResizingSet = this.resizingStarted = false;
                }
            }
        }

        internal virtual bool IsMovingState
        {
            get { return this._isMoving || this._isMovingStarted; }
        }

        internal virtual bool IsResizingState
        {
            get { return this._isResizingSet || this.resizingStarted; }
        }

        /// <summary>Ends a capture of the mouse; with invalidate the chart repaints.</summary>
        internal void EndCapture(bool invalidate)
        {
            this.chartCaptured = false;
            if (invalidate)
            {
                this.Invalidate();
            }
        }

        /// <summary>Cancels a move or size in progress: the grid's view is unlocked, the drag flags are cleared and the bounds go back.</summary>
        public override void ChangingCancel()
        {
            if (this.Parent is RalraNo) base.ChangingCancel();
            this._isMoving = this._isMovingStarted = this._isResizingSet = this.resizingStarted = false;
            this.chartCaptured = false;
            this.resizeHandle = -1;
            this.rotating = 0;
            this.clickPt = Point.Empty;
            this.Changing = false;
            this.Invalidate();
        }

        /// <summary>Modifier state of the current selection gesture.</summary>
        internal bool ClearSelection
        {
            get { return (Control.ModifierKeys & (Keys.Control | Keys.Shift)) == Keys.None && this.chartCaptured; }
        }

        internal bool ModifySelection
        {
            get { return (Control.ModifierKeys & Keys.Shift) == Keys.Shift; }
        }

        internal bool ToggleSelection
        {
            get { return (Control.ModifierKeys & Keys.Control) == Keys.Control; }
        }

        internal bool ReplaceSelection
        {
            get { return (Control.ModifierKeys & Keys.Alt) == Keys.Alt; }
        }

        /// <summary>Gets or sets whether the user is selecting the data range of the chart on the sheet (the select-data dialog is open).</summary>
        internal bool IsSelectingData { get; set; }

        /// <summary>Selects the part of the chart under the mouse again (after the model changed).</summary>
        internal void UpdateSelection()
        {
            if (this.selectedObject != null && this.Model != null)
            {
                this.rallaTec.SelectedObject = this.selectedObject;
            }
            this.Invalidate();
        }

        /// <summary>Called when the chart gets the focus of the spread.</summary>
        internal void ChartGotFocus()
        {
            this.drawGripsIfNotVisible();
        }

        /// <summary>Whether the chart is the active object of its spread.</summary>
        internal bool HasFocus()
        {
            RalraNo spread = this.GetOwnerSpread();
            return spread != null && spread.ActiveWindowlessObject == this;
        }

        /// <summary>Shows the grab handles of the chart if they are hidden.</summary>
        protected internal void drawGripsIfNotVisible()
        {
            if (!this.gripsVisible)
            {
                this.gripsVisible = true;
                this.Invalidate();
            }
        }

        /// <summary>Hides the grab handles of the chart if they are shown.</summary>
        protected internal void deleteGripsIfVisible()
        {
            if (this.gripsVisible)
            {
                this.gripsVisible = false;
                this.Invalidate();
            }
        }

        #endregion

        /// <summary>The colors the ranges of the series are marked with on the sheet, taken in turn.</summary>
        internal static readonly Color[] SeriesColors = new Color[]
        {
            Color.FromArgb(0, 128, 0), Color.FromArgb(128, 0, 128), Color.FromArgb(0, 0, 255),
            Color.FromArgb(255, 0, 0), Color.FromArgb(0, 128, 128), Color.FromArgb(255, 128, 0)
        };

        /// <summary>Offset of the last painted area of the chart from its bounds (scrolling while dragged).</summary>
        internal int paintOffsetX;
        internal int paintOffsetY;
        private bool mouseEntered;

        /// <summary>Whether the mouse is over the chart.</summary>
        internal bool IsMouseEntered()
        {
            return this.mouseEntered;
        }

        public override void DoMouseEnter(object sender, MouseEventArgs e)
        {
            this.mouseEntered = true;
            base.DoMouseEnter(sender, e);
        }

        public override void DoMouseLeave(object sender, MouseEventArgs e)
        {
            this.mouseEntered = false;
            base.DoMouseLeave(sender, e);
        }

        /// <summary>Ends the selection of the data range of the chart on the sheet.</summary>
        internal void EndDataRangeSelection()
        {
            this.EndCapture(true);
        }

        /// <summary>Makes the viewport of the given pane current for the shapes container, before a chart in it is edited.</summary>
        internal static void ActivateContainer(SpreadShapesContainer container, SpreadView view, int rowViewportIndex, int columnViewportIndex)
        {
            if (container != null)
            {
                container.UpdateViewport(view, rowViewportIndex, columnViewportIndex, false, true);
            }
        }

        /// <summary>Ends the mouse capture of the charts of the container.</summary>
        internal static void EndActiveChartEdit(SpreadShapesContainer container, SpreadView view, int rowViewportIndex, int columnViewportIndex)
        {
            if (container == null)
            {
                return;
            }
            foreach (object o in container.ContainedObjects)
            {
                ChartShape chart = o as ChartShape;
                if (chart != null && chart.ChartCaptured)
                {
                    chart.EndCapture(true);
                }
            }
        }

        /// <summary>Deselects the charts of the container and hides their grab handles.</summary>
        internal static void DeactivateCharts(SpreadShapesContainer container, SpreadView view, int rowViewportIndex, int columnViewportIndex)
        {
            if (container == null)
            {
                return;
            }
            foreach (object o in container.ContainedObjects)
            {
                ChartShape chart = o as ChartShape;
                if (chart != null)
                {
                    chart.deleteGripsIfVisible();
                    chart.SelectedObject = null;
                }
            }
        }

        #region Clipboard

        /// <summary>Gets or sets whether the chart is being copied or pasted.</summary>
        internal bool InClipboardOperation
        {
            get { return this.inClipboardOperation; }
            set { this.inClipboardOperation = value; }
        }

        /// <summary>Gets the offset of the chart from the top left corner of the copied cells.</summary>
        internal Point ClipboardOffset
        {
            get { return this.clipboardOffset; }
            set { this.clipboardOffset = value; }
        }

        #endregion

        #region Painting

        /// <summary>Repaints the chart on its parent.</summary>
        internal void Invalidate()
        {
            if (!this.suppressInvalidate)
            {
                this.InvalidateRectangle(Rectangle.Round(this.ZoomedRectangle));
            }
        }

        /// <summary>Repaints the chart on its parent after its view (model, view type or size) changed.</summary>
        internal void InvalidateChartView()
        {
            this.rallaTec.Invalidate();
            this.Invalidate();
        }

        /// <summary>Repaints the chart; with reload the data is read again first.</summary>
        internal void InvalidateChart(bool reload)
        {
            if (reload)
            {
                this.UpdateChartData();
            }
            this.InvalidateChartView();
        }

        /// <summary>Repaints the chart when it is shown in the given view type.</summary>
        internal void InvalidateChart(ChartViewType viewType)
        {
            if (this.ViewType == viewType)
            {
                this.InvalidateChartView();
            }
        }

        /// <summary>
        /// Paints the chart into the rectangle: the model through the renderer of the view type, at
        /// the given zoom (0 keeps the zoom of the chart); with drawSelection the selected part and
        /// the grab handles are drawn too.
        /// </summary>
        internal void Paint(Graphics g, Rectangle rect, bool drawSelection, float zoom)
        {
            if (g == null || rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            this.rallaTec.Paint(g, rect, zoom > 0 ? zoom : this.rallaTec.ZoomFactor, this.IsGrayscale);
            if (drawSelection && this.gripsVisible && !this.IsLockObject)
            {
                this.PaintEditing(g, rect);
            }
        }

        public override void OnPaintBackground(Graphics g, Rectangle rectInput)
        {
            if (this.Visible && this.Redraw)
            {
                this.Paint(g, rectInput, true, 0f);
            }
        }

        public override void OnPaint(Graphics g, Rectangle rectInput)
        {
        }

        /// <summary>Moves a mouse point that lies just outside the chart (within the grab handles) onto its edge.</summary>
        internal Point AdjustMousePointForErrorMargin(Point location, RectangleF zoomedRect)
        {
            float margin = PSObject.HandleRadius;
            float x = location.X, y = location.Y;
            if (x < zoomedRect.Left && x >= zoomedRect.Left - margin) x = zoomedRect.Left;
            if (x > zoomedRect.Right && x <= zoomedRect.Right + margin) x = zoomedRect.Right;
            if (y < zoomedRect.Top && y >= zoomedRect.Top - margin) y = zoomedRect.Top;
            if (y > zoomedRect.Bottom && y <= zoomedRect.Bottom + margin) y = zoomedRect.Bottom;
            return Point.Round(new PointF(x, y));
        }

        /// <summary>Moves the point by the row and column headers of the spread when the cell is the top left one, so the point lies in the area the user can reach.</summary>
        internal void AdjustPointForInteractiveArea(ref Point p, int rowIndex, int columnIndex)
        {
            if (rowIndex <= 0 && p.Y < 0)
            {
                p.Y = 0;
            }
            if (columnIndex <= 0 && p.X < 0)
            {
                p.X = 0;
            }
        }

        /// <summary>Makes the shapes container start its viewport at the given cell when a chart is placed at the top left corner of the sheet.</summary>
        internal static void SetOffsetPointForSheetCorner(SpreadShapesContainer container, SpreadView view, int rowIndex, int columnIndex)
        {
            if (container != null && rowIndex <= 0 && columnIndex <= 0)
            {
                container.ResetViewport = true;
            }
        }

        #endregion

        #region Mouse and keys

        /// <summary>The part of the chart under a point of the spread (zoomed coordinates), or null.</summary>
        internal HitTest HitTest(int x, int y)
        {
            return this.rallaTec.HitTest(this.ZoomedRectangle, this.rallaTec.ZoomFactor, x, y);
        }

        /// <summary>A key pressed while the chart is active (the spread forwards it): the chart acts on its selected part.</summary>
        internal void OnKeyDown(KeyEventArgs e)
        {
            this.rallaTec.OnKeyDown(e);
        }

        /// <summary>A key released while the chart is active (the spread forwards it).</summary>
        internal void OnKeyUp(KeyEventArgs e)
        {
            this.rallaTec.OnKeyUp(e);
        }

        /// <summary>Handles the keys the chart takes (Delete, Escape).</summary>
        protected internal virtual bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape && this.IsDragging)
            {
                this.ChangingCancel();
                return true;
            }
            return false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            object selected = this.selectedObject;
            bool contains = this.Contains(new Point(e.X, e.Y), true, null);
            this.ProcessMouseMove(e, contains, ref selected);
        }

        /// <summary>Handles a mouse move over the chart; the part under the mouse is returned in selectedObject.</summary>
        protected virtual void ProcessMouseMove(MouseEventArgs e, bool containsMouse, ref object selectedObject)
        {
            this.UpdateTooltipOnMouse(e, containsMouse, ref selectedObject, this.ZoomedRectangle);
        }

        /// <summary>Updates the tool tip of the part under the mouse.</summary>
        internal virtual void UpdateTooltipOnMouse(MouseEventArgs e, bool containsMouse, ref object selectedObject, RectangleF zoomedRect)
        {
        }

        /// <summary>Takes a mouse event forwarded by the spread while the chart is active.</summary>
        internal void OnForwardedMouse(MouseEventArgs e)
        {
            object selected = this.selectedObject;
            this.ProcessMouseMove(e, this.Contains(new Point(e.X, e.Y), true, null), ref selected);
        }

        /// <summary>Shows the context menu of the chart; derived charts fill it in.</summary>
        protected virtual void OnOpeningContextMenuStrip(ContextMenuStripEventArgs args)
        {
        }

        internal void RaiseOpeningContextMenuStrip(ContextMenuStripEventArgs args)
        {
            this.OnOpeningContextMenuStrip(args);
        }

        #endregion

        #region Undo

        /// <summary>Called when a chart edit was completed (and recorded).</summary>
        protected virtual void OnChartActionComplete(object sender, UndoRedoEventArgs e)
        {
            if (!this.suppressModelEvents)
            {
                this.InvalidateChartView();
            }
        }

        internal virtual void OnActionUndone(object sender, UndoRedoEventArgs e)
        {
            this.InvalidateChartView();
        }

        internal virtual void OnActionRedone(object sender, UndoRedoEventArgs e)
        {
            this.InvalidateChartView();
        }

        #endregion

        #region Comparison and compatibility

        /// <summary>Whether the two charts may stand together on one chart sheet (both have the same view type).</summary>
        internal static bool IsChartOfCompatibleType(ChartShape chart, ChartShape other)
        {
            if (chart == null || other == null)
            {
                return true;
            }
            return chart.ViewType == other.ViewType;
        }

        /// <summary>Whether a comparison of the two charts can be skipped (they are the same object or share the model).</summary>
        internal static bool IgnoreCompare(ChartShape source, ChartShape target)
        {
            return ReferenceEquals(source, target) || (source != null && target != null && ReferenceEquals(source.Model, target.Model));
        }

        #endregion

        #region XML

        /// <summary>Reads the range group infos written with the shape (their count is given); the chart keeps its anchor instead, so they are skipped.</summary>
        internal void DeserializeRangeGroupInfos(XmlReader reader, int count)
        {
            if (reader == null || reader.IsEmptyElement)
            {
                return;
            }
            int depth = reader.Depth;
            while (reader.Read() && reader.Depth > depth)
            {
            }
        }

        /// <summary>Reads the ShapeLocator element (row, column and offsets of the anchor).</summary>
        internal void DeserializeShapeLocator(XmlReader reader)
        {
            CellAnchor anchor = new CellAnchor();
            if (reader.IsEmptyElement)
            {
                return;
            }
            int depth = reader.Depth;
            while (reader.Read() && reader.Depth > depth)
            {
                if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
                {
                    continue;
                }
                string name = reader.Name;
                int value;
                if (!int.TryParse(reader.ReadElementContentAsString(), out value))
                {
                    continue;
                }
                switch (name)
                {
                    case "Row": anchor.StartRow = value; break;
                    case "Row2": anchor.EndRow = value; break;
                    case "Column": anchor.StartColumn = value; break;
                    case "Column2": anchor.EndColumn = value; break;
                    case "RowOffset": anchor.Order = value; break;
                    case "Row2Offset": anchor.RowSpanExtra = value; break;
                    case "ColumnOffset": anchor.Index = value; break;
                    case "Column2Offset": anchor.ColumnSpanExtra = value; break;
                }
            }
            this.ShapeLocator = anchor;
        }

        #endregion

        #region Designer

        /// <summary>Gets or sets the site of the chart in a designer.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ISite Site
        {
            get { return this.site; }
            set { this.site = value; }
        }

        /// <summary>Gets whether the chart is being designed.</summary>
        [Browsable(false)]
        protected internal bool DesignMode
        {
            get { return this.site != null && this.site.DesignMode; }
        }

        /// <summary>Called when the chart designer form is shown; the form gets the focus.</summary>
        protected void m_designerDialog_Shown(object sender, EventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                form.Activate();
            }
        }

        #endregion

        #region Copy and dispose

        public override object Clone()
        {
            ChartShape clone = this.CreateNewInstance();
            this.CopyTo(clone);
            if (this.Model != null)
            {
                clone.rallaTec.Model = this.Model;
            }
            clone.rallaTec.ViewType = this.ViewType;
            return clone;
        }

        public override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.site != null && this.site.Container != null)
                {
                    this.site.Container.Remove(this);
                }
                this.rallaTec.Dispose();
                if (this.Disposed != null)
                {
                    this.Disposed(this, EventArgs.Empty);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>Raises the Changed event of the element without a sender change.</summary>
        protected void OnChanged()
        {
            this.OnChanged(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// The frame of a selected chart drawn above the other shapes of the sheet, so the grab
        /// handles of the chart are never hidden behind them.
        /// </summary>
        [Serializable]
        public class ChartBoundingShape : PSShape
        {
            private readonly ChartShape chart;

            public ChartBoundingShape() : base()
            {
            }

            public ChartBoundingShape(ChartShape chart) : base()
            {
                this.chart = chart;
                if (chart != null)
                {
                    this.SetBounds(chart.Rectangle);
                }
            }

            protected ChartBoundingShape(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }

            /// <summary>Gets the chart the frame belongs to.</summary>
            public ChartShape Chart
            {
                get { return this.chart; }
            }

            protected override void PaintBackColor(Graphics g, Rectangle r)
            {
            }

            public override void OnPaintBackground(Graphics g, Rectangle rectInput)
            {
                this.PaintEditing(g, rectInput);
            }
        }

        /// <summary>
        /// Paints a chart model: keeps the model, view type, selection, zoom and scale of the chart
        /// and draws it with the 2D or 3D renderer of the chart library; the chart control it keeps
        /// holds the model and the undo history of chart edits.
        /// </summary>
        internal sealed class ChartRenderHost : IDisposable
        {
            private readonly KeyedRallaTec control = new KeyedRallaTec();
            private readonly Chart2DRenderer renderer2D = new Chart2DRenderer();
            private readonly Chart3DRenderer renderer3D = new Chart3DRenderer();
            private float scaleFactor = 1f;
            private float zoomFactor = 1f;

            public ChartModel Model
            {
                get { return this.control.Model; }
                set { this.control.Model = value; }
            }

            public ChartViewType ViewType
            {
                get { return this.control.ViewType; }
                set { this.control.ViewType = value; }
            }

            public bool Interactive
            {
                get { return this.control.Interactive; }
                set { this.control.Interactive = value; }
            }

            public object SelectedObject
            {
                get { return this.control.SelectedObject; }
                set { this.control.SelectedObject = value; }
            }

            public UndoRedoManager UndoManager
            {
                get { return this.control.UndoManager; }
            }

            /// <summary>Hands a key pressed while the chart is active to the chart (Delete removes the selected part; Ctrl+C, X, V copy, cut and paste it).</summary>
            public void OnKeyDown(KeyEventArgs e)
            {
                this.control.ForwardKeyDown(e);
            }

            public void OnKeyUp(KeyEventArgs e)
            {
                this.control.ForwardKeyUp(e);
            }

            /// <summary>The chart control with its key handling reachable from the host.</summary>
            private sealed class KeyedRallaTec : RallaTec
            {
                internal void ForwardKeyDown(KeyEventArgs e)
                {
                    this.OnKeyDown(e);
                }

                internal void ForwardKeyUp(KeyEventArgs e)
                {
                    this.OnKeyUp(e);
                }
            }

            /// <summary>Gets or sets the scale of the output device over the screen.</summary>
            public float ScaleFactor
            {
                get { return this.scaleFactor; }
                set { this.scaleFactor = value > 0 ? value : 1f; }
            }

            /// <summary>Gets or sets the zoom the chart is drawn at.</summary>
            public float ZoomFactor
            {
                get { return this.zoomFactor; }
                set { this.zoomFactor = value > 0 ? value : 1f; }
            }

            /// <summary>Returns the zoom for a printer of the given resolution: the zoom grown by the resolution over the 96 dpi of the screen.</summary>
            public float GetPrintZoom(float dpiX, float dpiY, float zoom)
            {
                float dpi = Math.Min(dpiX, dpiY);
                return dpi > 96f ? zoom * dpi / 96f : zoom;
            }

            /// <summary>Forgets the layout the view computed, so it is computed again on the next paint.</summary>
            public void ResetLayout()
            {
                this.control.Invalidate();
            }

            public void Invalidate()
            {
                this.control.Invalidate();
            }

            /// <summary>Draws the model into the rectangle at the zoom (in grayscale when asked).</summary>
            public void Paint(Graphics g, RectangleF rect, float zoom, bool grayscale)
            {
                ChartModel model = this.control.Model;
                if (model == null)
                {
                    return;
                }
                GraphicsState state = g.Save();
                try
                {
                    float scale = (zoom > 0 ? zoom : 1f) * this.scaleFactor;
                    RectangleF target = rect;
                    if (scale != 1f)
                    {
                        g.TranslateTransform(rect.X, rect.Y);
                        g.ScaleTransform(scale, scale);
                        target = new RectangleF(0, 0, rect.Width / scale, rect.Height / scale);
                    }
                    if (this.control.ViewType == ChartViewType.View3D)
                    {
                        this.renderer3D.Paint(g, target, model);
                    }
                    else
                    {
                        this.renderer2D.Paint(g, target, model);
                    }
                }
                finally
                {
                    g.Restore(state);
                }
            }

            /// <summary>
            /// The part of the chart drawn into the rectangle at the zoom (as <see cref="Paint"/> draws
            /// it) under the point, or null.
            /// </summary>
            public HitTest HitTest(RectangleF rect, float zoom, float x, float y)
            {
                ChartModel model = this.control.Model;
                if (model == null)
                {
                    return null;
                }
                float scale = (zoom > 0 ? zoom : 1f) * this.scaleFactor;
                RectangleF target = new RectangleF(0, 0, rect.Width / scale, rect.Height / scale);
                float px = (x - rect.X) / scale;
                float py = (y - rect.Y) / scale;
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    if (this.control.ViewType == ChartViewType.View3D)
                    {
                        return this.renderer3D.HitTest(g, target, model, px, py);
                    }
                    return this.renderer2D.HitTest(g, target, model, px, py);
                }
            }

            /// <summary>Draws the model into a new bitmap of the rectangle's size.</summary>
            public Bitmap CreateBitmapImage(Rectangle rect, float zoom)
            {
                Bitmap bitmap = new Bitmap(Math.Max(1, rect.Width), Math.Max(1, rect.Height));
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    this.Paint(g, new RectangleF(0, 0, rect.Width, rect.Height), zoom, false);
                }
                return bitmap;
            }

            public void Dispose()
            {
                this.control.Dispose();
            }
        }
    }
}
