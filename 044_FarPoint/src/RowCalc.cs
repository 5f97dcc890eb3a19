/*
 * Keeps track of everything that depends on one row of a sheet data model and passes row events on
 * to it. Dependents are held in five sets that are created on first use: cells, other rows, row
 * ranges, columns and calc nodes. A sixth set marks some of these entries as suppressed. The Add
 * methods put an entry into its set and update suppression, and the Remove methods take it out of
 * both. Invalidate, NotifyChangedIn, MarkDirty and ClearDirty walk every set and call a
 * kind-specific operation on each dependent. A dependent RowCalc or range owner receives those
 * calls through the forwarding methods here, which pass the row on to the sheet.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.Model;

[Serializable]
internal class RowCalc
{
	
	private DefaultSheetDataModel sheet;
	
	private int row;
	
	/// <summary>
	/// The prev/next row and sibling links are only stored and exposed; nothing in this class
	/// follows them.
	/// </summary>
	private RowCalc prevRow;
	
	private RowCalc nextRow;
	
	private RowCalc prevSibling;
	
	private RowCalc nextSibling;
	
	private HashSet<CellCalc> cellDependents;
	
	private HashSet<RowCalc> rowDependents;
	
	/// <summary>
	/// Holds RowRange values. Struct equality compares calc, offset and column, so adding the same
	/// triple twice keeps one entry.
	/// </summary>
	private HashSet<RowRange> rangeDependents;
	
	private HashSet<ColumnCalc> columnDependents;
	
	/// <summary>
	/// Holds entries from any of the other sets, with RowRange values boxed. NotifyChangedIn skips
	/// these entries unless force is set, and MarkDirty and ClearDirty always skip them.
	/// </summary>
	private HashSet<object> suppressedDependents;
	
	private HashSet<CalcNode> objectDependents;
	
	internal HashSet<CellCalc> CellDependents
	{
		get
		{
			return cellDependents;
		}
	}
	
	public RowCalc(DefaultSheetDataModel sheet, int row)
	{
		this.sheet = sheet;
		this.row = row;
	}
	
	/// <summary>
	/// When suppress is true, a new dependent is recorded as suppressed; when suppress is false,
	/// the dependent is removed from the suppressed set.
	/// </summary>
	private void UpdateSuppressed(object dependent, bool suppress, bool exists)
	{
		if (suppress)
		{
			if (!exists)
			{
				if (suppressedDependents == null)
				{
					suppressedDependents = new HashSet<object>();
				}
				suppressedDependents.Add(dependent);
				return;
			}
		}
		else if (suppressedDependents != null)
		{
			suppressedDependents.Remove(dependent);
		}
	}
	
	public DefaultSheetDataModel Sheet
	{
		get
		{
			return sheet;
		}
	}
	
	public int Row
	{
		get
		{
			return row;
		}
	}
	
	public RowCalc PrevRow
	{
		get
		{
			return prevRow;
		}
		set
		{
			prevRow = value;
		}
	}
	
	public RowCalc NextRow
	{
		get
		{
			return nextRow;
		}
		set
		{
			nextRow = value;
		}
	}
	
	public RowCalc PrevSibling
	{
		get
		{
			return prevSibling;
		}
		set
		{
			prevSibling = value;
		}
	}
	
	public RowCalc NextSibling
	{
		get
		{
			return nextSibling;
		}
		set
		{
			nextSibling = value;
		}
	}
	
	/// <summary>
	/// Counts cell, row, range and column dependents; object dependents are not considered.
	/// </summary>
	public bool HasDependents
	{
		get
		{
			return !(cellDependents == null || cellDependents.Count <= 0) || (!(rowDependents == null || rowDependents.Count <= 0) || (!(rangeDependents == null || rangeDependents.Count <= 0) || (columnDependents != null && columnDependents.Count > 0)));
		}
	}
	
	/// <summary>
	/// False when there is no sheet or when row lies outside 0 to RowCount-1.
	/// </summary>
	public bool IsValidRow()
	{
		return sheet != null && (row >= 0 && row < sheet.RowCount);
	}
	
	/// <summary>
	/// MarkDirty on another RowCalc calls this for each of its unsuppressed row dependents, and
	/// ClearDirty calls RemoveRow.
	/// </summary>
	public void InsertRow()
	{
		sheet.InvalidateRange(row, -1, 1, -1);
	}
	
	/// <summary>
	/// MarkDirty passes changedRow plus the range's row offset as column and the range's column
	/// index as count.
	/// </summary>
	public void InsertRange(int column, int count)
	{
		this.sheet.InvalidateRange(this.row, column, 1, count);
	}
	
	public void RemoveRow()
	{
		sheet.RefreshRange(row, -1, 1, -1);
	}
	
	public void RemoveRange(int column, int count)
	{
		this.sheet.RefreshRange(this.row, column, 1, count);
	}
	
	public void SetRowLocked(bool value)
	{
		this.sheet.NotifyRowFormulas(row, 1, value);
	}
	
	public void SetRowHidden(bool value)
	{
		this.sheet.DetachRowFormulas(row, 1, value);
	}
	
	/// <summary>
	/// Same pattern for every kind of dependent. The set is created on the first add. A dependent
	/// that is already present only has its suppression updated, and a new one is first marked as
	/// suppressed when suppress is true.
	/// </summary>
	public void AddObjectDependent(CalcNode node, bool suppress)
	{
		if (objectDependents == null)
		{
			objectDependents = new HashSet<CalcNode>();
		}
		if (objectDependents.Contains(node))
		{
			UpdateSuppressed(node, suppress, true);
			return;
		}
		UpdateSuppressed(node, suppress, false);
		objectDependents.Add(node);
	}
	
	/// <summary>
	/// Removing from suppressedDependents as well keeps a later re-add from inheriting the old
	/// suppression.
	/// </summary>
	public void RemoveObjectDependent(CalcNode node)
	{
		if (objectDependents != null)
		{
			objectDependents.Remove(node);
		}
		if (suppressedDependents != null)
		{
			suppressedDependents.Remove(node);
		}
	}
	
	/// <summary>
	/// Calls RemoveFromOwner on every node regardless of suppression and leaves the set itself
	/// unchanged.
	/// </summary>
	public void NotifyObjectDependents()
	{
		if (objectDependents != null)
		{
			foreach (CalcNode node in objectDependents)
			{
				node.RemoveFromOwner();
			}
		}
	}
	
	public void AddCellDependent(CellCalc cell, bool suppress)
	{
		if (cellDependents == null)
		{
			cellDependents = new HashSet<CellCalc>();
		}
		if (cellDependents.Contains(cell))
		{
			UpdateSuppressed(cell, suppress, true);
			return;
		}
		UpdateSuppressed(cell, suppress, false);
		cellDependents.Add(cell);
	}
	
	public void RemoveCellDependent(CellCalc cell)
	{
		if (cellDependents != null)
		{
			cellDependents.Remove(cell);
		}
		if (suppressedDependents != null)
		{
			suppressedDependents.Remove(cell);
		}
	}
	
	public void AddRowDependent(RowCalc rowCalc, bool suppress)
	{
		if (rowDependents == null)
		{
			rowDependents = new HashSet<RowCalc>();
		}
		if (rowDependents.Contains(rowCalc))
		{
			UpdateSuppressed(rowCalc, suppress, true);
			return;
		}
		UpdateSuppressed(rowCalc, suppress, false);
		rowDependents.Add(rowCalc);
	}
	
	public void RemoveRowDependent(RowCalc rowCalc)
	{
		if (rowDependents != null)
		{
			rowDependents.Remove(rowCalc);
		}
		if (suppressedDependents != null)
		{
			suppressedDependents.Remove(rowCalc);
		}
	}
	
	/// <summary>
	/// Each range is stored with column index 1. RemoveRangeDependent must pass the same calc and
	/// offset to match it: after AddRangeDependent(r, -2, false), RemoveRangeDependent(r, -2)
	/// removes the entry, but RemoveRangeDependent(r, 2) does nothing.
	/// </summary>
	public void AddRangeDependent(RowCalc rowCalc, int rowOffset, bool suppress)
	{
		if (rangeDependents == null)
		{
			rangeDependents = new HashSet<RowRange>();
		}
		RowRange range = new RowRange(rowCalc, rowOffset, 1);
		if (rangeDependents.Contains(range))
		{
			UpdateSuppressed(range, suppress, true);
			return;
		}
		UpdateSuppressed(range, suppress, false);
		rangeDependents.Add(range);
	}
	
	public void RemoveRangeDependent(RowCalc rowCalc, int rowOffset)
	{
		RowRange range = new RowRange(rowCalc, rowOffset, 1);
		if (rangeDependents != null)
		{
			rangeDependents.Remove(range);
		}
		if (suppressedDependents != null)
		{
			suppressedDependents.Remove(range);
		}
	}
	
	public void AddColumnDependent(ColumnCalc column, bool suppress)
	{
		if (columnDependents == null)
		{
			columnDependents = new HashSet<ColumnCalc>();
		}
		if (columnDependents.Contains(column))
		{
			UpdateSuppressed(column, suppress, true);
			return;
		}
		UpdateSuppressed(column, suppress, false);
		columnDependents.Add(column);
	}
	
	public void RemoveColumnDependent(ColumnCalc column)
	{
		if (columnDependents != null)
		{
			columnDependents.Remove(column);
		}
		if (suppressedDependents != null)
		{
			suppressedDependents.Remove(column);
		}
	}
	
	/// <summary>
	/// Invalidate on another RowCalc calls this for its row dependents and range owners.
	/// </summary>
	public void QueueRecalc()
	{
		sheet.CalcController.m_ad(this);
	}
	
	/// <summary>
	/// NotifyChangedIn calls this for row dependents, and for range owners when changedRow is -1.
	/// </summary>
	public void Calculate()
	{
		sheet.CalcController.m_u(this);
	}
	
	public void UpdateRange(int column, int count)
	{
		this.sheet.NotifyRangeRemoving(this.row, column, 1, count);
	}
	
	/// <summary>
	/// changedRow is not read. Every dependent in every set is notified, whether suppressed or not.
	/// </summary>
	public void Invalidate(int changedRow)
	{
		if (cellDependents != null)
		{
			foreach (CellCalc cell in cellDependents)
			{
				cell.RegisterCalc();
			}
		}
		if (rowDependents != null)
		{
			foreach (RowCalc rowCalc in rowDependents)
			{
				rowCalc.QueueRecalc();
			}
		}
		if (rangeDependents != null)
		{
			foreach (RowRange range in rangeDependents)
			{
				range.Calc.QueueRecalc();
			}
		}
		if (columnDependents != null)
		{
			foreach (ColumnCalc current in columnDependents)
			{
				current.RegisterCalc();
			}
		}
		if (objectDependents != null)
		{
			foreach (CalcNode current2 in objectDependents)
			{
				current2.RemoveFromOwner();
			}
		}
	}
	
	/// <summary>
	/// The last FormulaDependentInfos is cached, and GetOrCreate is called only when a dependent's
	/// sheet name differs from it. Consecutive dependents on the same sheet therefore share one
	/// lookup, and the cache carries over between the kinds. A dependent is skipped when no entry
	/// comes back.
	/// </summary>
	public void CollectFormulaDependents(Dictionary<string, FormulaDependentInfos> infos, bool includeCells, bool includeRows, bool includeColumns, bool includeObjects)
	{
		FormulaDependentInfos formulaDependentInfos = null;
		if (includeCells && cellDependents != null)
		{
			foreach (CellCalc cell in cellDependents)
			{
				if (formulaDependentInfos == null || formulaDependentInfos.ModelName != cell.SheetModel.Name)
				{
					formulaDependentInfos = FormulaDependentInfos.GetOrCreate(infos, cell.SheetModel.Name, true);
				}
				if (formulaDependentInfos != null)
				{
					formulaDependentInfos.AddCell(cell.Row, cell.Column);
				}
			}
		}
		if (includeRows && rowDependents != null)
		{
			foreach (RowCalc current in rowDependents)
			{
				if (formulaDependentInfos == null || formulaDependentInfos.ModelName != current.Sheet.Name)
				{
					formulaDependentInfos = FormulaDependentInfos.GetOrCreate(infos, current.Sheet.Name, true);
				}
				if (formulaDependentInfos != null)
				{
					formulaDependentInfos.AddRow(current.Row);
				}
			}
		}
		if (includeColumns && columnDependents != null)
		{
			foreach (ColumnCalc current2 in columnDependents)
			{
				if (formulaDependentInfos == null || formulaDependentInfos.ModelName != current2.SheetModel.Name)
				{
					formulaDependentInfos = FormulaDependentInfos.GetOrCreate(infos, current2.SheetModel.Name, true);
				}
				if (formulaDependentInfos != null)
				{
					formulaDependentInfos.AddColumn(current2.Column);
				}
			}
		}
		if (includeObjects && objectDependents != null)
		{
			foreach (CalcNode current3 in objectDependents)
			{
				if (formulaDependentInfos == null || formulaDependentInfos.ModelName != current3.Owner._b.Name)
				{
					formulaDependentInfos = FormulaDependentInfos.GetOrCreate(infos, current3.Owner._b.Name, true);
				}
				if (formulaDependentInfos != null)
				{
					formulaDependentInfos.AddObject(current3.Owner.p_a, current3.Index);
				}
			}
		}
	}
	
	/// <summary>
	/// Same as NotifyChangedIn without force, so suppressed dependents are skipped.
	/// </summary>
	public void NotifyChanged(int changedRow)
	{
		this.NotifyChangedIn(changedRow, false);
	}
	
	/// <summary>
	/// For ranges, a changedRow of -1 recalculates the whole range owner. Any other value is
	/// shifted by the range's offset and passed only when the result is not negative: with
	/// changedRow 3, offset -2 passes 1, while offset -5 gives -2 and is skipped.
	/// </summary>
	public void NotifyChangedIn(int changedRow, bool force)
	{
		if (cellDependents != null)
		{
			foreach (CellCalc current in cellDependents)
			{
				if (force || suppressedDependents == null || !suppressedDependents.Contains(current))
				{
					current.UnregisterCalc();
				}
			}
		}
		if (rowDependents != null)
		{
			foreach (RowCalc current2 in rowDependents)
			{
				if (force || suppressedDependents == null || !suppressedDependents.Contains(current2))
				{
					current2.Calculate();
				}
			}
		}
		if (rangeDependents != null)
		{
			foreach (RowRange current3 in rangeDependents)
			{
				if (force || suppressedDependents == null || !suppressedDependents.Contains(current3))
				{
					if (changedRow == -1)
					{
						current3.Calc.Calculate();
					}
					else if (changedRow + current3.RowOffset >= 0)
					{
						current3.Calc.UpdateRange(changedRow + current3.RowOffset, current3.ColumnIndex);
					}
				}
			}
		}
		if (columnDependents != null)
		{
			foreach (ColumnCalc current4 in columnDependents)
			{
				if (force || suppressedDependents == null || !suppressedDependents.Contains(current4))
				{
					current4.UnregisterCalc();
				}
			}
		}
		if (objectDependents != null)
		{
			foreach (CalcNode current5 in objectDependents)
			{
				if (force || suppressedDependents == null || !suppressedDependents.Contains(current5))
				{
					current5.QueueForRecalc();
				}
			}
		}
	}
	
	/// <summary>
	/// Mirrors ClearDirty, which undoes each step. Unlike NotifyChangedIn, there is no force flag
	/// and no special case for -1, so with changedRow -1 and offset 0 a range is skipped because -1
	/// is negative.
	/// </summary>
	public void MarkDirty(int changedRow)
	{
		if (cellDependents != null)
		{
			foreach (CellCalc current in cellDependents)
			{
				if (suppressedDependents == null || !suppressedDependents.Contains(current))
				{
					current.Lock();
				}
			}
		}
		if (rowDependents != null)
		{
			foreach (RowCalc current2 in rowDependents)
			{
				if (suppressedDependents == null || !suppressedDependents.Contains(current2))
				{
					current2.InsertRow();
				}
			}
		}
		if (rangeDependents != null)
		{
			foreach (RowRange current3 in rangeDependents)
			{
				if (suppressedDependents == null || !suppressedDependents.Contains(current3))
				{
					if (changedRow + current3.RowOffset >= 0)
					{
						current3.Calc.InsertRange(changedRow + current3.RowOffset, current3.ColumnIndex);
					}
				}
			}
		}
		if (columnDependents != null)
		{
			foreach (ColumnCalc current4 in columnDependents)
			{
				if (suppressedDependents == null || !suppressedDependents.Contains(current4))
				{
					current4.InvalidateColumn();
				}
			}
		}
		if (objectDependents != null)
		{
			foreach (CalcNode current5 in objectDependents)
			{
				if (suppressedDependents == null || !suppressedDependents.Contains(current5))
				{
					current5.IsDirty = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Reverses MarkDirty for each unsuppressed dependent, with the same offset rule for ranges.
	/// </summary>
	public void ClearDirty(int changedRow)
	{
		if (cellDependents != null)
		{
			foreach (CellCalc current in cellDependents)
			{
				if (suppressedDependents == null || !suppressedDependents.Contains(current))
				{
					current.Unlock();
				}
			}
		}
		if (rowDependents != null)
		{
			foreach (RowCalc current2 in rowDependents)
			{
				if (suppressedDependents == null || !suppressedDependents.Contains(current2))
				{
					current2.RemoveRow();
				}
			}
		}
		if (rangeDependents != null)
		{
			foreach (RowRange current3 in rangeDependents)
			{
				if (suppressedDependents == null || !suppressedDependents.Contains(current3))
				{
					if (changedRow + current3.RowOffset >= 0)
					{
						current3.Calc.RemoveRange(changedRow + current3.RowOffset, current3.ColumnIndex);
					}
				}
			}
		}
		if (columnDependents != null)
		{
			foreach (ColumnCalc current4 in columnDependents)
			{
				if (suppressedDependents == null || !suppressedDependents.Contains(current4))
				{
					current4.RefreshColumn();
				}
			}
		}
		if (objectDependents != null)
		{
			foreach (CalcNode current5 in objectDependents)
			{
				if (suppressedDependents == null || !suppressedDependents.Contains(current5))
				{
					current5.IsDirty = false;
				}
			}
		}
	}
	
	public override string ToString()
	{
		return "{RowCalc}";
	}
	
	/// <summary>
	/// A value key for a range dependent. Equality falls back to ValueType.Equals, which compares
	/// the fields one by one.
	/// </summary>
	private struct RowRange
	{
		private RowCalc calc;
		
		private int rowOffset;
		
		private int columnIndex;
		
		public RowCalc Calc => calc;

		public int RowOffset => rowOffset;

		public int ColumnIndex => columnIndex;

		public RowRange(RowCalc calc, int rowOffset, int columnIndex)
		{
			this.calc = calc;
			this.rowOffset = rowOffset;
			this.columnIndex = columnIndex;
		}
		
		/// <summary>
		/// Mixes the fields with factor 31 so that equal triples hash alike: calc hash h, offset 2
		/// and column 1 give 31*(31*h+2)+1.
		/// </summary>
		public override int GetHashCode()
		{
			int num = this.calc.GetHashCode();
			num = 31 * num + this.rowOffset;
			return 31 * num + this.columnIndex;
		}
	}
}
