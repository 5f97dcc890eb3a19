/*
 * Answers whether a sheet row holds anything and finds the next or previous non-empty row or
 * column. Two sources are combined: bound data, either a DataRowView or a list item read through
 * TypeDescriptor properties, and the model's sparse stores of values, formulas, tags, notes and
 * error texts. The row and column searches fill one candidate per store, with -1 meaning none, and
 * keep the nearest. The fields excludeFormulas, excludeTags, excludeNotes and excludeErrorText
 * decide which stores count. The column searches put the caller's ExcludeContents into those
 * fields and restore them in a finally block.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread.Model
{
	public partial class DefaultSheetDataModel : BaseSheetDataModel, IArraySupport, IChildModelSupport, IRangeSupport, IExpressionSupport, IExpressionSupport2, ICalculationSupport, IIterationSupport, ICustomFunctionSupport, ICustomFunctionSupport2, ICustomNameSupport3, ICustomNameSupport, ICustomNameSupport2, ISerializable, ICanSerializeXml, ISerializeSupport, ISerializeData, IUnboundRowSupport, ISuspendFormulaParsing, IEditableObjectSupport, IDataSourceSupport, INameSupport, INameSupport2, IItemTypeSupport, IOptimizedEnumerationSupport3, IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport, IUnboundRowAddNewRowSupport, IClearDataSupport, IClearFormulasSupport, IImportState, IOptimizedEnumerationSupport5, IEnhancedCustomNameSupport2, IEnhancedCustomNameSupport, IOptimizedEnumerationSupport6, IOptimizedEnumerationSupport7, IErrorTextSupport, IObjectExpressionSupport, ICellValueQuery, ITableModelSupport, ISupportFindFormulaDependent, IFormulaParser, IDataSourceSupport1, IReceiveRowsVisibleStateChangedNotificationSupport, IUnionChangeTracker
	{
		#region Methods

		/// <summary>
		/// Bound data is checked first and returns true on the first cell that is neither null nor
		/// DBNull. After that the model stores are checked. Cell values always count. The include
		/// flags only add formulas, tags, notes and error texts.
		/// </summary>
		internal virtual bool IsRowUsedInternal(int row, bool includeContent, bool includeTag, bool includeNote, bool includeErrorText)
		{
			// A result of -1 means the row has no bound data row, so only the model stores below
			// are checked.
			int dataModelRow = GetDataRowFromModelRow(row);

			if (-1 != dataModelRow)
			{
				int dataModelColumn;
				DataRowView dataRow = GetDataRow(dataModelRow);
				int colCount = ColumnCount;
				// With no DataRowView, the row is read as an item of the list source, one property
				// per mapped column.
				if (null == dataRow)
				{
					IList listSource = GetListSource();
					if (listSource != null)
					{
						object obj = listSource[dataModelRow];
						if (obj != null)
						{
							PropertyDescriptorCollection propCollection = TypeDescriptor.GetProperties(obj);
							for (int i = 0; i < colCount; i++)
							{
								dataModelColumn = GetDataColumnFromModelColumn(i);
								// Mapped indexes outside the item's property range, including -1,
								// are skipped instead of being read.
								if (0 <= dataModelColumn && dataModelColumn < propCollection.Count)
								{
									object objValue = propCollection[dataModelColumn].GetValue(obj);
									if (null != objValue && objValue != System.DBNull.Value)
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
						dataModelColumn = GetDataColumnFromModelColumn(i);
						// The DataRowView branch skips only -1 and indexes the row directly with
						// the mapped column.
						if (-1 != dataModelColumn)
						{
							object objValue = dataRow[dataModelColumn];
							if (null != objValue && objValue != System.DBNull.Value)
							{
								return true;
							}
						}
					}
				}
			}
			// Any column formula anywhere marks every row as used when includeContent is set. For
			// example, a single formula on column 3 makes row 500 report true.
			if (includeContent && columnFormulas2.UsedLength > 0)
			{
				return true;
			}
			// Rows outside rowCount2 can be reported used only through bound data or column
			// formulas.
			if (0 <= row && row < rowCount2)
			{
				if ((cellValues.GetRowCount(row) > 0) ||
					(includeContent && (rowFormulas3[row] != null || cellFormulas2.GetRowCount(row) > 0)) ||
					(includeTag && cellTags.GetRowCount(row) > 0) ||
					(includeNote && cellNotes.GetRowCount(row) > 0) ||
					(includeErrorText && cellErrorTexts.GetRowCount(row) > 0))
				{
					return true;
				}
			}
			return false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This API is obsoleted because of its performance.")]
		public override bool IsRowUsed(int row)
		{
			return IsRowUsedCore(row, true, true, true);
		}

		[Obsolete("This API is obsoleted because of its performance.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int NextNonEmptyRow(int row)
		{
			return NextNonEmptyRow(row, true);
		}

		/// <summary>
		/// When b is true, as the public overload passes, only cell formulas give the formula
		/// candidate. When b is false, row formulas are merged in as well.
		/// </summary>
		internal virtual int NextNonEmptyRow(int row, bool b)
		{
			int result = -1;
			// The first row after row whose rowIndexes entry is not -1 is taken as a bound row. It
			// becomes the starting result without any check of its values.
			if (null != DataSource)
			{
				for (int i = row + 1; i < rowIndexes.Count; i++)
				{
					if ((int)rowIndexes[i] != -1)
					{
						result = i;
						break;
					}
				}
			}

			#region check model

			// The range admits -1 so a search can start before row 0.
			if (-1 <= row && row < rowCount2)
			{
				// The slots hold, in order: values, tags, notes, formulas, cell error texts and
				// row error texts.
				int[] rows = new int[] {-1, -1, -1, -1, -1, -1};
				if (excludeFormulas)
				{
					rows[0] = cellValues.FindNextRow(row);
				}
				else
				{
					// Each row with values is tested in turn. A row that has a non-empty row
					// formula but no cell formulas is passed over.
					int r = cellValues.FindNextRow(row);
					while (-1 != r)
					{
						if (rowFormulas3[r] != null && rowFormulas3[r].ToString() != String.Empty && cellFormulas2.IsRowEmpty(r))
						{
							r = cellValues.FindNextRow(r);
						}
						else
						{
							// Otherwise the row is accepted only if FindNextColumn from -1 finds a
							// value column in it. If not, the search moves on.
							int nextResult = cellValues.FindNextColumn(r, -1);
							if (nextResult != -1)
							{
								break;
							}
							r = cellValues.FindNextRow(r);
						}
					}
					rows[0] = r;
				}
				if (!excludeTags)
				{
					rows[1] = cellTags.FindNextRow(row);
				}
				if (!excludeNotes)
				{
					rows[2] = cellNotes.FindNextRow(row);
				}
				if (!excludeFormulas)
				{
					int r = cellFormulas2.FindNextRow(row);
					rows[3] = r;
					// The two formula candidates merge to the smaller real row. For example, cell
					// formula row 7 and row formula row 4 give 4. If one is -1, the other is used.
					if (!b)
					{
						int r1 = -1;
						if (rowFormulas3 != null && rowFormulas3.UsedLength > 0)
						{
							r1 = rowFormulas3.GetNextNonNull(row);
						}

						if (r == -1 && r1 == -1)
						{
							rows[3] = -1;
						}
						else if (r1 == -1)
						{
							rows[3] = r;
						}
						else if (r == -1)
						{
							rows[3] = r1;
						}
						else
						{
							rows[3] = Math.Min(r1, r);
						}
					}
				}
				if (!excludeErrorText)
				{
					rows[4] = cellErrorTexts.FindNextRow(row);
					rows[5] = rowErrorTexts.GetNextNonNull(row);
				}

				// The smallest non-(-1) candidate wins, and it also competes against the bound-row
				// result. For example, bound row 10 and a note on row 6 give 6.
				for (int i = 0; i < rows.Length; i++)
				{
					if (-1 != rows[i])
					{
						if ((-1 == result) || (rows[i] < result))
						{
							result = rows[i];
						}
					}
				}
			}
			#endregion

			return result;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This API is obsoleted because of its performance.")]
		public int NextNonEmptyRowFormula(int row)
		{
			return NextNonEmptyRowFormulaInternal(row);
		}

		/// <summary>
		/// Returns -1 when there are no row formulas. Otherwise the answer comes from the
		/// row-formula store's GetNextNonNull.
		/// </summary>
		internal virtual int NextNonEmptyRowFormulaInternal(int row)
		{
			if (rowFormulas3 == null || rowFormulas3.IsEmpty)
			{
				return -1;
			}
			return rowFormulas3.GetNextNonNull(row);
		}

		public int NextNonEmptyColumnFormula(int column)
		{
			return NextNonEmptyColumnFormulaInternal(column);
		}

		internal virtual int NextNonEmptyColumnFormulaInternal(int column)
		{
			if (columnFormulas2 == null || columnFormulas2.IsEmpty)
			{
				return -1;
			}
			return columnFormulas2.GetNextNonNull(column);
		}

		public int PreviousNonEmptyRow(int row)
		{
			return PreviousNonEmptyRow(row, true);
		}

		/// <summary>
		/// Mirrors NextNonEmptyRow, scanning downward. The bound result is the nearest earlier row
		/// that maps to data.
		/// </summary>
		internal virtual int PreviousNonEmptyRow(int row, bool b)
		{
			int result = -1;
			if (DataSource != null)
			{
				for (int i = row - 1; i >= 0; i--)
				{
					if ((int)rowIndexes[i] != -1)
					{
						result = i;
						break;
					}
				}
			}

			#region check model

			if (-1 <= row && row < rowCount2)
			{
				int[] rows = new int[] {-1, -1, -1, -1, -1, -1};
				if (excludeFormulas)
				{
					rows[0] = cellValues.FindPreviousRow(row);
				}
				else
				{
					// The same value filter as the forward search is used. A row with a non-empty
					// row formula and no cell formulas is skipped, and a kept row must have a
					// value column found by FindNextColumn from -1.
					int r = cellValues.FindPreviousRow(row);
					while (-1 != r)
					{
						if (rowFormulas3[r] != null && rowFormulas3[r].ToString() != String.Empty && cellFormulas2.IsRowEmpty(r))
						{
							r = cellValues.FindPreviousRow(r);
						}
						else
						{
							int nextResult = cellValues.FindNextColumn(r, -1);
							if (nextResult != -1)
							{
								break;
							}
							r = cellValues.FindPreviousRow(r);
						}
					}
					rows[0] = r;
				}
				if (!excludeTags)
				{
					rows[1] = cellTags.FindPreviousRow(row);
				}
				if (!excludeNotes)
				{
					rows[2] = cellNotes.FindPreviousRow(row);
				}
				if (!excludeFormulas)
				{
					int r = cellFormulas2.FindPreviousRow(row);
					rows[3] = r;
					// Math.Max merges the two candidates because -1 loses to any real row. For
					// example, previous row formula -1 and cell formula row 5 give 5, and both -1
					// give -1.
					if (!b && rowFormulas3 != null && rowFormulas3.UsedLength > 0)
					{
						rows[3] = Math.Max(rowFormulas3.GetPreviousNonNull(row), r);
					}
				}

				if (!excludeErrorText)
				{
					rows[4] = cellErrorTexts.FindPreviousRow(row);
					rows[5] = rowErrorTexts.GetPreviousNonNull(row);
				}

				// The largest candidate wins, so the nearest row before row is returned.
				for (int i = 0; i < rows.Length; i++)
				{
					int r = rows[i];
					if (-1 != r)
					{
						if ((-1 == result) || (r > result))
						{
							result = r;
						}
					}
				}
			}

			#endregion

			return result;
		}

		/// <summary>
		/// True only when the row is empty in the value store and in every store not excluded. An
		/// error text counts whether it is set per cell or for the whole row.
		/// </summary>
		private bool IsRowAllowed(int row)
		{
			bool bResult = cellValues.IsRowEmpty(row);
			bool bResult1 = excludeFormulas || cellFormulas2.IsRowEmpty(row);
			bool bResult2 = excludeTags || cellTags.IsRowEmpty(row);
			bool bResult3 = excludeNotes || cellNotes.IsRowEmpty(row);
			bool bResult4 = excludeErrorText || (cellErrorTexts.IsRowEmpty(row) && rowErrorTexts[row] == null);

			return (bResult && bResult1 && bResult2 && bResult3 && bResult4);
		}

		public override int NextNonEmptyColumnInRow(int row, int column)
		{
			// Uses the current exclude fields with b set to true, so column formulas do not add
			// candidates for data rows.
			ExcludeContents e = GetExcludeContentsFromStates();
			return NextNonEmptyColumnInRow(row, column, e, true);
		}

		/// <summary>
		/// Installs ec as the four exclude fields and returns their previous state packed as
		/// ExcludeContents. Passing that return value back restores the fields. Bits other than the
		/// four flags are ignored.
		/// </summary>
		private ExcludeContents SwapExcludeContents(ExcludeContents ec)
		{
			ExcludeContents e = ExcludeContents.None;
			if (excludeFormulas)
				e |= ExcludeContents.Formula;
			if (excludeNotes)
				e |= ExcludeContents.Note;
			if (excludeTags)
				e |= ExcludeContents.Tag;
			if (this.excludeErrorText)
				e |= ExcludeContents.ErrorText;
			excludeFormulas = ((ec & ExcludeContents.Formula) == ExcludeContents.Formula);
			excludeNotes = ((ec & ExcludeContents.Note) == ExcludeContents.Note);
			excludeTags = ((ec & ExcludeContents.Tag) == ExcludeContents.Tag);
			this.excludeErrorText = ((ec & ExcludeContents.ErrorText) == ExcludeContents.ErrorText);
			return e;
		}

		/// <summary>
		/// Packs the exclude fields the same way as the first half of SwapExcludeContents, without
		/// changing them.
		/// </summary>
		internal virtual ExcludeContents GetExcludeContentsFromStates()
		{
			ExcludeContents e = ExcludeContents.None;
			if (excludeFormulas)
				e |= ExcludeContents.Formula;
			if (excludeNotes)
				e |= ExcludeContents.Note;
			if (excludeTags)
				e |= ExcludeContents.Tag;
			if (this.excludeErrorText)
				e |= ExcludeContents.ErrorText;
			return e;
		}


		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("This API is obsoleted because of its performance.")]
		public int NextNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents)
		{
			// Passes b as false, so column formulas are merged into the formula candidate.
			return NextNonEmptyColumnInRow(row, column, excludeContents, false);
		}

		internal virtual int NextNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents, bool b)
		{
			// The exclude fields are instance state. They are swapped for this call and restored
			// in finally, even if a lookup throws.
			ExcludeContents e = SwapExcludeContents(excludeContents);
			int result = -1;
			try
			{
				int dataModelRow = GetDataRowFromModelRow(row);
				if (-1 != dataModelRow)
				{
					int dataModelColumn;
					DataRowView dataRow = GetDataRow(dataModelRow);
					int colCount = ColumnCount;
					if (null == dataRow)
					{
						IList listSource = GetListSource();
						if (listSource != null)
						{
							object obj = listSource[dataModelRow];
							if (obj != null)
							{
								PropertyDescriptorCollection propCollection = TypeDescriptor.GetProperties(obj);
								for (int i = column + 1; i < colCount; i++)
								{
									dataModelColumn = GetDataColumnFromModelColumn(i);
									if (0 <= dataModelColumn && dataModelColumn < propCollection.Count)
									{
										object objValue = propCollection[dataModelColumn].GetValue(obj);
										if (null != objValue && objValue != System.DBNull.Value)
										{
											result = i;
											break;
										}
									}
								}
							}
						}
					}
					else
					{
						for (int i = column + 1; i < colCount; i++)
						{
							dataModelColumn = GetDataColumnFromModelColumn(i);
							if (-1 != dataModelColumn)
							{
								object objValue = dataRow[dataModelColumn];
								if (null != objValue && objValue != System.DBNull.Value)
								{
									result = i;
									break;
								}
							}
						}
					}
				}
				#region check model
				// A row of -1 means the column header row, which is searched with the
				// FindNextColumnInHeader lookups.
				if ((-1 <= row && row < rowCount2) && (-1 <= column && column < columnCount2))
				{
					int[] cols = new int[5];
					bool b1 = (row == -1);
					if (excludeFormulas)
					{
						cols[0] = (b1 ? cellValues.FindNextColumnInHeader(column) : cellValues.FindNextColumn(row, column));
					}
					else
					{
						int c = (b1 ? cellValues.FindNextColumnInHeader(column) : cellValues.FindNextColumn(row, column));
						// A value column is accepted only when no column formula, row formula or
						// cell formula applies to it. In the header row only the column formula is
						// checked.
						while (c != -1)
						{
							if ((columnFormulas2[c] == null || columnFormulas2[c].ToString() == String.Empty) && (b1 || rowFormulas3[row] == null || rowFormulas3[row].ToString() == String.Empty) && (b1 || cellFormulas2[row, c] == null || cellFormulas2[row, c].ToString() == String.Empty))
							{
								break;
							}
							c = (b1 ? cellValues.FindNextColumnInHeader(c) : cellValues.FindNextColumn(row, c));
						}
						cols[0] = c;
					}
					cols[1] = (excludeTags ? -1 : (b1 ? cellTags.FindNextColumnInHeader(column) : cellTags.FindNextColumn(row, column)));
					cols[2] = (excludeNotes ? -1 : (b1 ? cellNotes.FindNextColumnInHeader(column) : cellNotes.FindNextColumn(row, column)));
					if (excludeFormulas)
					{
						cols[3] = -1;
					}
					else
					{
						int r = (b1 ? cellFormulas2.FindNextColumnInHeader(column) : cellFormulas2.FindNextColumn(row, column));
						// For the header row, or when b is false, the next column formula competes
						// with the next cell formula. The smaller real column is taken, as in the
						// row search.
						if (b1 || !b)
						{
							int r1 = -1;
							if (columnFormulas2 != null && columnFormulas2.UsedLength > 0)
							{
								r1 = columnFormulas2.GetNextNonNull(column);
							}

							if (r == -1 && r1 == -1)
							{
								cols[3] = -1;
							}
							else if (r1 == -1)
							{
								cols[3] = r;
							}
							else if (r == -1)
							{
								cols[3] = r1;
							}
							else
							{
								cols[3] = Math.Min(r1, r);
							}
						}
						else
						{
							cols[3] = r;
						}
					}
					cols[4] = (this.excludeErrorText ? -1 : cellErrorTexts.FindNextColumn(row, column));

					// The smallest non-(-1) column wins against the bound-data result, giving the
					// nearest column after column.
					for (int i = 0; i < cols.Length; i++)
					{
						if (-1 != cols[i])
						{
							if ((-1 == result) || (cols[i] < result))
							{
								result = cols[i];
							}
						}
					}
				}
				#endregion
			}
			finally
			{
				SwapExcludeContents(e);
			}

			return result;
		}

		public int PreviousNonEmptyColumnInRow(int row, int column)
		{
			ExcludeContents e = GetExcludeContentsFromStates();
			return PreviousNonEmptyColumnInRow(row, column, e, true);
		}

		public int PreviousNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents)
		{
			return PreviousNonEmptyColumnInRow(row, column, excludeContents, false);
		}

		/// <summary>
		/// Mirrors the forward column search, scanning leftward. The largest candidate wins.
		/// </summary>
		internal virtual int PreviousNonEmptyColumnInRow(int row, int column, ExcludeContents excludeContents, bool b)
		{
			ExcludeContents e = SwapExcludeContents(excludeContents);
			int result = -1;
			try
			{
				int dataModelRow = GetDataRowFromModelRow(row);
				if (-1 != dataModelRow)
				{
					int dataModelColumn;
					DataRowView dataRow = GetDataRow(dataModelRow);
					int colCount = ColumnCount;
					if (null == dataRow)
					{
						IList listSource = GetListSource();
						if (listSource != null)
						{
							object obj = listSource[dataModelRow];
							if (obj != null)
							{
								PropertyDescriptorCollection propCollection = TypeDescriptor.GetProperties(obj);
								for (int i = column - 1; i >= 0; i--)
								{
									dataModelColumn = GetDataColumnFromModelColumn(i);
									if (0 <= dataModelColumn && dataModelColumn < propCollection.Count)
									{
										object objValue = propCollection[dataModelColumn].GetValue(obj);
										if (null != objValue && objValue != System.DBNull.Value)
										{
											result = i;
											break;
										}
									}
								}
							}
						}
					}
					else
					{
						for (int i = column - 1; i >= 0; i--)
						{
							dataModelColumn = GetDataColumnFromModelColumn(i);
							if (-1 != dataModelColumn)
							{
								object objValue = dataRow[dataModelColumn];
								if (null != objValue && objValue != System.DBNull.Value)
								{
									result = i;
									break;
								}
							}
						}
					}
				}

				// For the header row this returns straight away. It returns the last column
				// formula before column, which replaces any bound-data result found
				// above. Because the return is inside try, the finally still restores the exclude
				// flags.
				if (row == -1)
				{
					result = columnFormulas2.GetPreviousNonNull(column);
					return result;
				}


				#region check model
				// Only data rows reach this point, because the header row returned above.
				if ((0 <= row && row < rowCount2) && (-1 <= column && column < columnCount2))
				{
					int[] cols = new int[5];
					if (excludeFormulas)
					{
						cols[0] = cellValues.FindPreviousColumnFrom(row, column);
					}
					else
					{
						// Previous value columns are skipped while any column, row or cell formula
						// applies. The first one without a formula is kept.
						int c = cellValues.FindPreviousColumnFrom(row, column);
						while (c != -1)
						{
							if ((columnFormulas2[c] == null || columnFormulas2[c].ToString() == String.Empty) &&
								(rowFormulas3[row] == null || rowFormulas3[row].ToString() == String.Empty) &&
								(cellFormulas2[row, c] == null || cellFormulas2[row, c].ToString() == String.Empty))
							{
								break;
							}
							c = cellValues.FindPreviousColumnFrom(row, c);
						}
						cols[0] = c;
					}
					cols[1] = (excludeTags ? -1 : cellTags.FindPreviousColumnFrom(row, column));
					cols[2] = (excludeNotes ? -1 : cellNotes.FindPreviousColumnFrom(row, column));
					if (excludeFormulas)
					{
						cols[3] = -1;
					}
					else
					{
						int r = cellFormulas2.FindPreviousColumnFrom(row, column);
						cols[3] = r;
						// When b is false, the previous column formula joins the cell formula
						// candidate through Math.Max. Here -1 loses to any real column.
						if (!b && columnFormulas2 != null && columnFormulas2.UsedLength > 0)
						{
							cols[3] = Math.Max(columnFormulas2.GetPreviousNonNull(column), r);
						}
					}
					cols[4] = (this.excludeErrorText ? -1 : cellErrorTexts.FindPreviousColumnFrom(row, column));

					// The largest non-(-1) candidate wins, including against the bound-data
					// column.
					for (int i = 0; i < cols.Length; i++)
					{
						int c = cols[i];
						if (-1 != c)
						{
							if ((-1 == result) || (c > result))
							{
								result = c;
							}
						}
					}
				}

				#endregion
			}
			finally
			{
				SwapExcludeContents(e);
			}

			return result;
		}

		/// <summary>
		/// Saves the data source by default.
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{
			return Serialize(w, true);
		}

		/// <summary>
		/// Reads and writes the isSerializing field directly.
		/// </summary>
		internal virtual bool needSerializeRelations
		{
			get
			{
				return isSerializing;
			}
			set
			{
				isSerializing = value;
			}
		}
		/// <summary>
		/// Passes both arguments on to SerializeInternal.
		/// </summary>
		public bool Serialize(XmlTextWriter w, bool saveDataSource)
		{
			return SerializeInternal(w, saveDataSource);
		}
		#endregion
	}
}
