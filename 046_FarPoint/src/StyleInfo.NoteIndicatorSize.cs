/*
 * Type converter for a note indicator size. It keeps SizeConverter's conversions but rewrites the
 * property descriptors it exposes, so property grids show resource-based descriptions for Width
 * and Height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;

internal class NoteIndicatorSizeConverter : System.Drawing.SizeConverter
{
    private string noteIndicatorWidthDescription = "Gets or sets the note indicator width of cells.";
    private string noteIndicatorHeightDescription = "Gets or sets the note indicator height of cells.";

    /// <summary>
    /// The built-in English texts are replaced by lookups in SpreadResources.ResourceStrings2;
    /// ResourceManager.GetString returns null for a missing key, and that null then replaces the
    /// default.
    /// </summary>
    public NoteIndicatorSizeConverter()
    {
        System.Resources.ResourceManager rm = SpreadResources.ResourceStrings2;
        this.noteIndicatorWidthDescription = rm.GetString("StyleInfo.NoteIndicatorSize.Width");
        this.noteIndicatorHeightDescription = rm.GetString("StyleInfo.NoteIndicatorSize.Height");
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
        PropertyDescriptorCollection descriptors = base.GetProperties(context, value, attributes);
        ArrayList editorList = new ArrayList();

        // Each base descriptor is wrapped with a DescriptionAttribute. Properties other than Width
        // and Height get an empty description, and the base order is kept.
        foreach (PropertyDescriptor descriptor in descriptors)
        {
            string description = string.Empty;

            if(descriptor.Name == "Width")
                description = this.noteIndicatorWidthDescription;

            if(descriptor.Name == "Height")
                description = this.noteIndicatorHeightDescription;

            PropertyDescriptor newDescriptor = TypeDescriptor.CreateProperty(
                descriptor.ComponentType,
                descriptor,
                new Attribute[]
                {
                    new DescriptionAttribute(description)
                }
                );

            editorList.Add(newDescriptor);
        }

        // ToArray with the element type produces the PropertyDescriptor array that the collection
        // constructor takes.
        return new PropertyDescriptorCollection((PropertyDescriptor[])editorList.ToArray(typeof(PropertyDescriptor)));

    }
}
