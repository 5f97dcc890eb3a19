using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Identifies a friendly name for an enum (used by <see cref="EnumFriendlyConverter"/>)
    /// </summary>
    [ AttributeUsage( AttributeTargets.Enum | AttributeTargets.Property, AllowMultiple=true ) ]
    internal sealed class EnumFriendlyAttribute : Attribute
    {
        private string enumValue;
        private string displayName;

        /// <summary>
        /// Creates a new EnumFriendlyAttribute attribute
        /// </summary>
        public EnumFriendlyAttribute()
        {
            this.enumValue = null;
            this.displayName = null;
        }

        /// <summary>
        /// Creates a new EnumFriendlyAttribute attribute
        /// </summary>
        /// <param name="enumValue">Identifies the enum value</param>
        /// <param name="displayName">Identifies the friendly name</param>
        public EnumFriendlyAttribute(string enumValue, string displayName)
        {
            this.enumValue= enumValue;
            this.displayName = displayName;
        }

        /// <summary>
        /// Gets or sets the name of the Enum value
        /// </summary>
        public string EnumValue
        {
            get { return this.enumValue; }
            set { this.enumValue = value; }
        }

        /// <summary>
        /// Gets or sets the friendly name
        /// </summary>
        public string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }
    }

    /// <summary>
    /// Provides a type converter to convert enum values to and from strings.  This version of the type converter
    /// supports two attributes:
    /// <list type="">
    ///     DescriptionAttribute - used to display custom text for an enum value in the property grid
    ///     EnumFriendlyAttribute - used to convert a custom string to an enum
    /// </list>
    /// </summary>
    internal class EnumFriendlyConverter : EnumConverter
    {
        /// <summary>
        /// The name table is held weakly so it can be collected and rebuilt on demand by
        /// PrepareNameTable.
        /// </summary>
        private WeakReference elementsRef;
        private TypeConverter.StandardValuesCollection values;

        /// <summary>
        /// Creates an enum converter
        /// </summary>
        /// <param name="type">The type of enum being converted</param>
        public EnumFriendlyConverter(Type type) : base( type )
        {
            PrepareNameTable();
        }

        /// <summary>
        /// Converts a value to the given type.
        /// </summary>
        /// <param name="context">The type descriptor context</param>
        /// <param name="culture">The culture that should be used when converting</param>
        /// <param name="value">The value to be converted</param>
        /// <param name="destinationType">The type that value should be converted to</param>
        /// <returns>The converted value</returns>
        public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
        {
            if ( destinationType == typeof( string ) )
            {
                if ( value == null ) 
                {
                    return string.Empty;
                }

                // Rebuilds the table if it was collected. After this, elementsRef is either null
                // or set from this call.
                this.PrepareNameTable();

                string enumValue = value.ToString();
                if ( this.elementsRef != null )  
                {
                    Hashtable elements = (Hashtable)this.elementsRef.Target;
                    object friendlyName = elements != null ? elements[enumValue] : null;
                    if ( friendlyName != null )
                    {
                        return (string)friendlyName;
                    }
                }

                // Does the user specify a name?
                if ( context != null && context.Instance != null ) 
                {
                    // Property-level EnumFriendly attributes are a fallback, checked only when the
                    // enum's own table has no entry for the value.
                    var prop = context.PropertyDescriptor != null ? context.Instance.GetType().GetProperty(context.PropertyDescriptor.Name) : null;
                    var attrs = prop != null ? prop.GetCustomAttributes(typeof(EnumFriendlyAttribute), true) : new object[0];
                    foreach ( EnumFriendlyAttribute a in attrs )
                    {
                        if (a is EnumFriendlyAttribute)
                        {
                            EnumFriendlyAttribute ea = (EnumFriendlyAttribute)a;
                            if (ea.EnumValue.Equals(enumValue))
                            {
                                return ea.DisplayName;
                            }
                        }
                    }
                }
            }
            return base.ConvertTo( context, culture, value, destinationType );
        }

        /// <summary>
        /// Prepares a hash table of the friendly names.  We do this to
        /// perform fast lookups on the attributes we place on the Enum.
        /// </summary>
        private void PrepareNameTable()
        {
            if ( elementsRef != null && elementsRef.IsAlive ) 
            {
                return;
            }

            Hashtable elements = new Hashtable();
            int elementCount = 0;

            // First, get the array
            foreach (Attribute a in System.ComponentModel.TypeDescriptor.GetAttributes(this.EnumType))
            {
                if (a is EnumFriendlyAttribute)
                {
                    EnumFriendlyAttribute efa = (EnumFriendlyAttribute)a;
                    elements.Add(efa.EnumValue, efa.DisplayName);
                    elementCount++;
                }
            }

            // Now, check each member for a description
            foreach ( string name in Enum.GetNames( this.EnumType ) )
            {
                System.Reflection.MemberInfo[] mi = EnumType.GetMember( name );
                if ( mi != null && mi.Length > 0 )
                {
                    object[] attrs = mi[0].GetCustomAttributes(typeof(DescriptionAttribute), true);
                    if ( attrs != null && attrs.Length > 0 && !elements.ContainsKey(name) )
                    {
                        elements.Add( name, ((DescriptionAttribute)attrs[0]).Description );
                        elementCount++;
                    }
                }
            }

            // And last, assign the weak reference
            if ( elementCount > 0 )
            {
                if ( elementsRef == null ) 
                {
                    elementsRef = new WeakReference( elements );
                }
                else
                {
                    elementsRef.Target = elements;
                }
            }
            else if ( elementsRef != null ) 
            {
                elementsRef.Target = null;
                elementsRef = null;
            }
        }

        /// <summary>
        /// Converts a value to enum
        /// </summary>
        /// <param name="context">The type descriptor context</param>
        /// <param name="culture">The culture that should be used during the conversion</param>
        /// <param name="value">The value to convert from</param>
        /// <returns>The converted value</returns>
        public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
        {
            if ( value is string )
            {
                string strValue = (string)value;

                // An empty string cannot name an enum value, so it is rejected instead of being
                // passed on to parsing.
                if ( strValue.Length == 0 )
                {
                    throw new InvalidCastException();
                }
                else if ( Enum.IsDefined( this.EnumType, value ) )
                {
                    return Enum.Parse( this.EnumType, strValue);
                }
                else
                {
                    PrepareNameTable();

                    string friendlyName = (string)value;

                    // Is the friendly name defined in the attributes?
                    if ( elementsRef != null )
                    {
                        Hashtable elements = (Hashtable)elementsRef.Target;
                        // Display names are searched in a linear scan. If two keys share a display
                        // name, whichever the Hashtable lists first wins.
                        if ( elements != null )
                        foreach ( string key in elements.Keys )
                        {
                            string diplayName = (string)elements[key];
                            if ( diplayName.Equals( friendlyName ) )
                            {
                                return Enum.Parse( this.EnumType, key );
                            }
                        }
                    }

                    // Does the user specify a name?
                    if ( context != null && context.Instance != null ) 
                    {
                        var attrs = context.Instance.GetType().GetProperty(context.PropertyDescriptor.Name).GetCustomAttributes(typeof(EnumFriendlyAttribute), true);
                        foreach ( EnumFriendlyAttribute a in attrs )
                        {
                            if (a is EnumFriendlyAttribute)
                            {
                                EnumFriendlyAttribute ea = (EnumFriendlyAttribute)a;
                                if (ea.DisplayName.Equals(friendlyName))
                                {
                                    return Enum.Parse(this.EnumType, ea.EnumValue);
                                }
                            }
                        }
                    }
                }  
            }
            return base.ConvertFrom( context, culture, value );
        }

        /// <summary>
        /// Overriden function.  Returns whether this object supports a standard set of values that can
        /// be picked from a list
        /// </summary>
        /// <param name="context">The type descriptor context</param>
        /// <returns>True if GetStandardValues should be called, false if not</returns>
        public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
        {
            return true;
        }

        /// <summary>
        /// Overriden function.  Returns a collection of standard values
        /// </summary>
        /// <param name="context">Provides a format context.</param>
        /// <returns>A TypeConverterStandardValuesCollection that holds a standard set of valid values, or null if the data type does not support a standard set of values</returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
        {
            // The value list is built once and reused, and it lists raw enum values, not friendly
            // names.
            if ( values == null ) 
            {
                values = new TypeConverter.StandardValuesCollection( System.Enum.GetValues( EnumType ) );
            }
            return values;
        }
    }
}
