/*
 * Extends the named style converter for property grid editing. It reports that it can list
 * sub-properties, and for a SheetNamedStyle it drops the Name entry from that list. It answers
 * false when asked about InstanceDescriptor conversion, and the string display is inherited
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    internal class NamedStylePropertyFilterConverter : NamedStyleConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The properties are read from the value itself with the caller's attribute filter.
            // Only a SheetNamedStyle gets the extra filtering.
            PropertyDescriptorCollection coll = TypeDescriptor.GetProperties(value, attributes);
            if (value is SheetNamedStyle)
            {
                ArrayList list = new ArrayList();
                // we don't want to display the name property
                foreach (PropertyDescriptor p in coll)
                {
                    // The match is exact and case-sensitive, so only a property called exactly
                    // "Name" is removed.
                    if (!p.Name.Equals("Name"))
                        list.Add(p);
                } // foreach
                // The list is copied into an array because PropertyDescriptorCollection is built
                // from an array.
                PropertyDescriptor[] descriptors = new PropertyDescriptor[list.Count];
                list.CopyTo(descriptors);
                // get the new collection
                coll = new PropertyDescriptorCollection(descriptors);
            }
            return coll;
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type t)
        {
            if (t.Equals(typeof(InstanceDescriptor)))
                return false;
            return base.CanConvertTo(context, t);
        }   // canconvertto
    }
}
