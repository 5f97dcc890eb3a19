/*
 * Carries the details of a change to conditional formatting: the formatting objects and cell
 * ranges involved, the kind of change, a source block of rows and columns, an optional target
 * position, and whether layout is affected. Every public constructor chains to the private one,
 * which stores the positions and copies the given collections. The two single-formatting
 * constructors then replace both lists with that one item and the result of CloneRanges over its
 * RangesInternal.
 */
namespace FarPoint.Win.Spread
{
	public class ConditionalFormattingModelEventArgs : System.EventArgs
	{
		private System.Collections.Generic.List<ConditionalFormatting> _conditionalFormattings;
		private System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> _cellRanges;
		private ConditionalFormattingModelEventType _type;
		private int _row;
		private int _column;
		private int _rowCount;
		private int _columnCount;
		private int _targetRow;
		private int _targetColumn;
		private bool _isAffectedLayout;
		/// <summary>
		/// All positions are set to -1 and IsAffectedLayout to true; nulls are passed so the
		/// chained constructor leaves both lists unset before they are filled below.
		/// </summary>
		public ConditionalFormattingModelEventArgs(ConditionalFormatting conditionalFormatting, ConditionalFormattingModelEventType type) : this(-1, -1, -1, -1, -1, -1, type, null, null, true)
		{
			this._conditionalFormattings = new System.Collections.Generic.List<ConditionalFormatting>();
			this._conditionalFormattings.Add(conditionalFormatting);
			// A null conditionalFormatting is accepted by Add above but throws a
			// NullReferenceException here.
			this._cellRanges = global::CellRangeConverter2.CloneRanges(conditionalFormatting.RangesInternal);
		}
		/// <summary>
		/// Null when no formatting was given, or the given collection was empty; otherwise the list
		/// itself is returned, so changes made through it alter this event's data.
		/// </summary>
		public System.Collections.Generic.List<ConditionalFormatting> ConditionalFormattings
		{
			get
			{
				return this._conditionalFormattings;
			}
		}
		public System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange> CellRanges
		{
			get
			{
				return this._cellRanges;
			}
		}
		public ConditionalFormattingModelEventType Type
		{
			get
			{
				return this._type;
			}
		}
		/// <summary>
		/// With no target, TargetRow and TargetColumn stay -1 and IsAffectedLayout is true.
		/// </summary>
		public ConditionalFormattingModelEventArgs(int row, int column, int rowCount, int columnCount, ConditionalFormattingModelEventType type, System.Collections.Generic.ICollection<ConditionalFormatting> affectedCFs, System.Collections.Generic.ICollection<FarPoint.Win.Spread.Model.CellRange> affectedCellranges) : this(row, column, rowCount, columnCount, -1, -1, type, affectedCFs, affectedCellranges, true)
		{
		}
		public ConditionalFormattingModelEventArgs(int row, int column, int rowCount, int columnCount, int targetRow, int targetColumn, ConditionalFormattingModelEventType type, System.Collections.Generic.ICollection<ConditionalFormatting> affectedCFs, System.Collections.Generic.ICollection<FarPoint.Win.Spread.Model.CellRange> affectedCellranges) : this(row, column, rowCount, columnCount, targetRow, targetColumn, type, affectedCFs, affectedCellranges, true)
		{
		}
		private ConditionalFormattingModelEventArgs(int row, int column, int rowCount, int columnCount, int targetRow, int targetColumn, ConditionalFormattingModelEventType type, System.Collections.Generic.ICollection<ConditionalFormatting> affectedCFs, System.Collections.Generic.ICollection<FarPoint.Win.Spread.Model.CellRange> affectedCellranges, bool isAffectedLayout)
		{
			this._row = row;
			this._column = column;
			_rowCount = rowCount;
			this._columnCount = columnCount;
			this._targetRow = targetRow;
			this._targetColumn = targetColumn;
			this._type = type;
			// An empty collection is treated like null, leaving the field null rather than an
			// empty list. Otherwise the elements are copied into a new list, so later adds or
			// removes on the caller's collection do not show here.
			if (affectedCFs != null && affectedCFs.Count > 0)
			{
				this._conditionalFormattings = new System.Collections.Generic.List<ConditionalFormatting>(affectedCFs);
			}
			this._isAffectedLayout = isAffectedLayout;
			if (affectedCellranges != null && affectedCellranges.Count > 0)
			{
				this._cellRanges = new System.Collections.Generic.List<FarPoint.Win.Spread.Model.CellRange>(affectedCellranges);
			}
		}
		public int Row
		{
			get
			{
				return this._row;
			}
		}
		public int Column
		{
			get
			{
				return this._column;
			}
		}
		public int RowCount
		{
			get
			{
				return _rowCount;
			}
		}
		public int ColumnCount
		{
			get
			{
				return this._columnCount;
			}
		}
		public int TargetRow
		{
			get
			{
				return this._targetRow;
			}
		}
		public int TargetColumn
		{
			get
			{
				return this._targetColumn;
			}
		}
		/// <summary>
		/// Type is always ItemChanged here, and the caller chooses the layout flag; every other
		/// public constructor passes true.
		/// </summary>
		public ConditionalFormattingModelEventArgs(ConditionalFormatting conditionalFormatting, bool isAffectedLayout) : this(-1, -1, -1, -1, -1, -1, ConditionalFormattingModelEventType.ItemChanged, null, null, isAffectedLayout)
		{
			this._conditionalFormattings = new System.Collections.Generic.List<ConditionalFormatting>();
			this._conditionalFormattings.Add(conditionalFormatting);
			this._cellRanges = global::CellRangeConverter2.CloneRanges(conditionalFormatting.RangesInternal);
		}
		public bool IsAffectedLayout
		{
			get
			{
				return this._isAffectedLayout;
			}
		}
	}
}
