using System.Runtime.Serialization;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Collections;
using System.Reflection;
namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>Represents ITF.</summary>
    /// <remarks>This class is used with the <see cref="TypeComboBox.Components"/> property when using 
    /// a value of <see cref="FarPoint.Win.Spread.CellType.BarCodeFormat.ITF"/> for the <see name="TypeComboBox.Format"/> property.
    /// </remarks>
    [Serializable,TypeConverter(typeof(ITFConverter))]
    public sealed class ITF : BarCodeType
    {
        /// <summary>
        /// Always the first token of the text form.
        /// </summary>
        internal const string EmptyText = "ITF";
        private bool _bearerbar;

        /// <summary>Initializes a new instance of the <see cref="ITF"/> class. .</summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object to deserialize the class.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object.</param>
        public ITF ( SerializationInfo info, StreamingContext context )
        {
            // The setter also raises a change notification during deserialization.
            BearerBar = (bool)info.GetValue("BearerBar", typeof(bool));
        }

        /// <summary>Implements <see cref="ISerializable"/>. Returns the data needed to serialize the object.</summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object to serialize the class.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object.</param>
        public override void GetObjectData ( SerializationInfo info, StreamingContext context ) 
        {
            // The key name must match the one read in the serialization constructor.
            info.AddValue("BearerBar", _bearerbar);
        }

        /// <summary>Initializes a new instance of the <see cref="ITF"/> class. 
        /// </summary>
        public ITF()
        {
            // Bearer bars are on by default, so the plain text "ITF" means bearer bars are shown.
            _bearerbar = true;
        }

        /// <summary>Initializes a new instance of the <see cref="ITF"/> class with the string
        /// data converted to a ITF type.
        /// </summary>
        /// <param name="str">The string to convert.</param>
        /// <remarks>The str parameter is converted as follows.
        /// <para>str = "ITF[, Non BearerBar]"</para>
        /// </remarks>
        public ITF(string str) : this()
        {
            // Null or empty text keeps bearer bars on.
            if (string.IsNullOrEmpty(str))
                return;

            string[] strs = str.Split(new char[]{','});
            foreach (string t in strs)
            {
                // The whole token must match, ignoring case. It is not trimmed, so a space after
                // the comma, as in "ITF, Non BearerBar", leaves bearer bars on.
                if (t.ToLower() == "non bearerbar")
                    _bearerbar = false;
            }
        }

        /// <summary>
        /// Determines if the value of the object represented by obj equals the value
        /// of the object instance.
        /// </summary>
        /// <param name="val">The object to be compared with the value of the object instance.</param>
        /// <returns>true if the objects are equal in value; otherwise, false.</returns>
        public override bool Equals(object val)
        {
            // Equality compares text forms: "ITF" or "ITF,Non BearerBar".
            return val != null && val.ToString() == this.ToString();
        }

        /// <summary>Returns the hash code for the current object.</summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>Returns a String that represents the current Object.</summary>
        public override string ToString()
        {
            string str = ITF.EmptyText;
            // Only the non-default state is written. Its token has no space after the comma, so
            // the string constructor reads it back.
            if (! _bearerbar)
                str+= ",Non BearerBar";
            return str;
        }

        #region Property
        /// <summary>Specifies the ITF BearerBar value. The value is a true or false.</summary>
        [DefaultValue(true),LocalizedDescription("ITF.BearerBar"),NotifyParentProperty(true)]
        public bool BearerBar
        {
            get 
            { 
                return _bearerbar; 
            }
            set 
            {
                _bearerbar = value;
                NotifyChangeValue();
            }
        }
        #endregion

        #region TypeConverter
        internal class ITFConverter : EmptyConstructorConverter
        {
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture,object value)
            {
                if (value is string)
                {
                    return new ITF(value.ToString());
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {                                
                PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(value);
                // BearerBar is the only property listed for the designer.
                return propertyDescriptorCollection.Sort(new string[] { "BearerBar" });
            }        
            
            public override object ConvertTo(ITypeDescriptorContext context,CultureInfo culture,object value,Type destinationType)
            {
                if (destinationType == typeof(string)) 
                {
                    return value.ToString();
                }

                if (destinationType == typeof(InstanceDescriptor))
                {
                    ITF m = (ITF)value;
                    ConstructorInfo info = typeof(ITF).GetConstructor(new Type[]{ typeof(string)});
                    if (info != null)
                    {
                        // The text form is enough to rebuild the object, because it holds the only
                        // setting.
                        return new InstanceDescriptor(info, new object[]{m.ToString()});
                    }
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) 
            {
                return true;
            }

            public override object CreateInstance(ITypeDescriptorContext context,IDictionary propertyValues) 
            {
                ITF b = new ITF();
                // A missing entry in propertyValues makes the unboxing cast throw.
                b.BearerBar = (bool)propertyValues["BearerBar"];
                return b;
            }
        }
        #endregion
    }
}
