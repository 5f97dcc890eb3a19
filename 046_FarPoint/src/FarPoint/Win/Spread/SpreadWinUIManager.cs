/*
 * Adapts the spreadsheet engine's UI callbacks to the Windows Forms spread control. Each override
 * maps a worksheet, workbook or shape to its SheetView, SpreadView or owning RalraNo, then turns
 * the engine notification into model change events, range repaints, layout resets or control
 * events. Cell changes go through NotifySheetCellsChanged or NotifyUnboundCellsChanged, which also
 * drain the base class's queue of remaining data changes read through GetRemainedDataChanged.
 * Invalidation requests carry ActionCategory flags, and each flag selects one kind of refresh. A
 * suspend counter defers most of this: while it is above zero, changed sheets are only recorded,
 * and their views get a layout reset once the count returns to zero.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using FarPoint.Win.Spread.Model;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using CellReference = GrapeCity.CalcEngine.CellReference;

namespace FarPoint.Win.Spread
{
	/// <exclude/>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class SpreadWinUIManager : GrapeCity.Spreadsheet.Win.SpreadUIManager
	{
		/// <summary>
		/// Cell positions collected for a circular formula event. OnCircularChanged and
		/// GetListCircularCell replace it with a new empty list, and AddCircularInfoIntoEventArg
		/// fills it, adding without a null check.
		/// </summary>
		internal List<CircularFormulaEventInfo> CircularInfos;
		/// <summary>
		/// Controls that receive the circular formula event. Only OnCircularChanged creates this
		/// list, so AddContainerToEventFireList, which adds without a null check, depends on that
		/// method having run first.
		/// </summary>
		private List<RalraNo> _circularWorkbooks;
        /// <summary>
        /// Nesting depth of SuspendProcessUIManager calls. While it is above zero, data changes,
        /// range invalidations and visibility changes are deferred.
        /// </summary>
        private int _suspendCount;
		/// <summary>
		/// Sheets changed while suspended, with no duplicates. It is created on first use and set
		/// back to null once ResumeProcessUIManager has reset their views, so null means nothing is
		/// pending.
		/// </summary>
		private List<SpreadWorksheet2> _updatedSheets;

		/// <summary>
		/// Records a sheet for the layout reset done on resume. Null is ignored, so callers can
		/// pass the result of an 'as' cast on a sheet of another type. A sheet already in the list
		/// is not added again.
		/// </summary>
		private void AddUpdatedSheet(SpreadWorksheet2 sheet)
        {
            if (sheet != null)
            {
                if (this._updatedSheets == null)
                {
                    this._updatedSheets = new List<SpreadWorksheet2>();
                }
                if (!this._updatedSheets.Contains(sheet))
                {
                    this._updatedSheets.Add(sheet);
                }
            }
        }

		/// <summary>
		/// Raises the circular formula event only when not suspended, a cycle was detected and at
		/// least one control has a handler. Otherwise it returns without calling the base, so
		/// nothing is collected.
		/// </summary>
		protected internal override void OnCircularChanged(bool detected)
		{
			if (this._suspendCount == 0)
			{
				if (!detected || !this.AnyCircularFormulaHandlers())
				{
					return;
				}
				// Both lists are replaced before the base call. Any AddCircularInfoIntoEventArg or
				// AddContainerToEventFireList call made during it therefore adds to fresh lists,
				// not to results left from an earlier detection.
				this.CircularInfos = new List<CircularFormulaEventInfo>();
				this._circularWorkbooks = new List<RalraNo>();
				base.OnCircularChanged(detected);
				// The args carry this manager, through which the collected CircularInfos can be
				// reached. The same args object goes to every control in the list, in the order
				// the controls were added.
				CircularFormulaEventArgs eventArgs = new CircularFormulaEventArgs();
				eventArgs.spreadManager = this;
				foreach (RalraNo ralraNo in this._circularWorkbooks)
				{
					ralraNo.RaiseCircularFormula(eventArgs);
				}
				return;
			}
			return;
		}

		/// <summary>
		/// Forwards a single changed reference to the control that owns its workbook. References on
		/// sheets that are not SpreadWorksheet2, or whose workbook has no control, are dropped. The
		/// range is passed as its two corner cells, Row/Column and Row2/Column2.
		/// </summary>
		protected override void OnCircularCellChanged(ref WorksheetReference reference, bool included)
		{
			SpreadWorksheet2 worksheet = reference.Worksheet as SpreadWorksheet2;
			if (worksheet != null)
			{
				RalraNo spread = worksheet.WorkbookImpl?.spreadControl;
				if (spread != null)
				{
					Reference range = reference.Range;
					spread.RaiseCircularCellChanged(worksheet, range.Row, range.Column, range.Row2, range.Column2, included);
				}
			}
		}

		/// <summary>
		/// Splits the included and excluded references by workbook, so each control hears only
		/// about its own sheets. A null or empty input array stays null for every workbook.
		/// </summary>
		protected override void OnCircularCellChanged(WorksheetReference[] includedRefs, WorksheetReference[] excludedRefs)
		{
			foreach (Workbook workbook in base.WorkbookSet.Workbooks)
			{
				SpreadWorkbookImpl workbook2 = workbook as SpreadWorkbookImpl;
				if (workbook2 != null)
				{
					RalraNo spread = workbook2.spreadControl;
					if (spread != null)
					{
						List<WorksheetReference> includedRefs2;
						// A non-empty input yields a list here even when none of its references
						// belong to this workbook. Example: two included references on workbook A
						// and no excluded ones give workbook B an empty included list and a null
						// excluded list. B's control is then still raised, with an empty array and
						// null.
						if (includedRefs != null && includedRefs.Length != 0)
						{
							includedRefs2 = new List<WorksheetReference>();
							foreach (WorksheetReference worksheetReference in includedRefs)
							{
								if (worksheetReference.Worksheet.Workbook == workbook)
								{
									includedRefs2.Add(worksheetReference);
								}
							}
						}
						else
						{
							includedRefs2 = null;
						}
						List<WorksheetReference> excludedRefs2;
						if (excludedRefs != null && excludedRefs.Length != 0)
						{
							excludedRefs2 = new List<WorksheetReference>();
							foreach (WorksheetReference worksheetReference2 in excludedRefs)
							{
								if (worksheetReference2.Worksheet.Workbook == workbook)
								{
									excludedRefs2.Add(worksheetReference2);
								}
							}
						}
						else
						{
							excludedRefs2 = null;
						}
						// A control is skipped only when both input arrays were null or empty.
						if (includedRefs2 != null || excludedRefs2 != null)
						{
							spread.RaiseCircularCellChangedReferences((includedRefs2 != null) ? includedRefs2.ToArray() : null, (excludedRefs2 != null) ? excludedRefs2.ToArray() : null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts a fresh CircularInfos list before the base collects circular cells, so
		/// AddCircularInfoIntoEventArg has a list to add to. Unlike OnCircularChanged, it does not
		/// create the control list or check the suspend count.
		/// </summary>
		protected internal override void GetListCircularCell()
		{
			this.CircularInfos = new List<CircularFormulaEventInfo>();
			base.GetListCircularCell();
		}

		/// <summary>
		/// Calls nest. Each suspend must be matched by a ResumeProcessUIManager call before the
		/// deferred work is flushed.
		/// </summary>
		internal override void SuspendProcessUIManager()
		{
			this._suspendCount++;
		}

		internal override void ResumeProcessUIManager()
		{
			this._suspendCount--;
			// An unmatched resume is clamped to zero. Extra resumes therefore cannot leave the
			// counter negative, which would make a later suspend ineffective.
			if (this._suspendCount < 0)
			{
				this._suspendCount = 0;
			}
			// Only the outermost resume flushes. Example: suspend, suspend, resume leaves the
			// count at 1 and nothing happens. The second resume reaches 0 and resets the layout of
			// every SpreadView showing each recorded sheet.
			if (this._suspendCount == 0 && this._updatedSheets != null)
			{
				foreach (SpreadWorksheet2 sheet in this._updatedSheets)
				{
					SheetView sheetView = sheet.SheetView;
					// A recorded sheet with no SheetView is skipped, but it is still removed when
					// the list is cleared below.
					if (sheetView != null)
					{
						foreach (SpreadView sv in sheetView.SpreadViews)
						{
							sv.ResetLayout();
						}
					}
				}
				// Dropping the list returns the manager to the no-pending-work state that
				// AddUpdatedSheet checks for.
				this._updatedSheets.Clear();
				this._updatedSheets = null;
			}
		}

		/// <summary>
		/// For SpreadWorksheet2, the event info holds SheetView rather than the engine worksheet.
		/// Requires CircularInfos to have been created by OnCircularChanged or GetListCircularCell.
		/// </summary>
		protected override void AddCircularInfoIntoEventArg(Worksheet sheet, int row, int col)
		{
			object sheet2;
			SpreadWorksheet2 spreadSheet = sheet as SpreadWorksheet2;
			if (spreadSheet != null)
			{
				sheet2 = spreadSheet.SheetView;
			}
			else
			{
				sheet2 = sheet;
			}
			CircularFormulaEventInfo item = new CircularFormulaEventInfo(sheet2, row, col);
			// Cells are appended in arrival order, and duplicates are not filtered.
			this.CircularInfos.Add(item);
		}

		/// <summary>
		/// Adds the control of the sheet's workbook to the event list once. The workbook must be a
		/// SpreadWorkbookImpl, since the direct cast throws otherwise, and _circularWorkbooks must
		/// already exist.
		/// </summary>
		protected override void AddContainerToEventFireList(Worksheet sheet)
		{
			RalraNo spread = ((SpreadWorkbookImpl)sheet.Workbook).spreadControl;
			if (!this._circularWorkbooks.Contains(spread))
			{
				this._circularWorkbooks.Add(spread);
			}
		}

		/// <summary>
		/// Returns true as soon as one workbook in the set has a control with circular formula
		/// handlers. It returns false for an empty set or when no workbook qualifies.
		/// OnCircularChanged uses it to skip the collection work when nothing listens.
		/// </summary>
		private bool AnyCircularFormulaHandlers()
		{
			foreach (Workbook workbook in WorkbookSet.Workbooks)
			{
				SpreadWorkbookImpl spreadWorkbook = workbook as SpreadWorkbookImpl;
				if (spreadWorkbook != null && spreadWorkbook.spreadControl != null && spreadWorkbook.spreadControl.HasCircularFormulaHandlers)
				{
					return true;
				}
			}
			return false;
		}

		/// <exclude/>
		public SpreadWinUIManager(WorkbookSet workbookSet)
		{
			// The overrides below reach the workbooks and their controls through this workbook
			// set.
			this.WorkbookSet = workbookSet;
		}

		/// <summary>
		/// Turns an active-cell move into an ActiveCell property change notification on the
		/// SheetView. Sheets of other types, or without a view, are ignored.
		/// </summary>
		protected override void OnActiveCellChanged(IWorksheet worksheet, int row, int column)
		{
			SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
			if (sheet != null)
			{
				SheetView sheetView = sheet.SheetView;
				if (sheetView == null)
				{
					return;
				}
				sheetView.FirePropertyChanged("ActiveCell");
			}
		}

		/// <summary>
		/// Only value errors on a SpreadWorksheet2 are reported to the control. They go as
		/// EditError.InvalidCellData over the range's corner cells, with the error details. The
		/// control's RaiseError result is returned, and every other case returns false.
		/// </summary>
		protected override bool ReportError(ref ActionResult<object> errorData)
		{
			if (errorData.Category == GrapeCity.Spreadsheet.UI.ActionCategory.Value)
			{
				SpreadWorksheet2 sheet = errorData.Value as SpreadWorksheet2;
				if (sheet != null)
				{
					RalraNo spread = sheet.WorkbookImpl.spreadControl;
					if (spread != null)
					{
						return spread.RaiseError(spread.ActiveView, false, EditError.InvalidCellData, errorData.Range.Row, errorData.Range.Column, errorData.Range.Row2, errorData.Range.Column2, errorData.Details, null, true);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Routes an externally raised shape change through the OnShapeChanged override below, so
		/// CellNote filtering and the view updates apply to it too.
		/// </summary>
		internal void RaiseShapeChanged(GrapeCity.Spreadsheet.IWorksheet worksheet, GrapeCity.Spreadsheet.Drawing.IShape shape, GrapeCity.Spreadsheet.Drawing.ShapeChangeType changeType)
		{
			this.OnShapeChanged(worksheet, new GrapeCity.Spreadsheet.Drawing.ShapeEventArgs(shape, changeType));
		}

		/// <summary>
		/// After the base wakes up, each workbook's active view has all layouts reset and is
		/// repainted. The typed foreach casts each workbook to SpreadWorkbookImpl and reads its
		/// control without a null check, so each workbook in the set is expected to be one that has
		/// a control.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			foreach (SpreadWorkbookImpl workbook in base.WorkbookSet.Workbooks)
			{
				workbook.spreadControl.ActiveView.ResetAllLayouts(false);
				workbook.spreadControl.ActiveView.Invalidate();
			}
		}

		/// <summary>
		/// Exposes the base ResumeDataChanged to internal callers with defaults. The view is marked
		/// changed, but it is neither invalidated nor has its layout invalidated unless asked.
		/// </summary>
		internal void ResumeDataChangedWithFlags(bool viewInvalidated = false, bool viewChanged = true, bool layoutInvalidated = false)
		{
			base.ResumeDataChanged(viewInvalidated, viewChanged, layoutInvalidated);
		}

		/// <summary>
		/// Lets the active view decide whether the sheet may become active; the sheet index is
		/// passed by reference to TryActivateSheet. Sheets in a workbook without a control are
		/// refused by returning false.
		/// </summary>
		protected override bool BeforeActivateSheet(ISheet sheet)
		{
			SpreadWorkbookImpl workbook = sheet.Workbook as SpreadWorkbookImpl;
			if (workbook != null && workbook.spreadControl != null)
			{
				int index = sheet.Index;
				return workbook.spreadControl.ActiveView.TryActivateSheet(ref index, false, false);
			}
			return false;
		}

		/// <summary>
		/// After activation, the active view refreshes for the new sheet. If the control's status
		/// bar is an FpStatusBar, it is told that zoom-to-fit must be recomputed.
		/// </summary>
		protected override void AfterActivateSheet(ISheet sheet)
		{
			if (sheet != null)
			{
				SpreadWorkbookImpl workbook = sheet.Workbook as SpreadWorkbookImpl;
				if (workbook != null && workbook.spreadControl != null)
				{
					workbook.spreadControl.ActiveView.RefreshActiveSheet(false, false);
					FpStatusBar fpStatusBar = workbook.spreadControl.StatusBar as FpStatusBar;
					if (fpStatusBar != null)
					{
						fpStatusBar.MarkZoomToFitPending();
					}
				}
			}
		}

		/// <summary>
		/// Before a sheet's visibility changes, any child editing of annotations on it is ended
		/// through the control's AnnotationHandler. The cast to Worksheet assumes the ISheet is
		/// one.
		/// </summary>
		protected override void BeforeVisibleSheet(ISheet sheet, SheetVisibility visibility)
		{
			SpreadWorkbookImpl workbook = sheet.Workbook as SpreadWorkbookImpl;
			if (workbook != null && workbook.spreadControl != null)
			{
				workbook.spreadControl.AnnotationHandler.EndChildEditing(workbook.spreadControl.ActiveView, (Worksheet)sheet, false, true);
			}
		}

		/// <summary>
		/// Puts the sheet's data model into processing mode for the length of an engine action.
		/// EndAction below leaves that mode, so the two must be called in pairs on the same sheet.
		/// </summary>
		protected override void StartAction(Worksheet worksheet)
		{
			SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
			if (sheet != null)
			{
				WorksheetDataModel dataModel = sheet.DataModel;
				if (dataModel != null)
				{
					dataModel.EnterProcessing();
				}
			}
		}

		/// <summary>
		/// Counterpart of StartAction. Both skip sheets that have no SpreadWorksheet2 data model,
		/// which keeps the pairs balanced.
		/// </summary>
		protected override void EndAction(Worksheet worksheet)
		{
			SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
			if (sheet != null)
			{
				WorksheetDataModel dataModel = sheet.DataModel;
				if (dataModel != null)
				{
					dataModel.ExitProcessing();
				}
			}
		}

        /// <summary>
        /// Sends a change notification to a model that implements IModelChangeNotifier, expanding
        /// -1 to a whole axis. Arguments go as start row, start column, row count and column count,
        /// as the whole-sheet call shows.
        /// </summary>
        private void NotifyModelCellsChanged(ISheetDataModel model, CellRange range, bool resetModel = false)
		{
			IModelChangeNotifier notifier = model as IModelChangeNotifier;
			if (notifier != null)
			{
				if (model == null)
				{
					return;
				}
				// Row -1 means every row. Example: Row -1, Column 3 and ColumnCount 2 on a 100 by
				// 10 model notify rows 0 to 99 of columns 3 and 4. A column at or past the model's
				// ColumnCount sends nothing.
				if (range.Row == -1)
				{
					if (range.Column == -1)
					{
						// With both axes at -1, the caller chooses between a full model reset
						// event (all arguments -1) and a CellsUpdated event covering every cell.
						if (resetModel)
						{
							notifier.NoitifyModelChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
							return;
						}
						notifier.NoitifyModelChanged(0, 0, model.RowCount, model.ColumnCount, SheetDataModelEventType.CellsUpdated);
						return;
					}
					else if (range.Column < model.ColumnCount)
					{
						notifier.NoitifyModelChanged(0, range.Column, model.RowCount, range.ColumnCount, SheetDataModelEventType.CellsUpdated);
						return;
					}
				}
				else
				{
					// Column -1 means every column. A start row at or past RowCount sends nothing.
					if (range.Column == -1)
					{
						if (range.Row < model.RowCount)
						{
							notifier.NoitifyModelChanged(range.Row, 0, range.RowCount, model.ColumnCount, SheetDataModelEventType.CellsUpdated);
							return;
						}
						return;
					}
					else
					{
						// A fully specified range is passed through with no bounds check against
						// the model.
						notifier.NoitifyModelChanged(range.Row, range.Column, range.RowCount, range.ColumnCount, SheetDataModelEventType.CellsUpdated);
					}
				}
			}
		}

		/// <summary>
		/// Publishes a cell change on a sheet that has a SheetView, then drains the base queue of
		/// remaining data changes. The mode follows the model's UnionedChangeCellRangeInternal
		/// flag. In union mode, each sheet's changed ranges are merged and notified once at the
		/// end. Otherwise each range is notified as it is read. With notifyModel false, the view
		/// repaints the range instead of the model raising an event.
		/// </summary>
		private void NotifySheetCellsChanged(SpreadWorksheet2 sheet, int row, int column, int row2, int column2, bool notifyModel = true, bool resetModel = false)
		{
			SheetView sheetView = sheet.SheetView;
			// Nothing is notified while the view suppresses table range checks, is moving, or is a
			// chartsheet. In that case the queued changes are not drained either.
			if (sheetView == null || sheetView.SuppressTableRangeCheck || sheetView.IsMoving || sheetView.IsChartsheet)
			{
				return;
			}
			ISheetDataModel sheetDataModel;
			// A GroupDataModel wraps the sheet's model, so its TargetModel receives the
			// notification. Any other model type ends processing here.
			if (sheetView.DataModel is WorksheetDataModel)
			{
				sheetDataModel = (WorksheetDataModel)sheetView.DataModel;
			}
			else if (sheetView.DataModel is GroupDataModel)
			{
				sheetDataModel = (((GroupDataModel)sheetView.DataModel).TargetModel as WorksheetDataModel);
			}
			else
			{
				return;
			}
			DefaultSheetDataModel dsdm = sheetDataModel as DefaultSheetDataModel;
			// Read once and used both for the immediate notification and for the queue processing
			// below, so a flag change during this call has no effect on it.
			bool unionedChangeCellRangeInternal = dsdm.UnionedChangeCellRangeInternal;
			if (!unionedChangeCellRangeInternal)
			{
				if (sheet.actionShouldFireCellChange)
				{
					// Corner cells become a start and a count. Example: rows 2 to 4 with column -1
					// to -1 give Row 2, RowCount 3, Column -1 and ColumnCount 1.
					// NotifyModelCellsChanged then expands that to all columns.
					CellRange cellRange = new CellRange(row, column, row2 - row + 1, column2 - column + 1);
					if (notifyModel)
					{
						this.NotifyModelCellsChanged(sheetDataModel, cellRange, resetModel);
					}
					else
					{
						// When the view reorders rows or columns (HasViewIndexes), the model start
						// cell is mapped to view coordinates before invalidating. The counts are
						// used unchanged.
						if (sheetView.HasViewIndexes)
						{
							sheetView.InvalidateRange(sheetView.GetViewRowFromModelRow(cellRange.Row), sheetView.GetViewColumnFromModelColumn(cellRange.Column), cellRange.RowCount, cellRange.ColumnCount, 0, 0);
						}
						else
						{
							sheetView.InvalidateRange(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, 0, 0);
						}
						sheetView.NotifyDrawingRangeChanged(cellRange, false);
					}
				}
			}
			// The queue is read by index through GetRemainedDataChanged, and its count is taken
			// once before the loop.
			int remainedDataChangedCount = base.RemainedDataChangedCount;
			CellRange cellRange2 = null;
			// Union mode keeps, per sheet, the merged range, and, keyed by sheet name, the model
			// to notify.
			Dictionary<GrapeCity.Spreadsheet.IWorksheet, CellRange> dictionary = new Dictionary<GrapeCity.Spreadsheet.IWorksheet, CellRange>();
			Dictionary<string, ISheetDataModel> dictionary2 = new Dictionary<string, ISheetDataModel>();
			if (unionedChangeCellRangeInternal)
			{
				// The sheet passed in seeds the union, so later queue entries for the same sheet
				// merge into its range.
				CellRange cellRange3 = new CellRange(row, column, row2 - row + 1, column2 - column + 1);
				dictionary.Add(sheet, cellRange3);
				dictionary2[sheet.Name] = (sheetDataModel = sheet.DataModel);
			}
			for (int i = 0; i < remainedDataChangedCount; i++)
			{
				GrapeCity.Spreadsheet.IWorksheet changedSheet;
				int changedRow;
				int changedColumn;
				int changedRow2;
				int changedColumn2;
				GrapeCity.Spreadsheet.UI.ActionCategory actionCategory;
				base.GetRemainedDataChanged(i, out changedSheet, out changedRow, out changedColumn, out changedRow2, out changedColumn2, out actionCategory);
				// Every queued entry repaints its views according to its category, whatever that
				// category is. Only Value entries go on to a cell notification.
				this.InvalidateSheetViews(changedSheet, changedRow, changedColumn, changedRow2, changedColumn2, actionCategory);
				if ((actionCategory & GrapeCity.Spreadsheet.UI.ActionCategory.Value) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
				{
					CellRange cellRange4 = new CellRange(changedRow, changedColumn, changedRow2 - changedRow + 1, changedColumn2 - changedColumn + 1);
					if (unionedChangeCellRangeInternal)
					{
						if (dictionary.TryGetValue(changedSheet, out cellRange2))
						{
							// The stored range object is extended by the new one. Nothing is
							// written back to the dictionary, so the merge relies on Union
							// changing that object.
							cellRange2.Union(cellRange4);
						}
						else
						{
							cellRange2 = (dictionary[changedSheet] = cellRange4);
							// The first range seen for a sheet records the model to notify. That
							// is the SpreadWorksheet2 data model, or, for an AutoTextSettings
							// sheet, its own SheetDataModel.
							SpreadWorksheet2 spreadSheet = changedSheet as SpreadWorksheet2;
							if (spreadSheet != null)
							{
								dictionary2[changedSheet.Name] = (sheetDataModel = spreadSheet.DataModel);
							}
							else
							{
								AutoTextSettings subSheet = changedSheet as AutoTextSettings;
								if (subSheet != null)
								{
									dictionary2[changedSheet.Name] = (sheetDataModel = subSheet.SheetDataModel);
								}
							}
						}
					}
					else
					{
						// In immediate mode, the model and view to use follow the queued sheet.
						// For the sheet passed in, the model chosen at the start is kept.
						if (changedSheet != sheet)
						{
							SpreadWorksheet2 spreadSheet2 = changedSheet as SpreadWorksheet2;
							if (spreadSheet2 != null)
							{
								sheetView = spreadSheet2.SheetView;
								if (sheetView.DataModel is WorksheetDataModel)
								{
									sheetDataModel = (WorksheetDataModel)sheetView.DataModel;
								}
								else if (sheetView.DataModel is GroupDataModel)
								{
									sheetDataModel = (((GroupDataModel)sheetView.DataModel).TargetModel as WorksheetDataModel);
								}
							}
							else
							{
								AutoTextSettings subSheet2 = changedSheet as AutoTextSettings;
								if (subSheet2 != null)
								{
									sheetDataModel = subSheet2.SheetDataModel;
								}
							}
						}
						// An AutoTextSettings sheet is resolved to its owning view's worksheet, so
						// its changes follow the owner's actionShouldFireCellChange. Entries on
						// other sheet types leave nothing to notify.
						AutoTextSettings subSheet3 = changedSheet as AutoTextSettings;
						if (subSheet3 != null && subSheet3.View != null)
						{
							sheet = subSheet3.View.Worksheet;
						}
						else
						{
							sheet = (changedSheet as SpreadWorksheet2);
						}
						if (sheet != null)
						{
							if (sheet.actionShouldFireCellChange)
							{
								if (notifyModel)
								{
									this.NotifyModelCellsChanged(sheetDataModel, cellRange4, resetModel);
								}
								else
								{
									if (sheetView.HasViewIndexes)
									{
										sheetView.InvalidateRange(sheetView.GetViewRowFromModelRow(cellRange4.Row), sheetView.GetViewColumnFromModelColumn(cellRange4.Column), cellRange4.RowCount, cellRange4.ColumnCount, 0, 0);
									}
									else
									{
										sheetView.InvalidateRange(cellRange4.Row, cellRange4.Column, cellRange4.RowCount, cellRange4.ColumnCount, 0, 0);
									}
									sheetView.NotifyDrawingRangeChanged(cellRange4, false);
								}
							}
						}
					}
				}
			}
			// Union-mode flush: one notification per sheet, with its merged range.
			if (unionedChangeCellRangeInternal)
			{
				if (dictionary.Count > 0)
				{
					foreach (GrapeCity.Spreadsheet.IWorksheet worksheet3 in dictionary.Keys)
					{
						SpreadWorksheet2 spreadSheet3 = worksheet3 as SpreadWorksheet2;
						if (spreadSheet3 != null)
						{
							cellRange2 = dictionary[worksheet3];
							sheetView = spreadSheet3.SheetView;
							if (sheetView != null)
							{
								if (sheetView.DataModel is WorksheetDataModel)
								{
									sheetDataModel = (WorksheetDataModel)sheetView.DataModel;
								}
								else if (sheetView.DataModel is GroupDataModel)
								{
									sheetDataModel = (((GroupDataModel)sheetView.DataModel).TargetModel as WorksheetDataModel);
								}
							}
							else
							{
								// A sheet without a view still gets a model notification when
								// notifyModel is true. The view repaint path is skipped for it.
								sheetDataModel = spreadSheet3.DataModel;
							}
							if (spreadSheet3.actionShouldFireCellChange)
							{
								if (notifyModel)
								{
									if (sheetDataModel != null)
									{
										this.NotifyModelCellsChanged(sheetDataModel, cellRange2, resetModel);
									}
								}
								else if (sheetView != null)
								{
									if (sheetView.HasViewIndexes)
									{
										sheetView.InvalidateRange(sheetView.GetViewRowFromModelRow(cellRange2.Row), sheetView.GetViewColumnFromModelColumn(cellRange2.Column), cellRange2.RowCount, cellRange2.ColumnCount, 0, 0);
									}
									else
									{
										sheetView.InvalidateRange(cellRange2.Row, cellRange2.Column, cellRange2.RowCount, cellRange2.ColumnCount, 0, 0);
									}
									sheetView.NotifyDrawingRangeChanged(cellRange2, false);
								}
							}
						}
						else
						{
							// Entries that are not SpreadWorksheet2 notify by default. An
							// AutoTextSettings entry is suppressed only when its SpreadWorksheet2
							// owner has actionShouldFireCellChange off.
							bool flag = true;
							AutoTextSettings subSheet4 = worksheet3 as AutoTextSettings;
							if (subSheet4 != null)
							{
								SpreadWorksheet2 owner = subSheet4.Owner as SpreadWorksheet2;
								if (owner != null)
								{
									flag = owner.actionShouldFireCellChange;
								}
							}
							if (flag)
							{
								cellRange2 = dictionary[worksheet3];
								// The model is looked up by sheet name, as stored when that
								// sheet's first range was recorded.
								ISheetDataModel sheetDataModel2 = dictionary2[worksheet3.Name];
								this.NotifyModelCellsChanged(sheetDataModel2, cellRange2, resetModel);
							}
						}
					}
					return;
				}
			}
		}

		/// <summary>
		/// Publishes cell changes for a sheet without a SheetView, or for an AutoTextSettings
		/// sheet, straight to data models. It then drains the base queue like
		/// NotifySheetCellsChanged, but without view repaints. Union mode is decided per model by
		/// IChangeRangeInfo.UnionedChangeCellRange, and merged ranges are keyed by sheet name. A
		/// null model ends the call before the queue is read.
		/// </summary>
		private void NotifyUnboundCellsChanged(Worksheet worksheet, bool fireCellChange, ISheetDataModel model, int row, int column, int row2, int column2)
		{
			if (model == null)
			{
				return;
			}
			Dictionary<string, CellRange> dictionary = new Dictionary<string, CellRange>();
			Dictionary<string, ISheetDataModel> dictionary2 = new Dictionary<string, ISheetDataModel>();
			CellRange cellRange = null;
			IChangeRangeInfo changeRangeInfo = model as IChangeRangeInfo;
			// Models that do not implement IChangeRangeInfo never use union mode.
			bool flag = changeRangeInfo != null && changeRangeInfo.UnionedChangeCellRange;
			if (flag)
			{
				CellRange cellRange2 = new CellRange(row, column, row2 - row + 1, column2 - column + 1);
				dictionary[worksheet.Name] = cellRange2;
				cellRange = cellRange2;
				if (worksheet is SpreadWorksheet2)
				{
					dictionary2[worksheet.Name] = (model = ((SpreadWorksheet2)worksheet).DataModel);
				}
				else if (worksheet is AutoTextSettings)
				{
					dictionary2[worksheet.Name] = (model = ((AutoTextSettings)worksheet).SheetDataModel);
				}
			}
			else if (fireCellChange)
			{
				// In immediate mode, the passed range is notified only when fireCellChange is set.
				// The queue entries below are not subject to that flag.
				CellRange cellRange3 = new CellRange(row, column, row2 - row + 1, column2 - column + 1);
				this.NotifyModelCellsChanged(model, cellRange3, false);
			}
			int remainedDataChangedCount = base.RemainedDataChangedCount;
			if (remainedDataChangedCount > 0)
			{
				for (int i = 0; i < remainedDataChangedCount; i++)
				{
					GrapeCity.Spreadsheet.IWorksheet changedSheet;
					int changedRow;
					int changedColumn;
					int changedRow2;
					int changedColumn2;
					GrapeCity.Spreadsheet.UI.ActionCategory actionCategory;
					base.GetRemainedDataChanged(i, out changedSheet, out changedRow, out changedColumn, out changedRow2, out changedColumn2, out actionCategory);
					// Only Value entries count. Entries on sheets that are neither
					// SpreadWorksheet2 nor AutoTextSettings are skipped.
					if ((actionCategory & GrapeCity.Spreadsheet.UI.ActionCategory.Value) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						if (changedSheet is SpreadWorksheet2)
						{
							model = ((SpreadWorksheet2)changedSheet).DataModel;
						}
						else
						{
							if (!(changedSheet is AutoTextSettings))
							{
								continue;
							}
							model = ((AutoTextSettings)changedSheet).SheetDataModel;
						}
						changeRangeInfo = model as IChangeRangeInfo;
						// flag is recomputed for each entry from that entry's model, so the flush
						// after the loop depends on the last entry handled.
						flag = (changeRangeInfo != null && changeRangeInfo.UnionedChangeCellRange);
						CellRange cellRange4 = new CellRange(changedRow, changedColumn, changedRow2 - changedRow + 1, changedColumn2 - changedColumn + 1);
						if (flag)
						{
							if (dictionary.TryGetValue(changedSheet.Name, out cellRange))
							{
								cellRange.Union(cellRange4);
							}
							else
							{
								cellRange = (dictionary[changedSheet.Name] = cellRange4);
								if (changedSheet is SpreadWorksheet2)
								{
									dictionary2[changedSheet.Name] = (model = ((SpreadWorksheet2)changedSheet).DataModel);
								}
								else if (changedSheet is AutoTextSettings)
								{
									dictionary2[changedSheet.Name] = (model = ((AutoTextSettings)changedSheet).SheetDataModel);
								}
							}
						}
						else if (changedSheet != worksheet)
						{
							// In immediate mode the sheet passed in is not notified again, since
							// its range was handled before the loop.
							if (changedSheet is SpreadWorksheet2)
							{
								model = ((SpreadWorksheet2)changedSheet).DataModel;
								this.NotifyModelCellsChanged(model, cellRange4, false);
							}
							else if (changedSheet is AutoTextSettings)
							{
								model = ((AutoTextSettings)changedSheet).SheetDataModel;
								this.NotifyModelCellsChanged(model, cellRange4, false);
							}
						}
					}
				}
				// Flushes each merged range with the model stored under the same sheet name.
				if (flag && dictionary.Count > 0)
				{
					foreach (string key in dictionary.Keys)
					{
						cellRange = dictionary[key];
						model = dictionary2[key];
						this.NotifyModelCellsChanged(model, cellRange, false);
					}
					return;
				}
			}
			else if (flag && cellRange != null)
			{
				// With an empty queue, the single range recorded in union mode is flushed here.
				foreach (KeyValuePair<string, CellRange> keyValuePair in dictionary)
				{
					this.NotifyModelCellsChanged(dictionary2[keyValuePair.Key], cellRange, false);
				}
			}
		}

		/// <summary>
		/// Handles a single-cell change; while suspended, the sheet is only recorded. A
		/// SpreadWorksheet2 with a SheetView goes through NotifySheetCellsChanged with the model
		/// notified. One without a view goes through NotifyUnboundCellsChanged, as does any
		/// AutoTextSettings sheet, whose changes are always passed as firing.
		/// </summary>
		protected override void OnDataChanged(IWorksheet worksheet, int row, int column)
		{
			if (this._suspendCount == 0)
			{
				SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
				if (sheet != null)
				{
					SheetView sheetView = sheet.SheetView;
					if (sheetView == null)
					{
						this.NotifyUnboundCellsChanged(sheet, sheet.actionShouldFireCellChange, sheet.DataModel, row, column, row, column);
						return;
					}
					this.NotifySheetCellsChanged(sheet, row, column, row, column, true, false);
					RalraNo ralraNo = sheetView.RalraNo;
					// With enhanced borders, the viewport information is cleared after a change on
					// the control's active sheet.
					if (ralraNo != null && ralraNo.UsesEnhancedBorders() && sheetView == ralraNo.ActiveSheet)
					{
						sheetView.ClearViewportInfos();
						return;
					}
				}
				else
				{
					AutoTextSettings subSheet = worksheet as AutoTextSettings;
					if (subSheet != null)
					{
						this.NotifyUnboundCellsChanged(subSheet, true, subSheet.SheetDataModel, row, column, row, column);
						return;
					}
				}
			}
			else
			{
				this.AddUpdatedSheet(worksheet as SpreadWorksheet2);
				return;
			}
		}

		/// <summary>
		/// Handles a range change that carries ActionCategory flags; null or workbook-less sheets
		/// are ignored. Value changes notify the model, with a model reset when ModelReset is also
		/// set. A category of None only repaints the range. Other categories skip both steps, and
		/// every case then runs InvalidateSheetViews.
		/// </summary>
		protected override void OnDataChanged(IWorksheet worksheet, int row, int column, int row2, int column2, GrapeCity.Spreadsheet.UI.ActionCategory invalidateCategory)
		{
			if (worksheet == null || worksheet.Workbook == null)
			{
				return;
			}
			if (this._suspendCount == 0)
			{
				SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
				if (sheet != null)
				{
					SheetView sheetView = sheet.SheetView;
					if (sheetView == null)
					{
						this.NotifyUnboundCellsChanged(sheet, sheet.actionShouldFireCellChange, sheet.DataModel, row, column, row2, column2);
						return;
					}
					if ((invalidateCategory & GrapeCity.Spreadsheet.UI.ActionCategory.Value) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						this.NotifySheetCellsChanged(sheet, row, column, row2, column2, true, (invalidateCategory & GrapeCity.Spreadsheet.UI.ActionCategory.ModelReset) != GrapeCity.Spreadsheet.UI.ActionCategory.None);
					}
					else if (invalidateCategory == GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						sheetView.InvalidateRange(row, column, row2 - row + 1, column2 - column + 1, 0, 0);
					}
					this.InvalidateSheetViews(sheet, row, column, row2, column2, invalidateCategory);
					// Sparkline changes also repaint the whole sparkline group of the active cell,
					// inflated by 2 on each axis, and then return. This happens only when that
					// cell lies in the range, where a row or column of -1 matches any active row
					// or column.
					if ((invalidateCategory & GrapeCity.Spreadsheet.UI.ActionCategory.Sparkline) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						int activeRow;
						int activeColumn;
						sheet.View.GetActiveCell(out activeRow, out activeColumn);
						if ((row <= activeRow && activeRow <= row2 || row == -1) && (column <= activeColumn && activeColumn <= column2 || column == -1))
						{
							GrapeCity.Spreadsheet.Sparkline sparkline = sheet.Sparklines[activeRow, activeColumn];
							if (sparkline != null)
							{
								Reference unionedRange = sparkline.Group.GetUnionedRange();
								sheetView.InvalidateRange(unionedRange.Row, unionedRange.Column, unionedRange.Row2 - unionedRange.Row + 1, unionedRange.Column2 - unionedRange.Column + 1, 2, 2);
								return;
							}
						}
					}
				}
				else
				{
					AutoTextSettings subSheet = worksheet as AutoTextSettings;
					if (subSheet != null)
					{
						this.NotifyUnboundCellsChanged(subSheet, true, subSheet.SheetDataModel, row, column, row2, column2);
						return;
					}
				}
			}
			else
			{
				// While suspended, the sheet passed in and the sheet of each queued Value entry
				// are recorded for the layout reset on resume. The loop reuses invalidateCategory
				// to hold each entry's category.
				this.AddUpdatedSheet(worksheet as SpreadWorksheet2);
				int remainedDataChangedCount = base.RemainedDataChangedCount;
				if (remainedDataChangedCount > 0)
				{
					for (int i = 0; i < remainedDataChangedCount; i++)
					{
						GrapeCity.Spreadsheet.IWorksheet changedSheet;
						int changedRow;
						int changedColumn;
						int changedRow2;
						int changedColumn2;
						base.GetRemainedDataChanged(i, out changedSheet, out changedRow, out changedColumn, out changedRow2, out changedColumn2, out invalidateCategory);
						if ((invalidateCategory & GrapeCity.Spreadsheet.UI.ActionCategory.Value) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
						{
							this.AddUpdatedSheet(changedSheet as SpreadWorksheet2);
						}
					}
					return;
				}
			}
		}

        /// <summary>
        /// Maps ActionCategory flags to view refreshes for a SpreadWorksheet2 that has a SheetView;
        /// several flags can apply in one call. Dimension clears each SpreadView's layout state and
        /// repaints diagonal lines over the range. ResetCellSpans rebuilds size caches and shape
        /// anchors, and Cell updates the data validation note. View refreshes all views, Redraw
        /// without View only repaints them, and Rows notifies row changes.
        /// </summary>
        internal void InvalidateSheetViews(IWorksheet worksheet, int row, int column, int row2, int column2, GrapeCity.Spreadsheet.UI.ActionCategory category)
		{
			SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
			if (sheet != null)
			{
				SheetView sheetView = sheet.SheetView;
				if (sheetView != null)
				{
					if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Dimension) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						// Counts come from the corner cells: rows 3 to 7 give 5.
						int rowCount = row2 - row + 1;
						int columnCount = column2 - column + 1;
						foreach (SpreadView spreadView in sheetView.SpreadViews)
						{
							spreadView.ClearLayoutState();
							spreadView.PaintDiagonalLines(row, column, rowCount, columnCount);
						}
					}
					if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.ResetCellSpans) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						sheetView.CachedLinearRangeAxisManager.InvalidateCaches();
						sheetView.RefreshDrawingContainer();
						sheetView.DrawingContainer.EnsureShapeAnchors(row, true);
						sheetView.DrawingContainer.UpdateTrailingFrozenShapes(false);
					}
					if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Cell) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						sheetView.dataValidationNote?.Update(sheetView);
					}
					if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.View) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						sheetView.RefreshSpreadViews();
					}
					else if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Redraw) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						foreach (SpreadView spreadView2 in sheetView.SpreadViews)
						{
							spreadView2.Invalidate();
						}
					}
					if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Rows) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						sheetView.NotifySheetRowsChanged(row, column, row2 - row + 1, column2 - column + 1);
					}
					RalraNo ralraNo = sheetView.RalraNo;
					// With enhanced borders, any of the listed categories on the control's active
					// sheet clears its viewport information. Cell, FormulaBar, Comment or Rows on
					// their own do not.
					if ((category & (GrapeCity.Spreadsheet.UI.ActionCategory.Style | GrapeCity.Spreadsheet.UI.ActionCategory.Table | GrapeCity.Spreadsheet.UI.ActionCategory.Header | GrapeCity.Spreadsheet.UI.ActionCategory.Dimension | GrapeCity.Spreadsheet.UI.ActionCategory.View | GrapeCity.Spreadsheet.UI.ActionCategory.Value | GrapeCity.Spreadsheet.UI.ActionCategory.ResetCellSpans | GrapeCity.Spreadsheet.UI.ActionCategory.Drawing | GrapeCity.Spreadsheet.UI.ActionCategory.Formula | GrapeCity.Spreadsheet.UI.ActionCategory.Viewport | GrapeCity.Spreadsheet.UI.ActionCategory.Redraw)) != GrapeCity.Spreadsheet.UI.ActionCategory.None && ralraNo != null && ralraNo.UsesEnhancedBorders() && sheetView == ralraNo.ActiveSheet)
					{
						sheetView.ClearViewportInfos();
					}
					// Control-level parts follow. FormulaBar refreshes the editor's read-only
					// state, Comment updates the comment popup, and Table rebuilds the name box
					// list.
					if (ralraNo != null)
					{
						if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.FormulaBar) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
						{
							ralraNo.ActiveView2.RefreshEditorReadOnly();
						}
						if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Comment) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
						{
							ralraNo.ActiveView.UpdateCommentPopup(false);
						}
						if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Table) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
						{
							NameBox nameTextBox = ralraNo.ActiveView.NameTextBox;
							if (nameTextBox != null)
							{
								nameTextBox.RebuildNameList(null, null);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A defined name change rebuilds the active view's name box list. It returns early for a
		/// workbook that is not a SpreadWorkbookImpl, a missing control, or a view without a name
		/// box.
		/// </summary>
		protected override void OnDefinedNameChanged(IWorkbook workbook, IName definedName)
		{
			SpreadWorkbookImpl spreadWorkbook = workbook as SpreadWorkbookImpl;
			if (spreadWorkbook == null)
			{
				return;
			}
			RalraNo spread = spreadWorkbook.spreadControl;
			if (spread == null)
			{
				return;
			}
			NameBox nameTextBox = spread.ActiveView.NameTextBox;
			if (nameTextBox == null)
			{
				return;
			}
			nameTextBox.RebuildNameList(null, null);
		}

		/// <summary>
		/// Workbook-wide invalidation on the control's active view. View or Redraw resets the
		/// layout and updates the shown chartsheet, while Visibility alone only redoes the sheet
		/// layout. Independently of these, FormulaBar forces a formula box update and WindowSize
		/// drops the viewport info cache.
		/// </summary>
		protected override void Invalidate(IWorkbook workbook, GrapeCity.Spreadsheet.UI.ActionCategory category)
		{
			SpreadWorkbookImpl spreadWorkbook = workbook as SpreadWorkbookImpl;
			if (spreadWorkbook == null || spreadWorkbook.spreadControl == null)
			{
				return;
			}
			SpreadView spreadView = spreadWorkbook.spreadControl.ActiveView;
			if ((category & (GrapeCity.Spreadsheet.UI.ActionCategory.View | GrapeCity.Spreadsheet.UI.ActionCategory.Redraw)) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
			{
				spreadView.ResetLayout();
				SheetView sheetView = spreadView.GetSheetView();
				if (sheetView != null)
				{
					this.InvalidateChartsheet(sheetView.Worksheet, category);
				}
			}
			else if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Visibility) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
			{
				spreadView.InvalidateSheetLayout();
			}
			if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.FormulaBar) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
			{
				spreadView.UpdateFormulaTextBox(true);
			}
			if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.WindowSize) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
			{
				spreadView.ClearViewportInfoCache();
			}
		}

		/// <summary>
		/// View on a chartsheet that is the workbook's active chart resets the active view's
		/// layout. With zoom to fit on, it also recomputes the status bar zoom. Redraw repaints the
		/// control's ActiveView2. The worksheet must be a SpreadWorksheet2, since the direct cast
		/// throws otherwise.
		/// </summary>
		internal void InvalidateChartsheet(IWorksheet worksheet, GrapeCity.Spreadsheet.UI.ActionCategory category)
		{
			if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.View) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
			{
				SheetView sheetView = ((SpreadWorksheet2)worksheet).SheetView;
				if (sheetView.IsChartsheet && worksheet.Workbook.ActiveChart == worksheet)
				{
					sheetView.RalraNo.ActiveView.ResetLayout();
					if (sheetView.Worksheet.View.ZoomToFit)
					{
						FpStatusBar statusBar = sheetView.RalraNo.StatusBar2;
						if (statusBar != null)
						{
							statusBar.UpdateZoomToFit();
						}
					}
				}
			}
			if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Redraw) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
			{
				SheetView sheetView2 = ((SpreadWorksheet2)worksheet).SheetView;
				RalraNo ralraNo = sheetView2.RalraNo;
				if (ralraNo != null)
				{
					ralraNo.ActiveView2.Invalidate();
				}
			}
		}

		/// <summary>
		/// Repaints the area a drawing object covers, pane by pane. It acts only on the control's
		/// active sheet and only while the control's layout is not suspended. A null drawing object
		/// repaints the whole control instead.
		/// </summary>
		protected override void Invalidate(Worksheet worksheet, DrawingObject drawingObject)
		{
			SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
			if (sheet != null)
			{
				SheetView sheetView = sheet.SheetView;
				if (sheetView == null)
				{
					return;
				}
				RalraNo ralraNo = sheetView.RalraNo;
				if (ralraNo != null && !ralraNo.IsLayoutSuspended && ralraNo.ActiveSheet == sheetView)
				{
					bool displayFormulas = worksheet.View.DisplayFormulas;
					if (drawingObject != null)
					{
						ShapeEditor shapeEditor = ralraNo.AnnotationHandler;
						foreach (SpreadView spreadView in sheetView.SpreadViews)
						{
							SheetView sheetView2 = spreadView.GetSheetView();
							WorksheetDrawing drawing = worksheet.Drawing;
							SpreadViewportInfo viewportInfo = spreadView.GetViewportInfo(sheetView2);
							bool rightToLeft = spreadView.IsRightToLeftLayout();
							// Pane indices start at -1 when there are frozen leading rows or
							// columns, and the last index is extended by one when trailing rows or
							// columns are frozen. Example: 2 frozen rows, no trailing frozen rows
							// and RowPaneCount 1 give row panes -1 and 0.
							int lastRowPane = (sheetView2.FrozenTrailingRowCount > 0) ? viewportInfo.RowPaneCount : (viewportInfo.RowPaneCount - 1);
							int lastColumnPane = (sheetView2.FrozenTrailingColumnCount > 0) ? viewportInfo.ColumnPaneCount : (viewportInfo.ColumnPaneCount - 1);
							int frozenColumnCount = sheetView2.FrozenColumnCount;
							int frozenRowCount = sheetView2.FrozenRowCount;
							for (int rowPane = (frozenRowCount > 0) ? -1 : 0; rowPane <= lastRowPane; rowPane++)
							{
								for (int columnPane = (frozenColumnCount > 0) ? -1 : 0; columnPane <= lastColumnPane; columnPane++)
								{
									double left = shapeEditor.GetViewportLeft(spreadView, columnPane);
									double top = shapeEditor.GetViewportTop(spreadView, rowPane);
									double width = shapeEditor.GetViewportWidth(spreadView, columnPane);
									double height = shapeEditor.GetViewportHeight(spreadView, rowPane);
									// Each pane computes the object's rectangle at that pane's
									// zoom. The display rectangle then adds what the drawing
									// paints outside it.
									float zoom = shapeEditor.GetZoomScale(worksheet, spreadView, (int)width, (int)height);
									GrapeCity.Drawing.Rectangle rectangle = shapeEditor.GetObjectRectangle(spreadView, (int)width, (int)height, null, drawingObject, worksheet, displayFormulas, true, zoom);
									GrapeCity.Drawing.Rectangle displayRectangle = drawing.GetDisplayRectangle(drawingObject, rectangle, true, false);
									GrapeCity.Spreadsheet.Drawing.Shape sheetShape = drawingObject as GrapeCity.Spreadsheet.Drawing.Shape;
									bool flag = sheetShape != null && sheetShape.Selected;
									bool rightToLeft2 = ralraNo.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
									// A selected shape widens the area by its selection frame, and
									// selected children of a composite shape add their own frames,
									// so the painted frames fall inside the repainted area.
									if (flag)
									{
										GrapeCity.Drawing.Rectangle rectangle2 = rectangle;
										shapeEditor.History.FramePainter.InflateBounds(drawingObject, ref rectangle2, rectangle, rightToLeft2, ralraNo.EffectiveZoomFactor);
										displayRectangle.Union(rectangle2);
									}
									ICompositeShape compositeShape = drawingObject as ICompositeShape;
									if (compositeShape != null)
									{
										GrapeCity.Spreadsheet.Drawing.DrawingObject[] selectedChilds = compositeShape.GetSelectedChilds();
										if (selectedChilds != null)
										{
											foreach (GrapeCity.Spreadsheet.Drawing.Shape sheetShape2 in selectedChilds)
											{
												GrapeCity.Drawing.Rectangle rectangle3 = shapeEditor.GetObjectRectangle(spreadView, (int)width, (int)height, null, sheetShape2, worksheet, displayFormulas, true, zoom);
												GrapeCity.Drawing.Rectangle rectangle4 = rectangle3;
												shapeEditor.History.FramePainter.InflateBounds(sheetShape2, ref rectangle4, rectangle, rightToLeft2, ralraNo.EffectiveZoomFactor);
												displayRectangle.Union(rectangle4);
											}
										}
									}
									bool flag2 = false;
									ShapeEditingData shapeEditingData = drawing.ShapeEditingData;
									if (shapeEditingData != null)
									{
										// While nodes of a shape in the same root are being
										// edited, the free-form area is invalidated separately
										// below. Editing the object itself as a shape adds a
										// 2-unit margin instead.
										if (shapeEditingData.IsEditingShapeNodes && shapeEditingData.Shape != null && shapeEditingData.Shape.Root == drawingObject.Root)
										{
											flag2 = true;
										}
										else if (shapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.Shape && shapeEditingData.Shape == drawingObject)
										{
											GrapeCity.Drawing.Rectangle rectangle5 = rectangle;
											rectangle5.Inflate(2.0, 2.0);
											displayRectangle.Union(rectangle5);
										}
									}
									double offsetX;
									double offsetY;
									// Shifts from sheet coordinates to pane-relative ones. In
									// right-to-left layout, except on a chartsheet, X is mirrored
									// within the pane: a 40-wide rectangle at X 10 in a 300-wide
									// pane moves to 300 - 50 = 250.
									spreadView.GetViewportVirtualOffsets(rowPane, columnPane, out offsetX, out offsetY);
									displayRectangle.Offset(-offsetX, -offsetY);
									if (rightToLeft && worksheet.Type != WorksheetType.ChartSheet)
									{
										displayRectangle.X = width - displayRectangle.Right;
									}
									if (flag2)
									{
										spreadView.Owner.AnnotationHandler.InvalidateFreeFormArea(spreadView, rowPane, columnPane, worksheet, shapeEditingData.Shape, null);
									}
									// Only rectangles that overlap the pane are repainted, after
									// being moved by the pane's left and top into control
									// coordinates.
									GrapeCity.Drawing.Rectangle rectangle6 = new GrapeCity.Drawing.Rectangle(0.0, 0.0, width, height);
									if (rectangle6.IntersectsWith(displayRectangle))
									{
										displayRectangle.Offset(left, top);
										spreadView.Owner.InvalidateRectangle(displayRectangle, false);
										spreadView.InvalidateSelectionBorder(displayRectangle);
									}
								}
							}
						}
						return;
					}
					ralraNo.Invalidate();
				}
			}
		}

		/// <summary>
		/// Replays the last mouse move on the control's active view, after shape selection,
		/// disposal or moves.
		/// </summary>
		internal void RefreshSpreadView(RalraNo spread)
		{
			SpreadView spreadView = spread.ActiveView;
			spreadView.ReplayMouseMove();
		}

		/// <summary>
		/// Handles shape changes for SpreadWorksheet2 sheets; other sheets go straight to the base.
		/// Changes during load, and changes to the shape being annotated, are ignored. CellNote
		/// shapes are removed before the base sees the event. The active view is then updated for
		/// the change type, and finally the formula box's read-only state is set from the current
		/// selection.
		/// </summary>
		protected override void OnShapeChanged(IWorksheet worksheet, GrapeCity.Spreadsheet.Drawing.ShapeEventArgs e)
		{
			SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
			if (sheet != null)
			{
				SheetView sheetView = sheet.SheetView;
				if (sheetView.isLoading)
				{
					return;
				}
				RalraNo ralraNo = sheetView.RalraNo;
				if (ralraNo.AnnotationHandler.CurrentInteraction == ShapeInteraction.Annotating && e.Shape != null && e.Shape == ralraNo.AnnotationHandler.ActiveShape)
				{
					return;
				}
				GrapeCity.Spreadsheet.Drawing.ShapeEventArgs shapeEventArgs = e;
				// A change on a CellNote itself never reaches the base. For multi-shape events the
				// notes are filtered out, and the base is skipped when nothing is left. Example:
				// Shapes holding a note and a rectangle become an event with only the rectangle.
				if (shapeEventArgs.Shape is CellNote)
				{
					shapeEventArgs = null;
				}
				else if (shapeEventArgs.Shape != null)
				{
					int count = shapeEventArgs.Shapes.Length;
					if (count > 0)
					{
						List<GrapeCity.Spreadsheet.Drawing.IShape> list = new List<GrapeCity.Spreadsheet.Drawing.IShape>();
						for (int i = 0; i < count; i++)
						{
							GrapeCity.Spreadsheet.Drawing.IShape shape = shapeEventArgs.Shapes[i];
							if (!(shape is CellNote))
							{
								list.Add(shape);
							}
						}
						if (list.Count > 0)
						{
							shapeEventArgs = new GrapeCity.Spreadsheet.Drawing.ShapeEventArgs(list.ToArray(), shapeEventArgs.Type);
						}
						else
						{
							shapeEventArgs = null;
						}
					}
				}
				if (shapeEventArgs != null)
				{
					base.OnShapeChanged(worksheet, shapeEventArgs);
				}
				SpreadView spreadView = ralraNo.ActiveView;
				// The switch reads the original event, so note changes still update the views even
				// though the base did not see them.
				switch (e.Type)
				{
				case GrapeCity.Spreadsheet.Drawing.ShapeChangeType.Deselect:
				{
					// On deselect, when no cell is being edited, a formula edit on a shape is
					// ended once no drawing objects remain selected, and the formula box is
					// refreshed.
					if (!spreadView.EditMode && spreadView.FormulaTextBox != null)
					{
						if (!sheet.Drawing.ContainsSelectedDrawingObjects && ralraNo.AnnotationHandler.IsFormulaEditing)
						{
							ralraNo.AnnotationHandler.EndFormulaEdit(spreadView, false);
						}
						spreadView.UpdateFormulaTextBox(true);
					}
					FarPoint.Win.Spread.Chart.SpreadChart spreadChart = spreadView.SelectChartOnSheet(sheet);
					if (spreadChart != null)
					{
						// The chart's selected element is cleared unless the deselected shape is
						// an unselected direct child of the chart. The search compares each of the
						// chart's children by reference.
						bool flag = true;
						GrapeCity.Spreadsheet.Drawing.IShape shape2 = e.Shape;
						ICompositeShape compositeShape = spreadChart._WrappedChart as ICompositeShape;
						if (compositeShape != null && shape2 != null && !shape2.Selected)
						{
							for (int i = 0, childCount = compositeShape.Count; i < childCount; i++)
							{
								if (compositeShape[i] == shape2)
								{
									flag = false;
									break;
								}
							}
						}
						if (flag)
						{
							spreadChart.SelectedObject = null;
						}
					}
					spreadView.UpdateEditorOverlay(spreadView.GetSheetView(), false, false);
					break;
				}
				case GrapeCity.Spreadsheet.Drawing.ShapeChangeType.Select:
				{
					GrapeCity.Spreadsheet.Drawing.IShape shape3 = e.Shape;
					// Selecting a shape inside a chart selects the chart. If no drawing objects
					// are left selected, the focus cell range is repainted instead.
					if (shape3 != null && shape3.Selected)
					{
						GrapeCity.Spreadsheet.Drawing.Shape chartShape = ((DrawingObject)shape3).FindChartShape(true);
						if (chartShape != null && chartShape != shape3)
						{
							spreadView.SelectChartOnSheet(sheet);
						}
						else if (!sheet.Drawing.ContainsSelectedDrawingObjects)
						{
							spreadView.InvalidateFocusCellRange(ralraNo.FocusCellMode);
						}
					}
					spreadView.RefreshLayout(true, true);
					if (spreadView.FormulaTextBox != null)
					{
						spreadView.UpdateFormulaTextBox(false);
					}
					this.RefreshSpreadView(spreadView.Owner);
					break;
				}
				case GrapeCity.Spreadsheet.Drawing.ShapeChangeType.NameChanged:
				{
					NameBox nameTextBox = spreadView.NameTextBox;
					if (nameTextBox != null)
					{
						nameTextBox.RefreshSelectionText();
					}
					// Name changes only refresh the name box text, and they skip the formula box
					// update at the end.
					return;
				}
				case GrapeCity.Spreadsheet.Drawing.ShapeChangeType.Dispose:
					if (spreadView.FormulaTextBox != null)
					{
						spreadView.UpdateFormulaTextBox(false);
					}
					this.RefreshSpreadView(spreadView.Owner);
					break;
				case GrapeCity.Spreadsheet.Drawing.ShapeChangeType.Moved:
					this.RefreshSpreadView(spreadView.Owner);
					break;
				case GrapeCity.Spreadsheet.Drawing.ShapeChangeType.SheetBoundShape:
				{
					// When a shape is bound to the sheet, the formula box exists and no cell is
					// being edited, a formula edit on another shape is ended, and then the box is
					// refreshed.
					if (spreadView.EditMode || spreadView.FormulaTextBox == null)
					{
						break;
					}
					GrapeCity.Spreadsheet.Drawing.Shape shape = e.Shape as GrapeCity.Spreadsheet.Drawing.Shape;
					if (shape != null && !shape.IsEditingFormula && ralraNo.AnnotationHandler.IsFormulaEditing)
					{
						ralraNo.AnnotationHandler.EndFormulaEdit(spreadView, true);
					}
					spreadView.UpdateFormulaTextBox(true);
					break;
				}
				case GrapeCity.Spreadsheet.Drawing.ShapeChangeType.ShapeUpdated:
				{
					GrapeCity.Spreadsheet.Drawing.IShape shape4 = e.Shape;
					if (shape4 != null && shape4.Selected && shape4.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Chart)
					{
						spreadView.SelectChartOnSheet(sheet);
					}
					break;
				}
				}
				// Formula box read-only rules. The box is read-only with several objects selected,
				// with no single shape, with a chart, or with a locked shape while object locks
				// are on and ProtectionMode is not Sheet. Otherwise it is editable only when the
				// shape supports formulas. With nothing selected, it is read-only only on a
				// chartsheet.
				if (spreadView.FormulaTextBox != null)
				{
					WorksheetDrawing drawing = sheet.Drawing;
					if (drawing.ContainsSelectedDrawingObjects)
					{
						GrapeCity.Spreadsheet.Drawing.Shape uniqueSelectedShape = WorksheetDrawing.GetUniqueSelectedShape(drawing.SelectedDrawingObjects[0]);
						if (drawing.SelectedDrawingObjectCount > 1 || uniqueSelectedShape == null || uniqueSelectedShape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Chart || ((sheet.ProtectionMode != ProtectionMode.Sheet && (sheet.Locks & WorksheetLocks.Objects) != WorksheetLocks.None) && uniqueSelectedShape.Locked))
						{
							spreadView.FormulaTextBox.ReadOnly = true;
							return;
						}
						spreadView.FormulaTextBox.ReadOnly = !uniqueSelectedShape.IsSupportedFormula();
						return;
					}
					else
					{
						spreadView.FormulaTextBox.ReadOnly = sheetView.IsChartsheet;
					}
				}
				return;
			}
			base.OnShapeChanged(worksheet, e);
		}

		/// <summary>
		/// Returns a chart reached through a single selection. That is the selected object when it
		/// is a chart, or shape 0 of a chartsheet when includeChartsheet is set. Otherwise it is
		/// the chart found by descending through composites that each have exactly one selected
		/// child. Any other selection, including zero or several objects, gives null.
		/// </summary>
		internal static GrapeCity.Spreadsheet.Drawing.Shape GetSingleSelectedShape(Worksheet worksheet, bool includeChartsheet = false)
		{
			if (worksheet.Drawing.SelectedDrawingObjectCount == 1)
			{
				GrapeCity.Spreadsheet.Drawing.Shape sheetShape = worksheet.Drawing.SelectedDrawingObjects[0];
				if (sheetShape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Chart)
				{
					return sheetShape;
				}
				if (includeChartsheet && worksheet.Type == WorksheetType.ChartSheet)
				{
					return worksheet.Drawing.GetShape(0);
				}
				// Example: a selected group whose only selected child is a chart returns that
				// chart, while a group with two selected children returns null.
				do
				{
					ICompositeShape compositeShape = sheetShape as ICompositeShape;
					if (compositeShape == null)
					{
						return null;
					}
					GrapeCity.Spreadsheet.Drawing.DrawingObject[] selectedChilds = compositeShape.GetSelectedChilds();
					if (selectedChilds == null || selectedChilds.Length != 1)
					{
						return null;
					}
					sheetShape = (GrapeCity.Spreadsheet.Drawing.Shape)selectedChilds[0];
				}
				while (sheetShape.Type != GrapeCity.Spreadsheet.Drawing.ShapeType.Chart);
				return sheetShape;
			}
			return null;
		}

		/// <summary>
		/// Range invalidation with ActionCategory flags for SpreadWorksheet2 and AutoTextSettings
		/// sheets, where a row or column of -1 means the whole axis. While suspended, the sheet is
		/// only recorded. Flags are handled in sequence, so one call can reset size caches, repaint
		/// cells, update headers and refresh the formula box.
		/// </summary>
		protected override void Invalidate(IWorksheet worksheet, int row, int column, int row2, int column2, GrapeCity.Spreadsheet.UI.ActionCategory category = GrapeCity.Spreadsheet.UI.ActionCategory.None)
		{
			// The core's range invalidate carries no context object (a changed table, drawing
			// object, thread or workbook); the branches below read none.
			object context = null;
			if (this._suspendCount == 0)
			{
				SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
				if (sheet != null)
				{
					SheetView sheetView = sheet.SheetView;
					if (sheetView == null || sheetView.RalraNo == null)
					{
						return;
					}
					SpreadView spreadView = sheetView.RalraNo.ActiveView;
					// A visible sheet to the left of the first shown tab becomes the first shown
					// tab. Any other visibility change redoes the sheet layout.
					if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Visibility) != GrapeCity.Spreadsheet.UI.ActionCategory.None && spreadView != null)
					{
						if (worksheet.Visible == SheetVisibility.Visible && spreadView.LeftTab > worksheet.Index)
						{
							spreadView.LeftTab = worksheet.Index;
						}
						else
						{
							spreadView.InvalidateSheetLayout();
						}
					}
					if ((category & (GrapeCity.Spreadsheet.UI.ActionCategory.View | GrapeCity.Spreadsheet.UI.ActionCategory.Redraw)) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						// Cached sizes are dropped for what changed. Both -1 drops everything,
						// column -1 alone drops rows row to row2, and row -1 alone drops the
						// columns. A specific cell keeps the caches.
						if (row == -1 && column == -1)
						{
							sheetView.CachedLinearRangeAxisManager.InvalidateCaches();
						}
						else if (column == -1)
						{
							sheetView.CachedLinearRangeAxisManager.ResetRowSizes(row, row2 - row + 1);
						}
						else if (row == -1)
						{
							sheetView.CachedLinearRangeAxisManager.ResetColumnSizes(column, column2 - column + 1);
						}
						sheetView.UpdateAllNoteVisibility();
						sheetView.DrawingContainer.UpdateTrailingFrozenShapes(true);
						if (spreadView != null)
						{
							spreadView.ResetLayout();
						}
						if (spreadView != null)
						{
							spreadView.CacheFrozenState(sheetView);
						}
					}
					if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.ResetCellSpans) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						sheetView.CachedLinearRangeAxisManager.InvalidateCaches();
						sheetView.RefreshDrawingContainer();
						sheetView.DrawingContainer.EnsureShapeAnchors(row, true);
						sheetView.DrawingContainer.UpdateTrailingFrozenShapes(false);
					}
					bool flag = false;
					if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Layout) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						flag = true;
						sheetView.ClearInvalidatedCells();
					}
					// Counts are 0 for a whole axis. Example: row -1, column 2 and column2 4 give
					// rowCount 0 and columnCount 3.
					int rowCount = (row != -1) ? (row2 - row + 1) : 0;
					int columnCount = (column != -1) ? (column2 - column + 1) : 0;
					if ((category & (GrapeCity.Spreadsheet.UI.ActionCategory.Drawing | GrapeCity.Spreadsheet.UI.ActionCategory.Dimension)) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						flag = true;
					}
					// Drawings are told about the range when the category is None or has any flag
					// other than FormulaBar, ActiveCell and Visibility. The call is repeated for
					// each SpreadView showing this sheet.
					if (category == GrapeCity.Spreadsheet.UI.ActionCategory.None || (category & ~(GrapeCity.Spreadsheet.UI.ActionCategory.FormulaBar | GrapeCity.Spreadsheet.UI.ActionCategory.ActiveCell | GrapeCity.Spreadsheet.UI.ActionCategory.Visibility)) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						foreach (SpreadView spreadView1 in sheetView.SpreadViews)
						{
							if (spreadView1.GetSheetView() == sheetView)
							{
								sheetView.NotifyDrawingRangeChanged(new CellRange(row, column, rowCount, columnCount), true);
							}
						}
					}
					// flag2 is set when anything other than FormulaBar and Visibility is present.
					// It gates the plain range repaint below.
					bool flag2 = (category & ~(GrapeCity.Spreadsheet.UI.ActionCategory.FormulaBar | GrapeCity.Spreadsheet.UI.ActionCategory.Visibility)) != GrapeCity.Spreadsheet.UI.ActionCategory.None;
					// Layout, Drawing or Dimension clear the layout state of the views showing
					// this sheet, instead of repainting a range.
					if (flag)
					{
						foreach (SpreadView spreadView2 in sheetView.SpreadViews)
						{
							if (spreadView2.GetSheetView() == sheetView)
							{
								spreadView2.ClearLayoutState();
								if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Cell) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
								{
									sheetView.dataValidationNote?.Update(sheetView);
								}
								if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Table) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
								{
									TableHandle table = context as TableHandle;
									if (table != null)
									{
										sheetView.TableViewManager.RefreshTableAfterMove(row, column, row2, column2, table);
									}
								}
							}
						}
					}
					else if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.ObjectBounds) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						this.Invalidate(sheet, (DrawingObject)context);
					}
					else
					{
						if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Table) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
						{
							if (context != null)
							{
								TableHandle table2 = context as TableHandle;
								if (table2 != null)
								{
									sheetView.TableViewManager.RefreshTableAfterMove(row, column, row2, column2, table2);
									sheetView.InvalidateSpreadViews(row, column, rowCount, columnCount);
								}
							}
							// Any Table change ends cell editing in every view of the sheet.
							foreach (SpreadView spreadView3 in sheetView.SpreadViews)
							{
								spreadView3.EndCellEdit();
							}
						}
						// Style repaints the range in all views, and Cell updates the data
						// validation note.
						if ((category & (GrapeCity.Spreadsheet.UI.ActionCategory.Style | GrapeCity.Spreadsheet.UI.ActionCategory.Cell)) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
						{
							if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Style) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
							{
								sheetView.InvalidateSpreadViews(row, column, rowCount, columnCount);
							}
							if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Cell) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
							{
								sheetView.dataValidationNote?.Update(sheetView);
							}
						}
						if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.ActiveCell) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
						{
							// The exact combination of row and column -1 with row2 and column2 -2
							// makes every view refresh its layout and repaint its focus cell.
							// Otherwise, views showing this sheet get a selection change for the
							// range when it is a normal worksheet.
							if (row == -1 && column == -1 && row2 == -2 && column2 == -2)
							{
								foreach (SpreadView spreadView4 in sheetView.SpreadViews)
								{
									spreadView4.RefreshLayout(false, false);
									spreadView4.InvalidateFocusCellRange(sheetView.RalraNo.FocusCellMode);
								}
							}
							else
							{
								foreach (SpreadView spreadView5 in sheetView.SpreadViews)
								{
									if (sheetView.Worksheet.Type == WorksheetType.Worksheet && spreadView5.GetSheetView() == sheetView)
									{
										spreadView5.OnSelectionModelChanged(sheetView, new SheetSelectionModelEventArgs(row, column, rowCount, columnCount));
									}
								}
							}
						}
						else if (flag2 && ((category & (GrapeCity.Spreadsheet.UI.ActionCategory.View | GrapeCity.Spreadsheet.UI.ActionCategory.Redraw)) == GrapeCity.Spreadsheet.UI.ActionCategory.None) || category == GrapeCity.Spreadsheet.UI.ActionCategory.None || category == GrapeCity.Spreadsheet.UI.ActionCategory.Sparkline)
						{
							// A plain repaint runs for None, for Sparkline alone, or for other
							// flags without View and Redraw. Sparkline alone inflates by 2 on both
							// axes; everything else inflates by 0.
							int inflate = (category == GrapeCity.Spreadsheet.UI.ActionCategory.Sparkline) ? 2 : 0;
							if (sheetView.HasViewIndexes)
							{
								sheetView.InvalidateRange(sheetView.GetViewRowFromModelRow(row), sheetView.GetViewColumnFromModelColumn(column), rowCount, columnCount, inflate, inflate);
							}
							else
							{
								sheetView.InvalidateRange(row, column, rowCount, columnCount, inflate, inflate);
							}
						}
					}
					if (spreadView != null && (category & GrapeCity.Spreadsheet.UI.ActionCategory.TabStrip) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						spreadView.ScrollTabsToIndex(spreadView.ActiveSheetIndex);
					}
					if (spreadView != null && (category & GrapeCity.Spreadsheet.UI.ActionCategory.Header) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						// Header repaints the column header, row header and column footer cells
						// across the changed columns or rows, with -1 marking the other axis.
						spreadView.InvalidateColumnHeaderCells(-1, column, -1, columnCount);
						spreadView.InvalidateRowHeaderCells(row, -1, rowCount, -1);
						spreadView.InvalidateColumnFooterCells(-1, column, -1, columnCount);
					}
					if (spreadView != null && (category & GrapeCity.Spreadsheet.UI.ActionCategory.Comment) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						Tuple<ThreadedCommandAction, ICommentThreaded> tuple = context as Tuple<ThreadedCommandAction, ICommentThreaded>;
						if (tuple != null)
						{
							spreadView.NotifyRangeUpdated(worksheet, row, column, row2, column2, tuple.Item1, tuple.Item2);
						}
						else
						{
							spreadView.UpdateCommentPopup(false);
						}
					}
					// Applies the same enhanced-borders rule as InvalidateSheetViews.
					if ((category & (GrapeCity.Spreadsheet.UI.ActionCategory.Style | GrapeCity.Spreadsheet.UI.ActionCategory.Table | GrapeCity.Spreadsheet.UI.ActionCategory.Header | GrapeCity.Spreadsheet.UI.ActionCategory.Dimension | GrapeCity.Spreadsheet.UI.ActionCategory.View | GrapeCity.Spreadsheet.UI.ActionCategory.Value | GrapeCity.Spreadsheet.UI.ActionCategory.ResetCellSpans | GrapeCity.Spreadsheet.UI.ActionCategory.Drawing | GrapeCity.Spreadsheet.UI.ActionCategory.Formula | GrapeCity.Spreadsheet.UI.ActionCategory.Viewport | GrapeCity.Spreadsheet.UI.ActionCategory.Redraw)) != GrapeCity.Spreadsheet.UI.ActionCategory.None && sheetView.RalraNo.UsesEnhancedBorders() && sheetView == sheetView.RalraNo.ActiveSheet)
					{
						sheetView.ClearViewportInfos();
					}
					if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.Rows) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						sheetView.NotifySheetRowsChanged(row, column, row2 - row + 1, column2 - column + 1);
					}
					// Formula, value, header or formula bar changes refresh the formula box, which
					// is forced only when FormulaBar is set.
					if (spreadView != null && (category & (GrapeCity.Spreadsheet.UI.ActionCategory.FormulaBar | GrapeCity.Spreadsheet.UI.ActionCategory.Formula | GrapeCity.Spreadsheet.UI.ActionCategory.Value | GrapeCity.Spreadsheet.UI.ActionCategory.Header)) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						spreadView.UpdateFormulaTextBox((category & GrapeCity.Spreadsheet.UI.ActionCategory.FormulaBar) != GrapeCity.Spreadsheet.UI.ActionCategory.None);
						return;
					}
				}
				else
				{
					// For AutoTextSettings sheets, the owner view's parts are updated by SubType.
					// View resets the layout. Dimension clears a bounds cache: row bounds for
					// ColumnHeader, column bounds for RowHeader, pane bounds for ColumnFooter.
					// Otherwise the matching header or footer cells are repainted.
					AutoTextSettings subSheet = worksheet as AutoTextSettings;
					if (subSheet != null)
					{
						SheetView ownerView = subSheet.View;
						if (ownerView != null && ownerView.RalraNo != null)
						{
							if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.View) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
							{
								ownerView.RalraNo.ActiveView.ResetLayout();
								return;
							}
							bool flag3 = (category & GrapeCity.Spreadsheet.UI.ActionCategory.Dimension) != GrapeCity.Spreadsheet.UI.ActionCategory.None;
							foreach (SpreadView spreadView6 in ownerView.SpreadViews)
							{
								switch (subSheet.SubType)
								{
								case WorksheetSubType.ColumnHeader:
									if (flag3)
									{
										spreadView6.ClearRowBoundsCache();
									}
									else
									{
										spreadView6.InvalidateColumnHeaderCells(row, column, row2 - row + 1, column2 - column + 1);
									}
									break;
								case WorksheetSubType.RowHeader:
									if (flag3)
									{
										spreadView6.ClearColumnBoundsCache();
									}
									else
									{
										spreadView6.InvalidateRowHeaderCells(row, column, row2 - row + 1, column2 - column + 1);
									}
									break;
								case WorksheetSubType.ColumnFooter:
									if (flag3)
									{
										spreadView6.ClearPaneBoundsCache();
									}
									else
									{
										spreadView6.InvalidateColumnFooterCells(row, column, row2 - row + 1, column2 - column + 1);
									}
									break;
								}
							}
						}
					}
					else if ((category & GrapeCity.Spreadsheet.UI.ActionCategory.FormulaBar) != GrapeCity.Spreadsheet.UI.ActionCategory.None)
					{
						SpreadWorkbookImpl spreadWorkbook = context as SpreadWorkbookImpl;
						if (spreadWorkbook != null)
						{
							RalraNo spread = spreadWorkbook.spreadControl;
							if (spread != null)
							{
								spread.ActiveView2.UpdateFormulaTextBox(false);
							}
						}
					}
				}
			}
			else
			{
				this.AddUpdatedSheet(worksheet as SpreadWorksheet2);
			}
		}

		/// <summary>
		/// Handles a row visibility change. The rows are repainted through NotifySheetCellsChanged
		/// with column -1 and no model event. The row axis model raises LayoutItemsUpdated when
		/// fireEvent is set, and then the views, filter state, axis manager, charts and owning
		/// control are updated. While suspended, the sheet is only recorded.
		/// </summary>
		protected override void OnRowVisibilityChanged(IWorksheet worksheet, int row, int row2, bool fireEvent)
		{
			if (this._suspendCount == 0)
			{
				SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
				AutoTextSettings subSheet;
				SheetView sheetView = null;
				if (sheet != null)
				{
					sheetView = sheet.SheetView;
					this.NotifySheetCellsChanged(sheet, row, -1, row2, -1, false, false);
				}
				else if ((subSheet = (worksheet as AutoTextSettings)) != null)
				{
					sheetView = subSheet.View;
				}
				if (sheetView != null)
				{
					if (fireEvent)
					{
						WorksheetAxisModel worksheetAxisModel = sheetView.RowAxisModel as WorksheetAxisModel;
						if (worksheetAxisModel != null)
						{
							// Example: rows 4 to 9 notify start 4 and count 6.
							worksheetAxisModel.NotifyChanged(row, row2 - row + 1, SheetAxisModelEventType.LayoutItemsUpdated);
						}
					}
					sheetView.RefreshSpreadViews();
					sheetView.RaiseRowFilterChanged(false);
					sheetView.Worksheet.UpdateLinearRangeAxisManager(row, row2, true);
					sheetView.RefreshCharts();
					RalraNo ralraNo = sheetView.GetFirstOwnerSpread();
					if (ralraNo != null)
					{
						ralraNo.OnRowVisibilityChanged(sheetView, row, row2);
					}
				}
				return;
			}
			this.AddUpdatedSheet(worksheet as SpreadWorksheet2);
		}

		/// <summary>
		/// Column counterpart with fewer steps: no cell notification, axis event or filter change.
		/// UpdateLinearRangeAxisManager gets false where the row handler passes true.
		/// </summary>
		protected override void OnColumnVisibilityChanged(IWorksheet worksheet, int column, int column2)
		{
			if (this._suspendCount == 0)
			{
				SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
				AutoTextSettings subSheet;
				SheetView sheetView = null;
				if (sheet != null)
				{
					sheetView = sheet.SheetView;
				}
				else if ((subSheet = (worksheet as AutoTextSettings)) != null)
				{
					sheetView = subSheet.View;
				}
				if (sheetView != null)
				{
					sheetView.RefreshSpreadViews();
					sheetView.Worksheet.UpdateLinearRangeAxisManager(column, column2, false);
					sheetView.RefreshCharts();
					return;
				}
				return;
			}
			this.AddUpdatedSheet(worksheet as SpreadWorksheet2);
		}

		/// <summary>
		/// Forwards an auto filter to the first control that owns the sheet's view. The control's
		/// method takes row, row2, column, column2, a different order from this override's
		/// parameters.
		/// </summary>
		internal override void OnRangeAutoFiltered(IWorksheet worksheet, int row, int column, int row2, int column2)
		{
			SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
			AutoTextSettings subSheet;
			SheetView sheetView = (sheet != null) ? sheet.SheetView : ((subSheet = (worksheet as AutoTextSettings)) != null) ? subSheet.View : null;
			if (sheetView != null)
			{
				RalraNo ralraNo = sheetView.GetFirstOwnerSpread();
				if (ralraNo != null)
				{
					ralraNo.OnRangeAutoFiltered(sheetView, row, row2, column, column2);
				}
			}
		}

		/// <summary>
		/// A hyperlink sent as data with a shape as sender opens through the control's active view,
		/// with -1, -1 for row and column.
		/// </summary>
		protected override void Execute(object sender, object data)
		{
			GrapeCity.Spreadsheet.Drawing.Shape shape = sender as GrapeCity.Spreadsheet.Drawing.Shape;
			if (shape != null)
			{
				Hyperlink hyperlink = data as Hyperlink;
				if (hyperlink != null)
				{
					SpreadWorksheet2 sheet = shape.WorksheetDrawing.Worksheet as SpreadWorksheet2;
					if (sheet != null)
					{
						sheet.WorkbookImpl.spreadControl.ActiveView.OpenHyperlink(sheet.SheetView, -1, -1, hyperlink);
					}
				}
			}
		}

		/// <summary>
		/// Stores the new set of invalid cells on the sheet's data validation manager and repaints
		/// the cells whose circles change. Returns true when the new array is a different object
		/// from the stored one. Arrays are compared by reference, so a new array with equal
		/// contents still counts as a change.
		/// </summary>
		protected override bool CircleInvalid(IWorksheet worksheet, GrapeCity.CalcEngine.CellReference[] invalidCells)
		{
			DataValidationManager dataValidationManager = (DataValidationManager)((Worksheet)worksheet).DataValidations;
			CellReference[] invalidCells2 = dataValidationManager.cellReferences;
			bool result = invalidCells != invalidCells2;
			bool flag = false;
			CellReference[] invalidCells3;
			// The area to repaint is the new cells, or the previous ones when the new set is null
			// so the old circles get erased. When both exist, their bounding ranges are merged
			// below.
			if (invalidCells != null)
			{
				if (invalidCells2 != null)
				{
					flag = true;
				}
				invalidCells3 = invalidCells;
			}
			else
			{
				invalidCells3 = invalidCells2;
			}
			SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
			if (sheet != null)
			{
				SheetView sheetView = sheet.SheetView;
				// The manager is updated only for SpreadWorksheet2 sheets, and the count is 0 for
				// a null array.
				dataValidationManager.cellReferences = invalidCells;
				dataValidationManager.cellReferenceCount = ((invalidCells == null) ? 0 : invalidCells.Length);
				CellRange[] ranges;
				CellRange cellRange = sheetView.GetBoundingRange(invalidCells3, out ranges);
				if (flag || cellRange != null)
				{
					// Any repaint also clears the undo history of the control's ActiveView2.
					sheetView.RalraNo.ActiveView2.UndoManager.ClearHistory();
					if (flag)
					{
						CellRange cellRange2 = sheetView.GetBoundingRange(invalidCells2, out ranges);
						if (cellRange != null && cellRange2 != null)
						{
							cellRange.Union(cellRange2);
						}
					}
					if (cellRange != null)
					{
						// The margin scales with ScaleDimensionX on both axes. At 1.5, 5 x 1.5 =
						// 7.5 rounds to 8 (Math.Round rounds halves to even) and 4 x 1.5 = 6.
						int inflateX = (int)Math.Round((double)(5f * sheetView.ScaleDimensionX));
						int inflateY = (int)Math.Round((double)(4f * sheetView.ScaleDimensionX));
						sheetView.InvalidateRange(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, inflateX, inflateY);
						sheetView.NotifyDrawingRangeChanged(cellRange, false);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Shape change events are allowed when any control has a formula editor or a name box, or
		/// when the incoming event is a Deselect. Otherwise the base decides, without the event.
		/// </summary>
		protected override bool CanFireShapeChanged(EventArgs incomingEvent = null)
		{
			foreach (GrapeCity.Spreadsheet.IWorkbook workbook in this.WorkbookSet.Workbooks)
			{
				SpreadWorkbookImpl spreadWorkbook = workbook as SpreadWorkbookImpl;
				if (spreadWorkbook != null)
				{
					RalraNo spread = spreadWorkbook.spreadControl;
					if (spread != null && (spread.FormulaEditor != null || spread.NameBoxControl != null || (incomingEvent as GrapeCity.Spreadsheet.Drawing.ShapeEventArgs)?.Type == GrapeCity.Spreadsheet.Drawing.ShapeChangeType.Deselect))
					{
						return true;
					}
				}
			}
			return base.CanFireShapeChanged(null);
		}

		/// <summary>
		/// For a SpreadWorksheet2 with a view, the scale comes from the zoom of the active viewport
		/// of the root view of its first owning control, and the width doubles when formulas are
		/// displayed. Example: zoom 1.25 gives 2.5 by 1.25 with formulas shown, and 1.25 by 1.25
		/// otherwise.
		/// </summary>
		protected override GrapeCity.Drawing.Size GetScaleDimension(Worksheet worksheet)
		{
			GrapeCity.Drawing.Size result;
			SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
			if (sheet != null)
			{
				SheetView sheetView = sheet.SheetView;
				if (sheetView != null)
				{
					RalraNo ralraNo = sheetView.GetFirstOwnerSpread();
					SpreadView rootWorkbook = ralraNo.GetRootWorkbook();
					int activeColumnViewportIndex = rootWorkbook.GetActiveColumnViewportIndex();
					int activeRowViewportIndex = rootWorkbook.GetActiveRowViewportIndex();
					double zoom = ralraNo.AnnotationHandler.GetZoomScale(worksheet, rootWorkbook, rootWorkbook.GetViewportWidth(activeColumnViewportIndex, true), rootWorkbook.GetViewportHeight(activeRowViewportIndex, true));
					double x = worksheet.View.DisplayFormulas ? (2.0 * zoom) : zoom;
					result = new GrapeCity.Drawing.Size(x, zoom);
					return result;
				}
			}
			result = base.GetScaleDimension(worksheet);
			return result;
		}

		/// <summary>
		/// Decodes any image format System.Drawing reads and re-encodes it as PNG in memory. The
		/// stream is rewound first, so it must support seeking. The memory stream stays open
		/// because the brush is built on it; only the decoded image is disposed.
		/// </summary>
		protected override GrapeCity.Drawing.ImageBrush CreateImageBrush(Stream stream)
		{
			stream.Position = 0L;
			System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
			MemoryStream memoryStream = new MemoryStream();
			image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
			memoryStream.Seek(0L, SeekOrigin.Begin);
			GrapeCity.Drawing.ImageBrush result = new GrapeCity.Drawing.ImageBrush(memoryStream, "image/png");
			image.Dispose();
			return result;
		}

		/// <summary>
		/// Measures an image by loading it, first from the brush's link when that names an existing
		/// file, then from the media data. Load failures are swallowed so the next source, or the
		/// base, is tried. The bitmap is disposed right after its size is read.
		/// </summary>
		protected override bool ResolveImageData(GrapeCity.Spreadsheet.IMedia media, out int width, out int height)
		{
			System.Drawing.Bitmap bitmap = null;
			GrapeCity.Drawing.ImageBrush imageBrush = media as GrapeCity.Drawing.ImageBrush;
			if (imageBrush != null)
			{
				try
				{
					string link = imageBrush.Link;
					if (!string.IsNullOrEmpty(link) && File.Exists(link))
					{
						bitmap = new System.Drawing.Bitmap(link);
					}
				}
				catch
				{
				}
			}
			if (bitmap == null && media.Data != null)
			{
				try
				{
					bitmap = new System.Drawing.Bitmap(media.Data);
				}
				catch
				{
				}
			}

			if (bitmap != null)
			{
				width = bitmap.Width;
				height = bitmap.Height;
				bitmap.Dispose();
				return true;
			}
			return base.ResolveImageData(media, out width, out height);
		}

		/// <summary>
		/// Computes the visible drawing area of the active pane: the pane's size, moved to the
		/// pane's scroll offsets and scaled by 1 / ScaleDimensionX. Example: an 800 by 600 pane at
		/// scale 2 covers 400 by 300.
		/// </summary>
		protected override GrapeCity.Drawing.Rectangle GetVisibleDrawingBounds(GrapeCity.Spreadsheet.IWorkbook workbook)
		{
			SpreadWorkbookImpl spreadWorkbook = workbook as SpreadWorkbookImpl;
			if (spreadWorkbook != null)
			{
				SpreadView spreadView = spreadWorkbook.spreadControl.ActiveView2;
				int row = spreadView.GetActiveRowPaneIndex();
				int column = spreadView.GetActiveColumnPaneIndex();
				System.Drawing.Rectangle viewportRectangle = spreadView.GetViewportRectangle(row, column, false);
				double offsetX;
				double offsetY;
				spreadView.GetViewportVirtualOffsets(row, column, out offsetX, out offsetY);
				GrapeCity.Drawing.Rectangle result = new GrapeCity.Drawing.Rectangle(0.0, 0.0, viewportRectangle.Width, viewportRectangle.Height);
				result.Offset(offsetX, offsetY);
				float scale = 1f / spreadView.ScaleDimensionX;
				result.Scale((double)scale, (double)scale);
				return result;
			}
			return base.GetVisibleDrawingBounds(workbook);
		}

		/// <summary>
		/// Internal entry points to the base state-change handling and to the base check on whether
		/// that change should fire.
		/// </summary>
		internal void RaiseStateChanged(GrapeCity.Spreadsheet.UI.StateEventArgs e)
		{
			this.OnStateChanged(e);
		}

		internal bool CanRaiseStateChanged()
		{
			return base.ShouldFireStateChanged();
		}
	}
}
