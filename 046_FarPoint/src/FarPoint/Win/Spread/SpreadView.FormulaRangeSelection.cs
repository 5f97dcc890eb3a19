/*
 * Lets the user pick cell ranges with the mouse while a formula is being typed, and move or resize
 * the ranges already shown in that formula. UpdateFormulaSelection (called directly or through
 * SelectFormulaCell) hit-tests the pointer, builds a RangeReference between AnchorCell and the hit
 * cell, and passes it to AddFormulaReference. AddFormulaReference turns the range into a
 * FormulaReference, trying a spill reference, then a structured table reference, then a plain one,
 * and writes it into FormulaEditor. FinishFormulaSelection ends that gesture. The move and resize
 * paths each follow a Begin, Continue and Stop sequence that shares MoveStartRow/MoveStartColumn,
 * OriginalRange, ActiveRangeReference and mouse capture, and each step hands its new range to the
 * editor through MergeRanges.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.Model;
using CellRelation = GrapeCity.CalcEngine.CellRelation;
using IReferenceSource = GrapeCity.CalcEngine.IReferenceSource;
using RangeReference = GrapeCity.CalcEngine.RangeReference;
using Reference = GrapeCity.Spreadsheet.Reference;
using SpreadTable = GrapeCity.Spreadsheet.Win.SpreadTable;
using StructuredItemSpecifiers = GrapeCity.CalcEngine.StructuredItemSpecifiers;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
        /// <summary>
        /// Maps a sheet range to a structured table reference, or returns null. It returns null
        /// when the range reaches past the table's columns, or when its rows match none of the
        /// recognized spans. Column positions are passed as offsets from the table's first column,
        /// and a single column passes -1 as its end. For example, with table columns 2..6, selected
        /// columns 3..3 give offsets (1, -1), and columns 3..5 give (1, 3).
        /// </summary>
        internal FormulaReference CreateTableReference( RangeReference range,  SheetView refSheetData, SpreadTable table,  int row,  int col,  bool useR1C1) {
	        FormulaReference temp = null;

	        int startColumn = table.Range.Column;
	        int endColumn = table.Range.Column2;
	 
	        int startRow = range.Row;
	        int startCol = range.Column;
	        int endRow = range.Row2;
	        int endCol = range.Column2;

	        // A range that leaves the table's column span cannot be written as a table reference,
	        // so the caller has to fall back to a plain reference.
	        if (startCol < startColumn || endCol > endColumn) {
		        temp = null;
	        }
	        else if ((startRow == row && endRow == row) && (startRow >=table.DataRow && endRow <= table.DataRow2)) {
		        // A one-row range on the editing cell's own row, inside the data rows, uses the
		        // ThisRow item specifier instead of a row-span specifier.
		        string thisRowReference = BuildStructuredFormula(refSheetData.Worksheet, table, row, col, StructuredItemSpecifiers.ThisRow,
			        startCol - startColumn, endCol == startCol ? -1 : endCol - startColumn, !useR1C1);
		        if (thisRowReference != null) {
			        // The worksheet goes into the reference only when EditingSheetViewIndex is not
			        // -1; otherwise null is passed.
			        temp = new FormulaReference( refSheetData.RalraNo,
											((this.EditingSheetViewIndex == -1) ? null : refSheetData.Worksheet),
					        thisRowReference, row, col, useR1C1);
		        }
	        } else {
		        // Zero means no specifier matched. Each branch below sets a value only when the
		        // start and end rows exactly match one recognized combination of header, data and
		        // totals rows.
		        StructuredItemSpecifiers ssis = 0;
		        // With headers shown, table.Range.Row is the header row. Without them, DataRow is
		        // the table's first row.
		        if (table.ShowHeaders) {
			        if (startRow == table.Range.Row)
			        {
				        if (endRow == table.Range.Row)
				        {
					        // Only the header row is selected.
					        ssis = StructuredItemSpecifiers.Headers;
				        } 
				        else if (table.ShowTotals) 
				        {
					        if (endRow == table.Range.Row2) {
						        // Header row through totals row covers the whole table, so every
						        // specifier flag is combined.
						        ssis = (StructuredItemSpecifiers.All | StructuredItemSpecifiers.Headers | StructuredItemSpecifiers.Data | StructuredItemSpecifiers.Totals);
					        } 
					        else if (endRow == table.DataRow2) {
						        // Header row through the last data row, with a totals row below
						        // it, gives Headers plus Data.
						        ssis |= StructuredItemSpecifiers.Data;
						        ssis |= StructuredItemSpecifiers.Headers;
					        }
				        } else {
					        // With no totals row, header row through the last data row is already
					        // the whole table, so the full combination is used.
					        if (endRow == table.DataRow2) {
						        ssis =(StructuredItemSpecifiers.All | StructuredItemSpecifiers.Headers | StructuredItemSpecifiers.Data | StructuredItemSpecifiers.Totals);
					        }			        
				        }
			        } else if (startRow == table.DataRow) {
				        // A range starting at the first data row gets Data plus Totals only when
				        // it ends on the totals row. A data-only span stays 0 here and is handled
				        // by the data-rows branch further down.
				        if (table.ShowTotals) {
					        if (endRow == table.Range.Row2) {
						        ssis =  StructuredItemSpecifiers.Data;
						        ssis |= StructuredItemSpecifiers.Totals;
					        }
				        }
			        } else {
				        // Any other start row is recognized only when it is the totals row alone.
				        if (table.ShowTotals) {
					        if (startRow == table.Range.Row2) {
						        if (endRow == table.Range.Row2) {
							        ssis |= StructuredItemSpecifiers.Totals;
						        }
					        }
				        }
			        }
		        } else {
			        // Without a header row, the first data row through the last table row, whether
			        // that is the totals row or the last data row, is the whole table.
			        if (startRow == table.DataRow) {
				        if ((table.ShowTotals && endRow == table.Range.Row2) || (!table.ShowTotals && endRow == table.DataRow2) ) {
					        ssis = (StructuredItemSpecifiers.All | StructuredItemSpecifiers.Headers | StructuredItemSpecifiers.Data | StructuredItemSpecifiers.Totals);
				        }
			        } else {
				        // Without headers, a range that starts on a middle data row matches only
				        // when it is exactly the totals row.
				        if(table.ShowTotals) {
					        if ((startRow == table.Range.Row2) && (endRow == table.Range.Row2)) {
						        ssis |= StructuredItemSpecifiers.Totals;
					        }
				        }
			        }
		        }

		        if (ssis != 0) {
			        string rangeReference;
			        // When the range covers every column of a multi-column table, -1/-1 leaves out
			        // the column part. A single-column table always takes the else branch and
			        // passes offset 0 with end -1.
			        if (startColumn != endColumn && startCol == startColumn && endCol == endColumn) {
				        rangeReference = BuildStructuredFormula(refSheetData.Worksheet, table, row, col, ssis, -1, -1, !useR1C1);
			        } else {
				        rangeReference = BuildStructuredFormula(refSheetData.Worksheet, table, row, col, ssis, startCol - startColumn,
					        endCol == startCol ? -1 : endCol - startColumn, !useR1C1);
			        }
			        if (rangeReference != null) {
				        temp = new FormulaReference( refSheetData.RalraNo,
											((this.EditingSheetViewIndex == -1) ? null : refSheetData.Worksheet),
					        rangeReference,row,col, useR1C1);
			        }
		        } else if (startRow == table.DataRow && endRow == table.DataRow2) {
			        // Exactly the data rows with no other specifier: 0 is passed, so the reference
			        // carries no item specifier and may carry a column part.
			        String refText;
			        if (startColumn != endColumn && startCol == startColumn && endCol == endColumn) {
				        refText = BuildStructuredFormula(refSheetData.Worksheet, table, row, col, 0, -1, -1,
					        !useR1C1);
			        } else {
				        refText = BuildStructuredFormula(refSheetData.Worksheet, table, row, col, 0,
					        startCol - startColumn, endCol == startCol ? -1 : endCol - startColumn, !useR1C1);
			        }
			        if (refText != null) {
				        temp = new FormulaReference( refSheetData.RalraNo,
													((this.EditingSheetViewIndex == -1) ? null : refSheetData.Worksheet),
					        refText, row, col, useR1C1);
			        }
		        } else {
			        // Any other row span, for example part of the data rows, cannot be expressed
			        // as a table reference.
			        temp = null;
		        }
	        }
	        return temp;
        }
        
		/// <summary>
		/// Passing null for all three hit-test results makes UpdateFormulaSelection compute them
		/// itself from x and y.
		/// </summary>
		internal void SelectFormulaCell(int x, int y)
        {
	        UpdateFormulaSelection(x, y, null, null, null);
        }
        
        
        /// <summary>
        /// Builds the range from AnchorCell to the cell under (x, y) and sends it to
        /// AddFormulaReference. It returns without doing anything when there is no formula editor,
        /// when formula input is not active, when AllowInputingFormulas is false, or when there is
        /// no sheet view. Hit-test results the caller supplies are used as given, and any that are
        /// null are computed here.
        /// </summary>
        internal void UpdateFormulaSelection(int x, int y, ColumnSegment c, BandRange r, CellSpanInfo rc)
        {
            var FData = FormulaEditor;
            if (FData == null) {
                return;
            }

            if (!IsFormulaInputActive) {
                return;
            }

            if (AllowInputingFormulas == true) {
                var FActiveSheetView = GetSheetView();
                if (FActiveSheetView == null) {
                    return;
                }

                // When both AnchorCell coordinates are -1, the new reference always spans rows 0
                // through RowCount-1 with -1 as its column, whatever is under the pointer. The
                // method returns right after adding it.
                if (AnchorCell.X == -1 && AnchorCell.Y == -1) {
	                bool isSR1C1_2 = this.spreadControl.AnnotationHandler.IsEditing;
	                // While annotation editing, both corners are Absolute. Otherwise they are
	                // RowRelative only when the editor has a text selection.
	                var newRef = new RangeReference(
		                0, -1, isSR1C1_2 ? CellRelation.Absolute : ( FData.HasSelection ? CellRelation.RowRelative : CellRelation.Absolute ),
		                FActiveSheetView.RowCount - 1, -1, 
		                isSR1C1_2 ? CellRelation.Absolute : ( FData.HasSelection ? CellRelation.RowRelative : CellRelation.Absolute )
	                );
                    AddFormulaReference(newRef, FActiveSheetView);

                    return;
                }

                if (r == null) {
                    // Hit testing is relative to MoveStartRow and MoveStartColumn, which the move
                    // and resize paths also set.
                    r = GetRowHitPane(MoveStartRow, y, true);
                }

                if (c == null) {
                    c = GetColumnHitPane(MoveStartColumn, x, true);
                }

                if (rc == null) {
                     rc = GetSpanRange(MoveStartRow, MoveStartColumn, x, y);
                }

                // At least one axis has to hit. A missing axis gives -1 for that coordinate, and
                // that -1 decides which branch builds the reference below.
                if (r != null || c != null) {
                    int row, column, otherRow, otherColumn;
                    bool merge = false;

                    // A span result whose Mode is neither 1 nor 2 supplies its Level and Depth as
                    // the cell, and sets merge so the far corner can be stretched over the span.
                    if (rc != null && rc.Mode != 1 && rc.Mode != 2) {
                        row = rc.Level;
                        column = rc.Depth;
                        merge = true;
                    } else {
                        row = (r != null) ? r.Origin : -1;
                        column = (c != null) ? c.Index : -1;
                    }
                    
                    // DirectionLock pins one axis to the last recorded reference. When false, the
                    // row is taken from its Row2; when true, the column is taken from its Column2.
                    // The drag then only extends along the other axis.
                    if (this.DirectionLock.HasValue)
                    {
	                    var ref_ = FData.References;
	                    if (ref_ != null && ref_.Count > 0) {
		                    var initialRangeRef = ref_[ref_.Count - 1];

		                    row =  !this.DirectionLock.Value ? initialRangeRef.Row2 : row;
		                    column = this.DirectionLock.Value ? initialRangeRef.Column2 :  column;
	                    }
                    }

                    // otherRow/otherColumn start from the anchor, and
                    // selectedRowsCnt/selectedColumnsCnt start from the hit cell. The pairs keep
                    // these names as they are: otherRow goes with selectedRowsCnt, and otherColumn
                    // goes with selectedColumnsCnt.
                    otherRow = AnchorCell.X;
                    otherColumn = AnchorCell.Y;

                    var selectedRowsCnt = column;
                    var selectedColumnsCnt = row;

                    // For a span, the far corner grows by the span size, but only on a side at or
                    // past the anchor. For example, column 4 with rc.RowCount 2 and otherRow 1
                    // gives selectedRowsCnt 5.
                    if (merge) {
                        if (selectedRowsCnt != otherRow || selectedColumnsCnt != otherColumn)
                        {
                            if (selectedRowsCnt >= otherRow) {
                                selectedRowsCnt = column + rc.RowCount - 1;
                            }

                            if (selectedColumnsCnt >= otherColumn) {
                                selectedColumnsCnt = row + rc.ColumnCount - 1;
                            }
                        }
                    }

                    // To prevent inverted range
                    if (otherRow > selectedRowsCnt) {
                        var tmp = otherRow;
                        otherRow = selectedRowsCnt;
                        selectedRowsCnt = tmp;
                    }

                    // The same ordering is applied to the second pair, so each pair always runs
                    // from low to high.
                    if (otherColumn > selectedColumnsCnt) {
                        var tmp = otherColumn;
                        otherColumn = selectedColumnsCnt;
                        selectedColumnsCnt = tmp;
                    }
                    
                    // While annotation editing, every reference is forced to Absolute. Otherwise
                    // the corners are relative only when the editor has a text selection.
                    bool isSR1C1 = this.spreadControl.AnnotationHandler.IsEditing;
                    
                    RangeReference newRef;
                    // Each -1 axis builds a reference with -1 in that position, flagged relative
                    // only along the axis that still holds an index.
                    if (otherColumn == -1)
                    {
                        newRef = new RangeReference(
                            -1, otherRow, isSR1C1 ? CellRelation.Absolute : (FData.HasSelection ? CellRelation.ColumnRelative : CellRelation.Absolute), 
                            -1, selectedRowsCnt, isSR1C1 ? CellRelation.Absolute :(FData.HasSelection ? CellRelation.ColumnRelative : CellRelation.Absolute)
                        );

                    } else if (otherRow == -1)
                    {
                        newRef = new RangeReference(
                            otherColumn, -1, isSR1C1 ? CellRelation.Absolute : (FData.HasSelection ? CellRelation.RowRelative : CellRelation.Absolute), 
                            selectedColumnsCnt, -1, isSR1C1 ? CellRelation.Absolute : (FData.HasSelection ? CellRelation.RowRelative : CellRelation.Absolute)
                        );
                    }
                    else
                    {
                        newRef = new RangeReference(
                            otherColumn, otherRow, isSR1C1 ? CellRelation.Absolute : (FData.HasSelection ? CellRelation.Relative : CellRelation.Absolute), 
                            selectedColumnsCnt, selectedRowsCnt, isSR1C1 ? CellRelation.Absolute : (FData.HasSelection ? CellRelation.Relative : CellRelation.Absolute)
                        );
                    }
                    
                    // The same add-or-replace path is used for every pointer move, so a drag keeps
                    // updating one reference instead of adding many.
                    AddFormulaReference(newRef, FActiveSheetView);
                }
            }
        }

        /// <summary>
        /// Writes r into the formula editor unless it equals the last recorded reference on the
        /// same sheet view. The header repaint at the end runs in both cases. The first call of a
        /// gesture inserts a reference. After that, IsLastReferenceReplaced makes later calls
        /// replace the last one, so the list and the text both stay at one entry per gesture.
        /// </summary>
        private void AddFormulaReference(RangeReference r, SheetView sv)
        {
            var FData = FormulaEditor;
            if ((FData.References == null || FData.References.Count == 0 || !r.Equals(FData.References[FData.References.Count - 1])) ||
                !(sv).Equals(FData.SheetView))
            {
                // Only data models that implement IExpressionSupport get a formula reference.
                // Other models still get the header repaint at the end.
                if (sv.DataModel is IExpressionSupport)
                {
                    // useR1C1 is false when the model is not a DefaultSheetDataModel, because the
                    // null-conditional result then does not equal R1C1.
                    var useR1C1 = ( sv.DataModel as DefaultSheetDataModel )?.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;

                    FormulaReference tmp = null;
                    // Spill and table references are tried only for a multi-line editor and only
                    // when annotation editing is off.
                    if (FData.IsMultiLine && !this.spreadControl.AnnotationHandler.IsEditing) {
                        // With forceExpanding false, BuildReferenceItem returns null unless r
                        // exactly matches a dynamic array range. Null is passed as the sheet when
                        // sv is the autocomplete working sheet.
                        tmp = BuildReferenceItem(ref r, CellRelation.Relative,
                            (sv == (FData.IsAutoComplete ? CurrentWorkingSheetView : null) ? null : sv.Worksheet), false
                        );

                        if (tmp == null) {
                            var thisCellLocation = this.EditingSheetView;
                            var rowThisSheetView = thisCellLocation.ActiveRowIndex;
                            var columnThisSheetView = thisCellLocation.ActiveColumnIndex;
                            // The table is looked up at r's top-left cell, and the editing cell's
                            // active position is used for ThisRow references.
                            var table = ((GrapeCity.Spreadsheet.Worksheet) sv.Worksheet).Tables.Get(r.Row, r.Column) as SpreadTable;
                            if (table != null) {

                                tmp = CreateTableReference(r, thisCellLocation, table, rowThisSheetView, columnThisSheetView, useR1C1);
                            }
                        }
                    }

                    if (tmp == null) {
                        SheetView editingSheetView;

                        // The editing sheet view, whose active cell anchors the reference's
                        // relative position, comes from the annotation handler while an annotation
                        // is being edited.
                        if (this.spreadControl.AnnotationHandler.IsEditing)
                        {
                            editingSheetView = this.spreadControl.AnnotationHandler.GetFormulaSheetView();
                        }
                        else {
	                        editingSheetView = EditingSheetView;
                        }

                        // The sheet is left out (null) when autocomplete is on and sv is the
                        // editing sheet. The corner relations are copied from r.
                        tmp = new FormulaReference(sv.RalraNo, 
						        (sv == (FData.IsAutoComplete ? editingSheetView : null) ? null : sv.Worksheet),
                            null, r,editingSheetView.ActiveRowIndex,editingSheetView.ActiveColumnIndex, useR1C1, r.TopLeft.Relation,r.BottomRight.Relation);
                    }

                    // The first reference of a gesture is inserted using IsReplaceCommit. Later
                    // ones first drop the last list entry, so that the Add below leaves the count
                    // unchanged, and then replace the text without committing.
                    if (!IsLastReferenceReplaced) {
                        FData.ReplaceSelection(new FormulaReference[] {tmp}, IsReplaceCommit, true);
                    } else {
                        if (FData.References != null && FData.References.Count > 0) {
                             FData.References.RemoveAt(FData.References.Count - 1);
                        }

                        FData.ReplaceSelection(new FormulaReference[] {tmp}, false, false);
                    }

                    // Every recorded reference is repainted. Whole-row or whole-column references
                    // also repaint their header cells.
                    var extendedRefs = FData.References;
                    if (extendedRefs != null && extendedRefs.Count > 0)
                    {
	                    InvalidateRanges(extendedRefs);
                    
	                    foreach (var extendedRef in extendedRefs) {
                            // Row -1 with Column -1 repaints both headers completely. Row -1 alone
                            // repaints column headers Column..Column2; for example, 3..5 gives a
                            // count of 3.
                            if (extendedRef.Row == -1) {
                                if (extendedRef.Column == -1) {
                                    InvalidateColumnHeaderCells(-1, -1, -1, -1);
                                    InvalidateRowHeaderCells(-1, -1, -1, -1);
                                } else {
                                    isInitialized = true;
                                    InvalidateColumnHeaderCells(-1, extendedRef.Column, -1, extendedRef.Column2 - extendedRef.Column + 1);
                                }
                            } else {
                                // Column -1 alone sets IsRowResizing and repaints row headers
                                // Row..Row2.
                                if (extendedRef.Column == -1) {
                                    IsRowResizing = true;
                                    InvalidateRowHeaderCells(extendedRef.Row, -1, extendedRef.Row2 - extendedRef.Row + 1, -1);
                                }
                            }

                            // While ActiveHeaderIndex is not -1, column headers under every
                            // reference are repainted too.
                            if (ActiveHeaderIndex != -1 ) {
                                InvalidateColumnHeaderCells(-1, extendedRef.Column, -1, extendedRef.Column2 - extendedRef.Column + 1);
                            }
                        }
                    } 

                    if (FData.References == null) {
	                    FData.References = new List<RangeReference>();
                    }

                    // r is recorded after ReplaceSelection, and SheetView is updated, so the
                    // equality check at the top compares against this range next time.
                    FData.References.Add(r);

                    FData.SheetView = sv;
                
                    InvalidateRange(r);

				    // Setting this flag makes the next call in the same gesture replace this
				    // reference instead of appending.
				    IsLastReferenceReplaced = true;
                }
            }

            // This header repaint also runs when the reference was unchanged or the model lacks
            // expression support, with the same rules as in the loop above but for r only.
            if (r.Row == -1) {
                if (r.Column == -1) {
                    InvalidateColumnHeaderCells(-1, -1, -1, -1);
                    InvalidateRowHeaderCells(-1, -1, -1, -1);
                } else {
                    isInitialized = true;
                    InvalidateColumnHeaderCells(-1, r.Column, -1, r.Column2 - r.Column + 1);
                }
            } else {
                if (r.Column == -1) {
                    IsRowResizing = true;
                    InvalidateRowHeaderCells(r.Row, -1, r.Row2 - r.Row + 1, -1);
                }
            }

            if (ActiveHeaderIndex != -1 ) {
                InvalidateColumnHeaderCells(-1, r.Column, -1, r.Column2 - r.Column + 1);
            }
        }

        /// <summary>
        /// Builds a spill range reference when the given reference matches a dynamic array range.
        /// </summary>
        /// <param name="referenceToBeExpanded">reference to be expanded</param>
        /// <param name="cr">cell relation of the built reference</param>
        /// <param name="refSheet">sheet the reference belongs to</param>
        /// <param name="forceExpanding">for range dragging</param>
        /// <returns></returns>
        internal FormulaReference BuildReferenceItem(ref RangeReference referenceToBeExpanded
		   , CellRelation cr = CellRelation.Relative, Worksheet refSheet = null, bool forceExpanding = false)
        {
	        // The range is refined on a copy. Without refSheet, the host sheet view's worksheet is
	        // used.
	        Reference refInScope = (Reference)referenceToBeExpanded;
	        var hostView = GetSheetView();
			
	        var worksheet = refSheet ?? hostView.Worksheet;

	        worksheet.RefineAccessibleRangeReference(ref refInScope);

	        var startRow = refInScope.Row;
	        var startCol = refInScope.Column;
	        var endRow = refInScope.Row2;
	        var endCol = refInScope.Column2;
	        
	        FormulaReference tmp;
	        // Relative R1C1 text is measured from this view's active cell. It is the host view
	        // when EditingSheetViewIndex is -1, and Sheets[EditingSheetViewIndex] otherwise.
	        var editingSheetView = EditingSheetViewIndex == -1 ? hostView : Sheets[EditingSheetViewIndex];

	        // Unless forced, the refined range has to equal exactly the dynamic array range
	        // anchored at its top-left cell. For example, a spill over rows 2..5 makes a reference
	        // to rows 2..4 return null.
	        if (!forceExpanding) {
		        Reference r = worksheet.GetDynamicArrayRange(startRow, startCol, false, false);
		        if (r.IsEmpty() || r.Row != startRow || r.Column != startCol || r.Row2 != endRow || r.Column2 != endCol)
		        {
			        return null;
                }
	        }

	        // The reference style comes from the workbook set's calculation engine, not from the
	        // data model as in AddFormulaReference.
	        var useR1C1 = worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.R1C1;

	        // The sheet is left out of the text only when no refSheet was given and the editing
	        // sheet is the active one.
	        var sameWorksheetAsInitial = refSheet == null && ( EditingSheetViewIndex == -1 || EditingSheetViewIndex == ActiveSheetIndex );
	        
	        var r1c1Worksheet = sameWorksheetAsInitial ? null : worksheet;
	        // Only the top-left cell goes into the text. The trailing "#" added below marks it as
	        // a reference to the whole spill.
	        var tableRef = new GrapeCity.CalcEngine.CellReference(startRow, startCol, cr );
	        string r2text;
	        if (useR1C1) {
		        // For R1C1, the cell is first made relative to the editing sheet view's active
		        // cell.
		        tableRef = tableRef.ToRelative(editingSheetView.ActiveRowIndex, editingSheetView.ActiveColumnIndex);
		        r2text = GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(tableRef, r1c1Worksheet, null);
	        } else {
		        r2text = GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(tableRef, r1c1Worksheet, null);
	        }

	        tmp = new FormulaReference(hostView.RalraNo,
		        refSheet == null && ReferenceEquals( hostView, this.CurrentWorkingSheetView )  ? null : worksheet,
		        r2text + "#", editingSheetView.ActiveRowIndex, editingSheetView.ActiveColumnIndex, useR1C1);

	        // Range is set to the single top-left cell, not the whole spilled area.
	        tmp.Range = new RangeReference(tableRef, tableRef);

	        return tmp;
        }

        /// <summary>
        /// Ends a range-picking gesture: it inserts the picked range's rich value into the editor
        /// and resets the selection flags. DirectionLock is cleared first, even when there is no
        /// editor.
        /// </summary>
        internal void FinishFormulaSelection()
        {
	        var FData = FormulaEditor;
	        this.DirectionLock = null;
	        if (FData == null) {
		        return;
	        }

	        if (AllowInputingFormulas)
	        {
				FData.Cut();

		        var FActiveSheetView = GetSheetView();
		        if (FActiveSheetView == null) {
			        return;
		        }

		        if (IsFormulaInputActive)
		        {
			        // Reads the last recorded reference, so References must hold at least one
			        // entry when formula input is active.
			        var initialRange = FData.References[FData.References.Count - 1];

			        var initialRangeStartRow = initialRange.Row;
			        var initialRangeStartCol = initialRange.Column;
			        var initialRangeEndRow = initialRange.Row2;
			        var initialRangeEndCol = initialRange.Column2;

			        // A -1 axis is expanded to the full sheet. If the sheet has zero rows or
			        // columns, it stays -1 and the rich value step below is skipped.
			        if (initialRangeStartRow == -1 && FActiveSheetView.RowCount > 0) {
				        initialRangeStartRow = 0;
				        initialRangeEndRow = FActiveSheetView.RowCount - 1;
			        }

			        if (initialRangeStartCol == -1 && FActiveSheetView.ColumnCount > 0) {
				        initialRangeStartCol = 0;
				        initialRangeEndCol = FActiveSheetView.ColumnCount - 1;
			        }

			        // The flags are reset before the insert, and IsAwaitingRichValue is set.
			        IsSelectionStarted = IsSelectionChanged = IsSelectionFinalized = false;

			        IsFormulaInputActive = false;
			        IsAwaitingRichValue = true;

			        if (initialRangeStartRow >= 0 && initialRangeStartCol >= 0) {
				        // The worksheet's rich value for the picked range is inserted as text and
				        // then pasted.
				        var FFormulaLatestCmtActionRec = FActiveSheetView.Worksheet.GetRichValue(initialRangeStartRow,
					        initialRangeStartCol,
					        initialRangeEndRow, initialRangeEndCol);

				        FData.InsertText(FFormulaLatestCmtActionRec, null);
				        FData.Paste();
			        }

			        // An editor without focus has its edit undone.
			        if (!FData.ContainsFocus) {
				        FData.Undo();
			        }

			        IsReplaceCommit = false;
		        }

		        // Clearing this flag makes the next AddFormulaReference insert a new reference
		        // instead of replacing one. Mouse capture is also released.
		        IsLastReferenceReplaced = false;
		        spreadControl.Capture = false;
	        }
		}

		/// <summary>
		/// Refreshes the PendingFormulaRanges collection.
		/// </summary>
		internal void ReleasePendingFormulaRanges()
        {
	        this.RefreshRanges(this.PendingFormulaRanges);
        }
        
        /// <summary>
        /// Starts dragging an existing reference. It records where the reference was grabbed,
        /// inside the range, so the range keeps that offset under the pointer. The Undo for an
        /// unfocused editor runs even when refButton is null.
        /// </summary>
        internal void BeginFormulaCellRangeMove(int startRow, int startColumn, int row, int col, FormulaReference refButton)
        {
	        var FData = FormulaEditor;

	        if (FData == null || !((Control)FData).Enabled) {
		        return;
	        }

	        if (!FData.ContainsFocus) {
		        FData.Undo();
	        }

	        if (refButton == null) {
		        return;
	        }


	        FData.SelectAll();

	        var FActiveSheetView = GetSheetView();
	        IsMovingRange = true;

	        MoveStartRow = startRow;
	        MoveStartColumn = startColumn;

	        // OriginalRange holds the absolute form of the grabbed reference, and each move step
	        // compares its result against it.
	        OriginalRange = refButton.GetAbsoluteReference();

	        // The grab offset is measured from the range's top-left and never goes below 0. For
	        // example, a range at row 3, column 2 grabbed at row 5, column 4 gives X 2 and Y 2.
	        MoveOffset.X = col - OriginalRange.Column;
	        MoveOffset.Y = row - OriginalRange.Row;

	        if (MoveOffset.X < 0) {
		        MoveOffset.X = 0;
	        }
	        if (MoveOffset.Y < 0) {
		        MoveOffset.Y = 0;
	        }

	        ActiveRangeReference = refButton;

	        // Capturing the mouse keeps move events coming while the pointer is outside the
	        // control.
	        spreadControl.Capture = true;
        }

        /// <summary>
        /// Ends a move drag only while IsMovingRange is set. It releases pending ranges and
        /// finishes the editor text: Undo when the editor lacks focus, ClearSelection when it has
        /// focus, then Paste in either case.
        /// </summary>
        protected void StopFormulaCellRangeMoving() {
	        if (IsMovingRange) {
		        if (ActiveRangeReference != null) {
			        ActiveRangeReference = null;
		        }
		        IsMovingRange = false;

		        ReleasePendingFormulaRanges();

		        var FData = FormulaEditor;
		        if (!FData.ContainsFocus) {
			        FData.Undo();
		        } else {
			        FData.ClearSelection();
		        }
		        FData.Paste();

		        spreadControl.Capture = false;
	        }
        }
        /// <summary>
        /// On each pointer move during a range drag, it computes the new position of the dragged
        /// reference and merges it into the editor. Nothing happens unless both axes hit a cell.
        /// </summary>
        protected void ContinueFormulaCellRangeMoving(int x, int y) {
	        if (!IsMovingRange) {
		        return;
	        }

	        var FActiveSheetView = GetSheetView();
	        if (FActiveSheetView == null) {
		        return;
	        }

	        var rowLocation = GetRowHitPane(MoveStartRow, y, true);
	        var colLocation = GetColumnHitPane(MoveStartColumn, x, true);
	        var rc = GetSpanRange(MoveStartRow, MoveStartColumn, x, y);
	        if (rowLocation != null && colLocation != null) {

		        int row = rowLocation.Origin;
		        int column = colLocation.Index;

		        var originalRow = row;
		        var originalCol = column;

		        #region Moving formulaCellBeingResized
		        if (ActiveRangeReference != null) {
			        // A whole-row or whole-column reference keeps -1 on its full axis so it moves
			        // along one direction only.
			        bool isWholeRow = OriginalRange.IsWholeRow;
			        bool isWholeColumn = OriginalRange.IsWholeColumn;

			        if (isWholeColumn) {
				        row = -1;
			        }

			        if (isWholeRow) {
				        column = -1;
			        }

			        // The new top-left is the hit cell minus the grab offset, clamped at 0 and
			        // then pulled back so the range fits. For example, 5 rows with 100 rows in the
			        // sheet, hit row 98 and offset 1 give 97, then 95, so the range is rows
			        // 95..99.
			        int rowOffset = row - MoveOffset.Y;
			        int columnOffset = column - MoveOffset.X;
			        int numberOfRows = !isWholeColumn ? OriginalRange.Row2 - OriginalRange.Row + 1 : -1;
			        int numberOfColumns = !isWholeRow ? OriginalRange.Column2 - OriginalRange.Column + 1 : -1;

			        if (columnOffset < 0) {
				        columnOffset = 0;
			        }
			        if (rowOffset < 0) {
				        rowOffset = 0;
			        }

			        if (rowOffset + numberOfRows > FActiveSheetView.RowCount) {
				        rowOffset -= rowOffset + numberOfRows - FActiveSheetView.RowCount;
			        }

			        if (columnOffset + numberOfColumns > FActiveSheetView.ColumnCount) {
				        columnOffset -= columnOffset + numberOfColumns - FActiveSheetView.ColumnCount;
			        }

			        // A full axis is set back to -1 after clamping, so clamping never leaves a
			        // number on it.
			        if (numberOfRows == -1) {
				        rowOffset = -1;
			        }

			        if (numberOfColumns == -1) {
				        columnOffset = -1;
			        }

			        // When GetSpanCell returns a cell for the new top-left, the range is anchored
			        // at that cell's Row and Column and keeps its size.
			        var spanCell = (columnOffset < 0 || rowOffset < 0) ? null : FActiveSheetView.GetSpanCell(rowOffset, columnOffset);

			        var newRange = (spanCell != null) ?
				        new RangeReference(spanCell.Row, spanCell.Column, spanCell.Row + numberOfRows - 1, spanCell.Column + numberOfColumns - 1) :
				        new RangeReference(rowOffset, columnOffset,
					        rowOffset == -1 ? -1 : rowOffset + numberOfRows - 1,
					        columnOffset == -1 ? -1 : columnOffset + numberOfColumns - 1);


			        // Nothing changes in the editor unless the range actually moved.
			        if (!newRange.Equals(OriginalRange)) {

				        var FData = FormulaEditor;
				        if (FData != null) {

					        // try to resolve a new one to see structure reference
					        var relation = CellRelation.Relative;

					        // A spill reference is tried first, kept in the reference's own sheet.
					        // If that gives null, a moved plain or table reference is built.
					        FormulaReference tmp = BuildReferenceItem(ref newRange, relation, (ActiveRangeReference.Source as Worksheet) ?? null);

					        if (tmp == null) {
						        tmp = CreateMovedReference(FActiveSheetView, ref newRange, ActiveRangeReference, FData.IsMultiLine);
					        }

					        // After the merge, the active reference is looked up again by its
					        // SortKey2 index. OriginalRange is refreshed so the next move compares
					        // against the new position.
					        FData.MergeRanges(ActiveRangeReference, tmp);

					        if ((ActiveRangeReference != null && FData.SelectedRanges != null && ActiveRangeReference.SortKey2 > -1 && ActiveRangeReference.SortKey2 < FData.SelectedRanges.Length)) {
						        ActiveRangeReference = FData.SelectedRanges[ActiveRangeReference.SortKey2];
						        OriginalRange = ActiveRangeReference.GetAbsoluteReference();
					        }

					        // An editor without focus has its edit undone after each step.
					        if (!FData.ContainsFocus) {
						        FData.Undo();
					        }
				        }
			        }
		        }

		        #endregion
	        }
        }

        /// <summary>
        /// Starts resizing an existing reference. It sets isInitialized2, records the grab origin
        /// and the original absolute range, and captures the mouse. Unlike a move, it keeps no grab
        /// offset.
        /// </summary>
        internal void BeginFormulaCellRangeResize(int startRow, int startColumn, FormulaReference refButton)
        {
	        var FData = FormulaEditor;

	        if (FData == null || !((Control)FData).Enabled) {
		        return;
	        }

	        if (!FData.ContainsFocus) {
		        FData.Undo();
	        }

	        if (refButton == null) {
		        return;
	        }


	        FData.SelectAll();

	        var activeSheetView = GetSheetView();
	        var currentResizingCellRow = activeSheetView.GetModelRowFromViewRow(editRow);
	        var currentResizingCellColumn = activeSheetView.GetModelColumnFromViewColumn(editColumn);

			isInitialized2 = true;

	        MoveStartRow = startRow;
	        MoveStartColumn = startColumn;

	        ActiveRangeReference = refButton;
	        OriginalRange = refButton.GetAbsoluteReference();

	        spreadControl.Capture = true;
        }

        /// <summary>
        /// Ends a resize drag while isInitialized2 is set. It releases pending ranges, undoes the
        /// edit when the editor lacks focus, and then always pastes.
        /// </summary>
        protected void StopFormulaCellRangeResizing() {
	        if (isInitialized2) {
		        if (ActiveRangeReference != null) {
			        ActiveRangeReference = null;
		        }
		        isInitialized2 = false;

		        ReleasePendingFormulaRanges();

		        var FData = FormulaEditor;
		        if (!FData.ContainsFocus) {
			        FData.Undo();
		        }
		        FData.Paste();

		        spreadControl.Capture = false;
	        }
        }
        /// <summary>
        /// On each pointer move during a resize, it moves the edges picked by ActiveResizeDirection
        /// to the hit cell and merges the result. OriginalRange is not updated here, so every step
        /// starts from the range as it was when the resize began.
        /// </summary>
        protected void ContinueFormulaCellRangeResizing(int x, int y) {
	        if (!isInitialized2) {
		        return;
	        }

	        var FActiveSheetView = GetSheetView();
	        if (FActiveSheetView == null) {
		        return;
	        }

	        var rowLocation = GetRowHitPane(MoveStartRow, y, true);
	        var colLocation = GetColumnHitPane(MoveStartColumn, x, true);
	        var rc = GetSpanRange(MoveStartRow, MoveStartColumn, x, y);
	        if (rowLocation != null && colLocation != null) 
				{
			        FarPoint.Win.Spread.Model.CellRange renderingCell = null;
			        if (FActiveSheetView.SelectionModel.Count > 0) {
						renderingCell = FActiveSheetView.SelectionModel[FActiveSheetView.SelectionModel.Count-1];
			        }

			        int row = rowLocation.Origin;
			        int column = colLocation.Index;

			        var originalRow = row;
			        var originalCol = column;

			        #region Resizing formulaCellBeingResized
			        if (ActiveRangeReference != null)
					{
						// Whole-column and whole-row originals are expanded to full index ranges
						// so the edge arithmetic works on real numbers.
						var initialRefStartRow = OriginalRange.Row;
						var initialRefEndRow = OriginalRange.Row2;

						if (OriginalRange.IsWholeColumn)
						{
							initialRefStartRow = 0;
							initialRefEndRow = FActiveSheetView.RowCount - 1;
						}

						var initialRefStartCol = -1;
						var initialRefEndCol = -1;

						// In right-to-left layout, the start and end columns are taken swapped
						// from OriginalRange.
						if (IsRightToLeftLayout()) {
							initialRefStartCol = OriginalRange.Column2;
						} else {
							initialRefStartCol = OriginalRange.Column;
						}

						if (IsRightToLeftLayout()) {
							initialRefEndCol = OriginalRange.Column;
						} else {
							initialRefEndCol = OriginalRange.Column2;
						}

						if (OriginalRange.IsWholeRow)
						{
							initialRefStartCol = 0;
							initialRefEndCol = FActiveSheetView.ColumnCount - 1;
						}

						// Any direction value not handled below returns without changing anything.
						switch (ActiveResizeDirection) {
							default:
								return;
							// Rows: past the end, the range becomes old end..hit row (capped at
							// RowCount-1). Otherwise the start moves to the hit row, or to 0 when
							// it is -1. For example, rows 2..5 with hit row 8 give 5..8, and hit
							// row 3 gives 3..5. Columns follow the same rule.
							case ChartHitKind.Body:
								{
									if (row > initialRefEndRow)
									{
										if (row <= FActiveSheetView.RowCount - 1)
										{
											initialRefStartRow = initialRefEndRow;
											initialRefEndRow = row;
										}
										else
										{
											initialRefStartRow = initialRefEndRow;
											initialRefEndRow = FActiveSheetView.RowCount - 1;
										}
									}
									else if (row > -1)
									{
										initialRefStartRow = row;
									}
									else
									{
										initialRefStartRow = 0;
									}

									if (column > initialRefEndCol)
									{
										if (column <= FActiveSheetView.ColumnCount - 1)
										{
											initialRefStartCol = initialRefEndCol;
											initialRefEndCol = column;
										}
										else
										{
											initialRefStartCol = initialRefEndCol;
											initialRefEndCol = FActiveSheetView.ColumnCount - 1;
										}
									}
									else if (column > -1)
									{
										initialRefStartCol = column;
									}
									else
									{
										initialRefStartCol = 0;
									}
									break;
								}
							// Rows: above the start, the range becomes hit row..old start (or
							// 0..old start when -1). Otherwise the end moves to the hit row,
							// capped at RowCount-1. Columns follow the Body rule.
							case ChartHitKind.Footer:
								{
									if (row < initialRefStartRow)
									{
										if (row > -1)
										{
											initialRefEndRow = initialRefStartRow;
											initialRefStartRow = row;
										}
										else
										{
											initialRefEndRow = initialRefStartRow;
											initialRefStartRow = 0;
										}
									}
									else if (row <= FActiveSheetView.RowCount - 1)
									{
										initialRefEndRow = row;
									}
									else
									{
										initialRefEndRow = FActiveSheetView.RowCount - 1;
									}

									if (column > initialRefEndCol)
									{
										if (column <= FActiveSheetView.ColumnCount - 1)
										{
											initialRefStartCol = initialRefEndCol;
											initialRefEndCol = column;
										}
										else
										{
											initialRefStartCol = initialRefEndCol;
											initialRefEndCol = FActiveSheetView.ColumnCount - 1;
										}
									}
									else if (column > -1)
									{
										initialRefStartCol = column;
									}
									else
									{
										initialRefStartCol = 0;
									}
									break;
								}
							// Rows follow the Body rule. Columns: left of the start, the range
							// becomes hit column..old start (or 0 when -1). Otherwise the end
							// moves to the hit column, capped at ColumnCount-1.
							case ChartHitKind.Corner:
								{
									if (row > initialRefEndRow)
									{
										if (row <= FActiveSheetView.RowCount - 1)
										{
											initialRefStartRow = initialRefEndRow;
											initialRefEndRow = row;
										}
										else
										{
											initialRefStartRow = initialRefEndRow;
											initialRefEndRow = FActiveSheetView.RowCount - 1;
										}
									}
									else if (row > -1)
									{
										initialRefStartRow = row;
									}
									else
									{
										initialRefStartRow = 0;
									}

									if (column < initialRefStartCol)
									{
										if (column > -1)
										{
											initialRefEndCol = initialRefStartCol;
											initialRefStartCol = column;
										}
										else
										{
											initialRefEndCol = initialRefStartCol;
											initialRefStartCol = 0;
										}
									}
									else if (column <= FActiveSheetView.ColumnCount - 1)
									{
										initialRefEndCol = column;
									}
									else
									{
										initialRefEndCol = FActiveSheetView.ColumnCount - 1;
									}
									break;
								}
							// Rows and columns both follow the end-moving rule: a hit before the
							// start swaps it to the start, and otherwise the end follows the hit,
							// capped at the sheet size.
							case ChartHitKind.Border:
								{
									if (row < initialRefStartRow)
									{
										if (row > -1)
										{
											initialRefEndRow = initialRefStartRow;
											initialRefStartRow = row;
										}
										else
										{
											initialRefEndRow = initialRefStartRow;
											initialRefStartRow = 0;
										}
									}
									else if (row <= FActiveSheetView.RowCount - 1)
									{
										initialRefEndRow = row;
									}
									else
									{
										initialRefEndRow = FActiveSheetView.RowCount - 1;
									}

									if (column < initialRefStartCol)
									{
										if (column > -1)
										{
											initialRefEndCol = initialRefStartCol;
											initialRefStartCol = column;
										}
										else
										{
											initialRefEndCol = initialRefStartCol;
											initialRefStartCol = 0;
										}
									}
									else if (column <= FActiveSheetView.ColumnCount - 1)
									{
										initialRefEndCol = column;
									}
									else
									{
										initialRefEndCol = FActiveSheetView.ColumnCount - 1;
									}
									break;
								}
						}

				        var FData = FormulaEditor;
				        if (FData != null) {
					        // The new range is built with Relative corners, and BuildReferenceItem
					        // and CreateMovedReference work from it.
					        RangeReference dstRangeRef = new RangeReference(initialRefStartRow, initialRefStartCol, CellRelation.Relative, initialRefEndRow, initialRefEndCol, CellRelation.Relative);

							// The comparison is made against the active reference's current
							// absolute range, with -1 axes expanded, so an unchanged step does not
							// merge again.
							var initialRange = ActiveRangeReference.GetAbsoluteReference();

							var initialRangeStartRow = initialRange.Row;
							var initialRangeStartCol = initialRange.Column;
							var initialRangeEndRow = initialRange.Row2;
							var initialRangeEndCol = initialRange.Column2;

							if (initialRangeStartRow == -1) {
								initialRangeStartRow = 0;
								initialRangeEndRow = FActiveSheetView.RowCount - 1;
							}

							if (initialRangeStartCol == -1) {
								initialRangeStartCol = 0;
								initialRangeEndCol = FActiveSheetView.ColumnCount - 1;
							}

							if (initialRefStartRow != initialRangeStartRow ||
								initialRefStartCol != initialRangeStartCol ||
								initialRefEndRow != initialRangeEndRow ||
								initialRefEndCol != initialRangeEndCol) {
						        // try to resolve a new one to see structure reference
						        var relation = CellRelation.Relative;

						        FormulaReference tmp = BuildReferenceItem(ref dstRangeRef, relation, (ActiveRangeReference.Source as Worksheet) ?? null);

						        if (tmp == null) {
							        tmp = CreateMovedReference(FActiveSheetView, ref dstRangeRef, ActiveRangeReference, FData.IsMultiLine);
						        }

						        FData.MergeRanges(ActiveRangeReference, tmp);

						        // After the merge, the active reference is looked up again by its
						        // SortKey2 index so later steps act on the merged item.
						        if ((ActiveRangeReference != null && FData.SelectedRanges != null && ActiveRangeReference.SortKey2 > -1 && ActiveRangeReference.SortKey2 < FData.SelectedRanges.Length)) {
							        ActiveRangeReference = FData.SelectedRanges[ActiveRangeReference.SortKey2];
						        }
					        }

					        if (!FData.ContainsFocus) {
						        FData.Undo();
					        }
				        }
			        }
			        #endregion
		        }
	        }

        /// <summary>
        /// Builds the reference that replaces currentRefCell after a move or resize. A range
        /// spanning every column becomes a column -1 reference, and a range spanning every row
        /// becomes a row -1 reference, keeping the relativity of each corner. The full-width test
        /// comes first, so a range covering the whole sheet takes the column -1 form.
        /// </summary>
        internal FormulaReference CreateMovedReference(SheetView refsheetData,
         ref RangeReference range,
         FormulaReference currentRefCell, Boolean isDynamicResolving)
        {
	        var relationOfStartCell = range.TopLeft.Relation;
	        var relationOfEndCell = range.BottomRight.Relation;
	        var rowRelative = relationOfStartCell.HasFlag(CellRelation.RowRelative);
	        var rowRelative2 = relationOfEndCell.HasFlag(CellRelation.RowRelative);
	        var columnRelative = relationOfStartCell.HasFlag(CellRelation.ColumnRelative);
	        var columnRelative2 = relationOfEndCell.HasFlag(CellRelation.ColumnRelative);

	        if (range.Column == 0 && range.Column2 == refsheetData.ColumnCount - 1) {
		        range = new RangeReference(range.Row, -1, rowRelative ? CellRelation.RowRelative : CellRelation.Absolute,
			        range.Row2, -1, rowRelative2 ? CellRelation.RowRelative : CellRelation.Absolute);
	        } else if (range.Row == 0 && range.Row2 == refsheetData.RowCount - 1) {
		        range = new RangeReference(-1, range.Column, columnRelative ? CellRelation.ColumnRelative : CellRelation.Absolute,
			        -1, range.Column2, columnRelative2 ? CellRelation.ColumnRelative : CellRelation.Absolute);
	        }

	        FormulaReference tmpRefCell = null;

	        // A table reference is tried only when isDynamicResolving is set and currentRefCell is
	        // not Marked. It uses currentRefCell's Row and Column as the cell position and passes
	        // its IsAbsolute in the useR1C1 position.
	        if (isDynamicResolving && !currentRefCell.Marked) {

		        var r = refsheetData.ActiveRowIndex;
		        var c = refsheetData.ActiveColumnIndex;
		        var table = ((GrapeCity.Spreadsheet.Worksheet) refsheetData.Worksheet).Tables.Get(range.Row, range.Column) as SpreadTable;
		        if (table != null) {

			        tmpRefCell = CreateTableReference(range, refsheetData, table, currentRefCell.Row, currentRefCell.Column,
				        currentRefCell.IsAbsolute);
		        }
	        }

	        if (tmpRefCell == null) {
		        IReferenceSource refSheet, refSheet2;
		        // A Marked reference keeps only its start source. Otherwise both the start and end
		        // sources carry over.
		        if (currentRefCell.Marked) {
			        refSheet = currentRefCell.Source;
			        refSheet2 = null;
		        } else {
			        refSheet = currentRefCell.Source;
			        refSheet2 = currentRefCell.EndSource;
		        }

		        // The corner relations come from currentRefCell's old range, not from the new one,
		        // so the absolute/relative markers survive the move or resize.
		        tmpRefCell = new FormulaReference(spreadControl,
			        refSheet, refSheet2, range, currentRefCell.Row, currentRefCell.Column,
			        currentRefCell.IsAbsolute, currentRefCell.Range.TopLeft.Relation, currentRefCell.Range.BottomRight.Relation);
	        }

	        return tmpRefCell;
        }
	}
}
