/*
 * Carries out the keyboard actions of a sheet view: clearing the contents of selected cells,
 * filling a date-time editor with the current time, and opening the cell editor or the list of a
 * list-type data validation. The active drawing object can be moved, sized, rotated, cycled
 * through, deleted or sent to the clipboard. The active embedded child control can be moved,
 * sized, focused, released or removed. The shape methods read spreadControl.ActiveWindowlessObject
 * and the control methods read spreadControl.ActiveChildControl each time they run, so each acts
 * on whatever is active at that moment, one pixel or one degree per call. The file also finds a
 * common row or column size, hit tests a group button, sends a keystroke through the key handlers
 * and tells the designer which input maps differ from their defaults.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using FarPoint.Win.Spread.DrawingSpace;

using Model = FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace.Internal;

#endregion

namespace FarPoint.Win.Spread
{
    ///<summary>
    /// Represents an area in the RalraNo control that contains the sheet view.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
    {
        #region Public Properties

        /// <summary>
        /// Walks every selected range of the active sheet and calls m_ai on each cell that can be
        /// edited. It runs in three stages per range: the range is normalized, the array formulas
        /// in it are cleared, and the cells are visited. Volatile cells are refreshed once at the
        /// end.
        /// </summary>
        private void ClearSelectionContent()
        {
            // The selection count is read once, before the loop starts.
            for (int i = Owner.ActiveSheet.SelectionCount, index = 0; index < i; index++)
            {
                var range = Owner.ActiveSheet.GetSelection(index);
                // A negative start means the range covers a whole row or column, so it is clamped
                // to 0.
                var row = (range.Row >= 0) ? range.Row : 0;
                var column = (range.Column >= 0) ? range.Column : 0;
                // A negative count means "to the end of the sheet", so the full sheet size is
                // used. For example, a whole-column selection has Row = -1 and RowCount = -1,
                // which becomes row 0 with RowCount equal to the sheet's row count.
                var rowCount = (range.RowCount >= 0) ? range.RowCount : Owner.ActiveSheet.RowCount;
                var columnCount = (range.ColumnCount >= 0) ? range.ColumnCount : Owner.ActiveSheet.ColumnCount;
                var sheetView = Owner.ActiveSheet;
                // If the array formulas in the range cannot be cleared, the whole method returns
                // at once. Later ranges are not visited and RefreshVolatileCells is not called.
                if (!sheetView.Worksheet.ClearAllArrayFormulaInRange(row, column, rowCount, columnCount, false, false))
                {
                    return;
                }
                for (int viewRow = row; viewRow < row + rowCount; viewRow++)
                {
                    for (int viewColumn = column; viewColumn < column + columnCount; viewColumn++)
                    {
                        // The style lookup uses model indices, so sorted or moved rows and columns
                        // resolve to the right cell. The alternating-row slot is the view row
                        // modulo AltRowCount; for example, view row 5 with an AltRowCount of 2
                        // gives slot 1.
                        var infos = sheetView.StyleModel.GetCompositeInfo(sheetView.GetModelRowFromViewRow(viewRow), sheetView.GetModelColumnFromViewColumn(viewColumn), (viewRow) % sheetView.StyleModel.AltRowCount, null);
                        // A cell is skipped in three cases: it is locked while the sheet is
                        // protected, its cell type reports Static, or its cell type reports
                        // ReadOnly.
                        if (!((infos.Locked) && (sheetView.Protect)))
                        {
                            if (!((infos.CellType is IStaticSupport) && (((IStaticSupport)infos.CellType).Static)))
                            {
                                if (!((infos.CellType is IReadOnlySupport) && (((IReadOnlySupport)infos.CellType).ReadOnly)))
                                {
                                    sheetView.Cells[viewRow, viewColumn].m_ai();
                                }
                            }

                        }
                    }
                }


            }
            Owner.RefreshVolatileCells();
        }
            /// <summary>
            /// Puts the current date and time into the active editor, starting cell editing first
            /// when no editor control exists yet. Two checks each call SetEditorValue. The first
            /// applies to a DateTimeCellType that is not read-only. The second applies to any
            /// IDateTimeFormatSupport editor that is neither read-only nor static.
            /// </summary>
            private void UpdateEditorDateTime()
            {
                if (editorControl == null)
                {
                    // Starting edit mode here makes activeEditor refer to the cell's editor before
                    // the checks below read it.
                    StartCellEditing(null, false);
                }
                
                if (activeEditor != null && activeEditor is DateTimeCellType && ((DateTimeCellType)activeEditor).ReadOnly == false)
                {
                    activeEditor.SetEditorValue(DateTime.Now);
                }
                
                if (activeEditor != null && activeEditor is IDateTimeFormatSupport)
                {
                    bool isReadOnly = false;
                    if (activeEditor is IReadOnlySupport)
                    {
                        isReadOnly = ((IReadOnlySupport)activeEditor).ReadOnly;
                    }
                    // When the editor implements both interfaces, either ReadOnly or Static
                    // prevents the write.
                    if (activeEditor is IStaticSupport)
                    {
                        isReadOnly = isReadOnly || ((IStaticSupport)activeEditor).Static;
                    }
                    if (isReadOnly == false)
                    {
                        activeEditor.SetEditorValue(DateTime.Now);
                    }
                }

            }

            /// <summary>
            /// Chooses between two outcomes for the active cell: show the suggestion list of a
            /// list-type data validation, or activate the normal editor. The suggestions are
            /// skipped only when the sheet is already in edit mode with a single-line ICellEditor;
            /// in that case the editor is used directly.
            /// </summary>
            private void OpenEditorOrSuggestions(bool caretAtEnd)
            {
                bool skipSuggestions = false;
                if (EditMode)
                {
                    var cellEditor = editorControl as global::ICellEditor;
                    if (cellEditor != null && !cellEditor.IsMultiline)
                    {
                        skipSuggestions = true;
                    }
                }
                if (!skipSuggestions)
                {
                    var sheet = GetSheetView();
                    if (sheet != null && sheet.ValidationsInternal != null)
                    {
                        var row = sheet.ActiveRowIndex;
                        var column = sheet.ActiveColumnIndex;
                        var validations = sheet.ValidationsInternal;
                        // The context tells the validators which sheet and cell they are
                        // evaluating.
                        var context = new ValidateActionContext
                        {
                            sheetView = sheet,
                            column = column,
                            row = row
                        };
                        // Runs the sheet's validations for the active cell. The result carries the
                        // validation that applies to this cell, if there is one.
                        var result = ((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>)validations).Execute(row, column, context);
                        var validation = result.DataValidation as GrapeCity.Spreadsheet.BuiltInDataValidation;
                        // Only a built-in List validation shows suggestions. Any other type, or no
                        // validation at all, falls through to ActivateEditor.
                        if (validation != null && validation.Type == GrapeCity.Spreadsheet.DataValidationType.List)
                        {
                            // When p_l is set on the shape renderer, m_be is called before the
                            // list is shown.
                            if (spreadControl._shapeRenderer.p_l)
                            {
                                spreadControl._shapeRenderer.m_be(this, false);
                            }
                            var list = ((GrapeCity.Spreadsheet.DataValidation)validation).GetSuggestionList(row, column);
                            // The list is placed inside the working area of the screen that holds
                            // the control. Returning here leaves the cell editor inactive.
                            ShowValidationSuggestionList(sheet, Screen.GetWorkingArea(sheet.RalraNo), list);
                            return;
                        }
                    }
                }
                ActivateEditor(caretAtEnd);
            }
 
        /// <summary>
        /// Makes sure an editor exists and then hands focus behaviour to it. An ICellEditor gets
        /// its caret placed at the end or at the start, depending on caretAtEnd. Any other editor
        /// control gets the sub-editor of activeEditor shown instead. If StartCellEditing still
        /// creates no editor control, nothing happens.
        /// </summary>
        private void ActivateEditor(bool caretAtEnd)
        {
            if (editorControl == null)
            {
                StartCellEditing(null, false);
            }
            if (editorControl != null)
            {
                var cellEditor = editorControl as global::ICellEditor;
                if (cellEditor != null)
                {
                    cellEditor.SetCaretPlacement((caretAtEnd) ? global::CaretPlacement.End : global::CaretPlacement.Start);
                    return;
                }
                else if (activeEditor != null)
                {
                    activeEditor.ShowSubEditor();
                }
            }
        }
        /// <summary>
        /// Moves the active shape up one pixel. It must be a PSShape with p_g false, and its
        /// CanMove must allow vertical movement. The three other move methods follow the same
        /// pattern for their direction and axis.
        /// </summary>
        private void MoveShapeUp()
        {
            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (element != null && element is PSShape && !((PSShape)element).p_g)
            {
                if (((PSShape)element).CanMove == Moving.Vertical ||
                    ((PSShape)element).CanMove == Moving.HorizontalAndVertical)
                {
                    ((PSShape)element).Top -= 1;
                }
            }
        }
        private void MoveShapeDown()
        {
            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (element != null && element is PSShape && !((PSShape)element).p_g)
            {
                if (((PSShape)element).CanMove == Moving.Vertical ||
                    ((PSShape)element).CanMove == Moving.HorizontalAndVertical)
                {
                    ((PSShape)element).Top += 1;
                }
            }
        }
        private void MoveShapeLeft()
        {
            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (element != null && element is PSShape && !((PSShape)element).p_g)
            {
                if (((PSShape)element).CanMove == Moving.Horizontal ||
                    ((PSShape)element).CanMove == Moving.HorizontalAndVertical)
                {
                    ((PSShape)element).Left -= 1;
                }
            }
        }
        private void MoveShapeRight()
        {

            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (element != null && element is PSShape && !((PSShape)element).p_g)
            {

                if (((PSShape)element).CanMove == Moving.Horizontal ||
                    ((PSShape)element).CanMove == Moving.HorizontalAndVertical)
                {
                    ((PSShape)element).Left += 1;
                }
            }
        }
        /// <summary>
        /// Makes the next selectable drawing object active, wrapping from the last object to the
        /// first. The viewport is then scrolled when the new object is out of view, and the control
        /// is repainted. Nothing happens when the sheet holds one object or none, or when the
        /// active object is not in the container.
        /// </summary>
        private void SelectNextShape()
        {
            ElementWindowless current = spreadControl.ActiveWindowlessObject;
            if (current != null && current is PSShape)
            {
                SheetView sheet = GetSheetView();
                int count = sheet.DrawingContainer.ContainedObjects.Count;
                if (count <= 1)
                {
                    return;
                }
                int currentIndex = sheet.DrawingContainer.ContainedObjects.IndexOf(current);
                if (currentIndex != -1)
                {
                    ElementWindowless next = null;
                    int index = currentIndex;
                    // Scans forward in a circle. For example, with 3 objects and the current one
                    // at index 2, the next index checked is 0. A PSObject whose p_g is true is
                    // skipped. Any other ElementWindowless is accepted, and other items are
                    // ignored. If every other item is skipped, the scan ends on the current object
                    // itself.
                    do
                    {
                        index++;
                        if (index == count)
                        {
                            index = 0;
                        }
                        object item = sheet.DrawingContainer.ContainedObjects[index];
                        if (item is PSObject)
                        {
                            next = (ElementWindowless)item;
                            if (((PSObject)item).p_g)
                            {
                                next = null;
                            }
                        }
                        else if (item is ElementWindowless)
                        {
                            next = (ElementWindowless)item;
                        }
                    } while (index != currentIndex && next == null);
                    if (next == null)
                    {
                        return;
                    }
                    spreadControl.ActiveWindowlessObject = next;
                    int rowViewport = GetActiveRowViewportIndex();
                    int columnViewport = GetActiveColumnViewportIndex();
                    // IsShapeInView is given the row and column bounds of the active viewport. The
                    // scroll below runs only when the object lies outside them.
                    if (!sheet.DrawingContainer.IsShapeInView((FarPoint.Win.Spread.DrawingSpace.PSShape)this.spreadControl.ActiveWindowlessObject, this.GetViewportTopRow(rowViewport), this.GetViewportLeftColumn(columnViewport), this.GetViewportBottomRow(rowViewport), this.GetViewportRightColumn(columnViewport)))
                    {
                        int top = 0;
                        int bottom = 0;
                        int left = 0;
                        int right = 0;
                        Rectangle rectangle = this.spreadControl.ActiveWindowlessObject.Rectangle;
                        // m_du and m_dx derive the top and left values from the rectangle's top
                        // and left edges. Only those two values are used to move the viewport so
                        // the object comes into view.
                        sheet.DrawingContainer.m_du(rectangle.Top, ref top, ref bottom, false);
                        sheet.DrawingContainer.m_dx(rectangle.Left, ref left, ref right, false);
                        this.SetViewportLeftColumn(columnViewport, left, false);
                        this.SetViewportTopRow(rowViewport, top, false);
                    }
                    spreadControl.Invalidate();
                }
            }
        }
        /// <summary>
        /// Works like SelectNextShape but scans backwards. For example, from index 0 in a list of 3
        /// objects, the next index checked is 2.
        /// </summary>
        private void SelectPreviousShape()
        {
            ElementWindowless current = spreadControl.ActiveWindowlessObject;
            if (current != null && current is PSShape)
            {
                SheetView sheet = GetSheetView();
                int count = sheet.DrawingContainer.ContainedObjects.Count;
                if (count <= 1)
                {
                    return;
                }
                int currentIndex = sheet.DrawingContainer.ContainedObjects.IndexOf(current);
                if (currentIndex != -1)
                {
                    ElementWindowless previous = null;
                    int index = currentIndex;
                    do
                    {
                        index--;
                        if (index == -1)
                        {
                            index = count - 1;
                        }
                        object item = sheet.DrawingContainer.ContainedObjects[index];
                        if (item is PSObject)
                        {
                            previous = (ElementWindowless)item;
                            if (((PSObject)item).p_g)
                            {
                                previous = null;
                            }
                        }
                        else if (item is ElementWindowless)
                        {
                            previous = (ElementWindowless)item;
                        }
                    } while (index != currentIndex && previous == null);
                    if (previous == null)
                    {
                        return;
                    }
                    spreadControl.ActiveWindowlessObject = previous;
                    int rowViewport = GetActiveRowViewportIndex();
                    int columnViewport = GetActiveColumnViewportIndex();
                    if (!sheet.DrawingContainer.IsShapeInView((FarPoint.Win.Spread.DrawingSpace.PSShape)this.spreadControl.ActiveWindowlessObject, this.GetViewportTopRow(rowViewport), this.GetViewportLeftColumn(columnViewport), this.GetViewportBottomRow(rowViewport), this.GetViewportRightColumn(columnViewport)))
                    {
                        int top = 0;
                        int bottom = 0;
                        int left = 0;
                        int right = 0;
                        Rectangle rectangle = this.spreadControl.ActiveWindowlessObject.Rectangle;
                        sheet.DrawingContainer.m_du(rectangle.Top, ref top, ref bottom, false);
                        sheet.DrawingContainer.m_dx(rectangle.Left, ref left, ref right, false);
                        this.SetViewportLeftColumn(columnViewport, left, false);
                        this.SetViewportTopRow(rowViewport, top, false);
                    }
                    spreadControl.Invalidate();
                }
            }
        }
        /// <summary>
        /// Ends interaction with the active windowless object. A cell note is hidden unless its
        /// note style is StickyNote. A camera shape releases its drag image. The active object is
        /// then cleared, the control is repainted, and focus returns to the spread control.
        /// </summary>
        private void EndShapeEditing2()
        {
            if (spreadControl != null)
            {
                ElementWindowless element = spreadControl.ActiveWindowlessObject;
                if (element is CellNote)
                {
                    CellNote note = spreadControl.ActiveWindowlessObject as CellNote;
                    if (note.Sheet != null)
                    {
                        // The note stores model coordinates. GetNoteStyle takes view coordinates,
                        // so both are converted first.
                        NoteStyle noteStyle = note.Sheet.GetNoteStyle(note.Sheet.GetViewRowFromModelRow(note.Row), note.Sheet.GetViewColumnFromModelColumn(note.Column));
                        if (noteStyle != NoteStyle.StickyNote)
                            spreadControl.ActiveWindowlessObject.Visible = false;
                    }
                }
                else if (element is SpreadCameraShape)
                {
                    SpreadCameraShape camera = (SpreadCameraShape)element;
                    camera.DisposeDragImage();
                }
                spreadControl.ActiveWindowlessObject = null;
                spreadControl.Invalidate();
                spreadControl.Focus();
            }
        }
        /// <summary>
        /// Makes the active PSShape one pixel wider, when p_g is false and CanSize allows width.
        /// The other width and height methods below apply the same checks for their dimension.
        /// </summary>
        private void IncreaseShapeWidth()
        {
            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (element != null && element is PSShape && !((PSShape)element).p_g)
            {
                if (((PSShape)element).CanSize == Sizing.Width ||
                    ((PSShape)element).CanSize == Sizing.HeightAndWidth)
                {
                    ((PSShape)element).Width += 1;
                }
            }
        }
        private void DecreaseShapeWidth()
        {
            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (element != null && element is PSShape && !((PSShape)element).p_g)
            {
                if (((PSShape)element).CanSize == Sizing.Width ||
                    ((PSShape)element).CanSize == Sizing.HeightAndWidth)
                {
                    ((PSShape)element).Width -= 1;
                }
            }
        }
        private void IncreaseShapeHeight()
        {
            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (element != null && element is PSShape && !((PSShape)element).p_g)
            {
                if (((PSShape)element).CanSize == Sizing.Height ||
                    ((PSShape)element).CanSize == Sizing.HeightAndWidth)
                {
                    ((PSShape)element).Height += 1;
                }
            }
        }
        private void DecreaseShapeHeight()
        {
            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (element != null && element is PSShape && !((PSShape)element).p_g)
            {
                if (((PSShape)element).CanSize == Sizing.Height ||
                    ((PSShape)element).CanSize == Sizing.HeightAndWidth)
                {
                    ((PSShape)element).Height -= 1;
                }
            }
        }
        /// <summary>
        /// Adds one degree to the rotation of a rotatable PSShape whose p_g is false, then wraps
        /// the result with % 360. For example, 359.5 becomes 360.5, which wraps to 0.5.
        /// </summary>
        private void RotateShapeClockwise()
        {
            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (element != null && element is PSShape && !((PSShape)element).p_g && ((PSShape)element).CanRotate)
            {
                float angle = ((PSShape)element).RotationAngle + 1;
                ((PSShape)element).RotationAngle = angle % 360;
            }
        }
        /// <summary>
        /// Subtracts one degree and wraps the result with % 360. The C# remainder keeps the sign of
        /// the dividend, so starting from 0 the stored angle is -1.
        /// </summary>
        private void RotateShapeCounterclockwise()
        {
            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (element != null && element is PSShape && !((PSShape)element).p_g && ((PSShape)element).CanRotate)
            {
                float angle = ((PSShape)element).RotationAngle - 1;
                ((PSShape)element).RotationAngle = angle % 360;
            }
        }
        /// <summary>
        /// Deletes the active shape from the current sheet. Sticky-note comments and
        /// data-validation notes are never deleted this way.
        /// </summary>
        internal void DeleteShape()
        {
            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (element != null && element is PSShape && !(spreadControl.ActiveWindowlessObject is StickyNoteCommentBase) && !(spreadControl.ActiveWindowlessObject is DataValidationNote))
            {
                SheetView sheet = GetSheetView();
                RemoveShapeFromSheet(sheet);
            }
        }
        /// <summary>
        /// Removes the active shape from the given sheet's drawing container and makes a
        /// neighbouring object active. The same type checks as DeleteShape are repeated here,
        /// because callers can reach this method directly.
        /// </summary>
        internal void RemoveShapeFromSheet(SheetView sheet)
        {
            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (element != null && element is PSShape && !(spreadControl.ActiveWindowlessObject is StickyNoteCommentBase) && !(spreadControl.ActiveWindowlessObject is DataValidationNote))
            {
                int index = sheet.DrawingContainer.ContainedObjects.IndexOf(element);
                if (index != -1)
                {
                    // The change is reported while the element's rectangle is still valid, before
                    // the shape is removed.
                    NotifyShapeVisualChange(element, sheet.DrawingContainer, element.Rectangle);
                    sheet.DrawingContainer.RemoveShape(element.Name);
                    if (sheet.DrawingContainer.ContainedObjects.Count != 0)
                    {
                        // The object before the removed one becomes active. For example, removing
                        // index 2 of 4 activates index 1 of the remaining 3. Removing index 0
                        // activates the last remaining object.
                        spreadControl.ActiveWindowlessObject = (index == 0) ? (ElementWindowless)sheet.DrawingContainer.ContainedObjects[sheet.DrawingContainer.ContainedObjects.Count - 1] : (ElementWindowless) sheet.DrawingContainer.ContainedObjects[index - 1];
                    }
                    else
                    {
                        spreadControl.ActiveWindowlessObject = null;
                    }
                    spreadControl.Invalidate();
                }
            }
        }

        /// <summary>
        /// Cuts the active shape to the clipboard. This needs ShowRowHeaders to be true and an
        /// active PSShape whose p_g is false, and the shape must not be a sticky-note comment or a
        /// data-validation note.
        /// </summary>
        private void CutShape()
        {
            ElementWindowless element = spreadControl.ActiveWindowlessObject;
            if (ShowRowHeaders && element != null && element is PSShape && !((PSShape)element).p_g && !(spreadControl.ActiveWindowlessObject is StickyNoteCommentBase) && !(spreadControl.ActiveWindowlessObject is DataValidationNote))
            {
                Sheets[ActiveSheetIndex].ClipboardCutShape();
            }
        }
        /// <summary>
        /// Copies the active windowless object. Unlike CutShape, it does not require a PSShape or
        /// check p_g; only the two note types are excluded.
        /// </summary>
        private void CopyShape()
        {
            if (ShowRowHeaders && spreadControl.ActiveWindowlessObject != null && !(spreadControl.ActiveWindowlessObject is StickyNoteCommentBase) && !(spreadControl.ActiveWindowlessObject is DataValidationNote))
            {
                Sheets[ActiveSheetIndex].ClipboardCopyShape();
            }
        }
        /// <summary>
        /// Pasting depends only on ShowRowHeaders being true.
        /// </summary>
        private void PasteShape()
        {
            if (ShowRowHeaders)
            {
                Sheets[ActiveSheetIndex].ClipboardPasteShape();
            }
        }

        /// <summary>
        /// Moves the active embedded control up one pixel. It must implement
        /// IEmbeddedControlSupport, child control design must be allowed, and its CanMove must
        /// permit vertical movement. The `is` test also rejects null, so the other move methods
        /// omit a separate null check.
        /// </summary>
        private void MoveChildControlUp()
        {
            Control control = spreadControl.ActiveChildControl;
            if (control != null && control is IEmbeddedControlSupport && spreadControl.AllowChildControlDesign)
            {
                if (((IEmbeddedControlSupport)control).CanMove == Moving.Vertical ||
                    ((IEmbeddedControlSupport)control).CanMove == Moving.HorizontalAndVertical)
                {
                    control.Top -= 1;
                }
            }
        }
        private void MoveChildControlDown()
        {
            Control control = spreadControl.ActiveChildControl;
            if (control is IEmbeddedControlSupport && spreadControl.AllowChildControlDesign)
            {
                if (((IEmbeddedControlSupport)control).CanMove == Moving.Vertical ||
                    ((IEmbeddedControlSupport)control).CanMove == Moving.HorizontalAndVertical)
                {
                    control.Top += 1;
                }
            }
        }
        private void MoveChildControlLeft()
        {
            Control control = spreadControl.ActiveChildControl;
            if (control is IEmbeddedControlSupport && spreadControl.AllowChildControlDesign)
            {
                if (((IEmbeddedControlSupport)control).CanMove == Moving.Horizontal ||
                    ((IEmbeddedControlSupport)control).CanMove == Moving.HorizontalAndVertical)
                {
                    control.Left -= 1;
                }
            }
        }
        private void MoveChildControlRight()
        {
            Control control = spreadControl.ActiveChildControl;
            if (control is IEmbeddedControlSupport && spreadControl.AllowChildControlDesign)
            {
                if (((IEmbeddedControlSupport)control).CanMove == Moving.Horizontal ||
                    ((IEmbeddedControlSupport)control).CanMove == Moving.HorizontalAndVertical)
                {
                    control.Left += 1;
                }
            }
        }
        /// <summary>
        /// Moves focus to the control that the sheet's control container reports as next. It
        /// records that control in p_p, then invalidates and updates the spread control so it
        /// repaints at once. When no next control is returned, nothing changes.
        /// </summary>
        private void FocusNextChildControl()
        {
            Control control = spreadControl.ActiveChildControl;
            if (control != null && control is IEmbeddedControlSupport)
            {
                SheetView sheet = GetSheetView();
                Control next = sheet.ControlContainer.GetNextChildControl(control);
                if (next != null)
                {
                    next.Focus();
                    spreadControl.p_p = next;
                    spreadControl.Invalidate();
                    spreadControl.Update();
                }
            }
        }
        /// <summary>
        /// Mirrors FocusNextChildControl, using the previous control instead.
        /// </summary>
        private void FocusPreviousChildControl()
        {
            Control control = spreadControl.ActiveChildControl;
            if (control != null && control is IEmbeddedControlSupport)
            {
                SheetView sheet = GetSheetView();
                Control previous = sheet.ControlContainer.GetPreviousChildControl(control);
                if (previous != null)
                {
                    previous.Focus();
                    spreadControl.p_p = previous;
                    spreadControl.Invalidate();
                    spreadControl.Update();
                }
            }
        }
        /// <summary>
        /// Passes the active child control to m_h of the active sheet's control container. It then
        /// repaints immediately and returns focus to the spread control. Both the active control
        /// and the active sheet must be non-null.
        /// </summary>
        private void ReleaseActiveChildControl()
        {
            if (spreadControl.ActiveChildControl != null && spreadControl.ActiveSheet != null)
            {
                spreadControl.ActiveSheet.ControlContainer.m_h(spreadControl.ActiveChildControl);
                spreadControl.Invalidate();
                spreadControl.Update();
                spreadControl.Focus();
            }
        }
        /// <summary>
        /// Widens the active embedded control by one pixel when design is allowed and its CanSize
        /// includes width.
        /// </summary>
        private void IncreaseChildControlWidth()
        {
            Control control = spreadControl.ActiveChildControl;
            if (control != null && control is IEmbeddedControlSupport && spreadControl.AllowChildControlDesign)
            {
                if (((IEmbeddedControlSupport)control).CanSize == Sizing.Width ||
                    ((IEmbeddedControlSupport)control).CanSize == Sizing.HeightAndWidth)
                {
                    control.Width += 1;
                }
            }
        }
        private void DecreaseChildControlWidth()
        {
            Control control = spreadControl.ActiveChildControl;
            if (control != null && control is IEmbeddedControlSupport && spreadControl.AllowChildControlDesign)
            {
                if (((IEmbeddedControlSupport)control).CanSize == Sizing.Width ||
                    ((IEmbeddedControlSupport)control).CanSize == Sizing.HeightAndWidth)
                {
                    // The width never drops below 1 pixel. A control that is 1 pixel wide stays at
                    // 1.
                    if (control.Width > 1)
                    {
                        control.Width -= 1;
                    }
                }
            }
        }
        private void IncreaseChildControlHeight()
        {
            Control control = spreadControl.ActiveChildControl;
            if (control != null && control is IEmbeddedControlSupport && spreadControl.AllowChildControlDesign)
            {
                if (((IEmbeddedControlSupport)control).CanSize == Sizing.Height ||
                    ((IEmbeddedControlSupport)control).CanSize == Sizing.HeightAndWidth)
                {
                    control.Height += 1;
                }
            }
        }
        /// <summary>
        /// Works like DecreaseChildControlWidth for height, also keeping at least 1 pixel.
        /// </summary>
        private void DecreaseChildControlHeight()
        {
            Control control = spreadControl.ActiveChildControl;
            if (control != null && control is IEmbeddedControlSupport && spreadControl.AllowChildControlDesign)
            {
                if (((IEmbeddedControlSupport)control).CanSize == Sizing.Height ||
                    ((IEmbeddedControlSupport)control).CanSize == Sizing.HeightAndWidth)
                {
                    if (control.Height > 1)
                    {
                        control.Height -= 1;
                    }
                }
            }
        }
        /// <summary>
        /// Removes the active embedded control from the current sheet's container by its Name, when
        /// child control design is allowed.
        /// </summary>
        internal void DeleteChildControl()
        {
            Control control = spreadControl.ActiveChildControl;
            if (control != null && control is IEmbeddedControlSupport && spreadControl.AllowChildControlDesign)
            {
                SheetView sheet = GetSheetView();
                sheet.ControlContainer.RemoveChild(control.Name);
            }
        }
        /// <summary>
        /// Runs range-group click processing without acting on it, then marks hitInfo as being on
        /// the group button. That happens when x minus anchorRow4 and y minus anchorColumn4 both
        /// fall in [0, size). For example, with a size of 12, x = 105 and anchorRow4 = 100 give an
        /// offset of 5, which is inside.
        /// </summary>
        private void HitTestGroupButton(int x, int y, HitTestInformation hitInfo)
        {
            ProcessRangeGroupClick(x, y, false, hitInfo);
            int size = GetGroupIndicatorSize();
            int offset = x - anchorRow4;
            if (offset >= 0 && offset < size)
            {
                offset = y - this.anchorColumn4;
                if (offset >= 0 && offset < size)
                {
                    hitInfo.rangeGroupInfo.InRangeGroupButton = true;
                }
            }
        }
        /// <summary>
        /// Finds shared row/column size in group between provided indices.
        /// </summary>
        /// <param name="layout">Layout to use.</param>
        /// <param name="isRows">True to check rows, false to check columns</param>
        /// <param name="indices">Array containing indices to check</param>
        /// <param name="counts">Array containing count of items in each group (defines what indexes from indices array belongs together)</param>
        /// <param name="length">Defines length of indices and counts array</param>
        /// <returns>Common size</returns>
        internal int ComputeCommonSize(global::SpreadWorksheetAdapter layout, bool isRows, int[] indices, int[] counts, int length)
        {
            GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager layoutManager = layout.SpreadLayout;
            // NextNonEmptyIndex(-1) below 0 means no row holds its own size, so every row has the
            // default height. The same test for columns returns the default width.
            if(isRows&&layoutManager.RowAxis.NextNonEmptyIndex(-1) < 0)
            {
                return ((GrapeCity.Spreadsheet.LayoutManager)layoutManager).DefaultRowHeight;
            }
            if(isRows == false && layoutManager.ColumnAxis.NextNonEmptyIndex(-1) < 0)
            {
                return ((GrapeCity.Spreadsheet.LayoutManager)layoutManager).DefaultColumnWidth;
            }

            // The first group sets the reference size. If it is negative it is returned as it is,
            // without checking the other groups.
            int resRow = ((GrapeCity.Spreadsheet.LayoutManager)layoutManager).GetCommonSize(isRows, indices[0], counts[0]);
            if(resRow >= 0)
            {
                for(int iCount = 1; iCount < length; iCount++)
                {
                    // Any group whose size differs gives -1. For example, groups of 20 and 20
                    // return 20, while groups of 20 and 25 return -1.
                    if(resRow != ((GrapeCity.Spreadsheet.LayoutManager)layoutManager).GetCommonSize(isRows, indices[iCount], counts[iCount]))
                    {
                        return -1;
                    }
                }
            }
            return resRow;

        }
        //
        // Summary:
        //     Executes the specified keystroke.
        //
        // Parameters:
        //   keystroke:
        //     The keystroke to be executed.
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void Execute(Keystroke keystroke)
        {
            // The key code and its modifiers are combined into one Keys value, the same form a
            // real key event carries.
            Keys code = keystroke.KeyCode | keystroke.Modifiers;
            // Keys claimed by the active shape go straight to ProcessKeyDown. Other keys are tried
            // as data keys first and reach ProcessKeyDown only when ProcessDataKey does not handle
            // them.
            if (IsKeyHandledByShape(code))
            {
                ProcessKeyDown(new KeyEventArgs(code));
                return;
            }
            if (ProcessDataKey(code))
            {
                return;
            }
            ProcessKeyDown(new KeyEventArgs(code));
        }

        #endregion

        #region	Internal Methods

        /// <summary>
        /// Setting a negative value stores it unchanged, but reading returns it clamped to 0. For
        /// example, storing -1 reads back as 0.
        /// </summary>
        private int cachedActiveRow
        {
            get { return Math.Max(cachedRowIndex, 0); }
            set { cachedRowIndex = value; }
        }
        private int cachedActiveColumn
        {
            get { return Math.Max(cachedColumnIndex, 0); }
            set { cachedColumnIndex = value; }
        }
        
        /// <summary>
        /// Gets the note indicator renderer of the active skin, or the default one.
        /// </summary>
        /// <returns>returns INoteIndicatorRenderer</returns>
        internal INoteIndicatorRenderer Enabled => Owner.ActiveSkin.sal ?? defaultNoteRenderer;
        #endregion Internal Methods

        #region Private & Internal Properties

        /// <summary>
        /// The value is not kept by this view. Each read and write goes to the workbook's
        /// FirstSheet.
        /// </summary>
        private int ScrollOffset { get => ((GrapeCity.Spreadsheet.Workbook)Owner.Workbook).FirstSheet; set => ((GrapeCity.Spreadsheet.Workbook)Owner.Workbook).FirstSheet = value; }

        /// <summary>
        /// Created on first access with the MultiRange selection policy. After that, the same
        /// instance is always returned.
        /// </summary>
        internal FarPoint.Win.Spread.Model.DefaultSheetSelectionModel SelectionModel
        {
            get
            {
                if (defaultSelectionModel == null)
                {
                    defaultSelectionModel = new Model.DefaultSheetSelectionModel();
                    this.defaultSelectionModel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;
                }
                return defaultSelectionModel;
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// DefaultValueAttribute lets the Windows Forms designer skip writing this property while
        /// it equals CellSpanSelectionPolicy.Default.
        /// </summary>
        [DefaultValue(CellSpanSelectionPolicy.Default)]
        public CellSpanSelectionPolicy CellSpanSelectionPolicy
        {
            get { return cellSpanPolicy; }
            set { cellSpanPolicy = value; }
        }
        #endregion Public Properties

        #region Internal Methods
        /// <summary>
        /// Gets the zero-size indicator of the owning control, or the shared one when there is no owning control.
        /// </summary>
        internal ResizeZeroIndicator ResizeZeroIndicator
        {
            get
            {
                if (spreadControl == null)
                {
                    return RalraNo.resizeZeroIndicator;
                }
                return spreadControl.ResizeZeroIndicator;
            }
        }

        #region Input maps

        /// <summary>
        /// The designer calls each ShouldSerialize method to decide whether its input map property
        /// is written out. Each method compares the Parent of one of this view's maps with a static
        /// map and returns true only when they differ.
        /// </summary>
        internal bool ShouldSerializeInputMapWhenFocusedNormal()
        {
            return !global::InputMapXml.InputMapsEqual(this.normalInputMap.Parent, SpreadView.NormalInputMap);
        }

        internal bool ShouldSerializeInputMapWhenAncestorOfFocusedNormal()
        {
            return !(global::InputMapXml.InputMapsEqual(this.AncestorOfFocusedNormalMap.Parent, SpreadView.ChildInputMap));
        }

        internal bool ShouldSerializeInputMapWhenFocusedReadOnly()
        {
            return !(global::InputMapXml.InputMapsEqual(this.readOnlyInputMap.Parent, SpreadView.defaultInputMap));
        }

        internal bool ShouldSerializeInputMapWhenAncestorOfFocusedReadOnly()
        {
            return !(global::InputMapXml.InputMapsEqual(this.AncestorOfFocusedReadOnlyMap.Parent, SpreadView.DefaultInputMap));
        }

        internal bool ShouldSerializeInputMapWhenFocusedRowMode()
        {
            return !(global::InputMapXml.InputMapsEqual(this.rowModeInputMap.Parent, SpreadView.EditInputMap));
        }

        internal bool ShouldSerializeInputMapWhenAncestorOfFocusedRowMode()
        {
            return !(global::InputMapXml.InputMapsEqual(this.AncestorOfFocusedRowModeMap.Parent, SpreadView.ColumnInputMap));
        }

        internal bool ShouldSerializeInputMapWhenFocusedSingleSelect()
        {
            return !(global::InputMapXml.InputMapsEqual(this.singleSelectInputMap.Parent, SpreadView.defaultInputMap2));
        }

        internal bool ShouldSerializeInputMapWhenAncestorOfFocusedSingleSelect()
        {
            return !(global::InputMapXml.InputMapsEqual(this.AncestorOfFocusedSingleSelectMap.Parent, SpreadView.ItemInputMap));
        }

        internal bool ShouldSerializeInputMapWhenFocusedMultiSelect()
        {
            return !(global::InputMapXml.InputMapsEqual(this.multiSelectInputMap.Parent, SpreadView.RowHeaderInputMap));
        }

        #endregion Input maps

        #endregion
    }
}
