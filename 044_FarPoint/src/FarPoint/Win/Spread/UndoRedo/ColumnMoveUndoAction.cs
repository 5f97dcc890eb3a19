/*
 * Records a move of one or more adjacent columns on a sheet view so that it can be redone and
 * undone. The constructors store the source column, the destination column, the column count (1 by
 * default) and the move-content flag. They then take the shape-anchor snapshot at once, so the
 * snapshot shows the layout before the move. PerformUndoAction saves the header and footer spans,
 * the auto filter and the conditional formatting over the shifted columns, and then tries the
 * move. Afterwards it updates the active cell, the selection and the move events, and rewrites
 * column and movedToColumn so that they describe the reverse move. Undo uses those rewritten
 * fields and actualMovedColumnCount to move the columns back and restore every saved state, so it
 * expects PerformUndoAction to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win.AutoFilter;

namespace FarPoint.Win.Spread.UndoRedo
{
	/// <summary>
	/// Defines an undo action that records a column move.
	/// </summary>
	public class ColumnMoveUndoAction : UndoAction
	{
		#region Fields
		/// <summary>
		/// The sheet view.
		/// </summary>
		protected SheetView sheetView;
		/// <summary>
		/// The column.
		/// </summary>
		protected int column;
		/// <summary>
		/// The count.
		/// </summary>
		protected int count;
		/// <summary>
		/// The actual moved column count.
		/// </summary>
		protected int actualMovedColumnCount;
		/// <summary>
		/// The moved to column.
		/// </summary>
		protected int movedToColumn;
		/// <summary>
		/// A value indicating whether the content is moved.
		/// </summary>
		protected bool moveContent;
		/// <summary>
		/// The saved auto filter
		/// </summary>
		private SpreadAutoFilterBase savedAutoFilter;
		/// <summary>
		/// The saved conditional format state
		/// </summary>
		private ConditionalFormatState savedConditionalFormatState;
		/// <summary>
		/// The saved column header spans
		/// </summary>
		private ArrayList savedColumnHeaderSpans;
		/// <summary>
		/// The saved column footer spans
		/// </summary>
		private ArrayList savedColumnFooterSpans;
		#endregion

		/// <summary>
		/// The saved shape anchors
		/// </summary>
		private List<ShapeAnchorComparer> savedShapeAnchors = new List<ShapeAnchorComparer>();
		/// <summary>
		/// Initializes a new instance of the <see cref="ColumnMoveUndoAction"/> class.
		/// </summary>
		/// <param name="sheetView">The sheet view.</param>
		/// <param name="column">The column.</param>
		/// <param name="movedToColumn">The moved to column.</param>
		/// <param name="moveContent">if set to <c>true</c> [move content].</param>
		public ColumnMoveUndoAction(SheetView sheetView, int column, int movedToColumn, bool moveContent)
			: base(true)
		{
			// The single-column form; count is fixed at 1 before the anchor snapshot, because
			// CaptureShapeAnchors reads column + count.
			this.sheetView = sheetView;
			this.column = column;
			this.movedToColumn = movedToColumn;
			this.moveContent = moveContent;
			this.count = 1;
			this.SaveUndoState();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ColumnMoveUndoAction"/> class.
		/// </summary>
		/// <param name="sheetView">The sheet view.</param>
		/// <param name="column">The column.</param>
		/// <param name="movedToColumn">The moved to column.</param>
		/// <param name="movedColumnCount">The moved column count.</param>
		/// <param name="moveContent">if set to <c>true</c> [move content].</param>
		public ColumnMoveUndoAction(SheetView sheetView, int column, int movedToColumn, int movedColumnCount, bool moveContent)
			: base(true)
		{
			// count must be set before SaveUndoState runs, since the shape filter uses column +
			// count.
			this.sheetView = sheetView;
			this.column = column;
			this.count = movedColumnCount;
			this.movedToColumn = movedToColumn;
			this.moveContent = moveContent;
			this.SaveUndoState();
		}
		/// <summary>
		/// Captures the anchors of the dynamically moving shapes affected by the move.
		/// </summary>
		/// <returns></returns>
		private List<ShapeAnchorComparer> CaptureShapeAnchors()
		{
			// Only shapes with DynamicMove set are considered; shapes without it are never
			// restored by Undo.
			List<ShapeAnchorComparer> list = new List<ShapeAnchorComparer>();
			foreach (FarPoint.Win.Spread.DrawingSpace.PSShape shape in this.sheetView.DrawingContainer.ContainedObjects)
			{
				if (shape.DynamicMove)
				{
					// The container's m_ac is looked up by the shape's UniqueIdentifier text, and
					// its result is passed to m_p when the shape has no stored bkd value.
					ShapeAnchor tag = sheetView.DrawingContainer.m_ac(shape.UniqueIdentifier.ToString());
					ShapeAnchor bounds = shape.bkd;

					if (bounds == null)
					{
						bounds = this.sheetView.DrawingContainer.m_p(shape, tag, 0, -1, false);
					}
					// A shape is kept when its bounds' p_f and p_b values fall between the lower
					// and upper ends of the source block and the destination, or when either value
					// equals ColumnCount + 1.
					if ((bounds.p_f >= this.column || bounds.p_f >= this.movedToColumn) && (this.column + this.count >= bounds.p_b || this.movedToColumn >= bounds.p_b)
						|| (bounds.p_b == sheetView.ColumnCount + 1 || bounds.p_f == sheetView.ColumnCount + 1))
					{
						// The m_a() result of the bounds is stored, not the bounds object itself,
						// and is paired with its shape for m_ai in Undo.
						list.Add(new ShapeAnchorComparer(shape, bounds.m_a()));
					}
				}
			}
			return list;
		}
		/// <summary>
		/// Saves the state of the undo.
		/// </summary>
		/// <returns></returns>
		protected override bool SaveUndoState()
		{
			// Runs only from the constructors, so any later redo reuses this first snapshot rather
			// than taking a new one.
			savedShapeAnchors = this.CaptureShapeAnchors();
			return true;
		}
		internal override bool ShouldSuspendView(SpreadView sender)
		{
			// When the worksheet reports that this move is not allowed, the view is not suspended;
			// otherwise the base class decides.
			if (!this.sheetView.Worksheet.CanMoveRowsOrColumns((this.column), (this.movedToColumn), this.count, false))
			{
				return false;
			}
			return base.ShouldSuspendView(sender);
		}

		/// <summary>
		/// Performs the undo redo action.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <returns></returns>
		public override bool PerformUndoAction(object sender)
		{
			SpreadView view = sender as SpreadView;
			bool flag = true;
			if (this.sheetView != null)
			{
				int columnCount = this.sheetView.ColumnCount;
				// The destination must lie outside the moved block: with column 2 and count 3,
				// destinations 2, 3 and 4 fall through to the final return false.
				if ((this.movedToColumn < this.column) || (this.movedToColumn >= (this.column + this.count)))
				{
					if ((0 <= this.column) && (this.column < columnCount) && (0 <= this.movedToColumn) && (this.movedToColumn < columnCount))
					{
						// A block that overlaps any pinned column index is refused before any
						// state is saved.
						if (view != null && view.IsPinnedColumnAvailable() && SpreadView.OverlapsPinnedIndexes((this.column), (this.column + this.count - 1), this.sheetView.GetPinnedAxisIndexes(false)))
						{
							return false;
						}
						// Header spans are copied before the move, while they still describe the
						// original layout; they are kept only when a column view index is set.
						ArrayList createdColumnHeaderSpan = null;
						if (this.sheetView.Models.ColumnHeaderSpan != null)
						{
							createdColumnHeaderSpan = new ArrayList();
							IEnumerator enumerator = this.sheetView.Models.ColumnHeaderSpan.GetEnumerator(-1, -1, -1, -1);
							while (enumerator.MoveNext())
							{
								createdColumnHeaderSpan.Add(enumerator.Current);
							}
						}
						ArrayList createdColumnFooterSpan = null;
						if (this.sheetView.Models.ColumnFooterSpan != null)
						{
							createdColumnFooterSpan = new ArrayList();
							IEnumerator enumerator = this.sheetView.Models.ColumnFooterSpan.GetEnumerator(-1, -1, -1, -1);
							while (enumerator.MoveNext())
							{
								createdColumnFooterSpan.Add(enumerator.Current);
							}
						}

						try
						{
							// The filter is copied only when its range has a row; the copy is
							// built from a fresh worksheet with the same bounds and then receives
							// the live filter's settings.
							SpreadAutoFilterBase filter = (SpreadAutoFilterBase)this.sheetView.Worksheet.AutoFilter;
							if (filter != null)
							{
								if (filter.Range.Row != -1)
								{
									GrapeCity.Spreadsheet.Reference filterRange = filter.Range;
									this.savedAutoFilter = (SpreadAutoFilterBase)WorksheetFactory.CreateWorksheet(null).CreateAutoFilter(filterRange.Row, filterRange.Column, filterRange.Row2, filterRange.Column2);
									filter.CopyToInternal(this.savedAutoFilter);
								}
							}
							// The formattings over every column the move shifts are kept for Undo.
							SheetView.CaptureConditionalFormatting(this.sheetView, ref this.savedConditionalFormatState, new List<Model.CellRange> { new Model.CellRange(-1, System.Math.Min(this.column, this.movedToColumn), -1, System.Math.Max(this.column + this.count, this.movedToColumn + 1) - System.Math.Min(this.column, this.movedToColumn)) });
							// On success, actualMovedColumnCount records the full count so that
							// Undo moves back exactly that many columns.
							if (this.sheetView.TryMoveColumns(this.column, this.movedToColumn, this.count, this.moveContent, true, true, this.Enabled))
							{
								this.actualMovedColumnCount = this.count;
								this.sheetView.RefreshSpreadViews();
							}
							else
							{
								this.actualMovedColumnCount = 0;
								flag = false;
								// A failed move clears the saved filter, so Undo will not rebuild
								// it.
								this.savedAutoFilter = null;
							}
						}
						catch (SheetView.MultipleColumnMovingException e)
						{
							// A partial move still records how many columns moved, so the active
							// cell, selection and field updates below run for that many columns,
							// while the method returns false.
							this.actualMovedColumnCount = e.ActualMovedColumnCount;
							this.savedAutoFilter = null;

							flag = false;
						}
						if (this.actualMovedColumnCount > 0)
						{
							// Moving right with column 2, count 3 and movedToColumn 7 gives
							// newMovedColumn = 7 - 3 + 1 = 5. Moving left with column 7, count 3
							// and movedToColumn 2 gives changedColumn = 7 + 3 - 1 = 9.
							int newMovedColumn = this.movedToColumn;
							int changedColumn = -1;
							if (this.column < this.movedToColumn)
							{
								newMovedColumn = System.Math.Max(0, this.movedToColumn - this.actualMovedColumnCount + 1);
							}
							else
							{
								changedColumn = this.column + this.actualMovedColumnCount - 1;
							}
							// The new active row is the first visible row found forward from row
							// 0, or row 0 when no view is given.
							int activeRow = (view != null) ? view.FindVisibleRowForward(0, false) : 0;
							bool activeCellChanged = false;
							if ((activeRow != this.sheetView.ActiveRowIndex) || (newMovedColumn != this.sheetView.ActiveColumnIndex))
							{
								bool activeCellClipped = true;
								if ((view != null) && (this.sheetView.RowCount > 0))
								{
									// RaiseLeaveCell may change activeRow and newMovedColumn
									// through ref. A true result leaves the active cell where it
									// was, and no EnterCell event is raised.
									activeCellClipped = view.Owner.RaiseLeaveCell(view, this.sheetView.ActiveRowIndex, this.sheetView.ActiveColumnIndex, ref activeRow, ref newMovedColumn);
								}
								if ((view == null) || !activeCellClipped)
								{
									this.sheetView.SetActiveCell(activeRow, newMovedColumn);
									activeCellChanged = !activeCellClipped;
								}
							}
							this.sheetView.ClearSelection();
							// The moved block is reselected as whole columns only in Normal or
							// ReadOnly mode, and only when the view, if any, allows column block
							// selection.
							if ((this.sheetView.EffectiveOperationMode == OperationMode.Normal) || (this.sheetView.EffectiveOperationMode == OperationMode.ReadOnly))
							{
								if ((view == null) || ((view.SelectionBlockFlags & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns))
								{
									this.sheetView.AddSelection(-1, newMovedColumn, -1, this.actualMovedColumnCount);
								}
							}
							if (activeCellChanged)
							{
								view.Owner.RaiseEnterCell(view, this.sheetView.ActiveRowIndex, this.sheetView.ActiveColumnIndex);
							}
							if (view != null)
							{
								// For a leftward move, invalidation starts one column left of the
								// destination, but never below 0.
								view.InvalidateColumnHeaderCells(-1, (movedToColumn < column) ? System.Math.Max((movedToColumn - 1), 0) : movedToColumn, -1, 2);
								// The event receives the original column and destination before
								// the fields are rewritten below.
								view.Owner.RaiseColumnDragMoveCompleted(view, this.column, this.actualMovedColumnCount, this.movedToColumn);
							}
							// The fields now describe the reverse move. For the rightward example,
							// movedToColumn becomes 5 and column stays 2. For the leftward
							// example, movedToColumn stays 2 and column becomes 9.
							this.movedToColumn = newMovedColumn;
							if (changedColumn > 0)
							{
								this.column = changedColumn;
							}
						}
						// The span snapshots are only committed, and the live span models only
						// cleared, when a column view index is set; otherwise Undo leaves the
						// spans alone.
						if (this.sheetView.Models.IsAnyColumnViewIndexSet())
						{
							if (createdColumnHeaderSpan != null)
							{
								savedColumnHeaderSpans = createdColumnHeaderSpan;
								this.sheetView.Models.ColumnHeaderSpan.Clear();
							}
							if (createdColumnFooterSpan != null)
							{
								savedColumnFooterSpans = createdColumnFooterSpan;
								this.sheetView.Models.ColumnFooterSpan.Clear();
							}
						}
						if (flag)
						{
							// Only a fully successful move reaches this m_nr call with
							// StateType.ColumnChange.
							this.sheetView.RalraNo?.m_nr(GrapeCity.Spreadsheet.UI.StateType.ColumnChange);
						}
						
						return flag;
					}
				}
			}
			// This is reached when there is no sheet view, when the destination is inside the
			// block, or when either index is outside 0 to ColumnCount - 1.
			return false;
		}

		/// <summary>
		/// Performs the undo redo action.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <returns></returns>
		public override bool Undo(object sender)
		{
			SpreadView view = sender as SpreadView;
			if (this.sheetView != null)
			{
				int columnCount = this.sheetView.ColumnCount;
				if ((0 <= this.column) && (this.column < columnCount) && (0 <= this.movedToColumn) && (this.movedToColumn < columnCount))
				{
					// The drawing container's x value is set to true for the duration of the undo,
					// and the finally block below always puts the saved value back.
					bool saveSuspendDrawingContainerPaintNow = this.sheetView.DrawingContainer.x;
					try
					{
						this.sheetView.DrawingContainer.x = true;
						// After a partial move, only the moved columns go back: with count 5 and 2
						// columns moved, column grows by 3 and count becomes 2.
						if (this.actualMovedColumnCount < this.count)
						{
							this.column += (this.count - this.actualMovedColumnCount);
							this.count = this.actualMovedColumnCount;
						}
						try
						{
							// The move is reversed by going from movedToColumn back to column; for
							// the rightward example that moves 3 columns from 5 to 2.
							this.sheetView.MoveColumnCore(this.movedToColumn, this.column, this.actualMovedColumnCount, this.moveContent, false, false, this.Enabled);
						}
						finally
						{
							// Conditional formatting is restored in a finally block, so it comes
							// back even when the move throws.
							SheetView.RestoreConditionalFormatting(this.savedConditionalFormatState);
						}

						int newColumn = this.column;
						int changedColumn = -1;
						int changedMovedToColumn = -1;
						// The fields are restored for a later redo. In the leftward example,
						// column 9 becomes 9 - 3 + 1 = 7. In the rightward example, movedToColumn
						// 5 becomes 5 + 3 - 1 = 7.
						if (this.movedToColumn < this.column)
						{
							newColumn = System.Math.Max(0, this.column - this.actualMovedColumnCount + 1);
							changedColumn = newColumn;
						}
						else
						{
							changedMovedToColumn = System.Math.Max(0, this.movedToColumn + this.actualMovedColumnCount - 1);
						}
						// Unlike PerformUndoAction, Undo puts the active cell at row 0 without
						// raising leave or enter events.
						this.sheetView.SetActiveCell(0, newColumn);
						this.sheetView.ClearSelection();
						if ((this.sheetView.EffectiveOperationMode == OperationMode.Normal) || (this.sheetView.EffectiveOperationMode == OperationMode.ReadOnly))
						{
							if ((view == null) || ((view.SelectionBlockFlags & SelectionBlockOptions.Columns) == SelectionBlockOptions.Columns))
							{
								this.sheetView.AddSelection(-1, newColumn, -1, this.actualMovedColumnCount);
							}
						}
						if (view != null)
						{
							// The event arguments are swapped relative to PerformUndoAction,
							// because the block is now moving from movedToColumn back to column.
							view.Owner.RaiseColumnDragMoveCompleted(view, movedToColumn, actualMovedColumnCount, column);
						}
						if (changedColumn >= 0)
						{
							this.column = changedColumn;
						}
						if (changedMovedToColumn >= 0)
						{
							this.movedToColumn = changedMovedToColumn;
						}
						// The saved header spans replace the current ones completely; Clear runs
						// first so that no span from the moved layout remains.
						Model.ISheetSpanModel spanModel = this.sheetView.Models.ColumnHeaderSpan;
						if (this.savedColumnHeaderSpans != null && spanModel != null)
						{
							spanModel.Clear();
							foreach (Model.CellRange range in this.savedColumnHeaderSpans)
							{
								spanModel.Add(range.Row, range.Column, range.RowCount, range.ColumnCount);
							}
						}
						Model.ISheetSpanModel footerSpan = this.sheetView.Models.ColumnFooterSpan;
						if (this.savedColumnFooterSpans != null && footerSpan != null)
						{
							footerSpan.Clear();
							foreach (Model.CellRange range in this.savedColumnFooterSpans)
							{
								footerSpan.Add(range.Row, range.Column, range.RowCount, range.ColumnCount);
							}
						}
					}
					finally
					{
						this.sheetView.DrawingContainer.x = saveSuspendDrawingContainerPaintNow;
					}

					// Shape anchors are restored only after the drawing container's x value has
					// been put back.
					if (savedShapeAnchors.Count != 0)
					{
						this.sheetView.DrawingContainer.m_ai(savedShapeAnchors, false);
					}
					// The current filter is deleted and rebuilt on the saved range, and then the
					// saved settings are copied onto the new filter.
					if (this.savedAutoFilter != null)
					{
						if (this.sheetView.Worksheet.AutoFilter != null)
						{
							this.sheetView.Worksheet.AutoFilter.Delete();
						}
						GrapeCity.Spreadsheet.Reference referenceRecoverRange = this.savedAutoFilter.Range;
						this.sheetView.Worksheet.Cells[referenceRecoverRange.Row, referenceRecoverRange.Column, referenceRecoverRange.Row2, referenceRecoverRange.Column2].AutoFilter(false, true);
						this.savedAutoFilter.CopyToInternal(this.sheetView.Worksheet.AutoFilter);
					
						// Marking the filter rows dirty and reporting a visibility change lets the
						// hidden state of filtered rows be reapplied; the saved copy is then
						// dropped, so a second Undo without a new PerformUndoAction will not
						// rebuild it.
						this.sheetView.Worksheet.p_i.MarkRowRangeDirty(referenceRecoverRange.Row, referenceRecoverRange.Row2);
						this.sheetView.Worksheet.p_i.NotifyRowVisibilityChangedInternal(referenceRecoverRange.Row, referenceRecoverRange.Row2, true);
						this.savedAutoFilter = null;
						this.sheetView.RefreshOwningViews();
					}
					
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			// The description is a fixed English label and is not localized.
			return "Column Move";
		}
	}
}
