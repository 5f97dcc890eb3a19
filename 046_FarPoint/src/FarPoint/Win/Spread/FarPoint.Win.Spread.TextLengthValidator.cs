using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.Xml;


namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies the unit of measure used when calculating the value length.
    /// </summary>
    /// <remarks>
    /// <para>If you select Char, all characters count as one.</para>	
    /// <para>If you select Byte, the byte length of the character then calculates. </para>
    /// <para>If you select TextElement, all characters that move on the cursor count as 1.</para>	
    /// <para>When evaluating a character that is part of a surrogate pair, Char specifies whether the total of the character count and the TextElement. </para>
    /// </remarks>
    public enum LengthUnit
    {
        /// <summary>
        /// Specifies that the edited value is evaluated per character.
        /// </summary>
        Char = 0,
        /// <summary>
        /// Specifies that the edited value is evaluated per byte length.
        /// </summary>
        Byte = 1,
        /// <summary>
        /// Specifies that the edited value is evaluated per text element.
        /// </summary>
        TextElement = 2
    }


    /// <summary>
    /// Identifies cells that contain text of a specified length or validates that the length of the text a user has entered into a cell falls within a defined range.
    /// </summary>
    /// <remarks>
    /// <para>Default values for the properties are as follows: MinimumLength = 0, MaximumLength = Int32.MaxValue, and Encoding = Encoding.Unicode. </para>
    /// </remarks>
    [System.Serializable, System.ComponentModel.TypeConverter(typeof(TextLengthValidator.TextLengthValidatorConverter)), ToolboxBitmap(typeof(RalraNo), "TextLengthValidator.png"), ToolboxItem(false)]
    public class TextLengthValidator : BaseDataValidator
    {
        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="TextLengthValidator"/> class with the minimum length set to 0 and the maximum length set to Int32.MaxValue.
        /// </summary>
        public TextLengthValidator()
            : base()
        {

        }


        #endregion

        #region Serialization / Deserialization

        /// <include file="CodeDoc/FarPoint.Win.Spread.TextLengthValidator.xml" path='CodeDoc/GetObjectData/*' />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("TextLengthValidator_saveVersion", TextLengthValidator_version_1);
            info.AddValue("_minLength", this.m_minLength);
            info.AddValue("_maxLength", this.m_maxLength);
            info.AddValue("_encoding", this.m_encoding);
            info.AddValue("_unit", this.m_lengthUnit);
            info.AddValue("_nullIsValid", this.m_nullIsValid);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextLengthValidator"/> class using the specified serializied data.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public TextLengthValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The version number is read but not used to branch; every field below is read the
            // same way for any version.
            int ver = info.GetInt32("TextLengthValidator_saveVersion");
            this.m_minLength = (int)info.GetValue("_minLength", typeof(int));
            this.m_maxLength = (int)info.GetValue("_maxLength", typeof(int));
            this.m_nullIsValid = (bool)info.GetValue("_nullIsValid", typeof(bool));
            this.m_encoding = (Encoding)info.GetValue("_encoding", typeof(Encoding));
            this.m_lengthUnit = (LengthUnit)info.GetValue("_unit", typeof(LengthUnit));
        }

        /// <include file="CodeDoc/FarPoint.Win.Spread.TextLengthValidator.xml" path='CodeDoc/Serialize/*' />
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            bool ret = true;
            // Only settings that differ from the defaults are written, except NullIsValid, which
            // is always written; Deserialize keeps field defaults for any element that is absent.
            if(this.m_encoding != System.Text.Encoding.Unicode)
                Serializer.SerializeObject(this.m_encoding, "Encoding", w, Assembly.GetExecutingAssembly());
            if(this.m_lengthUnit != LengthUnit.Char)
                Serializer.SerializeEnum(this.m_lengthUnit, "Unit", w);
            if(m_minLength!=0)    
                w.WriteElementString("MinLength", m_minLength.ToString(CultureInfo.InvariantCulture));
            if(m_maxLength!=Int32.MaxValue)
                w.WriteElementString("MaxLength", m_maxLength.ToString(CultureInfo.InvariantCulture));
            // NullIsValid is written on every save, even when it holds its default of true.
            w.WriteElementString("NullIsValid", m_nullIsValid.ToString(CultureInfo.InvariantCulture));
            return ret;
        }

        /// <include file="CodeDoc/FarPoint.Win.Spread.TextLengthValidator.xml" path='CodeDoc/Deserialize/*' />
        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            bool need_read=true, need_unit=false, need_min=false, need_max=false, need_nullIsValid=false;
            object obj=null;
            // An empty validator element holds no child settings, so all fields keep their
            // defaults.
            if(r.IsEmptyElement)
                return true;
            // When the Encoding element was just deserialized, the reader already sits on the next
            // node, so the loop skips one Read to avoid passing over it.
            while(need_read?r.Read():true)
            {
                need_read=true;
                switch(r.NodeType)
                {
                    case XmlNodeType.Element:
                        if(r.Name.Equals("Encoding"))
                        {
                            obj=Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Encoding));
                            if(obj!=null)
                                this.m_encoding=(Encoding)obj;
                            // CreateObjectInstanceAndDeserialize leaves the reader positioned past
                            // the Encoding element; the next iteration must examine the current
                            // node without reading.
                            need_read=false;
                        }
                        else if(r.Name.Equals("Unit"))
                            need_unit=true;
                        else if(r.Name.Equals("MinLength"))
                            need_min=true;
                        else if(r.Name.Equals("MaxLength"))
                            need_max=true;
                        else if(r.Name.Equals("NullIsValid"))
                            need_nullIsValid=true;
                        break;

                    // Text is applied only to whichever element flag is currently set; text under
                    // any other element is ignored.
                    case XmlNodeType.Text: //text
                        if(need_unit)
                            this.m_lengthUnit=(LengthUnit)Serializer.DeserializeEnumValue(r.Value, typeof(LengthUnit));
                        else if(need_min)
                            this.m_minLength=XmlConvert.ToInt32(r.Value);    
                        else if(need_max)
                            this.m_maxLength=XmlConvert.ToInt32(r.Value);   
                        else if(need_nullIsValid)
                            this.m_nullIsValid=XmlConvert.ToBoolean(r.Value.ToLowerInvariant());
                        break;
                    // Each flag is cleared only by the matching end element, so a value is taken
                    // from the text of its own element and not from a later one.
                    case XmlNodeType.EndElement:
                        if(need_unit && r.Name.Equals("Unit"))
                            need_unit=false;
                        else if(need_min && r.Name.Equals("MinLength"))
                            need_min=false;
                        else if(need_max && r.Name.Equals("MaxLength"))
                            need_max=false;
                        else if(need_nullIsValid && r.Name.Equals("NullIsValid"))
                            need_nullIsValid=false;
                        break;
                }//switch1
            }//while1
            return true;
        }

        #endregion

        /// <summary>
        /// Gets or sets the minimum length to validate against.
        /// </summary>
        /// <value>An integer value that specifies the minimum length to validate against..</value>
        /// <remarks>
        /// <para class="SpecialInformation"><strong>NOTE</strong></para>
        /// <para>You can use MinimumLength to find all cells that contain values of a specified length. </para>
        /// <para>The default value for MinimumLength is 0.  If the <see cref="MaximumLength"/> property is not specified, it is defaulted to Int32.MaxValue.</para>
        /// <para>The value of the MinimumLength property must be less than or equal to the <see cref="MaximumLength"/> property. </para>
        /// </remarks>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// You cannot set the property value to a value that is less than 0 or greater than the <see cref="MaximumLength"/> property.
        /// </exception>
        [DefaultValue(0)]
        [FpDescription("pd:TextLengthValidator_MinimumLength")]
        public int MinimumLength
        {
            get { return m_minLength; }

            set
            {
                // The upper bound is the current MaximumLength, so raising the range means setting
                // MaximumLength first, and lowering it means setting MinimumLength first.
                if(value < 0 || value > this.MaximumLength)
                {
                    throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("Validator_ArgumentMustBeRange"), "MinimumLength", value, 0, this.MaximumLength));
                }
                m_minLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum length to validate against.
        /// </summary>
        /// <value>An integer value that specifies the maximum length to validate against.</value>
        /// <remarks>
        /// <para>The default value for MaximuLength is Int32.MaxValue.</para>
        /// <para>Value of the <see cref="MinimumLength"/> property must be less than or equal to the value of the <b>MaximumLength</b> property. </para>
        /// </remarks>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// You cannot set the property value to a value that is less than the <see cref="MinimumLength"/> property.
        /// </exception>
        [DefaultValue(Int32.MaxValue)]
        [FpDescription("pd:TextLengthValidator_MaximumLength")]
        public int MaximumLength
        {
            get { return m_maxLength; }

            set
            {
                // No separate check against zero is needed, because MinimumLength is never below
                // zero, so passing this check keeps MaximumLength at zero or above.
                if(value < this.MinimumLength)
                {
                    throw new ArgumentOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("Validator_ArgumentMustBeRange"), "MaximumLength", value, this.MinimumLength, Int32.MaxValue));
                }
                m_maxLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the encoding method of the data you want to evaluate.
        /// </summary>
        /// <value>The encoding type. The default is UTF-16 encoding.</value>
        /// <remarks>
        /// <para class="SpecialInformation"><strong>NOTE</strong></para>
        /// <para>If the user enters a character that does not exist in the specified encoding method, the Encoding property value throws an exception because it cannot evaluate the data.</para>
        /// <para>If the LengthUnit property value is Byte, you can use the Encoding property value to calculate the length of the value.</para>
        /// </remarks>
        [Browsable(false), TypeConverter(typeof(EncodingTypeConverter)), FpDescription("pd:CellValidator_Encoding")]
        public Encoding Encoding
        {
            get
            {
                return this.m_encoding;
            }
            set
            {
                if(value == null)
                {
                    throw new ArgumentNullException("Encoding");
                }
                this.m_encoding = value;
            }
        }

        /// <summary>
        /// Always false, so the designer persists the encoding through EncodingCodePage rather than
        /// through the Encoding object.
        /// </summary>
        private bool ShouldSerializeEncoding()
        {
            return false;
        }

        /// <summary>
        /// Gets or sets the code page (character set) of the data you want to evaluate.
        /// </summary>
        /// <value>An integer value that specifies the code page.</value>
        [TypeConverter(typeof(CodePageTypeConverter)), FpDescription("pd:CellValidator_EncodingCodePage")]
        public int EncodingCodePage
        {
            get
            {
                return this.m_encoding.CodePage;
            }
            set
            {
                // Encoding.GetEncoding throws for a code page that is unknown or unavailable, and
                // the current encoding is then kept.
                this.m_encoding = Encoding.GetEncoding(value);
            }
        }

        /// <summary>
        /// The code page is written to designer code only when it differs from the UTF-16 default.
        /// </summary>
        private bool ShouldSerializeEncodingCodePage()
        {
            return this.m_encoding != Encoding.Unicode;
        }

        private void ResetEncoding()
        {
            this.m_encoding = Encoding.Unicode; // Reset to default values
        }


        /// <summary>
        /// Gets or sets the unit used when evaluating the length of the cell.
        /// </summary>
        /// <value>A <see cref="LengthUnit"/> that specifies the unit for measuring length of the cell.</value>
        [DefaultValue(LengthUnit.Char), FpDescription("pd:TextLengthValidator_LengthUnit")]
        public LengthUnit LengthUnit
        {
            get { return this.m_lengthUnit;}

            set
            {
                // A cast lets any integer become a LengthUnit, so undefined values are rejected
                // here and Validate never reaches its default branch through this setter.
                if(!Enum.IsDefined(typeof(LengthUnit), value))  
                {
                    throw new InvalidEnumArgumentException("LengthUnit", Convert.ToInt32(value), typeof(LengthUnit));
                }

                this.m_lengthUnit = value;
            }
        }

        ///<summary>
        /// Determines whether null value is valid for this cell.
        /// </summary>
        /// <remarks>
        /// <para>The default value is true. If this property is set to false, null value is invalid.</para>
        /// </remarks>
        /// <value>bool specifying whether null value is valid.</value>
        [DefaultValue(true), FpDescription("pd:CellValidator_NullIsValid")]
        public bool NullIsValid
        {
            get { return this.m_nullIsValid; }
            set
            {
                if(value != this.m_nullIsValid)
                {
                    this.m_nullIsValid = value;
                }
            }
        }

        #region overrides
        
        /// <summary>
        /// Implements the Validation logic for this validator
        /// </summary>
        /// <param name="context">The context for Validation</param>
        /// <returns>True, if validation succeeds</returns>
        protected internal override bool Validate(ValidateActionContext context)
        {
            bool valid = false;

            // A null edited value is judged only by NullIsValid; the length bounds are not applied
            // to it, so a minimum above zero does not reject null.
            if(context.EditedValue == null)
            {
                valid = this.NullIsValid;
                context.valid = valid;
                return valid;
            }

            // Non-string values are measured by their ToString text, for example the number 1234
            // counts as 4 characters.
            string strVal = context.EditedValue.ToString();
            Encoding enc = this.Encoding;
            switch(this.LengthUnit)
            {
                // Char counts UTF-16 code units, so a character outside the Basic Multilingual
                // Plane counts as 2.
                case LengthUnit.Char:
                    valid = CheckLength(strVal.Length);
                    break;

                case LengthUnit.Byte:
                    {
                        // The byte count depends on the encoding: with the default UTF-16, "abc"
                        // gives 6 bytes, while with UTF-8 it gives 3.
                        byte[] data = enc.GetBytes(strVal);
                        valid = CheckLength(data.Length);
                    }
                    break;

                case LengthUnit.TextElement:
                    // A text element is what the cursor moves over as one unit, so a surrogate
                    // pair or a letter with combining marks counts as 1.
                    StringInfo textInfo = new StringInfo(strVal);
                    valid = CheckLength(textInfo.LengthInTextElements);
                    break;

                // Any undefined unit that reaches here, such as one set directly on the field,
                // fails validation.
                default:
                    valid = false;
                    break;
            }


            // The result is stored in the context as well as returned, so callers that read either
            // see the same outcome.
            context.valid = valid;
            return valid;
        }

        private bool CheckLength(int i_Length)
        {
            // Both bounds are inclusive; with MinimumLength 2 and MaximumLength 5, lengths 2
            // through 5 pass and 1 or 6 fail.
            return i_Length >= this.MinimumLength && i_Length <= this.MaximumLength;
        }

        #endregion

        #region Clone

        /// <summary>
        /// Copys itself to output in the substance and returns this instance.
        /// </summary>
        /// <returns>A copy of this DataValidator</returns>
        protected internal override GrapeCity.Spreadsheet.DataValidator Clone(GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.DataValidator, GrapeCity.Spreadsheet.DataValidation, GrapeCity.Spreadsheet.DataValidationExecutedResult>.ConditionalObject targetConditionalObject, GrapeCity.CalcEngine.FormulaEngine originEngine, GrapeCity.CalcEngine.FormulaEngine targetEngine)
        {
            // The base clone is expected to produce a TextLengthValidator; the fields below are
            // then set on it directly, bypassing the property checks.
            TextLengthValidator v = (base.Clone(targetConditionalObject, originEngine, targetEngine) as TextLengthValidator);
            // The encoding is cloned so the copy does not share an Encoding instance with this
            // validator.
            v.m_encoding = this.m_encoding.Clone() as Encoding;
            v.m_maxLength = this.m_maxLength;
            v.m_minLength = this.m_minLength;
            v.m_nullIsValid = this.m_nullIsValid;
            v.m_lengthUnit = this.m_lengthUnit;
            return v;
        }

        #endregion

        int m_minLength;
        int m_maxLength = Int32.MaxValue;
        Encoding m_encoding = Encoding.Unicode;
        bool m_nullIsValid = true;
        LengthUnit m_lengthUnit = LengthUnit.Char;
        internal const int TextLengthValidator_version_1 = 1;

        private class TextLengthValidatorConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if(destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    TextLengthValidator v = (TextLengthValidator)value;
                    // The designer code calls only the parameterless constructor; property values
                    // are emitted separately as property assignments.
                    System.ComponentModel.Design.Serialization.InstanceDescriptor info =
                        new System.ComponentModel.Design.Serialization.InstanceDescriptor(
                        v.GetType().GetConstructor(Type.EmptyTypes),
                        null,
                        false);
                    return info;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }//class
}
