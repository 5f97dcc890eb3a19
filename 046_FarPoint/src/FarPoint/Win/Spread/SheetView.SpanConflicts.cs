namespace FarPoint.Win.Spread
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Collections;
    using FarPoint.Win.Spread.Model;

    public partial class SheetView : Component, ISerializeSupport, ISerializeSupport3, ISerializeDrawing, ISerializePresentation2, IRangeGroupSupport, ISerializeStyles2
    {
        internal void RegroupAffectedRows(IGroupSupport groupSupport, int firstColumn, int lastColumn, int anchor, int startRow, int endRow)
        {
            if (groupSupport != null)
            {
                SortInfo[] info = groupSupport.SortInfo;
                // find out if groups are affected

                bool affected = false;
                if (info != null)
                {
                    for (int i = 0; i < info.Length; i++)
                    {
                        // Sort info holds model column indexes; they are mapped to view columns so
                        // they can be compared with the view-based firstColumn..lastColumn range
                        // (inclusive).
                        int viewColumn = GetViewColumnFromModelColumn(info[i].Index);
                        if (viewColumn >= firstColumn && viewColumn <= lastColumn)
                        {
                            affected = true;
                            break;
                        }
                    }
                }

                // regroup if affected
                if (affected)
                {
                    int groupRowCount = 0;
                    if (anchor != -1)
                    {
                        // If the data model has no group or footer information, no rows are
                        // counted, and any non-empty range regroups.
                        IGroupFooterSupport footerSupport = this.dataModel as IGroupFooterSupport;
                        for (int row = startRow; row < endRow; row++)
                        {
                            if (footerSupport != null)
                            {
                                // Row indexes here are view rows and are mapped to model rows
                                // before the footer and group queries.
                                int modelRow = GetModelRowFromViewRow(row);
                                if (footerSupport.IsGroupFooter(modelRow) || footerSupport.IsGroup(modelRow))
                                {
                                    groupRowCount++;
                                }
                            }
                        }
                    }
                    // Regrouping is skipped only when every row in [startRow, endRow) is a group
                    // header or group footer row; with anchor == -1 the count stays 0, so any
                    // non-empty row range with an affected sort column regroups. An empty range
                    // (endRow <= startRow) never regroups.
                    if (groupRowCount < endRow - startRow) groupSupport.Group(groupSupport.SortInfo, groupSupport.GroupComparer);
                }
            }
        }

        /// <summary>
        /// Returns true at the first span that would be split by moving or inserting the source
        /// block at the destination. Null spanModels, which callers pass when neither row nor
        /// column is -1, gives false.
        /// </summary>
        private bool HasSpanConflict(ISheetSpanModel[] spanModels, CellRange[] sourceRanges, CellRange[] destRanges, int sourceRow, int sourceColumn, bool checkDirection, bool checkContained)
        {
            if (spanModels != null)
            {
                for (int i = 0; i < spanModels.Length; i++)
                {
                    ISheetSpanModel model = spanModels[i];
                    // The -1 arguments walk every span in the model, not just those near the
                    // ranges.
                    IEnumerator enumerator = model.GetEnumerator(-1, -1, -1, -1);
                    // sourceRanges and destRanges must be parallel to spanModels; index i pairs
                    // each span model with the ranges measured in its own row and column counts.
                    CellRange source = sourceRanges[i];
                    CellRange dest = destRanges[i];
                    while (enumerator.MoveNext())
                    {
                        CellRange span = (CellRange)enumerator.Current;
                        // Check to see if the span resides completely inside or partially
                        // outside of the source range
                        if (source.Contains(span))
                        {
                            // A span wholly inside the source moves with it, so it only conflicts
                            // when checkContained is set and the span would be split by the
                            // destination edge.
                            if (checkContained && !dest.Contains(span) && dest.Intersects(span))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // Check to see if a span intersects the source range
                            if (source.Intersects(span))
                            {
                                // A span only partly inside the source would be cut by the
                                // operation, so it always conflicts.
                                return true;
                            }
                            // Check to see if a span intersects the destination range
                            if (!dest.Contains(span) && dest.Intersects(span))
                            {
                                // With direction checking on, a whole-column insert (sourceRow ==
                                // -1) conflicts only when the destination column lies right of the
                                // span's start column, and a whole-row insert only when the
                                // destination row lies below the span's start row; a span starting
                                // at or after the insert point is not counted.
                                if (!checkDirection || (sourceRow != -1 || dest.Column > span.Column) && (sourceColumn != -1 || dest.Row > span.Row))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        internal bool HasInsertSpanConflict(int sourceRow, int sourceColumn, int destRow, int destColumn, int rowCount, int columnCount)
        {
            ISheetSpanModel[] spanModels = null;
            CellRange[] sourceRanges = null;
            CellRange[] destRanges = null;
            // Whole-column operation: the column header, column footer and data areas each hold
            // spans across all their own rows.
            if (sourceRow == -1)
            {
                if (sourceColumn < destColumn)
                {
                    // When the source lies before the destination, the destination index is
                    // shifted by one. For example, sourceColumn 2 and destColumn 5 check spans
                    // against column 6.
                    destColumn++;
                }
                spanModels = new ISheetSpanModel[] { columnHeaderSpanModel, columnFooterSpanModel, spanModel };
                sourceRanges = new CellRange[] { new CellRange(0, sourceColumn, columnHeaderDataModel.RowCount, columnCount), new CellRange(0, sourceColumn, ColumnFooterDataModel2.RowCount, columnCount), new CellRange(0, sourceColumn, dataModel.RowCount, columnCount) };
                destRanges = new CellRange[] { new CellRange(0, destColumn, columnHeaderDataModel.RowCount, columnCount), new CellRange(0, destColumn, ColumnFooterDataModel2.RowCount, columnCount), new CellRange(0, destColumn, dataModel.RowCount, columnCount) };
            }
            else if (sourceColumn == -1)
            {
                if (sourceRow < destRow)
                {
                    // Same shift as the column case: sourceRow 1 and destRow 4 check spans against
                    // row 5.
                    destRow++;
                }
                spanModels = new ISheetSpanModel[] { rowHeaderSpanModel, spanModel };
                sourceRanges = new CellRange[] { new CellRange(sourceRow, 0, rowCount, rowHeaderDataModel.ColumnCount), new CellRange(sourceRow, 0, rowCount, dataModel.ColumnCount) };
                destRanges = new CellRange[] { new CellRange(destRow, 0, rowCount, rowHeaderDataModel.ColumnCount), new CellRange(destRow, 0, rowCount, dataModel.ColumnCount) };
            }
            // When neither sourceRow nor sourceColumn is -1 the arrays stay null and no conflict
            // is reported.
            return HasSpanConflict(spanModels, sourceRanges, destRanges, sourceRow, sourceColumn, true, false);
        }
        internal bool HasSpansCrossingRange(int row, int column, int rowCount, int columnCount)
        {
            ISheetSpanModel[] spanModels = null;
            CellRange[] ranges = null;
            // Row -1 means whole columns and column -1 means whole rows; if neither is -1 nothing
            // is checked and false is returned.
            if (row == -1)
            {
                spanModels = new ISheetSpanModel[] { columnHeaderSpanModel, columnFooterSpanModel, spanModel };
                ranges = new CellRange[] { new CellRange(0, column, columnHeaderDataModel.RowCount, columnCount), new CellRange(0, column, ColumnFooterDataModel2.RowCount, columnCount), new CellRange(0, column, dataModel.RowCount, columnCount) };
            }
            else if (column == -1)
            {
                spanModels = new ISheetSpanModel[] { rowHeaderSpanModel, spanModel };
                ranges = new CellRange[] { new CellRange(row, 0, rowCount, rowHeaderDataModel.ColumnCount), new CellRange(row, 0, rowCount, dataModel.ColumnCount) };
            }
            if (spanModels != null)
            {
                for (int i = 0; i < spanModels.Length; i++)
                {
                    ISheetSpanModel model = spanModels[i];
                    IEnumerator enumerator = model.GetEnumerator(-1, -1, -1, -1);
                    CellRange range = ranges[i];
                    while (enumerator.MoveNext())
                    {
                        CellRange span = (CellRange)enumerator.Current;
                        // A span is flagged only when it straddles the range edge; spans fully
                        // inside or fully outside are ignored.
                        if (!range.Contains(span) && range.Intersects(span))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        internal bool HasMoveSpanConflict(int sourceRow, int sourceColumn, int destRow, int destColumn, int rowCount, int columnCount, bool checkContained)
        {
            ISheetSpanModel[] spanModels = null;
            CellRange[] sourceRanges = null;
            CellRange[] destRanges = null;
            if (sourceRow == -1)
            {
                spanModels = new ISheetSpanModel[] { columnHeaderSpanModel, columnFooterSpanModel, spanModel };
                sourceRanges = new CellRange[] { new CellRange(0, sourceColumn, columnHeaderDataModel.RowCount, columnCount), new CellRange(0, sourceColumn, ColumnFooterDataModel2.RowCount, columnCount), new CellRange(0, sourceColumn, dataModel.RowCount, columnCount) };
                destRanges = new CellRange[] { new CellRange(0, destColumn, columnHeaderDataModel.RowCount, columnCount), new CellRange(0, destColumn, ColumnFooterDataModel2.RowCount, columnCount), new CellRange(0, destColumn, dataModel.RowCount, columnCount) };
            }
            else if (sourceColumn == -1)
            {
                spanModels = new ISheetSpanModel[] { rowHeaderSpanModel, spanModel };
                sourceRanges = new CellRange[] { new CellRange(sourceRow, 0, rowCount, rowHeaderDataModel.ColumnCount), new CellRange(sourceRow, 0, rowCount, dataModel.ColumnCount) };
                destRanges = new CellRange[] { new CellRange(destRow, 0, rowCount, rowHeaderDataModel.ColumnCount), new CellRange(destRow, 0, rowCount, dataModel.ColumnCount) };
            }
            else
            {
                // A plain cell block only involves the data area's spans.
                spanModels = new ISheetSpanModel[] { spanModel };
                sourceRanges = new CellRange[] { new CellRange(sourceRow, sourceColumn, rowCount, columnCount) };
                destRanges = new CellRange[] { new CellRange(destRow, destColumn, rowCount, columnCount) };
            }
            // Unlike inserting, moving does not adjust the destination index and uses no direction
            // check.
            return HasSpanConflict(spanModels, sourceRanges, destRanges, sourceRow, sourceColumn, false, checkContained);
        }

#region CopyRange
        /// <summary>
        /// Copies the cells starting with the specified source row and column for the specified number of rows and columns to a new location starting with the specified destination row and column.
        /// </summary>
        /// <param name="fromRow">An Integer on which to zero (0) reference the source row position in the current SheetView.</param>
        /// <param name="fromColumn">An Integer on which to zero (0) reference the source column position in the current SheetView.</param>
        /// <param name="toRow">An Integer on which to zero (0) reference the destination row position in the current SheetView.</param>
        /// <param name="toColumn">An Integer on which to zero (0) reference the destination column position in the current SheetView.</param>
        /// <param name="rowCount">An Integer.  Specifies the number of rows to copy.</param>
        /// <param name="columnCount">An Integer.  Specifies the number of columns to copy.</param>
        /// <param name="dataOnly">A Boolean.  True to copy only the cell data and do not copy the cell formatting (the destination cells keep their original formatting); false to copy the cell data and cell formatting.</param>
        public void CopyRange(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly)
        {
            CopyRangeCore(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, dataOnly, false);
        }
        internal void CopyRangeCore(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool dataOnly, bool option)
        {
            // Data-only copies pass the Shift flag while full copies pass AllModifiers; CopyRangeWithSnapshots
            // reads these flags to decide whether formatting is copied.
            global::ModifierFlags m = (dataOnly) ? global::ModifierFlags.Shift : global::ModifierFlags.AllModifiers;
            CopyRangeWithFlags(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, m, option, false);
        }
        internal void CopyRangeWithFlags(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, global::ModifierFlags flags, bool option, bool finalOption = false)
        {
            System.Collections.Generic.Dictionary<string, global::FormulaSnapshot> formulas = null;
            System.Collections.Generic.Dictionary<string, ITableRange> sourceTables = null;
            System.Collections.Generic.Dictionary<string, ITableRange> destTables = null;
            // The formula snapshots and table maps returned by CopyRangeWithSnapshots are not used by this
            // overload.
            CopyRangeWithSnapshots(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount, flags, option, false, out formulas, out sourceTables, out destTables, finalOption);
        }
        #endregion
    }
}
