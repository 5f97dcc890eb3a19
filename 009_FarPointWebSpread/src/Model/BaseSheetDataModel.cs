/*
 * Data models deriving from this class get working searches for non-empty cells by overriding only
 * RowCount, ColumnCount and GetValue, since NextNonEmptyRow and NextNonEmptyColumnInRow scan
 * through those members. The Changed event keeps its subscribers in changedHandlers, which every
 * FireChanged overload and OnChanged check before raising. FireChanged reports a single cell or a
 * block as CellsUpdated unless the caller passes another event type.
 */
using System;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Provides a common base implementation for the Model.ISheetDataModel interface: an empty
	/// model with zero counts, null values and nothing editable. Subclasses override what they support.
	/// </summary>
	[Serializable]
	public abstract class BaseSheetDataModel : ISheetDataModel, INonEmptyCells, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport
	{
		/// <summary>
		/// Subscribers are not serialized; after deserialization handlers must be added again.
		/// </summary>
		[NonSerialized]
		internal SheetDataModelEventHandler changedHandlers;

		protected BaseSheetDataModel()
		{
		}

		public virtual int ColumnCount
		{
			get { return 0; }
			// Assigning a count does nothing here, so a model that does not override this keeps
			// reporting zero.
			set { }
		}

		public virtual int RowCount
		{
			get { return 0; }
			set { }
		}

		public virtual bool IsRowUsed(int row)
		{
			return false;
		}

		/// <summary>
		/// Searches strictly after column; returns -1 when no cell of the row holds a value.
		/// </summary>
		public virtual int NextNonEmptyColumnInRow(int row, int column)
		{
			int colCnt = ColumnCount;
			// Clamping makes -1 (or any lower value) start the scan at column 0; column 5 starts
			// it at 6.
			column = Math.Max(0, column + 1);
			for (; column < colCnt; column++)
			{
				if (GetValue(row, column) != null)
					return column;
			}
			return -1;
		}

		public virtual int NextNonEmptyRow(int row)
		{
			int rowCnt = RowCount;
			// Clamping lets any row below -1 behave like -1, so the scan begins at row 0.
			if (row < -1) row = -1;
			for (row++; row < rowCnt; row++)
			{
				// Passing -1 scans the whole row from column 0, so a full search can call GetValue
				// once for every cell.
				if (NextNonEmptyColumnInRow(row, -1) != -1)
					return row;
			}
			return -1;
		}

		public virtual bool IsEmpty()
		{
			return false;
		}

		public virtual int NonEmptyColumnCount
		{
			get { return 0; }
		}

		public virtual int NonEmptyRowCount
		{
			get { return 0; }
		}

		public virtual bool IsEditable(int row, int column)
		{
			return false;
		}

		public virtual object GetValue(int row, int column)
		{
			return null;
		}

		public virtual void SetValue(int row, int column, object value)
		{
		}

		public virtual string GetNote(int row, int column)
		{
			return null;
		}

		public virtual void SetNote(int row, int column, string value)
		{
		}

		public virtual object GetTag(int row, int column)
		{
			return null;
		}

		public virtual void SetTag(int row, int column, object value)
		{
		}

		public event SheetDataModelEventHandler Changed
		{
			// Synchronized accessors lock the instance, so handlers added or removed from several
			// threads at once are not lost.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.changedHandlers += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.changedHandlers -= value; }
		}

		/// <summary>
		/// Fires the Changed event.
		/// </summary>
		protected virtual void OnChanged(SheetDataModelEventArgs e)
		{
			if (this.changedHandlers != null)
				this.changedHandlers(this, e);
		}

		protected virtual void FireChanged(int row, int column)
		{
			// The subscriber check comes first so no event arguments are allocated when nobody
			// listens.
			if (this.changedHandlers != null)
				OnChanged(new SheetDataModelEventArgs(row, column, 1, 1, SheetDataModelEventType.CellsUpdated));
		}

		protected virtual void FireChanged(int row, int column, int rowCount, int columnCount)
		{
			if (this.changedHandlers != null)
				OnChanged(new SheetDataModelEventArgs(row, column, rowCount, columnCount, SheetDataModelEventType.CellsUpdated));
		}

		protected virtual void FireChanged(int row, int column, int rowCount, int columnCount, SheetDataModelEventType type)
		{
			if (this.changedHandlers != null)
				OnChanged(new SheetDataModelEventArgs(row, column, rowCount, columnCount, type));
		}
	}
}
