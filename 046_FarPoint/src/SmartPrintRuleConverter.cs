/*
 * Turns SmartPrintRule subclasses into InstanceDescriptor objects so designer code serialization
 * can emit constructor calls for them. For each known rule type it picks the parameterless
 * constructor when the properties match that constructor's defaults, and otherwise the constructor
 * that takes every value. Other destination types and unmatched rule types fall back to the base
 * TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;
using FarPoint.Win.Spread;

using Color=System.Drawing.Color;
using Font=System.Drawing.Font;

internal class SmartPrintRuleConverter : System.ComponentModel.TypeConverter
{
  public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
    // Reporting InstanceDescriptor support is what lets code serialization call ConvertTo below
    // for these rules.
    if (destinationType.Equals(typeof(InstanceDescriptor))) {
      return true;
    }
    return base.CanConvertTo(context, destinationType);
  }

  public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
    if (destinationType == typeof(InstanceDescriptor)) {
      SmartPrintRule rule = (SmartPrintRule)value;
      // BestFitColumnRule and LandscapeRule carry only ResetOption, whose default is None, so None
      // maps to the empty constructor.
      if ((value is BestFitColumnRule) || (value is LandscapeRule)) {
        if (rule.ResetOption.Equals(ResetOption.None)) {
          return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null);
        }
        ConstructorInfo ctor = value.GetType().GetConstructor(new Type[] {
                  typeof(ResetOption)});
        return new InstanceDescriptor(ctor, new object[] { rule.ResetOption });
      }
      if (value is ScaleRule) {
        ScaleRule scaleRule = (ScaleRule)value;
        // Matches the values the parameterless ScaleRule constructor passes (None, 1.0, 0.6, 0.1);
        // for example, StartFactor 0.9 fails this test and emits the four-argument constructor.
        if ((scaleRule.ResetOption.Equals(ResetOption.None) && scaleRule.StartFactor.Equals(1f)) && (scaleRule.EndFactor.Equals(0.6f) && scaleRule.Interval.Equals(0.1f))) {
          return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null);
        }
        ConstructorInfo scaleCtor = value.GetType().GetConstructor(new Type[] {
                   typeof(ResetOption),
                   typeof(float),
                   typeof(float),
                   typeof(float)});
        return new InstanceDescriptor(scaleCtor, new object[] { scaleRule.ResetOption, scaleRule.StartFactor, scaleRule.EndFactor, scaleRule.Interval });
      }
      if (value is SmartPaperRule) {
        SmartPaperRule paperRule = (SmartPaperRule)value;
        if (paperRule.ResetOption == ResetOption.None) {
          return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null);
        }
        ConstructorInfo paperCtor = value.GetType().GetConstructor(new Type[] {
                  typeof(ResetOption)});
        return new InstanceDescriptor(paperCtor, new object[] { paperRule.ResetOption });
      }
    }
    // Reached for other destination types and for rule subclasses not matched above.
    return base.ConvertTo(context, culture, value, destinationType);
  }
}
