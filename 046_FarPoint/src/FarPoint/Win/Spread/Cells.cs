/*
 * Hands out Cell objects for one area of a sheet view: data, row header, column header, corner or
 * column footer. The area is chosen by flags fixed at construction. The integer indexers and Get
 * check each index against that area's bounds, mixing the sheet's own row and column counts with
 * the header, footer or corner counts. The first check that fails throws IndexOutOfRangeException
 * with a localized message. Get(row, column) differs in one case: while the sheet is in design
 * mode and loading, it grows the area instead of throwing. The string indexer finds a cell by tag,
 * then by absolute custom name, then by parsed range text.
 */
using System;
using System.Text;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Sheet view element that consists of a collection of cells. Use the Item property to specify a single
    /// cell by using a set of row and column indexes.
    /// </summary>
    [DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.CellsCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0,Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class Cells
    {
        #region field

        /// <summary>
        /// Owning sheet; every bound check, every index mapping and every returned Cell refers to
        /// it.
        /// </summary>
        private SheetView _sheetView;
        /// <summary>
        /// Area flags, tested in the fixed order row header, column header, corner, footer by
        /// Parent and GetDataModel; the first set flag wins and none set means the data area.
        /// </summary>
        private bool _isHeaderRowCell;
        private bool _isHeaderColumnCell;
        private bool _isCornerCell;
        private bool _isFooterCell;

        #endregion

        #region ctor

        internal Cells(SheetView parent, bool rowHeader, bool columnHeader, bool cornerHeader, bool footer)
        {
            _sheetView = parent;
            _isHeaderRowCell = rowHeader;
            _isHeaderColumnCell = columnHeader;
            _isCornerCell = cornerHeader;
            _isFooterCell = footer;
        }

        #endregion

        #region Property

        [System.ComponentModel.Browsable(false)]
        public object Parent
        {
            get
            {
                // Returns the sheet's header, corner or footer object for the selected area, or
                // the sheet itself for data cells.
                if (_isHeaderRowCell)
                    return this._sheetView.RowHeader;
                if (_isHeaderColumnCell)
                    return this._sheetView.ColumnHeader;
                if (_isCornerCell)
                    return this._sheetView.SheetCorner;
                if (_isFooterCell)
                    return this._sheetView.ColumnFooter;
                return this._sheetView;
            }
        }

        #endregion

        #region Indexer

        /// <summary>
        /// Picks the model the tag search reads; if it returns null, the string indexer returns
        /// null without searching.
        /// </summary>
        private FarPoint.Win.Spread.Model.ISheetDataModel GetDataModel()
        {
            FarPoint.Win.Spread.Model.ISheetDataModel dataModel;
            if (_isHeaderRowCell)
                dataModel = this._sheetView.RowHeaderDataModel;
            else if (_isHeaderColumnCell)
                dataModel = this._sheetView.ColumnHeaderDataModel;
            else if (_isCornerCell)
                dataModel = this._sheetView.SheetCornerDataModel;
            else if (_isFooterCell)
                dataModel = this._sheetView.ColumnFooterDataModel;
            else
                dataModel = this._sheetView.DataModel;
            return dataModel;
        }

        /// <summary>
        /// Gets a tagged cell using the tag string.
        /// </summary>
        public Cell this[string tag]
        {
            get
            {
                // Lookup order is tag match, then absolute custom name, then range text; the first
                // hit is returned. A null tag or a null model skips all three.
                Model.ISheetDataModel dataModel = GetDataModel();
                if (dataModel != null && tag != null)
                {
                    int rowCount = dataModel.RowCount;
                    int colCount = dataModel.ColumnCount;

                    // Tag enumeration needs a DefaultSheetDataModel, either directly or as the
                    // BaseModel of an AggregationDataModel; any other model uses the full scan
                    // below.
                    Model.DefaultSheetDataModel model = null;
                    if (dataModel is Model.DefaultSheetDataModel)
                        model = (Model.DefaultSheetDataModel)dataModel;
                    else if (dataModel is Model.AggregationDataModel)
                    {
                        Model.AggregationDataModel aggmodel = (Model.AggregationDataModel)dataModel;
                        if (aggmodel.BaseModel is Model.DefaultSheetDataModel)
                            model = (Model.DefaultSheetDataModel)aggmodel.BaseModel;
                    }

                    if (model != null)
                    {
                        // Both enumerator calls are seeded with -1 and return -1 when done, so the
                        // loops visit only tagged cells, row by row and column by column within a
                        // row.
                        int rows = -1;
                        while ((rows = model.EnumTags.NextNonEmptyRow(rows)) != -1)
                        {
                            int c = -1;
                            while ((c = model.EnumTags.NextNonEmptyColumnInRow(rows, c)) != -1)
                            {
                                // The enumerator yields model positions, so they are turned into
                                // view positions for the cell. Footer, column header and corner rows are used
                                // as they are. Only row-header and data rows go through the
                                // sheet's row mapping.
                                int row = this._isFooterCell || this._isHeaderColumnCell || this._isCornerCell ? rows : this._sheetView.GetViewRowFromModelRow(rows);
                                // Columns follow the mirror rule: row-header and corner columns
                                // are used as they are, and all others go through the sheet's
                                // column mapping.
                                int col = this._isHeaderRowCell || this._isCornerCell ? c : this._sheetView.GetViewColumnFromModelColumn(c);

                                // GetTag is read at the model position, while the returned Cell
                                // receives the mapped view position.
                                if (tag.Equals(dataModel.GetTag(rows, c)))
                                    return new Cell(this._sheetView, row, col, this._isHeaderRowCell, this._isHeaderColumnCell, this._isCornerCell, this._isFooterCell);
                            }
                        }
                    }
                    else
                    {
                        // Full scan over positions up to the model's counts. Each one is mapped
                        // from view to model before GetTag, the reverse direction of the branch
                        // above. With nothing matching, this costs RowCount × ColumnCount GetTag
                        // calls.
                        for (int row = 0; row < dataModel.RowCount; row++)
                        {
                            for (int col = 0; col < dataModel.ColumnCount; col++)
                            {
                                int r = this._isFooterCell || this._isHeaderColumnCell ? row : this._sheetView.GetModelRowFromViewRow(row);
                                int c = this._isHeaderRowCell ? col : this._sheetView.GetModelColumnFromViewColumn(col);

                                if (tag.Equals(dataModel.GetTag(r, c)))
                                    return new Cell(this._sheetView, row, col, this._isHeaderRowCell, this._isHeaderColumnCell, this._isCornerCell, this._isFooterCell);
                            }
                        }
                    }

                    // Reached only when no tag matched. A custom name counts only when it is a
                    // ReferenceExpression with both row and column absolute; relative names are
                    // skipped.
                    if (dataModel is Model.ICustomNameSupport)
                    {
                        Model.ICustomNameSupport customNameSupport = (Model.ICustomNameSupport)dataModel;
                        CalcEngine.Expression customName = customNameSupport.GetCustomName(tag);
                        if (customName is CalcEngine.ReferenceExpression)
                        {
                            CalcEngine.ReferenceExpression rex = (CalcEngine.ReferenceExpression)customName;
                            if (rex.RowRelative == false && rex.ColumnRelative == false)
                            {
                                // The reference goes through the sheet's data mapping whatever the
                                // area, and the result spans RowCount by ColumnCount cells.
                                // Example: Row 2, Column 3, RowCount 2, ColumnCount 4 with
                                // identity mapping gives a block from (2,3) to (3,6).
                                int row = this._sheetView.GetViewRowFromModelRow(rex.Row);
                                int col = this._sheetView.GetViewColumnFromModelColumn(rex.Column);
                                rowCount = rex.RowCount;
                                colCount = rex.ColumnCount;
                                return new Cell(this._sheetView, row, col, row + rowCount - 1, col + colCount - 1, this._isHeaderRowCell, this._isHeaderColumnCell, this._isCornerCell, this._isFooterCell);
                            }
                        }
                    }

                    {
                        Model.CellRange cellrange;
                        // Range text is tried only for the data area. The parsed range must pass
                        // IsValidRange against the sheet, and its coordinates are used without
                        // view or model mapping. Example: Row 1, Column 0, RowCount 3, ColumnCount
                        // 2 yields a block from (1,0) to (3,1).
                        if (!this._isHeaderRowCell && !this._isHeaderColumnCell && !this._isCornerCell && !this._isFooterCell
                            && Model.CellRange.TryParse(tag, out cellrange) && cellrange.IsValidRange(this._sheetView))
                        {
                            return new Cell(this._sheetView, cellrange.Row, cellrange.Column, cellrange.Row + cellrange.RowCount - 1, cellrange.Column + cellrange.ColumnCount - 1
                                , false, false, false, false);
                        }
                    }
                }
                // Null covers a null model, a null tag, and text that matched no tag, name or
                // range.
                return null;
            }
        }

        /// <summary>
        /// Gets a Cell object using a set of row and column indexes.
        /// </summary>
        /// <param name="row">Row index</param>
        /// <param name="column">Column index</param>
        /// <returns>Cell object.</returns>
        public Cell this[int row, int column]
        {
            // Checks run in a fixed order, and the first failure throws with that check's bound in
            // the message. Because && binds tighter than ||, each check throws on a negative index
            // outright and otherwise tests the area bound only when its flags apply. Per area:
            // data cells use the sheet's RowCount and ColumnCount; the row header uses sheet rows
            // and RowHeader.ColumnCount; the column header uses ColumnHeader.RowCount and sheet
            // columns; the footer uses ColumnFooter.RowCount and sheet columns; the corner uses
            // the SheetCorner counts.
            get
            {
                // CHECK ROW RANGE
                if (row < 0 || (!this._isHeaderColumnCell && row >= this._sheetView.RowCount) &&
                    !this._isCornerCell && !this._isFooterCell)
                {
                    // The message receives the bad index and the last valid index. Example:
                    // RowCount 10 and row 12 format with "12" and "9"; an empty sheet reports -1
                    // as the last index.
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"),
                                                                    new object[] { row.ToString(), (this._sheetView.RowCount - 1).ToString() }));
                }
                // CHECK COLUMN RANGE
                if (column < 0 || (!this._isHeaderRowCell && column >= this._sheetView.ColumnCount) &&
                    !this._isCornerCell)
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"),
                                                                    new object[] { column.ToString(), (this._sheetView.ColumnCount - 1).ToString() }));
                }
                // CHECK ROW RANGE ON COLUMN-HEADER
                if (row < 0 || (this._isHeaderColumnCell && row >= this._sheetView.ColumnHeader.RowCount))
                {
                    // Example: a column-header lookup with ColumnHeader.RowCount 2 and row 2
                    // passes the first check, which is skipped for that area, and throws here.
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"),
                                                                    new object[] { row.ToString(), (this._sheetView.ColumnHeader.RowCount - 1).ToString() }));
                }
                // CHECK COLUMN RANGE ON ROW-HEADER
                if (column < 0 || (this._isHeaderRowCell && column >= this._sheetView.RowHeader.ColumnCount))
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"),
                                                                    new object[] { column.ToString(), (this._sheetView.RowHeader.ColumnCount - 1).ToString() }));
                }
                // CHECK ROW RANGE ON FOOTER
                if (row < 0 || (this._isFooterCell && row >= this._sheetView.ColumnFooter.RowCount))
                {
                    // A footer row is bounded only by ColumnFooter.RowCount; its column was
                    // already bounded by the sheet's ColumnCount in the second check.
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"),
                                                                    new object[] { row.ToString(), (this._sheetView.ColumnFooter.RowCount - 1).ToString() }));
                }
                // CHECK ROW RANGE ON CORNER
                if (row < 0 || (this._isCornerCell && row >= this._sheetView.SheetCorner.RowCount))
                {
                    // The corner skipped both sheet-level checks, so these last two are its only
                    // bounds.
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"),
                                                                    new object[] { row.ToString(), (this._sheetView.SheetCorner.RowCount - 1).ToString() }));
                }
                // CHECK COLUMN RANGE ON CORNER
                if (column < 0 || (this._isCornerCell && column >= this._sheetView.SheetCorner.ColumnCount))
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"),
                                                                    new object[] {column.ToString(), (this._sheetView.SheetCorner.ColumnCount - 1).ToString()}));
                }



                // Footer lookups get a CellFooter so the aggregation properties are reachable;
                // every other area gets a plain Cell. Each call creates a new object.
                if (_isFooterCell)
                    return new CellFooter(this._sheetView, row, column, this._isHeaderRowCell, this._isHeaderColumnCell, this._isCornerCell, this._isFooterCell);
                else
                    return new Cell(this._sheetView, row, column, this._isHeaderRowCell, this._isHeaderColumnCell, this._isCornerCell, this._isFooterCell);
            }
        }

        /// <summary>
        /// Gets a cell block object using a set of regions defined by row and column indexes.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <param name="row2">Row index.</param>
        /// <param name="column2">Column index.</param>
        /// <returns>Cell object.</returns>
        public Cell this[int row, int column, int row2, int column2]
        {
            // Applies the start-corner checks of the two-index indexer, plus row2 and column2
            // checks. These demand row2 >= row and column2 >= column and keep both ends inside the
            // same area bound; a single-cell block passes row2 = row and column2 = column. Example
            // in the data area with RowCount 10: (2,0,1,0) throws at the row-2 check because 1 <
            // 2, and (2,0,10,0) throws because 10 >= 10.
            get
            {
                // CHECK ROW RANGE
                if (row < 0 || (!this._isHeaderColumnCell && row >= this._sheetView.RowCount) &&
                    !this._isCornerCell && !this._isFooterCell)
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"),
                                                                    new object[] { row.ToString(), (this._sheetView.RowCount - 1).ToString() }));
                }
                // CHECK COLUMN RANGE
                if (column < 0 || (!this._isHeaderRowCell && column >= this._sheetView.ColumnCount) &&
                    !this._isCornerCell)
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"),
                                                                    new object[] { column.ToString(), (this._sheetView.ColumnCount - 1).ToString() }));
                }
                // CHECK ROW RANGE ON COLUMN-HEADER
                if (row < 0 || (this._isHeaderColumnCell && row >= this._sheetView.ColumnHeader.RowCount))
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"),
                                                                    new object[] { row.ToString(), (this._sheetView.ColumnHeader.RowCount - 1).ToString() }));
                }
                // CHECK COLUMN RANGE ON ROW-HEADER
                if (column < 0 || (this._isHeaderRowCell && column >= this._sheetView.RowHeader.ColumnCount))
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"),
                                                                    new object[] { column.ToString(), (this._sheetView.RowHeader.ColumnCount - 1).ToString() }));
                }
                // CHECK ROW RANGE ON FOOTER
                if (row < 0 || (this._isFooterCell && row >= this._sheetView.ColumnFooter.RowCount))
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"),
                                                                    new object[] { row.ToString(), (this._sheetView.ColumnFooter.RowCount - 1).ToString() }));
                }



                // CHECK ROW-2 RANGE
                if (row2 < row || (!this._isHeaderColumnCell && row2 >= this._sheetView.RowCount) &&
                    !this._isCornerCell && !this._isFooterCell)
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRow2Index"),
                                                                    new object[] { row2.ToString(), row.ToString(), (this._sheetView.RowCount - 1).ToString() }));
                }
                // CHECK COLUMN-2 RANGE
                if (column2 < column || (!this._isHeaderRowCell && column2 >= this._sheetView.ColumnCount) &&
                    !this._isCornerCell)
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumn2Index"),
                                                                    new object[] { column2.ToString(), row.ToString(), (this._sheetView.ColumnCount - 1).ToString() }));
                }
                // CHECK ROW-2 RANGE ON COLUMN-HEADER
                if (row2 < row || (this._isHeaderColumnCell && row2 >= this._sheetView.ColumnHeader.RowCount))
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRow2Index"),
                                                                    new object[] { row2.ToString(), column.ToString(), (this._sheetView.ColumnHeader.RowCount - 1).ToString() }));
                }
                // CHECK COLUMN-2 RANGE ON ROW-HEADER
                if (column2 < column || (this._isHeaderRowCell && column2 >= this._sheetView.RowHeader.ColumnCount))
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumn2Index"),
                                                                    new object[] { column2.ToString(), column.ToString(), (this._sheetView.RowHeader.ColumnCount - 1).ToString() }));
                }
                // CHECK ROW-2 RANGE ON FOOTER
                if (row2 < row || (this._isFooterCell && row2 >= this._sheetView.ColumnFooter.RowCount))
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRow2Index"),
                                                                    new object[] { row2.ToString(), column.ToString(), (this._sheetView.ColumnFooter.RowCount - 1).ToString() }));
                }
                // CHECK ROW RANGE ON CORNER
                if (row < 0 || (this._isCornerCell && row >= this._sheetView.SheetCorner.RowCount))
                {
                    // The corner start checks come after the second-index checks of the other
                    // areas, which only affects which message a bad corner lookup reports.
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"),
                                                                    new object[] { row.ToString(), (this._sheetView.SheetCorner.RowCount - 1).ToString() }));
                }
                // CHECK COLUMN RANGE ON CORNER
                if (column < 0 || (this._isCornerCell && column >= this._sheetView.SheetCorner.ColumnCount))
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"),
                                                                    new object[] { column.ToString(), (this._sheetView.SheetCorner.ColumnCount - 1).ToString() }));
                }
                // CHECK ROW-2 RANGE ON CORNER
                if (row2 < row || (this._isCornerCell && row2 >= this._sheetView.SheetCorner.RowCount))
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRow2Index"),
                                                                    new object[] { row2.ToString(), column.ToString(), (this._sheetView.SheetCorner.RowCount - 1).ToString() }));
                }
                // CHECK COLUMN RANGE ON CORNER
                if (column2 < column || (this._isCornerCell && column2 >= this._sheetView.SheetCorner.ColumnCount))
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumn2Index"),
                                                                    new object[] { column2.ToString(), column.ToString(), (this._sheetView.SheetCorner.ColumnCount - 1).ToString() }));
                }

                // The block form returns a plain Cell for every area, including the footer.
                return new Cell(this._sheetView, row, column, row2, column2, this._isHeaderRowCell, this._isHeaderColumnCell, this._isCornerCell, this._isFooterCell);
            }
        }

        /// <summary>
        /// Gets a Cell object using a set of row and column indexes.
        /// </summary>
        /// <param name="row">Row index</param>
        /// <param name="column">Column index</param>
        /// <returns>Cell object.</returns>
        public Cell Get(int row, int column)
        {
            // CHECK ROW RANGE
            if (row < 0 || (!this._isHeaderColumnCell && row >= this._sheetView.RowCount) &&
                !this._isCornerCell && !this._isFooterCell)
            {

                // Design-time growth: while DesignMode and isLoading are both set, an index past
                // the end enlarges the area's count to index + 1 instead of throwing. The index >
                // 0 test sends negative indexes, and index 0 on an empty area, to the throw.
                // Example: RowCount 3 and row 5 sets RowCount to 6, and the later checks see the
                // new count.
                if(_sheetView.DesignMode == true && _sheetView.isLoading == true && row > 0)
                {
                    _sheetView.RowCount = row + 1;
                }
                else
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"),
                                                                new object[] { row.ToString(), (this._sheetView.RowCount - 1).ToString() }));
                }
            }
            // CHECK COLUMN RANGE
            if (column < 0 || (!this._isHeaderRowCell && column >= this._sheetView.ColumnCount) &&
                !this._isCornerCell)
            {
                // Column counterpart of the check above; it also runs for footer and column-header
                // cells, whose columns are bounded by the sheet's ColumnCount.
                if(_sheetView.DesignMode == true && _sheetView.isLoading == true && column > 0)
                {
                    _sheetView.ColumnCount = column + 1;
                }
                else
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"),
                                                                    new object[] { column.ToString(), (this._sheetView.ColumnCount - 1).ToString() }));
                }
            }
            // CHECK ROW RANGE ON COLUMN-HEADER
            if (row < 0 || (this._isHeaderColumnCell && row >= this._sheetView.ColumnHeader.RowCount))
            {
                if(_sheetView.DesignMode == true && _sheetView.isLoading == true && row >0)
                {
                    // Each area grows its own count: here ColumnHeader.RowCount, and below
                    // RowHeader.ColumnCount, ColumnFooter.RowCount and the two SheetCorner counts.
                    _sheetView.ColumnHeader.RowCount = row + 1;
                }
                else
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"),
                                                                        new object[] { row.ToString(), (this._sheetView.ColumnHeader.RowCount - 1).ToString() }));
                }

            }
            // CHECK COLUMN RANGE ON ROW-HEADER
            if (column < 0 || (this._isHeaderRowCell && column >= this._sheetView.RowHeader.ColumnCount))
            {
                if (_sheetView.DesignMode == true && _sheetView.isLoading == true && column > 0)
                {
                    _sheetView.RowHeader.ColumnCount = column + 1;
                }
                else
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"),
                                                            new object[] { column.ToString(), (this._sheetView.RowHeader.ColumnCount - 1).ToString() }));
                }
            }
            // CHECK ROW RANGE ON FOOTER
            if (row < 0 || (this._isFooterCell && row >= this._sheetView.ColumnFooter.RowCount))
            {
                if(_sheetView.DesignMode == true && _sheetView.isLoading == true && row > 0)
                {
                    _sheetView.ColumnFooter.RowCount = row + 1;
                }
                else
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"),
                                                                new object[] { row.ToString(), (this._sheetView.ColumnFooter.RowCount - 1).ToString() }));
                }
            }
            // CHECK ROW RANGE ON CORNER
            if (row < 0 || (this._isCornerCell && row >= this._sheetView.SheetCorner.RowCount))
            {
                if(_sheetView.DesignMode == true && _sheetView.isLoading == true && row > 0)
                {
                    _sheetView.SheetCorner.RowCount = row + 1;
                }
                else
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex"),
                                                                new object[] { row.ToString(), (this._sheetView.SheetCorner.RowCount - 1).ToString() }));
                }
            }
            // CHECK COLUMN RANGE ON CORNER
            if (column < 0 || (this._isCornerCell && column >= this._sheetView.SheetCorner.ColumnCount))
            {
                if(_sheetView.DesignMode == true && _sheetView.isLoading == true && column > 0)
                {
                    _sheetView.SheetCorner.ColumnCount = column + 1;
                }
                else
                {
                    throw new IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex"),
                                                                new object[] { column.ToString(), (this._sheetView.SheetCorner.ColumnCount - 1).ToString() }));
                }
            }

            // Follows the same result-type rule as the two-index indexer: CellFooter for the
            // footer area, Cell otherwise.
            if (_isFooterCell)
                return new CellFooter(this._sheetView, row, column, this._isHeaderRowCell, this._isHeaderColumnCell, this._isCornerCell, this._isFooterCell);
            else
                return new Cell(this._sheetView, row, column, this._isHeaderRowCell, this._isHeaderColumnCell, this._isCornerCell, this._isFooterCell);
        }

        /// <summary>
        /// Gets a cell block object using a set of regions defined by row and column indexes.
        /// </summary>
        /// <param name="row">Row index.</param>
        /// <param name="column">Column index.</param>
        /// <param name="row2">Row index.</param>
        /// <param name="column2">Column index.</param>
        /// <returns>Cell object.</returns>
        public Cell Get(int row, int column, int row2, int column2)
        {
            // Delegates to the block indexer, which has no design-time growth, so an out-of-range
            // block throws even while loading.
            return this[row, column, row2, column2];
        }

        #endregion

    }
}
