/*
 * Implements ICustomTypeDescriptor for the sheet by passing every request to the static
 * TypeDescriptor method of the same name, with noCustomTypeDesc set to true. That flag makes
 * TypeDescriptor describe the class from its metadata rather than ask this interface again.
 * Without it, each call would come straight back into these methods with no end. GetPropertyOwner
 * names the sheet as the owner of any descriptor.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The type description of a sheet as designers and property grids read it: the sheet's own
    /// attributes, converter, editor, events and properties (those of its class, not of another
    /// descriptor), the sheet owning each property.
    /// </summary>
    public partial class SheetView
    {
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return TypeDescriptor.GetProperties(this, true);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            // TypeDescriptor filters the returned properties by the given attributes, as it
            // filters events in the GetEvents overload above.
            return TypeDescriptor.GetProperties(this, attributes, true);
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            // The descriptor is not looked at: the sheet owns every property, so grids read and
            // write values on this instance.
            return this;
        }
    }
}
