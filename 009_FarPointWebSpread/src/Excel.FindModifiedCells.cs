/*
 * Turns one area of a spreadsheet sheet (data, row header or column header) into flat export
 * records for an Excel writer. FindModifiedCells first walks rows and, within each row, the
 * columns that hold data, styles or formulas, then walks columns for column-level styles and
 * formulas. For each entry it appends exactly one item to each of five parallel lists (positions,
 * values, formulas, style indexes, composed flags), so one index addresses one record. Styles are
 * shared through a de-duplicated style list. ExcelGetODFBorder copies a border side by side,
 * filling sides left undefined from the border's overall color and style.
 */
using System;
using System.Data;
using System.Collections;
using System.Reflection;
using System.Globalization;

using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;
using FarPoint.CalcEngine;
using FarPoint.Excel;

namespace FarPoint.Web.Spread
{
    partial class Excel : JalneFenRead, JalneFenBiffRead, JalneFenWrite, JalneFenXml, JalneFenBiffWrite, IParseFormatHandler
    {
        /// <summary>
        /// Appends a record for every row-level, cell-level and column-level entry of the given
        /// models to the shared record lists, writing each at its output position (model position
        /// plus firstRowToWrite/firstColToWrite). It runs a row pass and then, unless only data is
        /// exported, a column pass; the column pass reads cellNotDefaultList to avoid writing a
        /// cell twice, so it must run after the row pass. A model with zero rows or zero columns
        /// adds nothing.
        /// </summary>
        private void FindModifiedCells(ISheetStyleModel styleModel, ISheetDataModel dataModel, int sheetIndex, int modelsRowCount, int modelsColCount, int startingRow, int startingColumn, int firstRowToWrite, int firstColToWrite, bool isRowHeader, bool isColumnHeader)
        {
            // Bit masks tested against saveFlags; each test needs all bits of its mask, so a
            // saveFlags value holding only some bits of ViewOrderFlags leaves view order off.
            const int DataOnlyFlag = 32;
            const int AltRowStylesFlag = 64;
            const int ViewOrderFlags = 136;
            // These working variables are shared by the row pass, the cell loop and the column
            // pass, and each loop resets the ones it uses before filling them, so a value from an
            // earlier row or cell does not leak into the next record.
            StyleInfo styleInfo = null;
            SheetView target = spread.Sheets[sheetIndex];
            int index = -1;
            int column = -1;
            int styleIndex = -1;
            TriCoord key = null;
            object backingValue = null;
            object expression = null;
            bool isComposed = false;
            bool dataOnly = false;
            bool saveAltRowStyles = false;
            bool useViewOrder = false;
            bool rowHasSpans = false;
            // Every sheet row covered by any span; null when spans are not looked at (data-only
            // export or no spans), which the row loop reads as "no span in this row".
            ArrayList spanRows = null;
            try
            {
                // Returning here also skips the SuspendFilter toggle further down, so the style
                // model is left as it was.
                if ((modelsRowCount == 0) || (modelsColCount == 0))
                {
                    return;
                }
                dataOnly = ((int)saveFlags & DataOnlyFlag) == DataOnlyFlag;
                saveAltRowStyles = ((int)saveFlags & AltRowStylesFlag) == AltRowStylesFlag;
                useViewOrder = ((int)saveFlags & ViewOrderFlags) == ViewOrderFlags;
                // Spans only matter when styles are written; rows listed here later bypass the
                // sparse column walk so every column of a spanned row is visited.
                if (!dataOnly && !target.SpanModel.IsEmpty())
                {
                    spanRows = new ArrayList();
                    IEnumerator spanEnumerator = target.SpanModel.GetEnumerator(0, 0, target.RowCount, target.ColumnCount);
                    spanEnumerator.Reset();
                    while (spanEnumerator.MoveNext())
                    {
                        CellRange range = (CellRange)spanEnumerator.Current;
                        // For example a span at row 4 with RowCount 3 adds rows 4, 5 and 6; the
                        // Contains check keeps each row listed once even when spans overlap.
                        int lastSpanRow = range.Row + (range.RowCount - 1);
                        for (int spanRow = range.Row; spanRow <= lastSpanRow; spanRow++)
                        {
                            if (!spanRows.Contains(spanRow))
                            {
                                spanRows.Add(spanRow);
                            }
                        }
                    }
                }
                // A grouping model is replaced by the model it wraps, so later GetValue and
                // IsRowUsed calls read that underlying model.
                if (dataModel is IGroupSupport)
                {
                    dataModel = ((IGroupSupport)dataModel).TargetModel;
                }
                // Filtering on the default style model is suspended during the walk and switched
                // back on after both passes.
                if (styleModel is DefaultSheetStyleModel)
                {
                    ((DefaultSheetStyleModel)styleModel).SuspendFilter = true;
                }
                // The counts become exclusive bounds on the output position and are capped at the
                // grid size of the target format: 1,048,576 rows and 16,384 columns for Excel
                // 2007, 65,536 rows and 256 columns otherwise. For example firstRowToWrite 10 and
                // 100 model rows give a bound of 110; i runs from startingRow, and at i = 100 the
                // output row 110 reaches the bound and the loop stops, so model rows 0 to 99 are
                // visited.
                if (ExportingTo == ExcelVersion.Excel2007)
                {
                    modelsRowCount = Math.Min(0x100000, firstRowToWrite + modelsRowCount);
                    modelsColCount = Math.Min(0x4000, firstColToWrite + modelsColCount);
                }
                else
                {
                    modelsRowCount = Math.Min(0x10000, firstRowToWrite + modelsRowCount);
                    modelsColCount = Math.Min(0x100, firstColToWrite + modelsColCount);
                }
                for (int i = startingRow; i < modelsRowCount; i++)
                {
                    int row = i;
                    // index is the output row; row stays the view row until the bounds checks pass
                    // and is then replaced by the model row.
                    index = row + firstRowToWrite;
                    if ((spanRows != null) && spanRows.Contains(row))
                    {
                        rowHasSpans = true;
                    }
                    else
                    {
                        rowHasSpans = false;
                    }
                    bool isAutoTextRow = false;
                    bool forceCellStyles = false;
                    bool hasRowStyle = false;
                    // Looked up with the view row, before it is mapped to a model row; the
                    // remainder picks the alternating-row slot.
                    bool hasAltRowStyle = styleModel.GetDirectAltRowInfo(row % styleModel.AltRowCount, null) != null;
                    // Data rows exported in view order are read from the model row that the view
                    // row maps to; header rows and other exports use the row as it is.
                    int modelRow = (useViewOrder && !isRowHeader && !isColumnHeader) ? target.GetModelRowFromViewRow(row) : row;
                    // A data row is skipped outright only when both models can report usage and
                    // neither reports the model row used, and when the row has no span and no
                    // alternating style that must be saved; header rows are never skipped here.
                    if (!isColumnHeader && !isRowHeader && !(hasAltRowStyle && saveAltRowStyles) && !rowHasSpans
                        && (dataModel is IOptimizedEnumerationSupport) && !dataModel.IsRowUsed(modelRow)
                        && (styleModel is IOptimizedEnumerationSupport) && !styleModel.IsRowUsed(modelRow))
                    {
                        continue;
                    }
                    // Reset per row, because the row-level record below must reflect only this
                    // row.
                    styleInfo = null;
                    backingValue = null;
                    expression = null;
                    isComposed = false;
                    // Stops at the first output row past the capped bound; rows are visited in
                    // increasing order, so no later row can fit.
                    if (ExportingTo == ExcelVersion.Excel2007)
                    {
                        if (index > 0xFFFFF)
                        {
                            break;
                        }
                        if (index >= modelsRowCount)
                        {
                            break;
                        }
                    }
                    else if ((index > 0xFFFF) || (index >= modelsRowCount))
                    {
                        break;
                    }
                    row = modelRow;
                    if (!dataOnly)
                    {
                        // The row's own style, looked up with column -1, is copied so changes made
                        // below (such as the back color) do not touch the style model.
                        styleInfo = styleModel.GetDirectInfo(row, -1, null);
                        if (styleInfo != null)
                        {
                            styleInfo = new StyleInfo(styleInfo);
                            hasRowStyle = true;
                        }
                        // Without a direct row style, the alternating-row style stands in for it
                        // when alternating styles are saved; that object is used as returned, not
                        // copied.
                        if ((styleInfo == null) && saveAltRowStyles)
                        {
                            styleInfo = styleModel.GetDirectAltRowInfo(row % styleModel.AltRowCount, null);
                            if (styleInfo != null)
                            {
                                hasRowStyle = true;
                            }
                        }
                    }
                    if (isColumnHeader)
                    {
                        // The auto-text row is either the header row named by AutoTextIndex, or
                        // the last column-header row when AutoTextIndex is below target.firstRow.
                        // It is only treated as auto text when the sheet's data model, or the
                        // model a GroupDataModel wraps, has a data source.
                        if ((target.ColumnHeader.AutoTextIndex == row) || ((target.ColumnHeader.AutoTextIndex < target.firstRow) && (row == (target.ColumnHeader.RowCount - 1))))
                        {
                            if ((target.DataModel is IDataSourceSupport) && (((IDataSourceSupport)target.DataModel).DataSource != null))
                            {
                                isAutoTextRow = true;
                            }
                            if ((target.DataModel is GroupDataModel) && (((GroupDataModel)target.DataModel).TargetModel is IDataSourceSupport) && (((IDataSourceSupport)((GroupDataModel)target.DataModel).TargetModel).DataSource != null))
                            {
                                isAutoTextRow = true;
                            }
                        }
                    }
                    // backingValue was just reset, so this only needs a row style whose cell type
                    // is a hyperlink; its NavigateUrl becomes the row's value and makes the row
                    // force cell styles below.
                    if ((hasRowStyle && (backingValue == null)) && (styleInfo.CellType is HyperLinkCellType))
                    {
                        backingValue = ((HyperLinkCellType)styleInfo.CellType).NavigateUrl;
                    }
                    if (((!dataOnly && !isRowHeader) && !isColumnHeader) && (target.DataModel is IExpressionSupport))
                    {
                        // The row-level formula, looked up with column -1.
                        expression = ((IExpressionSupport)target.DataModel).GetExpression(row, -1);
                    }
                    // Chooses how the row is handled: column-header rows store their composite
                    // style; a row-header row with its own style, a row formula or a row hyperlink
                    // value forces every cell of the row to be written; any other row with a style
                    // stores its composite style.
                    if (isColumnHeader)
                    {
                        if (!dataOnly)
                        {
                            styleInfo = styleModel.GetCompositeInfo(row, -1, -1, null);
                            isComposed = true;
                        }
                    }
                    else if ((isRowHeader && hasRowStyle) || (expression != null) || (backingValue != null))
                    {
                        // In this case styleInfo keeps the direct row style (not composed), so the
                        // row record below, if any, is marked as not composed.
                        forceCellStyles = true;
                    }
                    else if (hasRowStyle)
                    {
                        // The composite style for the whole row (column -1), including the
                        // alternating slot only when alternating styles are saved.
                        styleInfo = saveAltRowStyles ? styleModel.GetCompositeInfo(row, -1, row % styleModel.AltRowCount, null) : styleModel.GetCompositeInfo(row, -1, -1, null);
                        isComposed = true;
                    }
                    if (styleInfo != null)
                    {
                        // Composed styles with no back color of their own take the sheet's back
                        // color, so the exported row matches the sheet's background.
                        if (isComposed && !target.BackColor.IsEmpty)
                        {
                            if (styleInfo.BackColor.IsEmpty)
                            {
                                styleInfo.BackColor = target.BackColor;
                            }
                        }
                        // Equal styles share one entry: FindStyleInList returns -1 when no match
                        // is found, and only then is the style appended and its new position used.
                        styleIndex = FindStyleInList(this.styleList, styleInfo);
                        if (styleIndex == -1)
                        {
                            styleIndex = (short)this.styleList.Add(styleInfo);
                        }
                        // Column -1 in the key marks a row-level record; its value slot is null
                        // and its formula slot holds the row formula, if any.
                        key = new TriCoord(sheetIndex, index, -1);
                        this.cellStyleIndexList.Add((short)styleIndex);
                        this.isStyleComposedList.Add(isComposed);
                        this.cellNotDefaultList.Add(key);
                        this.cellValueList.Add(null);
                        this.cellFormulaList.Add(expression);
                    }
                    // startColumn is the column the cell loop visits next; it starts at
                    // startingColumn and moves either to the next non-empty column or one column
                    // at a time.
                    int startColumn = startingColumn;
                    int nextDefaultDataColumn = -1;
                    int nextDefaultStyleColumn = -1;
                    int nextDataColumn = -1;
                    int nextStyleColumn = -1;
                    // The sparse walk is used only for plain data rows when both models can report
                    // non-empty columns and the row has no forced styles, no view order and no
                    // span. Otherwise every column from startingColumn is visited.
                    if (((!isColumnHeader && !isRowHeader) && (!forceCellStyles && !useViewOrder)) && (((dataModel is IOptimizedEnumerationSupport) && (styleModel is IOptimizedEnumerationSupport)) && !rowHasSpans))
                    {
                        IOptimizedEnumerationSupport dataEnumeration = (IOptimizedEnumerationSupport)dataModel;
                        IOptimizedEnumerationSupport styleEnumeration = (IOptimizedEnumerationSupport)styleModel;
                        // Column queries with row -1 give the first non-empty column of what the
                        // variables call the default row; style queries are skipped in data-only
                        // exports.
                        nextDefaultDataColumn = dataEnumeration.NextNonEmptyColumnInRow(-1, -1);
                        if (!dataOnly)
                        {
                            nextDefaultStyleColumn = styleEnumeration.NextNonEmptyColumnInRow(-1, -1);
                        }
                        nextDataColumn = dataEnumeration.NextNonEmptyColumnInRow(row, -1);
                        if (!dataOnly)
                        {
                            nextStyleColumn = styleEnumeration.NextNonEmptyColumnInRow(row, -1);
                        }
                        // The earlier of the row's and the default row's first data column wins,
                        // and likewise for styles.
                        if ((nextDefaultDataColumn != -1) && ((nextDataColumn == -1) || (nextDefaultDataColumn < nextDataColumn)))
                        {
                            nextDataColumn = nextDefaultDataColumn;
                        }
                        if (!dataOnly && (nextDefaultStyleColumn != -1))
                        {
                            if ((nextStyleColumn == -1) || (nextDefaultStyleColumn < nextStyleColumn))
                            {
                                nextStyleColumn = nextDefaultStyleColumn;
                            }
                        }
                        if (nextDataColumn != -1)
                        {
                            startColumn = Math.Max(startingColumn, nextDataColumn);
                        }
                        else
                        {
                            // With no data column and no usable style column the row has nothing
                            // left to write, so the cell loop is skipped; a row record added above
                            // stays.
                            if ((nextStyleColumn == -1) || dataOnly)
                            {
                                continue;
                            }
                            startColumn = Math.Max(startingColumn, nextStyleColumn);
                        }
                        // When both a data and a style column exist, the walk starts at the
                        // earlier one. For example, data first at column 3 (default row) and 5
                        // (row), style first at column 2, with startingColumn 0, start at max(0,
                        // min(3, 2)) = 2.
                        if (((!dataOnly && (nextStyleColumn != -1)) && (nextDataColumn != -1)))
                        {
                            startColumn = Math.Max(startingColumn, Math.Min(nextDataColumn, nextStyleColumn));
                        }
                    }
                    do
                    {
                        // column is the output column; viewColumn keeps the view position for the
                        // one-column step at the end of the loop.
                        column = startColumn + firstColToWrite;
                        int viewColumn = startColumn;
                        if (useViewOrder)
                        {
                            // In view order the model column is read from the view column; later
                            // lookups use this model column.
                            startColumn = target.GetModelColumnFromViewColumn(startColumn);
                        }
                        bool hasCellStyle = false;
                        bool isColumnBound = false;
                        backingValue = null;
                        expression = null;
                        styleInfo = null;
                        styleIndex = -1;
                        isComposed = false;
                        // The same grid limits as for rows end the cell loop once the output
                        // column passes the capped bound.
                        if (ExportingTo == ExcelVersion.Excel2007)
                        {
                            if (column > 0x3fff)
                            {
                                break;
                            }
                            if (column >= modelsColCount)
                            {
                                break;
                            }
                        }
                        else if ((column > 0xff) || (column >= modelsColCount))
                        {
                            break;
                        }
                        // A column counts as bound when the data model reports it bound, or, for a
                        // GroupDataModel, whenever its wrapped model has a data source, which
                        // marks every column bound.
                        if ((target.DataModel is IDataSourceSupport) && ((IDataSourceSupport)target.DataModel).IsColumnBound(startColumn))
                        {
                            isColumnBound = true;
                        }
                        if ((target.DataModel is GroupDataModel) && (((GroupDataModel)target.DataModel).TargetModel is IDataSourceSupport) && (((IDataSourceSupport)((GroupDataModel)target.DataModel).TargetModel).DataSource != null))
                        {
                            isColumnBound = true;
                        }
                        // On the auto-text header row a bound column exports its column label,
                        // found through the view column; every other cell exports the model value.
                        if (isColumnHeader && isAutoTextRow && isColumnBound)
                        {
                            backingValue = target.GetColumnLabel(row, target.GetViewColumnFromModelColumn(startColumn));
                        }
                        else
                        {
                            backingValue = dataModel.GetValue(row, startColumn);
                        }
                        if (!dataOnly)
                        {
                            // The cell formula; expression was reset above, so the null check
                            // always passes here.
                            if (((!isRowHeader && !isColumnHeader) && (target.DataModel is IExpressionSupport)) && (expression == null))
                            {
                                expression = ((IExpressionSupport)target.DataModel).GetExpression(row, startColumn);
                            }
                            // A direct cell style only counts on its own when the cell has no
                            // formula and no value; cells with either are styled by the next check
                            // anyway.
                            if (((!forceCellStyles && (expression == null)) && (backingValue == null)) && (styleModel.GetDirectInfo(row, startColumn, null) != null))
                            {
                                hasCellStyle = true;
                            }
                            // Cells that are forced, styled, hold a formula or hold a value get
                            // their composite style. Cells in a styled row whose column also has a
                            // direct style get one too, so the point where a row style meets a
                            // column style is written.
                            if ((forceCellStyles || hasCellStyle) || ((expression != null) || (backingValue != null)))
                            {
                                styleInfo = saveAltRowStyles ? styleModel.GetCompositeInfo(row, startColumn, row % styleModel.AltRowCount, null) : styleModel.GetCompositeInfo(row, startColumn, -1, null);
                                isComposed = true;
                            }
                            else if (hasRowStyle && (styleModel.GetDirectInfo(-1, startColumn, null) != null))
                            {
                                styleInfo = saveAltRowStyles ? styleModel.GetCompositeInfo(row, startColumn, row % styleModel.AltRowCount, null) : styleModel.GetCompositeInfo(row, startColumn, -1, null);
                                isComposed = true;
                            }
                        }
                        // isNumeric marks values that should be written as numbers; string values
                        // with it set are parsed to double further down.
                        bool isNumeric = false;
                        if (styleInfo != null)
                        {
                            // The general-format path applies when there is a value and the
                            // renderer is exactly GeneralCellType (not a subclass) with an empty
                            // format string.
                            bool useGeneralFormat = ((backingValue != null) && (styleInfo.Renderer != null)) && (styleInfo.Renderer.GetType() == typeof(GeneralCellType))
                                && ((((GeneralCellType)styleInfo.Renderer).FormatString == null) || (((GeneralCellType)styleInfo.Renderer).FormatString.Length == 0));
                            if (useGeneralFormat)
                            {
                                GeneralCellType renderer = (GeneralCellType)styleInfo.Renderer;
                                GeneralCellType generalType = new GeneralCellType();
                                StyleInfo generalStyle = new StyleInfo(styleInfo);
                                // The renderer's format string is empty on this path, so the style
                                // copy with the new date-format general type always replaces
                                // styleInfo. The format comes from the renderer's parse format, or
                                // falls back to "g" with the current culture when that is empty.
                                if (backingValue is DateTime)
                                {
                                    IFormatProvider provider = null;
                                    string format = string.Empty;
                                    generalStyle.CellType = generalType;
                                    generalType.IsDateFormat = true;
                                    if (renderer.FormatString == null || renderer.FormatString.Length == 0)
                                    {
                                        renderer.GetParseFormat(-1, -1, ref format, ref provider);
                                        if ((format != null) && (format.Length > 0))
                                        {
                                            generalType.FormatString = format;
                                            generalType.DateTimeFormat = (DateTimeFormatInfo)provider;
                                        }
                                        else
                                        {
                                            generalType.FormatString = "g";
                                            generalType.DateTimeFormat = DateTimeFormatInfo.CurrentInfo;
                                        }
                                        styleInfo = generalStyle;
                                    }
                                    isNumeric = true;
                                }
                                else if (backingValue is TimeSpan)
                                {
                                    IFormatProvider timeProvider = null;
                                    string timeFormat = string.Empty;
                                    generalStyle.CellType = generalType;
                                    generalType.IsDateFormat = true;
                                    if (renderer.FormatString == null || renderer.FormatString.Length == 0)
                                    {
                                        renderer.GetParseFormat(-1, -1, ref timeFormat, ref timeProvider);
                                        if ((timeFormat != null) && (timeFormat.Length > 0))
                                        {
                                            generalType.FormatString = timeFormat;
                                            generalType.DateTimeFormat = (DateTimeFormatInfo)timeProvider;
                                        }
                                        else
                                        {
                                            generalType.FormatString = "g";
                                            generalType.DateTimeFormat = DateTimeFormatInfo.CurrentInfo;
                                        }
                                        styleInfo = generalStyle;
                                    }
                                    isNumeric = true;
                                }
                                else if (backingValue is string)
                                {
                                    if ((expression == null) && (((string)backingValue).Length == 0))
                                    {
                                        expression = new StringExpression("");
                                    }
                                }
                                else
                                {
                                    // Other values count as numeric when their text parses in the
                                    // current culture with any number style. For example 12.5
                                    // gives "12.5", which parses in a culture using a period as
                                    // decimal mark, while a bool gives "True", which does not.
                                    double parsedNumber = 0.0;
                                    isNumeric = double.TryParse(backingValue.ToString(), NumberStyles.Any, CultureInfo.CurrentCulture.NumberFormat, out parsedNumber);
                                    IFormatProvider numberProvider = null;
                                    string numberFormat = string.Empty;
                                    generalType.IsDateFormat = false;
                                    generalStyle.CellType = generalType;
                                    // As with dates, the style copy with a non-date general type
                                    // replaces styleInfo, using the renderer's number format or
                                    // "g" with the current number format.
                                    if (renderer.FormatString == null || renderer.FormatString.Length == 0)
                                    {
                                        renderer.GetParseFormat(-1, -1, ref numberFormat, ref numberProvider);
                                        if ((numberFormat != null) && (numberFormat.Length > 0))
                                        {
                                            generalType.FormatString = numberFormat;
                                            generalType.NumberFormat = (NumberFormatInfo)numberProvider;
                                        }
                                        else
                                        {
                                            generalType.FormatString = "g";
                                            generalType.NumberFormat = NumberFormatInfo.CurrentInfo;
                                        }
                                        styleInfo = generalStyle;
                                    }
                                }
                            }
                            else if ((styleInfo.CellType is TextCellType) && ((TextCellType)styleInfo.CellType).Password)
                            {
                                backingValue = styleInfo.Formatter.Format(backingValue);
                            }
                            else if (!(styleInfo.CellType is PercentCellType) && (styleInfo.CellType != null))
                            {
                                if (((styleInfo.CellType is CurrencyCellType) || (styleInfo.CellType is IntegerCellType)) || ((styleInfo.CellType is DoubleCellType) || (styleInfo.CellType is DateTimeCellType)))
                                {
                                    isNumeric = true;
                                }
                                // The value rewrites below apply only to cell types other than
                                // exactly GeneralCellType.
                                if (styleInfo.CellType.GetType() != typeof(GeneralCellType))
                                {
                                    if (styleInfo.CellType is HyperLinkCellType)
                                    {
                                        backingValue = ((HyperLinkCellType)styleInfo.CellType).NavigateUrl;
                                    }
                                    else if (styleInfo.CellType is CheckBoxCellType)
                                    {
                                        // Checkbox values become booleans: null becomes false, 0
                                        // and 1 map to false and true through Int16 conversion.
                                        // When that conversion throws, a double conversion is
                                        // tried, so the string "1.0" becomes true. Other numbers,
                                        // such as 2, and values that fail both conversions are
                                        // left as they are.
                                        if (!(backingValue is bool))
                                        {
                                            if (backingValue == null)
                                            {
                                                backingValue = false;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    short shortValue = Convert.ToInt16(backingValue);
                                                    if (shortValue == 0)
                                                    {
                                                        backingValue = false;
                                                    }
                                                    else if (shortValue == 1)
                                                    {
                                                        backingValue = true;
                                                    }
                                                }
                                                catch
                                                {
                                                    try
                                                    {
                                                        double doubleValue = Convert.ToDouble(backingValue);
                                                        if (doubleValue == 0.0)
                                                        {
                                                            backingValue = false;
                                                        }
                                                        else if (doubleValue == 1.0)
                                                        {
                                                            backingValue = true;
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (styleInfo.CellType is ComboBoxCellType)
                                    {
                                        if (backingValue != null)
                                        {
                                            ComboBoxCellType comboType = (ComboBoxCellType)styleInfo.CellType;
                                            try
                                            {
                                                // When the combo box does not use its value, the
                                                // value is replaced by the combo's formatted text. A
                                                // result that parses as a double with default
                                                // parsing becomes that number. A failure in either
                                                // step keeps the value as it was at that point.
                                                if (!comboType.UseValue)
                                                {
                                                    backingValue = comboType.Format(backingValue);
                                                }
                                                double comboNumber = 0.0;
                                                if (((backingValue is string) && double.TryParse((string)backingValue, out comboNumber)))
                                                {
                                                    backingValue = comboNumber;
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    else if ((styleInfo.CellType is ListBoxCellType) && (backingValue != null))
                                    {
                                        // List box values are read as base-10 integer text, so "7"
                                        // becomes 7 and numeric. A non-string value makes the cast
                                        // throw and is kept unchanged and not numeric.
                                        try
                                        {
                                            backingValue = Convert.ToInt32((string)backingValue, 10);
                                            isNumeric = true;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                            // Numeric cells holding text are parsed in the current culture; for
                            // example a currency cell with "1,234.5" becomes 1234.5 where the
                            // comma groups digits, and text that does not parse stays a string.
                            if (isNumeric && (backingValue is string))
                            {
                                double parsedValue;
                                if (double.TryParse((string)backingValue, NumberStyles.Any, CultureInfo.CurrentCulture.NumberFormat, out parsedValue))
                                {
                                    backingValue = parsedValue;
                                }
                            }
                            else if (((((backingValue is float) || (backingValue is double)) || ((backingValue is decimal) || (backingValue is sbyte))) || (((backingValue is short) || (backingValue is int)) || ((backingValue is long) || (backingValue is byte)))) || ((backingValue is ushort) || (backingValue is uint) || (backingValue is ulong)))
                            {
                                double number = Convert.ToDouble(backingValue);
                                if (((double.IsInfinity(number) || double.IsNaN(number)) || double.IsNegativeInfinity(number)) || double.IsPositiveInfinity(number))
                                {
                                    backingValue = null;
                                }
                                else
                                {
                                    backingValue = number;
                                }
                            }
                            else if (((!(backingValue is DateTime) && !(backingValue is TimeSpan)) && ((!(backingValue is CalcError) && !(backingValue is string))) && (backingValue != null)))
                            {
                                backingValue = backingValue.ToString();
                            }
                            // The sheet's back color fills empty back colors of composed cell
                            // styles, as for rows.
                            if (isComposed && !target.BackColor.IsEmpty)
                            {
                                if (styleInfo.BackColor.IsEmpty)
                                {
                                    styleInfo.BackColor = target.BackColor;
                                }
                            }
                            // The cell record; its five list items are appended together so the
                            // lists stay aligned.
                            key = new TriCoord(sheetIndex, index, column);
                            this.cellNotDefaultList.Add(key);
                            this.cellValueList.Add(backingValue);
                            this.cellFormulaList.Add(expression);
                            styleIndex = FindStyleInList(this.styleList, styleInfo);
                            if (styleIndex == -1)
                            {
                                styleIndex = (short)this.styleList.Add(styleInfo);
                            }
                            this.cellStyleIndexList.Add((short)styleIndex);
                            this.isStyleComposedList.Add(isComposed);
                        }
                        else if (dataOnly && (backingValue != null))
                        {
                            // Numeric values become doubles. Byte and sbyte are not in this list
                            // and fall to the text branch below, so a byte 5 becomes "5".
                            if (((backingValue is int) || (backingValue is short)) || (((backingValue is float) || (backingValue is double)) || ((backingValue is decimal) || (backingValue is long))) || ((backingValue is uint) || (backingValue is ushort) || (backingValue is ulong)))
                            {
                                backingValue = Convert.ToDouble(backingValue);
                            }
                            else if (backingValue is DateTime)
                            {
                                // Dates become OLE Automation date serial numbers.
                                backingValue = ((DateTime)backingValue).ToOADate();
                            }
                            else if (backingValue is TimeSpan)
                            {
                                // Time spans become fractions of a day; 12 hours gives 0.5.
                                backingValue = ((TimeSpan)backingValue).TotalDays;
                            }
                            else if (backingValue is CalcError)
                            {
                                backingValue = ((CalcError)backingValue).ToString();
                            }
                            else if (!(backingValue is string) && (backingValue != null))
                            {
                                backingValue = backingValue.ToString();
                            }
                            key = new TriCoord(sheetIndex, index, column);
                            this.cellNotDefaultList.Add(key);
                            this.cellValueList.Add(backingValue);
                            this.cellFormulaList.Add(null);
                            this.cellStyleIndexList.Add((short)-1);
                            this.isStyleComposedList.Add(false);
                        }
                        // Same conditions as the sparse start above; here the next non-empty
                        // column after startColumn is found.
                        if (((!isRowHeader && !isColumnHeader) && ((!forceCellStyles && !useViewOrder) && (!rowHasSpans && (dataModel is IOptimizedEnumerationSupport)))) && (styleModel is IOptimizedEnumerationSupport))
                        {
                            IOptimizedEnumerationSupport dataEnumeration = (IOptimizedEnumerationSupport)dataModel;
                            IOptimizedEnumerationSupport styleEnumeration = (IOptimizedEnumerationSupport)styleModel;
                            nextDataColumn = dataEnumeration.NextNonEmptyColumnInRow(row, startColumn);
                            if (!dataOnly)
                            {
                                // If the next data column is the adjacent one, no style column can
                                // come before it, so the style lookup is skipped and the data
                                // column is reused.
                                if ((nextDataColumn == -1) || (nextDataColumn > (startColumn + 1)))
                                {
                                    nextStyleColumn = styleEnumeration.NextNonEmptyColumnInRow(row, startColumn);
                                }
                                else
                                {
                                    nextStyleColumn = nextDataColumn;
                                }
                            }
                            // The default-row lookups are likewise needed only when the row's next
                            // data column is not adjacent; otherwise every candidate is that
                            // adjacent column.
                            if ((nextDataColumn == -1) || (nextDataColumn > (startColumn + 1)))
                            {
                                nextDefaultDataColumn = dataEnumeration.NextNonEmptyColumnInRow(-1, startColumn);
                                if (!dataOnly)
                                {
                                    // A next default data column of -1 also looks up the
                                    // default style column.
                                    if ((nextDefaultDataColumn == -1) || (nextDefaultDataColumn > (startColumn + 1)))
                                    {
                                        nextDefaultStyleColumn = styleEnumeration.NextNonEmptyColumnInRow(-1, startColumn);
                                    }
                                    else
                                    {
                                        nextDefaultStyleColumn = nextDefaultDataColumn;
                                    }
                                }
                            }
                            else
                            {
                                nextDefaultDataColumn = nextDefaultStyleColumn = nextDataColumn;
                            }
                            if ((nextDefaultDataColumn != -1) && ((nextDataColumn == -1) || (nextDefaultDataColumn < nextDataColumn)))
                            {
                                nextDataColumn = nextDefaultDataColumn;
                            }
                            if (!dataOnly && (nextDefaultStyleColumn != -1))
                            {
                                if ((nextStyleColumn == -1) || (nextDefaultStyleColumn < nextStyleColumn))
                                {
                                    nextStyleColumn = nextDefaultStyleColumn;
                                }
                            }
                            // The next visited column is the earlier of the next data and style
                            // columns, and -1 ends the loop. For example, after column 4 with row
                            // data next at 9, row style next at 6 and default style next at 7,
                            // style becomes min(6, 7) = 6 and the walk moves to min(9, 6) = 6.
                            if (nextDataColumn != -1)
                            {
                                startColumn = nextDataColumn;
                            }
                            else if (!dataOnly && (nextStyleColumn != -1))
                            {
                                startColumn = nextStyleColumn;
                            }
                            else
                            {
                                startColumn = -1;
                            }
                            if ((!dataOnly && (nextStyleColumn != -1)) && (nextDataColumn != -1))
                            {
                                startColumn = Math.Min(nextDataColumn, nextStyleColumn);
                            }
                        }
                        else
                        {
                            // Without the sparse walk the loop steps from the view column to the
                            // next one and stops at the data model's column count.
                            startColumn = viewColumn;
                            startColumn++;
                            if (startColumn >= dataModel.ColumnCount)
                            {
                                startColumn = -1;
                            }
                        }
                    }
                    while (startColumn != -1);
                }
                // Column pass: column-level styles and formulas, skipped in data-only exports.
                if (!dataOnly)
                {
                    for (int j = startingColumn; j < modelsColCount; j++)
                    {
                        bool fillColumn = false;
                        column = j + firstColToWrite;
                        // The same output-column limits as in the cell loop end this pass.
                        if (ExportingTo == ExcelVersion.Excel2007)
                        {
                            if (column > 0x3fff)
                            {
                                break;
                            }
                            if (column >= modelsColCount)
                            {
                                break;
                            }
                        }
                        else if ((column > 0xff) || (column >= modelsColCount))
                        {
                            break;
                        }
                        backingValue = null;
                        expression = null;
                        styleInfo = null;
                        isComposed = false;
                        // For row-header areas every column stores its composite style.
                        if (isRowHeader)
                        {
                            styleInfo = styleModel.GetCompositeInfo(-1, j, -1, null);
                            isComposed = true;
                        }
                        else
                        {
                            bool hasColumnStyle = false;
                            if (styleModel.GetDirectInfo(-1, j, null) != null)
                            {
                                hasColumnStyle = true;
                            }
                            // A direct column style is written per cell for column headers and as
                            // a single composite column record for other areas.
                            if (hasColumnStyle)
                            {
                                if (isColumnHeader)
                                {
                                    fillColumn = true;
                                }
                                else
                                {
                                    styleInfo = styleModel.GetCompositeInfo(-1, j, -1, null);
                                    isComposed = true;
                                }
                            }
                            // The column's formula, looked up with row -1.
                            if ((!isRowHeader && !isColumnHeader) && (target.DataModel is IExpressionSupport))
                            {
                                expression = ((IExpressionSupport)target.DataModel).GetExpression(-1, j);
                            }
                            // A hyperlink column style gives the column its NavigateUrl as value;
                            // backingValue was reset for this column, so only the style matters
                            // here.
                            if (((hasColumnStyle && (backingValue == null)) && ((styleInfo != null) && (styleInfo.CellType is HyperLinkCellType))) && (backingValue == null))
                            {
                                backingValue = ((HyperLinkCellType)styleInfo.CellType).NavigateUrl;
                            }
                            // A column with a formula or a value is written cell by cell rather
                            // than as one column record.
                            if ((expression != null) || (backingValue != null))
                            {
                                fillColumn = true;
                            }
                        }
                        if (fillColumn)
                        {
                            // Column headers fill their header rows; other areas fill every sheet
                            // row, with k used as the model row.
                            int rowCount = isColumnHeader ? target.ColumnHeaderRowCount : target.RowCount;
                            for (int k = 0; k < rowCount; k++)
                            {
                                index = k + firstRowToWrite;
                                bool found = false;
                                // Each cell is checked against every record added so far, so cells
                                // already written in the row pass keep their own record; this scan
                                // grows with the number of records.
                                int count = this.cellNotDefaultList.Count;
                                key = new TriCoord(sheetIndex, index, column);
                                for (int m = 0; m < count; m++)
                                {
                                    if (TriCoordCompare.Compare(key, (TriCoord)this.cellNotDefaultList[m]) == 0)
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    expression = null;
                                    // A missing cell gets the composite style for its row and
                                    // column, the back color fallback, the column value and the
                                    // column formula.
                                    styleInfo = styleModel.GetCompositeInfo(k, j, -1, null);
                                    isComposed = true;
                                    if (isComposed && !target.BackColor.IsEmpty)
                                    {
                                        if (styleInfo.BackColor.IsEmpty)
                                        {
                                            styleInfo.BackColor = target.BackColor;
                                        }
                                    }
                                    styleIndex = FindStyleInList(this.styleList, styleInfo);
                                    if (styleIndex == -1)
                                    {
                                        styleIndex = (short)this.styleList.Add(styleInfo);
                                    }
                                    this.cellStyleIndexList.Add((short)styleIndex);
                                    this.cellNotDefaultList.Add(key);
                                    this.cellValueList.Add(backingValue);
                                    if (target.DataModel is IExpressionSupport)
                                    {
                                        expression = ((IExpressionSupport)target.DataModel).GetExpression(-1, j);
                                    }
                                    this.cellFormulaList.Add(expression);
                                    this.isStyleComposedList.Add(isComposed);
                                }
                            }
                        }
                        else if (styleInfo != null)
                        {
                            if ((!isRowHeader && !isColumnHeader) && (target.DataModel is IExpressionSupport))
                            {
                                expression = ((IExpressionSupport)target.DataModel).GetExpression(-1, j);
                            }
                            if (isComposed && !target.BackColor.IsEmpty)
                            {
                                if (styleInfo.BackColor.IsEmpty)
                                {
                                    styleInfo.BackColor = target.BackColor;
                                }
                            }
                            styleIndex = FindStyleInList(this.styleList, styleInfo);
                            if (styleIndex == -1)
                            {
                                styleIndex = (short)this.styleList.Add(styleInfo);
                            }
                            key = new TriCoord(sheetIndex, -1, column);
                            this.cellStyleIndexList.Add((short)styleIndex);
                            this.cellNotDefaultList.Add(key);
                            this.cellValueList.Add(null);
                            this.cellFormulaList.Add(expression);
                            this.isStyleComposedList.Add(isComposed);
                        }
                    }
                }
                // Filtering on the default style model is switched back on once both passes are
                // done.
                if (styleModel is DefaultSheetStyleModel)
                {
                    ((DefaultSheetStyleModel)styleModel).SuspendFilter = false;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error find modified cells", ex);
            }
        }

        /// <summary>
        /// Fills newborder side by side from oldborder: each side takes its own color and style
        /// when oldborder has them defined, otherwise the overall BorderColor and BorderStyle.
        /// Sizes are copied from TopSize, BottomSize, LeftSize and RightSize without that check.
        /// </summary>
        private void ExcelGetODFBorder(Border oldborder, Border newborder)
        {
            if (oldborder.IsDefined(BorderProperty.BorderColorTop))
            {
                newborder.BorderColorTop = oldborder.BorderColorTop;
            }
            else
            {
                newborder.BorderColorTop = oldborder.BorderColor;
            }
            if (oldborder.IsDefined(BorderProperty.BorderStyleTop))
            {
                newborder.BorderStyleTop = oldborder.BorderStyleTop;
            }
            else
            {
                newborder.BorderStyleTop = oldborder.BorderStyle;
            }
            // The size is copied whatever the defined state of the top color or style.
            newborder.BorderSizeTop = oldborder.TopSize;

            if (oldborder.IsDefined(BorderProperty.BorderColorBottom))
            {
                newborder.BorderColorBottom = oldborder.BorderColorBottom;
            }
            else
            {
                newborder.BorderColorBottom = oldborder.BorderColor;
            }
            if (oldborder.IsDefined(BorderProperty.BorderStyleBottom))
            {
                newborder.BorderStyleBottom = oldborder.BorderStyleBottom;
            }
            else
            {
                newborder.BorderStyleBottom = oldborder.BorderStyle;
            }
            // The bottom side follows the same fallback rule as the top.
            newborder.BorderSizeBottom = oldborder.BottomSize;

            if (oldborder.IsDefined(BorderProperty.BorderColorLeft))
            {
                newborder.BorderColorLeft = oldborder.BorderColorLeft;
            }
            else
            {
                newborder.BorderColorLeft = oldborder.BorderColor;
            }
            if (oldborder.IsDefined(BorderProperty.BorderStyleLeft))
            {
                newborder.BorderStyleLeft = oldborder.BorderStyleLeft;
            }
            else
            {
                newborder.BorderStyleLeft = oldborder.BorderStyle;
            }
            // The left side follows the same fallback rule.
            newborder.BorderSizeLeft = oldborder.LeftSize;

            if (oldborder.IsDefined(BorderProperty.BorderColorRight))
            {
                newborder.BorderColorRight = oldborder.BorderColorRight;
            }
            else
            {
                newborder.BorderColorRight = oldborder.BorderColor;
            }
            if (oldborder.IsDefined(BorderProperty.BorderStyleRight))
            {
                newborder.BorderStyleRight = oldborder.BorderStyleRight;
            }
            else
            {
                newborder.BorderStyleRight = oldborder.BorderStyle;
            }
            // The right side follows the same rule; newborder ends up with all four sides set.
            newborder.BorderSizeRight = oldborder.RightSize;
        }
    }
}
