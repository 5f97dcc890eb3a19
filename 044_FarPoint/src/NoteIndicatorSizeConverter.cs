/*
 * Extends SizeConverter so property grids show descriptions from resources on the Width and Height
 * parts of a note indicator size; the other behavior is inherited.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;

internal class NoteIndicatorSizeConverter : SizeConverter
{
    private string noteIndicatorWidthDescription = "Gets or sets the note indicator width of cells.";
    private string noteIndicatorHeightDescription = "Gets or sets the note indicator height of cells.";

    /// <summary>
    /// Resource strings replace the English defaults. ResourceManager.GetString returns null for a
    /// missing key, so a missing entry leaves that description null.
    /// </summary>
    public NoteIndicatorSizeConverter()
    {
        ResourceManager resources = SpreadResources.FolderErrorStrings;
        noteIndicatorWidthDescription = resources.GetString("StyleInfo.NoteIndicatorSize.Width");
        noteIndicatorHeightDescription = resources.GetString("StyleInfo.NoteIndicatorSize.Height");
    }

    /// <summary>
    /// Each base descriptor is wrapped with a DescriptionAttribute, keeping the original order.
    /// Width and Height get their resource texts, and any other property gets an empty description.
    /// </summary>
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
        PropertyDescriptorCollection baseProperties = base.GetProperties(context, value, attributes);
        ArrayList properties = new ArrayList();
        foreach (PropertyDescriptor property in baseProperties)
        {
            string description = string.Empty;
            if (property.Name == "Width")
            {
                description = noteIndicatorWidthDescription;
            }
            if (property.Name == "Height")
            {
                description = noteIndicatorHeightDescription;
            }
            PropertyDescriptor described = TypeDescriptor.CreateProperty(property.ComponentType, property,
                new Attribute[] { new DescriptionAttribute(description) });
            properties.Add(described);
        }
        return new PropertyDescriptorCollection(properties.ToArray(typeof(PropertyDescriptor)) as PropertyDescriptor[]);
    }
}
