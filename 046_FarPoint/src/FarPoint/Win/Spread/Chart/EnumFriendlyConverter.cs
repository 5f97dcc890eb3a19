/*
 * Converts enum values to and from display text, mapping each enum member name to a friendly
 * string. PrepareNameTable builds the name-to-text table from EnumFriendlyAttribute on the enum
 * type, then from DescriptionAttribute on members. The table is held only through a weak
 * reference, so every conversion first calls PrepareNameTable to rebuild it if it was collected.
 * When the table has no match, the EnumFriendlyAttribute entries on the property being edited are
 * searched through the descriptor context, and otherwise the base EnumConverter decides. Standard
 * values are the plain enum values, cached on first request.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace FarPoint.Win.Spread.Chart
{
    internal class EnumFriendlyConverter : EnumConverter
    {
        /// <summary>
        /// Weak reference to enum names->friendly from enum type. May be null.
        /// </summary>
        private WeakReference elementsRef;

        /// <summary>
        /// Cached result of GetStandardValues, built once from Enum.GetValues and reused
        /// afterwards.
        /// </summary>
        private StandardValuesCollection values;

        /// <summary>
        /// Builds the table eagerly, but the garbage collector may reclaim it before the first
        /// conversion.
        /// </summary>
        public EnumFriendlyConverter(Type type) : base(type)
        {
            PrepareNameTable();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value == null)
                {
                    return string.Empty;
                }

                this.PrepareNameTable();

                // The lookup key is the member name, e.g. a value named Red gives the key "Red"; a
                // value with no single name yields text the table does not hold.
                var text = value.ToString();

                // Check whether table is set with friendly names.
                if (this.elementsRef != null)
                {
                    // The table is held only weakly, so it can be collected again between the
                    // rebuild and this read; a null Target falls through.
                    var dic = (Hashtable)this.elementsRef.Target;
                    // Hashtable returns null for a missing key, so an unmapped name falls through
                    // to the property-level attributes.
                    var friendlyText = dic != null ? dic[text] : null;

                    if (friendlyText != null)
                    {
                        return (string)friendlyText;
                    }
                }

                // Is there an EnumFriendlyAttribute specified? If so, this can only be specified using context instance property.
                if (context != null && context.Instance != null)
                {
                    var instanceType = context.Instance.GetType();
                    // Property-level attributes can only be reached through the property being
                    // edited, so they are read only when the context has a PropertyDescriptor.
                    var propertyInfo = context.PropertyDescriptor != null ? instanceType.GetProperty(context.PropertyDescriptor.Name) : null;
                    // Attributes on the property override nothing in the table; they are consulted
                    // only when the table had no entry for this name.
                    var attributes = propertyInfo != null ? propertyInfo.GetCustomAttributes(typeof(EnumFriendlyAttribute), true) : new object[0];

                    foreach (object attribute in attributes)
                    {
                        if (attribute is EnumFriendlyAttribute)
                        {
                            var enumFriendly = (EnumFriendlyAttribute)attribute;

                            if (enumFriendly.EnumValue.Equals(text))
                            {
                                return enumFriendly.DisplayName;
                            }
                        }
                    }
                }
            }

            // Non-string targets and names with no friendly text get the base enum formatting.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        private void PrepareNameTable()
        {
            // Keep the existing table while it is still alive.
            if (this.elementsRef != null && this.elementsRef.IsAlive)
            {
                return;
            }

            // Keys are enum member names and values are display strings; ConvertFrom walks this
            // same table in reverse.
            Hashtable map = new Hashtable();
            var resultItemCount = 0;

            // First, apply EnumFriendlyAttribute in the target enum type.
            var enumAttributes = TypeDescriptor.GetAttributes(this.EnumType);
            foreach (object attribute in enumAttributes)
            {
                if (attribute is EnumFriendlyAttribute)
                {
                    var enumFriendly = (EnumFriendlyAttribute)attribute;
                    // Each EnumFriendlyAttribute on the enum must name a distinct EnumValue,
                    // because Hashtable.Add throws on a repeated key.
                    map.Add(enumFriendly.EnumValue, enumFriendly.DisplayName);
                    resultItemCount++;
                }
            }

            // Second, add map from Description attribute.
            var names = Enum.GetNames(this.EnumType);
            foreach (string name in names)
            {
                var memberInfo = this.EnumType.GetMember(name);
                if (memberInfo != null && memberInfo.Length > 0)
                {
                    object[] valueAttributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), true);
                    // An EnumFriendlyAttribute entry wins over a DescriptionAttribute for the same
                    // member, and only the first Description found is used.
                    if (valueAttributes != null && valueAttributes.Length > 0 && !map.ContainsKey(name))
                    {
                        map.Add(name, ((DescriptionAttribute)valueAttributes[0]).Description);
                        resultItemCount++;
                    }
                }
            }

            // With no entries the reference is dropped, so elementsRef being null means no
            // friendly names exist and the scan repeats on the next call.
            if (resultItemCount > 0)
            {
                if (this.elementsRef == null)
                {
                    this.elementsRef = new WeakReference(map);
                }
                else
                {
                    // Reuses the existing WeakReference whose target was collected, pointing it at
                    // the fresh table.
                    this.elementsRef.Target = map;
                }
            }
            else
            {
                if (this.elementsRef != null)
                {
                    this.elementsRef.Target = null;
                    this.elementsRef = null;
                }
            }
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                var stringValue = (string)value;
                if (stringValue.Length == 0)
                {
                    // An empty string has no enum meaning here and is rejected before any lookup.
                    throw new InvalidCastException();
                }

                // A plain enum name is parsed directly.
                if (Enum.IsDefined(this.EnumType, value))
                {
                    // Enum.IsDefined matches names case-sensitively, so only an exact member name
                    // takes this direct path.
                    return System.Enum.Parse(this.EnumType, stringValue);
                }

                this.PrepareNameTable();

                var expectedFriendlyText = (string)value;

                // Search in EnumFriendlyAttribute map.
                if (this.elementsRef != null)
                {
                    var dic = (Hashtable)this.elementsRef.Target;
                    if (dic != null)
                    foreach (string enumName in dic.Keys)
                    {
                        // Hashtable key order is unspecified, so if two members share the same
                        // display text either one may be returned.
                        var friendlyText = (string)dic[enumName];
                        if (friendlyText.Equals(expectedFriendlyText))
                        {
                            return System.Enum.Parse(this.EnumType, enumName);
                        }
                    }
                }

                // Is there an EnumFriendlyAttribute specified? If so, this can only be specified using context instance property.
                if (context != null && context.Instance != null)
                {
                    var instanceType = context.Instance.GetType();
                    var propertyInfo = instanceType.GetProperty(context.PropertyDescriptor.Name);
                    var attributes = propertyInfo.GetCustomAttributes(typeof(EnumFriendlyAttribute), true);

                    foreach (object attribute in attributes)
                    {
                        if (attribute is EnumFriendlyAttribute)
                        {
                            var enumFriendly = (EnumFriendlyAttribute)attribute;
                            if (enumFriendly.DisplayName.Equals(expectedFriendlyText))
                            {
                                // The attribute's EnumValue is a member name, so it is parsed back
                                // into the enum value.
                                return System.Enum.Parse(this.EnumType, enumFriendly.EnumValue);
                            }
                        }
                    }
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Support the standard enum value dropdown.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (this.values == null)
            {
                // Enum.GetValues supplies the dropdown entries; their display text still comes
                // from ConvertTo.
                this.values = new StandardValuesCollection(Enum.GetValues(this.EnumType));
            }

            return this.values;
        }
    }
}
