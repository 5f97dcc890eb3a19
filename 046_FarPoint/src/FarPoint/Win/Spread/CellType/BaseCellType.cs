/*
 * Defines the abstract base for cell types that format, parse, paint and edit cell values, plus
 * shared helpers that subclasses call. Painting enters through the screen PaintCell, the PDF
 * overloads, or the enhanced renderer interfaces; the enhanced entry points install
 * ExtraRendererSettings only for the duration of the call, so the conditional-format helpers can
 * read per-call context. Print paths draw a cell into a bitmap sized from the document resolution
 * and pass it on as a PNG stream. Editing uses a cache of reusable editor controls and three
 * events whose subscriber lists are updated with lock-free compare-exchange loops. An integer of
 * flag bits records which optional settings differ from their defaults, and CompareCellFlags
 * compares that integer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization ;
using System.Threading;
using System.Globalization;
using System.Drawing.Design;
using System.Drawing.Imaging;
using FarPoint.PDF;
using FarPoint.Win;
using GrapeCity.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread.CellType {
    /// <summary>
    /// Specifies an editor for a cell.
    /// </summary>
    /// <remarks>
    /// <para>When a cell type is associated with a <see cref="Cell"/> object, a <b>BaseCellType</b> is also assigned to the 
    /// Cell.CellType property.</para>
    /// <para>You can set the editor type for a <see cref="Column"/> or <see cref="Row"/> object by setting the Column.CellType 
    /// or Row.CellType property. This can also be done at design time.</para>
    /// <para><b>BaseCellType</b> is the abstract class that all cell types inherit from.</para>
    /// <para>You can also use <b>BaseCellType</b> and its inherited classes, including the <see cref="ButtonCellType"/>, 
    /// <see cref="CheckBoxCellType"/>, <see cref="ComboBoxCellType"/>, and <see cref="TextCellType"/> classes, for the editors 
    /// in the <see cref="EditModePermission"/> property. This allows you to check which editor is being used by a cell.</para></remarks>
    /// <example>
    /// For a column
    /// <code>
    /// FarPoint.Win.Spread.CellType.TextCellType txt = new FarPoint.Win.Spread.CellType.TextCellType();
    /// this.ralraNo1.ActiveSheet.Columns[1].CellType = txt;
    /// </code>
    /// For a row
    /// <code>
    /// FarPoint.Win.Spread.CellType.TextCellType txt = new FarPoint.Win.Spread.CellType.TextCellType();
    /// this.ralraNo1.ActiveSheet.Rows[1].CellType = txt;
    /// </code>
    /// <code>
    /// 'Visual Basic
    /// FarPoint.Win.Spread.CellType.TextCellType txt = new FarPoint.Win.Spread.CellType.TextCellType
    /// Me.ralraNo1_Sheet1.Columns.Get(1).CellType = txt
    /// [C#]
    /// FarPoint.Win.Spread.CellType.TextCellType txt = new FarPoint.Win.Spread.CellType.TextCellType();
    /// this.ralraNo1_Sheet1.Columns.Get(1).CellType = txt;
    /// </code>
    /// </example>
    [Serializable,
    System.ComponentModel.TypeConverter(typeof(CellTypeConverter)),
    System.ComponentModel.Design.Serialization.DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457",
    "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public abstract class BaseCellType : ICellType, IEditor, IRenderer, IFormatter, ICloneable, IPropertyAllowedSupport, IPdfSupport, INotifyEditorValueChanged, IEnhancedRenderer, IEnhancedPdfRenderer, 
                                                    IAllowArrowKeysMoveActiveCell, IErrorIconSupport, IEditorVerticaAlignSupport, GcCellEditor,
                                                    GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.INumFmtSupportCellType, IEditorBorderEnhancedSupport
    {
        /// <summary>
        /// Internal numeric codes; EditTypeCode is cast to EnumeratedType in DrawPdfText and
        /// compared with the mode argument there.
        /// </summary>
        internal const int EditTypeCode = 12;
        internal const int ButtonTypeCode = 11;
        internal const int CheckTypeCode = 4;
        internal const int ComboTypeCode = 14;

        /// <summary>
        /// <para>Sets the object that handles painting for the object.</para>
        /// </summary>
        /// <param name="g"><b>Graphics</b> to paint to.</param>
        /// <param name="r"><b>Rectangle</b> to paint on.</param>
        /// <param name="appearance">Appearance object with desired appearance.</param>
        /// <param name="value">Object containing the data for the column.</param>
        /// <param name="isSelected"><b>True</b> if the column is selected; otherwise, <b>false</b>.</param>
        /// <param name="isLocked">True if locked; otherwise, false.</param>
        /// <param name="zoomFactor">Scaling factor.</param>
        public abstract void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor);

        /// <summary>
        /// Sets the data of the edit control.
        /// </summary>
        /// <param name="g"><see cref="Graphics"/> for control.</param>
        /// <param name="size">Size of control.</param>
        /// <param name="appearance"><see cref="Appearance"/> object with the appearance.</param>
        /// <param name="value">Object containing the data for the column.</param>
        /// <param name="zoomFactor">Scaling factor.</param>
        /// <returns>The value of the data.</returns>
        public abstract System.Drawing.Size GetPreferredSize(System.Drawing.Graphics g, Size size, Appearance appearance, object value, float zoomFactor);
        /// <summary>
        /// Formats data for the editor.
        /// </summary>
        /// <param name="obj">Object containing the data to format.</param>
        /// <returns>The formatted data.</returns>
        public abstract string Format(object obj);
        /// <summary>
        /// Converts a string to an object.
        /// </summary>
        /// <param name="s">String to convert.</param>
        /// <returns>An object containing the converted string.</returns>
        public abstract object Parse(string s);
        /// <summary>
        /// Gets the control used to edit values of a specified type.
        /// </summary>
        /// <param name="appearance">The control style.</param>
        /// <param name="zoomFactor">Scaling factor.</param>
        /// <returns>The control used to edit strings, numbers, and currency.</returns>
        public abstract System.Windows.Forms.Control GetEditorControl(Appearance appearance, float zoomFactor);

        /// <summary>
        /// Gets the value from the editor.
        /// </summary>
        /// <returns>the value of the editor. <b>null</b> if you can not check the editor of editing.</returns>
        public abstract object GetEditorValue();

        /// <summary>
        /// Counterpart of GetEditorValue; subclasses push a cell value into their editor control.
        /// </summary>
        public abstract void SetEditorValue(object value);

        /// <summary>
        /// Enables checking of the reserved keys.
        /// </summary>
        /// <param name="e">An <see cref="KeyEventArgs"/> object containing the key arguments pertinent to the key being pressed.</param>
        /// <returns>true if checking is possible; otherwise, false.</returns>
        public virtual bool IsReservedKey(System.Windows.Forms.KeyEventArgs e) { return false; }

        /// <summary>
        /// Checks the location of the context menu if the context menu is registered.
        /// </summary>
        /// <param name="g">Graphics to paint to.</param>
        /// <param name="x">The x location of the mouse pointer.</param>
        /// <param name="y">The y location of the mouse pointer.</param>
        /// <param name="rc">Rectangle of cell where mouse pointer is.</param>
        /// <param name="appearance">Appearance object with desired appearance.</param>
        /// <param name="value">Object containing the data for the column.</param>
        /// <param name="zoomFactor">Scaling factor.</param>
        /// <returns>The object containing the cell's value.</returns>
        public virtual object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor) { return null; }
        /// <summary>
        /// The base class reserves no cursor and returns null for any object; IsReservedLocation
        /// likewise returns null, so no location is reserved unless a subclass overrides both.
        /// </summary>
        public virtual System.Windows.Forms.Cursor GetReservedCursor(object o) { return null; }

        /// <summary>
        /// Orders two cell types only by their flag integers, so two instances with the same
        /// non-default settings compare as equal whatever their other properties are.
        /// </summary>
        internal int CompareCellFlags(BaseCellType c)
        {
            return this.flags.CompareTo(c.flags);
        }


        /// <summary>
        /// The setter keeps the SubEditor flag bit in step with the value: assigning null clears
        /// bit 0 and any other value sets it.
        /// </summary>
        [FpDescription("BaseCellType.SubEditor"), System.ComponentModel.DefaultValue(null), Browsable(false)]
        public virtual ISubEditor SubEditor
        {
            get { return this.subEditor; }
            set
            {
                this.subEditor = value;
                this.SetFlag(BaseCellTypeFlag.SubEditorFlag.flagBit, value != null);
            }
        }

        /// <summary>
        /// Backing field for SubEditor; it is internal, so code that writes it directly does not
        /// update the flag bit.
        /// </summary>
        internal ISubEditor subEditor;

        /// <summary>
        /// Holds per-call renderer context; the enhanced PaintCell and GetPreferredSize entry
        /// points set it only for the duration of one call. It is excluded from serialization.
        /// </summary>
        [NonSerialized]
        private ExtraRendererSettings extraRendererSettings;

        /// <summary>
        /// The constructor sets this to true, so the enhanced number-format painting path in
        /// IEnhancedRenderer.PaintCell stays off unless a subclass clears it.
        /// </summary>
        private bool legacyTextRender = false;

        /// <summary>
        /// Cancels the editing action.
        /// </summary>
        public virtual void CancelEditing()
        {
            // The base implementation only raises EditingCanceled; subclasses that own a control
            // add their own cleanup.
            this.FireEditingCanceled();
        }


        /// <summary>
        /// Stops the editing action.
        /// </summary>
        /// <returns>A value that indicates whether the editor can be deactivated.</returns>
        public virtual bool StopEditing()
        {
            // Raises EditingStopped and always reports that the editor may be deactivated.
            this.FireEditingStopped();
            return true;
        }

        /// <summary>
        /// Subscriber list for EditingCanceled; it is read without a lock in FireEditingCanceled.
        /// </summary>
        private EventHandler editingCanceled;



        /// <summary>
        /// <para>Notifies that the sheet that is using this editing action should stop editing.</para>
        /// </summary>
        public event EventHandler EditingCanceled
        {
            // Lock-free add: reads the current list, builds a combined list, and swaps it in only
            // if the field still holds the list that was read. If another thread changed the field
            // in between, CompareExchange returns that newer list and the loop retries with it, so
            // no concurrent subscription is lost.
            add
            {
                System.EventHandler eventHandler = this.editingCanceled;
                System.EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    System.EventHandler value2 = (System.EventHandler)System.Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.editingCanceled, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Same compare-exchange retry loop as add, using Delegate.Remove; removing a handler
            // that is not subscribed leaves the list as it was.
            remove
            {
                System.EventHandler eventHandler = this.editingCanceled;
                System.EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    System.EventHandler value2 = (System.EventHandler)System.Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.editingCanceled, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Fires notification that editing has been cancelled.
        /// </summary>
        /// <seealso cref="EditingStopped"/>
        protected virtual void FireEditingCanceled()
        {
            // Invokes every subscriber with the sender set to this cell type and empty event args.
            if(editingCanceled != null) editingCanceled(this, EventArgs.Empty);
        }

        /// <summary>
        /// Subscriber list for EditorValueChanged, updated with the same compare-exchange pattern
        /// as the other events.
        /// </summary>
        private EventHandler editorValueChanged;
        public event EventHandler EditorValueChanged
        {
            // Retries until the combined list is stored against the exact list that was read, so
            // concurrent adds from several threads are all kept.
            add
            {
                System.EventHandler eventHandler = this.editorValueChanged;
                System.EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    System.EventHandler value2 = (System.EventHandler)System.Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.editorValueChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Mirrors add; the loop exits once the field held the expected list at the moment of
            // exchange.
            remove
            {
                System.EventHandler eventHandler = this.editorValueChanged;
                System.EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    System.EventHandler value2 = (System.EventHandler)System.Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.editorValueChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Passes the caller's event args through unchanged to every subscriber; nothing happens
        /// when there are none.
        /// </summary>
        protected virtual void FireEditorValueChanged(EventArgs e)
        {
            if (this.editorValueChanged != null) this.editorValueChanged(this, e);
        }

        /// <summary>
        /// Subscriber list for EditingStopped; FireEditingStopped may invoke its handlers one at a
        /// time instead of as a whole list.
        /// </summary>
        private EventHandler editingStopped;



        /// <summary>
        /// <para>Notifies that the sheet that is using this editing action should stop editing.</para>
        /// </summary>
        public event EventHandler EditingStopped
        {
            // Compare-exchange retry loop, same as the other events.
            add
            {
                System.EventHandler eventHandler = editingStopped;
                System.EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    System.EventHandler value2 = (System.EventHandler)System.Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref editingStopped, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Compare-exchange retry loop using Delegate.Remove.
            remove
            {
                System.EventHandler eventHandler = editingStopped;
                System.EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    System.EventHandler value2 = (System.EventHandler)System.Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref editingStopped, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Fires notification that editing has stopped.
        /// </summary>
        /// <seealso cref="EditingCanceled"/>
        protected virtual void FireEditingStopped()
        {
            // With no subscribers, nothing is raised.
            if(editingStopped != null)
            {
                // For edit-based cell types that have a live editor control, handlers are filtered
                // individually. A handler whose target is a SpreadView runs only when the editor
                // control has no parent, or when its parent is that view's Owner. This keeps a
                // shared cell type from stopping editing in a view that is not hosting the
                // control. Handlers whose target is not a SpreadView always run.
                if (this is EditBaseCellType && (this as EditBaseCellType).EditorControl != null)
                {
                    foreach (EventHandler eventHandler in editingStopped.GetInvocationList())
                    {
                        if (eventHandler.Target is SpreadView)
                        {
                            if (((this as EditBaseCellType).EditorControl).Parent == null || ((this as EditBaseCellType).EditorControl).Parent.Equals((eventHandler.Target as SpreadView).Owner))
                                eventHandler(this, EventArgs.Empty);
                        }
                        else
                            eventHandler(this, EventArgs.Empty);
                    }
                    // Returning here prevents the unfiltered call below from invoking the handlers
                    // a second time.
                    return;
                }
                // All other cell types notify every subscriber at once.
                editingStopped(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Renders the cell through the GDI+ PaintCell into a white bitmap, then draws that bitmap
        /// into the PDF. The bitmap is stored in appearance.BackgroundImage, so a later call with
        /// the same Appearance takes the early branch and reuses the image. When g is null, the
        /// call only fills that cache.
        /// </summary>
        public virtual void PaintCell(FarPoint.PDF.PdfGraphics g, RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // Float bounds are truncated toward zero, so a rectangle at (10.7, 5.2) sized 50.9 ×
            // 20.6 becomes (10, 5) sized 50 × 20.
            Rectangle intR = new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);

            // A background image already on the appearance is drawn stretched to the cell, and
            // nothing else is painted.
            if (appearance.BackgroundImage != null)
            {
                g.DrawImage(appearance.BackgroundImage, intR);
                return;
            }

            Bitmap bitmap = new Bitmap((int)r.Width, (int)r.Height);
            using (Graphics bitmapGraphic = Graphics.FromImage(bitmap))
            {
                bitmapGraphic.FillRectangle(System.Drawing.Brushes.White, 0, 0, (int)r.Width, (int)r.Height);

                // Defaults to 1 so that a failing system query leaves the non-ClearType settings
                // in place; the empty catch swallows that failure.
                int fontSmooth = 1;
                try
                {
                    fontSmooth = System.Windows.Forms.SystemInformation.FontSmoothingType;
                }
                catch
                {
                }

                // ClearType font smoothing
                if (fontSmooth == 2)
                {
                    bitmapGraphic.SmoothingMode = SmoothingMode.AntiAlias;
                    bitmapGraphic.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                }
                // GDI text rendering overrides the ClearType hint set just above.
                if (Win.Text.TextHelper.UseGDITextRendering)
                {
                    bitmapGraphic.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                }

                // The bitmap's DPI relative to 96 decides whether fonts are rescaled. For DpiX
                // 120, the factor is 1.25 and fonts are scaled by 0.8 while painting. At 96 DPI,
                // fonts are left untouched and fonts stays null.
                float dpiFactor = bitmapGraphic.DpiX / 96f;
                System.Drawing.Font[] fonts = (dpiFactor != 1f) ? appearance.ScaleFonts(1 / dpiFactor) : null;

                // Paints at the bitmap origin, so cell content uses local coordinates regardless
                // of where the cell sits on the page.
                this.PaintCell(bitmapGraphic, new Rectangle(0, 0, (int)r.Width, (int)r.Height), appearance, value, isSelected, isLocked, zoomFactor);

                // The array returned by ScaleFonts is handed back to SetFonts after painting; this
                // happens only when fonts were rescaled.
                if (fonts != null)
                    appearance.SetFonts(fonts, true);
                if (g != null)
                    g.DrawImage(bitmap, intR);
                // Caches the rendering on the appearance. The bitmap is not disposed here because
                // the appearance now references it.
                appearance.BackgroundImage = bitmap;
            }
        }

        /// <summary>
        /// Determines whether the editor can overflow when the text is too long to fit in the cell.
        /// </summary>
        /// <returns>true if the editor can overflow; otherwise, false.</returns>
        public virtual bool CanOverflow()
        {
            // The base cell type neither overflows its text into neighbours nor lets neighbours
            // overflow into it; subclasses that support this override both methods.
            return false;
        }

        /// <summary>
        /// Determines whether the editor can be overflown.
        /// </summary>
        /// <returns>true if the editor can be overflown; otherwise, false.</returns>
        public virtual bool CanBeOverflown()
        {
            return false;
        }

        /// <summary>
        /// Checks if the cell content is valid.
        /// </summary>
        /// <param name="value">String to check.</param>
        /// <returns>true if the cell content is valid; otherwise, false.</returns>
        public virtual bool IsValid(object value)
        {
            // Accepts every value, including null, unless a subclass overrides it.
            return true;
        }

        public override string ToString()
        {
            // Reports the runtime type name, so a subclass shows its own class name, not the base
            // class name.
            return this.GetType().Name;
        }

        /// <summary>
        /// When CallerGuard reports a merge-copy caller, the same instance is returned and shared.
        /// Otherwise the copy is shallow: reference fields such as the sub-editor and the three
        /// event subscriber lists are shared with the original.
        /// </summary>
        public virtual object Clone()
        {
            if (CallerGuard.IsMergeCopyValueCaller())
            {
                return this;
            }

            return MemberwiseClone();
        }

        /// <summary>
        /// Returns an editor control for irec. Under RalraNo, a previously cached control is
        /// reused unless irec reports it not reusable. Disposed or non-reusable cached controls are
        /// dropped from the cache. Under any other parent, a new control is created and added to
        /// parent.Controls. Throws for a null irec or parent. Returns null when GetEditorControl
        /// returns null.
        /// </summary>
        public static System.Windows.Forms.Control GetReusableEditorControl(IReuseEditorControl irec, System.Windows.Forms.Control parent,
                                                        Appearance appearance, float zoomFactor)
        {
            // Both arguments are checked before any cache lookup or control creation.
            if (irec == null)
                throw new ArgumentNullException("irec");
            if (parent == null)
                throw new ArgumentNullException("parent");

            System.Windows.Forms.Control c = null;

            // Captured before the branching so that the non-RalraNo path can add a newly created
            // control to the parent.
            System.Windows.Forms.Control.ControlCollection cc = parent.Controls;

            // Only a RalraNo parent keeps a per-IReuseEditorControl cache of editor controls.
            if (parent is RalraNo)
            {
                RalraNo fp = (RalraNo)parent;
                c = fp.GetReusedEditor(irec);
                if (c != null)
                {
                    // A disposed cached control is evicted. Control c still refers to it, so the
                    // creation step below replaces it.
                    if (c.IsDisposed)
                    {
                        fp.RemoveReusedEditor(irec);
                    }
                    else if (!(irec is IReuseEditorControl2) || ((IReuseEditorControl2)irec).IsReusable(c))
                    {
                        // some control may retain it's size from last time
                        c.Size = System.Drawing.Size.Empty;
                        // Size is reset before initialization so the control starts from an empty
                        // size and is then configured for the current appearance and zoom.
                        irec.InitializeEditorControl(c, appearance, zoomFactor);
                    }
                    else
                    {
                        // The cached control was rejected by IReuseEditorControl2.IsReusable, so
                        // it is dropped from the cache and a new one is built below.
                        c = null;
                        fp.RemoveReusedEditor(irec);
                    }
                }
            }

            // Reached on a cache miss, on an eviction, or for any parent that is not a RalraNo.
            if (c == null || c.IsDisposed)
            {
                // Only objects that also implement IEditor can create a control; for any other
                // object, c is left as it was.
                IEditor ed = irec as IEditor;
                if (ed != null)
                {
                    // A null result from GetEditorControl is passed straight back to the caller,
                    // and no right-to-left handling is applied.
                    c = ed.GetEditorControl(appearance, zoomFactor);
                    if (c == null)
                        return null;
                    // Under RalraNo the new control is cached, not added to the controls
                    // collection here.
                    if (parent is RalraNo)
                    {
                        // The new control is cached under irec so the next request with the same
                        // irec can reuse it.
                        c.Size = System.Drawing.Size.Empty;
                        (parent as RalraNo).AddReusedEditor(irec, c);
                    }
                    else
                    {
                        // some controls may not create size when constructed
                        // must come after the GetEditorControl() because it may have
                        // set the font sizes before control is created
                        try
                        {
                            // Any exception from sizing or adding the control is swallowed, and
                            // the control is still returned.
                            c.Size = System.Drawing.Size.Empty;
                            cc.Add(c);
                        }
                        catch { }
                    }
                }
            }

            // Right-to-left is written only when it differs from the appearance, so an already
            // matching control is not touched.
            RightToLeft rl = appearance.RightToLeft ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;

            if (c.RightToLeft != rl)
            {
                c.RightToLeft = rl;
            }

            return c;
        }

        /// <summary>
        /// Shrinks r by the padding scaled by zoom and rounded. With Horizontal 4, Vertical 2, Left
        /// 2, Top 1 and zoom 1.5, a 100 × 20 rectangle at (0, 0) becomes (3, 2) sized 94 × 17. When
        /// tryZeroBounds is true, any result narrower or shorter than 1 pixel becomes
        /// Rectangle.Empty; otherwise negative sizes are clamped to 0.
        /// </summary>
        internal static Rectangle GetPaddedRectangle(CellPadding padding, Rectangle r, float zoomFactor, bool tryZeroBounds)
        {
            // Empty padding keeps the original position and only applies the zero-bounds check or
            // the clamp.
            if (padding.IsEmpty)
            {
                if (tryZeroBounds && (r.Width < 1 || r.Height < 1))
                {
                    return Rectangle.Empty;
                }
                else
                {
                    return new Rectangle(r.X, r.Y, Math.Max(0, r.Width), Math.Max(0, r.Height));
                }
            }
            // Each padding value is scaled and rounded on its own before subtracting, so rounding
            // can differ by a pixel from scaling the result afterwards.
            int width = r.Width - (int)Math.Round(padding.Horizontal * zoomFactor);
            int height = r.Height - (int)Math.Round(padding.Vertical * zoomFactor);

            if (tryZeroBounds)
            {
                if (width < 1 || height < 1)
                {
                    return Rectangle.Empty;
                }
            }
            if (!tryZeroBounds)
            {
                width = Math.Max(0, width);
                height = Math.Max(0, height);
            }

            return new Rectangle(r.X + (int)Math.Round(padding.Left * zoomFactor), r.Y + (int)Math.Round(padding.Top * zoomFactor), width, height);
        }

        /// <summary>
        /// Always asks for Rectangle.Empty when padding leaves less than one pixel, so callers can
        /// test for Rectangle.Empty to detect an unusable area.
        /// </summary>
        internal static Rectangle GetInnerRectangle(CellPadding padding, Rectangle r, float zoomFactor)
        {
            return GetPaddedRectangle(padding, r, zoomFactor, true);
        }

        /// <summary>
        /// Grows a content size by the scaled padding. Example: a 50 × 20 size with Horizontal 4,
        /// Vertical 2 and zoom 2 becomes 58 × 24. Any size with a zero or negative dimension yields
        /// Size.Empty, and padding totals of 0 or less add nothing.
        /// </summary>
        internal static Size GetSizeWithPadding(Size size, CellPadding padding, float zoomFactor)
        {
            if (size.Height <= 0 || size.Width <= 0)
            {
                return Size.Empty;
            }

            if (padding.Horizontal > 0)
            {
                // At zoom 1 the padding is added directly, without a float round trip.
                if (zoomFactor == 1)
                {
                    size.Width += padding.Horizontal;
                }
                else
                {
                    size.Width += (int)Math.Round(padding.Horizontal * zoomFactor);
                }
            }
            if (padding.Vertical > 0)
            {
                if (zoomFactor == 1)
                {
                    size.Height += padding.Vertical;
                }
                else
                {
                    size.Height += (int)Math.Round(padding.Vertical * zoomFactor);
                }
            }

            return size;
        }

        /// <summary>
        /// None is the default. Any other value marks the ArrowKeysMove flag as non-default.
        /// </summary>
        private static readonly FlagArrowKeys DefaultArrowKeys = FlagArrowKeys.None;

        /// <summary>
        /// The setter recomputes bit 1 on every assignment, clearing it again when the value goes
        /// back to None.
        /// </summary>
        FlagArrowKeys IAllowArrowKeysMoveActiveCell.AllowArrowKeysMoveActiveCell
        {
            get { return allowArrowKeys; }
            set
            {
                allowArrowKeys = value;
                SetFlag(BaseCellTypeFlag.ArrowKeysMoveFlag.flagBit, !(value == DefaultArrowKeys));
            }
        }

        private FlagArrowKeys allowArrowKeys = DefaultArrowKeys;

        /// <summary>
        /// Returns true only when the key's direction bit is set and the matching caret hook
        /// confirms the caret is at that edge. For example, Keys.Left with the Left bit set moves
        /// the active cell only if IsCaretInTheBeginning returns true. Keys other than the four
        /// arrows always return false.
        /// </summary>
        bool IAllowArrowKeysMoveActiveCell.CheckAllowMoveActiveCell(System.Windows.Forms.Keys key)
        {
            switch (key)
            {
                case Keys.Left:
                    if ((((IAllowArrowKeysMoveActiveCell)this).AllowArrowKeysMoveActiveCell & FlagArrowKeys.Left) == FlagArrowKeys.Left && IsCaretInTheBeginning())
                    {
                        return true;
                    }
                    break;
                case Keys.Right:
                    if ((((IAllowArrowKeysMoveActiveCell)this).AllowArrowKeysMoveActiveCell & FlagArrowKeys.Right) == FlagArrowKeys.Right && IsCaretInTheEnd())
                    {
                        return true;
                    }
                    break;
                case Keys.Up:
                    if ((((IAllowArrowKeysMoveActiveCell)this).AllowArrowKeysMoveActiveCell & FlagArrowKeys.Up) == FlagArrowKeys.Up && IsCaretInTheFirstLine())
                    {
                        return true;
                    }
                    break;
                case Keys.Down:
                    if ((((IAllowArrowKeysMoveActiveCell)this).AllowArrowKeysMoveActiveCell & FlagArrowKeys.Down) == FlagArrowKeys.Down && IsCaretInTheLastLine())
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// The four caret hooks return false in the base class, so CheckAllowMoveActiveCell never
        /// allows movement unless a subclass reports caret position.
        /// </summary>
        protected virtual bool IsCaretInTheBeginning()
        {
            return false;
        }

        protected virtual bool IsCaretInTheEnd()
        {
            return false;
        }

        protected virtual bool IsCaretInTheFirstLine()
        {
            return false;
        }

        protected virtual bool IsCaretInTheLastLine()
        {
            return false;
        }

        /// <summary>
        /// Places a 12 × 11 icon (scaled by zoom) 16 units left of the right edge of the padded
        /// area and centred vertically. Example: a 100 × 20 cell at (0, 0) with no padding at zoom
        /// 1 gives x 84, y 10 − 5 = 5. Height / 2 is integer division.
        /// </summary>
        public virtual Rectangle GetErrorIconBound(Graphics g, Appearance appearance, Rectangle cellRectangle, float zoomFactor)
        {
            Rectangle rectEditor = GetInnerRectangle(appearance.CellPadding, cellRectangle, zoomFactor);
            // When padding leaves no usable inner area, the full cell is used instead.
            if (rectEditor == Rectangle.Empty)
            {
                rectEditor = cellRectangle;
            }
            RectangleF r = new RectangleF(
                rectEditor.X + rectEditor.Width - 16 * zoomFactor,
                rectEditor.Y + rectEditor.Height / 2 - 5 * zoomFactor,
                12 * zoomFactor,
                11 * zoomFactor);

            // A cell too small for the icon gives a negative offset. For example, a width of 10
            // puts x at −6, and Rectangle.Empty is returned.
            if (r.X < cellRectangle.X || r.Y < cellRectangle.Y)
                return Rectangle.Empty;

            return Rectangle.Round(r);
        }

        /// <summary>
        /// Vertical alignment of the editor is on by default; only turning it off marks the flag.
        /// </summary>
        private static readonly bool DefaultEditorVerticalAlign = true;

        /// <summary>
        /// Assigning the current value is a no-op. A change sets bit 2 when the value is false and
        /// clears it when the value is true.
        /// </summary>
        bool IEditorVerticaAlignSupport.AllowEditorVerticalAlign
        {
            get { return allowEditorVerticalAlign; }
            set
            {
                if (allowEditorVerticalAlign != value)
                {
                    allowEditorVerticalAlign = value;
                    SetFlag(BaseCellTypeFlag.EditorVerticalAlignFlag.flagBit, !(value == DefaultEditorVerticalAlign));
                }
            }
        }

        private bool allowEditorVerticalAlign = DefaultEditorVerticalAlign;

        /// <summary>
        /// Starts in legacy text rendering, so the enhanced number-format branch of
        /// IEnhancedRenderer.PaintCell is skipped until LegacyTextRenderCore is cleared.
        /// </summary>
        public BaseCellType()
        {
            this.LegacyTextRenderCore = true;
        }

        /// <summary>
        /// The base class has no preferred editor size and reports 0 × 0.
        /// </summary>
        public virtual System.Drawing.Size GetPreferredSize(System.Windows.Forms.Control editor)
        {
            return new System.Drawing.Size(0, 0);
        }

        #region ICellType

        /// <summary>
        /// The spreadsheet ICellType members forward to protected Core virtuals, so subclasses
        /// customise them without re-implementing the interface.
        /// </summary>
        GrapeCity.Spreadsheet.IFormatter GrapeCity.Spreadsheet.ICellType.GetFormatter(System.Globalization.CultureInfo culture)
        {
            return this.GetFormatterCore(culture);
        }

        object GrapeCity.Spreadsheet.ICellType.Parse(string s)
        {
            return this.ParseCore(s);
        }

        GrapeCity.Spreadsheet.NumberFormat GrapeCity.Spreadsheet.ICellType.ToNumberFormat()
        {
            return this.ToNumberFormatCore();
        }

        #endregion

        #region INumFmtSupportCellType

        /// <summary>
        /// Reports that this cell type does not accept external number formats; GetFormatter below
        /// still builds one from the string it is given.
        /// </summary>
        bool GrapeCity.Spreadsheet.INumFmtSupportCellType.Supported { get { return false; } }

        /// <summary>
        /// The formatter comes only from the numberFormat string and culture; no setting of this
        /// cell type takes part.
        /// </summary>
        GrapeCity.Spreadsheet.IFormatter GrapeCity.Spreadsheet.INumFmtSupportCellType.GetFormatter(System.Globalization.CultureInfo culture, string numberFormat)
        {
            GrapeCity.Spreadsheet.NumberFormat format = new GrapeCity.Spreadsheet.NumberFormat(numberFormat);
            return format.GetFormatter(null, culture);
        }

        #endregion

        #region Formatter and Parser

        /// <summary>
        /// The base cell type formats every value with the General number format for the given
        /// culture.
        /// </summary>
        protected virtual GrapeCity.Spreadsheet.IFormatter GetFormatterCore(System.Globalization.CultureInfo culture)
        {
            GrapeCity.Spreadsheet.NumberFormat numberFormat = GrapeCity.Spreadsheet.NumberFormat.General;
            return numberFormat.GetFormatter(null, culture);
        }

        /// <summary>
        /// <para>Parses string to a specific value.</para>
        /// </summary>
        /// <param name="s">A <b>String</b> to parse to a cell value.</param>
        /// <returns>An <b>Object</b> containing the value.</returns>
        protected virtual object ParseCore(string s)
        {
            // The base parse keeps the text as the cell value, unconverted.
            return s;
        }

        /// <summary>
        /// Asks the Excel exporter for a built-in format id and format string for this cell type. A
        /// positive id gives a built-in format with that string. An id of 0, or an empty string,
        /// gives General. A negative id with a non-empty string, including the untouched starting
        /// value of −1, gives a custom format from the string alone.
        /// </summary>
        protected virtual GrapeCity.Spreadsheet.NumberFormat ToNumberFormatCore()
        {
            short num = -1;
            string numberFormat = string.Empty;
            SpreadExcelExporter.GetExcelFormat(ref numberFormat, ref num, this, this, false);
            if (num > 0)
                return new GrapeCity.Spreadsheet.NumberFormat(num, numberFormat);
            else if (num == 0 || string.IsNullOrEmpty(numberFormat))
                return GrapeCity.Spreadsheet.NumberFormat.General;
            else
                return new GrapeCity.Spreadsheet.NumberFormat(numberFormat);
        }

        #endregion

        #region ICloneable<T>

        /// <summary>
        /// The spreadsheet clone goes through CloneCore, which differs from ICloneable.Clone above.
        /// </summary>
        GrapeCity.Spreadsheet.ICellType GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>.Clone()
        {
            return this.CloneCore();
        }

        /// <summary>
        /// Returns the same instance rather than a copy, so spreadsheet-side clones share this cell
        /// type and see later changes to it.
        /// </summary>
        protected virtual GrapeCity.Spreadsheet.ICellType CloneCore()
        {
            return this;
        }

        #endregion

        #region IEditorBorderEnhancedSupport

        /// <summary>
        /// Keeps the origin and trims one pixel from the right and bottom edges, so a 100 × 20
        /// rectangle becomes 99 × 19. The value and the conditional-format result are not used in
        /// the base class.
        /// </summary>
        Rectangle IEditorBorderEnhancedSupport.GetEditorRectangle(Rectangle rect, object value, ref GrapeCity.Spreadsheet.CfExecutedResult result)
        {
            return new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Prints a function visualizer, such as an in-cell image, by painting it into a bitmap and
        /// sending it as a PNG. The method returns without drawing when there is no visualizer,
        /// when the visualizer is not visual, when it chooses to show the normal cell, or when it
        /// is not the library's FunctionVisualizer subclass.
        /// </summary>
        internal static void PaintVisualizedCell(GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult result, object value, GrapeCity.Drawing.Rectangle rect, GrapeCity.Spreadsheet.Worksheet ws, System.Drawing.Bitmap bitmap = null)
        {
            GrapeCity.CalcEngine.IFunctionVisualizer visual = result.FunctionVisualizer;

            // A CellImage value with no visualizer in the result falls back to the
            // Excel-compatible image visualizer.
            if (visual == null && value is GrapeCity.CalcEngine.CellImage)
                visual = FarPoint.Win.Spread.Visualization.ImageVisualizer.ExcelCompatible;

            if (visual == null || !visual.IsVisual || visual.IsShowCell(value))
                return;

            var fpVisual = visual as FarPoint.Win.Spread.Visualization.FunctionVisualizer;
            if (fpVisual == null)
                return;

            if (bitmap == null)
            {
                // The bitmap resolution is at least 96 DPI. At a document resolution of 72, dpi is
                // 96 and scale is 1.333, so a 72-unit-wide rectangle becomes 96 pixels. At 300,
                // scale is 1 and pixels match units.
                double resolution = context.Page.Paragraph.Document.Resolution;
                var dpi = Math.Max(96, (int)Math.Round(resolution, MidpointRounding.AwayFromZero));
                double scale = dpi / resolution;
                int w = (int)Math.Round(rect.Width * scale, MidpointRounding.AwayFromZero);
                int h = (int)Math.Round(rect.Height * scale, MidpointRounding.AwayFromZero);
                bitmap = new Bitmap(w, h);
            }

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // A white background is laid down first so that transparent visualizer output
                // prints on white.
                g.Clear(Color.White);

                // The page's black-and-white setting decides whether the fill is converted to
                // grayscale below.
                bool blackWhite = ws.PageSetup.BlackAndWhite;
                SheetView sv = ((SpreadWorksheet2)ws).SheetView;
                SpreadCellPainter context2 = new SpreadCellPainter(null, g, sv, sv.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false);

                Rectangle rect2 = new Rectangle(0, 0, bitmap.Width, bitmap.Height);

                // Visualizers that do not paint their own background get the cell fill from the
                // conditional-format result. The brush is disposed only when the extension reports
                // that it created one.
                if (!fpVisual.IsBackgroundSupported)
                {
                    bool disposeBrush;
                    Brush brush = blackWhite
                        ? GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiGrayscaleBrush(result.Format.Fill, ws.Workbook, ref rect2, out disposeBrush)
                        : GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiBrush(result.Format.Fill, ws.Workbook, ref rect2, out disposeBrush);
                    if (brush != null)
                    {
                        UniversalCellType.FillBrushRect(g, rect2, brush);

                        if (disposeBrush)
                        {
                            brush.Dispose();
                        }
                    }
                }

                fpVisual.PaintCell(context2, rect2, value, ref result.Format);
            }

            // DrawPngImage disposes the bitmap after encoding, including a bitmap passed in by the
            // caller.
            DrawPngImage(bitmap, context, rect);
        }

        /// <summary>
        /// Same sizing as PaintVisualizedCell, but the resolution is also stamped on the bitmap.
        /// The cell is then painted with its formatted appearance and sent to the print context as
        /// a PNG, which disposes the bitmap.
        /// </summary>
        internal void PaintCellToBitmap(GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult result, object value, GrapeCity.Drawing.Rectangle rect, System.Drawing.Bitmap bitmap = null)
        {
            if (bitmap == null)
            {
                double resolution = context.Page.Paragraph.Document.Resolution;
                var dpi = Math.Max(96, (int)Math.Round(resolution, MidpointRounding.AwayFromZero));
                double scale = dpi / resolution;
                int w = (int)Math.Round(rect.Width * scale, MidpointRounding.AwayFromZero);
                int h = (int)Math.Round(rect.Height * scale, MidpointRounding.AwayFromZero);
                bitmap = new Bitmap(w, h);
                bitmap.SetResolution(dpi, dpi);
            }

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                PaintCellWithFormat(g, context, ref result, value, bitmap.Width, bitmap.Height);
            }
            DrawPngImage(bitmap, context, rect);
        }

        /// <summary>
        /// Renders the cell through a 32-bit DIB section on a memory DC compatible with the screen,
        /// then converts it to an Image. Returns null when the DC or the DIB cannot be created.
        /// </summary>
        internal System.Drawing.Image RenderCellImage(GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult result, object value, GrapeCity.Drawing.Rectangle rect)
        {
            Image img = null;
            Graphics win = Graphics.FromHwndInternal(IntPtr.Zero);
            // The screen DC is needed only as a template for the compatible DC, so it is released
            // right after.
            IntPtr ptrDC = win.GetHdc();
            IntPtr hdc2 = NativeMethods2.CreateCompatibleDC(ptrDC);
            win.ReleaseHdc(ptrDC);

            if (hdc2 != IntPtr.Zero)
            {
                double resolution = context.Page.Paragraph.Document.Resolution;
                var dpi = Math.Max(96, (int)Math.Round(resolution, MidpointRounding.AwayFromZero));
                double scale = dpi / resolution;
                int w = (int)Math.Round(rect.Width * scale, MidpointRounding.AwayFromZero);
                int h = (int)Math.Round(rect.Height * scale, MidpointRounding.AwayFromZero);
                Rectangle rc = new Rectangle(0, 0, w, h);

                NativeMethods2.BitmapInfo pbmi = new NativeMethods2.BitmapInfo(w, h, 32, NativeMethods2.BitmapDefaults.BI_RGB);
                IntPtr ppv = IntPtr.Zero;
                IntPtr hbitmap2 = NativeMethods2.CreateDIBSection(hdc2, pbmi, 0u, out ppv, IntPtr.Zero, 0u);
                if (IntPtr.Zero != hbitmap2)
                {
                    // The DIB must be selected into the memory DC before GDI+ can draw on it. The
                    // old object is kept so it can be selected back before the bitmap is deleted.
                    IntPtr hOld = NativeMethods2.SelectObject(hdc2, hbitmap2);

                    Graphics g = Graphics.FromHdc(hdc2);
                    {
                        // Clipping to the computed size keeps painting inside the w × h pixel
                        // area; clearing gives a white base.
                        g.SetClip(rc);
                        g.Clear(Color.White);

                        PaintCellWithFormat(g, context, ref result, value, w, h);

                        // The Graphics is disposed before Image.FromHbitmap so that all drawing is
                        // flushed to the DIB first.
                        g.Dispose();

                        // The Image is built before the GDI bitmap is released below; the DIB and
                        // the DC are deleted afterwards.
                        img = Image.FromHbitmap(hbitmap2);
                        NativeMethods2.SelectObject(hdc2, hOld);
                    }
                }
                NativeMethods2.DeleteObject(hbitmap2);
            }
            NativeMethods2.DeleteDC(hdc2);

            win.Dispose();

            return img;
        }

        /// <summary>
        /// Encodes the image as PNG into a chunked memory stream and rewinds it to position 0 so
        /// the print context reads from the start. The image is disposed here; the stream is handed
        /// to the context.
        /// </summary>
        internal static void DrawPngImage(Image image, GrapeCity.Spreadsheet.Printing.PrintingContext context, GrapeCity.Drawing.Rectangle rect)
        {
            var ms = new GrapeCity.Core.ChunkedMemoryStream();
            image.Save(ms, ImageFormat.Png);
            ms.Position = 0;
            image.Dispose();
            context.DrawImage(ms, rect);
        }

        /// <summary>
        /// Converts the conditional-format result into an Appearance and paints the cell at the
        /// origin, unselected, at zoom 1.
        /// </summary>
        internal void PaintCellWithFormat(Graphics graphics, GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult result, object value, int width, int height)
        {
            Rectangle cellRect = new Rectangle(0, 0, width, height);

            var appearance = new Appearance();
            CellPainter.ApplyAppearance(ref result.Format, context.Workbook, ref appearance, true);
            // If the format produced no back color, one is derived from the format's fill.
            if (appearance.BackColor.IsEmpty)
            {
                GrapeCity.Spreadsheet.Fill fill = result.Format.Fill;
                appearance.BackColor = GrapeCity.Spreadsheet.Win.SCStyleExtensions.GetBackColorFromFill(ref fill, context.Workbook, false);
            }

            // Primary and secondary buttons are drawn only when the control's ButtonDrawMode asks
            // for them to be drawn always. Always enables both; AlwaysPrimaryButton or
            // AlwaysSecondaryButton enables just one.
            RalraNo opt = ((SpreadWorkbookImpl)context.Workbook).spreadControl;
            appearance.DrawPrimaryButton = (opt.ButtonDrawMode == FarPoint.Win.Spread.ButtonDrawModes.Always || opt.ButtonDrawMode == ButtonDrawModes.AlwaysPrimaryButton);
            appearance.DrawSecondaryButton = (opt.ButtonDrawMode == FarPoint.Win.Spread.ButtonDrawModes.Always || opt.ButtonDrawMode == ButtonDrawModes.AlwaysSecondaryButton);

            // This value is passed as the isLocked argument. It is true only when the worksheet
            // has a protection mode other than None and the cell's format is locked.
            bool blackAndWhite = (context.Page.Worksheet.ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.None) && result.Format.Protection.Locked;

            PaintCell(graphics, cellRect, appearance, value, false, blackAndWhite, 1f);
        }

        /// <summary>
        /// Reads bit 1 of the flags integer, which is set by the AllowArrowKeysMoveActiveCell
        /// setter.
        /// </summary>
        internal bool IsArrowKeysMoveFlagSet()
        {
            return (this.flags & (1 << BaseCellTypeFlag.ArrowKeysMoveFlag.flagBit)) != 0;
        }

        /// <summary>
        /// Reads bit 2 of the flags integer, which is written by the AllowEditorVerticalAlign
        /// setter.
        /// </summary>
        internal bool IsVerticalAlignFlagSet()
        {
            return (this.flags & (1 << BaseCellTypeFlag.EditorVerticalAlignFlag.flagBit)) != 0;
        }

        /// <summary>
        /// Reads bit 0, which tracks whether SubEditor was last assigned through its property with
        /// a non-null value.
        /// </summary>
        internal virtual bool HasSubEditorFlag()
        {
            return (this.flags & (1 << BaseCellTypeFlag.SubEditorFlag.flagBit)) != 0;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// extra info for renderer
        /// when it is available, renderer can use this instead of PaintCell
        /// </summary>
        protected ExtraRendererSettings ExtraRendererSettings
        {
            // Non-null only while one of the enhanced renderer entry points is running; outside
            // them it holds whatever was restored from the previous backup.
            get
            {
                return extraRendererSettings;
            }
        }

        /// <summary>
        /// Chooses colors by precedence: selection, then lock, then null value, then the plain
        /// appearance colors. A stage applies only when its flag holds and its color is not empty.
        /// Example: a selected and locked cell with an empty SelectionBackColor gets LockBackColor
        /// as its background. The back color and fore color are resolved independently.
        /// </summary>
        internal static void ResolveColors(Appearance appearance, bool isSelected, bool isLocked, object value, out Color bkColor, out Color fgColor)
        {
            // if selected, use selected colors, if not NullColor
            if (isSelected && !appearance.SelectionBackColor.IsEmpty)
            {
                bkColor = appearance.SelectionBackColor;
            }
            else if (isLocked && !appearance.LockBackColor.IsEmpty)
            {
                bkColor = appearance.LockBackColor;
            }
            else if (value == null && !appearance.NullBackColor.IsEmpty)
            {
                bkColor = appearance.NullBackColor;
            }
            else
            {
                bkColor = appearance.BackColor;
            }

            if (isSelected && !appearance.SelectionForeColor.IsEmpty)
            {
                fgColor = appearance.SelectionForeColor;
            }
            else if (isLocked && !appearance.LockForeColor.IsEmpty)
            {
                fgColor = appearance.LockForeColor;
            }
            else if (value == null && !appearance.NullForeColor.IsEmpty)
            {
                fgColor = appearance.NullForeColor;
            }
            else
            {
                fgColor = appearance.ForeColor;
            }
        }

        /// <summary>
        /// Installs settings for this call and restores the previous value afterwards, so nested or
        /// repeated calls see the right context. The number-format path runs only when the value is
        /// non-null, legacy rendering is off, extra state exists, formatting succeeds, and the
        /// format is non-empty with a non-zero built-in id. In that case the background is painted
        /// with a null value and the content is drawn by UniversalCellType.
        /// </summary>
        void IEnhancedRenderer.PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings settings)
        {
            var backup = extraRendererSettings;
            extraRendererSettings = settings;
            bool painted = false;
            if (value != null && !LegacyTextRenderCore && settings != null && settings.ExtraState != null)
            {
                if (FormatValue(value, settings).Success)
                {
                    if (!settings.executedResult.Format.NumberFormat.IsEmpty() && settings.executedResult.Format.NumberFormat.BuiltInID != 0)
                    {
                        PaintCell(g, r, appearance, null, isSelected, isLocked, zoomFactor);
                        UniversalCellType.Instance.PaintContent(settings.ExtraState, r, value, ref settings.executedResult);
                        painted = true;
                    }
                }
            }
            // Any case that did not take the number-format path falls back to the cell type's own
            // PaintCell.
            if (!painted)
                PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
            extraRendererSettings = backup;
        }

        /// <summary>
        /// When true, IEnhancedRenderer.PaintCell always uses the cell type's own PaintCell.
        /// </summary>
        internal bool LegacyTextRenderCore
        {
            get
            {
                return this.legacyTextRender;
            }
            set
            {
                this.legacyTextRender = value;
            }
        }

        /// <summary>
        /// Formatting is attempted only when the workbook's styles are flattened; any other case,
        /// including a null value or null settings, returns FormatResult.Failed.
        /// </summary>
        private GrapeCity.Spreadsheet.FormatResult FormatValue(object value, ExtraRendererSettings settings)
        {
            if (value != null && settings != null)
            {
                GrapeCity.Spreadsheet.Worksheet ws = settings.SheetView.Worksheet;
                GrapeCity.Spreadsheet.Workbook book = ws.Workbook;
                if (book.Styles.IsFlattenStyles)
                {
                    // The number format is read from the area the cell is painted in (the column
                    // footer or the sheet), at the cell's row and column.
                    GrapeCity.Spreadsheet.IFormatter formatter = ((settings.Location == PaintingLocation.ColumnFooter) ? ws.ColumnFooter : ws).GetNumberFormat(settings.Row, settings.Column).GetFormatter(book, book.WorkbookSet.Culture);
                    return formatter.Format(value, book.FormatOptions);
                }
            }
            return GrapeCity.Spreadsheet.FormatResult.Failed;
        }

        /// <summary>
        /// Measures with the given settings installed, so GetPreferredSize overrides can read
        /// ExtraRendererSettings, then restores the previous settings.
        /// </summary>
        Size IEnhancedRenderer.GetPreferredSize(Graphics g, Size proposedSize, Appearance appearance, object value, float zoomFactor, ExtraRendererSettings settings)
        {
            var backup = extraRendererSettings;
            extraRendererSettings = settings;
            proposedSize = this.GetPreferredSize(g, proposedSize, appearance, value, zoomFactor);
            extraRendererSettings = backup;
            return proposedSize;
        }

        /// <summary>
        /// PDF counterpart of the enhanced paint: settings are visible only during the virtual PDF
        /// PaintCell call.
        /// </summary>
        void IEnhancedPdfRenderer.PaintCell(FarPoint.PDF.PdfGraphics g, RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings settings)
        {
            var backup = extraRendererSettings;
            extraRendererSettings = settings;
            this.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
            extraRendererSettings = backup;
        }

        /// <summary>
        /// Delegates to TryPaintPrePaintRule with forceValue set to false.
        /// </summary>
        internal static bool TryPaintConditionalFormat(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings settings, ref Rectangle rText)
        {
            return TryPaintPrePaintRule(g, r, appearance, value, isSelected, isLocked, zoomFactor, settings, ref rText, false);
        }

        /// <summary>
        /// Lets a pre-paint conditional formatting rule draw before the cell text. It returns true
        /// when the rule asks to stop painting. Otherwise it narrows rText to the bounds the rule
        /// leaves for text. Without settings or a decorator, nothing is drawn and rText is
        /// unchanged.
        /// </summary>
        internal static bool TryPaintPrePaintRule(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings settings, ref Rectangle rText, bool forceValue)
        {
            if (settings != null)
            {
                IPrePaintTextConditionalFormattingRule decorator = settings.PrePaintTextDecorator;
                var result = settings.ExecutedResult;
                if (decorator != null)
                {
                    PrePaintTextResult r2;
                    // Rules that implement IPrePaintConditionalRule also receive the executed
                    // conditional-format result.
                    if (decorator is IPrePaintConditionalRule)
                        r2 = (decorator as IPrePaintConditionalRule).PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor, result);
                    else
                        r2 = decorator.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);

                    if (r2.StopPainting)
                    {
                        return true;
                    }
                    rText.Intersect(r2.Bounds);
                }
            }
            return false;
        }

        /// <summary>
        /// PDF version of the pre-paint rule. A rule that can print to PDF draws directly, after
        /// any background bitmap, and its stop flag is returned without narrowing rText. Any other
        /// rule is drawn into a bitmap that is then placed into the PDF. Without a decorator, a
        /// supplied bitmap is still drawn.
        /// </summary>
        internal static bool TryPaintPdfPrePaintRule(FarPoint.PDF.PdfGraphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, Bitmap bitmap, ExtraRendererSettings settings, ref Rectangle rText)
        {
            if (settings != null)
            {
                IPrePaintTextConditionalFormattingRule decorator = settings.PrePaintTextDecorator;
                if (decorator != null)
                {
                    IPdfPrintableRule pdfRule = decorator as IPdfPrintableRule;
                    PrePaintTextResult r2;
                    if (pdfRule != null && pdfRule.CanPrint)
                    {
                        if (bitmap != null)
                        {
                            g.DrawImage(bitmap, new RectangleF(r.Location, bitmap.Size));
                        }
                        r2 = pdfRule.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
                        return r2.StopPainting;
                    }
                    else
                    {
                        // capture region
                        Rectangle rp = new Rectangle(0, 0, r.Width, r.Height);
                        // A caller's bitmap is painted over in place. Otherwise a 96 DPI bitmap
                        // the size of the cell is created and cleared to the resolved background
                        // color.
                        Bitmap bitmap2 = bitmap;
                        Graphics tempG;
                        if (bitmap2 == null)
                        {
                            bitmap2 = new Bitmap(rp.Width, rp.Height, PixelFormat.Format32bppArgb);
                            bitmap2.SetResolution(96f, 96f);
                            tempG = Graphics.FromImage(bitmap2);
                            Color bkColor, fgColor;
                            ResolveColors(appearance, isSelected, isLocked, value, out bkColor, out fgColor);
                            tempG.Clear(bkColor);
                        }
                        else
                        {
                            tempG = Graphics.FromImage(bitmap2);
                        }

                        if (decorator is IPrePaintConditionalRule)
                            r2 = (decorator as IPrePaintConditionalRule).PaintCell(tempG, rp, appearance, value, isSelected, isLocked, zoomFactor, settings.ExecutedResult);
                        else
                            r2 = decorator.PaintCell(tempG, rp, appearance, value, isSelected, isLocked, zoomFactor);

                        // The image is drawn at its own pixel size from the cell's top-left
                        // corner.
                        g.DrawImage(bitmap2, new RectangleF(r.Location, bitmap2.Size));

                        // Only a bitmap created in this method is disposed here; a caller's bitmap
                        // stays with the caller.
                        if (bitmap == null)
                        {
                            tempG.Dispose();
                            bitmap2.Dispose();
                        }
                        if (r2.StopPainting)
                        {
                            return true;
                        }
                        // The rule reports bounds in bitmap-local coordinates, so they are shifted
                        // by the cell location before narrowing rText.
                        Rectangle bounds = r2.Bounds;
                        bounds.Offset(r.Location);
                        rText.Intersect(bounds);
                    }
                }
                else if (bitmap != null)
                {
                    g.DrawImage(bitmap, new RectangleF(r.Location, bitmap.Size));
                }
            }
            return false;
        }

        /// <summary>
        /// Paints a cell's PDF background and any picture, and runs the pre-paint conditional
        /// format. It reports back through the ref arguments: text becomes null when the rule stops
        /// painting, gcCf becomes false when conditional formatting set the fore color, and fgColor
        /// receives the chosen text color.
        /// </summary>
        internal void PaintPdfCell(FarPoint.PDF.PdfGraphics g, Rectangle rectBound, Rectangle rectDraw, Appearance appearance, object o, bool isSelected, bool isLocked, float zoomFactor, ref string text, Picture picture, ref bool gcCf, ref Color fgColor)
        {
            Rectangle rectBack = System.Drawing.Rectangle.Round(rectBound);

            // The padded area is used for conditional formatting; the background fill uses the
            // full bounds.
            rectBack = GetInnerRectangle(appearance.CellPadding, rectBack, zoomFactor);


            Color bkColor = appearance.BackColor;
            fgColor = appearance.ForeColor;
            // Null-value colors are applied first, so lock colors, checked next, take priority
            // over them. Selection is not taken into account here.
            if (o == null)
            {
                if (!appearance.NullBackColor.IsEmpty) bkColor = appearance.NullBackColor;
                if (!appearance.NullForeColor.IsEmpty) fgColor = appearance.NullForeColor;
            }
            if (isLocked)
            {
                if (!appearance.LockBackColor.IsEmpty) bkColor = appearance.LockBackColor;
                if (!appearance.LockForeColor.IsEmpty) fgColor = appearance.LockForeColor;
            }

            // When conditional formatting supplied the fore color, gcCf is cleared so the caller
            // does not also apply a conditional background.
            bool appliedForeColor = ConditionalFormattingUtils.IsUsedForeColorFromConditionalFormatting(appearance, this.ExtraRendererSettings, o, ref fgColor);
            if (appliedForeColor)
                gcCf = false;//Do not apply background color if color scale is applied to forecolor


            //Applying transparency
            if (bkColor.A < 255)
            {
                //Get a blended color by aggregating bkColor and white
                bkColor = Color.FromArgb(bkColor.A,
                    Convert.ToInt32((bkColor.R * bkColor.A / 255 + 255 - bkColor.A)),
                    Convert.ToInt32((bkColor.G * bkColor.A / 255 + 255 - bkColor.A)),
                    Convert.ToInt32((bkColor.B * bkColor.A / 255 + 255 - bkColor.A))
                    );
            }

            // Skips the fill for empty, fully transparent, or pure white colors (R + G + B equal
            // to 765), since the page is already white.
            if (bkColor != Color.Empty && bkColor.A > 0)
            {
                if ((bkColor.ToArgb() != Color.Transparent.ToArgb()) && (bkColor.R + bkColor.G + bkColor.B != 3 * 255))
                {
                    GraphicsRenderer.FillSolidRectangle(g, rectBound, bkColor);
                }
            }
            //Draw cell value
            object v2 = o;
            // v2 is the value passed to the conditional-format painters after
            // TryMaskPasswordValue; it may be masked for password cells.
            ConditionalFormattingUtils.TryMaskPasswordValue(ref v2, this);

            // In the picture branch, the picture and background are drawn into a 96 DPI bitmap
            // that the PDF conditional-format helper places into the document; the method returns
            // early from this branch.
            if (picture != null && picture.Image != null)
            {
                Size imageSize;

                Rectangle dr = Rectangle.Truncate(rectBound);
                // In Normal style, the picture is drawn no larger than the cell. The bitmap covers
                // the whole cell when renderer settings are present, and only the drawn area
                // otherwise.
                if (picture.Style == RenderStyle.Normal)
                {
                    dr.Width = Math.Min(picture.Image.Width, rectBound.Width);
                    dr.Height = Math.Min(picture.Image.Height, rectBound.Height);
                    if (ExtraRendererSettings != null)
                    {
                        imageSize = new Size(rectBound.Width, rectBound.Height);
                    }
                    else
                    {
                        imageSize = new Size(dr.Width, dr.Height);
                    }
                }
                else
                {
                    imageSize = new Size(rectBound.Width, rectBound.Height);
                    dr.Width = imageSize.Width;
                    dr.Height = imageSize.Height;
                }

                using (Bitmap b = new Bitmap(imageSize.Width, imageSize.Height))
                {
                    b.SetResolution(96, 96);

                    using (Graphics g2 = Graphics.FromImage(b))
                    {
                        // cell background
                        using (SolidBrush br = new SolidBrush(bkColor))
                        {
                            g2.FillRectangle(br, new RectangleF(0, 0, imageSize.Width, imageSize.Height));

                            picture.Paint(g2, 0, 0, dr.Width, dr.Height, appearance.IsGrayscale);

                            bool b3 = PaintPdfConditionalFormat(g, rectBack, appearance, v2, isSelected, isLocked, zoomFactor, b, ref rectDraw);

                            if (b3)
                            {
                                // handled by conditional formatting, don't draw other text
                                text = null;
                            }

                            return;
                        } // using g2 br
                    }// using g2
                }
            }// if picture
            bool b2 = PaintPdfConditionalFormat(g, rectBack, appearance, v2, isSelected, isLocked, zoomFactor, null, ref rectDraw);

            if (b2)
            {
                // handled by conditional formatting, don't draw other text
                text = null;
            }

        }

        /// <summary>
        /// Text does not wrap by default. Alignment values other than the three handled in each
        /// switch keep the StringFormat default of Near.
        /// </summary>
        internal StringFormat CreateStringFormat(CellHorizontalAlignment horzAlign, CellVerticalAlignment vertAlign)
        {
            StringFormat f = new StringFormat();
            f.FormatFlags = StringFormatFlags.NoWrap;
            switch (horzAlign)
            {
                case CellHorizontalAlignment.Center: f.Alignment = StringAlignment.Center; break;
                case CellHorizontalAlignment.Left: f.Alignment = StringAlignment.Near; break;
                case CellHorizontalAlignment.Right: f.Alignment = StringAlignment.Far; break;                
            }
            switch (vertAlign)
            {
                case CellVerticalAlignment.Center: f.LineAlignment = StringAlignment.Center; break;
                case CellVerticalAlignment.Top: f.LineAlignment = StringAlignment.Near; break;
                case CellVerticalAlignment.Bottom: f.LineAlignment = StringAlignment.Far; break;
            }
            return f;
        }

        /// <summary>
        /// Draws PDF text with the lock font when applicable, scaled by zoom. The text is
        /// optionally replaced by a repeated fill character when it does not fit, or drawn with a
        /// font shrunk to fit. The text is red when sheet errors are being reported. Null or empty
        /// text draws nothing.
        /// </summary>
        internal void DrawPdfText(FarPoint.PDF.PdfGraphics g, string text, RectangleF rectDraw, Appearance appearance, bool isLocked, float zoomFactor, Color fgColor, bool wordWrap, bool sheetHasErrs, bool reportError, EnumeratedType mode, bool tryAutoShrink, char eCaracter = '\0', StringTrimming trimming = StringTrimming.None, TextOrientation orientation = TextOrientation.TextHorizontal, double rotationAngle = 0)
        {
            // dont need to draw if no text in cell
            if (text != null && text.Length > 0)
            {
                Font font = isLocked && appearance.LockFont != null
                    ? appearance.LockFont : appearance.Font;

                if (zoomFactor != 1)
                {
                    font = FontScaler.Scale(font, zoomFactor);
                }

                // Hotkey prefix handling is taken from the cell type only in the Text mode; every
                // other mode draws ampersands literally.
                System.Drawing.Text.HotkeyPrefix hotkeyPrefix = mode == EnumeratedType.Text
                    ? (this as TextCellType).HotkeyPrefix
                    : System.Drawing.Text.HotkeyPrefix.None;

                StringFormat sf = CreateStringFormat(appearance.HorizontalAlignment, appearance.VerticalAlignment);
                if (wordWrap)
                {
                    sf.FormatFlags &= ~StringFormatFlags.NoWrap;
                }

                HorizontalAlignment halign = ToHorizontalAlignment2(appearance.HorizontalAlignment);
                VerticalAlignment valign = ToVerticalAlignment2(appearance.VerticalAlignment);
                
                // With a fill character in LABEL or edit mode, text that measures wider than the
                // rectangle is replaced by 15 copies of that character.
                if(eCaracter != '\0')
                {
                    if (mode == EnumeratedType.LABEL || mode == (EnumeratedType)EditTypeCode)
                    { 
                        FarPoint.Win.Text.DrawTextArgs paramInstance = new Text.DrawTextArgs(GraphicsRenderer.MeasureGraphics, text, font, Color.Empty, rectDraw) { HorizontalAlignment = halign, VerticalAlignment = valign, TextOrientation = orientation, WordWrap = wordWrap, Multiline = true, RotationAngle = rotationAngle, RightToLeft = appearance.RightToLeft };

                        SizeF size = FarPoint.Win.Text.TextHelper.Measure(paramInstance);

                        if (size.Width > rectDraw.Width && eCaracter != '\0')
                        {
                            if (mode == EnumeratedType.LABEL || mode == (EnumeratedType)EditTypeCode)
                                text = new string(eCaracter, 15);
                        }
                    }
                }

                bool b = false;
                // Shrink-to-fit runs only for single-line text with no fill character and no
                // trimming. On success, a new font of the fitted pixel size replaces the current
                // one.
                if (tryAutoShrink && !wordWrap && eCaracter == '\0' && trimming == StringTrimming.None)
                {
                    b = TextFitHelper.FitText(GraphicsRenderer.MeasureGraphics, font, text, rectDraw, out float autofitFontSizeInPixels, halign, valign, orientation, rotationAngle, wordWrap, appearance.TextIndent, appearance.RightToLeft);
                    if (b)
                    {
                        Font autofitFont = new Font(font.Name, autofitFontSizeInPixels, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
                        if (zoomFactor != 1)
                        {
                            // The zoom-scaled font is no longer needed once the fitted font
                            // replaces it. The appearance's own font is never disposed, because it
                            // is replaced only when zoom is not 1.
                            font.Dispose();
                        }
                        font = autofitFont;
                    }
                }

                GraphicsRenderer.DrawWrappedText(g, text, font, sf, sheetHasErrs && reportError ? Color.Red : fgColor, 
                    rectDraw, hotkeyPrefix);

                // Disposes the font created in this method, either the zoom-scaled one or the
                // fitted one. At zoom 1 without shrinking, the font belongs to the appearance and
                // is kept.
                if (b || zoomFactor != 1)
                {
                    font.Dispose();
                    font = null;
                }
            }
        }

        /// <summary>
        /// Alignments without a case here map to Left.
        /// </summary>
        internal virtual HorizontalAlignment ToHorizontalAlignment2(CellHorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case CellHorizontalAlignment.Left: return HorizontalAlignment.Left;
                case CellHorizontalAlignment.Center: return HorizontalAlignment.Center;
                case CellHorizontalAlignment.Right: return HorizontalAlignment.Right;
                case CellHorizontalAlignment.Justify: return HorizontalAlignment.Justify;
                case CellHorizontalAlignment.Distributed: return HorizontalAlignment.Distributed;
                default:
                    return HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Alignments without a case here map to Top.
        /// </summary>
        internal virtual VerticalAlignment ToVerticalAlignment2(CellVerticalAlignment alignment)
        {
            switch (alignment)
            {
                case CellVerticalAlignment.Top: return VerticalAlignment.Top;
                case CellVerticalAlignment.Center: return VerticalAlignment.Center;
                case CellVerticalAlignment.Bottom: return VerticalAlignment.Bottom;
                case CellVerticalAlignment.Justify: return VerticalAlignment.Justify;
                case CellVerticalAlignment.Distributed: return VerticalAlignment.Distributed;
                default:
                    return VerticalAlignment.Top;
            }
        }

        /// <summary>
        /// Draws the conditionally-formatted cell contents.
        /// </summary>
        protected bool PaintEnhancedConditionalFormat(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ref RectangleF rText)
        {
            // The float text rectangle is rounded to integers for the rule and then written back,
            // so fractional parts are lost even when no rule runs.
            Rectangle rcText = System.Drawing.Rectangle.Round(rText);
            bool b = TryPaintConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ExtraRendererSettings, ref rcText);
            rText = rcText;
            return b;
        }

        /// <summary>
        /// Uses the settings installed for the current enhanced paint call; outside such a call the
        /// stored settings are used.
        /// </summary>
        internal bool PaintConditionalFormat(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ref Rectangle rText)
        {
            return TryPaintConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ExtraRendererSettings, ref rText);
        }

        /// <summary>
        /// PDF counterpart that also passes a background bitmap, which may be null, through to the
        /// rule painter.
        /// </summary>
        internal bool PaintPdfConditionalFormat(FarPoint.PDF.PdfGraphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, Bitmap bitmap, ref Rectangle rText)
        {
            return TryPaintPdfPrePaintRule(g, r, appearance, value, isSelected, isLocked, zoomFactor, bitmap, this.ExtraRendererSettings, ref rText);
        }

        /// <summary>
        /// Every property is reported as supported unless a subclass narrows this.
        /// </summary>
        public virtual bool IsPropertySupported(string propertyName)
        {
            return true;
        }

        /// <summary>
        /// A Picture is worth serializing only when at least one property differs from its default:
        /// an image is set, the style is not Normal, a transparency color or tolerance is set, or
        /// the alignment is not Left and Top. Null and non-Picture values return false.
        /// </summary>
        internal bool ShouldSerializeFarPointPicture(object value)
        {
            if (value == null)
            {
                return false;
            }
            if (value is Picture)
            {
                Picture p = (Picture)value;
                return (p.Image != null
                    || p.Style != RenderStyle.Normal
                    || p.TransparencyColor != Color.Empty
                    || p.AlignHorz != FarPoint.Win.HorizontalAlignment.Left
                    || p.AlignVert != FarPoint.Win.VerticalAlignment.Top
                    || p.TransparencyTolerance != 0);
            }
            return false;
        }

        /// <summary>
        /// StartEditing and ShowSubEditor are empty hooks in the base class for subclasses that own
        /// an editor control.
        /// </summary>
        public virtual void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {

        }

        public virtual void ShowSubEditor()
        {

        }

        /// <summary>
        /// SetFlag ignores bit indexes outside 0 up to this count; with the base value of 2, bit 2
        /// is stored only where a subclass returns a larger count.
        /// </summary>
        internal virtual int MaxFlagCount
        {
            get { return 2; }
        }

        /// <summary>
        /// Sets or clears a single bit in flags, leaving the other bits unchanged.
        /// </summary>
        private void SetFlag(int bit, bool add)
        {
            if (bit >= 0 && bit < MaxFlagCount)
            {
                if (add)
                {
                    flags |= (1 << bit);
                }
                else
                {
                    flags &= ~(1 << bit);
                }
            }
        }

        /// <summary>
        /// Exposes the raw flags integer to other internal code.
        /// </summary>
        internal int propSetInt
        {
            get { return flags; }
        }

        /// <summary>
        /// Bit 0 tracks the sub-editor, bit 1 tracks arrow-key movement, and bit 2 tracks editor
        /// vertical alignment. A set bit means the setting differs from its default.
        /// </summary>
        private int flags = 0;

        /// <summary>
        /// Each instance pairs a name with a bit index into flags; the private constructor limits
        /// the set to the three static instances.
        /// </summary>
        private class BaseCellTypeFlag
        {
            private string name;
            internal int flagBit = -1;
            private BaseCellTypeFlag(string name, int bit)
            {
                this.name = name;
                flagBit = bit;
            }
            /// <summary>Has SubEditor</summary>
            public static readonly BaseCellTypeFlag SubEditorFlag = new BaseCellTypeFlag("SubEditor", 0);
            public static readonly BaseCellTypeFlag ArrowKeysMoveFlag = new BaseCellTypeFlag("AllowArrowKeysMoveActiveCell", 1);
            public static readonly BaseCellTypeFlag EditorVerticalAlignFlag = new BaseCellTypeFlag("AllowEditorVerticalAlign", 2);
        }

        #endregion
    }

}
