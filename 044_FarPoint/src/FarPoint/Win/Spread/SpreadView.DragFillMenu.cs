/*
 * Builds and runs the options menu that follows a drag-fill in a spread view. A context menu is
 * created on first use and offers copy, series, formatting-only and without-formatting fills;
 * picking a mode other than the current one undoes the last fill and reapplies it in that mode,
 * which is kept in FillState. The active fill region is stored in SkinRenderer and its on-screen
 * anchor in SplitBoxLocation. Lookups and resets walk the child sheets and then the parent chain,
 * so any related view's state is found or cleared. BeginDragFill and CommitDragFillRange save and
 * restore that state around a drag, and the mouse-down handler hit-tests the fill button to toggle
 * the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        #region properties and methods for menu

        /// <summary>
        /// Gets the <b>ContextMenuStrip</b> object containing the context menu options for <b>DragFillMode</b> of drag and drop.
        /// </summary>
        private ContextMenuStrip DragFillContextMenu
        {
            get
            {
                // The menu is built on first access. It stays null while IsFillDragActive or
                // UndoEnabled is false, so callers must handle a null result, as
                // HandleDragFillMouseDown does.
                if (dragFillMenu == null)
                {
                    CreateDragFillMenu();
                }
                return dragFillMenu;
            }
        }

        /// <summary>
        /// Gets or sets whether the context menu should appear after drag-filling cell(s).
        /// </summary>
        /// <value>
        /// true to enable drag-fill option menu; otherwise, false.
        /// </value>
        /// <remarks>
        /// <para><b>EnableDragFillMenu</b> property gets or sets whether the drag fill option menu should appear after drag-filling cell(s).</para>
        /// </remarks>
        /// <example>
        /// The following example shows how to turn off dragFill context menu.
        /// <code language="C#">
        /// spreadview1.EnableDragFillMenu = false;
        /// </code>
        /// </example>
        [DefaultValue(true), Category("Behavior"), FpDescription("RalraNo.DragFillEnhanced")]
        public bool EnableDragFillMenu
        {
            get
            {
                // The property is backed by IsFillDragActive. That flag also gates the button
                // bounds, the region lookup, BeginDragFill and CommitDragFillRange, so turning the
                // property off disables the whole fill-button feature, not just the menu.
                return IsFillDragActive;
            }
            set
            {
                // A menu that was already built is kept when the flag goes false.
                // HandleDragFillMouseDown checks the flag again, so such a menu is not shown.
                IsFillDragActive = value;
            }
        }

        /// <summary>
        ///  Creates and initializes the context menu.
        /// </summary>
        internal void CreateDragFillMenu()
        {
            // The menu is built only once, and only with undo enabled, because every menu action
            // works by undoing the previous fill through UndoManager.
            if (dragFillMenu == null && IsFillDragActive && UndoEnabled)
            {
                dragFillMenu = new ContextMenuStrip();
                dragFillMenu.Renderer = new CheckImageRenderer();
                // Item captions are read from the resource manager by key, so they follow the UI
                // culture active when the menu is first built.
                copyCellMenuItem = new ToolStripMenuItem(SpreadResources.ResourceManager.GetString("RalraNo.DragFillContextMenu.CopyCell"));
                fillSeriesMenuItem = new ToolStripMenuItem(SpreadResources.ResourceManager.GetString("RalraNo.DragFillContextMenu.FillSeries"));
                fillFormattingMenuItem = new ToolStripMenuItem(SpreadResources.ResourceManager.GetString("RalraNo.DragFillContextMenu.FillFormattingOnly"));
                fillWithoutFormattingMenuItem = new ToolStripMenuItem(SpreadResources.ResourceManager.GetString("RalraNo.DragFillContextMenu.FillWithoutFormatting"));

                // Each item gets its own handler. Each handler maps its item to one FillState
                // value (Fit, Actual, Percent or Custom) and re-runs the fill.
                copyCellMenuItem.Click += new EventHandler(OnCopyCellClick);
                fillSeriesMenuItem.Click += new EventHandler(OnFillSeriesClick);
                fillFormattingMenuItem.Click += new EventHandler(OnFillFormattingClick);
                fillWithoutFormattingMenuItem.Click += new EventHandler(OnFillWithoutFormattingClick);

                // The checks are set before the items are added. At this point Items does not
                // contain fillSeriesMenuItem, so a FillState of Actual checks the Copy item
                // through the first branch of the test in UpdateDragFillMenuChecks.
                UpdateDragFillMenuChecks();

                // The getter returns the field set above without recursing, because dragFillMenu
                // is no longer null.
                DragFillContextMenu.Items.AddRange(
                    new ToolStripItem[] { copyCellMenuItem, fillSeriesMenuItem, 
                    fillFormattingMenuItem, fillWithoutFormattingMenuItem });
            }
        }

        /// <summary>
        /// Clears all four checks, then shows Copy, Series or both according to DragFillMode and
        /// IsSeriesFill, then checks the item that matches FillState. FillState values other than
        /// the four handled ones leave every item unchecked, so at most one item is ever checked.
        /// </summary>
        private void UpdateDragFillMenuChecks()
        {
            copyCellMenuItem.Checked = false;
            fillSeriesMenuItem.Checked = false;
            fillFormattingMenuItem.Checked = false;
            fillWithoutFormattingMenuItem.Checked = false;

            switch (DragFillMode)
            {
                // Copy mode hides Series and Series mode hides Copy. Any other mode always shows
                // Copy and shows Series only when IsSeriesFill is true.
                case FarPoint.Win.Spread.DragFillMode.Copy:
                    // Only the Copy and Series items change visibility here. The two formatting
                    // items keep the visibility they were created with.
                    copyCellMenuItem.Visible = true;
                    fillSeriesMenuItem.Visible = false;
                    break;

                case FarPoint.Win.Spread.DragFillMode.Series:
                    copyCellMenuItem.Visible = false;
                    fillSeriesMenuItem.Visible = true;
                    break;

                default:
                    copyCellMenuItem.Visible = true;
                    if (IsSeriesFill)
                    {
                        fillSeriesMenuItem.Visible = true;
                    }
                    else
                    {
                        fillSeriesMenuItem.Visible = false;
                    }
                    break;
            }

            // Fit means copy. The second half of the test covers the case where the Series item
            // has not been added to the menu yet; there Actual falls back to checking Copy.
            if (FillState == ZoomMode.Fit || (!DragFillContextMenu.Items.Contains(fillSeriesMenuItem) && FillState == ZoomMode.Actual))
            {
                copyCellMenuItem.Checked = true;
            }
            else
            {
                if (FillState == ZoomMode.Actual)
                {
                    // In Series drag mode the Copy item is hidden, so Actual checks Series even
                    // when IsSeriesFill is false. In other modes, Actual without series data
                    // checks Copy.
                    if (IsSeriesFill || DragFillMode == FarPoint.Win.Spread.DragFillMode.Series)
                    {
                        fillSeriesMenuItem.Checked = true;
                    }
                    else
                    {
                        copyCellMenuItem.Checked = true;
                    }
                }
                else if (FillState == ZoomMode.Percent)
                {
                    fillFormattingMenuItem.Checked = true;
                }
                else if (FillState == ZoomMode.Custom)
                {
                    fillWithoutFormattingMenuItem.Checked = true;
                }
            }
        }

        private void OnCopyCellClick(object sender, EventArgs e)
        {
            // The open flag is cleared first, so the next click on the fill button opens the menu
            // again rather than taking the close branch.
            dragFillMenuOpen = false;
            // The region is read before Undo so it can be passed to ApplyDragFillUndo afterwards.
            FillRegion prevRegion = GetActiveDragFillState();
            // Picking the mode that is already active returns at once. Without this return the
            // fill would be undone and never reapplied.
            if (FillState != ZoomMode.Fit)
            {
                UndoManager.Undo();
            }
            else
            {
                return;
            }
            // FillState must be set before ApplyDragFillUndo, because the legacy path passes the
            // current FillState into CellDragFillUndoAction.
            FillState = ZoomMode.Fit;
            ApplyDragFillUndo(prevRegion);
        }

        /// <summary>
        /// Redoes the fill of prevRegion in the current FillState. When the Style flag is not set
        /// in the owner's LegacyBehaviors, ApplyAutoFill is called directly with the region's
        /// sheet, position, spans, extra span and direction. Otherwise the same values, plus
        /// IsAutoFitEnabled and FillState, go into a CellDragFillUndoAction that
        /// UndoManager.PerformUndoAction runs.
        /// </summary>
        private void ApplyDragFillUndo(FillRegion prevRegion)
        {
            if ((spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0)
            {
                ApplyAutoFill(prevRegion.Sheet, prevRegion.Row, prevRegion.Column, prevRegion.RowSpan, prevRegion.ColumnSpan, prevRegion.ExtraSpan, prevRegion.Direction);
            }
            else
            {
                UndoManager.PerformUndoAction(new CellDragFillUndoAction(prevRegion.Sheet, prevRegion.Row, prevRegion.Column, prevRegion.RowSpan, prevRegion.ColumnSpan, prevRegion.ExtraSpan, prevRegion.Direction, IsAutoFitEnabled, FillState));
            }
        }

        /// <summary>
        /// Series fill corresponds to FillState Actual. It follows the same undo-then-reapply order
        /// as the copy handler.
        /// </summary>
        private void OnFillSeriesClick(object sender, EventArgs e)
        {
            dragFillMenuOpen = false;
            FillRegion prevRegion = GetActiveDragFillState();
            if (FillState != ZoomMode.Actual)
            {
                UndoManager.Undo();
            }
            else
            {
                return;
            }
            FillState = ZoomMode.Actual;
            ApplyDragFillUndo(prevRegion);
        }

        /// <summary>
        /// Formatting-only fill corresponds to FillState Percent.
        /// </summary>
        private void OnFillFormattingClick(object sender, EventArgs e)
        {
            dragFillMenuOpen = false;
            FillRegion prevRegion = GetActiveDragFillState();
            if (FillState != ZoomMode.Percent)
            {
                UndoManager.Undo();
            }
            else
            {
                return;
            }
            FillState = ZoomMode.Percent;
            ApplyDragFillUndo(prevRegion);
        }

        /// <summary>
        /// Fill-without-formatting corresponds to FillState Custom.
        /// </summary>
        private void OnFillWithoutFormattingClick(object sender, EventArgs e)
        {
            dragFillMenuOpen = false;
            FillRegion prevRegion = GetActiveDragFillState();
            if (FillState != ZoomMode.Custom)
            {
                UndoManager.Undo();
            }
            else
            {
                return;
            }
            FillState = ZoomMode.Custom;
            ApplyDragFillUndo(prevRegion);
        }

        /// <summary>
        /// Returns true when the mouse-down lands on the fill button and is consumed: the left
        /// button is pressed, the region belongs to the sheet shown here, and the sheet has no
        /// filter applied. A first click opens the menu and a second click closes it;
        /// dragFillMenuOpen tracks which state the menu is in. Any other case returns false so
        /// normal mouse handling continues.
        /// </summary>
        private bool HandleDragFillMouseDown(MouseEventArgs e)
        {
            if (DragFillContextMenu == null)
            {
                return false;
            }
            FillRegion region = GetActiveDragFillState();
            if (IsFillDragActive && UndoEnabled && region != null && GetSheetView() == region.Sheet && !region.Sheet.IsAnyFilterApplied)
            {
                // Passing region.IsDirty gives the enlarged size while the pointer is over the
                // button, so the menu opens at the bottom-right corner of the button as currently
                // drawn.
                System.Drawing.Rectangle rect = GetDragFillBounds(region, region.IsDirty);
                // UpdateDragFillHover runs before the button test because of the short-circuit
                // order. The hover state and cursor are therefore updated for any mouse button,
                // but only the left button toggles the menu.
                if (IsFillDragActive && UndoEnabled && UpdateDragFillHover(region, e.X, e.Y) && (e.Button == MouseButtons.Left))
                {
                    if (!dragFillMenuOpen)
                    {
                        // The button area is repainted and the checks are refreshed before showing
                        // the menu, so the menu reflects FillState from the last fill.
                        InvalidateDragFillArea();
                        UpdateDragFillMenuChecks();
                        // The menu opens at the button's client corner converted to screen
                        // coordinates through the owning control.
                        DragFillContextMenu.Show(spreadControl.PointToScreen(new Point(rect.Right, rect.Bottom)));
                        dragFillMenuOpen = true;
                    }
                    else
                    {
                        DragFillContextMenu.Close();
                        dragFillMenuOpen = false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first non-empty SplitBoxLocation among the views that show sheetView, or
        /// Point.Empty. An empty point means "no anchor", so an anchor at exactly (0,0) is treated
        /// as unset.
        /// </summary>
        private Point FindSpreadViewOrigin(SheetView sheetView)
        {
            System.Collections.ArrayList arrayList = sheetView.SpreadViews;
            if (arrayList != null)
            {
                for (int i = 0; i < arrayList.Count; i++)
                {
                    if (((SpreadView)arrayList[i]).SplitBoxLocation != System.Drawing.Point.Empty)
                    {
                        return ((SpreadView)arrayList[i]).SplitBoxLocation;
                    }
                }
            }
            return System.Drawing.Point.Empty;
        }

        /// <summary>
        /// Finds where the fill button sits, trying sources in order. It first uses this view's own
        /// anchor. Next, for a top-level sheet only, it looks at views of child sheets. Then it
        /// looks at this sheet and each ancestor. Only if all of these are empty does it compute
        /// the anchor from the region's on-screen rectangle and cache it in SplitBoxLocation.
        /// </summary>
        private Point GetDragFillAnchorPoint(FillRegion region)
        {
            if (!SplitBoxLocation.IsEmpty)
            {
                return SplitBoxLocation;
            }
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return System.Drawing.Point.Empty;
            }

            Point point = System.Drawing.Point.Empty;
            if (sheetView != null && string.IsNullOrEmpty(sheetView.ParentRelationName))
            {
                System.Collections.ArrayList arrayList = sheetView.GetChildSheets();

                for (int i = 0; i < arrayList.Count; i++)
                {
                    point = FindSpreadViewOrigin((SheetView)arrayList[i]);
                    if (!point.IsEmpty)
                    {
                        return point;
                    }
                }
            }

            // The loop checks the current sheet before moving to its Parent, so the nearest sheet
            // that has an anchor wins. A null Parent ends the walk.
            while (sheetView != null)
            {
                point = FindSpreadViewOrigin(sheetView);
                if (!point.IsEmpty)
                {
                    return point;
                }
                sheetView = sheetView.Parent;
            }

            // Computing is done only for a region on this view's own sheet. A region from a
            // related sheet is not measured from here.
            if (point.IsEmpty && region != null && region.Sheet == GetSheetView())
            {
                // The row and column start from the region's Sequence and Group.
                // AdjustForFrozenTrailing may change them by reference before they are passed to
                // GetRangeRectangle and ComputeTipPosition.
                int selectionRow = region.Sequence, selectionColumn = region.Group;
                SheetView sheetVw = GetSheetView();

                // The counts are end minus start. For example, Row 2 with RowEnd 5 gives a
                // RowCount of 3 before ResolvePreviewAwareRange adjusts the range.
                FarPoint.Win.Spread.Model.CellRange selectedRange = sheetVw.ResolvePreviewAwareRange(new FarPoint.Win.Spread.Model.CellRange(region.Row, region.Column, region.RowEnd - region.Row, region.ColumnEnd - region.Column));
                AdjustForFrozenTrailing(sheetVw, ref selectionRow, ref selectionColumn);
                System.Drawing.Rectangle rect = System.Drawing.Rectangle.Empty;
                rect = GetRangeRectangle(selectedRange, selectionRow, selectionColumn, true, false);
                // An empty rectangle, such as one for a range that is not on screen, leaves
                // SplitBoxLocation empty, so callers get Point.Empty and no button bounds.
                if (rect != System.Drawing.Rectangle.Empty)
                {
                    Point oldPoint = this.SplitBoxLocation;
                    Point newPoint = ComputeTipPosition(rect, selectionRow, selectionColumn);
                    if (oldPoint != newPoint)
                    {
                        SplitBoxLocation = newPoint;
                    }
                }
            }
            return SplitBoxLocation;
        }

        /// <summary>
        /// Builds the button rectangle from the anchor. The size is 20 by 20, or LargeFillSize by
        /// 23 when the region is hovered or isContextMenuInvalidate is set, and is multiplied by
        /// ScaleFactor. In touch mode the position moves 16 pixels right and down. For example, an
        /// anchor of (100, 200) in touch mode at ScaleFactor 1.5 with no hover gives (116, 216)
        /// with size 30 by 30. Only the size is scaled, not the offset.
        /// </summary>
        internal System.Drawing.Rectangle GetDragFillBounds(FillRegion region, bool isContextMenuInvalidate = false)
        {
            if (!IsFillDragActive || !UndoEnabled || region == null)
            {
                return System.Drawing.Rectangle.Empty;
            }
            System.Drawing.Point lastPoint = GetDragFillAnchorPoint(region);
            if (!lastPoint.IsEmpty)
            {
                int width = (region.IsDirty || isContextMenuInvalidate) ? LargeFillSize : 20;
                int height = (region.IsDirty || isContextMenuInvalidate) ? 23 : 20;
                int x = IsTouchStatus ? lastPoint.X + 16 : lastPoint.X;
                int y = IsTouchStatus ? lastPoint.Y + 16 : lastPoint.Y;
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(new System.Drawing.Point(x, y), new Size((int)(width * spreadControl.ScaleFactor), (int)(height * spreadControl.ScaleFactor)));
                return rect;
            }
            return System.Drawing.Rectangle.Empty;
        }

        /// <summary>
        /// Repaints the button area. It runs only when HasSheetView() returns false and an active
        /// region exists.
        /// </summary>
        internal void InvalidateDragFillArea()
        {
            if (IsFillDragActive && spreadControl != null && !HasSheetView())
            {
                FillRegion region = GetActiveDragFillState();
                if (region != null)
                {
                    // The enlarged size is always used, and the rectangle is inflated by one pixel
                    // on each side, so both the small and the large button, including their edges,
                    // are repainted.
                    System.Drawing.Rectangle rect = GetDragFillBounds(region, true);
                    if (!rect.Equals(System.Drawing.Rectangle.Empty))
                    {
                        rect = System.Drawing.Rectangle.Inflate(rect, 1, 1);
                        spreadControl.Invalidate(rect);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the anchor and region of every view that shows sheetView, subject to the root
        /// check in ClearDragFillOrigin.
        /// </summary>
        private void RefreshChildViewDragFill(SheetView sheetView)
        {
            System.Collections.ArrayList arrayList = sheetView.SpreadViews;
            if (arrayList != null)
            {
                for (int i = 0; i < arrayList.Count; i++)
                {
                    ClearDragFillOrigin((SpreadView)arrayList[i]);
                }
            }
        }

        /// <summary>
        /// Returns the region stored in the first view of sheetView whose SkinRenderer is set, or
        /// null.
        /// </summary>
        private FillRegion FindDragFillSource(SheetView sheetView)
        {
            System.Collections.ArrayList arrayList = sheetView.SpreadViews;
            if (arrayList != null)
            {
                for (int i = 0; i < arrayList.Count; i++)
                {
                    if (((SpreadView)arrayList[i]).SkinRenderer != null)
                    {
                        return ((SpreadView)arrayList[i]).SkinRenderer;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the fill region that applies to this view. It tries this view's SkinRenderer
        /// first, then views of child sheets (top-level sheets only), then this sheet and its
        /// ancestors. A result is returned only when it shares this view's root sheet, so a region
        /// from another sheet tree is ignored. The first guard returns null only when both
        /// IsFillDragActive and UndoEnabled are false.
        /// </summary>
        internal FillRegion GetActiveDragFillState()
        {
            if (!IsFillDragActive && !UndoEnabled)
            {
                return null;
            }
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return null;
            }

            FillRegion region = this.SkinRenderer;
            if (region == null)
            {
                if (string.IsNullOrEmpty(sheetView.ParentRelationName))
                {
                    System.Collections.ArrayList arrayList = sheetView.GetChildSheets();

                    for (int i = 0; i < arrayList.Count; i++)
                    {
                        region = FindDragFillSource((SheetView)arrayList[i]);
                        if (region != null)
                        {
                            break;
                        }
                    }
                }

                // The loop stops at the first sheet whose views hold a region, or after the root,
                // whose Parent is null.
                while (region == null && sheetView != null)
                {
                    region = FindDragFillSource(sheetView);
                    sheetView = sheetView.Parent;
                }
            }
            if (region != null && region.Sheet.GetRootSheet() == GetSheetView().GetRootSheet())
            {
                return region;
            }
            return null;
        }

        /// <summary>
        /// Resets another view's anchor and region only when that view's root workbook sheet equals
        /// this view's root sheet.
        /// </summary>
        private void ClearDragFillOrigin(SpreadView spreadView)
        {
            if (spreadView.GetRootWorkbook().GetSheetView() == GetSheetView().GetRootSheet())
            {
                spreadView.SplitBoxLocation = System.Drawing.Point.Empty;
                spreadView.SkinRenderer = null;
            }
        }

        /// <summary>
        /// Clears state by walking the same sheets that GetActiveDragFillState searches: child
        /// sheets of a top-level sheet, then this sheet and every ancestor. Every region that the
        /// lookup could return is therefore cleared.
        /// </summary>
        private void ClearDragFillOrigins()
        {
            SheetView sheetView = GetSheetView();
            if (sheetView != null && string.IsNullOrEmpty(sheetView.ParentRelationName))
            {
                System.Collections.ArrayList arrayList = sheetView.GetChildSheets();

                for (int i = 0; i < arrayList.Count; i++)
                {
                    RefreshChildViewDragFill((SheetView)arrayList[i]);
                }
            }

            while (sheetView != null)
            {
                RefreshChildViewDragFill(sheetView);
                sheetView = sheetView.Parent;
            }
        }

        /// <summary>
        /// Restores the snapshot taken by BeginDragFill with selected set to true. The region and
        /// anchor are put back on this view, and the button is repainted. Nothing happens when no
        /// snapshot is pending or either flag is off.
        /// </summary>
        internal void CommitDragFillRange()
        {
            if (!IsFillDragActive || !UndoEnabled)
            {
                return;
            }
            if (dragFillPending)
            {
                SkinRenderer = dragFillSnapshot;
                SplitBoxLocation = dragFillPreviousPoint;
                InvalidateDragFillArea();
                dragFillPending = false;
                dragFillSnapshot = null;
                InvalidateDragFillArea();
            }
        }

        /// <summary>
        /// Starts a drag by saving the current region and anchor when selected is true and no
        /// snapshot is pending; in every other case the snapshot is dropped. All related views then
        /// lose their region and anchor, so no button is drawn during the drag. When no region
        /// exists, only the snapshot fields are reset.
        /// </summary>
        internal void BeginDragFill(bool selected = false, bool isContextMenuInvalidate = false)
        {
            FillRegion region = null;
            if (!IsFillDragActive || !UndoEnabled || (region = GetActiveDragFillState()) == null)
            {
                dragFillSnapshot = null;
                dragFillPreviousPoint = System.Drawing.Point.Empty;
                dragFillPending = false;
                return;
            }
            // The bounds are taken before ClearDragFillOrigins empties the anchors, so the
            // invalidation still covers where the button was drawn.
            System.Drawing.Rectangle rect = GetDragFillBounds(region, true);
            // A second call with selected true while a snapshot is pending takes the else branch.
            // That discards the pending snapshot instead of keeping it, so a later commit restores
            // nothing.
            if (selected && !dragFillPending)
            {
                dragFillSnapshot = region;
                dragFillPreviousPoint = GetDragFillAnchorPoint(region);
                dragFillPending = selected;
            }
            else
            {
                dragFillSnapshot = null;
                dragFillPreviousPoint = System.Drawing.Point.Empty;
                dragFillPending = false;
            }

            if (region != null)
            {
                ClearDragFillOrigins();
                if (!rect.IsEmpty)
                {
                    this.spreadControl.Invalidate(rect);
                }
            }
        }

        /// <summary>
        /// Hit-tests the pointer against the button at its current size and stores the result in
        /// region.IsDirty. The button is repainted only when the hover state flips, and the arrow
        /// cursor is set while the pointer is over it. Returns false when the anchor gives no
        /// bounds.
        /// </summary>
        private bool UpdateDragFillHover(FillRegion region, int mouseX, int mouseY)
        {
            System.Drawing.Rectangle rect = GetDragFillBounds(region, false);
            if (!rect.IsEmpty)
            {
                bool oldStatus = region.IsDirty;
                region.IsDirty = rect.Contains(mouseX, mouseY);
                if (oldStatus != region.IsDirty)
                {
                    InvalidateDragFillArea();
                }

                if (region.IsDirty)
                {
                    this.spreadControl.Cursor = Cursors.Arrow;
                }

                return region.IsDirty;
            }
            return false;
        }

        /// <summary>
        /// Returns true when any cell of the range other than its top-left cell lies in a span that
        /// differs from the range itself. For example, a range matching one span exactly gives
        /// false, while a span at row 1, column 1 covering 1 by 3 inside a 2 by 2 range from (0,0)
        /// gives true. A range with a zero count gives false, and the top-left cell's span is never
        /// checked.
        /// </summary>
        private bool HasOverlappingSpans(FarPoint.Win.Spread.Model.CellRange newCellRange)
        {
            SheetView sheetView = GetSheetView();
            for (int i = newCellRange.Row; i < newCellRange.Row + newCellRange.RowCount; i++)
            {
                for (int j = newCellRange.Column; j < newCellRange.Column + newCellRange.ColumnCount; j++)
                {
                    FarPoint.Win.Spread.Model.CellRange cr = sheetView.SpanModel.Find(i, j);
                    if (cr != null)
                    {
                        if (i != newCellRange.Row || j != newCellRange.Column)
                        {
                            if (cr.Row != newCellRange.Row || cr.Column != newCellRange.Column || cr.RowCount != newCellRange.RowCount || cr.ColumnCount != newCellRange.ColumnCount)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        public SpreadView() : this((RalraNo)null)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public SpreadView(RalraNo owner) : this(owner, false, (SheetView)null)
        {
        }

        /// <summary>
        /// Wires the view to its owner and copies the owner's client rectangle. When skipDefaults
        /// is false, it also resets defaults and creates the drag-fill controller and its menu
        /// text. A null owner leaves clientBounds empty; with skipDefaults false,
        /// DragFillController.Initialize still receives the null owner.
        /// </summary>
        internal SpreadView(RalraNo owner, bool skipDefaults, SheetView sheetView = null)
        {
            this.pendingSheet = sheetView;
            ActiveCellReference = WorksheetReference.Empty;
            spreadControl = owner;
            if (owner != null)
            {
                clientBounds = new Rectangle(owner.ClientRectangle.X, owner.ClientRectangle.Y, owner.ClientRectangle.Width, owner.ClientRectangle.Height);
            }
            if (!skipDefaults)
            {
                // The argument is always false here, because this call sits inside the
                // !skipDefaults branch.
                ResetToDefaults(skipDefaults);
            }
            buttonTheme = new VisualStyleTheme("Button");
            tabTheme = new VisualStyleTheme("Tab");
            tabButtonTheme = new VisualStyleTheme("Scrollbar");
            // InstanceCount is static and guarded by the shared lock object, so only the first
            // instance created in the process loads the cursors. The static constructor resets the
            // count to zero.
            lock (SelectedShapePlaceholder)
            {
                InstanceCount++;
                if (InstanceCount == 1)
                {
                    LoadCursors();
                }
            }
            // These reads rely on LoadCursors having run for the first instance.
            expandCursor = CachedCursor.Cursor;
            SplitCursor = DragNativeCursor.Cursor;
            IsAutoFitEnabled = false;
            if (!skipDefaults)
            {
                dragFillController = new DragFillController();
                dragFillController.Initialize(owner, this);
                autoFillMenuText = SpreadResources.ResourceManager.GetString("RalraNo.DragFillContextMenu.AutoFillOption");
            }
        }

        /// <summary>
        /// Each ShouldSerialize method returns true only when the map's Parent differs from its
        /// static default map, so only customized parent chains are written out.
        /// </summary>
        internal bool ShouldSerializeInputMapWhenAncestorOfFocusedMultiSelect()
        {
            return !InputMapXml.InputMapsEqual(focusedMultiSelectInputMap.Parent, ClipboardInputMap);
        }

        internal bool ShouldSerializeInputMapWhenFocusedExtendedSelect()
        {
            return !InputMapXml.InputMapsEqual(extendedSelectInputMap.Parent, ScrollInputMap);
        }

        internal bool ShouldSerializeInputMapWhenAncestorOfFocusedExtendedSelect()
        {
            return !InputMapXml.InputMapsEqual(ancestorExtendedFocusMap.Parent, ClipboardInputMap2);
        }

        internal bool ShouldSerializeInputMapWhenShapeHasFocus()
        {
            return !InputMapXml.InputMapsEqual(shapeFocusInputMap.Parent, baseInputMap);
        }

        internal bool ShouldSerializeInputMapWhenChildHasFocus()
        {
            return !InputMapXml.InputMapsEqual(childFocusInputMap.Parent, childFocusBaseMap);
        }


        private bool IsLayoutSuspended
        {
            get
            {
                // Layout counts as suspended only while the owner's AccessibilityMode is Mode3.
                return Owner.AccessibilityMode == ViewMode.Mode3;
            }
        }

        /// <summary>
        /// The value is stored in IsTouchEnabled. Setting it pushes the value recursively into
        /// every SpreadView held in childViews, and entries that are not SpreadView are skipped.
        /// </summary>
        internal bool AutoAdvance
        {
            get { return IsTouchEnabled; }
            set
            {
                IsTouchEnabled = value;
                // Each element of childViews must be an object array; the cast in this foreach
                // throws InvalidCastException for any other element.
                foreach (object[] views in childViews)
                {
                    foreach (object obj in views)
                    {
                        if (obj is SpreadView)
                        {
                            ((SpreadView)obj).AutoAdvance = value;
                        }
                    }
                }
            }
        }

        internal bool IsDragFillVisible()
        {
            // True only when FilterBarBox exists and is visible.
            return this.FilterBarBox != null && this.FilterBarBox.Visible;
        }

        /// <summary>
        /// Disposes each non-null cached font and then drops the collection, so a repeated call
        /// does nothing.
        /// </summary>
        private void DisposeCachedFonts()
        {
            if (cachedFonts != null)
            {
                foreach (Font font in cachedFonts)
                {
                    if (font != null)
                    {
                        font.Dispose();
                    }
                }
            }
            cachedFonts = null;
        }


        /// <summary>
        /// Passes the editor's IME mode to the owning control for the active cell. Text and combo
        /// box cells supply a CharacterSet, and other cell types keep Ascii, so they always reach
        /// the inner check. The mode is applied when the cell style sets an explicit ImeMode or the
        /// set is Ascii or KanjiOnly. The editor's mode must also be something other than Disable,
        /// NoControl or Inherit, and the owner's effective mode must not be NoControl.
        /// </summary>
        private void UpdateImeModeForActiveCell()
        {
            SheetView sheetView = null;
            if (applyImeSettings && editorControl != null)
            {
                if ((sheetView = GetSheetView()) != null)
                {
                    StyleInfo si = new StyleInfo();

                    sheetView.GetStyleInfo(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, si);

                    FarPoint.Win.Spread.CellType.CharacterSet cs = FarPoint.Win.Spread.CellType.CharacterSet.Ascii;

                    if (si.CellType is FarPoint.Win.Spread.CellType.TextCellType)
                    {
                        cs = ((FarPoint.Win.Spread.CellType.TextCellType)si.CellType).CharacterSet;
                    }
                    else if (si.CellType is FarPoint.Win.Spread.CellType.ComboBoxCellType)
                    {
                        cs = ((FarPoint.Win.Spread.CellType.ComboBoxCellType)si.CellType).CharacterSet;
                    }

                    if (si.ImeMode != System.Windows.Forms.ImeMode.Inherit
                        || cs == FarPoint.Win.Spread.CellType.CharacterSet.Ascii
                        || cs == FarPoint.Win.Spread.CellType.CharacterSet.KanjiOnly)
                    {
                        if (editorControl.ImeMode != System.Windows.Forms.ImeMode.Disable
                            && editorControl.ImeMode != System.Windows.Forms.ImeMode.NoControl
                            && editorControl.ImeMode != System.Windows.Forms.ImeMode.Inherit
                            && spreadControl.GetEffectiveImeMode() != System.Windows.Forms.ImeMode.NoControl)
                        {
                            spreadControl.ApplyImeMode(editorControl.ImeMode);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The note is read from and written to Owner.cellNote, so every view with the same Owner
        /// sees the same value.
        /// </summary>
        private FarPoint.Win.Spread.DrawingSpace.Internal.CellNote activeCellNote
        {
            get
            {
                return Owner.cellNote;
            }
            set
            {
                Owner.cellNote = value;
            }
        }
        /// <summary>
        /// Returns the clipRegion field itself, so changes made through this property affect the
        /// region the view holds.
        /// </summary>
        internal System.Drawing.Region GrayRegion
        {
            get
            {
                return clipRegion;
            }
        }


        /// <summary>
        /// Sets up the shared static state: the lock object used by the instance counter, the
        /// visual style elements, scaled bitmap managers loaded from embedded resources, a
        /// reflected drawing method, and the default input and action maps. Because InstanceCount
        /// is reset here, the first constructed instance loads the cursors.
        /// </summary>
        static SpreadView()
        {
            // The lock object must exist before any instance constructor runs, because every
            // constructor locks on it.
            SelectedShapePlaceholder = new object();
            LeftArrowElementVista = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement(System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftNormal.ClassName, System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftNormal.Part, EditingRowSelector);
            LeftArrowNormalSmallStyle = System.Windows.Forms.VisualStyles.VisualStyleElement.CreateElement(System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftNormal.ClassName, System.Windows.Forms.VisualStyles.VisualStyleElement.ScrollBar.ArrowButton.LeftNormal.Part, 20);
            DefaultFocusRenderer = null;
            _tipCounter = 0;

            minusBitmaps = new MultiScalingBitmapManager(
                typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.SpreadView.minus.gif");
            minusDisabledBitmaps = new MultiScalingBitmapManager(
                typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.SpreadView.minusdisabled.gif");
            plusBitmaps = new MultiScalingBitmapManager(
                typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.SpreadView.plus.gif");
            plusDisabledBitmaps = new MultiScalingBitmapManager(
                typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.SpreadView.plusdisabled.gif");
            upArrowBitmaps = new MultiScalingBitmapManager(
                typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ColumnHeaderRenderer.uparrow.gif");
            upArrowDisabledBitmaps = new MultiScalingBitmapManager(
                typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ColumnHeaderRenderer.uparrowdisabled.gif");
            downArrowBitmaps = new MultiScalingBitmapManager(
                typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ColumnHeaderRenderer.downarrow.gif");
            downArrowDisabledBitmaps = new MultiScalingBitmapManager(
                typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.ColumnHeaderRenderer.downarrowdisabled.gif");

            HitTestHorizontalOffset = -10;
            FooterArea = -11;

            // GetMethod returns null when no non-public static method with this exact signature
            // exists, so _fillMethod can be null and code that uses it must check for that.
            MethodInfo m = typeof(ControlPaint).GetMethod("DrawBackgroundImage",
                BindingFlags.NonPublic | BindingFlags.Static, null,
                new[] { 
                    typeof(Graphics), 
                    typeof(Image), 
                    typeof(Color), 
                    typeof(ImageLayout), 
                    typeof(Rectangle), 
                    typeof(Rectangle), 
                    typeof(Point), 
                    typeof(RightToLeft) }, null);

            _fillMethod = m;
            highlightColor = Color.Green;
            secondaryHighlightColor = Color.DarkOrchid;
            tertiaryHighlightColor = Color.Blue;

            defaultCellType = null;

            // These maps are static, so all instances share them. The ShouldSerialize methods use
            // them as the defaults to compare against.
            NormalInputMap = CreateEditingInputMap(true);
            ChildInputMap = CreateNavigationInputMap(true);
            defaultInputMap = CreateClipboardInputMap();
            DefaultInputMap = CreateScrollInputMap();
            EditInputMap = CreateComboInputMap();
            ColumnInputMap = CreateCellInputMap();
            defaultInputMap2 = CreateUndoCopyInputMap();
            ItemInputMap = CreateListSelectionInputMap();
            RowHeaderInputMap = CreateListCopyInputMap();
            ClipboardInputMap = CreateListNavigationInputMap();
            ScrollInputMap = CreateListUndoInputMap();
            ClipboardInputMap2 = CreateListExtendInputMap();
            baseInputMap = CreateShapeInputMap();
            childFocusBaseMap = CreateChildInputMap();
            actionMap = CreateActionMap(true);
            SharedParentInputMap = CreateHyperlinkInputMap();

            sheetInputMap = CreateEditingInputMap();

            lock (SelectedShapePlaceholder)
            {
                InstanceCount = 0;
            }
        }

        private string[] tickMarks = { ".:.", ".:", ":." };
        private INoteIndicatorRenderer defaultNoteRenderer = new DefaultNoteIndicatorRenderer();
        private IErrorIconRenderer ErrorIconRenderer2 = new DefaultErrorIconRenderer();
        private FilterHeaderIcon dragFillState = new FilterHeaderIcon();
        private IFocusIndicatorRenderer ActiveFocusRenderer = DefaultFocusRenderer;
        private IFocusIndicatorRenderer CellFocusRenderer = new DefaultFocusIndicatorRenderer(2);
        private IFocusIndicatorRenderer focusIndicatorRenderer = new DefaultFocusIndicatorRenderer(2);
        private Rectangle clientBounds = Rectangle.Empty;
        private Hashtable ExtraProperties = new Hashtable();
        private ScrollBarPolicy HorizontalScrollPolicy = ScrollBarPolicy.Always;
        private ScrollBarPolicy VerticalScrollPolicy = ScrollBarPolicy.Always;
        private bool IsHorizontalSplit = true;
        private bool IsVerticalSplit = true;
        private TabStripPolicy TabStripVisibility = FarPoint.Win.Spread.TabStripPolicy.AsNeeded;
        /// <summary>
        /// These per-instance maps are built with their own factory calls. The Parent of several of
        /// them is compared with the static defaults during serialization.
        /// </summary>
        internal InputMap normalInputMap = CreateShapeInputMapChain(false, true);
        internal InputMap AncestorOfFocusedNormalMap = CreateChildInputMapChain(false, true);
        internal InputMap readOnlyInputMap = CreateNavigationInputMap2(false);
        internal InputMap AncestorOfFocusedReadOnlyMap = CreateSelectionInputMap(false);
        internal InputMap rowModeInputMap = CreateRowInputMap(false);
        internal InputMap AncestorOfFocusedRowModeMap = CreateColumnInputMap(false);
        internal InputMap singleSelectInputMap = CreateCellInputMap(false);
        internal InputMap AncestorOfFocusedSingleSelectMap = CreateItemInputMap(false);
        internal InputMap multiSelectInputMap = CreateSheetInputMap(false);
        internal InputMap focusedMultiSelectInputMap = CreateExtendInputMap(false);
        internal InputMap extendedSelectInputMap = CreateScrollInputMap(false);
        internal InputMap ancestorExtendedFocusMap = CreateEditInputMap(false);
        internal InputMap shapeFocusInputMap = CreateShapeFocusInputMap(false);
        internal InputMap childFocusInputMap = CreateChildFocusInputMap();

        private bool IsPrinting = true;
        private BorderCollapse borderCollapseMode = FarPoint.Win.Spread.BorderCollapse.Separate;
        private int HoverRowHeaderRow = -1;
        private int HoverColumnHeaderColumn = -1;
        private int HoverFilterBarColumn = -1;
        private int HoverColumnFooterColumn = -1;
        private int AnchorColumn3 = -1;
        private int AnchorRow3 = -1;
        private int AnchorPane = -1;
        private int HoverCellColumn = -1;
        private int HoverCellRow = -1;
        private int DragRowIndex = -1;
        private CursorType currentCursorType = CursorType.DragDropArea;
        private bool IsMouseCaptured = true;
        private ClipboardOptions ClipboardMode = FarPoint.Win.Spread.ClipboardOptions.AllHeaders;
        private PreferredSizeColumnOptions PreferredColumnOptions = PreferredSizeColumnOptions.ExcludeSpans;
        private PreferredSizeRowOptions PreferredRowOptions = PreferredSizeRowOptions.ExcludeSpans;
        private bool IsDraggingSelection = true;
        private bool IsKeyboardSelecting = true;
        private SelectionBlockOptions SelectionBlockMode = FarPoint.Win.Spread.SelectionBlockOptions.Cells | FarPoint.Win.Spread.SelectionBlockOptions.Rows |
                                                             FarPoint.Win.Spread.SelectionBlockOptions.Columns | FarPoint.Win.Spread.SelectionBlockOptions.Sheet;
        private bool isResizing2 = true;
        private int pendingFocusIndex = -1;
        private int SelectionStartRow = 1;
        private int SelectionStartColumn = 1;
        private int dragRowSpan = 1;
        private int lastRowIndex = 1;
        private int CachedWidth = 1;
        private int CachedHeight = 1;
        private int LastFillRowSpan = 1;
        private int LastFillColumnSpan = 1;
        private int TipDelay = 500;
        private TipAppearance TipStyle = new TipAppearance(SystemColors.Info, SystemColors.InfoText, Control.DefaultFont);
        internal int insertMarkerCount = 1;
        internal int FocusedRowIndex = 1;

        private Hashtable ColumnFilterStates = new Hashtable();
        private Hashtable ColumnSortStates = new Hashtable();
        private int DropTargetIndex = -1;
        private int anchorRow4 = -1;
        private int anchorColumn4 = -1;
        [NonSerialized] internal SpreadView.DropDownButtonInfo DropDownButton = new SpreadView.DropDownButtonInfo();
        private Control overlayControl = new Control();
        private Region clipRegion = new Region();
        private int linkTipIndex = -1;
        private string autoFillMenuText = string.Empty;
        /// <summary>
        /// Anchor of the fill button in client coordinates. Point.Empty means no anchor has been
        /// computed or the anchor was cleared.
        /// </summary>
        internal Point SplitBoxLocation = System.Drawing.Point.Empty;
        /// <summary>
        /// Anchor saved by BeginDragFill, which CommitDragFillRange puts back.
        /// </summary>
        private Point dragFillPreviousPoint = System.Drawing.Point.Empty;
        /// <summary>
        /// Backs EnableDragFillMenu, and with UndoEnabled it gates every drag-fill lookup and
        /// drawing step.
        /// </summary>
        private bool IsFillDragActive = true;
        private ScaleMode scaleMode = ScaleMode.None;
        private int TipRowIndex = -1;
        private int TipColumnIndex = -1;
        private int TipViewIndex = -1;
        private int layoutVersion = 1200;
        private int cachedFirstColumn = -1;
        private int activeScrollBarIndex = -1;
        internal int MinColumnIndex = -1;
        private int cachedFirstVisibleSheet = -1;
        private int FilterBarEditColumn = -1;
        private int editingRowIndex = -2;
        private ChartPaintStyle defaultHighlightState = new DefaultChartPaintStyle();
        private DragFillPaintSettings dragFillPaintSettings = new DragFillPaintSettings();
        private DashedPen dashedPen = new DashedPen(1f, Color.Black, new float[] { 3f, 3f });
        private int FilterRangeStart = -1;
        private int FilterRangeEnd = -1;
        private int PendingFilterColumn = -1;
        private Rectangle lastDragRect = Rectangle.Empty;
        private Rectangle bottomHighlightBounds = Rectangle.Empty;
        private DefaultChartPaintStyle dragFillPaintState = new DefaultChartPaintStyle();
        private GroupInfo defaultGroupInfo = new GroupInfo();
        private ColumnHeaderRenderer columnHeaderRenderer = new ColumnHeaderRenderer();
        private int insertMarkerTarget = -2;
        private int pendingColumn = -1;
        private int dragModelColumn = -1;
        private ArrayList childViews = new ArrayList();
        private bool childViewsEnabled = true;
        private List<ValidatedCellEditor> activeEditors = new List<ValidatedCellEditor>();
        private bool isAutoCompleteActive = true;
        private bool AutoCompleteSuppressed = true;
        private string dragFillLabel = string.Empty;
        private bool IsCellSelectionStarted = true;
        private ArrayList selectedRanges = new ArrayList();
        internal int ActiveRowPane = -1;
        internal int formulaPressColumnPane = -1;
        private Point formulaGrabOffset = Point.Empty;
        private Point formulaCellLocation = Point.Empty;
        private int editingSheetIndex = -1;
        /// <summary>
        /// Fields marked NonSerialized are not written with the view; after deserialization they
        /// hold the type's default values rather than these initializers.
        /// </summary>
        [NonSerialized] private int anchorRow = -1;
        [NonSerialized] private int activeColumnIndex = -1;
        [NonSerialized] private int activeRowIndex = -1;
        [NonSerialized] private int cachedColumnOffset = -2;
        [NonSerialized] private int cachedSpanStart = -2;
        [NonSerialized] private bool cachedSpanValid = true;
        [NonSerialized] private int anchorColumn = -1;
        [NonSerialized] private int cachedSpanRow = -1;
        [NonSerialized] private System.Drawing.Rectangle cachedBounds = System.Drawing.Rectangle.Empty;
        private int lastActiveColumn = -1;
        private bool IsTipHandlePending = true;
        private Point scrollOrigin = new Point(0, 0);
        private Dictionary<int, MultiScalingBitmapManager> scaledBitmapCache = new Dictionary<int, MultiScalingBitmapManager>();
        private bool autoScrollEnabled = true;
        private bool applyImeSettings = true;
        /// <summary>
        /// Both dictionaries map a cell key to its drop-down button info; buttonsByCell is internal
        /// so other parts of the control can read it.
        /// </summary>
        private Dictionary<SpreadView.CellKey, SpreadView.DropDownButtonInfo> dragFillStateByKey = new Dictionary<SpreadView.CellKey, SpreadView.DropDownButtonInfo>();
        internal Dictionary<SpreadView.CellKey, SpreadView.DropDownButtonInfo> buttonsByCell = new Dictionary<SpreadView.CellKey, SpreadView.DropDownButtonInfo>();
        private Dictionary<Rectangle, SpreadView.CellKey> cachedTextRects = new Dictionary<Rectangle, SpreadView.CellKey>();
        private Dictionary<ITableRange, SpreadView.SpanKey> tableRangeCache = new Dictionary<ITableRange, SpreadView.SpanKey>();
        [NonSerialized] internal SpreadView.DropDownButtonInfo focusOverlay = new SpreadView.DropDownButtonInfo();

        /// <summary>
        /// The finalizer stops the paint timer and then runs the non-disposing cleanup path.
        /// </summary>
        ~SpreadView()
        {
            StopPaintTimer();
            Dispose(false);
        }
    }
}
