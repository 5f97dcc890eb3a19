#if INCLUDE_SM || INCLUDE_SP
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using System.Drawing.Imaging;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win;
using SR = FarPoint.Win.Spread.RalraNoADO.Localization.Resources;
using SST = GrapeCity.Spreadsheet;
using SD = System.Drawing;
using FarPoint.Win.Spread.Logging;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    public bool ExcelSetWorkbookProtection(byte[] a, byte[] b, bool c, bool d, bool e)
    {
        if (spreadControl != null)
        {

            WorkbookLocks lockFlags = WorkbookLocks.None;
            if (c)
            {
                lockFlags |= WorkbookLocks.LockStructure;
            }
            if (d)
            {
                lockFlags |= WorkbookLocks.LockWindows;
            }
            spreadControl.Workbook.SetValueInternal(lockFlags);

            if (lockFlags != 0)
            {
                if (a != null)
                {
                    spreadControl.Workbook.SetLegacyPassword(a);
                }
                else
                {
                    spreadControl.Workbook.SetLegacyPassword(null);
                }
            }

            return true;
        }
        return false;
    }

    public bool ExcelGetWorkbookProtection(ref byte[] a, ref byte[] b, ref bool c, ref bool d, ref bool e)
    {
        if (spreadControl != null)
        {
            spreadControl.Workbook.GetValueInternal(out c, out d);
            a = spreadControl.LegacyPassword;
            b = null;
            e = false;
            return true;
        }
        return false;
    }

    public bool ExcelGetWorkbookProtectedStructure(ref byte[] a, ref byte[] b, ref uint c, ref bool d, ref string e)
    {
        return false;
    }

    public bool ExcelSetWorkbookProtectedStructure(byte[] a, byte[] b, uint c, bool d, string e)
    {
        return false;
    }

    public bool ExcelSetSheetViewProtection(short a, byte[] b, bool c, bool d, bool e, bool f, bool g, bool h, bool i, bool j, bool k, bool l, bool m, bool n, bool o, bool p, bool q, bool r)
    {
        return ExcelSetSheetViewProtection(a, b, c, d, e, f, g, h, i, j, k, l, m, n, o, p, q, r, null, null, null, 0);
    }

    public bool ExcelSetSheetViewProtection(short a, byte[] b, bool c, bool d, bool e, bool f, bool g, bool h, bool i, bool j, bool k, bool l, bool m, bool n, bool o, bool p, bool q, bool r, string s, byte[] t, byte[] u, uint v)
    {
        SheetView sheetView = this.GetSheet(a);
        if (sheetView != null)
        {
            sheetView.Protect = c;
            WorksheetLocks lockingOptions = WorksheetLocks.None;
            if (d)
            {
                lockingOptions |= WorksheetLocks.DrawingObjects;
            }
            if (d)
            {
                lockingOptions |= WorksheetLocks.DrawingObjects;
            }
            if (e)
            {
                lockingOptions |= WorksheetLocks.Scenarios;
            }
            if (f)
            {
                lockingOptions |= WorksheetLocks.FormatCells;
            }
            if (g)
            {
                lockingOptions |= WorksheetLocks.FormatColumns;
            }
            if (h)
            {
                lockingOptions |= WorksheetLocks.FormatRows;
            }
            if (i)
            {
                lockingOptions |= WorksheetLocks.InsertColumns;
            }
            if (j)
            {
                lockingOptions |= WorksheetLocks.InsertRows;
            }
            if (k)
            {
                lockingOptions |= WorksheetLocks.InsertHyperlinks;
            }
            if (l)
            {
                lockingOptions |= WorksheetLocks.DeleteColumns;
            }
            if (m)
            {
                lockingOptions |= WorksheetLocks.DeleteRows;
            }
            if (n)
            {
                lockingOptions |= WorksheetLocks.LockedCells;
            }
            if (o)
            {
                lockingOptions |= WorksheetLocks.SortCellRanges;
            }
            if (p)
            {
                lockingOptions |= WorksheetLocks.AutoFilter;
            }
            if (q)
            {
                lockingOptions |= WorksheetLocks.PivotTables;
            }
            if (r)
            {
                lockingOptions |= WorksheetLocks.EditObjects;
            }
            sheetView.Worksheet.ImportProtection(lockingOptions, b);
            return true;
        }
        return false;
    }

    public bool ExcelGetSheetViewProtection(short a, ref byte[] b, ref bool c, ref bool d, ref bool e, ref bool f, ref bool g, ref bool h, ref bool i, ref bool j, ref bool k, ref bool l, ref bool m, ref bool n, ref bool o, ref bool p, ref bool q, ref bool r)
    {
        string s = null;
        byte[] t = null;
        byte[] u = null;
        uint v = 0;
        return ExcelGetSheetViewProtection(a, ref b, ref c, ref d, ref e, ref f, ref g, ref h, ref i, ref j, ref k, ref l, ref m, ref n, ref o, ref p, ref q, ref r, ref s, ref t, ref u, ref v);
    }

    public bool ExcelGetSheetViewProtection(short a, ref byte[] b, ref bool c, ref bool d, ref bool e, ref bool f, ref bool g, ref bool h, ref bool i, ref bool j, ref bool k, ref bool l, ref bool m, ref bool n, ref bool o, ref bool p, ref bool q, ref bool r, ref string s, ref byte[] t, ref byte[] u, ref uint v)
    {
        if (spreadControl != null)
        {
            SheetView sheetView = spreadControl.Sheets[a];
            if (!sheetView.Protect)
            {
                return false;
            }
            b = sheetView.worksheetPassword;
            c = true;
            sheetView.Worksheet.GetValueInternal(out d, out e, out f, out g, out h, out i, out j, out k, out l, out m, out n, out o, out p, out q, out r);
            return true;
        }
        return false;
    }
    public bool IsProtectedWorkbookStructure
    {
        get
        {
            bool structure = false, window = false;
            if (spreadControl != null)
            {
                spreadControl.Workbook.GetValueInternal(out structure, out window);
            }
            return structure;
        }
    }

    private ConditionalFormattingIconSetStyle GetIconSetStyle(ST_IconSetType a)
    {
        switch (a)
        {
            case ST_IconSetType._3Arrows:
                return ConditionalFormattingIconSetStyle.ThreeColoredArrows;
            case ST_IconSetType._3ArrowsGray:
                return ConditionalFormattingIconSetStyle.ThreeGrayArrows;
            case ST_IconSetType._3Flags:
                return ConditionalFormattingIconSetStyle.ThreeFlags;
            case ST_IconSetType._3TrafficLights1:
                return ConditionalFormattingIconSetStyle.ThreeUnrimmedTrafficLights;
            case ST_IconSetType._3TrafficLights2:
                return ConditionalFormattingIconSetStyle.ThreeRimmedTrafficLights;
            case ST_IconSetType._3Signs:
                return ConditionalFormattingIconSetStyle.ThreeSigns;
            case ST_IconSetType._3Symbols:
                return ConditionalFormattingIconSetStyle.ThreeCircledSymbols;
            case ST_IconSetType._3Symbols2:
                return ConditionalFormattingIconSetStyle.ThreeUnCircledSymbols;
            case ST_IconSetType._4Arrows:
                return ConditionalFormattingIconSetStyle.FourColoredArrows;
            case ST_IconSetType._4ArrowsGray:
                return ConditionalFormattingIconSetStyle.FourGrayArrows;
            case ST_IconSetType._4Red_To_Black:
                return ConditionalFormattingIconSetStyle.RedToBlack;
            case ST_IconSetType._4Rating:
                return ConditionalFormattingIconSetStyle.FourRatings;
            case ST_IconSetType._4TrafficLights:
                return ConditionalFormattingIconSetStyle.FourTrafficLights;
            case ST_IconSetType._5Arrows:
                return ConditionalFormattingIconSetStyle.FiveColoredArrows;
            case ST_IconSetType._5ArrowsGray:
                return ConditionalFormattingIconSetStyle.FiveGrayArrows;
            case ST_IconSetType._5Rating:
                return ConditionalFormattingIconSetStyle.FiveRatings;
            case ST_IconSetType._5Quarters:
                return ConditionalFormattingIconSetStyle.FiveQuarters;
            case ST_IconSetType._3Stars:
                return ConditionalFormattingIconSetStyle.ThreeStars;
            case ST_IconSetType._3Triangles:
                return ConditionalFormattingIconSetStyle.ThreeTriangles;
            case ST_IconSetType._5Boxes:
                return ConditionalFormattingIconSetStyle.FiveBoxes;
            default:
                throw new NotImplementedException();
        }
    }

    private IConditionalFormattingRule CreateColorScaleRule(CT_ColorScale a, CT_ExtensionList b, ArrayList c, CT_RgbColor[] d)
    {
        FarPoint.Win.Spread.IConditionalFormattingRule rule;
        CT_Cfvo[] cfvo = a.cfvo;
        CT_Color[] color = a.color;

        object oValue;
        ConditionalFormattingValueType oValueType;
        bool oGte;
        this.ParseCfvoValue(cfvo[0], out oValue, out oValueType, out oGte);
        var min = new ConditionalFormattingColorValue(ExcelXMLHelpers.GetColorByCT_Color(color[0], c, d, Color.Empty), oValue, oValueType);
        this.ParseCfvoValue(cfvo[cfvo.Length - 1], out oValue, out oValueType, out oGte);
        var max = new ConditionalFormattingColorValue(ExcelXMLHelpers.GetColorByCT_Color(color[color.Length - 1], c, d, Color.Empty), oValue, oValueType);
        if (cfvo.Length > 2)
        {
            this.ParseCfvoValue(cfvo[1], out oValue, out oValueType, out oGte);
            var mid = new ConditionalFormattingColorValue(ExcelXMLHelpers.GetColorByCT_Color(color[1], c, d, Color.Empty), oValue, oValueType);
            rule = new ThreeColorScaleConditionalFormattingRule(min, mid, max, true);
        }
        else
        {
            rule = new TwoColorScaleConditionalFormattingRule(min, max, true);
        }
        return rule;
    }

    private IConditionalFormattingRule CreateDataBarRule(CT_DataBar a, CT_ExtensionList b, ArrayList c, CT_RgbColor[] d)
    {
        DatabarConditionalFormattingRule rule = new DatabarConditionalFormattingRule(true);
        CT_Cfvo[] cfvo = a.cfvo;
        if ((cfvo != null) && (cfvo.Length > 0))
        {
            this.ParseCfvoValue(cfvo[0], out object oValue, out ConditionalFormattingValueType oValueType, out bool oGte);
            rule.Minimum = new ConditionalFormattingValue(oValue, oValueType);
            if (cfvo.Length > 1)
            {
                this.ParseCfvoValue(cfvo[1], out oValue, out oValueType, out oGte);
                rule.Maximum = new ConditionalFormattingValue(oValue, oValueType);
            }
        }
        rule.ShowConditionalFormatOnly = !a.showValue;
        rule.FillColor = ExcelXMLHelpers.GetColorByCT_Color(a.color, c, d, Color.Empty);
        CT_DataBar2010 a2 = a as CT_DataBar2010;
        if (a2 != null)
        {
            if (a2.axisColor != null)
            {
                rule.AxisColor = ExcelXMLHelpers.GetColorByCT_Color(a2.axisColor, c, d, Color.Empty);
            }
            rule.AxisPosition = this.GetDataBarAxisPosition(a2.axisPosition);
            if (a2.borderColor != null)
            {
                rule.BorderColor = ExcelXMLHelpers.GetColorByCT_Color(a2.borderColor, c, d, Color.Empty);
            }
            rule.Direction = this.GetDataBarDirection(a2.direction);
            rule.Gradient = a2.gradient;
            if (a2.negativeBorderColor != null)
            {
                rule.NegativeBorderColor = ExcelXMLHelpers.GetColorByCT_Color(a2.negativeBorderColor, c, d, Color.Empty);
            }
            if (a2.negativeFillColor != null)
            {
                rule.NegativeFillColor = ExcelXMLHelpers.GetColorByCT_Color(a2.negativeFillColor, c, d, Color.Empty);
            }
            rule.ShowBorder = a2.border;
            rule.UseNegativeBorderColor = !a2.negativeBarBorderColorSameAsPositive;
            rule.UseNegativeFillColor = !a2.negativeBarColorSameAsPositive;
        }
        else
        {
            rule.AxisPosition = DataBarAxisPosition.None;
            rule.Gradient = true;
        }
        return rule;
    }

    private RightToLeft GetDataBarDirection(ST_DataBarDirection a)
    {
        switch (a)
        {
            case ST_DataBarDirection.Context:
                return RightToLeft.Inherit;
            case ST_DataBarDirection.LeftToRight:
                return RightToLeft.No;
            case ST_DataBarDirection.RightToLeft:
                return RightToLeft.Yes;
            default:
                return RightToLeft.Inherit;
        }
    }

    private DataBarAxisPosition GetDataBarAxisPosition(ST_DataBarAxisPosition a)
    {
        switch (a)
        {
            case ST_DataBarAxisPosition.Automatic:
                return DataBarAxisPosition.Automatic;
            case ST_DataBarAxisPosition.Middle:
                return DataBarAxisPosition.Middle;
            default:
                return DataBarAxisPosition.None;
        }
    }

    private void ParseCfvoValue(CT_Cfvo a, out object b, out ConditionalFormattingValueType c, out bool d)
    {
        string oString = a.val;
        oString = Helper.GetCorrectFormula(oString);
        b = oString;
        double result = 0;
        switch (a.type)
        {
            case ST_CfvoType.number:
                if (double.TryParse(a.val, System.Globalization.NumberStyles.Number, System.Globalization.NumberFormatInfo.InvariantInfo, out result))
                {
                    b = result;
                }
                c = ConditionalFormattingValueType.Number;
                break;
            case ST_CfvoType.percent:
                if (double.TryParse(a.val, System.Globalization.NumberStyles.Number, System.Globalization.NumberFormatInfo.InvariantInfo, out result))
                {
                    b = result;
                }
                c = ConditionalFormattingValueType.Percent;
                break;
            case ST_CfvoType.max:
                c = ConditionalFormattingValueType.Max;
                break;
            case ST_CfvoType.min:
                c = ConditionalFormattingValueType.Min;
                break;
            case ST_CfvoType.autoMax:
                c = ConditionalFormattingValueType.AutoMax;
                break;
            case ST_CfvoType.autoMin:
                c = ConditionalFormattingValueType.AutoMin;
                break;
            case ST_CfvoType.percentile:
                if (double.TryParse(a.val, System.Globalization.NumberStyles.Number, System.Globalization.NumberFormatInfo.InvariantInfo, out result))
                {
                    b = result;
                }
                c = ConditionalFormattingValueType.Percentile;
                break;
            default:
                c = ConditionalFormattingValueType.Formula;
                break;
        }
        d = a.gte;
    }

    private IConditionalFormattingRule CreateIconSetRule(CT_IconSet a, CT_ExtensionList b)
    {
        IconSetConditionalFormattingRule rule;
        if (a.custom)
        {
            rule = new IconSetConditionalFormattingRule();
            CT_CfIcon[] cfIcon = a.cfIcon;
            for (int i = cfIcon.Length - 1; i > -1; i--)
            {
                var value = new ConditionalFormattingIconValue();
                if (cfIcon[i].iconSet != ST_IconSetType._NoIcons)
                {
                    ConditionalFormattingIconSetStyle style2 = this.GetIconSetStyle(cfIcon[i].iconSet);
                    value.IconSetIndex = new ConditionalFormattingIconSetIndex(style2, IconCatalog.GetIconCount(style2) - 1 - (int)cfIcon[i].iconId);
                }
                else
                {
                    value.IconSetIndex = ConditionalFormattingIconSetIndex.NoIcon;
                }
                rule.IconRuleSet.Add(value);
            }
        }
        else
        {
            rule = new IconSetConditionalFormattingRule(this.GetIconSetStyle(a.iconSet), true)
            {
                Reversed = a.reverse
            };
        }
        rule.ShowConditionalFormatOnly = !a.showValue;
        CT_Cfvo[] cfvo = a.cfvo;
        var set = rule.IconRuleSet;
        if (cfvo != null)
        {
            for (int i = 0, k = cfvo.Length - 1; i <= k; i++)
            {
                this.ParseCfvoValue(cfvo[i], out object oValue, out ConditionalFormattingValueType oValueType, out bool oGte);
                set[k - i] = new ConditionalFormattingIconValue(oValue, oValueType, oGte, set[k - i].IconSetIndex);
            }
        }
        return rule;
    }

    private TimePeriod GetTimePeriod(ST_TimePeriod a)
    {
        switch (a)
        {
            case ST_TimePeriod.today:
                return TimePeriod.Today;
            case ST_TimePeriod.yesterday:
                return TimePeriod.Yesterday;
            case ST_TimePeriod.tomorrow:
                return TimePeriod.Tomorrow;
            case ST_TimePeriod.last7Days:
                return TimePeriod.Last7Days;
            case ST_TimePeriod.thisMonth:
                return TimePeriod.ThisMonth;
            case ST_TimePeriod.lastMonth:
                return TimePeriod.LastMonth;
            case ST_TimePeriod.nextMonth:
                return TimePeriod.NextMonth;
            case ST_TimePeriod.thisWeek:
                return TimePeriod.ThisWeek;
            case ST_TimePeriod.lastWeek:
                return TimePeriod.LastWeek;
            case ST_TimePeriod.nextWeek:
                return TimePeriod.NextWeek;
            default:
                throw new NotImplementedException();
        }
    }

    private IConditionalFormattingRule CreateCellValueRule(ST_ConditionalFormattingOperator a, CT_CfRule b)
    {
        IConditionalFormattingRule rule;
        switch (a)
        {
            case ST_ConditionalFormattingOperator.lessThan:
                rule = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.LessThan, (object)string.Empty, false, true);
                break;
            case ST_ConditionalFormattingOperator.lessThanOrEqual:
                rule = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.LessThanOrEqualTo, (object)string.Empty, false, true);
                break;
            case ST_ConditionalFormattingOperator.equal:
                rule = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.EqualTo, (object)string.Empty, false, true);
                break;
            case ST_ConditionalFormattingOperator.notEqual:
                rule = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.NotEqualTo, (object)string.Empty, false, true);
                break;
            case ST_ConditionalFormattingOperator.greaterThanOrEqual:
                rule = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.GreaterThanOrEqualTo, (object)string.Empty, false, true);
                break;
            case ST_ConditionalFormattingOperator.greaterThan:
                rule = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.GreaterThan, (object)string.Empty, false, true);
                break;
            case ST_ConditionalFormattingOperator.between:
                {
                    rule = new BetweenValuesConditionalFormattingRule(false, 0, false, 0, false, true);

                    BetweenValuesConditionalFormattingRule rule3 = (BetweenValuesConditionalFormattingRule)rule;
                    string[] formula3 = b.formula;
                    if ((formula3 != null) && (formula3.Length > 1))
                    {
                        string item = formula3[0];
                        string str2 = formula3[1];
                        item = Helper.GetCorrectFormula(item);
                        str2 = Helper.GetCorrectFormula(str2);
                        rule3.FirstFormula = item;
                        rule3.SecondFormula = str2;
                    }
                    return rule;
                }
            case ST_ConditionalFormattingOperator.notBetween:
                {
                    rule = new BetweenValuesConditionalFormattingRule(true, 0, false, 0, false, true);

                    BetweenValuesConditionalFormattingRule rule3 = (BetweenValuesConditionalFormattingRule)rule;
                    string[] formula3 = b.formula;
                    if ((formula3 != null) && (formula3.Length > 1))
                    {
                        string item = formula3[0];
                        string str2 = formula3[1];
                        item = Helper.GetCorrectFormula(item);
                        str2 = Helper.GetCorrectFormula(str2);
                        rule3.FirstFormula = item;
                        rule3.SecondFormula = str2;
                    }
                    return rule;
                }
            default:
                return null;
        }
        UnaryComparisonConditionalFormattingRule rule2 = (UnaryComparisonConditionalFormattingRule)rule;
        string[] formula = b.formula;
        if ((formula != null) && (formula.Length > 0))
        {
            string text = formula[formula.Length - 1];
            text = Helper.GetCorrectFormula(text);
            rule2.Formula = text;
        }
        return rule;
    }

    private TextConditionOperator GetTextConditionOperator(ST_CfType a)
    {
        switch (a)
        {
            case ST_CfType.containsText:
                return TextConditionOperator.Contains;
            case ST_CfType.notContainsText:
                return TextConditionOperator.NotContains;
            case ST_CfType.beginsWith:
                return TextConditionOperator.BeginsWith;
            case ST_CfType.endsWith:
                return TextConditionOperator.EndsWith;
            default:
                return (TextConditionOperator)(-1);
        }
    }

    private static bool IsConditionalRuleSupported(CT_CfRule a)
    {
        return (((a != null) && ((a.dxfIdSpecified || a.operatorSpecified) || a.typeSpecified)) && ((a.type == ST_CfType.cellIs) || (a.type == ST_CfType.expression)));
    }
}

#endif
