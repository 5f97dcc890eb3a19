using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using FarPoint.Win.Spread;

/// <summary>
/// Shows a grid line as an expandable property and lets the designer write it as a call to the
/// constructor taking its type, colors and width.
/// </summary>
internal class GridLineConverter : ExpandableObjectConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor))
            return true;
        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        GridLine line = value as GridLine;
        if (destinationType == typeof(InstanceDescriptor) && line != null)
        {
            Type[] types = new Type[] { typeof(GridLineType), typeof(Color), typeof(Color), typeof(Color), typeof(int) };
            object[] args = new object[] { line.Type, line.Color, line.HighlightColor, line.ShadowColor, line.Width };
            return new InstanceDescriptor(typeof(GridLine).GetConstructor(types), args, true);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
