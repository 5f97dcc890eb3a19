/*
 * Converts an arbitrary value to a target type by trying a fixed chain of strategies, with helpers
 * for reflective Parse calls, culture selection and nullable unwrapping. ConvertValue unwraps
 * nullable types and converters, then tries string parsing, string formatting, the supplied
 * converter, the value's own converter, the source converter, the target type's converter and
 * finally Convert.ChangeType, returning the first result. ParseWithStyles is also called directly
 * by RequiredTypeValidator.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

internal static class ValueConversion
{
    // Methods
    public static object ConvertValue(object value, TypeConverter tc, Type type, TypeConverter sourceTypeConverter, string formatString, IFormatProvider formatProvider)
    {
        // Nullable targets and NullableConverter instances are reduced to their underlying forms,
        // so a target of int? is parsed and converted as int.
        type = GetUnderlyingType(type);
        tc = GetUnderlyingConverter(tc);
        sourceTypeConverter = GetUnderlyingConverter(sourceTypeConverter);
        // String input is parsed first; null means the type has no suitable Parse and the later
        // strategies run, while a Parse that throws propagates its exception.
        if (value is string)
        {
            object obj2 = ParseWithStyles((string)value, type, formatProvider);
            if (obj2 != null)
            {
                return obj2;
            }
        }
        if (type == typeof(string))
        {
            // IFormattable values honour formatString and formatProvider, e.g. 3.5 with "0.00"
            // under the invariant culture gives "3.50".
            if (value is IFormattable)
            {
                return ((IFormattable)value).ToString(formatString, formatProvider);
            }
            return value.ToString();
        }
        if ((tc != null) && tc.CanConvertTo(type))
        {
            return tc.ConvertTo(null, GetCulture(formatProvider), value, type);
        }
        Type type2 = value.GetType();
        TypeConverter converter = TypeDescriptor.GetConverter(type2);
        if ((converter != null) && converter.CanConvertTo(type))
        {
            return converter.ConvertTo(null, GetCulture(formatProvider), value, type);
        }
        if ((sourceTypeConverter != null) && sourceTypeConverter.CanConvertFrom(type2))
        {
            return sourceTypeConverter.ConvertFrom(null, GetCulture(formatProvider), value);
        }
        // The value's assembly public key token, rendered as lowercase hex by ToHexString, is
        // compared case-insensitively with the constant str; together with the type name this
        // selects values that are replaced by the result of their ToArray method before the target
        // converter is tried.
        AssemblyName name = type2.Assembly.GetName();
        string str = "b77a5c561934e089";
        int num = string.Compare(ToHexString(name.GetPublicKeyToken()), str, StringComparison.OrdinalIgnoreCase);
        if (((value != null) && (type2.FullName == "System.Data.Linq.Binary")) && (num == 0))
        {
            value = InvokeToArray(value);
            type2 = value.GetType();
        }
        TypeConverter converter2 = TypeDescriptor.GetConverter(type);
        if ((converter2 != null) && converter2.CanConvertFrom(type2))
        {
            return converter2.ConvertFrom(null, GetCulture(formatProvider), value);
        }
        // Only IConvertible values reach ChangeType; anything else ends in a FormatException built
        // from a resource message naming the value and the target type.
        if (!(value is IConvertible))
        {
            throw new FormatException(string.Format(SpreadResources.ResourceStrings2.GetString("Validator_CantConvertValueToTargetType"), value, type.Name));
        }
        return ChangeType(value, type, formatProvider);
    }

    internal static object InvokeToArray(object obj)
    {
        MethodInfo method = obj.GetType().GetMethod("ToArray");
        try
        {
            obj = method.Invoke(obj, null);
            return obj;
        }
        catch (MethodAccessException methodAccessException)
        {
            throw methodAccessException;
        }
    }

    /// <summary>
    /// Tries public static Parse overloads in a fixed order: (string, NumberStyles,
    /// IFormatProvider) with NumberStyles.Any, then (string, IFormatProvider), then (string). Int32
    /// takes the first and DateTime the second; a type with none of them, such as string, returns
    /// null.
    /// </summary>
    internal static object ParseWithStyles(string s, Type t, IFormatProvider formatProvider)
    {
        object obj2 = null;
        try
        {
            MethodInfo method = t.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string), typeof(NumberStyles), typeof(IFormatProvider) }, null);
            if (method != null)
            {
                obj2 = method.Invoke(null, new object[] { s, NumberStyles.Any, formatProvider });
                return obj2;
            }
            method = t.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string), typeof(IFormatProvider) }, null);
            if (method != null)
            {
                obj2 = method.Invoke(null, new object[] { s, formatProvider });
                return obj2;
            }
            method = t.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(string) }, null);
            if (method != null)
            {
                obj2 = method.Invoke(null, new object[] { s });
            }
        }
        catch (TargetInvocationException targetInvocationException1)
        {
            throw targetInvocationException1;
        }
        return obj2;
    }

    private static CultureInfo GetCulture(IFormatProvider formatProvider)
    {
        // Only a CultureInfo is passed through; any other provider, such as a NumberFormatInfo, is
        // replaced by the invariant culture for TypeConverter calls.
        if ((formatProvider != null) && (formatProvider is CultureInfo))
        {
            return (formatProvider as CultureInfo);
        }
        return CultureInfo.InvariantCulture;
    }

    private static object ChangeType(object value, Type type, IFormatProvider formatProvider)
    {
        try
        {
            // A missing provider means Convert.ChangeType formats with the invariant culture.
            if (formatProvider == null)
            {
                formatProvider = CultureInfo.InvariantCulture;
            }
            return Convert.ChangeType(value, type, formatProvider);
        }
        catch (InvalidCastException invalidCastException)
        {
            throw invalidCastException;
        }
    }

    /// <summary>
    /// Each byte becomes two lowercase hex digits, so {0x0A, 0xFF} gives "0aff" and an empty array
    /// gives an empty string.
    /// </summary>
    public static string ToHexString(byte[] token)
    {
        StringBuilder builder = new StringBuilder();
        foreach (byte num2 in token)
        {
            builder.Append(num2.ToString("x2", CultureInfo.InvariantCulture));
        }
        return builder.ToString();
    }

    private static TypeConverter GetUnderlyingConverter(TypeConverter tc)
    {
        // Converters that are not NullableConverter, and null, are returned unchanged.
        NullableConverter converter = tc as NullableConverter;
        if (converter == null)
        {
            return tc;
        }
        return converter.UnderlyingTypeConverter;
    }

    private static Type GetUnderlyingType(Type type)
    {
        // Strings short-circuit; any other type is unwrapped if it is Nullable<T>, so int? gives
        // int and int stays int.
        if (type == typeof(string))
        {
            return typeof(string);
        }
        return (Nullable.GetUnderlyingType(type) ?? type);
    }
}
