/*
 * Moves axis scale settings between imported file data and chart axes, in both directions. The
 * setters apply the values to every axis FindAxes returns for the sheet, chart, plot area type,
 * axis type and index, and pick the properties to set by the axis's runtime type. The getters read
 * a single axis from FindExportedAxis, first setting every out value to a default, so an axis that
 * is missing or of another type reports those defaults. The shorter overloads call the fullest one
 * and discard the extra out values. Every method here returns true, so callers learn what was
 * found only from the out values.
 */
using System;
using FarPoint.Win.Chart;
using FarPoint.Excel;

/// <summary>
/// Axis scales both ways: direction, ticks between categories, crossing, minimum, maximum,
/// units, logarithmic base and display units; and the kind of a category axis.
/// </summary>
internal partial class ExcelChartHandler
{
    /// <summary>Direction, categories between the ticks, and a crossing at the maximum read from a file.</summary>
    public bool ExcelSetAxisScale(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int index, bool reverse, bool tickBetween, bool maxCross, double crossValue)
    {
        // FindAxes can yield several axes, and each gets the same settings; an object that is none
        // of the four axis types matched below is skipped.
        foreach (object axis in this.FindAxes(sheetIndex, chartIndex, plotAreaType, axisType, index))
        {
            // Index and value axes come before the radar axes because their cases set more
            // properties than direction alone.
            switch (axis)
            {
                // A category axis stores tickBetween as its own flag, while a value axis turns the
                // same flag into a Position.
                case IndexAxis a:
                    a.Reverse = reverse;
                    a.TickBetween = tickBetween;
                    // A false maxCross leaves the axis's existing Location unchanged, so nothing
                    // is reset to automatic.
                    if (maxCross) a.Location = FarPoint.Win.Chart.AxisLocation.Maximum;
                    break;
                case ValueAxis a:
                    a.Reverse = reverse;
                    // For example, tickBetween true gives BetweenTicks and false gives OnTicks;
                    // the getter below reads it back the same way.
                    a.Position = tickBetween ? AxisPosition.BetweenTicks : AxisPosition.OnTicks;
                    if (maxCross) a.Location = FarPoint.Win.Chart.AxisLocation.Maximum;
                    break;
                // Radar axes take only the direction; tick placement and crossing are not set on
                // them.
                case RadarIndexAxis a: a.Reverse = reverse; break;
                case RadarValueAxis a: a.Reverse = reverse; break;
            }
        }
        return true;
    }

    /// <summary>
    /// Minimum, maximum and units read from a file, each with its auto flag; a minor unit of 0 or
    /// less becomes 1. Radar category axes take only the units.
    /// </summary>
    public bool ExcelSetAxisScale(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int index, bool autoMin, double min, bool autoMax, double max, bool autoMinor, double minor, bool autoMajor, double major)
    {
        // Only the minor unit is guarded: for example, minor = -2 or 0 becomes 1 and 0.5 stays
        // 0.5, while major is passed through unchanged.
        double minorUnit = minor > 0d ? minor : 1d;
        foreach (object axis in this.FindAxes(sheetIndex, chartIndex, plotAreaType, axisType, index))
        {
            switch (axis)
            {
                case IndexAxis a:
                    a.AutoMinimum = autoMin; a.Minimum = min; a.AutoMaximum = autoMax; a.Maximum = max;
                    a.AutoMinorUnit = autoMinor; a.MinorUnit = minorUnit; a.AutoMajorUnit = autoMajor; a.MajorUnit = major;
                    break;
                case ValueAxis a:
                    a.AutoMinimum = autoMin; a.Minimum = min; a.AutoMaximum = autoMax; a.Maximum = max;
                    a.AutoMinorUnit = autoMinor; a.MinorUnit = minorUnit; a.AutoMajorUnit = autoMajor; a.MajorUnit = major;
                    break;
                // Radar category axes get units only, so their minimum and maximum keep whatever
                // they held before.
                case RadarIndexAxis a:
                    a.AutoMinorUnit = autoMinor; a.MinorUnit = minorUnit; a.AutoMajorUnit = autoMajor; a.MajorUnit = major;
                    break;
                case RadarValueAxis a:
                    a.AutoMinimum = autoMin; a.Minimum = min; a.AutoMaximum = autoMax; a.Maximum = max;
                    a.AutoMinorUnit = autoMinor; a.MinorUnit = minorUnit; a.AutoMajorUnit = autoMajor; a.MajorUnit = major;
                    break;
            }
        }
        return true;
    }

