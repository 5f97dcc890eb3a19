/*
 * Handles mouse-wheel input for a spreadsheet view and converts between pixel positions and cells,
 * rows, columns and ranges. HandleMouseWheel picks a target view under the pointer and runs one of
 * three paths. Ctrl+Shift scrolls horizontally, Ctrl zooms, and any other state scrolls
 * vertically. The two scroll paths can pass an unmoved scroll on to the parent view when scroll
 * chaining is on. The hit-test and rectangle methods share the view's viewports, which are
 * addressed by row and column viewport indices. Each viewport has pane segments that give a row's
 * or column's pixel start and size, and a null segment means that index is not laid out there.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        /// <summary>
        /// Returns early, without setting Handled, in these cases: the pointer is on the editor
        /// overlay's suggestion button, an annotation is being tracked, the previously active view
        /// refuses to stop editing, or no target view exists. Otherwise it acts once on a target
        /// view inside a loop and then marks the event handled. The loop repeats on the parent view
        /// only when the action left that view's offset and first row or column unchanged.
        /// </summary>
        internal void HandleMouseWheel(MouseEventArgs e) {
            // When the active editor overlay has fields and the pointer is on its suggestion
            // button, the wheel is left alone. Nothing scrolls, no popup is closed and Handled is
            // not set.
            if (this.ActiveEditorOverlay != null && this.ActiveEditorOverlay.HasFields) {
                Point location = e.Location;
                int overlayRowViewport = FindRowViewportAt(location.Y);
                int overlayColumnViewport = FindColumnViewportAt(location.X);
                if (IsPointInSuggestionButton(e.Location, overlayRowViewport, overlayColumnViewport)) {
                    return;
                }
            }
            RalraNo spread = this.spreadControl;
            // While a shape is dragged, the wheel is ignored completely and is not marked handled.
            if (spread.AnnotationHandler.IsTracking) {
                return;
            }
            // Any pending or open touch strip and any open tool-strip drop-down are dismissed
            // before the view moves.
            if (spread.touchStripPending) {
                spread.touchStripPending = false;
            }
            if (spread.touchStrip != null) {
                spread.touchStrip.Close();
            }
            if (spread.toolStripDropDown != null) {
                spread.toolStripDropDown.Close();
            }
            // target is the view under the pointer and may be null. activeView and rootView come
            // from the workbook hierarchy and are compared against target below.
            SpreadView target = FindSpreadViewAt(e.X, e.Y);
            SpreadView activeView = GetActiveWorkbook();
            SpreadView rootView = GetRootWorkbook();
            // The drag-fill context menu is closed and its open flag reset, so the menu state
            // agrees with the closed menu.
            if (EnableDragFillMenu && DragFillContextMenu != null) {
                ((ToolStripDropDown)DragFillContextMenu).Close();
                dragFillMenuOpen = false;
            }
            // If the root's windowless element reports busy, every scroll and zoom step is
            // skipped, but the event is still marked handled at the end.
            bool chartBusy = false;
            object chartElement = null;
            if (rootView.spreadControl.windowlessElement != null) {
                chartElement = rootView.spreadControl.windowlessElement;
                chartBusy = IsChartBusy(chartElement);
            }
            if (!chartBusy) {
                // Moving the wheel over a view other than the root's active one clears the old
                // view's selection, unless a modeless form is showing. It then repaints that
                // view's selection and its active cell so the old highlight disappears.
                if (target != null && target != rootView.activeSpreadView) {
                    if (rootView.activeSpreadView != null) {
                        SheetView previousSheet = rootView.activeSpreadView.GetSheetView();
                        if (previousSheet != null) {
                            if (!rootView.IsModelessFormShowing) {
                                previousSheet.SelectionModel.ClearSelection();
                            }
                            SpreadView previousView = rootView.activeSpreadView;
                            Model.ISheetSelectionModel selections;
                            // While a modeless form is showing, the selections to repaint come
                            // from ModelessFormSelections instead of the sheet's SelectionModel2.
                            if (!IsModelessFormShowing) {
                                selections = previousSheet.Models.SelectionModel2;
                            } else {
                                selections = ModelessFormSelections;
                            }
                            previousView.InvalidateSelections(selections);
                            rootView.activeSpreadView.RefreshSelection(false);
                            rootView.activeSpreadView.InvalidateCellRange(previousSheet.ActiveRowIndex, previousSheet.ActiveColumnIndex, 1, 1, true);
                        }
                    }
                    // A failed StopCellEditing on the previously active view aborts the wheel
                    // entirely, so an invalid edit cannot be scrolled away from.
                    if (rootView.activeSpreadView != null && rootView.activeSpreadView.EditMode && !rootView.activeSpreadView.StopCellEditing()) {
                        return;
                    }
                }
                // viewChanged is taken before the null fallback. For example, if the pointer hits
                // no view and activeView is not null, viewChanged is true and the fallback target
                // gets RefreshSelection.
                bool viewChanged = target != activeView;
                if (target == null) {
                    target = activeView;
                }
                if (target == null) {
                    return;
                }
                // Set by the vertical path when Windows scrolls one screen per notch. The page
                // scroll then runs after the loop, on whichever view the loop ended with.
                bool pageScroll = false;
                // Each pass acts on the current target and normally leaves through break. The
                // horizontal path uses continue and the vertical path falls through to the end of
                // the loop, and both do so only to retry on target.Parent.
                while (true) {
                    int rowPane = target.GetActiveRowPaneIndex();
                    int columnPane = target.GetActiveColumnPaneIndex();
                    if (viewChanged) {
                        target.RefreshSelection(false);
                    }
                    bool zoomCancelled = false;
                    // The modifiers come from the live keyboard state via Control.ModifierKeys,
                    // not from the event. Shift without Ctrl takes the vertical path.
                    bool controlPressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;
                    bool shiftPressed = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
                    if (controlPressed) {
                        if (shiftPressed) {
                            if (target.GetSheetView() == null) {
                                break;
                            }
                            // Negative pane indices are clamped to 0 so that the viewport queries
                            // below receive a valid index.
                            int columnViewport = Math.Max(0, columnPane);
                            int rowViewport = Math.Max(0, rowPane);
                            int leftColumn = target.GetViewportLeftColumn(columnViewport);
                            int topRow = target.GetViewportTopRow(rowViewport);
                            double wheelLines = SystemInformation.MouseWheelScrollLines;
                            // SystemInformation.MouseWheelScrollLines is -1 when Windows is set to
                            // scroll one screen per notch. Horizontal scrolling then scrolls a
                            // page, as the vertical path below does.
                            if (wheelLines == -1d) {
                                if (e.Delta < 0) {
                                    target.ScrollPageRight();
                                } else {
                                    target.ScrollPageLeft();
                                }
                                break;
                            }
                            // One wheel notch is 120 units. A notch away from the user (Delta
                            // -120) with 3 lines per notch gives +3, which scrolls right. A
                            // partial notch such as Delta 20 rounds to 0 and scrolls nothing.
                            int columnLines = Convert.ToInt32(Math.Round(-e.Delta / 120d * SystemInformation.MouseWheelScrollLines));
                            if (columnLines == 0) {
                                break;
                            }
                            // The offset before scrolling is recorded. If it and the left column
                            // both stay the same, the scroll moved nothing and may chain to the
                            // parent.
                            int previousLeftOffset = target.GetViewportLeftOffset(columnViewport);
                            switch (horizontalScrollMode) {
                            // The new left edge in pixels is the left column's start, plus the
                            // current offset, plus the line count. PixelEnhanced multiplies the
                            // line count by horizontalScrollSteps. Example: start 200, offset 10,
                            // 3 lines and 20 steps gives 270, or 213 in Pixel mode. The result is
                            // clamped at 0.
                            case HorizontalScrollMode.Pixel:
                            case HorizontalScrollMode.PixelEnhanced: {
                                Rectangle leftBounds = target.contentHorizonLayoutEngine.GetItemBounds(leftColumn);
                                int pixelOffset = leftBounds.Left + target.GetViewportLeftOffset(columnViewport) + (horizontalScrollMode == HorizontalScrollMode.Pixel ? columnLines : columnLines * horizontalScrollSteps);
                                target.ScrollLayoutCellIntoView(rowViewport, columnViewport, Math.Max(pixelOffset, 0), false, true);
                                break;
                            }
                            // These modes move whole columns. The forward loop steps one visible
                            // column per line and stops at -1. The backward loop runs only if the
                            // left column has not moved and is above 0, and with positive
                            // columnLines its condition fails at once. Example: left column 5 and
                            // -2 lines steps back twice, to the previous visible columns.
                            case HorizontalScrollMode.Column:
                            case HorizontalScrollMode.PixelAndColumn: {
                                SheetView sheet = GetSheetView();
                                int newLeftColumn = leftColumn;
                                int lastColumn = sheet.ColumnCount - 1;
                                if (newLeftColumn < lastColumn) {
                                    for (; columnLines > 0; columnLines--) {
                                        int nextColumn = GetVisibleColumn(newLeftColumn + 1, true, false);
                                        if (nextColumn == -1) {
                                            break;
                                        }
                                        newLeftColumn = nextColumn;
                                    }
                                }
                                if (newLeftColumn == leftColumn && newLeftColumn > 0) {
                                    for (; columnLines < 0; columnLines++) {
                                        int previousColumn = FindPreviousVisibleColumn(newLeftColumn - 1, true, false);
                                        if (previousColumn == -1) {
                                            break;
                                        }
                                        newLeftColumn = previousColumn;
                                    }
                                }
                                // PixelAndColumn scrolls to the pixel start of the new left
                                // column. Column mode sets the viewport position directly and
                                // keeps the current top row.
                                if (horizontalScrollMode == HorizontalScrollMode.PixelAndColumn) {
                                    Rectangle columnBounds = contentHorizonLayoutEngine.GetItemBounds(newLeftColumn);
                                    target.ScrollLayoutCellIntoView(rowViewport, columnViewport, columnBounds.Left, false, false);
                                } else {
                                    target.SetViewportPosition(rowViewport, columnViewport, topRow, newLeftColumn);
                                }
                                break;
                            }
                            }
                            // Chaining needs AllowScrollChaining, a non-null parentView2, and a
                            // scroll that changed neither the offset nor the left column. In that
                            // case the same horizontal scroll is retried on target.Parent.
                            if (!spread.AllowScrollChaining || target.parentView2 == null || target.GetViewportLeftOffset(columnViewport) != previousLeftOffset || target.GetViewportLeftColumn(columnViewport) != leftColumn) {
                                break;
                            }
                            target = target.Parent;
                            continue;
                        }
                        // Ctrl without Shift zooms. This path always leaves the loop and never
                        // chains.
                        if (!allowUserZoom) {
                            break;
                        }
                        SheetView zoomSheet = target.GetSheetView();
                        if (zoomSheet == null) {
                            break;
                        }
                        // Any open note editor is closed before zooming.
                        zoomSheet.NotesContainer.CloseNoteEditor();
                        // Zoom is cancelled when the editing control is a formula editor whose
                        // CanCut is false. Otherwise, in edit mode a fresh EditorStateSnapshot is
                        // stored and focus moves to the control. Zoom is cancelled when that
                        // snapshot is checked or not enabled. The finally block clears editorState
                        // whatever happens, so the snapshot never outlives this call.
                        global::IFormulaEditor2 formulaEditor = EditingControl as global::IFormulaEditor2;
                        if (formulaEditor != null && !formulaEditor.CanCut) {
                            zoomCancelled = true;
                        } else {
                            try {
                                if (EditMode) {
                                    this.editorState = new EditorStateSnapshot();
                                }
                                spread.Focus();
                                if (this.editorState != null) {
                                    zoomCancelled = this.editorState.IsChecked || !this.editorState.IsEnabled;
                                }
                            } finally {
                                this.editorState = null;
                            }
                        }
                        if (zoomCancelled) {
                            break;
                        }
                        GrapeCity.Spreadsheet.Worksheet worksheet = zoomSheet.Worksheet;
                        float currentZoom;
                        // On a chart sheet set to zoom to fit, the current zoom is not ZoomFactor.
                        // It is the paper zoom computed for the active viewport's width and
                        // height.
                        if (((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet && worksheet.View.ZoomToFit) {
                            currentZoom = (float)ShapeResolver.PaperZoomFactor(worksheet, GetViewportWidth(GetActiveColumnPaneIndex(), true), GetViewportHeight(GetActiveRowPaneIndex(), true));
                        } else {
                            currentZoom = zoomSheet.ZoomFactor;
                        }
                        float newZoom = currentZoom;
                        // The zoom step is Delta divided by F9KeyCode, times the wheel line count,
                        // times 0.05. A line count that is not positive, such as the -1 page
                        // setting, is replaced by 3.
                        if (SystemInformation.MouseWheelScrollLines > 0) {
                            newZoom += e.Delta / F9KeyCode * Math.Abs(SystemInformation.MouseWheelScrollLines) * 0.05f;
                        } else {
                            newZoom += e.Delta / F9KeyCode * 3 * 0.05f;
                        }
                        // The new zoom is rounded to one decimal. If rounding returns the old
                        // value, the zoom still moves by 0.1 in the wheel's direction. Example:
                        // current 1.0 and a step that rounds 1.04 back to 1.0 gives 1.1 for a
                        // positive Delta.
                        newZoom = (float)Math.Round((double)newZoom, 1);
                        if (newZoom == currentZoom) {
                            newZoom = (float)Math.Round((double)currentZoom, 1) + (e.Delta > 0 ? 0.1f : -0.1f);
                        }
                        // A zoom below MinZoomFactor or above 4 leaves the zoom unchanged.
                        if (!(MinZoomFactor <= newZoom) || !(newZoom <= 4f)) {
                            break;
                        }
                        // With undo enabled, the change goes through a ZoomUndoAction so it can be
                        // undone. Otherwise RaiseUserZooming is given the old and new zoom, and
                        // the value it returns becomes the sheet's ZoomFactor.
                        if (AllowUndoInternal) {
                            UndoManager.PerformUndoAction(new UndoRedo.ZoomUndoAction(zoomSheet, newZoom));
                            break;
                        }
                        zoomSheet.ZoomFactor = spread.RaiseUserZooming(currentZoom, newZoom);
                        break;
                    }
                    // No modifiers, or Shift alone: vertical scrolling of the target.
                    if (target.GetSheetView() == null) {
                        break;
                    }
                    // Pane indices are clamped into the sheet's pane range. Example: rowPane -1
                    // becomes 0, and rowPane 3 with 2 row panes becomes 1.
                    int paneRow = Math.Max(0, Math.Min(rowPane, target.GetActiveSheetRowPaneCount() - 1));
                    int paneColumn = Math.Max(0, Math.Min(columnPane, target.GetActiveSheetColumnPaneCount() - 1));
                    int viewTopRow = target.GetViewportTopRow(paneRow);
                    int viewLeftColumn = target.GetViewportLeftColumn(paneColumn);
                    double scrollLines = SystemInformation.MouseWheelScrollLines;
                    // A scroll-lines value of -1 means one screen per notch. The loop stops here
                    // and the page scroll after the loop does the work.
                    if (scrollLines == -1d) {
                        pageScroll = true;
                        break;
                    }
                    // Chart sheets scroll through scroll-bar units. The new position is the top
                    // offset plus rowLines times the bar's SmallChange, converted by
                    // ValueToPosition.
                    bool scrollBarDriven = ((GrapeCity.Spreadsheet.ISheet)target.GetSheetView().Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet;
                    // When vertical child relations exist, scrolling is row-based through
                    // SetViewportPosition whatever verticalScrollMode is.
                    bool hasChildRelations = HasVerticalChildRelations();
                    int rowLines = Convert.ToInt32(Math.Round(-e.Delta / 120d * SystemInformation.MouseWheelScrollLines));
                    int previousTopOffset = target.GetViewportTopOffset(paneRow);
                    if (scrollBarDriven) {
                        ScrollViewportRows(rowPane, columnPane, VerticalScrollBar.ValueToPosition(GetViewportTopOffset(rowPane) + rowLines * VerticalScrollBar.SmallChange), true);
                    } else if (!hasChildRelations) {
                        // Pixel mode moves rowLines pixels and PixelEnhanced moves rowLines times
                        // verticalScrollSteps. Example: top 300, offset 4, 3 lines and 10 steps
                        // gives 334, or 307 in Pixel mode. The result is clamped at 0.
                        if (verticalScrollMode == VerticalScrollMode.Pixel) {
                            Rectangle topBounds = target.contentVerticalLayoutEngine.GetItemBounds(viewTopRow);
                            int pixelTop = topBounds.Top + target.GetViewportTopOffset(paneRow) + rowLines;
                            target.ScrollLayoutCellIntoView(paneRow, paneColumn, Math.Max(pixelTop, 0), true, true);
                        } else if (verticalScrollMode == VerticalScrollMode.PixelEnhanced) {
                            Rectangle topBounds = target.contentVerticalLayoutEngine.GetItemBounds(viewTopRow);
                            int stepTop = topBounds.Top + target.GetViewportTopOffset(paneRow) + rowLines * verticalScrollSteps;
                            target.ScrollLayoutCellIntoView(paneRow, paneColumn, Math.Max(stepTop, 0), true, true);
                        } else if (verticalScrollMode == VerticalScrollMode.PixelAndRow) {
                            int newTopRow = 0;
                            if (rowLines > 0) {
                                newTopRow = FindVisibleRow(viewTopRow + rowLines, true);
                            } else {
                                newTopRow = FindPreviousVisibleRow(viewTopRow + rowLines, true);
                            }
                            newTopRow = Math.Min(Math.Max(0, newTopRow), GetSheetView().RowCount - 1);
                            Rectangle rowBounds = contentVerticalLayoutEngine.GetItemBounds(newTopRow);
                            target.ScrollLayoutCellIntoView(paneRow, paneColumn, rowBounds.Top, true, false);
                        }
                    } else {
                        // The new top row is the nearest visible row rowLines away. The left
                        // column is kept.
                        int childTopRow = 0;
                        if (rowLines > 0) {
                            childTopRow = FindVisibleRow(viewTopRow + rowLines, true);
                        } else {
                            childTopRow = FindPreviousVisibleRow(viewTopRow + rowLines, true);
                        }
                        target.SetViewportPosition(paneRow, paneColumn, childTopRow, viewLeftColumn);
                    }
                    // Vertical chaining follows the same rule as horizontal chaining. The offset
                    // is compared on paneRow, and the loop then repeats with target.Parent.
                    if (!spread.AllowScrollChaining || target.parentView2 == null || target.GetViewportTopOffset(paneRow) != previousTopOffset || target.GetViewportTopRow(paneRow) != viewTopRow) {
                        break;
                    }
                    target = target.Parent;
                }
                // Negative Delta, the wheel moved toward the user, pages down. Positive Delta
                // pages up.
                if (pageScroll) {
                    if (e.Delta < 0) {
                        target.ScrollPageDown();
                    } else {
                        target.ScrollPageUp();
                    }
                }
                // After scrolling, the busy-checked chart element is refreshed if one exists.
                // Otherwise the last mouse move is replayed against the new content.
                if (chartElement != null) {
                    RefreshChartShape(chartElement);
                } else {
                    ReplayMouseMove();
                }
            }
            // Setting Handled on a HandledMouseEventArgs tells WinForms the wheel was consumed, so
            // it is not passed on.
            HandledMouseEventArgs handledArgs = e as HandledMouseEventArgs;
            if (handledArgs != null) {
                handledArgs.Handled = true;
            }
        }

        /// <summary>
        /// Repaints each viewport that shows at least one shape. When fractionalScaleOnly is true,
        /// this happens only if ScaleDimensionX has a fractional part: 1.5 repaints, 2.0 does
        /// nothing.
        /// </summary>
        private void InvalidateShapesInView(int rowViewportIndex, int columnViewportIndex, bool fractionalScaleOnly) {
            double scale = ScaleDimensionX;
            if (!fractionalScaleOnly || scale - Math.Truncate(scale) >= double.Epsilon) {
                SheetView sheet = GetSheetView();
                // An index below -1 means all viewports. The range starts at -1 when frozen
                // leading rows exist, and ends at the viewport count when frozen trailing rows
                // exist. Example: two scrolling viewports with frozen top rows and no trailing
                // ones gives -1 to 1. Any other index selects just that viewport.
                int firstRowViewport = rowViewportIndex < -1 ? sheet.FrozenRowCount == 0 ? 0 : -1 : rowViewportIndex;
                int lastRowViewport = rowViewportIndex < -1 ? sheet.FrozenTrailingRowCount == 0 ? GetRowViewportCount() - 1 : GetRowViewportCount() : rowViewportIndex;
                int firstColumnViewport = columnViewportIndex < -1 ? sheet.FrozenColumnCount == 0 ? 0 : -1 : columnViewportIndex;
                int lastColumnViewport = columnViewportIndex < -1 ? sheet.FrozenTrailingColumnCount == 0 ? GetColumnViewportCount() - 1 : GetColumnViewportCount() : columnViewportIndex;
                SpreadShapesContainer container = sheet.DrawingContainer;
                for (int rowViewport = firstRowViewport; rowViewport <= lastRowViewport; rowViewport++) {
                    int bottomRow = GetViewportBottomRow(rowViewport);
                    int topRow = GetViewportTopRow(rowViewport);
                    for (int columnViewport = firstColumnViewport; columnViewport <= lastColumnViewport; columnViewport++) {
                        int leftColumn = GetViewportLeftColumn(columnViewport);
                        int rightColumn = GetViewportRightColumn(columnViewport);
                        // The first shape inside the viewport's row and column bounds invalidates
                        // the whole viewport rectangle. The break stops further shapes from
                        // invalidating the same area again.
                        foreach (PSShape shape in container.ContainedObjects) {
                            if (container.IsShapeInView(shape, topRow, leftColumn, bottomRow, rightColumn)) {
                                int x = GetViewportX(columnViewport);
                                int y = GetViewportY(rowViewport);
                                int width = GetViewportWidth(columnViewport, true);
                                int height = GetViewportHeight(rowViewport, true);
                                Invalidate(new Rectangle(x, y, width, height));
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the viewports under the point first, then resolves the cell inside them.
        /// </summary>
        public Model.CellRange GetCellFromPixel(int x, int y) {
            return GetCellFromPixel(FindRowViewportAt(y), FindColumnViewportAt(x), x, y);
        }

        /// <summary>
        /// Returns a 1x1 range at the row segment's Origin and the column segment's Index. If
        /// either axis has no segment at that pixel, it returns (-1, -1, 0, 0).
        /// </summary>
        public Model.CellRange GetCellFromPixel(int rowViewportIndex, int columnViewportIndex, int x, int y) {
            global::BandRange rowSegment = FindRowPaneSegment(rowViewportIndex, y);
            global::ColumnSegment columnSegment = FindColumnPaneSegment(columnViewportIndex, x);
            if (rowSegment != null && columnSegment != null) {
                return new Model.CellRange(rowSegment.Origin, columnSegment.Index, 1, 1);
            }
            return new Model.CellRange(-1, -1, 0, 0);
        }

        /// <summary>
        /// Hit-tests a printed page by walking rows and columns from 0. It adds each one's size,
        /// scaled by the printing zoom and truncated to int, until the running band contains the
        /// point. Hidden rows and columns count as 0.
        /// </summary>
        internal Model.CellRange GetPrintCellRange(Graphics g, SheetView sheet, int x, int y) {
            // When formulas are displayed, fixed column widths are doubled. Best-fit column widths
            // do not get this factor.
            int formulaWidthFactor = sheet.Worksheet.View.DisplayFormulas ? 2 : 1;
            float printZoom = sheet.PrintInfo.PrintingZoomFactor;
            global::BandRange rowSegment = new global::BandRange(-1, -1, -1);
            global::ColumnSegment columnSegment = new global::ColumnSegment(-1, -1, -1);
            int row = 0;
            int rowTop = 0;
            while (row <= sheet.RowCount - 1) {
                int rowHeight;
                // Best-fit printing measures each visible row with the graphics object. Otherwise
                // the stored row height is scaled.
                if (sheet.PrintInfo.BestFitRows) {
                    rowHeight = (int)(sheet.GetRowVisible(row) ? sheet.GetPreferredPrintRowHeight(g, row) * printZoom : 0f);
                } else {
                    rowHeight = (int)(sheet.GetRowVisible(row) ? sheet.GetRowHeight(row) * printZoom : 0f);
                }
                // A filtered-out row cannot be hit, but its height is still added to rowTop.
                // Example: rows 0 to 2 are 20 high and row 1 is filtered out. Row 2 then spans 40
                // to 60, and a y of 30 matches no row.
                if (sheet.RowFilter == null || !sheet.RowFilter.IsRowFilteredOut(row)) {
                    rowSegment = new global::BandRange(row, rowTop, rowHeight);
                    if (rowSegment.ContainsIndex(y)) {
                        break;
                    }
                }
                row++;
                rowTop += rowHeight;
            }
            int column = 0;
            int columnLeft = 0;
            while (column <= sheet.ColumnCount - 1) {
                int columnWidth;
                if (sheet.PrintInfo.BestFitCols || sheet.PrintInfo.useBestFitCols) {
                    columnWidth = (int)(sheet.GetColumnVisible(column) ? sheet.GetPreferredPrintColumnWidth(g, column) * printZoom : 0f);
                } else {
                    columnWidth = (int)(sheet.GetColumnVisible(column) ? sheet.GetColumnWidth(column) * printZoom * formulaWidthFactor : 0f);
                }
                // Columns have no filter check, so every column, hidden ones at width 0 included,
                // is tested against x.
                columnSegment = new global::ColumnSegment(column, columnLeft, columnWidth);
                if (columnSegment.Contains(x)) {
                    break;
                }
                column++;
                columnLeft += columnWidth;
            }
            // The result is 1-based. If no band matched, the last segment built is used. With zero
            // rows or columns, Origin or Index stays -1, which gives 0.
            return new Model.CellRange(rowSegment.Origin + 1, columnSegment.Index + 1, 1, 1);
        }

        /// <summary>
        /// Resolves the column viewport from x, then hit-tests the column header.
        /// </summary>
        public Model.CellRange GetColumnHeaderCellFromPixel(int x, int y) {
            return GetColumnHeaderCellFromPixel(FindColumnViewportAt(x), x, y);
        }

        /// <summary>
        /// The row comes from the column-header bands through FindRowPane, not from a data
        /// viewport. The column comes from the given column viewport. A miss on either axis gives
        /// (-1, -1, 0, 0).
        /// </summary>
        public Model.CellRange GetColumnHeaderCellFromPixel(int columnViewportIndex, int x, int y) {
            global::BandRange rowSegment = FindRowPane(y);
            global::ColumnSegment columnSegment = FindColumnPaneSegment(columnViewportIndex, x);
            if (rowSegment != null && columnSegment != null) {
                return new Model.CellRange(rowSegment.Origin, columnSegment.Index, 1, 1);
            }
            return new Model.CellRange(-1, -1, 0, 0);
        }

        /// <summary>
        /// Resolves the row viewport from y, then hit-tests the row header.
        /// </summary>
        public Model.CellRange GetRowHeaderCellFromPixel(int x, int y) {
            return GetRowHeaderCellFromPixel(FindRowViewportAt(y), x, y);
        }

        /// <summary>
        /// The row comes from the given row viewport and the column from the row-header bands
        /// through FindColumnPane. A miss gives (-1, -1, 0, 0).
        /// </summary>
        public Model.CellRange GetRowHeaderCellFromPixel(int rowViewportIndex, int x, int y) {
            global::BandRange rowSegment = FindRowPaneSegment(rowViewportIndex, y);
            global::ColumnSegment columnSegment = FindColumnPane(x);
            if (rowSegment != null && columnSegment != null) {
                return new Model.CellRange(rowSegment.Origin, columnSegment.Index, 1, 1);
            }
            return new Model.CellRange(-1, -1, 0, 0);
        }

        /// <summary>
        /// No span clipping is requested. A spanned cell whose span mode is not 2 yields the whole
        /// span's rectangle.
        /// </summary>
        public Rectangle GetCellRectangle(int rowViewportIndex, int columnViewportIndex, int row, int column) {
            return GetCellRectangleInternal(rowViewportIndex, columnViewportIndex, row, column, false, -1, -1);
        }

        /// <summary>
        /// The height comes from the row's segment in the row viewport. The width covers the whole
        /// column viewport from the layout. A row not laid out there gives Rectangle.Empty.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public Rectangle GetRowRectangle(int rowViewportIndex, int columnViewportIndex, int row) {
            global::BandRange rowSegment = GetRowPaneSegment(rowViewportIndex, row);
            if (rowSegment == null) {
                return Rectangle.Empty;
            }
            global::GridLayout2 layout = GetViewportLayout(true);
            return new Rectangle(layout.GetColumnStart(columnViewportIndex), rowSegment.Start, layout.GetColumnSize(columnViewportIndex), rowSegment.Count);
        }

        /// <summary>
        /// The width comes from the column's segment. The height covers the whole row viewport. A
        /// column not laid out there gives Rectangle.Empty.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public Rectangle GetColumnRectangle(int rowViewportIndex, int columnViewportIndex, int column) {
            global::ColumnSegment columnSegment = GetColumnPaneSegment(columnViewportIndex, column);
            if (columnSegment == null) {
                return Rectangle.Empty;
            }
            global::GridLayout2 layout = GetViewportLayout(true);
            return new Rectangle(columnSegment.Start, layout.GetRowStart(rowViewportIndex), columnSegment.Width, layout.GetRowSize(rowViewportIndex));
        }

        /// <summary>
        /// Returns a cell's pixel rectangle in a viewport. Negative sentinel viewport indices route
        /// to the corner, header and footer methods. Cells in a span whose mode is not 2 use the
        /// span's view bounds. All other cells use their row and column segments.
        /// </summary>
        private Rectangle GetCellRectangleInternal(int rowViewportIndex, int columnViewportIndex, int row, int column, bool clipToSpanAnchor, int lastRow, int lastColumn) {
            // -10 on both axes selects the corner, -10 on the row axis the column header, -10 on
            // the column axis the row header, and -11 on the row axis the column footer.
            if (rowViewportIndex == -10 && columnViewportIndex == -10) {
                return GetCornerCellRectangle(row, column);
            }
            if (rowViewportIndex == -10) {
                return GetColumnHeaderCellRectangle(columnViewportIndex, row, column);
            }
            if (columnViewportIndex == -10) {
                return GetRowHeaderCellRectangle(rowViewportIndex, row, column);
            }
            if (rowViewportIndex == -11) {
                return GetColumnFooterCellRectangle(columnViewportIndex, row, column);
            }
            // Spans of mode 2 are skipped and the cell is measured on its own.
            global::CellSpanInfo span = GetSpanSegment(rowViewportIndex, columnViewportIndex, row, column);
            if (span != null && span.Mode != 2) {
                // With clipping, only a mode-0 span larger than one cell is used. The requested
                // row must equal span.Column and the column must equal span.Row. Any other span
                // falls through to the plain cell rectangle below.
                if (clipToSpanAnchor) {
                    if (span.Mode == 0 && (span.ColumnCount > 1 || span.RowCount > 1) && (span.Column == row && span.Row == column)) {
                        int spanX = span.ViewColumn;
                        int spanWidth;
                        // If the span runs past lastColumn, the width stops at that column's right
                        // edge. Example: the span starts at pixel 100 and the end segment starts
                        // at 150 with width 40, so the width is 90. Rows are cut at lastRow the
                        // same way.
                        if (lastColumn >= 0 && span.Row + span.RowCount > lastColumn) {
                            global::ColumnSegment endColumn = GetColumnPaneSegment(columnViewportIndex, lastColumn);
                            spanWidth = endColumn.Start + endColumn.Width - spanX;
                        } else {
                            spanWidth = span.ViewColumnCount;
                        }
                        int spanY = span.ViewRow;
                        int spanHeight;
                        if (lastRow >= 0 && span.Column + span.ColumnCount > lastRow) {
                            global::BandRange endRow = GetRowPaneSegment(rowViewportIndex, lastRow);
                            spanHeight = endRow.Start + endRow.Count - spanY;
                        } else {
                            spanHeight = span.ViewRowCount;
                        }
                        return new Rectangle(spanX, spanY, spanWidth, spanHeight);
                    }
                } else {
                    return new Rectangle(span.ViewColumn, span.ViewRow, span.ViewColumnCount, span.ViewRowCount);
                }
            }
            // A row or column with no segment in these viewports gives Rectangle.Empty.
            global::BandRange rowSegment = GetRowPaneSegment(rowViewportIndex, row);
            global::ColumnSegment columnSegment = GetColumnPaneSegment(columnViewportIndex, column);
            if (rowSegment == null || columnSegment == null) {
                return Rectangle.Empty;
            }
            return new Rectangle(columnSegment.Start, rowSegment.Start, columnSegment.Width, rowSegment.Count);
        }

        /// <summary>
        /// Converts a CellRange into a Reference from its two corners and measures it without
        /// header placement or trailing space.
        /// </summary>
        internal Rectangle GetRangeRectangle(int rowViewportIndex, int columnViewportIndex, Model.CellRange range) {
            int markerWidth, markerHeight;
            bool rowsCollapsed, columnsCollapsed;
            return CalculateRangeRectangle(rowViewportIndex, columnViewportIndex, new GrapeCity.Spreadsheet.Reference(range.Row, range.Column, range.Row2, range.Column2), false, out markerWidth, out markerHeight, out rowsCollapsed, out columnsCollapsed, false);
        }

        /// <summary>
        /// Measures a Reference with the same settings as GetRangeRectangle.
        /// </summary>
        internal Rectangle GetReferenceRectangle(int rowViewportIndex, int columnViewportIndex, GrapeCity.Spreadsheet.Reference reference) {
            int markerWidth, markerHeight;
            bool rowsCollapsed, columnsCollapsed;
            return CalculateRangeRectangle(rowViewportIndex, columnViewportIndex, reference, false, out markerWidth, out markerHeight, out rowsCollapsed, out columnsCollapsed, false);
        }

        /// <summary>
        /// Returns the pixel rectangle of a reference inside one viewport, clipped to what the
        /// viewport shows. A single visible cell, span handling included, is measured directly. The
        /// header path reports marker sizes. Fully collapsed rows or columns next to visible ones
        /// are given a 1-pixel size and reported through the collapsed flags. Anything that shows
        /// nothing gives Rectangle.Empty.
        /// </summary>
        internal Rectangle CalculateRangeRectangle(int rowViewportIndex, int columnViewportIndex, GrapeCity.Spreadsheet.Reference reference, bool fromHeaders, out int markerWidth, out int markerHeight, out bool rowsCollapsed, out bool columnsCollapsed, bool includeTrailing) {
            markerWidth = 0;
            markerHeight = 0;
            rowsCollapsed = columnsCollapsed = false;
            if (reference.IsEmpty()) {
                return Rectangle.Empty;
            }
            SheetView sheet = GetSheetView();
            // The reference is passed by ref, so every later step uses the range ExpandReference
            // leaves.
            sheet.ExpandReference(ref reference);
            int x = 0;
            int y = 0;
            int width = 0;
            int height = 0;
            // The direct path is taken only when the one cell has a non-zero row height and column
            // width. A hidden single cell goes through the range logic, which can report it as
            // collapsed.
            if (reference.IsOneCell() && sheet.GetRowHeight(reference.Row) > 0 && sheet.GetColumnWidth(reference.Column) > 0) {
                Rectangle cellBounds = GetCellRectangleInternal(rowViewportIndex, columnViewportIndex, reference.Row, reference.Column, true, -1, -1);
                x = cellBounds.X;
                y = cellBounds.Y;
                width = cellBounds.Width;
                height = cellBounds.Height;
            } else {
                global::ColumnSegmentList columnPane = GetColumnPane(columnViewportIndex, true);
                global::RowSegmentList rowPane = GetRowPane(rowViewportIndex, true);
                global::GridLayout2 layout = GetViewportLayout(true);
                // Header placement does not clip to the viewport. For rows scrolled above the top,
                // y is the header height minus their total height. Example: header 20 and three
                // rows of 20 above the top gives y = -40. Columns are handled the same way with
                // the row-header width.
                if (fromHeaders) {
                    int headerTopRow = GetViewportTopRow(rowViewportIndex);
                    if (headerTopRow > reference.Row) {
                        for (int hiddenRow = reference.Row; hiddenRow < headerTopRow; hiddenRow++) {
                            y += sheet.GetRowHeight(hiddenRow);
                        }
                        y = GetColumnHeaderHeight() - y;
                    } else {
                        global::BandRange headerRowSegment = GetRowPaneSegment(rowViewportIndex, reference.Row);
                        if (headerRowSegment == null) {
                            markerWidth = 0;
                            markerHeight = 0;
                            return Rectangle.Empty;
                        }
                        y = headerRowSegment.Start;
                    }
                    // The marker height is half the first row's height. The marker width is the
                    // first column's width, capped at 17.
                    markerHeight = sheet.GetRowHeight(reference.Row) >> 1;
                    int headerLeftColumn = GetViewportLeftColumn(columnViewportIndex);
                    if (headerLeftColumn > reference.Column) {
                        for (int hiddenColumn = reference.Column; hiddenColumn < headerLeftColumn; hiddenColumn++) {
                            x += sheet.GetColumnWidth(hiddenColumn);
                        }
                        x = GetRowHeaderWidth() - x;
                    } else {
                        global::ColumnSegment headerColumnSegment = GetColumnPaneSegment(columnViewportIndex, reference.Column);
                        if (headerColumnSegment == null) {
                            markerWidth = 0;
                            markerHeight = 0;
                            return Rectangle.Empty;
                        }
                        x = headerColumnSegment.Start;
                    }
                    markerWidth = sheet.GetColumnWidth(reference.Column);
                    if (markerWidth > 17) {
                        markerWidth = 17;
                    }
                    // The header rectangle's size is the sum over the whole reference, including
                    // rows and columns outside the viewport.
                    for (int rangeRow = reference.Row; rangeRow <= reference.Row2; rangeRow++) {
                        height += sheet.GetRowHeight(rangeRow);
                    }
                    for (int rangeColumn = reference.Column; rangeColumn <= reference.Column2; rangeColumn++) {
                        width += sheet.GetColumnWidth(rangeColumn);
                    }
                    return new Rectangle(x, y, width, height);
                }
                // When trailing rows or columns do not stick to the edge, or the -1 viewport has
                // pinned items, the last segment in the pane sets the bound. Otherwise the
                // viewport's bottom row or right column does.
                int lastPaneColumn = -1;
                int lastPaneRow = -1;
                if (!sheet.IsTrailingColumnStickToEdge() || (columnViewportIndex == -1 && IsPinnedColumnAvailable())) {
                    if (columnPane != null && columnPane.Count > 0) {
                        lastPaneColumn = columnPane[columnPane.Count - 1].Index;
                    }
                }
                if (!sheet.IsTrailingRowStickToEdge() || (rowViewportIndex == -1 && IsPinnedRowAvailable())) {
                    if (rowPane != null && rowPane.Count > 0) {
                        lastPaneRow = rowPane[rowPane.Count - 1].Origin;
                    }
                }
                int rightColumn = lastPaneColumn != -1 ? lastPaneColumn : GetViewportRightColumn(columnViewportIndex);
                int bottomRow = lastPaneRow != -1 ? lastPaneRow : GetViewportBottomRow(rowViewportIndex);
                // The reference is clipped to the viewport's first and last row and column. Then
                // indices with no pane segment are trimmed from both ends. Example: rows 3 to 9
                // with rows 3 and 9 not laid out become 4 to 8. If nothing remains, the result is
                // empty.
                if (!reference.IsEmpty()) {
                    int firstRow = Math.Max(reference.Row, GetViewportTopRow(rowViewportIndex));
                    int lastRow = Math.Min(reference.Row2, bottomRow);
                    int firstColumn = Math.Max(reference.Column, GetViewportLeftColumn(columnViewportIndex));
                    int lastColumn = Math.Min(reference.Column2, rightColumn);
                    if (lastColumn >= sheet.ColumnCount) {
                        lastColumn = sheet.ColumnCount - 1;
                    }
                    while (firstRow <= lastRow && GetRowPaneSegment(rowViewportIndex, firstRow) == null) {
                        firstRow++;
                    }
                    while (lastRow >= firstRow && GetRowPaneSegment(rowViewportIndex, lastRow) == null) {
                        lastRow--;
                    }
                    while (firstColumn <= lastColumn && GetColumnPaneSegment(columnViewportIndex, firstColumn) == null) {
                        firstColumn++;
                    }
                    while (lastColumn >= firstColumn && GetColumnPaneSegment(columnViewportIndex, lastColumn) == null) {
                        lastColumn--;
                    }
                    reference = new GrapeCity.Spreadsheet.Reference(firstRow, firstColumn, lastRow, lastColumn);
                    if (firstRow > lastRow || firstColumn > lastColumn) {
                        return Rectangle.Empty;
                    }
                }
                markerHeight = 0;
                markerWidth = 0;
                // These checks return empty when every visible row ends above the viewport top,
                // when every visible column ends left of the viewport, or when the first visible
                // row or column lies past the bottom row or right column, or sits on it without a
                // segment. A reference row or column of -1 skips the first two checks.
                int viewportTopRow = GetViewportTopRow(rowViewportIndex);
                int firstVisibleRow = FindVisibleRow(reference.Row, false);
                int lastVisibleRow = FindPreviousVisibleRow(reference.Row2, false);
                int firstVisibleColumn = GetVisibleColumn(reference.Column, false, false);
                int lastVisibleColumn = FindPreviousVisibleColumn(reference.Column2, false, false);
                if (lastVisibleRow < viewportTopRow && reference.Row != -1) {
                    return Rectangle.Empty;
                }
                int viewportLeftColumn = GetViewportLeftColumn(columnViewportIndex);
                if (lastVisibleColumn < viewportLeftColumn && reference.Column != -1) {
                    return Rectangle.Empty;
                }
                if (firstVisibleRow > bottomRow) {
                    return Rectangle.Empty;
                }
                if (firstVisibleRow == bottomRow) {
                    global::BandRange bottomSegment = GetRowPaneSegment(rowViewportIndex, bottomRow);
                    if (bottomSegment == null) {
                        return Rectangle.Empty;
                    }
                }
                if (firstVisibleColumn > rightColumn) {
                    return Rectangle.Empty;
                }
                if (firstVisibleColumn == rightColumn) {
                    global::ColumnSegment rightSegment = GetColumnPaneSegment(columnViewportIndex, rightColumn);
                    if (rightSegment == null) {
                        return Rectangle.Empty;
                    }
                }
                global::ColumnSegment startColumnSegment = null;
                // In right-to-left layout, columns run leftwards. The left pixel edge then comes
                // from the last visible column, and the width runs to the first column. If the
                // start segment is missing, the viewport's own start is used.
                if (IsRightToLeftLayout()) {
                    startColumnSegment = GetColumnPaneSegment(columnViewportIndex, FindPreviousVisibleColumn(reference.Column2, false, false));
                } else {
                    startColumnSegment = GetColumnPaneSegment(columnViewportIndex, GetVisibleColumn(reference.Column, false, false));
                }
                global::BandRange startRowSegment = GetRowPaneSegment(rowViewportIndex, FindVisibleRow(reference.Row, false));
                if (startColumnSegment != null) {
                    x = startColumnSegment.Start;
                } else {
                    x = layout.GetColumnStart(columnViewportIndex);
                }
                if (startRowSegment != null) {
                    y = startRowSegment.Start;
                } else {
                    y = layout.GetRowStart(rowViewportIndex);
                }
                int sheetRowCount = sheet.RowCount;
                // A row of -1 means the range covers all rows, so it ends at the last sheet row.
                // An end past the sheet is clamped to the last row. Columns are handled the same
                // way below.
                int endRow = reference.Row != -1 ? reference.Row2 : sheetRowCount - 1;
                if (endRow >= sheetRowCount) {
                    endRow = sheetRowCount - 1;
                }
                global::BandRange endRowSegment = GetRowPaneSegment(rowViewportIndex, endRow);
                int sheetColumnCount = sheet.ColumnCount;
                int endColumn = reference.Column != -1 ? reference.Column2 : sheetColumnCount - 1;
                if (endColumn >= sheetColumnCount) {
                    endColumn = sheetColumnCount - 1;
                }
                global::ColumnSegment endColumnSegment = null;
                if (IsRightToLeftLayout()) {
                    endColumnSegment = GetColumnPaneSegment(columnViewportIndex, reference.Column);
                } else {
                    endColumnSegment = GetColumnPaneSegment(columnViewportIndex, endColumn);
                }
                // The width runs from x to the end segment's right edge. Without an end segment,
                // the width is the full viewport when the reference reaches the right column, and
                // 0 otherwise.
                if (endColumnSegment != null) {
                    width = endColumnSegment.Start - x + endColumnSegment.Width;
                } else {
                    width = reference.Column2 >= rightColumn ? layout.GetColumnSize(columnViewportIndex) : 0;
                }
                // A zero width on a frozen column, or where the pinned check matches this
                // viewport, counts as collapsed. If a neighbouring visible column has a segment
                // with width, the width becomes 1, so the collapsed range still shows as a line.
                if (width == 0) {
                    if (endColumn < sheet.FrozenColumnCount || (ContainsPinnedIndex(endColumn, layout.RowBands) ? columnViewportIndex == -1 : !(columnViewportIndex == -1))) {
                        columnsCollapsed = true;
                        global::ColumnSegment neighbourColumnSegment = null;
                        int neighbourColumn = GetVisibleColumn(endColumn, false, false);
                        if (sheet.GetColumnWidth(neighbourColumn) > 0) {
                            neighbourColumnSegment = GetColumnPaneSegment(columnViewportIndex, neighbourColumn);
                        }
                        if (neighbourColumnSegment != null && neighbourColumnSegment.Width > 0) {
                            width = 1;
                        } else {
                            neighbourColumn = FindPreviousVisibleColumn(reference.Column, false, false);
                            if (sheet.GetColumnWidth(neighbourColumn) > 0) {
                                neighbourColumnSegment = GetColumnPaneSegment(columnViewportIndex, neighbourColumn);
                            }
                            if (neighbourColumnSegment != null && neighbourColumnSegment.Width > 0) {
                                width = 1;
                            }
                        }
                    }
                }
                // The height runs from y to the end segment's bottom. When includeTrailing is
                // true, the segment's Trailing amount is added.
                if (endRowSegment != null) {
                    height = endRowSegment.Start - y + endRowSegment.Count + (includeTrailing ? endRowSegment.Trailing : 0);
                } else {
                    height = reference.Row2 >= bottomRow ? layout.GetRowSize(rowViewportIndex) : 0;
                }
                // Zero height gets the same collapsed treatment as zero width. It sets
                // rowsCollapsed and uses 1 pixel when a neighbouring visible row has a segment
                // with height.
                if (height == 0) {
                    if (endRow < sheet.FrozenRowCount || (ContainsPinnedIndex(endRow, layout.ColumnBands) ? rowViewportIndex == -1 : !(rowViewportIndex == -1))) {
                        rowsCollapsed = true;
                        global::BandRange neighbourRowSegment = null;
                        int neighbourRow = FindVisibleRow(endRow, false);
                        if (sheet.GetRowHeight(neighbourRow) > 0) {
                            neighbourRowSegment = GetRowPaneSegment(rowViewportIndex, neighbourRow);
                        }
                        if (neighbourRowSegment != null && neighbourRowSegment.Count > 0) {
                            height = 1;
                        } else {
                            neighbourRow = FindPreviousVisibleRow(reference.Row, false);
                            if (sheet.GetRowHeight(neighbourRow) > 0) {
                                neighbourRowSegment = GetRowPaneSegment(rowViewportIndex, neighbourRow);
                            }
                            if (neighbourRowSegment != null && neighbourRowSegment.Count > 0) {
                                height = 1;
                            }
                        }
                    }
                }
            }
            // In right-to-left layout, the rectangle is shifted one pixel right.
            if (IsRightToLeftLayout()) {
                x++;
            }
            // A rectangle with either side still 0 is returned as Rectangle.Empty, so callers
            // never get a degenerate rectangle.
            if (width == 0 || height == 0) {
                return Rectangle.Empty;
            }
            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Returns the pixel position reached by starting at span.ViewRow and adding the heights of
        /// rows from span.Column up to, but not including, row. Example: ViewRow 50 and two rows of
        /// 20 before row gives 90.
        /// </summary>
        private int GetRowBottomEdge(global::CellSpanInfo span, int row) {
            SheetView sheet = GetSheetView();
            int index = span.Column;
            int position = span.ViewRow;
            while (index < row) {
                position += sheet.GetRowHeight(index++);
            }
            return position;
        }

        /// <summary>
        /// Returns the pixel position reached by starting at span.ViewColumn and adding the widths
        /// of columns from span.Row up to, but not including, column.
        /// </summary>
        private int GetColumnLeftEdge(global::CellSpanInfo span, int column) {
            SheetView sheet = GetSheetView();
            int index = span.Row;
            int position = span.ViewColumn;
            while (index < column) {
                position += sheet.GetColumnWidth(index++);
            }
            return position;
        }

        /// <summary>
        /// Starts from the span's total view width and subtracts the widths of columns after
        /// column, counting down from span.Row + span.RowCount - 1. Example: widths 10, 20 and 30
        /// give a total of 60, and asking for the middle column gives 30.
        /// </summary>
        private int GetColumnRightEdge(global::CellSpanInfo span, int column) {
            SheetView sheet = GetSheetView();
            int index = span.Row + span.RowCount - 1;
            int size = span.ViewColumnCount;
            while (index > column) {
                size -= sheet.GetColumnWidth(index--);
            }
            return size;
        }

        /// <summary>
        /// Starts from the span's total view height and subtracts the heights of rows after row,
        /// counting down from span.Column + span.ColumnCount - 1. The result is a height measured
        /// from the span's top, not an absolute position.
        /// </summary>
        private int GetRowTopEdge(global::CellSpanInfo span, int row) {
            SheetView sheet = GetSheetView();
            int index = span.Column + span.ColumnCount - 1;
            int size = span.ViewRowCount;
            while (index > row) {
                size -= sheet.GetRowHeight(index--);
            }
            return size;
        }

        /// <summary>
        /// Steps back one row, then skips hidden rows, but never goes below 0. Row 0 is returned
        /// even when hidden, and an input of 0 gives 0.
        /// </summary>
        internal int GetPreviousVisibleRow(int row) {
            SheetView sheet = GetSheetView();
            if (row > 0) {
                row--;
            }
            while (row > 0 && !sheet.GetRowVisible(row)) {
                row--;
            }
            return row;
        }

        /// <summary>
        /// Steps forward one row, then skips hidden rows. The result can equal RowCount when no
        /// visible row follows, so callers must check it against the range.
        /// </summary>
        internal int GetNextVisibleRow(int row) {
            SheetView sheet = GetSheetView();
            int rowCount = sheet.RowCount;
            if (row < rowCount) {
                row++;
            }
            while (row < rowCount && !sheet.GetRowVisible(row)) {
                row++;
            }
            return row;
        }

        /// <summary>
        /// Steps back one column, then skips hidden columns, stopping at 0 even when column 0 is
        /// hidden.
        /// </summary>
        internal int GetPreviousVisibleColumn(int column) {
            SheetView sheet = GetSheetView();
            if (column > 0) {
                column--;
            }
            while (column > 0 && !sheet.GetColumnVisible(column)) {
                column--;
            }
            return column;
        }
    }
}
