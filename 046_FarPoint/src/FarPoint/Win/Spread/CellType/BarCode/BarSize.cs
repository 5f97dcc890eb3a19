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
    /// Holds the size of a bar code (width and height, each a number with an optional unit such as "30mm"). Both values empty is the default, shown as "".
    /// </summary>
    [TypeConverter(typeof(BarSize.BarSizeConverter))]
    [Serializable]
    public sealed class BarSize : ValueBase, ISerializable
    {
        /// <summary>
        /// Shown when both values are empty, and taken back as empty on parsing.
        /// </summary>
        internal const string DefaultText = "";
        string width;
        string height;

        BarSize(SerializationInfo info, StreamingContext context)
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
        /// Initializes a new instance of the <see cref="BarSize"/> class with both values empty.
        /// </summary>
        public BarSize() : this("", "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BarSize"/> class with the width and the height.
        /// </summary>
        public BarSize(string width, string height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BarSize"/> class with whole-number values.
        /// </summary>
        public BarSize(int width, int height)
        {
            Width = width.ToString(CultureInfo.CurrentCulture);
            Height = height.ToString(CultureInfo.CurrentCulture);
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
        /// Gets or sets the width.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("BarSize.Width")]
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
        /// Gets or sets the height.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("BarSize.Height")]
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
        /// Converts <see cref="BarSize"/> from and to its text form "Width, Height".
        /// </summary>
        internal class BarSizeConverter : TypeConverter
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
                    BarSize v = new BarSize("", "");
                    if (s.Length == 1 && s[0].Trim() != "" && s[0] != BarSize.DefaultText)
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
                    BarSize v = (BarSize)value;
                    ConstructorInfo ci = typeof(BarSize).GetConstructor(new Type[] { typeof(string), typeof(string) });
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
                return new BarSize((string)propertyValues["Width"], (string)propertyValues["Height"]);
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
