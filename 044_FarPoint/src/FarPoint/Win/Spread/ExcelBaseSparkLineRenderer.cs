/*
 * Paints Excel-style sparklines for a cell. PaintSparkline or PaintSparklineWithZoom wraps the
 * Graphics in a cell painter. PaintSparklineValues then resolves the sparkline model, aligns its
 * values with an optional date series, picks the vertical scale and hands the result to PaintData,
 * which is empty here and is drawn by subclasses. CreateChartModelFromExcelSparklineSetting gives
 * subclasses a bare chart model with one plot area whose labels, grids and ticks are hidden. The
 * isActive flag is swapped through the IValueTransformer interface, and the serialization members
 * write and read nothing.
 */
using System;
using FarPoint.Win.Spread.CellType;
using System.Drawing;
using FarPoint.Win.Chart;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Xml;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.CalcEngine;
using ArrayHelper = GrapeCity.CalcEngine.ArrayHelper;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public abstract class ExcelBaseSparkLineRenderer : global::IValueTransformer, ISparklineRenderer, ISerializable, ISerializeSupport
    { 
        protected ExcelBaseSparkLineRenderer() { }

        protected const int OFFSET_MIN = 7;
        protected const float GAP_WIDTH = 0.4f;
        /// <summary>
        /// Set by the IValueTransformer.Transform implementation at the end of the class, which
        /// returns the previous value.
        /// </summary>
        internal bool isActive;
        /// <summary>
        /// The plot area is inset 5% from the left and 15% from the top and covers 90% by 70%, with
        /// no rotation or elevation. Both axes are located by value at 0.0, and only the x-axis
        /// ruler can show, when the setting's DisplayXAxis is true.
        /// </summary>
        protected ChartModel CreateChartModelFromExcelSparklineSetting(ExcelSparklineSetting excelSparklineSetting)
        {
            ChartModel model = new ChartModel();
            model.Fill = new NoFill();
            YPlotArea plotArea = new YPlotArea();
            plotArea.Rotation = 0.0f;
            plotArea.Elevation = 0.0f;
            plotArea.Location = new PointF(0.05f, 0.15f);
            plotArea.Size = new SizeF(0.9f, 0.7f);
            plotArea.XAxis.LabelVisible = false;
            plotArea.XAxis.TitleVisible = false;
            plotArea.XAxis.MajorGridVisible = false;
            plotArea.XAxis.MinorGridVisible = false;
            plotArea.XAxis.MajorTickVisible = false;
            plotArea.XAxis.RulerVisible = excelSparklineSetting.DisplayXAxis;
            plotArea.XAxis.Location = AxisLocation.Value;
            plotArea.XAxis.LocationCustomValue = 0.0;
            plotArea.YAxes[0].Location = AxisLocation.Value;
            plotArea.YAxes[0].LocationCustomValue = 0.0;
            plotArea.YAxes[0].LabelVisible = false;
            plotArea.YAxes[0].TitleVisible = false;
            plotArea.YAxes[0].MajorGridVisible = false;
            plotArea.YAxes[0].MinorGridVisible = false;
            plotArea.YAxes[0].MajorTickVisible = false;
            plotArea.YAxes[0].RulerVisible = false;
            model.PlotAreas.Add(plotArea);
            return model;
        }

        internal void PaintSparklineValues(SpreadCellPainter context, Graphics graphics, Rectangle rectangle, Sparkline source)
        {
            GrapeCity.Spreadsheet.SparklineDataSource sparklineDataSource1;
            // Prefers the model stored at the source's row and column. Without storage it falls
            // back to the sparkline wrapped by an ExcelSparkline in Data, else null, and a null
            // model sends painting to the source's own renderer at the end.
            GrapeCity.Spreadsheet.Sparkline sparkline = source.Storage != null ? source.Storage[source.Row, source.Column] : ((source.Data as ExcelSparkline) == null ? null : ((ExcelSparkline)source.Data).sparkline);
            GraphicsState state;
            if (sparkline != null)
            {
                if ((sparklineDataSource1 = sparkline.DataRange) != null && sparklineDataSource1.Values != null)
                {
                    // Copied so that the resizing and sorting below do not touch the data source's
                    // array.
                    double[] values = ArrayHelper.Clone(sparklineDataSource1.Values);
                    double[] dates = null;
                    double minValue;
                    double maxValue;
                    GrapeCity.Spreadsheet.SparklineGroup sparklineGroup = sparkline.Group;
                    // minValue and maxValue become the date range's bounds and are passed to
                    // PaintData as minDate and maxDate. They are NaN when there is no date axis or
                    // no date range.
                    if (sparklineGroup.IsDateAxis)
                    {
                        GrapeCity.Spreadsheet.SparklineDataSource sparklineDataSource2 = sparklineGroup.DateRange;
                        if (sparklineDataSource2 != null)
                        {
                            dates = sparklineDataSource2.Values;
                            // A date range that gives no array and whose value is an error cancels
                            // painting. This return comes before the graphics state is saved, so
                            // nothing needs restoring.
                            if (dates == null && sparklineDataSource2.Value.ValueType == GrapeCity.CalcEngine.ValueType.Error)
                                return;
                            dates = ArrayHelper.Clone(dates);
                            minValue = sparklineDataSource2.MinValue;
                            maxValue = sparklineDataSource2.MaxValue;
                        }
                        else
                            minValue = maxValue = double.NaN;
                    }
                    else
                    {
                        minValue = maxValue = double.NaN;
                    }
                    // Trims both series to the shorter length so that each value has a date: 5
                    // values with 3 dates keep the first 3 values, and 3 values with 5 dates keep
                    // the first 3 dates. Values are then ordered by date, and any value whose date
                    // is NaN is blanked to NaN.
                    if (dates != null)
                    {
                        int length = dates.Length;
                        if (length < values.Length)
                        {
                            Array.Resize<double>(ref values, dates.Length);
                        }
                        else
                        {
                            length = values.Length;
                            double[] destinationArray = new double[length];
                            for (int index = 0; index < length; ++index)
                                destinationArray[index] = double.NaN;
                            Array.Copy(dates, destinationArray, length);
                            dates = destinationArray;
                        }
                        SortValuesByKey(ref values, ref dates);
                        for (int index = 0; index < length; ++index)
                        {
                            if (double.IsNaN(dates[index]))
                                values[index] = double.NaN;
                        }
                    }
                    // The clip is intersected with the cell rectangle and undone by Restore, so
                    // drawing stays inside the cell without disturbing the caller's clip.
                    state = graphics.Save();
                    graphics.SetClip(rectangle, CombineMode.Intersect);
                    double minimum = double.MaxValue;
                    double maximum = double.MinValue;
                    int count = sparklineGroup.Count;
                    // With dates and no group-wide scale, both bounds come from this sparkline's
                    // aligned values. Otherwise each bound is chosen separately. A group scale
                    // takes the extreme over all Count sparklines, skipping NaN (mins 2, NaN and
                    // -1 give -1); if the scale is not group-wide, the data source's own MinValue
                    // or MaxValue is used.
                    if (dates != null && sparklineGroup.MinAxisType != GrapeCity.Spreadsheet.SparkScale.Group && sparklineGroup.MaxAxisType != GrapeCity.Spreadsheet.SparkScale.Group)
                    {
                        CalcHelper.MinMax(values, out minimum, out maximum);
                    }
                    else
                    {
                        if (sparklineGroup.MinAxisType == GrapeCity.Spreadsheet.SparkScale.Group)
                        {
                            for (int index = 0; index < count; ++index)
                            {
                                double value = sparklineGroup[index].DataRange.MinValue;
                                if (!double.IsNaN(value))
                                    minimum = Math.Min(minimum, value);
                            }
                        }
                        else if (dates != null)
                            CalcHelper.MinMax(values, out minimum, out maximum);
                        else
                            minimum = sparklineDataSource1.MinValue;
                        if (sparklineGroup.MaxAxisType == GrapeCity.Spreadsheet.SparkScale.Group)
                        {
                            for (int index = 0; index < count; ++index)
                            {
                                double value = sparklineGroup[index].DataRange.MaxValue;
                                if (!double.IsNaN(value))
                                    maximum = Math.Max(maximum, value);
                            }
                        }
                        else
                            maximum = sparklineDataSource1.MaxValue;
                    }
                    // If neither bound was found, minimum stays at double.MaxValue and maximum at
                    // double.MinValue, so this check skips drawing.
                    if (minimum <= maximum)
                        PaintData(context, rectangle, values, minimum, maximum, dates, minValue, maxValue, sparklineGroup.Setting);
                    graphics.Restore(state);
                }
            }
            else
                source.Renderer.PaintSparkline(graphics, rectangle, source);
        }

        /// <summary>
        /// False here unless a subclass overrides it.
        /// </summary>
        internal virtual bool SupportsDateAxis
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// True here unless a subclass overrides it.
        /// </summary>
        private protected virtual bool IsRenderingEnabled
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Builds the identity index array 0..n-1 and lets ArrayHelper.Sort reorder it against
        /// keys. It then gathers both values and keys through that index order into new arrays, so
        /// each value stays paired with its key. values must have at least keys.Length entries;
        /// PaintSparklineValues makes the lengths equal first.
        /// </summary>
        internal void SortValuesByKey(ref double[] values, ref double[] keys)
        {
            int length = keys.Length;
            double[] numArray1 = new double[length];
            int[] numArray2 = new int[length];
            for (int index = 0; index < length; ++index)
                numArray2[index] = index;
            ArrayHelper.Sort(numArray2, keys);
            for (int index = 0; index < length; ++index)
                numArray1[index] = values[numArray2[index]];
            values = numArray1;
            numArray1 = new double[length];
            for (int index = 0; index < length; ++index)
                numArray1[index] = keys[numArray2[index]];
            keys = numArray1;
        }

        /// <summary>
        /// Empty in the base class; subclasses draw here. They receive the aligned values, the
        /// vertical bounds, the dates (or null), the date range bounds and the group's setting.
        /// </summary>
        private protected virtual void PaintData(IPaintingContext context, Rectangle rectangle, double[] values, double minimum, double maximum, double[] dates, double minDate, double maxDate, GrapeCity.Spreadsheet.SparklineSetting setting)
        {
        }

        /// <summary>
        /// Paints at zoom factor 1.
        /// </summary>
        public virtual void PaintSparkline(Graphics graphics, Rectangle rectangle, Sparkline sparkline)
        {
            PaintSparklineWithZoom(graphics, rectangle, sparkline, 1f);
        }

        /// <summary>
        /// Throws ArgumentException unless the sparkline is non-null and has an
        /// ExcelSparklineSetting. The cell painter is built over a SpreadWindowGraphics wrapper
        /// with the given zoom. It uses DPI-aware zoom only when the sheet's spread control is in
        /// ZoomDpiSupport mode, and the wrapper is disposed after painting.
        /// </summary>
        internal void PaintSparklineWithZoom(Graphics graphics, Rectangle rectangle, Sparkline sparkline, float zoomFactor)
        {
            if (sparkline == null || !(sparkline.Setting is ExcelSparklineSetting))
                throw new ArgumentException("ExcelSparkline cannot be painted because the setting is not correct.");
            var windowGraphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 0);
            var paintContext = new SpreadCellPainter(windowGraphics, graphics, sparkline.SheetView, sparkline.SheetView.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false)
            {
                ZoomFactorIncludeDpi = zoomFactor
            };
            PaintSparklineValues(paintContext, graphics, rectangle, sparkline);
            windowGraphics.Dispose();
        }

        /// <summary>
        /// Writes no data; subclasses may override it.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Writes nothing and reports success; Deserialize below likewise reads nothing.
        /// </summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            return true;
        }

        public virtual bool Deserialize(XmlNodeReader r)
        {
            return true;
        }

        /// <summary>
        /// Stores value as the new isActive flag and returns the old one boxed. value must be a
        /// non-null boxed bool, or the cast throws.
        /// </summary>
        object global::IValueTransformer.Transform(object value)
        {
            object previous = this.isActive;
            this.isActive = (bool)value;
            return previous;
        }
    }
}
