/*
 * Translates conditional formatting between the FarPoint.Win.Spread model and the
 * GrapeCity.Spreadsheet model, in both directions. When a cell is painted, BuildRendererSettings
 * turns the executed rule result for that cell into renderer settings that carry pre-paint
 * decorators and an extra formatter. Small converters map single values, operators, icon sets,
 * data bar settings and time periods one way or the other. The text and unary operator converters
 * in both directions read two static dictionaries that are shared for the life of the class.
 * GetConditionalFormattings walks the legacy row, column, cell and sheet-wide formats and passes
 * each one to BuildConditionalFormatting, which registers a new rule on the sheet's format
 * condition set. RemoveConditionalFormattings takes the list it returns and removes those
 * formattings again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using GrapeCity.CalcEngine;
using System.Windows.Forms.VisualStyles;

/// <summary>
/// Static extension methods with no state other than the two operator tables at the end of the
/// class, which are filled once when the class is first used.
/// </summary>
internal static class ConditionalFormatBridge
{
    /// <summary>
    /// Reuses the caller's settings object when one is passed in and creates one otherwise, so the
    /// same instance can be refilled cell after cell. The result is written back through the ref
    /// parameter and also returned. It stays null when nothing applies and the caller passed null.
    /// </summary>
    public static FarPoint.Win.Spread.ExtraRendererSettings BuildRendererSettings(this GrapeCity.Spreadsheet.CfExecutedResult cfResult, FarPoint.Win.Spread.SheetView sheetView, int row, int column, ref FarPoint.Win.Spread.ExtraRendererSettings newExtraSettings)
    {
        PrePaintResult result = new PrePaintResult(null, false);
        // Decorators are collected in a fixed order: data bar first, then icon set, then each
        // matched rule by index. The composite built below receives them in that order.
        List<FarPoint.Win.Spread.IPrePaintTextConditionalFormattingRule> list = new List<FarPoint.Win.Spread.IPrePaintTextConditionalFormattingRule>();
        // support new plugin rules
        if (cfResult.DatabarRule != null)
        {
            DatabarConditionalFormattingRule rule = (cfResult.DatabarRule as DataBarCfRuleAdapter).Rule as DatabarConditionalFormattingRule;
            list.Add(rule);
        }
        if ((cfResult.IconSetRule as IconSetCfRuleBridge) != null)
        {
            IconSetConditionalFormattingRule rule = (cfResult.IconSetRule as IconSetCfRuleBridge).Rule as IconSetConditionalFormattingRule;
            // The icon chosen by this cell's evaluation is written into the rule object itself
            // before the rule is queued for painting.
            rule.IconSetIndex = new ConditionalFormattingIconSetIndex(cfResult.Icon);
            list.Add(rule);
        }
        // Matched rules are copied out by index. The priority output is read but not kept.
        var rules = new CfRule[cfResult.RuleCount];
        int priority;
        for (int i = 0; i < cfResult.RuleCount; i++)
        {
            rules[i] = cfResult.GetMatchedRule(i, out priority);
        }
        if (rules != null && rules.Length > 0)
        {
            for (int i = 0, len = rules.Length; i < len; i++)
            {
                // A matched rule is added only when it exposes an underlying rule through
                // IRuleProvider and that rule can decorate text before painting. Any other matched
                // rule is skipped without notice.
                FarPoint.Win.Spread.IPrePaintTextConditionalFormattingRule rule = (rules[i] as IRuleProvider) == null ? null : (rules[i] as IRuleProvider).Rule as FarPoint.Win.Spread.IPrePaintTextConditionalFormattingRule;
                if (rule != null)
                {
                    list.Add(rule);
                }
            }
        }

        bool have_rules = (list.Count > 0);
        bool has_matched_rule = cfResult.IsMatchedStylishRule();
        // Settings are produced when there is a decorator to paint, when a matched rule carries a
        // style, or when the workbook is in flatten style mode. In flatten style mode they are
        // built even when no rule applies.
        if (have_rules || has_matched_rule || sheetView.Worksheet.SpreadBook.IsFlattenStyleMode())
        {
            if (newExtraSettings == null)
            {
                newExtraSettings = new FarPoint.Win.Spread.ExtraRendererSettings(
                    sheetView,
                    FarPoint.Win.Spread.CellType.PaintingLocation.Viewport,
                    row,
                    column,
                    have_rules ? new FarPoint.Win.Spread.PrePaintTextConditionalFormattingRule(list.ToArray()) as FarPoint.Win.Spread.IPrePaintTextConditionalFormattingRule : null);
            }
            else
            {
                // An existing instance is moved to the current cell and its decorator is replaced
                // or cleared, so no decorator from an earlier cell survives.
                newExtraSettings.Row = row;
                newExtraSettings.Column = column;
                if (have_rules)
                {
                    newExtraSettings.PrePaintTextDecorator = new PrePaintTextConditionalFormattingRule(list.ToArray());
                }
                else
                {
                    newExtraSettings.PrePaintTextDecorator = null;
                }
            }
            // Every branch that builds settings attaches the executed result, so later painting
            // can read it.
            newExtraSettings.ExecutedResult = cfResult;
            if (has_matched_rule)
            {
                // The formatter comes from the format carried by the result and is set only when a
                // stylish rule matched. Otherwise any formatter left from an earlier cell is
                // cleared.
                newExtraSettings.ExtraFormatter = StyleBridge.GetFormatter(ref cfResult.Format);
            }
            else
            {
                newExtraSettings.ExtraFormatter = null;
            }
        }
        else
        {
            // Nothing applies to this cell. A reused instance is emptied rather than dropped, so
            // the caller keeps its object.
            if (newExtraSettings != null)
            {
                newExtraSettings.PrePaintTextDecorator = null;
                newExtraSettings.ExtraFormatter = null;
            }
        }

        return newExtraSettings;
    }

    /// <summary>
    /// Builds a highlight style from a differential format, resolving colours and the border
    /// against the given workbook. A null format gives null. The font style and fore colour are
    /// copied only when the font is not Font.Empty.
    /// </summary>
    public static FarPoint.Win.Spread.HighlightConditionalFormattingStyle DifferentialToHighlightStyle(this GrapeCity.Spreadsheet.DifferentialFormat spreadFormat, GrapeCity.Spreadsheet.Workbook book)
    {
        if (spreadFormat == null)
            return null;

        var ecfStyle = new FarPoint.Win.Spread.HighlightConditionalFormattingStyle();

        GrapeCity.Spreadsheet.Fill formFill = spreadFormat.Fill;
        // An automatic pattern is replaced by a fill made from one colour: the background colour,
        // or the pattern colour when the background is empty. Example: an automatic fill with an
        // empty background and a red pattern colour becomes a fill built from red.
        if (formFill.PatternType == GrapeCity.Spreadsheet.PatternType.Automatic)
        {
            if (formFill.BackgroundColor.IsEmpty())
            {
                formFill = new GrapeCity.Spreadsheet.Fill(formFill.PatternColor);
            }
            else
            {
                formFill = new GrapeCity.Spreadsheet.Fill(formFill.BackgroundColor);
            }
        }
        ecfStyle.BackColor = SCStyleExtensions.GetBackColorFromFill(ref formFill, book, true);

        // Only a WinNumberFormatExtendData carries a formatter the highlight style can use. Any
        // other extend data, or none, leaves the formatter unset.
        var extendFormatter = spreadFormat.GetFormatExtendData() as WinNumberFormatExtendData;
        if (extendFormatter != null)
            ecfStyle.Formatter = extendFormatter.Formatter;

        GrapeCity.Spreadsheet.Border formBorder = spreadFormat.Border;
        ecfStyle.Border = StyleBridge.GetBorder(ref formBorder, book, false, false);

        if (spreadFormat.Font != GrapeCity.Spreadsheet.Font.Empty)
        {
            ecfStyle.FontStyle = DifferentialFormatExtensions.ToSpreadFontStyle(spreadFormat.Font);
            // The font colour is converted with the same workbook that was used for the back
            // colour and the border.
            ecfStyle.ForeColor = spreadFormat.Font.Color.ToDrawingColor(book);
        }

        return ecfStyle;
    }

    /// <summary>
    /// Does the same conversion as DifferentialToHighlightStyle, but for a style format. There is
    /// no null check, and the fill is used as it is, with no special handling of an automatic
    /// pattern. The number formatter is read through StyleUtils.
    /// </summary>
    public static FarPoint.Win.Spread.HighlightConditionalFormattingStyle StyleFormatToHighlightStyle(this GrapeCity.Spreadsheet.StyleFormat spreadFormat, RalraNoWorkbook book)
    {
        var ecfStyle = new FarPoint.Win.Spread.HighlightConditionalFormattingStyle();

        GrapeCity.Spreadsheet.Fill formFill = spreadFormat.Fill;
        ecfStyle.BackColor = SCStyleExtensions.GetBackColorFromFill(ref formFill, book, true);

        var extendFormatter = StyleUtils.GetNumberFormatExtendData(ref spreadFormat) as WinNumberFormatExtendData;
        if (extendFormatter != null)
            ecfStyle.Formatter = extendFormatter.Formatter;

        GrapeCity.Spreadsheet.Border formBorder = spreadFormat.Border;
        ecfStyle.Border = StyleBridge.GetBorder(ref formBorder, book, false, false);

        if (spreadFormat.Font != GrapeCity.Spreadsheet.Font.Empty)
        {
            ecfStyle.FontStyle = DifferentialFormatExtensions.ToSpreadFontStyle(spreadFormat.Font);
            ecfStyle.ForeColor = spreadFormat.Font.Color.ToDrawingColor(book);
        }

        return ecfStyle;
    }




    /// <summary>
    /// Builds the four pairs that link the text operators of the two models. The dictionary is
    /// keyed by the GrapeCity operator, so lookups in that direction are direct.
    /// </summary>
    private static Dictionary<GrapeCity.Spreadsheet.Operator, FarPoint.Win.Spread.TextConditionOperator> CreateTextOperatorMap()
    {
        var dic = new Dictionary<GrapeCity.Spreadsheet.Operator, FarPoint.Win.Spread.TextConditionOperator>();
        dic.Add(GrapeCity.Spreadsheet.Operator.BeginsWith, FarPoint.Win.Spread.TextConditionOperator.BeginsWith);
        dic.Add(GrapeCity.Spreadsheet.Operator.Contains, FarPoint.Win.Spread.TextConditionOperator.Contains);
        dic.Add(GrapeCity.Spreadsheet.Operator.EndWith, FarPoint.Win.Spread.TextConditionOperator.EndsWith);
        dic.Add(GrapeCity.Spreadsheet.Operator.DoesNotContain, FarPoint.Win.Spread.TextConditionOperator.NotContains);
        return dic;
    }

    /// <summary>
    /// Finds the key by scanning the values. When no pair holds the operator, FirstOrDefault yields
    /// a default pair, and the result is the Operator enum's zero value.
    /// </summary>
    public static GrapeCity.Spreadsheet.Operator TextConditionToOperator(this FarPoint.Win.Spread.TextConditionOperator oper)
    {
        return textOperators.FirstOrDefault(kvp => kvp.Value == oper).Key;
    }

    /// <summary>
    /// When the operator is not one of the four text operators, the enum value -1 is returned,
    /// which callers can test to tell text operators apart from other operators.
    /// </summary>
    public static FarPoint.Win.Spread.TextConditionOperator OperatorToTextCondition(this GrapeCity.Spreadsheet.Operator oper)
    {
        FarPoint.Win.Spread.TextConditionOperator len;
        if (textOperators.TryGetValue(oper, out len))
        {
            return len;
        }
        return (FarPoint.Win.Spread.TextConditionOperator)(-1);
    }

    /// <summary>
    /// Converts a FarPoint value into a CfValue. When a sheet is given, the workbook's formula
    /// engine is entered at (row, col) with the sheet's A1 or R1C1 style, so formulas parse
    /// relative to that cell. Without a sheet, formula text is stored unparsed. Types the switch
    /// does not handle give AutoMax.
    /// </summary>
    public static GrapeCity.Spreadsheet.CfValue ToCfValue(this ConditionalFormattingValue a, GrapeCity.Spreadsheet.Worksheet sheet = null, int row = 0, int col = 0)
    {
        var formula = String.Empty;
        var isGreaterOrEqualsCompare = false;
        ConditionalFormattingIconValue value;
        // Only icon values carry the greater-or-equal flag. For every other value it stays false.
        if ((value = a as ConditionalFormattingIconValue) != null)
        {
            isGreaterOrEqualsCompare = value.IsGreaterOrEquals;
        }
        var newCfValue = GrapeCity.Spreadsheet.CfValue.AutoMax;
        GrapeCity.CalcEngine.FormulaEngine fe = null;
        if (sheet != null)
        {
            fe = sheet.Workbook.FormulaEngine;
            fe.EnterContext(sheet, row, col, sheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1);
        }
        switch (a.Type)
        {
            case ConditionalFormattingValueType.AutoMax:
                newCfValue = GrapeCity.Spreadsheet.CfValue.AutoMax;
                break;

            case ConditionalFormattingValueType.AutoMin:
                newCfValue = GrapeCity.Spreadsheet.CfValue.AutoMin;
                break;

            case ConditionalFormattingValueType.Formula:
                // Without an engine, the formula text is attached to an undefined value instead of
                // being parsed.
                if (fe == null)
                {
                    newCfValue = GrapeCity.Spreadsheet.CfValue.Undefined;
                    CfUtils.SetFormula(ref newCfValue, a.Value as string, CfValueType.Formula);
                }
                else
                    newCfValue = GrapeCity.Spreadsheet.CfValue.FromFormula(a.Value as string, CfValueType.Formula, fe);
                // The comparison flag is applied only to formula, number, percent and percentile
                // values. The AutoMax, AutoMin, Max and Min cases ignore it.
                SCConditionFormattingExtensions.SetGreaterThanOrEqual(ref newCfValue, isGreaterOrEqualsCompare);
                break;

            case ConditionalFormattingValueType.Max:
                newCfValue = GrapeCity.Spreadsheet.CfValue.Max;
                break;

            case ConditionalFormattingValueType.Min:
                newCfValue = GrapeCity.Spreadsheet.CfValue.Min;
                break;

            case ConditionalFormattingValueType.Number:
                // A number is treated as a formula when Value is a non-empty string. Anything
                // else, including a numeric Value, is converted to double. Example: a Value of 10
                // gives numeric 10, while a Value of "A1*2" gives a formula of numeric type.
                formula = a.Value as string;
                if (String.IsNullOrEmpty(formula))
                {
                    newCfValue = GrapeCity.Spreadsheet.CfValue.FromPrimitiveValue(FarPoint.CalcEngine.CalcConvert.ToDouble(a.Value), CfValueType.Numeric);
                }
                else
                {
                    if (fe == null)
                    {
                        newCfValue = GrapeCity.Spreadsheet.CfValue.Undefined;
                        CfUtils.SetFormula(ref newCfValue, a.Value as string, CfValueType.Numeric);
                    }
                    else
                        newCfValue = GrapeCity.Spreadsheet.CfValue.FromFormula(formula, CfValueType.Numeric, fe);
                }
                SCConditionFormattingExtensions.SetGreaterThanOrEqual(ref newCfValue, isGreaterOrEqualsCompare);
                break;

            case ConditionalFormattingValueType.Percent:
                // Percent follows the same rules as number: a non-empty string is parsed as a
                // formula of percent type, and any other value is converted to a double percent.
                formula = a.Value as string;
                if (String.IsNullOrEmpty(formula))
                {
                    newCfValue = GrapeCity.Spreadsheet.CfValue.FromPercent(FarPoint.CalcEngine.CalcConvert.ToDouble(a.Value));
                }
                else
                {
                    if (fe == null)
                    {
                        newCfValue = GrapeCity.Spreadsheet.CfValue.Undefined;
                        CfUtils.SetFormula(ref newCfValue, a.Value as string, CfValueType.Percent);
                    }
                    else
                        newCfValue = GrapeCity.Spreadsheet.CfValue.FromFormula(formula, CfValueType.Percent, fe);
                }
                SCConditionFormattingExtensions.SetGreaterThanOrEqual(ref newCfValue, isGreaterOrEqualsCompare);
                break;

            case ConditionalFormattingValueType.Percentile:
                newCfValue = GrapeCity.Spreadsheet.CfValue.FromPercentile(FarPoint.CalcEngine.CalcConvert.ToDouble(a.Value));
                SCConditionFormattingExtensions.SetGreaterThanOrEqual(ref newCfValue, isGreaterOrEqualsCompare);
                break;

            default:
                break;
        }
        // Leaves the context entered above. Every switch branch falls through to this point, so
        // entry and exit stay paired.
        if (sheet != null)
        {
            fe.ExitContext();
        }
        return newCfValue;
    }
    /// <summary>
    /// Reverses ToCfValue. The formula engine is used only when both the sheet and its workbook
    /// exist, and formulas are turned back into text through CfUtils.GetFormula. Types the switch
    /// does not handle give null.
    /// </summary>
    public static ConditionalFormattingValue ToConditionalFormattingValue(this GrapeCity.Spreadsheet.CfValue a, GrapeCity.Spreadsheet.Worksheet sheet = null, int row = 0, int col = 0)
    {
        string formula;
        GrapeCity.CalcEngine.FormulaEngine fe = null;
        if (sheet != null && sheet.Workbook != null)
        {
            fe = sheet.Workbook.FormulaEngine;
            fe.EnterContext(sheet, row, col, sheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1);
        }
        ConditionalFormattingValue value = null;
        switch (a.ValueType)
        {
            case CfValueType.AutoMax:
                value = new ConditionalFormattingValue(ConditionalFormattingValueType.AutoMax);
                break;
            case CfValueType.AutoMin:
                value = new ConditionalFormattingValue(ConditionalFormattingValueType.AutoMin);
                break;
            case CfValueType.Formula:
            value = new ConditionalFormattingValue(
                CfUtils.GetFormula(a, fe, sheet != null),
                ConditionalFormattingValueType.Formula, false);
            break;
            case CfValueType.Max:
                value = new ConditionalFormattingValue(ConditionalFormattingValueType.Max);
                break;
            case CfValueType.Min:
                value = new ConditionalFormattingValue(ConditionalFormattingValueType.Min);
                break;
            case CfValueType.Numeric:
                // A numeric value that has formula text keeps that text. Without formula text, the
                // stored primitive is used, and a null Value gives a null result rather than a
                // value object.
                formula = CfUtils.GetFormula(a, fe, sheet != null);
                if (string.IsNullOrEmpty(formula))
                {
                    if (a.Value == null)
                        value = null;
                    else
                        value = new ConditionalFormattingValue(a.GetValue(), ConditionalFormattingValueType.Number, false);
                }
                else
                    value = new ConditionalFormattingValue(formula, ConditionalFormattingValueType.Number, false);
                break;
            case CfValueType.Percent:
                // Unlike the numeric case, percent builds a value object even when the stored
                // primitive is null.
                formula = CfUtils.GetFormula(a, fe, sheet != null);
                if (string.IsNullOrEmpty(formula))
                {
                    value = new ConditionalFormattingValue(a.GetValue(), ConditionalFormattingValueType.Percent, false);
                }
                else
                    value = new ConditionalFormattingValue(formula, ConditionalFormattingValueType.Percent, false);
                break;
            case CfValueType.Percentile:
                value = new ConditionalFormattingValue(a.GetValue(), ConditionalFormattingValueType.Percentile, false);
                break;
            default:
                break;
        }
        // The exit is guarded by fe being non-null, which is the same condition that entered the
        // context.
        if (fe != null)
        {
            fe.ExitContext();
        }
        return value;
    }

    public static GrapeCity.Spreadsheet.DatabarAxisPosition ToDatabarAxisPosition(this FarPoint.Win.Spread.DataBarAxisPosition axisPosition)
    {
        // A direct cast, so the mapping depends on both axis enums sharing their underlying
        // values. ToDataBarAxisPosition below casts back the same way.
        return (GrapeCity.Spreadsheet.DatabarAxisPosition)axisPosition;
    }

    public static FarPoint.Win.Spread.DataBarAxisPosition ToDataBarAxisPosition(this GrapeCity.Spreadsheet.DatabarAxisPosition databarAxisPosition)
    {
        return (FarPoint.Win.Spread.DataBarAxisPosition)databarAxisPosition;
    }

    /// <summary>
    /// Inherit, and any other value, maps to Context. ToRightToLeft maps Context back to Inherit,
    /// so the round trip keeps all three values.
    /// </summary>
    public static GrapeCity.Spreadsheet.DatabarDirection ToDatabarDirection(this RightToLeft rightToLeft)
    {
        switch (rightToLeft)
        {
            case RightToLeft.No:
                return GrapeCity.Spreadsheet.DatabarDirection.LeftToRight;
            case RightToLeft.Yes:
                return GrapeCity.Spreadsheet.DatabarDirection.RightToLeft;
            default:
                return GrapeCity.Spreadsheet.DatabarDirection.Context;
        }
    }

    public static RightToLeft ToRightToLeft(this GrapeCity.Spreadsheet.DatabarDirection databarDirection)
    {
        switch (databarDirection)
        {
            case GrapeCity.Spreadsheet.DatabarDirection.LeftToRight:
                return RightToLeft.No;
            case GrapeCity.Spreadsheet.DatabarDirection.RightToLeft:
                return RightToLeft.Yes;
            default:
                return RightToLeft.Inherit;
        }
    }

    /// <summary>
    /// For Custom, the start icon count picks an arrow set: 3, 4 or 5 give the three, four or five
    /// arrow type, and any other count gives NoIcons. Every other style shifts by one, so a style
    /// with underlying value 0 becomes the icon set type with value 1.
    /// </summary>
    public static GrapeCity.Spreadsheet.IconSetType ToIconSetType(this ConditionalFormattingIconSetStyle iconSetStyle, int CustomStyle_StartIcon = 0)
    {
        if (iconSetStyle == ConditionalFormattingIconSetStyle.Custom)
        {
            switch (CustomStyle_StartIcon)
            {
                case 3:
                    return GrapeCity.Spreadsheet.IconSetType.ThreeArrows;                    
                case 4:
                    return GrapeCity.Spreadsheet.IconSetType.FourArrows;                    
                case 5:
                    return GrapeCity.Spreadsheet.IconSetType.FiveArrows;
            }
            return GrapeCity.Spreadsheet.IconSetType.NoIcons;
        }
        return (GrapeCity.Spreadsheet.IconSetType)((byte)iconSetStyle + 1);
    }

    /// <summary>
    /// Inverts the shift in ToIconSetType: NoIcons becomes Custom, and every other type moves down
    /// by one, so type 1 becomes style 0.
    /// </summary>
    public static ConditionalFormattingIconSetStyle ToIconSetStyle(this GrapeCity.Spreadsheet.IconSetType iconSetStyle)
    {
        if (iconSetStyle == GrapeCity.Spreadsheet.IconSetType.NoIcons)
            return ConditionalFormattingIconSetStyle.Custom;
        return (ConditionalFormattingIconSetStyle)(iconSetStyle - 1);
    }

    /// <summary>
    /// Any period not listed, including Today, maps to Today. ToTimePeriod does the same in the
    /// other direction.
    /// </summary>
    public static GrapeCity.Spreadsheet.TimePeriods ToTimePeriods(this FarPoint.Win.Spread.TimePeriod timePeriod)
    {
        switch (timePeriod)
        {
            case FarPoint.Win.Spread.TimePeriod.Yesterday:
                return GrapeCity.Spreadsheet.TimePeriods.Yesterday;
            case FarPoint.Win.Spread.TimePeriod.Last7Days:
                return GrapeCity.Spreadsheet.TimePeriods.Last7Days;
            case FarPoint.Win.Spread.TimePeriod.ThisWeek:
                return GrapeCity.Spreadsheet.TimePeriods.ThisWeek;
            case FarPoint.Win.Spread.TimePeriod.LastWeek:
                return GrapeCity.Spreadsheet.TimePeriods.LastWeek;
            case FarPoint.Win.Spread.TimePeriod.LastMonth:
                return GrapeCity.Spreadsheet.TimePeriods.LastMonth;
            case FarPoint.Win.Spread.TimePeriod.Tomorrow:
                return GrapeCity.Spreadsheet.TimePeriods.Tomorrow;
            case FarPoint.Win.Spread.TimePeriod.NextWeek:
                return GrapeCity.Spreadsheet.TimePeriods.NextWeek;
            case FarPoint.Win.Spread.TimePeriod.NextMonth:
                return GrapeCity.Spreadsheet.TimePeriods.NextMonth;
            case FarPoint.Win.Spread.TimePeriod.ThisMonth:
                return GrapeCity.Spreadsheet.TimePeriods.ThisMonth;
            default:
                return TimePeriods.Today;
        }
    }

    public static FarPoint.Win.Spread.TimePeriod ToTimePeriod(this GrapeCity.Spreadsheet.TimePeriods timePeriod)
    {
        switch (timePeriod)
        {
            case TimePeriods.Yesterday:
                return FarPoint.Win.Spread.TimePeriod.Yesterday;
            case TimePeriods.Last7Days:
                return FarPoint.Win.Spread.TimePeriod.Last7Days;
            case TimePeriods.ThisWeek:
                return FarPoint.Win.Spread.TimePeriod.ThisWeek;
            case TimePeriods.LastWeek:
                return FarPoint.Win.Spread.TimePeriod.LastWeek;
            case TimePeriods.LastMonth:
                return FarPoint.Win.Spread.TimePeriod.LastMonth;
            case TimePeriods.Tomorrow:
                return FarPoint.Win.Spread.TimePeriod.Tomorrow;
            case TimePeriods.NextWeek:
                return FarPoint.Win.Spread.TimePeriod.NextWeek;
            case TimePeriods.NextMonth:
                return FarPoint.Win.Spread.TimePeriod.NextMonth;
            case TimePeriods.ThisMonth:
                return FarPoint.Win.Spread.TimePeriod.ThisMonth;
            default:
                return FarPoint.Win.Spread.TimePeriod.Today;
        }
    }

    /// <summary>
    /// Six comparison pairs. These keys are the same six operators that IsUnaryComparison accepts.
    /// </summary>
    private static Dictionary<GrapeCity.Spreadsheet.Operator, FarPoint.Win.Spread.UnaryComparisonOperator> CreateUnaryOperatorMap()
    {
        var dic = new Dictionary<GrapeCity.Spreadsheet.Operator, FarPoint.Win.Spread.UnaryComparisonOperator>();
        dic.Add(GrapeCity.Spreadsheet.Operator.Equal, FarPoint.Win.Spread.UnaryComparisonOperator.EqualTo);
        dic.Add(GrapeCity.Spreadsheet.Operator.GreaterThan, FarPoint.Win.Spread.UnaryComparisonOperator.GreaterThan);
        dic.Add(GrapeCity.Spreadsheet.Operator.GreaterThanOrEqual, FarPoint.Win.Spread.UnaryComparisonOperator.GreaterThanOrEqualTo);
        dic.Add(GrapeCity.Spreadsheet.Operator.LessThan, FarPoint.Win.Spread.UnaryComparisonOperator.LessThan);
        dic.Add(GrapeCity.Spreadsheet.Operator.LessThanOrEqual, FarPoint.Win.Spread.UnaryComparisonOperator.LessThanOrEqualTo);
        dic.Add(GrapeCity.Spreadsheet.Operator.NotEqual, FarPoint.Win.Spread.UnaryComparisonOperator.NotEqualTo);
        return dic;
    }

    /// <summary>
    /// Works like TextConditionToOperator: a value with no pair yields the Operator enum's zero
    /// value.
    /// </summary>
    public static GrapeCity.Spreadsheet.Operator UnaryToOperator(this FarPoint.Win.Spread.UnaryComparisonOperator oper)
    {
        return unaryOperators.FirstOrDefault(kvp => kvp.Value == oper).Key;
    }

    /// <summary>
    /// Operators outside the table fall back to EqualTo, so Between or a text operator would read
    /// as equal-to. IsUnaryComparison tells these cases apart first.
    /// </summary>
    public static FarPoint.Win.Spread.UnaryComparisonOperator OperatorToUnary(this GrapeCity.Spreadsheet.Operator oper)
    {
        FarPoint.Win.Spread.UnaryComparisonOperator len;
        if (unaryOperators.TryGetValue(oper, out len))
        {
            return len;
        }
        return FarPoint.Win.Spread.UnaryComparisonOperator.EqualTo;
    }

    public static bool IsUnaryComparison(this GrapeCity.Spreadsheet.Operator oper)
    {
        switch (oper)
        {
            case GrapeCity.Spreadsheet.Operator.Equal:
            case GrapeCity.Spreadsheet.Operator.NotEqual:
            case GrapeCity.Spreadsheet.Operator.GreaterThan:
            case GrapeCity.Spreadsheet.Operator.GreaterThanOrEqual:
            case GrapeCity.Spreadsheet.Operator.LessThan:
            case GrapeCity.Spreadsheet.Operator.LessThanOrEqual:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Converts the legacy conditional formats stored on the worksheet style model into new
    /// conditional formattings registered on the sheet. It returns them so
    /// RemoveConditionalFormattings can take them out again. Nothing is converted unless the style
    /// model reports old formats, and then the list is empty.
    /// </summary>
    public static List<GrapeCity.Spreadsheet.ConditionalFormatting> GetConditionalFormattings(this SpreadWorksheetAdapter book)
    {
        List<GrapeCity.Spreadsheet.ConditionalFormatting> rawConditionalFormatting = new List<GrapeCity.Spreadsheet.ConditionalFormatting>();
        WorksheetStyleModel styleModel = book.StyleModel;
        if (styleModel.HaveOldConditionalFormat())
        {
            // New priorities start one above the highest priority already in the active view and
            // rise by one for each converted rule, in the order rows, columns, cells, sheet.
            // Example: if the highest is 4, the first row rule gets 5 and the next rule gets 6.
            int workbookHighestPriority = FarPoint.Win.Spread.ConditionalFormattingUtils.GetMaxRulePriority(book.ActiveView.ConditionalFormatting) + 1;
            SparseArray2 rowRangeModel = styleModel.conditionalFormatRowInfo;
            SparseArray2 columnRangeModel = styleModel.conditionalFormatColumnInfo;
            SparseMatrix cellRangeModel = styleModel.conditionalFormatCellInfo;
            FarPoint.Win.Spread.ConditionalFormatCollection cfColl = styleModel.sheetConditionalFormats;
            int rowCount = styleModel.RowCount;
            int colCount = styleModel.ColumnCount;
            FarPoint.Win.Spread.ConditionalFormatCollection collection = new FarPoint.Win.Spread.ConditionalFormatCollection();
            // Each non-null row slot holds a collection of formats, which are converted at (row,
            // -1). The walk stops at the model's row count.
            if (rowRangeModel.UsedLength > 0)
            {
                int row = rowRangeModel.GetNonNullAtOrAfter(0);
                while (row != -1 && row < rowCount)
                {
                    // This is reset for each position, so all rules of one row share one
                    // formatting object. The list receives that object once for each of its rules.
                    FarPoint.Win.Spread.ConditionalFormatting cf = null;
                    collection = (FarPoint.Win.Spread.ConditionalFormatCollection)rowRangeModel[row];
                    for (int cfIdx = 0; cfIdx < collection.Count; cfIdx++)
                    {
                        cf = BuildConditionalFormatting(collection[cfIdx], row, -1, book, cf, workbookHighestPriority++);
                        rawConditionalFormatting.Add(cf);
                    }
                    row = rowRangeModel.GetNextNonNull(row);
                }
            }
            // Column slots are converted at (-1, col) in the same way, bounded by the column
            // count.
            if (columnRangeModel.UsedLength > 0)
            {
                int col = columnRangeModel.GetNonNullAtOrAfter(0);
                while (col != -1 && col < colCount)
                {
                    FarPoint.Win.Spread.ConditionalFormatting cf = null;
                    collection = (FarPoint.Win.Spread.ConditionalFormatCollection)columnRangeModel[col];
                    for (int cfIdx = 0; cfIdx < collection.Count; cfIdx++)
                    {
                        cf = BuildConditionalFormatting(collection[cfIdx], -1, col, book, cf, workbookHighestPriority++);
                        rawConditionalFormatting.Add(cf);
                    }
                    col = columnRangeModel.GetNextNonNull(col);
                }
            }
            // Cell entries are walked row by row, and column by column within each row, each walk
            // bounded by the model's counts.
            if (cellRangeModel.ElementCount > 0)
            {
                int row = cellRangeModel.GetNextRow(0);
                while (row != -1 && row < rowCount)
                {
                    int col = cellRangeModel.GetNextColumn(row, 0);
                    while (col != -1 && col < colCount)
                    {
                        FarPoint.Win.Spread.ConditionalFormatting cf = null;
                        collection = (FarPoint.Win.Spread.ConditionalFormatCollection)cellRangeModel[row, col];
                        for (int cfIdx = 0; cfIdx < collection.Count; cfIdx++)
                        {
                            cf = BuildConditionalFormatting(collection[cfIdx], row, col, book, cf, workbookHighestPriority++);
                            rawConditionalFormatting.Add(cf);
                        }
                        col = cellRangeModel.FindNextColumn(row, col);
                    }
                    row = cellRangeModel.FindNextRow(row);
                }
            }
            // Sheet-wide formats are converted at (-1, -1), and all of them share one formatting
            // object.
            if (cfColl.Count > 0)
            {
                FarPoint.Win.Spread.ConditionalFormatting cf = null;
                collection = cfColl;
                for (int cfIdx = 0; cfIdx < collection.Count; cfIdx++)
                {
                    cf = BuildConditionalFormatting(collection[cfIdx], -1, -1, book, cf, workbookHighestPriority++);
                    rawConditionalFormatting.Add(cf);
                }
            }
        }
        return rawConditionalFormatting;
    }

    /// <summary>
    /// Converts one legacy format into a classic rule with priority workbookIndex and adds it to
    /// ecf. When ecf is null, it is created and registered on the sheet's format condition set
    /// first. i and j are the row and column; a negative index marks a format stored on a column, a
    /// row or the whole sheet.
    /// </summary>
    public static FarPoint.Win.Spread.ConditionalFormatting BuildConditionalFormatting(FarPoint.Win.Spread.ConditionalFormat cf, int i, int j, SpreadWorksheetAdapter sheet, FarPoint.Win.Spread.ConditionalFormatting ecf, int workbookIndex)
    {
        DefaultSheetDataModel dataModel = sheet.BoundDataModel;
        string logic1, logic2;
        // Condition text prefers the stored string, then the stored expression unparsed at (i, j),
        // and falls back to empty.
        logic1 = !String.IsNullOrEmpty(cf.FirstCondition) ? cf.FirstCondition :
            ((cf.FirstConditionExpression != null) ? dataModel.UnparseFormula(i, j, cf.FirstConditionExpression) : String.Empty);
        logic2 = !String.IsNullOrEmpty(cf.LastCondition) ? cf.LastCondition :
            ((cf.LastConditionExpression != null) ? dataModel.UnparseFormula(i, j, cf.LastConditionExpression) : String.Empty);
        // Comparison operators give a cell-is rule. IsTrue, IsFalse and IsEmpty replace it with an
        // expression rule. Any other operator leaves a cell-is rule whose operator is not set
        // here.
        ClassicCfRule classicRule = new ClassicCfRuleAdapter(ClassicCfRuleType.CellIs, sheet.SpreadBook.Styles.CreateDifferentialFormat());
        switch (cf.ComparisonOperator)
        {
            case FarPoint.Win.Spread.ComparisonOperator.Between:
                classicRule.Operator = GrapeCity.Spreadsheet.Operator.Between;
                break;
            case FarPoint.Win.Spread.ComparisonOperator.EqualTo:
                classicRule.Operator = GrapeCity.Spreadsheet.Operator.Equal;
                break;
            case FarPoint.Win.Spread.ComparisonOperator.GreaterThan:
                classicRule.Operator = GrapeCity.Spreadsheet.Operator.GreaterThan;
                break;
            case FarPoint.Win.Spread.ComparisonOperator.GreaterThanOrEqualTo:
                classicRule.Operator = GrapeCity.Spreadsheet.Operator.GreaterThanOrEqual;
                break;
            case FarPoint.Win.Spread.ComparisonOperator.LessThan:
                classicRule.Operator = GrapeCity.Spreadsheet.Operator.LessThan;
                break;
            case FarPoint.Win.Spread.ComparisonOperator.LessThanOrEqualTo:
                classicRule.Operator = GrapeCity.Spreadsheet.Operator.LessThanOrEqual;
                break;
            case FarPoint.Win.Spread.ComparisonOperator.NotBetween:
                classicRule.Operator = GrapeCity.Spreadsheet.Operator.NotBetween;
                break;
            case FarPoint.Win.Spread.ComparisonOperator.NotEqualTo:
                classicRule.Operator = GrapeCity.Spreadsheet.Operator.NotEqual;
                break;
            case FarPoint.Win.Spread.ComparisonOperator.IsTrue:
            case FarPoint.Win.Spread.ComparisonOperator.IsFalse:
            case FarPoint.Win.Spread.ComparisonOperator.IsEmpty:
                classicRule = new ClassicCfRuleAdapter(ClassicCfRuleType.Expression, sheet.SpreadBook.Styles.CreateDifferentialFormat());
                break;
        }
        classicRule.SetPriority(workbookIndex);
        int valueCount = classicRule.GetValuesCount();
        // Negative positions are clamped to 0, so formulas are parsed relative to the first row or
        // column.
        int row = i < 0 ? 0 : i;
        int col = j < 0 ? 0 : j;
        GrapeCity.CalcEngine.FormulaEngine fe = (sheet != null) ? sheet.SpreadBook.FormulaEngine : null;
        if (fe != null)
        {
            fe.EnterContext(sheet, row, col, sheet.ActiveView.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1);
        }
        else
        {
            row = col = 0;
        }
        // value 1
        if (valueCount == 1 || valueCount == 2)
        {
            switch (cf.ComparisonOperator)
            {
                // With no condition text, IsTrue tests the anchor cell itself through an absolute
                // A1 reference, and IsFalse wraps that same reference in NOT(...).
                case FarPoint.Win.Spread.ComparisonOperator.IsTrue:
                    if (String.IsNullOrEmpty(logic1))
                    {
                        classicRule.SetValue(0,
                            GrapeCity.Spreadsheet.CfValue.FromFormula(
                            GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(
                            new GrapeCity.CalcEngine.CellReference(row, col, GrapeCity.CalcEngine.CellRelation.AbsoluteRowAndColumn)),
                            CfValueType.Formula, fe));
                    }
                    else
                    {
                        classicRule.SetValue(0,
                            GrapeCity.Spreadsheet.CfValue.FromFormula(logic1, CfValueType.Formula, fe));
                    }
                    break;
                case FarPoint.Win.Spread.ComparisonOperator.IsFalse:
                    if (String.IsNullOrEmpty(logic1))
                    {
                        classicRule.SetValue(0,
                            GrapeCity.Spreadsheet.CfValue.FromFormula(
                            "NOT(" + GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(
                            new GrapeCity.CalcEngine.CellReference(row, col, GrapeCity.CalcEngine.CellRelation.AbsoluteRowAndColumn))
                            + ")", CfValueType.Formula, fe));
                    }
                    else
                    {
                        classicRule.SetValue(0,
                            GrapeCity.Spreadsheet.CfValue.FromFormula("NOT(" + logic1 + ")", CfValueType.Formula, fe));
                    }
                    break;
                default:
                    // IsEmpty becomes ISBLANK of the anchor cell and ignores any condition text.
                    // Every other operator uses the first condition text as its formula.
                    if (cf.ComparisonOperator == FarPoint.Win.Spread.ComparisonOperator.IsEmpty)
                    {
                        classicRule.SetValue(0,
                            GrapeCity.Spreadsheet.CfValue.FromFormula(
                            "ISBLANK(" + GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(
                            new GrapeCity.CalcEngine.CellReference(row, col, GrapeCity.CalcEngine.CellRelation.AbsoluteRowAndColumn)) + ")", CfValueType.Formula, fe));
                    }
                    else
                    {
                        classicRule.SetValue(0,
                            GrapeCity.Spreadsheet.CfValue.FromFormula(logic1, CfValueType.Formula, fe));
                    }
                    break;
            }
        }
        // value 2
        if (valueCount == 2)
        {
            // The second condition is read only when the rule reports two values.
            classicRule.SetValue(1,
                GrapeCity.Spreadsheet.CfValue.FromFormula(
                logic2,
                CfValueType.Formula, fe));
        }

        // Leaves the formula context entered above, before the formatting object is touched.
        if (fe != null)
        {
            fe.ExitContext();
        }

        if (ecf == null)
        {
            // A negative index gives a count of -1 on that axis, while the condition set receives
            // one reference built from the raw indices.
            ecf = new FarPoint.Win.Spread.ConditionalFormatting(new FarPoint.Win.Spread.Model.CellRange(i, j, i < 0 ? -1 : 1, j < 0 ? -1 : 1));
            sheet.FormatConditionSet.Add(
                new GrapeCity.Spreadsheet.Reference[1]
                {
                    new GrapeCity.Spreadsheet.Reference(i, j, i, j)
                },
                ecf, false);
        }

        // The rule is added whether ecf is new or was passed in, so repeated calls with the same
        // ecf stack their rules on one formatting object.
        ecf.AddSpreadCommonRule(classicRule);

        FarPoint.Win.Spread.HighlightConditionalFormattingStyle ecfStyle = new FarPoint.Win.Spread.HighlightConditionalFormattingStyle();
        FarPoint.Win.Spread.StyleInfo extendedStyleInfo = new FarPoint.Win.Spread.StyleInfo(cf.Style as FarPoint.Win.Spread.StyleInfo);
        // When only a drawing font is set, its style is turned into a spread font style, so the
        // highlight style keeps flags such as bold or italic.
        if (extendedStyleInfo.ECFFontStyle == null && extendedStyleInfo.IsFontSet())
        {
            extendedStyleInfo.ECFFontStyle = FarPoint.Win.Spread.SpreadFontStyle.FromDrawingFontStyle(extendedStyleInfo.Font.Style);
        }
        ecfStyle.LoadFrom(extendedStyleInfo);
        // The font is always written. Fill, border and number formatter are written only when the
        // legacy style set them.
        classicRule.Formatting.Font = ecfStyle.ToSpreadFont();
        
        if (ecfStyle.IsBackColorSet())
        {
            GrapeCity.Spreadsheet.Color c = ecfStyle.BackColor.ToColorData();
            // The back colour fills a solid pattern and is used for both colour slots.
            classicRule.Formatting.Fill = new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, c, c);
        }
        if (ecfStyle.IsBorderSet())
        {
            classicRule.Formatting.Border = DifferentialFormatExtensions.ToBorder(ecfStyle.Border);
        }
        if (ecfStyle.IsFormatterSet())
        {
            // The formatter is wrapped in WinNumberFormatExtendData, the same type the highlight
            // converters above read a formatter back from.
            WinNumberFormatExtendData newData = new WinNumberFormatExtendData();
            newData.Formatter = ecfStyle.Formatter;
            classicRule.Formatting.SetFormatExtendData(newData);
        }
        return ecf;
    }

    /// <summary>
    /// Removes each formatting in the list from the sheet's condition set, in list order. Always
    /// returns true, whatever the removal calls do.
    /// </summary>
    public static bool RemoveConditionalFormattings(this SpreadWorksheetAdapter book, List<GrapeCity.Spreadsheet.ConditionalFormatting> rawCFs)
    {
        for (int i = 0; i < rawCFs.Count; i++)
        {
            book.FormatConditionSet.RemoveConditionalFormatting(rawCFs[i]);
        }
        return true;
    }

    /// <summary>
    /// Static field initializers run before the class is first used, so both operator lookups are
    /// filled before any converter reads them.
    /// </summary>
    private static Dictionary<GrapeCity.Spreadsheet.Operator, FarPoint.Win.Spread.TextConditionOperator> textOperators = CreateTextOperatorMap();
    private static Dictionary<GrapeCity.Spreadsheet.Operator, FarPoint.Win.Spread.UnaryComparisonOperator> unaryOperators = CreateUnaryOperatorMap();
}
