/*
 * Declares the sheet's change events (shape, whole sheet, row, column, cell) and the helpers that
 * raise them, computes visible row and column counts, and rebuilds the named styles for the sheet
 * corner, the column footer corner and the filter bar. Every event accessor uses the same
 * lock-free compare-and-swap loop on a private delegate field. Each raise helper builds a
 * SheetViewEventArgs that uses -1 for an axis that does not apply and 0 for its count. The row,
 * column and Notify helpers stay silent while isMoveInProgress is set, but RaiseChanged and the
 * public RaiseCellChanged overloads do not check it. Each style helper detaches the old
 * SheetNamedStyle and unhooks its Changed handler before building a new one, so a discarded style
 * never calls back into this sheet.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread {
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, System.Runtime.Serialization.ISerializable, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ISerializePresentation2, ICustomTypeDescriptor {
        internal event StateChangedHandler ShapeChanged
        {
            add
            {
                // Reads the field, combines the new handler into that snapshot, and publishes the
                // result only if the field still holds the snapshot. Otherwise CompareExchange
                // returns the newer value, and the loop retries with it, so a subscription made on
                // another thread in the meantime is not lost. The casts to object force a
                // reference comparison, because delegate equality compares invocation lists and
                // could match a different instance with the same targets.
                StateChangedHandler current = this.shapeChangedHandler;
                StateChangedHandler previous;
                do
                {
                    previous = current;
                    StateChangedHandler combined = (StateChangedHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref this.shapeChangedHandler, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                // Same retry loop as add. Delegate.Remove returns the list unchanged when the
                // handler is absent, and returns null when the last handler is removed, so the
                // field can go back to null.
                StateChangedHandler current = this.shapeChangedHandler;
                StateChangedHandler previous;
                do
                {
                    previous = current;
                    StateChangedHandler combined = (StateChangedHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<StateChangedHandler>(ref this.shapeChangedHandler, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Forwards the caller's sender rather than this. Nothing is raised when no handler is
        /// subscribed.
        /// </summary>
        private void RaiseShapeChanged(object sender, ShapePaintEventArgs e)
        {
            if (this.shapeChangedHandler != null)
            {
                this.shapeChangedHandler(sender, e);
            }
        }

        [FpDescription("SheetView.Changed")]
        public event SheetViewEventHandler Changed
        {
            add
            {
                // Same compare-and-swap subscription loop as ShapeChanged, applied to
                // changedHandler.
                SheetViewEventHandler sheetViewEventHandler = this.changedHandler;
                SheetViewEventHandler sheetViewEventHandler2;
                do
                {
                    sheetViewEventHandler2 = sheetViewEventHandler;
                    SheetViewEventHandler value2 = (SheetViewEventHandler)System.Delegate.Combine(sheetViewEventHandler2, value);
                    sheetViewEventHandler = System.Threading.Interlocked.CompareExchange<SheetViewEventHandler>(ref this.changedHandler, value2, sheetViewEventHandler2);
                }
                while ((object)sheetViewEventHandler != (object)sheetViewEventHandler2);
            }
            remove
            {
                SheetViewEventHandler sheetViewEventHandler = this.changedHandler;
                SheetViewEventHandler sheetViewEventHandler2;
                do
                {
                    sheetViewEventHandler2 = sheetViewEventHandler;
                    SheetViewEventHandler value2 = (SheetViewEventHandler)System.Delegate.Remove(sheetViewEventHandler2, value);
                    sheetViewEventHandler = System.Threading.Interlocked.CompareExchange<SheetViewEventHandler>(ref this.changedHandler, value2, sheetViewEventHandler2);
                }
                while ((object)sheetViewEventHandler != (object)sheetViewEventHandler2);
            }
        }

        /// <summary>
        /// Reports a whole-sheet change with row and column both -1. Unlike the row, column and
        /// cell helpers, it ignores isMoveInProgress.
        /// </summary>
        internal void RaiseChanged()
        {
            if (this.changedHandler != null)
            {
                this.changedHandler(this, new SheetViewEventArgs(-1, -1));
            }
        }

        [FpDescription("SheetView.RowChanged")]
        public event SheetViewEventHandler RowChanged
        {
            add
            {
                // Same compare-and-swap loop, applied to rowChangedHandler.
                SheetViewEventHandler sheetViewEventHandler = this.rowChangedHandler;
                SheetViewEventHandler sheetViewEventHandler2;
                do
                {
                    sheetViewEventHandler2 = sheetViewEventHandler;
                    SheetViewEventHandler value2 = (SheetViewEventHandler)System.Delegate.Combine(sheetViewEventHandler2, value);
                    sheetViewEventHandler = System.Threading.Interlocked.CompareExchange<SheetViewEventHandler>(ref this.rowChangedHandler, value2, sheetViewEventHandler2);
                }
                while ((object)sheetViewEventHandler != (object)sheetViewEventHandler2);
            }
            remove
            {
                SheetViewEventHandler sheetViewEventHandler = this.rowChangedHandler;
                SheetViewEventHandler sheetViewEventHandler2;
                do
                {
                    sheetViewEventHandler2 = sheetViewEventHandler;
                    SheetViewEventHandler value2 = (SheetViewEventHandler)System.Delegate.Remove(sheetViewEventHandler2, value);
                    sheetViewEventHandler = System.Threading.Interlocked.CompareExchange<SheetViewEventHandler>(ref this.rowChangedHandler, value2, sheetViewEventHandler2);
                }
                while ((object)sheetViewEventHandler != (object)sheetViewEventHandler2);
            }
        }

        /// <summary>
        /// Shorthand for a one-row change. For example, row 4 becomes the arguments (4, -1, 1, 0).
        /// </summary>
        private void RaiseSingleRowChanged(int row)
        {
            this.RaiseRowChanged(row, 1);
        }

        /// <summary>
        /// Builds the arguments as (row, -1, count, 0): column -1 with column count 0 marks a
        /// row-only change. While a move is in progress it returns before checking for handlers, so
        /// a move does not report its intermediate row changes.
        /// </summary>
        internal void RaiseRowChanged(int row, int count)
        {
            if (this.isMoveInProgress)
            {
                return;
            }
            if (this.rowChangedHandler != null)
            {
                this.rowChangedHandler(this, new SheetViewEventArgs(row, -1, count, 0));
            }
        }   

        [FpDescription("SheetView.ColumnChanged")]
        public event SheetViewEventHandler ColumnChanged
        {
            add
            {
                // Same compare-and-swap loop, applied to columnChangedHandler.
                SheetViewEventHandler sheetViewEventHandler = this.columnChangedHandler;
                SheetViewEventHandler sheetViewEventHandler2;
                do
                {
                    sheetViewEventHandler2 = sheetViewEventHandler;
                    SheetViewEventHandler value2 = (SheetViewEventHandler)System.Delegate.Combine(sheetViewEventHandler2, value);
                    sheetViewEventHandler = System.Threading.Interlocked.CompareExchange<SheetViewEventHandler>(ref this.columnChangedHandler, value2, sheetViewEventHandler2);
                }
                while ((object)sheetViewEventHandler != (object)sheetViewEventHandler2);
            }
            remove
            {
                SheetViewEventHandler sheetViewEventHandler = this.columnChangedHandler;
                SheetViewEventHandler sheetViewEventHandler2;
                do
                {
                    sheetViewEventHandler2 = sheetViewEventHandler;
                    SheetViewEventHandler value2 = (SheetViewEventHandler)System.Delegate.Remove(sheetViewEventHandler2, value);
                    sheetViewEventHandler = System.Threading.Interlocked.CompareExchange<SheetViewEventHandler>(ref this.columnChangedHandler, value2, sheetViewEventHandler2);
                }
                while ((object)sheetViewEventHandler != (object)sheetViewEventHandler2);
            }
        }

        /// <summary>
        /// Mirrors RaiseRowChanged on the other axis with (-1, column, 0, count), and is also
        /// suppressed during a move.
        /// </summary>
        internal void RaiseColumnChanged(int column, int count)
        {
            if (this.isMoveInProgress)
            {
                return;
            }
            if (this.columnChangedHandler != null)
            {
                this.columnChangedHandler(this, new SheetViewEventArgs(-1, column, 0, count));
            }
        }   
        private void RaiseSingleColumnChanged(int column)
        {
            this.RaiseColumnChanged(column, 1);
        }

        /// <summary>
        /// Recounts on every read by going through GetVisibleRowCount, so it can walk every row and
        /// is not a cached field.
        /// </summary>
        internal int rowVisibleCount
        {
            get
            {
                return this.GetVisibleRowCount();
            }
        }

        /// <summary>
        /// Is false for a sheet with no rows without consulting the layout, which also avoids
        /// asking about a range that ends at -1. Otherwise it asks the row visibility axis whether
        /// any entry in 0..RowCount-1 is unset.
        /// </summary>
        protected internal bool IsRowVisibleAvailable
        {
            get
            {
                return ((GrapeCity.Spreadsheet.WorksheetBase)this.Worksheet).RowCount > 0 && ((GrapeCity.Spreadsheet.LayoutManager)this.Worksheet.Layout).GetRowAxisVisibility().ContainsUnset(0, ((GrapeCity.Spreadsheet.WorksheetBase)this.Worksheet).RowCount - 1);
            }
        }

        protected internal bool IsColumnVisibleAvailable
        {
            get
            {
                // The emptiness check reads the Worksheet property while the range end reads the
                // worksheet field. Both must refer to the same sheet for the range to match the
                // count.
                return ((GrapeCity.Spreadsheet.WorksheetBase)this.Worksheet).ColumnCount > 0 && ((GrapeCity.Spreadsheet.LayoutManager)this.Worksheet.Layout).GetColumnAxisVisibility().ContainsUnset(0, ((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).ColumnCount - 1);
            }
        }

        protected int GetRowVisibleCount()
        {
            return this.GetVisibleRowCount();
        }

        protected int GetColumnVisibleCount()
        {
            return this.GetVisibleColumnCount();
        }
        /// <summary>
        /// Reports the isLoading flag under a different name.
        /// </summary>
        protected bool IsInitializing
        {
            get
            {
                return this.isLoading;
            }
        }

        /// <summary>
        /// Replaces the sheet corner named style. The new style always hooks
        /// OnSheetCornerStyleChanged and is written into the style model only when the style
        /// follows the workbook. The force flag can still write it without hooking the handler.
        /// </summary>
        private void ApplyCellStyle(string name, string parentName, bool force, StyleInfo style = null)
        {
            var ralraNo = this.GetFirstOwnerSpread();
            // With an owner spread, the style follows the workbook when its LegacyBehaviors
            // include the Style bit. Without a spread, it follows the workbook when the workbook's
            // styles are not flattened, or when there is no worksheet or workbook, because the
            // inner expression is then false and is negated.
            var fromWorkbook = !(ralraNo != null ? (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0 :
                (this.worksheet != null && this.worksheet.WorkbookImpl != null ? ((GrapeCity.Spreadsheet.Workbook)this.worksheet.WorkbookImpl).Styles.IsFlattenStyles : false));
            bool flag = force || fromWorkbook;
            // The old style is detached and unhooked first. Otherwise it would keep its source and
            // its handler would still fire after being replaced.
            if ((object)this.SheetCornerStyle2 != null)
            {
                this.SheetCornerStyle2.DetachSource();
                this.SheetCornerStyle2.Changed -= OnSheetCornerStyleChanged;
            }
            this.SheetCornerStyle2 = new SheetNamedStyle(this, name, parentName, style);
            // Defaults vertical alignment to Center only when the given style or its parents left
            // it unset, so an explicit alignment is kept.
            if (!this.SheetCornerStyle2.IsVerticalAlignmentSet())
            {
                this.SheetCornerStyle2.VerticalAlignment = CellVerticalAlignment.Center;
            }
            if (fromWorkbook)
            {
                this.SheetCornerStyle2.Changed += OnSheetCornerStyleChanged;
            }
            if (flag)
            {
                // Writes the corner style as direct info at (-1, -1) in styleModel2, and only when
                // force or fromWorkbook is true.
                this.styleModel2.SetDirectInfo(-1, -1, this.SheetCornerStyle2);
            }
        }

        /// <summary>
        /// Uses the same workbook test as ApplyCellStyle. When neither force nor fromWorkbook
        /// holds, it returns early and the existing column footer corner style, with its handler,
        /// stays as it is. When it does replace the style, the handler is hooked regardless of
        /// fromWorkbook.
        /// </summary>
        private void ApplySheetStyle(string name, string parentName, StyleInfo style, bool force)
        {
            var ralraNo = this.GetFirstOwnerSpread();
            var fromWorkbook = !(ralraNo != null ? (ralraNo.LegacyBehaviors & LegacyBehaviors.Style) == 0 :
                (this.worksheet != null && this.worksheet.WorkbookImpl != null ? ((GrapeCity.Spreadsheet.Workbook)this.worksheet.WorkbookImpl).Styles.IsFlattenStyles : false));
            bool flag = force || fromWorkbook;
            if (flag)
            {
                if ((object)this.ColumnFooterSheetCornerStyle2 != null)
                {
                    this.ColumnFooterSheetCornerStyle2.DetachSource();
                    this.ColumnFooterSheetCornerStyle2.Changed -= OnColumnFooterStyleChanged;
                }
                this.ColumnFooterSheetCornerStyle2 = new SheetNamedStyle(this, name, parentName, style);
                this.ColumnFooterSheetCornerStyle2.Changed += OnColumnFooterStyleChanged;
            }
        }

        /// <summary>
        /// Replaces the filter bar header style unconditionally, with no workbook test or force
        /// flag, and always rehooks OnFilterBarStyleChanged.
        /// </summary>
        private void ApplyDefaultStyle(string name, string parentName, StyleInfo style = null)
        {
           
            if ((object)this.FilterBarHeaderStyle2 != null)
            {
                this.FilterBarHeaderStyle2.DetachSource();
                this.FilterBarHeaderStyle2.Changed -= OnFilterBarStyleChanged;
            }
            this.FilterBarHeaderStyle2 = new SheetNamedStyle(this, name, parentName, style);
            this.FilterBarHeaderStyle2.Changed += OnFilterBarStyleChanged;
        }
        internal void ResetStyles()
        {
            // Chartsheets skip the style model reset and the default style. Worksheets rebuild the
            // filter bar style with a null name and an empty parent name.
            if (!this.IsChartsheet)
            {
                this.ResetStyleModels();
                this.ApplyDefaultStyle(null, "", null);
            }
            if (this.RalraNo != null)
            {
                // RalraNo is already known non-null here, so the workbook and All fallbacks in
                // this expression are never taken.
                LegacyBehaviors legacyBehaviors = this.RalraNo != null ? (this.RalraNo.LegacyBehaviors) : (this.worksheet != null && this.worksheet.WorkbookImpl != null ? this.worksheet.WorkbookImpl.LegacyBehaviors : LegacyBehaviors.All);
                // The first flag is true when the Style bit is clear, and the second is true when
                // the Protect bit is set. For example, LegacyBehaviors.Style alone gives (false,
                // false, false).
                this.SetStylesLocked((legacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None, (legacyBehaviors & LegacyBehaviors.Protect) != LegacyBehaviors.None, false);
            }
            // Runs for every sheet type and dereferences worksheet, so it must be non-null on
            // every path that reaches this call.
            this.worksheet.ClearCachedSheetStyle(false);
        }
        /// <summary>
        /// True only for worksheets that have not opted out through IgnoreApplySpreadSkin.
        /// </summary>
        internal bool CanApplySpreadSkin
        {
            get
            {
                return !this.ignoreSpreadSkinFlag && this.IsWorksheet;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        protected bool IgnoreApplySpreadSkin
        {
            get
            {
                return this.ignoreSpreadSkinFlag;
            }
            set
            {
                this.ignoreSpreadSkinFlag = value;
            }
        }


        /// <summary>
        /// Uses the axis model's optimized count when it offers one. Otherwise it starts from the
        /// default visibility given by GetVisible(-1) and corrects each column that differs from
        /// it. For example, with 10 columns visible by default and 2 hidden, the count starts at 10
        /// and drops to 8. With columns hidden by default and 3 shown, it goes from 0 to 3. Zero
        /// columns yields 0.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetVisibleColumnCount()
        {
            if (this.columnAxisModel is FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport)
            {
                return ((FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport)this.columnAxisModel).GetVisibleCount(this.ColumnCount);
            }
            bool nuVisible = this.columnAxisModel.GetVisible(-1);
            int nuCount = this.ColumnCount;
            int nuVisibleCount = nuVisible ? nuCount : 0;
            for (int nuLoop = 0; nuLoop < nuCount; nuLoop++)
            {
                if (this.GetColumnVisible(nuLoop))
                {
                    if (!nuVisible)
                        nuVisibleCount += 1;
                }
                else if (nuVisible)
                    nuVisibleCount -= 1;
            }
            return nuVisibleCount;
        }
        /// <summary>
        /// Under a HideRowFilter, a non-null filtered-in list limits the count to those rows,
        /// adding one for each row that GetRowVisible also reports visible. A null list falls back
        /// to the same counting as an unfiltered sheet.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetVisibleRowCount()
        {
            if (this.rowFilter is HideRowFilter)
            {
                int[] nuArray = ((HideRowFilter)this.rowFilter).GetIntersectedFilteredInRows();
                int visCount = 0;
                if (nuArray == null)
                {
                    if (this.rowAxisModel is FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport)
                    {
                        return ((FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport)this.rowAxisModel).GetVisibleCount(this.RowCount);
                    }
                    // Takes the default from rowAxisModel.GetVisible(-1), while the unfiltered
                    // path below takes it from Rows.Default.Visible. Each path then corrects row
                    // by row from that start.
                    bool nuVisible = this.rowAxisModel.GetVisible(-1);
                    int nuCount = this.RowCount;
                    visCount = nuVisible ? nuCount : 0;
                    for (int nuLoop = 0; nuLoop < nuCount; nuLoop++)
                    {
                        if (this.GetRowVisible(nuLoop))
                        {
                            if (!nuVisible)
                                visCount += 1;
                        }
                        else if (nuVisible)
                            visCount -= 1;
                    }
                    return visCount;
                }
                else
                {
                    foreach (int rowIndex in nuArray)
                        if (this.GetRowVisible(rowIndex))
                            visCount += 1;
                    return visCount;
                }
            }
            if (this.rowAxisModel is FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport)
            {
                return ((FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport)this.rowAxisModel).GetVisibleCount(this.RowCount);
            }
            // For example, with 100 rows visible by default and 5 hidden, the count starts at 100
            // and ends at 95.
            bool visible = this.Rows.Default.Visible;
            int count = this.RowCount;
            int visibleCount = visible ? count : 0;
            for (int loop = 0; loop < count; loop++)
            {
                if (this.GetRowVisible(loop))
                {
                    if (!visible)
                        visibleCount += 1;
                }
                else if (visible)
                    visibleCount -= 1;
            }
            return visibleCount;
        }

        [FpDescription("SheetView.CellChanged")]
        public event SheetViewEventHandler CellChanged
        {
            add
            {
                // Same compare-and-swap loop, applied to cellChangedHandler.
                SheetViewEventHandler sheetViewEventHandler = this.cellChangedHandler;
                SheetViewEventHandler sheetViewEventHandler2;
                do
                {
                    sheetViewEventHandler2 = sheetViewEventHandler;
                    SheetViewEventHandler value2 = (SheetViewEventHandler)System.Delegate.Combine(sheetViewEventHandler2, value);
                    sheetViewEventHandler = System.Threading.Interlocked.CompareExchange<SheetViewEventHandler>(ref this.cellChangedHandler, value2, sheetViewEventHandler2);
                }
                while ((object)sheetViewEventHandler != (object)sheetViewEventHandler2);
            }
            remove
            {
                SheetViewEventHandler sheetViewEventHandler = this.cellChangedHandler;
                SheetViewEventHandler sheetViewEventHandler2;
                do
                {
                    sheetViewEventHandler2 = sheetViewEventHandler;
                    SheetViewEventHandler value2 = (SheetViewEventHandler)System.Delegate.Remove(sheetViewEventHandler2, value);
                    sheetViewEventHandler = System.Threading.Interlocked.CompareExchange<SheetViewEventHandler>(ref this.cellChangedHandler, value2, sheetViewEventHandler2);
                }
                while ((object)sheetViewEventHandler != (object)sheetViewEventHandler2);
            }
        }

        /// <summary>
        /// Internal single-cell notification, silenced during a move. The public RaiseCellChanged
        /// with the same arguments is not silenced.
        /// </summary>
        private void NotifyCellChanged(int row, int column)
        {
            if (this.isMoveInProgress)
            {
                return;
            }
            if (this.cellChangedHandler != null)
            {
                this.cellChangedHandler(this, new SheetViewEventArgs(row, column));
            }
        }

        /// <summary>
        /// Range form of NotifyCellChanged. It passes the row and column counts through unchanged
        /// and is likewise skipped while a move is in progress.
        /// </summary>
        internal void NotifyCellRangeChanged(int row, int column, int rowCount, int columnCount)
        {
            if (this.isMoveInProgress)
            {
                return;
            }
            if (this.cellChangedHandler != null)
            {
                this.cellChangedHandler(this, new SheetViewEventArgs(row, column, rowCount, columnCount));
            }
        }

        /// <summary>
        /// Raises the event even while a move is in progress, unlike NotifyCellChanged, and passes
        /// the two-argument SheetViewEventArgs.
        /// </summary>
        public void RaiseCellChanged(int row, int column)
        {
            if (this.cellChangedHandler != null)
            {
                this.cellChangedHandler(this, new SheetViewEventArgs(row, column));
            }
        }

        /// <summary>
        /// Range overload. Like the single-cell form, it ignores isMoveInProgress.
        /// </summary>
        public void RaiseCellChanged(int row, int column, int rowCount, int columnCount)
        {
            if (this.cellChangedHandler != null)
            {
                this.cellChangedHandler(this, new SheetViewEventArgs(row, column, rowCount, columnCount));
            }
        }

        /// <summary>
        /// Passes the property name through, and raises nothing when no handler is subscribed to
        /// propertyChangedHandler.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.propertyChangedHandler != null)
            {
                this.propertyChangedHandler(this, new SheetViewPropertyChangeEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Forwards to SortRangeCore with the three trailing object arguments null and the flag
        /// before them true, so callers cannot reach those options through this overload.
        /// </summary>
        public bool SortRange(int row, int column, int rowCount, int columnCount, bool byRows, SortInfo[] sortInfo)
        {
            // Returns true only when SortRangeCore produces a non-null result, so a sort that yields
            // no result reports false.
            return this.SortRangeCore(row, column, rowCount, columnCount, byRows, sortInfo, null, true, null, null) != null;
        }
    }
}
