using System.Runtime.Serialization;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Collections;
using System.Reflection;
namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>Represents PDF417.</summary>
    /// <remarks>This class is used with the <see cref="TypeComboBox.Components"/> property when using 
    /// a value of <see cref="FarPoint.Win.Spread.CellType.BarCodeFormat.PDF417"/> for the <see name="TypeComboBox.Format"/> property.
    /// </remarks>
    [Serializable,TypeConverter(typeof(PDF417Converter))]
    public sealed class PDF417 : BarCodeType
    {
        /// <summary>
        /// Unused by the members shown. The value -1 stands for automatic in the integer
        /// properties.
        /// </summary>
        private const string AutomaticText = "Automatic";

        internal const string EmptyText = "PDF417";
        /// <summary>
        /// -1 means automatic for ErrorLevel, Column and Row. A token is written for them only when
        /// they hold a value other than -1.
        /// </summary>
        private int _errorlevel;
        private int _col;
        private int _row;
        private PDF417Type _subtype;

        /// <summary>Initializes a new instance of the <see cref="PDF417"/> class.</summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object to deserialize the class.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object.</param>
        public PDF417 ( SerializationInfo info, StreamingContext context )
        {
            // The setters run their range checks during deserialization, so a stored value outside
            // the range throws here.
            ErrorLevel = (int)info.GetValue("ErrorLevel", typeof(int));
            Column = (int)info.GetValue("Col", typeof(int));
            Row = (int)info.GetValue("Row", typeof(int));
            Type = (PDF417Type)info.GetValue("Type", typeof(PDF417Type));
        }

        /// <summary>Implements <see cref="ISerializable"/>. Returns the data needed to serialize the object.</summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object to serialize the class.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object.</param>
        public override void GetObjectData ( SerializationInfo info, StreamingContext context ) 
        {
            info.AddValue("ErrorLevel", _errorlevel);
            // The column is stored under the key "Col", which the serialization constructor reads
            // back.
            info.AddValue("Col", _col);
            info.AddValue("Row", _row);
            info.AddValue("Type", _subtype);
        }

        /// <summary>Initializes a new instance of the <see cref="PDF417"/> class. 
        /// </summary>
        public PDF417()
        {
            // All three numbers start at -1 (automatic), so the default text is just "PDF417".
            _col = _row = _errorlevel = -1;
            _subtype = PDF417Type.Normal; 
        }

        /// <summary>Initializes a new instance of the <see cref="PDF417"/> class with the string
        /// data converted to a PDF417 type.
        /// </summary>
        /// <param name="str">The string to convert.</param>
        /// <remarks>The str parameter is converted as follows.
        /// <para>str = "PDF417[,Col=n][,Row=n][,Err=n][,Simple]"</para>
        /// </remarks>
        public PDF417(string str) : this()
        {
            // Null or empty text keeps every setting automatic and the type Normal.
            if (string.IsNullOrEmpty(str))
                return;

            string[] strs = str.Split(new char[]{','});
            foreach (string t in strs)
            {
                // Tokens shorter than 5 characters are ignored. For longer tokens the first 3
                // characters choose the setting. The value is read from index 4, so the character
                // at index 3 is skipped whatever it is, as in "Col=5".
                if (t.Length >= 5)
                {
                    // The leading "PDF417" token does not match any keyword and is ignored.
                    string s = t.Substring(0, 3).ToLower(CultureInfo.CurrentCulture);
                    if (s == "col")
                        _col = int.Parse(t.Substring(4),CultureInfo.CurrentCulture);
                    else if (s == "row")
                        _row = int.Parse(t.Substring(4),CultureInfo.CurrentCulture);
                    else if (s == "err")
                        _errorlevel = int.Parse(t.Substring(4),CultureInfo.CurrentCulture);
                    else if (t.ToLower(CultureInfo.CurrentCulture) == "simple")
                        _subtype = PDF417Type.Simple;
                }
            }
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equality compares text forms, for example "PDF417,Col=5,Err=2".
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
            // Tokens are written in the order Col, Row, Err, Simple. Each appears only when it
            // differs from its default.
            string str = PDF417.EmptyText;
            if (_col != -1)
                str += ","+"Col"+"="+_col.ToString();
            if (_row != -1)
                str += ","+"Row"+"="+_row.ToString();
            if (_errorlevel != -1)
                str += ","+"Err"+"="+_errorlevel.ToString();
            if (_subtype != PDF417Type.Normal)
                str += ","+"Simple";
                    
            return str;
        }

        #region Property
        /// <summary>Specifies the PDF417 ErrorLevel. The value is 0 to 8.</summary>
        [DefaultValue(-1),TypeConverter(typeof(AutomaticInt32Converter)),LocalizedDescription("PDF417.ErrorLevel"),NotifyParentProperty(true)]
        public int ErrorLevel
        {
            get 
            { 
                return _errorlevel; 
            }
            set 
            {
                // The value -1 is always accepted as automatic. Any other value must be 0 to 8.
                _errorlevel = value;
                if (_errorlevel != -1)
                {
                    if (_errorlevel < 0 || _errorlevel > 8)
                        throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError, SpreadResources.ResourceStrings2.GetString("PDF417.ErrorLevel.ExMsg"));
                }
                NotifyChangeValue();
            }
        }

        /// <summary>Specifies the PDF417 Column. The value is 1 to 30.</summary>
        [DefaultValue(-1),TypeConverter(typeof(AutomaticInt32Converter)),LocalizedDescription("PDF417.Col"),NotifyParentProperty(true)]
        public int Column
        {
            get 
            { 
                return _col; 
            }
            set 
            {
                // The value -1 is always accepted as automatic. Any other value must be 1 to 30.
                _col = value;
                if (this._col != -1)
                {
                    if (_col < 1 || _col > 30)
                        throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError, SpreadResources.ResourceStrings2.GetString("PDF417.Col.ExMsg"));
                }
                NotifyChangeValue();
            }
        }

        /// <summary>Specifies the PDF417 Row value. The value is 3 to 90.</summary>
        [DefaultValue(-1),TypeConverter(typeof(AutomaticInt32Converter)),LocalizedDescription("PDF417.Row"),NotifyParentProperty(true)]
        public int Row
        {
            get 
            { 
                return _row; 
            }
            set 
            {
                // The value -1 is always accepted as automatic. Any other value must be 3 to 90.
                _row =  value;
                if (_row != -1)
                {
                    if (_row < 3 || _row > 90)
                        throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError, SpreadResources.ResourceStrings2.GetString("DPF417.Row.ExMsg"));
                }
                NotifyChangeValue();
            }
        }

        /// <summary>Specifies the PDF417 Type. The value is one of the PDF417Type constants.</summary>
        [DefaultValue(PDF417Type.Normal),LocalizedDescription("PDF417.Type"),NotifyParentProperty(true)]
        public PDF417Type Type
        {
            get 
            { 
                return _subtype; 
            }
            set 
            { 
                _subtype = value; 
                NotifyChangeValue();
            }
        }
        #endregion


        #region TypeConverter
        internal class PDF417Converter : EmptyConstructorConverter
        {
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture,object value)
            {
                if (value is string)
                {
                    return new PDF417(value.ToString());
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {                                
                PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(value);
                // This fixes the order in which the designer lists the properties.
                return propertyDescriptorCollection.Sort(new string[] { "Col", "Row", "ErrorLevel", "Type" });
            }        
            
            public override object ConvertTo(ITypeDescriptorContext context,CultureInfo culture,object value,Type destinationType)
            {
                if (destinationType == typeof(string)) 
                {
                    return value.ToString();
                }

                if (destinationType == typeof(InstanceDescriptor))
                {
                    PDF417 m = (PDF417)value;
                    ConstructorInfo info = typeof(PDF417).GetConstructor(new Type[]{ typeof(string)});
                    if (info != null)
                    {
                        // The text form holds every setting, so the string constructor rebuilds an
                        // equal object.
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
                PDF417 b = new PDF417();
                // Each setter runs its range check. A value outside its range throws here instead
                // of producing an object.
                b.ErrorLevel = (int)propertyValues["ErrorLevel"];
                b.Column = (int)propertyValues["Column"];
                b.Row = (int)propertyValues["Row"];
                b.Type = (PDF417Type)propertyValues["Type"];
                return b;
            }
        }
        #endregion

        #region PDF417Type 
        /// <summary> Represents the type of a PDF417.</summary>
        /// <seealso cref="PDF417"/>
        /// <remarks>At PDF417, it is possible that all the code is not packed with normal value.
        /// In this case, specify PDF417Type.Simple property.
        /// </remarks>
        public enum PDF417Type : int
        {
            /// <summary>Normal</summary>
            Normal = 0,
            /// <summary>Simple</summary>
            Simple = 1

        }
        #endregion
    }
}
