using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Threading;

using FarPoint.CalcEngine;
using FarPoint.Win;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SheetView
	{
		#region Methods

		/// <summary>
		/// Gets the specified custom function.
		/// </summary>
		/// <param name="name">The name of the requested function.</param>
		/// <returns>A <see cref="CalcEngine.FunctionInfo"/> that represents the requested function if it is found; otherwise, null.</returns>
		[Obsolete("This method has been deprecated.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public FunctionInfo GetCustomFunction(string name)
		{
			if (dataModel is ICustomFunctionSupport)
				return ((ICustomFunctionSupport)dataModel).GetCustomFunction(name);
			return null;
		}

		/// <summary>
		/// Gets an enumerator that can iterate through the custom function collection.
		/// </summary>
		/// <returns>An enumerator that has a collection of <see cref="CalcEngine.FunctionInfo"/> objects for accessing the custom function collection. </returns>
		public IEnumerator GetCustomFunctionEnumerator()
		{
			if (dataModel is ICustomFunctionSupport)
				return ((ICustomFunctionSupport)dataModel).GetCustomFunctionEnumerator();
			return null;
		}

		#region ColumnHeader

		/// <summary>
		/// Returns the column header cell label text.
		/// </summary>
		/// <param name="row">The index of the column header cell's row.</param>
		/// <param name="column">The index of the column header cell's column.</param>
		/// <returns>The column header cell label text, or an empty string ("") if the text has not been set.</returns>
		public string GetColumnLabel(int row, int column)
		{
			return GetColumnHeaderCell<string>(row, column);
		}

		/// <exclude/>
		internal T GetColumnHeaderCell<T>(int row, int column) where T : class
		{
			int columnDataModel = GetModelColumnFromViewColumn(column);
			// A view column with no model column gives null, not the "" the documentation
			// promises.
			if (columnDataModel < 0)
				return null;

			object value = ColumnHeaderDataModel.GetValue(row, columnDataModel);
			if (value != null)
			{
				// For string requests the stored value is converted with ToString. For any other
				// T, the value is returned only if it already is a T, otherwise null.
				return (typeof(T) == typeof(string) ? value.ToString() : value) as T;
			}

			// check autotext
			if (ColumnHeader.AutoTextIndex == row || ((ColumnHeader.AutoTextIndex < 0 || ColumnHeader.AutoTextIndex >= ColumnHeader.RowCount) && row == ColumnHeader.RowCount - 1))
			{
				// A bound column takes its caption from a GetDataColumnCaption(int) method when
				// the model's runtime type has one, found by reflection. Otherwise it uses the
				// data column name.
				if (DataAutoHeadings2 && DataModel is IDataSourceSupport && ((IDataSourceSupport)DataModel).DataSource != null && ((IDataSourceSupport)DataModel).IsColumnBound(columnDataModel))
				{
					MethodInfo method = DataModel.GetType().GetMethod("GetDataColumnCaption", new Type[] { typeof(int) });
					if (method != null)
						return method.Invoke(DataModel, new object[] { columnDataModel }) as T;
					return ((IDataSourceSupport)DataModel).GetDataColumnName(columnDataModel) as T;
				}
				else if (DataAutoHeadings2 && DataModel is IGroupSupport)
				{
					string columnName = ((IGroupSupport)DataModel).GetColumnName(columnDataModel);
					// An empty group column name falls through to the generated auto text.
					if (columnName != null && columnName != string.Empty)
						return columnName as T;
				}

				return GetColumnAutoText(column) as T;
			}

			// Non-auto-text rows with no stored value give "" for strings and null for other
			// types.
			return (typeof(T) == typeof(string) ? "" : null) as T;
		}

		/// <summary>
		/// Returns the column footer cell text.
		/// </summary>
		/// <param name="row">The index of the column footer cell's row.</param>
		/// <param name="column">The index of the column footer cell's column.</param>
		/// <returns>The column footer cell text, or an empty string ("") if the text has not been set.</returns>
		public string GetColumnFooterText(int row, int column)
		{
			int columnDataModel = GetModelColumnFromViewColumn(column);
			if (columnDataModel < 0)
				return null;

			if (ColumnFooterDataModel.GetValue(row, columnDataModel) != null)
				return ColumnFooterDataModel.GetValue(row, columnDataModel).ToString();

			return string.Empty;
		}

		/// <summary>
		/// Sets the column header cell label.
		/// </summary>
		/// <param name="row">The column header cell's row index.</param>
		/// <param name="column">The column header cell's column index.</param>
		/// <param name="value">The string expression that the column header cell should display as text.</param>
		public void SetColumnLabel(int row, int column, string value)
		{
			int columnDataModel = GetModelColumnFromViewColumn(column);
			// Setting an empty label stores null. This lets the getter fall back to auto text for
			// that header row.
			ColumnHeaderDataModel.SetValue(row, columnDataModel, value != "" ? value : null);
		}

		/// <summary>
		/// Gets the sort indicator for a column.
		/// </summary>
		/// <param name="column">The index of the column.</param>
		/// <returns>The sort indicator for the specified column.</returns>
		public SortIndicator GetColumnSortIndicator(int column)
		{
			int columnDataModel = GetModelColumnFromViewColumn(column);
			return ColumnAxisModel.GetSortIndicator(columnDataModel);
		}

		/// <summary>
		/// Sets the sort indicator for a column.
		/// </summary>
		/// <param name="column">The index of the column.</param>
		/// <param name="order">The <see cref="SortIndicator"/> enum value for the sort.</param>
		public void SetColumnSortIndicator(int column, SortIndicator order)
		{
			int columnDataModel = GetModelColumnFromViewColumn(column);
			ColumnAxisModel.SetSortIndicator(columnDataModel, order);
		}

		/// <exclude/>
		internal bool GetRowHeaderColumnResizable(int column)
		{
			return RowHeaderColumnAxisModel.GetResizable(column);
		}

		/// <exclude/>
		internal void SetRowHeaderColumnResizable(int column, bool value)
		{
			RowHeaderColumnAxisModel.SetResizable(column, value);
		}

		/// <summary>
		/// Gets whether the column can be resized by the user.
		/// </summary>
		/// <param name="column">The index of the column.</param>
		public bool GetColumnSizeable(int column)
		{
			int columnDataModel = GetModelColumnFromViewColumn(column);
			return ColumnAxisModel.GetResizable(columnDataModel);
		}

		/// <summary>
		/// Sets whether the column can be resized by the user.
		/// </summary>
		/// <param name="column">The index of the column.</param>
		public void SetColumnSizeable(int column, bool sizeable)
		{
			int columnDataModel = GetModelColumnFromViewColumn(column);
			ColumnAxisModel.SetResizable(columnDataModel, sizeable);
		}

		/// <summary>
		/// Gets whether the column is visible. 
		/// </summary>		
		/// <param name="column">The index of the column.</param>		
		/// <returns>True if the column is visible, otherwise False.</returns>
		public bool GetColumnVisible(int column)
		{
			return IsModelColumnVisible(GetModelColumnFromViewColumn(column));
		}

		/// <exclude/>
		internal bool IsModelColumnVisible(int column)
		{
			if (column == -1)
			{
				return this.columnAxisModel.GetVisible(-1);
			}
			// For a non-worksheet axis model, a column is hidden when its range group is collapsed
			// and a collapsed group covers it. Otherwise the axis model's visibility decides.
			if (!(this.columnAxisModel is WorksheetAxisModel))
			{
				bool flag;
				flag = HasCollapsedGroup(column, false);
				if ((this.RangeGroupModel.IsCollapsed(column, false)) && flag)
				{
					return false;
				}
				return this.columnAxisModel.GetVisible(column);
			}
			// The worksheet layout's visibility bit is inverted here. A set bit means the column
			// is hidden.
			return !((GrapeCity.Spreadsheet.LayoutManager)this.Worksheet.LayoutManager).GetColumnAxisVisibility().Get(column);
		}

		/// <summary>
		/// Sets whether the column is visible.
		/// </summary>		
		/// <param name="column">Index of the column.</param>		
		/// <param name="visible">True to make the column visible, otherwise False.</param>
		public void SetColumnVisible(int column, bool visible)
		{
			ColumnAxisModel.SetVisible(GetModelColumnFromViewColumn(column), visible);
		}

		/// <summary>
		/// Gets the merge policy for the column.
		/// </summary>
		/// <param name="column">The index of the column.</param>
		/// <returns>The merge policy.</returns>
		public MergePolicy GetColumnMerge(int column)
		{
			int columnDataModel = GetModelColumnFromViewColumn(column);
			return ColumnAxisModel.GetMergePolicy(columnDataModel);
		}

		/// <summary>
		/// Sets the merge policy for the column.
		/// </summary>
		/// <param name="column">The index of the column.</param>
		/// <param name="value">The merge policy.</param>
		public void SetColumnMerge(int column, MergePolicy value)
		{
			int columnDataModel = GetModelColumnFromViewColumn(column);
			ColumnAxisModel.SetMergePolicy(columnDataModel, value);
		}
		#endregion

		#region others event handler

		private void HandleChildPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// A child sheet with no PropertyChanged subscribers resets the layout of every root
			// sheet view instead of raising the event.
			if(this.propertyChangedHandler == null && this.parentSheet != null)
			{
				for(int i = 0; i < this.GetRootSheet().spreadViews.Count; i++)
				{
					if(this.GetRootSheet().spreadViews[i] is SpreadView)
					{
						((SpreadView)this.GetRootSheet().spreadViews[i]).ResetLayout();
					}
				}
				return;
			}

			this.FirePropertyChanged(e.PropertyName);
		}

		internal void RefreshSpreadViews()
		{
			RalraNo spread = this.RalraNo;
			if (spread == null || !spread.IsSheetDisplayed(this))
            {
				return;
			}
			SheetView root = this.GetRootSheet();
			ArrayList spreadViews = root.SpreadViews;
            if (spreadViews != null)
			{
				for (int i = 0; i < spreadViews.Count; i++)
				{
					SpreadView spreadView = spreadViews[i] as SpreadView;
					// A view is refreshed when it has no active sheet (a negative index) or when
					// it shows this sheet's root.
					if (spreadView.ActiveSheetIndex < 0 || spreadView.Sheets[spreadView.ActiveSheetIndex] == root)
					{
						RalraNo ralraNo = spreadView.Owner;
						if (spreadView != null && ralraNo != null && ralraNo.IsHandleCreated)
						{
							spreadView.ResetLayout();
						}
					}
				}
			}
		}
		#endregion

		#region AddRows, RemoveRows, AddColumns, RemoveColumns

		/// <summary>
		/// Adds a row.
		/// </summary>
		/// <param name="row">The beginning row.</param>
		/// <param name="count">The number of rows to add.</param>
		public virtual void AddRows(int row, int count)
		{
			if (this.dataModel is IRangeSupport)
				((IRangeSupport)this.dataModel).AddRows(row, count);
		}

		/// <summary>
		/// Removes a row.
		/// </summary>
		/// <param name="row">The beginning row.</param>
		/// <param name="count">The number of rows to remove.</param>
		public virtual void RemoveRows(int row, int count)
		{
			if (this.dataModel is IRangeSupport)
			{
				IRangeSupport dataModel = this.dataModel as IRangeSupport;
				string exceptionMsg = SpreadResources.ResourceStrings2.GetString("RalraNo.CannotDeleteAutoAddNewUnboundRow");
				// With no populated row index map (PopulatedEnd is 0), view and model rows are
				// taken to match, and the whole block is removed in one call. In that case the
				// range test below only checks whether the unbound new row falls inside [row, row
				// + count).
				if (this.RowIndexes.PopulatedEnd == 0)
                {
					// If the range covers the unbound add-new row while adding new rows is allowed
					// and no add is in progress, nothing is removed. Instead an error is raised on
					// every root view.
					if (!this.isAddingNewRow && row <= this.UnBoundNewRowIndex && row + count > this.UnBoundNewRowIndex && DataAllowAddNewInternal && CanAddNew)
					{
						ArrayList spreadViews = GetRootSheet().SpreadViews;
						if (spreadViews != null)
						{
							foreach (SpreadView view in spreadViews)
							{
								view.Owner.RaiseErrorWithDefaults(view, false, default(EditError), row, -1, exceptionMsg, new DataAddNewException(exceptionMsg), false);
							}
						}
					}
                    else
                        dataModel.RemoveRows(row, count);
				}
				else 
				{
					// With a populated index map, rows are removed one at a time at the same view
					// index. Each removal shifts the following rows up into that index, so count
					// removals take out count consecutive view rows. Example: row 3 and count 2
					// removes view rows 3 and 4.
					for (int i = 0; i < count; i++)
					{
						// The guard repeats on every pass, so once the add-new row shifts to this
						// index, the remaining passes raise errors instead of deleting it.
						if (!this.isAddingNewRow && (row == this.UnBoundNewRowIndex || row == this.AutoAddNewRowIndex) && DataAllowAddNewInternal && CanAddNew)
						{
							ArrayList spreadViews = GetRootSheet().SpreadViews;
							if (spreadViews != null)
							{
								foreach (SpreadView view in spreadViews)
								{
									view.Owner.RaiseErrorWithDefaults(view, false, default(EditError), row, -1, exceptionMsg, new DataAddNewException(exceptionMsg), false);
								}
							}
						}
						else
							dataModel.RemoveRows(GetModelRowFromViewRow(row), 1);
					}
				}
			}
		}

		/// <summary>
		/// Adds a column.
		/// </summary>
		/// <param name="column">The beginning column.</param>
		/// <param name="count">The number of columns to add.</param>
		public virtual void AddColumns(int column, int count)
		{
			if (this.dataModel is IRangeSupport)
				((IRangeSupport)this.dataModel).AddColumns(column, count);
		}

		/// <summary>
		/// Removes a column.
		/// </summary>
		/// <param name="column">The beginning column.</param>
		/// <param name="count">The number of columns to remove.</param>
		public virtual void RemoveColumns(int column, int count)
		{
			if (this.dataModel is IRangeSupport)
			{
				IRangeSupport dataModel = this.dataModel as IRangeSupport;
				if (this.ColumnIndexes.PopulatedEnd == 0)
				{
					dataModel.RemoveColumns(column, count);
				}
				else
				{
					// Columns use the same pattern of removing one at a time at a fixed view
					// index, but without an add-new guard.
					for (int i = 0; i < count; i++)
					{
						dataModel.RemoveColumns(GetModelColumnFromViewColumn(column), 1);
					}
				}
			}
		}

		#endregion

		#region Span

		/// <summary>
		/// Returns the CellRange object that defines a span.
		/// </summary>
		/// <param name="row">The cell's row index.</param>
		/// <param name="column">The cell's column index.</param>
		/// <returns>A CellRange that specifies the span.</returns>
		public virtual CellRange GetSpanCell(int row, int column)
		{
            // An empty span model returns null without mapping view indexes to model indexes.
            if (spanModel.IsEmpty())
                return null;
            CellRange cell = SpanModel.Find(GetModelRowFromViewRow(row), GetModelColumnFromViewColumn(column));

			if (cell != null)
				cell = new CellRange(GetViewRowFromModelRow(cell.Row), GetViewColumnFromModelColumn(cell.Column), cell.RowCount, cell.ColumnCount);

			return cell;
		}

		/// <summary>
		/// Makes a cell and the cells to the right and below span over multiple rows and columns.
		/// </summary>
		/// <param name="row">The row of the cell to begin spanning.</param>
		/// <param name="column">The column of the cell to begin spanning.</param>
		/// <param name="rowCount">The number of rows to span.</param>
		/// <param name="columnCount">The number of columns to span.</param>
		/// <remarks>
		/// To remove span cells, use RemoveSpanCell or ClearSpanCells.
		/// </remarks>
		public void AddSpanCell(int row, int column, int rowCount, int columnCount)
		{
			SpanModel.Add(row, column, rowCount, columnCount);
		}

		/// <summary>
		/// Returns the span information for a column header cell.
		/// </summary>
		/// <param name="row">The row of the column header cell.</param>
		/// <param name="column">The column of the column header cell.</param>
		/// <returns>A <see cref="CellRange"/> that specifies the span.</returns>
		public virtual CellRange GetColumnHeaderSpanCell(int row, int column)
		{
			// Header spans map only the column, because header rows have no view to model row
			// mapping. Row header spans map only the row.
			CellRange cell = ColumnHeaderSpanModel.Find(row, GetModelColumnFromViewColumn(column));
			if (cell != null)
				cell = new CellRange(cell.Row, GetViewColumnFromModelColumn(cell.Column), cell.RowCount, cell.ColumnCount);
			return cell;
		}

		/// <summary>
		/// Makes a column header cell and the column header cells to the right and below span over multiple rows and columns.
		/// </summary>
		/// <param name="row">The row of the column header cell to begin spanning.</param>
		/// <param name="column">The column of the column header cell to begin spanning.</param>
		/// <param name="rowCount">The number of rows to span.</param>
		/// <param name="columnCount">The number of columns to span.</param>
		/// <remarks>
		/// To remove span cells, use RemoveColumnHeaderSpanCell or ClearColumnHeaderSpanCells.
		/// </remarks>
		public void AddColumnHeaderSpanCell(int row, int column, int rowCount, int columnCount)
		{
			ColumnHeaderSpanModel.Add(row, column, rowCount, columnCount);
		}

		/// <summary>
		/// Makes a column footer cell and the column footer cells to the right and below span over multiple rows and columns.
		/// </summary>
		/// <param name="row">The row of the cell to begin spanning.</param>
		/// <param name="column">The column of the cell to begin spanning.</param>
		/// <param name="rowCount">The number of rows to span.</param>
		/// <param name="columnCount">The number of columns to span.</param>
		/// <remarks>
		/// To remove span cells, use <see cref="RemoveColumnFooterSpanCell" /> or <see cref="ClearColumnFooterSpanCells" />.
		/// </remarks>
		public void AddColumnFooterSpanCell(int row, int column, int rowCount, int columnCount)
		{
			ColumnFooterSpanModel.Add(row, column, rowCount, columnCount);
		}

		/// <summary>
		/// Returns the span information for a row header cell.
		/// </summary>
		/// <param name="row">The row of the row header cell.</param>
		/// <param name="column">The column of the row header cell.</param>
		/// <returns>A <see cref="CellRange"/> that specifies the span.</returns>
		public virtual CellRange GetRowHeaderSpanCell(int row, int column)
		{
			CellRange cell = RowHeaderSpanModel.Find(GetModelRowFromViewRow(row), column);
			if (cell != null)
				cell = new CellRange(GetViewRowFromModelRow(cell.Row), cell.Column, cell.RowCount, cell.ColumnCount);
			return cell;
		}

		/// <summary>
		/// Makes a row header cell and the row header cells to the right and below span over multiple rows and columns.
		/// </summary>
		/// <param name="row">The row of the row header cell to begin spanning.</param>
		/// <param name="column">The column of the row header cell to begin spanning.</param>
		/// <param name="rowCount">The number of rows to span.</param>
		/// <param name="columnCount">The number of columns to span.</param>
		/// <remarks>
		/// To remove span cells, use <see cref="RemoveRowHeaderSpanCell" /> or <see cref="ClearRowHeaderSpanCells" />.
		/// </remarks>
		public void AddRowHeaderSpanCell(int row, int column, int rowCount, int columnCount)
		{
			RowHeaderSpanModel.Add(row, column, rowCount, columnCount);
		}

		/// <exclude/>
		internal CellRange FindSpanAt(int row, int column)
		{
			return this.SheetCornerSpanModel2.Find(row, column);
		}

		/// <summary>
		/// Clears all of the span cells.
		/// </summary>
		public void ClearSpanCells()
		{
			this.SpanModel.Clear();
		}

		/// <summary>
		/// Clears all of the column header span cells.
		/// </summary>
		public void ClearColumnHeaderSpanCells()
		{
			this.ColumnHeaderSpanModel.Clear();
		}

		/// <summary>
		/// Clears all of the column footer span cells.
		/// </summary>
		public void ClearColumnFooterSpanCells()
		{
			this.ColumnFooterSpanModel.Clear();
		}

		/// <summary>
		/// Clears all of the row header span cells.
		/// </summary>
		public void ClearRowHeaderSpanCells()
		{
			this.RowHeaderSpanModel.Clear();
		}

		/// <summary>
		/// Removes a specified span cell.
		/// </summary>
		/// <param name="row">The cell's row index.</param>
		/// <param name="column">The cell's column index.</param>
		public void RemoveSpanCell(int row, int column)
		{
			this.SpanModel.Remove(row, column);
		}

		/// <summary>
		/// Removes a specified column header span cell.
		/// </summary>
		/// <param name="row">The row of the cell to remove.</param>
		/// <param name="column">The column of the cell to remove.</param>
		public void RemoveColumnHeaderSpanCell(int row, int column)
		{
			this.ColumnHeaderSpanModel.Remove(row, column);
		}

		/// <summary>
		/// Removes a specified column footer span cell.
		/// </summary>
		/// <param name="row">The row of the cell to remove.</param>
		/// <param name="column">The column of the cell to remove.</param>
		public void RemoveColumnFooterSpanCell(int row, int column)
		{
			this.ColumnFooterSpanModel.Remove(row, column);
		}

		/// <summary>
		/// Removes a specified row header span cell.
		/// </summary>
		/// <param name="row">The row of the cell to remove.</param>
		/// <param name="column">The column of the cell to remove.</param>
		public void RemoveRowHeaderSpanCell(int row, int column)
		{
			this.RowHeaderSpanModel.Remove(row, column);
		}
		#endregion

		#region Note

		/// <summary>
		/// Occurs when a cell note is created.
		/// </summary>
		/// <param name="sender">Indicates the source of the event.</param>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected void OnNoteCreated(object sender, EventArgs e)
		{
			// Note creation raised while a note is being added by code is ignored. Only other
			// creations reach NoteCreated.
			if (this.isAddingNote != false || !(sender is CellNote))
			{
				return;
			}
			this.RaiseNoteCreated((CellNote)sender);
		}


		/// <summary>
		/// Occurs when a note is created by the user.
		/// </summary>
		[FpDescription("SheetView.NoteCreated")]
		public event NoteEventHandler NoteCreated
		{
			add
			{
				// A lock-free add: the new combined delegate is stored only if the field still
				// holds the snapshot. Otherwise it retries, so concurrent subscriptions are never
				// lost. The other event accessors below follow the same pattern.
				NoteEventHandler handler2;
				NoteEventHandler handler = this.noteCreatedHandler;
				do
				{
					handler2 = handler;
					NoteEventHandler handler3 = (NoteEventHandler)Delegate.Combine(handler2, value);
					handler = Interlocked.CompareExchange<NoteEventHandler>(ref this.noteCreatedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
			remove
			{
				NoteEventHandler handler2;
				NoteEventHandler handler = this.noteCreatedHandler;
				do
				{
					handler2 = handler;
					NoteEventHandler handler3 = (NoteEventHandler)Delegate.Remove(handler2, value);
					handler = Interlocked.CompareExchange<NoteEventHandler>(ref this.noteCreatedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
		}

		/// <exclude/>
		internal void RaiseNoteCreated(CellNote cellNote)
		{
			if(this.noteCreatedHandler != null)
			{
				// Handlers may change the style info they are given. It is written back to the
				// note's cell after they return.
				StickyNoteStyleInfo info = this.GetStickyNoteStyleInfo(cellNote.Row,cellNote.Column);
				this.noteCreatedHandler(this,new NoteEventArgs(info));
				this.SetStickyNoteStyleInfo(cellNote.Row,cellNote.Column,info);
			}
		}


		/// <summary>
		/// Occurs when a cell note is moved.
		/// </summary>
		/// <param name="sender">Indicates the source of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected void OnNoteMoved(object sender, EventArgs e)
		{
			if (!(sender is CellNote))
			{
				return;
			}
			this.RaiseNoteMoved((CellNote)sender);
		}


		/// <summary>
		/// Occurs when a cell note is moved.
		/// </summary>
		[FpDescription("SheetView.NoteMoved")]
		public event NoteEventHandler NoteMoved
		{
			add
			{
				NoteEventHandler handler2;
				NoteEventHandler handler = this.noteMovedHandler;
				do
				{
					handler2 = handler;
					NoteEventHandler handler3 = (NoteEventHandler)Delegate.Combine(handler2, value);
					handler = Interlocked.CompareExchange<NoteEventHandler>(ref this.noteMovedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
			remove
			{
				NoteEventHandler handler2;
				NoteEventHandler handler = this.noteMovedHandler;
				do
				{
					handler2 = handler;
					NoteEventHandler handler3 = (NoteEventHandler)Delegate.Remove(handler2, value);
					handler = Interlocked.CompareExchange<NoteEventHandler>(ref this.noteMovedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
		}

		/// <exclude/>
		internal void RaiseNoteMoved(CellNote cellNote)
		{
			if(this.noteMovedHandler != null)
			{
				StickyNoteStyleInfo info = this.GetStickyNoteStyleInfo(cellNote.Row,cellNote.Column);
				this.noteMovedHandler(this,new NoteEventArgs(info));
				this.SetStickyNoteStyleInfo(cellNote.Row,cellNote.Column,info);
			}
		}


		/// <summary>
		/// Occurs when a cell note is resized.
		/// </summary>
		/// <param name="sender">Indicates the source of the event.</param>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected void OnNoteSized(object sender, EventArgs e)
		{
			if (!(sender is CellNote))
			{
				return;
			}
			this.RaiseNoteSized((CellNote)sender);
		}

		/// <summary>
		/// Occurs when a cell note is resized.
		/// </summary>
		[FpDescription("SheetView.NoteSized")]
		public event NoteEventHandler NoteSized
		{
			add
			{
				NoteEventHandler handler2;
				NoteEventHandler handler = this.noteSizedHandler;
				do
				{
					handler2 = handler;
					NoteEventHandler handler3 = (NoteEventHandler)Delegate.Combine(handler2, value);
					handler = Interlocked.CompareExchange<NoteEventHandler>(ref this.noteSizedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
			remove
			{
				NoteEventHandler handler2;
				NoteEventHandler handler = this.noteSizedHandler;
				do
				{
					handler2 = handler;
					NoteEventHandler handler3 = (NoteEventHandler)Delegate.Remove(handler2, value);
					handler = Interlocked.CompareExchange<NoteEventHandler>(ref this.noteSizedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
		}

		/// <exclude/>
		internal void RaiseNoteSized(CellNote cellNote)
		{
			if(this.noteSizedHandler != null)
			{
				StickyNoteStyleInfo info = this.GetStickyNoteStyleInfo(cellNote.Row,cellNote.Column);
				this.noteSizedHandler(this,new NoteEventArgs(info));
				this.SetStickyNoteStyleInfo(cellNote.Row,cellNote.Column,info);
			}
		}

		#endregion

		#region Sticky Note
		
		private bool IsStickyNote(object sender)
		{
			if (!(sender is CellNote))
				return false;

			CellNote cellNote = sender as CellNote;
			// A note with no sheet counts as not sticky. The note's row and column are treated as
			// model indexes and converted to view indexes before the style lookup.
			if(cellNote == null || cellNote.Sheet == null) return false;
			NoteStyle style = cellNote.Sheet.GetNoteStyle(cellNote.Sheet.GetViewRowFromModelRow(cellNote.Row),cellNote.Sheet.GetViewColumnFromModelColumn(cellNote.Column));
			if(style == NoteStyle.StickyNote)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Method invoked when sticky note is created.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		protected void OnStickyNoteCreated(object sender, EventArgs e)
		{
			if (this.isAddingNote != false || !(this.IsStickyNote(sender)))
			{
				return;
			}
			this.RaiseStickyNoteCreated((CellNote)sender);
		}


		/// <summary>
		/// Occurs when a sticky note is created.
		/// </summary>
		[FpDescription("SheetView.StickyNoteCreated")]
		public event StickyNoteEventHandler StickyNoteCreated
		{
			add
			{
				StickyNoteEventHandler handler2;
				StickyNoteEventHandler handler = this.stickyNoteCreatedHandler;
				do
				{
					handler2 = handler;
					StickyNoteEventHandler handler3 = (StickyNoteEventHandler)Delegate.Combine(handler2, value);
					handler = Interlocked.CompareExchange<StickyNoteEventHandler>(ref this.stickyNoteCreatedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
			remove
			{
				StickyNoteEventHandler handler2;
				StickyNoteEventHandler handler = this.stickyNoteCreatedHandler;
				do
				{
					handler2 = handler;
					StickyNoteEventHandler handler3 = (StickyNoteEventHandler)Delegate.Remove(handler2, value);
					handler = Interlocked.CompareExchange<StickyNoteEventHandler>(ref this.stickyNoteCreatedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
		}

		/// <exclude/>
		internal void RaiseStickyNoteCreated(CellNote cellNote)
		{
			if(this.stickyNoteCreatedHandler != null)
			{
				StickyNoteStyleInfo info = this.GetStickyNoteStyleInfo(cellNote.Row,cellNote.Column);
				this.stickyNoteCreatedHandler(this,new StickyNoteEventArgs(info));
				this.SetStickyNoteStyleInfo(cellNote.Row,cellNote.Column,info);
			}
		}


		/// <summary>
		/// Method invoked when sticky note is moved.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		protected void OnStickyNoteMoved(object sender, EventArgs e)
		{
			if (!(this.IsStickyNote(sender)))
			{
				return;
			}
			this.RaiseStickyNoteMoved((CellNote)sender);
		}


		/// <summary>
		/// Occurs when a sticky note is moved.
		/// </summary>
		[FpDescription("SheetView.StickyNoteMoved")]
		public event StickyNoteEventHandler StickyNoteMoved
		{
			add
			{
				StickyNoteEventHandler handler2;
				StickyNoteEventHandler handler = this.stickyNoteMovedHandler;
				do
				{
					handler2 = handler;
					StickyNoteEventHandler handler3 = (StickyNoteEventHandler)Delegate.Combine(handler2, value);
					handler = Interlocked.CompareExchange<StickyNoteEventHandler>(ref this.stickyNoteMovedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
			remove
			{
				StickyNoteEventHandler handler2;
				StickyNoteEventHandler handler = this.stickyNoteMovedHandler;
				do
				{
					handler2 = handler;
					StickyNoteEventHandler handler3 = (StickyNoteEventHandler)Delegate.Remove(handler2, value);
					handler = Interlocked.CompareExchange<StickyNoteEventHandler>(ref this.stickyNoteMovedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
		}

		/// <exclude/>
		internal void RaiseStickyNoteMoved(CellNote cellNote)
		{
			if(this.stickyNoteMovedHandler != null)
			{
				StickyNoteStyleInfo info = this.GetStickyNoteStyleInfo(cellNote.Row,cellNote.Column);
				this.stickyNoteMovedHandler(this,new StickyNoteEventArgs(info));
				this.SetStickyNoteStyleInfo(cellNote.Row,cellNote.Column,info);
			}
		}


		/// <summary>
		/// Method invoked when sticky note is resized.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		protected void OnStickyNoteSized(object sender, EventArgs e)
		{
			if (!(this.IsStickyNote(sender)))
			{
				return;
			}
			this.RaiseStickyNoteSized((CellNote)sender);
		}


		/// <summary>
		/// Occurs when a sticky note is resized.
		/// </summary>
		[FpDescription("SheetView.StickyNoteSized")]
		public event StickyNoteEventHandler StickyNoteSized
		{
			add
			{
				StickyNoteEventHandler handler2;
				StickyNoteEventHandler handler = this.stickyNoteSizedHandler;
				do
				{
					handler2 = handler;
					StickyNoteEventHandler handler3 = (StickyNoteEventHandler)Delegate.Combine(handler2, value);
					handler = Interlocked.CompareExchange<StickyNoteEventHandler>(ref this.stickyNoteSizedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
			remove
			{
				StickyNoteEventHandler handler2;
				StickyNoteEventHandler handler = this.stickyNoteSizedHandler;
				do
				{
					handler2 = handler;
					StickyNoteEventHandler handler3 = (StickyNoteEventHandler)Delegate.Remove(handler2, value);
					handler = Interlocked.CompareExchange<StickyNoteEventHandler>(ref this.stickyNoteSizedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
		}

		/// <exclude/>
		internal void RaiseStickyNoteSized(CellNote cellNote)
		{
			if(this.stickyNoteSizedHandler != null)
			{
				StickyNoteStyleInfo info = this.GetStickyNoteStyleInfo(cellNote.Row,cellNote.Column);
				this.stickyNoteSizedHandler(this,new StickyNoteEventArgs(info));
				this.SetStickyNoteStyleInfo(cellNote.Row,cellNote.Column,info);
			}
		}

		#endregion

		#region PropertyChanged

		/// <summary>
		/// Occurs when a property value is changed.
		/// </summary>
		[FpDescription("SheetView.PropertyChanged")]
		public event SheetViewPropertyChangeEventHandler PropertyChanged
		{
			add
			{
				SheetViewPropertyChangeEventHandler handler2;
				SheetViewPropertyChangeEventHandler handler = this.propertyChangedHandler;
				do
				{
					handler2 = handler;
					SheetViewPropertyChangeEventHandler handler3 = (SheetViewPropertyChangeEventHandler)Delegate.Combine(handler2, value);
					handler = Interlocked.CompareExchange<SheetViewPropertyChangeEventHandler>(ref this.propertyChangedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
			remove
			{
				SheetViewPropertyChangeEventHandler handler2;
				SheetViewPropertyChangeEventHandler handler = this.propertyChangedHandler;
				do
				{
					handler2 = handler;
					SheetViewPropertyChangeEventHandler handler3 = (SheetViewPropertyChangeEventHandler)Delegate.Remove(handler2, value);
					handler = Interlocked.CompareExchange<SheetViewPropertyChangeEventHandler>(ref this.propertyChangedHandler, handler3, handler2);
				}
				while (handler != handler2);
			}
		}

		internal event Spread.Model.PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				Spread.Model.PropertyChangingEventHandler handler2;
				Spread.Model.PropertyChangingEventHandler handler = this.propertyChangingHandler2;
				do
				{
					handler2 = handler;
					Spread.Model.PropertyChangingEventHandler handler3 = (Spread.Model.PropertyChangingEventHandler)Delegate.Combine(handler2, value);
					handler = Interlocked.CompareExchange<Spread.Model.PropertyChangingEventHandler>(ref this.propertyChangingHandler2, handler3, handler2);
				}
				while (handler != handler2);
			}
			remove
			{
				Spread.Model.PropertyChangingEventHandler handler2;
				Spread.Model.PropertyChangingEventHandler handler = this.propertyChangingHandler2;
				do
				{
					handler2 = handler;
					Spread.Model.PropertyChangingEventHandler handler3 = (Spread.Model.PropertyChangingEventHandler)Delegate.Remove(handler2, value);
					handler = Interlocked.CompareExchange<Spread.Model.PropertyChangingEventHandler>(ref this.propertyChangingHandler2, handler3, handler2);
				}
				while (handler != handler2);
			}
		}

		private void RaisePropertyChanging(string propertyName, object value)
		{
			if (this.propertyChangingHandler2 != null)
			{
				this.propertyChangingHandler2(this, new Spread.Model.PropertyChangingEventArgs(propertyName, value));
			}
		}

		/// <summary>
		/// Raise the PropertyChanged event.
		/// It will invoke the PropertyChanged event.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected internal void FirePropertyChanged(string propertyName)
		{
			// Suspended property events and loading both suppress everything below, including
			// shape and layout updates, not just the event itself.
			if (this.PropertyEventsSuspended)
				return;
			if (this.propertyChangedHandler != null && !isLoading)
			{
				if (propertyName != null && propertyName.Length > 0)
				{
					this.propertyChangedHandler(this, new SheetViewPropertyChangeEventArgs(propertyName));
					// The two frozen trailing counts return right after repositioning shapes:
					// columns pass false and rows pass true to UpdateShapePositions. Neither runs
					// the grid line or active cell handling below.
					if (propertyName == "FrozenTrailingColumnCount")
					{
						this.DrawingContainer.UpdateShapePositions(false);
						return;
					}
					if (propertyName == "FrozenTrailingRowCount")
					{
						this.DrawingContainer.UpdateShapePositions(true);
						return;
					}

                    if (propertyName == "HorizontalGridLine" || propertyName == "VerticalGridLine")
                    {
                        if (!SkipGridLineUpdate)
                        {
                            RalraNo spread = this.RalraNo;
                            if (spread != null)
                            {
                                // Only the first character is tested, because the enclosing check
                                // already limits the name to HorizontalGridLine or
                                // VerticalGridLine. Row heights are recomputed only for horizontal
                                // lines, only when the AutoRowHeight legacy flag is clear, and
                                // only when the default row size is not custom.
                                if (propertyName[0] == 'H' && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0 && !this.worksheet.Layout.RowAxis.HasCustomSize(-1))
                                {
                                    this.UpdateAutoRowHeight();
                                    spread.ActiveView.ResetAllLayouts(false);
                                }
                                else
                                {
                                    spread.ActiveView.ResetAllLayouts(false);
                                }
                            }
                        }
                    }
					else if (propertyName == "ActiveCell")
					{
						RalraNo spread = this.RalraNo;
						if (spread != null && this == spread.ActiveSheet)
						{
							this.RalraNo.ActiveView2.UpdateFormulaTextBox(false);
						}
					}
				}
				else
				{
					// With no usable property name, only the handlers whose targets are views,
					// child control containers, range segment data, shape containers or note
					// containers are called. Other subscribers get nothing. One event args object
					// is made lazily and shared, so none is allocated when no handler qualifies.
					Delegate[] delegateArray = this.propertyChangedHandler.GetInvocationList();
					SheetViewPropertyChangeEventArgs e = null;
					foreach (SheetViewPropertyChangeEventHandler handler in delegateArray)
					{

						object target = handler.Target;
						if (target is SpreadView || target is SpreadChildControlContainer || target is CellRangeSegmentData || target is SpreadShapesContainer || target is SpreadNotesContainer)
						{
							if (e == null)
							{
								e = new SheetViewPropertyChangeEventArgs(propertyName);
							}
							handler(this, e);
						}
					}
				}
			}
		}
		#endregion

		#endregion 
	}
}
