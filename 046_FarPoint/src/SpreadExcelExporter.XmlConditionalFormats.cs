/*
 * Moves conditional formatting between the sheet model and SpreadsheetML entities, and gathers a
 * sheet's pictures, shapes and charts into DrawingML anchors for export. On import, each
 * formatting block's sqref strings become cell ranges and each CT_CfRule becomes a rule object.
 * Highlight rules also receive their dxf style, and formula rules are checked against the sheet's
 * data model before the remaining rules are added to the sheet. On export, ranges are shifted by
 * header sizes and clamped. Rules that can export themselves yield CT_CfRule entries, and
 * ParseConditionalFormulas then rewrites formulas that match IsReservedDefinedName. The drawing
 * methods walk the sheet's charts and drawing container, and a drawing counter and a chart counter
 * are passed by reference so their numbering runs on across pictures, charts and shapes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Win.Spread;
using EntityClassLibrary = FarPoint.Excel.EntityClassLibrary;

internal partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier
                                   , JalneFenBiffRead3, JalneFenBiffRead2
                                   , JalneFenXml2, JalneFenWrite2, JalneFenRead3
                                   , JalneFenReadOptimized, JalneFenXMlOptimized
                                   , JalneFenLossless2, JalneFenLossless
                                   , JalneFenXml3, ISupportedProduct
                                   , IProtectionSupport2, IProtectionSupport
                                   , JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4
                                   , JalneFenBiffWrite5, JalneFenBiffWrite6
                                   , JalneFenXml7, JalneFenXml6
                                   , JalneFenBiffRead4, JalneFenSheetBackgroundSupport
                                   , IOptimizedExcel, ISupportMultiThreading
                                   , JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2
                                   , IOptimizedMemoryExcelExport
                                   , JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData
                                   , IBackwardCompatibility, IOptimizedExcel4
{
    #region Public Conditional Format Method
    /// <summary>
    /// Set Conditional Formatting
    /// </summary>
    /// <param name="sheetIndex">Sheet Index</param>
    /// <param name="conditionalFormatting">Conditional Formatting</param>
    /// <param name="ss10CfRules">ss10CfRules</param>
    /// <param name="colors">CT_RgbColor[]</param>
    /// <returns>True or False</returns>
    bool JalneFenXml5.ExcelSetConditionalFormat(short sheetIndex, FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting[] conditionalFormatting, System.Collections.ArrayList ss10CfRules, EntityClassLibrary.SpreadsheetML.CT_RgbColor[] colors)
    {
        // The sheet is resolved once; every block in the loop below adds its rules to this same
        // sheet's conditional formatting model.
        SheetView currentSheetView = GetSheetView(sheetIndex);

        // True only when every bit of Excel2007ColumnCount is also set in openFlags; it controls
        // the filtering of rules in non-extended blocks further down.
        bool supportExtended = (((int)openFlags) & Excel2007ColumnCount) ==
            Excel2007ColumnCount;

        // conditional formatting
        for (int i = 0; i < conditionalFormatting.Length; i++)
        {
            FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting cf =
                conditionalFormatting[i];
            // Null entries in the incoming array are skipped, so a sparse array is accepted.
            if (cf == null)
            {
                continue;
            }
            // Read once per block; together with supportExtended it decides whether
            // IsEffectiveRule filtering applies to this block's rules.
            bool isExtended = cf.IsExtended;

            // range
            string[] sqrefs = cf.sqref;
            // One CellRange per sqref entry; all of them are shared by every rule in this block
            // when the rules are added to the model.
            FarPoint.Win.Spread.Model.CellRange[] ranges = new FarPoint.Win.Spread.Model.CellRange[sqrefs.Length];

            // These four values are reused for each sqref and are overwritten by GetCellRange on
            // each pass, so nothing carries over between entries.
            int startRow = 0;
            int endRow = 0;
            int startCol = 0;
            int endCol = 0;

            for (int x = 0; x < sqrefs.Length; x++)
            {
                // Fills the zero-based start and end row and column of one reference; the two
                // checks below compare against 0 and the maximum minus one.
                ExcelXMLHelpers.GetCellRange(sqrefs[x], ref startRow, ref startCol, ref endRow, ref endCol);

                // A range that spans from the first row to the last row is stored as -1 (all
                // rows). For a whole column B, this gives startRow = endRow = -1, and the row
                // count below also becomes -1.
                if (startRow == 0 && endRow == Excel2007MaxRows - 1)
                {
                    startRow = endRow = -1;
                }
                // The same rule applies to columns: a reference that covers every column becomes
                // -1 (all columns), so a full-row reference keeps only its row bounds.
                if (startCol == 0 && endCol == Excel2007ColumnCount - 1)
                {
                    startCol = endCol = -1;
                }

                // Counts are end minus start plus one, or -1 when the axis was collapsed above.
                // For example, B2:D5 gives row 1, column 1, 4 rows and 3 columns.
                ranges[x] = new FarPoint.Win.Spread.Model.CellRange(startRow,
                                                                      startCol,
                                                                      startRow >= 0 ? endRow - startRow + 1 : -1,
                                                                      startCol >= 0 ? endCol - startCol + 1 : -1);
            }

            FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule[] rules =
                cf.cfRule;
            // Parallel to rules, so the index j ties each source rule to its result; entries that
            // are skipped or unmapped stay null and are removed before the rules are added.
            IConditionalFormattingRule[] cfProgRules = new IConditionalFormattingRule[rules.Length];
            for (int j = 0; j < rules.Length; j++)
            {
                FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule rule =
                    rules[j];
                // A rule without a priority is skipped entirely, so no rule object is created for
                // it.
                if (!rule.prioritySpecified)
                {
                    continue;
                }
                // remove spread extended format for excel file format
                if (supportExtended && !isExtended && IsEffectiveRule(rule))
                {
                    continue;
                }

                // Without a type the rule cannot be mapped, so it is skipped like a rule without a
                // priority.
                if (!rule.typeSpecified)
                {
                    continue;
                }
                var cfType = rule.type;
                // A cellIs (cell value) rule whose operator is a text operator is handled as the matching
                // text rule type. Other operators keep the cellIs type.
                if (cfType == EntityClassLibrary.SpreadsheetML.ST_CfType.cellIs)
                {
                    if (rule.operatorSpecified)
                    {
                        switch (rule.@operator)
                        {
                            case EntityClassLibrary.SpreadsheetML.ST_ConditionalFormattingOperator.containsText:
                                cfType = EntityClassLibrary.SpreadsheetML.ST_CfType.containsText;
                                break;
                            case EntityClassLibrary.SpreadsheetML.ST_ConditionalFormattingOperator.notContains:
                                cfType = EntityClassLibrary.SpreadsheetML.ST_CfType.notContainsText;
                                break;
                            case EntityClassLibrary.SpreadsheetML.ST_ConditionalFormattingOperator.beginsWith:
                                cfType = EntityClassLibrary.SpreadsheetML.ST_CfType.beginsWith;
                                break;
                            case EntityClassLibrary.SpreadsheetML.ST_ConditionalFormattingOperator.endsWith:
                                cfType = EntityClassLibrary.SpreadsheetML.ST_CfType.endsWith;
                                break;
                        }
                    }
                    else
                    {
                        // Casting -1 matches no case in the switch below, so a cellIs rule
                        // without an operator stays null and is dropped later.
                        cfType = (EntityClassLibrary.SpreadsheetML.ST_CfType)(-1);
                    }
                }
                // Types not listed here match no case, so cfProgRules[j] stays null and the null
                // check after the switch skips the rest of the work for this rule.
                switch (cfType)
                {
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.cellIs:
                        // A cellIs rule keeps this case only for non-text operators;
                        // CreateCellValueRule builds it from the operator and the rule.
                        cfProgRules[j] = (rule.operatorSpecified)
                                        ?
                                        CreateCellValueRule(rule.@operator, rule)
                                        : null;
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.expression:
                        // Only the last entry of the formula array is used as the expression text.
                        cfProgRules[j] = new
                            FormulaConditionalFormattingRule
                            (rule.formula[rule.formula.Length - 1], true);
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.colorScale:
                        // Color scale, data bar and icon set are built by helpers that also read
                        // the rule's extLst; the first two also receive ss10CfRules and the color
                        // table.
                        cfProgRules[j] = CreateColorScaleRule
                                        (rule.colorScale, rule.extLst, ss10CfRules, colors);
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.dataBar:
                        cfProgRules[j] = CreateDataBarRule
                                        (rule.dataBar, rule.extLst, ss10CfRules, colors);
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.iconSet:
                        cfProgRules[j] = CreateIconSetRule
                                        (rule.iconSet, rule.extLst);
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.top10:
                        // The rank is copied only when specified; otherwise the rule's own default
                        // rank is kept. A bottom rule such as "bottom 5" sets IsDescending to
                        // false.
                        FarPoint.Win.Spread.TopRankedValuesConditionalFormattingRule topRule = new FarPoint.Win.Spread.TopRankedValuesConditionalFormattingRule();
                        if (rule.rankSpecified)
                        {
                            topRule.Rank = (int)(rule.rank);
                        }
                        topRule.IsDescending = (!rule.bottom);
                        topRule.IsPercent = rule.percent;

                        cfProgRules[j] = topRule;
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.uniqueValues:
                        // The flag is true for unique values and false for duplicates, in the case
                        // below.
                        cfProgRules[j] = new UniqueOrDuplicatedConditionalFormattingRule(true);
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.duplicateValues:
                        cfProgRules[j] = new UniqueOrDuplicatedConditionalFormattingRule(false);
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.containsText:
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.notContainsText:
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.beginsWith:
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.endsWith:
                        // Literal text is preferred and passed with false as the third argument.
                        // Without text, the last formula goes through Helper.GetCorrectFormula and
                        // is passed with true. If there is neither, the entry is null and the rule
                        // is dropped.
                        cfProgRules[j] = !string.IsNullOrEmpty(rule.text)
                                           ? new TextConditionalFormattingRule(ToTextConditionOperator(cfType), rule.text, false,
                                                                               true)
                                           : (rule.formula != null && rule.formula.Length > 0
                                                  ? new TextConditionalFormattingRule(
                                                        ToTextConditionOperator(cfType), Helper.GetCorrectFormula(rule.formula[rule.formula.Length - 1]), true, true)
                                                  : null);
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.containsBlanks:
                        cfProgRules[j] = new BlankConditionalFormattingRule(true);
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.notContainsBlanks:
                        cfProgRules[j] = new BlankConditionalFormattingRule(false);
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.containsErrors:
                        cfProgRules[j] = new ErrorConditionalFormattingRule(true);
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.notContainsErrors:
                        cfProgRules[j] = new ErrorConditionalFormattingRule(false);
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.timePeriod:
                        // A time period rule needs its period; without one the entry is null and
                        // the rule is dropped.
                        cfProgRules[j] = rule.timePeriodSpecified
                                           ? new TimePeriodConditionalFormattingRule
                                                 (ToTimePeriod(rule.timePeriod))
                                           : null;
                        break;
                    case EntityClassLibrary.SpreadsheetML.ST_CfType.aboveAverage:
                        FarPoint.Win.Spread.AverageConditionalFormattingRule averageRule =
                            new FarPoint.Win.Spread.AverageConditionalFormattingRule
                            (rule.aboveAverage, rule.equalAverage);

                        // A stdDev above 3 is replaced by 0, while 1 to 3 are kept. For example, 5
                        // becomes 0 and 2 stays 2; when stdDev is not specified, the rule keeps
                        // its default.
                        if (rule.stdDevSpecified)
                        {
                            if (rule.stdDev > 3)
                            {
                                averageRule.StandardDeviation = 0;
                            }
                            else
                            {
                                averageRule.StandardDeviation = rule.stdDev;
                            }
                        }

                        cfProgRules[j] = averageRule;
                        break;
                }

                // Rules that were not created stop here, so the priority, stop flag and format
                // below apply only to real rule objects.
                if (cfProgRules[j] == null) continue;
                // The source priority is copied onto the rule object so it keeps its place among
                // the sheet's rules.
                cfProgRules[j].Priority = rule.priority;

                // StopIfTrue is carried over only to rules that implement
                // IStopablePrePaintConditionalFormattingRule; for other rule kinds the flag is
                // ignored.
                if (rule.stopIfTrue)
                {
                    var stopableRule = cfProgRules[j] as IStopablePrePaintConditionalFormattingRule;
                    if (stopableRule != null)
                    {
                        stopableRule.StopIfTrue = true;
                    }
                }
                ((ConditionalFormattingRule)cfProgRules[j]).SetPriorityQuietly(rule.priority);

                // format
                FarPoint.Excel.EntityClassLibrary.SpreadsheetML.Dxf difFormat =
                    rule.dxf;
                // 1. Graphics / Format
                if (difFormat != null)
                {
                    // The dxf format is applied only to highlight rules; for other rule kinds,
                    // such as color scales and data bars, rule.dxf is not read here.
                    HighlightConditionalFormattingRule progRule = cfProgRules[j] as HighlightConditionalFormattingRule;
                    if (progRule != null)
                    {
                        // 1. Graphics / Format
                        JalneFenXF
                            formatIEXF = FarPoint.Excel.ExcelXMLHelpers.GetExcelXFByCT_Dxf(difFormat,
                                            ss10CfRules, colors, this);

                        // The dxf is converted into an extended format, and then into a StyleInfo
                        // from which the colors, border and formatter are copied.
                        StyleInfo styleTemp = CreateStyleInfoFlagged(formatIEXF, true);
                        // When the dxf carries no format object and a FormatID of zero, the
                        // formatter is cleared, so the rule does not force a number format onto
                        // matching cells.
                        if (formatIEXF.Format == null && formatIEXF.FormatID == 0)
                        {
                            styleTemp.Formatter = null;
                        }

                        progRule.BackColor = styleTemp.BackColor;
                        progRule.Border = styleTemp.Border;
                        // A font style is set only when the converted format implements
                        // JalneFenSupportFontStyle; otherwise the rule's font style is left
                        // unchanged.
                        if (formatIEXF is JalneFenSupportFontStyle)
                            progRule.FontStyle = BuildFontStyle((formatIEXF as JalneFenSupportFontStyle));
                        // The fore color comes straight from the converted format, while the back
                        // color and border come from the StyleInfo.
                        progRule.ForeColor = formatIEXF.ForeColor;
                        progRule.Formatter = styleTemp.Formatter;
                    }
                }
            }

            // Formula checking runs only for a DefaultSheetDataModel; with any other model the
            // formulas are added without it.
            if (currentSheetView.DataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel)
            {
                // Formula ConditionalFormatting validate
                for (int k = 0; k < cfProgRules.Length; k++)
                {
                    var cfRule = cfProgRules[k];
                    // Only rules that implement IFormulaSource are checked, once for each of their
                    // formulas, for example both bounds of a between rule.
                    if (cfRule != null && cfRule is IFormulaSource)
                    {
                        var cfRuleInternal = (IFormulaSource)cfRule;
                        FarPoint.Win.Spread.Model.DefaultSheetDataModel dataModel = currentSheetView.DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
                        FarPoint.Win.Spread.Model.Parser parser = new FarPoint.Win.Spread.Model.Parser();
                        parser.IsExcel12 = true;
                        parser.Source = dataModel;
                        int formulaCount = cfRuleInternal.FormulaCount;
                        if (cfRuleInternal.FormulaCount > 0)
                        {
                            // Formula each add for Formula and Formula2
                            for (int idx = 0; idx < formulaCount; idx++)
                            {
                                FarPoint.Win.Spread.Model.FormulaRestrictedCondition localEformulaCheck = FarPoint.Win.Spread.Model.FormulaRestrictedCondition.None;
                                string formula = cfRuleInternal.GetFormula(idx);
                                FarPoint.CalcEngine.Expression exp = null;
                                bool exceptionOccur = false;
                                try
                                {
                                    // Each formula is parsed at row 0, column 0, and the result is
                                    // then tested against the restrictions that this rule reports.
                                    exp = ((IFormulaParser)dataModel).ParseFormula(0, 0, formula);
                                    localEformulaCheck = dataModel.GetRestrictedConditions(exp, cfRuleInternal.GetRestrictions());
                                }
                                catch (FarPoint.Win.Spread.Model.ParseException)
                                {
                                    // Parse and format failures do not stop the import: a warning
                                    // is recorded, and exceptionOccur marks the formula for
                                    // replacement below.
                                    warnings.AddWarning(resourceManager.GetString("errExcelFormulaEvaluationError"), ExcelWarningCode.FormulaParsingWarning, formula);
                                    exceptionOccur = true;
                                }
                                catch (FormatException)
                                {
                                    warnings.AddWarning(resourceManager.GetString("errExcelFormulaEvaluationError"), ExcelWarningCode.FormulaParsingWarning, formula);
                                    exceptionOccur = true;
                                }
                                catch (Exception ex)
                                {
                                    // Any other exception is wrapped in an ApplicationException
                                    // and rethrown, which ends the whole method; rules from this
                                    // block and later blocks are not added.
                                    ApplicationException aex = new ApplicationException(SpreadResources.ResourceStrings2.GetString("RalraNo.SetCellFormulaError"), ex);
                                    throw aex;
                                }

                                // A formula that failed to parse, or that hit any restriction, is
                                // replaced by "#REF!" so the rule stays in the sheet but cannot
                                // match. A parse failure alone leaves localEformulaCheck at None,
                                // so only the earlier evaluation warning is recorded.
                                if ((localEformulaCheck != FarPoint.Win.Spread.Model.FormulaRestrictedCondition.None) || exceptionOccur)
                                {
                                    cfRuleInternal.SetFormula(idx, "#REF!");
                                    // Each restriction flag adds its own warning, so a formula
                                    // that breaks two restrictions, such as a custom name and a
                                    // range result, produces two warnings.
                                    if ((localEformulaCheck & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.CustomName) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.CustomName)
                                    {
                                        warnings.AddWarning(resourceManager.GetString("CF_NotSupportCustomNameFormula"), ExcelWarningCode.FormulaParsingWarning, formula);
                                    }
                                    if ((localEformulaCheck & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RangeResult) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RangeResult)
                                    {
                                        warnings.AddWarning(resourceManager.GetString("CF_NotSupportRangeResultFormula"), ExcelWarningCode.FormulaParsingWarning, formula);
                                    }
                                    if ((localEformulaCheck & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RelativeFormula) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RelativeFormula)
                                    {
                                        warnings.AddWarning(resourceManager.GetString("CF_NotSupportRelativeFormulaFormula"), ExcelWarningCode.FormulaParsingWarning, formula);
                                    }
                                    if ((localEformulaCheck & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.MultiRangeExpression) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.MultiRangeExpression)
                                    {
                                        warnings.AddWarning(resourceManager.GetString("CF_NotSupportMultiRangeFormula"), ExcelWarningCode.FormulaParsingWarning, formula);
                                    }
                                    if ((localEformulaCheck & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.ArrayExpression) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.ArrayExpression)
                                    {
                                        warnings.AddWarning(resourceManager.GetString("CF_NotSupportArrayFormula"), ExcelWarningCode.FormulaParsingWarning, formula);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // A list copy is used so that the null entries for skipped or unmapped rules can be
            // removed. Walking backward keeps each RemoveAt from shifting entries that have not
            // been visited yet.
            List<IConditionalFormattingRule> validRules = new List<IConditionalFormattingRule>(cfProgRules);
            for (int k = validRules.Count - 1; k >= 0; k--)
            {
                if (validRules[k] == null)
                {
                    validRules.RemoveAt(k);
                }
            }
            // A block whose rules were all dropped adds nothing, so its ranges are discarded.
            if (validRules.Count > 0)
            {
                // All surviving rules of this block are added together against the same set of
                // ranges.
                ConditionalFormattingUtils.AddRulesToModel(currentSheetView.ConditionalFormatting, ranges, true, true, true, false, validRules.ToArray());
            }
        }
        // The result is true whenever the method returns normally; failures surface only as
        // warnings or as the rethrown exception.
        return true;
    }

    /// <summary>
    /// Get Conditional Formatting
    /// </summary>
    /// <param name="sheetIndex">Sheet Index</param>
    /// <param name="cfs">Conditional Formatting</param>
    /// <returns>True or False</returns>
    bool JalneFenXml5.ExcelGetConditionalFormats(short sheetIndex, out FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting[] cfs)
    {
        // Reads the sheet's conditional formatting model and builds one CT_ConditionalFormatting
        // for each block that yields at least one exportable rule.
        SheetView currentSheetView = GetSheetView(sheetIndex);

        FarPoint.Win.Spread.IConditionalFormattingModel mdlCF = currentSheetView.Models.ConditionalFormatting;
        int cfCount = ((ICollection<FarPoint.Win.Spread.ConditionalFormatting>)mdlCF).Count;
        // When the data model implements IGroupSupport, or when there are no blocks, cfs is null
        // rather than an empty array.
        if (cfCount > 0 && !(currentSheetView.DataModel is FarPoint.Win.Spread.Model.IGroupSupport))
        {
            List<FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting> list =
                new List<FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting>();
            for (int i = 0; i < cfCount; i++)
            {
                FarPoint.Win.Spread.ConditionalFormatting cf =
                    System.Linq.Enumerable.ElementAt(mdlCF, i);
                List<FarPoint.Win.Spread.Model.CellRange> ranges = cf.RangesInternal;
                string[] sqref = new string[ranges.Count];
                // Blocks with no ranges are skipped before any rule is examined.
                if (sqref.Length == 0)
                {
                    continue;
                }

                // Headers are exported as ordinary cells when these flags are set. In that case
                // every range is shifted down by the column header's row count and right by the
                // row header's column count; otherwise the offsets are 0.
                int rowHead = IsSaveCompatibilityFlagSet() ? currentSheetView.ColumnHeader.RowCount : 0;
                int colHead = IsSaveStylesFlagSet() ? currentSheetView.RowHeader.ColumnCount : 0;

                for (int x = 0; x < sqref.Length; x++)
                {
                    FarPoint.Win.Spread.Model.CellRange range = ranges[x];
                    // Example: Row 2 and RowCount 3 with rowHead 1 gives startRow 3 and endRow 2 +
                    // 3 - 1 + 1 = 5. Both values are clamped to the last valid row.
                    int startRow = range.Row >= 0 ? (range.Row + rowHead) : -1;
                    if (startRow >= Excel2007MaxRows)
                    {
                        startRow = Excel2007MaxRows - 1;
                    }

                    int endRow = range.Row + range.RowCount - 1 + rowHead;
                    if (endRow >= Excel2007MaxRows)
                    {
                        endRow = Excel2007MaxRows - 1;
                    }

                    // A whole-column range (Row of -1) starts at the first data row after any
                    // header rows. The end row computed above is replaced: in Standard mode it
                    // becomes one sixteenth of the row limit minus one, and otherwise the last
                    // row.
                    if (startRow == -1)
                    {
                        if (rowHead > 0)
                        {
                            startRow = rowHead;
                        }
                        else
                        {
                            startRow = 0;
                        }

                        endRow = ExportMode == ExportMode2.Standard ? Excel2007MaxRows / 16 - 1 : Excel2007MaxRows - 1;
                    }

                    // Columns follow the same steps as rows: offset by colHead, clamp to the last
                    // column, and expand a -1 start into a run from the first data column.
                    int startCol = range.Column >= 0 ? (range.Column + colHead) : -1;
                    if (startCol >= Excel2007ColumnCount)
                    {
                        startCol = Excel2007ColumnCount - 1;
                    }

                    int endCol = range.Column + range.ColumnCount - 1 + colHead;
                    if (endCol >= Excel2007ColumnCount)
                    {
                        endCol = Excel2007ColumnCount - 1;
                    }

                    if (startCol == -1)
                    {
                        if (colHead > 0)
                        {
                            startCol = colHead;
                        }
                        else
                        {
                            startCol = 0;
                        }

                        // In Standard mode a whole-row range ends at one sixty-fourth of the
                        // column limit minus one; in other modes it reaches the last column.
                        endCol = ExportMode == ExportMode2.Standard ? Excel2007ColumnCount / 64 - 1 : Excel2007ColumnCount - 1;
                    }

                    // The four zero-based bounds are turned back into one sqref reference string
                    // for this range.
                    sqref[x] = ExcelXMLHelpers.GetCellRange(startRow, startCol, endRow, endCol);
                }

                List<FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule> rules = new List<FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule>();
                List<FarPoint.Win.Spread.IConditionalFormattingRule> cfRules = cf.RulesInternal;
                int progRuleCount = cfRules.Count;
                if (progRuleCount > 0)
                {
                    // The target type is fixed for the block; each rule is asked whether it can
                    // export to CT_CfRule and, if so, to produce one.
                    System.Type typeExternType = typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule);
                    for (int j = 0; j < progRuleCount; j++)
                    {
                        IConditionalFormattingRule cfRule = cfRules[j];
                        JalneFenExporter typeExporter = cfRule as JalneFenExporter;
                        // Formula-bearing rules are temporarily given an expression mapper built
                        // on OffsetExpression and the header offsets, so their formulas are
                        // written shifted in the same way as the ranges.
                        IFormulaContext internalRule = cfRule as IFormulaContext;
                        if (internalRule != null)
                        {
                            internalRule.ExpressionSource = new ExpressionMapper(OffsetExpression);
                            internalRule.RowIndex = rowHead;
                            internalRule.ColumnIndex = colHead;
                        }
                        if (typeExporter != null)
                        {
                            // Rules that do not implement JalneFenExporter, that cannot export to
                            // CT_CfRule, or that return null are left out of the output without
                            // any warning.
                            if (typeExporter.CanExportTo(typeExternType))
                            {
                                FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule rule = (FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule)typeExporter.ExportTo(typeExternType);
                                if (rule != null)
                                {
                                    rules.Add(rule);
                                }
                            }
                        }
                        if (internalRule != null)
                        {
                            // The mapper is cleared after export so the rule is not left bound to
                            // this exporter.
                            internalRule.ExpressionSource = null;
                        }
                    }
                    // A block is written only when at least one of its rules exported, so a block
                    // whose rules all failed leaves no empty element.
                    if (rules.Count > 0)
                    {
                        FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting cf1 = new EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting();
                        cf1.sqref = sqref;
                        cf1.cfRule = rules.ToArray();
                        list.Add(cf1);
                    }
                }
            }
            // If every block was skipped, cfs is an empty array, and ParseConditionalFormulas
            // returns at once.
            cfs = list.ToArray();
            // The exported formulas and cfvo values are rewritten in place inside cfs once the
            // whole array has been built.
            ParseConditionalFormulas(currentSheetView, cfs);
        }
        else
        {
            cfs = null;
        }

        return true;
    }

    private void ParseConditionalFormulas(FarPoint.Win.Spread.SheetView sheetView, FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting[] cfs)
    {
        // An empty array needs no parser, so the method returns before building the name tables.
        if (cfs.Length == 0)
        {
            return;
        }
        FarPoint.Win.Spread.Model.Parser parser = new FarPoint.Win.Spread.Model.Parser();

        FarPoint.Win.Spread.Model.DefaultSheetDataModel dataModel = sheetView.DataModel as
                                                                     FarPoint.Win.Spread.Model.DefaultSheetDataModel;

        // The tables start empty, and hshLocalDataName starts as null. They are replaced by the
        // data model's CalcSettingsStore tables only when the sheet uses a DefaultSheetDataModel.
        Hashtable hshDefaultName = new Hashtable();
        Hashtable hshSheetName = new Hashtable();

        ArrayList listSheetDataModel = new ArrayList();
        Hashtable hshLocalDataName = null;
        {
            // The data models of all sheets are collected in sheet order for the parser; with no
            // spread control the list stays empty.
            if (spreadControl != null)
            {
                foreach
                    (FarPoint.Win.Spread.SheetView sv in spreadControl.Sheets)
                {
                    listSheetDataModel.Add(sv.DataModel);
                }
            }

            if (dataModel != null)
            {
                // As named here, hshDefaultName takes the store's cells table and hshSheetName
                // takes its functions table; both are passed to Parse in that same order.
                hshDefaultName = dataModel.CalcSettingsStore.cells;
                hshSheetName = dataModel.CalcSettingsStore.functions;
                hshLocalDataName = dataModel.CalcSettingsStore.CellLookup;
            }
        }

        // One parser is set up once and reused for every formula and cfvo value in all blocks.
        parser.IsExcel12 = true;
        parser.Flagged = true;
        parser.Source = dataModel;
        // The sheet's reference style decides whether parsing and formatting use R1C1 or A1
        // notation.
        bool useR1C1 = (sheetView.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
        for (int i = 0; i < cfs.Length; i++)
        {
            FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting cf =
                cfs[i];
            // Blocks without rules, and null rules inside a block, are skipped, so partly filled
            // arrays are accepted.
            if (cf.cfRule == null || cf.cfRule.Length == 0)
            {
                continue;
            }

            for (int j = 0; j < cf.cfRule.Length; j++)
            {
                FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule rule =
                    cf.cfRule[j];
                if (rule == null)
                {
                    continue;
                }

                //formula
                if ((rule.formula != null) && (rule.formula.Length > 0))
                {
                    for (int k = 0; k < rule.formula.Length; k++)
                    {
                        // Only formulas that match IsReservedDefinedName are reparsed. Each is
                        // parsed at row 0, column 0 and written back through FormatExpression; if
                        // parsing fails, the exception is swallowed and the formula is left
                        // unchanged.
                        if (IsReservedDefinedName(rule.formula[k]))
                        {
                            FarPoint.CalcEngine.Expression exp = null;
                            try
                            {
                                exp = parser.Parse(rule.formula[k], 0, 0, useR1C1, hshSheetName, hshDefaultName, listSheetDataModel, hshLocalDataName);
                            }
                            catch { }
                            if (exp != null)
                            {
                                rule.formula[k] = parser.FormatExpression(exp, 0, 0, useR1C1, true);
                            }
                        }
                    }
                }

                //cfvo
                if (rule.iconSet != null && rule.iconSet.cfvo != null && rule.iconSet.cfvo.Length > 0)
                {
                    // Only one of the three cfvo lists is handled per rule, checked in the order
                    // icon set, data bar, color scale; the values are reparsed in the same way as
                    // the formulas above.
                    for (int n = 0; n < rule.iconSet.cfvo.Length; ++n)
                    {
                        if (IsReservedDefinedName(rule.iconSet.cfvo[n].val))
                        {
                            FarPoint.CalcEngine.Expression exp = null;
                            try
                            {
                                exp = parser.Parse(rule.iconSet.cfvo[n].val, 0, 0, useR1C1, hshSheetName, hshDefaultName, listSheetDataModel, hshLocalDataName);
                            }
                            catch { }
                            if (exp != null)
                            {
                                rule.iconSet.cfvo[n].val = parser.FormatExpression(exp, 0, 0, useR1C1, true);
                            }
                        }
                    }
                }
                else
                    if (rule.dataBar != null && rule.dataBar.cfvo != null && rule.dataBar.cfvo.Length > 0)
                    {
                        // This branch runs only when the rule has no usable icon set cfvo list.
                        for (int n = 0; n < rule.dataBar.cfvo.Length; ++n)
                        {
                            if (IsReservedDefinedName(rule.dataBar.cfvo[n].val))
                            {
                                FarPoint.CalcEngine.Expression exp = null;
                                try
                                {
                                    exp = parser.Parse(rule.dataBar.cfvo[n].val, 0, 0, useR1C1, hshSheetName, hshDefaultName, listSheetDataModel, hshLocalDataName);
                                }
                                catch { }
                                if (exp != null)
                                {
                                    rule.dataBar.cfvo[n].val = parser.FormatExpression(exp, 0, 0, useR1C1, true);
                                }
                            }
                        }
                    }
                    else
                        if (rule.colorScale != null && rule.colorScale.cfvo != null && rule.colorScale.cfvo.Length > 0)
                        {
                            // This branch is reached only when neither an icon set nor a data bar
                            // cfvo list is present.
                            for (int n = 0; n < rule.colorScale.cfvo.Length; ++n)
                            {
                                if (IsReservedDefinedName(rule.colorScale.cfvo[n].val))
                                {
                                    FarPoint.CalcEngine.Expression exp = null;
                                    try
                                    {
                                        exp = parser.Parse(rule.colorScale.cfvo[n].val, 0, 0, useR1C1, hshSheetName, hshDefaultName, listSheetDataModel, hshLocalDataName);
                                    }
                                    catch { }
                                    if (exp != null)
                                    {
                                        rule.colorScale.cfvo[n].val = parser.FormatExpression(exp, 0, 0, useR1C1, true);
                                    }
                                }
                            }
                        }
            }
        }
    }

    /// <summary>
    /// Excel Formula Should Convert
    /// </summary>
    /// <param name="formula">Formula</param>
    /// <returns>True or False</returns>
    private bool IsReservedDefinedName(string formula)
    {
        // Null or empty text returns false. Each pattern is a case-insensitive substring test, so
        // a formula passes if any listed name appears anywhere in it, even inside a longer name or
        // string literal.
        return !string.IsNullOrEmpty(formula) &&
        (System.Text.RegularExpressions.Regex.IsMatch(formula, "Consolidate_Area", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "Auto_Open", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "Auto_Close", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "Extract", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "Database", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "Criteria", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "Print_Area", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "Print_Titles", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "Recorder", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "Data_Form", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "Auto_Activate", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "Auto_Deactivate", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "Sheet_Title", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
        System.Text.RegularExpressions.Regex.IsMatch(formula, "_FilterDatabase", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
        );
    }

    #endregion

    #region Export Charts and Shapes
    /// <summary>
    /// Adds one exported shape to the list, unless it is a chart whose type is not supported and
    /// the chart host does not already contain it. In that case a warning is added and the shape is
    /// skipped.
    /// </summary>
    private void AddShapeToList(FarPoint.Win.Spread.DrawingSpace.PSShape shape, SheetView sheetView, int sheetIndex, ref ArrayList charts)
    {
        FarPoint.Win.Spread.Chart.SpreadChart chart = shape as FarPoint.Win.Spread.Chart.SpreadChart;
        if (shape != null)
        {
            // A warning is issued only when a chart host exists; without one, an unsupported chart
            // still goes through CreateExcelShape below.
            if ((chartHost != null) && !chartHost.ContainsChart(chart) && (chart != null)
               && !ExcelChartHandler.IsSupportedChartType(chart, false))
            {
                chartHost.AddChartWarningIfMissing(true,
                         resourceManager.GetString("ExcelNotSupportChartType"),
                         shape.Name,
                         sheetIndex,
                         -1);
                return;
            }

            // CreateExcelShape may return null, and then nothing is added for this shape.
            ExcelShape exShape = CreateExcelShape(shape, sheetView,
                                            sheetIndex);

            if (exShape != null)
            {
                charts.Add(exShape);
            }
        }
    }
    /// <summary>
    /// Gathers the exported form of every PSShape in the sheet's drawing container; other contained
    /// elements are ignored.
    /// </summary>
    public ArrayList ExcelGetShapeAndCharts(short sheetIndex)
    {
        SheetView currentSheetView = null;
        if (spreadControl != null)
        {
            // With a spread control, the incoming index is mapped through MapSheetIndex; without
            // one, the active sheet is used whatever index is passed.
            currentSheetView = spreadControl.Sheets[this.MapSheetIndex(sheetIndex)];
        }
        else
        {
            currentSheetView = activeSheet;
        }

        ArrayList arrLSE = new ArrayList();

        FarPoint.Win.Elements containedElements =
            currentSheetView.DrawingContainer.ContainedObjects;
        for (int i = 0; i < containedElements.Count; i++)
        {
            FarPoint.Win.Spread.DrawingSpace.PSShape shape =
                containedElements[i] as FarPoint.Win.Spread.DrawingSpace.PSShape;
            if (shape != null)
            {
                AddShapeToList(shape, currentSheetView, sheetIndex, ref arrLSE);
            }
        }

        return arrLSE;
    }

    /// <summary>
    /// Get from OOXML Format
    /// </summary>
    /// <param name="sheetIndex">Sheet index</param>
    /// <summary>The shapes and pictures of a sheet for a writer without charts of its own; the sheet's charts are left out.</summary>
    public bool ExcelGetShapes(short sheetIndex, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AbsoluteAnchor> absoluteAnchors, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OneCellAnchor> oneCellAnchors, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TwoCellAnchor> twoCellAnchors, List<FarPoint.Excel.Blip> blips)
    {
        // Returns false without doing anything when any of the three anchor lists is null;
        // otherwise it returns true.
        if (absoluteAnchors == null || oneCellAnchors == null || twoCellAnchors == null)
        {
            return false;
        }
        // Chart images go into a new list that is dropped after the call; the anchor lists and
        // blips are filled just as ExcelGetShapesAndCharts fills them.
        this.ExcelGetShapesAndCharts(sheetIndex, absoluteAnchors, oneCellAnchors, twoCellAnchors, blips, new List<FarPoint.Excel.BlipChart>());
        return true;
    }

    /// <summary>
    /// Fills the caller's anchor, blip and chart lists for one sheet in this order: picture
    /// anchors, then charts from the Charts collection (only with the enhanced shape engine), then
    /// every PSShape in the drawing container.
    /// </summary>
    public void ExcelGetShapesAndCharts(short sheetIndex, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AbsoluteAnchor> absoluteAnchors, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OneCellAnchor> oneCellAnchors, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TwoCellAnchor> twoCellAnchors, List<FarPoint.Excel.Blip> blips, List<FarPoint.Excel.BlipChart> blipCharts)
    {
        // Null anchor lists end the call silently, leaving the output lists untouched.
        if (absoluteAnchors == null || oneCellAnchors == null || twoCellAnchors == null)
        {
            return;
        }
        if ((SaveFlags & ExcelSaveFlags.NoFlucentShape) == ExcelSaveFlags.NoFlucentShape)
        {
            //If Shape don't save ,then charts also don't save
            return;
        }
        FarPoint.Win.Spread.SheetView currentSheetView;
        if (spreadControl != null)
        {
            // Here the sheet index is used directly as a position in Sheets, without
            // MapSheetIndex.
            currentSheetView = spreadControl.Sheets[(int)sheetIndex];
        }
        else
        {
            currentSheetView = activeSheet;
        }
        FarPoint.Win.Spread.Chart.SpreadChartCollection charts = currentSheetView.Charts;
        FarPoint.Win.Elements shapes = currentSheetView.DrawingContainer.ContainedObjects;
        // Drawing ids start at 2. GetImageCellAnchors advances the counter through ref, and each
        // non-chart shape then takes the next value, so ids run on across pictures and shapes.
        int drawingIndex = 2;

        // Picture anchors are added only while the HideCrossExtensibleObject flag is clear.
        if ((SaveFlags & ExcelSaveFlags.HideCrossExtensibleObject) == 0)
            twoCellAnchors.AddRange(GetImageCellAnchors(sheetIndex, ref drawingIndex, blips));

        // One chart counter is shared by the Charts collection loop and by charts found among the
        // drawing objects, so chart numbering runs across both.
        int chartIndex = 0;
        if (spreadControl != null && spreadControl.Features.EnhancedShapeEngine)
        {
            for (int i = 0; i < charts.Count; i++)
            {
                // Chart anchors and their images are added here before any shape from the drawing
                // container.
                AddChartAnchor(sheetIndex, charts[i], ref chartIndex, absoluteAnchors, twoCellAnchors, blipCharts);
            }
        }
        for (int i = 0; i < shapes.Count; i++)
        {
            FarPoint.Win.Spread.DrawingSpace.PSShape shape = shapes[i] as FarPoint.Win.Spread.DrawingSpace.PSShape;
            if (shape != null)
            {
                FarPoint.Win.Spread.Chart.SpreadChart chart = shape as FarPoint.Win.Spread.Chart.SpreadChart;
                if (chart != null)
                {
                    // A SpreadChart found among the drawing objects is anchored as a chart and
                    // takes the next chart index, not a drawing id.
                    AddChartAnchor(sheetIndex, chart, ref chartIndex, absoluteAnchors, twoCellAnchors, blipCharts);

                }
                else
                {
                    // The drawing id is consumed even when BuildShapeAnchor returns null, so a
                    // skipped shape leaves a gap in the numbering.
                    FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TwoCellAnchor twoCell = BuildShapeAnchor(currentSheetView, shape, drawingIndex++, blips);
                    if (twoCell != null)
                        twoCellAnchors.Add(twoCell);
                }
            }
        }
    }

    /// <summary>
    /// Free-floating charts are exported as absolute anchors. Every other chart becomes a two-cell
    /// anchor, including one whose wrapped object is not a ChartObject; both helpers advance
    /// chartIndex and add to blipCharts.
    /// </summary>
    private void AddChartAnchor(short sheetIndex, FarPoint.Win.Spread.Chart.SpreadChart chart, ref int chartIndex, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AbsoluteAnchor> absoluteAnchors, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TwoCellAnchor> twoCellAnchors, List<FarPoint.Excel.BlipChart> blipCharts)
    {
        var chartObject = chart._WrappedChart as GrapeCity.Spreadsheet.Charts.ChartObject;
        if (chartObject != null)
        {
            if (chartObject.Anchor == GrapeCity.Spreadsheet.Drawing.Placement.FreeFloating)
            {
                AddAbsoluteAnchorBlip(sheetIndex, chart, ref chartIndex, ref absoluteAnchors, ref blipCharts);
                return;
            }
        }
        AddTwoCellAnchorBlip(sheetIndex, chart, ref chartIndex, ref twoCellAnchors, ref blipCharts);
    }

    #endregion
}
