/*
 * Keeps a sheet's per-axis models in step when rows or columns are inserted, and reacts to row and
 * column axis model notifications by resetting cached sizes, updating drawing shapes and
 * re-applying charts. InsertColumnsCore and InsertRowsCore each shift the stored index maps, pass
 * the insertion to every model that supports range edits, bring the worksheet's counts into line,
 * and then move notes, controls, range groups and shapes. Both raise their added event only after
 * the finally block has restored isUpdatingAxes. The header and footer helpers apply the same kind
 * of insertion to their own axis, style and span models, and SyncHeaderDimensions resizes the
 * sheet corner model to the header counts. The event accessors and On methods forward internal
 * notifications to subscribers, and the TableChanged and CustomNameChanged raisers stay silent
 * while isLoading is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime;
using Microsoft.Win32;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using System.Security.Permissions;

namespace FarPoint.Win.Spread
{
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
	{
		/// <summary>
		/// Gives the sheet an active cell when either coordinate is negative, taking the first
		/// visible row or column of the first spread view, or 0 when there is no view. Only a
		/// negative coordinate whose matching availability flag is true is replaced. For example,
		/// with activeRow -1 and activeColumn 3, row becomes the first visible row and column stays
		/// 3. When both flags are false, nothing changes and SetActiveCell is not called.
		/// </summary>
		internal void EnsureActiveCell()
		{
			// Only the first spread view is consulted; when spreadViews is null or empty, both
			// fallbacks use index 0.
			SpreadView view = (spreadViews == null || spreadViews.Count == 0) ? null : (SpreadView)spreadViews[0];
			int row = activeRow;
			int column = activeColumn;
			bool changed = false;
			if (row < 0 && IsRowVisibleAvailable)
			{
				row = view == null ? 0 : view.FindVisibleRow(0, false);
				changed = true;
			}
			if (column < 0 && IsColumnVisibleAvailable)
			{
				column = view == null ? 0 : view.GetVisibleColumn(0, false, false);
				changed = true;
			}
			// SetActiveCell runs only if at least one coordinate was replaced; the other
			// coordinate keeps its current value, which may still be negative.
			if (changed)
			{
				worksheet.View.SetActiveCell(row, column, false, false);
			}
		}

		#region Events
		/// <include file='CodeReview/SheetView.xml' path='SheetView/Event[@name="TableChanged"]/*' />
		internal event TableChangedEventHandler TableChanged
		{
			add
			{
				tableChangedHandler += value;
			}
			remove
			{
				tableChangedHandler -= value;
			}
		}

		/// <summary>
		/// Handlers are skipped while isLoading is set, so subscribers see no table changes made
		/// during a load.
		/// </summary>
		internal void OnTableChanged(TableChangedEventArgs e)
		{
			if (tableChangedHandler != null && !isLoading)
			{
				tableChangedHandler(this, e);
			}
		}

		internal event CustomNameEventHandle CustomNameChanged
		{
			add { customNameHandler += value; }
			remove { customNameHandler -= value; }
		}

		/// <summary>
		/// Like OnTableChanged, this raiser is suppressed while isLoading is set.
		/// </summary>
		internal void OnCustomNameChanged(CustomNameChangedEventArgs e)
		{
			if (customNameHandler != null && !isLoading)
			{
				customNameHandler(this, e);
			}
		}

		private void HandleCustomNameChanged(object sender, CustomNameChangedEventArgs e)
		{
			OnCustomNameChanged(e);
		}

		public event ReferenceStyleEventHandle ReferenceStyleChanged
		{
			add
			{
				referenceStyleHandler += value;
			}
			remove
			{
				referenceStyleHandler -= value;
			}
		}

		/// <summary>
		/// Unlike the table and custom name raisers, this one does not check isLoading.
		/// </summary>
		private void OnReferenceStyleChanged(EventArgs e)
		{
			if (referenceStyleHandler != null)
			{
				referenceStyleHandler(this, e);
			}
		}

		private void HandleReferenceStyleChanged(object sender, EventArgs e)
		{
			OnReferenceStyleChanged(e);
		}

		/// <summary>
		/// Raises the SheetName property change first, then copies the new name into the group
		/// footer model when that model implements INameSupport.
		/// </summary>
		private void HandleSheetNameChanged(object sender, EventArgs e)
		{
			FirePropertyChanged("SheetName");
			if (groupFooters != null)
			{
				INameSupport name = groupFooters.Model as INameSupport;
				if (name != null)
				{
					name.Name = SheetName;
				}
			}
		}

		private void HandleNameChanging(object sender, Model.PropertyChangingEventArgs e)
		{
			OnNameChanging(e);
		}

		/// <include file='CodeReview/SheetView.xml' path='SheetView/Event[@name="NameChanging"]/*' />
		internal event Model.PropertyChangingEventHandler NameChanging
		{
			add
			{
				propertyChangingHandler += value;
			}
			remove
			{
				propertyChangingHandler -= value;
			}
		}

		private void OnNameChanging(Model.PropertyChangingEventArgs e)
		{
			if (propertyChangingHandler != null)
			{
				propertyChangingHandler(this, e);
			}
		}
		
		#endregion
		
		/// <summary>
		/// Runs on the changing notification, before the row axis model drops its items, so shapes
		/// can be re-anchored while the old rows still exist. An index of -1 clears every shape
		/// range; any other index has EnsureShapeAnchors called for it in row mode.
		/// </summary>
		private void HandleRowAxisModelChanging(object sender, SheetAxisModelChangingEventArgs e)
		{
			SheetAxisModelEventType type = e.Type;
			if (type == SheetAxisModelEventType.ItemsRemoved)
			{
				if (e.Index == -1)
				{
					DrawingContainer.ClearShapeRanges();
					return;
				}
				this.DrawingContainer.EnsureShapeAnchors(e.Index, true);
			}
		}

		/// <summary>
		/// Occurs when an item axis model is changed.
		/// </summary>
		public void OnSheetRowAxisModelChanged(object sender, SheetAxisModelEventArgs e)
		{
			// While suppressRowAxisEvents is set, every row axis notification is ignored; the
			// column handler has no such guard.
			if (this.suppressRowAxisEvents)
			{
				return;
			}
			// The model index is mapped to a view row once, because every later cache and shape
			// call works in view coordinates.
			int viewRow = GetViewRowFromModelRow(e.Index);
			switch (e.Type)
			{
				// A layout change clears the pane states of both the parent sheet's drawing
				// container and this one. It then handles visibility and size changes separately,
				// so one event can reset caches twice.
				case SheetAxisModelEventType.LayoutItemsUpdated:
					{
						RaiseSingleRowChanged(viewRow);
						if (this.parentSheet != null && this.parentSheet.DrawingContainer != null)
							this.parentSheet.DrawingContainer.ClearPaneStates();
						DrawingContainer.ClearPaneStates();
						if (e is AxisChangeArgs)
						{
							AxisChangeArgs args = e as AxisChangeArgs;
							if (args.NewVisible != args.OldVisible)
							{
								// An index of -1 means the change applies to the whole axis, so
								// all row caches are invalidated and every shape is refreshed.
								// Otherwise only the single view row's cached size is reset.
								if (args.Index == -1)
								{
									CachedLinearRangeAxisManager.InvalidateCachesFor(true, false);
									if (!this.IsInitializing)
									{
										DrawingContainer.RefreshAllShapes(true);
									}
								}
								else
								{
									CachedLinearRangeAxisManager.ResetRowSizes(viewRow, 1);
									// Shape updates for a visibility change are skipped during
									// initialization and when the row axis model is a
									// WorksheetAxisModel.
									if (!this.IsInitializing && !(this.rowAxisModel is WorksheetAxisModel))
									{
										DrawingContainer.UpdateShapesForAxisChange(args, true); 
									}
								}
							}
							if (args.NewSize != args.OldSize)
							{
								if (args.Index == -1)
								{
									CachedLinearRangeAxisManager.InvalidateCachesFor(true, false);
									if (!this.IsInitializing)
									{
										DrawingContainer.RefreshAllShapes(true);
									}
								}
								else
								{
									CachedLinearRangeAxisManager.ResetRowSizes(viewRow, 1);
									if (!this.IsInitializing)
									{
										// Both the old and the new size of the row are passed, so
										// shape positions can follow the resize.
										DrawingContainer.ShiftShapesForRowChange(viewRow, args.OldSize, args.NewSize);
									}
								}
							}
						}
						else if (e.Index == -1)
						{
							CachedLinearRangeAxisManager.InvalidateCachesFor(true, false);
						}
						else
						{
							// Plain event args carry no old or new values, so each of the Count
							// rows has its cached size reset one at a time. Every model row is
							// mapped separately because view order may differ from model order;
							// for example, Index 5 and Count 3 reset the view rows for model rows
							// 5, 6 and 7.
							for (int j = 0; j < e.Count; j++)
							{
								CachedLinearRangeAxisManager.ResetRowSizes(GetViewRowFromModelRow(e.Index + j), 1);
							}
						}
						// Charts receive only the row range; the column arguments of -1 leave
						// columns unspecified.
						UpdateChartOnLayoutChanged(viewRow, e.Count, -1, -1);
						break;
					}
				case SheetAxisModelEventType.AppearanceItemsUpdated:
					{
						// Appearance changes carry only the row range into the sheet's event args;
						// the column fields are set to -1.
						OnAppearanceItemsUpdated(new SheetViewEventArgs(e.Index, -1, e.Count, -1));
						break;
					}
				default:
					// A ModelUpdated event invalidates all row caches; every other event type is
					// ignored here.
					if (e.Type == SheetAxisModelEventType.ModelUpdated)
					{
						CachedLinearRangeAxisManager.InvalidateCachesFor(true, false);
					}
					break;
			}
		}

		private void HandleColumnAxisModelChanging(object sender, SheetAxisModelChangingEventArgs e)
		{
			SheetAxisModelEventType type = e.Type;
			if (type == SheetAxisModelEventType.ItemsRemoved)
			{
				if (e.Index == -1)
				{
					DrawingContainer.ClearShapeRanges();
					return;
				}
				this.DrawingContainer.EnsureShapeAnchors(e.Index, false);
			}
		}

		/// <summary>
		/// Occurs when an item axis model is changed.
		/// </summary>
		public void OnSheetColumnAxisModelChanged(object sender, SheetAxisModelEventArgs e)
		{
			// Column counterpart of the row handler, with one difference: there is no default
			// branch, so a ModelUpdated event does nothing here.
			int viewColumn = GetViewColumnFromModelColumn(e.Index);
			switch (e.Type)
			{
				case SheetAxisModelEventType.LayoutItemsUpdated:
					{
						RaiseSingleColumnChanged(viewColumn);
						if (this.parentSheet != null && this.parentSheet.DrawingContainer != null)
							this.parentSheet.DrawingContainer.ClearPaneStates();
						DrawingContainer.ClearPaneStates();
						if (e is AxisChangeArgs)
						{
							AxisChangeArgs args = e as AxisChangeArgs;
							if (args.OldVisible != args.NewVisible)
							{
								if (args.Index == -1)
								{
									// An index of -1 invalidates all column caches and refreshes
									// every shape in column mode.
									CachedLinearRangeAxisManager.InvalidateCachesFor(false, true);
									if (!this.IsInitializing)
									{
										DrawingContainer.RefreshAllShapes(false);
									}
								}
								else
								{
									CachedLinearRangeAxisManager.ResetColumnSizes(viewColumn, 1);
									if (!this.IsInitializing && !(this.rowAxisModel is WorksheetAxisModel))
									{
										DrawingContainer.UpdateShapesForAxisChange(args, false);
									}
								}
							}
							if (args.NewSize != args.OldSize)
							{
								if (args.Index == -1)
								{
									CachedLinearRangeAxisManager.InvalidateCachesFor(false, true);
									if (!this.IsInitializing)
									{
										DrawingContainer.RefreshAllShapes(false);
									}
								}
								else
								{
									CachedLinearRangeAxisManager.ResetColumnSizes(viewColumn, 1);
									if (!this.IsInitializing)
									{
										// Both the old and the new width are passed, so shapes can
										// follow the resized column.
										DrawingContainer.ShiftShapesForColumnChange(viewColumn, args.OldSize, args.NewSize);
									}
								}
							}
						}
						else if (e.Index == -1)
						{
							CachedLinearRangeAxisManager.InvalidateCachesFor(false, true);
						}
						else
						{
							// Resets each affected column separately through the model-to-view
							// mapping, as in the row handler.
							for (int j = 0; j < e.Count; j++)
							{
								CachedLinearRangeAxisManager.ResetColumnSizes(GetViewColumnFromModelColumn(e.Index + j), 1);
							}
						}
						// Charts receive only the column range; the row arguments are -1.
						UpdateChartOnLayoutChanged(-1, -1, viewColumn, e.Count);
						break;
					}
				case SheetAxisModelEventType.AppearanceItemsUpdated:
					{
						OnAppearanceItemsUpdated(new SheetViewEventArgs(-1, e.Index, -1, e.Count));
						break;
					}
			}
		}

		/// <summary>
		/// Walks every sheet of every spread view attached to this sheet, visiting each distinct
		/// sheet once even when it appears in several views. Charts are re-applied from each sheet
		/// that holds at least one chart, using the changed range. A sheet with a null or empty
		/// ChartList is skipped.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public void UpdateChartOnLayoutChanged(int row, int rowCount, int column, int columnCount)
		{
			List<SheetView> intSheets = new List<SheetView>();
			foreach (SpreadView spView in this.spreadViews)
			{
				foreach (FarPoint.Win.Spread.SheetView sheet in spView.Sheets)
				{
					if (!intSheets.Contains(sheet))
					{
						intSheets.Add(sheet);
						if (sheet.ChartList != null)
						{
							if (sheet.ChartList.Count > 0)
							{
								this.ApplyChartsFrom(sheet,row, column, rowCount, columnCount, true);
							}
						}
					}
				}
			}
		}

		#region Column Layout

		/// <summary>
		/// Processing After the Values have been Added to the <see cref="SheetView.Columns"></see>.
		/// </summary>
		/// <param name="column"><see cref="SheetView.Columns">Column</see>'s index.</param>
		/// <param name="count">:number of rows or columns to insert.</param>
		protected virtual void OnAddColumns(int column, int count)
		{
			// Performs the full column insertion and raises the column-added event.
			this.InsertColumnsCore(column, count, true);
		}
		
		/// <summary>
		/// Applies an insertion of count columns at column to every column-indexed structure, in a
		/// fixed order: first the index maps, then the models, the worksheet, notes, controls,
		/// range groups, caches and shapes. When raiseEvent is false, callers can insert columns
		/// without notifying subscribers.
		/// </summary>
		internal void InsertColumnsCore(int column, int count, bool raiseEvent)
		{
			// The previous value of isUpdatingAxes is saved and restored in the finally block, so
			// a nested insertion keeps the outer caller's flag.
			bool updatingAxes = this.isUpdatingAxes;
			this.isUpdatingAxes = true;
			try
			{
				// Insert is used only when the position lies inside the current length; otherwise
				// the arrays just grow. For example, with length 10, column 10 and count 2, the
				// length becomes 12.
				if (column < this.AllowAutoSort2.Length)
				{
					AllowAutoSort2.Insert(column, count);
					ShowIndicator2.Insert(column, count);
				}
				else
				{
					this.AllowAutoSort2.Length += count;
					ShowIndicator2.Length += count;
				}
				// GetNext with -1 starts the enumeration, which ends when index returns to -1.
				// Every stored value at or beyond column is raised by count; for example, with
				// column 3 and count 2, a stored 4 becomes 6. The shift runs before the slots are
				// inserted, so the new empty slots are not touched.
				int index = -1;
				ColumnViewIndexes.GetNext(ref index);
				while (index > -1)
				{
					if ((int)ColumnViewIndexes[index] >= column)
					{
						ColumnViewIndexes[index] = (int)ColumnViewIndexes[index] + count;
					}
					ColumnViewIndexes.GetNext(ref index);
				}
				index = -1;
				// The same shift is applied to the reverse map, so both directions of the
				// view/model mapping stay consistent.
				this.ColumnIndexes.GetNext(ref index);
				while (index > -1)
				{
					if ((int)this.ColumnIndexes[index] >= column)
					{
						this.ColumnIndexes[index] = (int)this.ColumnIndexes[index] + count;
					}
					this.ColumnIndexes.GetNext(ref index);
				}
				if (column < this.ColumnViewIndexes.Length)
				{
					this.ColumnViewIndexes.Insert(column, count);
					ColumnIndexes.Insert(column, count);
				}
				else
				{
					this.ColumnViewIndexes.Length += count;
					ColumnIndexes.Length += count;
				}
				if (this.groupFooters != null)
				{
					this.groupFooters.InsertColumns(count);
				}
				// Worksheet-backed axis models are excluded because they are not moved through
				// IMovable here.
				if (!(this.columnAxisModel is WorksheetAxisModel) && this.columnAxisModel is IMovable)
				{
					((IMovable)this.columnAxisModel).Add(column, count);
				}
				if (this.columnHeaderDataModel is IRangeSupport)
				{
					((IRangeSupport)this.columnHeaderDataModel).AddColumns(column, count);
				}
				if (this.columnHeaderStyleModel is IRangeSupport)
				{
					((IRangeSupport)this.columnHeaderStyleModel).AddColumns(column, count);
				}
				this.FilterBar.InsertColumns(column, count);
				if (this.columnHeaderSpanModel is IRangeSupport)
				{
					((IRangeSupport)this.columnHeaderSpanModel).AddColumns(column, count);
				}
				if (this.ColumnFooterDataModel2 is IRangeSupport)
				{
					((IRangeSupport)this.ColumnFooterDataModel2).AddColumns(column, count);
				}
				if (this.columnFooterStyleModel is IRangeSupport)
				{
					((IRangeSupport)columnFooterStyleModel).AddColumns(column, count);
				}
				if (columnFooterSpanModel is IRangeSupport)
				{
					((IRangeSupport)this.columnFooterSpanModel).AddColumns(column, count);
				}
				if (selectionModel is IRangeSupport)
				{
					((IRangeSupport)this.selectionModel).AddColumns(column, count);
				}
				if (spanModel is IRangeSupport)
				{
					((IRangeSupport)this.spanModel).AddColumns(column, count);
				}
				if (styleModel is IRangeSupport)
				{
					((IRangeSupport)styleModel).AddColumns(column, count);
				}

                // Data model sync
                if (!(this.dataModel is WorksheetDataModel))
                {
                    // Add style a column
                    if (this.styleModel is WorksheetStyleModel)
					{
						// When the style model is worksheet-based, columns are inserted into its
						// own worksheet so styles shift with the data.
						WorksheetStyleModel worksheetStyleModel = (WorksheetStyleModel)this.styleModel;
						worksheetStyleModel.worksheet.InsertColumns(column, count);
					}

                    // Fix row and column count
                    if (this.worksheet.ColumnCount != this.ColumnCount)
					{
						// If the worksheet is behind by exactly count, it gets a positional
						// insert, so existing content shifts the same way as the sheet's.
						// Otherwise its count is simply overwritten. For example, ColumnCount 12,
						// worksheet 10 and count 2 give an insert, while a worksheet at 9 is set
						// to 12.
						if (this.ColumnCount - this.worksheet.ColumnCount == count)
						{
							this.worksheet.InsertColumns(column, count);
						}
						else
						{
							this.worksheet.ColumnCount = this.ColumnCount;
						}
					}
				}

				// The auto-sorted column moves right when the insertion is at or before it; for
				// example, sorted column 5 with 2 columns inserted at 3 becomes 7.
				if (column >= 0 && column <= autoSortedColumn)
				{
					autoSortedColumn += count;
				}
				// isAddingNote is forced to true while notes shift and is then restored to its
				// earlier value, so a nested call does not clear an outer flag.
				bool addingNote = isAddingNote;
				isAddingNote = true;
				NotesContainer.InsertColumns(column, count);
				isAddingNote = addingNote;

				IGroupSupport groupSupport = this.dataModel as IGroupSupport;
				// Sparklines and controls are shifted only when the data model is not an
				// IGroupSupport. Controls are also skipped during a column move.
				if (groupSupport == null && this.sparklineContainer is IRangeSupport)
				{
					((IRangeSupport)this.sparklineContainer).AddColumns(column, count);
				}
				if (!(this.dataModel is IGroupSupport) && !this.isMovingColumns)
				{
					ControlContainer.OnColumnsInserted(column, count);
				}
				// The active cell is reset to (0, 0) when there is none, or when the insertion
				// starts at 0 and spans the whole column count, meaning every column is new. This
				// happens only if the sheet has at least one row and one column.
				if (this.activeColumn == -1 || (column == 0 && count == this.ColumnCount))
				{
					if (this.RowCount > 0 && this.ColumnCount > 0)
					{
						SetActiveCell(0, 0);
					}
				}
				// Shape location updates are turned off only while range groups shift their
				// indexes, then restored to the earlier setting.
				bool ignoreShapeLocation = this.DrawingContainer.IgnoreUpdateShapeLocation;
				this.DrawingContainer.IgnoreUpdateShapeLocation = true;
				if (!(rangeGroupModel is WorkSheetRangeGroupModel))
				{
					rangeGroupModel.AddIndexes(column, count, false);
				}
				this.DrawingContainer.IgnoreUpdateShapeLocation = ignoreShapeLocation;
				CachedLinearRangeAxisManager.InsertColumns(column, count);
				// During a column move, shapes are left in place here.
				if (!isMovingColumns)
				{
					DrawingContainer.ShiftShapesForColumns(column, count);
					// Shape positions are recomputed immediately only when there are trailing
					// frozen columns and the refresh is not deferred.
					if (!deferShapeRefresh && DrawingContainer != null && FrozenTrailingColumnCount2 > 0)
					{
						DrawingContainer.UpdateShapePositions(false);
					}
				}
				// Newly inserted columns that fall inside the auto sort range inherit
				// AllowAutoSort. This is skipped during a move, and when the insertion is at the
				// range's own first column.
				if (!isMoveInProgress && this.autoSortRange != null && this.autoSortRange.Column != column && this.autoSortRange.IntersectColumn(column))
				{
					for (int i = column; i < column + count; i++)
					{
						this.Columns[i].AllowAutoSort = true;
					}
				}
				DefaultRowFilter rowFilterDefault = GetDefaultRowFilter();
				if (rowFilterDefault != null)
				{
					rowFilterDefault.AddColumnsFromSelection(column, count);
				}
			}
			finally
			{
				this.isUpdatingAxes = updatingAxes;
			}
			// The event is raised after the finally block, so isUpdatingAxes is already restored.
			// An exception thrown inside the try block prevents the event.
			if (raiseEvent)
			{
				this.RaiseColumnAdded(column, count);
			}
		}


		/// <summary>
		/// Processing After the <see cref="SheetView.RowHeaderColumnCount"></see> has been Updated.
		/// </summary>
		/// <param name="column"><see cref="SheetView.Columns">Column</see>'s index.</param>
		/// <param name="count">:number of rows or columns to insert.</param>
		protected virtual void OnAddRowHeaderColumns(int column, int count)
		{
			// Inserts columns into the row header area's axis, style and span models. The corner
			// data model is widened only when the sheet is neither deserializing nor in
			// isLoading2, and isRowHeaderColumnUpdating is set while that happens.
			if (!(this.rowHeaderAxisModel is WorksheetAxisModel) && this.rowHeaderAxisModel is IMovable)
			{
				((IMovable)this.rowHeaderAxisModel).Add(column, count);
			}
			if (this.rowHeaderStyleModel is IRangeSupport)
			{
				((IRangeSupport)this.rowHeaderStyleModel).AddColumns(column, count);
			}
			if (this.rowHeaderSpanModel is IRangeSupport)
			{
				((IRangeSupport)this.rowHeaderSpanModel).AddColumns(column, count);
			}
			if (!this.deserializing)
			{
				isRowHeaderColumnUpdating = true;
				if (!this.isLoading2)
				{
					((IRangeSupport)this.SheetCornerDataModel2).AddColumns(column, count);
				}
				isRowHeaderColumnUpdating = false;
			}
		}
		#endregion

		#region Row Layout
		/// <summary>
		/// Shifts the row view and model maps for count new rows at row, and inserts matching
		/// RowState entries. It returns without change when RowViewIndexes already holds RowCount
		/// entries, which also skips the RowState insert.
		/// </summary>
		internal void InsertRowIndexes(int row, int count)
		{
			if (RowViewIndexes.Length == RowCount)
			{
				return;
			}
			int index = -1;
			int start = row;
			// GetNext returns the stored value and advances index in one call, so each value is
			// read once per step.
			object value = this.RowViewIndexes.GetNext(ref index);
			while (index > -1)
			{
				if ((int)value >= start)
				{
					this.RowViewIndexes[index] = (int)value + count;
				}
				value = this.RowViewIndexes.GetNext(ref index);
			}
			index = -1;
			value = RowIndexes.GetNext(ref index);
			while (index > -1)
			{
				if ((int)value >= row)
				{
					RowIndexes[index] = (int)value + count;
				}
				value = RowIndexes.GetNext(ref index);
			}
			// As with columns, the maps grow at the end when row lies at or beyond their length.
			if (row < this.RowViewIndexes.Length)
			{
				this.RowViewIndexes.Insert(row, count);
				RowIndexes.Insert(row, count);
			}
			else
			{
				this.RowViewIndexes.Length += count;
				RowIndexes.Length += count;
			}
			this.RowState.Insert(row, count);
		}

		/// <summary>
		/// Processing After the Values have been Added to the <see cref="SheetView.Rows"></see>.
		/// </summary>
		/// <param name="row"><see cref="SheetView.Rows">Row</see>'s index.</param>
		/// <param name="count">:number of rows or columns to insert.</param>
		protected virtual void OnAddRows(int row, int count)
		{
			this.InsertRowsCore(row, count, true);
		}

		/// <summary>
		/// Row counterpart of InsertColumnsCore, with extra steps for filtering, group footers, the
		/// unbound new row and data binding.
		/// </summary>
		internal void InsertRowsCore(int row, int count, bool raiseEvent)
		{
			bool updatingAxes = this.isUpdatingAxes;
			this.isUpdatingAxes = true;
			// Computed before the try block so the finally block can resume filter-info changes.
			// It is true only during a move while the row filter is in manual mode.
			bool manualFilter = isMoveInProgress && this.rowFilter is IManualRowFilterSupport && ((IManualRowFilterSupport)this.rowFilter).IsManual;
			try
			{
				InsertRowIndexes(row, count);

				if (!(this.rowAxisModel is WorksheetAxisModel) && this.rowAxisModel is IMovable)
				{
					((IMovable)this.rowAxisModel).Add(row, count);
				}
				if (this.rowHeaderDataModel is IRangeSupport)
				{
					((IRangeSupport)this.rowHeaderDataModel).AddRows(row, count);
				}
				if (this.rowHeaderStyleModel is IRangeSupport)
				{
					((IRangeSupport)this.rowHeaderStyleModel).AddRows(row, count);
				}
				if (this.rowHeaderSpanModel is IRangeSupport)
				{
					((IRangeSupport)this.rowHeaderSpanModel).AddRows(row, count);
				}
				if (this.selectionModel is IRangeSupport)
				{
					((IRangeSupport)this.selectionModel).AddRows(row, count);
				}
				if (this.spanModel is IRangeSupport)
				{
					((IRangeSupport)this.spanModel).AddRows(row, count);
				}
				// Filter-info changes on the style model are paused while it and the worksheet
				// take the new rows.
				if (manualFilter && styleModel is IFilteredRowSupport3)
				{
					((IFilteredRowSupport3)styleModel).IgnoreFilterInfoChanging();
				}
				if (styleModel is IRangeSupport)
				{
					((IRangeSupport)styleModel).AddRows(row, count);
				}

                // Data model sync
                if (!(dataModel is WorksheetDataModel))
                {
                    // Add style a row
                    if (this.styleModel is WorksheetStyleModel)
					{
						WorksheetStyleModel worksheetStyleModel = (WorksheetStyleModel)this.styleModel;
						worksheetStyleModel.worksheet.InsertRows(row, count);
					}

					// Don't sync when insert a row from the filter window
					var groupModel = this.dataModel as GroupDataModel;
					if (!(groupModel != null && groupModel.TargetModel is WorksheetDataModel) &&
						// Fix row and column count
						worksheet.RowCount != this.RowCount)
					{
						// If the worksheet is behind by exactly count, it gets a positional
						// insert; otherwise its row count is overwritten with RowCount.
						if (this.RowCount - worksheet.RowCount == count)
						{
							worksheet.InsertRows(row, count);
						}
						else
						{
							worksheet.RowCount = this.RowCount;
						}
					}
				}

				if (manualFilter && styleModel is IFilteredRowSupport3)
				{
					((IFilteredRowSupport3)styleModel).ResumeFilterInfoChanging();
				}
				IGroupSupport groupSupport = this.dataModel as IGroupSupport;
				if (groupSupport == null && this.sparklineContainer is IRangeSupport)
				{
					((IRangeSupport)sparklineContainer).AddRows(row, count);
				}
				bool addingNote = isAddingNote;
				isAddingNote = true;
				// While notes are suspended, note positions are not shifted.
				if (!notesSuspended)
				{
					NotesContainer.InsertRows(row, count);
				}
				isAddingNote = addingNote;

				if (groupSupport == null && !this.isMovingColumns)
				{
					this.ControlContainer.OnRowsInserted(row, count);
				}
				// The active cell is reset to (0, 0) when there is none or every row is new,
				// provided the sheet is not empty.
				if (this.activeRow == -1 || (row == 0 && count == this.RowCount))
				{
					if (this.RowCount > 0 && this.ColumnCount > 0)
					{
						SetActiveCell(0, 0);
					}
				}

				bool ignoreShapeLocation = DrawingContainer.IgnoreUpdateShapeLocation;
				DrawingContainer.IgnoreUpdateShapeLocation = true;
				if (!(rangeGroupModel is WorkSheetRangeGroupModel))
				{
					rangeGroupModel.AddIndexes(row, count, true);
				}
				DrawingContainer.IgnoreUpdateShapeLocation = ignoreShapeLocation;
				CachedLinearRangeAxisManager.InsertRows(row, count);
				if (!isMovingColumns)
				{
					DrawingContainer.ShiftShapesForRows(row, count);
					if (!deferShapeRefresh && DrawingContainer != null && FrozenTrailingRowCount2 > 0)
					{
						DrawingContainer.UpdateShapePositions(true);
					}
				}

				// Without grouping, the group footer row count is set from the data model's row
				// count.
				if (groupSupport == null && groupFooters != null)
				{
					this.groupFooters.RowCount = this.dataModel.RowCount;
				}
				// The unbound new row index moves down when the insertion is at or above it; for
				// example, index 10 with 3 rows inserted at 4 becomes 13. This is skipped while
				// that row itself is being added.
				if (this.CanAddNew && this.DataAllowAddNewInternal
					&& row <= this.UnBoundNewRowIndex && !isAddingUnboundRow)
				{
					UnBoundNewRowIndex += count;
				}
				// When the insertion lands on the active row of a bound sheet, each view's binding
				// position is moved to the data row now behind that view row.
				if (this.activeRow == row && dataModel is IDataSourceSupport
					&& DataSource != null)
				{
					IDataSourceSupport dataSourceSupport = (IDataSourceSupport)this.DataModel;
					foreach (SpreadView view in this.spreadViews)
					{
						view.SetBindingPosition(dataSourceSupport.GetDataRowFromModelRow(GetModelRowFromViewRow(row)));
					}
				}
			}
			finally
			{
				// The finally block resumes filter-info changes on every exit path, including an
				// exception thrown after IgnoreFilterInfoChanging.
				if (manualFilter && styleModel is IFilteredRowSupport3)
				{
					((IFilteredRowSupport3)styleModel).ResumeFilterInfoChanging();
				}
				this.isUpdatingAxes = updatingAxes;
			}
			if (raiseEvent)
			{
				this.RaiseRowAdded(row, count);
			}
		}

		/// <summary>
		/// Processing After the <see cref="SheetView.ColumnHeaderRowCount"></see> has been Updated.
		/// </summary>
		/// <param name="row"><see cref="SheetView.Rows">Row</see>'s index.</param>
		/// <param name="count">:number of rows or columns to insert.</param>
		protected virtual void OnAddColumnHeaderRows(int row, int count)
		{
			// Inserts rows into the column header's axis, style and span models, and then into the
			// corner data model unless the sheet is deserializing or header updates are
			// suppressed.
			if (!(this.columnHeaderAxisModel is WorksheetAxisModel) && this.columnHeaderAxisModel is IMovable)
			{
				((IMovable)this.columnHeaderAxisModel).Add(row, count);
			}
			if (this.columnHeaderStyleModel is IRangeSupport)
			{
				((IRangeSupport)this.columnHeaderStyleModel).AddRows(row, count);
			}
			if (this.columnHeaderSpanModel is IRangeSupport)
			{
				((IRangeSupport)this.columnHeaderSpanModel).AddRows(row, count);
			}
			if (!this.deserializing)
			{
				isColumnHeaderRowUpdating = true;
				if (!suppressRowHeaderUpdates)
				{
					((IRangeSupport)SheetCornerDataModel2).AddRows(row, count);
				}
				isColumnHeaderRowUpdating = false;
			}
		}

		/// <summary>
		/// Resizes the corner data model to RowHeaderColumnCount columns and ColumnHeaderRowCount
		/// rows. Missing entries are added at the end, and extra entries are removed from the
		/// header count onward. For example, a corner with 3 columns and a header count of 1 loses
		/// 2 columns starting at index 1. Each operation sets its matching flag only for the
		/// duration of the call.
		/// </summary>
		internal void SyncHeaderDimensions()
		{
			int headerColumnCount = RowHeaderColumnCount;
			int headerRowCount = ColumnHeaderRowCount;
			int cornerRowCount = SheetCornerDataModel2.RowCount;
			int cornerColumnCount = SheetCornerDataModel2.ColumnCount;
			if (cornerColumnCount < headerColumnCount)
			{
				isRowHeaderColumnUpdating = true;
				((IRangeSupport)SheetCornerDataModel2).AddColumns(cornerColumnCount, headerColumnCount - cornerColumnCount);
				isRowHeaderColumnUpdating = false;
			}
			else if (cornerColumnCount > headerColumnCount)
			{
				isRemovingHeaderColumns = true;
				((IRangeSupport)SheetCornerDataModel2).RemoveColumns(headerColumnCount, cornerColumnCount - headerColumnCount);
				isRemovingHeaderColumns = false;
			}
			if (cornerRowCount < headerRowCount)
			{
				isColumnHeaderRowUpdating = true;
				((IRangeSupport)SheetCornerDataModel2).AddRows(cornerRowCount, headerRowCount - cornerRowCount);
				isColumnHeaderRowUpdating = false;
				// After rows are added the method returns, so the removal check runs only when the
				// corner has at least as many rows as the header.
				return;
			}
			if (cornerRowCount > headerRowCount)
			{
				isRemovingHeaderRows = true;
				((IRangeSupport)SheetCornerDataModel2).RemoveRows(headerRowCount, cornerRowCount - headerRowCount);
				isRemovingHeaderRows = false;
			}
		}

		/// <summary>
		/// Processing After the <see cref="SheetView.ColumnFooterRowCount"></see> has been Updated.
		/// </summary>
		/// <param name="row"><see cref="SheetView.Rows">Row</see>'s index.</param>
		/// <param name="count">:number of rows or columns to insert.</param>
		protected virtual void OnAddColumnFooterRows(int row, int count)
		{
			// Inserts rows into the column footer's axis, style and span models. Unlike the
			// header, the footer has no corner model to update.
			if (!(this.columnFooterAxisModel is WorksheetAxisModel) && this.columnFooterAxisModel is IMovable)
			{
				((IMovable)this.columnFooterAxisModel).Add(row, count);
			}
			if (this.columnFooterStyleModel is IRangeSupport)
			{
				((IRangeSupport)this.columnFooterStyleModel).AddRows(row, count);
			}
			if (this.columnFooterSpanModel is IRangeSupport)
			{
				((IRangeSupport)this.columnFooterSpanModel).AddRows(row, count);
			}
		}

		#endregion

		/// <summary>
		/// Processing After the Values have been Copied from <see cref="SheetView.Columns"></see>.
		/// </summary>
		/// <param name="fromColumn">Copied Column's Index.</param>
		/// <param name="toColumn">Pasted Column's Index.</param>
		/// <param name="count">Count of Columns.</param>
		protected virtual void OnCopyColumns(int fromColumn, int toColumn, int count)
		{
		}

		/// <summary>
		/// Processing After the Values have been Copied from <see cref="SheetView.Rows"></see>.
		/// </summary>
		/// <param name="fromRow">Copied Row's Index.</param>
		/// <param name="toRow">Pasted Row's Index.</param>
		/// <param name="count">Count of Rows.</param>
		protected virtual void OnCopyRows(int fromRow, int toRow, int count)
		{
		}

		/// <summary>
		/// Processing After the Values have been Moved From <see cref="SheetView.Columns"></see>.
		/// </summary>
		/// <param name="fromColumn">Moved Column's Index.</param>
		/// <param name="toColumn">Target Column's Index.</param>
		/// <param name="count">Count of Columns.</param>
		protected virtual void OnMoveColumns(int fromColumn, int toColumn, int count)
		{
		}

		/// <summary>
		/// Processing After the Values have been Moved From and To <see cref="SheetView.Rows"></see>.
		/// </summary>
		/// <param name="fromRow">Moved Row's Index.</param>
		/// <param name="toRow">Target Row's Index.</param>
		/// <param name="count">Count of Rows.</param>
		protected virtual void OnMoveRows(int fromRow, int toRow, int count)
		{
		}
	}
}
