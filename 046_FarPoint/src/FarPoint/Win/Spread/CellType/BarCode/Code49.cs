using System.Runtime.Serialization;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Collections;
using System.Reflection;
namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>Represents Code49.</summary>
    /// <remarks>This class is used with the <see cref="TypeComboBox.Components"/> property when using a value of <see cref="FarPoint.Win.Spread.CellType.BarCodeFormat.Code49"/>for the <see name="TypeComboBox.Format"/> property.
    /// </remarks>
    [Serializable,TypeConverter(typeof(Code49Converter))]
    public sealed class Code49 : BarCodeType
    {
        /// <summary>
        /// Unused by the members shown. Automatic values in this class are expressed by leaving the
        /// Group token out of the text.
        /// </summary>
        private const string AutomaticText = "Automatic";
        
        /// <summary>
        /// Always the first token of the text form, and the whole text when grouping is off.
        /// </summary>
        internal const string EmptyText = "Code49";
        private bool _grouping;
        private int _groupNo;

        /// <summary>Initializes a new instance of the <see cref="Code49"/> class.</summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object to deserialize the class.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object.</param>
        public Code49(SerializationInfo info, StreamingContext context)
        {
            // Grouping must be restored before GroupNo, because the GroupNo setter keeps the value
            // only while grouping is on.
            Grouping = (bool)info.GetValue("Grouping", typeof(bool));
            GroupNo = (int)info.GetValue("GroupNo", typeof(int));
        }

        /// <summary>Implements <see cref="ISerializable"/>. Returns the data needed to serialize the object.</summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object to serialize the class.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object.</param>
        public override void GetObjectData ( SerializationInfo info, StreamingContext context ) 
        {
            // These key names must match the ones read back in the serialization constructor.
            info.AddValue("Grouping", _grouping);
            info.AddValue("GroupNo", _groupNo);
        }

        /// <summary>Initializes a new instance of the <see cref="Code49"/> class.
        /// </summary>
        public Code49()
        {
            _grouping = false;
            _groupNo = 0;
        }

        /// <summary>Initializes a new instance of the <see cref="Code49"/> class with the string data
        /// converted to a Code49 type.
        /// </summary>
        /// <param name="str">The string to convert.</param>
        /// <remarks>The str parameter is converted as follows.
        /// <para>str = "Code49[,Group=x]"</para>
        /// <para>x is 0 - 8</para>
        /// </remarks>
        public Code49(string str) : this()
        {
            // Null or empty text leaves the defaults: no grouping, group number 0.
            if (string.IsNullOrEmpty(str))
                return;

            string[] strs = str.Split(new char[]{','});
            foreach(string t in strs)
            {
                // The prefix match ignores case, so "group=3" is accepted. A bare "Group=" is
                // skipped because its length is not over 6. Tokens that do not match, including
                // the leading "Code49", are ignored.
                if (t.Length > 6 && t.Substring(0, 6).ToLower(CultureInfo.CurrentCulture) == "group=")
                {
                    _grouping = true;
                    // Set through GroupNo, which applies the 0 to 8 check now that grouping is on; no
                    // owner is attached yet, so nothing is notified. Non-numeric text makes
                    // int.Parse throw FormatException.
                    GroupNo = int.Parse(t.Substring(6), CultureInfo.CurrentCulture);
                }
            }
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equality compares the text forms, so any object whose ToString gives
            // "Code49,Group=3" equals a Code49 with grouping on and group number 3.
            return obj != null && obj.ToString() == this.ToString();
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>Returns a String that represents the current Object.</summary>
        public override string ToString()
        {
            // For example, grouping on with number 5 gives "Code49,Group=5". With grouping off the
            // text is just "Code49", whatever the number.
            string str = Code49.EmptyText;
            if (_grouping)
                str += ","+"Group"+"="+_groupNo.ToString();

            return str;
        }

        #region Property
        /// <summary>Specifies the Code49 Grouping. The value is a true or false.</summary>
        [DefaultValue(false),LocalizedDescription("Code49.Grouping"),NotifyParentProperty(true)]
        public bool Grouping
        {
            get 
            { 
                return _grouping; 
            }
            set 
            { 
                _grouping = value;
                // Turning grouping off clears the number, so a later switch back on starts from 0
                // rather than a stale value.
                if (! _grouping)
                    _groupNo = 0;
                NotifyChangeValue();
            }
        }

        /// <summary>Specifies the Code49 Group No. The value is 0 to 8.</summary>
        [DefaultValue(0),LocalizedDescription("Code49.GroupNo"),NotifyParentProperty(true)]
        public int GroupNo
        {
            get 
            { 
                return _groupNo; 
            }
            set 
            {
                // While grouping is off the new value is dropped without an error, but a change is
                // still notified.
                if (_grouping)
                {
                    if (value < 0 || value > 8)
                        throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError, SpreadResources.ResourceStrings2.GetString("Code49.GroupNoExMsg"));
                    _groupNo = value; 
                }
                NotifyChangeValue();
            }
        }
        #endregion

        #region TypeConverter
        internal class Code49Converter : EmptyConstructorConverter
        {
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture,object value)
            {
                if (value is string)
                {
                    return new Code49(value.ToString());
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {                                
                PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(value);
                // The designer lists Grouping before GroupNo, matching the order in which the two
                // must be set.
                return propertyDescriptorCollection.Sort(new string[] { "Grouping", "GroupNo" });
            }        
            
            public override object ConvertTo(ITypeDescriptorContext context,CultureInfo culture,object value,Type destinationType)
            {
                if (destinationType == typeof(string)) 
                {
                    return value.ToString();
                }

                // Designer code recreates the object by calling the string constructor with the
                // current text form.
                if (destinationType == typeof(InstanceDescriptor))
                {
                    Code49 c = (Code49)value;
                    ConstructorInfo info = typeof(Code49).GetConstructor(new Type[]{ typeof(string)});
                    if (info != null)
                    {
                        return new InstanceDescriptor(info, new object[]{c.ToString()});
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
                Code49 b = new Code49();
                // Grouping is assigned first, otherwise the GroupNo setter would drop the stored
                // number.
                b.Grouping = (bool)propertyValues["Grouping"];
                b.GroupNo = (int)propertyValues["GroupNo"];
                return b;
            }
        }
        #endregion
    }
}
