using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The event arguments that response conditional formatting model event.
    /// </summary>
    public class ConditionalFormattingModelEventArgs : EventArgs
    {
        /// <summary>
        /// Stays null unless a constructor supplies at least one affected formatting.
        /// </summary>
        private List<ConditionalFormatting> _conditionalFormattings;
        /// <summary>
        /// Null when no affected ranges are given. Single-formatting constructors always fill it
        /// with clones.
        /// </summary>
        private List<CellRange> _cellRanges;
        private ConditionalFormattingModelEventType _type;
        private int _row;
        private int _column;
        private int _rowCount;
        private int _columnCount;
        private int _targetRow;
        private int _targetColumn;
        private bool _isAffectedLayout;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.ConditionalFormattingModelEventArgs" /> class.
        /// </summary>
        /// <param name="conditionalFormatting">The changed conditonal formatting.</param>
        /// <param name="type">The conditional formatting item changed type.</param>
        public ConditionalFormattingModelEventArgs(ConditionalFormatting conditionalFormatting, ConditionalFormattingModelEventType type)
          : this(-1, -1, -1, -1, -1, -1, type, (ICollection<ConditionalFormatting>)null, (ICollection<CellRange>)null, true)
        {
            // Set after the chained constructor, which left the list null because it received no
            // collection.
            this._conditionalFormattings = new List<ConditionalFormatting>();
            this._conditionalFormattings.Add(conditionalFormatting);
            // Ranges are cloned so later edits to the formatting do not alter the event data.
            this._cellRanges = CellRangeListOps.CloneRanges(conditionalFormatting.RangesInternal);
        }

        /// <summary>
        /// Gets the conditonal formatting that related to this chnage event.
        /// </summary>
        public List<ConditionalFormatting> ConditionalFormattings
        {
            get
            {
                return this._conditionalFormattings;
            }
        }

        /// <summary>
        /// Gets ranges that related to this change.
        /// </summary>
        public List<CellRange> CellRanges
        {
            get
            {
                return this._cellRanges;
            }
        }

        /// <summary>
        /// Gets the conditional formatting item changed type.
        /// </summary>
        public ConditionalFormattingModelEventType Type
        {
            get
            {
                return this._type;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.ConditionalFormattingModelEventArgs" /> class.
        /// </summary>
        /// <param name="row">The changed conditonal formatting row index.</param>
        /// <param name="column">The changed conditonal formatting column index.</param>
        /// <param name="rowCount">The changed conditonal formatting range row count.</param>
        /// <param name="columnCount">The changed conditonal formatting range column count.</param>
        /// <param name="type">The conditional formatting item changed type.</param>
        /// <param name="affectedCFs">The conditional formatting collection that reference the change range.</param>
        /// <param name="affectedCellranges">The affected ranges.</param>
        public ConditionalFormattingModelEventArgs(int row, int column, int rowCount, int columnCount, ConditionalFormattingModelEventType type, ICollection<ConditionalFormatting> affectedCFs, ICollection<CellRange> affectedCellranges)
          : this(row, column, rowCount, columnCount, -1, -1, type, affectedCFs, affectedCellranges, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.ConditionalFormattingModelEventArgs" /> class.
        /// </summary>
        /// <param name="row">The changed conditonal formatting row index.</param>
        /// <param name="column">The changed conditonal formatting column index.</param>
        /// <param name="rowCount">The changed conditonal formatting range row count.</param>
        /// <param name="columnCount">The changed conditonal formatting range column count.</param>
        /// <param name="targetRow">The target row index,or -1 if not suitable.</param>
        /// <param name="targetColumn">The target column index,or -1 if not suitable.</param>
        /// <param name="type">The conditional formatting item changed type.</param>
        /// <param name="affectedCFs">The conditional formatting collection that reference the change range.</param>
        /// <param name="affectedCellranges">The affected ranges.</param>
        public ConditionalFormattingModelEventArgs(int row, int column, int rowCount, int columnCount, int targetRow, int targetColumn, ConditionalFormattingModelEventType type, ICollection<ConditionalFormatting> affectedCFs, ICollection<CellRange> affectedCellranges)
          : this(row, column, rowCount, columnCount, targetRow, targetColumn, type, affectedCFs, affectedCellranges, true)
        {
        }

        private ConditionalFormattingModelEventArgs(int row, int column, int rowCount, int columnCount, int targetRow, int targetColumn, ConditionalFormattingModelEventType type, ICollection<ConditionalFormatting> affectedCFs, ICollection<CellRange> affectedCellranges, bool isAffectedLayout)
        {
            this._row = row;
            this._column = column;
            this._rowCount = rowCount;
            this._columnCount = columnCount;
            this._targetRow = targetRow;
            this._targetColumn = targetColumn;
            this._type = type;
            // Empty collections are treated like null, so ConditionalFormattings stays null
            // instead of an empty list.
            if (affectedCFs != null && affectedCFs.Count > 0)
                this._conditionalFormattings = new List<ConditionalFormatting>((IEnumerable<ConditionalFormatting>)affectedCFs);
            this._isAffectedLayout = isAffectedLayout;
            // The same null-for-empty rule applies to the ranges. The early return skips only the
            // range copy.
            if (affectedCellranges == null || affectedCellranges.Count <= 0)
                return;
            this._cellRanges = new List<CellRange>((IEnumerable<CellRange>)affectedCellranges);
        }

        /// <summary>
        /// Gets changed conditional formatting row index.
        /// </summary>
        public int Row
        {
            get
            {
                return this._row;
            }
        }

        /// <summary>
        /// Gets changed conditional formatting column index.
        /// </summary>
        public int Column
        {
            get
            {
                return this._column;
            }
        }

        /// <summary>
        /// Gets the changed conditional formatting range row count.
        /// </summary>
        public int RowCount
        {
            get
            {
                return this._rowCount;
            }
        }

        /// <summary>
        /// Gets changed conditional formatting range column count.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                return this._columnCount;
            }
        }

        /// <summary>
        /// Gets the row index of move target.
        /// </summary>
        public int TargetRow
        {
            get
            {
                return this._targetRow;
            }
        }

        /// <summary>
        /// Gets the column index of move target.
        /// </summary>
        public int TargetColumn
        {
            get
            {
                return this._targetColumn;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:FarPoint.Win.Spread.ConditionalFormattingModelEventArgs" /> class.
        /// </summary>
        /// <param name="conditionalFormatting">The conditional formatting that affected.</param>
        /// <param name="isAffectedLayout">if set to <c>true</c> [is affected layout].</param>
        public ConditionalFormattingModelEventArgs(ConditionalFormatting conditionalFormatting, bool isAffectedLayout)
          : this(-1, -1, -1, -1, -1, -1, ConditionalFormattingModelEventType.ItemChanged, (ICollection<ConditionalFormatting>)null, (ICollection<CellRange>)null, isAffectedLayout)
        {
            this._conditionalFormattings = new List<ConditionalFormatting>();
            this._conditionalFormattings.Add(conditionalFormatting);
            // A clone of the formatting's current ranges is taken at event time.
            this._cellRanges = CellRangeListOps.CloneRanges(conditionalFormatting.RangesInternal);
        }

        /// <summary>
        /// Gets a value indicating whether [is affected layout].
        /// </summary>
        public bool IsAffectedLayout
        {
            get
            {
                return this._isAffectedLayout;
            }
        }
    }
}
