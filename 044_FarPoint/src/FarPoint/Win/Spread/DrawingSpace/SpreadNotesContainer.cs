/*
 * Holds a sheet's cell notes as one windowless container. Notes are kept in a collection indexed
 * by cell, rescaled whenever the sheet's ScaleDimensionX changes, painted when they fall inside
 * the TopRow..BottomRow / LeftColumn..RightColumn window, and printed to GDI+ or PDF output. When
 * printing, each note is shifted by the space best-fit sizing takes out of the columns and rows
 * before it. Mouse points are translated by the scroll offsets and the left/top offsets before
 * they reach the note under the pointer or the active note. A double-click opens one shared
 * multi-line TextBox over a note; CommitNoteEdit writes the text back and deletes the note if the
 * text is empty. Row and column inserts, removals and range moves rekey the notes through
 * NoteCollection, and DetachSheetView undoes the sheet subscription made by the constructor.
 */
namespace FarPoint.Win.Spread.DrawingSpace
{
    using FarPoint.PDF;
    using FarPoint.Win;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.DrawingSpace.Internal;
    using FarPoint.Win.Spread.Model;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Contained objects are treated as CellNote throughout: the SheetView setter, the ZoomFactor
    /// setter and the paint, print and hit-test loops all cast each element to CellNote, so any
    /// other PSObject placed in the container throws InvalidCastException there.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), Serializable]
    public class SpreadNotesContainer : PSContainer, IPdfSupportPSObject, ISerializable, ISerializeSupport
    {
        /// <summary>
        /// Created on the first double-click edit, parented to Parent and then reused for every
        /// later edit; while it is null, IsNoteEditorVisible and IsEditorKey report that no editing
        /// is in progress.
        /// </summary>
        internal TextBox noteEditor;
        /// <summary>
        /// Scroll offsets of the container; incoming mouse points have them subtracted, the editor
        /// bounds have them added, and both are written to and read from binary serialization.
        /// Changing them through XOffset/YOffset also informs the active note.
        /// </summary>
        private int m_xOffset;
        private int m_yOffset;
        /// <summary>
        /// Note whose text is currently in noteEditor; set by DoDoubleClick and cleared at the end
        /// of CommitNoteEdit, and its presence also decides the repaint in DoMouseUp.
        /// </summary>
        private CellNote m_editingNote;
        private SheetView sheetView;
        /// <summary>
        /// Gate checked by DoDoubleClick before an editor is opened; persisted by both
        /// GetObjectData and the XML Serialize method.
        /// </summary>
        private bool m_allowNoteEdit = true;
        public event EventHandler NoteCreated;
        public event EventHandler NoteMoved;
        public event EventHandler NoteSized;
        /// <summary>
        /// Stays -1 outside printing. PrintNotes sets it to the page rectangle width for its whole
        /// run and resets it to -1 at the end, while the PDF Print sets it per note and puts back
        /// whatever value it held before.
        /// </summary>
        internal int printRectWidth = -1;
        /// <summary>
        /// Pane indexes compared with the view's viewport counts in GetRowShift and GetXShift; the
        /// default -1 can equal no count, so both shifts return 0 until a pane is assigned.
        /// </summary>
        private int m_rowPane = -1;
        private int m_colPane = -1;
        /// <summary>
        /// Cell window used as a filter: a note is painted, printed or hit-tested only when its
        /// cell range overlaps TopRow..BottomRow and LeftColumn..RightColumn, with each method
        /// applying its own slack on the trailing edge.
        /// </summary>
        private int m_topRow;
        private int m_topOffset;
        /// <summary>
        /// Added back to a point after the scroll offset is taken off in ChildContains and the
        /// mouse forwarding methods, and subtracted when the note editor is placed.
        /// </summary>
        private int m_leftOffset;
        private int m_leftColumn;
        private int m_bottomRow;
        private int m_rightColumn;
        /// <summary>
        /// True when DoDoubleClick created a zoom-scaled Font for the editor; CommitNoteEdit then
        /// swaps the editor back to the default font and disposes the scaled one.
        /// </summary>
        private bool m_scaledAtEditingStart;
        /// <summary>
        /// Re-entry guard for CommitNoteEdit. Hiding the editor there can move focus and raise
        /// LostFocus, whose handler calls CommitNoteEdit again; with the flag set, that nested call
        /// returns at once. Because the field is static, one container's commit also blocks commits
        /// on every other container until it finishes.
        /// </summary>
        private static bool isClosingEditor;
        /// <summary>
        /// Backing store returned by Elements; ResetElements replaces it with an empty
        /// NoteCollection.
        /// </summary>
        private NoteCollection notes;

        /// <summary>
        /// Initializes a new instance of the SpreadNotesContainer class.
        /// </summary>
        internal SpreadNotesContainer()
        {
        }

        /// <summary>
        /// Links the container to a sheet by subscribing to the root sheet's PropertyChanged, so
        /// later zoom changes reach OnSheetViewPropertyChanged; DetachSheetView removes that same
        /// handler. With a null sheet, nothing is subscribed and the zoom is left as it is.
        /// </summary>
        public SpreadNotesContainer(SheetView sheetView)
        {
            this.sheetView = sheetView;
            if (this.sheetView != null)
            {
                this.sheetView.GetRootSheet().PropertyChanged += new SheetViewPropertyChangeEventHandler(this.OnSheetViewPropertyChanged);
                // Assigned through the ZoomFactor property so any notes already contained are
                // rescaled to the sheet's current dimension.
                this.ZoomFactor = this.sheetView.ScaleDimensionX;
            }
        }

        /// <summary>
        /// Raised by ElementNotify with the newly added note as sender; the event's subscribers are
        /// also exposed through GetNoteCreatedHandler.
        /// </summary>
        protected virtual void OnNoteCreated(object sender, EventArgs e)
        {
            if (this.NoteCreated != null)
            {
                this.NoteCreated(sender, e);
            }
        }

        internal SheetView SheetView
        {
            get { return sheetView; }
            // Rebinds the container and every contained note to the new sheet after
            // base.OnDeserialization(null) has run. Each note gets both its Sheet and its
            // container reference, which the notes use for positioning and key lookup.
            set
            {
                sheetView = value;
                base.OnDeserialization(null);
                for (int i = 0; i < this.ContainedObjects.Count; i++)
                {
                    ((CellNote)this.ContainedObjects[i]).Sheet = sheetView;
                    ((CellNote)this.ContainedObjects[i]).container = this;
                }
            }

        }

