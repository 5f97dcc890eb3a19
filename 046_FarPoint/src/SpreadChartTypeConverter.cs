/*
 * Converts a SpreadChart either to its name as a string or to an InstanceDescriptor, which tells
 * designer code serialization which SpreadChart constructor to call and with what arguments.
 * CanConvertTo advertises both targets and defers all others to the base class. ConvertTo checks
 * its cases in a fixed order: resource serialization in design mode, then an anchored chart, then
 * a hidden chart whose visibility may change, then a plain chart. A null value, or any other
 * target type, falls through to the base converter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;

internal class SpreadChartTypeConverter : TypeConverter
{
    // Methods
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(string))
        {
            return true;
        }
        if (destinationType == typeof(InstanceDescriptor))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        // A non-null value that is not a SpreadChart makes this cast throw, while null passes
        // through and reaches the base call.
        FarPoint.Win.Spread.Chart.SpreadChart chart = (FarPoint.Win.Spread.Chart.SpreadChart)value;
        if (chart != null)
        {
            if (destinationType == typeof(string))
            {
                return chart.Name;
            }
            if (destinationType == typeof(InstanceDescriptor))
            {
                SpreadChart chart2;
                // When the owning sheet's RalraNo serializes as a resource, only the empty
                // constructor is emitted, so the generated call carries no chart state.
                if (chart.DesignMode)
                {
                    FarPoint.Win.Spread.SheetView view = chart.GetSheetView();
                    if (((view != null) && (view.RalraNo != null)) && view.RalraNo.ShouldSerializeAsResource())
                    {
                        return new InstanceDescriptor(typeof(FarPoint.Win.Spread.Chart.SpreadChart).GetConstructor(Type.EmptyTypes), new object[0]);
                    }
                }
                var anchor = chart.Anchor;
                if (anchor != null)
                {
                    chart2 = chart;
                    // The trailing false marks the descriptor incomplete, so the serializer also
                    // writes property settings after this constructor call.
                    return new InstanceDescriptor(typeof(FarPoint.Win.Spread.Chart.SpreadChart).GetConstructor(new Type[] { typeof(Series), typeof(string), typeof(bool), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(bool), typeof(bool) }), new object[] { chart2.LastModifiedSeries, chart2.Name, chart2.Visible, anchor.StartRow, anchor.StartColumn, anchor.EndRow, anchor.EndColumn, anchor.Order, anchor.Index, anchor.RowSpanExtra, anchor.ColumnSpanExtra, chart2.canChangeVisibleProperty, chart2.dynamicSize }, false);
                }
                if (!chart.Visible && chart.canChangeVisibleProperty)
                {
                    chart2 = chart;
                    // With no anchor, the four position arguments become -1 and order, index and
                    // both span extras become 0.
                    return new InstanceDescriptor(typeof(FarPoint.Win.Spread.Chart.SpreadChart).GetConstructor(new Type[] { typeof(Series), typeof(string), typeof(bool), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(bool), typeof(bool) }), new object[] { chart2.LastModifiedSeries, chart2.Name, chart2.Visible, -1, -1, -1, -1, 0, 0, 0, 0, chart2.canChangeVisibleProperty, chart2.dynamicSize }, false);
                }
                chart2 = chart;
                // Visible, unanchored charts need only the last modified series and the name.
                return new InstanceDescriptor(typeof(FarPoint.Win.Spread.Chart.SpreadChart).GetConstructor(new Type[] { typeof(Series), typeof(string) }), new object[] { chart2.LastModifiedSeries, chart2.Name }, false);
            }
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
