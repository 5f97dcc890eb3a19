/*
 * Records a cut to the Clipboard so it can be undone and redone. PerformUndoAction does the cut
 * and stores what it removed, and Undo restores it through RestoreCutState. The cut takes one of
 * three paths, checked in this order: the active windowless object (a shape or chart), selected
 * drawing objects handled by a ClipboardCutShapeCommand, or a cell range. For a cell range,
 * SaveUndoState either builds a RangeActionsCommand that can undo the range itself or saves a copy
 * of the AutoFilter. The cut then reads the data it left on the Clipboard into fields. Undo only
 * has the state that PerformUndoAction stored, so it relies on an earlier cut made by the same
 * instance.
 */
namespace FarPoint.Win.Spread.UndoRedo {	
	#region Using directives

	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using FarPoint.Win.Spread;
	using FarPoint.Win.Spread.Chart;

	using FarPoint.Win.Spread.Model;
	using FarPoint.Win.Spread.DrawingSpace;
	using GrapeCity.Spreadsheet.Commands;
	using GrapeCity.Spreadsheet.Win.AutoFilter;
	using GrapeCity.Spreadsheet.Win;
	using GrapeCity.Spreadsheet;
	using GrapeCity.Spreadsheet.Drawing;
	using PsSpreadView = FarPoint.Win.Spread.SpreadView;
	using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;
	using PsDrawingSpreadChart = FarPoint.Win.Spread.Chart.SpreadChart;

	#endregion

	#region ClipboardCutUndoAction
	/// <summary>
	/// Represents an action that cuts to the Clipboard.
	/// </summary>
	public class ClipboardCutUndoAction : UndoAction {
		#region Fields
		/// <summary>
		/// Data validations captured before the cut when copyOptions is All or Formatting. Undo
		/// restores them itself only when no range command exists.
		/// </summary>
		private global::SheetDataSnapshot dataSnapshot;
		protected SheetView sheetView;
		protected CellRange cellRange;

		protected CellInfoRange cellInfo;
		protected TableViewClipboardInfo tableInfo;
		/// <summary>
		/// Formula snapshots keyed by string for cells that depend on the cut range. They are
		/// captured only for ClipboardCopyOptions.All and applied again on undo.
		/// </summary>
		private Dictionary<string, global::FormulaSnapshot> formulaSnapshots;
        
		protected ColumnClipInfoRange columnInfo;
		protected RowClipInfoRange rowInfo;
		protected ShapeClipboardObject shapeInfo;
		protected string shapeName;
		protected StyleInfo sheetCornerStyle;
		protected RangeGroupInfo rowRangeGroupInfo;
		protected RangeGroupInfo columnRangeGroupInfo;
		protected SpreadChartClipboardInfo chartInfo;

		/// <summary>
		/// Charts removed by the cut, filled by CutRange or AddCutChart and handed back to
		/// PasteCharts on undo. They are not serialized.
		/// </summary>
		[NonSerialized]
		private List<PsDrawingSpreadChart> cutCharts;
		/// <summary>
		/// View that performed the cut. The finally block in PerformUndoAction refreshes its
		/// volatile cells, and undo uses its owner to apply the formula snapshots.
		/// </summary>
		[NonSerialized]
		private PsSpreadView spreadView;
		/// <summary>
		/// Position of a cut shape in its drawing container. A value of -1 means undo does not put
		/// the object back directly and instead pastes shapeInfo.
		/// </summary>
		private int cutElementIndex = -1;
		/// <summary>
		/// The cut shape object itself, kept so undo can insert that same object back at
		/// cutElementIndex. It is cleared for charts and for cuts that have no index.
		/// </summary>
		private ElementWindowless cutElement;

		protected ClipboardCopyOptions copyOptions;
		protected string text;
		/// <summary>
		/// Row heights captured before the cut when auto row height is not a legacy behavior. Undo
		/// writes them back starting at the first cut row.
		/// </summary>
		private int[] autoHeights;
		private global::ColumnSortClipInfo sortClipInfo;

