using System;
using System.Web;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Web.UI;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using FarPoint.Excel;
using FarPoint.CalcEngine;
using System.Data;

namespace FarPoint.Web.Spread
{
    public partial class SheetView : ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation
    {
        #region Sorting

        /// <summary> 
        /// Sorts rows or columns.
        /// </summary>
        /// <param name="row">The row of the top edge of the sort range.</param>
        /// <param name="column">The column of the left edge of the sort range.</param> 
        /// <param name="rowCount">The number of rows in the sort range. If there is no span in the range, the value must be &gt;= 0, otherwise, it must be &gt; 0.</param>
        /// <param name="columnCount">Gets the number of columns in the rangel. If there is no span in the range, the value must be &gt;= 0, otherwise, it must be &gt; 0.</param>
        /// <param name="byRows">true to Sort by rows, false to sort by columns.</param>
        /// <param name="sortInfo">The key information for sorting</param>
        /// <returns><c>true</c> if something is sorted; otherwise, <c>false</c>.</returns>
        /// <remarks>If the the range contains cells that have RowSpan or ColumnSpan has a value that is not 1 false is return.</remarks>
        public bool Sort(int row, int column, int rowCount, int columnCount, 
            bool byRows, SortInfo[] sortInfo)
        {
            // Unlike SortRows and SortColumns, an out-of-range count is rejected here rather than
            // clamped. A null sortInfo also returns false. Because row must be below RowCount, a
            // sheet with no rows always returns false.
            int rowClount1 = dataModel.RowCount;
            int columnCount1 = dataModel.ColumnCount;
            if (row < 0 || row >= rowClount1 || column < 0 || column >= columnCount1 || 
                rowCount < 0 || row + rowCount > rowClount1 ||
                columnCount < 0 || column + columnCount > columnCount1 || sortInfo == null)
            {
                return false;
            }
            // Sorting across merged cells would break the spans, so any span inside the range
            // rejects the whole sort without changing anything.
            if (sortImp.RangeContainsSpans(row, column, rowCount, columnCount))
            {
                return false;
            }
            
            // QuickSort returns the new order as model indexes: entry k holds the model index of
            // the row or column that must end up at view position start + k. A null result means
            // nothing was sorted, and the method returns false.
            int[] array = sortImp.QuickSort(row, column, rowCount, columnCount, byRows, sortInfo);
            if (array != null)
            {
                // The block swap is used only when no view reordering is active (both index maps
                // are empty, so view and model indexes coincide) and both models support range
                // swaps. Otherwise each cell is swapped one at a time through the mapped model
                // indexes.
                if (this.rowIndexes.DataLength == 0 && columnIndexes.DataLength == 0 && 
                    dataModel is IRangeSupport && styleModel is IRangeSupport)
                {
                    if (byRows)
                    {
                        for (int i = row; i < row + rowCount; i++)
                        {
                            int index = GetSwapIndex(array, row, i, rowCount, true);
                            if (i != index)
                            {
                                ((IRangeSupport)dataModel).Swap(GetModelRowFromViewRow(i), column, GetModelRowFromViewRow(index), column, 1, columnCount);
                                ((IRangeSupport)styleModel).Swap(GetModelRowFromViewRow(i), column, GetModelRowFromViewRow(index), column, 1, columnCount);
                            }
                        }
                    }
                    else
                    {
                        for (int i = column; i < column + columnCount; i++)
                        {
                            int index = GetSwapIndex(array, column, i, columnCount, false);
                            if (i != index)
                            {
                                ((IRangeSupport)dataModel).Swap(row, GetModelColumnFromViewColumn(i), row, GetModelColumnFromViewColumn(index), rowCount, 1);
                                ((IRangeSupport)styleModel).Swap(row, GetModelColumnFromViewColumn(i), row, GetModelColumnFromViewColumn(index), rowCount, 1);
                            }
                        }
                    }
                }
                else
                {
                    // Change notifications are detached while many single-cell Set calls run, so
                    // OnDataModelChanged does not fire once per cell. They are reattached after
                    // the swap.
                    dataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
                    if (byRows)
                    {
                        for (int i = row; i < row + rowCount; i++)
                        {
                            object obj;
                            int index = GetSwapIndex(array, row, i, rowCount, true);
                            if (i != index)
                            {
                                int modelRowIndex = GetModelRowFromViewRow(i);
                                int modelRowIndex2 = GetModelRowFromViewRow(index);
                                // Only the columns inside the range move with the row. Cells of
                                // the same row outside the range stay where they are.
                                for (int j = column; j < column + columnCount; j++)
                                {
                                    int modelColumnIndex = GetModelColumnFromViewColumn(j);
                                    // Value, note, tag, expression and direct style are each
                                    // swapped the same way, using a temporary. Together these make
                                    // up the cell's full content for this sort.
                                    obj = dataModel.GetValue(modelRowIndex, modelColumnIndex);
                                    dataModel.SetValue(modelRowIndex, modelColumnIndex, dataModel.GetValue(modelRowIndex2, modelColumnIndex));
                                    dataModel.SetValue(modelRowIndex2, modelColumnIndex, obj);

                                    obj = dataModel.GetNote(modelRowIndex, modelColumnIndex);
                                    dataModel.SetNote(modelRowIndex, modelColumnIndex, dataModel.GetNote(modelRowIndex2, modelColumnIndex));
                                    dataModel.SetNote(modelRowIndex2, modelColumnIndex, (string)obj);

                                    obj = dataModel.GetTag(modelRowIndex, modelColumnIndex);
                                    dataModel.SetTag(modelRowIndex, modelColumnIndex, dataModel.GetTag(modelRowIndex2, modelColumnIndex));
                                    dataModel.SetTag(modelRowIndex2, modelColumnIndex, obj);

                                    if (dataModel is IExpressionSupport)
                                    {
                                        IExpressionSupport temp = (IExpressionSupport)dataModel;
                                        obj = temp.GetExpression(modelRowIndex, modelColumnIndex);
                                        temp.SetExpression(modelRowIndex, modelColumnIndex, temp.GetExpression(modelRowIndex2, modelColumnIndex));
                                        temp.SetExpression(modelRowIndex2, modelColumnIndex, (Expression)obj);
                                    }

                                    // Only the style set directly on the cell is swapped, not
                                    // inherited styles. Row and column styles therefore stay with
                                    // their positions.
                                    obj = styleModel.GetDirectInfo(modelRowIndex, modelColumnIndex, null);
                                    styleModel.SetDirectInfo(modelRowIndex, modelColumnIndex, styleModel.GetDirectInfo(modelRowIndex2, modelColumnIndex, null));
                                    styleModel.SetDirectInfo(modelRowIndex2, modelColumnIndex, (StyleInfo)obj);
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = column; i < column + columnCount; i++)
                        {
                            object obj;
                            int index = GetSwapIndex(array, column, i, columnCount, false);
                            if (i != index)
                            {
                                int modelColumnIndex = GetModelColumnFromViewColumn(i);
                                int modelColumnIndex2 = GetModelColumnFromViewColumn(index);
                                // Mirrors the row case: only the rows inside the range move with
                                // the column.
                                for (int j = row; j < row + rowCount; j++)
                                {
                                    int modelRowIndex = GetModelRowFromViewRow(j);
                                    obj = dataModel.GetValue(modelRowIndex, modelColumnIndex);
                                    dataModel.SetValue(modelRowIndex, modelColumnIndex, dataModel.GetValue(modelRowIndex, modelColumnIndex2));
                                    dataModel.SetValue(modelRowIndex, modelColumnIndex2, obj);

                                    obj = dataModel.GetNote(modelRowIndex, modelColumnIndex);
                                    dataModel.SetNote(modelRowIndex, modelColumnIndex, dataModel.GetNote(modelRowIndex, modelColumnIndex2));
                                    dataModel.SetNote(modelRowIndex, modelColumnIndex2, (string)obj);

                                    obj = dataModel.GetTag(modelRowIndex, modelColumnIndex);
                                    dataModel.SetTag(modelRowIndex, modelColumnIndex, dataModel.GetTag(modelRowIndex, modelColumnIndex2));
                                    dataModel.SetTag(modelRowIndex, modelColumnIndex2, obj);

                                    if (dataModel is IExpressionSupport)
                                    {
                                        IExpressionSupport temp = (IExpressionSupport)dataModel;
                                        obj = temp.GetExpression(modelRowIndex, modelColumnIndex);
                                        temp.SetExpression(modelRowIndex, modelColumnIndex, temp.GetExpression(modelRowIndex, modelColumnIndex2));
                                        temp.SetExpression(modelRowIndex, modelColumnIndex2, (Expression)obj);
                                    }                               

                                    obj = styleModel.GetDirectInfo(modelRowIndex, modelColumnIndex, null);
                                    styleModel.SetDirectInfo(modelRowIndex, modelColumnIndex, styleModel.GetDirectInfo(modelRowIndex, modelColumnIndex2, null));
                                    styleModel.SetDirectInfo(modelRowIndex, modelColumnIndex2, (StyleInfo)obj);
                                }
                            }
                        }
                    }
                }
                // The handler is removed before it is added so that it is attached exactly once on
                // either path. The block-swap path never removed it, and adding it without
                // removing first would subscribe it twice.
                dataModel.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
                dataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the permutation from QuickSort in place, using one swap per position. By the
        /// time position index is reached, every position before it has already received its final
        /// content. The item this position needs may have been moved away by an earlier swap. The
        /// loop follows where each item went until it reaches a position at or after index, which
        /// is where that item now sits. Example with array = {2, 0, 1}, start 0 and identity view
        /// mapping, contents a b c: at i = 0, num = 2, so swap 0 and 2 to get c b a. At i = 1, num
        /// = 0, which is below 1, so follow array[0] = 2 and swap 1 and 2 to get c a b, the
        /// requested order. At i = 2, num = 1, then array[1] = 0, then array[0] = 2, so no swap.
        /// </summary>
        private int GetSwapIndex(int[] array, int start, int index, int count, bool row)
        {
            if (row)
            {
                int num = GetViewRowFromModelRow(array[index - start]);
                // This terminates because array is a permutation of the range: following the cycle
                // always comes back to a position at or after index. If array is not a
                // permutation, or if the view/model mapping does not agree with it, the loop may
                // never end.
                while (num < index)
                {                    
                    num = GetViewRowFromModelRow(array[num - start]);
                }
                return num;
            }
            else
            {
                int num = GetViewColumnFromModelColumn(array[index - start]);
                while (num < index)
                {
                    num = GetViewColumnFromModelColumn(array[num - start]);
                }
                return num;
            }
        }

        /// <summary>
        /// Resets the column indexes.
        /// </summary>
        public void ResetViewColumnIndexes()
        {
            if (columnIndexes != null)
            {
                columnIndexes.Clear();
            }
        }

        /// <summary>
        /// Resets the row indexes.
        /// </summary>
        public void ResetViewRowIndexes()
        {
            if (rowIndexes != null)
            {
                rowIndexes.Clear();
            }
            // Restoring model row order also forgets the sorted column, so the next SortColumn
            // starts a fresh toggle.
            sortedColumn = -1;
            // Filter state is cached by view row, so it must be rebuilt once the row order
            // changes.
            if (rowFilter != null)
            {
                rowFilter.ResetCachedIntersectedFilteredInRowIndexes();
                InvalidateRowFilter(true, true);
            }
        }
        #endregion

        /// <summary>
        /// Sorts the column of the SheetView
        /// </summary>
        /// <param name="column">Column index of the column to be sorted</param>
        internal void SortColumn(int column)
        {
            if (!AllowSort)
            {
                return;
            }
            SortIndicator si = GetColumnSortIndicator(column);
            // sortedColumn holds a model index, so it is converted before it is compared with the
            // view column clicked. Clicking the same column again flips the indicator.
            if (GetViewColumnFromModelColumn(sortedColumn) == column)
            {
                if (si == SortIndicator.Descending)
                {
                    si = SortIndicator.Ascending;
                }
                else if (si == SortIndicator.Ascending)
                {
                    si = SortIndicator.Descending;
                }
            }

            // A column that is sorted again but shows no indicator alternates on sortedAscending
            // instead. For a new column with no indicator, this gives false, so the sort is
            // descending.
            bool ascending = si == SortIndicator.Ascending || 
                (GetViewColumnFromModelColumn(sortedColumn) == column && sortedAscending != true);

            // The indicator is shown only if the column already had one. SortRows clears the
            // indicator when sorting fails or when showIndicator is false.
            bool result = SortRows(column, ascending, si != SortIndicator.None);

            if (result)
            {
                // The direction is remembered only after a successful sort, so a rejected sort
                // does not affect the next toggle.
                sortedAscending = ascending;
            }
            // Sorting reorders view rows, so cached filter results that refer to view rows are
            // discarded and rebuilt.
            if (rowFilter != null)
            {
                rowFilter.ResetCachedIntersectedFilteredInRowIndexes();
                InvalidateRowFilter(true, true);
            }
        }
        
        /// <summary>
        /// Sorts the rows in a sheetview on a particular column.
        /// </summary>
        /// <param name="keyColumn"> The column to sort the rows.</param>
        /// <param name="ascending">Whether sorting is ascending or descending</param>
        /// <returns> true, if sorting is Successful, else false.</returns>
        public bool SortRows(int keyColumn, bool ascending, bool showIndicator)
        {
            return SortRows(keyColumn, ascending, showIndicator, null);
        }


        /// <summary>
        /// Sort rows by the specified key column
        /// </summary>
        /// <param name="keyColumn">Key column for sorting</param>
        /// <param name="ascending">if true, sort ascending; else, sort descending</param>
        /// <param name="showIndicator">if true, show the sort direction in the key column header</param>
        /// <param name="comparer">an IComparer to use to sort the key column</param>
        /// <returns>if row sorting is successful returns true</returns>
        public bool SortRows(int keyColumn, bool ascending, bool showIndicator, IComparer comparer)
        {
            SortInfo[] sortInfo = new SortInfo[] {new SortInfo(keyColumn, ascending, comparer)};

            // Always sorts every row. RowCount is passed as the count, and SortRows clamps it.
            bool result = this.SortRows(0, RowCount, sortInfo);

            if (result && showIndicator != false)
            {
                bool asc = sortInfo[0].Ascending;
                if (asc)
                {
                    this.SetColumnSortIndicator(sortInfo[0].Index, SortIndicator.Ascending);
                }
                else
                {
                    this.SetColumnSortIndicator(sortInfo[0].Index, SortIndicator.Descending);
                }
            }
            else
            {
                // Reached when the sort failed or no indicator was wanted. In both cases any
                // indicator left on the key column is cleared.
                this.SetColumnSortIndicator(sortInfo[0].Index, SortIndicator.None);
            }
            if (result)
            {
                // Stored as a model column so the remembered sort column still identifies the same
                // data after columns are reordered.
                this.sortedColumn = GetModelColumnFromViewColumn(keyColumn);
            }
            return result;
        }

        /// <summary>
        /// Sorts a range of rows.
        /// </summary>
        /// <param name="row">The index of the first row in the sort range.</param>
        /// <param name="rowCount">The number of rows to sort.</param>
        /// <param name="sortInfo">Sort options.</param>
        /// <returns>if row sorting is successful returns true</returns>
        public bool SortRows(int row, int rowCount, SortInfo[] sortInfo)
        {
            int rowCount1 = dataModel.RowCount;
            int columnCount = dataModel.ColumnCount;
            // Must be checked before the count is clamped. A start outside the sheet, or an empty
            // sheet, returns false.
            if (row < 0 || row >= rowCount1 || rowCount < 0 || sortInfo == null)
            {
                return false;
            }
            // An overlong count is trimmed to the rows that remain instead of failing. Example:
            // with 10 rows, row 7 and count 5 sort rows 7 to 9.
            if(row + rowCount > rowCount1)
            {
                rowCount = rowCount1 - row;
            }
            // All columns are checked for spans, because whole rows are reordered.
            if (sortImp.RangeContainsSpans(row, 0, rowCount, columnCount))
            {
                return false;
            }
            int[] array = sortImp.QuickSort(row, 0, rowCount, columnCount, true, sortInfo);
            if (array != null)
            {
                // This sort moves no data. It only rewrites the view-to-model row map, so model
                // row order is kept and ResetViewRowIndexes restores it.
                for (int i = row; i < row + rowCount; i++)
                {
                    rowIndexes[i] = array[i - row];
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// Sorts the columns using the specified row for the sort keys.
        /// </summary>
        /// <param name="keyRow">the row to sort</param>
        /// <param name="ascending">if true, sort ascending, else, sort descending</param>
        /// <returns>if column sorting is successful returns true</returns>
        public bool SortColumns(int keyRow, bool ascending)
        {
            return SortColumns(keyRow, ascending, null);
        }

        /// <summary>
        /// Sorts the columns using the specified key row.
        /// </summary>
        /// <param name="keyRow">The row to sort.</param>
        /// <param name="ascending">if true, sort ascending, else, sort descending</param>
        /// <param name="comparer">and IComparer to use to sort the key row</param>
        /// <returns>if column sorting is successful returns true</returns>
        public bool SortColumns(int keyRow, bool ascending, IComparer comparer)
        {
            SortInfo[] sortInfo = new SortInfo[] { new SortInfo(keyRow, ascending, comparer) };
            // Always sorts every column, using the single key row.
            return SortColumns(0, ColumnCount, sortInfo);
        }


        /// <summary>
        /// Sorts a range of columns.
        /// </summary>
        /// <param name="column">The index of the first column in the sort range.</param>
        /// <param name="columnCount">The number of columns to sort.</param>
        /// <param name="sortInfo">The sort options.</param>
        /// <returns>if column sorting is successful returns true</returns>
        public bool SortColumns(int column, int columnCount, SortInfo[] sortInfo)
        {
            int rowCount = dataModel.RowCount;
            int columnCount1 = dataModel.ColumnCount;
            if (column < 0 || column >= columnCount1 || columnCount < 0 || sortInfo == null)
            {
                return false;
            }
            // An overlong count is trimmed to the columns that remain, as in SortRows.
            if (column + columnCount > columnCount1)
            {
                columnCount = columnCount1 - column;
            }
            // All rows are checked for spans, because whole columns are reordered.
            if (sortImp.RangeContainsSpans(0, column, rowCount, columnCount))
            {
                return false;
            }
            int[] array = sortImp.QuickSort(0, column, rowCount, columnCount, false, sortInfo);
            if (array != null)
            {
                // As with rows, only the view-to-model column map is changed, and
                // ResetViewColumnIndexes restores it.
                for (int i = column; i < column + columnCount; i++)
                {
                    columnIndexes[i] = array[i - column];
                }
                return true;
            }
            return false;
        }

        #region NestedViews

        /// <summary>
        /// Gets which column the spreadsheet was sorted on.
        /// </summary>
        [Description("Gets the index of the column last sorted."),
        Browsable(false),
        DefaultValue(-1)]
        public int SortedColumn
        {
            get { return sortedColumn; }
        }

        /// <summary>
        /// Gets the cells in the data area of the sheet.
        /// </summary>
        /// <value>The cells in the data area of the sheet.</value>
        [Category("Appearance"),
        Editor(typeof(ColumnsEditor), typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("Gets the cells in the data area of the sheet.")]
        public Cells Cells
        {
            get
            {
                // Created on first access and then reused, so repeated calls return the same
                // instance.
                if (cells == null)
                {
                    cells = new Cells(this, false, false, false, false);
                }
                return cells;
            }
        }

        /// <summary>
        /// Gets the columns in the data area of the sheet.
        /// </summary>
        /// <value>The columns in the data area of the sheet.</value>
        [Category("Appearance"),
        Editor(typeof(ColumnsEditor), typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("Gets the columns in the data area of the sheet.")]
        public Columns Columns
        {
            get
            {
                if (columns == null)
                {
                    columns = new Columns(this, false, false, false, false);
                }
                return columns;
            }
        }

        /// <summary>
        /// Gets the rows in the data area of the sheet.
        /// </summary>
        /// <value>The rows in the data area of the sheet.</value>
        [Category("Appearance"),
        Editor(typeof(ColumnsEditor), typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("Gets the rows in the data area of the sheet.")]
        public Rows Rows
        {
            get
            {
                if (rows == null)
                {
                    rows = new Rows(this, false, false, false, false);
                }
                return rows;
            }
        }

        /// <summary>
        /// Gets the alternating rows in the specified portion of the sheet.
        /// </summary>
        /// <value>The alternating rows in the specified portion of the sheet.</value>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("Gets the alternating rows in the specified portion of the sheet.")] 
        public AlternatingRows AlternatingRows
        {
            get
            {
                if (alternating == null)
                {
                    alternating = new AlternatingRows(this, false, false, false, false);
                }
                return alternating;
            }
        }

        /// <summary>
        /// Gets the column headers.
        /// </summary>
        /// <value>The column headers.</value>
        [Category("Appearance"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.InnerProperty),     
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("SheetView.ColumnHeader")]
        public ColumnHeader ColumnHeader
        {
            get
            {
                // Created on first access and bound to this sheet.
                if (columnHeader == null)
                {
                    columnHeader = new ColumnHeader(this);
                }
                return columnHeader;
            }
        }

        /// <summary>
        /// Gets the column footers.
        /// </summary>
        /// <value>The column footers.</value>
        [Category("Appearance"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.InnerProperty),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("SheetView.ColumnFooter")]
        public ColumnFooter ColumnFooter
        {
            get
            {
                if (columnFooter == null)
                {
                    columnFooter = new ColumnFooter(this);
                }
                return columnFooter;
            }
        }

        /// <summary>
        /// Gets or sets the text returned by automatic text in the row headers.
        /// </summary>     
        /// <value>The automatic text in the row headers.</value>  
        [Browsable(false),  
        Category("Appearance"),
        DefaultValue(HeaderAutoText.Numbers),
        Description("Gets or sets whether row headers display letters or numbers or is blank.")]
        public HeaderAutoText RowHeaderAutoText
        {
            get
            {
                return this.rowHeaderAutoText;
            }
            set
            {
                if (this.rowHeaderAutoText != value)
                {
                    this.rowHeaderAutoText = value;
                }
            }
        }               

        /// <summary>
        /// Gets or sets which row header column displays the automatic text.
        /// </summary>                     
        [Browsable(false),
        Category("Appearance"),
        DefaultValue(-1),
        Description("Gets or sets which row header column displays the automatic text when there are multiple row header columns.")]
        public int RowHeaderAutoTextIndex
        {
            get
            {
                // The stored index may be larger than the current number of header columns. It is
                // clamped to the last column on read. With no header columns, this returns -1.
                return Math.Min(rowHeaderAutoTextIndex, rowHeaderDataModel.ColumnCount - 1);
            }
            set
            {
                // -1 is allowed. Any value below -1 is ignored without raising an error.
                if (value >= -1)
                {
                    rowHeaderAutoTextIndex = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text returned by automatic text in the column headers.
        /// </summary>                     
        [Browsable(false),
        Category("Appearance"),
        DefaultValue(HeaderAutoText.Letters),
        Description("Gets or sets whether column headers display letters or numbers or is blank.")]
        public HeaderAutoText ColumnHeaderAutoText
        {
            get
            {
                return columnHeaderAutoText;
            }
            set
            {
                if (columnHeaderAutoText != value)
                {
                    columnHeaderAutoText = value;
                }
            }
        }


        /// <summary>
        /// Gets or sets which column header row displays the automatic text.
        /// </summary>   
        [Browsable(false),
        Category("Appearance"),
        DefaultValue(-1),
        Description("Gets or sets which column header row displays the automatic text when there are multiple column header rows.")]
        public int ColumnHeaderAutoTextIndex
        {
            get
            {
                // Clamped to the last header row on read, as for RowHeaderAutoTextIndex.
                return Math.Min(columnHeaderAutoTextIndex, columnHeaderDataModel.RowCount - 1);
            }
            set
            {
                if (value >= -1)
                {
                    columnHeaderAutoTextIndex = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the row header width.
        /// </summary>
        /// <value>The row header width.</value>
        [Description("Gets or sets the row header column width."),
        DefaultValue(40),
        Browsable(false)]
        public int RowHeaderWidth
        {
            get
            {
                return this.rowHeaderWidth;
            }
            set
            {
                // Values outside 0 to sizeLimit are ignored without raising an error. Index -1
                // sets the default size for every header column of this axis.
                if (value >= 0 && value <= sizeLimit)
                {
                    this.rowHeaderWidth = value;
                    this.rowHeaderColumnAxisModel.SetSize(-1, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the column header height.
        /// </summary>
        /// <value>The column header height.</value>
        [Description("Gets or sets the column header height."),
        DefaultValue(22),
        Browsable(false)]
        public int ColumnHeaderHeight
        {
            get
            {
                return this.columnHeaderHeight;
            }
            set
            {
                // Out-of-range heights are ignored. Index -1 sets the default height for all
                // column header rows.
                if (value >= 0 && value <= sizeLimit)
                {
                    this.columnHeaderHeight = value;
                    this.columnHeaderRowAxisModel.SetSize(-1, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the column footer height.
        /// </summary>
        /// <value>The column footer height.</value>
        [Description("Gets or sets the column footer height."),
        DefaultValue(22),
        Browsable(false)]
        public int ColumnFooterHeight
        {
            get
            {
                return columnFooterHeight;
            }
            set
            {
                // Out-of-range heights are ignored. Index -1 sets the default height for all
                // footer rows.
                if (value >= 0 && value <= sizeLimit)
                {
                    this.columnFooterHeight = value;
                    this.columnFooterRowAxisModel.SetSize(-1, value);
                }                
            }
        }

        /// <summary>
        /// Gets or sets whether the row headers are visible.
        /// </summary>     
        [Description("Gets or sets whether the row headers are visible."),
        DefaultValue(true),
        Browsable(false)]
        public bool RowHeaderVisible
        {
            get
            {
                return rowHeaderVisible;
            }
            set
            {
                this.rowHeaderVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the column headers are visible.
        /// </summary>   
        [Description("Gets or sets whether the column headers are visible."),
        DefaultValue(true),
        Browsable(false)]
        public bool ColumnHeaderVisible
        {
            get
            {
                return columnHeaderVisible;
            }
            set
            {
                columnHeaderVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the column footers are visible.
        /// </summary>  
        [Description("Gets or sets whether the column footers are visible."),
        DefaultValue(false),
        Browsable(false)]
        public bool ColumnFooterVisible
        {
            get
            {
                return columnFooterVisible;
            }
            set
            {
                this.columnFooterVisible = value;
            }
        }                

        
        /// <summary>
        /// Gets the row header cells and appearance.
        /// </summary>
        /// <value>The row headers.</value>
        [Category("Appearance"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.InnerProperty),     
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("SheetView.RowHeader")]
        public RowHeader RowHeader
        {
            get
            {
                if (rowHeader == null)
                {
                    rowHeader = new RowHeader(this);
                }
                return rowHeader;
            }
        }

        /// <summary>
        /// Gets or sets the style information that will be applied to unstyled cells.
        /// </summary>
        /// <value>A style information that specifies how non-styled cells should appear</value>
        [Category("Appearance"),
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("SheetView.DefaultStyle")]
        public StyleInfo DefaultStyle
        {
            get 
            { 
                return dataAreaDefault;
            }
            set
            {
                // The handler is taken off the old style before it is replaced, so later changes
                // to the old style no longer reach this sheet.
                if (dataAreaDefault != null)
                {
                    dataAreaDefault.Changed -= new EventHandler(dataAreaDefault_Changed);
                }
                if (value != null)
                {
                    if (value is NamedStyle)
                    {
                        dataAreaDefault = (NamedStyle)value;
                    }
                    else
                    {
                        // A plain StyleInfo is wrapped in an unnamed NamedStyle that keeps its
                        // parent. A null value is replaced by a new default style, so the field is
                        // never null after a set.
                        dataAreaDefault = new NamedStyle(null, value.Parent, value);

                    }
                }
                else
                {
                    dataAreaDefault = new NamedStyle(null, "DataAreaDefault");

                }
                dataAreaDefault.Changed += new EventHandler(dataAreaDefault_Changed);
                // Cell (-1, -1) of the style model holds the sheet-wide default that unstyled
                // cells fall back to.
                styleModel.SetDirectInfo(-1, -1, dataAreaDefault);
            }
        }

        internal StyleInfo ColumnFooterDefault
        {
            get
            {
                return columnFooterDefault;
            }
            set
            {
                // Same pattern as DefaultStyle, applied to the column footer style model.
                if (columnFooterDefault != null)
                {
                    columnFooterDefault.Changed -= new EventHandler(columnFooterDefault_Changed);
                }
                if (value != null)
                {
                    if (value is NamedStyle)
                    {
                        columnFooterDefault = (NamedStyle)value;
                    }
                    else
                    {
                        columnFooterDefault = new NamedStyle(null, value.Parent, value);

                    }
                }
                else
                {
                    columnFooterDefault = new NamedStyle(null, "ColumnFooterDefault");

                }
                columnFooterDefault.Changed += new EventHandler(columnFooterDefault_Changed);
                columnFooterStyleModel.SetDirectInfo(-1, -1, columnFooterDefault);
            }
        }

        internal StyleInfo ColumnHeaderDefault
        {
            get
            {
                return columnHeaderDefault;
            }
            set
            {
                // Same pattern as DefaultStyle, applied to the column header style model.
                if (columnHeaderDefault != null)
                {
                    columnHeaderDefault.Changed -= new EventHandler(columnHeaderDefault_Changed);
                }
                if (value != null)
                {
                    if (value is NamedStyle)
                    {
                        columnHeaderDefault = (NamedStyle)value;
                    }
                    else
                    {
                        columnHeaderDefault = new NamedStyle(null, value.Parent, value);

                    }
                }
                else 
                { 
                    columnHeaderDefault = new NamedStyle(null, "ColumnHeaderDefault");

                }
                columnHeaderDefault.Changed += new EventHandler(columnHeaderDefault_Changed);
                columnHeaderStyleModel.SetDirectInfo(-1, -1, columnHeaderDefault);
            }
        }

        internal StyleInfo RowHeaderDefault
        {
            get
            {
                return rowHeaderDefault;
            }
            set
            {
                // Same pattern as DefaultStyle, applied to the row header style model.
                if (rowHeaderDefault != null)
                {
                    rowHeaderDefault.Changed -= new EventHandler(rowHeaderDefault_Changed);
                }
                if (value != null)
                {
                    if (value is NamedStyle)
                    {
                        rowHeaderDefault = (NamedStyle)value;
                    }
                    else
                    {
                        rowHeaderDefault = new NamedStyle(null, value.Parent, value);
                    }
                }
                else 
                {
                    rowHeaderDefault = new NamedStyle(null, "RowHeaderDefault");
                }
                rowHeaderDefault.Changed += new EventHandler(rowHeaderDefault_Changed);
                rowHeaderStyleModel.SetDirectInfo(-1, -1, rowHeaderDefault);
            }
        }

        /// <summary>
        /// Gets or sets the style information in the data area for unstyled cells.
        /// </summary>
        /// <value>The name of the data area default style.</value>
        [Category("Appearance"),
        NotifyParentProperty(true),
        TypeConverter(typeof(StyleNameConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("SheetView.DefaultStyleName")]
        public string DefaultStyleName
        {
            get
            {
                // Returns an empty string when the style model cannot store names.
                if (styleModel is INamedStyleSupport)
                {
                    return ((INamedStyleSupport)styleModel).GetDirectName(-1, -1);
                }
                return string.Empty;
            }
            set
            {
                if (styleModel is INamedStyleSupport)
                {
                    ((INamedStyleSupport)styleModel).SetDirectName(-1, -1, value);
                }
                // Called even when the name could not be stored, so the default style is rebuilt
                // either way.
                InitDefaultStyle();
            }
        }
                                
        /// <summary>
        /// Gets or sets the NamedStyle for the sheet corner.
        /// </summary>
        /// <value>A NamedStyle to be used at the sheet corner.</value>
        [Category("Appearance"),
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("SheetView.SheetCornerStyle")]
        public StyleInfo SheetCornerStyle 
        {
            get
            {
                return sheetCornerStyle;
            }
            set 
            {
                // This requires the current corner style to be non-null, because it is
                // dereferenced before the new value is checked.
                sheetCornerStyle.Changed -= new EventHandler(sheetCornerStyle_Changed);
                if (value != null)
                {
                    if (value is NamedStyle)
                    {
                        sheetCornerStyle = (NamedStyle)value;
                    }
                    else
                    {
                        sheetCornerStyle = new NamedStyle(null, value.Parent, value);

                    }
                }
                else
                {
                    sheetCornerStyle = new NamedStyle(null, "CornerDefault");

                }
                sheetCornerStyle.Changed += new EventHandler(sheetCornerStyle_Changed);
                sheetCornerStyleModel.SetDirectInfo(-1, -1, sheetCornerStyle);
            }
        }

        /// <summary>
        /// Gets or sets the name of the style information for the sheet corner.
        /// </summary>
        /// <value>The name of the style in teh containing CellType.StylesCollection.</value>
        [Category("Appearance"),
        NotifyParentProperty(true),
        TypeConverter(typeof(StyleNameConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint),
        FpDescription("SheetView.SheetCornerStyleName")]
        public string SheetCornerStyleName
        {
            get
            {                
                return sheetCornerStyle.Name;
            }
            set
            {
                NamedStyle namedStyle = null;
                // Looks the name up only when the name is non-empty and a style collection exists.
                if (value != null && value.Length > 0 && namedStyles != null)
                {
                    namedStyle = namedStyles.Find(value);
                }             
                if (namedStyle != null)
                {
                    this.SheetCornerStyle = namedStyle;
                }
                else if (value == null || value.Length == 0)
                {
                    this.SheetCornerStyle = null;
                }
                else
                {
                    // A name that is not found produces a new style with that name. This setter
                    // does not add it to namedStyles.
                    this.SheetCornerStyle = new NamedStyle(value);
                }
            }
        }

        #endregion NestedViews

    }
}