        internal override float ZoomFactor
        {
            get { return base.ZoomFactor; }
            // Rescales every note in two passes when the value changes. The first pass undoes each
            // note's own scale: a note at 1.5 is scaled by 1/1.5 back to 1, and notes already at 1
            // are skipped. The second pass applies the new value to all notes. Example: going from
            // 1.5 to 2 gives Scale(0.6667), then Scale(2). Assigning the same value does nothing
            // at all.
            set
            {
                if (base.ZoomFactor != value)
                {
                    foreach (CellNote note in this.ContainedObjects)
                    {
                        if (note.ZoomFactor != 1)
                        {
                            note.Scale(1 / note.ZoomFactor);
                            note.UpdateZoomRect();
                        }

                    }

                    base.ZoomFactor = value;
                    foreach (CellNote note in this.ContainedObjects)
                    {
                        // Each note's ZoomFactor is set before Scale so the next change can undo
                        // it exactly with 1 / note.ZoomFactor.
                        note.ZoomFactor = value;
                        note.Scale(value);
                        note.UpdateZoomRect();
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the SpreadNotesContainer class.
        /// </summary>
        public SpreadNotesContainer(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads the four keys GetObjectData writes; the names must stay identical on both
            // sides or deserialization throws. ZoomFactor goes through the property setter, so any
            // contained notes are rescaled if the stored value differs from the current base zoom.
            this.m_xOffset = info.GetInt32("xOffset");
            this.m_yOffset = info.GetInt32("yOffset");
            this.ZoomFactor = info.GetSingle("zoom");
            this.m_allowNoteEdit = info.GetBoolean("allowNoteEdit");
        }


        /// <summary>
        /// Base data is written first, then the same four keys the serialization constructor reads
        /// back.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("xOffset", this.m_xOffset);
            info.AddValue("yOffset", this.m_yOffset);
            info.AddValue("zoom", this.ZoomFactor);
            info.AddValue("allowNoteEdit", this.m_allowNoteEdit);
        }

        public int TopOffset
        {
            get
            {
                return this.m_topOffset;
            }
            set
            {
                this.m_topOffset = value;
            }
        }

        public int LeftOffset
        {
            get
            {
                return this.m_leftOffset;
            }
            set
            {
                this.m_leftOffset = value;
            }
        }

        /// <summary>
        /// TopRow, LeftColumn, BottomRow and RightColumn are stored without validation; they only
        /// matter through the overlap tests in the paint, print and hit-test methods.
        /// </summary>
        public int TopRow
        {
            get { return m_topRow; }
            set { this.m_topRow = value; }
        }

        public int LeftColumn
        {
            get { return this.m_leftColumn; }
            set { this.m_leftColumn = value; }
        }

        public int BottomRow
        {
            get
            {
                return this.m_bottomRow;
            }
            set
            {
                this.m_bottomRow = value;
            }
        }

        public int RightColumn
        {
            get
            {
                return this.m_rightColumn;
            }
            set
            {
                this.m_rightColumn = value;
            }
        }

        /// <summary>
        /// Prints qualifying notes onto PDF output. Each note is shifted left and up by the width
        /// and height best-fit printing removes before its cell, scaled by zoomFactor and moved to
        /// rectangle's origin. It is then clipped, drawn with note.Print, and joined by an arrow to
        /// its anchor point when the anchor lies outside the note box. Nothing prints when Parent
        /// does not implement IWindowlessChildSupport.
        /// </summary>
        public override void Print(PdfGraphics g, Rectangle rectangle, float zoomFactor)
        {
            // Right-to-left is taken from SheetView.ControlContainer.Owner, so this path needs the
            // sheet's control container and its owner to be set; PrintNotes reads it from the
            // first SpreadView instead.
            bool isRTLSheet = this.SheetView.ControlContainer.Owner.RightToLeft == RightToLeft.Yes;
            if (Parent != null && Parent is IWindowlessChildSupport)
            {
                // The active windowless object is cleared for the whole loop and restored
                // afterwards, so no note is the active one while it prints.
                PSObject control = (PSObject)((IWindowlessChildSupport)Parent).ActiveWindowlessObject;
                ((IWindowlessChildSupport)Parent).ActiveWindowlessObject = null;
                foreach (CellNote note in this.ContainedObjects)
                {
                    // With UseMax set, a note whose Row is greater than PrintInfo.ar or whose
                    // Column is greater than PrintInfo.@as is skipped.
                    if (this.SheetView.PrintInfo.UseMax && this.SheetView.PrintInfo.ar < note.Row || this.SheetView.PrintInfo.UseMax && this.SheetView.PrintInfo.@as < note.Column)
                        continue;

                    CellRange range = note.CellRange;
                    // The row test allows range.Row + RowCount + 1, so a one-row note up to two
                    // rows above TopRow still prints; the column test allows one column to the
                    // left. Notes must also be Visible and CanPrint.
                    if (this.TopRow <= (range.Row + range.RowCount + 1) && this.LeftColumn <= (range.Column + range.ColumnCount) &&
                        this.BottomRow >= range.Row && this.RightColumn >= range.Column &&
                        note.Visible && note.CanPrint)
                    {
                        // Grayscale, frozen-column and child-view flags are overridden for
                        // printing, and the saved grayscale value plus the two flags are put back
                        // once the note is done.
                        bool gray = note.IsGrayscale;
                        note.IsGrayscale = !this.SheetView.PrintInfo.ShowColor;
                        note.IgnoreFrozenColumns = true;
                        note.IgnoreChildViewWhenPrint = true;
                        // printRectWidth carries this page width only while the note prints; the
                        // previous value is restored after drawing.
                        int temp = printRectWidth;

                        printRectWidth = rectangle.Width;
                        Rectangle rect = note.Rectangle;
                        int offcol = 0;
                        int offrow = 0;
                        // TopRight is used when best fit is off or the cell has no extend data.
                        // The position decides whether the note's own column or row is included in
                        // the shift below.
                        NoteIndicatorPosition position = NoteIndicatorPosition.TopRight;

                        if (this.SheetView.PrintInfo.BestFitCols || this.SheetView.PrintInfo.aw || this.SheetView.PrintInfo.BestFitRows)
                        {
                            CellStyleInfo info = this.SheetView.GetCellExtendData(note.Row, note.Column);
                            if (info != null)
                                position = info.NoteIndicatorPosition;
                        }

                        // Sums, for every visible column from LeftColumn to endcol, how much the
                        // column width exceeds its preferred print width. Example: three columns
                        // of width 100 with preferred 80 and a TopRight note in the third gives
                        // offcol 60; with a left-side indicator the note's own column is excluded,
                        // giving 40.
                        if (this.SheetView.PrintInfo.BestFitCols || this.SheetView.PrintInfo.aw)
                        {
                            int endcol = note.Column;
                            if (position == NoteIndicatorPosition.BottomLeft || position == NoteIndicatorPosition.TopLeft)
                                endcol = endcol - 1;
                            for (int i = LeftColumn; i <= endcol; i++)
                                offcol += this.SheetView.GetColumnVisible(i) ? (int)(this.SheetView.GetColumnWidth(i) - this.SheetView.GetPreferredPrintColumnWidth(DrawingHelper.MeasureGraphics, i)) : 0;

                        }
                        // Sums, over the visible rows from TopRow up to but not including endrow,
                        // the row height minus its preferred print height. Bottom indicator
                        // positions push endrow one further, so the note's own row is counted too.
                        if (this.SheetView.PrintInfo.BestFitRows)
                        {
                            int endrow = note.Row;
                            if (position == NoteIndicatorPosition.BottomLeft || position == NoteIndicatorPosition.BottomRight)
                                endrow = endrow + 1;
                            for (int i = TopRow; i < endrow; i++)
                                offrow += this.SheetView.GetRowVisible(i) ? (int)(this.SheetView.GetRowHeight(i) - this.SheetView.GetPreferredPrintRowHeight(DrawingHelper.MeasureGraphics, i)) : 0;
                            // While the preview row is visible, every row before endrow also adds
                            // the difference between the fixed PreviewRowInfo.Height and the
                            // height measured for that row's preview.
                            for (int i = TopRow; i < endrow; i++)
                            {
                                if (this.SheetView.PreviewRowInfo.Visible)
                                {
                                    int previewHeight = this.SheetView.PreviewRowInfo.Height;
                                    int originHeight = this.SheetView.MeasurePreviewRowHeight(DrawingHelper.MeasureGraphics, i);
                                    offrow += (previewHeight - originHeight);
                                }

                            }
                        }
                        // In right-to-left sheets the column shift is negated, so the note moves
                        // right instead of left. Both shifts are then scaled by zoomFactor and
                        // rounded, e.g. offcol 60 at zoom 1.5 becomes 90.
                        if (isRTLSheet) offcol = -offcol;
                        offcol = (int)Math.Round((double)(zoomFactor * offcol));
                        offrow = (int)Math.Round((double)(zoomFactor * offrow));

                        // When the print zoom differs from the container's zoom, the note is given
                        // the print zoom temporarily; note.Rectangle and AnchorPoint are read
                        // after this call, and SetTemporaryZoomFactorAndScaleDimension(0, 0)
                        // further down undoes it.
                        if (zoomFactor != this.ZoomFactor)
                        {
                            note.SetTemporaryZoomFactorAndScaleDimension(zoomFactor, 1);
                        }

                        // The best-fit shift is subtracted from the note's screen box, then
                        // rectangle's origin is added. Example: note at (300, 120), offcol 90,
                        // offrow 0, page origin (50, 40) gives (260, 160).
                        Rectangle printRect =
                            new Rectangle(note.Rectangle.X - offcol,
                                         note.Rectangle.Y - offrow, note.Rectangle.Width, note.Rectangle.Height);
                        printRect.Offset(rectangle.X, rectangle.Y);
                        if (printRect.Width != 0 && printRect.Height != 0)
                        {
                            // drawRect grows by one pixel on each side for note.Print, while
                            // printRect itself stays the box for the anchor test and the arrow
                            // start.
                            Rectangle drawRect = printRect;
                            drawRect.Inflate(1, 1);
                            // The clip starts as the page rectangle united with the rounded
                            // PrintInfo.ae. It is then cut to a box at the page origin whose width
                            // is ah's width, or ae's when ah is empty, and whose height is bo.Y -
                            // 1 - ah.Bottom, or ae's height when bo is empty.
                            Rectangle src = System.Drawing.Rectangle.Union(rectangle, System.Drawing.Rectangle.Round(this.SheetView.PrintInfo.ae));
                            src.Intersect(new Rectangle(rectangle.X, rectangle.Y, this.SheetView.PrintInfo.ah.IsEmpty ? (int)this.SheetView.PrintInfo.ae.Width
                                : (int)this.SheetView.PrintInfo.ah.Width, this.SheetView.PrintInfo.bo.IsEmpty ?
                                      (int)this.SheetView.PrintInfo.ae.Height :
                                      (int)this.SheetView.PrintInfo.bo.Y - 1 - (int)this.SheetView.PrintInfo.ah.Bottom));
                            g.SetClip(src);

                            note.Print(g, drawRect, zoomFactor);

                            Point anchorPoint = new Point(note.AnchorPoint.X - offcol, note.AnchorPoint.Y - offrow);

                            anchorPoint.Offset(rectangle.X, rectangle.Y);

                            // An arrow is drawn only when the anchor point, shifted the same way
                            // as the box, lies outside printRect. Its colour is ShapeOutlineColor,
                            // converted to grayscale when the note prints in gray.
                            if (!printRect.Contains(anchorPoint))
                            {
                                var sc = note.IsGrayscale ? ElementWindowless.ToGrayscale(this.ShapeOutlineColor) : this.ShapeOutlineColor;
                                var pen = new Pen(sc);
                                pen.EndCap = LineCap.ArrowAnchor;

                                // The arrow's start corner depends on the anchor's position. If
                                // the anchor is right of the box's left edge, the arrow starts at
                                // the bottom-right corner when the anchor is lower and at the
                                // top-right corner otherwise. If the anchor is at or left of the
                                // left edge, it starts at the top-left corner. Example: box
                                // (10,10,100,50), anchor (200,80) starts at (110,60).
                                if (printRect.X < anchorPoint.X)
                                {
                                    if (printRect.Y < anchorPoint.Y)
                                    {
                                        DrawingHelper.DrawStyledLine(g, pen, printRect.X + printRect.Width, printRect.Y + printRect.Height, anchorPoint.X, anchorPoint.Y);
                                    }
                                    else if (printRect.Y > anchorPoint.Y)
                                    {
                                        DrawingHelper.DrawStyledLine(g, pen, printRect.X + printRect.Width, printRect.Y, anchorPoint.X, anchorPoint.Y);
                                    }
                                    else
                                    {
                                        DrawingHelper.DrawStyledLine(g, pen, printRect.X + printRect.Width, printRect.Y, anchorPoint.X, anchorPoint.Y);
                                    }
                                }
                                else if (printRect.X >= anchorPoint.X)
                                {
                                    DrawingHelper.DrawStyledLine(g, pen, printRect.X, printRect.Y, anchorPoint.X, anchorPoint.Y);
                                }
                                // The pen is created per note and disposed here, after its single
                                // use.
                                pen.Dispose();
                            }

                            g.ResetClip();
                        }

                        // Restore the page width and note state in reverse order of the overrides
                        // above, so the note is left exactly as it was before printing.
                        printRectWidth = temp;

                        if (zoomFactor != this.ZoomFactor)
                        {
                            note.SetTemporaryZoomFactorAndScaleDimension(0, 0);
                        }
                        note.IgnoreChildViewWhenPrint = false;
                        note.IgnoreFrozenColumns = false;
                        note.IsGrayscale = gray;
                    }
                }

                ((IWindowlessChildSupport)Parent).ActiveWindowlessObject = control;
            }
        }

        /// <summary>
        /// Same printing as Print(PdfGraphics) but for a GDI+ Graphics; all of the work is in
        /// PrintNotes.
        /// </summary>
        public virtual void Print(System.Drawing.Graphics g, System.Drawing.Rectangle rectangle, float zoomFactor)
        {
            this.PrintNotes(g, rectangle, zoomFactor);
        }

        /// <summary>
        /// Prints at zoom 1.0, so PrintNotes applies no scaling to the best-fit shifts.
        /// </summary>
        public virtual void Print(System.Drawing.Graphics g, System.Drawing.Rectangle rectangle)
        {
            this.PrintNotes(g, rectangle, 1.0f);
        }

        /// <summary>
        /// Paints each visible note in the cell window whose dirty area touches the current clip.
        /// The dirty area is the note box grown for the block indicator, united with a 3x3 box at
        /// the anchor and with the shadow-offset box. The note is then painted over its plain
        /// Rectangle.
        /// </summary>
        protected override void PaintElements(System.Drawing.Graphics g, Rectangle faceRect)
        {
            // Clip bounds are truncated to whole pixels; this integer rectangle is what each
            // note's dirty area is tested against.
            Rectangle cliprect = new Rectangle((int)g.ClipBounds.X, (int)g.ClipBounds.Y, (int)g.ClipBounds.Width, (int)g.ClipBounds.Height);
            faceRect.X -= this.XOffset; faceRect.Y -= this.YOffset;

            foreach (CellNote note in this.Elements)
            {
                if (note.Visible)
                {
                    CellRange range = note.CellRange;
                    // Trailing edges here are inclusive (RowCount - 1, ColumnCount - 1), which is
                    // stricter than the slack used by the print and hit-test filters.
                    if (this.TopRow <= (range.Row + range.RowCount - 1) && this.LeftColumn <= (range.Column + range.ColumnCount - 1) &&
                        this.BottomRow >= range.Row && this.RightColumn >= range.Column)
                    {

                        Rectangle r = note.Rectangle;

                        // add block indicator paint rectangle
                        int w1 = 2;
                        // The active note gets a 6-pixel margin instead of 2, but only when Parent
                        // is a RalraNo.
                        if (this.Parent != null && this.Parent is RalraNo && ((RalraNo)this.Parent).ActiveWindowlessObject == note)
                        {
                            w1 = 6;
                        }

                        Rectangle paintRect;
                        ITouchStatusProvider spread = this.Parent as ITouchStatusProvider;
                        // In touch mode the margin is added on all four sides; otherwise it only
                        // widens the right and bottom. Example: r = (10,10,100,50), w1 = 2, no
                        // touch gives (10,10,102,52), and an anchor at (200,5) widens that to
                        // (10,5,193,57).
                        if (spread != null && spread.IsTouchStatus)
                        {
                            paintRect = System.Drawing.Rectangle.Union(new Rectangle(r.X - w1, r.Y - w1, r.Width + w1 * 2, r.Height + w1 * 2), new Rectangle(note.AnchorPoint, new Size(3, 3)));
                        }
                        else
                            paintRect = System.Drawing.Rectangle.Union(new Rectangle(r.Location, new Size(r.Width + w1, r.Height + w1)), new Rectangle(note.AnchorPoint, new Size(3, 3)));

                        // add shadow rectangle
                        float shadowX = 0, shadowY = 0;
                        note.GetShadowOffset(out shadowX, out shadowY);
                        // The shadow offset is multiplied by the sheet's ScaleDimensionX, so the
                        // shadow box tracks the zoom.
                        paintRect = System.Drawing.Rectangle.Union(paintRect, new Rectangle(r.X + (int)(shadowX * this.SheetView.ScaleDimensionX),
                                    r.Y + (int)(shadowY * this.SheetView.ScaleDimensionX),
                                    r.Width,
                                    r.Height));

                        // Cutting to the non-negative quadrant drops whatever is scrolled above or
                        // left of zero; a note lying entirely there intersects to an empty
                        // rectangle and is skipped by the size test below.
                        paintRect.Intersect(new System.Drawing.Rectangle(0, 0, int.MaxValue, int.MaxValue));

                        if (paintRect.Width != 0 && paintRect.Height != 0)
                        {
                            if (paintRect.IntersectsWith(cliprect))
                            {
                                // for painting background color, the region should be the whole rectangle.
                                note.OnPaintBackground(g, r);
                                note.OnPaint(g, r);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hit-tests the visible notes in the cell window and returns the first one whose Rectangle
        /// contains the point, or null. Callers pass a raw parent point because the offsets are
        /// applied here.
        /// </summary>
        public override PSObject ChildContains(Point pt, bool ignoreTransparency)
        {
            // Converts to note coordinates by subtracting the scroll offsets and adding the
            // left/top offsets. Example: (150, 40) with XOffset 100, YOffset 0, LeftOffset 20,
            // TopOffset 10 becomes (70, 50).
            pt.Offset(-m_xOffset + m_leftOffset, -m_yOffset + m_topOffset);

            foreach (CellNote note in this.Elements)
            {
                if (note.Visible)
                {
                    CellRange range = note.CellRange;
                    // Uses the same slack as the PDF print filter: two rows above TopRow and one
                    // column left of LeftColumn still count.
                    if (this.TopRow <= (range.Row + range.RowCount + 1) && this.LeftColumn <= (range.Column + range.ColumnCount) &&
                        this.BottomRow >= range.Row && this.RightColumn >= range.Column)
                    {
                        // When notes overlap, the first match in Elements order wins.
                        if (note.Rectangle.Contains(pt.X, pt.Y))
                            return note;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the active note's grab and rotate handles priority over plain containment. The
        /// handles can lie outside the note rectangle, so they are tested first; any other point
        /// falls through to ChildContains.
        /// </summary>
        internal PSObject FindObjectAtPoint(Point pt, bool ignoreTransparency, bool fromMouseHover)
        {
            if (this.Parent is IWindowlessChildSupport)
            {
                Point p = new Point(pt.X, pt.Y);
                ElementWindowless associatedControl = ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;

                // Only the scroll offsets are removed for the handle test; ChildContains gets the
                // untouched pt because it applies the scroll and left/top offsets itself.
                p.Offset(-m_xOffset, -m_yOffset);
              

                foreach (PSObject ctrl in this.ContainedObjects)
                {
                    if (ctrl == associatedControl)
                    {
                        int handle = ctrl.GrabHandleFromPoint(p);

                        // If the active note is found but the point is on none of its handles, the
                        // loop stops and ordinary containment decides.
                        if (handle == -1 && !ctrl.PointInRotateHandle(p))
                            break;
                        else
                            return ctrl;
                    }
                }
            }
            return ChildContains(pt, ignoreTransparency);
        }

        /// <summary>
        /// Prints qualifying notes into a GDI+ Graphics. The steps mirror the PDF path, but this
        /// version also clips to the container region, handles spanned cells and the
        /// formula-display width, and saves and restores the graphics state. Notes are painted with
        /// OnPaintBackground/OnPaint in preview mode. Nothing happens unless Parent implements
        /// IWindowlessChildSupport, and printRectWidth ends at -1 either way.
        /// </summary>
        internal void PrintNotes(System.Drawing.Graphics g, Rectangle rectangle, float zoomFactor)
        {
            printRectWidth = rectangle.Width;
            if (Parent != null && Parent is IWindowlessChildSupport)
            {
                Region oldClip = g.Clip;
                Region region = null;
                // The container region narrows the clip; at a zoom other than 1 it is first passed
                // through m_l, and that derived region is disposed at the end.
                if (base.region != null)
                {
                    if (zoomFactor != 1)
                    {
                        region = this.m_l(base.region);
                        g.SetClip(region, System.Drawing.Drawing2D.CombineMode.Intersect);
                    }
                    else
                    {
                        g.SetClip(base.region, System.Drawing.Drawing2D.CombineMode.Intersect);
                    }
                }
                // Clearing the active object keeps every note in its non-active state while
                // printing; it is put back after the loop.
                PSObject control = (PSObject)((IWindowlessChildSupport)Parent).ActiveWindowlessObject;
                ((IWindowlessChildSupport)Parent).ActiveWindowlessObject = null;
                // With formulas displayed, the column widths used for the shift are doubled before
                // the preferred print widths are subtracted.
                int w = (this.SheetView.AsWorksheet().View.DisplayFormulas ? 2 : 1);

                // Right-to-left is taken from the first SpreadView's owner; with no views,
                // printing is left-to-right.
                SpreadView view = this.SheetView.SpreadViews.Count > 0 ? (SpreadView)this.SheetView.SpreadViews[0] : null;
                bool isRTLSheet = false;
                if (view != null)
                    isRTLSheet = view.Owner.RightToLeft == RightToLeft.Yes;
                else
                    isRTLSheet = false;

                foreach (CellNote note in this.ContainedObjects)
                {
                    // The range comes from GetCellRange with the best-fit flags rather than
                    // CellRange. The overlap test below uses strict less-than on the trailing
                    // edges, so a range ending exactly at TopRow is excluded.
                    CellRange range = note.GetCellRange(g, this.SheetView.PrintInfo.BestFitCols || this.SheetView.PrintInfo.aw, this.SheetView.PrintInfo.BestFitRows);
                    if (this.TopRow < (range.Row + range.RowCount) && this.LeftColumn < (range.Column + range.ColumnCount) &&
                        this.BottomRow >= range.Row && this.RightColumn >= range.Column)
                    {
                        if (this.SheetView.PrintInfo.UseMax && this.SheetView.PrintInfo.ar < note.Row || this.SheetView.PrintInfo.UseMax && this.SheetView.PrintInfo.@as < note.Column)
                            continue;

                        if (note.Visible && note.CanPrint)
                        {
                            bool gray = note.IsGrayscale;
                            note.IsGrayscale = !this.SheetView.PrintInfo.ShowColor;
                            note.IgnoreFrozenColumns = true;
                            note.IgnoreChildViewWhenPrint = true;
                            Rectangle rect = note.Rectangle;
                            int offcol = 0;
                            int offrow = 0;

                            NoteIndicatorPosition position = NoteIndicatorPosition.TopRight;
                            // The indicator position is read from note.Sheet only after the same
                            // cell has extend data on this SheetView, so both sheets are expected
                            // to agree.
                            CellStyleInfo info = this.SheetView.GetCellExtendData(note.Row, note.Column);
                            if (info != null)
                                position = note.Sheet.GetCellExtendData(note.Row, note.Column).NoteIndicatorPosition;

                            if (this.SheetView.PrintInfo.BestFitCols || this.SheetView.PrintInfo.aw)
                            {
                                int endcol = note.Column;
                                if (position == NoteIndicatorPosition.TopLeft || position == NoteIndicatorPosition.BottomLeft)
                                    endcol = endcol - 1;
                                // For a note inside a span, the shift runs to the span's last
                                // column, replacing the left-indicator adjustment. Example: a span
                                // covering columns 3..5 gives endcol 5 for any indicator position.
                                CellRange nc = this.SheetView.SpanModel.Find(note.Row, note.Column);
                                if (nc != null)
                                    endcol = nc.Column + nc.ColumnCount - 1;
                                for (int i = LeftColumn; i <= endcol; i++)
                                    offcol += this.SheetView.GetColumnVisible(i) ? (int)(this.SheetView.GetColumnWidth(i) * w - this.SheetView.GetPreferredPrintColumnWidth(g, i)) : 0;
                            }
                            if (this.SheetView.PrintInfo.BestFitRows)
                            {
                                int endrow = note.Row;
                                if (position == NoteIndicatorPosition.BottomLeft || position == NoteIndicatorPosition.BottomRight)
                                    endrow = endrow + 1;
                                // For a note inside a span, the row shift stops before the span's
                                // first row, overriding the extra row added for bottom indicators.
                                CellRange nc = this.SheetView.SpanModel.Find(note.Row, note.Column);
                                if (nc != null)
                                    endrow = nc.Row;
                                for (int i = TopRow; i < endrow; i++)
                                    offrow += this.SheetView.GetRowVisible(i) ? (int)(this.SheetView.GetRowHeight(i) - this.SheetView.GetPreferredPrintRowHeight(g, i)) : 0;
                                for (int i = TopRow; i < endrow; i++)
                                {
                                    if (this.SheetView.PreviewRowInfo.Visible)
                                    {
                                        int previewHeight = this.SheetView.PreviewRowInfo.Height;
                                        int originHeight = this.SheetView.MeasurePreviewRowHeight(g, i);
                                        offrow += (previewHeight - originHeight);
                                    }

                                }
                            }
                            // The shifts are scaled by truncation rather than rounding (25 at zoom
                            // 1.5 gives 37), and the right-to-left negation comes after scaling.
                            offrow = (int)(offrow * zoomFactor);
                            offcol = (int)(offcol * zoomFactor);

                            if (isRTLSheet) offcol = -offcol;
                            if (zoomFactor != this.ZoomFactor)
                            {
                                note.SetTemporaryZoomFactorAndScaleDimension(zoomFactor, 1);
                            }
                          
                            // The print box is two pixels wider than the note's scaled rectangle.
                            Rectangle rc = note.Rectangle;
                            Rectangle printRect =
                                new Rectangle(rc.X - offcol,
                                                rc.Y - offrow, rc.Width + 2, rc.Height);

                            if (printRect.Width != 0 && printRect.Height != 0)
                            {
                                // Graphics state is saved so the clip set for the note can be
                                // dropped again with Restore.
                                GraphicsState gs = g.Save();
                                System.Drawing.Rectangle drawRect = printRect;
                                drawRect.Inflate(1, 1);

                                float shadowX = 0, shadowY = 0;
                                note.GetShadowOffset(out shadowX, out shadowY);

                                drawRect = System.Drawing.Rectangle.Union(drawRect,
                                           new Rectangle(printRect.X + (int)(shadowX * zoomFactor),
                                        printRect.Y + (int)(shadowY * zoomFactor),
                                        printRect.Width,
                                        printRect.Height));

                                // The clip box starts at 0,0, not at rectangle's origin; its width
                                // and height follow the same ah/ae/bo choice as the PDF path.
                                var src = new RectangleF(0, 0,
                                   this.SheetView.PrintInfo.ah.IsEmpty ? this.SheetView.PrintInfo.ae.Width : this.SheetView.PrintInfo.ah.Width,
                                    this.SheetView.PrintInfo.bo.IsEmpty ? this.SheetView.PrintInfo.ae.Height : this.SheetView.PrintInfo.bo.Y - 1 - this.SheetView.PrintInfo.ah.Bottom);
                                drawRect.Intersect(System.Drawing.Rectangle.Round(src));
                                g.SetClip(src);

                                // PreviewMode is forced on only for these two paint calls and then
                                // put back to the saved value.
                                bool p = note.PreviewMode;
                                note.PreviewMode = true;
                                note.OnPaintBackground(g, printRect);
                                note.OnPaint(g, printRect);
                                note.PreviewMode = p;
                                // Restoring and saving again gives the anchor arrow a fresh state
                                // with the same src clip, free of anything the note's painting
                                // left behind.
                                g.Restore(gs);
                                gs = g.Save();

                                g.SetClip(src);

                                Point anchorPoint = new Point(note.AnchorPoint.X - offcol, note.AnchorPoint.Y - offrow);

                                // The arrow rules differ from the PDF path. Right of the left
                                // edge, the arrow starts at the bottom-right corner for a lower
                                // anchor and at the top-right corner otherwise. At or left of the
                                // left edge, all three branches start at the top-left corner.
                                if (!printRect.Contains(anchorPoint))
                                {
                                    var sc = note.IsGrayscale ? ElementWindowless.ToGrayscale(this.ShapeOutlineColor) : this.ShapeOutlineColor;
                                    var pen = new Pen(sc);
                                    pen.EndCap = LineCap.ArrowAnchor;

                                    if (printRect.X < anchorPoint.X)
                                    {
                                        if (printRect.Y < anchorPoint.Y)
                                        {

                                            g.DrawLine(pen, printRect.X + printRect.Width, printRect.Y + printRect.Height, anchorPoint.X, anchorPoint.Y);
                                        }
                                        else if (printRect.Y > anchorPoint.Y)
                                        {
                                            g.DrawLine(pen, printRect.X + printRect.Width, printRect.Y, anchorPoint.X, anchorPoint.Y);
                                        }
                                        else
                                        {
                                            g.DrawLine(pen, printRect.X + printRect.Width, printRect.Y, anchorPoint.X, anchorPoint.Y);

                                        }
                                    }
                                    else if (printRect.X >= anchorPoint.X)
                                    {
                                        if (printRect.Y < anchorPoint.Y)
                                        {
                                            g.DrawLine(pen, printRect.X, printRect.Y, anchorPoint.X, anchorPoint.Y);

                                        }
                                        else if (printRect.Y > anchorPoint.Y)
                                        {
                                            g.DrawLine(pen, printRect.X, printRect.Y, anchorPoint.X, anchorPoint.Y);

                                        }
                                        else
                                        {
                                            g.DrawLine(pen, printRect.X, printRect.Y, anchorPoint.X, anchorPoint.Y);

                                        }
                                    }



                                    pen.Dispose();
                                }
                                g.Restore(gs);
                            }
                            // The temporary print zoom is removed and the print overrides are
                            // reverted before the next note.
                            if (zoomFactor != this.ZoomFactor)
                            {
                                note.SetTemporaryZoomFactorAndScaleDimension(0, 0);
                            }
                            note.IgnoreChildViewWhenPrint = false;
                            note.IgnoreFrozenColumns = false;
                            note.IsGrayscale = gray;
                        }
                    }
                }

                ((IWindowlessChildSupport)Parent).ActiveWindowlessObject = control;
                // The saved clip is reinstated only when a container region was applied.
                if (base.region != null && oldClip != null)
                {
                    g.SetClip(oldClip, System.Drawing.Drawing2D.CombineMode.Replace);
                }
                if (region != null)
                {
                    region.Dispose();
                }
            }
            // Reset outside the Parent check, so the width is -1 after every call.
            printRectWidth = -1;
        }

        /// <summary>
        /// Runs on every root-sheet property change but acts only when ScaleDimensionX differs from
        /// the container zoom; the ZoomFactor setter then rescales all notes.
        /// </summary>
        internal void OnSheetViewPropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
        {
            if (sheetView == null)
            {
                return;
            }
            if (sheetView.ScaleDimensionX != this.ZoomFactor)
            {
                float beforedimension = sheetView.ScaleDimensionX;
                this.ZoomFactor = sheetView.ScaleDimensionX;

            }
        }

        /// <summary>
        /// Notes on row and below move down by count; NoteCollection rekeys each moved note.
        /// </summary>
        internal void RowsInserted(int row, int count)
        {
            this.notes.ShiftRows(row, count);
        }

        /// <summary>
        /// A negative offset makes ShiftRows delete the notes on the removed rows and move later
        /// notes up by count.
        /// </summary>
        internal void RowsRemoved(int row, int count, int unused)
        {
            this.notes.ShiftRows(row, -count);
        }

        /// <summary>
        /// Same as RowsRemoved for columns: notes in the removed columns are deleted and later ones
        /// move left.
        /// </summary>
        internal void ColumnsRemoved(int column, int count, int unused)
        {
            this.notes.ShiftColumns(column, -count);
        }

        /// <summary>
        /// Notes in column and to its right move right by count.
        /// </summary>
        internal void ColumnsInserted(int column, int count)
        {
            this.notes.ShiftColumns(column, count);
        }

        internal void RowsChanging(int startIndex, int rowCount, int unused)
        {
        }

        internal void ColumnsChanging(int startIndex, int columnCount, int unused)
        {
        }

        /// <summary>
        /// Returns the gap in pixels at the end of the last column viewport, before the trailing
        /// frozen columns. It is zero unless the sheet has trailing frozen columns and this
        /// container sits in the last column pane. The gap is the viewport width minus either the
        /// width of the columns that fit at the end, with ScrollBarMaxAlign, or the last non-zero
        /// scrollable column.
        /// </summary>
        public int GetXShift(SpreadView view)
        {
            int extraShift = 0;
            if (sheetView.FrozenTrailingColumnCount > 0)
            {
                // Only the container whose ColumnPane equals the view's column viewport count gets
                // a shift; that viewport's width is read at index ColumnPane - 1.
                if (this.ColumnPane == view.GetColumnViewportCount())
                {
                    int endCol = sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount;
                    double zoomFactor = sheetView.ScaleDimensionX;
                    int width = view.GetViewportWidth(this.ColumnPane - 1, true);

                    int colWidth = 0;
                    // Adds the zoomed, rounded widths of the scrollable columns, those between the
                    // leading and trailing frozen ones, stopping once the total reaches the
                    // viewport width.
                    for (int column = sheetView.FrozenColumnCount; column < endCol; column++)
                    {
                        colWidth += (int)Math.Round(sheetView.GetColumnWidth(column) * zoomFactor);
                        if (colWidth >= width)
                        {
                            break;
                        }
                    }

                    // The scrollable columns do not fill the viewport. Without ScrollBarMaxAlign
                    // only the last non-zero-width column is measured, or 0 if there is none;
                    // otherwise the full sum is kept. Example: width 300 and columns 40 and 60
                    // give a shift of 200 with max-align, or 240 without.
                    if (width > colWidth)
                    {
                        if (!view.Owner.ScrollBarMaxAlign)
                        {
                            int lastNonZeroColumnIndex = FindLastCol(endCol - 1);
                            if (lastNonZeroColumnIndex < sheetView.FrozenColumnCount)
                            {
                                colWidth = 0;
                            }
                            else
                            {
                                colWidth = (int)Math.Round(sheetView.GetColumnWidth(lastNonZeroColumnIndex) * zoomFactor);
                            }
                        }
                        extraShift = width - colWidth;
                    }
                    else
                    {
                        colWidth = 0;
                        int index = 0;

                        // Walks back from the last scrollable column until the total passes the
                        // viewport width. The column that overflowed is then subtracted, leaving
                        // the width of the columns that fit whole at the end. Example: width 300,
                        // columns of 120 give 120, 240, 360, then 240, so the shift is 60.
                        if (view.Owner.ScrollBarMaxAlign)
                        {
                            index = endCol - 1;
                            while (index >= sheetView.FrozenColumnCount)
                            {
                                colWidth += (int)Math.Round(sheetView.GetColumnWidth(index) * zoomFactor);
                                if (colWidth > width)
                                {
                                    break;
                                }
                                index--;
                            }

                            if (index >= sheetView.FrozenColumnCount && colWidth > width)
                            {
                                colWidth -= (int)Math.Round(sheetView.GetColumnWidth(index) * zoomFactor);
                            }
                        }
                        else
                        {
                            // Without max-align, only the last non-zero-width scrollable column is
                            // kept; with width 300 and a last column of 120, the shift is 180.
                            int lastNonZeroColumnIndex = FindLastCol(endCol - 1);
                            if (lastNonZeroColumnIndex < sheetView.FrozenColumnCount)
                            {
                                colWidth = 0;
                            }
                            else
                            {
                                colWidth = (int)Math.Round(sheetView.GetColumnWidth(lastNonZeroColumnIndex) * zoomFactor);
                            }
                        }

                        if (width > colWidth)
                        {
                            extraShift = width - colWidth;
                        }

                    }
                }

            }
            return extraShift;
        }


        /// <summary>
        /// Row counterpart of GetXShift. It runs the same steps over the rows between the leading
        /// and trailing frozen rows, uses GetRowHeightWithChildren so expanded child views count,
        /// and measures against the last row viewport's height.
        /// </summary>
        internal int GetRowShift(SpreadView view)
        {
            int extraShift = 0;
            if (sheetView.FrozenTrailingRowCount > 0)
            {
                if (this.RowPane == view.GetRowViewportCount())
                {
                    // Rows are scaled by ScaleDimensionX as well, the same factor the column
                    // calculation uses.
                    double zoomFactor = sheetView.ScaleDimensionX;
                    int width = view.GetViewportHeight(view.GetRowViewportCount() - 1, true);

                    int rowHeight = 0;
                    int endRow = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
                    for (int row = sheetView.FrozenRowCount; row < endRow; row++)
                    {
                        rowHeight += (int)Math.Round(GetRowHeightWithChildren(row) * zoomFactor);
                        if (rowHeight >= width)
                        {
                            break;
                        }
                    }


                    if (width > rowHeight)
                    {
                        if (!view.Owner.ScrollBarMaxAlign)
                        {
                            int lastNonZeroRowIndex = FindLastRow(endRow - 1);
                            if (lastNonZeroRowIndex < sheetView.FrozenRowCount)
                            {
                                rowHeight = 0;
                            }
                            else
                            {
                                rowHeight = (int)Math.Round(GetRowHeightWithChildren(lastNonZeroRowIndex) * zoomFactor);
                            }
                        }
                        extraShift = width - rowHeight;
                    }
                    else
                    {
                        rowHeight = 0;
                        int index = 0;

                        if (view.Owner.ScrollBarMaxAlign)
                        {
                            index = endRow - 1;
                            while (index >= sheetView.FrozenRowCount)
                            {
                                rowHeight += (int)Math.Round(GetRowHeightWithChildren(index) * zoomFactor);
                                if (rowHeight > width)
                                {
                                    break;
                                }
                                index--;
                            }

                            if (index >= sheetView.FrozenRowCount && rowHeight > width)
                            {
                                rowHeight -= (int)Math.Round(GetRowHeightWithChildren(index) * zoomFactor);
                            }
                        }
                        else
                        {
                            int lastNonZeroRowIndex = FindLastRow(endRow - 1);
                            if (lastNonZeroRowIndex < sheetView.FrozenRowCount)
                            {
                                rowHeight = 0;
                            }
                            else
                            {
                                rowHeight = (int)Math.Round(GetRowHeightWithChildren(lastNonZeroRowIndex) * zoomFactor);
                            }
                        }

                        if (width > rowHeight)
                        {
                            extraShift = width - rowHeight;
                        }
                    }
                }

            }
            return extraShift;
        }

        /// <summary>
        /// Returns a row's unzoomed height, plus the height of its expanded child views when the
        /// sheet has child relations. It returns 0 when no sheet is linked.
        /// </summary>
        private int GetRowHeightWithChildren(int row)
        {
            if (sheetView == null)
            {
                return 0;
            }
            int rowHeight = sheetView.GetRowHeight(row);
            if (sheetView.ChildRelationCount > 0 &&
                sheetView.IsRowExpanded(row))
            {
                SpreadView currentView = null;
                // Child views are measured with the SpreadView owned by this container's Parent;
                // if none matches, only the plain row height is returned.
                foreach (SpreadView view in sheetView.SpreadViews)
                {
                    if (view.Owner == this.Parent)
                    {
                        currentView = view;
                        break;
                    }
                }

                if (currentView != null)
                {
                    int accHeight = 0;

                    for (int i = 0; i < sheetView.ChildRelationCount; i++)
                    {
                        SheetView child = sheetView.FindChildView(row, i);
                        if (child != null)
                        {
                            accHeight += currentView.MeasureViewWidth(child);
                        }
                    }

                    double zoomFactor = sheetView.ScaleDimensionX;

                    // Child sizes are measured in zoomed pixels, so they are divided by the zoom
                    // to stay in the same units as GetRowHeight; callers multiply by the zoom
                    // again. Example: 150 at zoom 1.5 adds 100.
                    rowHeight += System.Convert.ToInt32(Math.Round(accHeight / zoomFactor));
                }
            }
            return rowHeight;
        }

        /// <summary>
        /// Steps back from row while rows have zero height and returns the first non-zero one.
        /// Index 0 is returned even when it is zero, and an out-of-range start is returned as is.
        /// Example: heights 20, 0, 0 at rows 7..9, starting at 9, gives 7.
        /// </summary>
        private int FindLastRow(int row)
        {
            int lastNonZeroIndex = row;
            if (sheetView != null)
            {
                while (lastNonZeroIndex > 0 && lastNonZeroIndex < sheetView.RowCount && sheetView.GetRowHeight(lastNonZeroIndex) == 0)
                {
                    lastNonZeroIndex--;
                }
            }
            return lastNonZeroIndex;
        }

        /// <summary>
        /// Column version of FindLastRow: steps back over zero-width columns, stopping at 0 or at
        /// the first non-zero width.
        /// </summary>
        private int FindLastCol(int col)
        {
            int lastNonZeroIndex = col;
            if (sheetView != null)
            {
                while (lastNonZeroIndex > 0 && lastNonZeroIndex < sheetView.ColumnCount && sheetView.GetColumnWidth(lastNonZeroIndex) == 0)
                {
                    lastNonZeroIndex--;
                }
            }
            return lastNonZeroIndex;
        }

        /// <summary>
        /// A click while the editor is open commits the text to the note's Comment, hides the
        /// editor and deletes the note if the text is empty; the click itself then goes no further.
        /// Otherwise normal base handling applies.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (noteEditor != null && noteEditor.Visible)
            {
                m_editingNote.Comment = noteEditor.Text;
                noteEditor.Visible = false;
                if (noteEditor.Text == null || noteEditor.Text.Length == 0)
                {
                    this.RemoveNoteAt((m_editingNote).Row, (m_editingNote).Column);
                }
            }
            else
            {
                base.OnMouseDown(e);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowPane
        {
            // The pane indexes are assigned from outside and only read by GetXShift and
            // GetRowShift.
            get { return m_rowPane; }
            set { m_rowPane = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnPane
        {
            get { return m_colPane; }
            set { m_colPane = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int XOffset
        {
            get { return m_xOffset; }
            // Stores the new offset and tells the active note of the old and new values, but only
            // when that note belongs to this container. A non-null Parent must implement
            // IWindowlessChildSupport, since it is cast without a check.
            set
            {
                int oxoffset = m_xOffset;
                m_xOffset = value;

                if (this.Parent != null)
                {
                    object currentWindowlessElement = ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;

                    if (currentWindowlessElement != null && currentWindowlessElement is CellNote && this.ContainedObjects.Contains(currentWindowlessElement))
                    {
                        ((CellNote)currentWindowlessElement).ParentXOffsetChanged(oxoffset, value);
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int YOffset
        {
            get { return m_yOffset; }
            // Vertical twin of XOffset: the active note of this container gets
            // ParentYOffsetChanged with the old and new offsets.
            set
            {
                int oyoffset = m_yOffset;
                m_yOffset = value;
                if (this.Parent != null)
                {
                    object currentWindowlessElement = ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;

                    if (currentWindowlessElement != null && currentWindowlessElement is CellNote && this.ContainedObjects.Contains(currentWindowlessElement))
                    {
                        ((CellNote)currentWindowlessElement).ParentYOffsetChanged(oyoffset, value);
                    }
                }
            }
        }

        /// <summary>
        /// Returning false keeps the fixed BackColor out of designer serialization.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ShouldSerializeBackColor()
        {
            return false;
        }

        /// <summary>
        /// Writes to the base property directly, because this class's BackColor setter discards
        /// assignments.
        /// </summary>
        public override void ResetBackColor()
        {
            base.BackColor = System.Drawing.Color.Transparent;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] // hide from PSSheetEditor
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // no-op
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] // hide from PSSheetEditor
        public override Picture BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                // no-op
            }
        }

        /// <summary>
        /// Movement, sizing, focus and text of the container itself are fixed. The getters return
        /// constants and the setters discard every value, so notes move and size on their own but
        /// the container does not.
        /// </summary>
        [DefaultValue(Moving.None)]
        public override Moving CanMove
        {
            get
            {
                return Moving.None;
            }
            set
            {
                // no-op
            }
        }

        [DefaultValue(Sizing.None)]
        public override Sizing CanSize
        {
            get
            {
                return Sizing.None;
            }
            set
            {
                // no-op
            }
        }

        [DefaultValue(false)]
        public override bool CanFocus
        {
            get
            {
                return false;
            }
            set
            {
                // no-op
            }
        }

        [DefaultValue(null)]
        public override string Text
        {
            get
            {
                return null;
            }
            set
            {
                // no-op
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] // hide from PSSheetEditor
        public override PSGradient Gradient
        {
            get
            {
                return base.Gradient;
            }
            set
            {
                // no-op
            }
        }

        /// <summary>
        /// The getter reads base.ParentPriv and the setter discards values, so assigning Parent
        /// through this property has no effect.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] // hide from PSSheetEditor
        public override System.Windows.Forms.Control Parent
        {
            get
            {
                return base.ParentPriv;
            }
            set
            {
                // no-op
            }
        }

        /// <summary>
        /// Checked only by DoDoubleClick; an editor that is already open is not closed when this
        /// turns false.
        /// </summary>
        [DefaultValue(true)]
        public virtual bool AllowNoteEdit
        {
            get { return this.m_allowNoteEdit; }
            set { this.m_allowNoteEdit = value; }
        }

        internal bool IsNoteEditorVisible()
        {
            if (noteEditor == null)
            {
                return false;
            }
            return noteEditor.Visible;
        }

        /// <summary>
        /// Forwards a mouse press to the note under the pointer or, failing that, to the active
        /// note when the press lands on one of its grab or rotate handles. Coordinates are
        /// translated into note space first.
        /// </summary>
        public override void DoMouseDown(object sender, MouseEventArgs e)
        {
            if (this.Parent == null)
            {
                return;
            }
            Point pt = new Point(e.X, e.Y);
            // ChildContains gets the raw point because it removes the offsets itself; the handle
            // test below translates its own copy.
            PSObject contained = ChildContains(pt, true);
            if (contained == null && this.Parent is IWindowlessChildSupport)
            {
                ElementWindowless associatedControl = ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;

                pt.Offset(-m_xOffset + m_leftOffset, -m_yOffset + m_topOffset);


                foreach (PSObject ctrl in this.ContainedObjects)
                {
                    if (ctrl == associatedControl)
                    {
                        int handle = ctrl.GrabHandleFromPoint(pt);

                        if (handle == -1 && !ctrl.PointInRotateHandle(pt))
                            break;
                        else
                        {
                            contained = ctrl;
                            break;
                        }
                    }
                }
            }

            if (contained != null)
            {
                if (contained != this)
                {
                    // The forwarded event carries the translated coordinates with the same button,
                    // clicks and delta.
                    e = new MouseEventArgs(e.Button, e.Clicks, e.X - m_xOffset + m_leftOffset, e.Y - m_yOffset + m_topOffset, e.Delta);
                    contained.DoMouseDown(sender, e);
                }
            }
        }


        /// <summary>
        /// Moves go only to the active note, and only when it belongs to this container, so a drag
        /// continues even when the pointer leaves the note. With an IWindowlessChildSupport parent
        /// and no active note here, the move is dropped; without such a parent, base handling runs.
        /// </summary>
        public override void DoMouseMove(object sender, MouseEventArgs e)
        {
            if (this.Parent != null)
            {
                if (this.Parent is IWindowlessChildSupport)
                {
                    ElementWindowless mdiChildCtrl = ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;
                    if (mdiChildCtrl != null && this.ContainedObjects.Contains(mdiChildCtrl))
                    {
                        e = new MouseEventArgs(e.Button, e.Clicks, e.X - m_xOffset + m_leftOffset, e.Y - m_yOffset + m_topOffset, e.Delta);

                        mdiChildCtrl.DoMouseMove(sender, e);

                        return;
                    }
                }
                else
                {
                    base.DoMouseMove(sender, e);

                }
            }
        }

        /// <summary>
        /// Adds both the scroll offsets and the left/top offsets to the point.
        /// </summary>
        internal Point ToParentPoint(Point p)
        {
            return new Point(p.X + m_xOffset + m_leftOffset, p.Y + m_yOffset + m_topOffset);
        }

        /// <summary>
        /// Base handling runs first, then the release is forwarded to the note under the original
        /// point in translated coordinates.
        /// </summary>
        public override void DoMouseUp(object sender, MouseEventArgs e)
        {
            base.DoMouseUp(sender, e);

            PSObject ctrl = ChildContains(e.Location, true);
            if (ctrl != null)
            {
                if (ctrl != this)
                {
                    e = new MouseEventArgs(e.Button, e.Clicks, e.X - m_xOffset + m_leftOffset, e.Y - m_yOffset + m_topOffset, e.Delta);
                    ctrl.DoMouseUp(sender, e);
                }
            }
            if ((this.Parent != null) && (this.ZoomFactor == 1.0F) && m_editingNote != null)
            {
                // after mouse up, need a repaint for remove the move/block cell indicator.
                this.Parent.Invalidate(this.Rectangle, false);
            }
        }

        /// <summary>
        /// Wires a newly added note to this container. It subscribes to the note's five events
        /// (undone in ElementDeletedNotify) and points the note at this sheet. When Parent is set,
        /// it calls m_bi with the parent and raises Changed and NoteCreated. Unless o is a
        /// CellsEditorForm, Redraw is switched off for those calls and back on afterwards.
        /// </summary>
        public override void ElementNotify(object o, object element)
        {
            if (element is CellNote)
            {
                CellNote note = (CellNote)element;
                note.Moved += new EventHandler(this.OnNoteMoved);
                note.Sized += new EventHandler(this.OnNoteResized);
                note.Changed += new EventHandler(this.OnNoteChanged);
                note.UIChanging += new EventHandler(this.OnUIChanging);
                note.UIChangeComplete += new EventHandler(this.OnUIChangeComplete);
                ((CellNote)element).Sheet = this.SheetView;
            }
            if (element is PSObject && (this.Parent != null))
            {
                if (!(o is CellsEditorForm))
                {
                    ((PSObject)element).Redraw = false;
                }
                ((PSObject)element).m_bi(this.Parent, false, false);
                this.OnChanged(element, EventArgs.Empty);
                this.OnNoteCreated(element, EventArgs.Empty);
                if (!(o is CellsEditorForm))
                {
                    ((PSObject)element).Redraw = true;
                }

            }
        }

        /// <summary>
        /// Relays a note's UIChangeComplete as this container's own.
        /// </summary>
        private void OnUIChangeComplete(object sender, EventArgs e)
        {
            this.FireUIChangeComplete();
        }

        /// <summary>
        /// Relays a note's UIChanging through m_ah with the same event arguments.
        /// </summary>
        private void OnUIChanging(object sender, EventArgs e)
        {
            this.m_ah(e);
        }

        internal event ObjectChangedEventHandler NoteChanged;

        /// <summary>
        /// The note's arguments are cast to ObjectChangedEventArgs, so a note raising Changed with
        /// any other EventArgs type throws here. The container replaces the note as sender.
        /// </summary>
        private void OnNoteChanged(object sender, EventArgs e)
        {
            if (NoteChanged != null)
            {
                NoteChanged(this, (ObjectChangedEventArgs)e);
            }
        }

        /// <summary>
        /// Removes the five handlers ElementNotify added. Unsubscribing with a new delegate works
        /// because delegates compare equal when their target and method match.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)] // hide from PSSheetEditor
        public override void ElementDeletedNotify(object o, object element)
        {
            if (element is CellNote)
            {
                CellNote note = (CellNote)element;
                note.Moved -= new EventHandler(this.OnNoteMoved);
                note.Sized -= new EventHandler(this.OnNoteResized);
                note.UIChanging -= new EventHandler(this.OnUIChanging);
                note.UIChangeComplete -= new EventHandler(this.OnUIChangeComplete);
                note.Changed -= new EventHandler(this.OnNoteChanged);
            }
        }

        /// <summary>
        /// Forwards a note's Sized event with the note as sender.
        /// </summary>
        private void OnNoteResized(object sender, EventArgs e)
        {
            if (this.NoteSized != null)
            {
                this.NoteSized(sender, e);
            }
        }

        /// <summary>
        /// Forwards a note's Moved event with the note as sender.
        /// </summary>
        private void OnNoteMoved(object sender, EventArgs e)
        {
            if (this.NoteMoved != null)
            {
                this.NoteMoved(sender, e);
            }
        }


        /// <summary>
        /// Opens the shared TextBox over the note under the mouse, if editing is allowed and the
        /// sheet is not read-only. The editor takes the note's text, position, size, font (scaled
        /// by the sheet zoom) and colours. It is committed by Ctrl+Enter, Escape, Tab, losing focus
        /// or a click on the container.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)] // hide from PSSheetEditor
        public override void DoDoubleClick(object sender, EventArgs e)
        {
            if (this.Parent == null)
            {
                return;
            }

            PSObject contained = null;

            // The position is read in screen coordinates when the double-click is handled and
            // converted to Parent client coordinates for the hit test.
            Point p = System.Windows.Forms.Control.MousePosition;

            // notes cannot be edited while the sheet is read-only
            if (this.sheetView != null && this.sheetView.EffectiveOperationMode == OperationMode.ReadOnly)
            {
                return;
            }
            // Editing requires AllowNoteEdit and the container to be both Visible and Enabled.
            if (this.AllowNoteEdit && this.Visible && this.Enabled)
            {
                if ((contained = this.ChildContains(this.Parent.PointToClient(p), true)) != null)
                {
                    m_editingNote = (CellNote)contained;
                    // When the hit note's p_g is set, no editor is opened; m_editingNote still
                    // refers to that note.
                    if (m_editingNote.p_g)
                    {
                        return;
                    }

                    // Any open touch strip on a RalraNo parent is hidden and closed so it does not
                    // cover the editor.
                    RalraNo control = this.Parent as RalraNo;
                    if (control != null)
                    {
                        if (control.isTouchStripVisible)
                        {
                            control.isTouchStripVisible = false;
                        }
                        if (control.touchStrip != null)
                        {
                            control.touchStrip.Close();
                        }
                    }
                    if (m_editingNote != null)
                    {

                        m_editingNote.n = false;
                    }

                    // The editor is built once with multi-line, word-wrapped, Return-accepting
                    // settings and added to Parent's controls. The key and focus handlers attached
                    // here serve every later edit.
                    if (this.noteEditor == null)
                    {
                        this.noteEditor = new TextBox();
                        this.noteEditor.Visible = false;
                        this.noteEditor.Parent = this.Parent;
                        this.noteEditor.AutoSize = false;
                        this.noteEditor.Multiline = true;
                        this.noteEditor.AcceptsReturn = true;
                        this.noteEditor.WordWrap = true;
                        this.noteEditor.BorderStyle = BorderStyle.FixedSingle;

                        this.noteEditor.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnNoteEditorKeyDown);
                        this.noteEditor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnNoteEditorKeyPress);
                        this.noteEditor.LostFocus += new EventHandler(this.OnNoteEditorLostFocus);
                        this.Parent.Controls.Add(this.noteEditor);
                    }

                    // With formulas displayed, the editor is twice the note's width, matching the
                    // doubled column widths used in PrintNotes.
                    int w = (this.sheetView != null && this.sheetView.AsWorksheet().View.DisplayFormulas ? 2 : 1);

                    noteEditor.Text = m_editingNote.Comment;
                    noteEditor.SelectionStart = noteEditor.Text.Length;
                    noteEditor.SelectionLength = 0;
                    // The note location is turned into parent coordinates by adding the scroll
                    // offsets and subtracting the left/top offsets. Example: note at (70, 50),
                    // XOffset 100, LeftOffset 20 gives x = 150.
                    noteEditor.SetBounds(m_editingNote.Location.X + m_xOffset - this.m_leftOffset,
                                          m_editingNote.Location.Y + m_yOffset - this.m_topOffset,
                                          m_editingNote.Width * w,
                                          m_editingNote.Height);
                    System.Drawing.Font font = m_editingNote.Font;
                    if (font == null)
                    {
                        font = System.Windows.Forms.Control.DefaultFont;
                    }
                    // At any zoom other than 1, a new Font of size × zoom is created (e.g. 9pt at
                    // 1.5 becomes 13.5pt) and flagged, so CommitNoteEdit can dispose it.
                    float z = this.sheetView.ZoomFactor;
                    if (z != 1)
                    {
                        float size = font.Size * z;
                        font = new System.Drawing.Font(font.FontFamily, size, font.Style);
                        this.m_scaledAtEditingStart = true;
                    }
                    // A transparent note colour cannot be shown by the TextBox, so the system
                    // default back or fore colour is used instead.
                    if (m_editingNote.BackColor != System.Drawing.Color.Transparent)
                        noteEditor.BackColor = m_editingNote.BackColor;
                    else
                        noteEditor.BackColor = System.Windows.Forms.Control.DefaultBackColor;

                    if (m_editingNote.ForeColor != System.Drawing.Color.Transparent)
                        noteEditor.ForeColor = m_editingNote.ForeColor;
                    else
                        noteEditor.ForeColor = System.Windows.Forms.Control.DefaultForeColor;


                    noteEditor.Font = font;
                    noteEditor.Visible = true;
                    noteEditor.Focus();
                    noteEditor.BringToFront();
                }
            }
        }

        /// <summary>
        /// Returns true for Delete and for the Ctrl/Shift clipboard shortcuts, and false for every
        /// other key. It returns false whenever no editor or editing note exists. Escape, or Tab
        /// without Control, commits the edit and returns focus to Parent before returning false.
        /// </summary>
        internal bool IsEditorKey(Keys keyData)
        {
            Keys key = (keyData & Keys.KeyCode);
            Keys modifiers = (keyData & Keys.Modifiers);
            if (noteEditor == null || m_editingNote == null)
            {
                return false;
            }
            if (key == Keys.Delete)
            {
                return true;
            }
            if ((key == Keys.C && modifiers == Keys.Control) ||
                (key == Keys.Insert && modifiers == Keys.Control) ||
                (key == Keys.X && modifiers == Keys.Control) ||
                (key == Keys.Delete && modifiers == Keys.Shift) ||
                (key == Keys.V && modifiers == Keys.Control) ||
                (key == Keys.Insert && modifiers == Keys.Shift))
            {
                return true;
            }
            if (key == Keys.Escape || (key == Keys.Tab && (keyData & Keys.Control) != Keys.Control))
            {
                CommitNoteEdit();
                Parent.Focus();
                return false;
            }
            return false;
        }

        /// <summary>
        /// Ctrl+Enter commits; a plain Enter stays in the text as a new line because AcceptsReturn
        /// is set.
        /// </summary>
        protected virtual void OnNoteEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                this.CommitNoteEdit();
            }
        }

        protected virtual void OnNoteEditorKeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Hides the editor, restores its default font if a scaled one was made, and writes the
        /// text into both Comment and Text of the editing note. It clears DisplayText, fires the
        /// note's UIChangeComplete and deletes the note when the text is empty. The static guard
        /// turns nested calls from the LostFocus raised by hiding into no-ops.
        /// </summary>
        internal void CommitNoteEdit()
        {
            if (!isClosingEditor && this.noteEditor != null)
            {
                isClosingEditor = true;
                this.noteEditor.Visible = false;

                // The scaled font is disposed only if the sheet zoom is still not 1 at commit
                // time; after it is swapped out, the editor uses the default font for the next
                // edit.
                float z = this.sheetView.ZoomFactor;
                if (z != 1)
                {
                    System.Drawing.Font font = noteEditor.Font;
                    if (m_scaledAtEditingStart)
                    {
                        noteEditor.Font = System.Windows.Forms.Control.DefaultFont;
                        font.Dispose();
                        m_scaledAtEditingStart = false;
                    }
                }

                if (m_editingNote != null)
                {
                    // Comment and Text receive the same string, and DisplayText is cleared so the
                    // note shows the new text.
                    m_editingNote.Comment = m_editingNote.Text = noteEditor.Text;

                    m_editingNote.DisplayText = null;

                    m_editingNote.FireUIChangeComplete();
                    if (this.noteEditor != null)
                    {
                        // An empty text deletes the note at its cell rather than keeping an empty
                        // note.
                        if (this.noteEditor.Text == null || this.noteEditor.Text.Length == 0)
                        {
                            if (this.m_editingNote != null)
                            {
                                this.RemoveNoteAt(this.m_editingNote.Row, this.m_editingNote.Column);
                            }
                        }
                    }

                    m_editingNote = null;
                }
                isClosingEditor = false;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)] // hide from PSSheetEditor
        protected virtual void OnNoteEditorLostFocus(object sender, EventArgs e)
        {
            this.CommitNoteEdit();
        }

        /// <summary>
        /// Moves the notes of one block to another block of the same size; -1 for a start means
        /// from 0 and -1 for a count means to the sheet's full row or column count. Notes inside
        /// the source are collected and moved by the offset between the two starts. Notes in the
        /// target that are not in the source are deleted. Example: rows 2..3 (inRow1 2, rowCount 2)
        /// to row 5 with columns -1: a note at (3,1) goes to (6,1) and one at (5,0) is removed.
        /// </summary>
        internal void MoveNotesInRange(int inRow1, int inColumn1, int inRow2, int inColumn2, int rowCount, int columnCount)
        {
            int testColumn1Min = (inColumn1 != -1 ? inColumn1 : 0);
            int testColumn1Max = (columnCount != -1 ? testColumn1Min + columnCount : this.SheetView.ColumnCount);
            int testRow1Min = (inRow1 != -1 ? inRow1 : 0);
            int testRow1Max = (rowCount != -1 ? testRow1Min + rowCount : this.SheetView.RowCount);
            int testColumn2Min = (inColumn2 != -1 ? inColumn2 : 0);
            int testColumn2Max = (columnCount != -1 ? testColumn2Min + columnCount : this.SheetView.ColumnCount);
            int testRow2Min = (inRow2 != -1 ? inRow2 : 0);
            int testRow2Max = (rowCount != -1 ? testRow2Min + rowCount : this.SheetView.RowCount);
            List<CellNote> moveNotes = new List<CellNote>();
            // The loop runs backwards because RemoveNoteAt removes from the same Elements list
            // being indexed.
            for (int i = this.Elements.Count - 1; i >= 0; i--)
            {
                CellNote cell = (CellNote)this.Elements[i];
                bool delRow = IsOverRange(testRow1Min, testColumn1Min, testRow1Max, testColumn1Max, cell);
                bool move = IsOverRange(testRow2Min, testColumn2Min, testRow2Max, testColumn2Max, cell);

                if (delRow)
                {
                    moveNotes.Add(cell);
                }
                else if (move && !delRow)
                {
                    this.RemoveNoteAt(cell.Row, cell.Column);
                }
            }
            // NoteCollection removes all collected notes before re-adding any of them at the new
            // cells, so no moved note collides with another moved note's old key.
            this.notes.MoveNotes(moveNotes, testRow2Min - testRow1Min, testColumn2Min - testColumn1Min);
        }

        /// <summary>
        /// The bounds are half-open: min is inside, max is outside.
        /// </summary>
        private bool IsOverRange(int minRow, int minCol, int maxRow, int maxCol, CellNote cell)
        {
            return (cell.Row >= minRow && cell.Row < maxRow && (cell.Column >= minCol && cell.Column < maxCol));
        }

        /// <summary>
        /// Looks the note up by cell through the key map and removes it; returns false when the
        /// cell has no note.
        /// </summary>
        internal bool RemoveNoteAt(int row, int column)
        {
            CellNote note = this.FindNote(row, column);
            if (note != null)
            {
                this.ContainedObjects.Remove(note);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a note scaled to the sheet's current ScaleDimensionX and returns the index from
        /// Add, or -1 for a null note or a negative row. An existing note on the same cell is
        /// removed first, so each cell holds at most one note.
        /// </summary>
        internal int AddNote(CellNote item)
        {
            if (item == null || item.Row < 0)
                return -1;

            item.container = this;
            int oldrow = item.Row;
            int oldcol = item.Column;
            // Scaling happens before the lookup; the note's ZoomFactor is recorded only when it is
            // not 1, so the ZoomFactor setter does not try to undo a scale of 1.
            float f = sheetView.ScaleDimensionX;
            item.Scale(f);
            item.UpdateZoomRect();
            if (f != 1)
            {
                item.ZoomFactor = f;
            }
            CellNote oldnote = this.FindNote(oldrow, oldcol);
            if (oldnote != null)
                this.ContainedObjects.Remove(oldnote);
            return this.ContainedObjects.Add(item, true);
        }

        /// <summary>
        /// Exposes the keyed NoteCollection to the base class, so the base paint and element
        /// handling work on the same notes.
        /// </summary>
        protected override Elements Elements
        {
            get { return notes; }
        }

        /// <summary>
        /// Replaces the collection with an empty one; notes held before are dropped along with
        /// their key map.
        /// </summary>
        protected override void ResetElements()
        {
            notes = new NoteCollection();
        }

        /// <summary>
        /// The lookup key carries this SheetView, so the row is mapped through the sheet's IMapper
        /// exactly as the stored keys are.
        /// </summary>
        internal CellNote FindNote(int row, int col)
        {
            return notes.GetNote(new NoteKey(row, col, this.SheetView));
        }

        /// <summary>
        /// The AllowNoteEdit element is written after the base content, which is the order
        /// Deserialize expects.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            bool retValue = base.Serialize(w);
            w.WriteElementString("AllowNoteEdit", this.m_allowNoteEdit.ToString(CultureInfo.InvariantCulture));

            return retValue;
        }

        /// <summary>
        /// After the base content, reads one node and, if it is an AllowNoteEdit element, reads its
        /// text and end node. A missing element leaves the current value but still consumes that
        /// node. Redraw is off while reading.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            this.Redraw = false;
            bool retValue = base.Deserialize(r);
            r.Read();
            if ((r.NodeType == XmlNodeType.Element) && r.Name.Equals("AllowNoteEdit"))
            {
                r.Read();
                // The text is lower-cased before XmlConvert.ToBoolean, which accepts only
                // lowercase "true"/"false" or "1"/"0".
                this.m_allowNoteEdit = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                r.Read();
            }
            this.Redraw = true;
            return retValue;
        }

        /// <summary>
        /// Undoes the constructor's subscription to the root sheet and drops the sheet link;
        /// DetachListeners runs first whether or not a sheet is linked.
        /// </summary>
        internal void DetachSheetView()
        {
            DetachListeners();
            if (this.sheetView != null)
            {
                this.sheetView.GetRootSheet().PropertyChanged -= new SheetViewPropertyChangeEventHandler(this.OnSheetViewPropertyChanged);
                this.sheetView = null;
            }
        }

        /// <summary>
        /// Returns the current subscriber delegate, or null when nobody is subscribed; the two
        /// methods below do the same for NoteMoved and NoteCreated.
        /// </summary>
        internal EventHandler GetNoteSizedHandler()
        {
            return this.NoteSized;
        }

        internal EventHandler GetNoteMovedHandler()
        {
            return this.NoteMoved;
        }

        internal EventHandler GetNoteCreatedHandler()
        {
            return this.NoteCreated;
        }

        /// <summary>
        /// Sort key of NoteCollection's index map. It stores the row in the sheet's mapped index
        /// space when the sheet's data model is an IMapper, and Row maps it back. Ordering and
        /// equality compare the stored row, then Column.
        /// </summary>
        private struct NoteKey : IComparable, IComparable<NoteKey>
        {
            private CellNote note;
            private SheetView sheet;
            private int row;
            public int Column;

            public NoteKey(int row, int col, SheetView sheetview)
            {
                // Assigning a default value first makes every field definitely assigned, which C#
                // requires before a struct constructor may call the Row property setter.
                this = new NoteKey();
                this.sheet = sheetview;
                this.Row = row;
                this.Column = col;
            }

            public NoteKey(CellNote note)
            {
                this = new NoteKey();
                this.sheet = null;
                this.note = note;
                this.Row = note.Row;
                this.Column = note.Column;
            }

            /// <summary>
            /// A key built from coordinates uses the sheet it was given; a key built from a note
            /// uses the note's current Sheet.
            /// </summary>
            private SheetView Sheet
            {
                get
                {
                    if (sheet != null)
                    {
                        return sheet;
                    }
                    else if (note != null)
                    {
                        return note.Sheet;
                    }
                    else
                        return null;
                }
            }

            /// <summary>
            /// With a linked sheet whose isUpdateNeeded is false and whose data model is an
            /// IMapper, the stored row is converted back through GetModelIndexFromTargetIndex;
            /// otherwise the stored value is returned unchanged.
            /// </summary>
            public int Row
            {
                get
                {
                    if (Sheet != null && !Sheet.isUpdateNeeded)
                    {
                        if (Sheet.DataModel is IMapper)
                        {
                            IMapper mapper = (IMapper)Sheet.DataModel;
                            return mapper.GetModelIndexFromTargetIndex(this.row);
                        }
                    }
                    return this.row;
                }
                // Under the same conditions the incoming row is converted with GetIndex before it
                // is stored, so keys for the same cell match whichever constructor built them.
                private set
                {
                    if (Sheet != null && !Sheet.isUpdateNeeded)
                    {
                        if (Sheet.DataModel is IMapper)
                        {
                            IMapper mapper = (IMapper)Sheet.DataModel;
                            this.row = mapper.GetIndex(value);
                        }
                        else
                            this.row = value;
                    }
                    else
                        this.row = value;
                }
            }

            public int CompareTo(object obj)
            {
                NoteKey other = (NoteKey)obj;
                return CompareTo(other);
            }

            /// <summary>
            /// Orders by the stored row and then by Column, which gives SortedList its row-major
            /// order.
            /// </summary>
            public int CompareTo(NoteKey other)
            {
                int compare = this.row.CompareTo(other.row);
                if (compare == 0)
                {
                    compare = this.Column.CompareTo(other.Column);
                }
                return compare;
            }

            /// <summary>
            /// XOR makes mirrored cells such as (1,2) and (2,1) share a hash; Equals tells them
            /// apart. SortedList itself orders keys through CompareTo.
            /// </summary>
            public override int GetHashCode()
            {
                return (this.row ^ this.Column);
            }

            /// <summary>
            /// obj is unboxed as a NoteKey, so comparing with any other type or with null throws.
            /// </summary>
            public override bool Equals(object obj)
            {
                NoteKey other = (NoteKey)obj;
                return CompareTo(other) == 0;
            }
        }

        /// <summary>
        /// Keeps notes in the base list and maps each note's cell key to its list index in a
        /// SortedList, so lookups by cell and membership tests use the map instead of scanning.
        /// Every insert or removal shifts the stored indexes to keep the map in step with the list.
        /// A note's Row and Column must not change while it is stored, because its key is rebuilt
        /// from them on removal.
        /// </summary>
        private class NoteCollection : Elements
        {
            private SortedList notes;

            /// <summary>
            /// Moves notes at or after row by offset. For a negative offset the removed rows' notes
            /// are deleted first, and the move starts below the removed block. Example: row 3,
            /// offset -2 deletes notes on rows 3 and 4, and a note on row 7 moves to 5. With row 3,
            /// offset +2, a note on row 3 moves to 5.
            /// </summary>
            public void ShiftRows(int row, int offset)
            {
                int newRow = row;

                if (offset < 0)
                {
                    newRow -= offset;
                    int endRow = row - offset - 1;

                    ArrayList removeList = new ArrayList(notes.Count);
                    // The keys are copied before deleting, because removing from the SortedList
                    // while enumerating its live Keys would throw.
                    removeList.AddRange(notes.Keys);
                    foreach (NoteKey key in removeList)
                    {
                        if (key.Row >= row && key.Row <= endRow)
                        {
                            CellNote cmt = GetNote(key);
                            this.Remove(cmt);
                        }
                    }
                }

                // Each affected note is removed before any is re-added with its new row, so a
                // moved note never lands on a key still held by a note not yet moved.
                if (notes.Count > 0)
                {
                    List<CellNote> removedComments = new List<CellNote>();

                    foreach (NoteKey key in notes.Keys)
                    {
                        if (key.Row >= newRow)
                            removedComments.Add(GetNote(key));
                    }

                    foreach (CellNote comment in removedComments)
                    {
                        this.Remove(comment);
                    }
                    foreach (CellNote comment in removedComments)
                    {
                        comment.Row += offset;
                        this.Add(comment, true);
                    }

                }
            }

            /// <summary>
            /// Column version of ShiftRows: deletes notes in removed columns for a negative offset,
            /// then rekeys every note at or after the first remaining column.
            /// </summary>
            public void ShiftColumns(int col, int offset)
            {
                int newCol = col;
                if (offset < 0)
                {
                    newCol -= offset;
                    int endCol = col - offset - 1;

                    ArrayList removeList = new ArrayList(notes.Count);
                    removeList.AddRange(notes.Keys);

                    foreach (NoteKey key in removeList)
                    {
                        if (key.Column >= col && key.Column <= endCol)
                        {
                            CellNote cmt = GetNote(key);
                            this.Remove(cmt);
                        }
                    }
                }

                if (notes.Count > 0)
                {
                    List<CellNote> removedComments = new List<CellNote>();

                    foreach (NoteKey key in notes.Keys)
                    {
                        if (key.Column >= newCol)
                            removedComments.Add(GetNote(key));
                    }

                    foreach (CellNote comment in removedComments)
                    {
                        this.Remove(comment);
                    }
                    foreach (CellNote comment in removedComments)
                    {
                        comment.Column += offset;
                        this.Add(comment, true);
                    }
                }
            }

            /// <summary>
            /// Removes all given notes, then re-adds each with its row and column moved by the
            /// offsets. Text is saved before and written back after the coordinate change, so each
            /// note keeps the text it had.
            /// </summary>
            public void MoveNotes(List<CellNote> movedNotes, int rowOffset, int columnOffset)
            {
                foreach (CellNote comment in movedNotes)
                {
                    this.Remove(comment);
                }
                foreach (CellNote comment in movedNotes)
                {
                    string text = comment.Text;
                    comment.Column += columnOffset;
                    comment.Row += rowOffset;
                    comment.Text = text;
                    this.Add(comment, true);
                }
            }

            /// <summary>
            /// False only while base.Add runs inside Add, so any element notification raised in
            /// there is swallowed until the key map holds the new note.
            /// </summary>
            private bool Adding = true;

            public NoteCollection()
                : base()
            {
                this.notes = new SortedList();
                this.ignoreCheckingType = true;
            }

            public override void FireElementNotify(object o)
            {
                if (Adding)
                {
                    base.FireElementNotify(o);
                }
            }

            /// <summary>
            /// Appends through the base list, records the note's key and index, and then calls
            /// FireElementNotify once with the map already updated. A result of -1 from the base
            /// leaves the map untouched.
            /// </summary>
            public override int Add(object item, bool fireNotify)
            {
                Adding = false;
                int r = base.Add(item, fireNotify);
                if (r != -1)
                {
                    CellNote note = (CellNote)item;
                    UpdateIndex(note, r);
                    Adding = true;
                    this.FireElementNotify(note);
                }
                Adding = true;
                return r;
            }

            /// <summary>
            /// Records index for the note's key and shifts the other stored indexes to match. A new
            /// key raises every index from index to Count - 1 by one, except when Add has already
            /// appended the note at that index. An existing key moving down lowers the indexes in
            /// between; moving up raises them. Example: keys at 0,1,2 and Insert at 1 of a new note
            /// raises 1,2 to 2,3 and stores 1.
            /// </summary>
            private void UpdateIndex(CellNote note, int index)
            {
                NoteKey key = new NoteKey(note);
                bool exists = notes.Contains(key);
                int oldIndex = (exists ? (int)notes[key] : -1);
                int moveByDir = (exists && index > oldIndex ? -1 : +1);
                int start = (exists ? (moveByDir < 0 ? oldIndex + 1 : index) : index);
                int end = (exists ? (moveByDir < 0 ? index : oldIndex - 1) : (this.Count - 1));
                // To not move twice.
                if (index == end && note == base[index])
                    end--;

                // Shifting runs over every entry of the map, since it is ordered by cell, not by
                // list index.
                if (start <= end)
                {
                    int count = notes.Count;
                    for (int i = 0; i < count; i++)
                    {
                        int val = (int)notes.GetByIndex(i);
                        if (val >= start && val <= end)
                            notes.SetByIndex(i, val + moveByDir);
                    }
                }

                if (exists)
                    notes[key] = index;
                else
                    notes.Add(key, index);
            }

            /// <summary>
            /// Drops the note's key and lowers every stored index above the removed one. Example:
            /// indexes 0..3, removing 1 turns 2,3 into 1,2. When the removed index was the last,
            /// nothing is above it and the loop is skipped. The key must exist, or the cast of the
            /// missing entry throws.
            /// </summary>
            private void RemoveIndex(CellNote note)
            {
                NoteKey ckey = new NoteKey(note);
                int index = (int)notes[ckey];
                notes.Remove(ckey);

                int count = notes.Count;
                if (index >= count)
                    return;

                for (int i = 0; i < count; i++)
                {
                    int val = (int)notes.GetByIndex(i);
                    if (val > index)
                        notes.SetByIndex(i, val - 1);
                }
            }

            public override void Clear()
            {
                base.Clear();
                this.notes.Clear();
            }

            /// <summary>
            /// The map is updated before the base insert, so base[index] still holds the previous
            /// item and the full range from index upward is shifted.
            /// </summary>
            public override void Insert(int index, object item, bool fireNotify)
            {
                UpdateIndex((CellNote)item, index);
                base.Insert(index, item, fireNotify);
            }

            /// <summary>
            /// The note's key is rebuilt from its current Row and Column, so they must still match
            /// the values it was added with.
            /// </summary>
            public override void Remove(object item)
            {
                base.Remove(item);
                RemoveIndex((CellNote)item);
            }

            /// <summary>
            /// The note is read before the base removal, because its key is needed afterwards.
            /// </summary>
            public override void RemoveAt(int index)
            {
                CellNote note = (CellNote)base[index];
                base.RemoveAt(index);
                RemoveIndex(note);
            }

            /// <summary>
            /// SortedList returns null for a missing key, which yields a null note here instead of
            /// an exception.
            /// </summary>
            public CellNote GetNote(NoteKey k)
            {
                object index = notes[k];
                if (index != null)
                {
                    return (CellNote)base[(int)index];
                }
                return null;
            }

            /// <summary>
            /// Looks up by the item's cell, so any note at the same cell counts as found, not only
            /// the same instance.
            /// </summary>
            protected override object Find(object item)
            {
                CellNote note = (CellNote)item;
                return GetNote(new NoteKey(note));
            }

            /// <summary>
            /// Returns the stored list index for the item's cell, or -1 for a non-note or an empty
            /// cell.
            /// </summary>
            public override int IndexOf(object item)
            {
                CellNote note = item as CellNote;
                if (note != null)
                {
                    object r = notes[new NoteKey(note)];
                    if (r != null)
                    {
                        return (int)r;
                    }
                }
                return -1;
            }

            /// <summary>
            /// Membership is decided by the item's cell key, so a different note at the same cell
            /// also reports true.
            /// </summary>
            public override bool Contains(object item)
            {
                CellNote note = item as CellNote;
                if (note != null)
                {
                    object r = notes[new NoteKey(note)];
                    return (r != null);
                }
                return false;
            }
        }
    }
}
