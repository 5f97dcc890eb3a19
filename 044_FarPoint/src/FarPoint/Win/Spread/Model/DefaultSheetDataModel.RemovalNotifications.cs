/*
 * Prepares calculation state before cells, rows or columns are removed, pushes change notices to
 * dependents when a range is reset, and resolves custom names to reference expressions. The
 * removing methods walk the sparse formula stores and hand calc objects for the affected span to
 * calcContext's Link methods, passing true to the object getters. The reset methods walk the
 * formula index stores instead, pass false, and only notify calc objects that come back non-null.
 * InvalidateRange and RefreshRange are a Lock/Unlock pair over existing cell objects. The
 * SetFormula overloads each add one default and end in ApplyExpression.
 */
using System;
namespace FarPoint.Win.Spread.Model
{
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, System.Runtime.Serialization.ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker
	{
		internal void NotifyRangeRemoving(int row, int column, int rowCount, int columnCount)
		{
			// Only rows that hold cell formulas are visited, and the walk ends when the store
			// returns -1 or a row past the span. For example, row 5 with rowCount 3 stops before
			// row 8.
			int r = cellFormulas2.GetNextRow(row);
			int col;
			CellCalc cell;
			while (r != -1 && r < row + rowCount)
			{
				col = cellFormulas2.GetNextColumn(r, column);
				while (col != -1 && col < column + columnCount)
				{
					// The store may still answer null at a visited position, so empty slots are
					// skipped.
					if (cellFormulas2[r, col] != null)
					{
						cell = GetCellObject(r, col, true);
						this.calcContext.LinkCell(cell);
					}
					col = cellFormulas2.FindNextColumn(r, col);
				}
				r = cellFormulas2.FindNextRow(r);
			}
			// A row formula covers the whole row, so each cell of the removed columns in that row
			// is linked one by one. A span three columns wide links three cells per formula row.
			int formulaRow = rowFormulas3.GetNonNullAtOrAfter(row);
			int c;
			CellCalc rowCell;
			while (formulaRow != -1 && formulaRow < row + rowCount)
			{
				if (rowFormulas3[formulaRow] != null)
				{
					for (c = column; c < column + columnCount; c++)
					{
						rowCell = GetCellObject(formulaRow, c, true);
						this.calcContext.LinkCell(rowCell);
					}
				}
				formulaRow = rowFormulas3.GetNextNonNull(formulaRow);
			}
			// This mirrors the row-formula pass: each column formula inside the span links every
			// row cell of the span in that column.
			int formulaColumn = columnFormulas2.GetNonNullAtOrAfter(column);
			while (formulaColumn != -1 && formulaColumn < column + columnCount)
			{
				if (columnFormulas2[formulaColumn] != null)
				{
					for (int rr = row; rr < row + rowCount; rr++)
					{
						CellCalc columnCell = GetCellObject(rr, formulaColumn, true);
						this.calcContext.LinkCell(columnCell);
					}
				}
				formulaColumn = columnFormulas2.GetNextNonNull(formulaColumn);
			}
		}
		
		internal void NotifyRowsRemoving(int row, int count)
		{
			// Unlike NotifyRangeRemoving, this links the whole row calc object once, not one
			// object per cell.
			int r = rowFormulas3.GetNonNullAtOrAfter(row);
			while (r != -1 && r < row + count)
			{
				if (rowFormulas3[r] != null)
				{
					RowCalc rowCalc = GetRowObject(r, true);
					this.calcContext.LinkRow(rowCalc);
				}
				r = rowFormulas3.GetNextNonNull(r);
			}
		}
		
		internal void NotifyColumnsRemoving(int column, int count)
		{
			int c = columnFormulas2.GetNonNullAtOrAfter(column);
			while (c != -1 && c < column + count)
			{
				if (columnFormulas2[c] != null)
				{
					ColumnCalc columnCalc = GetColumnObject(c, true);
					this.calcContext.LinkColumn(columnCalc);
				}
				c = columnFormulas2.GetNextNonNull(c);
			}
		}
		
		/// <summary>
		/// Reads the index stores rather than the formula stores. It notifies only calc objects
		/// that already exist, so a range with no formulas produces no notices.
		/// </summary>
		private void ResetRange(int row, int column, int rowCount, int columnCount)
		{
			int c = this.columnFormulaIndex.GetNonNullAtOrAfter(column);
			ColumnCalc columnCalc;
			int rr;
			while (c != -1 && c < column + columnCount)
			{
				columnCalc = GetColumnObject(c, false);
				if (columnCalc != null)
				{
					// Column formulas are notified once per row in the span. Row formulas below
					// get one NotifyChanged per column.
					for (rr = row; rr < row + rowCount; rr++)
					{
						columnCalc.NotifyDependents(rr);
					}
				}
				c = this.columnFormulaIndex.GetNextNonNull(c);
			}
			int r = rowFormulaIndex.GetNonNullAtOrAfter(row);
			RowCalc rowCalc;
			int cc;
			while (r != -1 && r < row + rowCount)
			{
				rowCalc = GetRowObject(r, false);
				if (rowCalc != null)
				{
					for (cc = column; cc < column + columnCount; cc++)
					{
						rowCalc.NotifyChanged(cc);
					}
				}
				r = rowFormulaIndex.GetNextNonNull(r);
			}
			int cellRow = formulaCellIndex.GetNextRow(row);
			while (cellRow != -1 && cellRow < row + rowCount)
			{
				int cellColumn = formulaCellIndex.GetNextColumn(cellRow, column);
				while (cellColumn != -1 && cellColumn < column + columnCount)
				{
					CellCalc cell = GetCellObject(cellRow, cellColumn, false);
					if (cell != null)
					{
						cell.NotifyDependents();
					}
					cellColumn = formulaCellIndex.FindNextColumn(cellRow, cellColumn);
				}
				cellRow = formulaCellIndex.FindNextRow(cellRow);
			}
			// ChangeTracker is optional, and the cell-level notices above are sent whether or not
			// it is set.
			if (this.ChangeTracker != null)
			{
				this.ChangeTracker.InvalidateDependentsInRange(row, column, rowCount, columnCount);
			}
		}
		
		private void ResetRows(int row, int count)
		{
			// Every row in the span is probed, not only indexed rows, and -1 is passed instead of
			// a column index.
			for (int r = row;r < row + count;r++)
			{
				RowCalc rowCalc = GetRowObject(r, false);
				if (rowCalc != null)
				{
					rowCalc.NotifyChanged(-1);
				}
			}
		}
		
		private void ResetColumns(int column, int count)
		{
			for (int c = column;c < column + count;c++)
			{
				ColumnCalc columnCalc = GetColumnObject(c, false);
				if (columnCalc != null)
				{
					columnCalc.NotifyDependents(-1);
				}
			}
		}
		
		internal void InvalidateRange(int row, int column, int rowCount, int columnCount)
		{
			// -1 widens a dimension to the whole sheet. For example, row -1 with column 2 and
			// columnCount 1 visits rows 0 to RowCount-1 in column 2.
			if (row == -1)
			{
				row = 0;
				rowCount = this.RowCount;
			}
			if (column == -1)
			{
				column = 0;
				columnCount = this.ColumnCount;
			}
			// The cost is rowCount times columnCount lookups, even when few cells have calc
			// objects.
			for (int r = row; r < row + rowCount; r++)
			{
				for (int c = column; c < column + columnCount; c++)
				{
					CellCalc cell = GetCellObject(r, c, false);
					if (cell != null)
					{
						cell.Lock();
					}
				}
			}
		}
		
		/// <summary>
		/// Undoes InvalidateRange with the same -1 widening, so both calls must get the same
		/// arguments to unlock exactly the cells that were locked.
		/// </summary>
		internal void RefreshRange(int row, int column, int rowCount, int columnCount)
		{
			if (row == -1)
			{
				row = 0;
				rowCount = this.RowCount;
			}
			if (column == -1)
			{
				column = 0;
				columnCount = this.ColumnCount;
			}
			for (int r = row; r < row + rowCount; r++)
			{
				for (int c = column; c < column + columnCount; c++)
				{
					CellCalc cell = GetCellObject(r, c, false);
					if (cell != null)
					{
						cell.Unlock();
					}
				}
			}
		}

		/// <summary>
		/// Counts the cells a range covers and compares that count with 127. A row of -1 is tested
		/// first, so only columnCount counts when both are -1. For example, 10 by 13 gives 130 and
		/// returns true; 127 cells returns false.
		/// </summary>
		private bool IsLargeRange(int row, int column, int rowCount, int columnCount)
		{
			if (row == -1)
			{
				return columnCount > 127;
			}
			if (column == -1)
			{
				return rowCount > 127;
			}
			return rowCount * columnCount > 127;
		}
		
		/// <summary>
		/// Plain and external cell or range expressions come back unchanged, and names are followed
		/// recursively until one of these is reached. A cycle, a name that is not found, or any
		/// other expression type yields null. activeNameKeys holds the names being followed, and
		/// every Add is matched by a Remove before returning.
		/// </summary>
		private FarPoint.CalcEngine.Expression ResolveNameExpression(FarPoint.CalcEngine.Expression expression)
		{
			if (expression is FarPoint.CalcEngine.CellExpression || expression is FarPoint.CalcEngine.ExternalCellExpression || expression is FarPoint.CalcEngine.RangeExpression || expression is FarPoint.CalcEngine.ExternalRangeExpression)
			{
				return expression;
			}
			if (expression is FarPoint.CalcEngine.ExternalNameExpression)
			{
				FarPoint.CalcEngine.ExternalNameExpression externalName = (FarPoint.CalcEngine.ExternalNameExpression)expression;
				NameKey externalKey = new NameKey(externalName.Name, externalName.Source);
				// A key that is already active means a cycle, for example A refers to B and B
				// refers to A, so resolution stops with null.
				if (this.activeNameKeys.Contains(externalKey))
				{
					return null;
				}
				this.activeNameKeys.Add(externalKey);
				DefaultSheetDataModel sourceModel = this.calcContext.ToSheet(externalName.Source);
				if (sourceModel != null)
				{
					// A name with no model-scope value in the source sheet falls back to this
					// sheet's GetCustomName.
					FarPoint.CalcEngine.Expression nameValue = sourceModel.GetModelScopeCustomName(externalName.Name);
					if (nameValue == null)
					{
						nameValue = this.GetCustomName(externalName.Name);
					}
					if (nameValue == null)
					{
						this.activeNameKeys.Remove(externalKey);
						return null;
					}
					FarPoint.CalcEngine.Expression externalResult = this.ResolveNameExpression(nameValue);
					this.activeNameKeys.Remove(externalKey);
					return externalResult;
				}
				this.activeNameKeys.Remove(externalKey);
				return null;
			}
			else
			{
				if (expression is FarPoint.CalcEngine.NameExpression)
				{
					FarPoint.CalcEngine.NameExpression name = (FarPoint.CalcEngine.NameExpression)expression;
					NameKey key;
					FarPoint.CalcEngine.Expression value = null;
					// Only the outermost name is checked at model scope, where its key carries
					// this as the source. Nested names always use a null source. So a model-scope
					// A whose value is a name A gets the keys (A,this) and then (A,null), and the
					// inner one is resolved through GetCustomName instead of being treated as a
					// cycle.
					if (this.activeNameKeys.Count == 0)
					{
						value = GetModelScopeCustomName(name.Name);
						if ((value == null))
						{
							key = new NameKey(name.Name, null);
						}
						else
						{
							key = new NameKey(name.Name, this);
						}
					}
					else
					{
						key = new NameKey(name.Name, null);
					}
					if (this.activeNameKeys.Contains(key))
					{
						return null;
					}
					this.activeNameKeys.Add(key);
					if (value == null)
					{
						value = this.GetCustomName(name.Name);
					}
					if (value == null)
					{
						this.activeNameKeys.Remove(key);
						return null;
					}
					FarPoint.CalcEngine.Expression result = this.ResolveNameExpression(value);
					this.activeNameKeys.Remove(key);
					return result;
				}
				return null;
			}
		}
		
		/// <summary>
		/// The chain passes a null node, null ranges and external references, a null target, -2 for
		/// both hints, false for extraFlag, and false for ApplyExpression's last two arguments.
		/// </summary>
		internal void SetFormula2(int row, int column, FarPoint.CalcEngine.Expression expression, bool flag)
		{
			this.SetFormulaWithReferences(row, column, null, expression, flag, null, null);
		}
		
		internal void SetFormulaWithReferences(int row, int column, CalcNode node, FarPoint.CalcEngine.Expression expression, bool flag, System.Collections.Generic.List<CellRange> ranges, System.Collections.Generic.List<FarPoint.CalcEngine.ExternalReferenceExpression> externalReferences)
		{
			this.SetFormulaWithTarget(row, column, node, expression, flag, ranges, externalReferences, null);
		}
		
		internal void SetFormulaWithTarget(int row, int column, CalcNode node, FarPoint.CalcEngine.Expression expression, bool flag, System.Collections.Generic.List<CellRange> ranges, System.Collections.Generic.List<FarPoint.CalcEngine.ExternalReferenceExpression> externalReferences, object target)
		{
			// -2 fills both hint arguments when the caller gives none.
			this.SetFormulaWithRange(row, column, node, expression, flag, ranges, externalReferences, target, -2, -2);
		}
		
		internal void SetFormulaWithRange(int row, int column, CalcNode node, FarPoint.CalcEngine.Expression expression, bool flag, System.Collections.Generic.List<CellRange> ranges, System.Collections.Generic.List<FarPoint.CalcEngine.ExternalReferenceExpression> externalReferences, object target, int rowHint, int columnHint)
		{
			this.SetFormulaWithFlags(row, column, node, expression, flag, ranges, externalReferences, target, rowHint, columnHint, false);
		}
		
		internal void SetFormulaWithFlags(int row, int column, CalcNode node, FarPoint.CalcEngine.Expression expression, bool flag, System.Collections.Generic.List<CellRange> ranges, System.Collections.Generic.List<FarPoint.CalcEngine.ExternalReferenceExpression> externalReferences, object target, int rowHint, int columnHint, bool extraFlag)
		{
			this.ApplyExpression(row, column, node, expression, flag, ranges, externalReferences, target, rowHint, columnHint, extraFlag, false, false);
		}
    }
}
