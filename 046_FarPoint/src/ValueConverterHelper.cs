/*
 * Bundles a TypeConverter, a format provider and a parsing flag to test or perform conversion of
 * an edited value to a given type. CanConvertValue and TryConvertValue both try the converter
 * first and, only if that fails and parsing is enabled, fall back to ParseValue. ParseValue
 * mirrors ValueConversion.ParseWithStyles but reports Parse failures as FormatException.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

internal class ValueConverterHelper
{
    private TypeConverter converter;
    private IFormatProvider formatProvider;
    private bool parsingEnabled;

    // Methods
    public ValueConverterHelper(TypeConverter converter, IFormatProvider formatProvider, bool parse)
    {
        this.converter = converter;
        this.formatProvider = formatProvider;
        this.parsingEnabled = parse;
    }

    public bool CanConvertValue(object editedValue, Type validateType)
    {
        if (editedValue == null)
        {
            // For null, the answer rests entirely on what the converter reports for a null source
            // type.
            return this.converter.CanConvertFrom(null);
        }
        if (this.converter.CanConvertFrom(editedValue.GetType()))
        {
            return true;
        }
        if (this.parsingEnabled)
        {
            try
            {
                object obj2 = ParseValue(editedValue.ToString(), validateType, this.formatProvider);
                // The parsed object's runtime type must equal validateType exactly; any parse
                // failure counts as not convertible.
                if ((obj2 != null) && (obj2.GetType() == validateType))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        return false;
    }

    internal static object ParseValue(string s, Type t, IFormatProvider formatProvider)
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
        catch (TargetInvocationException exception)
        {
            // Unwraps the reflection wrapper so callers see the Parse method's own message, with
            // its exception kept as the inner exception.
            throw new FormatException(exception.InnerException.Message, exception.InnerException);
        }
        return obj2;
    }

    public object TryConvertValue(object editedValue, Type validateType)
    {
        try
        {
            // A null editedValue throws here and is swallowed by the empty catch; with parsing
            // enabled, its ToString throws again and null is returned, so null input always yields
            // null.
            if (this.converter.CanConvertFrom(editedValue.GetType()))
            {
                return this.converter.ConvertFrom(editedValue);
            }
        }
        catch
        {
        }
        if (this.parsingEnabled)
        {
            try
            {
                return ParseValue(editedValue.ToString(), validateType, this.formatProvider);
            }
            catch
            {
                return null;
            }
        }
        // Null signals that no strategy produced a value.
        return null;
    }
}
