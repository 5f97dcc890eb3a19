/*
 * Records a row height change on sheet rows, column header rows or column footer rows, and can
 * apply or undo it. The constructors store row ranges with either one height for every row or one
 * height per row, in range order. PerformUndoAction first calls SaveUndoState to snapshot each
 * row's height, visibility, size-set flag, worksheet hidden state and, for body rows, its
 * auto-height state. It then raises a cancelable changing event, applies the heights and raises
 * the changed event. Undo writes the snapshot back. The snapshot arrays are indexed by range and
 * then by row offset within that range. When both header and footer flags are set, the header axis
 * is chosen.
 */
using System.Collections;
using System.ComponentModel;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using GrapeCity.Spreadsheet.UI;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Used to undo and redo the action of resizing the rows.
    /// </summary>
    public class RowResizeUndoAction : UndoAction
    {
        /// <summary>
        /// For internal use only.
        /// </summary>
        protected SheetView sheetView;
        /// <summary>
        /// For internal use only.
        /// </summary>
        protected RowHeightChangeExtents[] rows;
        /// <summary>
        /// For internal use only.
        /// </summary>
        protected int size {
            // Reading returns the first height. Setting replaces the array with a single entry,
            // which makes sizes.Length 1 and marks the action as uniform.
            get { return sizes[0]; }
            set { sizes = new int[] { value }; }
        }

#region fields
        /// <summary>
        /// Either one height for all rows, or one height per row counted across all ranges in
        /// order.
        /// </summary>
        int[] sizes;
        /// <summary>
        /// For internal use only.
        /// </summary>
        protected bool columnHeader;
        /// <summary>
        /// For internal use only.
        /// </summary>
        protected bool columnFooter;

        /// <summary>
        /// for internal use only.
        /// </summary>
        protected object[] oldsizes;
        /// <summary>
        /// Per range, a bool for each row that is true when the row had no custom size. It is
        /// filled only when autoRowHeight is true and is otherwise null.
        /// </summary>
        internal object[] autoRowFlags;
        /// <summary>
        /// Per range, a bool for each row that is true when the worksheet row was hidden at save
        /// time. Undo then hides the row again instead of setting a height.
        /// </summary>
        internal object[] hiddenRows;
        private bool autoRowHeight;
        /// <summary>
        /// Per range, whether each row's Size property was explicitly set. Undo resets the property
        /// for rows that had no explicit size.
        /// </summary>
        private object[] sizeSetFlags;
        /// <summary>
        /// for internal use only.
        /// </summary>
        protected object[] _visbles;
        /// <summary>
        /// -1 means no top row was captured, so Undo will not scroll.
        /// </summary>
        private int viewportTopRow = -1; // top row of the active viewport
        private int activeRowPane;
        private SpreadView ownerView;
#endregion
        /// <summary>
        /// Initializes the instance of this class with the specified <see cref="T:FarPoint.Win.Spread.SheetView"/> for the current active sheet in the SpreadView, <see cref="T:FarPoint.Win.Spread.UndoRedo.RowHeightChangeExtents"/> for the current row range, the new height and a bool value indicating whether the column header is selected.
        /// </summary>
        /// <param name="sheetView">Specifies the current active <see cref="T:FarPoint.Win.Spread.SheetView"/> object for the SpreadView.</param>
        /// <param name="rows">Specifies the current row range.</param>
        /// <param name="size">An integer specifying the height.</param>
        /// <param name="columnHeader">Specify whether the column header is selected.</param>
        public RowResizeUndoAction(SheetView sheetView, RowHeightChangeExtents[] rows, int size, bool columnHeader) : this(sheetView, rows, size, columnHeader, false)
        {
        }
        /// <summary>
        /// Takes one height per row, which raises a separate changing event for each row in
        /// PerformUndoAction.
        /// </summary>
        internal RowResizeUndoAction(SheetView sheetView, RowHeightChangeExtents[] rows, int[] sizes, bool columnHeader, bool columnFooter) : base(true)
        {
            this.sheetView = sheetView;
            this.rows = rows;
            this.sizes = sizes;
            this.columnHeader = columnHeader;
            this.columnFooter = columnFooter;
            RalraNo spread = sheetView.GetFirstOwnerSpread();
            // Auto-height tracking applies only to body rows, and only when an owner spread exists
            // without the legacy AutoRowHeight flag.
            this.autoRowHeight = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0
              && !columnFooter && !columnHeader;
        }
        /// <summary>
        /// Initializes the instance of this class with the specified <see cref="T:FarPoint.Win.Spread.SheetView"/> object, <see cref="T:FarPoint.Win.Spread.UndoRedo.RowHeightChangeExtents"/> for the current row range and a bool value indicating whether the column header is selected.
        /// </summary>
        /// <param name="sheetView">Specifies the current active <see cref="T:FarPoint.Win.Spread.SheetView"/> object for the SpreadView.</param>
        /// <param name="rows">Specifies the current row range.</param>
        /// <param name="columnHeader">Specify whether the column header is selected.</param>
        public RowResizeUndoAction(SheetView sheetView, RowHeightChangeExtents[] rows, int size, bool columnHeader, bool columnFooter) : base(true)
        {
            this.sheetView = sheetView;
            this.rows = rows;
            // Goes through the size property, so sizes holds a single entry.
            this.size = size;
            this.columnHeader = columnHeader;
            this.columnFooter = columnFooter;
            RalraNo spread = sheetView.GetFirstOwnerSpread();
            // set true only when LegacyBehaviors.AutoRowHeight is not set
            this.autoRowHeight = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0
              && !columnFooter && !columnHeader;
        }
        /// <summary>
        /// For internal use only.
        /// </summary>
        protected override bool SaveUndoState()
        {
            bool ret = false;
            object[] heights = null;
            object[] actualheights = null;
            object[] layoutfollowsvisibles = null;
            object[] viewaxisvisibles = null;
            object[] sizeSetStates = null;
            if (sheetView != null && rows != null)
            {
                // The row count comes from whichever axis this action edits, and rows beyond it
                // are skipped.
                int cnt = columnHeader ? sheetView.ColumnHeaderRowCount
                  : columnFooter ? sheetView.ColumnFooterRowCount : sheetView.RowCount;
                int rowsLength = rows.Length;
                heights = new object[rowsLength];
                layoutfollowsvisibles = new object[rowsLength];
                viewaxisvisibles = new object[rowsLength];
                sizeSetStates = new object[rowsLength];
                if (autoRowHeight)
                {
                    actualheights = new object[rowsLength];
                }
                RalraNo tempSpread = sheetView.GetFirstOwnerSpread();
                // Without an owner spread, -1 is passed as the default header and footer height.
                int hDefHeight = (tempSpread == null) ? -1 : tempSpread.ActiveSkin.DefaultColumnHeaderRowHeight;
                int fDefHeight = (tempSpread == null) ? -1 : tempSpread.ActiveSkin.DefaultColumnFooterRowHeight;

                Worksheet sws = sheetView.Worksheet;
                int wscnt = sws.RowCount;
                // With grouping, a view row index is mapped to its worksheet row before the hidden
                // flag is read. Without grouping the index is used as is.
                GroupDataModel dm = sheetView.DataModel as GroupDataModel;
                for (int i = 0; i < rowsLength; i++)
                {
                    RowHeightChangeExtents rche = rows[i];
                    // Each range gets arrays of LastRow - FirstRow + 1 entries, addressed by j -
                    // FirstRow. Example: a range 4..6 has three entries at offsets 0..2.
                    heights[i] = new int[rche.LastRow - rche.FirstRow + 1];
                    layoutfollowsvisibles[i] = new bool[rche.LastRow - rche.FirstRow + 1];
                    viewaxisvisibles[i] = new bool[rche.LastRow - rche.FirstRow + 1];
                    sizeSetStates[i] = new bool[rche.LastRow - rche.FirstRow + 1];
                    if (autoRowHeight)
                    {
                        actualheights[i] = new bool[rche.LastRow - rche.FirstRow + 1];
                    }
                    for (int j = rche.FirstRow; j <= rche.LastRow; j++)
                    {
                        if (j >= 0 && j < cnt)
                        {
                            bool lfhvisible = columnHeader ? sheetView.ColumnHeaderRowAxisModel.IsPropertySet(j, SheetAxisProperty.Size)
                                            : columnFooter ? sheetView.ColumnFooterRowAxisModel.IsPropertySet(j, SheetAxisProperty.Size)
                                            : sheetView.RowAxisModel.IsPropertySet(j, SheetAxisProperty.Size);
                            ((bool[])sizeSetStates[i])[j - rche.FirstRow] = lfhvisible;

                            bool viewaxisvisible = columnHeader ? sheetView.ColumnHeaderRowAxisModel.GetVisible(j)
                                            : columnFooter ? sheetView.ColumnFooterRowAxisModel.GetVisible(j)
                                            : sheetView.GetRowVisible(j);
                            ((bool[])viewaxisvisibles[i])[j - rche.FirstRow] = viewaxisvisible;
                            ((int[])heights[i])[j - rche.FirstRow] = (columnHeader
                                ? sheetView.GetColumnHeaderRowHeightOrDefault(j, hDefHeight) : columnFooter
                                ? sheetView.GetColumnFooterRowHeightOrDefault(j, fDefHeight) : sheetView.GetRowHeight(j));

                            int index = dm == null ? j : dm.GetIndex(j);
                            // A hidden worksheet row is recorded as hidden only. A visible row
                            // gets its auto-height flag instead, when tracking applies.
                            if (index >= 0 && index < wscnt && sws.Rows[index].Hidden)
                            {
                                ((bool[])layoutfollowsvisibles[i])[j - rche.FirstRow] = true;
                            }
                            else if (autoRowHeight)
                            {
                                bool avisible = !sheetView.HasRowCustomSize(j);
                                ((bool[])actualheights[i])[j - rche.FirstRow] = avisible;
                            }
                        }
                        else
                        {
                            ((int[])heights[i])[j - rche.FirstRow] = -2;
                        }
                    }
                }
                // Returns true only when there was at least one range.
                ret = rowsLength > 0;
            }
            // The viewport's top row is captured only when both viewport info and ownerView are
            // present.
            if (sheetView.ViewportInfo != null && ownerView != null)
            {
                activeRowPane = sheetView.ViewportInfo.ActiveRowPane;
                viewportTopRow = ownerView.GetViewportTopRow(activeRowPane);
            }
            // Every snapshot field is overwritten on each save, including with null when nothing
            // was captured.
            oldsizes = heights;
            this.autoRowFlags = actualheights;
            this.hiddenRows = layoutfollowsvisibles;
            this.sizeSetFlags = sizeSetStates;
            this._visbles = viewaxisvisibles;
            return ret;
        }
        /// <summary>
        /// Used to perform the action to resize the rows.
        /// </summary>
        /// <param name="sender">Specifies the SpreadView object which method is calling this method.</param>
        /// <returns>true if the action performed, false otherwise.</returns>
        public override bool PerformUndoAction(object sender)
        {
            SpreadView spreadView = sender as SpreadView;
            bool success = false;

            // Snapshots the current state on every apply, so a redo records the heights that exist
            // just before it runs.
            if (SaveUndoState() && sheetView != null && rows != null)
            {
                int cnt = columnHeader ? sheetView.ColumnHeaderRowCount : columnFooter ? sheetView.ColumnFooterRowCount : sheetView.RowCount;
                ArrayList resizedRows = new ArrayList();    // For validation
                #region EventRaise
                if (spreadView != null)
                {
                    // Layout is suspended here and resumed on every exit path, including
                    // cancellation.
                    spreadView.Owner.SuspendLayout();
                    // A uniform height raises one changing event for all ranges. Per-row heights
                    // raise one event per row, with cc running across ranges. Any cancel returns
                    // false before any height changes.
                    if (this.sizes.Length == 1)
                    {
                        // Raise before resizing rows.
                        if (spreadView.Owner.RaiseRowHeightChanging(spreadView, new ArrayList(rows), size, columnHeader, columnFooter))
                        {
                            // Returned true to cancel
                            spreadView.Owner.ResumeLayout();
                            return false;
                        }
                    }
                    else
                    {
                        int cc = 0;
                        for (int i = 0; i < rows.Length; i++)
                        {
                            RowHeightChangeExtents range = rows[i];
                            for (int j = range.FirstRow; j <= range.LastRow; j++)
                            {
                                ArrayList rlIO = new ArrayList();
                                rlIO.Add(j);
                                // Raise before resizing rows.
                                if (spreadView.Owner.RaiseRowHeightChanging(spreadView, rlIO, sizes[cc++], columnHeader, columnFooter))
                                {
                                    // Returned true to cancel
                                    spreadView.Owner.ResumeLayout();
                                    return false;
                                }
                            }
                        }
                    }
                }
                #endregion

                bool flattenStyles = spreadView != null && spreadView.Owner.AsWorkbook().Styles.IsFlattenStyles;
                bool enhancedZeroIndicator = spreadView != null && spreadView.Owner.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced;
                int ii = 0;
                int hDefHeight = (spreadView == null) ? -1 : spreadView.Owner.ActiveSkin.DefaultColumnHeaderRowHeight;
                for (int grp = 0; grp < rows.Length; grp++)
                {
                    RowHeightChangeExtents range = rows[grp];
                    bool resized = false;
                    for (int j = range.FirstRow; j <= range.LastRow; j++)
                    {
                        // Example: sizes {20, 25, 30} with ranges 2..3 and 7..7 gives row 2 a
                        // height of 20, row 3 a height of 25 and row 7 a height of 30. ii advances
                        // even for rows outside the axis, so the mapping stays aligned.
                        int height = sizes.Length == 1 ? sizes[0] : sizes[ii++];
                        if (0 <= j && j < cnt)
                        {
                            if (columnHeader)
                            {
                                // A header row is set only when its height differs from the
                                // current value or the default. continue then skips the footer and
                                // body checks.
                                if (sheetView.GetColumnHeaderSizeable(j) || sheetView.RalraNo.IsDesignerBehaviorEnabled)
                                {
                                    // compares with the default header height
                                    if (height != sheetView.GetColumnHeaderRowHeightOrDefault(j, hDefHeight))
                                    {
                                        sheetView.SetColumnHeaderRowHeight(j, height);
                                        resized = true;
                                        continue;
                                    }
                                }
                            }
                            if (columnFooter)
                            {
                                // Footer heights are set whenever the row is sizeable, without
                                // comparing to the current height.
                                if (sheetView.GetColumnFooterSizeable(j) || sheetView.RalraNo.IsDesignerBehaviorEnabled || sheetView.RalraNo.IsDesignerBehaviorEnabled)
                                {
                                    sheetView.SetColumnFooterRowHeight(j, height);
                                    resized = true;
                                    continue;
                                }
                            }
                            if (sheetView.GetRowSizeable(j) || sheetView.RalraNo.IsDesignerBehaviorEnabled)
                            {
                                // A row is changed when its height differs. With flattened styles
                                // it is also changed when the row is hidden, so reapplying the
                                // same height can show it again.
                                if (height != sheetView.GetRowHeight(j) || (flattenStyles
                                  && !sheetView.GetRowVisible(j)))
                                {
                                    // With the enhanced zero indicator, a height of 0 hides the
                                    // row and keeps its stored height. Any other height expands a
                                    // collapsed group, shows the row and then sets the height.
                                    if (flattenStyles && enhancedZeroIndicator)
                                    {
                                        if (height == 0)
                                        {
                                            sheetView.SetRowVisible(j, false);
                                        }
                                        else
                                        {
                                            if (sheetView.RangeGroupModel.IsCollapsed(j, true))
                                            {
                                                sheetView.RangeGroupModel.Expands(j, true, true);
                                            }
                                            sheetView.SetRowVisible(j, true);
                                            sheetView.SetRowHeight(j, height);
                                        }
                                    }
                                    else
                                    {
                                        // A collapsed row group is expanded before the height is
                                        // set.
                                        if (sheetView.RangeGroupModel.IsCollapsed(j, true))
                                        {
                                            sheetView.RangeGroupModel.Expands(j, true, true);
                                        }
                                        sheetView.SetRowHeight(j, height);
                                    }
                                    resized = true;
                                }
                            }
                        }
                    }
                    // A range is reported as resized only when at least one of its rows changed,
                    // and any such range makes the whole action succeed.
                    if (resized)
                    {
                        success = true;
                        resizedRows.Add(range);
                    }
                }

                // The changed event lists only the ranges that actually changed.
                if (success && spreadView != null)
                    spreadView.Owner.RaiseRowHeightChanged(spreadView, resizedRows, columnHeader, columnFooter);

                if (spreadView != null)
                    spreadView.Owner.ResumeLayout(true);

                if (success)
                {
                    if (columnHeader || columnFooter)
                    {
                        // Shapes are refreshed after header or footer changes.
                        if (sheetView.DrawingContainer != null)
                        {
                            sheetView.DrawingContainer.RefreshAllShapes();
                        }
                    }
                }
            }

            return success;
        }
        /// <summary>
        /// Used to undo the action of resizing the rows.
        /// </summary>
        /// <param name="sender">Specifies the SpreadView object which method is calling this method.</param>
        /// <returns>True if the undo is executed, false otherwise.</returns>
        public override bool Undo(object sender)
        {
            SpreadView spreadView = sender as SpreadView;
            bool success = false;
            if (sheetView != null && rows != null)
            {
                int cnt = columnHeader ? sheetView.ColumnHeaderRowCount : columnFooter ? sheetView.ColumnFooterRowCount : sheetView.RowCount;
                int oldheight;

                object[] prevHeights = oldsizes;
                object[] prevHeightsOverride = this.autoRowFlags;
                #region EventRaise
                if (spreadView != null)
                {
                    spreadView.Owner.SuspendLayout();
                    // Raise before resizing rows.
                    if (spreadView.Owner.RaiseRowHeightChanging(spreadView, new ArrayList(rows), ((int[])prevHeights[0])[0]/*old size*/, columnHeader, columnFooter))
                    {
                        // Returned true to cancel
                        spreadView.Owner.ResumeLayout();
                        return false;
                    }
                }
                #endregion
                // This local holds the size-set flags, and the next one holds the saved
                // visibility.
                object[] viewaxisvisibles = sizeSetFlags;
                object[] viewaxisvisibles_visiblerows = _visbles;
                for (int grp = 0; grp < rows.Length; grp++)
                {
                    RowHeightChangeExtents range = rows[grp];
                    for (int j = range.FirstRow; j <= range.LastRow; j++)
                    {
                        oldheight = ((int[])prevHeights[grp])[j - range.FirstRow];
                        // Rows outside the axis, now or at save time, are skipped.
                        if (j >= 0 && j < cnt && oldheight != -2)
                        {
                            bool viewvisible = ((bool[])viewaxisvisibles[grp])[j - range.FirstRow];
                            bool viewvisible_visiblerows = ((bool[])viewaxisvisibles_visiblerows[grp])[j - range.FirstRow];
                            // Visibility is restored before the height, on the same axis that was
                            // edited.
                            if (columnHeader)
                            {
                                sheetView.ColumnHeaderRowAxisModel.SetVisible(j, viewvisible_visiblerows);
                            }
                            else if (columnFooter)
                            {
                                sheetView.ColumnFooterRowAxisModel.SetVisible(j, viewvisible_visiblerows);
                            }
                            else
                            {
                                sheetView.SetRowVisible(j, viewvisible_visiblerows);
                            }

                            if (columnHeader)
                            {
                                if (sheetView.GetColumnHeaderSizeable(j) || sheetView.RalraNo.IsDesignerBehaviorEnabled)
                                {
                                    // Writes the saved height back, then clears the Size property
                                    // if it was not explicitly set before, so the row returns to
                                    // its default.
                                    sheetView.SetColumnHeaderRowHeight(j, oldheight);
                                    if (!viewvisible)
                                    {
                                        sheetView.ColumnHeaderRowAxisModel.ResetProperty(j, SheetAxisProperty.Size);
                                    }
                                    success = true;
                                    continue;
                                }
                            }
                            if (columnFooter)
                            {
                                if (sheetView.GetColumnFooterSizeable(j) || sheetView.RalraNo.IsDesignerBehaviorEnabled)
                                {
                                    sheetView.SetColumnFooterRowHeight(j, oldheight);
                                    if (!viewvisible)
                                    {
                                        sheetView.ColumnFooterRowAxisModel.ResetProperty(j, SheetAxisProperty.Size);
                                    }
                                    success = true;
                                    continue;
                                }
                            }
                            // Unlike the header and footer branches, body rows are restored only
                            // when sizeable, without the designer option.
                            if (sheetView.GetRowSizeable(j))
                            {
                                bool ogvisible = ((bool[])this.sizeSetFlags[grp])[j - range.FirstRow];
                                // A row that was hidden in the worksheet gets any layout size
                                // cleared and is hidden again instead of getting a height.
                                if (((bool[])hiddenRows[grp])[j - range.FirstRow])
                                {
                                    GrapeCity.Spreadsheet.Win.SpreadWorksheetAxisStorage rowAxis = sheetView.Worksheet.Layout.RowAxis;
                                    if (rowAxis.IsSizeSet(j))
                                    {
                                        sheetView.Worksheet.Layout.ResetAxisProperty(j, GrapeCity.Spreadsheet.AxisProperty.Size);
                                    }
                                    Worksheet sws = sheetView.Worksheet;
                                    sws.Rows[j].Hidden = true;
                                }
                                else
                                {
                                    // Rows that were auto-sized get their view height set through
                                    // SetViewRowHeight, and other rows go through SetRowHeight.
                                    bool autoHeight = autoRowHeight ? ((bool[])prevHeightsOverride[grp])[j - range.FirstRow] : false;
                                    if (autoHeight)
                                    {
                                        sheetView.SetViewRowHeight(j, oldheight);
                                    }
                                    else
                                    {
                                        sheetView.SetRowHeight(j, oldheight);
                                    }
                                    if (!ogvisible)
                                    {
                                        sheetView.RowAxisModel.ResetProperty(j, SheetAxisProperty.Size);
                                    }
                                }
                                success = true;
                            }
                        }

                    }
                }

                if (success && spreadView != null)
                {
                    // Scrolls back to the saved top row when both the pane and the row were
                    // captured and the view has since scrolled.
                    if (activeRowPane != -1 && viewportTopRow != -1 &&
                        sheetView.ViewportInfo != null && viewportTopRow != spreadView.GetViewportTopRow(activeRowPane))
                    {
                        spreadView.SetViewportTopRow(activeRowPane, viewportTopRow, false);
                    }
                    // Unlike the apply path, the changed event here lists every range.
                    spreadView.Owner.RaiseRowHeightChanged(spreadView, new ArrayList(rows), columnHeader, columnFooter);
                }
                if (spreadView != null)
                    spreadView.Owner.ResumeLayout(true);

                if (success)
                {
                    if (columnHeader || columnFooter)
                    {
                        if (sheetView.DrawingContainer != null)
                        {
                            sheetView.DrawingContainer.RefreshAllShapes();
                        }
                    }
                }

            }
            return success;
        }
        /// <summary>
        /// Returns false in every case.
        /// </summary>
        internal override bool CanPerformInView(SpreadView spreadView)
        {
            return false;
        }
        /// <summary>
        /// For internal use only.
        /// </summary>
        public override string ToString()
        {
            // The description comes from a localized resource string.
            return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.RowHeight", null);
        }
    }
}
