/*
 * Tracks one named formula in the calculation engine: its name, its Expression, and the cells,
 * rows, columns and other names that listen to it. StartListeners and StopListeners forward to
 * every registered dependent, and AddListenersToDirty marks them all dirty. For dependent names,
 * all three calls recurse into that name's own listeners. Each of the four sets is created on
 * first add, so null just means none are registered.
 */
using System;

using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread.Model
{
	#region NameCalc
	[Serializable]
	internal class NameCalc
	{
		#region member variables
		DefaultSheetDataModel.CalculationController calcController;

		string name;
		Expression expression;

		HashSet cellListeners;
		HashSet rowListeners;
		HashSet columnListeners;
		HashSet nameListeners;

		#endregion

		#region constructors
		public NameCalc(DefaultSheetDataModel.CalculationController calcController, string name)
		{
			this.calcController = calcController;
			this.name = name;
		}
		#endregion

		#region properties
		public string Name
		{
			get
			{
				return name;
			}
		}

		public Expression Expression
		{
			get
			{
				return expression;
			}
			set
			{
				expression = value;
			}
		}
		#endregion

		/// <summary>
		/// Cells, rows and columns get StartListening(false); dependent names instead start their
		/// own listeners, so the call spreads down chains of names.
		/// </summary>
		public void StartListeners()
		{
			if (cellListeners != null)
			{
				foreach (CellCalc cell in cellListeners)
				{
					cell.StartListening(false);
				}
			}

			if (rowListeners != null)
			{
				foreach (RowCalc row in rowListeners)
				{
					row.StartListening(false);
				}
			}

			if (columnListeners != null)
			{
				foreach (ColumnCalc column in columnListeners)
				{
					column.StartListening(false);
				}
			}

			if (nameListeners != null)
			{
				foreach (NameCalc name in nameListeners)
				{
					name.StartListeners();
				}
			}
		}

		/// <summary>
		/// Mirrors StartListeners in the same order, calling StopListening(false) and recursing
		/// into dependent names.
		/// </summary>
		public void StopListeners()
		{
			if (cellListeners != null)
			{
				foreach (CellCalc cell in cellListeners)
				{
					cell.StopListening(false);
				}
			}

			if (rowListeners != null)
			{
				foreach (RowCalc row in rowListeners)
				{
					row.StopListening(false);
				}
			}

			if (columnListeners != null)
			{
				foreach (ColumnCalc column in columnListeners)
				{
					column.StopListening(false);
				}
			}

			if (nameListeners != null)
			{
				foreach (NameCalc name in nameListeners)
				{
					name.StopListeners();
				}
			}
		}

		#region public methods
		public void AddCellListener(CellCalc cell)
		{
			if (cellListeners == null)
			{
				cellListeners = new HashSet();
			}
			cellListeners.Add(cell);
		}

		/// <summary>
		/// Removing from a set that was never created does nothing.
		/// </summary>
		public void RemoveCellListener(CellCalc cell)
		{
			if (cellListeners != null)
			{
				cellListeners.Remove(cell);
			}
		}

		public void AddRowListener(RowCalc row)
		{
			if (rowListeners == null)
			{
				rowListeners = new HashSet();
			}
			rowListeners.Add(row);
		}

		public void RemoveRowListener(RowCalc row)
		{
			if (rowListeners != null)
			{
				rowListeners.Remove(row);
			}
		}

		public void AddColumnListener(ColumnCalc column)
		{
			if (columnListeners == null)
			{
				columnListeners = new HashSet();
			}
			columnListeners.Add(column);
		}

		public void RemoveColumnListener(ColumnCalc column)
		{
			if (columnListeners != null)
			{
				columnListeners.Remove(column);
			}
		}

		/// <summary>
		/// A name registered here is reached again by the start, stop and dirty calls, which
		/// recurse into it.
		/// </summary>
		public void AddNameListener(NameCalc name)
		{
			if (nameListeners == null)
			{
				nameListeners = new HashSet();
			}
			nameListeners.Add(name);
		}

		public void RemoveNameListener(NameCalc name)
		{
			if (nameListeners != null)
			{
				nameListeners.Remove(name);
			}
		}

		/// <summary>
		/// Marks every listening cell, row, column and name as dirty.
		/// </summary>
		public void AddListenersToDirty()
		{
			// Order is cells, rows, columns, then names, each name passing the dirty mark on to
			// its own listeners.
			if (cellListeners != null)
			{
				foreach (CellCalc cell in cellListeners)
				{
					cell.AddToDirty();
				}
			}

			if (rowListeners != null)
			{
				foreach (RowCalc row in rowListeners)
				{
					row.AddToDirty();
				}
			}

			if (columnListeners != null)
			{
				foreach (ColumnCalc column in columnListeners)
				{
					column.AddToDirty();
				}
			}

			if (nameListeners != null)
			{
				foreach (NameCalc name in nameListeners)
				{
					name.AddListenersToDirty();
				}
			}
		}
		#endregion
	}
	#endregion
}
