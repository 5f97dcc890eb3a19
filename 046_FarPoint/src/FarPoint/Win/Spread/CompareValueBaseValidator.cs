/*
 * Provides the shared comparison for validators that check an edited value against a second value
 * supplied by a subclass through GetComparedValue. Validate subtracts the compared value from the
 * edited value and tests the difference against DifferenceValue with ComparedOperator. The
 * arithmetic is done as decimal, DateTime or TimeSpan, chosen by the edited value's type or by
 * RequiredType, with each operand reparsed from its string form. The settings persist through
 * binary serialization and XML; subclasses call these members first and then append their own
 * data. XML Deserialize relies on NullIsValid being the last element written to know where its
 * part ends.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using System.Globalization;
using System.Reflection;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public abstract class CompareValueBaseValidator : BaseDataValidator, IRequiredTypeHolder
    {
        /// <summary>
        /// The default is GreaterThan, so with no DifferenceValue the edited value must exceed the
        /// compared value. Serialize omits the Operator element when the operator equals this
        /// default.
        /// </summary>
        internal ValidateComparisonOperator ComparisonOperator = ValidateComparisonOperator.GreaterThan;
        /// <summary>
        /// Null means a difference of zero, or TimeSpan zero for date and time comparisons. Any
        /// non-null value is turned into a string and parsed again inside the Compare methods.
        /// </summary>
        internal object DifferenceValueStore;
        /// <summary>
        /// When set, this overrides the edited value's own runtime type in choosing the comparison
        /// method.
        /// </summary>
        internal Type ExpectedType;
        /// <summary>
        /// This is the result Validate gives when the edited value is null.
        /// </summary>
        internal bool NullAllowed = true;
        private const int CURRENT_SAVE_VERSION = 1;

        public CompareValueBaseValidator()
        {
        }

        #region Serialization & Clone

        #region Serialization

        #region ISerializable
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("CompareValueBaseValidator_saveVersion", CURRENT_SAVE_VERSION);
            info.AddValue("_operator", ComparisonOperator);
            info.AddValue("_differenceValue", DifferenceValueStore);
            info.AddValue("_requiredType", ExpectedType);
            info.AddValue("_nullIsValid", NullAllowed);
        }


        public CompareValueBaseValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int saveVersion = info.GetInt32("CompareValueBaseValidator_saveVersion");
            ComparisonOperator = (ValidateComparisonOperator)info.GetValue("_operator", typeof(ValidateComparisonOperator));
            DifferenceValueStore = info.GetValue("_differenceValue", typeof(object));
            ExpectedType = (Type)info.GetValue("_requiredType", typeof(Type));
            NullAllowed = (bool)info.GetValue("_nullIsValid", typeof(bool));
        }
        #endregion

        #region Serializable

        public override bool Serialize(XmlTextWriter w)
        {
            // Base data is written first. NullIsValid is written unconditionally and as the last
            // element of this class, which is how Deserialize knows where this class's elements
            // end.
            base.Serialize(w);
            //DifferenceValue
            if (DifferenceValueStore != null)
            {
                // Written only when set; otherwise Deserialize leaves DifferenceValueStore
                // untouched, which is null on a new instance.
                Serializer.SerializeObject(DifferenceValueStore, "DifferenceValue", w, Assembly.GetExecutingAssembly());
            }
            //Operator
            if (ComparisonOperator != ValidateComparisonOperator.GreaterThan)
            {
                // Omitted for the default GreaterThan, so a missing Operator element leaves the
                // field at its initializer on a new instance.
                Serializer.SerializeEnum(ComparisonOperator, "Operator", w);
            }
            //RequiredType
            if (ExpectedType != null)
            {
                // Stored as "assembly full name:type full name", so that Deserialize can try
                // Type.GetType on the type name and fall back to loading the named assembly.
                w.WriteElementString("RequiredType", ExpectedType.Assembly.FullName + ":" + ExpectedType.FullName);
            }
            //NullIsValid
            w.WriteElementString("NullIsValid", NullIsValid.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            bool read = true;
            bool operatorNode = false;
            bool requiredTypeNode = false;
            bool nullIsValidNode = false;
            // Set when the NullIsValid end tag is seen. It ends the loop, leaving the reader on
            // the subclass's elements for the subclass's own Deserialize.
            bool endCompareValueBaseValidatorNode = false;
            object obj = null;

            if (r.IsEmptyElement)
            {
                return true;
            }

            // read is cleared only after the DifferenceValue helper runs. The next pass then
            // examines the node the helper left the reader on, instead of first advancing past it.
            while (read ? r.Read() : true)
            {
                read = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("DifferenceValue"))
                        {
                            // A null result leaves the previous DifferenceValueStore in place.
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                            if (obj != null)
                            {
                                DifferenceValueStore = obj;
                            }
                            read = false;
                        }
                        else if (r.Name.Equals("Operator"))
                        {
                            operatorNode = true;
                        }

                        else if (r.Name.Equals("RequiredType"))
                        {
                            requiredTypeNode = true;
                        }
                        else if (r.Name.Equals("NullIsValid"))
                        {
                            nullIsValidNode = true;
                        }
                        break;
                    case XmlNodeType.Text:

                        if (operatorNode)
                        {
                            ComparisonOperator = (ValidateComparisonOperator)Serializer.DeserializeEnumValue(r.Value, typeof(ValidateComparisonOperator));
                        }
                        else if (requiredTypeNode)
                        {
                            // Any exception in this lookup, such as text with no ':' or an
                            // assembly that cannot be loaded, is swallowed and parsing continues.
                            // ExpectedType then holds whatever was assigned before the failure.
                            try
                            {
                                // Example: text ending in ":System.Decimal" splits into an
                                // assembly name and "System.Decimal", which Type.GetType resolves
                                // directly; a type from another assembly needs the Assembly.Load
                                // fallback.
                                string[] strArray = r.Value.Split(':');
                                string assemblyName = strArray[0];
                                string typeName = strArray[1];
                                ExpectedType = Type.GetType(typeName);
                                if (ExpectedType == null)
                                {
                                    Assembly assem = Assembly.Load(assemblyName);
                                    ExpectedType = assem.GetType(typeName);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else if (nullIsValidNode)
                        {
                            // The text is lower-cased because bool.ToString writes "True" or
                            // "False", while XmlConvert.ToBoolean accepts only the lower-case
                            // words or 1 and 0.
                            NullIsValid = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (operatorNode && r.Name.Equals("Operator"))
                        {
                            operatorNode = false;
                        }
                        else if (requiredTypeNode && r.Name.Equals("RequiredType"))
                        {
                            requiredTypeNode = false;
                        }
                        else if (nullIsValidNode && r.Name.Equals("NullIsValid"))
                        {
                            nullIsValidNode = false;
                            endCompareValueBaseValidatorNode = true;
                        }
                        break;
                }
                if (endCompareValueBaseValidatorNode)
                {
                    break;
                }

            }
            return true;

        }

        #endregion

        #endregion

        #region IRequiredTypeHolder Members
        /// <summary>
        /// Gets or sets the <see cref="Type"/> that value required.
        /// </summary>
        /// <value>A System.Type.</value>
        /// <remarks>
        /// If the value <see cref="Type"/> does not match, the value is compared as this <see cref="Type"/>.
        /// If you assign null, the <see cref="Type"/> of the value is used.
        /// </remarks>
        [TypeConverter(typeof(RequiredTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(null)]
        [FpDescription("pd:IRequiredType_RequiredType")]
        public Type RequiredType
        {
            get { return ExpectedType; }
            set
            {
                if (value != ExpectedType)
                {
                    ExpectedType = value;
                }
            }
        } 
        #endregion
        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the compared operator to be validated.
        /// </summary>
        /// <value>The operator.</value>
        [DefaultValue(ValidateComparisonOperator.GreaterThan)]
        [FpDescription("pd:CompareValueBaseValidator_ComparedOperator")]
        public ValidateComparisonOperator ComparedOperator
        {
            get { return this.ComparisonOperator; }
            set
            {
                // Rejects integers cast to the enum that name no defined member, such as
                // (ValidateComparisonOperator)99.
                if (!Enum.IsDefined(typeof(ValidateComparisonOperator), value))
                {
                    throw new InvalidEnumArgumentException("ComparedOperator", Convert.ToInt32(value, CultureInfo.CurrentCulture), typeof(ValidateComparisonOperator));
                }
                if (value != this.ComparisonOperator)
                {
                    this.ComparisonOperator = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the difference value to be validated.
        /// </summary>
        /// <value>The value.</value>
        [Editor(typeof(RequiredTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(DifferenceValueConverter))]
        [DefaultValue(null)]
        [FpDescription("pd:CompareValueBaseValidator_DifferenceValue")]
        public object DifferenceValue
        {
            get { return this.DifferenceValueStore; }
            set
            {
                if (value != DifferenceValueStore)
                {
                    this.DifferenceValueStore = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it <see cref="DataValidator"/> accepts null values.
        /// </summary>
        /// <value>true if this <see cref="DataValidator"/> accepts null values; otherwise, false.</value>
        [DefaultValue(true)]
        [FpDescription("pd:CellValidator_NullIsValid")]
        public bool NullIsValid
        {
            get { return this.NullAllowed; }
            set
            {
                if (value != this.NullAllowed)
                {
                    this.NullAllowed = value;
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the value the edited value is compared against. A null return makes Validate
        /// accept any non-null edited value.
        /// </summary>
        internal abstract object GetComparedValue(ValidateActionContext context);

        /// <summary>
        /// Validates the cell value.
        /// </summary>
        /// <param name="context">The <see cref="ValidateActionContext"/>.</param>
        /// <returns><c>true</c> if value was valid; otherwise, <c>false</c>. </returns>
        protected internal override bool Validate(ValidateActionContext context)
        {
            // The checks run in this order: a null edited value is answered by NullIsValid, then a
            // null compared value is always valid, and only then comes the typed comparison.
            // context.valid is set on every path as well as being returned.
            bool result = false;
            if (context.EditedValue == null)
            {
                result = NullIsValid;
                context.valid = result;
                return result;
            }
            object value = GetComparedValue(context);
            if (value == null)
            {
                result = true;
                context.valid = result;
                return result;
            }
            // The edited value's runtime type picks the comparison unless RequiredType is set and
            // differs, in which case RequiredType wins. Every type other than DateTime and
            // TimeSpan goes to the decimal branch, so the string "12" is compared numerically with
            // or without RequiredType decimal.
            Type t = context.EditedValue.GetType();
            if (ExpectedType != null)
            {
                if (t != ExpectedType)
                {
                    t = ExpectedType;
                }
            }
            if (t == typeof(DateTime))
            {
                // A zero difference reduces the rule to a direct comparison; for example,
                // GreaterThan becomes edited later than compared.
                object diff = DifferenceValue == null ? new TimeSpan(0) : DifferenceValue;
                result = CompareDateTime(context.EditedValue, value, diff, ComparedOperator);
            }
            else if (t == typeof(TimeSpan))
            {
                object diff = DifferenceValue == null ? new TimeSpan(0) : DifferenceValue;
                result = CompareTimeSpan(context.EditedValue, value, diff, ComparedOperator);
            }
            else
            {
                //default value is 0
                object diff = DifferenceValue == null ? 0 : DifferenceValue;
                // Example: edited 15, compared 10, no DifferenceValue and GreaterThan gives 15 -
                // 10 = 5 > 0, which is valid. With DifferenceValue 5 and Equals it is 5 == 5, also
                // valid; with LessThan and no difference it fails.
                result = CompareDecimal(context.EditedValue, value, diff, ComparedOperator);
            }
            context.valid = result;
            return result;
        }

        /// <summary>
        /// Tests (value - compared) op diff. Each operand is converted with ToString and
        /// decimal.TryParse in the current culture, so any operand that does not parse, such as
        /// "abc", makes validation fail rather than throw. A difference beyond the decimal range
        /// throws OverflowException.
        /// </summary>
        internal static bool CompareDecimal(object value, object comparedValue, object diffValue, ValidateComparisonOperator op)
        {
            decimal decValue;
            decimal comparedMumber;
            decimal diffNumber;
            if (!decimal.TryParse(value.ToString(), out decValue))
            {
                return false;
            }
            if (!decimal.TryParse(comparedValue.ToString(), out comparedMumber))
            {
                return false;
            }
            if (!decimal.TryParse(diffValue.ToString(), out diffNumber))
            {
                return false;
            }
            decimal sub = decValue - comparedMumber;
            switch (op)
            {
                case ValidateComparisonOperator.Equals:
                    return (sub == diffNumber);
                case ValidateComparisonOperator.NotEquals:
                    return (sub != diffNumber);
                case ValidateComparisonOperator.GreaterThan:
                    return (sub > diffNumber);
                case ValidateComparisonOperator.GreaterThanOrEquals:
                    return (sub >= diffNumber);
                case ValidateComparisonOperator.LessThan:
                    return (sub < diffNumber);
                case ValidateComparisonOperator.LessThanOrEquals:
                    return (sub <= diffNumber);
                default:
                    // An operator outside the six handled cases throws ArgumentException instead
                    // of returning a result.
                    throw new ArgumentException("Invalid Operator!");
            }
        }

        /// <summary>
        /// Follows the same shape as CompareDecimal, but with DateTime operands and a TimeSpan
        /// difference parsed from diffValue's text. Example: an edited value one day and two hours
        /// after the compared one gives 1.02:00:00, which passes GreaterThanOrEquals with
        /// DifferenceValue "1.00:00:00". A plain number such as 2 as the difference is read by
        /// TimeSpan.TryParse as two days.
        /// </summary>
        internal static bool CompareDateTime(object value, object comparedValue, object diffValue, ValidateComparisonOperator op)
        {
            DateTime convertedValue;
            DateTime converedComparedValue;
            TimeSpan converedDiffVaule;
            if (!DateTime.TryParse(value.ToString(), out convertedValue))
            {
                return false;
            }
            if (!DateTime.TryParse(comparedValue.ToString(), out converedComparedValue))
            {
                return false;
            }
            if (!TimeSpan.TryParse(diffValue.ToString(), out converedDiffVaule))
            {
                return false;
            }
            TimeSpan sub = convertedValue - converedComparedValue;
            switch (op)
            {
                case ValidateComparisonOperator.Equals:
                    return (sub == converedDiffVaule);
                case ValidateComparisonOperator.NotEquals:
                    return (sub != converedDiffVaule);
                case ValidateComparisonOperator.GreaterThan:
                    return (sub > converedDiffVaule);
                case ValidateComparisonOperator.GreaterThanOrEquals:
                    return (sub >= converedDiffVaule);
                case ValidateComparisonOperator.LessThan:
                    return (sub < converedDiffVaule);
                case ValidateComparisonOperator.LessThanOrEquals:
                    return (sub <= converedDiffVaule);
                default:
                    throw new ArgumentException("Invalid Operator!");
            }
        }
        /// <summary>
        /// All three operands are parsed as TimeSpan. Example: edited "01:30:00" minus compared
        /// "01:00:00" gives 00:30:00, which passes LessThan with DifferenceValue "00:45:00".
        /// </summary>
        internal static bool CompareTimeSpan(object value, object comparedValue, object diffValue, ValidateComparisonOperator op)
        {
            TimeSpan convertedValue;
            TimeSpan converedComparedValue;
            TimeSpan converedDiffVaule;
            if (!TimeSpan.TryParse(value.ToString(), out convertedValue))
            {
                return false;
            }
            if (!TimeSpan.TryParse(comparedValue.ToString(), out converedComparedValue))
            {
                return false;
            }
            if (!TimeSpan.TryParse(diffValue.ToString(), out converedDiffVaule))
            {
                return false;
            }
            TimeSpan sub = convertedValue - converedComparedValue;
            switch (op)
            {
                case ValidateComparisonOperator.Equals:
                    return (sub == converedDiffVaule);
                case ValidateComparisonOperator.NotEquals:
                    return (sub != converedDiffVaule);
                case ValidateComparisonOperator.GreaterThan:
                    return (sub > converedDiffVaule);
                case ValidateComparisonOperator.GreaterThanOrEquals:
                    return (sub >= converedDiffVaule);
                case ValidateComparisonOperator.LessThan:
                    return (sub < converedDiffVaule);
                case ValidateComparisonOperator.LessThanOrEquals:
                    return (sub <= converedDiffVaule);
                default:
                    throw new ArgumentException("Invalid Operator!");
            }
        }
        #endregion
    }
}
