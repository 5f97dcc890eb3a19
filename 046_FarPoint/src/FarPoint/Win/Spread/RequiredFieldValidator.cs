using System;
using System.Xml;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using FarPoint.Win;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Validates the value against empty value.
    /// </summary>
    [Serializable, ToolboxBitmap(typeof(RalraNo), "RequiredFieldValidator.png"), TypeConverter(typeof(RequiredFieldValidator.RequiredFieldValidatorConverter)), ToolboxItem(false)]
    public class RequiredFieldValidator : BaseDataValidator
    {
        #region ISerializable members
        /// <summary>
        /// This version is written by GetObjectData and read back in the deserializing constructor,
        /// so both must use the same key.
        /// </summary>
        private const int _kcurSerializationVersion = 1;
        /// <summary>
        ///     Populates the serialization data of the validator.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("RequiredFieldValidator_saveVersion", RequiredFieldValidator._kcurSerializationVersion);
        }

        public RequiredFieldValidator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetInt32 throws if the key is absent, so data without this entry cannot be
            // deserialized.
            int version = info.GetInt32("RequiredFieldValidator_saveVersion");
        }
        #region ISerializable members
        /// <summary>
        ///     Writes the validator settings to XML.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            // This validator has no settings of its own, so only the base settings are written.
            base.Serialize(w);
            return true;
        }


        /// <summary>
        ///     Reads the validator settings from XML.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            base.Deserialize(r);
            return true;
        }
        #endregion
        #endregion ISerializable members

        ///<overloads>
        ///<summary>
        ///Constructs a new instance of the <see cref="RequiredFieldValidator"/> class.
        ///</summary>
        ///</overloads>
        ///<summary>
        ///Constructs a new instance of the <see cref="RequiredFieldValidator"/> class.
        ///</summary>
        public RequiredFieldValidator()
        {
        }

        /// <summary>
        /// Returns an indication if the input is valid.
        /// </summary>
        /// <param name="context">The validation context holding the input to validate.</param>
        /// <returns>True is the input is valid; otherwise, false.</returns>
        protected internal override bool Validate(ValidateActionContext context)
        {
            bool result = true;
            // Null, DBNull and any value whose ToString is empty count as missing. Whitespace such
            // as " " and the number 0 still pass.
            if ((context.EditedValue == null)
                || (string.IsNullOrEmpty(context.EditedValue.ToString()))
                || (context.EditedValue == DBNull.Value))
            {
                result = false;
            }

            // The result is stored on the context as well as returned, so callers reading either
            // see the same outcome.
            context.valid = result;

            return result;
        }



        class RequiredFieldValidatorConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    RequiredFieldValidator v = (RequiredFieldValidator)value;
                    // isComplete is false, so designer code calls only the parameterless
                    // constructor and writes base settings separately.
                    return new InstanceDescriptor(v.GetType().GetConstructor(Type.EmptyTypes), null, false);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
