/*
 * Lets the user edit formula references by pointing at the sheet while a formula is being edited:
 * picking a range, dragging an existing reference to move it, and dragging it to resize it. It
 * also starts and continues table resizing and drag filling. UpdateFormulaRangeSelection turns a
 * pointer position into a RangeReference and passes it to SetFormulaReference. SetFormulaReference
 * builds a FormulaReference, inserts it into the active formula editor and repaints the affected
 * headers. Move and resize share state: the Begin methods store the grabbed reference in
 * InputMapHelper, a copy of its range in formulaRangeSnapshot, the panes and mouse capture. The
 * Continue methods return early until that state is set, then rebuild and merge a replacement
 * reference on each move; the Stop methods clear it and release capture.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GrapeCity.CalcEngine;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
	{
        /// <summary>
        /// Works out the range covered between the anchor cell in formulaCellLocation and the cell
        /// under the pointer, then passes it to SetFormulaReference. Hit arguments may be null;
        /// missing ones are looked up again from the offsets, using ActiveRowPane and
        /// formulaPressColumnPane.
        /// </summary>
        internal void UpdateFormulaRangeSelection(int horizontalOffset, int verticalOffset, AxisBand columnHit, SheetSegment rowHit, CellSpan hitStruct)
        {
            IFormulaEditor2 eccon = ActiveCellEditor;
            if (eccon == null)
            {
                return;
            }
            // Nothing is updated unless a range selection is in progress, so pointer moves outside
            // a selection leave the editor text alone.
            if (!hasActiveRangeSelection)
            {
                return;
            }
            if (HasDrawingLayer)
            {
                SheetView sheetView = this.GetSheetView();
                if (sheetView == null)
                {
                    return;
                }

                // An anchor of (-1, -1) produces rows 0 through RowCount - 1 with column -1, the
                // same form the code elsewhere treats as whole rows. The anchor position is then
                // ignored.
                if (formulaCellLocation.X == -1 && formulaCellLocation.Y == -1)
                {
                    bool bOmitRefA1Absolute = spreadControl._shapeRenderer.p_l;
                    // Both corners get the same relation: Null when p_l is set, AbsoluteColumn
                    // when the editor is editable, and Null otherwise.
                    RangeReference range2 = new RangeReference(0, -1, bOmitRefA1Absolute ? CellRelation.Null : eccon.IsEditable ? CellRelation.AbsoluteColumn : CellRelation.Null, sheetView.RowCount - 1, -1, bOmitRefA1Absolute ? CellRelation.Null : eccon.IsEditable ? CellRelation.AbsoluteColumn : CellRelation.Null);
                    SetFormulaReference(range2, sheetView);

                    return;
                }
                if (rowHit == null)
                {
                    rowHit = FindRowSegment(ActiveRowPane, verticalOffset, true);
                }
                if (columnHit == null)
                {
                    columnHit = FindColumnSegment(formulaPressColumnPane, horizontalOffset, true);
                }
                if (hitStruct == null)
                {
                    hitStruct = GetCellEnd(ActiveRowPane, formulaPressColumnPane, horizontalOffset, verticalOffset);
                }

                // With neither a row nor a column under the pointer there is no cell to extend the
                // range to, so the current reference is kept.
                if (rowHit == null && columnHit == null)
                {
                    return;
                }

                int num;
                int num2;
                bool fromSpan = false;
                // When hitStruct is present and p_e is neither 1 nor 2, its p_c and p_d give the
                // row and column and fromSpan is set. Otherwise the segment indexes are used, with
                // -1 standing for an axis that had no hit.
                if (hitStruct != null && hitStruct.p_e != 1 && hitStruct.p_e != 2)
                {
                    num = hitStruct.p_c;
                    num2 = hitStruct.p_d;
                    fromSpan = true;
                }
                else
                {
                    num = (rowHit == null) ? -1 : rowHit.Index;
                    num2 = (columnHit == null) ? -1 : columnHit.Index;
                }

                // formulaChangeState pins one axis to the active reference. When it is false the
                // row comes from Row2; when it is true the column comes from Column2. Only the
                // other axis then follows the pointer.
                if (formulaChangeState.HasValue)
                {
                    RangeReference reference = eccon.ActiveReference;
                    num = (!formulaChangeState.Value) ? reference.Row2 : num;
                    num2 = formulaChangeState.Value ? reference.Column2 : num2;
                }
                // X holds the anchor column and Y the anchor row. num7 and num8 become the far
                // column and far row.
                int num5 = formulaCellLocation.X;
                int num6 = formulaCellLocation.Y;
                int num7 = num2;
                int num8 = num;

                // When the pointer is over a span other than the anchor cell, each far edge at or
                // past the anchor is pushed to the span's last cell. For example, num2 = 4 with
                // p_k = 3 gives num7 = 6, so a range dragged right covers the whole span.
                if (fromSpan)
                {
                    if ((num7 != num5 || num8 != num6))
                    {
                        if (num7 >= num5)
                        {
                            num7 = num2 + hitStruct.p_k - 1;
                        }
                        if (num8 >= num6)
                        {
                            num8 = num + hitStruct.p_j - 1;
                        }
                    }
                }
                // The swaps put the smaller index first so the range is normalized whichever way
                // the pointer moved. For example, anchor row 5 and pointer row 2 give rows 2 to 5.
                // A -1 always sorts into num5 or num6.
                if (num5 > num7)
                {
                    int num9 = num5;
                    num5 = num7;
                    num7 = num9;
                }
                if (num6 > num8)
                {
                    int num10 = num6;
                    num6 = num8;
                    num8 = num10;
                }
                RangeReference range;
                bool bOmitRefA1Absolute1 = spreadControl._shapeRenderer.p_l;
                // A row of -1 after sorting gives a whole-column reference over columns num5 to
                // num7, marked AbsoluteRow under the same p_l and IsEditable rules as above.
                if (num6 == -1)
                {
                    range = new RangeReference(-1, num5, bOmitRefA1Absolute1 ? CellRelation.Null : eccon.IsEditable ? CellRelation.AbsoluteRow : CellRelation.Null, -1, num7, bOmitRefA1Absolute1 ? CellRelation.Null : eccon.IsEditable ? CellRelation.AbsoluteRow : CellRelation.Null);
                }
                else if (num5 == -1)
                {
                    // A column of -1 gives whole rows num6 to num8, marked AbsoluteColumn.
                    range = new RangeReference(num6, -1, bOmitRefA1Absolute1 ? CellRelation.Null : eccon.IsEditable ? CellRelation.AbsoluteColumn : CellRelation.Null, num8, -1, bOmitRefA1Absolute1 ? CellRelation.Null : eccon.IsEditable ? CellRelation.AbsoluteColumn : CellRelation.Null);
                }
                else
                {
                    // With both axes valid, the range is an ordinary rectangle whose two corners
                    // are both absolute when the editor is editable and p_l is not set.
                    range = new RangeReference(num6, num5, bOmitRefA1Absolute1 ? CellRelation.Null : eccon.IsEditable ? CellRelation.AbsoluteRowAndColumn : CellRelation.Null, num8, num7, bOmitRefA1Absolute1 ? CellRelation.Null : eccon.IsEditable ? CellRelation.AbsoluteRowAndColumn : CellRelation.Null
                    );
                }

                SetFormulaReference(range, sheetView);
            }
        }

        /// <summary>
        /// Makes range on refSheetView the editor's active reference. The work is skipped when both
        /// the range and the view already match. Header repainting at the end runs in every case,
        /// so headers stay highlighted while the pointer rests on the same cell.
        /// </summary>
        private void SetFormulaReference(RangeReference range, SheetView refSheetView)
        {
            IFormulaEditor2 sheetReferenceRanges = ActiveCellEditor;

            // refSheetView is dereferenced here, so it cannot be null past this point.
            if (!range.Equals(sheetReferenceRanges.ActiveReference) || !refSheetView.Equals(sheetReferenceRanges.ActiveView))
            {
                // Only data models that support expressions can yield a formula reference. For
                // others only the header repainting below happens.
                bool flag = refSheetView.DataModel is FarPoint.Win.Spread.Model.IExpressionSupport;

                if (flag)
                {
                    FarPoint.Win.Spread.Model.DefaultSheetDataModel defsh = refSheetView.DataModel as DefaultSheetDataModel;
                    // R1C1 style is taken from the data model only when it is a
                    // DefaultSheetDataModel. Any other model is treated as A1.
                    bool r1c1mode = defsh != null && defsh.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;

                    FormulaReference cellMapper = null;

                    // When IsReadOnly2 is true and p_l is false, a dynamic array reference is
                    // tried first. The worksheet is passed only when refSheetView differs from the
                    // sheet it is compared with. If IsHighlighted is false that sheet is null, so
                    // the worksheet is always passed.
                    if (sheetReferenceRanges.IsReadOnly2 && !spreadControl._shapeRenderer.p_l)
                    {
                        cellMapper = CreateFormulaReference(ref range, CellRelation.AbsoluteRowAndColumn, (refSheetView != (!sheetReferenceRanges.IsHighlighted ? null : EditingSheetView)) ? refSheetView.Worksheet : null, false);

                        // CreateFormulaReference returns null unless the range matches a dynamic
                        // array exactly. The next attempt is a structured reference to a table
                        // that contains the range's top-left cell, built relative to the active
                        // sheet's active cell.
                        if (cellMapper == null)
                        {
                            SheetView currentSheetView = ActiveSheetView;
                            int xPos = currentSheetView.ActiveRowIndex;
                            int yPos = currentSheetView.ActiveColumnIndex;

                            GrapeCity.Spreadsheet.Win.SpreadTable table = (GrapeCity.Spreadsheet.Win.SpreadTable)GrapeCity.Spreadsheet.Win.TableCommonExtensions.Get(refSheetView.Worksheet.Tables, range.Row, range.Column);
                            if (table != null)
                            {
                                cellMapper = this.GetStructuredReference(range, currentSheetView, table, xPos, yPos, r1c1mode);
                            }
                        }
                    }

                    // 一致する参照ぎ見つからないので、新しいマッパーを作成
                    if (cellMapper == null)
                    {
                        // The view that supplies the active row and column for the new reference
                        // is m_bb() when p_l is set, and ActiveSheetView otherwise.
                        SheetView defSheetView;
                        if (spreadControl._shapeRenderer.p_l)
                        {
                            defSheetView = spreadControl._shapeRenderer.m_bb();
                        }
                        else
                        {
                            defSheetView = ActiveSheetView;
                        }

                        // The fallback reference carries the range's own corner relations and no
                        // reference source. It gets the worksheet prefix under the same
                        // IsHighlighted comparison as above, this time against defSheetView.
                        cellMapper = new FormulaReference(refSheetView.RalraNo, (refSheetView != (!sheetReferenceRanges.IsHighlighted ? null : defSheetView)) ? refSheetView.Worksheet : null, (IReferenceSource)null, range, defSheetView.ActiveRowIndex, defSheetView.ActiveColumnIndex, r1c1mode, range.TopLeft.Relation, range.BottomRight.Relation);
                    }

                    // The first insertion of a pointer press passes isCtrlHeldForRange and true.
                    // formulaPointerDown is then set, so later moves in the same press insert with
                    // false, false until RefreshFormulaEditState clears the flag.
                    if (!formulaPointerDown)
                    {
                        sheetReferenceRanges.InsertReferences(new FormulaReference[] { cellMapper }, isCtrlHeldForRange, true);
                    }
                    else
                    {
                        sheetReferenceRanges.InsertReferences(new FormulaReference[] { cellMapper }, false, false);
                    }

                    // 以前のマッパーを更新する
                    RangeReference reference = sheetReferenceRanges.ActiveReference;
                    // The previous active reference is repainted and its headers invalidated
                    // before it is replaced, so its highlight is removed from the screen.
                    this.RefreshRangeReference(reference);

                    // Header invalidation depends on the form of the range. Row and Column both -1
                    // invalidate every header cell. Row -1 alone invalidates a column header run.
                    // Column -1 alone invalidates a row header run. For example, Column 3 and
                    // Column2 5 invalidate 3 column headers.
                    if (reference.Row == -1)
                    {
                        if (reference.Column == -1)
                        {
                            this.InvalidateColumnHeaderCells(-1, -1, -1, -1);
                            this.InvalidateRowHeaderCells(-1, -1, -1, -1);
                        }
                        else
                        {
                            this.IsColumnHeaderActive = true;
                            this.InvalidateColumnHeaderCells(-1, reference.Column, -1, reference.Column2 - reference.Column + 1);
                        }
                    }
                    else if (reference.Column == -1)
                    {
                        this.IsCellSelecting = true;
                        this.InvalidateRowHeaderCells(reference.Row, -1, reference.Row2 - reference.Row + 1, -1);
                    }

                    // While a column header is hovered, its columns are invalidated as well, so
                    // the hover drawing is refreshed.
                    if (HoverColumnHeaderColumn != -1)
                    {
                        this.InvalidateColumnHeaderCells(-1, reference.Column, -1, reference.Column2 - reference.Column + 1);
                    }

                    // 新しい参照を取得する
                    sheetReferenceRanges.ActiveReference = range;
                    // The new range and view are stored on the editor before RefreshRangeReference
                    // paints them.
                    sheetReferenceRanges.ActiveView = refSheetView;
                    this.RefreshRangeReference(range);

                    formulaPointerDown = true;
                }
            }

            // This repeats the header invalidation for the new range outside the change check, so
            // it also runs when the range was unchanged.
            if (range.Row == -1)
            {
                if (range.Column == -1)
                {
                    this.InvalidateColumnHeaderCells(-1, -1, -1, -1);
                    this.InvalidateRowHeaderCells(-1, -1, -1, -1);
                }
                else
                {
                    this.IsColumnHeaderActive = true;
                    this.InvalidateColumnHeaderCells(-1, range.Column, -1, range.Column2 - range.Column + 1);
                }
            }
            else if (range.Column == -1)
            {
                this.IsCellSelecting = true;
                this.InvalidateRowHeaderCells(range.Row, -1, range.Row2 - range.Row + 1, -1);
            }

            if (HoverColumnHeaderColumn != -1)
            {
                this.InvalidateColumnHeaderCells(-1, range.Column, -1, range.Column2 - range.Column + 1);
            }
        }

        /// <summary>
        /// Builds a reference to a whole dynamic array from its anchor cell. Unless
        /// isGetExpandedRange is true, it returns null when the range is not exactly the dynamic
        /// array anchored at its top-left cell. Callers treat null as "try another kind of
        /// reference".
        /// </summary>
        internal FormulaReference CreateFormulaReference(ref RangeReference range, CellRelation relation = CellRelation.AbsoluteRowAndColumn, GrapeCity.Spreadsheet.Worksheet ws = null, bool isGetExpandedRange = false)
        {
            GrapeCity.Spreadsheet.Reference reference = (GrapeCity.Spreadsheet.Reference)range;
            SheetView view = this.GetSheetView();
            GrapeCity.Spreadsheet.Worksheet worksheet = (ws == null) ? view.Worksheet : ws;
            // The range may be adjusted by ref here, and the bounds read below come from the
            // adjusted value.
            GrapeCity.Spreadsheet.Win.WorksheetExtension.RefineAccessibleReferences(worksheet, ref reference);

            int row = reference.Row;
            int column = reference.Column;
            int row2 = reference.Row2;
            int column2 = reference.Column2;

            FormulaReference mapper;
            // Active-cell offsets come from the sheet being edited when EditingSheetViewIndex is
            // set, and from the current view otherwise.
            SheetView sheetView = (EditingSheetViewIndex != -1) ? this.Sheets[EditingSheetViewIndex] : view;

            if (!isGetExpandedRange)
            {
                GrapeCity.Spreadsheet.Reference expandedRange = worksheet.GetDynamicArrayRange(row, column, false, false);

                // An empty result, or any of the four bounds differing, means the range is not a
                // whole dynamic array. For example, a 3x1 array at rows 2 to 4 rejects a range of
                // rows 2 to 3.
                if (expandedRange.IsEmpty() || (expandedRange.Row != row)
                    || (expandedRange.Column != column) || (expandedRange.Row2 != row2)
                    || (expandedRange.Column2 != column2))
                {
                    return null;
                }
            }

            // R1C1 style is read from the calculation engine here, while SetFormulaReference reads
            // it from the data model.
            bool r1c1mode = worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.R1C1;
            // The sheet prefix is left out only when no worksheet was passed and no other sheet is
            // being edited, either because none is set or because it is the active sheet.
            var sheet = ((ws == null) && ((EditingSheetViewIndex == -1) || (EditingSheetViewIndex == this.ActiveSheetIndex))) ? null : worksheet;
            // Only the top-left anchor cell is written out. The whole extent is expressed by the
            // trailing # added below.
            var refCell = new CellReference(row, column, relation);

            var formula = "";
            if (r1c1mode)
            {
                // In R1C1 mode the anchor is shifted by the negated active row and column, so the
                // text is relative to the cell being edited.
                refCell = refCell.ToRelative(-sheetView.ActiveRowIndex, -sheetView.ActiveColumnIndex);
                formula = FormulaEngine.UnparseR1C1Reference(refCell, sheet, null);
            }
            else
            {
                formula = FormulaEngine.UnparseA1Reference(refCell, sheet, null);
            }

            // The trailing # is the spreadsheet spill operator, which makes the text refer to the
            // entire dynamic array from its anchor.
            mapper = new FormulaReference(view.RalraNo, 
                (ws == null && view == this.EditingSheetView) ? null : worksheet, 
                formula + "#", 
                sheetView.ActiveRowIndex, 
                sheetView.ActiveColumnIndex, 
                r1c1mode);

            // _j is set to a one-cell range at the anchor cell, with the relation passed in.
            mapper._j = new RangeReference(refCell, refCell);

            return mapper;
        }

		/// <summary>
		/// Ends a pointer range selection. formulaChangeState and the editor's references are
		/// cleared first. If a selection was active, the text of the selected range is written into
		/// the editor and parsed. The pointer-down flag and mouse capture are reset whenever a
		/// drawing layer and sheet view exist.
		/// </summary>
		internal void RefreshFormulaEditState()
		{
            IFormulaEditor2 sheetReferenceRanges = ActiveCellEditor;
			formulaChangeState = null;

			if (sheetReferenceRanges == null)
			{
				return;
			}

			if (HasDrawingLayer)
			{
				sheetReferenceRanges.ClearReferences();
				SheetView sheetView = GetSheetView();
				if (sheetView == null)
				{
					return;
				}

                if (hasActiveRangeSelection)
				{
					RangeReference reference = sheetReferenceRanges.ActiveReference;
					int row = reference.Row;
					int column = reference.Column;
					int row2 = reference.Row2;
					int column2 = reference.Column2;

					// A whole-column reference (row -1) is widened to rows 0 through RowCount - 1,
					// and a whole-row reference likewise to all columns. With zero rows or columns
					// the -1 stays, and the check below then skips writing text.
					if (row == -1 && sheetView.RowCount > 0)
					{
						row = 0;
						row2 = sheetView.RowCount - 1;
					}
					if (column == -1 && sheetView.ColumnCount > 0)
					{
						column = 0;
						column2 = sheetView.ColumnCount - 1;
					}
					// The chained assignment clears isRowSelecting, columnScrollLocked and
					// isCellSelecting together.
					this.isRowSelecting = columnScrollLocked = this.isCellSelecting = false;
					this.hasActiveRangeSelection = false;
                    this.formulaEditStarted = true;

					if (row >= 0 && column >= 0)
					{
                        // The editor text comes from the worksheet's rich value for the range, and
                        // is parsed immediately so the references are rebuilt from it.
                        sheetReferenceRanges.SetFormulaText(((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).GetRichValue(row, column, row2, column2),
                                                             null);
                        sheetReferenceRanges.TryParse();
					}

                    // An editor without focus has its change rolled back with Undo.
                    if (!sheetReferenceRanges.ContainsFocus)
                    {
                        sheetReferenceRanges.Undo();
                    }

                    this.isCtrlHeldForRange = false;
				}

                this.formulaPointerDown = false;
				spreadControl.Capture = false;
			}
		}

		/// <summary>
		/// Repaints the ranges of every current formula reference, which erases the feedback drawn
		/// during a move or resize.
		/// </summary>
		internal void ClearPendingFormulaRanges()
		{
			RefreshRanges(this.FormulaReferences);
		}

		/// <summary>
		/// Starts dragging reference to a new position. The editor must exist and be enabled as a
		/// Control. An unfocused editor is undone before the null check on reference, so that step
		/// runs even when the method then returns without starting a drag.
		/// </summary>
		internal void BeginFormulaRangeMove(int rowPane, int columnPane, int row, int column, FormulaReference reference)
		{
            IFormulaEditor2 eccon = ActiveCellEditor;
			if (eccon == null)
				return;
			if (!((Control)(object)eccon).Enabled)
				return;
			if (!eccon.ContainsFocus)
				eccon.Undo();
			if (reference == null)
				return;

			eccon.Refresh();
			SheetView spread = GetSheetView();
			this.isFormulaActive = true;
			this.ActiveRowPane = rowPane;
			this.formulaPressColumnPane = columnPane;
			// The snapshot is the range at the start of the drag. Each move is measured against
			// it, and it is retaken only after a successful merge.
			this.formulaRangeSnapshot = reference.m_f();
			// The grab offset is the pressed cell's distance from the snapshot's top-left, clamped
			// at 0. For example, pressing row 7 of a range that starts at row 5 gives Y = 2, so
			// the range keeps that offset under the pointer.
			formulaGrabOffset.X = column - formulaRangeSnapshot.Column;
			formulaGrabOffset.Y = row - formulaRangeSnapshot.Row;
			if (formulaGrabOffset.X < 0)
				formulaGrabOffset.X = 0;
			if (formulaGrabOffset.Y < 0)
				formulaGrabOffset.Y = 0;
			this.InputMapHelper = reference;
			// Capturing the mouse keeps move events coming to the control when the pointer leaves
			// it during the drag.
			this.spreadControl.Capture = true;
		}

		/// <summary>
		/// Stops a dragging operation to move part of a formula.
		/// </summary>
		protected void StopFormulaCellRangeMoving()
		{
			// Only acts while a move is in progress. It drops the dragged reference, repaints
			// pending ranges, then undoes when the editor is unfocused or closes it when focused,
			// and reparses the text. Capture is released last.
			if (isFormulaActive)
			{
				if (InputMapHelper != null)
					InputMapHelper = null;
				this.isFormulaActive = false;
				this.ClearPendingFormulaRanges();
                IFormulaEditor2 eccon = ActiveCellEditor;
				if (!eccon.ContainsFocus)
					eccon.Undo();
				else
					eccon.Close();
				eccon.TryParse();
				spreadControl.Capture = false;
			}
		}

		/// <summary>
		/// Continues a dragging operation to move part of a formula.
		/// </summary>
		/// <param name="x">An added value</param>
		/// <param name="y">An added value</param>
		protected void ContinueFormulaCellRangeMoving (int x, int y)
		{
			// Moves the dragged reference so its top-left sits at the hit cell minus the grab
			// offset, keeping the snapshot's size. The result is kept inside the sheet, snapped to
			// a span's top-left cell, and merged into the editor when it differs from the
			// snapshot.
			if (!isFormulaActive)
				return;
			SheetView spread = GetSheetView();
			if (spread == null)
				return;
			SheetSegment rowHit = FindRowSegment(ActiveRowPane, y, true);
			AxisBand columnHit = FindColumnSegment(formulaPressColumnPane, x, true);
			CellSpan str = GetCellEnd(ActiveRowPane, formulaPressColumnPane, x, y);
            if (rowHit != null && columnHit != null)
            {
                int num1 = rowHit.Index;
                int num2 = columnHit.Index;
                int num3 = num1;
                int num4 = num2;
                if (InputMapHelper != null)
                {
                    bool isWholeRow = formulaRangeSnapshot.IsWholeRow;
                    bool isWholeColumn = formulaRangeSnapshot.IsWholeColumn;
                    // Whole-column references ignore the pointer row and whole-row references
                    // ignore the pointer column. Their size is -1, and their start is forced back
                    // to -1 below.
                    if (isWholeColumn)
                        num1 = -1;
                    if (isWholeRow)
                        num2 = -1;
                    int num5 = num1 - formulaGrabOffset.Y;
                    int num6 = num2 - formulaGrabOffset.X;
                    int num7 = !isWholeColumn ? formulaRangeSnapshot.Row2 - formulaRangeSnapshot.Row + 1 : -1;
                    int num8 = !isWholeRow ? ((int)formulaRangeSnapshot.Column2 - formulaRangeSnapshot.Column + 1) : -1;
                    if (num6 < 0)
                        num6 = 0;
                    if (num5 < 0)
                        num5 = 0;
                    // A range that would run past the last row is shifted back. For example, rows
                    // 5 to 7 (size 3), grab offset 1, pointer row 20 and RowCount 21 give a start
                    // of 19, which is moved back to 18 so the range is rows 18 to 20.
                    if (num5 + num7 > spread.RowCount)
                        num5 -= num5 + num7 - spread.RowCount;
                    if (num6 + num8 > spread.ColumnCount)
                        num6 -= num6 + num8 - spread.ColumnCount;
                    if (num7 == -1)
                        num5 = -1;
                    if (num8 == -1)
                        num6 = -1;
                    FarPoint.Win.Spread.Model.CellRange refCell = null;
                    // If the new top-left cell is in a span, the range starts at the span's
                    // top-left cell and keeps the snapshot's size.
                    if (num5 >= 0 && num6 >= 0)
                    {
                        refCell = spread.GetSpanCell(num5, num6);
                    }
                    RangeReference range;
                    if (refCell != null)
                    {
                        range = new RangeReference(refCell.Row, refCell.Column, refCell.Row + num7 - 1, refCell.Column + num8 - 1);
                    }
                    else
                    {
                        range = new RangeReference(num5, num6, num5 == -1 ? -1 : num5 + num7 - 1, num6 == -1 ? -1 : num6 + num8 - 1);
                    }
                    // Unchanged ranges are skipped, so the editor text is not rewritten on every
                    // pixel of movement.
                    if (!range.Equals(formulaRangeSnapshot))
                    {
                        IFormulaEditor2 eccon1 = ActiveCellEditor;
                        if (eccon1 != null)
                        {
                            // The dynamic array form is tried on the dragged reference's own
                            // worksheet (_k when it is a Worksheet). If that yields null, the
                            // reference is rebuilt from the dragged one by
                            // CreateFormulaRangeFromSelection.
                            var tmparea = CreateFormulaReference(ref range,
                                         CellRelation.AbsoluteRowAndColumn,
                                         (InputMapHelper._k as GrapeCity.Spreadsheet.Worksheet != null ? InputMapHelper._k as GrapeCity.Spreadsheet.Worksheet : null),
                                         false);

                            if (tmparea == null)
                            {
                                tmparea = this.CreateFormulaRangeFromSelection(spread, ref range, this.InputMapHelper,
                                         eccon1.IsReadOnly2);
                            }

                            // MergeReferences replaces the dragged reference with the new one in
                            // the editor.
                            eccon1.MergeReferences(this.InputMapHelper, tmparea);
                            if (InputMapHelper != null && eccon1.References != null)
                            {
                                // When p_o is a valid index into References, the held reference
                                // and the snapshot are re-pointed to that entry, so the next move
                                // is compared with what the editor now contains.
                                if (InputMapHelper.p_o > -1 && InputMapHelper.p_o < eccon1.References.Length)
                                {
                                    InputMapHelper = eccon1.References[InputMapHelper.p_o];
                                    formulaRangeSnapshot = InputMapHelper.m_f();
                                }
                            }
                            if (!eccon1.ContainsFocus)
                                eccon1.Undo();
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Begins a dragging operation to resize part of a formula.
		/// </summary>
		/// <param name="rowPane">The row pane in which the resizing begins.</param>
		/// <param name="columnPane">The column pane in which the resizing begins.</param>
		/// <param name="reference">The formula reference to resize.</param>
		internal void BeginFormulaRangeResize(int rowPane, int columnPane, FormulaReference reference)
		{
			// Starts resizing reference. The guards and undo are the same as for a move, but no
			// grab offset is kept: the snapshot supplies the fixed edges for every later move.
			IFormulaEditor2 eccon = ActiveCellEditor;
			if (eccon == null)
				return;
			if (!((Control)(object)eccon).Enabled)
				return;
			if (!eccon.ContainsFocus)
				eccon.Undo();
			if (reference == null)
				return;
			eccon.Refresh();
			SheetView spread = GetSheetView();
			int num1 = spread.GetModelRowFromViewRow(this.ActiveRow);
			int num2 = spread.GetModelColumnFromViewColumn(this.ActiveColumn);
			// isDragging2 marks a resize, as opposed to isFormulaActive for a move. Each Continue
			// and Stop method checks only its own flag.
			this.isDragging2 = true;
			this.ActiveRowPane = rowPane;
			this.formulaPressColumnPane = columnPane;
			this.InputMapHelper = reference;
			this.formulaRangeSnapshot = reference.m_f();
			spreadControl.Capture = true;
		}

		/// <summary>
		/// Stops a dragging operation to resize part of a formula.
		/// </summary>
		protected void StopFormulaCellRangeResizing()
		{
			// Ends a resize the same way as a move ends, except that a focused editor is left
			// open, not closed.
			if (isDragging2)
			{
				if (InputMapHelper != null)
					InputMapHelper = null;
				isDragging2 = false;
				ClearPendingFormulaRanges();
                IFormulaEditor2 eccon = ActiveCellEditor;
				if (!eccon.ContainsFocus)
					eccon.Undo();
				eccon.TryParse();
				spreadControl.Capture = false;
			}
		}

		/// <summary>
		/// Continues a dragging operation to resize part of a formula.
		/// </summary>
		/// <param name="x">An added value</param>
		/// <param name="y">An added value</param>
		protected void ContinueFormulaCellRangeResizing (int x , int y)
		{
			// Resizes the dragged reference by moving the edges that hitResult selects to the cell
			// under the pointer. The opposite edges stay fixed at the snapshot taken when the drag
			// began. The result is merged into the editor only when its bounds change.
			if (!isDragging2)
				return;
			SheetView spread1 = GetSheetView();
			if (spread1 == null)
				return;
			SheetSegment rowHit = FindRowSegment(ActiveRowPane, y, true);
			AxisBand columnHit = FindColumnSegment(formulaPressColumnPane, x, true);
			CellSpan str = GetCellEnd(ActiveRowPane, formulaPressColumnPane, x, y);
			if (rowHit != null&&columnHit!=null)
            {
				FarPoint.Win.Spread.Model.CellRange range = null;
				if (spread1.SelectionModel.Count > 0)
					range = spread1.SelectionModel[spread1.SelectionModel.Count - 1];
				int num1 = rowHit.Index;
				int num2 = columnHit.Index;
				int num3 = num1;
				int num4 = num2;
				if (InputMapHelper != null)
                {
					// Whole-column and whole-row snapshots are expanded to full index bounds so
					// the edge arithmetic below works on real indexes.
					int row = formulaRangeSnapshot.Row;
					int num5 = formulaRangeSnapshot.Row2;
					if (formulaRangeSnapshot.IsWholeColumn)
                    {
						row = 0;
						num5 = spread1.RowCount - 1;
					}
					int column1 = -1;
					int num6 = -1;
                    // In right-to-left layout the two column bounds trade places, so a column edge
                    // picked below refers to the opposite visual side.
                    if (IsRightToLeft())
                    {
						column1 = formulaRangeSnapshot.Column2;
                    }
                    else
                    {
						column1 = formulaRangeSnapshot.Column;
                    }
                    if (IsRightToLeft())
                    {
						num6 = formulaRangeSnapshot.Column;
                    }
                    else
                    {
						num6 = formulaRangeSnapshot.Column2;
                    }

					if (formulaRangeSnapshot.IsWholeRow)
                    {
						column1 = 0;
						num6 = spread1.ColumnCount - 1;
					}
					// Each case keeps one row bound and one column bound fixed. ColumnHeader moves
					// the top and left, Corner the bottom and left, Cell the top and right, and
					// Border the bottom and right. Crossing a fixed bound flips the range: for
					// example, rows 5 to 8 with the top moving and the pointer at row 10 become
					// rows 8 to 10. Any other hitResult leaves the reference as it is.
					switch (hitResult)
                    {
						case ChartDataSource.ColumnHeader:
							// A pointer index past the last row is clamped to RowCount - 1, and a
							// -1 index to 0.
							if (num1 > num5)
                            {
								if (num1 <= spread1.RowCount - 1)
                                {
									row = num5;
									num5 = num1;
								}
                                else
                                {
									row = num5;
									num5 = spread1.RowCount - 1;
								}
							}
                            else if (num1 > -1)
                            {
								row = num1;
							}
                            else
                            {
								row = 0;
							}
							if (num2 > num6)
                            {
								if (num2 <= spread1.ColumnCount - 1)
                                {
									column1 = num6;
									num6 = num2;
								}
                                else
                                {
									column1 = num6;
									num6 = spread1.ColumnCount - 1;
								}
							}
                            else if (num2 > -1)
                            {
								column1 = num2;
							}
                            else
                            {
								column1 = 0;
							}
							break;
						case ChartDataSource.Corner:
							if (num1 < row)
                            {
								if (num1 > -1)
                                {
									num5 = row;
									row = num1;
								}
                                else
                                {
									num5 = row;
									row = 0;
								}
							}
                            else if (num1 <= spread1.RowCount - 1)
                            {
								num5 = num1;
							}
                            else
                            {
								num5 = spread1.RowCount - 1;
							}
							// Columns follow the same rules as in the ColumnHeader case: the right
							// bound is fixed and the left one follows the pointer.
							if (num2 > num6)
                            {
								if (num2 <= spread1.ColumnCount - 1)
                                {
									column1 = num6;
									num6 = num2;
								}
                                else
                                {
									column1 = num6;
									num6 = spread1.ColumnCount - 1;
								}
							}
                            else if (num2 > -1)
                            {
								column1 = num2;
							}
                            else
                            {
								column1 = 0;
							}
							break;
						case ChartDataSource.Cell:
							if (num1 > num5)
                            {
								if (num1 <= spread1.RowCount - 1)
                                {
									row = num5;
									num5 = num1;
								}
                                else
                                {
									row = num5;
									num5 = spread1.RowCount - 1;
								}
							}
                            else if (num1 > -1)
                            {
								row = num1;
							}
                            else
                            {
								row = 0;
							}
							// Here the left column is fixed and the right one follows the pointer,
							// flipping when the pointer goes left of the left column.
							if (num2 < column1)
                            {
								if (num2 > -1)
                                {
									num6 = column1;
									column1 = num2;
								}
                                else
                                {
									num6 = column1;
									column1 = 0;
								}
							}
                            else if (num2 <= spread1.ColumnCount - 1)
                            {
								num6 = num2;
							}
                            else
                            {
								num6 = spread1.ColumnCount - 1;
							}
							break;
						case ChartDataSource.Border:
							if (num1 < row)
                            {
								if (num1 > -1)
                                {
									num5 = row;
									row = num1;
								}
                                else
                                {
									num5 = row;
									row = 0;
								}
							}
                            else if (num1 <= spread1.RowCount - 1)
                            {
								num5 = num1;
							}
                            else
                            {
								num5 = spread1.RowCount - 1;
							}
							if (num2 < column1)
                            {
								if (num2 > -1)
                                {
									num6 = column1;
									column1 = num2;
								}
                                else
                                {
									num6 = column1;
									column1 = 0;
								}
							}
                            else if (num2 <= spread1.ColumnCount - 1)
                            {
								num6 = num2;
							}
                            else
                            {
								num6 = spread1.ColumnCount - 1;
							}
							break;
						default:
							return;
					}
                    IFormulaEditor2 sheetReferenceRanges = ActiveCellEditor;
					if (sheetReferenceRanges != null)
                    {
						// The new range is always written with absolute rows and columns.
						// CreateFormulaRangeFromSelection replaces these relations with the ones
						// on the dragged reference.
						RangeReference range1 = new RangeReference(row, column1, CellRelation.AbsoluteRowAndColumn, num5, num6, CellRelation.AbsoluteRowAndColumn);
						// The current reference is normalized the same way as the snapshot, so a
						// whole-row reference and its full-width equivalent compare as equal.
						RangeReference range2 = this.InputMapHelper.m_f();
						int num7 = range2.Row;
						int column2 = range2.Column;
						int num8 = range2.Row2;
						int num9 = range2.Column2;
						if (num7 == -1)
                        {
							num7 = 0;
							num8 = spread1.RowCount - 1;
						}
						if (column2 == -1)
                        {
							column2 = 0;
							num9 = spread1.ColumnCount - 1;
						}
						// The comparison is with the reference currently in the editor, so a merge
						// happens only when the computed bounds actually change. The snapshot
						// itself is not retaken during a resize.
						if (row != num7 || column1 != column2 || num5 != num8 || num6 != num9)
                        {
							FormulaReference cellMapper = CreateFormulaReference(ref range1,
                                                   CellRelation.AbsoluteRowAndColumn,
                                                   (InputMapHelper._k as GrapeCity.Spreadsheet.Worksheet != null ? InputMapHelper._k as GrapeCity.Spreadsheet.Worksheet : null),
                                                   false);
                            
                            if(cellMapper == null)
                            {
								cellMapper = this.CreateFormulaRangeFromSelection(spread1, ref range1, this.InputMapHelper, sheetReferenceRanges.IsReadOnly2);
							}

							sheetReferenceRanges.MergeReferences(this.InputMapHelper, cellMapper);
							if (InputMapHelper != null && sheetReferenceRanges.References != null)
								if (InputMapHelper.p_o > -1 && InputMapHelper.p_o < sheetReferenceRanges.References.Length)
									InputMapHelper = sheetReferenceRanges.References[InputMapHelper.p_o];
						}
						if (!sheetReferenceRanges.ContainsFocus)
							sheetReferenceRanges.Undo();
					}
				}
			}
		}

        /// <summary>
        /// Builds a replacement for the dragged reference si that covers range1. Full-width ranges
        /// become whole rows and full-height ranges become whole columns. A structured table
        /// reference is tried when allowed, and otherwise a plain reference that copies si's
        /// sources, position and corner relations.
        /// </summary>
        internal FormulaReference CreateFormulaRangeFromSelection(SheetView spread, ref RangeReference range1 , FormulaReference si, bool sheetEnableAbsoluteReferences)
        {
            CellRelation topLeftRelation = range1.TopLeft.Relation;
            CellRelation bottomRightRelation = range1.BottomRight.Relation;

            bool topLeftColumnAbsolute = ((topLeftRelation & CellRelation.AbsoluteColumn) == CellRelation.AbsoluteColumn);
            bool bottomRightColumnAbsolute = ((bottomRightRelation & CellRelation.AbsoluteColumn) == CellRelation.AbsoluteColumn);

            bool topLeftRowAbsolute = ((topLeftRelation & CellRelation.AbsoluteRow) == CellRelation.AbsoluteRow);
            bool bottomRightRowAbsolute = ((bottomRightRelation & CellRelation.AbsoluteRow) == CellRelation.AbsoluteRow);

            // The column test runs first, so a range covering the whole sheet becomes whole rows.
            // For example, columns 0 to 9 of a 10-column sheet over rows 2 to 4 become rows 2 to 4
            // with column -1, keeping only each corner's AbsoluteColumn bit.
            if (range1.Column == 0 && range1.Column2 == spread.ColumnCount - 1)
            {
                range1 = new RangeReference(range1.Row, -1, topLeftColumnAbsolute ? CellRelation.AbsoluteColumn : CellRelation.Null, range1.Row2, -1, bottomRightColumnAbsolute ? CellRelation.AbsoluteColumn : CellRelation.Null);
            }
            else if (range1.Row == 0 && range1.Row2 == spread.RowCount - 1)
            {

                range1 = new RangeReference(-1, range1.Column, topLeftRowAbsolute ? CellRelation.AbsoluteRow : CellRelation.Null, -1, range1.Column2, bottomRightRowAbsolute ? CellRelation.AbsoluteRow : CellRelation.Null);
            }

            FormulaReference sourceReference = null;
            // A table reference is tried only when the flag is set and si._i is false. It is built
            // at si's p_l, p_m and p_n, and only a table that contains the range's top-left cell
            // can supply it.
            if (sheetEnableAbsoluteReferences && !si._i)
            {
                int xPos = spread.ActiveRowIndex;
                int yPos = spread.ActiveColumnIndex;

                GrapeCity.Spreadsheet.Win.SpreadTable table = (GrapeCity.Spreadsheet.Win.SpreadTable)GrapeCity.Spreadsheet.Win.TableCommonExtensions.Get(spread.Worksheet.Tables, range1.Row, range1.Column);
                if (table != null)
                {
                    sourceReference = this.GetStructuredReference(
                        range1, spread, table, si.p_l, si.p_m, si.p_n);
                }
            }

            if (sourceReference == null)
            {
                IReferenceSource referenceSource;
                IReferenceSource evalocationfromSource;
                // When si._i is set, the second reference source is left null. Otherwise it is
                // taken from si._l.
                if (si._i)
                {
                    referenceSource = si._k;
                    evalocationfromSource = null;
                }
                else
                {
                    referenceSource = si._k;
                    evalocationfromSource = si._l;
                }
                // The relations come from si._j, not from range1, so the dragged reference keeps
                // its own absolute and relative markers after the move or resize.
                sourceReference = new FormulaReference(spreadControl, referenceSource, evalocationfromSource, range1, si.p_l, si.p_m, si.p_n, si._j.TopLeft.Relation, si._j.BottomRight.Relation);
            }
            return sourceReference;
        }

		/// <summary>
		/// Starts resizing a table.
		/// </summary>
		/// <param name="rowPane"></param>
		/// <param name="columnPane"></param>
		/// <param name="row"></param>
		/// <param name="column"></param>
		protected void StartTableResizing(int rowPane, int columnPane, int row, int column)
		{
			// Starts resizing the table at row and column, if there is one. Cell editing and
			// filter bar editing must both stop successfully first; a refusal leaves nothing
			// changed.
			SheetView sheetView = this.GetSheetView();
			if (sheetView == null)
			{
				return;
			}
            FarPoint.Win.Spread.Model.ISheetSelectionModel selectionModel = sheetView.SelectionModel;
			this.ResizingTable = sheetView.GetTable(row, column);
			if (this.ResizingTable != null)
			{
				// Check if the edit mode is enabled.
				if (EditMode)
				{
					if (!StopCellEditing())
					{
						return;
					}
				}

                // Check if the edit mode is enabled.
                if (this.FilterBarEditMode)
                {
                    if (!this.StopFilterBarEditing())
                    {
                        return;
                    }
                }

                this.isTableResizing = true;
				this.TableResizeStartRow = rowPane;
				this.TableResizeStartColumn = columnPane;
                // The data range's origin is stored in the Delta fields and its row and column
                // counts in SplitHorizontalPixels and SplitVerticalPixels. ContinueTableResizing
                // reads and updates these.
                FarPoint.Win.Spread.Model.CellRange dataRange = this.ResizingTable.DataRange;
				this.TableResizeRowDelta = dataRange.Row;
				this.TableResizeColumnDelta = dataRange.Column;
				this.SplitHorizontalPixels = dataRange.RowCount;
				this.SplitVerticalPixels = dataRange.ColumnCount;

				bool rightToLeft = this.IsRightToLeft();
                Rectangle tableRect = this.GetRangeRectangle(rowPane, columnPane, dataRange);
				// The drag starts from the data range's bottom edge and its trailing side: right
				// in left-to-right layout, left in right-to-left. The last position starts at the
				// same point.
				this.tableResizeStartX = rightToLeft ? tableRect.Left : tableRect.Right;
				this.tableResizeStartY = tableRect.Bottom;
				this.tableResizeLastX = this.tableResizeStartX;
				this.tableResizeLastY = this.tableResizeStartY;

				spreadControl.Capture = true;
			}
		}

        /// <summary>
        /// Starts drag filling.
        /// </summary>
        /// <param name="rowPane">The row pane in which the drag filling begins.</param>
        /// <param name="columnPane">The column pane in which the drag filling begins.</param>
        /// <param name="row">The row in which the drag filling begins.</param>
        /// <param name="column">The column in which the drag filling begins.</param>
        protected void StartDragFilling(int rowPane, int columnPane, int row, int column)
        {
            // Starts a drag fill from the current selection. The source block is the last
            // selection range, the anchor cell expanded to its span during touch input, or the
            // anchor cell alone. The block's origin and size are stored as both the fill source
            // and the last fill area.
            SheetView sheetView = this.GetSheetView();
            if (sheetView == null)
            {
                return;
            }

            // BeginDragFill runs before the editing checks below, so it has already run even if
            // the method returns early there.
            this.BeginDragFill(false, true);
            FarPoint.Win.Spread.Model.ISheetSelectionModel selectionModel = sheetView.SelectionModel;
            int startRow;
            int startColumn;
            int rowCount;
            int columnCount;

            if (selectionModel.Count > 0)
            {
                FarPoint.Win.Spread.Model.CellRange range = selectionModel[selectionModel.Count - 1];

                if (!this.spreadControl.DragFillDataOnly && (RangeDragFillMode == DragFillMode.Default))
                {
                    // find spans that intersect selection ranges and extend those ranges to contain them entirely
                    bool anySheetElementsSet = sheetView.Models.IsAnyRowViewIndexSet()
                        || sheetView.Models.IsAnyColumnViewIndexSet();

                    // A single selected cell inside a span grows to the whole span, but only when
                    // no row or column view index is set on the sheet.
                    if (range.RowCount == 1 && range.ColumnCount == 1)
                    {
                        FarPoint.Win.Spread.Model.CellRange rNew = sheetView.SpanModel.Find(range.Row, range.Column);
                        if (!anySheetElementsSet && rNew != null && rNew.Contains(range))
                        {
                            range = rNew;
                        }
                    }
                }

                startRow = range.Row;
                startColumn = range.Column;
                rowCount = range.RowCount;
                columnCount = range.ColumnCount;
            }
            else if (IsTouchStatus && !spreadControl.DragFillDataOnly)
            {
                FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(selectionModel.AnchorRow, selectionModel.AnchorColumn, 1, 1);
                FarPoint.Win.Spread.Model.CellRange rNew = sheetView.SpanModel.Find(range.Row, range.Column);
                if (rNew != null && rNew.Contains(range))
                {
                    range = rNew;
                }
                startRow = range.Row;
                startColumn = range.Column;
                rowCount = range.RowCount;
                columnCount = range.ColumnCount;
            }
            else
            {
                startRow = selectionModel.AnchorRow;
                startColumn = selectionModel.AnchorColumn;
                rowCount = 1;
                columnCount = 1;
            }

            // Check if the edit mode is enabled.
            if (EditMode)
            {
                // If cell or filter bar editing cannot be stopped, the fill does not begin and
                // IsDragFilling stays unset.
                if (!StopCellEditing())
                {
                    return;
                }
            }

            // Check if the edit mode is enabled.
            if (this.FilterBarEditMode)
            {
                if (!this.StopFilterBarEditing())
                {
                    return;
                }
            }

            IsDragFilling = true;

            this.DragAnchorRow = rowPane;
            DragAnchorColumn = columnPane;
            // The start row and column go into FillRangeRow and act. The row count goes into
            // CachedWidth and the column count into CachedHeight. The same block seeds the
            // LastFill fields used to invalidate the fill area.
            FillRangeRow = startRow;
            act = startColumn;
            CachedWidth = rowCount;
            CachedHeight = columnCount;
            LastFillRow = startRow;
            LastFillColumn = startColumn;
            LastFillRowSpan = rowCount;
            LastFillColumnSpan = columnCount;

            InvalidateFillArea(DragAnchorRow, DragAnchorColumn, LastFillRow, LastFillColumn, LastFillRowSpan, LastFillColumnSpan);

            Owner.m_nn(ViewMode.Mode4);
        }

		/// <summary>
		/// Continues a dragging operation to resize a table.
		/// </summary>
		/// <param name="x">An added value</param>
		/// <param name="y">An added value</param>
		protected void ContinueTableResizing(int x, int y)
		{
			// Grows or shrinks the table being resized by one step each time the pointer travels
			// at least half a cell past the current start edge. The start edge then moves to the
			// hit cell's edge, so the next step is measured from there.
			SheetView sheetView = this.GetSheetView();
			if (sheetView == null)
			{
				return;
			}

            if (!this.isTableResizing)
			{
				return;
			}
			SheetSegment rowHit = this.FindRowSegment(this.TableResizeStartRow, y, true);
			AxisBand columnHit = this.FindColumnSegment(this.TableResizeStartColumn, x, true);
			CellSpan hitStruct = this.GetCellEnd(this.TableResizeStartRow, this.TableResizeStartColumn, x, y);

			int rowCount = sheetView.RowCount;
			int columnCount = sheetView.ColumnCount;
            int rows;
            int columns;
            int dataRowCount = this.ResizingTable.DataRange.RowCount;
            int dataColumnCount = this.ResizingTable.DataRange.ColumnCount;
			if (rowHit != null && columnHit != null)
			{
                int offsetX;
                int offsetY;
                int cellHeight;
                int cellWidth;
				// When hitStruct is present and p_e is neither 1 nor 2, it supplies the cell and
				// its pixel bounds. Otherwise the row and column segments do.
				if (hitStruct != null && hitStruct.p_e != 1 && hitStruct.p_e != 2)
				{
					rows = hitStruct.p_c;
					columns = hitStruct.p_d;
					offsetX = hitStruct.p_l;
					offsetY = hitStruct.p_m;
					cellHeight = hitStruct.p_q;
					cellWidth = hitStruct.p_p;
				}
				else
				{
					rows = rowHit.Index;
					columns = columnHit.Index;
                    offsetY = rowHit.Origin;
					cellHeight = rowHit.Size;
                    offsetX = columnHit.Start;
					cellWidth = columnHit.Size;
				}

				int num5 = this.tableResizeStartX;
				int num6 = this.tableResizeStartY;
				int num7 = this.tableResizeLastX;
				int num8 = this.tableResizeLastY;
				bool flag = false;
				int verticalOffset = y - num6;
				int horizontalOffset = x - num5;
				TableView table = this.ResizingTable;
				// The table keeps at least one data row, plus the header row when it is visible,
				// and at least one column.
				int MinRows = 1 + (table.HeaderRowVisible ? 1 : 0);
				int MinColumn = 1;

				bool rightToLeft = this.IsRightToLeft();

				// Moving half a cell triggers a step. For example, with a 20 pixel cell, moving up
				// 12 pixels triggers and moving 9 does not. Integer division makes the threshold 0
				// for a 1 pixel cell.
				bool rowTrigger = Math.Abs(verticalOffset) >= (cellHeight / 2);
				bool rowExtend = rowTrigger && verticalOffset < 0;
				bool rowShrink = rowTrigger && verticalOffset > 0;

				bool columnTrigger = Math.Abs(horizontalOffset) >= (cellWidth / 2);
				bool columnExtend = columnTrigger && (rightToLeft ? horizontalOffset > 0 : horizontalOffset < 0);
				bool columnShrink = columnTrigger && (rightToLeft ? horizontalOffset < 0 : horizontalOffset > 0);

                // The movement since the last position decides the axis. Mostly vertical movement
                // resizes rows, but only for a table that is not bound; everything else goes to
                // the column path.
                int num16 = x - num7;
                int num17 = y - num8;

                bool flag3 = !this.ResizingTable.BoundTable.IsBinding() &&
                    Math.Abs(num17) > Math.Abs(num16);
				if (flag3)
                {
					this.tableResizeStartX = this.tableResizeLastX;

					if (rowExtend)
                    {
						// Moving up keeps rows up to the one before the hit row, and moving down
						// includes the hit row. For example, with data starting at row 5 and the
						// pointer on row 8, up gives 3 rows and down gives 4.
						dataRowCount = Math.Max(rows - TableResizeRowDelta, MinRows);
						flag = true;
						this.tableResizeStartY = offsetY;
                    }
                    else if(rowShrink)
                    {
						dataRowCount = Math.Max(rows - TableResizeRowDelta + 1, MinRows);
						flag = true;
						this.tableResizeStartY = offsetY + cellHeight;
                    }

                }
                else	//- Evaluate Table Resizing Horizontally
                {
					this.tableResizeStartY = this.tableResizeLastY;
				 
					if (columnExtend)
                    {
						dataColumnCount = Math.Max(columns - TableResizeColumnDelta, MinColumn);
					
						flag = true;

						// In right-to-left layout the cell's trailing edge is on the left, so the
						// new start X uses the opposite side of the hit cell.
						if (rightToLeft)
                        {
							this.tableResizeStartX = offsetX + cellWidth;
                        }
                        else
                        {
							this.tableResizeStartX = offsetX;
						}
                    }
                    else if(columnShrink)
                    {
						dataColumnCount = Math.Max(columns - TableResizeColumnDelta + 1, MinColumn);
					
						flag = true;
                        if (rightToLeft)
                        {
							this.tableResizeStartX = offsetX;
                        }
                        else
                        {
							this.tableResizeStartX = offsetX + cellWidth;
						}
                    }
				}

				// The old area is invalidated before the counts are replaced and the new area
				// after, so both the shrunk and the grown extents are redrawn.
				if (flag)
                {
					this.IsResizingTable = true;
					this.InvalidateCellArea(this.TableResizeStartRow, this.TableResizeStartColumn, this.TableResizeRowDelta, this.TableResizeColumnDelta, this.SplitHorizontalPixels, this.SplitVerticalPixels);
					this.SplitHorizontalPixels = dataRowCount;
					this.SplitVerticalPixels = dataColumnCount;
					this.InvalidateCellArea(this.TableResizeStartRow, this.TableResizeStartColumn, this.TableResizeRowDelta, this.TableResizeColumnDelta, this.SplitHorizontalPixels, this.SplitVerticalPixels);
				}
			}
		}

        /// <summary>
        /// Reads a row value from wsview. Any exception from GetRowValue is swallowed and an empty
        /// string is returned in its place.
        /// </summary>
        private object TryGetCellValue(IRowLayout wsview, int row)
        {
            try
            {
                return wsview.GetRowValue(row);
            }
            catch (Exception)
            {
                return "";
            }
        }

	}
}
