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
    /// Holds the adjustment added to the width and height of the bars of a bar code, in dots. Both values empty is the default, shown as "Not Specified".
    /// </summary>
    [TypeConverter(typeof(BarAdjust.BarAdjustConverter))]
    [Serializable]
    public sealed class BarAdjust : ValueBase, ISerializable
    {
        /// <summary>
        /// Shown when both values are empty, and taken back as empty on parsing.
        /// </summary>
        internal const string DefaultText = "Not Specified";
        string width;
        string height;

        BarAdjust(SerializationInfo info, StreamingContext context)
        {
            Width = (string)info.GetValue("Width", typeof(string));
            Height = (string)info.GetValue("Height", typeof(string));
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Width", width);
            info.AddValue("Height", height);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BarAdjust"/> class with both values empty.
        /// </summary>
        public BarAdjust() : this("", "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BarAdjust"/> class with the width adjustment and the height adjustment.
        /// </summary>
        public BarAdjust(string width, string height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Gives the values as whole numbers; a value that is empty or not a number gives -1
        /// ("not specified").
        /// </summary>
        public static explicit operator Point(BarAdjust value)
        {
            return new Point(ToNumber(value.width), ToNumber(value.height));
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
        /// Returns "Width, Height", or the default text when both are empty.
        /// </summary>
        public override string ToString()
        {
            if (width != "" || height != "")
                return width + ", " + height;
            return DefaultText;
        }

        /// <summary>
        /// Gets or sets the width adjustment.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("BarAdjust.Width")]
        [NotifyParentProperty(true)]
        public string Width
        {
            get { return width; }
            set
            {
                // Null is stored as an empty string.
                width = value == null ? "" : value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the height adjustment.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("BarAdjust.Height")]
        [NotifyParentProperty(true)]
        public string Height
        {
            get { return height; }
            set
            {
                height = value == null ? "" : value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Converts <see cref="BarAdjust"/> from and to its text form "Width, Height".
        /// </summary>
        internal class BarAdjustConverter : TypeConverter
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
                    BarAdjust v = new BarAdjust("", "");
                    if (s.Length == 1 && s[0].Trim() != "" && s[0] != BarAdjust.DefaultText)
                        v.Width = v.Height = s[0].Trim();
                    else if (s.Length == 2)
                    {
                        v.Width = s[0].Trim();
                        v.Height = s[1].Trim();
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
                    BarAdjust v = (BarAdjust)value;
                    ConstructorInfo ci = typeof(BarAdjust).GetConstructor(new Type[] { typeof(string), typeof(string) });
                    if (ci != null)
                        return new InstanceDescriptor(ci, new object[] { v.Width, v.Height });
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
            {
                return new BarAdjust((string)propertyValues["Width"], (string)propertyValues["Height"]);
            }

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(value).Sort(new string[] { "Width", "Height" });
            }
        }
    }
}
