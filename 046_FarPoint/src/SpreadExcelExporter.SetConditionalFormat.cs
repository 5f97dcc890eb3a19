/*
 * Imports pieces of an Excel workbook into Spread sheet views: conditional formats, defined names,
 * added sheets, iteration limits, header and footer text, and page breaks. Each Excel method
 * receives values that the workbook reader has already decoded. It finds the target SheetView
 * through GetSheetView or MapSheetIndex and writes into that view's models; all but
 * ExcelSetConditionalFormat always return true. Encoded formulas go through FormulaParser with
 * shared reader state (SupbookNames, SupbookPlaceholders, SharedFormulas, ExternSheetRanges and
 * FormulaObjects), and ExcelAddSheet adds one data model per call to FormulaObjects. Where a range
 * or break lies past the sheet, the row or column count is grown while deserializing is cleared.
 * openFlags selects between two conditional-format paths and turns on per-sheet layout
 * bookkeeping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text;

using System.Drawing;
using System.Drawing.Drawing2D;

using System.Globalization;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// A class that enables the Spread component to support round-trip import and export of Microsoft Excel files.
/// </summary>
internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2,
    JalneFenXml2, JalneFenWrite2, JalneFenRead3,JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3,
    ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4,
    JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4,
    JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2,
    FarPoint.Excel.IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, FarPoint.Excel.IBackwardCompatibility, FarPoint.Excel.IOptimizedExcel4
{
    #region ExcelSetConditionalFormat()
    /// <summary>
    /// Adds one conditional format to the rectangles given by the parallel arrays rStarts, rEnds,
    /// cStarts and cEnds, where entry i is one rectangle with inclusive ends. rule picks the
    /// comparison: 0 is a formula, 1 between, 2 not between, and 3 to 8 are equal, not equal,
    /// greater, less, greater or equal, and less or equal. operand1 and operand2 hold the encoded
    /// operand formulas. Returns false when neither operand parses, or in the first branch when
    /// rule is above 8; otherwise returns true.
    /// </summary>
    public bool ExcelSetConditionalFormat(short sheetIndex,
                                            int[] rStarts, int[] rEnds, int[] cStarts, int[] cEnds,
                                            byte rule, JalneFenXF format, bool modifies, System.Drawing.FontStyle style, int fontSize, int operand1Idx, byte[] operand1, byte[] operand2)
    {
        var sv = GetSheetView(sheetIndex);
        // excel32 is true only when every bit of Excel2007ColumnCount is set in openFlags. That
        // case takes the style-model branch below; otherwise rule objects are built for the
        // sheet's conditional formatting model.
        var excel32 = ((int)openFlags & Excel2007ColumnCount) == Excel2007ColumnCount;

        if (!excel32)
        {
            Expression operand1Expr = null;
            Expression operand2Expr = null;
            string op1;


            // The flagged style info carries the imported format's settings. When the format names
            // no number format (Format null and FormatID 0), the formatter is cleared, so the
            // rule's style has none.
            var prop = CreateStyleInfoFlagged(format, true);
            if (format.Format == null && format.FormatID == 0)
            {
                prop.Formatter = null;
            }

            var arrayLength = rStarts.Length;
            var currentRows = sv.RowCount;
            var currentCols = sv.ColumnCount;
            var conditionalFormattingModel = sv.Models.ConditionalFormatting;
            var ranges = new List<CellRange>();

            var isOpenFlag8Set = IsOpenFlag8Set();
            var isOpenFlag4Set = IsOpenFlag4Set();
            // rule0 is the rule that finally receives the style and ranges. rule1 holds a
            // comparison rule from codes 3 to 8; once set, it overwrites rule0 after every later
            // switch as well.
            HighlightConditionalFormattingRule rule0 = null;
            UnaryComparisonConditionalFormattingRule rule1 = null;

            for (var i = 0; i < arrayLength; i++)
            {
                // The operands are parsed again for each range, relative to that range's top-left
                // cell, so relative references follow each range. If both come back null, the call
                // ends with false, even when earlier ranges were already handled.
                ParseConditionalFormula(sheetIndex, rStarts[i], rEnds[i], cStarts[i], cEnds[i], operand1, operand2, ref operand1Expr, ref operand2Expr);
                if (operand1Expr == null && operand2Expr == null)
                {
                    return false;
                }

                // A data model that implements IExpressionSupport2 turns the expression back into
                // text itself. Otherwise the default parser does it, in R1C1 form when the sheet
                // uses R1C1 references. In both cases the text is relative to the range's top-left
                // cell.
                var unparser = sv.DataModel as IExpressionSupport2;
                if (unparser != null)
                {
                    op1 = unparser.UnparseFormula(rStarts[i], cStarts[i], operand1Expr);
                }
                else
                {
                    op1 = FarPoint.Win.Spread.Model.Parser.Default.Unparse(operand1Expr, rStarts[i], cStarts[i], (sv.ReferenceStyle == ReferenceStyle.R1C1));
                }

                // Codes 0 to 8 build rule objects. Any other code returns false before this range
                // is added.
                switch (rule)
                {
                    case 0:
                        rule0 = new FormulaConditionalFormattingRule(op1, true);
                        break;
                    case 1:
                    case 2:
                        // Only the two between codes unparse the second operand. Code 2 passes
                        // true as the first constructor argument, and the other branch maps the
                        // same code to NotBetween.
                        string op2;
                        if (unparser != null)
                        {
                            op2 = unparser.UnparseFormula(rStarts[i], cStarts[i], operand2Expr);
                        }
                        else
                        {
                            op2 = FarPoint.Win.Spread.Model.Parser.Default.Unparse(operand2Expr, rStarts[i], cStarts[i],
                                                         (sv.ReferenceStyle == ReferenceStyle.R1C1));
                        }
                        var bwRule = new BetweenValuesConditionalFormattingRule(rule == 2, op1, true, op2, true, true);
                        rule0 = bwRule;
                        break;
                    // Codes 3 to 8 map in order to EqualTo, NotEqualTo, GreaterThan, LessThan,
                    // GreaterThanOrEqualTo and LessThanOrEqualTo, each compared against op1.
                    case 3:
                        rule1 = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.EqualTo, op1, true, true);
                        break;
                    case 4:
                        rule1 = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.NotEqualTo, op1, true, true);
                        break;
                    case 5:
                        rule1 = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.GreaterThan, op1, true, true);
                        break;
                    case 6:
                        rule1 = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.LessThan, op1, true, true);
                        break;
                    case 7:
                        rule1 = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.GreaterThanOrEqualTo, op1, true, true);
                        break;
                    case 8:
                        rule1 = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.LessThanOrEqualTo, op1, true, true);
                        break;
                    default:
                        return false;
                }

                // A comparison rule takes precedence over a formula or between rule built in the
                // same pass.
                if (rule1 != null)
                {
                    rule0 = rule1;
                }
                // The imported style is loaded into whichever rule is current. This happens on
                // every pass.
                rule0.Style.LoadFrom(prop);

                var startRow = rStarts[i];
                var startCol = cStarts[i];
                var endRow = rEnds[i];
                var endCol = cEnds[i];
                var modelStartRow = startRow;
                var modelEndCol = endCol;
                var modelEndRow = endRow;
                var modelStartCol = startCol;

                // Ranges that reach past the sheet grow it to end + 1; for example, rEnds[i] = 120
                // on a 100-row sheet sets RowCount to 121. deserializing is cleared only while the
                // count changes. currentRows is kept up to date, so a later, smaller range does
                // not resize again.
                if (endRow >= currentRows)
                {
                    sv.deserializing = false;
                    currentRows = rEnds[i] + 1;
                    sv.RowCount = currentRows;
                    sv.deserializing = true;
                }
                if (endCol >= currentCols)
                {
                    sv.deserializing = false;
                    currentCols = cEnds[i] + 1;
                    sv.ColumnCount = currentCols;
                    sv.deserializing = true;
                }

                // Rows 0 to 0xFFFF count as whole columns, and columns 0 to 0xFF as whole rows; -1
                // marks the spanned axis in CellRange. Rows 0 to 0xFFFF with columns 2 to 4 give
                // CellRange(-1, 2, -1, 3). When both spans are full, the range is four -1 values.
                if (startRow == 0 && endRow == 0x0000FFFF)
                {
                    if (startCol == 0 && endCol == 0xFF)
                    {
                        ranges.Add(new CellRange(-1, -1, -1, -1));
                    }
                    else
                    {
                        ranges.Add(new CellRange(-1, modelStartCol, -1, modelEndCol - modelStartCol + 1));
                    }
                }
                else if (startCol == 0 && endCol == 0xFF)
                {
                    ranges.Add(new CellRange(modelStartRow, -1, modelEndRow - modelStartRow + 1, -1));
                }
                else
                {
                    // Other ranges become start row, start column, row count and column count. For
                    // example, rows 3 to 7 with columns 1 to 2 give CellRange(3, 1, 5, 2).
                    ranges.Add(new CellRange(modelStartRow, modelStartCol, modelEndRow - modelStartRow + 1, modelEndCol - modelStartCol + 1));
                }
            }

            // One call applies every collected range, together with the rule built in the last
            // pass.
            ApplyConditionalFormulas(sv, ranges.ToArray(), rule0);
        }
        else
        {
            // A style model that does not implement IConditionalFormatSupport receives nothing
            // here, and the method still returns true.
            var model = sv.Models.Style;
            if (model is IConditionalFormatSupport)
            {
                NamedStyle ns = null;
                IConditionalFormatSupport cfModel = (IConditionalFormatSupport)sv.StyleModel;
                var num = rStarts.Length;

                // Codes map as in the other branch. An unknown code keeps IsTrue instead of
                // returning false.
                var compOp = ComparisonOperator.IsTrue;
                switch (rule)
                {
                    case 0:
                        compOp = ComparisonOperator.IsTrue;
                        break;
                    case 1:
                        compOp = ComparisonOperator.Between;
                        break;
                    case 2:
                        compOp = ComparisonOperator.NotBetween;
                        break;
                    case 3:
                        compOp = ComparisonOperator.EqualTo;
                        break;
                    case 4:
                        compOp = ComparisonOperator.NotEqualTo;
                        break;
                    case 5:
                        compOp = ComparisonOperator.GreaterThan;
                        break;
                    case 6:
                        compOp = ComparisonOperator.LessThan;
                        break;
                    case 7:
                        compOp = ComparisonOperator.GreaterThanOrEqualTo;
                        break;
                    case 8:
                        compOp = ComparisonOperator.LessThanOrEqualTo;
                        break;
                }

                // Only the back color, fore color, border and font of the imported format carry
                // into the rule's style. Copying them into a fresh StyleInfo drops every other
                // setting.
                var styleInfo = CreateStyleInfo(format);
                var ruleStyle = new StyleInfo();
                ruleStyle.BackColor = styleInfo.BackColor;
                ruleStyle.ForeColor = styleInfo.ForeColor;
                ruleStyle.Border = styleInfo.Border;
                ruleStyle.Font = styleInfo.Font;
                styleInfo = ruleStyle;


                Expression operand1Expr = null;
                Expression operand2Expr = null;

                // The operands are parsed once, relative to the first range's top-left cell. The
                // same expressions are then passed for every range and cell below.
                ParseConditionalFormula(sheetIndex, rStarts[0], rEnds[0], cStarts[0], cEnds[0], operand1, operand2, ref operand1Expr, ref operand2Expr);
                if (operand1Expr == null && operand2Expr == null)
                {
                    return false;
                }

                // An equality test against the literal FALSE becomes the IsFalse operator. The
                // per-cell path stores that operator with no operand.
                if (compOp == ComparisonOperator.EqualTo && operand1Expr is BooleanExpression
                    && !((BooleanExpression)operand1Expr).BooleanValue)
                {
                    compOp = ComparisonOperator.IsFalse;
                }

                var currentRows = sv.RowCount;
                var currentCols = sv.ColumnCount;
                // Each range first grows the sheet as in the other branch. It then sets one format
                // per column, per row or per cell, each with its own NamedStyle built from the
                // shared styleInfo.
                for (var i = 0; i < num; i++)
                {
                    if (rEnds[i] >= currentRows)
                    {
                        sv.deserializing = false;
                        currentRows = rEnds[i] + 1;
                        sv.RowCount = currentRows;
                        sv.deserializing = true;
                    }
                    if (cEnds[i] >= currentCols)
                    {
                        sv.deserializing = false;
                        currentCols = cEnds[i] + 1;
                        sv.ColumnCount = currentCols;
                        sv.deserializing = true;
                    }

                    // Rows 0 to 65535 mark whole columns. Each column from cStarts[i] to cEnds[i]
                    // gets a column-level format at row -1, so columns 2 to 4 mean three calls.
                    if (rStarts[i] == 0 && rEnds[i] == 65535)
                    {
                        for (var x = cStarts[i]; x <= cEnds[i]; x++)
                        {
                            ns = new NamedStyle(string.Empty, string.Empty, styleInfo);
                            if (modifies)
                            {
                                // With modifies set, the font is rebuilt from the column's current
                                // composite style before the format is stored.
                                ApplyModifiedFont(ns, model.GetCompositeInfo(-1, x, -1, null), format, style, fontSize);
                            }
                            cfModel.SetConditionalFormat(-1, x, ns, compOp, operand1Expr, operand2Expr);
                        }
                    }
                    else if (cStarts[i] == 0 && cEnds[i] == 255)
                    {
                        // Columns 0 to 255 mark whole rows, which are handled one row at a time at
                        // column -1.
                        for (var y = rStarts[i]; y <= rEnds[i]; y++)
                        {
                            ns = new NamedStyle(string.Empty, string.Empty, styleInfo);
                            if (modifies)
                            {
                                ApplyModifiedFont(ns, model.GetCompositeInfo(y, -1, -1, null), format, style, fontSize);
                            }
                            cfModel.SetConditionalFormat(y, -1, ns, compOp, operand1Expr, operand2Expr);
                        }
                    }
                    else
                    {
                        // Other ranges go cell by cell; here x walks the rows and y the columns.
                        // For example, rows 1 to 2 with columns 0 to 1 make four calls.
                        for (var x = rStarts[i]; x <= rEnds[i]; x++)
                        {
                            for (var y = cStarts[i]; y <= cEnds[i]; y++)
                            {
                                ns = new NamedStyle(string.Empty, string.Empty, styleInfo);
                                if (modifies)
                                {
                                    ApplyModifiedFont(ns, model.GetCompositeInfo(x, y, -1, null), format, style, fontSize);
                                }
                                // IsFalse cells use the overload that takes a null formula string,
                                // not the parsed operands.
                                if (compOp == ComparisonOperator.IsFalse)
                                {
                                    cfModel.SetConditionalFormat(x, y, ns, compOp, (string)null);
                                }
                                else
                                {
                                    cfModel.SetConditionalFormat(x, y, ns, compOp, operand1Expr, operand2Expr);
                                }
                            }
                        }
                    }
                }
            }
        }

        return true;
    }
    #endregion

    /// <summary>
    /// Rebuilds ns's font from the font of the cell's current composite style, with the imported
    /// font style. The size is kept unless fontSize is not -1. The fore color is set only when the
    /// format has one. A composite style without a font leaves ns unchanged.
    /// </summary>
    private static void ApplyModifiedFont(NamedStyle ns, StyleInfo composite, JalneFenXF format, System.Drawing.FontStyle style, int fontSize)
    {
        if (composite.Font == null)
        {
            return;
        }
        float fsize = composite.Font.SizeInPoints;
        if (fontSize != -1)
        {
            fsize = fontSize;
        }
#pragma warning disable CA1416
        // The family name is read in the current culture's language. The size is in points, and
        // the composite font's GDI character set is kept.
        ns.Font = new Font(composite.Font.FontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture.LCID), fsize, style, System.Drawing.GraphicsUnit.Point, composite.Font.GdiCharSet);
#pragma warning restore CA1416
        if (format.ForeColor != Color.Empty)
        {
            ns.ForeColor = format.ForeColor;
        }
    }

    #region ParseConditionalFormula()
    /// <summary>
    /// Turns the encoded operand bytes into expressions relative to (startRow, startCol). operand1
    /// is always parsed. operand2 is parsed only when it is not null; otherwise operand2Expr is set
    /// to null. The return value is always true, so callers test the two expressions instead.
    /// </summary>
    private bool ParseConditionalFormula(short sheetIndex, int startRow, int endRow, int startCol, int endCol,
                                byte[] operand1, byte[] operand2,
                                ref Expression operand1Expr, ref Expression operand2Expr)
    {
        var isSuccess = true;

        var inputStream = new MemoryStream(operand1);
        var inputReader = new BinaryReader(inputStream);
        CalcError error = null;

        var sv = GetSheetView(sheetIndex);
        var r1c1 = !(sv.ReferenceStyle == ReferenceStyle.R1C1);
        var biffReader = new FormulaParser(inputReader, null, sheetIndex, startRow, startCol, r1c1);
        // The parse receives the reader's shared tables (supbook names and placeholders, shared
        // formula indexes and formulas, extern sheet ranges and FormulaObjects) so that references
        // beyond the cell can resolve.
        biffReader.ArgumentList = SupbookNames;
        operand1Expr = biffReader.ParseExpression(SupbookPlaceholders, SharedFormulaIndexes, SharedFormulas, ExternSheetRanges, false, ref error, FormulaObjects);
        operand2Expr = (Expression)null;

        // The first reader is closed before operand2 is read. Both parses write into the same
        // CalcError variable.
        inputReader.Close();

        if (operand2 != null)
        {
            inputStream = new MemoryStream(operand2);
            inputReader = new BinaryReader(inputStream);
            biffReader = new FormulaParser(inputReader, null, sheetIndex, startRow, startCol, r1c1);
            biffReader.ArgumentList = SupbookNames;
            operand2Expr = biffReader.ParseExpression(SupbookPlaceholders, SharedFormulaIndexes, SharedFormulas, ExternSheetRanges, false, ref error, FormulaObjects);
            inputReader.Close();
        }

        return isSuccess;
    }
    #endregion

    #region ExcelSetCustomNames()
    /// <summary>
    /// Imports binary defined names. Each entry of cNamesArray is an object[]: [0] is the name, [1]
    /// is the encoded formula bytes or an ArrayList of those bytes plus extra bytes, and [2] is the
    /// scope sheet (-1 for the workbook). sheetIndex -1 imports every name; any other value imports
    /// only names scoped to that sheet. Always returns true.
    /// </summary>
    public bool ExcelSetCustomNames(short sheetIndex, ArrayList cNamesArray)
    {
        var success = false;
        Expression parsedExp = null;


        var sheetIdx = sheetIndex;
        // With -1, the sheet 0 view supplies the reference style and the workbook-scope target.
        // sheetIdx keeps the value passed in for the error paths below.
        var bForAll = sheetIndex == -1;
        if(bForAll)
        {
            sheetIndex = 0;
        }

        CalcError ce = null;
        FormulaParser br = null;
        MemoryStream ms = null;
        BinaryReader reader = null;
        var r1c1 = true;

        var cNamesCount = cNamesArray.Count;
        int i;

        var model = GetSheetView(sheetIndex);

        // The name list itself is stored as SharedFormulaIndexes, so each Parse call below
        // receives it.
        SharedFormulaIndexes = cNamesArray;

        var cNamedexSheetIdx = -1;
        r1c1 = !(model.ReferenceStyle == ReferenceStyle.R1C1);

        for (i=0; i<cNamesCount;i++)
        {
            var cName = (object[])cNamesArray[i];
            parsedExp = (Expression)null;

            cNamedexSheetIdx = (int)cName[2];
            bool localSheet = (cNamedexSheetIdx != -1);

            // Workbook-scope names are handled only when importing all. A sheet-scoped name is
            // handled either then or when its scope equals sheetIndex.
            if (bForAll || (localSheet && cNamedexSheetIdx == sheetIndex))
            {
                var str = (string)cName[0];
                Byte[] b = null;
                Byte[] c = null;
                BinaryReader reader2 = null;
                // An ArrayList in slot 1 carries the formula bytes first and extra bytes second.
                // Non-empty extra bytes feed a second reader that is passed to the parser.
                if (cName[1] is ArrayList)
                {
                    b = (Byte[])((ArrayList)cName[1])[0];
                    c = (Byte[])((ArrayList)cName[1])[1];
                }
                else
                {
                    b = (Byte[])cName[1];
                }
                // Parse may set lns through its ref argument. If it stays -1 or equals sheetIndex,
                // the name may be added; any other value takes the warning path at the end. When a
                // name has empty formula bytes, lns stays -1 and parsedExp stays null, so nothing
                // is added.
                var lns = -1;

                if (str != null)
                {
                    if (c != null && c.Length != 0)
                    {
                        ms = new MemoryStream(c);
                        reader2 = new BinaryReader(ms);
                    }

                    if (b != null && b.Length != 0)
                    {
                        ms = new MemoryStream(b);
                        reader = new BinaryReader(ms);
                        br = new FormulaParser(reader, reader2, str, r1c1);
                        br.ArgumentList = SupbookNames;
                        br.DataModel = model.DataModel;
                        br.IsInitialized = true;
                        parsedExp = br.Parse(SupbookPlaceholders, SharedFormulaIndexes, SharedFormulas, ExternSheetRanges, false, ref ce, ref lns, FormulaObjects);
                        // Parser warnings are copied into the import warnings after every parse.
                        warnings.AddWarnings(br.Warnings);

                        reader.Close();
                        if (reader2 != null)
                        {
                            reader2.Close();
                        }
                    }

                    if (lns == -1 || lns == sheetIndex)
                    {
                        // Names are stored only when the formula parsed and the view's data model
                        // is a DefaultSheetDataModel.
                        if (model != null && parsedExp != null)
                        {
                            if (model.DataModel is DefaultSheetDataModel
                                )
                            {
                                try
                                {

                                    // A sheet-scoped name goes into the data model of its own
                                    // scope sheet. While it is added, the Importing flag of the
                                    // current view's model is forced on, and the finally block
                                    // restores the earlier value even if the add throws.
                                    if(localSheet)
                                    {
                                        var importState = model.DataModel as IImportState;
                                        var currentImporting = false;
                                        if (importState != null)
                                        {
                                            currentImporting = importState.Importing;
                                            importState.Importing = true;
                                        }

                                        try
                                        {
                                            // The int scope is turned into the short that
                                            // GetSheetView takes by parsing its string form.
                                            var dm = (DefaultSheetDataModel) GetSheetView(short.Parse(cNamedexSheetIdx.ToString())).DataModel;
                                            if (dm is WorksheetDataModel)
                                            {
                                                ((WorksheetDataModel) dm).AddCustomNameImportExcel(str, parsedExp, "", true);
                                            }
                                            else
                                            {
                                                dm.AddModelScopeCustomName(str, parsedExp, string.Empty, true);
                                            }
                                        }
                                        finally
                                        {
                                            if (importState != null)
                                            {
                                                importState.Importing = currentImporting;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A workbook-scope name is added to the current view's
                                        // data model, as an import with the local flag false, or
                                        // as a scoped name when the model is not a
                                        // WorksheetDataModel.
                                        var worksheet = model.DataModel as WorksheetDataModel;
                                        if (worksheet != null)
                                        {
                                            worksheet.AddCustomNameImportExcel(str, parsedExp, "", false);
                                        }
                                        else
                                        {
                                            ((DefaultSheetDataModel) model.DataModel).AddScopedCustomName(str, parsedExp, true);
                                        }
                                    }

                                }
                                catch (FarPoint.Win.Spread.Model.ParseException pex)
                                {
                                    // A ParseException while adding writes the warning "name:
                                    // message". The name is then kept as a #NAME? error so that it
                                    // still exists. A sheet-scoped name is kept only when a single
                                    // sheet was requested and it is that sheet.
                                    var warnString = new StringBuilder(str);
                                    warnString.Append(": ");
                                    warnString.Append(pex.Message) ;
                                    warnings.AddWarning(warnString.ToString(), ExcelWarningCode.ExcelFuncNotFound);

                                    if (localSheet)
                                    {
                                        if (!bForAll && sheetIdx == cNamedexSheetIdx)
                                        {
                                            ((DefaultSheetDataModel)GetSheetView(short.Parse(cNamedexSheetIdx.ToString())).DataModel).AddModelScopeCustomName(str, new ErrorExpression(CalcError.Name), string.Empty, true);
                                        }
                                    }
                                    else
                                    {
                                        ((DefaultSheetDataModel) model.DataModel).AddScopedCustomName(str, new ErrorExpression(CalcError.Name), true);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // When lns names a different sheet, the name is reported as unsupported
                        // and stored as a #NAME? error, under the same scope rules as a failed
                        // add.
                        warnings.AddWarning("3-D references currently are not supported", ExcelWarningCode.ExcelFuncNotFound, str);
                        if (localSheet)
                        {
                            if (!bForAll && sheetIdx == cNamedexSheetIdx)
                            {
                                ((DefaultSheetDataModel)GetSheetView(short.Parse(cNamedexSheetIdx.ToString())).DataModel).AddModelScopeCustomName(str, new ErrorExpression(CalcError.Name), string.Empty, true);
                            }
                        }
                        else
                        {
                            ((DefaultSheetDataModel) model.DataModel).AddScopedCustomName(str, new ErrorExpression(CalcError.Name), true);
                        }
                    }
                }
            }
        }

        // Resolution runs once after the loop, and only when the view belongs to a worksheet.
        if (null != model.Worksheet)
        {
            model.Worksheet.WorkbookImpl.ParseDefinedNames(false);
        }
        return true;
    }

    /// <summary>
    /// Imports the defined names of an .xlsx workbook: customNameList[i], defined by the formula
    /// text customNameDefinitionList[i], with the comment commentList[i] (the list may be null),
    /// scoped to the sheet sheetIndexList[i] (-1: the workbook, kept with the first sheet). A
    /// definition that does not parse is kept as the error the parser gives. Always returns true.
    /// </summary>
    public bool ExcelSetCustomNames(ArrayList sheetIndexList, ArrayList customNameList, ArrayList customNameDefinitionList, List<string> commentList)
    {
        if (customNameDefinitionList == null)
        {
            return true;
        }
        // customNameList sets the count, so sheetIndexList and customNameDefinitionList need at
        // least as many entries.
        for (int i = 0, count = customNameList.Count; i < count; i++)
        {
            string name = (string)customNameList[i];
            int scope = (int)sheetIndexList[i];
            // Any negative scope is the workbook. The sheet 0 view then supplies the data model,
            // and the name is added with the local flag false.
            bool localSheet = scope >= 0;
            SheetView view = GetSheetView((short)(localSheet ? scope : 0));
            DefaultSheetDataModel dataModel = view != null ? view.DataModel as DefaultSheetDataModel : null;
            // When a sheet has no view, or its data model is of another kind, that name is skipped
            // without a warning.
            if (dataModel == null)
            {
                continue;
            }
            // A missing or shorter comment list, or a null entry, gives an empty comment.
            string comment = commentList != null && i < commentList.Count && commentList[i] != null ? commentList[i] : string.Empty;
            // The definition text is parsed relative to cell (0, 0) of the scope's model. A null
            // result becomes the #NAME? error, so the name is still defined.
            Expression expression = ParseFormulaExpression((string)customNameDefinitionList[i], 0, 0, dataModel, true) ?? new ErrorExpression(CalcError.Name);
            WorksheetDataModel worksheet = dataModel as WorksheetDataModel;
            if (worksheet != null)
            {
                worksheet.AddCustomNameImportExcel(name, expression, comment, localSheet);
            }
            else if (localSheet)
            {
                dataModel.AddModelScopeCustomName(name, expression, comment, true);
            }
            else
            {
                dataModel.AddScopedCustomName(name, expression, true);
            }
        }
        // As for the binary names: resolved once after all have been added.
        SheetView first = GetSheetView(0);
        if (first != null && first.Worksheet != null)
        {
            first.Worksheet.WorkbookImpl.ParseDefinedNames(false);
        }
        return true;
    }
    #endregion

    #region ExcelSetSaveExtLinks()
    /// <summary>
    /// Accepts the setting without keeping it and always returns true.
    /// </summary>
    public bool ExcelSetSaveExtLinks(bool saveExtLinks)
    {
        return true;
    }
    #endregion

    #region ExcelAddSheet()
    /// <summary>
    /// Each call increments sheetCounter. With a control, an existing sheet at the counter position
    /// is reused or a new SheetView is created; when both ActiveSheetIndex and existingSheetIndex
    /// are set, only existingSheetIndex's sheet is renamed. Without a control, the single
    /// activeSheet is configured. The protected-structure check is suspended for the whole control
    /// path. Always returns true.
    /// </summary>
    public bool ExcelAddSheet(string sheetName, byte sheetState)
    {
        var ret = true;

        object dataModel=null;
        if (spreadControl != null)
        {
            SheetView sv = null;
            spreadControl.SuspendCheckProtectedStructure();
            sheetCounter++;
            // A sheet is reused when the control already holds at least sheetCounter sheets; for
            // example, on the second call with two sheets, index 1 is taken, or existingSheetIndex
            // when both indexes are set. The reused sheet gets the control's named styles, and ret
            // is cleared so it is not added a second time.
            if (spreadControl.Sheets.Count >= sheetCounter)
            {
                sv = spreadControl.Sheets[(ActiveSheetIndex == -1 || existingSheetIndex == -1) ? sheetCounter - 1 : existingSheetIndex];
                sv.NamedStyles = spreadControl.NamedStyles;
                ret = false;
            }
            else if (ActiveSheetIndex == -1 || existingSheetIndex == -1)
            {
                sv = spreadControl.CreateSheetView(spreadControl.NamedStyles);
            }

            // Each call adds a named style copied from the default style, named DefaultStyleName
            // plus "-" plus the sheet name; for example, a sheet named Budget gives the suffix
            // -Budget. A new or reused sheet takes it as its default style.
            var si = spreadControl.NamedStyles.Find(DefaultStyleName);
            var prefix = DefaultStyleName + "-" + sheetName;

            var ns = new NamedStyle(prefix, (string)null, si);
            spreadControl.NamedStyles.Add(ns);

            if (sv != null)
            {
                sv.ExcelData = new ExcelDataHelper(sv);
                sv.DefaultStyleName = prefix;
            }

            // The sheet at the counter position takes the name, no protection and multi-range
            // selection, and is visible only for state 0. Otherwise only existingSheetIndex's
            // sheet is renamed.
            if (ActiveSheetIndex == -1 || existingSheetIndex == -1)
            {
                sv.SheetName = sheetName;
                sv.Protect = false;
                sv.Visible = (sheetState == 0);
                sv.SelectionModel.SelectionPolicy = SelectionPolicy.MultiRange;
                if (ret)
                {
                    spreadControl.Sheets.Add(sv);
                }
                // deserializing is set after the sheet joins the control. The active tab recorded
                // in ContextState is then reapplied when it is within the sheet count.
                sv.deserializing = true;

                var currentTabIndex = spreadControl.ContextState.ActiveTabIndex;
                if (spreadControl.Sheets.Count > currentTabIndex)
                {
                    spreadControl.ActiveSheetIndex = currentTabIndex;
                }
            }
            else
            {
                sv = spreadControl.Sheets[existingSheetIndex];
                sv.SheetName = sheetName;
            }

            // Flag bit 8192 adds a -1 placeholder per sheet to the layout's row and column
            // extents of merged ranges, keeping them indexed by sheet.
            if (((int)openFlags & 8192) == 8192)
            {
                ExcelLayoutHelper.MaxRowsBySheet.Add(-1);
                ExcelLayoutHelper.MaxColumnsBySheet.Add(-1);
            }

            // Grid line updates are skipped and the workbook dimensions are applied before the
            // suspended structure check resumes.
            sv.SkipGridLineUpdate = true;
            dataModel = sv.DataModel;
            ApplyWorkbookDimensions(sv);
            spreadControl.ResumeCheckProtectedStructure();
        }
        else
        {
            if (activeSheet != null)
            {
                activeSheet.SheetName = sheetName;
                activeSheet.Protect = false;
                activeSheet.ExcelData = new ExcelDataHelper(activeSheet);
                activeSheet.SkipGridLineUpdate = true;
                dataModel = activeSheet.DataModel;
                ApplyWorkbookDimensions(activeSheet);
            }
        }

        // Each call appends one entry to FormulaObjects, which every formula parse here receives.
        // The entry is null when there is neither a control nor an active sheet.
        FormulaObjects.Add(dataModel);

        return true;
    }
    #endregion

    #region ExcelSetCalcCount()
    /// <summary>
    /// Sets the sheet's iteration limit, raising values below 1 to 1; for example, 0 or -5 both
    /// become 1. With a control, the sheet index is mapped first; otherwise activeSheet is used.
    /// </summary>
    public bool ExcelSetCalcCount(short sheetIndex, int calcIterations)
    {
        calcIterations = Math.Max(1, calcIterations);
        if (spreadControl != null)
        {
            spreadControl.Sheets[MapSheetIndex(sheetIndex)].MaximumIterations = calcIterations;
        }
        else
        {
            activeSheet.MaximumIterations = calcIterations;
        }
        return true;
    }
    #endregion

    #region ExcelSetCalcMode()
    /// <summary>
    /// Accepts the calc mode without storing it and always returns true.
    /// </summary>
    public bool ExcelSetCalcMode(short sheetIndex, short calcMode)
    {
        return true;
    }
    #endregion

    #region ResetFlags()
    /// <summary>
    /// Sets all four flags to false. It is called when a header or footer section starts, so each
    /// section starts with no style flags set.
    /// </summary>
    internal static void ResetFlags(ref bool bold, ref bool italic, ref bool strikethrough, ref bool underline)
    {
        if (bold)
            bold = false;
        if (italic)
            italic = false;
        if (strikethrough)
            strikethrough = false;
        if (underline)
            underline = false;
    }
    #endregion

    #region ConvertHeaderFooterCodes()
    /// <summary>
    /// Converts Excel header or footer text and its &amp; codes into Spread's slash codes, one
    /// character at a time. &amp;L, &amp;C and &amp;R become /l, /c and /r, and &amp;D, &amp;T,
    /// &amp;P, &amp;A and &amp;N become /ds, /ts, /p, /sn and /pc. Font, size, color and picture
    /// codes add entries to colors and images and write their indexes. Plain text is copied, a
    /// newline becomes /n, and a slash is doubled. An empty header returns null, since nothing is
    /// appended.
    /// </summary>
    internal static string ConvertHeaderFooterCodes(string header, GrapeCity.Spreadsheet.Printing.IPageSetup ps, bool isHeader, List<Color> colors, List<Image> images, bool preserveInternalSlash = false)
    {
        // State carried between characters: grouping is set after an &, and doubleQuoteFound while
        // inside a font block. The four enabled flags track the styles already written, and
        // currentSection (0 left, 1 center, 2 right) picks the picture for &G.
        var doubleQuoteFound = false;
        var grouping = false;
        var showUnknownSection = false;
        var boldEnabled = false;
        var italicEnabled = false;
        var underlineEnabled = false;
        var strikethroughEnabled = false;
        var fontNameHit = false;
        var preservedSlashFound = false;
        string returnResult = null;
        var currentSection = 0;
        for (int startIdx = header.Length, si = 0; si < startIdx; si++)
        {
            // With preserveInternalSlash, a slash is held until the next character. A following g
            // writes /g and consumes the g. A following slash writes one slash and is then
            // processed below, where it is held in turn.
            if (preservedSlashFound)
            {
                preservedSlashFound = false;
                if (header[si] == 'g')
                {
                    returnResult += "/g";
                    continue;
                }
                else if (header[si] == '/')
                {
                    returnResult += "/";
                }
            }
            if (header[si] == '&')
            {
                // && writes a literal & and ends the code; a single & starts a code.
                if (grouping)
                {
                    returnResult += "&";
                    grouping = false;
                    continue;
                }
                grouping = true;
            }
            else if (grouping)
            {
                switch (header[si])
                {
                    // A section code clears the style flags and records the section that &G uses.
                    case 'L':
                        ResetFlags(ref boldEnabled, ref italicEnabled, ref strikethroughEnabled, ref underlineEnabled);
                        returnResult += "/l";
                        currentSection = 0;
                        break;
                    case 'R':
                        ResetFlags(ref boldEnabled, ref italicEnabled, ref strikethroughEnabled, ref underlineEnabled);
                        returnResult += "/r";
                        currentSection = 2;
                        break;
                    case 'C':
                        ResetFlags(ref boldEnabled, ref italicEnabled, ref strikethroughEnabled, ref underlineEnabled);
                        returnResult += "/c";
                        currentSection = 1;
                        break;
                    case 'D':
                        returnResult += "/ds";
                        break;
                    case 'T':
                        returnResult += "/ts";
                        break;
                    case 'P':
                        returnResult += "/p";
                        break;
                    case 'A':
                        returnResult += "/sn";
                        break;
                    case 'N':
                        returnResult += "/pc";
                        break;
                    // &G loads the picture stored in the page setup for the current section,
                    // header or footer. With images already at indexes 0 and 1, the new one is
                    // added at 2 and /g"2" is written. Nothing is written when the picture is not
                    // media or has no data.
                    case 'G':
                        {
                            GrapeCity.Spreadsheet.IGraphic headerFooterPicture = null;
                            switch (currentSection)
                            {
                                case 0:
                                    if (isHeader)
                                    {
                                        headerFooterPicture = ps.LeftHeaderPicture;
                                    }
                                    else
                                    {
                                        headerFooterPicture = ps.LeftFooterPicture;
                                    }
                                    break;
                                case 1:
                                    if (isHeader)
                                    {
                                        headerFooterPicture = ps.CenterHeaderPicture;
                                    }
                                    else
                                    {
                                        headerFooterPicture = ps.CenterFooterPicture;
                                    }
                                    break;
                                case 2:
                                    if (isHeader)
                                    {
                                        headerFooterPicture = ps.RightHeaderPicture;
                                    }
                                    else
                                    {
                                        headerFooterPicture = ps.RightFooterPicture;
                                    }
                                    break;
                            }

                            var media = headerFooterPicture as GrapeCity.Spreadsheet.IMedia;
                            if (media != null)
                            {
                                var stream = media.Data;
                                if (stream != null)
                                {
                                    Image headerFooterImage = null;
                                    // A seekable stream is returned to its earlier position after
                                    // the image is read from it.
                                    if (stream.CanSeek)
                                    {
                                        var position = stream.Position;
                                        headerFooterImage = Image.FromStream(stream);
                                        stream.Position = position;
                                    }
                                    else
                                    {
                                        headerFooterImage = Image.FromStream(stream);
                                    }
                                    images.Add(headerFooterImage);
                                    returnResult += "/g\"" + (images.Count - 1) + "\"";
                                }
                            }
                            break;
                        }
                    // &U and &S toggle: the first occurrence writes the on code (/fu1 or /fk1),
                    // and the next writes the off code.
                    case 'U':
                        if (underlineEnabled)
                        {
                            returnResult += "/fu0";
                        }
                        else
                        {
                            returnResult += "/fu1";
                        }
                        underlineEnabled = !underlineEnabled;
                        break;
                    case 'S':
                        if (strikethroughEnabled)
                        {
                            returnResult += "/fk0";
                        }
                        else
                        {
                            returnResult += "/fk1";
                        }
                        strikethroughEnabled = !strikethroughEnabled;
                        break;
                    case '"':
                        doubleQuoteFound = !doubleQuoteFound;
                        break;
                    case 'K':
                        // &K takes the six hex digits after K as #RRGGBB. It reuses the color's
                        // index when the color is already listed, or appends it, and writes
                        // /cl"index". For example, &K00FF00x with an empty list adds the color at
                        // 0, writes /cl"0", then copies x. The six digits are skipped even when
                        // the color does not parse.
                        if (si + 7 < header.Length)
                        {
                            var colorString = "#" + header.Substring(si + 1, 6);
                            try
                            {
                                var color = System.Drawing.ColorTranslator.FromHtml(colorString);
                                var pos = colors.IndexOf(color);
                                if (pos == -1)
                                {
                                    colors.Add(color);
                                    pos = colors.Count - 1;
                                }
                                returnResult = returnResult + "/cl\"" + pos.ToString() + "\"";
                            }
                            catch { }
                            si += 6;
                        }
                        break;
                    default:
                        {
                            // Any other character after & may start a size of one to three digits;
                            // for example, &14 writes /fz"14" and si moves past both digits. A
                            // character that is not a digit writes nothing.
                            var str = "1234567890";
                            string resultString = null;
                            var count = 0;
                            if (str.IndexOf(header[si]) != -1)
                            {
                                count++;
                                if (si + 1 < startIdx && str.IndexOf(header[si + 1]) != -1)
                                {
                                    count++;
                                    if (si + 2 < startIdx && str.IndexOf(header[si + 2]) != -1)
                                    {
                                        count++;
                                    }
                                }
                            }
                            if (count > 0)
                            {
                                resultString = header.Substring(si, count);
                                returnResult = returnResult + "/fz\"" + resultString + "\"";
                                si += count - 1;
                            }
                            break;
                        }
                }
                // Each code ends after one character, except &K and sizes, which advance si
                // themselves.
                grouping = false;
            }
            else if (doubleQuoteFound)
            {
                // Inside a font block, the next comma or closing quote, whichever comes first,
                // ends the current part. A part that ends at the quote closes the block.
                var colonPos = header.IndexOf(",", si);
                var quotePos = header.IndexOf("\"", si);
                var pos = -1;
                string resultString = null;
                if (fontNameHit)
                {
                    fontNameHit = false;
                }
                if (colonPos != -1)
                {
                    if (quotePos != -1)
                    {
                        pos = Math.Min(colonPos, quotePos);
                    }
                    else
                    {
                        pos = colonPos;
                    }
                }
                else if (quotePos != -1)
                {
                    pos = quotePos;
                }
                if (pos == quotePos)
                {
                    doubleQuoteFound = false;
                    fontNameHit = true;
                }
                if (pos != -1)
                {
                    resultString = header.Substring(si, pos - si);
                    // Style names write bold and italic codes only for changes against the tracked
                    // flags. Bold turns italic off and Italic turns bold off; Bold Italic and
                    // Regular write only the codes that differ.
                    if (resultString.Equals("Bold"))
                    {
                        returnResult += "/fb1";
                        boldEnabled = true;
                        if (italicEnabled)
                        {
                            returnResult += "/fi0";
                            italicEnabled = false;
                        }
                    }
                    else if (resultString.Equals("Italic"))
                    {
                        returnResult += "/fi1";
                        italicEnabled = true;
                        if (boldEnabled)
                        {
                            returnResult += "/fb0";
                            boldEnabled = false;
                        }
                    }
                    else if (resultString.Equals("Bold Italic"))
                    {
                        if (!(boldEnabled && italicEnabled))
                        {
                            if (boldEnabled)
                            {
                                returnResult += "/fi1";
                            }
                            else if (italicEnabled)
                            {
                                returnResult += "/fb1";
                            }
                            else
                            {
                                returnResult += "/fb1/fi1";
                            }
                        }
                        boldEnabled = true;
                        italicEnabled = true;
                    }
                    else if (resultString.Equals("Regular"))
                    {
                        if (boldEnabled)
                        {
                            returnResult += "/fb0";
                        }
                        if (italicEnabled)
                        {
                            returnResult += "/fi0";
                        }
                        boldEnabled = false;
                        italicEnabled = false;
                    }
                    else if (resultString.Equals("Underline"))
                    {
                        returnResult += "/fu1";
                        underlineEnabled = true;
                    }
                    else if (resultString.Equals("Strikethrough"))
                    {
                        returnResult += "/fk1";
                        strikethroughEnabled = true;
                    }
                    else if (!showUnknownSection)
                    {
                        // Any other part, unless it follows a part that ended at a comma, is
                        // written as a size when it parses as a short and as a font name
                        // otherwise. Empty parts and "-" are skipped. For example, &"Arial,Bold"
                        // writes /fn"Arial" then /fb1.
                        if (short.TryParse(resultString, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out var result))
                        {
                            returnResult = returnResult + "/fz\"" + resultString + "\"";
                        }
                        else if (!string.IsNullOrEmpty(resultString) && !resultString.Equals("-"))
                        {
                            returnResult = returnResult + "/fn\"" + resultString + "\"";
                        }
                    }
                    // showUnknownSection is true when the part ended at a comma before the quote.
                    // si moves to the delimiter, and the loop steps past it.
                    showUnknownSection = (pos < quotePos);
                    si = pos;
                }
            }
            else if (header[si] == '\n')
            {
                returnResult += "/n";
            }
            else if (header[si] == '/')
            {
                // A slash is doubled, unless preserveInternalSlash holds it for the check at the
                // top of the loop.
                if (preserveInternalSlash)
                    preservedSlashFound = true;
                else
                    returnResult += "//";
            }
            else
            {
                returnResult += header[si];
            }
        }
        return returnResult;
    }
    #endregion

    /// <summary>
    /// Copies the sheet's existing print colors and images into fresh lists, so indexes written
    /// into the converted text start after the entries already stored. The lists, with the
    /// entries added during conversion, are stored back into PrintInfo.
    /// </summary>
    private string ConvertPrintText(SheetView sv, string header, bool isHeader)
    {
        var colors = sv.PrintInfo.Colors != null ? new List<Color>(sv.PrintInfo.Colors) : new List<Color>();
        var images = sv.PrintInfo.Images != null ? new List<Image>(sv.PrintInfo.Images) : new List<Image>();
        var result = ConvertHeaderFooterCodes(header, ((GrapeCity.Spreadsheet.ISheet)sv.AsWorksheet()).PageSetup, isHeader, colors, images);
        sv.PrintInfo.Colors = colors.ToArray();
        sv.PrintInfo.Images = images.ToArray();
        return result;
    }

    #region ExcelSetHeader()
    /// <summary>
    /// Converts the header codes, using header pictures for &amp;G, and stores the result as the
    /// sheet's print header. The footer method is the same with footer pictures.
    /// </summary>
    public bool ExcelSetHeader(short sheetIndex, string header)
    {
        SheetView sv = GetSheetView(sheetIndex);
        sv.PrintInfo.Header = ConvertPrintText(sv, header, true);
        return true;
    }
    #endregion

    #region ExcelSetFooter()
    public bool ExcelSetFooter(short sheetIndex, string footer)
    {
        SheetView sv = GetSheetView(sheetIndex);
        sv.PrintInfo.Footer = ConvertPrintText(sv, footer, false);
        return true;
    }
    #endregion

    #region ExcelSetRowPageBreaks()
    /// <summary>
    /// With a control, the sheet index is mapped before lookup; otherwise the active sheet takes
    /// every break.
    /// </summary>
    public bool ExcelSetRowPageBreaks(short sheetIndex, int[] pageBreaks)
    {
        SheetView sv = null;
        if (spreadControl != null)
        {
            sv = spreadControl.Sheets[MapSheetIndex(sheetIndex)];
        }
        else
        {
            sv = activeSheet;
        }

        // The row count is grown when the break lies on or beyond it, so the break row exists.
        for (var i = 0; i < pageBreaks.Length; i++)
        {
            if (pageBreaks[i] >= sv.RowCount)
            {
                sv.deserializing = false;
                sv.RowCount = (pageBreaks[i] + 1);
                sv.deserializing = true;
            }
            sv.SetRowPageBreak(pageBreaks[i], true);
        }

        return true;
    }
    #endregion

    #region ExcelSetColumnPageBreaks()
    /// <summary>
    /// Sets each column break as given. Unlike row breaks, the column count is not grown first.
    /// </summary>
    public bool ExcelSetColumnPageBreaks(short sheetIndex, int[] pageBreaks)
    {
        SheetView sv = null;
        if (spreadControl != null)
        {
            sv = spreadControl.Sheets[MapSheetIndex(sheetIndex)];
        }
        else
        {
            sv = activeSheet;
        }

        for (var i = 0; i < pageBreaks.Length; i++)
        {
            sv.SetColumnPageBreak(pageBreaks[i], true);
        }

        return true;
    }
    #endregion

}
