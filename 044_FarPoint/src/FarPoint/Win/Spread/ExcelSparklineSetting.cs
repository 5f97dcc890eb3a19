/*
 * Holds the display options of an Excel-style sparkline (colors, point and marker visibility, axis
 * scaling, line weight, blank handling and a date-range formula) and mirrors them onto a GrapeCity
 * SparklineGroup. Each option has a private field, and once sparklineGroup is set the group holds
 * it too: getters mostly prefer the group's value, and a setter that accepts a change writes both,
 * then raises PropertyChanged. GetSparklineGroupOfType and CopyToGroup push the current values
 * into a new group, adopting it when none is attached. CopyFrom pulls another setting's values
 * into the fields. The options also round-trip through XML (Serialize/Deserialize) and binary
 * serialization (GetObjectData and the protected constructor), and in both DateAxis must be
 * applied before Formula.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Drawing;
using System.Xml;
using System.Linq;
using FarPoint.Excel;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Spreadsheet.Win;
using SparkType = GrapeCity.Spreadsheet.SparkType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Configuration settings for a sparkline.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExcelSparklineConverter))]
    public class ExcelSparklineSetting : ISparklineSetting, INotifyPropertyChanged, ISerializeSupport, ISerializable, ISheetCellRangeSupport, ICloneable, IDisposable
    {
        /// <summary>
        /// Copies another setting's values into this instance's backing fields only. The values are
        /// read through the source's getters, so an attached source contributes its group's values.
        /// This method neither writes to this.sparklineGroup nor raises PropertyChanged, so while a
        /// group is attached, this instance's getters keep returning the group's values rather than
        /// the copied ones.
        /// </summary>
        internal void CopyFrom(ExcelSparklineSetting source)
        {
            this.axisColor = source.AxisColor;
            this.dateAxis = source.DateAxis;
            this.displayEmptyCellsAs = source.DisplayEmptyCellsAs;
            this.displayHidden = source.DisplayHidden;
            this.displayXAxis = source.DisplayXAxis;
            this.firstMarkerColor = source.FirstMarkerColor;
            // The formula text is copied without the DateAxis gate that the Formula setter
            // applies, and FormulaChanged is not raised.
            this.formula = source.Formula;
            this.highMarkerColor = source.HighMarkerColor;
            this.lastMarkerColor = source.LastMarkerColor;
            // The weight goes straight into the field, skipping the (0, 3] check in the property
            // setter; an attached source supplies at most 3 because its getter clamps.
            this.lineWeight = source.LineWeight;
            this.lowMarkerColor = source.LowMarkerColor;
            this.markersColor = source.MarkersColor;
            this.manualMax = source.ManualMax;
            this.manualMin = source.ManualMin;
            this.maxAxisType = source.MaxAxisType;
            this.minAxisType = source.MinAxisType;
            this.negativeColor = source.NegativeColor;
            this.rightToLeft = source.RightToLeft;
            this.seriesColor = source.SeriesColor;
            this.showFirst = source.ShowFirst;
            this.showHigh = source.ShowHigh;
            this.showLast = source.ShowLast;
            this.showLow = source.ShowLow;
            this.showMarkers = source.ShowMarkers;
            this.showNegative = source.ShowNegative;
        }

        /// <summary>
        /// Local axis color used while detached. Its initial Black matches both the DefaultValue
        /// attribute and ShouldSerializeAxisColor, so all three must change together.
        /// </summary>
        private Color axisColor = Color.Black;
        /// <summary>
        /// Gets or sets the axis color for the sparkline.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]
        [FpDescriptionAttribute("SparklineSetting.AxisColor")]
        public Color AxisColor 
        { 
            // With a group attached, an undefined group color reads as Color.Empty, and a defined
            // one is resolved against the workbook of the group's worksheet, which ToDrawingColor
            // needs. When the group has no worksheet, Storage is null, and the getter falls
            // through to the local field even though a group exists.
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                {
                    if (r.AxisColor.IsNoDefinedColor())
                        return System.Drawing.Color.Empty;
                    else if (this.Storage != null)
                        return r.AxisColor.ToDrawingColor(this.Storage.Worksheet.Workbook);
                }
                // Reached when detached, or when attached to a group that has a defined color but
                // no worksheet.
                return this.axisColor;
            }
            set
            {
                // The comparison goes through the getter, so with a group attached, the new value
                // is checked against the group's resolved color rather than the field.
                if (this.AxisColor != value)
                {
                    this.axisColor = value;
                    // The field is updated as well, so reads made after sparklineGroup becomes
                    // null return the same value; the group receives it on its horizontal axis
                    // object through ToColorData.
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.Axes.Horizontal.Axis.Color = value.ToColorData();

                    // PropertyChanged is raised only after both stores hold the new value, so a
                    // handler that reads AxisColor sees it.
                    this.FireChanged("AxisColor");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the AxisColor property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeAxisColor()
        {
            // Goes through the getter: an attached group with an undefined axis color reports
            // Color.Empty, which differs from Black, so it is serialized.
            return this.AxisColor != Color.Black;
        }

        private bool dateAxis;
        /// <summary>
        /// Gets or sets a value indicating whether dates are displayed linearly along the horizontal axis.
        /// </summary>
        [DefaultValue(false)]
        [FpDescriptionAttribute("SparklineSetting.DateAxis")]
        public bool DateAxis 
        {
            // The group is read through IsDateAxis, while the setter writes
            // Axes.Horizontal.IsDateAxis; the two are different members of the group.
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                    return r.IsDateAxis;
                return this.dateAxis; 
            }
            set
            {
                // Besides its visible effect, DateAxis gates the Formula setter, which accepts a
                // formula only while this value is true.
                if (this.DateAxis != value)
                {
                    this.dateAxis = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.Axes.Horizontal.IsDateAxis = value;
                    this.FireChanged("DateAxis");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the DateAxis property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeDateAxis()
        {
            // Because the getter consults the group first, an attached date-axis group makes this
            // true even when the field is false.
            return this.DateAxis == true;
        }

        /// <summary>
        /// Detached settings start at Gaps, which ShouldSerializeDisplayEmptyCellsAs treats as the
        /// unset value.
        /// </summary>
        private EmptyValueStyle displayEmptyCellsAs = EmptyValueStyle.Gaps;
        /// <summary>
        /// Specifies how blank values are displayed.
        /// </summary>
        [DefaultValue(EmptyValueStyle.Gaps)]
        [FpDescriptionAttribute("SparklineSetting.DisplayEmptyCellsAs")]
        public EmptyValueStyle DisplayEmptyCellsAs
        {
            // The group's DisplayBlanksAs is converted through byte and int into EmptyValueStyle,
            // so the mapping is purely by underlying number: each value of one enum corresponds to
            // the value with the same number in the other.
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                    return (EmptyValueStyle)(int)(byte)r.DisplayBlanksAs;
                return this.displayEmptyCellsAs; 
            }
            set
            {
                if (this.DisplayEmptyCellsAs != value)
                {
                    this.displayEmptyCellsAs = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.DisplayBlanksAs = (GrapeCity.Spreadsheet.DisplayBlanksAs)value;

                    // The notification carries the name DisplayEmptyValueStyle, so handlers
                    // filtering on property names must match that string for this option.
                    this.FireChanged("DisplayEmptyValueStyle");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the DisplayEmptyCellsAs property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeDisplayEmptyCellsAs()
        {
            return this.DisplayEmptyCellsAs != EmptyValueStyle.Gaps;
        }

        private bool displayHidden;
        /// <summary>
        /// Gets or sets a value indicating whether hidden cell values are displayed.
        /// </summary>
        [DefaultValue(false)]
        [FpDescriptionAttribute("SparklineSetting.DisplayHidden")]
        public bool DisplayHidden
        {
            // As with the other Boolean options, the attached group wins over the field; the field
            // only matters while sparklineGroup is null.
            get 
            {
                var r = this.sparklineGroup;
                if (r != null)
                    return r.DisplayHidden;
                return this.displayHidden; 
            }
            set
            {
                if (this.DisplayHidden != value)
                {
                    this.displayHidden = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    // Written on the group itself, unlike DisplayXAxis, ShowFirst and most other
                    // options, which go through the Axes or Points sub-objects.
                    if (r != null)
                        r.DisplayHidden = value;
                    this.FireChanged("DisplayHidden");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the DisplayHidden property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeDisplayHidden()
        {
            return this.DisplayHidden;
        }

        private bool displayXAxis;
        /// <summary>
        /// Gets or sets a value indicating whether the sparkline displays the horizontal axis.
        /// </summary>
        [DefaultValue(false)]
        [FpDescriptionAttribute("SparklineSetting.DisplayXAxis")]
        public bool DisplayXAxis 
        {
            // The group's DisplayXAxis is read here, while the setter changes
            // Axes.Horizontal.Axis.Visible, a different member of the group.
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                    return r.DisplayXAxis;
                return this.displayXAxis; 
            }
            set
            {
                if (this.DisplayXAxis != value)
                {
                    this.displayXAxis = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    // The horizontal axis object also receives AxisColor, so both axis settings
                    // land on the same object.
                    if (r != null)
                        r.Axes.Horizontal.Axis.Visible = value;
                    this.FireChanged("DisplayXAxis");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the DisplayXAxis property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeDisplayXAxis()
        {
            return this.DisplayXAxis == true;
        }

        private bool showFirst;
        /// <summary>
        /// Gets or sets a value indicating whether the sparkline displays the first data point.
        /// </summary>
        [DefaultValue(false)]
        [FpDescriptionAttribute("SparklineSetting.ShowFirst")]
        public bool ShowFirst 
        {
            // With a group attached, the group's ShowFirst is returned regardless of the field.
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                    return r.ShowFirst;
                return this.showFirst;
            }
            set
            {
                if (this.ShowFirst != value)
                {
                    this.showFirst = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    // Visibility of the first point goes through Points.Firstpoint, the same
                    // object whose Color the FirstMarkerColor setter writes.
                    if (r != null)
                        r.Points.Firstpoint.Visible = value;
                    this.FireChanged("ShowFirst");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the ShowFirst property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeShowFirst()
        {
            return this.ShowFirst == true;
        }

        /// <summary>
        /// Default Aqua matches the DefaultValue attribute and ShouldSerializeFirstMarkerColor;
        /// change all three together.
        /// </summary>
        private Color firstMarkerColor = Color.Aqua;
        /// <summary>
        /// Gets or sets the color of the first data point.
        /// </summary>
        [DefaultValue(typeof(Color), "Aqua")]
        [FpDescriptionAttribute("SparklineSetting.FirstMarkerColor")]
        public Color FirstMarkerColor 
        {
            // Resolved the same way as AxisColor: Empty for an undefined group color,
            // workbook-resolved when the group sits on a worksheet, otherwise the field.
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                {
                    if (r.FirstColor.IsNoDefinedColor())
                        return System.Drawing.Color.Empty;
                    else if (this.Storage != null)
                        return r.FirstColor.ToDrawingColor(this.Storage.Worksheet.Workbook);
                }
                return this.firstMarkerColor;
            }
            set
            {
                if (this.FirstMarkerColor != value)
                {
                    this.firstMarkerColor = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.Points.Firstpoint.Color = value.ToColorData();

                    this.FireChanged("FirstMarkerColor");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the FirstMarkerColor property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeFirstMarkerColor()
        {
            return FirstMarkerColor != Color.Aqua;
        }

        /// <summary>
        /// Local formula text, initially empty. It is returned only while no group with a date
        /// range is attached, and CopyToGroup applies it only when it is non-empty.
        /// </summary>
        private string formula = string.Empty;
        /// <summary>
        /// Returns the text of the group's date range, or an empty string when the group has none.
        /// With a worksheet, an explicit useA1 forces the style: false gives RefersToR1C1, true
        /// gives GetRefersTo(0, 0). With useA1 null, R1C1 is used only when the calculation engine
        /// is not in A1 style. Without a worksheet, GetRefersTo(0, 0) is returned. For example,
        /// GetObjectData passes false, so an attached group on a worksheet is stored in R1C1 form
        /// whatever the engine's style.
        /// </summary>
        internal static string GetFormulaText(GrapeCity.Spreadsheet.SparklineGroup group, GrapeCity.Spreadsheet.Worksheet worksheet, bool? useA1 = null)
        {
            var dateRange = group.DateRange;
            if (dateRange != null)
            {
                // A non-null useA1 short-circuits the test, so an explicit choice never reads the
                // workbook set's calculation engine.
                if (worksheet != null && (useA1 != null || worksheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle != GrapeCity.Spreadsheet.ReferenceStyle.A1))
                {
                    if (useA1 == null || !useA1.Value)
                        return dateRange.RefersToR1C1;
                    else
                        return dateRange.GetRefersTo(0, 0);
                }
                else
                    return dateRange.GetRefersTo(0, 0);
            }

            return "";
        }
        /// <summary>
        /// Gets or sets the formula.
        /// </summary>
        [DefaultValue("")]
        [FpDescriptionAttribute("SparklineSetting.Formula")]
        public string Formula 
        {
            // An attached group with a date range supplies the formula in the engine's reference
            // style. Storage?.Worksheet passes null when the group has no worksheet, which selects
            // GetRefersTo(0, 0).
            get
            {
                var r = this.sparklineGroup;
                if (r != null && r.DateRange != null)
                    return GetFormulaText(r, this.Storage?.Worksheet);
                // Reached when detached, or when attached to a group that has no date range.
                return this.formula;
            }
            set
            {
                // All three conditions must hold: a different value, DateAxis enabled, and
                // non-empty text. An empty string, or any formula while DateAxis is false, is
                // ignored without error, so callers enable DateAxis first; this setter cannot
                // clear a formula.
                if (this.Formula != value && this.DateAxis && value != string.Empty)
                {
                    this.formula = value;
                    var r = this.sparklineGroup;
                    if (r != null)
                        r.ModifyDateRange(this.formula);

                    // FormulaChanged is raised before PropertyChanged, so range-reload subscribers
                    // run before generic property listeners.
                    this.FireFormulaChanged();
                    this.FireChanged("Formula");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the Formula property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeFormula()
        {
            // Uses the getter, so an attached group with a date range counts even when the field
            // is empty.
            return !string.IsNullOrEmpty(this.Formula);
        }

        private bool showHigh;
        /// <summary>
        /// Gets or sets a value indicating whether the sparkline displays the highest data point.
        /// </summary>
        [DefaultValue(false)]
        [FpDescriptionAttribute("SparklineSetting.ShowHigh")]
        public bool ShowHigh
        {
            get
            {
                // The group's ShowHigh takes precedence; the field is consulted only when
                // detached.
                var r = this.sparklineGroup;
                if (r != null)
                    return r.ShowHigh;
                return this.showHigh;
            }
            set
            {
                if (this.ShowHigh != value)
                {
                    this.showHigh = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    // Visibility of the high point and HighMarkerColor both go through the
                    // Points.Highpoint object.
                    if (r != null)
                        r.Points.Highpoint.Visible = value;
                    this.FireChanged("ShowHigh");
                }
            }
        }
        /// <summary>
        /// Returns a value specifying whether the ShowHigh property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeShowHigh()
        {
            return this.ShowHigh == true;
        }

        /// <summary>
        /// Default BlueViolet is repeated in DefaultValue and ShouldSerializeHighMarkerColor.
        /// </summary>
        private Color highMarkerColor = Color.BlueViolet ;
        /// <summary>
        /// Gets or sets the color of the highest data point.
        /// </summary>
        [DefaultValue(typeof(Color), "BlueViolet")]
        [FpDescriptionAttribute("SparklineSetting.HighMarkerColor")]
        public Color HighMarkerColor 
        {
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                {
                    // An undefined high-point color in the group reads as Color.Empty, which is
                    // not BlueViolet, so ShouldSerializeHighMarkerColor returns true for it.
                    if (r.HighColor.IsNoDefinedColor())
                        return System.Drawing.Color.Empty;
                    else if (this.Storage != null)
                        return r.HighColor.ToDrawingColor(this.Storage.Worksheet.Workbook);
                }              
                return this.highMarkerColor;
            }
            set
            {
                if (this.HighMarkerColor != value)
                {
                    this.highMarkerColor = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.Points.Highpoint.Color = value.ToColorData();

                    this.FireChanged("HighMarkerColor");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the HighMarkerColor property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeHighMarkerColor()
        {
            return this.HighMarkerColor != Color.BlueViolet;
        }

        private bool showLast;
        /// <summary>
        /// Gets or sets a value indicating whether the sparkline displays the last data point.
        /// </summary>
        [DefaultValue(false)]
        [FpDescriptionAttribute("SparklineSetting.ShowLast")]
        public bool ShowLast 
        {
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                    return r.ShowLast;
                return this.showLast;
            }
            set
            {
                if (this.ShowLast != value)
                {
                    this.showLast = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    // The last point's visibility is set on Points.Lastpoint, whose Color the
                    // LastMarkerColor setter writes.
                    if (r != null)
                        r.Points.Lastpoint.Visible = value;
                    this.FireChanged("ShowLast");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the ShowLast property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeShowLast()
        {
            return this.showLast;
        }

        /// <summary>
        /// Default SpringGreen is repeated in DefaultValue and ShouldSerializeLastMarkerColor.
        /// </summary>
        private Color lastMarkerColor = Color.SpringGreen;
        /// <summary>
        /// Gets or sets the color of the last data point.
        /// </summary>
        [DefaultValue(typeof(Color), "SpringGreen")]
        [FpDescriptionAttribute("SparklineSetting.LastMarkerColor")]
        public Color LastMarkerColor 
        {
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                {
                    // With a group on a worksheet, a defined last-point color is resolved against
                    // that worksheet's workbook; otherwise the field is returned.
                    if (r.LastColor.IsNoDefinedColor())
                        return System.Drawing.Color.Empty;
                    else if (this.Storage != null)
                        return r.LastColor.ToDrawingColor(this.Storage.Worksheet.Workbook);
                }                
                return this.lastMarkerColor;
            }
            set
            {
                if (this.LastMarkerColor != value)
                {
                    this.lastMarkerColor = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.Points.Lastpoint.Color = value.ToColorData();

                    this.FireChanged("LastMarkerColor");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the LastMarkerColor property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeLastMarkerColor()
        {
            return this.LastMarkerColor != Color.SpringGreen;
        }

        /// <summary>
        /// Default 1.0 matches DefaultValue "1" and the comparison in ShouldSerializeLineWeight.
        /// </summary>
        private double lineWeight = 1.0;
        /// <summary>
        /// Gets or sets the width of lines in a line sparkline.
        /// </summary>
        [DefaultValue(typeof(double), "1")]
        [FpDescriptionAttribute("SparklineSetting.LineWeight")]
        public double LineWeight 
        {
            // An attached group's weight is capped at 3 on read: a group holding 4.5 reports 3,
            // and one holding 0.25 reports 0.25. The field is returned as stored.
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                    return Math.Min(3, r.LineWeight);
                return this.lineWeight;
            }
            set
            {
                // The valid range is (0, 3]: 0 and negatives throw, 3 is accepted, 3.01 throws.
                // NaN fails both comparisons and also throws. The check runs before the equality
                // test, so even re-assigning the current value must be in range.
                if (!(0 < value && value <= 3))
                    throw new ArgumentOutOfRangeException("LineWeight");

                // Compared with the clamped getter: with a group at 4.5, assigning 3 counts as no
                // change, and the group keeps 4.5.
                if (this.LineWeight != value)
                {
                    this.SetLineWeight(value);
                    this.FireChanged("LineWeight");
                }
            }
        }

        /// <summary>
        /// Stores the weight in the field and the attached group without validation or
        /// notification. The property setter calls it after its range check, and the serialization
        /// constructor calls it directly.
        /// </summary>
        private void SetLineWeight(double value)
        {
            this.lineWeight = value;
            GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
            if (r != null)
                r.LineWeight = value;
        }

        /// <summary>
        /// Returns a value specifying whether the LineWeight property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeLineWeight()
        {
            return this.LineWeight != 1.0;
        }

        private bool showLow;
        /// <summary>
        /// Gets or sets a value indicating whether the sparkline displays the lowest data point.
        /// </summary>
        [DefaultValue(false)]
        [FpDescriptionAttribute("SparklineSetting.ShowLow")]
        public bool ShowLow 
        {
            get
            {
                // An attached group's ShowLow overrides the field.
                var r = this.sparklineGroup;
                if (r != null)
                    return r.ShowLow;
                return this.showLow;
            }
            set
            {
                if (this.ShowLow != value)
                {
                    this.showLow = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    // Sets the low point's visibility on Points.Lowpoint, which also carries
                    // LowMarkerColor.
                    if (r != null)
                        r.Points.Lowpoint.Visible = value;

                    this.FireChanged("ShowLow");
                }
            }
        }
        /// <summary>
        /// Returns a value specifying whether the ShowLow property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeShowLow()
        {
            return this.ShowLow == true;
        }

        /// <summary>
        /// Default Blue is repeated in DefaultValue and ShouldSerializeLowMarkerColor.
        /// </summary>
        private Color lowMarkerColor = Color.Blue;
        /// <summary>
        /// Gets or sets the color of the lowest data point.
        /// </summary>
        [DefaultValue(typeof(Color), "Blue")]
        [FpDescriptionAttribute("SparklineSetting.LowMarkerColor")]
        public Color LowMarkerColor 
        {
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                {
                    // An undefined group low color reads as Empty; a defined one needs the group's
                    // worksheet to be resolved, otherwise the field is returned.
                    if (r.LowColor.IsNoDefinedColor())
                        return System.Drawing.Color.Empty;
                    else if (this.Storage != null)
                        return r.LowColor.ToDrawingColor(this.Storage.Worksheet.Workbook);
                }                
                return this.lowMarkerColor;
            }
            set
            {
                if (this.LowMarkerColor != value)
                {
                    this.lowMarkerColor = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.Points.Lowpoint.Color = value.ToColorData();

                    this.FireChanged("LowMarkerColor");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the LowMarkerColor property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeLowMarkerColor()
        {
            return this.LowMarkerColor != Color.Blue;
        }

        /// <summary>
        /// Custom upper bound for the vertical axis; 0 is both the initial value and the value
        /// ShouldSerializeManualMax treats as unset.
        /// </summary>
        private double manualMax = 0;
        /// <summary>
        /// Gets or sets the maximum axis value.
        /// </summary>
        [DefaultValue(0.0)]
        [FpDescriptionAttribute("SparklineSetting.ManualMax")]
        public double ManualMax 
        {
            get
            {
                var r = this.sparklineGroup;
                // Read from the group's ManualMax, while the setter writes
                // Axes.Vertical.CustomMaxScaleValue.
                if (r != null)
                    return r.ManualMax;
                return this.manualMax;
            }
            set
            {
                if (this.ManualMax != value)
                {
                    this.manualMax = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    // Written as the vertical axis's custom maximum; no relation to ManualMin or
                    // MaxAxisType is checked here.
                    if (r != null)
                        r.Axes.Vertical.CustomMaxScaleValue = value;

                    this.FireChanged("ManualMax");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the ManualMax property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeManualMax()
        {
            return this.ManualMax != 0;
        }

        /// <summary>
        /// Custom lower bound for the vertical axis; 0 is the initial value and the value
        /// ShouldSerializeManualMin treats as unset.
        /// </summary>
        private double manualMin = 0;

        /// <summary>
        /// Gets or sets the minimum axis value.
        /// </summary>
        [DefaultValue(0.0)]
        [FpDescriptionAttribute("SparklineSetting.ManualMin")]
        public double ManualMin 
        {
            get
            {
                var r = this.sparklineGroup;
                // Read from the group's ManualMin, while the setter writes
                // Axes.Vertical.CustomMinScaleValue.
                if (r != null)
                    return r.ManualMin;
                return this.manualMin;
            }
            set
            {
                if (this.ManualMin != value)
                {
                    this.manualMin = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.Axes.Vertical.CustomMinScaleValue = value;

                    this.FireChanged("ManualMin");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the ManualMin property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeManualMin()
        {
            return this.ManualMin != 0;
        }

        private bool showMarkers;
        /// <summary>
        /// Gets or sets a value indicating whether the sparkline displays the data markers.
        /// </summary>
        [DefaultValue(false)]
        [FpDescriptionAttribute("SparklineSetting.ShowMarkers")]
        public bool ShowMarkers 
        {
            get
            {
                var s = this.sparklineGroup;
                if (s != null)
                    return s.ShowMarkers;
                else
                    return showMarkers; 
            }
            set
            {
                if (this.ShowMarkers != value)
                {
                    this.showMarkers = value;
                    GrapeCity.Spreadsheet.ISparklineGroup s = this.sparklineGroup;
                    // Marker visibility for the points goes through Points.Markers, the object
                    // whose Color the MarkersColor setter writes.
                    if (s != null)
                        s.Points.Markers.Visible = value;

                    this.FireChanged("ShowMarkers");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the ShowMarkers property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeShowMarkers()
        {
            return this.showMarkers;
        }

        /// <summary>
        /// Default Brown is repeated in DefaultValue and ShouldSerializeMarkersColor.
        /// </summary>
        private Color markersColor = Color.Brown;
        /// <summary>
        /// Gets or sets the color of the data markers.
        /// </summary>
        [DefaultValue(typeof(Color), "Brown")]
        [FpDescriptionAttribute("SparklineSetting.MarkersColor")]
        public Color MarkersColor 
        {
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                {
                    // Same resolution as the other marker colors: Empty when undefined in the
                    // group, workbook-resolved with a worksheet, otherwise the field.
                    if (r.MarkersColor.IsNoDefinedColor())
                        return System.Drawing.Color.Empty;
                    else if (this.Storage != null)
                        return r.MarkersColor.ToDrawingColor(this.Storage.Worksheet.Workbook);
                }                
                return this.markersColor;
            }
            set
            {
                if (this.MarkersColor != value)
                {
                    this.markersColor = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.Points.Markers.Color = value.ToColorData();

                    this.FireChanged("MarkersColor");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the MarkersColor property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeMarkersColor()
        {
            return this.MarkersColor != Color.Brown;
        }

        /// <summary>
        /// Default Individual is repeated in DefaultValue and ShouldSerializeMaxAxisType.
        /// </summary>
        private SparklineAxisMinMax maxAxisType = SparklineAxisMinMax.Individual;
        /// <summary>
        /// Gets or sets the maximum axis type.
        /// </summary>
        [DefaultValue(SparklineAxisMinMax.Individual)]
        [FpDescriptionAttribute("SparklineSetting.MaxAxisType")]
        public SparklineAxisMinMax MaxAxisType 
        {
            get
            {
                var r = this.sparklineGroup;
                // The group's MaxAxisType is cast straight to SparklineAxisMinMax, while the
                // setter writes Axes.Vertical.MaxScaleType through a byte cast; both conversions
                // map by underlying number.
                if (r != null)
                    return (SparklineAxisMinMax)r.MaxAxisType;
                return this.maxAxisType;
            }
            set
            {
                if (this.MaxAxisType != value)
                {
                    this.maxAxisType = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.Axes.Vertical.MaxScaleType = (GrapeCity.Spreadsheet.SparkScale)(int)(byte)value;
                    this.FireChanged("MaxAxisType");
                }
            }
        }
        /// <summary>
        /// Returns a value specifying whether the MaxAxisType property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeMaxAxisType()
        {
            return this.MaxAxisType != SparklineAxisMinMax.Individual;
        }

        private SparklineAxisMinMax minAxisType = SparklineAxisMinMax.Individual;
        /// <summary>
        /// Gets or sets the minimum axis type.
        /// </summary>
        [DefaultValue(SparklineAxisMinMax.Individual)]
        [FpDescriptionAttribute("SparklineSetting.MinAxisType")]
        public SparklineAxisMinMax MinAxisType 
        {
            get
            {
                var r = this.sparklineGroup;
                // Same numeric mapping as MaxAxisType, here for the group's MinAxisType and the
                // vertical axis's MinScaleType.
                if (r != null)
                    return (SparklineAxisMinMax)r.MinAxisType;
                return this.minAxisType;
            }
            set
            {
                if (this.MinAxisType != value)
                {
                    this.minAxisType = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.Axes.Vertical.MinScaleType = (GrapeCity.Spreadsheet.SparkScale)(int)(byte)value;
                    this.FireChanged("MinAxisType");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the MinAxisType property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeMinAxisType()
        {
            return this.MinAxisType != SparklineAxisMinMax.Individual;
        }

        private bool showNegative;
        /// <summary>
        /// Gets or sets a value indicating whether the sparkline displays the negative data points.
        /// </summary>
        [DefaultValue(false)]
        [FpDescriptionAttribute("SparklineSetting.ShowNegative")]
        public bool ShowNegative 
        {
            get
            {
                var r = this.sparklineGroup;
                // The group's ShowNegative overrides the field while attached.
                if (r != null)
                    return r.ShowNegative;
                return this.showNegative;
            }
            set
            {
                if (this.ShowNegative != value)
                {
                    this.showNegative = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    // Visibility of negative points goes through Points.Negative, whose Color
                    // NegativeColor writes.
                    if (r != null)
                        r.Points.Negative.Visible = value;

                    this.FireChanged("ShowNegative");
                }
            }
        }
        /// <summary>
        /// Returns a value specifying whether the ShowNegative property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeShowNegative()
        {
            return this.ShowNegative == true;
        }

        /// <summary>
        /// Default Red is repeated in DefaultValue and ShouldSerializeNegativeColor.
        /// </summary>
        private Color negativeColor = Color.Red;
        /// <summary>
        /// Gets or sets the color of the negative data points.
        /// </summary>
        [DefaultValue(typeof(Color), "Red")]
        [FpDescriptionAttribute("SparklineSetting.NegativeColor")]
        public Color NegativeColor 
        {
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                {
                    // An undefined negative color in the group reads as Empty; without a worksheet
                    // the field is used.
                    if (r.NegativeColor.IsNoDefinedColor())
                        return System.Drawing.Color.Empty;
                    else if (this.Storage != null)
                        return r.NegativeColor.ToDrawingColor(this.Storage.Worksheet.Workbook);
                }                
                return this.negativeColor;
            }
            set
            {
                if (this.NegativeColor != value)
                {
                    this.negativeColor = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.Points.Negative.Color = value.ToColorData();

                    this.FireChanged("NegativeColor");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the NegativeColor property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeNegativeColor()
        {
            return this.NegativeColor != Color.Red;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the sparkline appears in ranges running down the sheet from right to left (checked) or is drawn in the normal calendar order (unchecked).
        /// </summary>
        [DefaultValue(false)]
        [FpDescriptionAttribute("SparklineSetting.RightToLeft")]
        public bool RightToLeft 
        {
            // The group's RightToLeft is read here, while the setter writes
            // Axes.Horizontal.RightToLeftPlotOrder.
            get
            {
                var r = this.sparklineGroup;
                if (r != null)
                    return r.RightToLeft;
                else
                    return rightToLeft; 
            }
            set
            {
                if (this.RightToLeft != value)
                {
                    this.rightToLeft = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    if (r != null)
                        r.Axes.Horizontal.RightToLeftPlotOrder = value;

                    this.FireChanged("RightToLeft");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the RightToLeft property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeRightToLeft()
        {
            return this.RightToLeft == true;
        }

        /// <summary>
        /// Backing field for RightToLeft, declared after the property; its default is false.
        /// </summary>
        private bool rightToLeft;
        /// <summary>
        /// Default is the RGB triple (36, 64, 98) with full alpha; the DefaultValue string and
        /// ShouldSerializeSeriesColor repeat the same numbers and must stay in step with it.
        /// </summary>
        private Color seriesColor = Color.FromArgb(36, 64, 98);
        /// <summary>
        /// Gets or sets the color of the sparkline.
        /// </summary>
        [DefaultValue(typeof(Color), "36, 64, 98")]
        [FpDescriptionAttribute("SparklineSetting.SeriesColor")]
        public Color SeriesColor 
        {
            // Unlike the marker colors, this getter consults the group only when the group has a
            // worksheet; a group without one falls back to the field at once. The conditional
            // passes a null workbook to ToDrawingColor whenever Storage is null.
            get
            {
                var r = this.sparklineGroup;
                if (r != null && r.Worksheet != null)
                {
                    if (r.SeriesColor.IsNoDefinedColor())
                        return System.Drawing.Color.Empty;
                    else 
                        return r.SeriesColor.ToDrawingColor(this.Storage != null ? this.Storage.Worksheet.Workbook : null);
                }
                return this.seriesColor; 
            }
            set
            {
                if (this.SeriesColor != value)
                {
                    this.seriesColor = value;
                    GrapeCity.Spreadsheet.ISparklineGroup r = this.sparklineGroup;
                    // The series color is written on the group itself, not on an axis or point
                    // object.
                    if (r != null)
                        r.SeriesColor = value.ToColorData();

                    this.FireChanged("SeriesColor");
                }
            }
        }

        /// <summary>
        /// Returns a value specifying whether the SeriesColor property should be serialized.
        /// </summary>
        /// <returns>
        /// True if the property is changed from the default value; otherwise, false.
        /// </returns>
        protected bool ShouldSerializeSeriesColor()
        {
            return this.SeriesColor != Color.FromArgb(36, 64, 98);
        }

        /// <summary>
        /// Handlers are excluded from binary serialization, so a deserialized setting starts with
        /// no PropertyChanged subscribers.
        /// </summary>
        [NonSerialized]
        private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
            // calls do not lose handlers.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.propertyChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.propertyChanged -= value;
            }
        }

        /// <summary>
        /// Notifies clients that a property value has changed.
        /// </summary>
        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Raised with this instance as sender; with no subscribers nothing happens.
            if (this.propertyChanged != null)
                this.propertyChanged(this, e);
        }

        /// <summary>
        /// Every property setter reports through here with its name; overriding this method or
        /// OnPropertyChanged intercepts all change notifications.
        /// </summary>
        protected virtual void FireChanged(string propertyName)
        {
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Creates a new sparkline setting with default values.
        /// </summary>
        public ExcelSparklineSetting()
        {
        }

        /// <summary>
        /// Attaches to an existing group without copying anything: the fields keep their defaults
        /// and the getters read the group, so the group's values become this setting's values.
        /// </summary>
        internal ExcelSparklineSetting(GrapeCity.Spreadsheet.SparklineGroup group)
        {
            this.sparklineGroup = group;
        }

        /// <summary>
        /// Excluded from binary serialization; exposed read-only through ReferenceError.
        /// </summary>
        [NonSerialized]
        private bool referenceError;

        /// <summary>
        /// Restores each option through its property setter. sparklineGroup is still null here, so
        /// only fields are written, and no subscribers exist yet to hear the notifications.
        /// DateAxis is assigned before Formula, which matters because the Formula setter ignores
        /// values while DateAxis is false. An entry missing from info makes GetValue throw a
        /// SerializationException.
        /// </summary>
        protected ExcelSparklineSetting(SerializationInfo info, StreamingContext context)
        {
            this.AxisColor = (Color)info.GetValue("AxisColor", typeof(Color));
            this.DateAxis = (bool)info.GetValue("DateAxis", typeof(bool));
            this.DisplayEmptyCellsAs = (FarPoint.Win.Spread.Chart.EmptyValueStyle)info.GetValue("DisplayEmptyCellsAs", typeof(FarPoint.Win.Spread.Chart.EmptyValueStyle));
            this.DisplayHidden = (bool)info.GetValue("DisplayHidden", typeof(bool));
            this.DisplayXAxis = (bool)info.GetValue("DisplayXAxis", typeof(bool));
            this.FirstMarkerColor = (Color)info.GetValue("FirstMarkerColor", typeof(Color));
            // An empty stored formula is rejected by the setter, leaving the field at its initial
            // empty string.
            this.Formula = (String)info.GetValue("Formula", typeof(String));
            this.HighMarkerColor = (Color)info.GetValue("HighMarkerColor", typeof(Color));
            this.LastMarkerColor = (Color)info.GetValue("LastMarkerColor", typeof(Color));
            // GetObjectData can store a raw group weight above 3; SetLineWeight lets that value
            // load instead of throwing.
            this.SetLineWeight((double)info.GetValue("LineWeight", typeof(double)));
            this.LowMarkerColor = (Color)info.GetValue("LowMarkerColor", typeof(Color));
            this.MarkersColor = (Color)info.GetValue("MarkersColor", typeof(Color));
            this.ManualMax = (double)info.GetValue("ManualMax", typeof(double));
            this.ManualMin = (double)info.GetValue("ManualMin", typeof(double));
            this.MaxAxisType = (SparklineAxisMinMax)info.GetValue("MaxAxisType", typeof(SparklineAxisMinMax));
            this.MinAxisType = (SparklineAxisMinMax)info.GetValue("MinAxisType", typeof(SparklineAxisMinMax));
            this.NegativeColor = (Color)info.GetValue("NegativeColor", typeof(Color));
            this.RightToLeft = (bool)info.GetValue("RightToLeft", typeof(bool));
            this.SeriesColor = (Color)info.GetValue("SeriesColor", typeof(Color));
            this.ShowFirst = (bool)info.GetValue("ShowFirst", typeof(bool));
            this.ShowHigh = (bool)info.GetValue("ShowHigh", typeof(bool));
            this.ShowLast = (bool)info.GetValue("ShowLast", typeof(bool));
            this.ShowLow = (bool)info.GetValue("ShowLow", typeof(bool));
            this.ShowMarkers = (bool)info.GetValue("ShowMarkers", typeof(bool));
            this.ShowNegative = (bool)info.GetValue("ShowNegative", typeof(bool));
        }

        /// <summary>
        /// Identifies which XML element's text Deserialize is reading. Each member other than None
        /// corresponds to one element name written by Serialize.
        /// </summary>
        private enum SettingKey
        {
            AxisColor2,
            DateAxis2,
            DisplayEmptyCellsAs2,
            DisplayHidden2,
            DisplayXAxis2,
            FirstMarkerColor2,
            Formula2,
            HighMarkerColor2,
            LastMarkerColor2,
            LineWeight2,
            LowMarkerColor2,
            MarkersColor2,
            ManualMax2,
            ManualMin2,
            MaxAxisType2,
            MinAxisType2,
            NegativeColor2,
            RightToLeft2,
            SeriesColor2,
            ShowFirst2,
            ShowLast2,
            ShowLow2,
            ShowHigh2,
            ShowNegative2,
            ShowMarkers2,
            /// <summary>
            /// -1 lies outside the 0-based values the other members take in declaration order.
            /// </summary>
            None = -1
        }

        /// <summary>
        /// Maps an element name to its key using ordinal, case-sensitive comparisons; any unlisted
        /// name returns None, so the text inside it is ignored. Adding an option needs a new enum
        /// member, a branch here, a case in Deserialize and a line in Serialize.
        /// </summary>
        private SettingKey ParseSettingKey(String name)
        {
            if (name.Equals("AxisColor"))
                return SettingKey.AxisColor2;
            else if (name.Equals("DateAxis"))
                return SettingKey.DateAxis2;
            else if (name.Equals("DisplayEmptyCellsAs"))
                return SettingKey.DisplayEmptyCellsAs2;
            else if (name.Equals("DisplayHidden"))
                return SettingKey.DisplayHidden2;
            else if (name.Equals("DisplayXAxis"))
                return SettingKey.DisplayXAxis2;
            else if (name.Equals("FirstMarkerColor"))
                return SettingKey.FirstMarkerColor2;
            else if (name.Equals("Formula"))
                return SettingKey.Formula2;
            else if (name.Equals("HighMarkerColor"))
                return SettingKey.HighMarkerColor2;
            else if (name.Equals("LastMarkerColor"))
                return SettingKey.LastMarkerColor2;
            else if (name.Equals("LowMarkerColor"))
                return SettingKey.LowMarkerColor2;
            else if (name.Equals("MarkersColor"))
                return SettingKey.MarkersColor2;
            else if (name.Equals("ManualMax"))
                return SettingKey.ManualMax2;
            else if (name.Equals("ManualMin"))
                return SettingKey.ManualMin2;
            else if (name.Equals("MaxAxisType"))
                return SettingKey.MaxAxisType2;
            else if (name.Equals("MinAxisType"))
                return SettingKey.MinAxisType2;
            else if (name.Equals("NegativeColor"))
                return SettingKey.NegativeColor2;
            else if (name.Equals("RightToLeft"))
                return SettingKey.RightToLeft2;
            else if (name.Equals("SeriesColor"))
                return SettingKey.SeriesColor2;
            else if (name.Equals("ShowFirst"))
                return SettingKey.ShowFirst2;
            else if (name.Equals("ShowLast"))
                return SettingKey.ShowLast2;
            else if (name.Equals("ShowHigh"))
                return SettingKey.ShowHigh2;
            else if (name.Equals("ShowLow"))
                return SettingKey.ShowLow2;
            else if (name.Equals("ShowNegative"))
                return SettingKey.ShowNegative2;
            else if (name.Equals("LineWeight"))
                return SettingKey.LineWeight2;
            else if (name.Equals("ShowMarkers"))
                return SettingKey.ShowMarkers2;
            return SettingKey.None;
        }

        /// <summary>
        /// Writes one element per option in a fixed order with DateAxis before Formula, so
        /// Deserialize, which applies elements as it meets them, enables the date axis before the
        /// Formula setter checks it. Colors go through ColorConverter with the invariant culture,
        /// while Booleans, enum names and doubles use ToString(). Values are read through the
        /// getters, so an attached group's state is what gets written. It always returns true.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            ColorConverter converter = new ColorConverter();
            w.WriteElementString("AxisColor", converter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.AxisColor));
            w.WriteElementString("DateAxis", this.DateAxis.ToString());
            w.WriteElementString("DisplayEmptyCellsAs", this.DisplayEmptyCellsAs.ToString());
            w.WriteElementString("DisplayHidden", this.DisplayHidden.ToString());
            w.WriteElementString("DisplayXAxis", this.DisplayXAxis.ToString());
            w.WriteElementString("FirstMarkerColor", converter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.FirstMarkerColor));
            w.WriteElementString("Formula", this.Formula);
            w.WriteElementString("HighMarkerColor", converter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.HighMarkerColor));
            w.WriteElementString("LastMarkerColor", converter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.LastMarkerColor));
            // Written clamped by the getter, unlike GetObjectData, which stores the group's raw
            // weight.
            w.WriteElementString("LineWeight", this.LineWeight.ToString());
            w.WriteElementString("LowMarkerColor", converter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.LowMarkerColor));
            w.WriteElementString("MarkersColor", converter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.MarkersColor));
            w.WriteElementString("ManualMax", this.ManualMax.ToString());
            w.WriteElementString("ManualMin", this.ManualMin.ToString());
            w.WriteElementString("MaxAxisType", this.MaxAxisType.ToString());
            w.WriteElementString("MinAxisType", this.MinAxisType.ToString());
            w.WriteElementString("NegativeColor", converter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.NegativeColor));
            w.WriteElementString("RightToLeft", this.RightToLeft.ToString());
            w.WriteElementString("SeriesColor", converter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.SeriesColor));
            w.WriteElementString("ShowFirst", this.ShowFirst.ToString());
            w.WriteElementString("ShowHigh", this.ShowHigh.ToString());
            w.WriteElementString("ShowLow", this.ShowLow.ToString());
            w.WriteElementString("ShowLast", this.ShowLast.ToString());
            w.WriteElementString("ShowNegative", this.ShowNegative.ToString());
            w.WriteElementString("ShowMarkers", this.ShowMarkers.ToString());

            return true;
        }

        /// <summary>
        /// Applies each text node to the option named by the most recently opened element through
        /// its property setter, so range checks, the Formula gate and change notifications all take
        /// effect. Malformed color, Boolean or number text throws from the converter.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            // Starts at None, so text met before any recognized element is ignored.
            SettingKey datatype = SettingKey.None;
            // A single converter instance parses every color, reading back the invariant-culture
            // text that ConvertToString produced, whether a color name or a comma-separated
            // component list.
            ColorConverter colorconverter = new ColorConverter();

            // Reads until Read returns false, consuming every node left in the reader.
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // An unrecognized element sets the key to None, so a text node inside it
                        // cannot overwrite an option.
                        datatype = ParseSettingKey(r.Name);
                        break;
                    case XmlNodeType.Text:
                        switch (datatype)
                        {
                            case SettingKey.AxisColor2:
                                this.AxisColor = (Color)colorconverter.ConvertFromInvariantString(r.Value);
                                break;
                            case SettingKey.DateAxis2:
                                // Convert.ToBoolean accepts True or False without regard to case,
                                // matching bool.ToString output; other text throws
                                // FormatException.
                                this.DateAxis = Convert.ToBoolean(r.Value);
                                break;
                            case SettingKey.DisplayEmptyCellsAs2:
                                // Only the exact names Connect, Gaps and Zero are recognized; any
                                // other text leaves the current value unchanged.
                                if (r.Value.Equals("Connect"))
                                {
                                    this.DisplayEmptyCellsAs = EmptyValueStyle.Connect;
                                }
                                else if (r.Value.Equals("Gaps"))
                                {
                                    this.DisplayEmptyCellsAs = EmptyValueStyle.Gaps;
                                }
                                else if (r.Value.Equals("Zero"))
                                {
                                    this.DisplayEmptyCellsAs = EmptyValueStyle.Zero;
                                }
                                break;
                            case SettingKey.DisplayHidden2:
                                this.DisplayHidden = Convert.ToBoolean(r.Value);
                                break;
                            case SettingKey.DisplayXAxis2:
                                this.DisplayXAxis = Convert.ToBoolean(r.Value);
                                break;
                            case SettingKey.FirstMarkerColor2:
                                this.FirstMarkerColor = (Color)colorconverter.ConvertFromInvariantString(r.Value);
                                break;
                            case SettingKey.Formula2:
                                // Goes through the Formula setter, so the text is dropped unless
                                // an earlier DateAxis element already set the date axis to true.
                                this.Formula = r.Value;
                                break;
                            case SettingKey.HighMarkerColor2:
                                this.HighMarkerColor = (Color)colorconverter.ConvertFromInvariantString(r.Value);
                                break;
                            case SettingKey.LastMarkerColor2:
                                this.LastMarkerColor = (Color)colorconverter.ConvertFromInvariantString(r.Value);
                                break;
                            case SettingKey.LineWeight2:
                                // Uses the range-checked setter, so a stored weight outside (0, 3]
                                // throws ArgumentOutOfRangeException; Serialize writes the clamped
                                // getter value, which never exceeds 3.
                                this.LineWeight = Convert.ToDouble(r.Value);
                                break;
                            case SettingKey.LowMarkerColor2:
                                this.LowMarkerColor = (Color)colorconverter.ConvertFromInvariantString(r.Value);
                                break;
                            case SettingKey.MarkersColor2:
                                this.MarkersColor = (Color)colorconverter.ConvertFromInvariantString(r.Value);
                                break;
                            case SettingKey.ManualMax2:
                                // ManualMax and ManualMin go through their setters, so an attached
                                // group is updated along with the fields.
                                this.ManualMax = Convert.ToDouble(r.Value);
                                break;
                            case SettingKey.ManualMin2:
                                this.ManualMin = Convert.ToDouble(r.Value);
                                break;
                            case SettingKey.MaxAxisType2:
                                // Individual, Group and Custom are matched exactly; unrecognized
                                // text keeps the previous axis type. MinAxisType below follows the
                                // same rule.
                                if (r.Value.Equals("Individual"))
                                {
                                    this.MaxAxisType = SparklineAxisMinMax.Individual;
                                }
                                else if (r.Value.Equals("Group"))
                                {
                                    this.MaxAxisType = SparklineAxisMinMax.Group;
                                }
                                else if (r.Value.Equals("Custom"))
                                {
                                    this.MaxAxisType = SparklineAxisMinMax.Custom;
                                }

                                break;
                            case SettingKey.MinAxisType2:
                                if (r.Value.Equals("Individual"))
                                {
                                    this.MinAxisType = SparklineAxisMinMax.Individual;
                                }
                                else if (r.Value.Equals("Group"))
                                {
                                    this.MinAxisType = SparklineAxisMinMax.Group;
                                }
                                else if (r.Value.Equals("Custom"))
                                {
                                    this.MinAxisType = SparklineAxisMinMax.Custom;
                                }

                                break;
                            case SettingKey.NegativeColor2:
                                this.NegativeColor = (Color)colorconverter.ConvertFromInvariantString(r.Value);
                                break;
                            case SettingKey.RightToLeft2:
                                this.RightToLeft = Convert.ToBoolean(r.Value);
                                break;
                            case SettingKey.SeriesColor2:
                                this.SeriesColor = (Color)colorconverter.ConvertFromInvariantString(r.Value);
                                break;
                            case SettingKey.ShowFirst2:
                                this.ShowFirst = Convert.ToBoolean(r.Value);
                                break;
                            case SettingKey.ShowHigh2:
                                this.ShowHigh = Convert.ToBoolean(r.Value);
                                break;
                            case SettingKey.ShowLast2:
                                this.ShowLast = Convert.ToBoolean(r.Value);
                                break;
                            case SettingKey.ShowLow2:
                                this.ShowLow = Convert.ToBoolean(r.Value);
                                break;
                            case SettingKey.ShowMarkers2:
                                this.ShowMarkers = Convert.ToBoolean(r.Value);
                                break;
                            case SettingKey.ShowNegative2:
                                this.ShowNegative = Convert.ToBoolean(r.Value);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // The key is reset only when the closing tag maps to the key currently
                        // held; the closing tag of an unrelated element leaves the key in place.
                        if (datatype == ParseSettingKey(r.Name))
                        {
                            if (datatype != SettingKey.None)
                            {
                                datatype = SettingKey.None;
                            }
                        }
                        break;
                }
            }
            // Always true; failures surface as exceptions from the converters or setters.
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether the reference is correct.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool ReferenceError
        {
            get
            {
                return this.referenceError;
            }
        }

        public void ReLoadFormula(RalraNo spread, SheetView ownerSheetView)
        {
        }

        /// <summary>
        /// Gets the cell range referenced by the date range.
        /// </summary>
        /// <returns>The cell range.</returns>
        internal Model.CellRange GetCellRange()
        {
            // Requires sparklineGroup to be set; a null group throws NullReferenceException here.
            // Without a date range the result is null.
            var dateRange = this.sparklineGroup.DateRange;
            if (dateRange != null)
            {
                // If DateRange is not a CellRangeDataSource<double>, this explicit cast throws
                // InvalidCastException; the reference's row, column and counts are copied into a
                // Spread model CellRange.
                var reference = ((GrapeCity.Spreadsheet.Data.CellRangeDataSource<double>)dateRange).Reference.Range;
                return new FarPoint.Win.Spread.Model.CellRange(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
            }

            return null; 
        }

        /// <summary>
        /// Excluded from binary serialization, like the other handler fields.
        /// </summary>
        [NonSerialized]
        private ReloadSheetCellRangeEventHandler formulaChanged;
        public event ReloadSheetCellRangeEventHandler FormulaChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.formulaChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.formulaChanged -= value;
            }
        }

        /// <summary>
        /// Invokes FormulaChanged subscribers with this setting as sender; with no subscribers
        /// nothing happens.
        /// </summary>
        internal virtual void RaiseFormulaChanged(ReloadSheetCellRangeFormulaEventArgs e)
        {
            if (this.formulaChanged != null)
                this.formulaChanged(this, e);
        }

        /// <summary>
        /// Wraps this instance in ReloadSheetCellRangeFormulaEventArgs; the Formula setter calls it
        /// after the group's date range has been modified.
        /// </summary>
        protected internal virtual void FireFormulaChanged()
        {
            ReloadSheetCellRangeFormulaEventArgs args = new ReloadSheetCellRangeFormulaEventArgs(this);
            this.RaiseFormulaChanged(args);
        }

        [NonSerialized]
        private EventHandler updated;
        public event EventHandler Updated
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.updated += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.updated -= value;
            }
        }
        /// <summary>
        /// Raises Updated with this setting as sender; FireUpdated supplies EventArgs.Empty, and no
        /// property setter in this class calls either method.
        /// </summary>
        protected virtual void OnUpdated(EventArgs e)
        {
            if (this.updated != null)
                this.updated(this, e);
        }
        protected virtual void FireUpdated()
        {
            OnUpdated(EventArgs.Empty);
        }

        /// <summary>
        /// Writes each option under the names the protected constructor reads. Colors are stored as
        /// Color values with their type rather than as strings. Most values go through the getters,
        /// but Formula and LineWeight come from the attached group directly: the formula in R1C1
        /// form when the group has a worksheet, and the weight unclamped. Detached settings store
        /// the fields.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("AxisColor", this.AxisColor, typeof(Color));
            info.AddValue("DateAxis", this.DateAxis);
            info.AddValue("DisplayEmptyCellsAs", this.DisplayEmptyCellsAs);
            info.AddValue("DisplayHidden", this.DisplayHidden);
            info.AddValue("DisplayXAxis", this.DisplayXAxis);
            info.AddValue("FirstMarkerColor", this.FirstMarkerColor, typeof(Color));
            // With an attached group that has no date range, GetFormulaText returns an empty
            // string even when the field holds text.
            info.AddValue("Formula", this.sparklineGroup != null ? GetFormulaText(this.sparklineGroup, this.Storage?.Worksheet, false) : this.formula);
            info.AddValue("HighMarkerColor", this.HighMarkerColor, typeof(Color));
            info.AddValue("LastMarkerColor", this.LastMarkerColor, typeof(Color));
            info.AddValue("LineWeight", this.sparklineGroup != null ? this.sparklineGroup.LineWeight : this.lineWeight);
            info.AddValue("LowMarkerColor", this.LowMarkerColor, typeof(Color));
            info.AddValue("MarkersColor", this.MarkersColor, typeof(Color));
            info.AddValue("ManualMax", this.ManualMax);
            info.AddValue("ManualMin", this.ManualMin);
            info.AddValue("MaxAxisType", this.MaxAxisType);
            info.AddValue("MinAxisType", this.MinAxisType);
            info.AddValue("NegativeColor", this.NegativeColor, typeof(Color));
            info.AddValue("RightToLeft", this.RightToLeft);
            info.AddValue("SeriesColor", this.SeriesColor, typeof(Color));
            info.AddValue("ShowFirst", this.ShowFirst);
            info.AddValue("ShowHigh", this.ShowHigh);
            info.AddValue("ShowLast", this.ShowLast);
            info.AddValue("ShowLow", this.ShowLow);
            info.AddValue("ShowMarkers", ShowMarkers);
            info.AddValue("ShowNegative", this.ShowNegative);
        }

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy: the clone shares the same sparklineGroup
            // object and the current handler delegates, so changing an option through the clone
            // also changes what the original reads from the group.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Releases all resources used by the setting.
        /// </summary>
        public void Dispose()
        { 
        }

        /// <summary>
        /// Returns the sparkline collection of the attached group's worksheet, or null when
        /// detached or when the group has no worksheet. Most color getters use it to find the
        /// workbook for color resolution.
        /// </summary>
        private GrapeCity.Spreadsheet.SparklineStorage Storage
        {
            get
            {
                var r = this.sparklineGroup;
                if (r != null && r.Worksheet != null)
                    return r.Worksheet.Sparklines;
                return null;
            }
        }

        /// <summary>
        /// The attached group; null means detached, and then every getter and setter works on the
        /// private fields alone. GetSparklineGroupOfType sets it while it is still null.
        /// </summary>
        internal GrapeCity.Spreadsheet.SparklineGroup sparklineGroup = null;

        /// <summary>
        /// Passes -1, which GetSparklineGroupOfType treats as accepting any type, and no worksheet
        /// restriction. An attached group is returned as is; otherwise a new one is built and
        /// adopted.
        /// </summary>
        internal GrapeCity.Spreadsheet.SparklineGroup GetSparklineGroup()
        {
            return this.GetSparklineGroupOfType((SparklineType)(-1), null);
        }
        /// <summary>
        /// Returns the attached group when it passes both filters: a null worksheet accepts any
        /// sheet, and type -1 accepts any kind. Otherwise it builds a new group with a null
        /// argument, fills it from this setting's current values, and adopts it only if nothing was
        /// attached. Example: attached to a Line group and asked for Column, it returns a new group
        /// while sparklineGroup still refers to the Line group.
        /// </summary>
        internal GrapeCity.Spreadsheet.SparklineGroup GetSparklineGroupOfType(SparklineType type, GrapeCity.Spreadsheet.Worksheet worksheet = null)
        {
            var r = this.sparklineGroup;
            if (r != null && (worksheet == null || r.Worksheet == worksheet))
            {
                if (type == (SparklineType)(-1))
                    return r;

                bool matches;
                // Any type other than Column and Winloss is compared against Line.
                if (type == SparklineType.Column)
                    matches = r.Type == SparkType.Column;
                else if (type == SparklineType.Winloss)
                    matches = r.Type == SparkType.Winloss;
                else
                    matches = r.Type == SparkType.Line;

                if (matches)
                    return r;
            }
            var s = new GrapeCity.Spreadsheet.SparklineGroup(null);
            // The new group is filled through the getters, so when an attached group was filtered
            // out, its values are copied into the new one.
            this.CopyToGroup(s);
            // Adopting the new group makes later getters read from it; an existing attachment is
            // never replaced.
            if (this.sparklineGroup == null) 
                this.sparklineGroup = s; 
            return s;
        }

        /// <summary>
        /// Pushes every option into the target group's top-level members, reading through the
        /// getters, and applies the formula last. It sets no Points or Axes sub-objects directly,
        /// unlike the property setters.
        /// </summary>
        internal void CopyToGroup(GrapeCity.Spreadsheet.SparklineGroup group)
        {
            group.AxisColor = this.AxisColor.ToColorData();
            group.IsDateAxis = this.DateAxis; 
            // Converted through byte and int, the same numeric mapping the DisplayEmptyCellsAs
            // getter uses when reading DisplayBlanksAs back.
            group.DisplayBlanksAs = (GrapeCity.Spreadsheet.DisplayBlanksAs)(int)(byte)this.DisplayEmptyCellsAs;
            group.DisplayHidden = this.DisplayHidden;
            group.DisplayXAxis = this.DisplayXAxis;
            group.SeriesColor = this.SeriesColor.ToColorData();
            group.ShowFirst = this.ShowFirst; 
            group.FirstColor = this.FirstMarkerColor.ToColorData();
            group.ShowHigh = this.ShowHigh;
            group.HighColor = this.HighMarkerColor.ToColorData();
            group.ShowLast = this.ShowLast;
            group.LastColor = this.LastMarkerColor.ToColorData();
            group.ShowLow = this.ShowLow;
            group.LowColor = this.LowMarkerColor.ToColorData();
            group.ShowNegative = this.ShowNegative;
            group.NegativeColor = this.NegativeColor.ToColorData();
            group.ShowMarkers = this.ShowMarkers;
            group.MarkersColor = this.MarkersColor.ToColorData();
            group.LineWeight = this.LineWeight;
            group.ManualMax = this.ManualMax;
            group.ManualMin = this.ManualMin;
            group.MaxAxisType = (GrapeCity.Spreadsheet.SparkScale)(int)(byte)this.MaxAxisType;
            group.MinAxisType = (GrapeCity.Spreadsheet.SparkScale)(int)(byte)this.MinAxisType;
            group.RightToLeft = this.RightToLeft;

            // The date range is replaced only when the formula is non-empty; an empty formula
            // leaves whatever date range the target already had.
            var s = this.Formula;
            if (!string.IsNullOrEmpty(s))
                group.ModifyDateRange(s);
        }
    }

}
