/*
 * Validates an edited value against one fixed value held by the validator itself, using the
 * operator, difference and null rules of CompareValueBaseValidator. GetComparedValue hands back
 * ComparedValue, so leaving that value null makes every non-null edit valid. The compared value is
 * carried through binary serialization, XML and cloning, each time after the base class has
 * handled its own settings.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using System.Globalization;
using System.Drawing;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Compares a value to another specified value using a specified comparison operator.
    /// </summary>
    [Serializable]
    [ToolboxBitmap(typeof(RalraNo), "CompareValueValidator.png")]
    [TypeConverter(typeof(CompareValueValidator.CompareValueValidatorConverter))]
    [ToolboxItem(false)]
    public class CompareValueValidator : CompareValueBaseValidator
    {
        /// <summary>
        /// Can be any object. The base comparison reads it through ToString and reparses it as
        /// decimal, DateTime or TimeSpan, so a value whose text does not parse as the chosen type
        /// fails validation.
        /// </summary>
        private object _comparedValue;
        private const int CURRENT_SAVE_VERSION = 1;

        #region Serialization & Clone

        #region Serialization

        #region ISerializable
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("CompareValueValidator_saveVersion", CURRENT_SAVE_VERSION);
            info.AddValue("_comparedValue", _comparedValue);
        }

        public CompareValueValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int saveVersion = info.GetInt32("CompareValueValidator_saveVersion");
            _comparedValue = info.GetValue("_comparedValue", typeof(object));
        }

        #endregion

        #region Serializable
        public override bool Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            //ComparedValue
            if (_comparedValue != null)
            {
                // Omitted when null, so Deserialize leaves the field at its current value, which
                // is null on a new instance.
                Serializer.SerializeObject(_comparedValue, "ComparedValue", w);
            }
            return true;
        }

        public override bool Deserialize(XmlNodeReader r)
        {
            // The base stops reading after its NullIsValid end tag, so the loop here starts on the
            // elements that follow it.
            base.Deserialize(r);
            bool read = true;
            object obj = null;

            if (r.IsEmptyElement)
            {
                return true;
            }

            // Reads to the end of the reader and acts only on a ComparedValue element. After the
            // helper deserializes that element, read is cleared so the next pass looks at the node
            // the helper left the reader on without advancing first.
            while (read ? r.Read() : true)
            {
                read = true;
                XmlNodeType nType = r.NodeType;
                switch (nType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("ComparedValue"))
                        {
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(object));
                            // A null result keeps the previous compared value.
                            if (obj != null)
                            {
                                _comparedValue = obj;
                            }
                            read = false;
                        }
                        break;
                    case XmlNodeType.Text:
                        break;
                    default:
                        break;
                }
            }
            return true;

        }

        #endregion

        #endregion

        #region TypeConverter

        private class CompareValueValidatorConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
            {
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    CompareValueValidator v = (CompareValueValidator)value!;
                    // isComplete is false, so the designer builds the validator with new() and
                    // writes ComparedValue and the base settings as separate property assignments.
                    return new System.ComponentModel.Design.Serialization.InstanceDescriptor(v.GetType().GetConstructor(Type.EmptyTypes)!, null, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        #endregion
        #endregion

        #region Properties

        /// <summary>Gets or sets a value to compare to a data entry value to validate the data entry value.</summary>
        /// <value>An object that specifies a value to compare to the value entered in a cell. The value object is determined by what is entered in a cell.</value>
        [Editor(typeof(DelegatingTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ComparedValueConverter))]
        [DefaultValue(null)]
        [FpDescription("pd:CompareValueValidator_ComparedValue")]
        public object ComparedValue
        {
            get { return this._comparedValue; }
            set
            {
                if (value != this._comparedValue)
                {
                    this._comparedValue = value;
                }
            }
        }

        #endregion

        public CompareValueValidator()
        {
        }

        #region Methods

        internal override object GetComparedValue(ValidateActionContext context)
        {
            return ComparedValue;
        }

        #endregion

        /// <summary>
        /// Settings are copied through the public setters after the base clone. ComparedValue is
        /// copied by reference, so a mutable compared object is shared by both validators.
        /// </summary>
        protected internal override DataValidator Clone(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine)
        {
            var validator = base.Clone(targetConditionalObject, originEngine, targetEngine) as CompareValueValidator;
            validator.RequiredType = RequiredType;
            validator.DifferenceValue = DifferenceValue;
            validator.ComparedOperator = ComparedOperator;
            validator.ComparedValue = ComparedValue;
            validator.NullIsValid = NullIsValid;
            return validator;
        }
    }
}
