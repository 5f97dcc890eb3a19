/*
 * Turns one Spread cell into the value, formula and style index that the Excel export writes, and
 * provides static helpers that build explicit date and number cell types. ResolveCellValue reads
 * the value and formula and resolves a composite style. It trims any range border to the cell's
 * edges and swaps a plain general formatter for a concrete date or number type. It then converts
 * values of special cell types, normalizes the value and registers the style through
 * GetStyleIndex. HasCellContent repeats the same lookups but stops at the first sign that a cell
 * has anything to export. ResolveCellStyle computes column-level styles and adds styled columns to
 * styledColumns, which the other two methods check for column-header cells.
 */
using GrapeCity.CalcEngine;
using System;
using System.Data;
using System.Globalization;

internal partial class SpreadExcelBridge : FarPoint.Excel.JalneFenRead, FarPoint.Excel.JalneFenXml, FarPoint.Excel.JalneFenBiffRead, FarPoint.Excel.JalneFenWrite, FarPoint.Excel.JalneFenBiffWrite, IFormattedValueWriter, FarPoint.Excel.JalneFenBiffRead3, FarPoint.Excel.JalneFenBiffRead2, FarPoint.Excel.JalneFenXml2, FarPoint.Excel.JalneFenWrite2, FarPoint.Excel.JalneFenRead3, FarPoint.Excel.JalneFenReadOptimized, FarPoint.Excel.JalneFenXMlOptimized, FarPoint.Excel.JalneFenLossless2, FarPoint.Excel.JalneFenLossless, FarPoint.Excel.JalneFenXml3, FarPoint.Excel.ISupportedProduct, FarPoint.Excel.IProtectionSupport2, FarPoint.Excel.IProtectionSupport, FarPoint.Excel.JalneFenBiffWrite3, FarPoint.Excel.JalneFenBiffWrite2, FarPoint.Excel.JalneFenBiffWrite4, FarPoint.Excel.JalneFenBiffWrite5, FarPoint.Excel.JalneFenBiffWrite6, FarPoint.Excel.JalneFenXml7, FarPoint.Excel.JalneFenXml6, FarPoint.Excel.JalneFenSheetBackgroundSupport, FarPoint.Excel.IOptimizedExcel, FarPoint.Excel.ISupportMultiThreading, FarPoint.Excel.JalneFenXml5, FarPoint.Excel.IOptimizedExcel3, FarPoint.Excel.IOptimizedExcel2, FarPoint.Excel.IOptimizedMemoryExcelExport, FarPoint.Excel.JalneFenRangeGroupSupport, FarPoint.Excel.JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, FarPoint.Excel.IBackwardCompatibility, FarPoint.Excel.IOptimizedExcel4
{
    /// <summary>
    /// row is used as given for data and style lookups, and column is a view column when
    /// useViewColumns is set. rowOffset and columnOffset shift the formula and form the key checked
    /// against styledColumns. viewRow drives alternating-row styles and the table header and total
    /// checks. The outputs start as null, null and -1; with dataOnly set no style is resolved, so
    /// styleIndex stays -1 and formula ends null.
    /// </summary>
    internal void ResolveCellValue(FarPoint.Win.Spread.SheetView sheet, int row, int column, FarPoint.Win.Spread.Model.CellRange borderRange, FarPoint.Win.IBorder border, FarPoint.Win.Spread.Model.ISheetStyleModel styleModel, FarPoint.Win.Spread.Model.ISheetDataModel dataModel, int rowOffset, int columnOffset, bool isRowHeader, bool isColumnHeader, bool useViewColumns, bool dataOnly, bool useFieldNames, bool useAlternatingRows, bool forceStyle, bool includeColumnStyles, System.Collections.ArrayList styledColumns, out object value, out object formula, out int styleIndex, int viewRow)
    {
        // When a table header or total cell is exported as text, its original formatter, renderer
        // and editor are kept here. They go back into the style just before the style index is
        // taken, and restoreCellType marks that this happened.
        CompositeCellType headerCellType = null;
        bool restoreCellType = false;
        FarPoint.Win.Spread.Model.IExpressionSupport expressionSupport = sheet.DataModel as FarPoint.Win.Spread.Model.IExpressionSupport;
        FarPoint.Win.Spread.Model.IDataSourceSupport dataSourceSupport = sheet.DataModel as FarPoint.Win.Spread.Model.IDataSourceSupport;
        // columnKey is taken before any remapping, so it is the incoming column plus columnOffset;
        // for example, column 3 with offset 1 gives key 4.
        int columnKey = column + columnOffset;
        // viewColumn keeps the incoming coordinate because the table header, total and
        // display-text lookups below take view positions, while data and style lookups use the
        // model column.
        int viewColumn = column;
        // Row-header cells keep their column as passed; every other cell maps its view column to a
        // model column.
        if (useViewColumns && !isRowHeader)
        {
            column = sheet.GetModelColumnFromViewColumn(column);
        }
        bool hasDirectStyle = false;
        bool isBound = false;
        // This flag is passed to GetStyleIndex together with the final style.
        bool hasBackgroundImage = sheet.GetTiledBackgroundImage(true) != null;
        value = null;
        formula = null;
        FarPoint.Win.Spread.StyleInfo style = null;
        styleIndex = -1;
        FarPoint.Win.Spread.Model.WorksheetStyleModel worksheetStyle = styleModel as FarPoint.Win.Spread.Model.WorksheetStyleModel;
        // A GroupStyleModel wraps another model, and its Target is used when it is a
        // WorksheetStyleModel, so that HasDirectStyleInfo can be called below.
        if (worksheetStyle == null && styleModel is FarPoint.Win.Spread.Model.GroupStyleModel)
        {
            worksheetStyle = (((FarPoint.Win.Spread.Model.GroupStyleModel)styleModel).Target as FarPoint.Win.Spread.Model.WorksheetStyleModel);
        }
        // A column counts as bound if the data source reports it bound. It also counts as bound if
        // the data model is a GroupDataModel whose target model has any data source, and in that
        // case every column counts as bound.
        if (dataSourceSupport != null && dataSourceSupport.IsColumnBound(column))
        {
            isBound = true;
        }
        if (sheet.DataModel is FarPoint.Win.Spread.Model.GroupDataModel)
        {
            FarPoint.Win.Spread.Model.GroupDataModel groupModel = (FarPoint.Win.Spread.Model.GroupDataModel)sheet.DataModel;
            FarPoint.Win.Spread.Model.IDataSourceSupport targetSource = groupModel.TargetModel as FarPoint.Win.Spread.Model.IDataSourceSupport;
            if (targetSource != null && targetSource.DataSource != null)
            {
                isBound = true;
            }
        }
        // This uses non-short-circuit &, so all four flags are read. Only bound column-header
        // cells outside the row header, with useFieldNames set, take the header value of the view
        // column; every other cell reads dataModel at the model column.
        if (!isRowHeader & isColumnHeader & useFieldNames & isBound)
        {
            value = sheet.GetColumnHeaderValue<object>(row, sheet.GetViewColumnFromModelColumn(column));
        }
        else
        {
            value = dataModel.GetValue(row, column);
        }
        bool hasTables = sheet.TableViewManager.TableCount > 0;
        bool hasStyle = false;
        if (!dataOnly)
        {
            // Formulas are read only for data cells; header cells, and models without
            // IExpressionSupport, leave formula null.
            if (!isRowHeader && !isColumnHeader && expressionSupport != null)
            {
                // In Default2 export mode on a sheet with tables, any SheetReferenceExpression is
                // resolved first, and ConvertTableReferences then rewrites structured table
                // references into plain ranges. In other modes the expression is taken as stored.
                if (this.ExportMode == SpreadExcelBridge.ExcelFormatVersion.Default2 & hasTables)
                {
                    FarPoint.CalcEngine.Expression tableExpression = expressionSupport.GetExpression(row, column) as FarPoint.CalcEngine.Expression;
                    if (tableExpression is SheetReferenceExpression)
                    {
                        tableExpression = (FarPoint.CalcEngine.Expression)this.ResolveFormulaExpression((SheetReferenceExpression)tableExpression, row, column, dataModel);
                    }
                    formula = FarPoint.Win.Spread.TableUtils.ConvertTableReferences(null, row, column, tableExpression, true, null, new FarPoint.Win.Spread.Model.ConvertTableToRangeEventArgs(-1, -1), false, false);
                }
                else
                {
                    formula = expressionSupport.GetExpression(row, column);
                }
                // The result of either path is checked again, and a SheetReferenceExpression is
                // turned by ResolveFormulaExpression into the expression exported for this cell.
                if (formula is SheetReferenceExpression)
                {
                    formula = this.ResolveFormulaExpression((SheetReferenceExpression)formula, row, column, dataModel);
                }
            }
            // The direct-style test runs only for cells that would not otherwise get a style: no
            // forced style, no formula and no value.
            if (!forceStyle && formula == null && value == null)
            {
                if (worksheetStyle != null)
                {
                    hasDirectStyle = worksheetStyle.HasDirectStyleInfo(row, column);
                }
                else
                {
                    hasDirectStyle = (styleModel.GetDirectInfo(row, column, null) != null);
                }
                // A column-header cell whose key is in styledColumns counts as directly styled, so
                // headers above columns with a column style are exported with a style too.
                if (isColumnHeader && !isRowHeader && styledColumns.Contains(columnKey))
                {
                    hasDirectStyle = true;
                }
            }
            // The style lookup uses the alternating-row index viewRow % AltRowCount, or -1 when
            // alternating rows are off. For example, with AltRowCount 2, view row 5 uses index 1.
            // With useAlternatingRows set, AltRowCount must be non-zero because it is a divisor.
            if (forceStyle | hasDirectStyle || formula != null || value != null)
            {
                if (useAlternatingRows)
                {
                    style = styleModel.GetCompositeInfo(row, column, viewRow % styleModel.AltRowCount, null);
                }
                else
                {
                    style = styleModel.GetCompositeInfo(row, column, -1, null);
                }
            }
            else
            {
                // An empty cell without a direct style still gets a composite style when its
                // column has a direct style and either includeColumnStyles is set or the column's
                // cell type is a hyperlink; otherwise style stays null.
                FarPoint.Win.Spread.StyleInfo columnStyle = styleModel.GetDirectInfo(-1, column, null);
                if (columnStyle != null)
                {
                    if (includeColumnStyles || columnStyle.CellType is FarPoint.Win.Spread.CellType.HyperLinkCellType)
                    {
                        if (useAlternatingRows)
                        {
                            style = styleModel.GetCompositeInfo(row, column, viewRow % styleModel.AltRowCount, null);
                        }
                        else
                        {
                            style = styleModel.GetCompositeInfo(row, column, -1, null);
                        }
                    }
                }
            }
            hasStyle = (style != null);
            if (!isRowHeader && !isColumnHeader)
            {
                if (hasTables & hasStyle)
                {
                    // Inside a table, header cells, and total cells without a formula, have their
                    // cell type switched to a TextCellType while the value is converted. The
                    // original formatter, renderer and editor are saved for restoration.
                    if (sheet.IsTableHeaderCell(viewRow, viewColumn) || (sheet.IsTableTotalCell(viewRow, viewColumn) && formula == null))
                    {
                        headerCellType = new CompositeCellType(style.Formatter, style.Renderer, style.Editor);
                        restoreCellType = true;
                        style.CellType = new FarPoint.Win.Spread.CellType.TextCellType();
                    }
                }
                // When formulas are exported, a table total cell's formula is dropped and its
                // displayed text, read at the view position, becomes the value. The cell is then
                // switched to text in the same way as a header cell.
                if (hasTables && formula != null && this.ExportFormulas && sheet.IsTableTotalCell(viewRow, viewColumn))
                {
                    formula = null;
                    value = sheet.GetDisplayText(viewRow, viewColumn);
                    if (hasStyle)
                    {
                        headerCellType = new CompositeCellType(style.Formatter, style.Renderer, style.Editor);
                        restoreCellType = true;
                        style.CellType = new FarPoint.Win.Spread.CellType.TextCellType();
                    }
                }
            }
            // A range border is split per cell: a side is kept only when the cell lies on that
            // edge of borderRange. For Row 2 and RowCount 3, only row 2 gets the top side and only
            // row 4 the bottom side. For the three known border types the result is built on a
            // fresh composite style, so bordered cells get a style even when empty.
            if (borderRange != null && border != null)
            {
                FarPoint.Win.Spread.StyleInfo baseStyle = styleModel.GetCompositeInfo(row, column, useAlternatingRows ? viewRow % styleModel.AltRowCount : -1, null);
                if (border is FarPoint.Win.ComplexBorder)
                {
                    FarPoint.Win.ComplexBorderSide leftSide = null;
                    FarPoint.Win.ComplexBorderSide topSide = null;
                    FarPoint.Win.ComplexBorderSide rightSide = null;
                    FarPoint.Win.ComplexBorderSide bottomSide = null;
                    FarPoint.Win.ComplexBorder complexBorder = (FarPoint.Win.ComplexBorder)border;
                    // ComplexBorder sides also need a non-zero width and Draw set, and the
                    // diagonal settings are carried to every cell of the range.
                    if (row == borderRange.Row && complexBorder.Top.Width != 0 && complexBorder.Top.Draw)
                    {
                        topSide = complexBorder.Top;
                    }
                    if (row == borderRange.Row + borderRange.RowCount - 1 && complexBorder.Bottom.Width != 0 && complexBorder.Bottom.Draw)
                    {
                        bottomSide = complexBorder.Bottom;
                    }
                    if (column == borderRange.Column && complexBorder.Left.Width != 0 && complexBorder.Left.Draw)
                    {
                        leftSide = complexBorder.Left;
                    }
                    if (column == borderRange.Column + borderRange.ColumnCount - 1 && complexBorder.Right.Width != 0 && complexBorder.Right.Draw)
                    {
                        rightSide = complexBorder.Right;
                    }
                    FarPoint.Win.Spread.StyleInfo borderStyle = new FarPoint.Win.Spread.StyleInfo(baseStyle);
                    borderStyle.Border = new FarPoint.Win.ComplexBorder(leftSide, topSide, rightSide, bottomSide, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
                    style = borderStyle;
                }
                else if (border is FarPoint.Win.DoubleLineBorder)
                {
                    // DoubleLineBorder and LineBorder keep their color, and LineBorder also keeps
                    // its thickness. Each side flag is switched on only when the cell sits on that
                    // edge and the range border draws that side.
                    FarPoint.Win.DoubleLineBorder doubleBorder = (FarPoint.Win.DoubleLineBorder)border;
                    bool drawTop = false;
                    bool drawBottom = false;
                    bool drawLeft = false;
                    bool drawRight = false;
                    if (row == borderRange.Row && doubleBorder.Top)
                    {
                        drawTop = true;
                    }
                    if (row == borderRange.Row + borderRange.RowCount - 1 && doubleBorder.Bottom)
                    {
                        drawBottom = true;
                    }
                    if (column == borderRange.Column && doubleBorder.Left)
                    {
                        drawLeft = true;
                    }
                    if (column == borderRange.Column + borderRange.ColumnCount - 1 && doubleBorder.Right)
                    {
                        drawRight = true;
                    }
                    FarPoint.Win.Spread.StyleInfo borderStyle = new FarPoint.Win.Spread.StyleInfo(baseStyle);
                    borderStyle.Border = new FarPoint.Win.DoubleLineBorder(doubleBorder.Color, drawLeft, drawTop, drawRight, drawBottom);
                    style = borderStyle;
                }
                else if (border is FarPoint.Win.LineBorder)
                {
                    FarPoint.Win.LineBorder lineBorder = (FarPoint.Win.LineBorder)border;
                    bool drawTop = false;
                    bool drawBottom = false;
                    bool drawLeft = false;
                    bool drawRight = false;
                    if (row == borderRange.Row && lineBorder.Top)
                    {
                        drawTop = true;
                    }
                    if (row == borderRange.Row + borderRange.RowCount - 1 && lineBorder.Bottom)
                    {
                        drawBottom = true;
                    }
                    if (column == borderRange.Column && lineBorder.Left)
                    {
                        drawLeft = true;
                    }
                    if (column == borderRange.Column + borderRange.ColumnCount - 1 && lineBorder.Right)
                    {
                        drawRight = true;
                    }
                    FarPoint.Win.Spread.StyleInfo borderStyle = new FarPoint.Win.Spread.StyleInfo(baseStyle);
                    borderStyle.Border = new FarPoint.Win.LineBorder(lineBorder.Color, lineBorder.Thickness, drawLeft, drawTop, drawRight, drawBottom);
                    style = borderStyle;
                }
                else
                {
                    // Any other border type leaves the cell's style as resolved above, placed in a
                    // new StyleInfo built from it; baseStyle is not used.
                    FarPoint.Win.Spread.StyleInfo copiedStyle = new FarPoint.Win.Spread.StyleInfo(style);
                    style = copiedStyle;
                }
            }
            // Header cells with no explicit cell type get a word-wrapping GeneralCellType, unless
            // their renderer supports word wrap and has it turned off. Because | binds tighter
            // than &&, the test reads as: column or row header, and style present, and no cell
            // type.
            if (isColumnHeader | isRowHeader && style != null && style.CellType == null)
            {
                bool wrapText = true;
                if (style.Renderer is FarPoint.Win.Spread.CellType.IWordWrapSupport && !((FarPoint.Win.Spread.CellType.IWordWrapSupport)style.Renderer).WordWrap)
                {
                    wrapText = false;
                }
                if (wrapText)
                {
                    FarPoint.Win.Spread.CellType.GeneralCellType wrapCellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
                    wrapCellType.WordWrap = true;
                    style.CellType = wrapCellType;
                }
            }
        }
        bool isNumeric = false;
        if (style != null)
        {
            if (isRowHeader | isColumnHeader)
            {
                string text = value as string;
                // Header text containing a line feed forces word wrap, either on a new
                // GeneralCellType or on an existing one; other cell types are left alone.
                if (text != null && text.IndexOf("\n") != -1)
                {
                    if (style.CellType == null)
                    {
                        style.CellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
                        ((FarPoint.Win.Spread.CellType.GeneralCellType)style.CellType).WordWrap = true;
                    }
                    else if (style.CellType is FarPoint.Win.Spread.CellType.GeneralCellType)
                    {
                        ((FarPoint.Win.Spread.CellType.GeneralCellType)style.CellType).WordWrap = true;
                    }
                }
            }
            FarPoint.Win.Spread.CellType.GeneralCellType generalFormatter;
            // This branch applies only when the value is non-null and the formatter is exactly
            // GeneralCellType, not a subclass, with no format string; the assignment inside the
            // condition captures it as generalFormatter. The branch replaces the style with one
            // that carries an explicit date or number format.
            if (value != null && style.Formatter != null && style.Formatter.GetType() == typeof(FarPoint.Win.Spread.CellType.GeneralCellType)
                && string.IsNullOrEmpty((generalFormatter = (FarPoint.Win.Spread.CellType.GeneralCellType)style.Formatter).FormatString))
            {
                // The date path is taken for a DateTime when the formatter has no NumberFormat,
                // for any value when the formatter is flagged as a date format, and for a
                // TimeSpan. A DateTime with a NumberFormat and no date flag goes to the numeric
                // branch instead.
                if (value is System.DateTime && generalFormatter.NumberFormat == null || generalFormatter.IsDateFormat || value is System.TimeSpan)
                {
                    FarPoint.Win.Spread.CellType.GeneralCellType dateCellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
                    dateCellType.IsDateFormat = true;
                    System.IFormatProvider dateProvider = null;
                    string dateFormat = null;
                    // GetParseFormat supplies the format and provider. A non-empty format is used
                    // with that provider, which is cast to DateTimeFormatInfo; otherwise the
                    // general pattern "g" with the current culture is used.
                    generalFormatter.GetParseFormat(-1, -1, ref dateFormat, ref dateProvider);
                    if (dateFormat != null && dateFormat.Length > 0)
                    {
                        dateCellType.FormatString = dateFormat;
                        dateCellType.DateTimeFormat = (System.Globalization.DateTimeFormatInfo)dateProvider;
                    }
                    else
                    {
                        dateCellType.FormatString = "g";
                        dateCellType.DateTimeFormat = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                    }
                    if (style.CellType is FarPoint.Win.Spread.CellType.IShrinkToFitSupport)
                    {
                        dateCellType.ShrinkToFit = ((FarPoint.Win.Spread.CellType.IShrinkToFitSupport)style.CellType).ShrinkToFit;
                    }
                    // The date type goes into a new StyleInfo built from the resolved one.
                    // isNumeric is set, so a string value in a date-flagged cell, such as "45000",
                    // is parsed to the double 45000 further down.
                    FarPoint.Win.Spread.StyleInfo dateStyle = new FarPoint.Win.Spread.StyleInfo(style);
                    dateStyle.CellType = dateCellType;
                    style = dateStyle;
                    isNumeric = true;
                }
                else if (value is string)
                {
                    // An empty string with no formula gets an empty StringExpression as its
                    // formula, so the cell carries an explicit empty-string expression.
                    if (formula == null && ((string)value).Length == 0)
                    {
                        formula = new FarPoint.CalcEngine.StringExpression(string.Empty);
                    }
                }
                else
                {
                    double parsedNumber = 0.0;
                    // isNumeric records whether the value's text parses as a number in the current
                    // culture with NumberStyles.Any. For example, a double 1234.5 gives true and a
                    // bool gives false. Here it only decides whether "n" can be chosen below.
                    isNumeric = double.TryParse(value.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out parsedNumber);
                    if (string.IsNullOrEmpty(generalFormatter.FormatString))
                    {
                        FarPoint.Win.Spread.CellType.GeneralCellType numberCellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
                        FarPoint.Win.Spread.StyleInfo numberStyle = new FarPoint.Win.Spread.StyleInfo(style);
                        System.IFormatProvider numberProvider = null;
                        string numberFormat = string.Empty;
                        // Word wrap, text orientation and rotation angle carry over from a
                        // GeneralCellType cell type, and shrink-to-fit carries over from any cell
                        // type that supports it.
                        FarPoint.Win.Spread.CellType.GeneralCellType sourceCellType = (style.CellType as FarPoint.Win.Spread.CellType.GeneralCellType);
                        if (sourceCellType != null)
                        {
                            numberCellType.WordWrap = sourceCellType.WordWrap;
                            numberCellType.TextOrientation = sourceCellType.TextOrientation;
                            numberCellType.TextRotationAngle = sourceCellType.TextRotationAngle;
                        }
                        if (style.CellType is FarPoint.Win.Spread.CellType.IShrinkToFitSupport)
                        {
                            numberCellType.ShrinkToFit = ((FarPoint.Win.Spread.CellType.IShrinkToFitSupport)style.CellType).ShrinkToFit;
                        }
                        numberCellType.IsDateFormat = false;
                        numberStyle.CellType = numberCellType;
                        generalFormatter.GetParseFormat(-1, -1, ref numberFormat, ref numberProvider);
                        // A parse format from the formatter wins. Failing that, a numeric value
                        // under a formatter with a NumberFormat gets "n" with a cloned
                        // NumberFormatInfo, and anything else gets "g" with the current culture.
                        // For example, an int 42 under a formatter with NumberFormat set and no
                        // parse format gets "n".
                        if (numberFormat != null && numberFormat.Length > 0)
                        {
                            numberCellType.FormatString = numberFormat;
                            numberCellType.NumberFormat = (System.Globalization.NumberFormatInfo)numberProvider;
                        }
                        else if (isNumeric && generalFormatter.NumberFormat != null)
                        {
                            numberCellType.FormatString = "n";
                            numberCellType.NumberFormat = (System.Globalization.NumberFormatInfo)generalFormatter.NumberFormat.Clone();
                        }
                        else
                        {
                            numberCellType.FormatString = "g";
                            numberCellType.NumberFormat = System.Globalization.NumberFormatInfo.CurrentInfo;
                        }
                        style = numberStyle;
                    }
                }
            }
            else
            {
                // Here the value is null, or the formatter is not an exact GeneralCellType with an
                // empty format string. Cell types that ask for their formatted text, and text
                // cells whose PasswordChar is not '\0', export the output of
                // style.Formatter.Format instead of the raw value.
                FarPoint.Win.Spread.CellType.ICellType cellType = style.CellType;
                if ((style.CellType is FarPoint.Win.Spread.CellType.IFormatter2 && ((FarPoint.Win.Spread.CellType.IFormatter2)style.CellType).ShouldExportFormattedValue) || (style.CellType is FarPoint.Win.Spread.CellType.TextCellType && ((FarPoint.Win.Spread.CellType.TextCellType)style.CellType).PasswordChar != '\0'))
                {
                    value = style.Formatter.Format(value);
                }
                else if (cellType != null)
                {
                    // Currency, number, percent and date-time cell types mark the value as
                    // numeric, so a string value in such a cell becomes a double below when it
                    // parses.
                    if (cellType is FarPoint.Win.Spread.CellType.CurrencyCellType || cellType is FarPoint.Win.Spread.CellType.NumberCellType || cellType is FarPoint.Win.Spread.CellType.PercentCellType || cellType is FarPoint.Win.Spread.CellType.IDateTimeCellType)
                    {
                        isNumeric = true;
                    }
                    // The per-type conversions apply only to cell types other than exactly
                    // GeneralCellType.
                    if (!(cellType.GetType() == typeof(FarPoint.Win.Spread.CellType.GeneralCellType)))
                    {
                        if (cellType is FarPoint.Win.Spread.CellType.HyperLinkCellType)
                        {
                            // A hyperlink cell exports its Link in place of the cell value.
                            value = ((FarPoint.Win.Spread.CellType.HyperLinkCellType)cellType).Link;
                        }
                        else if (cellType is FarPoint.Win.Spread.CellType.CheckBoxCellType)
                        {
                            // Check box values are turned into bool where possible. Null gives
                            // false; values converting to Int16 0 or 1 give false or true; failing
                            // that, a double equal to 0 or 1 is tried. Convert.ToInt16 rounds
                            // numbers, so 0.4 gives false. The string "1.2" fails the integer step
                            // and converts to 1.2, so it stays as it is, and values such as 2 are
                            // left unchanged too.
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
                                        int intValue = System.Convert.ToInt16(value);
                                        if (intValue == 0)
                                        {
                                            value = false;
                                        }
                                        else if (intValue == 1)
                                        {
                                            value = true;
                                        }
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            double doubleValue = System.Convert.ToDouble(value);
                                            if (doubleValue == 0.0)
                                            {
                                                value = false;
                                            }
                                            else if (doubleValue == 1.0)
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
                        else if (cellType is FarPoint.Win.Spread.CellType.ComboBoxCellType)
                        {
                            if (value != null)
                            {
                                FarPoint.Win.Spread.CellType.ComboBoxCellType comboBox = (FarPoint.Win.Spread.CellType.ComboBoxCellType)cellType;
                                // With EditorValue.Index the exported value is an item index. A
                                // string is first parsed as a base-10 integer, so "2" gives 2.
                                // Otherwise it is replaced by the index of the first equal entry
                                // in Items, or by null when nothing matches. Non-string values
                                // pass through.
                                if (comboBox.EditorValue == FarPoint.Win.Spread.CellType.EditorValue.Index)
                                {
                                    if (value is string)
                                    {
                                        try
                                        {
                                            value = System.Convert.ToInt32((string)value, 10);
                                            isNumeric = true;
                                        }
                                        catch
                                        {
                                            bool found = false;
                                            for (int index = 0; index < comboBox.Items.Length; index++)
                                            {
                                                if (((string)value).Equals(comboBox.Items[index]))
                                                {
                                                    value = index;
                                                    found = true;
                                                    isNumeric = true;
                                                    break;
                                                }
                                            }
                                            if (!found)
                                            {
                                                value = null;
                                            }
                                        }
                                    }
                                }
                                else if (comboBox.EditorValue == FarPoint.Win.Spread.CellType.EditorValue.String)
                                {
                                    // With EditorValue.String, a string equal to an item is kept.
                                    // Otherwise it is read as an index, so "1" becomes Items[1].
                                    // Non-numeric or out-of-range text is left as it is, because
                                    // the exception is swallowed.
                                    if (value is string)
                                    {
                                        bool found = false;
                                        for (int index = 0; index < comboBox.Items.Length; index++)
                                        {
                                            if (((string)value).Equals(comboBox.Items[index]))
                                            {
                                                found = true;
                                                break;
                                            }
                                        }
                                        if (!found)
                                        {
                                            int itemIndex = -1;
                                            try
                                            {
                                                itemIndex = System.Convert.ToInt32((string)value, 10);
                                                value = comboBox.Items[itemIndex];
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A non-string value is matched by its text against
                                        // ItemData, and the Items entry at the same position is
                                        // exported. For example, ItemData "10" at position 0
                                        // exports Items[0]; without a match the value is
                                        // unchanged.
                                        string text = value.ToString();
                                        for (int index = 0; index < comboBox.ItemData.Length; index++)
                                        {
                                            if (text != null && text.Equals(comboBox.ItemData[index]))
                                            {
                                                value = comboBox.Items[index];
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (cellType is FarPoint.Win.Spread.CellType.ListBoxCellType)
                        {
                            if (value != null)
                            {
                                FarPoint.Win.Spread.CellType.ListBoxCellType listBox = (FarPoint.Win.Spread.CellType.ListBoxCellType)cellType;
                                // List boxes follow the same index rules as combo boxes, except
                                // that each item is compared to the string with the item as the
                                // receiver of Equals.
                                if (listBox.EditorValue == FarPoint.Win.Spread.CellType.EditorValue.Index)
                                {
                                    if (value is string)
                                    {
                                        try
                                        {
                                            value = System.Convert.ToInt32((string)value, 10);
                                            isNumeric = true;
                                        }
                                        catch
                                        {
                                            bool found = false;
                                            for (int index = 0; index < listBox.Items.Length; index++)
                                            {
                                                if (listBox.Items[index].Equals((string)value))
                                                {
                                                    value = index;
                                                    found = true;
                                                    isNumeric = true;
                                                    break;
                                                }
                                            }
                                            if (!found)
                                            {
                                                value = null;
                                            }
                                        }
                                    }
                                }
                                else if (listBox.EditorValue == FarPoint.Win.Spread.CellType.EditorValue.String)
                                {
                                    if (value is string)
                                    {
                                        bool found = false;
                                        for (int index = 0; index < listBox.Items.Length; index++)
                                        {
                                            if (listBox.Items[index].Equals((string)value))
                                            {
                                                found = true;
                                                break;
                                            }
                                        }
                                        if (!found)
                                        {
                                            int itemIndex = -1;
                                            try
                                            {
                                                itemIndex = System.Convert.ToInt32((string)value, 10);
                                                value = listBox.Items[itemIndex];
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // In String mode a non-string value is used as an index
                                        // only when it is a boxed int. Any other type, or an index
                                        // outside Items, throws and leaves the value as it is.
                                        try
                                        {
                                            value = listBox.Items[(int)value];
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        else if (style.CellType is FarPoint.Win.Spread.CellType.RichTextCellType)
                        {
                            if (value != null)
                            {
                                try
                                {
                                    // Rich text is exported as its plain text by loading the RTF
                                    // into a RichTextBox. Empty plain text becomes null, and any
                                    // exception, such as one from a value that is not a string,
                                    // leaves the value unchanged.
                                    System.Windows.Forms.RichTextBox richTextBox = new System.Windows.Forms.RichTextBox();
                                    richTextBox.Rtf = (string)value;
                                    richTextBox.Multiline = ((FarPoint.Win.Spread.CellType.RichTextCellType)style.CellType).Multiline;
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
                        else if (style.CellType is FarPoint.Win.Spread.CellType.ImageCellType)
                        {
                            // Image cells export no value.
                            value = null;
                        }
                        else if (style.CellType is FarPoint.Win.Spread.CellType.IOOXmlSupport)
                        {
                            // Cell types with IOOXmlSupport can supply their own export value
                            // through ExcelGetValue; a null there keeps the cell value.
                            FarPoint.Win.Spread.CellType.IOOXmlSupport ooxmlSupport = style.CellType as FarPoint.Win.Spread.CellType.IOOXmlSupport;
                            if (ooxmlSupport != null && ooxmlSupport.ExcelGetValue != null)
                            {
                                value = ooxmlSupport.ExcelGetValue;
                            }
                        }
                    }
                }
            }
            // A string marked numeric is parsed in the current culture and becomes a double when
            // it parses; for example, "1,234.5" in an en-US culture gives 1234.5. A string that
            // does not parse stays text.
            if (isNumeric && value is string)
            {
                double parsed = 0.0;
                bool parsedOk = double.TryParse((string)value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out parsed);
                if (parsedOk)
                {
                    value = parsed;
                }
            }
            else if (value is float || value is double || value is decimal || value is sbyte || value is short || value is int || value is long || value is byte || value is ushort || value is uint || value is ulong)
            {
                // Every integral and floating type becomes double, and infinity or NaN becomes
                // null, so a value of 1.0/0.0 is exported as no value.
                double number = System.Convert.ToDouble(value);
                if (double.IsInfinity(number) || double.IsNaN(number))
                {
                    value = null;
                }
                else
                {
                    value = number;
                }
            }
            else if (!(value is System.DateTime) && !(value is System.TimeSpan))
            {
                // DateTime and TimeSpan are kept as they are. GrapeCity calculation errors are
                // mapped through CalcValueHelper.MapError, and FarPoint errors, strings and bools
                // are kept. Any other object is exported as its ToString text.
                if (value is GrapeCity.CalcEngine.CalcError)
                {
                    value = CalcValueHelper.MapError((GrapeCity.CalcEngine.CalcError)value);
                }
                else if (!(value is FarPoint.CalcEngine.CalcError) && !(value is string) && !(value is bool) && value != null)
                {
                    value = value.ToString();
                }
            }
            // The formula is shifted by the column and row offsets only after every formula change
            // above, including the empty-string expression and the removal of table-total
            // formulas.
            formula = this.ShiftExpression((FarPoint.CalcEngine.Expression)formula, columnOffset, rowOffset);
            if (restoreCellType)
            {
                // Multiline is switched on for the restored cell type when the exported text
                // contains a carriage return or line feed.
                if (value is string && ((string)value).IndexOfAny(new char[] { '\r', '\n' }) >= 0)
                {
                    headerCellType.Multiline = true;
                }
                style.CellType = headerCellType;
            }
            // The style index is taken last, so it reflects the restored cell type and any
            // replacement date or number type. When no style was resolved on the styled path, this
            // block is skipped: value and formula stay as read and styleIndex stays -1.
            styleIndex = this.GetStyleIndex(style, hasBackgroundImage);
        }
        else if (dataOnly && value != null)
        {
            // On the data-only path, numbers become double, DateTime becomes an OLE Automation
            // date (for example midnight on 1 January 1900 gives 2.0) and TimeSpan becomes its
            // length in days; no formula or style is written.
            if (value is int || value is short || value is float || value is double || value is decimal || value is long || value is uint || value is ushort || value is ulong)
            {
                value = System.Convert.ToDouble(value);
            }
            else if (value is System.DateTime)
            {
                value = ((System.DateTime)value).ToOADate();
            }
            else if (value is System.TimeSpan)
            {
                value = ((System.TimeSpan)value).TotalDays;
            }
            else if (value is FarPoint.CalcEngine.CalcError)
            {
                value = ((FarPoint.CalcEngine.CalcError)value).ToString();
            }
            else if (!(value is string) && !(value is bool) && value != null)
            {
                value = value.ToString();
            }
            formula = null;
            styleIndex = -1;
        }
        // Only values still of type DateTime reach this check, because the data-only path has
        // already turned dates into numbers. While isFinished is false, dates in January or
        // February 1900 move back one day, so 15 February 1900 becomes 14 February 1900. Excel's
        // 1900 date system counts a 29 February 1900, so its serial numbers before March 1900 are
        // one lower than OLE Automation dates.
        if (value is System.DateTime && !this.isFinished)
        {
            System.DateTime date = (System.DateTime)value;
            if (date.Year == 1900 && date.Month < 3)
            {
                value = date.AddDays(-1.0);
            }
        }
    }
    /// <summary>
    /// A shared date cell type created on first use with pattern "g" and the DateTimeFormatInfo
    /// current at that moment. Later calls return the same instance, so every caller that receives
    /// it from TryCreateDateOrNumberCellType shares one object.
    /// </summary>
    private static FarPoint.Win.Spread.CellType.GeneralCellType DateCellType
    {
        get
        {
            FarPoint.Win.Spread.CellType.GeneralCellType cellType = SpreadExcelBridge.defaultDateCellType;
            if (cellType == null)
            {
                cellType = SpreadExcelBridge.defaultDateCellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
                cellType.IsDateFormat = true;
                cellType.FormatString = "g";
                cellType.DateTimeFormat = System.Globalization.DateTimeFormatInfo.CurrentInfo;
            }
            return cellType;
        }
    }
    /// <summary>
    /// Static counterpart of the date and number handling in ResolveCellValue; it returns true with
    /// a new or shared cell type. It returns false with null when the value is null, the formatter
    /// is neither null nor a GeneralCellType without a format string, a date case meets a formatter
    /// NumberFormat, or a string value is outside the date case. A null formatter still allows a
    /// result from the given format and provider.
    /// </summary>
    internal static bool TryCreateDateOrNumberCellType(FarPoint.Win.Spread.CellType.IFormatter formatter, System.IFormatProvider provider, string format, object value, out FarPoint.Win.Spread.CellType.ICellType cellType)
    {
        FarPoint.Win.Spread.CellType.GeneralCellType generalCellType;
        if (formatter == null)
        {
            generalCellType = null;
        }
        else
        {
            // generalCellType is set only for a formatter of exactly GeneralCellType with an empty
            // FormatString, and the assignment happens inside the condition.
            if (!(formatter.GetType() == typeof(FarPoint.Win.Spread.CellType.GeneralCellType)) || !string.IsNullOrEmpty((generalCellType = (FarPoint.Win.Spread.CellType.GeneralCellType)formatter).FormatString))
            {
                generalCellType = null;
            }
        }
        if (value != null && (formatter == null || generalCellType != null))
        {
            // The date case covers DateTime and TimeSpan values and any value under a date-flagged
            // general formatter, so a string can get a date type here.
            if (value is System.DateTime || value is System.TimeSpan || (generalCellType != null && generalCellType.IsDateFormat))
            {
                if (generalCellType != null)
                {
                    if (generalCellType.NumberFormat != null)
                    {
                        cellType = null;
                        return false;
                    }
                    // A format or provider passed by the caller takes precedence, and
                    // GetParseFormat is asked only when both are missing.
                    if (provider == null && string.IsNullOrEmpty(format))
                    {
                        generalCellType.GetParseFormat(-1, -1, ref format, ref provider);
                    }
                }
                if (format != null && format.Length > 0)
                {
                    FarPoint.Win.Spread.CellType.GeneralCellType dateCellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
                    dateCellType.FormatString = format;
                    // The provider's type picks the kind of format. A DateTimeFormatInfo sets the
                    // date flag and DateTimeFormat, a NumberFormatInfo sets NumberFormat without
                    // the date flag, and any other provider leaves only the format string set. For
                    // example, "yyyy-MM-dd" with a DateTimeFormatInfo yields a date type with that
                    // pattern.
                    System.Globalization.DateTimeFormatInfo dateTimeFormatInfo = provider as System.Globalization.DateTimeFormatInfo;
                    if (dateTimeFormatInfo != null)
                    {
                        dateCellType.IsDateFormat = true;
                        dateCellType.DateTimeFormat = dateTimeFormatInfo;
                    }
                    else
                    {
                        if (provider is System.Globalization.NumberFormatInfo)
                        {
                            dateCellType.NumberFormat = (System.Globalization.NumberFormatInfo)provider;
                        }
                    }
                    cellType = dateCellType;
                }
                else
                {
                    // Without a format, the shared DateCellType is returned rather than a new
                    // instance.
                    cellType = SpreadExcelBridge.DateCellType;
                }
                return true;
            }
            if (!(value is string))
            {
                double number = 0.0;
                // Non-string values get a number type. isNumber records whether the value's text
                // parses in the current culture, which matters only for the "n" choice below.
                bool isNumber = double.TryParse(value.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out number);
                FarPoint.Win.Spread.CellType.GeneralCellType numberCellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
                numberCellType.IsDateFormat = false;
                if (generalCellType != null && provider == null && string.IsNullOrEmpty(format))
                {
                    generalCellType.GetParseFormat(-1, -1, ref format, ref provider);
                }
                if (format != null && format.Length > 0)
                {
                    numberCellType.FormatString = format;
                    // A non-empty format here needs a NumberFormatInfo provider or null, because
                    // the provider is cast directly; format "0.00" with a null provider gives a
                    // null NumberFormat.
                    numberCellType.NumberFormat = (System.Globalization.NumberFormatInfo)provider;
                }
                else
                {
                    // Without a format, "n" with a clone of the formatter's NumberFormat is used
                    // only when a general formatter is present, the value parses and that
                    // NumberFormat is set. Everything else gets "g" with the current culture.
                    if (generalCellType != null && isNumber && generalCellType.NumberFormat != null)
                    {
                        numberCellType.FormatString = "n";
                        numberCellType.NumberFormat = (System.Globalization.NumberFormatInfo)generalCellType.NumberFormat.Clone();
                    }
                    else
                    {
                        numberCellType.FormatString = "g";
                        numberCellType.NumberFormat = System.Globalization.NumberFormatInfo.CurrentInfo;
                    }
                }
                cellType = numberCellType;
                return true;
            }
        }
        cellType = null;
        return false;
    }
    /// <summary>
    /// Builds a new date GeneralCellType the same way as the date branch of ResolveCellValue. A
    /// caller's format or provider wins, then GetParseFormat on formatter, then "g" with the
    /// current culture. Shrink-to-fit is copied from sourceCellType when it supports it. formatter
    /// must be non-null when both format and provider are absent.
    /// </summary>
    internal static void CreateDateCellType(FarPoint.Win.Spread.CellType.ICellType sourceCellType, FarPoint.Win.Spread.CellType.GeneralCellType formatter, out FarPoint.Win.Spread.CellType.ICellType cellType, System.IFormatProvider provider = null, string format = null)
    {
        FarPoint.Win.Spread.CellType.GeneralCellType generalCellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
        generalCellType.IsDateFormat = true;
        if (provider == null && string.IsNullOrEmpty(format))
        {
            formatter.GetParseFormat(-1, -1, ref format, ref provider);
        }
        if (format != null && format.Length > 0)
        {
            generalCellType.FormatString = format;
            // A non-empty format needs a DateTimeFormatInfo or null provider, because the provider
            // is cast directly.
            generalCellType.DateTimeFormat = (System.Globalization.DateTimeFormatInfo)provider;
        }
        else
        {
            generalCellType.FormatString = "g";
            generalCellType.DateTimeFormat = System.Globalization.DateTimeFormatInfo.CurrentInfo;
        }
        if (sourceCellType is FarPoint.Win.Spread.CellType.IShrinkToFitSupport)
        {
            generalCellType.ShrinkToFit = ((FarPoint.Win.Spread.CellType.IShrinkToFitSupport)sourceCellType).ShrinkToFit;
        }
        cellType = generalCellType;
    }
    /// <summary>
    /// Reports whether a cell has anything to export, using the same inputs as ResolveCellValue but
    /// without a row offset or view row. It returns true at the first of: a non-null value, a
    /// border range, a formula, or a resolvable style; otherwise it returns false. With dataOnly
    /// set, only the value counts.
    /// </summary>
    internal bool HasCellContent(FarPoint.Win.Spread.SheetView sheet, int row, int column, FarPoint.Win.Spread.Model.CellRange borderRange, FarPoint.Win.IBorder border, FarPoint.Win.Spread.Model.ISheetStyleModel styleModel, FarPoint.Win.Spread.Model.ISheetDataModel dataModel, int columnOffset, bool isRowHeader, bool isColumnHeader, bool useViewColumns, bool dataOnly, bool useFieldNames, bool useAlternatingRows, bool forceStyle, bool includeColumnStyles, System.Collections.ArrayList styledColumns)
    {
        FarPoint.Win.Spread.Model.IExpressionSupport expressionSupport = sheet.DataModel as FarPoint.Win.Spread.Model.IExpressionSupport;
        FarPoint.Win.Spread.Model.IDataSourceSupport dataSourceSupport = sheet.DataModel as FarPoint.Win.Spread.Model.IDataSourceSupport;
        int columnKey = column + columnOffset;
        if (useViewColumns && !isRowHeader)
        {
            column = sheet.GetModelColumnFromViewColumn(column);
        }
        bool hasDirectStyle = false;
        bool isBound = false;
        object value = null;
        object expression = null;
        FarPoint.Win.Spread.StyleInfo styleInfo = null;
        if (dataSourceSupport != null && dataSourceSupport.IsColumnBound(column))
        {
            isBound = true;
        }
        if (sheet.DataModel is FarPoint.Win.Spread.Model.GroupDataModel)
        {
            FarPoint.Win.Spread.Model.GroupDataModel groupDataModel = (FarPoint.Win.Spread.Model.GroupDataModel)sheet.DataModel;
            FarPoint.Win.Spread.Model.IDataSourceSupport targetSource = groupDataModel.TargetModel as FarPoint.Win.Spread.Model.IDataSourceSupport;
            if (targetSource != null && targetSource.DataSource != null)
            {
                isBound = true;
            }
        }
        if (isColumnHeader & useFieldNames && isBound)
        {
            value = sheet.GetColumnHeaderValue<object>(row, sheet.GetViewColumnFromModelColumn(column));
        }
        else
        {
            value = dataModel.GetValue(row, column);
        }
        if (value != null)
        {
            return true;
        }
        if (!dataOnly)
        {
            // On the styled path, any cell inside a bordered range counts as content, even when
            // empty.
            if (borderRange != null && border != null)
            {
                return true;
            }
            if (!isRowHeader && !isColumnHeader && expressionSupport != null)
            {
                expression = expressionSupport.GetExpression(row, column);
            }
            if (expression != null)
            {
                return true;
            }
            if (!forceStyle && expression == null && value == null)
            {
                // Direct style here always comes from GetDirectInfo, and header cells of columns
                // listed in styledColumns count as styled.
                FarPoint.Win.Spread.StyleInfo directInfo = styleModel.GetDirectInfo(row, column, null);
                hasDirectStyle = (directInfo != null);
                if (isColumnHeader && !isRowHeader && styledColumns.Contains(columnKey))
                {
                    hasDirectStyle = true;
                }
            }
            if (forceStyle | hasDirectStyle || expression != null || value != null)
            {
                if (useAlternatingRows)
                {
                    // Alternating rows use row % AltRowCount here because no view row is passed;
                    // for example, row 7 with AltRowCount 3 gives index 1.
                    styleInfo = styleModel.GetCompositeInfo(row, column, row % styleModel.AltRowCount, null);
                }
                else
                {
                    styleInfo = styleModel.GetCompositeInfo(row, column, -1, null);
                }
            }
            else
            {
                // Empty cells without a direct style count only when includeColumnStyles is set
                // and the column has a direct style; a style found this way is enough to return
                // true.
                if (includeColumnStyles)
                {
                    FarPoint.Win.Spread.StyleInfo columnStyle = styleModel.GetDirectInfo(-1, column, null);
                    if (columnStyle != null)
                    {
                        if (useAlternatingRows)
                        {
                            styleInfo = styleModel.GetCompositeInfo(row, column, row % styleModel.AltRowCount, null);
                        }
                        else
                        {
                            styleInfo = styleModel.GetCompositeInfo(row, column, -1, null);
                        }
                    }
                }
            }
            if (styleInfo != null)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Resolves the style a whole column contributes. Header columns always take the composite
    /// column style; other columns take it only when a direct column style exists. For a non-header
    /// column with a style, columnKey is added to styledColumns, so header cells of that column
    /// count as styled in ResolveCellValue and HasCellContent. isHyperLink reports a
    /// HyperLinkCellType on that style.
    /// </summary>
    internal void ResolveCellStyle(SheetExportInfo exportInfo, int column, int columnKey, bool isHeader, System.Collections.ArrayList styledColumns, out bool isHyperLink, out int styleIndex, out FarPoint.Win.Spread.StyleInfo style)
    {
        FarPoint.Win.Spread.Model.ISheetStyleModel target = exportInfo.GetStyleModel(isHeader, false);
        isHyperLink = false;
        styleIndex = -1;
        style = null;
        if (isHeader)
        {
            style = target.GetCompositeInfo(-1, column, -1, null);
        }
        else
        {
            if (target.GetDirectInfo(-1, column, null) != null)
            {
                style = target.GetCompositeInfo(-1, column, -1, null);
            }
        }
        if (style != null)
        {
            if (style.CellType is FarPoint.Win.Spread.CellType.HyperLinkCellType)
            {
                isHyperLink = true;
            }
            // The index is registered with the background-image flag of exportInfo.View, the same
            // flag ResolveCellValue passes for its sheet.
            styleIndex = this.GetStyleIndex(style, exportInfo.View.GetTiledBackgroundImage(true) != null);
            if (!isHeader)
            {
                styledColumns.Add(columnKey);
            }
        }
    }
}
