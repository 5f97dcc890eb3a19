/*
 * Lets a property grid rebuild a NamedStyle's CellPadding from edited sub-property values,
 * starting from a copy of the style's current padding.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using FarPoint.Win.Spread;


internal class CellPaddingConverter : ExpandableObjectConverter

{
    public CellPaddingConverter()
        : base()
    {
    }

    public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
    {
        if (context.Instance is NamedStyle)
        {
            NamedStyle ns = (NamedStyle)context.Instance;
            CellPadding cp = new CellPadding(ns.CellPadding);

            if (cp.All != (int)propertyValues["All"])
            {
                cp.All = (int)propertyValues["All"];
            }
            else if (cp.Bottom != (int)propertyValues["Bottom"])
            {
                cp.Bottom = (int)propertyValues["Bottom"];
            }
            else if (cp.Right != (int)propertyValues["Right"])
            {
                cp.Right = (int)propertyValues["Right"];
            }
            else if (cp.Left != (int)propertyValues["Left"])
            {
                cp.Left = (int)propertyValues["Left"];
            }
            else if (cp.Top != (int)propertyValues["Top"])
            {
                cp.Top = (int)propertyValues["Top"];
            }


            return cp;
        }
        return base.CreateInstance(context, propertyValues);
    }


    /// <summary>
    /// Always true, so a designer builds a new padding through CreateInstance rather than setting
    /// sub-properties in place.
    /// </summary>
    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
        return true;
    }
}
