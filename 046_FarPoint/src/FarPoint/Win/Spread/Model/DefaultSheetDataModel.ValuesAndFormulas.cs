using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using FarPoint.CalcEngine;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Data;

namespace FarPoint.Win.Spread.Model
    {

	/// <summary>
	/// Represents a data model that holds values, formulas, notes, tags, and error texts. 
	/// </summary>
	/// <remarks>
	/// <para>The DefaultSheetDataModel class is the is the default implementation of the BaseSheetDataModel class.
	/// When you create a new sheet for the Spread control, a new DefaultSheetDataModel object is created automatically.
	/// </para>
	/// </remarks>
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IChangeRangeInfo
	{
		#region Properties

		#region RowCount

		/// <summary>
		/// Gets or sets the number of rows in the model.
		/// </summary>
		/// <value>The row count. The minimum value is 0.</value>
		/// <remarks>
		/// You can change the row count to resize the model.
		/// </remarks>
		public override int RowCount
		{
			get
			{
				return rowCount2;
			}
			set
			{
				if (value >= 0 && value != rowCount2)
				{
					int oldRowCount = this.rowCount2;
					int dataRowCount = 0;

					if (value < oldRowCount)
					{
						int newVal = value;
						ResetCellsInRange(newVal, 0, rowCount2 - newVal, this.ColumnCount, true);
						ResetRows(newVal, rowCount2 - newVal, true);
						UpdateExpressionStates(newVal, 0, rowCount2 - newVal, this.ColumnCount, true);
						RegisterRangeDependents(newVal, -1, rowCount2 - newVal, -1);
					}

					// From here on rowCount2 holds the new count. Every parallel store must be
					// resized to it below so that cell lookups stay in range.
					rowCount2 = value;

					if (cellValues == null)
						cellValues = new SparseMatrix(rowCount2,
							columnCount2);

					SparseMatrix dataNode = cellValues;
					SparseMatrix expressionsNode = this.CellExpressions;
					SparseMatrix notesNode = this.cellNotes;
					SparseMatrix errorsNode = this.cellErrorTexts;
					SparseArray2 rowErrorsNode = this.rowErrorTexts;

					// The values, formulas, notes, tags and error-text stores are all resized to
					// the same row count, so a given row index means the same row in each.
					this.cellTags.RowCount = this.rowFormulas2.Length = value;
					rowErrorsNode.Length = value;
					errorsNode.RowCount = value;
					notesNode.RowCount = value;
					expressionsNode.RowCount = value;
					dataNode.RowCount = value;

					// When bound, RowIndexes holds one entry per model row. Extra rows are
					// trimmed, and new rows get -1, which marks them as having no data row behind
					// them. When unbound, the list is emptied.
					if (this.DataSource != null)
					{
						// This captures the mapped row count before resizing. The unbound-row
						// check at the end compares it against the new count.
						dataRowCount = RowIndexes.Count;

						int delta = RowIndexes.Count - this.rowCount2;
						if (delta > 0)
						{
							RowIndexes.RemoveRange(this.rowCount2, delta);
						}
						else if (delta < 0)
						{
							for (int i = 0; i < -delta; i++)
							{
								RowIndexes.Add(-1);
							}
						}
					}
					else
					{
						RowIndexes.Clear();
					}

					int rowIndex;
					int rowCount;
					// When growing, the start index is the old count. For example, going from 10
					// to 15 rows gives rowIndex 10 and rowCount 5, and RowsAdded fires for rows 10
					// to 14.
					if (oldRowCount < this.rowCount2)
					{
						rowIndex = oldRowCount;
						rowCount = this.rowCount2 - oldRowCount;

						CollectRangeCells(rowIndex, 0, rowCount, columnCount2);

						// In the growth branch, rowCount2 - rowIndex equals rowCount, so the
						// notifications cover exactly the added rows.
						NotifyCellsInRange(rowIndex, 0, this.rowCount2 - rowIndex, columnCount2);

						NotifyRowsInRange(rowIndex, this.rowCount2 - rowIndex);

						InvalidateExpressions(rowIndex, 0, rowCount, columnCount2);

						// Formulas are shifted before the RowsAdded event, so handlers see
						// references that have already been updated.
						CalcSettingsStore.ShiftFormulas(this, rowIndex, rowCount);

						FireChanged(oldRowCount, -1, this.rowCount2 - oldRowCount, -1, SheetDataModelEventType.RowsAdded);

						RefreshSpans(rowIndex, 0, rowCount, columnCount2);
					}
					else
					{
						// When shrinking, rowIndex equals the new rowCount2, so the span passed to
						// the notify calls is zero. Only InvalidateExpressions and the later calls
						// use the real removed count.
						rowIndex = this.rowCount2;
						rowCount = oldRowCount - this.rowCount2;

						NotifyCellsInRange(rowIndex, 0, this.rowCount2 - rowIndex, columnCount2);

						NotifyRowsInRange(rowIndex, this.rowCount2 - rowIndex);

						InvalidateExpressions(rowIndex, 0, rowCount, columnCount2);

						// References into the removed rows are dropped before RowsRemoved fires.
						CalcSettingsStore.UpdateRowReferences(this, rowIndex, rowCount);

						FireChanged(this.rowCount2, -1, oldRowCount - this.rowCount2, -1, SheetDataModelEventType.RowsRemoved);
					}

					// Recalculation runs only after all stores and references match the new size.
					if (CalcSettingsStore.AutoCalculate)
					{
						Recalculate();
					}

					if (this.DataSource != null)
					{
						// deltaUnbound is positive when the binding had more mapped rows than the
						// new count. If the pending unbound new row falls at or past the new end,
						// it is re-added at the last position.
						int deltaUnbound = dataRowCount - this.rowCount2;
						if (deltaUnbound > 0 && this.unboundNewRowIndex != -1 && value <= this.unboundNewRowIndex)
						{
							// Of the added rows, some were unbound rows, so add them
							AddUnboundRows(value, 1);
							this.unboundNewRowIndex = value - 1;
						}
					}
				}
			}
		}

		#endregion //RowCount

		#region ColumnCount

		/// <summary>
		/// Gets or sets the number of columns in the model.
		/// </summary>
		/// <value>The column count. The value cannot be less than 0.</value>
		/// <remarks>
		/// You can change the column count to resize the model.
		/// </remarks>
		public override int ColumnCount
		{
			// When bound, the reported count is never smaller than the number of column bindings,
			// even if columnCount2 is smaller.
			get
			{
				if (ColumnBindings != null)
				{
					return Math.Max(ColumnBindings.Length, columnCount2);
				}
				return columnCount2;
			}
			set
			{
				// As with rows, negative or unchanged values are ignored. Per-column caches for
				// the removed columns are cleared while columnCount2 still holds the old count.
				if (value >= 0 && value != columnCount2)
				{
					int oldColumnCount = this.columnCount2;
					int column = 0;
					int columnCount = 0;

					if (value < oldColumnCount)
					{
						column = value;
						columnCount = oldColumnCount - value;
						ResetCellsInRange(0, column, this.RowCount, this.columnCount2 - column, true);
						ResetColumns(column, this.columnCount2 - column, true);
						UpdateExpressionStates(0, column, this.RowCount, this.columnCount2 - column, true);
						RegisterRangeDependents(-1, column, -1, this.columnCount2 - column);
					}

					this.columnCount2 = value;

					if (cellValues == null)
						cellValues = new SparseMatrix(rowCount2,
							columnCount2);

					SparseMatrix dataNode = cellValues;
					SparseMatrix expressionsNode = this.CellExpressions;
					SparseMatrix notesNode = this.cellNotes;
					SparseMatrix errorsNode = this.cellErrorTexts;
					SparseMatrix tagsNode = this.cellTags;

					// The column formula array, the column bindings and every cell store are
					// resized together to the new column count.
					columnFormulas2.Length = ColumnBindings.Length = value;
					tagsNode.ColumnCount = value;
					errorsNode.ColumnCount = value;
					notesNode.ColumnCount = value;
					expressionsNode.ColumnCount = value;
					dataNode.ColumnCount = value;

					if (oldColumnCount < this.columnCount2)
					{
						// For example, growing from 4 to 6 columns gives column 4 and columnCount
						// 2.
						column = oldColumnCount;
						columnCount = this.columnCount2 - oldColumnCount;

						CollectRangeCells(0, column, this.rowCount2, columnCount);

						NotifyCellsInRange(0, column, this.rowCount2, this.columnCount2 - column);

						NotifyColumnsInRange(column, this.columnCount2 - column);

						InvalidateExpressions(0, column, this.rowCount2, columnCount);

						// References are updated for the inserted columns before any event is
						// raised.
						CalcSettingsStore.UpdateAllReferences(this, column, columnCount);

						// While columns are being auto-created, the ColumnsAdded and
						// ColumnsRemoved events are suppressed.
						if (!this.isAutoCreatingColumns)
						{
							FireChanged(-1, oldColumnCount, -1, this.columnCount2 - oldColumnCount, SheetDataModelEventType.ColumnsAdded);
						}

						RefreshSpans(0, column, this.rowCount2, columnCount);
					}
					else
					{
						column = this.columnCount2;
						columnCount = oldColumnCount - this.columnCount2;

						// When shrinking, column equals the new columnCount2, so the width passed
						// to the notify and invalidate calls is zero.
						NotifyCellsInRange(0, column, this.rowCount2, this.columnCount2 - column);

						NotifyColumnsInRange(column, this.columnCount2 - column);

						InvalidateExpressions(0, column, this.rowCount2, this.columnCount2 - column);

						// References to the removed columns are cleared, counted from the new end.
						CalcSettingsStore.UpdateColumnReferences(this, column, columnCount);

						if (!this.isAutoCreatingColumns)
						{
							FireChanged(-1, this.columnCount2, -1, oldColumnCount - this.columnCount2, SheetDataModelEventType.ColumnsRemoved);
						}
					}

					if (CalcSettingsStore.AutoCalculate)
					{
						Recalculate();
					}
				}
			}
		}

		#endregion //ColumnCount

		#region NonEmptyColumnCount
        /// <summary>
        /// Gets the maximum column count based on the values and formulas that make up the model's data.
        /// </summary>
        /// <value>The maximum column count.</value>
        /// <remarks>
        /// The NonEmptyColumnCount property is determined by the content of the cells and not the number of columns in the Columns collection.
        /// If all cells contain no values or formulas, the NonEmptyColumnCount is 0.
        /// </remarks>
		public override int NonEmptyColumnCount
		{
			get
			{
				// The widest of stored values, formula expressions and populated column bindings.
				int nonEmptyColumnCount = Math.Max(Math.Max(cellValues.DataColumns, CellExpressions.DataColumns), ColumnBindings.PopulatedEnd);
                // A list source whose items expose no properties still shows one column, which
                // holds the item itself.
                if (nonEmptyColumnCount == 0)
                {
                    IList list = this.GetListSource();
                    if (list != null && this.ItemPropertyCount == 0) return 1;
                }
                return nonEmptyColumnCount;
			}
		}
		#endregion //NonEmptyColumnCount

		#region NonEmptyRowCount

		/// <summary>
		/// Gets the maximum row count based on the values and formulas in the model.
		/// </summary>
		/// <value>The maximum row count based on the values and formulas.</value>
		/// <remarks>
		/// The NonEmptyRowCount is determined by the content of the cells and not by the number of rows in the Rows collection.
		/// If all cells contain no values or formulas, the NonEmptyRowCount is 0.
		/// </remarks>
		public override int NonEmptyRowCount
		{
			get
			{
                int nonEmptyRowCount = 0;
                // For a bound source, this scans back from the last mapped row to the last row in
                // use. The result is capped at rowCount2, so it never reports more rows than the
                // model has.
                DataView dataView = this.GetDataView();
                if (dataView != null)
                {
                    if (dataView.Count > 0)
                    {
                        int row = this.RowIndexes.Count - 1;
                        while (row >= 0 && !this.IsRowUsed(row))
                        {
                            row--;
                        }
                        nonEmptyRowCount = System.Math.Min(row + 1, this.rowCount2);
                    }
                }
                else
                {
                    IList list = this.GetListSource();
                    if (list != null && list.Count > 0)
                    {
                        int row = this.RowIndexes.Count - 1;
                        while (row >= 0 && !this.IsRowUsed(row))
                        {
                            row--;
                        }
                        nonEmptyRowCount = System.Math.Min(row + 1, this.rowCount2);
                    }
                }
				// The result is the largest of the value extent, the formula extent and the
				// bound-row extent.
				return Math.Max(Math.Max(this.cellValues.DataRows, this.CellExpressions.DataRows), nonEmptyRowCount);
			}
		}
		#endregion //NonEmptyRowCount

		#region ItemPropertyCount

		/// <summary>
		/// This is the number of item properties used as columns. It is 0 for string items, for
		/// items flagged simple, and for a null item type from a list that is not typed. A value of
		/// 0 switches to the mode where one column holds the whole item.
		/// </summary>
		private int ItemPropertyCount
		{
			get
			{
				Type type = this.ItemType;
				if (type != null && type != typeof(string) && !this.itemTypeIsSimple)
				{
					PropertyDescriptorCollection propertyDescriptors = this.GetItemProperties2(type, false);
					return propertyDescriptors.Count;
				}
				IList list = this.GetListSource();
				if (list is ITypedList)
				{
					PropertyDescriptorCollection typedProperties = this.GetItemProperties2(type, false);
					return typedProperties.Count;
				}
				return 0;
			}
		}
		#endregion //ItemPropertyCount

		#endregion // Properties

		#region Methods

		#region IsEmpty

		/// <summary>
		/// Determines whether the model is empty.
		/// </summary>
		/// <returns>
		/// <b>true</b> if the model is empty; otherwise, <b>false</b>.
		/// </returns>
		public override bool IsEmpty()
		{
			// The model counts as empty only when it is unbound and every store has no content.
			// Custom names and custom functions must also be absent, and AutoGenerateColumns must
			// be on.
			bool retval = this.DataSource == null;

            retval &= this.cellValues == null || this.cellValues != null && this.cellValues.DataRows == 0;  
            retval &= this.CellExpressions == null || this.CellExpressions != null && this.CellExpressions.DataRows == 0;  
            retval &= this.cellNotes == null || this.cellNotes != null && this.cellNotes.DataRows == 0; 
            retval &= this.cellTags == null || this.cellTags != null && this.cellTags.DataRows == 0;
            retval &= this.cellErrorTexts == null || this.cellErrorTexts != null && this.cellErrorTexts.DataRows == 0;
            retval &= this.rowErrorTexts == null || this.rowErrorTexts != null && this.rowErrorTexts.PopulatedEnd == 0;
            retval &= this.rowFormulas2 == null || this.rowFormulas2 != null && this.rowFormulas2.PopulatedEnd == 0;
            retval &= this.columnFormulas2 == null || this.columnFormulas2 != null && this.columnFormulas2.PopulatedEnd == 0;
            retval &= this.CalcSettingsStore.cells.Count == 0;
            retval &= this.CalcSettingsStore.functions.Count == 0;
            retval &= this.AutoGenerateColumns;			

			return  retval;
		}
		#endregion //Is Empty

		#region IsEditable

		/// <summary>
		/// Determines whether the cell at the specified row and column is editable.
		/// </summary>
		/// <param name="row">Specifies the row index of the cell to determine if it is editable.</param>
		/// <param name="column">Specifies the column index of the cell to determine if it is editable.</param>
		/// <returns>
		/// <b>true</b> if the cell at the specified row and column is editable; otherwise, <b>false</b>.
		/// </returns>
		public override bool IsEditable(int row, int column)
		{
			// Columns outside the model are never editable. Rows are not range-checked here.
			if (column < 0 || column >= this.ColumnCount)
			{
				return false;
			}

			// Only cells that are bound in both row and column can be read-only. Unbound cells
			// always return true.
			if (this.DataSource2 != null && this.IsRowBound(row) && this.IsColumnBound(column))
			{
				DataTable table = this.GetDataTable();
				if (table != null)
				{
					int i = this.GetDataColumnFromModelColumn(column);
					if (i >= 0)
					{
						DataColumn dataColumn = table.Columns[i];
						// A DataColumn with a non-empty Expression is computed, so it is treated
						// as read-only.
						if (dataColumn.ReadOnly || (dataColumn.Expression != null && dataColumn.Expression.Length > 0))
						{
							return false;
						}
					}
				}
				else
				{
					IList list = this.GetListSource();
					if (list != null)
					{
						int i = this.GetDataColumnFromModelColumn(column);
						if (i >= 0)
						{
							// When there are no item properties, the single column stands for the
							// whole item and is writable.
							if (this.ItemPropertyCount == 0)
							{
								return true;
							}
							Type type = this.ItemType;
							PropertyDescriptorCollection propertyDescriptors = this.GetItemProperties2(type, false);
							// An index past the property list falls through and returns true.
							if (i < propertyDescriptors.Count)
							{
								return !propertyDescriptors[i].IsReadOnly;
							}
						}
					}
				}
			}
			return true;
		}
		#endregion // IsEditable

		#region GetValue

		/// <summary>
		/// Gets the value associated with the specified cell.
		/// </summary>
		/// <param name="row">The row containing the specified cell.</param>
		/// <param name="column">The column containing the specified cell.</param>
		/// <returns>The value of the cell or <b>null</b> if the row or column index is out of range.</returns>
		public override object GetValue(int row, int column)
		{
			return this.GetValueInternal(row, column, false, null);
		}

		/// <summary>
		/// When expressionKnown is true, the given expression is used as is, including null. This
		/// skips a second GetExpression lookup.
		/// </summary>
		private object GetValueInternal(int row, int column, bool expressionKnown, FarPoint.CalcEngine.Expression expression)
		{
			if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
			{
				// While formula parsing is suspended, bound data is not consulted and only stored
				// cell values are returned.
				DataView dataView = this.formulaParsingSuspended ? null : this.GetDataView();
				if (dataView != null)
				{
					int dataColumn = this.GetDataColumnFromModelColumn(column);
					int dataRow = this.GetDataRowFromModelRow(row);
					// A cell maps to the DataView only when both indexes map and the row is within
					// the view. Otherwise it falls through to cellValues.
					if (dataColumn >= 0 && dataRow >= 0 && dataRow < dataView.Count)
					{
						try
						{
							object value = dataView[dataRow][dataColumn];
							// DBNull is turned into null so callers never see DBNull.
							if (value == DBNull.Value)
							{
								value = null;
							}
							return value;
						}
						catch
						{
							return null;
						}
					}
				}
				else if (!this.formulaParsingSuspended)
				{
					// In list binding, a cell that has a formula skips the list item and reads the
					// stored value from cellValues.
					if (expressionKnown && expression == null || (expression = this.GetExpression(row, column)) == null)
					{
						IList list = this.GetListSource();
						if (list != null)
						{
							int itemIndex = this.GetDataRowFromModelRow(row);
							if (itemIndex >= 0 && itemIndex < list.Count)
							{
								object item = list[itemIndex];
								if (this.ItemPropertyCount == 0)
								{
									// With no item properties, only column 0 returns the item.
									// Other columns fall through to cellValues.
									if (column == 0)
									{
										return item;
									}
								}
								else
								{
									PropertyDescriptorCollection propertyDescriptors = this.GetItemProperties2(this.ItemType, false);
									int propertyIndex = this.GetDataColumnFromModelColumn(column);
									if (propertyIndex >= 0)
									{
										PropertyDescriptor propertyDescriptor = propertyDescriptors[propertyIndex];
										return propertyDescriptor.GetValue(item);
									}
								}
							}
						}
					}
				}
				if (this.cellValues != null)
				{
					return this.cellValues[row, column];
				}
			}
			return null;
		}
		#endregion //GetValue

		#region SetValue

		/// <summary>
		/// A value is written to exactly one place. Bound cells go to the DataView or the list
		/// item, and all other cells go to cellValues. Change events and recalculation run only
		/// when the value actually changed.
		/// </summary>
		internal void SetValueInternal(int row, int column, object value, bool recalculate, ITableRange tableRange)
		{
			object oldValue = null;
			if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
			{
				int countBefore = -1;
				int countAfter = -1;
				DataView dataView = this.GetDataView();
				if (dataView != null)
				{
					int dataColumnIndex = this.GetDataColumnFromModelColumn(column);
					int dataRowIndex = this.GetDataRowFromModelRow(row);
					// When the DataSet does not enforce constraints, null is allowed even into a
					// non-null column.
					bool enforceConstraints = dataView.Table.DataSet != null && dataView.Table.DataSet.EnforceConstraints;
					if (dataColumnIndex >= 0 && dataRowIndex >= 0 && dataRowIndex < dataView.Count)
					{
						DataColumn dataColumn = dataView.Table.Columns[dataColumnIndex];
						if (!dataColumn.ReadOnly)
						{
							Type valueType = value == null ? null : value.GetType();
							Type columnType = dataColumn.DataType;
							// null is stored as DBNull, because DataRow cells use DBNull for
							// missing values.
							if (value == null)
							{
								value = DBNull.Value;
							}
							if (value == DBNull.Value)
							{
								if (!dataColumn.AllowDBNull && enforceConstraints)
								{
									throw new NoNullAllowedException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.DataModel.DoesNotAllowNULL"), dataColumn.ColumnName));
								}
							}
							else if (valueType != columnType)
							{
								// Values whose type is not the column type and not a subclass of
								// it are converted with Convert.ChangeType, which can throw. For a
								// nullable column, the value is converted to the underlying type.
								if (valueType == null || !valueType.IsSubclassOf(columnType))
								{
									if (this.IsNullableType(columnType))
									{
										Type underlyingType = Nullable.GetUnderlyingType(columnType);
										if (valueType != null && valueType != underlyingType)
										{
											value = Convert.ChangeType(value, underlyingType);
										}
									}
									else
									{
										value = Convert.ChangeType(value, columnType);
									}
								}
							}
							oldValue = dataView[dataRowIndex][dataColumnIndex];
							// oldValue is compared with Equals; DBNull.Value comes back from the
							// view, not null.
							if (!oldValue.Equals(value))
							{
								// The view count is sampled before and after the write. Changing a
								// value can make a filtered or sorted view drop the row, and that
								// is checked at line 666.
								countBefore = dataView.Count;
								this.alwaysRefresh = true;
								DataRowView rowView = dataView[dataRowIndex];
								// BeginEdit is called only if the row is not already being edited,
								// so the pending edit stays open across writes.
								if (!rowView.IsEdit)
								{
									rowView.BeginEdit();
								}
								rowView[dataColumnIndex] = value;
								countAfter = dataView.Count;
								this.alwaysRefresh = false;
							}
						}
					}
				}
				if (dataView == null)
				{
					IList list = this.GetListSource();
					if (list != null)
					{
						int propertyIndex = this.GetDataColumnFromModelColumn(column);
						int itemIndex = this.GetDataRowFromModelRow(row);
						if (propertyIndex >= 0 && itemIndex >= 0 && itemIndex < list.Count)
						{
							object item = list[itemIndex];
							// A null list slot is replaced by a new instance of the item type
							// before its property is set. This needs a public parameterless
							// constructor.
							if (item == null && this.ItemPropertyCount > 0)
							{
								Type itemType = this.ItemType;
								object newItem = Activator.CreateInstance(itemType);
								item = list[itemIndex] = newItem;
							}
							// When there are no item properties, column 0 replaces the list entry
							// itself. Other columns record oldValue but do not write.
							if (this.ItemPropertyCount == 0)
							{
								oldValue = list[itemIndex];
								if (column == 0)
								{
									list[itemIndex] = value;
								}
							}
							else
							{
								PropertyDescriptorCollection propertyDescriptors = this.GetItemProperties2(this.ItemType, false);
								PropertyDescriptor propertyDescriptor = propertyDescriptors[propertyIndex];
								Type propertyType = propertyDescriptor.PropertyType;
								Type valueType = value == null ? null : value.GetType();
								oldValue = propertyDescriptor.GetValue(item);
								// A null value is always treated as assignable, so the descriptor
								// receives null unconverted.
								bool assignable = valueType == null || (valueType == propertyType || valueType.IsSubclassOf(propertyType));
								// For an interface-typed property, the value is assignable if its
								// type implements that interface.
								if (!assignable && value != null && propertyType.IsInterface)
								{
									foreach (Type interfaceType in value.GetType().GetInterfaces())
									{
										if (interfaceType == propertyType)
										{
											assignable = true;
											break;
										}
									}
								}
								if (value != null && !assignable)
								{
									if (this.IsNullableType(propertyType))
									{
										Type underlyingType = Nullable.GetUnderlyingType(propertyType);
										if (valueType != underlyingType)
										{
											value = Convert.ChangeType(value, underlyingType);
										}
									}
									else
									{
										value = Convert.ChangeType(value, propertyType);
									}
								}
								// IEditableObject items get BeginEdit before the set, which
								// matches the DataRowView path.
								if (item is IEditableObject)
								{
									((IEditableObject)item).BeginEdit();
								}
								propertyDescriptor.SetValue(item, value);
							}
						}
					}
				}
				// When the DataView row count changed, the rest is skipped, including local
				// storage and change events.
				if (countBefore == countAfter)
				{
					// Cells that are not bound in both row and column keep their value in
					// cellValues.
					if (!this.IsRowBound(row) || !this.IsColumnBound(column))
					{
						oldValue = this.cellValues[row, column];
						this.cellValues[row, column] = value;
					}
					// The check is null-safe in both directions. Setting null over null, or an
					// equal value, does nothing further.
					if (oldValue != null && !oldValue.Equals(value) || value != null && !value.Equals(oldValue))
					{
						this.CollectRangeCells(row, column, 1, 1);
						this.ResetRange(row, column, 1, 1);
						TableView tableView = tableRange as TableView;
						// An edit to a visible table header row refreshes the table header.
						if (tableView != null && tableRange.HeaderRowVisible && row == tableRange.HeaderRowIndex)
						{
							tableView.SyncColumnNames(true, true, false, true);
						}
						this.FireChanged(row, column);
						if (this.CalcSettingsStore.AutoCalculate && recalculate)
						{
							this.Recalculate();
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the value associated with the specified cell.
		/// </summary>
		/// <param name="row">The row containing the specified cell.</param>
		/// <param name="column">The column containing the specified cell.</param>
		/// <param name="value">The value to set.</param>
		public override void SetValue(int row, int column, object value)
		{
			// Writes to cells that are not editable are dropped silently.
			if (!this.IsEditable(row, column))
			{
				return;
			}
			ITableRange tableRange = null;
			// While columns are being inserted, the table lookup is skipped and the value goes
			// straight to storage.
			if (!this.insertingColumns)
			{
				tableRange = (this as ITableModelSupport).TableRangeManager == null ? null : (this as ITableModelSupport).TableRangeManager.Find(row, column);
				// Text typed into a table's total row becomes the column's TotalLabel, with an
				// empty string stored as null. tableRange is then cleared so the header refresh is
				// skipped.
				if (tableRange != null && tableRange.TotalRowVisible && row == tableRange.TotalRowIndex)
				{
					if (value != null)
					{
						string label = value.ToString();
						if (string.IsNullOrEmpty(label))
						{
							label = null;
						}
						value = label;
						tableRange.Columns[column - tableRange.FirstColumnIndex].Source.TotalLabel = label;
					}
					else
					{
						tableRange.Columns[column - tableRange.FirstColumnIndex].Source.TotalLabel = null;
					}
					tableRange = null;
				}
			}
			this.SetValueInternal(row, column, value, true, tableRange);
		}
		#endregion //SetValue

		#region GetItemProperties2

		/// <summary>
		/// With listPropertiesOnly false, the result is cached in PropertyDescriptors and returned
		/// on later calls. With listPropertiesOnly true, the result is built fresh each time and
		/// never cached.
		/// </summary>
		private PropertyDescriptorCollection GetItemProperties2(Type type, bool listPropertiesOnly)
		{
			if (this.PropertyDescriptors != null && !listPropertiesOnly)
			{
				return this.PropertyDescriptors;
			}
			ArrayList properties = new ArrayList();
			PropertyDescriptorCollection sourceProperties = null;
			IList list = this.GetListSource();
			PropertyDescriptorCollection result;
			if (list is ITypedList)
			{
				sourceProperties = ((ITypedList)list).GetItemProperties(new PropertyDescriptor[0]);
			}
			else
			{
				object firstItem = null;
				if (list != null && list.Count > 0)
				{
					// For lists that are not typed, the properties come from the first item. An
					// empty list falls back to the item type.
					firstItem = list[0];
				}
				if (firstItem != null && firstItem is ICustomTypeDescriptor)
				{
					PropertyDescriptorCollection itemProperties = TypeDescriptor.GetProperties(firstItem);
					if (this.AutoGenerateColumns)
					{
						for (int i = 0; i < itemProperties.Count; i++)
						{
							PropertyDescriptor property = itemProperties[i];
							if (property.Name != null && property.Name.StartsWith("#"))
							{
								itemProperties.RemoveAt(i);
								i--;
							}
						}
					}
					sourceProperties = itemProperties;
				}
				else if (type != null)
				{
					SpreadDataView spreadDataView = list as SpreadDataView;
					if (list != null && spreadDataView != null)
					{
						sourceProperties = spreadDataView.Columns.DataColumnPropertyDescriptors;
					}
					else
					{
						sourceProperties = TypeDescriptor.GetProperties(type);
					}
				}
			}
			if (sourceProperties != null)
			{
				foreach (PropertyDescriptor property in sourceProperties)
				{
					if (listPropertiesOnly)
					{
						// This keeps properties whose type is a list or list source. Arrays of
						// primitive elements are excluded.
						if ((property.PropertyType.GetInterface("IList") != null || property.PropertyType.GetInterface("IListSource") != null) && (!property.PropertyType.IsArray || !property.PropertyType.HasElementType || !property.PropertyType.GetElementType().IsPrimitive))
						{
							properties.Add(property);
						}
					}
					else
					{
						properties.Add(property);
					}
				}
			}
			result = new PropertyDescriptorCollection((PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor)));
			if (!listPropertiesOnly)
			{
				this.PropertyDescriptors = result;
			}
			return result;
		}
		#endregion //GetItemProperties2

		#region GetTag

		/// <summary>
		/// Gets the tag associated with the specified cell.
		/// </summary>
		/// <param name="row">Row containing the specified tag.</param>
		/// <param name="column">Column containing the specified tag.</param>
		/// <returns>Object containing the tag or <b>null</b> if the row or column index is out of range.</returns>
		public override object GetTag(int row, int column)
		{
			if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
			{
				return this.cellTags[row, column];
			}
			return null;
		}
		#endregion //GetTag

		#region SetTag

		/// <summary>
		/// Sets the tag associated with the specified cell.
		/// </summary>
		/// <param name="row">Row containing the tag.</param>
		/// <param name="column">Column containing the tag.</param>
		/// <param name="value">Object containing the tag.</param>
		public override void SetTag(int row, int column, object value)
		{
			if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
			{
				this.cellTags[row, column] = value;
			}
		}
		#endregion //SetTag

		#region GetNonEmptyNotesRowCount
		/// <summary>
		/// Gets the number of rows based on the model’s data that contains cell notes.
		/// </summary>
		/// <returns>The number of rows based on the model’s data that contains cell notes.</returns>
		public virtual int GetNonEmptyNotesRowCount()
		{
			return this.cellNotes.DataRows;
		}
		#endregion

		#region GetNonEmptyNotesColumnCount
		/// <summary>
		/// Gets the number of columns based on the model’s data that contains cell notes.
		/// </summary>
		/// <returns>The number of columns based on the model’s data that contains cell notes.</returns>
		public virtual int GetNonEmptyNotesColumnCount()
		{
			return this.cellNotes.DataColumns;
		}
		#endregion

        #region CellErrorTextChanged

        /// <summary>
        /// Occurs when the error text of a cell changes.
        /// </summary>
        public event DataModelCellErrorTextEventHandler CellErrorTextChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.cellErrorTextHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.cellErrorTextHandler -= value;
            }
        }

        internal void OnCellErrorTextChanged(CellEventArgs e)
        {
            if (cellErrorTextHandler != null)
            {
                cellErrorTextHandler(this, e);
            }
        }
        #endregion //CellErrorTextChanged

        #region RowErrorTextChanged

        /// <summary>
        /// Occurs when the error text of a row changes.
        /// </summary>
        public event DataModelRowErrorTextEventHandler RowErrorTextChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.rowErrorTextHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.rowErrorTextHandler -= value;
            }
        }

        internal void OnRowErrorTextChanged(RowEventArgs e)
        {
            if (rowErrorTextHandler != null)
            {
                rowErrorTextHandler(this, e);
            }
        }
        #endregion //RowErrorTextChanged
	
        #region GetNonEmptyErrorTextsRowCount
		/// <summary>
		/// Gets the number of rows based on the model’s data that contains error text information.
		/// </summary>
		/// <returns>The number of rows based on the model’s data that contains cell error text.</returns>
		public virtual int GetNonEmptyErrorTextsRowCount()
		{
			return this.cellErrorTexts.DataRows;
		}
		#endregion

		#region GetNonEmptyErrorTextsColumnCount
		/// <summary>
		/// Gets the number of columns based on the model’s data that contains error text information.
		/// </summary>
		/// <returns>The number of columns based on the model’s data that contains error text information.</returns>
		public virtual int GetNonEmptyErrorTextsColumnCount()
		{
			return this.cellErrorTexts.DataColumns;
		}
		#endregion
        
        #region GetCellErrorText
		/// <summary>
		/// Gets the error text associated with the specified cell.
		/// </summary>
		/// <param name="row">The row containing the specified cell.</param>
		/// <param name="column">The column containing the specified cell.</param>
		/// <returns>A String containing the error text associated with the specified cell, or an empty string if the row or column index is out of range.</returns>
		public string GetCellErrorText(int row, int column)
		{
			return this.GetCellErrorTextInternal(row, column);
		}

		/// <summary>
		/// The result is an empty string when out of range. An in-range cell with no text returns
		/// null.
		/// </summary>
		internal virtual string GetCellErrorTextInternal(int row, int column)
		{
			string value = string.Empty;
			if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
			{
				value = (string)this.cellErrorTexts[row, column];
			}
			return value;
		}
		
		#endregion //GetCellErrorText
        
		#region GetRowErrorText
        /// <summary>
        /// Gets the error text associated with the specified row.
        /// </summary>
        /// <param name="row">Row that contains the specified error text.</param>
        /// <returns>A string containing the error text associated with the specified row, or an empty string if the row index is out of range.</returns>
        public string GetRowErrorText(int row)
        {
            return this.GetRowErrorTextInternal(row);
        }

        internal virtual string GetRowErrorTextInternal(int row)
        {
            string value = string.Empty;
            if (0 <= row && row < RowCount)
            {
                value = (string)this.rowErrorTexts[row];
            }
            return value;
        }
		#endregion //GetRowErrorText
        
		#region SetCellErrorText
        /// <summary>
        /// Sets the error text associated with the specified cell.
        /// </summary>
        /// <param name="row">The row containing the cell for setting the error text.</param>
        /// <param name="column">The column containing the cell for setting the error text.</param>
        /// <param name="value">String containing the error text.</param>
        public void SetCellErrorText(int row, int column, string value)
        {
            this.SetCellErrorTextInternal(row, column, value);
        }

        internal virtual void SetCellErrorTextInternal(int row, int column, string value)
        {
            if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
            {
                // Empty text is stored as null, so clearing and never-set look the same. The event
                // fires only when the text changes.
                if (value != null && value.Length == 0)
                    value = null;

                if (this.cellErrorTexts[row, column] == null && value != null
                    || this.cellErrorTexts[row, column] != null && this.cellErrorTexts[row, column].ToString() != value)
                {
                    this.cellErrorTexts[row, column] = value;
                    this.OnCellErrorTextChanged(new CellEventArgs(row, column));
                    FireChanged(row, column);
                }
            }
        }
		#endregion //SetCellErrorText
        
		#region SetRowErrorText
        /// <summary>
        /// Sets the error text associated with the specified row.
        /// </summary>
        /// <param name="row">Row containing the error text.</param>
        /// <param name="value">String that contains the error text.</param>
        public void SetRowErrorText(int row, string value)
        {
            this.SetRowErrorTextInternal(row, value);
        }

        internal virtual void SetRowErrorTextInternal(int row, string value)
        {
            if (0 <= row && row < this.RowCount)
            {
                // Null and empty are both stored as null. Unlike cell error text, a row change
                // raises only RowErrorTextChanged and not FireChanged.
                if (string.IsNullOrEmpty(value))
                    value = null;

                if (this.rowErrorTexts[row] == null && value != null
                    || this.rowErrorTexts[row] != null && (string)this.rowErrorTexts[row] != value)
                {
                    this.rowErrorTexts[row] = value;
                    this.OnRowErrorTextChanged(new RowEventArgs(row));
                }
            }
        }
        #endregion //SetRowErrorText

        #region GetNote
        /// <summary>
        /// Gets the note associated with the specified cell.
        /// </summary>
        /// <param name="row">Row containing the specified note.</param>
        /// <param name="column">Column containing the specified note.</param>
        /// <returns>Object containing the note associated with the specified cell or <b>null</b> if the row or column index is out or range.</returns>
        public override string GetNote(int row, int column)
        {
            if (0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
            {
                return (string)this.cellNotes[row, column];
            }
            return null;
        }
        #endregion //GetNote

		#region SetNote
        /// <summary>
        /// Sets the note associated with the specified cell.
        /// </summary>
        /// <param name="row">Row containing the note.</param>
        /// <param name="column">Column containing the note.</param>
        /// <param name="value">Object containing the note.</param>
        public override void SetNote(int row, int column, string value)
        {
            if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
            {
                // Empty notes are stored as null. FireChanged runs only on a real change.
                if (value != null && value.Length == 0)
                    value = null;

                if (this.cellNotes[row, column] == null && value != null
                    || this.cellNotes[row, column] != null && this.cellNotes[row, column].ToString() != value)
                {
                    this.cellNotes[row, column] = value;
                    FireChanged(row, column);
                }
            }
        }
		#endregion //SetNote

		#region GetArray

		/// <summary>
		/// Gets an array of values starting at a row and column and of a specified count.
		/// </summary>
		/// <param name="row">Index of the row where the array of values begins.</param>
		/// <param name="column">Index of the column where the array of values begins.</param>
		/// <param name="rowCount">Count of rows in the array of values.</param>
		/// <param name="columnCount">Count of columns in the array of values.</param>
		/// <returns>
		/// Object that is two-dimensional, containing the model’s specified values.
		/// </returns>
		public object[,] GetArray(int row, int column, int rowCount, int columnCount)
		{
			return this.GetArray(row, column, rowCount, columnCount, false);
		}

		/// <summary>
		/// Gets an array of formulas or values starting at a row and column and of a specified count.
		/// </summary>
		/// <param name="row">Index of the row where the array of formulas or values begins.</param>
		/// <param name="column">Index of the column where the array of formulas or values begins.</param>
		/// <param name="rowCount">Count of rows in the array of formulas or values.</param>
		/// <param name="columnCount">Count of columns in the array of formulas or values.</param>
		/// <param name="formula"><b>true</b> to return formulas; otherwise, <b>false</b> to return values.Default: <b>false</b>.</param>
		/// <returns>
		/// Object that is two-dimensional, containing the model’s specified values.
		/// </returns>
		public object[,] GetArray(int row, int column, int rowCount, int columnCount, bool formula)
		{
			object[,] values = null;
			// The starting cell must be in range, or the result is null. The counts are clipped to
			// the model edge. For example, row 8 and rowCount 5 in a 10-row model give 2 rows.
			if (0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
			{
				if (row + rowCount > this.RowCount)
				{
					rowCount = this.RowCount - row;
				}
				if (column + columnCount > this.ColumnCount)
				{
					columnCount = this.ColumnCount - column;
				}
				values = new object[rowCount, columnCount];
				ReferenceStyle refStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;

				// Formulas are read in R1C1 so the text does not depend on each cell's position.
				// The previous style is restored afterwards. An exception during the loop would
				// leave R1C1 set.
				if (formula)
				{
					refStyle = this.ReferenceStyle;
					this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
				}

				for (int rowIndex = row; rowIndex < row + rowCount; rowIndex++)
				{
					for (int columnIndex = column; columnIndex < column + columnCount; columnIndex++)
					{
						if (formula)
						{
							values[rowIndex - row, columnIndex - column] = this.GetFormula(rowIndex, columnIndex);
						}
						else
						{
							values[rowIndex - row, columnIndex - column] = this.GetValue(rowIndex, columnIndex);
						}
					}
                }

				if (formula)
				{
					this.ReferenceStyle = refStyle;
				}
            }

			return values;
		}

		#endregion

        #region SetArray

        /// <summary>
        /// Sets a range of cells to the values in the specified object.
        /// </summary>
        /// <param name="row">Index to the specified row.</param>
        /// <param name="column">Index to the specified column.</param>
        /// <param name="value">Value to place in the cell specified by row and column.</param>
        public void SetArray(int row, int column, object[,] value)
        {
            this.SetArray(row, column, value, false);
        }

        /// <summary>
        /// Sets a range of cells to the formulas or values in the specified object.
        /// </summary>
        /// <param name="row">Index to the specified row.</param>
        /// <param name="column">Index to the specified column.</param>
        /// <param name="value">Object that is a two-dimensional array of formulas or values to use to fill the cell range.</param>
        /// <param name="formula"><b>true</b> to replace the formula; otherwise, <b>false</b> to replace the value.</param>
        public void SetArray(int row, int column, object[,] value, bool formula)
        {
            this.SetArray(row, column, value, formula, FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
        }

        /// <summary>
        /// Sets a range of cells to the formulas or values in the specified object.
        /// </summary>
        /// <param name="row">Index to the specified row.</param>
        /// <param name="column">Index to the specified column.</param>
        /// <param name="value">Object that is a two-dimensional array of formulas or values to use to fill the cell range.</param>
        /// <param name="formula"><b>true</b> to replace the formula; otherwise, <b>false</b> to replace the value.</param>
        /// <param name="referenceStyle">One of the <see cref="ReferenceStyle"/> values.</param>
        public void SetArray(int row, int column, object[,] value, bool formula, ReferenceStyle referenceStyle)
        {
            this.SetArrayInternal(row, column, value, formula, referenceStyle);
        }

        /// <summary>
        /// A null array or an out-of-range start does nothing. The array's own lower bounds are
        /// honored, so arrays that do not start at zero work. Writes stop at the model edge.
        /// </summary>
        internal virtual void SetArrayInternal(int row, int column, object[,] value, bool formula, ReferenceStyle referenceStyle)
        {
            if (value != null &&
                0 <= row && row < this.RowCount &&
                0 <= column && column < this.ColumnCount)
            {
                int lowRow = value.GetLowerBound(0);
                int maxRow = value.GetUpperBound(0);

                int lowCol = value.GetLowerBound(1);
                int maxCol = value.GetUpperBound(1);

                ReferenceStyle oldRefStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                bool changedRefStyle = false;

                if (formula && this.ReferenceStyle != referenceStyle)
                {
                    changedRefStyle = true;
                    oldRefStyle = this.ReferenceStyle;
                    this.ReferenceStyle = referenceStyle;
                }

                for (int i = row; i < this.RowCount && lowRow <= maxRow; i++, lowRow++)
                {
                    lowCol = value.GetLowerBound(1);
                    for (int j = column; j < this.ColumnCount && lowCol <= maxCol; j++, lowCol++)
                    {
                        if (formula)
                        {
                            // Elements that are not strings become null and clear that formula.
                            string formulaValue = value[lowRow, lowCol] as string;
                            this.SetFormula(i, j, formulaValue);
                        }
                        else
                        {
                            this.SetValue(i, j, value[lowRow, lowCol]);
                        }
                    }
                }

                if (changedRefStyle)
                {
                    this.ReferenceStyle = oldRefStyle;
                }

                // The range that is reset and raised is the array's size clipped to the model
                // edge.
                int rowCount = Math.Min(this.RowCount - row, value.GetLength(0));
                int columnCount = Math.Min(this.ColumnCount - column, value.GetLength(1));
                this.ResetRange(row, column, rowCount, columnCount);
                this.FireChanged(row, column, rowCount, columnCount);

                if (this.CalcSettingsStore.AutoCalculate)
                {
                    this.Recalculate();
                }
            }
        }
        #endregion //SetArray

		#region ParseFormula
		/// <summary>
		/// Parses the specified string into an expression.
		/// </summary>
		/// <param name="value">Expression in A1 format.</param>
		/// <param name="row">Row location to parse the expression.</param>
		/// <param name="column">Column location to parse the expression.</param>
		/// <returns>An object containing the parsed formula.</returns>
		public FarPoint.CalcEngine.Expression ParseFormula(int row, int column, string value)
		{
			return this.ParseFormulaCore(row, column, value, false);
		}

		private FarPoint.CalcEngine.Expression ParseFormulaCore(int row, int column, string value, bool isExcel12)
		{
			return this.ParseFormulaInternal(row, column, value, isExcel12);
		}

		internal virtual FarPoint.CalcEngine.Expression ParseFormulaInternal(int row, int column, string value, bool isExcel12)
		{
			// Excel12 parsing and local-support parsing are exclusive. Only the non-Excel12 path
			// enables local support.
			Parser p = new Parser();
			if (isExcel12)
			{
				p.IsExcel12 = true;
			}
			else
			{
				p.UseLocalCulture = true;
			}
			p.Source = this;
			// The parser is given the table at this cell as its base, so table-relative references
			// resolve.
			p.baseTable = (this as ITableModelSupport).TableRangeManager == null ? null : (this as ITableModelSupport).TableRangeManager.Find(row, column);
			// Negative row or column values are clamped to 0 as the relative origin. The notation
			// comes from CalcSettingsStore, not from ReferenceStyle.
			FarPoint.CalcEngine.Expression ex = p.Parse(value, 0 <= row ? row : 0, 0 <= column ? column : 0, this.CalcSettingsStore.ReferenceNotation == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1, this.CalcSettingsStore.functions, this.CalcSettingsStore.cells, this.CalcSettingsStore.sheets, this.CalcSettingsStore.CellLookup);
			// Source is cleared so the parser does not hold on to this model.
			p.Source = null;
			return ex;
		}
		
		#endregion

		#region UnparseFormula

		/// <summary>
		/// Converts an expression into a string.
		/// </summary>
		/// <param name="row">The row where the expression is located.  To find the row, call the ParseFormula method.</param>
		/// <param name="column">The column where the expression is located.  To find the column, call the ParseFormula method.</param>
		/// <param name="expression">An object containing the expression.</param>
		/// <returns>Converted expression as a string.</returns>
		public string UnparseFormula(int row, int column, FarPoint.CalcEngine.Expression expression)
		{
			return this.UnparseFormulaCore(row, column, expression, false);
		}

		private string UnparseFormulaCore(int row, int column, FarPoint.CalcEngine.Expression expression, bool isExcel12)
		{
			return this.UnparseFormulaInternal(row, column, expression, isExcel12);
		}

		internal virtual string UnparseFormulaInternal(int row, int column, FarPoint.CalcEngine.Expression expression, bool isExcel12)
		{
			Parser p = isExcel12 ? Parser.Excel12 : Parser.LocalSupport;
			return p.Unparse(expression, 0 <= row ? row : 0, 0 <= column ? column : 0, CalcSettingsStore.ReferenceNotation == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
		}
		#endregion

		#region EvaluateExpression

		/// <summary>
		/// Evaluates the specified expression.
		/// </summary>
		/// <param name="row">Row containing the expression.</param>
		/// <param name="column">Column containing the expression.</param>
		/// <param name="expression">Expression to evaluate.</param>
		/// <returns>
		/// Object containing the evaluated value.
		/// </returns>
		public object EvaluateExpression(int row, int column, FarPoint.CalcEngine.Expression expression)
		{
			return this.EvaluateExpressionInternal(row, column, expression);
		}

		internal virtual object EvaluateExpressionInternal(int row, int column, FarPoint.CalcEngine.Expression expression)
		{
			return this.EvaluateFormula(expression, row, column, false, false, null);
		}
		#endregion

        #region GetFormula

        /// <summary>
        /// Gets the formula associated with the specified cell.
        /// </summary>
        /// <param name="row">The row for the cell whose formula is to be retrieved.</param>
        /// <param name="column">The column for the cell whose formula is to be retrieved.</param>
        /// <returns>The formula of the specified cell, or an empty string if the cell has no formula.</returns>
        public string GetFormula(int row, int column)
        {
            return this.GetFormulaInternal(row, column, false);
        }

        internal virtual string GetFormulaInternal(int row, int column, bool findAcrossTables)
        {
            FarPoint.CalcEngine.Expression ex = this.GetExpression(row, column);
            if (ex == null)
                return string.Empty;

            // Parser.LocalSupport is a shared instance. baseTable is cleared in finally so a table
            // base never carries over to another caller.
            Parser parser = Parser.LocalSupport;

            ITableRange baseTable = null;
            // When findAcrossTables is true, no base table is set.
            if (!findAcrossTables && tableRangeManager != null)
            {
                baseTable = tableRangeManager.Find(row, column);
            }
            parser.baseTable = baseTable;
            string result = null;

            try
            {
                result = parser.Unparse(ex,
                    0 <= row ? row : 0,
                    0 <= column ? column : 0,
                    CalcSettingsStore.ReferenceNotation == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
            }
            finally
            {
                parser.baseTable = null;
            }
            return result;
        }
        #endregion //GetFormula

        /// <summary>
        /// A row of -1 with a column means a column formula, a column of -1 with a row means a row
        /// formula, and both -1 is rejected. Empty text is stored as null. The stores are grown to
        /// the model size on demand.
        /// </summary>
        private void StoreFormula(int row, int column, string value)
        {
            if (row < -1 || row >= this.RowCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (this.RowCount - 1).ToString()));
            }

            if (column < -1 || column >= this.ColumnCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (this.ColumnCount - 1).ToString()));
            }

            if (row == -1 && column == -1)
            {
                throw new InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndexForFormula"));
            }

            if (value != null && value.Length == 0)
            {
                value = null;
            }

            if (row != -1 && column == -1)
            {
                if (this.RowFormulas2 == null)
                {
                    this.RowFormulas2 = new SparseArray2(this.RowCount);
                }
                else
                {
                    if (this.RowFormulas2.Length < this.RowCount)
                    {
                        this.RowFormulas2.Length = this.RowCount;
                    }
                }
                bool putFmla = true;
                // An existing #REF! error expression is kept, and the new text is not stored over
                // it.
                if (this.RowFormulas2[row] != null)
                {
                    FarPoint.CalcEngine.Expression expression = (FarPoint.CalcEngine.Expression)this.rowFormulas2[row];
                    if (expression is FarPoint.CalcEngine.ErrorExpression && ((FarPoint.CalcEngine.ErrorExpression)expression).ErrorValue == CalcError.Reference)
                    {
                        putFmla = false;
                    }
                }
                if (putFmla)
                {
                    this.RowFormulas2[row] = value;
                }
            }
            else if (row == -1 && column != -1)
            {
                if (this.ColumnFormulas2 == null)
                {
                    this.ColumnFormulas2 = new SparseArray2(this.ColumnCount);
                }
                else
                {
                    if (this.ColumnFormulas2.Length < this.ColumnCount)
                    {
                        this.ColumnFormulas2.Length = this.ColumnCount;
                    }
                }
                bool putFmla = true;
                if (this.ColumnFormulas2[column] != null)
                {
                    FarPoint.CalcEngine.Expression expression = (FarPoint.CalcEngine.Expression)this.columnFormulas2[column];
                    if (expression is FarPoint.CalcEngine.ErrorExpression && ((FarPoint.CalcEngine.ErrorExpression)expression).ErrorValue == CalcError.Reference)
                    {
                        putFmla = false;
                    }
                }
                if (putFmla)
                {
                    this.ColumnFormulas2[column] = value;
                }
            }
            else if (row != -1 && column != -1)
            {
                if (this.cellFormulaTexts == null)
                {
                    this.cellFormulaTexts = new SparseMatrix(this.RowCount, this.ColumnCount);
                }
                else
                {
                    if (this.cellFormulaTexts.RowCount < this.RowCount)
                    {
                        this.cellFormulaTexts.RowCount = this.RowCount;
                    }

                    if (this.cellFormulaTexts.ColumnCount < this.ColumnCount)
                    {
                        this.cellFormulaTexts.ColumnCount = this.ColumnCount;
                    }
                }

                bool putFmla = true;
                if (this.cellFormulaTexts[row, column] != null)
                {
                    FarPoint.CalcEngine.Expression expression = (FarPoint.CalcEngine.Expression)this.CellExpressions[row, column];
                    if (expression is FarPoint.CalcEngine.ErrorExpression && ((FarPoint.CalcEngine.ErrorExpression)expression).ErrorValue == CalcError.Reference)
                    {
                        putFmla = false;
                    }
                }
                if (putFmla)
                {
                    this.cellFormulaTexts[row, column] = value;
                }
            }
        }

        #region SetFormula

        /// <summary>
        /// Sets the formula associated with the specified cell, row, or column in the model.
        /// </summary>
        /// <param name="row">Row containing the cell.</param>
        /// <param name="column">Column containing the cell.</param>
        /// <param name="value">Value containing the formula.</param>
        public void SetFormula(int row, int column, string value)
        {
            // The call passes whether ReferenceStyle is R1C1 along with fixed true, false, true
            // flags.
            this.SetFormula(row, column, value, this.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1, true, false, true);
        }
        #endregion //SetFormula

		#endregion // Methods
	}
}
