/*
 * Tracks which block of cells each pane of a sheet's shape layer shows, decides which shapes fall
 * in that block, and prints shapes to PDF. Viewport bounds and pixel offsets live in fields and
 * are saved per pane in paneStates, keyed by the (RowPane, ColumnPane) point. ClearRenderingPane
 * loads a pane's saved state and EncodeRenderingPane saves it back, so each setter that changes
 * the viewport runs between those two calls. UpdateViews reads the current viewport from a
 * SpreadView and passes it to SetVisibleIndex when the pane or its edges have changed. The PDF
 * Print draws each printable shape in view into an offscreen GDI bitmap, clips it to the page face
 * and draws that bitmap into the PdfGraphics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.IO;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread.Chart;
using FarPoint.PDF;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread.DrawingSpace
{
    public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject
    {
        /// <summary>
        /// Maps a shape's unique identifier to the shape; Find reads only this map, so a shape
        /// missing from it can't be found by id.
        /// </summary>
        private Dictionary<int, PSObject> shapesById = new Dictionary<int, PSObject>();

        /// <summary>
        /// Together with columnPaneIndex this forms the key into paneStates; both start at -1 until
        /// UpdateViews or the pane setters assign them.
        /// </summary>
        private int pendingRowPane = -1;
        private int columnPaneIndex = -1;
        /// <summary>
        /// Plain accessor: changing the pane does not load that pane's saved state, so
        /// ClearRenderingPane must run before the viewport fields are read for the new pane.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowPane
        {
            get
            {
                return pendingRowPane;
            }
            set
            {
                pendingRowPane = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnPane
        {
            get
            {
                return columnPaneIndex;
            }
            set
            {
                columnPaneIndex = value;
            }
        }

        /// <summary>
        /// Each entry is an int[10] keyed by Point(RowPane, ColumnPane); slots are 0 top row, 1
        /// bottom row, 2 absoluteY, 3 left column, 4 right column, 5 absoluteX, 6 accumulatedX, 7
        /// accumulatedY, 8 top offset, 9 left offset, and ClearRenderingPane and
        /// EncodeRenderingPane must keep this order in step.
        /// </summary>
        Hashtable paneStates = new Hashtable();

        /// <summary>
        /// Marks a refresh as needed and zeroes the eight index and pixel fields, then overwrites
        /// all ten from the current pane's saved array if one exists. The two offset fields in
        /// slots 8 and 9 are not zeroed, so for a pane with no saved array they keep whatever
        /// values they held before.
        /// </summary>
        internal void ClearRenderingPane()
        {
            needsRefresh = true;
            cachedRowStart = bottomRowIndex = absoluteY = cachedRowEnd = cachedColumnEnd = absoluteX = 0;
            accumulatedX = accumulatedY = 0;
            int[] i = null;
            // Point compares by value, so a newly built key finds the entry stored under the same
            // row and column pane numbers.
            object o = this.paneStates[new Point(this.RowPane, this.ColumnPane)];
            if (o != null)
            {
                i = (int[])o;
                cachedRowStart = i[0];
                bottomRowIndex = i[1];
                absoluteY = i[2];
                cachedRowEnd = i[3];
                cachedColumnEnd = i[4];
                absoluteX = i[5];
                accumulatedX = i[6];
                accumulatedY = i[7];
                lastFrozenColumnCount = i[8];
                lastFrozenRowCount = i[9];
            }
        }

        /// <summary>
        /// Counts anchors in anchorRegistry, not entries in shapesById.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Count
        {
            get
            {
                return anchorRegistry.Count;
            }
        }

        /// <summary>
        /// Creates and stores the pane's array on the first save, and on later saves overwrites
        /// that same array in place, so the Hashtable entry keeps pointing at it.
        /// </summary>
        private void EncodeRenderingPane()
        {
            int[] i = null;
            object o = this.paneStates[new Point(this.RowPane, this.ColumnPane)];
            if (o == null)
            {
                i = new int[10];
                paneStates[new Point(this.RowPane, this.ColumnPane)] = i;
            }
            else
            {
                i = (int[])o;
            }
            i[0] = cachedRowStart;
            i[1] = bottomRowIndex;
            i[2] = absoluteY;
            i[3] = cachedRowEnd;
            i[4] = cachedColumnEnd;
            i[5] = absoluteX;
            i[6] = accumulatedX;
            i[7] = accumulatedY;
            i[8] = lastFrozenColumnCount;
            i[9] = lastFrozenRowCount;
        }

        /// <summary>
        /// Drops the saved state of every pane, so the next ClearRenderingPane for any pane starts
        /// from zeros; the column-index change handler relies on this.
        /// </summary>
        internal void ClearRenderingCache()
        {
            paneStates.Clear();
            needsRefresh = true;
        }

        internal SpreadView SpreadView
        {
            get
            {
                return this.spreadView;
            }
        }

        /// <summary>
        /// Syncs this container to a pane of a SpreadView. It returns early when there is no parent
        /// or no view can be found, and it forces EnableLayout on until the end. The column pane
        /// counts as changed when a refresh is pending, the pane number differs, or the stored
        /// right or left column no longer matches the view. The row pane uses the same test against
        /// the bottom and top rows. Only when something changed (and suspendEvents is set) is the
        /// new viewport pushed through SetVisibleIndex.
        /// </summary>
        internal void UpdateViews(SpreadView currSpreadView, int row, int col, bool update, bool suspendEvents = true)
        {
            if (Parent == null)
                return;
            if (currSpreadView == null)
            {
                currSpreadView = FindSpreadView();
            }
            if (currSpreadView == null)
                return;
            this.spreadView = currSpreadView;
            bool ev = EnableLayout;
            EnableLayout = true;
            bool isDynamic = this.needsRefresh || columnPaneIndex != col;
            if (!isDynamic)
                isDynamic = (this.cachedColumnEnd != currSpreadView.GetViewportRightColumn(col) || this.cachedRowEnd != currSpreadView.GetViewportLeftColumn(col));
            if (isDynamic)
            {
                this.columnPaneIndex = col;
                if (currSpreadView.HasRowHeaderPane())
                    this.XOffset = currSpreadView.GetViewportX(col);
            }

            bool isDynRow = this.needsRefresh || pendingRowPane != row;
            if (!isDynRow)
                isDynRow = this.bottomRowIndex != currSpreadView.GetViewportBottomRow(row) || this.cachedRowStart != currSpreadView.GetViewportTopRow(row);
            if (isDynRow)
            {
                this.pendingRowPane = row;
                if (currSpreadView.HasRowHeaderPane())
                    this.YOffset = currSpreadView.GetViewportY(row);
            }
            // The pane numbers must be set before SetVisibleIndex, because it loads and saves
            // state under the (RowPane, ColumnPane) key.
            ColumnPane = col;
            RowPane = row;
            if (suspendEvents && (isDynamic || isDynRow))
            {
                this.SetVisibleIndex(
                currSpreadView.GetViewportLeftColumn(col),
                currSpreadView.GetViewportTopRow(row),
                currSpreadView.GetViewportRightColumn(col),
                currSpreadView.GetViewportBottomRow(row),
                currSpreadView.GetViewportTopOffset(row),
                currSpreadView.GetViewportLeftOffset(ColumnPane));
            }
            // This must come after SetVisibleIndex, whose ClearRenderingPane call sets
            // needsRefresh back to true.
            if (this.needsRefresh)
            {
                this.needsRefresh = false;
            }
            EnableLayout = ev;
            // Updates the shapes collection only when the caller asks for it, after EnableLayout
            // has been restored.
            if (update)
                UpdateShapesCollection(null);
        }

        /// <summary>
        /// Prefers the view whose owner is this control and falls back to the control's active
        /// view. The cast assumes the parent is an RalraNo.
        /// </summary>
        private SpreadView FindSpreadView()
        {
            // With no sheet there are no views to search, so the method returns null.
            if (this.SheetView == null)
                return null;
            foreach (SpreadView v in this.SheetView.SpreadViews)
            {
                if (v.Owner == Parent)
                {
                    return v;
                }
            }
            if (this.Parent != null)
                return ((RalraNo)this.Parent).ActiveView;
            return null;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TopRow
        {
            get
            {
                return this.cachedRowStart;
            }
            // Ignored while the container holds no objects. The top offset is zeroed first, and
            // that setter loads and saves the pane's state itself. The state is then loaded again,
            // so the old row passed to UpdateViewportOffsets is the saved value and -1 is passed
            // for the column. The result is saved to the pane's array.
            set
            {
                if (ContainedObjects.Count == 0)
                    return;
                TopOffset = 0;
                this.ClearRenderingPane();
                int oldRow = this.cachedRowStart;
                this.cachedRowStart = value;
                UpdateViewportOffsets(oldRow, -1);
                this.EncodeRenderingPane();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TopOffset
        {
            // Backed by the field saved in slot 8 of the pane array.
            get
            {
                return this.lastFrozenColumnCount;
            }
            // Ignored when there are no contained objects; otherwise it loads the pane's state,
            // replaces the offset and saves it.
            set
            {
                if (ContainedObjects.Count == 0)
                    return;
                this.ClearRenderingPane();
                this.lastFrozenColumnCount = value;
                this.EncodeRenderingPane();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LeftOffset
        {
            // Backed by the field saved in slot 9 of the pane array.
            get
            {
                return this.lastFrozenRowCount;
            }
            set
            {
                if (ContainedObjects.Count == 0)
                    return;
                this.ClearRenderingPane();
                this.lastFrozenRowCount = value;
                this.EncodeRenderingPane();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LeftColumn
        {
            // Backed by cachedRowEnd, the field saved in slot 3 of the pane array.
            get
            {
                return cachedRowEnd;
            }
            // Mirrors the TopRow setter for columns: it zeroes LeftOffset, reloads the saved
            // state, and passes the old left column with -1 for the row to UpdateViewportOffsets
            // before saving.
            set
            {
                if (ContainedObjects.Count == 0)
                    return;
                LeftOffset = 0;
                this.ClearRenderingPane();
                int nOldLeft = this.cachedRowEnd;
                this.cachedRowEnd = value;
                UpdateViewportOffsets(-1, nOldLeft);
                this.EncodeRenderingPane();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BottomRow
        {
            // BottomRow and RightColumn write their fields directly without saving, so the value
            // is kept only if EncodeRenderingPane runs before the next ClearRenderingPane reloads
            // the pane.
            get { return bottomRowIndex; }
            set { this.bottomRowIndex = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RightColumn
        {
            get { return cachedColumnEnd; }
            set { this.cachedColumnEnd = value; }
        }

        /// <summary>
        /// Replaces all six viewport values for the current pane. It is skipped when there are no
        /// shapes and no refresh is pending. The old top row and left column are read after the
        /// pane's state is loaded, so UpdateViewportOffsets sees the change from the saved
        /// viewport, and the result is saved under the same pane key.
        /// </summary>
        internal void SetVisibleIndex(int left, int top, int right, int bottom, int topOffset, int leftOffset)
        {
            if (ContainedObjects.Count == 0 && !needsRefresh)
                return;
            this.ClearRenderingPane();
            int nOldTopRow = this.cachedRowStart;
            int nOldLeft = this.cachedRowEnd;
            this.cachedRowEnd = left;
            this.cachedRowStart = top;
            this.cachedColumnEnd = right;
            this.bottomRowIndex = bottom;
            this.lastFrozenColumnCount = topOffset;
            this.lastFrozenRowCount = leftOffset;
            UpdateViewportOffsets(nOldTopRow, nOldLeft);
            this.EncodeRenderingPane();
        }

        /// <summary>
        /// Print-time variant that does not touch paneStates; it sets the four edges and recomputes
        /// absoluteX and absoluteY from sheet sizes.
        /// </summary>
        internal void SetVisibleIndex(Graphics g, int left, int top, int right, int bottom)
        {
            this.cachedRowEnd = left;
            this.cachedRowStart = top;
            this.cachedColumnEnd = right;
            this.bottomRowIndex = bottom;
            SetOffsets(g);
        }

        /// <summary>
        /// absoluteY is the sum of the heights of rows 0 to TopRow-1, and absoluteX is the sum of
        /// the widths of columns 0 to LeftColumn-1. For example, with TopRow 3 and row heights 20,
        /// 20 and 25, absoluteY becomes 65. Each float size is truncated before it is added.
        /// </summary>
        private void SetOffsets(Graphics g)
        {
            this.absoluteX = 0;
            this.absoluteY = 0;
            for (int i = 0; i < TopRow; i++)
            {
                // With best-fit rows the preferred print height plus the preview row height is
                // used; otherwise the sheet's height including preview is used.
                this.absoluteY += sheetView.PrintInfo.BestFitRows ? (int)sheetView.GetPreferredPrintRowHeight(g, i) + sheetView.MeasurePreviewRowHeight(g, i) : sheetView.GetRowHeightWithPreview(i);
            }
            for (int i = 0; i < LeftColumn; i++)
            {
                // Smart print or best-fit columns switch to the preferred print width measured
                // with g; otherwise the stored column width is used.
                this.absoluteX += (sheetView.PrintInfo.UseSmartPrint || sheetView.PrintInfo.BestFitCols) ? (int)sheetView.GetPreferredPrintColumnWidth(g, i) : sheetView.GetColumnWidth(i);
            }
        }

        /// <summary>
        /// This constructor leaves sheetView unset and subscribes to no events, so the column-index
        /// handler never clears the pane cache for it.
        /// </summary>
        internal SpreadShapesContainer()
        {
            this.anchorRegistry = new KeyedItemCollection();
        }

        /// <summary>
        /// Unsubscribing first keeps repeated calls from attaching the handler twice; a delegate
        /// built from the same method and instance removes the earlier one.
        /// </summary>
        void RegisterForDataModelChanges()
        {
            if (sheetView != null)
            {
                DeregisterForDataModelChanges();
                sheetView.PropertyChanged += new SheetViewPropertyChangeEventHandler(sheetView_PropertyChanged);
            }
        }

        void DeregisterForDataModelChanges()
        {
            if (sheetView != null)
            {
                sheetView.PropertyChanged -= new SheetViewPropertyChangeEventHandler(sheetView_PropertyChanged);
            }
        }

        /// <summary>
        /// Only a change to column indexes clears the saved pane states; any other property change
        /// leaves them in place.
        /// </summary>
        void sheetView_PropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
        {
            if (e.PropertyName == "columnIndexes")
            {
                ClearRenderingCache();
            }
        }

        /// <summary>
        /// The zoom is taken from the sheet's horizontal scale at construction and is not updated
        /// here afterwards.
        /// </summary>
        public SpreadShapesContainer(SheetView sheetView)
        {
            this.sheetView = sheetView;
            if (this.sheetView != null)
                ZoomFactor = sheetView.ScaleDimensionX;

            RegisterForDataModelChanges();

            this.anchorRegistry = new KeyedItemCollection();
            this.cameraBinder = new CameraShapeManager(sheetView);
        }

        /// <summary>
        /// Reads the same keys GetObjectData writes, with "xOffset" going to anchorRowIndex and
        /// "yOffset" to anchorColumnIndex. The anchor registry is not restored and starts empty.
        /// </summary>
        protected SpreadShapesContainer(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            anchorRowIndex = info.GetInt32("xOffset");
            anchorColumnIndex = info.GetInt32("yOffset");
            ZoomFactor = info.GetSingle("zoom");
            this.anchorRegistry = new KeyedItemCollection();
        }

        /// <summary>
        /// Key names and field pairing must stay matched with the serialization constructor for a
        /// round trip to restore the same values.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("xOffset", anchorRowIndex);
            info.AddValue("yOffset", anchorColumnIndex);
            info.AddValue("zoom", ZoomFactor);
        }

        /// <summary>
        /// Prints at zoom 1.
        /// </summary>
        public virtual void Print(Graphics g, Rectangle rectangle)
        {
            this.PrintElements(g, rectangle, 1f);
        }

        public virtual void Print(Graphics g, Rectangle rectangle, float zoomFactor)
        {
            this.PrintElements(g, rectangle, zoomFactor);
        }


        /// <summary>
        /// Finds the cell block that printing must cover so that every visible, printable shape is
        /// included. Shapes that move with cells and can resize contribute their anchor end cell,
        /// plus one when the end offset is positive: EndColumn 4 with offset 10 gives 5. Other
        /// shapes contribute pixel right and bottom edges, which are scaled by the print-area zoom
        /// ratio and turned into cells by GetPrintableCellRange. The larger of the two results wins
        /// on each axis.
        /// </summary>
        internal CellRange GetBounds(SpreadView currSpreadView, SheetView sheet, Graphics g)
        {
            int right = 0, bottom = 0, lastRow = 0, lastCol = 0;

            float printColRatio = sheet.PrintInfo.PrintAreaZoomRatio;

            //Get default right,bottom values
            foreach (ShapeAnchor item in anchorRegistry)
            {
                PSShape shape = Find(Convert.ToInt32(item.UniqueIdentifier)) as PSShape;

                if (shape != null && shape.Visible && shape.CanPrint)
                {
                    if (shape.DynamicMove && this.IsSizeAdjustable(shape))
                    {

                        // A positive offset means the shape reaches into the next cell, so that
                        // cell is counted too.
                        if (item.EndColumn + ((item.EndColumnOffset > 0) ? 1 : 0) > lastCol)
                        {
                            lastCol = item.EndColumn + ((item.EndColumnOffset > 0) ? 1 : 0);
                        }

                        if (item.EndRow + ((item.EndRowOffset > 0) ? 1 : 0) > lastRow)
                        {
                            lastRow = item.EndRow + ((item.EndRowOffset > 0) ? 1 : 0);
                        }

                        // Anchor-tracked shapes are fully handled by cell indices and skip the
                        // pixel-edge pass.
                        continue;
                    }

                    //Get shape bounds
                    Rectangle shapeBounds =
                        (shape.DynamicMove) ? Rectangle.Round(GetBestFitPrintRectangle(g, shape, item)) : shape.Rectangle;

                    //Get outer rectangle for each shapes
                    if (shapeBounds.Left + shapeBounds.Width > right)
                    {
                        right = shapeBounds.Left + shapeBounds.Width;
                    }
                    if (shapeBounds.Top + shapeBounds.Height > bottom)
                    {
                        bottom = shapeBounds.Top + shapeBounds.Height;
                    }
                }
            }

            // The ratio is applied once to the final edges and then truncated: right 401 at ratio
            // 0.5 becomes 200.
            right = (int)(right * printColRatio);
            bottom = (int)(bottom * printColRatio);

            // If no shape produced a nonzero right and bottom edge, the pixel-to-cell conversion
            // is skipped and only the anchor-based counts are used.
            if (right != 0 && bottom != 0)
            {
                CellRange range = currSpreadView.GetPrintableCellRange(g, sheet, right, bottom);
                lastRow = Math.Max(lastRow, range.Row);
                lastCol = Math.Max(lastCol, range.Column);
            }

            return new CellRange(0, 0, lastRow, lastCol);
        }

        /// <summary>
        /// For each anchor in the current pane's viewport, it renders the shape into a bitmap the
        /// size of its visible part and draws that bitmap onto the PDF page. Best-fit printing
        /// temporarily moves the shape to its best-fit bounds, and a finally-like tail restores
        /// them. Coordinates go from sheet pixels, less the pane's scroll offset, to face pixels,
        /// with optional right-to-left mirroring and shifts for trailing frozen rows or columns.
        /// </summary>
        public override void Print(PdfGraphics g, Rectangle faceRect, float zoomFactor)
        {
            RalraNo fp = this.Parent as RalraNo;
            bool isRightToLeft = false;
            if (fp != null && fp.RightToLeft == RightToLeft.Yes)
            {
                isRightToLeft = true;
            }
            // A shared measuring Graphics is passed to GetBestFitPrintRectangle, because g here is
            // a PdfGraphics.
            Graphics tempG = DrawingHelper.MeasureGraphics;
            foreach (ShapeAnchor cr in anchorRegistry)
            {
                // GetActiveContainedObject returns null for anchors outside the current viewport,
                // so only shapes in view are printed.
                PSShape shape = (PSShape)GetActiveContainedObject(cr);
                if (shape != null && shape.Visible && shape.CanPrint)
                {
                    bool isChart = shape is ChartShape;
                    bool isMovableShape = shape.DynamicMove || this.IsSizeAdjustable(shape);
                    // Holds the shape's current bounds so they can be put back after a temporary
                    // best-fit SetBounds.
                    RectangleF cropRect = shape.Rectangle;

                    //Convert current containedRectangle.
                    RectangleF containedRect = (isMovableShape && (SheetView.PrintInfo.BestFitRows || SheetView.PrintInfo.BestFitCols)) ? 
                            GetBestFitPrintRectangle(tempG, shape, cr) : shape.Rectangle;
                    //Apply shadow offset
                    switch (shape.ShadowDirection)
                    {
                        case (ShadowDirection.Right):
                        case (ShadowDirection.BottomRight):
                        case (ShadowDirection.TopRight):
                            containedRect.Width += shape.ShadowOffsetX;
                            break;
                        case (ShadowDirection.BottomLeft):
                        case (ShadowDirection.Left):
                        case (ShadowDirection.TopLeft):
                            containedRect.X -= shape.ShadowOffsetX;
                            containedRect.Width += shape.ShadowOffsetX;
                            break;
                    }
                    switch (shape.ShadowDirection)
                    {
                        case (ShadowDirection.Bottom):
                        case (ShadowDirection.BottomLeft):
                        case (ShadowDirection.BottomRight):
                            containedRect.Height += shape.ShadowOffsetY;
                            break;
                        case (ShadowDirection.TopLeft):
                        case (ShadowDirection.TopRight):
                        case (ShadowDirection.Top):
                            containedRect.Y -= shape.ShadowOffsetY;
                            containedRect.Height += shape.ShadowOffsetY;
                            break;
                    }

                    //To quickly refer.
                    bool browseEnabled = EnableLayout;
                    bool autoSize = shape.isDynamicHeight;
                    bool layoutChange = shape.OnLayoutChanged;

                    if (isMovableShape)
                    {
                        // Only best-fit printing moves the shape: a shape that does not move with
                        // cells keeps its own location, and a shape that can't resize keeps its
                        // own size.
                        if (SheetView.PrintInfo.BestFitRows || SheetView.PrintInfo.BestFitCols)
                        {
                            //if it is movableShape,the containedRect's location value needs to bind with the current shape's bounds
                            if (shape.DynamicMove == false)
                                containedRect.Location = cropRect.Location;

                            //When the shape size is not adjustable, the containedRect's Size value needs to be reset to the original rectangle
                            if (!IsSizeAdjustable(shape))
                                containedRect.Size = cropRect.Size;

                            EnableLayout = true;
                            shape.OnLayoutChanged = true;
                            shape.isDynamicHeight = true;


                            //ChangeLayout
                            shape.SetBounds(containedRect);
                        }
                    }


                    //Get current face view's content rect.
                    int paneWidth = (int)(this.absoluteX * zoomFactor);
                    int paneHeight = (int)(this.absoluteY * zoomFactor);
                    containedRect.X *= zoomFactor;
                    containedRect.Y *= zoomFactor;
                    containedRect.Width *= zoomFactor;
                    containedRect.Height *= zoomFactor;
                    containedRect.Offset(faceRect.X - paneWidth, faceRect.Y - paneHeight);
                    Rectangle intersectRect = new Rectangle(faceRect.X, faceRect.Y, faceRect.Width, faceRect.Height);
                    Rectangle shapeRect = Rectangle.Truncate(containedRect);

                    SpreadView nsv = fp.GetRootWorkbook();
                    SheetView nSheet = nsv.GetSheetView();
                    // The pane numbers are plain fields, so switching to pane (1,1) to compute the
                    // shifts loads no saved state and is undone at once.
                    int colPane = this.ColumnPane;
                    int rowPane = this.RowPane;
                    this.ColumnPane = 1;
                    this.RowPane = 1;
                    int xShift = GetXShift(nsv);
                    int yShift = GetFrozenRowOffset(nsv);
                    this.ColumnPane = colPane;
                    this.RowPane = rowPane;
                    intersectRect.Width += intersectRect.Width + xShift;
                    intersectRect.Height += intersectRect.Height + yShift;
                    if (intersectRect.IntersectsWith(shapeRect))
                    {
                        if (!isChart)
                            //avoid the shadow cut off
                            shapeRect.Inflate(5, 5);
                        // Read before Intersect, which rewrites intersectRect's location.
                        int left = intersectRect.X - paneWidth;
                        int top = intersectRect.Y - paneHeight;
                        intersectRect.Intersect(shapeRect);
                        // Mirrors inside the face as 2*face.X + face.Width - x - width: with face
                        // X 0 and width 500, a rect at x 100 and width 50 moves to 350.
                        if (isRightToLeft)
                        {
                            intersectRect.X = faceRect.X * 2 + (faceRect.Width - intersectRect.X - intersectRect.Width);
                            shapeRect.X = faceRect.X * 2 + (faceRect.Width - shapeRect.X - shapeRect.Width);
                        }
                        Bitmap bitmap = null;
                        // A memory DC compatible with the screen receives a 32-bit DIB sized to
                        // the clipped rectangle; the screen Graphics is needed only to create it.
                        Graphics g1 = Graphics.FromHwndInternal(IntPtr.Zero);
                        IntPtr hdc = g1.GetHdc();
                        IntPtr hdcM = NativeMethods.CreateCompatibleDC(hdc);
                        g1.ReleaseHdc(hdc);
                        bool hasPicture = false;
                        // Rectangle shapes holding a picture get a white background when the PDF
                        // preserves pictures; otherwise the background is the transparent key
                        // colour that MakeTransparent later removes.
                        if (g.PreservePictures)
                        {
                            RectangleShape rectShape = shape as RectangleShape;
                            if (rectShape != null)
                                hasPicture = rectShape.Picture != null || (rectShape.BackgroundImage != null && rectShape.BackgroundImage.Image != null);
                        }
                        Color backColor = hasPicture ? Color.White : DrawingHelper.TransparentColor;
                        if(hdcM != IntPtr.Zero)
                        {
                            NativeMethods.BitmapInfoHeader bmi = new NativeMethods.BitmapInfoHeader(intersectRect.Width, intersectRect.Height, 32, NativeMethods.BitmapCompression.Rgb);
                            IntPtr pBit = IntPtr.Zero;
                            IntPtr hBitmap = NativeMethods.CreateDIBSection(hdcM, bmi, 0, out pBit, IntPtr.Zero, 0);
                            if(hBitmap != IntPtr.Zero)
                            {
                                IntPtr hPrevBitmap = NativeMethods.SelectObject(hdcM, hBitmap);

                                Graphics g3 = Graphics.FromHdc(hdcM);
                                g3.SmoothingMode = SmoothingMode.HighQuality;
                                using(Brush brush = new SolidBrush(backColor))
                                {
                                    //background fill
                                    g3.FillRectangle(brush, 0, 0, intersectRect.Width, intersectRect.Height);
                                    // The outline uses the background brush too, so the edge
                                    // pixels match the fill.
                                    using(Pen pen = new Pen(brush))
                                    {
                                        g3.DrawRectangle(pen, 0, 0, intersectRect.Width, intersectRect.Height);
                                    }
                                }
                                // Translations map the shape's sheet coordinates onto the bitmap's
                                // origin. In right-to-left mode an extra shift of face width minus
                                // twice the shape's zoomed left edge plus its width moves it to
                                // the mirrored side.
                                if(isRightToLeft)
                                {
                                    if(paneWidth == 0)
                                    {
                                        g3.TranslateTransform(left - intersectRect.X, top - intersectRect.Y);
                                    }
                                    else
                                    {
                                        g3.TranslateTransform(-left - intersectRect.X, top - intersectRect.Y);
                                    }
                                    g3.TranslateTransform(faceRect.Width - ((2 * shape.Rectangle.Left) + shape.Rectangle.Width) * zoomFactor, 0);
                                }
                                else
                                {
                                    g3.TranslateTransform(left - intersectRect.X, top - intersectRect.Y);
                                }
                                // Scaling comes after translating, so offsets stay in device
                                // pixels while the shape is drawn at zoom.
                                if(zoomFactor != 1f)
                                {
                                    g3.ScaleTransform(zoomFactor, zoomFactor);
                                }
                                g3.SmoothingMode = SmoothingMode.AntiAlias;
                                Rectangle origRectangle = shape.Rectangle;
                                // The shape's scale is set to the PDF DPI over 96 while painting
                                // (300 dpi gives 3.125) and then put back.
                                float f = shape.TempScaleDimensionX;
                                shape.TempScaleDimensionX = g.Dpi / 96f;
                                shape.OnPaintBackground(g3, origRectangle);
                                shape.OnPaint(g3, origRectangle);
                                shape.TempScaleDimensionX = f;
                                g3.Dispose();
                                // Image.FromHbitmap makes its own copy, so the GDI bitmap can be
                                // deselected and deleted below.
                                bitmap = Image.FromHbitmap(hBitmap);
                                if(bitmap != null)
                                {
                                    bitmap.MakeTransparent(backColor);
                                }
                                // The previous bitmap is selected back into the DC before the DIB
                                // and the DC are deleted.
                                NativeMethods.SelectObject(hdcM, hPrevBitmap);
                            }
                            NativeMethods.DeleteObject(hBitmap);
                        }
                        NativeMethods.DeleteDC(hdcM);
                        g1.Dispose();

                        if (bitmap != null)
                        {
                            // Shapes anchored in trailing frozen columns are shifted by xShift,
                            // with the sign flipped for right-to-left. The matching shift after
                            // drawing undoes it, so both conditions must stay identical.
                            if (xShift != 0)
                            {
                                //the shape is inside of the frozen column.
                                if (cr.EndColumn >= nSheet.ColumnCount - nSheet.FrozenTrailingColumnCount || cr.StartColumn >= nSheet.ColumnCount - nSheet.FrozenTrailingColumnCount)
                                {
                                    if (isRightToLeft)
                                    {
                                        g.TranslateTransform(xShift, 0);
                                    }
                                    else
                                    {
                                        g.TranslateTransform(-xShift, 0);
                                    }
                                }
                            }
                            if (yShift != 0)
                            {
                                //the shape is inside of  the frozen row.
                                if (cr.StartRow >= nSheet.RowCount - nSheet.FrozenTrailingRowCount || cr.EndRow >= nSheet.RowCount - nSheet.FrozenTrailingRowCount)
                                {
                                    g.TranslateTransform(0, -yShift);
                                }
                            }
                            MemoryStream drawingStream = new MemoryStream();
                            // Chart bitmaps go through a PNG stream before drawing; the quality
                            // parameter is set to 100.
                            if (shape is ChartShape)
                            {
                                //need to encode it otherwise chart picture quality is not good in pdf
                                System.Guid pngGuid = ImageFormat.Png.Guid;
                                System.Drawing.Imaging.ImageCodecInfo[] imgEncs = ImageCodecInfo.GetImageDecoders();
                                bool bFind = false;
                                foreach (ImageCodecInfo imgEnc in imgEncs)
                                {
                                    if (imgEnc.FormatID == pngGuid)
                                    {
                                        EncoderParameters ps = new EncoderParameters(1);
                                        ps.Param[0] = new EncoderParameter(Encoder.Quality, (long)100);
                                        drawingStream = new MemoryStream();
                                        bitmap.Save(drawingStream, imgEnc, ps);
                                        drawingStream.Position = 0;
                                        bFind = true;
                                    }
                                }
                                if (!bFind)
                                    bitmap.Save(drawingStream, ImageFormat.Png);
                                Image j = Image.FromStream(drawingStream);
                                Rectangle rec = intersectRect;
                                g.DrawImage(j, rec.X, rec.Y, true);
                            }
                            else
                            {
                                Image j;
                                // Memory and BMP bitmaps are drawn as they are; other formats are
                                // copied to a new Bitmap, which is disposed once drawn.
                                if (bitmap.RawFormat.Equals(ImageFormat.MemoryBmp) || bitmap.RawFormat.Equals(ImageFormat.Bmp))
                                {
                                    j = bitmap;
                                }
                                else
                                {
                                    j = new Bitmap(bitmap);
                                }
                                Rectangle rec = intersectRect;
                                g.DrawImage(j, rec.X, rec.Y, true);
                                if (j != bitmap)
                                    j.Dispose();
                            }
                            // Undoes the frozen-column shift applied before drawing, so later
                            // shapes use the untouched page transform.
                            if (xShift != 0)
                            {
                                if (cr.EndColumn >= nSheet.ColumnCount - nSheet.FrozenTrailingColumnCount || cr.StartColumn >= nSheet.ColumnCount - nSheet.FrozenTrailingColumnCount)
                                {
                                    if (isRightToLeft)
                                    {
                                        g.TranslateTransform(-xShift, 0);
                                    }
                                    else
                                    {
                                        g.TranslateTransform(xShift, 0);
                                    }
                                }
                            }
                            if (yShift != 0)
                            {
                                if (cr.StartRow >= nSheet.RowCount - nSheet.FrozenTrailingRowCount || cr.EndRow >= nSheet.RowCount - nSheet.FrozenTrailingRowCount)
                                {
                                    g.TranslateTransform(0, yShift);
                                }
                            }
                            drawingStream.Dispose();
                            bitmap.Dispose();
                        }
                    }

                    // Puts back the bounds and flags saved before best-fit layout, under the same
                    // condition that changed them.
                    if (isMovableShape)
                    {
                        if (SheetView.PrintInfo.BestFitRows || SheetView.PrintInfo.BestFitCols)
                        {
                            shape.SetBounds(cropRect);

                            shape.isDynamicHeight = autoSize;
                            shape.OnLayoutChanged = layoutChange;
                            EnableLayout = browseEnabled;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first encoder whose MIME type is image/jpeg and caches it in imageCodec; if
        /// none exists the cache stays null and the search runs again on the next call.
        /// </summary>
        private ImageCodecInfo GetJpgEncoder()
        {
            //use image encoder to increase the drawing quality.
            if (imageCodec == null)
            {
                System.Drawing.Imaging.ImageCodecInfo[] encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();

                foreach (System.Drawing.Imaging.ImageCodecInfo imageCodecInfo in encoders)
                {
                    if (imageCodecInfo.MimeType == "image/jpeg")
                    {
                        imageCodec = imageCodecInfo;
                        break;
                    }
                }
            }
            return imageCodec;
        }

        /// <summary>
        /// Gives grab and rotate handles of the parent's active windowless object priority over
        /// ordinary hit testing, but only when that object belongs to this container, as checked by
        /// name through GetShape. Any other point falls back to the base hit test.
        /// </summary>
        public override PSObject ChildContains(Point pt, bool ignoreTransparency)
        {
            PSObject so;
            if (this.Parent != null && this.Parent is IWindowlessChildSupport)
            {
                so = (PSObject)((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;
                if (so != null && this.GetShape(so.Name) != null)
                {
                    if (so.GrabHandleFromPoint(pt) != -1 || so.PointInRotateHandle(pt))
                    {
                        return so;
                    }
                }
            }
            return base.ChildContains(pt, ignoreTransparency);
        }

        /// <summary>
        /// Loose overlap test: rows match when the anchor's start or end lies in the range or the
        /// anchor spans past both ends. With view rows 10 to 20, an anchor covering rows 5 to 25
        /// passes through the spanning clause. Passing -1 for both row bounds, or both column
        /// bounds, disables that axis. The same rules apply to columns.
        /// </summary>
        public virtual bool IsShapeInView(PSShape shape, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            if (shape != null)
            {
                ShapeAnchor cr = this.anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString());
                if (cr != null)
                {
                    if ((cr.StartRow >= topRow && cr.StartRow <= bottomRow)
                        || (cr.EndRow >= topRow && cr.EndRow <= bottomRow)
                        || (cr.StartRow < topRow && cr.EndRow > bottomRow)
                        || (topRow == -1 && bottomRow == -1))
                    {
                        if ((cr.StartColumn >= leftColumn && cr.StartColumn <= rightColumn)
                            || (cr.EndColumn >= leftColumn && cr.EndColumn <= rightColumn)
                            || (cr.StartColumn < leftColumn && cr.EndColumn > rightColumn)
                            || (leftColumn == -1 && rightColumn == -1))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the anchor by the shape's identifier and applies the strict containment test of
        /// the private overload.
        /// </summary>
        internal bool IsShapeInView(PSShape shape, int topRow, int leftColumn, int bottomRow, int rightColumn, bool layout)
        {
            if (shape != null)
            {
                ShapeAnchor cr = this.anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString());
                return IsShapeInView(cr, topRow, leftColumn, bottomRow, rightColumn);
            }
            return false;
        }

        /// <summary>
        /// Strict test: the anchor's start and end must both lie inside the range. With view rows
        /// 10 to 20, an anchor covering rows 5 to 15 fails here but passes the public overload. A
        /// -1 view edge disables that axis, and an end of -1 is accepted.
        /// </summary>
        private bool IsShapeInView(ShapeAnchor cr, int topRow, int leftColumn, int bottomRow, int rightColumn)
        {
            if (cr != null)
            {
                if (topRow == -1 || (cr.StartRow >= topRow && cr.StartRow <= bottomRow))
                {
                    if (leftColumn == -1 || (cr.StartColumn >= leftColumn && cr.StartColumn <= rightColumn))
                    {
                        if (topRow == -1 || cr.EndRow == -1 || (cr.EndRow >= topRow && cr.EndRow <= bottomRow))
                        {
                            if (leftColumn == -1 || cr.EndColumn == -1 || (cr.EndColumn >= leftColumn && cr.EndColumn <= rightColumn))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// With no hiddenGroups, it sums the view heights of visible rows r1 to r2 inclusive,
        /// skipping rows inside collapsed child groups of group. Rows 1 to 4 of height 20, with a
        /// collapsed child covering rows 2 and 3, give 40. With hiddenGroups it ignores r1, r2 and
        /// visibility and sums the model size of each listed row. When r1 &gt; r2 the result is 0.
        /// </summary>
        private int GetSizeForRowRange(RangeGroupInfo group, int r1, int r2, int[] hiddenGroups)
        {
            int size = 0;
            if (hiddenGroups == null)
            {
                for (int i = r1; i <= r2; i++)
                {
                    bool found = false;
                    if (group != null)
                    {
                        foreach (RangeGroupInfo child in group.ChildGroups)
                        {
                            if (child.State == GroupState.Collapsed && child.Start <= i && child.End >= i)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found && this.sheetView.GetRowVisible(i))
                    {
                        size += this.sheetView.GetRowHeightForView(i, true);
                    }
                }
            }
            else
            {
                foreach (int row in hiddenGroups)
                {
                    size += this.sheetView.RowAxisModel.GetSize(row);
                }
            }
            return size;
        }

        /// <summary>
        /// Column counterpart of GetSizeForRowRange; visible columns are measured with the column
        /// axis model's size instead of a view height.
        /// </summary>
        private int GetSizeForColumnRange(RangeGroupInfo group, int c1, int c2, int[] hiddenGroups)
        {
            int size = 0;
            if (hiddenGroups == null)
            {
                for (int i = c1; i <= c2; i++)
                {
                    bool found = false;
                    if (group != null)
                    {
                        foreach (RangeGroupInfo child in group.ChildGroups)
                        {
                            if (child.State == GroupState.Collapsed && child.Start <= i && child.End >= i)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found && this.sheetView.GetColumnVisible(i))
                    {
                        size += this.sheetView.ColumnAxisModel.GetSize(i);
                    }
                }
            }
            else
            {
                foreach (int col in hiddenGroups)
                {
                    size += this.sheetView.ColumnAxisModel.GetSize(col);
                }
            }
            return size;
        }

        /// <summary>
        /// Returns the shape for an anchor when the anchor overlaps the current pane's viewport,
        /// and null otherwise or when all four anchor indices are -1. The end row and column are
        /// adjusted on a copy, so the registry anchor is unchanged.
        /// </summary>
        private PSObject GetActiveContainedObject(ShapeAnchor cr)
        {
            if (cr != null)
            {
                if (cr.StartRow == -1 && cr.EndRow == -1 && cr.StartColumn == -1 && cr.EndColumn == -1)
                    return null;
                string name = cr.UniqueIdentifier;
                Rectangle rect = cr.Rectangle;
                ShapeAnchor crc = cr.CopyWithOutRectangle();
                int nEndRow = crc.EndRow;
                int nEndCol = crc.EndColumn;
                // When the anchor ends exactly at a column boundary (offset 0) left of the
                // viewport's left column, the end is replaced by the axis manager's next nonzero
                // index. The search starts at the end column and covers up to the smaller of
                // ColumnCount and the left column; a -1 result falls back to the left column. With
                // left 10 and end 7, the count is 3.
                if (crc.EndColumnOffset == 0 && nEndCol < this.cachedRowEnd && nEndCol < sheetView.ColumnCount)
                {
                    int next = sheetView.CachedLinearRangeAxisManager.GetNextNonZeroIndex(nEndCol, Math.Min(sheetView.ColumnCount, this.cachedRowEnd) - nEndCol, true);
                    nEndCol = (next == -1 ? this.cachedRowEnd : next);

                }
                crc.EndColumn = nEndCol;

                if (crc.EndRowOffset == 0 && nEndRow < this.cachedRowStart && nEndRow < sheetView.RowCount)
                {
                    int next = sheetView.CachedLinearRangeAxisManager.GetNextNonZeroRowIndex(nEndRow, Math.Min(sheetView.RowCount, this.cachedRowStart) - nEndRow, true);
                    nEndRow = (next == -1 ? this.cachedRowStart : next);

                }
                crc.EndRow = nEndRow;
                RalraNo fp = (RalraNo)this.Parent;
                // The shape is in view when its start cell is inside the viewport (frozen rows and
                // columns count as inside, and a -1 bottom or right edge is unbounded). It also
                // counts when its end cell is inside, when it spans the viewport, when it overlaps
                // it, when an unbounded edge meets a zero start, or when it starts at the sheet's
                // row or column count.
                if (
                        (
                            (crc.StartRow >= this.cachedRowStart || crc.StartRow < sheetView.FrozenRowCount) &&
                            (crc.StartRow <= this.bottomRowIndex || this.bottomRowIndex == -1) &&
                            (crc.StartColumn >= this.cachedRowEnd || crc.StartColumn < sheetView.FrozenColumnCount) &&
                            (crc.StartColumn <= this.cachedColumnEnd || this.cachedColumnEnd == -1)
                        )
                    ||
                        (
                            ((crc.EndRow >= this.cachedRowStart && crc.EndRow <= this.bottomRowIndex) && (crc.EndColumn >= this.cachedRowEnd && crc.EndColumn <= this.cachedColumnEnd))
                            ||
                            (crc.StartRow < this.cachedRowStart && crc.StartColumn < this.cachedRowEnd && crc.EndRow > this.bottomRowIndex && crc.EndColumn > this.cachedColumnEnd)
                            ||
                            (((crc.StartRow <= this.bottomRowIndex && crc.StartColumn <= this.cachedColumnEnd) && (crc.EndRow >= this.cachedRowStart && crc.EndColumn >= this.cachedRowEnd))
                            ||
                            (this.bottomRowIndex == -1 && crc.StartRow == 0 && (this.cachedColumnEnd == -1 && crc.StartColumn == 0 || crc.StartColumn <= this.cachedColumnEnd && crc.EndColumn >= this.cachedRowEnd))
                            ||
                            (this.cachedColumnEnd == -1 && crc.StartColumn == 0 && (this.bottomRowIndex == -1 && crc.StartRow == 0 || crc.StartRow <= this.bottomRowIndex && crc.EndRow >= this.cachedRowStart))
                            ||
                            (crc.StartColumn == fp.ActiveSheet.ColumnCount || crc.StartRow == fp.ActiveSheet.RowCount)
                        )
                    )
                    )
                {
                    // A start beyond the bottom row or right column can only pass through the
                    // later clauses. In that case the anchor's pixel rectangle must also meet the
                    // pane's pixel rectangle, adjusted for the viewport; right-to-left sets its X
                    // to width - 1.
                    if (crc.StartRow > this.bottomRowIndex || crc.StartColumn > this.cachedColumnEnd)
                    {
                        SpreadView spView = fp.ActiveView;
                        int paneWidth = spView.GetViewportX(this.columnPaneIndex);
                        int paneHeight = spView.GetViewportY(this.pendingRowPane);
                        int width = spView.GetViewportWidth(this.columnPaneIndex, true);
                        int height = spView.GetViewportHeight(this.pendingRowPane, true);
                        if (Parent != null && Parent.RightToLeft == RightToLeft.Yes)
                        {
                            paneWidth = width - 1;
                        }
                        Rectangle rect2 = new Rectangle(paneWidth, paneHeight, width, height);
                        rect2.Location = AdjustPointForViewport(rect2.Location);
                        if (!rect2.IntersectsWith(rect))
                            return null;

                    }
                    return Find(Convert.ToInt32(name));
                }
            }
            return null;
        }

        /// <summary>
        /// TryGetValue already yields null on a miss, so unknown identifiers return null.
        /// </summary>
        public override PSObject Find(int uniqueIdentifier)
        {
            PSObject result = null;
            if (this.shapesById.TryGetValue(uniqueIdentifier, out result))
            {
                return result;
            }
            return null;
        }

    }


}
