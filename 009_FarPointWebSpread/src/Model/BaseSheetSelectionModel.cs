using System;
using System.Collections;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Base Sheet Selection Model
	/// </summary>
	[Serializable]
	public abstract class BaseSheetSelectionModel : ISheetSelectionModel
	{
		/// <summary>
		/// Gets the selection range at the specified index. 
		/// </summary>
		public virtual CellRange this[int index]
		{
			// The base class holds no ranges, so every index returns null rather than throwing;
			// derived models override this together with Count.
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the total number of selection ranges in this selection model.
		/// </summary>
		public virtual int Count
		{
			get
			{
				// Zero keeps enumeration loops that go by Count from entering the indexer, which
				// would only yield null here.
				return 0;
			}
		}

		/// <summary>
		/// Gets the row index representing the start of the selection. Because this is a 
		/// read-only property, it is only settable through the method, SetAnchor.
		/// </summary>
		public virtual int AnchorRow
		{
			get
			{
				// Anchor and lead default to cell 0,0 because the base class keeps no position.
				return 0;
			}
		}

		/// <summary>
		/// Gets the column index representing the start of the selection. Because this 
		/// is a read-only property, it is only settable through the method, SetAnchor.
		/// </summary>
		public virtual int AnchorColumn
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Gets the row index representing the end of the selection. 
		/// </summary>
		public virtual int LeadRow
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Gets the column index representing the end of the selection. 
		/// </summary>
		public virtual int LeadColumn
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Gets or sets the selection mode.
		/// </summary>
		public virtual SelectionPolicy SelectionPolicy
		{
			get
			{
				// Setting the policy is ignored here, so a base model always reports Single no
				// matter what a caller assigns.
				return SelectionPolicy.Single;
			}
			set
			{
			}
		}

		/// <summary>
		/// Sets the anchor row and anchor column. This also sets the lead row and lead column to the same values.
		/// </summary>
		/// <param name="row">The anchor row.</param>
		/// <param name="column">The anchor column.</param>
		public virtual void SetAnchor(int row, int column) 
		{
		}

		/// <summary>
		/// Clears the selections.
		/// </summary>
		public virtual void ClearSelection() 
		{
		}

		/// <summary>
		/// Adds a selection.
		/// </summary>
		/// <param name="row">The start row.</param>
		/// <param name="column">The start column.</param>
		/// <param name="rowCount">The number of rows to extend the selection in
		/// the vertical direction.</param>
		/// <param name="columnCount">The number of columns to extend the selection 
		/// in the horizontal direction.</param>
		public virtual void AddSelection(int row, int column, int rowCount, int columnCount) 
		{
		}

		/// <summary>
		/// Removes the selection.
		/// </summary>
		/// <param name="row">The start row.</param>
		/// <param name="column">The start column.</param>
		/// <param name="rowCount">The number of rows.</param>
		/// <param name="columnCount">The number of columns.</param>
		public virtual void RemoveSelection(int row, int column, int rowCount, int columnCount) 
		{
		}

		/// <summary>
		/// Selects cell(s) and event.
		/// </summary>
		/// <param name="row">The start row index.</param>
		/// <param name="column">The start column index.</param>
		/// <param name="rowCount">The number of rows.</param>
		/// <param name="columnCount">The number of columns.</param>
		public virtual void SetSelection(int row, int column, int rowCount, int columnCount) 
		{
		}

		/// <summary>
		/// Gets if the cell is within a range
		/// </summary>
		/// <param name="row">The index of the row.</param>
		/// <param name="column">The index of the column.</param>
		/// <returns>bool - if th index is within the range the function will return true</returns>
		public virtual bool IsSelected(int row, int column) 
		{
			// With no ranges held, no cell, row or column counts as selected.
			return false;
		}

		/// <summary>
		/// Check whether any cell with the specified row is within a single or multiple ranges
		/// </summary>
		/// <param name="row">The index of the row.</param>
		/// <returns>bool - if th index is within the range the function will return true</returns>
		public virtual bool IsAnyCellInRowSelected(int row) 
		{
			return false;
		}

		/// <summary>
		/// Check whether any cell with the specified column is within a single or multiple ranges
		/// </summary>
		/// <param name="column">The index of the column.</param>
		/// <returns>bool - if th index is within the range the function will return true</returns>
		public virtual bool IsAnyCellInColumnSelected(int column) 
		{
			return false;
		}

		/// <summary>
		/// Gets whether the selection is empty.
		/// </summary>
		public virtual bool IsEmpty() 
		{
			// Returns false although Count is zero, so callers must not use IsEmpty to decide
			// whether there are ranges to read from a base model.
			return false;
		}

		/// <summary>
		/// Returns an enumerator that can iterate through a collection, by 
		/// returning a new CellRange for each selection.
		/// </summary>
		/// <returns>IEnumerator</returns>
		public virtual IEnumerator GetEnumerator()
		{
			// Returns null, not an empty enumerator, so a foreach over a base model throws;
			// derived models must override this.
			return null;
		}
	}
}
