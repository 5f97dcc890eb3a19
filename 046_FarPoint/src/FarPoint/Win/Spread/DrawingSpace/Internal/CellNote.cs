/*
 * Represents a note attached to one sheet cell and floating over the grid. The note is stored as a
 * model row and column plus an offset box (x, y, w, h) measured from an anchor point. AnchorPoint
 * converts the cell into a pixel position inside the notes container pane by adding up zoomed
 * column widths and row heights, and Rectangle adds the offset box to that point. GetCellRange
 * works the other way, turning the offset box back into the block of cells it covers, so that
 * moving, resizing and updating repaint only those cells plus a one-cell border. rectZoom keeps
 * the zoomed geometry that Scale multiplies, and both serializers divide by zoomFactor so that
 * unzoomed values are stored. Painting goes through OnPaintBackground and OnPaint on screen; Print
 * renders the note into a 96-DPI bitmap and places that bitmap in the PDF.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.PDF;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Text;

namespace FarPoint.Win.Spread.DrawingSpace.Internal
{
    /// <summary>
    /// Binary serialization runs through the SerializationInfo constructor and GetObjectData, which
    /// exchange unzoomed geometry, margins and the indicator position. XML goes through Serialize
    /// and Deserialize.
    /// </summary>
    [Serializable]
    internal class CellNote : StickyNoteCommentBase, ISerializable
    {

        /// <summary>
        /// Holds the row index after IMapper mapping, when the sheet's data model is an IMapper.
        /// Row converts it back to a model index. GetObjectData, Serialize and Clone use this raw
        /// value directly. The initial -1 means the note is not attached to a cell.
        /// </summary>
        internal int row = -1;
        /// <summary>
        /// Stored and returned by Column as given. Unlike row, no IMapper mapping is applied.
        /// GetViewColumn converts it to a view column when needed.
        /// </summary>
        private int col = -1;
        /// <summary>
        /// The scale currently built into x, y, w, h and rectZoom. Both serializers divide by it.
        /// For example, at 1.5 a stored width of 150 is written as 100, so a note reloaded at
        /// another zoom is rescaled from its unzoomed size.
        /// </summary>
        private float zoomFactor = 1;
        /// <summary>
        /// True while a constructor runs. OnChanged and OnPropertyChanged return early during this
        /// time, so property setters used for setup raise no events. Every constructor sets it to
        /// false as its last step.
        /// </summary>
        private bool isInializing = true;
        
        /// <summary>
        /// The corner used by GetStartRow and GetStartColumn when GetCellRange works out which
        /// cells the note covers. GetAnchorPointOffsetXY reads the cell style's position instead.
        /// </summary>
        private NoteIndicatorPosition notePosition = NoteIndicatorPosition.TopRight;
        /// <summary>
        /// A shared instance built by the static constructor. Its Font is the reference font for
        /// the precomputed measureSize, and GetPreferredSize reuses measureSize whenever the note's
        /// font equals it.
        /// </summary>
        private static CellNote Default;
        /// <summary>
        /// The container pane's top row and left column. The AnchorPoint getter refreshes them from
        /// the container before summing sizes. They are also serialized, and OriginalRectangle uses
        /// them to move from pane coordinates to sheet coordinates.
        /// </summary>
        private int offsetRow = 0, offsetCol = 0;
        /// <summary>
        /// The last point computed by the AnchorPoint getter. CachedAnchorPoint returns it whenever
        /// it is not Point.Empty.
        /// </summary>
        private Point cachedAnchorPoint = Point.Empty;
        /// <summary>
        /// The note's width. With h, x and y it forms the offset box relative to the anchor, in
        /// zoomed pixels. A negative x or y places the note left of or above the anchor cell.
        /// </summary>
        private float w = 100f;
        private float h = 50f;
        private float x = 10f;
        private float y = 10f;
        /// <summary>
        /// The base that Scale(float) multiplies. UpdateZoomRect copies x, y, w, h into it only
        /// while a sheet is attached. While it stays empty, Scale leaves the geometry untouched.
        /// </summary>
        private RectangleF rectZoom = RectangleF.Empty;
        /// <summary>
        /// Returned by AnchorPoint instead of the computed point while cameraDrawing is true.
        /// Setting AnchorPoint only has an effect during that time.
        /// </summary>
        private Point anchorPointInCamera = Point.Empty;
        /// <summary>
        /// Shared measurement state made once in the static constructor: a screen Graphics, a
        /// StringFormat, the sample size measured in the default font, and the ratio of screen DPI
        /// to 96.
        /// </summary>
        private static Graphics measureGraphic;
        private static StringFormat measureFormat;
        private static SizeF measureSize;       
        private static float measureFontScaleFactor;
        /// <summary>
        /// The owning sheet. Most geometry members fall back to plain indices, zero sizes or empty
        /// ranges while it is null.
        /// </summary>
        private SheetView sv = null;       
        /// <summary>
        /// When true, the GDI text path in PaintText keeps the container translation and changes it
        /// only for rotated text.
        /// </summary>
        internal bool propertiesPreviewMode = false;
        /// <summary>
        /// Records whether the last Update found the note overlapping the gray region. If the note
        /// moves out again, Update invalidates that region once more so the earlier drawing is
        /// erased.
        /// </summary>
        private bool isInGrayRegion = false;
        /// <summary>
        /// Set by Clone on the source note while the copy is made, so Rectangle reads use the
        /// cached anchor instead of recomputing it.
        /// </summary>
        private bool useCaching = false;
        /// <summary>
        /// When true, GetRowHeight leaves out child view heights. GetAnchorPointOffsetXY turns it
        /// on only while it measures the cell's own row.
        /// </summary>
        private bool ignoreChildViewWhenPrint = false;
        private bool ignoreFrozenColumns = false;
        internal SpreadNotesContainer container;
        /// <summary>
        /// The cells the note covered before the latest move, resize or bounds change. These cells
        /// are invalidated together with the new range so the old position is repainted.
        /// </summary>
        private CellRange oldCellRange;
        /// <summary>
        /// isMoving and isResizing become true after the first DoMove or DoSize call. That first
        /// call repaints the old area right away. Later calls invalidate the previous range next to
        /// the new one.
        /// </summary>
        private bool isMoving = false;
        private bool isResizing = false;
        /// <summary>
        /// The minimum size enforced by InitCellNote and SetBoundsFloat. A note that measures 25 by
        /// 15 is stored as 40 by 20.
        /// </summary>
        private const int DEFAULT_WIDTH = 40;
        private const int DEFAULT_HEIGHT = 20;
        /// <summary>
        /// Zero means no temporary zoom. When it is non-zero, it replaces sv.ScaleDimensionX in the
        /// anchor, offset and text calculations.
        /// </summary>
        private float _tempZoomFactor;
        /// <summary>
        /// Text that PaintText draws instead of Text, only when the cell's note style is PopupNote.
        /// </summary>
        private string displayText;

        /// <summary>
        /// While true, AnchorPoint returns anchorPointInCamera, PaintText keeps the current
        /// transform, and PaintCellNote skips the focus rectangle.
        /// </summary>
        internal bool cameraDrawing = false;

        /// <summary>
        /// Builds the shared measuring objects once for all notes: a screen Graphics and a
        /// top-left, non-wrapping format that counts trailing spaces.
        /// </summary>
        static CellNote()
        {
            measureGraphic = Graphics.FromHwnd(System.IntPtr.Zero);
            measureFormat = new StringFormat();
            measureFormat.Alignment = StringAlignment.Near;
            measureFormat.LineAlignment = StringAlignment.Near;
            measureFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            measureFormat.FormatFlags |= StringFormatFlags.NoWrap;
            // Default must exist before the font below is built from its Font.
            Default = new CellNote();

            // The default font is shrunk by DPI/96 before measuring, so results stay in 96-DPI
            // units. At 144 DPI, for example, a 9-point font is measured at 6 points.
            measureFontScaleFactor = (float)measureGraphic.DpiX / 96.0F;
            Font defaultScaledFont = new Font(Default.Font.FontFamily, Default.Font.Size / measureFontScaleFactor, Default.Font.Style, Default.Font.Unit, Default.Font.GdiCharSet, Default.Font.GdiVerticalFont);
            // The 13-character sample is measured once. GetPreferredSize divides its width by 13
            // to get an average character width.
            measureSize = measureGraphic.MeasureString("abcdeABCDEWWW", defaultScaledFont, 2000, measureFormat);
            defaultScaledFont.Dispose();
        }
        
        /// <summary>
        /// A detached note without a sheet. rectZoom stays empty, so Scale does nothing until a
        /// sheet is attached and UpdateZoomRect runs.
        /// </summary>
        public CellNote()
        {
            this.DynamicMove = false;
            this.DynamicSize = false;

            isInializing = false;
            rectZoom = Rectangle.Empty;
        }
        
        /// <summary>
        /// The base constructor copies the shared element properties. The sheet is not copied, and
        /// Clone assigns the row, column and indicator position afterwards.
        /// </summary>
        public CellNote(CellNote obj)
            : base(obj)
        {           

            isInializing = false;
        }
        /// <summary>
        /// Attaches the sheet without choosing a cell. row and col keep -1, so Comment returns null
        /// until Row and Column are set.
        /// </summary>
        public CellNote(SheetView sheet)
        {
            rectZoom = Rectangle.Empty;
            sv = sheet;
            this.DynamicMove = false;
            this.DynamicSize = false;

            isInializing = false;
        }
        /// <summary>
        /// Row is set before col. The Row setter reads Comment while col is still -1, so the Text
        /// assignment after col is set loads the note of the intended cell.
        /// </summary>
        public CellNote(SheetView sheet, int row, int column)
        {
            rectZoom = Rectangle.Empty;
            sv = sheet;
            this.Row = row;
            this.col = column;
            this.DynamicMove = false;
            this.DynamicSize = false;
            this.Text = Comment;

            isInializing = false;
        }
        /// <summary>
        /// Sizes the note to its text through InitCellNote. The visible overload then applies
        /// Visible afterwards.
        /// </summary>
        public CellNote(SheetView sheet, int row, int column, string note)
        {
            InitCellNote(sheet, row, column, note);
            isInializing = false;
        }
        public CellNote(SheetView sheet, int row, int column, string note, bool visible)
        {
            InitCellNote(sheet, row, column, note);
            this.Visible = visible;
            isInializing = false;
        }

        /// <summary>
        /// Shared setup for the text-based constructors. It maps the row through IMapper, unless a
        /// fill is in progress, in the same way as the Row setter. It then sizes the note to its
        /// text and places it next to the cell.
        /// </summary>
        private void InitCellNote(SheetView sheet, int row, int column, string note)
        {
            rectZoom = Rectangle.Empty;
            sv = sheet;
            col = column;
            if (sv != null && !sv.isFillInProgress && sv.DataModel is IMapper)
            {
                IMapper map = (IMapper)sv.DataModel;
                this.row = map.GetIndex(row);
            }
            else
            {
                this.row = row;
            }
            // These assign the base fields directly instead of the DynamicMove and DynamicSize
            // properties.
            dynamicMove = false;
            dynamicSize = false;

            this.Text = note;

            // adjust note size according to text
            if (sheet != null)
            {
                // GetPreferredSize returns 0 by 0 for empty text, so an empty note ends up at the
                // 40 by 20 minimum.
                SizeF size = GetPreferredSize();

                // last column: place the note on the left side
                if (sheet.GetViewColumnFromModelColumn(column) == sheet.ColumnCount - 1)
                {
                    // A negative x makes GetCellRange walk left from the cell and puts the note
                    // left of the anchor. This keeps a note on the last view column from sitting
                    // past the sheet's edge.
                    x = -50;
                }
                else
                {
                    x = 10;
                }

                this.y = 10;

                // if cell note is smaller than the default one, keep its default size
                w = Math.Max(size.Width, DEFAULT_WIDTH);
                h = Math.Max(size.Height, DEFAULT_HEIGHT);

                // Copies the new geometry into rectZoom, so later Scale calls start from this
                // size.
                UpdateZoomRect();
            }
        }        

        /// <summary>
        /// Restores the state written by GetObjectData. The geometry is unzoomed and is mirrored
        /// into both rectZoom and x, y, w, h.
        /// </summary>
        public CellNote(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            offsetRow = info.GetInt32("offsetRow");
            offsetCol = info.GetInt32("offsetCol");

            row = info.GetInt32("row");
            col = info.GetInt32("col");
            rectZoom.X = info.GetInt32("x");
            rectZoom.Y = info.GetInt32("y");
            rectZoom.Width = info.GetInt32("w");
            rectZoom.Height = info.GetInt32("h");

            x = rectZoom.X;
            y = rectZoom.Y;
            w = rectZoom.Width;
            h = rectZoom.Height;

            // A stream without the margin or position entries throws SerializationException, which
            // is caught here. Entries read before the missing one are already applied, and the
            // rest keep their defaults.
            try
            {
                MarginLeft = info.GetInt32("MarginLeft");
                MarginTop = info.GetInt32("MarginTop");
                MarginRight = info.GetInt32("MarginRight");
                MarginBottom = info.GetInt32("MarginBottom");
                notePosition = (NoteIndicatorPosition)info.GetValue("NoteIndicatorPosition", typeof(NoteIndicatorPosition));
            }
            catch (SerializationException){ }

            if (sv != null)
            {
                this.Scale(sv.ScaleDimensionX);
            }

            isInializing = false;
        }

        /// <summary>
        /// Writes the sheet-independent state. row is the raw mapped index, not the model index
        /// that Row returns.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("offsetRow", offsetRow);
            info.AddValue("offsetCol", offsetCol);

            info.AddValue("row", row);
            info.AddValue("col", col);
            RectangleF orgRect = rectZoom; 
            // Removes the zoom before writing. At zoom 2, for example, rectZoom (20, 20, 200, 100)
            // is stored as (10, 10, 100, 50).
            if (zoomFactor != 1.0f)
            {
                orgRect = new RectangleF(rectZoom.X / zoomFactor, rectZoom.Y / zoomFactor, rectZoom.Width / zoomFactor, rectZoom.Height / zoomFactor);
            }
            info.AddValue("x", orgRect.X);
            info.AddValue("y", orgRect.Y);
            info.AddValue("w", orgRect.Width);
            info.AddValue("h", orgRect.Height);
            info.AddValue("MarginLeft", MarginLeft);
            info.AddValue("MarginTop", MarginTop);
            info.AddValue("MarginRight", MarginRight);
            info.AddValue("MarginBottom", MarginBottom);

            info.AddValue("NoteIndicatorPosition", notePosition);              
            
        }

        /// <summary>
        /// The setter only stores the value and does not rescale the geometry. Code that changes
        /// the zoom must also call Scale and UpdateZoomRect, as the Sheet setter and the
        /// temporary-zoom methods do.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        internal override float ZoomFactor
        {
            get
            {
                return zoomFactor;
            }
            set
            {
                if (zoomFactor != value)
                {
                    zoomFactor = value;
                }
            }
        }
        /// <summary>
        /// Attaching a sheet takes its notes container. Outside preview mode, visibility is derived
        /// from the cell's note style: only StickyNote keeps the note shown. The geometry is then
        /// rescaled to the sheet's zoom.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SheetView Sheet
        {
            get
            {
                return sv;
            }
            set
            {
                // Assigning the same sheet again does nothing, so the zoom is never applied twice.
                if (sv == value)
                    return;

                sv = value;
                if (sv != null)
                {
                    container = sv.NotesContainer;
                    if (!PreviewMode)
                    {
                        Visible = sv.GetNoteStyle(sv.GetViewRowFromModelRow(this.Row), sv.GetViewColumnFromModelColumn(col)) == NoteStyle.StickyNote;
                    }
                    // First undoes the old zoom, then applies the sheet's zoom. With zoomFactor 2
                    // and a sheet at 1.5, a rectZoom width of 200 becomes 100 and then 150.
                    if (sv.ScaleDimensionX != zoomFactor)
                    {
                        if (zoomFactor != 1)
                        {
                            float revertZoom = 1 / zoomFactor;
                            Scale(revertZoom);
                            UpdateZoomRect();
                        }

                        zoomFactor = sv.ScaleDimensionX;
                        Scale(sv.ScaleDimensionX);

                        UpdateZoomRect();
                    }
                }
                else
                {
                    // Without a sheet there is no container. IsLeftToRight then reports true, and
                    // AnchorPoint skips the pane branches.
                    container = null;
                }
            }
        }
        /// <summary>
        /// Changing the corner raises Changed and PropertyChanged so the note is redrawn. Setting
        /// the current value again raises nothing.
        /// </summary>
        internal NoteIndicatorPosition NoteIndicatorPosition
        {
            get
            {                
                return notePosition;
            }
            set
            {
                if (notePosition != value)
                {
                    notePosition = value;

                    // invalidate
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("NoteIndicatorPosition"));
                }
            }
        }

        /// <summary>
        /// The getter returns the model row. When the model is an IMapper and no fill is in
        /// progress, it maps the stored index back through GetModelIndexFromTargetIndex.
        /// </summary>
        [Browsable(false)]
        public int Row
        {
            get
            {
                if (sv != null && !sv.isFillInProgress && sv.DataModel is IMapper)
                {
                    IMapper map = (IMapper)sv.DataModel;
                    return map.GetModelIndexFromTargetIndex(row);
                }
                return row;
            }
            // The setter maps a model row to the stored index and then reloads Text from the
            // cell's comment. Changing the row therefore also changes the displayed text.
            set
            {
                if (sv != null && !sv.isFillInProgress && sv.DataModel is IMapper)
                {
                    IMapper map = (IMapper)sv.DataModel;
                    row = map.GetIndex(value);
                }
                else
                {
                    row = value;
                }
                this.Text = Comment;
            }

        }
        [Browsable(false)]
        public int Column
        {
            get
            {
                return col;
            }
            // Like Row, assigning a column reloads Text from the comment of the new cell.
            set
            {
                col = value;
                this.Text = Comment;
            }
        }
        /// <summary>
        /// Converts a model row to a view row through the sheet. Without a sheet the index is
        /// returned unchanged, so detached notes work in raw indices.
        /// </summary>
        private int GetViewRow(int row)
        {
            if (Sheet != null)
            {
                return Sheet.GetViewRowFromModelRow(row);
            }
            return row;
        }
        private int GetViewColumn(int column)
        {
            if (Sheet != null)
            {
                return Sheet.GetViewColumnFromModelColumn(column);
            }
            return column;
        }

        /// <summary>
        /// Notes never rotate: CanRotate is always false, RotationAngle is always 0, both setters
        /// ignore their value, and CanRotate is never serialized.
        /// </summary>
        public override bool ShouldSerializeCanRotate()
        {
            return false;
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool CanRotate
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override float RotationAngle
        {
            get
            {
                return 0.0f;
            }
            set
            {
            }
        }

        /// <summary>
        /// The getter hides the note when its row or column is hidden, or when the cell lies inside
        /// a span without being the span's top-left cell. Otherwise, and whenever the cell is
        /// outside the sheet or no sheet is attached, the base flag decides.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool Visible
        {
            get
            {
                int viewRow = GetViewRow(this.Row);
                int viewColumn = GetViewColumn(col);
                SheetView sheetView = Sheet;
                if (sheetView != null && viewRow >= 0 && viewRow < sheetView.RowCount
                    && viewColumn >= 0 && viewColumn < sheetView.ColumnCount)
                {
                    // Passes both the view row and the model row, so row visibility can be checked
                    // with either index.
                    if (!sheetView.IsRowVisibleAtModel(viewRow, this.Row) || !sheetView.IsModelColumnVisible(col))
                    {
                        return false;
                    }
                    CellRange cr = sheetView.GetSpanCell(viewRow, viewColumn);
                    if (cr != null)
                    {
                        // A note on a covered span cell would have nowhere to anchor, so only the
                        // anchor cell of a span shows its note.
                        if (cr.Row != viewRow || cr.Column != viewColumn)
                        {
                            return false;
                        }
                    }
                    
                }
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// The plain Update only repaints when the note's cells are in view; Update(true) skips
        /// that check.
        /// </summary>
        public override void Update()
        {
            this.Update(false);
        }

        /// <summary>
        /// Repaints the cells under the note in the root workbook view found at the current mouse
        /// position. When no view is found there, the whole parent is invalidated. Nothing happens
        /// while the sheet is moving a range, while layout is deferred, or when IsInitialized is
        /// true.
        /// </summary>
        internal void Update(bool forceUpdate)
        {
            if (Redraw && Parent != null && Sheet != null && !Sheet.isMovingRange)
            {
                RalraNo ralraNo = Parent as RalraNo;  // root spread               
                SpreadView spreadView = ralraNo==null?null:ralraNo.GetRootWorkbook();
                spreadView = spreadView == null ? null : spreadView.FindSpreadViewAt(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
                if (spreadView != null)
                {
                    if (ralraNo.LayoutDeferred || ralraNo.IsInitialized)
                    {                        
                        return;
                    }

                    //range of the note (cells)
                    CellRange cellRange = GetCellRange(null, false, false);

                    SpreadNotesContainer container = Sheet.NotesContainer;
                    if (container != null)
                    {
                        if (forceUpdate == false)
                        {
                            // These bounds choose which viewport indexes the loops below visit.
                            // Index -1 is included on the minimum side when the sheet has frozen
                            // rows or columns.
                            int maxCol = spreadView.GetRowViewportCount() + Sheet.FrozenTrailingRowCount == 0 ? -1 : 0;
                            int maxRow = spreadView.GetColumnViewportCount() + Sheet.FrozenTrailingColumnCount == 0 ? -1 : 0;
                            int minCol = Sheet.FrozenRowCount == 0 ? 0 : -1;
                            int minRow = Sheet.FrozenColumnCount == 0 ? 0 : -1;

                            bool noInterset = true;
                            // r runs over row viewport indexes and c over column viewport indexes.
                            // The first viewport whose cell range intersects the note's cells ends
                            // both loops.
                            for (int r = minCol; r <= maxCol; r++)
                            {
                                for (int c = minRow; c <= maxRow; c++)
                                {
                                    int viewRow = spreadView.GetViewportTopRow(r);
                                    int viewRowCount = spreadView.GetViewportBottomRow(r) - viewRow + 1;
                                    int viewColumn = spreadView.GetViewportLeftColumn(c);
                                    int viewColumnCount = spreadView.GetViewportRightColumn(c) - viewColumn + 1;
                                    CellRange viewRange = new CellRange(viewRow, viewColumn, viewRowCount, viewColumnCount);
                                    if (viewRange.Intersects(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount))
                                    {
                                        noInterset = false;
                                        break;
                                    }
                                }
                                if (!noInterset)
                                {
                                    break;
                                }
                            }

                            // The note is entirely outside every visible viewport, so there is
                            // nothing to repaint.
                            if (noInterset)
                            {
                                return;
                            }
                        }
                        

                        // Adds one row and one column before the note so its border, drawn on
                        // shared gridlines, is repainted too.
                        CellRange invalidRange = ExtendCellRangeToInvalidate(CellRange);
                        spreadView.InvalidateCells(invalidRange.Row, invalidRange.Column, invalidRange.RowCount, invalidRange.ColumnCount);

                        // Cloned because Intersect changes the region in place, and the original
                        // GrayRegion is still needed for Invalidate.
                        Region grayRegion = spreadView.GrayRegion != null ? spreadView.GrayRegion.Clone() : null;
                        if (grayRegion != null)
                        {
                            // Checking whether cellnote is within gray region.
                            RectangleF noteRect = new RectangleF(
                                    OriginalBounds.X + (IsLeftToRight ? container.XOffset : -1 * container.XOffset),
                                    OriginalBounds.Y + container.YOffset,
                                    OriginalBounds.Width * 2 + 6,
                                    OriginalBounds.Height * 2 + 6);

                            grayRegion.Intersect(noteRect);
                            Graphics g = this.Parent.CreateGraphics();

                            // it's OK to check the RectangleF.Empty at the moment.
                            if (grayRegion.GetBounds(g) != RectangleF.Empty)
                            {
                                // The note overlaps the gray area, so the whole region is
                                // repainted and the overlap is remembered for the next Update.
                                ralraNo.Invalidate(spreadView.GrayRegion);
                                isInGrayRegion = true;
                            }
                            else
                            {
                                // The note has just left the gray area, so one more repaint clears
                                // what was drawn there.
                                if (isInGrayRegion)
                                {
                                    ralraNo.Invalidate(spreadView.GrayRegion);
                                    isInGrayRegion = false;
                                }
                            }
                            g.Dispose();
                        }

                    }
                }
                else
                {
                    this.Parent.Invalidate();
                }
            }
        }

        /// <summary>
        /// Clips to r so the gradient cannot paint outside the given rectangle. The previous clip,
        /// when there was one, is restored afterwards.
        /// </summary>
        protected override void FillBackgroundWithGradient(Graphics g, Rectangle r)
		{
			Region clip = g.Clip;
			g.SetClip(r, CombineMode.Intersect);

			base.FillBackgroundWithGradient (g, r);

			if (clip != null)
				g.SetClip(clip, CombineMode.Replace);
		}

        /// <summary>
        /// Paints only for a visible, redrawable note with a non-empty rectangle. While rotation is
        /// in progress only the special background is drawn. Otherwise the layers run from the drop
        /// shadow up to the border, and each paints over the one before.
        /// </summary>
        public override void OnPaintBackground(Graphics g, Rectangle rectInput)
        {

            if (Visible && Redraw && !rectInput.IsEmpty && rectInput.Width > 0 && rectInput.Height > 0)
            {
                if (rotating == 0)
                {
                    PaintDropShadow(g, rectInput);
                    PaintBackColor(g, rectInput);
                    PaintBackgroundImage(g, rectInput);
                    PaintBorder(g, rectInput);
                }

                PaintSpecialBackground(g, rectInput);
            }

                
        }
        /// <summary>
        /// The screen paint path. Print calls PaintCellNote with the PDF flag set instead.
        /// </summary>
        public override void OnPaint(Graphics g, Rectangle rectInput)
        {

            PaintCellNote(g, rectInput, false);
        }

        /// <summary>
        /// Walks up from row past rows of zero height and returns the first row with a height. For
        /// example, with rows 8 and 9 hidden, 9 gives 7. Row 0 and indexes outside the sheet are
        /// returned unchanged even when hidden.
        /// </summary>
        private int GetPreviousVisibleRow(int row)
        {
            int iRow = row;
            if (Sheet != null)
            {
                for (; (iRow > 0 && iRow < Sheet.RowCount) && (Sheet.GetRowHeight(iRow) == 0); iRow--)
                    ;
            }
            return iRow;
        }

        /// <summary>
        /// Works like GetPreviousVisibleRow, using column widths.
        /// </summary>
        private int GetPreviousVisibleColumn(int column)
        {
            int iCol = column;
            if (Sheet != null)
            {
                for (; (iCol > 0 && iCol < Sheet.ColumnCount) && (Sheet.GetColumnWidth(iCol) == 0); iCol--)
                    ;
            }
            return iCol;
        }

        /// <summary>
        /// Returns the cached point if there is one, and otherwise computes AnchorPoint, which also
        /// fills the cache.
        /// </summary>
        internal Point CachedAnchorPoint
        {
            get
            {
                if(!cachedAnchorPoint.IsEmpty)
                    return cachedAnchorPoint;

                return AnchorPoint;
            }
        }

        /// <summary>
        /// With no sheet on the copy, the Row setter stores the raw mapped index unchanged. The
        /// column and indicator position are copied field by field.
        /// </summary>
        public override object Clone()
        {
            useCaching = true;
            CellNote obj = new CellNote(this);
            obj.Row = row;
            obj.col = col;
            useCaching = false;
            obj.notePosition = notePosition;
            return obj;
        }

        /// <summary>
        /// Gives the note's reference point in container-pane pixels. Column widths are summed from
        /// the pane's left column through the note's column, which reaches the cell's right edge.
        /// Row heights are summed from the pane's top row up to the note's row, which reaches the
        /// cell's top edge. The result is the cell's top-right corner, to which
        /// GetAnchorPointOffsetXY adds the offset of the configured indicator corner. Trailing
        /// frozen panes, spans and right-to-left layout adjust the sums.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Point AnchorPoint
        {
            get
            {
                if (cameraDrawing)
                    return anchorPointInCamera;

                // The pane's origin cell is reread on each call, so scrolling the container moves
                // the anchor without any change to the note.
                if (container != null)
                {
                    offsetCol = container.LeftColumn;
                    offsetRow = container.TopRow;
                }
                int xOffset = 0, yOffset = 0;
                int remainder;
                int row = GetViewRow(this.Row), col = GetViewColumn(this.Column);

                // With no sheet, or a negative view row or column (which happens for a detached
                // note), the anchor stays (0, 0).
                if (sv != null && row >= 0 && col >= 0)
                {
                    // A formula view doubles every column width, so each column sum is multiplied
                    // by 2.
                    int displayFormulas = sv.AsWorksheet().View.DisplayFormulas ? 2 : 1;
                    SpreadView root = null;
                    // Finds the view that belongs to this sheet's RalraNo. The pane and viewport
                    // measurements below come from it.
                    foreach (SpreadView view in sv.SpreadViews)
                    {
                        if (view.Owner == this.Sheet.RalraNo)
                        {
                            root = view;
                            break;
                        }
                    }

                    float zoomFactor = _tempZoomFactor != 0 ? _tempZoomFactor : sv.ScaleDimensionX;

                    // trailing frozen columns, note in the trailing column pane
                    if (IgnoreFrozenColumns == false && root != null && sv.FrozenTrailingColumnCount > 0 && col >= (sv.ColumnCount - sv.FrozenTrailingColumnCount) && container != null && container.ColumnPane == (root.GetColumnViewportCount() - 1))
                    {
                        int trailingViewWidth = root.GetViewportWidth(root.GetColumnViewportCount() - 1, true);
                        int trailingColWidth = 0;
                        for (remainder = sv.ColumnCount - sv.FrozenTrailingColumnCount - 1; remainder >= sv.FrozenColumnCount; remainder--)
                        {
                            trailingColWidth += DoubleMath.CeilingRounded(sv.GetColumnWidth(remainder) * displayFormulas * zoomFactor);
                            if (trailingColWidth > trailingViewWidth)
                                break;
                        }
                        // The scrollable columns overflow the viewport. Without max-aligned scroll
                        // bars only the last visible scrollable column counts. With them, the
                        // column that caused the overflow is taken back out of the sum.
                        if (remainder >= sv.FrozenColumnCount && trailingColWidth > trailingViewWidth)
                        {
                            if (!root.Owner.ScrollBarMaxAlign)
                            {
                                int tempRow = GetPreviousVisibleColumn(sv.ColumnCount - sv.FrozenTrailingColumnCount - 1);
                                if (tempRow < sv.FrozenColumnCount)
                                {
                                    trailingColWidth = 0;
                                }
                                else
                                {
                                    trailingColWidth = DoubleMath.CeilingRounded(sv.GetColumnWidth(tempRow) * displayFormulas * zoomFactor);
                                }
                            }
                            else
                            {
                                trailingColWidth -= DoubleMath.CeilingRounded(sv.GetColumnWidth(remainder) * displayFormulas * zoomFactor);
                            }
                        }
                        else if (!root.Owner.ScrollBarMaxAlign)
                        {
                            int tempRow = GetPreviousVisibleColumn(sv.ColumnCount - sv.FrozenTrailingColumnCount - 1);
                            if (tempRow < sv.FrozenColumnCount)
                            {
                                trailingColWidth = 0;
                            }
                            else
                            {
                                trailingColWidth = DoubleMath.CeilingRounded(sv.GetColumnWidth(tempRow) * displayFormulas * zoomFactor);
                            }
                        }

                        if (trailingViewWidth > trailingColWidth && sv.IsTrailingColumnStickToEdge())
                        {
                            // Pushes the trailing columns to the right edge. For example, a
                            // 300-pixel viewport holding 120 pixels of scrollable columns starts
                            // the sum at 180.
                            xOffset += (trailingViewWidth - trailingColWidth);
                        }
                        if (offsetCol <= col)
                        {
                            for (remainder = offsetCol; remainder <= col; remainder++)
                            {
                                xOffset += DoubleMath.CeilingRounded(sv.GetColumnWidth(remainder) * displayFormulas * zoomFactor);
                            }
                        }
                        else
                        {
                            for (remainder = offsetCol - 1; remainder > col; remainder--)
                            {
                                xOffset -= DoubleMath.CeilingRounded(sv.GetColumnWidth(remainder) * displayFormulas * zoomFactor);
                            }
                        }
                    }
                    // trailing frozen columns, note in the pane after the last viewport
                    else if (IgnoreFrozenColumns == false && root != null && sv.FrozenTrailingColumnCount > 0 && col < (sv.ColumnCount - sv.FrozenTrailingColumnCount) && container != null && container.ColumnPane == (root.GetColumnViewportCount()))
                    {
                        if (offsetCol <= col)
                        {
                            for (int i = offsetCol; i <= col; i++)
                            {
                                xOffset += DoubleMath.CeilingRounded(sv.GetColumnWidth(i) * displayFormulas * zoomFactor);
                            }
                        }
                        else
                        {
                            for (int i = offsetCol - 1; i > col; i--)
                            {
                                xOffset -= DoubleMath.CeilingRounded(sv.GetColumnWidth(i) * displayFormulas * zoomFactor);
                            }
                        }
                        int trailingViewWidth = root.GetViewportWidth(root.GetColumnViewportCount() - 1, true);
                        int trailingColWidth = 0;
                        int trailingColWidth2 = 0;
                        for (remainder = sv.ColumnCount - sv.FrozenTrailingColumnCount - 1; remainder >= sv.FrozenColumnCount; remainder--)
                        {
                            trailingColWidth2 += DoubleMath.CeilingRounded(sv.GetColumnWidth(remainder) * displayFormulas * zoomFactor);
                            if (trailingColWidth2 > trailingViewWidth)
                            {
                                break;
                            }
                            trailingColWidth = trailingColWidth2;
                        }
                        if (!root.Owner.ScrollBarMaxAlign)
                        {
                            int tempCol = GetPreviousVisibleColumn(sv.ColumnCount - sv.FrozenTrailingColumnCount - 1);
                            if (tempCol < sv.FrozenColumnCount)
                            {
                                trailingColWidth = 0;
                            }
                            else
                            {
                                trailingColWidth = DoubleMath.CeilingRounded(sv.GetColumnWidth(tempCol) * displayFormulas * zoomFactor);
                            }
                        }
                        xOffset -= Math.Max(0, trailingViewWidth - trailingColWidth);
                    }
                    // trailing frozen columns, note in another pane
                    else if (IgnoreFrozenColumns == false && root != null && sv.FrozenTrailingColumnCount > 0 && col >= (sv.ColumnCount - sv.FrozenTrailingColumnCount) && container != null)
                    {
                        int viewCount = 0;
                        int viewCount2 = 0;
                        viewCount = container.ColumnPane;
                        while (viewCount < root.GetColumnViewportCount())
                        {
                            viewCount2 += root.GetViewportWidth(viewCount, true);
                            viewCount++;
                        }
                        int colSum2 = 0;
                        viewCount = root.GetViewportLeftColumn(root.GetColumnViewportCount());
                        while (viewCount <= col)
                        {
                            colSum2 += DoubleMath.CeilingRounded(sv.GetColumnWidth(viewCount) * displayFormulas * zoomFactor);
                            viewCount++;
                        }
                        xOffset += viewCount2 + colSum2;
                    }
                    else
                    {
                        if (offsetCol <= col)
                        {
                            for (int i = offsetCol; i <= col; i++)
                            {
                                xOffset += DoubleMath.CeilingRounded(sv.GetColumnWidth(i) * displayFormulas * zoomFactor);
                            }
                        }
                        else
                        {
                            for (int i = offsetCol - 1; i > col; i--)
                            {
                                xOffset -= DoubleMath.CeilingRounded(sv.GetColumnWidth(i) * displayFormulas * zoomFactor);
                            }
                        }
                    }

                    // The row cases mirror the column cases but stop before the note's row, which
                    // gives the top edge. They are gated by the same IgnoreFrozenColumns flag.
                    if (IgnoreFrozenColumns == false && root != null && sv.FrozenTrailingRowCount > 0 && row >= (sv.RowCount - sv.FrozenTrailingRowCount) && container != null && container.RowPane == (root.GetRowViewportCount() - 1))
                    {
                        int trailingViewHeight = root.GetViewportHeight(root.GetRowViewportCount() - 1, true);
                        int trailingRowHeight = 0;
                        remainder = sv.RowCount - sv.FrozenTrailingRowCount - 1;
                        while (remainder >= sv.FrozenRowCount)
                        {
                            trailingRowHeight += DoubleMath.CeilingRounded(this.GetRowHeight(remainder) * zoomFactor);
                            if (trailingRowHeight > trailingViewHeight)
                            {
                                break;
                            }
                            remainder--;
                        }
                        if (remainder >= sv.FrozenRowCount && trailingRowHeight > trailingViewHeight)
                        {
                            if (!root.Owner.ScrollBarMaxAlign)
                            {
                                int tempRow = GetPreviousVisibleRow(sv.RowCount - sv.FrozenTrailingRowCount - 1);
                                if (tempRow < sv.FrozenRowCount)
                                {
                                    trailingRowHeight = 0;
                                }
                                else
                                {
                                    trailingRowHeight = DoubleMath.CeilingRounded(this.GetRowHeight(tempRow) * zoomFactor);
                                }
                            }
                            else
                            {
                                trailingRowHeight -= DoubleMath.CeilingRounded(this.GetRowHeight(remainder) * zoomFactor);
                            }
                        }
                        else if (!root.Owner.ScrollBarMaxAlign)
                        {
                            int tempRow = GetPreviousVisibleRow(sv.RowCount - sv.FrozenTrailingRowCount - 1);
                            if (tempRow < sv.FrozenRowCount)
                            {
                                trailingRowHeight = 0;
                            }
                            else
                            {
                                trailingRowHeight = DoubleMath.CeilingRounded(this.GetRowHeight(tempRow) * zoomFactor);
                            }
                        }
                        // Pushes trailing frozen rows down by the height the last row viewport
                        // leaves unused, when those rows stick to the edge.
                        if (trailingViewHeight > trailingRowHeight && sv.IsTrailingRowStickToEdge())
                        {
                            yOffset += trailingViewHeight - trailingRowHeight;
                        }
                        if (this.offsetRow < row)
                        {
                            for (remainder = offsetRow; remainder < row; remainder++)
                            {
                                yOffset += DoubleMath.CeilingRounded(this.GetRowHeight(remainder) * zoomFactor);
                            }
                        }
                        else
                        {
                            for (remainder = offsetRow - 1; remainder >= row; remainder--)
                            {
                                yOffset -= DoubleMath.CeilingRounded(this.GetRowHeight(remainder) * zoomFactor);
                            }
                        }
                    }
                    else if (IgnoreFrozenColumns == false && root != null && sv.FrozenTrailingRowCount > 0 && row < (sv.RowCount - sv.FrozenTrailingRowCount) && container != null && container.RowPane == (root.GetRowViewportCount()))
                    {
                        int trailinViewTop = 0;
                        if (this.offsetRow < row)
                        {
                            trailinViewTop = offsetRow;
                            while (trailinViewTop < row)
                            {
                                yOffset += DoubleMath.CeilingRounded(this.GetRowHeight(trailinViewTop) * zoomFactor);
                                trailinViewTop++;
                            }
                        }
                        else
                        {
                            trailinViewTop = offsetRow - 1;
                            while (trailinViewTop >= row)
                            {
                                yOffset -= DoubleMath.CeilingRounded(this.GetRowHeight(trailinViewTop) * zoomFactor);
                                trailinViewTop--;
                            }
                        }
                        int trailingViewHeight = root.GetViewportHeight(root.GetRowViewportCount() - 1, true);
                        int rowSum = 0;
                        trailinViewTop = root.GetViewportTopRow(root.GetRowViewportCount() - 1);
                        while (trailinViewTop < sv.RowCount - sv.FrozenTrailingRowCount)
                        {
                            rowSum += DoubleMath.CeilingRounded(this.GetRowHeight(trailinViewTop) * zoomFactor);
                            if (rowSum >= trailingViewHeight)
                            {
                                break;
                            }
                            trailinViewTop++;
                        }
                        if (!root.Owner.ScrollBarMaxAlign)
                        {
                            int tempRow = GetPreviousVisibleRow(sv.RowCount - sv.FrozenTrailingRowCount - 1);
                            if (tempRow < sv.FrozenRowCount)
                            {
                                rowSum = 0;
                            }
                            else
                            {
                                rowSum = DoubleMath.CeilingRounded(this.GetRowHeight(tempRow) * zoomFactor);
                            }
                        }
                        yOffset -= Math.Max(0, trailingViewHeight - rowSum);
                    }
                    else if (IgnoreFrozenColumns == false && root != null && sv.FrozenTrailingRowCount > 0 && row >= (sv.RowCount - sv.FrozenTrailingRowCount) && container != null)
                    {
                        int viewCount = 0;
                        int viewCount2 = 0;
                        viewCount = container.RowPane;
                        while (viewCount < root.GetRowViewportCount())
                        {
                            viewCount2 += root.GetViewportHeight(viewCount, true);
                            viewCount++;
                        }
                        int rowSum2 = 0;
                        viewCount = root.GetViewportTopRow(root.GetRowViewportCount());
                        while (viewCount < row)
                        {
                            rowSum2 += DoubleMath.CeilingRounded(this.GetRowHeight(viewCount) * zoomFactor);
                            viewCount++;
                        }
                        yOffset += viewCount2 + rowSum2;
                    }
                    else
                    {
                        // The plain row case. For example, with offsetRow 0, row 3 and heights 20
                        // at zoom 1, the sum is 60, the top of row 3. When row lies above
                        // offsetRow, the heights are subtracted.
                        if (this.offsetRow < row)
                        {
                            for (int r = offsetRow; r < row; r++)
                            {
                                yOffset += DoubleMath.CeilingRounded(this.GetRowHeight(r) * zoomFactor);
                            }
                        }
                        else
                        {
                            for (int r = offsetRow - 1; r >= row; r--)
                            {
                                yOffset -= DoubleMath.CeilingRounded(this.GetRowHeight(r) * zoomFactor);
                            }
                        }
                    }
                    // span cell
                    if (sv.ColumnIndexes.Count == 0 && sv.RowIndexes.Count == 0)
                    {
                        CellRange spanCell = sv.GetSpanCell(row, col);
                        if (spanCell != null && spanCell.Row == row && spanCell.Column == col)
                        {
                            // Clips the span to the sheet before summing, so a span declared past
                            // the last row or column adds no missing cells.
                            if (col + spanCell.ColumnCount > sv.ColumnCount)
                            {
                                spanCell.ColumnCount = sv.ColumnCount - col;
                            }
                            if (row + spanCell.RowCount > sv.RowCount)
                            {
                                spanCell.RowCount = sv.RowCount - row;
                            }
                            // Moves the x reference to the span's right edge. For example, a
                            // 3-column span from column 4 with widths 60 at zoom 1 adds the widths
                            // of columns 5 and 6, 120 in all.
                            for (int r = 0; r < spanCell.ColumnCount - 1; r++)
                            {
                                xOffset += DoubleMath.CeilingRounded(sv.GetColumnWidth(col + r + 1) * displayFormulas * zoomFactor);
                            }
                            // A span that runs from a scrollable column into the trailing frozen
                            // columns also needs the unused width of the last viewport, as in case
                            // two.
                            if (!IgnoreFrozenColumns && root != null && sv.FrozenColumnCount > 0 && col < (sv.ColumnCount - sv.FrozenTrailingColumnCount) && (col + spanCell.ColumnCount) > (sv.ColumnCount - sv.FrozenTrailingColumnCount))
                            {
                                int trailingViewWidth = root.GetViewportWidth(root.GetColumnViewportCount() - 1, true);
                                int trailingColWidth = 0;
                                int trailingColWidth2 = 0;
                                for (remainder = sv.ColumnCount - sv.FrozenTrailingColumnCount - 1; remainder >= sv.FrozenColumnCount; remainder--)
                                {
                                    trailingColWidth2 += DoubleMath.CeilingRounded(sv.GetColumnWidth(remainder) * displayFormulas * zoomFactor);
                                    if (trailingColWidth2 > trailingViewWidth)
                                    {
                                        break;
                                    }
                                    trailingColWidth = trailingColWidth2;
                                }
                                if (!root.Owner.ScrollBarMaxAlign)
                                {
                                    int tempRow = GetPreviousVisibleColumn(sv.ColumnCount - sv.FrozenTrailingColumnCount - 1);
                                    if (tempRow < sv.FrozenColumnCount)
                                    {
                                        trailingColWidth = 0;
                                    }
                                    else
                                    {
                                        trailingColWidth = DoubleMath.CeilingRounded(sv.GetColumnWidth(tempRow) * displayFormulas * zoomFactor);
                                    }
                                }
                                xOffset += Math.Max(0, trailingViewWidth - trailingColWidth);
                            }
                        }
                    }

                    // Mirrors x for right-to-left layout against the viewport width, or against
                    // container.printWidth when that is not -1. For example, a 500-pixel view and
                    // an xOffset of 120 give 380.
                    if (this.IsLeftToRight == false && container != null && root != null)
                    {
                        int viewWidth;

                        if (container.printWidth == -1)
                        {
                            viewWidth = root.GetViewportWidth(container.ColumnPane, true);
                        }
                        else
                            viewWidth = container.printWidth;

                        xOffset = viewWidth - xOffset;
                    }

                    // Moves from the top-right reference to the corner chosen in the cell style.
                    int[] rc = GetAnchorPointOffsetXY(row, col);
                    xOffset += rc[0];
                    yOffset += rc[1];
                }
                cachedAnchorPoint = new Point(xOffset, yOffset);
                return cachedAnchorPoint;
            }
            // Outside camera drawing the computed anchor cannot be overridden, so the setter
            // ignores the value.
            set
            {
                if(cameraDrawing)
                    anchorPointInCamera = value;
            }
        }

        /// <summary>
        /// Returns [dx, dy] from the cell's top-right corner to the corner named by the cell
        /// style's NoteIndicatorPosition, or TopRight when the cell has no style. For example, for
        /// an unspanned cell of 80 by 20: TopLeft gives (-80, 0), BottomLeft gives (-80, 20),
        /// BottomRight gives (0, 20), and TopRight gives (0, 0). Right-to-left layout flips the
        /// sign of dx.
        /// </summary>
        private int[] GetAnchorPointOffsetXY(int row, int column)
        {
            int[] rc = new int[2];

            // Without a sheet the offset is (0, 0).
            if (sv == null)
                return rc;

            SpreadView root = null;
            foreach (SpreadView view in sv.SpreadViews)
            {
                if (view.Owner == this.Sheet.RalraNo)
                {
                    root = view;
                    break;
                }
            }

            int displayFormulas = sv.AsWorksheet().View.DisplayFormulas ? 2 : 1;
            float zoomFactor = _tempZoomFactor != 0 ? _tempZoomFactor : sv.ScaleDimensionX;
            NoteIndicatorPosition position = NoteIndicatorPosition.TopRight;
            StyleExtendData styleData = sv.GetCellStyle(row, column);
            if (styleData != null)
            {
                position = sv.GetCellStyle(row, column).NoteIndicatorPosition;
            }
            bool LeftToRight = IsLeftToRight;
            // Spans are looked up only when the sheet has no index lists, matching AnchorPoint and
            // GetCellRange.
            CellRange spanCell = sv.ColumnIndexes.Count == 0 && sv.RowIndexes.Count == 0 ? sv.GetSpanCell(row, column) : null;
            int initialWidth = DoubleMath.CeilingRounded(sv.GetColumnWidth(column) * displayFormulas * zoomFactor);
            bool oldLinkCells = this.ignoreChildViewWhenPrint;
            int initialHeight = 0;
            // Measures only the cell's own row. Child view heights are excluded temporarily, and
            // the finally block restores the caller's flag even if measuring throws.
            try
            {
                this.ignoreChildViewWhenPrint = true;
                initialHeight = DoubleMath.CeilingRounded(this.GetRowHeight(row) * zoomFactor);
            }
            finally
            {
                this.ignoreChildViewWhenPrint = oldLinkCells;
            }
            // Subtracts the visible preview row from the height, so bottom corners sit above the
            // preview row.
            if (sv.PreviewRowInfo.Visible)
            {
                initialHeight -= DoubleMath.CeilingRounded(sv.PreviewRowInfo.Height * zoomFactor);
            }
            if (spanCell != null)
            {
                // Clips a span that extends past the sheet, for example 4 columns starting at the
                // second-to-last column becomes 2.
                if (column + spanCell.ColumnCount > sv.ColumnCount)
                {
                    spanCell.ColumnCount -= column + spanCell.ColumnCount - sv.ColumnCount;
                }

                if (row + spanCell.RowCount > sv.RowCount)
                {
                    spanCell.RowCount -= row + spanCell.RowCount - sv.RowCount;
                }

                int spanCellWidth = 0;
                int spanCellHeight = 0;

                // Adds the heights of the visible rows in the span. When a preview row is shown,
                // only the first visible row counts and the preview height is removed from it.
                for (int i = spanCell.Row; i < spanCell.Row + spanCell.RowCount; i++)
                {
                    if (sv.GetRowVisible(i))
                    {
                        bool savedIgnore = ignoreChildViewWhenPrint;
                        ignoreChildViewWhenPrint = true;
                        spanCellHeight += this.GetRowHeight(i);
                        ignoreChildViewWhenPrint = savedIgnore;

                        if (sv.PreviewRowInfo.Visible)
                        {
                            spanCellHeight -= sv.PreviewRowInfo.Height;
                            break;
                        }
                    }
                }

                for (int i = spanCell.Column; i < spanCell.Column + spanCell.ColumnCount; i++)
                {
                    if (sv.GetColumnVisible(i))
                    {
                        spanCellWidth += (sv.GetColumnWidth(i) * displayFormulas);
                    }
                }

                // Span sizes are rounded once, after scaling the unrounded total, unlike the
                // single-cell case, which rounds one cell.
                spanCellWidth = DoubleMath.CeilingRounded(spanCellWidth * zoomFactor);
                spanCellHeight = DoubleMath.CeilingRounded(spanCellHeight * zoomFactor);

                switch (position)
                {
                    case NoteIndicatorPosition.TopRight:
                        // For a span that ends in trailing frozen columns, the container is
                        // switched to the trailing pane index only long enough to ask for its x
                        // shift, then restored. Otherwise dx stays 0, because AnchorPoint already
                        // added the span's width.
                        if ((spanCell.Column + spanCell.ColumnCount - 1) >= (sv.ColumnCount - sv.FrozenTrailingColumnCount))
                        {
                            if (root != null)
                            {
                                int oldPane = container.ColumnPane;

                                container.ColumnPane = root.GetColumnViewportCount();

                                if (LeftToRight)
                                    rc[0] = container.GetXShift(root);
                                else
                                    rc[0] = -container.GetXShift(root);

                                container.ColumnPane = oldPane;
                            }
                        }
                        rc[1] = 0;
                        break;
                    // The left corners move back by the full span width, so the indicator sits at
                    // the span's left edge.
                    case NoteIndicatorPosition.TopLeft:
                        if (LeftToRight)
                            rc[0] = -spanCellWidth;
                        else
                            rc[0] = spanCellWidth;
                        rc[1] = 0;
                        break;
                    case NoteIndicatorPosition.BottomLeft:
                        if (LeftToRight)
                            rc[0] = -spanCellWidth;
                        else
                            rc[0] = spanCellWidth;
                        // When the span's last row is a trailing frozen row, the trailing pane's y
                        // shift is added to the span height, using the same switch and restore of
                        // the container's pane.
                        if ((spanCell.Row + spanCell.RowCount - 1) >= (sv.RowCount - sv.FrozenTrailingRowCount))
                        {
                            if (root != null)
                            {
                                int oldPane = container.RowPane;
                                container.RowPane = root.GetRowViewportCount();
                                spanCellHeight += container.GetYShift(root);
                                rc[1] = spanCellHeight;
                                container.RowPane = oldPane;
                            }
                        }
                        else
                        {
                            rc[1] = spanCellHeight;
                        }
                        break;
                    case NoteIndicatorPosition.BottomRight:
                        if ((spanCell.Column + spanCell.ColumnCount - 1) >= (sv.ColumnCount - sv.FrozenTrailingColumnCount))
                        {
                            if (root != null)
                            {
                                int oldPane = container.ColumnPane;

                                container.ColumnPane = root.GetColumnViewportCount();

                                if (LeftToRight)
                                    rc[0] = container.GetXShift(root);
                                else
                                    rc[0] = -container.GetXShift(root);

                                container.ColumnPane = oldPane;
                            }
                        }
                        else
                        {
                            rc[0] = 0;
                        }
                        if ((spanCell.Row + spanCell.RowCount - 1) >= (sv.RowCount - sv.FrozenTrailingRowCount))
                        {
                            if (root != null)
                            {
                                int oldPane = container.RowPane;
                                container.RowPane = root.GetRowViewportCount();
                                spanCellHeight += container.GetYShift(root);
                                rc[1] = spanCellHeight;
                                container.RowPane = oldPane;
                            }
                        }
                        else
                        {
                            rc[1] = spanCellHeight;
                        }
                        break;
                    default:
                        rc[0] = 0;
                        rc[1] = 0;
                        break;
                }
            }
            else
            {
                // The single-cell corners use the rounded width and height of the one cell,
                // without preview or child view heights.
                switch (position)
                {
                    case NoteIndicatorPosition.TopLeft:
                        if (LeftToRight)
                            rc[0] = -initialWidth;
                        else
                            rc[0] = initialWidth;
                        rc[1] = 0;
                        break;
                    case NoteIndicatorPosition.BottomLeft:
                        if (LeftToRight)
                            rc[0] = -initialWidth;
                        else
                            rc[0] = initialWidth;
                        rc[1] = initialHeight;
                        break;
                    case NoteIndicatorPosition.BottomRight:
                        rc[0] = 0;
                        rc[1] = initialHeight;
                        break;
                    default:
                        rc[0] = 0;
                        rc[1] = 0;
                        break;
                }
            }

            return rc;
        }

        /// <summary>
        /// Write-only. Code outside this class sets it, for example while printing, so row heights
        /// leave out expanded child views.
        /// </summary>
        internal bool IgnoreChildViewWhenPrint
        {
            set
            {
                ignoreChildViewWhenPrint = value;
            }
        }

        /// <summary>
        /// When true, AnchorPoint ignores every trailing frozen pane branch and always uses the
        /// plain sums.
        /// </summary>
        internal bool IgnoreFrozenColumns
        {
            get
            {
                return ignoreFrozenColumns;
            }
            set
            {
                ignoreFrozenColumns = value;
            }
        }

        /// <summary>
        /// Returns an unzoomed row height, preview included. For an expanded row with child
        /// relations, it also adds each child view's size as measured by the view owned by Parent.
        /// That size is divided by the zoom, so callers can multiply the whole result by the zoom.
        /// For example, at zoom 2 a 100-pixel child adds 50.
        /// </summary>
        private int GetRowHeight(int r)
        {
            if (sv == null)
            {
                return 0;
            }
            int height = sv.GetRowHeightWithPreview(r);
            // Hidden rows (height 0), rows that are not expanded, and sheets without relations
            // skip the child view lookup.
            if (height != 0 && sv.ChildRelationCount > 0 && sv.IsRowExpanded(r) == true)
            {
                SpreadView view = null;
                foreach (SpreadView spreadview in sv.SpreadViews)
                {
                    if (spreadview.Owner == this.Parent)
                    {
                        view = spreadview;
                        break;
                    }
                }

                if (view != null && !ignoreChildViewWhenPrint)
                {
                    for (int index = 0; index < sv.ChildRelationCount; index++)
                    {
                        SheetView child = sv.FindChildView(r, index);
                        if (child != null)
                        {
                            int chHeight = view.GetChildViewWidth(child);
                            if (this.ZoomFactor != 1.0f)
                            {
                                chHeight = DoubleMath.CeilingRounded(chHeight / zoomFactor);
                            }
                            height += chHeight;
                        }
                    }
                }
            }
            return height;
        }
        /// <summary>
        /// A range computed from the current offset box each time it is read, using normal sizes.
        /// It is not stored.
        /// </summary>
        [Browsable(false)]
        public CellRange CellRange
        {
            get
            {
                return GetCellRange(null, false, false);
            }
        }

        /// <summary>
        /// If the specified indicator position is in bottom,
        /// get the start index of the row intead of the end index
        /// </summary>
        private int GetStartRow(int row, bool negativePos, int spanRowCount, int maxRowIndex, out int indicatorPos)
        {
            indicatorPos = row;
            if(notePosition == NoteIndicatorPosition.TopLeft || notePosition == NoteIndicatorPosition.TopRight)
            {
                if(negativePos)
                    row--;
            }
            else
            {
                if (negativePos)
                {
                    row = row + spanRowCount - 1;
                    indicatorPos = row + 1;
                }
                else
                {
                    row = row + spanRowCount;
                    indicatorPos = row - 1;
                }
            }
            indicatorPos = Math.Min(indicatorPos, maxRowIndex);
            return Math.Min(row, maxRowIndex);
        }

        /// <summary>
        /// The column counterpart of GetStartRow. Left indicators keep the column, or one to its
        /// left when the position is negative. Right indicators move past the span. For example,
        /// column 3 with TopRight and positive x gives start 4 and indicator 3.
        /// </summary>
        private int GetStartColumn(int col, bool negativePos, int spanColCount, int maxColIndex, out int indicatorPos)
        {
            indicatorPos = col;
            if (notePosition == NoteIndicatorPosition.BottomLeft || notePosition == NoteIndicatorPosition.TopLeft)
            {
                if (negativePos)
                    col--;
            }
            else
            {
                if (negativePos)
                {
                    col = col + spanColCount - 1;
                    indicatorPos = col + 1;
                }
                else
                {
                    col = col + spanColCount;
                    indicatorPos = col - 1;
                }
            }
            indicatorPos = Math.Min(indicatorPos, maxColIndex);
            return Math.Min(col, maxColIndex);
        }

        /// <summary>
        /// Works out which cells the note's box overlaps, starting from the indicator cell. Sizes
        /// come from column widths and row heights times ScaleDimensionX, truncated per cell. When
        /// g is given and best fit is requested, the preferred print sizes are used instead. The
        /// result always includes the indicator cell.
        /// </summary>
        internal CellRange GetCellRange(Graphics g, bool bestFitColumn, bool bestFitRow)
        {
            int rectW = (int)Math.Round(w);
            int rectH = (int)Math.Round(h);

            int startCol = 0;
            int startRow = 0;
            int rowSpanCount = 0;
            int colSpanCount = 0;

            int startColIndicator = startCol;
            int startRowIndicator = startRow;

            // A detached note covers an empty range at (0, 0).
            if (sv == null)
                return new CellRange(startRow, startCol, rowSpanCount, colSpanCount);

            int maxColIndex = sv.ColumnCount - 1;
            int maxRowIndex = sv.RowCount - 1;

            int colSpan = 1, rowSpan = 1;

            if (sv.ColumnIndexes.Count == 0 && sv.RowIndexes.Count == 0)
            {
                // span cell
                int r = this.Row;
                CellRange cr = sv.GetSpanCell(r, col);
                if (cr != null)
                {
                    if (cr.Row == r && cr.Column == col)
                    {
                        colSpan = cr.ColumnCount;
                        rowSpan = cr.RowCount;
                    }
                }
            }


            // Box to the right: walks columns from the start until their total passes x + w. For
            // example, x 10 and w 100 give a limit of 110. Starting at column 4 with widths 50,
            // the walk reaches 150 at column 7. The range then starts at indicator column 3 and
            // covers columns 3 to 6.
            if (x >= 0)
            {
                startCol = GetViewColumn(this.Column);
                startCol = GetStartColumn(startCol, false, colSpan, maxColIndex, out startColIndicator);

                int col = startCol;

                int tw = 0;
                int wMax = (int)(x + rectW);
                while (tw <= wMax && col < sv.ColumnCount)
                {
                    if (bestFitColumn)
                        tw += (int)(sv.GetPreferredPrintColumnWidth(g, col) * sv.ScaleDimensionX);
                    else
                        tw += (int)(sv.GetColumnWidth(col) * sv.ScaleDimensionX);
                    col++;
                }

                if (col > sv.ColumnCount)
                    col = sv.ColumnCount;

                startCol = startColIndicator;
                colSpanCount = col - startCol;
            }
            else
            {
                startCol = GetViewColumn(this.Column);
                startCol = GetStartColumn(startCol, true, colSpan, maxColIndex, out startColIndicator);

                int tw = 0;
                int wMax = (int)(-x);
                while (tw <= wMax && startCol >= 0)
                {
                    if (bestFitColumn)
                        tw += (int)(sv.GetPreferredPrintColumnWidth(g, startCol) * sv.ScaleDimensionX);
                    else
                        tw += (int)(sv.GetColumnWidth(startCol) * sv.ScaleDimensionX);

                    if (tw < wMax)
                        startCol--;
                }

                if (startCol < 0)
                    startCol = 0;

                float newRectX = (tw - wMax > 0 ? tw - wMax : 0) + rectW;

                // calculate how many cols to cover
                wMax = (int)(newRectX);
                int tw2 = 0;
                int mCol = startCol;
                while (tw2 <= wMax && mCol < sv.ColumnCount)
                {

                    if (bestFitColumn)
                        tw2 += (int)(sv.GetPreferredPrintColumnWidth(g, mCol) * sv.ScaleDimensionX);
                    else
                        tw2 += (int)(sv.GetColumnWidth(mCol) * sv.ScaleDimensionX);

                    mCol++;
                }
                if (mCol > sv.ColumnCount)
                    mCol = sv.ColumnCount;

                // Stretches the count so the range still reaches the indicator column when the box
                // ends before it.
                colSpanCount = (Math.Max(mCol, startColIndicator));
                colSpanCount = colSpanCount - startCol;
            }

            // Rows follow the same two walks as columns, using y, h and GetStartRow.
            if (y >= 0)
            {
                startRow = GetViewRow(this.Row);
                startRow = GetStartRow(startRow, false, rowSpan, maxRowIndex, out startRowIndicator);

                int row = startRow;

                int th = 0;
                int hMax = (int)(this.y + rectH);
                while (th <= hMax && row < sv.RowCount)
                {
                    if (bestFitRow)
                        th += (int)(sv.GetPreferredPrintRowHeight(g, row) * sv.ScaleDimensionX);
                    else
                        th += (int)(sv.GetRowHeight(row) * sv.ScaleDimensionX);
                    row++;
                }

                if (row > sv.RowCount)
                    row = sv.RowCount;


                startRow = startRowIndicator;
                rowSpanCount = row - startRow;
            }
            else
            {
                startRow = GetViewRow(this.Row);
                startRow = GetStartRow(startRow, true, rowSpan, maxRowIndex, out startRowIndicator);

                int th = 0;
                int hMax = (int)(-this.y);
                while (th <= hMax && startRow >= 0)
                {
                    if (bestFitRow)
                        th += (int)(sv.GetPreferredPrintRowHeight(g, startRow) * sv.ScaleDimensionX);
                    else
                        th += (int)(sv.GetRowHeight(startRow) * sv.ScaleDimensionX);

                    if (th < hMax)
                        startRow--;
                }

                if (startRow < 0)
                    startRow = 0;

                // calculate how many rows to cover
                hMax = (th - hMax > 0 ? th - hMax : 0) + rectH;
                int mTh = 0;
                int mRow = startRow;
                while (mTh <= hMax && mRow < sv.RowCount)
                {
                    if (bestFitRow)
                        mTh += (int)(sv.GetPreferredPrintRowHeight(g, mRow) * sv.ScaleDimensionX);
                    else
                        mTh += (int)(sv.GetRowHeight(mRow) * sv.ScaleDimensionX);
                    mRow++;
                }
                if (mRow > sv.RowCount)
                    mRow = sv.RowCount;


                rowSpanCount = (Math.Max(mRow, startRowIndicator)) - startRow;
            }

            return new CellRange(startRow, startCol, rowSpanCount, colSpanCount);
        }

        /// <summary>
        /// Keeps a drag anchored to the content while the parent scrolls. For example, an offset
        /// change from 100 to 130 moves clickPt.X back by 30. Nothing changes while clickPt is
        /// Point.Empty.
        /// </summary>
        internal void ParentXOffsetChanged(int old, int value)
        {
            if (clickPt != Point.Empty)
                clickPt.X += (old - value);
        }

        internal void ParentYOffsetChanged(int old, int value)
        {
            if (clickPt != Point.Empty)
                clickPt.Y += (old - value);
        }

        internal float X
        {
            get { return x; }
        }
        internal float Y
        {
            get { return y; }
        }

        /// <summary>
        /// For example, (5, 3, 2, 2) becomes (4, 2, 4, 4), one cell more on each side. At row 0 or
        /// column 0 the range can only grow down or right, and still gains one extra row or column.
        /// </summary>
        private CellRange ExtendCellRangeToInvalidate(CellRange cellRange)
        {
            int col = cellRange.Column, row = cellRange.Row; 

            int rowAdd = 1, colAdd = 1;
            // handling of cell borders - we cannot rely on a margin as users can set the pen for the cell notes
            if (row > 0)
            {
                row--;
                rowAdd = rowAdd + 1;
            }
            if (col > 0)
            {
                col--;
                colAdd = colAdd + 1;
            }
            return new CellRange(row, col, cellRange.RowCount + rowAdd, cellRange.ColumnCount + colAdd);
        }

        /// <summary>
        /// Moves the note by the pointer's change since the last call. clickPt is updated each
        /// time, so the delta is incremental. Both the old and the new covered cells are repainted,
        /// then Changed, Top and Left notifications and Moved are raised.
        /// </summary>
        protected override void DoMove(Point pt)
        {            
            RalraNo ralraNo = null;
            SpreadView spreadView = null;
            bool invalidating = false;            
            if (Parent != null)
            {
                ralraNo = Parent as RalraNo;  // root spread               
                spreadView = ralraNo==null?null:((RalraNo)Parent).GetRootWorkbook();
                // On the first call of a drag, the old area is repainted at once. invalidating
                // then makes the parent paint that repaint before the new position is drawn.
                if (isMoving == false)
                {
                    if (spreadView != null && oldCellRange != null)
                    {
                        CellRange oldInvalidRange = ExtendCellRangeToInvalidate(oldCellRange);
                        spreadView.InvalidateCells(oldInvalidRange.Row, oldInvalidRange.Column, oldInvalidRange.RowCount, oldInvalidRange.ColumnCount);
                    }
                    else
                    {                     
                        Parent.Invalidate();
                    }
                    if (oldCellRange != null)
                    {
                        invalidating = true;
                    }
                }
            }
            
            int dx = 0, dy = 0;

            oldCellRange = CellRange;
            // While the note editor is visible, or with no container, dx and dy stay 0, but every
            // notification below is still raised.
            if (container != null && container.IsEditorVisible() == false)
            {                
                switch (CanMove)
                {
                    case Moving.Horizontal:
                        dx = pt.X - clickPt.X;
                        dy = 0;
                        clickPt = new Point(pt.X, pt.Y);
                        break;
                    case Moving.Vertical:
                        dx = 0;
                        dy = pt.Y - clickPt.Y;
                        clickPt = new Point(pt.X, pt.Y);
                        break;
                    case Moving.HorizontalAndVertical:
                        dx = pt.X - clickPt.X;
                        dy = pt.Y - clickPt.Y;
                        clickPt = new Point(pt.X, pt.Y);
                        break;
                }
            }

            int displayFormulas = (Sheet != null && Sheet.AsWorksheet().View.DisplayFormulas) ? 2 : 1;
            // In a formula view columns are doubled on screen, so a 12-pixel pointer move changes
            // x by round(12 / 2) = 6.
            dx = (int)Math.Round((double)dx / displayFormulas);
            // In right-to-left layout x grows leftward, so the horizontal delta is subtracted.
            if (IsLeftToRight == false)
            {
                x -= dx;
            }
            else
            {
                x += dx;
            }
            y += dy;

            if (Parent != null)
            {
                if (spreadView != null)
                {
                    CellRange invalidRange = ExtendCellRangeToInvalidate(CellRange);
                    spreadView.InvalidateCellRange(invalidRange.Row, invalidRange.Column, invalidRange.RowCount, invalidRange.ColumnCount, true, false, 2, 2);

                    if (isMoving && oldCellRange != null)
                    {
                        invalidRange = ExtendCellRangeToInvalidate(oldCellRange);
                        spreadView.InvalidateCellRange(invalidRange.Row, invalidRange.Column, invalidRange.RowCount, invalidRange.ColumnCount, true, false, 2, 2);
                    }
                }
                else
                {                
                    Parent.Invalidate();
                }
                if (invalidating)
                {
                    Parent.Update();
                }
            }

            if (Sheet != null && Sheet.SpreadViews != null && Sheet.SpreadViews.Count > 1)
            {
                // Invalidates the owners of every view of the sheet except the last one in the
                // list.
                for (int i = 0; i < Sheet.SpreadViews.Count - 1; i++)
                {
                    ((SpreadView)Sheet.SpreadViews[i]).Owner.Invalidate();
                }
            }

            CellRange newCellRange = CellRange;

            // invalidate
            OnChanged(this, new ObjectChangedEventArgs(oldCellRange, newCellRange, this));
            OnPropertyChanged(this, new PropertyChangedEventArgs("Top"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("Left"));

            UpdateZoomRect();
            OnMoved(this, EventArgs.Empty);

            isMoving = true;
        }

        /// <summary>
        /// Forwards the mouse-up only for a visible note when the point lies in zoomedRectangle. In
        /// touch mode, when zoomedRectangle is empty, Rectangle is tested instead.
        /// </summary>
        public override void DoMouseUp(object sender, MouseEventArgs e)
        {
            if (Visible)
            {
                if (zoomedRectangle.Contains(e.X, e.Y)
                    || (Parent is ITouchStatusProvider && ((ITouchStatusProvider)Parent).IsTouchStatus && zoomedRectangle.IsEmpty && Rectangle.Contains(e.X, e.Y)))
                {
                    base.OnMouseUp(e);
                }
            }
        }

        internal override TouchStripShowingArea GetTouchStripShowingAreaType()
        {
            return TouchStripShowingArea.Note;
        }

        /// <summary>
        /// Converts the point from container coordinates to parent coordinates, but only when this
        /// note belongs to that sheet's notes container. Otherwise the point is returned unchanged.
        /// </summary>
        internal override Point AdjustPointFromContainer(Point location, SpreadView spreadView)
        {
            SheetView sheetView = spreadView.GetSheetView();
            if (sheetView != null && sheetView.NotesContainer != null && sheetView.NotesContainer.ContainedObjects != null && sheetView.NotesContainer.ContainedObjects.Contains(this))
            {
                return sheetView.NotesContainer.OffsetToParent(location);
            }
            return location;
        }

        /// <summary>
        /// Skipped without a sheet, so a detached note's rectZoom stays empty and Scale(float)
        /// keeps leaving it alone.
        /// </summary>
        internal void UpdateZoomRect()
        {
            if (Sheet != null)
            {
                rectZoom.X = x;
                rectZoom.Y = y;
                rectZoom.Width = w;
                rectZoom.Height = h;
            }
        }

        /// <summary>
        /// Clears clickPending so that releasing the mouse after a resize or move is not also
        /// treated as a click.
        /// </summary>
        private void OnSized(object sender, EventArgs e)
        {
            clickPending = false;
            if (Sized != null)
                Sized(sender, e);
        }

        private void OnMoved(object sender, EventArgs e)
        {
            clickPending = false;
            if (Moved != null)
                Moved(sender, e);
        }
        public event EventHandler Moved;
        public event EventHandler Sized;
        

        /// <summary>
        /// True unless the container's parent is set to RightToLeft.Yes. Without a container or
        /// parent, left-to-right is assumed.
        /// </summary>
        private bool IsLeftToRight
        {
            get
            {
                if (container == null || container.Parent == null)
                    return true;
                return container.Parent.RightToLeft == RightToLeft.Yes ? false : true;
            }
        }
        /// <summary>
        /// Resizes from a handle. From the edges each case uses: 0 top-left, 1 top, 2 top-right, 3
        /// left, 4 right, 5 bottom-left, 6 bottom, 7 bottom-right. The geometry is first brought
        /// back to unzoomed units. SetBoundsFloat then stores the result and applies the zoom
        /// again.
        /// </summary>
        protected override void DoSize(int resizeHandle, Point pt)
        {
            int displayFormulas = (Sheet != null && Sheet.AsWorksheet().View.DisplayFormulas) ? 2 : 1;

            oldCellRange = CellRange;

            // The current rectangle with the formula view doubling removed, then divided by the
            // zoom, gives the unzoomed size that each handle adjusts.
            RectangleF orgRect = (RectangleF)Rectangle;
            orgRect.X = (float)(orgRect.X / displayFormulas);
            orgRect.Width = (float)(orgRect.Width / displayFormulas);

            float orgRectX = orgRect.X / ZoomFactor;
            float orgRectY = orgRect.Y / ZoomFactor;
            float orgRectWidth = orgRect.Width / ZoomFactor;
            float orgRectHeight = orgRect.Height / ZoomFactor;

            float dx = 0, dy = 0;
            RectangleF rect = (RectangleF)Rectangle;

            x = x / ZoomFactor;
            y = y / ZoomFactor;

            // Width and height are truncated to whole pixels while unzoomed.
            w = (int)(w / ZoomFactor);
            h = (int)(h / ZoomFactor);

            RalraNo ralraNo = null;
            SpreadView spreadView = null;
            if (Parent != null)
            {
                ralraNo = Parent as RalraNo;  // root spread
                spreadView = ralraNo==null?null:ralraNo.GetRootWorkbook();
                // On the first call of a resize, the old area is repainted and painted at once.
                if (isResizing == false)
                {                    
                    if (spreadView != null && oldCellRange != null)
                    {
                        CellRange invalidRange = ExtendCellRangeToInvalidate(oldCellRange);
                        spreadView.InvalidateCells(invalidRange.Row, invalidRange.Column, invalidRange.RowCount, invalidRange.ColumnCount);
                    }
                    else
                    {
                        Parent.Invalidate();
                    }
                    Parent.Update();
                }
            }
            switch (resizeHandle)
            {
                case 0:
                    // CanSize limits corner handles to one axis. Sizing.Height keeps dx at 0, and
                    // Sizing.Width keeps dy at 0.
                    if (CanSize != Sizing.Height)
                    {
                        dx = (rect.X - pt.X) / zoomFactor;
                        dx = (float)Math.Round((float)(dx / displayFormulas));
                    }
                    if (CanSize != Sizing.Width)
                    {
                        dy = (rect.Y - pt.Y) / ZoomFactor;
                        dy = (float)Math.Round((float)dy);
                    }

                    y = y - dy;
                    if (IsLeftToRight == false)
                    {
                        x = x + dx;
                        SetBoundsFloat((x - dx), y, orgRectWidth + dx, orgRectHeight + dy);
                    }
                    else
                    {
                        x = x - dx;
                        SetBoundsFloat(x, y, orgRectWidth + dx, orgRectHeight + dy);
                    }
                    break;
                case 1:
                    dy = (rect.Y - pt.Y) / ZoomFactor;
                    dy = (float)Math.Round((float)dy);

                    y = y - dy;
                    SetBoundsFloat(x, y, orgRectWidth, orgRectHeight + dy);
                    break;
                case 2:
                    if (CanSize != Sizing.Height)
                    {
                        dx = (rect.X + rect.Width - pt.X) / ZoomFactor;
                        dx = (float)Math.Round((float)(dx / displayFormulas));
                    }
                    if (CanSize != Sizing.Width)
                    {
                        dy = (rect.Y - pt.Y) / ZoomFactor;
                        dy = (float)Math.Round((float)dy);
                    }
                    if (IsLeftToRight == false)
                    {
                        y = y - dy;
                        SetBoundsFloat(x + dx, y, orgRectWidth - dx, orgRectHeight + dy);
                    }
                    else
                    {
                        y = y - dy;
                        SetBoundsFloat(x, y, orgRectWidth - dx, orgRectHeight + dy);
                    }
                    break;
                case 3:
                    dx = (rect.X - pt.X) / ZoomFactor;
                    dx = (float)Math.Round((float)(dx / displayFormulas));
                    if (IsLeftToRight == false)
                    {
                        x = x + dx;
                        SetBoundsFloat((x - dx), y, orgRectWidth + dx, orgRectHeight);
                    }
                    else
                    {
                        x = x - dx;
                        SetBoundsFloat(x, y, orgRectWidth + dx, orgRectHeight);
                    }
                    break;
                // Right edge: for example, with the rectangle's right edge at 200 and the pointer
                // at 230 with zoom 1, dx is -30 and the width grows by 30.
                case 4:
                    dx = (rect.X + rect.Width - pt.X) / ZoomFactor;
                    dx = (float)Math.Round((float)(dx / displayFormulas));
                    if (IsLeftToRight == false)
                    {
                        SetBoundsFloat(x + dx, y, orgRectWidth - dx, orgRectHeight);
                    }
                    else
                    {
                        SetBoundsFloat(x, y, orgRectWidth - dx, orgRectHeight);
                    }
                    break;
                case 5:
                    if (CanSize != Sizing.Height)
                    {
                        dx = (rect.X - pt.X) / ZoomFactor;
                        dx = (float)Math.Round((float)(dx / displayFormulas));
                    }
                    if (CanSize != Sizing.Width)
                    {
                        dy = (rect.Y + rect.Height - pt.Y) / ZoomFactor;
                        dy = (float)Math.Round((float)dy);
                    }

                    if (IsLeftToRight == false)
                    {
                        x = x + dx;
                        SetBoundsFloat(x - dx, y, orgRectWidth + dx, orgRectHeight - dy);
                    }
                    else
                    {
                        SetBoundsFloat(x - dx, y, orgRectWidth + dx, orgRectHeight - dy);
                    }
                    break;
                case 6:
                    dy = (rect.Y + rect.Height - pt.Y) / ZoomFactor;
                    dy = (float)Math.Round((float)dy);

                    SetBoundsFloat(x, y, orgRectWidth, orgRectHeight - dy);
                    break;
                case 7:
                    if (CanSize != Sizing.Height)
                    {
                        dx = (rect.X + rect.Width - pt.X) / ZoomFactor;
                        dx = (float)Math.Round((float)(dx / displayFormulas));
                    }
                    if (CanSize != Sizing.Width)
                    {
                        dy = (rect.Y + rect.Height - pt.Y) / ZoomFactor;
                        dy = (float)Math.Round((float)dy);
                    }
                    if (IsLeftToRight == false)
                    {
                        SetBoundsFloat(x + dx, y, orgRectWidth - dx, orgRectHeight - dy);
                    }
                    else
                    {
                        SetBoundsFloat(x, y, orgRectWidth - dx, orgRectHeight - dy);
                    }
                    break;
            }


            // Keeps a focused note editor over the resized note.
            if (container != null && container.noteEditor != null && container.noteEditor.Focused)
            {
                container.noteEditor.SetBounds(this.Location.X + container.XOffset, this.Location.Y + container.YOffset, this.Width, this.Height);
            }

            UpdateZoomRect();

            if (Parent != null)
            {
                if (spreadView != null)
                {
                    CellRange invalidRange = ExtendCellRangeToInvalidate(CellRange);
                    spreadView.InvalidateCells(invalidRange.Row, invalidRange.Column, invalidRange.RowCount, invalidRange.ColumnCount);

                    if (isResizing && oldCellRange != null)
                    {
                        invalidRange = ExtendCellRangeToInvalidate(oldCellRange);
                        spreadView.InvalidateCells(invalidRange.Row, invalidRange.Column, invalidRange.RowCount, invalidRange.ColumnCount);
                    }
                }
                else
                {                
                    Parent.Invalidate();
                }
                Parent.Update();
            }

            isResizing = true;

            if (Sheet != null && Sheet.SpreadViews != null && Sheet.SpreadViews.Count > 1)
            {
                for (int i = 0; i < Sheet.SpreadViews.Count - 1; i++)
                {
                    ((SpreadView)Sheet.SpreadViews[i]).Owner.Invalidate();
                }
            }

            OnSized(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards integer bounds. As in SetBoundsFloat, -1 for w or h keeps the current size.
        /// </summary>
        public override void SetBounds(int x, int y, int w, int h)
        {
            SetBoundsFloat(x, y, w, h);
        }

        /// <summary>
        /// Suppressed during construction. Plain EventArgs are wrapped so handlers always receive
        /// an ObjectChangedEventArgs, with the current range given as both the old and the new
        /// range.
        /// </summary>
        protected override void OnChanged(object sender, EventArgs e)
        {
            if (isInializing) return;
            if (!(e is ObjectChangedEventArgs))
                e = new ObjectChangedEventArgs(CellRange, CellRange, this);

            base.OnChanged(sender, e);
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (isInializing) return;
            base.OnPropertyChanged(sender, e);
        }

        /// <summary>
        /// Takes unzoomed values. -1 for w or h keeps that size, and other sizes are raised to at
        /// least 40 by 20. x and y are always stored. Changed is raised when the box moved or a
        /// size argument differs, followed by one PropertyChanged per changed edge or size.
        /// </summary>
        protected override void SetBoundsFloat(float x, float y, float w, float h)
        {
            float oldX = this.x;
            float oldY = this.y;
            float oldW = this.w;
            float oldH = this.h;

            CellRange oldRange = CellRange;
            this.x = x;
            this.y = y;
            if (w != -1)
                this.w = w;
            if (h != -1)
                this.h = h;

            // For example, SetBoundsFloat(10, 10, 25, -1) stores w 40 and leaves h as it was.
            if (w != -1)
                this.w = Math.Max(w, DEFAULT_WIDTH);
            if (h != -1)
                this.h = Math.Max(h, DEFAULT_HEIGHT);

            if ((x != -1 && oldX != x) ||(y != -1 && oldY != y) || (oldW != w ||oldH != h))
            {
                CellRange newRange = CellRange;
                OnChanged(this, new ObjectChangedEventArgs(oldRange, newRange, this));
            }

            if (x != -1 && oldX != x)
            {
                OnPropertyChanged(this, new PropertyChangedEventArgs("Left"));
            }

            if (y != -1 && oldY != y)
            {
                OnPropertyChanged(this, new PropertyChangedEventArgs("Top"));
            }

            if (w != -1 && oldW != w)
            {
                OnPropertyChanged(this, new PropertyChangedEventArgs("Width"));
            }

            if (h != -1 && oldH != h)
            {
                OnPropertyChanged(this, new PropertyChangedEventArgs("Height"));
            }

            UpdateZoomRect();
            // Applies the zoom to the unzoomed values just stored. At zoom 2, for example, (10,
            // 10, 100, 50) becomes (20, 20, 200, 100). Preview mode keeps them unzoomed.
            if (this.ZoomFactor != 1 && PreviewMode != true)
            {
                Scale(this.ZoomFactor);

                UpdateZoomRect();
            }

            RalraNo ralraNo = null;
            SpreadView spreadView = null;

            if (Parent != null)
            {
                ralraNo = Parent as RalraNo;  // root spread
                spreadView = ralraNo==null?null:ralraNo.GetRootWorkbook();
                if (spreadView != null && oldCellRange != null)
                {
                    CellRange invalidRange = ExtendCellRangeToInvalidate(oldCellRange);
                    spreadView.InvalidateCells(invalidRange.Row, invalidRange.Column, invalidRange.RowCount, invalidRange.ColumnCount);
                }
                else
                {
                    Parent.Invalidate();
                }
                // Remembers the range covered now, so the next bounds change can repaint it.
                oldCellRange = CellRange;
            }
        }

        /// <summary>
        /// Returns the original zoom factor
        /// </summary>
        internal float ResetTemporaryZoomFactor()
        {
            if (zoomFactor == 1)
            {
                return 1;
            }
            
            float oldZoomFactor = zoomFactor;
            zoomFactor = _tempZoomFactor = 1;

            Scale(1f / oldZoomFactor);
            UpdateZoomRect();

            return oldZoomFactor;
        }

        /// <summary>
        /// Restores the zoom returned by ResetTemporaryZoomFactor and clears the temporary zoom.
        /// When the zoom already matches, nothing happens.
        /// </summary>
        internal void ReverTemporaryZoomFactor(float zoomFactor)
        {
            if (this.zoomFactor == zoomFactor)
            {
                return;
            }

            this._tempZoomFactor = 0;
            this.zoomFactor = zoomFactor;
            Scale(zoomFactor);
            UpdateZoomRect();
        }

        /// <summary>
        /// First undoes the current effective zoom (the temporary one when it is positive,
        /// otherwise zoomFactor), then applies the new one. For example, going from an effective 1
        /// to a temporary 0.5 scales by 1, then by 0.5. Passing 0 returns to zoomFactor.
        /// </summary>
        internal void SetTemporaryZoomFactorAndScaleDimension(float tempZoomFactor, float tempScaleDimensionX)
        {
            if (_tempZoomFactor != tempZoomFactor)
            {
                float oldZoomFactor = _tempZoomFactor > 0 ? _tempZoomFactor : zoomFactor;
                Scale(1/oldZoomFactor);
                UpdateZoomRect();

                _tempZoomFactor = tempZoomFactor;
                this.TempScaleDimensionX = tempScaleDimensionX;

                float newZoomFactor = _tempZoomFactor > 0 ? _tempZoomFactor : zoomFactor;
                Scale(newZoomFactor);
                UpdateZoomRect();
            }
        }

        /// <summary>
        /// Returns the values set by SetTemporaryZoomFactorAndScaleDimension, so they can be
        /// restored later.
        /// </summary>
        internal void GetTemporaryZoomFactorAndScaleDimension(out float tempZoomFactor, out float tempScaleDimensionX)
        {
            tempZoomFactor = _tempZoomFactor;
            tempScaleDimensionX = this.TempScaleDimensionX;
        }

        /// <summary>
        /// Multiplies from rectZoom and stores the result back, so calls compound. For example,
        /// (10, 10, 100, 50) scaled by 2 becomes (20, 20, 200, 100), and only a call with 0.5
        /// returns it. An empty rectZoom is left untouched.
        /// </summary>
        public void Scale(float zoomFactor)
        {
            if (rectZoom != Rectangle.Empty)
            {
                x = rectZoom.X * zoomFactor;
                y = rectZoom.Y * zoomFactor;
                w = rectZoom.Width * zoomFactor;
                h = rectZoom.Height * zoomFactor;

                rectZoom = new RectangleF(x, y, w, h);
            }
        }

        /// <summary>
        /// A factor of 0 is treated as 1, and a negative factor changes nothing. Only the size is
        /// scaled: Width and Height are multiplied and passed through SetBoundsFloat with the
        /// current x and y.
        /// </summary>
        public override void Scale(float scaleX, float scaleY, bool repaint)
        {
            if (scaleX == 0)
                scaleX = 1;
            if (scaleY == 0)
                scaleY = 1;

            if (scaleX > 0 && scaleY > 0)
            {
                SetBoundsFloat(x, y, Width * scaleX, Height * scaleY);                

                RalraNo ralraNo = null;
                SpreadView spreadView = null;

                if (Parent != null)
                {
                    ralraNo = Parent as RalraNo;  // root spread
                    spreadView = ralraNo==null?null:ralraNo.GetRootWorkbook();
                    // Once a resize has happened, isResizing stays true, and this extra repaint
                    // and paint are skipped.
                    if (isResizing == false)
                    {
                        CellRange invalidRange = ExtendCellRangeToInvalidate(CellRange);
                        if (spreadView != null)
                        {
                            spreadView.InvalidateCells(invalidRange.Row, invalidRange.Column, invalidRange.RowCount, invalidRange.ColumnCount);
                        }
                        else
                        {
                            Parent.Invalidate();
                        }
                        Parent.Update();
                    }
                }
            }
        }

        /// <summary>
        /// The setter turns an absolute top into an offset from the anchor. For example, an anchor
        /// at Y 120 and a value of 150 store y 30, which SetBoundsFloat then zooms.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override int Top
        {
            get
            {
                return Rectangle.Y;
            }
            set
            {
                Point pt = AnchorPoint;
                value -= pt.Y;
                SetBounds((int)x, value, -1, -1);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override int Left
        {
            get
            {
                return Rectangle.X;
            }
            // The anchor's x is halved in a formula view before subtracting, to match the unzoomed
            // offset that SetBoundsFloat expects.
            set
            {
                Point pt = AnchorPoint;
                int displayFormulas = (Sheet != null && Sheet.AsWorksheet().View.DisplayFormulas) ? 2 : 1;
                value -= (pt.X / displayFormulas);
                SetBounds(value, (int)y, -1, -1);
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [FpDescription("CellNote.Height"), Browsable(true)]
        public override int Height
        {
            get
            {
                return Rectangle.Height;
            }

            // Values outside 0 to 99999 throw, so -1 cannot be passed through to keep the size.
            set
            {
                if (value < 0 || value > 99999)
                {
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidHeight"));
                }

                SetBounds((int)x, (int)y, -1, value);
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [FpDescription("CellNote.Width"), Browsable(true)]
        public override int Width
        {
            // Removes the formula view doubling that Rectangle applies, so the reported width
            // matches the stored one.
            get
            {
                int displayFormulas = (Sheet != null && Sheet.AsWorksheet().View.DisplayFormulas) ? 2 : 1;
                return Rectangle.Width / displayFormulas;
            }
            set
            {
                if (value < 0 || value > 99999)
                {
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidNoteWidth"));
                }

                SetBounds((int)x, (int)y, value, -1);
            }
        }

        /// <summary>
        /// Screen bounds: anchor plus offset, with the width doubled in a formula view. For
        /// example, an anchor at (300, 40) with x and y of 10 gives a top-left corner of (310, 50).
        /// In right-to-left layout the box extends left from the anchor, so x 10 and width 100 give
        /// 190.
        /// </summary>
        [Browsable(false)]
        public override Rectangle Rectangle
        {
            get
            {
                int displayFormulas = (Sheet != null && Sheet.AsWorksheet().View.DisplayFormulas) ? 2 : 1;
                int _w = (int)Math.Round(w) * displayFormulas;
                int _h = (int)Math.Round(h);

                Point pt = useCaching == true ? CachedAnchorPoint : AnchorPoint;

                // For a note on the last column with trailing frozen columns: when the box would
                // run past the container's viewport, its offset is set so the note sits left of
                // the anchor.
                if (Sheet != null && Sheet.FrozenTrailingColumnCount > 0 && this.Column == Sheet.ColumnCount - 1)
                {
                    SpreadView root = null;
                    if (Sheet != null)
                    {
                        foreach (SpreadView view in Sheet.SpreadViews)
                        {
                            if (view.Owner == this.Parent)
                            {
                                root = view;
                                break;
                            }
                        }
                    }

                    if (root != null && container != null && container.ColumnPane == root.GetColumnViewportCount() && (pt.X + x + _w) > root.GetViewportWidth(container.ColumnPane, true))
                    {
                        x = -_w;
                    }
                }

                int resultX = (int)(pt.X + x * displayFormulas);
                int resultY = (int)(pt.Y + y);

                if (IsLeftToRight == false && PreviewMode != true)
                {
                    resultX = (int)(pt.X - x - _w);
                }

                return new Rectangle(resultX, resultY, _w, _h);
            }
        }

        /// <summary>
        /// Changes pane coordinates into sheet coordinates by adding the unzoomed widths and
        /// heights of the columns and rows that lie before the pane's left column and top row.
        /// </summary>
        [Browsable(false)]
        public Rectangle OriginalRectangle
        {
            get
            {
                Rectangle r = this.Rectangle;

                if (Sheet != null)
                {
                    for (int i = 0; i < offsetCol; i++)
                    {
                        r.X += Sheet.GetColumnWidth(i);
                    }

                    for (int i = 0; i < offsetRow; i++)
                    {
                        r.Y += Sheet.GetRowHeight(i);
                    }
                }

                return r;
            }
        }

        /// <summary>
        /// Estimates a size for the text. The average width of a character times the text length,
        /// times 1.5 times the line height, gives an area. Its square root, kept between 100 and
        /// 300, is the layout width used for measuring. The measured size plus margins is then kept
        /// within 30 to 300 wide and 12 to 300 high. Empty or null text gives 0 by 0.
        /// </summary>
        public SizeF GetPreferredSize()
        {
            string s = this.Text;
            if (s == null || s.Length == 0)
                return new SizeF(0, 0);

            Font fnt = this.Font;
            // Shrinks the font by the DPI ratio, as the static constructor does, so results stay
            // in 96-DPI units. The temporary font is disposed after measuring.
            if (measureFontScaleFactor != 1)
            {
                fnt = new Font(fnt.FontFamily, fnt.Size / measureFontScaleFactor, fnt.Style, fnt.Unit, fnt.GdiCharSet, fnt.GdiVerticalFont);
            }

            // Reuses the precomputed sample size when the font equals the default font, which
            // avoids measuring the sample again.
            SizeF szCharSize = (Font.Equals(Default.Font)) ? measureSize : measureGraphic.MeasureString("abcdeABCDEWWW", fnt, 2000, measureFormat);

            int maxWidth = ((int)(szCharSize.Width / 13)) * s.Length;
            // For example, an average width of 7 for 60 characters gives 420. With a line height
            // of 15 this gives the square root of 9450, about 97, which is raised to 100.
            maxWidth = (int)Math.Sqrt(1.5 * maxWidth * fnt.GetHeight(measureGraphic));

            if (maxWidth < 100)
                maxWidth = 100;

            if (maxWidth > 300)
                maxWidth = 300;

            SizeF sz = measureGraphic.MeasureString(s, fnt, maxWidth, measureFormat);
            if (measureFontScaleFactor != 1)
            {
                fnt.Dispose();
            }
            // add margin
            sz.Height += vmargin;
            sz.Width += hmargin;

            // adjust size
            if (sz.Width < 30)
                sz.Width = 30;

            if (sz.Width > 300)
                sz.Width = 300;

            if (sz.Height < 12)
                sz.Height = 12;

            if (sz.Height > 300)
                sz.Height = 300;

            return sz;
        }

        /// <summary>
        /// Padding added to the measured text height and width before they are clamped.
        /// </summary>
        private int vmargin = 6;
        private int hmargin = 3;

        public override object Shape
        {
            get { return null; }
        }

        /// <summary>
        /// Hit testing uses the rectangular bounds only and ignores transparency, because the note
        /// has no shape.
        /// </summary>
        internal override bool Contains(Point pt, bool ignoreTransparency, Graphics g)
        {
            return this.Rectangle.Contains(pt);
        }

        /// <summary>
        /// A hit shows the move cursor on the current cursor and on Parent.
        /// </summary>
        internal override bool HitTestTransparentShape(Point pt, bool setCursor, Graphics g)
        {
            bool bRet = Contains(pt, true, g);
            if (bRet && setCursor)
            {
                Cursor.Current = Cursors.SizeAll;
                if (Parent != null)
                {
                    Parent.Cursor = Cursors.SizeAll;
                }
            }

            return bRet;
        }
        /// <summary>
        /// The name is always built from the model row and the column, for example n3_5. Setting it
        /// has no effect, and it is never serialized.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Name
        {
            get
            {
                return ("n" + this.Row + "_" + this.Column);
            }
            set
            {

            }
        }

        public override bool ShouldSerializeName()
        {
            return false;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ShouldSerializeShape()
        {
            return false;
        }

        /// <summary>
        /// CanSize is only serialized when it differs from Sizing.HeightAndWidth.
        /// </summary>
        public override bool ShouldSerializeCanSize()
        {
            return (base.CanSize == Sizing.HeightAndWidth) ? false : true;
        }

        /// <summary>
        /// DynamicMove and DynamicSize are serialized only when true.
        /// </summary>
        public override bool ShouldSerializeDynamicMove()
        {
            return DynamicMove;
        }

        public override bool ShouldSerializeDynamicSize()
        {
            return DynamicSize;
        }

        internal string DisplayText
        {
            get
            {
                return displayText;
            }
            set
            {
                displayText = value;
            }
        }

        [Browsable(false)]
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                base.Text = value;
            }
        }

        [Browsable(true)]
        public override HorizontalAlignment AlignHorz
        {
            get
            {
                return base.AlignHorz;
            }
            set
            {
                base.AlignHorz = value;
            }
        }

        [Browsable(true)]
        public override VerticalAlignment AlignVert
        {
            get
            {
                return base.AlignVert;
            }
            set
            {
                base.AlignVert = value;
            }
        }

        [Browsable(true)]
        public override int MarginBottom
        {
            get
            {
                return base.MarginBottom;
            }
            set
            {
                if (value < 0 || value > 99999)
                {
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.CellNote.InvalidMarginBottom"));
                }
                base.MarginBottom = value;
            }
        }
        [Browsable(true)]
        public override int MarginTop
        {
            get
            {
                return base.MarginTop;
            }
            set
            {
                if (value < 0 || value > 99999)
                {
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.CellNote.InvalidMarginTop"));
                }
                base.MarginTop = value;
            }
        }
        [Browsable(true)]
        public override int MarginRight
        {
            get
            {
                return base.MarginRight;
            }
            set
            {
                if (value < 0 || value > 99999)
                {
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.CellNote.InvalidMarginRight"));
                }
                base.MarginRight = value;
            }
        }
        [Browsable(true)]
        public override int MarginLeft
        {
            get
            {
                return base.MarginLeft;
            }
            set
            {
                if (value < 0 || value > 99999)
                {
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.CellNote.InvalidMarginLeft"));
                }
                base.MarginLeft = value;
            }
        }

        [Browsable(false)]
        public bool FlipVertical
        {
            get
            {
                return base.FlipVertical;
            }
            set
            {
                base.FlipVertical = value;
            }
        }
        [Browsable(false)]
        public bool FlipHorizontal
        {
            get
            {
                return base.FlipHorizontal;
            }
            set
            {
                base.FlipHorizontal = value;
            }
        }
        [Browsable(false)]
        public override Picture ForegroundImage
        {
            get
            {
                return base.ForegroundImage;
            }
            set
            {
                base.ForegroundImage = value;
            }
        }
        [Browsable(false)]
        public override Image Picture
        {
            get
            {
                return base.Picture;
            }
            set
            {
                base.Picture = value;
            }
        }
        [Browsable(false)]
        public override Color PictureTransparencyColor
        {
            get
            {
                return base.PictureTransparencyColor;
            }
            set
            {
                base.PictureTransparencyColor = value;
            }
        }
        [Browsable(false)]
        public override int PictureTransparencyTolerance
        {
            get
            {
                return base.PictureTransparencyTolerance;
            }
            set
            {
                base.PictureTransparencyTolerance = value;
            }
        }
        [Browsable(false)]
        public override bool AllowBackgroundImageRotation
        {
            get
            {
                return base.AllowBackgroundImageRotation;
            }
            set
            {
                base.AllowBackgroundImageRotation = value;
            }
        }
        [Browsable(false)]
        public override bool CanPrint
        {
            get
            {
                return base.CanPrint;
            }
            set
            {
                base.CanPrint = value;
            }
        }
        [Browsable(false)]
        public override bool CanRenderText
        {
            get
            {
                return base.CanRenderText;
            }
            set
            {
                base.CanRenderText = value;
            }
        }
        [Browsable(false)]
        public override bool SizeProportional
        {
            get
            {
                return base.SizeProportional;
            }
            set
            {
                base.SizeProportional = value;
            }
        }
        [Browsable(false)]
        public override Picture BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
            }
        }
        #region Comment

        /// <summary>
        /// Gets or sets the comment of the cell the note belongs to.
        /// </summary>
        /// <value>The comment of the cell, or null when the note is not attached to a valid cell.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [FpDescription("CellNote.Comment"), Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual string Comment
        {
            // The getter and setter both convert to view indices and require them to be inside the
            // sheet. The setter then does nothing, and the getter returns null, for detached notes
            // and for notes outside the sheet's range.
            get
            {
                int viewRow = GetViewRow(this.Row);
                int viewColumn = GetViewColumn(this.Column);
                if (sv != null && viewRow >= 0 && viewRow < sv.RowCount && viewColumn >= 0 && viewColumn < sv.ColumnCount)
                {
                    return sv.GetNote(viewRow, viewColumn);
                }
                return null;
            }
            set
            {
                int viewRow = GetViewRow(this.Row);
                int viewColumn = GetViewColumn(this.Column);
                if (sv != null && viewRow >= 0 && viewRow < sv.RowCount && viewColumn >= 0 && viewColumn < sv.ColumnCount)
                {
                    sv.SetNote(viewRow, viewColumn, value);
                }
            }
        }
        #endregion
        #region Serialization

        /// <summary>
        /// Writes a CellNote element. row is the raw mapped index while the column is written
        /// through Column. The geometry is unzoomed, and all numbers use the invariant culture so
        /// files read the same everywhere. The assembly attribute is added only when the note's
        /// type comes from another assembly.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("CellNote");
            w.WriteAttributeString("class", this.GetType().FullName);

            if (this.GetType().Assembly != System.Reflection.Assembly.GetExecutingAssembly())
            {
                w.WriteAttributeString("assembly", this.GetType().Assembly.FullName);
            }

            w.WriteAttributeString("row", row.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("column", Column.ToString(System.Globalization.CultureInfo.InvariantCulture));
            RectangleF orgRect = rectZoom;
            if (ZoomFactor != 1.0f)
            {
                orgRect = new RectangleF(rectZoom.X / zoomFactor, rectZoom.Y / zoomFactor, rectZoom.Width / zoomFactor, rectZoom.Height / zoomFactor);
            }
            w.WriteAttributeString("x", orgRect.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("y", orgRect.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("w", orgRect.Width.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("h", orgRect.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("MarginLeft", MarginLeft.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("MarginTop", MarginTop.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("MarginRight", MarginRight.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("MarginBottom", MarginBottom.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("NoteIndicatorPosition", notePosition.ToString());   
            this.SerializeProps(w);
            w.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Reads the node into a document and opens separate readers on it for the object and shape
        /// properties, because each deserializer consumes its own reader. Both dynamic flags are
        /// turned on before those properties are read, which can override them.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {

            XmlDocument doc = new XmlDocument();
            r.MoveToElement();
            XmlNode node = doc.ReadNode(r);

            XmlNodeReader bReader = new System.Xml.XmlNodeReader(node);
            XmlNodeReader shReader = new System.Xml.XmlNodeReader(node);

            this.DynamicMove = true;
            this.DynamicSize = true;

            // When the root element has no row attribute, the attributes are read from its first
            // child.
            if (node.Attributes["row"] == null)
                node = node.FirstChild;

            row = System.Xml.XmlConvert.ToInt32(node.Attributes["row"].InnerText);
            this.Column = System.Xml.XmlConvert.ToInt32(node.Attributes["column"].InnerText);

            rectZoom.X = System.Xml.XmlConvert.ToSingle(node.Attributes["x"].InnerText);
            rectZoom.Y = System.Xml.XmlConvert.ToSingle(node.Attributes["y"].InnerText);
            rectZoom.Width = System.Xml.XmlConvert.ToSingle(node.Attributes["w"].InnerText);
            rectZoom.Height = System.Xml.XmlConvert.ToSingle(node.Attributes["h"].InnerText);

            this.x = rectZoom.X;
            this.y = rectZoom.Y;
            this.w = rectZoom.Width;
            this.h = rectZoom.Height;

            // A missing margin attribute resets that margin to 0. A missing position attribute
            // keeps the current value.
            MarginLeft = (node.Attributes["MarginLeft"]==null)?0:XmlConvert.ToInt32(node.Attributes["MarginLeft"].InnerText);
            MarginTop = (node.Attributes["MarginTop"] == null) ? 0 : XmlConvert.ToInt32(node.Attributes["MarginTop"].InnerText);
            MarginRight = (node.Attributes["MarginRight"] == null) ? 0 : XmlConvert.ToInt32(node.Attributes["MarginRight"].InnerText);
            MarginBottom = (node.Attributes["MarginBottom"] == null) ? 0 : XmlConvert.ToInt32(node.Attributes["MarginBottom"].InnerText);

            if (node.Attributes["NoteIndicatorPosition"] != null)
            {
                notePosition = (NoteIndicatorPosition)Enum.Parse(typeof(NoteIndicatorPosition), node.Attributes["NoteIndicatorPosition"].InnerText);
            }
            
            this.DeserializeObjectProps(bReader);
            this.DeserializeShapeProps(shReader);

            // The stored geometry is unzoomed, so an attached note is scaled to the sheet's zoom.
            if (sv != null)
            {
                Scale(sv.ScaleDimensionX);
            }

            return true;

        }

        #endregion


        /// <summary>
        /// Keeps the drawn text equal to the cell's comment. Text is only assigned when the two
        /// differ.
        /// </summary>
        internal void SyncTextWithComment()
        {
            if (this.Text != this.Comment)
            {
                this.Text = this.Comment;
            }
        }

        protected override void PaintText(Graphics g, Rectangle rText)
        {
            this.PaintText(g, rText, false);
        }

        /// <summary>
        /// Draws the note text inside the margins. The margins are scaled by the effective zoom,
        /// and nothing is drawn when the inner area is under one pixel. Text is refreshed from the
        /// comment first. A popup-style cell draws displayText instead.
        /// </summary>
        private void PaintText(Graphics g, Rectangle rText, bool ToPDF)
        {
            float zoomFactor = _tempZoomFactor != 0 ? _tempZoomFactor : sv.ScaleDimensionX;
            CellPadding margin = new CellPadding(MarginLeft, MarginTop, MarginRight, MarginBottom);
            rText = BaseCellType.GetInnerRectangle(margin, rText, zoomFactor);

            if (rText.Width < 1 || rText.Height < 1)
                return;
            

            if (this.Text != this.Comment)
            {
                this.Text = this.Comment;
            }
            
            string note = this.Text;
            if (displayText != null && sv != null && sv.GetNoteStyle(sv.GetViewRowFromModelRow(this.Row), sv.GetViewColumnFromModelColumn(this.Column)) == NoteStyle.PopupNote)
            {
                note = displayText;
            }
            if (note != null)
            {
                Font fnt = this.GetFont();

                // Chooses the font scale: the sheet's ZoomFactor, or the temporary zoom divided by
                // TempScaleDimensionX. A 9-point font at 1.5 is drawn at 13.5 points.
                zoomFactor = _tempZoomFactor == 0 ? sv.ZoomFactor : _tempZoomFactor / TempScaleDimensionX;
                if (zoomFactor != 1.0f)
                {
                    float fsZoomed = fnt.Size * zoomFactor;
                    fnt = new Font(fnt.FontFamily, fsZoomed, fnt.Style);
                }

                bool bScaleDown = false;

                // For PDF output with GDI rendering above 96 DPI, the font is scaled by 96/DPI. At
                // 120 DPI, for example, 9 points becomes 7.2 points, so measured and drawn sizes
                // agree.
                if (TextHelper.UseGDITextRendering && ToPDF)
                {
                    using (Bitmap bmp = new Bitmap(1, 1))
                    {
                        using (Graphics tempG = Graphics.FromImage(bmp))
                        {
                            // If DPI is not 96, font size may be different between readonly merge cell and non readonly merge cell
                            // For TextRenderer.DrawText, it can only be used for screen, but for note and merge cell, cell core will 
                            // calcuate the text size by MeasureText. And then pass the rectangle to TextRenderer, but TextRenderer may
                            // use this font size to calculate we can draw within several pixels. For example, calculated with 70, but
                            // when come to TextRenderer, the text is >= 71.
                            // Here we resize the font size to let the text size calculation consitent when DPI isn't 96.
                            if (tempG.DpiX > 96)
                            {
                                float fsZoomed = fnt.Size * 96 / tempG.DpiX;
                                fnt = new Font(fnt.FontFamily, fsZoomed, fnt.Style);
                                bScaleDown = true;
                            }
                        }
                    }
                }

                Font fntDrawing = fnt;

                bool textRotated = this.TextOrientation != TextOrientation.TextHorizontal;
                GraphicsState savedState = null;
                Rectangle drawRect = rText;
                if (!ToPDF)
                {
                    // with GDI text rendering or rotated text, undo the container translation and shift the text bounds instead
                    if ((!propertiesPreviewMode && TextHelper.UseGDITextRendering) || textRotated)
                    {
                        if (container != null && !cameraDrawing)
                        {
                            savedState = g.Save();

                            g.TranslateTransform(-container.XOffset, -container.YOffset);
                            drawRect.X = rText.X + container.XOffset;
                            drawRect.Y = rText.Y + container.YOffset;
                        }
                    }
                }

                Color drawColor = IsGrayscale ? ElementWindowless.ToGrayscale(ForeColor) : ForeColor;
                // Disabled or inactive notes use the system gray text color. The last argument
                // tells the drawing code to lay text out right to left.
                ElementWindowless.DrawRotatedText(g, note, fntDrawing, (State == ElementState.Inactive || !Enabled) ? SystemColors.GrayText : drawColor, drawRect, this.AlignHorz, this.AlignVert, this.TextOrientation, this.TextWrap, true, System.Drawing.Text.HotkeyPrefix.None, System.Drawing.StringTrimming.None, rText.Height, true, 0, 0, !IsLeftToRight);

                if (savedState != null)
                {
                    g.Restore(savedState);
                }
                

                if (bScaleDown)
                {
                    fnt.Dispose();
                }

                if (zoomFactor != 1.0f && fnt != null)
                {
                    fnt.Dispose();
                }
            }
        }

        /// <summary>
        /// Maps the note's alignment onto the format. Values not listed leave the existing setting
        /// unchanged.
        /// </summary>
        protected override void AdjustStringFormat(ref StringFormat fmt)
        {
            switch (AlignHorz)
            {
                case HorizontalAlignment.Left:

                    fmt.Alignment = StringAlignment.Near;
                    break;

                case HorizontalAlignment.Right:

                    fmt.Alignment = StringAlignment.Far;
                    break;

                case HorizontalAlignment.Center:
                    fmt.Alignment = StringAlignment.Center;
                    break;
            }

            switch (AlignVert)
            {
                case VerticalAlignment.Top:

                    fmt.LineAlignment = StringAlignment.Near;
                    break;

                case VerticalAlignment.Bottom:

                    fmt.LineAlignment = StringAlignment.Far;
                    break;

                case VerticalAlignment.Center:

                    fmt.LineAlignment = StringAlignment.Center;
                    break;
            }
        }

        /// <summary>
        /// Draws the foreground layers. For PDF, picture and text are laid out separately so the
        /// text goes through PaintText with the PDF flag. On screen the base routine draws both.
        /// Camera drawing leaves out the focus rectangle.
        /// </summary>
        private void PaintCellNote(Graphics g, Rectangle rectInput, bool ToPDF)
        {
            if (Visible && Redraw && rotating == 0)
            {                
                Rectangle r = GetClientRectangle(rectInput);

                if (!r.IsEmpty && r.Width > 0 && r.Height > 0)
                {                    
                    if (rotating == 0)
                    {
                        if (ToPDF)
                        {
                            Rectangle rPicture = new Rectangle(0, 0, 0, 0);
                            Rectangle rText = new Rectangle(0, 0, 0, 0);
                            GetTextAndPictureRectangles(g, r, ref rPicture, ref rText);

                            PaintPicture(g, rPicture);
                            this.PaintText(g, rText, true);
                        }
                        else
                        {
                            PaintTextAndPicture(g, r);
                        }
                        PaintForegroundImage(g, r);

                        PaintElements(g, r);                        
                        if (!cameraDrawing)
                        {
                            PaintFocusRectangle(g, r);
                        }
                    }

                    PaintSpecialForeground(g, r);
                }
            }
        }

        /// <summary>
        /// Renders the note into a white 96-DPI bitmap with PreviewMode forced on, then draws that
        /// bitmap at rectInput. The PDF Dpi is set to 96 during the work and restored afterwards.
        /// </summary>
        public override void Print(PdfGraphics g, Rectangle rectInput, float zoomFactor)
        {
            short originalDpi = g.Dpi;
            g.Dpi = 96;
            Rectangle rectBound = new Rectangle(0, 0, rectInput.Width, rectInput.Height);

            float FixedOffsetX = 0;
            float FixedOffsetY = 0;
            this.GetShadowOffset(out FixedOffsetX, out FixedOffsetY);

            bool NeedCombinePdf = FixedOffsetX != 0f || FixedOffsetY != 0f;

            // When a shadow offset exists, a shadow bitmap is first drawn at the zoomed offset, so
            // the note's bitmap then covers all but the shifted edge.
            if (NeedCombinePdf)
            {
                // Update the rectangle Offset with the zoom Factor
                FixedOffsetX = FixedOffsetX * zoomFactor;
                FixedOffsetY = FixedOffsetY * zoomFactor;

                // Operate on the maping rectangle
                Rectangle rectOrg = new Rectangle(rectInput.X + (int)Math.Round(FixedOffsetX), rectInput.Y + (int)Math.Round(FixedOffsetY), rectInput.Width, rectInput.Height);

                // Using a bitmap, then draw it into correct position of the pdf, mainly because text top and left is missing when using fixedoffset
                using (Bitmap bBack = new Bitmap(rectBound.Width, rectBound.Height))
                {
                    bBack.SetResolution(96f, 96f);
                    using (Graphics gN = Graphics.FromImage(bBack))
                    {
                        gN.FillRectangle(Brushes.White, rectBound);
                        if (this.BackColor != Color.Transparent)
                        {
                            SolidBrush br = new SolidBrush(Color.FromArgb(AlphaBlendShadowColor, this.ShadowColor));
                            gN.FillRectangle(br, rectBound);
                            br.Dispose();
                        }
                        g.DrawImage(bBack, rectOrg);
                    }
                }
            }

            using (Bitmap bmp = new Bitmap(rectBound.Width, rectBound.Height))
            {
                bmp.SetResolution(96f, 96f);
                using (Graphics bg = Graphics.FromImage(bmp))
                {
                    bg.FillRectangle(Brushes.White, rectBound);

                    int fontSmoothingType = 1;
                    try
                    {
                        // Reading the smoothing type may fail and falls back to 1. A value of 2
                        // means ClearType, which this rendering then matches.
                        fontSmoothingType = SystemInformation.FontSmoothingType;
                    }
                    catch { }

                    if (fontSmoothingType == 2)
                    {
                        bg.SmoothingMode = SmoothingMode.HighQuality;
                        bg.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    }
                    bool bPreviewMode = this.PreviewMode;
                    this.PreviewMode = true;
                    // The background uses one pixel less width and height so the right and bottom
                    // border lines stay inside the bitmap.
                    this.OnPaintBackground(bg, new Rectangle(rectBound.X, rectBound.Y, rectBound.Width - 1, rectBound.Height - 1));
                    this.PaintCellNote(bg, rectBound, true);
                    this.PreviewMode = bPreviewMode;
                    g.DrawImage(bmp, rectInput);
                }
            }

            g.Dpi = originalDpi;
        }


        /// <summary>
        /// Draws the outline for PDF, with a Custom dash style replaced by Solid.
        /// </summary>
        protected void PrintSpecialBackgroundPdf(PdfGraphics g, Rectangle r)
        {
            Color shapeOutlineColor = IsGrayscale ? ElementWindowless.ToGrayscale(ShapeOutlineColor) : ShapeOutlineColor;
            Pen p = new Pen(shapeOutlineColor, ShapeOutlineThickness);
            p.DashStyle = ShapeOutlineStyle == DashStyle.Custom ? DashStyle.Solid : ShapeOutlineStyle;
            g.DrawRectangle(p, r);
            p.Dispose();
        }

        /// <summary>
        /// Draws the text for PDF, centered vertically by default, then AdjustStringFormat applies
        /// the note's alignment. The font is scaled by the temporary or sheet zoom, and text is
        /// clipped to the area inside the margins, which must be over one pixel each way.
        /// </summary>
        private void PrintTextPdf(PdfGraphics g, Rectangle r)
        {
            Rectangle rText = new Rectangle(r.Location, r.Size);

            string Text = this.Text;

            if (Text != null)
            {
                Font font = this.GetFont();
                Color color = this.ForeColor;

                SolidBrush brush = new SolidBrush((State == ElementState.Inactive || !Enabled) ? SystemColors.GrayText : color);
                StringFormat fmtDraw = new StringFormat();
                fmtDraw.Alignment = StringAlignment.Near;
                fmtDraw.LineAlignment = StringAlignment.Center;
                bool bWrap = TextWrap;
                if (!bWrap)
                    fmtDraw.FormatFlags = StringFormatFlags.NoWrap;

                Font previewFont = font;
                float zoomFactor = _tempZoomFactor != 0 ? _tempZoomFactor : this.Sheet.ZoomFactor;
                if (zoomFactor != 1.0f)
                {
                    float fsZoomed = previewFont.Size * zoomFactor;
                    previewFont = new Font(previewFont.FontFamily, fsZoomed, previewFont.Style);
                }
                font = previewFont;

                AdjustStringFormat(ref fmtDraw);

                CellPadding margin = new CellPadding(MarginLeft, MarginTop, MarginRight, MarginBottom);
                rText = BaseCellType.GetInnerRectangle(margin, rText, _tempZoomFactor != 0 ? _tempZoomFactor : this.Sheet.ScaleDimensionX);
                if (rText.Width > 1 && rText.Height > 1)
                {
                    var saveClip = g.Clip;
                    g.SetClip(rText);
                    GraphicsRenderer.DrawWrappedText(g, Text, font, fmtDraw, brush.Color, rText, System.Drawing.Text.HotkeyPrefix.None);
                    g.Clip = saveClip;
                }

                if (zoomFactor != 1.0f)
                {
                    previewFont.Dispose();
                }

                brush.Dispose();
                fmtDraw.Dispose();
            }
        }

        /// <summary>
        /// Works out the fill alpha: 0 for a transparent color. When AlphaBlendBackColor is 255,
        /// the color's own alpha is used instead; for example, a back color with alpha 128 fills at
        /// 128.
        /// </summary>
        private void PrintBackColorPdf(PdfGraphics g, Rectangle r)
        {
            int alphalBackColor = this.AlphaBlendBackColor;

            if (BackColor == Color.Transparent)
                alphalBackColor = 0;

            if (BackColor.A != 255 && AlphaBlendBackColor == 255)
                alphalBackColor = BackColor.A;

            Color backColor = IsGrayscale ? ElementWindowless.ToGrayscale(BackColor) : BackColor;
            SolidBrush br = new SolidBrush(Color.FromArgb(alphalBackColor, backColor.R, backColor.G, backColor.B));
            g.FillRectangle(br, r);
            br.Dispose();
        }
    }    
       
}
