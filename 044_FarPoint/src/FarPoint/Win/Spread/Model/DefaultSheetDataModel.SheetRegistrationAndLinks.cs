/*
 * Tracks the sheets that share one calculation context and drives their recalculation and formula
 * adjustment. Pending work is held in ten intrusive doubly linked lists, threaded through link
 * fields on the cell, row, column and span nodes, each with its own head and tail field here. Link
 * methods append at the tail and walks go from the head toward the tail, so nodes appended during
 * a walk are still reached by it. Recalculate2 drains the recalc, row and column lists into one
 * cell list, marks and recalculates those cells in passes, and then notifies the clean spans.
 * AdjustExpression and AdjustAllFormulas rewrite row references in named, cell, row and column
 * formulas after rows shift by a count at an index.
 */
using System;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Design;
using System.Drawing.Design;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Data;

namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// Contains a table of cells.
	/// </summary>
	public partial class DefaultSheetDataModel
	{
		internal partial class CalcSettings
		{
			/// <summary>
			/// A sheet already in Sheets is skipped as a whole, so calling this twice does not
			/// enter its table names a second time. Each table of the sheet is entered into
			/// reservedNames under its Name.
			/// </summary>
			public void RegisterSheet(DefaultSheetDataModel model)
			{
				if (!this.Sheets.Contains(model))
				{
					this.Sheets.Add(model);
                    // The model must implement ITableModelSupport, or this cast throws
                    // InvalidCastException.
                    ITableModelSupport iTMS = (ITableModelSupport)model;
                    if (iTMS.TableRangeManager != null)
                    {
                        Hashtable ht = iTMS.TableRangeManager.GetTables();
                        if (ht != null && ht.Count > 0)
                        {
                            foreach (ITableRange item in iTMS.TableRangeManager.GetTables().Values)
                                reservedNames.Add(item.Name, item);
                        }

                    }
                }
			}

			/// <summary>
			/// Removes the sheet's table names from reservedNames, using the keys of the table
			/// hashtable, then unlinks every node that belongs to the sheet from the cell, row and
			/// column lists, and finally drops the sheet from Sheets.
			/// </summary>
			public void UnregisterSheet(DefaultSheetDataModel model)
			{
                ITableModelSupport iTMS = (ITableModelSupport)model;
                if (iTMS.TableRangeManager != null)
                {
                    Hashtable ht = iTMS.TableRangeManager.GetTables();
                    if (ht != null && ht.Count > 0)
                    {
                        foreach (string key in ht.Keys)
                            reservedNames.Remove(key);
                    }

                }
				// Each walk saves the following node before unlinking, because the unlink methods
				// clear that link and the walk would otherwise stop at the first removed node.
				CellCalc nextCell = null;
				for (CellCalc cell = this.cellHead; cell != null; cell = nextCell)
				{
					nextCell = cell.Left;
					if (cell.SheetModel == model)
					{
						UnlinkCell(cell);
					}
				}
				RowCalc nextRow = null;
				for (RowCalc rowCalc = this.rowHead; rowCalc != null; rowCalc = nextRow)
				{
					nextRow = rowCalc.PrevSibling;
					if (rowCalc.Sheet == model)
					{
						UnlinkRow(rowCalc);
					}
				}
				ColumnCalc nextColumn = null;
				for (ColumnCalc columnCalc = this.columnHead; columnCalc != null; columnCalc = nextColumn)
				{
					nextColumn = columnCalc.Up;
					if (columnCalc.SheetModel == model)
					{
						UnlinkColumn(columnCalc);
					}
				}
				this.Sheets.Remove(model);
			}

			/// <summary>
			/// Returns null for any object that is not a DefaultSheetDataModel, including null, so
			/// callers can test the result instead of catching a cast failure.
			/// </summary>
			public DefaultSheetDataModel ToSheet(object obj)
			{
				return obj as DefaultSheetDataModel;
			}

			/// <summary>
			/// The new style is always stored, but formula managers are told of pending changes
			/// only while revision is zero.
			/// </summary>
			[DefaultValue(ReferenceStyle.A1)]
			public ReferenceStyle ActiveReferenceStyle
			{
				get { return this.referenceStyle; }
				set
				{
					this.referenceStyle = value;
					if (this.revision == 0)
					{
						foreach (DefaultSheetDataModel item in this.Sheets)
						{
							// Every formula manager of every registered sheet is notified, because
							// formulas on any of them may need to be reread in the new reference
							// style.
							foreach (FormulaManager formulaManager in item.expressionConsumers.Values)
							{
								formulaManager.NotifyPendingChanges();
							}
						}
					}
				}
			}

			/// <summary>
			/// Setting the same value again does nothing. Only a change from off to on runs
			/// Recalculate2, so work queued while it was off is computed at that point.
			/// </summary>
			[DefaultValue(true)]
			public bool AutoRecalc
			{
				get { return this.autoRecalc; }
				set
				{
					if (this.autoRecalc != value)
					{
						this.autoRecalc = value;
						if (this.autoRecalc)
						{
							Recalculate2();
						}
					}
				}
			}

			/// <summary>
			/// Backed by the isDirty field, which Recalculate2 checks before running its iterative
			/// passes over cells that are still left after normal recalculation.
			/// </summary>
			[DefaultValue(false)]
			public bool EnableIteration
			{
				get { return this.isDirty; }
				set { this.isDirty = value; }
			}

			/// <summary>
			/// Accepted range is 1 to 32767 inclusive. Anything outside throws without changing the
			/// stored count.
			/// </summary>
			[DefaultValue(1)]
			public int MaxIterations
			{
				get { return this.maxIterations; }
				set
				{
					if (value < 1 || 32767 < value)
					{
						throw new ArgumentOutOfRangeException();
					}
					this.maxIterations = value;
				}
			}

			/// <summary>
			/// Zero is allowed. Since a difference is never below zero, a zero threshold makes
			/// every iterative pass run until MaxIterations is reached.
			/// </summary>
			[DefaultValue(0.001)]
			public double MaximumChange2
			{
				get { return this.maximumChange; }
				set
				{
					if (value < 0)
					{
						throw new ArgumentOutOfRangeException();
					}
					this.maximumChange = value;
				}
			}

			/// <summary>
			/// A listed cell always has a non-null Right unless it is the head, so an unlinked
			/// cell, whose Right is cleared, tests false.
			/// </summary>
			internal bool ContainsCell(CellCalc cell)
			{
				return cell.Right != null || cell == this.cellHead;
			}

			/// <summary>
			/// Appends at the tail. Right points back toward the head and Left forward toward the
			/// tail, so walks from cellHead follow Left.
			/// </summary>
			internal void LinkCell(CellCalc cell)
			{
				// Null cells, cells already listed, and cells whose row or column lies outside the
				// sheet's current size are ignored.
				if (cell != null && !this.ContainsCell(cell) && cell.Row < cell.SheetModel.RowCount && cell.Column < cell.SheetModel.ColumnCount)
				{
					if (this.cellLinksByColumn != null)
					{
						this.cellLinksByColumn.Left = cell;
					}
					else
					{
						this.cellHead = cell;
					}
					cell.Right = this.cellLinksByColumn;
					cell.Left = null;
					this.cellLinksByColumn = cell;
				}
			}

			/// <summary>
			/// Splices the cell out by joining its neighbours. If the cell was the head or the
			/// tail, that end field moves to the neighbour instead.
			/// </summary>
			internal void UnlinkCell(CellCalc cell)
			{
				if (this.ContainsCell(cell))
				{
					CellCalc previous = cell.Right;
					CellCalc next = cell.Left;
					if (previous != null)
					{
						previous.Left = next;
					}
					else
					{
						this.cellHead = next;
					}
					if (next != null)
					{
						next.Right = previous;
					}
					else
					{
						this.cellLinksByColumn = previous;
					}
					// Both links are cleared so ContainsCell reports false and the cell can be
					// linked again later.
					cell.Right = null;
					cell.Left = null;
				}
			}

			/// <summary>
			/// The span list uses NextInRow toward the head and PrevInRow toward the tail, with
			/// rowRangeCache as head and columnRangeCache as tail.
			/// </summary>
			internal bool ContainsSpan(CalcNode node)
			{
				return node.NextInRow != null || node == this.rowRangeCache;
			}

			/// <summary>
			/// Unlike the cell, row and column lists, spans are linked without any check against
			/// sheet bounds.
			/// </summary>
			internal void LinkSpan(CalcNode node)
			{
				if (node != null && !this.ContainsSpan(node))
				{
					if (this.columnRangeCache != null)
					{
						this.columnRangeCache.PrevInRow = node;
					}
					else
					{
						this.rowRangeCache = node;
					}
					node.NextInRow = this.columnRangeCache;
					node.PrevInRow = null;
					this.columnRangeCache = node;
				}
			}

			internal void UnlinkSpan(CalcNode node)
			{
				if (this.ContainsSpan(node))
				{
					CalcNode previous = node.NextInRow;
					CalcNode next = node.PrevInRow;
					if (previous != null)
					{
						previous.PrevInRow = next;
					}
					else
					{
						this.rowRangeCache = next;
					}
					if (next != null)
					{
						next.NextInRow = previous;
					}
					else
					{
						this.columnRangeCache = previous;
					}
					node.NextInRow = null;
					node.PrevInRow = null;
				}
			}

			/// <summary>
			/// The block list links through Ahead2 toward the head and Behind2 toward the tail,
			/// with blockHead and blockTail as its ends.
			/// </summary>
			internal bool ContainsBlock(CalcNode node)
			{
				return node.Ahead2 != null || node == this.blockHead;
			}

			internal void LinkBlock(CalcNode node)
			{
				if (node != null && !this.ContainsBlock(node))
				{
					if (this.blockTail != null)
					{
						this.blockTail.Behind2 = node;
					}
					else
					{
						this.blockHead = node;
					}
					node.Ahead2 = this.blockTail;
					node.Behind2 = null;
					this.blockTail = node;
				}
			}

			internal void UnlinkBlock(CalcNode node)
			{
				if (this.ContainsBlock(node))
				{
					CalcNode previous = node.Ahead2;
					CalcNode next = node.Behind2;
					if (previous != null)
					{
						previous.Behind2 = next;
					}
					else
					{
						this.blockHead = next;
					}
					if (next != null)
					{
						next.Ahead2 = previous;
					}
					else
					{
						this.blockTail = previous;
					}
					node.Ahead2 = null;
					node.Behind2 = null;
				}
			}

			/// <summary>
			/// The row list links through NextSibling toward the head and PrevSibling toward the
			/// tail, with rowHead and rowLinksByColumn as its ends.
			/// </summary>
			internal bool ContainsRow(RowCalc rowCalc)
			{
				return rowCalc.NextSibling != null || rowCalc == this.rowHead;
			}

			internal void LinkRow(RowCalc rowCalc)
			{
				// Rows at or past the sheet's RowCount are not linked.
				if (rowCalc != null && !this.ContainsRow(rowCalc) && rowCalc.Row < rowCalc.Sheet.RowCount)
				{
					if (this.rowLinksByColumn != null)
					{
						this.rowLinksByColumn.PrevSibling = rowCalc;
					}
					else
					{
						this.rowHead = rowCalc;
					}
					rowCalc.NextSibling = this.rowLinksByColumn;
					rowCalc.PrevSibling = null;
					this.rowLinksByColumn = rowCalc;
				}
			}

			internal void UnlinkRow(RowCalc rowCalc)
			{
				if (this.ContainsRow(rowCalc))
				{
					RowCalc previous = rowCalc.NextSibling;
					RowCalc next = rowCalc.PrevSibling;
					if (previous != null)
					{
						previous.PrevSibling = next;
					}
					else
					{
						this.rowHead = next;
					}
					if (next != null)
					{
						next.NextSibling = previous;
					}
					else
					{
						this.rowLinksByColumn = previous;
					}
					rowCalc.NextSibling = null;
					rowCalc.PrevSibling = null;
				}
			}

			/// <summary>
			/// The column list links through Down toward the head and Up toward the tail, with
			/// columnHead and columnTail as its ends.
			/// </summary>
			internal bool ContainsColumn(ColumnCalc columnCalc)
			{
				return columnCalc.Down != null || columnCalc == this.columnHead;
			}

			internal void LinkColumn(ColumnCalc columnCalc)
			{
				// Columns at or past the sheet's ColumnCount are not linked.
				if (columnCalc != null && !this.ContainsColumn(columnCalc) && columnCalc.Column < columnCalc.SheetModel.ColumnCount)
				{
					if (this.columnTail != null)
					{
						this.columnTail.Up = columnCalc;
					}
					else
					{
						this.columnHead = columnCalc;
					}
					columnCalc.Down = this.columnTail;
					columnCalc.Up = null;
					this.columnTail = columnCalc;
				}
			}

			internal void UnlinkColumn(ColumnCalc columnCalc)
			{
				if (this.ContainsColumn(columnCalc))
				{
					ColumnCalc previous = columnCalc.Down;
					ColumnCalc next = columnCalc.Up;
					if (previous != null)
					{
						previous.Up = next;
					}
					else
					{
						this.columnHead = next;
					}
					if (next != null)
					{
						next.Down = previous;
					}
					else
					{
						this.columnTail = previous;
					}
					columnCalc.Down = null;
					columnCalc.Up = null;
				}
			}

			/// <summary>
			/// The dirty cell list uses the Down and Up links, separate from Right and Left, so one
			/// cell can be in this list and the recalculation cell list at once.
			/// </summary>
			internal bool ContainsDirtyCell(CellCalc cell)
			{
				return cell.Down != null || cell == this.cellQueue;
			}

			/// <summary>
			/// Queues a cell whose formula AdjustAllFormulas will rewrite. The same bounds check as
			/// LinkCell applies.
			/// </summary>
			internal void LinkDirtyCell(CellCalc cell)
			{
				if (cell != null && !this.ContainsDirtyCell(cell) && cell.Row < cell.SheetModel.RowCount && cell.Column < cell.SheetModel.ColumnCount)
				{
					if (this.cellsByColumn != null)
					{
						this.cellsByColumn.Up = cell;
					}
					else
					{
						this.cellQueue = cell;
					}
					cell.Down = this.cellsByColumn;
					cell.Up = null;
					this.cellsByColumn = cell;
				}
			}

			internal void UnlinkDirtyCell(CellCalc cell)
			{
				if (this.ContainsDirtyCell(cell))
				{
					CellCalc previous = cell.Down;
					CellCalc next = cell.Up;
					if (previous != null)
					{
						previous.Up = next;
					}
					else
					{
						this.cellQueue = next;
					}
					if (next != null)
					{
						next.Down = previous;
					}
					else
					{
						this.cellsByColumn = previous;
					}
					cell.Down = null;
					cell.Up = null;
				}
			}

			/// <summary>
			/// The dirty row list uses NextRow and PrevRow, separate from the sibling links of the
			/// row list, with rowQueue as head and dirtyRowTail as tail.
			/// </summary>
			internal bool ContainsDirtyRow(RowCalc rowCalc)
			{
				return rowCalc.NextRow != null || rowCalc == this.rowQueue;
			}

			internal void LinkDirtyRow(RowCalc rowCalc)
			{
				if (rowCalc != null && !this.ContainsDirtyRow(rowCalc) && rowCalc.Row < rowCalc.Sheet.RowCount)
				{
					if (this.dirtyRowTail != null)
					{
						this.dirtyRowTail.PrevRow = rowCalc;
					}
					else
					{
						this.rowQueue = rowCalc;
					}
					rowCalc.NextRow = this.dirtyRowTail;
					rowCalc.PrevRow = null;
					this.dirtyRowTail = rowCalc;
				}
			}

			internal void UnlinkDirtyRow(RowCalc rowCalc)
			{
				if (this.ContainsDirtyRow(rowCalc))
				{
					RowCalc previous = rowCalc.NextRow;
					RowCalc next = rowCalc.PrevRow;
					if (previous != null)
					{
						previous.PrevRow = next;
					}
					else
					{
						this.rowQueue = next;
					}
					if (next != null)
					{
						next.NextRow = previous;
					}
					else
					{
						this.dirtyRowTail = previous;
					}
					rowCalc.NextRow = null;
					rowCalc.PrevRow = null;
				}
			}

			/// <summary>
			/// The dirty column list uses Right and Left, separate from Down and Up, with
			/// columnQueue as head and dirtyColumnTail as tail.
			/// </summary>
			internal bool ContainsDirtyColumn(ColumnCalc columnCalc)
			{
				return columnCalc.Right != null || columnCalc == this.columnQueue;
			}

			internal void LinkDirtyColumn(ColumnCalc columnCalc)
			{
				if (columnCalc != null && !this.ContainsDirtyColumn(columnCalc) && columnCalc.Column < columnCalc.SheetModel.ColumnCount)
				{
					if (this.dirtyColumnTail != null)
					{
						this.dirtyColumnTail.Left = columnCalc;
					}
					else
					{
						this.columnQueue = columnCalc;
					}
					columnCalc.Right = this.dirtyColumnTail;
					columnCalc.Left = null;
					this.dirtyColumnTail = columnCalc;
				}
			}

			internal void UnlinkDirtyColumn(ColumnCalc columnCalc)
			{
				if (this.ContainsDirtyColumn(columnCalc))
				{
					ColumnCalc previous = columnCalc.Right;
					ColumnCalc next = columnCalc.Left;
					if (previous != null)
					{
						previous.Left = next;
					}
					else
					{
						this.columnQueue = next;
					}
					if (next != null)
					{
						next.Right = previous;
					}
					else
					{
						this.dirtyColumnTail = previous;
					}
					columnCalc.Right = null;
					columnCalc.Left = null;
				}
			}

			/// <summary>
			/// The recalc cell list uses Next and Prior, a third set of links on a cell, with
			/// cellRefs as head and cellRefsByColumn as tail.
			/// </summary>
			internal bool ContainsRecalcCell(CellCalc cell)
			{
				return cell.Next != null || cell == this.cellRefs;
			}

			internal void LinkRecalcCell(CellCalc cell)
			{
				if (cell != null && !this.ContainsRecalcCell(cell) && cell.Row < cell.SheetModel.RowCount && cell.Column < cell.SheetModel.ColumnCount)
				{
					if (this.cellRefsByColumn != null)
					{
						this.cellRefsByColumn.Prior = cell;
					}
					else
					{
						this.cellRefs = cell;
					}
					cell.Next = this.cellRefsByColumn;
					cell.Prior = null;
					this.cellRefsByColumn = cell;
				}
			}

			internal void UnlinkRecalcCell(CellCalc cell)
			{
				if (this.ContainsRecalcCell(cell))
				{
					CellCalc previous = cell.Next;
					CellCalc next = cell.Prior;
					if (previous != null)
					{
						previous.Prior = next;
					}
					else
					{
						this.cellRefs = next;
					}
					if (next != null)
					{
						next.Next = previous;
					}
					else
					{
						this.cellRefsByColumn = previous;
					}
					cell.Next = null;
					cell.Prior = null;
				}
			}

			/// <summary>
			/// The recalc span list uses NextInColumn and PrevInColumn, with rangeCache as head and
			/// dependencyCache as tail.
			/// </summary>
			internal bool ContainsRecalcSpan(CalcNode node)
			{
				return node.NextInColumn != null || node == this.rangeCache;
			}

			internal void LinkRecalcSpan(CalcNode node)
			{
				if (node != null && !this.ContainsRecalcSpan(node))
				{
					if (this.dependencyCache != null)
					{
						this.dependencyCache.PrevInColumn = node;
					}
					else
					{
						this.rangeCache = node;
					}
					node.NextInColumn = this.dependencyCache;
					node.PrevInColumn = null;
					this.dependencyCache = node;
				}
			}

			internal void UnlinkRecalcSpan(CalcNode node)
			{
				if (this.ContainsRecalcSpan(node))
				{
					CalcNode previous = node.NextInColumn;
					CalcNode next = node.PrevInColumn;
					if (previous != null)
					{
						previous.PrevInColumn = next;
					}
					else
					{
						this.rangeCache = next;
					}
					if (next != null)
					{
						next.NextInColumn = previous;
					}
					else
					{
						this.dependencyCache = previous;
					}
					node.NextInColumn = null;
					node.PrevInColumn = null;
				}
			}

			/// <summary>
			/// Converts both values to double and returns the absolute difference. Types other than
			/// double, float, int, short, uint and ushort, including null, strings, long, byte and
			/// decimal, count as 0.
			/// </summary>
			private static double CellValueDifference(object obj, object obj2)
			{
				double num1 = 0.0;
				double num2 = 0.0;
				if (obj is double)
				{
					num1 = (double)obj;
				}
				else if (obj is float)
				{
					num1 = (float)obj;
				}
				else if (obj is int)
				{
					num1 = (int)obj;
				}
				else if (obj is short)
				{
					num1 = (short)obj;
				}
				else if (obj is uint)
				{
					num1 = (uint)obj;
				}
				else if (obj is ushort)
				{
					num1 = (ushort)obj;
				}
				if (obj2 is double)
				{
					num2 = (double)obj2;
				}
				else if (obj2 is float)
				{
					num2 = (float)obj2;
				}
				else if (obj2 is int)
				{
					num2 = (int)obj2;
				}
				else if (obj2 is short)
				{
					num2 = (short)obj2;
				}
				else if (obj2 is uint)
				{
					num2 = (uint)obj2;
				}
				else if (obj2 is ushort)
				{
					num2 = (ushort)obj2;
				}
				// For example, an int 2 and the string "x" give |0 - 2| = 2, while 1.0 and 1.0005
				// give 0.0005.
				return Math.Abs(num2 - num1);
			}

			/// <summary>
			/// Resets the head and tail fields of all ten lists. Link fields on the nodes
			/// themselves are left as they are.
			/// </summary>
			public void ClearLists()
			{
				this.rangeCache = null;
				this.dependencyCache = null;
				this.cellRefs = null;
				this.cellRefsByColumn = null;
				this.cellQueue = null;
				this.cellsByColumn = null;
				this.rowQueue = null;
				this.dirtyRowTail = null;
				this.columnQueue = null;
				this.dirtyColumnTail = null;
				this.cellHead = null;
				this.cellLinksByColumn = null;
				this.rowHead = null;
				this.rowLinksByColumn = null;
				this.columnHead = null;
				this.columnTail = null;
				this.blockHead = null;
				this.blockTail = null;
			}

			/// <summary>
			/// Runs the recalculation in order: drain pending lists into the cell list, spread
			/// changes to dependents, reset lock depth and span flags, mark cells dirty,
			/// recalculate in passes, optionally iterate, then notify clean spans.
			/// </summary>
			public void Recalculate2()
			{
				// When isCalcEnabled is set, nothing is recalculated and every list keeps its
				// contents.
				if (this.isCalcEnabled)
				{
					return;
				}
				CellCalc next = null;
				bool flag = false;
				// Each pass unlinks the current head, which moves cellRefs on. The loop therefore
				// ends even when LinkCell refuses a cell that is out of bounds.
				while (this.cellRefs != null)
				{
					this.LinkCell(this.cellRefs);
					this.UnlinkRecalcCell(this.cellRefs);
				}
				while (this.rangeCache != null)
				{
					this.LinkSpan(this.rangeCache);
					this.UnlinkRecalcSpan(this.rangeCache);
				}
				CalcNode nextNode;
				List<DefaultSheetDataModel> list;
				// Every queued row is expanded into one cell per column of its sheet, with the
				// cell object created where missing, and then unlinked. Columns are expanded the
				// same way into one cell per row.
				while (this.rowHead != null)
				{
					DefaultSheetDataModel dataModel = this.rowHead.Sheet;
					for (int index = dataModel.ColumnCount, i = 0; i < index; i++)
					{
						this.LinkCell(dataModel.GetCellObject(this.rowHead.Row, i, true));
					}
					this.UnlinkRow(this.rowHead);
				}
				while (this.columnHead != null)
				{
					DefaultSheetDataModel dataModel = this.columnHead.SheetModel;
					for (int index = dataModel.RowCount, i = 0; i < index; i++)
					{
						this.LinkCell(dataModel.GetCellObject(i, this.columnHead.Column, true));
					}
					this.UnlinkColumn(this.columnHead);
				}
				// This walk follows Left from the head, so cells appended while it runs are also
				// visited, and their dependents are notified in turn.
				for (CellCalc cell = this.cellHead; cell != null; cell = cell.Left)
				{
					DefaultSheetDataModel dataModel = cell.SheetModel;
					int row = cell.Row;
					int column = cell.Column;
					RowCalc rowCalc = dataModel.GetRowObject(row, false);
					ColumnCalc columnCalc = dataModel.GetColumnObject(column, false);
					DependencyTracker tracker = dataModel.GetChangeLog(false);
					cell.NotifyDependents();
					if (rowCalc != null)
					{
						rowCalc.NotifyChanged(column);
					}
					if (columnCalc != null)
					{
						columnCalc.NotifyDependents(row);
					}
					if (tracker != null)
					{
						tracker.InvalidateDependentsInRange(row, column, 1, 1);
					}
					// Rows and columns queued by the notifications above are expanded into cells
					// here, appended to the tail, so this same walk reaches them.
					while (this.rowHead != null)
					{
						DefaultSheetDataModel rowModel = this.rowHead.Sheet;
						int columnCount = rowModel.ColumnCount;
						if (columnCount > 0)
						{
							int targetRow = this.rowHead.Row;
							for (int i = 0; i < columnCount; i++)
							{
								this.LinkCell(rowModel.GetCellObject(targetRow, i, true));
							}
						}
						this.UnlinkRow(this.rowHead);
					}
					while (this.columnHead != null)
					{
						DefaultSheetDataModel columnModel = this.columnHead.SheetModel;
						int rowCount = columnModel.RowCount;
						if (rowCount > 0)
						{
							int targetColumn = this.columnHead.Column;
							for (int i = 0; i < rowCount; i++)
							{
								this.LinkCell(columnModel.GetCellObject(i, targetColumn, true));
							}
						}
						this.UnlinkColumn(this.columnHead);
					}
				}
				// Cells now outside their sheet's size are dropped. Each remaining cell starts
				// with LockDepth 0, the value the recalculation passes below look for.
				for (CellCalc cell = this.cellHead; cell != null; cell = next)
				{
					DefaultSheetDataModel dataModel = cell.SheetModel;
					next = cell.Left;
					if (cell.Row < dataModel.RowCount && cell.Column < dataModel.ColumnCount)
					{
						cell.LockDepth = 0;
					}
					else
					{
						this.UnlinkCell(cell);
					}
				}
				nextNode = null;
				// Every span is reset to clean before the cells are marked dirty below. The final
				// loop then reports only the spans that are still clean.
				for (CalcNode node = this.rowRangeCache; node != null; node = nextNode)
				{
					nextNode = node.PrevInRow;
					node.IsDirty = false;
				}
				// Each cell is marked dirty together with its row, its column and the sheet's
				// change log, if the sheet has them.
				for (CellCalc cell = this.cellHead; cell != null; cell = cell.Left)
				{
					DefaultSheetDataModel dataModel = cell.SheetModel;
					int row = cell.Row;
					int column = cell.Column;
					RowCalc rowCalc = dataModel.GetRowObject(row, false);
					ColumnCalc columnCalc = dataModel.GetColumnObject(column, false);
					DependencyTracker tracker = dataModel.GetChangeLog(false);
					cell.MarkDirty();
					if (rowCalc != null)
					{
						rowCalc.MarkDirty(column);
					}
					if (columnCalc != null)
					{
						columnCalc.MarkDirty(row);
					}
					if (tracker != null)
					{
						tracker.MarkCellDirty(row, column);
					}
				}
				// Collects sheets whose change firing this method switched on, so that only those
				// are restored at the end.
				list = new List<DefaultSheetDataModel>();
				// Passes repeat while a pass recalculated at least one cell. The loop stops once a
				// pass finds no cell with LockDepth 0.
				do
				{
					flag = false;
					for (CellCalc cell = this.cellHead; cell != null; cell = next)
					{
						next = cell.Left;
						// Cells whose LockDepth is not zero are left in the list for a later pass
						// or for the iterative step.
						if (cell.LockDepth == 0)
						{
							DefaultSheetDataModel dataModel = cell.SheetModel;
							// A sheet already suspended by its caller is not added, so the final
							// loop does not turn its firing back on.
							if (!dataModel.SuspendFireChanged && !list.Contains(dataModel))
							{
								dataModel.SuspendFireChanged = true;
								list.Add(dataModel);
							}
							int row = cell.Row;
							int column = cell.Column;
							RowCalc rowCalc = dataModel.GetRowObject(row, false);
							ColumnCalc columnCalc = dataModel.GetColumnObject(column, false);
							DependencyTracker tracker = dataModel.GetChangeLog(false);
							// The cell is recalculated, removed from the list and cleared of its
							// dirty flags on cell, row, column and change log. The next cell was
							// saved first because unlinking clears Left.
							dataModel.RecalculateCell(row, column);
							this.UnlinkCell(cell);
							cell.ClearDirty();
							if (rowCalc != null)
							{
								rowCalc.ClearDirty(column);
							}
							if (columnCalc != null)
							{
								columnCalc.ClearDirty(row);
							}
							if (tracker != null)
							{
								tracker.ClearCellDirty(row, column);
							}
							flag = true;
						}
					}
				} while (flag);

				// Runs only when EnableIteration is on and cells are still left in the list. It
				// makes at most MaxIterations passes over the remaining cells and stops early once
				// one pass changes no value by MaximumChange2 or more.
				if (this.isDirty && this.cellHead != null)
				{
					bool flag2 = true;
					for (int i = 0; flag2 && i < this.maxIterations; i++)
					{
						flag2 = false;
						for (CellCalc cell = this.cellHead; cell != null; cell = cell.Left)
						{
							DefaultSheetDataModel dataModel = cell.SheetModel;
							int row = cell.Row;
							int column = cell.Column;
							object value = dataModel.GetValue(row, column);
							dataModel.RecalculateCell(row, column);
							object value2 = dataModel.GetValue(row, column);
							// With the default threshold 0.001, a change from 1.0 to 1.0005 is a
							// difference of 0.0005, which does not by itself call for another
							// pass.
							if (CellValueDifference(value, value2) >= this.maximumChange)
							{
								flag2 = true;
							}
						}
					}
				}

				nextNode = null;
				// Spans still clean after the passes have their owner told of the data change at
				// their index and are unlinked. Spans that were marked dirty stay in the list.
				for (CalcNode node = this.rowRangeCache; node != null; node = nextNode)
				{
					nextNode = node.PrevInRow;
					if (!node.IsDirty)
					{
						node.Owner.NotifyDataChanged(node.Index);
						this.UnlinkSpan(node);
					}
				}
				foreach (DefaultSheetDataModel item in list)
				{
					item.SuspendFireChanged = false;
				}
			}

			/// <summary>
			/// Returns the expression with row references shifted for offset rows at index start on
			/// the target sheet. Only row coordinates change; column values are copied as they are.
			/// Unchanged subtrees are returned as the same object, so callers detect a change by
			/// reference comparison.
			/// </summary>
			internal Expression AdjustExpression(DefaultSheetDataModel defaultModel, int row, int column, Expression expression, ISheetDataModel target, int start, int offset)
			{
				Expression expression1 = expression;
				if (expression is ReferenceExpression)
				{
					ReferenceExpression expression2 = (ReferenceExpression)expression;
					DefaultSheetDataModel dataModel = defaultModel;
					bool rowRelative = expression2.RowRelative;
					// A relative reference needs a host row, so with row below zero only absolute
					// references are adjusted.
					if (row >= 0 || !rowRelative)
					{
						// Example: host row 10, relative reference Row -2, start 5, offset 3. Then
						// row2 is first -2 + 10 = 8.
						int row2 = expression2.Row + (rowRelative ? row : 0);
						int rowCount = expression2.RowCount;
						// When the formula's own sheet is the target and the host row lies at or
						// past start + offset, the host has itself moved by offset. A relative row
						// is moved back by offset, here 8 - 3 = 5, so it is measured from the old
						// host position.
						if (target == defaultModel && (start + offset) <= row)
						{
							row2 -= (rowRelative ? offset : 0);
						}
						// A reference that starts at or after start moves by offset. One that
						// starts before start but reaches it grows by offset. One that ends before
						// start is unchanged. In the example, 5 becomes 8.
						if ((target == dataModel) && (start < (row2 + rowCount)))
						{
							if (start <= row2)
							{
								row2 += offset;
							}
							else
							{
								rowCount += offset;
							}
						}
						// The row is converted back to host-relative form, giving 8 - 10 = -2, so
						// a relative reference whose host moved with it comes out unchanged.
						row2 -= (rowRelative ? row : 0);
						// A new node is built only when the row or the row count changed. Other
						// reference kinds fall through and keep the original node.
						if ((row2 != expression2.Row) || (rowCount != expression2.RowCount))
						{
							if (expression is CellExpression)
							{
								expression1 = new CellExpression(row2, expression2.Column, rowRelative, expression2.ColumnRelative);
							}
							else if (expression is RangeExpression)
							{
								expression1 = new RangeExpression(row2, expression2.Column, rowCount, expression2.ColumnCount, rowRelative, expression2.ColumnRelative);
							}
						}
					}
				}
				else if (expression is ExternalReferenceExpression)
				{
					ExternalReferenceExpression expression3 = (ExternalReferenceExpression)expression;
					// External references are adjusted against their source sheet. A source that
					// is not a sheet model leaves the expression unchanged.
					DefaultSheetDataModel dataModel = this.ToSheet(expression3.Source);
					if (dataModel != null)
					{
						bool rowRelative = expression3.RowRelative;
						if (row >= 0 || !rowRelative)
						{
							int row2 = expression3.Row + (rowRelative ? row : 0);
							int rowCount = expression3.RowCount;
							if (target == defaultModel && (start + offset) <= row)
							{
								row2 -= (rowRelative ? offset : 0);
							}
							if ((target == dataModel) && (start < (row2 + rowCount)))
							{
								if (start <= row2)
								{
									row2 += offset;
								}
								else
								{
									rowCount += offset;
								}
							}
							row2 -= (rowRelative ? row : 0);
							if ((row2 != expression3.Row) || (rowCount != expression3.RowCount))
							{
								if (expression is ExternalCellExpression)
								{
									expression1 = new ExternalCellExpression(expression3.Source, row2, expression3.Column, rowRelative, expression3.ColumnRelative);
								}
								else if (expression is ExternalRangeExpression)
								{
									expression1 = new ExternalRangeExpression(expression3.Source, row2, expression3.Column, rowCount, expression3.ColumnCount, rowRelative, expression3.ColumnRelative);
								}
							}
						}
					}
				}
				else if (expression is ParenthesesExpression)
				{
					ParenthesesExpression expression4 = (ParenthesesExpression)expression;
					// Composite nodes adjust their operands recursively and are rebuilt only when
					// an operand came back as a different object.
					Expression expression5 = this.AdjustExpression(defaultModel, row, column, expression4.Arg, target, start, offset);
					if (expression5 != expression4.Arg)
					{
						expression1 = new ParenthesesExpression(expression5);
					}
				}
				else if (expression is UnaryOperatorExpression)
				{
					UnaryOperatorExpression expression6 = (UnaryOperatorExpression)expression;
					Expression expression7 = this.AdjustExpression(defaultModel, row, column, expression6.Arg, target, start, offset);
					if (expression7 != expression6.Arg)
					{
						expression1 = new UnaryOperatorExpression(expression6.Operator, expression7);
					}
				}
				else if (expression is BinaryOperatorExpression)
				{
					BinaryOperatorExpression expression8 = (BinaryOperatorExpression)expression;
					Expression expression9 = this.AdjustExpression(defaultModel, row, column, expression8.Arg0, target, start, offset);
					Expression expression10 = this.AdjustExpression(defaultModel, row, column, expression8.Arg1, target, start, offset);
					if ((expression9 != expression8.Arg0) || (expression10 != expression8.Arg1))
					{
						expression1 = new BinaryOperatorExpression(expression8.Operator, expression9, expression10);
					}
				}
				else if (expression is MultiRangeExpression)
				{
					MultiRangeExpression expression11 = (MultiRangeExpression)expression;
					Expression expression12 = this.AdjustExpression(defaultModel, row, column, expression11.FirstReference, target, start, offset);
					Expression expression13 = this.AdjustExpression(defaultModel, row, column, expression11.LastReference, target, start, offset);
					if ((expression12 != expression11.FirstReference) || (expression13 != expression11.LastReference))
					{
						expression1 = new MultiRangeExpression(expression12, expression13);
					}
				}
				else if (expression is FunctionExpression)
				{
					FunctionExpression expression14 = (FunctionExpression)expression;
					Expression[] args = null;
					// Arguments are scanned until the first changed one. Only then is a new
					// argument array allocated, so an unchanged call allocates nothing.
					for (int i = 0; i < expression14.ArgCount; i++)
					{
						Expression expression15 = this.AdjustExpression(defaultModel, row, column, expression14.GetArg(i), target, start, offset);
						if (expression15 != expression14.GetArg(i))
						{
							args = new Expression[expression14.ArgCount];
							args[i] = expression15;
							break;
						}
					}
					if (args != null)
					{
						// The remaining slots are filled by adjusting those arguments as well,
						// including the earlier ones that came back unchanged.
						for (int i = 0; i < expression14.ArgCount; i++)
						{
							if (args[i] == null)
							{
								args[i] = this.AdjustExpression(defaultModel, row, column, expression14.GetArg(i), target, start, offset);
							}
						}
						// The rebuilt call keeps its resolved Function when it has one, and
						// otherwise its FunctionName.
						if (expression14.Function == null)
						{
							expression1 = new FunctionExpression(expression14.FunctionName, args);
						}
						else
						{
							expression1 = new FunctionExpression(expression14.Function, args);
						}
					}
				}
				return expression1;
			}

			/// <summary>
			/// Rewrites all formulas that can refer to rows on defaultModel after count rows shift
			/// at index. It covers named formulas, child names, and the cells, rows and columns
			/// waiting in the dirty lists, and it empties those three lists as it goes.
			/// </summary>
			internal void AdjustAllFormulas(DefaultSheetDataModel defaultModel, int index, int count)
			{
				foreach (DictionaryEntry entry in this.NamedFormulas)
				{
					DefinedName2 definedName = (DefinedName2)entry.Value;
					// Names pass a null host sheet and row -1, so relative references in them are
					// skipped. Plain references in them are adjusted only if target is also null,
					// and external references only when their source is the target.
					Expression expression1 = this.AdjustExpression(null, -1, -1, definedName.Expression, defaultModel, index, count);
					if (expression1 != definedName.Expression)
					{
						SetFormulaAndRelink(definedName, expression1);
					}
				}
				foreach (DefinedName2 childName in ChildNamedExpressions)
				{
					Expression expression1 = this.AdjustExpression(null, -1, -1, childName.Expression, defaultModel, index, count);
					if (expression1 != childName.Expression)
					{
						SetFormulaAndRelink(childName, expression1);
					}
				}
				// Each queued cell's own formula is rewritten in place.
				while (this.cellQueue != null)
				{
					DefaultSheetDataModel dataModel = this.cellQueue.SheetModel;
					int row = this.cellQueue.Row;
					int column = this.cellQueue.Column;
					Expression expression2 = (Expression)dataModel.cellFormulas2[row, column];
					if (expression2 != null)
					{
						dataModel.SetCellExpression(row, column, this.AdjustExpression(dataModel, row, column, expression2, defaultModel, index, count));
					}
					else if ((dataModel.rowFormulas3[row] != null) || (dataModel.columnFormulas2[column] != null))
					{
                        dataModel.SetValue(row, column, 1, 1, false, ChangedTypeEnum.ExpressionObject);
					}
					// Unlinking the head moves cellQueue forward, so each loop ends once its queue
					// is empty.
					this.UnlinkDirtyCell(this.cellQueue);
				}
				while (this.rowQueue != null)
				{
					DefaultSheetDataModel dataModel = this.rowQueue.Sheet;
					int row = this.rowQueue.Row;
					// Row formulas use row as the host and -1 for column. Column formulas below
					// use -1 for row, so relative row references in them are not shifted.
					Expression expression2 = (Expression)dataModel.rowFormulas3[row];
					if (expression2 != null)
					{
						dataModel.SetRowExpression(row, this.AdjustExpression(dataModel, row, -1, expression2, defaultModel, index, count));
					}
					this.UnlinkDirtyRow(this.rowQueue);
				}
				while (this.columnQueue != null)
				{
					DefaultSheetDataModel dataModel = this.columnQueue.SheetModel;
					int column = this.columnQueue.Column;
					Expression expression2 = (Expression)dataModel.columnFormulas2[column];
					if (expression2 != null)
					{
						dataModel.SetColumnExpression(column, this.AdjustExpression(dataModel, -1, column, expression2, defaultModel, index, count));
					}
					this.UnlinkDirtyColumn(this.columnQueue);
				}
			}
		}
	}
}
