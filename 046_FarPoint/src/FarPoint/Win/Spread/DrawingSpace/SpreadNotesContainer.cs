/*
 * Keeps the cell notes of one sheet as windowless child objects of the parent control: it paints
 * them on screen and in print, routes mouse input to them and hosts an in-place text box for
 * editing a note's comment. Notes are held in a NoteElements list that pairs the base element list
 * with a sorted index from cell position to list index, so FindNoteAt, AddNote, RemoveNoteAt and
 * the row and column shifts work by cell. The container's ZoomFactor follows the sheet's
 * ScaleDimensionX through OnSheetPropertyChanged, and each change rescales every note. Parent
 * points become note coordinates by subtracting XOffset and YOffset and adding LeftOffset and
 * TopOffset, and OffsetToParent reverses that. Both print paths change each note's zoom, grayscale
 * and frozen-column flags for the pass and then put them back.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

using System.Security.Permissions;
using System.Drawing;

using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Threading;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;


namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/Description/Container/*'/>   
	[Serializable, EditorBrowsable(EditorBrowsableState.Never)]
    public class SpreadNotesContainer : PSContainer, ISerializable, ISerializeSupport, IPdfSupportPSObject
    {
        /// <summary>
        /// Horizontal offset of the notes layer in the parent. It is subtracted from parent points
        /// before hit testing and added back when the editor is placed, and GetObjectData writes it
        /// under "xOffset".
        /// </summary>
        private int m_xOffset;
        private int m_yOffset;
        /// <summary>
        /// Created on the first double-click that opens an editor and then reused for every later
        /// edit. Its parent is the container's Parent, and its key and focus handlers are attached
        /// only once, when it is created.
        /// </summary>
        internal TextBox noteEditor;
        /// <summary>
        /// The note whose comment the editor is showing. DoDoubleClick sets it and CloseNoteEditor
        /// commits the editor text to it and then clears it.
        /// </summary>
        private CellNote m_editingNote;
        /// <summary>
        /// May be null. The public constructor subscribes to the root sheet's PropertyChanged
        /// through it, and DetachFromSheet unsubscribes and clears it.
        /// </summary>
        private SheetView m_sheetView;
        private EventHandler m_NoteCreated;
        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/NoteCreated/*'/>   
        public event EventHandler NoteCreated {
            // Lock-free subscribe: the loop reads the current delegate, builds the combined one,
            // and stores it only if the field still holds what was read. If another thread changed
            // the field first, CompareExchange returns that newer value and the loop tries again
            // with it, so no subscriber is lost.
            add {
                EventHandler nc = m_NoteCreated;
                EventHandler snc;
                do {
                    snc = nc;
                    EventHandler cnc = (EventHandler)Delegate.Combine(snc, value);
                    nc = Interlocked.CompareExchange(ref this.m_NoteCreated, cnc, snc);
                } while (nc != snc);
            }
            // Same retry loop with Delegate.Remove. Removing a handler that was never added gives
            // back the same delegate, so the exchange succeeds on the first pass and the list
            // stays unchanged.
            remove {
                EventHandler nc = m_NoteCreated;
                EventHandler snc;
                do {
                    snc = nc;
                    EventHandler cnc = (EventHandler)Delegate.Remove(snc, value);
                    nc = Interlocked.CompareExchange(ref this.m_NoteCreated, cnc, snc);
                } while (nc != snc);
            }
        }
        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/OnNoteCreated/*'/>   
        protected virtual void OnNoteCreated(object sender, EventArgs e) 
        {
            // ElementNotify calls this after each note is attached, passing the note as sender.
            // When nobody is subscribed it does nothing.
            if (m_NoteCreated != null) 
            {
                m_NoteCreated(sender, e);
            }
        }
       
        /// <summary>
        /// Raised by m_BoundObject_Moved, which forwards each note's own Moved event with the note
        /// as sender.
        /// </summary>
        private EventHandler m_NoteMoved;
        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/NoteMoved/*'/>   
        public event EventHandler NoteMoved 
        {
            add 
            {
                EventHandler nc = m_NoteMoved;
                EventHandler snc;
                do 
                {
                    snc = nc;
                    EventHandler cnc = (EventHandler)Delegate.Combine(snc, value);
                    nc = Interlocked.CompareExchange(ref this.m_NoteMoved, cnc, snc);
                } while (nc != snc);
            }
            remove 
            {
                EventHandler nc = m_NoteMoved;
                EventHandler snc;
                do 
                {
                    snc = nc;
                    EventHandler cnc = (EventHandler)Delegate.Remove(snc, value);
                    nc = Interlocked.CompareExchange(ref this.m_NoteMoved, cnc, snc);
                } while (nc != snc);
            }
        }

        /// <summary>
        /// Raised by m_BoundObject_Sized, which forwards each note's Sized event. Its accessors use
        /// the same compare-and-swap loop as NoteCreated.
        /// </summary>
        private EventHandler m_NoteSized;
        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/NoteSized/*'/>   
        public event EventHandler NoteSized {
            add {
                EventHandler nc = this.m_NoteSized;
                EventHandler snc;
                do {
                    snc = nc;
                    EventHandler cnc = (EventHandler)Delegate.Combine(snc, value);
                    nc = Interlocked.CompareExchange(ref this.m_NoteSized, cnc, snc);
                } while (nc != snc);
            }
            remove {
                EventHandler nc = this.m_NoteSized;
                EventHandler snc;
                do {
                    snc = nc;
                    EventHandler cnc = (EventHandler)Delegate.Remove(snc, value);
                    nc = Interlocked.CompareExchange(ref this.m_NoteSized, cnc, snc);
                } while (nc != snc);
            }
        }

		internal SheetView SheetView
		{
			get { return m_sheetView;}
			// The setter points every contained note at the new sheet and at this container.
			// Unlike the public constructor, it does not subscribe to the sheet's property changes
			// and does not set the zoom.
			set
			{
				m_sheetView = value;
				OnDeserialization(null);
				// Each contained object is cast to CellNote, so the collection must hold only
				// notes; any other type throws InvalidCastException here.
				for ( int i = 0; i < this.ContainedObjects.Count; i++)
				{
					((CellNote)this.ContainedObjects[i]).Sheet = m_sheetView;
					((CellNote)this.ContainedObjects[i]).container = this;
				}
			}
		}

		/// <summary>
		/// Gates DoDoubleClick editing. It is saved by both GetObjectData and the XML Serialize.
		/// </summary>
		private bool m_allowNoteEdit = true;
		/// <summary>
		/// Holds the printed rectangle's width during a print pass and -1 at other times.
		/// Print(PdfGraphics) restores the value it found, while PaintPrintedNotes always ends by
		/// setting -1.
		/// </summary>
		internal int printWidth = -1;
		/// <summary>
		/// Both pane numbers stay -1 until assigned. GetXShift and GetYShift compare them with the
		/// view's viewport count to find the trailing frozen pane.
		/// </summary>
		private int rowPane = -1;
		private int colPane = -1;

        internal SpreadNotesContainer() {}

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/SpreadNotesContainer_Constructor/*'/>   
        public SpreadNotesContainer(SheetView sheetView)
        {
            this.m_sheetView = sheetView;
            if (this.m_sheetView != null)
            {
                // The handler is attached to the root sheet, so changes to the root's
                // ScaleDimensionX reach this container. It must be removed in DetachFromSheet,
                // because until then the root sheet holds a reference to this container.
                this.m_sheetView.GetRootSheet().PropertyChanged += new SheetViewPropertyChangeEventHandler(OnSheetPropertyChanged);
                // Goes through the overriding ZoomFactor setter, which rescales any notes already
                // contained.
                this.ZoomFactor = this.m_sheetView.ScaleDimensionX;
            }
        }

        internal override float ZoomFactor 
        {
            get { return base.ZoomFactor; }
            set 
            {
                // The change happens in two steps. First each note is scaled by the reciprocal of
                // its own zoom to return it to unit size, and then every note is scaled by the new
                // value. For example, a note at zoom 2 moving to 1.5 gets Scale(0.5) and then
                // Scale(1.5). Notes at zoom 1 skip the first step, and setting the same value does
                // nothing.
                if (this.ZoomFactor != value) 
                {
                    foreach (CellNote note in this.ContainedObjects) 
                    {
                        if (note.ZoomFactor != 1) 
                        {                           
                            note.Scale(1/note.ZoomFactor); 
                            note.UpdateZoomRect();
                        }
                    }
                    base.ZoomFactor = value;
                    foreach (CellNote note in this.ContainedObjects) 
                    {                        
                        // Every note records the new factor, including 1, so the next change can
                        // undo exactly this scale.
                        note.ZoomFactor = value; 
                        note.Scale(value);
                        note.UpdateZoomRect();
                    }
                }
            }
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/ConstructorInfo/*'/>   
        public SpreadNotesContainer(SerializationInfo info, 
            StreamingContext context): base(info, context) 
        {
            // Reads the keys that GetObjectData writes, after the base has restored the notes. The
            // zoom assignment runs the rescaling setter over those restored notes.
            this.m_xOffset = info.GetInt32("xOffset");
            this.m_yOffset = info.GetInt32("yOffset");
            this.ZoomFactor = info.GetSingle("zoom");
            this.m_allowNoteEdit = info.GetBoolean("allowNoteEdit");
        }
	

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/GetObjectData/*'/>   
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data goes first. The four key names here must match the ones read by the
            // deserializing constructor.
            base.GetObjectData(info, context);
            info.AddValue("xOffset", this.m_xOffset);
            info.AddValue("yOffset", this.m_yOffset);
            info.AddValue("zoom", this.ZoomFactor);
            info.AddValue("allowNoteEdit", this.m_allowNoteEdit);
        }

        /// <summary>
        /// Added to points in hit testing and subtracted by OffsetToParent and by the editor
        /// placement, the opposite of the sign used for the Y offset.
        /// </summary>
        private int m_topOffset;
        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/TopOffset/*'/>   
        public int TopOffset {
            get {return this.m_topOffset;}
            set {this.m_topOffset = value;}
        }

        /// <summary>
        /// Horizontal counterpart of TopOffset: added in hit testing and subtracted when points are
        /// mapped back to the parent.
        /// </summary>
        private int m_leftOffset;
        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/LeftOffset/*'/>   
        public int LeftOffset {
            get {return this.m_leftOffset;}
            set {this.m_leftOffset = value;}
        }

        /// <summary>
        /// TopRow, LeftColumn, BottomRow and RightColumn bound the visible cell range. Painting,
        /// hit testing and printing skip any note whose CellRange falls outside it.
        /// </summary>
        private int m_topRow;
        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/TopRow/*'/>   
        public int TopRow {
            get {return this.m_topRow;}
            set {this.m_topRow = value;}
        }

        private int m_leftColumn;
        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/LeftColumn/*'/>   
        public int LeftColumn {
            get {return this.m_leftColumn;}
            set {this.m_leftColumn = value;}
        }

        private int m_bottomRow;
        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/BottomRow/*'/>   
        public int BottomRow {
            get {return this.m_bottomRow;}
            set {this.m_bottomRow = value;}
        }

        private int m_rightColumn;
        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/RightColumn/*'/>   
        public int RightColumn {
            get {return this.m_rightColumn;}
            set {this.m_rightColumn = value;}
        }


		/// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/Print9/*'/>   
        public override void Print(FarPoint.PDF.PdfGraphics g, System.Drawing.Rectangle rectangle, float zoomFactor) 
        {
            // Reads RightToLeft through SheetView.ControlContainer.Owner, so the sheet and its
            // control container must both be set before printing.
            bool bRightToLeft = this.SheetView.ControlContainer.Owner.RightToLeft == RightToLeft.Yes;
            // Nothing is printed unless the parent supports windowless children.
            if (this.Parent != null && this.Parent is IWindowlessChildSupport) 
            {
                // The active object is cleared so that no note is active during the pass. It is
                // restored after the loop.
                PSObject oldActiveObj = (PSObject)((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;
                ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject = null;
                                
                foreach (CellNote note in this.ContainedObjects) 
                {
                    // With PrintInfo.UseMax, a note whose cell lies beyond row2 or col2 is not
                    // printed.
                    if (this.SheetView.PrintInfo.UseMax && (this.SheetView.PrintInfo.row2 < note.Row || this.SheetView.PrintInfo.col2 < note.Column))
                        continue;
                    // The note's grayscale flag is saved and replaced with the opposite of
                    // ShowColor. It is put back once the note has printed.
                    bool graystate = note.IsGrayscale;
                    note.IsGrayscale = !this.SheetView.PrintInfo.ShowColor;
                    CellRange cr = note.CellRange;
                    // This overlap test gives one row of slack past the end of the note's range.
                    // For a note on row 5 with RowCount 1, TopRow 7 passes because 7 <= 5+1+1,
                    // while TopRow 8 fails. The column test allows no extra column beyond Column
                    // plus ColumnCount.
                    if ((this.TopRow <= cr.Row + cr.RowCount + 1) && (this.LeftColumn <= cr.Column + cr.ColumnCount) && (this.BottomRow >= cr.Row) && (this.RightColumn >= cr.Column) && note.Visible && note.CanPrint) 
                    {
                        // These flags are set only for the print and are cleared again after the
                        // note has been printed.
                        note.IgnoreFrozenColumns = true;
                        note.IgnoreChildViewWhenPrint = true;
						// The caller's printWidth is saved here and restored after this note, so a
						// value set by an outer pass survives.
						int oldWidth = this.printWidth;
						printWidth = rectangle.Width;

                        // Calculate vOffsetShift and hOffsetShift to change the output location of high resolution picture.

                        Rectangle noteRect = note.Rectangle;

                        // The shifts measure how far best-fit printing has narrowed columns and
                        // shortened rows before the note. The note's rectangle and anchor are then
                        // moved left and up by these amounts.
                        int hOffsetShift = 0;
                        int vOffsetShift = 0;
                        // TopRight is used unless best-fit is on and the cell has a style, since
                        // the position only affects the shift loops below.
                        NoteIndicatorPosition indicatorPos = NoteIndicatorPosition.TopRight;
                        if (this.SheetView.PrintInfo.BestFitCols || this.SheetView.PrintInfo.useBestFitCols || this.SheetView.PrintInfo.BestFitRows)
                        {
                            StyleExtendData info = this.SheetView.GetCellStyle(note.Row, note.Column);
                            if (info != null)
                            {
                                indicatorPos = info.NoteIndicatorPosition;
                            }
                        }
                        // Each visible column from LeftColumn through the note's column adds its
                        // screen width minus its preferred print width; hidden columns add 0. A
                        // left-side indicator leaves out the note's own column. For example, with
                        // columns 0 to 2 at 100 wide and preferred at 80, a TopRight note in
                        // column 2 shifts by 60, and a TopLeft note by 40.
                        if (this.SheetView.PrintInfo.BestFitCols || this.SheetView.PrintInfo.useBestFitCols)
                        {
                            int lastCol = note.Column;
                            if (indicatorPos == NoteIndicatorPosition.BottomLeft || indicatorPos == NoteIndicatorPosition.TopLeft)
                            {
                                --lastCol;
                            }
                            for (int c = this.LeftColumn; c <= lastCol; ++c)
                            {
                                hOffsetShift += this.SheetView.GetColumnVisible(c) ? (int)(this.SheetView.GetColumnWidth(c) - this.SheetView.GetPreferredPrintColumnWidth(GraphicsRenderer.MeasureGraphics, c)) : 0;
                            }
                        }
                        // Rows from TopRow up to, but not including, the note's row are summed. A
                        // bottom indicator adds the note's own row as well.
                        if (this.SheetView.PrintInfo.BestFitRows)
                        {
                            int lastRow = note.Row;
                            if (indicatorPos == NoteIndicatorPosition.BottomLeft || indicatorPos == NoteIndicatorPosition.BottomRight)
                            {
                                ++lastRow;
                            }
                            for (int r = this.TopRow; r < lastRow; ++r)
                            {
                                vOffsetShift += this.SheetView.GetRowVisible(r) ? (int)(this.SheetView.GetRowHeight(r) - this.SheetView.GetPreferredPrintRowHeight(GraphicsRenderer.MeasureGraphics, r)) : 0;
                            }
                            // When the preview row is shown, each of the same rows adds the
                            // preview row height minus its measured best height. This applies
                            // whether or not the row itself is visible.
                            for (int r = this.TopRow; r < lastRow; ++r)
                            {
                                if ((this.SheetView.PreviewRowInfo.Visible))
                                {
                                    int previewHeight = this.SheetView.PreviewRowInfo.Height;
                                    int BestHeight = this.SheetView.MeasurePreviewRowHeight(GraphicsRenderer.MeasureGraphics, r);
                                    vOffsetShift += previewHeight - BestHeight;
                                }

                            }


                        }

                        // The sign flips for right-to-left layouts, so the later subtraction moves
                        // the note to the right.
                        if (bRightToLeft)
                        {
                            hOffsetShift = -hOffsetShift;
                        }
                        // Shifts are summed in unzoomed sheet units and then scaled and rounded:
                        // 60 at zoom 1.5 becomes 90.
                        hOffsetShift = (int)Math.Round(zoomFactor * hOffsetShift);
                        vOffsetShift = (int)Math.Round(zoomFactor * vOffsetShift);

                        // When the print zoom differs from the container's zoom, the note is
                        // temporarily set to the print zoom with scale dimension 1. The later call
                        // with (0, 0) undoes this.
                        if (zoomFactor != ZoomFactor)
                        {
                            note.SetTemporaryZoomFactorAndScaleDimension(zoomFactor, 1F);
                        }

                        // Read after the temporary zoom, so the rectangle is in print scale. It is
                        // then moved by the shifts and offset to the target rectangle's origin.
                        Rectangle objRect = new Rectangle(note.Rectangle.X - hOffsetShift, note.Rectangle.Y - vOffsetShift, note.Rectangle.Width, note.Rectangle.Height);
                        
                        objRect.Offset(rectangle.X, rectangle.Y);
                        // A note with zero width or height prints nothing, but its flags are still
                        // restored below.
                        if (objRect.Width != 0 && objRect.Height != 0) 
                        {
                            Rectangle rect2 = objRect;
                            // The rectangle is grown by one pixel on each side before it is passed
                            // to the note's Print.
                            rect2.Inflate(1, 1);
                            // The clip starts at the target's origin. Its width is the shape
                            // bounds width, or the printable width when the shape bounds are
                            // empty. Its height is the printable height when there are no column
                            // header bounds, and otherwise the gap between the shape bounds bottom
                            // and the column header top.
                            Rectangle insideRect = Rectangle.Union(rectangle, Rectangle.Round(this.SheetView.PrintInfo.PrintableBounds));
                            insideRect.Intersect(new Rectangle(rectangle.X, rectangle.Y, (this.SheetView.PrintInfo.ShapeBounds.IsEmpty ? (int)this.SheetView.PrintInfo.PrintableBounds.Width : (int)this.SheetView.PrintInfo.ShapeBounds.Width), this.SheetView.PrintInfo.ColumnHeaderBounds.IsEmpty ? (int)this.SheetView.PrintInfo.PrintableBounds.Height : (int)this.SheetView.PrintInfo.ColumnHeaderBounds.Y - 1 - (int)this.SheetView.PrintInfo.ShapeBounds.Bottom));
                            g.SetClip(insideRect);
                            note.Print(g, rect2, zoomFactor);

                            // The anchor gets the same shifts and origin offset as the note. When
                            // it falls outside the note, an arrow is drawn from the note to the
                            // anchor in the outline color, converted to gray for grayscale output.
                            Point p = new Point(note.AnchorPoint.X - hOffsetShift, note.AnchorPoint.Y - vOffsetShift);
                            p.Offset(rectangle.X, rectangle.Y);
                            if (!objRect.Contains(p))
                            {
								Color outColor = (note.IsGrayscale?ToGrayscale(this.ShapeOutlineColor):this.ShapeOutlineColor);
                                Pen pen = new Pen(outColor);
                                pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                                // The arrow starts at the bottom-right corner when the anchor is
                                // to the right and below, at the top-right corner when it is to
                                // the right and level or above, and at the top-left corner when it
                                // is at or left of the note's X.
                                if (objRect.X < p.X)
                                {
                                    if (objRect.Y < p.Y)
                                    {
                                        GraphicsRenderer.DrawStyledLine(g, pen, objRect.X + objRect.Width, objRect.Y + objRect.Height, p.X, p.Y);
                                    }
                                    else if (objRect.Y > p.Y)
                                    {
                                        GraphicsRenderer.DrawStyledLine(g, pen, objRect.X + objRect.Width, objRect.Y, p.X, p.Y);
                                    }
                                    else
                                    {
                                        GraphicsRenderer.DrawStyledLine(g, pen, objRect.X + objRect.Width, objRect.Y, p.X, p.Y);
                                    }

                                }
                                else if (objRect.X >= p.X)
                                {
                                    GraphicsRenderer.DrawStyledLine(g, pen, objRect.X, objRect.Y, p.X, p.Y);
                                }

                                // A new pen is made and disposed for each note that needs an
                                // arrow.
                                pen.Dispose();
                            }
                            // Clears the clip set above before the next note is handled.
                            g.ResetClip();
                        }

						printWidth = oldWidth;
                        if (zoomFactor != ZoomFactor)
                        {
                            note.SetTemporaryZoomFactorAndScaleDimension(0, 0);
                        }

                        note.IgnoreChildViewWhenPrint = false;          
                        note.IgnoreFrozenColumns = false;
                        note.IsGrayscale = graystate;
                    }
                }
                ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject = oldActiveObj;
            }       
        }


        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/Print/*'/>   
        public virtual void Print(Graphics g, Rectangle rectangle, float zoomFactor) 
        {
            // Screen-graphics printing goes through PaintPrintedNotes. The two-argument overload
            // below uses zoom 1.
            this.PaintPrintedNotes(g, rectangle, zoomFactor);
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/Print1/*'/>   
        public virtual void Print(Graphics g, Rectangle rectangle) 
        {
            this.PaintPrintedNotes(g, rectangle, 1);
        }

        protected override void PaintElements(Graphics g, Rectangle faceRect) 
        {
            // The graphics clip is truncated to integers. A note is painted only when its padded
            // area meets this clip.
            Rectangle clip = new Rectangle((int)g.ClipBounds.X, (int)g.ClipBounds.Y, (int)g.ClipBounds.Width, (int)g.ClipBounds.Height);

			faceRect.X -= this.XOffset;
			faceRect.Y -= this.YOffset;

            foreach(CellNote e in this.Elements)
            {
                if(e.Visible)
                {
                    CellRange cr = e.CellRange;
                    // The screen test is exact: the last row Row + RowCount - 1 must reach TopRow.
                    // A note on row 5 with RowCount 1 is skipped when TopRow is 6, unlike hit
                    // testing, which allows slack.
                    if( (this.TopRow <= cr.Row + cr.RowCount - 1) && (this.LeftColumn <= cr.Column + cr.ColumnCount - 1) && (this.BottomRow >= cr.Row) && (this.RightColumn >= cr.Column))
                    {
						Rectangle objRect = e.Rectangle;
						// The active note in a RalraNo parent gets a 6-pixel margin. Every other
						// note gets 2 pixels.
						int addition = 2;
						if (this.Parent != null && this.Parent is RalraNo && ((RalraNo)this.Parent).ActiveWindowlessObject == e)
						{
							addition = 6;
						}
						Rectangle clipRect;

						ITouchStatusProvider elementPanel = this.Parent as ITouchStatusProvider;
						// In touch mode the margin is added on all four sides, while normal mode
						// adds it only to the right and bottom. For example, objRect (10, 10, 50,
						// 30) with margin 2 becomes (10, 10, 52, 32) in normal mode. A 3 by 3 box
						// at the anchor is always included.
						if (elementPanel != null && elementPanel.IsTouchStatus)
						{
							clipRect = Rectangle.Union(new Rectangle(objRect.X - addition, objRect.Y - addition, objRect.Width + addition * 2, objRect.Height + addition * 2), new Rectangle(e.AnchorPoint, new Size(3, 3)));

						}
						else//normal mode;
						{
							clipRect = Rectangle.Union(new Rectangle(objRect.Location, new Size(objRect.Width + addition, objRect.Height + addition)), new Rectangle(e.AnchorPoint, new Size(3, 3)));
						}
						
						float leftOffset = 0;
						float topOffset = 0;
						e.GetShadowOffset(out leftOffset, out topOffset);
						// The shadow offset is scaled by ScaleDimensionX, and a copy of the note
						// rectangle shifted by that offset is unioned in, so a shadow alone inside
						// the clip still causes a repaint.
						clipRect = Rectangle.Union(clipRect, new Rectangle(objRect.X + (int)(leftOffset * this.SheetView.ScaleDimensionX), objRect.Y + (int)(topOffset * this.SheetView.ScaleDimensionX), objRect.Width, objRect.Height));
						// Intersecting with the positive quadrant cuts off negative coordinates. A
						// note lying wholly at negative coordinates ends up empty and is skipped.
						clipRect.Intersect(new Rectangle(0,0,int.MaxValue,int.MaxValue));
                        if(clipRect.Width != 0 && clipRect. Height != 0 && clipRect.IntersectsWith(clip))
                        {
                            // Background and foreground are both painted into the note's own
                            // rectangle and not into the padded area.
                            e.OnPaintBackground(g, objRect);
                            e.OnPaint(g, objRect);
                        }
                    }
                }

            }
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/ChildContains/*'/>   
        public override PSObject ChildContains(Point pt, bool ignoreTransparency) 
        {
            // Converts the point into note space. Point is a struct, so the caller's value is
            // unchanged. The first visible, in-range note that contains the point is returned in
            // element order, and null is returned when none does.
            pt.Offset(-m_xOffset + m_leftOffset, -m_yOffset + m_topOffset);
            foreach(CellNote note in this.Elements) 
            {
                if (note.Visible) 
                {
                    CellRange cr = note.CellRange;
                    // Uses the same slack-row bounds as Print(PdfGraphics), not the exact bounds
                    // used for screen painting.
                    if((this.TopRow <= cr.Row + cr.RowCount + 1) && (this.LeftColumn <= cr.Column + cr.ColumnCount) && (this.BottomRow >= cr.Row) && (this.RightColumn >= cr.Column)) 
                    {
                        if(note.Rectangle.Contains(pt.X, pt.Y)) 
                        {
                            return note;
                        }
                    }
                }
            }
            return null;
        }

		internal PSObject FindObjectAt(Point pt, bool ignoreTransparency, bool ignoreCellAutoFit)
		{
			// The active note's grab handles and rotate handle can lie outside its rectangle, so
			// they are tested first on the shifted point. The loop stops at the active note
			// whether or not it is hit.
			if (Parent is IWindowlessChildSupport)
			{
				Point newp = new Point(pt.X, pt.Y);
				ElementWindowless oldactive = ((IWindowlessChildSupport)Parent).ActiveWindowlessObject;
				newp.Offset(-m_xOffset + m_leftOffset, -m_yOffset + m_topOffset);
				foreach (PSObject note in this.ContainedObjects)
				{
					if (note == oldactive)
					{
						int handle = note.GrabHandleFromPoint(newp);
						if (handle != -1 || note.PointInRotateHandle(newp))
							return note;
						else
							break;
					}
				}
			}
			// Falls back to ChildContains with the original point, since ChildContains applies the
			// offsets itself.
			return this.ChildContains(pt, ignoreTransparency);
		}
		
		internal void PaintPrintedNotes(Graphics g, Rectangle rectangle, float zoomFactor)
		{
			// Set for the whole pass and reset to -1 at the end, even when the parent does not
			// support windowless children.
			printWidth = rectangle.Width;
			if (this.Parent != null && this.Parent is IWindowlessChildSupport) 
			{
				// The caller's clip is saved. When the container has a region, it is intersected
				// into the clip, using a zoomed copy when zoomFactor is not 1. Both are handled
				// after the loop.
				System.Drawing.Region regionToBeUsed = g.Clip;
				System.Drawing.Region zoomedRegion = null;
				if (region != null)
				{
					if (zoomFactor != 1.0F)
					{
						zoomedRegion = ZoomRegion(region);
						g.SetClip(zoomedRegion, System.Drawing.Drawing2D.CombineMode.Intersect);
					}
					else
					{
						g.SetClip(region, System.Drawing.Drawing2D.CombineMode.Intersect);
					}
				}

				PSObject oldActiveObj = (PSObject)((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;
				((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject = null;
                // Showing formulas doubles the screen column widths that are compared with the
                // preferred print widths below. It also doubles the editor width in DoDoubleClick.
                int displayTimes = this.SheetView.AsWorksheet().View.DisplayFormulas ? 2 : 1;
                bool rightToLeft = false;
                // Right-to-left comes from the first SpreadView's owner. It is false when the
                // sheet has no views.
                SpreadView view = (this.SheetView.SpreadViews.Count > 0) ? (SpreadView)this.SheetView.SpreadViews[0] : null;
                if (view != null)
                {
                    rightToLeft = view.Owner.RightToLeft == RightToLeft.Yes;
                }
                else
                {
                    rightToLeft = false;
                }
				foreach (CellNote note in this.ContainedObjects) 
				{
					// The range comes from GetCellRange with the best-fit flags, and the end test
					// is strict: a note on row 5 with RowCount 1 is skipped once TopRow reaches 6.
					CellRange cr = note.GetCellRange(g, this.SheetView.PrintInfo.BestFitCols || this.SheetView.PrintInfo.useBestFitCols, this.SheetView.PrintInfo.BestFitRows);
					if ((this.TopRow < cr.Row + cr.RowCount) && (this.LeftColumn < cr.Column + cr.ColumnCount) && (this.BottomRow >= cr.Row) && (this.RightColumn >= cr.Column)) 
					{
						if (this.SheetView.PrintInfo.UseMax && (this.SheetView.PrintInfo.row2 < note.Row || this.SheetView.PrintInfo.col2 < note.Column))
							continue;
						if ((note.Visible && note.CanPrint)) 
						{
							bool graystate = note.IsGrayscale;
							note.IsGrayscale = !this.SheetView.PrintInfo.ShowColor;
							note.IgnoreFrozenColumns = true;
							note.IgnoreChildViewWhenPrint = true;

							// Calculate vOffsetShift and hOffsetShift to change the output location of high resolution picture.

							Rectangle noteRect = note.Rectangle;
							
							int hOffsetShift = 0;
							int vOffsetShift = 0;
							NoteIndicatorPosition indicatorPos = NoteIndicatorPosition.TopRight;

							// The indicator position is read from the cell style whenever one
							// exists, whether or not best-fit is on.
							StyleExtendData info = this.SheetView.GetCellStyle(note.Row, note.Column);
							if (info != null)
								indicatorPos = note.Sheet.GetCellStyle(note.Row, note.Column).NoteIndicatorPosition;
							if (this.SheetView.PrintInfo.BestFitCols || this.SheetView.PrintInfo.useBestFitCols)
							{
								int lastCol = note.Column;
								if (indicatorPos == NoteIndicatorPosition.TopLeft || indicatorPos == NoteIndicatorPosition.BottomLeft)
								{
									--lastCol;
								}
                                // For a spanned cell, the shift runs through the span's last
                                // column, which replaces the left-indicator adjustment. A span
                                // over columns 3 to 5 gives lastCol 5.
                                CellRange span = this.SheetView.SpanModel.Find(note.Row, note.Column);
                                if (span != null)
                                {
                                    lastCol = span.Column + span.ColumnCount - 1;
                                }
								for (int c = this.LeftColumn; c <= lastCol; ++c)
								{
									hOffsetShift += this.SheetView.GetColumnVisible(c) ? (int)(this.SheetView.GetColumnWidth(c) * displayTimes - this.SheetView.GetPreferredPrintColumnWidth(g, c)) : 0;
								}
							}
							if (this.SheetView.PrintInfo.BestFitRows)
							{
								int lastRow = note.Row;
								if (indicatorPos == NoteIndicatorPosition.BottomLeft || indicatorPos == NoteIndicatorPosition.BottomRight)
								{
									++lastRow;
								}
                                // For a spanned cell, only rows above the span's first row are
                                // summed.
                                CellRange spanRange = this.SheetView.SpanModel.Find(note.Row, note.Column);
                                if (spanRange != null)
                                {
                                    lastRow = spanRange.Row;
                                }
								for (int r = this.TopRow; r < lastRow; ++r)
								{
									vOffsetShift += this.SheetView.GetRowVisible(r) ? (int)(this.SheetView.GetRowHeight(r) - this.SheetView.GetPreferredPrintRowHeight(g, r)) : 0;
								}
                                for (int r = this.TopRow; r < lastRow; ++r)
                                {
                                    if ((this.SheetView.PreviewRowInfo.Visible))
                                    {
                                        int previewHeight = this.SheetView.PreviewRowInfo.Height;
                                        int BestHeight = this.SheetView.MeasurePreviewRowHeight(g, r);
                                        vOffsetShift += previewHeight - BestHeight;
                                    }

                                }
                            }
							
							// Here the shifts are scaled with truncation, not rounding: 45 at 1.5
							// gives 67. The sign flip for right-to-left comes after scaling.
							vOffsetShift = (int)(vOffsetShift * zoomFactor);
							hOffsetShift = (int)(hOffsetShift * zoomFactor);

							if (rightToLeft)
							{
								hOffsetShift = -hOffsetShift;
							}

							if (zoomFactor != ZoomFactor)
							{
								note.SetTemporaryZoomFactorAndScaleDimension(zoomFactor, 1F);
							}

							Rectangle objRect = note.Rectangle;
							// The drawn rectangle is two pixels wider than the note.
							Rectangle newRect = new Rectangle(objRect.X - hOffsetShift, objRect.Y - vOffsetShift, objRect.Width + 2, objRect.Height);

							if (newRect.Width != 0 && newRect.Height != 0) 
							{
								// The graphics state is saved before the note is painted and
								// restored after it. It is then saved again for the arrow, so each
								// step starts from the caller's state.
								System.Drawing.Drawing2D.GraphicsState mystate = g.Save();                               
								Rectangle modifiedRect = newRect;
								modifiedRect.Inflate(1, 1);
								float leftOffset = 0;
								float topOffset = 0;
								note.GetShadowOffset(out leftOffset,out topOffset);

								modifiedRect = Rectangle.Union(modifiedRect, new Rectangle(newRect.X + (int)(leftOffset * zoomFactor), newRect.Y + (int)(topOffset * zoomFactor), newRect.Width, newRect.Height));
								RectangleF intersectRect = new RectangleF(0F, 0F, (this.SheetView.PrintInfo.ShapeBounds.IsEmpty ? this.SheetView.PrintInfo.PrintableBounds.Width : this.SheetView.PrintInfo.ShapeBounds.Width), this.SheetView.PrintInfo.ColumnHeaderBounds.IsEmpty ? this.SheetView.PrintInfo.PrintableBounds.Height : this.SheetView.PrintInfo.ColumnHeaderBounds.Y - 1F - this.SheetView.PrintInfo.ShapeBounds.Bottom);
								modifiedRect.Intersect(Rectangle.Round(intersectRect));
								// The clip is the page area that starts at 0,0, sized from the
								// shape bounds or printable bounds and cut off above the column
								// headers, as in Print(PdfGraphics).
								g.SetClip(intersectRect);
								// PreviewMode is forced on while the note paints and then reset to
								// its previous value.
								bool prevMode = note.PreviewMode;
								note.PreviewMode = true;
								note.OnPaintBackground(g, newRect);
								note.OnPaint(g, newRect);
								note.PreviewMode = prevMode;
								g.Restore(mystate);
								mystate = g.Save();
								g.SetClip(intersectRect);
								Point p = new Point(note.AnchorPoint.X - hOffsetShift, note.AnchorPoint.Y - vOffsetShift);
								// Here the arrow starts at the top-right or bottom-right corner
								// when the anchor is to the right. When the anchor is at or left
								// of the note's X, it always starts at the top-left corner.
								if (!newRect.Contains(p))
								{
									Color outColor = (note.IsGrayscale?ToGrayscale(this.ShapeOutlineColor):this.ShapeOutlineColor);
									Pen pen = new Pen(outColor);
									pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
									if (newRect.X < p.X)
									{
										if (newRect.Y < p.Y)
										{
											g.DrawLine(pen, newRect.X + newRect.Width, newRect.Y + newRect.Height, p.X, p.Y);
										}
										else if (newRect.Y > p.Y)
										{
											g.DrawLine(pen, newRect.X + newRect.Width, newRect.Y, p.X, p.Y);
										}
										else
										{
											g.DrawLine(pen, newRect.X + newRect.Width, newRect.Y, p.X, p.Y);
										}

									}
									else if (newRect.X >= p.X)
									{
										if (newRect.Y < p.Y)
										{
											g.DrawLine(pen, newRect.X, newRect.Y, p.X, p.Y);
										}
										else if (newRect.Y > p.Y)
										{
											g.DrawLine(pen, newRect.X, newRect.Y, p.X, p.Y);
										}
										else
										{
											g.DrawLine(pen, newRect.X, newRect.Y, p.X, p.Y);
										}
									}

									pen.Dispose();
								}

								g.Restore(mystate);
							}
							if (zoomFactor != ZoomFactor)
							{
								note.SetTemporaryZoomFactorAndScaleDimension(0, 0);
							}
							note.IgnoreChildViewWhenPrint = false;
							note.IgnoreFrozenColumns = false;
							note.IsGrayscale = graystate;
						}
					}
				}
				((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject = oldActiveObj;
				// The saved clip is put back with Replace only if a region was applied and a clip
				// was captured. The zoomed copy is disposed afterwards.
				if (region != null && regionToBeUsed != null)
				{
					g.SetClip(regionToBeUsed, System.Drawing.Drawing2D.CombineMode.Replace);
				}
				if (zoomedRegion != null)
				{
					zoomedRegion.Dispose();
                }
			}
			this.printWidth = -1;
		}


		internal void OnSheetPropertyChanged(object o, SheetViewPropertyChangeEventArgs e)
		{
			// Any property change on the root sheet arrives here. Only a change in ScaleDimensionX
			// triggers a rescale.
			if (this.m_sheetView == null)
				return;
			if (this.m_sheetView.ScaleDimensionX != this.ZoomFactor)
			{
				float zf = this.m_sheetView.ScaleDimensionX;
				this.ZoomFactor = this.m_sheetView.ScaleDimensionX;
			}
		}

        internal void InsertRows(int row, int count)
        {
            // Notes at or below the inserted row move down by count, through
            // NoteElements.ShiftRows.
            this.m_notes.ShiftRows(row, count);
        }

        internal void RemoveRows(int index, int rowDelta, int count)
        {
            // Passing rowDelta as a negative shift deletes the notes in the removed band and pulls
            // later ones up. With index 4 and rowDelta 2, notes on rows 4 and 5 are deleted and a
            // note on row 8 moves to row 6.
            this.m_notes.ShiftRows(index, -rowDelta);
        }

		internal void RemoveColumns(int index, int colDelta, int count)
		{
			// Same as RemoveRows, applied to columns through ShiftColumns.
			this.m_notes.ShiftColumns(index, -colDelta);
		}

        internal void InsertColumns(int column, int count)
        {
            this.m_notes.ShiftColumns(column, count);
        }

        /// <summary>
        /// Moves the notes below the row up or down by the change of its height, so they stay
        /// beside their cells.
        /// </summary>
        internal void UpdateTopByRowSizeChanged(int row, int oldHeight, int newHeight)
        {
            // For example, if row 3 grows from 20 to 35, notes on row 4 and below move down 15.
            // The note on row 3 itself keeps its Top.
            int delta = newHeight - oldHeight;
            if (delta == 0)
            {
                return;
            }
            foreach (object o in this.ContainedObjects)
            {
                CellNote note = o as CellNote;
                if (note != null && note.Row > row)
                {
                    note.Top += delta;
                }
            }
        }

        /// <summary>Lays the notes out again for the current rows, columns and zoom.</summary>
        internal void UpdateLayout()
        {
            // suppressUpdates comes from the base class. The zoom is taken from
            // SheetView.ZoomFactor when a sheet is set and is otherwise kept.
            if (this.suppressUpdates)
            {
                return;
            }
            this.ZoomFactor = this.SheetView != null ? this.SheetView.ZoomFactor : this.ZoomFactor;
            this.Refresh();
        }

        /// <summary>Whether updates of the notes are suspended.</summary>
        internal bool IsLayoutSuspended()
        {
            return this.suppressUpdates;
        }

        /// <summary>Ends a move of notes in progress: the edited note is closed and the notes repaint.</summary>
        internal void StopJiggling()
        {
            this.CloseNoteEditor();
            this.Changing = false;
            this.Refresh();
        }

        /// <summary>Closes the editor, disposes the notes and empties the container.</summary>
        internal void DisposeNotes()
        {
            this.CloseNoteEditor();
            // The notes are copied before Clear so the collection and its position index are empty
            // before any note is disposed.
            object[] notes = new object[this.ContainedObjects.Count];
            this.ContainedObjects.CopyTo(notes, 0);
            this.ContainedObjects.Clear();
            foreach (object o in notes)
            {
                IDisposable d = o as IDisposable;
                if (d != null)
                {
                    d.Dispose();
                }
            }
        }

		internal void OnRowsChanging(int row, int count, int endRow)
		{
		}

		internal void OnColumnsChanging(int col, int count, int endCol)
		{
		}

		/// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/GetXShift/*'/>   
		public int GetXShift(SpreadView view) 
		{
			// Returns the horizontal offset of the trailing frozen column pane. It is nonzero only
			// when the sheet has trailing frozen columns and ColumnPane equals the view's column
			// viewport count. The scrollable columns between the leading and trailing frozen ones
			// are summed, scaled and rounded, until they fill the viewport just before that pane.
			int xShift = 0;
			if (this.m_sheetView.FrozenTrailingColumnCount > 0 && this.ColumnPane == view.GetColumnViewportCount()) 
			{
				int endIndex = this.m_sheetView.ColumnCount - this.m_sheetView.FrozenTrailingColumnCount;
				double scale = this.m_sheetView.ScaleDimensionX;
				int viewportWidth = view.GetViewportWidth(this.ColumnPane - 1, true);
				int columnsWidth = 0;
				for(int i = this.m_sheetView.FrozenColumnCount; i < endIndex; i++) 
				{
					columnsWidth += (int)Math.Round(this.m_sheetView.GetColumnWidth(i) * scale);
					if( columnsWidth >= viewportWidth) 
					{
						break;					
					}
				}

				// When the scrollable columns do not fill the viewport, the shift is the unused
				// width. Without ScrollBarMaxAlign, only the last visible scrollable column
				// counts. For example, a 300 viewport with 200 of columns gives 100 under max
				// align, and 220 without it if the last column is 80 wide.
				if (viewportWidth > columnsWidth)
				{
					if (!view.Owner.ScrollBarMaxAlign)
					{
						int lastIndex = GetLastVisibleColumn(endIndex - 1);
						if (lastIndex < this.m_sheetView.FrozenColumnCount)
						{
							columnsWidth = 0;
						}
						else
						{
							columnsWidth = (int)Math.Round(this.m_sheetView.GetColumnWidth(lastIndex) * scale);
						}
					}
					xShift = viewportWidth - columnsWidth;
				}
				else
				{
					// When the columns do fill the viewport, max align sums columns backward from
					// the last scrollable one until the total passes the viewport, then drops the
					// column that overflowed. For example, a 250 viewport with 100-wide columns
					// gives 300, then 200, and a shift of 50.
					columnsWidth = 0;
					int startIndex = 0;
					if (view.Owner.ScrollBarMaxAlign)
					{
						startIndex = endIndex - 1;
						for(; startIndex >= this.m_sheetView.FrozenColumnCount; startIndex--) 
						{
							columnsWidth += (int)Math.Round(this.m_sheetView.GetColumnWidth(startIndex) * scale);
							if( columnsWidth > viewportWidth) 
							{
								break;					
							}
						}
						if (startIndex >= this.m_sheetView.FrozenColumnCount && columnsWidth > viewportWidth)
						{
							columnsWidth -= (int)Math.Round(this.m_sheetView.GetColumnWidth(startIndex) * scale);
						}
					}
					else
					{
						int lastIndex = GetLastVisibleColumn(endIndex - 1);
						if (lastIndex < this.m_sheetView.FrozenColumnCount)
						{
							columnsWidth = 0;
						}
						else
						{
							columnsWidth = (int)Math.Round(this.m_sheetView.GetColumnWidth(lastIndex) * scale);
						}
					}
					if (viewportWidth > columnsWidth) 
					{
						xShift = viewportWidth - columnsWidth;
					}
				}
			}
			
			return xShift;
		}

		internal int GetYShift(SpreadView view)
		{
			int xShift = 0;
			// Vertical counterpart of GetXShift. It applies to the last row viewport, and row
			// heights include any expanded child views.
			if (this.m_sheetView.FrozenTrailingRowCount > 0 && this.RowPane == view.GetRowViewportCount()) 
			{
				double scale = this.m_sheetView.ScaleDimensionX;
				int viewportHeight = view.GetViewportHeight(view.GetRowViewportCount() - 1, true);
				int rowsHeight = 0;
				int endIndex = this.m_sheetView.RowCount - this.m_sheetView.FrozenTrailingRowCount;
				for(int i = this.m_sheetView.FrozenRowCount; i < endIndex; i++)
				{
					// Summing stops as soon as the rows reach the viewport height, so the total is
					// only exact when it stays below it.
					rowsHeight += (int)Math.Round(this.GetRowHeightWithChildViews(i) * scale);
					if( rowsHeight >= viewportHeight) 
					{
						break;					
					}
				}
				// panel 高度比行高累计要高的情况，计算偏移量
				if (viewportHeight > rowsHeight) 
				{
					if (!view.Owner.ScrollBarMaxAlign)
					{
						int lastIndex = this.GetLastVisibleRow(endIndex - 1);
						if (lastIndex < this.m_sheetView.FrozenRowCount)
						{
							rowsHeight = 0;
						}
						else
						{
							rowsHeight = (int)Math.Round(this.GetRowHeightWithChildViews(lastIndex) * scale);
						}
					}
					xShift = viewportHeight - rowsHeight;
				}
				else
				{
					//panel 高度比行高小的情况，考虑行高之和超过panel高度或者和panel高度相等的各种情况
					rowsHeight = 0;
					int startIndex = 0;
					if (view.Owner.ScrollBarMaxAlign)
					{						
						// Rows are walked backward from the last scrollable one; the row that
						// pushes the total past the viewport is removed again below.
						startIndex = endIndex - 1;
						for ( ; startIndex >= this.m_sheetView.FrozenRowCount; startIndex-- )
						{
							rowsHeight += (int)Math.Round(this.GetRowHeightWithChildViews(startIndex) * scale);
							if (rowsHeight > viewportHeight)
							{
								break;
							}
						}

						if (startIndex >= this.m_sheetView.FrozenRowCount && rowsHeight > viewportHeight)
						{
							rowsHeight -= (int)Math.Round(this.GetRowHeightWithChildViews(startIndex) * scale);
						}
					}
					else
					{
						int lastIndex = GetLastVisibleRow(endIndex - 1);
						if (lastIndex < this.m_sheetView.FrozenRowCount)
						{
							rowsHeight = 0;
						}
						else
						{
							rowsHeight = (int)Math.Round(this.GetRowHeightWithChildViews(lastIndex) * scale);
						}
					}

					if (viewportHeight > rowsHeight)
					{
						xShift = viewportHeight - rowsHeight;
					}
				}
			}
			
			return xShift;
		}

        /// <summary>
        /// The callers multiply this height by the scale, so the child view extent is divided by
        /// the scale first. For example, children totalling 150 at scale 1.5 add 100 here, which
        /// the caller turns back into 150.
        /// </summary>
        private int GetRowHeightWithChildViews(int row)
        {
            if (this.m_sheetView == null)
                return 0;
            
			int rowHeight = this.m_sheetView.GetRowHeight(row);
            if(this.m_sheetView.ChildRelationCount > 0 && this.m_sheetView.IsRowExpanded(row))
            {                
                SpreadView spreadView = null;
                // The view whose owner is this container's parent supplies the child view sizes.
                // If no such view exists, only the plain row height is used.
                for (int i = 0; i < this.m_sheetView.SpreadViews.Count; i++)
                {
                    if (((SpreadView)this.m_sheetView.SpreadViews[i]).Owner == this.Parent)
                    {
                        spreadView = (SpreadView)this.m_sheetView.SpreadViews[i];
                        break;
                    }
                }
                if (spreadView != null)
                {
                    int hepp = 0;
                    // Each child relation whose child view exists for this row adds that view's
                    // size, as given by GetChildViewWidth.
                    for(int i = 0; i < this.m_sheetView.ChildRelationCount ; i++)
                    {			
                        SheetView sheetView = this.m_sheetView.FindChildView(row, i);
                        if (sheetView != null)
                        {
                            hepp += spreadView.GetChildViewWidth(sheetView);
                        }
                    }
                    double scale = this.m_sheetView.ScaleDimensionX;
                    rowHeight += System.Convert.ToInt32(Math.Round(hepp / scale));
                }
            }
            return rowHeight;
        }

		/// <summary>
		/// Walks back from index past rows of zero height. Row 0 is never tested, so 0 is returned
		/// when nothing later is visible. An index at or past RowCount is returned unchanged.
		/// </summary>
		private int GetLastVisibleRow(int index)
		{
			int result = index;
			if (this.m_sheetView != null)
			{
				for (; result > 0 && result < this.m_sheetView.RowCount; result--)
				{
					if (this.m_sheetView.GetRowHeight(result) != 0)
					{
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Column counterpart of GetLastVisibleRow, with the same treatment of column 0 and of
		/// indexes past ColumnCount.
		/// </summary>
		private int GetLastVisibleColumn(int index)
		{
			int result = index;
			if (this.m_sheetView != null)
			{
				for (; result > 0 && result < this.m_sheetView.ColumnCount; result--)
                {
					if (this.m_sheetView.GetColumnWidth(result) != 0)
					{
						break;
					}
                }	
			}
			return result;
		}

		/// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/OnMouseDown/*'/>   
		protected override void OnMouseDown(MouseEventArgs e)
		{			
            // While the editor is open, a click commits its text, hides it and deletes the note if
            // the text is empty, and the click is not passed to the base. Otherwise the base
            // handles the click.
            if (this.noteEditor != null && this.noteEditor.Visible == true) 
            {
                this.m_editingNote.Comment = this.noteEditor.Text;
                this.noteEditor.Visible = false;
                if (this.noteEditor.Text == null || this.noteEditor.Text.Length == 0) 
                {
                    this.RemoveNoteAt(this.m_editingNote.Row, this.m_editingNote.Column);
                }
            }
            else 
            {
                base.OnMouseDown(e);
            }
		}

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/RowPane/*'/>   
         [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RowPane 
        {
            get{ return this.rowPane; }
            set{ this.rowPane = value; }
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/ColumnPane/*'/>   
         [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ColumnPane 
        {
            get{ return this.colPane; }
            set{ this.colPane = value; }
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/XOffset1/*'/>   
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int XOffset 
        {
            get{ return this.m_xOffset; }
            set 
            {
                // Only the active note, if it belongs to this container, is told of the old and
                // new offsets. Contains matches by cell, not by reference.
                int old = m_xOffset;
                this.m_xOffset = value;
                if (this.Parent != null)
                {
                    object o = ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;
                    if (o != null && o is CellNote && this.ContainedObjects.Contains(o))
                    {
                        ((CellNote)o).ParentXOffsetChanged(old, value);
                    }
                }
            }
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/YOffset1/*'/>   
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int YOffset 
        {
            get{ return this.m_yOffset; }
            set 
            {
                // Vertical counterpart of XOffset: only the active note in this container hears
                // about the change.
                int old = m_yOffset;
                this.m_yOffset = value;
                if (this.Parent != null)
                {
                    object o = ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;
                    if (o != null && o is CellNote && this.ContainedObjects.Contains(o))
                    {
                        ((CellNote)o).ParentYOffsetChanged(old, value);
                    }
                }
            }
        }
        
        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/ShouldSerializeBackColor/*'/>   

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool ShouldSerializeBackColor() 
		{ 
			// BackColor is never written by the designer; ResetBackColor sets Transparent on the
			// base directly, because this class's setter ignores assignments.
			return false;
		}

		/// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/ResetBackColor/*'/>   
		public override void ResetBackColor()
		{
			base.BackColor = Color.Transparent;
		}

		/// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/BackColor/*'/>   
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor 
        {
            get{ return base.BackColor; }
            // Assignments are ignored, so only ResetBackColor changes the stored color.
            set
            {
                // do nothing
                ;
            }
        }
        
        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/BackgroundImage/*'/>   
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Picture BackgroundImage 
        {
            get{ return base.BackgroundImage; }
            set
            {
                // do nothing
                ;
            }
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/CanMove/*'/>   
		[DefaultValue(Moving.None)]
        public override Moving CanMove 
        {
            // The container itself always reports that it cannot move, size or take focus, and it
            // has no text. All of these setters ignore assignments.
            get{ return Moving.None; }
            set
            {
                // do nothing
                ;
            }
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/CanSize/*'/>   
		[DefaultValue(Sizing.None)]
        public override Sizing CanSize 
        {
            get { return Sizing.None; }
            set
            {
                // do nothing
                ;
            }

        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/CanFocus/*'/>   
		[DefaultValue(false)]
		public override bool CanFocus
		{
			get { return false; }
			set
			{
				// do nothing
				;
			}
		}

		/// <summary>
		/// Set when DoDoubleClick gives the editor a scaled font. CloseNoteEditor disposes that
		/// font and restores the default only while this flag is set.
		/// </summary>
		private bool _hadEvidence; 

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/Text/*'/>   
		[DefaultValue(null)]
        public override string Text 
        {
            get{return null;}
            set
            {
                // do nothing
                ;
            }
        }

        /// <include file='EllipseContainer.xml' path='doc/SpreadNotesContainer/Gradient/*'/>   
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override PSGradient Gradient 
        {
            get {return base.Gradient;}
            set
            {
                // do nothing
                ;
            }
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/Parent/*'/>   
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Windows.Forms.Control Parent 
        {
            // Read from ParentPriv. Assigning through this property changes nothing.
            get {return base.ParentPriv;}
            set
            {
                // do nothing
                ;
            }
        }

		/// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/AllowNoteEdit/*'/>   
        [DefaultValue(true)]
        public virtual bool AllowNoteEdit 
        {
            get{ return this.m_allowNoteEdit; }
            set { this.m_allowNoteEdit = value; }
        }

        internal bool IsEditorVisible()
        {
            // An editor that has never been created counts as not visible.
            if (this.noteEditor == null)
                return false;
            return this.noteEditor.Visible;
        }

		/// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/DoMouseDown/*'/>   
		public override void DoMouseDown(object sender, MouseEventArgs e) 
		{
			if (this.Parent == null)
				return;

            Point p = new Point(e.X, e.Y);
			// ChildContains receives the raw point because it shifts the point itself. The offset
			// is applied to p only for the handle test of the active note.
			PSObject note = this.ChildContains(p, true);
			if (note == null && this.Parent is IWindowlessChildSupport) 
			{
				ElementWindowless oldactive = ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;
				p.Offset(-m_xOffset + m_leftOffset, -m_yOffset + m_topOffset);

				// Only the active note is tested for handles. The loop stops at that note whether
				// or not a handle is hit.
				foreach (PSObject tNote in this.ContainedObjects) 
				{
					if (tNote == oldactive) {
						int handle = tNote.GrabHandleFromPoint(p);
						if (handle != -1 || tNote.PointInRotateHandle(p))
							note = tNote;
						else
							break;

						break;
					}
				}

			}

			if (note != null && note != this) 
			{	 			
				// The event arguments are rebuilt in note coordinates before the note sees them.
				e = new MouseEventArgs(e.Button, e.Clicks, e.X-m_xOffset+m_leftOffset, e.Y-m_yOffset+m_topOffset, e.Delta);
				note.DoMouseDown(sender, e);                        
			}
		}


		/// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/DoMouseMove/*'/>   
		public override void DoMouseMove(object sender, MouseEventArgs e) 
		{
			if (this.Parent != null) 
			{
				if (this.Parent is IWindowlessChildSupport) 
				{
					// Only the active note of this container receives moves, in note coordinates.
					// A parent that is not windowless falls back to the base behavior.
					ElementWindowless wO = ((IWindowlessChildSupport)this.Parent).ActiveWindowlessObject;
                    if (wO != null && this.ContainedObjects.Contains(wO))
                    {
                        e = new MouseEventArgs(e.Button, e.Clicks, e.X - m_xOffset + m_leftOffset, e.Y - m_yOffset + m_topOffset, e.Delta);
                        wO.DoMouseMove(sender, e);
                    }
				}
				else 
				{
					base.DoMouseMove(sender, e);
				}
			}
		}

		internal Point OffsetToParent(Point p)
		{
			// Inverse of the hit-test shift. With point (50, 40), XOffset 10 and LeftOffset 5, the
			// parent X is 50 + 10 - 5 = 55.
			return new Point(p.X + this.m_xOffset - this.m_leftOffset, p.Y + m_yOffset - this.m_topOffset);
		}


		/// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/DoMouseUp/*'/>   
		public override void DoMouseUp(object sender, MouseEventArgs e) 
		{
            // The base handles the mouse-up first. The note under the pointer then receives it in
            // note coordinates.
            base.DoMouseUp(sender, e);

			PSObject note = this.ChildContains(e.Location, true);
			if (note != null && note != this) 
			{
				e = new MouseEventArgs(e.Button, e.Clicks, e.X-m_xOffset+m_leftOffset, e.Y-m_yOffset+m_topOffset, e.Delta);
				note.DoMouseUp(sender, e);
			}

            // The container is repainted only at zoom 1 and only while a note is being edited.
            if (this.Parent != null && this.ZoomFactor == 1)
            {
                if (this.m_editingNote != null)
                    this.Parent.Invalidate(this.Rectangle, false);
            }
        }

		public override void ElementNotify(object o, object element) 
		{
            // Each added note's move, size, change and UI events are forwarded through this
            // container, and the note is given the sheet. ElementDeletedNotify removes the same
            // handlers.
            if (element is CellNote)
            {
                ((CellNote)element).Moved += new EventHandler(m_BoundObject_Moved);
                ((CellNote)element).Sized += new EventHandler(m_BoundObject_Sized);
                ((CellNote)element).Changed += new EventHandler(OnNotePSObjectChanged);
                ((CellNote)element).UIChanging += new EventHandler(m_element_UIChanging);
                ((CellNote)element).UIChangeComplete += new EventHandler(m_element_UIChangeComplete);
                ((CellNote)element).Sheet = this.SheetView;
            }
			// Attachment, Changed and NoteCreated happen only when a parent is set. Redraw is
			// turned off around them unless the note comes from a CellsEditorForm.
			if (element is PSObject && this.Parent != null) 
			{
                if (!(o is CellsEditorForm))
                    ((PSObject)element).Redraw = false;

                ((PSObject)element).AttachOwner(this.Parent, false, false);
				this.OnChanged(element, EventArgs.Empty);
                this.OnNoteCreated((PSObject)element, EventArgs.Empty);

                if (!(o is CellsEditorForm))
                    ((PSObject)element).Redraw = true;
			}
		}

        private void m_element_UIChangeComplete(object sender, EventArgs e)
        {
            this.FireUIChangeComplete();
        }

        private void m_element_UIChanging(object sender, EventArgs e)
        {
            this.FireUIChanging();
        }

        /// <summary>
        /// Backing list for NoteChanged. Its accessors use the same compare-and-swap loop as the
        /// public events.
        /// </summary>
        private ObjectChangedEventHandler m_evtChanged;
        internal event ObjectChangedEventHandler NoteChanged
        {
            add
            {
                ObjectChangedEventHandler nc = m_evtChanged;
                ObjectChangedEventHandler snc;
                do
                {
                    snc = nc;
                    ObjectChangedEventHandler cnc = (ObjectChangedEventHandler)Delegate.Combine(snc, value);
                    nc = Interlocked.CompareExchange(ref this.m_evtChanged, cnc, snc);
                } while (nc != snc);
            }
            remove
            {
                ObjectChangedEventHandler nc = m_evtChanged;
                ObjectChangedEventHandler snc;
                do
                {
                    snc = nc;
                    ObjectChangedEventHandler cnc = (ObjectChangedEventHandler)Delegate.Remove(snc, value);
                    nc = Interlocked.CompareExchange(ref this.m_evtChanged, cnc, snc);
                } while (nc != snc);
            }
        }

        private void OnNotePSObjectChanged(object sender, EventArgs e)
        {
            if (m_evtChanged != null)
            {
                // The event is re-raised with this container as sender. The note's Changed
                // arguments must be ObjectChangedEventArgs, or the cast throws.
                m_evtChanged(this, (ObjectChangedEventArgs)e);
            }
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/ElementDeletedNotify/*'/>   
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ElementDeletedNotify(object o, object element)
        {
            // Removal works because new delegates for the same method and target compare equal to
            // those added in ElementNotify. The note's Sheet is left as it was.
            if (element is CellNote)
            {
                ((CellNote)element).Moved -= (new EventHandler(m_BoundObject_Moved));
                ((CellNote)element).Sized -= (new EventHandler(m_BoundObject_Sized));
                ((CellNote)element).UIChanging -= new EventHandler(m_element_UIChanging);
                ((CellNote)element).UIChangeComplete -= new EventHandler(m_element_UIChangeComplete);
                ((CellNote)element).Changed -= new EventHandler(OnNotePSObjectChanged);
            }
        }

        private void m_BoundObject_Sized(object sender, EventArgs e)
        {
            if (this.m_NoteSized != null) 
            {
                this.m_NoteSized(sender, e);
            }
        }

        private void m_BoundObject_Moved(object sender, EventArgs e)
        {
            if (this.m_NoteMoved != null) 
            {
                this.m_NoteMoved(sender, e);            
            }
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/DoDoubleClick/*'/>   
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void DoDoubleClick(object sender, EventArgs e)
        {
			if (this.Parent == null)
				return;
			PSObject note = null;
			// The current mouse position, converted to parent client coordinates, picks the note
			// to edit.
			Point p = Control.MousePosition;

			//if spread is readonly, return directly
			if (m_sheetView != null && m_sheetView.OperationModeInternal == OperationMode.ReadOnly)
			{
				return;
			}
			// Editing requires AllowNoteEdit, a visible and enabled container, and a note under
			// the pointer. A locked note is recorded as the editing note but gets no editor.
			if (this.AllowNoteEdit &&  this.Visible && this.Enabled && ((note = this.ChildContains(this.Parent.PointToClient(p), true)) != null))
			{		    
				this.m_editingNote = (CellNote)note;
			    if (this.m_editingNote.IsLockObject)
			    {
			        return;
			    }
				RalraNo spread = this.Parent as RalraNo;
				// A pending touch strip on a RalraNo parent is cancelled and an open one is closed
				// before the editor appears.
				if (spread != null)
				{
					if (spread.touchStripPending)
					{
						spread.touchStripPending = false;
					}
					if (spread.touchStrip != null)
					{
						spread.touchStrip.Close();
					}
				}

				if (this.m_editingNote != null)
			    {
			        this.m_editingNote.clickPending = false;
			    }
			    // The text box is created, configured, wired and added to the parent's Controls
			    // only once. Later edits just move and refill it.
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
					this.noteEditor.KeyDown += new KeyEventHandler(OnNoteEditorKeyDown);
					this.noteEditor.KeyPress += new KeyPressEventHandler(OnNoteEditorKeyPress);
					this.noteEditor.LostFocus += new EventHandler(OnNoteEditorLostFocus);
					this.Parent.Controls.Add(this.noteEditor);
                }

                int dTimes = this.m_sheetView != null && this.m_sheetView.AsWorksheet().View.DisplayFormulas ? 2 : 1;

			    this.noteEditor.Text = this.m_editingNote.Comment;
				this.noteEditor.SelectionStart = this.noteEditor.Text.Length;
                this.noteEditor.SelectionLength = 0;
                // The note's location is converted to parent coordinates in the same way as
                // OffsetToParent. The width is doubled while formulas are shown.
                this.noteEditor.SetBounds(this.m_editingNote.Location.X + m_xOffset - m_leftOffset, this.m_editingNote.Location.Y + m_yOffset - m_topOffset, this.m_editingNote.Width * dTimes, this.m_editingNote.Height);
                Font f = this.m_editingNote.Font;
                if(f == null)
                    f = Control.DefaultFont;
                
                // The editor font follows the sheet zoom: a 9 point font at zoom 1.5 becomes 13.5
                // point. Only a font created here is marked for disposal.
                float elementZoomFactor = this.m_sheetView.ZoomFactor;
                if (elementZoomFactor != 1)
                {
                    float fontSize = f.Size * elementZoomFactor;
                    f = new Font(f.FontFamily, fontSize, f.Style);
                    this._hadEvidence = true;
                }
				// A WinForms TextBox does not accept a transparent BackColor, so transparent note
				// colors are replaced with the control defaults.
				if (this.m_editingNote.BackColor != Color.Transparent)
				{
					this.noteEditor.BackColor = this.m_editingNote.BackColor;
				}
				else
				{
					this.noteEditor.BackColor = Control.DefaultBackColor;
				}
				if (this.m_editingNote.ForeColor != Color.Transparent)
				{
					this.noteEditor.ForeColor = this.m_editingNote.ForeColor;
				}
				else
				{
					this.noteEditor.ForeColor = Control.DefaultForeColor;
				}
				this.noteEditor.Font = f;
				this.noteEditor.Visible = true;
				this.noteEditor.Focus();
				this.noteEditor.BringToFront();
			}
        }

        internal bool ProcessEditorKey(Keys keyData)
        {
            // The low 16 bits hold the key code and Keys.Modifiers masks the Shift, Control and
            // Alt bits.
            Keys keyCode = (Keys)((int)keyData & 0xFFFF);
            Keys modifiers = (Keys)((int)keyData & (int)Keys.Modifiers);
            if (this.noteEditor != null && this.m_editingNote != null)
            {
                // Delete with any modifiers, and the copy, cut and paste shortcuts, are reported
                // as handled by returning true while the editor has a note.
                if (keyCode == Keys.Delete)
                {
                    return true;
                }
                else if ((keyCode == System.Windows.Forms.Keys.C && modifiers == Keys.Control) || (keyCode == Keys.Insert && modifiers == Keys.Control)
                    || (keyCode == System.Windows.Forms.Keys.X && modifiers == Keys.Control)
                    || (keyCode == Keys.Delete && modifiers == Keys.Shift)
                    || (keyCode == Keys.V && modifiers == Keys.Control)
                    || (keyCode == Keys.Insert && modifiers == Keys.Shift))
                {
                    return true;
                }
                else if (keyCode == Keys.Escape || (keyCode == Keys.Tab && (keyData & Keys.Control) != Keys.Control))
                {
                    // Escape, or Tab without Control, commits and closes the editor and returns
                    // focus to the parent control.
                    this.CloseNoteEditor();
                    this.Parent.Focus();
                    return false;
                }
            }

            return false;
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/OnNoteEditorKeyDown/*'/>   
        protected virtual void OnNoteEditorKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Enter commits the edit. Plain Enter inserts a line break because the editor
            // accepts returns.
            if (e.Control && e.KeyCode == Keys.Enter)
            {
                this.CloseNoteEditor();
            }
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/OnNoteEditorKeyPress/*'/>   
        protected virtual void OnNoteEditorKeyPress(object sender, KeyPressEventArgs e)
        {
        }

        internal void CloseNoteEditor()
        {
            // The guard keeps the method from running again while it is already closing: hiding a
            // focused editor can raise LostFocus, whose handler calls this method. The flag is
            // static, so it is shared by every container.
            if (!m_isHiding && this.noteEditor != null)
            {
                m_isHiding = true;
                this.noteEditor.Visible = false;
                // Requires SheetView to be set. The scaled font is swapped out and disposed only
                // if DoDoubleClick created it.
                float elementZoomFactor = this.SheetView.ZoomFactor;
                if (elementZoomFactor != 1)
                {
                    System.Drawing.Font oldFont = this.noteEditor.Font;
                    if (this._hadEvidence)
                    {
                        this.noteEditor.Font = System.Windows.Forms.Control.DefaultFont;
                        oldFont.Dispose();
                        this._hadEvidence = false;
                    }
                }
                if (this.m_editingNote != null)
                {
                    // The text goes to both Comment and Text, the cached display text is cleared,
                    // and UIChangeComplete fires. A note left with empty text is then removed from
                    // the container.
                    this.m_editingNote.Comment = this.m_editingNote.Text = this.noteEditor.Text;
                    this.m_editingNote.DisplayText = null;
                    this.m_editingNote.FireUIChangeComplete();
                    if (this.noteEditor != null)
                    {
                        if (this.noteEditor.Text == null || this.noteEditor.Text.Length == 0)
                        {
                            if (this.m_editingNote != null)
                            {
                                this.RemoveNoteAt(this.m_editingNote.Row, this.m_editingNote.Column);
                            }
                        }
                    }
                    this.m_editingNote = null;
                }
                m_isHiding = false;
            }
        }

        /// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/OnNoteEditorLostFocus/*'/>   
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void OnNoteEditorLostFocus(object sender, EventArgs e)
        {
            this.CloseNoteEditor();
        }

		internal void ShiftNotesInRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			// A -1 start means 0, and a -1 count means up to the sheet's row or column count. This
			// gives half-open source and target rectangles of the same size.
			int ca1 = fromColumn == -1 ? 0 : fromColumn;
            int ca2 = columnCount != -1 ? ca1 + columnCount : this.SheetView.ColumnCount;
			int ca3 = fromRow == -1 ? 0 : fromRow;
            int ca4 = rowCount != -1 ? ca3 + rowCount : this.SheetView.RowCount;
            int ca5 = toColumn == -1 ? 0 : toColumn;
            int ca6 = columnCount != -1 ? ca5 + columnCount : this.SheetView.ColumnCount;
            int ca7 = toRow == -1 ? 0 : toRow;
            int ca8 = rowCount != -1 ? ca7 + rowCount : this.SheetView.RowCount;

            List<CellNote> removed = new List<CellNote>();
			// Walks backward so RemoveNoteAt does not shift elements still to be visited. Notes in
			// the source move by the offset; notes only in the target are deleted. For example,
			// moving rows 2 and 3 to rows 5 and 6 deletes a note at (5, 2) and moves one at (2, 2)
			// there.
			for (int i = this.Elements.Count-1; i >=0; i--) 
			{
				CellNote cell = (CellNote)this.Elements[i];
				bool needCleared1 = this.IsInCleared(ca3, ca1, ca4, ca2, cell);
				bool needCleared2 = this.IsInCleared(ca7, ca5, ca8, ca6, cell);

                if (needCleared1)
                {
                    removed.Add(cell);
                }
                else if (needCleared2 && !needCleared1)
                {
                    this.RemoveNoteAt(cell.Row, cell.Column);
                }
			}

            this.m_notes.MoveNotes(removed, ca7 - ca3, ca5 - ca1);
		}

        private bool IsInCleared(int startRow, int startColumn, int endRow, int endColumn, CellNote cell)
        {
            // Ranges are half-open: the start row and column are included, the end row and column
            // are not.
            return cell.Row >= startRow && cell.Row < endRow
                && cell.Column >= startColumn && cell.Column < endColumn;
        }

        //This API is for deleting notes through the API.
        internal bool RemoveNoteAt(int row, int col)
        {
            // Finds the note by cell. Returns false when no note is there.
            CellNote note = this.FindNoteAt(row, col);
            if (note != null)
            {
                this.ContainedObjects.Remove(note);
                return true;
            }			
            return false;
        }

		internal int AddNote(CellNote cell)
		{
			// Returns -1 for a null note or a negative row. The sheet must already be set, because
			// its ScaleDimensionX scales the note.
			if (cell == null)
				return -1;
            if (cell.Row < 0)
                return -1;
			cell.container = this;

            int curRow = cell.Row;
            int curCol = cell.Column;
			float ZF = m_sheetView.ScaleDimensionX;
            cell.Scale(ZF);

            cell.UpdateZoomRect();
            // The zoom is recorded only when it is not 1. A note already on the same cell is
            // replaced, and the new note's list index is returned.
            if (ZF !=1)
            {
                cell.ZoomFactor = ZF;
            }

            CellNote note = this.FindNoteAt(curRow, curCol);
            if (note != null)
            {
                this.ContainedObjects.Remove(note);
            }
			return ContainedObjects.Add(cell, true);
		}

        private NoteElements m_notes;

        protected override Elements Elements
        {
            // Every base add and remove goes through NoteElements, so the position index stays in
            // step with the list.
            get { return this.m_notes; }
        }

        protected override void ResetElements()
        {
            this.m_notes = new NoteElements();
        }

        internal CellNote FindNoteAt(int row, int column)
        {
            // The lookup key is built with the sheet, so the row is mapped the same way as the
            // stored keys.
            return this.m_notes.FindNoteByPosition(new NotePosition(row, column, this.SheetView));
        }

		private class NoteElements : Elements 
		{
			/// <summary>
			/// Maps each NotePosition to its note's index in the base list. Every override that
			/// inserts or removes must update these indices, or FindNoteByPosition returns the
			/// wrong note.
			/// </summary>
			private SortedList notes;

            
            public void ShiftRows(int row, int rowCount)
            {
                // A negative count deletes the notes in the removed band and moves the threshold
                // below it. With row 4 and count -2, rows 4 and 5 are deleted and notes on row 6
                // and below move up 2. A positive count moves notes on row and below down.
                int r = row;
                if(rowCount < 0)
                {
                    r -= rowCount;
                    int r1 = row - rowCount - 1;

                    // The keys are copied first because Remove changes the SortedList during the
                    // loop.
                    ArrayList list = new ArrayList(this.notes.Count);
                    list.AddRange(notes.Keys);

                    foreach(NotePosition rc in list)
                    {
                        if( rc.Row >= row && rc.Row <= r1)
                        {
                            CellNote cell = this.FindNoteByPosition(rc);
                            this.Remove(cell);
                        }
                    }
                }
                if (this.notes.Count > 0)
                {
                    List<CellNote> removed = new List<CellNote>();

                    foreach (NotePosition rc in this.notes.Keys)
                    {
                        if (rc.Row >= r)
                        {
                            removed.Add(this.FindNoteByPosition(rc));
                        }
                    }

                    // Keys are built from a note's current row and column, so notes are removed
                    // before Row changes and added again afterwards. All removals come first so
                    // that no shifted note collides with one not yet moved.
                    foreach (CellNote tcell in removed)
                    {
                        this.Remove(tcell);
                    }

                    foreach (CellNote tcell in removed)
                    {
                        tcell.Row += rowCount;
                        this.Add(tcell, true);
                    }
                }
            }

            public void ShiftColumns(int index,int colCount)
            {
                // Column counterpart of ShiftRows, with the same band deletion for negative counts
                // and the same remove-then-readd order.
                int c = index;
                if (colCount < 0)
                {
                    c -= colCount;
                    int c1 = index - colCount - 1;

                    ArrayList list = new ArrayList(this.notes.Count);
                    list.AddRange(notes.Keys);

                    foreach (NotePosition rc in list)
                    {
                        if (rc.Column >= index && rc.Column <= c1)
                        {
                            CellNote cell = this.FindNoteByPosition(rc);
                            this.Remove(cell);
                        }
                    }
                }
                if (this.notes.Count > 0)
                {
                    List<CellNote> removed = new List<CellNote>();
                    foreach (NotePosition rc in this.notes.Keys)
                    {
                        if (rc.Column >= c)
                        {
                            removed.Add(this.FindNoteByPosition(rc));
                        }
                    }

                    foreach (CellNote tcell in removed)
                    {
                        this.Remove(tcell);
                    }

                    foreach (CellNote tcell in removed)
                    {
                        tcell.Column += colCount;
                        this.Add(tcell, true);
                    }
                }
            }

            public void MoveNotes(List<CellNote> list, int rowDelta, int colDelta)
            {
                
                // All notes leave the index before any of them moves, so a moved note's new cell
                // cannot collide with another moved note's old key.
                foreach (CellNote cell in list)
                {
                    this.Remove(cell);
                }

                foreach (CellNote cell in list)
                {
                    string oldvalue = cell.Text;
                    cell.Column += colDelta;
                    cell.Row += rowDelta;
                    cell.Text = oldvalue;
                    this.Add(cell, true);
                }
            }
            
			public NoteElements() : base() 
			{ 
				this.notes = new SortedList();
				ignoreCheckingType = true;
			}


			/// <summary>
			/// FireElementNotify passes through only while this is true. Add clears it so the
			/// notification inside base.Add is dropped, then fires once itself after the position
			/// index is updated, so handlers can already find the note by cell.
			/// </summary>
			private bool suppress = true;

			public override void FireElementNotify(object element) 
			{
				if(suppress)
					base.FireElementNotify(element);
			}

			public override int Add(object o, bool addNotify) 
			{
				suppress = false;

                int retVal = base.Add(o, addNotify);

                if (retVal != -1) // Only if it was actually added
                {
                    CellNote cell = (CellNote)o;

                    RegisterInnerTable(cell, retVal);

                    suppress = true;

                    this.FireElementNotify(cell);
                }

				suppress = true;
                
				return retVal;
			}

            private void RegisterInnerTable(CellNote cell, int index)
            {
                // Keeps the stored indices valid after a note is placed at index. For a new key,
                // indices from index to the last are raised by 1, unless the note was just
                // appended. For example, when Add appends a fourth note at index 3, index equals
                // the last and nothing shifts.
                NotePosition toRegister = new NotePosition(cell);

                bool alreadyContains = notes.Contains(toRegister);
                int oldIndex = alreadyContains ? (int)notes[toRegister] : -1;

                // For a key already present that moves later, the indices between the old and new
                // positions drop by 1. For a move earlier, they rise by 1. The key's own entry is
                // then set to index.
                int delta = alreadyContains && index > oldIndex ? -1 : 1;

                int firstAffectedNewNote = alreadyContains ? (delta < 0 ? (oldIndex + 1) : index) : index;
                int lastAffectedNewNote = alreadyContains ? (delta < 0 ? index : (oldIndex - 1)) : Count-1;

                if(index == lastAffectedNewNote && cell == this[index])
                    lastAffectedNewNote--;

                if(firstAffectedNewNote <= lastAffectedNewNote)
                {
                    for (int i = 0, count = notes.Count; i < count; i++)
                    {
                        int rowIndex = (int)notes.GetByIndex(i);
                        if (rowIndex >= firstAffectedNewNote && rowIndex <= lastAffectedNewNote)
                        {
                            notes.SetByIndex(i, rowIndex+delta);
                        }
                    }
                }
                if (alreadyContains)
                {
                    notes[toRegister] = index;
                }
                else
                {
                    notes.Add(toRegister, index);
                }
            }

            private void UnregisterInnerTable(CellNote cell)
            {
                NotePosition toUnregister = new NotePosition(cell);

                // The note's cell must be registered, since the index is read by unboxing the
                // stored value. Every stored index above the removed one drops by 1; when the
                // removed note was last, nothing shifts.
                int indexOfRemovedNote = (int)notes[toUnregister];
                notes.Remove(toUnregister);
                int oldCount = notes.Count;
                if (indexOfRemovedNote >= oldCount)
                {
                    return;
                }

                for(int i=0;i<oldCount;i++)
                {
                    int rowIndex = (int)notes.GetByIndex(i);
                    if (rowIndex > indexOfRemovedNote)
                    {
                        notes.SetByIndex(i, rowIndex - 1);
                    }
                }
            }

            public override void Clear() 
			{
				base.Clear();        
				this.notes.Clear();                
			}

			public override void Insert(int index, object o, bool addNotify) 
			{
                // Registered before base.Insert, while Count and this[index] still show the list
                // before the insert.
                RegisterInnerTable((CellNote)o, index);

                base.Insert(index, o, addNotify);

			}

			public override void Remove(object o) 
			{
				// The key comes from the note's current row and column, so a note must not change
				// cell while it is in the list.
				base.Remove(o);

                UnregisterInnerTable((CellNote)o);
			}

			public override void RemoveAt(int index) 
			{
                CellNote cell = (CellNote)this[index];
				base.RemoveAt(index);

                UnregisterInnerTable(cell);
            }
			
            public CellNote FindNoteByPosition(NotePosition row)
			{
                // The SortedList indexer returns null for a missing key, which gives a null note.
                object i = notes[row];
				if(i!=null) 
				{
					return (CellNote)this[(int)i];
				}
				return null;
			}

			protected override object Find(object o) 
			{
				// Lookups, IndexOf and Contains all match by cell, so a different note on the same
				// cell counts as found.
				CellNote cellNote = (CellNote)o;
				return	FindNoteByPosition(new NotePosition(cellNote));
					
			}

			public override int IndexOf(object o) 
			{
				CellNote cellNote = o as CellNote;
				if(cellNote != null) 
				{					
					object i = notes[new NotePosition(cellNote)];
					if(i != null) 
					{
						return (int)i;
                    }
				}
				return -1;
			}

			public override bool Contains(object o) 
			{			
				CellNote cellNote = o as CellNote;
				if(cellNote != null) 
				{				
					object i = notes[new NotePosition(cellNote)];
					return i != null;
				}
				return false;
			}
		}

        private struct NotePosition : IComparable, IComparable<NotePosition>
		{
			/// <summary>
			/// The (row, column, sheet) form maps rows through the given sheet. The note form maps
			/// them through the note's Sheet.
			/// </summary>
			public NotePosition(int row, int column, SheetView sheet) { this = default(NotePosition); m_sheetView = sheet; this.Row = row; this.Column = column; }
			public NotePosition(CellNote cell) { this = default(NotePosition); m_sheetView = null; m_note = cell; this.Row = cell.Row; this.Column = cell.Column; }
		
			private CellNote m_note;
			private SheetView m_sheetView;
			private int m_row;		
            private SheetView View
            {
                get
                {
                    if (m_sheetView != null)
                    {
                        return m_sheetView;
                    }

                    if (m_note != null)
                    {
                        return m_note.Sheet;
                    }

                    return null;
                }
            }

            public int Row
            {
                // With an IMapper data model and no fill in progress, the stored m_row is
                // converted back to a model row. Otherwise it is returned as stored.
                get
                {
                    if (View != null && !View.isFillInProgress && (View.DataModel is IMapper))
                    {
                        IMapper model = (IMapper)View.DataModel;
                        return model.GetModelIndexFromTargetIndex(m_row);
                    }
                    else
                    {
                        return m_row;
                    }
                }
                private set
                {
                    // The set maps the row into the stored index, so keys built at different times
                    // compare equal only if the mapping is the same.
                    if (View != null && !View.isFillInProgress && (View.DataModel is IMapper))
                    {
                        IMapper model = (IMapper)View.DataModel;
                        m_row = model.GetIndex(value);
                    }
                    else
                    {
                        m_row = value;
                    }
                }

            }

			public int Column;

			public int CompareTo(object o) 
			{
				NotePosition rc = (NotePosition)o;
				return this.CompareTo(rc);
			}

			public int CompareTo(NotePosition rc) 
			{		
				// Order is by stored row, then column: (2, 5) sorts before (3, 0).
				int result = this.m_row.CompareTo(rc.m_row);
				if(result == 0)	
				{
					result = this.Column.CompareTo(rc.Column);
				}
				return result;
			}

			public override int GetHashCode() 
			{
				// Uses the same fields as CompareTo, so positions that are equal always hash
				// equal.
				return this.m_row ^ this.Column;
			}

			public override bool Equals(object obj) 
			{
				NotePosition rc = (NotePosition)obj;
				return this.CompareTo(rc) == 0;
			}
		}
    #region ISerializable IObjectReference Members

		/// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/Serialize/*'/>   
		public override bool Serialize(XmlTextWriter w)
		{
			// Writes AllowNoteEdit after the base content, as "True" or "False" from
			// Boolean.ToString.
			bool retVal = base.Serialize (w);
			w.WriteElementString("AllowNoteEdit",this.m_allowNoteEdit.ToString(System.Globalization.CultureInfo.InvariantCulture));
			return retVal;

		}

		/// <include file='SpreadNotesContainer.xml' path='doc/SpreadNotesContainer/Deserialize/*'/>   
		public override bool Deserialize(XmlNodeReader r)
		{
			// Redraw stays off until all the values are read.
			this.Redraw=false;
			bool retVal=base.Deserialize (r);
			// The AllowNoteEdit element is optional; if the next node is anything else, the
			// current value is kept. The three reads move onto the element, its text and its end.
			r.Read();
			if(r.NodeType == XmlNodeType.Element && r.Name.Equals("AllowNoteEdit"))		
			{
				r.Read();
				// Lower-cased because XmlConvert.ToBoolean accepts "true" but not the "True" that
				// Serialize writes.
				this.m_allowNoteEdit = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
				r.Read();
			}
			this.Redraw=true;
			return retVal;
		}
		#endregion
		
		internal void DetachFromSheet()
		{
			DetachListeners();
            if (this.m_sheetView != null)
            {
                // Removing a new delegate for the same method and target takes off the handler
                // added by the constructor. The sheet is then cleared.
                this.m_sheetView.GetRootSheet().PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetPropertyChanged);
                this.m_sheetView = null;
            }
		}

        internal EventHandler GetNoteSizedHandler()
        {
            // Returns the current subscriber list for NoteSized, or null when there are none. The
            // two methods below do the same for NoteMoved and NoteCreated.
            return this.m_NoteSized;
        }

        internal EventHandler GetNoteMovedHandler()
        {
            return this.m_NoteMoved;
        }

        internal EventHandler GetNoteCreatedHandler()
        {
            return m_NoteCreated;
        }


        /// <summary>
        /// Re-entry guard for CloseNoteEditor. Being static, it is shared by all containers.
        /// </summary>
        static bool m_isHiding = false;

	}
}
