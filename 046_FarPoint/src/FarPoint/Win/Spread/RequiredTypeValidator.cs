/*
 * Checks that an edited cell value is of, convertible to, or optionally parseable as a configured
 * type, with null values governed by a separate flag. Validate tries, in order, the null rule, a
 * missing type, direct assignability, the type's TypeConverter, and finally a Parse method found
 * by ValueConversion.ParseWithStyles when parsing is enabled. The four settings travel together
 * through binary serialization, XML serialization, Clone and designer code. The XML form stores
 * the type as assembly name and type name joined by a colon, and Deserialize resolves it back by
 * name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using FarPoint.Win;
using System.Xml;
using System.Runtime.Serialization;
using System.Reflection;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Conditional;
using DataValidator = GrapeCity.Spreadsheet.DataValidator;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Validates data type using specified required type and its converter.
    /// </summary>
    [Serializable, ToolboxBitmap(typeof(RalraNo), "RequiredTypeValidator.png"), TypeConverter(typeof(RequiredTypeValidator.RequiredTypeValidatorConverter)), ToolboxItem(false)]
    public class RequiredTypeValidator : BaseDataValidator, IRequiredTypeHolder
    {
        /// <summary>
        /// Null means no type constraint, so Validate accepts every non-null value.
        /// </summary>
        private Type _requiredType;
        /// <summary>
        /// Defaults to true, matching the DefaultValue attribute on NullIsValid.
        /// </summary>
        private bool _nullIsValid = true;
        /// <summary>
        /// When null, the parsing step uses the current culture.
        /// </summary>
        private IFormatProvider _formatProvider;
        /// <summary>
        /// When false, only assignability and the type converter decide validity.
        /// </summary>
        private bool _parsingEnabled;

        ///<summary>
        ///Constructs a new instance of the <see cref="RequiredTypeValidator"/> class.
        ///</summary>
        public RequiredTypeValidator()
        {
        }

        #region ISerializable members
        private const int _kcurSerializationVersion = 1;
        /// <summary>
        ///     Populates the serialization data of the validator.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("RequiredTypeValidator_saveVersion", RequiredTypeValidator._kcurSerializationVersion);
            // Each key here must match the one read in the deserialization constructor.
            info.AddValue("_requiredType", this._requiredType);
            info.AddValue("_nullIsValid", this._nullIsValid);
            info.AddValue("_formatProvider", this._formatProvider);
            info.AddValue("_parsingEnabled", this._parsingEnabled);
        }

        public RequiredTypeValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = info.GetInt32("RequiredTypeValidator_saveVersion");
            // Each field is read under the key GetObjectData wrote; SerializationInfo throws when
            // a key is absent instead of supplying a default.
            this._requiredType = (Type)info.GetValue("_requiredType", typeof(Type));
            this._nullIsValid = (bool)info.GetValue("_nullIsValid", typeof(bool));
            this._formatProvider = (IFormatProvider)info.GetValue("_formatProvider", typeof(IFormatProvider));
            this._parsingEnabled = (bool)info.GetValue("_parsingEnabled", typeof(bool));
        }
        #region ISerializable members
        /// <summary>
        ///     Writes the validator settings to XML.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // With no required type the element is omitted, so loading leaves _requiredType as it
            // was.
            if (this._requiredType != null)
            {
                // Written as the assembly full name, a colon, then the type full name, such as the
                // core library's full name followed by ":System.Int32"; Deserialize splits on the
                // colon to recover both parts.
                w.WriteElementString("RequiredType", this._requiredType.Assembly.FullName + ":" + this._requiredType.FullName);
            }
            // Invariant ToString gives "True" or "False"; Deserialize lowercases the text because
            // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0".
            w.WriteElementString("NullIsValid", this._nullIsValid.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (this._formatProvider != null)
            {
                // The format provider is written only when set, under a FormatProvider element.
                Serializer.SerializeObject(this._formatProvider, "FormatProvider", w, System.Reflection.Assembly.GetExecutingAssembly());
            }
            w.WriteElementString("ParsingEnabled", this._parsingEnabled.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return true;

        }


        /// <summary>
        ///     Reads the validator settings from XML.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            bool _readRequired = true;

            bool parsingEnabledFound = false;
            bool requiredTypeFound = false;
            bool nullIsValidFound = false;
            object _tempObj = null;
            // A self-closing validator element has no settings to read, so every field keeps its
            // value.
            if (r.IsEmptyElement)
            {
                return true;
            }
            // When _readRequired is false, the condition sets it back to true and evaluates true,
            // so the body runs once more on the current node without calling Read; otherwise each
            // pass advances the reader until Read returns false.
            while (_readRequired ? r.Read() : (_readRequired = true))
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("FormatProvider"))
                        {
                            _tempObj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IFormatProvider));
                            if (_tempObj != null)
                                this._formatProvider = (IFormatProvider)_tempObj;
                            // Keeps the reader where the nested deserialization left it, so the
                            // node it is on is examined in the next pass instead of being skipped
                            // by another Read.
                            _readRequired = false;
                        }
                        else if (r.Name.Equals("ParsingEnabled"))
                        {
                            // These flags mark whose text comes next; each is cleared by its
                            // matching end element.
                            parsingEnabledFound = true;
                        }
                        else if (r.Name.Equals("RequiredType"))
                        {
                            requiredTypeFound = true;
                        }
                        else if (r.Name.Equals("NullIsValid"))
                        {
                            nullIsValidFound = true;
                        }
                        break;
                    case XmlNodeType.Text:
                        // Only the first set flag is consulted, and flags are cleared at their end
                        // elements, so a text node is applied to the element enclosing it.
                        if (parsingEnabledFound)
                        {
                            // Lowercased because the writer emits "True" or "False".
                            this._parsingEnabled = XmlConvert.ToBoolean(r.Value.ToLowerInvariant());
                        }
                        else if (requiredTypeFound)
                        {
                            try
                            {
                                // For "Asm:Ns.T" fragment 0 is the assembly name and fragment 1
                                // the type name; text without a colon throws
                                // IndexOutOfRangeException, which the empty catch absorbs, leaving
                                // the previous type in place.
                                string[] _stringFragments = r.Value.Split(':');
                                string _assemblyName = _stringFragments[0];
                                string _typeName = _stringFragments[1];
                                // Type.GetType with a name that has no assembly part searches only
                                // the calling assembly and the core library; any other type needs
                                // its assembly loaded by name.
                                this._requiredType = Type.GetType(_typeName);
                                if (this._requiredType == null)
                                {
                                    Assembly asm = Assembly.Load(_assemblyName);
                                    this._requiredType = asm.GetType(_typeName);
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        else if (nullIsValidFound)
                        {
                            // Lowercased for XmlConvert.ToBoolean, as with ParsingEnabled.
                            this._nullIsValid = XmlConvert.ToBoolean(r.Value.ToLowerInvariant());
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (parsingEnabledFound && r.Name.Equals("ParsingEnabled"))
                        {
                            parsingEnabledFound = false;
                        }
                        else if (requiredTypeFound && r.Name.Equals("RequiredType"))
                        {
                            requiredTypeFound = false;
                        }
                        else if (nullIsValidFound)
                        {
                            if (r.Name.Equals("NullIsValid"))
                            {
                                nullIsValidFound = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }
        #endregion
        #endregion ISerializable members
        /// <summary>
        /// Return true if null values should be considered valid, false if not.
        /// </summary>
        [
        DefaultValue(true),
        FpDescriptionAttribute("pd:CellValidator_NullIsValid"),

        ]
        public bool NullIsValid
        {
            get { return this._nullIsValid; }
            set { this._nullIsValid = value; }
        }

        /// <summary>
        /// Gets or sets an object that provides format information for the culture.
        /// </summary>
        [
        DefaultValue((IFormatProvider)null),
        FpDescriptionAttribute("pd:CellValidator_FormatProvider"),
        Browsable(false)
        ]
        public IFormatProvider FormatProvider
        {
            get { return this._formatProvider; }
            set { this._formatProvider = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if text is parsed while testing if it is the specified required type..
        /// Examples: if true, "1,000" will validate against a type of int; if false, the value would validate as valid only if type is
        /// set to string, since it cannot be assigned to an int without parsing.
        /// </summary>
        [
        DefaultValue(false),
        FpDescriptionAttribute("pd:CellValidator_ParsingEnabled"),
        ]
        public bool ParsingEnabled
        {
            get { return this._parsingEnabled; }
            set
            {
                this._parsingEnabled = value;
            }
        }

        /// <summary>
        /// Returns an indication if the input is valid.
        /// </summary>
        /// <param name="context">The validation context holding the input to validate.</param>
        /// <returns>True is the input is valid; otherwise, false.</returns>
        protected internal override bool Validate(ValidateActionContext context)
        {
            bool result = false;
            // A null value is decided only by NullIsValid, before RequiredType is looked at.
            if (null == context.EditedValue)
            {
                result = this.NullIsValid;
                context.valid = result;
                return result;
            }

            // Without a required type every non-null value passes.
            if (this.RequiredType == null)
            {
                result = true;
                context.valid = result;
                return result;
            }

            if (context.EditedValue != null)
            {
                System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(this.RequiredType);

                if (converter != null)
                {
                    // A value whose runtime type is the required type, or derives from or
                    // implements it, passes without conversion.
                    if (this.RequiredType.IsAssignableFrom(context.EditedValue.GetType()))
                    {
                        result = true;
                    }
                    else if (converter.CanConvertFrom(context.EditedValue.GetType()))
                    {
                        // A successful ConvertFrom counts as valid though its result is discarded;
                        // any exception just leaves result false so the parsing step can still
                        // run.
                        try
                        {
                            converter.ConvertFrom(context.EditedValue);
                            result = true;
                        }
                        catch
                        {
                        }
                    }
                }

                // Parsing runs only after the earlier steps failed. Example: RequiredType int,
                // ParsingEnabled true, edited "1,000" under en-US: ParseWithStyles calls
                // Int32.Parse with NumberStyles.Any, gets 1000 of type Int32, and the value is
                // valid.
                if (!result && this.ParsingEnabled)
                {
                    try
                    {
                        IFormatProvider formatProvider = (this.FormatProvider != null) ? this.FormatProvider : System.Globalization.CultureInfo.CurrentCulture;
                        object obj2 = ValueConversion.ParseWithStyles(context.EditedValue.ToString(), this.RequiredType, formatProvider);
                        // The parsed object's runtime type must equal RequiredType exactly, and a
                        // type with no public static Parse yields null here and fails.
                        if ((obj2 != null) && (obj2.GetType() == this.RequiredType))
                        {
                            result = true;
                        }
                    }
                    catch
                    {
                        // Parse errors arrive as exceptions rethrown by ParseWithStyles and end as
                        // invalid.
                        result = false;
                    }
                }
            }
            // The verdict is stored on the context as well as returned.
            context.valid = result;
            return result;
        }

        protected internal override DataValidator Clone(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine)
        {
            RequiredTypeValidator ret = base.Clone(targetConditionalObject, originEngine, targetEngine) as RequiredTypeValidator;
            // Copies field values onto the clone; the Type and the format provider are shared
            // references, not duplicated.
            ret._requiredType = this._requiredType;
            ret._nullIsValid = this._nullIsValid;
            ret._formatProvider = this._formatProvider;
            ret._parsingEnabled = this._parsingEnabled;
            return ret;
        }

        /// <summary>
        /// Gets or sets the Type of the required type validator.
        /// </summary>
        [DefaultValue((Type)null), TypeConverter(typeof(RequiredTypeConverter)), FpDescriptionAttribute("pd:IRequiredType_RequiredType")]
        public Type RequiredType
        {
            set
            {
                if (this._requiredType != value)
                {
                    this._requiredType = value;
                }
            }
            get { return this._requiredType; }
        }

        private class RequiredTypeValidatorConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    RequiredTypeValidator v = (RequiredTypeValidator)value;
                    // isComplete is false, so generated code uses the parameterless constructor
                    // and then sets the public properties.
                    return new InstanceDescriptor(
                        v.GetType().GetConstructor(Type.EmptyTypes),
                        null, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