		/// <summary>
		/// Detached copy of the sheet's AutoFilter, made only when no range command is used. Undo
		/// applies it once and then clears it.
		/// </summary>
		private SpreadAutoFilterBase savedAutoFilter;
		/// <summary>
		/// Sheet used when the action has no sheetView of its own.
		/// </summary>
		private SheetView initialSheetView;
		/// <summary>
		/// Set only by SaveUndoState on its value-mode path. RestoreCutState treats a non-null
		/// value as autoRedo, which leaves validations, formulas, table info and the AutoFilter to
		/// the command instead of restoring them separately.
		/// </summary>
		private Command rangeCommand;
		/// <summary>
		/// Created on the first drawing-object cut and reused afterwards, so a repeated perform
		/// saves its undo state into the same command.
		/// </summary>
		private ClipboardCutShapeCommand cutShapeCommand;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ClipboardCutUndoAction" /> class.
		/// </summary>
		public ClipboardCutUndoAction() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClipboardCutUndoAction" /> class with copy options.
		/// </summary>
		/// <param name="copyOptions">The options for the cut or copy operation.</param>
		public ClipboardCutUndoAction(ClipboardCopyOptions copyOptions) {
			this.copyOptions = copyOptions;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClipboardCutUndoAction" /> class.
		/// </summary>
		/// <param name="sheetView">The sheet view on which this action is based.</param>
		/// <param name="row">The starting row index.</param>
		/// <param name="column">The starting column index.</param>
		/// <param name="rowCount">The number of rows to include.</param>
		/// <param name="columnCount">The number of columns to include.</param>
		/// <param name="copyOptions">The options for the cut or copy operation.</param>
		public ClipboardCutUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount, ClipboardCopyOptions copyOptions) {
			this.sheetView = sheetView;
			// A Row or Column of -1 marks whole columns or whole rows. SaveUndoState checks for it
			// to add the row and column manipulation options.
			cellRange = new CellRange(row, column, rowCount, columnCount);
			this.copyOptions = copyOptions;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClipboardCutUndoAction" /> class.
		/// </summary>
		/// <param name="sheetView">The sheet view on which this action is based.</param>
		/// <param name="row">The starting row index.</param>
		/// <param name="column">The starting column index.</param>
		/// <param name="rowCount">The number of rows to include.</param>
		/// <param name="columnCount">The number of columns to include.</param>
		public ClipboardCutUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount)
			: this(sheetView, row, column, rowCount, columnCount, ClipboardCopyOptions.All) {
		}

		/// <summary>
		/// Fallback sheet for PerformUndoAction and RestoreCutState when sheetView is null.
		/// </summary>
		internal void SetInitialSheetView(SheetView view) => initialSheetView = view;

		#endregion

		#region ClipboardCutUndoAction specific methods
		
		/// <summary>
		/// Chooses how the cell part of the cut is undone. In value mode with no custom row or
		/// column view order, a range command snapshots the range. Otherwise only the AutoFilter is
		/// saved, and undo restores cells by pasting the captured clipboard data.
		/// </summary>
		protected override bool SaveUndoState()
		{
			var spread = sheetView.GetFirstOwnerSpread();
			// Value mode needs an owning spread whose legacy Style behavior bit is clear. A sheet
			// with no owner spread always takes the AutoFilter path.
			bool useValueMode = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
			if (useValueMode && !sheetView.Models.IsAnyColumnViewIndexSet() && !sheetView.Models.IsAnyRowViewIndexSet())
			{
				// Starts from a fixed set of option bits. It adds the row and column options when
				// either index is -1 and always adds the base options.
				ManipulationOptions mOptions = (ManipulationOptions)0x7FF;
				if (cellRange.Row == -1 || cellRange.Column == -1)
					mOptions |= SheetView.RowColumnManipulationOptions;
				mOptions |= SheetView.BaseManipulationOptions;

				// One reference that covers cellRange from its first to its last row and column.
				Reference[] srcRefs = new Reference[]
				{
					new Reference(cellRange.Row, cellRange.Column,cellRange.Row2, cellRange.Column2)
				};
				rangeCommand = new RangeActionsCommand(sheetView.Worksheet, srcRefs, mOptions);
				rangeCommand.SaveUndoState();
			}
			else
			{
				// Also save the AutoFilter to handle it in undo
				SpreadAutoFilterBase filter = (SpreadAutoFilterBase)sheetView.Worksheet.AutoFilter;
				// A filter whose range row is -1 covers no rows, so nothing is saved and undo
				// skips the AutoFilter step.
				if (filter != null && filter.Range.Row != -1)
				{
					Reference autoFilterRange = filter.Range;
					// The filter settings are copied into an AutoFilter on a new worksheet that
					// has no owner. Undo rebuilds the sheet's filter over the same range from this
					// copy.
					savedAutoFilter = (SpreadAutoFilterBase)global::WorksheetFactory.CreateWorksheet(null).CreateAutoFilter(autoFilterRange.Row, autoFilterRange.Column, autoFilterRange.Row2, autoFilterRange.Column2);
					filter.CopyToInternal(savedAutoFilter);
				}
			}

			// Always reports success, whichever path was taken.
			return true;
		}
		
