/*
 * Converts enum values to and from strings for property editing, using each member's
 * DescriptionAttribute text as its display name and the member name when it has none. ConvertTo
 * finds the field named for the value and returns its description. ConvertFrom scans every field
 * for a matching description before falling back to Enum.Parse. Only string is accepted as source
 * or destination type.
 */
using System.Runtime.CompilerServices;

namespace Rose.Net
{
    using Microsoft.VisualBasic.CompilerServices;

    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;

    internal class MyEnumValuesConverter : EnumConverter
    {
        private Type _enumType;

        public MyEnumValuesConverter(Type type) : base(type)
        {
            _enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            FieldInfo fi = _enumType.GetField(Enum.GetName(_enumType, RuntimeHelpers.GetObjectValue(value)));
            DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

            if (dna != null)
                return dna.Description;
            else
            {
                return value.ToString();
            }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            foreach (FieldInfo fi in _enumType.GetFields())
            {
                DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

                // The comparison is binary, so it is case-sensitive: "90º" matches
                // enumRoseClass.Ninety, but a differently cased text does not.
                if (dna != null && Operators.CompareString((string)value, dna.Description, false) == 0)
                    return Enum.Parse(_enumType, fi.Name);
            }
            // The fallback accepts member names such as "Ninety". An unmatched string makes
            // Enum.Parse throw.
            return Enum.Parse(_enumType, (string)value);
        }
    }
}
