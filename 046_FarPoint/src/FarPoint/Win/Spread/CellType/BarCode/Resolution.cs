using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>
    /// Holds the resolution a bar code is rendered at (horizontal and vertical dots per inch). Both values empty is the default, shown as "Not Specified".
    /// </summary>
    [TypeConverter(typeof(Resolution.ResolutionConverter))]
    [Serializable]
    public sealed class Resolution : ValueBase, ISerializable
    {
        /// <summary>
        /// Shown when both values are empty, and taken back as empty on parsing.
        /// </summary>
        internal const string DefaultText = "Not Specified";
        string dpiX;
        string dpiY;

        Resolution(SerializationInfo info, StreamingContext context)
        {
            DpiX = (string)info.GetValue("DpiX", typeof(string));
            DpiY = (string)info.GetValue("DpiY", typeof(string));
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DpiX", dpiX);
            info.AddValue("DpiY", dpiY);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Resolution"/> class with both values empty.
        /// </summary>
        public Resolution() : this("", "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Resolution"/> class with the horizontal resolution and the vertical resolution.
        /// </summary>
        public Resolution(string dpiX, string dpiY)
        {
            DpiX = dpiX;
            DpiY = dpiY;
        }

        /// <summary>
        /// Gives the values as whole numbers; a value that is empty or not a number gives -1
        /// ("not specified").
        /// </summary>
        public static explicit operator Point(Resolution value)
        {
            return new Point(ToNumber(value.dpiX), ToNumber(value.dpiY));
        }

        private static int ToNumber(string text)
        {
            int result;
            if (text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out result))
                return result;
            return -1;
        }

        /// <summary>
        /// Equality compares the text forms.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null && obj.ToString() == this.ToString();
        }

        /// <summary>
        /// Returns the hash code for the current object.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns "DpiX, DpiY", or the default text when both are empty.
        /// </summary>
        public override string ToString()
        {
            if (dpiX != "" || dpiY != "")
                return dpiX + ", " + dpiY;
            return DefaultText;
        }

        /// <summary>
        /// Gets or sets the horizontal resolution.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("Resolution.DpiX")]
        [NotifyParentProperty(true)]
        public string DpiX
        {
            get { return dpiX; }
            set
            {
                // Null is stored as an empty string.
                dpiX = value == null ? "" : value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the vertical resolution.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("Resolution.DpiY")]
        [NotifyParentProperty(true)]
        public string DpiY
        {
            get { return dpiY; }
            set
            {
                dpiY = value == null ? "" : value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Converts <see cref="Resolution"/> from and to its text form "DpiX, DpiY".
        /// </summary>
        internal class ResolutionConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                    return true;
                return base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor))
                    return true;
                return base.CanConvertTo(context, destinationType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // One value other than the default text sets both; two values set each; the
                    // default text, empty text or more than two parts leave both empty.
                    string[] s = value.ToString().Split(',');
                    Resolution v = new Resolution("", "");
                    if (s.Length == 1 && s[0].Trim() != "" && s[0] != Resolution.DefaultText)
                        v.DpiX = v.DpiY = s[0].Trim();
                    else if (s.Length == 2)
                    {
                        v.DpiX = s[0].Trim();
                        v.DpiY = s[1].Trim();
                    }
                    return v;
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                    return value.ToString();
                if (destinationType == typeof(InstanceDescriptor))
                {
                    Resolution v = (Resolution)value;
                    ConstructorInfo ci = typeof(Resolution).GetConstructor(new Type[] { typeof(string), typeof(string) });
                    if (ci != null)
                        return new InstanceDescriptor(ci, new object[] { v.DpiX, v.DpiY });
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
            {
                return new Resolution((string)propertyValues["DpiX"], (string)propertyValues["DpiY"]);
            }

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(value).Sort(new string[] { "DpiX", "DpiY" });
            }
        }
    }
}
