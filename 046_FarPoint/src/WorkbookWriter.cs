/*
 * Applies Excel-style sheet settings to Spread sheet views: pane splits and freezes, zoom,
 * selection, grid lines, headers, tab strip, scroll bars, list validations turned into combo box
 * cells, merged-range borders, conditional formats, conversion of frozen rows and columns into
 * headers, and trimming of unused rows and columns. A static helper also works out the value a
 * cell should export as. Instance state ties the calls together. ApplyPaneLayout stores the active
 * pane that RestoreSelectionState later checks, list validations that read another sheet are
 * queued in PendingOperations, merged ranges are queued in PendingRanges while a sheet is
 * optimizing, and ApplyCellBorders raises the per-sheet extents that TrimSheetToData reads. Reset
 * drops both queues, so it has to come after every call that can queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using FarPoint.Excel;
using F = FarPoint;
using FarPoint.Win;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using System.Windows.Forms;

using ST = FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;



/// <summary>
/// One instance carries state across a whole import, so the same writer has to be used for every
/// sheet whose pending work or extents it records.
/// </summary>
internal class WorkbookWriter
{
   /// <summary>
   /// Only ConvertFrozenToHeaders uses this, to register each sheet's frozen column and row counts
   /// by sheet name. It must be set before that method runs on a sheet with frozen panes.
   /// </summary>
   internal ExcelChartHandler FrozenPanes;
   /// <summary>
   /// Each entry is an object[] of { sheetIndex, listSheetIndex, listRange, targetRanges, editable
   /// }, added by QueueOrApplyValidation when a list validation reads its items from a different
   /// sheet. Literal item lists and sheet objects are not stored.
   /// </summary>
   internal ArrayList PendingOperations = new ArrayList();
   /// <summary>
   /// Indexed by sheet index (index 0 when there is no spread). ApplyCellBorders raises entries
   /// here and TrimSheetToData reads them, so an entry must exist for a sheet before either method
   /// touches it, or the List indexer throws.
   /// </summary>
   internal List<int> MaxColumnsBySheet = new List<int>();
   /// <summary>
   /// Row counterpart of MaxColumnsBySheet, with the same indexing and the same need for an entry
   /// to exist before use.
   /// </summary>
   internal List<int> MaxRowsBySheet = new List<int>();
   /// <summary>
   /// Shapes per sheet that ConvertFrozenToHeaders shifts, re-adds and then removes from this map.
   /// The map itself must not be null when that method runs, because its Count is read
   /// unconditionally.
   /// </summary>
   internal Dictionary<SheetView, List<PSShape>> ShapesBySheet;
   /// <summary>
   /// Sheet used by ApplyCellBorders when no spread is passed. Reset also turns off its
   /// deserializing flag and clears its ExcelData.
   /// </summary>
   internal SheetView DefaultSheet;

   /// <summary>
   /// Keys are boxed short sheet indexes, or (short)0 when there is no spread. An int key with the
   /// same number would not match, because a Hashtable compares boxed values of different types as
   /// different keys.
   /// </summary>
   internal System.Collections.Hashtable PendingRanges = new System.Collections.Hashtable();
   /// <summary>
   /// Set by ApplyPaneLayout for frozen panes: true when the sheet froze at least one column.
   /// </summary>
   internal Dictionary<SheetView, bool> FrozenColumnFlags = new Dictionary<SheetView, bool>();
   internal Dictionary<SheetView, bool> FrozenRowFlags = new Dictionary<SheetView, bool>();

   /// <summary>
   /// While this stays -1, MapSheetIndex returns indexes unchanged. Any other value sends every
   /// index to mappedSheetIndex.
   /// </summary>
   private int filterSheetIndex = -1;
   private int mappedSheetIndex = -1;

   /// <summary>
   /// Supplies the localized warning text reported when a validation formula fails to parse.
   /// </summary>
   private static System.Resources.ResourceManager resources = FarPoint.Excel.ExcelFileHandler.GetResources();

   /// <summary>
   /// Chooses how split positions are converted in ApplyPaneLayout and which row and column limits
   /// ApplyComboBoxValidation uses for whole-row and whole-column detection.
   /// </summary>
   internal SpreadExcelExporter.ExportMode2 Units = SpreadExcelExporter.ExportMode2.Optimized;
   /// <summary>
   /// When this is anything other than BIFF, ApplyComboBoxValidation calls Stop on the optimized
   /// reader for the sheet before changing it.
   /// </summary>
   internal ExcelWorkbookType WorkbookFormat = ExcelWorkbookType.BIFF;

   internal WorkbookWriter(SpreadExcelExporter.ExportMode2 excelUnit, ExcelWorkbookType excelWorkbookType)
   {
      Units = excelUnit;
      WorkbookFormat = excelWorkbookType;
   }

    /// <summary>
    /// Always returns true. It first stores the active pane in ExcelData, where
    /// RestoreSelectionState compares it. A sheet with no spread views stops there. Frozen panes
    /// set the worksheet's freeze and split values and record which directions froze. Split panes
    /// turn split positions into pixel sizes and add a second viewport in each split direction.
    /// Only views that currently show a single pane in each direction are changed.
    /// </summary>
    internal bool ApplyPaneLayout(int columnSplitPos, int rowSplitPos, int topVisableRow, int leftVisableColumn, int activePane, bool frozen, SheetView sheetView)
    {
        sheetView.ExcelData.ActivePane = activePane;

        if (sheetView.SpreadViews.Count == 0)
            return true;

        // The frozen path sets the worksheet view itself, so the freeze holds even when no view
        // qualifies for the viewport change below.
        if (frozen)
        {
            sheetView.Worksheet.View.FreezePanes = true;
            sheetView.Worksheet.View.SplitColumn = columnSplitPos;
            sheetView.Worksheet.View.SplitRow = rowSplitPos;
            FrozenColumnFlags[sheetView] = columnSplitPos != 0;
            FrozenRowFlags[sheetView] = rowSplitPos != 0;
            if (columnSplitPos != 0 || rowSplitPos != 0)
            {
                foreach (SpreadView spreadView in sheetView.SpreadViews)
                {
                    SpreadViewportInfo viewportInfo = spreadView.GetViewportInfo(sheetView);
                    if (viewportInfo == null)
                        viewportInfo = new SpreadViewportInfo();

                    // Scrolls the single pane so it never starts inside the frozen area. For
                    // example, rowSplitPos 3 with topVisableRow 1 gives a top row of 3, and
                    // offsets reset to 0.
                    if (viewportInfo.ColumnPaneCount == 1 && viewportInfo.RowPaneCount == 1)
                    {
                        viewportInfo.TopRow = new int[1] { Math.Max(rowSplitPos, topVisableRow) };
                        viewportInfo.LeftColumn = new int[1] { Math.Max(columnSplitPos, leftVisableColumn) };
                        viewportInfo.TopOffset = new int[1];
                        viewportInfo.LeftOffset = new int[1];

                        // The frozen state is cached only when the view currently shows this
                        // sheet, but the viewport info is stored for the sheet in every case.
                        if (sheetView == spreadView.GetSheetView())
							spreadView.CacheFrozenState(sheetView);
						spreadView.SetViewportInfo(sheetView, viewportInfo, false);
                    }
                }
            }
        }
        else
        {
            // Pixel sizes stay 0 in a direction with no split, and that direction then keeps a
            // single pane below.
            int columnSplitPixel = 0, rowSplitPixel = 0;

            if (columnSplitPos > 0)
            {
                // In Optimized mode the position is used as a pixel count directly; otherwise it
                // is scaled by ColumnWidthScale and divided by 1440. In both cases 34 is then
                // subtracted, so Optimized 200 gives 166. Convert.ToInt32 rounds to the nearest
                // whole number.
                double dCol = (Units == SpreadExcelExporter.ExportMode2.Optimized
                                    ? columnSplitPos
                                    : Convert.ToDouble(columnSplitPos, System.Globalization.CultureInfo.InvariantCulture) * SpreadExcelExporter.ColumnWidthScale / 1440);
                dCol -= 34;
                columnSplitPixel = Convert.ToInt32(dCol,System.Globalization.CultureInfo.InvariantCulture);
            }

            if (rowSplitPos > 0)
            {
                // Rows follow the same conversion using PixelsPerInch, with 18 subtracted, so
                // Optimized 100 gives 82.
                double dRow = (Units == SpreadExcelExporter.ExportMode2.Optimized
                                     ? rowSplitPos
                                     : Convert.ToDouble(rowSplitPos, System.Globalization.CultureInfo.InvariantCulture) * SpreadExcelExporter.PixelsPerInch / 1440);
                dRow -= 18;
                rowSplitPixel = Convert.ToInt32(dRow,System.Globalization.CultureInfo.InvariantCulture);
            }

            foreach (SpreadView spreadView in sheetView.SpreadViews)
            {
                SpreadViewportInfo viewportInfo = spreadView.GetViewportInfo(sheetView);
                if (viewportInfo == null)
                    viewportInfo = new SpreadViewportInfo();

                if (viewportInfo.ColumnPaneCount == 1 && viewportInfo.RowPaneCount == 1)
                {
                    // Maps the stored pane number to active viewport indexes: 0 gives column 1 and
                    // row 1, 1 gives column 1 and row 0, 2 gives column 0 and row 1, and 3 gives
                    // column 0 and row 0. Any other value leaves the active panes as they were.
                    switch (activePane)
                    {
                        case 0:
                            viewportInfo.ActiveColumnPane = 1;
                            viewportInfo.ActiveRowPane = 1;
                            break;
                        case 1:
                            viewportInfo.ActiveColumnPane = 1;
                            viewportInfo.ActiveRowPane = 0;
                            break;
                        case 2:
                            viewportInfo.ActiveColumnPane = 0;
                            viewportInfo.ActiveRowPane = 1;
                            break;
                        case 3:
                            viewportInfo.ActiveColumnPane = 0;
                            viewportInfo.ActiveRowPane = 0;
                            break;
                    }
                    RalraNo fp = sheetView.RalraNo;
                    // True when the sheet has no owning RalraNo or its LegacyBehaviors include
                    // PropertyDefaults. In that case an unsplit direction keeps its existing left
                    // column or top row, instead of being set to the visible one.
                    bool hanlde = fp == null || (fp.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0;
                    if (columnSplitPos > 0)
                    {
                        // Adds a second column pane. The first is pinned at column 0 with the
                        // split's pixel width, and the second starts at the visible left column
                        // with a preferred width of -1. The row branch below mirrors this for
                        // heights.
                        viewportInfo.ColumnPaneCount += 1;
                        viewportInfo.LeftColumn = new int[2] { 0, Math.Max(leftVisableColumn, 0) };
                        viewportInfo.PreferredWidth = new int[2] { columnSplitPixel, -1 };
                        viewportInfo.LeftOffset = new int[2] { 0, 0 };
                        viewportInfo.VirtualX = new double[2] { -1, -1 };
                    }
                    else if (!hanlde)
                    {
                        viewportInfo.LeftColumn = new int[1] { Math.Max(leftVisableColumn, 0) };
                    }
                    if (rowSplitPos > 0)
                    {
                        viewportInfo.RowPaneCount += 1;
                        viewportInfo.TopRow = new int[2] { 0, Math.Max(topVisableRow, 0) };
                        viewportInfo.PreferredHeight = new int[2] { rowSplitPixel, -1 };
                        viewportInfo.TopOffset = new int[2] { 0, 0 };
                        viewportInfo.VirtualY = new double[2] { -1, -1 };
                    }
                    else if (!hanlde)
                    {
                        viewportInfo.TopRow = new int[1] { Math.Max(topVisableRow, 0) };
                    }

                    // Unlike the frozen path, split viewports are cached and stored only for views
                    // whose owner's active sheet is this sheet.
                    if (spreadView.Owner.ActiveSheet == sheetView)
                    {
                        spreadView.CacheFrozenState(sheetView);
                        spreadView.SetViewportInfo(sheetView, viewportInfo, false);
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// A zoom of 150 gives a ZoomFactor of 1.5. Using the default, or any zoom of 0 or below,
    /// resets the factor to 1.
    /// </summary>
    internal static void ApplyZoom(SheetView sheetView, bool useDefaultZoom, int zoomPercent)
    {
        if (!useDefaultZoom && zoomPercent > 0)
            sheetView.ZoomFactor = (float)zoomPercent / 100;
        else
            sheetView.ZoomFactor = 1;
    }

    /// <summary>
    /// Does anything only when pane equals the ActivePane that ApplyPaneLayout stored, so the pane
    /// layout must be applied first. The four lists hold the bounds of each selection range at
    /// matching indexes. Always returns true.
    /// </summary>
    internal static bool RestoreSelectionState(byte pane, int activeRow, int activeColumn, int unusedValue
       , ArrayList firstRows, ArrayList lastRows, ArrayList firstColumns, ArrayList lastColumns, SheetView sheetView)
    {
        int count = firstRows.Count;

        if (pane == sheetView.ExcelData.ActivePane)
        {
            for (int i = 0; i < count; i++)
            {
                int r1 = (int)firstRows[i];
                int r2 = (int)lastRows[i];
                int c1 = (int)firstColumns[i];
                int c2 = (int)lastColumns[i];

                int rowCount = sheetView.RowCount;
                int columnCount = sheetView.ColumnCount;
                // Skips a range that starts past the sheet's last row or column or has reversed
                // bounds, and clips its end to the sheet. For example, on a 10-row sheet rows 2 to
                // 20 become rows 2 to 9, a selection of 8 rows.
                if (r1 < rowCount && c1 < columnCount && c2 >= c1 && r2 >= r1)
                {
                    if (c2 >= columnCount)
                        c2 = columnCount - 1;

                    if (r2 >= rowCount)
                        r2 = rowCount - 1;

                    // Ranges with a negative start are dropped after clipping, so only real cell
                    // ranges reach the selection model.
                    if (r1 >= 0 && c1 >= 0)
                        sheetView.SelectionModel.AddSelection(r1, c1, r2 - r1 + 1, c2 - c1 + 1);
                }
            }

            bool notUsed = false;
            // The active cell is applied after the selections are rebuilt.
            sheetView.ApplyActiveCell(activeRow, activeColumn, false, false, ref notUsed, false);
            if (sheetView.SpreadViews.Count > 0)
            {
                SpreadView firstView = (SpreadView)sheetView.SpreadViews[0];
                // Reads the first view's top row and left column for viewport 0 and writes the
                // same values back through the internal setters.
                int topRow = firstView.GetViewportTopRow(0);
                int leftColumn = firstView.GetViewportLeftColumn(0);
                firstView.SetViewportTopRowInternal(0, topRow, false, false, false);
                firstView.SetViewportLeftColumnCore(0, leftColumn, false, false, false);
            }
        }
        return true;            
    }

   /// <summary>
   /// A null showGridLines or showHeaders leaves that setting as it is. Hiding grid lines keeps the
   /// flat line type with an empty color, while showing them keeps each line's current color.
   /// Headers are switched together for both rows and columns. Always returns true.
   /// </summary>
   internal static bool ApplyGridLinesAndHeaders(bool gridLinesOption, bool? showGridLines, bool? showHeaders, bool headersOption, SheetView sheetView)
   {
      if (showGridLines.HasValue)
      {
         if (showGridLines.Value)
         {
            sheetView.HorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.Flat, sheetView.HorizontalGridLine.Color);
            sheetView.VerticalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.Flat, sheetView.VerticalGridLine.Color);
         }
         else
         {
            sheetView.HorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.Flat, System.Drawing.Color.Empty);
            sheetView.VerticalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.Flat, System.Drawing.Color.Empty);
         }
      }

      if (showHeaders.HasValue)
      {
         if (showHeaders.Value)
         {
            sheetView.ColumnHeaderVisible = true;
            sheetView.RowHeaderVisible = true;
         }
         else
         {
            sheetView.ColumnHeaderVisible = false;
            sheetView.RowHeaderVisible = false;
         }
      }

      return true;
   }

   /// <summary>
   /// Returns false and changes nothing when spread is null. A null showTabs keeps the current tab
   /// strip policy. A tabRatio of 500 becomes a TabStripRatio of 0.5, and a negative ratio keeps
   /// the current one. The active tab index is always set when spread is present.
   /// </summary>
   internal static bool ApplyTabStrip(bool? showTabs, int tabIndex, int unusedValue, int tabRatio, RalraNo spread)
   {
      if (spread != null)
      {
         if (showTabs.HasValue)
            spread.TabStripPolicy = showTabs.Value == true ? TabStripPolicy.Always : TabStripPolicy.Never;

         if (tabRatio >= 0)
            spread.TabStripRatio = ((double)tabRatio) / 1000;

         spread.ContextState.ActiveTabIndex = tabIndex;

         return true;
      }
      return false;
   }

   /// <summary>
   /// Returns false when spread is null; otherwise each scroll bar is set to Always or Never from
   /// its flag and the method returns true.
   /// </summary>
   internal static bool ApplyScrollBarPolicies(bool showHorizontal, bool showVertical, RalraNo spread)
   {
      if (spread != null)
      {
         spread.VerticalScrollBarPolicy = (showVertical == true ? ScrollBarPolicy.Always : ScrollBarPolicy.Never);
         spread.HorizontalScrollBarPolicy = (showHorizontal == true ? ScrollBarPolicy.Always : ScrollBarPolicy.Never);
         return true;
      }
      return false;
   }

   /// <summary>
   /// Each entry of ranges is an object[] { row1, row2, column1, column2 }. Returns false for an
   /// empty range list or a formula that fails to parse, and true otherwise, even when the formula
   /// does not resolve to a cell range and nothing is applied. The result is one or more combo box
   /// validations, applied now or queued.
   /// </summary>
   internal bool ApplyFormulaToRanges(short sheetIndex, ArrayList ranges, string formula, bool editable, SheetView sheetView, RalraNo spread, ExcelWarningList wlist, IOptimizedExcel opxls)
   {
      if (ranges.Count == 0)
         return false;

      // Any double quote marks the formula as a literal item list. The first and last characters
      // are dropped and the rest is split on commas, so "Yes,No" becomes the items Yes and No.
      // Quotes or spaces inside items are kept here.
      if (formula.IndexOf("\"") >= 0)
      {
         formula = formula.Substring(1, formula.Length - 2);
         string[] lstString = formula.Split(new char[] { ',' });
         QueueOrApplyValidation(sheetIndex, sheetIndex, null, lstString, ranges, editable, spread, sheetView, opxls);
      }
      else
      {
         const int maxRowsXls = 65536, maxColumnsXls = 256, maxRowsXlsx = 1048576, maxColumnsXlsx = 16384;
         ST.Parser parser = new ST.Parser();
         DefaultSheetDataModel dataModel = sheetView.DataModel as DefaultSheetDataModel;
         // Collects the data model of every sheet of the owning RalraNo, or only this sheet's
         // model when there is none, so the parser can resolve references to other sheets.
         ArrayList arrayList = new ArrayList();
         RalraNo fP = sheetView.RalraNo;

         if (fP != null)
         {
            foreach (SheetView sheet in fP.Sheets)
               arrayList.Add(sheet.Models.Data);
         }
         else
            arrayList.Add(dataModel);

         FarPoint.CalcEngine.Expression expressionObj = null;
         // The formula is parsed relative to the top-left cell of the first range, so relative
         // references are offsets from that cell.
         object[] firstRange = (object[])ranges[0];
         int baseRow = (int)firstRange[0];
         int baseColumn = (int)firstRange[2];

         try
         {
            expressionObj = parser.Parse(formula, baseRow, baseColumn, false
               , dataModel.GetCustomFunctions(), dataModel.GetCustomNames(), arrayList, ((ITableModelSupport)dataModel).GetAllTableData());
         }
         catch (FarPoint.Win.Spread.Model.ParseException)
         {
            wlist.AddWarning(resources.GetString("errExcelFormulaEvaluationError"), ExcelWarningCode.FormulaEvaluationError, formula);
            return false;
         }
         int listSheetIndex = -1;
         int refRow = 0, refRowCount = 0, refColumn = 0, refColumnCount = 0;
         bool rowRelative = false, columnRelative = false;
         // listSheetIndex starts at -1 and is set only when the reference's sheet is found.
         if (this.TryGetReferenceRange(sheetIndex, expressionObj, ref listSheetIndex, ref refRow, ref refRowCount, ref refColumn, ref refColumnCount, ref rowRelative, ref columnRelative, sheetView, spread))
         {
            foreach (object[] range in ranges)
            {
               int row1 = (int)range[0], row2 = (int)range[1], column1 = (int)range[2], column2 = (int)range[3];

               // A range counts as whole rows when it spans from column 0 to the last column of
               // either format, and as whole columns when it spans from row 0 to the last row of
               // either format. Such ranges get a single validation instead of one per cell.
               bool wholeRows = column1 == 0 && (column2 == maxColumnsXls - 1 || column2 == maxColumnsXlsx - 1);
               bool wholeColumns = row1 == 0 && (row2 == maxRowsXls - 1 || row2 == maxRowsXlsx - 1);

               if (wholeColumns | wholeRows)
               {
                  ArrayList sourceRange = new ArrayList();
                  // A relative reference is shifted by the range's first row; an absolute one is
                  // used as it is. For example, refRow 2 with refRowCount 3 on a range starting at
                  // row 5 reads rows 7 to 9. An absolute row of -1 is widened to every row of the
                  // sheet, and columns are handled the same way.
                  int sourceRow1 = rowRelative ? row1 + refRow : refRow;
                  int sourceRow2 = rowRelative ? row1 + refRow + refRowCount - 1 : refRow + refRowCount - 1;
                  if (sourceRow1 == -1 && !rowRelative)
                  {
                     sourceRow1 = 0;
                     sourceRow2 = sheetView.RowCount - 1;
                  }
                  int sourceColumn1 = columnRelative ? column1 + refColumn : refColumn;
                  int sourceColumn2 = columnRelative ? column1 + refColumn + refColumnCount - 1 : refColumn + refColumnCount - 1;
                  if (sourceColumn1 == -1 && !columnRelative)
                  {
                     sourceColumn1 = 0;
                     sourceColumn2 = sheetView.ColumnCount - 1;
                  }
                  // Any negative bound left after this skips the range without a warning.
                  bool isValid = sourceRow1 >= 0 && sourceRow2 >= 0 && sourceColumn1 >= 0 && sourceColumn2 >= 0;
                  if (isValid)
                  {
                     sourceRange.Add(sourceRow1);
                     sourceRange.Add(sourceRow2);
                     sourceRange.Add(sourceColumn1);
                     sourceRange.Add(sourceColumn2);
                     ArrayList targetRanges = new ArrayList();
                     targetRanges.Add(new object[] { row1, row2, column1, column2 });
                     this.QueueOrApplyValidation(sheetIndex, listSheetIndex, sourceRange, null, targetRanges, editable, spread, sheetView, opxls);
                  }
               }
               else
               {
                  // Any other range is expanded cell by cell, so each cell gets its own source
                  // range shifted by its own row and column. A relative list therefore moves with
                  // the cell, and each cell gets its own validation.
                  for (int i = row1; i <= row2; i++)
                  {
                     for (int j = column1; j <= column2; j++)
                     {
                        ArrayList sourceRange = new ArrayList();
                        int sourceRow1 = rowRelative ? i + refRow : refRow;
                        int sourceRow2 = rowRelative ? i + refRow + refRowCount - 1 : refRow + refRowCount - 1;
                        if (sourceRow1 == -1 && !rowRelative)
                        {
                           sourceRow1 = 0;
                           sourceRow2 = sheetView.RowCount - 1;
                        }
                        int sourceColumn1 = columnRelative ? j + refColumn : refColumn;
                        int sourceColumn2 = columnRelative ? j + refColumn + refColumnCount - 1 : refColumn + refColumnCount - 1;
                        if (sourceColumn1 == -1 && !columnRelative)
                        {
                           sourceColumn1 = 0;
                           sourceColumn2 = sheetView.ColumnCount - 1;
                        }
                        bool isValid = sourceRow1 >= 0 && sourceRow2 >= 0 && sourceColumn1 >= 0 && sourceColumn2 >= 0;
                        if (isValid)
                        {
                           sourceRange.Add(sourceRow1);
                           sourceRange.Add(sourceRow2);
                           sourceRange.Add(sourceColumn1);
                           sourceRange.Add(sourceColumn2);
                           ArrayList targetRanges = new ArrayList();
                           targetRanges.Add(new object[] { i, i, j, j });
                           this.QueueOrApplyValidation(sheetIndex, listSheetIndex, sourceRange, null, targetRanges, editable, spread, sheetView, opxls);
                        }
                     }
                  }
               }
            }
         }
      }

        return true;
    }

   /// <summary>
   /// The validation is deferred into PendingOperations only when the list lives on a known,
   /// different sheet, because that sheet's values may not be loaded yet. A literal item list comes
   /// with listSheetIndex equal to sheetIndex and is always applied at once.
   /// </summary>
   private void QueueOrApplyValidation(int sheetIndex, int listSheetIndex, ArrayList listRange, string[] listItems, ArrayList targetRanges, bool editable, RalraNo spread, SheetView sheetView, IOptimizedExcel optimizedExcel)
   {
      if (sheetIndex != listSheetIndex && listSheetIndex != -1)
         this.PendingOperations.Add(new object[] { sheetIndex, listSheetIndex, listRange, targetRanges, editable });
      else
         this.ApplyComboBoxValidation(sheetIndex, listSheetIndex, listRange, listItems, targetRanges, editable, spread, sheetView, optimizedExcel);
   }

   /// <summary>
   /// Needs either listItems or a listRange of { firstRow, lastRow, firstColumn, lastColumn }. With
   /// a spread, both sheets are looked up through MapSheetIndex; without one, both are
   /// defaultSheetView. Nothing happens unless the target sheet's style model is a
   /// WorksheetStyleModel. Targets are given a new ComboBoxCellType, set by whole row, whole column
   /// or cell range.
   /// </summary>
   internal void ApplyComboBoxValidation(int sheetIndex, int listSheetIndex, ArrayList listRange, string[] listItems, ArrayList targetRanges, bool editable, RalraNo spread, SheetView defaultSheetView, IOptimizedExcel optimizedExcel)
   {
      SheetView sheetView = null;
      SheetView sheetView2 = null;

      if (spread != null)
      {
         if (sheetIndex != -1)
            sheetView = spread.Sheets[this.MapSheetIndex(sheetIndex)];

         if (listSheetIndex != -1)
            sheetView2 = spread.Sheets[this.MapSheetIndex(listSheetIndex)];
      }
      else
      {
         sheetView = defaultSheetView;
         sheetView2 = defaultSheetView;
      }

      ST.WorksheetStyleModel worksheetStyleModel = sheetView.StyleModel as ST.WorksheetStyleModel;

      if (worksheetStyleModel == null)
         return;

      bool flag = (WorkbookFormat == ExcelWorkbookType.BIFF);

      if (!flag && optimizedExcel != null)
         optimizedExcel.Stop((short)sheetIndex);

      string[] array = listItems;
      int rowCount, columnCount;
      // Trims leading whitespace from each literal item, writing it back into the caller's array,
      // and drops items that become empty. For example, " a, ,b" yields the items a and b.
      if (listItems != null)
      {
         ArrayList arrayList = new ArrayList();
         for (int i = 0; i < array.Length; i++)
         {
            array[i] = array[i].TrimStart();
            if (array[i].Length != 0)
               arrayList.Add(array[i]);
         }
         array = (string[])arrayList.ToArray(typeof(string));
      }
      else if ((int)listRange[0] != -1 && (int)listRange[1] != -1 && (int)listRange[2] != -1 && (int)listRange[3] != -1)
      {
         {
            int firstRow = (int)listRange[0];
            int lastRow = (int)listRange[1];
            int firstColumn = (int)listRange[2];
            int lastColumn = (int)listRange[3];
            ArrayList arrayList2 = new ArrayList();
            if (sheetView2 != null)
            {
               // A single-column source is read downward and stops at the column's last used row,
               // so a reference to a whole column does not produce thousands of empty items. Any
               // wider source reads only its first row, up to the last used column of that row.
               if (firstColumn == lastColumn)
               {
                  int endRow = sheetView2.Worksheet.GetEndRowIndexInColumn(firstColumn, true);
                  lastRow = Math.Min(endRow, lastRow);
                  for (int j = firstRow; j <= lastRow; j++)
                     arrayList2.Add(sheetView2.ExcelData.GetValue(j, firstColumn));
               }
               else
               {
                  int endColumn = sheetView2.Worksheet.GetEndColumnIndexInRow(firstRow);
                  lastColumn = Math.Min(endColumn, lastColumn);
                  for (int k = firstColumn; k <= lastColumn; k++)
                  {
                     if (k < sheetView2.DataModel.ColumnCount && firstRow < sheetView2.DataModel.RowCount)
                        arrayList2.Add(sheetView2.ExcelData.GetValue(firstRow, k));
                  }
               }
            }
            if (arrayList2.Count > 0)
            {
               // Drops trailing entries that are null or empty strings, so blank cells at the end
               // of the source do not become empty choices.
               for (int l = arrayList2.Count - 1; l >= 0 && string.IsNullOrEmpty(arrayList2[l] as string); l--)
               {
                  arrayList2.RemoveAt(l);
               }
               array = new string[arrayList2.Count];
               arrayList2.CopyTo(array);
            }
         }
      }
      // Grows the target sheet, with deserializing off, so it can hold every target's last row and
      // column before any cell type is assigned.
      rowCount = sheetView.RowCount;
      columnCount = sheetView.ColumnCount;

      for (int i = 0; i < targetRanges.Count; i++)
      {
         int lastRow = (int)((object[])targetRanges[i])[1];
         int lastColumn = (int)((object[])targetRanges[i])[3];

         if (lastRow >= rowCount)
            rowCount = lastRow + 1;

         if (lastColumn >= columnCount)
            columnCount = lastColumn + 1;
      }

      sheetView.deserializing = false;
      sheetView.RowCount = rowCount;
      sheetView.ColumnCount = columnCount;
      sheetView.deserializing = true;
      for (int i = 0; i < targetRanges.Count; i++)
      {
         int row1 = (int)((object[])targetRanges[i])[0];
         int row2 = (int)((object[])targetRanges[i])[1];
         int column1 = (int)((object[])targetRanges[i])[2];
         int column2 = (int)((object[])targetRanges[i])[3];

         ComboBoxCellType comboBox = new ComboBoxCellType();
         comboBox.Editable = editable;
         if (array != null)
         {
            comboBox.Items = array;
         }

         // Standard mode compares against the xls limits and the other modes against the xlsx
         // limits. A target starting at column 0 (or before) and reaching the last column counts
         // as whole rows, so with xlsx limits columns 0 to 16383 qualify.
         int maxRows = Units == SpreadExcelExporter.ExportMode2.Standard ? 65536 : 1048576;
         int maxColumns = Units == SpreadExcelExporter.ExportMode2.Standard ? 256 : 16384;

         bool wholeRows = ((0 >= column1) && !(maxColumns - 1 > column2));

         bool wholeColumns = ((0 >= row1) && !(maxRows - 1 > row2));

         // Whole rows take precedence: a range that spans every row and every column is set row by
         // row.
         if (wholeRows)
         {
            for (int j = row1; j <= row2; j++)
            {
               sheetView.Rows[j].CellType = comboBox;
            }
         }
         else if (wholeColumns)
         {
            for (int j = column1; j <= column2; j++)
            {
               sheetView.Columns[j].CellType = comboBox;
            }
         }
         else
         {
            if (sheetView.RowCount <= row2 || sheetView.ColumnCount <= column2)
            {
               // Turns off deserializing and suspends range events only while the sheet grows,
               // then restores the previous deserializing state.
               bool flag2 = sheetView.deserializing;
               if (flag2)
               {
                  sheetView.deserializing = false;
               }
               sheetView.SuspendRangeEvents();
               if (sheetView.RowCount <= row2)
               {
                  sheetView.RowCount = row2 + 1;
               }
               if (sheetView.ColumnCount <= column2)
               {
                  sheetView.ColumnCount = column2 + 1;
               }
               sheetView.ResumeRangeEvents();
               if (flag2)
               {
                  sheetView.deserializing = true;
               }
            }
            if (row1 <= row2 && column1 <= column2)
            {
               SetCellTypeInRange(sheetView, comboBox, row1, column1, row2, column2);
            }
         }

         // The row or column type alone does not reach cells that already carry their own style
         // format. These loops replace any cell type in the used part of the range that is not
         // this combo box with it. The used part is bounded by the style model's non-empty counts
         // when available.
         if (wholeColumns || wholeRows)
         {
            INonEmptyCells nonEmptyCells = sheetView.StyleModel as INonEmptyCells;
            int nonEmptyRows = nonEmptyCells != null ? nonEmptyCells.NonEmptyRowCount : row2;
            int nonEmptyColumns = nonEmptyCells != null ? nonEmptyCells.NonEmptyColumnCount : column2;
            int num12 = Math.Min(nonEmptyRows, row2 + 1);
            int num13 = Math.Min(nonEmptyColumns, column2 + 1);

            // Negative starts are passed as -1 to the style enumerator.
            int row = row1 < 0 ? -1 : row1;
            int column = column1 < 0 ? -1 : column1;

            var styleEnum = sheetView.Worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Everything);
            styleEnum.SetRange(row, column, num12, num13);

            int rowNoChanged = -1;
            while(styleEnum.MoveNext())
            {
               rowNoChanged = styleEnum.RowIndex;
               int noColChanged = styleEnum.ColumnIndex;

               StyleFormat formatCurrent =  styleEnum.CurrentStyleFormat;
               ICellType styleFormat_celltype = CellPainter.GetCellType(ref formatCurrent);
               if (styleFormat_celltype != null && styleFormat_celltype != comboBox)
               {
                  CellPainter.SetCellType(ref formatCurrent, comboBox);
                  worksheetStyleModel.SetDirectStyleformat(rowNoChanged, noColChanged, formatCurrent, false, false, -1);
               }             
            }

            // For whole columns, each cell-level style found is also copied across the columns
            // from column1 up to the used column count in that row. Columns whose extend data
            // already has an editor are skipped.
            if (wholeColumns && !wholeRows)
            {
               styleEnum = sheetView.Worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Cell);
               styleEnum.SetRange(row, column, num12, num13);
               while (styleEnum.MoveNext())
               {
                  rowNoChanged = styleEnum.RowIndex;
                  StyleFormat formatCurrent = styleEnum.CurrentStyleFormat;
                  ICellType currentCellType = CellPainter.GetCellType(ref formatCurrent);
                  if (currentCellType != null && currentCellType != comboBox)
                  {
                     int currentColumn = column1;
                     while (currentColumn < num13)
                     {
                        StyleFormat formatCurrent2 =  worksheetStyleModel.GetStyleFormat(rowNoChanged, currentColumn);
                        StyleExtendData extendData = StyleUtils.GetExtendData(ref formatCurrent) as StyleExtendData;

                        if(extendData == null || extendData.Editor == null)
                        {
                           CellPainter.SetCellType(ref formatCurrent, comboBox);
                           CellPainter.SetCellType(ref formatCurrent2, comboBox);
                           worksheetStyleModel.SetDirectStyleformat(rowNoChanged, currentColumn, formatCurrent2, false, false, -1);
                        }                     

                        currentColumn++;
                     }
                  }
               }
            }
         }
      }
   }

   /// <summary>
   /// When the style model holds only direct styles, the whole block is set in one worksheet call.
   /// Otherwise each cell's CellType is set one by one through the Cells indexer.
   /// </summary>
   private void SetCellTypeInRange(SheetView sheetView, ICellType cellType, int row1, int column1, int row2, int column2)
   {
      bool hasDirectStyle;
      bool hasOtherStyle;
      F.Win.Spread.Cell.GetStyleFlags(sheetView.StyleModel, out hasDirectStyle, out hasOtherStyle);

      if (hasDirectStyle && !hasOtherStyle)
         sheetView.Worksheet.Import_SetDirectCellType(cellType, row1, column1, row2, column2);
      else
      {
         for (int i = row1; i <= row2; i++)
         {
            for (int j = column1; j <= column2; j++)
               sheetView.Cells[i, j].CellType = cellType;
         }
      }
   }

   /// <summary>
   /// Fills the out values with the first row, row count, first column, column count and relative
   /// flags of the range a parsed formula points to, and sets listSheetIndex to the unmapped index
   /// of the sheet holding it. It returns true only when a range is found. A plain reference always
   /// belongs to sheetIndex. Names and external ranges are resolved against the spread's sheets.
   /// </summary>
   private bool TryGetReferenceRange(short sheetIndex, F.CalcEngine.Expression formulaExpression, ref int listSheetIndex, ref int row, ref int rowCount, ref int column, ref int columnCount, ref bool rowRelative, ref bool columnRelative, SheetView currentSheet, RalraNo spread)
   {
      F.CalcEngine.ReferenceExpression reference = formulaExpression as F.CalcEngine.ReferenceExpression;

      if (reference != null)
      {
         row = reference.Row;
         rowCount = reference.RowCount;
         column = reference.Column;
         columnCount = reference.ColumnCount;
         listSheetIndex = sheetIndex;
         rowRelative = reference.RowRelative;
         columnRelative = reference.ColumnRelative;
         return true;
      }
      F.CalcEngine.NameExpression nameExpression = formulaExpression as F.CalcEngine.NameExpression;
      if (nameExpression != null)
      {
         FarPoint.CalcEngine.Expression expression = null;

         if (spread != null)
         {
            // Searches sheets in order, trying each name lookup first with true and then with
            // false. An external reference whose source sheet name matches the current sheet,
            // ignoring case, stops further lookups and records that sheet. A mismatch clears the
            // result so the next sheet is tried.
            for (int i = 0; i < spread.Sheets.Count; i++)
            {
               SheetView sheetView = spread.Sheets[this.MapSheetIndex(i)];

               if (expression == null)
               {
                  expression = sheetView.GetCustomName(nameExpression.Name, true);

                  if (expression == null)
                     expression = sheetView.GetCustomName(nameExpression.Name, false);

                  if (expression is F.CalcEngine.ExternalReferenceExpression)
                  {
                     F.CalcEngine.ExternalReferenceExpression externalReferenceExpression = (ExternalReferenceExpression)expression;
                     if (externalReferenceExpression.Source is INameSupport)
                     {
                        INameSupport nameSupport = (INameSupport)externalReferenceExpression.Source;
                        string name = nameSupport.Name;
                        if (name != null)
                        {
                           if (name.Equals(sheetView.SheetName, System.StringComparison.InvariantCultureIgnoreCase))
                              listSheetIndex = i;
                           else
                              expression = null;
                        }
                     }
                  }
               }
            }
         }
         else
         {
            // Without a spread the name is looked up on the current sheet only, and the list sheet
            // is taken to be sheetIndex.
            SheetView sheetView = currentSheet;
            expression = sheetView.GetCustomName(nameExpression.Name);
            listSheetIndex = sheetIndex;
         }

         if (expression != null)
         {
            ExternalReferenceExpression externalReference = expression as F.CalcEngine.ExternalReferenceExpression;

            // A name that resolves to anything but an external reference leaves the out values
            // unchanged and falls through to the final false.
            if (externalReference != null)
            {
               row = externalReference.Row;
               rowCount = externalReference.RowCount;
               column = externalReference.Column;
               columnCount = externalReference.ColumnCount;
               rowRelative = externalReference.RowRelative;
               columnRelative = externalReference.ColumnRelative;
               return true;
            }
         }
      }

      F.CalcEngine.ExternalRangeExpression externalRangeExpression = formulaExpression as F.CalcEngine.ExternalRangeExpression;

      if (externalRangeExpression != null)
      {
         row = externalRangeExpression.Row;
         rowCount = externalRangeExpression.RowCount;
         column = externalRangeExpression.Column;
         columnCount = externalRangeExpression.ColumnCount;
         rowRelative = externalRangeExpression.RowRelative;
         columnRelative = externalRangeExpression.ColumnRelative;
         // The coordinates are written before the sheet is found, so on a false return they may
         // already be changed. The sheet-name match here uses string.Compare, which is
         // case-sensitive.
         if (spread != null)
         {
            for (int i = 0; i < spread.Sheets.Count; i++)
            {
               SheetView sheetView = spread.Sheets[this.MapSheetIndex(i)];
               ST.INameSupport inameSupport = externalRangeExpression.Source as ST.INameSupport;
               if (inameSupport != null)
               {
                  if( string.Compare(inameSupport.Name, sheetView.SheetName)==0)
                  {
                     listSheetIndex = i;
                     return true;
                  }
               }
            }
         }
      }

      return false;
   }

   /// <summary>
   /// With filterSheetIndex at -1 the index is returned as it is, so 2 maps to 2. Otherwise every
   /// index maps to mappedSheetIndex.
   /// </summary>
   private int MapSheetIndex(int sheetIndex)
   {
      if (this.filterSheetIndex == -1)
         return sheetIndex;
      else
         return this.mappedSheetIndex;
   }

   /// <summary>
   /// When ExcelData.IsOptimizing is set, merged ranges are only collected in PendingRanges for later border
   /// work. Otherwise the borders are applied at once, with the span taken as already present.
   /// </summary>
   internal bool RecordCellBorders(short sheetIndex, int row1, int row2, int column1, int column2, SheetView sheetView, RalraNo spread, bool trackExtent)
   {
      if (sheetView.ExcelData != null && sheetView.ExcelData.IsOptimizing)
      {
         List<ST.CellRange> arrayList;

         if (spread != null)
         {
            // The key is the short sheetIndex itself, which must match the boxed short that later
            // readers use.
            arrayList = PendingRanges[sheetIndex] as List<ST.CellRange>;

            if (arrayList == null)
            {
               arrayList = new List<ST.CellRange>();
               PendingRanges.Add(sheetIndex, arrayList);
            }
         }
         else
         {
            arrayList = PendingRanges[(short)0] as List<ST.CellRange>;

            if (arrayList == null)
            {
               arrayList = new List<ST.CellRange>();
               PendingRanges.Add((short)0, arrayList);
            }
         }

         // CellRange takes a start plus counts, so rows 2 to 4 are stored as row 2 with a count of
         // 3.
         arrayList.Add(new ST.CellRange(row1, column1, row2 - row1 + 1, column2 - column1 + 1));
      }
      else
         return ApplyCellBorders(sheetIndex, row1, row2, column1, column2, spread, trackExtent);

      return true;
   }

   /// <summary>
   /// Looks up the sheet by sheetIndex directly, or uses DefaultSheet when spread is null, and
   /// grows it to hold the range. It adds the span only when spanAlreadySet is false. Unless the
   /// spread uses enhanced borders, it builds one border for the merged block and stores it on the
   /// top-left cell. Always returns true.
   /// </summary>
   internal bool ApplyCellBorders(short sheetIndex, int row1, int row2, int column1, int column2, RalraNo spread, bool trackExtent, bool spanAlreadySet = true)
   {
      SheetView sheetView;

      if (spread != null)
         sheetView = spread.Sheets[sheetIndex];
      else
         sheetView = this.DefaultSheet;

      if (sheetView.RowCount <= row2) sheetView.RowCount = row2 + 1;
      if (sheetView.ColumnCount <= column2) sheetView.ColumnCount = column2 + 1;

      if (!spanAlreadySet)
      {
         sheetView.SpanModel.Add(row1, column1, row2 - row1 + 1, column2 - column1 + 1);
      }

      // Records the furthest row and column reached, which TrimSheetToData uses as the minimum
      // extent to keep. For example, a merge ending at row 40 keeps at least 41 rows.
      if (trackExtent)
      {
         if (spread != null)
         {
            this.MaxRowsBySheet[sheetIndex] = Math.Max(this.MaxRowsBySheet[sheetIndex], row2);
            this.MaxColumnsBySheet[sheetIndex] = Math.Max(this.MaxColumnsBySheet[sheetIndex], column2);
         }
         else if (sheetView != null)
         {
            this.MaxRowsBySheet[0] = Math.Max(this.MaxRowsBySheet[0], row2);
            this.MaxColumnsBySheet[0] = Math.Max(this.MaxColumnsBySheet[0], column2);
         }
      }

      if (spread == null || !spread.UsesEnhancedBorders())
      {
         // A merged block shows its outline from two cells: the top-left cell gives the left and
         // top edges, and the bottom-right cell gives the right and bottom edges.
         StyleFormat styleTopLeft = sheetView.GetStyleFormat(row1, column1, false);  // Get upper left cell
         StyleFormat styleBottomRight = sheetView.GetStyleFormat(row2, column2, false);  // Get lower right cell

         FarPoint.Win.IBorder topLeftBorder = StyleUtils.IsBorderSet(ref styleTopLeft) ? CellPainter.GetBorder(ref styleTopLeft, sheetView.Worksheet.WorkbookImpl, false) : null;
         FarPoint.Win.IBorder bottomRightBorder = StyleUtils.IsBorderSet(ref styleBottomRight) ? CellPainter.GetBorder(ref styleBottomRight, sheetView.Worksheet.WorkbookImpl, false) : null;

         // Don't bother checking if neither cells do not have a border 
         if (topLeftBorder != null || bottomRightBorder != null)
         {

            // Go through each border line and apply a border to the edge
            // of the grid for that range.

            ComplexBorderSide[] borders = new ComplexBorderSide[5];
            bool diagonalUp = false;
            bool diagonalDown = false;

            if (topLeftBorder != null)
            {
               LineBorder lineBorder = topLeftBorder as LineBorder;
               if (lineBorder != null)
               {
                  // A double line border keeps only its color. Any other line border keeps its
                  // color and thickness.
                  ComplexBorderSide cbs = lineBorder is DoubleLineBorder
                     ? new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, lineBorder.Color)
                     : new ComplexBorderSide(lineBorder.Color, lineBorder.Thickness);

                  if (lineBorder.Left) borders[0] = cbs;
                  if (lineBorder.Top) borders[1] = cbs;
               }
               else
               {
                  ComplexBorder complexBorder = topLeftBorder as ComplexBorder;
                  if (complexBorder != null)
                  {
                     // User-defined sides are rebuilt with their draw flag, width, dash style,
                     // dash pattern and compound array; other styles need only the style and
                     // color.
                     if (complexBorder.Left.Style == ComplexBorderSideStyle.UserDefined)
                        borders[0] = new ComplexBorderSide(complexBorder.Left.Draw, complexBorder.Left.Color, complexBorder.Left.Width, complexBorder.Left.DashStyle, complexBorder.Left.DashPattern, complexBorder.Left.CompoundArray);
                     else
                        borders[0] = new ComplexBorderSide(complexBorder.Left.Style, complexBorder.Left.Color);
                     if (complexBorder.Top.Style == ComplexBorderSideStyle.UserDefined)
                        borders[1] = new ComplexBorderSide(complexBorder.Top.Draw, complexBorder.Top.Color, complexBorder.Top.Width, complexBorder.Top.DashStyle, complexBorder.Top.DashPattern, complexBorder.Top.CompoundArray);
                     else
                        borders[1] = new ComplexBorderSide(complexBorder.Top.Style, complexBorder.Top.Color);

                    borders[4] = complexBorder.Diagonal;
                    diagonalUp = complexBorder.DiagonalUp;
                    diagonalDown = complexBorder.DiagonalDown;
                  }
               }
            }

            if (bottomRightBorder != null)
            {
               LineBorder lineBorder = bottomRightBorder as LineBorder;
               if (lineBorder != null)
               {
                  ComplexBorderSide cbs = lineBorder is DoubleLineBorder
                     ? new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine, lineBorder.Color)
                     : new ComplexBorderSide(lineBorder.Color, lineBorder.Thickness);

                  if (lineBorder.Right) borders[2] = cbs;
                  if (lineBorder.Bottom) borders[3] = cbs;
               }
               else
               {
                  ComplexBorder complexBorder = bottomRightBorder as ComplexBorder;
                  if (complexBorder != null)
                  {

                     if (complexBorder.Right.Style == ComplexBorderSideStyle.UserDefined)
                        borders[2] = new ComplexBorderSide(complexBorder.Right.Draw, complexBorder.Right.Color, complexBorder.Right.Width, complexBorder.Right.DashStyle, complexBorder.Right.DashPattern, complexBorder.Right.CompoundArray);
                     else
                        borders[2] = new ComplexBorderSide(complexBorder.Right.Style, complexBorder.Right.Color);
                     if (complexBorder.Bottom.Style == ComplexBorderSideStyle.UserDefined)
                        borders[3] = new ComplexBorderSide(complexBorder.Bottom.Draw, complexBorder.Bottom.Color, complexBorder.Bottom.Width, complexBorder.Bottom.DashStyle, complexBorder.Bottom.DashPattern, complexBorder.Bottom.CompoundArray);
                     else
                        borders[3] = new ComplexBorderSide(complexBorder.Bottom.Style, complexBorder.Bottom.Color);

                     // When both corner cells carry complex borders, the diagonal comes from the
                     // bottom-right cell, because it is assigned after the top-left one.
                     borders[4] = complexBorder.Diagonal;
                     diagonalUp = complexBorder.DiagonalUp;
                     diagonalDown = complexBorder.DiagonalDown;
                  }
               }
            }
            ComplexBorder cb = new ComplexBorder(borders[0], borders[1],
                     borders[2], borders[3], borders[4],
                     diagonalUp, diagonalDown);

            // With a worksheet style model the border is merged into the cell's current style id,
            // so its other formatting is kept. Otherwise the Border property of the cell is set
            // directly.
            ST.WorksheetStyleModel model = sheetView.Models.StyleModel2 as ST.WorksheetStyleModel;
            if (model != null)
            {
               int styleId = model.GetStyleId(row1, column1);
               var sheet = sheetView.Worksheet;
               sheet.SetDirectStyleId(row1, column1, sheet.WorkbookImpl.SetBorder(styleId, DifferentialFormatExtensions.ToBorder(cb), false));
            }
            else
            {
               sheetView.Cells[row1, column1].Border = cb;
            }
         }
      }

      return true;
   }

   /// <summary>
   /// Turns frozen leading columns into extra row-header columns and frozen leading rows into extra
   /// column-header rows. For each direction it removes overlapping tables, moves the cells'
   /// content, styles and sizes into the header, deletes the original columns or rows, and then
   /// shifts shapes, selections and the active cell to match. deserializing is off throughout and
   /// turned back on at the end. Always returns true.
   /// </summary>
   internal bool ConvertFrozenToHeaders(short sheetIndex, bool convertColumns, bool convertRows, SheetView sheetView)
   {
      int frozenColumns = 0;
      int frozenRows = 0;

      sheetView.deserializing = false;

      // A direction not being converted keeps a count of 0, so later shifts and removals leave it
      // untouched.
      if (convertColumns) frozenColumns = sheetView.FrozenColumnCount;
      if (convertRows) frozenRows = sheetView.FrozenRowCount;

      if (frozenColumns > 0)
        this.FrozenPanes.AddShapeNameIndex(sheetView.SheetName, frozenColumns);

      if (frozenRows > 0)
        this.FrozenPanes.AddCustomNameIndex(sheetView.SheetName, frozenRows);

      // Any table overlapping the frozen columns is removed first, because those columns are about
      // to be deleted.
      if (convertColumns && frozenColumns > 0 && sheetView.TableViewManager.Count > 0)
      {
         var table = sheetView.TableViewManager.Find(0, 0, sheetView.RowCount, frozenColumns);
         if (table != null)
         {
            foreach (var tableInfo in table)
            {
               sheetView.RemoveTable(tableInfo.Name, false);
            }
         }
      }

      if (convertRows && frozenRows > 0 && sheetView.TableViewManager.Count > 0)
      {
         var table = sheetView.TableViewManager.Find(0, 0, frozenRows, sheetView.ColumnCount);
         if (table != null)
         {
            foreach (var tableInfo in table)
            {
               sheetView.RemoveTable(tableInfo.Name, false);
            }
         }
      }

      List<PSShape> pSshapeList = null; 

      int count = this.ShapesBySheet.Count;

      bool isShapeFound = false;

      if (count > 0 && (convertColumns || convertRows))
      {
         if (this.ShapesBySheet.ContainsKey(sheetView))
         {
            isShapeFound = true;
            pSshapeList = this.ShapesBySheet[sheetView];
            int row_col_pos;
            // Walks the list backward so that removing a shape does not skip the next one.
            for (row_col_pos = pSshapeList.Count; row_col_pos-- > 0;)
            {
               PSShape shape = pSshapeList[row_col_pos];
               Rectangle shapeRectangle = shape.Rectangle;
               // Shifts the shape up and left by the size of the frozen rows and columns while
               // they still exist. It is then clipped at 0: a shape at X 30 with width 100 behind
               // 50 pixels of frozen columns becomes X 0 with width 80. A shape left with no width
               // or height is dropped.
               shapeRectangle = ToCorrectRect(sheetView, shapeRectangle, frozenRows, frozenColumns);
               if (shapeRectangle.X < 0)
               {
                  shapeRectangle.Width += shapeRectangle.X;
                  shapeRectangle.X = 0;
               }
               if (shapeRectangle.Y < 0)
               {
                  shapeRectangle.Height += shapeRectangle.Y;
                  shapeRectangle.Y = 0;
               }
               if (shapeRectangle.Width <= 0 || shapeRectangle.Height <= 0)
               {
                  pSshapeList.Remove(shape);
               }
               else
               {
                   shape.SetBoundsSafely(shapeRectangle.X, shapeRectangle.Y, shapeRectangle.Width, shapeRectangle.Height);
                   CellAnchor jextension = shape.ShapeLocator;
                   if (jextension != null)
                   {
                       // Cell anchors shift by the same counts. Only the start is clamped to 0, so
                       // the end can go negative for a shape that lay entirely in the frozen area.
                       jextension.StartRow -= frozenRows;
                       if (jextension.StartRow < 0)
                           jextension.StartRow = 0;
                       jextension.EndRow -= frozenRows;
                       jextension.StartColumn -= frozenColumns;
                       if (jextension.StartColumn < 0)
                           jextension.StartColumn = 0;
                       jextension.EndColumn -= frozenColumns;
                   }
               }
            }
         }
      }

      CellInfoRange cellInfoRange = null;
      CellInfoRange cellRangeExcel = null;

      CellRange cellRange = null;
      IDataObject dataObject = null;
      int lastNonEmptyRow = 0;
      cellRange = new CellRange(0, 0, frozenRows, frozenColumns);
      
      if (convertColumns && frozenColumns > 0)
      {
         sheetView.FrozenColumnCount = 0;
         sheetView.RowHeaderColumnCount = frozenColumns;

         lastNonEmptyRow = sheetView.GetLastNonEmptyRow(NonEmptyItemFlag.Data | NonEmptyItemFlag.Style);

         // Copies the frozen columns from the first unfrozen row down to the last row holding data
         // or style. For example, with 2 frozen rows, 1 frozen column and row 9 as the last used
         // row, rows 2 to 9 of column 0 are copied. The frozen corner is left out here.
         cellRange = new CellRange(frozenRows, 0, Math.Max(0, Math.Min(lastNonEmptyRow + 1, sheetView.RowCount) - frozenRows), frozenColumns);
         dataObject = sheetView.CreateClipDataObject(false, cellRange);
         cellRangeExcel = (CellInfoRange)dataObject.GetData(typeof(CellInfoRange));
         cellRangeExcel.RowHeader = cellRangeExcel;

         for (int i = 0; i < frozenColumns; i++)
         {
            StyleInfo styleInfoDirect = new StyleInfo();
            // Only columns that have a direct style are copied to the row header. The header's own
            // renderer is kept so the cells still draw as headers, and ResetParent detaches the
            // copied style from its parent.
            StyleInfo styleInfoDirectModel = sheetView.StyleModel.GetDirectInfo(-1, i, styleInfoDirect);
            if (styleInfoDirectModel != null)
            {
               StyleInfo styleInfoComposition = sheetView.RowHeaderStyleModel.GetCompositeInfo(-1, i, -1, null);
               styleInfoDirect.Renderer = styleInfoComposition.Renderer;
               styleInfoDirect.ResetParent();

               sheetView.RowHeaderStyleModel.SetDirectInfo(-1, i, styleInfoDirect);
            }
            // Each new header column takes the width of the column it replaces. The row branch
            // below does the same with heights.
            sheetView.RowHeader.Columns[i].Width = sheetView.Columns[i].Width;
         }
         // suspendChartLayout is raised during the removal only when FrozenPanes is set, and the finally block
         // always clears it.
         if (FrozenPanes != null)
         {
            sheetView.suspendChartLayout = true;
         }
         try
         {
            // Columns are removed only after their content and styles have been captured into
            // cellRangeExcel.
            sheetView.Columns.Remove(0, frozenColumns);
         }
         finally
         {
            sheetView.suspendChartLayout = false;
         }
      }

      if (convertRows && frozenRows > 0)
      {
         sheetView.FrozenRowCount = 0;
         sheetView.ColumnHeaderRowCount = frozenRows;
         // The row copy is taken after the frozen columns are gone, so it covers every remaining
         // column of the frozen rows.
         cellRange = new CellRange(0, 0, frozenRows, sheetView.ColumnCount);
         dataObject = sheetView.CreateClipDataObject(false, cellRange);
         cellInfoRange = (CellInfoRange)dataObject.GetData(typeof(CellInfoRange));
         cellInfoRange.ColumnHeader = cellInfoRange;

         for (int i = 0; i < frozenRows; i++)
         {
            StyleInfo styleInfoDirect = new StyleInfo();
            StyleInfo styleInfoDirectModel = sheetView.StyleModel.GetDirectInfo(i, -1, styleInfoDirect);
            if (styleInfoDirectModel != null)
            {
               StyleInfo styleInfoComposition = sheetView.ColumnHeaderStyleModel.GetCompositeInfo(i, -1, -1, null);
               styleInfoDirect.Renderer = styleInfoComposition.Renderer;
               sheetView.ColumnHeaderStyleModel.SetDirectInfo(i, -1, styleInfoDirect);
            }
            sheetView.ColumnHeader.Rows[i].Height = sheetView.Rows[i].Height;
         }

         if (FrozenPanes != null)
         {
            sheetView.suspendChartLayout = true;
         }
         try
         {
            sheetView.Rows.Remove(0, frozenRows);
         }
         finally
         {
            sheetView.suspendChartLayout = false;
         }
      }

      if (convertColumns)
      {
         // Header
         sheetView.SetClipSpecialCore(0, 0, Math.Max(0, Math.Min(lastNonEmptyRow + 1, sheetView.RowCount) - frozenRows), frozenColumns, cellRangeExcel
            , ClipboardPasteOptions.All, true, false, true, false);
      }


      if (convertRows)
      {
         // Header
         sheetView.SetClipSpecialCore(0, 0, frozenRows, Math.Max(0, sheetView.ColumnCount - frozenColumns), cellInfoRange, ClipboardPasteOptions.All
            , false, true, false, true);

         // After pasting, every pasted column-header cell is given the header's composite renderer
         // again, because the paste would otherwise leave the cell renderer in place.
         StyleInfo styleInfoComposition = sheetView.ColumnHeaderStyleModel.GetCompositeInfo(-1, 0, -1, null);

         if (cellInfoRange != null)
         {
            for (int i = 0; i < cellInfoRange.RowCount; i++)
            {
               for (int j = 0; j < cellInfoRange.ColumnCount; j++)
               {
                  sheetView.ColumnHeader.Cells[i, j].Renderer = styleInfoComposition.Renderer;
               }
            }
         }
      }

      //Reconstructing PS Shapes back to SheetView
      if (pSshapeList != null)
      {
         if (pSshapeList.Count > 0)
         {
            foreach (PSShape pSshape in pSshapeList)
            {
               // Re-adds each shape, renaming it if needed. A shape that ended outside the
               // viewport is hidden without raising events.
               bool rtn = AddShapeUniquely(sheetView, pSshape);
               if (pSshape != null && rtn)
               {
                  if (pSshape.Visible && !sheetView.DrawingContainer.IsShapeWithinViewport(pSshape))
                  {
                     pSshape.SetVisibleSilently(false);
                  }
               }
            }
            pSshapeList.Clear();
         }
      }

      if (isShapeFound)
        this.ShapesBySheet.Remove(sheetView);

      // Selections are copied out before clearing, because the selection model is rebuilt with
      // shifted positions. A row of -1 marks a column selection and a column of -1 marks a row
      // selection. Either kind is kept only if it starts beyond the frozen part, and one with both
      // at -1 is kept unchanged. For example, with 2 frozen rows and 1 frozen column, a cell range
      // at (5, 3) moves to (3, 2), while one starting at row 1 is dropped.
      CellRange[] selections = new CellRange[sheetView.SelectionModel.Count];
      for (int i = 0; i < sheetView.SelectionModel.Count; i++)
        selections[i] = sheetView.SelectionModel[i];
      sheetView.SelectionModel.ClearSelection();
      sheetView.ActiveColumnIndex -= frozenColumns;
      sheetView.ActiveRowIndex -= frozenRows;
      for (int i = 0; i < selections.Length; i++)
      {
         CellRange cr = selections[i];
         if (cr.Row == -1 && cr.Column == -1)
            sheetView.SelectionModel.AddSelection(cr.Row, cr.Column, cr.RowCount, cr.ColumnCount);
         else if (cr.Row == -1)
         {
            if (cr.Column >= frozenColumns)
               sheetView.SelectionModel.AddSelection(cr.Row, cr.Column - frozenColumns, cr.RowCount, cr.ColumnCount);
         }
         else if (cr.Column == -1)
         {
            if (cr.Row >= frozenRows)
               sheetView.SelectionModel.AddSelection(cr.Row - frozenRows, cr.Column, cr.RowCount, cr.ColumnCount);
         }
         else
         {
            if (cr.Row >= frozenRows && cr.Column >= frozenColumns)
               sheetView.SelectionModel.AddSelection(cr.Row - frozenRows, cr.Column - frozenColumns, cr.RowCount, cr.ColumnCount);
         }
      }

      sheetView.deserializing = true;

      return true;
   }

   /// <summary>
   /// Subtracts the heights of the first rowCount rows and the widths of the first columnCount
   /// columns from the rectangle's position. Size is unchanged, so this must run before those rows
   /// and columns are removed.
   /// </summary>
   private Rectangle ToCorrectRect(SheetView s, Rectangle r, int rowCount, int columnCount)
   {
      if (s == null)
         return r;

      if (rowCount == 0 && columnCount == 0)
         return r;

      Rectangle rc = r;
      for (int i = 0; i < rowCount; i++)
         rc.Y -= s.GetRowHeight(i);
      for (int i = 0; i < columnCount; i++)
         rc.X -= s.GetColumnWidth(i);
      return rc;
   }

   /// <summary>
   /// Adds the shape under its own name when that name is free. Otherwise it tries the name
   /// followed by 1, 2 and so on up to 255 and uses the first free one. If every suffix is taken,
   /// the last name tried is used anyway, and an exception from AddShape is swallowed and reported
   /// as false.
   /// </summary>
   internal static bool AddShapeUniquely(SheetView sheetView, PSShape shape)
   {
      if (shape == null)
         return false;

      PSShape pSshape = sheetView.GetShape(shape.Name);
      if (pSshape == null)
      {
         sheetView.AddShape(shape);
         return true;
      }

      string text = null;

      for (int i = 1; i <= 255; i++)
      {
         text = shape.Name + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
         pSshape = sheetView.GetShape(text);
         if (pSshape == null)
            break;
      }

      if (!string.IsNullOrEmpty(text))
      {
         shape.Name = text;
         try
         {
            sheetView.AddShape(shape);
            return true;
         }
         catch
         {
         }
      }

      return false;

   }

   /// <summary>
   /// Removes rows and columns past the last one still needed, with protection lifted for the
   /// duration. The last needed row is the largest of the recorded maximum row plus 1, the row
   /// count holding notes, and the last row of the non-empty area plus 1. For example, a recorded
   /// row of 4, no notes and a non-empty area ending at row 7 keep 8 rows.
   /// </summary>
   internal void TrimSheetToData(SheetView sheetView, int sheetIndex)
   {
      bool flag = sheetView.Protect;
      sheetView.Protect = false;

      int lastAreaRow = -1;
      int lastAreaColumn = -1;
      // An empty area leaves both values at -1, which adds nothing to the maxima below.
      GrapeCity.Spreadsheet.Reference activeArea = sheetView.Worksheet.GetNonEmptyArea();
      if (!activeArea.IsEmpty())
      {
         lastAreaRow = activeArea.Row2;
         lastAreaColumn = activeArea.Column2;
      }

      int num = this.MaxRowsBySheet[sheetIndex];
      int num2 = this.MaxColumnsBySheet[sheetIndex];
      ISheetSpanModel spanModel = sheetView.SpanModel;
      if (num2 == -1 && num2 == -1 && !spanModel.IsEmpty())
      {
         // Spans can reach past the recorded extents, so each span's last row and column can raise
         // them.
         IEnumerator enumerator = spanModel.GetEnumerator(-1, -1, -1, -1);
         while (enumerator.MoveNext())
         {
            CellRange span = enumerator.Current as CellRange;
            if (num < span.Row2)
            {
               num = span.Row2;
            }
            if (num2 < span.Column2)
            {
               num2 = span.Column2;
            }
         }
      }

      int r = Math.Max(num + 1, Math.Max(sheetView.GetNonEmptyNotesRowCount(), lastAreaRow + 1));
      if (sheetView.RowCount != r)
          sheetView.Worksheet.RemoveRows(r, sheetView.RowCount - r, false);

       // Clamps the active cell after trimming so it does not point past the last row. Columns are
       // clamped the same way below.
       if (sheetView.ActiveRowIndex >= sheetView.RowCount)
          sheetView.ActiveRowIndex = sheetView.RowCount - 1;

      int c = Math.Max(num2 + 1, Math.Max(sheetView.GetNonEmptyNotesColumnCount(), lastAreaColumn + 1));
      if (sheetView.ColumnCount != c)
          sheetView.Worksheet.RemoveColumns(c, sheetView.ColumnCount - c, false);

       if (sheetView.ActiveColumnIndex >= sheetView.ColumnCount)
          sheetView.ActiveColumnIndex = sheetView.ColumnCount - 1;

      sheetView.Protect = flag;
   }

   /// <summary>
   /// The four lists give each range's first and last rows and columns at matching indexes. Returns
   /// true without doing anything when the style model does not support conditional formats.
   /// Returns false for an unknown operator code, a non-default data model or a parse failure,
   /// which stops all ranges that follow. Otherwise it sets a conditional format for every column,
   /// row or cell the ranges cover.
   /// </summary>
   internal bool ApplyConditionalFormats(SheetView sheetView, ArrayList firstRows, ArrayList lastRows, ArrayList firstColumns, ArrayList lastColumns, byte operatorCode, StyleInfo style, bool applyFont, FontStyle fontStyle, int fontSize, string formula1, string formula2, bool hasColumnHeaderRows, bool hasRowHeaderColumns)
   {
      ST.ISheetStyleModel sheetStyleModel = sheetView.Models.Style;
      if (!(sheetStyleModel is FarPoint.Win.Spread.IConditionalFormatSupport))
         return true;

      FarPoint.Win.Spread.NamedStyle namedStyle = null;
      FarPoint.Win.Spread.IConditionalFormatSupport conditionalFormatSupport = (FarPoint.Win.Spread.IConditionalFormatSupport)sheetView.StyleModel; 
      int count = firstRows.Count;

      FarPoint.Win.Spread.ComparisonOperator comparisonOperator = FarPoint.Win.Spread.ComparisonOperator.IsTrue;

      // Codes 0 to 7 map to the comparison operators in order from LessThan to NotBetween, and 255
      // means a formula that must be true. Any other code returns false.
      switch (operatorCode)
      {
         case 0:
            comparisonOperator = ComparisonOperator.LessThan;
            break;
         case 1:
            comparisonOperator = ComparisonOperator.LessThanOrEqualTo;
            break;
         case 2:
            comparisonOperator = ComparisonOperator.EqualTo;
            break;
         case 3:
            comparisonOperator = ComparisonOperator.NotEqualTo;
            break;
         case 4:
            comparisonOperator = ComparisonOperator.GreaterThanOrEqualTo;
            break;
         case 5:
            comparisonOperator = ComparisonOperator.GreaterThan;
            break;
         case 6:
            comparisonOperator = ComparisonOperator.Between;
            break;
         case 7:
            comparisonOperator = ComparisonOperator.NotBetween;
            break;
         case 255:
            comparisonOperator = ComparisonOperator.IsTrue;
            break;
         default:
            return false;
      }

      FarPoint.CalcEngine.Expression expressionObj = null;
      FarPoint.CalcEngine.Expression expressionObj2 = null;
      DefaultSheetDataModel dataModel = sheetView.DataModel as DefaultSheetDataModel;
      if (dataModel == null)
         return false;
      F.Win.Spread.Model.Parser parser = new F.Win.Spread.Model.Parser();
      ArrayList arrayList = new ArrayList();
      RalraNo fP = sheetView.RalraNo;

      if (fP != null)
      {
         foreach (SheetView sheet in fP.Sheets)
            arrayList.Add(sheet.Models.Data);
      }
      else
         arrayList.Add(dataModel);


      for (int i = 0; i < count; i++)
      {
         try
         {
            // formula1 is parsed relative to the range's first cell and formula2 relative to its
            // last cell.
            expressionObj = parser.Parse(formula1, (int)firstRows[i], (int)firstColumns[i], false
               , dataModel.GetCustomFunctions(), dataModel.GetCustomNames(), arrayList, ((ITableModelSupport)dataModel).GetAllTableData());
            expressionObj2 = parser.Parse(formula2, (int)lastRows[i], (int)lastColumns[i], false
               , dataModel.GetCustomFunctions(), dataModel.GetCustomNames(), arrayList, ((ITableModelSupport)dataModel).GetAllTableData());
         }
         catch (ParseException)
         {
            return false;
         }
         // A lone formula is narrowed further: ISBLANK(...) becomes IsEmpty, and an equality whose
         // first operand is a boolean literal becomes IsTrue or IsFalse depending on that literal.
         if (expressionObj2 == null && expressionObj != null)
         {
            var func = expressionObj as F.CalcEngine.FunctionExpression;
            if (func != null && func.FunctionName == "ISBLANK")
               comparisonOperator = ComparisonOperator.IsEmpty;
            else
            {
               var bin = expressionObj as BinaryOperatorExpression;
               if (bin != null
                  && bin.Operator == BinaryOperatorInfo.EqualOperator
                  && bin.Arg1 is BooleanExpression)
               {
                  comparisonOperator = ((BooleanExpression)bin.Arg1).BooleanValue ==
                     true ? ComparisonOperator.IsTrue : ComparisonOperator.IsFalse;
               }
            }
         }

         // Grows the sheet, with deserializing off, so the range fits before formats are set on
         // it.
         if ((int)lastRows[i] >= sheetView.RowCount)
         {
            sheetView.deserializing = false;
            sheetView.RowCount = (int)lastRows[i] + 1;
            sheetView.deserializing = true;
         }
         if ((int)lastColumns[i] >= sheetView.ColumnCount)
         {
            sheetView.deserializing = false;
            sheetView.ColumnCount = (int)lastColumns[i] + 1;
            sheetView.deserializing = true;
         }

         // Header counts are used only when the matching flag is set, so a range may start either
         // at 0 or just after the header.
         int headerRows = hasColumnHeaderRows ? sheetView.ColumnHeader.RowCount : 0, headerColumns = hasRowHeaderColumns ? sheetView.RowHeader.ColumnCount : 0;

         if ((int)firstRows[i] == 0 || (int)firstRows[i] == headerRows)
         {
            // A range reaching the last xlsx row is set per column, at row -1, instead of once per
            // cell.
            if ((int)lastRows[i] == 1048575) //column ConditionFormatting
            {
               for (int j = (int)firstColumns[i]; j <= (int)lastColumns[i]; j++)
               {
                  // Each target gets its own named style. With applyFont, the font keeps the
                  // target's family and character set, takes fontSize unless that is -1, and takes
                  // fontStyle as given.
                  namedStyle = new FarPoint.Win.Spread.NamedStyle(string.Empty, string.Empty, style);
                  if (applyFont)
                  {
                     FarPoint.Win.Spread.StyleInfo styleInfo = sheetStyleModel.GetCompositeInfo(-1, j, -1, null);
                     System.Drawing.Font font = styleInfo.Font;
                     if (font != null)
                     {
                        float sizeInPoints = font.SizeInPoints;
                        if (fontSize != -1)
                        {
                           sizeInPoints = fontSize;
                        }
                        namedStyle.Font = new Font(font.FontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture.LCID), sizeInPoints, fontStyle, GraphicsUnit.Point, styleInfo.Font.GdiCharSet);
                     }
                     if (style.ForeColor != Color.Empty)
                     {
                        namedStyle.ForeColor = style.ForeColor;
                     }
                  }

                  conditionalFormatSupport.SetConditionalFormat(-1, j, namedStyle, comparisonOperator, expressionObj, expressionObj2);
               }
               continue;
            }
         }
         if ((int)firstColumns[i] == 0 || (int)firstColumns[i] == headerColumns)
         {
            // A range reaching the last xlsx column is set per row, at column -1.
            if ((int)lastColumns[i] == 16383)  //row ConditionFormatting
            {
               for (int l = (int)firstRows[i]; l <= (int)lastRows[i]; l++)
               {
                  namedStyle = new FarPoint.Win.Spread.NamedStyle(string.Empty, string.Empty, style);
                  if (applyFont)
                  {
                     FarPoint.Win.Spread.StyleInfo styleInfo = sheetStyleModel.GetCompositeInfo(l, -1, -1, null);
                     System.Drawing.Font font = styleInfo.Font;
                     if (font != null)
                     {
                        float sizeInPoints = font.SizeInPoints;
                        if (fontSize != -1)
                        {
                           sizeInPoints = fontSize;
                        }
                        namedStyle.Font = new Font(font.FontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture.LCID), sizeInPoints, fontStyle, GraphicsUnit.Point, styleInfo.Font.GdiCharSet);
                     }
                     if (style.ForeColor != Color.Empty)
                     {
                        namedStyle.ForeColor = style.ForeColor;
                     }
                  }

                  conditionalFormatSupport.SetConditionalFormat(l, -1, namedStyle, comparisonOperator, expressionObj, expressionObj2);
               }
               continue;
            }
         }
         // Any other range gets one conditional format per cell.
         for (int k = (int)firstRows[i]; k <= (int)lastRows[i]; k++)
         {
            for (int l = (int)firstColumns[i]; l <= (int)lastColumns[i]; l++)
            {
               namedStyle = new FarPoint.Win.Spread.NamedStyle(string.Empty, string.Empty, style);
               if (applyFont)
               {
                  FarPoint.Win.Spread.StyleInfo styleInfo = sheetStyleModel.GetCompositeInfo(k, l, -1, null);
                  System.Drawing.Font font = styleInfo.Font;
                  if (font != null)
                  {
                     float sizeInPoints = font.SizeInPoints;
                     if (fontSize != -1)
                     {
                        sizeInPoints = fontSize;
                     }
                     namedStyle.Font = new Font(font.FontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture.LCID), sizeInPoints, fontStyle, GraphicsUnit.Point, styleInfo.Font.GdiCharSet);
                  }
                  if (style.ForeColor != Color.Empty)
                  {
                     namedStyle.ForeColor = style.ForeColor;
                  }
               }

               conditionalFormatSupport.SetConditionalFormat(k, l, namedStyle, comparisonOperator, expressionObj, expressionObj2);
            }
         }
      }

      return true;
   }

   /// <summary>
   /// Header counts are added only when asked. For example, 2 frozen rows plus a 1-row column
   /// header give frozenRows 3 when includeColumnHeader is true. Trailing counts never include
   /// headers. Always returns true.
   /// </summary>
   internal static bool GetFrozenCounts(SheetView sheetView, ref int frozenRows, ref int frozenColumns, ref int frozenTrailingRows, ref int frozenTrailingColumns, bool includeColumnHeader = false, bool includeRowHeader = false)
   {
      frozenRows = sheetView.FrozenRowCount + (includeColumnHeader ? sheetView.ColumnHeader.RowCount : 0); 
      frozenColumns = sheetView.FrozenColumnCount + (includeRowHeader ? sheetView.RowHeader.ColumnCount : 0);
      frozenTrailingRows = sheetView.FrozenTrailingRowCount; 
      frozenTrailingColumns = sheetView.FrozenTrailingColumnCount;

      return true;
   }

   /// <summary>
   /// Nulls both pending queues, so any later call that queues work will throw. It also clears the
   /// default sheet's ExcelData and turns its deserializing off.
   /// </summary>
   internal void Reset(RalraNo spread)
   {
      this.PendingOperations = null;
      this.PendingRanges = null;
      if (this.DefaultSheet != null)
      {
         this.DefaultSheet.deserializing = false;
         this.DefaultSheet.ExcelData = null;
      }
   }

   /// <summary>
   /// Returns Color.Empty when the horizontal grid line uses the default skin color. A line named
   /// Transparent reports the active skin's back color, or the default style's back color when
   /// there is no skin. Any other color is returned as it is.
   /// </summary>
   internal static Color GetGridLineColor(SheetView sheetView)
   {
      Color gridLineColor = sheetView.HorizontalGridLine.Color;
      if (gridLineColor.Equals(DefaultSkins.Default.GridLineColor))
      {
         return Color.Empty;
      }
      else if (gridLineColor.Name.Equals("Transparent"))
      {
         if (sheetView.ActiveSkin != null)
         {
            return sheetView.ActiveSkin.BackColor;
         }
         else
         {
            return sheetView.DefaultStyle.BackColor;
         }
      }
      else return gridLineColor;
   }

   /// <summary>
   /// Returns true and sets wrappedValue to the original and the converted value only when
   /// conversion produced a different, non-null object. Since both are typed object, == here
   /// compares references, so handing back the same instance counts as no change. For example, a
   /// CheckBoxCellType cell holding "1" converts to true and returns true. A bool already stored
   /// returns false.
   /// </summary>
   internal static bool GetExportValue(int row, int column, ICellType cellType, bool exportFormatted, object value, out WrappedValue wrappedValue)
   {
      wrappedValue = null;

      object exportValue = value;

      bool isNumericType = false;
      // Cell types that ask for formatted export, and password text cells, export their formatted
      // text instead of the raw value.
      if (cellType is IFormatter2 && ((IFormatter2)cellType).ShouldExportFormattedValue || cellType is TextCellType && ((TextCellType)cellType).PasswordChar != '\0')
      {
         exportValue = cellType.Format(value);
      }
      else if (cellType != null)
      {
         if (cellType is CurrencyCellType || cellType is NumberCellType || cellType is PercentCellType || cellType is IDateTimeCellType)
         {
            isNumericType = true;
         }
         if (cellType is HyperLinkCellType)
         {
            exportValue = ((HyperLinkCellType)cellType).Link;
         }
         else if (cellType is CheckBoxCellType)
         {
            // Non-bool check box values are converted: null becomes false, and a value converting
            // to 0 or 1 becomes false or true. The conversion tries Int16 and then Double. Any
            // other number, or text that cannot convert, is left as it is.
            if (!(value is bool))
            {
               if (value == null)
                  exportValue = false;
               else
               {
                  try
                  {
                     short num = Convert.ToInt16(value);
                     if (num == 0)
                     {
                        exportValue = false;
                     }
                     else if (num == 1)
                     {
                        exportValue = true;
                     }
                  }
                  catch
                  {
                     try
                     {
                        double num = Convert.ToDouble(value);
                        if (num == 0)
                        {
                           exportValue = false;
                        }
                        else if (num == 1)
                        {
                           exportValue = true;
                        }
                     }
                     catch
                     {
                     }
                  }
               }
            }
         }
         else if (cellType is ComboBoxCellType)
         {
            if (value != null)
            {
               ComboBoxCellType combobox = (ComboBoxCellType)cellType;
               // In index mode a string that parses as an integer is exported as that number, so
               // "3" becomes 3. Otherwise the string's position among the items is used, and a
               // string that is not an item exports as null.
               if (combobox.EditorValue == EditorValue.Index)
               {
                  if (value is string)
                  {
                     try
                     {
                        exportValue = Convert.ToInt32((string)value, 10);
                     }
                     catch
                     {
                        bool found = false;
                        for (int i = 0; i < combobox.Items.Length; i++)
                        {
                           if (((string)value).Equals(combobox.Items[i]))
                           {
                              exportValue = i;
                              found = true;
                              break;
                           }
                        }
                        if (!found)
                        {
                           exportValue = null;
                        }
                     }
                  }
               }
               else if (combobox.EditorValue == EditorValue.String)
               {
                  if (value is string)
                  {
                     bool found = false;
                     int i;
                     for (i = 0; i < combobox.Items.Length; i++)
                     {
                        if (((string)value).Equals(combobox.Items[i]))
                        {
                           found = true;
                           break;
                        }
                     }
                     int index;
                     // In string mode an item stays as it is. A numeric string that is not an item
                     // is treated as an index, so "2" exports Items[2] when there are more than
                     // two items. Non-strings are matched against ItemData and exported as the
                     // item at the same position.
                     if (!found && int.TryParse((string)value, out index))
                     {
                        if (combobox.Items != null && combobox.Items.Length > index)
                           exportValue = combobox.Items[index];
                     }
                  }
                  else
                  {
                     string strEval = value.ToString();
                     for (int i = 0; i < combobox.ItemData.Length; i++)
                     {
                        if (strEval != null && strEval.Equals(combobox.ItemData[i]))
                        {
                           exportValue = combobox.Items[i];
                           break;
                        }
                     }
                  }
               }
            }
         }
         else if (cellType is ListBoxCellType)
         {
            if (value != null)
            {
               ListBoxCellType lc = (ListBoxCellType)cellType;
               // List boxes follow the combo box rules. A failed index conversion in string mode,
               // or an index out of range, is swallowed and leaves the value unchanged.
               if (lc.EditorValue == EditorValue.Index)
               {
                  if (value is string)
                  {
                     int i;
                     if (int.TryParse((string)value, out i))
                     {
                        exportValue = i;
                     }
                     else
                     {
                        bool found = false;
                        for (i = 0; i < lc.Items.Length; i++)
                        {
                           if (lc.Items[i].Equals((string)value))
                           {
                              exportValue = i;
                              found = true;
                              break;
                           }
                        }
                        if (!found)
                        {
                           exportValue = null;
                        }
                     }
                  }
               }
               else if (lc.EditorValue == EditorValue.String)
               {
                  if (value is string)
                  {
                     bool found = false;
                     for (int i = 0; i < lc.Items.Length; i++)
                     {
                        if (lc.Items[i].Equals((string)value))
                        {
                           found = true;
                           break;
                        }
                     }
                     if (!found)
                     {
                        int how = -1;
                        try
                        {
                           how = Convert.ToInt32((string)value, 10);
                           exportValue = lc.Items[how];
                        }
                        catch
                        {
                        }
                     }
                  }
                  else
                  {
                     try
                     {
                        exportValue = lc.Items[(int)value];
                     }
                     catch
                     {

                     }
                  }
               }
            }
         }
         else if (cellType is RichTextCellType)
         {
            if (value != null)
            {
               try
               {
                  // Loads the RTF into a temporary RichTextBox to extract plain text. The wrapped
                  // value carries that text, or null when the text is empty, and true is returned
                  // in both cases. Unreadable RTF is swallowed and the value falls through
                  // unchanged.
                  RichTextBox rtb = new RichTextBox();
                  rtb.Rtf = (string)value;
                  rtb.Multiline = ((RichTextCellType)cellType).Multiline;
                  if (rtb.Text != null && rtb.Text.Length > 0)
                  {
                     wrappedValue = new WrappedValue(row, column, value, rtb.Text);
                  }
                  else
                  {
                     wrappedValue = new WrappedValue(row, column, value, null);
                  }
                  rtb.Dispose();
                  return true;
               }
               catch
               {
               }
            }
         }
         else if (cellType is ImageCellType)
         {
            // An image value that GetImage hands back as the same object returns false with no
            // wrapper. A null image returns false but still sets a wrapper holding the null.
            exportValue = ImageCellType.GetImage(value);
            if (exportValue == value)
            {
               return false;
            }

            wrappedValue = new WrappedValue(row, column, value, exportValue);
            if (exportValue == null)
            {
               return false;
            }
            return true;
         }
         else if (cellType is BarCodeCellType)
         {
            // Bar code text that parses as a number is exported as a double, so "12345" becomes
            // 12345.0.
            if (value != null && value is string)
            {
               try
               {
                  double val = 0;
                  bool isNumeric = double.TryParse((string)value, out val);
                  if (isNumeric)
                  {
                     exportValue = val;
                  }
               }
               catch
               {
               }
            }
         }
         else if (cellType is IOOXmlSupport OOXmlCellValue)
         {
            if (OOXmlCellValue != null && OOXmlCellValue.ExcelGetValue != null)
            {
               exportValue = OOXmlCellValue.ExcelGetValue;
            }
         }
      }

      // Number, currency, percent and date cell types parse string values with the current culture
      // and NumberStyles.Any, so "1,234.5" becomes 1234.5 where the comma is the group separator.
      // Text that does not parse stays a string.
      if (isNumericType && exportValue is string)
      {
         double val = 0;
         bool isNumeric = double.TryParse((string)exportValue,
            System.Globalization.NumberStyles.Any,
            System.Globalization.CultureInfo.CurrentCulture
            .NumberFormat,
            out val);
         if (isNumeric)
         {
            exportValue = val;
         }
      }
      else
      {
         // Numbers, dates, time spans, booleans and calc errors are exported as they are. Any
         // other value is turned into text: formatted by the cell type when exportFormatted is set
         // and the type is not IPreventExportCustomizable, and by ToString otherwise.
         if 
         (
            !(exportValue is float)
            && !(exportValue is double)
            && !(exportValue is decimal)

            && !(exportValue is sbyte)

            && !(exportValue is Int16)
            && !(exportValue is Int32)
            && !(exportValue is Int64)

            && !(exportValue is byte)

            && !(exportValue is UInt16)
            && !(exportValue is UInt32)
            && !(exportValue is UInt64)

            && !(exportValue is DateTime)
            && !(exportValue is TimeSpan)
            && !(exportValue is CalcError)
            && !(exportValue is Boolean)
            && !(exportValue is GrapeCity.CalcEngine.CalcError)
         )
         {
            if (exportFormatted)
            {
               if (cellType is IPreventExportCustomizable)
               {
                  if (exportValue != null)
                  {
                     exportValue = exportValue.ToString();
                  }
               }
               else 
               {
                  if (exportValue != null)
                  {
                     exportValue = cellType.Format(value);
                  }
               }
            }
            else
            {
               if (exportValue != null)
               {
                  exportValue = exportValue.ToString();
               }
            }
         }
      }

      // A string whose ToString returns the same instance, or any value left as it was, ends here
      // as unchanged.
      if (exportValue == value)
      {
         exportValue = null;
         return false;
      }

      if (exportValue != null)
      {
         wrappedValue = new WrappedValue(row, column, value, exportValue);
         return true;
      }

      return false;
   }
}
