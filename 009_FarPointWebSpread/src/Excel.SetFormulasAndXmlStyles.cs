/*
 * Moves sheet settings between Excel workbook records and Spread sheets: rows, columns,
 * selections, formulas, XF and XML styles, conditional formats, default sizes and custom names.
 * The reader calls the ExcelSet* methods, and the writer calls the ExcelGet* methods. Most setters
 * pick the target sheet the same way: if a whole spread is loaded, they use
 * Sheets[IndexMap(sheet)]; otherwise they use the single sheet field. Styles are stored as named
 * styles called "x{sheet style index}-{style id}" by ExcelSetXF and ExcelSetStyle, and
 * ExcelSetRowInfo and ExcelSetColInfo look them up by that name, so style records must arrive
 * before the rows and columns that use them. The screen resolution is read once and cached in
 * dyPixelsPerInch and dxPixelsPerInch, where -1 means not yet read.
 */
namespace FarPoint.Web.Spread
{
    using FarPoint.Excel;
    using FarPoint.Web.Spread.Model;
    using System;
    using System.CodeDom;
    using System.Collections;
    using System.Drawing;
    using System.Globalization;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    internal partial class Excel : JalneFenRead, JalneFenBiffRead, JalneFenWrite, JalneFenXml, JalneFenBiffWrite, IParseFormatHandler
    {
        /// <summary>
        /// Applies one row record to the sheet: it grows the row count if needed, sets the row
        /// style, converts the height to pixels and hides zero-height rows. It returns true in
        /// every path that finishes.
        /// </summary>
        public bool ExcelSetRowInfo(short sheet, int row, int colFirstDef, int colLastDefPlus1, short ixf, int height, byte outlineLevel, bool collapsed, bool zeroHeight, bool unSynced, bool ghostDirty)
        {
            SheetView view = null;
            StyleInfo info = null;

            // With a loaded spread, the sheet number goes through IndexMap before indexing Sheets;
            // without one, every call goes to the single sheet.
            if (this.spread != null)
            {
                view = this.spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                view = this.sheet;
            }

            // Rows past the current count make the sheet grow to row + 1, so row 10 on a sheet of
            // 5 rows gives 11 rows. The deserializing flag is cleared around the resize and then
            // set back to true.
            if (view.RowCount <= row)
            {
                view.deserializing = false;
                view.RowCount = row + 1;
                view.deserializing = true;
            }

            // The style is applied only when the ghostDirty flag is set; an ixf of -1 means no
            // style.
            if (ghostDirty)
            {
                // Style index 15 is the one ExcelSetXF records as the sheet default, so it goes on
                // the whole sheet (-1, -1) rather than on the row.
                if (ixf == 15)
                {
                    NamedStyle named = null;
                    object directStyle = view.StyleModel.GetDirectInfo(-1, -1, null); 
                    if (directStyle is NamedStyle)
                    {
                        named = (NamedStyle)directStyle;
                        info = named;
                    }

                    // The sheet-level style is replaced only if it is not already a NamedStyle
                    // with the current default name, so repeated rows with index 15 do not reset
                    // it each time.
                    if (named == null || !named.Name.Equals(this.currentSheetDefaultStyleName))
                    {
                        info = view.NamedStyles.Find(this.currentSheetDefaultStyleName); 
                        view.StyleModel.SetDirectInfo(-1, -1, info); 
                    }
                }
                else if (ixf != -1)
                {
                    // Other indexes are looked up by the same "x{sheet}-{ixf}" name that
                    // ExcelSetXF gave them; for example, ixf 20 on sheet style index 1 finds
                    // "x1-20".
                    info = view.NamedStyles.Find("x" + this.excelSheetNamedStyleIndex + "-" + ixf.ToString(CultureInfo.InvariantCulture));
                    view.StyleModel.SetDirectInfo(row, -1, info); 
                }
            }
            // A height of 255 is skipped, so the row keeps the default size.
            if (height != 255)
            {
                // Reads the vertical screen DPI once from a 1x1 bitmap's Graphics and caches it
                // for every later conversion in this class.
                if (this.dyPixelsPerInch == -1)
                {
                    Bitmap bitmap = new Bitmap(1, 1);
                    Graphics graphics = Graphics.FromImage(bitmap);
                    this.dyPixelsPerInch = (int)Convert.ToDouble(graphics.DpiY, CultureInfo.InvariantCulture);
                    bitmap.Dispose();
                    graphics.Dispose();
                }
                // The height is taken as twips, 1440 per inch; for example, 300 twips at 96 DPI
                // gives 300 * 96 / 1440 = 20 pixels.
                double num = (Convert.ToDouble(height, CultureInfo.InvariantCulture) * this.dyPixelsPerInch) / 1440.0;
                int size = Convert.ToInt32(num, CultureInfo.InvariantCulture);
                // A size equal to the sheet's default row size is not stored per row.
                if (size != view.RowAxisModel.GetSize(-1))
                {
                    view.RowAxisModel.SetSize(row, size);
                }
            }
            // A zero-height row is hidden instead of being given size 0.
            if (zeroHeight)
            {
                view.RowAxisModel.SetVisible(row, false);
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the sheet selection from the ranges in one pane's selection record and then
        /// sets the active cell. Records for other panes are accepted and ignored.
        /// </summary>
        public bool ExcelSetSelection(short sheet, byte paneNum, int rowActive, int colActive, int refCount, ArrayList rowFirst, ArrayList rowLast, ArrayList colFirst, ArrayList colLast)
        {
            int num = rowFirst.Count;
            SheetView view = null;
            // Only pane 3 is used, and only when it is also the active pane recorded in
            // activePaneIndex; every other case returns true with no change.
            if (paneNum != 3)
            {
                return true;
            }
            if (paneNum != this.activePaneIndex)
            {
                return true;
            }

            if (this.spread != null)
            {
                view = this.spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                view = this.sheet;
            }
            
            // Each range i comes from the same position in the four lists, so the lists are
            // expected to be the same length as rowFirst.
            for (int i = 0; i < num; i++)
            {                
                int leadRow = (int)rowFirst[i];
                int rowCnt = (int)rowLast[i];
                int leadCol = (int)colFirst[i];
                int colCount = (int)colLast[i];
                // When the low 14 bits of the last row are all set, the range is treated as
                // covering every row: leadRow becomes -1 with a count of 0. The column check below
                // does the same with the low 8 bits.
                if ((rowCnt & 0x3fff) == 0x3fff)
                {
                    leadRow = -1;
                    rowCnt = 0;
                }

                if ((colCount & 0xff) == 0xff)
                {
                    leadCol = -1;
                    colCount = 0;
                }
                // Counts are inclusive. For example, rows 2 to 5 and columns 1 to 1 add a block at
                // (2, 1) that is 4 rows by 1 column, and a whole-row or whole-column side passes a
                // count of 0.
                view.SelectionModel.AddSelection(leadRow, leadCol, (leadRow == -1) ? 0 : ((rowCnt - leadRow) + 1), (leadCol == -1) ? 0 : ((colCount - leadCol) + 1));
            }
            
            // The active cell is set after all the ranges are added.
            view.ActiveColumn = colActive;
            view.ActiveRow = rowActive;
            return true;
        }

        /// <summary>
        /// Marks each cell of an array-formula range with a #VALUE error expression. This is done
        /// only when the data model supports expressions.
        /// </summary>
        public bool ExcelSetArrayFormula(int sheet, int rowFirst, int rowLast, short colFirst, short colLast, byte[] formula, byte[] extra)
        {
            SheetView view = null;
            if (this.spread != null)
            {
                view = this.spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                view = this.sheet;
            }

            if (view.DataModel is IExpressionSupport)
            {
                // The range is clipped to the sheet's current size, so cells past the last row or
                // column are not touched and the sheet does not grow.
                int lastRow = Math.Min(rowLast, view.RowCount - 1);
                int lastCol = Math.Min((int)colLast, view.ColumnCount - 1);
                for (int i = rowFirst; i <= lastRow; i++)
                {
                    for (int k = colFirst; k <= lastCol; k++)
                    {
                        ((IExpressionSupport)view.DataModel).SetExpression(i, k, new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Value));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Stores a shared formula record in sharedFormulaList along with the name and sheet tables
        /// it needs to resolve references. ExcelGetSharedFormula later reads it back for each cell.
        /// </summary>
        public bool ExcelSetSharedFormula(int sheet, int rowFirst, int rowLast, short colFirst, short colLast, byte[] formula, byte[] extra)
        {
            SheetView view = null;            
            if (this.spread != null)
            {
                view = this.spread.Sheets[IndexMap(sheet)];
            }

            // The external names, custom names and sheet sources are passed in as they stand now,
            // so they must already be filled when the shared formula is registered.
            this.sharedFormulaList.AddSharedFormula(sheet, rowFirst, rowLast, colFirst, colLast, formula, extra, this.excelExternNames, this.customNameList, this.sheetSources, this.warningList);
            return true;
        }

        /// <summary>
        /// Returns a two-item list holding the raw formula bytes and then the extra bytes that
        /// sharedFormulaList finds for the cell. Both start as null and keep whatever value the
        /// lookup leaves.
        /// </summary>
        public ArrayList ExcelGetSharedFormula(int row, int col)
        {
            byte[] bSharedRawFormula = null;
            byte[] bSharedRawExtra = null;
            ArrayList list = new ArrayList();
            this.sharedFormulaList.GetSharedFormula(row, col, ref bSharedRawFormula, ref bSharedRawExtra);
            list.Add(bSharedRawFormula);
            list.Add(bSharedRawExtra);
            return list;
        }
               
        /// <summary>
        /// Keeps the supporting-book list and reserves one null slot in externSheetList for each of
        /// its sheetCount sheets. The extern sheet list is created on first use and added to on
        /// later calls.
        /// </summary>
        public bool ExcelSetSupbook2(short sheetCount, ArrayList supBookList)
        {
            this.supBookList = supBookList;
            if (this.externSheetList == null)
            {
                this.externSheetList = new ArrayList();
            }
            for (int i = 0; i < sheetCount; i++)
            {
                this.externSheetList.Add(null);
            }
            return true;
        }

        public bool ExcelSetSupbook(short tabCount, byte[] supbookData)
        {
            return true;
        }

        public bool ExcelSetTopLeft(short sheet, int rwTop, int colLeft)
        {
            return true;
        }

        public bool ExcelSetWindow(Rectangle rect, bool hidden, bool iconic)
        {
            return true;
        }

        /// <summary>
        /// Turns one XF record into a named style, using a running counter as the XF index. Every
        /// call moves the counter on, including calls that create no style.
        /// </summary>
        public bool ExcelSetXF(JalneFenXF xf)
        {
            // XFs before index 15 get no named style; they only move the counter on.
            if (this.excelNamedStyleIndex >= 15)
            {
                // Index 15 becomes the sheet's default style name, which ExcelSetRowInfo compares
                // against; its locked/hidden flag is marked as set before the conversion.
                if (this.excelNamedStyleIndex == 0x0f)
                {
                    xf.IsLockedOrHiddenSet = true;
                    this.currentSheetDefaultStyleName = "x" + this.excelSheetNamedStyleIndex.ToString(CultureInfo.InvariantCulture) + "-" + this.excelNamedStyleIndex.ToString(CultureInfo.InvariantCulture);
                }
                // The style name joins the sheet style index and the XF index; for example, sheet
                // style index 2 and XF 17 give "x2-17".
                NamedStyle value = new NamedStyle("x" + this.excelSheetNamedStyleIndex.ToString(CultureInfo.InvariantCulture) + "-" + this.excelNamedStyleIndex.ToString(CultureInfo.InvariantCulture), null, this.StyleFromXF(xf));
                // The default XF inherits from "DataAreaDefault", so properties it leaves unset
                // come from that style.
                if (this.excelNamedStyleIndex == 15)
                {
                    value.Parent = "DataAreaDefault";
                }
                // Styles go into the spread's shared collection when a spread is loaded, and
                // otherwise into the single sheet's collection, which is created on first use.
                if (this.spread != null)
                {
                    this.spread.NamedStyles.Add(value);
                }
                else
                {
                    if (this.sheet.NamedStyles == null)
                    {
                         this.sheet.NamedStyles = new NamedStyleCollection();
                    }
                    this.sheet.NamedStyles.Add(value);
                }
            }
            // The counter moves on after the check, so the next call handles XF index + 1.
            this.excelNamedStyleIndex++;
            return true;
        }

        public bool ExcelSetZoom(short sheet, float zoom)
        {
            return true;
        }

        /// <summary>
        /// Handles an autofilter range by making hidden rows in it visible with a height of 0. It
        /// returns false when there are fewer filter strings than columns in the range.
        /// </summary>
        public bool ExcelSetAutoFilter(short sheet, int startColumn, int endColumn, int startRow, int endRow, ArrayList filterString)
        {            
            // With columns 2 to 4, at least 3 filter strings are needed, because 4 - 2 > 3 - 1 is
            // false; a null list is rejected.
            if (filterString == null || endColumn - startColumn > filterString.Count - 1)
            {
                return false;
            }     
                
            SheetView view = null;
            if (this.spread != null)
            {
                view = this.spread.Sheets[sheet];
            }
            else
            {
                view = this.sheet;
            }

            // The loop stops at the sheet's row count as well as at endRow, so rows past the sheet
            // are never read.
            for (int i = startRow; i <= endRow && i < view.RowCount; i++)
            {   
                if (!view.Rows[i].Visible)
                {
                    view.Rows[i].Visible = true;
                    view.Rows[i].Height = 0;
                }
            }
            return true;
        }

        public bool ExcelGetAutoFilter(short sheet, ref int startColumn, ref int endColumn, ref int startRow, ref int endRow, ref ArrayList filterStringList, ref Hashtable filterOutRows)
        {
            return false;
        }

        /// <summary>
        /// Adds a conditional format for each listed range. It maps the Excel operator, builds a
        /// style from the XF and parses the two condition formulas, and returns false for an
        /// unknown operator or a data model that is not the default one.
        /// </summary>
        public bool ExcelSetConditionalFormat(short sheet, ArrayList firstRows, ArrayList lastRows, ArrayList firstCols, ArrayList lastCols, byte comparisonOperator, JalneFenXF xf, bool isFontSet, FontStyle fontStyle, int fontHeight, string firstCondition, string lastCondition)
        {
            SheetView view = null;
            if (this.spread != null)
            {
                view = this.spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                view = this.sheet;
            }

            ISheetStyleModel model = view.StyleModel;
            if (model is IConditionalFormatSupport)
            {
                ComparisonOperator equal = ComparisonOperator.IsTrue;
                // Operator codes 0 to 7 map to the comparisons below, and 0xff means the condition
                // is a formula tested for truth; any other code returns false with nothing
                // applied.
                switch (comparisonOperator)
                {
                    case 0:
                        equal = ComparisonOperator.LessThan;
                        break;

                    case 1:
                        equal = ComparisonOperator.LessThanOrEqualTo;
                        break;

                    case 2:
                        equal = ComparisonOperator.EqualTo;
                        break;

                    case 3:
                        equal = ComparisonOperator.NotEqualTo;
                        break;

                    case 4:
                        equal = ComparisonOperator.GreaterThanOrEqualTo;
                        break;

                    case 5:
                        equal = ComparisonOperator.GreaterThan;
                        break;

                    case 6:
                        equal = ComparisonOperator.Between;
                        break;

                    case 7:
                        equal = ComparisonOperator.NotBetween;
                        break;

                    case 0xff:
                        equal = ComparisonOperator.IsTrue;
                        break;

                    default:
                        return false;
                }
                StyleInfo baseStyle = this.StyleFromXF(xf);
                NamedStyle style = null;
                // Only the back color, fore color, border and font are copied from the XF style,
                // so number format, alignment and other settings never reach the conditional
                // style.
                baseStyle = new StyleInfo {
                    BackColor = baseStyle.BackColor,
                    ForeColor = baseStyle.ForeColor,
                    Border = baseStyle.Border,
                    Font = baseStyle.Font
                };
                
                CalcEngine.Expression expression = null;
                CalcEngine.Expression expression2 = null;
                DefaultSheetDataModel dataModel = view.DataModel as DefaultSheetDataModel;
                if (dataModel == null)
                {
                    return false;
                }
                // Both conditions are parsed once, relative to cell (0, 0), with the sheet's
                // custom functions, custom names and data models, and the same expressions are
                // shared by every target below.
                Parser targetParser = new Parser();
                expression = targetParser.Parse(firstCondition, 0, 0, false, dataModel.CalcController.customFunctions, dataModel.CalcController.customNames, dataModel.CalcController.dataModels);
                expression2 = targetParser.Parse(lastCondition, 0, 0, false, dataModel.CalcController.customFunctions, dataModel.CalcController.customNames, dataModel.CalcController.dataModels);

                // Each range j comes from the same position in the four row and column lists.
                int count = firstRows.Count;
                for (int j = 0; j < count; j++)
                {
                    // A range with rows 0 to 0xffff is treated as whole columns, so each column k
                    // gets the format with row -1 rather than one cell at a time.
                    if (((int)firstRows[j]) == 0 && ((int)lastRows[j]) == 0xffff)
                    {
                        for (int k = (int)firstCols[j]; k <= ((int)lastCols[j]) && k < view.ColumnCount; k++)
                        {
                            // A new style is built for each target, so a font taken from one
                            // column's composite style does not carry over to the next.
                            style = new NamedStyle("", "", baseStyle);
                            // When the condition sets the font, the font comes from the target's
                            // current composite style. A fontHeight of -1 keeps that style's size,
                            // and an empty XF fore color keeps the copied fore color.
                            if (isFontSet)
                            {
                                StyleInfo compositeInfo = model.GetCompositeInfo(-1, k, -1, null);
                                style.Font = compositeInfo.Font;
                                if (fontHeight != -1)
                                {
                                    style.Font.Size = new FontUnit(fontHeight);
                                }
                                if (xf.ForeColor != Color.Empty)
                                {
                                    style.ForeColor = xf.ForeColor;
                                }
                            }
                            ((IConditionalFormatSupport)model).SetConditionalFormat(-1, k, style, equal, expression, expression2);
                        }
                    }
                    else if (((int)firstCols[j]) == 0 && ((int)lastCols[j]) == 0xff)
                    {
                        // A range with columns 0 to 0xff is treated as whole rows and is formatted
                        // with column -1, limited to the sheet's row count.
                        for (int i = (int)firstRows[j]; i <= ((int)lastRows[j]) && i < view.RowCount; i++)
                        {
                            style = new NamedStyle("", "", baseStyle);
                            if (isFontSet)
                            {
                                StyleInfo info2 = model.GetCompositeInfo(i, -1, -1, null);
                                style.Font = info2.Font;
                                if (fontHeight != -1)
                                {
                                    style.Font.Size = new FontUnit(fontHeight);
                                }
                                if (xf.ForeColor != Color.Empty)
                                {
                                    style.ForeColor = xf.ForeColor;
                                }
                            }
                            ((IConditionalFormatSupport)model).SetConditionalFormat(i, -1, style, equal, expression, expression2);
                        }
                    }
                    else
                    {
                        // Any other range is formatted cell by cell, with the rows clipped by the
                        // break below and the columns clipped by the inner break.
                        for (int i = (int)firstRows[j]; i <= ((int)lastRows[j]); i++)
                        {
                            if (i >= view.RowCount)
                            {
                                break;
                            }
                            for (int k = (int)firstCols[j]; k <= ((int)lastCols[j]); k++)
                            {
                                if (k >= view.ColumnCount)
                                {
                                    break;
                                }
                                style = new NamedStyle("", "", baseStyle);
                                if (isFontSet)
                                {
                                    StyleInfo info3 = model.GetCompositeInfo(i, k, -1, null);
                                    style.Font = info3.Font;
                                    if (fontHeight != -1)
                                    {
                                        style.Font.Size = new FontUnit(fontHeight);
                                    }
                                    if (xf.ForeColor != Color.Empty)
                                    {
                                        style.ForeColor = xf.ForeColor;
                                    }
                                }
                                ((IConditionalFormatSupport)model).SetConditionalFormat(i, k, style, equal, expression, expression2);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds each sheet's custom names and cell-range print area to the table as formula text
        /// for export. The key is the name followed by the sheet index, and the value is {sheet
        /// index, name, formula text}.
        /// </summary>
        public bool ExcelGetCustomNames(Hashtable customNames)
        {
            if (customNames == null)
            {
                customNames = new Hashtable();
            }
            int count = spread.Sheets.Count;
            Parser excelTarget = new Parser();
            // Sheets are numbered by their position in spread.Sheets, so the sheet index here is
            // not passed through IndexMap.
            for (short i = 0; i < count; i++)
            {
                SheetView sheet = spread.Sheets[(int)i];

                if (sheet.DataModel is DefaultSheetDataModel)
                {
                    DefaultSheetDataModel dataModel = (DefaultSheetDataModel)sheet.DataModel;
                    IEnumerator enumerator = dataModel.GetCustomNameEnumerator();
                    if (enumerator != null)
                    {
                        // The parser is switched to Excel 12 syntax and pointed at this sheet's
                        // data model before anything is unparsed.
                        excelTarget.IsExcel12 = true;
                        excelTarget.Source = dataModel;
                        while (enumerator.MoveNext())
                        {
                            string current = (string)enumerator.Current;
                            object obj2 = dataModel.GetCustomName(current);
                            CalcEngine.Expression expression = obj2 as CalcEngine.Expression;
                            // Only names that hold an Expression are exported, and a key already
                            // in the table is left alone, so the first entry for each name and
                            // sheet is the one kept.
                            if ((expression != null) && !customNames.Contains(current + i.ToString()))
                            {

                                object[] value = new object[3];
                                value[0] = i;
                                value[1] = current;
                                value[2] = excelTarget.Unparse(expression, 0, 0, false);
                                customNames.Add(current + i.ToString(), value);
                            }
                        }
                       // handle the print range as well
                        if (sheet.PrintInfo != null && sheet.PrintInfo.PrintType == PrintType.CellRange)
                        {
                            // A -1 bound means open-ended: the start becomes 0 and the end becomes
                            // the row or column count. For example, RowStart 2 and RowEnd 5 give a
                            // range 4 rows tall.
                            int r1 = sheet.PrintInfo.RowStart == -1 ? 0 : sheet.PrintInfo.RowStart;
                            int r2 = sheet.PrintInfo.RowEnd == -1 ? sheet.RowCount : sheet.PrintInfo.RowEnd;
                            int c1 = sheet.PrintInfo.ColStart == -1 ? 0 : sheet.PrintInfo.ColStart;
                            int c2 = sheet.PrintInfo.ColEnd == -1 ? sheet.ColumnCount : sheet.PrintInfo.ColEnd;
                            CalcEngine.ExternalRangeExpression expr = new CalcEngine.ExternalRangeExpression(sheet.DataModel, r1, c1, Math.Abs(r2 - r1) + 1, Math.Abs(c2 - c1) + 1);

                            String name = PRINT_AREA;
                            if (!customNames.Contains(name + i.ToString()))
                            {
                                object [] value = new object[3];
                                value[0] = i;
                                value[1] = name;
                                value[2] = excelTarget.Unparse(expr, 0, 0, false);
                                customNames.Add(name + i.ToString(), value);
                            }
                        }                        
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the formula text for a cell, or an empty string when the object is not a calc
        /// Expression; relative references are written relative to row and column.
        /// </summary>
        public string ExcelGetCellFormulaString(object forumla, int row, int column)
        {
            CalcEngine.Expression target = forumla as CalcEngine.Expression;
            if (target == null)
            {
                return string.Empty;
            }
            Parser parser = new Parser();
            return parser.Unparse(target, row, column, false);
        }

        /// <summary>
        /// Gives the default column width in pixels, cast to short, for the XML writer; unlike the
        /// other default-size getters, it does no unit conversion.
        /// </summary>
        public bool ExcelGetDefColWidthXML(short sheet, ref short colWidth)
        {
            colWidth = (short)this.spread.Sheets[sheet].ColumnAxisModel.GetSize(-1);
            return true;
        }

        public bool ExcelXML()
        {
            return true;
        }

        /// <summary>
        /// Turns one XML cell style into a named style. Styles with no name are named "x{sheet
        /// style index}-{id}", and id 0 is made the sheet default.
        /// </summary>
        public bool ExcelSetStyle(ExcelXMLStyle xmlStyle, string name, int id)
        {
            StyleInfo info = this.StyleFromXmlStyle(xmlStyle);
            // Only generated names become the sheet default; a named style with id 0 still gets
            // the parent below but does not change currentSheetDefaultStyleName.
            if (name == null || name.Length == 0)
            {
                name = "x" + this.excelSheetNamedStyleIndex.ToString() + "-" + id;
                if (id == 0)
                {
                    this.currentSheetDefaultStyleName = name;
                }
            }
            NamedStyle value = new NamedStyle(name, null, info);
            if (id == 0)
            {
                value.Parent = "DataAreaDefault";
            }
            // The style is added to the spread's collection, or otherwise to the single sheet's
            // collection; when neither is set, it is dropped.
            if (this.spread != null)
            {
                this.spread.NamedStyles.Add(value);
            }
            else if (this.sheet != null)
            {
                this.sheet.NamedStyles.Add(value);
            }
            return true;
        }

        /// <summary>
        /// Parses a rotation angle and folds values beyond ±90 back into range; text that fails to
        /// parse gives 0.
        /// </summary>
        private double GetAngle(string angleStr)
        {
            double result = 0.0;
            try
            {
                // double.Parse uses the current culture, so a decimal separator that does not
                // match the culture makes the parse fail and the method return 0.
                result = double.Parse(angleStr);
            }
            catch
            {
                return result;
            }
            // Values above 90 become 90 - value, so 135 gives -45; values below -90 become -90 -
            // value, so -120 gives 30.
            if (result > 90.0)
            {
                return (90.0 - result);
            }
            if (result < -90.0)
            {
                return (-90.0 - result);
            }
            return result;
        }
        
        /// <summary>
        /// Builds a StyleInfo from an XML style. It applies the number format first, then the
        /// colors, font, alignment, wrap, borders and lock flag.
        /// </summary>
        private StyleInfo StyleFromXmlStyle(ExcelXMLStyle xmlStyle)
        {
            StyleInfo info = new StyleInfo();
            ExcelXFormat xF = new ExcelXFormat();
            xF.FormatID = xmlStyle.NumFormatId;
            xF.Format = xmlStyle.FormatCode;
            // ParseExcelFormat gets this object as its format handler and fills info from the
            // format id and code; later steps build on the cell type it leaves.
            ParseExcelFormat format = new ParseExcelFormat(this);
            format.Parse(xF, info);
            
            info.BackColor = xmlStyle.BackColor;
            info.ForeColor = xmlStyle.ForeColor;
            if (xmlStyle.Font != null)
            {
                Font font = xmlStyle.Font;
                FontInfo fontInfo = info.Font;
                fontInfo.Bold = font.Bold;
                fontInfo.Italic = font.Italic;
                fontInfo.Name = font.Name;
                fontInfo.Strikeout = font.Strikeout;
                fontInfo.Underline = font.Underline;
                // The font size is given to the Unit in points.
                fontInfo.Size = new FontUnit(new Unit(font.Size, UnitType.Point));
            }

            if (xmlStyle.HorizontalAlignment != null)
            {
                switch (xmlStyle.HorizontalAlignment)
                {
                    case "left":
                        info.HorizontalAlign = HorizontalAlign.Left;
                        break;

                    case "center":
                        info.HorizontalAlign = HorizontalAlign.Center;
                        break;

                    // "centerContinuous" is shown as plain centering; any value not listed gives
                    // NotSet.
                    case "centerContinuous":
                        info.HorizontalAlign = HorizontalAlign.Center;
                        break;

                    case "right":
                        info.HorizontalAlign = HorizontalAlign.Right;
                        break;

                    case "justify":
                        info.HorizontalAlign = HorizontalAlign.Justify;
                        break;

                    default:
                        info.HorizontalAlign = HorizontalAlign.NotSet;
                        break;
                }
            }

            // Vertical "justify" maps to Top and "distributed" to Middle; when no vertical
            // alignment is given, the default is Bottom rather than NotSet.
            if (xmlStyle.VerticalAlignment != null)
            {
                switch (xmlStyle.VerticalAlignment)
                {
                    case "top":
                    case "justify":
                        info.VerticalAlign = VerticalAlign.Top;
                        break;

                    case "center":
                    case "distributed":
                        info.VerticalAlign = VerticalAlign.Middle;
                        break;

                    case "bottom":
                        info.VerticalAlign = VerticalAlign.Bottom;
                        break;

                    default:
                        info.VerticalAlign = VerticalAlign.NotSet;
                        break;
                }
            }
            else
            {
                info.VerticalAlign = VerticalAlign.Bottom;
            }
            // Wrapping is changed only when the style turns it off: a General cell type is created
            // if the format set none, and AllowWrap is cleared on General, Text and Label types.
            if (!xmlStyle.Wrap)
            {
                if (info.CellType == null)
                {
                    info.CellType = new GeneralCellType();
                }
                ICellType cellType = info.CellType;
                if (cellType is GeneralCellType)
                {
                    ((GeneralCellType)cellType).AllowWrap = xmlStyle.Wrap;
                }
                else if (cellType is TextCellType)
                {
                    ((TextCellType)cellType).AllowWrap = xmlStyle.Wrap;
                }
                else if (cellType is LabelCellType)
                {
                    ((LabelCellType)cellType).AllowWrap = xmlStyle.Wrap;
                }
            }
            // Each border side is set only when its IsSet flag is on; sides without the flag keep
            // the new Border's values.
            if (xmlStyle.Border != null)
            {
                Border border = new Border();
                int borderSize = 0;
                if (xmlStyle.Border.Left.IsSet)
                {
                    border.BorderStyleLeft = this.GetBorderStyle(info, xmlStyle.Border.Left.Style, out borderSize);
                    border.BorderColorLeft = xmlStyle.Border.Left.Color;
                    border.BorderSizeLeft = borderSize;
                }
                if (xmlStyle.Border.Top.IsSet)
                {
                    border.BorderStyleTop = this.GetBorderStyle(info, xmlStyle.Border.Top.Style, out borderSize);
                    border.BorderColorTop = xmlStyle.Border.Top.Color;
                    border.BorderSizeTop = borderSize;
                }
                if (xmlStyle.Border.Right.IsSet)
                {
                    border.BorderStyleRight = this.GetBorderStyle(info, xmlStyle.Border.Right.Style, out borderSize);
                    border.BorderColorRight = xmlStyle.Border.Right.Color;
                    border.BorderSizeRight = borderSize;
                }
                if (xmlStyle.Border.Bottom.IsSet)
                {
                    border.BorderStyleBottom = this.GetBorderStyle(info, xmlStyle.Border.Bottom.Style, out borderSize);
                    border.BorderColorBottom = xmlStyle.Border.Bottom.Color;
                    border.BorderSizeBottom = borderSize;
                }
                info.Border = border;
            }
            // The cell's Locked flag follows the style's protection flag.
            info.Locked = xmlStyle.Protect;
            
            return info;
        }

        /// <summary>
        /// Maps a border style code to a web border style and outputs its width through borderSize;
        /// any code not listed gives None with size 0.
        /// </summary>
        private System.Web.UI.WebControls.BorderStyle GetBorderStyle(StyleInfo styleInfo, int xmlStyle, out int borderSize)
        {
            System.Web.UI.WebControls.BorderStyle none = System.Web.UI.WebControls.BorderStyle.None;
            borderSize = 0;
            switch (xmlStyle)
            {
                // Code 0 gives None when the style has a back color and NotSet when it has none,
                // with size 0 in both cases.
                case 0:
                    if (!styleInfo.BackColor.IsEmpty)
                    {
                        return System.Web.UI.WebControls.BorderStyle.None;
                    }
                    return System.Web.UI.WebControls.BorderStyle.NotSet;

                // For example, code 6 returns Double with borderSize 3, and code 7 returns Solid
                // with borderSize 1.
                case 1:
                    borderSize = 2;
                    return System.Web.UI.WebControls.BorderStyle.Solid;

                case 2:
                    borderSize = 3;
                    return System.Web.UI.WebControls.BorderStyle.Solid;

                case 3:
                    borderSize = 2;
                    return System.Web.UI.WebControls.BorderStyle.Dashed;

                case 4:
                    borderSize = 2;
                    return System.Web.UI.WebControls.BorderStyle.Dotted;

                case 5:
                    borderSize = 4;
                    return System.Web.UI.WebControls.BorderStyle.Solid;

                case 6:
                    borderSize = 3;
                    return System.Web.UI.WebControls.BorderStyle.Double;

                case 7:
                    borderSize = 1;
                    return System.Web.UI.WebControls.BorderStyle.Solid;

                case 8:
                    borderSize = 3;
                    return System.Web.UI.WebControls.BorderStyle.Dashed;

                case 9:
                    borderSize = 2;
                    return System.Web.UI.WebControls.BorderStyle.Dashed;

                case 10:
                    borderSize = 3;
                    return System.Web.UI.WebControls.BorderStyle.Dashed;

                case 11:
                    borderSize = 2;
                    return System.Web.UI.WebControls.BorderStyle.Dotted;

                case 12:
                    borderSize = 3;
                    return System.Web.UI.WebControls.BorderStyle.Dotted;

                case 13:
                    borderSize = 3;
                    return System.Web.UI.WebControls.BorderStyle.Dashed;
            }
            return none;
        }

        /// <summary>
        /// Reports the sheet's default row height in points for export.
        /// </summary>
        public bool ExcelGetDefaultRowHeight(short sheet, ref double rowHeight)
        {
            // The sheet is indexed directly without IndexMap, and the pixel size is cast to short
            // before conversion.
            int height = (short)this.spread.Sheets[sheet].RowAxisModel.GetSize(-1);
            if (this.dyPixelsPerInch == -1)
            {
                Bitmap bitmap = new Bitmap(1, 1);
                Graphics graphics = Graphics.FromImage(bitmap);
                this.dyPixelsPerInch = (int)Convert.ToDouble(graphics.DpiY, CultureInfo.InvariantCulture);
                bitmap.Dispose();
                graphics.Dispose();
            }
            // Converts pixels to points at 72 per inch; for example, 20 pixels at 96 DPI gives 20
            // * 72 / 96 = 15 points.
            rowHeight = ((Convert.ToDouble(height, CultureInfo.InvariantCulture) * 72.0) / this.dyPixelsPerInch);
            return true;
        }

        /// <summary>
        /// Sets the sheet's default row height from points, which is the reverse of
        /// ExcelGetDefaultRowHeight.
        /// </summary>
        public bool ExcelSetDefaultRowHeight(short sheet, double height)
        {
            SheetView view = null;
            if (this.spread != null)
            {
                view = this.spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                view = this.sheet;
            }

            if (this.dyPixelsPerInch == -1)
            {
                Bitmap bitmap = new Bitmap(1, 1);
                Graphics graphics = Graphics.FromImage(bitmap);
                this.dyPixelsPerInch = (int)Convert.ToDouble(graphics.DpiY, CultureInfo.InvariantCulture);
                bitmap.Dispose();
                graphics.Dispose();
            }
            // For example, 15 points at 96 DPI gives 15 * 96 / 72 = 20 pixels; Convert.ToInt32
            // rounds the result to the nearest whole number, with halves going to the even one.
            double num = (Convert.ToDouble(height, CultureInfo.InvariantCulture) * this.dyPixelsPerInch) / 72.0;
            int size = Convert.ToInt32(num, CultureInfo.InvariantCulture);
            view.RowAxisModel.SetSize(-1, size);
            return true;
        }

        /// <summary>
        /// For example, a default size of 64 pixels is reported as 64 * 72 / 96 = 48.
        /// </summary>
        public bool ExcelGetDefColWidth(short sheet, ref double colWidth)
        {
            // The width goes out in points at 96 pixels an inch, as the caller reads it.
            colWidth = (this.spread.Sheets[sheet].ColumnAxisModel.GetSize(-1) * 72.0) / 96.0;
            return true;
        }

        /// <summary>
        /// Sets the default column size from points at a fixed 96 pixels per inch, the reverse of
        /// ExcelGetDefColWidth; for example, 48 points gives 64 pixels.
        /// </summary>
        public bool ExcelSetDefColWidth(short sheet, double width)
        {
            if (this.spread != null)
            {
                this.spread.Sheets[IndexMap(sheet)].ColumnAxisModel.SetSize(-1, Convert.ToInt32((width * 96.0) / 72.0));
            }
            else
            {
                this.sheet.ColumnAxisModel.SetSize(-1, Convert.ToInt32((width * 96.0) / 72.0));
            }
            return true;
        }

        /// <summary>
        /// Gets the axis entries from ExcelGetAxisInfo and then converts each size in place to a
        /// double: row sizes are divided by 1440, multiplied by 72 and divided by the DPI, and
        /// column sizes are treated as pixels and turned into points.
        /// </summary>
        public bool ExcelGetAxisInfoXml(short sheet, ArrayList indexList, ArrayList sizeList, ArrayList hiddenList, ArrayList styleIndexList, ArrayList isStyleFormattedList, bool rowAxis)
        {
            int num = 0;
            // The count returned through the ref parameter is not used here; only the lists and
            // the success flag matter.
            bool flag = this.ExcelGetAxisInfo(sheet, indexList, sizeList, hiddenList, styleIndexList, isStyleFormattedList, rowAxis, ref num);
            for (int i = 0; i < sizeList.Count; i++)
            {
                int num3 = (int)sizeList[i];
                if (rowAxis)
                {
                    double num4 = Convert.ToDouble(num3, CultureInfo.InvariantCulture);
                    num4 = ((72.0 * num4) / 1440.0) / this.dyPixelsPerInch;
                    sizeList[i] = num4;
                }
                else
                {
                    // The horizontal DPI is read and cached here, the first time a column size is
                    // converted.
                    if (this.dxPixelsPerInch == -1)
                    {
                        Bitmap bitmap = new Bitmap(1, 1);
                        Graphics graphics = Graphics.FromImage(bitmap);
                        this.dxPixelsPerInch = (int)Convert.ToDouble(graphics.DpiX, CultureInfo.InvariantCulture);
                        bitmap.Dispose();
                        graphics.Dispose();
                    }
                    double num5 = Convert.ToDouble(num3, CultureInfo.InvariantCulture);
                    // For example, a 64-pixel column at 96 DPI becomes 64 * 72 / 96 = 48.
                    num5 = (num5 * 72.0) / this.dxPixelsPerInch;
                    sizeList[i] = num5;
                }
            }
            return flag;
        }

        /// <summary>
        /// Applies a column record's style, hidden flag and width to a range of columns. A range
        /// that covers the whole sheet is set on the default column instead.
        /// </summary>
        public bool ExcelSetColInfo(short sheet, int colFirst, int colLast, int styleId, double width, bool hidden, byte outlineLevel, bool collapsed, bool needExtend)
        {
            SheetView view = null;
            NamedStyle theStyle = null;
            int num = 0;
            
            if (this.spread != null)
            {
                view = this.spread.Sheets[IndexMap(sheet)];
            }
            else
            {
                view = this.sheet;
            }

            // If the range goes past the sheet, the sheet grows to colLast + 1 when needExtend is
            // set; otherwise colLast is clipped to the last column.
            if (colLast >= view.ColumnCount)
            {
                if (!needExtend)
                {
                    colLast = view.ColumnCount - 1;
                }
                else
                {
                    view.deserializing = false;
                    view.ColumnCount = colLast + 1;
                    view.deserializing = true;
                }
            }
            
            // The loop end is also clipped to the data model's column count, which can differ from
            // the view's.
            num = Math.Min(view.DataModel.ColumnCount - 1, colLast);
            bool flag = false;
            // A range that starts at column 0 and reaches the last column is treated as applying
            // to the whole sheet, so the style, visibility and width go on the default column (-1)
            // instead of on each column.
            if (num == (view.DataModel.ColumnCount - 1) && colFirst == 0)
            {
                flag = true;
            }
            // The style is found by the same "x{sheet style index}-{id}" name that ExcelSetXF and
            // ExcelSetStyle use; the name built here is never empty, so a loaded spread's
            // collection is always searched.
            string name = "x" + this.excelSheetNamedStyleIndex.ToString() + "-" + styleId;
            if (((name != null) && (name.Length > 0)) && (this.spread != null))
            {
                theStyle = this.spread.NamedStyles.Find(name);
            }
            else
            {
                theStyle = this.sheet.NamedStyles.Find(name); 
            }

            ISheetStyleModel model = view.StyleModel; 
            // For example, on a sheet whose last data column is 99, columns 0 to 99 take this
            // branch and columns 0 to 98 go column by column.
            if (flag)
            {
                // The style is set even when the lookup found nothing, so a missing name sets null
                // at that level.
                model.SetDirectInfo(-1, -1, theStyle);
                if (hidden)
                {
                    view.ColumnAxisModel.SetVisible(-1, false);
                }
                // A width of -1 leaves the width unchanged; other widths are rounded to whole
                // units with Convert.ToInt32 before they are applied.
                if (width != -1.0)
                {
                    view.SetColumnWidth(-1, Convert.ToInt32(width));
                }
            }
            else
            {
                // Each column in the range gets the style at column level (row -1), so single
                // cells with their own style keep it.
                for (int i = colFirst; i <= num; i++)
                {
                    model.SetDirectInfo(-1, i, theStyle);
                    if (hidden)
                    {
                        view.ColumnAxisModel.SetVisible(i, false);
                    }
                    if (width != -1.0)
                    {
                        view.SetColumnWidth(i, Convert.ToInt32(width));
                    }
                }
            }
            
            return true;
        }
    }
}