    /// <summary>Where an axis crosses, as the file names it (the reverse of ToChartAxisLocation).</summary>
    private static FarPoint.Excel.AxisLocation ToExcelAxisLocation(FarPoint.Win.Chart.AxisLocation location)
    {
        // Any location other than the three named ones falls through to Auto.
        switch (location)
        {
            case FarPoint.Win.Chart.AxisLocation.Maximum: return FarPoint.Excel.AxisLocation.AtMaximum;
            case FarPoint.Win.Chart.AxisLocation.Minimum: return FarPoint.Excel.AxisLocation.AtMinimum;
            case FarPoint.Win.Chart.AxisLocation.Value: return FarPoint.Excel.AxisLocation.Custom;
            default: return FarPoint.Excel.AxisLocation.Auto;
        }
    }

    /// <summary>
    /// Convenience overload: calls the fuller getter and discards the crossing value.
    /// </summary>
    public bool ExcelGetAxisScale(short sheetIndex, int chartIndex, int index, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, out bool reverse, out bool tickBetween, out FarPoint.Excel.AxisLocation location)
    {
        double crossValue;
        return this.ExcelGetAxisScale(sheetIndex, chartIndex, index, plotAreaType, axisType, out reverse, out tickBetween, out location, out crossValue);
    }

    /// <summary>Direction, categories between the ticks, crossing and crossing value of the axis written.</summary>
    public bool ExcelGetAxisScale(short sheetIndex, int chartIndex, int index, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, out bool reverse, out bool tickBetween, out FarPoint.Excel.AxisLocation location, out double crossValue)
    {
        // Defaults hold when no axis matches: not reversed, ticks on the categories, automatic
        // crossing at 0.
        reverse = false;
        tickBetween = false;
        location = FarPoint.Excel.AxisLocation.Auto;
        crossValue = 0d;
        switch (this.FindExportedAxis(sheetIndex, chartIndex, plotAreaType, axisType, index))
        {
            // Category axes read TickBetween directly and value axes compare Position with
            // BetweenTicks, matching how the setter stored the flag.
            case IndexAxis a:
                reverse = a.Reverse; tickBetween = a.TickBetween; location = ToExcelAxisLocation(a.Location); crossValue = a.LocationCustomValue;
                break;
            case ValueAxis a:
                reverse = a.Reverse; tickBetween = a.Position == AxisPosition.BetweenTicks; location = ToExcelAxisLocation(a.Location); crossValue = a.LocationCustomValue;
                break;
            // Radar axes report direction only; location stays Auto and crossValue stays 0.
            case RadarIndexAxis a: reverse = a.Reverse; break;
            case RadarValueAxis a: reverse = a.Reverse; break;
        }
        return true;
    }

    /// <summary>Minimum, maximum, units and label unit of the axis written, each with its auto flag.</summary>
    public bool ExcelGetAxisScale(short sheetIndex, int chartIndex, int index, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, out bool autoMin, out double min, out bool autoMax, out double max, out bool autoMinor, out double minor, out bool autoMajor, out double major, out bool autoLabelUnit, out double labelUnit)
    {
        // Defaults report every limit and unit as automatic with a value of 0 when no axis
        // matches.
        autoMin = autoMax = autoMinor = autoMajor = autoLabelUnit = true;
        min = max = minor = major = labelUnit = 0d;
        switch (this.FindExportedAxis(sheetIndex, chartIndex, plotAreaType, axisType, index))
        {
            case IndexAxis a:
                autoMin = a.AutoMinimum; min = a.Minimum; autoMax = a.AutoMaximum; max = a.Maximum; autoMinor = a.AutoMinorUnit; minor = a.MinorUnit;
                autoMajor = a.AutoMajorUnit; major = a.MajorUnit; autoLabelUnit = a.AutoLabelUnit; labelUnit = a.LabelUnit;
                break;
            case ValueAxis a:
                autoMin = a.AutoMinimum; min = a.Minimum; autoMax = a.AutoMaximum; max = a.Maximum; autoMinor = a.AutoMinorUnit; minor = a.MinorUnit;
                autoMajor = a.AutoMajorUnit; major = a.MajorUnit; autoLabelUnit = a.AutoLabelUnit; labelUnit = a.LabelUnit;
                break;
            // A radar category axis reports no minimum or maximum, so autoMin and autoMax stay
            // true and min and max stay 0.
            case RadarIndexAxis a:
                autoMinor = a.AutoMinorUnit; minor = a.MinorUnit; autoMajor = a.AutoMajorUnit; major = a.MajorUnit; autoLabelUnit = a.AutoLabelUnit; labelUnit = a.LabelUnit;
                break;
            case RadarValueAxis a:
                autoMin = a.AutoMinimum; min = a.Minimum; autoMax = a.AutoMaximum; max = a.Maximum; autoMinor = a.AutoMinorUnit; minor = a.MinorUnit;
                autoMajor = a.AutoMajorUnit; major = a.MajorUnit; autoLabelUnit = a.AutoLabelUnit; labelUnit = a.LabelUnit;
                break;
        }
        return true;
    }

