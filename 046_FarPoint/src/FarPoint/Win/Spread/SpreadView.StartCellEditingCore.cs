/*
 * Starts in-cell editing on the active cell of the current sheet. A chain of guards runs first and
 * returns early when one fails: focus and sheet state, operation mode, pane geometry, protection,
 * cell type, and a cancel from BeginEdit. The cell rectangle is then taken from the pane segments
 * or from a span, and clipped to the viewport. The editor is chosen from the cell style and built
 * over an overlay control, then seeded with the cell value or formula text. Events are hooked, the
 * triggering key, key press, mouse event or window message is forwarded to the editor, and the
 * formula editor text is synced. The outer finally block clears dragFillSuppressed, recomputes
 * EditingSheetViewIndex, restores any backed-up fonts and clears a pending copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using Color = System.Drawing.Color;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// eventArgs is the input that triggered editing: a key, key press, mouse or
        /// QueryValueEventArgs, or null. When message has a non-zero HWnd, it is posted again to
        /// the new editor. initialValue replaces the cell content for the universal cell type.
        /// suppressFocus leaves focus where it is. preserveState is handed to IEditorHost editors
        /// as IsLocked.
        /// </summary>
        internal void StartCellEditingCore(EventArgs eventArgs, bool editFormula, ref Message message, object initialValue = null, bool suppressFocus = false, bool preserveState = false)
        {
            // Read before the try block so the finally block can use it to compute
            // EditingSheetViewIndex, even after an early return.
            SheetView sheet = GetSheetView();
            // Declared outside the try block so the finally block can restore fonts that were
            // backed up partway through, if the method leaves before the inner restore runs.
            bool fontsScaled = false;
            Appearance appearance = new Appearance();

            try
            {
                // No editor is started while a modeless form is showing.
                if (IsModelessFormShowing)
                    return;

                // Editing is refused while editing is suspended, while focus is locked, while a
                // windowless object is active, or while another view of the root workbook holds
                // focus.
                if (spreadControl.suspendEditing || focusLocked || spreadControl != null && spreadControl.ActiveWindowlessObject != null || spreadControl.GetRootWorkbook().ContainsFocusedView())
                    return;

                // An empty sheet, or one without visible rows and columns, has no active cell that
                // can be edited.
                if ((sheet == null) || (sheet.RowCount == 0) || (!sheet.IsRowVisibleAvailable) || (!sheet.IsColumnVisibleAvailable))
                    return;

                // Also refused while the filter bar is suppressed, while selected drawing objects
                // exist under the enhanced shape engine, or when IsRowMode() returns false.
                if (isFilterBarSuppressed || spreadControl == null || (spreadControl.Features.EnhancedShapeEngine && Sheets.Count > 0 && ((Worksheet)sheet.Worksheet).Drawing.ContainsSelectedDrawingObjects) || !IsRowMode())
                {
                    return;
                }

                // These are view indexes of the active cell. The geometry code below works in view
                // coordinates and converts to model indexes only when it reads data.
                var columnView = sheet.ActiveColumnIndex;
                var rowView = sheet.ActiveRowIndex;

                // The active cell must be selectable as a one-cell range, or no edit starts.
                if (!CanSelectRange(sheet, rowView, columnView, rowView, columnView))
                {
                    return;
                }

                // dragFillSuppressed stays true for the whole call, and only the outer finally
                // block resets it.
                dragFillSuppressed = true;
                BeginDragFill(true, true);
                EndCellEdit();
                UpdateSplitBoxes(true);

                // Pending touch-strip state is cleared and any open tool-strip drop-down is
                // closed, so no touch UI stays open over the new editor.
                if (spreadControl.touchStripPending)
                {
                    spreadControl.touchStripPending = false;
                }

                if (spreadControl.toolStripDropDown != null)
                {
                    spreadControl.toolStripDropDown.Close();
                }

                if (ShouldFireTouchStripOpening)
                {
                    ShouldFireTouchStripOpening = false;
                }

                // Key presses skip this block. A QueryValueEventArgs only supplies a default
                // initialValue. A single click, or input that is not a mouse event, on the cell
                // already being edited refocuses the existing editor instead of building a new
                // one.
                if (!(eventArgs is KeyPressEventArgs))
                {
                    QueryValueEventArgs queryArgs = eventArgs as QueryValueEventArgs;
                    MouseEventArgs mouseArgs = eventArgs as MouseEventArgs;

                    if (queryArgs != null)
                    {
                        if (initialValue == null)
                        {
                            // A null Result leaves initialValue null through the null-conditional
                            // call.
                            initialValue = queryArgs.Result?.ToString();
                        }
                    }
                    else if ((mouseArgs == null || mouseArgs.Clicks == 1) && EditMode && editRow == rowView && editColumn == columnView)
                    {
                        // When the formula editor holds focus, nothing is changed and focus stays
                        // in the formula bar.
                        if (formulaEditor == null || !((Control)formulaEditor).ContainsFocus)
                        {
                            if (!editorControl.ContainsFocus && editorControl.CanFocus)
                            {
                                editorControl.Focus();
                                return;
                            }

                            // PostMessage is asynchronous, so the owner handles the message after
                            // this call returns.
                            if (!Owner.CanFocus)
                            {
                                PostMessage(Owner.Handle, 7u, 0, 0);
                            }
                        }

                        // Every path through this branch keeps the current edit and creates no new
                        // editor.
                        return;
                    }
                }

                // mergedPane is true when any row or column view index is set in the sheet models.
                // When it is true, the span-based rectangle logic below is skipped.
                bool mergedPane = sheet.Models.IsAnyColumnViewIndexSet() || sheet.Models.IsAnyRowViewIndexSet();
                // Guards against re-entry. spreadControl.Focus() below can raise focus events that
                // call this method again, and the flag makes such a nested call return at once.
                if (isFocusingSpread)
                {
                    return;
                }

                if ((!suppressFocus) && (!this.spreadControl.Focused))
                {
                    isFocusingSpread = true;
                    this.spreadControl.Focus();
                    isFocusingSpread = false;

                    // If focusing failed and edit mode is permanent, no editor is started.
                    if ((!this.spreadControl.ContainsFocus) && EditModePermanentInternal)
                        return;
                }

                bool rightToLeft = IsRightToLeftLayout();

                GridLine horizontalLine = sheet.HorizontalGridLine;
                GridLine verticalLine = sheet.VerticalGridLine;

                int verticalSize = 0;
                int horizontalSize = 0;
                int leadingSize = 0;
                int trailingSize = 0;

                // Grid-line widths for the sheet's vertical and horizontal lines. The vertical and
                // horizontal lines are passed again later to GetCellRectangle2.
                GetGridLineSizes(sheet, verticalLine, horizontalLine, out leadingSize, out horizontalSize, out verticalSize, out trailingSize);
                int borderX = 0;
                int borderY = 0;
                int borderExtent = 0;
                ComputeBorderSizes(horizontalSize, verticalSize, trailingSize, out borderX, out borderY, out borderExtent);

                OperationMode operationMode = this.OperationMode;
                int rowPane = GetActiveRowPaneIndex();
                int columnPane = GetActiveColumnPaneIndex();
                int viewportX = GetViewportX(columnPane);
                int viewportY = GetViewportY(rowPane);
                int viewportWidth = GetViewportWidth(columnPane, true);
                int viewportHeight = GetViewportHeight(rowPane, true);

                // The active row pane may have zero height, be the trailing pane (index equal to
                // the pane count), and have its trailing row not stuck to the edge. In that case
                // the previous pane is used if it holds the active row. Example: with index 2,
                // count 2 and height 0, pane 1 is tried. Columns are handled the same way below.
                if (viewportHeight == 0 && rowPane == GetActiveSheetRowPaneCount() && !sheet.IsTrailingRowStickToEdge() && GetRowPaneSegment(rowPane - 1, rowView) != null)
                {
                    rowPane--;
                    viewportY = GetViewportY(rowPane);
                    viewportHeight = GetViewportHeight(rowPane, true);
                }

                if (viewportWidth == 0 && columnPane == GetActiveSheetColumnPaneCount() && !sheet.IsTrailingColumnStickToEdge() && GetColumnPaneSegment(columnPane - 1, columnView) != null)
                {
                    columnPane--;
                    viewportX = GetViewportX(columnPane);
                    viewportWidth = GetViewportWidth(columnPane, true);
                }

                // Outside design mode, these operation modes allow only reading or selecting, so
                // no editor is created. This check comes after the spread has already been
                // focused.
                if (!sheet.DesignMode && (operationMode == OperationMode.ReadOnly || operationMode == OperationMode.SingleSelect || operationMode == OperationMode.MultiSelect || operationMode == OperationMode.ExtendedSelect))
                {
                    return;
                }

                // The active cell is scrolled into view before its segments are read, so the
                // rectangle computed below reflects the scrolled position.
                if (HasVerticalChildRelations() || sheet.DataModel.IsEditable(rowView, columnView))
                {
                    ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                }

                // Each segment is null when the active row or column is not in the given pane. The
                // whole editor block is skipped unless a span exists or both segments do.
                BandRange rowSegment = GetRowPaneSegment(rowPane, rowView);

                ColumnSegment columnSegment = GetColumnPaneSegment(columnPane, columnView);

                CellSpanInfo ownerSpan = GetSpanSegment(rowPane, columnPane, rowView, columnView);

                StyleFormat style = StyleFormat.Empty;

                // These stay -1 unless a span or the segments set them.
                int modelRow = -1;
                int modelColumn = -1;

                if (ownerSpan != null || (rowSegment != null && columnSegment != null))
                {
                    // A running cell edit is stopped first. If StopCellEditing returns false, the
                    // new edit is abandoned. The same applies to a filter-bar edit below.
                    if (editorControl != null && !StopCellEditing())
                    {
                        return;
                    }

                    if (activeEditorControl != null && !StopFilterBarEditing())
                    {
                        return;
                    }

                    int cellX = 0;
                    int cellY = 0;
                    int cellWidth = 0;
                    int cellHeight = 0;
                    bool spanHandled = false;

                    // Span rectangles are used only when no view index is set and the span has
                    // Mode 0, or when overflow editing is allowed.
                    if (!mergedPane && ownerSpan != null && (ownerSpan.Mode == 0 || AllowEditOverflow))
                    {
                        // Mode 0: the rectangle covers the span from its Level/Depth origin, and
                        // the leading edge is clipped to the pane start and the viewport top.
                        // Example, left to right: pane start 100, span ViewColumn 60 and
                        // ViewColumnCount 200 give cellX 100 and cellWidth 200-(100-60)=160.
                        if (ownerSpan.Mode == 0)
                        {
                            modelRow = ownerSpan.Level;
                            modelColumn = ownerSpan.Depth;
                            ColumnSegmentList panes = GetColumnPane(columnPane, true);

                            if (IsLeftToRight())
                            {
                                cellX = Math.Max(panes[0].Start, ownerSpan.ViewColumn);
                            }
                            else
                            {
                                // Right to left, the smaller of the two positions is taken
                                // instead.
                                cellX = Math.Min(panes[0].Start, ownerSpan.ViewColumn);
                            }

                            int yVp = GetViewportY(rowPane);
                            cellY = Math.Max(ownerSpan.ViewRow, yVp);
                            cellWidth = ownerSpan.ViewColumnCount - (cellX - ownerSpan.ViewColumn);
                            cellHeight = ownerSpan.ViewRowCount;

                            span = ownerSpan;
                            spanHandled = true;
                        }
                        else if (ownerSpan.Mode == 2)
                        {
                            if (ownerSpan.Anchor != -1)
                            {
                                modelColumn = columnSegment.Index;

                                if (modelColumn >= ownerSpan.Anchor && modelColumn < ownerSpan.Reach)
                                {
                                    modelRow = ownerSpan.Level;

                                    cellX = columnSegment.Start;
                                    cellY = ownerSpan.ViewRow;
                                    cellHeight = ownerSpan.ViewRowCount;
                                    int lastColumn = ownerSpan.Reach;

                                    // If Reach equals the span's LastRow, the width runs to the
                                    // span's own right edge. Otherwise it runs to the end of the
                                    // segment for column Reach. Example: cellX 300, last segment
                                    // start 400 and width 80 give a width of 180.
                                    if (lastColumn == ownerSpan.LastRow)
                                    {
                                        cellWidth = ownerSpan.ViewColumnCount - (cellX - ownerSpan.ViewColumn);
                                    }
                                    else
                                    {
                                        ColumnSegment lastSegment = GetColumnPaneSegment(columnPane, lastColumn);

                                        cellWidth = lastSegment.Start + lastSegment.Width - cellX;
                                    }

                                    // Both span and ownerSpan are replaced, so the rebuild after
                                    // clipping reads this narrowed span. The column count is
                                    // lastColumn-modelColumn+1, so columns 3 through 5 give 3.
                                    span = ownerSpan = new CellSpanInfo(modelRow, modelColumn, ownerSpan.ColumnCount, lastColumn - modelColumn + 1, cellX, cellY, cellWidth, cellHeight, modelRow, modelColumn, 2, ownerSpan.Kind, ownerSpan.Option, ownerSpan.Priority, ownerSpan.Weight, modelColumn, lastColumn);
                                    spanHandled = true;
                                }
                            }
                            else if (ownerSpan.Level == rowSegment.Origin && ownerSpan.Depth == columnSegment.Index)
                            {
                                modelRow = rowSegment.Origin;
                                modelColumn = columnSegment.Index;
                                cellX = columnSegment.Start;
                                cellY = rowSegment.Start;
                                cellWidth = columnSegment.Width;
                                cellHeight = rowSegment.Count;

                                span = new CellSpanInfo(modelRow, modelColumn, 1, 1, cellX, cellY, cellWidth, cellHeight, ownerSpan.Level, ownerSpan.Depth, 2, -1, -1, -1, -1, -1, -1);
                                spanHandled = true;
                            }
                        }
                    }

                    // The plain single-cell case uses the segments. span is set to null so that no
                    // span from a previous edit carries over.
                    if (!spanHandled)
                    {
                        modelRow = rowSegment.Origin;
                        modelColumn = columnSegment.Index;
                        cellX = columnSegment.Start;
                        cellY = rowSegment.Start;
                        cellWidth = columnSegment.Width;
                        cellHeight = rowSegment.Count;

                        span = null;
                    }

                    // A FrozenLineThickness above 1 adds thickness-1. Example: 3 gives 2, and the
                    // bound then shrinks by 2+1=3 pixels. A thickness of 1 or less changes
                    // nothing.
                    int frozenLineThickness = sheet.Worksheet.Options.FrozenLineThickness > 1 ? sheet.Worksheet.Options.FrozenLineThickness - 1 : 0;

                    int leftBound = viewportX;
                    int rightBound = viewportX + viewportWidth;

                    // Only pane -1 is trimmed for the frozen line. Right to left trims the left
                    // bound, and left to right trims the right bound.
                    if (columnPane == -1 && frozenLineThickness > 0)
                    {
                        if (IsRightToLeftLayout())
                        {
                            leftBound += frozenLineThickness + 1;
                        }
                        else
                        {
                            rightBound -= frozenLineThickness + 1;
                        }
                    }

                    // Left to right, the width is cut to the right bound and never goes below 0.
                    // Example: cellX 500, width 120, rightBound 580 give 80. Right to left, the
                    // left edge moves to leftBound and the right edge stays. Example: cellX 40,
                    // width 100, leftBound 60 give cellX 60 and width 80.
                    if (IsLeftToRight())
                    {
                        cellWidth = Math.Max(0, Math.Min(cellWidth, rightBound - cellX));
                    }
                    else
                    {
                        int cellRight = cellX + cellWidth;
                        cellX = Math.Max(cellX, leftBound);
                        cellWidth = Math.Max(0, Math.Min(cellWidth, cellRight - cellX));
                    }

                    // The bottom edge is clipped the same way, with the frozen-line trim applied
                    // only for row pane -1.
                    int bottomBound = viewportY + viewportHeight;
                    if (rowPane == -1 && frozenLineThickness > 0)
                    {
                        bottomBound -= frozenLineThickness + 1;
                    }

                    cellHeight = Math.Max(0, Math.Min(cellHeight, bottomBound - cellY));

                    // The span is rebuilt with the clipped rectangle, so the editor code below
                    // sees only the visible part.
                    if (span != null)
                    {
                        span = new CellSpanInfo(span.Column, span.Row, span.ColumnCount, span.RowCount, cellX, cellY, cellWidth, cellHeight, ownerSpan.Level, ownerSpan.Depth, ownerSpan.Mode, -1, -1, -1, -1, -1, -1);
                    }

                    // With restricted rows or columns, cells beyond the data extent cannot be
                    // edited. The extent uses the non-empty counts when the data model implements
                    // INonEmptyCells. The combined error needs both row and column to be past the
                    // extent. Otherwise rows are checked before columns. Example: rowCount 10 and
                    // modelRow 12 give RowRestricted.
                    if (sheet.RestrictColumnsInternal || sheet.RestrictRowsInternal)
                    {
                        int columnCount = sheet.DataModel.ColumnCount;
                        int rowCount = sheet.DataModel.RowCount;

                        if (sheet.DataModel is INonEmptyCells)
                        {
                            columnCount = ((INonEmptyCells)sheet.DataModel).NonEmptyColumnCount;
                            rowCount = ((INonEmptyCells)sheet.DataModel).NonEmptyRowCount;
                        }

                        if ((sheet.RestrictRowsInternal && sheet.RestrictColumnsInternal) && (rowCount < modelRow && columnCount < modelColumn))
                        {
                            // Each refusal first calls RaiseErrorWithDefaults with a localized
                            // message. Only when that returns false is RaiseEditError raised.
                            if (!(spreadControl.RaiseErrorWithDefaults(this, true, EditError.ColumnAndRowRestricted, modelRow, modelColumn, SpreadResources.ResourceStrings2.GetString("EditError.ColumnAndRowRestricted"), null, false)))
                            {
                                spreadControl.RaiseEditError(this, EditError.ColumnAndRowRestricted, modelRow, modelColumn);
                            }

                            return;
                        }
                        else if (sheet.RestrictRowsInternal && rowCount < modelRow)
                        {
                            if (!(spreadControl.RaiseErrorWithDefaults(this, true, EditError.RowRestricted, modelRow, modelColumn, SpreadResources.ResourceStrings2.GetString("EditError.RowRestricted"), null, false)))
                            {
                                spreadControl.RaiseEditError(this, EditError.RowRestricted, modelRow, modelColumn);
                            }

                            return;
                        }
                        else if (sheet.RestrictColumnsInternal && columnCount < modelColumn)
                        {
                            if (!(spreadControl.RaiseErrorWithDefaults(this, true, EditError.ColumnRestricted, modelRow, modelColumn, SpreadResources.ResourceStrings2.GetString("EditError.ColumnRestricted"), null, false)))
                            {
                                spreadControl.RaiseEditError(this, EditError.ColumnRestricted, modelRow, modelColumn);
                            }

                            return;
                        }
                    }

                    // modelRow and modelColumn are treated as view indexes here and converted
                    // before the data model checks editability.
                    var dmRow = sheet.GetModelRowFromViewRow(modelRow);
                    var dmCol = sheet.GetModelColumnFromViewColumn(modelColumn);

                    var editable = sheet.DataModel.IsEditable(dmRow, dmCol);

                    if (!editable)
                    {
                        if (!(spreadControl.RaiseErrorWithDefaults(this, true, EditError.CellIsLocked, modelRow, modelColumn, SpreadResources.ResourceStrings2.GetString("EditError.CellIsLocked"), null, false)))
                        {
                            spreadControl.RaiseEditError(this, EditError.CellIsLocked, modelRow, modelColumn);
                        }

                        return;
                    }

                    style = sheet.GetStyleFormat(modelRow, modelColumn);

                    // v3 is true when the Style legacy bit is clear. In that case, a style without
                    // an editor falls back to UniversalCellType.
                    bool v3 = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;

                    // On a protected sheet, a cell whose style is locked is refused with
                    // CellIsLocked.
                    if (sheet.Protect && CellPainter.IsLocked(ref style, v3))
                    {
                        if (!(spreadControl.RaiseErrorWithDefaults(this, true, EditError.CellIsLocked, modelRow, modelColumn, SpreadResources.ResourceStrings2.GetString("EditError.CellIsLocked"), null, false)))
                        {
                            spreadControl.RaiseEditError(this, EditError.CellIsLocked, modelRow, modelColumn);
                        }

                        return;
                    }

                    activeEditor = CellPainter.GetEditor(ref style);
                    if (activeEditor == null && v3)
                        activeEditor = UniversalCellType.Instance;

                    // Static editors and progress-bar renderers are also refused with the
                    // CellIsLocked code. The progress case passes a literal message instead of a
                    // resource string.
                    if (activeEditor is IStaticSupport ss && ss.Static)
                    {
                        if (!(spreadControl.RaiseErrorWithDefaults(this, true, EditError.CellIsLocked, modelRow, modelColumn, SpreadResources.ResourceStrings2.GetString("EditError.CellIsLocked"), null, false)))
                        {
                            spreadControl.RaiseEditError(this, EditError.CellIsLocked, modelRow, modelColumn);
                        }

                        return;
                    }

                    if (CellPainter.GetRenderer(ref style) is ProgressCellType)
                    {
                        if (!(spreadControl.RaiseErrorWithDefaults(this, true, EditError.CellIsLocked, modelRow, modelColumn, "Progress cell has no editor", null, false)))
                        {
                            spreadControl.RaiseEditError(this, EditError.CellIsLocked, modelRow, modelColumn);
                        }

                        return;
                    }

                    bool cancel = false;
                    // For a WorksheetDataModel, the value is the unspilled value at model
                    // coordinates. Other models read through the view-based GetValue.
                    object value = sheet.DataModel is WorksheetDataModel ? sheet.Worksheet.GetUnspilledValue(dmRow, dmCol) : sheet.GetValue(modelRow, modelColumn);

                    // BeginEdit can change editFormula, set cancel, and report whether rich text
                    // was requested. It is told whether the current value is RichText.
                    editFormula = spreadControl.BeginEdit(editFormula, value is RichText, ref cancel, out var richTextRequested);

                    if (cancel)
                        return;

                    bool cellTypeReadOnly = false;

                    // Formula editing with an editor that supports neither formulas nor the
                    // universal type switches to the shared GeneralCellType. That type is rebuilt
                    // when it or its editor is missing or disposed. The read-only and arrow-key
                    // settings of the original cell type carry over.
                    if ((editFormula) && (!(activeEditor is IFormulaEditor)) && (!(activeEditor is IUniversalCellType)))
                    {
                        if (generalCellType == null || generalCellType.editor == null || ((Control)generalCellType.editor).IsDisposed)
                        {
                            generalCellType = new GeneralCellType();
                        }

                        cellTypeReadOnly = generalCellType.ReadOnly;

                        if (activeEditor is EditBaseCellType)
                        {
                            if (((EditBaseCellType)activeEditor).editor != null)
                            {
                                cellTypeReadOnly = ((EditBaseCellType)activeEditor).editor.ReadOnly;
                            }
                            else
                            {
                                cellTypeReadOnly = ((EditBaseCellType)activeEditor).ReadOnly;
                            }
                        }

                        // The original editor's arrow-key settings are saved before it is
                        // replaced, so they can be copied. Without them, the general type gets
                        // FlagArrowKeys.None.
                        this.ArrowKeyMoveHandler = activeEditor as IAllowArrowKeysMoveActiveCell;
                        activeEditor = generalCellType;

                        if (this.ArrowKeyMoveHandler != null && activeEditor is IAllowArrowKeysMoveActiveCell cellTypeMove)
                        {
                            cellTypeMove.AllowArrowKeysMoveActiveCell = this.ArrowKeyMoveHandler.AllowArrowKeysMoveActiveCell;
                        }
                        else if (activeEditor is IAllowArrowKeysMoveActiveCell)
                        {
                            ((IAllowArrowKeysMoveActiveCell)activeEditor).AllowArrowKeysMoveActiveCell = FlagArrowKeys.None;
                        }

                        ((GeneralCellType)activeEditor).ReadOnly = cellTypeReadOnly;
                    }
                    else if (activeEditor is EditBaseCellType ebt)
                    {
                        if (ebt.editor != null && ebt.editor.EditBox != null)
                        {
                            cellTypeReadOnly = ebt.editor.ReadOnly;
                        }
                        else
                        {
                            cellTypeReadOnly = ebt.ReadOnly;
                        }
                    }

                    // Right to left, the left and right padding are swapped so the editor insets
                    // mirror. Example: Left 2 and Right 6 become Left 6 and Right 2.
                    if (IsRightToLeftLayout())
                    {
                        CellPadding cellPadding = CellPainter.GetCellPadding(ref style);

                        if (cellPadding != null)
                        {
                            int temp = cellPadding.Left;
                            cellPadding.Left = cellPadding.Right;
                            cellPadding.Right = temp;
                            CellPainter.SetCellPadding(ref style, cellPadding);
                        }
                    }

                    AppearanceStyleInfo invalidCellStyle = null;
                    SparseMatrix validations = sheet.ValidationsInternal?.validationGrid;

                    List<IValidateActionHost> validationMessages = null;

                    bool hasInvalidStyle = false;
                    bool hasInputMessage = false;
                    bool hasErrorMessage = false;

                    // Validation entries are looked up at model coordinates and walked from last
                    // to first. The first entry of each kind is taken: Format22 supplies the
                    // invalid-cell style, and Format0 and Format1 are added as messages. The two
                    // message flags later decide whether AddOverlayControls runs.
                    if (validations != null && validations.ElementCount > 0)
                    {
                        validationMessages = new List<IValidateActionHost>();

                        var vlds = validations[sheet.GetModelRowFromViewRow(modelRow), sheet.GetModelColumnFromViewColumn(modelColumn)] as List<ValidateActionState>;

                        if (vlds != null && vlds.Count > 0)
                        {
                            var vcount = vlds.Count;
                            for (int ci = vcount - 1; ci >= 0; ci--)
                            {
                                ValidateActionState item = vlds[ci];

                                if (!hasInvalidStyle && item.Kind == Format2.Format22)
                                {
                                    invalidCellStyle = ((IInvalidCellStyleProvider)item.Action).InvalidCellStyle;
                                    hasInvalidStyle = true;
                                    continue;
                                }

                                if (!hasInputMessage && item.Kind == Format2.Format0)
                                {
                                    validationMessages.Add((IValidateActionHost)item);
                                    hasInputMessage = true;
                                    continue;
                                }

                                if (!hasErrorMessage && item.Kind == Format2.Format1)
                                {
                                    validationMessages.Add((IValidateActionHost)item);
                                    hasErrorMessage = true;
                                    continue;
                                }

                                // The loop stops early once all three kinds have been found.
                                if (hasInvalidStyle && hasInputMessage && hasErrorMessage)
                                    break;
                            }
                        }
                    }

                    // The invalid-cell style is evaluated against the current value and merged
                    // over the cell style before the appearance is built.
                    if (invalidCellStyle != null)
                        CellPainter.MergeStyle(ref style, invalidCellStyle.GetActualStyle(new DynamicStyleInfoContext(Owner, value)));

                    var worksheet = sheet.Worksheet;
                    var workbook = worksheet.Workbook;

                    var renderer = activeEditor as UniversalCellType;
                    var isUniversalCellType = renderer != null;

                    // Only editors that are not the universal type get an Appearance built from
                    // the style. The font falls back to the control's font. An Auto visual style
                    // resolves to the sheet's setting, or to defaultVisualStyles when the sheet is
                    // also Auto.
                    if (!isUniversalCellType)
                    {
                        CellPainter.ApplyAppearance(ref style, workbook, ref appearance, false);

                        if (appearance.Font == null)
                            appearance.Font = spreadControl.Font;

                        var skinVisualStyle = defaultVisualStyles;
                        if (sheet != null && sheet.VisualStyles != VisualStyles.Auto)
                            skinVisualStyle = sheet.VisualStyles;

                        appearance.VisualStyles = (appearance.VisualStyles == VisualStyles.Auto) ? skinVisualStyle : appearance.VisualStyles;
                    }

                    // An IPreferredSizeProvider editor can take the event itself. When its
                    // HandleCellEvent returns false, no editor control is created.
                    if (!(activeEditor is IPreferredSizeProvider sizeProvider && !sizeProvider.HandleCellEvent(sheet.Worksheet, sheet.GetModelRowFromViewRow(rowView), sheet.GetModelColumnFromViewColumn(columnView), eventArgs)))
                    {
                        if (activeEditor != null)
                        {
                            object cellValue = null;
                            object text = null;
                            InputScopeNameValue inputscope = InputScopeNameValue.Default;

                            if (editFormula)
                            {
                                // The formula is edited only at the top-left cell of a dynamic
                                // array. Other cells in the range drop formula editing, and
                                // cellValue then stays null.
                                var dynamicRange = worksheet.GetDynamicArrayRange(dmRow, dmCol, false, false);
                                if (!dynamicRange.IsEmpty() && dynamicRange.Column >= 0)
                                {
                                    if (dynamicRange.Column != dmCol || dynamicRange.Row != dmRow)
                                    {
                                        editFormula = false;
                                    }
                                }

                                if (editFormula)
                                {
                                    // The universal type with an initialValue uses that value as
                                    // the formula text. An empty formula turns eventArgs into an
                                    // '=' key press, so editing begins with '='. Otherwise '=' is
                                    // prefixed, so SUM(A1:A3) becomes =SUM(A1:A3).
                                    string formula = (initialValue != null && isUniversalCellType) ? initialValue.ToString() : sheet.GetFormulaText(modelRow, modelColumn, false);

                                    if (string.IsNullOrEmpty(formula))
                                    {
                                        eventArgs = new KeyPressEventArgs('=');
                                    }
                                    else
                                    {
                                        cellValue = "=" + formula;
                                    }
                                }
                            }
                            else
                            {
                                // On the value path, a spilled cell with a null value leaves
                                // cellValue null and clears a focused formula bar. text keeps the
                                // cell's value before initialValue can replace cellValue.
                                if (value != null)
                                {
                                    cellValue = value;
                                }
                                else if (worksheet.IsSpilledCell(dmRow, dmCol))
                                {
                                    if (isUniversalCellType && formulaEditor != null && ((Control)formulaEditor).Focused)
                                    {
                                        formulaEditor.SetFormulaText("", false, true);
                                    }
                                }
                                else
                                {
                                    cellValue = sheet.GetValue(modelRow, modelColumn);
                                }

                                text = cellValue;

                                // initialValue replaces the shown value only for a writable
                                // universal editor.
                                if (isUniversalCellType && !cellTypeReadOnly && initialValue != null)
                                {
                                    cellValue = initialValue;
                                }
                            }

                            // General horizontal alignment is resolved from the renderer and the
                            // value, so the editor aligns the way the cell paints.
                            if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                            {
                                var renderer2 = CellPainter.ResolveRenderer(ref style, spreadControl.LegacyBehaviors, spreadControl.ActiveSkin.Renderer, DefaultCellType, false, false);

                                if (renderer2 is IRenderAlignment horizontalAlignment)
                                {
                                    appearance.HorizontalAlignment = horizontalAlignment.GetHorizontalAlignment(cellValue);
                                }
                                else if (renderer2 is UniversalCellType ut)
                                {
                                    appearance.HorizontalAlignment = AlignmentHelper.ToCellHorizontalAlignment(ut.GetGeneralAlignment(ref style, cellValue, spreadControl.Workbook));
                                }
                            }

                            // Any previous editor control is released before a new one is
                            // obtained.
                            ReleaseEditorControl(false);

                            if (!IsLeftToRight())
                                appearance.RightToLeft = true;

                            bool customSourceChanged = false;
                            AutoCompleteStringCollection autoCompleteSaved = null;
                            IAutoCompleteSupport autoComplete = activeEditor as IAutoCompleteSupport;
                            // When the editor fills a custom auto-complete source, that source is
                            // replaced for now by BuildQuickCompleteList plus the saved entries.
                            // The saved collection is put back once the editor is configured.
                            if (autoComplete != null && autoComplete.AutoFillAutoCompleteCustomSource && autoComplete.AutoCompleteSource == AutoCompleteSource.CustomSource)
                            {
                                autoCompleteSaved = autoComplete.AutoCompleteCustomSource;
                                autoComplete.AutoCompleteCustomSource = BuildQuickCompleteList(modelRow, modelColumn, activeEditor as FarPoint.Win.Spread.CellType.ICellType);
                                if ((autoCompleteSaved != null) && (autoCompleteSaved.Count > 0))
                                {
                                    for (int i = 0; i < autoCompleteSaved.Count; i++)
                                    {
                                        autoComplete.AutoCompleteCustomSource.Add(autoCompleteSaved[i].ToString());
                                    }
                                }
                                customSourceChanged = true;
                            }

                            // fontsScaled is true when ScaleDimensionX differs from ZoomFactor.
                            // Fonts are backed up then, and restored after editing starts or in
                            // the outer finally block.
                            fontsScaled = (ScaleDimensionX != ZoomFactor);
                            appearance.ScaleDimensionX = spreadControl.BaseZoomFactor;
                            appearance.TouchDropDownScale = TouchDropDownScale;

                            if (fontsScaled)
                            {
                                cachedFonts = appearance.BackupFonts();
                            }

                            // With a sheet background image, an empty back colour becomes
                            // Transparent so the image shows behind the editor.
                            if (sheet.BackgroundImage != null)
                            {
                                if (appearance.BackColor.IsEmpty)
                                {
                                    appearance.BackColor = Color.Transparent;
                                }
                            }

                            if (isUniversalCellType)
                            {
                                var richTextEditing = false;
                                // Legacy turns rich-text editing off and On turns it on.
                                // Unspecified follows what BeginEdit reported, and any other value
                                // leaves it off.
                                switch (spreadControl.Features.RichTextEdit)
                                {
                                    case RichTextEditMode.Legacy:
                                        richTextEditing = false;
                                        break;

                                    case RichTextEditMode.On:
                                        richTextEditing = true;
                                        break;

                                    case RichTextEditMode.Unspecified:
                                        richTextEditing = richTextRequested;
                                        break;
                                }

                                // The scale passed is ScaleDimensionX / BaseZoomFactor. Example:
                                // 1.5 / 1.25 = 1.2.
                                editorControl = renderer.CreateEditorControl(ref style, cellValue, ScaleDimensionX / spreadControl.BaseZoomFactor, richTextEditing);
                            }
                            else if (activeEditor is IReuseEditorControl)
                            {
                                // Reusable editors get the spread control itself as well as the
                                // appearance, so they can return a shared control.
                                editorControl = ((IReuseEditorControl)activeEditor).GetEditorControl(spreadControl, appearance, ScaleDimensionX);
                            }
                            else
                            {
                                editorControl = activeEditor.GetEditorControl(appearance, ScaleDimensionX);
                            }

                            this.ArrowKeyMoveHandler = activeEditor as IAllowArrowKeysMoveActiveCell;

                            System.Windows.Forms.ImeMode imeMode = System.Windows.Forms.ImeMode.Inherit;

                            if (editorControl != null)
                            {
                                // A reused control may have been left disabled, so it is enabled
                                // again before use.
                                if (!editorControl.Enabled)
                                    editorControl.Enabled = true;

                                if (editorControl is ITouchEditor)
                                    ((ITouchEditor)editorControl).ShowGrippers = ShowGrippersInEditingStatus;

                                imeMode = spreadControl.GetEffectiveImeMode();

                                bool enableImeDefaultMode = true;
                                System.Windows.Forms.ImeMode validateImeMode = System.Windows.Forms.ImeMode.Inherit;

                                var dataValidations = sheet.ValidationsInternal;
                                if (dataValidations != null && dataValidations.Count > 0)
                                {
                                    var validation = ((DataValidations)dataValidations)[sheet.ActiveRowIndex, sheet.ActiveColumnIndex];

                                    if (validation != null && validation.IMEMode != GrapeCity.Spreadsheet.ImeMode.Inherit)
                                    {
                                        // Enum.Parse maps the validation's ImeMode to the WinForms
                                        // ImeMode by member name. A validation set to Inherit
                                        // falls back to the style's IME mode.
                                        validateImeMode = (System.Windows.Forms.ImeMode)Enum.Parse(typeof(System.Windows.Forms.ImeMode), validation.IMEMode.ToString());
                                    }
                                    else
                                    {
                                        validateImeMode = CellPainter.GetImeMode(ref style);
                                    }
                                }
                                else
                                {
                                    validateImeMode = CellPainter.GetImeMode(ref style);
                                }

                                // enableImeDefaultMode is set true above. With autoImeEnabled, the
                                // editor therefore gets the spread's effective IME mode. Without
                                // it, the editor is set to Inherit.
                                if (autoImeEnabled)
                                {
                                    if ((validateImeMode != System.Windows.Forms.ImeMode.Inherit) | enableImeDefaultMode)
                                    {
                                        editorControl.ImeMode = imeMode;
                                    }

                                    // Unless the IME is disabled, the sentence mode is copied from
                                    // the spread's window to the editor. This goes through the
                                    // interface when the editor supports it, or through its handle
                                    // once that exists.
                                    if (imeMode != System.Windows.Forms.ImeMode.Disable)
                                    {
                                        if (editorControl is IEditorImeSenteceModeSupport)
                                        {
                                            ((IEditorImeSenteceModeSupport)editorControl).ImeSentenceMode = spreadImeHelper.GetImeSentenceMode(spreadControl.Handle);
                                        }
                                        else if (editorControl.IsHandleCreated)
                                        {
                                            spreadImeHelper.SetImeSentenceMode(editorControl.Handle, spreadImeHelper.GetImeSentenceMode(spreadControl.Handle));
                                        }
                                    }
                                }
                                else
                                {
                                    if (enableImeDefaultMode)
                                    {
                                        editorControl.ImeMode = System.Windows.Forms.ImeMode.Inherit;
                                    }
                                }

                                // One ArrowKeyMessageFilter is created lazily and reused, and it
                                // is added to the application each time an editor starts.
                                if (spreadControl.AutoScrollWhenKeyboardShowing)
                                {
                                    if (arrowKeyFilter == null)
                                    {
                                        arrowKeyFilter = new ArrowKeyMessageFilter(spreadControl);
                                    }

                                    Application.AddMessageFilter(arrowKeyFilter);
                                }

                                // Input-scope editors take the IME mode and a scope derived from
                                // it by ConvertImeMode.
                                if (editorControl is IInputScopeSupport)
                                {
                                    inputscope = GetActiveInputScope();
                                    if ((autoImeEnabled && imeMode != System.Windows.Forms.ImeMode.NoControl && ((validateImeMode != System.Windows.Forms.ImeMode.Inherit) | enableImeDefaultMode)) || inputscope != InputScopeNameValue.Default)
                                    {
                                        editorControl.ImeMode = imeMode;
                                    }

                                    inputscope = ConvertImeMode(imeMode, inputscope);

                                    ((IInputScopeSupport)editorControl).InputScope(inputscope);
                                }

                                // The auto-complete source swapped in above is put back here.
                                if (customSourceChanged)
                                {
                                    autoComplete.AutoCompleteCustomSource = autoCompleteSaved;
                                }
                            }
                            else
                            {
                                // No editor control means no edit. The method returns without
                                // hooking events or recording the edit cell.
                                return;
                            }

                            // editRow and editColumn receive the same indexes that are passed to
                            // GetModelRowFromViewRow above. editIsFormula records whether formula
                            // editing survived every step above.
                            HookEditingEvents();
                            editorControl.CausesValidation = spreadControl.CausesValidation;

                            cellAlignment = appearance.HorizontalAlignment;
                            editRow = modelRow;
                            editColumn = modelColumn;
                            editIsFormula = editFormula;

                            var editorHost = editorControl as IEditorHost;

                            // IEditorHost editors receive the value through EditorState2.Tag
                            // instead. SetEditorValue is also skipped while a new row is being
                            // committed.
                            if (!isCommittingNewRow && editorHost == null)
                                activeEditor.SetEditorValue(cellValue);

                            if (editorControl == null)
                            {
                                return;
                            }

                            // Editors with enhanced-border support compute their own rectangle
                            // from the viewport rectangle, shifted one pixel right when right to
                            // left, and the render style. All others use GetCellRectangle2 with
                            // the border and grid lines.
                            var border = CellPainter.GetBorder(ref style, sheet.Worksheet.WorkbookImpl, false);
                            Rectangle editorRect;

                            if (spreadControl.UsesEnhancedBorders())
                            {
                                var borderEnhancedSupport = activeEditor as IEditorBorderEnhancedSupport;
                                if (borderEnhancedSupport != null)
                                {
                                    var viewportRect = new Rectangle(rightToLeft ? cellX + 1 : cellX, cellY, cellWidth, cellHeight);
                                    workbook.Styles.GetRenderStyle(worksheet, editRow, editColumn, 0, out var executedResult);
                                    editorRect = borderEnhancedSupport.GetEditorRectangle(viewportRect, cellValue, ref executedResult);
                                }
                                else
                                {
                                    editorRect = GetCellRectangle2(sheet, border, verticalLine, horizontalLine, cellX, cellY, cellWidth, cellHeight);
                                }
                            }
                            else
                            {
                                editorRect = GetCellRectangle2(sheet, border, verticalLine, horizontalLine, cellX, cellY, cellWidth, cellHeight);
                            }

                            int editorX = editorRect.X;
                            int editorY = editorRect.Y;
                            int editorWidth = editorRect.Width;
                            int editorHeight = editorRect.Height;

                            // The overlay takes the back colour only when it is fully opaque. The
                            // overlay covers the full rectangle, and the editor is inset by the
                            // scaled, rounded padding. Example: Left 2, Right 3, scale 1.5 give x
                            // += 3 (3.5 truncated) and width -= 8.
                            if (appearance.BackColor.A == 255)
                            {
                                editorOverlay.BackColor = appearance.BackColor;
                            }

                            editorOverlay.TabStop = false;
                            editorOverlay.SetBounds(editorX, editorY, editorWidth, editorHeight);
                            spreadControl.Controls.Add(editorOverlay);

                            editorX += (int)(appearance.CellPadding.Left * sheet.ScaleDimensionX + 0.5);
                            editorY += (int)(appearance.CellPadding.Top * sheet.ScaleDimensionX + 0.5);
                            editorWidth -= (int)((appearance.CellPadding.Left + appearance.CellPadding.Right) * sheet.ScaleDimensionX + 0.5);
                            editorHeight -= (int)((appearance.CellPadding.Top + appearance.CellPadding.Bottom) * sheet.ScaleDimensionX + 0.5);

                            editorControl.SetBounds(editorX, editorY, editorWidth, editorHeight);
                            editorControl.Visible = true;

                            if (editorControl is IVerticalAlignmentSupport)
                                ((IVerticalAlignmentSupport)editorControl).UpdateEditorBounds();

                            if (hasInputMessage || hasErrorMessage)
                            {
                                AddOverlayControls(sheet, modelRow, modelColumn, appearance, validationMessages);
                            }

                            // Mouse capture is released so the editor can receive mouse input. The
                            // saved value later decides whether the mouse event is forwarded.
                            bool capture = Owner.Capture;

                            if (capture)
                            {
                                Owner.Capture = false;
                            }

                            cancelRequested = false;

                            // A non-Form container has AutoValidate disabled while the editor is
                            // added and started, so the focus moves made here do not trigger
                            // validation. The finally block restores it. A Form parent is left
                            // untouched.
                            ContainerControl parent = spreadControl.GetContainerControl() as ContainerControl;
                            AutoValidate autoValidate = AutoValidate.Disable;
                            try
                            {
                                if (parent != null)
                                {
                                    if (parent is Form)
                                    {
                                        parent = null;
                                    }
                                    else
                                    {
                                        autoValidate = parent.AutoValidate;
                                        parent.AutoValidate = AutoValidate.Disable;
                                    }
                                }

                                spreadControl.Controls.Add(editorControl);
                                // The overlay is sent to the back so the editor draws above it.
                                editorOverlay.SendToBack();

                                if (!isUniversalCellType)
                                {
                                    // Editors that are not universal are hooked before starting.
                                    // IEditorHost editors are hooked after LeaveCell below.
                                    HookEditorControl();
                                }

                                // formulaEditorDisabled is set for now while the formula bar holds
                                // focus or has active formula input. The saved value is restored
                                // once the editor has started.
                                bool isFormulao = formulaEditorDisabled;
                                if (formulaEditor != null && activeEditor is IFormulaEditingSupport && (((Control)formulaEditor).Focused | IsFormulaInputActive))
                                {
                                    formulaEditorDisabled = true;
                                }

                                if (editorHost != null)
                                {
                                    // With a pending message and null eventArgs, a '\0' key press
                                    // is passed in place of null. Overflow bounds are applied
                                    // through ApplyOverflowBounds only when overflow editing is
                                    // allowed.
                                    var ea = new EditorState2(!suppressFocus)
                                    {
                                        IsBusy = isSelectAllOnEdit,
                                        IsActive = editFormula,
                                        EventArguments = message.HWnd != IntPtr.Zero && eventArgs == null ? new KeyPressEventArgs('\0') : eventArgs,
                                        Tag = cellValue,
                                        IsLocked = preserveState,
                                        State = text,
                                        ControlAction = allowEditOverflow ? ApplyOverflowBounds : (Action<Control>)null,
                                    };

                                    // After LeaveCell, an invalid-cell style is applied to the
                                    // host, and the number format of the edit cell is captured.
                                    editorHost.LeaveCell(worksheet, EditingRowModelIndex, EditingColumnModelIndex, ea);

                                    var styleHost = editorControl as IEditorHost;
                                    if (styleHost != null && invalidCellStyle != null)
                                        styleHost.ApplyStyleFormat(ref style);
                                    editNumberFormat = worksheet.GetNumberFormat(editRow, editColumn);
                                    HookEditorControl();
                                }
                                else
                                {
                                    // Other editors start with the select-all and auto-clipboard
                                    // settings.
                                    activeEditor.StartEditing(eventArgs, isSelectAllOnEdit, AutoClipboardInternal);
                                }

                                // If starting the editor cleared editorControl, nothing further is
                                // done.
                                if (editorControl == null)
                                {
                                    return;
                                }

                                formulaEditorDisabled = isFormulao;

                                // A multi-click mouse event is dropped. It then falls to the last
                                // branch below, which only sets focus.
                                if (eventArgs is MouseEventArgs && ((MouseEventArgs)eventArgs).Clicks != 1)
                                    eventArgs = null;

                                if (fontsScaled)
                                {
                                    appearance.RestoreCachedFonts(false);
                                    fontsScaled = false;
                                }

                                if (IsTouchStatus || PaintSelectionBorder)
                                {
                                    GetActiveWorkbook().RefreshSelectionPaint();
                                }

                                editorOverlay.Invalidate();
                                editorControl.Invalidate();
                                editorOverlay.Update();
                                editorControl.Update();

                                HideToolTip(null, 200);
                                ClearActiveCellNote();

                                // Recomputed here so it is already current while HandleEditModeOn
                                // and the forwarding below run.
                                EditingSheetViewIndex = EditMode ? Sheets.IndexOf(sheet) : -1;

                                // When a message was given, focus is set through the native
                                // SetFocus. The message is then posted to the deepest focused
                                // child, so it reaches the inner control that has focus.
                                if (message.HWnd != IntPtr.Zero)
                                {
                                    SetFocus(new HandleRef(editorControl, editorControl.Handle));
                                    Control control2 = editorControl;

                                    if (control2.ContainsFocus)
                                    {
                                        control2 = GetActiveLeafControl(control2);
                                    }

                                    PostMessage(control2.Handle, (uint)message.Msg, (int)message.WParam, (int)message.LParam);
                                }

                                // If EditMode is off after HandleEditModeOn, the method stops
                                // before hooking validation.
                                spreadControl.HandleEditModeOn();

                                if (!spreadControl.EditMode)
                                {
                                    return;
                                }

                                // Removing the handler before adding it keeps a single
                                // subscription when the same control is reused.
                                editorControl.Validating -= HandleEditorValidating;
                                editorControl.Validating += HandleEditorValidating;

                                InvalidateCellRange(editRow, editColumn, 1, 1, true);

                                // A key down is forwarded unless edit mode is permanent. A key
                                // press is forwarded, and takes focus only when not typing into
                                // the cell.
                                if (eventArgs is KeyEventArgs)
                                {
                                    editorControl.Focus();

                                    if (editorControl != null && !EditModePermanentInternal)
                                    {
                                        ForwardKeyDown(editorControl, (KeyEventArgs)eventArgs);
                                    }
                                }
                                else if (eventArgs is KeyPressEventArgs)
                                {
                                    if (!isTypingIntoCell)
                                    {
                                        editorControl.Focus();
                                    }

                                    if (editorControl != null)
                                    {
                                        ForwardKeyPress(editorControl, (KeyPressEventArgs)eventArgs);
                                    }
                                }
                                else if (eventArgs is MouseEventArgs && (capture || editorControl is RichTextEditor))
                                {
                                    // Focus is not taken while a GeneralEditor sub-editor is
                                    // active or a combo is dropped down, since focusing could
                                    // disturb that open state.
                                    if (!editorControl.Focused)
                                    {
                                        if (!(editorControl is GeneralEditor && ((GeneralEditor)editorControl).SubEditorActive))
                                        {
                                            if (!(editorControl is FpCombo && ((FpCombo)editorControl).DroppedDown))
                                            {
                                                editorControl.Focus();
                                            }
                                        }
                                    }

                                    // The combo uses the cell type's drop-down options only while
                                    // the mouse event is forwarded, and is reset to Inherit
                                    // afterwards.
                                    if (editorControl is FpCombo && activeEditor is ComboBoxCellType)
                                    {
                                        ((FpCombo)editorControl).DropDownOptions = ((ComboBoxCellType)activeEditor).DropDownOptions;
                                    }

                                    // A RichTextBox never gets the mouse event again. An
                                    // IEditorSupport editor decides from the mouse point in its
                                    // client coordinates.
                                    bool reSend = editorControl is RichTextBox ? false : true;

                                    if (reSend && editorControl is IEditorSupport)
                                    {
                                        Point mousepoint = editorControl.PointToClient(Control.MousePosition);
                                        reSend = ((IEditorSupport)editorControl).ShouldResentMouseEvent(mousepoint);
                                    }

                                    if (reSend)
                                    {
                                        ForwardMouseEvent(editorControl, (MouseEventArgs)eventArgs);
                                    }

                                    if (editorControl is FpCombo)
                                    {
                                        ((FpCombo)editorControl).DropDownOptions = DropDownOptions.Inherit;
                                    }
                                }
                                else
                                {
                                    // For other triggers, focus goes through the native call when
                                    // there is a message or the control is a CellEditor, and
                                    // through Focus() otherwise.
                                    if (!suppressFocus)
                                    {
                                        if (message.HWnd != IntPtr.Zero)
                                        {
                                            if (!editorControl.ContainsFocus)
                                            {
                                                SetFocus(new HandleRef(editorControl, editorControl.Handle));
                                            }
                                        }
                                        else if (editorControl is CellEditor)
                                        {
                                            SetFocus(new HandleRef(editorControl, editorControl.Handle));
                                        }
                                        else
                                        {
                                            editorControl.Focus();
                                        }
                                    }

                                    // With an initialValue, the editor is marked modified even
                                    // though nothing was typed.
                                    if (initialValue != null)
                                    {
                                        EditorState.SetEditorModified(editorControl, true);
                                    }
                                }
                            }
                            finally
                            {
                                // Restored even when an exception or return leaves the inner
                                // block.
                                if (parent != null)
                                {
                                    parent.AutoValidate = autoValidate;
                                }
                            }

                            // The input scope is applied again after focus has moved to the
                            // editor.
                            if (editorControl is IInputScopeSupport && inputscope != InputScopeNameValue.Default)
                            {
                                ((IInputScopeSupport)editorControl).InputScope(inputscope);
                            }
                        }
                    }
                }

                // In edit mode, an active windowless object is cleared and the control repainted,
                // so it no longer draws over the editor.
                if (this.spreadControl.EditMode && (this.spreadControl.ActiveWindowlessObject != null))
                {
                    this.spreadControl.ActiveWindowlessObject = null;
                    this.spreadControl.Invalidate();
                    this.spreadControl.Update();
                }

                // The formula bar mirrors the new editor. For the listed control types, a cell
                // formula is shown with '=' when user formulas are allowed, or for buttons and
                // multi-column combos, and editIsFormula is then set. Otherwise the editor's
                // display text is shown. Other editors show their Text.
                if ((!suppressFocus) && (formulaEditor != null))
                {
                    if ((editorControl is FpSlider) || (editorControl is FpCheckBox) || (editorControl is FpButton) || (editorControl is FpList) || (editorControl is FpMultiOption) || (editorControl is FpCombo) || (editorControl is GeneralEditor && activeEditor is MultiColumnComboBoxCellType))
                    {
                        string st = sheet.GetFormula(modelRow, modelColumn);
                        if ((st != null) && (st != string.Empty))
                        {
                            if (AllowUserFormulasInternal || editorControl is FpButton || (editorControl is GeneralEditor && activeEditor is MultiColumnComboBoxCellType))
                            {
                                formulaEditor.SetFormulaText("=" + st, false, true);
                                editIsFormula = true;
                            }
                            else
                            {
                                System.String s = GetEditorDisplayText(editorControl);
                                formulaEditor.SetFormulaText(s, false, true);
                            }
                        }
                        else
                        {
                            System.String s = GetEditorDisplayText(editorControl);
                            formulaEditor.SetFormulaText(s, false, true);
                        }
                    }
                    else if (editorControl != null)
                    {
                        formulaEditor.SetFormulaText(editorControl.Text, false, true);
                    }
                }
                else if (suppressFocus && (editorControl != null) && (formulaEditor != null) && ((Control)formulaEditor).Focused && !formulaEditor.isComposing)
                {
                    String sText = GetEditorDisplayText(editorControl);
                    if (!((Control)formulaEditor).Text.Equals(sText))
                    {
                        formulaEditor.SetFormulaText(sText, false, true);
                    }
                }

                // Formula ranges are highlighted only without a custom row order. The ranges come
                // from the formula editor and are kept in PendingFormulaRanges.
                if (editIsFormula)
                {
                    if (!sheet.hasCustomRowOrder)
                    {
                        IFormulaEditor2 formulaEditor2 = FormulaEditor;
                        if (formulaEditor2 != null)
                        {
                            PendingFormulaRanges = formulaEditor2.SelectedRanges;
                            RefreshRanges(PendingFormulaRanges);
                        }
                    }
                }

                // Sparklines at the active cell are invalidated, so they repaint around the
                // editor.
                InvalidateSparklineRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, false);
            }
            finally
            {
                // This finally block runs on every exit, including each early return above.
                dragFillSuppressed = false;
                EditingSheetViewIndex = EditMode ? Sheets.IndexOf(sheet) : -1;

                // This covers the case where fonts were backed up but the inner restore did not
                // run.
                if (fontsScaled)
                {
                    appearance.RestoreCachedFonts(false);
                }

                // Starting an edit ends a pending copy. The clipboard is cleared along with the
                // copy selection.
                if (HasCopyingWorkbook())
                {
                    GrapeCity.Spreadsheet.UI.Clipboard.Clear();
                    ClearCopyingSelection();
                }
            }
        }
    }
}
