/*
 * Turns a spreadsheet named style into one of two forms: an InstanceDescriptor that tells designer
 * code serialization which constructor rebuilds the style, or a display string. For serialization,
 * the constructor depends on whether the style has a parent and a name, and the descriptor's
 * completeness flag is taken from IsEmpty. For strings, built-in default styles map to fixed
 * labels and any other style shows its own name. Every other request falls through to the base
 * TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    internal class NamedStyleConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type t)
        {
            if (t.Equals(typeof(InstanceDescriptor)))
                return true;
            return base.CanConvertTo(context, t);
        }   // canconvertto
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo info, 
            object value, Type t)
        {
            if (t == typeof(InstanceDescriptor) && value is NamedStyle)
            {
                NamedStyle style = (NamedStyle)value;
                bool isEmpty;
                Type saveType = value.GetType();
                // A SheetNamedStyle is described as a plain NamedStyle, so the generated code
                // constructs the base type.
                if (value is SheetNamedStyle)
                    saveType = typeof(NamedStyle);
                // Constructor choice: no parent and no name uses the parameterless constructor, a
                // name alone uses (string), and any parent uses (string, string) with name and
                // parent.
                if (style.Parent == string.Empty)
                {
                    isEmpty = style.IsEmpty;
                    if (style.Name == string.Empty)
                    {
                        // The third argument is the InstanceDescriptor completeness flag, so an
                        // empty style needs no further property assignments in the generated code.
                        return new InstanceDescriptor(
                            saveType.GetConstructor(Type.EmptyTypes),
                            null,
                            isEmpty);
                    }
                    else
                        return new InstanceDescriptor(
                            saveType.GetConstructor(new Type[] { typeof(string) }),
                            new object[] { style.Name }, isEmpty);
                }
                else
                {
                    string oldParent = style.Parent;
                    style.Parent = null;
                    isEmpty = style.IsEmpty;
                    style.Parent = oldParent;
                    return new InstanceDescriptor(
                        saveType.GetConstructor(new Type[] {typeof(string), typeof(string) }),
                        new object[] { style.Name, style.Parent }, isEmpty);
                }
            }
            if (t == typeof(string))
            {
                // A null style is displayed as "(none)" rather than an empty string.
                if (value == null)
                    return "(none)";
                if (value is NamedStyle)
                {
                    // The checks run in this order and the first matching name wins. The header,
                    // row header, corner and data area defaults get fixed labels, while the skin
                    // styles return their own Name.
                    if (((NamedStyle)value).Name == DefaultStyleCollection.HeaderDefault.Name)
                        return "ColumnHeaderDefault";
                    if (((NamedStyle)value).Name == DefaultStyleCollection.SkinFilterBarStyle.Name)
                        return DefaultStyleCollection.SkinFilterBarStyle.Name;
                    if (((NamedStyle)value).Name == DefaultStyleCollection.SkinColumnHeaderStyle.Name)
                        return DefaultStyleCollection.SkinColumnHeaderStyle.Name;
                    if (((NamedStyle)value).Name == DefaultStyleCollection.RowHeaderDefault.Name)
                        return "RowHeaderDefault";
                    if (((NamedStyle)value).Name == DefaultStyleCollection.SkinRowHeaderStyle.Name)
                        return DefaultStyleCollection.SkinRowHeaderStyle.Name;
                    if (((NamedStyle)value).Name == DefaultStyleCollection.CornerDefault.Name)
                        return "CornerDefault";
                    if (((NamedStyle)value).Name == DefaultStyleCollection.SkinCornerStyle.Name)
                        return DefaultStyleCollection.SkinCornerStyle.Name;
                    if (((NamedStyle)value).Name == DefaultStyleCollection.DataAreaDefault.Name)
                        return "DataAreaDefaultStyle";
                    return ((NamedStyle)value).Name;
                }
            }
            // Other target types, and non-NamedStyle values converted to string, go to the base
            // converter.
            return base.ConvertTo(context, info, value, t);
        } // converto t
    }   // class NamedStyleConverter
}   // ns
