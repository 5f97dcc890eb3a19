using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>Represents Code39.</summary>
    /// <remarks>The text form is "Code39" or, with the full ASCII character set, "Code39,FullAscii".</remarks>
    [Serializable, TypeConverter(typeof(Code39Converter))]
    public sealed class Code39 : BarCodeType
    {
        /// <summary>
        /// Always the first token of the text form.
        /// </summary>
        internal const string EmptyText = "Code39";
        private bool _fullAscii;

        /// <summary>Initializes a new instance of the <see cref="Code39"/> class from serialized data.</summary>
        public Code39(SerializationInfo info, StreamingContext context)
        {
            FullAscii = (bool)info.GetValue("FullAscii", typeof(bool));
        }

        /// <summary>Returns the data needed to serialize the object.</summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FullAscii", _fullAscii);
        }

        /// <summary>Initializes a new instance of the <see cref="Code39"/> class with the standard character set.</summary>
        public Code39()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="Code39"/> class from its text form,
        /// str = "Code39[,FullAscii]".</summary>
        public Code39(string str) : this()
        {
            if (string.IsNullOrEmpty(str))
                return;
            foreach (string t in str.Split(','))
            {
                if (t.Trim().ToLower() == "fullascii")
                    _fullAscii = true;
            }
        }

        /// <summary>Equality compares the text forms.</summary>
        public override bool Equals(object obj)
        {
            return obj != null && obj.ToString() == this.ToString();
        }

        /// <summary>Returns the hash code for the current object.</summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>Returns the text form; only the non-default full ASCII setting is written.</summary>
        public override string ToString()
        {
            string str = Code39.EmptyText;
            if (_fullAscii)
                str += ",FullAscii";
            return str;
        }

        /// <summary>Gets or sets whether the full ASCII character set (extended Code39) is encoded.</summary>
        [DefaultValue(false), LocalizedDescription("Code39.FullAscii"), NotifyParentProperty(true)]
        public bool FullAscii
        {
            get { return _fullAscii; }
            set
            {
                _fullAscii = value;
                NotifyChangeValue();
            }
        }

        internal class Code39Converter : EmptyConstructorConverter
        {
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    return new Code39(value.ToString());
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(value).Sort(new string[] { "FullAscii" });
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    return value.ToString();
                }
                if (destinationType == typeof(InstanceDescriptor))
                {
                    ConstructorInfo info = typeof(Code39).GetConstructor(new Type[] { typeof(string) });
                    if (info != null)
                    {
                        return new InstanceDescriptor(info, new object[] { value.ToString() });
                    }
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
            {
                Code39 c = new Code39();
                c.FullAscii = (bool)propertyValues["FullAscii"];
                return c;
            }
        }
    }
}
