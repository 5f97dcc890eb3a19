/*
 * Lets the designer show a SpreadChart by its Name and write it out as constructor code. For an
 * InstanceDescriptor, ConvertTo picks one of four constructor calls. In design mode, when the
 * chart's sheet reports ShouldSerializeAsResource, it uses the parameterless constructor. When
 * ChartAnchor is set, it uses a thirteen-argument constructor that carries the anchor values. A
 * hidden chart whose visibility may change uses the same constructor with fixed anchor values, and
 * every other chart uses a two-argument (series, name) constructor. Null values and other
 * destination types are handed to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using FarPoint.Win.Spread.Chart;

internal class SpreadChartTypeConverter : TypeConverter
{

    /// <summary>
    /// Reporting both string and InstanceDescriptor is what lets design-time code serialization ask
    /// this converter for construction code.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(string)) return true;
        if (destinationType == typeof(InstanceDescriptor)) return true;

        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        // The cast comes before the null check, so a value that is not a SpreadChart throws
        // InvalidCastException, while null falls through to the base converter.
        SpreadChart spreadChart = (SpreadChart)value;
        if (spreadChart == null) return base.ConvertTo(context, culture, value, destinationType);
        if (destinationType == typeof(string))
        {
            return spreadChart.Name;
        }
        if (destinationType == typeof(InstanceDescriptor))
        {
            if (spreadChart.DesignMode)
            {
                var sheetView = spreadChart.GetSheetView();

                // When this resource check passes, the chart is emitted as a plain new
                // SpreadChart() and the anchor and visibility branches below are never reached.
                if (sheetView != null && sheetView.RalraNo != null && sheetView.RalraNo.ShouldSerializeAsResource())
                {
                    ConstructorInfo constructorInfo = typeof(SpreadChart).GetConstructor(new System.Type[0] { });

                    return new InstanceDescriptor((MemberInfo)constructorInfo, (System.Collections.ICollection)new object[0] { });
                }
            }

            // The object array must follow the Type[] signature exactly. After LastModifiedSeries,
            // Name and Visible come the eight anchor integers in the order p_a, p_b, p_e, p_f,
            // p_c, p_d, p_g, p_h, then canChangeVisibleProperty and f. If the signature matches no
            // constructor, GetConstructor returns null.
            if (spreadChart.ChartAnchor != null)
            {
                ConstructorInfo constructorInfo = typeof(SpreadChart).GetConstructor(new System.Type[]{
                                typeof(FarPoint.Win.Chart.Series),
                                typeof(string),
                                typeof(bool),
                                typeof(int),
                                typeof(int),
                                typeof(int),
                                typeof(int),
                                typeof(int),
                                typeof(int),
                                typeof(int),
                                typeof(int),
                                typeof(bool),
                                typeof(bool)
                            });

                // Create an InstanceDescriptor that references the constructor.
                // The CodeDom serializer will invoke the specified constructor, passing in the
                // arguments that are provided in this object array.
                return new InstanceDescriptor((MemberInfo)constructorInfo,
                    (System.Collections.ICollection)new object[]{
                            spreadChart.LastModifiedSeries,
                            spreadChart.Name,
                            spreadChart.Visible,
                            spreadChart.ChartAnchor.p_a,
                            spreadChart.ChartAnchor.p_b,
                            spreadChart.ChartAnchor.p_e,
                            spreadChart.ChartAnchor.p_f,
                            spreadChart.ChartAnchor.p_c,
                            spreadChart.ChartAnchor.p_d,
                            spreadChart.ChartAnchor.p_g,
                            spreadChart.ChartAnchor.p_h,
                            spreadChart.canChangeVisibleProperty,
                            spreadChart.f
                    }, false);
            }

            // Without an anchor, a chart with Visible false that can still change visibility keeps
            // the long constructor so that its Visible value is written out. The eight anchor
            // slots get -1 four times, then 0 four times.
            if (spreadChart.Visible == false && spreadChart.canChangeVisibleProperty == true)
            {
                ConstructorInfo constructorInfo = typeof(SpreadChart).GetConstructor(new System.Type[]{
                                typeof(FarPoint.Win.Chart.Series),
                                typeof(string),
                                typeof(bool),
                                typeof(int),
                                typeof(int),
                                typeof(int),
                                typeof(int),
                                typeof(int),
                                typeof(int),
                                typeof(int),
                                typeof(int),
                                typeof(bool),
                                typeof(bool)
                            });

                // Create an InstanceDescriptor that references the constructor.
                // The CodeDom serializer will invoke the specified constructor, passing in the
                // arguments that are provided in this object array.
                return new InstanceDescriptor((MemberInfo)constructorInfo,
                    (System.Collections.ICollection)new object[]{
                            spreadChart.LastModifiedSeries,
                            spreadChart.Name,
                            spreadChart.Visible,
                            -1,
                            -1,
                            -1,
                            -1,
                            0,
                            0,
                            0,
                            0,
                            spreadChart.canChangeVisibleProperty,
                            spreadChart.f
                    }, false);
            }
            else
            {
                // Fallback is always to the existing constructor signature (chart,name)
                ConstructorInfo constructorInfo = typeof(SpreadChart).GetConstructor(new System.Type[]{
                    typeof(FarPoint.Win.Chart.Series),
                    typeof(string)});

                // Create an InstanceDescriptor that references the constructor.
                // The CodeDom serializer will invoke the specified constructor, passing in the
                // arguments that are provided in this object array.
                return new InstanceDescriptor((MemberInfo)constructorInfo,
                    (System.Collections.ICollection)new object[]{
                    spreadChart.LastModifiedSeries,
                    spreadChart.Name
                    }, false);
            }
        }
        // Reached only for destination types other than string and InstanceDescriptor.
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
