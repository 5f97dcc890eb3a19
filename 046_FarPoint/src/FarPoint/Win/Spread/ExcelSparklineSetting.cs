/*
 * Holds the display settings of an Excel-style sparkline group, either in private fields or, once
 * bound, by passing reads and writes through to a SparklineGroup from the spreadsheet engine. Each
 * property getter reads the bound group when there is one and falls back to its field otherwise.
 * Each setter compares the new value with the getter, stores it in the field, mirrors it to the
 * group when bound, and raises PropertyChanged. The settings round-trip through binary
 * serialization (GetObjectData and the protected constructor) and through XML (Serialize, and
 * Deserialize with the PropertyKey lookup). GetSparklineGroupOfType and ApplyToGroup work the
 * other way, building an engine group from the current values and binding it when none is bound
 * yet.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml;
using GrapeCity.Spreadsheet;
using Color = System.Drawing.Color;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Values live in the private fields until sparklineGroup is set. After that, the group answers
    /// every read, and the fields only hold the last value written through this object. Setters
    /// still write the fields while bound, so the fields and the group can disagree when the group
    /// is changed elsewhere.
    /// </summary>
    [Serializable, TypeConverter(typeof(SparklineSettingConverter))]
    public class ExcelSparklineSetting : ISparklineSetting, INotifyPropertyChanged, ISerializeSupport, ISerializable, ISheetCellRangeSupport, ICloneable, IDisposable
    {
        /// <summary>
        /// Bound engine group; null means unbound. The internal constructor sets it, and so does
        /// GetSparklineGroupOfType when it is still null. Because it is internal, other code in the
        /// assembly can also assign or replace it directly.
        /// </summary>
        internal GrapeCity.Spreadsheet.SparklineGroup sparklineGroup;
        /// <summary>
        /// Sparkline storage of the worksheet that owns the bound group. It is null both when no
        /// group is bound and when the group has no Worksheet. The color getters test it before
        /// converting, because the conversion takes its workbook from gcStorage.Worksheet.
        /// </summary>
        GrapeCity.Spreadsheet.SparklineStorage gcStorage
        {
            get
            {
                if (sparklineGroup != null)
                {
                    if (sparklineGroup.Worksheet != null)
                    {
                        return sparklineGroup.Worksheet.Sparklines;
                    }
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Sets the color for the axis of the sparkline.
        /// </summary>
        [DefaultValue(typeof(Color), "Black"), FpDescription("SparklineSetting.AxisColor")]
        public Color AxisColor
        {
            // A bound group with no defined axis color reads back as Color.Empty, not the Black
            // default. If the group has a color but no worksheet, the conversion is skipped and
            // the value last stored in _axisColor is returned instead.
            get
            {
                if (sparklineGroup != null)
                {
                    if (sparklineGroup.AxisColor.IsNoDefinedColor())
                    {
                        return Color.Empty;
                    }
                    if (gcStorage != null)
                    {
                        // The engine's color data is resolved into a System.Drawing.Color against
                        // the owning workbook, which gcStorage supplies.
                        return sparklineGroup.AxisColor.ToDrawingColor(gcStorage.Worksheet.Workbook);
                    }
                }
                return this._axisColor;
            }
            set
            {
                // The comparison is against the getter, not the field. When bound, a value equal
                // to the group's current color is therefore ignored even if _axisColor differs,
                // and no event fires.
                if (this.AxisColor != value)
                {
                    this._axisColor = value;
                    if (sparklineGroup != null)
                    {
                        // The field is written before the group, so an unbound object keeps the
                        // value and a bound one mirrors it into the engine's color form.
                        sparklineGroup.AxisColor = value.ToColorData();
                    }
                    FireChanged("AxisColor");
                }
            }
        }
        /// <summary>
        /// Unbound defaults. Each color and number here matches the DefaultValue attribute on its
        /// property and the value its ShouldSerialize method compares against, so changing a
        /// default means changing all three places.
        /// </summary>
        Color _axisColor = Color.Black;
        Color _firstMarkerColor = Color.Aqua;
        string _formula = string.Empty;
        Color _highMarkerColor = Color.BlueViolet;
        Color _lastMarkerColor = Color.SpringGreen;
        double _lineWeight = 1;
        Color _lowMarkerColor = Color.Blue;
        Color _markersColor = Color.Brown;
        double _maxValue;
        double _minValue;
        Color _negativeColor = Color.Red;
        /// <summary>
        /// Three-argument FromArgb gives an opaque color: alpha 255, red 36, green 64, blue 98.
        /// </summary>
        Color _seriesColor = Color.FromArgb(36, 64, 98);

        /// <summary>
        /// Sets whether the horizontal axis contains data points that are aligned along a chronological scale.
        /// </summary>
        [DefaultValue(false), FpDescription("SparklineSetting.DateAxis")]
        public bool DateAxis
        {
            // Bound reads come from the group's IsDateAxis; _dateAxis only answers while unbound.
            // The bool and enum properties below follow the same read rule.
            get
            {
                if (sparklineGroup != null)
                {
                    return sparklineGroup.IsDateAxis;
                }
                return this._dateAxis;
            }
            set
            {
                // Turning DateAxis on matters to Formula, whose setter ignores assignments while
                // DateAxis is false, so DateAxis has to be set before Formula.
                if (DateAxis != value)
                {
                    _dateAxis = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.IsDateAxis = value;
                    }
                    FireChanged("DateAxis");
                }
            }
        }
        /// <summary>
        /// Boolean switches start false and empty cells start as gaps; these match the DefaultValue
        /// attributes and the ShouldSerialize checks.
        /// </summary>
        bool _dateAxis = false;
        EmptyValueStyle _displayEmptyAs = EmptyValueStyle.Gaps;
        bool _displayHidden = false;
        bool _displayXAxis = false;
        bool _showFirst = false;
        bool _showHigh = false;
        bool _showLast = false;
        bool _showLow = false;
        bool _showMarkers = false;
        bool _showNegative = false;
        bool _rightToLeft = false;

        /// <summary>
        /// Sets how empty cells are displayed on the sparkline.
        /// </summary>
        [DefaultValue(EmptyValueStyle.Gaps), FpDescription("SparklineSetting.DisplayEmptyCellsAs")]
        public EmptyValueStyle DisplayEmptyCellsAs
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // The cast relies on EmptyValueStyle and the engine's DisplayBlanksAs sharing
                    // numeric values; the setter casts the other way.
                    return (EmptyValueStyle)sparklineGroup.DisplayBlanksAs;
                }
                return this._displayEmptyAs;
            }
            set
            {
                if (DisplayEmptyCellsAs != value)
                {
                    _displayEmptyAs = value;
                    // Written through the ISparklineGroup interface rather than the class member,
                    // as DisplayHidden, LineWeight and SeriesColor also are.
                    if (sparklineGroup != null)
                    {
                        ((GrapeCity.Spreadsheet.ISparklineGroup)sparklineGroup).DisplayBlanksAs = (DisplayBlanksAs)value;
                    }
                    // The change is raised under the name DisplayEmptyValueStyle rather than
                    // DisplayEmptyCellsAs, so listeners have to match that exact string.
                    FireChanged("DisplayEmptyValueStyle");
                }
            }
        }


        /// <summary>
        /// Sets whether hidden rows and columns are plotted.
        /// </summary>
        [DefaultValue(false), FpDescription("SparklineSetting.DisplayHidden")]
        public bool DisplayHidden
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // While bound, the group decides whether hidden rows and columns are plotted;
                    // _displayHidden is only the unbound value.
                    return sparklineGroup.DisplayHidden;
                }
                return this._displayHidden;
            }
            set
            {
                if (DisplayHidden != value)
                {
                    this._displayHidden = value;
                    if (sparklineGroup != null)
                    {
                        ((GrapeCity.Spreadsheet.ISparklineGroup)sparklineGroup).DisplayHidden = value;
                    }
                    FireChanged("DisplayHidden");
                }
            }
        }


        /// <summary>
        /// Sets whether the sparkline displays the horizontal axis.
        /// </summary>
        [DefaultValue(false), FpDescription("SparklineSetting.DisplayXAxis")]
        public bool DisplayXAxis
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // Bound reads come from the group; the field keeps the last value written
                    // here, for use while unbound and by CopySettings callers.
                    return sparklineGroup.DisplayXAxis;
                }
                return this._displayXAxis;
            }
            set
            {
                if (DisplayXAxis != value)
                {
                    _displayXAxis = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.DisplayXAxis = value;
                    }
                    FireChanged("DisplayXAxis");
                }
            }
        }

        /// <summary>
        /// Sets whether the sparkline displays and emphasizes the first point.
        /// </summary>
        [DefaultValue(false), FpDescription("SparklineSetting.ShowFirst")]
        public bool ShowFirst
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // ShowFirst only switches the first-point marker; its color is
                    // FirstMarkerColor.
                    return sparklineGroup.ShowFirst;
                }
                return this._showFirst;
            }
            set
            {
                if (ShowFirst != value)
                {
                    _showFirst = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.ShowFirst = value;
                    }
                    FireChanged("ShowFirst");
                }
            }
        }

        /// <summary>
        /// Sets the color of the first point in the sparkline.
        /// </summary>
        [DefaultValue(typeof(Color), "Aqua"), FpDescription("SparklineSetting.FirstMarkerColor")]
        public Color FirstMarkerColor
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // Like AxisColor, an undefined color in a bound group reads as Color.Empty,
                    // and a group with no worksheet falls back to _firstMarkerColor.
                    if (sparklineGroup.FirstColor.IsNoDefinedColor())
                    {
                        return Color.Empty;
                    }
                    if (gcStorage != null)
                    {
                        return sparklineGroup.FirstColor.ToDrawingColor(gcStorage.Worksheet.Workbook);
                    }
                }
                return this._firstMarkerColor;
            }
            set
            {
                if (FirstMarkerColor != value)
                {
                    _firstMarkerColor = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.FirstColor = value.ToColorData();
                    }
                    FireChanged("FirstMarkerColor");
                }
            }
        }

        /// <summary>
        /// Returns the group's DateRange reference text, or an empty string when the group has no
        /// DateRange. The refersToR1C1 argument and the engine's reference style choose between the
        /// RefersToR1C1 text and the GetRefersTo(0, 0) text.
        /// </summary>
        internal static string GetFormulaText(GrapeCity.Spreadsheet.SparklineGroup group, GrapeCity.Spreadsheet.Worksheet ws, bool? refersToR1C1 = null)
        {
            var dr = group.DateRange;
            if (dr != null)
            {
                // Tracing the cases. With null, an R1C1 result needs a worksheet whose engine
                // reference style is not A1. With false, any non-null worksheet gives
                // RefersToR1C1. With true, the result is always GetRefersTo(0, 0). A null ws
                // always takes the else branch.
                if (ws != null && (refersToR1C1 != null || ws.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle != GrapeCity.Spreadsheet.ReferenceStyle.A1)
                    && (refersToR1C1 == null || !refersToR1C1.Value))
                {
                    return dr.RefersToR1C1;
                }
                else
                {
                    return dr.GetRefersTo(0, 0);
                }
            }
            // An empty result is what ShouldSerializeFormula treats as "no formula".
            return "";
        }

        /// <summary>
        /// Text of the reference the group's date range is built from. Reads give the group's
        /// DateRange text when the group is bound and has one; otherwise they give _formula.
        /// </summary>
        [DefaultValue(""), FpDescription("SparklineSetting.Formula")]
        public string Formula
        {
            get
            {
                // A bound group without a DateRange still reads back _formula, so a value stored
                // before binding stays visible.
                if (sparklineGroup != null && sparklineGroup.DateRange != null)
                {
                    return GetFormulaText(sparklineGroup, gcStorage?.Worksheet);
                }
                return this._formula;
            }
            set
            {
                // The assignment is accepted only when the text differs, DateAxis is already true,
                // and the value is not empty. Anything else is dropped silently: no exception and
                // no event. As a result, the setter can never clear the formula back to an empty
                // string.
                if (Formula != value && DateAxis && value != string.Empty)
                {
                    this._formula = value;
                    if (sparklineGroup != null)
                    {
                        // ModifyDateRange rebuilds the bound group's date range from the text;
                        // while unbound, only _formula holds it until ApplyToGroup passes it on.
                        sparklineGroup.ModifyDateRange(_formula);
                    }
                    // FormulaChanged is raised before PropertyChanged, so range listeners see the
                    // new formula first.
                    FireFormulaChanged();
                    FireChanged("Formula");
                }
            }
        }

        /// <summary>
        /// Sets whether the sparkline displays and emphasizes the point with the highest value.
        /// </summary>
        [DefaultValue(false), FpDescription("SparklineSetting.ShowHigh")]
        public bool ShowHigh
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // ShowHigh only switches the highest-point marker; HighMarkerColor supplies
                    // its color.
                    return sparklineGroup.ShowHigh;
                }
                return this._showHigh;
            }
            set
            {
                if (ShowHigh != value)
                {
                    _showHigh = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.ShowHigh = value;
                    }
                    FireChanged("ShowHigh");
                }
            }
        }

        /// <summary>
        /// Sets the color of the point with the highest value in the sparkline.
        /// </summary>
        [DefaultValue(typeof(Color), "BlueViolet"), FpDescription("SparklineSetting.HighMarkerColor")]
        public Color HighMarkerColor
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // Same resolution as the other marker colors: undefined reads as Color.Empty,
                    // and with no worksheet the field is returned.
                    if (sparklineGroup.HighColor.IsNoDefinedColor())
                    {
                        return Color.Empty;
                    }
                    if (gcStorage != null)
                    {
                        return sparklineGroup.HighColor.ToDrawingColor(gcStorage.Worksheet.Workbook);
                    }
                }
                return this._highMarkerColor;
            }
            set
            {
                if (HighMarkerColor != value)
                {
                    _highMarkerColor = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.HighColor = value.ToColorData();
                    }
                    FireChanged("HighMarkerColor");
                }
            }
        }

        /// <summary>
        /// Sets whether the sparkline displays and emphasizes the last point.
        /// </summary>
        [DefaultValue(false), FpDescription("SparklineSetting.ShowLast")]
        public bool ShowLast
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // While bound, this value comes from the group. ShouldSerializeShowLast reads
                    // _showLast instead, so the two can differ.
                    return sparklineGroup.ShowLast;
                }
                return this._showLast;
            }
            set
            {
                if (ShowLast != value)
                {
                    _showLast = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.ShowLast = value;
                    }
                    FireChanged("ShowLast");
                }
            }
        }

        /// <summary>
        /// Sets the color of the last point in the sparkline.
        /// </summary>
        [DefaultValue(typeof(Color), "SpringGreen"), FpDescription("SparklineSetting.LastMarkerColor")]
        public Color LastMarkerColor
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // Undefined last-point color in a bound group reads as Color.Empty rather than
                    // SpringGreen.
                    if (sparklineGroup.LastColor.IsNoDefinedColor())
                    {
                        return Color.Empty;
                    }
                    if (gcStorage != null)
                    {
                        return sparklineGroup.LastColor.ToDrawingColor(gcStorage.Worksheet.Workbook);
                    }
                }
                return this._lastMarkerColor;
            }
            set
            {
                if (LastMarkerColor != value)
                {
                    _lastMarkerColor = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.LastColor = value.ToColorData();
                    }
                    FireChanged("LastMarkerColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the line weight of the sparkline.
        /// </summary>
        [DefaultValue(1.0), FpDescription("SparklineSetting.LineWeight")]
        public double LineWeight
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // A bound group's weight is capped at 3 on read: a stored 4.5 reads as 3,
                    // while 0.75 passes unchanged. Unbound reads return _lineWeight as it is.
                    return Math.Min(3, (sparklineGroup.LineWeight));
                }
                return this._lineWeight;
            }
            set
            {
                // Accepted range is greater than 0 and at most 3. For example, 3 is accepted,
                // while 0, -1, 3.5 and NaN (which fails both comparisons) throw
                // ArgumentOutOfRangeException with LineWeight as the parameter name.
                if (0.0 < value && value <= 3.0)
                {
                    // The comparison uses the capped getter. If the group holds 4.5, setting 3 is
                    // treated as no change and nothing is written.
                    if (LineWeight != value)
                    {
                        SetLineWeight(value);
                        FireChanged("LineWeight");
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("LineWeight");
                }
            }
        }

        /// <summary>
        /// Stores the weight with no range check and no event. The binary deserializing constructor
        /// uses it because GetObjectData saves the group's raw, uncapped weight, which could be
        /// above 3.
        /// </summary>
        private void SetLineWeight(double value)
        {
            this._lineWeight = value;
            if (sparklineGroup != null)
            {
                ((GrapeCity.Spreadsheet.ISparklineGroup)this.sparklineGroup).LineWeight = value;
            }
        }

        /// <summary>
        /// Sets whether the sparkline displays and emphasizes the point with the lowest value.
        /// </summary>
        [DefaultValue(false), FpDescription("SparklineSetting.ShowLow")]
        public bool ShowLow
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // ShowLow only switches the lowest-point marker; its color is LowMarkerColor.
                    return sparklineGroup.ShowLow;
                }
                return this._showLow;
            }
            set
            {
                if (ShowLow != value)
                {
                    _showLow = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.ShowLow = value;
                    }
                    FireChanged("ShowLow");
                }
            }
        }

        /// <summary>
        /// Sets the color of the point with the lowest value in the sparkline.
        /// </summary>
        [DefaultValue(typeof(Color), "Blue"), FpDescription("SparklineSetting.LowMarkerColor")]
        public Color LowMarkerColor
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // Undefined low-point color in a bound group reads as Color.Empty, and a group
                    // without a worksheet falls back to _lowMarkerColor.
                    if (sparklineGroup.LowColor.IsNoDefinedColor())
                    {
                        return Color.Empty;
                    }
                    if (gcStorage != null)
                    {
                        return sparklineGroup.LowColor.ToDrawingColor(gcStorage.Worksheet.Workbook);
                    }
                }
                return this._lowMarkerColor;
            }
            set
            {
                if (LowMarkerColor != value)
                {
                    _lowMarkerColor = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.LowColor = value.ToColorData();
                    }
                    FireChanged("LowMarkerColor");
                }
            }
        }

        /// <summary>
        /// Sets the highest value on the vertical axis.
        /// </summary>
        [DefaultValue(0.0), FpDescription("SparklineSetting.ManualMax")]
        public double ManualMax
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // ManualMax is the fixed top of the vertical axis. Only the field default is
                    // 0; this class enforces no ordering against ManualMin.
                    return sparklineGroup.ManualMax;
                }
                return this._maxValue;
            }
            set
            {
                // Plain double inequality decides whether to write and raise ManualMax; a NaN
                // value never equals itself, so it is always written and raised.
                if (ManualMax != value)
                {
                    _maxValue = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.ManualMax = value;
                    }
                    FireChanged("ManualMax");
                }
            }
        }

        /// <summary>
        /// Sets the lowest value on the vertical axis.
        /// </summary>
        [DefaultValue(0.0), FpDescription("SparklineSetting.ManualMin")]
        public double ManualMin
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // ManualMin is the fixed bottom of the vertical axis; bound reads come
                    // straight from the group.
                    return sparklineGroup.ManualMin;
                }
                return this._minValue;
            }
            set
            {
                if (ManualMin != value)
                {
                    _minValue = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.ManualMin = value;
                    }
                    FireChanged("ManualMin");
                }
            }
        }

        /// <summary>
        /// Sets whether the sparkline displays and emphasizes markers.
        /// </summary>
        [DefaultValue(false), FpDescription("SparklineSetting.ShowMarkers")]
        public bool ShowMarkers
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // While bound, the group decides this. ShouldSerializeShowMarkers reads
                    // _showMarkers, not this getter.
                    return sparklineGroup.ShowMarkers;
                }
                return this._showMarkers;
            }
            set
            {
                if (ShowMarkers != value)
                {
                    _showMarkers = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.ShowMarkers = value;
                    }
                    FireChanged("ShowMarkers");
                }
            }
        }

        /// <summary>
        /// Sets the color of the markers in the sparkline.
        /// </summary>
        [DefaultValue(typeof(Color), "Brown"), FpDescription("SparklineSetting.MarkersColor")]
        public Color MarkersColor
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // Undefined markers color in a bound group reads as Color.Empty rather than
                    // Brown.
                    if (sparklineGroup.MarkersColor.IsNoDefinedColor())
                    {
                        return Color.Empty;
                    }
                    if (gcStorage != null)
                    {
                        return sparklineGroup.MarkersColor.ToDrawingColor(gcStorage.Worksheet.Workbook);
                    }
                }
                return this._markersColor;
            }
            set
            {
                if (MarkersColor != value)
                {
                    _markersColor = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.MarkersColor = value.ToColorData();
                    }
                    FireChanged("MarkersColor");
                }
            }
        }

        /// <summary>
        /// Sets the lowest and highest values are determined for each sparkline individually.
        /// </summary>
        [DefaultValue(SparklineAxisMinMax.Individual), FpDescription("SparklineSetting.MaxAxisType")]
        public SparklineAxisMinMax MaxAxisType
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // The cast relies on SparklineAxisMinMax and the engine's SparkScale sharing
                    // numeric values; the setter casts back the same way.
                    return (SparklineAxisMinMax)sparklineGroup.MaxAxisType;
                }
                return this._maxAxisType;
            }
            set
            {
                if (MaxAxisType != value)
                {
                    _maxAxisType = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.MaxAxisType = (SparkScale)value;
                    }
                    FireChanged("MaxAxisType");
                }
            }
        }
        /// <summary>
        /// Both axis types default to Individual, matching their attributes and ShouldSerialize
        /// checks.
        /// </summary>
        SparklineAxisMinMax _maxAxisType = SparklineAxisMinMax.Individual;

        /// <summary>
        /// Sets the lowest and highest values are determined for each sparkline individually.
        /// </summary>
        [DefaultValue(SparklineAxisMinMax.Individual), FpDescription("SparklineSetting.MinAxisType")]
        public SparklineAxisMinMax MinAxisType
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // Same numeric cast as MaxAxisType, applied to the minimum axis.
                    return (SparklineAxisMinMax)sparklineGroup.MinAxisType;
                }
                return this._minAxisType;
            }
            set
            {
                if (MinAxisType != value)
                {
                    _minAxisType = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.MinAxisType = (SparkScale)value;
                    }
                    FireChanged("MinAxisType");
                }
            }
        }
        SparklineAxisMinMax _minAxisType = SparklineAxisMinMax.Individual;

        /// <summary>
        /// Sets whether the sparkline displays and emphasizes the negative points.
        /// </summary>
        [DefaultValue(false), FpDescription("SparklineSetting.ShowNegative")]
        public bool ShowNegative
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // ShowNegative only switches highlighting of negative points; NegativeColor
                    // supplies the color.
                    return sparklineGroup.ShowNegative;
                }
                return this._showNegative;
            }
            set
            {
                if (ShowNegative != value)
                {
                    _showNegative = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.ShowNegative = value;
                    }
                    FireChanged("ShowNegative");
                }
            }
        }

        /// <summary>
        /// Sets the color of the negative points in the sparkline.
        /// </summary>
        [DefaultValue(typeof(Color), "Red"), FpDescription("SparklineSetting.NegativeColor")]
        public Color NegativeColor
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // Undefined negative color in a bound group reads as Color.Empty, and a group
                    // with no worksheet falls back to _negativeColor.
                    if (sparklineGroup.NegativeColor.IsNoDefinedColor())
                    {
                        return Color.Empty;
                    }
                    if (gcStorage != null)
                    {
                        return sparklineGroup.NegativeColor.ToDrawingColor(gcStorage.Worksheet.Workbook);
                    }
                }
                return this._negativeColor;
            }
            set
            {
                if (NegativeColor != value)
                {
                    _negativeColor = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.NegativeColor = value.ToColorData();
                    }
                    FireChanged("NegativeColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether plot points are plotted from right to left.
        /// </summary>
        [DefaultValue(false), FpDescription("SparklineSetting.RightToLeft")]
        public bool RightToLeft
        {
            get
            {
                if (sparklineGroup != null)
                {
                    // Bound reads come from the group's RightToLeft flag.
                    return sparklineGroup.RightToLeft;
                }
                return this._rightToLeft;
            }
            set
            {
                if (RightToLeft != value)
                {
                    _rightToLeft = value;
                    if (sparklineGroup != null)
                    {
                        sparklineGroup.RightToLeft = value;
                    }
                    FireChanged("RightToLeft");
                }
            }
        }


        /// <summary>
        /// Sets the color of the data points in the sparkline.
        /// </summary>
        [DefaultValue(typeof(Color), "36, 64, 98"), FpDescription("SparklineSetting.SeriesColor")]
        public Color SeriesColor
        {
            get
            {
                // This getter tests the group's Worksheet instead of gcStorage. A bound group with
                // no worksheet therefore returns _seriesColor even when its own color is
                // undefined.
                if (sparklineGroup != null && sparklineGroup.Worksheet != null)
                {
                    if (sparklineGroup.SeriesColor.IsNoDefinedColor())
                    {
                        return Color.Empty;
                    }
                    else
                    {
                        // The null-conditional passes a null workbook to the conversion if the
                        // worksheet's sparkline storage is null.
                        return (sparklineGroup.SeriesColor).ToDrawingColor(gcStorage?.Worksheet.Workbook);
                    }
                }
                return this._seriesColor;
            }
            set
            {
                if (SeriesColor != value)
                {
                    _seriesColor = value;
                    if (sparklineGroup != null)
                    {
                        ((GrapeCity.Spreadsheet.ISparklineGroup)sparklineGroup).SeriesColor = value.ToColorData();
                    }
                    FireChanged("SeriesColor");
                }
            }
        }

        /// <summary>
        /// Handlers are not saved: GetObjectData writes only setting values, and the field is
        /// marked NonSerialized.
        /// </summary>
        [NonSerialized]
        PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Notifies when a property is changed on this object.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized add and remove lock on this instance, so concurrent subscriptions do
            // not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _propertyChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _propertyChanged -= value;
            }
        }

        /// <summary>
        /// Fires when the source object is changed.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers, raising the change does nothing.
            if (_propertyChanged != null)
            {
                _propertyChanged(this, e);
            }
        }

        /// <summary>
        /// Notifies changes on the specified property.
        /// </summary>
        /// <param name="propertyName">The given property name.</param>
        protected virtual void FireChanged(string propertyName)
        {
            // Every setter funnels through here with its property name; subclasses can override it
            // to intercept changes.
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Initializes a new instance of the ExcelSparklineSetting class.
        /// </summary>
        public ExcelSparklineSetting()
        {
        }

        /// <summary>
        /// Binds to an existing engine group. The fields keep their defaults and are not filled
        /// from the group, so every read after this comes from the group.
        /// </summary>
        internal ExcelSparklineSetting(GrapeCity.Spreadsheet.SparklineGroup group)
        {
            sparklineGroup = group;
        }

        /// <summary>
        /// Gets whether the AxisColor property should be serialized.
        /// </summary>
        protected bool ShouldSerializeAxisColor()
        {
            // Designers find these ShouldSerialize methods by name. Each one compares the
            // effective, possibly group-backed value with the default. System.Drawing.Color
            // equality also compares known-color identity, so a color read back from the group
            // that merely has black's ARGB value is still reported as non-default.
            return this.AxisColor != Color.Black;
        }

        /// <summary>
        /// Gets whether the DateAxis property should be serialized.
        /// </summary>
        protected bool ShouldSerializeDateAxis()
        {
            // Booleans default to false, so true means "serialize".
            return this.DateAxis;
        }

        /// <summary>
        /// Gets whether the DisplayEmptyCellsAs property should be serialized.
        /// </summary>
        protected bool ShouldSerializeDisplayEmptyCellsAs()
        {
            return this.DisplayEmptyCellsAs != EmptyValueStyle.Gaps;
        }

        /// <summary>
        /// Gets whether the DisplayHidden property should be serialized.
        /// </summary>
        protected bool ShouldSerializeDisplayHidden()
        {
            return this.DisplayHidden;
        }

        /// <summary>
        /// Gets whether the DisplayXAxis property should be serialized.
        /// </summary>
        protected bool ShouldSerializeDisplayXAxis()
        {
            return this.DisplayXAxis;
        }

        /// <summary>
        /// Gets whether the ShowFirst property should be serialized.
        /// </summary>
        protected bool ShouldSerializeShowFirst()
        {
            return this.ShowFirst;
        }

        /// <summary>
        /// Gets whether the FirstMarkerColor property should be serialized.
        /// </summary>
        protected bool ShouldSerializeFirstMarkerColor()
        {
            return FirstMarkerColor != Color.Aqua;
        }

        /// <summary>
        /// Empty or null formula text means there is nothing to persist.
        /// </summary>
        protected bool ShouldSerializeFormula()
        {
            return !string.IsNullOrEmpty(this.Formula);
        }

        /// <summary>
        /// Gets whether the ShowHigh property should be serialized.
        /// </summary>
        protected bool ShouldSerializeShowHigh()
        {
            return this.ShowHigh;
        }

        /// <summary>
        /// Gets whether the HighMarkerColor property should be serialized.
        /// </summary>
        protected bool ShouldSerializeHighMarkerColor()
        {
            return HighMarkerColor != Color.BlueViolet;
        }

        /// <summary>
        /// Gets whether the ShowLast property should be serialized.
        /// </summary>
        protected bool ShouldSerializeShowLast()
        {
            // Reads the field, not ShowLast, so when bound this reports the last value set through
            // this object rather than the group's flag.
            return this._showLast;
        }

        /// <summary>
        /// Gets whether the LastMarkerColor property should be serialized.
        /// </summary>
        protected bool ShouldSerializeLastMarkerColor()
        {
            return LastMarkerColor != Color.SpringGreen;
        }

        /// <summary>
        /// Gets whether the LineWeight property should be serialized.
        /// </summary>
        protected bool ShouldSerializeLineWeight()
        {
            // The compared value is the capped getter, so a group weight of 4.5 reads as 3 and is
            // reported as non-default.
            return LineWeight != 1;
        }

        /// <summary>
        /// Gets whether the ShowLow property should be serialized.
        /// </summary>
        protected bool ShouldSerializeShowLow()
        {
            return this.ShowLow;
        }

        /// <summary>
        /// Gets whether the LowMarkerColor property should be serialized.
        /// </summary>
        protected bool ShouldSerializeLowMarkerColor()
        {
            return LowMarkerColor != Color.Blue;
        }

        /// <summary>
        /// Gets whether the ManualMax property should be serialized.
        /// </summary>
        protected bool ShouldSerializeManualMax()
        {
            // Zero is the default for both manual axis bounds.
            return ManualMax != 0;
        }


        /// <summary>
        /// Gets whether the ManualMin property should be serialized.
        /// </summary>
        protected bool ShouldSerializeManualMin()
        {
            return ManualMin != 0;
        }

        /// <summary>
        /// Gets whether the ShowMarkers property should be serialized.
        /// </summary>
        protected bool ShouldSerializeShowMarkers()
        {
            // Reads _showMarkers directly, like ShouldSerializeShowLast, rather than the
            // group-backed getter.
            return this._showMarkers;
        }

        /// <summary>
        /// Gets whether the MarkersColor property should be serialized.
        /// </summary>
        protected bool ShouldSerializeMarkersColor()
        {
            return MarkersColor != Color.Brown;
        }

        /// <summary>
        /// Gets whether the MaxAxisType property should be serialized.
        /// </summary>
        protected bool ShouldSerializeMaxAxisType()
        {
            return this.MaxAxisType != SparklineAxisMinMax.Individual;
        }

        /// <summary>
        /// Gets whether the MinAxisType property should be serialized.
        /// </summary>
        protected bool ShouldSerializeMinAxisType()
        {
            return this.MinAxisType != SparklineAxisMinMax.Individual;
        }

        /// <summary>
        /// Gets whether the ShowNegative property should be serialized.
        /// </summary>
        protected bool ShouldSerializeShowNegative()
        {
            return this.ShowNegative;
        }

        /// <summary>
        /// Gets whether the NegativeColor property should be serialized.
        /// </summary>
        protected bool ShouldSerializeNegativeColor()
        {
            return NegativeColor != Color.Red;
        }

        /// <summary>
        /// Gets whether the RightToLeft property should be serialized.
        /// </summary>
        protected bool ShouldSerializeRightToLeft()
        {
            return this.RightToLeft;
        }


        /// <summary>
        /// Gets whether the SeriesColor property should be serialized.
        /// </summary>
        protected bool ShouldSerializeSeriesColor()
        {
            // Built from the same three components as the _seriesColor default, so an unchanged
            // unbound value compares equal.
            return SeriesColor != Color.FromArgb(36, 64, 98);
        }

        #region Deserialize
        /// <summary>
        /// Deserialize the Binary Stream to the ExcelSparklineSetting object.
        /// </summary>
        /// <param name="info">The SerializationInfo.</param>
        /// <param name="context">The Streaming Context.</param>
        protected ExcelSparklineSetting(SerializationInfo info, StreamingContext context)
        {
            // Values are assigned through the public setters, running the same change checks.
            // sparklineGroup is still null here, so only fields are written, and no handlers are
            // attached yet. A missing key makes GetValue throw SerializationException, so these
            // names must match GetObjectData.
            AxisColor = (Color)info.GetValue("AxisColor", typeof(Color));
            // DateAxis is restored before Formula because the Formula setter drops text while
            // DateAxis is false. A saved formula with DateAxis false is therefore lost.
            DateAxis = (bool)info.GetValue("DateAxis", typeof(bool));
            DisplayEmptyCellsAs = (EmptyValueStyle)info.GetValue("DisplayEmptyCellsAs", typeof(EmptyValueStyle));
            DisplayHidden = (bool)info.GetValue("DisplayHidden", typeof(bool));
            DisplayXAxis = (bool)info.GetValue("DisplayXAxis", typeof(bool));
            FirstMarkerColor = (Color)info.GetValue("FirstMarkerColor", typeof(Color));
            Formula = (string)info.GetValue("Formula", typeof(string));
            HighMarkerColor = (Color)info.GetValue("HighMarkerColor", typeof(Color));
            LastMarkerColor = (Color)info.GetValue("LastMarkerColor", typeof(Color));
            // Uses SetLineWeight rather than the property, so a stored raw weight above 3 is
            // accepted instead of throwing.
            SetLineWeight((double)info.GetValue("LineWeight", typeof(double)));
            LowMarkerColor = (Color)info.GetValue("LowMarkerColor", typeof(Color));
            MarkersColor = (Color)info.GetValue("MarkersColor", typeof(Color));
            ManualMax = (double)info.GetValue("ManualMax", typeof(double));
            ManualMin = (double)info.GetValue("ManualMin", typeof(double));
            MaxAxisType = (SparklineAxisMinMax)info.GetValue("MaxAxisType", typeof(SparklineAxisMinMax));
            MinAxisType = (SparklineAxisMinMax)info.GetValue("MinAxisType", typeof(SparklineAxisMinMax));
            NegativeColor = (Color)info.GetValue("NegativeColor", typeof(Color));
            RightToLeft = (bool)info.GetValue("RightToLeft", typeof(bool));
            SeriesColor = (Color)info.GetValue("SeriesColor", typeof(Color));
            ShowFirst = (bool)info.GetValue("ShowFirst", typeof(bool));
            ShowHigh = (bool)info.GetValue("ShowHigh", typeof(bool));
            ShowLast = (bool)info.GetValue("ShowLast", typeof(bool));
            ShowLow = (bool)info.GetValue("ShowLow", typeof(bool));
            ShowMarkers = (bool)info.GetValue("ShowMarkers", typeof(bool));
            ShowNegative = (bool)info.GetValue("ShowNegative", typeof(bool));
        }
        #endregion

        /// <summary>
        /// Copies another setting's effective values, read through its getters (so group-backed and
        /// capped), straight into this object's fields. The setters are bypassed, so no events
        /// fire, no range check runs, the DateAxis rule for Formula is skipped, and nothing is
        /// written to this object's bound group.
        /// </summary>
        internal void CopySettings(ExcelSparklineSetting setting)
        {
            _axisColor = setting.AxisColor;
            _dateAxis = setting.DateAxis;
            _displayEmptyAs = setting.DisplayEmptyCellsAs;
            _displayHidden = setting.DisplayHidden;
            _displayXAxis = setting.DisplayXAxis;
            _firstMarkerColor = setting.FirstMarkerColor;
            _formula = setting.Formula;
            _highMarkerColor = setting.HighMarkerColor;
            _lastMarkerColor = setting.LastMarkerColor;
            _lineWeight = setting.LineWeight;
            _lowMarkerColor = setting.LowMarkerColor;
            _markersColor = setting.MarkersColor;
            _maxValue = setting.ManualMax;
            _minValue = setting.ManualMin;
            _maxAxisType = setting.MaxAxisType;
            _minAxisType = setting.MinAxisType;
            _negativeColor = setting.NegativeColor;
            _rightToLeft = setting.RightToLeft;
            _seriesColor = setting.SeriesColor;
            _showFirst = setting.ShowFirst;
            _showHigh = setting.ShowHigh;
            _showLast = setting.ShowLast;
            _showLow = setting.ShowLow;
            _showMarkers = setting.ShowMarkers;
            _showNegative = setting.ShowNegative;
        }

        /// <summary>
        /// Maps an XML element name to its PropertyKey using exact, case-sensitive matches. Any
        /// other name gives None, so Deserialize ignores that element's text.
        /// </summary>
        private PropertyKey GetEnum(string type)
        {
            if (type.Equals("AxisColor"))
            {
                return PropertyKey.AxisColor2;
            }
            else if (type.Equals("DateAxis"))
            {
                return PropertyKey.DateAxis2;
            }
            else if (type.Equals("DisplayEmptyCellsAs"))
            {
                return PropertyKey.DisplayEmptyCellsAs2;
            }
            else if (type.Equals("DisplayHidden"))
            {
                return PropertyKey.DisplayHidden2;
            }
            else if (type.Equals("DisplayXAxis"))
            {
                return PropertyKey.DisplayXAxis2;
            }
            else if (type.Equals("FirstMarkerColor"))
            {
                return PropertyKey.FirstMarkerColor2;
            }
            else if (type.Equals("Formula"))
            {
                return PropertyKey.Formula3;
            }
            else if (type.Equals("HighMarkerColor"))
            {
                return PropertyKey.HighMarkerColor2;
            }
            else if (type.Equals("LastMarkerColor"))
            {
                return PropertyKey.LastMarkerColor2;
            }
            else if (type.Equals("LowMarkerColor"))
            {
                return PropertyKey.LowMarkerColor2;
            }
            else if (type.Equals("MarkersColor"))
            {
                return PropertyKey.MarkersColor2;
            }
            else if (type.Equals("ManualMax"))
            {
                return PropertyKey.ManualMax2;
            }
            else if (type.Equals("ManualMin"))
            {
                return PropertyKey.ManualMin2;
            }
            else if (type.Equals("MaxAxisType"))
            {
                return PropertyKey.MaxAxisType2;
            }
            else if (type.Equals("MinAxisType"))
            {
                return PropertyKey.MinAxisType2;
            }
            else if (type.Equals("NegativeColor"))
            {
                return PropertyKey.NegativeColor2;
            }
            else if (type.Equals("RightToLeft"))
            {
                return PropertyKey.RightToLeft2;
            }
            else if (type.Equals("SeriesColor"))
            {
                return PropertyKey.SeriesColor2;
            }
            else if (type.Equals("ShowFirst"))
            {
                return PropertyKey.ShowFirst2;
            }
            else if (type.Equals("ShowLast"))
            {
                return PropertyKey.ShowLast2;
            }
            else if (type.Equals("ShowHigh"))
            {
                return PropertyKey.ShowHigh2;
            }
            else if (type.Equals("ShowLow"))
            {
                return PropertyKey.ShowLow2;
            }
            else if (type.Equals("ShowNegative"))
            {
                return PropertyKey.ShowNegative2;
            }
            else if (type.Equals("LineWeight"))
            {
                return PropertyKey.LineWeight2;
            }
            else if (type.Equals("ShowMarkers"))
            {
                return PropertyKey.ShowMarkers2;
            }
            else
            {
                return PropertyKey.None;
            }
        }

        #region ISerializeSupport Implementation
        /// <summary>
        /// Serializes the ExcelSparklineSetting object to the given Xml Text Writer.
        /// </summary>
        /// <param name="w">The Xml Text Writer.</param>
        /// <returns>The boolean value that refers whether the Serialization is performed successfully(true) or not(false).</returns>
        public bool Serialize(XmlTextWriter w)
        {
            // Writes one child element per property, in a fixed order, whether or not the value is
            // default. No enclosing element is written here. Colors go through ColorConverter with
            // the invariant culture. Booleans, enums and doubles use ToString().
            ColorConverter color = new ColorConverter();
            w.WriteElementString("AxisColor", color.ConvertToString(null, CultureInfo.InvariantCulture, AxisColor));
            // DateAxis is written before Formula so that reading the elements back in order turns
            // DateAxis on before the Formula setter checks it.
            w.WriteElementString("DateAxis", DateAxis.ToString());
            w.WriteElementString("DisplayEmptyCellsAs", DisplayEmptyCellsAs.ToString());            
            w.WriteElementString("DisplayHidden", DisplayHidden.ToString());
            w.WriteElementString("DisplayXAxis", DisplayXAxis.ToString());
            w.WriteElementString("FirstMarkerColor", color.ConvertToString(null, CultureInfo.InvariantCulture, FirstMarkerColor));
            w.WriteElementString("Formula", this.Formula);
            w.WriteElementString("HighMarkerColor", color.ConvertToString(null, CultureInfo.InvariantCulture, HighMarkerColor));
            w.WriteElementString("LastMarkerColor", color.ConvertToString(null, CultureInfo.InvariantCulture, LastMarkerColor));
            w.WriteElementString("LineWeight", LineWeight.ToString());
            w.WriteElementString("LowMarkerColor", color.ConvertToString(null, CultureInfo.InvariantCulture, LowMarkerColor));
            w.WriteElementString("MarkersColor", color.ConvertToString(null, CultureInfo.InvariantCulture, MarkersColor));
            w.WriteElementString("ManualMax", ManualMax.ToString());
            w.WriteElementString("ManualMin", ManualMin.ToString());            
            w.WriteElementString("MaxAxisType", MaxAxisType.ToString());
            w.WriteElementString("MinAxisType", MinAxisType.ToString());
            w.WriteElementString("NegativeColor", color.ConvertToString(null, CultureInfo.InvariantCulture, NegativeColor));
            w.WriteElementString("RightToLeft", RightToLeft.ToString());
            w.WriteElementString("SeriesColor", color.ConvertToString(null, CultureInfo.InvariantCulture, SeriesColor));
            w.WriteElementString("ShowFirst", ShowFirst.ToString());
            w.WriteElementString("ShowHigh", ShowHigh.ToString());
            w.WriteElementString("ShowLow", ShowLow.ToString());
            w.WriteElementString("ShowLast", ShowLast.ToString());
            w.WriteElementString("ShowNegative", ShowNegative.ToString());
            w.WriteElementString("ShowMarkers", ShowMarkers.ToString());
            // Always reports success; writer exceptions propagate to the caller.
            return true;
        }

        /// <summary>
        /// Deserializes an XML stream that represents a ExcelSparklineSetting object.
        /// </summary>
        /// <param name="r">The XmlNodeReader to deserialize.</param>
        /// <returns>The boolean value that refers whether the Deserialization is performed successfully(true) or not(false).</returns>
        public bool Deserialize(XmlNodeReader r)
        {
            // Works as a small state machine. An element start records which property is current,
            // a text node applies its value through the public setter, and a matching end element
            // clears the state. The loop runs until r.Read() returns false, so it consumes every
            // following node the reader yields, not only this setting's elements.
            PropertyKey sparklineSettingEnum = PropertyKey.None;
            ColorConverter color = new ColorConverter();
            while (r.Read())
            {
                XmlNodeType xnt = r.NodeType;
                switch (xnt)
                {
                    case XmlNodeType.Element:
                        // Unknown or nested element names set the key to None, so their text falls
                        // to the default case and is ignored.
                        sparklineSettingEnum = GetEnum(r.Name);
                        break;
                    case XmlNodeType.Text:
                        switch (sparklineSettingEnum)
                        {
                            case PropertyKey.AxisColor2:
                                AxisColor = (Color)color.ConvertFromInvariantString(r.Value);
                                break;
                            case PropertyKey.DateAxis2:
                                DateAxis = Convert.ToBoolean(r.Value);
                                break;
                            case PropertyKey.DisplayEmptyCellsAs2:
                                // Only the exact names written by EmptyValueStyle.ToString() are
                                // recognized; any other text leaves the property unchanged.
                                if (r.Value.Equals("Connect"))
                                {
                                    DisplayEmptyCellsAs = EmptyValueStyle.Connect;
                                }
                                else if (r.Value.Equals("Gaps"))
                                {
                                    DisplayEmptyCellsAs = EmptyValueStyle.Gaps;
                                }
                                else if (r.Value.Equals("Zero"))
                                {
                                    DisplayEmptyCellsAs = EmptyValueStyle.Zero;
                                }
                                break;
                            case PropertyKey.DisplayHidden2:
                                DisplayHidden = Convert.ToBoolean(r.Value);
                                break;
                            case PropertyKey.DisplayXAxis2:
                                DisplayXAxis = Convert.ToBoolean(r.Value);
                                break;
                            case PropertyKey.FirstMarkerColor2:
                                FirstMarkerColor = (Color)color.ConvertFromInvariantString(r.Value);
                                break;
                            case PropertyKey.Formula3:
                                // Goes through the Formula setter, so the text is kept only if a
                                // DateAxis element with True has already been read.
                                this.Formula = r.Value;
                                break;
                            case PropertyKey.HighMarkerColor2:
                                HighMarkerColor = (Color)color.ConvertFromInvariantString(r.Value);
                                break;
                            case PropertyKey.LastMarkerColor2:
                                LastMarkerColor = (Color)color.ConvertFromInvariantString(r.Value);
                                break;
                            case PropertyKey.LineWeight2:
                                // Unlike the binary path, this uses the public setter, so a stored
                                // weight outside greater-than-0 and at-most-3 throws
                                // ArgumentOutOfRangeException.
                                LineWeight = Convert.ToDouble(r.Value);
                                break;
                            case PropertyKey.LowMarkerColor2:
                                LowMarkerColor = (Color)color.ConvertFromInvariantString(r.Value);
                                break;
                            case PropertyKey.MarkersColor2:
                                MarkersColor = (Color)color.ConvertFromInvariantString(r.Value);
                                break;
                            case PropertyKey.ManualMax2:
                                ManualMax = Convert.ToDouble(r.Value);
                                break;
                            case PropertyKey.ManualMin2:
                                ManualMin = Convert.ToDouble(r.Value);
                                break;
                            case PropertyKey.MaxAxisType2:
                                // As with DisplayEmptyCellsAs, only the three exact enum names are
                                // accepted; anything else keeps the current axis type.
                                if (r.Value.Equals("Individual"))
                                {
                                    MaxAxisType = SparklineAxisMinMax.Individual;
                                }
                                else if (r.Value.Equals("Group"))
                                {
                                    MaxAxisType = SparklineAxisMinMax.Group;
                                }
                                else if (r.Value.Equals("Custom"))
                                {
                                    MaxAxisType = SparklineAxisMinMax.Custom;
                                }
                                break;
                            case PropertyKey.MinAxisType2:
                                if (r.Value.Equals("Individual"))
                                {
                                    MinAxisType = SparklineAxisMinMax.Individual;
                                }
                                else if (r.Value.Equals("Group"))
                                {
                                    MinAxisType = SparklineAxisMinMax.Group;
                                }
                                else if (r.Value.Equals("Custom"))
                                {
                                    MinAxisType = SparklineAxisMinMax.Custom;
                                }
                                break;
                            case PropertyKey.NegativeColor2:
                                NegativeColor = (Color)color.ConvertFromInvariantString(r.Value);
                                break;
                            case PropertyKey.RightToLeft2:
                                RightToLeft = Convert.ToBoolean(r.Value);
                                break;
                            case PropertyKey.SeriesColor2:
                                SeriesColor = (Color)color.ConvertFromInvariantString(r.Value);
                                break;
                            case PropertyKey.ShowFirst2:
                                ShowFirst = Convert.ToBoolean(r.Value);
                                break;
                            case PropertyKey.ShowHigh2:
                                ShowHigh = Convert.ToBoolean(r.Value);
                                break;
                            case PropertyKey.ShowLast2:
                                ShowLast = Convert.ToBoolean(r.Value);
                                break;
                            case PropertyKey.ShowLow2:
                                ShowLow = Convert.ToBoolean(r.Value);
                                break;
                            case PropertyKey.ShowMarkers2:
                                ShowMarkers = Convert.ToBoolean(r.Value);
                                break;
                            case PropertyKey.ShowNegative2:
                                ShowNegative = Convert.ToBoolean(r.Value);
                                break;
                            default:
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // The key is cleared only when the closing element matches the current
                        // one. An element with no text, such as an empty Formula, therefore leaves
                        // its property unchanged.
                        if (sparklineSettingEnum == GetEnum(r.Name))
                        {
                            if (sparklineSettingEnum != PropertyKey.None)
                            {
                                sparklineSettingEnum = PropertyKey.None;
                            }
                        }
                        break;
                }
            }
            return true;
        }
        #endregion

        #region ISheetCellRangeSupport Members

        /// <summary>
        /// Nothing in this class sets _referenceError, so this reads false.
        /// </summary>
        [Browsable(false)]
        public bool ReferenceError
        {
            get { return _referenceError; }
        }

        [NonSerialized]
        bool _referenceError = false;
        /// <summary>
        /// Does nothing for this setting.
        /// </summary>
        public void ReLoadFormula(RalraNo spread, SheetView ownerSheetView)
        {
        }

        /// <summary>
        /// Converts the bound group's date range reference into a model CellRange of row, column,
        /// row count and column count. For example, a range starting at row 2, column 1 and
        /// spanning 1 row by 10 columns gives CellRange(2, 1, 1, 10). Returns null when there is no
        /// DateRange. sparklineGroup must be bound, because it is dereferenced without a check.
        /// </summary>
        internal FarPoint.Win.Spread.Model.CellRange GetCellRange()
        {
            var dr = this.sparklineGroup.DateRange;
            if (dr != null)
            {
                var r = dr.Reference.Range;
                return new FarPoint.Win.Spread.Model.CellRange(r.Row, r.Column, r.RowCount, r.ColumnCount);
            }
            return null;
        }

        /// <summary>
        /// FormulaChanged subscribers are not saved, for the same reason as PropertyChanged.
        /// </summary>
        [NonSerialized]
        ReloadSheetCellRangeEventHandler _ReloadSheetCellRangeEventHandlerEvent;
        /// <summary>
        /// Occurs when the formula changes.
        /// </summary>
        public event ReloadSheetCellRangeEventHandler FormulaChanged
        {
            // Locked on the instance, like PropertyChanged.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _ReloadSheetCellRangeEventHandlerEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _ReloadSheetCellRangeEventHandlerEvent -= value;
            }
        }

        /// <summary>
        /// Invokes FormulaChanged subscribers, if any, with this object as sender.
        /// </summary>
        internal virtual void RaiseFormulaChanged(ReloadSheetCellRangeFormulaEventArgs e)
        {
            if (_ReloadSheetCellRangeEventHandlerEvent != null)
                _ReloadSheetCellRangeEventHandlerEvent(this, e);
        }

        /// <summary>
        /// Raises the FormulaChanged event.
        /// </summary>
        protected internal virtual void FireFormulaChanged()
        {
            // The Formula setter calls this after a new formula is accepted; the args carry this
            // setting.
            ReloadSheetCellRangeFormulaEventArgs args = new ReloadSheetCellRangeFormulaEventArgs(this);
            RaiseFormulaChanged(args);
        }
        #endregion

        #region Updated
        /// <summary>
        /// Handlers of the Updated event.
        /// </summary>
        [NonSerialized]
        EventHandler _eventUpdate;
        /// <summary>
        /// Occurs when the setting is updated.
        /// </summary>
        public event EventHandler Updated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _eventUpdate += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _eventUpdate -= value;
            }
        }

        /// <summary>
        /// Raises the Updated event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnUpdated(EventArgs e)
        {
            // With no subscribers, raising Updated does nothing.
            if (_eventUpdate != null)
            {
                _eventUpdate(this, e);
            }
        }

        /// <summary>
        /// Fires event updated
        /// </summary>
        protected virtual void FireUpdated()
        {
            // Raises Updated with empty event data; subclasses can call or override it.
            this.OnUpdated(EventArgs.Empty);
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Serializes the object using the specified SerializationInfo and ObjectStreamingContext object.
        /// </summary>
        /// <param name="info">The SerializationInfo.</param>
        /// <param name="context">The StreamingContext.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes every setting under the key names the deserializing constructor reads; a key
            // renamed here must be renamed there too.
            info.AddValue("AxisColor", this.AxisColor, typeof(Color));
            info.AddValue("DateAxis", DateAxis);
            info.AddValue("DisplayEmptyCellsAs", DisplayEmptyCellsAs);
            info.AddValue("DisplayHidden", DisplayHidden);
            info.AddValue("DisplayXAxis", DisplayXAxis);
            info.AddValue("FirstMarkerColor", FirstMarkerColor, typeof(Color));
            // When bound, the formula is taken with refersToR1C1 false, which gives RefersToR1C1
            // text whenever the worksheet is known. When unbound, _formula is stored as it is.
            info.AddValue("Formula", this.sparklineGroup != null ? GetFormulaText(this.sparklineGroup, gcStorage?.Worksheet, false) : this._formula);
            info.AddValue("HighMarkerColor", HighMarkerColor, typeof(Color));
            info.AddValue("LastMarkerColor", LastMarkerColor, typeof(Color));
            // Stores the group's raw weight rather than the capped getter, which is why the
            // deserializing constructor uses SetLineWeight.
            info.AddValue("LineWeight", this.sparklineGroup != null ? this.sparklineGroup.LineWeight : this._lineWeight);
            info.AddValue("LowMarkerColor", LowMarkerColor, typeof(Color));
            info.AddValue("MarkersColor", MarkersColor, typeof(Color));
            info.AddValue("ManualMax", ManualMax);
            info.AddValue("ManualMin", ManualMin);
            info.AddValue("MaxAxisType", this.MaxAxisType);
            info.AddValue("MinAxisType", this.MinAxisType);
            info.AddValue("NegativeColor", NegativeColor, typeof(Color));
            info.AddValue("RightToLeft", RightToLeft);
            info.AddValue("SeriesColor", SeriesColor, typeof(Color));
            info.AddValue("ShowFirst", ShowFirst);
            info.AddValue("ShowHigh", ShowHigh);
            info.AddValue("ShowLast", ShowLast);
            info.AddValue("ShowLow", ShowLow);
            info.AddValue("ShowMarkers", ShowMarkers);
            info.AddValue("ShowNegative", ShowNegative);
        }
        #endregion

        #region Clone
        /// <summary>
        /// Creates a new ExcelSparklineSetting object that is a copy of the current instance.
        /// </summary>
        /// <returns>The cloned object.</returns>
        public Object Clone()
        {            
            // Shallow copy. The clone shares the same sparklineGroup, so a setter on either writes
            // into the same group. The event delegate fields are copied too, so subscribers of the
            // original also receive the clone's notifications.
            return MemberwiseClone();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Does nothing; this object holds no resources.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        /// <summary>
        /// SparklineType.Invalid means any type is acceptable, so this returns the bound group or
        /// builds and binds one.
        /// </summary>
        internal GrapeCity.Spreadsheet.SparklineGroup GetSparklineGroup()
        {
            return GetSparklineGroupOfType(SparklineType.Invalid, null);
        }

        /// <summary>
        /// Returns the bound group when ws is null or matches its worksheet and the requested type
        /// fits: Invalid accepts any type, Column needs Column, Winloss needs WinLoss, and any
        /// other request needs Line. Otherwise it builds a new group from the current values. For
        /// example, asking a bound Line group for Column returns a fresh group that stays unbound
        /// here.
        /// </summary>
        internal GrapeCity.Spreadsheet.SparklineGroup GetSparklineGroupOfType(SparklineType type, GrapeCity.Spreadsheet.Worksheet ws = null)
        {
            if (this.sparklineGroup != null)
            {
                if (ws == null || this.sparklineGroup.Worksheet == ws)
                {
                    if (type == SparklineType.Invalid)
                    {
                        return this.sparklineGroup;
                    }
                    switch (type)
                    {
                        case SparklineType.Column:
                            if (this.sparklineGroup.Type == GrapeCity.Spreadsheet.SparkType.Column)
                            {
                                return this.sparklineGroup;
                            }
                            break;
                        case SparklineType.Winloss:
                            if (this.sparklineGroup.Type == GrapeCity.Spreadsheet.SparkType.WinLoss)
                            {
                                return this.sparklineGroup;
                            }
                            break;
                        default:
                            if (this.sparklineGroup.Type == GrapeCity.Spreadsheet.SparkType.Line)
                            {
                                return this.sparklineGroup;
                            }
                            break;
                    }
                }
            }
            // The new group receives every current value through ApplyToGroup. When a group is
            // already bound, those values are read from that bound group.
            GrapeCity.Spreadsheet.SparklineGroup group = new GrapeCity.Spreadsheet.SparklineGroup(null);
            ApplyToGroup(group);
            // Binds the new group only when nothing was bound; otherwise the caller gets an
            // independent group.
            if (this.sparklineGroup == null)
            {
                this.sparklineGroup = group;
            }
            return group;
        }

        /// <summary>
        /// Pushes every effective setting into the given group. LineWeight is the capped getter
        /// value. IsDateAxis is set before the date range is rebuilt. The formula is applied only
        /// when non-empty, and unlike the Formula setter it does not require DateAxis to be true.
        /// </summary>
        internal void ApplyToGroup(GrapeCity.Spreadsheet.SparklineGroup group)
        {
            group.AxisColor = AxisColor.ToColorData();
            group.IsDateAxis = DateAxis;
            group.DisplayBlanksAs = (DisplayBlanksAs)DisplayEmptyCellsAs;
            group.DisplayHidden = DisplayHidden;
            group.DisplayXAxis = DisplayXAxis;
            group.SeriesColor = SeriesColor.ToColorData();
            group.ShowFirst = ShowFirst;
            group.FirstColor = FirstMarkerColor.ToColorData();
            group.ShowHigh = ShowHigh;
            group.HighColor = HighMarkerColor.ToColorData();
            group.ShowLast = ShowLast;
            group.LastColor = LastMarkerColor.ToColorData();
            group.ShowLow = ShowLow;
            group.LowColor = LowMarkerColor.ToColorData();
            group.ShowNegative = ShowNegative;
            group.NegativeColor = NegativeColor.ToColorData();
            group.ShowMarkers = ShowMarkers;
            group.MarkersColor = MarkersColor.ToColorData();
            group.LineWeight = LineWeight;
            group.ManualMax = ManualMax;
            group.ManualMin = ManualMin;
            group.MaxAxisType = (SparkScale)MaxAxisType;
            group.MinAxisType = (SparkScale)MinAxisType;
            group.RightToLeft = RightToLeft;
            var formula = Formula;
            if (!string.IsNullOrEmpty(formula))
            {
                group.ModifyDateRange(formula);
            }
        }
        /// <summary>
        /// Keys used only by GetEnum and Deserialize while reading XML. None is -1 and the others
        /// count up from 0 in declaration order. The enum is private and its values are never
        /// written out, so reordering it changes no stored data.
        /// </summary>
        private enum PropertyKey
        {
            None = -1, AxisColor2, DateAxis2, DisplayEmptyCellsAs2, DisplayHidden2, DisplayXAxis2, FirstMarkerColor2,
            Formula3, HighMarkerColor2, LastMarkerColor2, LineWeight2, LowMarkerColor2, MarkersColor2, ManualMax2, ManualMin2,
            MaxAxisType2, MinAxisType2, NegativeColor2, RightToLeft2, SeriesColor2, ShowFirst2, ShowLast2, ShowLow2, ShowHigh2,
            ShowNegative2, ShowMarkers2
        }
    }
}
