/*
 * Wires the sheet to its selection, span and sparkline models, and turns their change events into
 * view refreshes. Setting SelectionModel or SpanModel drops the handler from the old model and
 * adopts or copies the new model for this worksheet. The model is stored both here and in
 * documentModels, then subscribed again. Span changes flow through OnSpanModelChanged, which maps
 * model rows and columns to view indexes and raises row, column or cell notifications.
 * ExpandToSpans and GetSpanAwareRange grow a range until it covers the spans it touches, and
 * HasMergedCells scans column and row merge policies. The sparkline methods check that the sheet
 * supports sparklines, pair each cell of a one-row or one-column location with one data row or
 * column, and add the group to the sparkline container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        #region SheetView Common

        /// <summary>
        /// Gets or sets the DefaultSheetSelectionModel the sheet uses to create SelectionModel objects.
        /// </summary>
        internal ISheetSelectionModel SelectionModel
        {
            get
            {
                return selectionModel;
            }
            set
            {
                // The handler is only ever attached to a model whose exact type is
                // DefaultSheetSelectionModel, so only that exact type is detached here; subclasses
                // fail the GetType comparison.
                if (selectionModel != null && (selectionModel.GetType() == typeof(DefaultSheetSelectionModel)))
                    ((DefaultSheetSelectionModel)selectionModel).Changed -= OnSelectionModelChanged;

                if (value != null && value.GetType() == typeof(DefaultSheetSelectionModel))
                {
                    // A model that is unattached or already bound to this worksheet is adopted
                    // after the view's current selections are cleared. A model bound to another
                    // sheet is not taken over: its selections are copied into a new model for this
                    // worksheet, and the other sheet keeps its own.
                    if (((DefaultSheetSelectionModel)value).sheet == null || ((DefaultSheetSelectionModel)value).sheet == this.worksheet)
                    {
                        //Restore the existed selections of the new default sheet selection model.
                        this.worksheet.View.ClearSelections(false);
                        ((DefaultSheetSelectionModel)value).AttachSheet(this.worksheet);
                        // The same instance goes into documentModels so that both references stay
                        // in step.
                        selectionModel = documentModels.SelectionModel2 = value;
                    }
                    else
                    {
                        DefaultSheetSelectionModel selectionCopy = new DefaultSheetSelectionModel(this.worksheet);
                        selectionCopy.CopySelectionsFrom((DefaultSheetSelectionModel)value);
                        selectionModel = documentModels.SelectionModel2 = selectionCopy;
                    }
                    ((DefaultSheetSelectionModel)selectionModel).Changed += new SheetSelectionModelEventHandler(OnSelectionModelChanged);
                }
                else
                    selectionModel = documentModels.SelectionModel2 = value;

                // Listeners are notified only after the field and documentModels hold the new
                // model.
                this.RaiseChanged();
                FirePropertyChanged("SelectionModel");
            }
        }

        /// <summary>
        /// Range events go to the first SpreadView, and only while that view shows this sheet. All
        /// other events go to the worksheet view with inclusive end coordinates. For example, Row 2
        /// with RowCount 3 gives end row 2 + 3 - 1 = 4, while a Row of -1 stays -1 for the whole
        /// axis.
        /// </summary>
        private void OnSelectionModelChanged(object sender, SheetSelectionModelEventArgs e)
        {
            var fnevent = e as SelectionRangeEventArgs;
            if (fnevent != null)//dispatch to specified sheet view
            {
                if (spreadViews.Count > 0)
                {
                    var panel = (SpreadView)spreadViews[0];
                    if (panel.GetSheetView() == this)
                        panel.OnSelectionModelChanged(sender, e);
                }
            }
            else
            {
                ((GrapeCity.Spreadsheet.Worksheet)Worksheet).View.NotifyUISelection(e.Row, e.Column, e.Row == -1 ? -1 : e.Row + e.RowCount - 1, e.Column == -1 ? -1 : e.Column + e.ColumnCount - 1);
            }
        }

        /// <summary>
        /// When RalraNo exists and is initialized, the method returns without touching the camera
        /// binder. Otherwise the binder is invalidated if both it and the drawing container exist.
        /// </summary>
        internal void RefreshDrawingContainer()
        {
            if (this.RalraNo != null && this.RalraNo.IsInitialized)
            {
                return;
            }
            if (this.DrawingContainer != null && this.DrawingContainer.cameraBinder != null)
            {
                this.DrawingContainer.cameraBinder.Invalidate();
            }
        }

        /// <summary>
        /// Passes the range and the outline flag to InvalidateShapes with both trailing flags
        /// false. Nothing happens without a drawing container or camera binder.
        /// </summary>
        internal void NotifyDrawingRangeChanged(CellRange range, bool isShapeInOutline = false)
        {
            if (this.DrawingContainer != null && this.DrawingContainer.cameraBinder != null)
            {
                this.DrawingContainer.cameraBinder.InvalidateShapes(this, range, isShapeInOutline, false, false);
            }
        }

        /// <summary>
        /// Grows the running rectangle (row, column, rowCount, columnCount) toward the span range.
        /// Columns may grow only when oldRange has rows (a positive RowCount, or -1/-1 for the
        /// whole axis), and rows only when it has columns.
        /// </summary>
        private void ExpandRangeForSpan(CellRange oldRange, CellRange range, ref int row, ref int column, ref int rowCount, ref int columnCount)
        {
            if (oldRange.RowCount > 0 || oldRange.Row == -1 && oldRange.RowCount == -1)
            {
                if (range.Column < column)
                {
                    // Example: columns 5–6 (column 5, count 2) and a span starting at column 3
                    // give count 2 + (5 - 3) = 4 and column 3, covering columns 3–6.
                    columnCount += column - range.Column;
                    column = range.Column;
                }
                else if (range.Column + range.ColumnCount > column + columnCount)
                {
                    // Example: columns 5–6 and a span at column 6 with count 3 (columns 6–8) add 6
                    // + 3 - 5 - 2 = 2, giving count 4 and covering columns 5–8.
                    columnCount += (range.Column + range.ColumnCount - column - columnCount);
                }
            }
            if (oldRange.ColumnCount > 0 || oldRange.Column == -1 && oldRange.ColumnCount == -1)
            {
                if (range.Row < row)
                {
                    rowCount += row - range.Row;
                    row = range.Row;
                }
                else if (range.Row + range.RowCount > row + rowCount)
                {
                    rowCount += range.Row + range.RowCount - row - rowCount;
                }
            }
        }

        /// <summary>
        /// Returns a copy of r grown to cover spans. When the grown range is exactly the span
        /// anchored at r's top-left cell, only that single anchor cell is returned. A negative row
        /// or column means a whole axis, and such a range is returned unexpanded.
        /// </summary>
        internal CellRange GetSpanAwareRange(CellRange r)
        {
            CellRange result = new CellRange(r.Row, r.Column, r.RowCount, r.ColumnCount);
            if (result.Row < 0 || result.Column < 0)
                return result;
            if (this.PreviewRowInfo.Visible)
            {
                var m_temp = GetPreviewRange(r);
                CellRange m_temp3 = this.SpanModel.Find(r.Row, r.Column);
                // With the preview row visible, the span must also start on the same row as the
                // preview range. Example: r = (2,3,1,1) inside span (2,3,2,2) expands to exactly
                // that span, so the result is (2,3,1,1).
                if (m_temp3 != null && m_temp3.Row == m_temp.Row && m_temp.Equals(m_temp3)) return new CellRange(r.Row, r.Column, 1, 1);
                return m_temp;
            }
            // Example without a preview row: r = (0,0,3,1) crossing span (1,0,1,2) grows to
            // (0,0,3,2). That differs from the span found at (0,0), so the grown range is
            // returned.
            CellRange m_temp2 = ExpandToSpans(r, false);
            CellRange m_temp4 = this.SpanModel.Find(r.Row, r.Column);
            if (m_temp4 != null && m_temp2.Equals(m_temp4)) return new CellRange(r.Row, r.Column, 1, 1);
            return m_temp2;
        }

        internal CellRange GetPreviewRange(CellRange r)
        {
            // When either axis has a view index mapping set, r itself is returned with no span
            // expansion.
            if (this.Models.IsAnyColumnViewIndexSet() || this.Models.IsAnyRowViewIndexSet()) return r;
            CellRange result = ExpandToSpans(r, false);
            if (this.PreviewRowInfo.Visible)
            {
                // While the preview row is visible, the expansion's start row and columns are kept
                // with r's own RowCount, but only if expansion did not move the top row. Otherwise
                // a clone of r is returned.
                if (r.Row == result.Row)
                    return new CellRange(result.Row, result.Column, r.RowCount, result.ColumnCount);
                return r.Clone2();
            }
            return result;
        }

        internal CellRange ExpandToSpans(CellRange r, bool only1X1)
        {
            // Returns r itself, not a copy, without expanding. With only1X1 true this applies to
            // any range of at most one row and one column. With only1X1 false it applies only when
            // both counts are zero or below, so a 1x1 range still gets expanded. A -1 row or
            // column always proceeds to expansion.
            if (r.ColumnCount <= 1 && r.RowCount <= 1 && r.Column != -1 && r.Row != -1 && (only1X1 || r.ColumnCount <= 0 && r.RowCount <= 0)) return r;
            CellRange result = r;
            var m = SpanModel;
            if (m is DefaultSheetSpanModel)
            {
                // A DefaultSheetSpanModel expands the range itself. Other models go through the
                // enumeration loop below.
                result = ((DefaultSheetSpanModel)m).ExpandToSpan(r);
            }
            else
            {
                result = new CellRange(r.Row, r.Column, r.RowCount, r.ColumnCount);
                int row = result.Row;
                int rowCount = result.RowCount;
                int column = result.Column;
                int columnCount = result.ColumnCount;
                // Enumerates spans that the current rectangle reaches. Whenever a span grows the
                // rectangle, enumeration restarts on the larger rectangle, so spans reached only
                // by the growth are picked up too. The loop ends when a pass adds nothing.
                var e = m.GetEnumerator(row, column, rowCount, columnCount);
                while (e != null && e.MoveNext())
                {
                    CellRange spanRange = (CellRange)e.Current;
                    int oldRowCount = rowCount;
                    int oldcolumnCount = columnCount;
                    // result still holds r's original values until after the loop, so the choice
                    // of which axis may grow depends on the input range, not the grown one.
                    ExpandRangeForSpan(result, spanRange, ref row, ref column, ref rowCount, ref columnCount);
                    if (oldcolumnCount != columnCount || oldRowCount != rowCount)
                    {
                        e = m.GetEnumerator(row, column, rowCount, columnCount);
                    }
                }
                result.Column = column;
                result.ColumnCount = columnCount;
                result.Row = row;
                result.RowCount = rowCount;
            }
            return result;
        }

        /// <summary>
        /// Returns true if any column in the range has a merge policy other than None; rows are
        /// checked only if no column does. A -1 start or count means the whole axis from index 0. A
        /// start outside 0 to count - 1 skips that axis.
        /// </summary>
        internal bool HasMergedCells(CellRange r)
        {
            bool result = false;
            int column = r.Column;
            int columnCount = r.ColumnCount;
            if (column == -1 || columnCount == -1)
            {
                column = 0;
                columnCount = this.ColumnCount;
            }
            //check that new count is within range
            if (column >= 0 && column < ColumnCount)
            {
                int i = 0;
                // Optimized axis models let the scan jump through NextNonEmptyIndex instead of
                // visiting every index. The start index is checked first even if it is empty. The
                // scan stops on a hit, at -1, or once the next index reaches start + count.
                if (Models.ColumnAxis is IOptimizedSheetAxisModelSupport4)
                {
                    i = column;
                    int limit = i + columnCount;
                    var osam = Models.ColumnAxis as IOptimizedSheetAxisModelSupport4;
                    while (true)
                    {
                        result |= GetColumnMerge(i) != MergePolicy.None;
                        i = osam.NextNonEmptyIndex(i);
                        if (result || i == -1)
                        {
                            break;
                        }
                        else if (i >= limit)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Other axis models are checked index by index from the start, stopping at the
                    // first merged column.
                    while (!result && i < columnCount)
                    {
                        result |= GetColumnMerge(column + i) != MergePolicy.None;
                        ++i;
                    }
                }
            }
            // Rows are scanned the same way, but only when no column merge was found.
            if (!result)
            {
                int row = r.Row;
                int rowCount = r.RowCount;
                if (row == -1 || rowCount == -1)
                {
                    row = 0;
                    rowCount = this.RowCount;
                }
                //check that new count is within range
                if (row >= 0 && row < RowCount)
                {
                    int i = 0;
                    if (Models.RowAxis is IOptimizedSheetAxisModelSupport4)
                    {
                        i = row;
                        int limit = i + rowCount;
                        var osam = Models.RowAxis as IOptimizedSheetAxisModelSupport4;
                        while (true)
                        {
                            result |= GetRowMerge(i) != MergePolicy.None;
                            i = osam.NextNonEmptyIndex(i);
                            if (result || i == -1)
                            {
                                break;
                            }
                            else if (i >= limit)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        while (!result && i < rowCount)
                        {
                            result |= GetRowMerge(row + i) != MergePolicy.None;
                            ++i;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// These events are backed by private delegate fields and raised with this sheet as sender,
        /// and only when a handler is attached.
        /// </summary>
        internal event SheetSpanModelEventHandler CellSpanChanged
        {
            add { cellSpanChangedHandler += value; }
            remove { cellSpanChangedHandler -= value; }
        }

        private void OnCellSpanChanged(SheetSpanModelEventArgs e)
        {
            if (cellSpanChangedHandler != null)
                cellSpanChangedHandler(this, e);
        }

        internal event SheetViewEventHandler AppearanceItemsUpdated
        {
            add { appearanceItemsUpdatedHandler += value; }
            remove { appearanceItemsUpdatedHandler -= value; }
        }

        private void OnAppearanceItemsUpdated(SheetViewEventArgs e)
        {
            if (appearanceItemsUpdatedHandler != null)
                appearanceItemsUpdatedHandler(this, e);
        }

        /// <summary>
        /// Events from the current spanModel drive cell notifications. Header, footer and corner
        /// span models only trigger a style rebind, and only for a whole-model SpanUpdated with row
        /// and column both -1. Events from any other sender are ignored.
        /// </summary>
        public void OnSpanModelChanged(object sender, SheetSpanModelEventArgs e)
        {
            if (sender == spanModel)
            {
                // A ModelUpdated event becomes a repaint notification. Every other event type from
                // spanModel goes to CellSpanChanged subscribers instead.
                if (e.Type == SheetSpanModelEventType.ModelUpdated)
                {
                    // Both -1 means the whole sheet changed, so the default style is rebound
                    // before all cells are notified.
                    if (e.Row == -1 && e.Column == -1)
                    {
                        BindDefaultStyle();
                        NotifyCellChanged(-1, -1);
                    }
                    else if (e.Column == -1)
                    {
                        // With no row view indexes, model rows are view rows and the range is
                        // raised as is. Otherwise each model row is mapped to its view row and
                        // collected into a sorted list with no duplicates.
                        if (this.RowIndexes.Length == 0)
                        {
                            RaiseRowChanged(e.Row, e.RowCount);
                        }
                        else
                        {
                            var vwindexes = new List<int>();

                            int vwIndex = 0;

                            int rowCount = e.RowCount;
                            for (int i = 0; i < rowCount; i++)
                            {
                                vwIndex = GetViewRowFromModelRow(e.Row + i);

                                // If any row has no view position, the whole list becomes the
                                // single value -1, and that is raised as one row change of count
                                // 1.
                                if (vwIndex == -1)
                                {
                                    vwindexes.Clear();
                                    vwindexes.Add(-1);
                                    break;
                                }

                                // BinarySearch returns the complement of the insertion point when
                                // the value is absent, so inserting at ~insertIndex keeps the list
                                // sorted and skips duplicates.
                                int insertIndex = vwindexes.BinarySearch(vwIndex);

                                if (insertIndex < 0)
                                {
                                    vwindexes.Insert(~insertIndex, vwIndex);
                                }
                            }

                            rowCount = vwindexes.Count;

                            if (rowCount > 0)
                            {
                                vwIndex = vwindexes[0];

                                int vwRowCount = 1;

                                // Splits the sorted view rows into runs of consecutive indexes and
                                // raises one RaiseRowChanged per run. Example: [4,5,6,9] raises
                                // (4,3) and then (9,1).
                                for (int i = 0; ;)
                                {
                                    ++i;

                                    if (i < rowCount && vwindexes[i - 1] + 1 == vwindexes[i])
                                    {
                                        ++vwRowCount;
                                    }
                                    else
                                    {
                                        RaiseRowChanged(vwIndex, vwRowCount);

                                        if (i >= rowCount)
                                        {
                                            break;
                                        }

                                        vwIndex = vwindexes[i];
                                        vwRowCount = 1;
                                    }
                                }
                            }
                        }
                    }
                    else if (e.Row == -1)
                    {
                        // Columns follow the same mapping and run grouping as rows. Example: view
                        // columns [2,3,7] raise (2,2) and then (7,1).
                        if (this.ColumnIndexes.Length == 0)
                        {
                            RaiseColumnChanged(e.Column, e.ColumnCount);
                        }
                        else
                        {
                            var vwindexes = new List<int>();

                            int vwIndex = 0;

                            int columnCount = e.ColumnCount;
                            for (int i = 0; i < columnCount; i++)
                            {
                                vwIndex = GetViewColumnFromModelColumn(e.Column + i);

                                if (vwIndex == -1)
                                {
                                    vwindexes.Clear();
                                    vwindexes.Add(-1);
                                    break;
                                }

                                int insertIndex = vwindexes.BinarySearch(vwIndex);

                                if (insertIndex < 0)
                                {
                                    vwindexes.Insert(~insertIndex, vwIndex);
                                }
                            }

                            columnCount = vwindexes.Count;

                            if (columnCount > 0)
                            {
                                vwIndex = vwindexes[0];

                                int vwColumnCount = 1;

                                for (int i = 0; ;)
                                {
                                    ++i;

                                    if (i < columnCount && vwindexes[i - 1] + 1 == vwindexes[i])
                                    {
                                        ++vwColumnCount;
                                    }
                                    else
                                    {
                                        RaiseColumnChanged(vwIndex, vwColumnCount);

                                        if (i >= columnCount)
                                        {
                                            break;
                                        }
                                        vwIndex = vwindexes[i];
                                        vwColumnCount = 1;
                                    }
                                }
                            }
                        }
                    }
                    else if (this.RowIndexes.Length == 0 && this.ColumnIndexes.Length == 0)
                    {
                        NotifyCellRangeChanged(e.Row, e.Column, e.RowCount, e.ColumnCount);
                    }
                    else
                    {
                        // Otherwise every cell is mapped to its view row and column and notified
                        // one at a time, including cells whose mapping is -1.
                        var row = -1;
                        var column = -1;
                        for (var i = 0; i < e.RowCount; i++)
                        {
                            row = GetViewRowFromModelRow(e.Row + i);
                            for (var j = 0; j < e.ColumnCount; j++)
                            {
                                column = GetViewColumnFromModelColumn(e.Column + j);
                                NotifyCellChanged(row, column);
                                // A -1 column ends the inner loop for this row. The outer loop
                                // stops early only when the last row and column both mapped to -1.
                                if (column == -1) break;
                            }
                            if (column == -1 && row == -1) break;
                        }
                    }

                }
                else
                {
                    OnCellSpanChanged(e);
                }
            }
            else if (sender == rowHeaderSpanModel && e.Type == SheetSpanModelEventType.SpanUpdated && e.Row == -1 && e.Column == -1)
            {
                BindRowHeaderStyle();
            }
            else if (sender == columnHeaderSpanModel && e.Type == SheetSpanModelEventType.SpanUpdated && e.Row == -1 && e.Column == -1)
            {
                BindColumnHeaderStyle();
            }
            else if (sender == columnFooterSpanModel && e.Type == SheetSpanModelEventType.SpanUpdated && e.Row == -1 && e.Column == -1)
            {
                BindColumnFooterStyle();
            }
            else if (sender == SheetCornerSpanModel2 && e.Type == SheetSpanModelEventType.SpanUpdated && e.Row == -1 && e.Column == -1)
            {
                BindCornerStyle();
            }
        }

        /// <summary>
        /// Both the current spanModel and value must be non-null, since the old model is
        /// unsubscribed and value.GetType() is called. A model that is unattached or already on
        /// this worksheet is attached and adopted. Otherwise a new model for this worksheet takes
        /// the spans from the other model's sheet.
        /// </summary>
        internal ISheetSpanModel SpanModel
        {
            get
            {
                return spanModel;
            }
            set
            {
                spanModel.Changed -= OnSpanModelChanged;

                if (value.GetType() == typeof(DefaultSheetSpanModel))
                {

                    if (((DefaultSheetSpanModel)value).Sheet == null || ((DefaultSheetSpanModel)value).Sheet == this.worksheet)
                    {
                        ((DefaultSheetSpanModel)value).Attach(this.worksheet);
                        spanModel = documentModels.SpanModel2 = value;
                    }
                    else
                    {
                        DefaultSheetSpanModel spanCopy = new DefaultSheetSpanModel(this.worksheet);
                        // TransferSpans is given the other model's Sheet, not the model itself.
                        spanCopy.TransferSpans(((DefaultSheetSpanModel)value).Sheet);
                        spanModel = documentModels.SpanModel2 = spanCopy;
                    }

                }
                else
                    spanModel = documentModels.SpanModel2 = value;

                // Unlike the selection model, the span model is subscribed whatever its type,
                // because every change must reach OnSpanModelChanged.
                spanModel.Changed += OnSpanModelChanged;

                RaiseChanged();
                FirePropertyChanged("SpanModel");
            }
        }

        /// <summary>
        /// Gets the Sparkline group container of the sheet.
        /// </summary>
        [FpDescription("SheetView.SparklineContainer"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public ISparklineContainer SparklineContainer
        {
            // Returns null while the data model supports grouping or the sheet is a child view
            // with a parent relation, even if a container is assigned.
            get
            {
                //Not allow to access spark line object when parent relation is set.
                if ((dataModel is IGroupSupport)
                    || (Parent != null && !string.IsNullOrEmpty(ParentRelationName)))
                { return null; }
                return sparklineContainer;
            }
            set
            {
                // The setter rejects group-supporting data models but does not check for a parent
                // relation. Assigning the instance already held does nothing.
                if (dataModel is IGroupSupport)
                    throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("Sparkline.NotSupportGroup"));
                if (!ReferenceEquals(sparklineContainer, value))
                {
                    if (sparklineContainer != null)
                    {
                        // The old container gives up its owner and handler before the new one is
                        // taken. ReloadFormulas runs only when a container is set.
                        sparklineContainer.Owner = null;
                        sparklineContainer.Changed -= OnSparklineModelUpdated;
                    }
                    sparklineContainer = value;
                    if (value != null)
                    {
                        sparklineContainer.Owner = this;
                        sparklineContainer.Changed += OnSparklineModelUpdated;
                        ReloadFormulas();
                    }
                    RaiseChanged();
                    FirePropertyChanged("SparklineContainer");
                }
            }
        }

        /// <summary>
        /// Checks the parent relation, group support and container in that order. With throwEx true
        /// the first failure throws. Otherwise false is returned if any check fails.
        /// </summary>
        internal bool ValidateSparklineSupport(bool throwEx)
        {
            bool valid = true;
            if ((Parent != null && !string.IsNullOrEmpty(ParentRelationName)))//parent relation
            {
                if (throwEx)
                    throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("Sparkline.NotSupportChildView"));
                valid = false;
            }

            if ((DataModel is IGroupSupport))//group support
            {
                if (throwEx)
                    throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("Sparkline.NotSupportGroup"));
                valid = false;
            }
            if (sparklineContainer == null)
            {
                if (throwEx)
                    throw new ArgumentNullException(global::SpreadResources.ResourceStrings2.GetString("Sparkline.InvalidContainer"));
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Gets the spark line with specified row and column if it exists.
        /// </summary>
        public Sparkline GetSparkline(int row, int column)
        {
            // row and column reach the container unchanged, while TryGetSparkline converts them
            // from view to model indexes first. A new Sparkline wrapper is built on each
            // successful call.
            ISparklineGroup group;
            ISparkline spark;
            if (ValidateSparklineSupport(false) && !sparklineContainer.IsEmpty &&
                sparklineContainer.GetSparkline(row, column, out group, out spark))
            {
                return new Sparkline(group, spark);
            }
            return null;
        }

        internal bool TryGetSparkline(int row, int column, out ISparklineGroup outGroup, out ISparkline outSparkline)
        {
            // The out values are set to null first, so they are defined even when validation fails
            // and the container is never asked.
            outGroup = null;
            outSparkline = null;
            return ValidateSparklineSupport(false) && !sparklineContainer.IsEmpty
                   && sparklineContainer.GetSparkline(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column),
                                                        out outGroup, out outSparkline);
        }

        /// <summary>
        /// Assigns Sparkline collection with specified range.
        /// </summary>
        public ExcelSparklineGroup AddSparkline(Chart.SheetCellRange data, CellRange location, SparklineType type, ExcelSparklineSetting setting)
        {
            // The location becomes a SheetCellRange on this sheet, and createContainer is true.
            // That flag also decides orientation when data is square.
            return CreateSparklineGroup(data, new Chart.SheetCellRange(this, location.Row, location.Column, location.RowCount, location.ColumnCount), type, setting, true, false);
        }

        internal ExcelSparklineGroup CreateSparklineGroup(Chart.SheetCellRange data, CellRange location, SparklineType type,
                                               ExcelSparklineSetting setting, bool createContainer, bool isSaveSpanGroup)
        {
            ExcelSparklineGroup group = new ExcelSparklineGroup(setting, type, this.worksheet);
            return AddSparklinesToGroup(data, location, createContainer, group, isSaveSpanGroup);
        }

        internal ExcelSparklineGroup AddSparklinesToGroup(Chart.SheetCellRange data, CellRange location, bool createContainer, ExcelSparklineGroup group, bool isSaveSpanGroup)
        {
            ValidateSparklineSupport(true);

            // A single-column location holds one sparkline per row; otherwise one per column.
            // rangeCount is the number of sparklines.
            bool isRow = IsSingleColumnRange(location);
            int rangeCount = isRow ? location.RowCount : location.ColumnCount;
            //Check both the data and location region.
            bool isData2Row = rangeCount == data.RowCount; //2 range that rows are same.
            bool isData2Column = rangeCount == data.ColumnCount;//2 range that columns are same.
            if (!isData2Row && !isData2Column)
            { throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCellRange")); } //invalid if 2 regions aren't match
            // When both data dimensions equal rangeCount, createContainer decides: true gives one
            // data row per sparkline, false gives one data column.
            if (isData2Row && isData2Column)
            { isData2Row = createContainer; }

            // Both flags stay true unless data is a CellRangeSegmentData that carries its own
            // values.
            bool rowDirection = true;
            bool rowOrderReversed = true;
            if (data is Chart.CellRangeSegmentData)
            {
                rowDirection = ((Chart.CellRangeSegmentData)data).RowDirection;
                rowOrderReversed = ((Chart.CellRangeSegmentData)data).RowOrderReversed;
            }
            for (int i = 0; i < rangeCount; i++)
            {
                int row = isRow ? location.Row + i : location.Row;
                int col = isRow ? location.Column : location.Column + i;
                // The data sheet is data's own SheetView, or else the sheet with that name in the
                // owning spread, or else this sheet.
                var sheetview = data.SheetView;
                if (sheetview == null)
                {
                    if (!string.IsNullOrEmpty(data.SheetName))
                        sheetview = GetFirstOwnerSpread().Sheets[data.SheetName];
                    else
                        sheetview = this;
                }

                // Sparkline positions are stored as model indexes. The save-span flag is kept only
                // when the data sheet has the same name as this sheet.
                if (isData2Row)
                    group.Add(new ExcelSparkline(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(col), sheetview,
                        new CellRange(data.Row + i, data.Column, 1, data.ColumnCount), rowDirection, rowOrderReversed, isSaveSpanGroup && sheetview.SheetName == this.SheetName));
                else
                    group.Add(new ExcelSparkline(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(col), sheetview,
                        new CellRange(data.Row, data.Column + i, data.RowCount, 1), rowDirection, rowOrderReversed, isSaveSpanGroup && sheetview.SheetName == this.SheetName));
            }
            // The filled group is added to the sparkline container, which
            // ValidateSparklineSupport(true) has already required to be non-null.
            if (group != null)
                ((ICollection<ISparklineGroup>)sparklineContainer).Add(group);
            return group;
        }

        /// <summary>
        /// Throws unless location is non-empty and is a single row or a single column. The result
        /// is true for a single column, so a 1x1 location also returns true.
        /// </summary>
        private bool IsSingleColumnRange(CellRange location)
        {
            ValidateSparklineSupport(true);
            if (location.ColumnCount <= 0 || location.RowCount <= 0 || (location.RowCount > 1 && location.ColumnCount > 1))
            {
                throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCellRange"));
            }
            //return rowDirection
            return location.ColumnCount == 1;
        }

        /// <summary>
        /// Assign multiple sparkline groups to the assigned area.
        /// </summary>
        /// <param name="data">The data range. Format like "Sheet1!A1:C2".</param>
        /// <param name="location">The assigned area.</param>
        /// <param name="type">The sparkline type.</param>
        /// <param name="setting">The sparkline setting.</param>
        public ExcelSparklineGroup AddSparkline(Chart.SheetCellRange[] data, CellRange[] location, SparklineType type, ExcelSparklineSetting setting)
        {
            // Support is checked here and again inside each method this delegates to.
            ValidateSparklineSupport(true);
            return CreateSparklineGroupFromArrays(data, location, type, setting, false);
        }

        /// <summary>
        /// When the array lengths differ, each location is split into single cells in row-major
        /// order, and the cell count must then equal the data count. Example: four data ranges with
        /// one 2x2 location give cells (r,c), (r,c+1), (r+1,c) and (r+1,c+1).
        /// </summary>
        internal ExcelSparklineGroup CreateSparklineGroupFromArrays(Chart.SheetCellRange[] dataAry, CellRange[] locAry, SparklineType type, ExcelSparklineSetting setting, bool isSaveSpanGroup)
        {
            ValidateSparklineSupport(true);
            if (dataAry.Length != locAry.Length)
            {
                List<CellRange> tmpList = new List<CellRange>();
                foreach (CellRange item in locAry)
                {
                    for (int r = item.Row; r < item.Row + item.RowCount; r++)
                    {
                        for (int c = item.Column; c < item.Column + item.ColumnCount; c++)
                        {
                            tmpList.Add(new CellRange(r, c, 1, 1));
                        }
                    }
                }
                //throw exception the datarange is not match to locationrange
                if (dataAry.Length != tmpList.Count) //not match to each other
                {
                    throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidCellRange"));
                }
                locAry = tmpList.ToArray();
            }
            ExcelSparklineGroup group = null;
            // This group is built without the worksheet argument that CreateSparklineGroup passes.
            // Each data range is added to it with createContainer true.
            group = new ExcelSparklineGroup(setting, type);
            for (int i = 0; i < dataAry.Length; i++)
            {
                AddSparklinesToGroup(dataAry[i], locAry[i], true, group, isSaveSpanGroup);
            }
            return group;
        }

        /// <summary>
        /// Assign square area to cross sheets to stick up sparkline of that area, and check if it's column direction. 
        /// </summary>
        /// <param name="data">The data range.</param>
        /// <param name="location">The assigned area.</param>
        /// <param name="type">The sparkline type.</param>
        /// <param name="setting">The sparkline setting.</param>
        /// <param name="isColumn">If the array is column direction.</param>
        public ExcelSparklineGroup AddSquareSparkline(Chart.SheetCellRange data, CellRange location, SparklineType type,
            ExcelSparklineSetting setting, bool isColumn)
        {
            ValidateSparklineSupport(true);

            // IsSingleColumnRange throws for an empty location or one wider than one cell in both
            // directions.
            bool isRow = IsSingleColumnRange(location); //check width, height and (w!=1 and h!=1)
            //isData2Row: false:Column direction, true:row direction
            int rangeCount = isRow ? location.RowCount : location.ColumnCount;
            // Data must have exactly rangeCount rows and rangeCount columns. Example: three
            // location cells need 3x3 data.
            if (rangeCount != data.RowCount || rangeCount != data.ColumnCount)
            {
                throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidSquareSparkline")); // spark line just allow square data range
            }
            // isColumn true passes createContainer false, so each sparkline reads one data column.
            // Example: with 3x3 data, sparkline i reads column data.Column + i over its 3 rows.
            return CreateSparklineGroup(data, location, type, setting, !isColumn, false);
        }
        #endregion
    }
}
