/*
 * Tells the designer how to rebuild a smart print rule in code by returning an InstanceDescriptor
 * for one of its constructors. A rule whose values all match the parameterless constructor's
 * defaults gets that constructor; otherwise the constructor taking the rule's stored values is
 * chosen.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using FarPoint.Win.Spread;

class SmartPrintRuleConverter : TypeConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType.Equals(typeof(InstanceDescriptor)))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor))
        {
            // The cast runs before any type test, so a value that is not a SmartPrintRule throws
            // InvalidCastException here.
            SmartPrintRule smartPrintRule = (SmartPrintRule)value;

            if (value is BestFitColumnRule || value is LandscapeRule)
            {
                if (smartPrintRule.ResetOption.Equals(ResetOption.None))
                {
                    return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null);
                }
                return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(ResetOption) }), new object[] { smartPrintRule.ResetOption });
            }
            else if (value is ScaleRule)
            {
                ScaleRule scaleRule = (ScaleRule)value;

                // Compares exactly against the ScaleRule defaults. ResetOption.None with factors
                // 1.0 and 0.6 and interval 0.1 gives the parameterless constructor, while an
                // interval of 0.2 gives the four-argument one.
                if (scaleRule.ResetOption.Equals(ResetOption.None) && scaleRule.StartFactor.Equals(1.0F) && scaleRule.EndFactor.Equals(0.6F) && scaleRule.Interval.Equals(0.1F))
                {
                    return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null);
                }
                return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(ResetOption), typeof(float), typeof(float), typeof(float) }), new object[] { scaleRule.ResetOption, scaleRule.StartFactor, scaleRule.EndFactor, scaleRule.Interval });
            }
            else if (value is SmartPaperRule)
            {
                SmartPaperRule smartPaperRule = (SmartPaperRule)value;

                if (smartPaperRule.ResetOption == ResetOption.None)
                {
                    return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null);
                }
                return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(ResetOption) }), new object[] { smartPaperRule.ResetOption });
            }
        }

        // Other destination types, and SmartPrintRule subclasses not tested above, fall through to
        // the base conversion.
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
