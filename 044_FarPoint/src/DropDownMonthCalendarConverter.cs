/*
 * Two type converters let design-time code serialization rebuild month-calendar objects as
 * constructor calls. Each reports that it can produce an InstanceDescriptor, and for any other
 * target type, or a value of another type, it defers to TypeConverter.
 */
using FarPoint.Win.Spread.CellType;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

class DropDownMonthCalendarConverter : TypeConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor) && value is SpreadDropDownMonthCalendar)
        {
            // A drop-down calendar is described by the first public constructor its runtime type
            // reports, called with no arguments, so no property values travel in the descriptor.
            // The final false marks the description as incomplete, so the serializer still writes
            // the properties separately.
            Type objectType = value.GetType();
            var ctor = objectType.GetConstructors();
            ConstructorInfo ctorInfo = ctor[0];

            if (ctorInfo != null)
            {
                return new InstanceDescriptor(ctorInfo, null, false);
            }
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}


class MonthCalendarConverter : TypeConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor) && value is SpreadMonthCalendar)
        {
            Type objectType = value.GetType();
            SpreadMonthCalendar cal = (SpreadMonthCalendar)value;
            // The calendar is recreated through a five-argument constructor whose parameter order
            // must match the array passed below: OK text, cancel text, date format info, calendar
            // format and default date. If no such constructor exists, the base converter handles
            // the value.
            ConstructorInfo ctorInfo = objectType.GetConstructor(new Type[]
				{
					typeof (string), typeof (string), 
					typeof (DateTimeFormatInfo), typeof (string), typeof (DateTime)
				});
            if (ctorInfo != null)
            {
                return new InstanceDescriptor(ctorInfo, new object[]
                    {
                        cal.OkText, cal.CancelText, cal.DateTimeInfo, cal.CalendarFormat, cal.DateDefault
                    }, false);
            }
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
