/*
 * Implements keyboard-driven commands for the spreadsheet view: clearing selected cells, filling
 * date editors with the current time, opening list suggestions or the cell editor, and nudging,
 * resizing, rotating, cycling, deleting and clipboard handling of floating shapes and embedded
 * child controls. Most shape handlers read the shared spreadControl.ActiveWindowlessObject, and
 * most child-control handlers read spreadControl.ActiveChildControl; each one checks type, lock
 * and capability flags, then changes that object by a single step. Editor commands call
 * StartCellEditing first when no editor control exists, so later steps can reach activeEditor. Hit
 * testing, a common row or column size helper, keystroke execution and a few cached or forwarding
 * properties complete the partial class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Resets the values of every editable cell in each selected range of the active sheet,
        /// then refreshes volatile cells so formulas depending on them recalculate.
        /// </summary>
        private void ClearSelectionContents()
        {
            int num = this.Owner.ActiveSheet.SelectionCount;

            for (int i = 0; i < num; i++)
            {
                CellRange r = this.Owner.ActiveSheet.GetSelection(i);
                // A negative Row or Column marks a selection that spans the whole sheet in that
                // direction, so the start is clamped to 0.
                int r2 = (r.Row >= 0) ? r.Row : 0;
                int c = (r.Column >= 0) ? r.Column : 0;
                // A negative count means the range spans the full axis. For example, Row -1,
                // Column 2, RowCount -1 and ColumnCount 1 on a 100-row sheet clears rows 0 through
                // 99 of column 2.
                int rowCount = (r.RowCount >= 0) ? r.RowCount : this.Owner.ActiveSheet.RowCount;
                int columnCount = (r.ColumnCount >= 0) ? r.ColumnCount : this.Owner.ActiveSheet.ColumnCount;

                SheetView activeSheetViewInternal = this.Owner.ActiveSheet;

                // When array formulas in the range cannot be cleared, the whole method returns.
                // Later selections are left untouched and RefreshVolatileCells is not reached.
                if (!activeSheetViewInternal.Worksheet.ClearAllArrayFormulaInRange(r2, c, rowCount, columnCount, false, false))
                    return;

                for (int r3 = r2; r3 < r2 + rowCount; r3++)
                {
                    for (int c2 = c; c2 < c + columnCount; c2++)
                    {
                        // Row and column are converted from view to model order before the
                        // composite style is read. The alternating-row slot comes from the view
                        // row modulo AltRowCount.
                        StyleInfo currentStyleInfo = activeSheetViewInternal.StyleModel.GetCompositeInfo(activeSheetViewInternal.GetModelRowFromViewRow(r3), activeSheetViewInternal.GetModelColumnFromViewColumn(c2), r3 % activeSheetViewInternal.StyleModel.AltRowCount, null);

                        // A cell is skipped when it is locked on a protected sheet, or when its
                        // cell type reports Static or ReadOnly. Only the remaining cells have
                        // their values reset.
                        if (!(currentStyleInfo.Locked && activeSheetViewInternal.Protect) && !(currentStyleInfo.CellType is IStaticSupport && ((IStaticSupport)currentStyleInfo.CellType).Static) && !(currentStyleInfo.CellType is IReadOnlySupport && ((IReadOnlySupport)currentStyleInfo.CellType).ReadOnly))
                        {
                            activeSheetViewInternal.Cells[r3, c2].ResetValue();
                        }
                    }
                }
            }

            Owner.RefreshVolatileCells();
        }


        /// <summary>
        /// Writes DateTime.Now into the active editor. Cell editing is started first if no editor
        /// control exists yet.
        /// </summary>
        private void UpdateDateEditorValue()
        {
            if (this.editorControl == null)
            {
                this.StartCellEditing(null, false);
            }

            // Covers the DateTimeCellType editor, and respects only its own ReadOnly flag.
            if (this.activeEditor != null && this.activeEditor is DateTimeCellType && !((DateTimeCellType)this.activeEditor).ReadOnly)
            {
                this.activeEditor.SetEditorValue(DateTime.Now);
            }

            // Covers any editor that supports date-time formatting. The write is blocked if the
            // editor reports ReadOnly or Static through the matching interfaces.
            if (this.activeEditor != null && this.activeEditor is IDateTimeFormatSupport)
            {
                bool flag3 = false;

                if (this.activeEditor is IReadOnlySupport)
                {
                    flag3 = ((IReadOnlySupport)this.activeEditor).ReadOnly;
                }

                // When the editor implements both interfaces, either ReadOnly or Static
                // prevents the write.
                if (this.activeEditor is IStaticSupport)
                {
                    flag3 = flag3 || ((IStaticSupport)this.activeEditor).Static;
                }

                if (!flag3)
                {
                    this.activeEditor.SetEditorValue(DateTime.Now);
                }
            }
        }


        /// <summary>
        /// Chooses between the drop-down suggestion list of a list-type validation and the normal
        /// editor for the active cell. forward is passed through to ShowEditor.
        /// </summary>
        private void ShowSuggestionsOrEditor(bool forward)
        {
            IEditorHost editorHost;

            // While editing in a single-line editor host, the editor itself handles the command
            // and validation suggestions are not consulted.
            if (EditMode)
            {
                editorHost = this.editorControl as IEditorHost;

                if (editorHost != null && !editorHost.IsMultiline)
                {
                    this.ShowEditor(forward);
                    return;
                }
            }

            SheetView activeSheetViewInternal = this.GetSheetView();

            if (activeSheetViewInternal != null && activeSheetViewInternal.ValidationsInternal != null)
            {
                int activeRowIndex = activeSheetViewInternal.ActiveRowIndex;
                int activeColumnIndex = activeSheetViewInternal.ActiveColumnIndex;
                DataValidationManager validationsInternal = activeSheetViewInternal.ValidationsInternal;
                ValidateActionContext context = new ValidateActionContext() { sheetView = activeSheetViewInternal, column = activeColumnIndex, row = activeRowIndex };

                // Runs the validations defined for the active cell with a context naming the
                // sheet, row and column. The result carries the validation that applies, if any.
                GrapeCity.Spreadsheet.DataValidationExecutedResult dataValidationExecutedResult = ((GrapeCity.Spreadsheet.DataValidations)validationsInternal).Execute(activeRowIndex, activeColumnIndex, context);

                GrapeCity.Spreadsheet.BuiltInDataValidation builtInDataValidation = dataValidationExecutedResult.DataValidation as GrapeCity.Spreadsheet.BuiltInDataValidation;

                // Only a built-in validation of type List yields a suggestion list. Any other
                // result falls through to ShowEditor.
                if (builtInDataValidation != null && builtInDataValidation.Type == GrapeCity.Spreadsheet.DataValidationType.List)
                {
                    // An annotation text edit in progress is ended first, so it does not stay open
                    // under the suggestion list.
                    if (this.spreadControl.AnnotationHandler.IsEditing)
                    {
                        this.spreadControl.AnnotationHandler.EndTextEdit(this, false);
                    }

                    GrapeCity.Spreadsheet.DataValidationSuggestionList suggestionList = builtInDataValidation.GetSuggestionList(activeRowIndex, activeColumnIndex);

                    // The list is placed within the working area of the screen returned for
                    // RalraNo.
                    this.ShowSuggestionList(activeSheetViewInternal, Screen.GetWorkingArea(activeSheetViewInternal.RalraNo), suggestionList);

                    return;
                }
            }

            this.ShowEditor(forward);
        }
        

        /// <summary>
        /// Starts cell editing if needed, then either applies a style step to an editor host or
        /// opens the sub-editor of the active editor.
        /// </summary>
        private void ShowEditor(bool forward)
        {
            if (this.editorControl == null)
            {
                this.StartCellEditing(null, false);
            }

            if (this.editorControl != null)
            {
                IEditorHost editorHost = this.editorControl as IEditorHost;

                if (editorHost != null)
                {
                    // forward selects Sign2.Positive and backward selects Sign2.Negative. When an
                    // editor host is present, the sub-editor branch below is not reached.
                    editorHost.ApplyStyle(forward ? Sign2.Positive : Sign2.Negative);
                    return;
                }

                if (this.activeEditor != null)
                {
                    this.activeEditor.ShowSubEditor();
                }
            }
        }


        /// <summary>
        /// Moves the active shape up one unit. Nothing happens unless the shape is unlocked and
        /// allows vertical movement.
        /// </summary>
        private void MoveShapeUp()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape && !((PSShape)activeWindowlessObject).IsLockObject && (((PSShape)activeWindowlessObject).CanMove == Moving.Vertical || ((PSShape)activeWindowlessObject).CanMove == Moving.HorizontalAndVertical))
            {
                ((PSShape)activeWindowlessObject).Top -= 1;
            }
        }


        /// <summary>
        /// Moves the active shape down one unit, under the same lock and vertical-movement checks
        /// as MoveShapeUp.
        /// </summary>
        private void MoveShapeDown()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape && !((PSShape)activeWindowlessObject).IsLockObject && (((PSShape)activeWindowlessObject).CanMove == Moving.Vertical || ((PSShape)activeWindowlessObject).CanMove == Moving.HorizontalAndVertical))
            {
                ((PSShape)activeWindowlessObject).Top += 1;
            }
        }


        /// <summary>
        /// Moves the active shape left one unit. The shape must be unlocked and allow horizontal
        /// movement.
        /// </summary>
        private void MoveShapeLeft()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape && !((PSShape)activeWindowlessObject).IsLockObject && (((PSShape)activeWindowlessObject).CanMove == Moving.Horizontal || ((PSShape)activeWindowlessObject).CanMove == Moving.HorizontalAndVertical))
            {

                ((PSShape)activeWindowlessObject).Left -= 1;
            }
        }


        /// <summary>
        /// Moves the active shape right one unit, under the same checks as MoveShapeLeft.
        /// </summary>
        private void MoveShapeRight()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape && !((PSShape)activeWindowlessObject).IsLockObject && (((PSShape)activeWindowlessObject).CanMove == Moving.Horizontal || ((PSShape)activeWindowlessObject).CanMove == Moving.HorizontalAndVertical))
            {

                ((PSShape)activeWindowlessObject).Left += 1;
            }
        }


        /// <summary>
        /// Makes the next usable object in the drawing container active, wrapping past the end, and
        /// scrolls the active viewport to it when it is out of view.
        /// </summary>
        private void SelectNextShape()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape)
            {
                SheetView sheetView = this.GetSheetView();

                int count = sheetView.DrawingContainer.ContainedObjects.Count;

                // With zero or one contained objects there is nothing else to move to.
                if (count <= 1)
                {
                    return;
                }

                int num = sheetView.DrawingContainer.ContainedObjects.IndexOf(activeWindowlessObject);

                if (num != -1)
                {
                    ElementWindowless elementWindowless = null;
                    int num2 = num;

                    // Walks forward cyclically from the current index. Locked PSObjects and
                    // entries that are not ElementWindowless are skipped. Example: with count 3
                    // and the current index 2, indices 0, 1, then 2 are tried, so the current
                    // shape is chosen again if nothing else qualifies.
                    do
                    {
                        num2++;

                        if (num2 == count)
                        {
                            num2 = 0;
                        }

                        object obj = sheetView.DrawingContainer.ContainedObjects[num2];

                        if (obj is PSObject)
                        {
                            elementWindowless = (ElementWindowless)obj;
                            if (((PSObject)obj).IsLockObject)
                            {
                                elementWindowless = null;
                            }
                        }
                        else if (obj is ElementWindowless)
                        {
                            elementWindowless = (ElementWindowless)obj;
                        }
                    }
                    while (num2 != num && elementWindowless == null);

                    if (elementWindowless == null)
                    {
                        return;
                    }

                    this.spreadControl.ActiveWindowlessObject = elementWindowless;

                    int activeRowViewportIndex = this.GetActiveRowViewportIndex();
                    int activeColumnViewportIndex = this.GetActiveColumnViewportIndex();

                    // The visibility check uses the top, left, bottom and right cells of the
                    // viewports that hold the active cell.
                    if (!sheetView.DrawingContainer.IsShapeInView((PSShape)this.spreadControl.ActiveWindowlessObject, this.GetViewportTopRow(activeRowViewportIndex), this.GetViewportLeftColumn(activeColumnViewportIndex), this.GetViewportBottomRow(activeRowViewportIndex), this.GetViewportRightColumn(activeColumnViewportIndex)))
                    {
                        int value = 0;
                        int num3 = 0;
                        int value2 = 0;
                        int num4 = 0;

                        Rectangle rectangle = this.spreadControl.ActiveWindowlessObject.Rectangle;

                        // Finds the row and column that contain the top-left corner of the shape.
                        // Only the first out value of each call is used, to become the new top row
                        // and left column.
                        sheetView.DrawingContainer.GetRowPosition(rectangle.Top, ref value, ref num3, false);
                        sheetView.DrawingContainer.GetColumnPosition(rectangle.Left, ref value2, ref num4, false);

                        this.SetViewportLeftColumn(activeColumnViewportIndex, value2, false);
                        this.SetViewportTopRow(activeRowViewportIndex, value, false);
                    }

                    // Repaints so the selection frame moves to the newly active object.
                    this.spreadControl.Invalidate();

                }
            }
        }


        /// <summary>
        /// Mirror of SelectNextShape: walks backward cyclically, wrapping from index 0 to count -
        /// 1, and scrolls the viewport when the new object is out of view.
        /// </summary>
        private void SelectPreviousShape()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape)
            {
                SheetView sheetView = this.GetSheetView();

                int count = sheetView.DrawingContainer.ContainedObjects.Count;

                if (count <= 1)
                {
                    return;
                }

                int num = sheetView.DrawingContainer.ContainedObjects.IndexOf(activeWindowlessObject);

                if (num != -1)
                {
                    ElementWindowless elementWindowless = null;
                    int num2 = num;

                    do
                    {
                        // Example: with count 4 and the current index 0, the walk tries 3, 2, 1,
                        // then 0, where the current object itself can be selected again.
                        num2--;

                        if (num2 == -1)
                        {
                            num2 = count - 1;
                        }

                        object obj = sheetView.DrawingContainer.ContainedObjects[num2];

                        if (obj is PSObject)
                        {
                            elementWindowless = (ElementWindowless)obj;

                            if (((PSObject)obj).IsLockObject)
                            {
                                elementWindowless = null;
                            }
                        }
                        else if (obj is ElementWindowless)
                        {
                            elementWindowless = (ElementWindowless)obj;
                        }
                    }
                    while (num2 != num && elementWindowless == null);

                    if (elementWindowless == null)
                    {
                        return;
                    }

                    this.spreadControl.ActiveWindowlessObject = elementWindowless;

                    int activeRowViewportIndex = this.GetActiveRowViewportIndex();
                    int activeColumnViewportIndex = this.GetActiveColumnViewportIndex();

                    if (!sheetView.DrawingContainer.IsShapeInView((PSShape)this.spreadControl.ActiveWindowlessObject, this.GetViewportTopRow(activeRowViewportIndex), this.GetViewportLeftColumn(activeColumnViewportIndex), this.GetViewportBottomRow(activeRowViewportIndex), this.GetViewportRightColumn(activeColumnViewportIndex)))
                    {
                        int value = 0;
                        int num3 = 0;
                        int value2 = 0;
                        int num4 = 0;

                        Rectangle rectangle = this.spreadControl.ActiveWindowlessObject.Rectangle;

                        sheetView.DrawingContainer.GetRowPosition(rectangle.Top, ref value, ref num3, false);
                        sheetView.DrawingContainer.GetColumnPosition(rectangle.Left, ref value2, ref num4, false);

                        this.SetViewportLeftColumn(activeColumnViewportIndex, value2, false);
                        this.SetViewportTopRow(activeRowViewportIndex, value, false);
                    }

                    this.spreadControl.Invalidate();
                }
            }
        }


        /// <summary>
        /// Leaves shape selection. The spread control gets focus back and no windowless object
        /// stays active.
        /// </summary>
        private void ExitShapeSelection()
        {
            if (this.spreadControl != null)
            {
                ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
                // A cell note is hidden on exit unless its note style is StickyNote, which stays
                // visible.
                if (activeWindowlessObject is CellNote)
                {
                    CellNote cellNote = this.spreadControl.ActiveWindowlessObject as CellNote;
                    if (cellNote.Sheet != null)
                    {
                        // The note stores model row and column, so they are mapped to view indices
                        // before the note style is looked up.
                        NoteStyle noteStyle = cellNote.Sheet.GetNoteStyle(cellNote.Sheet.GetViewRowFromModelRow(cellNote.Row), cellNote.Sheet.GetViewColumnFromModelColumn(cellNote.Column));
                        if (noteStyle != NoteStyle.StickyNote)
                        {
                            this.spreadControl.ActiveWindowlessObject.Visible = false;
                        }
                    }
                }
                else if (activeWindowlessObject is SpreadCameraShape)
                {
                    SpreadCameraShape cameraShape = (SpreadCameraShape)activeWindowlessObject;
                    // A camera shape drops its cached painted image when deselected.
                    cameraShape.DisposeCachedPaintImage();
                }

                this.spreadControl.ActiveWindowlessObject = null;
                this.spreadControl.Invalidate();
                this.spreadControl.Focus();
            }
        }


        /// <summary>
        /// Widens the active shape by one unit if it is unlocked and allows width sizing.
        /// </summary>
        private void IncreaseShapeWidth()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape && !((PSShape)activeWindowlessObject).IsLockObject && (((PSShape)activeWindowlessObject).CanSize == Sizing.Width || ((PSShape)activeWindowlessObject).CanSize == Sizing.HeightAndWidth))
            {
                ((PSShape)activeWindowlessObject).Width += 1;
            }
        }


        /// <summary>
        /// Narrows the active shape by one unit if it is unlocked and allows width sizing. No
        /// minimum width is checked here.
        /// </summary>
        private void DecreaseShapeWidth()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape && !((PSShape)activeWindowlessObject).IsLockObject && (((PSShape)activeWindowlessObject).CanSize == Sizing.Width || ((PSShape)activeWindowlessObject).CanSize == Sizing.HeightAndWidth))
            {
                ((PSShape)activeWindowlessObject).Width -= 1;
            }
        }


        /// <summary>
        /// Increases the height of the active shape by one unit if it is unlocked and allows height
        /// sizing.
        /// </summary>
        private void IncreaseShapeHeight()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape && !((PSShape)activeWindowlessObject).IsLockObject && (((PSShape)activeWindowlessObject).CanSize == Sizing.Height || ((PSShape)activeWindowlessObject).CanSize == Sizing.HeightAndWidth))
            {
                ((PSShape)activeWindowlessObject).Height += 1;
            }
        }


        /// <summary>
        /// Decreases the height of the active shape by one unit if it is unlocked and allows height
        /// sizing.
        /// </summary>
        private void DecreaseShapeHeight()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape && !((PSShape)activeWindowlessObject).IsLockObject && (((PSShape)activeWindowlessObject).CanSize == Sizing.Height || ((PSShape)activeWindowlessObject).CanSize == Sizing.HeightAndWidth))
            {
                ((PSShape)activeWindowlessObject).Height -= 1;
            }
        }


        /// <summary>
        /// Rotates the active shape by one degree if it is unlocked and CanRotate is set.
        /// </summary>
        private void RotateShapeClockwise()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape && !((PSShape)activeWindowlessObject).IsLockObject && ((PSShape)activeWindowlessObject).CanRotate)
            {
                // The float remainder wraps 359 + 1 = 360 to 0.
                float num = ((PSShape)activeWindowlessObject).RotationAngle + 1f;

                ((PSShape)activeWindowlessObject).RotationAngle = (num % 360f);
            }
        }


        /// <summary>
        /// Rotates the active shape back by one degree if it is unlocked and CanRotate is set.
        /// </summary>
        private void RotateShapeCounterclockwise()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape && !((PSShape)activeWindowlessObject).IsLockObject && ((PSShape)activeWindowlessObject).CanRotate)
            {
                // The float remainder keeps the sign of the dividend, so 0 - 1 is stored as -1
                // rather than 359, and -359 - 1 wraps to 0.
                float num = ((PSShape)activeWindowlessObject).RotationAngle - 1f;

                ((PSShape)activeWindowlessObject).RotationAngle = (num % 360f);
            }
        }


        /// <summary>
        /// Deletes the active shape from the current sheet. Sticky-note comments and validation
        /// notes are excluded here and again in RemoveShape.
        /// </summary>
        internal void DeleteShape()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape && !(this.spreadControl.ActiveWindowlessObject is StickyNoteCommentBase) && !(this.spreadControl.ActiveWindowlessObject is DataValidationNote))
            {
                SheetView sheetView = this.GetSheetView();
                this.RemoveShape(sheetView);
            }
        }


        /// <summary>
        /// Removes the active shape from the given sheet, then activates the neighbouring object,
        /// or none if the container is empty.
        /// </summary>
        internal void RemoveShape(SheetView sheet)
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;
            // The guard is repeated because this internal method can be called directly with any
            // sheet.
            if (activeWindowlessObject != null && activeWindowlessObject is PSShape && !(this.spreadControl.ActiveWindowlessObject is StickyNoteCommentBase) && !(this.spreadControl.ActiveWindowlessObject is DataValidationNote))
            {
                int num = sheet.DrawingContainer.ContainedObjects.IndexOf(activeWindowlessObject);

                // A shape that is not in this sheet's container is left alone.
                if (num != -1)
                {
                    // The visual change is reported while the shape and its rectangle are still
                    // part of the container.
                    this.NotifyShapeVisualChange(activeWindowlessObject, sheet.DrawingContainer, activeWindowlessObject.Rectangle);
                    sheet.DrawingContainer.RemoveShape(activeWindowlessObject.Name);

                    if (sheet.DrawingContainer.ContainedObjects.Count != 0)
                    {
                        // Activates the previous object, or the last one when the first was
                        // removed. Example: removing index 0 of 3 leaves 2 objects and activates
                        // index 1; removing index 2 also activates index 1.
                        this.spreadControl.ActiveWindowlessObject = (ElementWindowless)((num == 0) ? sheet.DrawingContainer.ContainedObjects[sheet.DrawingContainer.ContainedObjects.Count - 1] : sheet.DrawingContainer.ContainedObjects[num - 1]);
                    }
                    else
                    {
                        this.spreadControl.ActiveWindowlessObject = null;
                    }

                    this.spreadControl.Invalidate();
                }
            }
        }


        /// <summary>
        /// Cuts the active shape to the clipboard through the active sheet. This requires
        /// AutoClipboardInternal and an unlocked PSShape that is not a sticky-note comment or
        /// validation note.
        /// </summary>
        private void CutShape()
        {
            ElementWindowless activeWindowlessObject = this.spreadControl.ActiveWindowlessObject;

            if (this.AutoClipboardInternal && activeWindowlessObject != null && activeWindowlessObject is PSShape && !((PSShape)activeWindowlessObject).IsLockObject && !(this.spreadControl.ActiveWindowlessObject is StickyNoteCommentBase) && !(this.spreadControl.ActiveWindowlessObject is DataValidationNote))
            {
                this.Sheets[this.ActiveSheetIndex].ClipboardCutShape();
            }
        }


        /// <summary>
        /// Copies the active windowless object. Unlike CutShape, it checks neither for PSShape nor
        /// for the lock flag, and excludes only sticky-note comments and validation notes.
        /// </summary>
        private void CopyShape()
        {
            if (this.AutoClipboardInternal && this.spreadControl.ActiveWindowlessObject != null && !(this.spreadControl.ActiveWindowlessObject is StickyNoteCommentBase) && !(this.spreadControl.ActiveWindowlessObject is DataValidationNote))
            {
                this.Sheets[this.ActiveSheetIndex].ClipboardCopyShape();
            }
        }


        /// <summary>
        /// Pastes a shape into the active sheet whenever automatic clipboard handling is on,
        /// whatever is currently selected.
        /// </summary>
        private void PasteShape()
        {
            if (this.AutoClipboardInternal)
            {
                this.Sheets[this.ActiveSheetIndex].ClipboardPasteShape();
            }
        }


        /// <summary>
        /// Moves the active child control up one pixel. This requires child-control design mode and
        /// vertical movement support.
        /// </summary>
        private void MoveChildControlUp()
        {
            Control activeChildControl = this.spreadControl.ActiveChildControl;
            if (activeChildControl != null && activeChildControl is IEmbeddedControlSupport && this.spreadControl.AllowChildControlDesign && (((IEmbeddedControlSupport)activeChildControl).CanMove == Moving.Vertical || ((IEmbeddedControlSupport)activeChildControl).CanMove == Moving.HorizontalAndVertical))
            {
                activeChildControl.Top -= 1;
            }
        }


        /// <summary>
        /// Moves the active child control down one pixel, under the same checks as
        /// MoveChildControlUp.
        /// </summary>
        private void MoveChildControlDown()
        {
            Control activeChildControl = this.spreadControl.ActiveChildControl;
            if (activeChildControl != null && activeChildControl is IEmbeddedControlSupport && this.spreadControl.AllowChildControlDesign && (((IEmbeddedControlSupport)activeChildControl).CanMove == Moving.Vertical || ((IEmbeddedControlSupport)activeChildControl).CanMove == Moving.HorizontalAndVertical))
            {
                activeChildControl.Top += 1;
            }
        }


        /// <summary>
        /// Moves the active child control left one pixel. This requires design mode and horizontal
        /// movement support.
        /// </summary>
        private void MoveChildControlLeft()
        {
            Control activeChildControl = this.spreadControl.ActiveChildControl;
            if (activeChildControl != null && activeChildControl is IEmbeddedControlSupport && this.spreadControl.AllowChildControlDesign && (((IEmbeddedControlSupport)activeChildControl).CanMove == Moving.Horizontal || ((IEmbeddedControlSupport)activeChildControl).CanMove == Moving.HorizontalAndVertical))
            {
                activeChildControl.Left -= 1;
            }
        }


        /// <summary>
        /// Moves the active child control right one pixel, under the same checks as
        /// MoveChildControlLeft.
        /// </summary>
        private void MoveChildControlRight()
        {
            Control activeChildControl = this.spreadControl.ActiveChildControl;
            if (activeChildControl != null && activeChildControl is IEmbeddedControlSupport && this.spreadControl.AllowChildControlDesign && (((IEmbeddedControlSupport)activeChildControl).CanMove == Moving.Horizontal || ((IEmbeddedControlSupport)activeChildControl).CanMove == Moving.HorizontalAndVertical))
            {
                activeChildControl.Left += 1;
            }
        }


        /// <summary>
        /// Moves focus to the child control the container orders after the active one, and makes it
        /// the control host.
        /// </summary>
        private void FocusNextChildControl()
        {
            Control activeChildControl = this.spreadControl.ActiveChildControl;
            if (activeChildControl != null && activeChildControl is IEmbeddedControlSupport)
            {
                SheetView sheetView = this.GetSheetView();
                Control nextChildControl = sheetView.ControlContainer.GetNextChildControl(activeChildControl);
                if (nextChildControl != null)
                {
                    nextChildControl.Focus();
                    this.spreadControl.ChildControlHost = nextChildControl;
                    this.spreadControl.Invalidate();
                    // Update after Invalidate forces the repaint to happen now rather than at the
                    // next idle paint.
                    this.spreadControl.Update();
                }
            }
        }


        /// <summary>
        /// Moves focus to the child control the container orders before the active one. It follows
        /// the same host, invalidate and update steps as FocusNextChildControl.
        /// </summary>
        private void FocusPreviousChildControl()
        {
            Control activeChildControl = this.spreadControl.ActiveChildControl;
            if (activeChildControl != null && activeChildControl is IEmbeddedControlSupport)
            {
                SheetView sheetView = this.GetSheetView();
                Control previousChildControl = sheetView.ControlContainer.GetPreviousChildControl(activeChildControl);
                if (previousChildControl != null)
                {
                    previousChildControl.Focus();
                    this.spreadControl.ChildControlHost = previousChildControl;
                    this.spreadControl.Invalidate();
                    this.spreadControl.Update();
                }
            }
        }


        /// <summary>
        /// Deactivates the active child control without removing it from the container, then
        /// returns focus to the spread control.
        /// </summary>
        private void RemoveActiveChildControl()
        {
            if (this.spreadControl.ActiveChildControl != null && this.spreadControl.ActiveSheet != null)
            {
                this.spreadControl.ActiveSheet.ControlContainer.DeactivateChildControl(this.spreadControl.ActiveChildControl);
                this.spreadControl.Invalidate();
                this.spreadControl.Update();
                this.spreadControl.Focus();
            }
        }


        /// <summary>
        /// Widens the active child control by one pixel in design mode when width sizing is
        /// allowed.
        /// </summary>
        private void IncreaseChildControlWidth()
        {
            Control activeChildControl = this.spreadControl.ActiveChildControl;
            if (activeChildControl != null && activeChildControl is IEmbeddedControlSupport && this.spreadControl.AllowChildControlDesign && (((IEmbeddedControlSupport)activeChildControl).CanSize == Sizing.Width || ((IEmbeddedControlSupport)activeChildControl).CanSize == Sizing.HeightAndWidth))
            {
                activeChildControl.Width++;
            }
        }


        /// <summary>
        /// The Width &gt; 1 condition keeps the width at least 1. A control 1 pixel wide is left
        /// unchanged.
        /// </summary>
        private void DecreaseChildControlWidth()
        {
            Control activeChildControl = this.spreadControl.ActiveChildControl;
            if (activeChildControl != null && activeChildControl is IEmbeddedControlSupport && this.spreadControl.AllowChildControlDesign && (((IEmbeddedControlSupport)activeChildControl).CanSize == Sizing.Width || ((IEmbeddedControlSupport)activeChildControl).CanSize == Sizing.HeightAndWidth) && activeChildControl.Width > 1)
            {
                activeChildControl.Width--;
            }
        }


        /// <summary>
        /// Increases the height of the active child control by one pixel in design mode when height
        /// sizing is allowed.
        /// </summary>
        private void IncreaseChildControlHeight()
        {
            Control activeChildControl = this.spreadControl.ActiveChildControl;
            if (activeChildControl != null && activeChildControl is IEmbeddedControlSupport && this.spreadControl.AllowChildControlDesign && (((IEmbeddedControlSupport)activeChildControl).CanSize == Sizing.Height || ((IEmbeddedControlSupport)activeChildControl).CanSize == Sizing.HeightAndWidth))
            {
                activeChildControl.Height++;
            }
        }


        /// <summary>
        /// The Height &gt; 1 condition keeps the height at least 1, as in
        /// DecreaseChildControlWidth.
        /// </summary>
        private void DecreaseChildControlHeight()
        {
            Control activeChildControl = this.spreadControl.ActiveChildControl;
            if (activeChildControl != null && activeChildControl is IEmbeddedControlSupport && this.spreadControl.AllowChildControlDesign && (((IEmbeddedControlSupport)activeChildControl).CanSize == Sizing.Height || ((IEmbeddedControlSupport)activeChildControl).CanSize == Sizing.HeightAndWidth) && activeChildControl.Height > 1)
            {
                activeChildControl.Height--;
            }
        }


        /// <summary>
        /// Removes the active child control from the sheet's container by name. This is allowed
        /// only in child-control design mode.
        /// </summary>
        internal void DeleteChildControl()
        {
            Control activeChildControl = this.spreadControl.ActiveChildControl;
            if (activeChildControl != null && activeChildControl is IEmbeddedControlSupport && this.spreadControl.AllowChildControlDesign)
            {
                SheetView sheetView = this.GetSheetView();
                sheetView.ControlContainer.RemoveChild(activeChildControl.Name);
            }
        }


        /// <summary>
        /// Fills range-group hit information, then marks the group button as hit when the point
        /// lies in the square at the cached left and bottom edges.
        /// </summary>
        private void SetGroupButtonHitTest(int x, int y, HitTestInformation hitTestInfo)
        {
            this.HandleRangeGroupHit(x, y, false, hitTestInfo);

            int groupIndicatorSize = this.GetGroupLevelWidth();

            // Example: with cachedLeft 10, cachedBottom 50 and a group level width of 16, x must
            // lie in 10 to 25 and y in 50 to 65. The flag is only set to true here, never cleared.
            int num = x - this.cachedLeft;

            if (num >= 0 && num < groupIndicatorSize)
            {
                num = y - this.cachedBottom;

                if (num >= 0 && num < groupIndicatorSize)
                {
                    hitTestInfo.RangeGroupHitInfo.InRangeGroupButton = true;
                }
            }
        }


        /// <summary>
        /// Returns the size shared by all count rows or columns, or -1 when they differ. rows and
        /// viewportStarts need at least count entries and at least one.
        /// </summary>
        internal int GetCommonRowOrColumnSize(SpreadWorksheet2 worksheet, bool isRow, int[] rows, int[] viewportStarts, int count)
        {
            GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager spreadWinLayoutManager = worksheet.Layout;

            // A row axis with no non-empty entry is all default, so the default row height is
            // returned without comparing.
            if (isRow && spreadWinLayoutManager.RowAxis.NextNonEmptyIndex(-1) < 0)
            {
                return spreadWinLayoutManager.DefaultRowHeight;
            }

            // Columns are compared only when the column axis has a non-empty entry; otherwise the
            // default column width is returned at the end.
            if (isRow || spreadWinLayoutManager.ColumnAxis.NextNonEmptyIndex(-1) >= 0)
            {
                int commonSize = spreadWinLayoutManager.GetCommonSize(isRow, rows[0], viewportStarts[0]);

                // A negative first size is returned as is, without checking the others. Example:
                // sizes 20, 20, 25 return -1, and sizes 20, 20, 20 return 20.
                if (commonSize >= 0)
                {
                    for (int i = 1; i < count; i++)
                    {
                        if (commonSize != spreadWinLayoutManager.GetCommonSize(isRow, rows[i], viewportStarts[i]))
                        {
                            return -1;
                        }
                    }
                }

                return commonSize;
            }

            return spreadWinLayoutManager.DefaultColumnWidth;
        }


        /// <summary>
        /// Runs a keystroke as if it were pressed. The key code and modifiers are combined into one
        /// Keys value before it is dispatched.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Execute(Keystroke keystroke)
        {
            Keys keyData = keystroke.KeyCode | keystroke.Modifiers;

            // A shortcut match skips the preview step through short-circuiting. Otherwise the key
            // is handled only when ProcessPreviewKey returns false.
            if (this.IsKeyHandledByShortcut(keyData) || !this.ProcessPreviewKey(keyData))
            {
                this.HandleKeyDown(new KeyEventArgs(keyData));
            }
        }


        /// <summary>
        /// The stored value may be negative, but reads clamp it to 0. Storing -1 therefore reads
        /// back as 0.
        /// </summary>
        private int cachedActiveRow
        {
            get
            {
                return System.Math.Max(this.activeRowCache, 0);
            }
            set
            {
                this.activeRowCache = value;
            }
        }

        /// <summary>
        /// Column counterpart of cachedActiveRow, with the same clamp to 0 on read.
        /// </summary>
        private int cachedActiveColumn
        {
            get
            {
                return Math.Max(this.activeColumnCache, 0);
            }
            set
            {
                this.activeColumnCache = value;
            }
        }


        /// <summary>
        /// Uses the indicator renderer of the active skin, falling back to defaultNoteRenderer when
        /// the skin supplies none.
        /// </summary>
        internal INoteIndicatorRenderer NoteIndicatorRenderer
        {
            get
            {
                return this.Owner.ActiveSkin.NoteIndicatorRenderer ?? this.defaultNoteRenderer;
            }
        }

        /// <summary>
        /// Holds no state of its own: reads and writes go straight to FirstSheet of the owner's
        /// workbook.
        /// </summary>
        private int leftTab
        {
            get
            {
                return this.Owner.Workbook.FirstSheet;
            }
            set
            {
                this.Owner.Workbook.FirstSheet = value;
            }
        }


        /// <summary>
        /// Creates the selection model lazily on first access with the MultiRange policy. Later
        /// reads return the same instance without reapplying the policy.
        /// </summary>
        internal FarPoint.Win.Spread.Model.DefaultSheetSelectionModel ModelessFormSelections
        {
            get
            {
                if (this.DefaultSelectionModel == null)
                {
                    this.DefaultSelectionModel = new FarPoint.Win.Spread.Model.DefaultSheetSelectionModel();
                    this.DefaultSelectionModel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;
                }
                return this.DefaultSelectionModel;
            }
        }

        /// <summary>
        /// The DefaultValue attribute lets the designer treat Default as unchanged and skip
        /// persisting it.
        /// </summary>
        [DefaultValue(CellSpanSelectionPolicy.Default)]
        public CellSpanSelectionPolicy CellSpanSelectionPolicy
        {
            get
            {
                return this.cellSpanPolicy;
            }
            set
            {
                this.cellSpanPolicy = value;
            }
        }

        /// <summary>
        /// With no spread control attached, RalraNo.DefaultResizeZeroMode is returned.
        /// </summary>
        internal ResizeZeroIndicator ResizeZeroIndicator
        {
            get
            {
                return this.spreadControl == null ? RalraNo.DefaultResizeZeroMode : this.spreadControl.ResizeZeroIndicator;
            }
        }

        /// <summary>
        /// Each ShouldSerialize method compares the Parent of a map, not the map itself, with its
        /// reference map. Here NormalInputMap.Parent is compared with DefaultInputMap, and
        /// serialization is needed only when they differ.
        /// </summary>
        internal bool ShouldSerializeInputMapWhenFocusedNormal()
        {
            return !InputMapPersistence.AreInputMapsEqual(this.NormalInputMap.Parent, DefaultInputMap);
        }

        /// <summary>
        /// Compares the parent of NormalAncestorInputMap with DefaultKeyMap.
        /// </summary>
        internal bool ShouldSerializeInputMapWhenAncestorOfFocusedNormal()
        {
            return !InputMapPersistence.AreInputMapsEqual(this.NormalAncestorInputMap.Parent, DefaultKeyMap);
        }

        /// <summary>
        /// Compares the parent of ReadOnlyInputMap with DefaultTabInputMap.
        /// </summary>
        internal bool ShouldSerializeInputMapWhenFocusedReadOnly()
        {
            return !InputMapPersistence.AreInputMapsEqual(this.ReadOnlyInputMap.Parent, DefaultTabInputMap);
        }

        /// <summary>
        /// Compares the parent of ReadOnlyAncestorInputMap with cellRangeInputMap.
        /// </summary>
        internal bool ShouldSerializeInputMapWhenAncestorOfFocusedReadOnly()
        {
            return !InputMapPersistence.AreInputMapsEqual(this.ReadOnlyAncestorInputMap.Parent, cellRangeInputMap);
        }
    }
}
