/*
 * Holds one typed threshold for conditional formatting: a kind (Number, Percent, Percentile,
 * Formula, or one of the keyword kinds Min, Max, AutoMin, AutoMax) paired with an optional value.
 * The public two-argument constructor runs ValidateValue, which range-checks numeric input and
 * sends anything else to CheckFormulaValue. The one-argument constructor accepts only the keyword
 * kinds and leaves the value null. Instances persist in three ways: binary serialization through
 * GetObjectData and the protected constructor, XML through the ISerializeSupport pair (the cfType
 * attribute is read before the Value child), and text through the nested converter, whose Percent
 * and Percentile strings carry the '%' and '%P' suffixes that ConvertFrom recognises.
 */
using System;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Globalization;
using System.Reflection;

using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Encapsulates a value of a type that is usable in various conditional formatting options.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ConditionalFormattingValueConverter))]
    public class ConditionalFormattingValue : ISerializeSupport, ISerializable
    {
        #region Fields 
        /// <summary>
        /// After construction, only the deserialization paths change this field; the public Type
        /// property has no setter.
        /// </summary>
        private ConditionalFormattingValueType _type;
        /// <summary>
        /// Left null by the one-argument constructor, so keyword kinds normally carry no value.
        /// </summary>
        private object _value;

        /// <summary>
        /// Excluded from binary serialization, so it is null after deserialization until something
        /// assigns it again.
        /// </summary>
        [NonSerialized]
        internal Expression CompiledExpression;

        /// <summary>
        /// Written by GetObjectData; the reading constructor uses the named entries only when the
        /// stored version is 2 or higher.
        /// </summary>
        private const int saveVersion = 2;
        #endregion

        #region Static Members
        /// <summary>
        /// Returns quietly when the value suits the kind and throws ArgumentOutOfRangeException
        /// with a kind-specific message when it does not. Any case that is not settled here falls
        /// through to CheckFormulaValue at the end.
        /// </summary>
        internal virtual void ValidateValue(object theValue, ConditionalFormattingValueType valueType)
        {
            if (valueType == ConditionalFormattingValueType.Number)
            {
                if (CalcConvert.IsNumber(theValue))
                {
                    return;
                }
            }
            else if (valueType == ConditionalFormattingValueType.Percent
                || valueType == ConditionalFormattingValueType.Percentile)
            {
                // Percent and Percentile accept numbers from 0 to 100 inclusive. For example, 100
                // passes and 100.5 throws.
                if (CalcConvert.IsNumber(theValue))
                {
                    double val = CalcConvert.ToDouble(theValue);
                    if ((val < 0) || (val > 100))
                    {
                        if (valueType == ConditionalFormattingValueType.Percentile)
                        {
                            throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("ConditionalFormattingValue.PercentileType.Exception"));
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("ConditionalFormattingValue.PercentType.Exception"));
                        }
                    }

                    return;
                }
                else
                {
                    // A non-numeric Percentile is rejected at once. A non-numeric Percent falls
                    // through instead, and CheckFormulaValue then accepts it if it is a non-empty
                    // string.
                    if (valueType == ConditionalFormattingValueType.Percentile)
                    {
                        throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("ConditionalFormattingValue.PercentileType.Exception"));
                    }
                }
            }
            // Reached for a non-numeric Number or Percent, and for every Formula and keyword kind.
            CheckFormulaValue(theValue, valueType);
        }

        /// <summary>
        /// The condition is true for null, for the empty string and for any non-string value. Only
        /// the Formula, Number and Percent kinds throw on it, so keyword kinds accept any value.
        /// For example, Formula with "=A1" passes, while Formula with 5 or with "" throws.
        /// </summary>
        private void CheckFormulaValue(object theValue, ConditionalFormattingValueType valueType)
        {
            if (theValue == null || (theValue is string && ((string)theValue).Length == 0) ||
               !(theValue is String))
            {
                if (valueType == ConditionalFormattingValueType.Formula)
                {
                    throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("ConditionalFormattingValue.FormulaType.Exception"));
                }
                else if (valueType == ConditionalFormattingValueType.Number)
                {
                    throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("ConditionalFormattingValue.NumberType.Exception"));
                }
                else if (valueType == ConditionalFormattingValueType.Percent)
                {
                    throw new ArgumentOutOfRangeException(SpreadResources.Strings.GetString("ConditionalFormattingValue.PercentType.Exception"));
                }
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the value.
        /// </summary>
        public Object Value
        {
            get
            {
                return _value;
            }
            // Internal setter lets the XML reader assign a value without running validation.
            internal set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        public ConditionalFormattingValueType Type
        {
            get
            {
                return _type;
            }
        }
        #endregion

        #region .ctor
        /// <summary>
        /// Leaves _type at its enum default and _value null; no validation runs.
        /// </summary>
        internal ConditionalFormattingValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConditionalFormattingValue class using the specified type and value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        public ConditionalFormattingValue(Object value, ConditionalFormattingValueType type)
            : this(value, type, true)
        {
            
        }

        /// <summary>
        /// Passing false for validate skips ValidateValue, so the value is stored as given.
        /// </summary>
        internal ConditionalFormattingValue(object v, ConditionalFormattingValueType type, bool validate)
        {
            if (validate)
            {
                ValidateValue(v, type);
            }

            this._value = v;
            this._type = type;
        }


        /// <summary>
        /// Initializes a new instance of the ConditionalFormattingValue class using the specified type.
        /// </summary>
        /// <param name="type">The type of the value.</param>
        public ConditionalFormattingValue(ConditionalFormattingValueType type)
        {
            // Kinds that need a value are rejected here, because this constructor cannot supply
            // one.
            if (type == ConditionalFormattingValueType.Formula || type == ConditionalFormattingValueType.Number
               || type == ConditionalFormattingValueType.Percent || type == ConditionalFormattingValueType.Percentile)
            {
                throw new ArgumentException(SpreadResources.Strings.GetString("ConditionalFormattingValue.AcceptOnlyMinMaxAutoMinAutoMaxException"));
            }
            this._type = type;                
        }
        #endregion

        #region Operators

        /// <summary>
        /// Determines whether two specified instances of the <see cref="ConditionalFormattingValue"/> class are not equal.
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator !=(ConditionalFormattingValue v1, ConditionalFormattingValue v2)
        {
            return !(v1 == v2);
        }

        /// <summary>
        /// Determines whether two specified instances of the <see cref="ConditionalFormattingValue"/> class are equal.
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static bool operator ==(ConditionalFormattingValue v1, ConditionalFormattingValue v2)
        {
            // True when both operands are the same reference, including both null. A null left
            // operand with a non-null right operand gives false; otherwise the result comes from
            // Equals.
            return object.ReferenceEquals(v1, v2) || (!ReferenceEquals(v1, null) && v1.Equals(v2));
        }

        #endregion

        #region Methods
        #region Overrides
        /// <summary>
        /// Determines whether the specified instance of ConditionalFormattingValue is equal to this instance.
        /// </summary>
        /// <param name="obj">The instance to compare with this instance.</param>
        /// <returns>
        /// true if the values of the two instances are equal, otherwise false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Equal only when the kinds match. Two null values count as equal, and a null value on
            // this side with a non-null one on the other does not. Two numeric values compare as
            // doubles, so an int 5 equals a double 5.0. Any other values fall back to the value's
            // own Equals.
            ConditionalFormattingValue v = (ConditionalFormattingValue)obj;
            if (v != null)
            {
                if (_type == v.Type)
                {
                    if ((this._value != null) || (v.Value != null))
                    {
                        if (this._value != null)
                        {
                            if ((CalcConvert.IsNumber(this._value)) &&
                                (CalcConvert.IsNumber(v.Value)) &&
                                (Convert.ToDouble(this._value).Equals(Convert.ToDouble(v.Value))))
                            {
                                return true;
                            }
                            else
                            {
                                return _value.Equals(v.Value);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region Serializing Methods

        internal virtual void ReadXml(XmlNodeReader xmlReader)
        {
            // The type attribute is read before the value element.
            ReadTypeAttribute(xmlReader);
            ReadValueElement(xmlReader);
        }

        internal virtual void WriteTypeAttribute(XmlTextWriter xmlTextWriter)
        {
            // Stores the enum member name, which ReadTypeAttribute turns back into a kind with
            // Enum.Parse.
            xmlTextWriter.WriteAttributeString("cfType", Type.ToString());
        }

        internal virtual void WriteValueElement(XmlTextWriter xmlTextWriter)
        {
            // A null Value writes no element at all, so reading the XML back leaves Value null.
            if (Value != null)
            {
                Serializer.SerializeObject(Value, "Value", xmlTextWriter, Assembly.GetExecutingAssembly());
            }
        }

        internal virtual void ReadTypeAttribute(XmlNodeReader xmlReader)
        {
            // Acts only when the reader sits on the cfType attribute and ignores all other
            // attributes. Enum.Parse throws ArgumentException for a name that is not a member.
            switch (xmlReader.Name)
            {
                case "cfType":
                    this._type = (ConditionalFormattingValueType)Enum.Parse(typeof(ConditionalFormattingValueType), xmlReader.Value);
                    break;
            }
        }

        internal virtual void ReadValueElement(XmlNodeReader xmlReader)
        {
            // Any node other than an opening Value element is stepped over with a single Read, so
            // the caller's loop always makes progress.
            if (xmlReader.Name == "Value" && xmlReader.NodeType != XmlNodeType.EndElement)
            {
                Value = Serializer.CreateObjectInstanceAndDeserialize(xmlReader, typeof(object));
            }
            else
            {
                xmlReader.Read();
            }
        }

        /// <summary>
        /// Empty here; Deserialize calls it last, after all attributes and children have been read.
        /// </summary>
        internal virtual void FinishDeserialize()
        {

        }

        bool ISerializeSupport.Serialize(XmlTextWriter xmlTextWriter)
        {
            WriteTypeAttribute(xmlTextWriter);
            WriteValueElement(xmlTextWriter);
            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader xmlReader)
        {
            // Offers every attribute to ReadTypeAttribute. MoveToElement then returns to the
            // element, so IsEmptyElement and Name below describe the element itself.
            if (xmlReader.MoveToFirstAttribute())
            {
                do
                {
                    ReadTypeAttribute(xmlReader);
                }
                while (xmlReader.MoveToNextAttribute());
                xmlReader.MoveToElement();
            }

            if (!xmlReader.IsEmptyElement)
            {
                // The loop ends only at an end tag with the element's own name, so closing tags of
                // nested children do not stop it early.
                String prevName = xmlReader.Name;
                xmlReader.Read(); // Move to the child.
                while (xmlReader.NodeType != XmlNodeType.EndElement || xmlReader.Name != prevName)
                {
                    ReadValueElement(xmlReader);
                }
                // Consumes the element's closing tag, leaving the reader on the following node.
                if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    xmlReader.Read();
                }
            }

            FinishDeserialize();

            return true;
        }
        /// <summary>
        /// Does nothing unless the reader is on a text node. From there it advances to the closing
        /// tag with the given name and then one node past it.
        /// </summary>
        internal void SkipToEndElement(XmlNodeReader xmlReader, string endElement)
        {
            if (xmlReader.NodeType == XmlNodeType.Text)
            {
                while (xmlReader.NodeType != XmlNodeType.EndElement || xmlReader.Name != endElement)
                {
                    xmlReader.Read();
                }
                xmlReader.Read();       // try read after end element
            }
        }
        #endregion
  
        #region Serialization and Deserialization

        /// <summary>
        /// Deserializes the specified serialization information and context.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ConditionalFormattingValue(SerializationInfo info, StreamingContext context)
        {
            try
            {
                // When the version entry exists, type and value are read only for version 2 or
                // higher; a lower version leaves both at their defaults.
                int version = info.GetInt32("ConditionalFormattingValue_saveVersion");
                if (version >= 2)
                {
                    _type = (ConditionalFormattingValueType)info.GetValue("type", typeof(ConditionalFormattingValueType));
                    _value = info.GetValue("value", typeof(Object));
                }
            }
            catch
                (SerializationException)
            {
                // Reached when the version entry is missing. For this exact class the entries "a"
                // and "b" are read; for any other runtime type the type-qualified names are tried
                // first, then the shorter "ConditionalFormattingValue+" forms.
                if (info.ObjectType == typeof(ConditionalFormattingValue))
                {
                    _type = (ConditionalFormattingValueType)info.GetValue("a", typeof(ConditionalFormattingValueType));
                    _value = info.GetValue("b", typeof(Object));
                }
                else
                {
                    try
                    {
                        _type = (ConditionalFormattingValueType)info.GetValue("FarPoint.Win.Spread.ConditionalFormattingValue+a", typeof(ConditionalFormattingValueType));
                        _value = info.GetValue("FarPoint.Win.Spread.ConditionalFormattingValue+b", typeof(Object));
                    }
                    catch (SerializationException)
                    {
                        _type = (ConditionalFormattingValueType)info.GetValue("ConditionalFormattingValue+a", typeof(ConditionalFormattingValueType));
                        _value = info.GetValue("ConditionalFormattingValue+b", typeof(Object));
                    }

                }
            }
        }

        /// <summary>
        /// Gets the serialization data for the specified serialization information and context.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes version 2 together with the "type" and "value" entries that the reading
            // constructor's first branch expects.
            info.AddValue("ConditionalFormattingValue_saveVersion", saveVersion);
            info.AddValue("type", _type);
            info.AddValue("value", _value);
        }

        #endregion
        #endregion
        /// <summary>
        /// Converts values to and from strings and to the InstanceDescriptor used for design-time
        /// code generation.
        /// </summary>
        internal class ConditionalFormattingValueConverter : InstanceDescriptorTypeConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(String))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(String))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            /// <summary>
            /// For string output, a Percent of 50 becomes "50%", a Percentile of 90 becomes "90%P",
            /// and a Number goes through Convert.ToString. A keyword kind becomes its enum name,
            /// which matches a keyword that ConvertFrom accepts. A null Percent, Percentile or
            /// Formula value gives an empty string.
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(String))
                {
                    ConditionalFormattingValue tValue = (ConditionalFormattingValue)value;
                    switch (tValue._type)
                    {
                        case ConditionalFormattingValueType.Number:
                            return Convert.ToString(tValue._value);
                        case ConditionalFormattingValueType.Percent:
                            if (CalcConvert.IsNumber(tValue._value))
                            {
                                return tValue._value.ToString() + "%";
                            }
                            else if(tValue._value!=null)
                            {
                                return tValue._value.ToString();
                            }
                            else
                            {
                                return String.Empty;
                            }
                        case ConditionalFormattingValueType.Formula:
                            if (tValue._value != null)
                            {
                                return tValue._value.ToString();
                            }
                            else
                            {
                                return String.Empty;
                            }
                        case ConditionalFormattingValueType.Percentile:
                            if (CalcConvert.IsNumber(tValue._value))
                            {
                                return tValue._value.ToString() + "%P";
                            }
                            else if (tValue._value != null)
                            {
                                return tValue._value.ToString();
                            }
                            else
                            {
                                return String.Empty;
                            }
                        // Keyword kinds ignore _value and emit only the kind name.
                        case ConditionalFormattingValueType.Max:
                        case ConditionalFormattingValueType.Min:
                        case ConditionalFormattingValueType.AutoMin:
                        case ConditionalFormattingValueType.AutoMax:
                            return tValue._type.ToString();
                    }
                }
                else if (destinationType == typeof(InstanceDescriptor))
                {
                    // Points at the public (object, type) constructor, so generated code runs
                    // ValidateValue again. Passing true marks the descriptor as complete.
                    ConditionalFormattingValue v = (ConditionalFormattingValue)value;
                    return new InstanceDescriptor(v.GetType().GetConstructor(
                        new Type[] { typeof(object), typeof(ConditionalFormattingValueType) }),
                        new object[] { v.Value, v.Type }, true);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // Trims the input, then tries in order: keyword names, a '%' suffix, a '%P'
                // suffix, a plain number, and finally formula text.
                string str = value as String;
                if (str != null)
                {
                    str = str.Trim();
                    switch (str)
                    {
                        // Keyword matching is case-sensitive, so "max" is not a keyword and ends
                        // up as Formula text.
                        case "Max":
                            return new ConditionalFormattingValue(ConditionalFormattingValueType.Max);
                        case "Min":
                            return new ConditionalFormattingValue(ConditionalFormattingValueType.Min);
                        case "AutoMax":
                            return new ConditionalFormattingValue(ConditionalFormattingValueType.AutoMax);
                        case "AutoMin":
                            return new ConditionalFormattingValue(ConditionalFormattingValueType.AutoMin);
                        default:
                            // For example, "25 %" leaves "25 " once the suffix is removed;
                            // trimming that gives a Percent of 25. "150%" reaches the constructor
                            // and throws, because it is outside 0 to 100.
                            if (str.EndsWith("%", StringComparison.Ordinal))
                            {
                                return new ConditionalFormattingValue(CalcConvert.ToDouble(str.Substring(0,
                                    str.Length - 1).Trim()), ConditionalFormattingValueType.Percent);
                            }
                            break;
                    }
                    // Strings like "90%P" get here because they do not end with '%'. The match
                    // ignores case, so "90%p" also gives a Percentile of 90.
                    if (str.EndsWith("%P", StringComparison.OrdinalIgnoreCase))
                    {
                        return new ConditionalFormattingValue(CalcConvert.ToDouble(str.Substring(0, str.Length - 2).Trim()),
                            ConditionalFormattingValueType.Percentile);
                    }
                    double d;
                    // Tries the invariant culture first without group separators, then the current
                    // culture with them. For example, "1,000" fails the first parse but gives 1000
                    // under a culture whose group separator is a comma.
                    if (Double.TryParse(str, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                           NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint |
                           NumberStyles.AllowExponent, NumberFormatInfo.InvariantInfo, out d) ||
                        Double.TryParse(str, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                           NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint  | NumberStyles.AllowThousands |
                           NumberStyles.AllowExponent, NumberFormatInfo.CurrentInfo, out d))
                    {
                        return new ConditionalFormattingValue(d, ConditionalFormattingValueType.Number);
                    }
                    else
                    {
                        // Anything left becomes Formula text. An empty input reaches here too and
                        // throws, because CheckFormulaValue rejects an empty formula.
                        return new ConditionalFormattingValue(str, ConditionalFormattingValueType.Formula);
                    }
                }
                // Non-string sources are left to the base converter.
                return base.ConvertFrom(context, culture, value);
            }
        }
    }
}
