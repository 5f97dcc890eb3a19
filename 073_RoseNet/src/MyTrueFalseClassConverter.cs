/*
 * Shows booleans as "Yes" or "No" rather than True or False, turning any value into a boolean with
 * Conversions.ToBoolean.
 */
namespace Rose.Net
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using Microsoft.VisualBasic.CompilerServices;

    internal class MyTrueFalseClassConverter : BooleanConverter
    {
        [DebuggerNonUserCode]
        public MyTrueFalseClassConverter()
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            return (Conversions.ToBoolean(value) ? "Yes" : "No");
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Only the exact text "Yes" gives true. "yes", null or any other string gives false.
            return ((string)value == "Yes");
        }
    }
}
