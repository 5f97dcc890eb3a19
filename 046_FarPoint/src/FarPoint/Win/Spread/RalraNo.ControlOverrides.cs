/*
 * Handles the control-level overrides and public entry points of RalraNo: most Windows Forms
 * mouse, focus, paint, resize, scaling and right-to-left notifications are passed on to the
 * internal spreadView, which does the layout, hit testing and painting. Annotation and crop
 * commands go to AnnotationHandler when the enhanced shape engine is on. Otherwise they go to a
 * legacy DrawingSurface child control, whose freehand path is turned into a sheet shape.
 * Cell-editing calls are delegated to the view's active workbook. Focus changes save and restore
 * IME mode and sentence mode, and with permanent edit mode they move focus into the editing
 * control. The last members expand header and footer codes and draw header and footer text for
 * printing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        /// <summary>
        /// This method searches the Spread DrawingSurface control in the controls collection, and get it if exist.
        /// </summary>
        /// <returns>Returns founded Spread DrawingSurface, returns null otherwise.</returns>
        internal DrawingSurface FindDrawingSurface()
        {
            // Only direct children are scanned. A child must match both the AnnotationSurfaceName
            // name and the DrawingSurface type, so a control with that name but another type is
            // ignored, and the first match wins.
            foreach (Control c in base.Controls)
            {
                if (c.Name == AnnotationSurfaceName && c is DrawingSurface)
                {
                    return (DrawingSurface)c;
                }
            }

            // A null result is what StopAnnotationMode and CancelAnnotationMode read as "no legacy
            // annotation in progress", and both then do nothing.
            return null;
        }

        /// <summary>
        /// Stops drawing the ellipse and freehand annotations.
        /// </summary>
        /// <returns>true when the annotation mode was stopped, otherwise, false.</returns>
        public bool StopAnnotationMode()
        {
            // With the enhanced shape engine, an annotation in progress is committed by the
            // handler, and the legacy drawing surface is never looked up.
            if (FeatureSet.EnhancedShapeEngine && AnnotationHandler.CurrentInteraction == ShapeInteraction.Annotating)
            {
                AnnotationHandler.CommitEdit(false);
                return true;
            }
            Control c = this.FindDrawingSurface();
            if (c != null)
            {
                // If RaiseAnnotationModeEnding returns false, the surface stays in the control
                // collection and the method returns false, so the user can keep drawing.
                if (this.RaiseAnnotationModeEnding(c, AnnotationMode.Legacy))
                {
                    GraphicsPath path = ((DrawingSurface)c).Path;
                    // An empty path creates no shape, but the surface is still removed further
                    // down, so a click with no stroke just leaves annotation mode.
                    if (path.PointCount > 0)
                    {
                        path.FillMode = FillMode.Alternate;
                        // The bounds are in surface client coordinates. They give both the shape's
                        // size and, after the scroll offsets are added, its position in the sheet.
                        RectangleF bounds = path.GetBounds();

                        global::LineShape2 pa = new global::LineShape2();
                        // Picks the first unused name "Annotation" + n, counting from 1. For
                        // example, if Annotation1 and Annotation2 already exist, the loop stops at
                        // 3 and the new shape is named Annotation3.
                        int count = 1;

                        while (this.ActiveSheet.DrawingContainer.ContainedObjects.Find("Annotation" + count.ToString()) != null)
                        {
                            count = count + 1;
                        }

                        pa.Name = "Annotation" + count.ToString();

                        pa.Shape = path;
                        pa.BackColor = Color.Transparent;

                        // An empty ForeColor on the surface falls back to the default control fore
                        // color, so the outline is always drawn in a real color.
                        if (!((DrawingSurface)c).ForeColor.IsEmpty)
                        {
                            pa.ShapeOutlineColor = ((DrawingSurface)c).ForeColor;
                        }
                        else
                        {
                            pa.ShapeOutlineColor = Control.DefaultForeColor;
                        }

                        // The scroll offsets turn viewport-relative coordinates into sheet
                        // coordinates, so the shape stays over the cells it was drawn on after the
                        // sheet scrolls.
                        int scrolledTop = 0;
                        int scrolledRow = 0;
                        int scrolledLeft = 0;
                        int scrolledColumn = 0;

                        // get the first visible row and column
                        scrolledRow = this.spreadView.GetViewportTopRow(0);
                        scrolledColumn = this.spreadView.GetViewportLeftColumn(0);

                        // get number of scrolled pixels for the row
                        if (scrolledRow > 0)
                        {
                            for (int i = 0; i < scrolledRow; i++)
                            {
                              // Adds up the heights of every row above the top visible row. For
                              // example, with top row 3 and rows 0 to 2 each 20 pixels high,
                              // scrolledTop becomes 60. The cost grows with the number of rows
                              // scrolled past.
                              scrolledTop += ActiveSheet.GetRowHeight(i);
                            }
                        }

                        // get number of scrolled pixels for the column
                        if (scrolledColumn > 0)
                        {
                            for (int i = 0; i < scrolledColumn; i++)
                            {
                                scrolledLeft += ActiveSheet.GetColumnWidth(i);
                            }
                        }

                        // account for right-to-left orientation
                        if (this.RightToLeft == RightToLeft.Yes)
                        {
                            // In right-to-left layout the x position is mirrored across the
                            // surface width. For example, with a width of 500 and bounds.Right at
                            // 120, x = 500 - 120 - 1 = 379, plus scrolledLeft.
                            pa.Location = new Point(c.Width - (int)bounds.Right - 1 + scrolledLeft, (int)bounds.Top + scrolledTop);
                        }
                        else
                        {
                            pa.Location = new Point((int)bounds.Left + scrolledLeft, (int)bounds.Top + scrolledTop);
                        }

                        // The float bounds are cut down to whole pixels, so fractional width or
                        // height is dropped.
                        pa.Size = new System.Drawing.Size((int)bounds.Width, (int)bounds.Height);

                        if (this.AllowUndo)
                        {
                            // When undo is allowed, the shape is added through an
                            // AddChildUndoAction run by the undo manager, so the user can undo it.
                            // Otherwise it is added straight to the active sheet.
                            this.UndoManager.PerformUndoAction(new AddChildUndoAction(this.ActiveSheet, pa));
                        }
                        else
                        {
                            this.ActiveSheet.AddShape(pa);
                        }
                    }
                    // The surface is removed and hidden in every case where the ending event is
                    // accepted, and focus goes back to the control so keyboard input reaches the
                    // sheet again.
                    base.Controls.Remove(c);
                    c.Visible = false;
                    base.Focus();
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Cancels drawing the ellipse and freehand annotations.
        /// </summary>
        public void CancelAnnotationMode()
        {
            if (FeatureSet.EnhancedShapeEngine && AnnotationHandler.CurrentInteraction == ShapeInteraction.Annotating)
            {
                // The enhanced engine cancels the annotation through FinishShapeEdit(true), and
                // the legacy surface is not touched.
                AnnotationHandler.FinishShapeEdit(true);
                return;
            }
            // The legacy cancel throws away the drawn path without creating a shape and without
            // raising the annotation-ending event that StopAnnotationMode raises.
            Control c = this.FindDrawingSurface();
            if (c != null)
            {
                base.Controls.Remove(c);
                c.Visible = false;
                base.Focus();
            }
        }

        /// <summary>
        /// Attempts to enter a mode where the user can crop a picture using the Spread.NET interface.
        /// </summary>
        /// <param name="picture">The picture to crop. 
        /// Optional. If not specified, an attempt will be made to crop the single selected picture (IPicture object) 
        /// in the active sheet. If there is not one and only one picture selected, this method will return false.</param>
        /// <returns>True if the crop operation successfully starts, false otherwise.</returns>
        /// <remarks>
        /// <para>When the user finishes the crop using the interface, the picture object will automatically be cropped.</para>
        /// <para>You can perform the actual crop programmatically by calling <see cref="GrapeCity.Spreadsheet.Drawing.IPicture.Crop"/>.</para>
        /// </remarks>
        public bool StartCropping(GrapeCity.Spreadsheet.Drawing.IPicture picture = null)
        {
            GrapeCity.Spreadsheet.Workbook workbook = this.Workbook;
            // The drawing object is always the active worksheet's, so only pictures on the active
            // sheet can be cropped.
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = workbook.ActiveSheet.Drawing;

            if (picture == null)
            {
                // Without an explicit picture, exactly one drawing object must be in the current
                // selection and it must be an IPicture. No selection, a multi-selection, or a
                // selected non-picture shape all return false.
                GrapeCity.Spreadsheet.Drawing.Shape[] selectedShapes = drawing.GetProcessingDrawingObjects();
                if (selectedShapes != null && selectedShapes.Length == 1)
                {
                    GrapeCity.Spreadsheet.Drawing.IPicture selectedPicture = selectedShapes[0] as GrapeCity.Spreadsheet.Drawing.IPicture;
                    if (selectedPicture != null)
                    {
                        picture = selectedPicture;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // An explicit picture is cast to Shape so its owning drawing can be compared. A
                // picture from another sheet is refused.
                if (drawing != ((GrapeCity.Spreadsheet.Drawing.Shape)picture).WorksheetDrawing)
                {
                    return false;
                }
                else
                {
                    // Refuses to start when the drawing is already in crop editing, so two crops
                    // cannot overlap.
                    if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop)
                    {
                        return false;
                    }
                }
            }
            // The right-to-left flag is passed so the handler can lay out the crop handles to
            // match the control's orientation.
            return AnnotationHandler.StartCropping(picture, this.RightToLeft == RightToLeft.Yes);
        }

        /// <summary>
        /// Puts the active cell into edit mode. This programmatically emulates whatever starts edit
        /// mode for the user (pressing Enter or F2, or typing a value).
        /// </summary>
        /// <param name="e">If cause by F2, then this value should be KeyEventArgs.</param>
        /// <param name="formula">If 'true' and <paramref name="e"/>'s type is 'KeyEventArgs", the starting edit mode is caused by F2.</param>
        public void StartCellEditing(EventArgs e, bool formula)
        {
            // Goes through the view's active workbook, so editing starts on the active cell of the
            // active sheet. The formula flag and event args tell the workbook which user action is
            // being emulated.
            spreadView.GetActiveWorkbook().StartCellEditing(e, formula);
        }

        /// <summary>
        /// Ends edit mode, placing the edited value back in the current cell.
        /// </summary>
        /// <returns>true if the editing is stopped, otherwise false.</returns>
        public bool StopCellEditing()
        {
            // The public stop always passes Layout.Layout0 as the reason and leaves the fill-range
            // direction at its default.
            return EndCellEditing(global::Layout.Layout0);
        }

        internal bool EndCellEditing(global::Layout reason, GrapeCity.Spreadsheet.Direction fillRangeStartDir = default(GrapeCity.Spreadsheet.Direction))
        {
            // Shared by StopCellEditing and internal callers that need to supply their own reason
            // and fill direction. The workbook's commit result is returned as is.
            return spreadView.GetActiveWorkbook().CommitEditing(reason, fillRangeStartDir);
        }

        /// <summary>
        /// Cancels edit mode for the current cell.
        /// </summary>
        /// <remarks>
        /// Any changes made to the active cell since edit mode began are ignored.</remarks>
        public void CancelCellEditing()
        {
            // Throws away the pending edit through the active workbook, leaving the cell value as
            // it was before editing began.
            spreadView.GetActiveWorkbook().CancelCellEditing();
        }

        /// <summary>
        /// Get a SheetView object from tag inside the RalraNo control.
        /// </summary>
        /// <param name="sheetToStart">Optional. A SheetView to start the search with, or null to start with
        /// the first SheetView.</param>
        /// <param name="tagToFind">The tag object in the SheetView to be found.</param>
        /// <returns>The found SheetView. Or null if none is found.</returns>
        public SheetView GetSheetFromTag(SheetView sheetToStart, object tagToFind)
        {
            // The search starts after sheetToStart. If that sheet is null or not in Sheets, the
            // search starts at index 0. For sheets A, B and C where A and C have the tag, passing
            // A returns C, which lets callers step through every match.
            int startIndex = 0;
            if (sheetToStart != null)
            {
                for (int i = 0; i < this.Sheets.Count; i++)
                {
                    if (this.Sheets[i] != null)
                    {
                        if (this.Sheets[i].Equals(sheetToStart))
                        {
                            startIndex = i + 1;
                            break;
                        }
                    }
                }
            }
            // Null sheets and sheets with a null Tag are skipped, and the first sheet whose Tag
            // equals tagToFind is returned.
            for (int i = startIndex; i < this.Sheets.Count; i++)
            {
                if (this.Sheets[i] != null && this.Sheets[i].Tag != null)
                {
                    if (this.Sheets[i].Tag.Equals(tagToFind))
                    {
                        return this.Sheets[i];
                    }
                }
            }
            return null;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // The base event is raised first, then the view refreshes its editor state for the
            // mouse now being over the control.
            spreadView.RefreshEditor(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // On leave the cursor is reset to the arrow, the text tip is hidden and the hover
            // state is cleared, so no header or cell stays highlighted after the mouse goes.
            this.Cursor = Cursors.Arrow;
            this.spreadView.HideTextTip2();
            spreadView.ResetHoverState(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (searchDialog != null)
            {
                // The search dialog is closed before the window handle is released, so it does not
                // outlive the control's window.
                searchDialog.Close();
            }
            base.OnHandleDestroyed(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            // EventArgs has no position, so the current screen mouse position is turned into
            // client coordinates to find which sheet to activate.
            spreadView.ActivateSheetAt(this.PointToClient(Control.MousePosition));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Mouse-down processing only runs while the control holds mouse capture. These early
            // returns also leave MouseProcessingSkipped unchanged.
            if (!this.Capture)
            {
                return;
            }
            if (ActiveSheet == null)
            {
                return;
            }
            // MouseProcessingSkipped is a one-shot flag: when it is set, one mouse event is passed
            // over, and it is cleared after that event so later events are handled again.
            if (!MouseProcessingSkipped)
            {
                this.spreadView.ProcessMouseDown(e);
            }
            this.MouseProcessingSkipped = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!this.MouseProcessingSkipped)
            {
                spreadView.ProcessMouseMove(e);
            }
            this.MouseProcessingSkipped = false;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Dragging and rendering flags are cleared before the base raises MouseUp, so MouseUp
            // handlers already see the drag as over.
            IsMouseDragging = false;
            IsRendering = false;
            base.OnMouseUp(e);
            if (!this.MouseProcessingSkipped)
            {
                spreadView.HandleMouseUp(e);
            }
            this.MouseProcessingSkipped = false;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            HandledMouseEventArgs args = e as HandledMouseEventArgs;
            // The view scrolls only if no MouseWheel handler marked the event handled, which lets
            // user code suppress wheel scrolling.
            if (args == null || args.Handled == false)
            {
                spreadView.HandleMouseWheel(e);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        /// <summary>
        /// Gets or sets the combination of x and y scaling, in percents (100 means 100%).
        /// </summary>
        [FpDescription("RalraNo.ZoomFactor"), Browsable(false)
        , DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float ZoomFactor
        {
            // The zoom is kept only on spreadView. This property passes reads and writes straight
            // through.
            get { return spreadView.ZoomFactor; }
            set { spreadView.ZoomFactor = value; }
        }

        /// <summary>
        /// Gets or sets the scale mode that the control uses.
        /// </summary>
        [FpDescription("RalraNo.SpreadScaleMode"), DefaultValue(ScaleMode.None)]
        public ScaleMode SpreadScaleMode
        {
            get
            {
                return this.spreadView.SpreadScaleMode;
            }
            set
            {
                // After changing the mode, all layouts are rebuilt and the control is invalidated,
                // so the new scaling shows on the next paint.
                this.spreadView.SpreadScaleMode = value;
                this.spreadView.ResetAllLayouts(false);
                Invalidate();
            }
        }

        /// <summary>
        /// The current scale factor, depending on the scaling mode chosen.
        /// </summary>
        internal float EffectiveZoomFactor
        {
            get
            {
                // Only ScaleMode.None uses the factor recorded in ScaleControl. Any other mode
                // reports 1, since that mode does its own scaling.
                if (this.spreadView.SpreadScaleMode == ScaleMode.None)
                {
                    return scaleWidth;
                }
                return 1;
            }
        }

        /// <summary>
        /// The window scale factor.
        /// </summary>
        internal float BaseZoomFactor
        {
            get
            {
                // Returns the recorded window scale factor whatever the scale mode.
                return scaleWidth;
            }
        }

        /// <summary>
        /// Collect the scale information when SpreadScaleMode == None and up / downsizing.
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="specified"></param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Record the scale factor.
            scaleWidth = factor.Width;

            // The status bar is scaled on every ScaleControl call, whatever the scale mode.
            StatusBar2.Scale(factor);
            // Scale the notes and drawing objects if the scale mode is none.
            if (this.spreadView.SpreadScaleMode == ScaleMode.None &&
                this.scaleWidth != 0 && this.scaleWidth != 1)
            {
                // Notes and drawing objects are rescaled only in ScaleMode.None and only for a
                // real change. A factor of 0 or 1 skips this loop.
                foreach (SheetView sheet in this.Sheets)
                {
                    // update the zoom factor of NotesContainer editor.
                    if (sheet.NotesContainer != null)
                    {
                        // Each sheet's own ScaleDimensionX is used for its notes editor and
                        // drawings, so sheets scale independently.
                        sheet.NotesContainer.ZoomFactor = sheet.ScaleDimensionX;
                    }

                    // The drawing container has its own zoom factor for each sheet.
                    if (sheet.DrawingContainer != null)
                    {
                        sheet.DrawingContainer.ApplyZoom(sheet.ScaleDimensionX, false);
                    }
                }
            }

            // The base call comes last, after the factor has been recorded and sheet content
            // adjusted.
            base.ScaleControl(factor, specified);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // No painting happens while layout is deferred or BypassProtection is set, and user
            // Paint handlers are not raised either.
            if (LayoutDeferred || BypassProtection)
            {
                return;
            }
            try
            {
                spreadView.PaintSpread(e.Graphics);
            }
            catch (Exception ex)
            {
                // Any painting failure is rethrown as a new exception with a localized message,
                // keeping the original as the inner exception.
                throw new Exception(global::SpreadResources.ResourceStrings2.GetString("RalraNo.ExceptionHandledInRalraNo.OnPaint"), ex);
            }
            // base.OnPaint raises the Paint event after the sheet is drawn, so user handlers draw
            // on top of the grid.
            base.OnPaint(e);            
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Rectangle rectangle = base.ClientRectangle;
            // The view's bounds are kept equal to the client rectangle after every resize.
            // ScaleCore repeats this for scaling.
            spreadView.SetViewBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Status bar bounds are recalculated only when one exists and is visible.
            if (statusBar != null && statusBar.Visible)
            {
                statusBar.UpdateBounds();
            }
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            // Switching direction deactivates a hosted child control on the active sheet, unless
            // its container is in design mode, so it is not left at its old mirrored position.
            if (this.ActiveChildControl != null && this.ActiveSheet != null && this.ActiveSheet.ControlContainer != null && !this.ActiveSheet.ControlContainer.DesignMode)
            {
                this.ActiveSheet.ControlContainer.DeactivateChildControl(null);
            }

            if (this.ContextMenuStrip != null)
            {
                // The context menu is given the control's direction so menus open mirrored the
                // same way.
                this.ContextMenuStrip.RightToLeft = this.RightToLeft;
            }

            // The view layout is rebuilt so cells and headers are laid out again for the new
            // direction.
            spreadView.ResetLayout();
        }

        /// <summary>
        /// Gets or sets the shortcut menu for the control.
        /// </summary>
        [TypeConverter(typeof(global::ContextMenuTypeConverter))]
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return base.ContextMenuStrip;
            }

            set
            {
                if (base.ContextMenuStrip != null)
                {
                    // The handler is detached from the old menu so a replaced menu no longer stops
                    // selections on this control.
                    base.ContextMenuStrip.Opening -= new CancelEventHandler(OnContextMenuOpening);
                }
                base.ContextMenuStrip = value;
                if (value != null)
                {
                    // Removing before adding keeps exactly one subscription when the same menu is
                    // assigned twice.
                    value.Opening -= new CancelEventHandler(OnContextMenuOpening);
                    value.Opening += new CancelEventHandler(OnContextMenuOpening);
                }
            }
        }

        private bool ShouldSerializeContextMenuStrip()
        {
            // Follows the designer ShouldSerialize pattern: the property is written out only when
            // a menu is set and it is not the shared SpreadContextMenuStrip.Default.
            return ContextMenuStrip != null && ContextMenuStrip != SpreadContextMenuStrip.Default;
        }

        /// <summary>
        /// Hides the tooltip and stops active selections when the context menu opens.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">The event argument.</param>
        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            SpreadView focusedSpreadView = this.GetActiveSpreadView();

            if (focusedSpreadView != null)
            {
                // The tooltip is hidden only if no other Opening handler cancelled the menu.
                // Active selections are stopped either way.
                if (!e.Cancel)
                {
                    focusedSpreadView.HideToolTip(null, 200);
                }
                focusedSpreadView.StopActiveSelections();
            }
        }

        /// <summary>
        /// Updates the bounds of the spread view after scaling.
        /// </summary>
        /// <param name="dx">Horizontal scaling factor.</param>
        /// <param name="dy">Vertical scaling factor.</param>
        protected override void ScaleCore(float dx, float dy)
        {
            // After scaling, the view bounds are reset from the new client rectangle.
            base.ScaleCore(dx, dy);

            // same as OnResize
            spreadView.SetViewBounds(base.ClientRectangle.X, base.ClientRectangle.Y, base.ClientRectangle.Width, base.ClientRectangle.Height);
        }

        /// <summary>
        /// When true, the editing control gets the focus even when a formula editor is present.
        /// </summary>
        internal bool IsFormulaEditorFocused
        {
            // Reads and writes the allowHorizontalScroll field. OnGotFocus checks it to decide
            // whether the editing control may take focus while a formula editor is present.
            get { return allowHorizontalScroll; }
            set { allowHorizontalScroll = value; }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // mouseActivated is a one-shot flag: its value goes into IsRendering and it is then
            // cleared, so only the focus change that follows a mouse activation sees it.
            IsRendering = mouseActivated;
            mouseActivated = false;

            // Restore the IME mode stored for this focus change.
            if (this.focusedImeOverride.HasValue)
            {
                if (this.focusedImeOverride.HasValue)
                {
                    // The stored IME mode is applied to the control, and it is pushed to the IME
                    // through the helper unless it is NoControl.
                    base.ImeModeBase = this.focusedImeOverride.Value;
                    if (this.focusedImeOverride.Value != ImeMode.NoControl)
                    {
                        spreadImeHelper.SetImeStatus(this.focusedImeOverride.Value, this.Handle);
                    }
                }
            }
            // The override is cleared on every focus gain, so it applies to one focus change only.
            this.focusedImeOverride = null;

            // Record the sentence mode.
            if (GetEffectiveImeMode() != ImeMode.Disable
                && CurrentImeSentenceMode == ImeSentenceMode.Inherit)
            {
                // The current sentence mode is read from the IME when the IME is not disabled, no
                // current mode is recorded yet, and either an explicit sentence mode is set or an
                // active mode and a saved mode exist while focus is inside the control.
                if (imeSentenceMode != ImeSentenceMode.Inherit && imeSentenceMode != ImeSentenceMode.NoControl
                    || ActiveImeSentenceMode != ImeSentenceMode.Inherit && imeSentenceSaved != ImeSentenceMode.Inherit && ContainsFocus)
                {
                    CurrentImeSentenceMode = spreadImeHelper.GetImeSentenceMode(this.Handle);
                }
            }
            if (imeSentenceSaved != ImeSentenceMode.Inherit)
            {
                // A saved value of NoControl is replaced by the current sentence mode before it is
                // restored.
                if (this.imeSentenceSaved == ImeSentenceMode.NoControl)
                {
                    this.imeSentenceSaved = this.CurrentImeSentenceMode;
                }

                // The saved sentence mode is restored, and then reset to Inherit, only when the
                // current input language is Japanese ("jpn") and the IME is not disabled.
                // Otherwise it stays pending.
                if ("jpn".Equals(InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName)
                    && GetEffectiveImeMode() != ImeMode.Disable)
                {
                    spreadImeHelper.SetImeSentenceMode(Handle, imeSentenceSaved);
                    imeSentenceSaved = ImeSentenceMode.Inherit;
                }
            }

            if (this.IsSelectionOperationMode() || !this.RetainSelectionBlock)
            {
                // The layout is refreshed on focus gain in selection operation modes, or when the
                // selection block is not kept, so the selection redraws in its focused look.
                spreadView.RefreshLayout(true, false);
            }

            // Before displaying the edit mode in the control editor the focus should be set on the active cell.
            if (spreadView.EditModePermanentInternal && this.ActiveWindowlessObject == null && this.ActiveChildControl == null)
            {
                // With permanent edit mode and no active windowless object or child control: if
                // editing is already under way and focus is not locked, focus moves into the
                // editor; otherwise editing is started at the active cell.
                if (EditMode && !spreadView.focusLocked)
                {
                    if (EditingControl.CanFocus && !EditingControl.ContainsFocus)
                    {
                        EditingControl.Focus();
                    }
                }
                else
                {
                    // The formula flag comes from whether the active cell can edit a formula, so
                    // the editor opens in the matching mode.
                    StartCellEditing(null, spreadView.CanEditFormulaAtActiveCell());
                }
                if (EditMode && !EditingControl.ContainsFocus)
                {
                    // When the parent form is reactivated, it takes the focus after this method;
                    // give the focus back to the editing control once the form is shown.
                    Form f = this.FindForm();
                    if (f != null)
                    {
                        f.Shown += new EventHandler(OnParentFormShown);
                    }
                }
            }
            else
            {
                // Without permanent edit mode, focus moves to the editor only during an edit, with
                // focus not locked, and only if there is no formula editor or
                // IsFormulaEditorFocused is true.
                if (EditMode && !spreadView.focusLocked)
                {
                    if (EditingControl.CanFocus && !EditingControl.ContainsFocus)
                    {
                        if (spreadView.FormulaEditor == null || IsFormulaEditorFocused)
                        {
                            EditingControl.Focus();
                        }
                    }
                }
            }

            if (ActiveWindowlessObject != null)
            {
                // A windowless object that is still active, such as a chart, gets its tooltip
                // turned on again now that the control has focus.
                EnableChartTooltipFor(ActiveWindowlessObject);
            }
            this.spreadView.InvalidateDragFillMenu();

            // Force the SpreadView to repaint the focus cells.
            SpreadView focusedSpreadView = this.GetActiveSpreadView();
            // Only the focused view with a valid active sheet index (not -1) repaints its focus
            // cells, in the current CellFocusMode.
            if (focusedSpreadView != null && focusedSpreadView.ActiveSheetIndex != -1)
            {
                focusedSpreadView.InvalidateFocusCellRange(this.CellFocusMode);
            }
        }

        /// <summary>
        /// Gives the focus to the editing control once the parent form is shown.
        /// </summary>
        private void OnParentFormShown(object sender, EventArgs e)
        {
            Form parentForm = (Form)sender;
            // The handler unsubscribes itself on first use, so it runs once per subscription made
            // in OnGotFocus.
            parentForm.Shown -= new EventHandler(OnParentFormShown);
            if (EditMode && !EditingControl.ContainsFocus)
            {
                EditingControl.Focus();
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Dragging is cleared on any focus loss, even when the early return below is taken.
            IsMouseDragging = false;
            // Nothing else is done when BypassProtection is set, or when an edit is under way and
            // focus went to the formula editor. That keeps the edit and selection state while the
            // user types in the formula bar.
            if (BypassProtection || (EditMode && spreadView.EditingSheetViewIndex != -1 && this.spreadView.FormulaTextBox != null && this.FormulaEditor.Focused))
            {
                return;
            }
            // The IME and annotation work runs only when focus has really left: the handle exists
            // and no child control of this control holds focus.
            if (IsHandleCreated && !ContainsFocus)
            {
                // Outside AnnotationMode.Auto, a shape being edited is committed so the edit is
                // not left half done.
                if (this.AnnotationHandler.annotationMode != AnnotationMode.Auto && this.AnnotationHandler.ActiveShape != null)
                {
                    this.AnnotationHandler.CommitEdit(true);
                }
                if (imeSentenceMode != ImeSentenceMode.NoControl && imeSentenceMode != ImeSentenceMode.Inherit)
                {
                    // With an explicit sentence mode, the IME's current mode is saved if none is
                    // saved yet and the IME is enabled, and then the recorded current mode is
                    // pushed back to the IME.
                    if (imeSentenceSaved == ImeSentenceMode.Inherit
                        && GetEffectiveImeMode() != ImeMode.Disable)
                    {
                        this.imeSentenceSaved = spreadImeHelper.GetImeSentenceMode(Handle);
                    }
                    if (CurrentImeSentenceMode != ImeSentenceMode.Inherit
                        && CurrentImeSentenceMode != ImeSentenceMode.NoControl)
                    {
                        spreadImeHelper.SetImeSentenceMode(Handle, CurrentImeSentenceMode);
                    }
                }
                else if (activeImeSentenceMode != ImeSentenceMode.Inherit)
                {
                    // With an active sentence mode, the IME's mode is saved (when enabled) and the
                    // active mode is applied, unless the active mode is NoControl.
                    if (GetEffectiveImeMode() != ImeMode.Disable)
                    {
                        imeSentenceSaved = spreadImeHelper.GetImeSentenceMode(Handle);
                    }
                    if (activeImeSentenceMode != ImeSentenceMode.NoControl)
                    {
                        spreadImeHelper.SetImeSentenceMode(Handle, activeImeSentenceMode);
                    }
                }
                else if (imeSentenceMode == ImeSentenceMode.NoControl || imeSentenceMode == ImeSentenceMode.Inherit)
                {
                    // With no sentence mode control set, any saved mode is thrown away.
                    this.imeSentenceSaved = ImeSentenceMode.Inherit;
                }
                // The current sentence mode is reset to Inherit on every real focus loss, so
                // OnGotFocus reads it afresh.
                CurrentImeSentenceMode = ImeSentenceMode.Inherit;
            }

            if (!isGrouping)
            {
                // Active operations are cancelled unless a grouping operation is running, which
                // keeps going across the focus change.
                spreadView.CancelActiveOperations();
            }

            base.OnLostFocus(e);

            SpreadView spreadForm = this.GetActiveSpreadView();
            if (spreadForm != null)
            {
                // The hovered header is invalidated in the focused view and also in the main view
                // when they differ, so neither keeps its hover highlight.
                spreadForm.InvalidateHoveredHeader();
            }
            if (spreadView != null && spreadForm != spreadView)
            {
                this.spreadView.InvalidateHoveredHeader();
            }

            // The remaining steps need a sheet view. With no sheet, the selection refresh and the
            // annotation cleanup are skipped.
            SheetView sv = spreadView.GetSheetView();
            if (sv != null)
            {
                // Same rule as in OnGotFocus: selection modes, or a selection block that is not
                // kept, are redrawn in their unfocused look.
                if (this.IsSelectionOperationMode() || !this.RetainSelectionBlock)
                {
                    spreadView.RefreshLayout(true, false);
                    spreadView.InvalidateFocusCellRange(this.CellFocusMode);
                }
            }

            ElementWindowless e2 = this.ActiveWindowlessObject;
            if (this.Features.EnhancedShapeEngine && sv != null)
            {
                // With the enhanced shape engine, a single selected chart shape takes the place of
                // the active windowless object, so its chart releases capture as well.
                GrapeCity.Spreadsheet.Drawing.Shape chartShape = SpreadWinUIManager.GetSingleSelectedShape(sv.Worksheet, false);
                if (chartShape != null)
                {
                    GrapeCity.Spreadsheet.Charts.ChartObject shapeObj = (GrapeCity.Spreadsheet.Charts.ChartObject)((GrapeCity.Spreadsheet.Drawing.GraphicFrame)chartShape).GraphicObject;
                    e2 = (SpreadChart)shapeObj.AssociatedObject;
                }
            }
            if (e2 != null)
            {
                // Chart capture is released so a chart does not keep handling mouse input after
                // focus goes.
                ReleaseChartCapture(e2);
            }

            spreadView.HideToolTip(null, 200);

            spreadView.InvalidateDragFillMenu();

            if (sv != null)
            {
                if (AnnotationHandler.IsPendingUpdate && !ContainsFocus)
                {
                    // A pending annotation text edit is ended only if focus has really left the
                    // control.
                    this.AnnotationHandler.EndTextEdit(spreadView, false);
                }
                if (!this.AnnotationHandler.IsFormulaEditing)
                {
                    // Outside formula editing the active shape's click handling runs; during
                    // formula editing only a pending editing shape is cleared.
                    this.AnnotationHandler.HandleActiveShapeClick(spreadView, sv.Worksheet);
                }
                else if (this.AnnotationHandler.HasPendingUpdate)
                {
                    this.AnnotationHandler.ClearEditingShape();
                }
            }
        }

        // Returns whether the active sheet uses a selection operation mode.
        private bool IsSelectionOperationMode()
        {
            // Returns false when there is no sheet view; otherwise true for the three
            // selection-based operation modes.
            SheetView currentSheetView = this.spreadView.GetSheetView();
            if (currentSheetView == null)
            {
                return false;
            }
            OperationMode mode = currentSheetView.OperationModeInternal;
            return mode == OperationMode.SingleSelect || mode == OperationMode.MultiSelect || mode == OperationMode.ExtendedSelect;
        }

        /// <summary>
        /// Expands header and footer codes in the first realLen characters of str: /p current page,
        /// /pc total pages, /ts and /tl short and long time, /ds and /dl short and long date, and
        /// // a single slash. Letters match in either case. For "Page /p of /pc" with realLen 14,
        /// page 3 and 12 pages, the result is "Page 3 of 12". realLen must not exceed str.Length,
        /// because the second pass reads fragment[0] on every step.
        /// </summary>
        private string FormatHeaderFooterText(string str, int realLen, int currentPage, int totalPages)
        {
            StringBuilder fragment;
            string newStr = null;
            StringBuilder sbNewStr = new StringBuilder();

            // len starts at realLen and the first pass adjusts it by each substitution's length.
            // Below it is only checked against zero to decide whether the expansion pass runs.
            int len = realLen;
            fragment = new StringBuilder(str);
            int lastIndex = fragment.ToString().IndexOf("/");

            while (lastIndex != -1)
            {
                // The first pass stops once the characters consumed reach realLen, so codes after
                // that limit are not counted.
                if (str.Length - fragment.Length >= realLen)
                {
                    break;
                }
                fragment.Remove(0, lastIndex + 1);
                if (fragment.Length == 0)
                {
                    break;
                }
                if (fragment[0] == 'p' || fragment[0] == 'P')
                {
                    fragment.Remove(0, 1);
                    if (fragment.Length != 0)
                    {
                        if (fragment[0] == 'c' || fragment[0] == 'C')
                        {
                            fragment.Remove(0, 1);
                            // The code's length is added by the length of the value put in its
                            // place. For example, with 12 total pages /pc adds 2.
                            len = len + totalPages.ToString(CultureInfo.InvariantCulture).Length;
                        }
                        else
                        {
                            len = len + currentPage.ToString(CultureInfo.InvariantCulture).Length;
                        }
                    }
                }
                else if (fragment[0] == 't' || fragment[0] == 'T')
                {
                    fragment.Remove(0, 1);
                    if (fragment.Length != 0)
                    {
                        if (fragment[0] == 's' || fragment[0] == 'S')
                        {
                            fragment.Remove(0, 1);
                            len = len + System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat).Length;
                        }
                        else if (fragment[0] == 'l' || fragment[0] == 'L')
                        {
                            fragment.Remove(0, 1);
                            len = len + System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat).Length;

                        }
                    }
                }
                else if (fragment[0] == 'd' || fragment[0] == 'D')
                {
                    fragment.Remove(0, 1);

                    if (fragment.Length != 0)
                    {
                        if (fragment[0] == 's' || fragment[0] == 'S')
                        {
                            fragment.Remove(0, 1);
                            len = len + System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat).Length;

                        }
                        else if (fragment[0] == 'l' || fragment[0] == 'L')
                        {
                            fragment.Remove(0, 1);
                            len = len + System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat).Length;
                        }
                    }
                }
                else if (fragment.Length != 0)
                {
                    if (fragment[0] == '/')
                    {
                        // A // code shortens the result by one character, since two characters
                        // turn into one slash.
                        len--;
                        fragment.Remove(0, 1);
                    }
                }


                lastIndex = fragment.ToString().IndexOf("/");
            }

            // When len is zero, for example with realLen 0, the first pass breaks at once and the
            // method returns an empty string.
            if (len != 0)
            {
                fragment = new StringBuilder(str);
                sbNewStr = new StringBuilder(newStr);

                // The loop counter counts source characters. Each branch advances i once per extra
                // character it consumes, and the Remove at the end of the loop drops the last
                // character of the code.
                for (int i = 0; i < realLen; i++)
                {
                    // After /p, a following c picks the total page count. Any other character, or
                    // the end of the string, picks the current page, and that character stays for
                    // the next step.
                    if (fragment[0] == '/' && fragment.Length > 1 && (fragment[1] == 'p' || fragment[1] == 'P'))
                    {
                        fragment.Remove(0, 1);
                        i++;
                        if (fragment.Length > 1)
                        {
                            if (fragment[1] == 'c' || fragment[1] == 'C')
                            {
                                fragment.Remove(0, 1);
                                i++;
                                sbNewStr.Append(totalPages.ToString(CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                sbNewStr.Append(currentPage.ToString(CultureInfo.InvariantCulture));
                            }
                        }
                        else
                        {
                            sbNewStr.Append(currentPage.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                    else if (fragment[0] == '/' && fragment.Length > 1 && (fragment[1] == 't' || fragment[1] == 'T'))
                    {
                        fragment.Remove(0, 1);
                        i++;
                        if (fragment.Length > 1)
                        {
                            if (fragment[1] == 's' || fragment[1] == 'S')
                            {
                                fragment.Remove(0, 1);
                                i++;

                                sbNewStr.Append(System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat));

                            }
                            else if (fragment[1] == 'l' || fragment[1] == 'L')
                            {
                                fragment.Remove(0, 1);
                                i++;

                                sbNewStr.Append(System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat));
                            }
                        }
                    }
                    else if (fragment[0] == '/' && fragment.Length > 1 && (fragment[1] == 'd' || fragment[1] == 'D'))
                    {
                        fragment.Remove(0, 1);
                        i++;
                        if (fragment.Length > 1)
                        {
                            if (fragment[1] == 's' || fragment[1] == 'S')
                            {
                                fragment.Remove(0, 1);
                                i++;
                                sbNewStr.Append(System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat));
                            }
                            else if (fragment[1] == 'l' || fragment[1] == 'L')
                            {
                                fragment.Remove(0, 1);
                                i++;
                                sbNewStr.Append(System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat));
                            }
                        }
                    }
                    else if (fragment[0] == '/' && fragment.Length > 1 && fragment[1] == '/')
                    {
                        // An escaped slash adds one '/' and consumes both characters.
                        sbNewStr.Append('/');
                        i++;
                        fragment.Remove(0, 1);
                    }
                    else
                    {
                        // Any other character, including a slash that does not start a code, is
                        // copied unchanged.
                        sbNewStr.Append(fragment[0]);
                    }
                    fragment.Remove(0, 1);
                }
            }
            // The built string is returned. It is empty when the expansion pass did not run.
            return sbNewStr.ToString();
        }

        /// <summary>
        /// Builds the header or footer string from the page setup, parses its left, center and
        /// right sections with the page info, and draws each non-null section into the same bounds
        /// with left, center or right alignment. When showText is true, drawing is bracketed by
        /// StartGdiPrinting and StopGdiPrinting and grayscale follows the BlackAndWhite setting.
        /// </summary>
        internal void PrintHeaderFooter(GrapeCity.Spreadsheet.Win.SpreadWindowGraphics graphics, GrapeCity.Spreadsheet.Printing.PageSetup pageSetup, RectangleF bounds, Font font, int currentPage, int totalPages, float scaleFactor, GrapeCity.Spreadsheet.Worksheet sheet, bool header, bool showText = true)
        {
            // The page info comes from the header or footer settings depending on the flag. It
            // then gets the worksheet name, the current page and the page count, which the parser
            // uses to fill in page fields.
            GrapeCity.Spreadsheet.Printing.PagePrintInfo pagePrintInfo = header ? GrapeCity.Spreadsheet.Printing.PagePrintInfo.FromHeader(pageSetup) : GrapeCity.Spreadsheet.Printing.PagePrintInfo.FromFooter(pageSetup);
            pagePrintInfo.WorksheetName = sheet.Name;
            pagePrintInfo.Page = currentPage;
            pagePrintInfo.Pages = totalPages;
            string headerFooter = pageSetup.GetHeaderFooter(header, false);
            if (!showText)
            {
                pagePrintInfo.Page = currentPage;
            }
            GrapeCity.Spreadsheet.Printing.RichTextHeaderFooterParser parser = new GrapeCity.Spreadsheet.Printing.RichTextHeaderFooterParser(this.Workbook, headerFooter, pagePrintInfo);
            // All three sections are parsed in one call, which fills LeftText, CenterText and
            // RightText for the drawing steps below.
            parser.ParseSection(GrapeCity.Spreadsheet.Printing.HeaderFooterParser.Section.Left | GrapeCity.Spreadsheet.Printing.HeaderFooterParser.Section.Center | GrapeCity.Spreadsheet.Printing.HeaderFooterParser.Section.Right);
            // The rectangle is built from left, top, right and bottom edges truncated to integers,
            // not from width and height.
            GrapeCity.Drawing.Rect layoutBounds = new GrapeCity.Drawing.Rect((int)bounds.X, (int)bounds.Y, (int)bounds.Right, (int)bounds.Bottom);
            GrapeCity.Native.WindowsGraphics.TextPaintingData paintingData = GrapeCity.Native.WindowsGraphics.TextPaintingData.Empty;
            // With flattened styles and Excel-compatible printing, the workbook's normal style
            // font is used and the font argument is ignored. Otherwise the given font is converted
            // with the ControlText color.
            if (this.Workbook.Styles.IsFlattenStyles && Workbook.spreadControl.FeatureSet.ExcelCompatiblePrinting)
            {
                paintingData.Font = this.Workbook.Styles.NormalStyle.Font;
            }
            else
            {
                paintingData.Font = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToSCFont(font, GrapeCity.Spreadsheet.Color.FromKnownColor(GrapeCity.Core.KnownColor.ControlText, 0d));
            }
            if (scaleFactor != 1) // we don't scale the font if the scale factor is 1 since we created the font with the right size already.
            {
                paintingData.ZoomFactor = scaleFactor;
            }
            GrapeCity.Native.TextFormatFlags flags = 0;
            if (!header)
            {
                // Footers add FooterTextStyle to the format flags. Headers keep the flags empty
                // apart from the alignment added per section.
                flags = flags | GrapeCity.Native.TextFormatFlags.FooterTextStyle;
            }
            if (showText)
            {
                graphics.StartGdiPrinting();
            }
            if (showText)
            {
                paintingData.IsGrayscale = pageSetup.BlackAndWhite;
            }
            // A null section is skipped. Each section reuses the same layout bounds and painting
            // data, and only the alignment flag differs.
            var headerFooterText = parser.LeftText;
            if (headerFooterText != null)
            {
                GrapeCity.Spreadsheet.FormatResult result = GrapeCity.Spreadsheet.FormatResult.Create(headerFooterText);
                graphics.DrawText(this.workbook, ref result, ref layoutBounds, ref paintingData, flags | GrapeCity.Native.TextFormatFlags.Left);
            }
            headerFooterText = parser.CenterText;
            if (headerFooterText != null)
            {
                GrapeCity.Spreadsheet.FormatResult result = GrapeCity.Spreadsheet.FormatResult.Create(headerFooterText);
                graphics.DrawText(this.workbook, ref result, ref layoutBounds, ref paintingData, flags | GrapeCity.Native.TextFormatFlags.Center);
            }
            headerFooterText = parser.RightText;
            if (headerFooterText != null)
            {
                GrapeCity.Spreadsheet.FormatResult result = GrapeCity.Spreadsheet.FormatResult.Create(headerFooterText);
                graphics.DrawText(this.workbook, ref result, ref layoutBounds, ref paintingData, flags | GrapeCity.Native.TextFormatFlags.Right);
            }
            if (showText)
            {
                graphics.StopGdiPrinting();
            }
        }

        /// <summary>
        /// Chooses the image and color set for the current page, then hands off to
        /// MeasureHeaderFooterHeight with the control's font and the page number to print.
        /// </summary>
        internal void PrintPageHeaderFooter(System.Drawing.Graphics g, SheetView sheet, string str, RectangleF bounds, float scalingFactor, bool header, FarPoint.PDF.PdfGraphics pdfgraph, int numberOfPages)
        {
            Image[] images;
            Color[] imageColors;
            GrapeCity.Spreadsheet.Worksheet ws = sheet.Worksheet;
            // The sum of currentPageIndex and totalPages is the page position used here. A sum of
            // 0 with DifferentFirstPageHeaderFooter picks the first-page images.
            if (ws.PageSetup.DifferentFirstPageHeaderFooter &&
                sheet.PrintInfo.currentPageIndex + sheet.PrintInfo.totalPages == 0)
            {
                images = sheet.PrintInfo.FirstImages;
                imageColors = sheet.PrintInfo.FirstColors;
            }
            else if (ws.PageSetup.OddAndEvenPagesHeaderFooter &&
                     (sheet.PrintInfo.currentPageIndex + sheet.PrintInfo.totalPages)%2 == 1)
            {
                // With OddAndEvenPagesHeaderFooter, an odd sum picks the even-page images, because
                // the position starts at 0. For example, a sum of 1 is the second page.
                images = sheet.PrintInfo.EvenImages;
                imageColors = sheet.PrintInfo.EvenColors;
            }
            else
            {
                images = sheet.PrintInfo.Images;
                imageColors = sheet.PrintInfo.Colors;
            }

            // The page number passed is that position plus FirstPageNumber. For example, position
            // 0 with FirstPageNumber 1 prints as page 1.
            MeasureHeaderFooterHeight(g, str, bounds, this.Font,
                 sheet.PrintInfo.currentPageIndex + sheet.PrintInfo.totalPages + sheet.PrintInfo.FirstPageNumber, numberOfPages,
                 scalingFactor, header, images, imageColors, pdfgraph, sheet.PrintInfo.ShowColor);
        }
    }
}
