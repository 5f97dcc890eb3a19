/*
 * Builds a dropdown of enum values for property editing that leaves out any value whose text is
 * "ListItems", keeping the rest in their original order.
 */
using System;
using System.Collections;
using System.ComponentModel;

/// <summary>
/// Enum converter that hides the "ListItems" value from the list of standard values.
/// </summary>
internal class HideListItemsEnumConverter : EnumConverter
{
    public HideListItemsEnumConverter(Type type) : base(type)
    {
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
        StandardValuesCollection allValues = base.GetStandardValues(context);
        ArrayList shownValues = new ArrayList();
        for (int count = allValues.Count, index = 0; index < count; index++)
        {
            // The match is exact and case-sensitive on the ToString text.
            if (!allValues[index].ToString().Equals("ListItems"))
            {
                shownValues.Add(allValues[index]);
            }
        }
        return new StandardValuesCollection(shownValues);
    }
}