		/// <summary>
		/// Lets the cut run unless protection is in force and the first selection is locked.
		/// Protection is in force when the legacy Protect bit is clear and the protection mode is
		/// not None.
		/// </summary>
		internal override bool IsApplicableInView(SpreadView spreadView) {
			global::SpreadWorksheet2 worksheet = spreadView.GetSheetView().Worksheet;
			if ((worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || worksheet.ProtectionMode == ProtectionMode.None || worksheet.View.SelectionCount <= 0) {
				return true;
			}
			// Only the first selection is checked. If the second of two selections is locked and
			// the first is not, the result is still true.
			Reference reference = worksheet.View.GetSelection(0);
			if (worksheet.Cells[reference.Row, reference.Column, reference.Row2, reference.Column2].Locked) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Depth-first search from sheetView through its child views for the view whose drawing
		/// container holds the element. Returns null if no view in the tree holds it.
		/// </summary>
		private SheetView FindOwningSheetView(SheetView sheetView, ElementWindowless active) {
			if (sheetView.DrawingContainer.ContainedObjects.Contains(active)) {
				return sheetView;
			}
			foreach (SheetView child in sheetView.ChildViews) {
				SheetView childView = FindOwningSheetView(child, active);
				if (childView != null) {
					return childView;
				}
			}
			return null;
		}

		private void CutWithCharts(SpreadView spread, ClipboardCopyOptions copyOptions) {
			// A new list each time, so charts from an earlier perform are replaced by those
			// CutRange reports now.
			cutCharts = new List<PsDrawingSpreadChart> ();
			sheetView.CutRange(copyOptions, ref cutCharts);
		}
		
		private void AddCutChart(ElementWindowless child) {
			// The cast expects a chart element. The caller checks IsChartElement before it calls
			// this method.
			cutCharts ??= new List<PsDrawingSpreadChart>();
			cutCharts.Add((PsDrawingSpreadChart)child);
		}

		private void PasteCutCharts(SpreadChartClipboardInfo chartInfo, int row, int column) {
			// Puts the charts in cutCharts back, using the captured clipboard info and the given
			// row and column.
			sheetView.PasteCharts(chartInfo, row, column, cutCharts);
		}
		
		/// <summary>
		/// Rolls forward according to the undo action.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <returns>Returns true if the action is undone; otherwise, false.</returns>
		public override bool PerformUndoAction(object sender) {
			// Shows the wait cursor during the cut. The finally block restores the previous cursor
			// on every return.
			Cursor currentCursor = Cursor.Current; 
			if (currentCursor != Cursors.WaitCursor) {
				Cursor.Current = Cursors.WaitCursor;
			}
			bool invalidOperation = false;
			try {
				PsSpreadView spread = sender as PsSpreadView;
				// A cut is refused while the active workbook is in edit mode.
				if (spread != null && spread.GetActiveWorkbook().EditMode) {
					return false;
				}
				bool succeeded = true;
				System.Exception exception = null;
				// Auto-clipboard path. The other path, further down, handles a cell range and
				// nothing else.
				if (spread != null && spread.AutoClipboardInternal) {
					System.Windows.Forms.IDataObject dataObject;

					// A first perform may have no sheet and takes the initial sheet or the view's
					// sheet. A sheet shown in other views moves the work to its first view after
					// clearing the old selection.
					if (sheetView == null) {
						sheetView = initialSheetView ?? spread.GetSheetView();
					} else if (sheetView.SpreadViews.Count >= 1 && !sheetView.SpreadViews.Contains(spread)) {
						PsSpreadView oldSpread = spread;
						spread = sheetView.SpreadViews[0] as PsSpreadView;
						oldSpread.GetActiveWorkbook().GetSheetView().ClearSelection();
						oldSpread.SetActiveWorkbook(spread);
					}
					spreadView = spread;

					dataObject = null;
					Worksheet owner = sheetView.Worksheet;
					WorksheetDrawing drawing = owner.Drawing;
					// On redo, if the Clipboard holds only chart clipboard info, the chart shapes
					// are removed again and nothing else is cut.
					if (spread.UndoManager.IsRedoAction) {
						var ftContainer = sheetView.DrawingContainer;
						RalraNo spread2 = spread.Owner;
						dataObject = Clipboard.GetDataObject();

						string[] ds = dataObject.GetFormats();
						if (ds.Length == 1 && ds[0].Equals(typeof(SpreadChartClipboardInfo).FullName)) {
							chartInfo = (SpreadChartClipboardInfo)Clipboard.GetDataObject().GetData(typeof(SpreadChartClipboardInfo));
							if (chartInfo != null) {
								spread2.RemoveChartShapesAndUpdateActive(sheetView, chartInfo, ftContainer);
							}
							return true;
						}
					}
					// shapeInfo is set only after an earlier perform cut a shape or chart. On
					// redo, removing the shape by its stored name repeats the cut without reading
					// the Clipboard.
					if (shapeInfo != null) {
						sheetView.DrawingContainer.RemoveShape(shapeName);
						return true;
					} else {
						if (spread.Owner.ActiveWindowlessObject != null) {
							shapeName = spread.Owner.ActiveWindowlessObject.Name;
							cutElement = spread.Owner.ActiveWindowlessObject;

							cutElementIndex = -1;
							// Only plain shapes get an index. Cell notes and data validation notes
							// keep -1, so undo pastes them from shapeInfo instead of reinserting
							// them.
							if (cutElement != null &&
								(cutElement is PSShape) && !(cutElement is DrawingSpace.Internal.CellNote) && !(cutElement is DataValidationNote)) {
								cutElementIndex = sheetView.DrawingContainer.ContainedObjects.IndexOf(cutElement);
							}

							// Chart elements resolve their sheet directly. Any other element is
							// searched for from the root sheet down through the child views.
							if (cutElement != null && sheetView.IsChartElement(cutElement)) {
								sheetView.GetSheetViewFromElement(ref sheetView, cutElement);
							} else {
								SheetView root;
								SheetView childview;
								root = sheetView;
								while (root.Parent != null) {
									root = root.Parent;
								}
								childview = FindOwningSheetView(root, cutElement);
								if (childview != null) {
									sheetView = childview;
								}
							}
							// Read before ClipboardCutShape runs, so the chart check below uses
							// the object that was active before the cut.
							var activeWindowlessObject = spread.Owner.ActiveWindowlessObject;
							sheetView.ClipboardCutShape();

							// Clipboard shape data is kept only when the object will not be
							// reinserted by index, that is for charts and unindexed elements.
							if (cutElementIndex == -1 || (cutElement != null && sheetView.IsChartElement(cutElement))) {
								shapeInfo = (ShapeClipboardObject)Clipboard.GetDataObject().
									GetData(typeof(ShapeClipboardObject));
							}
							chartInfo = (SpreadChartClipboardInfo)Clipboard.GetDataObject().GetData(typeof(SpreadChartClipboardInfo));
							if (activeWindowlessObject != null && sheetView.IsChartElement(activeWindowlessObject)) {
								AddCutChart(activeWindowlessObject);
							}
							// Clearing these makes undo skip direct reinsertion and take the
							// shapeInfo paste path.
							if (cutElementIndex == -1 || (cutElement != null && sheetView.IsChartElement(cutElement))) {
								cutElementIndex = -1;
								cutElement = null;
							}
							return true;
						}

						// Selected drawing objects are cut through a command. Only the first
						// object's clipboard support is checked, and a redo that already has a
						// cell range skips this block.
						if (drawing != null && drawing.SelectedDrawingObjectCount > 0) {
							// Cell clipboard operations are handled by RangeActionsCommand undo/redo but this doesn't cover drawing commands yet.
							if (!spread.UndoManager.IsRedoAction || cellRange == null) {
								if (drawing.SelectedDrawingObjects[0].IsClipboardSupport()) {
									if (cutShapeCommand == null) {
										cutShapeCommand = new ClipboardCutShapeCommand(owner);
									}
									cutShapeCommand.SaveUndoState();
									var commandResult = cutShapeCommand.Execute(null);
									return commandResult.Success;
								}
							}
						}


						// Moves to the active workbook view and its sheet before the range cut.
						var workbSpread = spread.GetActiveWorkbook();
						if (spread != workbSpread) {
							spread = workbSpread;
							sheetView = spread.GetSheetView();
						}
					}
					if (sheetView != null) {
						// On a first perform the range comes from the last selection, widened to
						// cover spans by ResolveSpanAnchor. With no selection it is the active
						// cell, one row by one column. A redo reuses the stored range.
						if (cellRange == null) {
							int count = sheetView.SelectionModel.Count;
							if (count > 0) {
								cellRange = sheetView.SelectionModel[count - 1];
								int adjRow = cellRange.Row;
								int adjCol = cellRange.Column;
								int adjRowCount = cellRange.RowCount;
								int adjColCount = cellRange.ColumnCount;
								sheetView.ResolveSpanAnchor(adjRow, adjCol, ref adjRowCount, ref adjColCount);
								cellRange = new CellRange(adjRow, adjCol, adjRowCount, adjColCount);
							} else {
								cellRange = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
							}
						} else if (cellRange.IsValidRange(sheetView) && (sheetView.SelectionUnitInternal & SelectionUnit.Cell) == 0) {
							// On redo the stored range becomes the active cell and, when cell
							// blocks may be selected, the selection again.
							sheetView.SetActiveCell(cellRange.Row, cellRange.Column);
							if (spread == null || (spread.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) ==
								SelectionBlockOptions.Cells) {
								sheetView.SelectionModel.SetSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
							}
						}
						// A whole-sheet cut (Row and Column both -1) is refused on a sheet that
						// has child relations or a parent.
						if (cellRange.Row == -1 && cellRange.Column == -1) {
							if (sheetView.ChildRelationCount > 0 || sheetView.Parent != null) {
								return false;
							}
						}

						// A cut that includes the selected unbound new row is refused.
						if (sheetView.CanAddNew &&
							sheetView.DataAllowAddNewInternal &&
							sheetView.UnBoundNewRowIndex != -1 &&
							sheetView.SelectionModel.IsSelected(sheetView.UnBoundNewRowIndex, -1)) {
							return false;
						}

						try {
							// Runs before the cut so the range command or AutoFilter copy records
							// the sheet before it changes.
							SaveUndoState();
							if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting) {
								SheetView.CaptureDataValidations(sheetView, ref dataSnapshot, new List<CellRange>() { cellRange });
							}
							formulaSnapshots = null;
							if (copyOptions == ClipboardCopyOptions.All) {
								formulaSnapshots = sheetView.GetDependentCells(cellRange);
							}
							// Heights are captured only when auto row height is not a legacy
							// behavior. Otherwise autoHeights is null and undo leaves heights
							// alone.
							if ((spread.Owner.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0) {
								autoHeights = sheetView.Worksheet.GetAutoHeights(cellRange.Row, cellRange.Row2, true);
							} else {
								autoHeights = null;
							}
							// Without a chart list the Clipboard is cleared first and any charts
							// CutRange reports are not kept.
							if (sheetView.ChartList != null) {
								CutWithCharts(spread, copyOptions);
							} else {
								System.Windows.Forms.Clipboard.Clear();
								List<PsDrawingSpreadChart> list = null;
								sheetView.CutRange(copyOptions, ref list);
							}
						} catch (global::SpreadException e) {
							// A SpreadException also sets invalidOperation. That value is passed
							// to RestoreCutState as isRedo, so the cell paste step is skipped on
							// failure.
							invalidOperation = true;
							succeeded = false;
							exception = e;
						} catch (System.Exception e) {
							succeeded = false;
							exception = e;
						} 
						// After a successful cut, the cut rows are auto-fitted so the header
						// autofit is cleared.
						if (succeeded) {
							// Set autofit so that the cut clears the header autofit.
							var lbos = spread.Owner;
							if ((lbos.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0) {
								sheetView.Worksheet.AutoFitRow(cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2, false, false);
							}
						}
						// Comment state is reset and the popup updated for the Formatting and All
						// options, with the refresh flag set when a comment range overlaps the
						// cut.
						if (copyOptions == ClipboardCopyOptions.Formatting || copyOptions == ClipboardCopyOptions.All) {
							bool refreshHeight = spread.IsCommentingRangeOverlapped(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, null);
							spread.ResetCommentState(refreshHeight, true, refreshHeight);
							spread.UpdateCommentPopup(false);
						}
						spread.ResetAllLayouts(false);
						
						// Captures what the cut placed on the Clipboard. Undo builds its paste
						// data object from these fields.
						dataObject = UndoManager.GetClipboardDataObject();
						if (dataObject != null) {
							if (copyOptions == ClipboardCopyOptions.AsString || copyOptions == ClipboardCopyOptions.AsStringSkipHidden) {
								// String options keep only the text. Every other option keeps the
								// typed clipboard formats.
								text = (string)dataObject.GetData(DataFormats.Text);
							} else {
								if (copyOptions == ClipboardCopyOptions.All) {
									tableInfo = (TableViewClipboardInfo)dataObject.GetData(typeof(TableViewClipboardInfo).FullName);
								}
								sortClipInfo = (global::ColumnSortClipInfo)dataObject.GetData(typeof(global::ColumnSortClipInfo));
								if (sortClipInfo != null) {
									// A cut that carried sort clip info also clears the sheet's
									// enhanced sort settings.
									sheetView.EnhancedSortInfo = null;
								}
								cellInfo = (CellInfoRange)dataObject.GetData(typeof(CellInfoRange));


								columnInfo = (ColumnClipInfoRange)dataObject.GetData(typeof(ColumnClipInfoRange));

								rowInfo = (RowClipInfoRange)dataObject.GetData(typeof(RowClipInfoRange));

								sheetCornerStyle = (StyleInfo)dataObject.GetData(typeof(StyleInfo));

								RangeGroupInfo[] rangeGroupInfos = (RangeGroupInfo[])dataObject.GetData(typeof(RangeGroupInfo[]));
								// The array must hold at least two entries: entry 0 is the row
								// group info and entry 1 the column group info. A shorter array
								// leaves both fields unchanged.
								if (rangeGroupInfos != null && 2 <= rangeGroupInfos.Length) {
									rowRangeGroupInfo = rangeGroupInfos[0];
									columnRangeGroupInfo = rangeGroupInfos[1];
								}

								chartInfo = (SpreadChartClipboardInfo)dataObject.GetData(typeof(SpreadChartClipboardInfo));
							}

							// On failure the partial cut is rolled back and an error is raised at
							// the range's first cell.
							if (!succeeded) {
								RestoreCutState(sender, invalidOperation);
								if (spread != null) {
									spread.Owner.RaiseErrorWithDefaults(spread, false, default(EditError), cellRange.Row, cellRange.Column, 
										"Clipboard cut failed.", exception, false);
								}
							}
							// Only reached when a data object was found. Otherwise control falls
							// through to return false.
							return succeeded;
						}
					}
					return false;
				}
				// Non-auto-clipboard path. It needs a stored range that is valid for the sheet and
				// does no SaveUndoState or row-height capture.
				if (cellRange != null && cellRange.IsValidRange(sheetView, false)) {
					// A -1 index is clamped to 0 for the active cell. For example, a whole-column
					// cut of column 3 has Row -1, so the active cell becomes (0, 3).
					sheetView.SetActiveCell(Math.Max(cellRange.Row, 0), Math.Max(cellRange.Column, 0));
					if (spread == null || (spread.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) ==
						SelectionBlockOptions.Cells) {
						sheetView.SelectionModel.SetSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
					}
					try {
						if (copyOptions == ClipboardCopyOptions.All || copyOptions == ClipboardCopyOptions.Formatting) {
							SheetView.CaptureDataValidations(sheetView, ref dataSnapshot, new List<CellRange>() { cellRange });
						}
						formulaSnapshots = null;
						if (copyOptions == ClipboardCopyOptions.All) {
							formulaSnapshots = sheetView.GetDependentCells(cellRange);
						}
						if (sheetView.ChartList != null) {
							CutWithCharts(spread, copyOptions);
						} else {
							List<PsDrawingSpreadChart> list = null;
							sheetView.CutRange(copyOptions, ref list);
						}
					} catch(System.Exception e) {
						succeeded = false;
						exception = e;
					} 
					if (succeeded && spread != null) {
						var lbos = spread.Owner;
						if ((lbos.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0) {
							// Same autofit as the auto-clipboard path, except the last argument is
							// true.
							sheetView.Worksheet.AutoFitRow(cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2, false, true);
						}
					}
					
					if (spread != null)
						spread.ResetAllLayouts(false);

					// Reads the Clipboard directly rather than through
					// UndoManager.GetClipboardDataObject.
					var dataObject = Clipboard.GetDataObject();
					if (dataObject != null) {
						if (copyOptions == ClipboardCopyOptions.AsString || copyOptions == ClipboardCopyOptions.AsStringSkipHidden) {
							text = (string)dataObject.GetData(DataFormats.Text);
						} else {
							if (copyOptions == ClipboardCopyOptions.All) {
								tableInfo = (TableViewClipboardInfo)dataObject.GetData(typeof(TableViewClipboardInfo).FullName);
							}
							sortClipInfo = (global::ColumnSortClipInfo)dataObject.GetData(typeof(global::ColumnSortClipInfo));
							cellInfo = (CellInfoRange)dataObject.GetData(typeof(CellInfoRange));
							columnInfo = (ColumnClipInfoRange)dataObject.GetData(typeof(ColumnClipInfoRange));
							rowInfo = (RowClipInfoRange)dataObject.GetData(typeof(RowClipInfoRange));
							sheetCornerStyle = (StyleInfo)dataObject.GetData(typeof(StyleInfo));
							RangeGroupInfo[] rangeGroupInfos = (RangeGroupInfo[])dataObject.GetData(typeof(RangeGroupInfo[]));
							if (rangeGroupInfos != null && 2 <= rangeGroupInfos.Length) {
								rowRangeGroupInfo = rangeGroupInfos[0];
								columnRangeGroupInfo = rangeGroupInfos[1];
							}
							chartInfo = (SpreadChartClipboardInfo)dataObject.GetData(typeof(SpreadChartClipboardInfo));
						}
					}
					if (!succeeded) {
						// Rolls back through Undo, which calls RestoreCutState with isRedo false,
						// so the cell paste step runs.
						Undo(sender);
                        if (spread != null) {
                            spread.Owner.RaiseErrorWithDefaults(spread, false, default(EditError), cellRange.Row, cellRange.Column, "Clipboard cut failed.", exception, false);
                        }
                    }
					return succeeded;
				}
				return false;
			}
			finally { 
				// Runs on every return. spreadView is set only on the auto-clipboard path, so
				// volatile cells are refreshed only there.
				Cursor.Current = currentCursor; 
				if (spreadView != null) {
					spreadView.Owner.RefreshVolatileCells();
				}
			}
		}
		
		/// <summary>
		/// Rolls backward according to the undo action.
		/// </summary>
		/// <param name="sender">The parameter is not used.</param>
		/// <returns>Returns true if the action is undone; otherwise, false.</returns>
		public override bool Undo(object sender) {
			// Undo always runs with the cell paste step enabled.
			return RestoreCutState(sender, false);
		}

		/// <summary>
		/// Restores whatever the cut removed, trying a reinserted object, a pasted shape and the
		/// shape command in turn, then cells, charts, the AutoFilter and the range command. The
		/// first three each return at once.
		/// </summary>
		internal bool RestoreCutState(object sender, bool isRedo) {
			// autoRedo is true when SaveUndoState built a range command. The command then restores
			// the cells, so the separate restores below are skipped.
			bool autoRedo = rangeCommand != null;
			PsSpreadView spread = sender as PsSpreadView;
			// Local copy, so the fallbacks below do not change the field.
			SheetView sheetView = this.sheetView;
			// If the sheet is shown in views that do not include the sender, the first of those
			// views is used. The old view's selection is cleared first.
			if (sheetView.SpreadViews.Count >= 1 && !sheetView.SpreadViews.Contains(spread)) {
				PsSpreadView oldSpread = spread;
				spread = sheetView.SpreadViews[0] as PsSpreadView;
				oldSpread?.GetActiveWorkbook().GetSheetView().ClearSelection();
				oldSpread?.SetActiveWorkbook(spread);
			}

			if (sheetView == null) {
				sheetView = this.initialSheetView;				
			}
			if (sheetView == null && spread != null) {
				sheetView = spread.GetSheetView();
			}

			if (sheetView != null && cutElement != null) {
				// Puts the original shape object back at its old index, then makes its sheet
				// active and selects the shape.
				sheetView.DrawingContainer.ContainedObjects.Insert(cutElementIndex, cutElement);
				if (spread != null && spread.Sheets.Contains(sheetView)) {
					int idxActiveSheetp =spread.Sheets.IndexOf(sheetView);
					if ( spread.ActiveSheetIndex !=  idxActiveSheetp) {
						spread.ActiveSheetIndex =  idxActiveSheetp;
					}
					spread.Owner.ActiveWindowlessObject = cutElement;
					// Focus moves to the spread control only when its form already contains the
					// focus.
					Form f = spread.Owner.FindForm();
					if (f != null && f.ContainsFocus) {
						spread.Owner.Focus();
					}
				}
				return true;
			}
			if (sheetView != null && shapeInfo != null) {
				// Pastes the shape back from the captured clipboard data. When the sheet is not
				// the current one, the pasted object is kept active across the sheet switch and
				// its name is set to the cut shape's name.
				sheetView.ClipboardPasteShape(shapeInfo);
				if (spread != null) {
					if (spread.GetSheetView() != sheetView) {
						var oldShape = spread.Owner.ActiveWindowlessObject;
						spread.Owner.ActiveSheet = sheetView;
						spread.Owner.ActiveWindowlessObject = oldShape;
					}
					spread.Owner.ActiveWindowlessObject.Name = shapeName;
				}
				return true;
			} 

			if (sheetView != null && cutShapeCommand != null) {
				// Drawing-object cuts are undone entirely by their command.
				return cutShapeCommand.Undo(true).Success;
			}

			bool succeeded = false;
			// Cell restore. The range becomes the active cell and, when cell blocks may be
			// selected, the selection, expanded to cover any spans.
			if (cellRange != null && cellRange.IsValidRange(sheetView, false)) {
				sheetView.SetActiveCell(cellRange.Row, cellRange.Column);
				if (spread == null || (spread.SelectionBlockOptionsInternal & SelectionBlockOptions.Cells) ==
						SelectionBlockOptions.Cells) {
					var newCellRange = sheetView.ExpandToSpans(cellRange, false);
					sheetView.SelectionModel.SetSelection(newCellRange.Row, newCellRange.Column, newCellRange.RowCount, newCellRange.ColumnCount);
				}
				// Skipped when isRedo is true, which a failed SpreadException cut passes.
				if (!isRedo) { // Skip cell restore
					if (cellInfo != null || copyOptions == ClipboardCopyOptions.AsString || copyOptions == ClipboardCopyOptions.AsStringSkipHidden) {
						System.Windows.Forms.DataObject data = new System.Windows.Forms.DataObject();
						// Table info is added only when no range command exists. It is cleared
						// after use, so a later undo does not add it again.
						if (!autoRedo && tableInfo != null && this.rangeCommand == null) {
							data.SetData(typeof(TableViewClipboardInfo).FullName, tableInfo);
						}
						tableInfo = null;
						if (copyOptions == ClipboardCopyOptions.AsString || copyOptions == ClipboardCopyOptions.AsStringSkipHidden) {
							data.SetData(text);
						} else { 
							if (cellInfo != null) {
								// The Undo flag marks the paste as an undo while it runs and is
								// removed again below.
								cellInfo.ClipboardBehavior |= ClipboardBehavior.Undo;
								data.SetData(cellInfo);
							}
							if (sortClipInfo != null) {
								data.SetData(sortClipInfo);
							}
							if (columnInfo != null) {
								data.SetData(columnInfo);
							}
							if (rowInfo != null) {
								data.SetData(rowInfo);
							}
							if (sheetCornerStyle != null) {
								data.SetData(typeof(StyleInfo).FullName, sheetCornerStyle);
							}
							if ((rowRangeGroupInfo != null && rowRangeGroupInfo.HasChildren()) ||
								(columnRangeGroupInfo != null && columnRangeGroupInfo.HasChildren())) {
								data.SetData(new RangeGroupInfo[] { rowRangeGroupInfo, columnRangeGroupInfo });
							}
						}
						// The paste goes to the first selection or, if there is none, to the
						// active cell.
						CellRange active = sheetView.GetSelection(0);
						if (active == null) {
							active = new CellRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, 1, 1);
						}
						bool handled;
						// Each copy option maps to the paste option of the same name. Any other
						// option pastes All.
						if (copyOptions == ClipboardCopyOptions.AsString) {
							sheetView.PasteClipboardData(ClipboardPasteOptions.AsString, data, active, -1, -1, false, null, null, out handled, true, false, 0);
						} else if (copyOptions == ClipboardCopyOptions.AsStringSkipHidden) {
							sheetView.PasteClipboardData(ClipboardPasteOptions.AsStringSkipHidden, data, active, -1, -1, false, null, null, out handled, true, false, 0);
						} else if (copyOptions == ClipboardCopyOptions.Values) {
							sheetView.PasteClipboardData(ClipboardPasteOptions.Values, data, active, -1, -1, false, null, null, out handled, true, false, 0);
						} else if (copyOptions == ClipboardCopyOptions.Formulas) {
							sheetView.PasteClipboardData(ClipboardPasteOptions.Formulas, data, active, -1, -1, false, null, null, out handled, true, false, 0);
						} else if (copyOptions == ClipboardCopyOptions.Formatting) {
							sheetView.PasteClipboardData(ClipboardPasteOptions.Formatting, data, active, -1, -1, false, null, null, out handled, true, false, 0);
						} else {
							// Only the All paste is told whether a range command exists.
							sheetView.PasteClipboardData(ClipboardPasteOptions.All, data, active, -1, -1, false, null, null, out handled, true, this.rangeCommand !=null, 0);
						}
						// Validations and formula snapshots are restored here only without a range
						// command. With one, the formula snapshots are applied after the command's
						// undo.
						if (!autoRedo) {
							SheetView.RestoreDataValidations(dataSnapshot);
							global::FormulaSnapshot.ApplyToSpread((spreadView ?? spread)?.Owner, formulaSnapshots, null);
						}
						if (cellInfo != null) {
							cellInfo.ClipboardBehavior &= ~ClipboardBehavior.Undo;
						}

						// Row heights go back starting at the first row of the cut range.
						if (autoHeights != null) {
							sheetView.Worksheet.SetAutoHeights(autoHeights, cellRange.Row);
						}
						spread?.ResetAllLayouts(false);
						succeeded = true;
					}
				}
			}

			// Charts are pasted back at the active cell when the sheet has a chart list. This also
			// makes the method report success.
			if (sheetView != null && chartInfo != null) {
				if (sheetView.ChartList != null) {
					PasteCutCharts(chartInfo, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                    succeeded = true;
                }
			}

			// Rebuilds the saved AutoFilter. The current filter is deleted, a new one is created
			// over the saved range, and the saved settings are copied into it.
			if (!autoRedo && sheetView != null && savedAutoFilter != null) {
				// Also set the AutoFilter after the cut selection
				GrapeCity.Spreadsheet.AutoFilter currentFilter = sheetView.Worksheet.AutoFilter;
				if (currentFilter != null) {
					currentFilter.Delete();
				}
				Reference range = savedAutoFilter.Range;
				sheetView.Worksheet.Cells[range.Row, range.Column, range.Row2, range.Column2].AutoFilter(false, true);
				savedAutoFilter.CopyToInternal(sheetView.Worksheet.AutoFilter);

				// Update ranges
				sheetView.Worksheet.Layout.MarkRowRangeDirty(range.Row, range.Row2);
				sheetView.Worksheet.Layout.NotifyRowVisibilityChangedInternal(range.Row, range.Row2, true);

				// Cleared so the saved filter is applied only once.
				savedAutoFilter = null;
				sheetView.RefreshSpreadViews();
			}

			if (this.rangeCommand != null) {
				// The command's undo result replaces any earlier success value. The formula
				// snapshots are then applied, limited to cellRange.
				succeeded = this.rangeCommand.Undo(true).Success;
				global::FormulaSnapshot.ApplyToSpread(spreadView.Owner, formulaSnapshots, cellRange);
			}
			if (succeeded) {
				// After a successful restore, the comment popup is updated for the Formatting and
				// All options.
				if (copyOptions == ClipboardCopyOptions.Formatting || copyOptions == ClipboardCopyOptions.All) {
					spread?.UpdateCommentPopup(false);
				}
			}
			return succeeded;
		}

		#endregion

		#region Utilities

		/// <summary>
		/// Returns the complete action description.
		/// </summary>
		/// <returns>A string that describes the complete undo or redo action.</returns>
		public override string ToString() {
			// The description comes from the localized resource key "Action.Description.Cut".
			return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Cut");
		}
		#endregion
	}
	#endregion
}
