/*
 * Translates conditional formatting between SpreadsheetML records and the sheet's
 * conditional-formatting model in both directions, and collects a sheet's shapes and charts for
 * export. On import, sqref strings become CellRange objects and cfRule entries become rule
 * objects. Their formulas are checked against the sheet's data model and replaced with "#REF!"
 * when they fail. On export, model ranges are shifted by header sizes and clamped to the grid, and
 * rules export themselves as CT_CfRule. Formulas that match ContainsReservedName are then
 * reformatted. The shape methods take the sheet from workbook zc, or else from the single sheet
 * zd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal partial class SpreadExcelBridge : FarPoint.Excel.JalneFenRead, FarPoint.Excel.JalneFenXml, FarPoint.Excel.JalneFenBiffRead, FarPoint.Excel.JalneFenWrite, FarPoint.Excel.JalneFenBiffWrite, IFormattedValueWriter, FarPoint.Excel.JalneFenBiffRead3, FarPoint.Excel.JalneFenBiffRead2, FarPoint.Excel.JalneFenXml2, FarPoint.Excel.JalneFenWrite2, FarPoint.Excel.JalneFenRead3, FarPoint.Excel.JalneFenReadOptimized, FarPoint.Excel.JalneFenXMlOptimized, FarPoint.Excel.JalneFenLossless2, FarPoint.Excel.JalneFenLossless, FarPoint.Excel.JalneFenXml3, FarPoint.Excel.ISupportedProduct, FarPoint.Excel.IProtectionSupport2, FarPoint.Excel.IProtectionSupport, FarPoint.Excel.JalneFenBiffWrite3, FarPoint.Excel.JalneFenBiffWrite2, FarPoint.Excel.JalneFenBiffWrite4, FarPoint.Excel.JalneFenBiffWrite5, FarPoint.Excel.JalneFenBiffWrite6, FarPoint.Excel.JalneFenXml7, FarPoint.Excel.JalneFenXml6, FarPoint.Excel.JalneFenSheetBackgroundSupport, FarPoint.Excel.IOptimizedExcel, FarPoint.Excel.ISupportMultiThreading, FarPoint.Excel.JalneFenXml5, FarPoint.Excel.IOptimizedExcel3, FarPoint.Excel.IOptimizedExcel2, FarPoint.Excel.IOptimizedMemoryExcelExport, FarPoint.Excel.JalneFenRangeGroupSupport, FarPoint.Excel.JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, FarPoint.Excel.IBackwardCompatibility, FarPoint.Excel.IOptimizedExcel4
{
    /// <summary>
    /// Imports the conditional-format blocks b into sheet a; c and d are passed through unchanged
    /// to the rule and differential-format builders. Null blocks are skipped, and the method
    /// returns true on every path that does not throw.
    /// </summary>
    bool FarPoint.Excel.JalneFenXml5.ExcelSetConditionalFormat(short a, FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting[] b, ArrayList c, FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_RgbColor[] d)
    {
        FarPoint.Win.Spread.SheetView e;
        bool f;
        int g;
        FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting h;
        bool i;
        string[] j;
        FarPoint.Win.Spread.Model.CellRange[] k;
        int l;
        int n;
        int o;
        int q;
        FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule[] r;
        FarPoint.Win.Spread.IConditionalFormattingRule[] v;
        FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule ab;
        FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType ac;
        int y;
        List<FarPoint.Win.Spread.IConditionalFormattingRule> w;
        e = this.GetSheet(a);
        // f is true when bit 0x4000 of zg is set; together with each block's IsExtended flag and
        // IsConditionalRuleSupported, it decides below which rules are left out.
        f = ((int)this.zg & 0x4000) == 0x4000;
        g = 0;
        while (g < b.Length)
        {
            h = b[g];
            if (h != null)
            {
                i = h.IsExtended;
                j = h.sqref;
                // k gets one CellRange per sqref entry, in the same order, and later serves as the
                // range list for every rule of this block.
                k = new FarPoint.Win.Spread.Model.CellRange[j.Length];
                l = 0;
                n = 0;
                o = 0;
                q = 0;
                int rangeIndex = 0;
                while (rangeIndex < j.Length)
                {
                    // The helper fills l and n with the first and last row and o and q with the
                    // first and last column; the four variables carry over from one entry to the
                    // next.
                    FarPoint.Excel.ExcelXMLHelpers.GetCellRange(j[rangeIndex], ref l, ref o, ref n, ref q);
                    // A span covering rows 0 through 1048575, the last row index of an xlsx sheet,
                    // is treated as a whole-column reference, so both row bounds become -1 and the
                    // CellRange gets row -1 and row count -1.
                    if (l == 0 && n == 1048575)
                    {
                        l = n = -1;
                    }

                    // Likewise, a span of columns 0 through 16383 becomes a whole-row reference
                    // with column -1 and column count -1.
                    if (o == 0 && q == 16383)
                    {
                        o = q = -1;
                    }

                    // Counts are inclusive. If the helper yields rows 2 to 4 and columns 1 to 3,
                    // the range is CellRange(2, 1, 3, 3); a whole-column span over column 0 gives
                    // CellRange(-1, 0, -1, 1).
                    k[rangeIndex] = new FarPoint.Win.Spread.Model.CellRange(l, o, l >= 0 ? n - l + 1 : -1, o >= 0 ? q - o + 1 : -1);
                    rangeIndex++;
                }

                r = h.cfRule;
                // v is parallel to r. A slot stays null when its rule has no priority, is left
                // out, has an unhandled type or cannot be built; nulls are dropped before the
                // rules reach the model.
                v = new FarPoint.Win.Spread.IConditionalFormattingRule[r.Length];
                int ruleIndex = 0;
                while (ruleIndex < r.Length)
                {
                    ab = r[ruleIndex];
                    // Rules without a priority are skipped entirely and leave a null slot.
                    if (ab.prioritySpecified)
                    {
                        // A rule is left out when f is set, the block is not extended and
                        // IsConditionalRuleSupported returns true for it; every other prioritized
                        // rule goes on to conversion.
                        if (!(f && !i && this.IsConditionalRuleSupported(ab)))
                        {
                            if (ab.typeSpecified)
                            {
                                ac = ab.type;
                                // A cellIs rule whose operator is a text test is remapped so the
                                // text cases of the switch below handle it; for example, operator
                                // beginsWith becomes type beginsWith, while other operators keep
                                // cellIs.
                                if (ac == FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.cellIs)
                                {
                                    if (ab.operatorSpecified)
                                    {
                                        switch (ab.@operator)
                                        {
                                            case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_ConditionalFormattingOperator.containsText:
                                                ac = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.containsText;
                                                break;
                                            case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_ConditionalFormattingOperator.notContains:
                                                ac = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.notContainsText;
                                                break;
                                            case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_ConditionalFormattingOperator.beginsWith:
                                                ac = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.beginsWith;
                                                break;
                                            case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_ConditionalFormattingOperator.endsWith:
                                                ac = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.endsWith;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // Without an operator the type becomes -1, which matches
                                        // no case of the switch, so the slot stays null.
                                        ac = (FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType)(-1);
                                    }
                                }

                                switch (ac)
                                {
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.cellIs:
                                        // An operator is always present here, because
                                        // operator-less cellIs rules were redirected to -1 above.
                                        v[ruleIndex] = ab.operatorSpecified ? this.CreateCellValueRule(ab.@operator, ab) : null;
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.expression:
                                        // Only the last entry of the formula array is used, and it
                                        // is passed as is, without GetCorrectFormula.
                                        v[ruleIndex] = new FarPoint.Win.Spread.FormulaConditionalFormattingRule(ab.formula[ab.formula.Length - 1], true);
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.colorScale:
                                        // Color scales and data bars receive c and d, like the
                                        // differential format below; icon sets get only the rule's
                                        // iconSet and extension list.
                                        v[ruleIndex] = this.CreateColorScaleRule(ab.colorScale, ab.extLst, c, d);
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.dataBar:
                                        v[ruleIndex] = this.CreateDataBarRule(ab.dataBar, ab.extLst, c, d);
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.iconSet:
                                        v[ruleIndex] = this.CreateIconSetRule(ab.iconSet, ab.extLst);
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.top10:
                                        FarPoint.Win.Spread.TopRankedValuesConditionalFormattingRule af = new FarPoint.Win.Spread.TopRankedValuesConditionalFormattingRule();
                                        // Rank is copied only when specified, otherwise the rule
                                        // keeps its own default; bottom maps to IsDescending =
                                        // !bottom, so a bottom-N rule is not descending.
                                        if (ab.rankSpecified)
                                        {
                                            af.Rank = (int)ab.rank;
                                        }

                                        af.IsDescending = !ab.bottom;
                                        af.IsPercent = ab.percent;
                                        v[ruleIndex] = af;
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.uniqueValues:
                                        v[ruleIndex] = new FarPoint.Win.Spread.UniqueOrDuplicatedConditionalFormattingRule(true);
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.duplicateValues:
                                        v[ruleIndex] = new FarPoint.Win.Spread.UniqueOrDuplicatedConditionalFormattingRule(false);
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.beginsWith:
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.endsWith:
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.containsText:
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.notContainsText:
                                        FarPoint.Win.Spread.TextConditionalFormattingRule ag;
                                        // Text rules prefer the literal text attribute. Without
                                        // it, the last formula is passed through GetCorrectFormula
                                        // instead. A rule with neither text nor formula is
                                        // dropped.
                                        if (!string.IsNullOrEmpty(ab.text))
                                        {
                                            ag = new FarPoint.Win.Spread.TextConditionalFormattingRule(this.GetTextConditionOperator(ac), ab.text, false, true);
                                        }
                                        else
                                        {
                                            string[] aj = ab.formula;
                                            if (aj != null && aj.Length != 0)
                                            {
                                                ag = new FarPoint.Win.Spread.TextConditionalFormattingRule(this.GetTextConditionOperator(ac), this.p_e.GetCorrectFormula(aj[aj.Length - 1]), true, true);
                                            }
                                            else
                                            {
                                                ag = null;
                                            }
                                        }

                                        v[ruleIndex] = ag;
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.containsBlanks:
                                        v[ruleIndex] = new FarPoint.Win.Spread.BlankConditionalFormattingRule(true);
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.notContainsBlanks:
                                        v[ruleIndex] = new FarPoint.Win.Spread.BlankConditionalFormattingRule(false);
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.containsErrors:
                                        v[ruleIndex] = new FarPoint.Win.Spread.ErrorConditionalFormattingRule(true);
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.notContainsErrors:
                                        v[ruleIndex] = new FarPoint.Win.Spread.ErrorConditionalFormattingRule(false);
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.timePeriod:
                                        v[ruleIndex] = ab.timePeriodSpecified ? new FarPoint.Win.Spread.TimePeriodConditionalFormattingRule(this.GetTimePeriod(ab.timePeriod)) : null;
                                        break;
                                    case FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_CfType.aboveAverage:
                                        FarPoint.Win.Spread.AverageConditionalFormattingRule ai = new FarPoint.Win.Spread.AverageConditionalFormattingRule(ab.aboveAverage, ab.equalAverage);
                                        // Without stdDevSpecified the rule keeps its default. A
                                        // standard deviation above 3 is stored as 0, so 2 stays 2
                                        // while 4 becomes 0.
                                        if (ab.stdDevSpecified)
                                        {
                                            if (ab.stdDev > 3)
                                            {
                                                ai.StandardDeviation = 0;
                                            }
                                            else
                                            {
                                                ai.StandardDeviation = ab.stdDev;
                                            }
                                        }

                                        v[ruleIndex] = ai;
                                        break;
                                }

                                // Common settings go only to rules actually built: first priority,
                                // then stop-if-true where the rule type supports it, then the
                                // differential format.
                                if (v[ruleIndex] != null)
                                {
                                    v[ruleIndex].Priority = ab.priority;
                                    if (ab.stopIfTrue)
                                    {
                                        FarPoint.Win.Spread.IStopablePrePaintConditionalFormattingRule an = v[ruleIndex] as FarPoint.Win.Spread.IStopablePrePaintConditionalFormattingRule;
                                        if (an != null)
                                        {
                                            an.StopIfTrue = true;
                                        }
                                    }

                                    ((FarPoint.Win.Spread.ConditionalFormattingRule)(v[ruleIndex])).m_g(ab.priority);
                                    FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Dxf am = ab.dxf;
                                    // A differential format is applied only to highlight rules;
                                    // other rule kinds ignore dxf.
                                    if (am != null)
                                    {
                                        FarPoint.Win.Spread.HighlightConditionalFormattingRule ao = v[ruleIndex] as FarPoint.Win.Spread.HighlightConditionalFormattingRule;
                                        if (ao != null)
                                        {
                                            // The dxf is turned into an XF through the c and d
                                            // tables and then into StyleInfo, and back color,
                                            // border and formatter are copied from that StyleInfo.
                                            FarPoint.Excel.JalneFenXF aq = FarPoint.Excel.ExcelXMLHelpers.GetExcelXFByCT_Dxf(am, c, d, this);
                                            FarPoint.Win.Spread.StyleInfo ar = this.ToStyleInfoWithOptions(aq, true);
                                            // When the XF carries neither a format object nor a
                                            // nonzero format id, the formatter is cleared, so no
                                            // number format is copied onto the rule.
                                            if (aq.Format == null && aq.FormatID == 0)
                                            {
                                                ar.Formatter = null;
                                            }

                                            ao.BackColor = ar.BackColor;
                                            ao.Border = ar.Border;
                                            if (aq is FarPoint.Excel.JalneFenSupportFontStyle)
                                            {
                                                ao.FontStyle = this.BuildFontStyle((FarPoint.Excel.JalneFenSupportFontStyle)aq);
                                            }

                                            // The fore color is taken from the XF itself rather
                                            // than from the converted StyleInfo.
                                            ao.ForeColor = aq.ForeColor;
                                            ao.Formatter = ar.Formatter;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    ruleIndex++;
                }

                // Second pass: every built rule that exposes formulas is checked against the
                // sheet's data model, but only when that model is a DefaultSheetDataModel.
                y = 0;
                while (y < v.Length)
                {
                    FarPoint.Win.Spread.IConditionalFormattingRule az = v[y];
                    if (az != null)
                    {
                        if (az is IFormulaAccessor && e.DataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel)
                        {
                            IFormulaAccessor bb = (IFormulaAccessor)az;
                            FarPoint.Win.Spread.Model.DefaultSheetDataModel bd = (FarPoint.Win.Spread.Model.DefaultSheetDataModel)(e.DataModel);
                            FarPoint.Win.Spread.Model.Parser be = new FarPoint.Win.Spread.Model.Parser();
                            be.IsExcel12 = true;
                            be.Source = bd;
                            int bf = bb.FormulaCount;
                            if (bb.FormulaCount > 0)
                            {
                                for (int bg = 0; bg < bf; bg++)
                                {
                                    // bh starts at None, so a formula that fails to parse carries
                                    // no restriction flags and only its parse warning.
                                    FarPoint.Win.Spread.Model.FormulaRestrictedCondition bh = FarPoint.Win.Spread.Model.FormulaRestrictedCondition.None;
                                    string bi = bb.GetFormula(bg);
                                    FarPoint.CalcEngine.Expression bk = null;
                                    bool bl = false;
                                    try
                                    {
                                        // Each formula is parsed at row 0, column 0, and the
                                        // expression is tested against the rule's own
                                        // restrictions; bh collects the restriction flags found.
                                        bk = ((IFormulaParser)bd).ParseFormula(0, 0, bi);
                                        bh = bd.GetRestrictedConditions(bk, bb.GetRestrictions());
                                    }
                                    catch (FarPoint.Win.Spread.Model.ParseException)
                                    {
                                        this._u.AddWarning(resourceManager.GetString("errExcelFormulaEvaluationError"), FarPoint.Excel.ExcelWarningCode.NotSupportedFormula, bi);
                                        bl = true;
                                    }
                                    catch (FormatException)
                                    {
                                        this._u.AddWarning(resourceManager.GetString("errExcelFormulaEvaluationError"), FarPoint.Excel.ExcelWarningCode.NotSupportedFormula, bi);
                                        bl = true;
                                    }
                                    catch (Exception ex)
                                    {
                                        ApplicationException bn = new ApplicationException(SpreadResources.Strings.GetString("RalraNo.SetCellFormulaError"), ex);
                                        throw bn;
                                    }

                                    // A failed parse or any restriction flag replaces the formula
                                    // with "#REF!". One warning is then added per flag set, so a
                                    // formula flagged CustomName and RelativeFormula gets two.
                                    if ((uint)bh != 0u | bl)
                                    {
                                        bb.SetFormula(bg, "#REF!");
                                        if ((bh & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.CustomName) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.CustomName)
                                        {
                                            this._u.AddWarning(resourceManager.GetString("CF_NotSupportCustomNameFormula"), FarPoint.Excel.ExcelWarningCode.NotSupportedFormula, bi);
                                        }

                                        if ((bh & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RangeResult) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RangeResult)
                                        {
                                            this._u.AddWarning(resourceManager.GetString("CF_NotSupportRangeResultFormula"), FarPoint.Excel.ExcelWarningCode.NotSupportedFormula, bi);
                                        }

                                        if ((bh & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RelativeFormula) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.RelativeFormula)
                                        {
                                            this._u.AddWarning(resourceManager.GetString("CF_NotSupportRelativeFormulaFormula"), FarPoint.Excel.ExcelWarningCode.NotSupportedFormula, bi);
                                        }

                                        if ((bh & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.MultiRangeExpression) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.MultiRangeExpression)
                                        {
                                            this._u.AddWarning(resourceManager.GetString("CF_NotSupportMultiRangeFormula"), FarPoint.Excel.ExcelWarningCode.NotSupportedFormula, bi);
                                        }

                                        if ((bh & FarPoint.Win.Spread.Model.FormulaRestrictedCondition.ArrayExpression) == FarPoint.Win.Spread.Model.FormulaRestrictedCondition.ArrayExpression)
                                        {
                                            this._u.AddWarning(resourceManager.GetString("CF_NotSupportArrayFormula"), FarPoint.Excel.ExcelWarningCode.NotSupportedFormula, bi);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    y++;
                }

                w = new List<FarPoint.Win.Spread.IConditionalFormattingRule>(v);
                // Null slots are removed walking backwards, so RemoveAt never shifts an entry not
                // yet visited.
                for (int index = w.Count - 1; index >= 0; index--)
                {
                    if (w[index] == null)
                    {
                        w.RemoveAt(index);
                    }
                }

                // Rules are added to the model only when at least one survived, all of them over
                // the same ranges k.
                if (w.Count > 0)
                {
                    FarPoint.Win.Spread.ConditionalFormattingUtils.AddRulesToModel(e.ConditionalFormatting, k, true, true, true, false, w.ToArray());
                }
            }

            g++;
        }

        return true;
    }

    /// <summary>
    /// Exports sheet a's conditional formats into b, one block per model entry that has ranges and
    /// at least one exported rule. b is null when the model is empty or the data model implements
    /// IGroupSupport, and the method returns true in every case.
    /// </summary>
    bool FarPoint.Excel.JalneFenXml5.ExcelGetConditionalFormats(short a, out FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting[] b)
    {
        FarPoint.Win.Spread.SheetView c = this.GetSheet(a);
        FarPoint.Win.Spread.IConditionalFormattingModel d = c.Models.ConditionalFormatting;
        int e = d.Count;
        if (e > 0 && !(c.DataModel is FarPoint.Win.Spread.Model.IGroupSupport))
        {
            List<FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting> f = new List<FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting>();
            for (int g = 0; g < e; g++)
            {
                FarPoint.Win.Spread.ConditionalFormatting h = d[g];
                List<FarPoint.Win.Spread.Model.CellRange> i = h.RangesInternal;
                string[] j = new string[i.Count];
                if (j.Length != 0)
                {
                    // k and l are header sizes added to model coordinates when HasSaveFlag4 or
                    // HasSaveFlag2 is set; with both flags clear, no shift occurs.
                    int k = this.HasSaveFlag4() ? c.ColumnHeader.RowCount : 0;
                    int l = this.HasSaveFlag2() ? c.RowHeader.ColumnCount : 0;
                    for (int r = 0; r < j.Length; r++)
                    {
                        FarPoint.Win.Spread.Model.CellRange v = i[r];
                        // Start and end rows are shifted by k and clamped to 1048575. For example,
                        // a range at row 3 with 2 rows and k = 1 exports rows 4 to 5.
                        int w = v.Row >= 0 ? v.Row + k : -1;
                        if (w >= 0x100000)
                        {
                            w = 1048575;
                        }

                        int x = v.Row + v.RowCount - 1 + k;
                        if (x >= 0x100000)
                        {
                            x = 1048575;
                        }

                        // A whole-column range (row -1) exports from row k, which is 0 without a
                        // header offset, down to 65535 when ExportMode is 0 and 1048575 otherwise;
                        // this replaces the x computed above.
                        if (w == -1)
                        {
                            if (k > 0)
                            {
                                w = k;
                            }
                            else
                            {
                                w = 0;
                            }

                            x = (int)(this.ExportMode == 0 ? 65535 : 1048575);
                        }

                        // Columns follow the same scheme with offset l and clamp 16383. For
                        // example, column 2, one column wide, with l = 0 exports columns 2 to 2.
                        int y = v.Column >= 0 ? v.Column + l : -1;
                        if (y >= 0x4000)
                        {
                            y = 16383;
                        }

                        int ab = v.Column + v.ColumnCount - 1 + l;
                        if (ab >= 0x4000)
                        {
                            ab = 16383;
                        }

                        // A whole-row range (column -1) exports from column l, or 0, up to 255
                        // when ExportMode is 0 and 16383 otherwise.
                        if (y == -1)
                        {
                            if (l > 0)
                            {
                                y = l;
                            }
                            else
                            {
                                y = 0;
                            }

                            ab = (int)(this.ExportMode == 0 ? 255 : 16383);
                        }

                        j[r] = FarPoint.Excel.ExcelXMLHelpers.GetCellRange(w, y, x, ab);
                    }

                    List<FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule> n = new List<FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule>();
                    List<FarPoint.Win.Spread.IConditionalFormattingRule> o = h.RulesInternal;
                    int q = o.Count;
                    if (q > 0)
                    {
                        Type ac = typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule);
                        for (int ae = 0; ae < q; ae++)
                        {
                            FarPoint.Win.Spread.IConditionalFormattingRule af = o[ae];
                            FarPoint.Win.Spread.JalneFenExporter ag = af as FarPoint.Win.Spread.JalneFenExporter;
                            // Rules that rewrite expressions get ShiftExpression and the offsets k
                            // and l only while they export, so their formulas are shifted by the
                            // same amounts as the ranges.
                            IExpressionRewriter ai = af as IExpressionRewriter;
                            if (ai != null)
                            {
                                ai.RewriteHandler = this.ShiftExpression;
                                ai.RewriteCount = k;
                                ai.RewriteDepth = l;
                            }

                            // Only rules that implement the exporter and accept CT_CfRule are
                            // written, and a null export result is dropped.
                            if (ag != null && ag.CanExportTo(ac))
                            {
                                FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule aj = (FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule)ag.ExportTo(ac);
                                if (aj != null)
                                {
                                    n.Add(aj);
                                }
                            }

                            // The handler is cleared after each rule, whether it exported or not;
                            // RewriteCount and RewriteDepth keep their values.
                            if (ai != null)
                            {
                                ai.RewriteHandler = null;
                            }
                        }

                        // A block with ranges but no exported rule emits nothing, so b can hold
                        // fewer entries than the model.
                        if (n.Count > 0)
                        {
                            FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting am = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting();
                            am.sqref = j;
                            am.cfRule = n.ToArray();
                            f.Add(am);
                        }
                    }
                }
            }

            b = f.ToArray();
            // Once all blocks are built, formulas matching ContainsReservedName are reparsed and
            // reformatted in place.
            this.NormalizeReservedNameFormulas(c, b);
        }
        else
        {
            b = null;
        }

        return true;
    }

    /// <summary>
    /// Rewrites in place every cfRule formula and cfvo value in b that ContainsReservedName
    /// matches. Each is parsed with the name tables of sheet a and formatted back, using R1C1 when
    /// the sheet uses R1C1 references. Text that fails to parse is left as it was.
    /// </summary>
    private void NormalizeReservedNameFormulas(FarPoint.Win.Spread.SheetView a, FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting[] b)
    {
        if (b.Length != 0)
        {
            FarPoint.Win.Spread.Model.Parser c = new FarPoint.Win.Spread.Model.Parser();
            FarPoint.Win.Spread.Model.DefaultSheetDataModel d = a.DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
            // e, f and h start empty or null and take the calc context's tables only when the
            // sheet's data model is a DefaultSheetDataModel; otherwise parsing runs without them.
            Hashtable e = new Hashtable();
            Hashtable f = new Hashtable();
            ArrayList g = new ArrayList();
            Hashtable h = null;
            // g lists the data model of every sheet in workbook zc, in sheet order, and is passed
            // to every Parse call.
            foreach (FarPoint.Win.Spread.SheetView k in this.zc.Sheets)
            {
                g.Add(k.DataModel);
            }

            if (d != null)
            {
                e = d.calcContext._k;
                f = d.calcContext._j;
                h = d.calcContext.p_a;
            }

            c.IsExcel12 = true;
            c.Flagged = true;
            c.Source = d;
            bool i = a.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            for (int n = 0; n < b.Length; n++)
            {
                FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_ConditionalFormatting o = b[n];
                if (o.cfRule != null && o.cfRule.Length != 0)
                {
                    for (int q = 0; q < o.cfRule.Length; q++)
                    {
                        FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_CfRule r = o.cfRule[q];
                        if (r != null)
                        {
                            if (r.formula != null && r.formula.Length != 0)
                            {
                                for (int v = 0; v < r.formula.Length; v++)
                                {
                                    // Only matching text is reparsed; every other formula is kept
                                    // unchanged.
                                    if (this.ContainsReservedName(r.formula[v]))
                                    {
                                        FarPoint.CalcEngine.Expression w = null;
                                        // Parse failures of any kind are swallowed, leaving w null
                                        // and the formula untouched.
                                        try
                                        {
                                            w = c.Parse(r.formula[v], 0, 0, i, f, e, g, h);
                                        }
                                        catch
                                        {
                                        }

                                        if (w != null)
                                        {
                                            r.formula[v] = c.FormatExpression(w, 0, 0, i, true);
                                        }
                                    }
                                }
                            }

                            // The cfvo lists are checked as alternatives: only the first of icon
                            // set, data bar and color scale that has values is processed, while
                            // the formulas above are handled regardless.
                            if (r.iconSet != null && r.iconSet.cfvo != null && r.iconSet.cfvo.Length != 0)
                            {
                                for (int x = 0; x < r.iconSet.cfvo.Length; x++)
                                {
                                    if (this.ContainsReservedName(r.iconSet.cfvo[x].val))
                                    {
                                        FarPoint.CalcEngine.Expression y = null;
                                        try
                                        {
                                            y = c.Parse(r.iconSet.cfvo[x].val, 0, 0, i, f, e, g, h);
                                        }
                                        catch
                                        {
                                        }

                                        if (y != null)
                                        {
                                            r.iconSet.cfvo[x].val = c.FormatExpression(y, 0, 0, i, true);
                                        }
                                    }
                                }
                            }
                            else if (r.dataBar != null && r.dataBar.cfvo != null && r.dataBar.cfvo.Length != 0)
                            {
                                for (int ab = 0; ab < r.dataBar.cfvo.Length; ab++)
                                {
                                    if (this.ContainsReservedName(r.dataBar.cfvo[ab].val))
                                    {
                                        FarPoint.CalcEngine.Expression ac = null;
                                        try
                                        {
                                            ac = c.Parse(r.dataBar.cfvo[ab].val, 0, 0, i, f, e, g, h);
                                        }
                                        catch
                                        {
                                        }

                                        if (ac != null)
                                        {
                                            r.dataBar.cfvo[ab].val = c.FormatExpression(ac, 0, 0, i, true);
                                        }
                                    }
                                }
                            }
                            else if (r.colorScale != null && r.colorScale.cfvo != null && r.colorScale.cfvo.Length != 0)
                            {
                                for (int ae = 0; ae < r.colorScale.cfvo.Length; ae++)
                                {
                                    if (this.ContainsReservedName(r.colorScale.cfvo[ae].val))
                                    {
                                        FarPoint.CalcEngine.Expression af = null;
                                        try
                                        {
                                            af = c.Parse(r.colorScale.cfvo[ae].val, 0, 0, i, f, e, g, h);
                                        }
                                        catch
                                        {
                                        }

                                        if (af != null)
                                        {
                                            r.colorScale.cfvo[ae].val = c.FormatExpression(af, 0, 0, i, true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when a is nonempty and contains any of the listed names anywhere, ignoring
    /// case. No pattern uses regex syntax, so each test is a plain substring search: "Extract" also
    /// matches inside a longer name such as "ExtractList", and text matching "_FilterDatabase" also
    /// matches "Database".
    /// </summary>
    private bool ContainsReservedName(string a)
    {
        return !string.IsNullOrEmpty(a) && (Regex.IsMatch(a, "Consolidate_Area", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "Auto_Open", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "Auto_Close", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "Extract", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "Database", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "Criteria", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "Print_Area", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "Print_Titles", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "Recorder", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "Data_Form", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "Auto_Activate", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "Auto_Deactivate", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "Sheet_Title", RegexOptions.IgnoreCase) || Regex.IsMatch(a, "_FilterDatabase", RegexOptions.IgnoreCase));
    }

    /// <summary>
    /// Converts drawing object a on sheet b, whose index is c, and appends the result to d; a null
    /// a or a null conversion adds nothing.
    /// </summary>
    private void AddExcelShape(FarPoint.Win.Spread.DrawingSpace.PSShape a, FarPoint.Win.Spread.SheetView b, int c, ref ArrayList d)
    {
        FarPoint.Win.Spread.Chart.SpreadChart e = a as FarPoint.Win.Spread.Chart.SpreadChart;
        if (a != null)
        {
            // A chart is skipped with a warning when a chart handler exists, m_un returns false
            // for it and the chart has no visible plot data. e is null whenever a is not a
            // SpreadChart.
            if (this.ChartHandler != null && !this.ChartHandler.m_un(e) && e != null && !ExcelChartAdapter.HasVisiblePlotData(e, false))
            {
                this.ChartHandler.AddChartWarning(true, resourceManager.GetString("ExcelNotSupportChartType"), a.Name, c, -1);
                return;
            }

            FarPoint.Excel.ExcelShape f = this.ConvertShape(a, b, c);
            if (f != null)
            {
                d.Add(f);
            }
        }
    }

    /// <summary>
    /// Returns the converted Excel shapes of sheet a in drawing-container order. With a workbook
    /// zc, the index goes through MapSheetIndex; without one, the single sheet zd is used whatever
    /// a is.
    /// </summary>
    public System.Collections.ArrayList ExcelGetShapeAndCharts(short a)
    {
        FarPoint.Win.Spread.SheetView b = null;
        if (this.zc != null)
        {
            b = this.zc.Sheets[this.MapSheetIndex(a)];
        }
        else
        {
            b = this.zd;
        }

        System.Collections.ArrayList c = new System.Collections.ArrayList();
        FarPoint.Win.Elements d = b.DrawingContainer.ContainedObjects;
        for (int e = 0; e < d.Count; e++)
        {
            FarPoint.Win.Spread.DrawingSpace.PSShape f;
            // Only PSShape objects are converted; other contained elements are ignored.
            f = d[e] as FarPoint.Win.Spread.DrawingSpace.PSShape;
            if (f != null)
            {
                this.AddExcelShape(f, b, a, ref c);
            }
        }

        return c;
    }

    /// <summary>
    /// Fills anchor lists b and d and blip lists e and f with sheet a's images, charts and shapes
    /// for DrawingML export. Nothing is written when b, c or d is null or bit 32 of SaveFlags is
    /// set. Unlike ExcelGetShapeAndCharts, a indexes the workbook's sheets directly.
    /// </summary>
    public void ExcelGetShapesAndCharts(short a, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AbsoluteAnchor> b, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OneCellAnchor> c, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TwoCellAnchor> d, List<FarPoint.Excel.Blip> e, List<FarPoint.Excel.BlipChart> f)
    {
        if (b == null || c == null || d == null || ((int)this.SaveFlags & 32) == 32) return;
        FarPoint.Win.Spread.SheetView g;
        if (this.zc != null)
        {
            g = this.zc.Sheets[a];
        }
        else
        {
            g = this.zd;
        }

        FarPoint.Win.Spread.Chart.SpreadChartCollection h = g.Charts;
        FarPoint.Win.Elements i = g.DrawingContainer.ContainedObjects;
        // j is the running id for image and shape anchors. Image anchors may advance it through
        // the ref argument, and each non-chart shape takes the current value and then increments
        // it; with no images, the first shape gets 2 and the second gets 3.
        int j = 2;
        // Image cell anchors are added first unless bit 0x40000000 of SaveFlags is set.
        if (((int)this.SaveFlags & 0x40000000) == 0)
        {
            d.AddRange(this.GetImageCellAnchors(a, ref j, e));
        }

        // k counts chart anchors across both loops below and is advanced by the anchor builders.
        int k = 0;
        // With the enhanced shape engine, charts from the sheet's Charts collection are anchored
        // before the drawing-container objects are walked.
        if (this.zc != null && this.zc.Features.EnhancedShapeEngine)
        {
            for (int l = 0; l < h.Count; l++)
            {
                FarPoint.Win.Spread.Chart.SpreadChart n = h[l];
                this.AddChartAnchor(a, n, ref k, b, d, f);
            }
        }

        // Charts found among the drawing objects are anchored like the ones above; every other
        // PSShape becomes a two-cell anchor, and a null anchor is skipped.
        for (int l = 0; l < i.Count; l++)
        {
            FarPoint.Win.Spread.DrawingSpace.PSShape o = i[l] as FarPoint.Win.Spread.DrawingSpace.PSShape;
            if (o != null)
            {
                FarPoint.Win.Spread.Chart.SpreadChart q = o as FarPoint.Win.Spread.Chart.SpreadChart;
                if (q != null)
                {
                    this.AddChartAnchor(a, q, ref k, b, d, f);
                }
                else
                {
                    FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TwoCellAnchor r = this.CreateShapeAnchor(g, o, j++, e);
                    if (r != null)
                    {
                        d.Add(r);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses between an absolute anchor in d and a two-cell anchor in e for chart b; the counter
    /// c and chart blips f are shared with the caller.
    /// </summary>
    private void AddChartAnchor(short a, FarPoint.Win.Spread.Chart.SpreadChart b, ref int c, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AbsoluteAnchor> d, List<FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TwoCellAnchor> e, List<FarPoint.Excel.BlipChart> f)
    {
        GrapeCity.Spreadsheet.Charts.ChartObject g = b._he as GrapeCity.Spreadsheet.Charts.ChartObject;
        // The absolute form is used only when the chart's _he is a ChartObject whose Anchor equals
        // placement value 2; every other chart gets a two-cell anchor.
        if (g != null && g.Anchor == (GrapeCity.Spreadsheet.Drawing.Placement)2)
        {
            this.AddAbsoluteAnchor(a, b, ref c, ref d, ref f);
        }
        else
        {
            this.AddTwoCellAnchor(a, b, ref c, ref e, ref f);
        }
    }
}
