/*
 * Moves a row viewport of the active sheet to a new top row and pixel offset, repaints what
 * changed, adds and removes row and column viewports, and draws the split bars between panes.
 * ApplyViewportScroll clamps the request against frozen rows, the scroll bar range and the
 * vertical layout engine. It then stops filter-bar and cell editing, writes the result into
 * SpreadViewportInfo and syncs the scroll bar. Finally it either blits the moved pixels with
 * ScrollWindow or invalidates, and pushes the new position to the drawing and notes containers.
 * AddViewport and RemoveViewport rebuild the parallel per-pane arrays of SpreadViewportInfo around
 * one index, then reset layout and scroll bars when the active sheet changed. SpreadViewportInfo
 * is the shared state: every per-pane array is indexed by the same pane number, and isLayoutLocked
 * makes ApplyViewportScroll return at once while a row-header resize relayouts.
 */
using System;
using System.Drawing;
using System.ComponentModel;

using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread {
    public partial class SpreadView {
        /// <summary>
        /// Scrolls row viewport rowViewportIndex so that its top is row rowViewportTopRow plus
        /// rowViewportTopOffset pixels. force treats an unchanged position as changed,
        /// skipFilterBarCheck and skipStopEditing bypass the editing stops that can abort the move,
        /// and clickEdit also admits index -1. paneBlocks is read at rowViewportIndex + 1, so pane
        /// -1 maps to slot 0 of that list.
        /// </summary>
        private void ApplyViewportScroll(int rowViewportIndex, int rowViewportTopRow, int rowViewportTopOffset, bool skipFilterBarCheck, bool skipStopEditing, bool force, bool clickEdit = false) {
            // isLayoutLocked is set while ResetLayout runs after a row-header auto-width change
            // further down, so a call nested inside that relayout does nothing.
            if (isLayoutLocked) {
                return;
            }

            // Any drop-down open on the control is closed before the view moves.
            RalraNo fp = this.spreadControl;
            if (fp != null && fp.toolStripDropDown != null) {
                fp.toolStripDropDown.Close();
            }

            InvalidateDragFillArea();

            this.SplitBoxLocation = Point.Empty;

            SheetView sheetView = this.GetSheetView();
            // Negative indexes are rejected, except -1 when clickEdit is true; a missing sheet
            // view also makes the call a no-op.
            if (sheetView == null || rowViewportIndex < (clickEdit ? -1 : 0)) {
                return;
            }

            // Preview and edit state are cleared before the move and refreshed again with (true,
            // true) after the new position is applied.
            RefreshSelectionPreview(sheetView, false, false);
            ClearActiveEditState();

            SpreadViewportInfo vpInfo = this.GetActiveViewportInfo();
            bool isPivotCellViewEditor = ((GrapeCity.Spreadsheet.ISheet)sheetView.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.PivotTable;

            // An index at or beyond RowPaneCount is ignored. With two row panes, valid indexes are
            // 0 and 1, plus -1 when clickEdit allows it.
            if (rowViewportIndex >= vpInfo.RowPaneCount) {
                return;
            }

            // The current top row is read before anything is written, so it serves as the "before"
            // value for every change test below.
            int rowViewportTopRow_CurrentTopRow = vpInfo.GetTopRow(rowViewportIndex);
            // Non-pivot sheets whose IsRowVisibleAvailable is false stop here whenever the current
            // top row is at most RowCount.
            if (!isPivotCellViewEditor && ! sheetView.IsRowVisibleAvailable && rowViewportTopRow_CurrentTopRow <= sheetView.RowCount) {
                return;
            }

            if (this.ActiveNoteRenderer != null && ActiveNoteRenderer.IsValid) {
                ActiveNoteRenderer.ForceLayout();
            }

            // checkProtection picks one of two scrolling models. When it is true, scroll bar
            // values are row indexes and are compared to rows directly. When it is false, they are
            // pixel positions converted through contentVerticalLayoutEngine, and the pixel offset
            // within a row matters.
            bool checkProtection = HasVerticalChildRelations() || sheetView.HasDefaultStyle;
            // vpChanged starts true when forced or when the requested top row differs from the
            // current one.
            bool vpChanged = force || !(rowViewportTopRow_CurrentTopRow == rowViewportTopRow);
            // The pixel offset counts as a change only for the anchorRow7 pane, in the pixel
            // model, or when HasDefaultStyle is set; otherwise only whole-row moves count.
            if (rowViewportIndex == anchorRow7 || !checkProtection || sheetView.HasDefaultStyle) {
                vpChanged |= !(rowViewportTopOffset == this.GetViewportTopOffset(rowViewportIndex));
            }
            if (vpChanged) {

                // Dirty rectangles gathered so far are painted out before the geometry changes, so
                // they are not drawn against the new layout.
                if (collectDirtyRects) {
                    FlushPendingRepaint(true);
                }

                // rootSpread is the workbook's active view; its filter bar and cell editor are
                // stopped below together with this view's.
                SpreadView rootSpread = GetRootWorkbook().activeSpreadView;

                int rowViewportTopRow_Calculated;
                // With a top frozen edge, the requested row is used as given, only capped at
                // RowCount - 1, with no frozen-row floor and no scroll bar limit. On an empty
                // sheet that cap is -1.
                if (frozenEdgeMode == DragEdge.Top) {
                    rowViewportTopRow_Calculated = rowViewportTopRow;
                    rowViewportTopRow_Calculated = Math.Min(sheetView.RowCount - 1, rowViewportTopRow_Calculated);

                } else {
                    // FrozenRowCount is taken as 0 whenever HasSheetView() returns true, so no
                    // frozen floor applies in that case.
                    int FrozenRowCount = HasSheetView() ? 0 : sheetView.FrozenRowCount;
                    if (checkProtection) {
                        if (rowViewportIndex >= 0) {
                            int viewportMaxTopRow;
                            if (this.VerticalScrollBars != null) {
                                // Largest top row the bar can reach in row units. Example: Maximum
                                // 99 and LargeChange 20 give 99 - 20 + 1 = 80.
                                viewportMaxTopRow = VerticalScrollBars[rowViewportIndex].Maximum - VerticalScrollBars[rowViewportIndex].LargeChange + 1;

                                // Past the bar's reachable maximum, and with ScrollBarShowMax off,
                                // the limit comes from GetVerticalScrollRow instead of the bar.
                                if (rowViewportTopRow > viewportMaxTopRow && this.ScrollBarShowMax == false) {
                                    viewportMaxTopRow = GetVerticalScrollRow(rowViewportIndex, true);
                                }
                            } else {
                                viewportMaxTopRow = GetVerticalScrollRow(rowViewportIndex, true);
                            }
                            // While layout is suspended only the frozen floor applies. Otherwise
                            // the row is clamped into [FrozenRowCount, max]. Example: 2 frozen
                            // rows and max 80 turn a request of 90 into 80 and a request of 1 into
                            // 2.
                            rowViewportTopRow_Calculated = this.LayoutSuspended ? System.Math.Max(FrozenRowCount, rowViewportTopRow) : Math.Max(FrozenRowCount, Math.Min(rowViewportTopRow, viewportMaxTopRow));
                        } else {
                            // A negative pane index addresses the frozen area, so the row is
                            // capped at its last frozen row, FrozenRowCount - 1.
                            rowViewportTopRow_Calculated = Math.Min(rowViewportTopRow, FrozenRowCount - 1);
                        }
                    } else {
                        // A request inside the frozen rows drops the offset. A scrollable pane
                        // then starts at the first non-frozen row, while the frozen pane keeps the
                        // requested row.
                        if (rowViewportTopRow < FrozenRowCount) {
                            rowViewportTopOffset = 0;

                            if (rowViewportIndex >= 0) {
                                rowViewportTopRow_Calculated = FrozenRowCount;
                            }
                            else {
                                rowViewportTopRow_Calculated = rowViewportTopRow;
                            }

                        } else {
                            // Negative offsets are raised to 0 before conversion to pixels.
                            rowViewportTopOffset = Math.Max(rowViewportTopOffset, 0);

                            // The row is first clamped into [0, RowCount - 1]. Its pixel top plus
                            // the offset is then capped by the pane's pixel scroll limit. Example:
                            // row 10 starting at 200 px with offset 5 gives 205.
                            rowViewportTopRow_Calculated = Math.Max(0, Math.Min(rowViewportTopRow, sheetView.RowCount- 1));
                            int topOffset = Math.Min(this.contentVerticalLayoutEngine.GetItemBounds(rowViewportTopRow_Calculated).Top + rowViewportTopOffset, GetVerticalScrollRow(rowViewportIndex, true));
                            // The pixel position may not rise above the first non-frozen row, so
                            // frozen rows are never scrolled under.
                            if (FrozenRowCount > 0) {
                                int topOfNonFrozenRows = this.contentVerticalLayoutEngine.GetItemBounds(FrozenRowCount).Top;
                                topOffset = Math.Max(topOfNonFrozenRows, topOffset);
                            }

                            int excessOffset;
                            // Converts the pixel position back into a row and the pixels into it.
                            // Example: with 20 px rows, 205 gives row 10 and excessOffset 5.
                            rowViewportTopRow_Calculated = contentVerticalLayoutEngine.GetIndexAndOffset(topOffset, out excessOffset);
                            // When the position lands exactly on a row boundary but maps to a
                            // different row than requested, the requested row is kept if the
                            // snapped lookup at that pixel also returns it.
                            if (excessOffset == 0 && rowViewportTopRow_Calculated != rowViewportTopRow) {
                                if (this.contentVerticalLayoutEngine.GetIndexAtSnapped(topOffset, false) == rowViewportTopRow) {
                                    rowViewportTopRow_Calculated = rowViewportTopRow;
                                }
                            }

                            // Moving back or staying put takes the excess as the offset. Moving
                            // forward keeps the smaller of the requested offset and the excess.
                            // Example: requested row 12 offset 8, landing on row 10 with excess 5,
                            // gives offset 5.
                            rowViewportTopOffset = (rowViewportTopRow >= rowViewportTopRow_Calculated) ? excessOffset : Math.Min(rowViewportTopOffset, excessOffset);

                            //Ensure the excess offset does not fall in the frozen rows
                            if (rowViewportTopRow_Calculated < FrozenRowCount) {
                                rowViewportTopRow_Calculated = FrozenRowCount;
                                rowViewportTopOffset = 0;
                            }
                        }
                        // Only the pixel and frozen-request paths write the clamped row back here.
                        // The top-edge and row-unit paths keep the requested row in
                        // rowViewportTopRow and use rowViewportTopRow_Calculated instead.
                        rowViewportTopRow = rowViewportTopRow_Calculated;
                    }
                }

                // When IsSheetViewMissing() is true, an open table view or flyout of the shape
                // renderer is closed.
                if (this.IsSheetViewMissing()) {
                    if (spreadControl._shapeRenderer.TableViewVisible) {
                        spreadControl._shapeRenderer.closeForm(this, false);
                    } else if (spreadControl._shapeRenderer.FlyoutVisible) {
                        spreadControl._shapeRenderer.closeFlyout();
                    }
                }

                // Filter-bar editing is stopped only when row or offset really change. If stopping
                // fails, the whole scroll is abandoned and nothing has been written to vpInfo yet.
                if (rowViewportTopRow_CurrentTopRow != rowViewportTopRow_Calculated || vpInfo.GetTopOffset(rowViewportIndex) != rowViewportTopOffset) {
                    if (!skipFilterBarCheck) {
                        if (FilterBarEditMode && !StopFilterBarEditing()) {
                            return;
                        }
                        // The root view's filter bar is stopped too when it is a different view.
                        if (rootSpread != this && rootSpread != null && rootSpread.FilterBarEditMode && !rootSpread.StopFilterBarEditing()) {
                            return;
                        }
                    }
                }

                // Cell editing on the root view is stopped unless a formula text box exists,
                // overflow editing is allowed, or skipStopEditing is set. A refusal aborts the
                // scroll before any state changes.
                if ((this.formulaTextBox == null) &&
                    (!(EffectiveAllowEditOverflow) && rootSpread != null && !skipStopEditing && rootSpread.StopCellEditing() == false)) {
                    return;
                }

                // Any active hosted child control is deactivated before its pane moves.
                if (this.spreadControl != null && spreadControl.ActiveChildControl != null && spreadControl.ActiveSheet != null && spreadControl.ActiveSheet.ControlContainer != null)
                    spreadControl.ActiveSheet.ControlContainer.DeactivateChild(null);

                // y still holds the top row before the move, because vpInfo is written only
                // further down.
                var y = vpInfo.GetTopRow(rowViewportIndex);

                SpreadChildControlContainer ccc = sheetView.ControlContainer;

                // A jump of more than one row clears the child-control pane states and, below, the
                // shape cache. Example: 10 to 11 keeps both, 10 to 15 clears them.
                if (ccc != null && Math.Abs(rowViewportTopRow - y) > 1) {
                    ccc.ClearPaneStates();
                }
                SpreadShapesContainer shapesContainer = sheetView.DrawingContainer;

                if (shapesContainer != null && Math.Abs(rowViewportTopRow - y) > 1) {
                    shapesContainer.ClearShapeCache();
                }
                // When a validation note is shown, the cells under its shifted rectangle are
                // invalidated so it redraws at the new position.
                if (sheetView.validationNote != null && sheetView.validationNote.destination != null) {
                    if (Math.Abs(rowViewportTopRow - (sheetView.ActiveRowIndex - y)) > -1 ||
                        (sheetView.ValidationsInternal != null && sheetView.ValidationsInternal.IsCleanupRequired == true)) {
                        CellRange Shifted = sheetView.validationNote.ShiftedDestination(sheetView.validationNote.Rectangle, true);
                        if (Shifted != null) {
                            InvalidateCells(Shifted.Row, Shifted.Column, Shifted.RowCount, Shifted.ColumnCount);
                        }
                    }
                }

                // With layout suspended, the new row and offset are only stored and virtual Y
                // recomputed. There is no painting, scroll bar sync or TopRowChanged event, and
                // pane -1 gets no offset write.
                if (this.LayoutSuspended) {
                    vpInfo.SetTopRow(rowViewportIndex, rowViewportTopRow_Calculated);
                    if (rowViewportIndex >= 0) {
                        vpInfo.TopOffset[rowViewportIndex] = rowViewportTopOffset;
                    }
                    vpInfo.UpdatedViewportVirtualY(sheetView);
                } else {
                    // The old offset, old viewport offset and bottom segment index are captured
                    // before the update, for the blit distances and InvalidateRowSpans further
                    // down.
                    int old_TopOffset = 0;
                    int old_vptop = GetViewportTopOffset(rowViewportIndex);
                    int bottomFrozenRowGap = -1; //track the change in bottom frozen row gap when performing vert scroll
                    // While animating, the Index of the last segment in this pane's block list is
                    // recorded, using the same +1 slot mapping as paneBlocks elsewhere.
                    if (IsAnimating) {
                        //Save bottom frozen row gap
                        if (paneBlocks != null) {
                            if (paneBlocks[rowViewportIndex + 1] != null) {
                                int bl = paneBlocks[rowViewportIndex + 1].Count;
                                if (bl > 0) {
                                    SheetSegment layoutManager = paneBlocks[rowViewportIndex + 1][bl - 1];
                                    bottomFrozenRowGap = layoutManager.Index;
                                }
                            }
                        }
                    }
                    // Panes that honour the pixel offset return when neither row nor offset
                    // changed (unless forced), and otherwise store the new offset after saving the
                    // old one.
                    if (rowViewportIndex == anchorRow7 || !checkProtection || sheetView.HasDefaultStyle) {
                        if (!force && vpInfo.GetTopRow(rowViewportIndex) == rowViewportTopRow_Calculated && rowViewportTopOffset == GetViewportTopOffset(rowViewportIndex)) {
                            return;
                        }
                        old_TopOffset = GetViewportTopOffset(rowViewportIndex);
                        SetViewportTopOffset(rowViewportIndex, rowViewportTopOffset);

                    } else {

                        // Panes that scroll in whole rows return when the row is unchanged and
                        // always end with offset 0.
                        if (vpInfo.GetTopRow(rowViewportIndex) == rowViewportTopRow_Calculated) {
                            return;
                        }
                        rowViewportTopOffset = 0;
                    }

                    // old_topRow is the last "before" value; SetTopRow then commits the new row.
                    // Pane -1 needs a full ResetLayout.
                    int old_topRow = vpInfo.GetTopRow(rowViewportIndex);
                    vpInfo.SetTopRow(rowViewportIndex, rowViewportTopRow_Calculated);
                    if (rowViewportIndex == -1) {
                        ResetLayout();
                    }

                    // Scrolling pane 0 resets activeScrollBarIndex to -1.
                    if (rowViewportIndex == 0) {
                        activeScrollBarIndex = -1;
                    }

                    // Virtual Y positions are recomputed from the new top rows before any painting
                    // uses them.
                    vpInfo.UpdatedViewportVirtualY(sheetView);

                    GridLayout layoutData = this.GetRowHeaderPane(true);
                    // Returns before any painting when the view has a parent, the header pane's
                    // FrameY is 0 and the offset did not change. On the row-only path both offsets
                    // are 0, so that test passes whenever the first two hold.
                    if (this.Parent != null && layoutData.FrameY == 0 && old_TopOffset == rowViewportTopOffset) {
                        return;
                    }

                    // The top row is read back from vpInfo so the painting steps below use the
                    // stored value.
                    rowViewportTopRow = vpInfo.GetTopRow(rowViewportIndex);
                    SheetSegment rowLayout = null;
                    // Segment of the new top row in this pane's blocks; its Origin fixes how far
                    // the old pixels move on a downward scroll.
                    if (paneBlocks != null && paneBlocks[rowViewportIndex + 1] != null) {
                        rowLayout = this.paneBlocks[rowViewportIndex + 1].FindSegment(rowViewportTopRow);
                    }

                    // Without a visible note or drag fill, only column header and footer cells
                    // over each selected range plus the row core are invalidated; otherwise
                    // InvalidateRowsCore repaints with both flags set.
                    if (!IsNoteVisible && !IsDragFilling2) {
                        CellRange[] selections = sheetView.GetSelections();
                        for (int i = 0; i < selections.Length; i++) {
                            this.InvalidateColumnHeaderCells(-1, selections[i].Column, -1, selections[i].ColumnCount);
                            this.InvalidateColumnFooterCells(-1, selections[i].Column, -1, selections[i].ColumnCount);
                        }

                        this.InvalidateRowsCore(false, false);
                    } else {
                        this.InvalidateRowsCore(true, true);
                    }

                    if (rowViewportIndex >= 0 && this.VerticalScrollBars != null) {
                        SpreadVScrollBar vScrollBar = this.VerticalScrollBars[rowViewportIndex];

                        if (!isPivotCellViewEditor) {
                            // Top row is clamped to the bar's reach. In the pixel model the
                            // reachable pixel is first turned into a row with GetIndexAt.
                            int ScrollBarMaximum = vScrollBar.Maximum - vScrollBar.LargeChange + 1;

                            if (!checkProtection) {
                                rowViewportTopRow = Math.Max(0, Math.Min(rowViewportTopRow, contentVerticalLayoutEngine.GetIndexAt(ScrollBarMaximum)));
                            } else {
                                rowViewportTopRow = Math.Max(0, Math.Min(rowViewportTopRow, ScrollBarMaximum));
                            }

                            // In the pixel model with ScrollBarShowMax, the bar's Maximum is reset
                            // to the bottom of the content bounds.
                            if (ScrollBarMaximum != vScrollBar.Maximum && this.ScrollBarShowMax && !checkProtection) {
                                vScrollBar.Maximum = contentVerticalLayoutEngine.GetContentBounds().Bottom;
                            }

                            // Row-unit bars take the top row itself as their value, clamped into
                            // [Minimum, Maximum].
                            if (checkProtection) {
                                rowViewportTopRow = Math.Max(Math.Min(rowViewportTopRow, vScrollBar.Maximum), vScrollBar.Minimum);
                                if (vScrollBar.Minimum <= rowViewportTopRow && rowViewportTopRow <= vScrollBar.Maximum) {
                                    vScrollBar.Value = rowViewportTopRow;
                                }
                            } else {
                                // Pixel bars take the row's pixel top plus the current offset,
                                // limited to [0, Maximum - LargeChange + 1]. Example: top 200,
                                // offset 5, Maximum 1000, LargeChange 300 give value 205 within
                                // the limit 701.
                                int v = Math.Min(vScrollBar.Maximum - vScrollBar.LargeChange + 1, Math.Max(0, this.contentVerticalLayoutEngine.GetItemBounds(rowViewportTopRow_Calculated).Top + GetViewportTopOffset(rowViewportIndex)));
                                if (vScrollBar.Minimum <= v
                                    && v <= vScrollBar.Maximum) {
                                    vScrollBar.Value = v;
                                }

                                // The top row is raised to at least the row found at the bar's
                                // Minimum pixel.
                                int maxTopRowFromZero = this.contentVerticalLayoutEngine.GetIndexAtSnapped(vScrollBar.Minimum, false);
                                rowViewportTopRow = Math.Max(rowViewportTopRow, maxTopRowFromZero);
                            }
                        } else {

                            // Pivot-table views set the bar from the offset alone through
                            // ValueFromOffset.
                            vScrollBar.Value = vScrollBar.ValueFromOffset(rowViewportTopOffset);

                        }
                    }

                    // Blitting with ScrollWindow is attempted only without note, drag fill,
                    // background image or trailing frozen rows and columns. In every other case
                    // the whole view bounds are invalidated.
                    if (!IsNoteVisible && !IsDragFilling2 && spreadControl.BackgroundImage == null && sheetView.FrozenTrailingRowCount == 0 && sheetView.FrozenTrailingColumnCount == 0) {
                        GridLayout layoutData2 = this.GetRowHeaderPane(true);

                        this.GetRowPane(rowViewportIndex, true);

                        // Any non-null entry in the pane's row cell list counts as a hosted
                        // control; then the view is invalidated instead of blitted.
                        bool hasControls = false;
                        SegmentList layoutRowsCol = this.GetRowCell(rowViewportIndex);
                        if (layoutRowsCol != null) {
                            for (int i = 0; i < layoutRowsCol.Count; i++) {
                                if (layoutRowsCol[i] != null) {
                                    hasControls = true;
                                    break;
                                }
                            }
                        }
                        if (!hasControls) {
                            // t and h come from GetColumnStart and GetColumnSize of the header
                            // layout for this pane index and bound the strip that is shifted.
                            int t = layoutData2.GetColumnStart(rowViewportIndex);
                            int h = layoutData2.GetColumnSize(rowViewportIndex);
                            GridLayout layoutData3 = this.GetRowHeaderPane(true);

                            // Scrolling down moves pixels up by the distance between the pane top
                            // and the new top row's origin plus offset. Example: t 30, Origin 90,
                            // offset 5 give a shift of 30 - 95 = -65 px.
                            if (rowViewportTopRow > old_topRow) {
                                if (rowLayout != null) {
                                    int y1 = t;
                                    int y2 = rowLayout.Origin + rowViewportTopOffset;
                                    int left;
                                    if (this.IsLeftToRight()) {
                                        left = layoutData2.TrailerEnd;
                                    } else {
                                        left = layoutData2.OriginX;
                                    }

                                    // The header strip is shifted first, then each strip that
                                    // layoutData2 reports for indices -1 through RowCount, all by
                                    // the same distance.
                                    System.Drawing.Rectangle delta = new System.Drawing.Rectangle(
                                        left,
                                        t,
                                        left + layoutData2.TrailerY + layoutData2.RowsScrolled,
                                        t + h);
                                    ScrollWindow(spreadControl.Handle, 0, y1 - y2, ref delta, ref delta);

                                    for (int rowLayoutIndex = -1; rowLayoutIndex <= layoutData2.RowCount; rowLayoutIndex++) {
                                        left = layoutData2.GetRowStart(rowLayoutIndex);
                                        int width = layoutData2.GetRowSize(rowLayoutIndex);
                                        delta = new System.Drawing.Rectangle(
                                            left,
                                            t,
                                            left + width,
                                            t + h);
                                        ScrollWindow(spreadControl.Handle, 0, y1 - y2, ref delta, ref delta);
                                    }

                                    InvalidateIndicatorRanges(true, true, true);
                                    ProcessSparklineClick(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, false);
                                    if (spreadControl.UsesEnhancedBorderCollapse() && sheetView.FrozenTrailingRowCount > 0) {
                                        var trailingRowIndex = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
                                        InvalidateCells(trailingRowIndex, -1, 1, -1);
                                        if (sheetView.EffectiveRowHeaderVisible) {
                                            InvalidateRowHeaderCells(trailingRowIndex, -1, 1, -1);
                                        }
                                    }
                                } else {
                                    // Without a segment for the new top row, nothing can be
                                    // blitted and the whole view is invalidated.
                                    spreadControl.Invalidate(this.Bounds);
                                }
                            } else {
                                //scroll up
                                rowLayout = this.GetRowSegmentInPane(rowViewportIndex, old_topRow);

                                if (rowLayout != null) {
                                    // The old offset is subtracted so the partial first row is
                                    // taken into account. Example: t 30, old offset 5, Origin 85
                                    // give a shift of 85 - 25 = 60 px down.
                                    int y1 = t - old_TopOffset;
                                    int y2 = rowLayout.Origin;
                                    int left;
                                    if (IsLeftToRight()) {
                                        left = layoutData2.TrailerEnd;
                                    } else {
                                        left = layoutData2.OriginX;
                                    }
                                    int width = layoutData2.TrailerY + layoutData2.RowsScrolled;
                                    System.Drawing.Rectangle delta = new System.Drawing.Rectangle(
                                        left,
                                        t,
                                        left + width,
                                        t + h);
                                    ScrollWindow(spreadControl.Handle, 0, y2 - y1, ref delta, ref delta);

                                    for (int rowLayoutIndex = -1; rowLayoutIndex <= layoutData2.RowCount; rowLayoutIndex++) {
                                        left = layoutData2.GetRowStart(rowLayoutIndex);
                                        width = layoutData2.GetRowSize(rowLayoutIndex);
                                        delta = new System.Drawing.Rectangle(
                                            left,
                                            t,
                                            left + width,
                                            t + h);
                                        ScrollWindow(spreadControl.Handle, 0, y2 - y1, ref delta, ref delta);
                                    }

                                    InvalidateIndicatorRanges(true, true, true);
                                    ProcessSparklineClick(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, false);
                                    if (spreadControl.UsesEnhancedBorderCollapse() && sheetView.FrozenTrailingRowCount > 0) {
                                        var trailingRowIndex = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
                                        InvalidateCells(trailingRowIndex, -1, 1, -1);
                                        if (sheetView.EffectiveRowHeaderVisible) {
                                            InvalidateRowHeaderCells(trailingRowIndex, -1, 1, -1);
                                        }
                                    }
                                }
                                else if (isPivotCellViewEditor) {
                                    // A pivot-table view without a segment invalidates only the
                                    // viewport's vertical band across the full view width.
                                    Rectangle r = this.GetViewportRectangle(rowViewportIndex, 0, true);
                                    spreadControl.Invalidate(new Rectangle(this.Bounds.X, r.Y, this.Bounds.Width, r.Height));
                                }
                                else {
                                    spreadControl.Invalidate(this.Bounds);
                                }
                            }
                        } else {
                            spreadControl.Invalidate(this.Bounds);
                        }

                        // The same header-strip rectangle is repainted while a cell selection is
                        // in progress, so the selection drawing follows the moved content.
                        int layoutLeft;
                        if (this.IsLeftToRight()) {
                            layoutLeft = layoutData2.TrailerEnd;
                        } else {
                            layoutLeft = layoutData2.OriginX;
                        }
                        int layoutWidth = layoutData2.TrailerY + layoutData2.RowsScrolled;
                        int layoutTop = layoutData2.GetColumnStart(rowViewportIndex);
                        int layoutHeight = layoutData2.GetColumnSize(rowViewportIndex);

                        if (this.IsCellSelecting) {
                            Invalidate(new Rectangle(layoutLeft, layoutTop, layoutLeft + layoutWidth, layoutTop + layoutHeight));
                        }
                    } else {
                        spreadControl.Invalidate(this.Bounds);
                    }

                    // Selection bounds are invalidated when any listed scroll bar mode is set or
                    // the top frozen edge is active.
                    if (VerticalScrollbarMode == VerticalScrollMode.Always ||
                        VerticalScrollbarMode == VerticalScrollMode.OnDemand ||
                        VerticalScrollbarMode == VerticalScrollMode.Reverse ||
                        HorizontalScrollbarMode == HorizontalScrollMode.Always ||
                        HorizontalScrollbarMode == HorizontalScrollMode.OnDemand ||
                        HorizontalScrollbarMode == HorizontalScrollMode.Reverse ||
                        frozenEdgeMode == DragEdge.Top) {
                        InvalidateSelectionBounds();
                    }

                    // Animation redraws row spans from the saved old row, bottom segment index and
                    // viewport offset.
                    if (IsAnimating) {
                        this.InvalidateRowSpans(rowViewportIndex, old_topRow, bottomFrozenRowGap, old_vptop);
                    }

                    this.InvalidateShapesInView(-2, rowViewportIndex, true);

                    UpdateActiveSelection(false);
                    RefreshFocusIndicator();
                    ClearActiveEditState();
                    RefreshSelectionPreview(sheetView, true, true);

                    if (sheetView.ValidationsInternal != null) {
                        sheetView.ValidationsInternal.RefreshIndicators();
                    }

                    // oldTopRow holds the top row read back after the update. Moving up
                    // invalidates the header cells of every newly exposed row; example: old 10,
                    // new 7 repaints headers 7 to 9. Moving down repaints only the new top row's
                    // header.
                    int oldTopRow = GetViewportTopRow(rowViewportIndex);
                    if (old_topRow != oldTopRow) {
                        if (old_topRow > oldTopRow) {
                            this.InvalidateRowHeaderCells(oldTopRow, -1, old_topRow - oldTopRow, -1);
                        } else {
                            this.InvalidateRowHeaderCells(oldTopRow, -1, 1, -1);
                        }

                        // For pane 0, the table under the active cell is checked; the XOR is true
                        // only when exactly one of the old and new top rows lies past the table's
                        // first data row, inside its range and visible. That is, the scroll
                        // crossed into or out of the table.
                        if (vpChanged && rowViewportIndex == 0) {
                            var table = sheetView.GetTable(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                            if (table != null && table.HeaderRowVisible) {
                                if ((table.DataRange.Row < old_topRow && table.DataRange.Row + table.DataRange.RowCount > old_topRow && sheetView.Rows[old_topRow].Visible) ^
                                     (table.DataRange.Row< rowViewportTopRow && table.DataRange.Row + table.DataRange.RowCount > rowViewportTopRow && sheetView.Rows[rowViewportTopRow].Visible)
                                    ) {
                                    // Button and table-range caches are dropped, and the column
                                    // headers over the table are invalidated with isRedrawing
                                    // cleared, which is restored afterwards.
                                    buttonsByCell.Clear();
                                    tableRangeCache.Clear();
                                    bool notscrolling = sheetView.isRedrawing;
                                    sheetView.isRedrawing = false;
                                    InvalidateColumnHeaderCells(-1, table.DataRange.Column, -1, table.DataRange.ColumnCount);
                                    sheetView.isRedrawing = notscrolling;
                                }
                            }
                        }

                        // TopRowChanged is raised only when the top row really changed, with the
                        // old row, the new row and the pane index.
                        spreadControl.RaiseTopRowChanged(this, old_topRow, oldTopRow, rowViewportIndex);
                    }

                    // Each child view resets its layout caches and detaches its scroll bars;
                    // GetChildSpreadView may return null, which is skipped.
                    for (int i = 0; i < this.childViews.Count; i++) {
                        SpreadView childView = GetChildSpreadView(i);
                        childView?.ResetLayoutCaches(false, false);
                        childView?.DetachScrollBars();
                    }

                    if (inkActive && GetInkViewportRow() == rowViewportIndex)
                        RefreshInkHost();

                    this.ClearPendingFormulaRanges();
                }
            }

            // These updates run even when nothing changed: notes recalculate cell bounds and the
            // drawing container learns the pane, top row, bottom row and offset.
            if (sheetView.NotesContainer != null) {
                sheetView.NotesContainer.CalcCellBounds();
            }

            if (sheetView.DrawingContainer != null) {
                sheetView.DrawingContainer.RowPane = rowViewportIndex;
                sheetView.DrawingContainer.TopRow = rowViewportTopRow;
                sheetView.DrawingContainer.BottomRow = GetViewportBottomRow(rowViewportIndex);
                sheetView.DrawingContainer.TopOffset = rowViewportTopOffset;
            }

            // Pending deferred refresh items or invalidations force a full repaint of the view.
            if (this.DeferredRefreshItems != null && this.DeferredRefreshItems.Count > 0 || this.DeferredInvalidations != null && this.DeferredInvalidations.Count > 0) {
                Invalidate();
            }

            SpreadShapesContainer floatObjects = sheetView.DrawingContainer;
            if (floatObjects != null) {
                floatObjects.needsRefresh = false;
            }

            bool fullyPainted = false;

            if (vpChanged) {
                GridLayout layoutData4 = this.RootContainer;

                if (layoutData4 != null) {
                    int y;
                    // The assignment inside the condition sets isLayoutLocked to the auto-width
                    // test result. When a new row-header width is found, ResetLayout runs with the
                    // lock held, so nested calls return at the first check, and the lock is
                    // released afterwards.
                    if (this.isLayoutLocked = (sheetView.EffectiveRowHeaderVisible && spreadControl.RowHeaderAutoWidthMax != 0 && sheetView.RowHeaderAutoText != HeaderAutoText.Blank && TryGetRowHeaderAutoWidth(sheetView, layoutData4.RowsScrolled, out y, out int x))) {
                        //columns have been resized. need to repaint
                        ResetLayout();
                        isLayoutLocked = false;
                    } else if (rowViewportIndex == layoutData4.ColumnCount - 1 && sheetView.FrozenTrailingRowCount > 0 && !sheetView.StickFrozenRowsToEdge()) {
                        Invalidate();
                        fullyPainted = true;
                    }
                }
            }

            // The cached active viewport info is cleared once the update is complete.
            ClearActiveViewportInfo();

            if (activeSpreadView != null) {
                activeSpreadView.UpdateEditorBounds2((activeSpreadView.Parent != null && activeSpreadView.childViewsEnabled), true);
            }

            // A negative final offset repaints the whole control.
            if (rowViewportTopOffset < 0) {
                spreadControl.Invalidate();
                fullyPainted = true;
            }

            // In touch mode, shape-renderer configuration is redone for this row pane across every
            // column pane from -1 up to the last.
            if (!fullyPainted && IsTouchStatus && spreadControl._shapeRenderer != null) {
                //refresh all related views and touch areas 
                for (int j = -1; j < GetColumnPaneCount(); j++) {
                    spreadControl._shapeRenderer.ConfigurationAddCellRightLevel(this, rowViewportIndex, j, sheetView.Worksheet);
                }
            }
        }
        #region Exposed Properties And Methods

        /// <summary>
        /// Sets a pane's top row on any sheet. The active sheet goes through
        /// SetViewportTopRow(rowViewportIndex, value, false). Other sheets get the value stored
        /// directly, floored at FrozenRowCount with no upper clamp and no repaint; example: 3
        /// frozen rows and value 1 store 3. A sheet without IsRowVisibleAvailable returns before
        /// the pane index is checked.
        /// </summary>
        public void SetViewportTopRow(int sheetIndex, int rowViewportIndex, int value) {
            if (0 > sheetIndex || sheetIndex >= this.Sheets.Count) {
                throw new System.ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.Strings.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }

            SheetView sheetView = this.sheetViews[sheetIndex];

            if (!sheetView.IsRowVisibleAvailable) {
                return;
            }

            if (sheetView == GetSheetView()) {
                this.SetViewportTopRow(rowViewportIndex, value, false);
            } else {
                SpreadViewportInfo vpInfo = this.GetViewportInfo(sheetView);

                if (0 > rowViewportIndex || rowViewportIndex >= vpInfo.RowPaneCount) {
                    throw new System.ArgumentOutOfRangeException("rowViewportIndex", rowViewportIndex, SpreadResources.Strings.GetString("RalraNo.InvalidIndex8") + (vpInfo.RowPaneCount - 1).ToString());
                }

                vpInfo.TopRow[rowViewportIndex] = System.Math.Max(sheetView.FrozenRowCount, value);
                vpInfo.UpdatedViewportVirtualY(sheetView);
            }
        }

        /// <summary>
        /// Gets or sets the index of the SheetView at the far left edge of the tab strip when scrolling through SheetViews.
        /// </summary>
        [DefaultValue(0)]
        public int LeftTab {
            // Setting a value outside [0, sheet count) is silently ignored, and
            // NotifyLeftTabChanged fires only on a real change.
            get {
                return ScrollOffset;
            }
            set {
                if (ScrollOffset != value) {
                    if (0 <= value && value < this.sheetViews.Count) {
                        ScrollOffset = value;
                        this.NotifyLeftTabChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Adds a viewport to the active sheet with PaintGeneration zeroed for the call and
        /// restored afterwards; without try/finally, an exception leaves it at zero.
        /// </summary>
        public void AddViewport(int rowViewportIndex, int columnViewportIndex) {
            int oldNotifyCount = PaintGeneration;
            PaintGeneration = 0;
            AddViewport(ActiveSheetIndex, rowViewportIndex, columnViewportIndex);
            PaintGeneration = oldNotifyCount;

        }
        /// <summary>
        /// Inserts a row pane, a column pane or both at the given indexes. An index equal to the
        /// pane count appends, and an index out of range (such as -1) leaves that axis unchanged.
        /// Sheets with HasDefaultStyle are left alone.
        /// </summary>
        public void AddViewport(int sheetIndex, int rowViewportIndex, int columnViewportIndex) {

            if (0 > sheetIndex || sheetIndex >= this.Sheets.Count) {
                throw new System.ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.Strings.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }

            SheetView sheetView = GetSheetViewAt(sheetIndex);

            if (sheetView.HasDefaultStyle) {
                return;
            }

            SpreadViewportInfo vpInfo = this.GetViewportInfo(sheetView);

            bool zoomToFit = sheetView.HasDefaultStyle && ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.ZoomToFit;
            int zoomedColDistance = sheetView.RalraNo.ScaledLeft;
            int zoomedRowDistance = sheetView.RalraNo.ScaledTop;

            // Arrays are rebuilt one longer with a gap at the insert index. Example: panes [A, B]
            // and index 1 give [A, new, B], and an active pane of 1 becomes 2.
            if (0 <= rowViewportIndex && rowViewportIndex <= vpInfo.RowPaneCount) {
                int[] preferredHeight = vpInfo.PreferredHeight;
                int[] topRow = vpInfo.TopRow;
                double[] virtualY = vpInfo.VirtualY;

                if (rowViewportIndex <= vpInfo.ActiveRowPane) {
                    vpInfo.ActiveRowPane++;
                }
                vpInfo.RowPaneCount++;

                vpInfo.PreferredHeight = new int[vpInfo.RowPaneCount];
                vpInfo.TopRow = new int[vpInfo.RowPaneCount];
                vpInfo.VirtualY = new double[vpInfo.RowPaneCount];
                // The old offset array is captured before its replacement is allocated, so its
                // values can be copied across the gap.
                int[] topOffset = vpInfo.TopOffset;
                vpInfo.TopOffset = new int[vpInfo.RowPaneCount];

                for (int i = 0; i < rowViewportIndex; i++) {
                    vpInfo.PreferredHeight[i] = preferredHeight[i];
                    vpInfo.TopRow[i] = topRow[i];
                    vpInfo.VirtualY[i] = virtualY[i];
                    if (zoomToFit) {
                        vpInfo.TopOffset[i] = zoomedRowDistance;
                    } else {
                        vpInfo.TopOffset[i] = topOffset[i];
                    }
                }

                for (int i = rowViewportIndex + 1; i < vpInfo.RowPaneCount; i++) {
                    vpInfo.PreferredHeight[i] = preferredHeight[i - 1];
                    vpInfo.TopRow[i] = topRow[i - 1];
                    vpInfo.VirtualY[i] = virtualY[i - 1];
                    if (zoomToFit) {
                        vpInfo.TopOffset[i] = zoomedRowDistance;
                    } else {
                        vpInfo.TopOffset[i] = topOffset[i - 1];
                    }
                }

                // The new pane has no preferred height (-1), starts at the first non-frozen row
                // with offset 0, and gets its virtual Y from UpdatedViewportVirtualY.
                vpInfo.PreferredHeight[rowViewportIndex] = -1;
                vpInfo.TopRow[rowViewportIndex] = sheetView.FrozenRowCount;
                if (zoomToFit) {
                    vpInfo.TopOffset[rowViewportIndex] = zoomedRowDistance;
                } else {
                    vpInfo.TopOffset[rowViewportIndex] = 0;
                }

                vpInfo.UpdatedViewportVirtualY(sheetView);
            }

            if (0 <= columnViewportIndex && columnViewportIndex <= vpInfo.ColumnPaneCount) {
                int[] preferredWidth = vpInfo.PreferredWidth;
                int[] leftColumn = vpInfo.LeftColumn;
                int[] leftOffset = vpInfo.LeftOffset;
                double[] virtualX = vpInfo.VirtualX;

                // Column panes follow the same gap insertion; the new pane starts at the first
                // non-frozen column.
                if (columnViewportIndex <= vpInfo.ActiveColumnPane) {
                    vpInfo.ActiveColumnPane++;
                }
                vpInfo.ColumnPaneCount++;

                vpInfo.PreferredWidth = new int[vpInfo.ColumnPaneCount];
                vpInfo.LeftColumn = new int[vpInfo.ColumnPaneCount];
                vpInfo.VirtualX = new double[vpInfo.ColumnPaneCount];
                vpInfo.LeftOffset = new int[vpInfo.ColumnPaneCount];

                for (int i = 0; i < columnViewportIndex; i++) {
                    vpInfo.PreferredWidth[i] = preferredWidth[i];
                    vpInfo.LeftColumn[i] = leftColumn[i];
                    vpInfo.VirtualX[i] = virtualX[i];
                    if (zoomToFit) {
                        vpInfo.LeftOffset[i] = zoomedColDistance;
                    } else {
                        vpInfo.LeftOffset[i] = leftOffset[i];
                    }
                }

                for (int i = columnViewportIndex + 1; i < vpInfo.ColumnPaneCount; i++) {
                    vpInfo.PreferredWidth[i] = preferredWidth[i - 1];
                    vpInfo.LeftColumn[i] = leftColumn[i - 1];
                    vpInfo.VirtualX[i] = virtualX[i - 1];
                    if (zoomToFit) {
                        vpInfo.LeftOffset[i] = zoomedColDistance;
                    } else {
                        vpInfo.LeftOffset[i] = leftOffset[i - 1];
                    }
                }

                vpInfo.PreferredWidth[columnViewportIndex] = -1;
                vpInfo.LeftColumn[columnViewportIndex] = sheetView.FrozenColumnCount;
                if (zoomToFit) {
                    vpInfo.LeftOffset[columnViewportIndex] = zoomedColDistance;
                } else {
                    vpInfo.LeftOffset[columnViewportIndex] = 0;
                }
                vpInfo.UpdatedViewportVirtualX(sheetView);
            }

            // Only the active sheet needs its layout, scroll bars and floating editor position
            // refreshed.
            if (sheetIndex == ActiveSheetIndex) {
                ResetLayout();

                ResetHorizontalScrollBars();
                ResetVerticalScrollBars();

                var editor = spreadControl.GetFloatingEditor();
                if (editor != null) {
                    editor.SetFlyoutPosition(false);
                }

            }

        }

        /// <summary>
        /// Removes every row pane and then every column pane of the active sheet, counting down so
        /// pending indexes are not shifted by earlier removals. Index 0 is never passed, so one
        /// pane per axis stays.
        /// </summary>
        internal void RemoveAllViewports() {

            if (activeSheet >= 0) {
                int rowViewportCount = this.GetRowViewportCount();
                for (int rowViewportIndex = rowViewportCount; rowViewportIndex > 0; rowViewportIndex--) {
                    RemoveViewport(rowViewportIndex, -1);
                }
                int columnViewportCount = GetColumnViewportCount();
                for (int columnViewportIndex = columnViewportCount; columnViewportIndex > 0; columnViewportIndex--) {
                    RemoveViewport(-1, columnViewportIndex);
                }
            }

        }

        /// <summary>
        /// Same teardown for a given sheet; an invalid sheet index is ignored here instead of
        /// throwing.
        /// </summary>
        internal void RemoveSheetViewports(int sheetIndex) {

            if (0 <= sheetIndex && sheetIndex < this.sheetViews.Count) {
                int rowViewportCount = this.GetRowViewportCount(sheetIndex);
                for (int rowViewportIndex = rowViewportCount; rowViewportIndex > 0; rowViewportIndex--) {
                    RemoveViewport(sheetIndex, rowViewportIndex, -1);
                }
                int columnViewportCount = GetColumnViewportCount(sheetIndex);
                for (int columnViewportIndex = columnViewportCount; columnViewportIndex > 0; columnViewportIndex--) {
                    RemoveViewport(sheetIndex, -1, columnViewportIndex);
                }
            }
        }


        /// <summary>
        /// Removes a viewport from the active sheet.
        /// </summary>
        public void RemoveViewport(int rowViewportIndex, int columnViewportIndex) {
            this.RemoveViewport(this.activeSheet, rowViewportIndex, columnViewportIndex);
        }

        /// <summary>
        /// Removes the row pane and/or column pane at the given indexes; the last remaining pane on
        /// an axis is never removed. Example: three row panes with active pane 2, removing 0 leaves
        /// two panes with active pane 1; an active pane of 0 stays 0.
        /// </summary>
        public void RemoveViewport(int sheetIndex, int rowViewportIndex, int columnViewportIndex) {
            if (0 > sheetIndex || sheetIndex >= this.Sheets.Count) {
                throw new System.ArgumentOutOfRangeException("sheetIndex", sheetIndex, SpreadResources.Strings.GetString("RalraNo.InvalidIndex8") + (this.Sheets.Count - 1).ToString());
            }

            SheetView sheetView = this.sheetViews[sheetIndex];

            if (sheetView.HasDefaultStyle) {
                // HasDefaultStyle sheets rerun the shape renderer's configuration setup first.
                spreadControl._shapeRenderer.ConfigurationSetup();
            }

            SpreadViewportInfo vpInfo = this.GetViewportInfo(sheetView);
            bool zoomToFit = sheetView.HasDefaultStyle && ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).View.ZoomToFit;
            // With zoom-to-fit, every remaining offset becomes the printer content padding scaled
            // by this factor. Example: padding 10 and factor 1.5 give 15.
            float factor = sheetView.RalraNo.ScaleFactor;
            if (0 <= rowViewportIndex && rowViewportIndex < vpInfo.RowPaneCount && 1 < vpInfo.RowPaneCount) {
                int[] preferredHeight = vpInfo.PreferredHeight;
                int[] topRow = vpInfo.TopRow;
                double[] virtualY = vpInfo.VirtualY;
                int[] topOffset = vpInfo.TopOffset;

                if (rowViewportIndex <= vpInfo.ActiveRowPane && 0 < vpInfo.ActiveRowPane) {
                    vpInfo.ActiveRowPane--;
                }
                vpInfo.RowPaneCount--;

                vpInfo.PreferredHeight = new int[vpInfo.RowPaneCount];
                vpInfo.TopRow = new int[vpInfo.RowPaneCount];
                vpInfo.VirtualY = new double[vpInfo.RowPaneCount];
                vpInfo.TopOffset = new int[vpInfo.RowPaneCount];

                for (int i = 0; i < rowViewportIndex; i++) {
                    vpInfo.PreferredHeight[i] = preferredHeight[i];
                    vpInfo.TopRow[i] = topRow[i];
                    vpInfo.VirtualY[i] = virtualY[i];
                    if (zoomToFit) {
                        vpInfo.TopOffset[i] = (int)(ShapePrinter.ContentPadding.Top * factor);
                    } else {
                        vpInfo.TopOffset[i] = topOffset[i];
                    }
                }

                // Entries after the removed index shift one slot left, overwriting it.
                for (int i = rowViewportIndex; i < vpInfo.RowPaneCount; i++) {
                    vpInfo.PreferredHeight[i] = preferredHeight[i + 1];
                    vpInfo.TopRow[i] = topRow[i + 1];
                    vpInfo.VirtualY[i] = virtualY[i + 1];

                    if (zoomToFit) {
                        vpInfo.TopOffset[i] = (int)(ShapePrinter.ContentPadding.Top * factor);
                    } else {
                        vpInfo.TopOffset[i] = topOffset[i + 1];
                    }
                }
            }

            if (0 <= columnViewportIndex && columnViewportIndex < vpInfo.ColumnPaneCount && 1 < vpInfo.ColumnPaneCount) {
                int[] preferredWidth = vpInfo.PreferredWidth;
                int[] leftColumn = vpInfo.LeftColumn;
                double[] virtualX = vpInfo.VirtualX;
                int[] leftOffset = vpInfo.LeftOffset;

                if (columnViewportIndex <= vpInfo.ActiveColumnPane && 0 < vpInfo.ActiveColumnPane) {
                    vpInfo.ActiveColumnPane--;
                }
                vpInfo.ColumnPaneCount--;

                vpInfo.PreferredWidth = new int[vpInfo.ColumnPaneCount];
                vpInfo.LeftColumn = new int[vpInfo.ColumnPaneCount];
                vpInfo.VirtualX = new double[vpInfo.ColumnPaneCount];
                vpInfo.LeftOffset = new int[vpInfo.ColumnPaneCount];

                for (int i = 0; i < columnViewportIndex; i++) {
                    vpInfo.PreferredWidth[i] = preferredWidth[i];
                    vpInfo.LeftColumn[i] = leftColumn[i];
                    vpInfo.VirtualX[i] = virtualX[i];
                    if (zoomToFit) {
                        vpInfo.LeftOffset[i] = (int)(ShapePrinter.ContentPadding.Left * factor);
                    } else {
                        vpInfo.LeftOffset[i] = leftOffset[i];
                    }

                }

                for (int i = columnViewportIndex; i < vpInfo.ColumnPaneCount; i++) {
                    vpInfo.PreferredWidth[i] = preferredWidth[i + 1];
                    vpInfo.LeftColumn[i] = leftColumn[i + 1];
                    vpInfo.VirtualX[i] = virtualX[i + 1];
                    if (zoomToFit) {
                        vpInfo.LeftOffset[i] = (int)(ShapePrinter.ContentPadding.Left * factor);
                    } else {
                        vpInfo.LeftOffset[i] = leftOffset[i + 1];
                    }
                }
            }

            // childViews entries are object arrays holding a view, its row pane and its column
            // pane. Those matching both indexes exactly are removed and detached, walking
            // backwards so RemoveAt does not skip entries.
            if (sheetIndex == activeSheet) {
                int count = childViews.Count;
                for (int i = count - 1; i >= 0; i--) {
                    object[] data = (object[])childViews[i];
                    if (rowViewportIndex == (int)data[1] && columnViewportIndex == (int)data[2]) {
                        childViews.RemoveAt(i);
                        ((SpreadView)data[0]).DetachFromParentView();
                    }
                }
                SheetView tempSheetView = GetSheetView();
                // The drawing and notes containers take the indexes passed in as their current
                // panes, including -1 for an axis that was not removed.
                if (tempSheetView.DrawingContainer != null && tempSheetView.DrawingContainer.ColumnPane != columnViewportIndex) {
                    tempSheetView.DrawingContainer.ColumnPane = columnViewportIndex;
                }
                if (tempSheetView.NotesContainer != null && tempSheetView.NotesContainer.ColumnPane != columnViewportIndex) {
                    tempSheetView.NotesContainer.ColumnPane = columnViewportIndex;
                }
                if (tempSheetView.DrawingContainer != null && tempSheetView.DrawingContainer.RowPane != rowViewportIndex) {
                    tempSheetView.DrawingContainer.RowPane = rowViewportIndex;
                }
                if (tempSheetView.NotesContainer != null && tempSheetView.NotesContainer.RowPane != rowViewportIndex) {
                    tempSheetView.NotesContainer.RowPane = rowViewportIndex;
                }

                if (sheetIndex == ActiveSheetIndex) {
                    ResetLayout();

                    ResetHorizontalScrollBars();
                    ResetVerticalScrollBars();
                }
            }

        }

        #endregion

        #region   Rendering

        /// <summary>
        /// Draws a raised split bar: light top and left edges, dark bottom and right edges, and a
        /// control-coloured interior inset by one pixel. Example: width 10 and height 4 fill 8 by 2
        /// at (x + 1, y + 1). The bar is first excluded from clipRegion, even when it has no size
        /// or InterfaceRenderer draws it.
        /// </summary>
        private void PaintSplitBar(Graphics g, int x, int y, int width, int height) {
            Rectangle rect = new Rectangle(x, y, width, height);
            if (clipRegion.IsVisible(rect)) {
                clipRegion.Exclude(rect);
            }

            if (InterfaceRenderer != null) {
                InterfaceRenderer.PaintSplitBar(g, x, y, width, height);
                return;
            }

            if (0 < width && 0 < height) {

                g.DrawLine(SystemPens.ControlLightLight, x, y, x + width - 1, y);
                g.DrawLine(SystemPens.ControlLightLight, x, y, x, y + height - 1);

                g.DrawLine(SystemPens.ControlDark, x, y + height - 1, x + width - 1, y + height - 1);
                g.DrawLine(SystemPens.ControlDark, x + width - 1, y, x + width - 1, y + height - 1);

                g.FillRectangle(SystemBrushes.Control, x + 1, y + 1, width - 2, height - 2);
            }
        }

        /// <summary>
        /// Draws the square where horizontal and vertical split bars cross: a control-coloured fill
        /// with light pixels at three corners and a dark one at bottom right. Unlike the bar, it is
        /// not excluded from clipRegion.
        /// </summary>
        private void PaintSplitBarCorner(Graphics g, int x, int y, int width, int height) {
            if (InterfaceRenderer != null) {
                InterfaceRenderer.PaintSplitBarCrossover(g, x, y, width, height);
                return;
            }

            if (0 < width && 0 < height) {
                g.FillRectangle(SystemBrushes.Control, x, y, width, height);
                g.FillRectangle(System.Drawing.SystemBrushes.ControlLightLight, x, y, 1, 1);
                g.FillRectangle(System.Drawing.SystemBrushes.ControlLightLight, x + width - 1, y, 1, 1);
                g.FillRectangle(System.Drawing.SystemBrushes.ControlLightLight, x, y + height - 1, 1, 1);
                g.FillRectangle(System.Drawing.SystemBrushes.ControlDark, x + width - 1, y + height - 1, 1, 1);
            }
        }

        #endregion
    }
}
