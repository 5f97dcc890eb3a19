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
    /// Holds the module widths of a bar code (narrow and broad module, each a number with an optional unit). Both values empty is the default, shown as "Standard".
    /// </summary>
    [TypeConverter(typeof(ModuleSize.ModuleSizeConverter))]
    [Serializable]
    public sealed class ModuleSize : ValueBase, ISerializable
    {
        /// <summary>
        /// Shown when both values are empty, and taken back as empty on parsing.
        /// </summary>
        internal const string DefaultText = "Standard";
        string narrow;
        string broad;

        ModuleSize(SerializationInfo info, StreamingContext context)
        {
            Narrow = (string)info.GetValue("Narrow", typeof(string));
            Broad = (string)info.GetValue("Broad", typeof(string));
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Narrow", narrow);
            info.AddValue("Broad", broad);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleSize"/> class with both values empty.
        /// </summary>
        public ModuleSize() : this("", "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleSize"/> class with the narrow module width and the broad module width.
        /// </summary>
        public ModuleSize(string narrow, string broad)
        {
            Narrow = narrow;
            Broad = broad;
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
        /// Returns "Narrow, Broad", or the default text when both are empty.
        /// </summary>
        public override string ToString()
        {
            if (narrow != "" || broad != "")
                return narrow + ", " + broad;
            return DefaultText;
        }

        /// <summary>
        /// Gets or sets the narrow module width.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("ModuleSize.Narrow")]
        [NotifyParentProperty(true)]
        public string Narrow
        {
            get { return narrow; }
            set
            {
                // Null is stored as an empty string.
                narrow = value == null ? "" : value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the broad module width.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("ModuleSize.Broad")]
        [NotifyParentProperty(true)]
        public string Broad
        {
            get { return broad; }
            set
            {
                broad = value == null ? "" : value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Converts <see cref="ModuleSize"/> from and to its text form "Narrow, Broad".
        /// </summary>
        internal class ModuleSizeConverter : TypeConverter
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
                    ModuleSize v = new ModuleSize("", "");
                    if (s.Length == 1 && s[0].Trim() != "" && s[0] != ModuleSize.DefaultText)
                        v.Narrow = v.Broad = s[0].Trim();
                    else if (s.Length == 2)
                    {
                        v.Narrow = s[0].Trim();
                        v.Broad = s[1].Trim();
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
                    ModuleSize v = (ModuleSize)value;
                    ConstructorInfo ci = typeof(ModuleSize).GetConstructor(new Type[] { typeof(string), typeof(string) });
                    if (ci != null)
                        return new InstanceDescriptor(ci, new object[] { v.Narrow, v.Broad });
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
            {
                return new ModuleSize((string)propertyValues["Narrow"], (string)propertyValues["Broad"]);
            }

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(value).Sort(new string[] { "Narrow", "Broad" });
            }
        }
    }
}
