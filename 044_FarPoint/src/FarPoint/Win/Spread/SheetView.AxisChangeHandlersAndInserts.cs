/*
 * Keeps a sheet's cached layout, drawings, charts and per-column or per-row side tables in step
 * with its models. The axis-model changing handlers record shape state before a resize. The
 * matching changed handlers then raise row or column change notices, invalidate drawing layouts,
 * reset or invalidate entries of the cached linear axis manager, and refresh charts on the sheets
 * reachable through the attached spread views. InsertColumnsCore and InsertRowsCore carry an
 * insertion of count items at an index through the side state: sort flags, index maps, header,
 * footer, span, style and selection models, the backing worksheet, notes, controls, range groups,
 * shapes and filters. Both restore the isAddingTable flag and can then raise the added event. The
 * header and footer insert hooks and SyncDataModelHeaders do the same for row header columns,
 * column header rows and the corner model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using PropertyChangingEventArgs = FarPoint.Win.Spread.Model.PropertyChangingEventArgs;
using PropertyChangingEventHandler = FarPoint.Win.Spread.Model.PropertyChangingEventHandler;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        #region Event handling
        /// <summary>
        /// Raises a SheetName property change, then writes the new name into the group footer model
        /// when that model supports names, so the footer keeps the sheet's name.
        /// </summary>
        void OnSheetNameChanged(object sender, EventArgs e)
        {
            FirePropertyChanged("SheetName");
            if (groupFooters != null && groupFooters.Model is INameSupport)
            {
                ((INameSupport)groupFooters.Model).Name = SheetName;
            }
        }
        /// <summary>
        /// Passes a model's name-changing notice, with its original event arguments, on to
        /// subscribers of NameChanging.
        /// </summary>
        void OnModelNameChanging(object sender, PropertyChangingEventArgs e)
        {
            RaiseNameChanging(e);
        }

        /// <summary>
        /// Add and remove are synchronized on the instance, so concurrent subscriptions can't lose
        /// handlers when they update the shared delegate field.
        /// </summary>
        internal event PropertyChangingEventHandler NameChanging
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { nameChangingHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { nameChangingHandler -= value; }
        }
        void RaiseNameChanging(PropertyChangingEventArgs e)
        {
            // When no handler is subscribed, nothing is raised.
            if (nameChangingHandler != null)
            {
                nameChangingHandler(this, e);
            }
        }

        /// <summary>
        /// Runs before a row axis change is applied, so the drawing container can record shape
        /// state against the old sizes. An Index of -1 covers the whole axis, and bounds missing
        /// from the shape cache are filled in. Otherwise the frozen shape info for that one row is
        /// updated; the column handler passes false in the same place.
        /// </summary>
        void OnSheetRowAxisModelChanging(object sender, SheetAxisModelChangingEventArgs e)
        {
            switch (e.Type)
            {
                case SheetAxisModelEventType.LayoutItemsUpdated:
                    if (e.Index == -1)
                    {
                        DrawingContainer.CacheMissingShapeBounds();
                    }
                    else
                    {
                        DrawingContainer.UpdateFrozenShapeInfo(e.Index, true);
                    }
                    break;
            }
        }
        /// <summary>
        /// While isCustomNameChanged is set, every row axis notification is dropped, including
        /// layout, appearance and model updates.
        /// </summary>
        public void OnSheetRowAxisModelChanged(object sender, SheetAxisModelEventArgs e)
        {
            if (isCustomNameChanged)
                return;

            // The model index is mapped to a view row once, up front. That view row is used for
            // the change notice, single-row cache invalidation, shape shifting and the chart
            // update below.
            int viewRow = this.GetViewRowFromModelRow(e.Index);
            switch (e.Type)
            {
                case SheetAxisModelEventType.LayoutItemsUpdated:
                    this.FireRowChanged(viewRow);

                    // The parent sheet's drawing layout, when there is one, and this sheet's own
                    // layout are both invalidated, so shapes are measured again against the new
                    // row sizes.
                    if (this.parentSheet != null && this.parentSheet.DrawingContainer != null)
                        this.parentSheet.DrawingContainer.InvalidateLayout();
                    DrawingContainer.InvalidateLayout();

                    // update cached linear axis manager items
                    if (e is SheetAxisModelSizeVisibilityEventArgs)
                    {
                        // Size/visibility events carry before and after values, so only what
                        // actually changed is handled. A visibility flip and a size change are
                        // checked separately, and one event can trigger both.
                        SheetAxisModelSizeVisibilityEventArgs layoutEventArgs = e as SheetAxisModelSizeVisibilityEventArgs;
                        if (layoutEventArgs.CurrentVisible != layoutEventArgs.NewVisible)
                        {
                            // Index -1 means the change covers every row. The row side of the
                            // cache is reset as a whole (first argument true, column side false).
                            // Frozen-axis shape state is flagged for update unless the sheet is
                            // still initializing.
                            if (layoutEventArgs.Index == -1)
                            {
                                CachedLinearRangeAxisManager.Reset(true, false);
                                if (!IsInitializing)
                                    DrawingContainer.SetFrozenAxisUpdate(true);
                            }
                            else
                            {
                                // For a single row whose visibility flipped, only that one cached
                                // view row is invalidated. Shapes hear of the change only outside
                                // initialization, and only when the row axis model is not a
                                // worksheet axis model.
                                CachedLinearRangeAxisManager.InvalidateRows(viewRow, 1);
                                if (!IsInitializing && !(rowAxisModel is WorksheetAxisModel))
                                    DrawingContainer.OnAxisSizeChanged(layoutEventArgs, true);
                            }
                        }
                        // For a size change, for example CurrentSize 20 and NewSize 35, both sizes
                        // are handed to the drawing container so it can move shapes on that row's
                        // pane. This is skipped while initializing.
                        if (layoutEventArgs.NewSize != layoutEventArgs.CurrentSize)
                        {
                            if (layoutEventArgs.Index == -1)
                            {
                                CachedLinearRangeAxisManager.Reset(true, false);
                                if (!IsInitializing)
                                    DrawingContainer.SetFrozenAxisUpdate(true);
                            }
                            else
                            {
                                CachedLinearRangeAxisManager.InvalidateRows(viewRow, 1);
                                if (!IsInitializing)
                                    DrawingContainer.ShiftShapesOnPaneRows(viewRow, layoutEventArgs.CurrentSize, layoutEventArgs.NewSize);
                            }
                        }
                    }
                    else if (e.Index == -1)
                    {
                        // A layout event without size/visibility data that covers the whole axis
                        // resets the row side of the cache.
                        CachedLinearRangeAxisManager.Reset(true, false);
                    }
                    else
                    {
                        // Each of the Count model rows from Index onward is mapped to its own view
                        // row before invalidation, because consecutive model rows need not be
                        // consecutive view rows. For example, Index 4 and Count 3 invalidate the
                        // view rows of model rows 4, 5 and 6, one at a time.
                        for (int i = 0; i < e.Count; i++)
                        {
                            CachedLinearRangeAxisManager.InvalidateRows(GetViewRowFromModelRow(e.Index + i), 1);
                        }
                    }
                    // Charts are refreshed with the mapped row and the event's Count. The column
                    // arguments are -1.
                    UpdateChartOnLayoutChanged(viewRow, e.Count, -1, -1);
                    break;
                case SheetAxisModelEventType.AppearanceItemsUpdated:
                    // Appearance changes skip the layout cache and are re-raised as a sheet view
                    // event. The model Index and Count go on the row side and -1 on the column
                    // side; Index is passed as is, not the mapped view row.
                    RaiseAppearanceItemsUpdated(new SheetViewEventArgs(e.Index, -1, e.Count, -1));
                    break;
                case SheetAxisModelEventType.ModelUpdated:
                    // When the whole model is replaced, the row side of the axis cache is reset.
                    CachedLinearRangeAxisManager.Reset(true, false);
                    break;
            }
        }
        /// <summary>
        /// Column twin of the row changing handler; false selects the column axis when frozen shape
        /// info is updated.
        /// </summary>
        void OnSheetColumnAxisModelChanging(object sender, SheetAxisModelChangingEventArgs e)
        {
            switch (e.Type)
            {
                case SheetAxisModelEventType.LayoutItemsUpdated:
                    if (e.Index == -1)
                    {
                        DrawingContainer.CacheMissingShapeBounds();
                    }
                    else
                    {
                        DrawingContainer.UpdateFrozenShapeInfo(e.Index, false);
                    }
                    break;
            }
        }
        /// <summary>
        /// Column counterpart of the row changed handler, with the same branches. It has no
        /// isCustomNameChanged guard, and a ModelUpdated event falls to the default case, which
        /// does nothing.
        /// </summary>
        public void OnSheetColumnAxisModelChanged(object sender, SheetAxisModelEventArgs e)
        {
            int viewCol = this.GetViewColumnFromModelColumn(e.Index);

            switch (e.Type)
            {
                case SheetAxisModelEventType.LayoutItemsUpdated:

                    this.FireColumnChanged(viewCol);

                    if (parentSheet != null && parentSheet.DrawingContainer != null)
                        parentSheet.DrawingContainer.InvalidateLayout();
                    DrawingContainer.InvalidateLayout();

                    // update cached linear axis manager items
                    if (e is SheetAxisModelSizeVisibilityEventArgs)
                    {
                        SheetAxisModelSizeVisibilityEventArgs layoutEventArgs = e as SheetAxisModelSizeVisibilityEventArgs;
                        if (layoutEventArgs.NewVisible != layoutEventArgs.CurrentVisible)
                        {
                            if (layoutEventArgs.Index == -1)
                            {
                                // Reset(false, true) clears only the column side of the cache when
                                // visibility changes across all columns.
                                CachedLinearRangeAxisManager.Reset(false, true);
                                if (!IsInitializing)
                                    DrawingContainer.SetFrozenAxisUpdate(false);
                            }
                            else
                            {
                                CachedLinearRangeAxisManager.InvalidateColumns(viewCol, 1);
                                // Shapes are told about a single column's visibility change only
                                // outside initialization, and only when rowAxisModel is not a
                                // worksheet axis model.
                                if (!IsInitializing && !(rowAxisModel is WorksheetAxisModel))
                                    DrawingContainer.OnAxisSizeChanged(layoutEventArgs, false);
                            }
                        }
                        if (layoutEventArgs.NewSize != layoutEventArgs.CurrentSize)
                        {
                            if (layoutEventArgs.Index == -1)
                            {
                                CachedLinearRangeAxisManager.Reset(false, true);
                                if (!IsInitializing)
                                    DrawingContainer.SetFrozenAxisUpdate(false);
                            }
                            else
                            {
                                CachedLinearRangeAxisManager.InvalidateColumns(viewCol, 1);
                                // Shapes on that column's pane are shifted by passing the old and
                                // new widths; this is skipped while initializing.
                                if (!IsInitializing)
                                    DrawingContainer.ShiftShapesOnPaneColumns(viewCol, layoutEventArgs.CurrentSize, layoutEventArgs.NewSize);
                            }
                        }
                    }
                    else if (e.Index == -1)
                    {
                        CachedLinearRangeAxisManager.Reset(false, true);
                    }
                    else
                    {
                        for (int i = 0; i < e.Count; i++)
                        {
                            // Each affected model column is mapped separately to its view column
                            // before invalidation, because the mapping need not be contiguous.
                            CachedLinearRangeAxisManager.InvalidateColumns(GetViewColumnFromModelColumn(e.Index + i), 1);
                        }
                    }
                    // Charts are refreshed with the mapped column and the event's Count. The row
                    // arguments are -1.
                    UpdateChartOnLayoutChanged(-1, -1, viewCol, e.Count);
                    break;
                case SheetAxisModelEventType.AppearanceItemsUpdated:
                    // Column appearance changes are re-raised with -1 on the row side and the
                    // model Index and Count on the column side.
                    RaiseAppearanceItemsUpdated(new SheetViewEventArgs(-1, e.Index, -1, e.Count));
                    break;
                default:
                    break;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateChartOnLayoutChanged(int row, int rowCount, int column, int columnCount)
        {
            // A sheet can appear in several spread views, so this list tracks sheets already
            // handled, and each sheet's charts are updated at most once. Sheets without charts are
            // skipped. The same row and column ranges are passed to every sheet that has charts,
            // not only this one.
            List<SheetView> l = new List<SheetView>();
            foreach (SpreadView spreadView in spreadViews)
            {
                foreach (SheetView sheet in spreadView.Sheets)
                {
                    if (l.Contains(sheet)) continue;
                    l.Add(sheet);
                    if (sheet.chartList != null && sheet.chartList.Count > 0)
                        UpdateChartsForLayout(sheet, row, column, rowCount, columnCount, true);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Called when columns are added.
        /// </summary>
        /// <param name="column">The index of the column to add the columns before.</param>
        /// <param name="count">The number of columns to add.</param>
        protected virtual void OnAddColumns(int column, int count)
        {
            // Inserts with notifyChange true, so the column-added event is raised only after all
            // state has been shifted.
            InsertColumnsCore(column, count, true);
        }
        internal void InsertColumnsCore(int columnIndex, int count, bool notifyChange)
        {
            // isAddingTable is forced true during the insert and its previous value is restored in
            // finally, so an exception or a nested insert leaves the flag as it was found. The
            // added event is raised only after the flag is restored.
            bool spreadViewLoading = this.isAddingTable;
            this.isAddingTable = true;
            try
            {
                // The per-column flag arrays either open a gap of count entries at the index or,
                // when the index is at or past their end, just grow by count. For example, Length
                // 5 with 2 inserted at 7 becomes Length 7, so the new entries sit at 5 and 6.
                if (columnIndex < allowAutoSort.Length)
                {
                    this.allowAutoSort.InsertRange(columnIndex, count);
                    this.columnIndexBackup.InsertRange(columnIndex, count);
                }
                else
                {
                    this.allowAutoSort.Length += count;
                    this.columnIndexBackup.Length += count;
                }

                // columnAxisState holds column indexes as its values. SeekNextValue walks the set
                // entries: it starts from -1 and stops when the indexer comes back -1. Each stored
                // index at or after the insertion point is raised by count. For example, inserting
                // 2 at column 3 turns a stored 3 into 5 and leaves a stored 2 alone.
                int indexer = -1;
                columnAxisState.SeekNextValue(ref indexer);
                while (indexer > -1)
                {
                    if ((int)(this.columnAxisState[indexer]) >= columnIndex)
                    {
                        this.columnAxisState[indexer] = (int)(this.columnAxisState[indexer]) + count;
                    }
                    columnAxisState.SeekNextValue(ref indexer);
                }
                // columnLayout holds the same kind of index values and gets the same shift.
                indexer = -1;
                columnLayout.SeekNextValue(ref indexer);
                while (indexer > -1)
                {
                    if ((int)(this.columnLayout[indexer]) >= columnIndex)
                    {
                        this.columnLayout[indexer] = (int)(this.columnLayout[indexer]) + count;
                    }
                    columnLayout.SeekNextValue(ref indexer);
                }
                // The values are shifted before the gap is opened in the keys. As a result, both
                // the map's slots and the indexes they point to move by count.
                if (columnIndex < columnAxisState.Length)
                {
                    columnAxisState.InsertRange(columnIndex, count);
                    columnLayout.InsertRange(columnIndex, count);
                }
                else
                {
                    columnAxisState.Length += count;
                    columnLayout.Length += count;
                }

                // Group footers only grow by count; no position is passed.
                if (groupFooters != null)
                {
                    groupFooters.InsertColumns(count);
                }
                // rowAxisModel2 receives the column insertion through IMovable here. Worksheet
                // axis models are skipped.
                if (!(rowAxisModel2 is WorksheetAxisModel) && rowAxisModel2 is IMovable)
                {
                    ((IMovable)rowAxisModel2).Add(columnIndex, count);
                }
                // Each range-aware model shifts its own cells: header data, header style, header
                // span, footer data, footer style, footer span, selection, span and style, plus
                // the filter bar. Models that don't implement IRangeSupport are left unchanged.
                if (columnHeaderModel is IRangeSupport)
                {
                    ((IRangeSupport)columnHeaderModel).AddColumns(columnIndex, count);
                }
                if (columnHeaderStyleModel is IRangeSupport)
                {
                    ((IRangeSupport)columnHeaderStyleModel).AddColumns(columnIndex, count);
                }
                this.FilterBar.InsertColumns(columnIndex, count);
                if (this.columnHeaderSpanModel is IRangeSupport)
                {
                    ((IRangeSupport)this.columnHeaderSpanModel).AddColumns(columnIndex, count);
                }
                if (columnFooterDataModel is IRangeSupport)
                {
                    ((IRangeSupport)columnFooterDataModel).AddColumns(columnIndex, count);
                }
                if (this.columnFooterStyleModel is IRangeSupport)
                {
                    ((IRangeSupport)this.columnFooterStyleModel).AddColumns(columnIndex, count);
                }
                if (columnFooterSpanModel is IRangeSupport)
                {
                    ((IRangeSupport)columnFooterSpanModel).AddColumns(columnIndex, count);
                }
                if (selectionModel is IRangeSupport)
                {
                    ((IRangeSupport)selectionModel).AddColumns(columnIndex, count);
                }
                if (spanModel is IRangeSupport)
                {
                    ((IRangeSupport)spanModel).AddColumns(columnIndex, count);
                }
                if (this.styleModel is IRangeSupport)
                {
                    ((IRangeSupport)this.styleModel).AddColumns(columnIndex, count);
                }
                // When the data model is not a worksheet data model, the backing worksheet is kept
                // in step. A worksheet style model's worksheet gets the insert first. The sheet's
                // worksheet then gets a real insert if its column count is behind by exactly
                // count; otherwise its count is set to match. For example, worksheet 10 and sheet
                // 12 with count 2 inserts, but worksheet 10 and sheet 15 with count 2 just sets
                // 15.
                if (!(dataModel is WorksheetDataModel))
                {
                    if (this.styleModel is WorksheetStyleModel)
                    {
                        WorksheetStyleModel worksheetStyleModel = (WorksheetStyleModel)styleModel;
                        ((GrapeCity.Spreadsheet.Worksheet)worksheetStyleModel.worksheet).InsertColumns(columnIndex, count);
                    }
                    if (((WorksheetBase)worksheet).ColumnCount != this.ColumnCount)
                    {
                        if (this.ColumnCount - ((WorksheetBase)worksheet).ColumnCount == count)
                        {
                            ((GrapeCity.Spreadsheet.Worksheet)worksheet).InsertColumns(columnIndex, count);
                        }
                        else
                        {
                            ((WorksheetBase)worksheet).ColumnCount = this.ColumnCount;
                        }
                    }
                }
                // An activeSpreadViewIndex at or after a non-negative insertion point moves right
                // by count. For example, 4 becomes 6 after inserting 2 at column 3.
                if (columnIndex >= 0 && columnIndex <= activeSpreadViewIndex)
                {
                    activeSpreadViewIndex += count;
                }
                // isMoveInProgress is raised only around the notes update, then restored to its
                // previous value.
                bool ignore = isMoveInProgress;
                isMoveInProgress = true;
                this.NotesContainer.ColumnsInserted(columnIndex, count);
                isMoveInProgress = ignore;
                // Sparklines are shifted only when the data model is not a grouping model.
                IGroupSupport groupSheetData = dataModel as IGroupSupport;
                if (groupSheetData == null && this.sparklineContainer is IRangeSupport)
                {
                    ((IRangeSupport)(this.sparklineContainer)).AddColumns(columnIndex, count);
                }
                // Embedded controls are shifted only for a non-grouping data model, and only while
                // drawing updates aren't suppressed.
                if (!(dataModel is IGroupSupport) && !SkipDrawingUpdates)
                {
                    ControlContainer.OnColumnsInserted(columnIndex, count);
                }

                // If there is no active column, or the inserted columns make up the whole sheet
                // (inserted at 0 with count equal to ColumnCount), the active cell moves to the
                // top-left cell. This happens only when the sheet has at least one row and one
                // column.
                if (activeColumn == -1 || (columnIndex == 0 && count == ColumnCount))
                {
                    if (this.RowCount > 0 && this.ColumnCount > 0)
                    {
                        this.SetActiveCell(0, 0);
                    }
                }
                // Shape location updates are suppressed while range groups shift, and the previous
                // setting is then restored. false marks the column direction, and worksheet range
                // group models are skipped.
                bool bIgnore = DrawingContainer.IgnoreUpdateShapeLocation;
                DrawingContainer.IgnoreUpdateShapeLocation = true;
                if (!(rangeGroupModel is WorkSheetRangeGroupModel))
                    rangeGroupModel.AddIndexes(columnIndex, count, false);
                DrawingContainer.IgnoreUpdateShapeLocation = bIgnore;
                // The linear range cache gets the insertion before shapes are shifted.
                CachedLinearRangeAxisManager.InsertColumns(columnIndex, count);
                if (!SkipDrawingUpdates)
                {
                    DrawingContainer.ShiftShapesOnColumnChange(columnIndex, count);
                    // Contained shapes are refreshed only when trailing frozen columns exist and
                    // no recalc is pending.
                    if (!isRecalcPending && DrawingContainer != null && frozenTrailingColumnCount > 0)
                    {
                        DrawingContainer.RefreshContainedShapes(false);
                    }
                }
                // When filtering isn't locked and the active cell range crosses the insertion
                // point without starting at it, the new columns get AllowAutoSort true. Columns[i]
                // here indexes the sheet after the insert.
                if (!filterLocked && activeCellRange != null && activeCellRange.Column != columnIndex && activeCellRange.IntersectColumn(columnIndex))
                {
                    for (int i = columnIndex; i < columnIndex + count; i++)
                    {
                        this.Columns[i].AllowAutoSort = true;
                    }
                }
                // The default row filter, if there is one, is told about the insertion.
                DefaultRowFilter dfr = GetDefaultRowFilter();
                if (dfr != null)
                    dfr.InsertColumns(columnIndex, count);
            }
            finally
            {
                this.isAddingTable = spreadViewLoading;
            }
            if (notifyChange)
            {
                // The event is raised outside the try block, so an exception during the insert
                // means no column-added event.
                RaiseColumnAdded(columnIndex, count);
            }
        }

        /// <summary>
        /// Called when row header columns are added.
        /// </summary>
        /// <param name="column">The index of the column to add the columns before.</param>
        /// <param name="count">The number of columns to add.</param>
        protected virtual void OnAddRowHeaderColumns(int column, int count)
        {
            // The row header axis, style and span models shift their columns. The corner model
            // gains columns only when the sheet isn't freezing and the column header isn't
            // suspended. IsSettingColumnCount is held true around that step.
            if (!(rowHeaderAxisModel is WorksheetAxisModel) && rowHeaderAxisModel is IMovable)
            {
                ((IMovable)rowHeaderAxisModel).Add(column, count);
            }
            if (this.rowHeaderStyleModel is IRangeSupport)
            {
                ((IRangeSupport)this.rowHeaderStyleModel).AddColumns(column, count);
            }
            if (this.rowHeaderSpanModel is IRangeSupport)
            {
                ((IRangeSupport)this.rowHeaderSpanModel).AddColumns(column, count);
            }
            if (!isFreezing)
            {
                IsSettingColumnCount = true;
                if (!columnHeaderSuspended)
                    ((IRangeSupport)this.cornerModel).AddColumns(column, count);
                IsSettingColumnCount = false;
            }
        }
        /// <summary>
        /// Returns without any change when rowAxisState's length already equals RowCount.
        /// </summary>
        internal void ShiftRowIndexes(int row, int count)
        {
            if (this.rowAxisState.Length == RowCount)
                return;
            int indexer = -1;
            int modelRow = row;
            // Same order as for columns: stored row indexes at or after row are raised by count,
            // and then the slots open at row, or the arrays grow when row is past their end. For
            // example, inserting 3 at row 5 turns a stored 7 into 10.
            object obj = rowAxisState.SeekNextValue(ref indexer);

            while (indexer > -1)
            {
                if ((int)obj >= modelRow)
                {
                    this.rowAxisState[indexer] = (int)obj + count;
                }
                obj = this.rowAxisState.SeekNextValue(ref indexer);
            }
            indexer = -1;
            obj = this.rowLayout.SeekNextValue(ref indexer);
            while (indexer > -1)
            {
                if ((int)obj >= row)
                {
                    this.rowLayout[indexer] = (int)obj + count;
                }
                obj = this.rowLayout.SeekNextValue(ref indexer);
            }
            if (row < this.rowAxisState.Length)
            {
                this.rowAxisState.InsertRange(row, count);
                this.rowLayout.InsertRange(row, count);
            }
            else
            {
                this.rowAxisState.Length += count;
                this.rowLayout.Length += count;
            }

            // rowFlags opens its gap at row without the past-end check used for the two maps
            // above.
            rowFlags.InsertRange(row, count);
        }
        /// <summary>
        /// Called when rows are added.
        /// </summary>
        /// <param name="row">The index of the row to add the rows before.</param>
        /// <param name="count">The number of rows to add.</param>
        protected virtual void OnAddRows(int row, int count)
        {
            // Inserts with notifyChange true, so the row-added event fires after all state is
            // shifted.
            InsertRowsCore(row, count, true);
        }
        internal void InsertRowsCore(int rowIndex, int count, bool notifyChange)
        {
            bool spreadViewLoading = this.isAddingTable;
            this.isAddingTable = true;

            // autoFilterChanging is true only when filtering is locked and the row filter is
            // manual. In that case the style model's filter-info tracking is suspended around the
            // style and worksheet inserts, resumed after them, and resumed again in finally.
            bool autoFilterChanging = filterLocked && this.rowFilter is IManualRowFilterSupport && ((IManualRowFilterSupport)this.rowFilter).IsManual;
            try
            {
                // The row index maps shift first, before any model moves.
                ShiftRowIndexes(rowIndex, count);
                if (!(rowAxisModel is WorksheetAxisModel) && rowAxisModel is IMovable)
                {
                    ((IMovable)rowAxisModel).Add(rowIndex, count);
                }
                // Row header data, style and span, selection and span models each shift their rows
                // when they support ranges.
                if (this.rowHeaderModel is IRangeSupport)
                {
                    ((IRangeSupport)this.rowHeaderModel).AddRows(rowIndex, count);
                }
                if (this.rowHeaderStyleModel is IRangeSupport)
                {
                    ((IRangeSupport)this.rowHeaderStyleModel).AddRows(rowIndex, count);
                }
                if (rowHeaderSpanModel is IRangeSupport)
                {
                    ((IRangeSupport)rowHeaderSpanModel).AddRows(rowIndex, count);
                }
                if (selectionModel is IRangeSupport)
                {
                    ((IRangeSupport)selectionModel).AddRows(rowIndex, count);
                }
                if (this.spanModel is IRangeSupport)
                {
                    ((IRangeSupport)this.spanModel).AddRows(rowIndex, count);
                }
                if (autoFilterChanging && this.styleModel is IFilteredRowSupport3)
                {
                    ((IFilteredRowSupport3)this.styleModel).IgnoreFilterInfoChanging();
                }
                if (this.styleModel is IRangeSupport)
                {
                    ((IRangeSupport)this.styleModel).AddRows(rowIndex, count);
                }
                if (!(dataModel is WorksheetDataModel))
                {
                    if (this.styleModel is WorksheetStyleModel)
                    {
                        WorksheetStyleModel worksheetStyleModel = (WorksheetStyleModel)styleModel;
                        ((GrapeCity.Spreadsheet.Worksheet)worksheetStyleModel.worksheet).InsertRows(rowIndex, count);
                    }

                    // Worksheet sync is also skipped when a grouping data model wraps a worksheet
                    // data model. Otherwise the rule is the same as for columns. For example,
                    // worksheet 100 rows, sheet 103 and count 3 gives a real insert; any other gap
                    // just sets the row count.
                    if (!((dataModel as GroupDataModel)?.TargetModel is WorksheetDataModel))
                    {
                        if (((WorksheetBase)worksheet).RowCount != RowCount)
                        {
                            if (RowCount - ((WorksheetBase)worksheet).RowCount == count)
                            {
                                ((GrapeCity.Spreadsheet.Worksheet)worksheet).InsertRows(rowIndex, count);
                            }
                            else
                            {
                                ((WorksheetBase)worksheet).RowCount = RowCount;
                            }
                        }
                    }
                }
                if (autoFilterChanging && this.styleModel is IFilteredRowSupport3)
                {
                    ((IFilteredRowSupport3)this.styleModel).ResumeFilterInfoChanging();
                }
                // Sparklines are shifted only for a non-grouping data model.
                IGroupSupport groupSheetData = dataModel as IGroupSupport;
                if (groupSheetData == null && this.sparklineContainer is IRangeSupport)
                {
                    ((IRangeSupport)(this.sparklineContainer)).AddRows(rowIndex, count);
                }
                bool ignore = isMoveInProgress;
                isMoveInProgress = true;
                // Notes are shifted only when isInvalidated is false, with isMoveInProgress held
                // true around the call.
                if (!isInvalidated)
                {
                    NotesContainer.RowsInserted(rowIndex, count);
                }
                isMoveInProgress = ignore;
                // Controls are shifted only for a non-grouping data model, and only while drawing
                // updates aren't suppressed.
                if (groupSheetData == null && !SkipDrawingUpdates)
                {
                    ControlContainer.OnRowsInserted(rowIndex, count);
                }

                // With no active row, or when the new rows make up the whole sheet, the active
                // cell moves to the top-left cell. This needs at least one row and one column.
                if (activeRow == -1 || (rowIndex == 0 && count == RowCount))
                {
                    if (this.RowCount > 0 && this.ColumnCount > 0)
                    {
                        this.SetActiveCell(0, 0);
                    }
                }
                bool bIgnore = DrawingContainer.IgnoreUpdateShapeLocation;
                DrawingContainer.IgnoreUpdateShapeLocation = true;
                // Range group indexes shift in the row direction (true) while shape location
                // updates are suppressed.
                if (!(rangeGroupModel is WorkSheetRangeGroupModel))
                    rangeGroupModel.AddIndexes(rowIndex, count, true);
                DrawingContainer.IgnoreUpdateShapeLocation = bIgnore;
                CachedLinearRangeAxisManager.InsertRows(rowIndex, count);
                if (!SkipDrawingUpdates)
                {
                    DrawingContainer.ShiftShapesOnRowChange(rowIndex, count);
                    // Contained shapes are refreshed only when trailing frozen rows exist and no
                    // recalc is pending.
                    if (!isRecalcPending && DrawingContainer != null && frozenTrailingRowCount > 0)
                    {
                        DrawingContainer.RefreshContainedShapes(true);
                    }
                }
                // For a non-grouping data model, group footers take the data model's full row
                // count instead of an insert.
                if (groupSheetData == null && groupFooters != null)
                {
                    groupFooters.RowCount = dataModel.RowCount;
                }

                // An unbound new row at or after the insertion point moves down by count. For
                // example, a new row at 10 with 2 inserted at 4 ends at 12. This doesn't apply
                // while the filter bar is visible.
                if (CanAddNew && this.AllowsUnboundNewRow && rowIndex <= UnBoundNewRowIndex && !this.isFilterBarVisible)
                {
                    UnBoundNewRowIndex = UnBoundNewRowIndex + count;
                }
                // If the active row is the insertion point of a sheet bound to a data source, each
                // spread view's binding position is set to the data row behind that view row. The
                // row is mapped view to model to data.
                if (this.activeRow == rowIndex && this.dataModel is IDataSourceSupport && this.DataSource != null)
                {
                    IDataSourceSupport dataSourceSupport = (IDataSourceSupport)this.DataModel;
                    foreach (SpreadView view in spreadViews)
                    {
                        view.SetBindingPosition(dataSourceSupport.GetDataRowFromModelRow(GetModelRowFromViewRow(rowIndex)));
                    }
                }
            }
            finally
            {
                // Filter-info tracking is resumed even if the insert throws, and isAddingTable is
                // restored to its previous value.
                if (autoFilterChanging && this.styleModel is IFilteredRowSupport3)
                {
                    ((IFilteredRowSupport3)this.styleModel).ResumeFilterInfoChanging();
                }
                this.isAddingTable = spreadViewLoading;
            }
            if (notifyChange)
            {
                // The row-added event is raised only after a successful insert, and only when
                // notifyChange is true.
                RaiseRowAdded(rowIndex, count);
            }
        }

        /// <summary>
        /// Called when column header rows are added.
        /// </summary>
        /// <param name="row">The index of the row to add the rows before.</param>
        /// <param name="count">The number of rows to add.</param>
        protected virtual void OnAddColumnHeaderRows(int row, int count)
        {
            // columnAxisModel, when it is movable and not a worksheet axis model, receives the
            // column header row insertion.
            if (!(columnAxisModel is WorksheetAxisModel) && columnAxisModel is IMovable)
            {
                ((IMovable)columnAxisModel).Add(row, count);
            }
            if (this.columnHeaderStyleModel is IRangeSupport)
            {
                ((IRangeSupport)this.columnHeaderStyleModel).AddRows(row, count);
            }
            if (this.columnHeaderSpanModel is IRangeSupport)
            {
                ((IRangeSupport)this.columnHeaderSpanModel).AddRows(row, count);
            }
            // The corner model gains rows only when the sheet isn't freezing and the row header
            // isn't visible. IsSettingRowCount is held true around that step.
            if (!isFreezing)
            {
                IsSettingRowCount = true;
                if (!isRowHeaderVisible)
                    ((IRangeSupport)this.cornerModel).AddRows(row, count);
                IsSettingRowCount = false;
            }
        }
        /// <summary>
        /// Brings the corner model's column count to RowHeaderColumnCount and its row count to
        /// ColumnHeaderRowCount, appending or trimming at the end. For example, a corner with 1
        /// column against 3 row header columns adds 2 columns at index 1; 4 against 2 removes 2
        /// from index 2. Each call runs with a flag set true and cleared afterward.
        /// </summary>
        internal void SyncDataModelHeaders()
        {
            int rowHeaderColumnsCount = RowHeaderColumnCount;
            int columnHeaderRowsCount = ColumnHeaderRowCount;
            int columnHeaderModelRowsCount = cornerModel.RowCount;
            int rowHeaderModelColumnsCount = cornerModel.ColumnCount;
            if (rowHeaderModelColumnsCount < rowHeaderColumnsCount)
            {
                IsSettingColumnCount = true;
                ((IRangeSupport)this.cornerModel).AddColumns(rowHeaderModelColumnsCount, rowHeaderColumnsCount - rowHeaderModelColumnsCount);
                IsSettingColumnCount = false;
            }
            else if (rowHeaderModelColumnsCount > rowHeaderColumnsCount)
            {
                columnHeaderRemoving = true;
                ((IRangeSupport)this.cornerModel).RemoveColumns(rowHeaderColumnsCount, rowHeaderModelColumnsCount - rowHeaderColumnsCount);
                columnHeaderRemoving = false;
            }
            if (columnHeaderModelRowsCount < columnHeaderRowsCount)
            {
                IsSettingRowCount = true;
                ((IRangeSupport)this.cornerModel).AddRows(columnHeaderModelRowsCount, columnHeaderRowsCount - columnHeaderModelRowsCount);
                IsSettingRowCount = false;
            }
            else if (columnHeaderModelRowsCount > columnHeaderRowsCount)
            {
                isFiltered = true;
                ((IRangeSupport)this.cornerModel).RemoveRows(columnHeaderRowsCount, columnHeaderModelRowsCount - columnHeaderRowsCount);
                isFiltered = false;
            }
        }
        /// <summary>
        /// Called when column footer rows are added.
        /// </summary>
        /// <param name="row">The index of the row to add the rows before.</param>
        /// <param name="count">The number of rows to add.</param>
        protected virtual void OnAddColumnFooterRows(int row, int count)
        {
            // The column footer axis, style and span models shift their rows for the new footer
            // rows.
            if (!(columnFooterAxisModel is WorksheetAxisModel) && columnFooterAxisModel is IMovable)
            {
                ((IMovable)columnFooterAxisModel).Add(row, count);
            }
            if (this.columnFooterStyleModel is IRangeSupport)
            {
                ((IRangeSupport)this.columnFooterStyleModel).AddRows(row, count);
            }
            if (columnFooterSpanModel is IRangeSupport)
            {
                ((IRangeSupport)columnFooterSpanModel).AddRows(row, count);
            }
        }


        /// <summary>
        /// Called before columns are copied.
        /// </summary>
        /// <param name="fromColumn">The index of the column to copy from.</param>
        /// <param name="toColumn">The index of the column to copy to.</param>
        /// <param name="count">The number of columns to copy.</param>
        protected virtual void OnCopyColumns(int fromColumn, int toColumn, int count)
        {
        }

        /// <summary>
        /// Called before rows are copied.
        /// </summary>
        /// <param name="fromRow">The index of the row to copy from.</param>
        /// <param name="toRow">The index of the row to copy to.</param>
        /// <param name="count">The number of rows to copy.</param>
        protected virtual void OnCopyRows(int fromRow, int toRow, int count)
        {
        }

        /// <summary>
        /// Called before columns are moved.
        /// </summary>
        /// <param name="fromColumn">The index of the column to move from.</param>
        /// <param name="toColumn">The index of the column to move to.</param>
        /// <param name="count">The number of columns to move.</param>
        protected virtual void OnMoveColumns(int fromColumn, int toColumn, int count)
        {
            
        }

        /// <summary>
        /// Called before rows are moved.
        /// </summary>
        /// <param name="fromRow">The index of the row to move from.</param>
        /// <param name="toRow">The index of the row to move to.</param>
        /// <param name="count">The number of rows to move.</param>
        protected virtual void OnMoveRows(int fromRow, int toRow, int count)
        {
            
        }
        #endregion

    }
}
