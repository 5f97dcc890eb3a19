/*
 * Gathers a sheet's conditional formatting into parallel lists for Excel export. It also answers
 * per-sheet export queries: calculation iterations, default sizes, dimensions, display options,
 * frozen panes and custom functions. CollectConditionalFormats first converts the rule-based
 * ConditionalFormatting collection, which it does only for the non-xlsx path. It then converts the
 * ConditionalFormat arrays attached to rows, columns, single cells and the whole sheet. Each
 * exported block adds one (first, last) pair to the row bounds and one to the column bounds, and
 * these pairs stay in step with the style, formula and operator lists. When
 * IsSaveCompatibilityFlagSet or IsSaveStylesFlagSet return true, header row or column counts shift
 * every exported coordinate. GetRowFormatInfo merges direct, alternating and composite row styles
 * and registers the result through AddStyle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
  {
      /// <summary>
      /// Builds fresh output arrays, so any previous contents of the ref parameters are replaced
      /// rather than appended to. rowBounds and columnBounds hold two entries per exported block,
      /// first then last, where -1 as the last value means the block runs to the end of the sheet.
      /// Entry k of each formula, operator and style list belongs to the k-th pair of bounds. The
      /// method always returns true.
      /// </summary>
      private bool CollectConditionalFormats(short sheetIndex, ref int[ ]rowBounds, ref int[ ]columnBounds, ref ArrayList[ ]styleLists, ref ArrayList[ ]firstFormulaLists, ref ArrayList[ ]secondFormulaLists, ref ArrayList[ ]operatorLists, bool isXlsx)
      {
          SheetView sheet = this.spreadControl.Sheets[(int)sheetIndex];
          ISheetStyleModel styleModel = sheet.Models.Style;
          ISheetDataModel dataModel = sheet.Models.Data;

          int sheetCount = this.spreadControl.SheetCount;

          // This is null when the sheet uses any other data model type, and it is passed on as is
          // to ConvertRuleToExpressions and the build helpers.
          DefaultSheetDataModel defaultDataModel = dataModel as DefaultSheetDataModel;

          List<int> rowList = new List<int>();
          List<int> columnList = new List<int>();

          ArrayList styles = new ArrayList();
          ArrayList firstFormulas = new ArrayList();
          ArrayList secondFormulas = new ArrayList();
          ArrayList operators = new ArrayList();

          // These lists get one entry per sheet, in sheet order, so a sheet index can be used to
          // look up its header offsets and data model. The FormulaParser and the build helpers use
          // them when they resolve references.
          ArrayList headerRowCounts = new ArrayList();
          ArrayList headerColumnCounts = new ArrayList();
          ArrayList sheetDataModels = new ArrayList();

          if (!isXlsx)
              {
              IConditionalFormattingModel formattingModel = sheet.Models.ConditionalFormatting;
              // A data model that implements IGroupSupport forces the count to zero, so grouped
              // sheets export no rule-based formats.
              int formattingCount = ((sheet.Models.Data is IGroupSupport) ? 0 : ((ICollection<ConditionalFormatting>)formattingModel).Count);
              if (formattingCount > 0)
                  {
                  for (short otherIndex = 0 ; otherIndex < sheetCount ; otherIndex++)
                      {
                      SheetView otherSheet = this.spreadControl.Sheets[(int)otherIndex];

                      if (this.IsSaveCompatibilityFlagSet())
                          {
                          headerRowCounts.Add(otherSheet.ColumnHeader.RowCount);
                          }
                      else
                          {
                          headerRowCounts.Add(0);
                          }

                      if (this.IsSaveStylesFlagSet())
                          {
                          headerColumnCounts.Add(otherSheet.RowHeader.ColumnCount);
                          }
                      else
                          {
                          headerColumnCounts.Add(0);
                          }

                      sheetDataModels.Add(otherSheet.DataModel);
                      }

                  // The sorted order decides which formattings are converted first, and so the
                  // order of their blocks in the output lists.
                  List<ConditionalFormatting> formattings = GetSortedFormattings(formattingModel);

                  for (int formattingIndex = 0 ; formattingIndex < formattingCount ; formattingIndex++)
                      {
                      ConditionalFormatting formatting = formattings[formattingIndex];
                      List<IConditionalFormattingRule> rules = formatting.RulesInternal;
                      int ruleCount = rules.Count;
                      List<CellRange> ranges = formatting.RangesInternal;
                      int rangeCount = ranges.Count;

                      // The corner found here belongs to the whole formatting, while every range
                      // inside it still becomes its own block with the same set of rules.
                      if (ruleCount > 0 && ranges.Count > 0)
                          {
                          int topRow;
                          int leftColumn;
                          // The top-left cell of the whole formatting is passed to
                          // ConvertRuleToExpressions. The parser origin below uses each range's own corner
                          // instead.
                          SCConditionFormattingExtensions.FindTopLeft(formatting, out topRow, out leftColumn);

                          for (int rangeIndex = 0 ; rangeIndex < rangeCount ; rangeIndex++)
                              {
                              CellRange range = ranges[rangeIndex];
                              int row = range.Row;
                              int column = range.Column;

                              // round to 3 rules because Excel does not support more than 3 rules
                              int exportedRuleCount = 0;

                              ArrayList rangeStyles = new ArrayList();
                              ArrayList rangeFirstFormulas = new ArrayList();
                              ArrayList rangeSecondFormulas = new ArrayList();
                              ArrayList rangeOperators = new ArrayList();

                              // Only HighlightConditionalFormattingRule rules are converted. Rules
                              // of other types, and rules whose operator comes back negative, are
                              // skipped without counting toward the limit of three.
                              for (int ruleIndex = 0 ; ruleIndex < ruleCount ; ruleIndex++)
                                  {
                                  if (exportedRuleCount >= 3)
                                      {
                                      break;
                                      }

                                  HighlightConditionalFormattingRule rule = rules[ruleIndex] as HighlightConditionalFormattingRule;
                                  if (rule != null)
                                      {
                                      Expression firstExpression = null;
                                      Expression secondExpression = null;
                                      // The return value is the operator code for the rule. A
                                      // negative value means the rule cannot be expressed, and the
                                      // check below then drops it.
                                      int ruleOperator = this.ConvertRuleToExpressions(rule, ref firstExpression, ref secondExpression, defaultDataModel, topRow, leftColumn);
                                      // Both expressions must prepare successfully, or the rule is
                                      // dropped. The second expression is often null, so
                                      // TryConvertExternalReferences is expected to accept null.
                                      if (this.TryConvertExternalReferences(sheet, ref firstExpression) && this.TryConvertExternalReferences(sheet, ref secondExpression))
                                          {
                                          if (rule is FormulaConditionalFormattingRule)
                                              {
                                              // Formula rules get one more pass on the first
                                              // expression only, because that expression holds the
                                              // whole formula.
                                              firstExpression = ResolveExternalReferences(sheet, firstExpression, true);
                                              }

                                          if (ruleOperator >= 0)
                                              {
                                              rangeOperators.Add(ruleOperator);
                                              rangeStyles.Add(ToExcelFormatCore(rule.Style.ToStyleInfo(), sheet.DefaultStyle, false, true, true, true));
                                              // For whole-row or whole-column ranges, the -1
                                              // coordinate is clamped to 0 for the parser origin.
                                              // For example, a range with Row -1 and Column 2
                                              // parses relative to (0, 2).
                                              FormulaParser parser = new FormulaParser((int)sheetIndex, (row < 0) ? 0 : row, (column < 0) ? 0 : column, headerRowCounts, headerColumnCounts, sheetDataModels);
                                              parser.ParsedTokens = this.SharedFormulaIndexes;
                                              // GetNamesWithoutOutput runs only while
                                              // SharedFormulaIndexes is still empty, before either
                                              // expression is converted.
                                              if (this.SharedFormulaIndexes.Count == 0)
                                                  {
                                                  this.GetNamesWithoutOutput();
                                                  }
                                              parser.SheetIndexes = this.columnIndexes;
                                              parser.IsArrayContext = this.compatibilityMode;

                                              // A null entry is added when an expression is
                                              // missing, so the first and second formula lists
                                              // keep the same positions as the operator and style
                                              // lists.
                                              if (firstExpression != null)
                                                  {
                                                  rangeFirstFormulas.Add(parser.ConvertExpression(sheetIndex, firstExpression, this.SharedFormulaRecords, this.dataModels, FormulaParser.ArgumentKind.Reference, FormulaParser.AddressMode.Default));
                                                  }
                                              else
                                                  {
                                                  rangeFirstFormulas.Add(null);
                                                  }

                                              if (secondExpression != null)
                                                  {
                                                  rangeSecondFormulas.Add(parser.ConvertExpression(sheetIndex, secondExpression, this.SharedFormulaRecords, this.dataModels, FormulaParser.ArgumentKind.Reference, FormulaParser.AddressMode.Default));
                                                  }
                                              else
                                                  {
                                                  rangeSecondFormulas.Add(null);
                                                  }

                                              exportedRuleCount++;
                                              }
                                          }
                                      }
                                  }

                              // A range that exported no rule adds neither lists nor bounds, which
                              // keeps the bound pairs aligned with the list entries.
                              if (exportedRuleCount > 0)
                                  {
                                  firstFormulas.Add(rangeFirstFormulas);
                                  secondFormulas.Add(rangeSecondFormulas);
                                  operators.Add(rangeOperators);
                                  styles.Add(rangeStyles);

                                  // Worked example with the compatibility flag set and 2 column
                                  // header rows: a whole-column range gives the pair (2, -1). A
                                  // range with Row 5 and RowCount 3 gives the pair (7, 9).
                                  if (row == -1)
                                      {
                                      // for entire column
                                      rowList.Add(this.IsSaveCompatibilityFlagSet() ? (int)headerRowCounts[(int)sheetIndex] : 0);
                                      rowList.Add(-1);
                                      }
                                  else
                                      {
                                      if (this.IsSaveCompatibilityFlagSet())
                                          {
                                          row += (int)headerRowCounts[(int)sheetIndex];
                                          }
                                      rowList.Add(row);
                                      rowList.Add(row + range.RowCount - 1);
                                      }

                                  // Columns follow the same pattern using the row header column
                                  // count. For example, with 1 header column, a range with Column
                                  // 0 and ColumnCount 4 gives the pair (1, 4).
                                  if (column == -1)
                                      {
                                      // for entire row
                                      columnList.Add(this.IsSaveStylesFlagSet() ? (int)headerColumnCounts[(int)sheetIndex] : 0);
                                      columnList.Add(-1);
                                      }
                                  else
                                      {
                                      if (this.IsSaveStylesFlagSet())
                                          {
                                          column += (int)headerColumnCounts[(int)sheetIndex];
                                          }
                                      columnList.Add(column);
                                      columnList.Add(column + range.ColumnCount - 1);
                                      }
                                  }
                              }
                          }
                      }
                  }
              }

          // This second stage runs for both xls and xlsx, but only when the style model supports
          // the ConditionalFormat API and the data model is DefaultSheetDataModel.
          if (styleModel is IConditionalFormatSupport && dataModel is DefaultSheetDataModel)
              {
              ConditionalFormat[] formatsToExport = null;
              int cellRow = -1;
              int cellColumn = -1;

              IConditionalFormatSupport formatSupport = (IConditionalFormatSupport)this.spreadControl.Sheets[(int)sheetIndex].StyleModel;

              // These loops add one header row count, one header column count and one data model
              // per sheet. The build helpers receive them below.
              for (short headerSheetIndex = 0 ; headerSheetIndex < sheetCount ; headerSheetIndex++)
                  {
                  SheetView headerSheet = this.spreadControl.Sheets[(int)headerSheetIndex];

                  if (this.IsSaveCompatibilityFlagSet())
                      {
                      headerRowCounts.Add(headerSheet.ColumnHeader.RowCount);
                      }
                  else
                      {
                      headerRowCounts.Add(0);
                      }

                  if (this.IsSaveStylesFlagSet())
                      {
                      headerColumnCounts.Add(headerSheet.RowHeader.ColumnCount);
                      }
                  else
                      {
                      headerColumnCounts.Add(0);
                      }

                  sheetDataModels.Add(headerSheet.DataModel);
                  }

              //export row based conditional formats

              int rowOffset = (this.IsSaveCompatibilityFlagSet() ? this.spreadControl.Sheets[(int)sheetIndex].ColumnHeader.RowCount : 0);
              int columnOffset = (this.IsSaveStylesFlagSet() ? this.spreadControl.Sheets[(int)sheetIndex].RowHeader.ColumnCount : 0);

              //Export all of the rows first
              ConditionalFormat[] rowFormats;
              ConditionalFormat[] columnFormats = null;

              int index;
              int rowLimit;
              // Rows beyond the target format's limit are not scanned, so formats on those rows
              // are never exported.
              if (isXlsx)
                  {
                  rowLimit = (this.spreadControl.Sheets[(int)sheetIndex].RowCount > Excel2007MaxRows) ? Excel2007MaxRows : this.spreadControl.Sheets[(int)sheetIndex].RowCount;
                  }
              else
                  {
                  rowLimit = (this.spreadControl.Sheets[(int)sheetIndex].RowCount > Excel2003MaxRows) ? Excel2003MaxRows : this.spreadControl.Sheets[(int)sheetIndex].RowCount;
                  }
              for (index = 0 ; index < rowLimit ; index++)
                  {
                  // index is passed by ref, so the call may move the loop position, for example to
                  // the next row that has formats.
                  rowFormats = formatSupport.GetRowConditionalFormats(ref index, false);
                  if (rowFormats != null && rowFormats.Length != 0)
                      {
                      // The BIFF path keeps at most three formats per row and records an overflow
                      // warning. For example, 5 row formats in an .xls export give 3 copied
                      // formats and one warning. The xlsx path copies all of them.
                      formatsToExport = new ConditionalFormat[(isXlsx) ? rowFormats.Length : Math.Min(3, rowFormats.Length)];
                      if (rowFormats.Length > 3 && !isXlsx)
                          {
                           AddExportWarningMessage(sheetIndex, index, -1, "errConditionalFormatOverflow", ExcelWarningCode.General);
                          }
                      Array.Copy(rowFormats, 0, formatsToExport, 0, formatsToExport.Length);
                      // A row block spans that single row across every column, from columnOffset
                      // to -1.
                      rowList.Add(index + rowOffset);
                      rowList.Add(index + rowOffset);
                      columnList.Add(columnOffset);
                      // The bounds are added before the build call, so the catch removes the last
                      // pair again. A failing row is then dropped without shifting later pairs.
                      columnList.Add(-1);
                      // If exporting one block fails, that block is skipped and the bounds
                      // added above are removed again, so they stay in step with the lists.
                      try
                          {
                          if (isXlsx)
                              {
                              this.BuildConditionalFormats(this.spreadControl.Sheets[(int)sheetIndex], defaultDataModel, formatsToExport, sheetIndex, index, -1, headerRowCounts, headerColumnCounts, sheetDataModels, styles, firstFormulas, secondFormulas, operators);
                              }
                          else
                              {
                              this.BuildBiffConditionalFormats(this.spreadControl.Sheets[(int)sheetIndex], defaultDataModel, formatsToExport, sheetIndex, index, -1, headerRowCounts, headerColumnCounts, sheetDataModels, styles, firstFormulas, secondFormulas, operators);
                              }
                          }
                        catch
                          {
                          // Removes exactly the two row and two column entries added for this
                          // block.
                          rowList.RemoveRange(rowList.Count - 2, 2);
                          columnList.RemoveRange(columnList.Count - 2, 2);
                          }
                      }
                  }

              //Now export all of the columns
              int columnLimit;
              if (isXlsx)
                  {
                  columnLimit = (this.spreadControl.Sheets[(int)sheetIndex].ColumnCount > Excel2007ColumnCount) ? Excel2007ColumnCount : this.spreadControl.Sheets[(int)sheetIndex].ColumnCount;
                  }
              else
                  {
                  columnLimit = (this.spreadControl.Sheets[(int)sheetIndex].ColumnCount > ColumnLimit) ? ColumnLimit : this.spreadControl.Sheets[(int)sheetIndex].ColumnCount;
                  }
              for (index = 0 ; index < columnLimit ; index++)
                  {
                  // As with rows, the column index may be moved by the ref call.
                  columnFormats = formatSupport.GetColumnConditionalFormats(ref index, false);
                  if (columnFormats != null && columnFormats.Length != 0)
                      {
                      formatsToExport = new ConditionalFormat[(isXlsx) ? columnFormats.Length : Math.Min(3, columnFormats.Length)];
                      Array.Copy(columnFormats, 0, formatsToExport, 0, formatsToExport.Length);

                      if (columnFormats.Length > 3 && !isXlsx)
                          {
                           AddExportWarningMessage(sheetIndex, -1, index, "errConditionalFormatOverflow", ExcelWarningCode.General);
                          }
                      // A column block spans that single column down every row, from rowOffset to
                      // -1.
                      rowList.Add(rowOffset);
                      rowList.Add(-1);
                      columnList.Add(index + columnOffset);
                      columnList.Add(index + columnOffset);
                      try
                          {
                          if (isXlsx)
                              {
                              this.BuildConditionalFormats(this.spreadControl.Sheets[(int)sheetIndex], defaultDataModel, formatsToExport, sheetIndex, -1, index, headerRowCounts, headerColumnCounts, sheetDataModels, styles, firstFormulas, secondFormulas, operators);
                              }
                          else
                              {
                              this.BuildBiffConditionalFormats(this.spreadControl.Sheets[(int)sheetIndex], defaultDataModel, formatsToExport, sheetIndex, -1, index, headerRowCounts, headerColumnCounts, sheetDataModels, styles, firstFormulas, secondFormulas, operators);
                              }
                          }
                        catch
                          {
                          rowList.RemoveRange(rowList.Count - 2, 2);
                          columnList.RemoveRange(columnList.Count - 2, 2);
                          }
                      }
                  }

              //Now add all of the ranges
              ConditionalFormat[] cellFormats = formatSupport.GetConditionalFormats(ref cellRow, ref cellColumn, true);
              int maxRows = (isXlsx) ? Excel2007MaxRows : Excel2003MaxRows;
              int maxColumns = (isXlsx) ? Excel2007ColumnCount : ColumnLimit;
              while (cellFormats != null)
                  {
                  // The walk stops entirely once it reaches the format's row limit, so later cells
                  // are never visited.
                  if (cellRow >= maxRows)
                      {
                      break;
                      }

                  // When a cell lies past the column limit, the walk restarts at the beginning of
                  // the next row instead of exporting the cell.
                  if (cellColumn >= maxColumns)
                      {
                      cellColumn = -1;
                      cellRow++;
                      cellFormats = formatSupport.GetConditionalFormats(ref cellRow, ref cellColumn, true);
                      continue;
                      }

                  // For BIFF, formats already exported for the cell's row and column use up the
                  // three available slots. The cell then gets only what is left. For example, with
                  // 1 row format, 1 column format and 3 cell formats, only 1 cell format is copied
                  // and a warning is added because 3 + 2 > 3.
                  int existingCount = 0;
                  rowFormats = formatSupport.GetRowConditionalFormats(ref cellRow, false);
                  if (rowFormats != null)
                      {
                      existingCount = rowFormats.Length;
                      }

                  // If the row alone already uses three slots, the column lookup is skipped. The
                  // cell then adds no block and no warning.
                  if (isXlsx || existingCount < 3)
                      {
                      columnFormats = formatSupport.GetColumnConditionalFormats(ref cellColumn, false);
                      if (columnFormats != null)
                          {
                          existingCount += columnFormats.Length;
                          }
                      }

                  if (isXlsx || existingCount < 3)
                      {
                      formatsToExport = new ConditionalFormat[(isXlsx) ? cellFormats.Length : Math.Min(3 - existingCount, cellFormats.Length)];
                      if (cellFormats.Length + existingCount > 3 && !isXlsx)
                          {
                           AddExportWarningMessage(sheetIndex, cellRow, cellColumn, "errConditionalFormatOverflow", ExcelWarningCode.General);
                          }
                      Array.Copy(cellFormats, 0, formatsToExport, 0, formatsToExport.Length);
                      // Unlike the row and column loops, bounds here are added only after the
                      // build succeeds. A failure simply moves the walk to the next cell.
                      try
                          {
                          if (isXlsx)
                              {
                              this.BuildConditionalFormats(this.spreadControl.Sheets[(int)sheetIndex], defaultDataModel, formatsToExport, sheetIndex, cellRow, cellColumn, headerRowCounts, headerColumnCounts, sheetDataModels, styles, firstFormulas, secondFormulas, operators);
                              }
                          else
                              {
                              this.BuildBiffConditionalFormats(this.spreadControl.Sheets[(int)sheetIndex], defaultDataModel, formatsToExport, sheetIndex, cellRow, cellColumn, headerRowCounts, headerColumnCounts, sheetDataModels, styles, firstFormulas, secondFormulas, operators);
                              }
                          }
                        catch
                          {
                          cellFormats = formatSupport.GetConditionalFormats(ref cellRow, ref cellColumn, true);
                          continue;
                          }
                      rowList.Add(cellRow + rowOffset);
                      rowList.Add(cellRow + rowOffset);
                      columnList.Add(cellColumn + columnOffset);
                      columnList.Add(cellColumn + columnOffset);
                      }

                  cellFormats = formatSupport.GetConditionalFormats(ref cellRow, ref cellColumn, true);
                  }

              // Sheet-wide formats are read with the non-ref overload at (-1, -1). This call is
              // not inside a try, so an exception from the build helper leaves the method.
              cellFormats = formatSupport.GetConditionalFormats(-1, -1);
              if (cellFormats != null && cellFormats.Length != 0)
                  {
                  if (isXlsx)
                      {
                      this.BuildConditionalFormats(this.spreadControl.Sheets[(int)sheetIndex], defaultDataModel, cellFormats, sheetIndex, -1, -1, headerRowCounts, headerColumnCounts, sheetDataModels, styles, firstFormulas, secondFormulas, operators);
                      }
                  else
                      {
                      // For BIFF, the sheet-wide formats are capped at three with a warning. The
                      // block spans from the header offsets to the end in both directions.
                      int copyCount = 0;
                      if (cellFormats.Length > 3)
                          {
                          copyCount = 3;
                          AddExportWarningMessage(sheetIndex, -1, -1, "errConditionalFormatOverflow", ExcelWarningCode.General);
                          }
                      else
                          {
                          copyCount = cellFormats.Length;
                          }

                      ConditionalFormat[] sheetFormats = new ConditionalFormat[copyCount];
                      Array.Copy(cellFormats, 0, sheetFormats, 0, copyCount);

                      this.BuildBiffConditionalFormats(this.spreadControl.Sheets[(int)sheetIndex], defaultDataModel, sheetFormats, sheetIndex, -1, -1, headerRowCounts, headerColumnCounts, sheetDataModels, styles, firstFormulas, secondFormulas, operators);
                      }
                  rowList.Add(rowOffset);
                  rowList.Add(-1);
                  columnList.Add(columnOffset);
                  columnList.Add(-1);
                  }
              }

          // The casts in ToArray(typeof(ArrayList)) need every element added to these four lists
          // to be an ArrayList.
          rowBounds = rowList.ToArray();
          columnBounds = columnList.ToArray();
          styleLists = (ArrayList[])styles.ToArray(typeof(ArrayList));
          firstFormulaLists = (ArrayList[])firstFormulas.ToArray(typeof(ArrayList));
          secondFormulaLists = (ArrayList[])secondFormulas.ToArray(typeof(ArrayList));
          operatorLists = (ArrayList[])operators.ToArray(typeof(ArrayList));
          return true;
          }

      public bool ExcelGetCalcCount(short sheet, ref short count)
          {
          // MaximumIterations is clamped to 32767 so that the cast to short cannot wrap for large
          // settings.
          if (this.spreadControl.Sheets[(int)sheet].MaximumIterations > 32767)
              {
              count = 32767;
              }
          else
              {
              count = (short)this.spreadControl.Sheets[(int)sheet].MaximumIterations;
              }

          return true;
          }

      public bool ExcelGetDelta(short sheet, ref double delta)
          {
          delta = this.spreadControl.Sheets[(int)sheet].MaximumChange;
          return true;
          }

      public bool ExcelGetDefaultRowHeight(short sheet, ref short height)
          {
          // GetSize(-1) returns the default row size in pixels, which is converted to twips as
          // pixels × 1440 / PixelsPerInch. For example, 20 pixels at 96 pixels per inch gives 300.
          // Convert.ToInt16 rounds to the nearest whole number and throws an OverflowException
          // above 32767.
          height = (short)this.spreadControl.Sheets[(int)sheet].RowAxisModel.GetSize(-1);

          double twips = Convert.ToDouble(height, System.Globalization.CultureInfo.InvariantCulture);


          twips = ((twips * 1440 / PixelsPerInch));

          height = Convert.ToInt16(twips, System.Globalization.CultureInfo.InvariantCulture);

          return true;
          }

      public bool ExcelGetDefColWidth(short sheet, ref short width)
          {
          // The default column width in pixels is divided by 8 and rounded up. For example, 64
          // pixels gives 8, and 65 pixels gives 9.
          short pixels = (short)this.spreadControl.Sheets[(int)sheet].ColumnAxisModel.GetSize(-1);
          width = (short)(pixels / 8);
          if ((pixels % 8) > 0)
              {
              width = (short)(width + 1);
              }

          return true;
          }

      public bool ExcelGetDimensions(short sheet, ref int columns, ref int rows)
          {
          SheetView avResheet = this.spreadControl.Sheets[(int)sheet];

          // Rows and columns are counted from the model, then header cells are added when they are
          // exported as data. For example, with the compatibility flag set, 100 rows and 2 column
          // header rows give 102.
          columns = avResheet.Columns.Count;
          rows = avResheet.Rows.Count;

          if (this.IsSaveCompatibilityFlagSet())
              {
              rows += avResheet.ColumnHeader.RowCount;
              }

          if (this.IsSaveStylesFlagSet())
              {
              columns += avResheet.RowHeader.ColumnCount;
              }

          return true;
          }

      public bool ExcelGetDisplayElements(short sheet, ref bool showFormulas, ref bool showZeros, ref bool showGridLines, ref bool showHeaders, ref bool rightToLeft)
          {
          // Grid lines count as hidden if either direction has type None or an empty color.
          // showFormulas and showZeros are not assigned here, so they keep the values the caller
          // passed in.
          if (this.spreadControl.Sheets[(int)sheet].HorizontalGridLine.Type == GridLineType.None ||
              this.spreadControl.Sheets[(int)sheet].VerticalGridLine.Type == GridLineType.None ||
              this.spreadControl.Sheets[(int)sheet].HorizontalGridLine.Color == Color.Empty ||
              this.spreadControl.Sheets[(int)sheet].VerticalGridLine.Color == Color.Empty)
              {
              showGridLines = false;
              }
          else
              {
              showGridLines = true;
              }

          // Headers count as shown if either the row header or the column header is visible.
          showHeaders = this.spreadControl.Sheets[(int)sheet].RowHeaderVisible || this.spreadControl.Sheets[(int)sheet].ColumnHeaderVisible;
          rightToLeft = this.spreadControl.RightToLeft == RightToLeft.Yes;

          return true;
          }

      public bool ExcelGetExternNames(ArrayList names)
          {
          // The shared formula records are inserted at the front of the caller's list, ahead of
          // any entries it already holds.
          if ((this.SharedFormulaRecords != null) && (this.SharedFormulaRecords.Count > 0))
              {
              names.InsertRange(0, this.SharedFormulaRecords);
              }

          return true;
          }

      /// <summary>
      /// Always reports that no font table is supplied.
      /// </summary>
      public bool ExcelGetFontInfo(ref bool useFonts)
          {
          useFonts = false;
          return true;
          }

      /// <summary>
      /// Leaves the caller's list unchanged.
      /// </summary>
      public bool ExcelGetFormats(ArrayList formats)
          {
          // we do not have any formats
          return true;
          }

      public bool ExcelGetFrozen(short sheet, ref int frozenRows, ref int frozenColumns, ref int trailingRows, ref int trailingColumns)
          {
          // Unlike the other per-sheet queries, this one maps the sheet index through
          // MapSheetIndex before reading the sheet. Frozen leading counts include header cells
          // when those are exported, while trailing counts do not.
          SheetView avResheetview = this.spreadControl.Sheets[this.MapSheetIndex(sheet)];
          bool includeColumnHeader = this.IsSaveCompatibilityFlagSet();
          bool includeRowHeader = this.IsSaveStylesFlagSet();
          frozenRows = avResheetview.FrozenRowCount + (includeColumnHeader ? avResheetview.ColumnHeader.RowCount : 0);
          frozenColumns = avResheetview.FrozenColumnCount + (includeRowHeader ? avResheetview.RowHeader.ColumnCount : 0);
          trailingRows = avResheetview.FrozenTrailingRowCount;
          trailingColumns = avResheetview.FrozenTrailingColumnCount;
          return true;
          }

      public bool GetCustomFunctions(ArrayList functions)
          {
          // Collects the custom functions of every sheet into a single list. No de-duplication is
          // done across sheets.
          int num = this.spreadControl.Sheets.Count;
          for (int i = 0; i < num; i++)
              {
              SheetView avReSheetview = this.spreadControl.Sheets[i];
              IEnumerator enumerator = avReSheetview.GetCustomFunctionEnumerator();
              while (enumerator.MoveNext())
          {
                  functions.Add(enumerator.Current);
              }
              }

          return true;
          }

      public bool ExcelGetIteration(short sheet, ref short iteration)
          {
          iteration = (short)(this.spreadControl.Sheets[(int)sheet].Iteration ? 1 : 0);
          return true;
          }

      public bool GetMaxIterations(short sheet, ref int iterations)
          {
          iterations = this.spreadControl.Sheets[(int)sheet].MaximumIterations;
          return true;
          }

      /// <summary>
      /// Returns null when either argument is null or the range starts outside the model. The input
      /// range is returned unchanged when it already fits. Otherwise a clone is trimmed to the
      /// model's edge. For example, in a 10-row model, a range with Row 8 and RowCount 5 becomes a
      /// clone with RowCount 2.
      /// </summary>
      private CellRange ClipRangeToModel(ISheetDataModel model, CellRange range)
          {
          if ((model == null) || (range == null))
              {
              return null;
              }

          if ((range.Row >= model.RowCount) || (range.Column >= model.ColumnCount))
              {
              return null;
              }

          CellRange loResult = null;

          // The clone is made at most once and shared by the row and column trims, so the caller's
          // range is never modified.
          if (((range.Row + range.RowCount) - 1) >= model.RowCount)
              {
              loResult = range.Clone2();
              loResult.RowCount = model.RowCount - loResult.Row;
              }

          if (((range.Column + range.ColumnCount) - 1) >= model.ColumnCount)
              {
              if (loResult == null)
                  {
                  loResult = range.Clone2();
                  }

              loResult.ColumnCount = model.ColumnCount - loResult.Column;
              }

          if (loResult == null)
              {
              return range;
              }

          return loResult;
          }

      internal bool IsOpenFlagSet()
          {
          // Tests only the ColumnHeaders bit of openFlags, while the next method requires both
          // bits of RowAndColumnHeaders.
          return ((this.openFlags & ExcelOpenFlags.ColumnHeaders) == ExcelOpenFlags.ColumnHeaders);
          }

      internal bool IsOpenFlagsComplete()
          {
          return ((this.openFlags & ExcelOpenFlags.RowAndColumnHeaders) == ExcelOpenFlags.RowAndColumnHeaders);
          }

      internal bool IsOptimized
          {
          // Each of these properties tests a single ExcelSaveFlags bit in saveFlags.
          // GetRowFormatInfo reads them under its own local names.
          get { return ((this.saveFlags & ExcelSaveFlags.SaveCustomColumnHeaders) == ExcelSaveFlags.SaveCustomColumnHeaders); }
          }

      internal bool HasColumnHeaders
          {
          get { return ((this.saveFlags & ExcelSaveFlags.SaveAsFiltered) == ExcelSaveFlags.SaveAsFiltered); }
          }

      internal bool IsBackwardCompatible
          {
          get { return ((this.saveFlags & ExcelSaveFlags.DataOnly) == ExcelSaveFlags.DataOnly); }
          }

      internal bool HasRowHeaders
          {
          get { return ((this.saveFlags & ExcelSaveFlags.SaveAsViewed) == ExcelSaveFlags.SaveAsViewed); }
          }

      internal bool SaveData
          {
          get { return ((this.saveFlags & ExcelSaveFlags.SaveAlternatingRowStyles) == ExcelSaveFlags.SaveAlternatingRowStyles); }
          }

      internal bool HasColumnHeader
          {
          // These two properties pass on the results of the header flag queries used throughout
          // this class.
          get { return this.IsSaveCompatibilityFlagSet(); }
          }

      internal bool HasRowHeader
          {
          get { return this.IsSaveStylesFlagSet(); }
          }

      internal void GetBackgroundInfo(SheetView sheet, out int styleIndex, out StyleInfo style)
          {
          // The sheet-level composite style at (-1, -1) is used as the background style.
          style = sheet.StyleModel.GetCompositeInfo(-1, -1, -1, null);
          Image loImage = sheet.GetBackgroundImage((this.saveFlags & ExcelSaveFlags.UseOOXMLFormat) == ExcelSaveFlags.UseOOXMLFormat);
          // Without a background image, a Window or Transparent back color is cleared to Empty, so
          // no fill is written for it. When an image exists, the color is kept and AddStyle is
          // told that an image is present.
          if (loImage == null)
          {
              if (style.BackColor.Equals(SystemColors.Window) || style.BackColor.Equals(Color.Transparent))
              {
                  style.BackColor = Color.Empty;
              }
          }
          styleIndex = this.AddStyle(style, (loImage != null));
          }

      /// <summary>
      /// Finds the style to export for one row and whether the row needs its own row record.
      /// styleIndex is -1 when no style was found. The four locals below hold the
      /// IsSaveStylesFlagSet, DataOnly, SaveAsViewed and SaveAlternatingRowStyles flag results, in
      /// that order.
      /// </summary>
      internal void GetRowFormatInfo(SheetExporter exporter, int row, bool isHeader, out bool hasDataSource, out bool hasRowFormat, out bool hasHyperLink, out int styleIndex, out StyleInfo style)
          {
          SheetView loRealSheetview = exporter.View;
          bool lbExcelAutomaticLoading = this.HasRowHeader;
          bool lbExcelUseStyles = this.IsBackwardCompatible;
          bool lbExcelFilters = this.HasRowHeaders;
          bool lbExcelAlternatingRowColor = this.SaveData;
          ISheetDataModel loModel = exporter.SelectDataModel(false, isHeader);
          ISheetStyleModel loStyleModel_false = exporter.SelectStyleModel(false, isHeader);
          ISheetStyleModel loStyleModel_true = exporter.SelectStyleModel(true, isHeader);

          hasDataSource = false;
          hasRowFormat = false;
          hasHyperLink = false;

          bool rowHeaderCalculated = false;
          bool rowFooterCalculated = false;

          style = null;

          // When SaveAsViewed is set for a data row, the view position selects the alternating
          // style. For example, with AltRowCount 2, view row 5 uses alternating index 1.
          int rowIndex = (lbExcelFilters && !isHeader) ? loRealSheetview.GetViewRowFromModelRow(row) : row;

          // With DataOnly set, all style lookups are skipped, so style stays null and the caller
          // receives styleIndex -1.
          if (!lbExcelUseStyles)
              {
              if (row < loModel.RowCount)
                  {
                  style = loStyleModel_false.GetDirectInfo(row, -1, null);
                  }

              if (style != null)
                  {
                  // The direct row style is copied before anything else touches it, and finding it
                  // marks the row as styled.
                  style = new StyleInfo(style);
                  rowHeaderCalculated = true;
                  }
              else
                  {
                  if (lbExcelAlternatingRowColor)
                      {
                      style = loStyleModel_false.GetDirectAltRowInfo(rowIndex % loStyleModel_false.AltRowCount, null);
                      if (style != null)
                          {
                          rowHeaderCalculated = true;
                          }
                      }
                  }

              // Only whether the second style model has a direct or alternating row entry is kept,
              // through rowFooterCalculated. The StyleInfo itself is not used afterward.
              StyleInfo loRowFooter = loStyleModel_true.GetDirectInfo(row, -1, null);
              if (loRowFooter != null)
                  {
                  rowFooterCalculated = true;
                  }
              else
                  {
                  if (lbExcelAlternatingRowColor)
                      {
                      loRowFooter = loStyleModel_true.GetDirectAltRowInfo(rowIndex % loStyleModel_true.AltRowCount, null);
                      if (loRowFooter != null)
                          {
                          rowFooterCalculated = true;
                          }
                      }
                  }
              }

          if (isHeader)
              {
              // For header rows, a data source counts only when AutoTextIndex is -1 or points at
              // this row. Both the plain data model and the target of a GroupDataModel are
              // checked.
              if ((loRealSheetview.ColumnHeader.AutoTextIndex == -1) || (loRealSheetview.ColumnHeader.AutoTextIndex == row))
                  {
                  IDataSourceSupport loDataModel = loRealSheetview.DataModel as IDataSourceSupport;
                  if ((loDataModel != null) && (loDataModel.DataSource != null))
                      {
                      hasDataSource = true;
                      }
                  if (loRealSheetview.DataModel is GroupDataModel)
                      {
                      GroupDataModel loModelGrouped = (GroupDataModel)loRealSheetview.DataModel;
                      IDataSourceSupport loDataModelGrouped = loModelGrouped.TargetModel as IDataSourceSupport;
                      if ((loDataModelGrouped != null) && (loDataModelGrouped.DataSource != null))
                          {
                          hasDataSource = true;
                          }
                      }
                  }
              }

          if (!lbExcelUseStyles)
              {
              // Once a row is known to be styled, or is a header, the composite style replaces the
              // direct one. Rows past the model's row count use row -1, so they still get the
              // sheet's alternating style.
              if (isHeader || rowHeaderCalculated)
                  {
                  if (lbExcelAlternatingRowColor)
                      {
                      if (row < loModel.RowCount)
                          {
                          style = loStyleModel_false.GetCompositeInfo(row, -1, rowIndex % loStyleModel_false.AltRowCount, null);
                          }
                      else
                          {
                          style = loStyleModel_false.GetCompositeInfo(-1, -1, rowIndex % loStyleModel_false.AltRowCount, null);
                          }
                      }
                  else
                      {
                      style = loStyleModel_false.GetCompositeInfo(row, -1, -1, null);
                      }

                  rowHeaderCalculated = true;
                  }

              if (style != null)
                  {
                  // A row whose composite style has a HyperLinkCellType is reported through
                  // hasHyperLink.
                  if ((style.CellType is HyperLinkCellType))
                      {
                      hasHyperLink = true;
                      }
                  }
              }

          // hasRowFormat can be true only when IsSaveStylesFlagSet returns true. In that case
          // header rows always report it, and data rows report it when either style model supplied
          // a style.
          if (lbExcelAutomaticLoading)
              {
              if (isHeader)
                  {
                  hasRowFormat = true;
                  }
              else
                  {
                  hasRowFormat = (rowFooterCalculated || (!isHeader && rowHeaderCalculated));
                  }
              }

          if (style != null)
              {
              // The style is registered together with whether the sheet has a background image,
              // requested in its OOXML form.
              styleIndex = this.AddStyle(style, (loRealSheetview.GetBackgroundImage(true) != null));
              }
          else
              {
              styleIndex = -1;
              }
          }
  }
