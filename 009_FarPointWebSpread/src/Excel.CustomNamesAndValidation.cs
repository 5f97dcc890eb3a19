/*
 * Moves sheet data between the spread model and a spreadsheet file reader and writer. On import it
 * applies row heights, row and cell styles, sheet visibility, defined names, print ranges, data
 * validation and shared formulas. On export it supplies formulas as parsed token lists, the calc
 * mode and the sorted list of non-default cells. Most methods choose their sheet the same way:
 * spread.Sheets[IndexMap(sheet)] when a spread is attached, otherwise the single sheet in
 * this.sheet. The export methods index spread.Sheets directly and so need a spread. Defined names
 * must be imported before validation sources that name them, because GetRangeFromExpression reads
 * them back from the sheets' data models.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Resources;

using model = FarPoint.Web.Spread.Model;
using excelFormat = FarPoint.Excel;

namespace FarPoint.Web.Spread
{
    internal partial class Excel :
        FarPoint.Excel.JalneFenRead,
        FarPoint.Excel.JalneFenBiffRead,
        FarPoint.Excel.JalneFenWrite,
        FarPoint.Excel.JalneFenXml,
        FarPoint.Excel.JalneFenBiffWrite,
        IParseFormatHandler
    {
        #region JalneFenRead
        /// <summary>
        /// Applies one imported row record. It grows the sheet when needed, attaches the row style,
        /// converts the height to pixels and hides the row when asked. A styleIndex or height of -1
        /// skips that step. Always returns true.
        /// </summary>
        public bool ExcelSetRowInfo(short sheet, int row, int colFirstDef, int colLastDefPlus1, int styleIndex,
                                    double height, bool hidden, byte outlineLevel, bool collapsed)
        {
            SheetView v = null;
            StyleInfo s = null;

            if (spread != null)
            {
                v = spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                v = this.sheet;
            }

            // RowCount must cover the row before any per-row style or size is set. For example,
            // row 99 on a 50-row sheet makes RowCount 100. The deserializing flag is cleared only
            // while the count changes, then set to true whatever it held before.
            if (row >= v.RowCount)
            {
                v.deserializing = false;
                v.RowCount = row + 1;
                v.deserializing = true;
            }

            if ((styleIndex != -1))
            {
                // Styles are found by a composed name: "x", the current excelSheetNamedStyleIndex,
                // a dash and the record's style index. For example, 2 and 5 give "x2-5". Column -1
                // in SetDirectInfo targets the whole row.
                string styleName = "x" + excelSheetNamedStyleIndex.ToString() + "-" + styleIndex;

                s = v.NamedStyles.Find(styleName);
                v.StyleModel.SetDirectInfo(row, -1, s);
            }

            if (height != -1)
            {
                // The vertical DPI is read once from a 1x1 bitmap's Graphics and cached in
                // dyPixelsPerInch. -1 marks it as not yet measured.
                if (dyPixelsPerInch == -1)
                {
                    System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(1, 1);
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp);
                    this.dyPixelsPerInch = (int)Convert.ToDouble(g.DpiY, CultureInfo.InvariantCulture);
                    bmp.Dispose();
                    g.Dispose();
                }
                // Heights are divided by 72 per inch, so 15 units at 96 DPI give 15 * 96 / 72 = 20
                // pixels. Convert.ToInt32 rounds to the nearest integer, with halves going to the
                // even number.
                double d = Convert.ToDouble(height, CultureInfo.InvariantCulture) * dyPixelsPerInch / 72;
                int i = Convert.ToInt32(d, CultureInfo.InvariantCulture);

                // The size is written only when it differs from the value GetSize(-1) returns, so
                // rows matching that value get no explicit size.
                if (i != v.RowAxisModel.GetSize(-1))
                {
                    v.RowAxisModel.SetSize(row, i);
                }
            }
            // This step only hides. A false flag leaves any earlier visibility as it was.
            if (hidden)
            {
                v.RowAxisModel.SetVisible(row, false);
            }

            return true;
        }

        /// <summary>
        /// Attaches the style named "x{excelSheetNamedStyleIndex}-{styleIndex}" to a single cell. A
        /// styleIndex of -1 leaves the cell unstyled. Always returns true.
        /// </summary>
        public bool ExcelSetCellFormat(short sheet, int row, int col, int styleIndex)
        {
            SheetView v = null;

            if (spread != null)
            {
                v = spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                v = this.sheet;
            }
            if ((styleIndex != -1))
            {
                string styleName = "x" + excelSheetNamedStyleIndex.ToString() + "-" + styleIndex;
                StyleInfo defStyle = v.NamedStyles.Find(styleName);
                v.StyleModel.SetDirectInfo(row, col, defStyle);
            }
            return true;
        }

        /// <summary>
        /// Copies the imported sheet state into the target sheet's Visible flag.
        /// </summary>
        public bool ExcelSetVisible(short sheet, bool isSheetVisible)
        {
            SheetView v = null;
            if (spread != null)
            {
                v = spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                v = this.sheet;
            }
            v.Visible = isSheetVisible;
            return true;
        }

        /// <summary>
        /// Imports defined names in two passes over parallel lists: entry n gives a name, the index
        /// of the sheet it belongs to and its definition text. The first pass registers every name
        /// with a null expression, so all names exist on their sheets before any definition is
        /// parsed. The second pass either stores the parsed definition or, for the print-area and
        /// print-titles names, turns it into print settings. Always returns true.
        /// </summary>
        public bool ExcelSetCustomNames(ArrayList sheetIndexList, ArrayList customNameList, ArrayList customNameDefinitionList)
        {

            SheetView v = null;
            int i = 0;
            foreach (string customName in customNameList)
            {
                if (spread != null)
                {
                    v = spread.Sheets[IndexMap((int)sheetIndexList[i])];
                }
                else
                {
                    v = this.sheet;
                }
                ((model.ICustomNameSupport)v.DataModel).AddCustomName(customName, null);
                i++;
            }

            // Without a definition list the names stay registered with null expressions.
            // Definitions are parsed relative to cell (0,0) with IsExcel12 set.
            if (customNameDefinitionList != null)
            {
                int length = customNameList.Count;
                model.Parser p = new model.Parser();
                p.IsExcel12 = true;
                for (int n = 0; n < length; n++)
                {
                    try
                    {
                        if (spread != null)
                        {
                            v = spread.Sheets[IndexMap((int)sheetIndexList[n])];
                        }
                        else
                        {
                            v = this.sheet;
                        }
                        model.DefaultSheetDataModel resolver = v.DataModel as model.DefaultSheetDataModel;
                        // The print names are parsed as ExternalRangeExpression and stored as
                        // inclusive start and end indexes, not as custom names. They keep the null
                        // expression from the first pass.
                        if (((string)customNameList[n]).Equals(PRINT_AREA)
                            || ((string)customNameList[n]).Equals(PRINT_TITLES))
                        {

                            FarPoint.CalcEngine.ExternalRangeExpression rangeExp = p.Parse((string)customNameDefinitionList[n], 0, 0, false, resolver.CalcController.customFunctions,
                                resolver.CalcController.customNames, resolver.CalcController.dataModels) as FarPoint.CalcEngine.ExternalRangeExpression;

                            if (v.PrintInfo != null)
                            {
                                if (((string)customNameList[n]).Equals(PRINT_AREA))
                                {
                                    // End index = start + count - 1. For example, Row 2 and
                                    // RowCount 5 give RowStart 2 and RowEnd 6; columns work the
                                    // same way.
                                    v.PrintInfo.PrintType = PrintType.CellRange;
                                    v.PrintInfo.RowStart = rangeExp.Row;
                                    v.PrintInfo.RowEnd = rangeExp.Row + rangeExp.RowCount - 1;
                                    v.PrintInfo.ColStart = rangeExp.Column;
                                    v.PrintInfo.ColEnd = rangeExp.Column + rangeExp.ColumnCount - 1;
                                }

                                else if (((string)customNameList[n]).Equals(PRINT_TITLES))
                                {
                                    // Print titles use the same arithmetic for the rows and
                                    // columns repeated on each page.
                                    v.PrintInfo.RepeatRowStart = rangeExp.Row;
                                    v.PrintInfo.RepeatRowEnd = rangeExp.Row + rangeExp.RowCount - 1;
                                    v.PrintInfo.RepeatColStart = rangeExp.Column;
                                    v.PrintInfo.RepeatColEnd = rangeExp.Column + rangeExp.ColumnCount - 1;
                                }
                            }
                        }
                        else
                        {
                            // Every other name has its null placeholder replaced by the parsed
                            // expression.
                            FarPoint.CalcEngine.Expression exp = p.Parse((string)customNameDefinitionList[n], 0, 0, false, resolver.calcController.customFunctions,
                                resolver.CalcController.customNames, resolver.CalcController.dataModels);                             
                            ((model.ICustomNameSupport)v.DataModel).AddCustomName((string)customNameList[n], exp);
                        }

                    }
                    catch (model.ParseException e)
                    {
                        // A definition that fails to parse records a warning of the form "name:
                        // message". The name is then bound to an error expression of
                        // CalcError.Name.
                        System.Text.StringBuilder sb = new System.Text.StringBuilder((string)customNameList[n]);
                        sb.Append(": ");
                        sb.Append(e.Message);
                        warningList.AddWarning(sb.ToString(), FarPoint.Excel.ExcelWarningCode.FormulaEvaluationError);
                        ((model.DefaultSheetDataModel)v.DataModel).AddCustomName((string)customNameList[n], new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Name));
                    }
                    catch
                    {}
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the header row count of the chosen sheet's column header.
        /// </summary>
        public int ExcelGetColumnHeaderRowCount(short sheet)
        {
            SheetView v = null;
            if (spread != null)
            {
                v = spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                v = this.sheet;
            }
            return v.ColumnHeader.RowCount;
        }

        /// <summary>
        /// Returns the header column count of the chosen sheet's row header.
        /// </summary>
        public int ExcelGetRowHeaderColumnCount(short sheet)
        {
            SheetView v = null;
            if (spread != null)
            {
                v = spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                v = this.sheet;
            }
            return v.RowHeader.ColumnCount;
        }

        /// <summary>
        /// Imports one validation rule for a set of cell regions. Each region is an object[] of
        /// {firstRow, lastRow, firstColumn, lastColumn}. Returns false only for an empty region
        /// list, and true otherwise, even when the source does not resolve.
        /// </summary>
        public bool ExcelSetValidationData(short sheet, ArrayList cellRgnList, string formula)
        {
            if (cellRgnList.Count == 0)
            {
                return false;
            }
            SheetView v = null;
            if (spread != null)
            {
                v = spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                v = this.sheet;
            }

            // A quote marks an explicit list. The first and last characters are dropped and the
            // rest is split on the current culture's list separator: quoted Yes,No with separator
            // "," gives {"Yes","No"}. That list goes to the overload once, with a null range, for
            // all regions.
            if ((formula.IndexOf("\"") >= 0))
            {
                formula = formula.Substring(1, formula.Length - 2);
                string listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                string[] list = formula.Split(new string[] { listSeparator }, StringSplitOptions.None);
                ExcelSetValidationData((int)sheet, (int)sheet, null, list, cellRgnList);
            }
            else
            {
                // Otherwise the source is parsed relative to the first region's top-left cell, so
                // relative references carry offsets from that cell.
                model.Parser p = new model.Parser();
                model.DefaultSheetDataModel resolver = v.DataModel as model.DefaultSheetDataModel;
                object[] coordinate = (object[])cellRgnList[0];
                int coordinateRow = (int)coordinate[0];
                int coordinateCol = (int)coordinate[2];
                FarPoint.CalcEngine.Expression exp = p.Parse(formula, coordinateRow, coordinateCol, false, resolver.CalcController.customFunctions,
                    resolver.CalcController.customNames, resolver.CalcController.dataModels);

                int inputSheet = -1;
                int row = 0;
                int rowCount = 0;
                int column = 0;
                int columnCount = 0;
                bool rowRelative = false;
                bool colRelative = false;
                if (GetRangeFromExpression(sheet, exp, ref inputSheet, ref row, ref rowCount,
                        ref column, ref columnCount, ref rowRelative, ref colRelative))
                {
                    foreach (object[] objArr in cellRgnList)
                    {
                        int row1 = (int)objArr[0];
                        int row2 = (int)objArr[1];
                        int column1 = (int)objArr[2];
                        int column2 = (int)objArr[3];

                        // Each cell gets its own rule, because a relative source moves with the
                        // cell. For example, a relative row offset of 1 with rowCount 3 gives rows
                        // 5 to 7 for r = 4. An absolute row gives the same rows for every cell.
                        for (int r = row1; r <= row2; r++)
                        {
                            for (int c = column1; c <= column2; c++)
                            {
                                ArrayList rangeList = new ArrayList();
                                // rangeRowCount and rangeColumnCount hold inclusive end indexes,
                                // not counts.
                                int rangeRow = rowRelative ? r + row : row;
                                int rangeRowCount = rowRelative ? (r + row + rowCount - 1) : (row + rowCount - 1);
                                // An absolute start of -1 is widened to rows 0 through RowCount -
                                // 1. The column test below widens to every column the same way.
                                if ((rangeRow == -1) && !rowRelative)
                                {
                                    rangeRow = 0;
                                    rangeRowCount = v.RowCount - 1;
                                }
                                int rangeColumn = colRelative ? c + column : column;
                                int rangeColumnCount = colRelative ? (c + column + columnCount - 1) : (column + columnCount - 1);
                                if ((rangeColumn == -1) && !colRelative)
                                {
                                    rangeColumn = 0;
                                    rangeColumnCount = v.ColumnCount - 1;
                                }
                                // A cell whose computed range has any negative bound gets no
                                // validation. This happens, for example, when a relative offset
                                // reaches above row 0.
                                bool isRangeValidation = (rangeRow >= 0) && (rangeRowCount >= 0)
                                                         && (rangeColumn >= 0) && (rangeColumnCount >= 0);
                                if (isRangeValidation)
                                {
                                    rangeList.Add(rangeRow);
                                    rangeList.Add(rangeRowCount);
                                    rangeList.Add(rangeColumn);
                                    rangeList.Add(rangeColumnCount);
                                    ArrayList cellList = new ArrayList();
                                    cellList.Add(new object[] { r, r, c, c });
                                    ExcelSetValidationData((int)sheet, inputSheet, rangeList, null, cellList);
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Resolves a parsed validation source to a range, its relative flags and the index of the
        /// sheet holding it. Returns false when the expression is not one of the three handled
        /// forms or does not resolve. The ref outputs can already be partly written when it returns
        /// false.
        /// </summary>
        private bool GetRangeFromExpression(short sheet, FarPoint.CalcEngine.Expression exp, ref int inputSheet,
            ref int row, ref int rowCount, ref int col, ref int colCount,
            ref bool rowRelative, ref bool colRelative)
        {
            SheetView v = null;
            if (spread != null)
            {
                v = spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                v = this.sheet;
            }
            // A plain reference points into the validating sheet itself.
            FarPoint.CalcEngine.ReferenceExpression re = exp as FarPoint.CalcEngine.ReferenceExpression;
            if (re != null)
            {
                row = re.Row;
                rowCount = re.RowCount;
                col = re.Column;
                colCount = re.ColumnCount;
                inputSheet = sheet;
                rowRelative = re.RowRelative;
                colRelative = re.ColumnRelative;
                return true;
            }
            // A name is looked up on each sheet in turn, and the first sheet whose data model
            // returns a non-null expression wins. inputSheet keeps that sheet's index; if no sheet
            // has the name, it ends at the last sheet checked.
            FarPoint.CalcEngine.NameExpression nameExpression = exp as FarPoint.CalcEngine.NameExpression;
            if (nameExpression != null)
            {
                FarPoint.CalcEngine.Expression customExp = null;
                if (spread != null)
                {
                    for (int i = 0; i < spread.Sheets.Count; i++)
                    {
                        SheetView view = spread.Sheets[IndexMap(i)];
                        if (customExp == null)
                        {
                            model.ICustomNameSupport customNameSupport = view.DataModel as model.ICustomNameSupport;
                            if (customNameSupport != null)
                            {
                                customExp = customNameSupport.GetCustomName(nameExpression.Name);
                            }
                            else
                            {
                                customExp = null;
                            }
                            inputSheet = i;
                        }
                    }
                }
                else
                {
                    SheetView view = (this.sheet);
                    model.ICustomNameSupport customNameSupport = view.DataModel as model.ICustomNameSupport;
                    if (customNameSupport != null)
                    {
                        customExp = customNameSupport.GetCustomName(nameExpression.Name);
                    }
                    else
                    {
                        customExp = null;
                    }
                    inputSheet = (int)sheet;
                }
                if (customExp != null)
                {
                    // Only a name bound to an ExternalReferenceExpression yields a range. Its
                    // sheet index becomes the sheet whose SheetName equals the reference source's
                    // Name, with the last match winning. Any other bound expression falls through
                    // and ends in false.
                    FarPoint.CalcEngine.ExternalReferenceExpression ref1 = customExp as FarPoint.CalcEngine.ExternalReferenceExpression;
                    if (ref1 != null)
                    {
                        row = ref1.Row;
                        rowCount = ref1.RowCount;
                        col = ref1.Column;
                        colCount = ref1.ColumnCount;
                        rowRelative = ref1.RowRelative;
                        colRelative = ref1.ColumnRelative;
                        for (int i = 0; spread != null && i < spread.Sheets.Count; i++)
                        {
                            SheetView view = spread.Sheets[IndexMap(i)];
                            model.INameSupport nameSource = ref1.Source as model.INameSupport;
                            if ((nameSource != null) &&
                                (String.Compare(nameSource.Name, view.SheetName) == 0))
                            {
                                inputSheet = i;
                            }
                        }
                        return true;
                    }
                }
            }
            // A sheet-qualified range resolves only when some sheet's SheetName matches its
            // source's Name. With no attached spread, or no match, the method returns false.
            FarPoint.CalcEngine.ExternalRangeExpression rangeExpression = exp as FarPoint.CalcEngine.ExternalRangeExpression;
            if (rangeExpression != null)
            {
                row = rangeExpression.Row;
                rowCount = rangeExpression.RowCount;
                col = rangeExpression.Column;
                colCount = rangeExpression.ColumnCount;
                rowRelative = rangeExpression.RowRelative;
                colRelative = rangeExpression.ColumnRelative;
                for (int i = 0; spread != null && i < spread.Sheets.Count; i++)
                {
                    SheetView view = spread.Sheets[IndexMap(i)];
                    model.INameSupport nameSource = rangeExpression.Source as model.INameSupport;
                    if ((nameSource != null) &&
                        (String.Compare(nameSource.Name, view.SheetName) == 0))
                    {
                        inputSheet = i;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Imports a shared formula. The text is parsed once relative to (row, col), and the same
        /// Expression object is set on every cell listed in sharedList as object[] {row, column}. A
        /// null or empty sharedList returns true at once without touching any cell, including (row,
        /// col). An empty formula instead puts the Value error into (row, col).
        /// </summary>
        public bool ExcelSetCellFormula(short sheet, int row, int col, string formula, ArrayList sharedList)
        {
            excelFormat.ExcelWarningList list = null;
            SheetView v = null;
            if (sharedList == null || sharedList.Count <= 0)
                return true;
            if (spread != null)
            {
                v = spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                v = this.sheet;
            }

            if (formula != null && formula.Length > 0)
            {
                try
                {
                    try
                    {
                        model.Parser p = new model.Parser();
                        p.IsExcel12 = true;
                        model.DefaultSheetDataModel resolver = v.DataModel as model.DefaultSheetDataModel;
                        FarPoint.CalcEngine.Expression exp = p.Parse(formula, row, col, false, resolver.calcController.customFunctions,
                            resolver.CalcController.customNames, resolver.CalcController.dataModels);

                        if (exp != null)
                        {
                            foreach (object item in sharedList)
                            {
                                // Entries that are not arrays holding at least two ints are
                                // skipped. Nothing is set when the data model lacks
                                // IExpressionSupport.
                                object[] rowColumn = item as object[];
                                if (rowColumn != null && rowColumn.Length >= 2
                                    && rowColumn[0] is int && rowColumn[1] is int)
                                {
                                    int tmpRow = (int)rowColumn[0];
                                    int tmpCol = (int)rowColumn[1];

                                    if (v.DataModel is model.IExpressionSupport)
                                        ((model.DefaultSheetDataModel)v.DataModel).SetExpression(tmpRow, tmpCol, exp);
                                }
                            }
                        }
                    }
                    catch (model.ParseException)
                    {
                        // A parse failure only records a warning that carries the formula text;
                        // the listed cells keep whatever they held.
                        warningList.AddWarning(resourceMgr.GetString("errExcelFormulaEvaluationError"),
                                               excelFormat.ExcelWarningCode.FormulaEvaluationError,
                                               formula);
                    }
                    catch (FormatException)
                    {
                        // A FormatException also writes the string form of the Value error as the
                        // formula of (row, col).
                        warningList.AddWarning(resourceMgr.GetString("errExcelFormulaEvaluationError"),
                                               excelFormat.ExcelWarningCode.FormulaEvaluationError,
                                               formula);
                        v.SetFormula(row, col, FarPoint.CalcEngine.CalcError.Value.ToString());
                    }
                    catch (Exception exp)
                    {
                        // Any other failure is wrapped, with the original as the inner exception,
                        // and rethrown to the caller.
                        ApplicationException exception = new ApplicationException("Error setting cell formula.", exp);
                        throw exception;
                    }
                }
                finally
                {
                    if (list != null)
                    {
                        warningList.AddWarnings(list);
                    }
                }

            }
            else
            {
                v.SetValue(row, col, FarPoint.CalcEngine.CalcError.Value);
            }
            return true;
        }

        /// <summary>
        /// Builds three parallel lists once per instance, indexed by sheet position. They hold the
        /// column header rows and row header columns to be saved (0 when those headers are not
        /// saved) and each sheet's data model. A non-null externSources means all three exist
        /// already. Sheets are read without IndexMap, and a spread must be attached.
        /// </summary>
        private void GetExternSources()
        {
            if (externSources == null)
            {
                externSources = new ArrayList();
                columnHeaderRows = new ArrayList();
                rowHeaderColumns = new ArrayList();

                for (short i = 0; i < spread.Sheets.Count; i++)
                {
                    SheetView v = spread.Sheets[i];
                    if ((IsSaveColumnHeaders()))
                    {
                        columnHeaderRows.Add(v.ColumnHeader.RowCount);
                    }
                    else
                    {
                        columnHeaderRows.Add(0);
                    }
                    if ((IsSaveRowHeaders()))
                    {
                        rowHeaderColumns.Add(v.RowHeader.ColumnCount);
                    }
                    else
                    {
                        rowHeaderColumns.Add(0);
                    }
                    externSources.Add(v.DataModel);
                }

            }
        }

        /// <summary>
        /// Converts a cell's formula object into parsed-token byte arrays for writing. The header
        /// offsets and data models are built first, and custom names are loaded only while
        /// customNameList is empty. Anything that is not an Expression, or that converts to
        /// nothing, yields a single fixed two-byte entry.
        /// </summary>
        public ArrayList ExcelGetCellFormula(short sheet, int row, int col, object formula)
        {
            SheetView v = spread.Sheets[sheet];
            ArrayList arr = null;

            GetExternSources();

            ExcelFormula excelFormula = new ExcelFormula((int)sheet, row, col, columnHeaderRows, rowHeaderColumns, externSources);
            
            if (customNameList.Count == 0)
            {
                GetCustomNames();
            }
            excelFormula.NamedExpressionList = customNameList;
            excelFormula.SubstituteNames = substituteNames;
            excelFormula.HasExternNames = workbookHasExternNames;
            if (formula is FarPoint.CalcEngine.Expression)
            {
                arr = excelFormula.ToExcelParsedFormula(sheet, (FarPoint.CalcEngine.Expression)formula, excelExternNames, externSheetSourceList);
            }
            if (arr == null || arr.Count == 0)
            {
                byte[] cellError = new byte[2];
                cellError[0] = 0x1C;
                cellError[1] = 0x1D;
                arr = new ArrayList();
                arr.Add(cellError);
            }
            return arr;
        }

        /// <summary>
        /// Returns null whatever sheet list is passed.
        /// </summary>
        public ArrayList ExcelGetExternSheetInfo(ArrayList sheetList)
        {
            return null;
        }

        /// <summary>
        /// Writes 1 into autoRecalc when the sheet calculates automatically and 0 otherwise; always
        /// returns true.
        /// </summary>
        public bool ExcelGetCalcMode(short sheet, ref short autoRecalc)
        {
            autoRecalc = (short)((spread.Sheets[sheet].AutoCalculation) ? 1 : 0);
            return true;
        }

        // private methods
        private bool FindCellInSortList(int cellRow, int cellCol, ArrayList cellList, ref int m_insertionPoint)
        {
            // Binary search over cellList, which must hold TriCoord entries sorted by row, then
            // column; the sheet is ignored. m_insertionPoint ends as the first index whose entry
            // is not smaller than the target: Count when every entry is smaller, 0 for an empty
            // list. The return value tells whether a probed entry matched exactly.
            bool found = false;
            m_insertionPoint = -1;
            if (cellList.Count == 0)
            {
                m_insertionPoint = 0;
            }
            else
            {
                int l = 0;
                int h = cellList.Count;
                int i = 0;
                while (l < h)
                {
                    // Trace with entries (0,0),(0,2),(1,1) and target (0,1): idx 1 holds (0,2),
                    // which is not smaller, so h = 1 and the point is 1. Then idx 0 holds (0,0),
                    // which is smaller, so l = 1 and the point stays 1.
                    int idx = (int)Math.Floor((double)(l + h) / (double)2);
                    excelFormat.TriCoord m_row_col = (excelFormat.TriCoord)cellList[idx];
                    if ((!found) && (m_row_col.Row == cellRow) && (m_row_col.Col == cellCol))
                    {
                        found = true;
                    }
                    if ((m_row_col.Row < cellRow) || ((m_row_col.Row == cellRow) && (m_row_col.Col < cellCol)))
                    {
                        l = idx + 1;
                        i = 1;
                    }
                    else
                    {
                        h = idx;
                        i = 0;
                    }
                    m_insertionPoint = idx + i;
                }
            }
            return found;
        }

        /// <summary>
        /// Gathers one sheet's export cells into four caller-supplied parallel lists, sorted by
        /// row, then column. Entries come from cellNotDefaultList, whose indexes line up with
        /// cellValueList, cellFormulaList and cellStyleIndexList. Each kept cell goes in at the
        /// position FindCellInSortList returns, so cells already in the lists stay merged in order.
        /// Always returns true.
        /// </summary>
        public bool ExcelGetCellInfo(short sheet, ArrayList cellCoord, ArrayList cellValue, ArrayList cellFormula, ArrayList formatIndex)
        {
            SheetView v = spread.Sheets[sheet];
            int count = cellNotDefaultList.Count;
            ArrayList internalCoords = new ArrayList();
            ArrayList internalStyles = new ArrayList();
            object spanM = v.SpanModel;

            for (int i = 0; i < count; i++)
            {
                if (((excelFormat.TriCoord)cellNotDefaultList[i]).Sheet == sheet)
                {
                    int r = ((excelFormat.TriCoord)cellNotDefaultList[i]).Row;
                    int c = ((excelFormat.TriCoord)cellNotDefaultList[i]).Col;

                    int m_insertionPoint = -1;
                    // Only the (-1, -1) coordinate is left out. A coordinate with a single -1 is
                    // still inserted and sorts before index 0. A coordinate equal to one already
                    // present goes in before it and does not replace it.
                    if ((r != -1 || c != -1))
                    {
                        this.FindCellInSortList(r, c, cellCoord, ref m_insertionPoint);
                        if (m_insertionPoint < cellCoord.Count)
                        {
                            cellCoord.Insert(m_insertionPoint, cellNotDefaultList[i]);
                            cellValue.Insert(m_insertionPoint, cellValueList[i]);
                            cellFormula.Insert(m_insertionPoint, cellFormulaList[i]);
                            // The (short) cast unboxes, so cellStyleIndexList must hold boxed
                            // short values.
                            formatIndex.Insert(m_insertionPoint, (short)cellStyleIndexList[i]);
                        }
                        else
                        {
                            cellCoord.Add(cellNotDefaultList[i]);
                            cellValue.Add(cellValueList[i]);
                            cellFormula.Add(cellFormulaList[i]);
                            formatIndex.Add((short)cellStyleIndexList[i]);
                        }
                    }
                }

            }

            int n = internalCoords.Count;
            for (int j = 0; j < n; j++)
            {
                int m_insertionPoint = -1;
                excelFormat.TriCoord m_row_col = (excelFormat.TriCoord)internalCoords[j];
                bool found = this.FindCellInSortList(m_row_col.Row, m_row_col.Col, cellCoord, ref m_insertionPoint);
                if (!found)
                {
                    if (m_insertionPoint < cellCoord.Count)
                    {
                        cellCoord.Insert(m_insertionPoint, internalCoords[j]);
                        cellValue.Insert(m_insertionPoint, null);
                        cellFormula.Insert(m_insertionPoint, null);
                        formatIndex.Insert(m_insertionPoint, internalStyles[j]);
                    }
                    else
                    {
                        cellCoord.Add(internalCoords[j]);
                        cellValue.Add(null);
                        cellFormula.Add(null);
                        formatIndex.Add(internalStyles[j]);
                    }
                }
            }

            // In the 1900 date system, when is1904Date is false, dates in January or February 1900
            // move back one day; 15 Feb 1900 becomes 14 Feb 1900. Later dates, and all dates in
            // the 1904 system, are unchanged.
            if (!is1904Date)
            {
                for (int i = 0; i < cellValue.Count; i++)
                {
                    if (cellValue[i] is DateTime)
                    {
                        DateTime dateTime = (DateTime)cellValue[i];
                        if ((dateTime.Year == 1900) && (dateTime.Month < 3))
                        {
                            cellValue[i] = dateTime.AddDays(-1);
                        }
                    }
                }
            }

            return true;
        }
        #endregion
    }
}
