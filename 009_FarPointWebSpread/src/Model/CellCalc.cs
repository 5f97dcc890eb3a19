/*
 * Tracks one cell of a DefaultSheetDataModel for recalculation. StartListening and StopListening
 * ask the data model to link or unlink the expressions of this single cell. The three listener
 * sets record the cells, rows and columns whose formulas depend on it. AddListenersToAdjust and
 * AddListenersToDirty pass every recorded dependent to the model's calc controller, and the paired
 * delay methods raise or lower each dependent's wait count.
 */
using System;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Per-cell node of the calculation dependency graph. It is linked into the adjust, dirty and
	/// volatile lists through the Next/Previous pointers, holds the formulas that depend on this
	/// cell, and counts (Delay) the dirty cells it still waits on during a recalculation.
	/// </summary>
	[Serializable()]
	internal class CellCalc
	{
		/// <summary>
		/// The owning model, which also supplies the calc controller that keeps the adjust and
		/// dirty lists.
		/// </summary>
		private DefaultSheetDataModel dataModel;
		private int row;
		private int column;
		/// <summary>
		/// Changes only one step at a time and is never range-checked, so every increment needs a
		/// matching decrement to bring it back to where it started.
		/// </summary>
		private int delay;

		/// <summary>
		/// The six links are only stored here; the lists they form are built through the public
		/// setters.
		/// </summary>
		private CellCalc nextAdjust;
		private CellCalc previousAdjust;
		private CellCalc nextDirty;
		private CellCalc previousDirty;
		private CellCalc nextVolatile;
		private CellCalc previousVolatile;

		/// <summary>
		/// Created lazily; null means no listeners of that kind.
		/// </summary>
		private HashSet cellListeners;
		private HashSet rowListeners;
		private HashSet columnListeners;

		public CellCalc(DefaultSheetDataModel dataModel, int row, int column)
		{
			this.dataModel = dataModel;
			this.row = row;
			this.column = column;
		}

		public DefaultSheetDataModel DataModel
		{
			get { return dataModel; }
		}

		public int Row
		{
			get { return row; }
		}

		public int Column
		{
			get { return column; }
		}

		public int Delay
		{
			get { return delay; }
			set { delay = value; }
		}

		public CellCalc NextAdjust
		{
			get { return nextAdjust; }
			set { nextAdjust = value; }
		}

		public CellCalc PreviousAdjust
		{
			get { return previousAdjust; }
			set { previousAdjust = value; }
		}

		public CellCalc NextDirty
		{
			get { return nextDirty; }
			set { nextDirty = value; }
		}

		public CellCalc PreviousDirty
		{
			get { return previousDirty; }
			set { previousDirty = value; }
		}

		public CellCalc NextVolatile
		{
			get { return nextVolatile; }
			set { nextVolatile = value; }
		}

		public CellCalc PreviousVolatile
		{
			get { return previousVolatile; }
			set { previousVolatile = value; }
		}

		public void IncrementDelay()
		{
			delay++;
		}

		public void DecrementDelay()
		{
			delay--;
		}

		public void StartListening(bool includeNames)
		{
			// Passes a one-by-one block at this cell's own row and column, with includeNames
			// passed through unchanged.
			dataModel.LinkCellExpressions(row, column, 1, 1, includeNames);
		}

		public void StopListening(bool includeNames)
		{
			dataModel.UnlinkCellExpressions(row, column, 1, 1, includeNames);
		}

		public void AddCellListener(CellCalc cell)
		{
			if (cellListeners == null)
				cellListeners = new HashSet();
			cellListeners.Add(cell);
		}

		public void RemoveCellListener(CellCalc cell)
		{
			// Removing before any add finds a null set and does nothing.
			if (cellListeners != null)
				cellListeners.Remove(cell);
		}

		public void AddRowListener(RowCalc row)
		{
			if (rowListeners == null)
				rowListeners = new HashSet();
			rowListeners.Add(row);
		}

		public void RemoveRowListener(RowCalc row)
		{
			if (rowListeners != null)
				rowListeners.Remove(row);
		}

		public void AddColumnListener(ColumnCalc column)
		{
			if (columnListeners == null)
				columnListeners = new HashSet();
			columnListeners.Add(column);
		}

		public void RemoveColumnListener(ColumnCalc column)
		{
			if (columnListeners != null)
				columnListeners.Remove(column);
		}

		public void AddToAdjust()
		{
			dataModel.CalcController.AddAdjustCell(this);
		}

		public void AddToDirty()
		{
			dataModel.CalcController.AddDirtyCell(this);
		}

		public void AddListenersToAdjust()
		{
			// Dependents are queued in the order cells, rows, columns, and a kind with no set is
			// skipped.
			if (cellListeners != null)
				foreach (CellCalc cell in cellListeners)
					cell.AddToAdjust();
			if (rowListeners != null)
				foreach (RowCalc r in rowListeners)
					r.AddToAdjust();
			if (columnListeners != null)
				foreach (ColumnCalc c in columnListeners)
					c.AddToAdjust();
		}

		public void AddListenersToDirty()
		{
			// Same walk as the adjust case, but each dependent goes to the dirty list.
			if (cellListeners != null)
				foreach (CellCalc cell in cellListeners)
					cell.AddToDirty();
			if (rowListeners != null)
				foreach (RowCalc r in rowListeners)
					r.AddToDirty();
			if (columnListeners != null)
				foreach (ColumnCalc c in columnListeners)
					c.AddToDirty();
		}

		/// <summary>
		/// Each dependent waits one more step for this cell; DecrementDelayOfListeners releases it.
		/// </summary>
		public void IncrementDelayOfListeners()
		{
			// Example: a cell with dependents B and C leaves both at Delay 1 after one call, and
			// DecrementDelayOfListeners returns them to 0.
			if (cellListeners != null)
				foreach (CellCalc cell in cellListeners)
					cell.IncrementDelay();
			if (rowListeners != null)
				foreach (RowCalc r in rowListeners)
					r.IncrementDelay();
			if (columnListeners != null)
				foreach (ColumnCalc c in columnListeners)
					c.IncrementDelay();
		}

		public void DecrementDelayOfListeners()
		{
			if (cellListeners != null)
				foreach (CellCalc cell in cellListeners)
					cell.DecrementDelay();
			if (rowListeners != null)
				foreach (RowCalc r in rowListeners)
					r.DecrementDelay();
			if (columnListeners != null)
				foreach (ColumnCalc c in columnListeners)
					c.DecrementDelay();
		}
	}
}
