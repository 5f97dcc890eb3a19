using System.Runtime.Serialization;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Globalization;
using System.Collections;
using System.Reflection;
namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>Represents UPC.</summary>
    /// <remarks>This class is used with the <see cref="TypeComboBox.Components"/> property when using 
    /// a value of <see cref="FarPoint.Win.Spread.CellType.BarCodeFormat.UPC"/> for the <see name="TypeComboBox.Format"/> property.
    /// </remarks>
    [Serializable,TypeConverter(typeof(UPCConverter))]
    public sealed class UPC : BarCodeType
    {
        /// <summary>
        /// Unused by ToString, which always starts with the enum name of the type.
        /// </summary>
        internal const string EmptyText = "UPC";
        private UPCType _type;
        private int _addvalue;

        /// <summary>Initializes a new instance of the <see cref="UPC"/> class.</summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object to deserialize the class.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object.</param>
        public UPC ( SerializationInfo info, StreamingContext context )
        {
            // Type must be restored before AddValue, because the AddValue setter keeps a value
            // only for UPC_Add2 and UPC_Add5.
            Type = (UPCType)info.GetValue("Type", typeof(UPCType));
            AddValue = (int)info.GetValue("AddValue", typeof(int));
        }

        /// <summary>Implements <see cref="ISerializable"/>. Returns the data needed to serialize the object.</summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object to serialize the class.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object.</param>
        public override void GetObjectData ( SerializationInfo info, StreamingContext context ) 
        {
            info.AddValue("Type", _type);
            info.AddValue("AddValue", _addvalue);
        }

        /// <summary>Initializes a new instance of the <see cref="UPC"/> class. 
        /// </summary>
        public UPC()
        {
            // The default type UPC_A gives the text form "UPC_A".
            _type = UPCType.UPC_A;
            _addvalue = 0;
        }

        /// <summary>Initializes a new instance of the <see cref="UPC"/> class with the string
        /// data converted to a UPC type.
        /// </summary>
        /// <param name="str">The string to convert.</param>
        /// <remarks>The str parameter is converted as follows.
        /// <para>str = "UPC_A" or "UPC_E" or "UPC_Add2[,Value=n]" or "UPC_Add5[,Value=n]"</para>
        /// </remarks>
        [DebuggerStepThrough]
        public UPC(string str):this()
        {
            // Null or empty text keeps UPC_A with value 0.
            if (string.IsNullOrEmpty(str))
                return;

            // n counts tokens: the first token is the type name and later tokens may carry
            // "Value=".
            int n = 0;
            string[] strs = str.Split(new char[]{','});
            foreach(string t in strs)
            {
                if (n == 0)
                {
                    try
                    {
                        // The enum converter reads names such as "UPC_Add5".
                        _type = (UPCType)TypeDescriptor.GetConverter( typeof(UPCType) ).ConvertFrom(t);
                    }
                    catch (Exception)
                    {
                        // A first token that is not a valid type name falls back to UPC_A instead
                        // of failing.
                        _type = UPCType.UPC_A;
                    }
                }
                else
                {
                    if (t.Length > 6 && t.Substring(0, 6).ToLower() == "value=")
                    {
                        // The value is stored without the type or sign checks of AddValue.
                        // Non-numeric text makes int.Parse throw FormatException.
                        _addvalue = int.Parse(t.Substring(6));
                    }
                }
                n++;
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
            // Equality compares text forms, for example "UPC_Add5,Value=12345".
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
            // The value token is written only for UPC_Add2 and UPC_Add5, so "UPC_Add2,Value=0"
            // still carries an explicit 0.
            string str = this._type.ToString();
            if (_type != UPCType.UPC_A )
            {
                if (_type == UPCType.UPC_Add2 || _type == UPCType.UPC_Add5 )
                    str+= ","+"Value"+"="+_addvalue.ToString() ;
            }
            return str;
        }

        #region Property
        /// <summary>Specifies the UPC Type value. The value is a <see name="UPCType"/> constant.</summary>
        [DefaultValue(UPCType.UPC_A),LocalizedDescription("UPC.Type"),NotifyParentProperty(true)]
        public UPCType Type
        {
            get 
            { 
                return _type; 
            }
            set 
            {
                // Changing the type does not clear the stored add value. ToString simply omits it
                // for the other types.
                _type = value;
                NotifyChangeValue();
            }
        }

        /// <summary>Specifies the UPC AddValue. The value is 0 or more when Type is
        /// <see name="UPCType">UPC_Add2</see> or <see name="UPCType">UPC_Add5</see>.
        /// </summary>
        [DefaultValue(0),LocalizedDescription("UPC.AddValue"),NotifyParentProperty(true)]
        public int AddValue
        {
            get 
            { 
                return _addvalue; 
            }
            set 
            { 
                // The add value is kept only for the add-on types. For any other type the setter
                // stores 0 whatever value it is given.
                if (_type == UPCType.UPC_Add2 || _type == UPCType.UPC_Add5 )
                {
                    if (value < 0)
                        throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError, SpreadResources.ResourceStrings2.GetString("UPC.AddValue.ExMsg"));
                    _addvalue = value;
                }
                else
                {
                    _addvalue = 0;
                }
                NotifyChangeValue();
            }
        }
        #endregion


        #region TypeConverter
        internal class UPCConverter : EmptyConstructorConverter
        {
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture,object value)
            {
                if (value is string)
                {
                    return new UPC(value.ToString());
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {                                
                PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(value);
                // Type is listed before AddValue, the order in which they must be set.
                return propertyDescriptorCollection.Sort(new string[] { "Type", "AddValue" });
            }        
            
            public override object ConvertTo(ITypeDescriptorContext context,CultureInfo culture,object value,Type destinationType)
            {
                if (destinationType == typeof(string)) 
                {
                    return value.ToString();
                }

                if (destinationType== typeof(InstanceDescriptor))
                {
                    UPC m = (UPC)value;
                    ConstructorInfo info = typeof(UPC).GetConstructor(new Type[]{ typeof(string)});
                    if (info != null)
                    {
                        // The text form starts with the type name, which the string constructor
                        // reads as its first token.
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
                UPC b = new UPC();
                // Type is set first so the AddValue setter keeps the value rather than resetting
                // it to 0.
                b.Type = (UPCType)propertyValues["Type"];
                b.AddValue = (int)propertyValues["AddValue"];
                return b;
            }
        }
        #endregion

        #region UPCType 
        /// <summary> Represents the type of a UPC.</summary>
        /// <seealso cref="UPC"/>
        public enum UPCType : int
        {
            /// <summary>UPC_A</summary>
            UPC_A = 1 , 
            /// <summary>UPC_E</summary>
            UPC_E = 2 , 
            /// <summary>Add2</summary>
            UPC_Add2 = 3 , 
            /// <summary>Add5</summary>
            UPC_Add5 = 4

        }
        #endregion
    }
}
