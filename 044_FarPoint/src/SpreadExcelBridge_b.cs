/*
 * Turns workbook parts handed over by the Excel reader into Spread objects: conditional formats,
 * defined names, new sheets, iteration limits, headers and footers, page breaks and margins. Each
 * method writes either into the sheets of the Spread control or, when no control is present, into
 * the single sheetView. Formula bytes become calc expressions through FormulaParser2. Every parse
 * receives the shared fields namedRangeList, externNames2, customNameList, formulaContext,
 * rangeNames and cellValues. ExcelAddSheet appends each new sheet's data model to cellValues, and
 * ExcelSetCustomNames stores its name list in customNameList, so later parses see those sheets and
 * names. Header and footer text passes through BuildHeaderFooterText, which rewrites Excel's
 * ampersand codes as Spread's slash codes and collects the colors and images they refer to into
 * the sheet's PrintInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;

internal partial class SpreadExcelBridge : FarPoint.Excel.JalneFenRead, FarPoint.Excel.JalneFenXml, FarPoint.Excel.JalneFenBiffRead, FarPoint.Excel.JalneFenWrite, FarPoint.Excel.JalneFenBiffWrite, IFormattedValueWriter, FarPoint.Excel.JalneFenBiffRead3, FarPoint.Excel.JalneFenBiffRead2, FarPoint.Excel.JalneFenXml2, FarPoint.Excel.JalneFenWrite2, FarPoint.Excel.JalneFenRead3, FarPoint.Excel.JalneFenReadOptimized, FarPoint.Excel.JalneFenXMlOptimized, FarPoint.Excel.JalneFenLossless2, FarPoint.Excel.JalneFenLossless, FarPoint.Excel.JalneFenXml3, FarPoint.Excel.ISupportedProduct, FarPoint.Excel.IProtectionSupport2, FarPoint.Excel.IProtectionSupport, FarPoint.Excel.JalneFenBiffWrite3, FarPoint.Excel.JalneFenBiffWrite2, FarPoint.Excel.JalneFenBiffWrite4, FarPoint.Excel.JalneFenBiffWrite5, FarPoint.Excel.JalneFenBiffWrite6, FarPoint.Excel.JalneFenXml7, FarPoint.Excel.JalneFenXml6, FarPoint.Excel.JalneFenSheetBackgroundSupport, FarPoint.Excel.IOptimizedExcel, FarPoint.Excel.ISupportMultiThreading, FarPoint.Excel.JalneFenXml5, FarPoint.Excel.IOptimizedExcel3, FarPoint.Excel.IOptimizedExcel2, FarPoint.Excel.IOptimizedMemoryExcelExport, FarPoint.Excel.JalneFenRangeGroupSupport, FarPoint.Excel.JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, FarPoint.Excel.IBackwardCompatibility, FarPoint.Excel.IOptimizedExcel4
{
    /// <summary>
    /// Builds one conditional format from parallel range arrays (element i of the four arrays is
    /// one rectangle) and two formula byte blocks, then attaches it to the sheet at index. Two
    /// paths exist. When the MaxColumns bits are not all set in openFlags, it builds a rule object
    /// and hands every range to ApplyConditionalFormatting. Otherwise it writes a style into the
    /// sheet's IConditionalFormatSupport model cell by cell, row by row or column by column. It
    /// returns false when no formula parses or when the first path meets an unknown formattype.
    /// </summary>
    public bool ExcelSetConditionalFormat(short index, int[] iStartRow, int[] iEndRow, int[] iStartCol, int[] iEndCol, byte formattype, FarPoint.Excel.JalneFenXF styleXF, bool bBold, System.Drawing.FontStyle fontStyle, int fontSize, int fontScript, byte[] data1, byte[] data2)
    {
        FarPoint.Win.Spread.SheetView sv = GetSheet(index);
        // This test chooses the path. All MaxColumns bits must be present in openFlags for the
        // style-model path below; any missing bit selects the rule-object path.
        var _spreadgcversion = ((int)openFlags & MaxColumns) == MaxColumns;
        if (!_spreadgcversion)
        {
            FarPoint.CalcEngine.Expression e1 = null;
            FarPoint.CalcEngine.Expression e2 = null;
            string sFormula1 = null;
            // The style comes from the XF record once and is shared by every range's rule.
            FarPoint.Win.Spread.StyleInfo style = ToStyleInfoWithOptions(styleXF, true);

            // When the XF carries neither a format object nor a nonzero format id, the formatter
            // is cleared so the rule does not impose a number format.
            if (styleXF.Format == null && styleXF.FormatID == 0)
            {
                style.Formatter = null;
            }
            int length = iStartRow.Length;
            int rowCount = sv.RowCount;
            int columnCount = sv.ColumnCount;
            var styleModel = sv.Models.aj;
            List<FarPoint.Win.Spread.Model.CellRange> ranges = new List<FarPoint.Win.Spread.Model.CellRange>();
            bool evaluate = this.HasOpenFlag8();
            bool throwOnUnknownFunction = this.HasOpenFlag4();

            FarPoint.Win.Spread.HighlightConditionalFormattingRule highlightConditionalFormattingRule = null;
            FarPoint.Win.Spread.UnaryComparisonConditionalFormattingRule unaryComparisonConditionalFormatting = null;
            for (int i = 0; i < length; i++)
            {
                // Formulas are parsed again for every range because their relative references are
                // anchored at that range's top-left cell.
                this.ParseFormulaPair(index, iStartRow[i], iEndRow[i], iStartCol[i], iEndCol[i], data1, data2, out e1, out e2);

                // A range whose two formulas both fail to parse ends the whole call with false,
                // before ApplyConditionalFormatting runs.
                if ((e1 == null) && (e2 == null))
                {
                    return false;
                }

                // The data model's own unparser is preferred; otherwise the default parser writes
                // the text, in R1C1 form when the sheet uses that reference style.
                FarPoint.Win.Spread.Model.IExpressionSupport2 expressionSupport = sv.DataModel as FarPoint.Win.Spread.Model.IExpressionSupport2;
                if (expressionSupport != null)
                {
                    sFormula1 = expressionSupport.UnparseFormula(iStartRow[i], iStartCol[i], e1);
                }
                else
                {
                    sFormula1 = FarPoint.Win.Spread.Model.Parser.Default.Unparse(e1, iStartRow[i], iStartCol[i], sv.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                }
                // formattype selects the rule: 0 uses the first formula as a plain condition, 1
                // and 2 use both formulas as bounds, and 3 to 8 compare the cell with the first
                // formula.
                switch (formattype)
                {
                    case 0: // highlight cells
                        // Case 0 treats the first formula as a condition to be evaluated for each
                        // cell.
                        highlightConditionalFormattingRule = new FarPoint.Win.Spread.FormulaConditionalFormattingRule(sFormula1, true);
                        break;

                    case 1: // between
                    case 2: // not between
                        string sFormula2;
                        if (expressionSupport != null)
                        {
                            sFormula2 = expressionSupport.UnparseFormula(iStartRow[i], iStartCol[i], e2);
                        }
                        else
                        {
                            sFormula2 = FarPoint.Win.Spread.Model.Parser.Default.Unparse(e2, iStartRow[i], iStartCol[i], sv.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                        }
                        // The first constructor argument is true only for type 2, so type 1 builds
                        // a between rule and type 2 its negation, with sFormula1 and sFormula2 as
                        // the bounds.
                        FarPoint.Win.Spread.BetweenValuesConditionalFormattingRule betweenValuesConditionalFormattingRule = new FarPoint.Win.Spread.BetweenValuesConditionalFormattingRule(
                            formattype == 2, sFormula1, true, sFormula2, true, true);
                        highlightConditionalFormattingRule = betweenValuesConditionalFormattingRule;
                        break;

                    case 3: // equal to
                        unaryComparisonConditionalFormatting = new FarPoint.Win.Spread.UnaryComparisonConditionalFormattingRule(FarPoint.Win.Spread.UnaryComparisonOperator.EqualTo, sFormula1, true, true);
                        break;

                    case 4: // not equal to 
                        unaryComparisonConditionalFormatting = new FarPoint.Win.Spread.UnaryComparisonConditionalFormattingRule(FarPoint.Win.Spread.UnaryComparisonOperator.NotEqualTo, sFormula1, true, true);
                        break;

                    case 5: //greater than
                        unaryComparisonConditionalFormatting = new FarPoint.Win.Spread.UnaryComparisonConditionalFormattingRule(FarPoint.Win.Spread.UnaryComparisonOperator.GreaterThan, sFormula1, true, true);
                        break;

                    case 6: //less than
                        unaryComparisonConditionalFormatting = new FarPoint.Win.Spread.UnaryComparisonConditionalFormattingRule(FarPoint.Win.Spread.UnaryComparisonOperator.LessThan, sFormula1, true, true);
                        break;

                    case 7: //greater than or equal to
                        unaryComparisonConditionalFormatting = new FarPoint.Win.Spread.UnaryComparisonConditionalFormattingRule(FarPoint.Win.Spread.UnaryComparisonOperator.GreaterThanOrEqualTo, sFormula1, true, true);
                        break;

                    case 8: //less than or equal to
                        unaryComparisonConditionalFormatting = new FarPoint.Win.Spread.UnaryComparisonConditionalFormattingRule(FarPoint.Win.Spread.UnaryComparisonOperator.LessThanOrEqualTo, sFormula1, true, true);

                        break;
                        
                    // Any formattype outside 0 to 8 returns false, and nothing is applied for any
                    // range.
                    default: // error
                        return false;
                } // switch

                // Once a unary rule has been built on some pass, this variable stays set, and it
                // replaces whatever the switch stored in the highlight variable on later passes.
                if (unaryComparisonConditionalFormatting != null)
                {
                    highlightConditionalFormattingRule = unaryComparisonConditionalFormatting;
                }
                highlightConditionalFormattingRule.Style.m_j(style);

                int firstRow = iStartRow[i];
                int iEndRow1 = iEndRow[i];
                int firstCol = iStartCol[i];
                int iEndCol1 = iEndCol[i];
                int iStartRow1 = firstRow;
                int iStartCol1 = firstCol;
                int iEndRow2 = iEndRow1;
                int iEndCol2 = iEndCol1;
                // A range reaching past the sheet grows it. An end row of 149 on a 100-row sheet
                // sets RowCount to 150. isFreezing is cleared only for the resize and is set to
                // true afterward.
                if (iEndRow1 >= rowCount)
                {
                    sv.isFreezing = false;
                    rowCount = iEndRow[i] + 1;
                    sv.RowCount = rowCount;
                    sv.isFreezing = true;
                }

                if (iEndCol1 >= columnCount)
                {
                    sv.isFreezing = false;
                    columnCount = iEndCol[i] + 1;
                    sv.ColumnCount = columnCount;
                    sv.isFreezing = true;
                }

                // Rows 0 through 65535 are treated as spanning whole columns, and columns 0
                // through 255 as spanning whole rows; -1 in a CellRange stands for "all" along
                // that axis.
                if (firstRow == 0 && iEndRow1 == 65535)
                {
                    if (firstCol == 0 && iEndCol1 == 255)
                    {
                        // Both full spans together give a range covering the whole sheet.
                        ranges.Add(new FarPoint.Win.Spread.Model.CellRange(-1, -1, -1, -1));
                    }
                    else
                    {
                        // Whole columns, stored as start column and count. Columns 2 to 4 become
                        // CellRange(-1, 2, -1, 3).
                        ranges.Add(new FarPoint.Win.Spread.Model.CellRange(-1, iStartCol1, -1, iEndCol2 - iStartCol1 + 1));
                    }
                }
                else if (firstCol == 0 && iEndCol1 == 255)
                {
                    // Whole rows, stored as start row and count. Rows 10 to 19 become
                    // CellRange(10, -1, 10, -1).
                    ranges.Add(new FarPoint.Win.Spread.Model.CellRange(iStartRow1, -1, iEndRow2 - iStartRow1 + 1, -1));
                }
                else
                {
                    // An ordinary block. Rows 1 to 3 and columns 0 to 1 become CellRange(1, 0, 3,
                    // 2).
                    ranges.Add(new FarPoint.Win.Spread.Model.CellRange(iStartRow1, iStartCol1, iEndRow2 - iStartRow1 + 1, iEndCol2 - iStartCol1 + 1));
                }
            }
            // Add conditional format to all ranges.
            this.ApplyConditionalFormatting(sv, ranges.ToArray(), highlightConditionalFormattingRule);
            // All ranges were collected and handed over above, together with the rule held after
            // the last pass of the loop.
            return true;
        }
        // Style-model path. Nothing is written when the sheet's style model lacks conditional
        // format support, and true is still returned.
        FarPoint.Win.Spread.Model.ISheetStyleModel styleModel1 = sv.Models.Style;
        if (styleModel1 is FarPoint.Win.Spread.IConditionalFormatSupport)
        {
            FarPoint.Win.Spread.NamedStyle style = null;
            FarPoint.Win.Spread.IConditionalFormatSupport conditionalFormat = (FarPoint.Win.Spread.IConditionalFormatSupport)sv.StyleModel;
            int length = iStartRow.Length;
            // IsTrue is the starting value, so a formattype outside 0 to 8 keeps it and the first
            // formula is used as a plain condition.
            FarPoint.Win.Spread.ComparisonOperator comparisonOpr = FarPoint.Win.Spread.ComparisonOperator.IsTrue;
            switch (formattype)
            {
                case 0: // highlight cells
                    comparisonOpr = FarPoint.Win.Spread.ComparisonOperator.IsTrue;
                    break;

                case 1: // between
                    comparisonOpr = FarPoint.Win.Spread.ComparisonOperator.Between;
                    break;

                case 2: // not between
                    comparisonOpr = FarPoint.Win.Spread.ComparisonOperator.NotBetween;
                    break;

                case 3: // equal to
                    comparisonOpr = FarPoint.Win.Spread.ComparisonOperator.EqualTo;
                    break;

                case 4: // not equal to
                    comparisonOpr = FarPoint.Win.Spread.ComparisonOperator.NotEqualTo;
                    break;

                case 5: //greater than
                    comparisonOpr = FarPoint.Win.Spread.ComparisonOperator.GreaterThan;
                    break;

                case 6: //less than
                    comparisonOpr = FarPoint.Win.Spread.ComparisonOperator.LessThan;
                    break;

                case 7: //greater than or equal to
                    comparisonOpr = FarPoint.Win.Spread.ComparisonOperator.GreaterThanOrEqualTo;
                    break;

                case 8: //less than or equal to
                    comparisonOpr = FarPoint.Win.Spread.ComparisonOperator.LessThanOrEqualTo;
                    break;
            }

            // This path uses ToStyleInfo rather than the options variant, and then keeps only four
            // properties of the result.
            FarPoint.Win.Spread.StyleInfo fmtStyle = ToStyleInfo(styleXF);

            // Only the colors, border and font of the format are carried over to the conditional format style.
            FarPoint.Win.Spread.StyleInfo skeletonStyle = new FarPoint.Win.Spread.StyleInfo();
            skeletonStyle.BackColor = fmtStyle.BackColor;
            skeletonStyle.ForeColor = fmtStyle.ForeColor;
            skeletonStyle.Border = fmtStyle.Border;
            skeletonStyle.Font = fmtStyle.Font;
            fmtStyle = skeletonStyle;

            FarPoint.CalcEngine.Expression expression1 = null;
            FarPoint.CalcEngine.Expression expression2 = null;
            // Formulas are parsed only once here, anchored at the first range's top-left cell, and
            // the same expressions are written to every range and cell.
            ParseFormulaPair(index, iStartRow[0], iEndRow[0], iStartCol[0], iEndCol[0], data1, data2, out expression1, out expression2);
            if ((expression1 == null) && (expression2 == null))
            {
                return false;
            }

            // An equal-to comparison against the literal FALSE becomes IsFalse. In the block-range
            // branch below, that operator is written without formulas.
            if ((comparisonOpr == FarPoint.Win.Spread.ComparisonOperator.EqualTo) && (expression1 is FarPoint.CalcEngine.BooleanExpression) && (((FarPoint.CalcEngine.BooleanExpression)expression1).BooleanValue == false))
            {
                comparisonOpr = FarPoint.Win.Spread.ComparisonOperator.IsFalse;
            }

            // The sizes are read once and raised as ranges extend past them, so each later range
            // compares against the already grown size.
            int rowCount = sv.RowCount;
            int columnCount = sv.ColumnCount;
            for (int i = 0; i < length; i++)
            {
                if (iEndRow[i] >= rowCount)
                {
                    sv.isFreezing = false;
                    rowCount = iEndRow[i] + 1;
                    sv.RowCount = rowCount;
                    sv.isFreezing = true;
                }

                if (iEndCol[i] >= columnCount)
                {
                    sv.isFreezing = false;
                    columnCount = iEndCol[i] + 1;
                    sv.ColumnCount = columnCount;
                    sv.isFreezing = true;
                }

                //Add whole columns
                if ((iStartRow[i] == 0) && (iEndRow[i] == 65535))
                {
                    // Whole columns get one conditional format per column, addressed with row -1.
                    for (int c = iStartCol[i]; c <= iEndCol[i]; c++)
                    {
                        // Every target gets a fresh NamedStyle built from the same skeleton, so
                        // font and color changes for one target do not reach another.
                        style = new FarPoint.Win.Spread.NamedStyle(string.Empty, string.Empty, fmtStyle);
                        if (bBold)
                        {
                            // With bBold set, the font family and character set come from the
                            // column's existing composite style. The size comes from fontSize
                            // unless it is -1, and fontStyle replaces the style bits.
                            FarPoint.Win.Spread.StyleInfo cellStyle = styleModel1.GetCompositeInfo(-1, c, -1, null);
                            float size = cellStyle.Font.SizeInPoints;
                            if (fontSize != -1)
                            {
                                size = fontSize;
                            }

                            // The family name is read in the current culture's language before the
                            // new font is built in points.
                            style.Font = new System.Drawing.Font(cellStyle.Font.FontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture.LCID), size, fontStyle, System.Drawing.GraphicsUnit.Point, cellStyle.Font.GdiCharSet);
                            if (styleXF.ForeColor != System.Drawing.Color.Empty)
                            {
                                style.ForeColor = styleXF.ForeColor;
                            }
                        }
                        // For whole columns the expressions are passed even when the operator is
                        // IsFalse; only the block-range branch uses the formula-less overload.
                        conditionalFormat.SetConditionalFormat(-1, c, style, comparisonOpr, expression1, expression2);
                    }
                }
                else if ((iStartCol[i] == 0) && (iEndCol[i] == 255))
                {
                    //Add whole rows
                    for (int r = iStartRow[i]; r <= iEndRow[i]; r++)
                    {
                        // Whole rows follow the same pattern as whole columns, addressed with
                        // column -1.
                        style = new FarPoint.Win.Spread.NamedStyle(string.Empty, string.Empty, fmtStyle);
                        if (bBold)
                        {
                            // The composite style is read for the whole row, with -1 as the
                            // column.
                            FarPoint.Win.Spread.StyleInfo cellStyle = styleModel1.GetCompositeInfo(r, -1, -1, null);
                            float size = cellStyle.Font.SizeInPoints;
                            if (fontSize != -1)
                            {
                                size = fontSize;
                            }

                            style.Font = new System.Drawing.Font(cellStyle.Font.FontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture.LCID), size, fontStyle, System.Drawing.GraphicsUnit.Point, cellStyle.Font.GdiCharSet);
                            if (styleXF.ForeColor != System.Drawing.Color.Empty)
                            {
                                style.ForeColor = styleXF.ForeColor;
                            }
                        }
                        // One conditional format is written per row in the range.
                        conditionalFormat.SetConditionalFormat(r, -1, style, comparisonOpr, expression1, expression2);
                    }
                }
                else
                {
                    // add cell range
                    for (int r = iStartRow[i]; r <= iEndRow[i]; r++)
                    {
                        for (int c = iStartCol[i]; c <= iEndCol[i]; c++)
                        {
                            // Block ranges are written cell by cell. A 3×4 block makes 12
                            // SetConditionalFormat calls, each with its own NamedStyle.
                            style = new FarPoint.Win.Spread.NamedStyle(string.Empty, string.Empty, fmtStyle);
                            if (bBold)
                            {
                                FarPoint.Win.Spread.StyleInfo cellStyle = styleModel1.GetCompositeInfo(r, c, -1, null);
                                // Only this branch checks for a missing font, so cells without a
                                // composite font keep the skeleton font.
                                if (cellStyle.Font != null)
                                {
                                    float size = cellStyle.Font.SizeInPoints;
                                    if (fontSize != -1)
                                    {
                                        size = fontSize;
                                    }
                                    style.Font = new System.Drawing.Font(cellStyle.Font.FontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture.LCID), size, fontStyle, System.Drawing.GraphicsUnit.Point, cellStyle.Font.GdiCharSet);
                                    if (styleXF.ForeColor != System.Drawing.Color.Empty)
                                    {
                                        style.ForeColor = styleXF.ForeColor;
                                    }
                                }
                            }

                            // Conditonal format for "bool is false" is a special case.
                            // Instead of using a formula, it uses a ComparisonOperator.IsFalse.
                            if (comparisonOpr == FarPoint.Win.Spread.ComparisonOperator.IsFalse)
                            {
                                // The null string selects the overload that takes formula text, so
                                // no formula is attached to the IsFalse format.
                                conditionalFormat.SetConditionalFormat(r, c, style, comparisonOpr, (string)null);
                            }
                            else
                            {
                                conditionalFormat.SetConditionalFormat(r, c, style, comparisonOpr, expression1, expression2);
                            }
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Parses data1, and data2 when present, into calc expressions whose relative references are
    /// anchored at startRow and startCol of the given sheet. The result is always true; callers
    /// check the out values instead, and either one can be null when parsing yields nothing.
    /// </summary>
    private bool ParseFormulaPair(short index, int startRow, int endRow, int startCol, int endCol, byte[] data1, byte[] data2, out FarPoint.CalcEngine.Expression expr, out FarPoint.CalcEngine.Expression otherExpr)
    {
        expr = null;
        otherExpr = null;
        bool result = true;
        // data1 is wrapped in a stream without a null check, unlike data2 below.
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data1);
        System.IO.BinaryReader stream = new System.IO.BinaryReader((System.IO.Stream)memoryStream);
        FarPoint.CalcEngine.CalcError er = null;
        FarPoint.Win.Spread.SheetView sheet = GetSheet(index);
        // The parser is told whether to build A1 or R1C1 references from the target sheet's
        // reference style.
        bool a1_ref = sheet.ReferenceStyle != FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
        FormulaParser2 parser = new FormulaParser2(stream, (System.IO.BinaryReader)null, (int)index, startRow, startCol, a1_ref);
        // The workbook's named ranges, external names, custom names and per-sheet data models are
        // all passed in, so names and cross-sheet references in the formula can be resolved.
        parser.ExternalNames = this.namedRangeList;
        // The same CalcError reference is passed to both parses, so an error set by the first
        // parse is still present when the second runs.
        expr = parser.ParseExpression(this.externNames2, customNameList, this.formulaContext, this.rangeNames, false, ref er, this.cellValues);
        stream.Close();

        // The second formula is optional. Without it, otherExpr stays null, which the between
        // rules receive as their second bound.
        if (data2 != null)
        {
            memoryStream = new System.IO.MemoryStream(data2);
            stream = new System.IO.BinaryReader((System.IO.Stream)memoryStream);
            parser = new FormulaParser2(stream, (System.IO.BinaryReader)null, (int)index, startRow, startCol, a1_ref);
            parser.ExternalNames = this.namedRangeList;
            otherExpr = parser.ParseExpression(this.externNames2, customNameList, this.formulaContext, this.rangeNames, false, ref er, this.cellValues);
            stream.Close();
        }
        return result;
    }

    /// <summary>
    /// Parses defined names and registers them on sheet data models. Each names entry is an object
    /// array: the name, then either formula bytes or a two-item ArrayList of formula bytes and
    /// extra bytes, then a scope sheet index where -1 means workbook scope. An index of -1
    /// processes every entry; any other index processes only names scoped to that sheet. After the
    /// loop the worksheet reparses its defined names.
    /// </summary>
    public bool ExcelSetCustomNames(short index, System.Collections.ArrayList names)
    {
        FarPoint.CalcEngine.Expression expr = (FarPoint.CalcEngine.Expression)null;
        int requestedIndex = (int)index;
        // With -1 every entry is handled, and sheet 0 supplies the parsing context.
        bool allSheets = (int)index == -1;
        if (allSheets)
            index = (short)0;
        FarPoint.CalcEngine.CalcError er = (FarPoint.CalcEngine.CalcError)null;
        FormulaParser2 parser = (FormulaParser2)null;
        System.IO.MemoryStream memoryStream = (System.IO.MemoryStream)null;
        System.IO.BinaryReader binaryReader = (System.IO.BinaryReader)null;
        bool isA1 = true;
        int count = names.Count;
        // The sheet is fetched once; its reference style and data model serve every name parsed in
        // this call.
        FarPoint.Win.Spread.SheetView sheet = this.GetSheet(index);
        // The list is stored before parsing, so a name's formula can refer to other names in the
        // same list.
        this.customNameList = names;

        var sheetIndex = -1;
        isA1 = (sheet.ReferenceStyle != FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
        for (int nameIndex = 0; nameIndex < count; ++nameIndex)
        {
            object[] entry = (object[])names[nameIndex];
            expr = (FarPoint.CalcEngine.Expression)null;
            // sheetIndex is the scope stored in the entry, which can differ from the index
            // argument.
            sheetIndex = (int)entry[2];
            bool hasScope = sheetIndex != -1;
            // For a single sheet only entries scoped to that sheet pass; workbook-scope entries
            // (-1) pass only on the all-sheets call.
            if (allSheets || hasScope && sheetIndex == (int)index)
            {
                string name = (string)entry[0];

                byte[] formulaData = (byte[])null;
                byte[] extraData = (byte[])null;
                System.IO.BinaryReader extraReader = (System.IO.BinaryReader)null;
                // A two-item ArrayList carries formula bytes plus extra bytes; a plain byte array
                // is the formula alone.
                if (entry[1] is System.Collections.ArrayList)
                {
                    formulaData = (byte[])((System.Collections.ArrayList)entry[1])[0];
                    extraData = (byte[])((System.Collections.ArrayList)entry[1])[1];
                }
                else
                {
                    formulaData = (byte[])entry[1];
                }
                var inSheetIndex = -1;
                if (name != null)
                {
                    // The extra reader is opened only for non-empty extra bytes, and it is closed
                    // only when formula bytes were also parsed.
                    if (extraData != null && extraData.Length > 0)
                    {
                        memoryStream = new System.IO.MemoryStream(extraData);
                        extraReader = new System.IO.BinaryReader((System.IO.Stream)memoryStream);
                    }
                    if (formulaData != null && formulaData.Length > 0)
                    {
                        memoryStream = new System.IO.MemoryStream(formulaData);
                        binaryReader = new System.IO.BinaryReader((System.IO.Stream)memoryStream);

                        // This parser constructor takes the name rather than a cell origin, so
                        // references are not anchored at any cell.
                        parser = new FormulaParser2(binaryReader, extraReader, name, isA1);
                        parser.ExternalNames = this.namedRangeList;
                        parser.SheetModel = sheet.DataModel;
                        parser.IsVolatile = true;
                        // inSheetIndex is set by the parser and tells which sheet the formula
                        // refers to; it stays -1 when there are no formula bytes.
                        expr = parser.ParseFormula(this.externNames2, this.customNameList, this.formulaContext, this.rangeNames, false, ref er, ref inSheetIndex, this.cellValues);
                        // Parser warnings are added to the bridge's warning list whether or not
                        // the name is registered.
                        this.warnings.AddWarnings(parser.Warnings);
                        binaryReader.Close();
                        if (extraReader != null)
                        {
                            extraReader.Close();
                        }
                    }
                    // Only names whose formula stays on the current sheet (or names no sheet at
                    // all) are registered. Anything else gets a warning and a #NAME? placeholder.
                    if (inSheetIndex == -1 || inSheetIndex == (int)index)
                    {
                        // Registration needs a parsed expression and a DefaultSheetDataModel;
                        // otherwise the name is silently skipped.
                        if (sheet != null && expr != null && sheet.DataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel)
                        {
                            try
                            {
                                // Sheet-scoped names are added to the data model of the scope
                                // sheet, which can differ from the sheet used for parsing.
                                if (hasScope)
                                {
                                    var importing = false;
                                    // The Importing flag is forced on while the name is added and
                                    // restored in the finally block, even when adding throws.
                                    IImportState importState = sheet.DataModel as IImportState;
                                    if (importState != null)
                                    {
                                        importing = importState.Importing;
                                        importState.Importing = true;
                                    }

                                    try
                                    {
                                        // The int scope index is converted to the short that
                                        // GetSheet takes by formatting and reparsing it.
                                        var targetSheetView = this.GetSheet(short.Parse(sheetIndex.ToString()));
                                        var dataModel = (FarPoint.Win.Spread.Model.DefaultSheetDataModel) targetSheetView.DataModel;
                                        if (dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel)
                                        {
                                            ((FarPoint.Win.Spread.Model.WorksheetDataModel)dataModel).AddCustomNameImportExcel(name, expr, "", true);
                                        }
                                        else
                                        {
                                            // Data models that are not WorksheetDataModel receive
                                            // the name through the model-scope method.
                                            dataModel.AddModelScopeCustomName(name, expr, string.Empty, true);
                                        }
                                    }
                                    finally
                                    {
                                        if (importState != null)
                                            importState.Importing = importing;
                                    }
                                }
                                else
                                {
                                    // Workbook-scope names go to the parsing sheet's model,
                                    // through the import method when it is a WorksheetDataModel.
                                    FarPoint.Win.Spread.Model.WorksheetDataModel worksheetDataModel = sheet.DataModel as FarPoint.Win.Spread.Model.WorksheetDataModel;
                                    if (worksheetDataModel != null)
                                    {
                                        worksheetDataModel.AddCustomNameImportExcel(name, expr, "", false);
                                    }
                                    else
                                    {
                                        ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)sheet.DataModel).AddCustomNameWithFormula(name, expr, true);
                                    }
                                }
                            }
                            catch (FarPoint.Win.Spread.Model.ParseException ex)
                            {
                                // A ParseException during registration becomes a warning prefixed
                                // with the name, such as "Total: " followed by the message.
                                var stringbuilder = new System.Text.StringBuilder(name);
                                stringbuilder.Append(": ");
                                stringbuilder.Append(ex.Message);
                                this.warnings.AddWarning(stringbuilder.ToString(), FarPoint.Excel.ExcelWarningCode.Other);

                                // A #NAME? placeholder still registers the name. A scoped name
                                // gets one only when this call targets exactly its scope sheet.
                                if (hasScope)
                                {
                                    if (!allSheets && requestedIndex == sheetIndex)
                                    {
                                        ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)this.GetSheet(short.Parse(sheetIndex.ToString())).DataModel).AddModelScopeCustomName(name, (FarPoint.CalcEngine.Expression)new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Name), string.Empty, true);
                                    }
                                }
                                else
                                {
                                    ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)sheet.DataModel).AddCustomNameWithFormula(name, new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Name), true);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Cross-sheet formulas are not registered; the warning carries the name.
                        this.warnings.AddWarning("3-D references currently are not supported", FarPoint.Excel.ExcelWarningCode.Other, name);

                        // The placeholder rules match the parse-failure case above.
                        if (hasScope)
                        {
                            if (!allSheets && requestedIndex == sheetIndex)
                            {
                                ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)this.GetSheet(short.Parse(sheetIndex.ToString())).DataModel).AddModelScopeCustomName(name, (FarPoint.CalcEngine.Expression)new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Name), string.Empty, true);
                            }
                        }
                        else
                        {
                            ((FarPoint.Win.Spread.Model.DefaultSheetDataModel)sheet.DataModel).AddCustomNameWithFormula(name, new FarPoint.CalcEngine.ErrorExpression(FarPoint.CalcEngine.CalcError.Name), true);
                        }
                    }
                }
            }
        }
        // Defined names are reparsed once, after the whole list, only when the sheet has a
        // Worksheet.
        if (sheet.Worksheet != null)
        {
            sheet.Worksheet.p_f.ParseDefinedNames(false);
        }
        return true;
    }

    /// <summary>
    /// Accepts the setting and returns true without storing anything.
    /// </summary>
    public bool ExcelSetSaveExtLinks(bool val)
    {
        return true;
    }

    /// <summary>
    /// Registers the next sheet read from the file. With a Spread control it either reuses a sheet
    /// already in the control or creates a new one. It names the sheet and gives it its own default
    /// style, derived from defaultStyleName. With only a sheetView it configures that view. In
    /// every case it appends the sheet's data model to cellValues, so the parser can reach the
    /// sheets in the order they were added.
    /// </summary>
    public bool ExcelAddSheet(string name, byte flags)
    {
        bool addToSheets = true;
        object dataModel = (object)null;
        if (this.spreadControl != null)
        {
            FarPoint.Win.Spread.SheetView sheet = (FarPoint.Win.Spread.SheetView)null;
            this.spreadControl.SuspendCheckProtectedStructure();
            // sheetAddCount counts calls, so the third call looks for a third existing sheet.
            ++this.sheetAddCount;
            // Existing sheets are reused instead of created while the control has enough of them;
            // a reused sheet is not added to Sheets again.
            if (this.spreadControl.Sheets.Count >= this.sheetAddCount)
            {
                // Without active or mapped indexes the next sheet in order is taken; otherwise the
                // mapped sheet is used.
                sheet = this.spreadControl.Sheets[(this.activeSheetIndex == -1 || this.mappedSheetIndex == -1) ? this.sheetAddCount - 1 : this.mappedSheetIndex];
                sheet.NamedStyles = this.spreadControl.NamedStyles;
                addToSheets = false;
            }
            else if (this.activeSheetIndex == -1 || this.mappedSheetIndex == -1)
                sheet = this.spreadControl.CreateSheetView(this.spreadControl.NamedStyles);
            // Each sheet gets its own named style that inherits from the default one. With
            // defaultStyleName "Base" and name "Data", the new style is "Base-Data".
            FarPoint.Win.Spread.StyleInfo ns = this.spreadControl.NamedStyles.Find(this.defaultStyleName);
            string str = this.defaultStyleName + "-" + name;
            FarPoint.Win.Spread.NamedStyle namedStyle = new FarPoint.Win.Spread.NamedStyle(str, (string)null, ns);
            this.spreadControl.NamedStyles.Add(namedStyle);
            if (sheet != null)
            {
                sheet.ExcelData = (object)new ExcelSheetData(sheet);
                sheet.DefaultStyleName = str;
            }
            // When both indexes are set, this branch is skipped and the sheet at mappedSheetIndex
            // is only renamed, even if no sheet was found above.
            if (this.activeSheetIndex == -1 || this.mappedSheetIndex == -1)
            {
                sheet.SheetName = name;
                sheet.Protect = false;
                // A flags value of 0 makes the sheet visible; any other value hides it.
                if (((int)flags == 0))
                {
                    sheet.Visible = true;
                }
                else
                {
                    sheet.Visible = false;
                }
                sheet.SelectionModel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;

                // New sheets are added here. Afterward the control's active sheet is set again
                // from the core's stored index, if that index exists.
                if (addToSheets)
                    this.spreadControl.Sheets.Add(sheet);
                sheet.isFreezing = true;
                int activeSheet = this.spreadControl.Core._a;
                if (this.spreadControl.Sheets.Count > activeSheet)
                    this.spreadControl.ActiveSheetIndex = activeSheet;
            }
            else
            {
                sheet = this.spreadControl.Sheets[this.mappedSheetIndex];
                sheet.SheetName = name;
            }
            // When this bit of openFlags is set, the writer gets -1 entries for this sheet's
            // column and row limits, one pair per added sheet.
            if (((int)this.openFlags & 8192) == 8192)
            {
                this.SheetWriter.maxColumnsPerSheet.Add(-1);
                this.SheetWriter.maxRowsPerSheet.Add(-1);
            }
            // The layout is marked dirty and the dimensions are reset before protected-structure
            // checks resume.
            sheet.isLayoutDirty = true;
            dataModel = sheet.DataModel;
            this.ResetSheetDimensions(sheet);
            this.spreadControl.ResumeCheckProtectedStructure();
        }
        else if (this.sheetView != null)
        {
            // Without a control the single sheetView is renamed, unprotected and given fresh
            // ExcelSheetData on every call.
            this.sheetView.SheetName = name;
            this.sheetView.Protect = false;
            this.sheetView.ExcelData = (object)new ExcelSheetData(this.sheetView);
            this.sheetView.isLayoutDirty = true;
            dataModel = this.sheetView.DataModel;
            this.ResetSheetDimensions(this.sheetView);
        }
        // The data model is appended even when it is null (no control and no sheetView), keeping
        // one cellValues entry per call.
        this.cellValues.Add(dataModel);

        return true;
    }

    /// <summary>
    /// Sets the maximum iteration count of one sheet, or of the single sheetView when there is no
    /// control.
    /// </summary>
    public bool ExcelSetCalcCount(short sheetIndex, int count)
    {
        // Counts below 1 are raised to 1, so 0 or -5 both store 1.
        count = System.Math.Max(1, count);

        if (this.spreadControl != null)
        {
            // The file's sheet index is translated through MapSheetIndex before indexing the
            // control's sheets.
            this.spreadControl.Sheets[this.MapSheetIndex((int)sheetIndex)].MaximumIterations = count;
        }
        else
        {
            this.sheetView.MaximumIterations = count;
        }
        return true;
    }

    /// <summary>
    /// Accepts the calculation mode and returns true without applying it.
    /// </summary>
    public bool ExcelSetCalcMode(short sheetIndex, short calcmode)
    {
        return true;
    }

    /// <summary>
    /// Sets all four flags to false. The checks only skip assignments to flags that are already
    /// false, so every flag ends false either way.
    /// </summary>
    internal static void ClearFlags(ref bool first, ref bool second, ref bool third, ref bool fourth)
    {
        if (first)
        {
            first = false;
        }
        if (second)
        {
            second = false;
        }
        if (third)
        {
            third = false;
        }
        if (fourth)
        {
            fourth = false;
        }
    }

    /// <summary>
    /// Converts Excel header or footer text into Spread print codes. '&amp;' starts a code. For
    /// example, "&amp;LPage &amp;P of &amp;N" gives "/lPage /p of /pc". Colors named by &amp;K and
    /// pictures named by &amp;G are added to the colors and images lists, and the output refers to
    /// them by their index in those lists. An empty fmt gives null, because result starts as null
    /// and nothing is appended.
    /// </summary>
    internal static string BuildHeaderFooterText(string fmt, GrapeCity.Spreadsheet.Printing.IPageSetup sourceSettings, bool header, System.Collections.Generic.List<Color> colors, List<Image> images, bool spreadCompatibility = false)
    {
        // isCode means the previous character was an unconsumed '&'. inFontSpec means the scan is
        // inside an &"font,style" block.
        bool isCode = false;
        bool inFontSpec = false;
        bool fontSpecClosed = false;
        // These four flags track the current font state, so that toggles and style words emit only
        // the needed on or off codes.
        bool bold = false;
        bool italic = false;
        bool strikeout = false;
        bool underline = false;
        // afterComma is true when the last font-spec token ended at a comma, so the token after it
        // is not taken as a font name or size.
        bool afterComma = false;
        // pendingSlash is used only in compatibility mode: a '/' waits for the next character to
        // decide what to emit.
        bool pendingSlash = false;
        string result = (string)null;
        // section is 0, 1 or 2 for the left, center or right part and picks which picture &G
        // reads.
        int section = 0;
        int length = fmt.Length;
        for (int index = 0; index < length; ++index)
        {
            // In compatibility mode "/g" passes through as "/g". For "//" one slash is added and
            // the second slash starts a new pending slash. Any other character after '/' drops the
            // slash.
            if (pendingSlash)
            {
                pendingSlash = false;
                if (fmt[index] == 'g')
                {
                    result += "/g";
                    continue;
                }
                if (fmt[index] == '/')
                    result += "/";
            }
            // "&&" gives a literal "&"; a single '&' arms the next character as a code.
            if (fmt[index] == '&')
            {
                if (isCode)
                {
                    result += "&";
                    isCode = false;
                }
                else
                    isCode = true;
            }
            else if (isCode)
            {
                // The character after '&' is translated below. isCode is cleared after the switch,
                // so each '&' affects exactly one code.
                switch (fmt[index])
                {
                    case 'A':
                        result += "/sn";
                        break;
                    // Switching to the left, center or right section clears all four font flags
                    // and records the section for &G.
                    case 'C':
                        ClearFlags(ref bold, ref italic, ref strikeout, ref underline);
                        result += "/c";
                        section = 1;
                        break;
                    case 'D':
                        result += "/ds";
                        break;
                    case 'G':
                        // &G takes the picture of the current section from the page setup,
                        // choosing the header or footer picture by the header argument.
                        object picture = (object)null;
                        switch (section)
                        {
                            case 0:
                                picture = !header ? sourceSettings.LeftFooterPicture : sourceSettings.LeftHeaderPicture;
                                break;
                            case 1:
                                picture = !header ? sourceSettings.CenterFooterPicture : sourceSettings.CenterHeaderPicture;
                                break;
                            case 2:
                                picture = !header ? sourceSettings.RightFooterPicture : sourceSettings.RightHeaderPicture;
                                break;
                        }
                        GrapeCity.Spreadsheet.IMedia media = picture as GrapeCity.Spreadsheet.IMedia;
                        if (media != null)
                        {
                            Stream data = media.Data;
                            if (data != null)
                            {
                                Image image;
                                // For seekable streams the position is restored after decoding, so
                                // the same media stream can be read again later.
                                if (data.CanSeek)
                                {
                                    long position = data.Position;
                                    image = Image.FromStream(data);
                                    data.Position = position;
                                }
                                else
                                    image = Image.FromStream(data);
                                images.Add(image);
                                // The picture code holds the picture's index in images; the first
                                // image gives /g"0".
                                result = result + "/g\"" + (object)(images.Count - 1) + "\"";
                            }
                        }
                        break;
                    case 'K':
                        // &K is handled only when at least seven characters follow the K;
                        // otherwise it adds nothing and the following characters are copied as
                        // text.
                        if (index + 7 < fmt.Length)
                        {
                            // The six characters after K are read as an HTML hex color. Each
                            // distinct color is added once, so repeated colors share one index.
                            string colorText = "#" + fmt.Substring(index + 1, 6);
                            try
                            {
                                Color color = ColorTranslator.FromHtml(colorText);
                                int colorIndex = colors.IndexOf(color);
                                if (colorIndex == -1)
                                {
                                    colors.Add(color);
                                    colorIndex = colors.Count - 1;
                                }
                                result = result + "/cl\"" + colorIndex.ToString() + "\"";
                            }
                            catch
                            {
                            }
                            // The six color characters are skipped even when FromHtml throws and
                            // nothing is emitted.
                            index += 6;
                            break;
                        }
                        break;
                    case 'L':
                        ClearFlags(ref bold, ref italic, ref strikeout, ref underline);
                        result += "/l";
                        section = 0;
                        break;
                    case 'N':
                        result += "/pc";
                        break;
                    case 'P':
                        result += "/p";
                        break;
                    case 'R':
                        ClearFlags(ref bold, ref italic, ref strikeout, ref underline);
                        result += "/r";
                        section = 2;
                        break;
                    case 'S':
                        // &S and &U toggle: the first occurrence emits the "on" code (/fk1 or
                        // /fu1) and the next one the "off" code.
                        result += strikeout ? "/fk0" : "/fk1";
                        strikeout = !strikeout;
                        break;
                    case 'T':
                        result += "/ts";
                        break;
                    case 'U':
                        result += underline ? "/fu0" : "/fu1";
                        underline = !underline;
                        break;
                    // &" opens or closes a font block; the text inside is handled by the
                    // inFontSpec branch.
                    case '"':
                        inFontSpec = !inFontSpec;
                        break;
                    default:
                        // One to three digits after '&' become a font size. "&14" gives /fz"14"; a
                        // fourth digit is copied as text.
                        string digits = "1234567890";
                        string size = (string)null;
                        int digitCount = 0;
                        if (digits.IndexOf(fmt[index]) != -1)
                        {
                            ++digitCount;
                            if (index + 1 < length && digits.IndexOf(fmt[index + 1]) != -1)
                            {
                                ++digitCount;
                                if (index + 2 < length && digits.IndexOf(fmt[index + 2]) != -1)
                                    ++digitCount;
                            }
                        }
                        if (digitCount > 0)
                        {
                            size = fmt.Substring(index, digitCount);
                            result = result + "/fz\"" + size + "\"";
                            // The index moves to the last digit consumed, and the loop increment
                            // steps past it.
                            index += digitCount - 1;
                            break;
                        }
                        break;
                }
                isCode = false;
            }
            else if (inFontSpec)
            {
                // Each font-spec token runs up to the nearer of the next comma or quote. In
                // &"Arial,Bold" the tokens are "Arial" and "Bold", giving /fn"Arial"/fb1.
                int commaIndex = fmt.IndexOf(",", index);
                int quoteIndex = fmt.IndexOf("\"", index);
                int endIndex = -1;
                string token = (string)null;
                if (fontSpecClosed)
                    fontSpecClosed = false;
                if (commaIndex != -1)
                {
                    if (quoteIndex != -1)
                        endIndex = System.Math.Min(commaIndex, quoteIndex);
                    else
                        endIndex = commaIndex;
                }
                else if (quoteIndex != -1)
                    endIndex = quoteIndex;
                // Ending at the quote closes the block. When neither a comma nor a quote remains,
                // both indexes are -1, so the block closes and the current character is skipped.
                if (endIndex == quoteIndex)
                {
                    inFontSpec = false;
                    fontSpecClosed = true;
                }
                if (endIndex != -1)
                {
                    token = fmt.Substring(index, endIndex - index);
                    // Style words switch bold and italic state and emit only the codes needed.
                    // "Bold" turns italic off and "Italic" turns bold off.
                    if (token.Equals("Bold"))
                    {
                        result += "/fb1";
                        bold = true;
                        if (italic)
                        {
                            result += "/fi0";
                            italic = false;
                        }
                    }
                    else if (token.Equals("Italic"))
                    {
                        result += "/fi1";
                        italic = true;
                        if (bold)
                        {
                            result += "/fb0";
                            bold = false;
                        }
                    }
                    else if (token.Equals("Bold Italic"))
                    {
                        // "Bold Italic" emits only what is missing: /fi1 when already bold, /fb1
                        // when already italic, and both codes when neither is set.
                        if (!bold || !italic)
                        {
                            if (bold)
                                result += "/fi1";
                            else if (italic)
                                result += "/fb1";
                            else
                                result += "/fb1/fi1";
                        }
                        bold = true;
                        italic = true;
                    }
                    else if (token.Equals("Regular"))
                    {
                        if (bold)
                            result += "/fb0";
                        if (italic)
                            result += "/fi0";
                        bold = false;
                        italic = false;
                    }
                    else if (token.Equals("Underline"))
                    {
                        result += "/fu1";
                        underline = true;
                    }
                    else if (token.Equals("Strikethrough"))
                    {
                        result += "/fk1";
                        strikeout = true;
                    }
                    else if (!afterComma)
                    {
                        // A token that is not a style word and not after a comma becomes a size
                        // when it parses as a 16-bit integer, and otherwise a font name unless it
                        // is empty or "-".
                        short parsedSize;
                        if (Int16.TryParse(token, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out parsedSize))
                        {
                            result = result + "/fz\"" + token + "\"";
                        }
                        else if (!string.IsNullOrEmpty(token) && !token.Equals("-"))
                        {
                            result = result + "/fn\"" + token + "\"";
                        }
                    }
                    // Ending at a comma sets afterComma; ending at the quote clears it.
                    afterComma = endIndex < quoteIndex;
                    // The index moves to the delimiter, and the loop increment steps past the
                    // comma or the closing quote.
                    index = endIndex;
                }
            }
            else if (fmt[index] == '\n')
                result += "/n";
            else if (fmt[index] == '/')
            {
                // Outside compatibility mode a literal '/' is doubled so Spread does not read it
                // as a code.
                if (spreadCompatibility)
                    pendingSlash = true;
                else
                    result += "//";
            }
            else
                result += fmt[index].ToString();
        }
        return result;
    }

    /// <summary>
    /// Converts the Excel header text and stores it in the sheet's PrintInfo.Header.
    /// </summary>
    public bool ExcelSetHeader(short sheetIndex, string header)
    {
        FarPoint.Win.Spread.SheetView sheet = this.GetSheet(sheetIndex);
        sheet.PrintInfo.Header = FormatPrintText(sheet, header, true);
        return true;
    }

    /// <summary>
    /// Converts the Excel footer text and stores it in PrintInfo.Footer, sharing color and image
    /// lists with the header.
    /// </summary>
    public bool ExcelSetFooter(short sheetIndex, string footer)
    {
        FarPoint.Win.Spread.SheetView sheet = this.GetSheet(sheetIndex);
        sheet.PrintInfo.Footer = this.FormatPrintText(sheet, footer, false);
        return true;
    }

    /// <summary>
    /// Runs BuildHeaderFooterText against copies of the sheet's existing color and image arrays,
    /// then writes the extended arrays back. Indexes stay consistent across the header and footer:
    /// a color first added by the header as index 0 is reused by the footer as /cl"0".
    /// </summary>
    private string FormatPrintText(FarPoint.Win.Spread.SheetView sheet, string text, bool header)
    {
        // Copies are used because arrays cannot grow; null arrays start as empty lists.
        List<Color> colors = sheet.PrintInfo.Colors != null ? new List<Color>((IEnumerable<Color>)sheet.PrintInfo.Colors) : new List<Color>();
        List<Image> images = sheet.PrintInfo.Images != null ? new List<Image>((IEnumerable<Image>)sheet.PrintInfo.Images) : new List<Image>();

        string result = SpreadExcelBridge.BuildHeaderFooterText(text, ((GrapeCity.Spreadsheet.ISheet)sheet.AsWorksheet()).PageSetup, header, colors, images, false);
        sheet.PrintInfo.Colors = colors.ToArray();
        sheet.PrintInfo.Images = images.ToArray();
        return result;
    }

    /// <summary>
    /// Sets row page breaks on the mapped sheet of the control, or on the single sheetView.
    /// </summary>
    public bool ExcelSetRowPageBreaks(short sheetIndex, int[] rowBreaks)
    {
        FarPoint.Win.Spread.SheetView sheet = (FarPoint.Win.Spread.SheetView)null;

        if (this.spreadControl != null)
        {
            sheet = this.spreadControl.Sheets[this.MapSheetIndex((int)sheetIndex)];
        }
        else
        {
            sheet = this.sheetView;
        }
        for (int index = 0; index < rowBreaks.Length; ++index)
        {
            // A break on or beyond the current row count grows the sheet first. A break at row 120 on a
            // 100-row sheet gives a RowCount of 121.
            if (rowBreaks[index] >= sheet.RowCount)
            {
                sheet.isFreezing = false;
                sheet.RowCount = rowBreaks[index] + 1;
                sheet.isFreezing = true;
            }
            sheet.SetRowPageBreak(rowBreaks[index], true);
        }
        return true;
    }

    /// <summary>
    /// Sets column page breaks on the mapped sheet or the single sheetView.
    /// </summary>
    public bool ExcelSetColumnPageBreaks(short sheetIndex, int[] colBreaks)
    {
        FarPoint.Win.Spread.SheetView sheet = (FarPoint.Win.Spread.SheetView)null;

        if (this.spreadControl != null)
        {
            sheet = this.spreadControl.Sheets[this.MapSheetIndex((int)sheetIndex)];
        }
        else
        {
            sheet = this.sheetView;
        }
        // Unlike row breaks, column breaks never grow ColumnCount.
        for (int index = 0; index < colBreaks.Length; ++index)
            sheet.SetColumnPageBreak(colBreaks[index], true);
        return true;
    }

    public bool ExcelSetLeftMargin(short sheetIndex, double margin)
    {
        return this.SetLeftMarginCore(sheetIndex, margin, (FarPoint.Win.Spread.SheetView)null);
    }

    /// <summary>
    /// Stores the left print margin, multiplying by the screen's horizontal DPI and truncating.
    /// With a DPI of 96, a margin of 0.7 gives 67.2 and stores 67. A non-null view is used
    /// directly; otherwise sheetIndex is resolved through GetSheet.
    /// </summary>
    internal bool SetLeftMarginCore(short sheetIndex, double margin, FarPoint.Win.Spread.SheetView view)
    {
        float dpi = this.GetScreenDpiX();
        int marginValue = (int)(margin * (double)dpi);
        FarPoint.Win.Spread.SheetView sheet = view ?? this.GetSheet(sheetIndex);
        sheet.PrintInfo.Margin.Left = marginValue;
        return true;
    }

    /// <summary>
    /// Delegates to ApplyTopMargin with no explicit view.
    /// </summary>
    public bool ExcelSetTopMargin(short sheetIndex, double margin)
    {
        return this.ApplyTopMargin(sheetIndex, margin, (FarPoint.Win.Spread.SheetView)null);
    }
}
