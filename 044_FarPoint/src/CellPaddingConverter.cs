/*
 * Rebuilds a CellPadding when a designer edits one of its sub-properties. For a NamedStyle owner,
 * it copies the style's current padding and applies the edited value to it. For any other owner,
 * it falls back to the base ExpandableObjectConverter behaviour.
 */
using System.ComponentModel;
using System.Collections;
using FarPoint.Win.Spread;

internal class CellPaddingConverter : ExpandableObjectConverter
{

    // Methods
    public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
    {
        if (context.Instance is NamedStyle)
        {
            NamedStyle style = (NamedStyle)context.Instance;
            CellPadding oldCellPadding = new CellPadding(style.CellPadding);

            // The sides are compared in a fixed order: All, Bottom, Right, Left, Top. Only the
            // first value that differs from the copy is applied, so each call applies exactly one
            // change. For example, if only Left changed from 2 to 5, the copy keeps its other
            // sides and gets Left = 5.
            if (oldCellPadding.All != (int)propertyValues["All"])
                oldCellPadding.All = (int)propertyValues["All"];
            else if (oldCellPadding.Bottom != (int)propertyValues["Bottom"])
                oldCellPadding.Bottom = (int)propertyValues["Bottom"];
            else if (oldCellPadding.Right != (int)propertyValues["Right"])
                oldCellPadding.Right = (int)propertyValues["Right"];
            else if (oldCellPadding.Left != (int)propertyValues["Left"])
                oldCellPadding.Left = (int)propertyValues["Left"];
            else if (oldCellPadding.Top != (int)propertyValues["Top"])
                oldCellPadding.Top = (int)propertyValues["Top"];

            return oldCellPadding;
        }
        return base.CreateInstance(context, propertyValues);
    }

    /// <summary>
    /// Returning true makes the property grid call CreateInstance to build a fresh value whenever a
    /// sub-property changes, rather than setting it on the existing object.
    /// </summary>
    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
        return true;
    }

}
