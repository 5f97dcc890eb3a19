using System.Runtime.Serialization;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Collections;
using System.Reflection;
namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>Represents QR Code.</summary>
    /// <remarks>This class is used with the <see cref="TypeComboBox.Components"/> property when using 
    /// a value of <see cref="FarPoint.Win.Spread.CellType.BarCodeFormat.QRCode"/> for the <see name="TypeComboBox.Format"/> property.
    /// </remarks>
    [Serializable,TypeConverter(typeof(QRCodeConverter))]
    public sealed class QRCode : BarCodeType
    {
        /// <summary>
        /// Always the first token of the text form.
        /// </summary>
        internal const string EmptyText = "QRCode";
        private QRCodeErrorLevel _errorlevel;
        private QRCodeModel _model;
        private int _version;
        private QRCodeMask _mask;
        private bool _connection;
        private int _connectionno;

        /// <summary>Initializes a new instance of the <see cref="QRCode"/> class.</summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object to deserialize the class.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object.</param>
        public QRCode ( SerializationInfo info, StreamingContext context )
        {
            // Fields are restored directly, so the Version and ConnectionNumber checks and the
            // links between Model, Version and Connection are not reapplied.
            _model = (QRCodeModel)info.GetValue("Model", typeof(QRCodeModel));
            _errorlevel = (QRCodeErrorLevel)info.GetValue("ErrorLevel", typeof(QRCodeErrorLevel));
            _version = (int)info.GetValue("Version", typeof(int));
            _mask = (QRCodeMask)info.GetValue("Mask", typeof(QRCodeMask));
            _connection = (bool)info.GetValue("Connection", typeof(bool));
            _connectionno = (int)info.GetValue("ConnectionNo", typeof(int));
        }

        /// <summary>Implements <see cref="ISerializable"/>. Returns the data needed to serialize the object.</summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object to serialize the class.</param>
        /// <param name="context">A <see cref="StreamingContext"/> object.</param>
        public override void GetObjectData ( SerializationInfo info, StreamingContext context ) 
        {
            info.AddValue("Model", _model);
            info.AddValue("ErrorLevel", _errorlevel);
            info.AddValue("Version", _version);
            info.AddValue("Mask", _mask);
            info.AddValue("Connection", _connection);
            info.AddValue("ConnectionNo", _connectionno);
        }

        /// <summary>Initializes a new instance of the <see cref="QRCode"/> class. 
        /// </summary>
        public QRCode()
        {
            // With these defaults the text form is just "QRCode".
            _model = QRCodeModel.Model2;
            _errorlevel = QRCodeErrorLevel.L;
            // -1 means the version is chosen automatically.
            _version = -1;
            _mask = QRCodeMask.Auto;
            _connection = false;
            _connectionno = 0;
        }

        /// <summary>Initializes a new instance of the <see cref="QRCode"/> class with the string
        /// data converted to a QRCode type.
        /// </summary>
        /// <param name="str">The string to convert.</param>
        /// <remarks>The str parameter is converted as follows.
        /// <para>str = "QRCode[,Model=n][,Err=n][,Ver=n][,Mask=n][,Con=n]"</para>
        /// <para>the length of the character to use Model=Model..., Err=Err..., 
        /// Mask=Mask..., Con=Con... is at least five.
        /// The other character length is at least four.
        /// </para>
        /// </remarks>
        public QRCode(string str):this()
        {
            // Null or empty text keeps the defaults.
            if (string.IsNullOrEmpty(str))
                return;
           
            string[] strs = str.Split(new char[]{','});
            foreach(string t in strs)
            {
                if (t.Length > 6 && t.Substring(0, 6).ToLower(CultureInfo.CurrentCulture) == "model=")
                {
                    // The model is given as its number, for example "Model=1". The number is cast
                    // to the enum without a check.
                    _model = (QRCodeModel)int.Parse(t.Substring(6), CultureInfo.CurrentCulture);
                }
                else if ((t.Length > 4 && t.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "err="))
                {
                    // The level is given by enum name, for example "Err=H", and is converted by
                    // the enum's type converter.
                    _errorlevel = (QRCodeErrorLevel)TypeDescriptor.GetConverter(typeof(QRCodeErrorLevel)).ConvertFrom(null, CultureInfo.CurrentCulture, t.Substring(4));
                }
                else if ((t.Length > 4 && t.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "ver="))
                {
                    // The version is stored without the range check applied by the Version setter.
                    _version = int.Parse(t.Substring(4), CultureInfo.CurrentCulture);
                }
                else if ((t.Length > 4 && t.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "mask"))
                {
                    // The whole token, such as "Mask011", goes to the enum converter, because the
                    // text form writes the mask by its enum name.
                    _mask = (QRCodeMask)TypeDescriptor.GetConverter(typeof(QRCodeMask)).ConvertFrom(null, CultureInfo.CurrentCulture, t);
                }
                else if (t.Length > 4 && t.Substring(0, 4).ToLower(CultureInfo.CurrentCulture) == "con=")
                {
                    // A Con token turns connection on and stores its number without the 0 to 15
                    // check.
                    _connection = true;
                    _connectionno = int.Parse(t.Substring(4), CultureInfo.CurrentCulture);
                }

            }
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equality compares text forms, so two objects with the same settings are equal.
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
            // Only settings that differ from their defaults are written. For example, level H,
            // version 5 and connection 2 give "QRCode,Err=H,Ver=5,Con=2".
            string str = QRCode.EmptyText;
            if (_model != QRCodeModel.Model2)
                str += ","+"Model"+"="+((int)_model).ToString();
            if (_errorlevel != QRCodeErrorLevel.L)
                str += ","+"Err"+"="+(_errorlevel).ToString();
            if (_version != -1)
                str += ","+"Ver"+"="+_version.ToString();
            if (_mask != QRCodeMask.Auto)
                str += ","+_mask.ToString();
            if (_connection)
                str += ","+"Con"+"="+_connectionno.ToString();

            return str;
        }

        #region Property
        /// <summary>Specifies the QRCode ErrorLevel value. The value is a <see name="QRCodeErrorLevel"/> constant.
        /// </summary>
        [DefaultValue(QRCodeErrorLevel.L),LocalizedDescription("QRCode.ErrorLevel"),NotifyParentProperty(true)]
        public QRCodeErrorLevel ErrorLevel
        {
            get 
            { 
                return _errorlevel; 
            }
            set 
            { 
                _errorlevel = value;
                NotifyChangeValue();
            }
        }

        /// <summary>Specifies the QRCode Model value. The value is a <see name="QRCodeModel"/> constant.
        /// </summary>
        [DefaultValue(QRCodeModel.Model2),LocalizedDescription("QRCode.Model"),NotifyParentProperty(true)]
        public QRCodeModel Model
        {
            get 
            { 
                return _model; 
            }
            set 
            { 
                _model = value;
                // After a switch to Model1, a version outside 1 to 14 becomes -1 (automatic). This
                // also covers a version that was valid only for Model2.
                if (_model == QRCodeModel.Model1 && (_version < 1 || _version > 14))
                {
                    _version = -1;
                }
                NotifyChangeValue();
            }
        }

        /// <summary>Specifies the Version value. The value is 1 to 14 for <see name="Model1"/> and 1 to 40 for <see name="Model2"/>.
        /// </summary>
        [DefaultValue(-1),LocalizedDescription("QRCode.Version"),NotifyParentProperty(true),TypeConverter(typeof(AutomaticInt32Converter))]
        public int Version
        {
            get 
            { 
                return _version; 
            }
            set 
            {
                // The allowed range depends on the current model, so set Model before Version.
                if (value != -1)
                {
                    if (_model == QRCodeModel.Model1)
                    {
                        if (value < 1 || value > 14)
                            throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError, SpreadResources.ResourceStrings2.GetString("QRCode.Version.ExMsg1"));
                    }

                    if (_model == QRCodeModel.Model2)
                    {
                        if (value < 1 || value > 40)
                            throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError, SpreadResources.ResourceStrings2.GetString("QRCode.Version.ExMsg2"));
                    }
                }
                else
                {
                    // While connection is on, a request for automatic (-1) is ignored without an
                    // error and without a notification.
                    if(_connection == true)
                        //If _connection is true, it is not possible to take -1 there. 
                        return;
                }
	            _version = value;
                NotifyChangeValue();
            }
        }

        /// <summary>Specifies the Mask value. The value is a <see name="QRCodeMask"/> constant.</summary>
        [DefaultValue(QRCodeMask.Auto),LocalizedDescription("QRCode.Mask"),NotifyParentProperty(true)]
        public QRCodeMask Mask
        {
            get 
            { 
                return _mask; 
            }
            set 
            { 
                _mask = value;
                NotifyChangeValue();
            }
        }

        /// <summary>Specifies the Connection value. The value is a true or false.</summary>
        [DefaultValue(false),LocalizedDescription("QRCode.Connection"),NotifyParentProperty(true)]
        public bool Connection
        {
            get 
            { 
                return _connection; 
            }
            set 
            {
                // This is an assignment, not a comparison. Turning connection on replaces an
                // automatic version with 1, so a connected code always has a fixed version.
                if (_connection = value)
                {
                    if (_version == -1)
                        this._version = 1;
                }
                NotifyChangeValue();
            }
        }

        /// <summary>Specifies the ConnectionNo value. The value is 0 to 15.</summary>
        [DefaultValue(0),LocalizedDescription("QRCode.ConnectionNo"),NotifyParentProperty(true)]
        public int ConnectionNumber 
        {
            get 
            {
                return _connectionno; 
            }
            set 
            {
                // The check applies whether or not connection is on.
                if (value < 0 || value > 15)
                    throw new BarCodeException(BarCodeException.EnumErrorCode.ParameterError, SpreadResources.ResourceStrings2.GetString("QRCode.ConnectionNo.ExMsg"));
                _connectionno = value; 
                NotifyChangeValue();
            }
        }
        #endregion

        #region TypeConverter
        internal class QRCodeConverter : EmptyConstructorConverter
        {
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture,object value)
            {
                if (value is string)
                {
                    return new QRCode(value.ToString());
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {                                
                PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(value);
                // This fixes the order in which the designer lists the properties.
                return propertyDescriptorCollection.Sort(new string[] { "Model", "ErrorLevel", "Version", "Mask","Connection","ConnectionNo" });
            }        
            
            public override object ConvertTo(ITypeDescriptorContext context,CultureInfo culture,object value,Type destinationType)
            {
                if (destinationType == typeof(string)) 
                {
                    return value.ToString();
                }

                if (destinationType == typeof(InstanceDescriptor))
                {
                    QRCode m = (QRCode)value;
                    ConstructorInfo info = typeof(QRCode).GetConstructor(new Type[]{ typeof(string)});
                    if (info != null)
                    {
                        // The text form holds every setting, so the string constructor rebuilds
                        // the object from it.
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
                QRCode b = new QRCode();
                // Fields are written directly, so the values pass no range checks and the order of
                // assignment has no effect.
                b._model = (QRCodeModel)propertyValues["Model"];
                b._errorlevel = (QRCodeErrorLevel)propertyValues["ErrorLevel"];
                b._version = (int)propertyValues["Version"];
                b._mask = (QRCodeMask)propertyValues["Mask"];
                b._connection = (bool)propertyValues["Connection"];
                b._connectionno  = (int)propertyValues["ConnectionNumber"];
                return b;
            }
        }
        #endregion

        #region QRCodeModel 
        /// <summary> Represents the model of a QR Code.</summary>
        /// <seealso cref="QRCode"/>
        public enum QRCodeModel : int
        {
            /// <summary>Model 1</summary>
            Model1 = 1, 
            /// <summary>Model 2</summary>
            Model2 = 2

        }
        #endregion
        #region QRCodeErrorLevel 
        /// <summary> Represents the ErrorLevel of a QR Code.</summary>
        /// <seealso cref="QRCode"/>
        public enum QRCodeErrorLevel : int
        {
            /// <summary>An error correction capability up to 7 percent</summary>
            L = 1,
            /// <summary>An error correction capability up to 15 percent</summary>
            M = 0, 
            /// <summary>An error correction capability up to 25 percent</summary>
            Q = 3, 
            /// <summary>An error correction capability up to 30 percent</summary>
            H = 2, 

        }
        #endregion
        #region QRCodeMask 
        /// <summary> Represents the type of a QRCode.</summary>
        /// <seealso cref="QRCode"/>
        public enum QRCodeMask : int
        {
            /// <summary>Automatic</summary>
            Auto = -1, 
            Mask000 = 0, 
            Mask001 = 1, 
            Mask010 = 2,
            Mask011 = 3, 
            Mask100 = 4, 
            Mask101 = 5, 
            Mask110 = 6, 
            Mask111 = 7,

        }
        #endregion
    }
}
