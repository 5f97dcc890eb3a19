/*
 * Rewrites the value being edited when a cell fails validation: Keep leaves it, Clear sets it to
 * null, and Restore puts back the context's original value, recording in the context whether
 * anything changed. The action is restricted to run on CellValidating, on EndEdit, or on both, and
 * it starts on CellValidating. The chosen option persists through binary serialization and XML,
 * with XML writing it only when it differs from Keep. Clone copies the option, and a nested
 * converter lets a designer rebuild the object from its parameterless constructor.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This class is classified as a PROCESS as part of the validation enhancements in version 3.0.
    /// This class sets the value of the cell when the cell validator displays an error. like resotre old value or cllear input value.
    /// </summary>
    [System.Serializable()]
    [ToolboxBitmap(typeof(FarPoint.Win.Spread.RalraNo), "ValueProcess.png")]
    [ToolboxItem(false)]
    [TypeConverter(typeof(ValueProcessConverter))]
    public class ValueProcess : ValidateActionBase
    {
        #region Class implementation

        /// <summary>
        /// Keep is the default option and the one value Serialize leaves out of the XML.
        /// </summary>
        private ValueProcessOption _option = ValueProcessOption.Keep;
        private const int SaveVersion = 1;


        public ValueProcess()
        {
            // Sets the trigger through this class's own DoActionReason property, so even the
            // default goes through its check; CellValidating is one of the allowed values.
            DoActionReason = ValidateReasons.CellValidating;
        }

        public ValueProcess(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // After the base entries, only the version marker and the option are read, under the
            // keys GetObjectData writes.
            int saveVersion = info.GetInt32("ValueProcess_saveVersion");

            _option = (ValueProcessOption)info.GetValue("_option", typeof(ValueProcessOption));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first, then the version marker and the option.
            base.GetObjectData(info, context);

            info.AddValue("ValueProcess_saveVersion", SaveVersion);

            info.AddValue("_option", _option);
        }

        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            base.Serialize(w);

            // A Keep option produces no Option element, and Deserialize then keeps Keep.
            if (_option != ValueProcessOption.Keep)
                Serializer.SerializeEnum(_option, "Option", w);

            return true;
        }

        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            base.Deserialize(r);
            bool more = true;
            // Raised on the Option start element, it routes the next text node into _option
            // through Serializer.DeserializeEnumValue, and is cleared on the matching end element.
            bool future = false;

            // An empty element has no children, so the option keeps its current value once the
            // base data is read.
            if (r.IsEmptyElement)
                return true;

            while (more && r.Read())
            {
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("Option"))
                            future = true;
                        break;
                    case System.Xml.XmlNodeType.Text:
                        if (future == true)
                            _option = (ValueProcessOption)Serializer.DeserializeEnumValue(r.Value, typeof(ValueProcessOption));
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        if (future == true && r.Name.Equals("Option"))
                            future = false;
                        break;
                }
            }
            return true;
        }


        #endregion

        /// <summary>
        /// Acts only on an invalid result with a non-null context; a valid result leaves editValue
        /// and changed untouched.
        /// </summary>
        protected override void DoAction(ValidateActionContext context)
        {
            // Do nothing if context's valid
            if (context != null && !context.IsValid)
            {
                // changed is reset before the switch, so Keep reports no change, while Clear and
                // Restore each set it back to true after replacing editValue.
                context.changed = false;
                switch (this.ValueProcessOption)
                {
                    case ValueProcessOption.Keep:
                        // Do nothing
                        break;
                    case ValueProcessOption.Clear:
                        context.editValue = null;
                        context.changed = true;
                        break;
                    // Restore copies originalValue into editValue; for example, if the cell held 5
                    // and 12 failed validation, the edit value becomes 5 again.
                    case ValueProcessOption.Restore:
                        // Stored value
                        context.editValue = context.originalValue;
                        context.changed = true;
                        break;
                }
            }
        }

        /// <summary>
        /// This sets the option of how to manage an error in the validation.
        /// The Option class contains a list of various options. The default is Keep.
        /// </summary>
        [DefaultValue(ValueProcessOption.Keep)]
        [FpDescription("pd:ValueProcess_ValueProcessOption")]
        public ValueProcessOption ValueProcessOption
        {
            get { return _option; }
            set {
                // Only defined ValueProcessOption members are accepted; others raise
                // InvalidEnumArgumentException and leave the current option unchanged.
                if (!Enum.IsDefined(typeof(ValueProcessOption), value))
                {
                    throw new InvalidEnumArgumentException("ValueProcessOption", Convert.ToInt32(value), typeof(ValueProcessOption));
                }
                _option = value;
            }
        }

        /// <summary>
        /// This sets the Validate option of how to manage an error in the validation.
        /// </summary>
        [DefaultValue(ValidateReasons.CellValidating)]
        [ValidateReasonsAttribute(ValidateReasons.CellValidating | ValidateReasons.EndEdit)]
        public new ValidateReasons DoActionReason
        {
            get
            {
                return base.DoActionReason;
            }
            set
            {
                // Exactly three values pass: EndEdit, CellValidating, or the two combined; any
                // other flag or combination raises InvalidOperationException with a resource
                // message. This property hides rather than overrides the base one, so the check
                // applies only when it is set through a ValueProcess-typed reference.
                if (value == ValidateReasons.EndEdit || value == ValidateReasons.CellValidating || value == (ValidateReasons.CellValidating | ValidateReasons.EndEdit))
                {
                    base.DoActionReason = value;
                }
                else
                {
                    throw new InvalidOperationException(global::SpreadResources.ResourceStrings2.GetString("ValueProcess_ValidateReasons_Invalid"));
                }
            }
        }

        public override ValidateActionBase Clone()
        {
            // The base clone is cast back to this type and given the option; the trigger reason is
            // left to the base clone.
            ValueProcess action = base.Clone() as ValueProcess;
            action._option = this._option;
            return action;
        }

        // This is a special type converter which will be associated with the ValueProcess class.
        private class ValueProcessConverter : InstanceDescriptorTypeConverter
        {
            // Overrides the ConvertTo method of TypeConverter.
            public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                // For the designer, the object is described by its parameterless constructor with
                // no arguments; isComplete is false, so property values must be emitted
                // separately.
                if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                {
                    ValueProcess item = (ValueProcess)value;
                    System.Reflection.ConstructorInfo ci = item.GetType().GetConstructor(new Type[] { });
                    return new InstanceDescriptor(ci, null, false);
                }
                // Pass unhandled cases to base class.
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
