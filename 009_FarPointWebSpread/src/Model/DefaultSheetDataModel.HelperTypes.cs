/*
 * Holds the helper types behind the default sheet data model's calculation, enumeration and
 * data-binding work. Custom names live as NameCalc objects that move between the controller's
 * customNames and undefinedNames tables, and every define, remove or clear marks dependent
 * listeners dirty and recalculates when AutoCalculation is on. The enumerator answers whether a
 * row is used and where the next non-empty row or column is, for one kind of content chosen at
 * construction, merging data-source values with the model's own cell storage. RangesCalc keeps
 * sets of cell, row and column listener entries keyed by the ranges they watch and forwards
 * adjust, dirty and delay notices to the entries a change touches. CachedList presents an
 * enumerable data source as an IList, and the clip-info classes carry per-column settings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Web.UI;
using FarPoint.CalcEngine;
using FarPoint.Web.Spread;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Represents a sheet data model whose data is stored inside the SheetDataModel.
	/// </summary>
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IDataKeySupport, IRangeSupport,
		IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport,
		ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData,
		IUnboundRowSupport, IEditableObjectSupport, IDataSourceSupport, IAggregationSupport, INameSupport, IItemTypeSupport
	{
        //--------Internal methods and Variables go here-------------

        #region Variables

        internal partial class CalculationController
		{
			/// <summary>
			/// Defines or redefines a custom name. The NameCalc is looked up first among defined
			/// names, then among undefined ones, so an object parked there by an earlier removal is
			/// reused and moved back to customNames; only when neither table holds it is a new one
			/// created. Listeners are stopped before the expression changes and restarted after, so
			/// they follow the new expression's references rather than the old ones.
			/// </summary>
			public void AddCustomName(string name, FarPoint.CalcEngine.Expression value)
			{
				NameCalc calc = (NameCalc)customNames[name];
				if (calc == null)
				{
					calc = (NameCalc)undefinedNames[name];
					if (calc == null)
					{
						calc = new NameCalc(this, name);
						customNames.Add(name, calc);
					}
					else
					{
						undefinedNames.Remove(name);
						customNames.Add(name, calc);
					}
				}
				// Detaches listeners tied to the old expression before it is replaced.
				calc.StopListeners();
				calc.Expression = value;
				calc.StartListeners();
				// Marks everything that depends on this name dirty so it is recomputed with the
				// new value.
				calc.AddListenersToDirty();
				// With AutoCalculation off the dirty marks stay pending until a later
				// recalculation.
				if (AutoCalculation)
				{
					Recalculate();
				}
			}

			/// <summary>
			/// Undefines a name without discarding its NameCalc: the expression is cleared,
			/// dependents are marked dirty, and the object is parked in undefinedNames where
			/// AddCustomName can find and revive it. A name that is not defined leaves both tables
			/// untouched, yet a recalculation still runs when AutoCalculation is on.
			/// </summary>
			public void RemoveCustomName(string name)
			{
				NameCalc calc = (NameCalc)customNames[name];
				if (calc != null)
				{
					calc.StopListeners();
					calc.Expression = null;
					calc.AddListenersToDirty();
					customNames.Remove(name);
					undefinedNames.Add(name, calc);
				}
				if (AutoCalculation)
				{
					Recalculate();
				}
			}

			/// <summary>
			/// Applies the same steps as RemoveCustomName to every defined name, moving each
			/// NameCalc into undefinedNames, then empties customNames with a single Clear after the
			/// loop instead of removing entries one by one.
			/// </summary>
			public void ClearCustomNames()
			{
				foreach (String name in customNames.Keys)
				{
					NameCalc calc = (NameCalc)customNames[name];
					if (calc != null)
					{
						calc.StopListeners();
						calc.Expression = null;
						calc.AddListenersToDirty();
						undefinedNames.Add(name, calc);
					}
				}
				customNames.Clear();
				if (AutoCalculation)
				{
					Recalculate();
				}
			}

			/// <summary>
			/// Returns the formula text of a named expression, unparsed relative to the given base
			/// cell. Negative bases are clamped to zero, so baseRow -3 with baseColumn 2 unparses
			/// relative to row 0, column 2; the R1C1 flag follows the controller's ReferenceStyle.
			/// </summary>
			public string GetCustomName(string name, int baseRow, int baseColumn)
			{
				Parser parser = new Parser();
				FarPoint.CalcEngine.Expression expression = GetCustomName(name);
				return (parser.Unparse(expression, (baseRow > 0) ? baseRow : 0, (baseColumn > 0) ? baseColumn : 0, ReferenceStyle == ReferenceStyle.R1C1));
			}

			/// <summary>
			/// Returns null when the name is not among the defined names; NameCalc objects parked
			/// in undefinedNames are never consulted here.
			/// </summary>
			public FarPoint.CalcEngine.Expression GetCustomName(string name)
			{
				NameCalc calc = (NameCalc)customNames[name];
				if (calc == null)
				{
					return null;
				}
				return calc.Expression;
			}

            /// <summary>
            /// Gives internal callers the NameCalc object itself, or null when the name is not
            /// defined.
            /// </summary>
            internal NameCalc GetCustomNameCalc(string name)
            {
                return (NameCalc)customNames[name];
            }

            /// <summary>
            /// Enumerates only the defined names; names parked in undefinedNames are not included.
            /// </summary>
            public IEnumerator GetCustomNameEnumerator()
			{
				return customNames.Keys.GetEnumerator();
			}
		}


		// move/swap info
		internal class MoveSwapInfo
		{
			/// <summary>
			/// Describes one move or swap of a block of rowCount by columnCount cells from one
			/// model position to another, possibly across two models. A row or column index of -1
			/// stands for the whole extent of that dimension in the containment tests below.
			/// </summary>
			DefaultSheetDataModel fromModel;
			int fromRow;
			int fromColumn;
			DefaultSheetDataModel toModel;
			int toRow;
			int toColumn;
			int rowCount;
			int columnCount;

			public MoveSwapInfo(DefaultSheetDataModel fromModel, int fromRow, int fromColumn, DefaultSheetDataModel toModel, int toRow, int toColumn, int rowCount, int columnCount)
			{
				this.fromModel = fromModel;
				this.fromRow = fromRow;
				this.fromColumn = fromColumn;
				this.toModel = toModel;
				this.toRow = toRow;
				this.toColumn = toColumn;
				this.rowCount = rowCount;
				this.columnCount = columnCount;
			}

			/// <summary>
			/// Distance the block shifts vertically; moving from row 4 to row 10 gives 6, and
			/// moving upward gives a negative value.
			/// </summary>
			public int RowOffset
			{
				get
				{
					return toRow - fromRow;
				}
			}

			/// <summary>
			/// Horizontal counterpart of RowOffset; moving from column 7 to column 2 gives -5.
			/// </summary>
			public int ColumnOffset
			{
				get
				{
					return toColumn - fromColumn;
				}
			}

			/// <summary>
			/// True when the given block lies wholly inside the source block of the same model
			/// object. Bounds are half-open: with fromRow 2 and rowCount 3 the source covers rows 2
			/// to 4, so row 3 with rowCount 2 fits because 3 + 2 &lt;= 5, while row 4 with rowCount
			/// 2 does not because 6 &gt; 5. A source row or column of -1 accepts any value in that
			/// dimension.
			/// </summary>
			public bool SourceContains(DefaultSheetDataModel model, int row, int column, int rowCount, int columnCount)
			{
				return (
					   (this.fromModel == model)
					   && ((this.fromRow == -1) || ((this.fromRow <= row) && ((row + rowCount) <= (this.fromRow + this.rowCount))))
					   && ((this.fromColumn == -1) || ((this.fromColumn <= column) && ((column + columnCount) <= (this.fromColumn + this.columnCount))))
					   );
			}

			/// <summary>
			/// Same test as SourceContains, applied to the destination block and the destination
			/// model.
			/// </summary>
			public bool DestinationContains(DefaultSheetDataModel model, int row, int column, int rowCount, int columnCount)
			{
				return (
					   (this.toModel == model)
					   && ((this.toRow == -1) || ((this.toRow <= row) && ((row + rowCount) <= (this.toRow + this.rowCount))))
					   && ((this.toColumn == -1) || ((this.toColumn <= column) && ((column + columnCount) <= (this.toColumn + this.columnCount))))
					   );
			}
		}
		#endregion

        /// <summary>
        /// Answers emptiness queries for one kind of model content, fixed by the type passed in, by
        /// reading the model's internal storage directly. Each method switches on that type; kinds
        /// without a case fall through to false or -1, so AggTypes only affects IsRowUsed and
        /// RowFormulas has no column scan.
        /// </summary>
        public class DefaultSheetDataModelEnumerator : IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport
		{
			private DefaultSheetDataModel model;
			private DataModelEnumeratorType type;

			public DefaultSheetDataModelEnumerator(DefaultSheetDataModel model, DataModelEnumeratorType type)
			{
				this.model = model;
				this.type = type;
			}


			/// <summary>
			/// Reports whether the row holds any content of the chosen kind. For Values a bound row
			/// is checked first through its DataRowView or, when there is none, through the list
			/// item's property descriptors, and the first value that is neither null nor DBNull
			/// makes the row used; otherwise the model's own value storage decides. Column formulas
			/// and aggregate types are column-wide, so any of them marks every row as used.
			/// </summary>
			public bool IsRowUsed(int row)
			{
				int rowCount = model.RowCount;
				switch (type)
				{
					case DataModelEnumeratorType.Values:
						{
							// -1 means the model row has no data-source row behind it, so only
							// unbound storage is checked below.
							int dataRow = model.GetDataRowFromModelRow(row);
							if (dataRow != -1)
							{
								int dataColumn;
								DataRowView item = model.GetDataRow(dataRow);
								int colCount = model.ColumnCount;
								object o;
								// Without a DataRowView the data source is read as a plain list
								// whose items expose their columns as properties.
								if (item == null)
								{
									IList list = model.GetListSource();
									if (list != null)
									{
										object val = list[dataRow];
										if (val != null)
										{
											PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(val);

											for (int i = 0; i < colCount; i++)
											{
												dataColumn = model.GetDataColumnFromModelColumn(i);
												// Data column indexes outside the descriptor
												// collection are skipped rather than read.
												if (0 <= dataColumn && dataColumn < pdc.Count)
												{
													o = pdc[dataColumn].GetValue(val);
													if ((o != null) && (o != DBNull.Value))
													{
														return true;
													}
												}

											}
										}
									}
								}
								else
								{
									for (int i = 0; i < colCount; i++)
									{
										dataColumn = model.GetDataColumnFromModelColumn(i);
										if (dataColumn != -1)
										{
											o = item[dataColumn];
											if ((o != null) && (o != DBNull.Value))
											{
												return true;
											}
										}
									}
								}
							}

							// Reached when no bound value was found; rows outside 0 to RowCount -
							// 1 are never reported as used from storage.
							if ((0 <= row) && (row < rowCount))
							{
								if (model.table.GetRowUsed(row) > 0)
									return true;
							}
						}
						break;
					case DataModelEnumeratorType.Formulas:
						{
							// A formula on any column applies to every row, so its presence alone
							// makes this row used.
							if (model.columnFormulas.DataLength > 0)
							{
								return true;
							}
							if ((0 <= row) && (row < rowCount))
							{
								if (model.cellFormulas.GetRowUsed(row) > 0)
									return true;
							}

						}
						break;
					case DataModelEnumeratorType.RowFormulas:
						{
							if ((0 <= row) && (row < rowCount))
							{
								// Row formulas are stored per row, so only this row's own slot is
								// checked.
								if (model.rowFormulas[row] != null)
									return true;
							}
						}
						break;
					case DataModelEnumeratorType.Notes:
						{
							if ((0 <= row) && (row < rowCount))
							{
								if (model.cellnotes.GetRowUsed(row) > 0)
									return true;
							}
						}
						break;
					case DataModelEnumeratorType.Tags:
						{
							if ((0 <= row) && (row < rowCount))
							{
								if (model.celltags.GetRowUsed(row) > 0)
									return true;
							}
						}
						break;
					case DataModelEnumeratorType.AggTypes:
						{
							// Aggregate types are stored per column only, so the row index plays
							// no part.
							if (model.columnAggTypes.DataLength > 0)
							{
								return true;
							}
						}
						break;
				}

				return false;
			}

			/// <summary>
			/// Returns the first row after the given one that holds content of the chosen kind, or
			/// -1 when none does; passing -1 starts from the top. For Values two candidates are
			/// found and the smaller kept: the next row mapped to a data-source row and the next
			/// row with a stored value. For example, after row 3, if rowIndexes maps row 4 to -1
			/// and row 5 to a data row, the bound candidate is 5; if storage has a value in row 4,
			/// the result is 4.
			/// </summary>
			public int NextNonEmptyRow(int row)
			{
				int rowCount = model.RowCount;

				int nextRow = -1;
				switch (type)
				{
					case DataModelEnumeratorType.Values:
						{
							// Every row whose rowIndexes entry is not -1 counts as non-empty here,
							// whether or not its bound values are null.
							if (model.DataSource != null)
							{
								for (int i = row + 1; i < model.rowIndexes.Count; i++)
								{
									if ((int)model.rowIndexes[i] != -1)
									{
										nextRow = i;
										break;
									}
								}
							}

							// -1 is accepted here so that a scan can begin before the first row.
							if ((-1 <= row) && (row < rowCount))
							{
								int tableRow = model.table.NextNonEmptyRow(row);
								if (tableRow != -1)
								{
									if ((nextRow == -1) || (tableRow < nextRow))
										nextRow = tableRow;
								}
							}
						}
						break;
					case DataModelEnumeratorType.Formulas:
						{
							if (model.cellFormulas != null)
							{
								nextRow = model.cellFormulas.NextNonEmptyRow(row);
							}
						}
						break;
					case DataModelEnumeratorType.RowFormulas:
						{
							if (model.rowFormulas != null)
							{
								nextRow = model.rowFormulas.NextNonEmptyIndex(row);
							}
						}
						break;
					case DataModelEnumeratorType.Notes:
						{
							if (model.cellnotes != null)
							{
								nextRow = model.cellnotes.NextNonEmptyRow(row);
							}
						}
						break;
					case DataModelEnumeratorType.Tags:
						{
							if (model.celltags != null)
							{
								nextRow = model.celltags.NextNonEmptyRow(row);
							}
						}
						break;
				}

				return nextRow;
			}

			/// <summary>
			/// Returns the first column after the given one in that row with content of the chosen
			/// kind, or -1. For Values the bound row's columns are scanned the same way IsRowUsed
			/// reads them, and the result is the smaller of that column and the next non-empty
			/// column in the model's own storage.
			/// </summary>
			public int NextNonEmptyColumnInRow(int row, int column)
			{
				int columnCount = model.ColumnCount;
				int rowCount = model.RowCount;

				int nextColumn = -1;
				switch (type)
				{
					case DataModelEnumeratorType.Values:
						{
							int dataRow = model.GetDataRowFromModelRow(row);
							if (dataRow != -1)
							{
								int dataColumn;
								DataRowView item = model.GetDataRow(dataRow);
								object o;
								if (item == null)
								{
									IList list = model.GetListSource();
									if (list != null)
									{
										object val = list[dataRow];
										if (val != null)
										{
											PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(val);

											// Starts one past the given column, so passing -1
											// scans from column 0.
											for (int i = column + 1; i < columnCount; i++)
											{
												dataColumn = model.GetDataColumnFromModelColumn(i);
												if (0 <= dataColumn && dataColumn < pdc.Count)
												{
													o = pdc[dataColumn].GetValue(val);
													if ((o != null) && (o != DBNull.Value))
													{
														nextColumn = i;
														break;
													}
												}

											}
										}
									}
								}
								else
								{
									for (int i = column + 1; i < columnCount; i++)
									{
										dataColumn = model.GetDataColumnFromModelColumn(i);
										if (dataColumn != -1)
										{
											o = item[dataColumn];
											if ((o != null) && (o != DBNull.Value))
											{
												nextColumn = i;
												break;
											}
										}
									}
								}
							}

							if ((0 <= row) && (row < rowCount) && (-1 <= column) && (column < columnCount))
							{
								int tableColumn = model.table.NextNonEmptyColumnInRow(row, column);
								if (tableColumn != -1)
								{
									// Keeps whichever candidate comes first; with a bound value at
									// column 6 and a stored value at column 2 the result is 2.
									if ((nextColumn == -1) || (tableColumn < nextColumn))
										nextColumn = tableColumn;
								}
							}
						}
						break;
					case DataModelEnumeratorType.Formulas:
						{
							// Row -1 selects the per-column formulas instead of any row of cell
							// formulas.
							if (row == -1)
							{
								nextColumn = model.columnFormulas.NextNonEmptyIndex(column);
							}
							else if ((0 <= row) && (row < rowCount) && (-1 <= column) && (column < columnCount))
							{
								nextColumn = model.cellFormulas.NextNonEmptyColumnInRow(row, column);
							}
						}
						break;
					case DataModelEnumeratorType.Notes:
						{
							if ((0 <= row) && (row < rowCount) && (-1 <= column) && (column < columnCount))
							{
								nextColumn = model.cellnotes.NextNonEmptyColumnInRow(row, column);
							}
						}
						break;
					case DataModelEnumeratorType.Tags:
						{
							if ((0 <= row) && (row < rowCount) && (-1 <= column) && (column < columnCount))
							{
								nextColumn = model.celltags.NextNonEmptyColumnInRow(row, column);
							}
						}
						break;
				}

				return nextColumn;
			}
		}

		/// <summary>
		/// The enumerator type for <see cref="FarPoint.Web.Spread.Model.DefaultSheetDataModel.DefaultSheetDataModelEnumerator"/> to recoginize what value(s) will be returned.
		/// </summary>
		public enum DataModelEnumeratorType
		{
			/// <summary>
			/// The enumerator will return the values in the model.
			/// </summary>
			Values,
			/// <summary>
			/// The enumerator will return the formulas in the model.
			/// </summary>
			Formulas,
			/// <summary>
			/// The enumerator will return the row formulas in the model.
			/// </summary>
			RowFormulas,
			/// <summary>
			/// The enumerator will return the notes in the model.
			/// </summary>
			Notes,
			/// <summary>
			/// The enumerator will return the tags in the model.
			/// </summary>
			Tags,
			/// <summary>
			/// The enumerator will return the aggregate types in the model.
			/// </summary>
			AggTypes
		}

		/// <summary>
		/// Supports paging of the rows read from a data source.
		/// </summary>
		internal interface IPagingSupport
		{
			int TotalRowCount
			{
				get;
			}

			int MaximumRows
			{
				get;
				set;
			}

			int StartRowIndex
			{
				get;
				set;
			}

			void DoSelect(bool cloneDataSource);

			DataSourceView GetView();

			bool CloneDataSource
			{
				get;
				set;
			}
		}


	}

	/// <summary>
	/// Record of a column's name, data type and index. Being a struct it is copied on assignment,
	/// so setting a property on a copy does not change the value it was copied from.
	/// </summary>
	[Serializable]
	internal struct ColumnInfo
	{
        //-- Internal methods and variables go here...
        private string columnName;
		private Type dataType;
		private int index;

		#region Constructors
		/// <summary>
		/// Leaves the index at -1.
		/// </summary>
		public ColumnInfo(string columnName, Type dataType)
			: this(columnName, dataType, -1)
		{
		}

		public ColumnInfo(string columnName, Type dataType, int index)
		{
			this.columnName = columnName;
			this.dataType = dataType;
			this.index = index;
		}
		#endregion

		#region Public Properties

		public string ColumnName
		{
			get
			{
				return columnName;
			}
			set
			{
				columnName = value;
			}
		}

		public Type DataType
		{
			get
			{
				return dataType;
			}
			set
			{
				dataType = value;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}
		#endregion

	}

	/// <summary>
	/// Registry of formula listeners keyed by the range each watches, kept in three sets for cell,
	/// row and column calculations. Each set is created on first use, so a null set simply means no
	/// listener of that kind has been added. Changes are reported with a block or a single cell;
	/// entries whose range overlaps the block are told to adjust or become dirty, and entries
	/// covering the cell have their delay raised or lowered.
	/// </summary>
	internal class RangesCalc
	{
		DefaultSheetDataModel dataModel;
		// list of listeners
		HashSet cellListeners;
		HashSet rowListeners;
		HashSet columnListeners;

		public RangesCalc(DefaultSheetDataModel dataModel)
		{
			this.dataModel = dataModel;
		}

		/// <summary>
		/// Returns the range watched by the first cell listener, in the set's enumeration order,
		/// whose calculation sits at the given cell, or null when none does or no cell listener
		/// exists. Entries with a null listener are skipped.
		/// </summary>
		internal CellRange GetListeners(int row, int column)
		{
			if (cellListeners == null)
			{
				return null;
			}

			foreach (CellListenerEntry entry in cellListeners)
			{
				if ((entry.Listener != null) &&
					(entry.Listener.Row == row) &&
					(entry.Listener.Column == column))
				{
					return new CellRange(entry.Row, entry.Column, entry.RowCount, entry.ColumnCount);
				}
			}

			return null;
		}

		/// <summary>
		/// Registers one watched range for a cell calculation; a calculation watching several
		/// ranges gets one entry per range.
		/// </summary>
		public void AddCellListener(int row, int column, int rowCount, int columnCount, CellCalc listener)
		{

			if (cellListeners == null)
			{
				cellListeners = new HashSet();
			}
			cellListeners.Add(new CellListenerEntry(row, column, rowCount, columnCount, listener));
		}

		/// <summary>
		/// Removal builds a new entry from the same five values and relies on the set finding an
		/// equal one, so the arguments must match those given when the entry was added.
		/// </summary>
		public void RemoveCellListener(int row, int column, int rowCount, int columnCount, CellCalc listener)
		{
			if (cellListeners != null)
			{
				cellListeners.Remove(new CellListenerEntry(row, column, rowCount, columnCount, listener));
			}
		}

		public void AddRowListener(int row, int column, int rowCount, int columnCount, RowCalc listener, bool all, int sliceOffset, int sliceCount)
		{
			if (rowListeners == null)
			{
				rowListeners = new HashSet();
			}
			rowListeners.Add(new RowListenerEntry(row, column, rowCount, columnCount, listener));
		}

		/// <summary>
		/// Matching goes through RowListenerEntry.Equals on the range and listener, so the same
		/// values as at registration must be passed.
		/// </summary>
		public void RemoveRowListener(int row, int column, int rowCount, int columnCount, RowCalc listener, bool all, int sliceOffset, int sliceCount)
		{
			if (rowListeners != null)
			{
				rowListeners.Remove(new RowListenerEntry(row, column, rowCount, columnCount, listener));
			}
		}

		public void AddColumnListener(int row, int column, int rowCount, int columnCount, ColumnCalc listener, bool all, int sliceOffset, int sliceCount)
		{
			if (columnListeners == null)
			{
				columnListeners = new HashSet();
			}
			columnListeners.Add(new ColumnListenerEntry(row, column, rowCount, columnCount, listener));
		}

		public void RemoveColumnListener(int row, int column, int rowCount, int columnCount, ColumnCalc listener, bool all, int sliceOffset, int sliceCount)
		{
			if (columnListeners != null)
			{
				columnListeners.Remove(new ColumnListenerEntry(row, column, rowCount, columnCount, listener));
			}
		}

		/// <summary>
		/// Asks every listener whose watched range overlaps the given block to adjust its
		/// references, across all three kinds. A row or column of -1 on either side matches the
		/// whole dimension, so a change given with row -1 reaches every listener whose columns
		/// overlap it.
		/// </summary>
		public void AddListenersToAdjust(int row, int column, int rowCount, int columnCount)
		{
			if (cellListeners != null)
			{
				foreach (CellListenerEntry entry in cellListeners)
				{
					if (entry.Intersects(row, column, rowCount, columnCount))
					{
						entry.Listener.AddToAdjust();
					}
				}
			}

			if (rowListeners != null)
			{
				foreach (RowListenerEntry entry in rowListeners)
				{
					if (entry.Intersects(row, column, rowCount, columnCount))
					{
						entry.Listener.AddToAdjust();
					}
				}
			}

			if (columnListeners != null)
			{
				foreach (ColumnListenerEntry entry in columnListeners)
				{
					if (entry.Intersects(row, column, rowCount, columnCount))
					{
						entry.Listener.AddToAdjust();
					}
				}
			}
		}

		/// <summary>
		/// Uses the same overlap matching as AddListenersToAdjust, but marks the matching listeners
		/// dirty so they are recalculated.
		/// </summary>
		public void AddListenersToDirty(int row, int column, int rowCount, int columnCount)
		{
			if (cellListeners != null)
			{
				foreach (CellListenerEntry entry in cellListeners)
				{
					if (entry.Intersects(row, column, rowCount, columnCount))
					{
						entry.Listener.AddToDirty();
					}
				}
			}

			if (rowListeners != null)
			{
				foreach (RowListenerEntry entry in rowListeners)
				{
					if (entry.Intersects(row, column, rowCount, columnCount))
					{
						entry.Listener.AddToDirty();
					}
				}
			}

			if (columnListeners != null)
			{
				foreach (ColumnListenerEntry entry in columnListeners)
				{
					if (entry.Intersects(row, column, rowCount, columnCount))
					{
						entry.Listener.AddToDirty();
					}
				}
			}
		}

		/// <summary>
		/// Raises the delay of every listener whose range covers the single cell;
		/// DecrementDelayOfListeners walks the same containment test, so while the sets are
		/// unchanged it reaches the same listeners.
		/// </summary>
		public void IncrementDelayOfListeners(int row, int column)
		{
			if (cellListeners != null)
			{
				foreach (CellListenerEntry entry in cellListeners)
				{
					if (entry.Contains(row, column))
					{
						entry.Listener.IncrementDelay();
					}
				}
			}

			if (rowListeners != null)
			{
				foreach (RowListenerEntry entry in rowListeners)
				{
					if (entry.Contains(row, column))
					{
						entry.Listener.IncrementDelay();
					}
				}
			}

			if (columnListeners != null)
			{
				foreach (ColumnListenerEntry entry in columnListeners)
				{
					if (entry.Contains(row, column))
					{
						entry.Listener.IncrementDelay();
					}
				}
			}
		}

		public void DecrementDelayOfListeners(int row, int column)
		{
			if (cellListeners != null)
			{
				foreach (CellListenerEntry entry in cellListeners)
				{
					if (entry.Contains(row, column))
					{
						entry.Listener.DecrementDelay();
					}
				}
			}

			if (rowListeners != null)
			{
				foreach (RowListenerEntry entry in rowListeners)
				{
					if (entry.Contains(row, column))
					{
						entry.Listener.DecrementDelay();
					}
				}
			}

			if (columnListeners != null)
			{
				foreach (ColumnListenerEntry entry in columnListeners)
				{
					if (entry.Contains(row, column))
					{
						entry.Listener.DecrementDelay();
					}
				}
			}
		}

		/// <summary>
		/// Value type pairing a watched range with its cell calculation. It has no Equals(object)
		/// override, so equality asked through object uses ValueType's field-by-field comparison of
		/// the range values and listener.
		/// </summary>
		[Serializable]
		struct CellListenerEntry
		{
			int row;
			int column;
			int rowCount;
			int columnCount;
			CellCalc listener;

			public CellListenerEntry(int row, int column, int rowCount, int columnCount, CellCalc listener)
			{
				this.row = row;
				this.column = column;
				this.rowCount = rowCount;
				this.columnCount = columnCount;
				this.listener = listener;
			}

			/// <summary>
			/// Matches only when all four range values agree and the listener is the very same
			/// object.
			/// </summary>
			public bool Equals(int row, int column, int rowCount, int columnCount, CellCalc listener)
			{
				return ((row == this.row)
					   && (column == this.column)
					   && (rowCount == this.rowCount)
					   && (columnCount == this.columnCount)
					   && (listener == this.listener));
			}


			/// <summary>
			/// Half-open containment: an entry at row 5 with rowCount 2 covers rows 5 and 6, so row
			/// 7 is outside. An entry row or column of -1 covers every index in that dimension.
			/// </summary>
			public bool Contains(int row, int column)
			{
				return ((this.row == -1 || (this.row <= row && row < this.row + rowCount))
					   && (this.column == -1 || (this.column <= column && column < this.column + columnCount)));
			}

			/// <summary>
			/// Overlap test for two half-open ranges. An entry at row 5 with rowCount 2 and a query
			/// at row 6 with rowCount 3 overlap because 5 &lt; 9 and 6 &lt; 7, while a query at row
			/// 7 does not because 7 &lt; 7 fails. -1 on either side matches any rows or columns.
			/// </summary>
			public bool Intersects(int row, int column, int rowCount, int columnCount)
			{
				return ((this.row == -1 || row == -1 || (this.row < row + rowCount && row < this.row + this.rowCount))
					   && (this.column == -1 || column == -1 || (this.column < column + columnCount && column < this.column + this.columnCount)));
			}

			public int Row
			{
				get
				{
					return row;
				}
			}

			public int Column
			{
				get
				{
					return column;
				}
			}

			public int RowCount
			{
				get
				{
					return rowCount;
				}
			}

			public int ColumnCount
			{
				get
				{
					return columnCount;
				}
			}

			public CellCalc Listener
			{
				get
				{
					return listener;
				}
			}

			/// <summary>
			/// Folds the four range values and the listener's hash together with the multiplier 31,
			/// so entries equal in all five values give equal hashes.
			/// </summary>
			public override int GetHashCode()
			{
				int hashCode = row;
				hashCode = 31 * hashCode + column;
				hashCode = 31 * hashCode + rowCount;
				hashCode = 31 * hashCode + columnCount;
				hashCode = 31 * hashCode + listener.GetHashCode();
				return hashCode;
			}

			/// <summary>
			/// Debug text lists the watched range and then the listener's own row and column.
			/// </summary>
			public override string ToString()
			{
				System.Text.StringBuilder s = new System.Text.StringBuilder();
				s.Append("{CelListenerEntry:");
				s.Append(row.ToString());
				s.Append(",");
				s.Append(column.ToString());
				s.Append(",");
				s.Append(rowCount.ToString());
				s.Append(",");
				s.Append(columnCount.ToString());
				s.Append(",");
				s.Append(listener.Row.ToString());
				s.Append(",");
				s.Append(listener.Column.ToString());
				s.Append("}");
				return s.ToString();
			}
		}

		/// <summary>
		/// Reference type pairing a watched range with its row calculation. Unlike the cell entry
		/// it overrides Equals(object), delegating to the five-value Equals, so two separately
		/// built entries with the same values compare equal.
		/// </summary>
		[Serializable]
		class RowListenerEntry
		{
			int row;
			int column;
			int rowCount;
			int columnCount;
			RowCalc listener;

			public RowListenerEntry(int row, int column, int rowCount, int columnCount, RowCalc listener)
			{
				this.row = row;
				this.column = column;
				this.rowCount = rowCount;
				this.columnCount = columnCount;
				this.listener = listener;
			}

			public bool Equals(int row, int column, int rowCount, int columnCount, RowCalc listener)
			{
				return ((row == this.row)
					   && (column == this.column)
					   && (rowCount == this.rowCount)
					   && (columnCount == this.columnCount)
					   && (listener == this.listener));
			}


			public bool Contains(int row, int column)
			{
				return ((this.row == -1 || (this.row <= row && row < this.row + rowCount))
					   && (this.column == -1 || (this.column <= column && column < this.column + columnCount)));
			}

			public bool Intersects(int row, int column, int rowCount, int columnCount)
			{
				return ((this.row == -1 || row == -1 || (this.row < row + rowCount && row < this.row + this.rowCount))
					   && (this.column == -1 || column == -1 || (this.column < column + columnCount && column < this.column + this.columnCount)));
			}

			public int Row
			{
				get
				{
					return row;
				}
			}

			public int Column
			{
				get
				{
					return column;
				}
			}

			public int RowCount
			{
				get
				{
					return rowCount;
				}
			}

			public int ColumnCount
			{
				get
				{
					return columnCount;
				}
			}

			public RowCalc Listener
			{
				get
				{
					return listener;
				}
			}

			public override int GetHashCode()
			{
				int hashCode = row;
				hashCode = 31 * hashCode + column;
				hashCode = 31 * hashCode + rowCount;
				hashCode = 31 * hashCode + columnCount;
				hashCode = 31 * hashCode + listener.GetHashCode();
				return hashCode;
			}

			public override bool Equals(object obj)
			{
				RowListenerEntry other = obj as RowListenerEntry;
				return (other != null) && Equals(other.row, other.column, other.rowCount, other.columnCount, other.listener);
			}

			/// <summary>
			/// Debug text ends with the listener's row only.
			/// </summary>
			public override string ToString()
			{
				System.Text.StringBuilder s = new System.Text.StringBuilder();
				s.Append("{RowListenerEntry:");
				s.Append(row.ToString());
				s.Append(",");
				s.Append(column.ToString());
				s.Append(",");
				s.Append(rowCount.ToString());
				s.Append(",");
				s.Append(columnCount.ToString());
				s.Append(",");
				s.Append(listener.Row.ToString());
				s.Append("}");
				return s.ToString();
			}
		}

		/// <summary>
		/// Column counterpart of RowListenerEntry with the same equality, containment and overlap
		/// rules; its debug text ends with the listener's column.
		/// </summary>
		[Serializable]
		class ColumnListenerEntry
		{
			int row;
			int column;
			int rowCount;
			int columnCount;
			ColumnCalc listener;

			public ColumnListenerEntry(int row, int column, int rowCount, int columnCount, ColumnCalc listener)
			{
				this.row = row;
				this.column = column;
				this.rowCount = rowCount;
				this.columnCount = columnCount;
				this.listener = listener;
			}

			public bool Equals(int row, int column, int rowCount, int columnCount, ColumnCalc listener)
			{
				return ((row == this.row)
					   && (column == this.column)
					   && (rowCount == this.rowCount)
					   && (columnCount == this.columnCount)
					   && (listener == this.listener));
			}


			public bool Contains(int row, int column)
			{
				return ((this.row == -1 || (this.row <= row && row < this.row + rowCount))
					   && (this.column == -1 || (this.column <= column && column < this.column + columnCount)));
			}

			public bool Intersects(int row, int column, int rowCount, int columnCount)
			{
				return ((this.row == -1 || row == -1 || (this.row < row + rowCount && row < this.row + this.rowCount))
					   && (this.column == -1 || column == -1 || (this.column < column + columnCount && column < this.column + this.columnCount)));
			}

			public int Row
			{
				get
				{
					return row;
				}
			}

			public int Column
			{
				get
				{
					return column;
				}
			}

			public int RowCount
			{
				get
				{
					return rowCount;
				}
			}

			public int ColumnCount
			{
				get
				{
					return columnCount;
				}
			}

			public ColumnCalc Listener
			{
				get
				{
					return listener;
				}
			}

			public override int GetHashCode()
			{
				int hashCode = row;
				hashCode = 31 * hashCode + column;
				hashCode = 31 * hashCode + rowCount;
				hashCode = 31 * hashCode + columnCount;
				hashCode = 31 * hashCode + listener.GetHashCode();
				return hashCode;
			}

			public override bool Equals(object obj)
			{
				ColumnListenerEntry other = obj as ColumnListenerEntry;
				return (other != null) && Equals(other.row, other.column, other.rowCount, other.columnCount, other.listener);
			}

			public override string ToString()
			{
				System.Text.StringBuilder s = new System.Text.StringBuilder();
				s.Append("{ColumnListenerEntry:");
				s.Append(row.ToString());
				s.Append(",");
				s.Append(column.ToString());
				s.Append(",");
				s.Append(rowCount.ToString());
				s.Append(",");
				s.Append(columnCount.ToString());
				s.Append(",");
				s.Append(listener.Column.ToString());
				s.Append("}");
				return s.ToString();
			}
		}
	}

	/// <summary>
	/// IList view over an enumerable data source paired with the DataSourceView it came from. A
	/// collection source reports its own Count and is read lazily through one shared enumerator as
	/// indexes are requested; any other source is copied into the cache in the constructor. Add,
	/// Insert, Remove and the other mutators act only on the cache, never on the source.
	/// </summary>
	internal class CachedList : IList
	{
		private IEnumerable source;
		private DataSourceView dataSourceView;
		private int readPosition;
		private IEnumerator cachedData;
		private ArrayList innerList = new ArrayList();
		private int count;

		public CachedList(IEnumerable source, DataSourceView view)
		{
			this.source = source;
			this.dataSourceView = view;

			// Count is fixed here and is not updated by later Add or Remove calls on the cache.
			if (source is ICollection)
			{
				count = ((ICollection)source).Count;
			}
			else
			{
				foreach (Object o in source)
				{
					innerList.Add(o);
				}
				count = innerList.Count;
			}
		}

		public IEnumerable Source
		{
			get
			{
				return source;
			}
		}

		/// <summary>
		/// Infers the element type from the first item; returns null for an empty list or a null
		/// first item. Reading this[0] may pull an item from the source.
		/// </summary>
		public Type GetElementType()
		{
			if (count == 0)
			{
				return null;
			}

			Object element = this[0];
			if (element != null)
			{
				return element.GetType();
			}

			return null;
		}

		#region IList members
		public int Add(Object value)
		{
			return innerList.Add(value);
		}


		public void Clear()
		{
			innerList.Clear();
		}

		public bool Contains(Object value)
		{
			return innerList.Contains(value);
		}

		public int IndexOf(Object value)
		{
			return innerList.IndexOf(value);
		}

		public void Insert(int index, Object value)
		{
			innerList.Insert(index, value);
		}

		/// <summary>
		/// Fixed size only when the view allows neither deletion nor insertion.
		/// </summary>
		public bool IsFixedSize
		{
			get
			{
				return (!dataSourceView.CanDelete && !dataSourceView.CanInsert);
			}
		}

		public bool IsReadOnly
		{
			// We only can update.
			get
			{
				return (dataSourceView.CanUpdate);
			}
		}
		public void Remove(Object value)
		{
			innerList.Remove(value);
		}

		public void RemoveAt(int index)
		{
			innerList.RemoveAt(index);
		}

		/// <summary>
		/// Reading an index first pulls one more item from the source when the index is at or
		/// beyond the number read so far; for reads in order 0, 1, 2 each call fills exactly the
		/// slot it asks for. Reads outside the cached items return null rather than throwing.
		/// </summary>
		public Object this[int index]
		{
			get
			{
				ReadData(index);
				if (index >= 0 && index < innerList.Count)
					return innerList[index];
				return null;
			}
			set
			{
				ReadData(index);
				innerList[index] = value;
			}
		}

		/// <summary>
		/// The returned enumerator walks indexes 0 to Count - 1 through the indexer, so enumeration
		/// fills the cache as it goes; a null source yields a null enumerator.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			if (source != null)
				return new CachedListEnumerator(this);
			return null;
		}

		/// <summary>
		/// The source enumerator is created once and kept, so successive reads continue where the
		/// last one stopped instead of restarting.
		/// </summary>
		private IEnumerator GetEnumeratorInternal()
		{
			if (source != null)
			{
				if (cachedData == null)
				{
					this.cachedData = this.source.GetEnumerator();
				}

				return this.cachedData;
			}
			return null;
		}

		private void ReadData(int row)
		{
			if (source == null)
				return;
			if (row >= readPosition)
			{
				IEnumerator enumerator = GetEnumeratorInternal();
				bool moveNext = enumerator.MoveNext();
				if (moveNext)
				{
					readPosition++;
					object d = enumerator.Current;
					innerList.Add(d);
				}
			}
		}

		/// <summary>
		/// Index-based enumerator over the owning list; Current is null before the first MoveNext
		/// and after the end.
		/// </summary>
		class CachedListEnumerator : IEnumerator
		{
			CachedList list;
			int pos = -1;
			public CachedListEnumerator(CachedList list)
			{
				this.list = list;
			}
			public Object Current
			{
				get
				{
					if (pos >= 0 && pos < list.Count)
					{
						return list[pos];
					}
					else
					{
						return null;
					}
				}
			}
			public bool MoveNext()
			{
				pos++;
				return (pos < list.Count);
			}
			public void Reset()
			{
				pos = -1;
			}
		}
		#endregion

		#region ICollection members
		public void CopyTo(Array array, int index)
		{
			innerList.CopyTo(array, index);
		}

		/// <summary>
		/// Returns the count captured at construction, not the number of items cached so far.
		/// </summary>
		public int Count
		{
			get
			{
				return count;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return innerList.IsSynchronized;
			}
		}

		public Object SyncRoot
		{
			get
			{
				return innerList.SyncRoot;
			}
		}
		#endregion


	}
}

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Represents clip part of spread that has columns infomations.
	/// </summary>
	[Serializable]
	public class ColumnClipInfoRange
	{
        //----Constructors internal methods
		private Array _columns;
		private int _columnCount;

		/// <summary>
		/// Allocates one slot per column, each initially null; a negative count becomes 1, so -5
		/// yields a single slot.
		/// </summary>
		public ColumnClipInfoRange(int columnCount)
		{
			if (columnCount < 0)
				columnCount = 1;
			_columnCount = columnCount;
			_columns = Array.CreateInstance(typeof(ColumnClipInfo), _columnCount);
		}

		//------properties to object 
		public ColumnClipInfo this[int column]
		{
			// Negative columns read as null and negative writes are ignored; other indexes go
			// straight to Array.GetValue and SetValue.
			get
			{
				if (column < 0) return null;
				return _columns.GetValue(column) as ColumnClipInfo;
			}
			set
			{
				if (column < 0) return;
				_columns.SetValue(value, column);
			}
		}
		public int ColumnCount
		{
			get
			{
				return _columnCount;
			}
		}
	}

	/// <summary>
	/// Column Info for Clipping.
	/// </summary>
	[Serializable]
	public class ColumnClipInfo
	{
		//---------to store columns' infos 
		string _sheetName;
		string _dataField;
		bool _allowAutoFilter;

		Model.MergePolicy _mergePolicy;
		Model.SortIndicator _sortIndicator;

		/// <summary>
		/// A new column starts resizable, visible and 60 wide; merge policy and sort indicator
		/// start at their enums' zero values.
		/// </summary>
		bool _resizable = true;
		bool _visible = true;
		float _width = 60;
		/// <summary>
		/// Constructor
		/// </summary>
		public ColumnClipInfo()
		{
		}
		public Model.SortIndicator SortIndicator
		{
			get
			{
				return _sortIndicator;
			}
			set
			{
				_sortIndicator = value;
			}
		}
		public float Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}
		public bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				_visible = value;
			}
		}
		public bool Resizable
		{
			get
			{
				return _resizable;
			}
			set
			{
				_resizable = value;
			}
		}
		public Model.MergePolicy MergePolicy
		{
			get
			{
				return _mergePolicy;
			}
			set
			{
				_mergePolicy = value;
			}
		}
		public bool AllowAutoFilter
		{
			get
			{
				return _allowAutoFilter;
			}
			set
			{
				_allowAutoFilter = value;
			}
		}
		public string SheetName
		{
			get
			{
				return _sheetName;
			}
			set
			{
				_sheetName = value;
			}
		}
		public string DataField
		{
			get
			{
				return _dataField;
			}
			set
			{
				_dataField = value;
			}
		}
	}
}
