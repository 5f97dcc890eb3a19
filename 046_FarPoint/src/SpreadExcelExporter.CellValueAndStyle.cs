/*
 * Turns one Spread cell into what the Excel export writes: a plain value, an optional formula
 * expression and the index of a registered style. ResolveCellValueAndStyle reads the value from
 * the data model or a bound column header and the formula from the expression support. It then
 * resolves the composite style, narrows an outer range border to the cell's own edges, converts
 * the value by cell type and hands the style to AddStyle. TryCreateCellType and CreateDateCellType
 * apply the same date and number format rules as static helpers, with DefaultDateFormatCellType as
 * a cached fallback. HasCellContent repeats the first lookups as a yes/no test that stops at the
 * first sign of content.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Resolves one cell into its export value, formula and style index. exportedStyle stays -1
    /// unless a style is resolved and registered. viewRow and viewColumn address sheetData and
    /// sheetStyle, while modelRow and modelColumn are the offsets handed to OffsetExpression.
    /// currenAlt serves both as the alternating-row counter and as the row passed to the table
    /// header and total checks. The useModelRow, useModelColumn and useReport switches select
    /// header and footer behaviour.
    /// </summary>
    internal void ResolveCellValueAndStyle(SheetView sv, int viewRow, int viewColumn, CellRange outerBorderRange, IBorder outerBorder, ISheetStyleModel sheetStyle, ISheetDataModel sheetData, int modelRow, int modelColumn, bool useModelColumn, bool useModelRow, bool useReportHeaderColumn, bool useReportFooterColumn, bool checkCellFlag, bool checkExpression, bool checkValue, bool checkStyle, ArrayList checkedCell, out object value, out object formulaValue, out int exportedStyle, int currenAlt)
    {
        // container holds the cell's formatter, renderer and editor while a table header or total
        // cell is switched to a TextCellType. flag records that they must be put back onto the
        // style before AddStyle.
        CompositeCellType container = null;
        bool flag = false;
        IExpressionSupport expressionSupport = sv.DataModel as IExpressionSupport;
        IDataSourceSupport dataSourceSupport = sv.DataModel as IDataSourceSupport;
        // num is the key looked up in checkedCell and num2 the column given to the table checks.
        // Both are taken before viewColumn may be remapped below.
        int num = viewColumn + modelColumn;
        int num2 = viewColumn;
        // In report-header mode the incoming column is a view column, so it is mapped to the model
        // column before the data and style models are read. For example, if view column 0 shows
        // model column 3, every later read uses 3.
        if (useReportHeaderColumn && !useModelColumn)
        {
            viewColumn = sv.GetModelColumnFromViewColumn(viewColumn);
        }
        bool flag2 = false;
        bool flag3 = false;
        // flag4 records whether the sheet has a background image; it is passed to AddStyle when
        // the style is registered.
        bool flag4 = sv.GetBackgroundImage(true) != null;
        value = null;
        formulaValue = null;
        StyleInfo style = null;
        exportedStyle = -1;
        // A GroupStyleModel wraps another style model, so its Target is tried when the sheet style
        // is not a WorksheetStyleModel itself. expandedStyle stays null for any other model, and
        // the generic GetDirectInfo check is used instead.
        WorksheetStyleModel expandedStyle = sheetStyle as WorksheetStyleModel;
        if (expandedStyle == null && sheetStyle is GroupStyleModel)
        {
            expandedStyle = ((GroupStyleModel)sheetStyle).Target as WorksheetStyleModel;
        }
        // flag3 marks data-bound content: either this column is bound, or the sheet is grouped and
        // the grouped model has a data source.
        if (dataSourceSupport != null && dataSourceSupport.IsColumnBound(viewColumn))
        {
            flag3 = true;
        }
        if (sv.DataModel is GroupDataModel)
        {
            GroupDataModel groupDataModel = (GroupDataModel)sv.DataModel;
            IDataSourceSupport dataSourceSupport2 = groupDataModel.TargetModel as IDataSourceSupport;
            if (dataSourceSupport2 != null && dataSourceSupport2.DataSource != null)
            {
                flag3 = true;
            }
        }
        // For a bound column in header-row mode with checkCellFlag set, the value is the column
        // header text. The model column is therefore turned back into a view column for
        // GetColumnHeaderCell. All other cases read the cell from sheetData.
        if (!useModelColumn && useModelRow && checkCellFlag && flag3)
        {
            value = sv.GetColumnHeaderCell<object>(viewRow, sv.GetViewColumnFromModelColumn(viewColumn));
        }
        else
        {
            value = sheetData.GetValue(viewRow, viewColumn);
        }
        // flag5 is true when the sheet holds at least one table; flag6 later records whether a
        // style was found.
        bool flag5 = sv.TableViewManager.Count > 0;
        bool flag6 = false;
        // Footer cells skip formula and style resolution entirely, so style stays null for them
        // and the footer branch after this block handles their value.
        if (!useReportFooterColumn)
        {
            // Formulas are only read for ordinary cells, not for header rows or columns.
            if (!useModelColumn && !useModelRow && expressionSupport != null)
            {
                // In Standard mode with tables present, the expression is converted and then its
                // table references are rewritten by TableUtils.ConvertTableReferences.
                if (ExportMode == ExportMode2.Standard && flag5)
                {
                    formulaValue = TableUtils.ConvertTableReferences(null, viewRow, viewColumn, ConvertFormulaToExpression(expressionSupport.GetExpression(viewRow, viewColumn) as SheetExpression, viewRow, viewColumn, sheetData), true, null, new ConvertTableToRangeEventArgs(-1, -1), false, false);
                }
                else
                {
                    formulaValue = expressionSupport.GetExpression(viewRow, viewColumn);
                }
                // A SheetExpression left by either branch is converted with
                // ConvertFormulaToExpression; other expression types pass through as they are.
                if (formulaValue is SheetExpression)
                {
                    formulaValue = ConvertFormulaToExpression(formulaValue as SheetExpression, viewRow, viewColumn, sheetData);
                }
            }
            // A cell with no value and no formula still counts as having content if it carries a
            // direct style of its own. In header-row mode it also counts if its key num is listed
            // in checkedCell. flag2 records this. With checkValue set the test is skipped, because
            // every cell is then styled.
            if (!checkValue && formulaValue == null && value == null)
            {
                if (expandedStyle != null)
                {
                    if (expandedStyle.HasDirectStyleInfo(viewRow, viewColumn))
                    {
                        flag2 = true;
                    }
                }
                else if (sheetStyle.GetDirectInfo(viewRow, viewColumn, null) != null)
                {
                    flag2 = true;
                }
                if (useModelRow && !useModelColumn && checkedCell.Contains(num))
                {
                    flag2 = true;
                }
            }
            // Cells with content get the full composite style. With checkExpression the
            // alternating-row index is currenAlt modulo AltRowCount: currenAlt 5 with 2
            // alternating rows gives index 1. Otherwise -1 is passed.
            if (checkValue || flag2 || formulaValue != null || value != null)
            {
                if (checkExpression)
                {
                    style = sheetStyle.GetCompositeInfo(viewRow, viewColumn, currenAlt % sheetStyle.AltRowCount, null);
                }
                else
                {
                    style = sheetStyle.GetCompositeInfo(viewRow, viewColumn, -1, null);
                }
            }
            else
            {
                StyleInfo styleInfo = sheetStyle.GetDirectInfo(-1, viewColumn, null);
                if (styleInfo != null && (checkStyle || styleInfo.CellType is HyperLinkCellType))
                {
                    if (checkExpression)
                    {
                        style = sheetStyle.GetCompositeInfo(viewRow, viewColumn, currenAlt % sheetStyle.AltRowCount, null);
                    }
                    else
                    {
                        style = sheetStyle.GetCompositeInfo(viewRow, viewColumn, -1, null);
                    }
                }
            }
            flag6 = (style != null);
            // Table handling applies only to ordinary cells. Header cells, and total cells without
            // a formula, have their cell type swapped for a TextCellType while the value is
            // converted. The original formatter, renderer and editor are kept in container for
            // later.
            if (!useModelColumn && !useModelRow)
            {
                if (flag5 && flag6)
                {
                    if (sv.IsTableHeaderCell(currenAlt, num2) || (sv.IsTableTotalCell(currenAlt, num2) && formulaValue == null))
                    {
                        container = new CompositeCellType(style.Formatter, style.Renderer, style.Editor);
                        flag = true;
                        style.CellType = new TextCellType();
                    }
                }
                // In optimized mode a table total cell's formula is dropped and its displayed text
                // exported instead. If a style exists, it gets the same TextCellType swap as
                // above.
                if (flag5 && formulaValue != null && this.IsOptimized && sv.IsTableTotalCell(currenAlt, num2))
                {
                    formulaValue = null;
                    value = sv.GetDisplayText(currenAlt, num2);
                    if (flag6)
                    {
                        container = new CompositeCellType(style.Formatter, style.Renderer, style.Editor);
                        flag = true;
                        style.CellType = new TextCellType();
                    }
                }
            }
            // With an outer border, the style is rebuilt from a fresh composite style and given
            // only the border sides on the range's outer edge, so inner cells get no sides from
            // it. For a range with Row 2 and RowCount 3, the top side goes to row 2 and the bottom
            // side to row 4. For the three known border types this replaces any style found above,
            // even for an empty cell.
            if (outerBorderRange != null && outerBorder != null)
            {
                StyleInfo compositeInfo = sheetStyle.GetCompositeInfo(viewRow, viewColumn, checkExpression ? currenAlt % sheetStyle.AltRowCount : -1, null);
                if (outerBorder is ComplexBorder)
                {
                    ComplexBorderSide left = null;
                    ComplexBorderSide top = null;
                    ComplexBorderSide right = null;
                    ComplexBorderSide bottom = null;
                    ComplexBorder complexBorder = (ComplexBorder)outerBorder;
                    // A ComplexBorder side is kept only if it lies on the matching edge, has a
                    // non-zero width and is drawn. The diagonal settings are copied unchanged to
                    // every cell of the range.
                    if (viewRow == outerBorderRange.Row && complexBorder.Top.Width != 0 && complexBorder.Top.Draw)
                    {
                        top = complexBorder.Top;
                    }
                    if (viewRow == outerBorderRange.Row + outerBorderRange.RowCount - 1 && complexBorder.Bottom.Width != 0 && complexBorder.Bottom.Draw)
                    {
                        bottom = complexBorder.Bottom;
                    }
                    if (viewColumn == outerBorderRange.Column && complexBorder.Left.Width != 0 && complexBorder.Left.Draw)
                    {
                        left = complexBorder.Left;
                    }
                    if (viewColumn == outerBorderRange.Column + outerBorderRange.ColumnCount - 1 && complexBorder.Right.Width != 0 && complexBorder.Right.Draw)
                    {
                        right = complexBorder.Right;
                    }
                    style = new StyleInfo(compositeInfo)
                    {
                        Border = new ComplexBorder(left, top, right, bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown)
                    };
                }
                else if (outerBorder is DoubleLineBorder)
                {
                    DoubleLineBorder doubleLineBorder = (DoubleLineBorder)outerBorder;
                    bool top2 = false;
                    bool bottom2 = false;
                    bool right2 = false;
                    bool left2 = false;
                    // Double-line and single-line borders carry only on/off flags per side, so
                    // each side is switched on only for cells on that edge; colour, and thickness
                    // for LineBorder, are copied from the outer border.
                    if (viewRow == outerBorderRange.Row && doubleLineBorder.Top)
                    {
                        top2 = true;
                    }
                    if (viewRow == outerBorderRange.Row + outerBorderRange.RowCount - 1 && doubleLineBorder.Bottom)
                    {
                        bottom2 = true;
                    }
                    if (viewColumn == outerBorderRange.Column && doubleLineBorder.Left)
                    {
                        left2 = true;
                    }
                    if (viewColumn == outerBorderRange.Column + outerBorderRange.ColumnCount - 1 && doubleLineBorder.Right)
                    {
                        right2 = true;
                    }
                    style = new StyleInfo(compositeInfo)
                    {
                        Border = new DoubleLineBorder(doubleLineBorder.Color, left2, top2, right2, bottom2)
                    };
                }
                else if (outerBorder is LineBorder)
                {
                    LineBorder lineBorder = (LineBorder)outerBorder;
                    bool top3 = false;
                    bool bottom3 = false;
                    bool left3 = false;
                    bool right3 = false;
                    if (viewRow == outerBorderRange.Row && lineBorder.Top)
                    {
                        top3 = true;
                    }
                    if (viewRow == outerBorderRange.Row + outerBorderRange.RowCount - 1 && lineBorder.Bottom)
                    {
                        bottom3 = true;
                    }
                    if (viewColumn == outerBorderRange.Column && lineBorder.Left)
                    {
                        left3 = true;
                    }
                    if (viewColumn == outerBorderRange.Column + outerBorderRange.ColumnCount - 1 && lineBorder.Right)
                    {
                        right3 = true;
                    }
                    style = new StyleInfo(compositeInfo)
                    {
                        Border = new LineBorder(lineBorder.Color, lineBorder.Thickness, left3, top3, right3, bottom3)
                    };
                }
                else
                {
                    // For any other border type, the style found earlier is only copied into a new
                    // StyleInfo.
                    StyleInfo styleInfo2 = new StyleInfo(style);
                    style = styleInfo2;
                }
            }
            // In header rows or columns, a style with no cell type gets a word-wrapping
            // GeneralCellType. The exception is a renderer that supports word wrap and has it
            // turned off.
            if ((useModelRow || useModelColumn) && style != null && style.CellType == null)
            {
                bool flag7 = true;
                if (style.Renderer is IWordWrapSupport && !((IWordWrapSupport)style.Renderer).WordWrap)
                {
                    flag7 = false;
                }
                if (flag7)
                {
                    GeneralCellType generalCellType = new GeneralCellType();
                    generalCellType.WordWrap = true;
                    style.CellType = generalCellType;
                }
            }
        }
        // flag8 marks values to be treated as numbers. A string value with flag8 set is parsed
        // into a double near the end of this method.
        bool flag8 = false;
        if (style != null)
        {
            // Header text containing a line feed forces word wrap on a missing or GeneralCellType
            // cell type; other cell types are left as they are.
            if (useModelColumn || useModelRow)
            {
                string text = value as string;
                if (text != null && text.IndexOf("\n") != -1)
                {
                    if (style.CellType == null)
                    {
                        style.CellType = new GeneralCellType();
                        ((GeneralCellType)style.CellType).WordWrap = true;
                    }
                    else if (style.CellType is GeneralCellType)
                    {
                        ((GeneralCellType)style.CellType).WordWrap = true;
                    }
                }
            }
            bool formatApplied = false;
            // This path applies only when the formatter is exactly GeneralCellType, not a
            // subclass, and has no FormatString. formatApplied then skips the cell-type-specific
            // conversions below.
            if (value != null && style.Formatter != null && style.Formatter.GetType() == typeof(GeneralCellType))
            {
                GeneralCellType generalCellType2 = (GeneralCellType)style.Formatter;
                if (string.IsNullOrEmpty(generalCellType2.FormatString))
                {
                    formatApplied = true;
                    // Dates, TimeSpans and date-formatted general cells get a new date
                    // GeneralCellType. It uses the formatter's parse format if there is one,
                    // otherwise the general pattern "g" with the current culture. The new type
                    // goes onto a copy of the style, so the StyleInfo object resolved above is not
                    // modified.
                    if ((value is DateTime && generalCellType2.NumberFormat == null) || generalCellType2.IsDateFormat || value is TimeSpan)
                    {
                        GeneralCellType generalCellType3 = new GeneralCellType();
                        generalCellType3.IsDateFormat = true;
                        IFormatProvider dateTimeFormat = null;
                        string empty = null;
                        generalCellType2.GetParseFormat(-1, -1, ref empty, ref dateTimeFormat);
                        if (empty != null && empty.Length > 0)
                        {
                            generalCellType3.FormatString = empty;
                            generalCellType3.DateTimeFormat = (DateTimeFormatInfo)dateTimeFormat;
                        }
                        else
                        {
                            generalCellType3.FormatString = "g";
                            generalCellType3.DateTimeFormat = DateTimeFormatInfo.CurrentInfo;
                        }
                        if (style.CellType is IShrinkToFitSupport)
                        {
                            generalCellType3.ShrinkToFit = ((IShrinkToFitSupport)style.CellType).ShrinkToFit;
                        }
                        StyleInfo styleInfo = new StyleInfo(style);
                        styleInfo.CellType = generalCellType3;
                        style = styleInfo;
                        flag8 = true;
                    }
                    else if (value is string)
                    {
                        // An empty string with no formula is given an empty StringExpression as
                        // formulaValue, so the cell carries an explicit empty-text expression
                        // instead of no formula.
                        if (formulaValue == null && ((string)value).Length == 0)
                        {
                            formulaValue = new StringExpression(string.Empty);
                        }
                    }
                    else
                    {
                        // Other values are numeric candidates. flag8 is set when value.ToString()
                        // parses with NumberStyles.Any in the current culture, e.g. 12.5 on en-US.
                        // A new GeneralCellType keeps wrap, orientation, rotation and
                        // shrink-to-fit from the current cell type and gets a number format below.
                        double num3 = 0.0;
                        flag8 = double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.CurrentCulture.NumberFormat, out num3);
                        if (string.IsNullOrEmpty(generalCellType2.FormatString))
                        {
                            GeneralCellType generalCellType4 = new GeneralCellType();
                            StyleInfo styleInfo2 = new StyleInfo(style);
                            IFormatProvider numberFormat = null;
                            string empty2 = string.Empty;
                            GeneralCellType generalCellType5 = style.CellType as GeneralCellType;
                            if (generalCellType5 != null)
                            {
                                generalCellType4.WordWrap = generalCellType5.WordWrap;
                                generalCellType4.TextOrientation = generalCellType5.TextOrientation;
                                generalCellType4.TextRotationAngle = generalCellType5.TextRotationAngle;
                            }
                            if (style.CellType is IShrinkToFitSupport)
                            {
                                generalCellType4.ShrinkToFit = ((IShrinkToFitSupport)style.CellType).ShrinkToFit;
                            }
                            generalCellType4.IsDateFormat = false;
                            styleInfo2.CellType = generalCellType4;
                            generalCellType2.GetParseFormat(-1, -1, ref empty2, ref numberFormat);
                            // Format precedence: first the formatter's parse format. Next comes
                            // "n" with a clone of its NumberFormat, when the value parsed and a
                            // NumberFormat is set. Otherwise "g" with the current culture's
                            // NumberFormatInfo is used.
                            if (empty2 != null && empty2.Length > 0)
                            {
                                generalCellType4.FormatString = empty2;
                                generalCellType4.NumberFormat = (NumberFormatInfo)numberFormat;
                            }
                            else if (flag8 && generalCellType2.NumberFormat != null)
                            {
                                generalCellType4.FormatString = "n";
                                generalCellType4.NumberFormat = (NumberFormatInfo)generalCellType2.NumberFormat.Clone();
                            }
                            else
                            {
                                generalCellType4.FormatString = "g";
                                generalCellType4.NumberFormat = NumberFormatInfo.CurrentInfo;
                            }
                            style = styleInfo2;
                        }
                    }
                }
            }
            // The cell-type conversions run only when the general-formatter path above did not
            // apply.
            if (!formatApplied)
            {
                ICellType cellType = style.CellType;
                // Formatters that ask for formatted export, and text cells with a password
                // character, export the formatter's output instead of the raw value.
                if ((style.CellType is IFormatter2 && ((IFormatter2)style.CellType).ShouldExportFormattedValue) || (style.CellType is TextCellType && ((TextCellType)style.CellType).PasswordChar != '\0'))
                {
                    value = style.Formatter.Format(value);
                }
                else if (cellType != null)
                {
                    // Currency, number, percent and date-time cell types mark the value as
                    // numeric, so a numeric string becomes a double later.
                    if (cellType is CurrencyCellType || cellType is NumberCellType || cellType is PercentCellType || cellType is IDateTimeCellType)
                    {
                        flag8 = true;
                    }
                    // A cell type that is exactly GeneralCellType keeps its value; each other
                    // known cell type maps its value into what is stored in the sheet.
                    if (!(cellType.GetType() == typeof(GeneralCellType)))
                    {
                        if (cellType is HyperLinkCellType)
                        {
                            // A hyperlink cell exports its Link instead of the cell value.
                            value = ((HyperLinkCellType)cellType).Link;
                        }
                        else if (cellType is CheckBoxCellType)
                        {
                            // Check boxes need a bool, so null becomes false. A value converting
                            // to 0 or 1 becomes false or true, tried first through Int16 and then
                            // through Double if that throws. For example, "1" becomes true and 0.0
                            // becomes false, while 2 or "yes" are left unchanged.
                            if (!(value is bool))
                            {
                                if (value == null)
                                {
                                    value = false;
                                }
                                else
                                {
                                    try
                                    {
                                        short num4 = Convert.ToInt16(value);
                                        if (num4 == 0)
                                        {
                                            value = false;
                                        }
                                        else if (num4 == 1)
                                        {
                                            value = true;
                                        }
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            double num5 = Convert.ToDouble(value);
                                            if (num5 == 0.0)
                                            {
                                                value = false;
                                            }
                                            else if (num5 == 1.0)
                                            {
                                                value = true;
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
                                ComboBoxCellType comboBoxCellType = (ComboBoxCellType)cellType;
                                // With index editor values, a string is exported as an item index.
                                // Digits are parsed in base 10, so "2" becomes 2; failing that,
                                // the index of the matching item text is used. An unknown string
                                // becomes null, and non-string values pass through.
                                if (comboBoxCellType.EditorValue == EditorValue.Index)
                                {
                                    if (value is string)
                                    {
                                        try
                                        {
                                            value = Convert.ToInt32((string)value, 10);
                                            flag8 = true;
                                        }
                                        catch
                                        {
                                            bool flag9 = false;
                                            for (int i = 0; i < comboBoxCellType.Items.Length; i++)
                                            {
                                                if (((string)value).Equals(comboBoxCellType.Items[i]))
                                                {
                                                    value = i;
                                                    flag9 = true;
                                                    flag8 = true;
                                                    break;
                                                }
                                            }
                                            if (!flag9)
                                            {
                                                value = null;
                                            }
                                        }
                                    }
                                }
                                else if (comboBoxCellType.EditorValue == EditorValue.String)
                                {
                                    // With string editor values, a string that is not an item text
                                    // is tried as a base-10 index and replaced by that item, so
                                    // "1" becomes Items[1]. Parse or range errors leave it
                                    // unchanged. A non-string value is matched through ToString
                                    // against ItemData and replaced by the item at the same
                                    // position.
                                    if (value is string)
                                    {
                                        bool flag10 = false;
                                        for (int j = 0; j < comboBoxCellType.Items.Length; j++)
                                        {
                                            if (((string)value).Equals(comboBoxCellType.Items[j]))
                                            {
                                                flag10 = true;
                                                break;
                                            }
                                        }
                                        if (!flag10)
                                        {
                                            int index = -1;
                                            try
                                            {
                                                index = Convert.ToInt32((string)value, 10);
                                                value = comboBoxCellType.Items[index];
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    else
                                    {
                                        string text2 = value.ToString();
                                        for (int k = 0; k < comboBoxCellType.ItemData.Length; k++)
                                        {
                                            if (text2 != null && text2.Equals(comboBoxCellType.ItemData[k]))
                                            {
                                                value = comboBoxCellType.Items[k];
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
                                ListBoxCellType listBoxCellType = (ListBoxCellType)cellType;
                                // List boxes follow the same index and string rules as combo
                                // boxes. The difference is that a non-string value in string mode
                                // is used directly as an item index. That cast succeeds only for a
                                // boxed int, and a failing cast or lookup leaves the value
                                // unchanged.
                                if (listBoxCellType.EditorValue == EditorValue.Index)
                                {
                                    if (value is string)
                                    {
                                        try
                                        {
                                            value = Convert.ToInt32((string)value, 10);
                                            flag8 = true;
                                        }
                                        catch
                                        {
                                            bool flag11 = false;
                                            for (int l = 0; l < listBoxCellType.Items.Length; l++)
                                            {
                                                if (listBoxCellType.Items[l].Equals((string)value))
                                                {
                                                    value = l;
                                                    flag11 = true;
                                                    flag8 = true;
                                                    break;
                                                }
                                            }
                                            if (!flag11)
                                            {
                                                value = null;
                                            }
                                        }
                                    }
                                }
                                else if (listBoxCellType.EditorValue == EditorValue.String)
                                {
                                    if (value is string)
                                    {
                                        bool flag12 = false;
                                        for (int m = 0; m < listBoxCellType.Items.Length; m++)
                                        {
                                            if (listBoxCellType.Items[m].Equals((string)value))
                                            {
                                                flag12 = true;
                                                break;
                                            }
                                        }
                                        if (!flag12)
                                        {
                                            int index2 = -1;
                                            try
                                            {
                                                index2 = Convert.ToInt32((string)value, 10);
                                                value = listBoxCellType.Items[index2];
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
                                            value = listBoxCellType.Items[(int)value];
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        else if (style.CellType is RichTextCellType)
                        {
                            // Rich text is exported as plain text: the RTF string is loaded into a
                            // temporary RichTextBox and its Text taken. An empty result becomes
                            // null. Any exception, such as a non-string value or invalid RTF,
                            // leaves the value unchanged.
                            if (value != null)
                            {
                                try
                                {
                                    RichTextBox richTextBox = new RichTextBox();
                                    richTextBox.Rtf = (string)value;
                                    richTextBox.Multiline = ((RichTextCellType)style.CellType).Multiline;
                                    if (richTextBox.Text != null && richTextBox.Text.Length > 0)
                                    {
                                        value = richTextBox.Text;
                                    }
                                    else
                                    {
                                        value = null;
                                    }
                                    richTextBox.Dispose();
                                }
                                catch
                                {
                                }
                            }
                        }
                        else if (style.CellType is ImageCellType)
                        {
                            // Image cells export no value.
                            value = null;
                        }
                        else if (style.CellType is BarCodeCellType)
                        {
                            // Bar code text that parses as a number in the current culture is
                            // exported as a double, so "12345" becomes 12345.0.
                            if (value != null && value is string)
                            {
                                try
                                {
                                    double num6 = 0.0;
                                    bool flag13 = double.TryParse((string)value, out num6);
                                    if (flag13)
                                    {
                                        value = num6;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        else if (style.CellType is IOOXmlSupport)
                        {
                            // A cell type that supplies its own Excel value through IOOXmlSupport
                            // overrides the cell value, as long as that value is not null.
                            IOOXmlSupport iooxmlSupport = style.CellType as IOOXmlSupport;
                            if (iooxmlSupport != null && iooxmlSupport.ExcelGetValue != null)
                            {
                                value = iooxmlSupport.ExcelGetValue;
                            }
                        }
                    }
                }
            }
            // Final normalisation: flagged numeric strings become doubles, so "1,234.5" on en-US
            // gives 1234.5, while unparsable text stays a string. Every primitive number becomes a
            // double, with infinity and NaN dropped to null. DateTime and TimeSpan pass through
            // unchanged.
            if (flag8 && value is string)
            {
                double num7 = 0.0;
                bool flag14 = double.TryParse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture.NumberFormat, out num7);
                if (flag14)
                {
                    value = num7;
                }
            }
            else if (value is float || value is double || value is decimal || value is sbyte || value is short || value is int || value is long || value is byte || value is ushort || value is uint || value is ulong)
            {
                double num8 = Convert.ToDouble(value);
                if (double.IsInfinity(num8) || double.IsNaN(num8))
                {
                    value = null;
                }
                else
                {
                    value = num8;
                }
            }
            else if (!(value is DateTime) && !(value is TimeSpan))
            {
                // GrapeCity calc errors are mapped to FarPoint errors. Any other object that is
                // not a FarPoint error, a string or a bool is exported as its ToString text.
                if (value is GrapeCity.CalcEngine.CalcError)
                {
                    value = ValueConverter.ToFarPointError((GrapeCity.CalcEngine.CalcError)value);
                }
                else if (!(value is FarPoint.CalcEngine.CalcError) && !(value is string) && !(value is bool) && value != null)
                {
                    value = value.ToString();
                }
            }
            // The formula, which may be null or an empty StringExpression, goes through
            // OffsetExpression with the modelColumn and modelRow offsets.
            formulaValue = OffsetExpression((Expression)formulaValue, modelColumn, modelRow);
            // Table header and total cells get their original formatter, renderer and editor back
            // in a CompositeCellType, so the registered style keeps them. It is marked multiline
            // when the text contains a carriage return or line feed.
            if (flag)
            {
                if (value is string && ((string)value).IndexOfAny(new char[]
				{
					'\r',
					'\n'
				}) >= 0)
                {
                    container.Multiline = true;
                }
                style.CellType = container;
            }
            // The style is registered with the background-image flag and its index returned. This
            // is the only place exportedStyle becomes something other than -1.
            exportedStyle = AddStyle(style, flag4);
        }
        else if (useReportFooterColumn && value != null)
        {
            // Footer values bypass style handling. Numbers become doubles, dates become OLE
            // automation serials, and TimeSpans become day counts.
            if (value is int || value is short || value is float || value is double || value is decimal || value is long || value is uint || value is ushort || value is ulong)
            {
                value = Convert.ToDouble(value);
            }
            else if (value is DateTime)
            {
                value = ((DateTime)value).ToOADate();
            }
            else if (value is TimeSpan)
            {
                value = ((TimeSpan)value).TotalDays;
            }
            else if (value is FarPoint.CalcEngine.CalcError)
            {
                // Unlike the styled path, which keeps the FarPoint error object, footer values
                // turn it into its text.
                value = ((FarPoint.CalcEngine.CalcError)value).ToString();
            }
            else if (!(value is string) && !(value is bool) && value != null)
            {
                value = value.ToString();
            }
            // Footer cells never export a formula or a style.
            formulaValue = null;
            exportedStyle = -1;
        }
        // Excel's 1900 date system counts a 29 February 1900 that DateTime does not have, and
        // dates before March 1900 are moved back one day to match. For example, 15 January 1900 is
        // exported as 14 January 1900. The shift happens only while hasPendingStyles is false.
        if (value is DateTime && !this.hasPendingStyles)
        {
            DateTime dateTime = (DateTime)value;
            if (dateTime.Year == 1900 && dateTime.Month < 3)
            {
                value = dateTime.AddDays(-1.0);
            }
        }
    }

    /// <summary>
    /// Fallback date cell type used by TryCreateCellType when no format string is available:
    /// general pattern "g" with the current culture's date format.
    /// </summary>
    private static GeneralCellType DefaultDateFormatCellType
    {
        get
        {
            // The instance is created on first use and then shared by every caller, so it keeps
            // the DateTimeFormatInfo that was current at that time. Callers must not modify it.
            GeneralCellType dateCellType = defaultDateCellType;
            if (defaultDateCellType == null)
            {
                defaultDateCellType = dateCellType = new GeneralCellType();
                dateCellType.IsDateFormat = true;
                dateCellType.FormatString = "g";
                dateCellType.DateTimeFormat = DateTimeFormatInfo.CurrentInfo;
            }
            return dateCellType;
        }
    }

    /// <summary>
    /// Builds a standalone GeneralCellType for exporting value. This only works when the formatter
    /// is null or exactly a GeneralCellType without a FormatString; it returns false otherwise, and
    /// for null or string values. A given formatProvider or formatString takes precedence over the
    /// formatter's parse format.
    /// </summary>
    internal static bool TryCreateCellType(IFormatter formatter, IFormatProvider formatProvider, string formatString, object value, out ICellType srcCellType)
    {
        GeneralCellType generalCellType;
        if (formatter == null)
        {
            generalCellType = null;
        }
        else
        {
            if (!(formatter.GetType() == typeof(GeneralCellType)) || !string.IsNullOrEmpty(((GeneralCellType)formatter).FormatString))
            {
                generalCellType = null;
            }
            else
            {
                generalCellType = (GeneralCellType)formatter;
            }
        }
        // Date case: a DateTime, a TimeSpan, or a date-formatted general formatter. A general
        // formatter that also has a NumberFormat is refused with false.
        if (value != null && (formatter == null || generalCellType != null) && (value is DateTime || value is TimeSpan || (generalCellType != null && generalCellType.IsDateFormat)))
        {
            if (generalCellType != null)
            {
                if (generalCellType.NumberFormat != null)
                {
                    srcCellType = null;
                    return false;
                }
                if (formatProvider == null && string.IsNullOrEmpty(formatString))
                {
                    generalCellType.GetParseFormat(-1, -1, ref formatString, ref formatProvider);
                }
            }
            // A format string yields a new GeneralCellType whose provider decides the kind: a
            // DateTimeFormatInfo makes it a date format, a NumberFormatInfo a number format. With
            // no format string, the shared DefaultDateFormatCellType is returned.
            if (formatString != null && formatString.Length > 0)
            {
                GeneralCellType generalCellType2 = new GeneralCellType();
                generalCellType2.FormatString = formatString;
                DateTimeFormatInfo dateTimeFormatInfo = formatProvider as DateTimeFormatInfo;
                if (dateTimeFormatInfo != null)
                {
                    generalCellType2.IsDateFormat = true;
                    generalCellType2.DateTimeFormat = dateTimeFormatInfo;
                }
                else if (formatProvider is NumberFormatInfo)
                {
                    generalCellType2.NumberFormat = (NumberFormatInfo)formatProvider;
                }
                srcCellType = generalCellType2;
            }
            else
            {
                srcCellType = DefaultDateFormatCellType;
            }
            return true;
        }
        // Number case for any other non-string value, using the same precedence as
        // ResolveCellValueAndStyle. That means the explicit or parse format first, then "n" with a
        // cloned NumberFormat when the value parses, then "g" with the current culture. For
        // example, 3.5 with no formatter and no format gives "g".
        if (value != null && (formatter == null || generalCellType != null) && !(value is string))
        {
            double num = 0.0;
            bool flag = double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.CurrentCulture.NumberFormat, out num);
            GeneralCellType generalCellType3 = new GeneralCellType();
            generalCellType3.IsDateFormat = false;
            if (generalCellType != null && formatProvider == null && string.IsNullOrEmpty(formatString))
            {
                generalCellType.GetParseFormat(-1, -1, ref formatString, ref formatProvider);
            }
            if (formatString != null && formatString.Length > 0)
            {
                generalCellType3.FormatString = formatString;
                generalCellType3.NumberFormat = (NumberFormatInfo)formatProvider;
            }
            else if (generalCellType != null && flag && generalCellType.NumberFormat != null)
            {
                generalCellType3.FormatString = "n";
                generalCellType3.NumberFormat = (NumberFormatInfo)generalCellType.NumberFormat.Clone();
            }
            else
            {
                generalCellType3.FormatString = "g";
                generalCellType3.NumberFormat = NumberFormatInfo.CurrentInfo;
            }
            srcCellType = generalCellType3;
            return true;
        }
        // Strings, null values and any other formatter produce no cell type.
        srcCellType = null;
        return false;
    }

    /// <summary>
    /// Always builds a new date-format GeneralCellType. When neither formatProvider nor
    /// formatString is given, generalCellType supplies them through GetParseFormat, so it must not
    /// be null in that case. A provider used with a format string is cast to DateTimeFormatInfo, so
    /// it must be one or null. ShrinkToFit is copied from dataCellType when that type supports it.
    /// </summary>
    internal static void CreateDateCellType(ICellType dataCellType, GeneralCellType generalCellType, out ICellType srcCellType, IFormatProvider formatProvider = null, string formatString = null)
    {
        GeneralCellType generalCellType2 = new GeneralCellType();
        generalCellType2.IsDateFormat = true;
        if (formatProvider == null && string.IsNullOrEmpty(formatString))
        {
            generalCellType.GetParseFormat(-1, -1, ref formatString, ref formatProvider);
        }
        if (formatString != null && formatString.Length > 0)
        {
            generalCellType2.FormatString = formatString;
            generalCellType2.DateTimeFormat = (DateTimeFormatInfo)formatProvider;
        }
        else
        {
            generalCellType2.FormatString = "g";
            generalCellType2.DateTimeFormat = DateTimeFormatInfo.CurrentInfo;
        }
        if (dataCellType is IShrinkToFitSupport)
        {
            generalCellType2.ShrinkToFit = ((IShrinkToFitSupport)dataCellType).ShrinkToFit;
        }
        srcCellType = generalCellType2;
    }

    /// <summary>
    /// Answers whether a cell has anything to export. It reads the same value, expression and style
    /// sources as ResolveCellValueAndStyle, but returns at the first hit and builds nothing. A
    /// value counts in every mode; footer cells count only when they have a value.
    /// </summary>
    internal bool HasCellContent(SheetView sv, int viewRow, int viewColumn, CellRange outerBorderRange, IBorder outerBorder, ISheetStyleModel sheetStyle, ISheetDataModel sheetData, int modelRow, bool useModelColumn, bool useModelRow, bool useReportHeaderColumn, bool useReportFooterColumn, bool checkCellFlag, bool checkExpression, bool checkValue, bool checkStyle, ArrayList checkedCell)
    {
        IExpressionSupport expressionSupport = sv.DataModel as IExpressionSupport;
        IDataSourceSupport dataSourceSupport = sv.DataModel as IDataSourceSupport;
        // num, the checkedCell key, is viewColumn plus modelRow, taken before viewColumn may be
        // remapped to a model column.
        int num = viewColumn + modelRow;
        if (useReportHeaderColumn && !useModelColumn)
        {
            viewColumn = sv.GetModelColumnFromViewColumn(viewColumn);
        }
        bool flag = false;
        bool flag2 = false;
        object value = null;
        object obj = null;
        StyleInfo styleInfo = null;
        if (dataSourceSupport != null && dataSourceSupport.IsColumnBound(viewColumn))
        {
            flag2 = true;
        }
        if (sv.DataModel is GroupDataModel)
        {
            GroupDataModel groupDataModel = (GroupDataModel)sv.DataModel;
            IDataSourceSupport dataSourceSupport2 = groupDataModel.TargetModel as IDataSourceSupport;
            if (dataSourceSupport2 != null && dataSourceSupport2.DataSource != null)
            {
                flag2 = true;
            }
        }
        // Unlike the resolver, the header-text read here does not also require useModelColumn to
        // be false.
        if (useModelRow && checkCellFlag && flag2)
        {
            value = sv.GetColumnHeaderCell<object>(viewRow, sv.GetViewColumnFromModelColumn(viewColumn));
        }
        else
        {
            value = sheetData.GetValue(viewRow, viewColumn);
        }
        if (value != null)
        {
            return true;
        }
        if (!useReportFooterColumn)
        {
            // Any cell inside an outer-border range has content, since the resolver builds a style
            // for every cell of that range.
            if (outerBorderRange != null && outerBorder != null)
            {
                return true;
            }
            // Expressions are only read for ordinary cells, not for header rows or columns.
            if (!useModelColumn && !useModelRow && expressionSupport != null)
            {
                obj = expressionSupport.GetExpression(viewRow, viewColumn);
            }
            if (obj != null)
            {
                return true;
            }
            // When checkValue is off, a direct cell style, or in header-row mode a key listed in
            // checkedCell, makes an empty cell count.
            if (!checkValue && obj == null && value == null)
            {
                StyleInfo directInfo = sheetStyle.GetDirectInfo(viewRow, viewColumn, null);
                flag = (directInfo != null);
                if (useModelRow && !useModelColumn && checkedCell.Contains(num))
                {
                    flag = true;
                }
            }
            if (checkValue || flag || obj != null || value != null)
            {
                if (checkExpression)
                {
                    styleInfo = sheetStyle.GetCompositeInfo(viewRow, viewColumn, viewRow % sheetStyle.AltRowCount, null);
                }
                else
                {
                    styleInfo = sheetStyle.GetCompositeInfo(viewRow, viewColumn, -1, null);
                }
            }
            else if (checkStyle)
            {
                StyleInfo directInfo2 = sheetStyle.GetDirectInfo(-1, viewColumn, null);
                if (directInfo2 != null)
                {
                    if (checkExpression)
                    {
                        styleInfo = sheetStyle.GetCompositeInfo(viewRow, viewColumn, viewRow % sheetStyle.AltRowCount, null);
                    }
                    else
                    {
                        styleInfo = sheetStyle.GetCompositeInfo(viewRow, viewColumn, -1, null);
                    }
                }
            }
            if (styleInfo != null)
            {
                return true;
            }
        }
        // Footer cells without a value, and cells with no value, expression, border or style, have
        // no content.
        return false;
    }
}
