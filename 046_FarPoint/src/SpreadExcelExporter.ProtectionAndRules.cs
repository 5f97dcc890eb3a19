/*
 * Translates protection settings between Excel import/export calls and the Spread control's
 * workbook and worksheets. It also converts SpreadsheetML conditional-formatting entities (color
 * scales, data bars, icon sets, cell-value comparisons) into Spread rule objects. The protection
 * members need spreadControl to be non-null; without it they return false, or report no
 * protection. ParseCfvoValue turns each threshold entry into a value and a type, and the
 * color-scale, data-bar and icon-set builders all use it. The small enum mappers either throw or
 * fall back to a default when they meet a value they do not list.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Win;
using EntityCl = FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using IUnsupportedData = FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData;
using Color = System.Drawing.Color;
using DataBarAxisPosition = FarPoint.Win.Spread.DataBarAxisPosition;
using WorkbookLocks = GrapeCity.Spreadsheet.WorkbookLocks;
using WorksheetLocks = GrapeCity.Spreadsheet.WorksheetLocks;

partial class SpreadExcelExporter : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{

    #region IProtectionSupport methods

    /// <summary>
    /// Builds a WorkbookLocks mask from the two lock flags and stores it on the control's workbook.
    /// It returns true once a control exists and false when spreadControl is null, in which case
    /// nothing changes. Only lockStructure, lockWindows and workbookPassword affect the result.
    /// </summary>
    public bool ExcelSetWorkbookProtection(byte[] workbookPassword, byte[] revisionsPassword, bool lockStructure, bool lockWindows, bool lockRevision)
    {
        if (spreadControl != null)
        {
            // lockStructure locks the structure and lockWindows locks the windows. Both false gives None.
            WorkbookLocks locks = 0;
            if (lockStructure)
            {
                locks |= WorkbookLocks.LockStructure;
            }
            if (lockWindows)
            {
                locks |= WorkbookLocks.LockWindows;
            }

            spreadControl.Workbook.SetValueInternal(locks);

            // The password is written only when at least one lock is set, and a null password is
            // passed through as null. When both locks are false, the mask stored is None and any
            // earlier legacy password is left as it was.
            if (locks != WorkbookLocks.None)
            {
                if (workbookPassword != null)
                {
                    spreadControl.Workbook.SetLegacyPassword(workbookPassword);
                }
                else
                    spreadControl.Workbook.SetLegacyPassword(null);
            }
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Reads the structure and window flags back from the workbook through out parameters, so the
    /// caller's ref values are overwritten only when a control exists. With no control it returns
    /// false and leaves every argument untouched.
    /// </summary>
    public bool ExcelGetWorkbookProtection(ref byte[] workbookPassword, ref byte[] revisionsPassword, ref bool lockStructure, ref bool lockWindows, ref bool lockRevision)
    {
        if (spreadControl != null)
        {
            spreadControl.Workbook.GetValueInternal(out lockStructure, out lockWindows);
            // The password comes from the control's LegacyPassword property rather than from the
            // Workbook object that the setter wrote to.
            workbookPassword = spreadControl.LegacyPassword;
            // Revision protection is never reported: the revisions password is always null and
            // lockRevision is always false.
            revisionsPassword = null;
            lockRevision = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Always returns false and leaves every ref argument as the caller passed it.
    /// </summary>
    public bool ExcelGetWorkbookProtectedStructure(ref byte[] hashValue, ref byte[] saltValue, ref uint spinCount, ref bool lockStructure, ref string algorithmName)
    {
        return false;
    }

    /// <summary>
    /// Always returns false and stores nothing from the hash, salt, spin count or algorithm.
    /// </summary>
    public bool ExcelSetWorkbookProtectedStructure(byte[] hashValue, byte[] saltValue, uint spinCount, bool lockStructure, string algorithmName)
    {
        return false;
    }

    /// <summary>
    /// Forwards to the full overload with a null algorithm name, null hash and salt, and a spin
    /// count of 0.
    /// </summary>
    public bool ExcelSetSheetViewProtection(short sheetIndex, byte[] password, bool sheet, bool objects, bool scenarios, bool formatCells, bool formatColumns, bool formatRows, bool insertColumns, bool insertRows, bool insertHyperlinks, bool deleteColumns, bool deleteRows, bool selectLockedCells, bool sort, bool autoFilter, bool pivotTables, bool selectUnlockedCells)
    {
        return ExcelSetSheetViewProtection(sheetIndex, password, sheet, objects, scenarios, formatCells, formatColumns, formatRows, insertColumns, insertRows, insertHyperlinks, deleteColumns, deleteRows, selectLockedCells, sort, autoFilter, pivotTables, selectUnlockedCells, null, null, null, 0);
    }

    /// <summary>
    /// Looks up the sheet with GetSheetView, sets its Protect flag and imports a WorksheetLocks
    /// mask together with the password. It returns false only when no sheet view is found for
    /// sheetIndex. The algorithm name, hash, salt and spin count are accepted but are not read
    /// here.
    /// </summary>
    public bool ExcelSetSheetViewProtection(short sheetIndex, byte[] password, bool sheet, bool objects, bool scenarios, bool formatCells, bool formatColumns, bool formatRows, bool insertColumns, bool insertRows, bool insertHyperlinks, bool deleteColumns, bool deleteRows, bool selectLockedCells, bool sort, bool autoFilter, bool pivotTables, bool selectUnlockedCells, string algorithmName, byte[] hashValue, byte[] saltValue, uint spinCount)
    {
        var sv = GetSheetView(sheetIndex);
        if (sv != null)
        {
            // Protect is set from sheet on its own. The lock flags are imported whatever sheet is.
            sv.Protect = sheet;

            // The flags come in the order IProtectionSupport declares (after the sheet flag).
            var locks = WorksheetLocks.None;
            if (selectLockedCells) // selectLockedCells
                locks |= WorksheetLocks.SelectLockedCells;
            if (insertHyperlinks) // insertHyperlinks
                locks |= WorksheetLocks.InsertHyperlinks;
            if (selectUnlockedCells) // selectUnlockedCells
                locks |= WorksheetLocks.SelectUnlockedCells;
            if (insertRows) // insertRows
                locks |= WorksheetLocks.InsertRows;
            if (sort) //sortCells
                locks |= WorksheetLocks.Sort;
            if (deleteRows) // deleteRows
                locks |= WorksheetLocks.DeleteRows;
            if (autoFilter) // autoFilter
                locks |= WorksheetLocks.AutoFilter;
            if (insertColumns) // insertColumns
                locks |= WorksheetLocks.InsertColumns;
            if (deleteColumns) //deleteColumns
                locks |= WorksheetLocks.DeleteColumns;
            if (formatCells) //formatCells
                locks |= WorksheetLocks.FormatCells;
            if (formatRows) //formatRows
                locks |= WorksheetLocks.FormatRows;
            if (formatColumns) // formatColumns
                locks |= WorksheetLocks.FormatColumns;
            if (sheet) // sheet
                locks |= WorksheetLocks.Sheet;
            if (sheet) // the sheet flag protects the contents too
                locks |= WorksheetLocks.Content;
            if (objects) //objects
                locks |= WorksheetLocks.Objects;
            if (scenarios) // scenarios
                locks |= WorksheetLocks.Scenarios;
            if (pivotTables) // pivotTables
                locks |= WorksheetLocks.PivotTables;

            // For example, sheet = true and objects = true with every other flag false gives Sheet
            // | Content | Objects. With sheet = false and formatCells = true, the mask is just
            // FormatCells and Protect stays false.
            sv.Worksheet.ImportProtection(locks, password);
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Supplies throwaway locals for the algorithm, hash, salt and spin count. Whatever the full
    /// overload writes into them is discarded.
    /// </summary>
    public bool ExcelGetSheetViewProtection(short sheetIndex, ref byte[] password, ref bool sheet, ref bool objects, ref bool scenarios, ref bool formatCells, ref bool formatColumns, ref bool formatRows, ref bool insertColumns, ref bool insertRows, ref bool insertHyperlinks, ref bool deleteColumns, ref bool deleteRows, ref bool selectLockedCells, ref bool sort, ref bool autoFilter, ref bool pivotTables, ref bool selectUnlockedCells)
    {
        string algorithmName = null;
        byte[] hashValue = null;
        byte[] saltValue = null;
        uint spinCount = 0;
        return ExcelGetSheetViewProtection(sheetIndex, ref password, ref sheet, ref objects, ref scenarios, ref formatCells, ref formatColumns, ref formatRows, ref insertColumns, ref insertRows, ref insertHyperlinks, ref deleteColumns, ref deleteRows, ref selectLockedCells, ref sort, ref autoFilter, ref pivotTables, ref selectUnlockedCells, ref algorithmName, ref hashValue, ref saltValue, ref spinCount);
    }

    /// <summary>
    /// Returns false without touching any ref argument when there is no control or the sheet is not
    /// protected. On success it fills the password, sets sheet to true and reads the remaining lock
    /// flags. algorithmName, hashValue, saltValue and spinCount are passed through unchanged.
    /// </summary>
    public bool ExcelGetSheetViewProtection(short sheetIndex, ref byte[] password, ref bool sheet, ref bool objects, ref bool scenarios, ref bool formatCells, ref bool formatColumns, ref bool formatRows, ref bool insertColumns, ref bool insertRows, ref bool insertHyperlinks, ref bool deleteColumns, ref bool deleteRows, ref bool selectLockedCells, ref bool sort, ref bool autoFilter, ref bool pivotTables, ref bool selectUnlockedCells, ref string algorithmName, ref byte[] hashValue, ref byte[] saltValue, ref uint spinCount)
    {
        if (spreadControl != null)
        {
            // This indexes Sheets directly, while the setter goes through GetSheetView, so an
            // out-of-range index here behaves as the Sheets indexer does.
            var sv = spreadControl.Sheets[sheetIndex];
            if (!sv.Protect)
                return false;

            password = sv.worksheetPassword;
            // Reaching this point means the sheet is protected, so sheet is always true.
            sheet = true;

            // All fifteen remaining flags are overwritten together through out parameters, in the
            // order the worksheet's GetValueInternal declares them.
            sv.Worksheet.GetValueInternal(out objects, out scenarios, out formatCells, out formatColumns, out formatRows, out insertColumns, out insertRows, out insertHyperlinks, out deleteColumns, out deleteRows, out selectLockedCells, out sort, out autoFilter, out pivotTables, out selectUnlockedCells);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads both workbook flags and returns only the structure one. It gives false when there is
    /// no control, because the locals start as false.
    /// </summary>
    public bool IsProtectedWorkbookStructure
    {
        get
        {
            var isProtectedStructure = false;
            var isProtectedWindow = false;

            if (spreadControl != null)
            {
                spreadControl.Workbook.GetValueInternal(out isProtectedStructure, out isProtectedWindow);
            }
            return isProtectedStructure;
        }
    }

    public bool IsProtectedWorkbookWindow
    {
        get
        {
            var isProtectedStructure = false;
            var isProtectedWindow = false;

            if (spreadControl != null)
            {
                spreadControl.Workbook.GetValueInternal(out isProtectedStructure, out isProtectedWindow);
            }
            // Without a control, the windows read as unprotected.
            return isProtectedWindow;
        }
    }

    #endregion

    /// <summary>
    /// Maps each listed icon-set type one to one. Any other value, including NoIcons, reaches the
    /// default and throws NotImplementedException, so callers must deal with NoIcons before
    /// calling; CreateIconSetRule does this.
    /// </summary>
    private ConditionalFormattingIconSetStyle ToIconSetStyle(EntityCl.ST_IconSetType st_IconSetType)
    {
        switch (st_IconSetType)
        {
            case EntityCl.ST_IconSetType.Item3Arrows:
                return ConditionalFormattingIconSetStyle.ThreeColoredArrows;
            case EntityCl.ST_IconSetType.Item3ArrowsGray:
                return ConditionalFormattingIconSetStyle.ThreeGrayArrows;
            case EntityCl.ST_IconSetType.Item3Flags:
                return ConditionalFormattingIconSetStyle.ThreeFlags;
            case EntityCl.ST_IconSetType.Item3TrafficLights1:
                return ConditionalFormattingIconSetStyle.ThreeUnrimmedTrafficLights;
            case EntityCl.ST_IconSetType.Item3TrafficLights2:
                return ConditionalFormattingIconSetStyle.ThreeRimmedTrafficLights;
            case EntityCl.ST_IconSetType.Item3Signs:
                return ConditionalFormattingIconSetStyle.ThreeSigns;
            case EntityCl.ST_IconSetType.Item3Symbols:
                return ConditionalFormattingIconSetStyle.ThreeCircledSymbols;
            case EntityCl.ST_IconSetType.Item3Symbols2:
                return ConditionalFormattingIconSetStyle.ThreeUnCircledSymbols;
            case EntityCl.ST_IconSetType.Item4Arrows:
                return ConditionalFormattingIconSetStyle.FourColoredArrows;
            case EntityCl.ST_IconSetType.Item4ArrowsGray:
                return ConditionalFormattingIconSetStyle.FourGrayArrows;
            case EntityCl.ST_IconSetType.Item4RedToBlack:
                return ConditionalFormattingIconSetStyle.RedToBlack;
            case EntityCl.ST_IconSetType.Item4Rating:
                return ConditionalFormattingIconSetStyle.FourRatings;
            case EntityCl.ST_IconSetType.Item4TrafficLights:
                return ConditionalFormattingIconSetStyle.FourTrafficLights;
            case EntityCl.ST_IconSetType.Item5Arrows:
                return ConditionalFormattingIconSetStyle.FiveColoredArrows;
            case EntityCl.ST_IconSetType.Item5ArrowsGray:
                return ConditionalFormattingIconSetStyle.FiveGrayArrows;
            case EntityCl.ST_IconSetType.Item5Rating:
                return ConditionalFormattingIconSetStyle.FiveRatings;
            case EntityCl.ST_IconSetType.Item5Quarters:
                return ConditionalFormattingIconSetStyle.FiveQuarters;
            case EntityCl.ST_IconSetType.Item3Stars:
                return ConditionalFormattingIconSetStyle.ThreeStars;
            case EntityCl.ST_IconSetType.Item3Triangles:
                return ConditionalFormattingIconSetStyle.ThreeTriangles;
            case EntityCl.ST_IconSetType.Item5Boxes:
                return ConditionalFormattingIconSetStyle.FiveBoxes;
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Builds a two- or three-color scale from the first, last and, when present, middle threshold
    /// entries and their colors. It assumes cfvo and color are non-empty and that color has an
    /// entry for each threshold used.
    /// </summary>
    private IConditionalFormattingRule CreateColorScaleRule(EntityCl.CT_ColorScale scale, EntityCl.CT_ExtensionList extList, ArrayList themeArray, EntityCl.CT_RgbColor[] indexArray)
    {
        // The minimum always comes from the first entry and the maximum from the last, however
        // many entries there are.
        var cfv1 = scale.cfvo[0];
        var cfv2 = scale.cfvo[scale.cfvo.Length - 1];

        var color = scale.color;
        IConditionalFormattingRule result;
        ConditionalFormattingValueType type;

        object value;
        bool isGreaterOrEqual;

        ParseCfvoValue(cfv1, out value, out type, out isGreaterOrEqual);
        // Colors are resolved through ExcelXMLHelpers.GetColorByCT_Color against the theme and
        // indexed palettes. The isGreaterOrEqual output of ParseCfvoValue is not used for color
        // scales.
        var conditionalFormattingColorValue1 = new ConditionalFormattingColorValue(ExcelXMLHelpers.GetColorByCT_Color(color[0], themeArray, indexArray, Color.Empty), value, type);
        ParseCfvoValue(cfv2, out value, out type, out isGreaterOrEqual);
        var conditionalFormattingColorValue2 = new ConditionalFormattingColorValue(ExcelXMLHelpers.GetColorByCT_Color(color[color.Length - 1], themeArray, indexArray, Color.Empty), value, type);

        // With three entries, cfvo[1] and color[1] become the midpoint. For example, min/50
        // percent/max with red, yellow and green gives the rule (red at min, yellow at 50 percent,
        // green at max). Only index 1 is read, so any entries between index 1 and the last are
        // ignored.
        if (scale.cfvo.Length > 2)
        {
            ParseCfvoValue(scale.cfvo[1], out value, out type, out isGreaterOrEqual);
            var conditionalFormattingColorValue3 = new ConditionalFormattingColorValue(ExcelXMLHelpers.GetColorByCT_Color(color[1], themeArray, indexArray, Color.Empty), value, type);
            // The middle value is passed second, which is why value 3 sits between value 1 and
            // value 2 here.
            result = new ThreeColorScaleConditionalFormattingRule(conditionalFormattingColorValue1, conditionalFormattingColorValue3, conditionalFormattingColorValue2, true);
        }
        else
        {
            result = new TwoColorScaleConditionalFormattingRule(conditionalFormattingColorValue1, conditionalFormattingColorValue2, true);
        }
        return result;
    }

    /// <summary>
    /// Starts from a default data-bar rule, then applies the thresholds, the show-value flag and
    /// the fill color. When the entity carries the extended CT_DataBar2010 data, it also copies
    /// axis, border, direction, gradient and negative-bar settings.
    /// </summary>
    private IConditionalFormattingRule CreateDataBarRule(EntityCl.CT_DataBar dataBar, EntityCl.CT_ExtensionList extList, ArrayList themeArray, EntityCl.CT_RgbColor[] indexArray)
    {
        var result = new DatabarConditionalFormattingRule(true);

        var cfvos = dataBar.cfvo;
        // With no threshold entries, Minimum and Maximum keep whatever the constructor set. With a
        // single entry, only Minimum is replaced.
        if (cfvos != null && cfvos.Length > 0)
        {

            object value;
            ConditionalFormattingValueType type;
            bool isGreaterOrEqual;

            ParseCfvoValue(cfvos[0], out value, out type, out isGreaterOrEqual);
            result.Minimum = new ConditionalFormattingValue(value, type);
            if (cfvos.Length > 1)
            {
                ParseCfvoValue(cfvos[1], out value, out type, out isGreaterOrEqual);
                result.Maximum = new ConditionalFormattingValue(value, type);
            }
        }

        // The flags run in opposite senses: showValue = false means the cell shows only the bar,
        // so ShowConditionalFormatOnly becomes true.
        result.ShowConditionalFormatOnly = !dataBar.showValue;
        result.FillColor = ExcelXMLHelpers.GetColorByCT_Color(dataBar.color, themeArray, indexArray, Color.Empty);

        // Optional colors are copied only when present, so a missing axis or border color keeps
        // the rule's current value instead of being set to Color.Empty.
        var dataBar2010 = dataBar as EntityCl.CT_DataBar2010;
        if (dataBar2010 != null)
        {
            if (dataBar2010.axisColor != null)
                result.AxisColor = ExcelXMLHelpers.GetColorByCT_Color(dataBar2010.axisColor, themeArray, indexArray,
                    Color.Empty);
            result.AxisPosition = ToDataBarAxisPosition(dataBar2010.axisPosition);
            if (dataBar2010.borderColor != null)
                result.BorderColor = ExcelXMLHelpers.GetColorByCT_Color(dataBar2010.borderColor, themeArray,
                    indexArray, Color.Empty);
            result.Direction = ToRightToLeft(dataBar2010.direction);
            result.Gradient = dataBar2010.gradient;
            if (dataBar2010.negativeBorderColor != null)
                result.NegativeBorderColor = ExcelXMLHelpers.GetColorByCT_Color(dataBar2010.negativeBorderColor,
                    themeArray, indexArray, Color.Empty);
            if (dataBar2010.negativeFillColor != null)
                result.NegativeFillColor = ExcelXMLHelpers.GetColorByCT_Color(dataBar2010.negativeFillColor,
                    themeArray, indexArray, Color.Empty);
            result.ShowBorder = dataBar2010.border;
            // The entity stores "same as positive" flags, so each is inverted into the rule's "use
            // separate negative color" flags.
            result.UseNegativeBorderColor = !dataBar2010.negativeBarBorderColorSameAsPositive;
            result.UseNegativeFillColor = !dataBar2010.negativeBarColorSameAsPositive;
        }
        else
        {
            // A plain data bar without the extended data always gets no axis and a gradient fill.
            result.AxisPosition = DataBarAxisPosition.None;
            result.Gradient = true;
        }

        return result;
    }

    /// <summary>
    /// Unlisted directions, such as a context-dependent one, map to RightToLeft.Inherit instead of
    /// throwing.
    /// </summary>
    private RightToLeft ToRightToLeft(EntityCl.ST_DataBarDirection st_DataBarDirection)
    {
        switch (st_DataBarDirection)
        {
            case EntityCl.ST_DataBarDirection.leftToRight:
                return RightToLeft.No;
            case EntityCl.ST_DataBarDirection.rightToLeft:
                return RightToLeft.Yes;
            default:
                return RightToLeft.Inherit;
        }
    }

    /// <summary>
    /// Anything other than automatic or middle, including an explicit no-axis value, maps to
    /// DataBarAxisPosition.None.
    /// </summary>
    private DataBarAxisPosition ToDataBarAxisPosition(EntityCl.ST_DataBarAxisPosition st_DataBarAxisPosition)
    {
        switch (st_DataBarAxisPosition)
        {
            case EntityCl.ST_DataBarAxisPosition.automatic:
                return DataBarAxisPosition.Automatic;
            case EntityCl.ST_DataBarAxisPosition.middle:
                return DataBarAxisPosition.Middle;
            default:
                return DataBarAxisPosition.None;
        }
    }

    /// <summary>
    /// Turns one threshold entry into a value and a Spread value type, and reports its gte flag.
    /// The value starts as the formula-corrected string and becomes a double only for numeric types
    /// whose text parses.
    /// </summary>
    private void ParseCfvoValue(EntityCl.CT_Cfvo cfvo, out object value, out ConditionalFormattingValueType type, out bool isGreaterOrEqual)
    {
        var valueString = cfvo.val;
        // The corrected text is kept as the fallback value, but the numeric cases below parse the
        // raw cfvo.val, not this corrected string.
        valueString = Helper.GetCorrectFormula(valueString);
        value = valueString;
        double result = 0;
        // For example, type percent with val "50" gives 50.0 and Percent. Type num with val "A1"
        // fails to parse, so the value stays the string and the type is still Number. Because
        // NumberStyles.Number does not allow exponents, "1E3" also stays a string, while "1,000"
        // parses to 1000 under the invariant culture.
        switch (cfvo.type)
        {
            case EntityCl.ST_CfvoType.num:
                if (double.TryParse(cfvo.val, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out result))
                    value = result;
                type = ConditionalFormattingValueType.Number;
                break;
            case EntityCl.ST_CfvoType.percent:
                if (double.TryParse(cfvo.val, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out result))
                    value = result;
                type = ConditionalFormattingValueType.Percent;
                break;
            // The max, min, autoMax and autoMin types keep the string value; only the type is
            // meaningful for them.
            case EntityCl.ST_CfvoType.max:
                type = ConditionalFormattingValueType.Max;
                break;
            case EntityCl.ST_CfvoType.min:
                type = ConditionalFormattingValueType.Min;
                break;
            case EntityCl.ST_CfvoType.autoMax:
                type = ConditionalFormattingValueType.AutoMax;
                break;
            case EntityCl.ST_CfvoType.autoMin:
                type = ConditionalFormattingValueType.AutoMin;
                break;
            case EntityCl.ST_CfvoType.percentile:
                if (double.TryParse(cfvo.val, NumberStyles.Number, NumberFormatInfo.InvariantInfo, out result))
                    value = result;
                type = ConditionalFormattingValueType.Percentile;
                break;
            // Any type not listed, such as a formula entry, is treated as Formula, with the
            // corrected string as its value.
            default:
                type = ConditionalFormattingValueType.Formula;
                break;
        }

        isGreaterOrEqual = cfvo.gte;

    }

    /// <summary>
    /// Builds an icon-set rule from either a custom per-icon list or a built-in style, then
    /// overwrites each entry's threshold from the cfvo list. Icon indices are kept as they are. The
    /// result's IconRuleSet must already hold at least as many entries as there are cfvo elements.
    /// </summary>
    private IConditionalFormattingRule CreateIconSetRule(EntityCl.CT_IconSet iconSet, EntityCl.CT_ExtensionList extList)
    {
        IconSetConditionalFormattingRule result;

        if (iconSet.custom)
        {
            var iconSetRule = new IconSetConditionalFormattingRule();
            var cfIcons = iconSet.cfIcon;
            // Custom icons are added last to first, so cfIcon[i] lands in slot (count - 1 - i).
            // This is the same slot the threshold loop below uses for cfvo[i] when the two counts
            // match.
            for (int i = cfIcons.Length - 1; i > -1; i--)
            {
                var value = new ConditionalFormattingIconValue();
                if (cfIcons[i].iconSet != EntityCl.ST_IconSetType.NoIcons)
                {
                    var style = ToIconSetStyle(cfIcons[i].iconSet);
                    // The icon id is counted from the other end of the style. For example, in a
                    // three-icon style, iconId 0 gives index 2 and iconId 2 gives index 0.
                    value.IconSetIndex = new ConditionalFormattingIconSetIndex(style, IconSetCache.GetIconCount(style) - 1 - (int)cfIcons[i].iconId);
                }
                else
                    value.IconSetIndex = ConditionalFormattingIconSetIndex.NoIcon;
                iconSetRule.IconRuleSet.Add(value);
            }
            result = iconSetRule;
        }
        else
        {
            // A built-in style gets its entries from the constructor, and the reverse flag is
            // copied straight across.
            result = new IconSetConditionalFormattingRule(ToIconSetStyle(iconSet.iconSet), true);
            result.Reversed = iconSet.reverse;
        }

        result.ShowConditionalFormatOnly = !iconSet.showValue;

        var cfvos = iconSet.cfvo;
        var irs = result.IconRuleSet;

        // A null cfvo list leaves every threshold as constructed. For example, with three entries,
        // cfvo[0] goes to irs[2], cfvo[1] to irs[1] and cfvo[2] to irs[0], each keeping the icon
        // already in that slot.
        if (cfvos != null)
            for (int i = 0, i_max = cfvos.Length - 1; i <= i_max; i++)
            {
                object value;
                ConditionalFormattingValueType type;
                bool isGreaterOrEqual;
                ParseCfvoValue(cfvos[i], out value, out type, out isGreaterOrEqual);
                irs[i_max - i] = new ConditionalFormattingIconValue(value, type, isGreaterOrEqual,
                    irs[i_max - i].IconSetIndex);
            }
        return result;
    }

    /// <summary>
    /// Time period for ContainsTimePeriod rule type.
    /// </summary>
    private TimePeriod ToTimePeriod(EntityCl.ST_TimePeriod st_TimePeriod)
    {
        // Maps each listed period one to one. Any value not listed reaches the default and throws
        // NotImplementedException.
        switch (st_TimePeriod)
        {
            case EntityCl.ST_TimePeriod.today:
                return TimePeriod.Today;
            case EntityCl.ST_TimePeriod.yesterday:
                return TimePeriod.Yesterday;
            case EntityCl.ST_TimePeriod.tomorrow:
                return TimePeriod.Tomorrow;
            case EntityCl.ST_TimePeriod.last7Days:
                return TimePeriod.Last7Days;
            case EntityCl.ST_TimePeriod.thisMonth:
                return TimePeriod.ThisMonth;
            case EntityCl.ST_TimePeriod.lastMonth:
                return TimePeriod.LastMonth;
            case EntityCl.ST_TimePeriod.nextMonth:
                return TimePeriod.NextMonth;
            case EntityCl.ST_TimePeriod.thisWeek:
                return TimePeriod.ThisWeek;
            case EntityCl.ST_TimePeriod.lastWeek:
                return TimePeriod.LastWeek;
            case EntityCl.ST_TimePeriod.nextWeek:
                return TimePeriod.NextWeek;
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Creates a comparison or between rule for the given operator and then fills its formulas from
    /// the rule entity. Operators not listed return null before any formula is read.
    /// </summary>
    private IConditionalFormattingRule CreateCellValueRule(EntityCl.ST_ConditionalFormattingOperator conditionalFormattingOperator, EntityCl.CT_CfRule ruleType)
    {
        IConditionalFormattingRule result;
        switch (conditionalFormattingOperator)
        {
            case EntityCl.ST_ConditionalFormattingOperator.lessThan:
                // Comparison rules start with an empty formula, which stays in place when the
                // entity has no formulas.
                result = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.LessThan, string.Empty, false, true);
                break;
            case EntityCl.ST_ConditionalFormattingOperator.lessThanOrEqual:
                result = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.LessThanOrEqualTo, string.Empty, false, true);
                break;
            case EntityCl.ST_ConditionalFormattingOperator.equal:
                result = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.EqualTo, string.Empty, false, true);
                break;
            case EntityCl.ST_ConditionalFormattingOperator.notEqual:
                result = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.NotEqualTo, string.Empty, false, true);
                break;
            case EntityCl.ST_ConditionalFormattingOperator.greaterThanOrEqual:
                result = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.GreaterThanOrEqualTo, string.Empty, false, true);
                break;
            case EntityCl.ST_ConditionalFormattingOperator.greaterThan:
                result = new UnaryComparisonConditionalFormattingRule(UnaryComparisonOperator.GreaterThan, string.Empty, false, true);
                break;
            case EntityCl.ST_ConditionalFormattingOperator.between:
                result = new BetweenValuesConditionalFormattingRule(false, 0, false, 0, false, true);
                break;
            case EntityCl.ST_ConditionalFormattingOperator.notBetween:
                // Between and notBetween differ only in the first constructor argument, and both
                // start with 0 for each bound.
                result = new BetweenValuesConditionalFormattingRule(true, 0, false, 0, false, true);
                break;
            default:
                return null;
        }


        var betweenRule = result as BetweenValuesConditionalFormattingRule;
        var formulas = ruleType.formula;
        if (betweenRule != null)
        {
            // Both bounds are set only when at least two formulas exist, taken from the first two
            // after formula correction. For example, ["1", "10"] gives FirstFormula "1" and
            // SecondFormula "10". With fewer than two formulas, the constructor's bounds remain.
            if (formulas != null && formulas.Length > 1)
            {
                var formula1 = formulas[0];
                var formula2 = formulas[1];
                formula1 = Helper.GetCorrectFormula(formula1);
                formula2 = Helper.GetCorrectFormula(formula2);
                betweenRule.FirstFormula = formula1;
                betweenRule.SecondFormula = formula2;
            }
        }
        else
        {

            var comparisonRule = (UnaryComparisonConditionalFormattingRule) result;
            formulas = ruleType.formula;
            if (formulas != null && formulas.Length != 0)
            {
                // For a single-operand comparison the last formula is used, so for ["5"] the
                // Formula becomes "5".
                var formula = formulas[formulas.Length - 1];
                formula = Helper.GetCorrectFormula(formula);
                comparisonRule.Formula = formula;
            }
        }
        return result;
    }

    /// <summary>
    /// Text operator for '对x文本' rule type.
    /// </summary>
    private TextConditionOperator ToTextConditionOperator(EntityCl.ST_CfType st_CfType)
    {
        // Maps the four text rule types directly.
        switch (st_CfType)
        {
            case EntityCl.ST_CfType.containsText:
                return TextConditionOperator.Contains;
            case EntityCl.ST_CfType.notContainsText:
                return TextConditionOperator.NotContains;
            case EntityCl.ST_CfType.beginsWith:
                return TextConditionOperator.BeginsWith;
            case EntityCl.ST_CfType.endsWith:
                return TextConditionOperator.EndsWith;
            default:
                // Any other rule type returns the value -1 cast to the enum instead of throwing,
                // so callers can test for that value.
                return (TextConditionOperator) (-1);
        }
    }

    /// <summary>
    /// Accepts a rule only when it is non-null, has at least one of the dxfId, operator or type
    /// fields marked as specified, and is of type cellIs or expression.
    /// </summary>
    private static bool IsEffectiveRule(EntityCl.CT_CfRule rule)
    {
        if (rule == null)
            return false;
        if (!(rule.dxfIdSpecified || rule.operatorSpecified || rule.typeSpecified))
            return false;
        // The type is compared even when only dxfId or operator is marked as specified, so the
        // result then depends on whatever rule.type holds.
        if (rule.type == EntityCl.ST_CfType.cellIs || rule.type == EntityCl.ST_CfType.expression)
            return true;
        return false;
    }
}
