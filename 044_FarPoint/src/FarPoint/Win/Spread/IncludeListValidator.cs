/*
 * Defines a cell validator that accepts an edited value only when its text equals one entry of a
 * candidate list, along with two helpers that convert values between types. The validator keeps
 * the list in one array that can be null. The getter, the two serialization paths (binary and
 * XML), cloning and validation all read that array. ParsingConverter first tries a TypeConverter
 * and then falls back to a static Parse method found by reflection. ValueConversion runs a longer,
 * fixed chain: string parsing, string formatting, source, runtime and target converters, then
 * Convert.ChangeType.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Runtime.Serialization;

using System.Xml;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{ 
	/// <summary>
	/// The TypeConverter attribute ties the designer to the nested converter below, which rebuilds
	/// the validator through its parameterless constructor.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false), Serializable()]
    [ToolboxBitmap(typeof(RalraNo), "IncludeListValidator.png"), TypeConverter (typeof(IncludeListValidator.IncludeListValidatorConverter))]
    public class IncludeListValidator : BaseDataValidator
	{       
        /// <summary>
        /// Holds the permitted values and may be null. The Candidates getter turns null into an
        /// empty array, while Validate reads this field directly and treats null as an empty list.
        /// </summary>
        private string[] _canditates;
        private const int IncludeListValidator_saveVersion = 1;

        /// <summary>
        /// Stores the base data, then a version number and the candidate array under fixed keys
        /// that the serialization constructor below reads back by the same names.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("IncludeListValidator_saveVersion", IncludeListValidator_saveVersion);
            info.AddValue("_canditates", _canditates);
        }

        /// <summary>
        /// Restores the candidate array saved by GetObjectData. The version is read first, so the
        /// stored data must contain that key.
        /// </summary>
        public IncludeListValidator(SerializationInfo info, StreamingContext context) : base(info, context) 
        {
            int i_save_version = info.GetInt32("IncludeListValidator_saveVersion");
            _canditates = (string[])info.GetValue("_canditates", typeof(string[]));
        }

        /// <summary>
        /// Writes the base XML first, then one Candidates element holding a "c" child per entry, in
        /// list order. An empty list writes nothing, and Deserialize then yields an empty array.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // The check goes through the Candidates getter, which replaces a null field with an
            // empty array, so the loop below never sees a null array.
            if (ShouldSerializeCandidates())
            {
                w.WriteStartElement("Candidates");
                for (int i = 0; i < _canditates.Length; i++)
                {
                    w.WriteElementString("c", _canditates[i]);
                }
                w.WriteEndElement();
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the list from the "c" children of Candidates. For example,
        /// &lt;Candidates&gt;&lt;c&gt;A&lt;/c&gt;&lt;c/&gt;&lt;/Candidates&gt; yields {"A", ""}. If
        /// no Candidates element is present, the list becomes an empty array rather than staying
        /// unchanged.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            bool b_notread = false;
            bool b_candidatestag = false;
            bool b_candidatetag = false;
            // An empty element has no children to read, so the existing list is kept as it is.
            if (r.IsEmptyElement) return true;
            List<string> a_candidates = new List<string>();
            // The first pass looks at the node the base stopped on; every later pass advances the
            // reader. Text is collected only while inside both a Candidates element and a c element,
            // so text elsewhere in the node is ignored.
            while (b_notread ? r.Read() : true)
            {
                b_notread = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:

                        // Only a "c" element met after Candidates has opened starts a new entry.
                        // Other elements are skipped.
                        if (r.Name.Equals("Candidates"))
                        {
                            b_candidatestag = true;
                        }
                        else if (b_candidatestag)
                        {
                            if (r.Name.Equals("c"))
                            {
                                a_candidates.Add(string.Empty);
                                // An empty "c" adds an empty string but never waits for text, so
                                // the next text node cannot be attached to it.
                                b_candidatetag = !r.IsEmptyElement;
                            }
                        }
                        break;

                    case XmlNodeType.Text:
                        if (b_candidatetag)
                        {
                            // Text is appended rather than assigned, so a value split across
                            // several text nodes is joined into one entry.
                            a_candidates[a_candidates.Count - 1] += r.Value;
                        }
                        break;
                    // Closing Candidates ends collection, so any "c" elements after it are
                    // ignored.
                    case XmlNodeType.EndElement:
                        if (b_candidatestag && r.Name.Equals("Candidates"))
                        {
                            b_candidatestag = false;
                        }
                        else if (b_candidatetag)
                        {
                            if (r.Name.Equals("c"))
                            {
                                b_candidatetag = false;
                            }
                        }
                        break;
                }
                       
            }

            // The list replaces the field even when it is empty.
            _canditates = a_candidates.ToArray();
            return true;
        }

        /// <summary>
        /// List of valid values permitted by this validator
        /// </summary>
        [FpDescription("pd:IncludeListValidator_Candidates")]
        public string[] Candidates
        {
            // The lazy empty array lets callers use Length and indexing without a null check. It
            // also undoes ResetCandidates the next time the property is read.
            get
            {
                if (null == _canditates)
                {
                    _canditates = new string[0];
                }
                return _canditates; 
            }
            // Null is accepted here, and Validate then rejects every value.
            set
            {
                _canditates = value;
            }
        }

		public IncludeListValidator() { }

        /// <summary>
        /// Checks the candidates in order and stops at the first match. A null candidate matches
        /// only a null edited value. Any other candidate must equal the edited value's ToString()
        /// exactly, by case-sensitive ordinal comparison, so "abc" does not match "ABC". With no
        /// candidates the value is invalid.
        /// </summary>
        internal protected override bool Validate(ValidateActionContext context)
        {
            bool valid = false;
            if (null != _canditates)
            {
                foreach (string val in _canditates)
                {
                    if (null == val && null == context.EditedValue)
                    {
                        valid = true;
                        break;
                    }
                    else if (null != context.EditedValue &&
                                  val == context.EditedValue.ToString())
                    {
                        valid = true;
                        break;
                    }
                }
               
            }
            // The result is stored on the context and also returned.
            context.valid = valid;
            return valid;
        }

        /// <summary>
        /// Clones through the base and gives the copy its own candidate array, so later changes to
        /// one list do not affect the other.
        /// </summary>
        internal protected override DataValidator Clone(GrapeCity.Spreadsheet.Conditional.ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine)
        {
            var l = base.Clone(targetConditionalObject, originEngine, targetEngine) as IncludeListValidator;
            // Reading Candidates.Length first turns a null field into an empty array, which makes
            // the CopyTo on the field below safe to call.
            l._canditates = new string[Candidates.Length];
            _canditates.CopyTo(l.Candidates, 0);
            return l;
        }

        /// <summary>
        /// True only when at least one candidate exists. The getter makes a null field count as
        /// empty.
        /// </summary>
        internal bool ShouldSerializeCandidates()
        {
            return Candidates.Length != 0;
        }

        /// <summary>
        /// Sets the field back to null. The getter then reports an empty list.
        /// </summary>
        internal void ResetCandidates()
        {
            _canditates = null;
        }

        /// <summary>
        /// Lets design-time code generation describe a validator as a call to its parameterless
        /// constructor with no arguments. The false flag marks that description as incomplete, so
        /// the properties must be set separately.
        /// </summary>
        private class IncludeListValidatorConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    IncludeListValidator l = (IncludeListValidator)value;
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(l.GetType().GetConstructor(Type.EmptyTypes), null, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
                
            }
        }
    }
}

/// <summary>
/// Wraps one TypeConverter with a format provider and a flag that decides whether reflection-based
/// Parse is tried when the converter cannot handle a value.
/// </summary>
internal class ParsingConverter
{
    private TypeConverter converter;
    private IFormatProvider provider;
    private bool allowStringParse;

    public ParsingConverter(TypeConverter converter, IFormatProvider provider, bool b_allowStringParse)
    {
        this.converter = converter;
        this.provider = provider;
        allowStringParse = b_allowStringParse;
    }

    /// <summary>
    /// Answers whether a value can become dataType. It asks the converter first, then, if parsing
    /// is allowed, actually parses the value's string form. Only a result of exactly dataType
    /// counts, and any exception means false.
    /// </summary>
    public bool CanConvertToType(object value, Type dataType)
    {
        // A null value passes a null type to the converter and never reaches the parse fallback.
        if (value == null)
        {
            return converter.CanConvertFrom(null);
        }
        if (converter.CanConvertFrom(value.GetType()))
        {
            return true;
        }
        if (allowStringParse)
        {
            try
            {
                object o = ParseWithReflection(value.ToString(), dataType, provider);
                if (null != o && o.GetType() == dataType)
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

    #region string parse
    /// <summary>
    /// Finds a public static Parse on dataType and tries three overloads in order: (string,
    /// NumberStyles, IFormatProvider), then (string, IFormatProvider), then (string). For int with
    /// the invariant culture, "1,234" matches the first overload and parses to 1234 because
    /// NumberStyles.Any allows group separators. A type with none of these overloads, such as
    /// string, yields null.
    /// </summary>
    internal static object ParseWithReflection(string s, Type dataType, IFormatProvider provider)
    {
        object result = null;
        try
        {
            // For known types we should try to prefer numeric 'Parse' overload if existing.
            var parseMethod = dataType.GetMethod("Parse",
                      System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static,
                      null,
                      new Type[] { typeof(string), typeof(global::System.Globalization.NumberStyles), typeof(global::System.IFormatProvider) },
                      null);

            // NumberStyles.Any is passed unconditionally, so currency symbols, exponents and
            // surrounding whitespace are all accepted by numeric types.
            if (parseMethod != null)
            {
                return parseMethod.Invoke(null, new object[] { s, global::System.Globalization.NumberStyles.Any, provider });
            }
            else
            {
                parseMethod = dataType.GetMethod("Parse",
                                                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static,
                                                    null,
                                                    new Type[] { typeof(string), typeof(global::System.IFormatProvider) },
                                                    null);

                if (parseMethod != null)
                {
                    return parseMethod.Invoke(null, new object[] { s, provider });
                }
                else
                {
                    parseMethod = dataType.GetMethod("Parse",
                                                            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static,
                                                            null,
                                                            new Type[] { typeof(string) },
                                                            null);

                    if (parseMethod != null)
                    {
                        return parseMethod.Invoke(null, new object[] { s });
                    }
                }
            }
        }
        catch (System.Reflection.TargetInvocationException tie)
        {
            // Reflection wraps the parser's exception, so the inner exception is unwrapped into a
            // FormatException that keeps the original message.
            throw new FormatException(tie.InnerException.Message, tie.InnerException);
        }
        return result;
    }
    #endregion

    /// <summary>
    /// Tries the converter first and ignores its exceptions, then falls back to parsing the value's
    /// string form when that is allowed. Null means no conversion. A null value also ends as null,
    /// because both steps fail inside their try blocks.
    /// </summary>
    public object ConvertValue(object val, Type dataType)
    {
        try
        {
            if (converter.CanConvertFrom(val.GetType()))
            {
                return converter.ConvertFrom(val);
            }
        }
        catch
        {
            // For special cases for which native types have not 
            // predefined type converter and we want to support 
            // advance data mapping by means of type conversion mechanism
            // we expect one of the converters used to handle the conversion.
            // Since we make multiple converter to take a crack at converting n
            // the value we need to gracefully ignore exceptions that could be returned
            // from other converters
            // Eg. Converting a DateTime to double is supported by the SqlDateTimeConverter
            // An exception is thrown by StringConverter if it can't convert a given value.
            // We ignore such exceptions.
        }
        // A parse failure is also reported as null instead of an exception.
        if (allowStringParse)
        {
            try
            {
                object ret = ParseWithReflection(val.ToString(), dataType, provider);
                return ret;
            }
            catch
            {
                return null;
            }
        }
        return null;
    }
}

/// <summary>
/// Converts a value to a target type, trying each approach in turn until one applies. Nullable
/// types and NullableConverter are unwrapped first, so the chain works on the underlying type.
/// </summary>
internal static class ValueConversion
{
    public static object ConvertValue(object value, TypeConverter sourceConverter, Type dataType, TypeConverter dataTypeConverter, string format, IFormatProvider provider)
    {
        // For example, int? becomes int, so "5" parses with int.Parse and the result is boxed the
        // same way.
        dataType = GetUnderlyingType(dataType);
        sourceConverter = GetUnderlyingConverter(sourceConverter);
        dataTypeConverter = GetUnderlyingConverter(dataTypeConverter);
        // Strings are parsed first. A Parse that rejects the text throws instead of falling
        // through, so "abc" to int fails here. Only a type with no Parse method, which gives null,
        // moves on to the steps below.
        if (value is string)
        {
            object ret = ParseString((string)value, dataType, provider);
            if (null != ret)
            {
                return ret;
            }
        }
        // A string target is reached only after parsing produced nothing, because string has no
        // Parse. IFormattable values then use the given format string, so 3.5 with format "0.00"
        // gives "3.50".
        if (dataType == typeof(string))
        {
            if (value is IFormattable)
            {
                return (value as IFormattable).ToString(format, provider);
            }
            return value.ToString();
        }
        // Converters receive a CultureInfo taken from the provider, or the invariant culture when
        // the provider is not one.
        if (null != sourceConverter && sourceConverter.CanConvertTo(dataType))
        {
            return sourceConverter.ConvertTo(null, ToCulture(provider), value, dataType);
        }

        //Dynamically load the converter for the source type
        var valueType = value.GetType();
        // Looked up from the value's runtime type, which can differ from the type sourceConverter
        // was made for.
        var converter = TypeDescriptor.GetConverter(valueType);
        if (null != converter && converter.CanConvertTo(dataType))
        {
            return converter.ConvertTo(null, ToCulture(provider), value, dataType);
        }

        // The target's own converter is tried only after both source-side converters have
        // declined.
        if (null != dataTypeConverter && dataTypeConverter.CanConvertFrom(valueType))
        {
            return dataTypeConverter.ConvertFrom(null, ToCulture(provider), value);
        }

        // The assembly's public key token is turned into hex text and compared without regard to
        // case against the fixed token.
        var assemblyName = valueType.Assembly.GetName();
        var publicKeyToken = "b77a5c561934e089"; //Microsoft Data Linq public key token;
        var isDataLinqAssembly = string.Compare(ToHexString(assemblyName.GetPublicKeyToken()), publicKeyToken, StringComparison.OrdinalIgnoreCase) == 0;
        // A binary value from that assembly is replaced by the result of its ToArray, and the
        // later lookups use the new value's type.
        if (null != value && valueType.FullName == "System.Data.Linq.Binary" && isDataLinqAssembly)
        {
            value = ConvertToArray(value);
            valueType = value.GetType();
        }

        // Looked up fresh from the target type, so this can succeed even when dataTypeConverter
        // was null or declined.
        var converterToNetType = TypeDescriptor.GetConverter(dataType);

        if (null != converterToNetType && converterToNetType.CanConvertFrom(valueType))
        {
            return converterToNetType.ConvertFrom(null, ToCulture(provider), value);
        }

        // Convert.ChangeType needs IConvertible, so any other value ends with a FormatException
        // naming the value and the target type.
        if (!(value is IConvertible))
        {
            throw new FormatException(string.Format(SpreadResources.Strings.GetString("Validator_CantConvertValueToTargetType"), 
                value, dataType.Name));
        }
        return ChangeType(value, dataType, provider);
    }

    /// <summary>
    /// for data binding where column datatype is binary and object datatype is array -- Byte[]
    /// </summary>
    internal static object ConvertToArray(object val)
    {
        // Calls the value's public parameterless ToArray through reflection and returns whatever
        // that call returns.
        MethodInfo toArrayMethodInfo = val.GetType().GetMethod("ToArray");
        try
        {
            val = toArrayMethodInfo.Invoke(val, null);
        }
        catch (MethodAccessException)
        {
            throw;
        }

        return val;           
    }

    #region string parse
    /// <summary>
    /// Uses the same three Parse overloads in the same order as
    /// ParsingConverter.ParseWithReflection. Here, though, a TargetInvocationException reaches the
    /// caller still wrapped, and ConvertValue does not catch it.
    /// </summary>
    internal static object ParseString(string s, Type dataType, IFormatProvider provider)
    {
        object result = null;
        try
        {
            // For known types we should try to prefer numeric 'Parse' overload if existing.
            var parseMethod = dataType.GetMethod("Parse",
                      BindingFlags.Public | BindingFlags.Static,
                      null,
                      new Type[] { typeof(string), typeof(NumberStyles), typeof(IFormatProvider) },
                      null);

            if (parseMethod != null)
            {
                return parseMethod.Invoke(null, new object[] { s, NumberStyles.Any , provider });
            }
            else
            {
                parseMethod = dataType.GetMethod("Parse",
                                                    BindingFlags.Public | BindingFlags.Static,
                                                    null,
                                                    new Type[] { typeof(string), typeof(IFormatProvider) },
                                                    null);

                if (parseMethod != null)
                {
                    return parseMethod.Invoke(null, new object[] { s, provider });
                }
                else
                {
                    parseMethod = dataType.GetMethod("Parse",
                                                            BindingFlags.Public | BindingFlags.Static,
                                                            null,
                                                            new Type[] { typeof(string) },
                                                            null);

                    if (parseMethod != null)
                    {
                        return parseMethod.Invoke(null, new object[] { s });
                    }
                }
            }
        }
        catch (System.Reflection.TargetInvocationException tie)
        {
            throw tie;
        }
        return result;
    }
   #endregion string parse

    /// <summary>
    /// Writes each byte as two lowercase hex digits in order, so {0x0A, 0xFF} becomes "0aff".
    /// </summary>
    public static string ToHexString(byte[] a)
    {
        StringBuilder sb = new StringBuilder();
        foreach (byte b in a)
        {
            sb.Append(b.ToString("x2", global::System.Globalization.CultureInfo.InvariantCulture));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Only a provider that is itself a CultureInfo is kept. Other providers, such as a
    /// NumberFormatInfo, give the invariant culture to the converters, while ChangeType still
    /// receives them as they are.
    /// </summary>
    private static CultureInfo ToCulture(IFormatProvider provider)
    {
        if (null != provider && provider is CultureInfo)
        {
            return provider as CultureInfo;
        }
        return CultureInfo.InvariantCulture;
    }

    /// <summary>
    /// Treats a null provider as the invariant culture, so the conversion does not depend on the
    /// current thread's culture.
    /// </summary>
    private static object ChangeType(object value, Type dataType, IFormatProvider provider)
    {
        try
        {
            if (null == provider) provider = CultureInfo.InvariantCulture;

            return Convert.ChangeType(value, dataType, provider);
        }
        catch(InvalidCastException)
        {
            throw;
        }
    }

    /// <summary>
    /// A NullableConverter is replaced by the converter of its underlying type. Other converters,
    /// and null, are returned unchanged.
    /// </summary>
    private static TypeConverter GetUnderlyingConverter(TypeConverter typeConverter)
    {
        var nc = typeConverter as NullableConverter;
        if (nc == null)
        {
            return typeConverter;
        }
        return nc.UnderlyingTypeConverter;

    }

    /// <summary>
    /// String is returned at once. Other types are unwrapped when they are Nullable&lt;T&gt; and
    /// otherwise returned unchanged.
    /// </summary>
    private static global::System.Type GetUnderlyingType(global::System.Type t)
    {
        if (t == typeof(string)) return t;
        var underlyingType = Nullable.GetUnderlyingType(t);
        return underlyingType ?? t;
    }

}
