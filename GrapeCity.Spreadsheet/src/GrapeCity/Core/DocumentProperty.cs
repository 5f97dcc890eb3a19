using System;
using System.Globalization;

namespace GrapeCity.Core
{
    /// <summary>A custom document property: a name and a text, number, logical or date value.</summary>
    public class DocumentProperty
    {
        private object value;

        public DocumentProperty(string name, DocumentPropertyType type, object value)
        {
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; }

        public DocumentPropertyType Type { get; private set; }

        /// <summary>The value, converted to the property's kind.</summary>
        public object Value
        {
            get => value;
            set
            {
                switch (Type)
                {
                    case DocumentPropertyType.Long: this.value = Convert.ToInt32(value, CultureInfo.InvariantCulture); break;
                    case DocumentPropertyType.Float: this.value = Convert.ToDouble(value, CultureInfo.InvariantCulture); break;
                    case DocumentPropertyType.Boolean: this.value = Convert.ToBoolean(value, CultureInfo.InvariantCulture); break;
                    case DocumentPropertyType.DateTime: this.value = Convert.ToDateTime(value, CultureInfo.InvariantCulture); break;
                    default: this.value = Convert.ToString(value, CultureInfo.InvariantCulture); break;
                }
            }
        }

        public string Text => Type == DocumentPropertyType.Text ? (string)value : Convert.ToString(value, CultureInfo.CurrentCulture);

        public int Number => Type == DocumentPropertyType.Long ? (int)value : 0;

        public double FloatNumber => Type == DocumentPropertyType.Float ? (double)value : Type == DocumentPropertyType.Long ? (int)value : 0;

        public bool Boolean => Type == DocumentPropertyType.Boolean && (bool)value;

        public DateTime Date => Type == DocumentPropertyType.DateTime ? (DateTime)value : DateTime.MinValue;
    }
}
