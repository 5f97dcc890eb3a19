/*
 * Connects the spreadsheet engine's UI-manager callbacks to the Windows Forms views. Each override
 * takes a worksheet, workbook, shape or range from the engine and finds the matching SheetView or
 * SpreadView through SpreadWorksheetAdapter, SubWorksheetAdapter or RalraNoWorkbook. It then
 * invalidates regions, resets layouts or raises events on the control. ActionCategory bit flags
 * passed with each change pick which refresh steps run. A suspend counter, shared by the
 * data-change, invalidate and visibility handlers, defers that work while it is above zero:
 * affected adapters are collected instead, and their views get a layout reset when
 * ResumeProcessUIManager brings the count back to zero. Circular-formula notification builds fresh
 * lists that the base class fills through overridden callbacks, then raises one event on each
 * collected control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using DrawingObject = GrapeCity.Spreadsheet.Drawing.DrawingObject;
using Shape = GrapeCity.Spreadsheet.Drawing.Shape;
using Rectangle = GrapeCity.Drawing.Rectangle;
using Size = GrapeCity.Drawing.Size;
using ImageBrush = GrapeCity.Drawing.ImageBrush;
using Image = System.Drawing.Image;
using Bitmap = System.Drawing.Bitmap;
using CellRange = FarPoint.Win.Spread.Model.CellRange;

namespace FarPoint.Win.Spread
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class SpreadWinUIManager : SpreadUIManager
  {
    /// <summary>
    /// Single-bit ActionCategory flags tested with a bitwise AND against the category the engine
    /// passes. A refresh step runs whenever the AND is nonzero, so one change can trigger several
    /// independent steps in the same handler.
    /// </summary>
    private const ActionCategory ValidationCategory = (ActionCategory) 1;
    private const ActionCategory TableRangeCategory = (ActionCategory) 2;
    private const ActionCategory TableCategory = (ActionCategory) 4;
    private const ActionCategory HeaderCategory = (ActionCategory) 8;
    private const ActionCategory ViewCacheCategory = (ActionCategory) 16;
    private const ActionCategory SpanCategory = (ActionCategory) 32;
    private const ActionCategory LayoutCategory = (ActionCategory) 64;
    private const ActionCategory SheetTabCategory = (ActionCategory) 128;
    private const ActionCategory DataCategory = (ActionCategory) 256;
    private const ActionCategory DrawingLayoutCategory = (ActionCategory) 1024;
    /// <summary>
    /// Multi-bit masks. A test against one of these is true when the category shares any bit with
    /// the mask, not only when it holds every bit of it.
    /// </summary>
    private const ActionCategory SpanResetCategories = (ActionCategory) 2080;
    private const ActionCategory SelectionCategory = (ActionCategory) 4096;
    private const ActionCategory DrawingObjectCategory = (ActionCategory) 8192;
    private const ActionCategory CommentCategory = (ActionCategory) 65536;
    private const ActionCategory ModelResetCategory = (ActionCategory) 4194304;
    private const ActionCategory ViewRangeCategory = (ActionCategory) 8388608;
    private const ActionCategory SheetTabScrollCategory = (ActionCategory) 33554432;
    private const ActionCategory FormulaBarCategory = (ActionCategory) 67108864;
    private const ActionCategory RepaintCategory = (ActionCategory) 134217728;
    private const ActionCategory SparklineCategory = (ActionCategory) 268435456;
    private const ActionCategory ViewportCategory = (ActionCategory) 536870912;
    private const ActionCategory ViewportResetCategories = (ActionCategory) 151014766;
    private const ActionCategory FormulaBarRefreshCategories = (ActionCategory) 67125512;
    /// <summary>
    /// Used by both Invalidate overloads so that either a layout or a repaint flag sends the change
    /// down the layout-reset path. For example, a category holding only RepaintCategory (134217728)
    /// still gives a nonzero AND with this mask.
    /// </summary>
    private const ActionCategory LayoutOrRepaintCategories = LayoutCategory | RepaintCategory;

    /// <summary>
    /// Values compared against ShapeEventArgs.Type in OnShapeChanged and CanFireShapeChanged. Any
    /// type not listed here falls through the switch in OnShapeChanged with no type-specific work.
    /// </summary>
    private const ShapeChangeType SelectionShapeChange = (ShapeChangeType) 0;
    private const ShapeChangeType InsertShapeChange = (ShapeChangeType) 1;
    private const ShapeChangeType UpdateShapeChange = (ShapeChangeType) 2;
    private const ShapeChangeType DeleteShapeChange = (ShapeChangeType) 3;
    private const ShapeChangeType NameShapeChange = (ShapeChangeType) 4;
    private const ShapeChangeType EditingShapeChange = (ShapeChangeType) 8;
    private const ShapeChangeType OrderShapeChange = (ShapeChangeType) 9;

    /// <summary>
    /// Enum values given local names for the comparisons below. The chart shape type drives chart
    /// selection resolution and the formula-box read-only rule; the chart sheet type turns off
    /// right-to-left mirroring and changes single-shape resolution.
    /// </summary>
    private const ShapeType ChartShapeType = (ShapeType) 3;
    private const WorksheetType StandardSheetType = (WorksheetType) 0;
    private const WorksheetType ChartSheetType = (WorksheetType) 4;
    private const SheetVisibility VisibleSheet = (SheetVisibility) 0;
    private const ProtectionMode EditObjectsProtectionMode = (ProtectionMode) 2;
    private const WorksheetSubType ColumnHeaderSubType = (WorksheetSubType) 1;
    private const WorksheetSubType RowHeaderSubType = (WorksheetSubType) 2;
    private const WorksheetSubType ColumnFooterSubType = (WorksheetSubType) 4;
    private const ShapeEditingData.ShapeEditingType MoveEditingType = (ShapeEditingData.ShapeEditingType) 1;
    /// <summary>
    /// Compared with the integer value of the error's category in ReportError. Only errors in this
    /// category are routed to the control's error handling.
    /// </summary>
    private const int InvalidCellDataErrorCategory = 256;

    /// <summary>
    /// Filled by AddCircularInfoIntoEventArg during a circular-formula pass. OnCircularChanged and
    /// GetListCircularCell replace it with a new list before the base walk, so entries from an
    /// earlier pass never carry over.
    /// </summary>
    internal List<CircularFormulaEventInfo> CircularEventInfos;
    /// <summary>
    /// Controls that must receive the circular formula event in the current pass.
    /// AddContainerToEventFireList keeps it free of duplicates, and OnCircularChanged recreates it
    /// for each pass.
    /// </summary>
    private List<RalraNo> spreadsToNotify;
    /// <summary>
    /// Nesting depth of SuspendProcessUIManager calls. While it is nonzero, the data, invalidate
    /// and visibility callbacks only record the affected worksheet and skip their normal refresh
    /// work.
    /// </summary>
    private int suspendCount;
    /// <summary>
    /// Adapters whose views need a layout reset once the suspend count returns to zero. It is null
    /// when nothing is pending and is created on first use.
    /// </summary>
    private List<SpreadWorksheetAdapter> pendingWorksheets;

    /// <summary>
    /// Records a worksheet for a deferred layout reset. Callers pass the result of an as-cast to
    /// SpreadWorksheetAdapter, so a sub-worksheet or any other sheet arrives as null and is
    /// ignored. An adapter already in the list is not added twice.
    /// </summary>
    private void AddPendingWorksheet(SpreadWorksheetAdapter worksheet)
    {
      if (worksheet == null)
        return;
      if (pendingWorksheets == null)
        pendingWorksheets = new List<SpreadWorksheetAdapter>();
      if (pendingWorksheets.Contains(worksheet))
        return;
      pendingWorksheets.Add(worksheet);
    }

    /// <summary>
    /// Raises the circular formula event only when nothing is suspended, a cycle was detected and
    /// at least one control has handlers. Both lists must exist before the base call, because the
    /// base reaches AddCircularInfoIntoEventArg and AddContainerToEventFireList, which append to
    /// them. One shared event argument carrying this manager is then raised on every control
    /// collected during that call.
    /// </summary>
    protected internal override void OnCircularChanged(bool detected)
    {
      if (suspendCount == 0 && detected && AnySpreadHandlesCircularFormulas())
      {
        CircularEventInfos = new List<CircularFormulaEventInfo>();
        spreadsToNotify = new List<RalraNo>();
        base.OnCircularChanged(detected);
        CircularFormulaEventArgs e = new CircularFormulaEventArgs();
        e.spreadManager = this;
        foreach (RalraNo ralraNo in spreadsToNotify)
          ralraNo.RaiseCircularFormula(e);
      }
    }

    /// <summary>
    /// Single-reference variant. It passes the reference's corner rows and columns and the included
    /// flag to the owning control. It does nothing when the sheet is not an adapter or its book has
    /// no control.
    /// </summary>
    protected override void OnCircularCellChanged(ref WorksheetReference reference, bool included)
    {
      if (!(reference.Worksheet is SpreadWorksheetAdapter worksheet))
        return;
      RalraNo ralraNo = worksheet.SpreadBook?.SpreadControl;
      if (ralraNo == null)
        return;
      Reference range = reference.Range;
      ralraNo.RaiseCircularCellChanged(worksheet, range.Row, range.Column, range.Row2, range.Column2, included);
    }

    protected override void OnCircularCellChanged(
      WorksheetReference[] includedRefs,
      WorksheetReference[] excludedRefs)
    {
      // Splits the engine's included and excluded references by workbook, so each control only
      // receives references on its own sheets. A null or empty input array yields null for that
      // side. Example: with books A and B, one included reference on A and one excluded reference
      // on B give control A (included [ref], excluded null) and control B (included null, excluded
      // [ref]).
      foreach (Workbook workbook in (IEnumerable<IWorkbook>) base.WorkbookSet.Workbooks)
      {
        if (workbook is RalraNoWorkbook && ((RalraNoWorkbook) workbook).SpreadControl is RalraNo spread)
        {
          List<WorksheetReference> worksheetReferenceList1;
          if (includedRefs != null && includedRefs.Length != 0)
          {
            worksheetReferenceList1 = new List<WorksheetReference>();
            foreach (WorksheetReference includedRef in includedRefs)
            {
              // A reference is kept only when its sheet belongs to the workbook being processed in
              // this iteration.
              if (((ISheet) includedRef.Worksheet).Workbook == workbook)
                worksheetReferenceList1.Add(includedRef);
            }
          }
          else
            worksheetReferenceList1 = null;
          List<WorksheetReference> worksheetReferenceList2;
          if (excludedRefs != null && excludedRefs.Length != 0)
          {
            worksheetReferenceList2 = new List<WorksheetReference>();
            foreach (WorksheetReference excludedRef in excludedRefs)
            {
              if (((ISheet) excludedRef.Worksheet).Workbook == workbook)
                worksheetReferenceList2.Add(excludedRef);
            }
          }
          else
            worksheetReferenceList2 = null;
          // Both lists null means neither input array had a reference on this workbook, so this
          // control is not raised at all.
          if (worksheetReferenceList1 != null || worksheetReferenceList2 != null)
            spread.RaiseCircularCellChangedReferences(worksheetReferenceList1?.ToArray(), worksheetReferenceList2?.ToArray());
        }
      }
    }

    /// <summary>
    /// Starts a fresh info list before the base walk, which appends through
    /// AddCircularInfoIntoEventArg. Unlike OnCircularChanged, it neither resets spreadsToNotify nor
    /// raises an event.
    /// </summary>
    protected internal override void GetListCircularCell()
    {
      CircularEventInfos = new List<CircularFormulaEventInfo>();
      base.GetListCircularCell();
    }

    /// <summary>
    /// Each call must be paired with ResumeProcessUIManager. Calls nest, and deferred work runs
    /// only when the outermost resume arrives.
    /// </summary>
    internal override void SuspendProcessUIManager()
    {
      ++suspendCount;
    }

    internal override void ResumeProcessUIManager()
    {
      --suspendCount;
      // Clamps at zero, so an unmatched resume cannot drive the counter negative and throw later
      // suspend and resume pairs off balance.
      if (suspendCount < 0)
        suspendCount = 0;
      // Deferred resets run only when the outermost resume arrives. With a suspend count of 2, the
      // first resume returns here and the second one flushes the pending list.
      if (suspendCount != 0 || pendingWorksheets == null)
        return;
      // Each pending adapter gets a layout reset on every SpreadView that shows its active view.
      // Adapters without an active view are skipped but are still removed when the list is
      // cleared.
      foreach (SpreadWorksheetAdapter worksheet in pendingWorksheets)
      {
        SheetView sheetView = worksheet.ActiveView;
        if (sheetView != null)
        {
          foreach (SpreadView spreadView in sheetView.SpreadViews)
            spreadView.ResetLayout();
        }
      }
      // The list is dropped so that AddPendingWorksheet starts a new one in the next suspension.
      pendingWorksheets.Clear();
      pendingWorksheets = null;
    }

    protected override void AddCircularInfoIntoEventArg(
      Worksheet sheet,
      int row,
      int col)
    {
      // For adapters, the info carries the object returned by ViewOrFallback instead of the
      // worksheet, so event consumers see that object. Other worksheets are stored as themselves.
      // CircularEventInfos must already exist, which OnCircularChanged and GetListCircularCell
      // ensure before the base walk.
      object obj = sheet is SpreadWorksheetAdapter adapter ? (object) adapter.ViewOrFallback : (object) sheet;
      CircularFormulaEventInfo formulaEventInfo = new CircularFormulaEventInfo(obj, row, col);
      CircularEventInfos.Add(formulaEventInfo);
    }

    /// <summary>
    /// Assumes the sheet's workbook is an RalraNoWorkbook; the cast throws otherwise.
    /// </summary>
    protected override void AddContainerToEventFireList(Worksheet sheet)
    {
      RalraNo spread = ((RalraNoWorkbook) sheet.Workbook).SpreadControl;
      // Each control is listed once, however many of its sheets take part in the cycle.
      if (spreadsToNotify.Contains(spread))
        return;
      spreadsToNotify.Add(spread);
    }

    /// <summary>
    /// Lets OnCircularChanged skip the whole collection pass when no control would receive the
    /// event. It returns at the first workbook whose control has circular-formula handlers.
    /// </summary>
    private bool AnySpreadHandlesCircularFormulas()
    {
      foreach (Workbook workbook in (IEnumerable<IWorkbook>) workbookSet.Workbooks)
      {
        if (workbook is RalraNoWorkbook && ((RalraNoWorkbook) workbook).SpreadControl != null && ((RalraNoWorkbook) workbook).SpreadControl.HasCircularFormulaHandlers)
          return true;
      }
      return false;
    }

    public SpreadWinUIManager(WorkbookSet workbookSet)
    {
      // The workbook set supplies the workbooks walked by the circular-formula, awake,
      // invalidation and shape-event checks.
      this.workbookSet = workbookSet;
    }

    /// <summary>
    /// Tells the active view's listeners that ActiveCell changed. Sheets that are not adapters, or
    /// that have no active view, are ignored.
    /// </summary>
    protected override void OnActiveCellChanged(IWorksheet worksheet, int row, int column)
    {
      if (!(worksheet is SpreadWorksheetAdapter adapter))
        return;
      SheetView sheetView = adapter.ActiveView;
      if (sheetView == null)
        return;
      sheetView.FirePropertyChanged("ActiveCell");
    }

    protected override bool ReportError(ref ActionResult<object> errorData)
    {
      // Only errors whose category equals InvalidCellDataErrorCategory and whose value is an
      // adapter with a control are handed to the control, along with the error's corner rows and
      // columns and its details. The control's return value becomes the result. Any other error
      // returns false.
      if ((int) errorData.Category == InvalidCellDataErrorCategory && errorData.Value is SpreadWorksheetAdapter && ((SpreadWorksheetAdapter) errorData.Value).SpreadBook.SpreadControl != null)
      {
        RalraNo spread = ((SpreadWorksheetAdapter) errorData.Value).SpreadBook.SpreadControl;
        return spread.m_ku(spread.ActiveView, false, EditError.InvalidCellData, errorData.Range.Row, errorData.Range.Column, errorData.Range.Row2, errorData.Range.Column2, errorData.Details, null, true);
      }
      return false;
    }

    /// <summary>
    /// After the base wake-up, every control's layouts are rebuilt and repainted. Each workbook is
    /// cast to RalraNoWorkbook and must have a control.
    /// </summary>
    protected override void Awake()
    {
      base.Awake();
      foreach (RalraNoWorkbook workbook in (IEnumerable<IWorkbook>) workbookSet.Workbooks)
      {
        workbook.SpreadControl.ActiveView.ResetAllLayouts(false);
        workbook.SpreadControl.ActiveView.Invalidate();
      }
    }

    /// <summary>
    /// Exposes the base ResumeDataChanged to internal callers with the same three flags, defaulting
    /// to false, true and false.
    /// </summary>
    internal void ResumeDataChangedNotify(bool first = false, bool second = true, bool third = false)
    {
      ResumeDataChanged(first, second, third);
    }

    /// <summary>
    /// Returns false when the workbook is not a RalraNoWorkbook or has no control. Otherwise the
    /// control's active view decides through TryActivateSheet. The index is passed by reference,
    /// but only the boolean result is used.
    /// </summary>
    protected override bool BeforeActivateSheet(ISheet sheet)
    {
      if (!(sheet.Workbook is RalraNoWorkbook) || ((RalraNoWorkbook) sheet.Workbook).SpreadControl == null)
        return false;
      int num = sheet.Index;
      return ((RalraNoWorkbook) sheet.Workbook).SpreadControl.ActiveView.TryActivateSheet(ref num, false, false);
    }

    protected override void AfterActivateSheet(ISheet sheet)
    {
      // After a sheet becomes active, the control's active view updates its active-sheet state,
      // then the status bar is refreshed when it is an FpStatusBar. A null sheet or a book without
      // a control stops early.
      if (sheet == null || !(sheet.Workbook is RalraNoWorkbook) || ((RalraNoWorkbook) sheet.Workbook).SpreadControl == null)
        return;
      ((RalraNoWorkbook) sheet.Workbook).SpreadControl.ActiveView.UpdateActiveSheetState(false, false);
      FpStatusBar statusBar = ((RalraNoWorkbook) sheet.Workbook).SpreadControl.StatusBar as FpStatusBar;
      if (statusBar == null)
        return;
      statusBar.m_e();
    }

    protected override void BeforeVisibleSheet(ISheet sheet, SheetVisibility visibility)
    {
      // Before a sheet's visibility changes, the control's shape renderer updates the drawing
      // state for that sheet in the active view. The cast to Worksheet assumes every ISheet passed
      // here is a Worksheet.
      if (!(sheet.Workbook is RalraNoWorkbook) || ((RalraNoWorkbook) sheet.Workbook).SpreadControl == null)
        return;
      RalraNo spread = ((RalraNoWorkbook) sheet.Workbook).SpreadControl;
      spread._shapeRenderer.UpdateDrawingState(spread.ActiveView, (Worksheet) sheet, false, true);
    }

    protected override void StartAction(Worksheet worksheet)
    {
      // StartAction and EndAction bracket an engine action with EnterProcessing and ExitProcessing
      // on the adapter's bound data model, so the two calls are expected in pairs. Adapters
      // without a bound model are skipped on both sides.
      if (!(worksheet is SpreadWorksheetAdapter adapter))
        return;
      adapter.BoundDataModel?.EnterProcessing();
    }

    protected override void EndAction(Worksheet worksheet)
    {
      if (!(worksheet is SpreadWorksheetAdapter adapter))
        return;
      adapter.BoundDataModel?.ExitProcessing();
    }

    /// <summary>
    /// Turns a range, where -1 marks a whole axis, into one notification on the data model. Row and
    /// column both -1 give a full-model update: ModelUpdated with all -1 values when layoutChange
    /// is set, otherwise CellsUpdated from cell 0,0 across RowCount by ColumnCount. Row -1 alone
    /// means whole columns, and column -1 alone means whole rows.
    /// </summary>
    private void NotifyModelChanged(ISheetDataModel dataModel, CellRange range, bool layoutChange = false)
    {
      if (!(dataModel is IModelChangeNotifier notifier) || dataModel == null)
        return;
      if (range.Row == -1)
      {
        if (range.Column == -1)
        {
          if (layoutChange)
            notifier.NoitifyModelChanged(-1, -1, -1, -1, SheetDataModelEventType.ModelUpdated);
          else
            notifier.NoitifyModelChanged(0, 0, dataModel.RowCount, dataModel.ColumnCount, SheetDataModelEventType.CellsUpdated);
        }
        else
        {
          // A whole-column change that starts at or beyond the model's column count is dropped.
          // Example: with 10 columns, a change at column 12 is ignored, while column 3 with a
          // ColumnCount of 2 notifies rows 0 through RowCount for columns 3 and 4.
          if (range.Column >= dataModel.ColumnCount)
            return;
          notifier.NoitifyModelChanged(0, range.Column, dataModel.RowCount, range.ColumnCount, SheetDataModelEventType.CellsUpdated);
        }
      }
      else if (range.Column == -1)
      {
        // The same guard applies to whole-row changes that start at or beyond the model's row
        // count.
        if (range.Row >= dataModel.RowCount)
          return;
        notifier.NoitifyModelChanged(range.Row, 0, range.RowCount, dataModel.ColumnCount, SheetDataModelEventType.CellsUpdated);
      }
      else
        notifier.NoitifyModelChanged(range.Row, range.Column, range.RowCount, range.ColumnCount, SheetDataModelEventType.CellsUpdated);
    }

    /// <summary>
    /// Pushes a cell change, plus any changes the engine has queued, to the affected views. Bounds
    /// are inclusive, so the size is row2 - row + 1 by col2 - col + 1. Views that are saving state,
    /// moving, or have a default style are left untouched. With unionRanges set the data model is
    /// notified; otherwise the view region and drawing range are invalidated directly. When the
    /// model unions ranges, immediate notifications are skipped and each worksheet gets one merged
    /// notification at the end.
    /// </summary>
    private void FireCellChanged(SpreadWorksheetAdapter sheet, int row, int col, int row2, int col2, bool unionRanges = true, bool layoutChange = false)
    {
      SheetView sheetView = sheet.ActiveView;
      if (sheetView == null || sheetView.isSavingState || sheetView.IsMoving || sheetView.HasDefaultStyle)
        return;
      ISheetDataModel dataModel;
      // Only worksheet data models are handled, either directly or as the target of a group model.
      // Any other model ends the method before the queued changes are read.
      switch (sheetView.DataModel)
      {
        case WorksheetDataModel _:
          dataModel = (WorksheetDataModel) sheetView.DataModel;
          break;
        case GroupDataModel _:
          dataModel = ((GroupDataModel) sheetView.DataModel).TargetModel as WorksheetDataModel;
          break;
        default:
          return;
      }
      DefaultSheetDataModel sheetDataModel = dataModel as DefaultSheetDataModel;
      bool unionedChangeCellRangeInternal = sheetDataModel.UnionedChangeCellRangeInternal;
      // Immediate path for the triggering range. It runs only when the model does not union ranges
      // and the sheet's action flag allows cell-change notification.
      if (!unionedChangeCellRangeInternal && sheet.actionShouldFireCellChange)
      {
        // Example: rows 2 to 4 in column 1 give a range starting at (2,1) with 3 rows and 1
        // column.
        CellRange range = new CellRange(row, col, row2 - row + 1, col2 - col + 1);
        if (unionRanges)
        {
          NotifyModelChanged(dataModel, range, layoutChange);
        }
        else
        {
          // When the view reorders rows or columns, the starting model cell is mapped to view
          // coordinates before invalidating; the counts are used unchanged.
          if (sheetView.HasViewIndexes)
            sheetView.InvalidateViewRegion(sheetView.GetViewRowFromModelRow(range.Row), sheetView.GetViewColumnFromModelColumn(range.Column), range.RowCount, range.ColumnCount, 0, 0);
          else
            sheetView.InvalidateViewRegion(range.Row, range.Column, range.RowCount, range.ColumnCount, 0, 0);
          sheetView.InvalidateDrawingRange(range, false);
        }
      }
      // Changes queued by the base since the action started are read here by index, from 0 to
      // count - 1.
      int remainedDataChangedCount = RemainedDataChangedCount;
      CellRange cellRange = null;
      // The first dictionary holds one merged range per worksheet object. The second holds the
      // data model per sheet name and is used for keys that are not adapters when the merged
      // ranges are flushed.
      Dictionary<IWorksheet, CellRange> dictionary = new Dictionary<IWorksheet, CellRange>();
      Dictionary<string, ISheetDataModel> dictionary2 = new Dictionary<string, ISheetDataModel>();
      // In union mode the triggering sheet is seeded first, so its range merges with any later
      // queued ranges on the same sheet.
      if (unionedChangeCellRangeInternal)
      {
        CellRange range = new CellRange(row, col, row2 - row + 1, col2 - col + 1);
        dictionary[(IWorksheet) sheet] = range;
        dataModel = sheet.BoundDataModel;
        dictionary2[sheet.Name] = dataModel;
      }
      for (int index = 0; index < remainedDataChangedCount; ++index)
      {
        IWorksheet worksheet;
        int row1;
        int column;
        int row21;
        int column2;
        ActionCategory invalidateCategory;
        GetRemainedDataChanged(index, out worksheet, out row1, out column, out row21, out column2, out invalidateCategory);
        // Every queued change gets its category-driven view refresh whatever its category; only
        // changes with the data bit go on to cell notification.
        ApplyActionCategoryRefresh(worksheet, row1, column, row21, column2, invalidateCategory);
        if ((invalidateCategory & DataCategory) != 0)
        {
          CellRange range = new CellRange(row1, column, row21 - row1 + 1, column2 - column + 1);
          if (unionedChangeCellRangeInternal)
          {
            // Example: a seeded range of 3 rows by 1 column at (2,1) and a queued range of 2 rows
            // by 1 column at (4,1) on the same sheet are merged by UnionWith into the stored
            // range, so that sheet is notified once.
            if (dictionary.TryGetValue(worksheet, out cellRange))
            {
              cellRange.UnionWith(range);
            }
            else
            {
              cellRange = dictionary[worksheet] = range;
              if (worksheet is SpreadWorksheetAdapter addedSheet)
              {
                dataModel = addedSheet.BoundDataModel;
                dictionary2[worksheet.Name] = dataModel;
              }
              else if (worksheet is SubWorksheetAdapter addedSubSheet)
              {
                dataModel = addedSubSheet.SheetDataModel;
                dictionary2[worksheet.Name] = dataModel;
              }
            }
          }
          else
          {
            // For a queued change on another sheet, dataModel and sheetView are switched to that
            // sheet so the notification below targets it. Neither variable is restored, so later
            // iterations start from the switched values.
            if (worksheet != sheet)
            {
              if (worksheet is SpreadWorksheetAdapter otherSheet)
              {
                sheetView = otherSheet.ActiveView;
                if (sheetView.DataModel is WorksheetDataModel)
                  dataModel = (WorksheetDataModel) sheetView.DataModel;
                else if (sheetView.DataModel is GroupDataModel)
                  dataModel = ((GroupDataModel) sheetView.DataModel).TargetModel as WorksheetDataModel;
              }
              else if (worksheet is SubWorksheetAdapter otherSubSheet)
                dataModel = otherSubSheet.SheetDataModel;
            }
            // The sheet whose flag gates notification is the owner view's worksheet for a
            // sub-worksheet, or the adapter itself. Sheets of any other kind become null and are
            // skipped. Note that the sheet parameter is reassigned here.
            SubWorksheetAdapter subWorksheet = worksheet as SubWorksheetAdapter;
            if (subWorksheet != null && subWorksheet.CurrentSheetView != null)
              sheet = subWorksheet.CurrentSheetView.Worksheet;
            else
              sheet = worksheet as SpreadWorksheetAdapter;
            if (sheet != null && sheet.actionShouldFireCellChange)
            {
              if (unionRanges)
              {
                NotifyModelChanged(dataModel, range, layoutChange);
              }
              else
              {
                if (sheetView.HasViewIndexes)
                  sheetView.InvalidateViewRegion(sheetView.GetViewRowFromModelRow(range.Row), sheetView.GetViewColumnFromModelColumn(range.Column), range.RowCount, range.ColumnCount, 0, 0);
                else
                  sheetView.InvalidateViewRegion(range.Row, range.Column, range.RowCount, range.ColumnCount, 0, 0);
                sheetView.InvalidateDrawingRange(range, false);
              }
            }
          }
        }
      }
      // Union flush. Each worksheet key gets one notification or invalidation for its merged
      // range.
      if (unionedChangeCellRangeInternal && dictionary.Count > 0)
      {
        foreach (IWorksheet key in dictionary.Keys)
        {
          // Adapters re-read their model from the active view, and fall back to the bound model
          // when there is no view.
          if (key is SpreadWorksheetAdapter keySheet)
          {
            cellRange = dictionary[key];
            sheetView = keySheet.ActiveView;
            if (sheetView != null)
            {
              if (sheetView.DataModel is WorksheetDataModel)
                dataModel = (WorksheetDataModel) sheetView.DataModel;
              else if (sheetView.DataModel is GroupDataModel)
                dataModel = ((GroupDataModel) sheetView.DataModel).TargetModel as WorksheetDataModel;
            }
            else
              dataModel = keySheet.BoundDataModel;
            if (keySheet.actionShouldFireCellChange)
            {
              if (unionRanges)
              {
                if (dataModel != null)
                  NotifyModelChanged(dataModel, cellRange, layoutChange);
              }
              else if (sheetView != null)
              {
                if (sheetView.HasViewIndexes)
                  sheetView.InvalidateViewRegion(sheetView.GetViewRowFromModelRow(cellRange.Row), sheetView.GetViewColumnFromModelColumn(cellRange.Column), cellRange.RowCount, cellRange.ColumnCount, 0, 0);
                else
                  sheetView.InvalidateViewRegion(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, 0, 0);
                sheetView.InvalidateDrawingRange(cellRange, false);
              }
            }
          }
          else
          {
            // A key that is not an adapter is notified unless it is a sub-worksheet whose owning
            // adapter has its cell-change flag cleared. The model comes from the second dictionary
            // by sheet name.
            bool flag = true;
            if (key is SubWorksheetAdapter keySubSheet && ((Worksheet) keySubSheet).Owner is SpreadWorksheetAdapter owner)
              flag = owner.actionShouldFireCellChange;
            if (flag)
            {
              cellRange = dictionary[key];
              dataModel = dictionary2[key.Name];
              NotifyModelChanged(dataModel, cellRange, layoutChange);
            }
          }
        }
      }
    }

    /// <summary>
    /// Notifies data models directly, for sheets with no active view or for sub-worksheets, and
    /// also drains queued changes. Ranges are keyed by sheet name here rather than by worksheet
    /// object. A model that reports UnionedChangeCellRange makes ranges build up per sheet name
    /// before one notification each. Otherwise the triggering range is notified at once, but only
    /// when unionRanges is true, and queued ranges on other sheets are notified as they are read.
    /// </summary>
    private void FireDataModelChanged(
      Worksheet worksheet,
      bool unionRanges,
      ISheetDataModel dataModel,
      int row,
      int col,
      int row2,
      int col2)
    {
      // A null model means nothing is notified, and the queued changes are left unread.
      if (dataModel == null)
        return;
      Dictionary<string, CellRange> dictionary = new Dictionary<string, CellRange>();
      Dictionary<string, ISheetDataModel> dictionary2 = new Dictionary<string, ISheetDataModel>();
      CellRange cellRange = null;
      IUnionChangeTracker tracker = dataModel as IUnionChangeTracker;
      bool flag = tracker != null && tracker.UnionedChangeCellRange;
      if (flag)
      {
        CellRange range = new CellRange(row, col, row2 - row + 1, col2 - col + 1);
        cellRange = dictionary[worksheet.Name] = range;
        switch (worksheet)
        {
          case SpreadWorksheetAdapter firstSheet:
            dataModel = firstSheet.BoundDataModel;
            dictionary2[worksheet.Name] = dataModel;
            break;
          case SubWorksheetAdapter firstSubSheet:
            dataModel = firstSubSheet.SheetDataModel;
            dictionary2[worksheet.Name] = dataModel;
            break;
        }
      }
      else if (unionRanges)
      {
        CellRange range = new CellRange(row, col, row2 - row + 1, col2 - col + 1);
        NotifyModelChanged(dataModel, range);
      }
      int remainedDataChangedCount = RemainedDataChangedCount;
      if (remainedDataChangedCount > 0)
      {
        for (int index = 0; index < remainedDataChangedCount; ++index)
        {
          IWorksheet worksheet1;
          int row1;
          int column1;
          int row21;
          int column2;
          ActionCategory invalidateCategory;
          GetRemainedDataChanged(index, out worksheet1, out row1, out column1, out row21, out column2, out invalidateCategory);
          if ((invalidateCategory & DataCategory) != 0)
          {
            switch (worksheet1)
            {
              case SpreadWorksheetAdapter changedSheet:
                WorksheetDataModel dataModel1 = changedSheet.BoundDataModel;
                dataModel = dataModel1;
                tracker = dataModel1 as IUnionChangeTracker;
                break;
              case SubWorksheetAdapter changedSubSheet:
                SubDefaultSheetDataModel dataModel2 = changedSubSheet.SheetDataModel;
                dataModel = dataModel2;
                tracker = dataModel2 as IUnionChangeTracker;
                break;
              default:
                continue;
            }
            // The union flag is recomputed for each queued change from that sheet's model, so
            // whether the final flush runs depends on the last data change examined.
            flag = tracker != null && tracker.UnionedChangeCellRange;
            CellRange range = new CellRange(row1, column1, row21 - row1 + 1, column2 - column1 + 1);
            if (flag)
            {
              if (dictionary.TryGetValue(worksheet1.Name, out cellRange))
              {
                cellRange.UnionWith(range);
              }
              else
              {
                cellRange = dictionary[worksheet1.Name] = range;
                switch (worksheet1)
                {
                  case SpreadWorksheetAdapter addedSheet:
                    dataModel = addedSheet.BoundDataModel;
                    dictionary2[worksheet1.Name] = dataModel;
                    break;
                  case SubWorksheetAdapter addedSubSheet:
                    dataModel = addedSubSheet.SheetDataModel;
                    dictionary2[worksheet1.Name] = dataModel;
                    break;
                }
              }
            }
            else if (worksheet1 != worksheet)
            {
              switch (worksheet1)
              {
                case SpreadWorksheetAdapter otherSheet:
                  dataModel = otherSheet.BoundDataModel;
                  NotifyModelChanged(dataModel, range);
                  break;
                case SubWorksheetAdapter otherSubSheet:
                  dataModel = otherSubSheet.SheetDataModel;
                  NotifyModelChanged(dataModel, range);
                  break;
              }
            }
          }
        }
        if (flag && dictionary.Count > 0)
        {
          foreach (string key in dictionary.Keys)
          {
            cellRange = dictionary[key];
            dataModel = dictionary2[key];
            NotifyModelChanged(dataModel, cellRange);
          }
        }
      }
      else
      {
        // With no queued changes, the seeded union range is notified here. The dictionary holds
        // only the triggering sheet at this point, so this sends a single notification.
        if (!flag || !(cellRange != null))
          return;
        foreach (KeyValuePair<string, CellRange> keyValuePair in dictionary)
          NotifyModelChanged(dictionary2[keyValuePair.Key], cellRange);
      }
    }

    protected override void OnDataChanged(IWorksheet worksheet, int row, int column)
    {
      // Single-cell data change. While suspended, only the adapter is recorded. An adapter with no
      // active view notifies its model directly; with a view, the cell goes through
      // FireCellChanged as a 1 by 1 range. Sub-worksheets always use FireDataModelChanged with
      // unionRanges true.
      if (suspendCount == 0)
      {
        if (worksheet is SpreadWorksheetAdapter adapter)
        {
          SheetView sheetView = adapter.ActiveView;
          if (sheetView == null)
          {
            FireDataModelChanged((Worksheet) adapter, adapter.actionShouldFireCellChange, adapter.BoundDataModel, row, column, row, column);
          }
          else
          {
            FireCellChanged(adapter, row, column, row, column);
            RalraNo ralraNo = sheetView.RalraNo;
            // Viewport info is cleared only for the control's active sheet, and only when the
            // control uses enhanced border collapse.
            if (ralraNo == null || !ralraNo.UsesEnhancedBorderCollapse() || sheetView != ralraNo.ActiveSheet)
              return;
            sheetView.ClearViewportInfos();
          }
        }
        else
        {
          if (!(worksheet is SubWorksheetAdapter subSheet))
            return;
          FireDataModelChanged((Worksheet) subSheet, true, subSheet.SheetDataModel, row, column, row, column);
        }
      }
      else
        AddPendingWorksheet(worksheet as SpreadWorksheetAdapter);
    }

    protected override void OnDataChanged(
      IWorksheet worksheet,
      int row,
      int column,
      int row2,
      int column2,
      ActionCategory invalidateCategory)
    {
      // Sheets with no workbook are ignored, even before the suspend check.
      if (worksheet == null || worksheet.Workbook == null)
        return;
      if (suspendCount == 0)
      {
        if (worksheet is SpreadWorksheetAdapter adapter)
        {
          SheetView sheetView = adapter.ActiveView;
          if (sheetView == null)
          {
            FireDataModelChanged((Worksheet) adapter, adapter.actionShouldFireCellChange, adapter.BoundDataModel, row, column, row2, column2);
            return;
          }
          // Example: a category of DataCategory plus ModelResetCategory sends the range through
          // FireCellChanged with layoutChange true, so a full-sheet range becomes a ModelUpdated
          // notification. A category of 0 only invalidates the view region. The remaining bits are
          // handled afterwards by ApplyActionCategoryRefresh.
          if ((invalidateCategory & DataCategory) != 0)
            FireCellChanged(adapter, row, column, row2, column2, layoutChange: (invalidateCategory & ModelResetCategory) != 0);
          else if (invalidateCategory == 0)
            sheetView.InvalidateViewRegion(row, column, row2 - row + 1, column2 - column + 1, 0, 0);
          ApplyActionCategoryRefresh((IWorksheet) adapter, row, column, row2, column2, invalidateCategory);
          // When sparklines changed and the active cell lies inside the range on both axes (a -1
          // on an axis counts as inside), the whole sparkline group at that cell is repainted with
          // extra spans of 2 on both axes.
          if ((invalidateCategory & SparklineCategory) != 0)
          {
            int row3;
            int column3;
            ((Worksheet) adapter).View.GetActiveCell(out row3, out column3);
            if ((row <= row3 && row3 <= row2 || row == -1) && (column <= column3 && column3 <= column2 || column == -1) && ((CellMatrix<Sparkline>) ((Worksheet) adapter).Sparklines)[row3, column3] is Sparkline sparkline)
            {
              Reference unionedRange = sparkline.Group.GetUnionedRange();
              sheetView.InvalidateViewRegion(unionedRange.Row, unionedRange.Column, unionedRange.Row2 - unionedRange.Row + 1, unionedRange.Column2 - unionedRange.Column + 1, 2, 2);
            }
          }
        }
        else
        {
          if (!(worksheet is SubWorksheetAdapter subSheet))
            return;
          FireDataModelChanged((Worksheet) subSheet, true, subSheet.SheetDataModel, row, column, row2, column2);
        }
      }
      else
      {
        // While suspended, the sheet and every queued sheet whose change has the data bit are
        // recorded for a layout reset. The queued entries are only read here, not refreshed.
        AddPendingWorksheet(worksheet as SpreadWorksheetAdapter);
        int remainedDataChangedCount = RemainedDataChangedCount;
        if (remainedDataChangedCount <= 0)
          return;
        for (int index = 0; index < remainedDataChangedCount; ++index)
        {
          IWorksheet worksheet1;
          int row1;
          int column1;
          int row21;
          int column21;
          ActionCategory invalidateCategory1;
          GetRemainedDataChanged(index, out worksheet1, out row1, out column1, out row21, out column21, out invalidateCategory1);
          if ((invalidateCategory1 & DataCategory) != 0)
            AddPendingWorksheet(worksheet1 as SpreadWorksheetAdapter);
        }
      }
    }

    /// <summary>
    /// Runs the view refreshes picked by each category bit, in this order: span caches and diagonal
    /// lines, drawing layout, validation notes, owning views or repaint, view range, viewport info,
    /// formula read-only state, comment display, then the name box for tables. Layout wins over
    /// repaint, so a category with both bits refreshes the owning views only.
    /// </summary>
    internal void ApplyActionCategoryRefresh(
      IWorksheet sheet,
      int row,
      int col,
      int row2,
      int col2,
      ActionCategory invalidateCategory)
    {
      if (!(sheet is SpreadWorksheetAdapter))
        return;
      SheetView sheetView = ((SpreadWorksheetAdapter) sheet).ActiveView;
      if (sheetView == null)
        return;
      if ((invalidateCategory & SpanCategory) != 0)
      {
        // Inclusive bounds become counts. Example: rows 3 to 5 give 3 rows, passed with the column
        // count to each view's diagonal-line painting.
        int rowCount = row2 - row + 1;
        int columnCount = col2 - col + 1;
        foreach (SpreadView spreadView in sheetView.SpreadViews)
        {
          spreadView.ResetSpanCache();
          spreadView.PaintDiagonalLines(row, col, rowCount, columnCount);
        }
      }
      if ((invalidateCategory & DrawingLayoutCategory) != 0)
      {
        sheetView.CachedLinearRangeAxisManager.m_aj();
        sheetView.RefreshDrawingContainer();
        sheetView.DrawingContainer.m_m(row, true);
        sheetView.DrawingContainer.m_n(false);
      }
      if ((invalidateCategory & ValidationCategory) != 0)
        sheetView.validationNote?.m_a(sheetView);
      if ((invalidateCategory & LayoutCategory) != 0)
        sheetView.RefreshOwningViews();
      else if ((invalidateCategory & RepaintCategory) != 0)
      {
        foreach (SpreadView spreadView in sheetView.SpreadViews)
          spreadView.Invalidate();
      }
      if ((invalidateCategory & ViewRangeCategory) != 0)
        sheetView.RefreshViewsRange(row, col, row2 - row + 1, col2 - col + 1);
      RalraNo ralraNo = sheetView.RalraNo;
      // ViewportResetCategories is a mask, so any one of its bits is enough, as long as the
      // control uses enhanced border collapse and this is its active sheet.
      if ((invalidateCategory & ViewportResetCategories) != 0 && ralraNo != null && (ralraNo.UsesEnhancedBorderCollapse() && sheetView == ralraNo.ActiveSheet))
        sheetView.ClearViewportInfos();
      // The steps below need the control. A view without one stops here, after the view-level
      // refreshes have run.
      if (ralraNo == null)
        return;
      if ((invalidateCategory & FormulaBarCategory) != 0)
        ralraNo.ActiveView2.RefreshFormulaReadOnly();
      if ((invalidateCategory & CommentCategory) != 0)
        ralraNo.ActiveView.ShowCommentForActiveCell(false);
      if ((invalidateCategory & TableCategory) == 0 || ralraNo.ActiveView.NameTextBox == null)
        return;
      ralraNo.ActiveView.NameTextBox.m_ao((object) null, (EventArgs) null);
    }

    protected override void OnDefinedNameChanged(IWorkbook workbook, IName definedName)
    {
      // A defined-name change refreshes the name box of the book's control when both the control
      // and the name box exist.
      if (!(workbook is RalraNoWorkbook book))
        return;
      book.SpreadControl?.ActiveView.NameTextBox?.m_ao((object) null, (EventArgs) null);
    }

    protected override void Invalidate(IWorkbook workbook, ActionCategory category)
    {
      // Workbook-wide invalidation. A layout or repaint bit resets the active view's layout and
      // passes the category to RefreshChartSheet for the view's current sheet. Only when neither
      // is set does the sheet-tab bit trigger the tab update. The formula-bar and viewport bits
      // are then handled independently of both.
      if (!(workbook is RalraNoWorkbook) || ((RalraNoWorkbook) workbook).SpreadControl == null)
        return;
      SpreadView spreadView = ((RalraNoWorkbook) workbook).SpreadControl.ActiveView;
      if ((category & LayoutOrRepaintCategories) != 0)
      {
        spreadView.ResetLayout();
        SheetView sheetView = spreadView.GetSheetView();
        if (sheetView != null)
          RefreshChartSheet((IWorksheet) sheetView.Worksheet, category);
      }
      else if ((category & SheetTabCategory) != 0)
        spreadView.m_ahe();
      if ((category & FormulaBarCategory) != 0)
        spreadView.RefreshFormulaTextBox(true);
      if ((category & ViewportCategory) == 0)
        return;
      spreadView.ClearActiveViewportInfo();
    }

    internal void RefreshChartSheet(IWorksheet worksheet, ActionCategory category)
    {
      // Assumes the worksheet is a SpreadWorksheetAdapter with an active view, since both casts
      // depend on it. A layout bit resets the control's layout only when the view has a default
      // style and the sheet is the workbook's active chart, and also refreshes the status bar when
      // zoom-to-fit is on. A repaint bit invalidates the control's ActiveView2.
      if ((category & LayoutCategory) != 0)
      {
        SheetView sheetView = ((SpreadWorksheetAdapter) worksheet).ActiveView;
        if (sheetView.HasDefaultStyle && worksheet.Workbook.ActiveChart == worksheet)
        {
          sheetView.RalraNo.ActiveView.ResetLayout();
          if (((Worksheet) sheetView.Worksheet).View.ZoomToFit)
            sheetView.RalraNo.StatusBar2?.m_g();
        }
      }
      if ((category & RepaintCategory) == 0)
        return;
      ((SpreadWorksheetAdapter) worksheet).ActiveView.RalraNo?.ActiveView2.Invalidate();
    }

    protected override void Invalidate(
      Worksheet worksheet,
      GrapeCity.Spreadsheet.Drawing.DrawingObject drawingObject)
    {
      // Repaints only the area a drawing object covers, pane by pane. Nothing happens unless the
      // sheet is the control's active sheet and its layout is not suspended; a null object
      // repaints the whole control. For each pane the object's rectangle grows to cover selection
      // bounds, selected children and a move outline. It is then shifted by the pane's scroll
      // offsets, mirrored for right-to-left, and invalidated only if it overlaps the pane.
      if (!(worksheet is SpreadWorksheetAdapter adapter))
        return;
      SheetView sheetView = adapter.ActiveView;
      if (sheetView == null)
        return;
      RalraNo ralraNo = sheetView.RalraNo;
      if (ralraNo == null || ralraNo.IsLayoutSuspended || ralraNo.ActiveSheet != sheetView)
        return;
      bool showFormulas = worksheet.View.DisplayFormulas;
      if (drawingObject == null)
      {
        ralraNo.Invalidate();
      }
      else
      {
        foreach (SpreadView view in sheetView.SpreadViews)
        {
          SheetDrawingController renderer = ralraNo._shapeRenderer;
          SheetView viewSheet = view.GetSheetView();
          SpreadViewportInfo viewportInfo = view.GetViewportInfo(viewSheet);
          bool isMirrored = view.IsRightToLeft();
          // Pane indexes start at -1 when leading rows or columns are frozen and end one past the
          // last scrolling pane when trailing ones are frozen. Example: 2 row panes with leading
          // frozen rows and no trailing ones visit -1, 0 and 1.
          int lastRowPane = viewSheet.FrozenTrailingRowCount > 0 ? viewportInfo.RowPaneCount : viewportInfo.RowPaneCount - 1;
          int lastColumnPane = viewSheet.FrozenTrailingColumnCount > 0 ? viewportInfo.ColumnPaneCount : viewportInfo.ColumnPaneCount - 1;
          int frozenColumnCount = viewSheet.FrozenColumnCount;
          int frozenRowCount = viewSheet.FrozenRowCount;
          for (int rowPane = frozenRowCount > 0 ? -1 : 0; rowPane <= lastRowPane; rowPane++)
          {
            for (int columnPane = frozenColumnCount > 0 ? -1 : 0; columnPane <= lastColumnPane; columnPane++)
            {
              double x = renderer.GetColumnLeft(view, columnPane);
              double y = renderer.GetRowTop(view, rowPane);
              double width = renderer.GetVisibleColumnWidth(view, columnPane);
              double height = renderer.GetVisibleRowHeight(view, rowPane);
              float zoom = renderer.GetDisplayWidth(worksheet, view, (int) width, (int) height);
              Rectangle rectangle1 = renderer.GetDrawingRectangle(view, (int) width, (int) height, null, drawingObject, worksheet, showFormulas, true, zoom);
              Rectangle displayRectangle = ((Worksheet) adapter).Drawing.GetDisplayRectangle(drawingObject, rectangle1, true, false);
              // For a selected shape, the bounds adjusted by the edit-history call, using the
              // drawing rectangle, direction and control scale, are merged into the repaint area.
              bool flag1 = drawingObject is Shape selectedShape && selectedShape.Selected;
              bool isRightToLeft = ralraNo.RightToLeft == RightToLeft.Yes;
              if (flag1)
              {
                Rectangle drawingBounds = rectangle1;
                renderer.EditHistory.p_a.obq(drawingObject, ref drawingBounds, rectangle1, isRightToLeft, ralraNo.ScaleFactor);
                displayRectangle.Union(drawingBounds);
              }
              // Selected children of a composite shape are measured in the same pane and merged
              // into the area too.
              if (drawingObject is ICompositeShape compositeShape)
              {
                Shape[] selectedChilds = compositeShape.GetSelectedChilds();
                if (selectedChilds != null)
                {
                  for (int index3 = 0; index3 < selectedChilds.Length; ++index3)
                  {
                    Shape shape = selectedChilds[index3];
                    Rectangle rectangle2 = renderer.GetDrawingRectangle(view, (int) width, (int) height, null, shape, worksheet, showFormulas, true, zoom);
                    Rectangle drawingBounds = rectangle2;
                    renderer.EditHistory.p_a.obq(shape, ref drawingBounds, rectangle1, isRightToLeft, ralraNo.ScaleFactor);
                    displayRectangle.Union(drawingBounds);
                  }
                }
              }
              // flag2 marks node editing on any shape that shares this object's root, which needs
              // the separate free-form invalidation below. Moving this exact object instead widens
              // the area by inflating its rectangle by 2 in each direction.
              bool flag2 = false;
              ShapeEditingData shapeEditingData = worksheet.Drawing.ShapeEditingData;
              if (shapeEditingData != null)
              {
                if (shapeEditingData.IsEditingShapeNodes && shapeEditingData.Shape != null && shapeEditingData.Shape.Root == drawingObject.Root)
                  flag2 = true;
                else if (shapeEditingData.EditingType == MoveEditingType && shapeEditingData.Shape == drawingObject)
                {
                  Rectangle rectangle2 = rectangle1;
                  rectangle2.Inflate(2.0, 2.0);
                  displayRectangle.Union(rectangle2);
                }
              }
              double left1;
              double top1;
              view.GetViewportOffsets(rowPane, columnPane, out left1, out top1);
              // The offsets turn sheet coordinates into pane coordinates. Chart sheets are not
              // mirrored, even in right-to-left views.
              displayRectangle.Offset(-left1, -top1);
              if (isMirrored && ((ISheet) worksheet).Type != ChartSheetType)
                displayRectangle.X = width - displayRectangle.Right;
              if (flag2)
                view.Owner._shapeRenderer.InvalidateFreeFormObject(view, rowPane, columnPane, worksheet, shapeEditingData.Shape, new GrapeCity.Spreadsheet.API.Drawing.FreeFormNode?());
              // Panes the area misses are skipped. On a hit, the area is moved back by the pane
              // origin before being invalidated on the owner and its overlay.
              Rectangle rectangle3 = new Rectangle(0.0, 0.0, width, height);
              if (rectangle3.IntersectsWith(displayRectangle))
              {
                displayRectangle.Offset(x, y);
                view.Owner.m_bd(displayRectangle, false);
                view.InvalidateOverlayIntersection(displayRectangle);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Resends the last mouse move to the control's active view. OnShapeChanged calls this after
    /// shapes are inserted, deleted or reordered.
    /// </summary>
    internal void RefreshSpreadView(RalraNo ralraNo)
    {
      SpreadView spreadView = ralraNo.ActiveView;
      spreadView.ResendMouseMove();
    }

    protected override void OnShapeChanged(IWorksheet worksheet, ShapeEventArgs e)
    {
      // Sheets that are not adapters go straight to the base. For adapters nothing happens while
      // the view is initializing, or when the renderer is in Reserved7 mode and the event's shape
      // is its current shape. After the base handler, each change type refreshes its part of the
      // UI. The formula text box read-only state is then recomputed for every type except a name
      // change, which returns early.
      if (!(worksheet is SpreadWorksheetAdapter adapter))
      {
        base.OnShapeChanged(worksheet, e);
      }
      else
      {
        SheetView sheetView = adapter.View;
        if (sheetView.isInitializing)
          return;
        RalraNo ralraNo = sheetView.RalraNo;
        if (ralraNo._shapeRenderer.editMode == TrackingMode.Reserved7 && e.Shape != null && e.Shape == ralraNo._shapeRenderer.CurrentShape)
          return;
        base.OnShapeChanged(worksheet, e);
        SpreadView spreadView = ralraNo.ActiveView;
        switch (e.Type)
        {
          case SelectionShapeChange:
            if (!spreadView.EditMode && spreadView.FormulaTextBox != null)
            {
              if (!((Worksheet) adapter).Drawing.ContainsSelectedDrawingObjects && ralraNo._shapeRenderer.IsFormulaEditing)
                ralraNo._shapeRenderer.EndFormulaEdit(spreadView, false);
              spreadView.RefreshFormulaTextBox(true);
            }
            // A selection change clears the chart's selected object unless the event's shape is an
            // unselected item of the composite held in the chart's _he field. So deselecting one
            // such item keeps the chart's current selected object.
            SpreadChart spreadChart1 = spreadView.GetSpreadChartForWorksheet(adapter);
            if (spreadChart1 != null)
            {
              bool flag = true;
              IShape shape = e.Shape;
              ICompositeShape compositeShape = spreadChart1._he as ICompositeShape;
              if (compositeShape != null && shape != null && !shape.Selected)
              {
                for (int num = 0, count = compositeShape.Count; num < count; ++num)
                {
                  if (compositeShape[num] == shape)
                  {
                    flag = false;
                    break;
                  }
                }
              }
              if (flag)
                spreadChart1.SelectedObject = null;
            }
            spreadView.RefreshSelectionPreview(spreadView.GetSheetView(), false, false);
            break;
          case InsertShapeChange:
            IShape shape1 = e.Shape;
            if (shape1 != null && shape1.Selected && ((DrawingObject) shape1).FindChartShape(true) != null)
              spreadView.GetSpreadChartForWorksheet(adapter);
            spreadView.RefreshLayoutHierarchy(true, true);
            if (spreadView.FormulaTextBox != null)
              spreadView.RefreshFormulaTextBox(false);
            RefreshSpreadView(spreadView.Owner);
            break;
          case NameShapeChange:
            spreadView.NameTextBox?.m_an();
            return;
          case DeleteShapeChange:
            if (spreadView.FormulaTextBox != null)
              spreadView.RefreshFormulaTextBox(false);
            RefreshSpreadView(spreadView.Owner);
            break;
          case OrderShapeChange:
            RefreshSpreadView(spreadView.Owner);
            break;
          case EditingShapeChange:
            if (spreadView.EditMode || spreadView.FormulaTextBox == null)
              break;
            Shape shape2 = e.Shape as Shape;
            if (shape2 != null && !shape2.IsEditingFormula && ralraNo._shapeRenderer.IsFormulaEditing)
              ralraNo._shapeRenderer.EndFormulaEdit(spreadView, true);
            spreadView.RefreshFormulaTextBox(true);
            break;
          case UpdateShapeChange:
            IShape shape3 = e.Shape;
            if (shape3 != null && shape3.Selected && ((IShapeBase) shape3).Type == ChartShapeType)
              spreadView.GetSpreadChartForWorksheet(adapter);
            break;
        }
        if (spreadView.FormulaTextBox == null)
          return;
        // Read-only rule: the formula box is read-only when several objects are selected, there is
        // no unique shape, the shape is a chart, or the shape is locked while protection is not in
        // edit-objects mode and the lowest Locks bit is set. Otherwise it follows whether the
        // shape supports formulas. With no selection it follows the view's default-style state.
        WorksheetDrawing drawing1 = ((Worksheet) adapter).Drawing;
        if (drawing1.ContainsSelectedDrawingObjects)
        {
          Shape uniqueSelectedShape = WorksheetDrawing.GetUniqueSelectedShape(drawing1.SelectedDrawingObjects[0]);
          if (drawing1.SelectedDrawingObjectCount > 1 || uniqueSelectedShape == null || uniqueSelectedShape.Type == ChartShapeType || ((Worksheet) adapter).ProtectionMode != EditObjectsProtectionMode && ((int) ((Worksheet) adapter).Locks & 1) != 0 && ((DrawingObject) uniqueSelectedShape).Locked)
            spreadView.FormulaTextBox.ReadOnly = true;
          else
            spreadView.FormulaTextBox.ReadOnly = !uniqueSelectedShape.IsSupportedFormula();
        }
        else
          spreadView.FormulaTextBox.ReadOnly = sheetView.HasDefaultStyle;
      }
    }

    /// <summary>
    /// Returns the single selected chart shape, descending through composites. The drawing must
    /// have exactly one selected top-level object, and each composite level exactly one selected
    /// child; zero or several children, or a leaf that is not a chart, give null. With
    /// shouldResolve on a chart sheet, the drawing's first shape is returned before any descent.
    /// Example: a group whose one selected child is a chart returns that chart.
    /// </summary>
    internal static Shape GetSingleSelectedShape(Worksheet worksheet, bool shouldResolve = false)
    {
      if (worksheet.Drawing.SelectedDrawingObjectCount != 1)
        return null;
      Shape drawingObject = worksheet.Drawing.SelectedDrawingObjects[0];
      if (drawingObject.Type == ChartShapeType)
        return drawingObject;
      if (shouldResolve && ((ISheet) worksheet).Type == ChartSheetType)
        return worksheet.Drawing.GetShape(0);
      do
      {
        if (!(drawingObject is ICompositeShape compositeShape))
          return null;
        Shape[] selectedChilds = compositeShape.GetSelectedChilds();
        if (selectedChilds == null || selectedChilds.Length != 1)
          return null;
        drawingObject = selectedChilds[0];
      }
      while (drawingObject.Type != ChartShapeType);
      return drawingObject;
    }

    protected override void Invalidate(
      IWorksheet worksheet,
      int row,
      int column,
      int row2,
      int column2,
      ActionCategory category = 0,
      object context = null)
    {
      // Range invalidation driven by category bits; while suspended, only the adapter is recorded.
      // For adapters, a whole-sheet layout change clears the axis cache and updates split or
      // frozen viewports, while a row-only or column-only change clears just that range. The
      // span-reset and view-cache bits take priority over the drawing-object branch and over the
      // table, validation, selection and region branch. Sub-worksheets invalidate header or footer
      // cells, and any other sheet only passes a formula-bar refresh to a workbook given as
      // context.
      if (suspendCount == 0)
      {
        if (worksheet is SpreadWorksheetAdapter adapter)
        {
          SheetView sheetView = adapter.ActiveView;
          if (sheetView == null || sheetView.RalraNo == null)
            return;
          SpreadView spreadView = sheetView.RalraNo.ActiveView;
          if ((category & SheetTabCategory) != 0 && spreadView != null)
          {
            // A visible sheet to the left of the first shown tab moves the tab strip so that sheet
            // becomes the first; otherwise the tabs are updated in place.
            if (worksheet.Visible == VisibleSheet && spreadView.LeftTab > ((Worksheet) worksheet).Index)
              spreadView.LeftTab = ((Worksheet) worksheet).Index;
            else
              spreadView.m_ahe();
          }
          if ((category & LayoutOrRepaintCategories) != 0)
          {
            if (row == -1 && column == -1)
            {
              sheetView.CachedLinearRangeAxisManager.m_aj();
              if (worksheet.View.SplitRow != 0 || worksheet.View.FreezePanes)
                spreadView.UpdateRowViewports(sheetView);
              if (worksheet.View.SplitColumn != 0 || worksheet.View.FreezePanes)
                spreadView.UpdateColumnViewports(sheetView);
            }
            else if (column == -1)
              sheetView.CachedLinearRangeAxisManager.m_z(row, row2 - row + 1);
            else if (row == -1)
              sheetView.CachedLinearRangeAxisManager.m_ab(column, column2 - column + 1);
            sheetView.RefreshNoteVisibility();
            sheetView.DrawingContainer.m_n(true);
            spreadView?.ResetLayout();
            spreadView?.CacheFrozenState(sheetView);
          }
          if ((category & DrawingLayoutCategory) != 0)
          {
            sheetView.CachedLinearRangeAxisManager.m_aj();
            sheetView.RefreshDrawingContainer();
            sheetView.DrawingContainer.m_m(row, true);
            sheetView.DrawingContainer.m_n(false);
          }
          bool flag1 = false;
          if ((category & ViewCacheCategory) != 0)
          {
            flag1 = true;
            sheetView.ClearSpreadViewCaches();
          }
          // A -1 on an axis gives a count of 0, which stands for that whole axis. Example: row -1
          // with columns 2 to 3 gives num1 0 and num2 2.
          int num1 = row == -1 ? 0 : row2 - row + 1;
          int num2 = column == -1 ? 0 : column2 - column + 1;
          if ((category & SpanResetCategories) != 0)
            flag1 = true;
          // Drawings are invalidated for any category that has a bit outside formula bar,
          // selection and sheet tab, and also for category 0.
          if (category == 0 || (category & ~(FormulaBarCategory | SelectionCategory | SheetTabCategory)) != 0)
          {
            foreach (SpreadView view in sheetView.SpreadViews)
            {
              if (view.GetSheetView() == sheetView)
                sheetView.InvalidateDrawingRange(new CellRange(row, column, num1, num2), true);
            }
          }
          // flag2 is true when any bit other than formula bar or sheet tab is set. It feeds the
          // region-invalidation choice further down.
          bool flag2 = (category & ~(FormulaBarCategory | SheetTabCategory)) != 0;
          if (flag1)
          {
            foreach (SpreadView view in sheetView.SpreadViews)
            {
              if (view.GetSheetView() == sheetView)
              {
                view.ResetSpanCache();
                if ((category & ValidationCategory) != 0)
                  sheetView.validationNote?.m_a(sheetView);
                if ((category & TableCategory) != 0 && context is ViewBoundTable context2)
                  sheetView.TableViewManager.m_ai(row, column, row2, column2, context2);
              }
            }
          }
          else if ((category & DrawingObjectCategory) != 0)
            Invalidate((Worksheet) adapter, (DrawingObject) context);
          else
          {
            if ((category & TableCategory) != 0)
            {
              if (context != null)
              {
                if (context is ViewBoundTable context3)
                {
                  sheetView.TableViewManager.m_ai(row, column, row2, column2, context3);
                  sheetView.InvalidateTableRange(row, column, num1, num2);
                }
              }
              foreach (SpreadView view in sheetView.SpreadViews)
                view.ClearActiveEditState();
            }
            if ((category & TableRangeCategory) != 0 || (category & ValidationCategory) != 0)
            {
              if ((category & TableRangeCategory) != 0)
                sheetView.InvalidateTableRange(row, column, num1, num2);
              if ((category & ValidationCategory) != 0)
                sheetView.validationNote?.m_a(sheetView);
            }
            if ((category & SelectionCategory) != 0)
            {
              // The values -1, -1, -2, -2 are a marker for a whole-selection refresh. They rebuild
              // each view's layout hierarchy instead of sending a ranged selection event.
              if (row == -1 && column == -1 && row2 == -2 && column2 == -2)
              {
                foreach (SpreadView view in sheetView.SpreadViews)
                  view.RefreshLayoutHierarchy(false, false);
              }
              else
              {
                foreach (SpreadView view in sheetView.SpreadViews)
                {
                  if (((ISheet) sheetView.Worksheet).Type == StandardSheetType && view.GetSheetView() == sheetView)
                    view.OnSelectionModelChanged(sheetView, new SheetSelectionModelEventArgs(row, column, num1, num2));
                }
              }
            }
            else if (flag2 && (category & LayoutOrRepaintCategories) == 0 || category == 0 || category == SparklineCategory)
            {
              // Sparkline-only changes add spans of 2 on both axes. This region path runs for
              // category 0, for sparklines, or for categories without layout or repaint that have
              // some bit besides formula bar and sheet tab.
              int rowSpan = category == SparklineCategory ? 2 : 0;
              if (sheetView.HasViewIndexes)
                sheetView.InvalidateViewRegion(sheetView.GetViewRowFromModelRow(row), sheetView.GetViewColumnFromModelColumn(column), num1, num2, rowSpan, rowSpan);
              else
                sheetView.InvalidateViewRegion(row, column, num1, num2, rowSpan, rowSpan);
            }
          }
          if (spreadView != null && (category & SheetTabScrollCategory) != 0)
            spreadView.ScrollSheetTabsTo(spreadView.ActiveSheetIndex);
          if (spreadView != null && (category & HeaderCategory) != 0)
          {
            spreadView.InvalidateColumnHeaderCells(-1, column, -1, num2);
            spreadView.InvalidateRowHeaderCells(row, -1, num1, -1);
            spreadView.InvalidateColumnFooterCells(-1, column, -1, num2);
          }
          if (spreadView != null && (category & CommentCategory) != 0)
          {
            // A threaded-comment command given as context is applied to the range. Any other
            // context just shows the comment for the active cell again.
            if (context is Tuple<ThreadedCommandAction, ICommentThreaded> tuple)
              spreadView.ApplyCommentCommand(worksheet, row, column, row2, column2, tuple.Item1, tuple.Item2);
            else
              spreadView.ShowCommentForActiveCell(false);
          }
          if ((category & ViewportResetCategories) != 0 && sheetView.RalraNo.UsesEnhancedBorderCollapse() && sheetView == sheetView.RalraNo.ActiveSheet)
            sheetView.ClearViewportInfos();
          if ((category & ViewRangeCategory) != 0)
            sheetView.RefreshViewsRange(row, column, row2 - row + 1, column2 - column + 1);
          // The formula box refresh runs for any bit in FormulaBarRefreshCategories. Its argument
          // is true only when the formula-bar bit itself is set.
          if (spreadView == null || (category & FormulaBarRefreshCategories) == 0)
            return;
          spreadView.RefreshFormulaTextBox((category & FormulaBarCategory) != 0);
          return;
        }
        if (worksheet is SubWorksheetAdapter subSheet)
        {
          SheetView currentSheetView = subSheet.CurrentSheetView;
          if (currentSheetView == null || currentSheetView.RalraNo == null)
            return;
          if ((category & LayoutCategory) != 0)
          {
            currentSheetView.RalraNo.ActiveView.ResetLayout();
          }
          else
          {
            // For sub-worksheets, a span bit clears cached offsets or the pane cache instead of
            // invalidating header or footer cells. Which view call runs depends on the sheet's
            // sub-type; other sub-types do nothing.
            int num = (category & SpanCategory) != 0 ? 1 : 0;
            foreach (SpreadView view in currentSheetView.SpreadViews)
            {
              switch (((Worksheet) subSheet).SubType)
              {
                case ColumnHeaderSubType:
                  if (num != 0)
                  {
                    view.ClearVerticalOffsets();
                    break;
                  }
                  view.InvalidateColumnHeaderCells(row, column, row2 - row + 1, column2 - column + 1);
                  break;
                case RowHeaderSubType:
                  if (num != 0)
                  {
                    view.ClearHorizontalOffsets();
                    break;
                  }
                  view.InvalidateRowHeaderCells(row, column, row2 - row + 1, column2 - column + 1);
                  break;
                case ColumnFooterSubType:
                  if (num != 0)
                  {
                    view.ClearPaneCache();
                    break;
                  }
                  view.InvalidateColumnFooterCells(row, column, row2 - row + 1, column2 - column + 1);
                  break;
              }
            }
          }
        }
        else if ((category & FormulaBarCategory) != 0)
        {
          if (context is RalraNoWorkbook book)
            book.SpreadControl?.ActiveView2.RefreshFormulaTextBox(false);
        }
      }
      else
        AddPendingWorksheet(worksheet as SpreadWorksheetAdapter);
    }

    protected override void OnRowVisibilityChanged(IWorksheet worksheet, int row, int row2, bool fireEvent)
    {
      // Row visibility changes on an adapter first invalidate the affected rows directly, with
      // unionRanges false. When fireEvent is set the row axis model is notified, and then the
      // views, the axis manager and the first owner are refreshed. Suspended calls only record the
      // adapter.
      if (suspendCount == 0)
      {
        SheetView sheetView = null;
        if (worksheet is SpreadWorksheetAdapter adapter)
        {
          sheetView = adapter.ActiveView;
          FireCellChanged(adapter, row, -1, row2, -1, false);
        }
        else if (worksheet is SubWorksheetAdapter subSheet)
          sheetView = subSheet.CurrentSheetView;
        if (sheetView == null)
          return;
        if (fireEvent && sheetView.RowAxisModel is WorksheetAxisModel rowAxisModel)
          rowAxisModel.NotifyChanged(row, row2 - row + 1, SheetAxisModelEventType.LayoutItemsUpdated);
        sheetView.RefreshOwningViews();
        sheetView.RaiseChanged(false);
        sheetView.Worksheet.UpdateLinearRangeAxisManager(row, row2, true);
        sheetView.m_am();
        sheetView.GetFirstOwner()?.OnRowVisibilityChanged(sheetView, row, row2);
      }
      else
        AddPendingWorksheet(worksheet as SpreadWorksheetAdapter);
    }

    protected override void OnColumnVisibilityChanged(IWorksheet worksheet, int column, int column2)
    {
      // Column counterpart of the row handler, without the cell invalidation, the axis-model
      // notification or the owner callback.
      if (suspendCount == 0)
      {
        SheetView sheetView = null;
        if (worksheet is SpreadWorksheetAdapter adapter)
          sheetView = adapter.ActiveView;
        else if (worksheet is SubWorksheetAdapter subSheet)
          sheetView = subSheet.CurrentSheetView;
        if (sheetView == null)
          return;
        sheetView.RefreshOwningViews();
        sheetView.Worksheet.UpdateLinearRangeAxisManager(column, column2, false);
        sheetView.m_am();
      }
      else
        AddPendingWorksheet(worksheet as SpreadWorksheetAdapter);
    }

    internal override void OnRangeAutoFiltered(
      IWorksheet worksheet,
      int row,
      int column,
      int rowCount,
      int coulumnCount)
    {
      // Forwards an auto-filter to the view's first owner. The argument order changes here to row,
      // rowCount, column, columnCount.
      SheetView sheetView = null;
      if (worksheet is SpreadWorksheetAdapter adapter)
        sheetView = adapter.ActiveView;
      else if (worksheet is SubWorksheetAdapter subSheet)
        sheetView = subSheet.CurrentSheetView;
      sheetView?.GetFirstOwner()?.OnRangeAutoFiltered(sheetView, row, rowCount, column, coulumnCount);
    }

    protected override void Execute(object sender, object data)
    {
      // Opens a hyperlink attached to a shape, through the active view of the control that owns
      // the shape's worksheet, passing -1 for row and column.
      if (!(sender is Shape drawingObject))
        return;
      if (!(data is Hyperlink tag) || !(((DrawingObject) drawingObject).WorksheetDrawing.Worksheet is SpreadWorksheetAdapter worksheet))
        return;
      worksheet.SpreadBook.SpreadControl.ActiveView.OpenHyperlink(worksheet.View, -1, -1, tag);
    }

    protected override bool CircleInvalid(IWorksheet worksheet, CellReference[] invalidCells)
    {
      // Swaps the invalid-cell list stored on the sheet's validation manager and repaints both the
      // old and the new circles. The result is true when the new array is a different instance
      // from the stored one; this compares references, not contents. When both arrays are
      // non-null, the repaint covers the union of their merged ranges. When the new array is null,
      // the old cells are repainted.
      DataValidationManager dataValidations = (DataValidationManager) ((Worksheet) worksheet).DataValidations;
      CellReference[] invalidCells1 = dataValidations._b;
      bool flag = !(invalidCells == invalidCells1);
      bool isRedraw = false;
      CellReference[] invalidCells2;
      if (invalidCells != null)
      {
        if (invalidCells1 != null)
          isRedraw = true;
        invalidCells2 = invalidCells;
      }
      else
        invalidCells2 = invalidCells1;
      if (worksheet is SpreadWorksheetAdapter adapter)
      {
        SheetView sheetView = adapter.ActiveView;
        // The stored list and its count are replaced before merging; a null list stores a count of
        // 0.
        dataValidations._b = invalidCells;
        dataValidations._c = invalidCells == null ? 0 : invalidCells.Length;
        CellRange cellRange = sheetView.MergeCellReferences(invalidCells2, out CellRange[] _);
        if (isRedraw || cellRange != null)
        {
          sheetView.RalraNo.ActiveView2.UndoManager.m_b();
          if (isRedraw)
          {
            CellRange range = sheetView.MergeCellReferences(invalidCells1, out CellRange[] _);
            if (cellRange != null && range != null)
              cellRange.UnionWith(range);
          }
          if (cellRange != null)
          {
            // The extra spans scale with zoom. Example: at ScaleDimensionX 1.5 they are round(7.5)
            // = 8 rows and 6 columns.
            int rowSpan = (int) Math.Round(5f * sheetView.ScaleDimensionX);
            int colSpan = (int) Math.Round(4f * sheetView.ScaleDimensionX);
            sheetView.InvalidateViewRegion(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount, rowSpan, colSpan);
            sheetView.InvalidateDrawingRange(cellRange, false);
          }
        }
      }
      return flag;
    }

    protected override bool CanFireShapeChanged(EventArgs incomingEvent = null)
    {
      // Shape events fire when any control has a non-null p_ai or a formula name box, or when the
      // incoming event is a selection change. Otherwise the base decides, and it receives a null
      // event.
      foreach (IWorkbook workbook in (IEnumerable<IWorkbook>) workbookSet.Workbooks)
      {
        if (workbook is RalraNoWorkbook && ((RalraNoWorkbook) workbook).SpreadControl is RalraNo spread && (spread.p_ai != null || spread.FormulaNameBox != null || (incomingEvent is ShapeEventArgs shapeEventArgs && shapeEventArgs.Type == SelectionShapeChange)))
          return true;
      }
      return base.CanFireShapeChanged((EventArgs) null);
    }

    protected override Size GetScaleDimension(Worksheet worksheet)
    {
      // The height is the zoom the renderer gives for the active viewport; the width doubles it
      // when formulas are displayed. Example: a zoom of 1.25 with formulas shown gives a width of
      // 2.5 and a height of 1.25. Sheets without an adapter or active view use the base result.
      if (worksheet is SpreadWorksheetAdapter adapter)
      {
        SheetView sheetView = adapter.ActiveView;
        if (sheetView != null)
        {
          RalraNo ralraNo = sheetView.GetFirstOwner();
          SpreadView spreadView = ralraNo.GetRootWorkbook();
          int columnViewportIndex = spreadView.GetActiveColumnViewportIndex();
          int rowViewportIndex = spreadView.GetActiveRowViewportIndex();
          double zoom = ralraNo._shapeRenderer.GetDisplayWidth(worksheet, spreadView, spreadView.GetViewportWidth(columnViewportIndex, true), spreadView.GetViewportHeight(rowViewportIndex, true));
          double width = worksheet.View.DisplayFormulas ? 2.0 * zoom : zoom;
          return new Size(width, zoom);
        }
      }
      return base.GetScaleDimension(worksheet);
    }

    protected override ImageBrush CreateImageBrush(Stream stream)
    {
      // Re-encodes any image that System.Drawing can read into PNG. The source stream is rewound
      // first, and the decoded image is disposed. The memory stream is not disposed here and is
      // handed to the brush.
      stream.Position = 0L;
      Image image1 = Image.FromStream(stream);
      MemoryStream memoryStream = new MemoryStream();
      image1.Save((Stream) memoryStream, System.Drawing.Imaging.ImageFormat.Png);
      memoryStream.Seek(0L, SeekOrigin.Begin);
      ImageBrush imageBrush = new ImageBrush((Stream) memoryStream, "image/png");
      image1.Dispose();
      return imageBrush;
    }

    protected override bool ResolveImageData(IMedia media, out int width, out int height)
    {
      // Gets the pixel size by trying the brush's link as a file path first, then the raw media
      // data. Decoding errors are swallowed, so a failure at both steps falls back to the base.
      // The bitmap is disposed once its size is read.
      Bitmap bitmap = null;
      if (media is ImageBrush imageBrush)
      {
        try
        {
          string link = imageBrush.Link;
          if (!string.IsNullOrEmpty(link) && File.Exists(link))
            bitmap = new Bitmap(link);
        }
        catch
        {
        }
      }
      if (bitmap == null && media.Data != null)
      {
        try
        {
          bitmap = new Bitmap(media.Data);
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

    protected override Rectangle GetVisibleDrawingBounds(IWorkbook workbook)
    {
      // Returns the active viewport as a rectangle in unscaled drawing coordinates. The viewport's
      // size is shifted by the scroll offsets, then scaled by 1 / ScaleDimensionX; at scale 2 the
      // factor is 0.5.
      if (workbook is RalraNoWorkbook book)
      {
        SpreadView spreadView = book.SpreadControl.ActiveView2;
        int activeRowViewportIndex = spreadView.GetActiveRowPane();
        int activeColumnViewportIndex = spreadView.GetActiveColumnPane();
        System.Drawing.Rectangle viewportRectangle = spreadView.GetViewportRectangle(activeRowViewportIndex, activeColumnViewportIndex, false);
        double left;
        double top;
        spreadView.GetViewportOffsets(activeRowViewportIndex, activeColumnViewportIndex, out left, out top);
        Rectangle rectangle = new Rectangle(0.0, 0.0, (double) viewportRectangle.Width, (double) viewportRectangle.Height);
        rectangle.Offset(left, top);
        float num = 1f / spreadView.ScaleDimensionX;
        rectangle.Scale((double) num, (double) num);
        return rectangle;
      }
      return base.GetVisibleDrawingBounds(workbook);
    }

    /// <summary>
    /// Internal wrappers that let other code reach the protected base state-change members.
    /// </summary>
    internal void RaiseStateChanged(StateEventArgs e)
    {
      base.OnStateChanged(e);
    }

    internal bool ShouldRaiseStateChanged()
    {
      return ShouldFireStateChanged();
    }
  }
}
