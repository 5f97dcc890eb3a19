/*
 * Translates between the grid's conditional formatting model and the worksheet rule model. Paired
 * switch methods map operators, date periods, data bar direction and axis position, and icon sets
 * each way, and each switch sends any value it does not list to a default arm instead of throwing.
 * Thresholds go both ways: ToValue turns grid values into worksheet thresholds, reading numeric
 * text with the invariant culture and parsing any other text as a formula in the formula engine's
 * context for a cell. ToConditionalFormattingValue unparses formulas back to text for the same
 * cell. FromDifferentialFormat reads a highlight style back from a worksheet format, and
 * GetRendererSettings finds the grid rule that paints a cell's data bar or icon and loads it into
 * the renderer settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

/// <summary>
/// Converts between the grid's conditional formatting settings and those of the worksheet
/// rules (operators, periods, data bar settings, threshold values, styles), and gives the
/// renderer settings of a cell from the result of its worksheet rules.
/// </summary>
internal static class CfValueConverter
{
    #region operators and periods

    public static TimePeriod ToTimePeriod(DateOperator dateOperator)
    {
        // Yesterday has no case of its own, so it and any other unlisted operator land on the
        // default arm and become Yesterday.
        switch (dateOperator)
        {
            case DateOperator.Today: return TimePeriod.Today;
            case DateOperator.Tomorrow: return TimePeriod.Tomorrow;
            case DateOperator.Last7Days: return TimePeriod.Last7Days;
            case DateOperator.LastWeek: return TimePeriod.LastWeek;
            case DateOperator.ThisWeek: return TimePeriod.ThisWeek;
            case DateOperator.NextWeek: return TimePeriod.NextWeek;
            case DateOperator.LastMonth: return TimePeriod.LastMonth;
            case DateOperator.ThisMonth: return TimePeriod.ThisMonth;
            case DateOperator.NextMonth: return TimePeriod.NextMonth;
            default: return TimePeriod.Yesterday;
        }
    }

    /// <summary>
    /// This is the inverse of ToTimePeriod, so each listed value and Yesterday round-trip
    /// unchanged. Any other period also comes back as Yesterday.
    /// </summary>
    public static DateOperator ToDateOperator(TimePeriod period)
    {
        switch (period)
        {
            case TimePeriod.Today: return DateOperator.Today;
            case TimePeriod.Tomorrow: return DateOperator.Tomorrow;
            case TimePeriod.Last7Days: return DateOperator.Last7Days;
            case TimePeriod.LastWeek: return DateOperator.LastWeek;
            case TimePeriod.ThisWeek: return DateOperator.ThisWeek;
            case TimePeriod.NextWeek: return DateOperator.NextWeek;
            case TimePeriod.LastMonth: return DateOperator.LastMonth;
            case TimePeriod.ThisMonth: return DateOperator.ThisMonth;
            case TimePeriod.NextMonth: return DateOperator.NextMonth;
            default: return DateOperator.Yesterday;
        }
    }

    public static TextConditionOperator ToTextConditionOperator(Operator op)
    {
        // Only the text operators have a counterpart here. Any other grid operator, such as a
        // comparison, becomes Contains.
        switch (op)
        {
            case Operator.DoesNotContain: return TextConditionOperator.NotContains;
            case Operator.BeginsWith: return TextConditionOperator.BeginsWith;
            case Operator.EndsWith: return TextConditionOperator.EndsWith;
            default: return TextConditionOperator.Contains;
        }
    }

    /// <summary>
    /// This is the inverse of ToTextConditionOperator. Contains and any unlisted operator both give
    /// Contains, so the four text operators round-trip.
    /// </summary>
    public static Operator ToClassicOperator(TextConditionOperator op)
    {
        switch (op)
        {
            case TextConditionOperator.NotContains: return Operator.DoesNotContain;
            case TextConditionOperator.BeginsWith: return Operator.BeginsWith;
            case TextConditionOperator.EndsWith: return Operator.EndsWith;
            default: return Operator.Contains;
        }
    }

    public static UnaryComparisonOperator ToUnaryComparisonOperator(Operator op)
    {
        // EqualTo and every operator not listed here, including the text operators, become
        // EqualTo. The comparison operators therefore round-trip through ToClassicOperator.
        switch (op)
        {
            case Operator.NotEqualTo: return UnaryComparisonOperator.NotEqualTo;
            case Operator.Greater: return UnaryComparisonOperator.GreaterThan;
            case Operator.Less: return UnaryComparisonOperator.LessThan;
            case Operator.GreaterOrEqual: return UnaryComparisonOperator.GreaterThanOrEqualTo;
            case Operator.LessOrEqual: return UnaryComparisonOperator.LessThanOrEqualTo;
            default: return UnaryComparisonOperator.EqualTo;
        }
    }

    public static Operator ToClassicOperator(UnaryComparisonOperator op)
    {
        switch (op)
        {
            case UnaryComparisonOperator.NotEqualTo: return Operator.NotEqualTo;
            case UnaryComparisonOperator.GreaterThan: return Operator.Greater;
            case UnaryComparisonOperator.LessThan: return Operator.Less;
            case UnaryComparisonOperator.GreaterThanOrEqualTo: return Operator.GreaterOrEqual;
            case UnaryComparisonOperator.LessThanOrEqualTo: return Operator.LessOrEqual;
            default: return Operator.EqualTo;
        }
    }

    #endregion

    #region data bars

    public static RightToLeft ToRightToLeft(DatabarDirection direction)
    {
        // Context and any other direction become Inherit, so the bar takes its direction from the
        // control's right-to-left setting rather than a fixed one.
        switch (direction)
        {
            case DatabarDirection.LeftToRight: return RightToLeft.No;
            case DatabarDirection.RightToLeft: return RightToLeft.Yes;
            default: return RightToLeft.Inherit;
        }
    }

    public static DatabarDirection ToDataBarDirection(RightToLeft rightToLeft)
    {
        // This is the inverse of ToRightToLeft: No, Yes and Inherit map back to LeftToRight,
        // RightToLeft and Context, so all three round-trip.
        switch (rightToLeft)
        {
            case RightToLeft.No: return DatabarDirection.LeftToRight;
            case RightToLeft.Yes: return DatabarDirection.RightToLeft;
            default: return DatabarDirection.Context;
        }
    }

    public static DataBarAxisPosition ToAxisPosition(DatabarAxisPosition position)
    {
        // Automatic and any unlisted position become Automatic. Only Middle and None are mapped
        // explicitly, in both this method and the next.
        switch (position)
        {
            case DatabarAxisPosition.Middle: return DataBarAxisPosition.Middle;
            case DatabarAxisPosition.None: return DataBarAxisPosition.None;
            default: return DataBarAxisPosition.Automatic;
        }
    }

    public static DatabarAxisPosition ToDataBarAxisPosition(DataBarAxisPosition position)
    {
        switch (position)
        {
            case DataBarAxisPosition.Middle: return DatabarAxisPosition.Middle;
            case DataBarAxisPosition.None: return DatabarAxisPosition.None;
            default: return DatabarAxisPosition.Automatic;
        }
    }

    #endregion

    #region icon sets

    /// <summary>
    /// The worksheet icon set of a grid style (the two lists are in the same order); a custom
    /// style gives the arrows set of its number of icons (3, 4 or 5), no icons otherwise.
    /// </summary>
    public static IconSetType ToIconSetType(ConditionalFormattingIconSetStyle style, int customIconCount = 0)
    {
        // A custom grid style has no worksheet set of its own, so the number of icons picks an
        // arrows set. For example, a custom rule of 4 items gives FourArrows, while 2 or 6 items
        // give NoIcons.
        if (style == ConditionalFormattingIconSetStyle.Custom)
        {
            switch (customIconCount)
            {
                case 3: return IconSetType.ThreeArrows;
                case 4: return IconSetType.FourArrows;
                case 5: return IconSetType.FiveArrows;
                default: return IconSetType.NoIcons;
            }
        }
        // Every non-custom style is cast by its numeric value, which matches the summary's note
        // that the two lists are in the same order.
        return (IconSetType)(int)style;
    }

    /// <summary>The grid style of a worksheet icon set (no icons: custom).</summary>
    public static ConditionalFormattingIconSetStyle ToIconSetStyle(IconSetType iconSet)
    {
        // NoIcons maps back to Custom, so NoIcons → Custom → (with a count other than 3, 4 or 5)
        // NoIcons round-trips.
        if (iconSet == IconSetType.NoIcons)
            return ConditionalFormattingIconSetStyle.Custom;
        return (ConditionalFormattingIconSetStyle)(int)iconSet;
    }

    #endregion

    #region threshold values

    /// <summary>
    /// Gives the grid value of a worksheet threshold; a formula is unparsed for the cell
    /// (row, column) of the worksheet, or read as its text when there is no worksheet.
    /// </summary>
    public static ConditionalFormattingValue ToConditionalFormattingValue(CfValue value, Worksheet worksheet, int row, int column)
    {
        // Fixed kinds (lowest, highest, auto min and max) carry no value. Any type not listed
        // yields null rather than a value, so callers must allow for null.
        switch (value.ValueType)
        {
            case CfValueType.LowestValue:
                return new ConditionalFormattingValue(ConditionalFormattingValueType.Min);
            case CfValueType.HighestValue:
                return new ConditionalFormattingValue(ConditionalFormattingValueType.Max);
            case CfValueType.AutoMin:
                return new ConditionalFormattingValue(ConditionalFormattingValueType.AutoMin);
            case CfValueType.AutoMax:
                return new ConditionalFormattingValue(ConditionalFormattingValueType.AutoMax);
            case CfValueType.Percent:
                // Percent, percentile and number thresholds keep a constant as it is but send a
                // formula as its text, through ConstantOrFormula.
                return new ConditionalFormattingValue(ConstantOrFormula(value, worksheet, row, column), ConditionalFormattingValueType.Percent, false);
            case CfValueType.Percentile:
                return new ConditionalFormattingValue(ConstantOrFormula(value, worksheet, row, column), ConditionalFormattingValueType.Percentile, false);
            case CfValueType.Formula:
                return new ConditionalFormattingValue(FormulaText(value, worksheet, row, column), ConditionalFormattingValueType.Formula, false);
            case CfValueType.Number:
                return new ConditionalFormattingValue(ConstantOrFormula(value, worksheet, row, column), ConditionalFormattingValueType.Number, false);
            default:
                return null;
        }
    }

    /// <summary>
    /// Gives the worksheet threshold of a grid value; a formula is parsed for the cell
    /// (row, column) of the worksheet.
    /// </summary>
    public static CfValue ToValue(ConditionalFormattingValue value, Worksheet worksheet, int row, int column)
    {
        // A missing grid value gives an undefined threshold rather than throwing, so a rule with
        // an empty item can still be read.
        if (value == null)
            return CfValue.Undefined;
        switch (value.Type)
        {
            case ConditionalFormattingValueType.Min:
                return CfValue.Min;
            case ConditionalFormattingValueType.Max:
                return CfValue.Max;
            case ConditionalFormattingValueType.AutoMin:
                return CfValue.AutoMin;
            case ConditionalFormattingValueType.AutoMax:
                return CfValue.AutoMax;
            case ConditionalFormattingValueType.Percent:
                return ToNumberValue(value.Value, CfValueType.Percent, worksheet, row, column);
            case ConditionalFormattingValueType.Percentile:
                return ToNumberValue(value.Value, CfValueType.Percentile, worksheet, row, column);
            case ConditionalFormattingValueType.Formula:
                return ParseFormula(Convert.ToString(value.Value), CfValueType.Formula, worksheet, row, column);
            // Number and any unlisted type are read as a number. Text that does not parse as one
            // still becomes a formula through ToNumberValue.
            default:
                return ToNumberValue(value.Value, CfValueType.Number, worksheet, row, column);
        }
    }

    private static CfValue ToNumberValue(object value, CfValueType type, Worksheet worksheet, int row, int column)
    {
        // Parsing uses NumberStyles.Float and the invariant culture. For example, "50" becomes the
        // number 50, while "A1*2" and "1,5" fail to parse (no thousands separator is allowed) and
        // go on to be parsed as formulas of the same kind.
        if (value is string)
        {
            double number;
            string text = (string)value;
            if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                return CfValue.FromPrimitiveValue(number, type);
            // Text that is no number is a formula giving the number.
            return ParseFormula(text, type, worksheet, row, column);
        }
        // A null value gives an undefined threshold, even when a string would have been accepted.
        if (value == null)
            return CfValue.Undefined;
        return CfValue.FromPrimitiveValue(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture), type);
    }

    private static CfValue ParseFormula(string formula, CfValueType type, Worksheet worksheet, int row, int column)
    {
        // Null or empty formula text gives an undefined threshold instead of an empty formula.
        if (string.IsNullOrEmpty(formula))
            return CfValue.Undefined;
        // Without a workbook there is no formula engine, so the text is kept as a plain value and
        // is not parsed.
        if (worksheet == null || worksheet.Workbook == null)
            return CfValue.FromPrimitiveValue(formula);
        GrapeCity.CalcEngine.FormulaEngine engine = worksheet.Workbook.FormulaEngine;
        // Negative row or column values clamp to 0, so the formula resolves relative to the first
        // cell. Relative references in the formula are taken against the context cell entered
        // here.
        engine.EnterContext(worksheet, Math.Max(row, 0), Math.Max(column, 0));
        try
        {
            return CfValue.FromFormula(formula, type, engine);
        }
        finally
        {
            // The context is left in finally, so a formula that fails to parse does not leave the
            // shared engine in this cell's context.
            engine.ExitContext();
        }
    }

    private static object ConstantOrFormula(CfValue value, Worksheet worksheet, int row, int column)
    {
        // A threshold holding a formula is sent as its text, and a constant is sent as its value.
        if (value.Formula != null)
            return FormulaText(value, worksheet, row, column);
        return value.GetValue();
    }

    private static string FormulaText(CfValue value, Worksheet worksheet, int row, int column)
    {
        // A threshold with no formula is given as its constant's text, so a Formula-type item
        // still gets a string.
        if (value.Formula == null)
            return Convert.ToString(value.GetValue());
        // Without a workbook to unparse against, the text falls back to the formula object's
        // ToString.
        if (worksheet == null || worksheet.Workbook == null)
            return value.Formula.ToString();
        // Unparsing uses the same clamped cell as ParseFormula, so relative references come back
        // as they went in.
        return worksheet.Workbook.FormulaEngine.Unparse(value.Formula, worksheet, Math.Max(row, 0), Math.Max(column, 0));
    }

    #endregion

    #region styles

    /// <summary>
    /// Reads the highlight style back from the differential format of a worksheet rule: the
    /// font style, the text and background colors.
    /// </summary>
    public static HighlightConditionalFormattingStyle FromDifferentialFormat(DifferentialFormat format, Workbook workbook)
    {
        HighlightConditionalFormattingStyle style = new HighlightConditionalFormattingStyle();
        // A null format gives an empty style with no font or colors set.
        if (format == null)
            return style;
        GrapeCity.Spreadsheet.Font font = format.Font;
        RegularBoldItalicFontStyle regularBoldItalic = RegularBoldItalicFontStyle.NotSet;
        // Bold wins over Italic. For example, Bold set to true gives Bold; only Italic set to true
        // gives Italic; Bold set to false with Italic unset gives Regular. If neither flag is set,
        // the style stays NotSet.
        if (font.IsSet(FontAttributes.Bold) || font.IsSet(FontAttributes.Italic))
            regularBoldItalic = font.Bold ? RegularBoldItalicFontStyle.Bold : (font.Italic ? RegularBoldItalicFontStyle.Italic : RegularBoldItalicFontStyle.Regular);
        StrikeoutFontStyle strikeout = font.IsSet(FontAttributes.Strikethrough) ? (font.Strikethrough ? StrikeoutFontStyle.Strikeout : StrikeoutFontStyle.None) : StrikeoutFontStyle.NotSet;
        // Any underline style other than None counts as Underline, since the grid style only knows
        // on, off or not set.
        UnderlineFontStyle underline = font.IsSet(FontAttributes.Underline) ? (font.Underline != UnderlineStyle.None ? UnderlineFontStyle.Underline : UnderlineFontStyle.None) : UnderlineFontStyle.NotSet;
        // A font style is made only when at least one part is set, so an untouched font leaves the
        // grid style's font style at its default.
        if (regularBoldItalic != RegularBoldItalicFontStyle.NotSet || strikeout != StrikeoutFontStyle.NotSet || underline != UnderlineFontStyle.NotSet)
            style.FontStyle = new SpreadFontStyle(regularBoldItalic, strikeout, underline);
        System.Drawing.Color foreColor = format.GetForegroundColor(workbook);
        // An empty color means the format does not set one, and that color is left unset on the
        // style.
        if (!foreColor.IsEmpty)
            style.ForeColor = foreColor;
        System.Drawing.Color backColor = format.GetBackgroundColor(workbook);
        if (!backColor.IsEmpty)
            style.BackColor = backColor;
        return style;
    }

    #endregion

    #region renderer settings

    /// <summary>
    /// Gives the renderer settings of a cell whose worksheet rules drew a data bar or an icon:
    /// the grid rule that paints it and the result of the rules. Other cells keep the settings
    /// they have.
    /// </summary>
    public static ExtraRendererSettings GetRendererSettings(CfExecutedResult result, SheetView sheetView, int row, int column, ref ExtraRendererSettings settings)
    {
        IPrePaintTextConditionalFormattingRule decorator = null;
        // The icon-set rule takes precedence over the data bar rule when the result holds both.
        CfRule paintingRule = (CfRule)result.IconSetRule ?? result.DatabarRule;
        // Only adapter rules implement IRuleProvider. A worksheet rule of its own kind gives no
        // grid rule, so the search goes on through the matched rules.
        IRuleProvider provider = paintingRule as IRuleProvider;
        if (provider != null)
            decorator = provider.Rule as IPrePaintTextConditionalFormattingRule;
        // A text rule of the grid's own code is found among the matched rules; the first one
        // (the highest priority) paints.
        for (int i = 0; decorator == null && i < result.RuleCount; i++)
        {
            int priority;
            provider = result.GetMatchedRule(i, out priority) as IRuleProvider;
            if (provider != null)
                decorator = provider.Rule as IPrePaintTextConditionalFormattingRule;
        }
        // With no grid rule to paint, the incoming settings, which may be null, are returned
        // unchanged.
        if (decorator == null)
            return settings;
        // A new settings object is made only when none was passed in, and it paints in the
        // viewport. Otherwise the caller's object is updated in place for this cell.
        if (settings == null)
            settings = new ExtraRendererSettings(sheetView, FarPoint.Win.Spread.CellType.PaintingLocation.Viewport, row, column, decorator);
        else
        {
            settings.SheetView = sheetView;
            settings.Row = row;
            settings.Column = column;
            settings.PrePaintTextDecorator = decorator;
        }
        // The executed result is stored in either case, so the decorator can read the icon or data
        // bar the rules picked.
        settings.ExecutedResult = result;
        return settings;
    }

    #endregion
}
