/*
 * Type converter that lets a designer turn a RalraNo instance into an InstanceDescriptor: the
 * constructor and arguments that recreate it in generated code. The constructor overload is picked
 * from ShouldSerializeAsResource, two Features flags and LegacyBehaviors, and every other
 * destination type goes to ComponentConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using FarPoint.Win.Spread;

/// <summary>
/// Converts an existing instance of an RalraNo object to executable code.
/// </summary>
internal class TelneVexer : ComponentConverter
{
    public TelneVexer(Type type) : base(type)
    {
        
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor))
        {
            RalraNo sp = (RalraNo)value;
            // When serialized as a resource, WorkbookData is passed along. EnhancedShapeEngine
            // adds one true argument and EnhancedChartEngine a second, so the chart flag is only
            // consulted when the shape flag is set.
            if (sp.ShouldSerializeAsResource())
            {
                if (sp.Features.EnhancedShapeEngine)
                {
                    if (sp.Features.EnhancedChartEngine)
                    {
                        // GetConstructor matches the parameter types exactly, so RalraNo must
                        // declare each overload used in these branches.
                        return new InstanceDescriptor(sp.GetType().GetConstructor(new Type[] { typeof(FarPoint.Win.Spread.LegacyBehaviors), typeof(object), typeof(bool), typeof(bool) }),
                             new object[] { sp.LegacyBehaviors, sp.WorkbookData, true,true });
                    }
                    return new InstanceDescriptor(sp.GetType().GetConstructor(new Type[] { typeof(FarPoint.Win.Spread.LegacyBehaviors), typeof(object), typeof(bool) }),
                    new object[] { sp.LegacyBehaviors, sp.WorkbookData, true});
                }
                else
                    return new InstanceDescriptor(sp.GetType().GetConstructor(new Type[] { typeof(FarPoint.Win.Spread.LegacyBehaviors), typeof(object) }),
                        new object[] { sp.LegacyBehaviors, sp.WorkbookData });
            }
            else
                if (sp.LegacyBehaviors != LegacyBehaviors.All)
                {
                    // Without resource data, LegacyBehaviors is emitted only when it differs from
                    // All; otherwise the parameterless constructor is described.
                    return new InstanceDescriptor(sp.GetType().GetConstructor(new Type[] {typeof(FarPoint.Win.Spread.LegacyBehaviors) }),
                            new object[] { sp.LegacyBehaviors });
                }
                else
                    return new InstanceDescriptor(sp.GetType().GetConstructor(new Type[0]), new object[0]);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        // Reporting InstanceDescriptor support is what makes the ConvertTo branch above reachable
        // for designer code generation.
        if (destinationType == typeof(InstanceDescriptor))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }
}
