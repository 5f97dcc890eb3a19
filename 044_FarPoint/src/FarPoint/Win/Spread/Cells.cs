/*
 * Cells hands out Cell objects for one area of a SheetView: the data area, row header, column
 * header, sheet corner or column footer, chosen by four flags fixed at construction. Each accessor
 * checks its indices against that area's counts and builds a new Cell with the same flags, or a
 * CellFooter for a single footer cell; nothing is cached between calls. The string indexer reads
 * the area's data model from GetDataModel and looks for a matching tag first, then a custom name,
 * then (data area only) range text parsed by CellRange. CellFooter extends Cell so footer cells
 * can read and write aggregation settings through whichever aggregation interface the footer model
 * implements.
 */
using System;
using System.ComponentModel;
using HashTable = System.Collections.Hashtable;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Holds only a SheetView reference and four area flags, so an instance is cheap and every Cell
    /// it returns refers back to the same sheet; the designer writes it out through the serializer
    /// named in this attribute.
    /// </summary>
    [DesignerSerializer(typeof(FarPoint.Win.Spread.Design.CellsCodeDomSerializer), typeof(CodeDomSerializer))]
    public class Cells
    {
        // Methods
        internal Cells(SheetView sheetView, bool rowHeader, bool colHeader, bool corner, bool footer)
        {
            // The flags are meant to mark at most one area; if several are true, Parent and
            // GetDataModel resolve them in the order row header, column header, corner, footer,
            // while the index checks in the indexers test each flag separately.
            this._sheetView = sheetView;
            this._rowHeader = rowHeader;
            this._colHeader = colHeader;
            this._corner = corner;
            this._footer = footer;
        }

        // Properties
        [Browsable(false)]
        public object Parent
        {
            // Returns the header, corner or footer object that matches the first set flag, or the
            // SheetView itself when no flag is set, meaning the data area.
            get
            {
                if (this._rowHeader)
                {
                    return this._sheetView.RowHeader;
                }
                if (this._colHeader)
                {
                    return this._sheetView.ColumnHeader;
                }
                if (this._corner)
                {
                    return this._sheetView.SheetCorner;
                }
                if (this._footer)
                {
                    return this._sheetView.ColumnFooter;
                }
                return this._sheetView;
            }
        }

        /// <summary>
        /// get the data model based on the cell type
        /// </summary>
        private ISheetDataModel GetDataModel()
        {
            // Uses the same flag priority as Parent, so the model searched by the tag indexer
            // always belongs to the area that Parent reports.
            ISheetDataModel data;
            if (this._rowHeader)
            {
                data = this._sheetView.RowHeaderDataModel;
            }
            else if (this._colHeader)
            {
                data = this._sheetView.ColumnHeaderDataModel;
            }
            else if (this._corner)
            {
                data = this._sheetView.SheetCornerDataModel;
            }
            else if (this._footer)
            {
                data = this._sheetView.ColumnFooterDataModel;
            }
            else
            {
                data = this._sheetView.DataModel;
            }
            return data;
        }

        /// <summary>
        /// Gets a cell by using the concept of a tag. Multiple cells can refer the the same tag, but the
        /// first cell is returned if there is more than one cell with the same tag.
        /// </summary>
        public Cell this[string tag]
        {
            get
            {
                // A null tag or a null model skips every search below and falls through to the
                // final return of null.
                ISheetDataModel model = GetDataModel();
                if (model != null && tag != null)
                {
                    int rowCount = model.RowCount;
                    int colCount = model.ColumnCount;
                    DefaultSheetDataModel defaultSheete = null;
                    // An AggregationDataModel is unwrapped to its base model when that base is a
                    // DefaultSheetDataModel, so both can use the fast tag enumerator below; any
                    // other model takes the full scan in the else branch.
                    if (model is DefaultSheetDataModel)
                    {
                        defaultSheete = (DefaultSheetDataModel)model;
                    }
                    else if (model is AggregationDataModel)
                    {
                        AggregationDataModel aggregationModel = (AggregationDataModel)model;
                        if (aggregationModel.BaseModel is DefaultSheetDataModel)
                        {
                            defaultSheete = (DefaultSheetDataModel)aggregationModel.BaseModel;
                        }
                    }
                    if (defaultSheete != null)
                    {
                        //speed up a lot
                        int row = -1;
                        // EnumTags visits only cells that hold a tag, starting after -1 and
                        // stopping when it returns -1, in model order (row by row, then by
                        // column), so with duplicate tags the first match in model order wins, not
                        // the first in view order.
                        while ((row = defaultSheete.EnumTags.NextNonEmptyRow(row)) != -1)
                        {
                            int col = -1;
                            while ((col = defaultSheete.EnumTags.NextNonEmptyColumnInRow(row, col)) != -1)
                            {
                                // String Equals against an object is true only for a string with
                                // the same characters, so a non-string tag whose text matches is
                                // not found.
                                if (tag.Equals(model.GetTag(row, col)))
                                {
                                    // The footer, column header and corner use the row index as it
                                    // stands, and the row header, corner and data area use the
                                    // column index as it stands. Every other index goes from model to
                                    // view order, so a sorted or moved row still returns its own cell.
                                    int r = (_footer || _colHeader || _corner) ? row : _sheetView.GetViewRowFromModelRow(row);
                                    int c = (_rowHeader || _corner) ? col : _sheetView.GetViewColumnFromModelColumn(col);
                                    return new Cell(_sheetView, r, c, _rowHeader, _colHeader, _corner, _footer);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Fallback for models without the tag enumerator: walks every cell in view
                        // order and maps each index to model order before reading the tag, so the
                        // Cell returned already carries view indices. The column header and footer
                        // keep the row index as it stands and the row header keeps the column
                        // index as it stands.
                        for (int row = 0; row < model.RowCount; row++)
                        {
                            for (int col = 0; col < model.ColumnCount; col++)
                            {
                                int r = (_footer || _colHeader) ? row : _sheetView.GetModelRowFromViewRow(row);
                                int c = (_rowHeader) ? col : _sheetView.GetModelColumnFromViewColumn(col);
                                if (tag.Equals(model.GetTag(r, c)))
                                {
                                    return new Cell(_sheetView, row, col, _rowHeader, _colHeader, _corner, _footer);
                                }
                            }
                        }
                    }

                    // Reached only when no cell's tag matched, so a tag takes precedence over a
                    // custom name of the same text.
                    if (model is ICustomNameSupport)
                    {
                        //handle custom name
                        ICustomNameSupport customNameSupport = (ICustomNameSupport)model;
                        Expression expression = customNameSupport.GetCustomName(tag);
                        if (expression is ReferenceExpression)
                        {
                            ReferenceExpression referenceExpression = (ReferenceExpression)expression;
                            //only accept single reference, smiliar to 1 cell range
                            if (!referenceExpression.RowRelative && !referenceExpression.ColumnRelative)
                            {
                                // The start is mapped from model to view order and the end is
                                // start plus count minus one; for example, view row 5 with
                                // RowCount 3 and view column 2 with ColumnCount 1 yields a Cell
                                // spanning rows 5 to 7 in column 2.
                                int r = _sheetView.GetViewRowFromModelRow(referenceExpression.Row);
                                int c = _sheetView.GetViewColumnFromModelColumn(referenceExpression.Column);
                                rowCount = referenceExpression.RowCount;
                                colCount = referenceExpression.ColumnCount;
                                return new Cell(_sheetView, r, c, r + rowCount - 1, c + colCount - 1, _rowHeader, _colHeader, _corner, _footer);
                            }
                        }
                    }

                    //handle 1 cel range, like A1, no relative/absolute
                    CellRange range;
                    // Range text is tried only for the data area, and the parsed indices are
                    // passed on without model-to-view mapping; the resulting Cell has all four
                    // area flags false.
                    if (!_rowHeader && !_colHeader && !_corner && !_footer && CellRange.TryParse(tag, out range))
                    {
                        // A range that parses but falls outside the sheet is not rejected with an
                        // error; the lookup simply returns null.
                        if (range.IsValidRange(_sheetView))
                        {
                            return new Cell(_sheetView, range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1, false, false, false, false);
                        }
                    }
                }

                return null;
            }
        }

        public Cell this[int row, int column]
        {
            get
            {
                // The first two checks bound the row by the sheet's RowCount for the data area and
                // row header, and the column by the sheet's ColumnCount for the data area, column
                // header and footer. The later checks bound each area by its own counts: column
                // header rows, row header columns, footer rows, and both corner dimensions. Each
                // message shows the bad index and count minus one; with RowCount 10 and row 10 it
                // shows 10 and 9.
                if ((row < 0) || ((!_colHeader && (row >= this._sheetView.RowCount)) && (!_corner && !_footer)))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this._sheetView.RowCount - 1).ToString()));
                if ((column < 0) || (!_rowHeader && (column >= _sheetView.ColumnCount) && !_corner))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (this._sheetView.ColumnCount - 1).ToString()));
                if ((row < 0) || (_colHeader && (row >= this._sheetView.ColumnHeader.RowCount)))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this._sheetView.ColumnHeader.RowCount - 1).ToString()));
                if ((column < 0) || (_rowHeader && (column >= this._sheetView.RowHeader.ColumnCount)))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (this._sheetView.RowHeader.ColumnCount - 1).ToString()));
                if ((row < 0) || ((_footer && (row >= this._sheetView.ColumnFooter.RowCount))))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this._sheetView.ColumnFooter.RowCount - 1).ToString()));
                if ((row < 0) || ((_corner && (row >= this._sheetView.SheetCorner.RowCount))))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this._sheetView.SheetCorner.RowCount - 1).ToString()));
                if ((column < 0) || ((_corner && (column >= this._sheetView.SheetCorner.ColumnCount))))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (this._sheetView.SheetCorner.ColumnCount - 1).ToString()));
                // Only a single footer cell becomes a CellFooter, which gives callers the
                // aggregation properties; every other area gets a plain Cell.
                if (_footer) return new CellFooter(this._sheetView, row, column, this._rowHeader, this._colHeader, this._corner, this._footer);
                return new Cell(_sheetView, row, column, this._rowHeader, this._colHeader, this._corner, this._footer);
            }
        }

        /// <summary>
        /// Validates the start cell like the single-cell indexer, then requires row2 &gt;= row and
        /// column2 &gt;= column under the same per-area upper bounds. For example, row 3 with row2
        /// 2 throws with the row2 message even when both are in range.
        /// </summary>
        public Cell this[int row, int column, int row2, int column2]
        {
            get
            {
                if ((row < 0) || ((!_colHeader && (row >= this._sheetView.RowCount)) && (!_corner && !_footer)))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this._sheetView.RowCount - 1).ToString()));
                if ((column < 0) || (!_rowHeader && (column >= _sheetView.ColumnCount) && !_corner))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (this._sheetView.ColumnCount - 1).ToString()));
                if ((row < 0) || (_colHeader && (row >= this._sheetView.ColumnHeader.RowCount)))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this._sheetView.ColumnHeader.RowCount - 1).ToString()));
                if ((column < 0) || (_rowHeader && (column >= this._sheetView.RowHeader.ColumnCount)))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (this._sheetView.RowHeader.ColumnCount - 1).ToString()));
                if ((row < 0) || ((_footer && (row >= this._sheetView.ColumnFooter.RowCount))))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this._sheetView.ColumnFooter.RowCount - 1).ToString()));

                if ((row2 < row) || ((!_colHeader && (row2 >= this._sheetView.RowCount)) && (!_corner && !_footer)))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRow2Index"), row2.ToString(), row.ToString(), (this._sheetView.RowCount - 1).ToString()));
                if ((column2 < column) || (!_rowHeader && (column2 >= _sheetView.ColumnCount) && !_corner))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumn2Index"), column2.ToString(), column.ToString(), (this._sheetView.ColumnCount - 1).ToString()));
                if ((row2 < row) || (_colHeader && (row2 >= this._sheetView.ColumnHeader.RowCount)))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRow2Index"), row2.ToString(), row.ToString(), (this._sheetView.ColumnHeader.RowCount - 1).ToString()));
                if ((column2 < column) || (_rowHeader && (column2 >= this._sheetView.RowHeader.ColumnCount)))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumn2Index"), column2.ToString(), column.ToString(), (this._sheetView.RowHeader.ColumnCount - 1).ToString()));
                if ((row2 < row) || ((_footer && (row2 >= this._sheetView.ColumnFooter.RowCount))))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRow2Index"), row2.ToString(), row.ToString(), (this._sheetView.ColumnFooter.RowCount - 1).ToString()));

                // The corner checks for the start cell sit here rather than before the end checks,
                // so in the corner an end-index error can be reported before a start-index error.
                if ((row < 0) || ((_corner && (row >= this._sheetView.SheetCorner.RowCount))))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this._sheetView.SheetCorner.RowCount - 1).ToString()));
                if ((column < 0) || ((_corner && (column >= this._sheetView.SheetCorner.ColumnCount))))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (this._sheetView.SheetCorner.ColumnCount - 1).ToString()));
                if ((row2 < row) || ((_corner && (row2 >= this._sheetView.SheetCorner.RowCount))))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRow2Index"), row2.ToString(), row.ToString(), (this._sheetView.SheetCorner.RowCount - 1).ToString()));
                if ((column2 < column) || ((_corner && (column2 >= this._sheetView.SheetCorner.ColumnCount))))
                    throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumn2Index"), column2.ToString(), column.ToString(), (this._sheetView.SheetCorner.ColumnCount - 1).ToString()));


                // Returns a plain Cell in every area, footer included, so aggregation properties
                // are not reachable through a range.
                return new Cell(_sheetView, row, column, row2, column2, this._rowHeader, this._colHeader, this._corner, this._footer);
            }
        }

        /// <summary>
        /// Repeats the checks and result of the single-cell indexer instead of calling it, so any
        /// change to one must be copied to the other to keep them alike.
        /// </summary>
        public Cell Get(int row, int column)
        {
            if ((row < 0) || ((!_colHeader && (row >= this._sheetView.RowCount)) && (!_corner && !_footer)))
                throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this._sheetView.RowCount - 1).ToString()));
            if ((column < 0) || (!_rowHeader && (column >= _sheetView.ColumnCount) && !_corner))
                throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (this._sheetView.ColumnCount - 1).ToString()));
            if ((row < 0) || (_colHeader && (row >= this._sheetView.ColumnHeader.RowCount)))
                throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this._sheetView.ColumnHeader.RowCount - 1).ToString()));
            if ((column < 0) || (_rowHeader && (column >= this._sheetView.RowHeader.ColumnCount)))
                throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (this._sheetView.RowHeader.ColumnCount - 1).ToString()));
            if ((row < 0) || ((_footer && (row >= this._sheetView.ColumnFooter.RowCount))))
                throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this._sheetView.ColumnFooter.RowCount - 1).ToString()));
            if ((row < 0) || ((_corner && (row >= this._sheetView.SheetCorner.RowCount))))
                throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (this._sheetView.SheetCorner.RowCount - 1).ToString()));
            if ((column < 0) || ((_corner && (column >= this._sheetView.SheetCorner.ColumnCount))))
                throw new IndexOutOfRangeException(String.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (this._sheetView.SheetCorner.ColumnCount - 1).ToString()));
            if (_footer) return new CellFooter(this._sheetView, row, column, this._rowHeader, this._colHeader, this._corner, this._footer);
            return new Cell(_sheetView, row, column, this._rowHeader, this._colHeader, this._corner, this._footer);
        }

        /// <summary>
        /// Delegates to the four-index indexer, so the range checks live in one place.
        /// </summary>
        public Cell Get(int row, int column, int row2, int column2)
        {
            return this[row, column, row2, column2];
        }

        /// <summary>
        /// Set once in the constructor and shared by every Cell created here; the flags default to
        /// false and are overwritten by the constructor.
        /// </summary>
        private SheetView _sheetView;
        private bool _rowHeader = false;
        private bool _colHeader = false;
        private bool _corner = false;
        private bool _footer = false;
    }
}


namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A footer cell that adds aggregation settings and shows the formula only when the sheet's
    /// data model supports expressions.
    /// </summary>
    public class CellFooter : Cell
    {
        // Methods
        private bool _supportAggregate = false;
        /// <summary>
        /// The aggregation flag copies the footer argument; Cells creates a CellFooter only when
        /// its footer flag is set, so from there it is true, and when false the aggregation getters
        /// return defaults and the setters do nothing.
        /// </summary>
        internal CellFooter(SheetView sheetView, int row, int column, bool rowHeader, bool colHeader, bool corner, bool footer) : base(sheetView, row, column, rowHeader, colHeader, corner, footer)
        {
            this._supportAggregate = footer;
        }

        /// <summary>
        /// Gets or sets the formula in the specified cell.
        /// </summary>
        public string Formula
        {
            // The test is on the sheet's main data model, not the footer model, so without
            // expression support reads give an empty string. This member hides the base Formula
            // rather than overriding it, so the test applies only when the object is used through
            // a CellFooter reference.
            get
            {
                if (this.OwningSheetView.Models.Data is IExpressionSupport)
                {
                    return base.Formula;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // When the main model lacks expression support the value is dropped without an
                // exception.
                if (this.OwningSheetView.Models.Data is IExpressionSupport)
                {
                    base.Formula = value;
                }
            }
        }

        [DefaultValue(AggregationType.None)]
        [FpDescription("CellFooter.AggregationType")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public AggregationType AggregationType
        {
            // Reads go through IAggregationSupport when the footer model has it; a
            // SubDefaultSheetDataModel reports Custom whenever any expression is stored in the
            // cell. An invalid cell, a null model or any other model type gives None.
            get
            {
                if (_supportAggregate)
                {
                    ISheetDataModel dataModel = this.GetDataModel();
                    if (dataModel != null && this.IsValid(viewrow, viewcolumn))
                    {
                        if (dataModel is IAggregationSupport)
                        {
                            return ((IAggregationSupport)dataModel).GetCelAggregationType(this.rowField, this.columnField);
                        }
                        else if (dataModel is SubDefaultSheetDataModel)
                        {
                            Expression expression = ((SubDefaultSheetDataModel)dataModel).GetExpression(this.rowField, this.columnField);
                            if (expression != null) return AggregationType.Custom;
                        }
                    }
                }
                return AggregationType.None;
            }
            // Writes follow the same order as the getter: IAggregationSupport stores the type
            // directly, while a SubDefaultSheetDataModel turns it into an aggregate formula.
            // Invalid cells and other model types ignore the value without an exception.
            set
            {
                if (_supportAggregate)
                {
                    ISheetDataModel dataModel = this.GetDataModel();
                    if (dataModel != null && this.IsValid(viewrow, viewcolumn))
                    {
                        if (dataModel is IAggregationSupport)
                        {
                            ((IAggregationSupport)dataModel).SetCellAggregationType(this.rowField, this.columnField, value);
                        }
                        else if (dataModel is SubDefaultSheetDataModel)
                        {
                            ((SubDefaultSheetDataModel)dataModel).SetAggregateFormula(this.rowField, this.columnField, value);
                        }
                    }
                }
            }
        }

        [DefaultValue("")]
        [FpDescription("CellFooter.AggregationFormatString")]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string AggregationFormatString
        {
            // Only IAggregationSupport carries a format string; a SubDefaultSheetDataModel or any
            // other model reads as empty even when an aggregation type is set.
            get
            {
                if (_supportAggregate)
                {
                    ISheetDataModel dt = this.GetDataModel();
                    if (dt != null && dt is IAggregationSupport && this.IsValid(viewrow, viewcolumn))
                    {
                        return ((IAggregationSupport)dt).GetCellAggregationFormat(rowField, columnField);
                    }
                }
                return string.Empty;
            }
            // Written only under the same three conditions as the getter; in any other case the
            // value is discarded, so reading it back gives an empty string.
            set
            {
                if (_supportAggregate)
                {
                    ISheetDataModel dt = this.GetDataModel();
                    if (dt != null && dt is IAggregationSupport && this.IsValid(viewrow, viewcolumn))
                    {
                        ((IAggregationSupport)dt).SetCellAggregationFormat(rowField, columnField, value);
                    }
                }
            }
        }
    }
}