    /// <summary>The scale of the value axis written (ExcelGetAxisScale for the value axis).</summary>
    public bool ExcelGetYAxisScale(short sheetIndex, int chartIndex, int index, FarPoint.Excel.PlotAreaType plotAreaType, out bool autoMin, out double min, out bool autoMax, out double max, out bool autoMinor, out double minor, out bool autoMajor, out double major, out bool autoLabelUnit, out double labelUnit)
    {
        // Fixes the axis type to ValueAxis and returns the shared scale getter's result unchanged.
        return this.ExcelGetAxisScale(sheetIndex, chartIndex, index, plotAreaType, FarPoint.Excel.AxisType.ValueAxis, out autoMin, out min, out autoMax, out max, out autoMinor, out minor, out autoMajor, out major, out autoLabelUnit, out labelUnit);
    }

    public bool ExcelGetYAxisScale(short sheetIndex, int chartIndex, int index, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, out double logarithmicBase, out bool logarithmic, out double displayUnits, out bool reverse, out FarPoint.Excel.AxisLocation location)
    {
        double crossValue;
        bool between;
        // Convenience overload: calls the fuller value-axis getter and discards the crossing value
        // and the between-ticks flag.
        return this.ExcelGetYAxisScale(sheetIndex, chartIndex, index, plotAreaType, axisType, out logarithmicBase, out logarithmic, out displayUnits, out reverse, out location, out crossValue, out between);
    }

    /// <summary>Logarithmic scale, display units, direction, crossing and categories between the ticks of a value axis written.</summary>
    public bool ExcelGetYAxisScale(short sheetIndex, int chartIndex, int index, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, out double logarithmicBase, out bool logarithmic, out double displayUnits, out bool reverse, out FarPoint.Excel.AxisLocation location, out double crossValue, out bool between)
    {
        // Defaults when no value axis matches: base 10, linear scale, display units 0, not
        // reversed, automatic crossing.
        logarithmicBase = 10d;
        logarithmic = false;
        displayUnits = 0d;
        reverse = false;
        location = FarPoint.Excel.AxisLocation.Auto;
        crossValue = 0d;
        between = false;
        // Only value and radar value axes are read here; a category axis or no axis leaves every
        // default in place.
        switch (this.FindExportedAxis(sheetIndex, chartIndex, plotAreaType, axisType, index))
        {
            case ValueAxis a:
                logarithmicBase = a.LogarithmicBase; logarithmic = a.Logarithmic; displayUnits = a.DisplayUnits; reverse = a.Reverse;
                location = ToExcelAxisLocation(a.Location); crossValue = a.LocationCustomValue; between = a.Position == AxisPosition.BetweenTicks;
                break;
            // A radar value axis has no crossing or tick placement read, so location, crossValue
            // and between keep their defaults.
            case RadarValueAxis a:
                logarithmicBase = a.LogarithmicBase; logarithmic = a.Logarithmic; displayUnits = a.DisplayUnits; reverse = a.Reverse;
                break;
        }
        return true;
    }

    /// <summary>Whether the category axis written holds dates, and whether its kind is left automatic.</summary>
    public bool ExcelCheckCatAxisType(short sheetIndex, int chartIndex, FarPoint.Excel.PlotAreaType plotAreaType, FarPoint.Excel.AxisType axisType, int index, out bool isDateAxis, out bool isAuto)
    {
        isDateAxis = false;
        isAuto = false;
        // The as-cast gives null for anything but a category axis, and then both flags stay false.
        IndexAxis axis = this.FindExportedAxis(sheetIndex, chartIndex, plotAreaType, axisType, index) as IndexAxis;
        if (axis != null)
        {
            // Date gives isDateAxis true and isAuto false, Automatic gives the opposite, and any
            // other kind leaves both false.
            isDateAxis = axis.AxisType == IndexAxisType.Date;
            isAuto = axis.AxisType == IndexAxisType.Automatic;
        }
        // Returns true even when no category axis was found, so callers must rely on the out
        // flags.
        return true;
    }
}
