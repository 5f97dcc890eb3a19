/*
 * Implements a note kept as an offset x, y and a size w, h measured from an anchor point in one
 * sheet cell. AnchorPoint sums zoomed column widths and row heights from the notes container's
 * top-left cell to the note's cell, adjusting for trailing frozen panes, spans, right-to-left
 * layout and the indicator corner, and Rectangle adds the offset to that anchor. GetCellRange maps
 * the note back to the cells it covers, and moves, resizes and Update invalidate those cells. Zoom
 * multiplies rectZoom, the copy UpdateZoomRect keeps of x, y, w, h, while serialization stores
 * unzoomed values. Moves and resizes snapshot oldCellRange, change the fields, invalidate the old
 * and new ranges, then raise events, which isInializing suppresses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Xml;
using System.Runtime.Serialization;
using System.Reflection;
using System.Windows.Forms;
using System.Globalization;
using System.Data;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.DrawingSpace.Internal
{
    /// <summary>
    /// Cell-oriented StickyNote
    /// </summary>
    [Serializable]
    internal class CellNote : StickyNoteCommentBase, ISerializable
    {
        #region Events
        /// <summary>
        /// Occurs when the CellNote is moved.
        /// </summary>
        public event EventHandler Moved;

        /// <summary>
        /// Occurs when the CellNote is sized.
        /// </summary>
        public event EventHandler Sized;
        #endregion

        #region ZoomFactor
        /// <summary>
        /// Reads and writes this class's own zoomFactor field rather than the base value. Setting
        /// it rescales nothing, so code that changes the zoom also calls Scale and UpdateZoomRect
        /// itself.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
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
        #endregion
        #region Fields
        /// <summary>
        /// Stored row index. When the sheet's DataModel is an IMapper and no update is pending,
        /// setters store mp.GetIndex of the model row and the Row getter maps it back, so read Row
        /// when you need a model row. It is -1 until a constructor or deserialization assigns it.
        /// </summary>
        internal int row = -1;
        /// <summary>
        /// Model column of the owning cell, stored without any mapping; GetViewColumn converts it
        /// to a view column. It is -1 until assigned.
        /// </summary>
        private int col = -1;

        /// <summary>
        /// Zoom already applied to x, y, w, h and rectZoom, where 1 means unzoomed. The Sheet
        /// setter compares it with ScaleDimensionX, and the temporary-zoom methods swap it out and
        /// back.
        /// </summary>
        private float zoomFactor = 1.0f;
        /// <summary>
        /// True from field initialization until the end of each constructor, including while the
        /// base constructor runs. During that time OnChanged and OnPropertyChanged return early, so
        /// setters used during setup raise no events.
        /// </summary>
        bool isInializing = true;
        /// <summary>
        /// Corner used by GetStartRow and GetStartColumn to choose where the covered cell range
        /// begins; GetObjectData and Serialize both save it. GetAnchorPointOffsetXY reads the
        /// corner from the cell's extend data instead.
        /// </summary>
        NoteIndicatorPosition notePosition = NoteIndicatorPosition.TopRight;
        /// <summary>
        /// Last anchor computed by the AnchorPoint getter. CachedAnchorPoint returns it unless it
        /// equals Point.Empty, so an anchor that lands exactly on (0, 0) is recomputed on every
        /// read.
        /// </summary>
        Point cachedAnchorPoint = Point.Empty;
        /// <summary>
        /// Anchor returned instead of the computed one while cameraDrawing is set; the AnchorPoint
        /// setter stores a value only in that mode.
        /// </summary>
        Point anchorPointInCamera = Point.Empty;
        /// <summary>
        /// Set only for the duration of Clone, which makes Rectangle read CachedAnchorPoint instead
        /// of recomputing the anchor.
        /// </summary>
        private bool useCaching;
        /// <summary>
        /// When set, AnchorPoint returns anchorPointInCamera, PaintCellNote skips the focus
        /// rectangle and PaintText skips the container-offset transform.
        /// </summary>
        internal bool cameraDrawing;

        /// <summary>
        /// Relative width to the cell the note is associated with.
        /// </summary>
        private float w = 100;

        /// <summary>
        /// Relative height to the cell the note is associated with.
        /// </summary>
        private float h = 50;

        /// <summary>
        /// Relative x position to the cell the note is associated with.
        /// </summary>
        private float x = 10;

        /// <summary>
        /// Relative y position to the cell the note is associated with.
        /// </summary>
        private float y = 10;

        /// <summary>
        /// RectangleF computed from this[x, y ,w, h].
        /// But reverted if zoom ==1 to avoid data loss during serialization.
        /// </summary>
        RectangleF rectZoom = RectangleF.Empty;

        /// <summary>
        /// Vertical margin added to the preferred size.
        /// </summary>
        int vmargin = 6;

        /// <summary>
        /// Horizontal margin added to the preferred size.
        /// </summary>
        int hmargin = 3;

        /// <summary>
        /// The minimum width of a note.
        /// </summary>
        const int DEFAULT_WIDTH = 40;

        /// <summary>
        /// The minimum height of a note.
        /// </summary>
        const int DEFAULT_HEIGHT = 20;
        #endregion

        #region Static fields
        /// <summary>
        /// Shared note built by the static constructor. Its Font is the font measureSize was
        /// computed for, so GetPreferredSize can reuse that size whenever a note's font equals it.
        /// </summary>
        static CellNote Default;
        /// <summary>
        /// Screen Graphics shared by every measurement for the life of the process, so preferred
        /// sizes follow the screen DPI.
        /// </summary>
        static Graphics measureGraphic;
        /// <summary>
        /// Format used for all measuring: near alignment both ways, trailing spaces counted and
        /// glyph overhang allowed.
        /// </summary>
        static StringFormat measureFormat;
        /// <summary>
        /// Size of the 13-character sample string drawn in the DPI-adjusted default font.
        /// GetPreferredSize divides its width by 13 to get an average character width.
        /// </summary>
        static SizeF measureSize;
        /// <summary>
        /// Screen DpiX divided by 96. At 144 DPI it is 1.5, and fonts are shrunk by that factor
        /// before measuring, so measured sizes come out roughly as they would at 96 DPI.
        /// </summary>
        static float measureFontScaleFactor = 1.0f;
        #endregion

        #region Ctor
        /// <summary>
        /// The measuring Graphics and format are built before Default, and Default must exist
        /// before its font is read. measureSize uses the same DPI-shrunk font that GetPreferredSize
        /// builds, so the cached size can stand in for a fresh measurement of the default font.
        /// </summary>
        static CellNote()
        {
            // A zero window handle yields a Graphics for the desktop, which is used here only for
            // measuring.
            measureGraphic = Graphics.FromHwnd((IntPtr)0);
            measureFormat = new StringFormat();
            measureFormat.Alignment = StringAlignment.Near;
            measureFormat.LineAlignment = StringAlignment.Near;
            measureFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            measureFormat.FormatFlags |= StringFormatFlags.FitBlackBox;
            Default = new CellNote();

            measureFontScaleFactor = measureGraphic.DpiX / 96f; // take out scaling effect for the 8.25pt font size
            // Example: an 8.25pt default font at 120 DPI has a factor of 1.25, so it is measured
            // as 6.6pt.
            Font dfont = new Font(Default.Font.FontFamily, Default.Font.Size / measureFontScaleFactor, Default.Font.Style, Default.Font.Unit, Default.Font.GdiCharSet, Default.Font.GdiVerticalFont);
            // The 2000-pixel layout width keeps the sample on a single line.
            measureSize = measureGraphic.MeasureString("abcdeABCDEWWW", dfont, 2000, measureFormat);
            // Only the temporary font is disposed; Default keeps its own font.
            dfont.Dispose();
        }

        /// <summary>
        /// Leaves sv null and row and col at -1, so Rectangle, Comment and GetCellRange return
        /// their no-sheet results until a sheet is attached. DynamicMove and DynamicSize start off;
        /// Deserialize turns them on.
        /// </summary>
        public CellNote() // this is called by the designer for the build-in Default variable.
        {
            this.DynamicMove = false;
            this.DynamicSize = false;
            isInializing = false;
            rectZoom = RectangleF.Empty;
        }

        /// <summary>
        /// Copies state through the base copy constructor only. Clone copies row, col and
        /// notePosition afterwards.
        /// </summary>
        public CellNote(CellNote obj) : base(obj)
        {
            isInializing = false;
        }

        /// <summary>
        /// Creates a note for the specified sheet.
        /// </summary>
        /// <param name="sheet"></param>
        public CellNote(SheetView sheet)
        {
            // An empty rectZoom makes Scale do nothing until UpdateZoomRect copies x, y, w, h into
            // it. This constructor keeps the default offset 10, 10 and size 100 by 50.
            rectZoom = RectangleF.Empty;
            this.sv = sheet;
            this.DynamicMove = false;
            this.DynamicSize = false;
            isInializing = false;
        }

        /// <summary>
        /// Creates a note for the specified cell, taking its text from the cell's note.
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        public CellNote(SheetView sheet, int row, int column)
        {
            rectZoom = RectangleF.Empty;
            this.sv = sheet;
            // The Row setter also reloads Text from Comment, but col is still -1 at this point, so
            // that lookup gives null. Text is read again below, once both indices are set.
            Row = row;
            this.col = column;
            this.DynamicMove = false;
            this.DynamicSize = false;
            Text = Comment;
            isInializing = false;
        }

        /// <summary>
        /// Creates a note for the specified cell with the specified text.
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="note"></param>
        public CellNote(SheetView sheet, int row, int column, string note)
        {
            // InitCellNote sets the indices, the text and the initial geometry. Events stay
            // suppressed until isInializing is cleared right after it.
            InitCellNote(sheet, row, column, note);
            isInializing = false;
        }


        public CellNote(SheetView sheet, int row, int column, string note, bool visible)
        {
            InitCellNote(sheet, row, column, note);
            // Assigned while isInializing is still true, so it raises no Changed or
            // PropertyChanged event.
            Visible = visible;
            isInializing = false;
        }


        /// <summary>
        /// Shared setup for the constructors that take text. It stores the sheet and column, maps
        /// the row through the IMapper the same way the Row setter does, sets the text and, when a
        /// sheet is given, sizes the note from its text. Example: text measuring 120 by 30 gives w
        /// 120 and h 30, while empty text measures 0 by 0 and gets the 40 by 20 minimum.
        /// </summary>
        void InitCellNote(SheetView sheet, int row, int column, string note)
        {
            rectZoom = RectangleF.Empty;
            this.sv = sheet;
            this.col = column;
            if (sv != null && !sv.isUpdateNeeded &&
                sv.DataModel is FarPoint.Win.Spread.Model.IMapper)
            {
                FarPoint.Win.Spread.Model.IMapper mp = (FarPoint.Win.Spread.Model.IMapper)sv.DataModel;
                this.row = mp.GetIndex(row);
            }
            else
            {
                this.row = row;
            }
            this.isClonedObject = false;
            this.propertiesLoadedFirstTime = false;
            this.Text = note;
            if (sheet != null)
            {
                SizeF preferred = GetPreferredSize();
                // A note on the last view column opens to the left of its anchor, with x -50; a
                // note on any other column gets x 10.
                if (sheet.GetViewColumnFromModelColumn(column) == sheet.ColumnCount - 1)
                {
                    x = -50;
                }
                else
                {
                    x = 10;
                }
                y = 10;
                w = Math.Max(preferred.Width, DEFAULT_WIDTH);
                h = Math.Max(preferred.Height, DEFAULT_HEIGHT);
                // Copies the new geometry into rectZoom so that a later Scale has values to
                // multiply.
                UpdateZoomRect();
            }
        }
        #endregion

        #region Serializable support
        /// <summary>
        /// Deserialization ctor; leaves some fields ueninitialized and relies on
        /// the get properties to set them as needed.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public CellNote(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the entries that GetObjectData writes. Those values are unzoomed, so they go
            // into both rectZoom and x, y, w, h before any scaling.
            this.offsetRow = info.GetInt32("offsetRow");
            this.offsetCol = info.GetInt32("offsetCol");
            this.row = info.GetInt32("row");
            this.col = info.GetInt32("col");
            rectZoom.X = info.GetInt32("x");
            rectZoom.Y = info.GetInt32("y");
            rectZoom.Width = info.GetInt32("w");
            rectZoom.Height = info.GetInt32("h");
            x = rectZoom.X;
            y = rectZoom.Y;
            w = rectZoom.Width;
            h = rectZoom.Height;
            // GetInt32 and GetValue throw SerializationException for a missing name, so streams
            // without these entries keep the defaults. The first missing entry also skips every
            // entry after it in this block.
            try
            {
                MarginLeft = info.GetInt32("MarginLeft");
                MarginTop = info.GetInt32("MarginTop");
                MarginRight = info.GetInt32("MarginRight");
                MarginBottom = info.GetInt32("MarginBottom");
                this.notePosition = (NoteIndicatorPosition)info.GetValue("NoteIndicatorPosition", typeof(NoteIndicatorPosition));
            }
            catch (SerializationException)
            {
            }

            // Applies only when sv is already set at this point, and multiplies the unzoomed
            // rectZoom by the sheet's scale.
            if (sv != null)
            {
                Scale(sv.ScaleDimensionX);
            }
            isInializing = false;
        }

        /// <summary>
        /// Writes, under the names the deserialization constructor reads: the row field as stored,
        /// the column, the rectangle divided back to unzoomed units, the margins and the indicator
        /// position.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("offsetRow", this.offsetRow);
            info.AddValue("offsetCol", this.offsetCol);
            info.AddValue("row", this.row);
            info.AddValue("col", this.col);
            RectangleF rect = rectZoom;
            // Example: a rectZoom width of 150 at zoomFactor 1.5 is written as 100, which the
            // deserialization constructor then rescales for the current sheet.
            if (zoomFactor != 1f)
            {
                rect = new RectangleF(rectZoom.X / zoomFactor, rectZoom.Y / zoomFactor, rectZoom.Width / zoomFactor, rectZoom.Height / zoomFactor);
            }
            info.AddValue("x", rect.X);
            info.AddValue("y", rect.Y);
            info.AddValue("w", rect.Width);
            info.AddValue("h", rect.Height);
            info.AddValue("MarginLeft", this.MarginLeft);
            info.AddValue("MarginTop", this.MarginTop);
            info.AddValue("MarginRight", this.MarginRight);
            info.AddValue("MarginBottom", this.MarginBottom);
            info.AddValue("NoteIndicatorPosition", this.notePosition);
        }
        #endregion
        #region Accessor Properties
        #region Sheet
        /// <summary>
        /// Gets or sets the view for this CellNote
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
                // Runs only when the sheet actually changes. Attaching picks up the sheet's
                // NotesContainer, takes visibility from the cell's note style unless in preview,
                // and rescales when the sheet's ScaleDimensionX differs from zoomFactor. Detaching
                // clears container.
                if (sv != value)
                {
                    sv = value;
                    if (sv != null)
                    {
                        container = sv.NotesContainer;
                        if (!PreviewMode)
                        {
                            // Only the StickyNote style makes the note visible. The model row and
                            // column are converted to view indices for the lookup.
                            Visible = sv.GetNoteStyle(sv.GetViewRowFromModelRow(Row), sv.GetViewColumnFromModelColumn(col)) == NoteStyle.StickyNote;
                        }
                        // Example: with base.ZoomFactor 2 and a new sheet scale of 1.5, Scale(0.5)
                        // first brings rectZoom back to unzoomed values, then Scale(1.5) applies
                        // the new factor, so 2 and 1.5 are not compounded.
                        if (sv.ScaleDimensionX != zoomFactor)
                        {
                            if (base.ZoomFactor != 1f)
                            {
                                float scale = 1f / base.ZoomFactor; //reset zoom factor to 1 before scale again to new zoomfactor(not scale new ratio from old ratio)
                                Scale(scale);
                                UpdateZoomRect();
                            }

                            zoomFactor = sv.ScaleDimensionX;
                            Scale(sv.ScaleDimensionX);
                            UpdateZoomRect();
                        }
                    }
                    else
                    {
                        container = null;
                    }
                }
            }
        }
        #endregion
        #region NoteIndicatorPosition
        /// <summary>
        /// Gets or sets the Indicator's position of note.
        /// </summary>
        internal NoteIndicatorPosition NoteIndicatorPosition
        {
            // The setter raises Changed, which the OnChanged override wraps into
            // ObjectChangedEventArgs, then PropertyChanged; both are skipped during
            // initialization. Changing the position does not move or resize the note.
            get
            {
                return this.notePosition;
            }
            set
            {
                if (notePosition != value)
                {
                    notePosition = value;
                    OnChanged(this, EventArgs.Empty);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("NoteIndicatorPosition"));
                }
            }
        }
        #endregion

        #region Row and Column
        /// <summary>
        /// Gets or sets the Data Row for the CellNote.
        /// </summary>
        [Browsable(false)]
        public int Row
        {
            // Maps the stored index back with GetModelIndexFromTargetIndex when the sheet needs no
            // update and its DataModel is an IMapper; otherwise it returns the field as stored.
            get
            {
                if (sv != null && !sv.isUpdateNeeded &&
                    sv.DataModel is FarPoint.Win.Spread.Model.IMapper)
                {

                    FarPoint.Win.Spread.Model.IMapper mp = (FarPoint.Win.Spread.Model.IMapper)sv.DataModel;
                    return mp.GetModelIndexFromTargetIndex(row);
                }
                return this.row;
            }
            set
            {
                // Stores mp.GetIndex of the value under the same conditions in which the getter
                // maps back, so either both sides use the mapper or neither does.
                if (sv != null && !sv.isUpdateNeeded &&
                    sv.DataModel is FarPoint.Win.Spread.Model.IMapper)
                {
                    FarPoint.Win.Spread.Model.IMapper mp = (FarPoint.Win.Spread.Model.IMapper)sv.DataModel;
                    this.row = mp.GetIndex(value);
                }
                else
                {
                    this.row = value;
                }
                // Moving the note to another row reloads its text from the sheet's note at the new
                // position.
                Text = Comment;
            }
        }

        /// <summary>
        /// Gets or sets the Data Column for the CellNote.
        /// </summary>
        [Browsable(false)]
        public int Column
        {
            // Columns use no mapper. The setter stores the value directly and reloads Text from
            // the new cell's note.
            get
            {
                return this.col;
            }
            set
            {
                this.col = value;
                Text = Comment;
            }
        }
        #endregion
        #endregion

        #region GetViewRow,GetViewColumn
        /// <summary>
        /// Converts a model row to a view row through the sheet; without a sheet the index is
        /// returned unchanged.
        /// </summary>
        int GetViewRow(int row)
        {
            if (Sheet != null)
            {
                return Sheet.GetViewRowFromModelRow(row);
            }
            return row;
        }

        int GetViewColumn(int column)
        {
            if (Sheet != null)
            {
                return Sheet.GetViewColumnFromModelColumn(column);
            }
            return column;
        }
        #endregion
        #region Drawing Properties Disabled

        /// <summary>
        /// Rotation is disabled for cell notes. CanRotate always reads false and RotationAngle
        /// always reads 0, both setters ignore their values, and CanRotate is never serialized.
        /// </summary>
        public override bool ShouldSerializeCanRotate()
        {
            return false;
        }


        /// <summary>
        /// Sets or gets if this HotSpot can be rotated by the user at design time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override bool CanRotate
        {
            get
            {
                return false;
            }
            set
            { // disable
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override float RotationAngle
        {
            get
            {
                return 0;
            }
            set
            { // disable
            }
        }
        #endregion

        #region Visible
        /// <summary>
        /// Gets or sets whether this CellNote is visible or not.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool Visible
        {
            // Hides the note when its row or column is hidden, or when its cell lies inside a span
            // anchored at another cell. These checks run only when both view indices fall inside
            // the sheet; otherwise the base flag decides. Example: a span anchored at view (2, 3)
            // that covers (2, 4) hides a note on (2, 4).
            get
            {
                int viewRow = GetViewRow(Row);
                int viewCol = GetViewColumn(col);
                SheetView sheet = Sheet;
                if (sheet != null && viewRow >= 0 && viewRow < sheet.RowCount && viewCol >= 0 && viewCol < sheet.ColumnCount)
                {
                    // GetRowVisibleInternal receives both the view row and the model row; the
                    // column check uses the model column.
                    if (!sheet.GetRowVisibleInternal(viewRow, Row) || !sheet.IsColumnVisibleModel(col))
                    {
                        return false;
                    }
                    CellRange span = sheet.GetSpanCell(viewRow, viewCol);
                    if (span != null)
                    {
                        if (span.Row != viewRow || span.Column != viewCol)
                        {
                            return false;
                        }
                    }
                }
                return base.Visible;
            }
            set
            {
                // Only the base flag is written, so the getter can still report false for hidden
                // or covered cells.
                base.Visible = value;
            }
        }
        #endregion
        #region Update
        /// <summary>
        /// Update the spreadsheet's area where the Note is displayed.
        /// </summary>
        public override void Update()
        {
            // Non-forced update, which skips the repaint when the note's cells lie outside every
            // tested viewport.
            Update(false);
        }

        /// <summary>
        /// Update the spreadsheet's area where the Note is displayed.
        /// </summary>
        internal void Update(bool forceUpdate)
        {
            // Invalidates the cells the note covers in the root view, plus the gray region when
            // the note reaches into it. It runs only when Redraw is on, the note has a parent and
            // a sheet, and the sheet is not busy. forceUpdate skips the viewport visibility test.
            if (Redraw && Parent != null && Sheet != null && !Sheet.isBusy)
            {
                RalraNo ralraNo = Parent as RalraNo;
                SpreadView rootView = ralraNo != null ? ralraNo.GetRootWorkbook() : null;
                // The view repainted is the one under the current mouse position. When no view is
                // found there, the whole parent is invalidated instead.
                rootView = rootView.FindViewAtPoint(Control.MousePosition.X, Control.MousePosition.Y);
                if (rootView != null)
                {
                    // Nothing is invalidated while the control reports touch focus or
                    // IsInitialized2.
                    if (!ralraNo.hasTouchFocus && !ralraNo.IsInitialized2)
                    {

                        CellRange cellRange = GetCellRange(null, false, false);
                        SpreadNotesContainer container = Sheet.NotesContainer;
                        if (container != null)
                        {

                            if (!forceUpdate)
                            {
                                // Tests viewport indices -1 and 0. firstC starts at -1 when there
                                // are frozen leading rows, and firstR does the same for frozen
                                // leading columns. lastR drops to -1 when there is neither a row
                                // viewport nor a trailing frozen row, and lastC likewise for
                                // columns. So at most four viewports are checked.
                                int lastR = (rootView.GetRowViewportCount() + Sheet.FrozenTrailingRowCount) == 0 ? -1 : 0;
                                int lastC = (rootView.GetColumnViewportCount() + Sheet.FrozenTrailingColumnCount) == 0 ? -1 : 0;
                                int firstC = (Sheet.FrozenRowCount == 0) ? 0 : -1;
                                int firstR = (Sheet.FrozenColumnCount == 0) ? 0 : -1;

                                bool isInvalidatedArea = true;
                                for (int r = firstC; r <= lastR; r++)
                                {
                                    for (int c = firstR; c <= lastC; c++)
                                    {
                                        int startRowIndex = rootView.GetViewportTopRow(r);
                                        int endRowIndex = rootView.GetViewportBottomRow(r);
                                        int startColumnIndex = rootView.GetViewportLeftColumn(c);
                                        int endColumnIndex = rootView.GetViewportRightColumn(c);

                                        // Viewport bounds are inclusive, so top row 5 and bottom
                                        // row 24 give a RowCount of 20.
                                        CellRange range = new CellRange(startRowIndex, 
                                            startColumnIndex, endRowIndex - startRowIndex + 1, endColumnIndex - startColumnIndex + 1);

                                        if (range.Intersects(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount))
                                        {
                                            isInvalidatedArea = false;
                                            break;
                                        }
                                    }

                                    if (!isInvalidatedArea)
                                        break;
                                }

                                // The note intersects none of the tested viewports, so nothing
                                // visible has changed.
                                if (isInvalidatedArea)
                                    return;
                            }

                            // The range is widened by ExtendCellRangeToInvalidate so that the
                            // cells just outside the note's range are repainted as well.
                            CellRange invalidatedCells = ExtendCellRangeToInvalidate(CellRange);
                            rootView.InvalidateCells(invalidatedCells.Row, invalidatedCells.Column,
                                                   invalidatedCells.RowCount, invalidatedCells.ColumnCount);
                            //Invalidate the gray region.
                            Region invalidRegion = rootView.GrayRegion != null ? rootView.GrayRegion.Clone() : null;

                            // The gray region is cloned so that Intersect leaves the view's own
                            // region untouched. The test area is the note's original bounds,
                            // shifted by the container offset (negated for right-to-left) and
                            // widened to twice its size plus 6 pixels.
                            if (invalidRegion != null)
                            {
                                RectangleF rf = new RectangleF(OriginalBounds.X + (IsLeftToRight ? container.XOffset : -1 * container.XOffset), OriginalBounds.Y + container.YOffset,
                                    OriginalBounds.Width * 2 + 6, OriginalBounds.Height * 2 + 6);
                                invalidRegion.Intersect(rf);
                                Graphics graphics = Parent.CreateGraphics();
                                // A non-empty intersection invalidates the gray region and sets
                                // isInGrayRegion. When the note has just left the region, one more
                                // invalidation erases the previous drawing and clears the flag.
                                if (invalidRegion.GetBounds(graphics) != RectangleF.Empty)
                                {
                                    ralraNo.Invalidate(rootView.GrayRegion);
                                    isInGrayRegion = true;
                                }
                                else if (isInGrayRegion)
                                {
                                    ralraNo.Invalidate(rootView.GrayRegion);
                                    isInGrayRegion = false;
                                }
                                // The Graphics created from the parent serves only GetBounds and
                                // is disposed here.
                                graphics.Dispose();
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // Reached when no view lies under the mouse.
                    Parent.Invalidate();
                }
            }
        }
        #endregion
        #region Paint background and foreground
        /// <summary>
        /// Records whether the last Update found the note overlapping the gray region, so that
        /// leaving the region triggers one more repaint there.
        /// </summary>
        private bool isInGrayRegion = false;

        /// <summary>
        /// Narrows the clip to its intersection with r so the base gradient cannot paint outside
        /// the note, then restores the saved clip.
        /// </summary>
        protected override void FillBackgroundWithGradient(Graphics g, Rectangle r)
        {
            Region originalRegion = g.Clip;
            g.SetClip(r, System.Drawing.Drawing2D.CombineMode.Intersect);
            base.FillBackgroundWithGradient(g, r);
            if (originalRegion != null)
            {
                g.SetClip(originalRegion, System.Drawing.Drawing2D.CombineMode.Replace);
            }
        }

        /// <summary>
        /// Draws nothing for a hidden note, when Redraw is off, or for an empty rectangle. An
        /// unrotated note paints shadow, fill, image and border in that order, each over the
        /// previous one; the special background is painted in either case.
        /// </summary>
        public override void OnPaintBackground(System.Drawing.Graphics g, System.Drawing.Rectangle rectInput)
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
        /// Screen path only. PDF output goes through Print, which calls PaintCellNote with ToPDF
        /// set.
        /// </summary>
        public override void OnPaint(System.Drawing.Graphics g, System.Drawing.Rectangle rectInput)
        {
            PaintCellNote(g, rectInput, false);
        }
        #endregion
        /// <summary>
        /// Steps back from row while the row has zero height, stopping at row 0 or when row is
        /// outside the sheet. Example: rows 8 and 9 are hidden and row 7 is shown, so 9 gives 7. If
        /// every row down to 0 is hidden, the result is 0 anyway.
        /// </summary>
        private int GetPreviousVisibleRow(int row)
        {
            int previousRow = row;
            if (sv != null)
            {
                for (; (previousRow > 0) && (previousRow < sv.RowCount) && (sv.GetRowHeight(previousRow) == 0); previousRow--)
                {
                }
            }
            return previousRow;
        }

        /// <summary>
        /// Same walk as GetPreviousVisibleRow, over column widths. AnchorPoint uses it to find the
        /// last shown scrollable column.
        /// </summary>
        private int GetPreviousVisibleColumn(int column)
        {
            int previousColumn = column;
            if (sv != null)
            {
                for (; (previousColumn > 0) && (previousColumn < sv.ColumnCount) && (sv.GetColumnWidth(previousColumn) == 0); previousColumn--)
                {
                }
            }
            return previousColumn;
        }

        #region Location
        /// <summary>
        /// Gets the interior point of the cell that owns this note
        /// from which to start drawing the note.
        /// </summary>
        internal Point CachedAnchorPoint
        {
            // When nothing is cached yet, falls back to computing AnchorPoint, which also
            // refreshes the cache.
            get
            {
                if (!cachedAnchorPoint.IsEmpty)
                {
                    return cachedAnchorPoint;
                }
                return this.AnchorPoint;
            }
        }
        #endregion
        #region Clone
        /// <summary>
        /// Creates a copy of this CellNote
        /// </summary>
        /// <returns>A copy of this CellNote</returns>
        public override object Clone()
        {
            // useCaching stays set while the copy constructor runs, so any Rectangle read during
            // the copy uses the cached anchor instead of walking the sheet.
            useCaching = true;
            CellNote dup = new CellNote(this);
            // The stored row field is passed through the Row setter, which applies that setter's
            // mapper rule and reloads Text; col and notePosition are copied directly.
            dup.Row = this.row;
            dup.col = this.col;
            useCaching = false;
            dup.notePosition = this.notePosition;
            return dup;
        }

        #endregion
        #region AnchorPoint
        /// <summary>
        /// gets or sets an interior point of the cell that owns this note
        /// from which to start drawing the note.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Point AnchorPoint
        {
            // Computes the anchor in pixels relative to the notes container. Column widths from
            // the container's LeftColumn through the note's column give the cell's right edge, and
            // row heights from TopRow up to the note's row give its top edge, so the default
            // anchor is the cell's top-right corner. Every size is zoomed and rounded up, and the
            // result is cached. Example: LeftColumn 2, note column 4 and widths 60, 80, 100 give x
            // 240; TopRow 0, note row 3 and heights of 20 give y 60.
            get
            {
                if (cameraDrawing)
                    return anchorPointInCamera;
                // Records the container's first visible column and row as offsetCol and offsetRow;
                // OriginalRectangle and serialization reuse these values.
                if (this.container != null)
                {
                    offsetCol = this.container.LeftColumn;
                    offsetRow = this.container.TopRow;
                }

                int x = 0;
                int y = 0;
                int viewRow = GetViewRow(Row);
                int viewColumn = GetViewColumn(Column);
                if (sv != null && viewRow >= 0 && viewColumn >= 0)
                {
                    // k is 2 when formulas are displayed, and it multiplies column widths only.
                    int k = sv.AsWorksheet().View.DisplayFormulas ? 2 : 1;                    
                    SpreadView spreadView = null;
                    // Picks the SpreadView owned by the sheet's RalraNo. When none is found, every
                    // frozen-trailing branch below is skipped.
                    foreach (SpreadView view in sv.SpreadViews)
                    {
                        if (view.Owner == this.Sheet.RalraNo)
                        {
                            spreadView = view;
                            break;
                        }
                    }
                    // A nonzero _tempZoomFactor, set by the temporary-zoom methods, overrides the
                    // sheet's scale.
                    float zoomFactor = _tempZoomFactor != 0 ? _tempZoomFactor : sv.ScaleDimensionX;

                    // Branch for a note in a trailing frozen column drawn by pane
                    // GetColumnViewportCount() - 1. The loop adds scrollable column widths
                    // backwards from the last column before the trailing block until the total
                    // exceeds the viewport width.
                    if (!IgnoreFrozenColumns && spreadView != null && sv.FrozenTrailingColumnCount > 0 &&
                        viewColumn >= (sv.ColumnCount - sv.FrozenTrailingColumnCount) &&
                        this.container != null && (this.container.ColumnPane == (spreadView.GetColumnViewportCount() - 1)))
                    {
                        int viewportWidth = spreadView.GetViewportWidth(spreadView.GetColumnViewportCount() - 1, true);
                        int width = 0;
                        int c = 0;
                        for (c = sv.ColumnCount - sv.FrozenTrailingColumnCount - 1; c >= sv.FrozenColumnCount; c--)
                        {
                            width += DoubleMath.CeilToInt(sv.GetColumnWidth(c) * k * zoomFactor);
                            if (width > viewportWidth)
                            {
                                break;
                            }
                        }
                        // Example: a 300-pixel viewport with 100-pixel scrollable columns; the
                        // sums reach 400 and break. With ScrollBarMaxAlign the overflowing column
                        // is removed, leaving 300. Without it, width becomes the last shown
                        // column's 100, and StickFrozenColumnsToEdge then adds 300 - 100 = 200 to
                        // x.
                        if ((c >= sv.FrozenColumnCount) && (width > viewportWidth))
                        {
                            if (!spreadView.Owner.ScrollBarMaxAlign)
                            {
                                int previousVisibleColumn = GetPreviousVisibleColumn(sv.ColumnCount - sv.FrozenTrailingColumnCount - 1);
                                if (previousVisibleColumn < sv.FrozenColumnCount)
                                {
                                    width = 0;
                                }
                                else
                                {
                                    width = DoubleMath.CeilToInt(sv.GetColumnWidth(previousVisibleColumn) * k * zoomFactor);
                                }
                            }
                            else
                            {
                                width -= DoubleMath.CeilToInt(sv.GetColumnWidth(c) * k * zoomFactor);
                            }
                        }
                        else if (!spreadView.Owner.ScrollBarMaxAlign)
                        {
                            int lastVisibleColumn = GetPreviousVisibleColumn(sv.ColumnCount - sv.FrozenTrailingColumnCount - 1);
                            if (lastVisibleColumn < sv.FrozenColumnCount)
                            {
                                width = 0;
                            }
                            else
                            {
                                width = DoubleMath.CeilToInt(sv.GetColumnWidth(lastVisibleColumn) * k * zoomFactor);
                            }
                        }
                        if ((viewportWidth > width) && sv.StickFrozenColumnsToEdge())
                        {
                            x += viewportWidth - width;
                        }
                        // Then applies the usual sum from offsetCol through the note's column, or
                        // the subtraction when the note's column lies left of offsetCol.
                        if (offsetCol <= viewColumn)
                        {
                            for (c = offsetCol; c <= viewColumn; c++)
                            {
                                x += DoubleMath.CeilToInt(sv.GetColumnWidth(c) * k * zoomFactor);
                            }
                        }
                        else
                        {
                            for (c = offsetCol - 1; c > viewColumn; c--)
                            {
                                x -= DoubleMath.CeilToInt(sv.GetColumnWidth(c) * k * zoomFactor);
                            }
                        }
                    }
                    else if (!IgnoreFrozenColumns && spreadView != null && sv.FrozenTrailingColumnCount > 0 &&
                        viewColumn < (sv.ColumnCount - sv.FrozenTrailingColumnCount) && this.container != null && this.container.ColumnPane == spreadView.GetColumnViewportCount())
                    {
                        // Branch for a scrollable column drawn by pane GetColumnViewportCount().
                        // After the usual sum, x is pulled left by the part of the last viewport
                        // that the trailing scrollable columns do not fill. Example: a 300-pixel
                        // viewport filled by three 100-pixel columns subtracts 0. Without
                        // ScrollBarMaxAlign, totalWidth is the last shown column's 100, so 200 is
                        // subtracted.
                        if (offsetCol <= viewColumn)
                        {
                            for (int i = offsetCol; i <= viewColumn; i++)
                            {
                                x += DoubleMath.CeilToInt(sv.GetColumnWidth(i) * k * zoomFactor);
                            }
                        }
                        else
                        {
                            for (int i = offsetCol - 1; i > viewColumn; i--)
                            {
                                x -= DoubleMath.CeilToInt(sv.GetColumnWidth(i) * k * zoomFactor);
                            }
                        }
                        int viewportWidth = spreadView.GetViewportWidth(spreadView.GetColumnViewportCount() - 1, true);
                        int totalWidth = 0;
                        int itemWidth = 0;
                        for (int i = sv.ColumnCount - sv.FrozenTrailingColumnCount - 1; i >= sv.FrozenColumnCount; i--)
                        {
                            itemWidth += DoubleMath.CeilToInt(sv.GetColumnWidth(i) * k * zoomFactor);
                            if (itemWidth > viewportWidth)
                            {
                                break;
                            }
                            totalWidth = itemWidth;
                        }
                        if (!spreadView.Owner.ScrollBarMaxAlign)
                        {
                            int previousVisibleColumn = GetPreviousVisibleColumn(sv.ColumnCount - sv.FrozenTrailingColumnCount - 1);
                            if (previousVisibleColumn < sv.FrozenColumnCount)
                            {
                                totalWidth = 0;
                            }
                            else
                            {
                                totalWidth = DoubleMath.CeilToInt(sv.GetColumnWidth(previousVisibleColumn) * k * zoomFactor);
                            }
                        }
                        x -= Math.Max(0, viewportWidth - totalWidth);
                    }
                    else if (!IgnoreFrozenColumns && spreadView != null && sv.FrozenTrailingColumnCount > 0 && viewColumn >= (sv.ColumnCount - sv.FrozenTrailingColumnCount) &&
                        this.container != null)
                    {
                        // Branch for a trailing frozen column drawn by another pane. x is the
                        // combined width of the viewports from the container's pane to the last
                        // one, plus the widths from the first column of viewport
                        // GetColumnViewportCount() through the note's column; itemHeight holds
                        // those widths.
                        int i = 0;
                        int viewportWidth = 0;
                        for (i = container.ColumnPane; i < spreadView.GetColumnViewportCount(); i++)
                        {
                            viewportWidth += spreadView.GetViewportWidth(i, true);
                        }
                        int itemHeight = 0;

                        for (i = spreadView.GetViewportLeftColumn(spreadView.GetColumnViewportCount()); i <= viewColumn; i++)
                        {
                            itemHeight += DoubleMath.CeilToInt(sv.GetColumnWidth(i) * k * zoomFactor);
                        }
                        x += (viewportWidth + itemHeight);
                    }
                    else if (offsetCol <= viewColumn)
                    {
                        // Common case: the cell is at or right of the container's first column, so
                        // x is its right edge measured from that column's left edge.
                        for (int i = offsetCol; i <= viewColumn; i++)
                        {
                            x += DoubleMath.CeilToInt(sv.GetColumnWidth(i) * k * zoomFactor);
                        }
                    }
                    else
                    {
                        // The cell lies left of the container's first column, so subtracting the
                        // columns in between gives a negative x. Example: offsetCol 5, note column
                        // 3 and a 50-pixel column 4 give x -50, the right edge of column 3.
                        for (int i = offsetCol - 1; i > viewColumn; i--)
                        {
                            x -= DoubleMath.CeilToInt(sv.GetColumnWidth(i) * k * zoomFactor);
                        }
                    }

                    // row height
                    if (!IgnoreFrozenColumns && spreadView != null && sv.FrozenTrailingRowCount > 0 && viewRow >= (sv.RowCount - sv.FrozenTrailingRowCount) &&
                        this.container != null && (this.container.RowPane == (spreadView.GetRowViewportCount() - 1)))
                    {
                        // Rows mirror the column branches, but the sums stop before the note's
                        // row, so y is the cell's top edge. k is not applied to rows.
                        int viewportHeight = spreadView.GetViewportHeight(spreadView.GetRowViewportCount() - 1, true);
                        int height = 0;
                        int r = 0;
                        for (r = sv.RowCount - sv.FrozenTrailingRowCount - 1; r >= sv.FrozenRowCount; r--)
                        {
                            height += DoubleMath.CeilToInt(GetRowHeight(r) * zoomFactor);
                            if (height > viewportHeight)
                            {
                                break;
                            }
                        }
                        if ((r >= sv.FrozenRowCount) && (height > viewportHeight))
                        {
                            if (!spreadView.Owner.ScrollBarMaxAlign)
                            {
                                int previousVisibleRow = GetPreviousVisibleRow(sv.RowCount - sv.FrozenTrailingRowCount - 1);
                                if (previousVisibleRow < sv.FrozenRowCount)
                                {
                                    height = 0;
                                }
                                else
                                {
                                    height = DoubleMath.CeilToInt(GetRowHeight(previousVisibleRow) * zoomFactor);
                                }
                            }
                            else
                            {
                                height -= DoubleMath.CeilToInt(GetRowHeight(r) * zoomFactor);
                            }
                        }
                        else if (!spreadView.Owner.ScrollBarMaxAlign)
                        {
                            int lastVisibleRow = GetPreviousVisibleRow(sv.RowCount - sv.FrozenTrailingRowCount - 1);
                            if (lastVisibleRow < sv.FrozenRowCount)
                            {
                                height = 0;
                            }
                            else
                            {
                                height = DoubleMath.CeilToInt(GetRowHeight(lastVisibleRow) * zoomFactor);
                            }
                        }
                        if ((viewportHeight > height) && sv.StickFrozenRowsToEdge())
                        {
                            y += viewportHeight - height;
                        }
                        // Adds rows from offsetRow up to, but not including, the note's row.
                        if (offsetRow < viewRow)
                        {
                            for (r = offsetRow; r < viewRow; r++)
                            {
                                y += DoubleMath.CeilToInt(GetRowHeight(r) * zoomFactor);
                            }
                        }
                        else
                        {
                            for (r = offsetRow - 1; r >= viewRow; r--)
                            {
                                y -= DoubleMath.CeilToInt(GetRowHeight(r) * zoomFactor);
                            }
                        }
                    }
                    else if (!IgnoreFrozenColumns && spreadView != null && sv.FrozenTrailingRowCount > 0 && viewRow < (sv.RowCount - sv.FrozenTrailingRowCount) &&
                        this.container != null && this.container.RowPane == spreadView.GetRowViewportCount())
                    {
                        // Branch for a scrollable row drawn by pane GetRowViewportCount(). After
                        // the usual sum, y is pulled up by the unfilled part of the last row
                        // viewport. rowHeight sums rows from that viewport's top row until it
                        // reaches the viewport height; without ScrollBarMaxAlign it becomes the
                        // last shown scrollable row's height instead.
                        int j = 0;
                        if (offsetRow < viewRow)
                        {
                            for (j = offsetRow; j < viewRow; j++)
                            {
                                y += DoubleMath.CeilToInt(GetRowHeight(j) * zoomFactor);
                            }
                        }
                        else
                        {
                            for (j = offsetRow - 1; j >= viewRow; j--)
                            {
                                y -= DoubleMath.CeilToInt(GetRowHeight(j) * zoomFactor);
                            }
                        }
                        int viewportHeight = spreadView.GetViewportHeight(spreadView.GetRowViewportCount() - 1, true);
                        int rowHeight = 0;
                        for (j = spreadView.GetViewportTopRow(spreadView.GetRowViewportCount() - 1); j < (sv.RowCount - sv.FrozenTrailingRowCount); j++)
                        {
                            rowHeight += DoubleMath.CeilToInt(GetRowHeight(j) * zoomFactor);
                            if (rowHeight >= viewportHeight)
                            {
                                break;
                            }
                        }
                        if (!spreadView.Owner.ScrollBarMaxAlign)
                        {
                            int previousVisibleRow = GetPreviousVisibleRow(sv.RowCount - sv.FrozenTrailingRowCount - 1);
                            if (previousVisibleRow < sv.FrozenRowCount)
                            {
                                rowHeight = 0;
                            }
                            else
                            {
                                rowHeight = DoubleMath.CeilToInt(GetRowHeight(previousVisibleRow) * zoomFactor);
                            }
                        }
                        y -= Math.Max(0, viewportHeight - rowHeight);
                    }
                    else if (!IgnoreFrozenColumns && spreadView != null && sv.FrozenTrailingRowCount > 0 && viewRow >= (sv.RowCount - sv.FrozenTrailingRowCount) &&
                        this.container != null)
                    {
                        // Branch for a trailing frozen row drawn by another pane. y is the sum of
                        // viewport heights from the container's pane onward, plus the rows from
                        // the first row of viewport GetRowViewportCount() up to the note's row.
                        int i = 0;
                        int viewportHeight = 0;
                        for (i = container.RowPane; i < spreadView.GetRowViewportCount(); i++)
                        {
                            viewportHeight += spreadView.GetViewportHeight(i, true);
                        }
                        int rowHeight = 0;
                        for (i = spreadView.GetViewportTopRow(spreadView.GetRowViewportCount()); i < viewRow; i++)
                        {
                            rowHeight += DoubleMath.CeilToInt(GetRowHeight(i) * zoomFactor);
                        }
                        y += (viewportHeight + rowHeight);
                    }
                    else if (offsetRow < viewRow)
                    {
                        // Common case: y is the top edge of the note's row, measured from the
                        // container's top row.
                        for (int j = offsetRow; j < viewRow; j++)
                        {
                            y += DoubleMath.CeilToInt(GetRowHeight(j) * zoomFactor);
                        }
                    }
                    else
                    {
                        // The note's row lies above TopRow, so rows from the note's row through
                        // TopRow - 1 are subtracted. Example: TopRow 5, note row 3 and heights of
                        // 20 give y -40.
                        for (int j = offsetRow - 1; j >= viewRow; j--)
                        {
                            y -= DoubleMath.CeilToInt(GetRowHeight(j) * zoomFactor);
                        }
                    }

                    // Only without split layouts: when the note's cell anchors a span, x moves to
                    // the span's right edge, after the span is clipped to the sheet. Example: a
                    // three-column span with widths 50, 60 and 70 adds 130.
                    if (sv.columnLayout.SplitCount == 0 && sv.rowLayout.SplitCount == 0)
                    {
                        CellRange span = sv.GetSpanCell(viewRow, viewColumn);
                        if (span != null &&
                            span.Row == viewRow && span.Column == viewColumn)
                        {
                            if ((viewColumn + span.ColumnCount) > sv.ColumnCount)
                                span.ColumnCount = sv.ColumnCount - viewColumn;

                            if ((viewRow + span.RowCount) > sv.RowCount)
                                span.RowCount = sv.RowCount - viewRow;

                            for (int i = 0; i < (span.ColumnCount - 1); i++)
                            {
                                x += DoubleMath.CeilToInt(sv.GetColumnWidth(viewColumn + i + 1) * k * zoomFactor); //pull up first last column in x .
                            }

                            // A span that starts in the scrollable columns and runs into the
                            // trailing frozen block, with frozen leading columns present, is
                            // pushed right by the unfilled part of the last viewport. That part is
                            // computed as in the scrollable-column branch.
                            if (!IgnoreFrozenColumns && spreadView != null && (sv.FrozenColumnCount > 0 &&
                                (viewColumn < (sv.ColumnCount - sv.FrozenTrailingColumnCount))
                                && ((viewColumn + span.ColumnCount) > (sv.ColumnCount - sv.FrozenTrailingColumnCount))))
                            {
                                int viewportWidth = spreadView.GetViewportWidth(spreadView.GetColumnViewportCount() - 1, true);
                                int totalWidth = 0;
                                int itemWidth = 0;
                                for (int i = sv.ColumnCount - sv.FrozenTrailingColumnCount - 1; i >= sv.FrozenColumnCount; i--)
                                {
                                    itemWidth += DoubleMath.CeilToInt(sv.GetColumnWidth(i) * k * zoomFactor);
                                    if (itemWidth > viewportWidth)
                                    {
                                        break;
                                    }
                                    totalWidth = itemWidth;
                                }
                                if (!spreadView.Owner.ScrollBarMaxAlign)
                                {
                                    int previousVisibleColumn = GetPreviousVisibleColumn(sv.ColumnCount - sv.FrozenTrailingColumnCount - 1);
                                    if (previousVisibleColumn < sv.FrozenColumnCount)
                                    {
                                        totalWidth = 0;
                                    }
                                    else
                                    {
                                        totalWidth = DoubleMath.CeilToInt(sv.GetColumnWidth(previousVisibleColumn) * k * zoomFactor);
                                    }
                                }
                                x += Math.Max(0, viewportWidth - totalWidth);
                            }
                        }
                    }

                    // Right-to-left mirrors x inside the container pane's viewport width, or
                    // inside printRectWidth when that is not -1. Example: a width of 500 and x 240
                    // give 260.
                    if (!IsLeftToRight && container != null && spreadView != null)
                    {
                        int width;
                        if (container.printRectWidth == -1)
                        {
                            width = spreadView.GetViewportWidth(container.ColumnPane, true);
                        }
                        else
                        {
                            width = container.printRectWidth;
                        }
                        x = width - x;
                    }
                    // Moves the anchor from the cell's top-right corner to the corner set by the
                    // cell's indicator position.
                    int[] indicatorXoffSetAndYoffset = GetAnchorPointOffsetXY(viewRow, viewColumn);

                    x += indicatorXoffSetAndYoffset[0];
                    y += indicatorXoffSetAndYoffset[1];
                }

                // Cached for CachedAnchorPoint. With no sheet, or with a negative view index, the
                // anchor is (0, 0).
                cachedAnchorPoint = new Point(x, y);
                return cachedAnchorPoint;
            }
            // Ignored unless cameraDrawing is set, in which case the value becomes the anchor that
            // the getter returns.
            set
            {
                if (cameraDrawing)
                    anchorPointInCamera = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns {dx, dy}, which move the anchor from the cell's top-right corner, where
        /// AnchorPoint's sums end, to the indicator corner read from the cell's extend data
        /// (TopRight when there is none). For a span, width and height cover the whole span.
        /// Example: a 64-pixel column at zoom 1.25 is 80 wide, so TopLeft in left-to-right gives
        /// (-80, 0), and BottomRight on a 20-pixel row gives (0, 25).
        /// </summary>
        private int[] GetAnchorPointOffsetXY(int row, int column)
        {
            int[] pt = new int[2];
            if (sv == null)
                return pt;
            SpreadView spreadView = null;
            foreach (SpreadView view in sv.SpreadViews)
            {
                if (view.Owner == this.Sheet.RalraNo)
                {
                    spreadView = view;
                    break;
                }
            }
            int k = sv.AsWorksheet().View.DisplayFormulas ? 2 : 1;
            float zoomFactor = _tempZoomFactor != 0 ? _tempZoomFactor : sv.ScaleDimensionX;
            NoteIndicatorPosition indicatorPosition = FarPoint.Win.Spread.NoteIndicatorPosition.TopRight;
            CellStyleInfo activeCell = sv.GetCellExtendData(row, column);
            if (activeCell != null)
            {// when the cell has no style information, the default position is used.
                indicatorPosition = sv.GetCellExtendData(row, column).NoteIndicatorPosition; 
            }
            // isRightToLeft holds IsLeftToRight. When it is true, the left corners use -width,
            // which moves the anchor to the cell's left edge.
            bool isRightToLeft = IsLeftToRight;
            CellRange span = sv.GetSpanCell(row, column);           

            // The span is clipped to the sheet first, so a span reaching past the last row or
            // column counts only cells that exist.
            if (span != null)
            {
                if ((column + span.ColumnCount) > sv.ColumnCount)
                {
                    span.ColumnCount -= (column + span.ColumnCount) - sv.ColumnCount;
                }
                if ((row + span.RowCount) > sv.RowCount)
                {
                    span.RowCount -= (row + span.RowCount) - sv.RowCount;
                }
                int width = 0;
                int height = 0;
                // Only visible rows add height. ignoreChildViewWhenPrint is forced on during each
                // read so expanded child views are left out, then restored. When preview rows are
                // shown, the loop stops after the first visible row, so height is that row's
                // height minus the preview height.
                for (int r = span.Row; r < span.Row + span.RowCount; r++)
                {
                    if (sv.GetRowVisible(r))
                    {
                        bool oldIgnoreChildViewWhenPrint = ignoreChildViewWhenPrint;
                        
                        this.ignoreChildViewWhenPrint = true;
                        height += GetRowHeight(r);
                        this.ignoreChildViewWhenPrint = oldIgnoreChildViewWhenPrint;
                        if (sv.PreviewRowInfo.Visible)
                        {
                            height -= sv.PreviewRowInfo.Height;
                            break;//but the last row in the cellnote span will not affected.S,the note will going from bottonRight
                                  //of the last row not be concern with previewRow.so put "break" here to avoid adjustment on the "height"
                        }
                    }
                }

                // Visible columns add their width, doubled when formulas are displayed.
                for (int c = span.Column; c < span.Column + span.ColumnCount; c++)
                {
                    if (sv.GetColumnVisible(c))
                    {
                        width += sv.GetColumnWidth(c) * k;
                    }
                }

                // Zoom is applied once to the totals and rounded up, whereas AnchorPoint rounds
                // each column separately.
                width = DoubleMath.CeilToInt(width * zoomFactor);
                height = DoubleMath.CeilToInt(height * zoomFactor);
                switch (indicatorPosition)
                {
                    // TopRight needs no offset unless the span ends in the trailing frozen
                    // columns. In that case the container's ColumnPane is switched to
                    // GetColumnViewportCount() just long enough to read GetXShift, then restored.
                    case NoteIndicatorPosition.TopRight:
                        if ((span.Column + span.ColumnCount - 1) >= (sv.ColumnCount - sv.FrozenTrailingColumnCount) && spreadView != null)
                        {
                            int panel = this.container.ColumnPane;
                            this.container.ColumnPane = spreadView.GetColumnViewportCount();

                            if (isRightToLeft)
                                pt[0] = container.GetXShift(spreadView);
                            else
                                pt[0] = -container.GetXShift(spreadView);
                            this.container.ColumnPane = panel;
                        }
                        pt[1] = 0;
                        break;
                    // TopLeft moves to the left edge: minus the span width in left-to-right
                    // layout, plus it in right-to-left.
                    case NoteIndicatorPosition.TopLeft:
                        {
                            if (isRightToLeft)
                                pt[0] = -width;
                            else
                                pt[0] = width;
                            pt[1] = 0;
                            break;
                        }
                    // BottomLeft adds the span height downward. A span ending in the trailing
                    // frozen rows also adds GetRowShift, read with RowPane switched the same way.
                    case NoteIndicatorPosition.BottomLeft:
                        {
                            if (isRightToLeft)
                                pt[0] = -width;
                            else
                                pt[0] = width;
                            if ((span.Row + span.RowCount - 1) >= (sv.RowCount - sv.FrozenTrailingRowCount))
                            {                                                          
                                if (spreadView != null)
                                {
                                    int panel = this.container.RowPane;
                                    this.container.RowPane = spreadView.GetRowViewportCount();
                                    pt[1] = height + this.container.GetRowShift(spreadView);
                                    this.container.RowPane = panel;
                                }
                            }
                            else
                            {
                                pt[1] = height;
                            }
                            break;
                        }
                    // BottomRight keeps the right edge, shifted by GetXShift only for spans ending
                    // in the trailing frozen columns. It drops by the height, plus the row shift
                    // when the span ends in the trailing frozen rows.
                    case NoteIndicatorPosition.BottomRight:
                        {
                            if ((span.Column + span.ColumnCount - 1) >= (sv.ColumnCount - sv.FrozenTrailingColumnCount))
                            {
                                if (spreadView != null)
                                {
                                    int panel = this.container.ColumnPane;
                                    this.container.ColumnPane = spreadView.GetColumnViewportCount();
                                    if (isRightToLeft)
                                        pt[0] = container.GetXShift(spreadView);
                                    else
                                        pt[0] = -container.GetXShift(spreadView);
                                    this.container.ColumnPane = panel;
                                }
                            }
                            else
                            {
                                pt[0] = 0;
                            }
                            if ((span.Row + span.RowCount - 1) >= (sv.RowCount - sv.FrozenTrailingRowCount))
                            {
                                if (spreadView != null)
                                {
                                    int panel = this.container.RowPane;
                                    this.container.RowPane = spreadView.GetRowViewportCount();
                                    pt[1] = height + this.container.GetRowShift(spreadView);
                                    this.container.RowPane = panel;
                                }
                            }
                            else
                            {
                                pt[1] = height;
                            }
                            break;
                        }
                    // Any other position leaves the anchor where AnchorPoint put it.
                    default:
                        {
                            pt[0] = 0;
                            pt[1] = 0;
                            break;
                        }
                }
            }
            else
            {
                // Single cell: width and height come from that one column and row, each zoomed and
                // rounded up.
                int width = DoubleMath.CeilToInt(this.sv.GetColumnWidth(column) * k * zoomFactor);
                bool oldIgnoreChildViewWhenPrint = ignoreChildViewWhenPrint;
                int height = 0;
                // try/finally restores ignoreChildViewWhenPrint even if GetRowHeight throws.
                try 
                {
                    this.ignoreChildViewWhenPrint = true;
                    height = DoubleMath.CeilToInt(this.GetRowHeight(row) * zoomFactor);
                }
                finally
                {
                    this.ignoreChildViewWhenPrint = oldIgnoreChildViewWhenPrint;
                }
                // Subtracts the preview row height so that the bottom corners exclude the preview
                // area included by GetRowHeightWithPreview.
                if (this.sv.PreviewRowInfo.Visible)
                {
                    height -= DoubleMath.CeilToInt(this.sv.PreviewRowInfo.Height * zoomFactor);
                }
                // TopRight and unknown positions use (0, 0); unlike the span case, no frozen-pane
                // shift is applied here.
                switch(indicatorPosition)
                {
                    case NoteIndicatorPosition.TopLeft :
                        if (isRightToLeft)
                            pt[0] = -width;
                        else
                            pt[0] = width;
                        pt[1] = 0;
                        break;
                    case NoteIndicatorPosition.BottomLeft:
                        if (isRightToLeft)
                            pt[0] = -width;
                        else
                            pt[0] = width;
                        pt[1] = height;
                        break;
                    case NoteIndicatorPosition.BottomRight:
                        pt[0] = 0;
                        pt[1] = height;
                        break;
                    default:
                        pt[0] = 0;
                        pt[1] = 0;
                        break;
                }
            }

            return pt;
        }

        /// <summary>
        /// When true, GetRowHeight leaves out expanded child views. It is set through
        /// IgnoreChildViewWhenPrint and temporarily by GetAnchorPointOffsetXY.
        /// </summary>
        bool ignoreChildViewWhenPrint = false;
        /// <summary>
        /// When true, AnchorPoint skips every frozen-trailing branch, for rows as well as columns
        /// and including the span adjustment, and uses only the plain sums.
        /// </summary>
        bool ignoreFrozenColumns = false;
        /// <summary>
        /// Notes container taken from the sheet by the Sheet setter. It supplies LeftColumn,
        /// TopRow, the panes and the offsets used for placement and painting.
        /// </summary>
        internal SpreadNotesContainer container;
        /// <summary>
        /// When set, GDI text rendering alone no longer triggers the container-offset transform in
        /// PaintText.
        /// </summary>
        internal bool propertiesPreviewMode;
        /// <summary>
        /// Owning sheet; null until a constructor or the Sheet setter supplies one.
        /// </summary>
        SheetView sv;
        /// <summary>
        /// First row and column of the container as of the last AnchorPoint read. They are
        /// serialized and used by OriginalRectangle.
        /// </summary>
        int offsetRow;
        int offsetCol;

        internal bool IgnoreChildViewWhenPrint
        {
            set { ignoreChildViewWhenPrint = value; }
        }

        internal bool IgnoreFrozenColumns
        {
            get { return ignoreFrozenColumns; }
            set { ignoreFrozenColumns = value; }
        }

        /// <summary>
        /// Returns the row height including preview. For an expanded row of a sheet with child
        /// relations, it adds each child sheet's size as measured by the SpreadView owned by
        /// Parent, divided by zoomFactor because callers multiply the result by the zoom. Example:
        /// a 20-pixel row with one child measured at 150, at zoom 1.5, gives 20 + 100 = 120.
        /// Zero-height rows get no child sizes, and without a sheet the result is 0.
        /// </summary>
        int GetRowHeight(int r)
        {
            if (sv == null)
                return 0;
            int height = sv.GetRowHeightWithPreview(r);
            if ((height != 0) && (sv.ChildRelationCount > 0) && sv.IsRowExpanded(r))
            {
                SpreadView childView = null;
                foreach (SpreadView view2 in sv.SpreadViews)
                {
                    if (view2.Owner == this.Parent)
                    {
                        childView = view2;
                        break;
                    }
                }
                if ((childView != null) && !this.ignoreChildViewWhenPrint)
                {
                    for (int k = 0; k < sv.ChildRelationCount; k++)
                    {
                        SheetView sheet = sv.FindChildView(r, k);
                        if (sheet != null)
                        {
                            int childViewHeight = childView.MeasureViewWidth(sheet);
                            if (ZoomFactor != 1)
                            {
                                childViewHeight = DoubleMath.CeilToInt(childViewHeight / zoomFactor);
                            }
                            height += childViewHeight;
                        }
                    }
                }
            }
            return height;
        }

        /// <summary>
        /// Gets the cell range associated with this CellNote.
        /// </summary>
        [Browsable(false)]
        public FarPoint.Win.Spread.Model.CellRange CellRange
        {
            // Range computed from the current offsets, using plain column widths and row heights
            // and no Graphics.
            get
            {
                return GetCellRange(null, false, false);
            }
        }

        /// <summary>
        /// Chooses the first row of the covered range and, through indicatorPos, the row holding
        /// the indicator, both clamped to maxRowIndex. Top corners start at the cell's row, or one
        /// row above when the note extends upward. Bottom corners start below the span with the
        /// indicator on its last row; when extending upward, they start on the span's last row with
        /// the indicator one below. Example: row 4, span 3, BottomRight, extending downward returns
        /// 7 with indicatorPos 6.
        /// </summary>
        int GetStartRow(int row, bool negativePos, int spanRowCount, int maxRowIndex, out int indicatorPos)
        {
            indicatorPos = row;
            NoteIndicatorPosition position = notePosition;
            if ((position == NoteIndicatorPosition.TopLeft) || (position == NoteIndicatorPosition.TopRight))
            {
                if (negativePos)
                {
                    row--;
                }
            }
            else if (negativePos)
            {
                row += spanRowCount - 1;
                indicatorPos = row + 1;
            }
            else
            {
                row += spanRowCount;
                indicatorPos = row - 1;
            }
            indicatorPos = Math.Min(indicatorPos, maxRowIndex);
            return Math.Min(row, maxRowIndex);
        }

        /// <summary>
        /// Column counterpart of GetStartRow. Left corners start at the cell's column, or one
        /// column left when the note extends left. Right corners, including the default TopRight,
        /// start just past the span. Example: column 2, no span, TopRight and x &gt;= 0 return 3
        /// with indicatorPos 2.
        /// </summary>
        int GetStartColumn(int col, bool negativePos, int spanColCount, int maxColIndex, out int indicatorPos)
        {
            indicatorPos = col;
            NoteIndicatorPosition position = notePosition;
            if ((position == NoteIndicatorPosition.BottomLeft) || (position == NoteIndicatorPosition.TopLeft))
            {
                if (negativePos)
                {
                    col--;
                }
            }
            else if (negativePos)
            {
                col += spanColCount - 1;
                indicatorPos = col + 1;
            }
            else
            {
                col += spanColCount;
                indicatorPos = col - 1;
            }
            indicatorPos = Math.Min(indicatorPos, maxColIndex);
            return Math.Min(col, maxColIndex);
        }


        /// <summary>
        /// Converts the note's offset and size into the cells they cover, using sheet sizes scaled
        /// by ScaleDimensionX and truncated per column or row. The best-fit flags substitute
        /// preferred print widths or heights measured with g. Without a sheet it returns an empty
        /// range at (0, 0).
        /// </summary>
        internal FarPoint.Win.Spread.Model.CellRange GetCellRange(Graphics g, bool bestFitColumn, bool bestFitRow)
        {
            int width = (int)Math.Round(w);
            int height = (int)Math.Round(h);
            int column = 0;
            int row = 0;
            int columnCount = 0;
            int rowCount = 0;
            int column2 = column;
            int row2 = row;

            if (sv == null)
                return new CellRange(row, column, rowCount, columnCount);
           
            int maxColIndex = sv.ColumnCount - 1;
            int maxRowIndex = sv.RowCount - 1;
            int k1 = 1;
            int k2 = 1;

            // k1 and k2 are the span's column and row counts. They are used only without split
            // layouts and when the note's cell anchors a span.
            if (sv.columnLayout.SplitCount == 0 && sv.rowLayout.SplitCount == 0)
            {
                int viewRow = Row;
                CellRange span = sv.GetSpanCell(viewRow, col);
                if (span != null &&
                    span.Row == viewRow && span.Column == col)
                {
                    k1 = span.ColumnCount;
                    k2 = span.RowCount;
                }
            }

            // Note to the right: columns are added from the start column until the total passes x
            // + width, and the range then begins at the indicator column so the owning cell is
            // included. Example: x 10, w 100, start column 3 after owning column 2, and widths of
            // 60: the sums 60 and 120 stop at column 5, giving columns 2 to 4.
            if (x >= 0)
            {
                column = GetViewColumn(Column);
                column = GetStartColumn(column, false, k1, maxColIndex, out column2);
                int wid = 0;
                int xx = column;
                for (; (wid <= (x + width)) && (xx < sv.ColumnCount); xx++)
                {
                    if (bestFitColumn)
                    {
                        wid += (int)(sv.GetPreferredPrintColumnWidth(g, xx) * sv.ScaleDimensionX);
                    }
                    else
                    {
                        wid += (int)(sv.GetColumnWidth(xx) * sv.ScaleDimensionX);
                    }
                }
                // Keeps the end within the sheet's column count.
                if (xx > sv.ColumnCount)
                {
                    xx = sv.ColumnCount;
                }
                column = column2;
                columnCount = xx - column;
            }
            else
            {
                // Note to the left: first walk left until the widths cover -x, then walk right
                // from there over the overshoot plus the note width. Example: x -50, w 100, column
                // 5 with TopRight, and widths of 60. The left walk stays on column 5 because 60
                // covers 50, the right walk covers 10 + 100 using columns 5 and 6, and the range
                // is columns 5 to 6.
                column = GetViewColumn(Column);
                column = GetStartColumn(column, true, k1, maxColIndex, out column2);
                int wid = 0;
                int maxWidth = (int)(-1 * x);
                // column moves left only while the widths still fall short of maxWidth, so it
                // stops on the column that reaches the note's left edge.
                while ((wid <= maxWidth) && (column >= 0))
                {
                    if (bestFitColumn)
                    {
                        wid += (int)(sv.GetPreferredPrintColumnWidth(g, column) * sv.ScaleDimensionX);
                    }
                    else
                    {
                        wid += (int)(sv.GetColumnWidth(column) * sv.ScaleDimensionX);
                    }
                    if (wid < maxWidth)
                    {
                        column--;
                    }
                }
                if (column < 0)
                {
                    column = 0;
                }
                // Width still to cover going right: how far the left walk overshot -x, plus the
                // note's width.
                maxWidth = (wid - maxWidth > 0 ? wid - maxWidth : 0) + width;
                wid = 0;
                int xx = column;
                for (; (wid <= maxWidth) && (xx < sv.ColumnCount); xx++)
                {
                    if (bestFitColumn)
                    {
                        wid += (int)(sv.GetPreferredPrintColumnWidth(g, xx) * sv.ScaleDimensionX);
                    }
                    else
                    {
                        wid += (int)(sv.GetColumnWidth(xx) * sv.ScaleDimensionX);
                    }
                }
                if (xx > sv.ColumnCount)
                {
                    xx = sv.ColumnCount;
                }
                // Extends the range at least up to column2, the indicator column.
                columnCount = Math.Max(xx, column2) - column;
            }

            // Rows follow the same two walks, using y, h and GetStartRow in place of the column
            // values.
            if (y >= 0)
            {
                row = GetViewRow(Row);
                row = GetStartRow(row, false, k2, maxRowIndex, out row2);
                int hi = 0;
                int yy = row;
                for (; (hi <= (y + height)) && (yy < sv.RowCount); yy++)
                {
                    if (bestFitRow)
                    {
                        hi += (int)(sv.GetPreferredPrintRowHeight(g, yy) * sv.ScaleDimensionX);
                    }
                    else
                    {
                        hi += (int)(sv.GetRowHeight(yy) * sv.ScaleDimensionX);
                    }
                }
                if (yy > sv.RowCount)
                {
                    yy = sv.RowCount;
                }
                row = row2;
                rowCount = yy - row;
            }
            else
            {
                row = GetViewRow(Row);
                row = GetStartRow(row, true, k2, maxRowIndex, out row2);
                int hi = 0;
                int maxHeight = (int)(-1 * y);
                while ((hi <= maxHeight) && (row >= 0))
                {
                    if (bestFitRow)
                    {
                        hi += (int)(sv.GetPreferredPrintRowHeight(g, row) * sv.ScaleDimensionX);
                    }
                    else
                    {
                        hi += (int)(sv.GetRowHeight(row) * sv.ScaleDimensionX);
                    }
                    if (hi < maxHeight)
                    {
                        row--;
                    }
                }
                if (row < 0)
                {
                    row = 0;
                }
                maxHeight = (hi - maxHeight > 0 ? hi - maxHeight : 0) + height;
                hi = 0;
                int yy = row;
                for (; (hi <= maxHeight) && (yy < sv.RowCount); yy++)
                {
                    if (bestFitRow)
                    {
                        hi += (int)(sv.GetPreferredPrintRowHeight(g, yy) * sv.ScaleDimensionX);
                    }
                    else
                    {
                        hi += (int)(sv.GetRowHeight(yy) * sv.ScaleDimensionX);
                    }
                }
                if (yy > sv.RowCount)
                {
                    yy = sv.RowCount;
                }
                rowCount = Math.Max(yy, row2) - row;
            }

            CellRange oldCellRange = new CellRange(row, column, rowCount, columnCount);
            return oldCellRange;
        }

        /// <summary>
        /// Shifts the saved click point by the parent's scroll change, so the next DoMove delta is
        /// measured from the same spot. Example: an offset change from 100 to 130 moves clickPt.X
        /// left by 30. An empty click point is left alone.
        /// </summary>
        internal void ParentXOffsetChanged(int old, int value)
        {
            if (clickPt != Point.Empty)
            {
                clickPt.X += old - value;
            }
        }

        internal void ParentYOffsetChanged(int old, int value)
        {
            if (clickPt != Point.Empty)
            {
                clickPt.Y += old - value;
            }
        }

        /// <summary>
        /// Raw offsets as currently stored, after zoom and without rounding.
        /// </summary>
        internal float X
        {
            get { return x; }
        }

        internal float Y
        {
            get { return y; }
        }

        /// <summary>
        /// Extend one more column and row to invalidate to avoid redundant when resize it. 
        /// </summary>
        /// <param name="cellRange"></param>
        /// <returns></returns>
        CellRange ExtendCellRangeToInvalidate(CellRange cellRange)
        {
            // Example: (row 3, column 4, 2 by 2) becomes (2, 3, 4 by 4). At (0, 0, 2 by 2) there
            // is nothing above or to the left, so it becomes (0, 0, 3 by 3).
            int column = cellRange.Column;
            int row = cellRange.Row;

            int extendedRowCount = 1;
            int extendedColumnCount = 1;

            if (row > 0)
            {
                row--;
                extendedRowCount++;
            }
            if (column > 0)
            {
                column--;
                extendedColumnCount++;
            }

            return new CellRange(row, column, cellRange.RowCount + extendedRowCount, cellRange.ColumnCount + extendedColumnCount);
        }
        /// <summary>
        /// False until the first DoMove or DoSize. Afterwards each call also invalidates the
        /// previous range and skips the initial parent repaint.
        /// </summary>
        private bool isMoving = false;
        private bool isResizing = false;
        /// <summary>
        /// Cells covered before the latest move, resize or bounds change, kept so that area is
        /// repainted after the note leaves it.
        /// </summary>
        FarPoint.Win.Spread.Model.CellRange oldCellRange;
        /// <summary>
        /// Moves the note by the pointer's change since clickPt, limited by CanMove; the offset
        /// stays unchanged while the note editor is visible. x and y are changed directly rather
        /// than through SetBoundsFloat, so no minimum size or zoom rescale applies. Example:
        /// clickPt (100, 50) and pt (130, 45), both directions allowed, with formulas displayed:
        /// diffX 30 halves to 15, so x gains 15 and y loses 5.
        /// </summary>
        protected override void DoMove(Point pt)
        {
            RalraNo ralraNo = null;
            SpreadView rootView = null;
            if (Parent != null)
            {
                ralraNo = Parent as RalraNo;
                rootView = ralraNo != null ? ((RalraNo)Parent).GetRootWorkbook() : null;
                // First move only: repaint the previously recorded cells, or the whole parent, and
                // force an immediate paint when a previous range exists.
                if (!isMoving)
                {
                    if (rootView != null && oldCellRange != null)
                    {
                        CellRange invalidateCells = ExtendCellRangeToInvalidate(oldCellRange);
                        rootView.InvalidateCells(invalidateCells.Row, invalidateCells.Column, invalidateCells.RowCount, invalidateCells.ColumnCount);
                    }
                    else
                    {
                        Parent.Invalidate();
                    }

                    if (oldCellRange != null)
                    {
                        Parent.Update();
                    }
                }
            }

            int diffX = 0;
            int diffY = 0;

            // Snapshot taken before the offset changes, so the Changed event can report both
            // ranges.
            oldCellRange = CellRange;

            if (container != null && !container.IsNoteEditorVisible())
            {
                switch (CanMove)
                {
                    case Moving.Horizontal:
                        diffX = pt.X - clickPt.X;
                        diffY = 0;
                        clickPt = new Point(pt.X, pt.Y);
                        break;
                    case Moving.Vertical:
                        diffX = 0;
                        diffY = pt.Y - clickPt.Y;
                        clickPt = new Point(pt.X, pt.Y);
                        break;
                    case Moving.HorizontalAndVertical:
                        diffX = pt.X - clickPt.X;
                        diffY = pt.Y - clickPt.Y;
                        clickPt = new Point(pt.X, pt.Y);
                        break;
                }
            }

            // Pointer movement is halved in formula display because Rectangle doubles x in that
            // mode.
            int k = sv != null && sv.AsWorksheet().View.DisplayFormulas ? 2 : 1;
            diffX = (int)Math.Round((double)diffX / k);
            // Right-to-left mirrors placement, so a drag to the right lowers x.
            if (!IsLeftToRight)
            {
                x -= diffX;
            }
            else
            {
                x += diffX;
            }
            y += diffY;

            // The new cells are invalidated with 2-pixel padding, and after the first move the old
            // cells are invalidated too.
            if (Parent != null)
            {
                if (rootView != null)
                {
                    CellRange invalidateCells = ExtendCellRangeToInvalidate(CellRange);
                    rootView.InvalidateRangeWithPadding(invalidateCells.Row, invalidateCells.Column, invalidateCells.RowCount,
                       invalidateCells.ColumnCount, true, false, 2, 2);
                    if (isMoving && oldCellRange != null)
                    {
                        invalidateCells = ExtendCellRangeToInvalidate(oldCellRange);
                        rootView.InvalidateRangeWithPadding(invalidateCells.Row, invalidateCells.Column, invalidateCells.RowCount,
                           invalidateCells.ColumnCount, true, false, 2, 2);
                    }
                }
                else
                {
                    Parent.Invalidate();
                }
            }

            #region Invalidate other spreadviews in split structure.
            // Invalidates the whole owner of every SpreadView in the sheet's list except the last
            // one.
            if (Sheet != null && Sheet.SpreadViews != null && Sheet.SpreadViews.Count > 1)
            {
                for (int i = 0; i < Sheet.SpreadViews.Count - 1; i++)
                {
                    ((SpreadView)Sheet.SpreadViews[i]).Owner.Invalidate();
                }
            }
            #endregion

            FarPoint.Win.Spread.Model.CellRange newCellRange = CellRange;

            OnChanged(this, new ObjectChangedEventArgs(oldCellRange, newCellRange, this));
            OnPropertyChanged(this, new PropertyChangedEventArgs("Top"));
            OnPropertyChanged(this, new PropertyChangedEventArgs("Left"));
            // rectZoom is refreshed before Moved fires, so a following Scale works from the moved
            // position.
            UpdateZoomRect();
            OnMoved(this, EventArgs.Empty);
            // Set last, so only later calls also invalidate the old range.
            isMoving = true;
        }

        /// <summary>
        /// Forwards the mouse-up only for a visible note, and only when the point falls in
        /// zoomedRectangle or, on a touch-status parent with an empty zoomedRectangle, in
        /// Rectangle.
        /// </summary>
        public override void DoMouseUp(object sender, MouseEventArgs e)
        {
            if (Visible)
            {
                if (zoomedRectangle.Contains(e.X, e.Y) || (Parent is ITouchStatusProvider && ((ITouchStatusProvider)Parent).IsTouchStatus && zoomedRectangle.IsEmpty && this.Rectangle.Contains(e.X, e.Y)))
                {
                    OnMouseUp(e);
                }
            }
        }

        internal override TouchStripShowingArea GetTouchStripShowingAreaType()
        {
            return TouchStripShowingArea.Note;
        }

        //Convert from relate to sheet to relate to it in popup spreadview.
        internal override Point AdjustPointFromContainer(Point location, SpreadView spreadView)
        {
            // Converts the point only when this view's sheet container holds the note; otherwise
            // returns it unchanged.
            SheetView sheetView = spreadView.GetSheetView();
            if (sheetView != null && sheetView.NotesContainer != null 
                && sheetView.NotesContainer.ContainedObjects != null && sheetView.NotesContainer.ContainedObjects.Contains(this))
            {
                return sheetView.NotesContainer.ToParentPoint(location);
            }
            return location;
        }

        /// <summary>
        /// Copies the current x, y, w, h into rectZoom, the values that Scale multiplies. Without a
        /// sheet, rectZoom keeps its previous value.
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
        /// Clears the base isInvalidated flag before raising Sized to any subscribers; OnMoved does
        /// the same for Moved.
        /// </summary>
        private void OnSized(object sender, EventArgs e)
        {
            isInvalidated = false;
            if (Sized != null)
            {
                Sized(sender, e);
            }
        }

        private void OnMoved(object sender, EventArgs e)
        {
            isInvalidated = false;
            if (Moved != null)
            {
                Moved(sender, e);
            }
        }

        /// <summary>
        /// Follows the right-to-left setting of the container's parent control. Only
        /// RightToLeft.Yes counts, so Inherit is treated as left to right, and a missing parent
        /// also gives true.
        /// </summary>
        private bool IsLeftToRight
        {
            get
            {
                if (container == null) return true; // while loading files, container is null.

                Control parent = container.Parent;
                if (parent == null) return true;
                return (parent.RightToLeft != RightToLeft.Yes);                
            }
        }

        /// <summary>
        /// Resizes from handle resizeHandle toward pt. Judged by the edges they move, handles are 0
        /// top-left, 1 top, 2 top-right, 3 left, 4 right, 5 bottom-left, 6 bottom and 7
        /// bottom-right. Edge handles ignore CanSize; on corner handles, CanSize Height skips the
        /// horizontal delta and Width skips the vertical one. Deltas are in unzoomed units,
        /// horizontal ones are halved in formula display, and SetBoundsFloat enforces the minimum
        /// size and reapplies the zoom.
        /// </summary>
        protected override void DoSize(int resizeHandle, Point pt)
        {
            int k = sv != null && sv.AsWorksheet().View.DisplayFormulas ? 2 : 1;
            oldCellRange = CellRange;
            // Current bounds in unzoomed units, with the formula-display doubling removed from X
            // and Width.
            RectangleF rect = Rectangle;
            rect.X /= k;
            rect.Width /= k;
            float zoomedX = rect.X / zoomFactor;
            float zoomedY = rect.Y / zoomFactor;
            float zoomedWidth = rect.Width / zoomFactor;
            float zoomedHeight = rect.Height / zoomFactor;
            float diffX = 0;
            float diffY = 0;

            RectangleF rect1 = Rectangle;

            // x, y, w and h are converted to unzoomed units because SetBoundsFloat rescales
            // whatever it receives by ZoomFactor; w and h are also truncated to whole numbers.
            x /= zoomFactor;
            y /= zoomFactor;
            w = (int)(w / zoomFactor);
            h = (int)(h / zoomFactor);

            RalraNo ralraNo = null;
            SpreadView rootView = null;
            if (Parent != null)
            {
                ralraNo = Parent as RalraNo;
                rootView = ralraNo != null ? ((RalraNo)Parent).GetRootWorkbook() : null;
                // First resize only: repaint the old cells, or the whole parent, and paint
                // immediately.
                if (!isResizing)
                {
                    if (rootView != null && oldCellRange != null)
                    {
                        CellRange invalidateCells = ExtendCellRangeToInvalidate(oldCellRange);
                        rootView.InvalidateCells(invalidateCells.Row, invalidateCells.Column, invalidateCells.RowCount, invalidateCells.ColumnCount);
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
                // Top-left: dragging outward gives positive deltas, which move x and y back and
                // grow the size. Example: rect1.X 100 and pt.X 80 at zoom 1 give diffX 20, so x
                // drops by 20 and the width grows by 20.
                case 0:
                    if (CanSize != Sizing.Height)
                    {
                        diffX = (rect1.X - pt.X) / zoomFactor;
                        diffX = (float)Math.Round(diffX / k);
                    }
                    if (CanSize != Sizing.Width)
                    {
                        diffY = (rect1.Y - pt.Y) / ZoomFactor;
                        diffY = (float)Math.Round(diffY);
                    }
                    y -= diffY;
                    if (!IsLeftToRight)
                    {
                        x += diffX;
                        SetBoundsFloat(x - diffX, y, zoomedWidth + diffX, zoomedHeight + diffY);
                    }
                    else
                    {
                        x -= diffX;
                        SetBoundsFloat(x, y, zoomedWidth + diffX, zoomedHeight + diffY);
                    }
                    break;
                // Top edge: only the height changes, and y moves by the same delta.
                case 1:
                    diffY = (rect1.Y - pt.Y) / ZoomFactor;
                    diffY = (float)Math.Round(diffY);
                    y -= diffY;
                    SetBoundsFloat(x, y, zoomedWidth, zoomedHeight + diffY);
                    break;
                // Top-right: diffX is measured from the right edge and is positive when that edge
                // moves left, so it shrinks the width.
                case 2:
                    if (CanSize != Sizing.Height)
                    {
                        diffX = (rect1.X + rect1.Width - pt.X) / ZoomFactor;
                        diffX = (float)Math.Round(diffX / k);
                    }
                    if (CanSize != Sizing.Width)
                    {
                        diffY = (rect1.Y - pt.Y) / ZoomFactor;
                        diffY = (float)Math.Round(diffY);
                    }
                    if (!IsLeftToRight)
                    {
                        y -= diffY;
                        SetBoundsFloat(x + diffX, y, zoomedWidth - diffX, zoomedHeight + diffY);
                    }
                    else
                    {
                        y -= diffY;
                        SetBoundsFloat(x, y, zoomedWidth - diffX, zoomedHeight + diffY);
                    }
                    break;
                // Left edge: the width grows as the edge moves left. Right-to-left adjusts x the
                // other way but passes the original position.
                case 3:
                    diffX = (rect1.X - pt.X) / ZoomFactor;
                    diffX = (float)Math.Round(diffX / k);
                    if (!IsLeftToRight)
                    {
                        x += diffX;
                        SetBoundsFloat(x - diffX, y, zoomedWidth + diffX, zoomedHeight);
                    }
                    else
                    {
                        x -= diffX;
                        SetBoundsFloat(x, y, zoomedWidth + diffX, zoomedHeight);
                    }
                    break;
                // Right edge. Example: rect1.X 100, Width 120 and pt.X 250 at zoom 1 give diffX
                // -30, so the width becomes 150; right-to-left also shifts x by diffX.
                case 4:
                    diffX = (rect1.X + rect1.Width - pt.X) / ZoomFactor;
                    diffX = (float)Math.Round(diffX / k);
                    if (!IsLeftToRight)
                    {
                        SetBoundsFloat(x + diffX, y, zoomedWidth - diffX, zoomedHeight);
                    }
                    else
                    {
                        SetBoundsFloat(x, y, zoomedWidth - diffX, zoomedHeight);
                    }
                    break;
                // Bottom-left: the width grows as the left edge moves out, and the height changes
                // by the bottom edge's delta, measured from rect1's bottom.
                case 5:
                    if (CanSize != Sizing.Height)
                    {
                        diffX = (rect1.X - pt.X) / ZoomFactor;
                        diffX = (float)Math.Round(diffX / k);
                    }
                    if (CanSize != Sizing.Width)
                    {
                        diffY = (rect1.Y + rect1.Height - pt.Y) / ZoomFactor;
                        diffY = (float)Math.Round(diffY);
                    }
                    if (!IsLeftToRight)
                    {
                        x += diffX;
                        SetBoundsFloat(x - diffX, y, zoomedWidth + diffX, zoomedHeight - diffY);
                    }
                    else
                    {
                        SetBoundsFloat(x - diffX, y, zoomedWidth + diffX, zoomedHeight - diffY);
                    }
                    break;
                // Bottom edge: only the height changes; y stays where it is.
                case 6:
                    diffY = (rect1.Y + rect1.Height - pt.Y) / ZoomFactor;
                    diffY = (float)Math.Round(diffY);
                    SetBoundsFloat(x, y, zoomedWidth , zoomedHeight - diffY);
                    break;
                // Bottom-right: both deltas are measured from the far edges, so moving outward
                // gives negative deltas that grow the size.
                case 7:
                    if (CanSize != Sizing.Height)
                    {
                        diffX = (rect1.X + rect1.Width - pt.X) / ZoomFactor;
                        diffX = (float)Math.Round(diffX / k);
                    }
                    if (CanSize != Sizing.Width)
                    {
                        diffY = (rect1.Y + rect1.Height - pt.Y) / ZoomFactor;
                        diffY = (float)Math.Round(diffY);
                    }
                    if (!IsLeftToRight)
                    {
                        SetBoundsFloat(x + diffX, y, zoomedWidth - diffX, zoomedHeight - diffY);
                    }
                    else
                    {
                        SetBoundsFloat(x, y, zoomedWidth - diffX, zoomedHeight - diffY);
                    }
                    break;
            }

            // A focused note editor is moved to the new bounds, shifted by the container offset.
            if (container != null && container.noteEditor != null && container.noteEditor.Focused)
            {
                container.noteEditor.SetBounds(Location.X + container.XOffset, Location.Y + container.YOffset, Width, Height);

            }

            UpdateZoomRect();
            if (Parent != null)
            {
                if (rootView != null)
                {
                    CellRange invalidateCells = ExtendCellRangeToInvalidate(CellRange);
                    rootView.InvalidateCells(invalidateCells.Row, invalidateCells.Column, invalidateCells.RowCount,
                        invalidateCells.ColumnCount);
                    if (isResizing && oldCellRange != null)
                    {
                        invalidateCells = ExtendCellRangeToInvalidate(oldCellRange);
                        rootView.InvalidateCells(invalidateCells.Row, invalidateCells.Column, invalidateCells.RowCount,
                            invalidateCells.ColumnCount);
                    }
                }
                else
                {
                    Parent.Invalidate();
                }
                Parent.Update();
            }
            // Set after the first invalidation, so later calls include the old range.
            isResizing = true;

            #region Invalidate other spreadviews in split structure.
            if (Sheet != null && Sheet.SpreadViews != null && Sheet.SpreadViews.Count > 1)
            {
                for (int i = 0; i < Sheet.SpreadViews.Count - 1; i++)
                {
                    ((SpreadView)Sheet.SpreadViews[i]).Owner.Invalidate();
                }
            }
            #endregion

            OnSized(this, EventArgs.Empty);
        }

        /// <summary>
        /// Integer bounds go through the float path, so -1 keeps a size and the minimum size and
        /// zoom rescale still apply.
        /// </summary>
        public override void SetBounds(int x, int y, int w, int h)
        {
            SetBoundsFloat(x, y, w, h);
        }

        #region Data update hook
        protected override void OnChanged(object sender, EventArgs e)
        {
            // prevent this event from firing on load
            if (isInializing) return;

            // if it's just an EventArgs then it came from the base class so we need to 
            // create and fire our version which has the old and new ranges with it.
            if (!(e is ObjectChangedEventArgs))
            {
                // The base event carries no range, so the current range is given as both the old
                // and the new one.
                e = new ObjectChangedEventArgs(CellRange, CellRange, this);
            }
            base.OnChanged(sender, e);
        }

        protected override void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // prevent this event from firing on load
            if (isInializing) return;

            base.OnPropertyChanged(sender, e);
        }
        #endregion

        #region Bounds and Location code

        /// <summary>
        /// Stores new offsets and sizes, which are taken as unzoomed. A w or h of -1 keeps that
        /// size, x and y are assigned even when -1, and sizes are raised to the 40 by 20 minimum.
        /// After raising change events it refreshes rectZoom, multiplies by ZoomFactor unless in
        /// preview, and repaints the previously covered cells. Example: with a sheet attached, w
        /// 100 at zoom 1.5 leaves w at 150.
        /// </summary>
        protected override void SetBoundsFloat(float x, float y, float w, float h)
        {
            float oldX = this.x;
            float oldY = this.y;
            float oldW = this.w;
            float oldH = this.h;
            // Range before the change, used for the ObjectChangedEventArgs below.
            FarPoint.Win.Spread.Model.CellRange oldcr = this.CellRange;

            this.x = x;
            this.y = y;
            if (w != -1)
            {
                this.w = w;
            }
            if (h != -1)
            {
                this.h = h;
            }

            // make sure there is a minimum non-zero size
            if (w != -1)
            {
                // Example: a width of 25 becomes 40, and a height of 12 becomes 20.
                this.w = Math.Max(w, DEFAULT_WIDTH);
            }
            if (h != -1)
            {
                this.h = Math.Max(h, DEFAULT_HEIGHT);
            }

            if ((x != -1 && oldX != x) || (y != -1 && oldY != y) || oldW != w || oldH != h)
            {
                FarPoint.Win.Spread.Model.CellRange newcr = this.CellRange;
                this.OnChanged(this, new ObjectChangedEventArgs(oldcr, newcr, this));
            }
            if (x != -1 && oldX != x)
            {
                OnPropertyChanged(this, new PropertyChangedEventArgs("Top"));
            }
            if (y != -1 && oldY != y)
            {
                OnPropertyChanged(this, new PropertyChangedEventArgs("Left"));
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
            // Skipped in preview mode, which Print sets while painting to a bitmap, so bounds set
            // then stay unzoomed.
            if (ZoomFactor != 1f && !PreviewMode)
            {
                Scale(ZoomFactor);
                UpdateZoomRect();
            }

            RalraNo ralraNo = null;
            SpreadView rootView = null;
            if (Parent != null)
            {
                ralraNo = Parent as RalraNo;
                rootView = ralraNo != null ? ralraNo.GetRootWorkbook() : null;
                // Repaints the previously recorded range, or the whole parent, then records the
                // current range for the next call.
                if (rootView != null && oldCellRange != null)
                {
                    CellRange invalidateCells = ExtendCellRangeToInvalidate(oldCellRange);
                    rootView.InvalidateCells(invalidateCells.Row, invalidateCells.Column, invalidateCells.RowCount, invalidateCells.ColumnCount);
                }
                else
                {
                    Parent.Invalidate();
                }
                oldCellRange = CellRange;
            }
        }

        /// <summary>
        /// 0 means no temporary zoom. Any other value replaces the sheet's scale in AnchorPoint,
        /// GetAnchorPointOffsetXY, PaintText and PrintTextPdf.
        /// </summary>
        private float _tempZoomFactor = 0;
        /// <summary>
        /// Drops the zoom to 1 by scaling with its reciprocal, sets _tempZoomFactor to 1 as well,
        /// and returns the previous factor for ReverTemporaryZoomFactor. Example: at zoom 2, a
        /// width of 200 becomes 100 and 2 is returned.
        /// </summary>
        internal float ResetTemporaryZoomFactor()
        {
            if (zoomFactor == 1f)
                return 1f;
            float old = zoomFactor;
            zoomFactor = _tempZoomFactor = 1f;

            Scale(1f / old);
            UpdateZoomRect();
            return old;
        }

        /// <summary>
        /// Restores a factor returned by ResetTemporaryZoomFactor: it clears the temporary zoom,
        /// stores the factor and multiplies the unzoomed values by it. A factor equal to the
        /// current one returns at once.
        /// </summary>
        internal void ReverTemporaryZoomFactor(float zoomFactor)
        {
            if (this.zoomFactor == zoomFactor)
                return;

            _tempZoomFactor = 0;
            this.zoomFactor = zoomFactor;
            Scale(zoomFactor);
            UpdateZoomRect();
        }

        /// <summary>
        /// Divides out the zoom in effect (the temporary one when positive, otherwise zoomFactor),
        /// stores the new temporary zoom and scale dimension, then multiplies by the new effective
        /// factor. Example: with zoomFactor 1.5 and a new temporary zoom of 2, a width of 150 goes
        /// to 100 and then to 200.
        /// </summary>
        internal void SetTemporaryZoomFactorAndScaleDimension(float tempZoomFactor, float tempScaleDimensionX)
        {
            if (_tempZoomFactor != tempZoomFactor)
            {

                float old = _tempZoomFactor > 0 ? _tempZoomFactor : zoomFactor;
                Scale(1f / old);
                UpdateZoomRect();

                _tempZoomFactor = tempZoomFactor;
                this.TempScaleDimensionX = tempScaleDimensionX;

                old = _tempZoomFactor > 0 ? _tempZoomFactor : zoomFactor;
                Scale(old);
                UpdateZoomRect();
            }
        }

        /// <summary>
        /// Returns the values last set, with 0 meaning no temporary zoom.
        /// </summary>
        internal void GetTemporaryZoomFactorAndScaleDimension(out float tempZoomFactor, out float tempScaleDimensionX)
        {
            tempZoomFactor = _tempZoomFactor;
            tempScaleDimensionX = TempScaleDimensionX;
        }

        //Zoom value.
        public void Scale(float zoomFactor)
        {
            // Multiplies rectZoom, not the current fields, and writes the result to both. Repeated
            // calls compound, so callers divide out the previous factor first. Nothing happens
            // while rectZoom is empty. Example: a width of 100 scaled by 1.5 becomes 150.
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
        /// Multiplies the current Width and Height through SetBoundsFloat. Zero factors become 1,
        /// and a negative factor makes the call do nothing. The note is repainted unless isResizing
        /// is set.
        /// </summary>
        public override void Scale(float scaleX, float scaleY, bool repaint)
        {
            if (scaleX == 0)
            {
                scaleX = 1;
            }
            if (scaleY == 0)
            {
                scaleY = 1;
            }
            if (scaleX > 0 && scaleY > 0)
            {
                SetBoundsFloat(x, y, Width * scaleX, Height * scaleY);
                RalraNo ralraNo = null;
                SpreadView rootView = null;
                if (Parent != null)
                {
                    ralraNo = Parent as RalraNo;
                    rootView = ralraNo != null ? ralraNo.GetRootWorkbook() : null;
                    if (!isResizing)
                    {
                        CellRange invalidateCells = ExtendCellRangeToInvalidate(CellRange);
                        if (rootView != null)
                        {
                            rootView.InvalidateCells(invalidateCells.Row, invalidateCells.Column, invalidateCells.RowCount, invalidateCells.ColumnCount);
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
        /// Gets or sets the y-coordinate of the upper-left corner of the bounding
        /// rectangle.
        /// </summary>
        /// <value><para>The y-coordinate of the upper-left corner of the bounding
        ///  rectangle.</para></value>
        ///  <remarks>
        /// <para>The notation used is x, y, width, height.</para>
        /// </remarks>    
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Top
        {
            // Returns the absolute top from Rectangle. The setter turns an absolute value into an
            // offset from the anchor and keeps the size. Example: anchor y 60 and value 100 store
            // y 40.
            get
            {
                return this.Rectangle.Y;
            }
            set
            {
                Point offset = AnchorPoint;
                value -= offset.Y;
                this.SetBounds((int)x, value, -1, -1);
            }
        }

        /// <summary>
        /// Gets or sets the x-coordinate of the upper-left corner of the bounding
        /// rectangle.
        /// </summary>
        /// <value><para>The x-coordinate of the upper-left corner of the bounding
        ///  rectangle.</para></value>
        ///  <remarks>
        /// <para>The notation used is x, y, width, height.</para>
        /// </remarks>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Left
        {
            get { return this.Rectangle.X; }
            set
            {
                // Turns an absolute left into an offset by subtracting the anchor's X, halved in
                // formula display.
                Point offset = AnchorPoint;
                value -= offset.X / (sv != null && sv.AsWorksheet().View.DisplayFormulas ? 2 : 1);
                this.SetBounds(value, (int)y, -1, -1);
            }
        }


        /// <summary>
        /// Gets or sets the height of the note.
        /// </summary>        
        /// <value>The height of the note.</value>
        [FpDescription("CellNote.Height"), Browsable(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Height
        {
            get
            {
                return this.Rectangle.Height;
            }

            set
            {
                // Values outside 0 to 99999 throw. Accepted values still go through the 20-pixel
                // minimum and the zoom rescale in SetBoundsFloat.
                if (value < 0 || value > 99999)
                {
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.InvalidHeight"));
                }

                this.SetBounds((int)x, (int)y, -1, value);
            }
        }


        /// <summary>
        /// Gets or sets the width of the note.
        /// </summary>        
        /// <value>The width of the note.</value>
        [FpDescription("CellNote.Width"), Browsable(true),
          DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int Width
        {
            get
            {
                // Halved in formula display because Rectangle doubles the width in that mode;
                // Height has no such factor.
                int k = sv != null && sv.AsWorksheet().View.DisplayFormulas ? 2 : 1;
                return this.Rectangle.Width / k;
            }

            set
            {
                if (value < 0 || value > 99999)
                {
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.InvalidNoteWidth"));
                }

                this.SetBounds((int)x, (int)y, value, -1);
            }
        }

        /// <summary>
        /// Gets the size and location of the note.
        /// </summary>        
        /// <value>A structure that represents the size and location of the 
        /// note.</value>
        [Browsable(false)]
        public override System.Drawing.Rectangle Rectangle
        {
            // Adds the offset x, y to the anchor and uses the rounded size, with width and x
            // doubled in formula display. Example: anchor (240, 60), x 10, y 10, w 100 and h 50
            // give (250, 70, 100, 50).
            get
            {
                int width = (int)Math.Round(w) * (sv != null && sv.AsWorksheet().View.DisplayFormulas ? 2 : 1);
                int height = (int)Math.Round(h);
                Point anchor = useCaching ? CachedAnchorPoint : AnchorPoint;
                // A note on the last column, when there are trailing frozen columns, drawn by pane
                // GetColumnViewportCount() and overrunning that viewport, is flipped to open left.
                // This assigns the x field, so the flip persists after the read.
                if (sv != null && sv.FrozenTrailingColumnCount > 0 && this.Column == sv.ColumnCount - 1)
                {
                    SpreadView spreadView = null;
                    if (sv != null)
                    {
                        foreach (SpreadView view in sv.SpreadViews)
                        {
                            if (view.Owner == this.Parent)
                            {
                                spreadView = view;
                                break;
                            }
                        }
                    }

                    if (spreadView != null && this.container != null && this.container.ColumnPane == spreadView.GetColumnViewportCount() && 
                        anchor.X + x + width > spreadView.GetViewportWidth(this.container.ColumnPane, true))
                    {
                        x = -width;
                    }
                }

                // our rect is relative to the cell outline coordinates returned by anchorpoint.
                int xx = (int)(anchor.X + x * (sv != null && sv.AsWorksheet().View.DisplayFormulas ? 2 : 1));
                int yy = (int)(anchor.Y + y);

                // reverse position if not LeftToRight
                if (!IsLeftToRight && !PreviewMode)
                {
                    // Right-to-left, except in preview, mirrors around the anchor so the note ends
                    // x pixels left of it. Example: anchor 240, x 10 and width 100 give 130.
                    xx = (int)(anchor.X - x - width);
                }
                return new System.Drawing.Rectangle(xx, yy, width, height);
            }
        }

        /// <summary>
        /// Gets the size and location of the note.
        /// </summary>        
        /// <value>A structure that represents the size and location of the 
        /// note.</value>
        [Browsable(false)]
        public System.Drawing.Rectangle OriginalRectangle
        {
            // Shifts Rectangle from container-relative to sheet-origin coordinates by adding the
            // unzoomed widths of the columns before offsetCol and the heights of the rows before
            // offsetRow. Example: offsetCol 2 with two 60-pixel columns adds 120 to X.
            get
            {
                Rectangle rt = Rectangle;
                if (sv != null)
                {
                    for (int j = 0; j < offsetCol; j++)
                    {
                        rt.X += sv.GetColumnWidth(j);
                    }
                    for (int j = 0; j < offsetRow; j++)
                    {
                        rt.Y += sv.GetRowHeight(j);
                    }
                }
                return rt;
            }
        }

        #endregion

        #region CellNote visual code

        /// <summary>
        /// return the preferred size of the text in the note
        /// </summary>
        /// <returns></returns>
        public SizeF GetPreferredSize()
        {
            // Picks a wrap width that gives roughly a 3:2 box, then measures the text at that
            // width. The sample width divided by 13, times the length, gives the one-line width W;
            // at width sqrt(1.5 * W * lineHeight), the wrapped height is about two thirds of the
            // width. That width is clamped to 100 to 300, then margins are added and the result is
            // clamped to 30 to 300 wide and 12 to 300 high. Null or empty text gives 0 by 0.
            string s = this.Text;
            if (s == null || s.Length == 0)
            {
                return new Size(0, 0);
            }

            SizeF t = new SizeF();
            Font rt = this.Font;

            //this counter factors out the scaling effect for the 8.25pt font size
            if (measureFontScaleFactor != 1.0f)
            {
                // Same DPI shrink as in the static constructor, so measurements are comparable
                // with measureSize.
                rt = new Font(rt.FontFamily, rt.Size / measureFontScaleFactor, rt.Style, rt.Unit, rt.GdiCharSet, rt.GdiVerticalFont);
            }

            // perf: compute size of large string and count chars.
            t = this.Font.Equals(Default.Font) ? measureSize : measureGraphic.MeasureString("abcdeABCDEWWW", rt, 2000, measureFormat);
            // Example: an average of 7 pixels for 40 characters gives 280; with a 15-pixel line,
            // the square root of 6300 is 79, which is raised to 100.
            int width = ((int)(t.Width / 13)) * s.Length;

            width = (int)Math.Sqrt(1.5 * width * rt.GetHeight(measureGraphic));	// sqrt(1.5(w.h))
            if (width < 100)
            {
                width = 100;
            }
            if (width > 300)
            {
                width = 300;
            }

            // measure the string
            t = measureGraphic.MeasureString(s, rt, width, measureFormat);

            //undo the measure hack
            if (measureFontScaleFactor != 1.0f)
            {
                // Only the shrunk copy is disposed; when no DPI factor applies, rt is the note's
                // own Font.
                rt.Dispose();
            }

            // adjust for margins
            t.Height += vmargin;
            // vmargin (6) and hmargin (3) pad the measured text.
            t.Width += hmargin;

            // clamp the output
            if (t.Width < 30)
            {
                t.Width = 30;
            }
            if (t.Width > 300)
            {
                t.Width = 300;
            }
            if (t.Height < 12)
            {
                t.Height = 12;
            } 
            if (t.Height > 300)
            {
                t.Height = 300;
            }

            return t;
        }

        #endregion

        #region Hit Test Methods

        /// <summary>
        /// Gets the shape of the CellNote
        /// </summary>
        public override object Shape
        {
            // No shape object is provided; hit testing uses the note's Rectangle.
            get { return null; }
        }

        /// <summary>
        /// Plain rectangle test; ignoreTransparency and g are not consulted.
        /// </summary>
        internal override bool Contains(Point pt, bool ignoreTransparency, Graphics g)
        {
            Rectangle r = Rectangle;
            return r.Contains(pt);
        }

        /// <summary>
        /// On a hit with setCursor, shows the move cursor both globally and on the parent control.
        /// </summary>
        internal override bool HitTestTransparentShape(Point pt, bool setCursor, Graphics g)
        {
            bool rt = Contains(pt, true, g);
            if (rt && setCursor)
            {
                Cursor.Current = Cursors.SizeAll;
                if (Parent != null)
                {
                    Parent.Cursor = Cursors.SizeAll;
                }
            }
            return rt;
        }
        #endregion

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override string Name
        {
            // Built from the current Row and Column, for example n3_5. Assigned names are ignored,
            // and ShouldSerializeName keeps the name out of serialization.
            get { return "n" + this.Row + "_" + this.Column; }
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

        public override bool ShouldSerializeCanSize()
        {
            // Serialized only when sizing is restricted from the default HeightAndWidth.
            return CanSize != Sizing.HeightAndWidth;
        }

        /// <summary>
        /// Written only when enabled. The parameterless and sheet constructors turn DynamicMove and
        /// DynamicSize off, and Deserialize turns them on.
        /// </summary>
        public override bool ShouldSerializeDynamicMove()
        {
            return DynamicMove;
        }

        public override bool ShouldSerializeDynamicSize()
        {
            return DynamicSize;
        }


        #region Data editing Methods and Properties

        /// <summary>
        /// Alternative text shown instead of Text when it is not null and the cell's note style is
        /// PopupNote.
        /// </summary>
        internal string DisplayText
        {
            get { return this.displayText; }
            set { this.displayText = value; }
        }
        
        string displayText;
        /// <summary>
        /// Gets or sets the text to display on the note.
        /// </summary>        
        /// <value>The text to display on the note.</value>
        /// <remarks>It's always the value in sheetview . cellnote.comment to display in case note text instead the 
        /// the comment by user eidt or live bind to any data .</remarks>
        [Browsable(false)]
        public override string Text
        {
            // Forwards to the base text. PaintText and the Row and Column setters refill it from
            // the sheet's note.
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the horizontal alignment of the note.
        /// </summary>        
        /// <value>The horizontal alignment of the note.</value>        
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

        /// <summary>
        /// Gets or sets the vertical alignment of the note.
        /// </summary>        
        /// <value>The vertical alignment of the note.</value>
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

        /// <summary>
        /// Gets or sets the bottom margin.
        /// </summary>        
        /// <value>The bottom margin.</value>
        [Browsable(true)]
        public override int MarginBottom
        {
            get
            {
                return base.MarginBottom;
            }
            set
            {
                // All four margin setters reject values outside 0 to 99999 with
                // ArgumentOutOfRangeException. PaintText and PrintTextPdf apply the margins as
                // padding.
                if (value < 0 || value > 99999)
                {
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.CellNote.InvalidMarginBottom"));
                }

                base.MarginBottom = value;
            }
        }

        /// <summary>
        /// Gets or sets the top margin.
        /// </summary>        
        /// <value>The top margin.</value>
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
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.CellNote.InvalidMarginTop"));
                }

                base.MarginTop = value;
            }
        }

        /// <summary>
        /// Gets or sets the right margin.
        /// </summary>        
        /// <value>The right margin.</value>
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
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.CellNote.InvalidMarginRight"));
                }

                base.MarginRight = value;
            }
        }


        /// <summary>
        /// Gets or sets the left margin.
        /// </summary>        
        /// <value>The left margin.</value>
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
                    throw new ArgumentOutOfRangeException("value", value, SpreadResources.Strings.GetString("RalraNo.CellNote.InvalidMarginLeft"));
                }
                base.MarginLeft = value;
            }
        }

        /// <summary>
        /// Gets or sets if the background image can be flipped vertically.
        /// </summary>        
        /// <value>True if the background image can be flipped vertically.</value>
        [Browsable(false)]
        public bool FlipVertical
        {
            // Declared without override, so it hides the base member; reads and writes still reach
            // the base value.
            get
            {
                return base.FlipVertical;
            }
            set
            {
                base.FlipVertical = value;
            }
        }

        /// <summary>
        /// Gets or sets if the background image can be flipped horizontally.
        /// </summary>        
        /// <value>
        /// True if the background image can be flipped horizontally.
        /// </value>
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

        /// <summary>
        /// Gets or sets the image to draw on the foreground of the note.
        /// </summary>        
        /// <value>
        /// The Picture object to draw on the foreground of the note
        /// that can split the image into grid parts and paint the grid parts on the
        /// right place.
        /// </value> 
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

        /// <summary>
        /// Gets or sets the image to draw as a background for the note.
        /// </summary>        
        /// <value>The image to draw as a background for the note.</value>        
        [Browsable(false)]
        public override System.Drawing.Image Picture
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

        /// <summary>
        /// Gets or sets a specific color to render as transparent in the background 
        /// image of the note.
        /// </summary>        
        /// <value>A specific color to render as transparent in the background image 
        /// of the note.</value>
        /// <remarks> 		
        /// <para>Setting a transparent color of the Spread.Note.PictureTransparencyColor
        /// causes any picture put into the background of a Spread.Note to have that 
        /// color applied at paint as a transparent value.</para>
        /// </remarks>
        [Browsable(false)]
        public override System.Drawing.Color PictureTransparencyColor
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

        /// <summary>
        /// Gets or sets a tolerance range for the transparent color that is used to render the 
        /// background image of the note.
        /// </summary>        
        /// <value>A tolerance range for the transparent color that is used to render the 
        /// background image of the note.</value>
        /// <remarks> 		
        /// <para>Setting a transparent tolerance value of the 
        /// Spread.Note.PictureTransparencyTolerance causes any picture put into the background 
        /// of a Spread.Note to have that range of the chosen transparency color applied at 
        /// paint as a transparent value.</para>
        /// </remarks>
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

        /// <summary>
        /// Gets or sets if the background image of the note can be rotated.
        /// </summary>        
        /// <value>True if the background image of the note can be rotated.</value>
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

        /// <summary>
        /// Gets or sets if this note can print.
        /// </summary>        
        /// <value>True if this note can print.</value>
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

        /// <summary>
        /// Gets or sets if this note can render text.
        /// </summary>        
        /// <value>True if this note can render text.</value>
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

        /// <summary>
        /// Gets or sets if the image proportions are maintained when the size of the note changes.
        /// </summary>        
        /// <value>True if the picture proportions are maintained when the size of the note changes.</value>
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
        /// <summary>
        /// Gets the background image for the note.
        /// </summary>        
        /// <value>The background image for the note.</value>
        /// <remarks>
        /// <para>The BackgroundImage is the image behind the other 
        /// Note elements.</para>
        /// </remarks>   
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
        /// <summary>
        /// Gets or sets the description for the note.
        /// </summary>        
        /// <value>The description for the note.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        FpDescription("CellNote.Comment"),
        Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual string Comment
        {
            // Reads the sheet's note at the note's view position; returns null without a sheet or
            // when the position falls outside the sheet.
            get
            {

                int r = GetViewRow(Row);
                int c = GetViewColumn(col);
                if (sv != null && r >= 0 && r < sv.RowCount && c >= 0 && c < sv.ColumnCount)
                {
                    return sv.GetNote(r, c);
                }
                return null;
            }
            // Writes the sheet's note under the same bounds test; out-of-range positions are
            // ignored without error.
            set
            {
                int r = GetViewRow(Row);
                int c = GetViewColumn(col);
                if (sv != null && r >= 0 && r < sv.RowCount && c >= 0 && c < sv.ColumnCount)
                {
                    sv.SetNote(r, c, value);
                }

            }
        }


        #endregion

        #region serializable methods
        /// <summary>
        /// Writes a CellNote element containing: the class name; the assembly only when the type is
        /// not from the executing assembly; the row field as stored; the column; the unzoomed
        /// rectangle; the margins; the indicator position by name. The base properties follow as
        /// children. Numbers use the invariant culture.
        /// </summary>
        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            w.WriteStartElement("CellNote");
            w.WriteAttributeString("class", this.GetType().FullName);
            if (this.GetType().Assembly != System.Reflection.Assembly.GetExecutingAssembly())
            {
                w.WriteAttributeString("assembly", this.GetType().Assembly.FullName);
            }
            w.WriteAttributeString("row", this.row.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("column", this.Column.ToString(CultureInfo.InvariantCulture));
            // Example: a width of 150 at zoom 1.5 is written as 100.
            RectangleF rect = rectZoom;
            if (ZoomFactor != 1f)
            {
                rect = new RectangleF(rectZoom.X / zoomFactor, rectZoom.Y / zoomFactor, rectZoom.Width / zoomFactor, rectZoom.Height / zoomFactor);
            }
            w.WriteAttributeString("x", rect.X.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("y", rect.Y.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("w", rect.Width.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("h", rect.Height.ToString(CultureInfo.InvariantCulture));

            w.WriteAttributeString("MarginLeft", this.MarginLeft.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("MarginTop", this.MarginTop.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("MarginRight", this.MarginRight.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("MarginBottom", this.MarginBottom.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("NoteIndicatorPosition", this.notePosition.ToString());

            this.SerializeProps(w);
            w.WriteEndElement();
            return true;
        }
        /// <summary>
        /// Reads what Serialize writes: the element's attributes, then the object and shape
        /// properties through two readers over the same node, since each reader moves forward as it
        /// is consumed. Missing margins default to 0 and a missing indicator keeps the current
        /// value; row, column and the rectangle must be present.
        /// </summary>
        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            XmlDocument doc = new XmlDocument();
            r.MoveToElement();
            XmlNode rt = doc.ReadNode(r);
            this.DynamicMove = true;
            this.DynamicSize = true;
            XmlNodeReader nr = new XmlNodeReader(rt);
            XmlNodeReader nr2 = new XmlNodeReader(rt);
            // An outer element without a row attribute is treated as a wrapper, and its first
            // child is read instead.
            if (rt.Attributes["row"] == null)
            {
                // <CellNote>
                rt = rt.FirstChild;
            }
            // row is assigned raw, as Serialize wrote it, while Column goes through its setter,
            // which reloads Text.
            row = XmlConvert.ToInt32(rt.Attributes["row"].InnerText);
            Column = XmlConvert.ToInt32(rt.Attributes["column"].InnerText);
            // Stored values are unzoomed, so they go into rectZoom and the fields unchanged;
            // scaling follows at the end.
            rectZoom.X = XmlConvert.ToSingle(rt.Attributes["x"].InnerText);
            rectZoom.Y = XmlConvert.ToSingle(rt.Attributes["y"].InnerText);
            rectZoom.Width = XmlConvert.ToSingle(rt.Attributes["w"].InnerText);
            rectZoom.Height = XmlConvert.ToSingle(rt.Attributes["h"].InnerText);
            x = rectZoom.X;
            y = rectZoom.Y;
            w = rectZoom.Width;
            h = rectZoom.Height;

            MarginLeft = rt.Attributes["MarginLeft"] == null ? 0 : XmlConvert.ToInt32(rt.Attributes["MarginLeft"].InnerText);
            MarginTop = rt.Attributes["MarginTop"] == null ? 0 : XmlConvert.ToInt32(rt.Attributes["MarginTop"].InnerText);
            MarginRight = rt.Attributes["MarginRight"] == null ? 0 : XmlConvert.ToInt32(rt.Attributes["MarginRight"].InnerText);
            MarginBottom = rt.Attributes["MarginBottom"] == null ? 0 : XmlConvert.ToInt32(rt.Attributes["MarginBottom"].InnerText);

            if (rt.Attributes["NoteIndicatorPosition"] != null)
            {
                this.notePosition = (NoteIndicatorPosition)Enum.Parse(typeof(NoteIndicatorPosition), rt.Attributes["NoteIndicatorPosition"].InnerText);
            }
            
            // get all properties
            base.DeserializeObjectProps(nr);
            // deserialize shape properties
            base.DeserializeShapeProps(nr2);
            // Rescales for the sheet's current zoom when a sheet is already attached.
            if (sv != null)
            {
                Scale(sv.ScaleDimensionX);
            }
            return true;
        }

        #endregion

        protected override void PaintText(Graphics g, Rectangle rText)
        {
            PaintText(g, rText, false);
        }

        /// <summary>
        /// Draws the note text inside the margins, scaled to the zoom. The text is first refreshed
        /// from the sheet's note, and a popup-style note with DisplayText shows that text instead.
        /// With ToPDF set, GDI text gets a DPI correction and the container-offset transform is
        /// skipped.
        /// </summary>
        private void PaintText(Graphics g, Rectangle rText, bool ToPDF)
        {
            var zoomFactor = _tempZoomFactor != 0 ? _tempZoomFactor : sv.ScaleDimensionX;
            // Margins are scaled by the temporary zoom or by ScaleDimensionX. Text is skipped when
            // less than one pixel remains.
            rText = FarPoint.Win.Spread.CellType.BaseCellType.ApplyCellPadding(new CellPadding(MarginLeft, MarginTop, MarginRight, MarginBottom), rText, zoomFactor);

            if (rText.Width < 1 || rText.Height < 1)
            {
                return;
            }

            // Keeps Text in step with the sheet's note before drawing.
            if (this.Text != this.Comment)
            {
                this.Text = this.Comment;
            }

            string s = this.Text;
            if (this.displayText != null && sv != null && sv.GetNoteStyle(sv.GetViewRowFromModelRow(Row), sv.GetViewColumnFromModelColumn(Column)) == NoteStyle.PopupNote)
            {
                s = this.displayText;
            }
            // take over text paint from base element
            if (s != null)
            {
                Font f = GetFont();
                Font tempFont = f;

                // The font zoom is the sheet's ZoomFactor, or the temporary zoom divided by
                // TempScaleDimensionX. Example: a 9pt font at 1.5 draws at 13.5pt.
                zoomFactor = (_tempZoomFactor == 0) ? sv.ZoomFactor : _tempZoomFactor / this.TempScaleDimensionX;
                if (zoomFactor != 1.0f)
                {
                    float size = tempFont.Size * zoomFactor;
                    tempFont = new Font(tempFont.FontFamily, size, tempFont.Style);
                }

                bool appliedTempFontHack = false;
                // For PDF output with GDI text rendering and a screen above 96 DPI, the size is
                // scaled by 96 / DpiX. Example: 13.5pt at 144 DPI becomes 9pt.
                if (FarPoint.Win.Text.TextHelper.UseGDITextRendering & ToPDF)
                {
                    using (Bitmap bmp = new Bitmap(1, 1))
                    {
                        using (Graphics tempGraphics = Graphics.FromImage(bmp))
                        {
                            if (tempGraphics.DpiX > 96f)
                            {
                                float fontSize = (tempFont.Size * 96) / tempGraphics.DpiX;
                                tempFont = new Font(tempFont.FontFamily, fontSize, tempFont.Style);
                                appliedTempFontHack = true;
                            }
                        }
                    }
                }
                f = tempFont;

                bool uiCuesEnabled = AlignHorz == HorizontalAlignment.IndicateLeft || AlignHorz == HorizontalAlignment.IndicateRight || AlignVert == VerticalAlignment.IndicateTop || AlignVert == VerticalAlignment.IndicateBottom;

                System.Drawing.Drawing2D.GraphicsState state = null;
                Rectangle rTextTransformed = rText;
                if (!ToPDF)
                {
                    // Applies only on screen, when GDI rendering is on outside property preview or
                    // an Indicate alignment is set, and not during camera drawing. The graphics is
                    // translated back by the container offset while the text rectangle moves
                    // forward by the same amount; the saved state is restored after drawing.
                    if (((!propertiesPreviewMode && FarPoint.Win.Text.TextHelper.UseGDITextRendering) || uiCuesEnabled) && this.container != null)
                    {
                        if (!cameraDrawing)
                        {
                            state = g.Save();
                            g.TranslateTransform(-this.container.XOffset, -this.container.YOffset);
                            rTextTransformed.X = rText.X + this.container.XOffset;
                            rTextTransformed.Y = rText.Y + this.container.YOffset;
                        }
                    }
                }

                // Grayscale mode converts the text color to gray; disabled notes use GrayText.
                Color fc = base.IsGrayscale ? ElementWindowless.ToGrayscale(this.ForeColor) : this.ForeColor;

                ElementWindowless.DrawRotatedText(g, s, f,
                    State == ElementState.Disabled || !Enabled ? SystemColors.GrayText : fc,
                    rTextTransformed, AlignHorz, AlignVert, TextOrientation, TextWrap, true, HotkeyPrefix.None,
                    System.Drawing.StringTrimming.None, rText.Height, true, 0D, 0, !IsLeftToRight);

                if (state != null)
                {
                    g.Restore(state);
                }

                // Only fonts created above are disposed; the font returned by GetFont is left
                // alone.
                if (appliedTempFontHack)
                {
                    tempFont.Dispose();
                }
                if (zoomFactor != 1.0f && tempFont != null)
                {
                    tempFont.Dispose();
                }
            }
        }

        /// <summary>
        /// Maps Left, Center and Right to Near, Center and Far, and Top, Center and Bottom the same
        /// way; other alignment values leave fmt unchanged.
        /// </summary>
        protected override void AdjustStringFormat(ref StringFormat fmt)
        {
            switch (this.AlignHorz)
            {
                case HorizontalAlignment.Left:
                    fmt.Alignment = StringAlignment.Near;
                    break;
                case HorizontalAlignment.Center:
                    fmt.Alignment = StringAlignment.Center;
                    break;
                case HorizontalAlignment.Right:
                    fmt.Alignment = StringAlignment.Far;
                    break;
            }
            switch (this.AlignVert)
            {
                case VerticalAlignment.Top:
                    fmt.LineAlignment = StringAlignment.Near;
                    break;
                case VerticalAlignment.Center:
                    fmt.LineAlignment = StringAlignment.Center;
                    break;
                case VerticalAlignment.Bottom:
                    fmt.LineAlignment = StringAlignment.Far;
                    break;
            }
        }

        /// <summary>
        /// Foreground pass, in order: text and picture, foreground image, child elements, the focus
        /// rectangle (except in camera drawing) and the special foreground. Hidden, non-redrawn or
        /// rotating notes and empty client areas draw nothing.
        /// </summary>
        private void PaintCellNote(System.Drawing.Graphics g, System.Drawing.Rectangle rectInput, bool ToPDF)
        {
            if (!Visible || !Redraw || rotating != 0)
            {
                return;				
            }
            Rectangle r = GetClientRectangle(rectInput);
            if (r.IsEmpty || r.Width <= 0 || r.Height <= 0)
            {
                return;
            }
            if (rotating == 0)
            {
                // PDF output lays out the picture and text itself so the text goes through
                // PaintText with ToPDF set; the screen path uses the base PaintTextAndPicture.
                if (ToPDF == true)
                {
                    Rectangle rText = new Rectangle(0, 0, 0, 0);
                    Rectangle rPicture = new Rectangle(0, 0, 0, 0);
                    GetTextAndPictureRectangles(g, r, ref rPicture, ref rText);
                    PaintPicture(g, rPicture);
                    PaintText(g, rText, true);
                }
                else
                {
                    this.PaintTextAndPicture(g, r);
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

        /// <summary>
        /// Renders the note into 96-DPI bitmaps and draws them on the PDF graphics: first the drop
        /// shadow, offset by the zoomed shadow offset, then the note itself. The PDF DPI is set to
        /// 96 for the duration and restored afterwards. Example: a shadow offset of 4 at zoom 1.5
        /// is drawn 6 pixels away.
        /// </summary>
        public override void Print(FarPoint.PDF.PdfGraphics g, System.Drawing.Rectangle rectInput, float zoomFactor)
        {
            short saveDpi = g.Dpi;
            g.Dpi = 96;
            Rectangle r = new Rectangle(0, 0, rectInput.Width, rectInput.Height);
            float shadowOffsetX = 0;
            float shadowOffsetY = 0;
            
            GetShadowOffset(out shadowOffsetX, out shadowOffsetY);
            
            bool hasOffset = shadowOffsetX != 0 || shadowOffsetY != 0;
            if (hasOffset)
            {
                shadowOffsetX *= zoomFactor;
                shadowOffsetY *= zoomFactor;
                Rectangle tmpRect = new Rectangle(rectInput.X + (int)Math.Round(shadowOffsetX),
                rectInput.Y + (int)Math.Round(shadowOffsetY), rectInput.Width, rectInput.Height);

                using (Bitmap bmp = new Bitmap(r.Width, r.Height))
                {
                    bmp.SetResolution(96f, 96f);
                    using (Graphics shadowG = Graphics.FromImage(bmp))
                    {
                        shadowG.FillRectangle(System.Drawing.Brushes.White, r);
                        // A transparent back color leaves the shadow bitmap plain white.
                        if (BackColor != Color.Transparent)
                        {
                            System.Drawing.SolidBrush shadow = new System.Drawing.SolidBrush(Color.FromArgb(AlphaBlendShadowColor, ShadowColor));
                            shadowG.FillRectangle(shadow, r);
                            shadow.Dispose();
                        }
                        g.DrawImage(bmp, tmpRect);
                    }
                }
            }
            using (Bitmap bmp = new Bitmap(r.Width, r.Height))
            {
                bmp.SetResolution(96f, 96f);
                using (Graphics tempG = Graphics.FromImage(bmp))
                {
                    tempG.FillRectangle(System.Drawing.Brushes.White, r);
                    // Falls back to 1 if reading the system setting throws. A value of 2 turns on
                    // anti-aliased drawing and anti-aliased text in the bitmap.
                    int smoothingType = 1; // standard
                    try
                    {
                        smoothingType = System.Windows.Forms.SystemInformation.FontSmoothingType;
                    }
                    catch { }
                    if (smoothingType == 2)
                    {
                        tempG.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        tempG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    }

                    // PreviewMode is forced on while painting. This turns off right-to-left
                    // mirroring in Rectangle and zoom rescaling in SetBoundsFloat; the previous
                    // value is restored afterwards.
                    bool previewMode = PreviewMode;
                    PreviewMode = true;
                    // keep the shape outline visible
                    OnPaintBackground(tempG, new Rectangle(r.X, r.Y, r.Width - 1, r.Height - 1));
                    PaintCellNote(tempG, r, true);
                    PreviewMode = previewMode;
                    g.DrawImage(bmp, rectInput);
                }
            }
            g.Dpi = saveDpi;
        }
        /// <summary>
        /// Draws the outline rectangle on PDF graphics in the outline color and thickness; a Custom
        /// dash style is drawn solid.
        /// </summary>
        protected void PrintSpecialBackgroundPdf(FarPoint.PDF.PdfGraphics g, Rectangle r)
        {
            Color c = base.IsGrayscale ? ElementWindowless.ToGrayscale(ShapeOutlineColor) : ShapeOutlineColor;
            using (Pen p = new Pen(c, this.ShapeOutlineThickness))
            {
                p.DashStyle = this.ShapeOutlineStyle == System.Drawing.Drawing2D.DashStyle.Custom ? System.Drawing.Drawing2D.DashStyle.Solid : this.ShapeOutlineStyle;
                g.DrawRectangle(p, r);
            }
        }

        /// <summary>
        /// PDF text path. The string format starts near and vertically centered, then
        /// AdjustStringFormat overrides it for explicit alignments, and wrapping is off when
        /// TextWrap is false. The font is scaled by the temporary zoom or the sheet's ZoomFactor,
        /// and drawing is clipped to the padded text rectangle before the clip is restored.
        /// </summary>
        private void PrintTextPdf(FarPoint.PDF.PdfGraphics g, Rectangle r)
        {
            Rectangle rText = new Rectangle(r.Location, r.Size);

            string s = this.Text;
            // take over text paint from base element
            if (s != null)
            {
                Font font = GetFont();
                Color sysColor = ForeColor;

                SolidBrush bText = new SolidBrush(State == ElementState.Disabled || !Enabled ? SystemColors.GrayText : sysColor);

                StringFormat sFormat = new StringFormat();
                sFormat.Alignment = StringAlignment.Near;
                sFormat.LineAlignment = StringAlignment.Center;
                bool wrap = TextWrap;
                if (!wrap)
                {
                    sFormat.FormatFlags = StringFormatFlags.NoWrap;
                }
                Font tempFont = font;

                float zoomFactor = _tempZoomFactor != 0 ? _tempZoomFactor : this.Sheet.ZoomFactor;
                if(zoomFactor!=1.0f)
                {
                    float size = tempFont.Size * zoomFactor;
                    tempFont = new Font(tempFont.FontFamily, size, tempFont.Style);
                }

                font = tempFont;

                this.AdjustStringFormat(ref sFormat);

                var paddingF = new CellPadding(MarginLeft, MarginTop, MarginRight, MarginBottom);
                rText = FarPoint.Win.Spread.CellType.BaseCellType.ApplyCellPadding(paddingF, rText, _tempZoomFactor != 0 ? _tempZoomFactor : Sheet.ScaleDimensionX);
                if (rText.Width > 1 && rText.Height > 1)
                {
                    Region oldClip = g.Clip;
                    g.SetClip(rText);
                    DrawingHelper.DrawWrappedText(g, s, font, sFormat, bText.Color, rText, HotkeyPrefix.None);
                    g.Clip = oldClip;
                }

                // Only a scaled copy is disposed; the font returned by GetFont is kept.
                if (zoomFactor != 1.0f)
                {
                    font.Dispose();
                }
                bText.Dispose();
                sFormat.Dispose();
            }
        }

        /// <summary>
        /// Alpha starts from AlphaBlendBackColor, becomes 0 for Transparent, and takes the color's
        /// own alpha when the color is translucent and the blend is still 255. Example: a back
        /// color with alpha 128 and a blend of 255 fills at 128.
        /// </summary>
        private void PrintBackColorPdf(FarPoint.PDF.PdfGraphics g, Rectangle r)
        {
            int alpha = AlphaBlendBackColor;
            if (BackColor == Color.Transparent)
            {
                alpha = 0;
            }
            if (BackColor.A != 255 && AlphaBlendBackColor == 255)
            {
                alpha = BackColor.A;
            }
            Color bcol = base.IsGrayscale ? ElementWindowless.ToGrayscale(BackColor) : BackColor;
            SolidBrush bg = new SolidBrush(Color.FromArgb(alpha, bcol.R, bcol.G, bcol.B));
            g.FillRectangle(bg, r);
            bg.Dispose();
        }
    }
}
