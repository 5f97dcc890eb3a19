using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles,
		ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport,
		ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
	{

		/// <summary>
		/// Detaches the spans that start inside the block being moved and returns them with
		/// positions relative to the block's first row or column, so the per-index moves cannot
		/// split or shift them. Passing -1 for startRow or startColumn means the whole other axis:
		/// the start becomes 0 and the extent becomes rowCount or columnCount. In the column case
		/// the enumerated area is every row by the moved columns. Example: with startColumn 5, a
		/// span at column 7 comes back as column 2.
		/// </summary>
		private ArrayList GetShiftedSpanRanges(FarPoint.Win.Spread.Model.ISheetSpanModel model, int startRow, int startColumn, int rowIndex, int columnIndex, int rowCount, int columnCount)
		{
			ArrayList ar = new ArrayList();
			ArrayList al = new ArrayList();

			if (startRow == -1)
			{
				startRow = 0;
				rowIndex = rowCount;
			}
			if (startColumn == -1)
			{
				startColumn = 0;
				columnIndex = columnCount;
			}

			// Spans are only collected here and removed after the loop, so the span model is never
			// changed while it is being enumerated.
			System.Collections.IEnumerator en = model.GetEnumerator(startRow, startColumn, rowIndex, columnIndex);
			while (en.MoveNext())
			{
				CellRange range = (CellRange)en.Current;
				int newRow = range.Row;
				int newCol = range.Column;
				int newRowCount = range.RowCount;
				int newColCount = range.ColumnCount;

				bool adjusted = false;
				// When an axis was passed as -1 its start is 0, so that test always passes and
				// every enumerated span is kept.
				if (range.Row >= startRow)
				{
					newRow = range.Row - startRow;
					adjusted = true;
				}
				if (range.Column >= startColumn)
				{
					newCol = range.Column - startColumn;
					adjusted = true;
				}
				if (adjusted)
				{
					al.Add(range);
					ar.Add(new CellRange(newRow, newCol, newRowCount, newColCount));
				}
			}

			// Removal uses the original anchor of each span, which is how the model identifies it.
			foreach (CellRange r in al)
			{
				model.Remove(r.Row, r.Column);
			}
			return ar;
		}

		/// <summary>
		/// Puts the spans detached by GetShiftedSpanRanges back after a move, including one that
		/// stopped partway. Exactly one of toColumn or toRow is -1 and selects the axis.
		/// remainCount is the number of block indexes not yet moved. Because the move works from
		/// the last index backwards, relative indexes at or above remainCount are the ones already
		/// moved. After a full move remainCount is 0, so every span goes to the new block start
		/// plus its offset.
		/// </summary>
		private void RestoreSpanRanges(FarPoint.Win.Spread.Model.ISheetSpanModel model, System.Collections.ArrayList rangeList, int startIndex, int toColumn, int toRow, int movedCount, int remainCount)
		{
			if (toColumn == -1)
			{
				toColumn = 0;
				int delta = ComputeMoveOffset(startIndex, toRow, movedCount);
				foreach (CellRange r in rangeList)
				{
					// This span has already been moved. Its offset is taken from the tail that has
					// arrived at the target.
					if (r.Row >= remainCount)
					{
						model.Add(delta + r.Row - remainCount, toColumn + r.Column, r.RowCount, r.ColumnCount);
					}
					else if (startIndex < toRow)
					{
						model.Add(startIndex + r.Row, toColumn + r.Column, r.RowCount, r.ColumnCount);
					}
					else
					{
						model.Add(startIndex + r.Row + movedCount, toColumn + r.Column, r.RowCount, r.ColumnCount);
					}
				}
			}
			else if (toRow == -1)
			{
				toRow = 0;
				int delta = ComputeMoveOffset(startIndex, toColumn, movedCount);
				foreach (CellRange r in rangeList)
				{
					if (r.Column >= remainCount)
					{
						model.Add(toRow + r.Row, delta + r.Column - remainCount, r.RowCount, r.ColumnCount);
					}
					else if (startIndex < toColumn)
					{
						model.Add(toRow + r.Row, startIndex + r.Column, r.RowCount, r.ColumnCount);
					}
					else
					{
						model.Add(toRow + r.Row, startIndex + r.Column + movedCount, r.RowCount, r.ColumnCount);
					}
				}
			}
		}

		/// <summary>
		/// Returns the first index of the block after it arrives. Example: moving 3 entries from 2
		/// to 8 ends at 6..8, so the result is 8 - 3 + 1 = 6. Moving toward lower indexes, the
		/// block starts at end itself.
		/// </summary>
		private int ComputeMoveOffset(int start, int end, int colCount)
		{
			if (start < end)
			{
				return end - colCount + 1;
			}
			else
			{
				return end;
			}
		}
		#region MoveColumn

		/// <summary>
		/// Move column to and add column at source index removing the content if specified.
		/// </summary>
		/// <param name="fromIndex">the column index to move</param>
		/// <param name="toIndex">the index to move the column to</param>
		/// <param name="columnCount">the number of columns to move starting at from index</param>
		/// <param name="moveContent">whether to add a column at the source index, use <code>true</code> for MoveColumns</param>
		public virtual void MoveColumn(int fromIndex, int toIndex, int columnCount, bool moveContent)
		{
			this.MoveColumnCore(fromIndex, toIndex, columnCount, moveContent, true, true, false);
		}

		/// <summary>
		/// Indicates whether to stop updating chart's datasource.
		/// </summary>
		/// <include file='RalraNo/SheetView.uex' path='Docs/StopUpdatingChartDataSource/Property/*'/>
		/// <remarks><include file='RalraNo/SheetView.uex' path='Docs/StopUpdatingChartDataSourceRemarks/Property/*'/></remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool StopUpdatingChartDataSource
		{
			get { return isRangeChanging; }
			set { isRangeChanging = value; }
		}

		/// <summary>
		/// Discards the bool result, so a move refused because of an outline is silent to this
		/// caller.
		/// </summary>
		internal void MoveColumnCore(int fromIndex, int toIndex, int columnCount, bool moveContent, bool sortMode, bool selectBlock, bool process3d = false)
		{
			TryMoveColumns(fromIndex, toIndex, columnCount, moveContent, sortMode, selectBlock, process3d);
		}

		/// <summary>
		/// Returns false, without moving anything, when content is not being moved and the range
		/// touches an outline. Otherwise it returns true or throws. On failure it throws
		/// MultipleColumnMovingException carrying how many columns were already moved. The sheet is
		/// not rolled back.
		/// </summary>
		internal bool TryMoveColumns(int fromIndex, int toIndex, int columnCount, bool moveContent, bool sortMode, bool selectBlock, bool process3d = false)
		{
			string invalidIndex = global::ResourceHolder.Resources.GetString("Exception.InvalidToIndexOutOfValidRange");
			string unsupportedOpr = global::SpreadResources.Strings.GetString("RalraNo.RangeOverSpanningCellMovingAttemptDetected");

			// The target may not fall inside the source block. Example: moving 3 from 4 to 5 would
			// overlap itself.
			if (fromIndex <= toIndex && toIndex < (fromIndex + columnCount))
			{
				throw new IndexOutOfRangeException(string.Format(invalidIndex, toIndex, (toIndex + columnCount - 1)));
			}

			global::ShiftFlags issue = CheckColumnMoveConflicts(fromIndex, toIndex, columnCount, moveContent, sortMode, global::Decorations.All2);

			//If the different spanning cells are along the dragging direction, hereby it should display a error message to user;
			if ((issue & global::ShiftFlags.SpannedCells) == global::ShiftFlags.SpannedCells)
			{
				throw new InvalidOperationException(unsupportedOpr);
			}

			if ((issue & global::ShiftFlags.TableRange) == global::ShiftFlags.TableRange)
			{
				throw new InvalidOperationException(global::SpreadResources.Strings.GetString("SheetView.MoveColumn.HaveTableNotSupportMoveIndex"));
			}

			if ((issue & global::ShiftFlags.FormulaArray) == global::ShiftFlags.FormulaArray)
			{
				throw new InvalidOperationException(global::SpreadResources.Strings.GetString("SheetView.MoveColumn.HaveFormulaArrayNotSupportMoveIndex"));
			}

			if ((issue & global::ShiftFlags.EnhancedSort) == global::ShiftFlags.EnhancedSort)
			{
				throw new InvalidOperationException(global::SpreadResources.Strings.GetString("SheetView.MoveColumn.HaveEnhancedSortNotSupportMoveIndex"));
			}

			// The outline check covers both the source block and the target block.
			if (!moveContent && worksheet.p_i.IsMovingRangeContainsOrIntersectsOutline(Math.Min(fromIndex, toIndex), Math.Max(fromIndex + columnCount - 1, toIndex + columnCount - 1), false))
			{
				return false;
			}

			int movedCount = 0;
			isFontChanged = false;

			FarPoint.Win.Spread.Model.ISheetSpanModel[] models = new ISheetSpanModel[3] { this.columnHeaderSpanModel, this.columnFooterSpanModel, this.spanModel };
			Hashtable hashtable = new Hashtable();
			// Header, footer and cell spans are taken out before any column moves and are put back
			// in the finally block, whether or not the move succeeds.
			if (moveContent)
			{
				hashtable.Add(models[0], GetShiftedSpanRanges(models[0], -1, fromIndex, -1, columnCount, ColumnHeaderRowCount, ColumnCount));
				hashtable.Add(models[1], GetShiftedSpanRanges(models[1], -1, fromIndex, -1, columnCount, ColumnFooterRowCount, ColumnCount));
				hashtable.Add(models[2], GetShiftedSpanRanges(models[2], -1, fromIndex, -1, columnCount, RowCount, ColumnCount));
			}
			// The counter raised here suppresses the per-move repaint in MoveRowCore. It is
			// decremented in the finally block, so it stays balanced.
			IRangeSupport cgr = (dataModel is IGroupSupport) ? null : conditionalFormatting as IRangeSupport;
			try
			{
				actionScopes.Push(global::ChartMode.ColumnMove);
				if (cgr != null) this.cachedImageIndex++;
				DrawingContainer.m_ag(-1, fromIndex, -1, toIndex, 0, columnCount);


				// Moves one column at a time, starting with the last column of the block. Moving
				// right from 2 to 8 with 3 columns: 4 goes to 8, 3 to 7, 2 to 6. Moving left from
				// 5 to 1 with 3 columns: each insert at 1 pushes the rest right, so the source
				// stays at 5 + i + movedCount = 7 each time.
				if (fromIndex < toIndex)
				{
					for (int i = columnCount - 1; i >= 0; i--)
					{
						// The flag is set only for the final single move, so per-move follow-up
						// work keyed on it runs once.
						if (i == 0)
						{
							isFontChanged = true;
						}

						MoveColumnsCore(fromIndex + i, toIndex - movedCount, moveContent, false, selectBlock, process3d);
						movedCount++;
					}
				}
				else
				{
					for (int i = columnCount - 1; i >= 0; i--)
					{
						if (i == 0)
						{
							isFontChanged = true;
						}

						MoveColumnsCore(fromIndex + i + movedCount, toIndex, moveContent, false, selectBlock, process3d);
						movedCount++;
					}
				}

				ReloadSparklineFormulas();

				return true;
			}
			catch (Exception e)
			{
				// Releases the filter lock that the single-step move sets, because that step may
				// not have reached its own reset.
				this.filterLocked = false;

				throw new MultipleColumnMovingException(movedCount, e);
			}
			finally
			{
				actionScopes.Pop();
				// Drawings are restored using movedCount, so they match however far the move
				// actually got.
				DrawingContainer.m_ak(fromIndex, toIndex, movedCount);
				if (cgr != null) this.cachedImageIndex--;
				if (moveContent)
				{
					foreach (ISheetSpanModel model in hashtable.Keys)
					{
						RestoreSpanRanges(model, (System.Collections.ArrayList)hashtable[model], fromIndex, toIndex, -1, movedCount, columnCount - movedCount);
					}
				}
			}
		}

		/// <summary>
		/// Returns None2 unless a requested check finds a conflict. In that case the result holds
		/// every conflict found, not only the first. A span conflict is reported only when content
		/// moves in sort mode.
		/// </summary>
		internal global::ShiftFlags CheckColumnMoveConflicts(int fromIndex, int toIndex, int columnCount, bool moveContent, bool sortMode, global::Decorations flags)
		{
			global::ShiftFlags issue = global::ShiftFlags.None2;
			bool hasIssue = false;
			//If the different spanning cells are along the dragging direction, hereby it should display a error message to user;
			if ((flags & global::Decorations.Spans) != 0)
			{
				if (moveContent && sortMode && this.HasSpanConflictOnInsert(-1, fromIndex, -1, toIndex, -1, columnCount))
				{
					issue |= global::ShiftFlags.SpannedCells;
					hasIssue = true;
				}
			}

			if ((flags & global::Decorations.Tables2) != 0)
			{
				if (tableRanges3.p_b > 0 && this.TableViewManager.m_ag(-1, fromIndex, -1, toIndex, -1, columnCount))
				{
					issue |= global::ShiftFlags.TableRange;
					hasIssue = true;
				}
			}

			if ((flags & global::Decorations.ArrayFormulas) != 0)
			{
				// Array formulas are checked over all rows of the source columns only, not over
				// the target.
				if (worksheet.ContainMultiCellsArrayFormula(0, fromIndex, worksheet.RowCount, columnCount))
				{
					issue |= global::ShiftFlags.FormulaArray;
					hasIssue = true;
				}
			}

			if (hasIssue)
				return issue;

			return global::ShiftFlags.None2;
		}

		/// <summary>
		/// Checking whether move range have moving issue
		/// </summary>
		/// <param name="fromIndex">the row index to move</param>
		/// <param name="toIndex">the index to move the row to</param>
		/// <param name="count">the number of rows to move starting at from index</param>
		/// <param name="moveContent">whether to add a row at the source index</param>
		/// <param name="sortMode">Specifies whether is from sorting to invoke</param>
		/// <param name="flags">Checing issue flags</param>
		internal global::ShiftFlags CheckRowMoveConflicts(int fromIndex, int toIndex, int count, bool moveContent, bool sortMode, global::Decorations flags)
		{
			global::ShiftFlags issue = global::ShiftFlags.None2;
			bool hasIssue = false;
			if ((flags & global::Decorations.Spans) != 0)
			{
				if (moveContent && sortMode && this.HasSpanConflictOnInsert(fromIndex, -1, toIndex, -1, count, -1))
				{
					issue |= global::ShiftFlags.SpannedCells;
					hasIssue = true;
				}
			}

			if ((flags & global::Decorations.Tables2) != 0)
			{
				if (tableRanges3.p_b > 0)
				{
					bool hasTables = tableRanges3.p_b > 0;
					if (hasTables)
					{
						if (!moveContent || tableRanges3.m_ag(fromIndex, -1, toIndex, -1, count, -1))
						{
							issue |= global::ShiftFlags.TableRange;
							hasIssue = true;
						}
					}
				}
			}

			if ((flags & global::Decorations.ArrayFormulas) != 0)
			{
				if (worksheet.ContainMultiCellsArrayFormula(fromIndex, 0, count, worksheet.ColumnCount))
				{
					issue |= global::ShiftFlags.FormulaArray;
					hasIssue = true;
				}
			}

			if (hasIssue)
				return issue;

			return global::ShiftFlags.None2;
		}
		#endregion

		#region MoveRow
		/// <summary>
		/// Moves the data in the row being moved to the column index of the row being replaced. This method is used by ColumnMove in SpreadView when the developer chooses not to move content.
		/// </summary>
		/// <param name="fromIndex">the row index to move</param>
		/// <param name="toIndex">the index to move the row to</param>
		/// <param name="rowCount">the number of rows to move starting at from index</param>
		/// <param name="moveContent">whether to add a row at the source index, use <code>true</code> for MoveRows</param>
		/// <remarks><para>Unlike <see cref="F:FarPoint.Win.Spread.SheetView.MoveRow(System.Int32,System.Int32,System.Boolean)">MoveRow</see>, this method can be used to move multiple rows.</para>
		/// <para>It is recommended to turn off the protect property of the sheet prior to using this method.</para></remarks>
		/// <include file='RalraNo/SheetView.uex' path='Docs/MoveRow/Method/*'/>
		public virtual void MoveRow(int fromIndex, int toIndex, int rowCount, bool moveContent)
		{
			MoveRow(fromIndex, toIndex, rowCount, moveContent, true, true, false);
		}

		internal virtual void MoveRow(int fromIndex, int toIndex, int rowCount, bool moveContent, bool sortMode, bool selectBlock, bool process3d = false)
		{
			this.TryMoveRows(fromIndex, toIndex, rowCount, moveContent, sortMode, selectBlock, process3d);
		}

		/// <summary>
		/// Row counterpart of TryMoveColumns, with the same return and exception contract. It also
		/// keeps the unbound new row out of the moved block.
		/// </summary>
		internal bool TryMoveRows(int fromIndex, int toIndex, int rowCount, bool moveContent, bool sortMode, bool selectBlock, bool process3d = false)
		{
			string invalidIndex = global::ResourceHolder.Resources.GetString("Exception.InvalidToIndexOutOfValidRange");

			if (fromIndex <= toIndex && toIndex < (fromIndex + rowCount))
			{
				throw new IndexOutOfRangeException(string.Format(invalidIndex, toIndex, (toIndex + rowCount - 1)));
			}
			global::ShiftFlags issue = this.CheckRowMoveConflicts(fromIndex, toIndex, rowCount, moveContent, sortMode, global::Decorations.All2);

			//If the different spanning cells are along the dragging direction, hereby it should display a error message to user;
			if ((issue & global::ShiftFlags.SpannedCells) == global::ShiftFlags.SpannedCells)
			{
				throw new InvalidOperationException(global::ResourceHolder.Resources.GetString("Exception.MoveRange.SpannedCells"));
			}

			if ((issue & global::ShiftFlags.TableRange) == global::ShiftFlags.TableRange)
			{
				throw new NotSupportedException(global::SpreadResources.Strings.GetString("SheetView.MoveRow.HaveTableNotSupportMoveIndex"));
			}

			if ((issue & global::ShiftFlags.FormulaArray) == global::ShiftFlags.FormulaArray)
			{
				throw new NotSupportedException(global::SpreadResources.Strings.GetString("SheetView.MoveRow.HaveFormulaArrayNotSupportMoveIndex"));
			}
			if (!moveContent && worksheet.p_i.IsMovingRangeContainsOrIntersectsOutline(Math.Min(fromIndex, toIndex), Math.Max(fromIndex + rowCount - 1, toIndex + rowCount - 1), true))
			{
				return false;
			}

			int movedCount = 0;
			this.isColorChanged = false;
			int newRowModelIndex = GetModelRowFromViewRow(UnBoundNewRowIndex);
			ISheetSpanModel[] models = new ISheetSpanModel[2] { this.rowHeaderSpanModel, this.spanModel };
			Hashtable hashtable = new Hashtable();
			if (moveContent)
			{
				hashtable.Add(models[0], GetShiftedSpanRanges(models[0], fromIndex, -1, rowCount, -1, RowCount, RowHeaderColumnCount));
				hashtable.Add(models[1], GetShiftedSpanRanges(models[1], fromIndex, -1, rowCount, -1, RowCount, ColumnCount));
			}
			IRangeSupport cgr = (dataModel is IGroupSupport) ? null : conditionalFormatting as IRangeSupport;
			try
			{
				actionScopes.Push(global::ChartMode.RowMove);
				if (cgr != null) this.cachedImageIndex++;
				int lastMovedIndex = rowCount;
				int treeModelNewRowIndex = UnBoundNewRowIndex;
				// If the block contains the unbound new row, that row is removed first and the
				// block shrinks by one. Its original index is kept in treeModelNewRowIndex so it
				// can be re-added afterwards.
				if (this.CanAddNew && this.AllowsUnboundNewRow && moveContent && fromIndex + lastMovedIndex > UnBoundNewRowIndex && fromIndex <= UnBoundNewRowIndex)
				{
					rowCount -= 1;
					isAutoFilterEnabled = true;
					try
					{
						this.RemoveRows(UnBoundNewRowIndex, 1);
					}
					finally
					{
						isAutoFilterEnabled = false;
					}
					UnBoundNewRowIndex = -1;
				}
				DrawingContainer.m_ag(fromIndex, -1, toIndex, -1, rowCount, 0);
				if (fromIndex < toIndex)
				{
					for (int i = rowCount - 1; i >= 0; i--)
					{
						if (i == 0)
						{
							isColorChanged = true;
						}

						MoveRowCore(fromIndex + i, toIndex - movedCount, moveContent, false, selectBlock, process3d);
						movedCount++;
					}
				}
				else
				{
					for (int i = rowCount - 1; i >= 0; i--)
					{
						if (i == 0)
						{
							isColorChanged = true;
						}

						MoveRowCore(fromIndex + i + movedCount, toIndex, moveContent, false, selectBlock, process3d);
						movedCount++;
					}
				}

				// Re-creates the new row at the same offset inside the moved block. Example:
				// moving from 3 to 10 with the new row at 5 re-adds it at 12.
				if (this.CanAddNew && this.AllowsUnboundNewRow && moveContent && (fromIndex + lastMovedIndex > treeModelNewRowIndex) && fromIndex <= treeModelNewRowIndex) // if insertion point changed add new row to end.
				{
					AddUnboundRow(toIndex + treeModelNewRowIndex - fromIndex);
				}

				// Without content moving, the new row keeps its model row, and its view index is
				// looked up again after the reorder.
				if (moveContent == false)
				{
					UnBoundNewRowIndex = GetViewRowFromModelRow(newRowModelIndex);
					ReloadSparklineFormulas();
				}

				return true;
			}
			catch (Exception e)
			{
				this.filterLocked = false;

				throw new MultipleRowMovingException(movedCount, e);
			}
			finally
			{
				actionScopes.Pop();
				if (cgr != null) this.cachedImageIndex--;
				DrawingContainer.m_ad(fromIndex, toIndex, movedCount);
				if (moveContent)
				{
					foreach (ISheetSpanModel model in hashtable.Keys)
					{
						// remainCount uses the shrunken rowCount when the new row was removed
						// above.
						RestoreSpanRanges(model, (System.Collections.ArrayList)hashtable[model], fromIndex, -1, toIndex, movedCount, rowCount - movedCount);
					}
				}
			}
		}

		/// <summary>
		/// Moves the data in the row being moved to the column index of the row being replaced. This method is used by ColumnMove in SpreadView when the developer chooses not to move content.
		/// </summary>
		/// <param name="fromIndex">the row index to move</param>
		/// <param name="toIndex">the index to move the row to</param>
		/// <param name="moveContent">whether to add a row at the source index, use <code>true</code> for MoveRows in which case rowCount=1</param>
		/// <include file='RalraNo/SheetView.uex' path='Docs/MoveRow/Method/*'/>
		public virtual void MoveRow(int fromIndex, int toIndex, bool moveContent)
		{
			if (fromIndex == toIndex)
			{
				return;
			}
			bool hasTables = (tableRanges3.p_b > 0);
			if (hasTables && tableRanges3.m_ag(fromIndex, -1, toIndex, -1, 1, -1))
			{
				throw new InvalidOperationException(global::SpreadResources.Strings.GetString("SheetView.MoveRow.HaveTableNotSupportMoveIndex"));
			}
			if (!moveContent && hasTables)
			{
				throw new NotSupportedException(global::SpreadResources.Strings.GetString("SheetView.MoveRow.HaveTableNotSupportMoveIndex"));
			}
			if (!moveContent && this.worksheet.p_i.IsMovingRangeContainsOrIntersectsOutline(Math.Min(fromIndex, toIndex), Math.Max(fromIndex, toIndex), true))
			{
				return;
			}
			try
			{
				actionScopes.Push(global::ChartMode.RowMove);
				DrawingContainer.m_ag(fromIndex, -1, -1, -1, 1, 0);
				MoveRowCore(fromIndex, toIndex, moveContent, true, true, false);
				DrawingContainer.m_ad(fromIndex, toIndex, 1);
			}
			finally
			{
				actionScopes.Pop();
			}
		}

		/// <summary>
		/// Moves one view row. Both indexes must lie in 0..RowCount-1. With the runtime restriction
		/// active, rows may not cross the boundary between data rows and empty rows. Also keeps
		/// dragStartRow pointing at the same logical row.
		/// </summary>
		private void MoveRowCore(int fromIndex, int toIndex, bool moveContent, bool fireChangedEvent, bool selectedBlock, bool process3d = false)
		{
			isMoveInProgress = true;

			int delta;
			int rowCount = RowCount;
			string invalidFromIndex = "Invalid fromIndex (must be between {0} and {1}).";
			string invalidToIndex = "Invalid toIndex (must be between {0} and {1}).";
			string crossSpannedCellMessage = "Cannot move range over part of a spanned cell.";
			string cantMovingEmptyBeforeDataMessage = "Rows are restricted -- cannot move a row containing no data before a row containing data.";
			string cantMovingDataAfterEmpty = "Rows are restricted -- cannot move a row containing data after a row containing no data.";
			int active = dragStartRow;

			invalidFromIndex = global::ResourceHolder.Resources.GetString("Exception.InvalidFromIndex");
			invalidToIndex = global::ResourceHolder.Resources.GetString("Exception.InvalidToIndex");
			crossSpannedCellMessage = global::ResourceHolder.Resources.GetString("Exception.MoveRange.SpannedCells");
			cantMovingEmptyBeforeDataMessage = global::ResourceHolder.Resources.GetString("Exception.MoveRows.RowsRestricted.CantMoveEmptyBeforeData");
			cantMovingDataAfterEmpty = global::ResourceHolder.Resources.GetString("Exception.MoveRows.RowsRestricted.CantMoveDataAfterEmpty");

			if (fromIndex < 0 || fromIndex >= rowCount)
			{
				throw new IndexOutOfRangeException(string.Format(invalidFromIndex, 0, rowCount - 1));
			}

			if (toIndex < 0 || toIndex >= rowCount)
			{
				throw new IndexOutOfRangeException(string.Format(invalidToIndex, 0, rowCount - 1));
			}

			if (selectedBlock && RuntimeAllowFlag)
			{
				int nonEmptyRowCount = NonEmptyRowCount;
				// NonEmptyRowCount splits the sheet: indexes below it hold data, indexes from it
				// upward are empty.
				if (fromIndex >= nonEmptyRowCount && toIndex < nonEmptyRowCount)
				{
					throw new InvalidOperationException(cantMovingEmptyBeforeDataMessage);
				}
				if (fromIndex < nonEmptyRowCount && toIndex >= nonEmptyRowCount)
				{
					throw new InvalidOperationException(cantMovingDataAfterEmpty);
				}
			}

			if (fromIndex != toIndex)
			{
				Cursor current = Cursor.Current;
				this.filterLocked = true;
				try
				{
					// Chart updates are suppressed during the move. The earlier value is restored
					// only on the success path.
					bool stop = isRangeChanging;
					isRangeChanging = true;
					Cursor.Current = Cursors.WaitCursor;
					if (moveContent && Models.Data is IRangeSupport && this.ChildRelationCount == 0)
					{
						bool oldBusy = isBusy;
						try
						{
							isBusy = true;

							RalraNo spread = this.RalraNo;
							// Protection is lifted for the move unless this is a 3D move on a
							// control that lacks the Protect legacy behavior.
							bool unprotected = !process3d || spread == null || (spread.LegacyBehaviors & LegacyBehaviors.Protect) != 0;

							if (fromIndex < toIndex)
							{
								bool protect = Protect;
								if (unprotected)
									Protect = false;
								SkipDrawingUpdates = true;
								bool noCallChange = false;
								// An unbound new row that is not bound in the model is moved by
								// remapping view rows to model rows, not by copying cells.
								// noCallChange skips the insert, copy and remove steps.
								if (this.CanAddNew && this.DataModel is IUnboundRowSupport && this.AllowsUnboundNewRow)
								{
									IUnboundRowSupport unboundedModel = (IUnboundRowSupport)this.DataModel;
									if (UnBoundNewRowIndex != -1 && !unboundedModel.IsRowBound(GetModelRowFromViewRow(fromIndex)))
									{
										int movingRealRow = GetModelRowFromViewRow(fromIndex);
										for (int index1 = fromIndex; index1 < toIndex; index1++)
										{
											SetModelRowInternal(index1, GetModelRowFromViewRow(index1 + 1));
										}

										SetModelRowInternal(toIndex, movingRealRow);
										if (fromIndex == UnBoundNewRowIndex)
										{
											UnBoundNewRowIndex = toIndex;
										}
										noCallChange = true;
									}
									else
									{
										// Content move downward, in three steps. Insert a blank
										// row after the target, copy the source into it, and shift
										// the rows in between up by one. Then remove the row at
										// the target. Example from 2 to 5: insert at 6, copy 2 to
										// 6, copy 3..5 to 2..4, remove 5, and the moved row ends
										// at 5.
										AddRows(toIndex + 1, 1);
									}
								}
								else
								{
									AddRows(toIndex + 1, 1);
								}
								try
								{
									if (!noCallChange)
									{
										MoveCells(fromIndex, -1, toIndex + 1, -1, 1, -1, false, false);
										MoveCells(fromIndex + 1, -1, fromIndex, -1, toIndex - fromIndex, -1, false, false);
									}
								}
								finally
								{
									isAutoScroll = true;
									if (!noCallChange)
									{
										// The temporary row is removed even if the copy fails, so
										// the row count returns to what it was.
										RemoveRows(toIndex, 1);
									}
									isAutoScroll = false;
									SkipDrawingUpdates = false;
									if (unprotected)
										Protect = protect;
								}
							}
							else
							{
								bool protect = Protect;
								if (unprotected)
									Protect = false;
								SkipDrawingUpdates = true;
								bool noCallChange = false;
								if (this.CanAddNew && this.DataModel is IUnboundRowSupport && this.AllowsUnboundNewRow)
								{
									IUnboundRowSupport unboundedModel = (IUnboundRowSupport)this.DataModel;
									if (UnBoundNewRowIndex != -1 && !unboundedModel.IsRowBound(GetModelRowFromViewRow(fromIndex)))
									{
										int movingRealRow = GetModelRowFromViewRow(fromIndex);
										for (int index1 = fromIndex; index1 > toIndex; index1--)
										{
											SetModelRowInternal(index1, GetModelRowFromViewRow(index1 - 1));
										}
										SetModelRowInternal(toIndex, movingRealRow);
										if (fromIndex == UnBoundNewRowIndex)
										{
											UnBoundNewRowIndex = toIndex;
										}
										noCallChange = true;
									}
									else
									{
										// Content move upward. Insert a blank row at the target,
										// which pushes the source to fromIndex + 1. Copy it into
										// the target, then remove its old copy.
										AddRows(toIndex, 1);
									}
								}
								else
								{
									AddRows(toIndex, 1);
								}
								try
								{
									if (!noCallChange) MoveCells(fromIndex + 1, -1, toIndex, -1, 1, -1, false, false);
								}
								finally
								{
									isAutoScroll = true;
									if (!noCallChange) RemoveRows(fromIndex + 1, 1);
									isAutoScroll = false;
									SkipDrawingUpdates = false;
									if (unprotected)
										Protect = protect;
								}
							}
						}
						finally
						{
							isBusy = oldBusy;
						}
					}
					else
					{
						if (fromIndex < toIndex)
						{
							// A worksheet range group model is left alone here. Other group models
							// get the same insert, move and remove sequence that the content path
							// applies to cells.
							if (!(this.RangeGroupModel is WorkSheetRangeGroupModel))
							{
								this.RangeGroupModel.AddIndexes(toIndex + 1, 1, true);
								this.RangeGroupModel.Move(fromIndex, toIndex + 1, 1, true);
								this.RangeGroupModel.Move(fromIndex + 1, fromIndex, toIndex - fromIndex, true);
								this.RangeGroupModel.RemoveIndexes(toIndex, 1, true);
							}
							delta = 1;
						}
						else
						{
							if (!(this.RangeGroupModel is WorkSheetRangeGroupModel))
							{
								this.RangeGroupModel.AddIndexes(toIndex, 1, true);
								this.RangeGroupModel.Move(fromIndex + 1, toIndex, 1, true);
								this.RangeGroupModel.RemoveIndexes(fromIndex + 1, 1, true);
							}
							delta = -1;
						}

						// Rotates the view-to-model map one step at a time toward the target, then
						// puts the moving model row at the target. Example from 2 to 5: view rows
						// 2..4 take the model rows of 3..5, and row 5 takes the old model row of
						// 2.
						int oldUnboundIndex = GetModelRowFromViewRow(fromIndex);
						int currentRow = fromIndex;
						while (currentRow != toIndex)
						{
							SetModelRowInternal(currentRow, GetModelRowFromViewRow(currentRow + delta));
							currentRow += delta;
						}
						SetModelRowInternal(toIndex, oldUnboundIndex);

						FirePropertyChanged("rowIndexes");
						ReloadSparklineFormulas();
						CachedLinearRangeAxisManager.m_z(Math.Min(fromIndex, toIndex), Math.Abs(fromIndex - toIndex) + 1);
					}
					this.filterLocked = false;
					isRangeChanging = stop;
					// The changed range covers every row between the two indexes inclusive,
					// because all of them shifted.
					FireCellChangedDetail(fromIndex < toIndex ? fromIndex : toIndex, -1, Math.Abs(fromIndex - toIndex) + 1, -1);
					FireRowChangedDetail(fromIndex < toIndex ? fromIndex : toIndex, Math.Abs(fromIndex - toIndex) + 1);
				}
				finally
				{
					Cursor.Current = current;
					// The filter lock is kept for intermediate steps of a multi-row move and
					// released on the final step.
					if (this.isColorChanged) this.filterLocked = false;
				}

				// Views are repainted only after the final step of a move, and only while no batch
				// counter is raised.
				if (this.spreadViews.Count > 0 && isColorChanged && this.cachedImageIndex <= 0)
				{
					foreach (SpreadView view in this.spreadViews)
					{
						view.Owner.Invalidate();
						view.Owner.Update();
					}
				}
			}
			// A drag anchor between the two indexes shifts one place against the move direction,
			// and the anchor on the moved row follows it.
			if (active == fromIndex)
			{
				dragStartRow = toIndex;
			}
			else if (Math.Min(fromIndex, toIndex) <= active && active <= Math.Max(fromIndex, toIndex))
			{
				if (fromIndex < toIndex)
				{
					dragStartRow = active - 1;
				}
				else
				{
					dragStartRow = active + 1;
				}
			}
			else
			{
				dragStartRow = active;
			}
			isMoveInProgress = false;
		}
		#endregion

		#region Data Model

		/// <summary>
		/// Merges the first matching conditional style into result. Rich text values are reduced to
		/// plain text before matching, and empty text becomes null. Any error leaves result
		/// unmerged.
		/// </summary>
		private void ApplyConditionalFormat(int row, int column, FarPoint.Win.Spread.Model.ISheetStyleModel styles, FarPoint.Win.Spread.Model.ISheetDataModel data, StyleInfo result)
		{
			FarPoint.Win.Spread.NamedStyle conditionalStyle = null;
			if (styles is IConditionalFormatSupport)
			{
				IConditionalFormatSupport cfs = styles as IConditionalFormatSupport;
				try
				{
					object value = data.GetValue(row, column);
					// Convert Rich Edit Rtf string to text.
					if (result.CellType is FarPoint.Win.Spread.CellType.RichTextCellType)
					{
						// One static editor is created on first use and then shared by all rich
						// text cells.
						if (FarPoint.Win.Spread.CellType.RichTextCellType.MeasureEditor == null)
						{
							FarPoint.Win.Spread.CellType.RichTextCellType.MeasureEditor = new FarPoint.Win.Spread.CellType.RichTextEditor(false);
						}
						FarPoint.Win.Spread.CellType.RichTextCellType.MeasureEditor.Rtf = (string)value;
						if (FarPoint.Win.Spread.CellType.RichTextCellType.MeasureEditor.Text != null && FarPoint.Win.Spread.CellType.RichTextCellType.MeasureEditor.Text.Length > 0)
						{
							value = FarPoint.Win.Spread.CellType.RichTextCellType.MeasureEditor.Text;
						}
						else
						{
							value = null;
						}
					}
					conditionalStyle = cfs.GetValidConditionalFormat(row, column, value, data);
					if (conditionalStyle != null)
					{
						result.Merge(conditionalStyle, true);
					}
				}
				catch
				{
					// quash - leave alone...
				}
			}
		}
		#endregion

		#region ContainingViews

		/// <summary>
		/// Returns <see cref="T:FarPoint.Win.Spread.SpreadView">SpreadView</see> objects that contain this <see cref="T:FarPoint.Win.Spread.SheetView">SheetView</see>. 
		/// </summary>
		/// <include file='RalraNo/SheetView.uex' path='Docs/ContainingViews/Property/*'/>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SpreadView[] ContainingViews
		{
			// Always returns a new array, and an empty one when no view is attached, never null.
			get
			{
				SpreadView[] views;
				if (this.spreadViews.Count > 0)
				{
					views = new SpreadView[this.spreadViews.Count];
					this.spreadViews.CopyTo(views);
				}
				else
				{
					views = new SpreadView[0];
				}
				return views;
			}
		}
		#endregion

		#region Clone
		/// <summary>
		/// Gets a copy of the spreadsheet tab.
		/// </summary>
		/// <include file='RalraNo/SheetView.uex' path='Docs/Clone/Method/*'/>
		/// <example>
		/// [Visual Basic]
		/// <code>'Clones the first sheet in the control
		/// Dim copy as FarPoint.Win.Spread.SheetView = RalraNo1.Sheets(0).Clone()
		/// </code>
		/// [C#]
		/// <code>//Clones the first sheet in the control
		/// FarPoint.Win.Spread.SheetView copy = (FarPoint.Win.Spread.SheetView) RalraNo1.Sheets[0].Clone();
		/// </code>
		/// </example>
		public SheetView Clone()
		{
			// A deep copy made by binary serialization of the whole sheet through ISerializable.
			SheetView nv;
			MemoryStream stream = new MemoryStream();
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, this);
			stream.Seek((long)0, SeekOrigin.Begin);
			nv = (SheetView)formatter.Deserialize(stream);
			stream.Close();
			return nv;
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}
		#endregion
		#region VisualStyles
		/// <summary>
		/// Gets or sets the visual styles of the spreadsheet.
		/// </summary>
		/// <include file='RalraNo/SheetView.uex' path='Docs/VisualStyle/Property/*'/>
		[DefaultValue(VisualStyles.Auto)]
		[FpDescription("RalraNo.VisualStyles")]
		public VisualStyles VisualStyles
		{
			get
			{
				return visualStyle;
			}
			set
			{
				visualStyle = value;
				if (this.spreadViews.Count > 0)
				{
					foreach (SpreadView view in this.spreadViews)
					{
						// Only views currently showing this sheet are repainted. Views that have
						// it as an inactive tab are not.
						if (view.Sheets != null && view.ActiveSheetIndex > (-1) && view.ActiveSheetIndex < view.Sheets.Count && view.Sheets[view.ActiveSheetIndex] == this)
						{
							view.Invalidate();
						}
					}
				}
				FirePropertyChanged("VisualStyles");
				this.UpdatePropArray("VisualStyles", this.VisualStyles);
			}
		}
		#endregion

		#region Html export

		/// <summary>
		/// Loads the HTML add-on with the same version as this assembly. Assembly.Load throws if
		/// the add-on cannot be found.
		/// </summary>
		internal Assembly LoadHtmlAssembly()
		{
			string assemblyName_PublicKeyToken = "a5fa960294d899e7";
			string assemblyName_Version = typeof(SheetView).Assembly.GetName().Version.ToString();
			Assembly assembly = Assembly.Load("FarPoint.Win.Spread.Html, version=" + assemblyName_Version + ", Culture=neutral, PublicKeyToken=" + assemblyName_PublicKeyToken);
			return assembly;
		}

		/// <summary>
		/// Saves the contents of the control to an HTML file.
		/// </summary>
		/// <include file='RalraNo/SheetView.uex' path='Docs/SaveHtml/Method/*'/>
		/// <param name="filename">The name of the file.</param>
		public void SaveHtml(String filename)
		{
			Assembly assembly = LoadHtmlAssembly();
			if (assembly != null)
			{
				// If the export type or method is missing, the save does nothing and reports
				// nothing.
				Type exportType = assembly.GetType("FarPoint.Win.Spread.Html.Export");
				if (exportType != null)
				{
					MethodInfo saveHtmlMethod = exportType.GetMethod("SaveHtml", new Type[] { typeof(SheetView), typeof(string) });
					if (saveHtmlMethod != null)
					{
						saveHtmlMethod.Invoke(null, new object[] { this, filename });
					}
				}
			}
		}

		/// <summary>
		/// Saves the contents of the control to a stream of HTML.
		/// </summary>
		/// <include file='RalraNo/SheetView.uex' path='Docs/SaveHtmlStream/Method/*'/>
		/// <param name="stream">The stream to save the control contents into.</param>
		public void SaveHtml(Stream stream)
		{
			Assembly assembly = LoadHtmlAssembly();
			if (assembly != null)
			{
				Type exportType = assembly.GetType("FarPoint.Win.Spread.Html.Export");
				if (exportType != null)
				{
					MethodInfo saveHtmlMethod = exportType.GetMethod("SaveHtml", new Type[] { typeof(SheetView), typeof(Stream) });
					if (saveHtmlMethod != null)
					{
						saveHtmlMethod.Invoke(null, new object[] { this, stream });
					}
				}
			}
		}

		/// <summary>
		/// Saves a range from the control to an HTML file. Can be used to save multiple ranges.
		/// </summary>
		/// <include file='RalraNo/SheetView.uex' path='Docs/SaveHtmlRange/Method/*'/>
		/// <param name="row">The upper left corner of the range.</param>
		/// <param name="rowCount">The number of rows in the range.</param>
		/// <param name="column">The upper left corner of the range.</param>
		/// <param name="columnCount">The number of columns in the range.</param>
		/// <param name="rowHeaders">Set to true to save the row headers.</param>
		/// <param name="columnHeaders">Set to true to save the column headers.</param>
		/// <param name="filename">The name of the file to save the range to.</param>
		/// <example>
		/// [Visual Basic]
		/// <code>
		/// RalraNo1.ActiveSheet.SaveHtmlRange(0, 0, RalraNo1.ActiveSheet.RowCount, RalraNo1.ActiveSheet.ColumnCount, True, True, "c:\data.html")
		/// </code>
		/// [C#]
		/// <code>
		/// RalraNo1.ActiveSheet.SaveHtmlRange(0, 0, RalraNo1.ActiveSheet.RowCount, RalraNo1.ActiveSheet.ColumnCount, true, true, @"c:\data.html");
		/// </code>
		/// </example>
		public void SaveHtmlRange(int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, string filename)
		{
			SaveHtmlRange(row, column, rowCount, columnCount, rowHeaders, columnHeaders, false, filename);
		}

		/// <summary>
		/// Saves a range from the control to an HTML file. Can be used to save multiple ranges.
		/// </summary>
		/// <include file='RalraNo/SheetView.uex' path='Docs/SaveHtmlRangeColumnFooters/Method/*'/>
		/// <param name="row">The upper left corner of the range.</param>
		/// <param name="rowCount">The number of rows in the range.</param>
		/// <param name="column">The upper left corner of the range.</param>
		/// <param name="columnCount">The number of columns in the range.</param>
		/// <param name="rowHeaders">Set to true to save the row headers.</param>
		/// <param name="columnHeaders">Set to true to save the column headers.</param>
		/// <param name="columnFooter">Set to true to save the column footers.</param>
		/// <param name="filename">The name of the file to save the range to.</param>
		/// <example>
		/// [Visual Basic]
		/// <code>
		/// RalraNo1.ActiveSheet.SaveHtmlRange(0, 0, RalraNo1.ActiveSheet.RowCount, RalraNo1.ActiveSheet.ColumnCount, True, True, True, "c:\data.html")
		/// </code>
		/// [C#]
		/// <code>
		/// RalraNo1.ActiveSheet.SaveHtmlRange(0, 0, RalraNo1.ActiveSheet.RowCount, RalraNo1.ActiveSheet.ColumnCount, true, true, true, @"c:\data.html");
		/// </code>
		/// </example>
		public void SaveHtmlRange(int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, bool columnFooter, string filename)
		{
			Assembly assembly = LoadHtmlAssembly();
			if (assembly != null)
			{
				Type exportType = assembly.GetType("FarPoint.Win.Spread.Html.Export");
				if (exportType != null)
				{
					MethodInfo saveHtmlMethod = exportType.GetMethod("SaveHtmlRange", new Type[] { typeof(SheetView), typeof(int), typeof(int), typeof(int), typeof(int), typeof(bool), typeof(bool), typeof(bool), typeof(string) });
					if (saveHtmlMethod != null)
					{
						saveHtmlMethod.Invoke(null, new object[] { this, row, column, rowCount, columnCount, rowHeaders, columnHeaders, columnFooter, filename });
					}
				}
			}
		}

		/// <summary>
		/// Saves a range from the control to a stream. Can be used to save multiple ranges.
		/// </summary>
		/// <include file='RalraNo/SheetView.uex' path='Docs/SaveHtmlRangeStream/Method/*'/>
		/// <param name="row">The upper left corner of the range.</param>
		/// <param name="rowCount">The number of rows in the range.</param>
		/// <param name="column">The upper left corner of the range.</param>
		/// <param name="columnCount">The number of columns in the range.</param>
		/// <param name="rowHeaders">Set to true to save the row headers.</param>
		/// <param name="columnHeaders">Set to true to save the column headers.</param>
		/// <param name="stream">The stream to save the range into.</param>
		/// <example>
		/// [Visual Basic]
		/// <code>
		/// RalraNo1.ActiveSheet.SaveHtmlRange(0, 0, RalraNo1.ActiveSheet.RowCount, RalraNo1.ActiveSheet.ColumnCount, True, True, fs)
		/// </code>
		/// [C#]
		/// <code>
		/// RalraNo1.ActiveSheet.SaveHtmlRange(0, 0, RalraNo1.ActiveSheet.RowCount, RalraNo1.ActiveSheet.ColumnCount, true, true, fs);
		/// </code>
		/// </example>
		public void SaveHtmlRange(int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, Stream stream)
		{
			SaveHtmlRange(row, column, rowCount, columnCount, rowHeaders, columnHeaders, false, stream);
		}

		/// <summary>
		/// Saves a range from the control to a stream. Can be used to save multiple ranges.
		/// </summary>
		/// <include file='RalraNo/SheetView.uex' path='Docs/SaveHtmlRangeStream/Method/*'/>
		/// <param name="row">The upper left corner of the range.</param>
		/// <param name="rowCount">The number of rows in the range.</param>
		/// <param name="column">The upper left corner of the range.</param>
		/// <param name="columnCount">The number of columns in the range.</param>
		/// <param name="rowHeaders">Set to true to save the row headers.</param>
		/// <param name="columnHeaders">Set to true to save the column headers.</param>
		/// <param name="stream">The stream to save the range into.</param>
		/// <param name="columnFooter">Set to true to save the column footers.</param>
		/// <example>
		/// [Visual Basic]
		/// <code>
		/// RalraNo1.ActiveSheet.SaveHtmlRange(0, 0, RalraNo1.ActiveSheet.RowCount, RalraNo1.ActiveSheet.ColumnCount, True, True, True, fs)
		/// </code>
		/// [C#]
		/// <code>
		/// RalraNo1.ActiveSheet.SaveHtmlRange(0, 0, RalraNo1.ActiveSheet.RowCount, RalraNo1.ActiveSheet.ColumnCount, true, true, true, fs);
		/// </code>
		/// </example>
		public void SaveHtmlRange(int row, int column, int rowCount, int columnCount, bool rowHeaders, bool columnHeaders, bool columnFooter, Stream stream)
		{
			Assembly assembly = LoadHtmlAssembly();
			if (assembly != null)
			{
				Type exportType = assembly.GetType("FarPoint.Win.Spread.Html.Export");
				if (exportType != null)
				{
					MethodInfo saveHtmlMethod = exportType.GetMethod("SaveHtmlRange", new Type[] { typeof(SheetView), typeof(int), typeof(int), typeof(int), typeof(int), typeof(bool), typeof(bool), typeof(bool), typeof(Stream) });
					if (saveHtmlMethod != null)
					{
						saveHtmlMethod.Invoke(null, new object[] { this, row, column, rowCount, columnCount, rowHeaders, columnHeaders, columnFooter, stream });
					}
				}
			}
		}
		#endregion

		#region DataAllowAddNew
		private bool DataAllowAddNewCore
		{
			get
			{
				// In design mode the setting is kept on the custom data manager's internal flag,
				// not on the live data manager.
				if (this.RalraNo != null && (this.RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
				{
					global::CustomDataManager dataManager = (global::CustomDataManager)Worksheet.DataManager;
					return dataManager.DataAddNewInternal;
				}
				return worksheet.DataManager.DataAllowAddNew;
			}
			set
			{
				if (this.RalraNo != null && (this.RalraNo.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0)
				{
					global::CustomDataManager dataManager = (global::CustomDataManager)Worksheet.DataManager;
					dataManager.DataAddNewInternal = value;
				}
				else
				{
					worksheet.DataManager.DataAllowAddNew = value;
				}
			}
		}

		/// <summary>
		/// Allow the datasource to set the data model row count and enable adding new spreadsheet rows.
		/// </summary>
		/// <include file='RalraNo/SheetView.uex' path='Docs/DataAllowAddNew/Property/*'/>
		[DefaultValue(false)]
		[System.ComponentModel.Category("Behavior")]
		[FpDescription("SheetView.DataAllowAddNew")]
		public bool DataAllowAddNew
		{
			get
			{
				return this.DataAllowAddNewCore;
			}
			set
			{
				this.DataAllowAddNewCore = value;
				FirePropertyChanged("DataAllowAddNew");
			}
		}

		private void AddUnboundRow(int index)
		{
			// The flag is raised only while the row is added, and cleared again afterwards.
			this.isFilterBarVisible = true;
			((FarPoint.Win.Spread.Model.IUnboundRowSupport)this.dataModel).AddUnboundRows(index, 1);
			UnBoundNewRowIndex = index;
			this.isFilterBarVisible = false;
		}

		/// <summary>
		/// Unwraps an IListSource. A DataViewManager is swapped for the model's data view. Returns
		/// null when there is no data source or the result is not an IBindingList.
		/// </summary>
		internal IBindingList GetBindingList()
		{
			FarPoint.Win.Spread.Model.IDataSourceSupport dataSource = this.dataModel as FarPoint.Win.Spread.Model.IDataSourceSupport;
			IList list = null;
			if (dataSource != null)
			{
				object obj = dataSource.DataSource;
				if (obj != null)
				{
					if (obj is IListSource)
					{
						list = ((IListSource)obj).GetList();
					}
					if (list is DataViewManager)
					{
						list = dataSource.GetDataView(false);
					}
					else if (obj is IList)
					{
						list = (IList)obj;
					}
				}
			}
			return list as IBindingList;
		}

		#endregion
	}
}
