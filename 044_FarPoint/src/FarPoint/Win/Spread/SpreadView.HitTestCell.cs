/*
 * Works out which cell or merged span lies under the pointer and handles the SpreadView actions
 * that follow from it: hover tracking, mouse-down dispatch, hyperlink navigation, tab-strip
 * tooltips, context menu choice and placement, and cloning view state. HitTestCell and
 * GetCellBounds share one resolution rule: a Kind 0 span that covers the point wins over the
 * single row and column bands. HandleMouseDownAction uses GetCellBounds and the cell cache to find
 * a reserved object, then hands it to OpenHyperlink, the rich-value viewer, the active menu or the
 * undo manager. OnMouseHoldTick and HandleMouseDownAction share the control's IsInitialized flag:
 * the tick sets it, and the next mouse-down clears it and only refreshes the view. The region
 * constructor needs CopyStateTo to run before its own assignments, so that they override the
 * copied scroll, split-box and tab-strip settings.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;

using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The SpreadView class represents a region on the RalraNo control that displays the sheet, row headers, column headers, 
    /// and frozen/trailing rows and columns.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Resolves the current cursor position to a cell and returns true with its row, column and
        /// pixel rectangle, plus the row segment, column band and span used. It uses the same
        /// span-or-band rule as GetCellBounds, and it also requires a sheet with at least one row
        /// and one column. Every failure path ends at the shared tail that zeroes the numbers and
        /// nulls the references.
        /// </summary>
        private bool HitTestCell(out int row, out int column, out int x, out int y, out int width, out int height,
            out SheetSegment rowSegment, out AxisBand columnBand, out CellSpan span)
        {
            // Cursor.Position is in screen coordinates. Converting it to the owner's client space
            // makes it match the coordinates the layout and viewport lookups work in.
            Point point = Owner.PointToClient(Cursor.Position);
            GridLayout layout = GetRowHeaderPane(true);
            int pointX = point.X;
            int pointY = point.Y;
            int rowPane = layout.FindRowForCell(pointX, pointY);
            int columnPane = layout.FindColumnForCell(pointX, pointY);
            // A pane index of -2 from either lookup counts as a miss, and control goes straight to
            // the failure tail.
            if (rowPane != -2 && columnPane != -2)
            {
                SheetView sheet = GetSheetView();
                // A missing or empty sheet cannot hold a hit, so hovering over a sheet with zero
                // rows or zero columns returns false.
                if (sheet != null && sheet.RowCount > 0 && sheet.ColumnCount > 0)
                {
                    rowSegment = GetRowSegmentByViewport(rowPane, pointY);
                    columnBand = GetColumnSegmentByViewport(columnPane, pointX);
                    if (rowSegment != null && columnBand != null)
                    {
                        // The span is looked up before the index check, but it is used only once
                        // both indexes are valid.
                        span = GetCellEnd(rowPane, columnPane, pointX, pointY);
                        // A negative segment or band index is not treated as a cell, even though
                        // both objects were found.
                        if (rowSegment.Index > -1 && columnBand.Index > -1)
                        {
                            // When a Kind 0 span covers the point, the span's own row, column and
                            // rectangle are reported, so every pixel of the span gives the same
                            // answer. Otherwise the result is the single cell built from the
                            // band's Start and Size and the segment's Origin and Size.
                            if (span != null && span.Kind == 0)
                            {
                                row = span.Row;
                                column = span.Column;
                                x = span.X;
                                y = span.Y;
                                width = span.Width;
                                height = span.Height;
                            }
                            else
                            {
                                row = rowSegment.Index;
                                column = columnBand.Index;
                                x = columnBand.Start;
                                y = rowSegment.Origin;
                                width = columnBand.Size;
                                height = rowSegment.Size;
                            }
                            return true;
                        }
                    }
                }
            }
            // C# requires every out parameter to be assigned on every return path, so the miss
            // case fills them with zero and null.
            row = column = x = y = width = height = 0;
            rowSegment = null;
            columnBand = null;
            span = null;
            return false;
        }

        /// <summary>
        /// Copies the hit cell into HoverCellRow and HoverCellColumn. On a miss both properties
        /// keep their previous values, so they are not reset when the pointer leaves the cells.
        /// </summary>
        internal void SyncHitCell()
        {
            int row, column, x, y, width, height;
            SheetSegment rowSegment;
            AxisBand columnBand;
            CellSpan span;
            if (HitTestCell(out row, out column, out x, out y, out width, out height, out rowSegment, out columnBand, out span))
            {
                HoverCellRow = row;
                HoverCellColumn = column;
            }
        }

        /// <summary>
        /// Handles a mouse-down that has reserved mouse support. If a hold tick has set
        /// IsInitialized, the click is consumed: the flag is cleared and the view is refreshed, and
        /// no reserved object is processed. Otherwise the cell under e.Location, widened to its
        /// span, is offered to mouseSupport, and the object it returns is dispatched by type.
        /// </summary>
        private void HandleMouseDownAction(IReservedMouseSupport mouseSupport, SheetView sheet, int rowPane, int columnPane, MouseEventArgs e)
        {
            RalraNo spread = spreadControl;
            if (spread.IsInitialized)
            {
                spread.IsInitialized = false;
                // The as-cast leaves uiManager null for any other UI manager type. In that case
                // the flag is still cleared, but no refresh happens.
                SpreadWinUIManager uiManager = spread.Workbook.WorkbookSet.UIManager as SpreadWinUIManager;
                if (uiManager != null)
                {
                    uiManager.RefreshSpreadView(spread);
                }
            }
            else
            {
                Point location = e.Location;
                int row, column;
                // GetCellBounds returns Rectangle.Empty and row = column = 0 when the point is not
                // over a cell. The IsEmpty test further down depends on that.
                Rectangle bounds = GetCellBounds(rowPane, columnPane, location.X, location.Y, out row, out column);
                SpanList2 spans = GetCellCache(rowPane, columnPane, false);
                if (spans != null)
                {
                    // If the cell cache holds a span starting from this cell, row, column and
                    // bounds are replaced with the span's values, so the reserved object sees the
                    // whole spanned area.
                    CellSpan span = spans.FindFirstSpan(row, column);
                    if (span != null)
                    {
                        row = span.Row;
                        column = span.Column;
                        bounds = new Rectangle(span.X, span.Y, span.Width, span.Height);
                    }
                }
                if (!bounds.IsEmpty)
                {
                    // The reserved object is requested only when selecting that single cell is
                    // allowed. The current modifier keys and the cell's value go with the request,
                    // and a disallowed cell yields null and no action.
                    object target = IsCellSelectionAllowed(sheet, row, column, row, column)
                        ? mouseSupport.GetReservedObject(e, Control.ModifierKeys, bounds, sheet, row, column, sheet.GetValue(row, column))
                        : null;
                    // A result that is the control itself is treated the same as no result.
                    if (target != null && target != (object)spread)
                    {
                        target = mouseSupport.ProcessReservedObject(target);
                        if (target != null)
                        {
                            // Each as-cast yields null on a mismatch, and the else-if chain acts
                            // on the first type that matches. A processed object of any other type
                            // is ignored.
                            GrapeCity.Spreadsheet.Hyperlink hyperlink = target as GrapeCity.Spreadsheet.Hyperlink;
                            GrapeCity.CalcEngine.IRichValue richValue = target as GrapeCity.CalcEngine.IRichValue;
                            ActiveMenuHolder menuHolder = target as ActiveMenuHolder;
                            GrapeCity.Spreadsheet.Commands.Command command = target as GrapeCity.Spreadsheet.Commands.Command;
                            if (hyperlink != null)
                            {
                                OpenHyperlink(sheet, row, column, hyperlink);
                            }
                            else if (richValue != null)
                            {
                                ShowRichValueDetails(sheet, rowPane, columnPane, row, column, richValue);
                            }
                            else if (menuHolder != null)
                            {
                                ShowActiveMenu(sheet, rowPane, columnPane, row, column, bounds, menuHolder);
                            }
                            else if (command != null)
                            {
                                spread.UndoManager.Execute(command);
                            }
                        }
                    }
                }
            }
            // Cleared on both branches, so a reserved mouse support object lasts for at most one
            // mouse-down.
            spread.reservedMouseSupport = null;
        }

        /// <summary>
        /// Works out the address to follow, raises HyperLinkClicked so handlers can replace it, and
        /// then either launches it through the shell or selects a range inside the workbook. An
        /// internal address such as "#Sheet2!A1" loses its '#', and UIHelper.GetHyperlinkTarget
        /// resolves it to a sheet and its references.
        /// </summary>
        internal void OpenHyperlink(SheetView sheet, int row, int column, GrapeCity.Spreadsheet.Hyperlink hyperlink)
        {
            SpreadWorksheetAdapter worksheet = sheet.Worksheet;
            RalraNo spread = sheet.RalraNo;
            string address = hyperlink.SubAddress;
            // By default the sub-address is used and treated as internal. A non-empty Address
            // switches to NavigationAddress, which counts as internal only if it starts with '#'.
            bool internalLink = true;
            if (!string.IsNullOrEmpty(hyperlink.Address))
            {
                address = hyperlink.NavigationAddress;
                internalLink = !string.IsNullOrEmpty(address) && address[0] == '#';
            }
            // An internal link with nothing to follow stops here. An external link with an empty
            // address still raises the event, because a handler can supply a link.
            if (internalLink && string.IsNullOrEmpty(address))
            {
                return;
            }

            HyperLinkClickedEventArgs args = spread.RaiseHyperLinkClicked(this, null, row, column, 0, address);
            if (address != args.Link)
            {
                address = args.Link;
                if (string.IsNullOrEmpty(address))
                {
                    return;
                }
                internalLink = address[0] == '#' || address.StartsWith("spread://", StringComparison.OrdinalIgnoreCase);
            }
            // Reached when the link was left unchanged and is still empty.
            if (string.IsNullOrEmpty(address))
            {
                return;
            }

            // External links mark the source cell visited before the launch. Process.Start runs
            // with UseShellExecute, so the system's handler opens the address. Any launch
            // exception is swallowed, so the call just returns.
            if (!internalLink)
            {
                worksheet.VisitHyperlink(row, column);
                try
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo() { FileName = address, UseShellExecute = true };
                    Process.Start(startInfo);
                }
                catch
                {
                }
                return;
            }

            if (address[0] == '#')
            {
                if (address.Length == 1)
                {
                    return;
                }
                address = address.Substring(1);
            }
            GrapeCity.Spreadsheet.IWorksheet targetSheet;
            GrapeCity.Spreadsheet.Reference[] targets;
            GrapeCity.Spreadsheet.UI.UIHelper.GetHyperlinkTarget(worksheet, row, column, address, out targetSheet, out targets);
            if (targetSheet != null)
            {
                // The target sheet is activated even when no references resolved or the selection
                // is refused below.
                targetSheet.Activate();
                if (targets != null && targets.Length != 0)
                {
                    SpreadWorksheetAdapter targetAdapter = (SpreadWorksheetAdapter)targetSheet;
                    SheetView targetView = targetAdapter.ActiveView;
                    bool allowed = true;
                    for (int i = 0; i < targets.Length; i++)
                    {
                        GrapeCity.Spreadsheet.Reference target = targets[i];
                        GrapeCity.Spreadsheet.Reference merged;
                        // Each reference is widened to any merged cell it touches, and the widened
                        // value is written back into targets. The Select call, the anchor and the
                        // SelectionChanged events then all use the merged areas.
                        if (targetAdapter.SpreadLayout.FindMergedCell(target.Row, target.Column, target.Row2, target.Column2, out merged))
                        {
                            target = targets[i] = merged;
                        }
                        // A single disallowed reference cancels the selection of all of them, but
                        // the sheet stays activated.
                        if (!IsCellSelectionAllowed(targetView, target.Row, target.Column, target.Row2, target.Column2))
                        {
                            allowed = false;
                            break;
                        }
                    }
                    if (allowed)
                    {
                        targetSheet.Range(targets).Select();
                        GrapeCity.Spreadsheet.Reference first = targets[0];
                        // A row or column of -1, such as a whole-column reference with Row -1,
                        // becomes index 0, so the anchor lands on the first cell of that row or
                        // column.
                        targetView.SelectionModel?.SetAnchor(first.Row == -1 ? 0 : first.Row, first.Column == -1 ? 0 : first.Column);
                        spread.ActiveView.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                        // One SelectionChanged event is raised for each target range, in array
                        // order.
                        for (int i = 0; i < targets.Length; i++)
                        {
                            Owner.RaiseSelectionChanged(this, new FarPoint.Win.Spread.Model.CellRange(targets[i]));
                        }
                    }
                }
            }
            // For internal links, the source cell is marked visited only when both its row and
            // column are greater than zero. External links were marked before the launch.
            if (row > 0 && column > 0)
            {
                worksheet.VisitHyperlink(row, column);
            }
        }

        /// <summary>
        /// Maps a point in the given row and column panes to a cell rectangle. It uses the same
        /// span-first rule as HitTestCell, but skips the sheet row and column count check. A null
        /// layout, a missing segment or band, or a negative index gives Rectangle.Empty with row =
        /// column = 0, which callers test with IsEmpty.
        /// </summary>
        internal Rectangle GetCellBounds(int rowPane, int columnPane, int x, int y, out int row, out int column)
        {
            GridLayout layout = GetRowHeaderPane(true);
            if (layout != null)
            {
                SheetSegment rowSegment = GetRowSegmentByViewport(rowPane, y);
                AxisBand columnBand = GetColumnSegmentByViewport(columnPane, x);
                if (rowSegment != null && columnBand != null && rowSegment.Index > -1 && columnBand.Index > -1)
                {
                    int left, top, width, height;
                    CellSpan span = GetCellEnd(rowPane, columnPane, x, y);
                    if (span != null && span.Kind == 0)
                    {
                        row = span.Row;
                        column = span.Column;
                        left = span.X;
                        top = span.Y;
                        width = span.Width;
                        height = span.Height;
                    }
                    else
                    {
                        row = rowSegment.Index;
                        column = columnBand.Index;
                        left = columnBand.Start;
                        top = rowSegment.Origin;
                        width = columnBand.Size;
                        height = rowSegment.Size;
                    }
                    return new Rectangle(left, top, width, height);
                }
            }
            row = column = 0;
            return Rectangle.Empty;
        }

        /// <summary>
        /// Runs once per hold: the timer is stopped first, IsInitialized is set so that
        /// HandleMouseDownAction consumes the next click, and the cursor is reset to the active
        /// view's native cursor. If the left button is still down, the first tick only sets
        /// IsCellSelectionStarted. A later tick, when selection has already started and layout is
        /// not suspended, begins cell selecting.
        /// </summary>
        private void OnMouseHoldTick(object sender, EventArgs e)
        {
            RalraNo spread = spreadControl;
            spread.StopTickTimer();
            spread.IsInitialized = true;
            spread.Cursor = spread.ActiveView.GetNativeCursor();
            if ((Control.MouseButtons & MouseButtons.Left) != 0)
            {
                if (IsCellSelectionStarted)
                {
                    if (!IsLayoutSuspended)
                    {
                        StartCellSelecting(spread.PrintStartPage, spread.PrintEndPage, spread.ScrollOffsetX, spread.Generation);
                    }
                }
                else
                {
                    IsCellSelectionStarted = true;
                }
            }
        }

        /// <summary>
        /// Clamps the row range and then the column range, each through its own scroll-position
        /// clamp. The parameters come column first, but the two clamps do not depend on each other.
        /// </summary>
        internal void AdjustRangeBounds(ref int column, ref int columnCount, ref int row, ref int rowCount)
        {
            ClampRowScrollPosition(ref row, ref rowCount);
            ClampColumnScrollPosition(ref column, ref columnCount);
        }

        /// <summary>
        /// Editing needs a sheet whose effective operation mode is not ReadOnly, AllowEdits set,
        /// and no touch status. A null sheet returns false before the other checks run.
        /// </summary>
        internal bool CanEditActiveSheet()
        {
            SheetView sheet = GetSheetView();
            return sheet != null && sheet.EffectiveOperationMode != FarPoint.Win.Spread.OperationMode.ReadOnly && AllowEdits && !IsTouchStatus;
        }

        /// <summary>
        /// Returns true for null, empty, or text that does not start with a formula prefix
        /// character. A lone prefix character is also allowed, so typing "=" can start a formula.
        /// Longer prefixed text is accepted only if FormulaTextBox.IsFormulaInputFor approves it
        /// for the active worksheet and editing control.
        /// </summary>
        private bool IsFormulaStartAllowed(string text)
        {
            if (!string.IsNullOrEmpty(text) && Array.IndexOf<char>(FarPoint.Win.Spread.FormulaTextBox.FormulaPrefixChars, text[0]) >= 0)
            {
                if (text.Length == 1)
                {
                    return true;
                }
                if (!FarPoint.Win.Spread.FormulaTextBox.IsFormulaInputFor(ActiveSheetView.Worksheet, EditingControl, text, true))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows a tooltip only under the default skin and only for the Previous and Next buttons.
        /// It is placed at the mouse X and at the bottom edge of the button: a button with Y = 300
        /// and Height = 20 puts it at y = 320.
        /// </summary>
        private void OnTabStripMouseDown(TabStripButtonLayout layout, MouseEventArgs e)
        {
            RalraNo spread = spreadControl;
            TabStripButton button = layout.Button;
            if (object.ReferenceEquals(spread.ActiveSkin, spread.DefaultSkin))
            {
                if (button == TabStripButton.Previous || button == TabStripButton.Next)
                {
                    GrapeCity.Spreadsheet.RichText tooltip = GetTabButtonTooltip(button);
                    int bottom = layout.Y + layout.Height;
                    ShowTooltip(0, 0, -1, -1, null, null, new Point(e.X, bottom), -1, tooltip);
                }
            }
        }

        /// <summary>
        /// A custom tooltip registered on the control takes priority. A string is wrapped as
        /// RichText, a RichText is returned as it is, and any other type becomes null. Without a
        /// custom tooltip, the resource string for the button is parsed as RichText. Buttons other
        /// than Previous and Next return null.
        /// </summary>
        private GrapeCity.Spreadsheet.RichText GetTabButtonTooltip(TabStripButton button)
        {
            SpreadToolTip toolTip;
            string resourceKey;
            if (button == TabStripButton.Previous)
            {
                toolTip = SpreadToolTip.TabStripPreviousSheet;
                resourceKey = "RalraNo.TabStrip.PrevButtonTooltip";
            }
            else if (button == TabStripButton.Next)
            {
                toolTip = SpreadToolTip.TabStripNextSheet;
                resourceKey = "RalraNo.TabStrip.NextButtonTooltip";
            }
            else
            {
                return null;
            }
            object customTip;
            if (spreadControl.TryGetCustomToolTip(toolTip, out customTip))
            {
                string text = customTip as string;
                if (text != null)
                {
                    return new GrapeCity.Spreadsheet.RichText(text);
                }
                return customTip as GrapeCity.Spreadsheet.RichText;
            }
            return GrapeCity.Spreadsheet.RichText.Parse(SpreadResources.ResourceManager.GetString(resourceKey));
        }

        /// <summary>
        /// The cast requires the active cell's CommentThreaded to be a ThreadedComment. If it is
        /// null, the comment.Row access throws. The editor opens in the active row and column panes
        /// at the comment's own cell.
        /// </summary>
        public void ShowCommentThreaded()
        {
            GrapeCity.Spreadsheet.ThreadedComment comment = (GrapeCity.Spreadsheet.ThreadedComment)GetSheetView().AsWorksheet().ActiveCell.CommentThreaded;
            ShowCommentEditor(GetActiveRowPane(), GetActiveColumnPane(), comment.Row, comment.Column, comment, false, false, false, false);
        }

        /// <summary>
        /// The checks run in a fixed priority order. Drawing objects are considered only in
        /// flatten-style mode with the enhanced shape engine. After that come the windowless
        /// object, the filter bar, cell selecting, the column header, the footer and the corner, in
        /// that order, and General is the fallback.
        /// </summary>
        internal ContextMenuType GetContextMenuType(int x, int y)
        {
            if (spreadControl.Workbook.IsFlattenStyleMode() && spreadControl.Features.EnhancedShapeEngine)
            {
                SheetView sheet = GetSheetView();
                if (sheet == null)
                {
                    return ContextMenuType.General;
                }
                GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
                if (worksheet.IsDrawingObjectAvailable())
                {
                    // With shapes selected, only a single chart, or a group with a selected chart
                    // item, gives Chart. Any other shape selection suppresses the menu with None.
                    if (worksheet.Drawing.SelectedDrawingObjectCount > 0)
                    {
                        if (worksheet.Drawing.SelectedDrawingObjectCount == 1)
                        {
                            GrapeCity.Spreadsheet.Drawing.Shape shape = worksheet.Drawing.SelectedDrawingObjects[0];
                            GrapeCity.Spreadsheet.Drawing.ShapeType shapeType = shape.Type;
                            if (shapeType == GrapeCity.Spreadsheet.Drawing.ShapeType.Chart)
                            {
                                return ContextMenuType.Chart;
                            }
                            if (shapeType == GrapeCity.Spreadsheet.Drawing.ShapeType.Group)
                            {
                                GrapeCity.Spreadsheet.Drawing.IGroupShape group = (GrapeCity.Spreadsheet.Drawing.IGroupShape)shape;
                                for (int i = 0; i < group.GroupItems.Count; i++)
                                {
                                    if (group.GroupItems[i].Selected && group.GroupItems[i].Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Chart)
                                    {
                                        return ContextMenuType.Chart;
                                    }
                                }
                            }
                        }
                        return ContextMenuType.None;
                    }
                    // When drawing objects are locked for editing, a right-click that hits a shape
                    // at (x, y) also returns None, so no cell menu appears over it.
                    if (!IsEditAllowed(worksheet, GrapeCity.Spreadsheet.WorksheetLocks.DrawingObjects) && spreadControl.FeatureSet.EnhancedShapeEngine)
                    {
                        if (spreadControl._shapeRenderer.HitTest(this, GetRowViewportIndexAt(y), GetColumnViewportIndexAt(x), worksheet, x, y).Target != null)
                        {
                            return ContextMenuType.None;
                        }
                    }
                }
            }
            if (spreadControl.ActiveWindowlessObject != null)
            {
                return ContextMenuType.Shape;
            }
            if (IsFilterBarSelecting)
            {
                return ContextMenuType.Viewport;
            }
            if (IsCellSelecting)
            {
                return ContextMenuType.RowHeader;
            }
            if (IsColumnHeaderActive)
            {
                return ContextMenuType.ColumnHeader;
            }
            if (IsColumnFooterActive)
            {
                return ContextMenuType.ColumnFooter;
            }
            if (IsCornerActive)
            {
                return ContextMenuType.Corner;
            }
            return ContextMenuType.General;
        }

        /// <summary>
        /// Keeps the menu on screen. It flips left when its width would pass the working area's
        /// right edge. Vertically, it moves up by its height when y leaves room, and otherwise it
        /// picks an absolute y. For example, with a working area from 0 to 1000, a 300-high menu
        /// and y = 100, y is at most 500, so y becomes 1000 - 300 = 700.
        /// </summary>
        internal void ShowContextMenuAt(ContextMenuStrip menu, MouseEventArgs e)
        {
            Point screenPoint = spreadControl.PointToScreen(e.Location);
            int x = e.X;
            int y = e.Y;
            Rectangle workingArea = Screen.GetWorkingArea(spreadControl);
            Size menuSize = menu.PreferredSize;
            if (screenPoint.X + menuSize.Width > workingArea.Right)
            {
                x -= menuSize.Width;
            }
            if (screenPoint.Y + menuSize.Height > workingArea.Bottom)
            {
                if (y >= menuSize.Height)
                {
                    y -= menuSize.Height;
                }
                else
                {
                    y = y <= workingArea.Top + workingArea.Height / 2 ? workingArea.Bottom - menuSize.Height : 0;
                }
            }
            menu.Show(spreadControl, new Point(x, y));
        }

        /// <summary>
        /// Packs the move parameters into a LayoutRequest and invalidates whatever overlaps it. The
        /// active cell reference takes priority. The column selection is used only when there is no
        /// active cell, and when both are empty nothing is invalidated.
        /// </summary>
        internal void BeginRangeMove(GrapeCity.Spreadsheet.Worksheet fromSheet, GrapeCity.Spreadsheet.Worksheet toSheet, int startRow, int endRow,
            int offset, int count, int startColumn, int endColumn)
        {
            SpreadView.LayoutRequest request;
            request.fromSheet = fromSheet;
            request.toSheet = toSheet;
            request.startRow = startRow;
            request.endRow = endRow;
            request.startColumn = startColumn;
            request.endColumn = endColumn;
            request.offset = offset;
            request.count = count;
            request.view = this;
            if (!ActiveCellReference.IsEmpty)
            {
                InvalidateOverlap(true, ActiveCellReference, ref request);
                return;
            }
            if (!ColumnSelectionReference.IsEmpty)
            {
                InvalidateOverlap(false, ColumnSelectionReference, ref request);
            }
        }

        /// <summary>
        /// Builds a view for painting the range (row, column) to (row2, column2) of the given sheet
        /// view. It copies the control's active view state first, so the assignments that follow
        /// override the copied scroll policies, split boxes, tab strip and fill-drag state. It also
        /// sets scale 1 and a square client area of DefaultRegionSize, and clears the active row
        /// and column.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SpreadView(SheetView sheetView, int row, int column, int row2, int column2,
            GrapeCity.Spreadsheet.WorksheetSubType paintingIncludedAreas)
            : this(sheetView.RalraNo, true, sheetView)
        {
            var view = sheetView.RalraNo.ActiveView;
            view.CopyStateTo(this);

            AnchorRow = row;
            AnchorColumn = column;
            AnchorRow2 = row2;
            AnchorColumn2 = column2;
            PaintingArea = paintingIncludedAreas;
            ScaleFactor = 1.0f;
            clientBounds = new Rectangle(0, 0, SpreadView.DefaultRegionSize, SpreadView.DefaultRegionSize);
            IsFillDragActive = false;
            HorizontalScrollPolicy = ScrollBarPolicy.Never;
            VerticalScrollPolicy = ScrollBarPolicy.Never;
            LeftSplitBoxPolicy = RightSplitBoxPolicy = SplitBoxPolicy.Never;
            TabStripVisibility = FarPoint.Win.Spread.TabStripPolicy.Never;
            ActiveRowCol = RowCol.None;
        }

        /// <summary>
        /// Copies settings and transient state from this view onto view, mostly by reference.
        /// ExtraProperties, CustomFillSeries and sheetViews are given new instances that belong to
        /// view, so those collections are not shared. Some writes reach past view itself, such as
        /// the sheet tab ratio on view's workbook and the root workbook's ParentView.
        /// </summary>
        internal void CopyStateTo(SpreadView view)
        {
            view.defaultNoteRenderer = defaultNoteRenderer;
            view.ErrorIconRenderer2 = ErrorIconRenderer2;
            view.ActiveFormula = ActiveFormula;
            view.InterfaceRenderer2 = InterfaceRenderer2;
            view.AllowRowDrag = AllowRowDrag;
            view.AllowColumnDrag = AllowColumnDrag;
            view.horizontalScrollBars = horizontalScrollBars;
            view.VerticalScrollBars = VerticalScrollBars;
            view.verticalScrollMode = verticalScrollMode;
            view.horizontalScrollMode = horizontalScrollMode;
            // view receives this view's DefaultFocusRenderer as its ActiveFocusRenderer, not this
            // view's ActiveFocusRenderer.
            view.ActiveFocusRenderer = DefaultFocusRenderer;
            view.CellFocusRenderer = CellFocusRenderer;
            view.focusIndicatorRenderer = focusIndicatorRenderer;
            view.ExtraProperties = new Hashtable();
            view.HorizontalScrollPolicy = HorizontalScrollPolicy;
            view.VerticalScrollPolicy = VerticalScrollPolicy;
            view.ScrollTrackPolicy = ScrollTrackPolicy;
            view.ScrollTipMode = ScrollTipMode;
            view.IsHorizontalSplit = IsHorizontalSplit;
            view.IsVerticalSplit = IsVerticalSplit;
            view.LastHitCell = LastHitCell;
            view.tabStripPlacement = tabStripPlacement;
            view.TabStripVisibility = TabStripVisibility;
            view.spreadControl.Workbook.SheetTabRatio = spreadControl.Workbook.SheetTabRatio;
            view.LeftSplitBoxPolicy = LeftSplitBoxPolicy;
            view.LeftSplitBoxAlignment = LeftSplitBoxAlignment;
            view.RightSplitBoxPolicy = RightSplitBoxPolicy;
            view.RightSplitBoxAlignment = RightSplitBoxAlignment;
            // Input maps are applied on view before ActionBindings is copied.
            view.ApplyInputMaps(true);
            view.ActionBindings = ActionBindings;
            // This call acts on this view, not on view, using this view's IsInitialized value.
            SetAllowCellOverflow(IsInitialized);
            view.IsAnimating = IsAnimating;
            view.IsCellEditing = IsCellEditing;
            view.DragFillMode = DragFillMode;
            view.cellSpanPolicy = cellSpanPolicy;
            view.CustomFillSeries = new CustomFillSeriesList(view);
            view.IsAutoFitEnabled = IsAutoFitEnabled;
            view.IsFormulaEditing = IsFormulaEditing;
            view.IsSelectingCells = IsSelectingCells;
            view.IsFillDragActive = IsFillDragActive;
            view.SkinRenderer = SkinRenderer;
            view.IsResizing = IsResizing;
            view.IsPrinting = IsPrinting;
            view.borderCollapseMode = borderCollapseMode;
            view.ButtonDrawMode2 = ButtonDrawMode2;
            view.IsMouseCaptured = IsMouseCaptured;
            view.ClipboardMode = ClipboardMode;
            view.IsClipboardBusy = IsClipboardBusy;
            view.IsOverlayVisible = IsOverlayVisible;
            view.IsDraggingSelection = IsDraggingSelection;
            view.IsKeyboardSelecting = IsKeyboardSelecting;
            view.SelectionBlockMode = SelectionBlockMode;
            view.defaultVisualStyles = defaultVisualStyles;
            view.IsDragFillActive = IsDragFillActive;
            view.IsScrolling = IsScrolling;
            view.IsTabNavigating = IsTabNavigating;
            view.TextTipMode = TextTipMode;
            view.TipDelay = TipDelay;
            view.TipStyle.Font = TipStyle.Font;
            view.TipStyle.BackColor = TipStyle.BackColor;
            view.TipStyle.ForeColor = TipStyle.ForeColor;
            view.SelectionStartRow = SelectionStartRow;
            view.SelectionStartColumn = SelectionStartColumn;
            view.CachedWidth = CachedWidth;
            view.CachedHeight = CachedHeight;
            view.LastFillRowSpan = LastFillRowSpan;
            view.LastFillColumnSpan = LastFillColumnSpan;
            view.SplitHorizontalPixels = SplitHorizontalPixels;
            view.SplitVerticalPixels = SplitVerticalPixels;
            view.HoveredTabButton = HoveredTabButton;
            view.sheetViews = new SheetViewCollection(spreadControl, view);
            view.ActiveNoteRenderer = ActiveNoteRenderer;
            view.GetRootWorkbook().ParentView = GetRootWorkbook().ParentView;
            view.ScrollOffsetX = ScrollOffsetX;
            view.ScrollOffsetY = ScrollOffsetY;
            view.ViewportWidth = ViewportWidth;
            view.ViewportHeight = ViewportHeight;
            view.IsHandlingEvent = IsHandlingEvent;
            view.PaintGeneration = PaintGeneration;
            view.IsPainting = IsPainting;
            view.IsNoteVisible = IsNoteVisible;
            view.IsLayoutPending = IsLayoutPending;
            view.IsDragFilling2 = IsDragFilling2;
            view.IsSkinApplied = IsSkinApplied;
            view.RowSplitIndex = RowSplitIndex;
            view.ColumnSplitIndex = ColumnSplitIndex;
            view.IsShiftAnchored = IsShiftAnchored;
            view.IsBoxDragging = IsBoxDragging;
            view.FocusedRowIndex = FocusedRowIndex;
            view.IsHeaderHidden = IsHeaderHidden;
            view.IsDirtyLayout = IsDirtyLayout;
            view.IsRecalculating = IsRecalculating;
            view.RenderContext = RenderContext;
            view.Skin3 = Skin3;
            view.IsTouchEnabled = IsTouchEnabled;
            view.PreferredColumnOptions = PreferredColumnOptions;
            view.PreferredRowOptions = PreferredRowOptions;
        }

        /// <summary>
        /// The two helpers give opposite answers from the same null test on pendingSheet.
        /// </summary>
        internal bool HasSheetView() => this.pendingSheet != null;

        internal bool IsSheetViewMissing() => this.pendingSheet == null;
    }
}
